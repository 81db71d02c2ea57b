using System;
using System.Data;
using System.Windows.Forms;

namespace Shared
{
    /// <summary>Captions set for an installation: rows of FORM_CONTROL_SETTINGS without a group whose CAPTION replaces the control's text.</summary>
    public class CGuiApi
    {
        private static Tools oTools;

        /// <summary>Applies the captions for the assembly and the form; 1, or -1 with the error.</summary>
        public int CustomiseUI(string sAssembly, ref Form roForm, ref string rsErr)
        {
            DataSet oDs = null;
            try
            {
                if (oTools == null) oTools = new Tools();
                if (oTools.GetDataP("SELECT CONTROL_NAME, CAPTION FROM FORM_CONTROL_SETTINGS WHERE ASSEMBLY_NAME = @p0 AND FORM_NAME = @p1 AND GROUP_CODE IS NULL AND CAPTION IS NOT NULL",
                    ref oDs, ref rsErr, sAssembly, roForm.Name) != 1) return -1;
                foreach (DataRow oDr in oDs.Tables[0].Rows)
                {
                    string sName = oDr["CONTROL_NAME"].ToString();
                    if (sName == roForm.Name) roForm.Text = oDr["CAPTION"].ToString();
                    foreach (Control oCtl in roForm.Controls.Find(sName, true)) oCtl.Text = oDr["CAPTION"].ToString();
                }
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }
    }
}
