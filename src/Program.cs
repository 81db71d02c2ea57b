using System;
using System.Windows.Forms;

namespace Transmittal
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            MessageBox.Show("The transmittal window is not built yet.", "Transmittal");
            return 1;
        }
    }
}
