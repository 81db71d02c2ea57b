using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace Shared
{
    /// <summary>
    /// Per-form control settings of the user's groups: rows of FORM_CONTROL_SETTINGS for the assembly and form whose
    /// GROUP_CODE is one of the user's groups (USERS_IN_GROUP) hide (IS_VISIBLE = 0) or lock (IS_ENABLED = 0) the named control.
    /// </summary>
    public class CWEIManager
    {
        private readonly Tools oTools;

        public CWEIManager(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>Applies the settings to the form; rsProperties gets the applied rows as XML. 1, or -1 with the error in rsProperties.</summary>
        public int Initialise(string sAssembly, string sFormName, ref object roForm, ref string rsProperties)
        {
            DataSet oDs = null;
            string sErr = string.Empty;
            try
            {
                if (oTools.GetDataP("SELECT CONTROL_NAME, IS_VISIBLE, IS_ENABLED FROM FORM_CONTROL_SETTINGS WHERE ASSEMBLY_NAME = @p0 AND FORM_NAME = @p1" +
                    " AND GROUP_CODE IN (SELECT GROUP_CODE FROM USERS_IN_GROUP WHERE LOGIN_NAME = @p2)", ref oDs, ref sErr, sAssembly, sFormName, oTools.LoginName) != 1) throw new Exception(sErr);
                Form oForm = roForm as Form;
                oDs.Tables[0].TableName = "CONTROL";
                foreach (DataRow oDr in oDs.Tables[0].Rows)
                {
                    Control[] aoFound = oForm == null ? new Control[0] : oForm.Controls.Find(oDr["CONTROL_NAME"].ToString(), true);
                    foreach (Control oCtl in aoFound)
                    {
                        if (oDr["IS_VISIBLE"] != DBNull.Value && Convert.ToInt32(oDr["IS_VISIBLE"]) == 0) oCtl.Visible = false;
                        if (oDr["IS_ENABLED"] != DBNull.Value && Convert.ToInt32(oDr["IS_ENABLED"]) == 0) oCtl.Enabled = false;
                    }
                }
                StringWriter oSw = new StringWriter();
                oDs.DataSetName = "PROPERTIES";
                oDs.WriteXml(oSw);
                rsProperties = oSw.ToString();
                return 1;
            }
            catch (Exception ex)
            {
                rsProperties = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "Initialise", sFormName, "Shared");
                return -1;
            }
        }
    }
}
