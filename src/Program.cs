using System;
using System.Windows.Forms;

namespace Transmittal
{
    /// <summary>
    /// The start: reads the settings through Shared.Tools and opens the transmittal window, the
    /// submittal window when started with the argument "submittal", or the mail window for one document
    /// when started with "mail", the document's id and its project's order id.
    /// </summary>
    public static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(CreateWindow(args));
        }

        /// <summary>The window the program opens for these arguments.</summary>
        public static Form CreateWindow(string[] args)
        {
            Application.Idle -= EnableAfterHiddenDialog;
            Application.Idle += EnableAfterHiddenDialog;
            Shared.Tools oTools = new Shared.Tools();
            if (args.Length > 0 && args[0] == "submittal")
                return new frmSubmittalTransmital(ref oTools);
            if (args.Length > 2 && args[0] == "mail")
                return new frmMailTransmittalUI(ref oTools, int.Parse(args[1]), args[2]);
            return new frmTransmittal(1, ref oTools);
        }

        /// <summary>
        /// Under Mono a modal dialog ended by Hide() (frmAddAttachment, frmAck) leaves the windows it disabled
        /// disabled: once no dialog is up above them, the shown windows take input again.
        /// </summary>
        static void EnableAfterHiddenDialog(object sender, EventArgs e)
        {
            Form oModal = null;
            foreach (Form f in Application.OpenForms) if (f.Visible && f.Modal) oModal = f;
            foreach (Form f in Application.OpenForms) if (f.Visible && !f.Enabled && (oModal == null || f == oModal)) f.Enabled = true;
        }
    }
}
