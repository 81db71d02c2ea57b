/*
 * Registers vault files in FILE_INDEX, queues PDF conversions of stored files, writes approval
 * codes to DOC_INFO and reads a project's revision series. Each does this through GateDb calls,
 * and an Exec result other than 1 counts as failure. The update flow keeps state:
 * GetSchemaUpdateDocument stores the schema it returns in oDsUpdate, and UpdateDocument on the
 * same instance reads that DataSet back. The caller must therefore fill that DataSet between the
 * two calls and make them in that order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Tools = Shared.Tools;
using RC = Shared.NucleusEnumerators.ReturnCode_Nucleus;
using NDoc = Shared.NucleusEnumerators.Document;

namespace Nucleus_GateWay
{
    /// <summary>Document gateway: stored files (FILE_INDEX), document updates, revision series and PDF requests.</summary>
    public class cDocument
    {
        private Tools oTools;
        /// <summary>
        /// Set only by GetSchemaUpdateDocument and read by UpdateDocument; it is null on a fresh
        /// instance, so an update before the schema call fails.
        /// </summary>
        private DataSet oDsUpdate;

        public cDocument(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Registers a file put into the vault (sVaultPath from cFileManager.UploadFile) in FILE_INDEX under a new
        /// FILE_ID (riFileId). A size of 0 or less is measured from the stored file.
        /// </summary>
        public RC ManageFile(ref int riFileId, string sFileName, string sVaultPath, string sOriginalPath, int iBytes, ref string rsErr, string sExtension, NDoc.DocumentType eDocType, int iMasterFile)
        {
            try
            {
                // Path.Combine returns sVaultPath unchanged when it is already rooted, so a
                // relative vault path and a full path both end up stored as a full path in
                // VAULT_PATH.
                string sFull = Path.Combine(GateDb.Vault, sVaultPath);
                // A positive caller byte count wins; otherwise the stored file is measured, e.g.
                // iBytes 0 with a 2048-byte file gives 2048, and a missing file gives 0.
                long lSize = iBytes > 0 ? iBytes : (File.Exists(sFull) ? new FileInfo(sFull).Length : 0);
                int iFileId = GateDb.NextId(oTools, "NEXT_FILE_ID", "CONFIG_DOC", ref rsErr);
                // An explicit extension takes precedence over the file name's; the dot is then
                // dropped and the text upper-cased, so "plan.dwg" gives FILE_TYPE "DWG".
                string sExt = string.IsNullOrEmpty(sExtension) ? Path.GetExtension(sFileName) : sExtension;
                GateDb.Stmt sSql = GateDb.Q("INSERT INTO FILE_INDEX (FILE_ID, ORIGINAL_F_NAME, VAULT_PATH, FILE_SIZE, FILE_TYPE, DOC_TYPE, CREATED_BY, CREATED_ON) VALUES ({0},{1},{2},{3},{4},{5},{6},{7})",
                    iFileId, sFileName, sFull, lSize, sExt.TrimStart('.').ToUpper(), (int)eDocType, oTools.LoginName, DateTime.Now);
                if (GateDb.Exec(oTools, new List<GateDb.Stmt> { sSql }, ref rsErr) != 1) return RC.Failure;
                // riFileId is written only after the insert succeeds; on any failure the caller's
                // value is left as it was.
                riFileId = iFileId;
                return RC.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "ManageFile", "cDocument", "Transmittal");
                return RC.Failure;
            }
        }

        /// <summary>INPUT_MAIN (PROCESS_ID, IDOC_ID, APR_REQ_CODE) of a document update.</summary>
        public RC GetSchemaUpdateDocument(out DataSet roDs, out string rsErr)
        {
            rsErr = string.Empty;
            roDs = oDsUpdate = GateDb.Schema(GateDb.T("INPUT_MAIN", "PROCESS_ID#,IDOC_ID#,APR_REQ_CODE"));
            return RC.Success;
        }

        /// <summary>Writes the filled update schema handed out by GetSchemaUpdateDocument: its set APR_REQ_CODE goes to DOC_INFO.</summary>
        public RC UpdateDocument(out DataSet roDs, out string rsErr, bool bNotify)
        {
            rsErr = string.Empty;
            roDs = oDsUpdate;
            if (roDs == null) { rsErr = "No document update schema."; return RC.Failure; }
            List<GateDb.Stmt> lsSql = new List<GateDb.Stmt>();
            // Rows whose APR_REQ_CODE is DBNull add no statement and leave DOC_INFO untouched;
            // each other row updates the document named by its IDOC_ID.
            foreach (DataRow r in GateDb.Rows(roDs, "INPUT_MAIN"))
                if (r["APR_REQ_CODE"] != DBNull.Value)
                    lsSql.Add(GateDb.Q("UPDATE DOC_INFO SET APR_REQ_CODE = {0} WHERE IDOC_ID = {1}", r["APR_REQ_CODE"].ToString(), GateDb.I(r["IDOC_ID"])));
            return GateDb.Exec(oTools, lsSql, ref rsErr) == 1 ? RC.Success : RC.Failure;
        }

        /// <summary>Queues a PDF conversion of a document's file (PDF_CONVERSION_REQUEST, STATUS 0 = waiting).</summary>
        public RC CreatePDFRequest(int iFileId, int iDocId, int iAssoType, int iObjectType, int iPriority, ref string rsErr)
        {
            try
            {
                string sPath = GateDb.FilePath(oTools, iFileId, ref rsErr);
                // An empty path from FilePath means the file could not be resolved, so no queue
                // row is written.
                if (sPath.Length == 0) return RC.Failure;
                int iQueueId = GateDb.NextId(oTools, "NEXT_PDF_QUEUE_ID", "SYS_COUNTERS", ref rsErr);
                // OUTPUT_PDF_PATH is the source path with its extension swapped, e.g. "...\a.dwg"
                // becomes "...\a.pdf" in the same folder.
                GateDb.Stmt sSql = GateDb.Q("INSERT INTO PDF_CONVERSION_REQUEST (QUEUE_ID, OBJECT_ID, OBJECT_TYPE, OBJECT_ASSO_TYPE, PS_FILE_PATH, OUTPUT_PDF_PATH, STATUS, PRIORITY, REQUESTED_BY, REQUESTED_ON)"
                    + " VALUES ({0},{1},{2},{3},{4},{5},0,{6},{7},{8})", iQueueId, iDocId, iObjectType, iAssoType.ToString(), sPath, Path.ChangeExtension(sPath, ".pdf"), iPriority, oTools.LoginName, DateTime.Now);
                return GateDb.Exec(oTools, new List<GateDb.Stmt> { sSql }, ref rsErr) == 1 ? RC.Success : RC.Failure;
            }
            catch (Exception ex)
            {
                // Unlike ManageFile, this handler returns the message without writing to ErrorLog.
                rsErr = ex.Message;
                return RC.Failure;
            }
        }

        /// <summary>The default revision series of a project (ORDER_MASTER.REV_SERIES_ID) with its first step: REV_SERIES_ID, INTERNAL_REV_NO, EXTERNAL_REV_NO.</summary>
        public RC GetDocumentRevisionSeries(int iOrderId, List<NDoc.DocumentRevisionSeriesDetails> lDetails, ref DataSet roDs, ref string rsErr)
        {
            // Returns every step of the project's series ordered by INTERNAL_REV_NO, so the first
            // row is the lowest internal revision. An order without a series gives an empty table,
            // not a failure.
            DataTable oDt = GateDb.Get(oTools, ref rsErr, "SELECT RSDM.REV_SERIES_ID, RSDM.INTERNAL_REV_NO, RSDM.EXTERNAL_REV_NO FROM REV_SERIES_DTL_MSTR RSDM"
                + " INNER JOIN ORDER_MASTER OM ON OM.REV_SERIES_ID = RSDM.REV_SERIES_ID WHERE OM.ORDER_ID = {0} ORDER BY RSDM.INTERNAL_REV_NO", iOrderId);
            if (oDt == null) return RC.Failure;
            oDt.TableName = "DEFAULT_REVISION_SERIES";
            roDs = new DataSet();
            roDs.Tables.Add(oDt);
            return RC.Success;
        }

        /// <summary>INPUT_MAIN of a file-details request (PROCESS_ID, FILE_ID).</summary>
        public RC GetSchema_Document(NDoc.Operations eOperation, ref DataSet roDs, ref string rsErr)
        {
            roDs = GateDb.Schema(GateDb.T("INPUT_MAIN", "PROCESS_ID#,FILE_ID#"));
            return RC.Success;
        }
    }
}
