using System;
using System.Data;

namespace Shared
{
    /// <summary>Checks of documents put on a transmittal (Tools.oIShowObj).</summary>
    public class TransmittalDocValidator
    {
        private readonly Tools oTools;

        public TransmittalDocValidator(Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Sets HAS_WF (added when missing) on each row of the documents (IDOC_ID): true when the document has a
        /// workflow run. 1 on success, -1 with the error.
        /// </summary>
        public int ValidateReleaseTransDocs(ref DataTable rdtDocs, ref string rsErr)
        {
            try
            {
                if (!rdtDocs.Columns.Contains("HAS_WF")) rdtDocs.Columns.Add("HAS_WF", typeof(bool));
                foreach (DataRow oDr in rdtDocs.Rows)
                {
                    int iCount = Count("SELECT COUNT(*) FROM WF_RUN WHERE OBJECT_TYPE = 'DOC' AND OBJECT_ID = @p0", oTools.ConvertToInt(oDr["IDOC_ID"].ToString()), ref rsErr);
                    if (iCount < 0) return -1;
                    oDr["HAS_WF"] = iCount > 0;
                }
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>1 when the document is on no other transmittal that is not yet released; 0 with the message when it is; -1 on error.</summary>
        public int IsDocLinkedToOtherTransmittal(int iDocId, ref string rsErr)
        {
            int iCount = Count("SELECT COUNT(*) FROM TRANS_DOC_DET TDD INNER JOIN TRANSMITTAL_MST TM ON TM.TRANS_ID = TDD.TRANS_ID WHERE TDD.IDOC_ID = @p0 AND TM.TRANS_STATUS = @p1",
                iDocId, ref rsErr, (int)NucleusEnumerators.NucleusTransmittalStatus.Draft);
            if (iCount < 0) return -1;
            if (iCount == 0) return 1;
            rsErr = "The document is already on another transmittal that is not released.";
            return 0;
        }

        /// <summary>True when the document has a workflow run or is linked to a task (WBS_OBJECTS).</summary>
        public bool IsDocLinkedToOtherObjects(int iDocId, ref string rsErr)
        {
            int iCount = Count("SELECT (SELECT COUNT(*) FROM WF_RUN WHERE OBJECT_TYPE = 'DOC' AND OBJECT_ID = @p0) + (SELECT COUNT(*) FROM WBS_OBJECTS WHERE OBJECT_TYPE = 0 AND LINK_TYPE = 0 AND OBJECT_ID = @p0)", iDocId, ref rsErr);
            if (iCount > 0) rsErr = "Documents with a linked workflow or object cannot be added to the transmittal.";
            return iCount > 0;
        }

        /// <summary>DOC_INFO.DOC_STATUS of the document (3 is final released); -1 when it is missing or on error.</summary>
        public int GetDocStatus(int iDocId, ref string rsErr)
        {
            DataSet oDs = null;
            if (oTools.GetDataP("SELECT DOC_STATUS FROM DOC_INFO WHERE IDOC_ID = @p0", ref oDs, ref rsErr, iDocId) != 1 || oDs.Tables[0].Rows.Count == 0) return -1;
            return oTools.ConvertToInt(oDs.Tables[0].Rows[0][0].ToString());
        }

        private int Count(string sSql, int iId, ref string rsErr, params object[] aoMore)
        {
            DataSet oDs = null;
            object[] aoValues = new object[aoMore.Length + 1];
            aoValues[0] = iId;
            aoMore.CopyTo(aoValues, 1);
            if (oTools.GetDataP(sSql, ref oDs, ref rsErr, aoValues) != 1) return -1;
            return oTools.ConvertToInt(oDs.Tables[0].Rows[0][0].ToString());
        }
    }
}
