namespace Nucleus_GateWay.Shared
{
    /// <summary>Message codes of the gateway (the number of WMsg message M_n).</summary>
    public enum MsgType
    {
        M_471 = 471, M_799 = 799, M_899 = 899, M_1980 = 1980, M_4240 = 4240, M_7199 = 7199, M_7200 = 7200, M_7208 = 7208,
        M_7217 = 7217, M_7218 = 7218, M_8070 = 8070, M_8103 = 8103, M_9505 = 9505, M_17219 = 17219, M_1900025 = 1900025, M_1900032 = 1900032
    }

    /// <summary>The gateway's own copy of the shared codes (same values as global::Shared.NucleusEnumerators).</summary>
    public static class NucleusEnumerators
    {
        public enum Nucleus_Objects { Transmittal_Type = (int)global::Shared.NucleusEnumerators.Nucleus_Objects.Transmittal_Type }
        public enum ReturnCode_Nucleus { Sucess = (int)global::Shared.NucleusEnumerators.ReturnCode_Nucleus.Sucess, Failure = (int)global::Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure }
    }
}
