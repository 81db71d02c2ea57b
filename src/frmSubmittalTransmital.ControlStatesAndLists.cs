/*
 * Drives the submittal transmittal form's editing modes, screen reset and supporting lookups.
 * EnableDisable maps a mode code and the current iStatus to the enabled or read-only state of
 * every toolbar button, picker and grid column. ClearScreen resets iStatus, ids, tags and datasets
 * to their empty values before a new or opened transmittal is loaded. The other methods build the
 * empty file-details schema, fill the three recipient tag boxes with user and group suggestions,
 * apply UI customisation, save and restore the document grid layout in a cache file, and ask the
 * database whether a report file is attached.
 */
using System;
using System.IO;
using Utilities;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Shared;
namespace Transmittal
{
    public partial class frmSubmittalTransmital : Form
    {
        #region Enable Disable
        /// <summary>
        /// Sets control states for a mode code: -1 select, 0 new, 1 open, 2 edit. Any other value
        /// only enables the two toolstrips and leaves every other control as it was. Within each
        /// mode a base set of assignments comes first and status checks follow, so the later
        /// assignment wins when both touch the same control.
        /// </summary>
        private void EnableDisable(int iOption)
        {
            try
            {
                // Both toolstrips are enabled for every mode code, including codes that match no
                // branch below.
                tsSubmittal_Files.Enabled = true;
                tlsreport.Enabled = true;
                //Select - Sets Toolbuttons and Button state
                if (iOption == -1)
                {
                    // Select mode locks order, type, reference, description, recipients and file
                    // actions. Only New and Open stay available on the toolbar.
                    gcValue.OptionsColumn.ReadOnly = false;
                    cmdOrderNo.Enabled = false;
                    btnOrderRemove.Enabled = false;
                    cmdSubmittalType.Enabled = false;
                    btnClearSubType.Enabled = false;
                    btnGenerateSubmittalNo.Enabled = false;
                    txtTransimttalReference.ReadOnly = true;
                    txtDescription.ReadOnly = true;
                    gcRemarks.OptionsColumn.AllowEdit = false;
                    cmdTo.Enabled = false;
                    cmdCC.Enabled = false;
                    cmdDL.Enabled = false;
                    txtToUers.ReadOnly = true;
                    txtCCUsers.ReadOnly = true;
                    txtDisUser.ReadOnly = true;
                    tsbFroDisk.Enabled = false;
                    tsbRemove.Enabled = false;
                    tsbReplace.Enabled = false;
                    tsbView.Enabled = false;
                    tsbRegister.Enabled = false;
                    tsbDownload.Enabled = false;
                    tsbNew.Enabled = true;
                    tsbOpen.Enabled = true;
                    tsbEdit.Enabled = false;
                    tsbSave.Enabled = false;
                    tsbDelete.Enabled = false;
                    tsbSubmit.Enabled = false;
                    tsbComplete.Enabled = false;
                    tsbRefresh.Enabled = false;
                    tlcAttachReport.Enabled = false;
                    tlcDetach.Enabled = false;
                    tlcview.Enabled = false;
                    tsbReplace.Enabled = false;

                }//NEW- Sets Toolbuttons and Button state
                else if (iOption == 0)
                {
                    cmdOrderNo.Enabled = true;
                    btnOrderRemove.Enabled = true;
                    cmdSubmittalType.Enabled = true;
                    btnClearSubType.Enabled = true;
                    btnGenerateSubmittalNo.Enabled = true;
                    txtTransimttalReference.ReadOnly = false;
                    txtDescription.ReadOnly = false;
                    gcRemarks.OptionsColumn.AllowEdit = true;
                    cmdTo.Enabled = true;
                    cmdCC.Enabled = true;
                    cmdDL.Enabled = true;
                    txtToUers.ReadOnly = false;
                    txtCCUsers.ReadOnly = false;
                    txtDisUser.ReadOnly = false;
                    tsbFroDisk.Enabled = true;
                    tsbRemove.Enabled = true;
                    tsbReplace.Enabled = false;
                    tsbView.Enabled = true;
                    tsbRegister.Enabled = false;
                    tsbDownload.Enabled = false;
                    tsbNew.Enabled = false;
                    tsbOpen.Enabled = false;
                    tsbEdit.Enabled = false;
                    tsbSave.Enabled = true;
                    tsbDelete.Enabled = false;
                    tsbSubmit.Enabled = false;
                    tsbComplete.Enabled = false;
                    tsbRefresh.Enabled = false;
                    tlcAttachReport.Enabled = false;
                    tlcDetach.Enabled = false;
                    tlcview.Enabled = false;
                    tsbReplace.Enabled = false;
                    // Keeps recipients, remarks and the value column editable only while the
                    // status is numerically below Submitted, or exactly Submitted with
                    // iCanEditSubmitStat equal to IsBlank. For example, Submitted with any other
                    // iCanEditSubmitStat value takes the else branch and locks them. The check
                    // depends on the numeric order of the TransmittalStatus values.
                    if (iStatus < (int)Strings.TransmittalStatus.Submitted || (iStatus == (int)Strings.TransmittalStatus.Submitted && (iCanEditSubmitStat == (int)Strings.IsBlankOrNot.IsBlank)))
                    {
                        txtCCUsers.ReadOnly = false;
                        txtToUers.ReadOnly = false;
                        txtDisUser.ReadOnly = false;
                        cmdTo.Enabled = true;
                        cmdCC.Enabled = true;
                        cmdDL.Enabled = true;
                        gcRemarks.OptionsColumn.AllowEdit = true;
                        gcValue.OptionsColumn.ReadOnly = false;
                    }
                    else
                    {
                        txtCCUsers.ReadOnly = true;
                        txtToUers.ReadOnly = true;
                        txtDisUser.ReadOnly = true;
                        cmdTo.Enabled = false;
                        cmdCC.Enabled = false;
                        cmdDL.Enabled = false;
                        gcRemarks.OptionsColumn.AllowEdit = false;
                        gcValue.OptionsColumn.ReadOnly = true;
                    }
                }//Open- Sets Toolbuttons and Button state
                else if (iOption == 1)
                {
                    // Open mode starts fully read-only with View, Edit, Delete, Submit and Refresh
                    // available. The status checks below then adjust this.
                    gcValue.OptionsColumn.ReadOnly = true;

                    cmdOrderNo.Enabled = false;
                    btnOrderRemove.Enabled = false;
                    cmdSubmittalType.Enabled = false;
                    btnClearSubType.Enabled = false;
                    btnGenerateSubmittalNo.Enabled = false;
                    txtTransimttalReference.ReadOnly = true;
                    txtDescription.ReadOnly = true;
                    gcRemarks.OptionsColumn.AllowEdit = false;
                    cmdTo.Enabled = false;
                    cmdCC.Enabled = false;
                    cmdDL.Enabled = false;
                    txtToUers.ReadOnly = true;
                    txtCCUsers.ReadOnly = true;
                    txtDisUser.ReadOnly = true;
                    tsbFroDisk.Enabled = false;
                    tsbRemove.Enabled = false;
                    tsbReplace.Enabled = false;
                    tsbView.Enabled = true;
                    tsbRegister.Enabled = false;
                    tsbDownload.Enabled = false;
                    tsbNew.Enabled = false;
                    tsbOpen.Enabled = false;
                    tsbEdit.Enabled = true;
                    tsbSave.Enabled = false;
                    gcSubmittalDocType.OptionsColumn.AllowEdit = false;
                    tsbDelete.Enabled = true;
                    tsbSubmit.Enabled = true;
                    tsbComplete.Enabled = false;
                    tsbRefresh.Enabled = true;
                    tlcAttachReport.Enabled = false;
                    tlcDetach.Enabled = false;
                    tlcview.Enabled = true;
                    tsbReplace.Enabled = false;
                    // A submitted transmittal swaps Submit for Complete and allows Register and
                    // Download. Completed also disables Edit, which leaves it view-only.
                    if (iStatus == (int)Strings.TransmittalStatus.Submitted)
                    {
                        tsbComplete.Enabled = true;
                        tsbSubmit.Enabled = false;
                        tsbRegister.Enabled = true;
                        tsbDownload.Enabled = true;
                    }
                    else if (iStatus == (int)Strings.TransmittalStatus.Completed)
                    {
                        tsbEdit.Enabled = false;
                        tsbComplete.Enabled = false;
                        tsbSubmit.Enabled = false;
                        tsbRegister.Enabled = false;
                        tsbDownload.Enabled = false;
                    }
                }//Edit- Sets Toolbuttons and Button state
                else if (iOption == 2)
                {
                    // Edit mode keeps order, submittal type and number generation locked. The rest
                    // is decided in three status passes: New versus any other status, then
                    // Completed, then the same editability rule used in new mode. Each pass can
                    // override the previous ones.
                    gcValue.OptionsColumn.ReadOnly = false;

                    cmdOrderNo.Enabled = false;
                    btnOrderRemove.Enabled = false;
                    cmdSubmittalType.Enabled = false;
                    btnClearSubType.Enabled = false;
                    gcRemarks.OptionsColumn.AllowEdit = true;

                    tsbNew.Enabled = false;
                    tsbOpen.Enabled = false;
                    tsbEdit.Enabled = false;
                    gcSubmittalDocType.OptionsColumn.AllowEdit = true;
                    tsbDelete.Enabled = false;
                    tsbSubmit.Enabled = false;
                    tsbComplete.Enabled = false;
                    tsbRefresh.Enabled = true;
                    tsbSave.Enabled = true;
                    btnGenerateSubmittalNo.Enabled = false;

                    // Only a New transmittal may change reference, description, add or remove
                    // files, or attach and detach the report.
                    if (iStatus == (int)Strings.TransmittalStatus.New)
                    {
                        cmdTo.Enabled = true;
                        cmdCC.Enabled = true;
                        cmdDL.Enabled = true;
                        txtToUers.ReadOnly = false;
                        txtCCUsers.ReadOnly = false;
                        txtDisUser.ReadOnly = false;
                        tsbFroDisk.Enabled = true;
                        tsbRemove.Enabled = true;
                        tsbReplace.Enabled = true;
                        tsbView.Enabled = true;
                        tsbRegister.Enabled = true;
                        tsbDownload.Enabled = true;
                        txtTransimttalReference.ReadOnly = false;
                        txtDescription.ReadOnly = false;
                        tlcAttachReport.Enabled = true;
                        tlcDetach.Enabled = true;
                        tlcview.Enabled = true;
                    }
                    else
                    {
                        // Submitted reopens the recipient fields but locks the document-type
                        // column again after it was enabled above.
                        if (iStatus == (int)Strings.TransmittalStatus.Submitted)
                        {
                            cmdTo.Enabled = true;
                            cmdCC.Enabled = true;
                            cmdDL.Enabled = true;
                            txtToUers.ReadOnly = false;
                            txtCCUsers.ReadOnly = false;
                            txtDisUser.ReadOnly = false;

                            gcSubmittalDocType.OptionsColumn.AllowEdit = false;
                        }
                        else
                        {
                            cmdTo.Enabled = false;
                            cmdCC.Enabled = false;
                            cmdDL.Enabled = false;
                            txtToUers.ReadOnly = true;
                            txtCCUsers.ReadOnly = true;
                            txtDisUser.ReadOnly = true;
                        }
                        // For every non-New status, reference, description, file add/remove and
                        // report attach/detach are locked. Replace, Register and Download are
                        // switched on here, and the later checks may switch them off.
                        txtTransimttalReference.ReadOnly = true;
                        txtDescription.ReadOnly = true;
                        tsbFroDisk.Enabled = false;
                        tsbRemove.Enabled = false;
                        tsbReplace.Enabled = true;
                        tsbView.Enabled = true;
                        tsbRegister.Enabled = true;
                        tsbDownload.Enabled = true;
                        tlcAttachReport.Enabled = false;
                        tlcDetach.Enabled = false;
                        tlcview.Enabled = true;
                    }
                    // Completed takes back Replace, Register and Download, whatever the branch
                    // above set.
                    if (iStatus == (int)Strings.TransmittalStatus.Completed)
                    {
                        tsbReplace.Enabled = false;
                        tsbRegister.Enabled = false;
                        tsbDownload.Enabled = false;
                    }


                    // Final gate, applied after the passes above. For example, Submitted with a
                    // non-blank iCanEditSubmitStat first gets editable recipients from the
                    // Submitted branch, then loses them here and also loses Replace.
                    if (iStatus < (int)Strings.TransmittalStatus.Submitted || (iStatus == (int)Strings.TransmittalStatus.Submitted && (iCanEditSubmitStat == (int)Strings.IsBlankOrNot.IsBlank)))
                    {
                        txtCCUsers.ReadOnly = false;
                        txtToUers.ReadOnly = false;
                        txtDisUser.ReadOnly = false;
                        cmdTo.Enabled = true;
                        cmdCC.Enabled = true;
                        cmdDL.Enabled = true;
                        gcValue.OptionsColumn.ReadOnly = false;
                        tsbReplace.Enabled = true;
                    }
                    else
                    {
                        txtCCUsers.ReadOnly = true;
                        txtToUers.ReadOnly = true;
                        txtDisUser.ReadOnly = true;
                        cmdTo.Enabled = false;
                        cmdCC.Enabled = false;
                        cmdDL.Enabled = false;
                        gcValue.OptionsColumn.ReadOnly = true;
                        tsbReplace.Enabled = false;
                    }

                }

            }
            catch (Exception ex)
            {
                // A message is shown only when the exception has text. Logging errors are
                // swallowed so they do not escape the handler.
                if (ex.Message.Length > 0)
                {
                    // The localised prefix from the message manager is placed in front of the raw
                    // exception text.
                    MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4357"), 1900012, true) + ex.Message, oTools.ApplicationName,
                                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    try
                    {
                        oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Submittal");
                    }
                    catch { }
                }
            }

        }
        #endregion
        #region Separate Functions
        /// <summary>
        /// Returns the form to its empty state. Ids and iStatus go to -1, text and tags are
        /// cleared, datasets are replaced with new empty ones, grids are unbound and the search
        /// thread is stopped. Any exception is swallowed, so a failure part way leaves the
        /// remaining fields unreset.
        /// </summary>
        private void ClearScreen()
        {
            try
            {
                txtNoOfFiles.Text = string.Empty;
                tsbStopDownLoad.Enabled = false;
                bIsDownLoadCompleted = false;
                txtOrderNo.Text = string.Empty;
                txtOrderNo.Tag = null;
                // -1 is the "no order selected" value used alongside the cleared order tag.
                iOrderID = -1;
                txtSumbittalType.Tag = null;
                txtSumbittalType.Text = string.Empty;
                txtSubmittalNo.Text = string.Empty;
                txtSubmittalNo.Tag = null;
                chkSel.CheckState = CheckState.Unchecked;
                // With iStatus at -1, the status checks in EnableDisable treat the screen as below
                // Submitted.
                iStatus = -1;
                txtStatus.Tag = null;
                txtDescription.Text = string.Empty;
                txtTransimttalReference.Text = string.Empty;
                txtStatus.Text = string.Empty;
                txtStatus.Tag = null;
                // A custom format of a single space makes each date picker show blank, even though
                // the picker still holds a value.
                dtpCreatedOn.Format = DateTimePickerFormat.Custom;
                dtpCreatedOn.CustomFormat = " ";
                dtpSubmitted.Format = DateTimePickerFormat.Custom;
                dtpSubmitted.CustomFormat = " ";
                dtpCompletedOn.Format = DateTimePickerFormat.Custom;
                dtpCompletedOn.CustomFormat = " ";
                // Converting through the current culture's default string form drops fractions of
                // a second from the creation time.
                dtpCreatedOn.Value = Convert.ToDateTime(DateTime.Now.ToString());
                oDsSubmittalDet = new DataSet();
                oDsFile = new DataSet();
                iSelectedTempl_id = -1;
                oDsDistributionTO_CC = new DataSet();
                oDsGrp_Circulation_Dtls = new DataSet();
                txtToUers.Text = string.Empty;
                txtCCUsers.Text = string.Empty;
                txtDisUser.Text = string.Empty;
                txtCreatedBy.Text = string.Empty;
                txtSubmittedBy.Text = string.Empty;
                txtCompletedBy.Text = string.Empty;
                oDsSubmittalDet = new DataSet();

                // oDtReport is emptied in place rather than replaced, so code holding a reference
                // to that table keeps the same object.
                oDtReport.Clear();
                grdSubmittal.DataSource = null;
                xtlReport.DataSource = null;
                // The search thread is stopped before the download flags and the Download/Stop
                // buttons are reset. The form then shows Download, hides Stop and marks the
                // previous operation completed.
                KillSearchThread();
                tsbStopDownLoad.Enabled = false;
                bIsDownLoadCompleted = false;
                tsbDownload.Visible = true;
                tsbStopDownLoad.Visible = false;
                bIsCompleted = true;
                sFailedFile = string.Empty;
                grdCustom.DataSource = null;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// For an unsaved submittal (iSubmittalID zero or negative), runs the details query with
        /// WHERE 1=2. That returns no rows but every column, leaving an empty table with the grid's
        /// schema. Placeholder columns such as CHK, FILE_URL, ROW_STATUS, IS_ENCRYPTED,
        /// SOURCE_LOCATION and REMARKS take their types from the constants selected. For saved
        /// submittals it does nothing, so oDsSubmittalDet keeps its current contents.
        /// </summary>
        private void GetDetailsDatasource()
        {
            string[] locQuery = new string[1];
            string sErrMsg = string.Empty;
            int iReturn = -1;
            try
            {
                if (iSubmittalID <= 0)
                {
                    StringBuilder sbQuery = new StringBuilder();
                    sbQuery.Append("*,SELECT 0 as CHK, SFD.UPLOADED_BY,SFD.UPLOADED_ON,SFD.REPLACED_BY,SFD.REPLACED_ON,SFD.REGISTERED_BY,SFD.REGISTERED_ON,  SFD.SUBMITTAL_FILE_ID,");
                    sbQuery.Append("DI.IDOC_ID as OBJECT_ID,0 AS OBJECT_TYPE,DI.DOC_NO,DI.DOC_DESCRIPTION,DI.SHEET_NO,DI.REV_NO_VALUE,DI.USER_REV_NO_VALUE,DI.CLIENT_DOC_NO,VENDOR_DOC_NO,VERSION_NO,");
                    sbQuery.Append("DI.FILE_ID, FI.FILE_TYPE,FI.ORIGINAL_F_NAME,'' AS FILE_URL,'' as ROW_STATUS,0 as IS_ENCRYPTED ,'' as SOURCE_LOCATION ,'' AS REMARKS");
                    sbQuery.Append(" FROM SUBMITTAL_DET SFD");
                    sbQuery.Append(" LEFT JOIN FILE_INDEX FI ON SFD.SUBMITTAL_FILE_ID=FI.FILE_ID");
                    sbQuery.Append(" LEFT JOIN DOC_INFO DI ON SFD.FILE_ID=DI.FILE_ID");
                    sbQuery.Append(" WHERE 1=2 ");
                    locQuery[0] = string.Format(sbQuery.ToString());

                    // A non-success code is raised with GetData's error text and shown in the
                    // message box below.
                    iReturn = oTools.GetData(oTools.Native, locQuery, ref oDsSubmittalDet, ref sErrMsg);
                    if (iReturn != (int)Strings.ExecutionStatus.Success) throw new Exception(sErrMsg);
                    if (oDsSubmittalDet != null && oDsSubmittalDet.Tables.Count > 0)
                    {
                        // The table is renamed so other code can reach it by the name
                        // FILE_DETAILS.
                        oDsSubmittalDet.Tables[0].TableName = "FILE_DETAILS";
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.Length > 0)
                {
                    MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    try
                    {
                        oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Submittal");

                    }
                    catch { }
                }
            }
        }
        /// <summary>
        /// Configures the To, CC and distribution tag boxes identically. Each gets the form as
        /// parent, a suggestion box 108 pixels right of the split container, user/group suggestions
        /// from LoadActiveUser and group membership rows from LoadActiveGroupUser. Entries are
        /// matched on LOGIN_NAME, shown as DISPLAY_NAME and separated by semicolons. Any exception
        /// is swallowed, which leaves the boxes partly configured.
        /// </summary>
        private void FillActiveUsers()
        {
            try
            {
                Control oFormInstance = this;

                txtToUers.ParentControl = oFormInstance;
                txtCCUsers.ParentControl = oFormInstance;
                txtDisUser.ParentControl = oFormInstance;

                // Relative to the split container's left edge, so the suggestion list lines up
                // with the text boxes inside it.
                txtToUers.SuggestionBoxLeft = splitContainer1.Left + 108;
                txtCCUsers.SuggestionBoxLeft = splitContainer1.Left + 108;
                txtDisUser.SuggestionBoxLeft = splitContainer1.Left + 108;

                // Both loaders ignore GetData's result. A failed query leaves these datasets empty
                // or with their previous content, and the row-count checks below then skip
                // assigning suggestions.
                LoadActiveUser(ref oDsActiveUsers);
                LoadActiveGroupUser(ref oDsActiveGroupUsers);

                //To Tag
                txtToUers.ValueMember = "LOGIN_NAME";
                txtToUers.DisplayMember = "DISPLAY_NAME";
                // Suggestions are assigned only when the first table has rows. An empty result
                // leaves the box's existing suggestion data in place.
                if (oDsActiveUsers != null && oDsActiveUsers.Tables.Count > 0 && oDsActiveUsers.Tables[0].Rows.Count > 0)
                    txtToUers.SuggestionData = oDsActiveUsers.Tables[0];
                if (oDsActiveGroupUsers != null && oDsActiveGroupUsers.Tables.Count > 0 && oDsActiveGroupUsers.Tables[0].Rows.Count > 0)
                    txtToUers.SuggestionUserData = oDsActiveGroupUsers.Tables[0];
                // Semicolon, Enter and Tab are the keys the tag box treats as ending an entry,
                // matching the ";" separator.
                txtToUers.HookedKeys.Add(Keys.OemSemicolon);
                txtToUers.HookedKeys.Add(Keys.Return);
                txtToUers.HookedKeys.Add(Keys.Tab);
                txtToUers.HookedKeys.Add(Keys.Return);
                txtToUers.KeySeparator = ";";

                //Cc Tag
                txtCCUsers.ValueMember = "LOGIN_NAME";
                txtCCUsers.DisplayMember = "DISPLAY_NAME";
                if (oDsActiveUsers != null && oDsActiveUsers.Tables.Count > 0 && oDsActiveUsers.Tables[0].Rows.Count > 0)
                    txtCCUsers.SuggestionData = oDsActiveUsers.Tables[0];
                if (oDsActiveGroupUsers != null && oDsActiveGroupUsers.Tables.Count > 0 && oDsActiveGroupUsers.Tables[0].Rows.Count > 0)
                    txtCCUsers.SuggestionUserData = oDsActiveGroupUsers.Tables[0];
                txtCCUsers.HookedKeys.Add(Keys.OemSemicolon);
                txtCCUsers.HookedKeys.Add(Keys.Return);
                txtCCUsers.HookedKeys.Add(Keys.Tab);
                txtCCUsers.HookedKeys.Add(Keys.Return);
                txtCCUsers.KeySeparator = ";";


                //Dl Tag
                txtDisUser.ValueMember = "LOGIN_NAME";
                txtDisUser.DisplayMember = "DISPLAY_NAME";
                if (oDsActiveUsers != null && oDsActiveUsers.Tables.Count > 0 && oDsActiveUsers.Tables[0].Rows.Count > 0)
                    txtDisUser.SuggestionData = oDsActiveUsers.Tables[0];
                if (oDsActiveGroupUsers != null && oDsActiveGroupUsers.Tables.Count > 0 && oDsActiveGroupUsers.Tables[0].Rows.Count > 0)
                    txtDisUser.SuggestionUserData = oDsActiveGroupUsers.Tables[0];
                txtDisUser.HookedKeys.Add(Keys.OemSemicolon);
                txtDisUser.HookedKeys.Add(Keys.Return);
                txtDisUser.HookedKeys.Add(Keys.Tab);
                txtDisUser.HookedKeys.Add(Keys.Return);
                txtDisUser.KeySeparator = ";";
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Builds one suggestion list from two sources joined with UNION. The first is enabled
        /// users who belong to at least one group, displayed as login followed by the user name in
        /// brackets. The second is every group, with its description as LOGIN_NAME, '1' as
        /// USER_NAME and a leading '+' on the display text. For example, a group described as
        /// Design appears as +Design. The result is sorted by LOGIN_NAME, and the GetData result
        /// and error text are not checked.
        /// </summary>
        private void LoadActiveUser(ref DataSet roDsActUsers)
        {
            string[] locQuery = new string[1];
            StringBuilder locSb = new StringBuilder();
            string locErr = string.Empty;
            try
            {
                // DISTINCT and UNION remove the duplicate user rows that the join produces for
                // users in several groups.
                locSb.Append("*,SELECT ID, LOGIN_NAME,USER_NAME,DISPLAY_NAME from (SELECT DISTINCT USER_MSTR.LOGIN_ID ID  ,USER_MSTR.LOGIN_NAME,USER_MSTR.USER_NAME,USER_MSTR.LOGIN_NAME +'('+ USER_MSTR.USER_NAME +')' AS DISPLAY_NAME   FROM USER_MSTR INNER JOIN USERS_IN_GROUP ON");
                locSb.Append(" USERS_IN_GROUP.LOGIN_NAME = USER_MSTR.LOGIN_NAME  WHERE USER_MSTR.USERDISABLED =0 ");
                locSb.Append(" UNION");
                locSb.Append(" SELECT DISTINCT GM.GROUP_CODE ID ,GM.GROUP_DESC LOGIN_NAME,'1' as USER_NAME, '+' +GM.GROUP_DESC  AS DISPLAY_NAME   FROM USER_GROUP_MSTR GM ");
                // The outer join keeps groups with no members in the list.
                locSb.Append("LEFT OUTER JOIN USERS_IN_GROUP  ON USERS_IN_GROUP.GROUP_CODE = GM.GROUP_CODE)TBL ");
                locSb.Append(" order by LOGIN_NAME\t");
                locQuery[0] = locSb.ToString();
                oTools.GetData(oTools.Native, locQuery, ref roDsActUsers, ref locErr);
            }
            finally
            {
                locQuery = null;
                locSb = null;
            }
        }
        /// <summary>
        /// Returns one row per enabled user per group they belong to. USER_GROUP_DESC carries the
        /// same '+' plus description form as the group entries from LoadActiveUser, so group
        /// display text can be matched to its members. Rows are ordered by that column, and the
        /// GetData result is not checked.
        /// </summary>
        private void LoadActiveGroupUser(ref DataSet roDsGroupUser)
        {
            string[] locQuery = new string[1];
            string locErr = string.Empty;
            try
            {
                locQuery[0] = "*, SELECT DISTINCT USER_MSTR.LOGIN_ID ID  ,USER_MSTR.LOGIN_NAME,USER_MSTR.USER_NAME,USER_MSTR.LOGIN_NAME +'('+ USER_MSTR.USER_NAME +')' AS\r\n                            DISPLAY_NAME,'+' +UGM.GROUP_DESC AS USER_GROUP_DESC   FROM USER_MSTR \r\n                            INNER JOIN USERS_IN_GROUP UIG ON UIG.LOGIN_NAME = USER_MSTR.LOGIN_NAME  \r\n                            INNER JOIN USER_GROUP_MSTR UGM ON UGM.GROUP_CODE= UIG.GROUP_CODE\r\n                            WHERE USER_MSTR.USERDISABLED =0 order by USER_GROUP_DESC ";
                oTools.GetData(oTools.Native, locQuery, ref roDsGroupUser, ref locErr);
            }
            finally
            {
                locQuery = null;
            }
        }
        /// <summary>
        /// Applies UI customisation to this form, keyed by the executing assembly's name. A
        /// non-success result simply returns, and any exception is swallowed, so the form keeps its
        /// designer text and layout on failure.
        /// </summary>
        private void Localise()
        {
            Shared.CGuiApi oGuiApi = null;
            System.Windows.Forms.Form oForm = null;
            string sErrMsg = string.Empty;
            try
            {
                oForm = this;
                oGuiApi = new CGuiApi();
                if (oGuiApi.CustomiseUI(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, ref oForm, ref sErrMsg) != (int)Strings.ExecutionStatus.Success) return;
            }
            catch
            {
            }
            finally
            {
                oGuiApi = null;
                oForm = null;
            }
        }
        /// <summary>
        /// Restores the document grid layout from SubTransDocGridLayout.xml in the Cache folder
        /// under the local user app-data path, but only if the file exists. A read error is
        /// ignored, leaving the designer layout. SubmittalgridColumnCaching writes the same file.
        /// </summary>
        private void LoadGridLayotfromCache()
        {
            string CachePath = System.IO.Path.Combine(oTools.LocalUserAppDataPath, "Cache");
            try
            {
                string targetFilePath = System.IO.Path.Combine(CachePath, "SubTransDocGridLayout.xml");
                if (System.IO.File.Exists(targetFilePath))
                    gvSubmittal.RestoreLayoutFromXml(targetFilePath);
            }
            catch { }
        }
        private void SubmittalgridColumnCaching()
        {
            string cachepath = System.IO.Path.Combine(oTools.LocalUserAppDataPath, "Cache");
            try
            {
                // Leaves data-related settings such as sorting and filtering out of the saved
                // file, so only the column layout is cached.
                gvSubmittal.OptionsLayout.StoreDataSettings = false;
                // Nothing here creates the Cache folder. Any save error is ignored.
                gvSubmittal.SaveLayoutToXml(System.IO.Path.Combine(cachepath, "SubTransDocGridLayout.xml"));
            }
            catch { }
        }
        /// <summary>
        /// Returns true only when IsFileAttached reports 1 and has set a file id other than -1.
        /// iAttachedFileID is reset to -1 first, so a false result leaves it at -1 unless the
        /// lookup set it.
        /// </summary>
        private bool IsReportAttached(ref int iAttachedFileID)
        {
            int iReturn = -1; iAttachedFileID = -1;
            string sErr = string.Empty;
            bool bIsReportAttached = false;
            try
            {
                // A null tag throws here and the empty catch turns that into false.
                if (txtSubmittalNo.Tag.ToString() != string.Empty)
                {
                    iReturn = IsFileAttached(Convert.ToInt32(txtSubmittalNo.Tag.ToString()), ref iAttachedFileID, ref sErr);
                    // An error result (-1) is thrown into the empty catch. Callers therefore see
                    // "lookup failed" and "no report" both as false.
                    if (iReturn == -1) throw new Exception(sErr);
                    else if (iReturn == 1)
                    {
                        if (iAttachedFileID != -1)
                            bIsReportAttached = true;
                    }
                }
            }
            catch { }
            return bIsReportAttached;
        }
        /// <summary>
        /// Returns 1 and sets iFileId when REPORT_FILE_ID is a positive number. It returns 0 when
        /// the row exists but the value is blank or not positive, and -1 when there is no row or on
        /// any error, which is logged. For example, a stored value of 57 gives iFileId 57 and 1; a
        /// stored 0 gives 0 and leaves iFileId unchanged.
        /// </summary>
        private int IsFileAttached(int iTransId, ref int iFileId, ref string rsErr)
        {
            int iReturn = -1;
            string[] sQuery = new string[1];
            DataSet odt = new DataSet();
            DataSet odt1 = new DataSet();
            try
            {
                // The query uses the iSubmittalID field; the iTransId argument does not appear in
                // it.
                sQuery[0] = "*,SELECT REPORT_FILE_ID FROM SUBMITTAL_MST WHERE SUBMITTAL_ID  = " + iSubmittalID.ToString();
                iReturn = oTools.GetData(oTools.Native, sQuery, ref odt1, ref rsErr);
                // These exceptions carry no message. rsErr still holds GetData's error text for
                // the caller, and the catch logs the exception under "Transmittal".
                if (iReturn != (int)Strings.ExecutionStatus.Success) throw new Exception();
                if (odt1 == null) throw new Exception();
                if (odt1.Tables.Count == 0) throw new Exception();
                if (odt1.Tables[0].Rows.Count > 0)
                {
                    if (odt1.Tables[0].Rows[0]["REPORT_FILE_ID"].ToString().Trim() != "")
                    {
                        // Non-numeric text in the column makes Convert.ToInt32 throw, which lands
                        // in the catch and returns -1.
                        if (Convert.ToInt32(odt1.Tables[0].Rows[0]["REPORT_FILE_ID"].ToString()) > 0)
                        {
                            // Column index 0 is the only selected column, REPORT_FILE_ID, so this
                            // reads the same value checked above.
                            iFileId = Convert.ToInt32(odt1.Tables[0].Rows[0][0].ToString());
                            return 1;
                        }
                    }
                    return 0;
                }
                else
                    return -1;
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch { }
                return -1;
            }
        }
        #endregion
    }
}
