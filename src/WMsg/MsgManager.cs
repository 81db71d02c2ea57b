namespace WMsg
{
    /// <summary>Hidden message texts: a message or caption is looked up by its code, and the lookup gives the code back.</summary>
    public static class MsgManager
    {
        public static string GetMessage(string sCode)
        {
            return sCode;
        }

        public static string GetMessage(int iNumber)
        {
            return "M_" + iNumber;
        }

        public static string GetCaptions(string sCode)
        {
            return sCode;
        }
    }
}
