/*
 * Tests that drive the transmittal window through WindowDriver and check how documents get onto a
 * transmittal and what is saved. Each test first seeds the database through TestData with this
 * class's oTools, then opens a window and sets w.Answer to decide how each modal dialog is
 * answered. It clicks the window's controls and checks three things: the grid rows, the message
 * codes WindowDriver records, and the rows in TRANSMITTAL_MST, TRANS_DOC_DET and TRANS_QUEUE.
 * Answer is read on every timer tick while a dialog is open, so it must be set before the click
 * that opens that dialog.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using Shared;
using Xunit;

namespace Transmittal.Tests
{
    // Documents of a transmittal: added from the document search and the transmittal queue, edited, removed and saved
    // (TRANS_DOC_DET); viewed, shown and copied out through the grid's menu.
    [Collection("Windows")]
    public class TransmittalDocumentTests
    {
        /// <summary>
        /// Seeds and queries test data; the window holds its own Tools, reached as w.Tools.
        /// </summary>
        readonly Tools oTools = new Tools();

        /// <summary>
        /// Builds an answer that filters each list dialog by sFilter and confirms it, and says Yes
        /// to every other dialog; Pick returns null so the list dialog closes through its own OK
        /// button.
        /// </summary>
        static Func<Form, DialogResult?> PickIn(string sFilter) => f => f is Nucleus_GateWay.GridDialog ? WindowDriver.Pick(f, sFilter) : DialogResult.Yes;

        /// <summary>Opens the transmittal through the window's open dialog and starts editing it.</summary>
        static void OpenForEdit(WindowDriver w, int iTransId)
        {
            // The open dialog lists transmittals by reference number, so the number is looked up
            // from the id; Rows[0] throws if no transmittal has that id.
            w.Answer = PickIn(TestData.Query(w.Tools, "SELECT TRANS_REF_NO FROM TRANSMITTAL_MST WHERE TRANS_ID = @p0", iTransId).Rows[0][0].ToString());
            w.Click("cmdTN");
            // Answer is switched to Yes so that the dialogs of btnEdit are not sent to Pick.
            w.Answer = f => DialogResult.Yes;
            w.Click("btnEdit");
        }

        /// <summary>Selects (and focuses) the grid row of a document; returns its handle.</summary>
        static int Select(GridView gv, string sDocNo)
        {
            // Takes handles 0 to RowCount-1 as the data rows, and First throws if no row has the
            // number.
            int iRow = Enumerable.Range(0, gv.RowCount).First(i => gv.GetDataRow(i)["DOC_NO"].ToString() == sDocNo);
            // Clears the selection first so that only this row is selected; cmdDI removes the
            // selected rows.
            gv.ClearSelection();
            gv.FocusedRowHandle = iRow;
            gv.SelectRow(iRow);
            return iRow;
        }

        /// <summary>
        /// Builds a transmittal to receive back, adds two searched documents and one new single
        /// document, edits one line, removes another and saves. It then edits and saves again, and
        /// checks that Clear followed by Create starts empty.
        /// </summary>
        [Fact]
        public void DocumentsAreAddedFromSearchAndSingleEditedRemovedAndSaved()
        {
            string sAnn = TestData.User(oTools, "Ann"), sBob = TestData.User(oTools, "Bob");
            // the project has two types of the category: the second one is picked
            TestData.Project p = TestData.OtherType(oTools, TestData.ProjectWithType(oTools, 1, sAnn, sBob), 1);
            // The two searched documents share the prefix sSearch, so a filter on it lists just
            // those two; sSingle has its own prefix.
            string sSearch = TestData.Unique("S"), sD1 = sSearch + "-1", sD2 = sSearch + "-2", sSingle = TestData.Unique("N");
            TestData.Document(oTools, sD1, p.OrderId);
            TestData.Document(oTools, sD2, p.OrderId);
            string sFile = Path.Combine(Path.GetTempPath(), sSingle + ".txt");
            File.WriteAllText(sFile, "single");
            const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic;
            Func<Form, string, TextBox> Box = (f, s) => (TextBox)typeof(Document.frmAddDocument).GetField(s, Any).GetValue(f);
            using (var w = new WindowDriver())
            {
                // Captured by the answer below, so each list dialog is filtered by the value set
                // just before its click.
                string sFilter = null;
                List<string> lPickers = new List<string>();
                // Records the title of every list dialog in lPickers; M_17488 is answered No and
                // every other message Yes.
                w.Answer = f => { if (f is Nucleus_GateWay.GridDialog) { lPickers.Add(f.Text); return WindowDriver.Pick(f, sFilter); } return w.Messages.LastOrDefault() == "M_17488" ? DialogResult.No : DialogResult.Yes; };
                // Create: Receive Back, project, its type, To and CC users
                w.Get<ComboBox>("cboTC").SelectedValue = 1;
                // Each pair is a button and the filter its list dialog gets; sFilter must be set
                // before the click because the dialog reads it when it opens.
                foreach (string[] a in new[] { new[] { "cmdON", p.OrderNo }, new[] { "cmdTT", p.TypeCode }, new[] { "cmdTo", sAnn }, new[] { "cmdCC", sBob } })
                {
                    sFilter = a[1];
                    w.Click(a[0]);
                }
                // two documents from the search into the empty grid: no type picker; the type, its status and the recipients are kept
                lPickers.Clear();
                sFilter = sSearch;
                w.Click("cmdDocSearch");
                Assert.Equal(new[] { "Documents" }, lPickers);
                Assert.Equal(new[] { p.TypeCode, p.LcsDesc }, new[] { "txtTT", "txtLCS" }.Select(s => w.Get<TextBox>(s).Text));
                // Split('(')[0] keeps the text before the first parenthesis, which the users'
                // boxes append to each name.
                Assert.Equal(new[] { sAnn, sBob }, new[] { "txtToUers", "txtCCUsers" }.Select(s => w.Get<Control>(s).Text.Split('(')[0]));
                // Single Document: an empty number is refused and stores no file, then the document is registered
                long lFiles = Convert.ToInt64(TestData.Query(oTools, "SELECT COUNT(*) FROM FILE_INDEX").Rows[0][0]);
                // Runs on each timer tick while the add form is open, using its Tag as state. With
                // Tag null, the number is left empty, Tag becomes "empty" and Register is pressed.
                // Once the refusal message is recorded, the number is set, Tag becomes "filled"
                // and Register is pressed again. After that nothing is done. Returning null leaves
                // the form to close itself.
                w.Answer = f =>
                {
                    if (!(f is Document.frmAddDocument)) return DialogResult.OK;
                    if (f.Tag == null || ("empty".Equals(f.Tag) && w.Messages.Contains("The document number is empty.")))
                    {
                        Box(f, "txtFile").Text = sFile;
                        Box(f, "txtNo").Text = f.Tag == null ? "" : sSingle;
                        f.Tag = f.Tag == null ? "empty" : "filled";
                        // Queued with BeginInvoke so that the Register click, and any message box
                        // it opens, runs after this answer call has returned.
                        f.BeginInvoke((Action)(() => ((FlowLayoutPanel)typeof(Document.DocForm).GetField("oButtons", Any).GetValue(f)).Controls.OfType<Button>().First(b => b.Text == "Register").PerformClick()));
                    }
                    return null;
                };
                w.Click("cmdSingleDoc");
                Assert.Equal(lFiles + 1, Convert.ToInt64(TestData.Query(oTools, "SELECT COUNT(*) FROM FILE_INDEX").Rows[0][0]));
                GridView gv = w.Get<GridView>("gvTransmittalDocs");
                // Searched documents come first in search order and the single document comes
                // last.
                Assert.Equal(new[] { sD1, sD2, sSingle }, Enumerable.Range(0, gv.RowCount).Select(i => gv.GetDataRow(i)["DOC_NO"].ToString()));
                // Copies, print size and remarks; one document removed
                w.Answer = f => DialogResult.Yes;
                // Only the sD1 line is edited, so the others keep their defaults.
                int iRow = Select(gv, sD1);
                gv.SetRowCellValue(iRow, "COPIES", 3);
                gv.SetRowCellValue(iRow, "PRINT_SIZE", "A3");
                gv.SetRowCellValue(iRow, "REMARKS", "for review");
                // Selecting sD2 makes it the line that cmdDI removes.
                Select(gv, sD2);
                w.Click("cmdDI");
                w.Click("cmdSave");
                Assert.Equal("M_4240", w.Messages.Last());
                // The saved transmittal's id is read from the Tag of the number box.
                int iTrans = Convert.ToInt32(w.Get<TextBox>("txtTN").Tag);
                DataTable oDt = TestData.Query(oTools, "SELECT DI.DOC_NO, TDD.COPIES, TDD.PRINT_SIZE, TDD.REMARKS FROM TRANS_DOC_DET TDD INNER JOIN DOC_INFO DI ON DI.IDOC_ID = TDD.IDOC_ID WHERE TDD.TRANS_ID = @p0 ORDER BY TDD.SL_NO", iTrans);
                // string.Join turns null or DBNull values into empty text, so "sSingle:1::" means
                // one copy with no print size and no remarks; sD2 is absent because it was
                // removed.
                Assert.Equal(new[] { sD1 + ":3:A3:for review", sSingle + ":1::" }, oDt.Rows.Cast<DataRow>().Select(r => string.Join(":", r.ItemArray)));
                // TO_CC_DL is 0 for the To user and 1 for the CC user.
                Assert.Equal(new[] { sAnn + ":0", sBob + ":1" }, TestData.Query(oTools, "SELECT USER_ID, TO_CC_DL FROM TRANS_TO_CC_DL_DET WHERE TRANS_ID = @p0 ORDER BY TO_CC_DL", iTrans).Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1]));
                // The master row keeps the second type's code and its LCS code, not those of the
                // first type.
                Assert.Equal(new object[] { p.TypeCode, p.LcsCode }, TestData.Query(oTools, "SELECT TRANS_TYPE_CODE, LCS_CODE FROM TRANSMITTAL_MST WHERE TRANS_ID = @p0", iTrans).Rows[0].ItemArray);
                // Edit after the save: a remark changed and saved
                w.Click("btnEdit");
                gv.SetRowCellValue(Select(gv, sSingle), "REMARKS", "edited");
                w.Click("cmdSave");
                // From the first M_4240 on, exactly two messages follow and both are M_4240, so
                // the second save raised no other message.
                Assert.Equal(new[] { "M_4240", "M_4240" }, w.Messages.SkipWhile(m => m != "M_4240"));
                Assert.Equal("edited", TestData.Query(oTools, "SELECT TDD.REMARKS FROM TRANS_DOC_DET TDD INNER JOIN DOC_INFO DI ON DI.IDOC_ID = TDD.IDOC_ID WHERE TDD.TRANS_ID = @p0 AND DI.DOC_NO = @p1", iTrans, sSingle).Rows[0][0]);
                // Clear, then Create: the next transmittal starts with no document
                w.Click("cmdClear");
                w.Click("cmdCreate");
                // Create leaves the type empty, so it is picked again before the empty grid is
                // checked.
                w.Answer = f => f is Nucleus_GateWay.GridDialog ? WindowDriver.Pick(f, p.TypeCode) : DialogResult.Yes;
                w.Click("cmdTT");
                Assert.Equal(p.TypeCode, w.Get<TextBox>("txtTT").Text);
                Assert.Equal(0, w.Get<GridView>("gvTransmittalDocs").RowCount);
            }
        }

        /// <summary>
        /// Starts, extends and reopens transmittals from queued documents through cTrans. It checks
        /// that a taken entry is skipped, that a saved document is not taken twice, and that
        /// removing a line or deleting the transmittal opens its entry again.
        /// </summary>
        [Fact]
        public void QueuedDocumentsStartANewTransmittalOfTheirProject()
        {
            string sAnn = TestData.User(oTools, "Ann");
            TestData.Project p = TestData.ProjectWithType(oTools, 2, sAnn);
            string sDoc = TestData.Unique("Q");
            int iDoc = TestData.Document(oTools, sDoc, p.OrderId), iDoc2 = TestData.Document(oTools, TestData.Unique("Q"), p.OrderId);
            int iQueue = TestData.QueueEntry(oTools, iDoc, 1, "admin"), iQueue2 = TestData.QueueEntry(oTools, iDoc2, 1, "admin");
            int iQueue3 = TestData.QueueEntry(oTools, TestData.Document(oTools, TestData.Unique("Q"), p.OrderId), 1, "admin");
            using (var w = new WindowDriver())
            {
                Tools oT = w.Tools;
                DataSet oDsQueue = new DataSet();
                string sObjType = "DOC", sErr = string.Empty;
                // Loads the queued DOC entries into oDsQueue; two copies are made before trimming
                // so each call below gets its own set.
                new cTrans(ref oT).GetTransObjects(ref oDsQueue, ref sObjType, ref sErr);
                DataSet oDsQueue2 = oDsQueue.Copy(), oDsQueue3 = oDsQueue.Copy();
                // Select returns an array, so rows can be removed while it is walked; this leaves
                // only iQueue.
                foreach (DataRow r in oDsQueue.Tables[0].Select("QUEUE_ID <> " + iQueue)) oDsQueue.Tables[0].Rows.Remove(r);
                foreach (DataRow r in oDsQueue2.Tables[0].Select("QUEUE_ID <> " + iQueue2)) oDsQueue2.Tables[0].Rows.Remove(r);
                // Keeps iQueue and iQueue3; iQueue3 is marked taken below, so only iQueue should
                // reach the grid.
                foreach (DataRow r in oDsQueue3.Tables[0].Select("QUEUE_ID <> " + iQueue + " AND QUEUE_ID <> " + iQueue3)) oDsQueue3.Tables[0].Rows.Remove(r);
                // the third entry is taken by another transmittal meanwhile: the user is told it was not added
                TestData.Execute(oTools, "UPDATE TRANS_QUEUE SET STATUS = 1 WHERE QUEUE_ID = @p0", iQueue3);
                new cTrans(ref oT).CreateNewTrans(oDsQueue3, "DOC", p.OrderId, 1);
                // Lets the window process what CreateNewTrans queued before its controls are read.
                w.Pump();
                // Project filled in, category index 1, one line (iQueue only) and Create disabled.
                Assert.Equal(new object[] { p.OrderNo, 1, 1, false }, new object[] { w.Get<Control>("txtON").Text, w.Get<ComboBox>("cboTC").SelectedIndex, w.Get<GridView>("gvTransmittalDocs").RowCount, w.Get<ToolStripItem>("cmdCreate").Enabled });
                Assert.EndsWith("M_8", w.Messages.Last());
                w.Answer = f => f is Nucleus_GateWay.GridDialog ? WindowDriver.Pick(f, p.TypeCode) : DialogResult.Yes;
                w.Click("cmdTT");
                w.Answer = f => f is Nucleus_GateWay.GridDialog ? WindowDriver.Pick(f, p.LcsCode) : DialogResult.Yes;
                w.Click("btnLCS");
                w.Type("txtToUers", sAnn);
                w.Click("cmdSave");
                // Read after the save so the number assigned to the new transmittal is picked
                // below.
                string sNo = w.Get<Control>("txtTN").Text;
                GridView gv = w.Get<GridView>("gvTransmittalDocs");
                // the saved document is not taken for a second transmittal
                w.Click("cmdClear");
                new cTrans(ref oT).CreateNewTrans(oDsQueue, "DOC", p.OrderId, 1);
                w.Pump();
                // Same entry as before, now saved on a transmittal: no line is added and M_7916 is
                // shown.
                Assert.Equal(new object[] { 0, "M_7916" }, new object[] { gv.RowCount, w.Messages.Last() });
                // the user's other queued document goes to the transmittal picked, in the cleared window, and is saved with it
                w.Click("cmdClear");
                // AddToTrans asks for the target transmittal in a list dialog, filtered here by
                // the saved number.
                w.Answer = PickIn(sNo);
                new cTrans(ref oT).AddToTrans(oDsQueue2, "DOC", p.OrderId, 1);
                w.Pump();
                w.Answer = f => DialogResult.Yes;
                w.Click("cmdSave");
                // Both queue entries are now lines of the one transmittal, in the order they were
                // added.
                Assert.Equal(new[] { iQueue, iQueue2 }, TestData.Query(oTools, "SELECT TDD.QUEUE_ID FROM TRANS_DOC_DET TDD INNER JOIN TRANSMITTAL_MST TM ON TM.TRANS_ID = TDD.TRANS_ID WHERE TM.TRANS_REF_NO = @p0 ORDER BY TDD.SL_NO",
                    sNo).Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])));
                // removed from it (Edit, Remove, Save), it can be taken again
                w.Click("btnEdit");
                Select(gv, sDoc);
                w.Click("cmdDI");
                w.Click("cmdSave");
                w.Click("cmdClear");
                new cTrans(ref oT).CreateNewTrans(oDsQueue, "DOC", p.OrderId, 1);
                w.Pump();
                // After its line was removed and saved, iQueue's document is offered again as one
                // line.
                Assert.Equal(1, gv.RowCount);
                // the transmittal deleted, the other document's entry is open again
                w.Answer = f => f is Nucleus_GateWay.GridDialog ? WindowDriver.Pick(f, sNo) : w.Messages.LastOrDefault() == "M_789" ? DialogResult.No : DialogResult.Yes;
                w.Click("cmdClear");
                w.Click("cmdTN");
                w.Click("cmdDelete");
                // Deleting the transmittal sets the queue status of its remaining entry back to 0.
                Assert.Equal(0, TestData.Query(oTools, "SELECT STATUS FROM TRANS_QUEUE WHERE QUEUE_ID = @p0", iQueue2).Rows[0][0]);
            }
        }

        /// <summary>
        /// Of three project documents, one has a workflow run and a queue entry, one has only a
        /// workflow run, and one has neither; only the first may come from the workspace.
        /// </summary>
        [Fact]
        public void FromTheWorkspaceOnlyDocumentsQueuedByTheirWorkflowAreAdded()
        {
            string sAnn = TestData.User(oTools, "Ann");
            TestData.Project p = TestData.ProjectWithType(oTools, 2, sAnn);
            int iTrans = TestData.Transmittal(oTools, p.TypeCode, new[] { sAnn }, new string[0]);
            // Puts the transmittal in category 2 and on the project the documents belong to.
            TestData.Execute(oTools, "UPDATE TRANSMITTAL_MST SET TRANS_CATEGORY = 2, PROJECT_ID = @p1 WHERE TRANS_ID = @p0", iTrans, p.OrderId);
            string sPfx = TestData.Unique("W");
            int iQueued = TestData.Document(oTools, sPfx + "-1", p.OrderId), iUnqueued = TestData.Document(oTools, sPfx + "-2", p.OrderId);
            TestData.Document(oTools, sPfx + "-3", p.OrderId);
            int iQueue = TestData.QueueEntry(oTools, iQueued, 1, "admin");
            foreach (int i in new[] { iQueued, iUnqueued }) TestData.Execute(oTools, "INSERT INTO WF_RUN (OBJECT_ID, OBJECT_TYPE) VALUES (@p0, 'DOC')", i);
            using (var w = new WindowDriver())
            {
                OpenForEdit(w, iTrans);
                // The "Documents" list is filtered by the prefix; any other list dialog is
                // filtered by the type code.
                w.Answer = f => f is Nucleus_GateWay.GridDialog ? WindowDriver.Pick(f, f.Text == "Documents" ? sPfx : p.TypeCode) : DialogResult.Yes;
                w.Click("cmdFromWorkspace");
                GridView gv = w.Get<GridView>("gvTransmittalDocs");
                // The added line carries the queue id of its entry.
                Assert.Equal(new object[] { sPfx + "-1", iQueue }, new[] { gv.GetDataRow(0)["DOC_NO"], gv.GetDataRow(0)["QUEUE_ID"] });
                Assert.Equal(1, gv.RowCount);
            }
        }

        /// <summary>
        /// Adds a new single document, a new document through the bulk form and a searched document
        /// not tied to a project, then saves an expected receipt date on the last line.
        /// </summary>
        [Fact]
        public void NewSingleMultipleAndSearchedDocumentsAreAddedToATransmittalToReceiveBack()
        {
            string sAnn = TestData.User(oTools, "Ann"), sPfx = TestData.Unique("N");
            int iTrans = TestData.Transmittal(oTools, TestData.TransmittalType(oTools, 0), new[] { sAnn }, new string[0]);
            TestData.Execute(oTools, "UPDATE TRANSMITTAL_MST SET TRANS_CATEGORY = 1 WHERE TRANS_ID = @p0", iTrans);
            string sSingle = Path.Combine(Path.GetTempPath(), sPfx + "-single.txt"), sMulti = Path.Combine(Path.GetTempPath(), sPfx + "-multi.txt");
            File.WriteAllText(sSingle, "single");
            File.WriteAllText(sMulti, "multi");
            // Order id -1 gives a document outside any project.
            TestData.Document(oTools, sPfx + "-found", -1);
            const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic;
            // Presses a button of a document form by its text, through the private button panel.
            Action<Form, string> Press = (f, s) => ((FlowLayoutPanel)typeof(Document.DocForm).GetField("oButtons", Any).GetValue(f)).Controls.OfType<Button>().First(b => b.Text == s).PerformClick();
            using (var w = new WindowDriver())
            {
                OpenForEdit(w, iTrans);
                w.Answer = f =>
                {
                    // Tag marks the form as handled, so it is filled and registered only once.
                    if (f is Document.frmAddDocument && f.Tag == null)
                    {
                        f.Tag = "filled";
                        ((TextBox)typeof(Document.frmAddDocument).GetField("txtFile", Any).GetValue(f)).Text = sSingle;
                        ((TextBox)typeof(Document.frmAddDocument).GetField("txtNo", Any).GetValue(f)).Text = sPfx + "-single";
                        Press(f, "Register");
                    }
                    if (f is Document.frmBulkDocumentHandling && f.Tag == null)
                    {
                        f.Tag = "filled";
                        ((DataTable)typeof(Document.frmBulkDocumentHandling).GetField("oRows", Any).GetValue(f)).Rows.Add(sMulti, null, null, sPfx + "-multi", "", "0", null);
                        Press(f, "Register");
                    }
                    // Open document forms are left alone (null) so they close through their own
                    // buttons; every other dialog is answered Yes.
                    return f is Nucleus_GateWay.GridDialog ? WindowDriver.Pick(f, sPfx + "-found") : f is Document.DocForm ? null : (DialogResult?)DialogResult.Yes;
                };
                w.Click("cmdSingleDoc");
                w.Click("cmdMultipleDoc");
                w.Click("cmdExtFromWrench");
                GridView gv = w.Get<GridView>("gvTransmittalDocs");
                // Lines follow the order of the three clicks.
                Assert.Equal(new[] { "-single", "-multi", "-found" }.Select(s => sPfx + s), Enumerable.Range(0, gv.RowCount).Select(i => gv.GetDataRow(i)["DOC_NO"].ToString()));
                // The focused row is set before the value so the date edit applies to that line.
                gv.FocusedRowHandle = 2;
                gv.SetRowCellValue(2, "EXPECTED_RCPT_DATE", new DateTime(2026, 4, 1));
                w.Answer = f => DialogResult.Yes;
                w.Click("cmdSave");
                DataTable oDt = TestData.Query(oTools, "SELECT DI.DOC_NO, TDD.EXPECTED_RCPT_DATE FROM TRANS_DOC_DET TDD INNER JOIN DOC_INFO DI ON DI.IDOC_ID = TDD.IDOC_ID WHERE TDD.TRANS_ID = @p0 ORDER BY TDD.SL_NO", iTrans);
                Assert.Equal(new[] { "-single", "-multi", "-found" }.Select(s => sPfx + s), oDt.Rows.Cast<DataRow>().Select(r => r["DOC_NO"].ToString()));
                Assert.Equal(new DateTime(2026, 4, 1), oDt.Rows[2]["EXPECTED_RCPT_DATE"]);
            }
        }

        /// <summary>
        /// Works on one document through the grid's context menu: opens its file, shows its
        /// details, copies it out and takes over its internal status code. It then checks that a
        /// file missing from the vault is reported.
        /// </summary>
        [Fact]
        public void DocumentIsViewedShownCopiedOutAndTakesItsInternalStatusCode()
        {
            string sDoc = TestData.Unique("D"), sCopy = Path.Combine(Path.GetTempPath(), TestData.Unique("copy") + ".txt");
            int iTrans = TestData.Transmittal(oTools, TestData.TransmittalType(oTools, 0), new string[0], new string[0], sDoc);
            using (var w = new WindowDriver())
            {
                OpenForEdit(w, iTrans);
                Select(w.Get<GridView>("gvTransmittalDocs"), sDoc);
                // The count before the click, so Opened(iOpened) is the file this click opens.
                int iOpened = TestData.OpenedCount();
                w.ClickMenu("mnuDocDet", "mnuView");
                Assert.Equal("Document " + sDoc, File.ReadAllText(TestData.Opened(iOpened)));
                string sShown = null;
                // Captures the first grid of the details form as "name=value" pairs joined by ";".
                w.Answer = f => { if (f.Text == "Document Details") sShown = string.Join(";", f.Controls.OfType<DataGridView>().First().Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + "=" + r.Cells[1].Value)); return DialogResult.OK; };
                // the document was changed elsewhere: after its details the line of the opened transmittal shows it
                TestData.Execute(oTools, "INSERT INTO DOC_SIZE_MSTR (SHT_SIZE, SHT_DESC) SELECT 'A1', 'A1 sheet' WHERE NOT EXISTS (SELECT 1 FROM DOC_SIZE_MSTR WHERE SHT_SIZE = 'A1')");
                TestData.Execute(oTools, "UPDATE DOC_INFO SET SHEET_SIZE = 'A1', DOC_DESCRIPTION = 'Revised', REV_NO_VALUE = 'B' WHERE DOC_NO = @p0", sDoc);
                w.ClickMenu("mnuDocDet", "mnuShowDocDetOld");
                Assert.Contains("DOC_NO=" + sDoc + ";", sShown);
                DataRow oLine = w.Get<GridView>("gvTransmittalDocs").GetDataRow(Select(w.Get<GridView>("gvTransmittalDocs"), sDoc));
                // Showing the details refreshed the line with the description, sheet description
                // and revision changed in DOC_INFO.
                Assert.Equal("Revised/A1 sheet/B", oLine["DOC_DESCRIPTION"] + "/" + oLine["SHEET_DESC"] + "/" + oLine["REV_NO_VALUE"]);
                // AnswerFileDialog returns true while it handles the save dialog, which is then
                // left open (null); any other form is answered OK.
                w.Answer = f => WindowDriver.AnswerFileDialog(f, sCopy) ? (DialogResult?)null : DialogResult.OK;
                w.ClickMenu("mnuDocDet", "mnuCopyOut");
                Assert.Equal("Document " + sDoc, File.ReadAllText(sCopy));
                Assert.Equal("M_1745", w.Messages.Last());
                // The document's internal status code changed elsewhere is taken over by the transmittal line.
                TestData.Execute(oTools, "UPDATE DOC_INFO SET INT_APPR_STATUS_CODE = 'X9' WHERE DOC_NO = @p0", sDoc);
                w.ClickMenu("mnuDocDet", "mnuUpdateInternalStatusCode");
                // The menu action writes the code to TRANS_DOC_DET at once, before any save.
                Assert.Equal("X9", TestData.Query(oTools, "SELECT INT_APPR_STATUS_CODE FROM TRANS_DOC_DET WHERE TRANS_ID = @p0", iTrans).Rows[0][0]);
                w.Click("cmdSave");
                // Saving afterwards keeps the code.
                Assert.Equal("X9", TestData.Query(oTools, "SELECT INT_APPR_STATUS_CODE FROM TRANS_DOC_DET WHERE TRANS_ID = @p0", iTrans).Rows[0][0]);
                // A file missing from the vault is reported, nothing is opened.
                File.Delete(TestData.Query(oTools, "SELECT FI.VAULT_PATH FROM FILE_INDEX FI INNER JOIN DOC_INFO DI ON DI.FILE_ID = FI.FILE_ID WHERE DI.DOC_NO = @p0", sDoc).Rows[0][0].ToString());
                iOpened = TestData.OpenedCount();
                int iMessages = w.Messages.Count;
                w.Answer = f => DialogResult.OK;
                w.ClickMenu("mnuDocDet", "mnuView");
                // Exactly one message is added and no file is opened.
                Assert.Equal(iMessages + 1, w.Messages.Count);
                Assert.Equal(iOpened, TestData.OpenedCount());
            }
        }

        /// <summary>
        /// The type allows several transmittals for one document revision, yet saving the document
        /// onto a second transmittal at the same revision shows the refusal and stores no line.
        /// </summary>
        [Fact]
        public void DocumentOnAnotherTransmittalAtTheSameRevisionIsRefused()
        {
            string sType = TestData.TransmittalType(oTools, 0), sDoc = TestData.Unique("D"), sAnn = TestData.User(oTools, "Ann");
            TestData.Execute(oTools, "UPDATE TRANSMITTAL_TYPE_MSTR SET ALLOW_MULT_TRANS_FOR_SAME_DOC_REV = 1 WHERE TRANS_CODE = @p0", sType);
            TestData.Transmittal(oTools, sType, new[] { sAnn }, new string[0], sDoc);
            int iTrans = TestData.Transmittal(oTools, sType, new[] { sAnn }, new string[0]);
            using (var w = new WindowDriver())
            {
                OpenForEdit(w, iTrans);
                w.Answer = PickIn(sDoc);
                w.Click("cmdDocSearch");
                string sShown = null;
                // Keeps the text of the message details form and cancels it.
                w.Answer = f => { if (f is Utilities.frmMessageDetails m) sShown = m.sShowMessage; return DialogResult.Cancel; };
                w.Click("cmdSave");
                Assert.StartsWith("Some of the document(s) already have transmittal on this same Document Revision.", sShown);
                Assert.Empty(TestData.Query(oTools, "SELECT IDOC_ID FROM TRANS_DOC_DET WHERE TRANS_ID = @p0", iTrans).Rows);
            }
        }

        /// <summary>
        /// Calls the date editor's changing handler directly with two consecutive days; the earlier
        /// one is cancelled and the later one is accepted.
        /// </summary>
        [Fact]
        public void ExpectedReceiptDateBeforeTheCreationDateIsRefused()
        {
            int iTrans = TestData.Transmittal(oTools, TestData.TransmittalType(oTools, 0), new string[0], new string[0], TestData.Unique("D"));
            using (var w = new WindowDriver())
            {
                OpenForEdit(w, iTrans);
                var oBefore = new DevExpress.XtraEditors.Controls.ChangingEventArgs(null, new DateTime(2026, 3, 13));
                var oAfter = new DevExpress.XtraEditors.Controls.ChangingEventArgs(null, new DateTime(2026, 3, 14));
                w.Call("ricExpRecvDate1_EditValueChanging", null, oBefore);
                w.Call("ricExpRecvDate1_EditValueChanging", null, oAfter);
                Assert.Equal(new[] { true, false }, new[] { oBefore.Cancel, oAfter.Cancel });
            }
        }
    }
}
