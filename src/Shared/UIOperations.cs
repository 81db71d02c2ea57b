using System;
using System.Windows.Forms;

namespace Shared
{
    /// <summary>Notices from the module's windows to the program hosting them (its window list and explorer view).</summary>
    public static class UIOperations
    {
        public enum ExpViewOprTypes { RefreshUI = 1 }

        /// <summary>Raised when a window of the module closes: its caption, the form and the close reason.</summary>
        public static event Action<string, Form, string> WindowClosed;
        /// <summary>Raised when the explorer view of the host must be refreshed.</summary>
        public static event Action<ExpViewOprTypes> ExplorerViewRequested;

        public static void Close(string sCaption, Form oForm, string sReason)
        {
            Action<string, Form, string> oHandler = WindowClosed;
            if (oHandler != null) oHandler(sCaption, oForm, sReason);
        }

        public static void ExplorerViewOperations(ExpViewOprTypes eOperation)
        {
            Action<ExpViewOprTypes> oHandler = ExplorerViewRequested;
            if (oHandler != null) oHandler(eOperation);
        }
    }
}
