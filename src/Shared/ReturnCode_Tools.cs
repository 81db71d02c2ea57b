namespace Shared
{
    /// <summary>Result of a Tools call (GetData returns 1 on success).</summary>
    public enum ReturnCode_Tools { Success = 1 }
}
