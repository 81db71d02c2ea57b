/*
 * Handles the header fields and toolbar buttons of a form that builds a submittal transmittal:
 * picking an order and a submittal type, filling the To, CC and distribution list boxes, removing
 * attached files, generating a reference number, and the New, Edit and Save toolbar actions. The
 * handlers share form state: the order id kept as text in txtOrderNo.Tag (and in the field
 * iOrderID), the type code in txtSumbittalType.Tag, the numbering template in iNumberingTemplateId
 * and sNumberingTemplateText, the FILE_DETAILS table in oDsSubmittalDet, and the iSavePending flag
 * that text edits and selections set to 1. Picking an order first stores its id and then calls
 * GetSubmittalType, and the user and distribution lookups read that id back from the tag, so an
 * order must be chosen before those lookups return project data. Most handlers catch every
 * exception and either show it or pass it to oTools.ErrorLog, whose own failures are swallowed.
 */
#region NAMESPACES

using System;
using System.Data;
using System.Windows.Forms;
using System.Text;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;

using Nucleus_GateWay;
using Shared;

using WMsg;

#endregion

#region IMPLEMENTATION


namespace Transmittal
{
    /// <summary>
    /// Summary description for frmSubmittalTransmital.
    /// </summary>
    public partial class frmSubmittalTransmital : Form
    {
        /// <summary>
        /// Resolves the names typed in txtDisUser as distribution lists, opens a selection search
        /// seeded with them, and writes the chosen rows back as "LOGIN(USER);" entries. The search
        /// is a general user pick when no order is chosen and the order's project team otherwise.
        /// Text that could not be resolved is kept in sNonResUsers and added back at the end, so
        /// typed names are not lost.
        /// </summary>
        private void cmdDL_Click(object sender, System.EventArgs e)
        {
            int iRet;
            DataSet oDsGetResults = new DataSet();
            string sErr = string.Empty;
            string sDispNames = string.Empty;
            string sNonResUsers = string.Empty;
            string[] sSearchCriteria = new string[1];

            // The mail helper is built on the form's shared oTools instance, the same one the
            // search and error logging use below.
            Utilities.MailTools oMailTools = new Utilities.MailTools(ref oTools);

            try
            {

                string sDLNames = txtDisUser.Text.Trim();

                // The cleaned text replaces the raw input, and validation runs only when both that
                // text and a second CompileSQL pass over it are non-empty.
                sDLNames = oTools.CompileSQL(sDLNames);
                if (sDLNames != string.Empty && oTools.CompileSQL(sDLNames) != string.Empty)
                {
                    // A return of -1 means validation failed; throwing sends sErr to the catch
                    // block, which shows it with the generic prefix message and logs it. Names
                    // that do not resolve come back in sNonResUsers instead of as rows.
                    if (oMailTools.ValidateLoginAndMailIdInList(sDLNames, ref oDsGetResults, ref sNonResUsers, (int)Shared.NucleusEnumerators.UserType.DistributionList, "Distribution List", false, ref sErr) == -1)
                        throw new Exception(sErr);
                    if (oDsGetResults != null && oDsGetResults.Tables.Count > 0 && oDsGetResults.Tables[0].Rows.Count > 0)
                    {
                        // ROW_STATUS is added only when the result lacks it, so the column exists
                        // before every validated row is marked "A"; AcceptChanges then leaves the
                        // rows unchanged, and the marked dataset is passed by reference into the
                        // search call below.
                        if (!oDsGetResults.Tables[0].Columns.Contains("ROW_STATUS"))
                        {
                            oDsGetResults.Tables[0].Columns.Add("ROW_STATUS", typeof(string));
                            oDsGetResults.AcceptChanges();
                        }
                        foreach (DataRow drAdd in oDsGetResults.Tables[0].Rows)
                            drAdd["ROW_STATUS"] = "A";
                        oDsGetResults.AcceptChanges();
                    }
                }
                Search.CommomSearch oSearch = new Search.CommomSearch(ref oTools);

                // With no order number the user picks from the general user search; otherwise the
                // picker lists the project team of the order held in txtOrderNo.Tag.
                if (txtOrderNo.Text.Trim() == "")

                    iRet = oSearch.Get_SelectUsers(ref oDsGetResults, ref sErr, false, null);
                else
                {
                    // The inner test means a new table with LOGIN_NAME, USER_NAME and ROW_STATUS
                    // is created only when the dataset has no table at all; an existing table with
                    // fewer than two columns is passed on as it is.
                    if (oDsGetResults.Tables.Count < 1 || oDsGetResults.Tables[0].Columns.Count < 2)
                        if (oDsGetResults.Tables.Count < 1)
                        {
                            DataTable dt = new DataTable();
                            dt.Columns.Add("LOGIN_NAME", typeof(string));
                            dt.Columns.Add("USER_NAME", typeof(string));
                            dt.Columns.Add("ROW_STATUS", typeof(string));
                            oDsGetResults.Tables.Add(dt);
                            oDsGetResults.AcceptChanges();
                        }
                    // This local iOrderID hides the form field of the same name inside this
                    // method. isStandard is true only when the tag converts to a positive id; for
                    // example a tag of "0" gives iOrderID 0 and isStandard false.
                    int iOrderID = -1;
                    if (txtOrderNo.Text.Length > 0)
                        iOrderID = oTools.ConvertToInt(txtOrderNo.Tag.ToString());
                    bool isStandard = true;
                    if (!(iOrderID > 0)) isStandard = false;
                   iRet= oSearch.Get_SelectProjectTeam(txtOrderNo.Tag.ToString().Trim(), ref oDsGetResults, ref sErr, isStandard);
                }

                // Both search calls return 1 on success; any other value shows sErr and leaves
                // txtDisUser unchanged.
                if (iRet != 1)
                {
                    MsgBox(sErr);
                    return;
                }
                // A null dataset or one with no tables after a successful call is reported as a
                // server connection failure.
                if (oDsGetResults == null || oDsGetResults.Tables.Count < 1)
                {
                    MsgBox(oTools.GetMessage("Unable to connect to server", 1900049, true));
                    return;
                }

                // An empty selection replaces the box with only the unresolved text, or clears it
                // when there is none, and still refreshes the external resource boxes from the
                // search object.
                if (oDsGetResults.Tables[0].Rows.Count == 0)
                {
                    if (sNonResUsers != string.Empty)
                    {
                        txtDisUser.Text = sNonResUsers;
                        ExternalResourcesDLTextboxes(oSearch.oDsExternalRes);
                    }
                    else
                    {
                        txtDisUser.Text = string.Empty;
                        ExternalResourcesDLTextboxes(oSearch.oDsExternalRes);
                    }

                    return;
                }
                // Only an order-based pick is checked for users of another customer. A return of
                // -1 shows sErr when it has text, -2 returns silently, and in both cases the box
                // keeps its old text.
                if (txtOrderNo.Text.Trim() != "")
                {
                   ExternalResourcesDLTextboxes(oSearch.oDsExternalRes);
                    iRet = CheckUsersOfAnotherCustomer(ref oDsGetResults, ref sErr);
                    if (iRet == -1)
                    {
                        if (sErr.Length > 0)
                            MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    if (iRet == -2)
                    {
                        return;
                    }

                }
                // Each selected row adds "LOGIN(USER);", so every entry, including the last, ends
                // in a semicolon at this point.
                foreach (DataRow drUserSel in oDsGetResults.Tables[0].Rows)
                {
                    sDispNames = sDispNames + drUserSel["LOGIN_NAME"].ToString().Trim() + "(" +
                                 drUserSel["USER_NAME"].ToString().Trim() + ");";
                }
                // The trailing semicolon is cut only when no unresolved text follows; otherwise
                // that text is appended right after it. For example rows (u1, Name1) and (u2,
                // Name2) with no unresolved text give "u1(Name1);u2(Name2)", and with unresolved
                // text "x" give "u1(Name1);u2(Name2);x". iSavePending is set only when at least
                // one row was chosen.
                if (sDispNames != "")
                {
                    if (sNonResUsers != string.Empty)
                        sDispNames = sDispNames + sNonResUsers;
                    else
                        sDispNames = sDispNames.Substring(0, sDispNames.Length - 1);
                    iSavePending = 1;
                }
                else if (sNonResUsers != string.Empty)
                    sDispNames = sDispNames + sNonResUsers;

                txtDisUser.Text = sDispNames;
                ExternalResourcesDLTextboxes(oSearch.oDsExternalRes);
            }
            catch (Exception exc)
            {
                // The error text is a looked-up prefix message followed by the exception message;
                // logging is wrapped in its own try so a logging failure cannot raise a second
                // error from this handler.
                MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4360"), 1900050, true) + exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, "", this.Name, "Transmittal");
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Any edit to the To box marks the form as having unsaved changes; the CC and distribution
        /// list handlers below do the same for their boxes.
        /// </summary>
        private void txtToUers_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                iSavePending = 1;
            }
            catch (Exception exc)
            {
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, "txtTo_TextChanged", this.Name, "Transmittal");
                }
                catch
                { }
            }
        }

        private void txtCCUsers_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                iSavePending = 1;
            }
            catch (Exception exc)
            {
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, "txtCC_TextChanged", this.Name, "Transmittal");
                }
                catch
                { }
            }
        }

        private void txtDisUser_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                iSavePending = 1;
            }
            catch (Exception exc)
            {
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, "txtDL_TextChanged", this.Name, "Submittal");
                }
                catch
                { }
            }
        }
        /// <summary>
        /// Removes the checked rows of FILE_DETAILS after a confirmation prompt. Checked rows whose
        /// ROW_STATUS is 'A' are removed only from the local table; the remaining checked rows are
        /// detached on the server in one SubmittalFile_Detach call and the grid is then reloaded.
        /// Nothing can be removed while iStatus is above zero.
        /// </summary>
        private void tsbRemove_Click(object sender, System.EventArgs e)
        {
            DataRow[] dr = null;

            DataSet oDsDelPath = new DataSet();
            string sErr = "";

            DataRow drFile = null;
            Nucleus_GateWay.cSubmittal oSubmittal = new Nucleus_GateWay.cSubmittal(ref oTools);
            NucleusEnumerators.ReturnCode_Nucleus iRet = 0;

            try
            {

                // When iStatus is above zero the handler shows a message and returns, but the
                // finally block below still runs.
                if (iStatus > 0)
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_9268"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // PostEditor writes any pending cell edit into the table, so a checkbox the user
                // just ticked is seen by the CHK=1 filters below.
                gvSubmittal.PostEditor();

                if (oDsSubmittalDet != null && oDsSubmittalDet.Tables.Count > 0 && oDsSubmittalDet.Tables.Contains("FILE_DETAILS"))
                {
                    // AcceptChanges drops rows already marked deleted and sets the rest to
                    // unchanged, so the row count here counts only live rows; with none left there
                    // is nothing to remove.
                    oDsSubmittalDet.Tables["FILE_DETAILS"].AcceptChanges();
                    if (oDsSubmittalDet.Tables["FILE_DETAILS"].Rows.Count == 0) return;
                }

                if (oDsSubmittalDet != null && oDsSubmittalDet.Tables.Count > 0 && oDsSubmittalDet.Tables.Contains("FILE_DETAILS") && oDsSubmittalDet.Tables["FILE_DETAILS"].Rows.Count > 0)
                {
                    // At least one row must be checked; with none the user is told and nothing
                    // changes.
                    dr = oDsSubmittalDet.Tables["FILE_DETAILS"].Select("CHK=1");

                    if (dr.Length == 0)
                    {
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_2588"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }

                    if (MessageBox.Show(WMsg.MsgManager.GetMessage("M_9284"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        return;

                    // Rows marked 'A' are taken out of the collection entirely with Rows.Remove
                    // rather than marked deleted, so they take no part in the server call that
                    // follows.
                    dr = oDsSubmittalDet.Tables["FILE_DETAILS"].Select("CHK=1 AND ROW_STATUS='A' ");
                    for (int iDel = dr.Length - 1; iDel >= 0; iDel--)
                    {
                        oDsSubmittalDet.Tables["FILE_DETAILS"].Rows.Remove(dr[iDel]);
                    }

                    oDsSubmittalDet.Tables["FILE_DETAILS"].AcceptChanges();


                    // After that removal the checked rows that remain are the only ones sent to
                    // the server, each identified by its SUBMITTAL_FILE_ID.
                    dr = oDsSubmittalDet.Tables["FILE_DETAILS"].Select("CHK=1 ");
                    if (dr.Length != 0)
                    {
                        // GetSchema fills oDsDelPath with the input tables for the detach
                        // operation; the code then writes into its INPUT_MAIN and
                        // INPUT_SUBMITTAL_FILES_DETACH tables, and a failure here stops before any
                        // server change.
                        iRet = oSubmittal.GetSchema(NucleusEnumerators.Submittal.Operations.SubmittalFile_Detach, ref oDsDelPath, ref sErr);

                        if (iRet != NucleusEnumerators.ReturnCode_Nucleus.Successful)
                        {
                             MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }

                        // One INPUT_MAIN row carries the submittal id, and each detach row below
                        // uses the same PROCESS_ID of 1 as that row; with three checked files the
                        // input holds one main row and three detach rows.
                        drFile = oDsDelPath.Tables["INPUT_MAIN"].NewRow();
                        drFile["PROCESS_ID"] = 1;
                        drFile["SUBMITTAL_ID"] = iSubmittalID;
                        oDsDelPath.Tables["INPUT_MAIN"].Rows.Add(drFile);


                        for (int i = 0; i < dr.Length; i++)
                        {
                            drFile = oDsDelPath.Tables["INPUT_SUBMITTAL_FILES_DETACH"].NewRow();
                            drFile["PROCESS_ID"] = 1;
                            drFile["SUBMITTAL_FILE_ID"] = dr[i]["SUBMITTAL_FILE_ID"].ToString();
                            oDsDelPath.Tables["INPUT_SUBMITTAL_FILES_DETACH"].Rows.Add(drFile);
                        }



                        // A failed detach shows sErr and returns; the local 'A' rows removed above
                        // stay removed.
                        iRet = oSubmittal.SubmittalOperations(NucleusEnumerators.Submittal.Operations.SubmittalFile_Detach, ref oDsDelPath, ref sErr);

                        if (iRet != NucleusEnumerators.ReturnCode_Nucleus.Successful)
                        {
                            MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }


                        if (iRet == NucleusEnumerators.ReturnCode_Nucleus.Successful)
                        {
                            // RefreshGrid runs before the success message.
                            RefreshGrid();

                            MessageBox.Show(WMsg.MsgManager.GetMessage("M_9269"),
                                    oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4360"), 1900050, true) + exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, "", this.Name, "Transmittal");
                }
                catch
                { }
            }
            finally
            {
                // This block runs on every exit, including the early returns and the catch. It
                // unchecks chkSel when no file rows remain, redraws the grid editor, and updates
                // the file count whenever iStatus is zero or above and FILE_DETAILS exists.
                if (oDsSubmittalDet == null || oDsSubmittalDet.Tables.Count == 0 || oDsSubmittalDet.Tables.Contains("FILE_DETAILS") == false || oDsSubmittalDet.Tables["FILE_DETAILS"].Rows.Count == 0)
                {
                    chkSel.Checked = false;
                }
                gvSubmittal.RefreshEditor(true);
                if (iStatus >= 0 && oDsSubmittalDet != null && oDsSubmittalDet.Tables.Count > 0 && oDsSubmittalDet.Tables.Contains("FILE_DETAILS"))
                {
                    txtNoOfFiles.Text = oDsSubmittalDet.Tables["FILE_DETAILS"].Rows.Count.ToString();
                }
            }
        }

        private void cmdON_Click1(object sender, System.EventArgs e)
        {
            
        }
        /// <summary>
        /// Builds the input for next-number generation: a one-row NEXT_NO_INFO table with ORDER_ID,
        /// TRANS_TYPE_CODE and NUM_TEMPLATE_ID when an order tag is set and a template id is
        /// positive, and an empty DataSet otherwise. Exceptions are caught and logged under the
        /// name MakeNextNumberInfo.
        /// </summary>
        private void MakeNextNumberInfo(ref DataSet oDsNextNumberInfo, string rsErr)
        {
            try
            {
                if (txtOrderNo.Tag != null && iNumberingTemplateId > 0)
                {
                    oDsNextNumberInfo = new DataSet();
                    oDsNextNumberInfo.Tables.Add("NEXT_NO_INFO");
                    oDsNextNumberInfo.Tables[0].Columns.Add("ORDER_ID");
                    oDsNextNumberInfo.Tables[0].Columns.Add("TRANS_TYPE_CODE");
                    oDsNextNumberInfo.Tables[0].Columns.Add("NUM_TEMPLATE_ID");
                    oDsNextNumberInfo.AcceptChanges();
                    DataRow dr;

                    dr = oDsNextNumberInfo.Tables[0].NewRow();
                    // An order tag that is an empty string leaves ORDER_ID as DBNull, while
                    // non-numeric text makes Convert.ToInt32 throw into the catch.
                    if (txtOrderNo.Tag != null && txtOrderNo.Tag.ToString() != string.Empty)
                        dr["ORDER_ID"] = Convert.ToInt32(txtOrderNo.Tag.ToString());

                    // The type code is copied from the tag as it stands, which may be null.
                    dr["TRANS_TYPE_CODE"] = txtSumbittalType.Tag;
                    if (iNumberingTemplateId > 0)
                        dr["NUM_TEMPLATE_ID"] = iNumberingTemplateId;
                    oDsNextNumberInfo.Tables[0].Rows.Add(dr);
                    oDsNextNumberInfo.AcceptChanges();
                }
                else
                {
                    oDsNextNumberInfo = new DataSet();
                }
            }
            catch (Exception exc)
            {
                rsErr = exc.Message;
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, "MakeNextNumberInfo", this.Name, "Transmittal");
                }
                catch
                { }
            }
        }
        /// <summary>
        /// Resets every value that depends on the submittal type: type and number text and tags end
        /// up empty or null, the numbering template is cleared, number generation and the clear
        /// button are disabled, the type picker is enabled again and the custom field grid is
        /// unbound.
        /// </summary>
        private void ClearTransType()
        {
            txtSumbittalType.Text = string.Empty;
            txtSumbittalType.Tag = string.Empty;
            txtSumbittalType.AccessibleName = string.Empty;
            txtSubmittalNo.Text = string.Empty;
            txtSubmittalNo.Tag = null;
            txtSumbittalType.Text = string.Empty;
            txtSumbittalType.Tag = null;
            txtSubmittalNo.Text = string.Empty;
            txtSubmittalNo.Tag = null;
            sNumberingTemplateText = string.Empty;
            iNumberingTemplateId = 0;
            btnGenerateSubmittalNo.Enabled = false;
            cmdSubmittalType.Enabled =true;
            btnClearSubType.Enabled = false;
            grdCustom.DataSource = null;
        }
        /// <summary>
        /// Clears the To, CC and distribution list boxes and, when a submittal type and a positive
        /// order id are both set, reloads the stored distribution for that order and type. Users
        /// come from direct entries and from the members of distribution groups that are also in
        /// the order's resource group; the rows are then split by USER_TYPE into the three boxes.
        /// </summary>
        private void FillUsersList()
        {
            String sTransCode = string.Empty;
            string[] sSearchCriteria = new string[2];
            string sErr = string.Empty;
            int iOrderId = -1;
            int iDataReturned = -1;
            DataSet oDsResults = new DataSet();
            DataRow[] drUserList = null;

            try
            {
                txtToUers.Text = string.Empty;
                txtCCUsers.Text = string.Empty;
                txtDisUser.Text = string.Empty;

                // The three boxes are cleared before this check, so with no type tag they are left
                // empty.
                if (txtSumbittalType.Tag == null) return;

                // The cached distribution and circulation datasets are cleared only when their
                // first table has rows.
                if (oDsDistributionTO_CC != null && oDsDistributionTO_CC.Tables.Count > 0 && oDsDistributionTO_CC.Tables[0].Rows.Count > 0)
                    oDsDistributionTO_CC.Clear();
                if (oDsGrp_Circulation_Dtls != null && oDsGrp_Circulation_Dtls.Tables.Count > 0 && oDsGrp_Circulation_Dtls.Tables[0].Rows.Count > 0)
                    oDsGrp_Circulation_Dtls.Clear();

                sTransCode = txtSumbittalType.Tag.ToString();

                // int.Parse throws on a non-numeric order tag, and the catch shows that message to
                // the user.
                if (txtOrderNo.Text.Length > 0)
                    iOrderId = int.Parse(txtOrderNo.Tag.ToString());

                if (sTransCode.Trim().Length <= 0 || !(iOrderId > 0)) return;

                if (sTransCode.Length > 0 && iOrderId > 0)
                {
                    // The criteria string is "*," followed by the query. The order id is an int
                    // and the type code passes through CompileSQL before it goes into the N'...'
                    // literal; the union's second half returns a login only when it is a member of
                    // the group, exists in USER_MSTR and is assigned to that group on the same
                    // order.
                    sSearchCriteria[0] = "*" + "," + string.Format(@"SELECT  ORDER_TRANS_DISTRIBUTION.USER_ID ,USER_TYPE FROM ORDER_TRANS_DISTRIBUTION
                             WHERE ORDER_ID={0} AND TRANS_TYPE_CODE=N'{1}'
                            UNION
                            SELECT  MST.LOGIN_NAME AS USER_ID ,USER_TYPE
                            FROM DISTRIBUTION_LIST_ORDER_GROUP OTD 
                            INNER JOIN ORDER_RES_GROUP ON OTD.GROUP_CODE=ORDER_RES_GROUP.USER_GROUP_ID AND OTD.ORDER_ID=ORDER_RES_GROUP.ORDER_ID
                            INNER JOIN USERS_IN_GROUP MST ON MST.GROUP_CODE=OTD.GROUP_CODE
                            INNER JOIN USER_MSTR ON USER_MSTR.LOGIN_NAME=MST.LOGIN_NAME AND ORDER_RES_GROUP.LOGIN_NAME=MST.LOGIN_NAME
                            LEFT JOIN DISTRIBUTION_LIST_MSTR D ON D.DIST_LIST_ID=OTD.DIST_LIST_ID
                            WHERE OTD.ORDER_ID={0} AND TRANS_TYPE_CODE=N'{1}'", iOrderId, oTools.CompileSQL(sTransCode));
                }

                // A return of -1 means the query failed; sErr is not shown, and the boxes simply
                // stay empty.
                iDataReturned = oTools.GetData(oTools.Native, sSearchCriteria, ref oDsResults, ref sErr);


                if (iDataReturned != -1 && oDsResults != null && oDsResults.Tables.Count > 0 && oDsResults.Tables[0].Rows.Count > 0)
                {
                    // USER_TYPE is compared as text against the enum's integer value, so a To type
                    // of, say, 1 gives the filter USER_TYPE='1'.
                    drUserList = oDsResults.Tables[0].Select("USER_TYPE" + "='" + (int)Shared.NucleusEnumerators.UserType.To + "'");
                    if (drUserList.Length != 0)
                    {
                        FilltoTextBoxes(drUserList, (int)Shared.NucleusEnumerators.UserType.To);
                    }

                    drUserList = oDsResults.Tables[0].Select("USER_TYPE" + "='" + (int)Shared.NucleusEnumerators.UserType.CC + "'");
                    if (drUserList.Length != 0)
                    {
                        FilltoTextBoxes(drUserList, (int)Shared.NucleusEnumerators.UserType.CC);
                    }

                    drUserList = oDsResults.Tables[0].Select("USER_TYPE" + "='" + (int)Shared.NucleusEnumerators.UserType.DistributionList + "'");
                    if (drUserList.Length != 0)
                    {
                        FilltoTextBoxes(drUserList, (int)Shared.NucleusEnumerators.UserType.DistributionList);
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Maps each USER_ID in the given rows to a DISPLAY_NAME from the active users list and
        /// writes the names into the box chosen by iFieldType. Logins with no active match are
        /// skipped. Each name is followed by "; ", so two matches give "Name1; Name2; " with a
        /// trailing separator. A field type other than To, CC or DistributionList builds the text
        /// and writes it nowhere.
        /// </summary>
        private void FilltoTextBoxes(DataRow[] oDrUserList, int iFieldType)
        {

            Utilities.DocumentTools objTools = null;
            System.Text.StringBuilder sbLoginNames = new System.Text.StringBuilder();
            String sDisplayName = string.Empty;
            String sLoginName = string.Empty;
            DataSet oDsActiveUsersList = new DataSet();
            DataRow[] drFilterActiveUsersList = null;

            try
            {
                objTools = new Utilities.DocumentTools(ref oTools);
                // The active users list is loaded again on every call, so FillUsersList loads it
                // once for each user type that has rows.
                objTools.LoadActiveUser(ref oDsActiveUsersList);

                foreach (DataRow dr in oDrUserList)
                {
                    sLoginName = dr["USER_ID"].ToString();
                    drFilterActiveUsersList = oDsActiveUsersList.Tables[0].Select("LOGIN_NAME='" + sLoginName + "'");
                    if (drFilterActiveUsersList.Length != 0)
                    {
                        sDisplayName = drFilterActiveUsersList[0]["DISPLAY_NAME"].ToString();
                        sbLoginNames.Append(sDisplayName + "; ");
                    }
                }

                if (iFieldType == (int)Shared.NucleusEnumerators.UserType.To)
                {
                    txtToUers.Text = sbLoginNames.ToString();
                }
                else if (iFieldType ==(int)Shared.NucleusEnumerators.UserType.CC)
                {
                    txtCCUsers.Text = sbLoginNames.ToString();
                }
                else if (iFieldType == (int)Shared.NucleusEnumerators.UserType.DistributionList)
                {
                    txtDisUser.Text = sbLoginNames.ToString();
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Clears the chosen order together with the submittal type, number and numbering template
        /// that depend on it, and disables the type picker, since a type is picked only after an
        /// order. FillUsersList is called only when all three recipient boxes are already empty, so
        /// typed recipients are kept.
        /// </summary>
        private void btnOrderRemove_Click(object sender, System.EventArgs e)
        {

            try
            {
                txtOrderNo.Tag = null;
                txtOrderNo.Text = string.Empty;
                cmdOrderNo.Enabled = true;
                btnOrderRemove.Enabled = false;
                txtSumbittalType.Text = string.Empty;
                txtSumbittalType.Tag = null;
                txtSubmittalNo.Text = string.Empty;
                txtSubmittalNo.Tag = null;
                sNumberingTemplateText = string.Empty;
                iNumberingTemplateId = 0;
                btnGenerateSubmittalNo.Enabled = false;
                cmdSubmittalType.Enabled = false;
                btnClearSubType.Enabled = false;
                
                if (txtToUers.Text.Trim().Length == 0 && txtCCUsers.Text.Trim().Length == 0 && txtDisUser.Text.Trim().Length == 0)
                {
                    FillUsersList();
                }
                // Unbinding grdCustom drops custom field values tied to the removed order and
                // type.
                grdCustom.DataSource = null;
            }
            catch (Exception exc)
            {
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, "btnremove_Click", this.Name, "Transmittal");
                }
                catch
                { }
            }
        }
        /// <summary>
        /// Clears the submittal type through ClearTransType, which also re-enables the type picker,
        /// so a new type can be chosen for the same order.
        /// </summary>
        private void btnClearSubType_Click(object sender, System.EventArgs e)
        {

            try
            {
                ClearTransType();
            }
            catch (Exception exc)
            {
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, "btnClearTransType_Click", this.Name, "Transmittal");
                }
                catch
                { }
            }
        }
        private void cmdSubmittalType_Click(object sender, System.EventArgs e)
        {

            try
            {
                GetSubmittalType(false);
            }
            catch (Exception exc)
            {
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, "cmdTT_Click", this.Name, "Transmittal");
                }
                catch
                { }
            }
        }
        /// <summary>
        /// Lets the user pick an order, which is refused once a submittal number exists. Get_Order
        /// returns 1 on success and the first row of its result is used. Choosing a different order
        /// from the one already set clears the type, number, distribution list and LCS values that
        /// depend on it; then the id is stored in both the tag and the iOrderID field, and
        /// auto-fill is set up again.
        /// </summary>
        private void cmdOrderNo_Click(object sender, System.EventArgs e)
        {
            DataSet oDs = null;
            string sErr = "";
            int iRet;
            Search.CommomSearch cms = null;
            int iOrderId = 0;
            
            try
            {
                // A submittal number tag that is an empty string counts as no number, which is the
                // value the branch below leaves after a change of order.
                if (txtSubmittalNo.Tag != null && txtSubmittalNo.Tag.ToString().Trim().Length > 0)
                {
                    MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7735"), 1900007, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                cms = new Search.CommomSearch(ref oTools);
                iRet = cms.Get_Order(ref oDs, true, ref sErr,"", false);

                if (iRet == 1 && oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                {
                    txtOrderNo.Text = oDs.Tables[0].Rows[0]["ORDER_NO"].ToString();
                    btnOrderRemove.Enabled = true;
                    // The dependent fields are cleared only when a previous order exists and its
                    // id differs, so the first pick or picking the same order again keeps them.
                    if (txtOrderNo.Tag != null && txtOrderNo.Tag.ToString().Trim() != oDs.Tables[0].Rows[0]["ORDER_ID"].ToString().Trim())
                    {
                        sNumberingTemplateText = string.Empty;
                        iNumberingTemplateId = 0;
                        ClearTransType();
                        txtDisUser.Text = string.Empty;
                        txtSubmittalNo.Text = string.Empty;
                        txtSubmittalNo.Tag = string.Empty;
                        txtLCS.Text = string.Empty;
                        txtLCS.Tag = string.Empty;
                    }
                    // The tag is replaced only after the comparison above, because the comparison
                    // reads the previous order id from it.
                    txtOrderNo.Tag = oDs.Tables[0].Rows[0]["ORDER_ID"].ToString().Trim();
                    iOrderId = Convert.ToInt32(oDs.Tables[0].Rows[0]["ORDER_ID"].ToString().Trim());
                    iOrderID=iOrderId;
                    cmdOrderNo.Enabled = false;
                    btnOrderRemove.Enabled = true;
                    InitializeAutoFill();
                }
                // GetSubmittalType(true) is called even when the order search returned no row, so
                // it runs after every search that does not throw.
                GetSubmittalType(true);
            }
            catch (Exception exc)
            {
                MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4357"), 1900009, true) + exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try
                {
                    oTools.ErrorLog(exc.ToString(), exc.Message, "", this.Name, "Transmittal");
                }
                catch
                { }
            }
            finally
            {
                // The search result is disposed on every exit; the order id stays only as text in
                // the tag and in iOrderID.
                if (oDs != null)
                    oDs.Dispose();

                cms = null;
            }
        }

        /// <summary>
        /// Generates the submittal reference number when a numbering template is set. The two
        /// checks run after that call and throw messages that the catch shows, M_17435 when both
        /// the order number and the type are empty and M_17436 when no template is set.
        /// </summary>
        private void btnGenerateSubmittalNo_Click(object sender, EventArgs e)
        {
            try
            {
                if (iNumberingTemplateId > 0)
                    GenerateSubmittalRefNo(iNumberingTemplateId);

                if (txtOrderNo.Text.Trim().Length <= 0 && !(txtSumbittalType.Text.Trim().Length > 0))
                {
                    throw new Exception(WMsg.MsgManager.GetMessage("M_17435"));
                }
                if (!(iNumberingTemplateId > 0))
                {
                    throw new Exception(WMsg.MsgManager.GetMessage("M_17436"));

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName,
                                 MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
              
        /// <summary>
        /// New requires Create access on the submittal transmittal object. When access is denied
        /// any message is shown and the screen is reset through tbsClear_Click; otherwise the
        /// screen is cleared and EnableDisable(0) sets up the new-entry mode.
        /// </summary>
        private void tsbNew_Click(object sender, System.EventArgs e)
        {
            string sErrmsg = string.Empty;

            WSecurity.CSecurity objSecurity = new WSecurity.CSecurity(ref oTools);
            WSecurity.Tools objTools = new WSecurity.Tools(ref oTools);

            bool bAccess = objSecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.Manage_Submittal_Transmittal, -1, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.Create, ref sErrmsg);
               if (!bAccess)
            {
                if (sErrmsg.Length > 0)  MessageBox.Show(sErrmsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                tbsClear_Click(sender, e);
                return;
            }
            ClearScreen();
            EnableDisable(0);
        }

        /// <summary>
        /// Edit first runs CheckEditSubmittedSecurity and commits the pending grid edit, then
        /// requires Edit access; EnableDisable(2) switches to edit mode only when that access is
        /// granted.
        /// </summary>
        private void tsbEdit_Click(object sender, System.EventArgs e)
        {
            try
            {
                CheckEditSubmittedSecurity();
                gvSubmittal.PostEditor();
                //To check the security to edit a Submittal
                string sErrmsg = string.Empty;

                WSecurity.CSecurity objSecurity = new WSecurity.CSecurity(ref oTools);
                WSecurity.Tools objTools = new WSecurity.Tools(ref oTools);

                bool bAccess = objSecurity.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.Manage_Submittal_Transmittal, -1, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.Edit, ref sErrmsg);
                if (!bAccess)
                {
                    if (sErrmsg.Length > 0)  MessageBox.Show(sErrmsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
                }

                EnableDisable(2);

            }

            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// A positive iSubmittalID means the submittal already exists and is updated; zero or less
        /// creates a new one. Errors from either path are shown to the user.
        /// </summary>
        private void tsbSave_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (iSubmittalID > 0)
                {
                    UpdateSubmittal();
                }
                else
                {
                    CreateSubmittal();
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
}
#endregion
