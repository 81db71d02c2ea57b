/*
 * Fills the To, CC and distribution recipient boxes of the transmittal form, and switches grid
 * columns and commands between editable and locked states. FillUsersList reads the order number,
 * lifecycle status and transmittal type from the form. It then tries lifecycle-based distribution,
 * order-specific transmittal-type distribution and the general transmittal-type master, and
 * finally merges external resources through GetDistList, GetTypeLcsExternalResources and the three
 * External...Textboxes helpers. Recipient boxes hold semicolon-separated entries, each a login
 * optionally followed by a user name in parentheses. The shared flag bTransmittaltype gates the
 * order-specific transmittal-type lookup, and FillUsersList sets it back to true on exit.
 */
using System;
using System.Data;
using System.Windows.Forms;
using WMsg;
using Shared;
using WSettings = WBizLogics.Settings;
using TransTypes = WBizLogics.TransTypes;

namespace Transmittal
{
    public partial class frmTransmittal : Form
    {
        #region User defined functions
        /// <summary>
        /// Each path that fills boxes first decides whether existing box text survives, then
        /// appends. Query results are read positionally: Tables[0], [1] and [2] of the returned set
        /// are taken as the results of strQs[0], [1] and [2].
        /// </summary>
        private void FillUsersList()
        {
            // Holds the lifecycle status code taken from txtLCS.Tag and embedded in the lifecycle
            // queries. It stays empty when the Tag is null.
            string strGrp_Cir_LifeCycle = String.Empty;
            string strTransType = String.Empty;
            string[] strQs = new String[3];
            string strError = String.Empty;
            // Stays -1 when no order is chosen, and every order-dependent step below checks for a
            // value greater than zero.
            int iPrjOrdNo = -1;
            int iret = -1;
            System.Data.DataSet ds_to_cc_details = new DataSet();
            DataRow[] dr = null;
            DataSet ds_TRANSMITTAL_TYPE = new DataSet();
            try
            {
                // txtLCS carries two values: the Tag feeds the lifecycle queries and the Text is
                // passed as the list name to GetDistList.
                if (txtLCS.Tag != null)
                    strGrp_Cir_LifeCycle = txtLCS.Tag.ToString();
                // DataSet.Clear removes the rows of every table but keeps the schema, so rows from
                // a previous order or type do not mix with the new lookup. It is skipped when the
                // dataset has no tables or its first table is already empty.
                if (oDsDistributionTO_CC != null)
                {
                    if (oDsDistributionTO_CC.Tables.Count > 0)
                    {
                        if (oDsDistributionTO_CC.Tables[0].Rows.Count > 0)
                            oDsDistributionTO_CC.Clear();
                    }
                }
                if (oDsGrp_Circulation_Dtls != null)
                {
                    if (oDsGrp_Circulation_Dtls.Tables.Count > 0)
                    {
                        if (oDsGrp_Circulation_Dtls.Tables[0].Rows.Count > 0)
                            oDsGrp_Circulation_Dtls.Clear();
                    }
                }
                // The order number comes from txtON.Tag, not its Text. A non-numeric Tag makes
                // int.Parse throw, and a null Tag throws on ToString; both reach the catch below
                // and show as a warning with no boxes filled.
                strTransType = txtTT.Text.ToString();
                if (txtON.Text.Length > 0)
                    iPrjOrdNo = int.Parse(txtON.Tag.ToString());
                // With no transmittal type, none of the database queries in the else branch run.
                // Only external resources are merged, and the method returns.
                if (!(strTransType.ToString().Trim().Length > 0))
                {
                    if (iPrjOrdNo > 0)
                    {
                        string strDistributionList = txtLCS.Text.ToString();
                        DataSet dsExternalResources = new DataSet();
                        int iDistId = -1;
                        // The lifecycle path passes true to GetDistList and mode 1 to
                        // GetTypeLcsExternalResources, with the txtLCS text as the list name.
                        if (strDistributionList != string.Empty && strDistributionList.Length > 0)
                        {
                            GetDistList(true, iPrjOrdNo, strDistributionList, ref iDistId);
                            GetTypeLcsExternalResources(iPrjOrdNo, strDistributionList, iDistId, 1, ref dsExternalResources);
                            // Just before each External...Textboxes call, a box whose trimmed text
                            // has no "(" or ")" is emptied. One with at least one parenthesis is
                            // left for the helper. For example "u1;u2" is cleared, while
                            // "u1(Ann);u2" is kept.
                            if (this.txtToUers.Text != "" && this.txtToUers.Text.ToString() != string.Empty)
                            {
                                if (!this.txtToUers.Text.ToString().Trim().Contains("(") && !this.txtToUers.Text.ToString().Trim().Contains(")"))
                                    this.txtToUers.Text = "";
                            }
                            // The To, CC and distribution boxes are handled in that fixed order,
                            // each check-and-clear step sitting right before its own helper call.
                            ExternalResourcesToTextboxes(dsExternalResources);
                            if (this.txtCCUsers.Text != "" && this.txtCCUsers.Text.ToString() != string.Empty)
                            {
                                if (!this.txtCCUsers.Text.ToString().Trim().Contains("(") && !this.txtCCUsers.Text.ToString().Trim().Contains(")"))
                                    this.txtCCUsers.Text = "";
                            }
                            ExternalResourcesCcTextboxes(dsExternalResources);
                            if (this.txtDisUser.Text != "" && this.txtDisUser.Text.ToString() != string.Empty)
                            {
                                if (!this.txtDisUser.Text.ToString().Trim().Contains("(") && !this.txtDisUser.Text.ToString().Trim().Contains(")"))
                                    this.txtDisUser.Text = "";
                            }
                            ExternalResourcesDLTextboxes(dsExternalResources);
                        }
                        else if (strTransType != string.Empty && strTransType.Length > 0)
                        {
                            // The transmittal-type path passes false and mode 2, with the
                            // transmittal type text used as the list name.
                            GetDistList(false, iPrjOrdNo, strTransType, ref iDistId);
                            GetTypeLcsExternalResources(iPrjOrdNo, strTransType, iDistId, 2, ref dsExternalResources);
                            if (this.txtToUers.Text != "" && this.txtToUers.Text.ToString() != string.Empty)
                            {
                                if (!this.txtToUers.Text.ToString().Trim().Contains("(") && !this.txtToUers.Text.ToString().Trim().Contains(")"))
                                    this.txtToUers.Text = "";
                            }

                            ExternalResourcesToTextboxes(dsExternalResources);
                            if (this.txtCCUsers.Text != "" && this.txtCCUsers.Text.ToString() != string.Empty)
                            {
                                if (!this.txtCCUsers.Text.ToString().Trim().Contains("(") && !this.txtCCUsers.Text.ToString().Trim().Contains(")"))
                                    this.txtCCUsers.Text = "";
                            }

                            ExternalResourcesCcTextboxes(dsExternalResources);
                            if (this.txtDisUser.Text != "" && this.txtDisUser.Text.ToString() != string.Empty)
                            {
                                if (!this.txtDisUser.Text.ToString().Trim().Contains("(") && !this.txtDisUser.Text.ToString().Trim().Contains(")"))
                                    this.txtDisUser.Text = "";
                            }
                            ExternalResourcesDLTextboxes(dsExternalResources);
                        }
                    }
                    // Returning here still runs the finally block, so bTransmittaltype is reset on
                    // this path too.
                    return;
                }
                else
                {
                    if (!(this.txtLCS.Tag == (object)""))
                    {
                        // Queries direct lifecycle users of the order for this status code, with
                        // login names returned as USER_ID.
                        strQs[0] = "*,SELECT  OLUD.DIST_LIST_ID, DIST_LIST_CODE, DIST_LIST_DESC,STATUS_CODE, LOGIN_NAME AS USER_ID, USER_TYPE,USER_SL_NO " +
                            "FROM ORDER_LCS_USER_DISTRIBUTION OLUD LEFT JOIN DISTRIBUTION_LIST_MSTR MST ON MST.DIST_LIST_ID=OLUD.DIST_LIST_ID  " +
                            "WHERE ORDER_ID=" + iPrjOrdNo.ToString() + " AND STATUS_CODE= N'" + oTools.CompileSQL(strGrp_Cir_LifeCycle) + "'";
                        //Listing Group Based Users also for General List 

                        strQs[1] = "*, SELECT distinct OLUGD.DIST_LIST_ID, DIST_LIST_CODE, DIST_LIST_DESC, STATUS_CODE , USER_MSTR.LOGIN_NAME AS USER_ID,  USER_TYPE,  0 AS USER_SL_NO " +
                            " FROM  ORDER_LCS_USER_GROUP_DISTRIBUTION OLUGD " +
                            " INNER JOIN ORDER_RES_GROUP ON OLUGD.GROUP_CODE=ORDER_RES_GROUP.USER_GROUP_ID AND OLUGD.ORDER_ID=ORDER_RES_GROUP.ORDER_ID " +
                            " LEFT JOIN USERS_IN_GROUP MST ON MST.GROUP_CODE=OLUGD.GROUP_CODE " +
                            " INNER JOIN USER_MSTR ON USER_MSTR.LOGIN_NAME=MST.LOGIN_NAME AND ORDER_RES_GROUP.LOGIN_NAME=MST.LOGIN_NAME " +
                            " LEFT JOIN DISTRIBUTION_LIST_MSTR D ON D.DIST_LIST_ID=OLUGD.DIST_LIST_ID " +
                            " WHERE OLUGD.ORDER_ID=" + iPrjOrdNo.ToString() + " AND STATUS_CODE= N'" + oTools.CompileSQL(strGrp_Cir_LifeCycle) + "'";

                        // Lists active order resources (USERDISABLED = 0) that belong to at least
                        // one user group, ordered by login. In this branch the result is fetched
                        // but not read before the return below.
                        strQs[2] = "*,SELECT  DISTINCT ORDER_RESOURCES.LOGIN_NAME, USER_MSTR.USER_NAME,CM.CALENDAR_NAME , 'O' AS ROW_STATUS " +
                                 " FROM   ORDER_RESOURCES " +
                                        "INNER JOIN " +
                                        " USERS_IN_GROUP ON USERS_IN_GROUP.LOGIN_NAME = ORDER_RESOURCES.LOGIN_NAME " +

                                        "INNER JOIN " +
                                        " USER_MSTR " +
                                        " ON ORDER_RESOURCES.LOGIN_NAME = USER_MSTR.LOGIN_NAME " +
                                        " AND USERS_IN_GROUP.LOGIN_NAME = USER_MSTR.LOGIN_NAME " +
                                        " LEFT OUTER JOIN CALENDAR_MASTER CM ON USER_MSTR.CALENDAR_ID=CM.CALENDAR_ID " +
                                 "  WHERE 1=1 " +
                                 "  AND USER_MSTR.USERDISABLED =0  AND ORDER_RESOURCES.ORDER_ID=" + iPrjOrdNo.ToString() +
                            " order by ORDER_RESOURCES.LOGIN_NAME";
                        // The return code and table checks below decide the outcome; strError is
                        // not shown on this path.
                        iret = oTools.GetData(oTools.Native, strQs, ref ds_to_cc_details, ref strError);

                        // When the order has any direct or group lifecycle users for this status,
                        // the method ends here. The recipient boxes stay as they are, and the
                        // transmittal-type and external-resource steps are skipped.
                        if (iret != -1 && ds_to_cc_details != null && ds_to_cc_details.Tables.Count > 0)
                        {
                            if (ds_to_cc_details.Tables[0].Rows.Count > 0 || ds_to_cc_details.Tables[1].Rows.Count > 0)
                            {
                                return;
                            }
                        }
                    }
                    // A false bTransmittaltype skips this order-specific lookup and falls through
                    // to the external-resource step. Because finally sets the flag back to true, a
                    // caller's false suppresses the lookup for one call only.
                    if (strTransType.Length > 0 && iPrjOrdNo > 0 && bTransmittaltype)
                    {
                        // Same three-query shape as the lifecycle lookup, but keyed by
                        // TRANS_TYPE_CODE. Direct users come from ORDER_TRANS_DISTRIBUTION and
                        // group users from DISTRIBUTION_LIST_ORDER_GROUP.
                        strQs[0] = "*,SELECT  OTD.DIST_LIST_ID, DIST_LIST_CODE, DIST_LIST_DESC,TRANS_TYPE_CODE,OTD.USER_ID ,USER_TYPE,USER_SL_NO " +
                            "FROM ORDER_TRANS_DISTRIBUTION OTD LEFT JOIN DISTRIBUTION_LIST_MSTR MST ON MST.DIST_LIST_ID=OTD.DIST_LIST_ID  " +
                            "WHERE ORDER_ID=" + iPrjOrdNo.ToString() + " AND TRANS_TYPE_CODE= N'" + oTools.CompileSQL(strTransType) + "'";

                        strQs[1] = "*, SELECT distinct OTD.DIST_LIST_ID, DIST_LIST_CODE, DIST_LIST_DESC, TRANS_TYPE_CODE , USER_MSTR.LOGIN_NAME AS USER_ID,  USER_TYPE,  0 AS USER_SL_NO " +
                            " FROM  DISTRIBUTION_LIST_ORDER_GROUP OTD " +
                            " INNER JOIN ORDER_RES_GROUP ON OTD.GROUP_CODE=ORDER_RES_GROUP.USER_GROUP_ID AND OTD.ORDER_ID=ORDER_RES_GROUP.ORDER_ID " +
                            " LEFT JOIN USERS_IN_GROUP MST ON MST.GROUP_CODE=OTD.GROUP_CODE " +
                            " INNER JOIN USER_MSTR ON USER_MSTR.LOGIN_NAME=MST.LOGIN_NAME AND ORDER_RES_GROUP.LOGIN_NAME=MST.LOGIN_NAME " +
                            " LEFT JOIN DISTRIBUTION_LIST_MSTR D ON D.DIST_LIST_ID=OTD.DIST_LIST_ID " +
                            " WHERE OTD.ORDER_ID=" + iPrjOrdNo.ToString() + " AND TRANS_TYPE_CODE= N'" + oTools.CompileSQL(strTransType) + "'";

                        strQs[2] = "*,SELECT  DISTINCT ORDER_RESOURCES.LOGIN_NAME, USER_MSTR.USER_NAME,CM.CALENDAR_NAME , 'O' AS ROW_STATUS " +
                                 " FROM   ORDER_RESOURCES " +
                                        "INNER JOIN " +
                                        " USERS_IN_GROUP ON USERS_IN_GROUP.LOGIN_NAME = ORDER_RESOURCES.LOGIN_NAME " +

                                        "INNER JOIN " +
                                        " USER_MSTR " +
                                        " ON ORDER_RESOURCES.LOGIN_NAME = USER_MSTR.LOGIN_NAME " +
                                        " AND USERS_IN_GROUP.LOGIN_NAME = USER_MSTR.LOGIN_NAME " +
                                        " LEFT OUTER JOIN CALENDAR_MASTER CM ON USER_MSTR.CALENDAR_ID=CM.CALENDAR_ID " +
                                 "  WHERE 1=1 " +
                                 "  AND USER_MSTR.USERDISABLED =0  AND ORDER_RESOURCES.ORDER_ID=" + iPrjOrdNo.ToString() +
                            " order by ORDER_RESOURCES.LOGIN_NAME";
                        // Tables[0] holds direct users, Tables[1] group users and Tables[2] active
                        // order resources. All three are read in the refill below.
                        iret = oTools.GetData(oTools.Native, strQs, ref ds_to_cc_details, ref strError);

                        if (iret != -1 && ds_to_cc_details != null && ds_to_cc_details.Tables.Count > 0)
                        {
                            if (ds_to_cc_details.Tables[0].Rows.Count > 0 || ds_to_cc_details.Tables[1].Rows.Count > 0)
                            {
                                // The user is asked only when a box holds more than one character,
                                // so a lone separator does not trigger the prompt. Yes empties all
                                // three boxes for the refill; No keeps them and stops.
                                if (!(this.txtToUers.Text.ToString().Length <= 1 && this.txtCCUsers.Text.ToString().Length <= 1)
                                    || this.txtDisUser.Text.ToString().Length > 1)
                                {
                                    // Button2 (No) is the default, so pressing Enter keeps the
                                    // current recipients and ends the method without the
                                    // external-resource merge.
                                    DialogResult dlgResult = MessageBox.Show(MsgManager.GetMessage("M_17488"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                                    if (dlgResult == DialogResult.No)
                                    {
                                        return;
                                    }
                                    if (dlgResult == DialogResult.Yes)
                                    {
                                        this.txtToUers.Text = string.Empty;
                                        this.txtCCUsers.Text = string.Empty;
                                        this.txtDisUser.Text = string.Empty;
                                    }
                                }
                                // The refill runs only when all three boxes are empty. A box
                                // holding a single character passes the prompt check above but
                                // still blocks this refill.
                                if (this.txtToUers.Text.ToString().Length < 1 && this.txtCCUsers.Text.ToString().Length < 1
                                    && this.txtDisUser.Text.ToString().Length < 1)
                                {
                                    // Group rows are copied into the direct-user table only for
                                    // logins in the active order-resource list. For example, if
                                    // "abc" is in Tables[2] and Tables[1] has two "abc" rows (one
                                    // TO, one CC), both rows are imported. The loop runs over
                                    // Tables[2] rows, so a group row whose login is absent from it
                                    // is never imported.
                                    if (ds_to_cc_details.Tables[1].Rows.Count > 0)
                                    {
                                        for (int i = 0; i < ds_to_cc_details.Tables[2].Rows.Count; i++)
                                        {
                                            dr = ds_to_cc_details.Tables[1].Select("USER_ID = '" + ds_to_cc_details.Tables[2].Rows[i]["LOGIN_NAME"].ToString() + "'");
                                            if (dr != null && dr.Length != 0)
                                                for (int j = 0; j < dr.Length; j++)
                                                {
                                                    ds_to_cc_details.Tables[0].ImportRow(dr[j]);
                                                }
                                        }
                                    }
                                    //Displaying Group Based Users
                                    if (ds_to_cc_details != null && ds_to_cc_details.Tables.Count > 0 && ds_to_cc_details.Tables[0].Rows.Count > 0)
                                    {
                                        // The list id and code come from the first row of the
                                        // merged table. When direct and group rows point at
                                        // different lists, the first row decides what
                                        // txtDistributionList shows.
                                        this.txtDistributionList.Tag = oTools.ConvertToInt(ds_to_cc_details.Tables[0].Rows[0]["DIST_LIST_ID"].ToString());
                                        this.txtDistributionList.Text = ds_to_cc_details.Tables[0].Rows[0]["DIST_LIST_CODE"].ToString();
                                        // USER_TYPE is matched as text against the integer value
                                        // of each TransTypes user type. Each non-empty selection
                                        // goes to FilltoTextBoxes with the matching WSettings
                                        // user-type code.
                                        dr = ds_to_cc_details.Tables[0].Select("USER_TYPE='" + ((int)TransTypes.GenTranUserTypes.TO).ToString() + "'");
                                        if (dr.Length != 0)
                                        {
                                            FilltoTextBoxes(dr, ((int)WSettings.GenTranUserTypes.TO));
                                        }
                                        dr = ds_to_cc_details.Tables[0].Select("USER_TYPE='" + ((int)TransTypes.GenTranUserTypes.CC).ToString() + "'");
                                        if (dr.Length != 0)
                                        {
                                            FilltoTextBoxes(dr, ((int)WSettings.GenTranUserTypes.CC));
                                        }
                                        dr = ds_to_cc_details.Tables[0].Select("USER_TYPE='" + ((int)TransTypes.GenTranUserTypes.DISTRIBUTE).ToString() + "'");
                                        if (dr.Length != 0)
                                        {
                                            FilltoTextBoxes(dr, ((int)WSettings.GenTranUserTypes.DISTRIBUTE));
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With no order-specific rows, the general transmittal-type master
                                // is used instead, and only when all three boxes are empty.
                                if (this.txtToUers.Text.ToString().Length < 1 && this.txtCCUsers.Text.ToString().Length < 1
                                && this.txtDisUser.Text.ToString().Length < 1)
                                {
                                    // A union of users listed directly on the type's distribution
                                    // list and users reached through the list's groups, limited to
                                    // the GENERAL category. Only strQs[0] is replaced here, so
                                    // strQs[1] and strQs[2] still hold the earlier order queries
                                    // and go into the same GetData call. Only Tables[0] is read
                                    // afterwards.
                                    strQs[0] = "*,SELECT DIST_LIST_CODE,T.DIST_LIST_ID,U.LOGIN_NAME,USER_TYPE,UM.USER_NAME " +
                                        " FROM TRANSMITTAL_TYPE_MSTR T " +
                                        " LEFT JOIN DISTRIBUTION_LIST_MSTR M ON  M.DIST_LIST_ID= T.DIST_LIST_ID " +
                                        " LEFT JOIN DISTRIBUTION_LIST_USERS U ON U.DIST_LIST_ID= T.DIST_LIST_ID LEFT JOIN USER_MSTR UM ON UM.LOGIN_NAME=U.LOGIN_NAME " +
                                        " WHERE T.CATEGORY=" + ((int)TransTypes.TransmittalCategory.GENERAL).ToString() + " AND TRANS_CODE= N'" + oTools.CompileSQL(strTransType) + "'" +
                                        " UNION SELECT DIST_LIST_CODE,T.DIST_LIST_ID," +
                                        " UM.LOGIN_NAME,USER_TYPE,UM.USER_NAME " +
                                        " FROM TRANSMITTAL_TYPE_MSTR T " +
                                        " LEFT JOIN DISTRIBUTION_LIST_MSTR M ON  M.DIST_LIST_ID= T.DIST_LIST_ID " +
                                        " LEFT JOIN DISTRIBUTION_LIST_GROUP GP ON GP.DIST_LIST_ID= T.DIST_LIST_ID LEFT JOIN USERS_IN_GROUP MST ON MST.GROUP_CODE=GP.GROUP_CODE " +
                                        " LEFT JOIN USER_MSTR UM ON UM.LOGIN_NAME=MST.LOGIN_NAME " +
                                        " WHERE  T.CATEGORY=" + ((int)TransTypes.TransmittalCategory.GENERAL).ToString() + " AND TRANS_CODE= N'" + oTools.CompileSQL(strTransType) + "'";

                                    // The return value is not kept; the table and row checks below
                                    // decide whether anything is filled.
                                    oTools.GetData(oTools.Native, strQs, ref ds_TRANSMITTAL_TYPE, ref strError);
                                    if (ds_TRANSMITTAL_TYPE != null && ds_TRANSMITTAL_TYPE.Tables.Count > 0 && ds_TRANSMITTAL_TYPE.Tables[0].Rows.Count > 0)
                                    {
                                        this.txtDistributionList.Tag = oTools.ConvertToInt(ds_TRANSMITTAL_TYPE.Tables[0].Rows[0]["DIST_LIST_ID"].ToString());
                                        this.txtDistributionList.Text = ds_TRANSMITTAL_TYPE.Tables[0].Rows[0]["DIST_LIST_CODE"].ToString();
                                        // Renaming LOGIN_NAME to USER_ID lets the loop read the
                                        // same column name the order queries use. AcceptChanges
                                        // then marks the table's rows unchanged.
                                        if (ds_TRANSMITTAL_TYPE.Tables[0].Columns.Contains("LOGIN_NAME") && !ds_TRANSMITTAL_TYPE.Tables[0].Columns.Contains("USER_ID"))
                                        {
                                            ds_TRANSMITTAL_TYPE.Tables[0].Columns["LOGIN_NAME"].ColumnName = "USER_ID";
                                        }
                                        ds_TRANSMITTAL_TYPE.Tables[0].AcceptChanges();
                                        // If USER_ID is still missing after the rename, the
                                        // exception carries strError as its message and surfaces
                                        // through the catch as a warning.
                                        if (!ds_TRANSMITTAL_TYPE.Tables[0].Columns.Contains("USER_ID"))
                                        {
                                            throw new Exception(strError);
                                        }
                                        string strUsers = string.Empty;
                                        // Each row becomes "login(name)", or just "login" when the
                                        // user name is empty, and is appended with a leading ";"
                                        // to the box for its USER_TYPE. Rows with any other or
                                        // null USER_TYPE are skipped. For example, TO rows ("u1",
                                        // "Ann") and ("u2", "") give ";u1(Ann);u2" in txtToUers.
                                        for (int i = 0; i < ds_TRANSMITTAL_TYPE.Tables[0].Rows.Count; i++)
                                        {
                                            strUsers = ds_TRANSMITTAL_TYPE.Tables[0].Rows[i]["USER_ID"].ToString().Trim();
                                            if (ds_TRANSMITTAL_TYPE.Tables[0].Rows[i]["USER_NAME"].ToString() != string.Empty)
                                                strUsers = strUsers + "(" + ds_TRANSMITTAL_TYPE.Tables[0].Rows[i]["USER_NAME"].ToString() + ")";
                                            if (ds_TRANSMITTAL_TYPE.Tables[0].Rows[i]["USER_TYPE"].ToString().Trim() == ((int)TransTypes.GenTranUserTypes.TO).ToString())
                                                this.txtToUers.Text = this.txtToUers.Text + ";" + strUsers;
                                            else if (ds_TRANSMITTAL_TYPE.Tables[0].Rows[i]["USER_TYPE"].ToString().Trim() == ((int)TransTypes.GenTranUserTypes.DISTRIBUTE).ToString())
                                            {
                                                this.txtDisUser.Text = this.txtDisUser.Text + ";" + strUsers;
                                            }
                                            else if (ds_TRANSMITTAL_TYPE.Tables[0].Rows[i]["USER_TYPE"].ToString().Trim() == ((int)TransTypes.GenTranUserTypes.CC).ToString())
                                                this.txtCCUsers.Text = this.txtCCUsers.Text + ";" + strUsers;
                                        }
                                        // Drops the leading ";" from each box, turning
                                        // ";u1(Ann);u2" into "u1(Ann);u2". A box left holding only
                                        // ";" is kept as is, and the prompt check above treats
                                        // that as empty.
                                        if (this.txtToUers.Text.Trim().Length > 1)
                                        {
                                            this.txtToUers.Text = this.txtToUers.Text.Substring(1);
                                        }
                                        if (this.txtDisUser.Text.Trim().Length > 1)
                                        {
                                            this.txtDisUser.Text = this.txtDisUser.Text.Substring(1);
                                        }
                                        if (this.txtCCUsers.Text.Trim().Length > 1)
                                        {
                                            this.txtCCUsers.Text = this.txtCCUsers.Text.Substring(1);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Every path in this branch that has not returned reaches this step, so
                    // external resources are merged after both the order-specific and the general
                    // fills.
                    if (iPrjOrdNo > 0)
                    {
                        // Check-and-clear runs before each helper here as well. Plain logins
                        // written by the general fill above ("u2" with no user name) survive only
                        // if the same box also holds a parenthesised entry.
                        string strDistributionList = txtLCS.Text.ToString();
                        DataSet dsExternalResources = new DataSet();
                        int iDistId = -1;
                        if (strDistributionList != string.Empty && strDistributionList.Length > 0)
                        {
                            GetDistList(true, iPrjOrdNo, strDistributionList, ref iDistId);
                            GetTypeLcsExternalResources(iPrjOrdNo, strDistributionList, iDistId, 1, ref dsExternalResources);
                            if (this.txtToUers.Text != "" && this.txtToUers.Text.ToString() != string.Empty)
                            {
                                if (!this.txtToUers.Text.ToString().Trim().Contains("(") && !this.txtToUers.Text.ToString().Trim().Contains(")"))
                                    this.txtToUers.Text = "";
                            }
                            ExternalResourcesToTextboxes(dsExternalResources);
                            if (this.txtCCUsers.Text != "" && this.txtCCUsers.Text.ToString() != string.Empty)
                            {
                                if (!this.txtCCUsers.Text.ToString().Trim().Contains("(") && !this.txtCCUsers.Text.ToString().Trim().Contains(")"))
                                    this.txtCCUsers.Text = "";
                            }
                            ExternalResourcesCcTextboxes(dsExternalResources);
                            if (this.txtDisUser.Text != "" && this.txtDisUser.Text.ToString() != string.Empty)
                            {
                                if (!this.txtDisUser.Text.ToString().Trim().Contains("(") && !this.txtDisUser.Text.ToString().Trim().Contains(")"))
                                    this.txtDisUser.Text = "";
                            }
                            ExternalResourcesDLTextboxes(dsExternalResources);
                            // Falls back to the transmittal-type external resources only when the
                            // lifecycle call produced no dataset, no tables, or an empty first
                            // table.
                            if (strTransType.Length > 0 && (dsExternalResources == null || dsExternalResources.Tables.Count == 0 || dsExternalResources.Tables[0].Rows.Count == 0))
                            {
                                GetDistList(false, iPrjOrdNo, strTransType, ref iDistId);
                                // The fallback reuses iDistId and dsExternalResources, so
                                // GetDistList and GetTypeLcsExternalResources supply fresh values
                                // for the type-based list.
                                GetTypeLcsExternalResources(iPrjOrdNo, strTransType, iDistId, 2, ref dsExternalResources);
                                if (this.txtToUers.Text != "" && this.txtToUers.Text.ToString() != string.Empty)
                                {
                                    if (!this.txtToUers.Text.ToString().Trim().Contains("(") && !this.txtToUers.Text.ToString().Trim().Contains(")"))
                                        this.txtToUers.Text = "";
                                }

                                ExternalResourcesToTextboxes(dsExternalResources);
                                if (this.txtCCUsers.Text != "" && this.txtCCUsers.Text.ToString() != string.Empty)
                                {
                                    if (!this.txtCCUsers.Text.ToString().Trim().Contains("(") && !this.txtCCUsers.Text.ToString().Trim().Contains(")"))
                                        this.txtCCUsers.Text = "";
                                }

                                ExternalResourcesCcTextboxes(dsExternalResources);
                                if (this.txtDisUser.Text != "" && this.txtDisUser.Text.ToString() != string.Empty)
                                {
                                    if (!this.txtDisUser.Text.ToString().Trim().Contains("(") && !this.txtDisUser.Text.ToString().Trim().Contains(")"))
                                        this.txtDisUser.Text = "";
                                }
                                ExternalResourcesDLTextboxes(dsExternalResources);
                            }
                        }
                        else if (strTransType != string.Empty && strTransType.Length > 0)
                        {
                            // With no lifecycle list text, the type-based external resources are
                            // merged directly.
                            GetDistList(false, iPrjOrdNo, strTransType, ref iDistId);
                            GetTypeLcsExternalResources(iPrjOrdNo, strTransType, iDistId, 2, ref dsExternalResources);
                            if (this.txtToUers.Text != "" && this.txtToUers.Text.ToString() != string.Empty)
                            {
                                if (!this.txtToUers.Text.ToString().Trim().Contains("(") && !this.txtToUers.Text.ToString().Trim().Contains(")"))
                                    this.txtToUers.Text = "";
                            }

                            ExternalResourcesToTextboxes(dsExternalResources);
                            if (this.txtCCUsers.Text != "" && this.txtCCUsers.Text.ToString() != string.Empty)
                            {
                                if (!this.txtCCUsers.Text.ToString().Trim().Contains("(") && !this.txtCCUsers.Text.ToString().Trim().Contains(")"))
                                    this.txtCCUsers.Text = "";
                            }

                            ExternalResourcesCcTextboxes(dsExternalResources);
                            if (this.txtDisUser.Text != "" && this.txtDisUser.Text.ToString() != string.Empty)
                            {
                                if (!this.txtDisUser.Text.ToString().Trim().Contains("(") && !this.txtDisUser.Text.ToString().Trim().Contains(")"))
                                    this.txtDisUser.Text = "";
                            }
                            ExternalResourcesDLTextboxes(dsExternalResources);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure above, including parse errors and the USER_ID exception, ends here
                // as a warning dialog. The method does not rethrow, and boxes already filled keep
                // their text.
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                // Runs after every return path and after the catch, restoring the default that
                // lets the next call run the order-specific transmittal-type lookup.
                bTransmittaltype = true;
            }
        }

        /// <summary>
        /// true lets the copies and IN_S_C columns be edited and makes the remarks and LCS user
        /// revision columns writable. false reverses all four. Two columns are controlled through
        /// AllowEdit and two through ReadOnly, which is why the flag is negated for the latter
        /// pair.
        /// </summary>
        private void EnDisGrdCols(bool EnDis)
        {
            this.gclCopies.OptionsColumn.AllowEdit = EnDis;
            this.gcolIN_S_C.OptionsColumn.AllowEdit = EnDis;
            this.gcolRemarks.OptionsColumn.ReadOnly = !EnDis;
            this.gcol_LCS_USER_REV_NO.OptionsColumn.ReadOnly = !EnDis;
        }
        /// <summary>
        /// The flag drives the command buttons, but the recipient and text boxes and the send-mail
        /// item follow the release state instead.
        /// </summary>
        private void EnDisCmds(bool bEnDis)
        {
            int iValidUser = -1;
            string sErrorString = string.Empty;
            // The security helper is created on every call, though it is only queried in the
            // released branch.
            WSecurity.Tools oWSecurity = new WSecurity.Tools(ref oTools);
            this.cmdAI.Enabled = bEnDis;
            this.cmdDI.Enabled = bEnDis;
            this.cmdDL.Enabled = bEnDis;
            this.cmdON.Enabled = bEnDis;
            this.cmdRelease.Enabled = bEnDis;
            this.cmdSave.Enabled = bEnDis;
            this.cmdTo.Enabled = bEnDis;
            this.cmdCC.Enabled = bEnDis;
            this.btnGenerateTrnNo.Enabled = bEnDis;
            this.cmdTT.Enabled = bEnDis;
            this.btnClearTransType.Enabled = bEnDis;
            // Printing and sending to the personal folder stay available whatever the flag is, so
            // a locked transmittal can still be printed or filed.
            this.cmdPrint.Enabled = true;
            
            this.sendToPersonalFolderToolStripMenuItem.Enabled = true;
            this.btnLCS.Enabled = bEnDis;
            this.cmdCC.Enabled = bEnDis;
            this.mnuUseDeletedNos.Enabled = bEnDis;
            this.tsmiCirculationDetails.Enabled = bEnDis;
            // The lock applies only when release permission equals 1 and the status text is
            // exactly "RELEASED" or "ACKNOWLEDGED". Any other status, or any other permission
            // value, takes the else branch.
            if (iReleasePermission == 1 && (this.txtStatus.Text == "RELEASED" || this.txtStatus.Text == "ACKNOWLEDGED"))
            {
                // Admin access is looked up only in this branch, and a returned value of 1 counts
                // as admin. sErrorString is not read afterwards.
                iValidUser = oWSecurity.GetAdminAccess(oTools.LoginName, ref sErrorString);
                this.txtToUers.Enabled = false;
                this.txtCCUsers.Enabled = false;
                this.txtDisUser.Enabled = false;
                this.txtTransRemarks.Enabled = false;
                this.txtDescription.Enabled = false;
                // The comparison with the txtRB name is case-insensitive because both sides are
                // upper-cased. When neither test passes, the send-mail item keeps the state it
                // already had.
                if (this.txtRB.Text.ToUpper() == oTools.LoginName.ToUpper() || iValidUser == 1)
                    this.sendMailToolStripMenuItem.Enabled = true;

            }
            else
            {
                // Outside the released state, send mail is turned off and all recipient and text
                // boxes become editable, regardless of bEnDis.
                this.sendMailToolStripMenuItem.Enabled = false;
                this.txtToUers.Enabled = true;
                this.txtCCUsers.Enabled = true;
                this.txtDisUser.Enabled = true;
                this.txtTransRemarks.Enabled = true;
                this.txtDescription.Enabled = true;
            }
        }
        #endregion
    }
}
