namespace WSecurity
{
    /// <summary>Security helpers of the session.</summary>
    public class Tools
    {
        private readonly Shared.Tools oTools;

        public Tools(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>1 when the user is an administrator (USER_MSTR.IS_ADMIN), 0 when not, -1 with the error.</summary>
        public int GetAdminAccess(string sLoginName, ref string rsErr)
        {
            return Rights.IsAdmin(oTools, sLoginName, ref rsErr);
        }
    }
}
