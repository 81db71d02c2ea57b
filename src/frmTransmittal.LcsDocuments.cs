/*
 * Manages the document list of a transmittal form: it stores a user's per-type document option,
 * adds documents to the grid's data set, and recomputes revision numbers when the lifecycle status
 * changes. The transmittal type in cboTC decides several things: which settings column is written,
 * and whether existing grid rows are carried into the new document set. The existing rows are
 * copied out of the grid's DataView into a detached table, which is either appended to the
 * returned set or edited and bound back to gcTransDocs. Each method logs exceptions through
 * oTools.ErrorLog and returns normally, so callers never see a throw.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Transmittal
{
    public partial class frmTransmittal : Form
    {
        /// <summary>
        /// Save the selected cache option
        /// </summary>
        /// <param name="iCacheOption"></param>
        private void SaveUserCacheSettings(int iCacheOption)
        {
            // ExecuteSQL is handed a one-element statement array together with a matching tables
            // array passed by reference.
            string[] sSQL = null;
            string[] sTables = null;
            string sErrDesc = string.Empty;
            string sLoginName = string.Empty;
            try
            {
                sSQL = new string[1];
                sTables = new string[1]; 
                // The login name goes through CompileSQL before being embedded in each statement
                // built below.
                sLoginName = oTools.CompileSQL(oTools.LoginName);
                // The transmittal type picks the column: index 0 writes ADD_TRANS_DOC, 1 writes
                // ADD_RELEASE_TRANS_DOC, 2 writes ADD_FINAL_RELEASE_TRANS_DOC. In each case the IF
                // EXISTS form updates the login's row, or inserts one when none exists, so a
                // first-time user still gets the option stored.
                if (cboTC.SelectedIndex == 0)//"Transmittal"
                {
                    /** Modified for STP-3184 as its not inserting any value **/
                    sSQL[0] = "IF EXISTS (SELECT 1 FROM USER_PERSONAL_SETTINGS WHERE LOGIN_NAME= N'" + sLoginName + "') UPDATE USER_PERSONAL_SETTINGS SET ADD_TRANS_DOC=" + iCacheOption + " WHERE LOGIN_NAME= N'" + sLoginName + "'"
                                + "  ELSE INSERT INTO USER_PERSONAL_SETTINGS (LOGIN_NAME,ADD_TRANS_DOC) VALUES ( N'" + sLoginName + "'," + iCacheOption + ")";

                }
                else if (cboTC.SelectedIndex == 1)//"Release(Transmittal)"
                {
                    /** Modified for STP-3184 **/
                    sSQL[0] = "IF EXISTS (SELECT 1 FROM USER_PERSONAL_SETTINGS WHERE LOGIN_NAME= N'" + sLoginName + "') UPDATE USER_PERSONAL_SETTINGS SET ADD_RELEASE_TRANS_DOC=" + iCacheOption + " WHERE LOGIN_NAME= N'" + sLoginName + "'"
                            + "  ELSE INSERT INTO USER_PERSONAL_SETTINGS (LOGIN_NAME,ADD_RELEASE_TRANS_DOC) VALUES ( N'" + sLoginName + "'," + iCacheOption + ")";
                }
                else if (cboTC.SelectedIndex == 2)//"Receipt/Closure(Transmittal)"
                {
                    /** Modified for STP-3184 **/
                    sSQL[0] = "IF EXISTS (SELECT 1 FROM USER_PERSONAL_SETTINGS WHERE LOGIN_NAME= N'" + sLoginName + "') UPDATE USER_PERSONAL_SETTINGS SET ADD_FINAL_RELEASE_TRANS_DOC  =" + iCacheOption + " WHERE LOGIN_NAME= N'" + sLoginName + "'"
                            + "  ELSE INSERT INTO USER_PERSONAL_SETTINGS (LOGIN_NAME, ADD_FINAL_RELEASE_TRANS_DOC  ) VALUES ( N'" + sLoginName + "'," + iCacheOption + ")";
                }
                // For any other index sSQL[0] is still null when the array is handed over.
                oTools.ExecuteSQL(oTools.Native, sSQL, ref sTables, ref sErrDesc);
            }
            catch (Exception ex)
            {
                // Logging sits in its own try so that a failure while logging cannot escape the
                // catch block.
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch { }
            }
            finally
            {
                sSQL = null;
                sTables = null;
            }
        }
        /// <summary>
        /// For adding new document.
        /// </summary>
        /// <param name="iSelectionOption"></param>
        /// <param name="oDsDoc"></param>
        private void AddNewDocToGenTrans(int iSelectionOption, ref DataSet oDsDoc)
        {
            // The table starts empty, so the Rows.Count checks below are false unless grid rows
            // were actually copied in.
            DataTable otable = new DataTable();
            DataSet oDs = new DataSet();
            int iReturn = -1;
            string sRetError = string.Empty;
            string sOrderNo = string.Empty;
            DataView oDv = null;
            try
            {
                sOrderNo = txtON.Text.ToString().Trim();
                // Existing grid rows are picked up only for transmittal type index 0; other types
                // start from the empty table.
                if (gcTransDocs.DataSource != null && cboTC.SelectedIndex == 0)                    
                    oDv = (DataView)gcTransDocs.DataSource;
                if ( oDv!= null && oDv.Count > 0)
                {
                    otable   = oDv.ToTable();
                    // The copy is named so it can be told apart once it is added to oDsDoc next to
                    // the document tables.
                    otable.TableName = "grdTrans";
                }                
                //Any unknown option falls back to creating all Docs
                if (iSelectionOption != 1 && iSelectionOption != 2 && iSelectionOption != 3)
                    iSelectionOption = 1;
                //Create new from existing doc OR create all Docs
                if (iSelectionOption == -1 || iSelectionOption == 1)
                {
                    // Option 1 fetches the documents of the order number in txtON with display
                    // mode 0. When grid rows exist, they go in through oDsDoc as an extra input
                    // table.
                    Document.DocumentTools oDocTool = new Document.DocumentTools(ref oTools);
                    if (otable.Rows.Count > 0)
                    {
                        // AcceptChanges marks the freshly added rows as unchanged before the set
                        // is passed on.
                        oDsDoc.Tables.Add(otable);
                        oDsDoc.AcceptChanges();
                        iReturn = oDocTool.Get_Documents((Shared.Enumerators.Document.CorrespondenceDisplayMode)0, sOrderNo, ref oDsDoc, ref oDs, true, ref sRetError);
                    }
                    else
                    {
                        iReturn = oDocTool.Get_Documents((Shared.Enumerators.Document.CorrespondenceDisplayMode)0, sOrderNo, ref oDs, true, ref sRetError);
                    }

                    // The result rows are prepared for the grid only when GetDataSetStatus reports
                    // a positive value for oDs. ORIGINAL_F_NAME is added only when absent, because
                    // adding a column name that already exists throws.
                    if (oTools.GetDataSetStatus(ref oDs, "") > 0)
                    {
                        oDs.Tables[0].Columns.Add("SELECTED", System.Type.GetType("System.Int32"));
                        oDs.Tables[0].Columns.Add("QUEUE_ID", System.Type.GetType("System.Int32"));
                        if (!oDs.Tables[0].Columns.Contains("ORIGINAL_F_NAME"))
                        {
                            oDs.Tables[0].Columns.Add("ORIGINAL_F_NAME", System.Type.GetType("System.String"));
                        }

                        // Every fetched row starts selected with queue id 0. Committing on each
                        // pass keeps the rows from showing as modified; for example, three rows
                        // give three commits.
                        for (int i = 0; i < oDs.Tables[0].Rows.Count; i++)
                        {
                            oDs.Tables[0].Rows[i]["SELECTED"] = 1;
                            oDs.Tables[0].Rows[i]["QUEUE_ID"] = 0;
                            oDs.AcceptChanges();
                        }
                    }
                    // Only type index 0 returns the fetched set through oDsDoc; for other types
                    // oDsDoc keeps what the caller passed in.
                    if (cboTC.SelectedIndex == 0)
                    {
                        oDsDoc = oDs;
                        if (oDsDoc != null && oDsDoc.Tables.Count > 0 && oDsDoc.Tables[0].Rows.Count > 0)
                        {
                            for (int i = 0; i < oDsDoc.Tables[0].Rows.Count; i++)
                            {
                                // A row whose USER_REV_NO_STATUS is 1 has its revision value
                                // cleared to DBNull, while a status of "2" keeps its value. Empty
                                // or null status is skipped, and non-numeric text makes
                                // Convert.ToInt16 throw into the catch.
                                if (oDsDoc.Tables[0].Rows[i]["USER_REV_NO_STATUS"] != DBNull.Value && oDsDoc.Tables[0].Rows[i]["USER_REV_NO_STATUS"].ToString().Length > 0
                                    && (Convert.ToInt16(oDsDoc.Tables[0].Rows[i]["USER_REV_NO_STATUS"].ToString()) == 1))
                                {
                                    oDsDoc.Tables[0].Rows[i]["USER_REV_NO_VALUE"] = DBNull.Value;
                                }
                            }
                            oDsDoc.AcceptChanges();
                        }
                    }
                }
                //Create new = Add blank doc
                else if (iSelectionOption == 2)
                {
                    // DOC_OPERATION is cleared before the dialog opens, so only this dialog run
                    // can set "SUCCESS"; a value left over from earlier would otherwise be read as
                    // a new document.
                    oTools.DOC_OPERATION = "";
                    Document.frmAddDocument oFrmAdd = new Document.frmAddDocument(ref oTools);
                    
                    int iTmpDocId = -1;

                    // The order is passed only when txtON has text and a non-empty Tag, and that
                    // Tag must hold integer text or Convert.ToInt32 throws.
                    if (txtON.Text.Length > 0 && txtON.Tag != null && txtON.Tag.ToString().Length > 0)
                    {
                        oFrmAdd.OrderID = Convert.ToInt32(txtON.Tag.ToString());
                        oFrmAdd.OrderNo = txtON.Text;
                    }
                    oFrmAdd.HideSaveButton = true;

                    // The first dragged path and the add-file type are handed to the dialog as the
                    // file to attach.
                    if (sDragItems != null && sDragItems[0].Length > 0)
                    {
                        oFrmAdd.sTaskBasedFilePath = sDragItems[0];                        
                        oFrmAdd.iAddFileType = (int)eAddFileType;
                    }
                        // ShowDialog blocks, so the DOC_OPERATION check below sees the dialog's
                        // final result.
                        oFrmAdd.ShowDialog();

                    if (oTools.DOC_OPERATION == "SUCCESS")
                    {
                        iTmpDocId = oFrmAdd.DocumentID;
                        Document.DocumentTools oDocTool = new Document.DocumentTools(ref oTools);                        
                        // The new document's details fill oDsDoc, and the grid copy is then
                        // appended as a further table.
                        oDocTool.Get_DocumentDetails(iTmpDocId, ref oDsDoc, ref sRetError);
                        if (otable.Rows.Count > 0)
                        {
                            oDsDoc.Tables.Add(otable);
                        }
                    }
                }
                //Create new via bulk doc handling
                else if (iSelectionOption == 3)
                {
                    // Without an order, iTmpOrderID stays -2 and the order number stays empty when
                    // passed to the bulk dialog.
                    Document.frmBulkDocumentHandling oFrm = new Document.frmBulkDocumentHandling(ref oTools);
                    int iTmpOrderID = -2;
                    string sTmpOrderNo = string.Empty;
                    oFrm.AccessMode = WBizLogics.CEnum.MultipleDocumentAccessMode.FromCorebization;
                    if (txtON.Text.Length > 0 && txtON.Tag != null && txtON.Tag.ToString().Length > 0)
                    {
                        iTmpOrderID = Convert.ToInt32(txtON.Tag.ToString());

                        sTmpOrderNo = txtON.Text;
                    }

                    bool breflectLP = false;// Added for STP-2935

                    // Any result other than 1 leaves early with oDsDoc as the dialog left it;
                    // finally still disposes otable and oDs.
                    if (oFrm.ShowWindow(ref oDsDoc, iTmpOrderID, sTmpOrderNo, 0, string.Empty, ref sRetError, ref breflectLP) != 1)
                        return;
                    if (otable.Rows.Count > 0)
                    {
                        oDsDoc.Tables.Add(otable);
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch { }
            }
            finally
            {
                sOrderNo = string.Empty;
                if (otable != null)
                    otable.Dispose();                
                if (oDs != null)
                    oDs.Dispose();                
            }
        }
        /// <summary>
        /// For refreshing doc list based on new lc.
        /// </summary>
        /// <param name="oDsLcsCopied"></param>
        private void RefreshLcsDocuments(ref DataSet oDsLcsCopied)
        {
            string[] sSql = new string[1];
            string sErrDesc = string.Empty;
            DataSet oDsTemp = new DataSet();
            DataTable otable = new DataTable();
            DataView oDv = null;
            DevExpress.XtraGrid.Columns.GridColumn mySortCol = null;
            int iReturn = -1;
            int iOrderId = -1;
            int iLatestIdoc = -1;
            try
            {
                #region NextLcsRev
                // Only the first row of the copied lifecycle data is read; with no rows nothing
                // changes, including iSavePending.
                if (oDsLcsCopied != null && oDsLcsCopied.Tables.Count > 0 && oDsLcsCopied.Tables[0].Rows.Count > 0)
                {
                    // A status code different from sNextLCSCode recomputes each row's revision. A
                    // matching code stamps every row with sNextLcsRevNo and status 2 in the else
                    // branch.
                    if (sNextLCSCode != oDsLcsCopied.Tables[0].Rows[0]["STATUS_CODE"].ToString())
                    {
                        // iLcsUseExs is a form field, so an empty value here leaves the previous
                        // setting in force.
                        if (oDsLcsCopied.Tables[0].Rows[0]["USE_EXT_REV_SERIES"].ToString() != string.Empty)
                            iLcsUseExs = Convert.ToInt32(oDsLcsCopied.Tables[0].Rows[0]["USE_EXT_REV_SERIES"].ToString());

                        if (oDsLcsCopied.Tables[0].Rows[0]["REV_SERIES_ID"].ToString() != "")
                        {
                            // A non-negative series id with a non-empty txtLCS.Tag is used
                            // directly; otherwise the series is looked up by the status code held
                            // in txtLCS.Tag.
                            if ((Convert.ToInt32(oDsLcsCopied.Tables[0].Rows[0]["REV_SERIES_ID"].ToString()) >= 0)
                                && txtLCS.Tag.ToString().Length > 0)
                            {
                                iLCSRevId = Convert.ToInt32(oDsLcsCopied.Tables[0].Rows[0]["REV_SERIES_ID"].ToString());
                            }
                            else
                            {
                                sSql[0] = "*,Select REV_SERIES_ID, USE_EXT_REV_SERIES FROM  LIFECYCLE_STATUS_MASTER " +
                                " WHERE STATUS_CODE= N'" + oTools.CompileSQL(txtLCS.Tag.ToString()) + "'";
                                iReturn = oTools.GetData(oTools.Native, sSql, ref oDsTemp, ref sErrDesc);
                                // A failed read is rethrown with its error text, so it is logged
                                // under "RefreshLcs" and no rows change.
                                if (iReturn != 1)
                                {
                                    throw new Exception(sErrDesc);
                                }
                                if (oDsTemp != null && oDsTemp.Tables.Count > 0 && oDsTemp.Tables[0].Rows.Count > 0)
                                {
                                    // TryParse yields 0 for unparsable text. The external-series
                                    // flag is read only for a non-negative id, so "-1" leaves
                                    // iLcsUseExs untouched.
                                    int.TryParse(oDsTemp.Tables[0].Rows[0]["REV_SERIES_ID"].ToString(), out iLCSRevId);
                                    if (iLCSRevId >= 0)
                                    {
                                        int.TryParse(oDsTemp.Tables[0].Rows[0]["USE_EXT_REV_SERIES"].ToString(), out iLcsUseExs);
                                    }
                                }
                            }
                        }

                        Document.DocumentTools oDocTool = new Document.DocumentTools(ref oTools);
                        // PostEditor pushes a cell still being edited into the data source, so the
                        // copy below includes it.
                        gvTransmittalDocs.PostEditor();

                        //Added for SPP-1464
                        if (gvTransmittalDocs.RowCount > 0)
                        {
                            for (int i = 0; i < gvTransmittalDocs.SortedColumns.Count; i++)
                            {
                                mySortCol = gvTransmittalDocs.SortedColumns[i];
                            }

                            // The grid source must be a DataView. ToTable gives a detached copy,
                            // so edits reach the grid only through the rebind at the end.
                            oDv = (DataView)gvTransmittalDocs.DataSource;

                            otable = oDv.ToTable();
                            otable.AcceptChanges();
                            // The fallback column is added when missing so that later reads of
                            // EXT_LCS_USER_REV_NO cannot throw.
                            if (otable.Columns.Contains("EXT_LCS_USER_REV_NO") == false)
                            {
                                otable.Columns.Add("EXT_LCS_USER_REV_NO", System.Type.GetType("System.String"));
                            }
                        }
                        
                        int iRevId = -1, iRetVal = -1;
                        string sUserRevNo = string.Empty;
                        if (txtON.Tag != null && txtON.Tag.ToString().Length > 0)
                            iOrderId = Convert.ToInt32(txtON.Tag);

                        // When the grid has no rows, otable is still the empty table from the
                        // start, so the loop does nothing and an empty table is bound.
                        foreach (DataRow dr in otable.Rows)
                        {
                            if (otable != null && otable.Rows.Count > 0)
                            {
                                int.TryParse(dr["USER_REV_SERIES_ID"].ToString(), out iLatestIdoc);
                                //STP-1611
                                if (dr["USER_REV_NO_STATUS"].ToString().Equals("2") && (iLCSRevId <= 0 || iLCSRevId == iLatestIdoc))
                                {
                                    iRevId = -1;
                                    iRetVal = -1;
                                    int.TryParse(dr["IDOC_ID"].ToString(), out iRevId);
                                    // The row is renumbered only when ChangeRevisionNumber returns
                                    // 1; otherwise it is left as it was.
                                    iRetVal = ChangeRevisionNumber(iRevId);
                                    if (iRetVal == 1)
                                    {
                                        // iLCSRevId is passed by reference, so a value set while
                                        // handling one row carries into the next row's test and
                                        // call.
                                        oDocTool.GetRevisionSeries(dr, iLcsUseExs, oTools.CompileSQL(txtLCS.Tag.ToString()).Trim(), iOrderId, iLCSRevId, ref sUserRevNo, ref iLCSRevId);

                                        // When the computed number is empty, the row's
                                        // EXT_LCS_USER_REV_NO is used instead, which reads as an
                                        // empty string for DBNull.
                                        if (oTools.CompileSQL(sUserRevNo).Length <= 0)
                                            sUserRevNo = dr["EXT_LCS_USER_REV_NO"].ToString();

                                        dr["USER_REV_NO_VALUE"] = sUserRevNo;
                                        dr["USER_REV_NO_STATUS"] = 0; // Fix done for STP-1599
                                    }
                                }
                                else
                                {
                                    //Below modified for STP-847
                                    oDocTool.GetRevisionSeries(dr, iLcsUseExs, oTools.CompileSQL(txtLCS.Tag.ToString()).Trim(), iOrderId, iLCSRevId, ref sUserRevNo, ref iLCSRevId);
                                    // The status is reset to 0 only when a number came back under
                                    // a positive series id; otherwise the row keeps its status.
                                    if (sUserRevNo.Length > 0 && iLCSRevId > 0)
                                        dr["USER_REV_NO_STATUS"] = 0;

                                    if (oTools.CompileSQL(sUserRevNo).Length <= 0)
                                        sUserRevNo = dr["EXT_LCS_USER_REV_NO"].ToString();

                                    dr["USER_REV_NO_VALUE"] = sUserRevNo;
                                }
                            }
                        }
                        
                    }
                    else
                    {
                        // Status 2 set here is what routes these rows through ChangeRevisionNumber
                        // on a later refresh with a different status code.
                        gvTransmittalDocs.PostEditor();
                        oDv = (DataView)gvTransmittalDocs.DataSource;
                        otable = oDv.ToTable();
                        otable.AcceptChanges();
                        foreach (DataRow dr in otable.Rows)
                        {
                            dr["USER_REV_NO_VALUE"] = sNextLcsRevNo;
                            dr["USER_REV_NO_STATUS"] = 2;
                        }
                    }
                    // The edited copy is committed and bound as the grid source, and iSavePending
                    // flags that there are unsaved changes.
                    otable.AcceptChanges();
                    gcTransDocs.DataSource = otable.DefaultView;
                    iSavePending = 1;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // An exception thrown before the rebind leaves the grid bound to its previous
                // data.
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "RefreshLcs", this.Name, "Transmittal");
                }
                catch { }
            }
        }
    }
}
