/*
 * Lists the submittal's files in a read-only grid. A document can be attached to a row only
 * through Pick document, which fills the current row's IDOC_ID and DOC_NO. ReplaceAll turns every
 * row that has a document into two updates, sends them in one Exec call, and closes with OK on
 * success.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Shared;
using Nucleus_GateWay;

namespace Document
{
    /// <summary>
    /// Replaces the files of existing documents with submittal files: for each file row the user picks the document,
    /// whose file becomes that file as its next version (DOC_INFO.FILE_ID, VERSION_NO + 1); the submittal file is then
    /// linked to the document (SUBMITTAL_DET.FILE_ID).
    /// </summary>
    public class frmMultipleReplace : DocForm
    {
        public Enumerators.BulkReplace ObjectType;
        /// <summary>
        /// SUBMITTAL_FILE_ID holds the input's FILE_ID; IDOC_ID and DOC_NO stay empty until a
        /// document is picked.
        /// </summary>
        private readonly DataTable oRows = GateDb.T("FILES", "SUBMITTAL_FILE_ID#,ORIGINAL_F_NAME,IDOC_ID#,DOC_NO");
        private readonly int iSubmittalId;

        public frmMultipleReplace(ref Tools roTools, ref DataSet roDsFiles, int iSubmittal) : base(ref roTools, "Replace Documents")
        {
            iSubmittalId = iSubmittal;
            if (roDsFiles != null && roDsFiles.Tables.Count > 0)
                foreach (DataRow r in roDsFiles.Tables[0].Rows)
                    oRows.Rows.Add(GateDb.I(r["FILE_ID"]), r["FILE_NAME"].ToString(), null, null);
            oGrid.DataSource = oRows;
            oGrid.ReadOnly = true;
            AddButton("Cancel", (s, e) => Close());
            AddButton("Replace", (s, e) => ReplaceAll());
            AddButton("Pick document...", (s, e) => PickDocument());
        }

        private void PickDocument()
        {
            if (oGrid.CurrentRow == null) return;
            DataSet oDs = null;
            string sErr = string.Empty;
            // A result other than 1 leaves the row unchanged. Otherwise the first row of the
            // returned table is used, and picking again overwrites an earlier choice.
            if (new DocumentTools(ref oTools).Get_Documents(default(Enumerators.Document.CorrespondenceDisplayMode), string.Empty, ref oDs, false, ref sErr) != 1) return;
            DataRow r = ((DataRowView)oGrid.CurrentRow.DataBoundItem).Row;
            r["IDOC_ID"] = oDs.Tables[0].Rows[0]["IDOC_ID"];
            r["DOC_NO"] = oDs.Tables[0].Rows[0]["DOC_NO"];
        }

        private void ReplaceAll()
        {
            string sErr = string.Empty;
            List<GateDb.Stmt> lsSql = new List<GateDb.Stmt>();
            // Rows without a picked document read as 0 here and are skipped.
            foreach (DataRow r in oRows.Rows.Cast<DataRow>().Where(r => GateDb.I(r["IDOC_ID"]) > 0))
            {
                // A NULL version counts as 0, so a document without one gets version 1.
                lsSql.Add(GateDb.Q("UPDATE DOC_INFO SET FILE_ID = {0}, VERSION_NO = COALESCE(VERSION_NO,0) + 1 WHERE IDOC_ID = {1}", GateDb.I(r["SUBMITTAL_FILE_ID"]), GateDb.I(r["IDOC_ID"])));
                lsSql.Add(GateDb.Q("UPDATE SUBMITTAL_DET SET FILE_ID = {0}, REGISTERED_BY = {1}, REGISTERED_ON = {2} WHERE SUBMITTAL_ID = {3} AND SUBMITTAL_FILE_ID = {0}",
                    GateDb.I(r["SUBMITTAL_FILE_ID"]), oTools.LoginName, DateTime.Now, iSubmittalId));
            }
            if (lsSql.Count == 0) { Fail("Pick the document to replace for at least one file."); return; }
            // On failure the form stays open with the error shown, so the picks are kept for
            // another try.
            if (GateDb.Exec(oTools, lsSql, ref sErr) != 1) { Fail(sErr); return; }
            DialogResult = DialogResult.OK;
        }
    }
}
