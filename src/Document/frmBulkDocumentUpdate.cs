/*
 * Writes one transmittal number and receipt date to every document id in DocIDList, sending all
 * the statements in one Exec call. BSuccess is set only when that call returns 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Shared;
using Nucleus_GateWay;

namespace Document
{
    /// <summary>Sets the external agency transmittal number and receipt date of several documents at once; BSuccess tells whether it was saved.</summary>
    public class frmBulkDocumentUpdate : DocForm
    {
        public List<int> DocIDList = new List<int>();
        public int ICallFrom, ITransID;
        public string SReceiptDate = string.Empty;
        public bool BSuccess;
        private TextBox txtTrnNo = new TextBox { Width = 300 };
        private DateTimePicker dtpReceipt = new DateTimePicker { Width = 300 };

        public frmBulkDocumentUpdate(ref Tools roTools) : base(ref roTools, "Update Documents")
        {
            Controls.Remove(oGrid);
            Height = 180;
            TableLayoutPanel p = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            p.Controls.Add(new Label { Text = "External transmittal number", AutoSize = true });
            p.Controls.Add(txtTrnNo);
            p.Controls.Add(new Label { Text = "Receipt date", AutoSize = true });
            p.Controls.Add(dtpReceipt);
            Controls.Add(p);
            AddButton("Cancel", (s, e) => Close());
            AddButton("Update", (s, e) => Save());
            // If SReceiptDate does not parse, the picker keeps its default value.
            Load += (s, e) => { DateTime d; if (DateTime.TryParse(SReceiptDate, out d)) dtpReceipt.Value = d; };
        }

        private void Save()
        {
            string sErr = string.Empty;
            // Only the date part is stored and the number is trimmed. An empty DocIDList produces
            // no statements, which Exec reports as 1, so BSuccess becomes true without any write.
            List<GateDb.Stmt> lsSql = DocIDList.Select(i => GateDb.Q("UPDATE DOC_INFO SET EXT_AGENCY_TRN_NO = {0}, EXT_AGENCY_TRN_RCPT_DATE = {1} WHERE IDOC_ID = {2}", txtTrnNo.Text.Trim(), dtpReceipt.Value.Date, i)).ToList();
            // On failure the form stays open and BSuccess stays false.
            if (GateDb.Exec(oTools, lsSql, ref sErr) != 1) { Fail(sErr); return; }
            BSuccess = true;
            Close();
        }
    }
}
