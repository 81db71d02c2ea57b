/*
 * A partial piece of the transmittal form that updates release and PDF-conversion status on
 * screen, toggles the header details, shows document details in a modal grid, marks the life-cycle
 * label when that field is mandatory, and builds the subject, body and recipient tables for a
 * transmittal-deletion mail. All of these work on the form's own controls and fields, and they log
 * or swallow most errors rather than throwing. The mail builder reads the transmittal number,
 * type, order and user text boxes. It returns 1 or -1 and fills the caller's ref values. It also
 * writes the form fields oDsTransDocAck and bAttachCopyError and the static
 * Shared.Tools.sTransmittalMessage.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Diagnostics;
using System.Globalization;

using Utilities;
using Search;
using CustomProperties;
using Document;
using NumberGenerator;
using FileManager;

namespace Transmittal
{
	/// <summary>
	/// Summary description for frmTransmittal.
	/// </summary>
	public partial class frmTransmittal : System.Windows.Forms.Form
	{
        /// <summary>
        /// To Show PDF Conversion Process status when Add Or Edit Transmittal
        /// </summary>
        private void ShowPDFConversionStatus()
        {
            // -1 matches none of the codes tested below, so if the check leaves it unchanged no
            // label or link is touched.
            int iPDFError = -1;
            // The shared error DataSet is cleared first, so the tables read below can only come
            // from this check.
            oDsQueErrors = null;
            string sPDFErrRemarks = string.Empty;
            bool isAttachmentsAvailable = true;
            int iStatusID = -1;
            
            try
            {
                // Nothing changes unless the check returns 1; any other result leaves every
                // control as it was.
                if (CheckPDFConversionCompleted(ref iPDFError, ref iStatusID, ref oDsQueErrors, ref sPDFErrRemarks) == 1)
                {
                    // A cancelled or cancelling status disables release. Release is enabled only
                    // when the status tag holds the not-yet-released id, the text reads "NOT
                    // RELEASED" and editing is enabled. If none of these hold, cmdRelease keeps
                    // its current state.
                    if (iStatusID == (int)Shared.Tools.TransmittalStatusID.Cancelled || iStatusID == (int)Shared.Tools.TransmittalStatusID.Cancelling)
                    {
                        cmdRelease.Enabled = false;
                    }
                    else if (txtStatus.Tag != null && Convert.ToInt32(txtStatus.Tag.ToString()) == (int)Shared.Tools.TransmittalStatusID.NotYetReleased && txtStatus.Text.Trim() == "NOT RELEASED" && btnEdit.Enabled)
                        cmdRelease.Enabled = true;
                    // Code 1 reads failures from table 0, while code 6 below reads them from table
                    // 1.
                    if (iPDFError == 1)
                    {
                        if (oDsQueErrors != null && oDsQueErrors.Tables.Count > 0 && oDsQueErrors.Tables[0].Rows.Count > 0)
                        {
                            // The filter expression picks rows whose STATUS equals the failed
                            // value. Zero matches means no file failed, so the link text is
                            // cleared and the method ends.
                            if (oDsQueErrors.Tables[0].Select("STATUS=" + (int)Shared.Tools.PdfConversion.ProcessFailed).Length == 0)
                            {
                                lnkPDFConversionErrors.Text = string.Empty;
                                return;
                            }
                            lblPDFWorkProcessing.Visible = false;
                            lnkPDFConversionErrors.Visible = true;
                            lnkPDFConversionErrors.Text = "Transmittal is not ready for release. PDF conversion failed for some files. Click here to see details.";
                        }
                    }
                    // Unlike code 1, a missing or empty table 1 also clears the link text.
                    if (iPDFError == 6)
                    {
                        if (oDsQueErrors != null && oDsQueErrors.Tables.Count > 1 && oDsQueErrors.Tables[1].Rows.Count > 0)
                        {
                            if (oDsQueErrors.Tables[1].Select("STATUS=" + (int)Shared.Tools.PdfConversion.ProcessFailed).Length == 0)
                            {
                                lnkPDFConversionErrors.Text = string.Empty;
                                return;
                            }
                            lblPDFWorkProcessing.Visible = false;
                            lnkPDFConversionErrors.Visible = true;
                            lnkPDFConversionErrors.Text = "Transmittal is not ready for release. PDF conversion failed for some files. Click here to see details.";
                        }
                        else
                            lnkPDFConversionErrors.Text = string.Empty;
                    }
                    // Codes 0, 5 and 2 show the processing label and hide the error link. The
                    // else-if chain means only one of these two messages is applied.
                    if (iPDFError == 0)
                    {
                        lblPDFWorkProcessing.Visible = true;
                        lnkPDFConversionErrors.Visible = false;
                        lblPDFWorkProcessing.Text = "Transmittal is not ready for release. PDF conversion in progress...";
                    }
                    else if (iPDFError == 5 || iPDFError == 2)
                    {
                        lblPDFWorkProcessing.Visible = true;
                        lnkPDFConversionErrors.Visible = false;
                        lblPDFWorkProcessing.Text = "Transmittal is not ready for release. Some of the specter files are not attached.";
                        isAttachmentsAvailable = false;
                    }
                }
            }
            catch (System.Exception exc)
            {
                // Logging failures are swallowed, so this display refresh never throws to its
                // caller.
                try{ oTools.ErrorLog(exc.ToString(), exc.Message, "", this.Name, "Transmittal");}catch{}
            }
        }

        /// <summary>
        /// To Show/Hide the Header Details Label
        /// </summary>
        private void ShowHideHeaderDetails()
        {
            try
            {
                // The link text decides the state. Text offering to show means the bottom group
                // and the created-on label are hidden, and text offering to hide means the group
                // is shown. Any other text changes nothing.
                if (lnkShowHide.Text.Equals("Show Header Details"))//Show
                {
                    gpboxTransDetailsBottom.Visible = false;
                    lblCreatedOn.Visible = false;
                }
                else if (lnkShowHide.Text.Equals("Hide Header Details"))//Hide
                {
                    gpboxTransDetailsBottom.Visible = true;
                    // The created-on label is shown only when its Tag holds "1"; a null or
                    // different Tag keeps it hidden.
                    if (lblCreatedOn.Tag != null && lblCreatedOn.Tag.ToString() == "1")
                        lblCreatedOn.Visible = true;
                    else
                        lblCreatedOn.Visible = false;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "repInternalStatus_EditValueChanged", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
        }
          
        /// <summary>
        /// Renames columns of the caller's first table in place, then shows that DataSet in a modal
        /// help grid keyed on IDOC_ID. The renaming persists in the caller's DataSet.
        /// </summary>
        private void ShowDocDetailsGrid(string sMessage, DataSet odsDocDetails)
        {
            // These three columns must exist, because the name indexer returns null for a missing
            // column. A second call with the same DataSet would therefore fail, since DOC_NO has
            // already been renamed.
            odsDocDetails.Tables[0].Columns["DOC_NO"].ColumnName = "Document Number";
            odsDocDetails.Tables[0].Columns["DOC_DESCRIPTION"].ColumnName = "Document Description";
            odsDocDetails.Tables[0].Columns["USER_REV_NO"].ColumnName = "Revision Number";

            // The optional columns are renamed only when present, and CUSTOM_CLIENT_DOC_NO_NAME
            // supplies the name of the client number column.
            if (odsDocDetails.Tables[0].Columns.Contains(CUSTOM_CLIENT_DOC_NO_NAME))
                odsDocDetails.Tables[0].Columns[CUSTOM_CLIENT_DOC_NO_NAME].ColumnName = "Client Document Number";
            if (odsDocDetails.Tables[0].Columns.Contains("VENDOR_DOC_NO"))
                odsDocDetails.Tables[0].Columns["VENDOR_DOC_NO"].ColumnName = "Vendor Document Number";
            if (odsDocDetails.Tables[0].Columns.Contains("CN_REF_NO"))
                odsDocDetails.Tables[0].Columns["CN_REF_NO"].ColumnName = "CN Reference Number";
            if (odsDocDetails.Tables[0].Columns.Contains("ERROR"))
                odsDocDetails.Tables[0].Columns["ERROR"].ColumnName = "Error";

            frmHelpGrid ofrmHelpGrid = new frmHelpGrid(sMessage, odsDocDetails, "IDOC_ID");
            // ShowDialog blocks until the grid is closed.
            ofrmHelpGrid.ShowDialog();
        }

        /// <summary>
        /// To set LCS Mandatory Property
        /// </summary>
        private void SetLCSMandatoryString()
        {
            try
            {
                // Only the value 1 adds the trailing asterisk; the \r\n splits the label over two
                // lines either way.
                if (iLCSMandatory == 1)
                    lblLCS.Text = "Life Cycle Status/\r\nIssue Purpose: *";
                else
                    lblLCS.Text   = "Life Cycle Status/\r\nIssue Purpose:";
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Returns 1 with sSub, sMsg and the TO/CC (and possibly BCC) tables added to oDsMail, or
        /// -1 on failure. oDsMail must already exist. Because tables named TO and CC are added,
        /// passing the same DataSet twice would hit a duplicate table name.
        /// </summary>
        private int GetTransDeleteMailContent(bool bForInternalMail, int iTransId, int iTransDocId, DataTable oDt, DateTime odtTime, ref DataSet oDsMail, ref string sSub, ref string sMsg, ref string rsErr, bool bIsHTML = true)
        {
          // Starts at 1, and each validation below sets -1 and returns at once; the finally block
          // still runs on those returns.
          int functionReturnValue = 1;
          bool bAttached = false;
					string sTransTitle = "";
					string sTransToUsersName = "";
					string sTransDisUsersName = "";
					string sTransCCUsersName = "";
					DataSet dsRevision = new DataSet();
					Utilities.MailTools oMailTools = null;
          DataSet oDsTransDocInfo = new DataSet();
					string sMetaData = "";
          DataTable oDtTO = new DataTable("TO");
          DataTable oDtCC = new DataTable("CC");
          DataTable oDtBCC = new DataTable("BCC");
          string sDsTransDocTableLoginName = "";

			List<string> listLinkedDocs = new List<string>();
			string[] arrNativeAttachmentNames = null;
			string[] arrPdfAttachmentNames = null;

			System.Data.DataRow dr;
          int Ivalue = 0;
          int Ivalue1 = 0;
          try
					{
            arrNativeAttachmentNames = new string[1];
            arrPdfAttachmentNames = new string[1];
            oMailTools = new Utilities.MailTools(ref oTools);

						sDsTransDocTableLoginName = this.oTools.LoginName.Trim();

            // The caller's table needs at least one row, because row 0 is copied and its TRANS_ID
            // is overwritten further down.
            if (oDt.Rows.Count < 1)
						{
                functionReturnValue = -1;
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6487"), 1900090, true);
                return functionReturnValue;
            }
          
            // Project distribution is flagged only when both the order text and the transmittal
            // type text are non-empty.
            if (txtON.Text.ToString().Trim().Length > 0 && txtTT.Text.ToString().Length > 0)
            {
                oMailTools.iProjectDistribution = 1;
            }

            sTransToUsersName = txtToUers.Text.Trim();
            sTransDisUsersName = txtDisUser.Text.Trim();
            sTransCCUsersName = txtCCUsers.Text.Trim();

            sTransToUsersName = oTools.CompileSQL(sTransToUsersName);
            sTransDisUsersName = oTools.CompileSQL(sTransDisUsersName);
            sTransCCUsersName = oTools.CompileSQL(sTransCCUsersName);


            // Only the processed To names are checked. An empty result sets rsErr and returns -1
            // before any recipient lookup.
            if (sTransToUsersName == "")
            {
                functionReturnValue = -1;
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6531"), 1900091, true);
                return functionReturnValue;
            }

            Nucleus_GateWay.cMail oMail = new Nucleus_GateWay.cMail(ref oTools);
            // Failures here and in the checks that follow show a message box and return -1 without
            // setting rsErr, so the caller may see rsErr unchanged.
            if (oMail.GetMailDetails(iTransId, (int)Shared.Tools.OrganizationTypes.TRANSMITTAL, (int)Shared.Tools.DistributionOptionKeys.TransAndDoc, ref dsRevision, ref sMetaData) == -1)
            {
                MessageBox.Show(oTools.GetMessage(sMetaData, 1900025, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                functionReturnValue = -1;
                return functionReturnValue;
            }
            // When the lookup yields no rows, the recipients are rebuilt by ValidateLoginAndMailId
            // from the raw To, CC and distribution text boxes.
            if (dsRevision != null && dsRevision.Tables.Count >= 1 && dsRevision.Tables[0].Rows.Count > 0)
            {
            }
            else
            {
                if (oMailTools.ValidateLoginAndMailId(ref dsRevision, txtToUers.Text, txtCCUsers.Text, txtDisUser.Text, true, true, ref sMetaData) == -1)
                {
                    MessageBox.Show(oTools.GetMessage(sMetaData, 1900025, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    functionReturnValue = -1;
                    return functionReturnValue;
                }
            }
            if (dsRevision == null || dsRevision.Tables.Count < 1 || dsRevision.Tables[0].Rows.Count < 0)
            {
                MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6531"), 1900025, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                functionReturnValue = -1;
                return functionReturnValue;
            }
            // At least one row must have CC equal to the To recipient type. A list holding only
            // CC-type rows counts as having no recipients.
            DataRow[] datArr = dsRevision.Tables[0].Select("CC=" + (int)Shared.Tools.MailRecepientType.To + "");
            if (datArr == null || datArr.Length < 1)
            {
                MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6531"), 1900025, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                functionReturnValue = -1;
                return functionReturnValue;
            }

            // The Tag must hold the transmittal id. It is later converted with Convert.ToInt32, so
            // non-numeric text would throw into the catch block.
            if (txtTN.Tag == null || txtTN.Tag.ToString().Trim() == "")
            {
                functionReturnValue = -1;
                rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7207"), 1900093, true);
                return functionReturnValue;
            }

            // A blank number gives the plain subject "Transmittal", and sTransTitle stays empty
            // for the fallback body below.
            if (txtTN.Text.Trim() == "")
            {
                sSub = "Transmittal";
            }
            else
            {
                sTransTitle = oTools.CompileSQL(txtTN.Text.ToString().Trim());
                sSub = "Transmittal " + sTransTitle + " is deleted";
            }
            MailTools oTransMailTools = new MailTools(ref this.oTools);
            string sOwnerLogin = string.Empty;
            string sTransLinkUrl = string.Empty;
            oTransMailTools.GetWebAccessURL((int)Shared.Tools.TranReportType.SingleTransmittal, iTransId, (int)Shared.Tools.OrganizationTypes.TRANSMITTAL, ref sOwnerLogin, ref sTransLinkUrl, ref sMetaData);

            DataSet odsTransinfo = new DataSet();
            DataTable odtTransmittal = new DataTable();
            // A copy is taken so that overwriting TRANS_ID leaves the caller's table untouched.
            odtTransmittal = oDt.Copy();
            
            if(odtTransmittal != null && odtTransmittal.Rows.Count>0)
                odtTransmittal.Rows[0]["TRANS_ID"] = Convert.ToInt32(txtTN.Tag.ToString());
            odsTransinfo.Tables.Add(odtTransmittal);
            // The form field receives its own copy, so later changes to odsTransinfo do not reach
            // it.
            oDsTransDocAck = odsTransinfo.Copy();

            // The reset to -1 means that an empty transmittal type skips the generator and falls
            // through to the fallback body.
            functionReturnValue = -1;
            //Generate Mail Content
            if (txtTT.Text != null && txtTT.Text.ToString().Length > 0)
                functionReturnValue = oMailTools.GenerateMessageandSubjectforTransMail((int)Shared.Tools.TransmittalDocActions.Delete, bForInternalMail, iTransId, odsTransinfo, txtTT.Text, ref sMsg, ref sSub, ref sMetaData);

            if (functionReturnValue == 1)
            {
                if (sMsg.Length > 0)
                    Shared.Tools.sTransmittalMessage = sMsg;
                // Subjects over 1024 characters are cut to 1000; for example, a 1100-character
                // subject keeps 1000, while one of 1024 stays whole.
                sSub = sSub.Substring(0, sSub.Length > 1024 ? 1000 : sSub.Length);
            }
            else if (functionReturnValue == 2 || functionReturnValue < 1)
            {
                // Result 2 or anything below 1, including the -1 from a skipped generator, builds
                // a fixed HTML notice and forces the result to 1. A generator failure therefore
                // never makes this method fail.
                bIsHTML = false;
                string senderemail = string.Empty;
                GetSendersEmailId(ref senderemail);
                string strBody = string.Empty;
                // The sender's address is appended in parentheses only when GetSendersEmailId
                // returned a non-empty value.
                if (senderemail.Length > 0)
                {
                    strBody = "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">" +
                                                      "<HTML><HEAD>" +
                                                      "<META content=\"text/html; charset=utf-8\" http-equiv=Content-Type>" +
                                                      "<META name=GENERATOR content=\"MSHTML 11.00.10570.1001\">" +
                                                      "</HEAD>" + "<BODY><FONT size=2>";

                    // The release time is turned into text, parsed back and formatted as
                    // day-month-year with a 24-hour clock under en-US culture. With an empty title
                    // the bold tag is empty.
                    strBody += "<p>The Transmittal <b>" + sTransTitle + "</b> which was released on " + Convert.ToDateTime(odtTime.ToString()).ToString("dd-MM-yyyy HH:mm", CultureInfo.CreateSpecificCulture("en-US")) + " is deleted. </p>" +
                            "</br>Sent By" + "</br>" + oTools.UserName.ToString() + "</br>(" + senderemail + ")" + "</FONT>" + "</BODY></HTML>";
                }
                else
                {
                    strBody = "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">" +
                                                     "<HTML><HEAD>" +
                                                     "<META content=\"text/html; charset=utf-8\" http-equiv=Content-Type>" +
                                                     "<META name=GENERATOR content=\"MSHTML 11.00.10570.1001\">" +
                                                     "</HEAD>" + "<BODY><FONT size=2>";

                    strBody += "<p>The Transmittal <b>" + sTransTitle + "</b> which was released on " + Convert.ToDateTime(odtTime.ToString()).ToString("dd-MM-yyyy HH:mm", CultureInfo.CreateSpecificCulture("en-US")) + " is deleted. </p>" +
                            "</br>Sent By" + "</br>" + oTools.UserName.ToString() + "</FONT>" + "</BODY></HTML>";
                }

                sMsg = strBody.ToString();
                // As on the generator path, the body is also stored in the shared static message.
                Shared.Tools.sTransmittalMessage = sMsg;
                sSub = sSub.Substring(0, sSub.Length > 1024 ? 1000 : sSub.Length);
                functionReturnValue = 1;
            }

            // The code reads the four results back by position: table 0 holds transmittal options,
            // table 1 order options, table 2 the override flag and table 3 the BCC flag.
            string[] strAppNames = new string[4];
            DataSet oDsExportOption = new DataSet();

            // Without an order tag, no distribution option is set, the BCC flag stays 0 and the
            // mail tools' transmittal id is left unset.
            if (txtON.Tag != null && txtON.Tag.ToString().Trim().Length > 0)
            {
                int iOrderId = -1;
                String strOrderId = string.Empty;

                strOrderId = oTools.CompileSQL(txtON.Tag.ToString().Trim());

                // A failed parse leaves iOrderId at 0. For example, a tag of "abc" gives 0, which
                // selects the query through TRANSMITTAL_TYPE_MSTR for the BCC flag.
                Int32.TryParse(strOrderId, out iOrderId);


                strAppNames[0] = "*, SELECT TRANS_ID, TRANS_TYPE_CODE, DOC_TYPE, NEED_REF_DOC FROM DISTRIBUTION_OPTION_TRANSMITTAL WHERE TRANS_ID= " + Convert.ToInt32(txtTN.Tag.ToString());
                strAppNames[1] = "*, SELECT ORDER_ID, TRANS_TYPE_CODE, DOC_TYPE, NEED_REF_DOC FROM DISTRIBUTION_OPTION_ORDER WHERE ORDER_ID= " + iOrderId + " AND TRANS_TYPE_CODE= N'" + oTools.CompileSQL(txtTT.Tag.ToString()) + "'";
                strAppNames[2] = "*, SELECT ISNULL(OVERRIDE_DISTR_OPTION,0) as OVERRIDE_DISTR_OPTION FROM ORDER_TRANSMITTAL_TYPES WHERE ORDER_ID= " + iOrderId + " AND TRANS_TYPE_CODE= N'" + oTools.CompileSQL(txtTT.Tag.ToString()) + "'";
                if(iOrderId>0)
                    strAppNames[3] = string.Format("*,SELECT ISNULL(SEND_MAILS_IN_BCC,0) SEND_MAILS_IN_BCC  FROM ORDER_TRANSMITTAL_TYPES OTT\r\n                                    INNER JOIN TRANSMITTAL_MST TM ON TM.TRANS_TYPE_CODE=OTT.TRANS_TYPE_CODE\r\n                                    WHERE TRANS_ID={0} AND ORDER_ID={1}", iTransId, iOrderId);
                else
                    strAppNames[3] = string.Format("*,SELECT ISNULL(SEND_MAILS_IN_BCC,0) SEND_MAILS_IN_BCC  FROM TRANSMITTAL_TYPE_MSTR TTM\r\n                                    INNER JOIN TRANSMITTAL_MST TM ON TM.TRANS_TYPE_CODE=TTM.TRANS_CODE\r\n                                    WHERE TRANS_ID={0}", iTransId);

                // A GetData result below 1 throws; the catch then returns -1 with rsErr holding
                // this message plus sMetaData.
                if (oTools.GetData(oTools.Native, strAppNames, ref oDsExportOption, ref sMetaData) < 1)
                    throw new ApplicationException("Failed to collect details.\n" + sMetaData);

                // Transmittal-level options in table 0 win whenever they have rows. Otherwise an
                // override flag of "0" uses table 1 when it is non-empty, and "1" assigns the
                // empty table 0. For example, if table 0 is empty, the flag is "0" and table 1 has
                // three rows, table 1 is used.
                if (oDsExportOption != null && oDsExportOption.Tables.Count > 0)
                {
                    if (oDsExportOption.Tables[0].Rows.Count > 0)
                    {
                        oMailTools.oDtDistributionOption = oDsExportOption.Tables[0];
                    }
                    else if (oDsExportOption.Tables.Count > 2)
                    {
                        if (oDsExportOption.Tables[2].Rows.Count > 0)
                        {
                            if (oDsExportOption.Tables[2].Rows[0]["OVERRIDE_DISTR_OPTION"].ToString() == "0")
                            {
                                if (Convert.ToInt32(oDsExportOption.Tables[1].Rows.Count) > 0)
                                {
                                    oMailTools.oDtDistributionOption = oDsExportOption.Tables[1];
                                }
                            }
                            else if (oDsExportOption.Tables[2].Rows[0]["OVERRIDE_DISTR_OPTION"].ToString() == "1")
                            {
                                oMailTools.oDtDistributionOption = oDsExportOption.Tables[0];
                            }
                        }
                    }
                    if(oDsExportOption.Tables.Count > 3 && oDsExportOption.Tables[3].Rows.Count > 0)
                    {
                        // A value of 1 moves the To recipients into BCC further down.
                        Ivalue1 = oTools.ConvertToInt(oDsExportOption.Tables[3].Rows[0]["SEND_MAILS_IN_BCC"].ToString());
                    }
                }
                oMailTools.iTransId = Convert.ToInt32(txtTN.Tag);
            }

            RemoveDistributionListUsers(ref dsRevision);

            if (dsRevision.Tables.Count > 0 && dsRevision.Tables[0].Rows.Count > 0)
            {
                // Both filters act on the same DefaultView, but ToTable takes a snapshot, so
                // changing the filter afterwards does not alter oDtTO. Rows whose CC equals the To
                // type go to TO, and every other value goes to CC.
                DataView oDv = dsRevision.Tables[0].DefaultView;
                oDv.RowFilter = "CC=" + (int)Shared.Tools.MailRecepientType.To + "";
                oDtTO = oDv.ToTable();

                oDv = dsRevision.Tables[0].DefaultView;
                oDv.RowFilter = "CC<>" + (int)Shared.Tools.MailRecepientType.To + "";
                oDtCC = oDv.ToTable();

                oDtTO.TableName = "TO";
                oDtCC.TableName = "CC";
                oDtBCC.TableName = "BCC";
            }
            
            // When no recipient rows remain, the empty tables created at the start are added
            // instead.
            oDsMail.Tables.Add(oDtTO);
            oDsMail.Tables.Add(oDtCC);
            if (Ivalue1 == 1)
            {
                // The To rows are copied into BCC and then cleared from the TO table. TO stays in
                // the DataSet but is left empty.
                oDtBCC.Merge(oDtTO.Copy());
                oDsMail.Tables["TO"].Rows.Clear();
                oDtBCC.TableName = "BCC";
                oDsMail.Tables.Add(oDtBCC);
            }
          }
          catch (Exception exc)
          {
                functionReturnValue = -1;
                // An exception with an empty message falls back to a catalogue message, so rsErr
                // is never left blank on this path.
                if (exc.Message == null || exc.Message == "")
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7304"), 1900096, true);
                }
                else
                {
                    rsErr = exc.Message;
                }
                try{ oTools.ErrorLog(exc.ToString(), exc.Message, "", this.Name, "Transmittal"); }catch{}
           }
            finally
			{
              // This runs on every exit, including the early returns inside the try. It clears the
              // locals, disposes the working DataSets and always resets the form's
              // bAttachCopyError flag to false.
              sTransTitle = string.Empty;
              sTransDisUsersName = string.Empty;
              sMetaData = string.Empty;
              sTransCCUsersName = string.Empty;
              arrNativeAttachmentNames = null;
              oMailTools = null;
              arrPdfAttachmentNames = null;
              if (dsRevision != null)
                  dsRevision.Dispose();
              if (oDsTransDocInfo != null)
                  oDsTransDocInfo.Dispose();
              if (oDtCC != null)
                  oDtCC.Dispose();
              bAttachCopyError = false;
          }
          return functionReturnValue;
        }
	}
}
