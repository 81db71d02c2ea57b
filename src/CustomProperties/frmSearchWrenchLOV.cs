/*
 * Shows the list values stored for one class and property in a picking grid and returns the chosen
 * display text; this ShowDialog hides Form.ShowDialog and never opens the form itself, only the
 * grid dialog.
 */
using System.Data;
using System.Windows.Forms;
using Shared;
using Nucleus_GateWay;

namespace CustomProperties
{
    /// <summary>Picks a value of a property's list (CUSTOM_LOV_MSTR); sSelectedValue is its display text, DialogResult OK when picked.</summary>
    public class frmSearchWrenchLOV : Form
    {
        public string sSelectedValue = string.Empty;
        private Tools oTools;
        private int iClassId, iCharId;

        public frmSearchWrenchLOV(ref Tools roTools, int iClass, int iChar)
        {
            oTools = roTools;
            iClassId = iClass;
            iCharId = iChar;
        }

        public new DialogResult ShowDialog()
        {
            string sErr = string.Empty;
            DataTable oDt = GateDb.Get(oTools, ref sErr, "SELECT LOV_ID, LOV_VALUE, LOV_DISPLAY FROM CUSTOM_LOV_MSTR WHERE CLASS_ID = {0} AND CHAR_ID = {1} ORDER BY LOV_DISPLAY", iClassId, iCharId);
            DataTable oPick = oDt == null ? null : GridDialog.Pick("Values", oDt, false);
            // A failed query (null table) and a cancelled or empty pick both give Cancel and leave
            // sSelectedValue unchanged.
            DialogResult = oPick != null && oPick.Rows.Count > 0 ? DialogResult.OK : DialogResult.Cancel;
            if (DialogResult == DialogResult.OK) sSelectedValue = oPick.Rows[0]["LOV_DISPLAY"].ToString();
            return DialogResult;
        }
    }
}
