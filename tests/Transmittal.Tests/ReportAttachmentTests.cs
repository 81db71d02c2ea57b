/*
 * Drives the transmittal window through WindowDriver to check its report and attachment features
 * end to end. ExcelTemplate and WordTemplate build a template file, and Template stores it with
 * one mapping row per field. TestData then creates a transmittal whose type uses that template,
 * and each test opens it by typing its number. Menu clicks and direct handler calls do the work;
 * the tests check REPORT_FILE_ID, TRANSMITTAL_ATTACHMENT rows and the stored file copied back out.
 * Any dialog the window raises is answered by the w.Answer delegate, which a test replaces before
 * each step that needs a different answer.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Xunit;

namespace Transmittal.Tests
{
    /// <summary>The transmittal report (from its type's template), attachments and circulation details.</summary>
    [Collection("Windows")]
    public class ReportAttachmentTests
    {
        /// <summary>
        /// Scratch folder shared by every test in the class, so each helper creates it before
        /// writing into it. File names come from TestData.Unique so that repeated runs do not
        /// collide.
        /// </summary>
        static readonly string sDir = Path.Combine(Path.GetTempPath(), "ReportAttachmentTests");

        /// <summary>An Excel template with header cells and a detail section, stored and mapped (TRANSMITTAL_TEMPLATE, ..._MAPPING); returns its id.</summary>
        static int ExcelTemplate(Shared.Tools oTools)
        {
            Directory.CreateDirectory(sDir);
            string sPath = Path.Combine(sDir, TestData.Unique("Template") + ".xlsx");
            using (var oBook = new XLWorkbook())
            {
                var oSheet = oBook.AddWorksheet("Report");
                // Labels sit in column A and the mapping below puts each header value beside its
                // label in column B.
                oSheet.Cell("A1").Value = "Number"; oSheet.Cell("A2").Value = "Date"; oSheet.Cell("A3").Value = "To"; oSheet.Cell("A4").Value = "CC";
                oSheet.Cell("A6").Value = "Document"; oSheet.Cell("B6").Value = "Description"; oSheet.Cell("C6").Value = "Revision";
                oSheet.Cell("A9").Value = "End";
                oBook.SaveAs(sPath);
            }
            // Each triple is the field name, the target cell and a detail flag: "0" means a header
            // value written once, and "1" means a value repeated per document starting at row 7.
            return Template(oTools, sPath, new[] { "TRANS_REF_NO", "B1", "0" }, new[] { "CREATED_ON", "B2", "0" }, new[] { "TO", "B3", "0" }, new[] { "CC", "B4", "0" },
                new[] { "DOC_NO", "A7", "1" }, new[] { "DOC_DESCRIPTION", "B7", "1" }, new[] { "REV_NO_VALUE", "C7", "1" });
        }

        /// <summary>
        /// Stores the file, inserts a template row with INSERT_NEW_ROW = 1, reads the new id back
        /// by name and adds one mapping row per triple. The name is the unique file name without
        /// its extension, so the lookup finds only this template.
        /// </summary>
        static int Template(Shared.Tools oTools, string sPath, params string[][] aMap)
        {
            string sName = Path.GetFileNameWithoutExtension(sPath);
            TestData.Execute(oTools, "INSERT INTO TRANSMITTAL_TEMPLATE (INSERT_NEW_ROW, TEMPLATE_FILE_ID, TEMPLATE_NAME) VALUES (1, @p0, @p1)", TestData.StoredFile(oTools, sPath), sName);
            int iTemplateId = Convert.ToInt32(TestData.Query(oTools, "SELECT TEMPLATE_ID FROM TRANSMITTAL_TEMPLATE WHERE TEMPLATE_NAME = @p0", sName).Rows[0][0]);
            // For a .docx the target doubles as BOOKMARK_DOC, and for an .xlsx the sheet name is
            // "Report"; the other value stays empty. FIELD_DESC repeats the field name, and
            // CUSTOM_PROPERTY and SORT_ORDER are 0.
            foreach (string[] m in aMap)
                TestData.Execute(oTools, "INSERT INTO TRANSMITTAL_TEMPLATE_MAPPING (TEMPLATE_ID, FIELD_NAME, FIELD_DESC, TARGET_LOCATION, BOOKMARK_DOC, DETAIL_SECTION, CUSTOM_PROPERTY, SHEET_NAME_XL, SORT_ORDER) VALUES (@p0, @p1, @p1, @p2, @p3, @p4, 0, @p5, 0)",
                    iTemplateId, m[0], m[1], sPath.EndsWith(".docx") ? m[1] : "", Convert.ToInt32(m[2]), sPath.EndsWith(".xlsx") ? "Report" : "");
            return iTemplateId;
        }

        /// <summary>
        /// Copies a stored file into a fresh folder through DocumentTools.Copy_File, which must
        /// return 1. The path passed by ref comes back as the copied file's path; the report test
        /// checks its file name.
        /// </summary>
        static string VaultFile(WindowDriver w, int iFileId)
        {
            string sCopy = Path.Combine(sDir, TestData.Unique("read"));
            Directory.CreateDirectory(sCopy);
            string sErr = string.Empty;
            // The tools go into a local because the constructor takes them by ref, and a property
            // cannot be passed by ref.
            Shared.Tools oTools = w.Tools;
            Assert.Equal(1, new Utilities.DocumentTools(ref oTools).Copy_File(iFileId, ref sCopy, ref sErr));
            return sCopy;
        }

        /// <summary>Opens a transmittal as a user does: its number typed into the number box, then Enter.</summary>
        static string Open(WindowDriver w, int iTransId)
        {
            // The number is read from TRANSMITTAL_MST so that the box gets exactly what a user
            // would type.
            string sNo = w.Query("SELECT TRANS_REF_NO FROM TRANSMITTAL_MST WHERE TRANS_ID = @p0", iTransId).Rows[0][0].ToString();
            w.Type("txtTN", sNo);
            // The KeyDown handler is invoked directly with Enter. Afterwards the box's Tag holds
            // the loaded transmittal's id, which is what the assert uses to confirm the load.
            w.Call("txtTN_KeyDown", w.Get<Control>("txtTN"), new KeyEventArgs(Keys.Enter));
            Assert.Equal(iTransId.ToString(), w.Get<Control>("txtTN").Tag?.ToString());
            return sNo;
        }

        static int ReportFileId(WindowDriver w, int iTransId)
        {
            object o = w.Query("SELECT REPORT_FILE_ID FROM TRANSMITTAL_MST WHERE TRANS_ID = @p0", iTransId).Rows[0][0];
            // A null REPORT_FILE_ID becomes 0, so tests can assert 0 after a detach or a failed
            // generation.
            return o == DBNull.Value ? 0 : Convert.ToInt32(o);
        }

        /// <summary>
        /// One window session covers the whole report life cycle, and the steps depend on each
        /// other. The copy saved at sCopy is what the final attach uploads, and the verified
        /// check-in must give a new file id.
        /// </summary>
        [Fact]
        public void ReportFromExcelTemplateIsGeneratedViewedCopiedCheckedOutInDetachedAndAttached()
        {
            using (var w = new WindowDriver())
            {
                string sTo = TestData.User(w.Tools, "To Person"), sCc = TestData.User(w.Tools, "Cc Person");
                string sType = TestData.TransmittalType(w.Tools, ExcelTemplate(w.Tools));
                string sDocA = TestData.Unique("DOC-A"), sDocB = TestData.Unique("DOC-B");
                int iTransId = TestData.Transmittal(w.Tools, sType, new[] { sTo }, new[] { sCc }, sDocA, sDocB);
                string sNo = Open(w, iTransId);

                // The count is taken before the click, so Opened(iOpened) gives the first file
                // opened after it.
                int iOpened = TestData.OpenedCount();
                w.ClickMenu("mnuReport", "tsmiGenerateReport");
                int iFileId = ReportFileId(w, iTransId);
                // The window's messages are joined into the failure text to show why no report was
                // stored.
                Assert.True(iFileId > 0, string.Join("|", w.Messages));
                Assert.Equal(1, w.Get<DevExpress.XtraTreeList.TreeList>("xtlReport").Nodes.Count);
                string sReport = VaultFile(w, iFileId);
                Assert.Equal(sNo + ".xlsx", Path.GetFileName(sReport));
                using (var oBook = new XLWorkbook(sReport))
                {
                    var oSheet = oBook.Worksheet("Report");
                    Assert.Equal(sNo, oSheet.Cell("B1").GetString());
                    Assert.Equal(new DateTime(2026, 3, 14, 9, 30, 0), DateTime.Parse(oSheet.Cell("B2").GetString(), System.Globalization.CultureInfo.InvariantCulture));
                    Assert.Equal("To Person", oSheet.Cell("B3").GetString());
                    Assert.Equal("Cc Person(1 copies)", oSheet.Cell("B4").GetString()); // the copies stored (TestData.Transmittal), kept by the save before the report
                    Assert.Equal(new[] { sDocA, "Description of " + sDocA, "A" }, new[] { oSheet.Cell("A7").GetString(), oSheet.Cell("B7").GetString(), oSheet.Cell("C7").GetString() });
                    Assert.Equal(new[] { sDocB, "Description of " + sDocB, "A" }, new[] { oSheet.Cell("A8").GetString(), oSheet.Cell("B8").GetString(), oSheet.Cell("C8").GetString() });
                    // "End" was in A9 under a single detail row 7. The two documents fill rows 7
                    // and 8, so with INSERT_NEW_ROW one row is inserted and "End" moves down to
                    // A10.
                    Assert.Equal("End", oSheet.Cell("A10").GetString());
                }
                // Generating the report also opens it.
                Assert.EndsWith(sNo + ".xlsx", TestData.Opened(iOpened));

                iOpened = TestData.OpenedCount();
                w.ClickMenu("mnuReport", "tsmiView");
                // Viewing opens a file whose bytes equal the stored report's.
                Assert.Equal(File.ReadAllBytes(sReport), File.ReadAllBytes(TestData.Opened(iOpened)));

                string sCopy = Path.Combine(sDir, TestData.Unique("copy") + ".xlsx");
                // Returning null leaves the dialog to close with the sCopy path that
                // AnswerFileDialog entered in the file dialog; every other prompt gets Yes. This
                // delegate stays in place through the attach step below.
                w.Answer = f => WindowDriver.AnswerFileDialog(f, sCopy) ? (DialogResult?)null : DialogResult.Yes;
                w.ClickMenu("mnuReport", "tsmiCopy");
                Assert.Equal(File.ReadAllBytes(sReport), File.ReadAllBytes(sCopy));
                Assert.Contains("M_1745", w.Messages);

                iOpened = TestData.OpenedCount();
                // Checking out to verify must raise no message, so the message count is compared
                // before and after.
                int iMessages = w.Messages.Count;
                w.ClickMenu("mnuReport", "tsmiCheckOutToVerify");
                string sOut = TestData.Opened(iOpened);
                Assert.Equal(iMessages, w.Messages.Count);
                // The checked-out file lies under LocalUserAppDataPath\CheckOut\<transmittal
                // id>\<number>.xlsx.
                Assert.Equal(Path.Combine(w.Tools.LocalUserAppDataPath, "CheckOut", iTransId.ToString(), sNo + ".xlsx"), sOut);
                // Writing "Verified" into D1 lets the checked-in file be told apart from the
                // generated one.
                using (var oBook = new XLWorkbook(sOut)) { oBook.Worksheet("Report").Cell("D1").Value = "Verified"; oBook.Save(); }
                w.ClickMenu("mnuReport", "tsmiCheckinVerifiedReport");
                int iVerifiedId = ReportFileId(w, iTransId);
                // The check-in stores a new file and points REPORT_FILE_ID at it.
                Assert.NotEqual(iFileId, iVerifiedId);
                using (var oBook = new XLWorkbook(VaultFile(w, iVerifiedId))) Assert.Equal("Verified", oBook.Worksheet("Report").Cell("D1").GetString());
                Assert.Contains("M_3140", w.Messages);

                w.ClickMenu("mnuReport", "tsmiDetach");
                // Detaching clears REPORT_FILE_ID to null, which maps to 0, and empties the report
                // list.
                Assert.Equal(0, ReportFileId(w, iTransId));
                Assert.Equal(0, w.Get<DevExpress.XtraTreeList.TreeList>("xtlReport").Nodes.Count);
                Assert.Contains("M_3142", w.Messages);

                // The file dialog is still answered with sCopy, so the attached bytes are those of
                // the first generated report, not the verified one.
                w.ClickMenu("mnuReport", "tsmiAttachReport");
                int iAttachedId = ReportFileId(w, iTransId);
                Assert.True(iAttachedId > 0);
                Assert.Equal(File.ReadAllBytes(sCopy), File.ReadAllBytes(VaultFile(w, iAttachedId)));
                Assert.Equal(1, w.Get<DevExpress.XtraTreeList.TreeList>("xtlReport").Nodes.Count);
            }
        }

        /// <summary>A Word template: header fields at bookmarks in paragraphs, the detail fields' bookmarks in one table row.</summary>
        static int WordTemplate(Shared.Tools oTools)
        {
            // The template file goes into the scratch folder under a unique name before it is
            // stored.
            Directory.CreateDirectory(sDir);
            string sPath = Path.Combine(sDir, TestData.Unique("Template") + ".docx");
            using (var oDoc = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Create(sPath, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                // Bookmark ids must be unique in the document. Each call to Marked increments
                // iMark, and its BookmarkEnd reuses the same id to pair with its start.
                int iMark = 0;
                // The label run is followed by an empty bookmark, so a value placed at the
                // bookmark follows the label; the test expects "Number: " + number.
                Func<string, string, DocumentFormat.OpenXml.OpenXmlElement[]> Marked = (sLabel, sName) => new DocumentFormat.OpenXml.OpenXmlElement[] { new W.Run(new W.Text(sLabel)),
                    new W.BookmarkStart { Name = sName, Id = (++iMark).ToString() }, new W.BookmarkEnd { Id = iMark.ToString() } };
                // Names starting with "bm" become cells holding only a bookmark, and any other
                // name becomes plain header text.
                Func<string, W.TableCell> Cell = sName => new W.TableCell(new W.Paragraph(sName.StartsWith("bm") ? Marked("", sName) : new DocumentFormat.OpenXml.OpenXmlElement[] { new W.Run(new W.Text(sName)) }));
                oDoc.AddMainDocumentPart().Document = new W.Document(new W.Body(
                    new W.Paragraph(Marked("Number: ", "bmNo")), new W.Paragraph(Marked("To: ", "bmTo")),
                    new W.Table(new W.TableRow(Cell("Document"), Cell("Revision")), new W.TableRow(Cell("bmDocNo"), Cell("bmRev")))));
            }
            // The targets are bookmark names, and flag "1" marks the two fields whose bookmarks
            // sit in the table row.
            return Template(oTools, sPath, new[] { "TRANS_REF_NO", "bmNo", "0" }, new[] { "TO", "bmTo", "0" }, new[] { "DOC_NO", "bmDocNo", "1" }, new[] { "REV_NO_VALUE", "bmRev", "1" });
        }

        /// <summary>
        /// The single bookmarked table row must come out once per document, while the paragraph
        /// bookmarks are filled once.
        /// </summary>
        [Fact]
        public void ReportFromWordTemplateFillsTheBookmarksAndOneTableRowPerDocument()
        {
            using (var w = new WindowDriver())
            {
                string sTo = TestData.User(w.Tools, "Word Reader");
                string sDocA = TestData.Unique("WDOC-A"), sDocB = TestData.Unique("WDOC-B");
                int iTransId = TestData.Transmittal(w.Tools, TestData.TransmittalType(w.Tools, WordTemplate(w.Tools)), new[] { sTo }, new string[0], sDocA, sDocB);
                string sNo = Open(w, iTransId);
                w.ClickMenu("mnuReport", "tsmiGenerateReport");
                int iFileId = ReportFileId(w, iTransId);
                Assert.True(iFileId > 0, string.Join("|", w.Messages));
                string sReport = VaultFile(w, iFileId);
                Assert.Equal(sNo + ".docx", Path.GetFileName(sReport));
                using (var oDoc = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Open(sReport, false))
                {
                    W.Body oBody = oDoc.MainDocumentPart.Document.Body;
                    // Elements takes only paragraphs that are direct children of the body, so
                    // paragraphs inside table cells are not counted.
                    Assert.Equal(new[] { "Number: " + sNo, "To: Word Reader" }, oBody.Elements<W.Paragraph>().Select(p => p.InnerText).ToArray());
                    // InnerText joins the cell texts with no separator, which gives
                    // "DocumentRevision" for the header row. That row is followed by one row per
                    // document with revision "A".
                    Assert.Equal(new[] { "DocumentRevision", sDocA + "A", sDocB + "A" }, oBody.Descendants<W.TableRow>().Select(r => r.InnerText).ToArray());
                }
            }
        }

        [Fact]
        public void TypeWithoutTemplateGivesItsMessageAndNoReport()
        {
            using (var w = new WindowDriver())
            {
                // Passing 0 to TransmittalType gives a type with no template.
                int iTransId = TestData.Transmittal(w.Tools, TestData.TransmittalType(w.Tools, 0), new[] { TestData.User(w.Tools, "No Template") }, new string[0], TestData.Unique("NDOC-"));
                Open(w, iTransId);
                w.ClickMenu("mnuReport", "tsmiGenerateReport");
                // Without a template, generation shows M_7215, stores nothing and leaves the
                // report list empty.
                Assert.Contains("M_7215", w.Messages);
                Assert.Equal(0, ReportFileId(w, iTransId));
                Assert.Equal(0, w.Get<DevExpress.XtraTreeList.TreeList>("xtlReport").Nodes.Count);
            }
        }

        /// <summary>
        /// The drag handlers are called directly with hand-built event arguments instead of a real
        /// drag.
        /// </summary>
        [Fact]
        public void OneFileDroppedOnTheReportOrAttachmentListIsAttached()
        {
            using (var w = new WindowDriver())
            {
                int iTransId = TestData.Transmittal(w.Tools, TestData.TransmittalType(w.Tools, 0), new[] { TestData.User(w.Tools, "Drop Reader") }, new string[0], TestData.Unique("DDOC-"));
                Open(w, iTransId);
                Directory.CreateDirectory(sDir);
                string sFile = Path.Combine(sDir, TestData.Unique("dropped") + ".txt");
                File.WriteAllText(sFile, "Dropped");
                // The data carries the given paths as FileDrop, allows Copy and starts with effect
                // None, so DragEnter must set Copy itself.
                Func<string[], DragEventArgs> Drop = a => new DragEventArgs(new DataObject(DataFormats.FileDrop, a), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);
                DragEventArgs e = Drop(new[] { sFile });
                w.Call("xtlReport_DragEnter", null, e);
                Assert.Equal(DragDropEffects.Copy, e.Effect);

                // Two paths, even the same file twice, are rejected with exactly one message and
                // no report.
                w.Call("xtlReport_DragDrop", null, Drop(new[] { sFile, sFile }));
                Assert.Equal(new[] { "M_17400" }, w.Messages);
                Assert.Equal(0, ReportFileId(w, iTransId));
                // A single dropped file becomes the report, and its content is read back from
                // storage.
                w.Call("xtlReport_DragDrop", null, Drop(new[] { sFile }));
                Assert.Equal("Dropped", File.ReadAllText(VaultFile(w, ReportFileId(w, iTransId))));

                // The first frmAddAttachment gets its OK clicked; iStep keeps a later call from
                // clicking again. Returning null leaves that dialog open until the queued click,
                // and other prompts get Yes.
                int iStep = 0;
                w.Answer = f =>
                {
                    if (!(f is frmAddAttachment)) return DialogResult.Yes;
                    // btnOK is private and is read by reflection. BeginInvoke queues the click so
                    // it runs inside the dialog's modal loop.
                    if (iStep++ == 0) f.BeginInvoke((Action)(((Button)typeof(frmAddAttachment).GetField("btnOK", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(f)).PerformClick));
                    return null;
                };
                w.Call("xtlAttachment_DragDrop", null, Drop(new[] { sFile }));
                // Single also asserts that exactly one attachment row exists.
                Assert.Equal(Path.GetFileName(sFile), Attachments(w, iTransId).Rows.Cast<DataRow>().Single()["ORIGINAL_F_NAME"]);
            }
        }

        /// <summary>
        /// The LEFT JOIN keeps attachment rows that have no FILE_INDEX row, giving them a null file
        /// name.
        /// </summary>
        static DataTable Attachments(WindowDriver w, int iTransId) =>
            w.Query("SELECT TA.FILE_ID, TA.IDOC_ID, TA.DESCRIPTION, FI.ORIGINAL_F_NAME FROM TRANSMITTAL_ATTACHMENT TA LEFT JOIN FILE_INDEX FI ON FI.FILE_ID = TA.FILE_ID WHERE TA.TRANS_ID = @p0 ORDER BY TA.FILE_ID", iTransId);

        /// <summary>
        /// A file, an existing document and a new document are attached, and then the plain file
        /// attachment is viewed, copied and deleted.
        /// </summary>
        [Fact]
        public void FileExistingAndNewDocumentAreAttachedThenViewedCopiedAndDeleted()
        {
            using (var w = new WindowDriver())
            {
                string sDoc = TestData.Unique("ADOC-");
                int iTransId = TestData.Transmittal(w.Tools, TestData.TransmittalType(w.Tools, 0), new[] { TestData.User(w.Tools, "Attachment Reader") }, new string[0], sDoc);
                Open(w, iTransId);
                var xtlAttachment = w.Get<DevExpress.XtraTreeList.TreeList>("xtlAttachment");
                Directory.CreateDirectory(sDir);
                string sFile = Path.Combine(sDir, TestData.Unique("notes") + ".txt");
                File.WriteAllText(sFile, "Notes for the transmittal");

                // iStep counts the clicks: the first call clicks Browse and the second clicks OK.
                // The file dialog that Browse opens is answered with sFile.
                int iStep = 0;
                w.Answer = f =>
                {
                    if (WindowDriver.AnswerFileDialog(f, sFile)) return null;
                    if (!(f is frmAddAttachment)) return DialogResult.Yes;
                    Func<string, Control> Field = sName => (Control)typeof(frmAddAttachment).GetField(sName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(f);
                    // Browse for the file, then confirm once the dialog shows it.
                    if (iStep == 0 || (iStep == 1 && Field("txtFile").Text == sFile))
                        f.BeginInvoke((Action)(((Button)Field(iStep++ == 0 ? "btnBrows" : "btnOK")).PerformClick));
                    return null;
                };
                w.ClickMenu("cmnuAttachment", "tsmiAttach");
                // The window is enabled again once the modal dialog has closed.
                Assert.True(w.Window.Enabled);
                DataTable oDt = Attachments(w, iTransId);
                Assert.Single(oDt.Rows);
                Assert.Equal(Path.GetFileName(sFile), oDt.Rows[0]["ORIGINAL_F_NAME"]);
                // A plain file attachment carries no document id.
                Assert.Equal(DBNull.Value, oDt.Rows[0]["IDOC_ID"]);
                Assert.StartsWith("Attached by admin on ", oDt.Rows[0]["DESCRIPTION"].ToString());
                int iFileId = Convert.ToInt32(oDt.Rows[0]["FILE_ID"]);

                w.Answer = f =>
                {
                    // The search dialog gets the document number in its first text box, and then
                    // its AcceptButton is clicked through the queue.
                    if (!(f is Nucleus_GateWay.GridDialog)) return DialogResult.Yes;
                    f.Controls.OfType<TextBox>().First().Text = sDoc;
                    f.BeginInvoke((Action)(() => ((Button)f.AcceptButton).PerformClick()));
                    return null;
                };
                w.Click("tssbAddAttachment");
                w.Click("tsmiExistingDocument");
                oDt = Attachments(w, iTransId);
                Assert.Equal(2, oDt.Rows.Count);
                DataRow oDocRow = oDt.Select("IDOC_ID IS NOT NULL").Single();
                // The existing-document attachment takes both the document's IDOC_ID and its
                // FILE_ID from DOC_INFO.
                Assert.Equal(w.Query("SELECT IDOC_ID, FILE_ID FROM DOC_INFO WHERE DOC_NO = @p0", sDoc).Rows[0].ItemArray, new[] { oDocRow["IDOC_ID"], oDocRow["FILE_ID"] });
                Assert.Equal(2, xtlAttachment.Nodes.Count);
                // the list has room for a row beside its scroll bars
                ListView oList = xtlAttachment.Controls.OfType<ListView>().Single();
                Assert.True(oList.ClientSize.Height - SystemInformation.HorizontalScrollBarHeight >= oList.GetItemRect(0).Height);

                string sNewDoc = TestData.Unique("NEWDOC-");
                w.Answer = f =>
                {
                    if (!(f is Document.frmAddDocument)) return DialogResult.Yes;
                    Func<string, TextBox> Box = sName => (TextBox)typeof(Document.frmAddDocument).GetField(sName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(f);
                    // On a later call for the same form the fields are already filled, so
                    // returning null avoids clicking Register a second time.
                    if (Box("txtNo").Text == sNewDoc) return null;
                    Box("txtFile").Text = sFile;
                    Box("txtNo").Text = sNewDoc;
                    // The Register button is found by its text among the buttons in the form's
                    // FlowLayoutPanels.
                    f.BeginInvoke((Action)(f.Controls.OfType<FlowLayoutPanel>().SelectMany(p => p.Controls.OfType<Button>()).First(b => b.Text == "Register").PerformClick));
                    return null;
                };
                w.Click("tssbAddAttachment");
                w.Click("tsmiNewAttachment");
                Assert.Equal(w.Query("SELECT IDOC_ID FROM DOC_INFO WHERE DOC_NO = @p0", sNewDoc).Rows[0][0], Attachments(w, iTransId).Rows.Cast<DataRow>().Last()["IDOC_ID"]);
                Assert.Equal(3, xtlAttachment.Nodes.Count);

                // Focusing the plain file's node makes view, copy and delete act on it; the ids
                // are compared as strings.
                xtlAttachment.FocusedNode = xtlAttachment.Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>().First(n => n["FILE_ID"].ToString() == iFileId.ToString());
                int iOpened = TestData.OpenedCount();
                w.ClickMenu("cmnuAttachment", "tsmiViewAttachment");
                Assert.Equal("Notes for the transmittal", File.ReadAllText(TestData.Opened(iOpened)));

                string sCopy = Path.Combine(sDir, TestData.Unique("copy") + ".txt");
                w.Answer = f => WindowDriver.AnswerFileDialog(f, sCopy) ? (DialogResult?)null : DialogResult.Yes;
                w.ClickMenu("cmnuAttachment", "tsmiCopyAttachment");
                Assert.Equal("Notes for the transmittal", File.ReadAllText(sCopy));

                // The delegate set above answers Yes to the delete confirmation.
                w.ClickMenu("cmnuAttachment", "tsmiDeleteAttachment");
                oDt = Attachments(w, iTransId);
                Assert.Equal(2, oDt.Select("IDOC_ID IS NOT NULL").Length);
                Assert.Empty(oDt.Select("FILE_ID = " + iFileId));
                // Deleting also removes the FILE_INDEX row, while both document attachments stay.
                Assert.Empty(w.Query("SELECT FILE_ID FROM FILE_INDEX WHERE FILE_ID = @p0", iFileId).Rows);
                Assert.Equal(2, xtlAttachment.Nodes.Count);
            }
        }

        [Fact]
        public void CirculationCopiesOfUsersAndAGroupAreStoredShownAgainAndKeptByAnEditSave()
        {
            using (var w = new WindowDriver())
            {
                string sTo1 = TestData.User(w.Tools, "Circ To"), sTo2 = TestData.User(w.Tools, "Circ To2"), sCc = TestData.User(w.Tools, "Circ Cc"), sGroup = TestData.Unique("Group ");
                TestData.Project p = TestData.ProjectWithType(w.Tools, 3, sTo1, sTo2, sCc);
                TestData.Execute(w.Tools, "INSERT INTO USER_GROUP_MSTR (GROUP_DESC) VALUES (@p0)", sGroup);
                // Copies per login. The fill loop indexes this by each grid row's LOGIN_NAME, so
                // every user row must have an entry here.
                var aCopies = new System.Collections.Generic.Dictionary<string, int> { { sTo1, 3 }, { sTo2, 1 }, { sCc, 2 } };
                // F reads a private field of the form by reflection, and View casts that field to
                // a GridView.
                Func<Form, string, object> F = (f, s) => f.GetType().GetField(s, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(f);
                Func<Form, string, DevExpress.XtraGrid.Views.Grid.GridView> View = (f, s) => (DevExpress.XtraGrid.Views.Grid.GridView)F(f, s);
                string[] saUsers = null, saGroups = null;
                // the dialog as the user leaves it: copies typed for the users, on the groups' tab the group added (User Groups) with its copies, OK
                Func<Form, DialogResult?> Fill = f =>
                {
                    // In the group list, column 0 of the row whose column 1 text is sGroup is set
                    // to 1, and then OK is clicked.
                    if (f is Utilities.frmGroupList g)
                    {
                        DataGridView oGrid = g.Controls.OfType<DataGridView>().First();
                        oGrid.Rows.Cast<DataGridViewRow>().First(r => r.Cells[1].Value.ToString() == sGroup).Cells[0].Value = 1;
                        g.Controls.OfType<FlowLayoutPanel>().First().Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
                        return null;
                    }
                    // The Tag marks the circulation dialog as filled, so later calls for it return
                    // null without filling it again. Forms that are neither dialog get Yes.
                    if (!(f is frmCircultionDetails) || f.Tag != null) return f is frmCircultionDetails ? null : (DialogResult?)DialogResult.Yes;
                    f.Tag = "filled";
                    var gv = View(f, "gridView");
                    for (int i = 0; i < gv.RowCount; i++) gv.SetRowCellValue(i, "NO_OF_COPIES", aCopies[gv.GetDataRow(i)["LOGIN_NAME"].ToString()]);
                    // Queued to run inside the dialog's loop: switch to the group tab, add the
                    // group (which opens frmGroupList, answered above), give it 5 copies and click
                    // OK.
                    f.BeginInvoke((Action)(() =>
                    {
                        ((TabControl)F(f, "tab_Circulation")).SelectedTab = (TabPage)F(f, "tbpUserGroup");
                        ((Button)F(f, "btnAddGroup")).PerformClick();
                        View(f, "gvGroupCirculation").SetRowCellValue(0, "NO_OF_COPIES", 5);
                        ((Button)F(f, "btnOk")).PerformClick();
                    }));
                    return null;
                };
                // Records the users and groups the dialog shows as text, then cancels so that
                // nothing changes.
                Func<Form, DialogResult?> Read = f =>
                {
                    if (!(f is frmCircultionDetails)) return DialogResult.Yes;
                    saUsers = ((DataView)((DevExpress.XtraGrid.GridControl)F(f, "grdCirculationDetails")).DataSource).Cast<DataRowView>().Select(r => r["LOGIN_NAME"] + "/" + r["USER_NAME"] + "/" + r["NO_OF_COPIES"]).ToArray();
                    saGroups = ((DataView)((DevExpress.XtraGrid.GridControl)F(f, "grdGroupCirculationDetails")).DataSource).Cast<DataRowView>().Select(r => r["GROUP_DESC"] + "/" + r["NO_OF_COPIES"]).ToArray();
                    return DialogResult.Cancel;
                };
                // a new transmittal: category, type, To and CC users; circulation details; saved
                w.Get<ComboBox>("cboTC").SelectedIndex = 2;
                // The type search dialog is answered by picking the project's type code.
                w.Answer = f => f is Nucleus_GateWay.GridDialog ? WindowDriver.Pick(f, p.TypeCode) : DialogResult.Yes;
                w.Click("cmdTT");
                w.Type("txtToUers", sTo1 + ";" + sTo2);
                w.Type("txtCCUsers", sCc);
                w.Answer = Fill;
                w.Click("tsmiCirculationDetails");
                w.Answer = f => DialogResult.Yes;
                w.Click("cmdSave");
                Assert.Equal("M_4240", w.Messages.Last());
                // After the save, the new transmittal's id is in the number box's Tag.
                int iTransId = Convert.ToInt32(w.Get<Control>("txtTN").Tag);
                // reopened, edited (description only) and saved: the copies stay as set
                w.Click("cmdClear");
                Open(w, iTransId);
                w.Click("btnEdit");
                w.Type("txtDescription", "Circulated");
                w.Click("cmdSave");
                Assert.Equal("M_4240", w.Messages.Last());
                // Sorting by TO_CC_DL descending and then by copies descending gives the CC row (2
                // copies) first, then the To rows with 3 and 1 copies.
                Assert.Equal(new[] { sCc + ":2", sTo1 + ":3", sTo2 + ":1" }, w.Query("SELECT USER_ID, NO_OF_COPIES FROM TRANS_TO_CC_DL_DET WHERE TRANS_ID = @p0 ORDER BY TO_CC_DL DESC, NO_OF_COPIES DESC", iTransId).Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1]));
                // the dialog shows them again
                w.Click("btnEdit");
                w.Answer = Read;
                w.Click("tsmiCirculationDetails");
                // A null saUsers means Read never ran; the messages show what the window did
                // instead.
                Assert.True(saUsers != null, string.Join("|", w.Messages));
                // Both sides are sorted because the grid's row order is not asserted.
                Assert.Equal(new[] { sTo1 + "/Circ To/3", sTo2 + "/Circ To2/1", sCc + "/Circ Cc/2" }.OrderBy(x => x), saUsers.OrderBy(x => x));
                Assert.Equal(new[] { sGroup + "/5" }, saGroups);
            }
        }
    }
}
