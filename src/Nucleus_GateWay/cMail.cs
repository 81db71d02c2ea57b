/*
 * Builds MailMessage objects from a gateway DataSet, parks them in an in-memory outbox keyed by a
 * generated MAIL_ID, and sends them through an SmtpClient configured from SYS_CONFIG.
 * MailOperations walks each INPUT_MAIN row. It either composes a new mail with Compose, which
 * gathers recipients, attachments and submittal files by the row's PROCESS_ID, or picks existing
 * outbox ids, then sends all collected ids in one pass. The outbox and its id counter are static,
 * so every cMail instance shares them, and each access to the dictionary is made under
 * lock(oOutbox). Errors are gathered as <ERR>-tagged strings, which RemoveMessageTag strips.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Threading;
using Tools = Shared.Tools;
using RC = Shared.NucleusEnumerators.ReturnCode_Nucleus;
using MailOps = Shared.NucleusEnumerators.Mail.Operations;

namespace Nucleus_GateWay
{
    /// <summary>
    /// Mail gateway. SendMail composes one mail per INPUT_MAIN row (internal recipients by login, external by
    /// address, attachments by document, a submittal's files when OPERATION_ID is SUBMITTAL_WITH_ATTACHMENTS), keeps
    /// it in the outbox of this process under a MAIL_ID and sends it through the SMTP server of SYS_CONFIG.
    /// SendReceiveMail sends the outbox mails named by MAIL_ID that are not sent yet; SENDMAILBULKASYN sends every
    /// unsent mail of a BATCH_MAIL_ID.
    /// </summary>
    public class cMail
    {
        /// <summary>
        /// Sent starts false and is set by MailOperations only after a successful Send or when the
        /// mail has no recipients; BatchId is what SENDMAILBULKASYN selects on.
        /// </summary>
        private class OutMail { public MailMessage Message; public int BatchId; public bool Sent; }
        private static readonly Dictionary<int, OutMail> oOutbox = new Dictionary<int, OutMail>();
        /// <summary>
        /// Last issued MAIL_ID; it is incremented only inside lock(oOutbox), so ids start at 1 in
        /// each process and never repeat within it.
        /// </summary>
        private static int iLastMailId;
        private Tools oTools;

        public cMail(ref Tools roTools)
        {
            oTools = roTools;
        }

        public RC GetSchema(MailOps eOperation, ref DataSet roDs, ref string[] rsaErr)
        {
            roDs = GateDb.Schema(GateDb.T("INPUT_MAIN", "PROCESS_ID#,SUBJECT,MESSAGE,OBJECT_ID#,OBJECT_TYPE#,PRIORITY#,OPERATION_ID#,MAIL_ID,EXT_MAIL_TYPE#,SEND_RECEIVE#,BATCH_MAIL_ID#"));
            // The recipient and attachment tables exist only for SendMail; every other operation
            // gets INPUT_MAIN alone.
            if (eOperation == MailOps.SendMail)
            {
                roDs.Tables.Add(GateDb.T("INPUT_MAIL_RECIPIENTS_INTERNAL", "PROCESS_ID#,LOGIN_NAME,MAIL_MODE#"));
                roDs.Tables.Add(GateDb.T("INPUT_MAIL_RECIPIENTS_EXTERNAL", "PROCESS_ID#,EXTERNAL_MAIL_ID,MAIL_MODE#"));
                roDs.Tables.Add(GateDb.T("INPUT_MAIL_ATTACHMENT", "PROCESS_ID#,IDOC_ID#,REV_NO#,DOC_ASSODOC#"));
            }
            return RC.Success;
        }

        /// <summary>Runs the operation; on failure the last element of rsaErr holds the message.</summary>
        public RC MailOperations(MailOps eOperation, ref DataSet roDs, ref string[] rsaErr)
        {
            List<string> lsErr = new List<string>();
            try
            {
                DataTable oMain = roDs.Tables["INPUT_MAIN"];
                List<int> lToSend = new List<int>();
                // The rows are copied to a list before the loop writes MAIL_ID back into them.
                foreach (DataRow r in GateDb.Rows(roDs, "INPUT_MAIN").ToList())
                {
                    if (eOperation == MailOps.SENDMAILBULKASYN)
                    {
                        // Collects every unsent outbox mail whose BatchId equals the row's
                        // BATCH_MAIL_ID. Two rows with the same batch add the same ids twice, and
                        // the second pass skips them because Sent is already true.
                        lock (oOutbox) lToSend.AddRange(oOutbox.Where(k => !k.Value.Sent && k.Value.BatchId == GateDb.I(r["BATCH_MAIL_ID"])).Select(k => k.Key));
                    }
                    else if (eOperation == MailOps.SendReceiveMail || (GateDb.N(r["MAIL_ID"]) != null && GateDb.N(r["SUBJECT"]) == null))
                    {
                        // Taken for SendReceiveMail, or for any row with a MAIL_ID but no SUBJECT;
                        // e.g. SendMail with MAIL_ID 7 and no SUBJECT sends outbox mail 7 instead
                        // of composing a new one.
                        lToSend.Add(GateDb.I(r["MAIL_ID"]));
                    }
                    else
                    {
                        int iMailId = Compose(roDs, r);
                        // The new id goes back into the row so the caller can later send the mail
                        // again by MAIL_ID.
                        r["MAIL_ID"] = iMailId.ToString();
                        lToSend.Add(iMailId);
                    }
                }
                roDs.AcceptChanges();
                // Returning here skips Smtp(), so an empty request succeeds even when no SMTP
                // server is configured.
                if (lToSend.Count == 0) return RC.Success;
                // Smtp() throws when SYS_CONFIG has no server; the outer catch turns that into a
                // single <ERR> entry, and no mail is sent.
                SmtpClient oSmtp = Smtp();
                foreach (int iMailId in lToSend)
                {
                    OutMail oMail;
                    // An id missing from the outbox, e.g. one issued before the process restarted,
                    // is reported and skipped; the remaining ids are still sent.
                    lock (oOutbox) if (!oOutbox.TryGetValue(iMailId, out oMail)) { lsErr.Add("<ERR>Mail " + iMailId + " is not in the outbox.</ERR>"); continue; }
                    // A mail left with no To, CC or Bcc address is marked sent without contacting
                    // the server, so later calls never retry it.
                    if (oMail.Sent || oMail.Message.To.Count + oMail.Message.CC.Count + oMail.Message.Bcc.Count == 0) { oMail.Sent = true; continue; }
                    try
                    {
                        oSmtp.Send(oMail.Message);
                        oMail.Sent = true;
                    }
                    catch (Exception ex)
                    {
                        // Sent stays false, so a later SendReceiveMail with this id, or a bulk
                        // call for its batch, tries the mail again.
                        lsErr.Add("<ERR>Mail " + iMailId + " was not sent: " + ex.Message + "</ERR>");
                    }
                }
            }
            catch (Exception ex)
            {
                lsErr.Add("<ERR>" + ex.Message + "</ERR>");
                oTools.ErrorLog(ex.ToString(), ex.Message, "MailOperations", "cMail", "Transmittal");
            }
            rsaErr = lsErr.ToArray();
            // Any error, including one per failed mail, makes the whole call return Failure, even
            // when other mails went out.
            return lsErr.Count == 0 ? RC.Success : RC.Failure;
        }

        /// <summary>Runs MailOperations on a worker thread; the caller does not wait for it.</summary>
        public void MailOperationsAsync(MailOps eOperation, ref DataSet roDs, ref string[] rsaErr)
        {
            // The worker gets a copy, so the MAIL_IDs it assigns and the errors it collects never
            // reach the caller's roDs or rsaErr.
            DataSet oDs = roDs.Copy();
            ThreadPool.QueueUserWorkItem(o => { string[] saErr = null; MailOperations(eOperation, ref oDs, ref saErr); });
        }

        /// <summary>The text of a gateway message without its tags.</summary>
        public string RemoveMessageTag(string sMessage)
        {
            // Removes everything between < and >, e.g. "<ERR>Mail 3 was not sent</ERR>" becomes
            // "Mail 3 was not sent"; null gives an empty string.
            return sMessage == null ? string.Empty : Regex.Replace(sMessage, "<[^>]*>", string.Empty).Trim();
        }

        /// <summary>
        /// The stored recipients of a transmittal (TRANS_TO_CC_DL_DET) as rows LOGIN_NAME, USER_NAME, EXT_MAIL_ID,
        /// CC (0 To, 1 CC, 2 distribution) and NO_OF_COPIES. Returns 1, or -1 with rsErr.
        /// </summary>
        public int GetMailDetails(int iObjectId, int iObjectType, int iDistributionKey, ref DataSet roDs, ref string rsErr)
        {
            // USER_NAME falls back to the stored login when USER_MSTR has no matching row; rows
            // are ordered by TO_CC_DL, so To entries come first.
            DataTable oDt = GateDb.Get(oTools, ref rsErr, "SELECT TTC.USER_ID AS LOGIN_NAME, COALESCE(UM.USER_NAME, TTC.USER_ID) AS USER_NAME, UM.EXT_MAIL_ID, TTC.TO_CC_DL AS CC,"
                + " TTC.NO_OF_COPIES FROM TRANS_TO_CC_DL_DET TTC LEFT JOIN USER_MSTR UM ON UM.LOGIN_NAME = TTC.USER_ID WHERE TTC.TRANS_ID = {0} ORDER BY TTC.TO_CC_DL", iObjectId);
            if (oDt == null) return -1;
            roDs = new DataSet();
            roDs.Tables.Add(oDt);
            return 1;
        }

        private int Compose(DataSet oDs, DataRow oMain)
        {
            string sErr = string.Empty;
            DataTable oCfg = GateDb.Get(oTools, ref sErr, "SELECT SMTP_SENDER_ID FROM SYS_CONFIG");
            if (oCfg == null) throw new Exception(sErr);
            MailMessage oMsg = new MailMessage();
            // The sender is SYS_CONFIG.SMTP_SENDER_ID when present, otherwise the current login at
            // localhost.
            oMsg.From = new MailAddress(oCfg.Rows.Count > 0 && GateDb.N(oCfg.Rows[0][0]) != null ? oCfg.Rows[0][0].ToString() : oTools.LoginName + "@localhost");
            // Line breaks in the subject become spaces so the subject stays on one line.
            oMsg.Subject = oMain["SUBJECT"].ToString().Replace("\r", " ").Replace("\n", " ");
            oMsg.Body = oMain["MESSAGE"].ToString();
            oMsg.IsBodyHtml = Regex.IsMatch(oMsg.Body, "<(br|/?[a-z]+[^>]*)>", RegexOptions.IgnoreCase); // the callers' texts break lines with <br>
            object oPid = oMain["PROCESS_ID"];
            // Child rows belong to this mail through the PROCESS_ID of its INPUT_MAIN row.
            // Internal logins are turned into USER_MSTR.EXT_MAIL_ID, and a login without an
            // address is dropped by AddRecipient.
            foreach (DataRow r in GateDb.Rows(oDs, "INPUT_MAIL_RECIPIENTS_INTERNAL", oPid))
                AddRecipient(oMsg, Address(r["LOGIN_NAME"].ToString()), GateDb.I(r["MAIL_MODE"]));
            foreach (DataRow r in GateDb.Rows(oDs, "INPUT_MAIL_RECIPIENTS_EXTERNAL", oPid))
                AddRecipient(oMsg, r["EXTERNAL_MAIL_ID"].ToString().Trim(), GateDb.I(r["MAIL_MODE"]));
            foreach (DataRow r in GateDb.Rows(oDs, "INPUT_MAIL_ATTACHMENT", oPid))
            {
                // DOC_ASSODOC 0: IDOC_ID holds a file's FILE_ID (a transmittal report, frmTransmittal.CreateAndExternalMail.cs); else a document.
                DataTable oDoc = GateDb.N(r["DOC_ASSODOC"]) != null && GateDb.I(r["DOC_ASSODOC"]) == 0
                    ? GateDb.Get(oTools, ref sErr, "SELECT FILE_ID, ORIGINAL_F_NAME FROM FILE_INDEX WHERE FILE_ID = {0}", GateDb.I(r["IDOC_ID"]))
                    : GateDb.Get(oTools, ref sErr, "SELECT DI.FILE_ID, FI.ORIGINAL_F_NAME FROM DOC_INFO DI LEFT JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID WHERE DI.IDOC_ID = {0}", GateDb.I(r["IDOC_ID"]));
                // A failed or empty lookup skips the attachment without error, unlike the
                // submittal file query below, which throws.
                if (oDoc == null || oDoc.Rows.Count == 0) continue;
                Attach(oMsg, oDoc.Rows[0]);
            }
            // a submittal's mail with attachments (cSubmittal.SendSubmittalMail) carries the submittal's files
            if (GateDb.I(oMain["OBJECT_TYPE"]) == (int)global::Shared.NucleusEnumerators.Document.OBJECTS.SUBMITTAL
                && GateDb.I(oMain["OPERATION_ID"]) == (int)global::Shared.NucleusEnumerators.Mail.MailOperations.SUBMITTAL_WITH_ATTACHMENTS)
            {
                DataTable oFiles = GateDb.Get(oTools, ref sErr, "SELECT FI.FILE_ID, FI.ORIGINAL_F_NAME FROM SUBMITTAL_DET SD INNER JOIN FILE_INDEX FI ON FI.FILE_ID = SD.SUBMITTAL_FILE_ID"
                    + " WHERE SD.SUBMITTAL_ID = {0} ORDER BY SD.SUBMITTAL_FILE_ID", GateDb.I(oMain["OBJECT_ID"]));
                // A failed query here aborts the whole compose, and MailOperations reports it as
                // one <ERR> entry.
                if (oFiles == null) throw new Exception(sErr);
                foreach (DataRow r in oFiles.Rows) Attach(oMsg, r);
            }
            lock (oOutbox)
            {
                // The id is issued and the mail stored under the same lock, so two threads never
                // get the same MAIL_ID.
                int iMailId = ++iLastMailId;
                oOutbox[iMailId] = new OutMail { Message = oMsg, BatchId = GateDb.I(oMain["BATCH_MAIL_ID"]) };
                return iMailId;
            }
        }

        /// <summary>Attaches the stored file of a row (FILE_ID, ORIGINAL_F_NAME) under its original name, when the vault holds it.</summary>
        private void Attach(MailMessage oMsg, DataRow r)
        {
            string sErr = string.Empty;
            // Reads the row by position, first FILE_ID and then the name, so rows from both the
            // FILE_INDEX and the DOC_INFO queries fit.
            string sPath = GateDb.FilePath(oTools, GateDb.I(r[0]), ref sErr);
            // A file missing from the vault adds neither an attachment nor an error; without an
            // original name the vault file name is used.
            if (sPath.Length > 0 && System.IO.File.Exists(sPath)) oMsg.Attachments.Add(new Attachment(sPath) { Name = GateDb.N(r[1]) != null ? r[1].ToString() : System.IO.Path.GetFileName(sPath) });
        }

        private static void AddRecipient(MailMessage oMsg, string sAddress, int iMode)
        {
            // Addresses that are empty or lack "@" are dropped without error.
            if (string.IsNullOrEmpty(sAddress) || !sAddress.Contains("@")) return;
            // CC mode goes to CC and mode 2 to Bcc; every other value, including 0, goes to To.
            if (iMode == (int)global::Shared.NucleusEnumerators.Mail.Mode.CC) oMsg.CC.Add(sAddress);
            else if (iMode == 2) oMsg.Bcc.Add(sAddress);
            else oMsg.To.Add(sAddress);
        }

        /// <summary>The mail address (USER_MSTR.EXT_MAIL_ID) of a login; "" when it has none.</summary>
        private string Address(string sLogin)
        {
            string sErr = string.Empty;
            DataTable oDt = GateDb.Get(oTools, ref sErr, "SELECT EXT_MAIL_ID FROM USER_MSTR WHERE LOGIN_NAME = {0}", sLogin);
            // A null table, no row, or an empty EXT_MAIL_ID all yield "", which AddRecipient then
            // ignores.
            return oDt != null && oDt.Rows.Count > 0 ? oDt.Rows[0][0].ToString().Trim() : string.Empty;
        }

        /// <summary>The SMTP client of SYS_CONFIG (server, port, sender and password when authentication is on).</summary>
        internal SmtpClient Smtp()
        {
            string sErr = string.Empty;
            DataTable oDt = GateDb.Get(oTools, ref sErr, "SELECT SMTP_SERVER_NAME, SMTP_PORT, SMTP_SENDER_ID, IS_SMTP_AUTH_ENABLED, EMAIL_PASSWORD FROM SYS_CONFIG");
            if (oDt == null) throw new Exception(sErr);
            if (oDt.Rows.Count == 0 || GateDb.N(oDt.Rows[0]["SMTP_SERVER_NAME"]) == null) throw new Exception("No SMTP server is configured.");
            DataRow r = oDt.Rows[0];
            SmtpClient oSmtp = new SmtpClient(r["SMTP_SERVER_NAME"].ToString());
            // A port of 0 or less keeps SmtpClient's default port.
            if (GateDb.I(r["SMTP_PORT"]) > 0) oSmtp.Port = GateDb.I(r["SMTP_PORT"]);
            // Credentials are set only when IS_SMTP_AUTH_ENABLED is 1; the stored password is
            // decrypted into sPwd and paired with SMTP_SENDER_ID as the user name.
            if (GateDb.I(r["IS_SMTP_AUTH_ENABLED"]) == 1)
            {
                string sPwd = string.Empty;
                global::Shared.Cryptography.Decrypt_String(r["EMAIL_PASSWORD"].ToString(), ref sPwd, ref sErr);
                oSmtp.Credentials = new System.Net.NetworkCredential(r["SMTP_SENDER_ID"].ToString(), sPwd);
            }
            return oSmtp;
        }
    }
}
