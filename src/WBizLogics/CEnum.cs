namespace WBizLogics
{
    public static class CEnum
    {
        /// <summary>Where the bulk document window is opened from.</summary>
        public enum MultipleDocumentAccessMode { Submittal = 1, FromCorebization = 2 }
    }
}
