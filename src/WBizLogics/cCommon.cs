using System.Collections.Generic;
using System.Data;
using Shared;

namespace WBizLogics
{
    /// <summary>
    /// Change notices: a document under an open change notice (DCN_MSTR.STATUS 0, its documents in DCN_DOCUMENTS) is released
    /// only together with all the other documents of that notice, and the notice is then released (STATUS 1).
    /// </summary>
    public class cCommon
    {
        private readonly Tools oTools;

        public cCommon(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// riCnId 0: the document is under no open change notice. Otherwise riRunId, rsCnRefNo and riCnId are the notice's;
        /// 1 when every document of the notice is in the release (IDOC_ID), else -1 with rsErr naming the missing ones.
        /// </summary>
        public int ValidateCN_Rel(int iDocId, int iRevId, ref int riRunId, ref string rsCnRefNo, ref int riCnId, DataTable oDtRelease, ref string rsErr)
        {
            DataSet oDs = null;
            riCnId = 0;
            if (oTools.GetDataP("SELECT DM.DCN_ID, DM.DCN_REF_NO, DM.RUN_ID FROM DCN_MSTR DM INNER JOIN DCN_DOCUMENTS DD ON DD.DCN_ID = DM.DCN_ID WHERE DD.IDOC_ID = @p0 AND DM.STATUS = 0",
                ref oDs, ref rsErr, iDocId) != 1) return -1;
            if (oDs.Tables[0].Rows.Count == 0) return 1;
            DataRow oCn = oDs.Tables[0].Rows[0];
            riCnId = oTools.ConvertToInt(oCn["DCN_ID"].ToString());
            riRunId = oTools.ConvertToInt(oCn["RUN_ID"].ToString());
            rsCnRefNo = oCn["DCN_REF_NO"].ToString();
            if (oTools.GetDataP("SELECT DD.IDOC_ID, DI.DOC_NO FROM DCN_DOCUMENTS DD LEFT JOIN DOC_INFO DI ON DI.IDOC_ID = DD.IDOC_ID WHERE DD.DCN_ID = @p0", ref oDs, ref rsErr, riCnId) != 1) return -1;
            List<string> lstMissing = new List<string>();
            foreach (DataRow oDr in oDs.Tables[0].Rows)
                if (oDtRelease.Select("IDOC_ID = " + oTools.ConvertToInt(oDr["IDOC_ID"].ToString())).Length == 0) lstMissing.Add(oDr["DOC_NO"].ToString());
            if (lstMissing.Count == 0) return 1;
            rsErr = "Change notice " + rsCnRefNo + " also covers documents that are not released here: " + string.Join(", ", lstMissing.ToArray());
            return -1;
        }

        /// <summary>Marks an open change notice released. 1, or -1 with rsErr.</summary>
        public int ReleaseCN(string sCnRefNo, int iCnId, int iRunId, ref string rsErr)
        {
            return oTools.ExecuteP("UPDATE DCN_MSTR SET STATUS = 1, RELEASED_BY = @p1, RELEASED_ON = @p2 WHERE DCN_ID = @p0 AND STATUS = 0", ref rsErr, iCnId, oTools.LoginName, System.DateTime.Now);
        }
    }
}
