using System;
using System.Data;
using System.Linq;
using Shared;
using Nucleus_GateWay;

namespace Workflow
{
    /// <summary>Kinds of routing (WF_RUN_ROUTING_HISTORY.ROUTE_SUB_TYPE).</summary>
    public enum RouteActionType { Normal = 0, TransmitDistribution = 3 }

    /// <summary>Workflow queries of the desktop: runs, stages and their users.</summary>
    public class cWorkFlow
    {
        /// <summary>Where a user stands in the sequence of a stage.</summary>
        public enum SequenceStatus { _TaskInactive = 0, TaskActiveInSequence = 1, TaskInActiveInSequence = 2 }
        private Tools oTools;

        public cWorkFlow(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>Adds one row per automatic action (PROCESS_ID, OBJECT_ID, OBJECT_TYPE, STAGE_ID, ROBOS_ID) to the table.</summary>
        public void CollectRobosInput(int iObjectId, string sObjectType, int iStageId, int[] iaRobosIds, ref DataTable roTable, int iProcessId)
        {
            foreach (string sCol in new[] { "PROCESS_ID", "OBJECT_ID", "STAGE_ID", "ROBOS_ID" })
                if (!roTable.Columns.Contains(sCol)) roTable.Columns.Add(sCol, typeof(int));
            if (!roTable.Columns.Contains("OBJECT_TYPE")) roTable.Columns.Add("OBJECT_TYPE", typeof(string));
            foreach (int iRobo in iaRobosIds ?? new int[0])
            {
                DataRow r = roTable.NewRow();
                r["PROCESS_ID"] = iProcessId; r["OBJECT_ID"] = iObjectId; r["OBJECT_TYPE"] = sObjectType; r["STAGE_ID"] = iStageId; r["ROBOS_ID"] = iRobo;
                roTable.Rows.Add(r);
            }
        }

        /// <summary>The stage a routing was sent to (WF_RUN_ROUTING_HISTORY.SENT_TO_STAGE_ID). 1, or -1 with rsErr.</summary>
        public int GetCurrStageId(int iRoutingId, ref int riStageId, ref string rsErr)
        {
            DataTable oDt = GateDb.Get(oTools, ref rsErr, "SELECT SENT_TO_STAGE_ID FROM WF_RUN_ROUTING_HISTORY WHERE ROUTING_ID = {0} ORDER BY ROUTING_SUB_ID", iRoutingId);
            if (oDt == null) return -1;
            if (oDt.Rows.Count == 0) { rsErr = "Routing " + iRoutingId + " does not exist."; return -1; }
            riStageId = GateDb.I(oDt.Rows[0][0]);
            return 1;
        }

        /// <summary>Users of the given stages of the active run of an object: LOGIN_NAME, USER_NAME, EXT_MAIL_ID, STAGE_ID.</summary>
        public int GetRunRes(int iObjectId, string sObjectType, int[] iaStageIds, ref DataSet roDs, ref string rsErr)
        {
            int[] iaStages = (iaStageIds ?? new int[0]).DefaultIfEmpty(-1).ToArray();
            string sStages = string.Join(",", iaStages.Select((i, k) => "{" + (k + 2) + "}"));
            DataTable oDt = GateDb.Get(oTools, ref rsErr, "SELECT RL.LOGIN_NAME, UM.USER_NAME, UM.EXT_MAIL_ID, RL.STAGE_ID FROM WF_RUN WR INNER JOIN WF_RUN_STAGE_RES_LIST RL ON RL.RUN_ID = WR.RUN_ID"
                + " LEFT JOIN USER_MSTR UM ON UM.LOGIN_NAME = RL.LOGIN_NAME WHERE WR.OBJECT_ID = {0} AND WR.OBJECT_TYPE = {1} AND RL.STAGE_ID IN (" + sStages + ")",
                new object[] { iObjectId, sObjectType }.Concat(iaStages.Cast<object>()).ToArray());
            if (oDt == null) return -1;
            roDs = new DataSet();
            roDs.Tables.Add(oDt);
            return 1;
        }

        /// <summary>rbHasWorkFlow is true when a workflow run exists for the document. 1, or -1 with rsErr.</summary>
        public int HasWorkFlow(int iDocId, ref bool rbHasWorkFlow, ref string rsErr)
        {
            DataTable oDt = GateDb.Get(oTools, ref rsErr, "SELECT RUN_ID FROM WF_RUN WHERE OBJECT_ID = {0} AND OBJECT_TYPE = 'DOC'", iDocId);
            if (oDt == null) return -1;
            rbHasWorkFlow = oDt.Rows.Count > 0;
            return 1;
        }

        /// <summary>
        /// Whether the users before sLogin in the sequence of routing iRoutingId are done: TaskInActiveInSequence when
        /// one with a lower sequence still has an open routing (STATUS 0), else TaskActiveInSequence.
        /// </summary>
        public int IsLastUserInSequence(int iRoutingId, string sLogin, ref SequenceStatus reStatus, int iSequence)
        {
            string sErr = string.Empty;
            DataTable oDt = GateDb.Get(oTools, ref sErr, "SELECT COUNT(*) FROM WF_RUN_ROUTING_HISTORY WHERE ROUTING_ID = {0} AND SENT_TO <> {1} AND STATUS = 0 AND SEQUENCE < {2}", iRoutingId, sLogin, iSequence);
            if (oDt == null) return -1;
            reStatus = GateDb.I(oDt.Rows[0][0]) > 0 ? SequenceStatus.TaskInActiveInSequence : SequenceStatus.TaskActiveInSequence;
            return 1;
        }

        /// <summary>Tells the workflow views of this process that runs changed.</summary>
        public void RaiseEvent()
        {
            WorkflowChanged?.Invoke(this, EventArgs.Empty);
        }

        public static event EventHandler WorkflowChanged;

        /// <summary>The distinct combinations of the given columns.</summary>
        public DataTable SelectDistinct(DataTable oTable, string[] saColumns)
        {
            return oTable.DefaultView.ToTable(true, saColumns);
        }
    }
}
