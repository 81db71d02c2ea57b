using System;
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
        readonly Tools oTools = new Tools();

        static Func<Form, DialogResult?> PickIn(string sFilter) => f => f is Nucleus_GateWay.GridDialog ? WindowDriver.Pick(f, sFilter) : DialogResult.Yes;

        /// <summary>Opens the transmittal through the window's open dialog and starts editing it.</summary>
        static void OpenForEdit(WindowDriver w, int iTransId)
        {
            w.Answer = PickIn(TestData.Query(w.Tools, "SELECT TRANS_REF_NO FROM TRANSMITTAL_MST WHERE TRANS_ID = @p0", iTransId).Rows[0][0].ToString());
            w.Click("cmdTN");
            w.Answer = f => DialogResult.Yes;
            w.Click("btnEdit");
        }

        /// <summary>Selects (and focuses) the grid row of a document; returns its handle.</summary>
        static int Select(GridView gv, string sDocNo)
        {
            int iRow = Enumerable.Range(0, gv.RowCount).First(i => gv.GetDataRow(i)["DOC_NO"].ToString() == sDocNo);
            gv.ClearSelection();
            gv.FocusedRowHandle = iRow;
            gv.SelectRow(iRow);
            return iRow;
        }

        [Fact]
        public void DocumentsAreAddedFromSearchAndQueueEditedRemovedAndSaved()
        {
            string sAnn = TestData.User(oTools, "Ann");
            TestData.Project p = TestData.ProjectWithType(oTools, 2, sAnn);
            TestData.Execute(oTools, "UPDATE ORDER_MASTER SET AGING_DAYS = 10 WHERE ORDER_ID = @p0", p.OrderId);
            int iTrans = TestData.Transmittal(oTools, p.TypeCode, new[] { sAnn }, new string[0]);
            TestData.Execute(oTools, "UPDATE TRANSMITTAL_MST SET TRANS_CATEGORY = 2, PROJECT_ID = @p1, LCS_CODE = @p2 WHERE TRANS_ID = @p0", iTrans, p.OrderId, p.LcsCode);
            string sSearch = TestData.Unique("S"), sD1 = sSearch + "-1", sD2 = sSearch + "-2", sD3 = TestData.Unique("Q");
            int iDoc1 = TestData.Document(oTools, sD1, p.OrderId), iDoc2 = TestData.Document(oTools, sD2, p.OrderId), iDoc3 = TestData.Document(oTools, sD3, p.OrderId);
            string sCode = TestData.Unique("IS");
            TestData.Execute(oTools, "INSERT INTO INT_STAT_MSTR (INTR_STAT_CODE, INTR_STAT_DESC) VALUES (@p0, 'Reviewed')", sCode);
            int iQueue = TestData.QueueEntry(oTools, iDoc3, 1, "admin");
            using (var w = new WindowDriver())
            {
                // The user's queued document goes to the transmittal picked in the window.
                Tools oT = w.Tools;
                DataSet oDsQueue = new DataSet();
                string sObjType = "DOC", sErr = string.Empty;
                Assert.Equal(1, new cTrans(ref oT).GetTransObjects(ref oDsQueue, ref sObjType, ref sErr));
                foreach (DataRow r in oDsQueue.Tables[0].Select("QUEUE_ID <> " + iQueue)) oDsQueue.Tables[0].Rows.Remove(r);
                w.Answer = PickIn(TestData.Query(oTools, "SELECT TRANS_REF_NO FROM TRANSMITTAL_MST WHERE TRANS_ID = @p0", iTrans).Rows[0][0].ToString());
                new cTrans(ref oT).AddToTrans(oDsQueue, "DOC", p.OrderId, 1);
                w.Pump();
                GridView gv = w.Get<GridView>("gvTransmittalDocs");
                Assert.Equal(new[] { sD3 }, Enumerable.Range(0, gv.RowCount).Select(i => gv.GetDataRow(i)["DOC_NO"].ToString()));
                Assert.Equal(iQueue, Convert.ToInt32(gv.GetDataRow(0)["QUEUE_ID"]));
                // Two from the document search; the first documents of the project ask for its transmittal type, whose
                // recipients (none) replace the ones shown: To again.
                w.Answer = f => f is Nucleus_GateWay.GridDialog ? WindowDriver.Pick(f, f.Text == "Documents" ? sSearch : p.TypeCode) : DialogResult.Yes;
                w.Click("cmdDocSearch");
                Assert.Equal(3, gv.RowCount);
                w.Type("txtToUers", sAnn);
                // Copies, print size, remarks and the expected receipt date (created on + the project's 10 aging days).
                int iRow = Select(gv, sD1);
                gv.SetRowCellValue(iRow, "COPIES", 3);
                gv.SetRowCellValue(iRow, "PRINT_SIZE", "A3");
                gv.SetRowCellValue(iRow, "REMARKS", "for review");
                Select(gv, sD1);
                w.ClickMenu("mnuDocDet", "mnuUpdateReceiptDetailsToolStripMenuItem");
                Select(gv, sD3);
                w.Answer = PickIn(sCode);
                w.Call("rpiInternalStatusCode_ButtonClick", null, null);
                Select(gv, sD2);
                w.Answer = f => DialogResult.Yes;
                w.Click("cmdDI");
                Assert.Equal(2, gv.RowCount);
                w.Click("cmdSave");
                Assert.Equal("M_4240", w.Messages.Last());
                DataTable oDt = TestData.Query(oTools, "SELECT IDOC_ID, COPIES, PRINT_SIZE, REMARKS, EXPECTED_RECEIVE_BACK_DATE, INT_APPR_STATUS_CODE, QUEUE_ID FROM TRANS_DOC_DET WHERE TRANS_ID = @p0 ORDER BY SL_NO", iTrans);
                Assert.Equal(new[] { iDoc3, iDoc1 }, oDt.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["IDOC_ID"])));
                Assert.Equal(new object[] { sCode, iQueue }, new[] { oDt.Rows[0]["INT_APPR_STATUS_CODE"], oDt.Rows[0]["QUEUE_ID"] });
                Assert.Equal(new object[] { 3, "A3", "for review", new DateTime(2026, 3, 24) },
                    new[] { Convert.ToInt32(oDt.Rows[1]["COPIES"]), oDt.Rows[1]["PRINT_SIZE"], oDt.Rows[1]["REMARKS"], ((DateTime)oDt.Rows[1]["EXPECTED_RECEIVE_BACK_DATE"]).Date });
            }
        }

        [Fact]
        public void QueuedDocumentsStartANewTransmittalOfTheirProject()
        {
            string sAnn = TestData.User(oTools, "Ann");
            TestData.Project p = TestData.ProjectWithType(oTools, 2, sAnn);
            int iDoc = TestData.Document(oTools, TestData.Unique("Q"), p.OrderId);
            int iQueue = TestData.QueueEntry(oTools, iDoc, 1, "admin");
            using (var w = new WindowDriver())
            {
                Tools oT = w.Tools;
                DataSet oDsQueue = new DataSet();
                string sObjType = "DOC", sErr = string.Empty;
                new cTrans(ref oT).GetTransObjects(ref oDsQueue, ref sObjType, ref sErr);
                foreach (DataRow r in oDsQueue.Tables[0].Select("QUEUE_ID <> " + iQueue)) oDsQueue.Tables[0].Rows.Remove(r);
                new cTrans(ref oT).CreateNewTrans(oDsQueue, "DOC", p.OrderId, 1);
                w.Pump();
                Assert.Equal(new object[] { p.OrderNo, 1, 1, false }, new object[] { w.Get<Control>("txtON").Text, w.Get<ComboBox>("cboTC").SelectedIndex, w.Get<GridView>("gvTransmittalDocs").RowCount, w.Get<ToolStripItem>("cmdCreate").Enabled });
                w.Answer = f => f is Nucleus_GateWay.GridDialog ? WindowDriver.Pick(f, p.TypeCode) : DialogResult.Yes;
                w.Click("cmdTT");
                w.Answer = f => f is Nucleus_GateWay.GridDialog ? WindowDriver.Pick(f, p.LcsCode) : DialogResult.Yes;
                w.Click("btnLCS");
                w.Type("txtToUers", sAnn);
                w.Click("cmdSave");
                Assert.Equal(iQueue, Convert.ToInt32(TestData.Query(oTools, "SELECT TDD.QUEUE_ID FROM TRANS_DOC_DET TDD INNER JOIN TRANSMITTAL_MST TM ON TM.TRANS_ID = TDD.TRANS_ID WHERE TDD.IDOC_ID = @p0 AND TM.TRANS_REF_NO = @p1",
                    iDoc, w.Get<Control>("txtTN").Text).Rows[0][0]));
            }
        }

        [Fact]
        public void FromTheWorkspaceOnlyDocumentsQueuedByTheirWorkflowAreAdded()
        {
            string sAnn = TestData.User(oTools, "Ann");
            TestData.Project p = TestData.ProjectWithType(oTools, 2, sAnn);
            int iTrans = TestData.Transmittal(oTools, p.TypeCode, new[] { sAnn }, new string[0]);
            TestData.Execute(oTools, "UPDATE TRANSMITTAL_MST SET TRANS_CATEGORY = 2, PROJECT_ID = @p1 WHERE TRANS_ID = @p0", iTrans, p.OrderId);
            string sPfx = TestData.Unique("W");
            int iQueued = TestData.Document(oTools, sPfx + "-1", p.OrderId), iUnqueued = TestData.Document(oTools, sPfx + "-2", p.OrderId);
            TestData.Document(oTools, sPfx + "-3", p.OrderId);
            int iQueue = TestData.QueueEntry(oTools, iQueued, 1, "admin");
            foreach (int i in new[] { iQueued, iUnqueued }) TestData.Execute(oTools, "INSERT INTO WF_RUN (OBJECT_ID, OBJECT_TYPE) VALUES (@p0, 'DOC')", i);
            using (var w = new WindowDriver())
            {
                OpenForEdit(w, iTrans);
                w.Answer = f => f is Nucleus_GateWay.GridDialog ? WindowDriver.Pick(f, f.Text == "Documents" ? sPfx : p.TypeCode) : DialogResult.Yes;
                w.Click("cmdFromWorkspace");
                GridView gv = w.Get<GridView>("gvTransmittalDocs");
                Assert.Equal(new object[] { sPfx + "-1", iQueue }, new[] { gv.GetDataRow(0)["DOC_NO"], gv.GetDataRow(0)["QUEUE_ID"] });
                Assert.Equal(1, gv.RowCount);
            }
        }

        [Fact]
        public void NewSingleMultipleAndSearchedDocumentsAreAddedToATransmittalToReceiveBack()
        {
            string sAnn = TestData.User(oTools, "Ann"), sPfx = TestData.Unique("N");
            int iTrans = TestData.Transmittal(oTools, TestData.TransmittalType(oTools, 0), new[] { sAnn }, new string[0]);
            TestData.Execute(oTools, "UPDATE TRANSMITTAL_MST SET TRANS_CATEGORY = 1 WHERE TRANS_ID = @p0", iTrans);
            string sSingle = Path.Combine(Path.GetTempPath(), sPfx + "-single.txt"), sMulti = Path.Combine(Path.GetTempPath(), sPfx + "-multi.txt");
            File.WriteAllText(sSingle, "single");
            File.WriteAllText(sMulti, "multi");
            TestData.Document(oTools, sPfx + "-found", -1);
            const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic;
            Action<Form, string> Press = (f, s) => ((FlowLayoutPanel)typeof(Document.DocForm).GetField("oButtons", Any).GetValue(f)).Controls.OfType<Button>().First(b => b.Text == s).PerformClick();
            using (var w = new WindowDriver())
            {
                OpenForEdit(w, iTrans);
                w.Answer = f =>
                {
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
                    return f is Nucleus_GateWay.GridDialog ? WindowDriver.Pick(f, sPfx + "-found") : f is Document.DocForm ? null : (DialogResult?)DialogResult.Yes;
                };
                w.Click("cmdSingleDoc");
                w.Click("cmdMultipleDoc");
                w.Click("cmdExtFromWrench");
                GridView gv = w.Get<GridView>("gvTransmittalDocs");
                Assert.Equal(new[] { "-single", "-multi", "-found" }.Select(s => sPfx + s), Enumerable.Range(0, gv.RowCount).Select(i => gv.GetDataRow(i)["DOC_NO"].ToString()));
                gv.FocusedRowHandle = 2;
                gv.SetRowCellValue(2, "EXPECTED_RCPT_DATE", new DateTime(2026, 4, 1));
                w.Answer = f => DialogResult.Yes;
                w.Click("cmdSave");
                DataTable oDt = TestData.Query(oTools, "SELECT DI.DOC_NO, TDD.EXPECTED_RCPT_DATE FROM TRANS_DOC_DET TDD INNER JOIN DOC_INFO DI ON DI.IDOC_ID = TDD.IDOC_ID WHERE TDD.TRANS_ID = @p0 ORDER BY TDD.SL_NO", iTrans);
                Assert.Equal(new[] { "-single", "-multi", "-found" }.Select(s => sPfx + s), oDt.Rows.Cast<DataRow>().Select(r => r["DOC_NO"].ToString()));
                Assert.Equal(new DateTime(2026, 4, 1), oDt.Rows[2]["EXPECTED_RCPT_DATE"]);
            }
        }

        [Fact]
        public void DocumentIsViewedShownCopiedOutAndTakesItsInternalStatusCode()
        {
            string sDoc = TestData.Unique("D"), sCopy = Path.Combine(Path.GetTempPath(), TestData.Unique("copy") + ".txt");
            int iTrans = TestData.Transmittal(oTools, TestData.TransmittalType(oTools, 0), new string[0], new string[0], sDoc);
            using (var w = new WindowDriver())
            {
                OpenForEdit(w, iTrans);
                Select(w.Get<GridView>("gvTransmittalDocs"), sDoc);
                int iOpened = TestData.OpenedCount();
                w.ClickMenu("mnuDocDet", "mnuView");
                Assert.Equal("Document " + sDoc, File.ReadAllText(TestData.Opened(iOpened)));
                string sShown = null;
                w.Answer = f => { if (f.Text == "Document Details") sShown = string.Join(";", f.Controls.OfType<DataGridView>().First().Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + "=" + r.Cells[1].Value)); return DialogResult.OK; };
                w.ClickMenu("mnuDocDet", "mnuShowDocDetOld");
                Assert.Contains("DOC_NO=" + sDoc + ";", sShown);
                w.Answer = f => WindowDriver.AnswerFileDialog(f, sCopy) ? (DialogResult?)null : DialogResult.OK;
                w.ClickMenu("mnuDocDet", "mnuCopyOut");
                Assert.Equal("Document " + sDoc, File.ReadAllText(sCopy));
                Assert.Equal("M_1745", w.Messages.Last());
                // The document's internal status code changed elsewhere is taken over by the transmittal line.
                TestData.Execute(oTools, "UPDATE DOC_INFO SET INT_APPR_STATUS_CODE = 'X9' WHERE DOC_NO = @p0", sDoc);
                w.ClickMenu("mnuDocDet", "mnuUpdateInternalStatusCode");
                Assert.Equal("X9", TestData.Query(oTools, "SELECT INT_APPR_STATUS_CODE FROM TRANS_DOC_DET WHERE TRANS_ID = @p0", iTrans).Rows[0][0]);
                // A file missing from the vault is reported, nothing is opened.
                File.Delete(TestData.Query(oTools, "SELECT FI.VAULT_PATH FROM FILE_INDEX FI INNER JOIN DOC_INFO DI ON DI.FILE_ID = FI.FILE_ID WHERE DI.DOC_NO = @p0", sDoc).Rows[0][0].ToString());
                iOpened = TestData.OpenedCount();
                int iMessages = w.Messages.Count;
                w.Answer = f => DialogResult.OK;
                w.ClickMenu("mnuDocDet", "mnuView");
                Assert.Equal(iMessages + 1, w.Messages.Count);
                Assert.Equal(iOpened, TestData.OpenedCount());
            }
        }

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
                w.Answer = f => { if (f is Utilities.frmMessageDetails m) sShown = m.sShowMessage; return DialogResult.Cancel; };
                w.Click("cmdSave");
                Assert.StartsWith("Some of the document(s) already have transmittal on this same Document Revision.", sShown);
                Assert.Empty(TestData.Query(oTools, "SELECT IDOC_ID FROM TRANS_DOC_DET WHERE TRANS_ID = @p0", iTrans).Rows);
            }
        }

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
