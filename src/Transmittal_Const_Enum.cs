/*
 * Groups the shared constants of the Transmittal namespace: two enums naming recipient kinds and
 * recipient fields, the separator strings used between list entries, and the rights names as
 * upper-case string constants.
 */
namespace Transmittal
{
    public enum User_Type
    {
        To_User,
        Cc_User,
        DistributionList_User
    }
    public enum Field_Type
    {
        txtTo,
        txtCc,
        txtDistribution
    }
    public static class SeparationCharacter
    {
        public const string SemiColon = ";";
        public const string SemiColonAndSpace = "; ";
        public const string Comma = ",";
    }
    public static class Rights
    {
        public const string CREATE = "CREATE";
        public const string MANAGE = "MANAGE";
        public const string APPROVE = "APPROVE";
        public const string REMOVE = "REMOVE";
        public const string BYPASS = "BYPASS";
        public const string REASSIGNRESOURCES = "REASSIGNRESOURCES";
    }
}
