namespace Shared
{
    /// <summary>Names of the tables of the gateway's submittal data sets.</summary>
    public static class TableNames
    {
        public const string INPUT_MAIN = "INPUT_MAIN";
        public const string FILE_DETAILS = "FILE_DETAILS";
        public const string INPUT_SUBMITTAL_FILES_ADD = "INPUT_SUBMITTAL_FILES_ADD";
        public const string INPUT_SUBMITTAL_FILES_UPDATE = "INPUT_SUBMITTAL_FILES_UPDATE";
    }
}
