/*
 * Routes the workflow tasks linked to the selected documents in one bulk call, and checks whether
 * any chosen document has a value in cout_by. Route_Tasks builds an OBJECT_ID filter from the task
 * rows in the third table of oDsDocs and loads the user's task workspace. It keeps only
 * TransmitDistribution tasks, rejects any in the Transmittal stage, may stamp a plan date taken
 * from the grid, and passes the tasks to BulkRoute. Partial failures and documents whose tasks
 * were left out are collected in one error table and shown in frmHelpGrid. Both methods report
 * problems through a ref string, return -1 on failure and log exceptions through the form's
 * oTools.
 */
#region NameSpaces
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Shared;
using SpreadsheetGear;
using Utilities;
#endregion

namespace Transmittal
{
	public partial class frmTransmittal : System.Windows.Forms.Form
	{
        #region Route Tasks

        /// <summary>
        /// To Route Task
        /// </summary>
        /// <param name="oDsDocs"></param>
        /// <param name="oDsGrid"></param>
        /// <param name="sErr"></param>
        /// <returns>integer</returns>
        private int Route_Tasks(DataSet oDsDocs, DataSet oDsGrid, ref string sErr)
        {
            // dsTrans, dsResult and dtError are disposed in the finally block; oDsErrorsData ends
            // up holding the filtered task table that is handed to BulkRoute.
            DataSet dsTrans = new DataSet();
            DataSet dsResult = new DataSet();
            DataSet oDsErrorsData = new DataSet();
            DataSet oDsTaskSSData = new DataSet();
            DataTable dtError = new DataTable();
            string sTaskDocsIds = string.Empty;
            string sOtherTaskIds = string.Empty;
            string sNotInWS_Tasks = string.Empty;
            string sNotInWS_DocNos = string.Empty;
            string sWhere = string.Empty;
            string sNotInWS = string.Empty;
            // Two slots are allocated, but only the first is filled, with the query text passed to
            // oTools.GetData.
            string[] sQryTaskDocNo = new string[2];
            string[] sConTable = new string[1];
            string sDocsTasksIds = string.Empty;
            // Holds the BulkRoute code first and later the result of GetData; the method's own
            // return value does not depend on it.
            int iRetVal = -1;
            int iNotInWSCount = 0;
            // Set when fewer routable tasks come back than were requested, meaning some selected
            // documents' tasks were dropped; it drives the extra error reporting.
            bool IsExists = false;
            DataRow dr = null;
            DataRow[] aForRows = null;
            DataRow[] oGridRows = null;

            try
            {
                // The number of task rows asked for, compared later with how many
                // TransmitDistribution tasks survive the workspace lookup.
                iNotInWSCount = oDsDocs.Tables[2].Rows.Count;
                for (int i=0;i< oDsDocs.Tables[2].Rows.Count;i++)
                {

                    // The first task opens the clause with " AND ( OBJECT_ID = n" and later ones
                    // append " OR OBJECT_ID = n"; for tasks 10 and 11 the final filter is " AND (
                    // OBJECT_ID = 10 OR OBJECT_ID = 11) ".
                    if (sWhere == "" || sWhere == string.Empty)
                    {
                        // Each TASK_ID is parsed as a 64-bit integer, so a non-numeric value
                        // throws and ends in the catch block with -1.
                        sWhere = " AND ( OBJECT_ID = " + Convert.ToInt64(oDsDocs.Tables[2].Rows[i]["TASK_ID"].ToString()).ToString();
                    }
                    else
                    {
                        sWhere = sWhere + " OR OBJECT_ID = " + Convert.ToInt64(oDsDocs.Tables[2].Rows[i]["TASK_ID"].ToString()).ToString();
                    }
                    // Builds a "TASK_ID <> a AND TASK_ID <> b" exclusion list; this version is
                    // discarded when the success branch rebuilds it from the routed tasks.
                    if (sOtherTaskIds == "" || sOtherTaskIds == string.Empty)
                    {
                        sOtherTaskIds = " TASK_ID <> " + oDsDocs.Tables[2].Rows[i]["TASK_ID"].ToString();
                    }
                    else
                    {
                        sOtherTaskIds = sOtherTaskIds  + " AND TASK_ID <> " + oDsDocs.Tables[2].Rows[i]["TASK_ID"].ToString();

                    }
                }
                // Closes the parenthesis opened by the first OBJECT_ID term.
                sWhere = sWhere + ") ";

                    oDsTaskSSData = new DataSet();
                    Nucleus_GateWay.cWorkBreakdownStructure oWBSDetail = new Nucleus_GateWay.cWorkBreakdownStructure(ref oTools);
                    // Any return code other than Success aborts routing, and the text
                    // GetTaskWorkspace placed in sNotInWS_Tasks becomes the error message.
                    if (oWBSDetail.GetTaskWorkspace(oTools.LoginName, 0, "", sWhere, ref oDsTaskSSData, ref sNotInWS_Tasks) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                        throw new Exception(sNotInWS_Tasks);
                    if (oDsTaskSSData != null && oDsTaskSSData.Tables.Count > 0 && oDsTaskSSData.Tables[0].Rows.Count > 0)
                    {
                        // Only tasks whose ROUTE_SUB_TYPE equals TransmitDistribution are kept; if
                        // none match, CopyToDataTable throws InvalidOperationException and the
                        // method returns -1.
                        DataTable dtTask = (oDsTaskSSData.Tables[0].Select("ROUTE_SUB_TYPE = " + ((int)Workflow.RouteActionType.TransmitDistribution).ToString())).CopyToDataTable();
                        oDsErrorsData = new DataSet();
                        oDsErrorsData.Tables.Add(dtTask);
                    // Guards against an empty filtered table before routing, reporting that the
                    // documents are not in the workspace.
                    if (!(oDsErrorsData != null && oDsErrorsData.Tables.Count >= 0) || oDsErrorsData.Tables[0].Rows.Count < 1)
                    throw new Exception("Selected document(s) is not in your Workspace ");
                    // Example: three task rows requested but only two TransmitDistribution tasks
                    // returned gives 2 < 3, so IsExists becomes true.
                    if (oDsErrorsData.Tables[0].Rows.Count < iNotInWSCount)
                        IsExists = true;

                    foreach (DataRow drTaskTemp in oDsErrorsData.Tables[0].Rows)
                    {
                        // Rows with an empty STAGE_TYPE are skipped; one task already in the
                        // Transmittal stage stops the whole routing before BulkRoute is called.
                        if (drTaskTemp["STAGE_TYPE"].ToString() != string.Empty)
                        {
                            if (Convert.ToInt32(drTaskTemp["STAGE_TYPE"].ToString()) == (int)ActionStage.Transmittal)
                            {
                                throw new Exception( "Some of the document(s) are in Transmittal Stage.");
                            }
                        }
                    }


                    // The error table gains its columns only after all validation passes; both
                    // error branches below fill it and rename the columns for display.
                    dtError.Columns.Add(new DataColumn("IDOC_ID", typeof(int)));
                    dtError.Columns.Add(new DataColumn("DOC_NO", typeof(string)));
                    dtError.Columns.Add(new DataColumn("DOC_NAME", typeof(string)));
                    dtError.Columns.Add(new DataColumn("TASK_NAME", typeof(string)));
                    dtError.Columns.Add(new DataColumn("PROJECT_NAME", typeof(string)));
                    dtError.Columns.Add(new DataColumn("ERROR", typeof(string)));
                    dtError.AcceptChanges();

                    Workflow.CommonSearch oWorkFlowCommon = new Workflow.CommonSearch(ref oTools);
                    // The "TRANS" origin and the bIsFromTransmittal flag are set on this search
                    // object before BulkRoute runs.
                    oWorkFlowCommon.Origin = "TRANS";

                    if (oDsGrid != null && oDsGrid.Tables.Count > 0 && oDsGrid.Tables[0].Rows.Count > 0)
                    {
                        DateTime dtMaxDate = new DateTime();
                        if (oDsGrid.Tables[0].Columns.Contains("EXPECTED_RCPT_DATE"))
                        {
                            // Only grid rows flagged ROUTE_ON_RELEASE that have an expected
                            // receipt date take part in the plan date calculation.
                            DataRow[] drExpectedRcptDate = oDsGrid.Tables[0].Select("ROUTE_ON_RELEASE=1 AND EXPECTED_RCPT_DATE IS NOT NULL");
                            if (drExpectedRcptDate != null && drExpectedRcptDate.Length > 0)
                            {
                                try
                                {
                                    oWorkFlowCommon.bIsFromTransmittal = true;
                                    // Takes the latest EXPECTED_RCPT_DATE among those rows; for 5
                                    // and 12 of a month the result is the 12th.
                                    dtMaxDate = Convert.ToDateTime((drExpectedRcptDate.CopyToDataTable()).AsEnumerable().Max(row => row["EXPECTED_RCPT_DATE"]));

                                    if (oDsErrorsData != null && oDsErrorsData.Tables.Count > 0 && oDsErrorsData.Tables[0].Rows.Count > 0)
                                    {
                                        // Adds a PLAN_DATE column if it is missing, then writes
                                        // the same maximum date into every task row, so all routed
                                        // tasks share one plan date.
                                        if (!oDsErrorsData.Tables[0].Columns.Contains("PLAN_DATE"))
                                            oDsErrorsData.Tables[0].Columns.Add("PLAN_DATE", System.Type.GetType("System.DateTime"));
                                        for (int a = 0; a < oDsErrorsData.Tables[0].Rows.Count; a++)
                                        {
                                            oDsErrorsData.Tables[0].Rows[a]["PLAN_DATE"] = dtMaxDate;
                                        }
                                    }
                                    oDsGrid.Tables[0].AcceptChanges();
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                    // Routes every row of the filtered task table as "TSK"; 1 means full success,
                    // and -3, -2 and -1 are handled below.
                    iRetVal = oWorkFlowCommon.BulkRoute(ref oDsErrorsData, "TSK", ref dsResult, ref sErr);
                    // Whatever BulkRoute returns, the method still reaches return 1 unless an
                    // exception is thrown.
                    if (iRetVal != 1)
                    {
                        switch (iRetVal)
                        {
                            // Partial success: the error grid is built only if the user presses OK
                            // on message M_7812.
                            case -3: //Succeseed With Errors

                                if (MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7812"), (int)Enumerators.MessageType_Translation.User_Msg, true), oTools.ApplicationName, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
                                {
                                    // Renames OBJECT_ID to TASK_ID in the result table; the rows
                                    // that follow read only document and error columns.
                                    if (dsResult.Tables[0].Columns.Contains("OBJECT_ID"))
                                    {
                                        dsResult.Tables[0].Columns["OBJECT_ID"].ColumnName = "TASK_ID";
                                        dsResult.AcceptChanges();
                                    }
                                    // Each row in the BulkRoute result becomes one error line,
                                    // using ERROR_TEXT from that result.
                                    foreach (DataRow drTaskTemp in dsResult.Tables[0].Rows)
                                    {
                                        dr = dtError.NewRow();
                                        dr["IDOC_ID"] = Convert.ToUInt32(drTaskTemp["IDOC_ID"].ToString());
                                        dr["DOC_NO"] = drTaskTemp["DOC_NO"].ToString();
                                        dr["DOC_NAME"] = drTaskTemp["DOC_DESCRIPTION"].ToString();                                     
                                        dr["ERROR"] = drTaskTemp["ERROR_TEXT"].ToString();
                                        dtError.Rows.Add(dr);
                                    }
                                    // When tasks were dropped before routing, every
                                    // ROUTE_ON_RELEASE grid document missing from the first table
                                    // of oDsDocs is also reported as not in the workspace or not
                                    // released.
                                    if (IsExists)
                                    {
                                        aForRows = oDsGrid.Tables[0].Select("ROUTE_ON_RELEASE=1");
                                        foreach (DataRow drTaskTemp in aForRows)
                                        {
                                            oGridRows = oDsDocs.Tables[0].Select("IDOC_ID=" + drTaskTemp["IDOC_ID"].ToString());
                                            if (oGridRows == null || oGridRows.Length < 1)
                                            {
                                                dr = dtError.NewRow();
                                                dr["IDOC_ID"] = Convert.ToUInt32(drTaskTemp["IDOC_ID"].ToString());
                                                dr["DOC_NO"] = drTaskTemp["DOC_NO"].ToString();
                                                dr["DOC_NAME"] = drTaskTemp["DOC_DESCRIPTION"].ToString();
                                                dr["ERROR"] = "Document is not in your works space or in Release status.";
                                                dtError.Rows.Add(dr);
                                            }
                                        }
                                    }
                                    //Removing column IDOC_ID from dtError
                                    dtError.Columns.Remove("IDOC_ID");
                                    // IDOC_ID was only needed to build rows; the remaining columns
                                    // get display headers before the table is merged into dsTrans
                                    // for the grid form.
                                    dtError.Columns["DOC_NO"].ColumnName = "Document Number";
                                    dtError.Columns["DOC_NAME"].ColumnName = "Document Description";                                    
                                    dtError.Columns["ERROR"].ColumnName = "Error Description";
                                    dtError.AcceptChanges();                                  

                                    dsTrans.Merge(dtError);
                                    dsTrans.AcceptChanges();

                                    // Shown modally, so the method does not continue until the
                                    // user closes the grid.
                                    frmHelpGrid oHelp = new frmHelpGrid("The following documents could not be Sent...", dsTrans, "Document NumbeR");
                                    oHelp.ShowDialog();
                                }
                                break;
                            case -2:
                                break;
                            // On failure with a message, the user may open the bulk route
                            // selection UI for the grid rows.
                            case -1:
                                if (sErr.Length > 0)
                                {
                                    if (MessageBox.Show(sErr + "\nDo you want to view the details?", oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                                    {
                                        ShowBulkRouteSelectionUI(ref oDsGrid, "TSK", ref sErr);
                                    }
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Full success; extra checks run only when some requested tasks were not
                        // among the routed ones.
                        if (IsExists)
                        {
                            sNotInWS = string.Empty;
                            // Builds "( WO.OBJECT_ID = d1 OR WO.OBJECT_ID = d2 ...) " from every
                            // grid document, not only those routed on release.
                            for (int i = 0; i < oDsGrid.Tables[0].Rows.Count; i++)
                            {
                                if (sNotInWS == "" || sNotInWS == string.Empty)
                                    sNotInWS = " ( WO.OBJECT_ID = " + Convert.ToInt64(oDsGrid.Tables[0].Rows[i]["IDOC_ID"].ToString()).ToString();
                                else
                                    sNotInWS = sNotInWS + " OR WO.OBJECT_ID = " + Convert.ToInt64(oDsGrid.Tables[0].Rows[i]["IDOC_ID"].ToString()).ToString();
                            }
                            sNotInWS = sNotInWS + ") ";
                            
                                // Joins document links in WBS_OBJECTS (OBJECT_TYPE 0) to DOC_INFO,
                                // the task, its WBS header and its order, returning the task,
                                // document, project and order for each grid document.
                                sQryTaskDocNo[0] = "*,SELECT WO.TASK_ID, IDOC_ID, DI.DOC_NO, DOC_DESCRIPTION, WD.TASK_NAME, WH.WBS_NAME AS PROJECT_NAME, OM.ORDER_ID FROM WBS_OBJECTS WO " +
                             " INNER JOIN DOC_INFO DI ON WO.OBJECT_ID = DI.IDOC_ID " +
                             " INNER JOIN WBS_DETAILS WD ON WD.TASK_ID = WO.TASK_ID " +
                             " INNER JOIN WBS_HEADER WH ON WH.WBS_ID = WD.WBS_ID " +
                             " INNER JOIN ORDER_MASTER OM ON OM.ORDER_ID = WH.ORDER_ID " +
                             " WHERE WO.OBJECT_TYPE=0 AND " + sNotInWS;
                     
                            DataSet oDsTaskDocs = new DataSet();
                            sOtherTaskIds = string.Empty;
                            // The returned GetData code is stored in iRetVal, and
                            // oDsTaskDocs.Tables[0] is read next.
                            iRetVal = oTools.GetData(oTools.Native, sQryTaskDocNo, ref oDsTaskDocs, ref sErr);

                            // Rebuilds the exclusion list from the tasks that were actually
                            // routed; for routed tasks 10 and 11 it reads " TASK_ID <> 10 AND
                            // TASK_ID <> 11".
                            for (int i = 0; i < oDsErrorsData.Tables[0].Rows.Count; i++)
                            {
                                if (sOtherTaskIds == "" || sOtherTaskIds == string.Empty)
                                {
                                    sOtherTaskIds = " TASK_ID <> " + oDsErrorsData.Tables[0].Rows[i]["OBJECT_ID"].ToString();
                                }
                                else
                                {
                                    sOtherTaskIds = sOtherTaskIds + " AND TASK_ID <> " + oDsErrorsData.Tables[0].Rows[i]["OBJECT_ID"].ToString();

                                }
                            }
                            // Leaves only document-task links whose task was not routed, that is,
                            // documents whose associated task was outside the workspace or not
                            // TransmitDistribution.
                            DataRow[] drNewRowFilter = oDsTaskDocs.Tables[0].Select(sOtherTaskIds);
                            if (IsExists)
                            {
                                if (drNewRowFilter.Length > 0)
                                {
                                    // These documents are listed only if the user confirms message
                                    // M_7811 with OK.
                                    if (MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7811"), (int)Enumerators.MessageType_Translation.User_Msg, true), oTools.ApplicationName, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
                                    {
                                        foreach (DataRow drTaskTemp in drNewRowFilter)
                                        {
                                            dr = dtError.NewRow();
                                            dr["IDOC_ID"] = Convert.ToUInt32(drTaskTemp["IDOC_ID"].ToString());
                                            dr["DOC_NO"] = drTaskTemp["DOC_NO"].ToString();
                                            dr["DOC_NAME"] = drTaskTemp["DOC_DESCRIPTION"].ToString();
                                            dr["TASK_NAME"] = drTaskTemp["TASK_NAME"].ToString();
                                            dr["PROJECT_NAME"] = drTaskTemp["PROJECT_NAME"].ToString();
                                            dr["ERROR"] = "Associated task is not in your works space or in Release status";
                                            dtError.Rows.Add(dr);
                                        }
                                        // Unlike the partial-success branch, this grid also shows
                                        // the task name and project name for each document.
                                        if (dtError.Rows.Count > 0)
                                        {
                                            dtError.Columns.Remove("IDOC_ID");
                                            dtError.Columns["DOC_NO"].ColumnName = "Document Number";
                                            dtError.Columns["DOC_NAME"].ColumnName = "Document Description";
                                            dtError.Columns["TASK_NAME"].ColumnName = "Task Name";
                                            dtError.Columns["PROJECT_NAME"].ColumnName = "Project Name";
                                            dtError.Columns["ERROR"].ColumnName = "Error Description";
                                            dtError.AcceptChanges();

                                            dsTrans.Merge(dtError);
                                            dsTrans.AcceptChanges();

                                            frmHelpGrid oHelp = new frmHelpGrid("The following documents could not be Send...", dsTrans, "Document NumbeR");
                                            oHelp.ShowDialog();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                    throw new Exception("Selected document(s) is not in your Workspace ");
                // Reached on full success, on any handled BulkRoute code and when the user cancels
                // a dialog.
                return 1;

            }
            catch (Exception ex)
            {
                // The message goes back to the caller through sErr; the full exception is written
                // to the error log.
                sErr = ex.Message;
                try
                {
                    // A failure while logging is swallowed so the caller still receives -1 and the
                    // original message.
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal"); //Writing the Error log
                }
                catch { }
                return -1;
            }
            finally
            {
                // Resetting IsExists here has no effect outside the method, since it is a local.
                IsExists = false;
                // dtError is disposed after its data has been merged into dsTrans and dsTrans
                // itself is disposed; oDsErrorsData, oDsDocs and oDsGrid are not disposed here.
                if (dsTrans != null)
                    dsTrans.Dispose();
                if (dsResult != null)
                    dsResult.Dispose();
                if (dtError != null)
                    dtError.Dispose();
            }
        }

        #endregion


        #region CheckOut_Status

        /// <summary>
        /// CheckOut Status
        /// </summary>
        /// <param name="oDtStatusId"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public int CheckOut_Status(DataTable oDtStatusId, ref string rsErr)
        {
            // Returns -1 when the query fails, when any listed document has a value in cout_by, or
            // on an exception; otherwise it returns the GetData success code.
            int retVal = -1;
            StringBuilder sbConstraint = new StringBuilder();
            string[] strQry = new string[1];
            DataSet oDsStatus = new DataSet();
            rsErr = string.Empty;
            try
            {
                StringBuilder sIdoc_Id = new StringBuilder();
                foreach (DataRow DrRow in oDtStatusId.Rows)
                {
                    // One OR term per row; IDOC_ID values 5 and 7 give " (IDOC_ID= 5 and cout_by
                    // is not NULL) OR  (IDOC_ID= 7 and cout_by is not NULL) OR ".
                    sbConstraint.Append(" (IDOC_ID= " + Convert.ToInt32(DrRow["IDOC_ID"].ToString()).ToString() + " and cout_by is not NULL) OR ");
                }
                // Replaces the trailing " OR " only within the last four characters; with no rows
                // the start index is -4, StringBuilder throws, and the catch returns -1.
                sbConstraint.Replace(" OR ", " ", sbConstraint.Length - 4, 4);

                // Counts matching DOC_INFO rows that also have a FILE_INDEX entry, so documents
                // without a file are never counted.
                strQry[0] = " *,SELECT count(*) Count FROM DOC_INFO INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DOC_INFO.FILE_ID "
                            + " WHERE  " + sbConstraint.ToString();
                retVal = oTools.GetData(oTools.Native, strQry, ref oDsStatus, ref rsErr);

                // A failed query returns -1 and keeps whatever text GetData put into rsErr.
                if (retVal != (int)ReturnCode.Success)
                {
                    return -1;
                }
                else if (oDsStatus.Tables.Count > 0 && Convert.ToInt32(oDsStatus.Tables[0].Rows[0]["Count"].ToString()) > 0)
                {
                    rsErr = WMsg.MsgManager.GetMessage("M_6918");
                    return -1;
                }
                return retVal;
            }
            catch (Exception ex)
            {
                // Here the caller receives the full exception text, whereas Route_Tasks passes
                // back only the message.
                rsErr = ex.ToString();
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal"); //Writing the Error log
                }
                catch { }
                return -1;
            }
        }


        #endregion

    }
}
