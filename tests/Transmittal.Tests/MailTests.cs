/*
 * Drives the program's mail paths end to end against a local SMTP listener and checks what reaches
 * it. SmtpSink opens a loopback listener on a port the system picks and points SYS_CONFIG at it.
 * On a background thread it speaks enough SMTP to record each message's sender, recipients, text
 * and login password, and Dispose restores the saved port and password. Each MailTests case opens
 * real windows through WindowDriver, seeds rows with TestData and presses the buttons a user
 * would. It then waits on the sink and matches recipients, headers, body lines, attachments and
 * the transmittal number in each mail's web link. The Windows collection keeps these tests from
 * running in parallel with one another, which matters because each one rewrites the same
 * SYS_CONFIG settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Transmittal.Tests
{
    /// <summary>
    /// A local SMTP sink on 127.0.0.1 with a port of its own: keeps each message (sender, recipients, raw text). While it
    /// runs, SYS_CONFIG (the SMTP host and port the program reads) points at it.
    /// </summary>
    public sealed class SmtpSink : IDisposable
    {
        /// <summary>
        /// Password is the last one given by AUTH on the connection; To collects every RCPT TO in
        /// order.
        /// </summary>
        public sealed class Mail { public string From, Data, Password; public List<string> To = new List<string>(); }
        /// <summary>
        /// Filled from the server thread under a lock on the list itself.
        /// </summary>
        public readonly List<Mail> Mails = new List<Mail>();
        /// <summary>
        /// Port 0 lets the system choose a free port, which is read back from LocalEndpoint after
        /// Start.
        /// </summary>
        readonly TcpListener oListener = new TcpListener(IPAddress.Loopback, 0);
        readonly Shared.Tools oTools;
        /// <summary>
        /// Hold the SYS_CONFIG values the constructor replaces, written back in Dispose.
        /// </summary>
        readonly object oPort, oPassword;

        /// <summary>Starts the sink; SYS_CONFIG gets its port and the password given, stored as the program stores it (Encrypt_String).</summary>
        public SmtpSink(Shared.Tools roTools, string sPassword = "")
        {
            oTools = roTools;
            // The listener is started before SYS_CONFIG is changed, so its port is known and
            // connections can queue before Serve accepts them.
            oListener.Start();
            // A background thread, so one still blocked in AcceptTcpClient cannot keep the test
            // process alive.
            new Thread(Serve) { IsBackground = true }.Start();
            // The current port and password are read first so Dispose can put them back.
            DataRow r = TestData.Query(oTools, "SELECT SMTP_PORT, EMAIL_PASSWORD FROM SYS_CONFIG").Rows[0];
            oPort = r[0];
            oPassword = r[1];
            string sCipher = string.Empty, sErr = string.Empty;
            if (sPassword.Length > 0) Shared.Cryptography.Encrypt_String(sPassword, ref sCipher, ref sErr);
            // The port written is the one the system gave the listener.
            TestData.Execute(oTools, "UPDATE SYS_CONFIG SET SMTP_SERVER_NAME = '127.0.0.1', SMTP_PORT = @p0, EMAIL_PASSWORD = @p1", ((IPEndPoint)oListener.LocalEndpoint).Port, sCipher);
        }

        void Serve()
        {
            // Stopping the listener makes AcceptTcpClient throw, and the empty catch ends the
            // thread quietly; any other exception also ends serving.
            try
            {
                // Connections are served one at a time, each starting with a new Mail.
                while (true)
                    using (TcpClient c = oListener.AcceptTcpClient())
                    using (StreamReader r = new StreamReader(c.GetStream(), Encoding.ASCII))
                    using (StreamWriter w = new StreamWriter(c.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" })
                    {
                        Mail m = new Mail();
                        // The client waits for this greeting before it sends EHLO.
                        w.WriteLine("220 sink");
                        for (string s; (s = r.ReadLine()) != null;)
                        {
                            string sCmd = s.ToUpperInvariant();
                            // The multi-line reply (250- then 250) offers AUTH LOGIN and PLAIN, so
                            // the client logs in and its password can be captured.
                            if (sCmd.StartsWith("EHLO")) { w.WriteLine("250-sink"); w.WriteLine("250 AUTH LOGIN PLAIN"); continue; }
                            // AUTH PLAIN carries base64 of authorization id, user and password
                            // separated by NUL; the text after the 11-character prefix is decoded
                            // and the last field kept.
                            if (sCmd.StartsWith("AUTH PLAIN ")) m.Password = Decode(s.Substring(11)).Split('\0').Last();
                            else if (sCmd == "AUTH LOGIN")
                            {
                                // AUTH LOGIN prompts for user name and then password; the name
                                // line is read and dropped, and the password line is decoded.
                                w.WriteLine("334 VXNlcm5hbWU6");
                                r.ReadLine();
                                w.WriteLine("334 UGFzc3dvcmQ6");
                                m.Password = Decode(r.ReadLine());
                            }
                            // Both AUTH forms answer 235 here and skip the 250 below.
                            if (sCmd.StartsWith("AUTH")) { w.WriteLine("235 ok"); continue; }
                            // MAIL FROM: is 10 characters and RCPT TO: is 8; the address is the
                            // rest, with spaces and angle brackets trimmed.
                            if (sCmd.StartsWith("MAIL FROM:")) m.From = s.Substring(10).Trim(' ', '<', '>');
                            else if (sCmd.StartsWith("RCPT TO:")) m.To.Add(s.Substring(8).Trim(' ', '<', '>'));
                            else if (sCmd == "DATA")
                            {
                                w.WriteLine("354 go on");
                                StringBuilder sb = new StringBuilder();
                                // The body runs until a line holding only a dot and is stored with
                                // CRLF line ends restored.
                                for (string l; (l = r.ReadLine()) != null && l != ".";) sb.Append(l).Append("\r\n");
                                m.Data = sb.ToString();
                                // Locked because the tests read Mails from another thread.
                                lock (Mails) Mails.Add(m);
                                // The next message on the same connection keeps the password,
                                // since AUTH is not repeated per message.
                                m = new Mail { Password = m.Password };
                            }
                            else if (sCmd == "QUIT") { w.WriteLine("221 bye"); break; }
                            // Every command not answered above gets 250, including MAIL FROM, RCPT
                            // TO and the end of DATA; QUIT instead answers 221 and leaves the
                            // loop, closing the connection.
                            w.WriteLine("250 ok");
                        }
                    }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Trim drops any surrounding whitespace from the base64 text before it is decoded.
        /// </summary>
        static string Decode(string s) => Encoding.UTF8.GetString(Convert.FromBase64String(s.Trim()));

        /// <summary>Waits until the sink holds iCount messages (at most 5 s).</summary>
        public SmtpSink WaitFor(int iCount)
        {
            // 100 polls of 50 ms make the 5 s; it returns even if the count is not reached, so the
            // later assertions are what fail.
            for (int i = 0; i < 100 && Mails.Count < iCount; i++) Thread.Sleep(50);
            return this;
        }

        public void Dispose()
        {
            // Puts back the saved port and password, then stops the listener, which ends Serve.
            TestData.Execute(oTools, "UPDATE SYS_CONFIG SET SMTP_PORT = @p0, EMAIL_PASSWORD = @p1", oPort, oPassword);
            oListener.Stop();
        }
    }

    /// <summary>
    /// Mailing a released transmittal from the transmittal window (Send Mail), the mail window (frmMailTransmittalUI: a new
    /// transmittal for one document, released and mailed) and a submittal (cSubmittal.SendSubmittalMail).
    /// </summary>
    [Collection("Windows")]
    public class MailTests
    {
        /// <summary>The transmittal number in a mail's web link (TransId, Encrypt_QueryString), decrypted.</summary>
        static string LinkedNumber(string sData)
        {
            // The id is URL-safe base64, so '-' and '_' are turned back into '+' and '/'.
            string sId = Regex.Match(sData, @"frmTransmittal\.aspx\?TransId=([\w-]+)").Groups[1].Value.Replace('-', '+').Replace('_', '/');
            string sNo = string.Empty, sErr = string.Empty;
            // Padding restores '=' up to a multiple of 4: a 10-character id gets (4 - 2) % 4 = 2,
            // and a 12-character one gets none.
            Shared.Cryptography.Decrypt_String(sId.PadRight(sId.Length + (4 - sId.Length % 4) % 4, '='), ref sNo, ref sErr);
            return sNo;
        }

        [Fact]
        public void SendMailMailsTheReleasedTransmittalWithItsReportToItsRecipients()
        {
            using (WindowDriver w = new WindowDriver())
            using (SmtpSink oSink = new SmtpSink(w.Tools))
            {
                string sTo = TestData.User(w.Tools, "To user"), sCc = TestData.User(w.Tools, "CC user"), sType = TestData.TransmittalType(w.Tools, 0), sDocNo = TestData.Unique("DOC-");
                // The To and CC users go into the transmittal itself; the distribution user is
                // added separately below.
                int iTransId = TestData.Transmittal(w.Tools, sType, new[] { sTo }, new[] { sCc }, sDocNo);
                string sDist = TestData.User(w.Tools, "Dist user");
                // TO_CC_DL 2 marks a distribution recipient, who gets a separate notice rather
                // than the main mail.
                TestData.Execute(w.Tools, "INSERT INTO TRANS_TO_CC_DL_DET (TRANS_ID, USER_ID, TO_CC_DL, NO_OF_COPIES) VALUES (@p0, @p1, 2, 1)", iTransId, sDist);
                string sReport = Path.Combine(Path.GetTempPath(), TestData.Unique("report") + ".xlsx");
                File.WriteAllText(sReport, "report");
                // Status 1 with a release time and a stored report file makes the transmittal
                // released, which the window shows as RELEASED and which enables Send Mail.
                TestData.Execute(w.Tools, "UPDATE TRANSMITTAL_MST SET TRANS_STATUS = 1, RELEASED_BY = 'admin', RELEASED_ON = @p0, REPORT_FILE_ID = @p1 WHERE TRANS_ID = @p2",
                    new DateTime(2026, 3, 16, 10, 0, 0), TestData.StoredFile(w.Tools, sReport), iTransId);
                string sNo = w.Query("SELECT TRANS_REF_NO FROM TRANSMITTAL_MST WHERE TRANS_ID = @p0", iTransId).Rows[0][0].ToString();
                // Any grid picker chooses the row with this number, so cmdTN loads this
                // transmittal; every other dialog gets OK.
                w.Answer = f => f is Nucleus_GateWay.GridDialog ? WindowDriver.Pick(f, sNo) : DialogResult.OK;
                w.Click("cmdTN");
                Assert.Equal("RELEASED", w.Get<TextBox>("txtStatus").Text);
                Assert.Contains(sTo, w.Get<Control>("txtToUers").Text);
                Assert.Contains(sCc, w.Get<Control>("txtCCUsers").Text);
                Assert.True(w.Get<ToolStripItem>("sendMailToolStripMenuItem").Enabled);

                w.Click("sendMailToolStripMenuItem");

                Assert.Empty(w.Messages);
                oSink.WaitFor(2);
                // The main mail is the one with two recipients, To and CC; the other goes to the
                // distribution user.
                SmtpSink.Mail m = oSink.Mails.Single(x => x.To.Count == 2);
                // Recipient addresses are the user ids with the localhost domain.
                Assert.Equal(new[] { sTo + "@localhost", sCc + "@localhost" }.OrderBy(s => s), m.To.OrderBy(s => s));
                Assert.Equal("transmittal@localhost", m.From);
                Assert.Contains("Subject: Transmittal " + sNo + " (" + sType + ") is released", m.Data);
                Assert.Contains("Cc: " + sCc + "@localhost", m.Data);
                Assert.Contains("Transmittal " + sNo + " of type " + sType + " is released by admin.", m.Data);
                Assert.Contains(sDocNo + " Rev A - Description of " + sDocNo, m.Data);
                Assert.Equal(sNo, LinkedNumber(m.Data));
                // The stored report is attached under its original file name.
                Assert.Contains("content-disposition: attachment; filename=" + Path.GetFileName(sReport), m.Data);
                // the distribution users get the notice through SMTP (SYS_CONFIG, no password stored)
                SmtpSink.Mail mDist = oSink.Mails.Single(x => x != m);
                Assert.Equal(new[] { sDist + "@localhost" }, mDist.To);
                Assert.Contains("Subject: Transmittal Released", mDist.Data);
                Assert.Equal(sNo, LinkedNumber(mDist.Data));
            }
        }

        /// <summary>A project with one transmittal type and a document of it with a file, registered as Single Document registers it; returns the document's id.</summary>
        static int ProjectDocument(Shared.Tools oTools, out TestData.Project p, out string sFileName)
        {
            p = TestData.ProjectWithType(oTools, 3);
            string sFile = Path.Combine(Path.GetTempPath(), TestData.Unique("doc") + ".txt");
            File.WriteAllText(sFile, "document");
            sFileName = Path.GetFileName(sFile);
            // Register is private and static on DocForm, so reflection calls it; its int result is
            // the new document's id.
            return (int)typeof(Document.DocForm).GetMethod("Register", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { oTools, TestData.Unique("DOC-"), "Drawing", "A", p.OrderId, 0, string.Empty, sFile });
        }

        /// <summary>Opens the mail window as the program does (`mail`, document, project), types the recipients, presses OK.</summary>
        static WindowDriver MailWindow(int iDocId, int iOrderId, string sTo, string sCc, string sDist)
        {
            // The three arguments open the mail window for this document and project, and every
            // dialog is answered OK.
            WindowDriver w = new WindowDriver("mail", iDocId.ToString(), iOrderId.ToString()) { Answer = f => DialogResult.OK };
            w.Type("txtToUers", sTo);
            w.Type("txtCCUsers", sCc);
            w.Type("txtDisUser", sDist);
            // The driver is returned still open; the caller disposes it after reading its messages
            // and the database.
            w.Click("btnok");
            return w;
        }

        [Fact]
        public void MailWindowReleasesANewTransmittalOfTheDocumentAndMailsItsRecipients()
        {
            Shared.Tools oTools = new Shared.Tools();
            // A password is given so the distribution notice's login can be checked below.
            using (SmtpSink oSink = new SmtpSink(oTools, "s3cret"))
            {
                string sTo = TestData.User(oTools, "To user"), sCc = TestData.User(oTools, "CC user"), sDist = TestData.User(oTools, "Dist user");
                int iDocId = ProjectDocument(oTools, out TestData.Project p, out string sFileName);

                using WindowDriver w = MailWindow(iDocId, p.OrderId, sTo, sCc, sDist);
                // The window is declared after the sink, so it is disposed first and closes before
                // the sink restores SYS_CONFIG.
                string sNo = w.Get<TextBox>("txtTN").Text;
                Assert.Equal(p.TypeCode, w.Get<TextBox>("txtTT").Text);
                // The project's template numbers the first transmittal as the project number
                // followed by -T-001.
                Assert.Equal(p.OrderNo + "-T-001", sNo);
                Assert.Equal(new[] { "M_4238" }, w.Messages);
                DataRow oTm = w.Query("SELECT TRANS_ID, TRANS_STATUS, PROJECT_ID, TRANS_TYPE_CODE FROM TRANSMITTAL_MST WHERE TRANS_REF_NO = @p0", sNo).Rows.Cast<DataRow>().Single();
                // After the id, the row reads status 1 (released), the project and the type.
                Assert.Equal(new object[] { 1, p.OrderId, p.TypeCode }, oTm.ItemArray.Skip(1).ToArray());
                Assert.Equal(iDocId, w.Query("SELECT IDOC_ID FROM TRANS_DOC_DET WHERE TRANS_ID = @p0", oTm[0]).Rows[0][0]);

                oSink.WaitFor(2);
                // The main mail and the distribution notice come from different senders, which is
                // how they are told apart here.
                SmtpSink.Mail m = oSink.Mails.Single(x => x.From == "admin@localhost");
                Assert.Equal(new[] { sTo + "@localhost", sCc + "@localhost" }.OrderBy(s => s), m.To.OrderBy(s => s));
                Assert.Contains("Subject: Transmittal " + sNo + " (" + p.TypeCode + ") is released", m.Data);
                Assert.Equal(sNo, LinkedNumber(m.Data));
                Assert.Contains("content-disposition: attachment; filename=" + sFileName, m.Data);
                SmtpSink.Mail mDist = oSink.Mails.Single(x => x.From == "transmittal@localhost");
                Assert.Equal(new[] { sDist + "@localhost" }, mDist.To);
                // The notice logs in with the password stored encrypted in SYS_CONFIG, so the
                // program decrypts it before use.
                Assert.Equal("s3cret", mDist.Password);
                Assert.Contains("Subject: Trasmittal Released: " + sNo, mDist.Data);
                Assert.Equal(sNo, LinkedNumber(mDist.Data));
            }
        }

        [Fact]
        public void MailWindowNumbersTheTransmittalByTheTemplateOfTheTypeChosenLast()
        {
            Shared.Tools oTools = new Shared.Tools();
            using (SmtpSink oSink = new SmtpSink(oTools))
            {
                int iDocId = ProjectDocument(oTools, out TestData.Project p, out _);
                TestData.Project b = TestData.OtherType(oTools, p, 3);
                // A second template for module 23 is inserted and given to type b, with a format
                // that yields the project number followed by -X-001.
                int iTemplate = Convert.ToInt32(TestData.Query(oTools, "INSERT INTO NGEN_TEMPLATE_MASTER (MODULE_ID, TEMPLATE_DESC, TEMPLATE_FORMAT) VALUES (23, @p0, '[PROJ_NO]-X-[SEQ:3]') RETURNING TEMPLATE_ID", "X " + p.OrderNo).Rows[0][0]);
                TestData.Execute(oTools, "UPDATE ORDER_TRANSMITTAL_TYPES SET NUM_TEMPLATE_ID = @p0 WHERE ORDER_ID = @p1 AND TRANS_TYPE_CODE = @p2", iTemplate, p.OrderId, b.TypeCode);
                using WindowDriver w = new WindowDriver("mail", iDocId.ToString(), p.OrderId.ToString());
                // a number generated for the first type is dropped when the user takes the other type
                w.Answer = f => f is Nucleus_GateWay.GridDialog ? WindowDriver.Pick(f, p.TypeCode) : DialogResult.OK;
                // Choosing p's type and then generating fills the number from p's template.
                w.Click("btnselectTransType");
                w.Click("btnselectNumerTemplate");
                Assert.Equal(p.OrderNo + "-T-001", w.Get<TextBox>("txtTN").Text);
                w.Answer = f => f is Nucleus_GateWay.GridDialog ? WindowDriver.Pick(f, b.TypeCode) : DialogResult.OK;
                // Switching to type b clears that number.
                w.Click("btnselectTransType");
                Assert.Equal("", w.Get<TextBox>("txtTN").Text);
                w.Type("txtToUers", TestData.User(oTools, "To user"));
                // OK then numbers the transmittal from b's template; finding -X-001 under b's type
                // code shows that p's number was not kept.
                w.Click("btnok");
                Assert.Equal(b.TypeCode, w.Query("SELECT TRANS_TYPE_CODE FROM TRANSMITTAL_MST WHERE TRANS_REF_NO = @p0", p.OrderNo + "-X-001").Rows[0][0]);
            }
        }

        [Fact]
        public void MailWindowWithoutToRecipientIsRefused()
        {
            Shared.Tools oTools = new Shared.Tools();
            using (SmtpSink oSink = new SmtpSink(oTools))
            {
                int iDocId = ProjectDocument(oTools, out TestData.Project p, out _);

                using WindowDriver w = MailWindow(iDocId, p.OrderId, "", TestData.User(oTools, "CC user"), "");
                // An empty To field stops OK with a single message before anything is saved.
                Assert.Equal(new[] { "Mandatory Fields not entered" }, w.Messages);
                Assert.Empty(w.Query("SELECT TRANS_ID FROM TRANSMITTAL_MST WHERE PROJECT_ID = @p0", p.OrderId).Rows);
                // The short wait gives any mail that might still be sent time to arrive before the
                // sink is checked.
                Thread.Sleep(300);
                Assert.Empty(oSink.Mails);
            }
        }

        [Fact]
        public void SubmittedAndCompletedSubmittalIsMailedToItsRecipients()
        {
            using (WindowDriver w = new WindowDriver("submittal"))
            using (SmtpSink oSink = new SmtpSink(w.Tools))
            {
                string sTo = TestData.User(w.Tools, "To user"), sCc = TestData.User(w.Tools, "CC user"), sRef = TestData.Unique("SUB-");
                int iId = TestData.NextId(w.Tools, "NEXT_SUBMITTAL_ID", "SYS_COUNTERS");
                TestData.Execute(w.Tools, "INSERT INTO SUBMITTAL_MST (SUBMITTAL_ID, SUBMITTAL_REF_NO, SUBMITTAL_DESC, SUBMITTAL_TYPE, EXT_AGENCY_TRN_NO, STATUS, ORDER_ID, CREATED_BY, CREATED_ON) VALUES (@p0, @p1, 'Pump data', 'ST', 'EXT-9', 0, -1, 'admin', @p2)",
                    iId, sRef, DateTime.Now);
                // Type 0 recipients (the To user and an outside address) get the action mail, and
                // type 1 (the CC user) gets an information copy.
                foreach (object[] a in new[] { new object[] { sTo, "0" }, new object[] { "vendor@example.org", "0" }, new object[] { sCc, "1" } })
                    TestData.Execute(w.Tools, "INSERT INTO SUBMITTAL_RECIPIENTS (SUBMITTAL_ID, LOGIN_NAME, RECIPIENT_TYPE) VALUES (@p0, @p1, @p2)", iId, a[0], a[1]);
                // The id is set on the form's field, and DisplaySubmittal then loads that
                // submittal into the window.
                w.Set("iSubmittalID", iId);
                w.Call("DisplaySubmittal");

                w.Click("tsbSubmit");

                // The message key includes a trailing space, exactly as the program raises it.
                Assert.Equal(new[] { "M_9261 " }, w.Messages);
                oSink.WaitFor(2);
                SmtpSink.Mail mAction = oSink.Mails.Single(m => m.To.Contains(sTo + "@localhost"));
                // Action recipients keep their insertion order; users get the localhost domain,
                // and the outside address is used as stored.
                Assert.Equal(new[] { sTo + "@localhost", "vendor@example.org" }, mAction.To);
                Assert.Contains("Subject: Submittal " + sRef + " (ST) is submitted\r\n", mAction.Data);
                Assert.Contains("Submittal " + sRef + " of type ST is submitted.\r\nDescription: Pump data", mAction.Data);
                SmtpSink.Mail mInfo = oSink.Mails.Single(m => m != mAction);
                Assert.Equal(new[] { sCc + "@localhost" }, mInfo.To);
                Assert.Contains("Subject: Submittal " + sRef + " has been sent for your Information.", mInfo.Data);
                // The information mail includes the external agency number from SUBMITTAL_MST.
                Assert.Contains("External Agency Transmittal Number    : EXT-9", mInfo.Data);

                w.Click("tsbComplete");

                Assert.Equal("M_9262 ", w.Messages.Last());
                // the completed submittal is shown read-only: neither Edit nor Save is offered
                Assert.False(w.Get<ToolStripItem>("tsbEdit").Enabled || w.Get<ToolStripItem>("tsbSave").Enabled);
                // Completing sends a third mail, addressed to every recipient of both types.
                SmtpSink.Mail mDone = oSink.WaitFor(3).Mails.Last();
                Assert.Equal(new[] { sTo + "@localhost", "vendor@example.org", sCc + "@localhost" }.OrderBy(s => s), mDone.To.OrderBy(s => s));
                Assert.Contains("Subject: Submittal " + sRef + " has been completed.", mDone.Data);
            }
        }
    }
}
