/*
 * Part of the transmittal form. It reads a transmittal's header, documents, recipients, report and
 * attachments from the database into named tables, and it reloads the document grid. It can tell
 * when another session has changed the stored documents. Documents picked in a search, handed over
 * from the queue or brought in from the workspace are appended to the grid's table with fresh
 * serial numbers and queue ids. The transmittal report and its attachments can be attached,
 * detached, copied and checked out and back in, and the report can be filled from an Excel or Word
 * template mapping. The code shares state through txtTN.Tag (the transmittal id), the grid's
 * DataView, oDsTranAttach and sSavedPath, which CheckOutVerification must set before
 * CheckedInReport can use it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Shared;
using WMsg;
using SpreadsheetGear;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Transmittal
{
    public partial class frmTransmittal : System.Windows.Forms.Form
    {
        #region Reading a transmittal

        /// <summary>Header of a transmittal with its order, type, life cycle status and distribution list.</summary>
        private string GetTransmittalHeaderDetailsQuery(int iTransId)
        {
            // LEFT JOINs keep the transmittal row even when its order, type, life cycle status or
            // distribution list has no match. ORDER_NO then reads '' instead of NULL.
            // USE_EXT_REV_SERIES takes the order's own setting for the status first and falls back
            // to the status master. The id is an int, so only digits reach the query text.
            return "*,SELECT TM.TRANS_ID, TM.TRANS_REF_NO, TM.PROJECT_ID, ISNULL(OM.ORDER_NO,'') AS ORDER_NO, TM.TRANS_TYPE_CODE, TTM.TRANS_TYPE_ID, TM.TRANS_CATEGORY,"
                + " TM.TRANS_DESC, TM.REMARKS, TM.TRANS_STATUS, TM.CREATED_BY, TM.CREATED_ON, TM.CREATED_ON_SYS, TM.RELEASED_BY, TM.RELEASED_ON, TM.REPORT_FILE_ID,"
                + " TM.LCS_CODE, LSM.STATUS_DESC, LSM.STATUS_TYPE, LSM.REV_SERIES_ID, OL.REV_SERIES_ID AS PROJ_REV_SERIES_ID,"
                + " ISNULL(OL.USE_EXISTING_REV_SERIES, LSM.USE_EXT_REV_SERIES) AS USE_EXT_REV_SERIES, TM.DISTRIBUTION_LIST_ID, DLM.DIST_LIST_CODE, DLM.DIST_LIST_DESC"
                + " FROM TRANSMITTAL_MST TM LEFT JOIN ORDER_MASTER OM ON OM.ORDER_ID = TM.PROJECT_ID"
                + " LEFT JOIN TRANSMITTAL_TYPE_MSTR TTM ON TTM.TRANS_CODE = TM.TRANS_TYPE_CODE"
                + " LEFT JOIN LIFECYCLE_STATUS_MASTER LSM ON LSM.STATUS_CODE = TM.LCS_CODE"
                + " LEFT JOIN ORDER_LCS OL ON OL.STATUS_CODE = TM.LCS_CODE AND OL.ORDER_ID = TM.PROJECT_ID"
                + " LEFT JOIN DISTRIBUTION_LIST_MSTR DLM ON DLM.DIST_LIST_ID = TM.DISTRIBUTION_LIST_ID"
                + " WHERE TM.TRANS_ID = " + iTransId.ToString();
        }

        /// <summary>Documents of a transmittal with the columns of the document grid, in serial order.</summary>
        private string GetTransmittalDocDetailsQuery(int iTransId)
        {
            // The INNER JOIN on DOC_INFO drops any row whose document no longer exists.
            // IS_NEWLY_ADDED is 0 for every loaded row, and CheckTransmittalIsModified relies on
            // that flag to tell loaded rows from rows added in the grid. REV_NO_VALUE and
            // PREV_CLIENT_APPROVAL_STATUS_CODE are also returned under the aliases the grid
            // columns use.
            return "*,SELECT TDD.TRANS_ID, TDD.IDOC_ID, TDD.INT_REV_NO, TDD.SL_NO, TDD.DOC_NO, TDD.DOC_DESCRIPTION, TDD.REV_NO_VALUE, TDD.REV_NO_VALUE AS USER_REV_NO, TDD.USER_REV_NO_VALUE, TDD.VERSION_NO,"
                + " TDD.DOC_STATUS, '' AS DOC_STATUS_DESC, TDD.COPIES, TDD.REMARKS, TDD.PRINT_SIZE, TDD.SHEET_NO, TDD.SHEET_SIZE, TDD.NO_OF_SHEETS, DSM.SHT_DESC AS SHEET_DESC,"
                + " TDD.APR_REQ_CODE, TDD.INT_APPR_STATUS_CODE AS APP_STAT_CODE_CLIENT, DI.INT_APPR_STATUS_CODE, TDD.CLIENT_DOC_NO, TDD.VENDOR_DOC_NO,"
                + " TDD.LAST_EDITED_BY, TDD.LAST_EDITED_ON, TDD.QUEUE_ID, TDD.ROUTE_ON_RELEASE, TDD.ORIGIN_TYPE, TDD.ORIGIN_NAME,"
                + " ISNULL(TDD.USER_REV_NO_STATUS,0) AS IS_LCS_USER_REV_NO_OVERRIDEN, TDD.USER_REV_NO_STATUS, TDD.OVERRIDEN_BY, TDD.USER_REV_SERIES_ID, TDD.USER_REV_NO_INDEX,"
                + " TDD.EXPECTED_RCPT_DATE, TDD.EXPECTED_RECEIVE_BACK_DATE, TDD.PREV_REV_NO_VALUE, TDD.PREV_REV_NO_VALUE AS PREV_REL_REV_NO,"
                + " TDD.PREV_CLIENT_APPROVAL_STATUS_CODE, TDD.PREV_CLIENT_APPROVAL_STATUS_CODE AS PREV_CLIENT_CODE,"
                + " DI.FILE_ID, FI.ORIGINAL_F_NAME, DI.EXT_AGENCY_TRN_NO, DI.EXT_AGENCY_TRN_RCPT_DATE, DI.ORDER_ID, 0 AS IS_NEWLY_ADDED"
                + " FROM TRANS_DOC_DET TDD INNER JOIN DOC_INFO DI ON DI.IDOC_ID = TDD.IDOC_ID"
                + " LEFT JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID LEFT JOIN DOC_SIZE_MSTR DSM ON DSM.SHT_SIZE = TDD.SHEET_SIZE"
                + " WHERE TDD.TRANS_ID = " + iTransId.ToString() + " ORDER BY TDD.SL_NO";
        }

        /// <summary>Current revisions of documents (IDOC_IDs, comma separated) with the columns of the document grid (those of GetTransmittalDocDetailsQuery, of the same types).</summary>
        private string GetNewDocRowsQuery(string sDocIds)
        {
            // sDocIds goes verbatim into the IN list, so it must be comma-separated numbers;
            // BindDocsToGrid builds it from ConvertToInt results. Columns that exist only on a
            // transmittal row come back as NULL, and the CASTs keep the date columns typed as
            // DATETIME. COPIES defaults to 1. SL_NO, TRANS_ID, QUEUE_ID and IS_NEWLY_ADDED are not
            // returned: BindDocsToGrid and AppendDocRows supply them.
            return "*,SELECT DI.IDOC_ID, DI.INT_REV_NO, DI.DOC_NO, DI.DOC_DESCRIPTION, DI.REV_NO_VALUE, DI.REV_NO_VALUE AS USER_REV_NO, DI.USER_REV_NO_VALUE, DI.VERSION_NO, DI.DOC_STATUS, '' AS DOC_STATUS_DESC,"
                + " 1 AS COPIES, '' AS REMARKS, DI.SHEET_NO, DI.SHEET_SIZE, DI.NO_OF_SHEETS, DSM.SHT_DESC AS SHEET_DESC, DI.APR_REQ_CODE, DI.INT_APPR_STATUS_CODE AS APP_STAT_CODE_CLIENT,"
                + " DI.INT_APPR_STATUS_CODE, DI.CLIENT_DOC_NO, DI.VENDOR_DOC_NO, DI.USER_REV_NO_STATUS, ISNULL(DI.USER_REV_NO_STATUS,0) AS IS_LCS_USER_REV_NO_OVERRIDEN, DI.OVERRIDEN_BY,"
                + " DI.USER_REV_SERIES_ID, DI.USER_REV_NO_INDEX, DI.REV_SERIES_ID, DI.EXPECTED_RCPT_DATE, DI.FILE_ID, FI.ORIGINAL_F_NAME, DI.EXT_AGENCY_TRN_NO, DI.EXT_AGENCY_TRN_RCPT_DATE, DI.ORDER_ID,"
                + " NULL AS PRINT_SIZE, CAST(NULL AS DATETIME) AS EXPECTED_RECEIVE_BACK_DATE, NULL AS LAST_EDITED_BY, CAST(NULL AS DATETIME) AS LAST_EDITED_ON, NULL AS ORIGIN_TYPE, NULL AS ORIGIN_NAME,"
                + " NULL AS PREV_REV_NO_VALUE, NULL AS PREV_REL_REV_NO, NULL AS PREV_CLIENT_APPROVAL_STATUS_CODE, NULL AS PREV_CLIENT_CODE"
                + " FROM DOC_INFO DI LEFT JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID LEFT JOIN DOC_SIZE_MSTR DSM ON DSM.SHT_SIZE = DI.SHEET_SIZE"
                + " WHERE DI.IDOC_ID IN (" + sDocIds + ")";
        }

        /// <summary>
        /// Everything shown for a transmittal, in named tables: TRANSMITTAL_HEADER, DOC_DETAILS,
        /// USER_INFO, DISTRIBUTION_OPTION, REPORT_DETAILS and ATTACHMENTS_DETAILS. Null on failure.
        /// </summary>
        private DataSet GetTransmittalDetails(int iTransId)
        {
            // Every query is filtered on the same transmittal id, so all six tables describe one
            // transmittal.
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            try
            {
                // The order of these queries must match sNames below, because the tables are
                // renamed by position.
                string[] sSql = new string[] {
                    GetTransmittalHeaderDetailsQuery(iTransId),
                    GetTransmittalDocDetailsQuery(iTransId),
                    "*,SELECT TTC.TRANS_ID, TTC.USER_ID, TTC.TO_CC_DL, TTC.NO_OF_COPIES, UM.USER_NAME FROM TRANS_TO_CC_DL_DET TTC LEFT JOIN USER_MSTR UM ON UM.LOGIN_NAME = TTC.USER_ID WHERE TTC.TRANS_ID = " + iTransId.ToString(),
                    "*,SELECT TRANS_ID, TRANS_TYPE_CODE, DOC_TYPE, NEED_REF_DOC FROM DISTRIBUTION_OPTION_TRANSMITTAL WHERE TRANS_ID = " + iTransId.ToString(),
                    "*,SELECT TM.TRANS_ID, FI.ORIGINAL_F_NAME, TM.REPORT_FILE_ID AS FILE_ID FROM TRANSMITTAL_MST TM INNER JOIN FILE_INDEX FI ON FI.FILE_ID = TM.REPORT_FILE_ID WHERE TM.TRANS_ID = " + iTransId.ToString(),
                    "*,SELECT TA.TRANS_ID, TA.FILE_ID, FI.ORIGINAL_F_NAME, TA.DESCRIPTION, TA.IDOC_ID, TA.INT_REV_NO FROM TRANSMITTAL_ATTACHMENT TA INNER JOIN FILE_INDEX FI ON FI.FILE_ID = TA.FILE_ID WHERE TA.TRANS_ID = " + iTransId.ToString() };
                // GetData returns 1 on success. Any other result throws its error text, which the
                // catch logs and turns into a null result.
                if (oTools.GetData(oTools.Native, sSql, ref oDs, ref sErr) != 1) throw new Exception(sErr);
                string[] sNames = new string[] { "TRANSMITTAL_HEADER", "DOC_DETAILS", "USER_INFO", "DISTRIBUTION_OPTION", "REPORT_DETAILS", "ATTACHMENTS_DETAILS" };
                // If GetData returned fewer than six tables, the indexer throws and the method
                // returns null through the catch.
                for (int i = 0; i < sNames.Length; i++) oDs.Tables[i].TableName = sNames[i];
                return oDs;
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "GetTransmittalDetails", this.Name, "Transmittal");
                // An empty message is logged but not shown.
                if (ex.Message.Length > 0) MsgBox(ex.Message);
                return null;
            }
        }

        /// <summary>TRANS_STATUS of a transmittal (-1 when not found).</summary>
        private void GetTransmittalStatus(int iTransId, ref int iStatus)
        {
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            // The status is set to -1 before the query, so a failed query, a missing row or an
            // exception all leave it at -1.
            iStatus = -1;
            try
            {
                // The id is passed as the parameter @p0. The status is read only when a row came
                // back.
                if (oTools.GetDataP("SELECT TRANS_STATUS FROM TRANSMITTAL_MST WHERE TRANS_ID = @p0", ref oDs, ref sErr, iTransId) == 1 && oDs.Tables[0].Rows.Count > 0)
                    iStatus = oTools.ConvertToInt(oDs.Tables[0].Rows[0]["TRANS_STATUS"].ToString());
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "GetTransmittalStatus", this.Name, "Transmittal");
            }
        }

        /// <summary>
        /// True when the stored documents differ from the ones loaded (another session added,
        /// removed or edited a document since): compared by IDOC_ID, INT_REV_NO and LAST_EDITED_ON.
        /// </summary>
        private void CheckTransmittalIsModified(DataTable oDtDocs, int iTransId, ref bool bModified, ref string rsErr)
        {
            // The method only ever sets bModified to true, so the caller must pass it in as false.
            DataSet oDs = new DataSet();
            try
            {
                // If the query fails, the method returns with the error in rsErr and bModified
                // unchanged.
                if (oTools.GetDataP("SELECT IDOC_ID, INT_REV_NO, LAST_EDITED_ON FROM TRANS_DOC_DET WHERE TRANS_ID = @p0", ref oDs, ref rsErr, iTransId) != 1) return;
                // Rows flagged as newly added are not in the database yet and are left out of the
                // count. If the grid table has no such flag, every row counts. Select with a
                // filter returns only current rows, so a document deleted in the grid but still
                // stored also changes the count.
                DataRow[] oDrLoaded = oDtDocs.Columns.Contains("IS_NEWLY_ADDED") ? oDtDocs.Select("IS_NEWLY_ADDED IS NULL OR IS_NEWLY_ADDED = 0") : oDtDocs.Select();
                // Example: the database holds 3 rows, and the grid shows those 3 plus 1 newly
                // added row. The comparison is 3 against 3 and goes on to the row-by-row check. If
                // a 4th row had been stored by another session, the counts would be 3 against 4
                // and the transmittal counts as modified.
                if (oDrLoaded.Length != oDs.Tables[0].Rows.Count)
                {
                    bModified = true;
                    return;
                }
                foreach (DataRow oDr in oDs.Tables[0].Rows)
                {
                    // Each stored row must find a grid row with the same IDOC_ID and INT_REV_NO. A
                    // different revision of the same document therefore counts as a change.
                    DataRow[] oDrMatch = oDtDocs.Select("IDOC_ID = " + oDr["IDOC_ID"].ToString() + " AND INT_REV_NO = " + oDr["INT_REV_NO"].ToString());
                    // LAST_EDITED_ON is compared as text, and only when the grid table has that
                    // column. Otherwise a match on id and revision is enough.
                    if (oDrMatch.Length == 0 || (oDtDocs.Columns.Contains("LAST_EDITED_ON") && oDrMatch[0]["LAST_EDITED_ON"].ToString() != oDr["LAST_EDITED_ON"].ToString()))
                    {
                        bModified = true;
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // On an exception, bModified keeps its value and the message is handed back in
                // rsErr.
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "CheckTransmittalIsModified", this.Name, "Transmittal");
            }
        }

        /// <summary>
        /// 1 when the transmittal has no report attached or its report file is in the vault; -1
        /// with rsErr when the attached report file is missing.
        /// </summary>
        private int ChkTranPhyFileExistsOrNot(int iTransId, ref string rsErr)
        {
            DataSet oDs = new DataSet();
            try
            {
                // -1 here means the query itself failed; GetDataP has put its error in rsErr.
                if (oTools.GetDataP("SELECT FI.VAULT_PATH, FI.ORIGINAL_F_NAME FROM TRANSMITTAL_MST TM INNER JOIN FILE_INDEX FI ON FI.FILE_ID = TM.REPORT_FILE_ID WHERE TM.TRANS_ID = @p0", ref oDs, ref rsErr, iTransId) != 1) return -1;
                // The INNER JOIN returns no row when no report file is attached, and that case
                // passes as 1. Only the first row's VAULT_PATH is checked against the file system.
                if (oDs.Tables[0].Rows.Count == 0 || File.Exists(oDs.Tables[0].Rows[0]["VAULT_PATH"].ToString())) return 1;
                rsErr = oTools.GetMessage("The transmittal report file '" + oDs.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString() + "' is not found in the vault.", 1900071, true);
                return -1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "ChkTranPhyFileExistsOrNot", this.Name, "Transmittal");
                return -1;
            }
        }

        /// <summary>Before an auto-printed release: the report must be attached and its file present. Shows why not; 1 when it is.</summary>
        private int CheckTransmittalFileExistence()
        {
            int iFileId = -1;
            string sErr = string.Empty;
            try
            {
                // The transmittal id is read from txtTN.Tag. A null Tag throws, and the catch logs
                // it and returns -1 without showing a message.
                int iTransId = oTools.ConvertToInt(txtTN.Tag.ToString());
                // Any result other than 1 from IsFileAttached is treated as no report attached.
                // The lookup is not repeated: the file check comes next.
                if (IsFileAttached(iTransId, ref iFileId, ref sErr) != 1)
                {
                    MsgBox(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6224"), 1900072, true));
                    return -1;
                }
                // ChkTranPhyFileExistsOrNot has already built the message text in sErr, so it is
                // shown as is.
                if (ChkTranPhyFileExistsOrNot(iTransId, ref sErr) != 1)
                {
                    MsgBox(sErr);
                    return -1;
                }
                return 1;
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "CheckTransmittalFileExistence", this.Name, "Transmittal");
                return -1;
            }
        }

        /// <summary>Reloads the documents of the transmittal shown into the grid. 1 / -1 with rsErr.</summary>
        private int RefreshTransDocGrid(ref string rsErr)
        {
            DataSet oDs = new DataSet();
            try
            {
                // Only the document query is run, with the id taken from txtTN.Tag.
                if (oTools.GetData(oTools.Native, new string[] { GetTransmittalDocDetailsQuery(oTools.ConvertToInt(txtTN.Tag.ToString())) }, ref oDs, ref rsErr) != 1) return -1;
                // AcceptChanges marks every loaded row Unchanged, so row states in the grid
                // reflect only edits made after this load.
                oDs.Tables[0].AcceptChanges();
                // The grid is bound to the table's DefaultView. AppendDocRows and
                // validateQueueStatus later reach the table through that view.
                gcTransDocs.DataSource = oDs.Tables[0].DefaultView;
                // oDtTransDocs gets an independent Copy, so edits made in the grid do not reach
                // it.
                oDtTransDocs = oDs.Tables[0].Copy();
                gcTransDocs.RefreshDataSource();
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "RefreshTransDocGrid", this.Name, "Transmittal");
                return -1;
            }
        }

        #endregion

        #region Adding documents

        /// <summary>
        /// Appends documents not yet in the grid (by IDOC_ID) to the grid's table, numbered after
        /// the last serial number and marked newly added. Returns how many were added.
        /// </summary>
        private int AppendDocRows(DataTable oDtNew)
        {
            // The grid's table is reached through its DataView. Any other DataSource is treated as
            // no table.
            DataTable oDtGrid = gcTransDocs.DataSource is DataView ? ((DataView)gcTransDocs.DataSource).Table : null;
            int iAdded = 0;
            // With no usable grid table, the new rows' structure is cloned (schema only, no rows),
            // and the table gets the name the loaded document table carries.
            if (oDtGrid == null || oDtGrid.Columns.Count == 0)
            {
                oDtGrid = oDtNew.Clone();
                oDtGrid.TableName = "DOC_DETAILS";
            }
            // Columns of the incoming rows that the grid table lacks are added with the same type,
            // so the value copy below finds every column.
            foreach (DataColumn oCol in oDtNew.Columns)
                if (!oDtGrid.Columns.Contains(oCol.ColumnName)) oDtGrid.Columns.Add(oCol.ColumnName, oCol.DataType);
            // These five columns are needed for the values set on each new row. They are added as
            // int only when missing.
            foreach (string sCol in new string[] { "IS_NEWLY_ADDED", "SL_NO", "TRANS_ID", "QUEUE_ID", "COPIES" })
                if (!oDtGrid.Columns.Contains(sCol)) oDtGrid.Columns.Add(sCol, typeof(int));
            int iSlNo = 0;
            // New serial numbers continue after the highest SL_NO present, not after the row
            // count. Example: existing SL_NO 1, 2 and 5 give the new rows 6, 7 and so on.
            foreach (DataRow oDr in oDtGrid.Rows) iSlNo = Math.Max(iSlNo, oTools.ConvertToInt(oDr["SL_NO"].ToString()));
            // A form without a transmittal id in txtTN.Tag stamps -1 into TRANS_ID.
            int iTransId = txtTN.Tag == null ? -1 : oTools.ConvertToInt(txtTN.Tag.ToString());
            foreach (DataRow oDr in oDtNew.Rows)
            {
                // A document already in the grid is skipped. Rows added earlier in this loop count
                // too, so a document listed twice in oDtNew is added once.
                if (oDtGrid.Select("IDOC_ID = " + oDr["IDOC_ID"].ToString()).Length > 0) continue;
                DataRow oDrNew = oDtGrid.NewRow();
                // Values are copied by column name. The grid table may order its columns
                // differently from oDtNew.
                foreach (DataColumn oCol in oDtNew.Columns) oDrNew[oCol.ColumnName] = oDr[oCol];
                // The flag keeps the row out of the stored-row count in
                // CheckTransmittalIsModified.
                oDrNew["IS_NEWLY_ADDED"] = 1;
                oDrNew["SL_NO"] = ++iSlNo;
                oDrNew["TRANS_ID"] = iTransId;
                // Defaults apply only where the incoming row had no value. Rows from
                // GetNewDocRowsQuery already carry COPIES 1.
                if (oDrNew["COPIES"] == DBNull.Value) oDrNew["COPIES"] = 1;
                if (oDrNew["QUEUE_ID"] == DBNull.Value) oDrNew["QUEUE_ID"] = 0;
                oDtGrid.Rows.Add(oDrNew);
                iAdded++;
            }
            // Rebinding is needed when the table was cloned above; for an existing table it binds
            // the same view again.
            gcTransDocs.DataSource = oDtGrid.DefaultView;
            gcTransDocs.RefreshDataSource();
            // iSavePending is raised only when at least one row was really added. A call where
            // every document was a duplicate leaves it unchanged.
            if (iAdded > 0) iSavePending = 1;
            return iAdded;
        }

        /// <summary>
        /// Puts the documents picked (oDS.Tables[0]; a second table is the grid's own copy) into
        /// the grid with their current details. sIds gets the IDOC_IDs added.
        /// </summary>
        private void BindDocsToGrid(DataSet oDS, ref string sIds)
        {
            DataSet oDsDocs = new DataSet();
            string sErr = string.Empty;
            List<string> lstIds = new List<string>();
            try
            {
                DataTable oDtPicked = null;
                // The first table with an IDOC_ID column, other than the one named grdTrans, holds
                // the picked documents. Later tables are ignored.
                foreach (DataTable oDt in oDS.Tables)
                    if (oDt.TableName != "grdTrans" && oDt.Columns.Contains("IDOC_ID")) { oDtPicked = oDt; break; }
                // If no table qualifies, the method returns without querying, and sIds is left
                // unchanged.
                if (oDtPicked == null) return;
                foreach (DataRow oDr in oDtPicked.Rows)
                {
                    // When the picked table has a SELECTED column, only rows marked 1 (as
                    // AddDocToRelTrans marks them) are taken. Without that column, every row is
                    // taken.
                    if (oDtPicked.Columns.Contains("SELECTED") && oTools.ConvertToInt(oDr["SELECTED"].ToString()) != 1) continue;
                    // Ids are normalised through ConvertToInt and de-duplicated, so the IN list
                    // holds each number once.
                    string sId = oTools.ConvertToInt(oDr["IDOC_ID"].ToString()).ToString();
                    if (!lstIds.Contains(sId)) lstIds.Add(sId);
                }
                // Nothing selected means no query and no change to the grid.
                if (lstIds.Count == 0) return;
                // The current document details are read from DOC_INFO, so the picked table
                // supplies only ids and queue ids.
                if (oTools.GetData(oTools.Native, new string[] { GetNewDocRowsQuery(string.Join(",", lstIds.ToArray())) }, ref oDsDocs, ref sErr) != 1) throw new Exception(sErr);
                DataTable oDtNew = oDsDocs.Tables[0];
                // GetNewDocRowsQuery returns neither QUEUE_ID nor ROUTE_ON_RELEASE, so adding them
                // cannot clash with an existing column.
                oDtNew.Columns.Add("QUEUE_ID", typeof(int));
                oDtNew.Columns.Add("ROUTE_ON_RELEASE", typeof(int));
                foreach (DataRow oDr in oDtNew.Rows)
                {
                    DataRow[] oDrPicked = oDtPicked.Select("IDOC_ID = " + oDr["IDOC_ID"].ToString());
                    // The queue id travels over from the picked row with the same IDOC_ID, when
                    // the picked table has that column.
                    if (oDrPicked.Length > 0 && oDtPicked.Columns.Contains("QUEUE_ID")) oDr["QUEUE_ID"] = oTools.ConvertToInt(oDrPicked[0]["QUEUE_ID"].ToString());
                    // Every row gets the same ROUTE_ON_RELEASE, taken from the form's
                    // iRouteOnRelease field: 1 when it is positive, else 0.
                    oDr["ROUTE_ON_RELEASE"] = iRouteOnRelease > 0 ? 1 : 0;
                }
                AppendDocRows(oDtNew);
                // sIds lists every id that was asked for, including those AppendDocRows skipped
                // because they were already in the grid.
                sIds = string.Join(",", lstIds.ToArray());
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "BindDocsToGrid", this.Name, "Transmittal");
                MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Lets the user pick documents for a release transmittal (the document search of the
        /// order) and marks those that can be added: documents with a workflow (not with option
        /// NONBUSINESSLOGIC) need an open queue entry (release) or a pending one (final release);
        /// documents without one are not added with option BUSINESSLOGIC.
        /// </summary>
        private void AddDocToRelTrans(int iCacheOption, ref DataSet oDS, ref string sIds)
        {
            DataSet oDsPicked = new DataSet();
            string sErr = string.Empty;
            int iQueId = 0;
            try
            {
                // Get_Documents fills oDsPicked with the documents found for the order number in
                // txtON. Its error text lands in sErr.
                Document.DocumentTools oDocTool = new Document.DocumentTools(ref oTools);
                oDocTool.Get_Documents((Shared.Enumerators.Document.CorrespondenceDisplayMode)0, txtON.Text.Trim(), ref oDsPicked, true, ref sErr);
                // A status of 0 or less from GetDataSetStatus ends the method with oDS and sIds
                // untouched.
                if (oTools.GetDataSetStatus(ref oDsPicked, "") <= 0) return;
                DataTable oDt = oDsPicked.Tables[0];
                // Both columns are created when the search result lacks them, so the loop below
                // can always write to them.
                if (!oDt.Columns.Contains("QUEUE_ID")) oDt.Columns.Add("QUEUE_ID", typeof(int));
                if (!oDt.Columns.Contains("SELECTED")) oDt.Columns.Add("SELECTED", typeof(int));
                // ValidateReleaseTransDocs gets the table by ref and may change it. A result of -1
                // throws its error text, and that is shown to the user.
                if (oDt.Rows.Count > 0 && oTools.oIShowObj.ValidateReleaseTransDocs(ref oDt, ref sErr) == -1) throw new Exception(sErr);
                List<string> lstIds = new List<string>();
                foreach (DataRow oDr in oDt.Rows)
                {
                    int iDocId = oTools.ConvertToInt(oDr["IDOC_ID"].ToString());
                    // GetQueStatus returns 1 (entry with STATUS 0 found, id in iQueId), 0 (entries
                    // but none with STATUS 0) or -1 (no entry or failure).
                    int iQueStatus = GetQueStatus(iDocId, "STATUS= 0", ref iQueId);
                    // A boolean HAS_WF value prints as True. A missing column counts as no
                    // workflow.
                    bool bWf = oDt.Columns.Contains("HAS_WF") && oDr["HAS_WF"].ToString() == "True";
                    // Example for a workflow document when cboTC is not at index 1, with queue
                    // entries that are not STATUS 0: iQueStatus is 0, which is not -1, so the row
                    // is selected unless the option is NONBUSINESSLOGIC. At index 1 the same
                    // document would need iQueStatus 1. A document without a workflow is selected
                    // unless the option is BUSINESSLOGIC.
                    bool bCanAdd = bWf ? iCacheOption != (int)enumModes.NONBUSINESSLOGIC && (cboTC.SelectedIndex == 1 ? iQueStatus == 1 : iQueStatus != -1)
                                       : iCacheOption != (int)enumModes.BUSINESSLOGIC;
                    oDr["SELECTED"] = bCanAdd ? 1 : 0;
                    // iQueId may still hold a previous document's id, so it is only used when this
                    // document's lookup returned 1.
                    oDr["QUEUE_ID"] = iQueStatus == 1 ? iQueId : 0;
                    if (bCanAdd) lstIds.Add(iDocId.ToString());
                }
                // The table is copied into a fresh DataSet, so the caller's oDS holds the marked
                // rows only after the whole loop has succeeded.
                oDt.AcceptChanges();
                oDS = new DataSet();
                oDS.Tables.Add(oDt.Copy());
                sIds = string.Join(",", lstIds.ToArray());
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "AddDocToRelTrans", this.Name, "Transmittal");
                MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Adds queued documents (IDOC_ID, QUEUE_ID) handed over from the transmittal queue or the
        /// workspace to the grid, for the order given. Returns the number added, -1 on failure.
        /// </summary>
        private int AddDocumentsToTransmittal(DataSet dsDocs, string sOrderNo, string sOrderId)
        {
            string sIds = string.Empty;
            try
            {
                // An order handed in fills txtON only when the user has not entered one yet. An
                // order already shown is never overwritten.
                if (txtON.Text.Trim().Length == 0 && sOrderNo.Length > 0)
                {
                    txtON.Text = sOrderNo;
                    txtON.Tag = sOrderId;
                }
                // The count is taken from the DataView both times. Example: 4 rows before and 6
                // after returns 2.
                int iBefore = gcTransDocs.DataSource is DataView ? ((DataView)gcTransDocs.DataSource).Count : 0;
                // BindDocsToGrid handles its own exceptions, so a failure there shows up here as a
                // difference of 0, not as -1.
                BindDocsToGrid(dsDocs, ref sIds);
                int iAfter = gcTransDocs.DataSource is DataView ? ((DataView)gcTransDocs.DataSource).Count : 0;
                return iAfter - iBefore;
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "AddDocumentsToTransmittal", this.Name, "Transmittal");
                return -1;
            }
        }

        /// <summary>
        /// Queue entry of a document: 1 with iQueId when an entry matches sCondition, 0 when the
        /// document has queue entries but none matches, -1 when it has none or on failure.
        /// </summary>
        private int GetQueStatus(int iDocId, string sCondition, ref int iQueId)
        {
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            try
            {
                // sCondition is appended to this text verbatim. Callers in this code pass the
                // literal "STATUS= 0".
                const string sBase = "SELECT QUEUE_ID FROM TRANS_QUEUE WHERE OBJECT_TYPE = 'DOC' AND OBJECT_ID = @p0";
                // A failed query is reported as -1, which callers cannot tell apart from a
                // document that has no queue entry.
                if (oTools.GetDataP(sBase + " AND " + sCondition, ref oDs, ref sErr, iDocId) != 1) return -1;
                if (oDs.Tables[0].Rows.Count > 0)
                {
                    // Only the first matching entry's id is returned, when several match.
                    iQueId = oTools.ConvertToInt(oDs.Tables[0].Rows[0]["QUEUE_ID"].ToString());
                    return 1;
                }
                // The second query, without the condition, tells "entries exist but none match"
                // (0) apart from "no entries at all" (-1).
                if (oTools.GetDataP(sBase, ref oDs, ref sErr, iDocId) != 1) return -1;
                return oDs.Tables[0].Rows.Count > 0 ? 0 : -1;
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "GetQueStatus", this.Name, "Transmittal");
                return -1;
            }
        }

        /// <summary>Before a save of a release transmittal: documents still without a queue entry get their open one.</summary>
        private void validateQueueStatus()
        {
            int iQueId = 0;
            try
            {
                // If the grid is not bound to a DataView, or its table has no QUEUE_ID column,
                // there is nothing to fill in.
                if (!(gcTransDocs.DataSource is DataView)) return;
                DataTable oDt = ((DataView)gcTransDocs.DataSource).Table;
                if (!oDt.Columns.Contains("QUEUE_ID")) return;
                foreach (DataRow oDr in oDt.Rows)
                {
                    // RowState is tested first because reading a field of a deleted row throws.
                    // Rows that already have a queue id are kept as they are.
                    if (oDr.RowState == DataRowState.Deleted || oTools.ConvertToInt(oDr["QUEUE_ID"].ToString()) > 0) continue;
                    // Only a STATUS 0 entry fills the row. Otherwise the row keeps the value it
                    // had.
                    if (GetQueStatus(oTools.ConvertToInt(oDr["IDOC_ID"].ToString()), "STATUS= 0", ref iQueId) == 1) oDr["QUEUE_ID"] = iQueId;
                }
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "validateQueueStatus", this.Name, "Transmittal");
            }
        }

        /// <summary>
        /// A transmittal created from the workspace: the order (and in mode 2 also the type and
        /// its numbering template) handed in, then the workspace documents.
        /// </summary>
        private void LoadWSDetails(int iMode)
        {
            int iTemplateId = 0;
            string sTemplate = string.Empty;
            string sErr = string.Empty;
            try
            {
                // The workspace order is applied only when one was handed in, and it replaces
                // whatever txtON showed.
                if (sOrderIdFrmWs.Length > 0)
                {
                    txtON.Text = sOrderNoFrmWS;
                    txtON.Tag = sOrderIdFrmWs;
                }
                // In mode 2 the type code fills both Text and Tag, and the type id goes into
                // AccessibleName.
                if (iMode == 2 && sTransTypeFrmWS.Length > 0)
                {
                    txtTT.Text = sTransTypeFrmWS;
                    txtTT.Tag = sTransTypeFrmWS;
                    txtTT.AccessibleName = sTransTypeIdFrmWS;
                    // The numbering template is taken only when SelTranSeriesAuto succeeds with a
                    // positive id. Only then is the generate button enabled.
                    if (SelTranSeriesAuto(ref iTemplateId, ref sTemplate, ref sErr) == 1 && iTemplateId > 0)
                    {
                        iNumberingTemplateId = iTemplateId;
                        sNumberingTemplateText = sTemplate;
                        btnGenerateTrnNo.Enabled = true;
                    }
                }
                // Workspace documents go through the same path as queue documents. Its return
                // value is not checked here.
                if (oDsWSDocDetails != null && oDsWSDocDetails.Tables.Count > 0 && oDsWSDocDetails.Tables[0].Rows.Count > 0)
                    AddDocumentsToTransmittal(oDsWSDocDetails, sOrderNoFrmWS, sOrderIdFrmWs);
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "LoadWSDetails", this.Name, "Transmittal");
            }
        }

        #endregion
        #region Report and attachments

        private int TransIdShown()
        {
            // -1 stands for a form that has no transmittal id yet.
            return txtTN.Tag == null ? -1 : oTools.ConvertToInt(txtTN.Tag.ToString());
        }

        /// <summary>Reloads the report and attachment lists of the transmittal from the database.</summary>
        private void LoadReportAndAttachments(int iTransId)
        {
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            // There is no catch here, so a failed query throws to the caller. Every caller shown
            // runs this inside its own try block.
            if (oTools.GetDataP("SELECT TM.TRANS_ID, FI.ORIGINAL_F_NAME, TM.REPORT_FILE_ID AS FILE_ID FROM TRANSMITTAL_MST TM INNER JOIN FILE_INDEX FI ON FI.FILE_ID = TM.REPORT_FILE_ID WHERE TM.TRANS_ID = @p0",
                ref oDs, ref sErr, iTransId) != 1) throw new Exception(sErr);
            // oDsFile feeds the report list, and oDsTranReport keeps an independent copy of it.
            oDsFile = oDs;
            oDsTranReport = oDsFile.Copy();
            // The DataSource is cleared before the new view is assigned.
            xtlReport.DataSource = null;
            xtlReport.DataSource = oDsFile.Tables[0].DefaultView;
            xtlReport.KeyFieldName = "TRANS_ID";
            // oDsTranAttach is filled by ref. AttachDocuments later reads it to skip documents
            // already attached.
            if (oTools.GetDataP("SELECT TA.TRANS_ID, TA.FILE_ID, FI.ORIGINAL_F_NAME, TA.DESCRIPTION, TA.IDOC_ID, TA.INT_REV_NO FROM TRANSMITTAL_ATTACHMENT TA INNER JOIN FILE_INDEX FI ON FI.FILE_ID = TA.FILE_ID WHERE TA.TRANS_ID = @p0",
                ref oDsTranAttach, ref sErr, iTransId) != 1) throw new Exception(sErr);
            xtlAttachment.DataSource = null;
            xtlAttachment.DataSource = oDsTranAttach.Tables[0].DefaultView;
            xtlAttachment.KeyFieldName = "FILE_ID";
            xtlAttachment.Enabled = true;
            // The attachment group is sized for its rows as the display of a transmittal sizes it.
            nbgTransmittalAttachments.GroupClientHeight = xtlAttachment.Nodes.Count > 1 ? 73 : 52;
            AutoAdjustHegihtBasedOnExpandedandCollpsed();
        }

        /// <summary>File id of the attachment selected in the list, -1 when none.</summary>
        private int SelectedAttachmentFileId()
        {
            // Each of the three checks is needed before the FILE_ID of the first selected node can
            // be read.
            if (xtlAttachment.Selection == null || xtlAttachment.Selection.Count == 0 || xtlAttachment.Selection[0] == null) return -1;
            return oTools.ConvertToInt(xtlAttachment.Selection[0]["FILE_ID"].ToString());
        }

        /// <summary>
        /// Whether the report menu may be used: the transmittal must be saved and neither
        /// acknowledged nor deleted. Returns 1, or 0 with the reason in rsErr.
        /// </summary>
        private int ManageReportMenu(ref string rsErr, ReportMenu eMenu)
        {
            // A transmittal without a positive id has not been saved, so its report cannot be
            // generated or attached yet.
            if (TransIdShown() <= 0)
            {
                rsErr = oTools.GetMessage("Save the transmittal before working with its report.", 1900074, true);
                return 0;
            }
            // The status code is read from txtStatus.Tag as trimmed text. A null Tag counts as an
            // empty status and passes.
            string sStatus = txtStatus.Tag == null ? string.Empty : txtStatus.Tag.ToString().Trim();
            if (sStatus == "2" || sStatus == "3")
            {
                rsErr = oTools.GetMessage("The report of an acknowledged or deleted transmittal cannot be changed.", 1900075, true);
                return 0;
            }
            return 1;
        }

        /// <summary>Generates the report from the type's template and attaches it as the transmittal report.</summary>
        private void AttachFromTemplate()
        {
            string sErr = string.Empty;
            string sPath = string.Empty;
            try
            {
                // A report already in the list stops generation before any other check, with the
                // message below.
                if (xtlReport.Nodes.Count > 0)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_6224"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // ManageReportMenu has put the reason in sErr, so it is shown as is.
                if (ManageReportMenu(ref sErr, ReportMenu.Generate) != 1)
                {
                    MsgBox(sErr);
                    return;
                }
                Cursor.Current = Cursors.WaitCursor;
                // The form's ShowExcel setting is passed on as the show-file flag. A failed
                // mapping throws its error text.
                if (TransmittalTemplateMapping(TransIdShown(), ShowExcel, ref sPath, ref sErr) != 1) throw new Exception(sErr);
                // The lists are reloaded so the new report appears in them.
                LoadReportAndAttachments(TransIdShown());
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "AttachFromTemplate", this.Name, "Transmittal");
                MsgBox(ex.Message);
            }
            finally
            {
                // The cursor is reset in finally, so a failed generation does not leave it busy.
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>Detaches the transmittal report after confirmation.</summary>
        private void RemoveReport()
        {
            int iFileId = -1;
            string sErr = string.Empty;
            try
            {
                // With no report attached, the method returns silently.
                if (IsFileAttached(TransIdShown(), ref iFileId, ref sErr) != 1) return;
                if (ManageReportMenu(ref sErr, ReportMenu.Generate) != 1)
                {
                    MsgBox(sErr);
                    return;
                }
                // The dialog defaults to No (Button2), so pressing Enter does not detach.
                if (MessageBox.Show(oTools.GetMessage("Detach the transmittal report?", 1900076, true), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
                // The report is detached by writing file id 0 through UpdateFileID.
                if (UpdateFileID(TransIdShown(), 0, true, ref sErr) != 1) throw new Exception(sErr);
                LoadReportAndAttachments(TransIdShown());
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "RemoveReport", this.Name, "Transmittal");
                MsgBox(ex.Message);
            }
        }

        /// <summary>Opens the transmittal report.</summary>
        private void ViewReport()
        {
            int iFileId = -1;
            string sErr = string.Empty;
            try
            {
                if (IsFileAttached(TransIdShown(), ref iFileId, ref sErr) != 1)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_2183"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // A failure without any error text is not shown to the user.
                if (ViewAttachedFile(iFileId, ref sErr) != 1 && sErr.Length > 0) MsgBox(sErr);
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "ViewReport", this.Name, "Transmittal");
            }
        }

        /// <summary>Saves a copy of a stored file where the user chooses.</summary>
        private void CopyStoredFile(int iFileId, string sOriginalName)
        {
            string sErr = string.Empty;
            using (SaveFileDialog oDlg = new SaveFileDialog())
            {
                oDlg.Title = "Save a copy";
                // Only the file name part of the stored name is offered, so no folder from the
                // original name comes along.
                oDlg.FileName = Path.GetFileName(sOriginalName);
                // A cancelled dialog, or one with an empty name, does nothing.
                if (oDlg.ShowDialog() != DialogResult.OK || oDlg.FileName.Length == 0) return;
                string sPath = oDlg.FileName;
                // Copy_File takes the path by ref and copies the stored file by its id.
                if (new Utilities.DocumentTools(ref oTools).Copy_File(iFileId, ref sPath, ref sErr) == 1)
                    MessageBox.Show(MsgManager.GetMessage("M_1745"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                    MsgBox(sErr);
            }
        }

        /// <summary>Saves a copy of the transmittal report.</summary>
        private void CopyReport()
        {
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            try
            {
                // A failed lookup and an empty result get the same message as no report attached.
                if (GetAttachedFileName(TransIdShown(), ref oDs, ref sErr) != 1 || oDs.Tables.Count == 0 || oDs.Tables[0].Rows.Count == 0)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_2183"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // The first row's FILE_ID and ORIGINAL_F_NAME identify the report to copy.
                CopyStoredFile(oTools.ConvertToInt(oDs.Tables[0].Rows[0]["FILE_ID"].ToString()), oDs.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString());
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "CopyReport", this.Name, "Transmittal");
                MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Copies the report to the user's check-out folder and opens it there, so it can be
        /// verified and edited before it is checked in again.
        /// </summary>
        private void CheckOutVerification()
        {
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            try
            {
                if (GetAttachedFileName(TransIdShown(), ref oDs, ref sErr) != 1 || oDs.Tables.Count == 0 || oDs.Tables[0].Rows.Count == 0)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_2183"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // The copy goes to a folder of its own per transmittal. Example: transmittal 57
                // with report R.xlsx gives LocalUserAppDataPath\CheckOut\57\R.xlsx.
                string sFolder = Path.Combine(Path.Combine(oTools.LocalUserAppDataPath, "CheckOut"), TransIdShown().ToString());
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(sFolder);
                string sPath = Path.Combine(sFolder, Path.GetFileName(oDs.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString()));
                // Copy results below 1 are failures and throw their error text.
                if (new FileManager.FileManager(ref oTools).Copy(oTools.ConvertToInt(oDs.Tables[0].Rows[0]["FILE_ID"].ToString()), sPath, ref sErr, 1) < 1) throw new Exception(sErr);
                // The path is remembered so CheckedInReport can take the edited copy from the same
                // place.
                sSavedPath = sPath;
                // A failure to open the copy is shown as a message. The copy and sSavedPath stay.
                new FileManager.FileManager(ref oTools).View(sPath, ref sErr);
                if (sErr.Length > 0) MsgBox(sErr);
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "CheckOutVerification", this.Name, "Transmittal");
                MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Stores the verified report (the checked-out copy, or a file the user picks) as the new
        /// transmittal report.
        /// </summary>
        private void CheckedInReport()
        {
            string sErr = string.Empty;
            // The checked-out copy's path from CheckOutVerification is the first choice.
            string sPath = sSavedPath;
            int iFileId = 0;
            try
            {
                if (ManageReportMenu(ref sErr, ReportMenu.FromDisk) != 1)
                {
                    MsgBox(sErr);
                    return;
                }
                // If there is no saved path, or the file is gone, the user picks a file instead.
                // Cancelling that leaves everything as it was.
                if (sPath.Length == 0 || !File.Exists(sPath))
                {
                    sPath = string.Empty;
                    if (FileSelect(ref sPath, ref sErr) != 1 || sPath.Length == 0) return;
                }
                // The file is stored as a new transmittal-type file, and its new id comes back in
                // iFileId.
                if (new Utilities.DocumentTools(ref oTools).Add_File(ref iFileId, sPath, ref sErr, Shared.NucleusEnumerators.Document.DocumentType.Transmittal) < 1) throw new Exception(sErr);
                // The new file id replaces the report on the transmittal.
                if (UpdateFileID(TransIdShown(), iFileId, true, ref sErr) != 1) throw new Exception(sErr);
                // sSavedPath is cleared only after both steps succeed, so a failed check-in can be
                // retried with the same copy.
                sSavedPath = string.Empty;
                LoadReportAndAttachments(TransIdShown());
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "CheckedInReport", this.Name, "Transmittal");
                MsgBox(ex.Message);
            }
        }

        /// <summary>
        /// Editing a transmittal whose report is attached: the user is asked to detach the report.
        /// Returns 1 to go on (no report, or detached), 0 when the user keeps it, -1 on failure.
        /// </summary>
        private int DetachRptWhileEdit(ref string rsErr)
        {
            int iFileId = -1;
            try
            {
                // IsFileAttached returns 1 when a report is attached.
                int iRet = IsFileAttached(TransIdShown(), ref iFileId, ref rsErr);
                // A result other than 1 means no report attached. It is only treated as a failure
                // (-1) when it is -1 and comes with error text; otherwise editing goes on (1).
                if (iRet != 1) return iRet == -1 && rsErr.Length > 0 ? -1 : 1;
                // The dialog defaults to No, and declining returns 0 so the caller can stop the
                // edit.
                if (MessageBox.Show(oTools.GetMessage("The transmittal report will be detached to edit the transmittal. Continue?", 1900077, true), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                    return 0;
                // This detach passes false as the third argument, where RemoveReport passes true.
                if (UpdateFileID(TransIdShown(), 0, false, ref rsErr) != 1) return -1;
                LoadReportAndAttachments(TransIdShown());
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "DetachRptWhileEdit", this.Name, "Transmittal");
                return -1;
            }
        }

        /// <summary>Adds a file from disk (through frmAddAttachment) as an attachment of the transmittal. 1 / -1.</summary>
        private int AddAttachment()
        {
            string sErr = string.Empty;
            int iFileId = 0;
            try
            {
                if (TransIdShown() <= 0)
                {
                    MsgBox(oTools.GetMessage("Save the transmittal before adding attachments.", 1900078, true));
                    return -1;
                }
                // The dialog is given the transmittal id.
                frmAddAttachment oFrm = new frmAddAttachment(ref oTools, TransIdShown());
                // Only the first dragged item is handed to the dialog; further dragged files are
                // ignored here.
                if (sDragItems != null && sDragItems.Length > 0) oFrm.sDragFilePath = sDragItems[0];
                oFrm.ShowDialog();
                DataSet oDsAttach = oFrm.oDsFileAttach;
                // A dialog closed without a file is not an error and returns 1.
                if (oDsAttach == null || oDsAttach.Tables.Count == 0 || oDsAttach.Tables[0].Rows.Count == 0) return 1;
                // The transmittal id is stamped on the attachment row before the upload.
                oDsAttach.Tables[0].Rows[0]["TRANS_ID"] = TransIdShown();
                if (new cTrans(ref oTools).fileUpload(ref iFileId, oDsAttach, false, ref sErr, Shared.NucleusEnumerators.Document.DocumentType.TransmittalAttachment) != 1) throw new Exception(sErr);
                LoadReportAndAttachments(TransIdShown());
                return 1;
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "AddAttachment", this.Name, "Transmittal");
                MsgBox(ex.Message);
                return -1;
            }
        }

        /// <summary>Links documents (their current file) to the transmittal as attachments, skipping those already attached.</summary>
        private int AttachDocuments(DataTable oDtDocs, ref string rsErr)
        {
            // The attachment list last loaded decides which documents are already attached.
            DataTable oDtAttached = oDsTranAttach.Tables.Count > 0 ? oDsTranAttach.Tables[0] : null;
            foreach (DataRow oDr in oDtDocs.Rows)
            {
                int iDocId = oTools.ConvertToInt(oDr["IDOC_ID"].ToString());
                // Already-attached documents are recognised by IDOC_ID alone, whatever their
                // revision.
                if (oDtAttached != null && oDtAttached.Columns.Contains("IDOC_ID") && oDtAttached.Select("IDOC_ID = " + iDocId.ToString()).Length > 0) continue;
                // The INSERT copies the document's current FILE_ID and INT_REV_NO from DOC_INFO.
                // The first failed insert returns -1; rows inserted before it stay, and the lists
                // are not reloaded.
                if (oTools.ExecuteP("INSERT INTO TRANSMITTAL_ATTACHMENT (TRANS_ID, FILE_ID, DESCRIPTION, IDOC_ID, INT_REV_NO) SELECT @p0, FILE_ID, @p1, IDOC_ID, INT_REV_NO FROM DOC_INFO WHERE IDOC_ID = @p2",
                    ref rsErr, TransIdShown(), "Document " + oDr["DOC_NO"].ToString() + " attached by " + oTools.LoginName, iDocId) != 1) return -1;
            }
            // After a full run the lists are reloaded, so attachments added by the loop appear in
            // the list.
            LoadReportAndAttachments(TransIdShown());
            return 1;
        }

        /// <summary>Attaches existing documents picked in the document search.</summary>
        private void AddExistingDocAsAttachment()
        {
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            try
            {
                if (TransIdShown() <= 0)
                {
                    MsgBox(oTools.GetMessage("Save the transmittal before adding attachments.", 1900078, true));
                    return;
                }
                // The same order-based document search as AddDocToRelTrans is used. Every row it
                // returns is passed to AttachDocuments.
                new Document.DocumentTools(ref oTools).Get_Documents((Shared.Enumerators.Document.CorrespondenceDisplayMode)0, txtON.Text.Trim(), ref oDs, true, ref sErr);
                if (oTools.GetDataSetStatus(ref oDs, "") <= 0) return;
                // AttachDocuments reports its error in sErr, which is thrown and shown.
                if (AttachDocuments(oDs.Tables[0], ref sErr) != 1) throw new Exception(sErr);
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "AddExistingDocAsAttachment", this.Name, "Transmittal");
                MsgBox(ex.Message);
            }
        }

        /// <summary>Creates a new document (document entry window of the order) and attaches it. 1, or -1 with rsErr.</summary>
        private int AddNewDocAsAttachment(ref string rsErr)
        {
            DataSet oDs = new DataSet();
            try
            {
                if (TransIdShown() <= 0)
                {
                    rsErr = oTools.GetMessage("Save the transmittal before adding attachments.", 1900078, true);
                    return -1;
                }
                // DOC_OPERATION is cleared before the dialog, so only a success reported by this
                // dialog counts.
                oTools.DOC_OPERATION = "";
                Document.frmAddDocument oFrm = new Document.frmAddDocument(ref oTools);
                // The order is passed to the document window only when txtON.Tag holds a positive
                // id.
                if (txtON.Tag != null && oTools.ConvertToInt(txtON.Tag.ToString()) > 0)
                {
                    oFrm.OrderID = oTools.ConvertToInt(txtON.Tag.ToString());
                    oFrm.OrderNo = txtON.Text;
                }
                oFrm.HideSaveButton = true;
                oFrm.ShowDialog();
                // A cancelled or unsuccessful entry is not an error and returns 1.
                if (oTools.DOC_OPERATION != "SUCCESS") return 1;
                new Document.DocumentTools(ref oTools).Get_DocumentDetails(oFrm.DocumentID, ref oDs, ref rsErr);
                // A document that was created but cannot be read back returns -1 without error
                // text.
                if (oDs == null || oDs.Tables.Count == 0 || oDs.Tables[0].Rows.Count == 0) return -1;
                // The new document is attached through the same path as existing ones.
                return AttachDocuments(oDs.Tables[0], ref rsErr);
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "AddNewDocAsAttachment", this.Name, "Transmittal");
                return -1;
            }
        }

        /// <summary>Saves a copy of the attachment selected.</summary>
        private void CopyAttachment()
        {
            try
            {
                int iFileId = SelectedAttachmentFileId();
                if (iFileId <= 0)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_2183"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // The selected node's stored file name becomes the suggested name in the save
                // dialog.
                CopyStoredFile(iFileId, xtlAttachment.Selection[0]["ORIGINAL_F_NAME"].ToString());
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "CopyAttachment", this.Name, "Transmittal");
            }
        }

        /// <summary>Removes the attachment selected; a file added from disk (no document) is removed from the vault too.</summary>
        private void RemoveAttachment()
        {
            string sErr = string.Empty;
            try
            {
                int iFileId = SelectedAttachmentFileId();
                if (iFileId <= 0)
                {
                    // No selection shows an information message and nothing is removed.
                    MessageBox.Show(MsgManager.GetMessage("M_2115"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // The dialog defaults to No.
                if (MessageBox.Show(oTools.GetMessage("Remove the selected attachment?", 1900079, true), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
                // An empty IDOC_ID means the file was added from disk and not linked from a
                // document. This is read before the reload below changes the selection.
                bool bFromDisk = xtlAttachment.Selection[0]["IDOC_ID"].ToString().Length == 0;
                // The attachment row is removed before the vault file. Files of linked documents
                // stay in the vault.
                if (oTools.ExecuteP("DELETE FROM TRANSMITTAL_ATTACHMENT WHERE TRANS_ID = @p0 AND FILE_ID = @p1", ref sErr, TransIdShown(), iFileId) != 1) throw new Exception(sErr);
                // Only a result of -1 from Remove_File is treated as a failure.
                if (bFromDisk && new Utilities.DocumentTools(ref oTools).Remove_File(iFileId, ref sErr) == -1) throw new Exception(sErr);
                LoadReportAndAttachments(TransIdShown());
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "RemoveAttachment", this.Name, "Transmittal");
                MsgBox(ex.Message);
            }
        }

        #endregion
        #region Report from template

        /// <summary>Rows of the report's detail section: the distinct rows prepared for it (TS_Table8) or the documents.</summary>
        private DataTable ReportDetailTable(DataSet ds)
        {
            // A table named TS_Table8 takes priority; otherwise the third table holds the detail
            // rows.
            return ds.Tables.Contains("TS_Table8") ? ds.Tables["TS_Table8"] : ds.Tables[2];
        }

        /// <summary>
        /// Value of a template field: for a detail row from the row itself or from a custom value
        /// table keyed by IDOC_ID; for the header from the transmittal row (ds.Tables[1]) or from a
        /// one-row custom value table.
        /// </summary>
        private string ReportFieldValue(DataSet ds, string sField, DataRow drDetail)
        {
            // A mapping without a field name writes an empty value.
            if (sField.Length == 0) return string.Empty;
            if (drDetail != null)
            {
                // A column of the detail row itself wins over any other table.
                if (drDetail.Table.Columns.Contains(sField)) return FormatReportValue(drDetail[sField]);
                if (!drDetail.Table.Columns.Contains("IDOC_ID")) return string.Empty;
                // Tables from index 7 on are searched in order for one with both the field and
                // IDOC_ID. The first row matching the detail row's IDOC_ID gives the value.
                // Example: CLIENT_NAME missing from the detail row but present in table 8 next to
                // IDOC_ID gives table 8's value for that document.
                for (int i = 7; i < ds.Tables.Count; i++)
                {
                    DataTable oDt = ds.Tables[i];
                    // The detail table itself can sit at index 7 or later and is skipped.
                    if (oDt == drDetail.Table || !oDt.Columns.Contains(sField) || !oDt.Columns.Contains("IDOC_ID")) continue;
                    // A detail row without any match in these tables yields an empty value.
                    DataRow[] oDrs = oDt.Select("IDOC_ID = " + oTools.ConvertToInt(drDetail["IDOC_ID"].ToString()).ToString());
                    if (oDrs.Length > 0) return FormatReportValue(oDrs[0][sField]);
                }
                return string.Empty;
            }
            // A header field comes from the first row of the transmittal table when that table has
            // the column and at least one row.
            if (ds.Tables[1].Columns.Contains(sField) && ds.Tables[1].Rows.Count > 0) return FormatReportValue(ds.Tables[1].Rows[0][sField]);
            // Failing that, only tables without IDOC_ID serve header values, and the first row of
            // the first matching table is used.
            for (int i = 7; i < ds.Tables.Count; i++)
                if (ds.Tables[i].Columns.Contains(sField) && !ds.Tables[i].Columns.Contains("IDOC_ID") && ds.Tables[i].Rows.Count > 0)
                    return FormatReportValue(ds.Tables[i].Rows[0][sField]);
            return string.Empty;
        }

        private string FormatReportValue(object oValue)
        {
            // Dates use the application's local date-time format. Any other value, DBNull
            // included, is turned into text with ToString.
            if (oValue is DateTime) return ((DateTime)oValue).ToString(oTools.sLocalDateTimeFormat);
            return oValue == null ? string.Empty : oValue.ToString();
        }

        /// <summary>
        /// Copies the template (TEMPLATE_FILE_ID of the mapping) out of the vault and returns the
        /// path of the report to write, named after the transmittal number.
        /// </summary>
        private string PrepareReportFiles(DataSet ds, ref string sTemplateCopy)
        {
            string sErr = string.Empty;
            string sFolder = Path.Combine(oTools.LocalUserAppDataPath, "TransmittalReports");
            Directory.CreateDirectory(sFolder);
            // The report keeps the template's file extension, taken from VAULT_PATH of the first
            // mapping row, so the mapping table must have at least one row.
            string sExt = Path.GetExtension(ds.Tables[0].Rows[0]["VAULT_PATH"].ToString());
            string sName = ds.Tables[1].Rows.Count > 0 ? ds.Tables[1].Rows[0]["TRANS_REF_NO"].ToString() : TransIdShown().ToString();
            // Characters not allowed in file names become underscores. Example: TRANS_REF_NO
            // TR/001 with an .xlsx template gives Template_TR_001.xlsx and TR_001.xlsx.
            foreach (char c in Path.GetInvalidFileNameChars()) sName = sName.Replace(c, '_');
            sTemplateCopy = Path.Combine(sFolder, "Template_" + sName + sExt);
            // Copy results below 1 throw the error text, which the calling mapping method logs and
            // returns.
            if (new FileManager.FileManager(ref oTools).Copy(oTools.ConvertToInt(ds.Tables[0].Rows[0]["TEMPLATE_FILE_ID"].ToString()), sTemplateCopy, ref sErr, 1) < 1)
                throw new Exception(sErr);
            return Path.Combine(sFolder, sName + sExt);
        }

        /// <summary>Opens the report written; a failure to open it does not undo the report.</summary>
        private void ShowReportFile(string sPath)
        {
            string sErr = string.Empty;
            new FileManager.FileManager(ref oTools).View(sPath, ref sErr);
            // A viewing error is only logged, so the report stays and the caller still returns 1.
            if (sErr.Length > 0) oTools.ErrorLog(sErr, sErr, "ShowReportFile", this.Name, "Transmittal");
        }

        /// <summary>Splits a cell address such as "B12" into its column letters and row number.</summary>
        private static void SplitCellAddress(string sAddress, out string sColumn, out int iRow)
        {
            int i = 0;
            // Dollar signs of absolute addresses are dropped, so $B$12 splits like B12.
            sAddress = sAddress.Trim().Replace("$", "");
            while (i < sAddress.Length && char.IsLetter(sAddress[i])) i++;
            sColumn = sAddress.Substring(0, i);
            // Leading letters form the column and the rest is parsed as the row. Example: "B12"
            // gives B and 12. "B" alone fails TryParse and leaves the row at 0.
            int.TryParse(sAddress.Substring(i), out iRow);
        }

        private bool ReportInsertsRows(DataSet ds)
        {
            // The seventh table's first row must hold INSERT_NEW_ROW = 1. A missing table or an
            // empty table means no rows are inserted.
            return ds.Tables.Count > 6 && ds.Tables[6].Rows.Count > 0 && oTools.ConvertToInt(ds.Tables[6].Rows[0]["INSERT_NEW_ROW"].ToString()) == 1;
        }

        /// <summary>
        /// Fills the Excel template: header fields into their cells, one line per document from
        /// the detail fields' cells downwards (rows inserted first when the template asks for it).
        /// Writes the report, returns its path in rsFilePath; 1 / -1 with rsErr.
        /// </summary>
        private int MappingToExcelFileSSG(DataSet ds, int iShowFile, ref string rsFilePath, ref string rsErr)
        {
            IWorkbook oBook = null;
            string sTemplate = string.Empty;
            try
            {
                // rsFilePath is set before anything else, so a caller sees the intended path even
                // when a later step fails.
                rsFilePath = PrepareReportFiles(ds, ref sTemplate);
                oBook = Factory.GetWorkbook(sTemplate);
                DataTable oDtDetail = ReportDetailTable(ds);
                List<string> lstInserted = new List<string>();
                // header cells first: the detail rows inserted later move them down with their labels
                foreach (DataRow drMap in ds.Tables[0].Rows.Cast<DataRow>().OrderBy(r => oTools.ConvertToInt(r["DETAIL_SECTION"].ToString()) == 1 ? 1 : 0))
                {
                    string sTarget = drMap["TARGET_LOCATION"].ToString().Trim();
                    if (sTarget.Length == 0) continue;
                    string sSheet = drMap["SHEET_NAME_XL"].ToString().Trim();
                    // A mapping row without a sheet name writes to the first worksheet.
                    IWorksheet oSheet = sSheet.Length > 0 ? oBook.Worksheets[sSheet] : oBook.Worksheets[0];
                    if (oSheet == null) throw new Exception("The template has no sheet '" + sSheet + "'.");
                    string sField = drMap["FIELD_NAME"].ToString().Trim();
                    // Header mappings (DETAIL_SECTION not 1) write one value into their target
                    // cell and go on to the next mapping.
                    if (oTools.ConvertToInt(drMap["DETAIL_SECTION"].ToString()) != 1)
                    {
                        oSheet.Cells[sTarget].Value = ReportFieldValue(ds, sField, null);
                        continue;
                    }
                    string sColumn;
                    int iRow;
                    SplitCellAddress(sTarget, out sColumn, out iRow);
                    // Rows are inserted once per sheet and start row. Other detail fields on the
                    // same row reuse the space already made.
                    if (ReportInsertsRows(ds) && !lstInserted.Contains(sSheet + "|" + iRow.ToString()))
                    {
                        lstInserted.Add(sSheet + "|" + iRow.ToString());
                        // One line is already present, so n documents need n - 1 inserted rows,
                        // each entered below the start row. Example: a detail field at B10 with 4
                        // documents inserts 3 rows and then fills B10 to B13.
                        for (int i = 1; i < oDtDetail.Rows.Count; i++) oSheet.Cells["A" + (iRow + 1).ToString()].EntireRow.Insert();
                    }
                    // Without row insertion, the values still run downwards and overwrite whatever
                    // the template has below the start row.
                    for (int i = 0; i < oDtDetail.Rows.Count; i++)
                        oSheet.Cells[sColumn + (iRow + i).ToString()].Value = ReportFieldValue(ds, sField, oDtDetail.Rows[i]);
                }
                // The report is always saved in the Open XML workbook format.
                oBook.SaveAs(rsFilePath, FileFormat.OpenXMLWorkbook);
                oBook.Close();
                // Setting oBook to null after Close keeps finally from closing it a second time.
                oBook = null;
                if (iShowFile == 1) ShowReportFile(rsFilePath);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "MappingToExcelFileSSG", this.Name, "Transmittal");
                return -1;
            }
            finally
            {
                // Runs after a failure, so the workbook opened from the template copy is closed on
                // that path too.
                if (oBook != null) oBook.Close();
            }
        }

        /// <summary>The same report as MappingToExcelFileSSG, written through Excel itself (automation).</summary>
        private int MappingToExcelFile(DataSet ds, int iShowFile, ref string rsFilePath, ref string rsErr)
        {
            string sTemplate = string.Empty;
            // The Excel link is kept in the form field oExcel for the duration of this call.
            oExcel = new WrenchExcelLink();
            try
            {
                rsFilePath = PrepareReportFiles(ds, ref sTemplate);
                // Excel runs invisibly. Each link call that does not return Success returns -1
                // with the link's error in rsErr.
                if (oExcel.StartExcel(WrenchExcelLink.ShowMode.Invisible, ref rsErr) != WrenchExcelLink.ReturnCodes.Success) return -1;
                if (oExcel.OpenWorkbook(sTemplate, ref rsErr) != WrenchExcelLink.ReturnCodes.Success) return -1;
                DataTable oDtDetail = ReportDetailTable(ds);
                List<string> lstInserted = new List<string>();
                // header cells first: the detail rows inserted later move them down with their labels
                foreach (DataRow drMap in ds.Tables[0].Rows.Cast<DataRow>().OrderBy(r => oTools.ConvertToInt(r["DETAIL_SECTION"].ToString()) == 1 ? 1 : 0))
                {
                    string sTarget = drMap["TARGET_LOCATION"].ToString().Trim();
                    if (sTarget.Length == 0) continue;
                    string sSheet = drMap["SHEET_NAME_XL"].ToString().Trim();
                    // Without a sheet name the first sheet (index 1) is activated. Each mapping
                    // row activates its sheet before writing.
                    WrenchExcelLink.ReturnCodes eRet = sSheet.Length > 0 ? oExcel.SetActiveSheet(sSheet, ref rsErr) : oExcel.SetActiveSheet(1, ref rsErr);
                    if (eRet != WrenchExcelLink.ReturnCodes.Success) return -1;
                    string sField = drMap["FIELD_NAME"].ToString().Trim();
                    if (oTools.ConvertToInt(drMap["DETAIL_SECTION"].ToString()) != 1)
                    {
                        if (oExcel.SetRangeValue(sTarget, ReportFieldValue(ds, sField, null), ref rsErr) != WrenchExcelLink.ReturnCodes.Success) return -1;
                        continue;
                    }
                    string sColumn;
                    int iRow;
                    SplitCellAddress(sTarget, out sColumn, out iRow);
                    if (ReportInsertsRows(ds) && !lstInserted.Contains(sSheet + "|" + iRow.ToString()))
                    {
                        lstInserted.Add(sSheet + "|" + iRow.ToString());
                        // Here the copies are inserted at the start row itself, n - 1 times for n
                        // documents, once per sheet and row as in the SpreadsheetGear version.
                        for (int i = 1; i < oDtDetail.Rows.Count; i++)
                            if (oExcel.InsertCopiedCells(true, "A" + iRow.ToString(), ref rsErr) != WrenchExcelLink.ReturnCodes.Success) return -1;
                    }
                    for (int i = 0; i < oDtDetail.Rows.Count; i++)
                        if (oExcel.SetRangeValue(sColumn + (iRow + i).ToString(), ReportFieldValue(ds, sField, oDtDetail.Rows[i]), ref rsErr) != WrenchExcelLink.ReturnCodes.Success) return -1;
                }
                // The workbook is saved under the report path, and Excel is quit in finally.
                if (oExcel.SaveWorkbook(rsFilePath, ref rsErr) != WrenchExcelLink.ReturnCodes.Success) return -1;
                if (iShowFile == 1) ShowReportFile(rsFilePath);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "MappingToExcelFile", this.Name, "Transmittal");
                return -1;
            }
            finally
            {
                // Excel is quit whether the report succeeded, failed or threw, and errors from
                // quitting are ignored.
                string sQuitErr = string.Empty;
                oExcel.QuitApplication(ref sQuitErr);
                oExcel = null;
            }
        }

        /// <summary>Writes a value after the start of a bookmark (named sName) inside oScope.</summary>
        private static void SetBookmarkText(DocumentFormat.OpenXml.OpenXmlElement oScope, string sName, string sValue)
        {
            // Only the first bookmark with the given name is used; later ones of the same name
            // stay empty.
            foreach (W.BookmarkStart oStart in oScope.Descendants<W.BookmarkStart>())
            {
                if (oStart.Name != sName) continue;
                // The value goes into a new run right after the bookmark start. Preserve keeps
                // leading and trailing spaces of the value.
                oStart.InsertAfterSelf(new W.Run(new W.Text(sValue) { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve }));
                return;
            }
        }

        /// <summary>
        /// Fills the Word template: header fields at their bookmarks; the detail fields'
        /// bookmarks sit in one table row, which is repeated for every document.
        /// </summary>
        private int MappingToWordFiles(DataSet ds, int iShowFile, ref string rsFilePath, ref string rsErr)
        {
            string sTemplate = string.Empty;
            try
            {
                rsFilePath = PrepareReportFiles(ds, ref sTemplate);
                // The template copy is copied over the report path (overwriting), and the report
                // file is then edited in place.
                File.Copy(sTemplate, rsFilePath, true);
                DataTable oDtDetail = ReportDetailTable(ds);
                using (WordprocessingDocument oDoc = WordprocessingDocument.Open(rsFilePath, true))
                {
                    W.Body oBody = oDoc.MainDocumentPart.Document.Body;
                    List<DataRow> lstDetailMaps = new List<DataRow>();
                    foreach (DataRow drMap in ds.Tables[0].Rows)
                    {
                        // BOOKMARK_DOC names the bookmark. When it is blank, TARGET_LOCATION is
                        // used as the bookmark name.
                        string sBookmark = drMap["BOOKMARK_DOC"].ToString().Trim().Length > 0 ? drMap["BOOKMARK_DOC"].ToString().Trim() : drMap["TARGET_LOCATION"].ToString().Trim();
                        if (sBookmark.Length == 0) continue;
                        // Detail mappings are only collected here. Header values are written at
                        // once.
                        if (oTools.ConvertToInt(drMap["DETAIL_SECTION"].ToString()) == 1) lstDetailMaps.Add(drMap);
                        else SetBookmarkText(oBody, sBookmark, ReportFieldValue(ds, drMap["FIELD_NAME"].ToString().Trim(), null));
                    }
                    // The repeated row is the table row holding the first detail bookmark found,
                    // taken in mapping order.
                    W.TableRow oTemplateRow = null;
                    foreach (DataRow drMap in lstDetailMaps)
                    {
                        string sBookmark = drMap["BOOKMARK_DOC"].ToString().Trim().Length > 0 ? drMap["BOOKMARK_DOC"].ToString().Trim() : drMap["TARGET_LOCATION"].ToString().Trim();
                        foreach (W.BookmarkStart oStart in oBody.Descendants<W.BookmarkStart>())
                            if (oStart.Name == sBookmark) { oTemplateRow = oStart.Ancestors<W.TableRow>().FirstOrDefault(); break; }
                        if (oTemplateRow != null) break;
                    }
                    if (oTemplateRow != null && oDtDetail.Rows.Count > 0)
                    {
                        // The empty copy is taken before row 0 is filled, so every repeated row
                        // starts from the unfilled template.
                        W.TableRow oEmptyRow = (W.TableRow)oTemplateRow.CloneNode(true);
                        W.TableRow oLast = oTemplateRow;
                        for (int i = 0; i < oDtDetail.Rows.Count; i++)
                        {
                            // Document 0 fills the template row itself. Each later one gets a
                            // fresh clone inserted after the last row, which keeps the document
                            // order.
                            W.TableRow oRow = i == 0 ? oTemplateRow : (W.TableRow)oEmptyRow.CloneNode(true);
                            if (i > 0) { oLast.InsertAfterSelf(oRow); oLast = oRow; }
                            foreach (DataRow drMap in lstDetailMaps)
                            {
                                string sBookmark = drMap["BOOKMARK_DOC"].ToString().Trim().Length > 0 ? drMap["BOOKMARK_DOC"].ToString().Trim() : drMap["TARGET_LOCATION"].ToString().Trim();
                                // Values are written through the clone's own bookmarks, which are
                                // removed afterwards. Detail bookmarks outside the repeated row
                                // are not filled.
                                SetBookmarkText(oRow, sBookmark, ReportFieldValue(ds, drMap["FIELD_NAME"].ToString().Trim(), oDtDetail.Rows[i]));
                            }
                            // a repeated row keeps no copy of the template row's bookmarks: their names must stay unique
                            if (i > 0) foreach (DocumentFormat.OpenXml.OpenXmlElement oMark in oRow.Descendants<W.BookmarkStart>().Cast<DocumentFormat.OpenXml.OpenXmlElement>().Concat(oRow.Descendants<W.BookmarkEnd>()).ToList()) oMark.Remove();
                        }
                    }
                    // Without detail rows, or without a repeated row, the template row is left as
                    // it was, with its bookmarks and no values.
                    oDoc.MainDocumentPart.Document.Save();
                }
                if (iShowFile == 1) ShowReportFile(rsFilePath);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "MappingToWordFiles", this.Name, "Transmittal");
                return -1;
            }
        }

        #endregion
        #region Release helpers

        /// <summary>
        /// On release of a workflow document: the document's current transmittal becomes this one
        /// and its approval status the internal status code given on the transmittal (the earlier
        /// ones are kept as previous). Nothing is changed when the user chose not to release
        /// documents being edited. 1 / -1 with rsErr.
        /// </summary>
        private int ExternalStatusUpdate(int iDocId, bool bReleaseAfterEditingDoc, ref string rsErr)
        {
            try
            {
                // When the user chose not to release documents being edited, nothing is changed
                // and the call still succeeds.
                if (!bReleaseAfterEditingDoc) return 1;
                // In an UPDATE, SQL Server evaluates every right-hand side with the values from
                // before the update, so PREV_TRANS_ID and PREV_APP_STAT_CODE get the old values.
                // ISNULL keeps the current APP_STAT_CODE when this transmittal has no row for the
                // document.
                return oTools.ExecuteP("UPDATE DOC_INFO SET PREV_TRANS_ID = CUR_TRANS_ID, CUR_TRANS_ID = @p0, PREV_APP_STAT_CODE = APP_STAT_CODE,"
                    + " APP_STAT_CODE = ISNULL((SELECT MAX(INT_APPR_STATUS_CODE) FROM TRANS_DOC_DET WHERE TRANS_ID = @p1 AND IDOC_ID = @p2), APP_STAT_CODE) WHERE IDOC_ID = @p3",
                    ref rsErr, TransIdShown(), TransIdShown(), iDocId, iDocId) == 1 ? 1 : -1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "ExternalStatusUpdate", this.Name, "Transmittal");
                return -1;
            }
        }

        /// <summary>Keeps on the transmittal the report template of its type (the order's own one first) at release.</summary>
        private void Update_Template(int iTransId, int iCategory)
        {
            string sErr = string.Empty;
            try
            {
                // The order's own report template wins when it is positive; otherwise the type's
                // template is used. The update applies only when the transmittal is of the
                // category given.
                if (oTools.ExecuteP("UPDATE TRANSMITTAL_MST SET TEMPLATE_ID = (SELECT CASE WHEN ISNULL(OTT.REPORT_TEMPLATE_ID,0) > 0 THEN OTT.REPORT_TEMPLATE_ID ELSE TTM.TEMPLATE_ID END"
                    + " FROM TRANSMITTAL_MST TM LEFT JOIN TRANSMITTAL_TYPE_MSTR TTM ON TTM.TRANS_CODE = TM.TRANS_TYPE_CODE"
                    + " LEFT JOIN ORDER_TRANSMITTAL_TYPES OTT ON OTT.TRANS_TYPE_CODE = TM.TRANS_TYPE_CODE AND OTT.ORDER_ID = TM.PROJECT_ID WHERE TM.TRANS_ID = @p0)"
                    + " WHERE TRANS_ID = @p1 AND TRANS_CATEGORY = @p2", ref sErr, iTransId, iTransId, iCategory) != 1) throw new Exception(sErr);
            }
            catch (Exception ex)
            {
                // A failure is logged only, so the release goes on without an updated template.
                oTools.ErrorLog(ex.ToString(), ex.Message, "Update_Template", this.Name, "Transmittal");
            }
        }

        /// <summary>
        /// Release with auto-print and no report attached: the report is generated from the
        /// template and attached. Returns 2 when the type wants the report as PDF (the request is
        /// raised afterwards; oDsOutput describes the file), 1 when attached as is, -1 on failure.
        /// </summary>
        private int AttachExportedTemplateMapping(int iNextFileId, ref DataSet oDsOutput, int iOutputAvailable, ref string rsOutputPath, ref string rsErr)
        {
            int iFileId = -1;
            try
            {
                // The report is generated with showing turned off (0).
                if (TransmittalTemplateMapping(TransIdShown(), 0, ref rsOutputPath, ref rsErr) != 1) return -1;
                // Only when the caller says output is expected must the file really exist on disk.
                if (iOutputAvailable == 1 && !File.Exists(rsOutputPath))
                {
                    rsErr = oTools.GetMessage("The transmittal report could not be generated.", 1900080, true);
                    return -1;
                }
                // The result is ignored: iFileId stays -1 when no report is attached.
                IsFileAttached(TransIdShown(), ref iFileId, ref rsErr);
                DataTable oDt = new DataTable("REPORT");
                oDt.Columns.Add("TRANS_ID", typeof(int));
                oDt.Columns.Add("FILE_ID", typeof(int));
                oDt.Columns.Add("DOC_FILE_PATH", typeof(string));
                oDt.Columns.Add("IS_MAIN", typeof(int));
                oDt.Columns.Add("ERROR_FLAG", typeof(int));
                oDt.Columns.Add("ERROR_DESC", typeof(string));
                // An attached report gives its own file id; otherwise iNextFileId is used. The row
                // is marked as the main file and error-free.
                oDt.Rows.Add(TransIdShown(), iFileId > 0 ? iFileId : iNextFileId, rsOutputPath, 1, 0, string.Empty);
                oDsOutput = new DataSet();
                oDsOutput.Tables.Add(oDt);
                LoadReportAndAttachments(TransIdShown());
                int iNumTemplate = iNumberingTemplateId;
                string sOrderId = txtON.Tag == null ? string.Empty : txtON.Tag.ToString();
                // CheckConvertRptToPdf decides, from the type, order and numbering template,
                // whether the report is wanted as PDF.
                return new cTrans(ref oTools).CheckConvertRptToPdf(txtTT.Text.Trim(), sOrderId, iNumTemplate, ref rsErr) == 1 ? 2 : 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "AttachExportedTemplateMapping", this.Name, "Transmittal");
                return -1;
            }
        }

        /// <summary>
        /// Raises the PDF conversion request of the generated report. Returns 2 once handled
        /// (a failed request is marked in ERROR_FLAG / ERROR_DESC of oDsReport), -2 when no PDF
        /// conversion is configured, -1 on failure.
        /// </summary>
        private int RaiseTrnasmittalPdfReportRequest(string sOutputPath, ref DataSet oDsReport, int iType, ref string rsErr)
        {
            DataSet oDsOut = new DataSet();
            string sErr = string.Empty;
            try
            {
                Utilities.DocumentTools oDocTools = new Utilities.DocumentTools(ref oTools);
                // With no PDF conversion instance configured, -2 tells the caller to skip the PDF
                // step.
                if (oDocTools.CheckPDFConversionInstance(Shared.Enumerators.PDFGenerationInstances.ALL, ref rsErr) <= 0) return -2;
                DataTable oDt = oDsReport.Tables[0];
                // Missing columns are added; OUTPUT_PDF_PATH is text and the others are int.
                foreach (string sCol in new string[] { "QUEUE_ID", "OUTPUT_PDF_PATH", "STATUS" })
                    if (!oDt.Columns.Contains(sCol)) oDt.Columns.Add(sCol, sCol == "OUTPUT_PDF_PATH" ? typeof(string) : typeof(int));
                // The report path is written into the first row before the request is raised.
                oDt.Rows[0]["DOC_FILE_PATH"] = sOutputPath;
                // A failed request is recorded in the row instead of returned, so the caller still
                // gets 2 and must check ERROR_FLAG.
                if (oDocTools.RaisePDFRequest(ref oDsReport, ref oDsOut, iType, TransIdShown(), ref sErr) != 1)
                {
                    oDsReport.Tables[0].Rows[0]["ERROR_FLAG"] = 1;
                    oDsReport.Tables[0].Rows[0]["ERROR_DESC"] = sErr;
                }
                // AcceptChanges leaves the edited report row Unchanged.
                oDsReport.AcceptChanges();
                return 2;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "RaiseTrnasmittalPdfReportRequest", this.Name, "Transmittal");
                return -1;
            }
        }

        /// <summary>
        /// State of the PDF conversions of the transmittal: oDsQue gets its document requests
        /// (Tables[0]) and report requests (Tables[1]); iPDFError 0 while one is pending, 1 when a
        /// document failed, 6 when the report failed, -1 when all are done; iStatusID the
        /// transmittal's status. Returns 1 when checked.
        /// </summary>
        private int CheckPDFConversionCompleted(ref int iPDFError, ref int iStatusID, ref DataSet oDsQue, ref string rsRemarks)
        {
            string sErr = string.Empty;
            try
            {
                int iTransId = TransIdShown();
                // Without a saved transmittal, 0 is returned and none of the out values is
                // touched.
                if (iTransId <= 0) return 0;
                GetTransmittalStatus(iTransId, ref iStatusID);
                // OBJECT_ASSO_TYPE '0' marks the document requests; any other value marks the
                // report requests.
                const string sBase = "SELECT QUEUE_ID, PS_FILE_PATH, OUTPUT_PDF_PATH, STATUS, ERROR_MESSAGE, GENERIC_ERROR FROM PDF_CONVERSION_REQUEST WHERE OBJECT_TYPE = 13 AND OBJECT_ID = @p0 AND OBJECT_ASSO_TYPE ";
                DataSet oDsDocs = null, oDsReport = null;
                // If either query fails, -1 is returned and oDsQue is left unchanged.
                if (oTools.GetDataP(sBase + "= '0'", ref oDsDocs, ref sErr, iTransId) != 1 || oTools.GetDataP(sBase + "<> '0'", ref oDsReport, ref sErr, iTransId) != 1) return -1;
                oDsQue = new DataSet();
                oDsQue.Tables.Add(oDsDocs.Tables[0].Copy());
                DataTable oDtReport = oDsReport.Tables[0].Copy();
                // The report table is renamed so its name cannot clash with the document table's
                // name in the new DataSet.
                oDtReport.TableName = "Table1";
                oDsQue.Tables.Add(oDtReport);
                string sFailed = "STATUS = " + ((int)Shared.Tools.PdfConversion.ProcessFailed).ToString();
                iPDFError = -1;
                // A pending request (STATUS 0) in either table wins over any failure. After that,
                // document failures are checked before report failures.
                if (oDsQue.Tables[0].Select("STATUS = 0").Length > 0 || oDsQue.Tables[1].Select("STATUS = 0").Length > 0) iPDFError = 0;
                else if (oDsQue.Tables[0].Select(sFailed).Length > 0) iPDFError = 1;
                else if (oDsQue.Tables[1].Select(sFailed).Length > 0) iPDFError = 6;
                if (iPDFError == 1 || iPDFError == 6)
                    rsRemarks = oDsQue.Tables[iPDFError == 1 ? 0 : 1].Select(sFailed)[0]["ERROR_MESSAGE"].ToString();
                return 1;
            }
            catch (Exception ex)
            {
                rsRemarks = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "CheckPDFConversionCompleted", this.Name, "Transmittal");
                return -1;
            }
        }

        #endregion
    }
}
