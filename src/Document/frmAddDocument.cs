/*
 * Collects a file path, document number, title and revision in four text boxes and passes them to
 * Register when Register is clicked. A negative id shows the error and leaves the form open.
 * Otherwise the id goes to DocumentID and the form closes with OK. A caller can preset
 * sTaskBasedFilePath before showing the form to prefill the file.
 */
using System;
using System.Windows.Forms;
using Shared;

namespace Document
{
    /// <summary>Registers one new document from a file: number, title, revision; DocumentID is the new IDOC_ID (0 when cancelled).</summary>
    public class frmAddDocument : DocForm
    {
        public int OrderID, iAddFileType, DocumentID;
        public string OrderNo = string.Empty, sTaskBasedFilePath = string.Empty;
        public bool HideSaveButton;
        private TextBox txtFile = new TextBox(), txtNo = new TextBox(), txtTitle = new TextBox(), txtRev = new TextBox { Text = "0" };

        public frmAddDocument(ref Tools roTools) : base(ref roTools, "Add Document")
        {
            // The inherited grid is removed because this form only lays out fields.
            Controls.Remove(oGrid);
            Height = 240;
            TableLayoutPanel p = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            foreach (var f in new[] { Tuple.Create("File", txtFile), Tuple.Create("Document number", txtNo), Tuple.Create("Title", txtTitle), Tuple.Create("Revision", txtRev) })
            {
                p.Controls.Add(new Label { Text = f.Item1, AutoSize = true });
                f.Item2.Width = 480;
                p.Controls.Add(f.Item2);
            }
            Controls.Add(p);
            AddButton("Cancel", (s, e) => Close());
            AddButton("Register", (s, e) => Save());
            AddButton("Browse...", (s, e) => { using (OpenFileDialog d = new OpenFileDialog()) if (d.ShowDialog() == DialogResult.OK) txtFile.Text = d.FileName; });
            // This runs at show time, after the caller's fields are set. The number defaults to
            // the file name without extension only while it is still empty, e.g. C:\jobs\P-12.dwg
            // gives P-12.
            Load += (s, e) => { if (txtFile.Text.Length == 0) txtFile.Text = sTaskBasedFilePath; if (txtNo.Text.Length == 0 && txtFile.Text.Length > 0) txtNo.Text = System.IO.Path.GetFileNameWithoutExtension(txtFile.Text); };
        }

        private void Save()
        {
            string sErr = string.Empty;
            // File id 0 is passed here, where the bulk form passes a stored file id. Only the path
            // is trimmed; the other fields go as typed.
            int iDocId = Register(oTools, txtNo.Text, txtTitle.Text, txtRev.Text, OrderID, 0, ref sErr, txtFile.Text.Trim());
            if (iDocId < 0) { Fail(sErr); return; }
            DocumentID = iDocId;
            oTools.DOC_OPERATION = "SUCCESS";
            DialogResult = DialogResult.OK;
        }
    }
}
