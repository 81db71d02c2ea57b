/*
 * Removes the selected documents from the transmittal shown on the form, and then raises a
 * workflow event. DeleteItem first checks delete rights for a saved transmittal and asks the user
 * to confirm. It then widens the selection to the other grid documents linked to the same WBS task
 * and splits the rows into two sets: documents already stored in TRANS_DOC_DET, and rows that
 * exist only in the grid. Stored documents are removed through the gateway's RemoveDocuments
 * operation before the grid copy is rebound. Unstored rows are dropped locally. RaiseWFevent
 * swallows every failure, so it never interrupts the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Shared;
using System.Data;
using WSecurity;
using System.Collections;
using WMsg;
using static Shared.NucleusEnumerators;
namespace Transmittal
{
    public partial class frmTransmittal : Form
    {
        #region "Menu events"
        /// <summary>
        /// Works on a copy of the grid's table, dtMessageReceipt, and a set of rows to remove,
        /// dtDelTable, then rebinds the grid to the copy. Several paths return early and skip
        /// RaiseWFevent at the end: a failed rights check, a No answer to the confirmation, an
        /// empty removal set and a failed GetSchema.
        /// </summary>
        private void DeleteItem()
        {
            int iToTaskId = 0;
            DataTable dtMessageReceipt = new DataTable("DelEntry");
            DataColumn[] col = new DataColumn[3];
            ArrayList alStrarray = new ArrayList(0);
            ArrayList TaskNum = new ArrayList(0);
            object[] oGetTransInfoArray = new object[3];
            string TotPath, TaskName, strMsg;
            TotPath = TaskName = strMsg = string.Empty;
            string[] strSQLQuerystring = null;
            string[] strQuery = null;
            int j = 1;
            int iTranNo = -1;
            string sSelectedTrans = string.Empty;
            // Built from the shared oTools instance; it only supplies iTranNo through
            // GetAdminAccess.
            WSecurity.Tools oSecurityTools = new WSecurity.Tools(ref oTools);
            try
            {
                //To Get Admin Access
                iTranNo = oSecurityTools.GetAdminAccess(oTools.LoginName, ref sSelectedTrans);
                // The delete-rights check runs only for a saved transmittal. A failed check stops
                // the delete, with the TaskName message when there is one.
                if(txtTN.Tag != null && txtTN.Tag.ToString().Trim() != "")
                {
                    // A Tag that is not numeric throws here; the outer catch shows the message and
                    // logs it. For a saved transmittal, iToTaskId then holds the number later sent
                    // as TRANS_ID.
                    iToTaskId = Convert.ToInt32(txtTN.Tag.ToString().Trim());
                    CSecurity csecurityobject = new CSecurity(ref oTools);
                    bool b_flag = false;

                    b_flag = csecurityobject.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.Transmittal, -1, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.DELETE, ref TaskName);
                    if (b_flag == false)
                    {
                        if (TaskName != string.Empty)
                        {
                            if (TaskName.Length > 0)
                                 MessageBox.Show(TaskName, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        return;
                    }
                }
                # region " Remove Document From Transmittal "
                // Runs only when the focused view has rows and at least one is selected; otherwise
                // the else branch shows warning M_2579.
                if (gcTransDocs.FocusedView.RowCount > 0 && gvTransmittalDocs.SelectedRowsCount > 0)
                {
                    // A No answer returns without raising the workflow event.
                    if (MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_365"), 1900107, false), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return;
                    }

                    DataView dv;

                    dv = (DataView)gcTransDocs.DataSource;

                    // ToTable gives a detached copy, so the edits below reach the grid only when
                    // it is rebound to dtMessageReceipt.DefaultView.
                    dtMessageReceipt = dv.ToTable();

                    // When GetAdminAccess returns a value below 1, removal also needs
                    // GetTransStatus(false) to return 1; any other status raises the workflow
                    // event and stops.
                    if (iTranNo < 1)
                    {
                        if (GetTransStatus(false) != 1)
                        {
                            RaiseWFevent();
                            return;
                        }
                    }

                    // Sets a composite key of TRANS_ID, IDOC_ID and INT_REV_NO only when the copy
                    // has no constraints, so existing constraints are left as they are.
                    if (dtMessageReceipt.Constraints.Count == 0)
                    {
                        col[0] = dtMessageReceipt.Columns["TRANS_ID"];
                        col[1] = dtMessageReceipt.Columns["IDOC_ID"];
                        col[2] = dtMessageReceipt.Columns["INT_REV_NO"];
                        dtMessageReceipt.PrimaryKey = col;
                    }
                    DataTable dtDelTable = ((DataView)gcTransDocs.FocusedView.DataSource).ToTable();
                    //Select notes to delete
                    dtDelTable.Rows.Clear();
                    // The removal set is whatever GetAllSelectedNodes returns for the grid
                    // selection.
                    dtDelTable = GetAllSelectedNodes();
                    int kk = 0;
                    int iTaskId = -1;
                    DataSet dsSubBooks = new DataSet();

                    DataTable dtDelTable1 = new DataTable();
                    // The loop walks this copy, so rows imported into dtDelTable inside the loop
                    // are not expanded again.
                    dtDelTable1 = dtDelTable.Copy();
                    DataSet dsTasks1 = null;
                    dsTasks1 = new DataSet();
                    int iQueueId = -1;
                   
                        for(int i=0; i < dtDelTable1.Rows.Count; i++)
                        {
                            // The task id comes from the row's TASK_ID column when the table has
                            // one and the value is not empty. Otherwise it comes from TRANS_QUEUE:
                            // for QUEUE_ID 42, the first OBJECT_ID of a 'TSK' entry for that queue
                            // becomes iTaskId.
                            if(dtDelTable1.Columns.Contains("TASK_ID"))
                            {
                                if (dtDelTable1.Rows[i]["TASK_ID"].ToString().Length > 0)
                                {
                                    Int32.TryParse(dtDelTable1.Rows[i]["TASK_ID"].ToString(), out iTaskId);
                                }
                                else
                                {
                                    if (dtDelTable1.Rows[i]["QUEUE_ID"].ToString().Length > 0)
                                    {
                                        dsTasks1 = new DataSet();
                                        Int32.TryParse(dtDelTable1.Rows[i]["QUEUE_ID"].ToString(), out iQueueId);
                                        strSQLQuerystring = new string[] { "*,SELECT OBJECT_ID FROM TRANS_QUEUE WHERE QUEUE_ID = " + iQueueId.ToString() + "AND OBJECT_TYPE = 'TSK'" };
                                        kk = oTools.GetData(oTools.Native, strSQLQuerystring, ref dsTasks1, ref TotPath);
                                        if ((dsTasks1 != null) && dsTasks1.Tables.Count > 0 && dsTasks1.Tables[0].Rows.Count > 0)
                                        {
                                            Int32.TryParse(dsTasks1.Tables[0].Rows[0]["OBJECT_ID"].ToString(), out iTaskId);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (dtDelTable1.Rows[i]["QUEUE_ID"].ToString().Length > 0)
                                {
                                    Int32.TryParse(dtDelTable1.Rows[i]["QUEUE_ID"].ToString(), out iQueueId);
                                    
                                    strSQLQuerystring = new string[] { "*,SELECT OBJECT_ID FROM TRANS_QUEUE WHERE QUEUE_ID = " + iQueueId.ToString() + "AND OBJECT_TYPE = 'TSK'" };
                                    dsTasks1 = new DataSet();
                                    kk = oTools.GetData(oTools.Native, strSQLQuerystring, ref dsTasks1, ref TotPath);
                                    if ((dsTasks1 != null) && dsTasks1.Tables.Count > 0 && dsTasks1.Tables[0].Rows.Count > 0)
                                    {
                                        Int32.TryParse(dsTasks1.Tables[0].Rows[0]["OBJECT_ID"].ToString(), out iTaskId);
                                    }
                                }
                            }

                            // For a task, every WBS_OBJECTS entry with OBJECT_TYPE 0 and LINK_TYPE
                            // 0 is matched by IDOC_ID against the grid copy. If task 5 links
                            // documents 10 and 11 and only 10 was selected, the grid rows for 11
                            // are added to the removal set.
                            if (iTaskId>0)
                            {
                                strSQLQuerystring = new string[] { "*,SELECT * FROM WBS_OBJECTS WHERE TASK_ID = " + iTaskId.ToString() + "AND OBJECT_TYPE = 0 AND LINK_TYPE = 0" };
                                dsSubBooks = null;
                                dsSubBooks = new DataSet();
                                kk = oTools.GetData(oTools.Native, strSQLQuerystring, ref dsSubBooks, ref TotPath);
                                if ((dsSubBooks != null) && dsSubBooks.Tables.Count > 0 && dsSubBooks.Tables[0].Rows.Count > 0)
                                {
                                    DataRow[] foundDocs = null;
                                    DataRow[] foundRows = null;
                                    for (int t = 0; t < dsSubBooks.Tables[0].Rows.Count; t++)
                                    {
                                        foundDocs = default(DataRow[]);
                                        foundDocs = dtMessageReceipt.Select("IDOC_ID =" + dsSubBooks.Tables[0].Rows[t]["OBJECT_ID"]?.ToString());
                                        if (foundDocs != null && foundDocs.Length != 0)
                                        {

                                            for(int j1 = 0; j1 < foundDocs.Length; j1++)
                                            {
                                                foundRows = null;
                                                foundRows = dtDelTable.Select("IDOC_ID = " + foundDocs[j1]["IDOC_ID"]?.ToString());
                                                // Imports a row only if its IDOC_ID is not in
                                                // dtDelTable yet, so each document enters the set
                                                // once.
                                                if(foundRows != null && foundRows.Length < 1)
                                                {
                                                    dtDelTable.ImportRow(foundDocs[j1]);
                                                }
                                            }
                                            
                                        }
                                    }

                                }
                            }
                        }

                    // Sets every row to Unchanged, so Delete below marks rows and the later
                    // AcceptChanges drops them.
                    dtDelTable.AcceptChanges();
                    if (dtDelTable == null || dtDelTable.Rows.Count <= 0)
                        return;
                    try
                    {
                        // Holds off selection changes and redraws of the grid view until the
                        // finally block ends them.
                        this.gvTransmittalDocs.BeginSelection();
                        this.gvTransmittalDocs.BeginUpdate();
                        this.gvTransmittalDocs.BeginDataUpdate();

                        DataSet dsChkRev = null;
                        // Field<int> needs IDOC_ID to be a non-null int column. For documents 12
                        // and 15 and Tag 7, the query becomes "IDOC_ID in(12,15) and TRANS_ID =
                        // 7".
                        string sDocs = string.Join(",", dtDelTable.AsEnumerable().Select(r => r.Field<int>("IDOC_ID")));
                        strQuery = new string[] { "*, select * from TRANS_DOC_DET where IDOC_ID in(" + sDocs + ") and TRANS_ID = " + txtTN.Tag.ToString() };
                        oTools.GetData(oTools.Native, strQuery, ref dsChkRev, ref TotPath);
                        // Some selected documents are stored for this transmittal. Walking
                        // backwards, each document with no TRANS_DOC_DET row is removed from both
                        // the grid copy and dtDelTable, leaving only stored documents for the
                        // gateway call.
                        if ((dsChkRev != null) && dsChkRev.Tables.Count > 0 && dsChkRev.Tables[0].Rows.Count > 0)
                        {
                            DataRow[] foundDocs = null;
                            for (int i = dtDelTable.Rows.Count - 1; i >= 0; i--)
                            {
                                foundDocs = default(DataRow[]);
                                foundDocs = dsChkRev.Tables[0].Select("IDOC_ID = " + dtDelTable.Rows[i]["IDOC_ID"].ToString());
                                if (foundDocs == null || foundDocs.Length == 0)
                                {
                                    foreach (DataRow dr in dtMessageReceipt.Select("IDOC_ID in (" + dtDelTable.Rows[i]["IDOC_ID"].ToString() + ")"))
                                        dr.Delete();
                                    dtDelTable.Rows[i].Delete();
                                }
                            }
                            dtDelTable.AcceptChanges();
                            dtMessageReceipt.AcceptChanges();
                        }
                        else
                        {
                            // None of the documents are stored. If the set size equals the
                            // selection count, the grid deletes its selected rows directly. If it
                            // is larger, the first matching row for each IDOC_ID is removed from
                            // the copy and the grid is rebound. Either way dtDelTable is emptied,
                            // so the check after the finally block returns.
                            if(dtDelTable.Rows.Count == gvTransmittalDocs.SelectedRowsCount)
                            {
                                dtDelTable.Rows.Clear();
                                gvTransmittalDocs.DeleteSelectedRows();
                            }
                            else if (dtDelTable.Rows.Count > 1)
                            {
                                for (int i = 0; i < dtDelTable.Rows.Count; i++)
                                {
                                    DataRow[] rows = null;
                                    rows = dtMessageReceipt.Select("IDOC_ID =" + dtDelTable.Rows[i]["IDOC_ID"]?.ToString());
                                    if (rows != null && rows.Length != 0)
                                    {
                                        dtMessageReceipt.Rows.Remove(rows[0]);
                                    }
                                }
                                dtMessageReceipt.AcceptChanges();
                                dtDelTable.Rows.Clear();
                                gcTransDocs.DataSource = dtMessageReceipt.DefaultView;
                                gcTransDocs.RefreshDataSource();
                            }
                        }
                    }
                    catch (Exception Ex)
                    {
                        // Logs the error and discards it. Execution still passes through finally
                        // and reaches the check below with whatever dtDelTable holds.
                        try
                        {
                            oTools.ErrorLog(Ex.ToString(), Ex.Message, "DeleteItem", this.Name, "Transmittal");
                        }
                        catch
                        { }
                    }
                    finally
                    {
                        // Ends the grid updates begun above and refreshes the grid, even after an
                        // exception.
                        this.gvTransmittalDocs.EndSelection();
                        this.gvTransmittalDocs.EndUpdate();
                        this.gvTransmittalDocs.EndDataUpdate();
                        this.gvTransmittalDocs.RefreshData();
                    }
                    // An empty set here means nothing needs the gateway. This return also skips
                    // iSavePending and RaiseWFevent.
                    if (dtDelTable == null || dtDelTable.Rows.Count <= 0)
                        return;
                    if (txtTN.Tag != null && txtTN.Tag.ToString().Trim() != "")
                    {
                        Nucleus_GateWay.cTransmittal cTransmittal1 = new Nucleus_GateWay.cTransmittal(ref oTools);
                        NucleusEnumerators.ReturnCode_Nucleus enumReturn = new ReturnCode_Nucleus();
                        DataSet dsInput = new DataSet();
                        DataRow drNewRow;
                        string sErrorDesc = string.Empty;
                        // GetSchema fills dsInput with the INPUT_MAIN and
                        // INPUT_TRANS_DOC_DETAILS_REMOVE tables used below; if it fails, the
                        // method returns silently.
                        enumReturn = cTransmittal1.GetSchema(NucleusEnumerators.Transmittal.Operations.RemoveDocuments, ref dsInput, ref sErrorDesc);
                        if (enumReturn != ReturnCode_Nucleus.Success)
                            return;

                        drNewRow = dsInput.Tables["INPUT_MAIN"].NewRow();
                        // INPUT_MAIN gets one header row; each removal row shares its PROCESS_ID
                        // of 1.
                        drNewRow["PROCESS_ID"] = 1;
                        drNewRow["TRANS_ID"] = iToTaskId.ToString();
                        dsInput.Tables["INPUT_MAIN"].Rows.Add(drNewRow);
                        foreach (DataRow dr in dtDelTable.Rows)
                        {
                            drNewRow = dsInput.Tables["INPUT_TRANS_DOC_DETAILS_REMOVE"].NewRow();
                            drNewRow["PROCESS_ID"] = 1;
                            drNewRow["IDOC_ID"] = dr["IDOC_ID"].ToString();
                            dsInput.Tables["INPUT_TRANS_DOC_DETAILS_REMOVE"].Rows.Add(drNewRow);
                            dsInput.AcceptChanges();

                        }
                        // A non-success result throws sErrorDesc. The outer catch shows it, logs
                        // it, and then the workflow event is raised; the grid copy is left
                        // unchanged.
                        enumReturn = cTransmittal1.TransmittalOperations(NucleusEnumerators.Transmittal.Operations.RemoveDocuments, ref dsInput, ref sErrorDesc);

                        if (enumReturn != ReturnCode_Nucleus.Success)
                        {
                            throw new Exception(sErrorDesc);
                        }

                        // Only after the gateway succeeds are the matching grid rows marked
                        // deleted. Rebinding the DefaultView hides them, and they stay in Deleted
                        // state because no AcceptChanges follows.
                        if (dsInput != null && dsInput.Tables.Count > 0 && dsInput.Tables["INPUT_TRANS_DOC_DETAILS_REMOVE"].Rows.Count > 0)
                        {
                            var query = dsInput.Tables["INPUT_TRANS_DOC_DETAILS_REMOVE"].AsEnumerable().Select(row => row.Field<int>("IDOC_ID"));
                            string sIdocs = string.Join(",", query);
                            foreach (DataRow dr in dtMessageReceipt.Select("IDOC_ID in (" + sIdocs + ")"))
                                dr.Delete();


                            gcTransDocs.DataSource = dtMessageReceipt.DefaultView;
                            gcTransDocs.Refresh();
                        }
                    }
                    // Unsaved transmittal: nothing is sent to the gateway, and iToTaskId is still
                    // 0 here.
                    if (txtTN.Tag == null || txtTN.Tag.ToString().Trim() == "")
                    {
                        CarrigeReturn(dtMessageReceipt);
                        j = 1;
                        // Renumbers SL_NO as 1, 2, 3 in row order over every row present at this
                        // point.
                        foreach (DataRow dr in dtMessageReceipt.Rows)
                        {
                            dr["SL_NO"] = j;
                            j++;
                        }

                        Nucleus_GateWay.cTransmittal cTransmittal1 = new Nucleus_GateWay.cTransmittal(ref oTools);
                        NucleusEnumerators.ReturnCode_Nucleus enumReturn = new ReturnCode_Nucleus();
                        DataSet dsInput = new DataSet();
                        DataRow drNewRow;
                        string sErrorDesc = string.Empty;

                        // The input DataSet is built as in the saved branch. Here it only supplies
                        // the IDOC_ID list for the local delete below.
                        enumReturn = cTransmittal1.GetSchema(NucleusEnumerators.Transmittal.Operations.RemoveDocuments, ref dsInput, ref sErrorDesc);
                        if(enumReturn != ReturnCode_Nucleus.Success)
                            return;


                        drNewRow = dsInput.Tables["INPUT_MAIN"].NewRow();
                        drNewRow["PROCESS_ID"] = 1;
                        drNewRow["TRANS_ID"] = iToTaskId.ToString();
                        dsInput.Tables["INPUT_MAIN"].Rows.Add(drNewRow);

                        foreach (DataRow dr in dtDelTable.Rows)
                        {
                            
                                drNewRow = dsInput.Tables["INPUT_TRANS_DOC_DETAILS_REMOVE"].NewRow();
                                drNewRow["PROCESS_ID"] = 1;
                                drNewRow["IDOC_ID"] = dr["IDOC_ID"].ToString();
                                dsInput.Tables["INPUT_TRANS_DOC_DETAILS_REMOVE"].Rows.Add(drNewRow);
                                dsInput.AcceptChanges();
                            
                        }

                        if (dsInput != null && dsInput.Tables.Count > 0 && dsInput.Tables["INPUT_TRANS_DOC_DETAILS_REMOVE"].Rows.Count > 0)
                        {
                            var query = dsInput.Tables["INPUT_TRANS_DOC_DETAILS_REMOVE"].AsEnumerable().Select(row => row.Field<int>("IDOC_ID"));
                            string sIdocs = string.Join(",", query);
                            foreach (DataRow dr in dtMessageReceipt.Select("IDOC_ID in (" + sIdocs + ")"))
                                dr.Delete();

                            // AcceptChanges removes the deleted rows from the copy before it is
                            // rebound.
                            dtMessageReceipt.AcceptChanges();
                            gcTransDocs.DataSource = dtMessageReceipt.DefaultView;
                            gcTransDocs.Refresh();
                        }

                    }
                    
                    // Once the grid is empty, cmdON is enabled. For an unsaved transmittal,
                    // btnremove and cboTC are enabled as well.
                    if (gcTransDocs.FocusedView.RowCount == 0)
                    {
                        if (cmdON.Enabled != true)
                            cmdON.Enabled = true;
                        if (txtTN.Tag == null || txtTN.Tag.ToString().Trim() == string.Empty)
                        {
                            btnremove.Enabled = true;
                            cboTC.Enabled = true;
                        }
                    }
                    // Set to 1 only when the removal steps ran without an early return or an
                    // exception.
                    iSavePending = 1;
                }
                else
                {
                    MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_2579"), 1900109, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
                #endregion
            catch (Exception Ex)
            {
                // Shows the message, then logs it with an empty method name; a logging failure is
                // ignored.
                MsgBox(Ex.Message);
                try
                {
                    oTools.ErrorLog(Ex.ToString(), Ex.Message, "", this.Name, "Transmittal");
                }
                catch
                { }
            }
            // Reached after the outer try finishes normally or through its catch, but not after
            // any early return.
            RaiseWFevent();
        }
        #endregion
        #region "raise event"
        /// <summary>
        /// Creates a new cWorkFlow on each call and raises its event. Any exception is discarded,
        /// so callers, including DeleteItem's final step, never see a failure.
        /// </summary>
        private void RaiseWFevent()
        {
            try
            {
                Workflow.cWorkFlow obj = new Workflow.cWorkFlow(ref oTools);
                obj.RaiseEvent();
            }
            catch
            { }
        }
        #endregion
    }
}
