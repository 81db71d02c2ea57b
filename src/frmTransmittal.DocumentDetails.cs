/*
 * Manages the documents grid of the transmittal form (gcTransDocs with its view
 * gvTransmittalDocs). Grid rows are copied into a scratch DataTable and their ids are passed to
 * DocumentTools or frmBulkDocumentUpdate. Each edited document is then re-read from DOC_INFO and
 * merged back into the grid's table, keyed on IDOC_ID. RefreshTransGrid builds the transmittal's
 * document list and fills in expected receive-back dates while the transmittal is not released.
 * NewTransmittalOnLoad resets the form's controls for a new transmittal, and GetUserCacheSettings
 * reads the user's three document-adding options. Most failures are caught, and several paths
 * record them through oTools.ErrorLog.
 */
#region Namespace
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraNavBar;

using FileManager;
using Nucleus_GateWay;
using SpreadsheetGear;

using Search;
using WMsg;
using Workflow;
using WSecurity;

using Document;
using Utilities;
using DocumentTools = Document.DocumentTools;
using CustomizedControls;
using WBizLogics;
#endregion

namespace Transmittal
{
    public partial class frmTransmittal : Form
    {


        /// <summary>
        /// To add the selected docs as a reference to the doc.
        /// </summary>
        private void AddReferenceToDocs(DocumentTools.ReferenceAddType referenceAddType)
        {
            // Return code from AddReference; only 1 counts as success in the check below.
            int r = -1;
            string sErr = string.Empty;
            DocumentTools oDocTools;
            DataSet oDS;
            // Set by AddReference through ref; when it comes back true after a successful call,
            // the M_3117 information message is shown.
            bool bRefAddedToDrawingsFromSpecs = false;

            try
            {
                // With nothing selected the method returns silently and does not build or send
                // anything.
                if (gvTransmittalDocs.SelectedRowsCount < 1)
                    return;

                // Builds the three-column DOC_INFO table (IDOC_ID, REVISION_NO, DOC_NO) in the
                // shape AddReference receives.
                oDS = new System.Data.DataSet();
                oDS.Tables.Add("DOC_INFO");

                oDS.Tables["DOC_INFO"].Columns.Add("IDOC_ID", typeof(int));
                oDS.Tables["DOC_INFO"].Columns.Add("REVISION_NO", typeof(int));
                oDS.Tables["DOC_INFO"].Columns.Add("DOC_NO");

                // ToTable copies the schema and rows of the focused view's DataView; clearing the
                // rows leaves an empty table with the grid's schema, ready to hold only the
                // selected rows. The cast needs the focused view to be bound to a DataView.
                DataTable idt = ((DataView)gcTransDocs.FocusedView.DataSource).ToTable();
                idt.Rows.Clear();

                // GetSelectedRows returns row handles, and each is turned into its DataRow and
                // imported. An exception while importing one row is swallowed, so that row is
                // silently left out.
                int[] rowInt = (gcTransDocs.FocusedView as ColumnView).GetSelectedRows();
                for (int i = 0; i < rowInt.Length; i++)
                {
                    try
                    {
                        idt.ImportRow((gcTransDocs.FocusedView as ColumnView).GetDataRow(rowInt[i]));
                    }
                    catch
                    {
                    }
                }



                if (idt == null && idt.Rows.Count <= 0)
                    return;

                foreach (DataRow item in idt.Rows)
                {
                    // REVISION_NO is filled from the grid's INT_REV_NO. int.Parse throws on a
                    // blank or non-numeric id or revision, which drops into the outer catch, so no
                    // reference is added for any row and only an error log entry is made.
                    oDS.Tables["DOC_INFO"].Rows.Add(int.Parse(item["IDOC_ID"].ToString()), int.Parse(item["INT_REV_NO"].ToString()),
                           item["DOC_NO"].ToString());
                }

                // DocumentTools receives the form's oTools by ref and does the actual reference
                // insert for all rows in one call.
                oDocTools = new DocumentTools(ref oTools);
                r = oDocTools.AddReference(oDS, referenceAddType, ref bRefAddedToDrawingsFromSpecs, ref sErr);

                // On failure a warning appears only if sErr has text, so a failure with an empty
                // message shows nothing.
                if (r != 1)
                {
                    if (sErr.Length > 0)
                        MessageBox.Show(sErr, this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else if (bRefAddedToDrawingsFromSpecs)
                    MessageBox.Show(MsgManager.GetMessage("M_3117"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                try
                {
                    // Logging sits in its own try so that a failure while logging cannot escape
                    // the handler.
                    oTools.ErrorLog(ex.ToString(), ex.Message, "AddReferenceToDocs", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
            finally
            {
                oDS = null;
                oDocTools = null;
            }
        }

        /// <summary>
        /// To show the doc details and refresh the grid with the updated doc information
        /// </summary>
        private void ShowDocDetails(bool bMultiselection)
        {
            int iDocID = 0;
            int r = 1;
            string sErr = string.Empty;
            int iOrderID = -1;
            List<int> lstDocIDSelected = null;
            string sExpectedReceiptDates = string.Empty;
            // The expected receipt date is worked out once, before branching, for both the single
            // and the bulk path. If it throws, sExpectedReceiptDates stays empty and neither
            // dialog is given a receipt date.
            try
            {
                r = CalculateExpectedReceiveBackDate(ref sExpectedReceiptDates, ref sErr);
            }
            catch (Exception)
            {
            }


            // Chooses by selection count. Exactly one selected row opens the single-document
            // details, more than one opens the bulk update (only if bMultiselection), and none
            // shows M_3321. An empty grid skips all three and only refreshes.
            if (gcTransDocs.FocusedView.RowCount > 0 && (gvTransmittalDocs.SelectedRowsCount == 1))
            {

                try
                {

                    // Imports the focused row, not the selected row, into a schema-only copy, so
                    // the loop below runs once, for the focused document.
                    DataTable idt = ((DataView)gcTransDocs.FocusedView.DataSource).ToTable();
                    idt.Rows.Clear();
                    idt.ImportRow((gcTransDocs.FocusedView as ColumnView).GetDataRow((gcTransDocs.FocusedView as ColumnView).FocusedRowHandle));


                    if (idt == null && idt.Rows.Count <= 0)
                        return;

                    foreach (DataRow item in idt.Rows)
                    {
                        iDocID = Convert.ToInt32(item["IDOC_ID"].ToString().Trim());


                        DocumentTools oDocTools = new DocumentTools(ref oTools);
                        // Marks the details dialog as opened from a transmittal before Show is
                        // called.
                        oDocTools.iCalledFromTransmittal = 1;

                        if (txtTN.Tag != null && txtTN.Tag.ToString().Length > 0 && Convert.ToInt32(txtTN.Tag.ToString()) > 0)
                        {
                        }

                        // The receipt date goes to the dialog only when one was computed and an
                        // order id above zero is held in txtON.Tag. A non-numeric tag makes
                        // Convert.ToInt32 throw, which the catch below reports to the user.
                        if (sExpectedReceiptDates.Trim().Length > 0 && txtON.Tag != null && Convert.ToInt32(txtON.Tag.ToString()) > 0)
                        {
                            oDocTools.SReceiptDate = sExpectedReceiptDates;
                        }
                        // Keeps the focused handle so that the same row can be selected again
                        // after the grid's data source is replaced.
                        int iIndex = gvTransmittalDocs.FocusedRowHandle;
                        // Show returns 1 on success. Any other value shows sErr if it has text and
                        // returns, leaving the grid row as it was.
                        r = oDocTools.Show(iDocID, ref sErr);
                        if (r != 1)
                        {
                            if (sErr.Length > 0)
                                MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);

                            return;
                        }

                        // To Update the Internal Status Code In the Temporary tables.
                        UpdateInternalStatCode(iDocID, ref sErr);

                        string[] sSql = new string[1];
                        DataSet oDS = new DataSet();
                        // Reads back the document's stored values together with its sheet
                        // description. USER_REV_NO_VALUE falls back to REV_NO_VALUE when it is
                        // null or empty. For example, a null user value and a REV_NO_VALUE of B
                        // give B.
                        sSql[0] = "*,SELECT DOC_NO,INT_REV_NO,EXPECTED_RCPT_DATE,DOC_DESCRIPTION,REV_NO_VALUE as USER_REV_NO,CASE WHEN isnull(USER_REV_NO_VALUE,'')='' then REV_NO_VALUE ELSE USER_REV_NO_VALUE END AS USER_REV_NO_VALUE,VERSION_NO,CLIENT_DOC_NO,VENDOR_DOC_NO,APR_REQ_CODE,DOC_SIZE_MSTR.SHT_DESC AS SHEET_DESC " +
                                    " FROM DOC_INFO INNER JOIN DOC_SIZE_MSTR " +
                                    " ON DOC_INFO.SHEET_SIZE = DOC_SIZE_MSTR.SHT_SIZE " +
                                    " WHERE IDOC_ID=" + iDocID + "";
                        r = -1;
                        r = oTools.GetData(oTools.Native, sSql, ref oDS, ref sErr);
                        // The row is refreshed only when the read did not return -1 and the
                        // transmittal is not in the released status, so released transmittals keep
                        // the values they were released with.
                        if (r != -1 && txtStatus.Text != cTransCat.sStatusReleased)
                        {
                            // Also Update the Data Grid
                            if (oDS == null || oDS.Tables.Count < 1 || oDS.Tables[0].Rows.Count < 1)
                                return;


                            int[] S = (gcTransDocs.FocusedView as ColumnView).GetSelectedRows();

                            item["DOC_NO"] = oDS.Tables[0].Rows[0]["DOC_NO"].ToString();
                            item["DOC_DESCRIPTION"] = oDS.Tables[0].Rows[0]["DOC_DESCRIPTION"].ToString();
                            // With an LCS chosen (txtLCS has a Tag and text), the transmittal's
                            // own USER_REV_NO_VALUE is kept; without one it is replaced by the
                            // document's value.
                            if (txtLCS.Tag == null || txtLCS.Text.Length <= 0)
                                item["USER_REV_NO_VALUE"] = oDS.Tables[0].Rows[0]["USER_REV_NO_VALUE"].ToString();

                            // The grid's REV_NO_VALUE receives the query's USER_REV_NO alias,
                            // which is DOC_INFO.REV_NO_VALUE.
                            item["REV_NO_VALUE"] = oDS.Tables[0].Rows[0]["USER_REV_NO"].ToString();

                            item["VERSION_NO"] = oDS.Tables[0].Rows[0]["VERSION_NO"].ToString();
                            item[CUSTOM_CLIENT_DOC_NO_NAME] = oDS.Tables[0].Rows[0][CUSTOM_CLIENT_DOC_NO_NAME].ToString();
                            item["VENDOR_DOC_NO"] = oDS.Tables[0].Rows[0]["VENDOR_DOC_NO"].ToString();
                            item["APR_REQ_CODE"] = oDS.Tables[0].Rows[0]["APR_REQ_CODE"].ToString();
                            item["INT_REV_NO"] = Convert.ToInt32(oDS.Tables[0].Rows[0]["INT_REV_NO"].ToString());

                            item["SHEET_DESC"] = oDS.Tables[0].Rows[0]["SHEET_DESC"].ToString();

                            // An empty stored date clears EXPECTED_RCPT_DATE to DBNull and leaves
                            // EXPECTED_RECEIVE_BACK_DATE untouched. Otherwise both columns get the
                            // same date as text, in dd-MMM-yy form with en-US month names.
                            if (oDS.Tables[0].Rows[0]["EXPECTED_RCPT_DATE"].ToString() == "")
                            {
                                item["EXPECTED_RCPT_DATE"] = DBNull.Value;
                            }
                            else if (oDS.Tables[0].Rows[0]["EXPECTED_RCPT_DATE"].ToString() != "")
                            {
                                item["EXPECTED_RCPT_DATE"] = Convert.ToDateTime(oDS.Tables[0].Rows[0]["EXPECTED_RCPT_DATE"].ToString()).ToString("dd-MMM-yy", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                item["EXPECTED_RECEIVE_BACK_DATE"] = Convert.ToDateTime(oDS.Tables[0].Rows[0]["EXPECTED_RCPT_DATE"].ToString()).ToString("dd-MMM-yy", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                string[] sCol = new string[1];
                            }

                        }

                        // Copies the grid's top-level source and sets IDOC_ID as the primary key
                        // on both tables, so that Merge overwrites the matching row instead of
                        // appending a copy. AcceptChanges clears the row states before the new
                        // DataView is bound.
                        DataView odv = (DataView)gcTransDocs.DataSource;

                        DataTable odtMain = odv.ToTable();
                        odtMain.PrimaryKey = new DataColumn[] { odtMain.Columns["IDOC_ID"] };
                        idt.PrimaryKey = new DataColumn[] { idt.Columns["IDOC_ID"] };
                        odtMain.Merge(idt);
                        odtMain.AcceptChanges();
                        gcTransDocs.DataSource = odtMain.DefaultView;
                        gvTransmittalDocs.ClearSelection();
                        gvTransmittalDocs.SelectRow(iIndex);

                    }

                }
                catch (Exception e)
                {
                    // Exceptions in the single-document path are shown to the user and then logged
                    // with an empty method name.
                    if (e.Message.Length > 0)
                        MessageBox.Show(e.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);

                    try
                    {
                        oTools.ErrorLog(e.ToString(), e.Message, "", this.Name, "Transmittal");
                    }
                    catch { }
                    return;
                }
            }
            else if ((gcTransDocs.FocusedView.RowCount > 0 && gvTransmittalDocs.SelectedRowsCount > 1))
            {
                // A multiple selection is allowed only when the caller passes bMultiselection;
                // otherwise M_2643 is shown and nothing opens.
                if (!bMultiselection)
                {
                    MessageBox.Show(this.oTools.GetMessage(MsgManager.GetMessage("M_2643"), 1900131, true), this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                int[] iArryDocIds = null;
                DocumentTools oDocTools = new DocumentTools(ref oTools);
                frmBulkDocumentUpdate oBulkUpdate = null;
                lstDocIDSelected = new List<int>();




                // Schema-only copy that will hold every selected row for the bulk dialog.
                DataTable idt2 = ((DataView)gcTransDocs.FocusedView.DataSource).ToTable();
                idt2.Rows.Clear();

                iArryDocIds = new int[gvTransmittalDocs.SelectedRowsCount + (1)];
                iArryDocIds = (gcTransDocs.FocusedView as ColumnView).GetSelectedRows();

                foreach (var x in iArryDocIds)
                {
                    idt2.ImportRow(gvTransmittalDocs.GetDataRow(x));
                }


                if (idt2 == null && idt2.Rows.Count <= 0)
                    return;

                foreach (DataRow item in idt2.Rows)
                {
                    // An id that fails to parse becomes 0. The Contains check keeps one entry per
                    // IDOC_ID even when several selected rows share a document.
                    int.TryParse(item["IDOC_ID"].ToString().Trim(), out iOrderID);

                    if (!lstDocIDSelected.Contains(iOrderID))
                    {
                        lstDocIDSelected.Add(iOrderID);
                    }

                }

                // With no ids collected, the method returns without opening the bulk dialog.
                if (lstDocIDSelected.Count == 0)
                {

                    return;
                }

                bool bModified = false;
                if (oBulkUpdate == null)
                {
                    oBulkUpdate = new frmBulkDocumentUpdate(ref oTools);
                }
                else if (oBulkUpdate.IsDisposed)
                {
                    oBulkUpdate = new frmBulkDocumentUpdate(ref oTools);
                }

                // The dialog receives the distinct ids, ICallFrom 0, the computed receipt date if
                // there is one, and the transmittal id from txtTN.Tag when that id is positive.
                oBulkUpdate.DocIDList = lstDocIDSelected;
                oBulkUpdate.WindowState = FormWindowState.Normal;
                oBulkUpdate.StartPosition = FormStartPosition.CenterScreen;
                oBulkUpdate.MaximizeBox = false;
                oBulkUpdate.MinimizeBox = false;
                oBulkUpdate.ICallFrom = 0;

                if (sExpectedReceiptDates.Trim().Length > 0)
                {
                    oBulkUpdate.SReceiptDate = sExpectedReceiptDates;
                }

                if (txtTN.Tag != null && txtTN.Tag.ToString().Length > 0 && Convert.ToInt32(txtTN.Tag.ToString()) > 0)
                {
                    oBulkUpdate.ITransID = Convert.ToInt32(txtTN.Tag.ToString());
                }

                // Modal; grid rows are refreshed only when the dialog reports BSuccess afterwards.
                oBulkUpdate.ShowDialog();

                if (oBulkUpdate.BSuccess)
                {
                    // After a successful bulk update the whole focused table is re-read, not only
                    // the selected rows. Every row's document is therefore re-queried, one query
                    // per row.
                    idt2 = ((DataView)gcTransDocs.FocusedView.DataSource).ToTable();
                    if (idt2 == null && idt2.Rows.Count <= 0)
                        return;

                    foreach (DataRow item in idt2.Rows)
                    {
                        iDocID = Convert.ToInt32(item["IDOC_ID"].ToString().Trim());

                        // Here the status check compares against the literal RELEASED, while the
                        // write-back check below uses cTransCat.sStatusReleased.
                        if (txtStatus.Text != "RELEASED")
                        {
                            UpdateInternalStatCode(iDocID, ref sErr);
                        }

                        // Update the data grid
                        string[] sSql = new string[1];
                        DataSet odsy = new DataSet();
                        r = -1;
                        sSql[0] = "*,SELECT DOC_NO,INT_REV_NO,EXPECTED_RCPT_DATE,DOC_DESCRIPTION,REV_NO_VALUE as USER_REV_NO,CASE WHEN isnull(USER_REV_NO_VALUE,'')='' then REV_NO_VALUE ELSE USER_REV_NO_VALUE END AS USER_REV_NO_VALUE,VERSION_NO,CLIENT_DOC_NO,VENDOR_DOC_NO,APR_REQ_CODE, DOC_SIZE_MSTR.SHT_DESC AS SHEET_DESC " +
                                    " FROM DOC_INFO INNER JOIN DOC_SIZE_MSTR " +
                                    " ON DOC_INFO.SHEET_SIZE = DOC_SIZE_MSTR.SHT_SIZE " +
                                    " WHERE IDOC_ID=" + iDocID + "";

                        r = oTools.GetData(oTools.Native, sSql, ref odsy, ref sErr);
                        if (r != -1 && txtStatus.Text != cTransCat.sStatusReleased)
                        {
                            // As in the single path, any row whose query returns nothing ends the
                            // method at once, so the merge and the final refresh are skipped for
                            // all rows.
                            if (odsy == null || odsy.Tables.Count < 1 || odsy.Tables[0].Rows.Count < 1)
                                return;

                            item["DOC_NO"] = odsy.Tables[0].Rows[0]["DOC_NO"].ToString();
                            item["DOC_DESCRIPTION"] = odsy.Tables[0].Rows[0]["DOC_DESCRIPTION"].ToString();
                            // Unlike the single path, USER_REV_NO_VALUE is replaced whatever the
                            // LCS is, and the value from DOC_INFO.REV_NO_VALUE goes to USER_REV_NO
                            // rather than REV_NO_VALUE.
                            item["USER_REV_NO_VALUE"] = odsy.Tables[0].Rows[0]["USER_REV_NO_VALUE"].ToString();
                            item["USER_REV_NO"] = odsy.Tables[0].Rows[0]["USER_REV_NO"].ToString();
                            item["VERSION_NO"] = odsy.Tables[0].Rows[0]["VERSION_NO"].ToString();
                            item[CUSTOM_CLIENT_DOC_NO_NAME] = odsy.Tables[0].Rows[0][CUSTOM_CLIENT_DOC_NO_NAME].ToString();
                            item["VENDOR_DOC_NO"] = odsy.Tables[0].Rows[0]["VENDOR_DOC_NO"].ToString();
                            item["APR_REQ_CODE"] = odsy.Tables[0].Rows[0]["APR_REQ_CODE"].ToString();
                            item["INT_REV_NO"] = Convert.ToInt32(odsy.Tables[0].Rows[0]["INT_REV_NO"].ToString());
                            item["SHEET_DESC"] = odsy.Tables[0].Rows[0]["SHEET_DESC"].ToString();

                            if (odsy.Tables[0].Rows[0]["EXPECTED_RCPT_DATE"].ToString() == "")
                            {
                                item["EXPECTED_RCPT_DATE"] = DBNull.Value;
                            }
                            else if (odsy.Tables[0].Rows[0]["EXPECTED_RCPT_DATE"].ToString().Length > 0)
                            {
                                item["EXPECTED_RCPT_DATE"] = Convert.ToDateTime(odsy.Tables[0].Rows[0]["EXPECTED_RCPT_DATE"].ToString()).ToString("dd-MMM-yy", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                item["EXPECTED_RECEIVE_BACK_DATE"] = Convert.ToDateTime(odsy.Tables[0].Rows[0]["EXPECTED_RCPT_DATE"].ToString()).ToString("dd-MMM-yy", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                            }
                        }

                    }

                    // Merges every refreshed row back by IDOC_ID. Unlike the single path, the
                    // selection is not restored afterwards.
                    DataTable odtMain2 = ((DataView)gcTransDocs.DataSource).ToTable();
                    odtMain2.PrimaryKey = new DataColumn[] { odtMain2.Columns["IDOC_ID"] };
                    idt2.PrimaryKey = new DataColumn[] { idt2.Columns["IDOC_ID"] };
                    odtMain2.Merge(idt2);
                    odtMain2.AcceptChanges();
                    gcTransDocs.DataSource = odtMain2.DefaultView;
                }
            }
            else if ((gcTransDocs.FocusedView.RowCount > 0 && gvTransmittalDocs.SelectedRowsCount < 1))
            {
                // Rows exist but none is selected, so the user is told and nothing opens.
                MessageBox.Show(this.oTools.GetMessage(MsgManager.GetMessage("M_3321"), 1900132, true), this.oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Reached after a successful single edit, after the bulk path, or when the grid is
            // empty; it repaints the grid from its current source.
            gcTransDocs.RefreshDataSource();
        }

        /// <summary>
        /// To Refresh the Transmittal Grid
        /// </summary>
        private int RefreshTransGrid(ref DataSet oDS, ref string rsErr)
        {
            // Returns 1 when the query ran, -1 when it failed or threw, and 0 when txtTN.Tag is
            // null or blank. In that last case oDS is a new empty DataSet.
            int iRetValue = 0;
            int r = -1;

            oDS = new System.Data.DataSet();
            // sSql is a form-level field, not a local, so this call replaces whatever query it
            // held before.
            sSql = new string[1];

            try
            {
                if (txtTN.Tag != null && txtTN.Tag.ToString().Trim() != string.Empty)
                {
                    long lTransID;
                    // A tag that fails to parse leaves lTransID at 0, and the query then looks for
                    // TRANS_ID 0.
                    long.TryParse(txtTN.Tag.ToString().Trim(), out lTransID);

                    // Note: The  columns should be unique, hence restricting the selection to prevent the column duplication
                    sSql[0] = "*,(SELECT TRANS_DOC_DET.TRANS_ID, TRANS_DOC_DET.IDOC_ID, TRANS_DOC_DET.INT_REV_NO,TRANS_DOC_DET.DOC_STATUS, TRANS_DOC_DET.COPIES, TRANS_DOC_DET.REMARKS, TRANS_DOC_DET.LAST_EDITED_BY,TRANS_DOC_DET.SL_NO, TRANS_DOC_DET.LAST_EDITED_ON, TRANS_DOC_DET.INT_APPR_STATUS_CODE APP_STAT_CODE_CLIENT,  TRANS_DOC_DET.USER_REV_NO_VALUE,TRANS_DOC_DET.ROUTE_ON_RELEASE,isnull(TRANS_DOC_DET.USER_REV_NO_STATUS ,0) as IS_LCS_USER_REV_NO_OVERRIDEN ,  ISNULL (DOC_INFO.OVERRIDEN_BY,TRANS_DOC_DET.OVERRIDEN_BY) AS OVERRIDEN_BY,  TRANS_DOC_DET.QUEUE_ID,TRANS_DOC_DET.PRINT_SIZE,(SELECT DOC_SIZE_MSTR.SHT_DESC FROM DOC_SIZE_MSTR WHERE DOC_SIZE_MSTR.SHT_SIZE = TRANS_DOC_DET.PRINT_SIZE) AS PRINT_DESC,DOC_INFO.APR_REQ_CODE,DOC_INFO.REV_NO_VALUE as USER_REV_NO, DOC_INFO.DOC_DESCRIPTION, DOC_INFO.DOC_DESCRIPTION,DOC_INFO.SHEET_NO AS SHEET_NO,DOC_INFO.SHEET_SIZE AS SHEET_SIZE,DOC_INFO.NO_OF_SHEETS AS NO_OF_SHEETS,DOC_SIZE_MSTR.SHT_DESC AS SHEET_DESC, DOC_INFO.DOC_NO,DOC_INFO.CLIENT_DOC_NO,DOC_INFO.VENDOR_DOC_NO,TRANS_DOC_DET.VERSION_NO , DOC_INFO.FILE_ID, FI.ORIGINAL_F_NAME,DOC_INFO.EXT_AGENCY_TRN_NO,DOC_INFO.EXT_AGENCY_TRN_RCPT_DATE,DOC_INFO.EXPECTED_RCPT_DATE,GENEALOGY.GENEALOGY_STRING,TRANS_DOC_DET.ORIGIN_TYPE,TRANS_DOC_DET.ORIGIN_NAME, TRANS_DOC_DET.EXPECTED_RECEIVE_BACK_DATE,TRANS_DOC_DET.PREV_REL_REV_NO,TRANS_DOC_DET.PREV_APP_CODE FROM TRANS_DOC_DET INNER JOIN DOC_INFO ON  TRANS_DOC_DET.IDOC_ID = DOC_INFO.IDOC_ID and TRANS_DOC_DET.INT_REV_NO = DOC_INFO.INT_REV_NO INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DOC_INFO.FILE_ID INNER JOIN GENEALOGY ON DOC_INFO.GENO_KEY = GENEALOGY.GENO_KEY   LEFT JOIN DOC_SIZE_MSTR ON DOC_INFO.SHEET_SIZE = DOC_SIZE_MSTR.SHT_SIZE " +
                               "where TRANS_DOC_DET.TRANS_ID = " + lTransID + " " +
                               "UNION " +
                               " SELECT TRANS_DOC_DET.TRANS_ID, TRANS_DOC_DET.IDOC_ID, TRANS_DOC_DET.INT_REV_NO,TRANS_DOC_DET.DOC_STATUS, TRANS_DOC_DET.COPIES, TRANS_DOC_DET.REMARKS, TRANS_DOC_DET.LAST_EDITED_BY,TRANS_DOC_DET.SL_NO,  " +
                              "TRANS_DOC_DET.LAST_EDITED_ON, TRANS_DOC_DET.INT_APPR_STATUS_CODE APP_STAT_CODE_CLIENT,  TRANS_DOC_DET.USER_REV_NO_VALUE,TRANS_DOC_DET.ROUTE_ON_RELEASE,isnull(DOC_INFO.USER_REV_NO_STATUS ,0) as IS_LCS_USER_REV_NO_OVERRIDEN , " +
                              " ISNULL (DOC_INFO.OVERRIDEN_BY,TRANS_DOC_DET.OVERRIDEN_BY) AS OVERRIDEN_BY, " +
                               " TRANS_DOC_DET.QUEUE_ID,TRANS_DOC_DET.PRINT_SIZE,(SELECT DOC_SIZE_MSTR.SHT_DESC FROM DOC_SIZE_MSTR" +
                              " WHERE DOC_SIZE_MSTR.SHT_SIZE = TRANS_DOC_DET.PRINT_SIZE) AS PRINT_DESC, DOC_INFO_REV.APR_REQ_CODE,DOC_INFO_REV.REV_NO_VALUE as USER_REV_NO, DOC_INFO_REV.DOC_DESCRIPTION, " +
                              " DOC_INFO.DOC_DESCRIPTION,DOC_INFO_REV.SHEET_NO AS SHEET_NO,DOC_INFO_REV.SHEET_SIZE AS SHEET_SIZE,DOC_INFO_REV.NO_OF_SHEETS AS NO_OF_SHEETS,DOC_SIZE_MSTR.SHT_DESC AS SHEET_DESC," +
                              " DOC_INFO_REV.DOC_NO,DOC_INFO.CLIENT_DOC_NO,DOC_INFO.VENDOR_DOC_NO,TRANS_DOC_DET.VERSION_NO, DOC_INFO_REV.FILE_ID, FI.ORIGINAL_F_NAME,DOC_INFO_REV.EXT_AGENCY_TRN_NO,DOC_INFO_REV.EXT_AGENCY_TRN_RCPT_DATE,DOC_INFO.EXPECTED_RCPT_DATE,GENEALOGY.GENEALOGY_STRING,TRANS_DOC_DET.ORIGIN_TYPE,TRANS_DOC_DET.ORIGIN_NAME,  TRANS_DOC_DET.EXPECTED_RECEIVE_BACK_DATE,TRANS_DOC_DET.PREV_REL_REV_NO,TRANS_DOC_DET.PREV_APP_CODE FROM TRANS_DOC_DET INNER JOIN DOC_INFO_REV ON  TRANS_DOC_DET.IDOC_ID = DOC_INFO_REV.IDOC_ID and TRANS_DOC_DET.INT_REV_NO = DOC_INFO_REV.INT_REV_NO  INNER JOIN FILE_INDEX FI ON FI.FILE_ID =" +
                              " DOC_INFO_REV .FILE_ID  INNER JOIN GENEALOGY ON DOC_INFO_REV.GENO_KEY = GENEALOGY.GENO_KEY  LEFT JOIN DOC_INFO ON  TRANS_DOC_DET.IDOC_ID = DOC_INFO.IDOC_ID LEFT JOIN DOC_SIZE_MSTR ON DOC_INFO_REV.SHEET_SIZE = DOC_SIZE_MSTR.SHT_SIZE where TRANS_DOC_DET.TRANS_ID = " + lTransID + ") ORDER BY SL_NO";

                    // The query unions two sources for the same TRANS_ID. The first covers rows
                    // whose revision is the document's current one in DOC_INFO. The second covers
                    // rows matched in DOC_INFO_REV, with DOC_INFO left-joined for current fields.
                    // UNION drops identical rows, and the outer ORDER BY sorts by SL_NO.
                    r = oTools.GetData(oTools.Native, sSql, ref oDS, ref rsErr);
                    if (r < 0)
                    {
                        // On a failed read, M_1492 is shown with rsErr appended and -1 is returned
                        // without an error log entry.
                        MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_1492"), 1900111, true) + rsErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return -1;
                    }
                    if (oDS != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
                    {
                        // Only while the status text is NOT RELEASED: the receive-back column is
                        // added if missing, one date is computed, and that date is written into
                        // each row whose value is blank. Rows that already store a date keep it.
                        if (txtStatus.Text.Equals("NOT RELEASED"))
                        {
                            if (!oDS.Tables[0].Columns.Contains("EXPECTED_RECEIVE_BACK_DATE"))
                                oDS.Tables[0].Columns.Add("EXPECTED_RECEIVE_BACK_DATE", typeof(DateTime));

                            string sExpDates = string.Empty;

                            r = CalculateExpectedReceiveBackDate(ref sExpDates, ref rsErr);
                            if (r != -1)
                            {
                                foreach (DataRow item in oDS.Tables[0].Rows)
                                {
                                    if (sExpDates != null && sExpDates.Trim().Length > 0 && item["EXPECTED_RECEIVE_BACK_DATE"].ToString().Length == 0)
                                        item["EXPECTED_RECEIVE_BACK_DATE"] = Convert.ToDateTime(sExpDates).ToString("dd-MMM-yy", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                }

                                // AcceptChanges so that the filled-in dates do not appear as
                                // pending row modifications.
                                oDS.Tables[0].AcceptChanges();
                            }
                        }
                    }
                    // Set to 1 whenever the query succeeds, including when it returns no rows.
                    iRetValue = 1;
                }
            }

            catch (Exception e)
            {
                iRetValue = -1;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "RefreshTransDocGrid", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
            return iRetValue;
        }

        /// <summary>
        /// New transmittal initialisation
        /// </summary>
        private void NewTransmittalOnLoad()
        {
            int r = 1;
            int iOrderID = 0;
            string sErr = string.Empty;
            string sTitle = string.Empty;

            DataSet oDS = new DataSet();
            DataSet oDSSeals = new DataSet();

            // Any exception during initialisation is swallowed silently, leaving the form set up
            // only as far as the failing step.
            try
            {

                cmdNew.Enabled = true;
                cmdTN.Enabled = true;
                // The document type defaults to InternalApi and switches to ExternalApi when the
                // first category is selected. This reads cboTC as it stands before the forced
                // SelectedIndex = 1 below, so the earlier choice decides the type and these
                // buttons.
                iTransDocType = TransmittalDocType.InternalApi;

                if (cboTC != null && cboTC.SelectedIndex == 0)
                {
                    cmdExtFromWrench.Enabled = true;
                    cmdNew.Enabled = true;
                    iTransDocType = TransmittalDocType.ExternalApi;
                }

                if (cboTC != null && cboTC.SelectedIndex > 0)
                {
                    cmdFromWorkspace.Enabled = true;
                    cmdDocSearch.Enabled = true;
                }

                // Reset here and again at the end so that the form starts with no save pending
                // after all the control changes made in between.
                iSavePending = 0;

                // After clearing, commands and grid columns are enabled for editing, while delete,
                // release, print and send-to-folder stay disabled for the unsaved transmittal.
                ClearTransmittal();
                EnDisCmds(true);
                EnDisGrdCols(true);
                cmdDelete.Enabled = false;
                txtTN.Text = string.Empty;
                cmdSave.Enabled = true;
                btnEdit.Enabled = false;
                txtDescription.ReadOnly = false;
                txtTransRemarks.ReadOnly = false;
                txtRemarks.ReadOnly = false;

                txtToUers.ReadOnly = false;

                tsmiCirculationDetails.Enabled = true;
                txtStatus.Tag = 0;
                txtCCUsers.ReadOnly = false;
                txtDisUser.ReadOnly = false;


                xtlReport.Enabled = true;


                tlcGenerateReport.Enabled = true;
                tlcAttachReport.Enabled = true;
                tlcDetach.Enabled = true;
                tlcCopy.Enabled = true;
                tlcview.Enabled = true;

                tlcCheckinVerify.Enabled = true;
                tlcCheckoutAndVerify.Enabled = true;
                cmdRelease.Enabled = false;
                cmdPrint.Enabled = false;
                sendToPersonalFolderToolStripMenuItem.Enabled = false;
                cboTC.Enabled = true;
                btnLCS.Enabled = true;

                // A new transmittal always starts on the second category, whatever was shown
                // before.
                cboTC.SelectedIndex = 1;

                // sOrderNoFrmWS is read as an order id. Text that is empty or fails to parse
                // leaves 0, and the order lookup is skipped.
                if (sOrderNoFrmWS.Length > 0)
                {
                    Int32.TryParse(sOrderNoFrmWS, out iOrderID);
                }

                dtpCreatedOn.Enabled = true;
                dtpReleasedOn.Enabled = false;

                mnuUseDeletedNos.Enabled = false;

                gcTransDocs.Enabled = true;
                // Makes the LCS revision column available in the column chooser if it was hidden
                // from it.
                if (!gcol_LCS_USER_REV_NO.OptionsColumn.ShowInCustomizationForm)
                    gcol_LCS_USER_REV_NO.OptionsColumn.ShowInCustomizationForm = true;

                // Print size and approval requirement cells become editable, and their editor
                // buttons are shown again.
                gcolPrintSize.OptionsColumn.AllowEdit = true;
                ricboPrintSize1.Buttons[0].Visible = true;

                gcolAPR_REQ_CODE.OptionsColumn.AllowEdit = true;
                repAprReqDesc1.Buttons[0].Visible = true;

                //Check if Order Selected

                if (iOrderID != 0)
                {
                    OrderTools odt = new OrderTools(ref oTools);
                    r = odt.Get_Order_Details(iOrderID, ref oDS, ref sErr);
                    // When the order is found, its number and id go into txtON. The numbering
                    // template, transmittal type and LCS are then cleared (iLCSType -1), since
                    // they depend on the order.
                    if (r == 1 && oDS != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
                    {
                        txtON.Text = oDS.Tables[0].Rows[0]["ORDER_NO"].ToString();
                        txtON.Tag = oDS.Tables[0].Rows[0]["ORDER_ID"].ToString().Trim();
                        sNumberingTemplateText = string.Empty;
                        ClearTransType();
                        iLCSType = -1;
                        txtLCS.Tag = string.Empty;
                        txtLCS.Text = string.Empty;

                    }
                }

                // The round trip through the default string form drops the sub-second part of the
                // current time.
                dtpCreatedOn.Value = Convert.ToDateTime(DateTime.Now.ToString());

                // A single-space custom format makes the released-on picker show blank until the
                // transmittal is released.
                dtpReleasedOn.CustomFormat = " ";

                iSavePending = 0;

                // The cached transmittal category is applied last, after the forced category
                // selection above.
                Get_TransCategory_FromCache();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Get the  Cache Option from User Peronal Settings
        /// </summary>        
        private void GetUserCacheSettings(ref int iCacheOption, ref int iReleaseCacheOptn, ref int iFinalResCacheOptn)
        {
            string[] sParams = null;
            DataSet oDS = null;
            string sErr = string.Empty;
            // Only iCacheOption is preset. The other two keep the caller's values unless a
            // settings row fills them.
            iCacheOption = -1;

            try
            {
                sParams = new string[1];
                // The login name is escaped by doubling single quotes and sent as an N'' Unicode
                // literal. A null login becomes an empty string.
                sParams[0] = "*, SELECT ADD_TRANS_DOC,ADD_RELEASE_TRANS_DOC, ADD_FINAL_RELEASE_TRANS_DOC FROM USER_PERSONAL_SETTINGS WHERE LOGIN_NAME= N'" + (oTools.LoginName ?? string.Empty).Replace("'", "''") + "'";

                oDS = new DataSet();
                // The return code is ignored. A failed read that leaves no table falls through to
                // the defaults below.
                oTools.GetData(oTools.Native, sParams, ref oDS, ref sErr);

                if (oDS != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
                {
                    // A blank or non-numeric stored value makes TryParse write 0 into the option
                    // instead of keeping the default.
                    Int32.TryParse(oDS.Tables[0].Rows[0]["ADD_TRANS_DOC"].ToString(), out iCacheOption);
                    Int32.TryParse(oDS.Tables[0].Rows[0]["ADD_RELEASE_TRANS_DOC"].ToString(), out iReleaseCacheOptn);
                    Int32.TryParse(oDS.Tables[0].Rows[0]["ADD_FINAL_RELEASE_TRANS_DOC"].ToString(), out iFinalResCacheOptn);
                }
                else
                {
                    // Defaults used when the user has no personal settings row: 1 for adding
                    // documents, and 4 for both release options.
                    iCacheOption = 1;//Existing
                    iReleaseCacheOptn = 4;//All
                    iFinalResCacheOptn = 4;//All
                }
            }
            catch (Exception e)
            {
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", this.Name, "Transmittal");
                }
                catch { }
            }
        }

    }
}
