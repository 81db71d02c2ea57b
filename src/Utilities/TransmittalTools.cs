using Shared;

namespace Utilities
{
    /// <summary>Transmittal helpers bound to the session's Tools.</summary>
    public class TransmittalTools
    {
        private readonly Tools oTools;

        public TransmittalTools(ref Tools roTools)
        {
            oTools = roTools;
        }
    }
}
