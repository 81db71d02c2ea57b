namespace Shared
{
    /// <summary>Result of a Tools call and of the module's own methods (GetData returns 1 / -1).</summary>
    public enum ReturnCode { Failed = -1, Success = 1 }
    public enum ReturnCode_Tools { Success = 1 }
}
