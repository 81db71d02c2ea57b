using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Shared;
using Nucleus_GateWay;

namespace Workflow
{
    /// <summary>Routing of several objects at once from the user's workspace to the next stage of their runs.</summary>
    public class CommonSearch
    {
        public enum RetStatus { ERROR = -1, ALREADY_PROCESSED = -2, PARTIAL = -3 }
        public string Origin = string.Empty;
        public bool bIsFromTransmittal;
        private Tools oTools;

        public CommonSearch(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// For every object of roDsObjects (OBJECT_ID, or TASK_ID / IDOC_ID) of type sObjectType ("DOC", "TSK"): closes the
        /// user's open routing of its run and sends it to the users of the next stage (WF_TEAM_LINK_DET, link type 0).
        /// Objects that fail are listed in roDsErrors (OBJECT_ID, ERROR_TEXT). Returns 1, ALREADY_PROCESSED when no
        /// object had an open routing for the user, PARTIAL when some failed, ERROR with rsErr.
        /// </summary>
        public int BulkRoute(ref DataSet roDsObjects, string sObjectType, ref DataSet roDsErrors, ref string rsErr)
        {
            try
            {
                DataTable oErr = GateDb.T("ERRORS", "OBJECT_ID#,DOC_NO,DOC_DESCRIPTION,ERROR_TEXT");
                DataTable oObj = roDsObjects.Tables[0];
                string sIdCol = new[] { "OBJECT_ID", "TASK_ID", "IDOC_ID" }.First(c => oObj.Columns.Contains(c) || c == "IDOC_ID");
                int iDone = 0;
                foreach (int iObjectId in oObj.Rows.Cast<DataRow>().Select(r => GateDb.I(r[sIdCol])).Distinct())
                {
                    string sErr = string.Empty;
                    DataTable oOpen = GateDb.Get(oTools, ref sErr, "SELECT H.RUN_ID, H.ROUTING_ID, H.SENT_TO_STAGE_ID, WR.WF_TEAM_ID FROM WF_RUN_ROUTING_HISTORY H INNER JOIN WF_RUN WR ON WR.RUN_ID = H.RUN_ID"
                        + " WHERE WR.OBJECT_ID = {0} AND WR.OBJECT_TYPE = {1} AND H.SENT_TO = {2} AND H.STATUS = 0", iObjectId, sObjectType, oTools.LoginName);
                    if (oOpen == null) { oErr.Rows.Add(iObjectId, null, null, sErr); continue; }
                    if (oOpen.Rows.Count == 0) continue;
                    DataRow r = oOpen.Rows[0];
                    List<GateDb.Stmt> lsSql = new List<GateDb.Stmt> { GateDb.Q("UPDATE WF_RUN_ROUTING_HISTORY SET STATUS = 1 WHERE RUN_ID = {0} AND ROUTING_ID = {1} AND SENT_TO = {2}", GateDb.I(r["RUN_ID"]), GateDb.I(r["ROUTING_ID"]), oTools.LoginName) };
                    DataTable oNext = GateDb.Get(oTools, ref sErr, "SELECT RL.LOGIN_NAME, WL.DESTINATION_STAGE_ID FROM WF_TEAM_LINK_DET WL INNER JOIN WF_RUN_STAGE_RES_LIST RL ON RL.RUN_ID = {0} AND RL.STAGE_ID = WL.DESTINATION_STAGE_ID"
                        + " WHERE WL.WF_TEAM_ID = {1} AND WL.SOURCE_STAGE_ID = {2} AND WL.LINK_TYPE = 0", GateDb.I(r["RUN_ID"]), GateDb.I(r["WF_TEAM_ID"]), GateDb.I(r["SENT_TO_STAGE_ID"]));
                    if (oNext == null) { oErr.Rows.Add(iObjectId, null, null, sErr); continue; }
                    int iSub = 0;
                    // the next stage's users share one new routing id (unique over all runs), each with its sub id
                    DataTable oId = GateDb.Get(oTools, ref sErr, "SELECT COALESCE(MAX(ROUTING_ID),0) + 1 FROM WF_RUN_ROUTING_HISTORY");
                    if (oId == null) { oErr.Rows.Add(iObjectId, null, null, sErr); continue; }
                    foreach (DataRow n in oNext.Rows)
                        lsSql.Add(GateDb.Q("INSERT INTO WF_RUN_ROUTING_HISTORY (RUN_ID, ROUTING_ID, ROUTING_SUB_ID, SENT_TO, SENT_TO_STAGE_ID, STATUS, ROUTE_SUB_TYPE, SENT_BY, SENT_DATE)"
                            + " VALUES ({0}, {7}, {1}, {2}, {3}, 0, {4}, {5}, {6})",
                            GateDb.I(r["RUN_ID"]), ++iSub, n["LOGIN_NAME"].ToString(), GateDb.I(n["DESTINATION_STAGE_ID"]), (int)RouteActionType.Normal, oTools.LoginName, DateTime.Now, GateDb.I(oId.Rows[0][0])));
                    if (GateDb.Exec(oTools, lsSql, ref sErr) != 1) { oErr.Rows.Add(iObjectId, null, null, sErr); continue; }
                    iDone++;
                }
                roDsErrors = new DataSet();
                roDsErrors.Tables.Add(oErr);
                if (oErr.Rows.Count > 0) { rsErr = string.Join("\n", oErr.Rows.Cast<DataRow>().Select(e => e["ERROR_TEXT"].ToString())); return iDone > 0 ? (int)RetStatus.PARTIAL : (int)RetStatus.ERROR; }
                return iDone > 0 ? 1 : (int)RetStatus.ALREADY_PROCESSED;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "BulkRoute", "CommonSearch", "Transmittal");
                return (int)RetStatus.ERROR;
            }
        }
    }
}
