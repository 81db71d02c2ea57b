namespace WMsg
{
    public static class NucleusConstants
    {
        /// <summary>Result of a bulk operation refused for some items because the user lacks access to them.</summary>
        public enum ReturnCode { USER_ACCESS = -3 }
        /// <summary>Message number ranges (Tools.GetMessage).</summary>
        public enum SystemMessageRange { Other_operation_Exception = 1900000 }
    }
}
