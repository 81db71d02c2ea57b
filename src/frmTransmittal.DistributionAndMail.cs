/*
 * Builds the recipients of a transmittal, reads the settings and numbering template of its type,
 * sends the release mails and keeps the document grid's editors in step. Most methods take the
 * order id from txtON.Tag and the type code from txtTT.Text, so both must be set before they run.
 * GetDistList finds the distribution list for an order, FilltoTextBoxes writes a list's users into
 * a box, and AddExternalResources appends the order's outside contacts to the To, CC and
 * distribution boxes. SendTransMail reads the recipients, moves the distribution users into the
 * shared oDsDistUsersDtls through RemoveDistributionListUsers, splits the rest into To and CC for
 * inside or outside users, and sends. Custom property values entered in ShowTransCustomProperties
 * stay in oDsCustomCharValues until SaveTransCustomProperties stores them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Shared;
using WMsg;

namespace Transmittal
{
    public partial class frmTransmittal : System.Windows.Forms.Form
    {
        #region Distribution

        /// <summary>
        /// Distribution list of the order for a life cycle status (bLcs) or a transmittal type:
        /// the user list first, then the group list. iDistId changes only when a row is found.
        /// </summary>
        private void GetDistList(bool bLcs, int iOrderId, string sCode, ref int iDistId)
        {
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            // The order id and the code go in as parameters @p0 and @p1; only the column compared
            // with the code depends on bLcs.
            string sCond = " WHERE ORDER_ID = @p0 AND " + (bLcs ? "STATUS_CODE" : "TRANS_TYPE_CODE") + " = @p1";
            // The user-distribution table is read first and the group table second.
            string[] sTables = bLcs ? new string[] { "ORDER_LCS_USER_DISTRIBUTION", "ORDER_LCS_USER_GROUP_DISTRIBUTION" }
                                    : new string[] { "ORDER_TRANS_DISTRIBUTION", "DISTRIBUTION_LIST_ORDER_GROUP" };
            try
            {
                foreach (string sTable in sTables)
                {
                    // Once an id is found the loop stops, so the group table is read only when the
                    // user table has no row, and a caller passing an iDistId above 0 gets no query
                    // at all. Example: the user table gives nothing and the group table gives 14,
                    // so iDistId becomes 14.
                    if (iDistId > 0) break;
                    oDs = new DataSet();
                    // A result below 1 counts as failure: the error is logged, shown as a warning
                    // when it has text, and iDistId keeps the value it had.
                    if (oTools.GetDataP("SELECT DISTINCT DIST_LIST_ID FROM " + sTable + sCond, ref oDs, ref sErr, iOrderId, sCode) < 1)
                        throw new Exception(sErr);
                    if (oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                        iDistId = oTools.ConvertToInt(oDs.Tables[0].Rows[0]["DIST_LIST_ID"].ToString());
                }
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "GetDistList", this.Name, "Transmittal");
                if (ex.Message.Trim().Length > 0) MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// External contacts (EMAIL_ADDRESS, USER_TYPE 0 To, 1 CC, 2 distribution) set on the order
        /// for a life cycle status (iKeyType 1) or a transmittal type (iKeyType 2) and its list.
        /// </summary>
        private void GetTypeLcsExternalResources(int iOrderId, string sCode, int iDistId, int iKeyType, ref DataSet oDsExtRes)
        {
            string sErr = string.Empty;
            try
            {
                // The set is replaced before the query, so contacts of an earlier call never reach
                // the caller. On a failed read the error is only logged and the caller gets the
                // set as the read left it; AddExternalResources returns at once when it has no
                // rows.
                oDsExtRes = new DataSet();
                if (oTools.GetDataP("SELECT EMAIL_ADDRESS, USER_TYPE FROM ORDER_EXTERNAL_RES_DISTRIBUTION WHERE ORDER_ID = @p0 AND DIST_LIST_ID = @p1 AND KEY_TYPE = @p2 AND KEY_CODE = @p3",
                    ref oDsExtRes, ref sErr, iOrderId, iDistId, iKeyType, sCode) < 1) throw new Exception(sErr);
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "GetTypeLcsExternalResources", this.Name, "Transmittal");
            }
        }

        /// <summary>
        /// Adds the external contacts of one USER_TYPE (all rows when the column is missing) to a
        /// recipient box. The entries already in the box are validated first and rewritten as
        /// "LOGIN(USER);" followed by the mail addresses it held; addresses present are not added again.
        /// </summary>
        private void AddExternalResources(DataSet oDsExtRes, CustomizedControls.WRichTextBox oBox, int iUserType, string sBoxName)
        {
            StringBuilder sbAdd = new StringBuilder();
            DataSet oDsValid = new DataSet();
            string sExternal = string.Empty;
            string sErr = string.Empty;
            try
            {
                if (oDsExtRes == null || oDsExtRes.Tables.Count == 0 || oDsExtRes.Tables[0].Rows.Count == 0) return;
                // Without a USER_TYPE column every row is taken, so the same contacts can land in
                // each box the method is called for.
                DataRow[] oDrs = oDsExtRes.Tables[0].Columns.Contains("USER_TYPE") ? oDsExtRes.Tables[0].Select("USER_TYPE=" + iUserType.ToString()) : oDsExtRes.Tables[0].Select();
                foreach (DataRow oDr in oDrs)
                {
                    string sMail = oDr["EMAIL_ADDRESS"].ToString();
                    // Presence is tested as a substring of the box's whole text, not entry by
                    // entry; each new address gets "; " after it.
                    if (!oBox.Text.Contains(sMail)) sbAdd.Append(sMail + "; ");
                }
                // With nothing new the box is left exactly as it was, and the validation below
                // does not run.
                if (sbAdd.Length == 0) return;
                StringBuilder sbBox = new StringBuilder();
                if (oBox.Text.Trim().Length > 0)
                {
                    // The box's current text is validated and then rebuilt: the users found come
                    // back as LOGIN_NAME(USER_NAME); entries, and the mail addresses as one string
                    // in sExternal. A -1 from the validation throws, so the box keeps its old text
                    // and a warning is shown.
                    if (new Utilities.MailTools(ref oTools).ValidateLoginAndMailIdInList(oBox.Text, ref oDsValid, ref sExternal, iUserType, sBoxName, false, ref sErr) == -1)
                        throw new Exception(sErr);
                    foreach (DataRow oDr in oDsValid.Tables[0].Rows) sbBox.Append(oDr["LOGIN_NAME"].ToString() + "(" + oDr["USER_NAME"].ToString() + ");");
                    // TrimEnd plus one added ';' leaves a single separator, however many the
                    // string ended with.
                    if (sExternal.Trim().Length > 0) sbBox.Append(" " + sExternal.Trim().TrimEnd(';') + ";");
                }
                oBox.Text = (sbBox.ToString() + " " + sbAdd.ToString()).Trim();
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "AddExternalResources", this.Name, "Transmittal");
                if (ex.Message.Trim().Length > 0) MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// The three wrappers tie the USER_TYPE codes to boxes: 0 To, 1 CC, 2 distribution. The box
        /// name is handed on to the validation.
        /// </summary>
        private void ExternalResourcesToTextboxes(DataSet oDsExtRes)
        {
            AddExternalResources(oDsExtRes, txtToUers, 0, "To");
        }

        private void ExternalResourcesCcTextboxes(DataSet oDsExtRes)
        {
            AddExternalResources(oDsExtRes, txtCCUsers, 1, "CC");
        }

        private void ExternalResourcesDLTextboxes(DataSet oDsExtRes)
        {
            AddExternalResources(oDsExtRes, txtDisUser, 2, "Distribution List");
        }

        /// <summary>Writes the users of a distribution list into the To (0), CC (1) or distribution (2) box as "login(name);".</summary>
        private void FilltoTextBoxes(DataRow[] oDrUserList, int iFieldType)
        {
            StringBuilder sbUsers = new StringBuilder();
            DataSet oDsUsers = new DataSet();
            try
            {
                // Names come from the active users; a login not among them is still written,
                // without a name, as "login;".
                new Utilities.DocumentTools(ref oTools).LoadActiveUser(ref oDsUsers);
                foreach (DataRow oDr in oDrUserList)
                {
                    string sLogin = oDr["USER_ID"].ToString().Trim();
                    DataRow[] oDrUser = oDsUsers.Tables[0].Select("LOGIN_NAME='" + sLogin.Replace("'", "''") + "'");
                    sbUsers.Append(oDrUser.Length > 0 ? sLogin + "(" + oDrUser[0]["USER_NAME"].ToString() + ");" : sLogin + ";");
                }
                // The box text is replaced, not appended to as AddExternalResources does; a field
                // type other than 0, 1 or 2 writes nothing.
                if (iFieldType == 0) txtToUers.Text = sbUsers.ToString();
                else if (iFieldType == 1) txtCCUsers.Text = sbUsers.ToString();
                else if (iFieldType == 2) txtDisUser.Text = sbUsers.ToString();
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "FilltoTextBoxes", this.Name, "Transmittal");
            }
        }

        /// <summary>
        /// Shows the distribution list of the order (from the form, or else from the documents'
        /// ORDER_ID) for the chosen transmittal type.
        /// </summary>
        private void BindDistributionList(DataSet oDsDocs)
        {
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            int iOrderId = -1;
            int iDistId = -1;
            try
            {
                // Without a type, an order or a list the method returns, and the distribution box
                // keeps what it showed.
                if (txtTT.Text.Trim().Length == 0) return;
                if (txtON.Tag != null) iOrderId = oTools.ConvertToInt(txtON.Tag.ToString());
                // The order in the form comes first; the documents' first row is used only when
                // the form has none.
                if (iOrderId <= 0 && oDsDocs != null && oDsDocs.Tables.Count > 0 && oDsDocs.Tables[0].Columns.Contains("ORDER_ID") && oDsDocs.Tables[0].Rows.Count > 0)
                    iOrderId = oTools.ConvertToInt(oDsDocs.Tables[0].Rows[0]["ORDER_ID"].ToString());
                if (iOrderId <= 0) return;
                // false selects the type's tables, so the lookup uses the code in txtTT and not a
                // life cycle status.
                GetDistList(false, iOrderId, txtTT.Text.Trim(), ref iDistId);
                if (iDistId <= 0) return;
                if (oTools.GetDataP("SELECT DIST_LIST_ID, DIST_LIST_CODE, DIST_LIST_DESC FROM DISTRIBUTION_LIST_MSTR WHERE DIST_LIST_ID = @p0", ref oDs, ref sErr, iDistId) == 1
                    && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                {
                    // The Tag keeps the list id as an int; ClearScreen sets it back to 0.
                    txtDistributionList.Tag = iDistId;
                    txtDistributionList.Text = oDs.Tables[0].Rows[0]["DIST_LIST_DESC"].ToString();
                    btnCancelDistributionList.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "BindDistributionList", this.Name, "Transmittal");
            }
        }

        /// <summary>Moves the distribution list recipients (CC=2) of the mail recipients into oDsDistUsersDtls.</summary>
        private void RemoveDistributionListUsers(ref DataSet oDsMailInfo)
        {
            try
            {
                // The set is replaced on every call, so distribution users of an earlier mail do
                // not carry over; SendTransMail reads it after this call.
                oDsDistUsersDtls = new DataSet();
                if (oDsMailInfo == null || oDsMailInfo.Tables.Count == 0) return;
                DataRow[] oDrs = oDsMailInfo.Tables[0].Select("CC=2");
                if (oDrs.Length == 0) return;
                // Rows are copied into oDsDistUsersDtls before they are removed from the
                // recipients, so they leave one set and land in the other.
                oDsDistUsersDtls.Merge(oDrs);
                foreach (DataRow oDr in oDrs) oDsMailInfo.Tables[0].Rows.Remove(oDr);
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "RemoveDistributionListUsers", this.Name, "Transmittal");
            }
        }

        /// <summary>After a life cycle status is chosen, its distribution's recipients are added (FillUsersList).</summary>
        private void FillUsersListBasedOnLCS()
        {
            // A Tag that is null or blank means no status was chosen, so nothing is added.
            if (txtLCS.Tag == null || txtLCS.Tag.ToString().Trim().Length == 0) return;
            FillUsersList();
        }

        #endregion

        #region Transmittal type

        /// <summary>
        /// Reads the settings of the chosen transmittal type (LCS and client document number
        /// mandatory, ageing days) from the order's copy of the type, else from the type master.
        /// Returns 1, or -1 with rsErr.
        /// </summary>
        private int CollectTransmittalDetails(ref string rsErr)
        {
            DataSet oDs = new DataSet();
            try
            {
                // ISNULL turns missing settings into 0, so an unset flag reads as off and unset
                // ageing as 0 days.
                const string sCols = "SELECT ISNULL(IS_LCS_MANDATORY,0) AS IS_LCS_MANDATORY, ISNULL(IS_CLIENT_DOC_NO_MANDATORY,0) AS IS_CLIENT_DOC_NO_MANDATORY, ISNULL(AGING_DAYS,0) AS AGING_DAYS FROM ";
                int iOrderId = txtON.Tag == null ? -1 : oTools.ConvertToInt(txtON.Tag.ToString());
                // The order's copy of the type is read first.
                if (oTools.GetDataP(sCols + "ORDER_TRANSMITTAL_TYPES WHERE ORDER_ID = @p0 AND TRANS_TYPE_CODE = @p1", ref oDs, ref rsErr, iOrderId, txtTT.Text.Trim()) != 1) return -1;
                // The type master is read only when the order has no row for the type.
                if (oDs.Tables[0].Rows.Count == 0 && oTools.GetDataP(sCols + "TRANSMITTAL_TYPE_MSTR WHERE TRANS_CODE = @p0", ref oDs, ref rsErr, txtTT.Text.Trim()) != 1) return -1;
                DataTable oDt = oDs.Tables[0];
                // When neither source has the type, the method returns -1 with a message and the
                // three settings keep their earlier values.
                if (oDt.Rows.Count == 0)
                {
                    rsErr = oTools.GetMessage("Transmittal type details not found.", 1900004, true);
                    return -1;
                }
                iLCSMandatory = oTools.ConvertToInt(oDt.Rows[0]["IS_LCS_MANDATORY"].ToString());
                iClientDocNoMandatory = oTools.ConvertToInt(oDt.Rows[0]["IS_CLIENT_DOC_NO_MANDATORY"].ToString());
                iAgeingDays = oTools.ConvertToInt(oDt.Rows[0]["AGING_DAYS"].ToString());
                // Runs after the three settings are set, so it works from the new values.
                SetLCSMandatoryString();
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "CollectTransmittalDetails", this.Name, "Transmittal");
                return -1;
            }
        }

        /// <summary>After a type is chosen: its settings, and the recipients of its distribution added (FillUsersList).</summary>
        private void FillDetailsBasedOnTransmittlType(DataSet oDsTransType)
        {
            string sErr = string.Empty;
            try
            {
                // A failed read is shown but does not stop the rest: the clear button is enabled
                // and recipients are added, with the earlier type's settings still in place.
                if (CollectTransmittalDetails(ref sErr) != 1 && sErr.Length > 0) MsgBox(sErr);
                btnClearTransType.Enabled = true;
                FillUsersList();
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "FillDetailsBasedOnTransmittlType", this.Name, "Transmittal");
            }
        }

        /// <summary>Category of the documents handed in from the workspace (TRANS_CATEGORY of the first row), else the category chosen.</summary>
        private int GetTransCategory(DataSet oDsDocs, ref string rsErr)
        {
            try
            {
                // Order of preference: a non-empty TRANS_CATEGORY in the first document row, then
                // iTransCategoryFrmWS above 0, then the value selected in cboTC.
                if (oDsDocs != null && oDsDocs.Tables.Count > 0 && oDsDocs.Tables[0].Columns.Contains("TRANS_CATEGORY") && oDsDocs.Tables[0].Rows.Count > 0
                    && oDsDocs.Tables[0].Rows[0]["TRANS_CATEGORY"].ToString().Length > 0)
                    return oTools.ConvertToInt(oDsDocs.Tables[0].Rows[0]["TRANS_CATEGORY"].ToString());
                // With nothing selected in cboTC, SelectedValue is null and ToString throws, which
                // ends as -1 with rsErr.
                return iTransCategoryFrmWS > 0 ? iTransCategoryFrmWS : oTools.ConvertToInt(cboTC.SelectedValue.ToString());
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "GetTransCategory", this.Name, "Transmittal");
                return -1;
            }
        }

        /// <summary>
        /// Numbering template of the type: 1 with the template when exactly one is set (order's
        /// templates, or all transmittal templates without an order), 1 with id 0 when the user
        /// must choose, below 1 on failure.
        /// </summary>
        private int SelTranSeriesAuto(ref int iTemplateId, ref string sSelSeries, ref string rsErr)
        {
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            int iStatus = -1;
            try
            {
                int iOrderId = txtON.Tag == null ? -1 : oTools.ConvertToInt(txtON.Tag.ToString());
                // With an order, only templates linked to the order's copy of the type count;
                // without one, every template of the transmittal module does.
                if (iOrderId > 0)
                    iStatus = oTools.GetDataP("SELECT OTT.NUM_TEMPLATE_ID, NTM.TEMPLATE_DESC AS TEMPLATE_NAME FROM ORDER_TRANSMITTAL_TYPES OTT INNER JOIN NGEN_TEMPLATE_MASTER NTM ON OTT.NUM_TEMPLATE_ID = NTM.TEMPLATE_ID"
                        + " WHERE OTT.ORDER_ID = @p0 AND OTT.TRANS_TYPE_CODE = @p1", ref oDs, ref sErr, iOrderId, txtTT.Text.Trim());
                else
                    iStatus = oTools.GetDataP("SELECT TEMPLATE_ID AS NUM_TEMPLATE_ID, TEMPLATE_DESC AS TEMPLATE_NAME FROM NGEN_TEMPLATE_MASTER WHERE MODULE_ID = @p0", ref oDs, ref sErr, (int)Shared.NucleusEnumerators.Nucleus_Objects.MOD_TRANS);
                // On failure the ref values keep what the caller passed, and the failing status is
                // returned as it is.
                if (iStatus < 1)
                {
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6060"), 1900016, false) + sErr;
                    return iStatus;
                }
                iTemplateId = 0;
                sSelSeries = string.Empty;
                // Zero templates and several templates both leave id 0 and an empty name, the sign
                // that the user has to choose. Example: two templates for the type give 1 with id
                // 0, and NumberingTemplate opens the picker.
                if (oDs.Tables[0].Rows.Count == 1)
                {
                    iTemplateId = oTools.ConvertToInt(oDs.Tables[0].Rows[0]["NUM_TEMPLATE_ID"].ToString());
                    sSelSeries = oDs.Tables[0].Rows[0]["TEMPLATE_NAME"].ToString();
                }
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6060"), 1900018, true) + ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "SelTranSeriesAuto", this.Name, "Transmittal");
                return -1;
            }
        }

        /// <summary>Sets iNumberingTemplateId for a new number: the only template of the type, or the one the user picks.</summary>
        private void NumberingTemplate()
        {
            int iTemplateId = 0;
            string sSeries = string.Empty;
            string sErr = string.Empty;
            try
            {
                // Any result other than 1 becomes an exception, which is logged and shown to the
                // user.
                if (SelTranSeriesAuto(ref iTemplateId, ref sSeries, ref sErr) != 1) throw new Exception(sErr);
                if (iTemplateId <= 0)
                {
                    frmTRNSeriesSearch oFrm = new frmTRNSeriesSearch(ref oTools);
                    oFrm.sOrderID = txtON.Tag == null ? string.Empty : txtON.Tag.ToString();
                    oFrm.sTransType = txtTT.Text.Trim();
                    oFrm.ShowDialog();
                    iTemplateId = oFrm.iTemplateId;
                    sSeries = oFrm.sSelectedItem;
                }
                // If the picker leaves the id at 0 or below, the template chosen before stays.
                if (iTemplateId > 0)
                {
                    iNumberingTemplateId = iTemplateId;
                    sNumberingTemplateText = sSeries;
                }
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "NumberingTemplate", this.Name, "Transmittal");
                MsgBox(ex.Message);
            }
        }

        #endregion

        #region Mail helpers

        /// <summary>True when the type (of the order) requires the mail to the distribution users to carry the attachments.</summary>
        private void CheckAttachRequired(ref bool bAttchReq)
        {
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            try
            {
                int iOrderId = txtON.Tag == null ? -1 : oTools.ConvertToInt(txtON.Tag.ToString());
                // Without a type, bAttchReq keeps the value the caller gave it.
                if (txtTT.Text.Trim().Length == 0) return;
                // With an order, the order's copy of the type decides; without one, the first row
                // for the type from any order decides.
                int iRet = iOrderId > 0 ? oTools.GetDataP("SELECT REQ_MAIL_ATTCH_DISTR_USERS FROM ORDER_TRANSMITTAL_TYPES WHERE TRANS_TYPE_CODE = @p0 AND ORDER_ID = @p1", ref oDs, ref sErr, txtTT.Text.Trim(), iOrderId)
                                        : oTools.GetDataP("SELECT REQ_MAIL_ATTCH_DISTR_USERS FROM ORDER_TRANSMITTAL_TYPES WHERE TRANS_TYPE_CODE = @p0", ref oDs, ref sErr, txtTT.Text.Trim());
                // Only a found row changes the flag; with no row the caller's value stays.
                if (iRet == 1 && oDs.Tables[0].Rows.Count > 0)
                    bAttchReq = oTools.ConvertToInt(oDs.Tables[0].Rows[0]["REQ_MAIL_ATTCH_DISTR_USERS"].ToString()) == 1;
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "CheckAttachRequired", this.Name, "Transmittal");
            }
        }

        /// <summary>Appends the web access links of the transmittal to sUrl and sets the release subject.</summary>
        private void GetWebAccessUrlAndSubject(ref string sUrl, ref string sSubject)
        {
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            string sNumber = txtTN.Text.Trim();
            try
            {
                if (sNumber.Length > 0)
                {
                    string sReqId = string.Empty;
                    if (oTools.GetDataP("SELECT SERVER_INTERNAL_IP, SERVER_EXTERNAL_IP FROM SERVER_MST WHERE SERVER_ID = @p0", ref oDs, ref sErr, oTools.LogOnServerID) == 1 && oDs.Tables[0].Rows.Count > 0)
                    {
                        // The number is encrypted for use in a query string before it goes into
                        // the links.
                        Shared.Cryptography.Encrypt_QueryString(sNumber, ref sReqId, ref sErr);
                        // Each link starts with "<br>", which SendTransMail checks to tell whether
                        // any link was added.
                        if (oDs.Tables[0].Rows[0]["SERVER_INTERNAL_IP"].ToString().Length > 0)
                            sUrl = sUrl + "<br>Internal Link - http://" + oDs.Tables[0].Rows[0]["SERVER_INTERNAL_IP"].ToString() + "/WrenchWEBAccess/frmTransmittal.aspx?TransId=" + sReqId;
                        if (oDs.Tables[0].Rows[0]["SERVER_EXTERNAL_IP"].ToString().Length > 0)
                            sUrl = sUrl + "<br>External Link - http://" + oDs.Tables[0].Rows[0]["SERVER_EXTERNAL_IP"].ToString() + "/WrenchWEBAccess/frmTransmittal.aspx?TransId=" + sReqId;
                    }
                    // The subject changes only when the window has a number.
                    sSubject = "Transmittal Released: " + sNumber;
                }
                // The plain notice is used only when sUrl is still empty here; MMM gives the month
                // name in the current culture.
                if (sUrl.Length == 0)
                    sUrl = "The following Transmittal is released for your perusal<br>Transmittal Number - " + sNumber + "<br>Date - " + DateTime.Now.ToString("dd/MMM/yyyy HH:mm");
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "GetWebAccessUrlAndSubject", this.Name, "Transmittal");
            }
        }

        /// <summary>External mail address of the user signed in.</summary>
        private void GetSendersEmailId(ref string sEmailId)
        {
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            try
            {
                // With no matching user, sEmailId stays as it was.
                if (oTools.GetDataP("SELECT EXT_MAIL_ID FROM USER_MSTR WHERE LOGIN_NAME = @p0", ref oDs, ref sErr, oTools.LoginName) == 1 && oDs.Tables[0].Rows.Count > 0)
                    sEmailId = oDs.Tables[0].Rows[0]["EXT_MAIL_ID"].ToString();
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "GetSendersEmailId", this.Name, "Transmittal");
            }
        }

        #endregion
        #region Release mails

        /// <summary>
        /// Mails the released transmittal: to its recipients inside the company (bForInternalMail)
        /// or to the outside ones. Subject and text come from the type's mail settings, else a plain
        /// notice with the release date odtTime and the web links. 1, or -1 with rsErr.
        /// </summary>
        private int SendTransMail(bool bForInternalMail, int iTransId, int iTransDocId, DataTable oDt, DateTime odtTime, ref string rsErr, bool bIsHTML)
        {
            DataSet oDsRecipients = new DataSet();
            DataSet oDsMail = new DataSet();
            string sSub = "Transmittal " + txtTN.Text.Trim();
            string sMsg = string.Empty;
            string sErr = string.Empty;
            try
            {
                // Without any document rows no mail is sent at all.
                if (oDt == null || oDt.Rows.Count < 1)
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6487"), 1900090, true);
                    return -1;
                }
                Utilities.MailTools oMailTools = new Utilities.MailTools(ref oTools);
                // Stored mail details are used first; when they fail or are empty, the To, CC and
                // distribution boxes are validated into the recipient set instead.
                if (new Nucleus_GateWay.cMail(ref oTools).GetMailDetails(iTransId, (int)Shared.Tools.OrganizationTypes.TRANSMITTAL, (int)Shared.Tools.DistributionOptionKeys.TransAndDoc, ref oDsRecipients, ref sErr) == -1
                    || oDsRecipients == null || oDsRecipients.Tables.Count == 0 || oDsRecipients.Tables[0].Rows.Count == 0)
                {
                    oDsRecipients = new DataSet();
                    if (oMailTools.ValidateLoginAndMailId(ref oDsRecipients, txtToUers.Text, txtCCUsers.Text, txtDisUser.Text, true, true, ref sErr) == -1)
                    {
                        rsErr = sErr;
                        return -1;
                    }
                }
                DataSet oDsTrans = new DataSet();
                // The message builder gets a copy because a DataTable can belong to only one
                // DataSet, and oDt may already sit in one.
                oDsTrans.Tables.Add(oDt.Copy());
                if (oMailTools.GenerateMessageandSubjectforTransMail((int)Shared.Tools.TransmittalDocActions.Release, bForInternalMail, iTransId, oDsTrans, txtTT.Text, ref sMsg, ref sSub, ref sErr) != 1 || sMsg.Length == 0)
                {
                    string sUrl = string.Empty;
                    GetWebAccessUrlAndSubject(ref sUrl, ref sSub);
                    // The fallback date is written in en-US format, so it reads the same on every
                    // machine; plain-text mail gets line breaks in place of <br>.
                    sMsg = "The Transmittal " + txtTN.Text.Trim() + " was released on " + odtTime.ToString("dd-MM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + ".<br>" + sUrl;
                    if (!bIsHTML) sMsg = sMsg.Replace("<br>", "\r\n");
                }
                else if (bForInternalMail)
                {
                    // The web links follow the generated text, as in frmMailTransmittalUI.SendTransMail.
                    string sUrl = string.Empty, sNoSubject = sSub;
                    // A separate subject variable is passed so the generated subject is kept; only
                    // the links are appended, and only when at least one was built.
                    GetWebAccessUrlAndSubject(ref sUrl, ref sNoSubject);
                    if (sUrl.StartsWith("<br>")) sMsg = sMsg + sUrl;
                }
                // The final text also goes to a static field of Shared.Tools, where other code can
                // read it.
                Shared.Tools.sTransmittalMessage = sMsg;
                // Distribution users (CC=2) leave the set here, so neither the To nor the CC table
                // below contains them.
                RemoveDistributionListUsers(ref oDsRecipients);
                string sKind = oDsRecipients.Tables[0].Columns.Contains("IS_WRENCH_USER") ? (bForInternalMail ? " AND IS_WRENCH_USER = 1" : " AND IS_WRENCH_USER <> 1")
                                                                                        : (bForInternalMail ? " AND LOGIN_NAME NOT LIKE '%@%'" : " AND LOGIN_NAME LIKE '%@%'");
                DataView oDv = oDsRecipients.Tables[0].DefaultView;
                // To gets the rows whose CC equals the To code; every other remaining code goes to
                // CC.
                oDv.RowFilter = "CC=" + (int)Shared.Tools.MailRecepientType.To + sKind;
                oDsMail.Tables.Add(oDv.ToTable("TO"));
                oDv.RowFilter = "CC<>" + (int)Shared.Tools.MailRecepientType.To + sKind;
                oDsMail.Tables.Add(oDv.ToTable("CC"));
                DataTable oDtAttach = new DataTable("ATTACHMENTS");
                oDtAttach.Columns.Add("IDOC_ID", typeof(int));
                oDtAttach.Columns.Add("INT_REV_NO", typeof(int));
                oDtAttach.Columns.Add("DOC_OR_FILE", typeof(int));
                // With no report id the attachment table goes out empty.
                if (iTransDocId > 0) oDtAttach.Rows.Add(iTransDocId, 0, 1); // the report: a FILE_ID (IsFileAttached)
                DataSet oDsAttach = new DataSet();
                oDsAttach.Tables.Add(oDtAttach);
                List<string> lstResult = new List<string>();
                if (!oMailTools.SendMail_Nucleus(0, Shared.NucleusEnumerators.Nucleus_Objects.TRANSMITTAL, iTransId, Shared.Enumerators.Mail.ExternalMailList.Transmittal, oDsMail, oTools.LoginName, sSub, sMsg, oDsAttach, 0, ref lstResult, bIsHTML))
                {
                    // The mail result lines, joined by line breaks, become the error; with none, a
                    // standard message is used.
                    rsErr = lstResult.Count > 0 ? string.Join("\n", lstResult.ToArray()) : oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7304"), 1900094, true);
                    return -1;
                }
                // Only the outside mail, once it went through, mails the distribution users moved
                // aside above; the inside mail does not.
                if (!bForInternalMail && oDsDistUsersDtls.Tables.Count > 0) SendExternalMailToDistUsersUsingSMTP(oDsAttach);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "SendTransMail", this.Name, "Transmittal");
                return -1;
            }
        }

        /// <summary>Documents of the release whose revision needs an internal review: their owners are told of the change.</summary>
        private void sendMailAfterReleaseForDocumentModification(ref DataTable oDtDoc)
        {
            SendDocumentModificationMails(oDtDoc, "REV_REQ_INTERNAL", Utilities.DocumentTools.DocumentModificationType.UserRevChange);
        }

        /// <summary>Documents released for which an outside agency asked for more information: their owners are told.</summary>
        private void sendMailAfterReleaseForAdditionalInformation(int iTransId, ref DataTable oDtDoc)
        {
            SendDocumentModificationMails(oDtDoc, "REV_REQ_EXT_AGENCY", Utilities.DocumentTools.DocumentModificationType.AdditionalInformation);
        }

        /// <summary>
        /// Shared by both release mail methods, which differ only in the flag column read and the
        /// kind of change reported.
        /// </summary>
        private void SendDocumentModificationMails(DataTable oDtDoc, string sFlagColumn, Utilities.DocumentTools.DocumentModificationType eType)
        {
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            List<string> lstIds = new List<string>();
            try
            {
                if (oDtDoc == null) return;
                // Ids pass through ConvertToInt before they are joined, so the IN list holds only
                // numbers. Example: rows 5, 8 and 9 give IN (5,8,9).
                foreach (DataRow oDr in oDtDoc.Rows) lstIds.Add(oTools.ConvertToInt(oDr["IDOC_ID"].ToString()).ToString());
                // No rows means no query.
                if (lstIds.Count == 0) return;
                // Only documents with the flag column at 1 get a mail.
                if (oTools.GetData(oTools.Native, new string[] { "*,SELECT IDOC_ID FROM DOC_INFO WHERE " + sFlagColumn + " = 1 AND IDOC_ID IN (" + string.Join(",", lstIds.ToArray()) + ")" }, ref oDs, ref sErr) != 1) throw new Exception(sErr);
                Utilities.DocumentTools oDocTools = new Utilities.DocumentTools(ref oTools);
                foreach (DataRow oDr in oDs.Tables[0].Rows)
                    if (oDocTools.SendMailForDocumentModification(oTools.ConvertToInt(oDr["IDOC_ID"].ToString()), eType, false, ref sErr) < 0) throw new Exception(sErr);
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "SendDocumentModificationMails", this.Name, "Transmittal");
            }
        }

        #endregion

        #region Routing

        /// <summary>
        /// General transmittal released: the documents marked "route on release" are routed on, or
        /// their workflow tasks when they are linked to any, as the mail window routes them.
        /// </summary>
        private int Route_On_Release(DataSet oDsDoc, ref string rsErr)
        {
            // The mail window is created only for its routing method and is disposed by the using
            // block when the method returns.
            using (frmMailTransmittalUI oFrm = new frmMailTransmittalUI(ref oTools))
                return oFrm.Route_On_Release(oDsDoc, ref rsErr);
        }

        /// <summary>Shows the documents selected for routing (ROUTE_ON_RELEASE) after a failed route.</summary>
        private void ShowBulkRouteSelectionUI(ref DataSet oDsGrid, string sObjType, ref string rsErr)
        {
            try
            {
                DataSet oDs = new DataSet();
                // Only current rows with ROUTE_ON_RELEASE 1 are used, and ToTable with distinct
                // true lists each number and description pair once.
                DataView oDv = new DataView(oDsGrid.Tables[0], "ROUTE_ON_RELEASE = 1", "", DataViewRowState.CurrentRows);
                oDs.Tables.Add(oDv.ToTable(true, "DOC_NO", "DOC_DESCRIPTION"));
                // The columns are renamed so the help grid shows readable headers; the key column
                // passed below uses the new name.
                oDs.Tables[0].Columns["DOC_NO"].ColumnName = "Document Number";
                oDs.Tables[0].Columns["DOC_DESCRIPTION"].ColumnName = "Document Description";
                new Utilities.frmHelpGrid("Documents selected for routing (" + sObjType + ")", oDs, "Document Number").ShowDialog();
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "ShowBulkRouteSelectionUI", this.Name, "Transmittal");
            }
        }

        #endregion

        #region Custom properties

        /// <summary>
        /// Shows the custom properties of the transmittal type for entry (kept in
        /// oDsCustomCharValues until the save); bMandatoryCustPropertyEntered tells whether every
        /// mandatory one has a value.
        /// </summary>
        private void ShowTransCustomProperties()
        {
            string sErr = string.Empty;
            try
            {
                // The type id sits in txtTT.AccessibleName; ClearTransType empties it, which gives
                // 0 and ends the method here.
                int iTransType = oTools.ConvertToInt(txtTT.AccessibleName);
                if (iTransType <= 0) return;
                int iTransId = TransIdShown();
                // A transmittal not yet saved is passed as 0. The last argument is false here and
                // true in SaveTransCustomProperties, with the other arguments the same.
                new CustomProperties.Custom(ref oTools).ShowCustomCharValues(iTransType, iTransId > 0 ? iTransId : 0, (int)Shared.NucleusEnumerators.Nucleus_Objects.MOD_TRANS, 0, ref oDsCustomCharValues, 1, 0, false, ref sErr, false);
                // The flag starts true, and any mandatory row with an empty CHAR_VALUE sets it
                // false; with no rows it stays true.
                bMandatoryCustPropertyEntered = true;
                if (oDsCustomCharValues != null && oDsCustomCharValues.Tables.Count > 0)
                    foreach (DataRow oDr in oDsCustomCharValues.Tables[0].Rows)
                        if (oTools.ConvertToInt(oDr["IS_MANDATORY"].ToString()) == 1 && oDr["CHAR_VALUE"].ToString().Length == 0) bMandatoryCustPropertyEntered = false;
                if (!bMandatoryCustPropertyEntered) MsgBox(oTools.GetMessage("Enter all mandatory custom properties of the transmittal.", 1900081, true));
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "ShowTransCustomProperties", this.Name, "Transmittal");
                MsgBox(ex.Message);
            }
        }

        /// <summary>Stores the custom property values entered for the transmittal saved.</summary>
        private void SaveTransCustomProperties()
        {
            string sErr = string.Empty;
            try
            {
                int iTransType = oTools.ConvertToInt(txtTT.AccessibleName);
                // Values are stored only for a saved transmittal, so this must run after the save
                // gives it an id; it uses the values kept by ShowTransCustomProperties.
                if (iTransType <= 0 || TransIdShown() <= 0) return;
                if (new CustomProperties.Custom(ref oTools).ShowCustomCharValues(iTransType, TransIdShown(), (int)Shared.NucleusEnumerators.Nucleus_Objects.MOD_TRANS, 0, ref oDsCustomCharValues, 1, 0, false, ref sErr, true) < 0)
                    throw new Exception(sErr);
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "SaveTransCustomProperties", this.Name, "Transmittal");
                MsgBox(ex.Message);
            }
        }

        #endregion

        #region Document grid: revisions and status codes

        private DataRow FocusedTransDocRow()
        {
            // FocusedView follows whichever view has focus; negative handles, used by group rows
            // and the new item row, give null.
            DevExpress.XtraGrid.Views.Base.ColumnView oView = gcTransDocs.FocusedView as DevExpress.XtraGrid.Views.Base.ColumnView;
            return oView == null || oView.FocusedRowHandle < 0 ? null : oView.GetDataRow(oView.FocusedRowHandle);
        }

        /// <summary>Loads the revision list of the focused document (the life cycle's series first) into the revision editor.</summary>
        private void BindRevisionSeries()
        {
            DataRow oDr = FocusedTransDocRow();
            if (oDr == null) return;
            // The life cycle's series is used when iLCSRevId is above 0, else the document's own
            // USER_REV_SERIES_ID, else 0. Example: iLCSRevId 0 and a row with series 3 load series
            // 3.
            int iSeries = iLCSRevId > 0 ? iLCSRevId : (oDr.Table.Columns.Contains("USER_REV_SERIES_ID") ? oTools.ConvertToInt(oDr["USER_REV_SERIES_ID"].ToString()) : 0);
            FillRepository_LCSRevision(iSeries);
        }

        /// <summary>The revision of the focused document can be picked only while the transmittal is edited or released again.</summary>
        private void SelectEditer()
        {
            DataRow oDr = FocusedTransDocRow();
            bool bNewRow = oDr != null && oDr.Table.Columns.Contains("IS_NEWLY_ADDED") && oTools.ConvertToInt(oDr["IS_NEWLY_ADDED"].ToString()) == 1;
            // Editing is a column setting, so it follows the row focused when this runs: it is
            // allowed whenever Save is enabled, and during a re-release only for newly added rows.
            gcol_LCS_USER_REV_NO.OptionsColumn.AllowEdit = oDr != null && (cmdSave.Enabled || (bReleaseAgain && bNewRow));
        }

        /// <summary>Asks whether a document whose revision was set by hand gets the life cycle's next revision. 1 = yes.</summary>
        private int ChangeRevisionNumber(int iDocId)
        {
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            try
            {
                // A document that is not found still gets the question, with an empty number.
                string sDocNo = oTools.GetDataP("SELECT DOC_NO FROM DOC_INFO WHERE IDOC_ID = @p0", ref oDs, ref sErr, iDocId) == 1 && oDs.Tables[0].Rows.Count > 0 ? oDs.Tables[0].Rows[0]["DOC_NO"].ToString() : string.Empty;
                // Returns 1 for Yes, 0 for No and -1 when something failed.
                return MessageBox.Show(oTools.GetMessage("The revision number of document '" + sDocNo + "' was set by hand. Change it to the revision of the life cycle status?", 1900082, true),
                    oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes ? 1 : 0;
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "ChangeRevisionNumber", this.Name, "Transmittal");
                return -1;
            }
        }

        /// <summary>Position (INTERNAL_REV_NO) of a revision value in a revision series, -1 when it is not in it.</summary>
        private int GetUserRevisionIndex(int iRevSeriesId, string sRevNo)
        {
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            try
            {
                // A failed read and an unknown revision value both give -1, so callers cannot tell
                // them apart.
                if (oTools.GetDataP("SELECT INTERNAL_REV_NO FROM REV_SERIES_DTL_MSTR WHERE REV_SERIES_ID = @p0 AND EXTERNAL_REV_NO = @p1", ref oDs, ref sErr, iRevSeriesId, sRevNo) != 1 || oDs.Tables[0].Rows.Count == 0) return -1;
                return oTools.ConvertToInt(oDs.Tables[0].Rows[0]["INTERNAL_REV_NO"].ToString());
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "GetUserRevisionIndex", this.Name, "Transmittal");
                return -1;
            }
        }

        /// <summary>The internal status code of the selected documents can be set when the order (else the master list) has codes. 1 / -1.</summary>
        private int EnableInternalStatusDdl(ref string rsErr)
        {
            DataSet oDs = new DataSet();
            try
            {
                int iOrderId = txtON.Tag == null ? -1 : oTools.ConvertToInt(txtON.Tag.ToString());
                // With an order, its own code list is counted; without one, the master list is.
                int iRet = iOrderId > 0 ? oTools.GetDataP("SELECT COUNT(*) AS CNT FROM ORDER_INT_STATUS_CODES WHERE ORDER_ID = @p0", ref oDs, ref rsErr, iOrderId)
                                        : oTools.GetDataP("SELECT COUNT(*) AS CNT FROM INT_STAT_MSTR", ref oDs, ref rsErr);
                if (iRet != 1) return -1;
                // Editable only with at least one selected row and at least one code; a failed
                // count returns -1 and leaves the column as it was.
                gcolIN_S_C.OptionsColumn.AllowEdit = gvTransmittalDocs.SelectedRowsCount > 0 && oTools.ConvertToInt(oDs.Tables[0].Rows[0]["CNT"].ToString()) > 0;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "EnableInternalStatusDdl", this.Name, "Transmittal");
                return -1;
            }
        }

        /// <summary>After a document's internal status code changed, its grid line and its saved transmittal line take it over.</summary>
        private void UpdateInternalStatCode(int iDocId, ref string rsErr)
        {
            DataSet oDs = new DataSet();
            try
            {
                // The new code is read back from DOC_INFO, so the document must already hold it; a
                // failed read changes nothing.
                if (oTools.GetDataP("SELECT INT_APPR_STATUS_CODE FROM DOC_INFO WHERE IDOC_ID = @p0", ref oDs, ref rsErr, iDocId) != 1) return;
                if (gcTransDocs.DataSource is DataView && oDs.Tables[0].Rows.Count > 0)
                    foreach (DataRow oDr in ((DataView)gcTransDocs.DataSource).Table.Select("IDOC_ID = " + iDocId.ToString()))
                        oDr["APP_STAT_CODE_CLIENT"] = oDr["INT_APPR_STATUS_CODE"] = oDs.Tables[0].Rows[0][0];
                // An unsaved transmittal has no TRANS_DOC_DET line yet, so only the grid changes.
                if (TransIdShown() <= 0) return;
                oTools.ExecuteP("UPDATE TRANS_DOC_DET SET INT_APPR_STATUS_CODE = (SELECT INT_APPR_STATUS_CODE FROM DOC_INFO WHERE IDOC_ID = @p0) WHERE TRANS_ID = @p1 AND IDOC_ID = @p2",
                    ref rsErr, iDocId, TransIdShown(), iDocId);
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "UpdateInternalStatCode", this.Name, "Transmittal");
            }
        }

        /// <summary>The documents group takes the height the other groups leave free.</summary>
        private void AutoAdjustHegihtBasedOnExpandedandCollpsed()
        {
            const int iCaption = 26;
            int iUsed = iCaption;
            // The documents group's own caption is counted first, then each of the three other
            // groups adds a caption plus its client height when expanded. Example: control height
            // 600, distribution expanded at 150 and the other two collapsed give 26+176+26+26 =
            // 254 used, so the documents group gets 346.
            foreach (DevExpress.XtraNavBar.NavBarGroup oGroup in new DevExpress.XtraNavBar.NavBarGroup[] { nbgTransmittalDistributionDetails, nbgTransmittalReport, nbgTransmittalAttachments })
                iUsed += iCaption + (oGroup.Expanded ? oGroup.GroupClientHeight : 0);
            // The documents group does not drop below 120, even when the others need more room
            // than the control has.
            nbgDocuments.GroupClientHeight = Math.Max(120, navBarControlAddressDetails.Height - iUsed);
        }

        #endregion
    }
}
