using Shared;

namespace WSecurity
{
    /// <summary>Rights of the user on the module's objects (see Rights).</summary>
    public class CSecurity
    {
        /// <summary>Operation ids (GROUP_RIGHTS.ACCESS_ID); synonyms share an id.</summary>
        public enum SecurityAccess { Read = 1, ADD = 2, Create = 2, CREATE = 2, Edit = 3, WRITE = 3, DELETE = 4, MANAGE = 5, Download_Submittal = 6, CreateTransmittal = 7, ReleaseTransmittal = 8, ViewAssigned = 9 }

        private readonly Shared.Tools oTools;

        public CSecurity(ref Shared.Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>True when the user may do eAccess on the object (iObjectId -1: the object as a whole); when not, rsMsg says why.</summary>
        public bool SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects eObject, int iObjectId, string sLoginName, SecurityAccess eAccess, ref string rsMsg)
        {
            rsMsg = string.Empty;
            return Rights.HasAccess(oTools, sLoginName, (int)eObject, (int)eAccess, eAccess + " " + eObject, ref rsMsg) == 1;
        }
    }
}
