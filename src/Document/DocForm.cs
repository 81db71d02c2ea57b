using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Shared;
using Nucleus_GateWay;

namespace Document
{
    /// <summary>Base of the document dialogs: a grid (or fields) with command buttons, and the DOC_INFO registration they share.</summary>
    public class DocForm : Form
    {
        protected Tools oTools;
        protected DataGridView oGrid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells };
        protected FlowLayoutPanel oButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };

        public DocForm() { }

        protected DocForm(ref Tools roTools, string sCaption)
        {
            oTools = roTools;
            Text = sCaption;
            Width = 760;
            Height = 480;
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(oGrid);
            Controls.Add(oButtons);
        }

        protected Button AddButton(string sText, EventHandler oClick)
        {
            Button b = new Button { Text = sText, AutoSize = true };
            b.Click += oClick;
            oButtons.Controls.Add(b);
            return b;
        }

        protected void Fail(string sErr)
        {
            MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>A new document (DOC_INFO, revision 0, version 1) on stored file iFileId, or on local file sFilePath stored once the entry is accepted; its IDOC_ID, or -1 with rsErr.</summary>
        internal static int Register(Tools oTools, string sDocNo, string sTitle, string sRevNo, int iOrderId, int iFileId, ref string rsErr, string sFilePath = "")
        {
            if (sDocNo.Trim().Length == 0) { rsErr = "The document number is empty."; return -1; }
            DataTable oDup = GateDb.Get(oTools, ref rsErr, "SELECT IDOC_ID FROM DOC_INFO WHERE DOC_NO = {0}", sDocNo.Trim());
            if (oDup == null) return -1;
            if (oDup.Rows.Count > 0) { rsErr = "Document " + sDocNo + " already exists."; return -1; }
            if (iFileId <= 0 && sFilePath.Length > 0 && (iFileId = Store(oTools, sFilePath, ref rsErr)) < 0) return -1;
            int iDocId = GateDb.NextId(oTools, "NEXT_DOC_ID", "SYS_COUNTERS", ref rsErr);
            // The windows join DOC_INFO.GENO_KEY to GENEALOGY and read REVISION_NO (the INT_REV_NO) of a versioned document:
            // the document goes into its project's genealogy (GENEALOGY_STRING the order number), made on first use.
            DataTable oOrder = GateDb.Get(oTools, ref rsErr, "SELECT ORDER_NO FROM ORDER_MASTER WHERE ORDER_ID = {0}", iOrderId);
            if (oOrder == null) return -1;
            string sGeno = oOrder.Rows.Count > 0 ? oOrder.Rows[0][0].ToString() : string.Empty;
            GateDb.Stmt sGenoSql = GateDb.Q("INSERT INTO GENEALOGY (GENEALOGY_STRING) SELECT {0} WHERE NOT EXISTS (SELECT 1 FROM GENEALOGY WHERE GENEALOGY_STRING = {1})", sGeno, sGeno);
            GateDb.Stmt sSql = GateDb.Q("INSERT INTO DOC_INFO (IDOC_ID, INT_REV_NO, REVISION_NO, VERSION_NO, DOC_NO, DOC_DESCRIPTION, REV_NO_VALUE, ORDER_ID, FILE_ID, DOC_STATUS, CREATED_BY, CREATED_ON, GENO_KEY)"
                + " VALUES ({0},0,0,1,{1},{2},{3},{4},{5},0,{6},{7},(SELECT MIN(GENO_KEY) FROM GENEALOGY WHERE GENEALOGY_STRING = {8}))", iDocId, sDocNo.Trim(), sTitle, sRevNo, iOrderId > 0 ? (object)iOrderId : null, iFileId > 0 ? (object)iFileId : null, oTools.LoginName, DateTime.Now, sGeno);
            return GateDb.Exec(oTools, new List<GateDb.Stmt> { sGenoSql, sSql }, ref rsErr) == 1 ? iDocId : -1;
        }

        /// <summary>Puts a local file into the vault and FILE_INDEX; its FILE_ID, or -1 with rsErr.</summary>
        internal static int Store(Tools oTools, string sPath, ref string rsErr)
        {
            string sUrl = string.Empty;
            int iEnc = 0, iFileId = -1;
            if (new cFileManager(ref oTools).UploadFile(sPath, ref sUrl, ref iEnc, ref rsErr) != 1) return -1;
            if (new cDocument(ref oTools).ManageFile(ref iFileId, System.IO.Path.GetFileName(sPath), sUrl, sPath, 0, ref rsErr, System.IO.Path.GetExtension(sPath),
                global::Shared.NucleusEnumerators.Document.DocumentType.TransmittalAttachment, -1) != global::Shared.NucleusEnumerators.ReturnCode_Nucleus.Success) return -1;
            return iFileId;
        }
    }
}
