/*
 * Event handlers for the header of the transmittal window. They clear, reload and open
 * transmittals, assign a reference number (generated or reused from a deleted one), pick the type,
 * order and life-cycle status, set category routing, distribution lists and options, recipients
 * and dates. Almost every handler runs its work inside try, logs a failure through oTools.ErrorLog
 * under its own name, and sets the form-wide iSavePending flag to 1 when the header changes.
 * txtTN.Tag holds the database id of an opened transmittal, and txtON.Tag holds the order id that
 * other handlers read. Distribution options live in two datasets: oDsDitnOpn is the current
 * choice, and the UPDATE column of oDsDitnOrginal marks each row "O" (kept), "A" (added) or "D"
 * (to remove) for the save.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Search;
using Shared;
using WMsg;

namespace Transmittal
{
    // Header handlers of the transmittal window: create / open / clear, number, type, order,
    // category, life-cycle status, distribution and the header fields.
    public partial class frmTransmittal : System.Windows.Forms.Form
    {
        /// <summary>
        /// Clears the window through ClearTransmittal and ignores its result. txtTN_KeyDown, by
        /// contrast, opens a transmittal only when that result is non-zero.
        /// </summary>
        private void cmdClear_Click(object sender, EventArgs e)
        {
            try
            {
                ClearTransmittal();
            }
            catch (Exception ex)
            {
                // The logging call has its own empty catch, so a failure to log cannot escape the
                // event handler.
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "cmdClear_Click", this.Name, "Transmittal"); }
                catch { }
            }
        }

        private void tsmRefresh1_Click(object sender, EventArgs e)
        {
            try
            {
                // Reloads the open transmittal from the database; a window without one is left as it is.
                if (txtTN.Tag != null && oTools.ConvertToInt(txtTN.Tag.ToString()) > 0)
                {
                    // The wait cursor is reset in finally, also when ShowTransmittal throws.
                    this.Cursor = Cursors.WaitCursor;
                    // The tag carries the database TRANS_ID of the opened transmittal, not the
                    // reference number shown in the box's text.
                    ShowTransmittal(oTools.ConvertToInt(txtTN.Tag.ToString()));
                }
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "tsmRefresh1_Click", this.Name, "Transmittal"); }
                catch { }
            }
            finally { this.Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Called by cTrans.AddToTrans: the user picks the transmittal that receives the queued
        /// objects, and it is shown in this window. The caller checks the order and category.
        /// </summary>
        public void SearchAndSelTrans(int iPrjId, int iInternalOrFinal)
        {
            DataSet dsTransDetail = null;
            string sErrMsg = string.Empty;
            // Starts at -1, so a search that returns no row shows nothing.
            int iTransID = -1;
            try
            {
                // The search fills dsTransDetail with the picked transmittal.
                Search.CommomSearch oCmnSearch = new Search.CommomSearch(ref oTools);
                // A result other than 1 is treated as an error only when a message came back. A
                // non-1 result with an empty message falls through and, with no rows, shows
                // nothing.
                if (oCmnSearch.Get_Transmittal(ref dsTransDetail, null, ref sErrMsg) != 1 && sErrMsg.Length > 0)
                    throw new Exception(sErrMsg);
                if (dsTransDetail != null && dsTransDetail.Tables.Count > 0 && dsTransDetail.Tables[0].Rows.Count > 0)
                {
                    // Only the first row is used. If the value is not an integer, TryParse sets
                    // iTransID to 0, and the > 0 check then skips it.
                    int.TryParse(dsTransDetail.Tables[0].Rows[0]["TRANS_ID"].ToString(), out iTransID);
                    if (iTransID > 0) ShowTransmittal(iTransID);
                }
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "SearchAndSelTrans", this.Name, "Transmittal"); }
                catch { }
                // Unlike the other handlers, this one throws again so the caller learns of the
                // failure. The new exception carries only the message; the full text stays in the
                // log.
                throw new Exception(ex.Message);
            }
        }

        private void txtTN_KeyDown(object sender, KeyEventArgs e)
        {
            // Created here so GetDataP has a DataSet to fill.
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            try
            {
                // Enter on a typed number opens that transmittal; the window is cleared first, as by Open.
                if (e.KeyCode != Keys.Enter || txtTN.ReadOnly || txtTN.Text.Trim().Length == 0) return;
                // Stops the Enter key from going on to the text box as a key press.
                e.SuppressKeyPress = true;
                // The typed number is passed as the parameter @p0, so quotes in it stay part of
                // the value. An error from GetDataP is thrown into the catch below and only
                // logged.
                if (oTools.GetDataP("SELECT TRANS_ID FROM TRANSMITTAL_MST WHERE TRANS_REF_NO = @p0", ref oDs, ref sErr, txtTN.Text.Trim()) != 1) throw new Exception(sErr);
                if (oDs.Tables[0].Rows.Count == 0)
                {
                    // An unknown number leaves the text selected so the user can type over it.
                    MsgBox(oTools.GetMessage("Invalid Transmittal Number", 1900005, true));
                    txtTN.SelectAll();
                    return;
                }
                // A zero result from ClearTransmittal leaves the current window as it is and opens
                // nothing.
                if (ClearTransmittal() != 0) ShowTransmittal(oTools.ConvertToInt(oDs.Tables[0].Rows[0]["TRANS_ID"].ToString()));
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "txtTN_KeyDown", this.Name, "Transmittal"); }
                catch { }
            }
        }

        /// <summary>
        /// A read-only box holds a generated, reused or opened number and is left untouched.
        /// </summary>
        private void txtTN_Leave(object sender, EventArgs e)
        {
            // A number typed for a new transmittal is kept trimmed, as the save and the duplicate
            // check compare it as text.
            if (!txtTN.ReadOnly && txtTN.Text != txtTN.Text.Trim())
                txtTN.Text = txtTN.Text.Trim();
        }

        private void txtTN_MouseHover(object sender, EventArgs e)
        {
            // Shows the box's full text as a tooltip, so a value wider than the box can still be
            // read.
            toolTip1.SetToolTip(txtTN, txtTN.Text);
        }

        private void txtDistri_MouseHover(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(txtDistri, txtDistri.Text);
        }

        private void btnGenerateTrnNo_Click(object sender, EventArgs e)
        {
            string sTransRefNo = string.Empty;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // generateTransNo fills sTransRefNo by ref. An empty result leaves the box, its
                // read-only state and the save flag unchanged.
                generateTransNo(ref sTransRefNo);
                if (sTransRefNo.Trim().Length > 0)
                {
                    txtTN.Text = sTransRefNo.Trim();
                    // Once a number is set, the box is read-only, so txtTN_KeyDown and txtTN_Leave
                    // ignore it from then on.
                    txtTN.ReadOnly = true;
                    iSavePending = 1;
                }
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "btnGenerateTrnNo_Click", this.Name, "Transmittal"); }
                catch { }
            }
            finally { this.Cursor = Cursors.Default; }
        }

        private void mnuUseDeletedNos_Click(object sender, EventArgs e)
        {
            string sNumber = string.Empty;
            string sErr = string.Empty;
            try
            {
                // A number freed by a deleted transmittal of the current numbering template is
                // picked and reused for the new transmittal.
                if (iNumberingTemplateId <= 0)
                {
                    // Without a template there is no set of deleted numbers to choose from.
                    MsgBox("Transmittal Numbering template has not been assigned.");
                    return;
                }
                NumberGenerator.NumberGen oNoGen = new NumberGenerator.NumberGen(ref oTools);
                // Any result other than 1 ends here. A message is shown only when one came back,
                // so a result with an empty message ends silently.
                if (oNoGen.SelectDeletedNumber(iNumberingTemplateId, ref sNumber, ref sErr) != 1)
                {
                    if (sErr.Length > 0) MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (sNumber.Trim().Length > 0)
                {
                    txtTN.Text = sNumber.Trim();
                    txtTN.ReadOnly = true;
                    iSavePending = 1;
                    oDsUpdateNumGenFlag = null;   // the number updates queued by the last Generate are not this number's
                }
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "mnuUseDeletedNos_Click", this.Name, "Transmittal"); }
                catch { }
            }
        }

        private void cmdTT_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // Opens the type search with an empty first argument. btnLCS_Click uses the same
                // one-argument call, but with bCallFromLCSSelection set.
                GetTransmittalType(string.Empty);
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "cmdTT_Click", this.Name, "Transmittal"); }
                catch { }
            }
            finally { this.Cursor = Cursors.Default; }
        }

        private void cmdON_Click(object sender, EventArgs e)
        {
            try
            {
                // The project is picked through the type search, flagged as a project click.
                this.Cursor = Cursors.WaitCursor;
                GetTransmittalType(string.Empty, 0);
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "cmdON_Click", this.Name, "Transmittal"); }
                catch { }
            }
            finally { this.Cursor = Cursors.Default; }
        }

        private void btnLCS_Click(object sender, EventArgs e)
        {
            try
            {
                // The life-cycle status comes with the type search; a saved transmittal keeps its number.
                this.Cursor = Cursors.WaitCursor;
                // The flag is set only for this one call and reset in finally. A later search from
                // cmdTT_Click therefore runs with it false, even if this call throws.
                bCallFromLCSSelection = true;
                GetTransmittalType(string.Empty);
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "btnLCS_Click", this.Name, "Transmittal"); }
                catch { }
            }
            finally
            {
                bCallFromLCSSelection = false;
                this.Cursor = Cursors.Default;
            }
        }

        private void btnClearTransType_Click(object sender, EventArgs e)
        {
            try
            {
                // Drops the chosen type, and the change is marked for saving.
                ClearTransType();
                iSavePending = 1;
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "btnClearTransType_Click", this.Name, "Transmittal"); }
                catch { }
            }
        }

        private void btnremove_Click(object sender, EventArgs e)
        {
            try
            {
                // Removing the order drops what depends on it: type, status, numbering template
                // and a number not yet saved.
                txtON.Tag = string.Empty;
                // The tag is emptied along with the text because btnDistributionList_Click and
                // SelectRecipients read txtON.Tag as the order id.
                txtON.Text = string.Empty;
                ClearTransType();
                iLCSType = -1;
                txtLCS.Tag = string.Empty;
                txtLCS.Text = string.Empty;
                sNumberingTemplateText = string.Empty;
                iNumberingTemplateId = 0;
                // The number is cleared only while txtTN.Tag is empty, that is, for a transmittal
                // not loaded from the database; a saved one keeps its number.
                if (txtTN.Tag == null || txtTN.Tag.ToString().Length == 0) txtTN.Text = string.Empty;
                // Both numbering commands depend on the numbering template, which has just been
                // reset, so they stay disabled until an order is chosen again.
                btnGenerateTrnNo.Enabled = false;
                mnuUseDeletedNos.Enabled = false;
                iSavePending = 1;
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "btnremove_Click", this.Name, "Transmittal"); }
                catch { }
            }
        }

        private void cboTC_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Drawing and Document to be routed based on Transmittal Category user selects
                itransCat = cboTC.Text;
                // The route-on-release column is editable only for the category GENERAL. The
                // comparison ignores case through ToUpper, so "General" matches too.
                gcolRouteOnRelease.OptionsColumn.AllowEdit = cboTC.Text.ToUpper() == "GENERAL";
                // Only a choice made by the user re-applies the category's routing to the documents.
                if (bOnLoad || !cboTC.Focused) return;
                iSavePending = 1;
                EnableDistributionAndSendOnRelease(true);
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "cboTC_SelectedIndexChanged", this.Name, "Transmittal"); }
                catch { }
            }
        }

        private void btnDistributionList_Click(object sender, EventArgs e)
        {
            try
            {
                // The picked list's users (USER_ID, USER_TYPE 0 To, 1 CC, 2 distribution) fill the
                // recipient boxes as the type's default list does.
                frmDistributionListSearch oFrm = new frmDistributionListSearch(ref oTools, (txtON.Tag != null) ? oTools.ConvertToInt(txtON.Tag.ToString()) : -1);
                // A cancelled dialog or an empty selection leaves the current list and recipients
                // untouched.
                if (oFrm.ShowDialog() != DialogResult.OK || oFrm.oDsSelected == null || oFrm.oDsSelected.Tables.Count == 0 || oFrm.oDsSelected.Tables[0].Rows.Count == 0) return;
                DataTable oDt = oFrm.oDsSelected.Tables[0];
                // The list id and description come from the first row; every row is taken to
                // belong to the same list.
                txtDistributionList.Tag = oTools.ConvertToInt(oDt.Rows[0]["DIST_LIST_ID"].ToString());
                txtDistributionList.Text = oDt.Rows[0]["DIST_LIST_DESC"].ToString();
                // Each of the three user types is selected in turn. For example, rows with
                // USER_TYPE 1 go to the CC box through FilltoTextBoxes; a type with no rows leaves
                // its box as it was.
                for (int iType = 0; iType <= 2; iType++)
                {
                    DataRow[] dr = oDt.Select("USER_TYPE='" + iType.ToString() + "'");
                    if (dr.Length != 0) FilltoTextBoxes(dr, iType);
                }
                btnCancelDistributionList.Enabled = true;
                iSavePending = 1;
            }
            catch (Exception ex)
            {
                // Unlike most handlers, this one shows the failure to the user as well as logging
                // it.
                if (ex.Message.Length > 0) MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "btnDistributionList_Click", this.Name, "Transmittal"); }
                catch { }
            }
        }

        private void btnDistriOption_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog returns the chosen DOC_TYPE / NEED_REF_DOC rows. Rows kept stay as they
                // are, dropped saved rows are marked "D" and new rows "A" for the save.
                frmDistributionOption oFrm = new frmDistributionOption(ref oTools, oDsDitnOpn);
                if (oFrm.ShowDialog() != DialogResult.OK) return;
                DataSet oDsSel = oFrm.oDsDistOption;
                // Pressing OK with nothing chosen is handled as removing every option, through
                // btnRemoveDistr_Click.
                if (oDsSel == null || oDsSel.Tables.Count == 0 || oDsSel.Tables[0].Rows.Count == 0)
                {
                    btnRemoveDistr_Click(sender, e);
                    return;
                }
                // The previous rows are copied before bindDistributionOption runs, so the marks
                // below can compare the new rows with the old ones.
                DataTable oDtOld = (oDsDitnOrginal != null && oDsDitnOrginal.Tables.Count > 0 && oDsDitnOrginal.Tables[0].Columns.Contains("UPDATE")) ? oDsDitnOrginal.Tables[0].Copy() : null;
                txtDistri.Text = bindDistributionOption(oDsSel);
                oDsDitnOpn = oDsSel;
                // Example: old rows DOC_TYPE 1 and 2, both saved; the user keeps 1 and adds 3.
                // This loop marks 1 as "O" and 3 as "A", and the next loop finds old 2 missing and
                // imports it as "D". Any old row not marked "A", including a "D" row chosen again,
                // counts as saved and becomes "O". A kept row that was still "A" stays "A".
                foreach (DataRow dr in oDsDitnOrginal.Tables[0].Rows)
                    dr["UPDATE"] = (oDtOld != null && oDtOld.Select("DOC_TYPE = " + oTools.ConvertToInt(dr["DOC_TYPE"].ToString()) + " AND UPDATE <> 'A'").Length > 0) ? "O" : "A";
                if (oDtOld != null)
                {
                    // Only rows not marked "A" can need deleting; an unsaved row that was dropped
                    // simply disappears.
                    foreach (DataRow drOld in oDtOld.Select("UPDATE <> 'A'"))
                    {
                        if (oDsDitnOrginal.Tables[0].Select("DOC_TYPE = " + oTools.ConvertToInt(drOld["DOC_TYPE"].ToString())).Length > 0) continue;
                        drOld["UPDATE"] = "D";
                        oDsDitnOrginal.Tables[0].ImportRow(drOld);
                    }
                }
                // Commits the marks and imported rows in the DataSet; what changed is carried by
                // the UPDATE column.
                oDsDitnOrginal.AcceptChanges();
                iSavePending = 1;
            }
            catch (Exception ex)
            {
                if (ex.Message.Length > 0) MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "btnDistriOption_Click", this.Name, "Transmittal"); }
                catch { }
            }
        }

        private void btnRemoveDistr_Click(object sender, EventArgs e)
        {
            try
            {
                // Options not saved yet are dropped; saved ones are marked "D" so the save removes them.
                if (oDsDitnOrginal != null && oDsDitnOrginal.Tables.Count > 0 && oDsDitnOrginal.Tables[0].Columns.Contains("UPDATE"))
                {
                    // Select() returns an array, so deleting rows inside the loop does not alter
                    // the collection being enumerated.
                    foreach (DataRow dr in oDsDitnOrginal.Tables[0].Select())
                    {
                        // With the AcceptChanges below, Delete removes an unsaved "A" row
                        // outright, while saved rows stay and carry "D".
                        if (dr["UPDATE"].ToString() == "A") dr.Delete();
                        else dr["UPDATE"] = "D";
                    }
                    oDsDitnOrginal.AcceptChanges();
                }
                oDsDitnOpn = null;
                // -1 marks that no option is set.
                txtDistri.Tag = -1;
                txtDistri.Text = string.Empty;
                iSavePending = 1;
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "btnRemoveDistr_Click", this.Name, "Transmittal"); }
                catch { }
            }
        }

        private void cmdCC_Click(object sender, EventArgs e)
        {
            // User type 1 is the CC box.
            SelectRecipients(txtCCUsers, 1, "CC");
        }

        private void cmdDL_Click(object sender, EventArgs e)
        {
            // User type 2 is the distribution box.
            SelectRecipients(txtDisUser, 2, "Distribution List");
        }

        /// <summary>
        /// The user picker of cmdTo_Click for the CC (type 1) and distribution (type 2) boxes: the
        /// box is rewritten as login(name); pairs, external addresses kept after them.
        /// </summary>
        private void SelectRecipients(CustomizedControls.WRichTextBox oTxt, int iUserType, string sListName)
        {
            int iRetVal;
            DataSet dsUsers = new DataSet();
            string sErrMsg = string.Empty;
            string sNames = string.Empty;
            string sExternal = string.Empty;
            Utilities.MailTools objMail = new Utilities.MailTools(ref oTools);
            try
            {
                string sOriginal = oTools.CompileSQL(oTxt.Text.Trim());
                if (sOriginal != string.Empty)
                {
                    // The current text is split into known users, placed in dsUsers, and leftover
                    // entries kept in sExternal; a result of -1 is an error.
                    if (objMail.ValidateLoginAndMailIdInList(sOriginal, ref dsUsers, ref sExternal, iUserType, sListName, false, ref sErrMsg) == -1)
                        throw new Exception(sErrMsg);
                    if (dsUsers != null && dsUsers.Tables.Count > 0 && dsUsers.Tables[0].Rows.Count > 0)
                    {
                        // Each user already in the box gets ROW_STATUS "A", and the changes are
                        // accepted before the dataset goes to the picker.
                        if (!dsUsers.Tables[0].Columns.Contains("ROW_STATUS")) dsUsers.Tables[0].Columns.Add("ROW_STATUS", typeof(string));
                        foreach (DataRow dr in dsUsers.Tables[0].Rows) dr["ROW_STATUS"] = "A";
                        dsUsers.AcceptChanges();
                    }
                }
                CommomSearch srch = new CommomSearch(ref oTools);
                // Without an order, any user can be picked; with one, the picker is limited to the
                // project team of the order in txtON.Tag.
                if (txtON.Text.Trim() == "")
                    iRetVal = srch.Get_SelectUsers(ref dsUsers, ref sErrMsg, false, null);
                else
                {
                    // When the box held no known users, the project-team picker is given an empty
                    // table with LOGIN_NAME, USER_NAME and ROW_STATUS.
                    if (dsUsers.Tables.Count < 1)
                    {
                        DataTable oDt = new DataTable();
                        oDt.Columns.Add("LOGIN_NAME", typeof(string));
                        oDt.Columns.Add("USER_NAME", typeof(string));
                        oDt.Columns.Add("ROW_STATUS", typeof(string));
                        dsUsers.Tables.Add(oDt);
                        dsUsers.AcceptChanges();
                    }
                    // The last argument is true only when the tag converts to a positive id.
                    iRetVal = srch.Get_SelectProjectTeam(txtON.Tag.ToString().Trim(), ref dsUsers, ref sErrMsg, oTools.ConvertToInt(txtON.Tag.ToString()) > 0);
                }
                if (iRetVal != (int)ReturnCode_Tools.Success)
                {
                    if (sErrMsg.Length > 0) MsgBox(sErrMsg);
                    return;
                }
                // Success with no table at all is reported to the user as a failed server
                // connection.
                if (dsUsers == null || dsUsers.Tables.Count < 1)
                {
                    MsgBox(oTools.GetMessage("Unable to connect to server", 1900045, true));
                    return;
                }
                // Nothing picked: the box keeps only its external addresses.
                if (dsUsers.Tables[0].Rows.Count == 0)
                {
                    oTxt.Text = sExternal;
                    ExternalResourcesOf(iUserType, srch.oDsExternalRes);
                    return;
                }
                if (txtON.Text.Trim() != "")
                {
                    ExternalResourcesOf(iUserType, srch.oDsExternalRes);
                    // -1 is an error shown with its message, and -2 ends without one. In both
                    // cases the box keeps its old text.
                    iRetVal = CheckUsersOfAnotherCustomer(ref dsUsers, ref sErrMsg);
                    if (iRetVal == -1)
                    {
                        if (sErrMsg.Length > 0) MessageBox.Show(sErrMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    if (iRetVal == -2) return;
                }
                // Example: two picked users give "u1(User One);u2(User Two);". With no external
                // part, the trailing ';' is cut; otherwise sExternal is appended straight after
                // it.
                foreach (DataRow dr in dsUsers.Tables[0].Rows)
                    sNames += dr["LOGIN_NAME"].ToString().Trim() + "(" + dr["USER_NAME"].ToString().Trim() + ");";
                if (sNames != "")
                {
                    sNames = (sExternal != string.Empty) ? sNames + sExternal : sNames.Substring(0, sNames.Length - 1);
                    iSavePending = 1;
                }
                else sNames = sExternal;
                oTxt.Text = sNames;
                ExternalResourcesOf(iUserType, srch.oDsExternalRes);
            }
            catch (Exception Ex)
            {
                // The failure text is prefixed with the message looked up for M_4360.
                MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_4360"), 1900046, true) + Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                try { oTools.ErrorLog(Ex.ToString(), Ex.Message, "", this.Name, "Transmittal"); }
                catch { }
            }
        }

        private void ExternalResourcesOf(int iUserType, DataSet oDsExternalRes)
        {
            // Type 1 fills the CC boxes; any other type, which is 2 here, fills the distribution
            // boxes.
            if (iUserType == 1) ExternalResourcesCcTextboxes(oDsExternalRes);
            else ExternalResourcesDLTextboxes(oDsExternalRes);
        }

        // Any edit of a header field, by the user or by code, marks the transmittal modified.
        private void txtToUers_TextChanged(object sender, EventArgs e) { iSavePending = 1; }
        private void txtCCUsers_TextChanged(object sender, EventArgs e) { iSavePending = 1; }
        private void txtDisUser_TextChanged(object sender, EventArgs e) { iSavePending = 1; }
        private void txtDescription_TextChanged(object sender, EventArgs e) { iSavePending = 1; }
        private void txtTransRemarks_TextChanged(object sender, EventArgs e) { iSavePending = 1; }
        private void dtpCreatedOn_ValueChanged(object sender, EventArgs e) { iSavePending = 1; }
        /// <summary>
        /// Changing the expected date does not mark the transmittal modified. It only enables the
        /// Apply link while the date is checked, and lnbApply_LinkClicked sets the flag when the
        /// date is applied.
        /// </summary>
        private void dtpExpectedDate_ValueChanged(object sender, EventArgs e) { lnbApply.Enabled = dtpExpectedDate.Checked; }

        private void txtStatus_TextChanged(object sender, EventArgs e)
        {
            // The acknowledge button follows the status (and the Release button).
            cmdRelease_EnabledChanged(sender, e);
            // A not released transmittal shown holds the window (cTrans: IsTransWindClear).
            if (txtStatus.Text == "NOT RELEASED") cmdCreate.Enabled = false;
        }

        private void dtpReleasedOn_ValueChanged(object sender, EventArgs e)
        {
            // A new transmittal shows a blank release date until one is picked.
            if (dtpReleasedOn.Focused)
            {
                // Switching to the local format makes the date visible. Only a change made while
                // the picker has focus counts, so code setting the value does not mark the
                // transmittal modified.
                dtpReleasedOn.CustomFormat = oTools.sLocalDateTimeFormat;
                iSavePending = 1;
            }
        }

        private void dtpReleasedOn_MouseUp(object sender, MouseEventArgs e)
        {
            // Clicking an enabled picker also reveals its date, even without a change, and without
            // marking the transmittal modified.
            if (dtpReleasedOn.Enabled) dtpReleasedOn.CustomFormat = oTools.sLocalDateTimeFormat;
        }

        private void lnbApply_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The expected receipt date is copied to the selected documents, or to all when none is selected.
                if (!dtpExpectedDate.Checked || gcTransDocs.DataSource == null) return;
                int[] iRows = gvTransmittalDocs.GetSelectedRows();
                if (iRows == null || iRows.Length == 0)
                {
                    // With no rows selected, every row index is used; for example, RowCount 3
                    // gives 0, 1 and 2.
                    iRows = new int[gvTransmittalDocs.RowCount];
                    for (int i = 0; i < iRows.Length; i++) iRows[i] = i;
                }
                foreach (int iRow in iRows)
                {
                    DataRow dr = gvTransmittalDocs.GetDataRow(iRow);
                    // Rows without a data row, or a grid lacking the column, are skipped.
                    if (dr != null && dr.Table.Columns.Contains("EXPECTED_RCPT_DATE")) dr["EXPECTED_RCPT_DATE"] = dtpExpectedDate.Value;
                }
                // Refreshes the grid so the new dates are shown.
                gcTransDocs.RefreshDataSource();
                iSavePending = 1;
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "lnbApply_LinkClicked", this.Name, "Transmittal"); }
                catch { }
            }
        }

        private void lnkShowHide_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The link names the next action: "Show" shows the bottom header details, "Hide" hides them.
                bool bShow = lnkShowHide.Text.Equals("Show Header Details");
                lnkShowHide.Text = bShow ? "Hide Header Details" : "Show Header Details";
                ShowHideHeaderDetails();
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "lnkShowHide_LinkClicked", this.Name, "Transmittal"); }
                catch { }
            }
        }
    }
}
