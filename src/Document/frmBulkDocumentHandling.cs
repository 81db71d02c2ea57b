/*
 * Keeps one in-memory row per file to register, and lets the user edit number, title and revision
 * in the grid before clicking Register. Rows come from Add files or from a submittal's file table
 * given to the second constructor. RegisterAll registers each row whose IDOC_ID is still empty or
 * zero, writes the new id back into that row, and for submittal rows records the link in
 * SUBMITTAL_DET. ShowWindow then returns only the rows that received an id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Shared;
using Nucleus_GateWay;

namespace Document
{
    /// <summary>
    /// Registers several documents at once: from files picked on disk (ShowWindow) or from the files of a submittal
    /// (constructor with the submittal's rows: FILE_ID, FILE_NAME, ORDER_ID). Number, title and revision are
    /// edited in the grid; registered submittal files get their document (SUBMITTAL_DET.FILE_ID, REGISTERED_BY/ON).
    /// </summary>
    public class frmBulkDocumentHandling : DocForm
    {
        public WBizLogics.CEnum.MultipleDocumentAccessMode AccessMode;
        public bool bisFromSubmittal;
        public int iExRevId, iExInternalrevNo;
        public string sExplExternalRevNo = string.Empty;
        /// <summary>
        /// Columns ending in # are Int32. Cells added as null read as 0 through GateDb.I, and that
        /// 0 marks a row as not yet registered.
        /// </summary>
        private readonly DataTable oRows = GateDb.T("DOCUMENTS", "FILE_PATH,FILE_ID#,SUBMITTAL_FILE_ID#,DOC_NO,DOC_DESCRIPTION,REV_NO_VALUE,IDOC_ID#");
        private int iOrderId, iSubmittalId = -1;

        public frmBulkDocumentHandling(ref Tools roTools) : base(ref roTools, "Register Documents")
        {
            oGrid.DataSource = oRows;
            AddButton("Cancel", (s, e) => Close());
            AddButton("Register", (s, e) => RegisterAll());
            AddButton("Add files...", (s, e) =>
            {
                using (OpenFileDialog d = new OpenFileDialog { Multiselect = true })
                    if (d.ShowDialog() == DialogResult.OK)
                        foreach (string f in d.FileNames) oRows.Rows.Add(f, null, null, Path.GetFileNameWithoutExtension(f), string.Empty, "0", null);
            });
        }

        public frmBulkDocumentHandling(ref Tools roTools, ref DataSet roDsFiles, int iSubmittal) : this(ref roTools)
        {
            iSubmittalId = iSubmittal;
            if (roDsFiles != null && roDsFiles.Tables.Count > 0)
                foreach (DataRow r in roDsFiles.Tables[0].Rows)
                {
                    int iFile = GateDb.I(r["FILE_ID"]);
                    string sName = r["FILE_NAME"].ToString();
                    // Each row overwrites iOrderId, so the last row's order wins; ShowWindow
                    // replaces it again with its own iOrder.
                    iOrderId = GateDb.I(r["ORDER_ID"]);
                    // DOC_NO is optional in the input. When it is absent or blank, the file name
                    // without extension is used, e.g. A-100.pdf gives A-100.
                    string sNo = r.Table.Columns.Contains("DOC_NO") && GateDb.N(r["DOC_NO"]) != null ? r["DOC_NO"].ToString() : Path.GetFileNameWithoutExtension(sName);
                    // FILE_ID fills both id columns. While the constructor runs,
                    // sExplExternalRevNo still holds its empty initial value, so the revision
                    // starts as 0 here.
                    oRows.Rows.Add(sName, iFile, iFile, sNo, string.Empty, sExplExternalRevNo.Length > 0 ? sExplExternalRevNo : "0", null);
                }
            // Applies an external revision that the caller set after construction, before the form
            // appears.
            Load += (s, e) => { foreach (DataRow r in oRows.Rows) if (sExplExternalRevNo.Length > 0) r["REV_NO_VALUE"] = sExplExternalRevNo; };
        }

        /// <summary>Shows the window for project iOrder; roDs gets the registered documents (IDOC_ID, DOC_NO, ...). 1 when some were registered.</summary>
        public int ShowWindow(ref DataSet roDs, int iOrder, string sOrderNo, int iMode, string sFilter, ref string rsErr, ref bool rbReflect)
        {
            iOrderId = iOrder;
            ShowDialog();
            // Rows with an empty IDOC_ID fail this filter, so only registered rows are copied into
            // a clone of the table.
            DataRow[] aDone = oRows.Select("IDOC_ID > 0");
            if (aDone.Length == 0) return 0;
            DataTable oDone = oRows.Clone();
            foreach (DataRow r in aDone) oDone.ImportRow(r);
            roDs = new DataSet();
            roDs.Tables.Add(oDone);
            return 1;
        }

        private void RegisterAll()
        {
            string sErr = string.Empty;
            // Rows that already have an id are skipped, so pressing Register again after an error
            // retries only the remaining rows.
            foreach (DataRow r in oRows.Rows.Cast<DataRow>().Where(r => GateDb.I(r["IDOC_ID"]) <= 0))
            {
                int iFileId = GateDb.I(r["FILE_ID"]);
                int iDocId = Register(oTools, r["DOC_NO"].ToString(), r["DOC_DESCRIPTION"].ToString(), r["REV_NO_VALUE"].ToString(), iOrderId, iFileId, ref sErr, r["FILE_PATH"].ToString());
                // The first failure stops the loop and puts the row's number in the message. Rows
                // registered before it keep their ids, and the dialog stays open.
                if (iDocId < 0) { Fail(r["DOC_NO"] + ": " + sErr); return; }
                r["IDOC_ID"] = iDocId;
                if (iSubmittalId > 0 && GateDb.I(r["SUBMITTAL_FILE_ID"]) > 0)
                    GateDb.Exec(oTools, new List<GateDb.Stmt> { GateDb.Q("UPDATE SUBMITTAL_DET SET FILE_ID = {0}, REGISTERED_BY = {1}, REGISTERED_ON = {2} WHERE SUBMITTAL_ID = {3} AND SUBMITTAL_FILE_ID = {4}",
                        iFileId, oTools.LoginName, DateTime.Now, iSubmittalId, GateDb.I(r["SUBMITTAL_FILE_ID"])) }, ref sErr);
            }
            DialogResult = DialogResult.OK;
        }
    }
}
