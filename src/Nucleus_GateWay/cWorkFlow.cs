/*
 * Turns caller-filled input tables into SQL on the workflow run tables, after a check that each
 * INPUT_MAIN run exists in WF_RUN. WFProcess collects every statement of a call in one list and
 * hands it to a single GateDb.Exec call, so a row that throws while being read leaves nothing
 * written. The shared Tools object supplies database access, the login matched in SENT_TO or
 * stored as SENT_BY, and the error log.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Tools = Shared.Tools;
using RC = Shared.NucleusEnumerators.ReturnCode_Nucleus;
using WfOps = Shared.NucleusEnumerators.WorkFlow.Operations;

namespace Nucleus_GateWay
{
    /// <summary>
    /// Workflow gateway over the run tables (WF_RUN, WF_RUN_ROUTING_HISTORY, WF_RUN_STAGE_RES_LIST): adds or reopens a
    /// user's routing on a stage of a run (ReleaseInternalTransmittal) and completes the user's open routings of the
    /// runs given (transmittal release from the workspace or to the client).
    /// </summary>
    public class cWorkFlow
    {
        private Tools oTools;

        public cWorkFlow(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>Claim.ValidationStatus.Available when the workflow run tables can be read, else 0.</summary>
        public int ValidateWFBeforeExecution()
        {
            string sErr = string.Empty;
            // Only whether the query returns a table counts: an empty WF_RUN is still Available,
            // and the error text in sErr is dropped.
            return GateDb.Get(oTools, ref sErr, "SELECT COUNT(*) FROM WF_RUN") != null ? (int)global::Shared.NucleusEnumerators.Claim.ValidationStatus.Available : 0;
        }

        public RC GetSchema(WfOps eOperation, ref DataSet roDs, ref string[] rsaErr)
        {
            // ReleaseInternalTransmittal gets typed tables whose INPUT_RESOURCES rows belong to an
            // INPUT_MAIN row through PROCESS_ID; other operations get tables without columns,
            // which the caller's merged tables supply.
            if (eOperation == WfOps.ReleaseInternalTransmittal)
                roDs = GateDb.Schema(GateDb.T("INPUT_MAIN", "PROCESS_ID#,RUN_ID#,STAGE_ID#,ROUTING_COMMENTS"),
                    GateDb.T("INPUT_RESOURCES", "PROCESS_ID#,ROUTING_SUB_ID#,LOGIN_NAME,RESOURCE_TYPE#,ADD_UPDATE_DELETE_REOPEN#"));
            else // filled by merging the caller's run, stage, resource and mail tables
                roDs = GateDb.Schema(new DataTable("INPUT_MAIN"), new DataTable("INPUT_STAGES"), new DataTable("INPUT_RESOURCES"), new DataTable("INPUT_MAIL"), new DataTable("INPUT_ROBOS"));
            return RC.Success;
        }

        /// <summary>Adds ROBOS_IDS (the automatic actions of each row's stage; none are configured here, so it stays empty).</summary>
        public RC IsRobosAvailable(ref DataSet roDs, ref string[] rsaErr)
        {
            // Only the first table gets the column, and only when it lacks it, so a second call
            // does not fail on a duplicate column; roDs must not be null.
            if (roDs.Tables.Count > 0 && !roDs.Tables[0].Columns.Contains("ROBOS_IDS")) roDs.Tables[0].Columns.Add("ROBOS_IDS", typeof(string));
            return RC.Success;
        }

        /// <summary>Every INPUT_MAIN run must exist; rsaErr lists the ones that don't.</summary>
        public RC ValidateWFProcess(WfOps eOperation, ref DataSet roDs, ref string[] rsaErr)
        {
            List<string> lsErr = new List<string>();
            string sErr = string.Empty;
            foreach (DataRow r in GateDb.Rows(roDs, "INPUT_MAIN"))
            {
                if (!r.Table.Columns.Contains("RUN_ID")) continue;
                DataTable oDt = GateDb.Get(oTools, ref sErr, "SELECT RUN_ID FROM WF_RUN WHERE RUN_ID = {0}", GateDb.I(r["RUN_ID"]));
                // Every run is checked even after a failure: runs 5 and 9 with 9 absent give one
                // message and Failure, and a query error adds its own text.
                if (oDt == null) lsErr.Add(sErr); else if (oDt.Rows.Count == 0) lsErr.Add("Workflow run " + r["RUN_ID"] + " does not exist.");
            }
            rsaErr = lsErr.ToArray();
            return lsErr.Count == 0 ? RC.Success : RC.Failure;
        }

        public RC WFProcess(WfOps eOperation, ref DataSet roDs, ref string[] rsaErr)
        {
            List<GateDb.Stmt> lsSql = new List<GateDb.Stmt>();
            string sErr = string.Empty;
            try
            {
                foreach (DataRow r in GateDb.Rows(roDs, "INPUT_MAIN"))
                {
                    int iRunId = GateDb.I(r["RUN_ID"]);
                    if (eOperation == WfOps.ReleaseInternalTransmittal)
                    {
                        foreach (DataRow oRes in GateDb.Rows(roDs, "INPUT_RESOURCES", r["PROCESS_ID"]))
                        {
                            string sLogin = oRes["LOGIN_NAME"].ToString();
                            // Reopen only sets STATUS back to 0 on the user's existing routing row
                            // of that sub id and skips both inserts, so no second stage resource
                            // or routing row is made.
                            if (GateDb.I(oRes["ADD_UPDATE_DELETE_REOPEN"]) == (int)global::Shared.NucleusEnumerators.Routing.AddOrUpdateOptions.ReOpen)
                            {
                                lsSql.Add(GateDb.Q("UPDATE WF_RUN_ROUTING_HISTORY SET STATUS = 0 WHERE RUN_ID = {0} AND ROUTING_SUB_ID = {1} AND SENT_TO = {2}", iRunId, GateDb.I(oRes["ROUTING_SUB_ID"]), sLogin));
                                continue;
                            }
                            // Any option other than ReOpen inserts a stage resource row and then a
                            // routing row with STATUS 0. Example: if run 7's history tops out at
                            // ROUTING_ID 12, whose sub ids reach 3, the user gets routing 12, sub
                            // id 4; a run with no history, in a table whose highest ROUTING_ID is
                            // 40, gets routing 41, sub id 1.
                            lsSql.Add(GateDb.Q("INSERT INTO WF_RUN_STAGE_RES_LIST (RUN_ID, STAGE_ID, LOGIN_NAME) VALUES ({0},{1},{2})", iRunId, GateDb.I(r["STAGE_ID"]), sLogin));
                            // the user joins the run's current routing (ids are unique over all runs) with the next sub id
                            lsSql.Add(GateDb.Q("INSERT INTO WF_RUN_ROUTING_HISTORY (RUN_ID, ROUTING_ID, ROUTING_SUB_ID, SENT_TO, SENT_TO_STAGE_ID, STATUS, ROUTE_SUB_TYPE, ROUTING_COMMENTS, SENT_BY, SENT_DATE)"
                                + " SELECT {0}, R.RID, (SELECT COALESCE(MAX(ROUTING_SUB_ID),0) + 1 FROM WF_RUN_ROUTING_HISTORY WHERE ROUTING_ID = R.RID), {1}, {2}, 0, 0, {3}, {4}, {5}"
                                + " FROM (SELECT COALESCE((SELECT MAX(ROUTING_ID) FROM WF_RUN_ROUTING_HISTORY WHERE RUN_ID = {0}), (SELECT COALESCE(MAX(ROUTING_ID),0) + 1 FROM WF_RUN_ROUTING_HISTORY)) AS RID) R",
                                iRunId, sLogin, GateDb.I(r["STAGE_ID"]), r["ROUTING_COMMENTS"].ToString(), oTools.LoginName, DateTime.Now));
                        }
                    }
                    else
                    {
                        // Other operations close (STATUS 1) the current login's open routings of
                        // the run: only routing 12 when the row's ROUTING_ID is 12, every open one
                        // when the column is missing or the value is 0.
                        int iRouting = r.Table.Columns.Contains("ROUTING_ID") ? GateDb.I(r["ROUTING_ID"]) : 0;
                        lsSql.Add(GateDb.Q("UPDATE WF_RUN_ROUTING_HISTORY SET STATUS = 1 WHERE RUN_ID = {0} AND SENT_TO = {1} AND STATUS = 0" + (iRouting > 0 ? " AND ROUTING_ID = {2}" : ""), iRunId, oTools.LoginName, iRouting));
                    }
                }
                // Any Exec result but 1 is rethrown with its text, so it is logged and returned
                // like every other failure.
                if (GateDb.Exec(oTools, lsSql, ref sErr) != 1) throw new Exception(sErr);
                rsaErr = new string[0];
                return RC.Success;
            }
            catch (Exception ex)
            {
                rsaErr = new[] { ex.Message };
                oTools.ErrorLog(ex.ToString(), ex.Message, "WFProcess", "cWorkFlow", "Transmittal");
                return RC.Failure;
            }
        }
    }
}
