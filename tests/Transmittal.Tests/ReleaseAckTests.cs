/*
 * Exercises release, acknowledgement, reuse of deleted numbers and routing for release. It drives
 * the transmittal window through WindowDriver and checks TRANSMITTAL_MST, the document and
 * workflow tables, and the mails caught by SmtpSink. Open, NewOfNumberedType and RouteRuns each
 * prepare their state and set w.Answer before the action under test; tests then replace w.Answer
 * for later steps. Private form fields are read and written by reflection with F and the Any
 * flags. Acknowledge keeps its progress in the frmAck's Tag, because the same form reaches the
 * answer function more than once.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Nucleus_GateWay;
using Xunit;

namespace Transmittal.Tests
{
    /// <summary>Releasing and acknowledging a transmittal in the transmittal window, and the numbers of deleted transmittals.</summary>
    [Collection("Windows")]
    public class ReleaseAckTests
    {
        /// <summary>
        /// Covers instance fields of any visibility, since the forms keep their controls in
        /// non-public fields.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// GetField returns null for an unknown name, so GetValue then throws
        /// NullReferenceException. A field of another type throws InvalidCastException.
        /// </summary>
        static T F<T>(object o, string sField) => (T)o.GetType().GetField(sField, Any).GetValue(o);

        /// <summary>The window with a saved transmittal of one document opened by its number (the Open button's list).</summary>
        static WindowDriver Open(out int iTransId, out int iDocId, string sNextRev = "B", int iStatus = 0)
        {
            // The caller owns the returned driver and disposes it.
            WindowDriver w = new WindowDriver();
            string sTo = TestData.User(w.Tools, "To user");
            iTransId = TestData.Transmittal(w.Tools, TestData.TransmittalType(w.Tools, 0), new[] { sTo }, new string[0], TestData.Unique("DOC-"));
            // Reads the id of the transmittal's only document.
            iDocId = Convert.ToInt32(w.Query("SELECT IDOC_ID FROM TRANS_DOC_DET WHERE TRANS_ID = @p0", iTransId).Rows[0][0]);
            // the next revision the transmittal issues, as entered in the document grid
            TestData.Execute(w.Tools, "UPDATE TRANS_DOC_DET SET USER_REV_NO_VALUE = @p0 WHERE TRANS_ID = @p1", sNextRev, iTransId);
            // Status 1 plus a released-by and released-on marks the transmittal released directly
            // in the table, so the acknowledgement tests start from a released transmittal.
            if (iStatus == 1) TestData.Execute(w.Tools, "UPDATE TRANSMITTAL_MST SET TRANS_STATUS = 1, RELEASED_BY = 'admin', RELEASED_ON = @p0 WHERE TRANS_ID = @p1", new DateTime(2026, 3, 16, 10, 0, 0), iTransId);
            string sNo = w.Query("SELECT TRANS_REF_NO FROM TRANSMITTAL_MST WHERE TRANS_ID = @p0", iTransId).Rows[0][0].ToString();
            // cmdTN opens the list of transmittals. The answer picks the row with this number and
            // says Yes to every other prompt.
            w.Answer = f => f is GridDialog ? WindowDriver.Pick(f, sNo) : DialogResult.Yes;
            w.Click("cmdTN");
            return w;
        }

        static string Status(WindowDriver w) => w.Get<TextBox>("txtStatus").Text;
        static bool Enabled(WindowDriver w, string sButton) => w.Get<ToolStripItem>(sButton).Enabled;

        [Fact]
        public void SavedTransmittalIsReleasedInTheSameWindowAndItsDocumentsQueueAndRoutingMoveOn()
        {
            using (WindowDriver w = new WindowDriver())
            using (SmtpSink oSink = new SmtpSink(w.Tools))
            {
                // The answer lambda captures sFilter, which is changed before each click so that
                // each list dialog picks a different row.
                string sTo = TestData.User(w.Tools, "To user"), sFilter = null, sSearch = TestData.Unique("S");
                TestData.Project p = TestData.ProjectWithType(w.Tools, 1, sTo);
                // All three documents share one search prefix, so a single search finds them all.
                int[] aDoc = Enumerable.Range(1, 3).Select(i => TestData.Document(w.Tools, sSearch + "-" + i, p.OrderId)).ToArray();
                // the third document waits for the user at the first stage of a two-stage workflow (its queue entry): the release
                // routes it on to the next stage's user (Route On Release); its routing id + 1 is the first document's
                string sNext = TestData.User(w.Tools, "Next stage user");
                // The third document's queue entry supplies the run id of the workflow built
                // below.
                int iRun = Convert.ToInt32(w.Query("SELECT RUN_ID FROM TRANS_QUEUE WHERE QUEUE_ID = @p0", TestData.QueueEntry(w.Tools, aDoc[2], 1, "admin")).Rows[0][0]);
                // The first document's queue entry, whose status is checked after the release.
                int iQueue = TestData.QueueEntry(w.Tools, aDoc[0], 1, "admin");
                // The run's team id equals the run id, and the lines below use that same id for
                // the team's stage link.
                TestData.Execute(w.Tools, "INSERT INTO WF_RUN (RUN_ID, OBJECT_ID, OBJECT_TYPE, WF_TEAM_ID) VALUES (@p0, @p1, 'DOC', @p0)", iRun, aDoc[2]);
                TestData.Execute(w.Tools, "UPDATE WF_RUN_ROUTING_HISTORY SET SENT_TO_STAGE_ID = 1 WHERE RUN_ID = @p0", iRun);
                TestData.Execute(w.Tools, "INSERT INTO WF_RUN_STAGE_STATUS (RUN_ID, ROUTING_ID, STAGE_ID, STATUS) VALUES (@p0, @p0, 1, 0)", iRun);
                TestData.Execute(w.Tools, "INSERT INTO WF_TEAM_LINK_DET (WF_TEAM_ID, SOURCE_STAGE_ID, DESTINATION_STAGE_ID, LINK_TYPE) VALUES (@p0, 1, 2, 0)", iRun);
                // Stage 2 lists the next stage user as its resource; the release routes to that
                // user.
                TestData.Execute(w.Tools, "INSERT INTO WF_RUN_STAGE_RES_LIST (RUN_ID, STAGE_ID, LOGIN_NAME) VALUES (@p0, 2, @p1)", iRun, sNext);
                // the documents' type brings no recipients: the ones picked are kept (No to M_17488)
                w.Answer = f => f is GridDialog ? WindowDriver.Pick(f, sFilter) : w.Messages.LastOrDefault() == "M_17488" ? DialogResult.No : DialogResult.Yes;
                // Category 1 is chosen first; the type, user and document lists follow.
                w.Get<ComboBox>("cboTC").SelectedValue = 1;
                sFilter = p.TypeCode;
                w.Click("cmdTT");
                sFilter = sTo;
                w.Click("cmdTo");
                // the documents go to the empty grid; a next revision is typed on each
                sFilter = sSearch;
                w.Click("cmdDocSearch");
                DevExpress.XtraGrid.Views.Grid.GridView gv = w.Get<DevExpress.XtraGrid.Views.Grid.GridView>("gvTransmittalDocs");
                // The prefix search must have put all three documents into the grid.
                Assert.Equal(3, gv.RowCount);
                for (int i = 0; i < 3; i++)
                {
                    gv.FocusedRowHandle = i;
                    gv.SetRowCellValue(i, "USER_REV_NO_VALUE", "B");
                }
                // The third document's row is found by its IDOC_ID, not by its grid position, and
                // only that row is routed on release.
                gv.SetRowCellValue(Enumerable.Range(0, 3).First(i => Convert.ToInt32(gv.GetDataRow(i)["IDOC_ID"]) == aDoc[2]), "ROUTE_ON_RELEASE", 1);
                w.Click("cmdSave");
                // The save is confirmed by this message key.
                Assert.Equal("M_4240", w.Messages.Last());
                // The window keeps the saved transmittal's id in txtTN.Tag.
                int iTransId = Convert.ToInt32(w.Get<TextBox>("txtTN").Tag);
                Assert.Equal(new[] { "B", "B", "B" }, w.Query("SELECT USER_REV_NO_VALUE FROM TRANS_DOC_DET WHERE TRANS_ID = @p0", iTransId).Rows.Cast<DataRow>().Select(r => r[0]));

                w.Click("cmdRelease");

                // Checks the two messages that directly follow the save message, in order.
                Assert.Equal(new[] { "M_9308", "M_4238" }, w.Messages.SkipWhile(m => m != "M_4240").Skip(1).Take(2).ToArray());
                Assert.Equal("RELEASED", Status(w));
                Assert.Equal("admin", w.Get<TextBox>("txtRB").Text);
                Assert.False(Enabled(w, "cmdRelease"));
                Assert.True(Enabled(w, "cmdAck"));
                DataRow oTm = w.Query("SELECT TRANS_STATUS, RELEASED_BY, RELEASED_ON FROM TRANSMITTAL_MST WHERE TRANS_ID = @p0", iTransId).Rows[0];
                Assert.Equal(new object[] { 1, "admin" }, oTm.ItemArray.Take(2).ToArray());
                // Only the date of RELEASED_ON is compared, and it must be today.
                Assert.Equal(DateTime.Today, Convert.ToDateTime(oTm[2]).Date);
                // Each document takes the new revision, the project's LcsCode, and this
                // transmittal as its current transmittal.
                foreach (int iDocId in aDoc)
                    Assert.Equal(new object[] { "B", "B", p.LcsCode, iTransId }, w.Query("SELECT USER_REV_NO_VALUE, LCS_USER_REV_NO, LCS_CODE, CUR_TRANS_ID FROM DOC_INFO WHERE IDOC_ID = @p0", iDocId).Rows[0].ItemArray);
                // Each detail row records "A" as the revision it replaced.
                Assert.Equal(new object[] { "A", "A", "A" }, w.Query("SELECT PREV_REV_NO_VALUE FROM TRANS_DOC_DET WHERE TRANS_ID = @p0", iTransId).Rows.Cast<DataRow>().Select(r => r[0]));
                Assert.Equal(2, w.Query("SELECT STATUS FROM TRANS_QUEUE WHERE QUEUE_ID = @p0", iQueue).Rows[0][0]);
                // The admin's stage-1 routing closes with status 1, and a routing to the next
                // stage user at stage 2 opens with status 0.
                Assert.Equal(new[] { "admin/1/1", sNext + "/2/0" }, w.Query("SELECT SENT_TO, SENT_TO_STAGE_ID, STATUS FROM WF_RUN_ROUTING_HISTORY WHERE RUN_ID = @p0 ORDER BY ROUTING_ID", iRun)
                    .Rows.Cast<DataRow>().Select(r => r[0] + "/" + r[1] + "/" + r[2]));
                // The first document's routing is closed as well.
                Assert.Equal(1, w.Query("SELECT STATUS FROM WF_RUN_ROUTING_HISTORY WHERE RUN_ID = (SELECT RUN_ID FROM TRANS_QUEUE WHERE QUEUE_ID = @p0)", iQueue).Rows[0][0]);
                // Waits for two mails; one must carry the release subject with the transmittal
                // number and type code.
                Assert.Contains(oSink.WaitFor(2).Mails, m => m.Data.Contains("Subject: Transmittal " + w.Get<TextBox>("txtTN").Text + " (" + p.TypeCode + ") is released"));
            }
        }

        [Fact]
        public void ReleaseWithoutNextRevisionIsRefused()
        {
            // An empty next revision is passed, so the release has no revision to issue.
            using (WindowDriver w = Open(out int iTransId, out _, ""))
            {
                w.Click("cmdRelease");
                Assert.StartsWith("Automatically updating revision number for the document(s)", w.Messages.Last());
                Assert.Equal("NOT RELEASED", Status(w));
                Assert.True(Enabled(w, "cmdRelease"));
                // The table still holds status 0, so nothing was written.
                Assert.Equal(0, w.Query("SELECT TRANS_STATUS FROM TRANSMITTAL_MST WHERE TRANS_ID = @p0", iTransId).Rows[0][0]);
            }
        }

        /// <summary>Answers frmAck as a user does: date, reference, remarks, one attachment (through frmAddAttachment), OK.</summary>
        static DialogResult? Acknowledge(Form f, DateTime dAckOn, string sFile)
        {
            // Sets both the visible path box and the private sFileName field, then confirms the
            // dialog.
            if (f is frmAddAttachment)
            {
                F<TextBox>(f, "txtFile").Text = sFile;
                f.GetType().GetField("sFileName", Any).SetValue(f, sFile);
                F<Button>(f, "btnOK").PerformClick();
            }
            else if (f is frmAck && f.Tag == null)
            {
                // Tag "filled" marks the first visit, so later calls do not fill the form again.
                f.Tag = "filled";
                // BeginInvoke posts the filling to the form's message loop, so the answer function
                // can return while the modal form stays open.
                f.BeginInvoke((Action)(() =>
                {
                    F<DateTimePicker>(f, "dtpAckOn").Value = dAckOn;
                    F<TextBox>(f, "txtRef").Text = "Letter 7";
                    F<TextBox>(f, "txtRem").Text = "Received complete";
                    // Without a file the attachment step is skipped, and the form stays enabled
                    // for the next branch.
                    if (sFile != null) F<ToolStripItem>(f, "tsbAddAttachment").PerformClick();
                }));
            }
            // OK once the window takes input again (after the attachment dialog)
            else if (f is frmAck && "filled".Equals(f.Tag) && f.Enabled)
            {
                // Tag "sent" keeps the OK button from being pressed twice.
                f.Tag = "sent";
                f.BeginInvoke((Action)(() => F<Button>(f, "btnOk").PerformClick()));
            }
            else if (!(f is frmAck)) return DialogResult.OK;
            // Null leaves frmAck open for the posted actions; only other forms are given a result.
            return null;
        }

        [Fact]
        public void AcknowledgementIsStoredWithItsAttachmentAndShownAgain()
        {
            using (WindowDriver w = Open(out int iTransId, out _, "B", 1))
            {
                // Open marked the transmittal released, so acknowledging is possible.
                Assert.Equal("RELEASED", Status(w));
                Assert.True(Enabled(w, "cmdAck"));
                string sFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), TestData.Unique("ack") + ".txt");
                System.IO.File.WriteAllText(sFile, "signed receipt");
                w.Answer = f => Acknowledge(f, new DateTime(2026, 3, 18, 11, 15, 0), sFile);

                w.Click("cmdAck");

                Assert.Equal("ACKNOWLEDGED", Status(w));
                DataRow oTm = w.Query("SELECT TRANS_STATUS, ACKNOWLEDGE_BY, ACKNOWLEDGE_ON, ACK_REF, ACK_REMARKS FROM TRANSMITTAL_MST WHERE TRANS_ID = @p0", iTransId).Rows[0];
                // Status 2, acknowledged by admin, with the exact chosen time, reference and
                // remarks.
                Assert.Equal(new object[] { 2, "admin", new DateTime(2026, 3, 18, 11, 15, 0), "Letter 7", "Received complete" }, oTm.ItemArray);
                DataTable oAtt = w.Query("SELECT FI.ORIGINAL_F_NAME FROM TRANS_ACK_ATTACHMENT TA INNER JOIN FILE_INDEX FI ON FI.FILE_ID = TA.ACK_FILE_ID WHERE TA.TRANS_ID = @p0", iTransId);
                // Exactly one attachment row, holding the local file's name.
                Assert.Equal(System.IO.Path.GetFileName(sFile), oAtt.Rows.Cast<DataRow>().Single()[0]);

                Form oShown = null;
                // The second click reopens frmAck on the acknowledged transmittal; it is captured
                // and cancelled.
                w.Answer = f => { if (f is frmAck) { oShown = f; return DialogResult.Cancel; } return DialogResult.OK; };
                w.Click("cmdAck");
                Assert.Equal("Received complete", F<TextBox>(oShown, "txtRem").Text);
                Assert.Equal(new DateTime(2026, 3, 18, 11, 15, 0), F<DateTimePicker>(oShown, "dtpAckOn").Value);
                // The reopened form lists the one stored attachment.
                Assert.Equal(1, ((DataView)F<DevExpress.XtraTreeList.TreeList>(oShown, "xtlAttachment").DataSource).Count);
                // OK is disabled, so a stored acknowledgement can't be sent again.
                Assert.False(F<Button>(oShown, "btnOk").Enabled);
            }
        }

        /// <summary>A new transmittal in the window of a project type numbered by a template, with a To user; the filter answers the lists. Fill fills it again.</summary>
        static WindowDriver NewOfNumberedType(out TestData.Project p, out Action Fill)
        {
            WindowDriver w = new WindowDriver();
            string sTo = TestData.User(w.Tools, "To user"), sFilter = null;
            // q copies the out parameter because a lambda can't capture an out parameter.
            TestData.Project q = p = TestData.ProjectWithType(w.Tools, 3, sTo);
            w.Answer = f => f is GridDialog ? WindowDriver.Pick(f, sFilter) : DialogResult.Yes;
            // Fill can run again on a fresh new transmittal and sets category 3, type, To user and
            // description in that order.
            Fill = () =>
            {
                w.Get<ComboBox>("cboTC").SelectedValue = 3;
                // Right after the category is set, the deleted-numbers item must still be
                // disabled.
                Assert.False(w.Get<ToolStripItem>("mnuUseDeletedNos").Enabled);
                sFilter = q.TypeCode;
                w.Click("cmdTT");
                sFilter = sTo;
                w.Click("cmdTo");
                w.Type("txtDescription", "Reissue");
            };
            // Fills the first new transmittal before the window is returned.
            Fill();
            return w;
        }

        [Fact]
        public void DeletedNumberOfTheTemplateIsReusedBySave()
        {
            using (WindowDriver w = NewOfNumberedType(out TestData.Project p, out Action Fill))
            {
                // The first number the template gives: the order number followed by "-T-001".
                string sNo = p.OrderNo + "-T-001";
                w.Click("btnGenerateTrnNo");
                w.Click("cmdSave");
                // Deleting the saved transmittal frees its number, and cmdCreate starts a new one.
                w.Click("cmdDelete");
                w.Click("cmdCreate");
                Fill();
                w.Click("mnuUseDeletedNos");
                // The freed number is taken back into the number box.
                Assert.Equal(sNo, w.Get<TextBox>("txtTN").Text);
                w.Click("cmdSave");
                // Reads the id of the new transmittal that carries the reused number.
                object oId = w.Query("SELECT TRANS_ID FROM TRANSMITTAL_MST WHERE TRANS_REF_NO = @p0", sNo).Rows[0][0];
                // only the number taken changes: the save runs no number updates of the Generate before
                Assert.Equal(new object[] { sNo, 0, oId }, w.Query("SELECT GENERATED_NO, IS_DELETED, OBJECT_ID FROM NGEN_GENERATED_NUMBERS WHERE TEMPLATE_ID = @p0", p.TemplateId).Rows.Cast<DataRow>().Single().ItemArray);
            }
        }

        [Fact]
        public void WithoutDeletedNumbersTheNumberStaysEmpty()
        {
            using (WindowDriver w = NewOfNumberedType(out _, out _))
            {
                // Nothing has been generated or deleted under this template.
                w.Click("mnuUseDeletedNos");
                Assert.Equal("There are no deleted numbers for this numbering template.", w.Messages.Last());
                // The number box is left empty.
                Assert.Equal(string.Empty, w.Get<TextBox>("txtTN").Text);
            }
        }

        /// <summary>
        /// Routes an internal transmittal's runs for release (cTrans.RouteFromTransmittalStage), the validation list answered
        /// as given: run A has only another user's routing, the user's routing of run B is done, that of run C is open.
        /// </summary>
        static int[] RouteRuns(WindowDriver w, DialogResult eValidation, out int iRet)
        {
            // Copied into a local because the cTrans constructor takes the tools by ref.
            Shared.Tools oTools = w.Tools;
            int[] aRun = new int[3];
            // The data set has two empty tables, a third with one OBJECT_ID per run, and a fourth
            // with each run's run, routing and sub ids at stage 5.
            DataSet oDs = new DataSet();
            oDs.Tables.Add();
            oDs.Tables.Add();
            oDs.Tables.Add().Columns.Add("OBJECT_ID", typeof(int));
            DataTable oRuns = oDs.Tables.Add();
            foreach (string s in new[] { "RUN_ID", "ROUTING_ID", "ROUTING_SUB_ID", "STAGE_ID" }) oRuns.Columns.Add(s, typeof(int));
            for (int i = 0; i < 3; i++)
            {
                // Run i gets object id i, which matches row i of the third table.
                aRun[i] = Convert.ToInt32(w.Query("INSERT INTO WF_RUN (OBJECT_ID, OBJECT_TYPE) VALUES (@p0, 'DOC') RETURNING RUN_ID", i).Rows[0][0]);
                // Run 0 is routed to "someone"; runs 1 and 2 are routed to admin. Only run 1's
                // routing has status 1.
                TestData.Execute(oTools, "INSERT INTO WF_RUN_ROUTING_HISTORY (RUN_ID, ROUTING_ID, ROUTING_SUB_ID, SENT_TO, STATUS, ROUTE_SUB_TYPE) VALUES (@p0, @p0, 1, @p1, @p2, 0)", aRun[i], i == 0 ? "someone" : "admin", i == 1 ? 1 : 0);
                oDs.Tables[2].Rows.Add(i);
                oRuns.Rows.Add(aRun[i], aRun[i], 1, 5);
            }
            // Every grid dialog (the validation list) gets the given result; any other dialog gets
            // OK.
            w.Answer = f => f is GridDialog ? eValidation : DialogResult.OK;
            string sErr = string.Empty;
            iRet = new cTrans(ref oTools).RouteFromTransmittalStage(oDs, (int)Shared.Enumerators.TransmittalCategory.Internal, string.Empty, 1, ref sErr);
            return aRun;
        }

        /// <summary>
        /// Formats each routing as "login/sub id/status", joined by ";" in sub id order.
        /// </summary>
        static string Routings(WindowDriver w, int iRun) => string.Join(";", w.Query("SELECT SENT_TO, ROUTING_SUB_ID, STATUS FROM WF_RUN_ROUTING_HISTORY WHERE RUN_ID = @p0 ORDER BY ROUTING_SUB_ID", iRun)
            .Rows.Cast<DataRow>().Select(r => r[0] + "/" + r[1] + "/" + r[2]));

        [Fact]
        public void RoutingForReleaseAddsOrReopensTheUserOnEachRun()
        {
            using (WindowDriver w = new WindowDriver())
            {
                // With the list cancelled, run 0 gains an admin routing as sub id 2 with status 0,
                // and run 1's done routing is reset to 0.
                int[] aRun = RouteRuns(w, DialogResult.Cancel, out _);
                Assert.Equal(new[] { "someone/1/0;admin/2/0", "admin/1/0", "admin/1/0" }, aRun.Select(i => Routings(w, i)).ToArray());
                // Admin is also added to stage 5's resource list of run 0.
                Assert.Single(w.Query("SELECT LOGIN_NAME FROM WF_RUN_STAGE_RES_LIST WHERE RUN_ID = @p0 AND STAGE_ID = 5 AND LOGIN_NAME = 'admin'", aRun[0]).Rows.Cast<DataRow>());
                Assert.Equal("This user is added for transmittal release.", w.Query("SELECT ROUTING_COMMENTS FROM WF_RUN_ROUTING_HISTORY WHERE RUN_ID = @p0 AND SENT_TO = 'admin'", aRun[0]).Rows[0][0]);
            }
        }

        [Fact]
        public void RoutingForReleaseCompletesTheUsersStepOnEachRun()
        {
            using (WindowDriver w = new WindowDriver())
            {
                int[] aRun = RouteRuns(w, DialogResult.OK, out int iRet);
                // With the list confirmed, the method returns 1.
                Assert.Equal(1, iRet);
                // The admin routing on each run ends with status 1, including the one added to run
                // 0.
                Assert.Equal(new[] { "someone/1/0;admin/2/1", "admin/1/1", "admin/1/1" }, aRun.Select(i => Routings(w, i)).ToArray());
            }
        }

        [Fact]
        public void AcknowledgementBeforeTheReleaseDateIsRefused()
        {
            using (WindowDriver w = Open(out int iTransId, out _, "B", 1))
            {
                // Acknowledge fills the form with a date before the release. Once OK has been
                // pressed, M_95 has been shown and the form is enabled again, the form is
                // cancelled; until then it is kept open.
                w.Answer = f => Acknowledge(f, new DateTime(2026, 3, 10, 9, 0, 0), null) ?? (f.Enabled && "sent".Equals(f.Tag) && w.Messages.Contains("M_95") ? DialogResult.Cancel : (DialogResult?)null);
                w.Click("cmdAck");
                // The refusal message must have been shown.
                Assert.Contains("M_95", w.Messages);
                Assert.Equal("RELEASED", Status(w));
                // The table keeps status 1, so no acknowledgement was stored.
                Assert.Equal(1, w.Query("SELECT TRANS_STATUS FROM TRANSMITTAL_MST WHERE TRANS_ID = @p0", iTransId).Rows[0][0]);
            }
        }
    }
}
