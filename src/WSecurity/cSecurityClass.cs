using Shared;

namespace WSecurity
{
    /// <summary>Rights of the user on one object (a document).</summary>
    public class cSecurity
    {
        private readonly Shared.Tools oTools;

        public cSecurity(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Success when the check ran: reAccess is the granted operation (0 when denied, rsMsg then says so); Failed on error.
        /// </summary>
        public NucleusEnumerators.ReturnCode_Nucleus CheckSecurity(int iObjectId, NucleusEnumerators.Nucleus_Objects eObject, NucleusEnumerators.Document.Security eSecurity,
            string sLoginName, ref NucleusEnumerators.SecurityAccess reAccess, ref string rsMsg)
        {
            rsMsg = string.Empty;
            int iRet = Rights.HasAccess(oTools, sLoginName, (int)eObject, (int)eSecurity, eSecurity + " " + eObject + " " + iObjectId, ref rsMsg);
            if (iRet < 0) return NucleusEnumerators.ReturnCode_Nucleus.Failed;
            reAccess = (NucleusEnumerators.SecurityAccess)(iRet == 1 ? (int)eSecurity : 0);
            return NucleusEnumerators.ReturnCode_Nucleus.Success;
        }
    }
}
