using Shared;

namespace Transmittal.Utility
{
    /// <summary>Rights objects of the module's sub-modules.</summary>
    public static class SubModuleIDs
    {
        /// <summary>The transmittal module as a whole (create, release, view assigned).</summary>
        public const NucleusEnumerators.Nucleus_Objects MaxDisciplne = NucleusEnumerators.Nucleus_Objects.MOD_TRANS;
    }
}
