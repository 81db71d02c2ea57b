/*
 * Shows, in a read-only grid, the queue entries still waiting on the current login, loaded when
 * the form first loads.
 */
using System.Data;
using System.Windows.Forms;
using Tools = Shared.Tools;

namespace Nucleus_GateWay
{
    /// <summary>Lists the transmittal queue of the user (TRANS_QUEUE rows whose next routing step is pending for the login, as cTrans.GetTransObjects selects them).</summary>
    public class frmTransQueueSearch : Form
    {
        public int IClientDocNomandatory;
        private Tools oTools;

        public frmTransQueueSearch(ref Tools roTools)
        {
            oTools = roTools;
            Text = "Transmittal Queue";
            Width = 700;
            Height = 420;
            DataGridView g = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };
            Controls.Add(g);
            Load += (s, e) =>
            {
                string sErr = string.Empty;
                // A history row counts when its sub id falls in the queue's next block:
                // NEXT_ROUTING_SUB_ID 4 with NEXT_STAGE_USER_COUNT 3 covers 4, 5 and 6; DISTINCT
                // keeps one line per entry when several rows match.
                DataTable oDt = GateDb.Get(oTools, ref sErr, "SELECT DISTINCT Q.QUEUE_ID, Q.OBJECT_ID, Q.OBJECT_TYPE, Q.QUEUE_TYPE, Q.STATUS, Q.RUN_ID FROM TRANS_QUEUE Q INNER JOIN WF_RUN_ROUTING_HISTORY H"
                    + " ON H.RUN_ID = Q.RUN_ID AND H.ROUTING_ID = Q.NEXT_ROUTING_ID AND H.ROUTING_SUB_ID >= Q.NEXT_ROUTING_SUB_ID AND H.ROUTING_SUB_ID < Q.NEXT_ROUTING_SUB_ID + Q.NEXT_STAGE_USER_COUNT"
                    + " WHERE H.STATUS = 0 AND H.SENT_TO = {0} AND Q.STATUS < 2 ORDER BY Q.QUEUE_ID", oTools.LoginName);
                // On a query error the text is shown and the grid stays empty.
                if (oDt != null) g.DataSource = oDt; else MessageBox.Show(sErr, oTools.ApplicationName);
            };
        }
    }
}
