/*
 * Shows the distribution lists from DISTRIBUTION_LIST_MSTR in the base grid dialog. On OK, the
 * FormClosing handler runs LoadUsers to fill oDsSelected with the users of the selected list. If
 * loading fails, the user sees a message, the error is logged and the close is cancelled, so the
 * dialog stays open. When no row is selected, OK closes without setting oDsSelected, so it stays
 * null.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Nucleus_GateWay;
using Shared;

namespace Transmittal
{
    /// <summary>
    /// Picks a distribution list (DISTRIBUTION_LIST_MSTR). After OK, oDsSelected holds its users as DIST_LIST_ID, DIST_LIST_DESC,
    /// USER_ID, USER_TYPE (0 To, 1 CC, 2 distribution): the list's users and the members of its groups, for a project
    /// (iOrderId > 0) only the members in the project's team.
    /// </summary>
    public class frmDistributionListSearch : GridDialog
    {
        public DataSet oDsSelected;
        private Tools oTools;
        private int iOrderId;

        public frmDistributionListSearch(ref Tools roTools, int iOrderId)
            : base("Distribution Lists", Lists(roTools), false, true)
        {
            oTools = roTools;
            this.iOrderId = iOrderId;
            // Only an OK close loads users; any other result closes at once, and a failed load
            // keeps the dialog open for another try or a cancel.
            FormClosing += (s, e) => { if (DialogResult == DialogResult.OK) e.Cancel = LoadUsers() != 1; };
        }

        private static DataTable Lists(Tools oTools)
        {
            string sErr = string.Empty;
            DataTable oDt = GateDb.Get(oTools, ref sErr, "SELECT DIST_LIST_ID, DIST_LIST_CODE, DIST_LIST_DESC FROM DISTRIBUTION_LIST_MSTR ORDER BY DIST_LIST_CODE");
            if (oDt == null) throw new Exception(sErr);
            return oDt;
        }

        private int LoadUsers()
        {
            string sErr = string.Empty;
            try
            {
                if (SelectedRows.Count == 0) return 1;
                // Only the first selected row is used, even if several are selected.
                int iListId = GateDb.I(SelectedRows[0]["DIST_LIST_ID"]);
                // UNION drops duplicate rows: a user listed directly and through a group with the
                // same USER_TYPE appears once, but with different types both rows stay. The
                // project team filter applies only to group members, and {1} <= 0 turns it off
                // when no project is given.
                DataTable oDt = GateDb.Get(oTools, ref sErr, "SELECT DLM.DIST_LIST_ID, DLM.DIST_LIST_DESC, DLU.LOGIN_NAME AS USER_ID, DLU.USER_TYPE FROM DISTRIBUTION_LIST_MSTR DLM"
                    + " INNER JOIN DISTRIBUTION_LIST_USERS DLU ON DLU.DIST_LIST_ID = DLM.DIST_LIST_ID WHERE DLM.DIST_LIST_ID = {0}"
                    + " UNION SELECT DLM.DIST_LIST_ID, DLM.DIST_LIST_DESC, UIG.LOGIN_NAME, DLG.USER_TYPE FROM DISTRIBUTION_LIST_MSTR DLM"
                    + " INNER JOIN DISTRIBUTION_LIST_GROUP DLG ON DLG.DIST_LIST_ID = DLM.DIST_LIST_ID INNER JOIN USERS_IN_GROUP UIG ON UIG.GROUP_CODE = DLG.GROUP_CODE"
                    + " WHERE DLM.DIST_LIST_ID = {0} AND ({1} <= 0 OR EXISTS (SELECT 1 FROM ORDER_RES_GROUP ORG WHERE ORG.ORDER_ID = {1} AND ORG.LOGIN_NAME = UIG.LOGIN_NAME))", iListId, iOrderId);
                if (oDt == null) throw new Exception(sErr);
                oDsSelected = new DataSet();
                oDsSelected.Tables.Add(oDt);
                return 1;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                oTools.ErrorLog(ex.ToString(), ex.Message, "LoadUsers", this.Name, "Transmittal");
                return -1;
            }
        }
    }
}
