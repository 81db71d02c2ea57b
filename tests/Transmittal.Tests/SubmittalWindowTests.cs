/*
 * Drives the submittal window end to end through WindowDriver and checks both the window's state
 * and the rows it writes. Each test instance makes fresh data: a To user, a project with a
 * transmittal type and that user in its team, a submittal document type, and three text files in
 * its own temp folder. Open installs one answer callback for every dialog the window raises. It
 * picks grid dialog rows by caption, posts scripted clicks to the file-properties, replace and
 * document forms, and answers file or folder dialogs from the fields a test sets just before its
 * click. Most tests begin with Create, so their message assertions start from its single entry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.XtraGrid.Views.Grid;
using Nucleus_GateWay;
using Xunit;

namespace Transmittal.Tests
{
    /// <summary>
    /// The submittal window as Program opens it ("submittal"): a submittal created with files from disk and their document
    /// types (frmSubmittalFileProperties), edited, several files replaced (frmReplaceMultipleFiles), files downloaded, the
    /// grid exported. File and folder dialogs are answered through WindowDriver, so the handlers run as clicked.
    /// </summary>
    [Collection("Windows")]
    public class SubmittalWindowTests
    {
        /// <summary>
        /// Unique per instance, so tests never share or overwrite each other's files.
        /// </summary>
        readonly string sDir = Path.Combine(Path.GetTempPath(), TestData.Unique("SubmittalWindowTests"));
        readonly string[] asNames = { "a.txt", "b.txt", "c.txt" };
        /// <summary>
        /// Add returns false for a form already seen, so a script is posted once per form instance
        /// even if the callback meets that form again.
        /// </summary>
        readonly HashSet<Form> oAnswered = new HashSet<Form>();
        TestData.Project p;
        /// <summary>
        /// sDocType is the name picked in any grid dialog that is not captioned Projects,
        /// Transmittal Types or Documents. While sFileAnswer or sFolderAnswer is null, that kind of
        /// dialog is not answered with a path.
        /// </summary>
        string sTo, sDocType, sDocNo, sFileAnswer, sFolderAnswer;
        /// <summary>
        /// Script for frmReplaceMultipleFiles and Document.DocForm; each test that opens one of
        /// them sets it before the click.
        /// </summary>
        Action<Form> ReplaceAnswer;

        WindowDriver Open()
        {
            // The contents "first <name>" let later assertions tell the original stored files from
            // replaced or edited ones.
            Directory.CreateDirectory(sDir);
            foreach (string s in asNames) File.WriteAllText(Path.Combine(sDir, s), "first " + s);
            WindowDriver w = new WindowDriver("submittal");
            sTo = TestData.User(w.Tools, "To user");
            p = TestData.ProjectWithType(w.Tools, 1, sTo);
            sDocType = TestData.SubmittalDocType(w.Tools, out _);
            // Returning null for a scripted or path-answered dialog leaves the driver's own answer
            // out, while the posted script or the path answer does the work.
            w.Answer = f =>
            {
                // For example, a dialog captioned "Projects" gets p.OrderNo and "Documents" gets
                // sDocNo; every other grid dialog gets the current sDocType.
                if (f is GridDialog) return WindowDriver.Pick(f, f.Text == "Projects" ? p.OrderNo : f.Text == "Transmittal Types" ? p.TypeCode : f.Text == "Documents" ? sDocNo : sDocType);
                if (f is frmSubmittalFileProperties || f is frmReplaceMultipleFiles || f is Document.DocForm)
                {
                    // BeginInvoke queues the script on the form's thread, so it runs after this
                    // callback returns and the form is processing messages. The properties form
                    // always picks a document type and confirms with OK.
                    if (oAnswered.Add(f)) f.BeginInvoke(!(f is frmSubmittalFileProperties) ? ReplaceAnswer : x => { Press(x, "btnDocumentType"); Press(x, "btnOk"); }, f);
                    return null;
                }
                // File dialogs are tried before folder dialogs; a form that neither answers gets
                // Yes, as confirmations need.
                if (sFileAnswer != null && WindowDriver.AnswerFileDialog(f, sFileAnswer)) return null;
                if (sFolderAnswer != null && WindowDriver.AnswerFolderDialog(f, sFolderAnswer)) return null;
                return DialogResult.Yes;
            };
            return w;
        }

        /// <summary>Clicks a button of a dialog, found by its name or its text.</summary>
        static void Press(Form f, string sButton) => ((Button)Find(f, sButton)).PerformClick();

        /// <summary>
        /// Depth-first search: any control matches by Name, but only buttons also match by Text. No
        /// match yields null, and Press then fails with a NullReferenceException.
        /// </summary>
        static Control Find(Control c, string s) => c.Name == s || c is Button && c.Text == s ? c : c.Controls.Cast<Control>().Select(x => Find(x, s)).FirstOrDefault(x => x != null);

        /// <summary>Clicks a tool strip item as a user can: only when it is enabled.</summary>
        static void Press(WindowDriver w, string sItem)
        {
            // Fails with the item's name when the window has disabled it, instead of clicking an
            // item a user could not use.
            Assert.True(w.Get<ToolStripItem>(sItem).Enabled, sItem + " is disabled");
            w.Click(sItem);
        }

        /// <summary>A new submittal as a user makes it: project and type picked, number generated, To typed, the three files added from disk with a document type, saved.</summary>
        int Create(WindowDriver w)
        {
            Press(w, "tsbNew");
            w.Click("cmdOrderNo");
            w.Click("btnGenerateSubmittalNo");
            w.Type("txtToUers", sTo);
            w.Type("txtDescription", "Drawings received");
            // Quotes every full path and joins them with spaces, e.g. "/tmp/x/a.txt"
            // "/tmp/x/b.txt" "/tmp/x/c.txt", so one file dialog answer adds all three files.
            sFileAnswer = "\"" + string.Join("\" \"", asNames.Select(s => Path.Combine(sDir, s))) + "\"";
            Press(w, "tsbFroDisk");
            Press(w, "tsbSave");
            // Exactly one message so far, so any extra message raised while creating fails here.
            Assert.Equal(new[] { "M_9271" }, w.Messages);
            // The id the window holds after saving; later queries key on it.
            return w.Get<int>("iSubmittalID");
        }

        /// <summary>The submittal's files: name, document type id, remarks, source path and stored content, by name.</summary>
        static string[][] Files(WindowDriver w, int iSubmittalId) => w.Query("SELECT F.ORIGINAL_F_NAME, D.SUBMITTAL_DOC_TYPE_ID, D.REMARKS, D.SOURCE_LOCATION, F.VAULT_PATH"
            + " FROM SUBMITTAL_DET D INNER JOIN FILE_INDEX F ON F.FILE_ID = D.SUBMITTAL_FILE_ID WHERE D.SUBMITTAL_ID = @p0 ORDER BY F.ORIGINAL_F_NAME", iSubmittalId).Rows.Cast<DataRow>()
            .Select(r => new[] { r[0].ToString(), r[1].ToString(), r[2].ToString(), r[3].ToString(), File.ReadAllText(r[4].ToString()) }).ToArray();

        /// <summary>
        /// Fetched anew at each use rather than cached.
        /// </summary>
        static GridView Grid(WindowDriver w) => w.Get<GridView>("gvSubmittal");

        [Fact]
        public void SubmittalIsCreatedWithItsFilesAndTheirDocumentTypesAndEdited()
        {
            using (WindowDriver w = Open())
            {
                int iId = Create(w);
                DataRow oMst = w.Query("SELECT SUBMITTAL_REF_NO, SUBMITTAL_TYPE, ORDER_ID, SUBMITTAL_DESC, STATUS FROM SUBMITTAL_MST WHERE SUBMITTAL_ID = @p0", iId).Rows[0];
                // The template [PROJ_NO]-T-[SEQ:3] on a fresh project gives the first number, e.g.
                // "P4200-T-001" for order number "P4200".
                Assert.Equal(new object[] { p.OrderNo + "-T-001", p.TypeCode, p.OrderId, "Drawings received", 0 }, oMst.ItemArray);
                // Single throws if the save wrote more than one recipient row.
                Assert.Equal(sTo + ":0", w.Query("SELECT LOGIN_NAME, RECIPIENT_TYPE FROM SUBMITTAL_RECIPIENTS WHERE SUBMITTAL_ID = @p0", iId).Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1]).Single());
                // The type name is "Doc type <id>", so its last word is the id, e.g. "Doc type
                // 4217" gives "4217".
                string sTypeId = sDocType.Split(' ').Last();
                // Files sorts by name, matching asNames: each row has the type id, empty remarks,
                // the original path and the first content.
                Assert.Equal(asNames.Select(s => new[] { s, sTypeId, "", Path.Combine(sDir, s), "first " + s }).ToArray(), Files(w, iId));
                Assert.Equal(new[] { "NEW", "3" }, new[] { w.Get<TextBox>("txtStatus").Text, w.Get<TextBox>("txtNoOfFiles").Text });
                Assert.Equal(asNames.Select(s => s + ":" + sDocType), Enumerable.Range(0, Grid(w).RowCount).Select(i => Grid(w).GetRowCellValue(i, "ORIGINAL_F_NAME") + ":" + Grid(w).GetRowCellValue(i, "DOC_TYPE")));

                Press(w, "tsbEdit");
                // A second type is made here, so the grid dialog raised by the next button click
                // picks it; iOtherType is its id.
                sDocType = TestData.SubmittalDocType(w.Tools, out int iOtherType);
                // The handler is called directly with null sender and arguments, so it must act on
                // the focused row, row 2 (c.txt).
                Grid(w).FocusedRowHandle = 2;
                w.Call("rpDocumentType_ButtonClick", null, null);
                Assert.True(Grid(w).Columns["REMARKS"].OptionsColumn.AllowEdit);
                Grid(w).SetRowCellValue(2, "REMARKS", "Checked");
                Press(w, "tsbSave");
                Assert.Equal(new[] { "M_9271", "M_9271" }, w.Messages);
                // Only c.txt takes the new type and the remark; a.txt and b.txt keep the first
                // type.
                Assert.Equal(new[] { sTypeId, sTypeId, iOtherType + ":Checked" }, Files(w, iId).Select(r => r[0] == "c.txt" ? r[1] + ":" + r[2] : r[1]));
            }
        }

        [Fact]
        public void SaveWithoutToRecipientIsRefusedWithItsMessageAndWritesNothing()
        {
            using (WindowDriver w = Open())
            {
                Press(w, "tsbNew");
                w.Click("cmdOrderNo");
                w.Click("btnGenerateSubmittalNo");
                Press(w, "tsbSave");
                // The refused save leaves no submittal row for the project; COUNT comes back as a
                // 64-bit value, hence 0L.
                Assert.Equal(new[] { "M_1980" }, w.Messages);
                Assert.Equal(0L, w.Query("SELECT COUNT(*) FROM SUBMITTAL_MST WHERE ORDER_ID = @p0", p.OrderId).Rows[0][0]);
            }
        }

        [Fact]
        public void TwoFilesAreReplacedAtOnceFromAFolderOfNewFiles()
        {
            using (WindowDriver w = Open())
            {
                int iId = Create(w);
                string sNew = Path.Combine(sDir, "new");
                Directory.CreateDirectory(sNew);
                // Only a.txt and b.txt get new versions, so c.txt must stay as it was.
                foreach (string s in new[] { "a.txt", "b.txt" }) File.WriteAllText(Path.Combine(sNew, s), "second " + s);
                Press(w, "tsbEdit");
                // Rows 0 and 1 are a.txt and b.txt, the two files to replace.
                Grid(w).SetRowCellValue(0, "CHK", 1);
                Grid(w).SetRowCellValue(1, "CHK", 1);
                sFolderAnswer = sNew;
                ReplaceAnswer = f =>
                {
                    ((ToolStripItem)typeof(frmReplaceMultipleFiles).GetField("tsbtnSelectFolder", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(f)).PerformClick();
                    Press(f, "btnOK");
                    Press(f, "btnCancel");
                };
                Press(w, "tsbReplace");
                Assert.Equal(new[] { "M_9271", "M_9286" }, w.Messages);
                // Replaced rows take the new source path and the "second" content; c.txt keeps
                // both of its first values.
                Assert.Equal(new[] { new[] { "a.txt", Path.Combine(sNew, "a.txt"), "second a.txt" }, new[] { "b.txt", Path.Combine(sNew, "b.txt"), "second b.txt" }, new[] { "c.txt", Path.Combine(sDir, "c.txt"), "first c.txt" } },
                    Files(w, iId).Select(r => new[] { r[0], r[3], r[4] }));
                // Both replaced rows record the current login in REPLACED_BY.
                Assert.Equal(2L, w.Query("SELECT COUNT(*) FROM SUBMITTAL_DET WHERE SUBMITTAL_ID = @p0 AND REPLACED_BY = @p1", iId, w.Tools.LoginName).Rows[0][0]);
                // Both sides are sorted because the grid's row order after the replace is not what
                // is checked.
                Assert.Equal(new[] { Path.Combine(sNew, "a.txt"), Path.Combine(sNew, "b.txt"), Path.Combine(sDir, "c.txt") }.OrderBy(s => s),
                    Enumerable.Range(0, Grid(w).RowCount).Select(i => Grid(w).GetRowCellValue(i, "SOURCE_LOCATION").ToString()).OrderBy(s => s));
            }
        }

        [Fact]
        public void FilesAreDownloadedIntoAFolderOverFilesOfTheSameName()
        {
            using (WindowDriver w = Open())
            {
                Create(w);
                string sDown = Path.Combine(sDir, "down");
                Directory.CreateDirectory(sDown);
                // A file of the same name is already there, so the download must overwrite it.
                File.WriteAllText(Path.Combine(sDown, "a.txt"), "old");
                Press(w, "tsbEdit");
                w.Get<CheckBox>("chkSel").Checked = true;
                sFolderAnswer = sDown;
                Press(w, "tsbDownload");
                // The download reports its message asynchronously: up to 100 polls of 100 ms
                // (about 10 s), pumping messages until a second message arrives.
                for (int i = 0; i < 100 && w.Messages.Count < 2; i++) { System.Threading.Thread.Sleep(100); w.Pump(); }
                Assert.Equal(new[] { "M_9271", "M_9279" }, w.Messages);
                // All three files hold their stored content, including a.txt, which held "old".
                Assert.Equal(asNames.Select(s => "first " + s), asNames.Select(s => File.ReadAllText(Path.Combine(sDown, s))));
                Assert.True(w.Get<ToolStripItem>("tsbDownload").Visible);
            }
        }

        [Fact]
        public void GridIsExportedToExcelHtmlAndPdf()
        {
            using (WindowDriver w = Open())
            {
                Create(w);
                string sXls = Path.Combine(sDir, "grid.xls"), sHtml = Path.Combine(sDir, "grid.html"), sPdf = Path.Combine(sDir, "grid.pdf");
                sFileAnswer = sXls;
                w.Click("tsmiEXCEL");
                XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";
                // The Excel export is SpreadsheetML XML; each Row becomes an array of its Cell
                // texts, with the header row first.
                List<string[]> aRows = XDocument.Load(sXls).Descendants(ss + "Row").Select(r => r.Elements(ss + "Cell").Select(c => c.Value).ToArray()).ToList();
                // Columns are located by their grid captions, so the export's column order does
                // not matter.
                int iName = Array.IndexOf(aRows[0], Grid(w).Columns["ORIGINAL_F_NAME"].Caption), iType = Array.IndexOf(aRows[0], Grid(w).Columns["DOC_TYPE"].Caption);
                Assert.Equal(asNames.Select(s => s + ":" + sDocType), aRows.Skip(1).Select(r => r[iName] + ":" + r[iType]));
                sFileAnswer = sHtml;
                w.Click("tsmiHTML");
                string sText = File.ReadAllText(sHtml);
                Assert.All(asNames, s => Assert.Contains("<td>" + s + "</td>", sText));
                sFileAnswer = sPdf;
                w.Click("tsmiPDF");
                sText = File.ReadAllText(sPdf);
                // The PDF is read as text only to check its header and that each file name appears
                // in it.
                Assert.StartsWith("%PDF", sText);
                Assert.All(asNames, s => Assert.Contains(s, sText));
                // None of the three exports adds a message.
                Assert.Equal(new[] { "M_9271" }, w.Messages);
            }
        }

        [Fact]
        public void ReportIsAttachedShownAgainAfterRefreshAndDetached()
        {
            using (WindowDriver w = Open())
            {
                int iId = Create(w);
                sFileAnswer = Path.Combine(sDir, "report.txt");
                File.WriteAllText(sFileAnswer, "report");
                Press(w, "tsbEdit");
                // The attach uses sFileAnswer, so report.txt is stored and linked to the
                // submittal.
                Press(w, "tlcAttachReport");
                object oFileId = w.Query("SELECT REPORT_FILE_ID FROM SUBMITTAL_MST WHERE SUBMITTAL_ID = @p0", iId).Rows[0][0];
                Assert.Equal("report", File.ReadAllText(w.Query("SELECT VAULT_PATH FROM FILE_INDEX WHERE FILE_ID = @p0", oFileId).Rows[0][0].ToString()));
                Press(w, "tsbRefresh");
                DevExpress.XtraTreeList.TreeList xtlReport = w.Get<DevExpress.XtraTreeList.TreeList>("xtlReport");
                // After the refresh the report tree reloads the attached file from the database.
                Assert.Equal("report.txt", xtlReport.Nodes[0].GetValue("ORIGINAL_F_NAME"));
                Press(w, "tsbEdit");
                Press(w, "tlcDetach");
                // Create, attach, refresh and detach each add one message, in this order.
                Assert.Equal(new[] { "M_9271", "M_9290", "M_9285", "M_9265" }, w.Messages);
                Assert.Equal(DBNull.Value, w.Query("SELECT REPORT_FILE_ID FROM SUBMITTAL_MST WHERE SUBMITTAL_ID = @p0", iId).Rows[0][0]);
                Assert.Equal(0, xtlReport.Nodes.Count);
            }
        }

        [Fact]
        public void ViewOpensTheStoredSubmittalFileAndRefusesTheDocumentOfAnUnregisteredFile()
        {
            using (WindowDriver w = Open())
            {
                Create(w);
                Grid(w).SetRowCellValue(1, "CHK", 1);
                // The opener's log count before the click; Opened then waits for the entry after
                // it.
                int iOpened = TestData.OpenedCount();
                w.Click("tsbViewSubFile");
                // The viewed file is the stored copy of b.txt, the row checked above.
                Assert.Equal("first b.txt", File.ReadAllText(TestData.Opened(iOpened)));
                // with no saved view setting, the View button opens the stored file too, not the local file edited since
                TestData.Execute(w.Tools, "DELETE FROM USER_PERSONAL_SETTINGS WHERE LOGIN_NAME = @p0", w.Tools.LoginName);
                File.WriteAllText(Path.Combine(sDir, "b.txt"), "edited");
                w.Click("tsbView");
                Assert.Equal("first b.txt", File.ReadAllText(TestData.Opened(iOpened + 1)));
                w.Click("tsbViewWrenchDoc");
                w.Click("tsbWrenchDocDetails");
                // Both wrench-document items are refused with the same message, since b.txt is not
                // registered as a document.
                Assert.Equal(new[] { "M_9271", "M_9277", "M_9277" }, w.Messages);
            }
        }

        [Fact]
        public void ReplaceExistingDocumentMakesTheCheckedFileTheChosenDocumentsNewVersion()
        {
            using (WindowDriver w = Open())
            {
                int iId = Create(w);
                // The Documents grid dialog picks this number.
                sDocNo = TestData.Unique("REPL-") + "-X";
                int iDoc = TestData.Document(w.Tools, sDocNo, p.OrderId);
                Press(w, "tsbEdit");
                Grid(w).SetRowCellValue(1, "CHK", 1);
                // Pick document raises the Documents grid dialog, then Replace applies the choice
                // before the form is closed.
                ReplaceAnswer = f => { Press(f, "Pick document..."); Press(f, "Replace"); f.Close(); };
                Press(w, "tsbRegister");
                Press(w, "tsbReplaceExistingDocument");
                DataRow r = w.Query("SELECT D.VERSION_NO, D.FILE_ID, F.VAULT_PATH FROM DOC_INFO D JOIN FILE_INDEX F ON F.FILE_ID = D.FILE_ID WHERE D.IDOC_ID = @p0", iDoc).Rows[0];
                object oFileId = w.Query("SELECT D.SUBMITTAL_FILE_ID FROM SUBMITTAL_DET D JOIN FILE_INDEX F ON F.FILE_ID = D.SUBMITTAL_FILE_ID WHERE D.SUBMITTAL_ID = @p0 AND F.ORIGINAL_F_NAME = 'b.txt'", iId).Rows[0][0];
                // The document moves from version 1 to 2 and now points at the submittal's stored
                // b.txt file.
                Assert.Equal(new object[] { 2, oFileId, "first b.txt" }, new[] { r[0], r[1], File.ReadAllText(r[2].ToString()) });
                Assert.Equal(new[] { "M_9271" }, w.Messages);
            }
        }

        [Fact]
        public void RegisterNewDocumentShowsTheCheckedFilesAndRegistersThemInTheSubmittalsOrder()
        {
            using (WindowDriver w = Open())
            {
                int iId = Create(w);
                Press(w, "tsbEdit");
                Grid(w).SetRowCellValue(0, "CHK", 1);
                Grid(w).SetRowCellValue(2, "CHK", 1);
                // The prefix keeps the registered document numbers unique across runs; sShown
                // records what the dialog offered.
                string sPfx = TestData.Unique("REG-"), sShown = null;
                ReplaceAnswer = f =>
                {
                    DataGridViewRow[] aRows = f.Controls.OfType<DataGridView>().Single().Rows.Cast<DataGridViewRow>().ToArray();
                    sShown = string.Join(" ", aRows.Select(x => x.Cells["FILE_PATH"].FormattedValue + ":" + x.Cells["DOC_NO"].FormattedValue));
                    // Prefixes each suggested number, e.g. "a" becomes "REG-4201a".
                    foreach (DataGridViewRow x in aRows) x.Cells["DOC_NO"].Value = sPfx + x.Cells["DOC_NO"].Value;
                    Press(f, "Register");
                    f.Close();
                };
                Press(w, "tsbRegister");
                Press(w, "tsbRegisterNewDocument");
                // Only the checked rows a.txt and c.txt are offered, each with its file name
                // without extension as the suggested number.
                Assert.Equal("a.txt:a c.txt:c", sShown);
                // Both documents are registered under the submittal's project and sorted by
                // DOC_NO.
                Assert.Equal(new[] { sPfx + "a:a.txt:" + p.OrderId, sPfx + "c:c.txt:" + p.OrderId }, w.Query("SELECT D.DOC_NO, F.ORIGINAL_F_NAME, D.ORDER_ID FROM DOC_INFO D JOIN FILE_INDEX F ON F.FILE_ID = D.FILE_ID"
                    + " JOIN SUBMITTAL_DET S ON S.FILE_ID = D.FILE_ID WHERE S.SUBMITTAL_ID = @p0 ORDER BY 1", iId).Rows.Cast<DataRow>().Select(x => x[0] + ":" + x[1] + ":" + x[2]));
            }
        }

        [Fact]
        public void SubmitMailsTheSubmittalsFilesAsAttachments()
        {
            using (WindowDriver w = Open())
            using (SmtpSink oSink = new SmtpSink(w.Tools))
            {
                Create(w);
                Press(w, "tsbSubmit");
                // WaitFor(1) waits for one mail; Single fails if more arrive.
                string sData = oSink.WaitFor(1).Mails.Single().Data;
                // Each attachment carries the Base64 of its stored content after its filename
                // header and a blank line.
                Assert.All(asNames, s => Assert.Contains("filename=" + s + "\r\n\r\n" + Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes("first " + s)), sData));
            }
        }
    }
}
