/*
 * Supplies the transmittal form's actions for raising a print request, viewing documents and
 * attached files, mailing routing participants when a transmittal is created, and attaching or
 * detaching a report file. Most methods build SQL text from integer ids and run it through the
 * shared oTools object with GetData or ExecuteSQL. They use an integer convention where 1 means
 * success and -1 means failure, and an error text is passed back by ref. The report attachment
 * path fills the shared oDsFile dataset, uploads the file through cTrans, then binds xtlReport to
 * the stored row and keeps a copy in oDsTranReport.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using System.IO;

using Shared;
using Document;

using WSecurity;
using WMsg;
using DevExpress.XtraTreeList.Nodes;
using System.Globalization;
using Utilities;
using Workflow;



namespace Transmittal
{
    public partial class frmTransmittal : System.Windows.Forms.Form
    {
        /// <summary>
        /// Raises a print request for every document in the transmittal grid, but only after the
        /// user passes the Print CREATE security check. A copy of the grid's table gets the default
        /// copy count from SYS_CONFIG and renamed columns, and is sent through PrintManager. Every
        /// failure is reported to the user instead of being returned.
        /// </summary>
        private void PrintRequest()
        {
            // iRet starts at 1 so that only a failed call below changes it.
            int iRet = 1;
            string sMsg = string.Empty;
            DataTable oDtblSelectedDocs;
            DataView oDvImpactedItems;
            DataSet oDsRptResult = new DataSet();
            DataSet oDsDefaultConfig = new DataSet();
            ArrayList lstIDList = new ArrayList(0);

            try
            {
                // Security check
                WSecurity.CSecurity security = new CSecurity(ref oTools);
                bool bRet = false;


                // The -1 argument does not tie the check to a single object id. When access is
                // denied, the message is shown only if the security layer gave one, so a refusal
                // can also end silently.
                bRet = security.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.Print, -1, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.CREATE, ref sMsg);

                if (bRet == false)
                {
                    if (sMsg != string.Empty)
                    {
                        MessageBox.Show(sMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    return;
                }

                // Do the print request for the documents in the grid.
                Document.PrintManager oPM = new PrintManager(ref oTools);

                // The row count is checked on the focused view, before the data source is read, so
                // an empty transmittal stops with the numbered message.
                if (gcTransDocs.FocusedView.RowCount < 1)
                {
                    MsgBox(oTools.GetMessage("There should be at least one document added to Transmittal, to raise print request", 1900156, true));
                    return;
                }

                // ToTable makes a detached copy of the grid's rows, so renaming columns below does
                // not affect the grid's binding. The copy also belongs to no DataSet yet, so it
                // can be added to oDsRptResult.
                DataView view1 = (DataView)gcTransDocs.DataSource;
                oDtblSelectedDocs = view1.ToTable();
                // AcceptChanges marks every copied row as Unchanged before it is handed to the
                // print manager.
                oDtblSelectedDocs.AcceptChanges();


                if (oDtblSelectedDocs == null || oDtblSelectedDocs.Rows.Count < 1)
                {
                    return;
                }
                else
                {
                    // Get Number of copies from Config.
                    int num = 0;
                    string[] sSql = new string[1];
                    // The leading "*," is the prefix that every query in this file passes to
                    // oTools.GetData.
                    sSql[0] = "*,SELECT PR_DEFAULT_COPIES FROM SYS_CONFIG ";
                    DataSet ds = new DataSet();
                    iRet = oTools.GetData(oTools.Native, sSql, ref ds, ref sMsg);
                    // These throws carry no text, so the catch block shows the default exception
                    // message. Any failure to read the configuration therefore aborts the whole
                    // print request.
                    if (iRet != 1) throw (new Exception());
                    if (ds == null) throw (new Exception());
                    if (ds.Tables.Count == 0) throw (new Exception());

                    // If SYS_CONFIG has no row, num stays 0. If the row exists but the value is
                    // blank, num becomes 1. A non-numeric value makes Convert.ToInt32 throw, and
                    // the catch below handles it.
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        if (ds.Tables[0].Rows[0]["PR_DEFAULT_COPIES"].ToString() == "")
                            num = 1;
                        else
                            num = Convert.ToInt32(ds.Tables[0].Rows[0]["PR_DEFAULT_COPIES"].ToString());
                    }

                    // The configured count is written into the COPIES cell of the first row only.
                    // The other rows keep the COPIES values they had in the grid.
                    oDtblSelectedDocs.Rows[0]["COPIES"] = num;
                    // The columns are renamed after the copy count is set, because the line above
                    // still addresses the column by its old name COPIES.
                    oDtblSelectedDocs.Columns["INT_REV_NO"].ColumnName = "REVISION_NO";
                    oDtblSelectedDocs.Columns["COPIES"].ColumnName = "NUMBER_OF_COPIES"; 
                    oDsRptResult.Tables.Add(oDtblSelectedDocs);
                    oDsRptResult.AcceptChanges();

                    // Send DataSet
                    iRet = oPM.SendPrintRequest(oDsRptResult, ref sMsg);
                    // Only -1 is treated as failure here. Any other return value falls through and
                    // ends the method without a confirmation.
                    if (iRet == -1)
                    {
                        if (sMsg.Length > 0)
                        {
                            MessageBox.Show(sMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // The user sees the message first. ErrorLog is wrapped in its own empty try so
                // that a logging failure cannot raise a second exception out of the handler.
                MsgBox(ex.Message);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch { }
            }
        }

        #region Common
        /// <summary>
        /// Replaces arlIDs with a new list holding, as strings, every value of one column from the
        /// first table of oDs. If the dataset is null, has no tables or has no rows, the list comes
        /// back empty rather than null.
        /// </summary>
        private void ConvertToArrayList(ref ArrayList arlIDs, ref DataSet oDs, string sColumnName)
        {
            // The column name is matched without regard to case. For example, "idoc_id" finds a
            // column named IDOC_ID, because both sides are upper-cased.
            sColumnName = sColumnName.ToUpper();

            // The caller's list is always replaced, never appended to. Earlier contents are lost
            // even when the early return below is taken.
            arlIDs = new ArrayList(0);

            if (oDs == null || oDs.Tables.Count < 1 || oDs.Tables[0].Rows.Count < 1)
            {
                return;
            }

            // Only the first matching column is used, because of the break. If no column matches,
            // the list stays empty.
            foreach (DataColumn oColumn in oDs.Tables[0].Columns)
            {
                if (oColumn.ColumnName.ToUpper() == sColumnName)
                {
                    foreach (DataRow oRow in oDs.Tables[0].Rows)
                    {
                        // ToString turns a DBNull cell into an empty string, so null database
                        // values appear as "" entries rather than being skipped.
                        arlIDs.Add(oRow[oColumn.ColumnName].ToString());
                    }
                    break;
                }
            }
        }

        #endregion

        #region txtRev_KeyUp
        /// <summary>
        /// Returns a table with the grid's schema that holds only the rows currently selected in
        /// the focused view. A row that cannot be imported is skipped without notice. Any other
        /// failure returns null instead of an empty table, so callers must check for null.
        /// </summary>
        private DataTable GetAllSelectedNodes()
        {
            DataTable dt = new DataTable();
            try
            {
                // GetSelectedRows returns view row handles, which GetDataRow then maps back to the
                // DataRow behind each handle.
                int[] selRows = (gcTransDocs.FocusedView as DevExpress.XtraGrid.Views.Base.ColumnView).GetSelectedRows();

                // Clone copies only the columns, not the rows, so dt starts empty with a matching
                // schema and ImportRow can accept rows from the source.
                dt = (gcTransDocs.FocusedView.DataSource as DataView).ToTable().Clone();

                for (int i = 0; i < selRows.Length; i++)
                {
                    try
                    {
                        dt.ImportRow((gcTransDocs.FocusedView as DevExpress.XtraGrid.Views.Base.ColumnView).GetDataRow(selRows[i]));
                    }
                    catch
                    { }
                }
                return dt;
            }
            catch
            {
                // Null is the failure signal here, which is different from an empty table meaning
                // that nothing was selected.
                dt = null;
                return dt;
            }
        }
        #endregion

        #region LCS

        /// <summary>
        /// Loads the external revision numbers of the given revision series into the
        /// repcboUserRevNo1 editor's items. oDsRevisionSeries is reset on every call, even when
        /// iRevID is 0 and nothing is queried. Errors are swallowed, so the editor simply keeps
        /// whatever items it last had.
        /// </summary>
        private void FillRepository_LCSRevision(int iRevID)
        {
            string sErr = string.Empty;
            Document.DocumentTools oDoc = new Document.DocumentTools(ref oTools);
            try
            {
                oDsRevisionSeries = new DataSet();
                // An id of 0 skips the lookup entirely, which leaves the editor's existing items
                // in place.
                if (iRevID != 0)
                {
                    if (oDoc.GetRevisionSeriesDetailsForDocument(iRevID, ref oDsRevisionSeries, ref sErr) == 1)
                    {
                        // The items are cleared only after a successful lookup, so a failed call
                        // does not empty the list.
                        repcboUserRevNo1.Items.Clear();
                        if (oDsRevisionSeries != null && oDsRevisionSeries.Tables.Count > 0 && oDsRevisionSeries.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow dr in oDsRevisionSeries.Tables[0].Rows)
                            {
                                // Each row adds its EXTERNAL_REV_NO as text, in the order the
                                // lookup returned the rows.
                                repcboUserRevNo1.Items.Add(dr["EXTERNAL_REV_NO"].ToString());
                            }
                        }
                    }
                }
            }
            catch { }
            finally
            {
                sErr = string.Empty;
            }

        }

        #endregion



        #region ViewDocument

        /// <summary>
        /// Opens a document for viewing from the transmittal. First it compares the revision and
        /// version stored in the transmittal with the current ones in DOC_INFO. If they differ, the
        /// user chooses between the newer copy and the transmitted one. The method returns the
        /// viewer's result, the GetData result when no DOC_INFO row is found, or -1 with sErr set
        /// on an exception.
        /// </summary>
        private int ViewDocument(int iDoc_id, int iRev_No, int iVer_No, ref string sErr)

        {
            int iRet = 0;
            DataSet oDsFile = new DataSet();

            string[] sSql = new string[1];

            try
            {
                // The id is an int, so it is joined into the SQL text as a number.
                sSql[0] = "*,SELECT INT_REV_NO, VERSION_NO FROM DOC_INFO WHERE IDOC_ID=" + iDoc_id;
                iRet = oTools.GetData(oTools.Native, sSql, ref oDsFile, ref sErr);
                // When GetData returns 0 or less, or the document row is missing, nothing is
                // opened and that value is returned unchanged.
                if (iRet > 0)
                {

                    if (oDsFile != null && oDsFile.Tables.Count > 0 && oDsFile.Tables[0].Rows.Count > 0)
                    {
                        // Both values are compared as integers. A blank or non-numeric cell makes
                        // Convert.ToInt32 throw, and the catch then returns -1.
                        if (Convert.ToInt32(Convert.ToString(oDsFile.Tables[0].Rows[0]["INT_REV_NO"])) != iRev_No || Convert.ToInt32(Convert.ToString(oDsFile.Tables[0].Rows[0]["VERSION_NO"])) != iVer_No)
                        {
                            // When both the revision and the version differ, the prompt says
                            // "revision", because the revision test is checked first.
                            string sTxt = Convert.ToInt32(Convert.ToString(oDsFile.Tables[0].Rows[0]["INT_REV_NO"])) != iRev_No ? "revision" : "version";
                            // A Yes answer uses the View overload that takes sErr before the two
                            // -1 arguments. A No answer opens the exact revision and version
                            // recorded in the transmittal.
                            if (MessageBox.Show("A latest " + sTxt + " of this document is available in Wrench. Do you want to view the latest " + sTxt + "?", oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                Document.DocumentTools oView = new Document.DocumentTools(ref oTools);
                                // iCalledFromTransmittal is set on each new DocumentTools instance
                                // before View is called, in all three branches.
                                oView.iCalledFromTransmittal = 1;
                                iRet = oView.View(iDoc_id, ref sErr, -1, -1);
                            }
                            else
                            {
                                Document.DocumentTools oView = new Document.DocumentTools(ref oTools);
                                oView.iCalledFromTransmittal = 1;
                                iRet = oView.View(iDoc_id, iRev_No, iVer_No, ref sErr);
                            }
                        }
                        else
                        {
                            Document.DocumentTools oView = new Document.DocumentTools(ref oTools);
                            oView.iCalledFromTransmittal = 1;
                            iRet = oView.View(iDoc_id, iRev_No, iVer_No, ref sErr);
                        }
                    }

                }

                return iRet;

            }
            catch (Exception ex)
            {
                // sErr receives the exception text, and the assignment inside the return statement
                // makes the result -1.
                sErr = ex.Message;
                return (iRet = -1);
            }
        }

        #endregion

        #region SendMail_TransmittalCreation
        /// <summary>
        /// Sends a "Transmittal Created" mail for each document in the grid to the users of the
        /// current workflow stage of its routing. The grid table copy is returned through oDtMail,
        /// and the query array through sSql. The outcome is left in iRet: a failure at any step
        /// stops the loop and leaves that step's return value there, and only a failed query
        /// throws.
        /// </summary>
        private void SendMail_TransmittalCreation(ref string[] sSql, ref int iRet, ref string sErr, string sTNID, string sTransNum, ref DataTable oDtMail, Workflow.cWorkFlow oWF)
        {

            //Build a datatable of to docs

            List<string> oConceptsBlock = new List<string>();
            //Build a datatable 
            DataView view1 = (DataView)gcTransDocs.DataSource;
            // oDtMail is handed back to the caller by ref, so it holds every grid row whether or
            // not any mail is sent.
            oDtMail = view1.ToTable();


            int count = oDtMail.Rows.Count;

            // The array is sized to the number of grid rows, so there is exactly one query per
            // document. They run together in the single GetData call below.
            sSql = new string[count];
            count = 0;

            foreach (DataRow dr in oDtMail.Rows)
            {
                // Each query joins TRANS_DOC_DET to TRANS_QUEUE for this transmittal, document id
                // and internal revision. DISTINCT removes duplicate rows within a single query's
                // result.
                sSql[count] = "*,SELECT DISTINCT TRANS_QUEUE.ROUTING_ID, TRANS_DOC_DET.IDOC_ID, TRANS_QUEUE.OBJECT_ID, TRANS_QUEUE.OBJECT_TYPE FROM TRANS_DOC_DET INNER JOIN TRANS_QUEUE ON TRANS_DOC_DET.QUEUE_ID = TRANS_QUEUE.QUEUE_ID " +
                    " WHERE (TRANS_DOC_DET.TRANS_ID = " + oTools.ConvertToInt(sTNID) + ") AND " +
                    " (TRANS_DOC_DET.IDOC_ID = " + Convert.ToInt32(dr["idoc_id"].ToString()) + ") AND " +
                    " (TRANS_DOC_DET.INT_REV_NO = " + Convert.ToInt32(dr["INT_REV_NO"].ToString()) + ")";

                count += 1;
            }

            iRet = -1;

            DataSet dsResult = new DataSet();
            // Only a negative result is treated as an error and thrown with sErr. A result of 0
            // continues to the loop.
            iRet = oTools.GetData(oTools.Native, sSql, ref dsResult, ref sErr);

            if (iRet < 0)
            {
                throw new Exception(sErr);
            }




            // Only the first result table is read. Each of its rows produces one mail, addressed
            // to the current stage of that row's routing.
            foreach (DataRow dr in dsResult.Tables[0].Rows)
            {
                int iCurrStageId = 0;
                // The stage id is looked up from ROUTING_ID and then passed to GetRunRes as a
                // one-element array.
                iRet = oWF.GetCurrStageId(Convert.ToInt32(dr["ROUTING_ID"].ToString()), ref iCurrStageId, ref sErr);
                if (iRet != 1)
                {
                    return;
                }

                int[] iStageIds = new int[1];
                iStageIds[0] = iCurrStageId;

                DataSet oDs = new DataSet();
                // GetRunRes returns the stage's participants. Its LOGIN_NAME column fills the
                // recipient rows below.
                iRet = oWF.GetRunRes(Convert.ToInt32(dr["OBJECT_ID"].ToString()), dr["OBJECT_TYPE"].ToString(), iStageIds, ref oDs, ref sErr);
                if (iRet != 1)
                {
                    return;
                }

                MailTools oMail;
                DataSet oDsMail = new DataSet();
                oMail = new MailTools(ref oTools);
                // The mail dataset comes from the MailTools template, so its first table already
                // has the LOGIN_NAME column that the loop writes to.
                iRet = oMail.CreateMailDatasetTemplate(ref oDsMail, ref sErr);
                if (iRet != 1)
                {
                    return;
                }

                // One recipient row is added per participant row. Duplicate login names are added
                // again, not merged.
                foreach (DataRow drSet in oDs.Tables[0].Rows)
                {
                    DataRow dr2 = oDsMail.Tables[0].NewRow();
                    dr2["LOGIN_NAME"] = drSet["LOGIN_NAME"].ToString();
                    oDsMail.Tables[0].Rows.Add(dr2);
                }

                // The body block is rebuilt for each mail. The date is taken at send time in en-US
                // format, with an abbreviated month name and a 12-hour clock with AM or PM.
                oConceptsBlock = new List<string>();

                oConceptsBlock.Add("The following Transmittal is created for your perusal");
                oConceptsBlock.Add("Transmittal Number:" + sTransNum);
                oConceptsBlock.Add("Date:" + System.DateTime.Now.ToString("yyyy/MMM/dd hh.mmtt", CultureInfo.CreateSpecificCulture("en-US")));

                string sBodyBlock = "";

                // AlignText is given ":" as its separator. It lines up the three "label:value"
                // lines into a single body string.
                sBodyBlock = Nucleus_GateWay.CNucleusTools.AlignText(oConceptsBlock, ":");

                // Each mail is tied to the document through the "DOC" type and IDOC_ID, and
                // carries the transmittal-creation list value. A negative result stops the
                // remaining mails.
                iRet = oMail.SendMail(oTools.LoginName, oDsMail, "Transmittal Created", sBodyBlock, 0, "DOC", Convert.ToInt32(dr["IDOC_ID"].ToString()), Shared.Enumerators.Mail.ExternalMailList.Transmittal_creation, ref sErr);
                if (iRet < 0)
                {
                    return; 
                }
            }
        }
        #endregion


        #region TransStatus
        #region CheckSameUserExists
        /// <summary>
        /// Sets iSameUser to 1 when any entry of sToList equals any entry of sCCList, and returns
        /// 1. iSameUser is never set to 0, so the caller's starting value is kept when there is no
        /// match. Null arrays or entries raise an exception that is logged, and the method returns
        /// -1 with rsErr set.
        /// </summary>
        private int CheckSameUserExists(string[] sToList, string[] sCCList, ref int iSameUser, ref string rsErr)
        {
            int iRet = 1;
            try
            {
                // If either list is empty, no comparison is made and the method returns 1 with
                // iSameUser unchanged.
                if (sToList.Length != 0 && sCCList.Length != 0)
                {
                    for (int i = 0; i < sToList.Length; i++)
                    {
                        for (int j = 0; j < sCCList.Length; j++)
                        {
                            // The == comparison is exact and case-sensitive. For example, "jsmith"
                            // and "JSmith" do not count as the same user.
                            if (sToList[i].ToString() == sCCList[j].ToString())
                            {
                                iSameUser = 1;
                                // The method returns on the first match, so later pairs are not
                                // examined.
                                return iRet;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                iRet = -1;
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch { }
            }
            return iRet;
        }
        #endregion

        #region IsFileAttached
        /// <summary>
        /// Reads REPORT_FILE_ID for a transmittal. It returns 1 and sets iFileId when the id is a
        /// positive number, 0 when the id is blank or not positive, and -1 when the transmittal row
        /// is missing or any error occurs. The three results let callers tell "no file attached"
        /// apart from "transmittal not found".
        /// </summary>
        private int IsFileAttached(int iTransId, ref int iFileId, ref string rsErr)
        {
            int iRet = -1;
            string[] sSql = new string[1];
            DataSet oDs = new DataSet();
            DataSet oDsFileIndex = new DataSet();
            // The query selects only REPORT_FILE_ID, so column 0, read below, is that same value.
            sSql[0] = "*,SELECT REPORT_FILE_ID FROM TRANSMITTAL_MST WHERE TRANS_ID  = " + iTransId;
            try
            {
                iRet = oTools.GetData(oTools.Native, sSql, ref oDsFileIndex, ref rsErr);
                if (iRet != 1) throw (new Exception());
                if (oDsFileIndex == null) throw (new Exception());
                if (oDsFileIndex.Tables.Count == 0) throw (new Exception());

                if (oDsFileIndex.Tables[0].Rows.Count > 0)
                {
                    // A stored value of 0 or less counts as "not attached", the same as a blank
                    // value. A non-numeric value throws, and the method then returns -1.
                    if (oDsFileIndex.Tables[0].Rows[0]["REPORT_FILE_ID"].ToString().Trim() != "" && Convert.ToInt32(oDsFileIndex.Tables[0].Rows[0]["REPORT_FILE_ID"].ToString()) > 0)
                    {
                        iFileId = Convert.ToInt32(oDsFileIndex.Tables[0].Rows[0][0].ToString());
                        return 1;
                    }
                    else
                        return 0;
                }
                else
                    return -1;
            }

            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch { }
                // Errors are logged but rsErr is not set here, apart from whatever GetData wrote
                // into it.
                return -1;
            }
        }
        #endregion

        #region UpdateFileID
        /// <summary>
        /// Update the report FILE ID for Transmittal.
        /// </summary>
        private int UpdateFileID(int iTransID, int iFileID, bool iShowMessage, ref string rsErr)
        {
            // iFileID selects the operation: a value above 0 attaches that file id, and 0 or a
            // negative value sets REPORT_FILE_ID to null. The message for the operation is shown
            // only when iShowMessage is true and the update reports exactly one affected row.
            int iRet = -1;
            string[] sSql = new string[1];
            string[] sResult = new string[1];
            string sOpearation = string.Empty;

            try
            {
                if (iFileID > 0)
                {
                    sSql[0] = "UPDATE  TRANSMITTAL_MST SET REPORT_FILE_ID = " + iFileID + " WHERE TRANS_ID = " + iTransID;
                    sOpearation = "ATTACH";
                }
                else
                {
                    // Detaching writes a database null, not 0. IsFileAttached treats both null and
                    // 0 as "not attached".
                    sSql[0] = "UPDATE  TRANSMITTAL_MST SET REPORT_FILE_ID = null  WHERE TRANS_ID = " + iTransID;
                    sOpearation = "DETACH";
                }

                // sResult[0] is read below as the affected row count. A result other than 1 from
                // ExecuteSQL throws, and the method then returns -1.
                iRet = oTools.ExecuteSQL(oTools.Native, sSql, ref sResult, ref rsErr);
                if (iRet != 1) throw (new Exception());

                // When the count is not 1, no message is shown and execution falls through to the
                // final return of 1.
                if (Convert.ToInt32(sResult[0].ToString()) == 1)
                {
                    if (sOpearation.ToUpper() == "ATTACH")
                    {
                        if (iShowMessage)
                            MessageBox.Show(MsgManager.GetMessage("M_3140"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                        return 1;
                    }
                    else if (sOpearation.ToUpper() == "DETACH")
                    {
                        if (iShowMessage)
                            MessageBox.Show(MsgManager.GetMessage("M_3142"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return 1;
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
                return -1;
            }
            return 1;
        }
        #endregion

        #region GetAttachedFileName
        /// <summary>
        /// Gets the Attached FileName for Transmittal.
        /// </summary>
        private int GetAttachedFileName(int iTransID, ref DataSet oDsFileName, ref string rsErr)
        {
            // Joins TRANSMITTAL_MST to FILE_INDEX, so a transmittal with no REPORT_FILE_ID, or one
            // whose id has no FILE_INDEX row, yields an empty table rather than an error. FILE_ID
            // is returned as an alias of REPORT_FILE_ID, which matches the column name used in
            // oDsFile.
            int iRet = -1;
            string[] sSql = new string[1];
            try
            {
                sSql[0] = "*,SELECT FILE_INDEX.ORIGINAL_F_NAME,TRANSMITTAL_MST.TRANS_ID,TRANSMITTAL_MST.REPORT_FILE_ID AS FILE_ID " +
                        " FROM TRANSMITTAL_MST " +
                        " JOIN FILE_INDEX ON TRANSMITTAL_MST.REPORT_FILE_ID = FILE_INDEX.FILE_ID " +
                        " WHERE " +
                        " TRANSMITTAL_MST.TRANS_ID = " + iTransID;

                iRet = oTools.GetData(oTools.Native, sSql, ref oDsFileName, ref rsErr);
                if (iRet != 1) throw (new Exception());
                // The method returns 1 whenever the query succeeds, even when no rows match.
                // Callers must check the row count themselves.
                return 1;
            }

            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch { }
                return -1;
            }
        }
        #endregion

        #region Get_Attachments
        /// <summary>
        /// Loads every column of every TRANSMITTAL_ATTACHMENT row for the transmittal into
        /// oDsFiles. It returns 1 on success even when there are none, and -1 on failure.
        /// </summary>
        private int Get_Attachments(int iTransID, ref DataSet oDsFiles, ref string rsErr)
        {
            int iRet = -1;
            string[] sSql = new string[1];
            try
            {
                sSql[0] = "*,SELECT * FROM TRANSMITTAL_ATTACHMENT WHERE TRANS_ID=" + iTransID;

                iRet = oTools.GetData(oTools.Native, sSql, ref oDsFiles, ref rsErr);
                if (iRet != 1) throw (new Exception());
                return 1;
            }

            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch { }
                return -1;
            }
        }
        #endregion

        #region ViewAttachedFile
        /// <summary>
        /// View the Attached File.
        /// </summary>
        public int ViewAttachedFile(int iAttachedID, ref string rsErr)
        {
            // Opens the stored file with the given id through Utilities.DocumentTools.View_File,
            // and maps any result other than 1 to -1 after logging it.
            int iRet = -1;
            Utilities.DocumentTools DocTools = new Utilities.DocumentTools(ref oTools);
            try
            {
                iRet = DocTools.View_File(iAttachedID, ref rsErr);
                if (iRet != 1) throw (new Exception());
                return 1;
            }

            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch { }
                return -1;
            }
        }
        public int ViewAttachedFile(int iAttachedID, int iRevNo, ref string rsErr)
        {
            int iRet = -1;
            Utilities.DocumentTools DocTools = new Utilities.DocumentTools(ref oTools);
            try
            {
                if (iRet != 1) throw (new Exception());
                return 1;
            }

            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch { }
                return -1;
            }
        }
        #endregion
        #endregion


        /// <summary>
        /// Returns the numeric TRANS_STATUS of a transmittal. The result is -1 when the row is
        /// missing, the status is blank, the query fails, or the value is not numeric. Because of
        /// this, a stored status of -1 cannot be told apart from a failure.
        /// </summary>
        private int TransStatus(int iTransId, ref string rsErr)
        {
            int iRet = -1;
            string[] sSql = new string[1];
            DataSet oDs = new DataSet();
            try
            {
                sSql[0] = "*,SELECT TRANS_STATUS, TRANS_ID FROM TRANSMITTAL_MST WHERE TRANS_ID = " + iTransId;
                iRet = oTools.GetData(oTools.Native, sSql, ref oDs, ref rsErr);
                // Only -1 from GetData is treated as failure here. Other helpers in this file
                // require exactly 1.
                if (iRet == -1) throw (new Exception());
                if (oDs == null) throw (new Exception());
                if (oDs.Tables.Count == 0) throw (new Exception());

                if (oDs.Tables[0].Rows.Count > 0)
                {
                    // A blank status skips the return and reaches the final return of -1.
                    if (oDs.Tables[0].Rows[0]["TRANS_STATUS"].ToString().Trim() != "")
                    {
                        int status = Convert.ToInt32(oDs.Tables[0].Rows[0]["TRANS_STATUS"].ToString());
                        return status;
                    }
                }
                else
                    return -1;
            }

            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch { }
                return -1;
            }
            return -1;
        }

        /// <summary>
        /// Attaches one report file to the open transmittal. The file comes from a pending
        /// drag-and-drop item or from a file dialog. After the checks, the file is uploaded through
        /// cTrans, and the stored name and id are shown in xtlReport. Only one report may be
        /// attached, so the method refuses when xtlReport already has a node.
        /// </summary>
        private void AttachFromDisk()
        {
            int iRet = -1;
            string sErr = string.Empty;
            int transId = 0;
            int iFileID = 0;
            Utilities.DocumentTools oDocTools = new Utilities.DocumentTools(ref oTools);
            DataSet oDsFileName = new DataSet();
            DataTable oDtFileIndex = new DataTable();
            string sFileName = string.Empty;

            try
            {
                // Any node already in the report list blocks a second attachment. The user is
                // shown message M_6224 instead.
                if (xtlReport.Nodes.Count > 0)
                {
                    sErr = MsgManager.GetMessage("M_6224");
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // txtTN.Tag holds the transmittal id as text. A null Tag throws, and the catch
                // block reports the error.
                transId = oTools.ConvertToInt(txtTN.Tag.ToString());

                #region Check to See if It Is Allowed to Create Transmittal or Not
                // ManageReportMenu decides whether the FromDisk action is allowed right now. A
                // refusal without text ends the method silently.
                if (ManageReportMenu(ref sErr, ReportMenu.FromDisk) != 1)
                {
                    if (sErr.Length > 0)
                        MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                #endregion

                // A dragged file path takes the place of the dialog. It skips the restricted-type
                // and size checks below but still passes through the extension check.
                if (sDragItems != null && sDragItems.Length > 0) //if left over from drag/drop
                {
                    sFileName = sDragItems[0];
                }
                else
                {
                    OpenFileDialog oFileDialog = new OpenFileDialog();
                    oFileDialog.Title = "Select Transmittal Print";
                    oFileDialog.Filter = "Excel Files (*.xls;*.xlsx)|*.xls;*.xlsx|Word Document (*.doc;*.docx)|*.doc;*.docx|Pdf Files (*.pdf)|*.pdf|Text Files (*.txt)|*.txt";
                    // A cancelled dialog leaves FileName empty, so both later blocks are skipped
                    // and nothing happens.
                    oFileDialog.ShowDialog();
                    sFileName = oFileDialog.FileName;

                    
                    if (sFileName != string.Empty)
                    {
                        #region File Type Validation
                        int typeCheck = -1;
                        DataRow oDrTemp = null;
                        string sComment = string.Empty;
                        DataSet dsTemp = new DataSet();
                        dsTemp.Tables.Add("FILE_TYPES");
                        dsTemp.Tables[0].Columns.Add(new DataColumn("PATH", typeof(string)));
                        dsTemp.Tables[0].Columns.Add(new DataColumn("FILE_TYPE", typeof(string)));
                        dsTemp.Tables[0].Columns.Add(new DataColumn("ERROR", typeof(string)));
                        dsTemp.Tables[0].Columns.Add(new DataColumn("ERROR_INDEX", typeof(int)));
                        dsTemp.AcceptChanges();
                        oDrTemp = null;
                        oDrTemp = dsTemp.Tables[0].NewRow();
                        oDrTemp["PATH"] = oFileDialog.FileName;
                        // The extension is taken from the last dot, including the dot, and
                        // upper-cased. For example, "Report.v2.pdf" gives ".PDF".
                        oDrTemp["FILE_TYPE"] = oFileDialog.FileName.Substring(oFileDialog.FileName.LastIndexOf('.')).ToUpper();
                        dsTemp.Tables["FILE_TYPES"].Rows.Add(oDrTemp);
                        dsTemp.Tables["FILE_TYPES"].AcceptChanges();

                        // With false passed, GetRestrictedFileTypes returns -1 for a blocked type,
                        // and the method then stops.
                        typeCheck = oTools.GetRestrictedFileTypes(dsTemp, ref sComment, false);
                        if (typeCheck == -1)
                            return;
                        #endregion File Type Validation

                        #region Filesize Validation
                        string strMsg = string.Empty;
                        // The size is read from disk in bytes and compared with the configured
                        // limit. A non-1 result shows strMsg and cancels the attachment.
                        long fileSize = new FileInfo(oFileDialog.FileName).Length;
                        if (oTools.CheckFileSizeExceedsAllowedSize(fileSize, false, ref strMsg) != 1)
                        {
                            MessageBox.Show(strMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }
                        #endregion Filesize Validation
                    }
                    
                }

                if (sFileName != string.Empty)
                {
                    string sExtenstion = Path.GetExtension(sFileName);
                    // The extension list here matches the dialog filter, so any file reaching this
                    // point, whether dragged or chosen, must be Excel, Word, PDF or text.
                    if (sExtenstion.ToUpper() != ".XLS" &&  sExtenstion.ToUpper() != ".XLSX" && sExtenstion.ToUpper() != ".DOC"
                         && sExtenstion.ToUpper() != ".DOCX" && sExtenstion.ToUpper() != ".PDF" && sExtenstion.ToUpper() != ".TXT")
                    {
                        MessageBox.Show(MsgManager.GetMessage("M_2758"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    // The shared oDsFile gets its TRANS_ID, ORIGINAL_F_NAME and FILE_ID schema on
                    // the first use only. Later calls reuse that schema.
                    if (oDsFile.Tables.Count == 0)
                    {
                        oDtFileIndex.Columns.Add(new DataColumn("TRANS_ID", typeof(Int32)));
                        oDtFileIndex.Columns.Add(new DataColumn("ORIGINAL_F_NAME", typeof(string)));
                        oDtFileIndex.Columns.Add(new DataColumn("FILE_ID", typeof(int)));
                        oDsFile.Tables.Add(oDtFileIndex);
                        oDsFile.AcceptChanges();

                    }

                    // Clear removes all previous rows, so the dataset holds exactly the one file
                    // being attached.
                    oDsFile.Clear();
                    DataRow oDrow = oDsFile.Tables[0].NewRow();
                    oDrow["TRANS_ID"] = Convert.ToInt32(txtTN.Tag.ToString());
                    oDrow["ORIGINAL_F_NAME"] = sFileName;
                    // FILE_ID is 0 at this point. fileUpload fills iFileID by ref, and the row is
                    // updated with it afterwards.
                    oDrow["FILE_ID"] = iFileID;
                    oDsFile.Tables[0].Rows.Add(oDrow);
                    oDsFile.AcceptChanges();

                    cTrans oT = new cTrans(ref oTools);

                    // The row still carries the full local path in ORIGINAL_F_NAME. A result other
                    // than 1 is rethrown with sErr, so the catch block shows the upload's message.
                    iRet = oT.fileUpload(ref iFileID, oDsFile, true, ref sErr, NucleusEnumerators.Document.DocumentType.Transmittal);

                    if (iRet != 1)
                    {
                        throw (new Exception(sErr));
                    }

                    oDsFile.Tables[0].Rows[0]["FILE_ID"] = iFileID;
                    oDsFile.Tables[0].Rows[0]["ORIGINAL_F_NAME"] = Path.GetFileName(sFileName);   // the list shows the stored file's name, not the path uploaded
                    oDsFile.AcceptChanges();
                    // The data source is set to null before it is rebound, so the tree list
                    // reloads from the updated table.
                    xtlReport.DataSource = null;
                    xtlReport.DataSource = oDsFile.Tables[0].DefaultView;
                    xtlReport.KeyFieldName = "TRANS_Id";
                    // oDsTranReport receives an independent copy of the finished dataset, so later
                    // changes to oDsFile do not change it.
                    oDsTranReport = oDsFile.Copy();
                    
                }
            }
            catch (Exception ex)
            {
                string msg = string.Empty;
                if (ex.Message.Length > 0)
                {
                    // When iSaveByTranRptAttach is 1, the message begins with "Transmittal Saved."
                    // ahead of the error text. An exception with an empty message shows nothing
                    // and is only logged.
                    if (iSaveByTranRptAttach == 1)
                        msg = "Transmittal Saved.\r\n" + ex.Message;
                    else
                        msg = ex.Message;

                    MessageBox.Show(msg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch { }
            }
        }
    }
}
