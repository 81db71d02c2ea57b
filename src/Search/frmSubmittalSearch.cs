/*
 * Lists all submittals, newest id first, with the order number joined left so ones without an
 * order still appear; the row picked in a grid dialog sets iSubmittal_id.
 */
using System.Data;
using System.Windows.Forms;
using Shared;
using Nucleus_GateWay;

namespace Search
{
    /// <summary>Finds a submittal (SUBMITTAL_MST) by number, description or project; iSubmittal_id is the picked one (-1 when none).</summary>
    public class frmSubmittalSearch : Form
    {
        public int iSubmittal_id = -1;
        private Tools oTools;

        public frmSubmittalSearch(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Hides Form.ShowDialog with new, so only calls through a frmSubmittalSearch reference run
        /// this query.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            string sErr = string.Empty;
            DataTable oDt = GateDb.Get(oTools, ref sErr, "SELECT SM.SUBMITTAL_ID, SM.SUBMITTAL_REF_NO, SM.SUBMITTAL_DESC, SM.EXT_AGENCY_TRN_NO, OM.ORDER_NO, SM.CREATED_BY, SM.CREATED_ON"
                + " FROM SUBMITTAL_MST SM LEFT JOIN ORDER_MASTER OM ON OM.ORDER_ID = SM.ORDER_ID ORDER BY SM.SUBMITTAL_ID DESC");
            if (oDt == null) { MessageBox.Show(sErr, oTools.ApplicationName); return DialogResult.Abort; }
            DataTable oPick = GridDialog.Pick("Submittals", oDt, false);
            // No pick leaves iSubmittal_id unchanged, -1 on a fresh form.
            if (oPick == null || oPick.Rows.Count == 0) return DialogResult.Cancel;
            iSubmittal_id = GateDb.I(oPick.Rows[0]["SUBMITTAL_ID"]);
            return DialogResult.OK;
        }
    }
}
