namespace WBizLogics
{
    public static class Settings
    {
        /// <summary>Recipient kind of a general transmittal: USER_TYPE 0 To, 1 CC, 2 distribution.</summary>
        public enum GenTranUserTypes { TO = 0, CC = 1, DISTRIBUTE = 2 }
    }
}
