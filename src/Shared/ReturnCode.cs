namespace Shared
{
    /// <summary>Result of the module's own methods, as Tools.GetData returns it (1 / -1).</summary>
    public enum ReturnCode { Failed = -1, Success = 1 }
}
