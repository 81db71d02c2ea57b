using System;
using System.Windows.Forms;

namespace Transmittal
{
    /// <summary>
    /// The start: reads the settings through Shared.Tools and opens the transmittal window, or the
    /// submittal window when started with the argument "submittal".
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
            Shared.Tools oTools = new Shared.Tools();
            if (args.Length > 0 && args[0] == "submittal")
                return new frmSubmittalTransmital(ref oTools);
            return new frmTransmittal(1, ref oTools);
        }
    }
}
