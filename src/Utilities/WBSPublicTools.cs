using System.Collections.Generic;
using System.Data;
using Shared;

namespace Utilities
{
    /// <summary>Task (WBS) rules.</summary>
    public class WBSPublicTools
    {
        private readonly Tools oTools;

        public WBSPublicTools(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Checks that the tasks of table 0 (OBJECT_ID) may start (Start: every predecessor in WBS_TASK_RELATION has an
        /// actual start date) or be completed (Complete: every predecessor has an actual finish date). 1, or -1 with the
        /// tasks that may not in rsErr.
        /// </summary>
        public int ValidateTaskRelation(DataSet oDsTasks, NucleusEnumerators.Task.Start_Complete eCheck, ref string rsErr)
        {
            List<string> lstBlocked = new List<string>();
            string sDateColumn = eCheck == NucleusEnumerators.Task.Start_Complete.Start ? "ACT_START_DATE" : "ACT_FINISH_DATE";
            foreach (DataRow oDr in oDsTasks.Tables[0].Rows)
            {
                DataSet oDs = null;
                if (oTools.GetDataP("SELECT T.TASK_NAME, P.TASK_NAME AS PRED_NAME FROM WBS_TASK_RELATION R INNER JOIN WBS_DETAILS P ON P.TASK_ID = R.PREDECESSOR_ID"
                    + " INNER JOIN WBS_DETAILS T ON T.TASK_ID = R.TASK_ID WHERE R.TASK_ID = @p0 AND P." + sDateColumn + " IS NULL", ref oDs, ref rsErr, oTools.ConvertToInt(oDr["OBJECT_ID"].ToString())) != 1) return -1;
                foreach (DataRow oPred in oDs.Tables[0].Rows) lstBlocked.Add(oPred["TASK_NAME"] + " (waits for " + oPred["PRED_NAME"] + ")");
            }
            if (lstBlocked.Count == 0) return 1;
            rsErr = "These tasks cannot be " + (eCheck == NucleusEnumerators.Task.Start_Complete.Start ? "started" : "completed") + " before their predecessors: " + string.Join("; ", lstBlocked.ToArray());
            return -1;
        }
    }
}
