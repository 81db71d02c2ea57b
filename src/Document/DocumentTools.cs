using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Shared;
using Nucleus_GateWay;

namespace Document
{
    /// <summary>Documents (DOC_INFO, DOC_INFO_REV) as the transmittal window uses them: search, details, revision series, viewing, references.</summary>
    public class DocumentTools
    {
        public enum ReferenceAddType { New = 0, Existing = 1 }
        public int iCalledFromTransmittal;
        public string SReceiptDate = string.Empty;
        private Tools oTools;

        public DocumentTools(ref Tools roTools)
        {
            oTools = roTools;
        }

        private const string sDocCols = "DI.IDOC_ID, DI.INT_REV_NO, DI.DOC_NO, DI.DOC_DESCRIPTION, DI.SHEET_NO, DI.REV_NO_VALUE, DI.USER_REV_NO_VALUE, DI.VERSION_NO, DI.DOC_STATUS,"
            + " DI.CLIENT_DOC_NO, DI.VENDOR_DOC_NO, DI.ORDER_ID, OM.ORDER_NO, DI.FILE_ID, FI.ORIGINAL_F_NAME, DI.USER_REV_SERIES_ID, DI.USER_REV_NO_INDEX, DI.USER_REV_NO_STATUS";

        /// <summary>The document search: documents of project sOrderNo (all when empty), minus those already in roDsCurrent; picked rows go to roDs. 1 when some were picked.</summary>
        public int Get_Documents(Enumerators.Document.CorrespondenceDisplayMode eMode, string sOrderNo, ref DataSet roDsCurrent, ref DataSet roDs, bool bMulti, ref string rsErr)
        {
            DataTable oDt = GateDb.Get(oTools, ref rsErr, "SELECT " + sDocCols + " FROM DOC_INFO DI LEFT JOIN ORDER_MASTER OM ON OM.ORDER_ID = DI.ORDER_ID LEFT JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID"
                + " WHERE ({0} = '' OR OM.ORDER_NO = {0}) ORDER BY DI.DOC_NO", sOrderNo ?? string.Empty);
            if (oDt == null) return -1;
            if (roDsCurrent != null && roDsCurrent.Tables.Count > 0 && roDsCurrent.Tables[0].Columns.Contains("IDOC_ID"))
            {
                HashSet<string> hIn = new HashSet<string>(roDsCurrent.Tables[0].Rows.Cast<DataRow>().Select(r => r["IDOC_ID"].ToString()));
                foreach (DataRow r in oDt.Select().Where(r => hIn.Contains(r["IDOC_ID"].ToString()))) oDt.Rows.Remove(r);
            }
            DataTable oPick = GridDialog.Pick("Documents", oDt, bMulti);
            if (oPick == null || oPick.Rows.Count == 0) return 0;
            roDs = new DataSet();
            roDs.Tables.Add(oPick);
            return 1;
        }

        public int Get_Documents(Enumerators.Document.CorrespondenceDisplayMode eMode, string sOrderNo, ref DataSet roDs, bool bMulti, ref string rsErr)
        {
            DataSet oNone = null;
            return Get_Documents(eMode, sOrderNo, ref oNone, ref roDs, bMulti, ref rsErr);
        }

        /// <summary>The DOC_INFO row of a document.</summary>
        public void Get_DocumentDetails(int iDocId, ref DataSet roDs, ref string rsErr)
        {
            DataTable oDt = GateDb.Get(oTools, ref rsErr, "SELECT " + sDocCols + " FROM DOC_INFO DI LEFT JOIN ORDER_MASTER OM ON OM.ORDER_ID = DI.ORDER_ID LEFT JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID WHERE DI.IDOC_ID = {0}", iDocId);
            if (oDt == null) return;
            roDs = new DataSet();
            roDs.Tables.Add(oDt);
        }

        /// <summary>All genealogies (GENEALOGY).</summary>
        public void FillGenealogyForOutlookPlugin(ref DataSet roDs, ref string rsErr)
        {
            DataTable oDt = GateDb.Get(oTools, ref rsErr, "SELECT * FROM GENEALOGY");
            if (oDt == null) return;
            roDs = new DataSet();
            roDs.Tables.Add(oDt);
        }

        /// <summary>Steps of a revision series (REV_SERIES_DTL_MSTR: REV_SERIES_ID, INTERNAL_REV_NO, EXTERNAL_REV_NO). 1, or -1 with rsErr.</summary>
        public int GetRevisionSeriesDetailsForDocument(int iRevSeriesId, ref DataSet roDs, ref string rsErr)
        {
            DataTable oDt = GateDb.Get(oTools, ref rsErr, "SELECT REV_SERIES_ID, INTERNAL_REV_NO, EXTERNAL_REV_NO FROM REV_SERIES_DTL_MSTR WHERE REV_SERIES_ID = {0} ORDER BY INTERNAL_REV_NO", iRevSeriesId);
            if (oDt == null) return -1;
            roDs = new DataSet();
            roDs.Tables.Add(oDt);
            return 1;
        }

        /// <summary>
        /// The next revision of a document row in its series: the life cycle series (iLcsRevId) unless the status keeps
        /// the document's own series (iLcsUseExs 1); rsRevNo gets the external number of the first step after the row's
        /// USER_REV_NO_INDEX, riRevSeriesId the series used ("" when the series has no further step).
        /// </summary>
        public void GetRevisionSeries(DataRow oDoc, int iLcsUseExs, string sLcsCode, int iOrderId, int iLcsRevId, ref string rsRevNo, ref int riRevSeriesId)
        {
            string sErr = string.Empty;
            int iSeries = iLcsRevId > 0 && iLcsUseExs != 1 ? iLcsRevId : GateDb.I(oDoc["USER_REV_SERIES_ID"]);
            if (iSeries <= 0) iSeries = iLcsRevId;
            int iIndex = oDoc.Table.Columns.Contains("USER_REV_NO_INDEX") && GateDb.N(oDoc["USER_REV_NO_INDEX"]) != null ? GateDb.I(oDoc["USER_REV_NO_INDEX"]) : -1;
            DataTable oDt = GateDb.Get(oTools, ref sErr, "SELECT EXTERNAL_REV_NO FROM REV_SERIES_DTL_MSTR WHERE REV_SERIES_ID = {0} AND INTERNAL_REV_NO > {1} ORDER BY INTERNAL_REV_NO", iSeries, iIndex);
            rsRevNo = oDt != null && oDt.Rows.Count > 0 ? oDt.Rows[0][0].ToString() : string.Empty;
            riRevSeriesId = iSeries;
        }

        /// <summary>Opens the file of the document's current revision (iRev -1) or of revision iRev with the program the machine has for it.</summary>
        public int View(int iDocId, ref string rsErr, int iRev, int iVer)
        {
            try
            {
                DataTable oDt = iRev < 0
                    ? GateDb.Get(oTools, ref rsErr, "SELECT FILE_ID FROM DOC_INFO WHERE IDOC_ID = {0}", iDocId)
                    : GateDb.Get(oTools, ref rsErr, "SELECT FILE_ID FROM DOC_INFO WHERE IDOC_ID = {0} AND INT_REV_NO = {1} UNION SELECT FILE_ID FROM DOC_INFO_REV WHERE IDOC_ID = {0} AND INT_REV_NO = {1}", iDocId, iRev);
                if (oDt == null) return -1;
                if (oDt.Rows.Count == 0) { rsErr = "The document has no file."; return -1; }
                return new FileManager.FileManager(ref oTools).View_File(GateDb.I(oDt.Rows[0][0]), ref rsErr);
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        public int View(int iDocId, int iRev, int iVer, ref string rsErr)
        {
            return View(iDocId, ref rsErr, iRev, iVer);
        }

        /// <summary>The details of a document in a window (one line per field).</summary>
        public int Show(int iDocId, ref string rsErr)
        {
            DataSet oDs = null;
            Get_DocumentDetails(iDocId, ref oDs, ref rsErr);
            if (oDs == null || oDs.Tables[0].Rows.Count == 0) { if (rsErr.Length == 0) rsErr = "Document " + iDocId + " does not exist."; return -1; }
            DataTable oFields = GateDb.T("DETAILS", "Field,Value");
            foreach (DataColumn c in oDs.Tables[0].Columns) oFields.Rows.Add(c.ColumnName, oDs.Tables[0].Rows[0][c].ToString());
            if (SReceiptDate.Length > 0) oFields.Rows.Add("RECEIPT_DATE", SReceiptDate);
            using (GridDialog oDlg = new GridDialog("Document Details", oFields, false, false)) oDlg.ShowDialog();
            return 1;
        }

        /// <summary>
        /// Makes the documents of oDs (IDOC_ID, REVISION_NO) refer to other documents (DOC_REF_DOC): New registers a new
        /// document from a file (frmAddDocument) as the reference, Existing picks among the documents there are.
        /// </summary>
        public int AddReference(DataSet oDs, ReferenceAddType eType, ref bool rbAddedToDrawingsFromSpecs, ref string rsErr)
        {
            rbAddedToDrawingsFromSpecs = false;
            if (oDs == null || oDs.Tables.Count == 0 || oDs.Tables[0].Rows.Count == 0) { rsErr = "No documents are selected."; return -1; }
            DataTable oSel = oDs.Tables[0];
            DataTable oPick;
            if (eType == ReferenceAddType.New)
            {
                int iDocId;
                using (frmAddDocument oFrm = new frmAddDocument(ref oTools)) { oFrm.ShowDialog(); iDocId = oFrm.DocumentID; }
                oPick = iDocId > 0 ? GateDb.Get(oTools, ref rsErr, "SELECT IDOC_ID, INT_REV_NO FROM DOC_INFO WHERE IDOC_ID = {0}", iDocId) : null;
            }
            else
            {
                DataTable oCand = GateDb.Get(oTools, ref rsErr, "SELECT IDOC_ID, INT_REV_NO, DOC_NO, DOC_DESCRIPTION FROM DOC_INFO ORDER BY DOC_NO");
                if (oCand == null) return -1;
                oPick = GridDialog.Pick("Reference Documents", oCand, true);
            }
            if (oPick == null || oPick.Rows.Count == 0) return 0;
            List<GateDb.Stmt> lsSql = new List<GateDb.Stmt>();
            foreach (DataRow d in oSel.Rows)
                foreach (DataRow p in oPick.Rows.Cast<DataRow>().Where(p => p["IDOC_ID"].ToString() != d["IDOC_ID"].ToString()))
                {
                    lsSql.Add(GateDb.Q("DELETE FROM DOC_REF_DOC WHERE IDOC_ID = {0} AND REF_IDOC_ID = {1}", GateDb.I(d["IDOC_ID"]), GateDb.I(p["IDOC_ID"])));
                    lsSql.Add(GateDb.Q("INSERT INTO DOC_REF_DOC (IDOC_ID, DOC_INT_REV_NO, REF_IDOC_ID, REF_INT_REV_NO) VALUES ({0},{1},{2},{3})",
                        GateDb.I(d["IDOC_ID"]), GateDb.I(d["REVISION_NO"]), GateDb.I(p["IDOC_ID"]), GateDb.I(p["INT_REV_NO"])));
                }
            return GateDb.Exec(oTools, lsSql, ref rsErr);
        }
    }
}
