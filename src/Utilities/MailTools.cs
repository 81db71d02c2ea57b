using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Shared;
using MailOps = Shared.NucleusEnumerators.Mail.Operations;

namespace Utilities
{
    /// <summary>
    /// Recipients typed in the To / CC / distribution boxes, the texts of transmittal and submittal mails and their sending
    /// through the mail gateway (Nucleus_GateWay.cMail) or from the user's own address (SendMailToOutlook), both to the SMTP server of SYS_CONFIG.
    /// </summary>
    public class MailTools
    {
        /// <summary>External addresses of the mails sent by SendMail, kept until SendExternalMail sends them.</summary>
        private static readonly Dictionary<int, string[]> oExternalPending = new Dictionary<int, string[]>();
        private static readonly Regex oMailAddress = new Regex(@"^[^@\s;,()]+@[^@\s;,()]+\.[^@\s;,()]+$");
        private readonly Tools oTools;

        /// <summary>Name the document attachments by document number (SendMailToOutlook).</summary>
        public bool bDocNoAsFileName;
        /// <summary>Gateway id of the mail last sent by SendMail.</summary>
        public int iMail_ID;
        /// <summary>1 when the recipients come from the project's distribution of the transmittal type.</summary>
        public int iProjectDistribution;
        /// <summary>Transmittal whose documents go with the mail when distribution options are set.</summary>
        public int iTransId;
        /// <summary>Distribution options (DOC_TYPE rows) of the transmittal: with rows, the transmittal's documents are attached.</summary>
        public DataTable oDtDistributionOption;

        public MailTools(ref Tools roTools)
        {
            oTools = roTools;
        }

        #region Recipients

        /// <summary>
        /// Resolves a "; "-separated list (entries "login", "login(name)" or mail addresses): roDs gets one row per user
        /// (LOGIN_NAME, USER_NAME, EXT_MAIL_ID, DISPLAY_NAME, USER_TYPE, NO_OF_COPIES empty, USER_SL_NO its place in the list),
        /// rsExternal the mail addresses that are no user. 1, or -1 when an entry is neither (rsErr names them, shown when bShowMessage).
        /// </summary>
        public int ValidateLoginAndMailIdInList(string sList, ref DataSet roDs, ref string rsExternal, int iUserType, string sFieldName, bool bShowMessage, ref string rsErr)
        {
            DataTable oDtUsers = null;
            List<string> lstExternal = new List<string>(), lstInvalid = new List<string>();
            roDs = new DataSet();
            DataTable oDt = roDs.Tables.Add("USERS");
            foreach (string sCol in new string[] { "LOGIN_NAME", "USER_NAME", "EXT_MAIL_ID", "DISPLAY_NAME" }) oDt.Columns.Add(sCol, typeof(string));
            foreach (string sCol in new string[] { "USER_TYPE", "NO_OF_COPIES", "USER_SL_NO" }) oDt.Columns.Add(sCol, typeof(int));
            foreach (string sEntry in Split(sList))
            {
                string sLogin = LoginOf(sEntry);
                if (oDtUsers == null && (oDtUsers = Users(ref rsErr)) == null) return -1;
                DataRow[] aoUser = oDtUsers.Select("LOGIN_NAME = '" + sLogin.Replace("'", "''") + "'");
                if (aoUser.Length > 0)
                {
                    if (oDt.Select("LOGIN_NAME = '" + sLogin.Replace("'", "''") + "'").Length == 0)
                        oDt.Rows.Add(aoUser[0]["LOGIN_NAME"], aoUser[0]["USER_NAME"], aoUser[0]["EXT_MAIL_ID"], aoUser[0]["DISPLAY_NAME"], iUserType, null, oDt.Rows.Count + 1);
                }
                else if (oMailAddress.IsMatch(sEntry)) { if (!lstExternal.Contains(sEntry)) lstExternal.Add(sEntry); }
                else lstInvalid.Add(sEntry);
            }
            rsExternal = string.Join("; ", lstExternal.ToArray());
            if (lstInvalid.Count == 0) return 1;
            rsErr = "These " + sFieldName + " entries are neither users nor mail addresses: " + string.Join("; ", lstInvalid.ToArray());
            if (bShowMessage) MessageBox.Show(rsErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return -1;
        }

        /// <summary>
        /// The recipients of the three boxes as rows LOGIN_NAME, USER_NAME, EXT_MAIL_ID, CC (0 To, 1 CC, 2 distribution),
        /// NO_OF_COPIES (empty), IS_WRENCH_USER (mail addresses only when bIncludeExternal: LOGIN_NAME and EXT_MAIL_ID are the
        /// address, IS_WRENCH_USER 0). 1, or -1 with rsErr (also when bToRequired and there is no To recipient).
        /// </summary>
        public int ValidateLoginAndMailId(ref DataSet roDs, string sTo, string sCc, string sDistribution, bool bToRequired, bool bIncludeExternal, ref string rsErr)
        {
            roDs = new DataSet();
            DataTable oDt = roDs.Tables.Add("MAIL_INFO");
            foreach (string sCol in new string[] { "LOGIN_NAME", "USER_NAME", "EXT_MAIL_ID" }) oDt.Columns.Add(sCol, typeof(string));
            foreach (string sCol in new string[] { "CC", "NO_OF_COPIES", "IS_WRENCH_USER" }) oDt.Columns.Add(sCol, typeof(int));
            string[] asLists = { sTo, sCc, sDistribution };
            string[] asNames = { "To", "CC", "Distribution List" };
            for (int i = 0; i < 3; i++)
            {
                DataSet oDsList = null;
                string sExternal = string.Empty;
                if (ValidateLoginAndMailIdInList(asLists[i], ref oDsList, ref sExternal, i, asNames[i], false, ref rsErr) != 1) return -1;
                foreach (DataRow oDr in oDsList.Tables[0].Rows) oDt.Rows.Add(oDr["LOGIN_NAME"], oDr["USER_NAME"], oDr["EXT_MAIL_ID"], i, null, 1);
                if (bIncludeExternal) foreach (string sMail in Split(sExternal)) oDt.Rows.Add(sMail, sMail, sMail, i, null, 0);
            }
            if (bToRequired && oDt.Select("CC = 0").Length == 0)
            {
                rsErr = "Please specify at least one valid To recipient.";
                return -1;
            }
            return 1;
        }

        /// <summary>The same with out parameters (the To list typed as object, which tells the two forms apart).</summary>
        public int ValidateLoginAndMailId(out DataSet roDs, object oTo, string sCc, string sDistribution, bool bToRequired, bool bIncludeExternal, out string rsErr)
        {
            roDs = null;
            rsErr = string.Empty;
            return ValidateLoginAndMailId(ref roDs, oTo == null ? string.Empty : oTo.ToString(), sCc, sDistribution, bToRequired, bIncludeExternal, ref rsErr);
        }

        private static IEnumerable<string> Split(string sList)
        {
            foreach (string s in (sList ?? string.Empty).Split(new char[] { ';', ',', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                if (s.Trim().Length > 0) yield return s.Trim();
        }

        /// <summary>The login of an entry "login(name)" or "login".</summary>
        private static string LoginOf(string sEntry)
        {
            int i = sEntry.IndexOf('(');
            return (i > 0 ? sEntry.Substring(0, i) : sEntry).Trim();
        }

        private DataTable Users(ref string rsErr)
        {
            DataSet oDs = null;
            if (oTools.GetDataP("SELECT LOGIN_NAME, USER_NAME, EXT_MAIL_ID, LOGIN_NAME + '(' + ISNULL(USER_NAME, '') + ')' AS DISPLAY_NAME FROM USER_MSTR WHERE ISNULL(USERDISABLED, 0) = 0",
                ref oDs, ref rsErr) != 1) return null;
            return oDs.Tables[0];
        }

        #endregion

        #region Texts

        /// <summary>
        /// Subject and text of a transmittal mail for the operation (TransmittalDocActions.Release / Delete,
        /// Enumerators.TransmittalOperations.Acknowledged): number, type, description, project, who and when, and its
        /// documents; HTML for internal mail. 1, or -1 with rsErr.
        /// </summary>
        public int GenerateMessageandSubjectforTransMail(int iOperation, bool bForInternalMail, int iTransId, DataSet oDsTrans, string sTransType, ref string rsMessage, ref string rsSubject, ref string rsErr)
        {
            DataSet oDs = null;
            if (oTools.GetDataP("SELECT TM.TRANS_REF_NO, TM.TRANS_DESC, TM.REMARKS, TM.CREATED_BY, TM.RELEASED_ON, TM.ACKNOWLEDGE_BY, TM.ACKNOWLEDGE_ON, OM.ORDER_NO FROM TRANSMITTAL_MST TM"
                + " LEFT JOIN ORDER_MASTER OM ON OM.ORDER_ID = TM.PROJECT_ID WHERE TM.TRANS_ID = @p0", ref oDs, ref rsErr, iTransId) != 1) return -1;
            DataSet oDsDocs = null;
            if (oTools.GetDataP("SELECT DOC_NO, CASE ISNULL(USER_REV_NO_VALUE,'') WHEN '' THEN REV_NO_VALUE ELSE USER_REV_NO_VALUE END AS USER_REV_NO_VALUE, DOC_DESCRIPTION FROM TRANS_DOC_DET WHERE TRANS_ID = @p0 ORDER BY SL_NO, DOC_NO", ref oDsDocs, ref rsErr, iTransId) != 1) return -1;
            DataRow oTm = oDs.Tables[0].Rows.Count > 0 ? oDs.Tables[0].Rows[0] : null;
            string sNo = oTm != null ? oTm["TRANS_REF_NO"].ToString() : (oDsTrans != null && oDsTrans.Tables.Count > 0 && oDsTrans.Tables[0].Columns.Contains("TRANS_REF_NO") && oDsTrans.Tables[0].Rows.Count > 0 ? oDsTrans.Tables[0].Rows[0]["TRANS_REF_NO"].ToString() : iTransId.ToString());
            string sAction = iOperation == (int)Tools.TransmittalDocActions.Delete ? "deleted" : iOperation == (int)Enumerators.TransmittalOperations.Acknowledged ? "acknowledged" : "released";
            string sBr = bForInternalMail ? "<br>" : "\r\n";
            rsSubject = "Transmittal " + sNo + " (" + sTransType + ") is " + sAction;
            StringBuilder sb = new StringBuilder();
            sb.Append("Transmittal " + sNo + " of type " + sTransType + " is " + sAction + " by " + oTools.UserName + "." + sBr);
            if (oTm != null)
            {
                if (oTm["ORDER_NO"].ToString().Length > 0) sb.Append("Project: " + oTm["ORDER_NO"] + sBr);
                if (oTm["TRANS_DESC"].ToString().Length > 0) sb.Append("Description: " + oTm["TRANS_DESC"] + sBr);
                if (oTm["REMARKS"].ToString().Length > 0) sb.Append("Remarks: " + oTm["REMARKS"] + sBr);
                if (sAction == "acknowledged" && oTm["ACKNOWLEDGE_BY"].ToString().Length > 0) sb.Append("Acknowledged by " + oTm["ACKNOWLEDGE_BY"] + " on " + oTm["ACKNOWLEDGE_ON"] + sBr);
            }
            if (oDsDocs.Tables[0].Rows.Count > 0)
            {
                sb.Append(sBr + "Documents:" + sBr);
                foreach (DataRow oDr in oDsDocs.Tables[0].Rows) sb.Append(oDr["DOC_NO"] + " Rev " + oDr["USER_REV_NO_VALUE"] + " - " + oDr["DOC_DESCRIPTION"] + sBr);
            }
            rsMessage = sb.ToString();
            return 1;
        }

        /// <summary>Subject, text and signature of a submittal mail (operation 3: submitted; 4: completed). 1, or -1 with the error in the signature.</summary>
        public int GenerateMessageandSubjectforSubmittalMail(int iOperation, int iSubmittalId, string sSubmittalType, ref string rsSubject, ref string rsBody, ref string rsSignature)
        {
            DataSet oDs = null;
            string sErr = string.Empty;
            if (oTools.GetDataP("SELECT SUBMITTAL_REF_NO, SUBMITTAL_DESC FROM SUBMITTAL_MST WHERE SUBMITTAL_ID = @p0", ref oDs, ref sErr, iSubmittalId) != 1)
            {
                rsSignature = sErr;
                return -1;
            }
            string sRef = oDs.Tables[0].Rows.Count > 0 ? oDs.Tables[0].Rows[0]["SUBMITTAL_REF_NO"].ToString() : iSubmittalId.ToString();
            string sAction = iOperation == 4 ? "completed" : iOperation == 3 ? "submitted" : "updated";
            rsSubject = "Submittal " + sRef + " (" + sSubmittalType + ") is " + sAction;
            rsBody = "Submittal " + sRef + " of type " + sSubmittalType + " is " + sAction + "."
                + (oDs.Tables[0].Rows.Count > 0 && oDs.Tables[0].Rows[0]["SUBMITTAL_DESC"].ToString().Length > 0 ? "\r\nDescription: " + oDs.Tables[0].Rows[0]["SUBMITTAL_DESC"] : string.Empty);
            rsSignature = "\r\n\r\nRegards,\r\n" + oTools.UserName;
            return 1;
        }

        /// <summary>The web link of a transmittal (server of the user, SERVER_MST) with its number encrypted, and its creator.</summary>
        public void GetWebAccessURL(int iReportType, int iTransId, int iObjectType, ref string rsOwnerLogin, ref string rsUrl, ref string rsErr)
        {
            DataSet oDs = null;
            if (oTools.GetDataP("SELECT TM.TRANS_REF_NO, TM.CREATED_BY, SM.SERVER_INTERNAL_IP FROM TRANSMITTAL_MST TM LEFT JOIN SERVER_MST SM ON SM.SERVER_ID = @p1 WHERE TM.TRANS_ID = @p0",
                ref oDs, ref rsErr, iTransId, oTools.ServerID) != 1 || oDs.Tables[0].Rows.Count == 0) return;
            DataRow oDr = oDs.Tables[0].Rows[0];
            rsOwnerLogin = oDr["CREATED_BY"].ToString();
            string sId = string.Empty;
            if (oDr["SERVER_INTERNAL_IP"].ToString().Length == 0 || Cryptography.Encrypt_QueryString(oDr["TRANS_REF_NO"].ToString(), ref sId, ref rsErr) != 1) return;
            rsUrl = "http://" + oDr["SERVER_INTERNAL_IP"] + "/WrenchWEBAccess/frmTransmittal.aspx?TransId=" + sId;
        }

        #endregion

        #region Sending

        /// <summary>Tables TO (LOGIN_NAME), CC (LOGIN_NAME) and ATTACHMENTS (IDOC_ID, INT_REV_NO, VERSION_NO, DOC_OR_FILE) of a mail. 1.</summary>
        public int CreateMailDatasetTemplate(ref DataSet roDs, ref string rsErr)
        {
            roDs = new DataSet();
            roDs.Tables.Add("TO").Columns.Add("LOGIN_NAME", typeof(string));
            roDs.Tables.Add("CC").Columns.Add("LOGIN_NAME", typeof(string));
            DataTable oDt = roDs.Tables.Add("ATTACHMENTS");
            foreach (string sCol in new string[] { "IDOC_ID", "INT_REV_NO", "VERSION_NO", "DOC_OR_FILE" }) oDt.Columns.Add(sCol, typeof(int));
            return 1;
        }

        public int SendMail(string sSender, DataSet oDsMail, string sSubject, string sMessage, int iPriority, string sObjectType, int iObjectId, Enumerators.Mail.ExternalMailList eList, ref string rsErr)
        {
            return SendMail(sSender, oDsMail, sSubject, sMessage, iPriority, sObjectType, true, iObjectId, eList, ref rsErr);
        }

        /// <summary>
        /// Mails the users of tables TO / CC / BCC (LOGIN_NAME) of oDsMail with the documents of table ATTACHMENTS; mail
        /// addresses in those tables are kept for SendExternalMail (when CONFIG_MAIL.ALLOW_EXTERNAL_MAIL is 1). iMail_ID
        /// gets the mail's id. 1, or -1 with rsErr.
        /// </summary>
        public int SendMail(string sSender, DataSet oDsMail, string sSubject, string sMessage, int iPriority, string sObjectType, bool bInternal, int iObjectId, Enumerators.Mail.ExternalMailList eList, ref string rsErr)
        {
            List<string>[] alst = Recipients(oDsMail);
            List<string> lstExternal = new List<string>();
            for (int i = 0; i < 3; i++)
                for (int j = alst[i].Count - 1; j >= 0; j--)
                    if (alst[i][j].Contains("@")) { lstExternal.Add(alst[i][j]); alst[i].RemoveAt(j); }
            int iMailId = 0;
            if (Send(oTools, alst, sSubject, sMessage, iObjectId, ObjectType(sObjectType), Attachments(oDsMail), (int)eList, ref iMailId, ref rsErr) != 1) return -1;
            iMail_ID = iMailId;
            if (lstExternal.Count > 0 && ExternalMailAllowed())
                lock (oExternalPending) oExternalPending[iMailId] = new string[] { sSubject, sMessage, string.Join(";", lstExternal.ToArray()), iObjectId.ToString() };
            return 1;
        }

        /// <summary>Sends the mail addresses kept by SendMail for that mail. 1 (also when there are none), or -1 with rsErr.</summary>
        public int SendExternalMail(int iMailId, ref string rsErr)
        {
            string[] asMail;
            lock (oExternalPending)
            {
                if (!oExternalPending.TryGetValue(iMailId, out asMail)) return 1;
                oExternalPending.Remove(iMailId);
            }
            int iId = 0;
            List<string>[] alst = { new List<string>(asMail[2].Split(';')), new List<string>(), new List<string>() };
            return Send(oTools, alst, asMail[0], asMail[1], oTools.ConvertToInt(asMail[3]), (int)NucleusEnumerators.Nucleus_Objects.MOD_TRANS, null, 0, ref iId, ref rsErr);
        }

        /// <summary>Mails the recipients of oDsMail (tables TO / CC / BCC) with the documents of oDsAttach (ATTACHMENTS); lstResult gets the errors.</summary>
        public bool SendMail_Nucleus(int iMailId, NucleusEnumerators.Nucleus_Objects eObject, int iObjectId, Enumerators.Mail.ExternalMailList eList, DataSet oDsMail, string sSender,
            string sSubject, string sMessage, DataSet oDsAttach, int iPriority, ref List<string> lstResult, bool bIsHtml)
        {
            string sErr = string.Empty;
            int iId = 0;
            if (oDsMail == null) return true;
            List<string>[] alst = Recipients(oDsMail);
            if (!ExternalMailAllowed()) for (int i = 0; i < 3; i++) alst[i].RemoveAll(s => s.Contains("@"));
            if (Send(oTools, alst, sSubject, sMessage, iObjectId, (int)eObject, Attachments(oDsAttach), (int)eList, ref iId, ref sErr) == 1) return true;
            lstResult.Add(sErr);
            return false;
        }

        /// <summary>Tells the To and CC recipients of a new transmittal (TRANS_TO_CC_DL_DET) that it was created.</summary>
        public bool SendMailOnTransmittalCreation(int iTransId)
        {
            string sErr = string.Empty, sMsg = string.Empty, sSubject = string.Empty;
            DataSet oDs = null;
            if (oTools.GetDataP("SELECT TTC.USER_ID, TTC.TO_CC_DL, TM.TRANS_REF_NO, TM.TRANS_TYPE_CODE FROM TRANS_TO_CC_DL_DET TTC INNER JOIN TRANSMITTAL_MST TM ON TM.TRANS_ID = TTC.TRANS_ID WHERE TTC.TRANS_ID = @p0",
                ref oDs, ref sErr, iTransId) != 1) return false;
            if (oDs.Tables[0].Rows.Count == 0) return true;
            List<string>[] alst = { new List<string>(), new List<string>(), new List<string>() };
            foreach (DataRow oDr in oDs.Tables[0].Rows) alst[oTools.ConvertToInt(oDr["TO_CC_DL"].ToString()) == 0 ? 0 : 1].Add(oDr["USER_ID"].ToString());
            string sNo = oDs.Tables[0].Rows[0]["TRANS_REF_NO"].ToString();
            int iId = 0;
            return Send(oTools, alst, "Transmittal " + sNo + " is created", "Transmittal " + sNo + " of type " + oDs.Tables[0].Rows[0]["TRANS_TYPE_CODE"] + " is created by " + oTools.UserName + ".",
                iTransId, (int)NucleusEnumerators.Nucleus_Objects.MOD_TRANS, null, (int)Enumerators.Mail.ExternalMailList.Transmittal_creation, ref iId, ref sErr) == 1;
        }

        /// <summary>
        /// Sends the mail from the user's own address, as the user's mail program would, through the SMTP server of SYS_CONFIG,
        /// with the documents of table ATTACHMENTS (named by document number when bDocNoAsFileName); sets
        /// Tools.bIsSendExternalOutlookMAilSuccess. 1, or -1 with rsErr.
        /// </summary>
        public int SendMailToOutlook(string sSender, DataSet oDsMail, string sSubject, string sMessage, int iPriority, ref string rsErr, bool bIsHtml)
        {
            oTools.bIsSendExternalOutlookMAilSuccess = false;
            try
            {
                List<string>[] alst = Recipients(oDsMail);
                using (MailMessage oMsg = new MailMessage())
                {
                    DataSet oDs = null;
                    oMsg.From = new MailAddress(oTools.GetDataP("SELECT EXT_MAIL_ID FROM USER_MSTR WHERE LOGIN_NAME = @p0", ref oDs, ref rsErr, sSender) == 1 && oDs.Tables[0].Rows.Count > 0
                        && oDs.Tables[0].Rows[0][0].ToString().Contains("@") ? oDs.Tables[0].Rows[0][0].ToString() : sSender + "@localhost");
                    oMsg.Subject = sSubject;
                    oMsg.Body = sMessage;
                    oMsg.IsBodyHtml = bIsHtml;
                    MailAddressCollection[] aoTo = { oMsg.To, oMsg.CC, oMsg.Bcc };
                    for (int i = 0; i < 3; i++) foreach (string s in alst[i]) { string sAddr = AddressOf(s); if (sAddr.Length > 0) aoTo[i].Add(sAddr); }
                    DataTable oDtAttach = Attachments(oDsMail);
                    if (oDtAttach != null)
                        foreach (DataRow oDr in oDtAttach.Rows)
                        {
                            DataSet oDsDoc = null;
                            if (oTools.GetDataP(IsFile(oDr) ? "SELECT '' AS DOC_NO, FILE_ID, ORIGINAL_F_NAME FROM FILE_INDEX WHERE FILE_ID = @p0"
                                : "SELECT DI.DOC_NO, DI.FILE_ID, FI.ORIGINAL_F_NAME FROM DOC_INFO DI LEFT JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID WHERE DI.IDOC_ID = @p0",
                                ref oDsDoc, ref rsErr, oDr["IDOC_ID"]) != 1 || oDsDoc.Tables[0].Rows.Count == 0) continue;
                            DataRow oDrDoc = oDsDoc.Tables[0].Rows[0];
                            string sPath = Nucleus_GateWay.GateDb.FilePath(oTools, oTools.ConvertToInt(oDrDoc["FILE_ID"].ToString()), ref rsErr);
                            if (sPath.Length == 0 || !File.Exists(sPath)) continue;
                            Attachment oAtt = new Attachment(sPath) { Name = oDrDoc["ORIGINAL_F_NAME"].ToString().Length > 0 ? oDrDoc["ORIGINAL_F_NAME"].ToString() : Path.GetFileName(sPath) };
                            if (bDocNoAsFileName && oDrDoc["DOC_NO"].ToString().Length > 0) oAtt.Name = oDrDoc["DOC_NO"] + Path.GetExtension(sPath);
                            oMsg.Attachments.Add(oAtt);
                        }
                    Tools oTls = oTools;
                    using (SmtpClient oClient = new Nucleus_GateWay.cMail(ref oTls).Smtp()) oClient.Send(oMsg);
                }
                oTools.bIsSendExternalOutlookMAilSuccess = true;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "SendMailToOutlook", "MailTools", "Utilities");
                return -1;
            }
        }

        /// <summary>Logins or addresses of tables TO, CC and BCC (LOGIN_NAME, else EXT_MAIL_ID).</summary>
        private static List<string>[] Recipients(DataSet oDsMail)
        {
            List<string>[] alst = { new List<string>(), new List<string>(), new List<string>() };
            string[] asTables = { "TO", "CC", "BCC" };
            for (int i = 0; i < 3; i++)
            {
                if (oDsMail == null || !oDsMail.Tables.Contains(asTables[i])) continue;
                DataTable oDt = oDsMail.Tables[asTables[i]];
                foreach (DataRow oDr in oDt.Rows)
                {
                    string s = oDt.Columns.Contains("LOGIN_NAME") ? oDr["LOGIN_NAME"].ToString().Trim() : string.Empty;
                    if (s.Length == 0 && oDt.Columns.Contains("EXT_MAIL_ID")) s = oDr["EXT_MAIL_ID"].ToString().Trim();
                    if (s.Length == 0 && oDt.Columns.Contains("EMAIL_ADDRESS")) s = oDr["EMAIL_ADDRESS"].ToString().Trim();
                    if (s.Length > 0 && !alst[i].Contains(s)) alst[i].Add(s);
                }
            }
            return alst;
        }

        /// <summary>The ATTACHMENTS table (IDOC_ID, INT_REV_NO) of a mail, plus the transmittal's documents when distribution options are set.</summary>
        private DataTable Attachments(DataSet oDs)
        {
            DataTable oDt = oDs != null && oDs.Tables.Contains("ATTACHMENTS") ? oDs.Tables["ATTACHMENTS"].Copy() : null;
            if (oDtDistributionOption == null || oDtDistributionOption.Rows.Count == 0 || iTransId <= 0) return oDt;
            DataSet oDsDocs = null;
            string sErr = string.Empty;
            if (oTools.GetDataP("SELECT IDOC_ID, INT_REV_NO FROM TRANS_DOC_DET WHERE TRANS_ID = @p0", ref oDsDocs, ref sErr, iTransId) != 1) return oDt;
            if (oDt == null) return oDsDocs.Tables[0];
            foreach (DataRow oDr in oDsDocs.Tables[0].Rows)
                if (oDt.Select("IDOC_ID = " + oTools.ConvertToInt(oDr["IDOC_ID"].ToString())).Length == 0) { DataRow oNew = oDt.NewRow(); oNew["IDOC_ID"] = oDr["IDOC_ID"]; oNew["INT_REV_NO"] = oDr["INT_REV_NO"]; oDt.Rows.Add(oNew); }
            return oDt;
        }

        private string AddressOf(string sLoginOrAddress)
        {
            if (sLoginOrAddress.Contains("@")) return sLoginOrAddress;
            DataSet oDs = null;
            string sErr = string.Empty;
            if (oTools.GetDataP("SELECT EXT_MAIL_ID FROM USER_MSTR WHERE LOGIN_NAME = @p0", ref oDs, ref sErr, sLoginOrAddress) != 1 || oDs.Tables[0].Rows.Count == 0) return string.Empty;
            string s = oDs.Tables[0].Rows[0][0].ToString().Trim();
            return s.Contains("@") ? s : string.Empty;
        }

        private bool ExternalMailAllowed()
        {
            DataSet oDs = null;
            string sErr = string.Empty;
            return oTools.GetDataP("SELECT ISNULL(ALLOW_EXTERNAL_MAIL, 0) FROM CONFIG_MAIL", ref oDs, ref sErr) == 1 && oDs.Tables[0].Rows.Count > 0 && oTools.ConvertToInt(oDs.Tables[0].Rows[0][0].ToString()) == 1;
        }

        private static int ObjectType(string sObjectType)
        {
            NucleusEnumerators.Nucleus_Objects eObject;
            return Enum.TryParse(sObjectType, out eObject) ? (int)eObject : (int)NucleusEnumerators.Nucleus_Objects.DOCUMENT;
        }

        /// <summary>Mails logins (To, CC) through the gateway, about an object. 1, or -1 with rsErr.</summary>
        internal static int SendToLogins(Tools oTools, string[] asTo, string[] asCc, string sSubject, string sBody, int iObjectId, int iObjectType, ref string rsErr)
        {
            int iId = 0;
            return Send(oTools, new List<string>[] { new List<string>(asTo), new List<string>(asCc), new List<string>() }, sSubject, sBody, iObjectId, iObjectType, null, 0, ref iId, ref rsErr);
        }

        /// <summary>
        /// One mail through the gateway (cMail, SendMail): To / CC / BCC logins or addresses, the documents of oDtAttach
        /// (IDOC_ID, INT_REV_NO); riMailId gets its id. 1 (also when there is no recipient), or -1 with rsErr.
        /// </summary>
        private static int Send(Tools oTools, List<string>[] alstTo, string sSubject, string sBody, int iObjectId, int iObjectType, DataTable oDtAttach, int iOperation, ref int riMailId, ref string rsErr)
        {
            if (alstTo[0].Count + alstTo[1].Count + alstTo[2].Count == 0) return 1;
            Nucleus_GateWay.cMail oMail = new Nucleus_GateWay.cMail(ref oTools);
            DataSet oDs = null;
            string[] asErr = null;
            if (oMail.GetSchema(MailOps.SendMail, ref oDs, ref asErr) != NucleusEnumerators.ReturnCode_Nucleus.Success) { rsErr = Last(oMail, asErr); return -1; }
            DataRow oMain = oDs.Tables["INPUT_MAIN"].NewRow();
            oMain["PROCESS_ID"] = (int)NucleusEnumerators.ProcessId.Default;
            oMain["SUBJECT"] = sSubject;
            oMain["MESSAGE"] = sBody;
            oMain["OBJECT_ID"] = iObjectId;
            oMain["OBJECT_TYPE"] = iObjectType;
            oMain["PRIORITY"] = (int)NucleusEnumerators.Mail.Priority.Normal;
            oMain["OPERATION_ID"] = iOperation;
            oDs.Tables["INPUT_MAIN"].Rows.Add(oMain);
            int[] aiMode = { (int)NucleusEnumerators.Mail.Mode.TO, (int)NucleusEnumerators.Mail.Mode.CC, 2 };
            for (int i = 0; i < 3; i++)
                foreach (string s in alstTo[i])
                {
                    if (s.Contains("@")) oDs.Tables["INPUT_MAIL_RECIPIENTS_EXTERNAL"].Rows.Add(oMain["PROCESS_ID"], s, aiMode[i]);
                    else oDs.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].Rows.Add(oMain["PROCESS_ID"], s, aiMode[i]);
                }
            if (oDtAttach != null)
                foreach (DataRow oDr in oDtAttach.Rows)
                {
                    DataRow oAtt = oDs.Tables["INPUT_MAIL_ATTACHMENT"].NewRow();
                    oAtt["PROCESS_ID"] = oMain["PROCESS_ID"];
                    oAtt["IDOC_ID"] = oDr["IDOC_ID"];
                    if (oDtAttach.Columns.Contains("INT_REV_NO")) oAtt["REV_NO"] = oDr["INT_REV_NO"];
                    oAtt["DOC_ASSODOC"] = IsFile(oDr) ? 0 : 1;
                    oDs.Tables["INPUT_MAIL_ATTACHMENT"].Rows.Add(oAtt);
                }
            if (oMail.MailOperations(MailOps.SendMail, ref oDs, ref asErr) != NucleusEnumerators.ReturnCode_Nucleus.Success) { rsErr = Last(oMail, asErr); return -1; }
            riMailId = oTools.ConvertToInt(oDs.Tables["INPUT_MAIN"].Rows[0]["MAIL_ID"].ToString());
            return 1;
        }

        /// <summary>An ATTACHMENTS row whose DOC_OR_FILE is 1 names a file (FILE_ID in IDOC_ID), else a document.</summary>
        private static bool IsFile(DataRow oDr)
        {
            return oDr.Table.Columns.Contains("DOC_OR_FILE") && oDr["DOC_OR_FILE"].ToString() == "1";
        }

        private static string Last(Nucleus_GateWay.cMail oMail, string[] asErr)
        {
            return asErr != null && asErr.Length > 0 ? oMail.RemoveMessageTag(asErr[asErr.Length - 1]) : "The mail was not sent.";
        }

        #endregion
    }
}
