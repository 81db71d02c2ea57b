using System.Data;
using Tools = Shared.Tools;
using RC = Shared.NucleusEnumerators.ReturnCode_Nucleus;

namespace Nucleus_GateWay
{
    /// <summary>Work breakdown structure data of the gateway.</summary>
    public class cWorkBreakdownStructure
    {
        private Tools oTools;

        public cWorkBreakdownStructure(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Tasks in the workspace of sLogin: open routings (WF_RUN_ROUTING_HISTORY STATUS 0) sent to the user for task
        /// runs, with the stage type; sWhere (a condition on OBJECT_ID, from the caller) narrows them.
        /// </summary>
        public RC GetTaskWorkspace(string sLogin, int iMode, string sFilter, string sWhere, ref DataSet roDs, ref string rsErr)
        {
            DataTable oDt = GateDb.Get(oTools, ref rsErr, "SELECT * FROM (SELECT WR.RUN_ID, WR.OBJECT_ID, WR.OBJECT_ID AS TASK_ID, WR.OBJECT_TYPE, H.ROUTING_ID, H.ROUTING_SUB_ID, H.ROUTE_SUB_TYPE,"
                + " H.SENT_TO_STAGE_ID AS STAGE_ID, WTSD.STAGE_TYPE FROM WF_RUN_ROUTING_HISTORY H INNER JOIN WF_RUN WR ON WR.RUN_ID = H.RUN_ID"
                + " LEFT JOIN WF_TEAM_STAGE_DET WTSD ON WTSD.WF_TEAM_ID = WR.WF_TEAM_ID AND WTSD.STAGE_ID = H.SENT_TO_STAGE_ID"
                + " WHERE H.SENT_TO = {0} AND H.STATUS = 0 AND WR.OBJECT_TYPE = 'TSK') X WHERE 1 = 1 " + (sWhere ?? string.Empty), sLogin);
            if (oDt == null) return RC.Failure;
            roDs = new DataSet();
            roDs.Tables.Add(oDt);
            return RC.Success;
        }
    }
}
