using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Transmittal.Tests
{
    /// <summary>
    /// Drives a window of the program as a user would: opens it through Program, sets its controls,
    /// clicks its buttons and menu items, and answers the dialogs it opens (message boxes are recorded
    /// in Messages and answered by Answer, default OK / Yes). Window test classes share [Collection("Windows")] so
    /// that they run one at a time.
    /// </summary>
    public sealed class WindowDriver : IDisposable
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        public readonly Form Window;
        public readonly List<string> Messages = new List<string>();
        /// <summary>How a modal dialog is answered: return the result, or null to leave it open (e.g. after filling it).</summary>
        public Func<Form, DialogResult?> Answer = f => DialogResult.Yes;
        readonly Timer oTimer = new Timer { Interval = 50 };

        public WindowDriver(params string[] args)
        {
            oTimer.Tick += (s, e) => AnswerDialogs();
            oTimer.Start();
            Window = Program.CreateWindow(args);
            Window.Show();
            Pump();
        }

        public Shared.Tools Tools => Get<Shared.Tools>("oTools");

        /// <summary>Lets the window handle what is pending.</summary>
        public void Pump()
        {
            for (int i = 0; i < 20; i++) Application.DoEvents();
            Application.RaiseIdle(EventArgs.Empty); // the program's message loop goes idle (Program hooks Idle)
        }

        void AnswerDialogs()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (f == Window || !f.Visible || !f.Modal) continue;
                string sText = f.GetType().GetField("msgbox_text", Any)?.GetValue(f) as string;
                if (sText != null && !"seen".Equals(f.Tag)) { Messages.Add(sText); f.Tag = "seen"; }
                DialogResult? r = Answer(f);
                if (r.HasValue) f.DialogResult = r.Value;
            }
        }

        /// <summary>Answers a list dialog (Nucleus_GateWay.GridDialog) as a user does: types the filter, selects the rows left and presses OK.</summary>
        public static DialogResult? Pick(Form f, string sFilter)
        {
            var aControls = f.Controls.Cast<Control>().ToList();
            aControls.OfType<TextBox>().First().Text = sFilter;
            DataGridView oGrid = aControls.OfType<DataGridView>().First();
            foreach (DataGridViewRow r in oGrid.Rows) r.Selected = true;
            aControls.OfType<FlowLayoutPanel>().First().Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
            return null;
        }

        public T Get<T>(string sField) => (T)Window.GetType().GetField(sField, Any).GetValue(Window);

        public void Set(string sField, object oValue) => Window.GetType().GetField(sField, Any).SetValue(Window, oValue);

        /// <summary>Calls a method of the window by name, as its control would, and lets it finish.</summary>
        public object Call(string sMethod, params object[] aoArgs)
        {
            MethodInfo m = Window.GetType().GetMethods(Any).First(x => x.Name == sMethod && x.GetParameters().Length == aoArgs.Length);
            object o = m.Invoke(Window, aoArgs);
            Pump();
            return o;
        }

        /// <summary>Clicks a button, tool strip item or menu item of the window.</summary>
        public void Click(string sControl)
        {
            object o = Window.GetType().GetField(sControl, Any).GetValue(Window);
            if (o is ToolStripSplitButton sb) sb.PerformButtonClick();
            else if (o is ToolStripItem ti) ti.PerformClick();
            else ((Button)o).PerformClick();
            Pump();
        }

        /// <summary>Opens a context menu of the window (its Opening handler sets its items) and clicks an item it offers.</summary>
        public void ClickMenu(string sMenu, string sItem)
        {
            ContextMenuStrip m = Get<ContextMenuStrip>(sMenu);
            m.Show(Window, new System.Drawing.Point(10, 10));
            Pump();
            bool bOffered = m.Visible && Get<ToolStripItem>(sItem).Enabled;
            m.Close();
            Pump();
            if (!bOffered) throw new InvalidOperationException(sMenu + " does not offer " + sItem);
            Click(sItem);
        }

        static readonly Dictionary<Form, DateTime> dFileDialogShown = new Dictionary<Form, DateTime>();

        /// <summary>Answers an open or save file dialog with a path (as typed into its file name box and confirmed, once it has
        /// listed its folder); false for any other form.</summary>
        public static bool AnswerFileDialog(Form f, string sPath)
        {
            if (!(f.GetType().GetField("owner", Any)?.GetValue(f) is FileDialog oDlg)) return false;
            if (!dFileDialogShown.ContainsKey(f)) dFileDialogShown[f] = DateTime.Now;
            if (DateTime.Now - dFileDialogShown[f] < TimeSpan.FromSeconds(1)) return true;
            dFileDialogShown.Remove(f);
            ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Any).GetValue(oDlg)).Text = sPath;
            ((Button)typeof(FileDialog).GetField("openSaveButton", Any).GetValue(oDlg)).PerformClick();
            return true;
        }

        /// <summary>Answers a folder browser dialog with a folder (as chosen and confirmed, once it is shown); false for any other form.</summary>
        public static bool AnswerFolderDialog(Form f, string sFolder)
        {
            if (!(f.GetType().GetField("owner", Any)?.GetValue(f) is FolderBrowserDialog oDlg)) return false;
            if (!dFileDialogShown.ContainsKey(f)) dFileDialogShown[f] = DateTime.Now;
            if (DateTime.Now - dFileDialogShown[f] < TimeSpan.FromSeconds(1)) return true;
            dFileDialogShown.Remove(f);
            typeof(FolderBrowserDialog).GetField("selectedPath", Any).SetValue(oDlg, sFolder);
            ((Button)typeof(FolderBrowserDialog).GetField("okButton", Any).GetValue(oDlg)).PerformClick();
            return true;
        }

        /// <summary>Types into a text box (or sets a control's Text).</summary>
        public void Type(string sControl, string sText)
        {
            Get<Control>(sControl).Text = sText;
            Pump();
        }

        /// <summary>Runs a statement on the program's own database (test data and checks).</summary>
        public DataTable Query(string sSql, params object[] aoValues)
        {
            DataSet oDs = null;
            string sErr = string.Empty;
            if (Tools.GetData(Tools.Native, new[] { "*," + sSql }, new[] { aoValues }, ref oDs, ref sErr) != 1) throw new Exception(sErr);
            return oDs.Tables[0];
        }

        public void Dispose()
        {
            oTimer.Stop();
            Answer = f => DialogResult.No;
            Shared.Tools oTools = Tools;
            Window.Dispose();
            Pump();
            oTools.Native.Close();  // each window's Tools holds one connection of the server's limited number
        }
    }
}
