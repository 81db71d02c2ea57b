/*
 * These members of the transmittal form fill the three recipient boxes (distribution list, To and
 * CC), find the distribution list id for an order, set up autocomplete for those boxes, and drive
 * the wrench lookup editor in the custom-properties grid. The three ExternalResources methods
 * share one flow. They take rows from a DataSet of external resources, keep only addresses the box
 * does not already contain, re-validate whatever the box already holds through
 * MailTools.ValidateLoginAndMailIdInList, then append the new addresses. InitializeAutoFill joins
 * external e-mail contacts to the active-user table, so all three boxes offer both in their
 * suggestions. Every method logs failures through oTools.ErrorLog and shows a warning box instead
 * of rethrowing.
 */
using System;
using System.Data;
using System.Security;
using System.Text;
using System.Reflection;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using Shared;
using SpreadsheetGear;
using CustomizedControls;

using NG = Nucleus_GateWay;
namespace Transmittal
{
    public partial class frmSubmittalTransmital : Form
    {
        #region "User Defined Functions"
        private void ExternalResourcesDLTextboxes(DataSet oDsExtRes)
        {
            Utilities.DocumentTools oDocTools = null;
            StringBuilder strUserName = new StringBuilder();
            string strLoginName = string.Empty;

            DataSet oDsValidateUser = new DataSet();
            // oDsValidateUser and strUserLoginName are filled by the validation call. If the box
            // was empty, that call is skipped and both stay empty, which makes the rebuild below
            // yield an empty box.
            Utilities.MailTools oMailTools = new Utilities.MailTools(ref oTools);
            string strUserLoginName = string.Empty;
            string strErrMsg = string.Empty;

            try
            {
                oDocTools = new Utilities.DocumentTools(ref oTools);

                if (oDsExtRes != null && oDsExtRes.Tables.Count > 0 && oDsExtRes.Tables[0].Rows.Count > 0)
                {
                    DataRow[] drExtRes = null;
                    if (oDsExtRes.Tables[0].Columns.Contains("USER_TYPE"))
                    {
                        // Type 2 matches the list type passed to ValidateLoginAndMailIdInList
                        // below for the distribution list box.
                        drExtRes = oDsExtRes.Tables[0].Select("USER_TYPE=2");

                        if (drExtRes != null && drExtRes.Length > 0)
                        {
                            strLoginName = string.Empty;
                            for (int i = 0; i < drExtRes.Length; i++)
                            {
                                strLoginName = drExtRes[i]["EMAIL_ADDRESS"].ToString();

                                // The test is a plain substring match on the box text, not on
                                // strUserName. So an address that appears twice in oDsExtRes is
                                // appended twice, and an address that sits inside a longer entry
                                // already in the box is skipped.
                                if (!txtDisUser.Text.ToString().Contains(strLoginName)) strUserName.Append(strLoginName + "; ");
                            }
                        }
                    }
                    else
                    {
                        // Without a USER_TYPE column there is no way to split rows by box, so
                        // every row's EMAIL_ADDRESS is offered to this box.
                        strLoginName = string.Empty;
                        for (int i = 0; i < oDsExtRes.Tables[0].Rows.Count; i++)
                        {
                            strLoginName = oDsExtRes.Tables[0].Rows[i]["EMAIL_ADDRESS"].ToString();
                            if (!txtDisUser.Text.ToString().Contains(strLoginName)) strUserName.Append(strLoginName + "; ");
                        }
                    }

                    // Only when at least one new address was collected is the box rewritten.
                    // Otherwise its text stays as typed, without validation.
                    if (strUserName != null && strUserName.Length > 0)
                    {
                        // Existing text is validated only when the box is non-empty and CompileSQL
                        // of its text is non-empty. A return of -1 turns strErrMsg into an
                        // exception, so the catch block shows it and the box is not changed.
                        if (txtDisUser.Text != string.Empty && oTools.CompileSQL(txtDisUser.Text.ToString()) != string.Empty)
                        {
                            if (oMailTools == null)
                                oMailTools = new Utilities.MailTools(ref oTools);

                            if (oMailTools.ValidateLoginAndMailIdInList(txtDisUser.Text.ToString(), ref oDsValidateUser, ref strUserLoginName, 2, "Distribution List", false, ref strErrMsg) == -1)
                                throw new Exception(strErrMsg);
                        }

                        // A non-empty strUserLoginName replaces the box text. Otherwise the box is
                        // cleared and rebuilt from the validation rows as "LOGIN_NAME(USER_NAME);"
                        // entries, one after another with no space between them.
                        if (strUserLoginName != string.Empty)
                            txtDisUser.Text = strUserLoginName.ToString();
                        else
                        {
                            txtDisUser.Text = "";
                            if (oDsValidateUser != null && oDsValidateUser.Tables.Count > 0 && oDsValidateUser.Tables[0].Rows.Count > 0)
                            {
                                for (int i = 0; i < oDsValidateUser.Tables[0].Rows.Count; i++)
                                {
                                    txtDisUser.Text = txtDisUser.Text + oDsValidateUser.Tables[0].Rows[i]["LOGIN_NAME"].ToString() + "(" + oDsValidateUser.Tables[0].Rows[i]["USER_NAME"].ToString() + ");";
                                }
                            }
                        }

                        if (txtDisUser.Text.ToString().Length > 0)
                            txtDisUser.Text = txtDisUser.Text + " " + strUserName.ToString();
                        else
                            txtDisUser.Text = strUserName.ToString();
                    }
                }
            }
            catch (Exception excp)
            {
                // Logging is wrapped in its own try with an empty catch, so a failure while
                // logging cannot stop the warning box from appearing.
                try
                {
                    oTools.ErrorLog(excp.ToString(), excp.Message, MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch { }
                // A blank exception message means no box is shown; the error is only logged.
                if (excp.Message.ToString().Trim().Length > 0) MessageBox.Show(excp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Same flow as the distribution-list method, applied to txtToUers. It takes rows with
        /// USER_TYPE 0 and validates with list type 0 under the label "To". Duplicate and substring
        /// rules are the same: the check reads the box text, so repeated rows are appended again.
        /// </summary>
        private void ExternalResourcesToTextboxes(DataSet oDsExtRes)
        {
            Utilities.DocumentTools oDocTools = null;
            StringBuilder strUserName = new StringBuilder();
            string strLoginName = string.Empty;

            DataSet oDsValidateUser = new DataSet();
            Utilities.MailTools oMailTools = new Utilities.MailTools(ref oTools);
            string strUserLoginName = string.Empty;
            string strErrMsg = string.Empty;

            try
            {
                oDocTools = new Utilities.DocumentTools(ref oTools);

                if (oDsExtRes != null && oDsExtRes.Tables.Count > 0 && oDsExtRes.Tables[0].Rows.Count > 0)
                {
                    DataRow[] drExtRes = null;
                    if (oDsExtRes.Tables[0].Columns.Contains("USER_TYPE"))
                    {
                        // Type 0 pairs with the 0 passed to ValidateLoginAndMailIdInList below.
                        drExtRes = oDsExtRes.Tables[0].Select("USER_TYPE=0");

                        if (drExtRes != null && drExtRes.Length > 0)
                        {
                            strLoginName = string.Empty;
                            for (int i = 0; i < drExtRes.Length; i++)
                            {
                                strLoginName = drExtRes[i]["EMAIL_ADDRESS"].ToString();

                                if (!txtToUers.Text.ToString().Contains(strLoginName)) strUserName.Append(strLoginName + "; ");
                            }
                        }
                    }
                    else
                    {
                        strLoginName = string.Empty;
                        for (int i = 0; i < oDsExtRes.Tables[0].Rows.Count; i++)
                        {
                            strLoginName = oDsExtRes.Tables[0].Rows[i]["EMAIL_ADDRESS"].ToString();
                            if (!txtToUers.Text.ToString().Contains(strLoginName)) strUserName.Append(strLoginName + "; ");
                        }
                    }

                    if (strUserName != null && strUserName.Length > 0)
                    {
                        if (txtToUers.Text != string.Empty && oTools.CompileSQL(txtToUers.Text.ToString()) != string.Empty)
                        {
                            if (oMailTools == null)
                                oMailTools = new Utilities.MailTools(ref oTools);

                            // A return of -1 aborts before the box is touched; strErrMsg becomes
                            // the warning text.
                            if (oMailTools.ValidateLoginAndMailIdInList(txtToUers.Text.ToString(), ref oDsValidateUser, ref strUserLoginName, 0, "To", false, ref strErrMsg) == -1)
                                throw new Exception(strErrMsg);
                        }

                        if (strUserLoginName != string.Empty)
                            txtToUers.Text = strUserLoginName.ToString();
                        else
                        {
                            // The box is rebuilt from validation rows only when strUserLoginName
                            // came back empty. An empty box skips validation and ends up holding
                            // just the new addresses.
                            txtToUers.Text = "";
                            if (oDsValidateUser != null && oDsValidateUser.Tables.Count > 0 && oDsValidateUser.Tables[0].Rows.Count > 0)
                            {
                                for (int i = 0; i < oDsValidateUser.Tables[0].Rows.Count; i++)
                                {
                                    txtToUers.Text = txtToUers.Text + oDsValidateUser.Tables[0].Rows[i]["LOGIN_NAME"].ToString() + "(" + oDsValidateUser.Tables[0].Rows[i]["USER_NAME"].ToString() + ");";
                                }
                            }
                        }

                        if (txtToUers.Text.ToString().Length > 0)
                            txtToUers.Text = txtToUers.Text + " " + strUserName.ToString();
                        else
                            txtToUers.Text = strUserName.ToString();
                    }
                }
            }
            catch (Exception excp)
            {
                try
                {
                    oTools.ErrorLog(excp.ToString(), excp.Message, MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch { }
                if (excp.Message.ToString().Trim().Length > 0) MessageBox.Show(excp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Same flow as the other two recipient methods, applied to txtCCUsers. It takes rows with
        /// USER_TYPE 1 and validates with list type 1 under the label "CC".
        /// </summary>
        private void ExternalResourcesCcTextboxes(DataSet oDsExtRes)
        {
            Utilities.DocumentTools oDocTools = null;
            StringBuilder strUserName = new StringBuilder();
            string strLoginName = string.Empty;

            DataSet oDsValidateUser = new DataSet();
            Utilities.MailTools oMailTools = new Utilities.MailTools(ref oTools);
            string strUserLoginName = string.Empty;
            string strErrMsg = string.Empty;

            try
            {
                oDocTools = new Utilities.DocumentTools(ref oTools);

                if (oDsExtRes != null && oDsExtRes.Tables.Count > 0 && oDsExtRes.Tables[0].Rows.Count > 0)
                {
                    DataRow[] drExtRes = null;
                    if (oDsExtRes.Tables[0].Columns.Contains("USER_TYPE"))
                    {
                        // Type 1 pairs with the 1 passed to ValidateLoginAndMailIdInList below.
                        drExtRes = oDsExtRes.Tables[0].Select("USER_TYPE=1");

                        if (drExtRes != null && drExtRes.Length > 0)
                        {
                            strLoginName = string.Empty;
                            for (int i = 0; i < drExtRes.Length; i++)
                            {
                                strLoginName = drExtRes[i]["EMAIL_ADDRESS"].ToString();

                                if (!txtCCUsers.Text.ToString().Contains(strLoginName)) strUserName.Append(strLoginName + "; ");
                            }
                        }
                    }
                    else
                    {
                        strLoginName = string.Empty;
                        for (int i = 0; i < oDsExtRes.Tables[0].Rows.Count; i++)
                        {
                            strLoginName = oDsExtRes.Tables[0].Rows[i]["EMAIL_ADDRESS"].ToString();
                            if (!txtCCUsers.Text.ToString().Contains(strLoginName)) strUserName.Append(strLoginName + "; ");
                        }
                    }
                    if (strUserName != null && strUserName.Length > 0)
                    {
                        if (txtCCUsers.Text != string.Empty && oTools.CompileSQL(txtCCUsers.Text.ToString()) != string.Empty)
                        {
                            if (oMailTools == null)
                                oMailTools = new Utilities.MailTools(ref oTools);

                            // A return of -1 aborts before the box is touched; strErrMsg becomes
                            // the warning text.
                            if (oMailTools.ValidateLoginAndMailIdInList(txtCCUsers.Text.ToString(), ref oDsValidateUser, ref strUserLoginName, 1, "CC", false, ref strErrMsg) == -1)
                                throw new Exception(strErrMsg);
                        }

                        if (strUserLoginName != string.Empty)
                            txtCCUsers.Text = strUserLoginName.ToString();
                        else
                        {
                            txtCCUsers.Text = "";
                            if (oDsValidateUser != null && oDsValidateUser.Tables.Count > 0 && oDsValidateUser.Tables[0].Rows.Count > 0)
                            {
                                for (int i = 0; i < oDsValidateUser.Tables[0].Rows.Count; i++)
                                {
                                    txtCCUsers.Text = txtCCUsers.Text + oDsValidateUser.Tables[0].Rows[i]["LOGIN_NAME"].ToString() + "(" + oDsValidateUser.Tables[0].Rows[i]["USER_NAME"].ToString() + ");";
                                }
                            }
                        }

                        if (txtCCUsers.Text.ToString().Length > 0)
                            txtCCUsers.Text = txtCCUsers.Text + " " + strUserName.ToString();
                        else
                            txtCCUsers.Text = strUserName.ToString();
                    }
                }
            }
            catch (Exception excp)
            {
                try
                {
                    oTools.ErrorLog(excp.ToString(), excp.Message, MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch { }
                if (excp.Message.ToString().Trim().Length > 0) MessageBox.Show(excp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Finds the distribution list id for an order and transmittal type and returns it through
        /// iDistId. ORDER_TRANS_DISTRIBUTION is tried first. DISTRIBUTION_LIST_ORDER_GROUP is tried
        /// only if that gave no positive id. Only the first row of each result is read, so with
        /// several distinct ids one of them wins. When neither query returns rows, iDistId keeps
        /// the value the caller passed in.
        /// </summary>
        private void GetDistList(int iOrderId, string sType, ref int iDistId)
        {
            int iRet = -1;
            DataSet oDs = new DataSet();
            string strErrMsg = string.Empty;
            string[] arrRet = new string[1];
            try
            {
                // The order id goes in as integer text. The type goes through CompileSQL and
                // inside an N'' literal, so the filter compares against a Unicode string.
                arrRet[0] = "*, SELECT DISTINCT DIST_LIST_ID FROM ORDER_TRANS_DISTRIBUTION WHERE ORDER_ID =" + iOrderId.ToString() + " AND TRANS_TYPE_CODE= N'" + oTools.CompileSQL(sType) + "'";
                // A result of zero or less is a failure: strErrMsg is thrown and the fallback
                // query never runs. A positive result with no rows leaves iDistId unchanged.
                iRet = oTools.GetData(oTools.Native, arrRet, ref oDs, ref strErrMsg);
                if (iRet > 0)
                {
                    if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                    {
                        iDistId = oTools.ConvertToInt(oDs.Tables[0].Rows[0]["DIST_LIST_ID"].ToString());
                    }
                }
                else
                    throw new Exception(strErrMsg);

                // The fallback runs when the first lookup left iDistId at zero or below. That
                // covers no rows and a converted value that is not positive. A positive id passed
                // in by the caller with no first-query row also skips it.
                if (!(iDistId > 0))
                {
                    arrRet[0] = "*, SELECT DISTINCT DIST_LIST_ID FROM DISTRIBUTION_LIST_ORDER_GROUP WHERE ORDER_ID =" + iOrderId.ToString() + " AND TRANS_TYPE_CODE= N'" + oTools.CompileSQL(sType) + "'";
                    // oDs and arrRet are reused for the second query, and the same rules apply:
                    // failure throws, success reads only the first row.
                    iRet = oTools.GetData(oTools.Native, arrRet, ref oDs, ref strErrMsg);
                    if (iRet > 0)
                    {
                        if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                        {
                            iDistId = oTools.ConvertToInt(oDs.Tables[0].Rows[0]["DIST_LIST_ID"].ToString());
                        }
                    }
                    else
                        throw new Exception(strErrMsg);
                }
            }
            catch (Exception e)
            {
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch { }
                if (e.Message.ToString().Trim().Length > 0) MessageBox.Show(e.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {

            }
        }

        /// <summary>
        /// Builds the suggestion sources for the three recipient boxes. Active users and group
        /// users are loaded through DocumentTools. External e-mail ids for the current login are
        /// fetched, limited to the current order when one is set, reshaped into the user table's
        /// column names, and merged in. Each box then gets the same bindings, hooked keys and
        /// separator.
        /// </summary>
        private void InitializeAutoFill()
        {
            DataSet oDsEmailUsers = null;
            DataSet oDsGroupUsers = null;
            Utilities.DocumentTools oDocTools = null;

            DataRow oDr = null;
            string strErrMsg = string.Empty;
            DataSet oDsExtUsers = null;

            try
            {
                oDocTools = new Utilities.DocumentTools(ref oTools);
                oDocTools.LoadActiveUsers(ref oDsEmailUsers);
                oDocTools.LoadActiveGroupUser(ref oDsGroupUsers);

                int iOrderID = -1;
                string sWhereCond = string.Empty;
                // The order filter is built only when txtOrderNo has text and a non-empty Tag.
                // ISNULL keeps rows for that order and rows with no order. Example: Tag "15" gives
                // "ISNULL(ORDER_ID, 15) = 15". With no order, sWhereCond stays empty.
                if (txtOrderNo.Text != null && txtOrderNo.Text != string.Empty && txtOrderNo.Tag != null && txtOrderNo.Tag.ToString() != "")
                {
                    iOrderID = oTools.ConvertToInt(txtOrderNo.Tag.ToString());
                    sWhereCond = "ISNULL(ORDER_ID, " + iOrderID.ToString() + ") = " + iOrderID.ToString();
                }

                NG.cUtilities oUtilities = new NG.cUtilities(ref oTools);
                NucleusEnumerators.ReturnCode_Nucleus iActionRet = NucleusEnumerators.ReturnCode_Nucleus.ERROR;
                // Only the ERROR return code stops the method, so any other code continues with
                // whatever oDsExtUsers holds.
                iActionRet = oUtilities.GetExternalEMailIds(oTools.LoginName, 39, ref oDsExtUsers, ref strErrMsg, null, sWhereCond);
                if (iActionRet == NucleusEnumerators.ReturnCode_Nucleus.ERROR)
                    throw new Exception(strErrMsg);

                if (oDsExtUsers != null && oDsExtUsers.Tables.Count > 0 && oDsExtUsers.Tables[0].Rows.Count > 0)
                {
                    // Any existing LOGIN_NAME column is dropped and re-added empty, and
                    // EMAIL_ADDRESS is renamed DISPLAY_NAME. Each row's LOGIN_NAME is then set to
                    // that address. External contacts therefore carry the same LOGIN_NAME and
                    // DISPLAY_NAME columns the boxes bind to below, with the address as both value
                    // and display.
                    if (oDsExtUsers.Tables[0].Columns.Contains("LOGIN_NAME"))
                        oDsExtUsers.Tables[0].Columns.Remove("LOGIN_NAME");

                    oDsExtUsers.Tables[0].Columns.Add("LOGIN_NAME", typeof(string));
                    oDsExtUsers.Tables[0].Columns["EMAIL_ADDRESS"].ColumnName = "DISPLAY_NAME";

                    for (int i = 0; i < oDsExtUsers.Tables[0].Rows.Count; i++)
                    {
                        oDr = oDsExtUsers.Tables[0].Rows[i];
                        oDr["LOGIN_NAME"] = oDr["DISPLAY_NAME"].ToString();
                    }
                    // Merge matches columns by name. External users are added only when the
                    // active-user table already has rows. With no active users, the suggestion
                    // binding below is also skipped, so external contacts are not offered either.
                    if (oDsEmailUsers != null && oDsEmailUsers.Tables.Count > 0 && oDsEmailUsers.Tables[0].Rows.Count > 0)
                    {
                        oDsEmailUsers.Tables[0].Merge(oDsExtUsers.Tables[0]);
                    }
                }

                // The three boxes are set up identically. The ";" separator matches the "; "
                // separator the ExternalResources methods append. BringToFront lifts each box
                // above overlapping controls in the z-order.
                txtDisUser.ValueMember = "LOGIN_NAME";
                txtDisUser.DisplayMember = "DISPLAY_NAME";
                if (oDsEmailUsers != null && oDsEmailUsers.Tables.Count > 0 && oDsEmailUsers.Tables[0].Rows.Count > 0)
                    txtDisUser.SuggestionData = oDsEmailUsers.Tables[0];
                if (oDsGroupUsers != null && oDsGroupUsers.Tables.Count > 0 && oDsGroupUsers.Tables[0].Rows.Count > 0)
                    txtDisUser.SuggestionUserData = oDsGroupUsers.Tables[0];
                txtDisUser.HookedKeys.Add(Keys.OemSemicolon);
                txtDisUser.HookedKeys.Add(Keys.Return);
                txtDisUser.HookedKeys.Add(Keys.Tab);
                txtDisUser.KeySeparator = ";";
                txtDisUser.BringToFront();

                txtToUers.ValueMember = "LOGIN_NAME";
                txtToUers.DisplayMember = "DISPLAY_NAME";
                if (oDsEmailUsers != null && oDsEmailUsers.Tables.Count > 0 && oDsEmailUsers.Tables[0].Rows.Count > 0)
                    txtToUers.SuggestionData = oDsEmailUsers.Tables[0];
                if (oDsGroupUsers != null && oDsGroupUsers.Tables.Count > 0 && oDsGroupUsers.Tables[0].Rows.Count > 0)
                    txtToUers.SuggestionUserData = oDsGroupUsers.Tables[0];
                txtToUers.HookedKeys.Add(Keys.OemSemicolon);
                txtToUers.HookedKeys.Add(Keys.Return);
                txtToUers.HookedKeys.Add(Keys.Tab);
                txtToUers.KeySeparator = ";";
                txtToUers.BringToFront();

                txtCCUsers.ValueMember = "LOGIN_NAME";
                txtCCUsers.DisplayMember = "DISPLAY_NAME";
                if (oDsEmailUsers != null && oDsEmailUsers.Tables.Count > 0 && oDsEmailUsers.Tables[0].Rows.Count > 0)
                    txtCCUsers.SuggestionData = oDsEmailUsers.Tables[0];
                if (oDsGroupUsers != null && oDsGroupUsers.Tables.Count > 0 && oDsGroupUsers.Tables[0].Rows.Count > 0)
                    txtCCUsers.SuggestionUserData = oDsGroupUsers.Tables[0];
                txtCCUsers.HookedKeys.Add(Keys.OemSemicolon);
                txtCCUsers.HookedKeys.Add(Keys.Return);
                txtCCUsers.HookedKeys.Add(Keys.Tab);
                txtCCUsers.KeySeparator = ";";
                txtCCUsers.BringToFront();
            }
            catch (Exception e)
            {
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch { }
                if (e.Message.ToString().Trim().Length > 0) MessageBox.Show(e.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                // The finally block runs on both success and error paths.
                if (oDsEmailUsers != null)
                    oDsEmailUsers.Dispose();
                oDocTools = null;
            }
        }

        #endregion

        #region "GridView Methods - Transmittals Custom"

        /// <summary>
        /// The button click opens the wrench lookup. ShowWrenchLovValues already catches its own
        /// errors, so this catch only sees failures raised outside it.
        /// </summary>
        private void rpiComboWrench_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            try
            {
                ShowWrenchLovValues();
            }
            catch (Exception excp)
            {

                try
                {
                    oTools.ErrorLog(excp.ToString(), excp.Message, MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch { }
                if (excp.Message.ToString().Trim().Length > 0) MessageBox.Show(excp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Reads FIELD_NAME from the first selected gvCustom row and finds the matching row in
        /// oDsCustomCharValues. It passes that row's CLASS_ID and CHAR_ID to the modal
        /// frmSearchWrenchLOV. On OK, the chosen sSelectedValue is written to both CHAR_VALUE and
        /// the grid's active editor, so the data row and the visible cell agree.
        /// </summary>
        private void ShowWrenchLovValues()
        {
            int plnClassID = -1;
            int plnCharID = -1;
            DataRow[] oDrChar = null;
            string sFieldName = string.Empty;
            try
            {
                // With no selected row, the [0] index throws. The catch below logs it and shows
                // the warning.
                sFieldName = gvCustom.GetDataRow(gvCustom.GetSelectedRows()[0])["FIELD_NAME"].ToString();
                // The field name passes through CompileSQL before it is placed in the quoted
                // DataTable.Select filter.
                oDrChar = oDsCustomCharValues.Tables[0].Select("FIELD_NAME='" + oTools.CompileSQL(sFieldName) + "'");
                if (oDrChar != null && oDrChar.Length > 0)
                {
                    // int.TryParse sets its output to 0 when the text does not parse. So the ids
                    // stay -1 only when no matching row exists, and become 0 for unparsable
                    // values.
                    int.TryParse(oDrChar[0]["CLASS_ID"].ToString(), out plnClassID);
                    int.TryParse(oDrChar[0]["CHAR_ID"].ToString(), out plnCharID);
                }
                CustomProperties.frmSearchWrenchLOV frmWrench = new CustomProperties.frmSearchWrenchLOV(ref oTools, plnClassID, plnCharID);
                frmWrench.StartPosition = FormStartPosition.CenterScreen;
                // ShowDialog blocks until the lookup closes, so DialogResult and sSelectedValue
                // are read only after the user finishes.
                frmWrench.ShowDialog();

                // The row is selected again after the dialog. Only the first match is updated, and
                // only when the dialog returned OK.
                DataRow[] oDr = oDsCustomCharValues.Tables[0].Select("FIELD_NAME='" + oTools.CompileSQL(sFieldName) + "'");
                if (frmWrench.DialogResult == DialogResult.OK)
                {
                    if (oDr != null && oDr.Length > 0)
                    {
                        oDr[0]["CHAR_VALUE"] = frmWrench.sSelectedValue;
                        gvCustom.ActiveEditor.Text = frmWrench.sSelectedValue;
                    }
                }
            }
            catch (Exception excp)
            {
                try
                {
                    oTools.ErrorLog(excp.ToString(), excp.Message, MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch { }
                if (excp.Message.ToString().Trim().Length > 0) MessageBox.Show(excp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void rpiComboWrench_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Switching to HideTextEditor on any key press stops typing into the cell, leaving
                // the wrench button as the way to set the value.
                rpiComboWrench.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            }
            catch (Exception excp)
            {

                try
                {
                    oTools.ErrorLog(excp.ToString(), excp.Message, MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch { }
                if (excp.Message.ToString().Trim().Length > 0) MessageBox.Show(excp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void rpiComboWrench_QueryPopUp(object sender, CancelEventArgs e)
        {
            try
            {
                // Cancelling every popup request means the dropdown list never opens. Values can
                // only come from the wrench dialog.
                e.Cancel = true;
            }
            catch (Exception excp)
            {

                try
                {
                    oTools.ErrorLog(excp.ToString(), excp.Message, MethodBase.GetCurrentMethod().Name, this.Name, this.GetType().Namespace);
                }
                catch { }
                if (excp.Message.ToString().Trim().Length > 0) MessageBox.Show(excp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void rpiComboWrench_SelectedValueChanged(object sender, EventArgs e)
        {

        }

        #endregion

        /// <summary>
        /// When disposing is true, the designer components container is released before the base
        /// Form cleans up. When it is false, as on the finalizer path, only the base cleanup runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
