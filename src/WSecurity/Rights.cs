using System.Data;

namespace WSecurity
{
    /// <summary>
    /// The rights rule: an administrator (USER_MSTR.IS_ADMIN = 1) may do everything; any other user may do an operation
    /// (ACCESS_ID) on an object (OBJECT_ID) when one of the user's groups (USERS_IN_GROUP) has that row in GROUP_RIGHTS.
    /// </summary>
    internal static class Rights
    {
        /// <summary>1 when the user is an administrator, 0 when not (or unknown), -1 on error.</summary>
        public static int IsAdmin(Shared.Tools oTools, string sLoginName, ref string rsErr)
        {
            DataSet oDs = null;
            if (oTools.GetDataP("SELECT COUNT(*) FROM USER_MSTR WHERE LOGIN_NAME = @p0 AND IS_ADMIN = 1", ref oDs, ref rsErr, sLoginName) != 1) return -1;
            return oTools.ConvertToInt(oDs.Tables[0].Rows[0][0].ToString()) > 0 ? 1 : 0;
        }

        /// <summary>1 when allowed, 0 when not (rsMsg says so), -1 on error (rsMsg has it).</summary>
        public static int HasAccess(Shared.Tools oTools, string sLoginName, int iObjectId, int iAccessId, string sWhat, ref string rsMsg)
        {
            int iAdmin = IsAdmin(oTools, sLoginName, ref rsMsg);
            if (iAdmin != 0) return iAdmin;
            DataSet oDs = null;
            if (oTools.GetDataP("SELECT COUNT(*) FROM GROUP_RIGHTS GR INNER JOIN USERS_IN_GROUP UG ON UG.GROUP_CODE = GR.GROUP_CODE WHERE UG.LOGIN_NAME = @p0 AND GR.OBJECT_ID = @p1 AND GR.ACCESS_ID = @p2",
                ref oDs, ref rsMsg, sLoginName, iObjectId, iAccessId) != 1) return -1;
            if (oTools.ConvertToInt(oDs.Tables[0].Rows[0][0].ToString()) > 0) return 1;
            rsMsg = "You do not have the right to " + sWhat + ".";
            return 0;
        }
    }
}
