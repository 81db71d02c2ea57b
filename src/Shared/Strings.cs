namespace Shared
{
    public static class Strings
    {
        /// <summary>SUBMITTAL_MST status, ordered: New (saved, not sent) before Submitted before Completed.</summary>
        public enum TransmittalStatus { New = 0, Submitted = 1, Completed = 2 }
        /// <summary>CONFIG_SUBMITTAL flag value (1) that keeps a submitted submittal editable.</summary>
        public enum IsBlankOrNot { IsBlank = 1 }
        public enum ExecutionStatus { Success = 1 }
    }
}
