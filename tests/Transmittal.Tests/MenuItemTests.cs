/*
 * Drives the transmittal window's remaining menu and toolbar items through WindowDriver and checks
 * what each one leaves behind: database rows, files on disk, or print jobs. Each test seeds a
 * transmittal with TestData and opens it through the ShowTransmittal call. It then sets w.Answer
 * to fill or dismiss whatever dialogs the item opens, clicks the item, and queries the tables it
 * writes. Printed swaps PrintManager.Printer for a recorder for the length of one click and puts
 * the previous delegate back afterwards. Files the tests write go into one shared temp folder,
 * each under a unique name so that runs don't collide.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using Xunit;

namespace Transmittal.Tests
{
    /// <summary>The transmittal window's remaining menu items: print, print request, personal folder, custom properties,
    /// stamps, comment and specter files, reference documents.</summary>
    [Collection("Windows")]
    public class MenuItemTests
    {
        /// <summary>
        /// One folder shared by every file these tests create. It is created on demand and never
        /// emptied here, so each file name is made unique instead.
        /// </summary>
        static readonly string sDir = Path.Combine(Path.GetTempPath(), "MenuItemTests");

        /// <summary>A saved transmittal with a document per number, shown in the window with the first document focused.</summary>
        static int Show(WindowDriver w, params string[] saDocNos)
        {
            // Seeds a saved transmittal of the first transmittal type, with one document per
            // number and empty arrays in both user lists. With no numbers, as in the print-request
            // refusal test, the transmittal has no documents at all.
            int iTransId = TestData.Transmittal(w.Tools, TestData.TransmittalType(w.Tools, 0), new string[0], new string[0], saDocNos);
            // Loads the saved transmittal into the window. The menu items clicked afterwards act
            // on this shown transmittal and its focused document.
            w.Call("ShowTransmittal", iTransId);
            return iTransId;
        }

        /// <summary>
        /// Rows[0] throws when the number is unknown, so a missing document fails the test instead
        /// of yielding a default id.
        /// </summary>
        static int DocId(WindowDriver w, string sDocNo) => Convert.ToInt32(w.Query("SELECT IDOC_ID FROM DOC_INFO WHERE DOC_NO = @p0", sDocNo).Rows[0][0]);

        /// <summary>
        /// The unique token is put in front of the given name, so the file keeps its ending (for
        /// example "comments.txt"). Later assertions compare that file name with
        /// FILE_INDEX.ORIGINAL_F_NAME.
        /// </summary>
        static string LocalFile(string sName, string sText)
        {
            // CreateDirectory does nothing when the folder already exists, so calling it for every
            // file is harmless.
            Directory.CreateDirectory(sDir);
            string sPath = Path.Combine(sDir, TestData.Unique("f") + sName);
            File.WriteAllText(sPath, sText);
            return sPath;
        }

        /// <summary>
        /// Searches depth-first by caption: it checks the control's own buttons first, then
        /// recurses into each child container. It returns null when no button matches, so a
        /// PerformClick on the result would throw.
        /// </summary>
        static Button FindButton(Control c, string sText) =>
            c.Controls.OfType<Button>().FirstOrDefault(b => b.Text == sText) ?? c.Controls.Cast<Control>().Select(x => FindButton(x, sText)).FirstOrDefault(b => b != null);

        /// <summary>The print jobs the code hands to the printer while a menu item runs: name, copies and the lines printed.</summary>
        static List<Tuple<string, int, List<string>>> Printed(WindowDriver w, string sItem)
        {
            // Each entry holds the job's DocumentName, its copy count and the lines of its
            // FilePrintDocument.
            var lJobs = new List<Tuple<string, int, List<string>>>();
            // Keeps the current printer delegate so it can be put back after the click.
            Action<System.Drawing.Printing.PrintDocument> oPrinter = Document.PrintManager.Printer;
            // The recorder casts every job to FilePrintDocument, so a job of another type would
            // throw inside the click.
            Document.PrintManager.Printer = d => lJobs.Add(Tuple.Create(d.DocumentName, (int)d.PrinterSettings.Copies, ((Document.FilePrintDocument)d).Lines.ToList()));
            // The finally block restores the delegate even when the click throws, so a failing
            // test leaves no recorder behind for the next test in the collection.
            try { w.Click(sItem); }
            finally { Document.PrintManager.Printer = oPrinter; }
            return lJobs;
        }

        [Fact]
        public void PrintPrintsTheTransmittalReport()
        {
            using (var w = new WindowDriver())
            {
                string sNo = TestData.Unique("TR-");
                Directory.CreateDirectory(sDir);
                string sReport = Path.Combine(sDir, TestData.Unique("Report") + ".xlsx");
                // Builds a one-row report workbook with "Transmittal" in A1 and the number in B1.
                // The printed line checked below is these two cells joined by two spaces.
                using (var oBook = new XLWorkbook())
                {
                    var oSheet = oBook.AddWorksheet("Report");
                    oSheet.Cell("A1").Value = "Transmittal"; oSheet.Cell("B1").Value = sNo;
                    oBook.SaveAs(sReport);
                }
                int iTransId = TestData.Transmittal(w.Tools, TestData.TransmittalType(w.Tools, 0), new string[0], new string[0], TestData.Unique("DOC-"));
                // The report file is linked before ShowTransmittal, so the transmittal that is
                // shown already carries it.
                TestData.Execute(w.Tools, "UPDATE TRANSMITTAL_MST SET REPORT_FILE_ID = @p0 WHERE TRANS_ID = @p1", TestData.StoredFile(w.Tools, sReport), iTransId);
                w.Call("ShowTransmittal", iTransId);
                var lJobs = Printed(w, "cmdPrint");
                Assert.Empty(w.Messages);
                // There must be exactly one job, and its only line is "Transmittal", two spaces,
                // and the number.
                Assert.Equal(new[] { "Transmittal  " + sNo }, Assert.Single(lJobs).Item3);
            }
        }

        [Fact]
        public void PrintRequestPrintsTheFileOfEachDocument()
        {
            using (var w = new WindowDriver())
            {
                string sA = TestData.Unique("DOC-"), sB = TestData.Unique("DOC-");
                Show(w, sA, sB);
                var lJobs = Printed(w, "printRequestToolStripMenuItem");
                Assert.Empty(w.Messages);
                // Each job's name is "<number>.txt" and its single line is "Document <number>", as
                // the seeded document files hold. The jobs are sorted because their order is not
                // part of the check.
                Assert.Equal(new[] { sA + ".txt: Document " + sA, sB + ".txt: Document " + sB }, lJobs.Select(j => j.Item1 + ": " + string.Join("/", j.Item3)).OrderBy(s => s));
                // Every file is printed as exactly one copy.
                Assert.All(lJobs, j => Assert.Equal(1, j.Item2));
            }
        }

        [Fact]
        public void PrintRequestWithoutDocumentsIsRefusedWithItsMessage()
        {
            using (var w = new WindowDriver())
            {
                // Called without numbers, so the transmittal has no documents.
                Show(w);
                var lJobs = Printed(w, "printRequestToolStripMenuItem");
                // The refusal comes before any job reaches the printer.
                Assert.Empty(lJobs);
                Assert.Contains("There should be at least one document added to Transmittal, to raise print request", w.Messages);
            }
        }

        [Fact]
        public void SendToPersonalFolderPutsTheTransmittalInTheUsersFolderOnce()
        {
            using (var w = new WindowDriver())
            {
                int iTransId = Show(w, TestData.Unique("DOC-"));
                // Clicked twice: the second click must find the existing entry and add no second
                // row.
                w.Click("sendToPersonalFolderToolStripMenuItem");
                w.Click("sendToPersonalFolderToolStripMenuItem");
                // Exactly one folder entry for this transmittal under the admin login's folder.
                Assert.Equal(1, Convert.ToInt32(w.Query("SELECT COUNT(*) FROM PERSONAL_FOLDER_OBJECTS O INNER JOIN PERSONAL_FOLDER F ON F.FOLDER_ID = O.FOLDER_ID WHERE F.LOGIN_NAME = 'admin' AND O.OBJECT_ID = @p0", iTransId).Rows[0][0]));
                // One message per click, in the order of the clicks.
                Assert.Equal(new[] { "Sent to your personal folder.", "It is already in your personal folder." }, w.Messages);
            }
        }

        [Fact]
        public void CustomPropertiesOfASavedTransmittalAreStored()
        {
            using (var w = new WindowDriver())
            {
                string sField = TestData.Unique("CP_REF");
                int iTransId = Show(w, TestData.Unique("DOC-"));
                // Adds a uniquely named column to the custom-property detail table, which gives
                // the property a place to be stored. Every run adds another column.
                TestData.Execute(w.Tools, "ALTER TABLE CUSTOM_TRANSMITTAL_CHAR_DETAILS ADD " + sField + " varchar(50)");
                int iClassId = Convert.ToInt32(w.Query("INSERT INTO CUSTOM_CLASS_MSTR DEFAULT VALUES RETURNING CLASS_ID").Rows[0][0]);
                // Defines one mandatory property, "Client reference", with data type '1', stored
                // in the new column.
                TestData.Execute(w.Tools, "INSERT INTO CUSTOM_CHAR_MSTR (CHAR_NAME, CLASS_ID, FIELD_NAME, DATA_TYPE, LOV_TYPE, IS_MANDATORY) VALUES ('Client reference', @p0, @p1, '1', 0, 1)", iClassId, sField);
                // Links the class to object type 23 and to the shown transmittal type, whose id
                // the window keeps in txtTT.AccessibleName.
                TestData.Execute(w.Tools, "INSERT INTO CUSTOM_OBJ_TYPE_CLASS_LINK (CLASS_ID, OBJ_TYPE, OBJ_TYPE_ID) VALUES (@p0, 23, @p1)", iClassId, Convert.ToInt32(w.Get<Control>("txtTT").AccessibleName));
                // Every other dialog gets OK. The Custom Properties dialog gets its first grid
                // row's value set and its own OK button pressed, and returning null leaves the
                // closing to that click.
                w.Answer = f =>
                {
                    if (f.Text != "Custom Properties") return DialogResult.OK;
                    DataGridView g = f.Controls.OfType<DataGridView>().First();
                    g.Rows[0].Cells["CHAR_VALUE"].Value = "CR-17";
                    FindButton(f, "OK").PerformClick();
                    return null;
                };
                w.Click("tSBtn_CustomProps");
                // The typed value must land in the added column, on the row for this transmittal
                // and object type 23.
                Assert.Equal("CR-17", w.Query("SELECT " + sField + " FROM CUSTOM_TRANSMITTAL_CHAR_DETAILS WHERE OBJECT_ID = @p0 AND OBJECT_TYPE = 23", iTransId).Rows[0][0]);
            }
        }

        [Fact]
        public void StampIsAffixedOnTheSelectedDocumentAndOnTheReport()
        {
            using (var w = new WindowDriver())
            {
                string sDoc = TestData.Unique("DOC-");
                int iTransId = TestData.Transmittal(w.Tools, TestData.TransmittalType(w.Tools, 0), new string[0], new string[0], sDoc);
                int iReport = TestData.StoredFile(w.Tools, LocalFile("report.txt", "Report"));
                TestData.Execute(w.Tools, "UPDATE TRANSMITTAL_MST SET REPORT_FILE_ID = @p0 WHERE TRANS_ID = @p1", iReport, iTransId);
                // The report file is set in the table before the transmittal is shown, so the
                // stamp finds it.
                w.Call("ShowTransmittal", iTransId);
                // The toolbar drop-down is opened first, then its Stamp item is clicked.
                w.Click("tsbAffixStamp");
                w.Click("tsmiStamp");
                int iDocFile = Convert.ToInt32(w.Query("SELECT FILE_ID FROM DOC_INFO WHERE DOC_NO = @p0", sDoc).Rows[0][0]);
                DataTable oDt = w.Query("SELECT FILE_ID, STAMPED_BY FROM FILE_STAMP WHERE FILE_ID IN (@p0, @p1) ORDER BY FILE_ID", iDocFile, iReport);
                // Both files must get a stamp row. Ordered by FILE_ID, the expected ids are the
                // smaller and then the larger of the two, whichever was stored first.
                Assert.Equal(new[] { Math.Min(iDocFile, iReport), Math.Max(iDocFile, iReport) }, oDt.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])));
                Assert.All(oDt.Rows.Cast<DataRow>(), r => Assert.Equal("admin", r[1].ToString()));
                Assert.Empty(w.Messages);
            }
        }

        [Fact]
        public void CommentFileIsStoredAndAssociatedWithTheDocument()
        {
            using (var w = new WindowDriver())
            {
                string sDoc = TestData.Unique("DOC-");
                Show(w, sDoc);
                string sFile = LocalFile("comments.txt", "Comments on " + sDoc);
                // AnswerFileDialog fills a file picker with the path and reports that it handled
                // the dialog (null result). Any other dialog gets OK.
                w.Answer = f => WindowDriver.AnswerFileDialog(f, sFile) ? (DialogResult?)null : DialogResult.OK;
                // Opens the document-detail menu, then its comment-file item.
                w.ClickMenu("mnuDocDet", "mnuCommentFile");
                DataTable oDt = w.Query("SELECT A.ASSOCIATION_TYPE, A.LINK_OBJECT_INT_REV_NO, F.ORIGINAL_F_NAME FROM DOC_INFO_ASSO A INNER JOIN FILE_INDEX F ON F.FILE_ID = A.FILE_ID WHERE A.LINK_OBJECT_ID = @p0", DocId(w, sDoc));
                // Expects exactly one association row: type 8, internal revision 1, and the local
                // file's name as the stored original name.
                Assert.Equal(new object[] { 8, 1, Path.GetFileName(sFile) }, Assert.Single(oDt.Rows.Cast<DataRow>()).ItemArray);
                // The only message shown is this key.
                Assert.Equal(new[] { "M_1745" }, w.Messages);
            }
        }

        [Fact]
        public void SpecterFileIsAttachedAndCopiedOut()
        {
            using (var w = new WindowDriver())
            {
                string sDoc = TestData.Unique("DOC-");
                Show(w, sDoc);
                string sFile = LocalFile("specter.pdf", "%PDF specter of " + sDoc);
                w.Answer = f => WindowDriver.AnswerFileDialog(f, sFile) ? (DialogResult?)null : DialogResult.OK;
                w.ClickMenu("mnuDocDet", "mnuSpectorFile");
                DataTable oDt = w.Query("SELECT A.ASSOCIATION_TYPE, F.ORIGINAL_F_NAME FROM DOC_INFO_ASSO A INNER JOIN FILE_INDEX F ON F.FILE_ID = A.FILE_ID WHERE A.LINK_OBJECT_ID = @p0", DocId(w, sDoc));
                // Expects a single association row of type 4 that carries the attached file's
                // name.
                Assert.Equal(new object[] { 4, Path.GetFileName(sFile) }, Assert.Single(oDt.Rows.Cast<DataRow>()).ItemArray);
                string sOut = Path.Combine(sDir, TestData.Unique("out"));
                Directory.CreateDirectory(sOut);
                // The folder dialog is answered with the fresh, empty output folder.
                w.Answer = f => WindowDriver.AnswerFolderDialog(f, sOut) ? (DialogResult?)null : DialogResult.OK;
                w.ClickMenu("mnuDocDet", "copySpecterToolStripMenuItem");
                // The copy keeps the original file name and its exact content.
                Assert.Equal("%PDF specter of " + sDoc, File.ReadAllText(Path.Combine(sOut, Path.GetFileName(sFile))));
            }
        }

        [Fact]
        public void AutoAttachSpecterFilesRaisesAConversionRequestPerDocument()
        {
            using (var w = new WindowDriver())
            {
                string sDoc = TestData.Unique("DOC-");
                int iTransId = Show(w, sDoc);
                // No dialog is answered here; the item runs without input.
                w.ClickMenu("mnuDocDet", "mnuAutoAttachSpecterFilesToolStripMenuItem");
                DataTable oDt = w.Query("SELECT R.STATUS, R.OBJECT_ASSO_TYPE FROM PDF_CONVERSION_REQUEST R WHERE R.OBJECT_TYPE = 13 AND R.OBJECT_ID = @p0", iTransId);
                // Expects one request for the transmittal (object type 13), with status 0 and the
                // association type stored as the text "0".
                Assert.Equal(new object[] { 0, "0" }, Assert.Single(oDt.Rows.Cast<DataRow>()).ItemArray);
                // The window also shows that release is blocked while the conversion runs.
                Assert.Equal("Transmittal is not ready for release. PDF conversion in progress...", w.Get<Control>("lblPDFWorkProcessing").Text);
            }
        }

        [Fact]
        public void NewReferenceDocumentIsRegisteredAndReferred()
        {
            using (var w = new WindowDriver())
            {
                string sDoc = TestData.Unique("DOC-"), sRef = TestData.Unique("REF-");
                Show(w, sDoc);
                string sFile = LocalFile("reference.txt", "Reference");
                // The Add Document form's text boxes are private fields, so they are set by
                // reflection before Register is pressed. Any other dialog gets OK.
                w.Answer = f =>
                {
                    if (!(f is Document.frmAddDocument)) return DialogResult.OK;
                    foreach (var v in new[] { Tuple.Create("txtFile", sFile), Tuple.Create("txtNo", sRef), Tuple.Create("txtTitle", "Reference document") })
                        ((TextBox)typeof(Document.frmAddDocument).GetField(v.Item1, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(f)).Text = v.Item2;
                    FindButton(f, "Register").PerformClick();
                    return null;
                };
                w.ClickMenu("mnuDocDet", "tsmiNewRef");
                // The new reference number must now exist as a document and be linked to the
                // focused document exactly once.
                Assert.Equal(1, Convert.ToInt32(w.Query("SELECT COUNT(*) FROM DOC_REF_DOC WHERE IDOC_ID = @p0 AND REF_IDOC_ID = @p1", DocId(w, sDoc), DocId(w, sRef)).Rows[0][0]));
            }
        }

        [Fact]
        public void ExistingReferenceDocumentIsReferred()
        {
            using (var w = new WindowDriver())
            {
                string sDoc = TestData.Unique("DOC-"), sRef = TestData.Unique("DOC-");
                Show(w, sDoc, sRef);
                // The document list dialog is answered by picking the second document; everything
                // else gets OK.
                w.Answer = f => f is Nucleus_GateWay.GridDialog ? WindowDriver.Pick(f, sRef) : DialogResult.OK;
                w.ClickMenu("mnuDocDet", "tsmiExstngRef");
                DataTable oDt = w.Query("SELECT REF_IDOC_ID, REF_INT_REV_NO, DOC_INT_REV_NO FROM DOC_REF_DOC WHERE IDOC_ID = @p0", DocId(w, sDoc));
                // Expects one reference row pointing at the second document, with revision 1 on
                // both sides.
                Assert.Equal(new object[] { DocId(w, sRef), 1, 1 }, Assert.Single(oDt.Rows.Cast<DataRow>()).ItemArray);
            }
        }
    }
}
