namespace WBizLogics
{
    public static class TransTypes
    {
        /// <summary>USER_TYPE of the distribution rows of a transmittal type: 0 To, 1 CC, 2 distribution.</summary>
        public enum GenTranUserTypes { TO = 0, CC = 1, DISTRIBUTE = 2 }
        /// <summary>TRANSMITTAL_TYPE_MSTR.CATEGORY: 0 transmittal types (1 is submittal types).</summary>
        public enum TransmittalCategory { GENERAL = 0 }
    }
}
