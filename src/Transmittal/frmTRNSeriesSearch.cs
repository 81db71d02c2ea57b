/*
 * Looks up the numbering templates allowed for a project and transmittal type, or every
 * transmittal template when there is no project. It lets the user pick one in a grid dialog and
 * stores the pick in iTemplateId and sSelectedItem.
 */
using System.Data;
using System.Windows.Forms;
using Nucleus_GateWay;

namespace Transmittal
{
    /// <summary>
    /// Picks the numbering template of a transmittal: the templates of the project and type (ORDER_TRANSMITTAL_TYPES),
    /// or the transmittal module's templates without a project. iTemplateId / sSelectedItem are the pick (0 / "" when none).
    /// </summary>
    public class frmTRNSeriesSearch : Form
    {
        public string sOrderID = string.Empty, sTransType = string.Empty, sSelectedItem = string.Empty;
        public int iTemplateId;
        private Shared.Tools oTools;

        public frmTRNSeriesSearch(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Hides Form.ShowDialog, so it runs only when called through this type; the form itself is
        /// never displayed.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            string sErr = string.Empty;
            DataTable oDt = GateDb.I(sOrderID) > 0
                ? GateDb.Get(oTools, ref sErr, "SELECT OTT.NUM_TEMPLATE_ID, NTM.TEMPLATE_DESC AS TEMPLATE_NAME FROM ORDER_TRANSMITTAL_TYPES OTT INNER JOIN NGEN_TEMPLATE_MASTER NTM ON NTM.TEMPLATE_ID = OTT.NUM_TEMPLATE_ID"
                    + " WHERE OTT.ORDER_ID = {0} AND OTT.TRANS_TYPE_CODE = {1}", GateDb.I(sOrderID), sTransType)
                : GateDb.Get(oTools, ref sErr, "SELECT TEMPLATE_ID AS NUM_TEMPLATE_ID, TEMPLATE_DESC AS TEMPLATE_NAME FROM NGEN_TEMPLATE_MASTER WHERE MODULE_ID = {0}", (int)Shared.Enumerators.Objects.TRANSMITTAL);
            // Returns Abort after showing the query error.
            if (oDt == null) { MessageBox.Show(sErr, oTools.ApplicationName); return DialogResult.Abort; }
            DataTable oPick = GridDialog.Pick("Numbering Templates", oDt, false);
            // A cancelled or empty pick returns Cancel and leaves the earlier pick fields
            // untouched.
            if (oPick == null || oPick.Rows.Count == 0) return DialogResult.Cancel;
            // Only the first picked row is used.
            iTemplateId = GateDb.I(oPick.Rows[0]["NUM_TEMPLATE_ID"]);
            sSelectedItem = oPick.Rows[0]["TEMPLATE_NAME"].ToString();
            return DialogResult.OK;
        }
    }
}
