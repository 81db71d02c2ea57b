/*
 * Loads one saved transmittal into the form from the first row of the dataset passed in, after
 * clearing the screen. It fills the header fields, queries the To, CC and distribution recipients,
 * and sets which controls can be edited from the status code. It then loads the transmittal's
 * document rows with one of two queries and adds work columns used by the grid. Each document's
 * external revision number comes from a second batch of per-row queries. The grid is bound to the
 * result, and the workflow check on a copy of the rows decides which document source and release
 * cache options apply.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

using Nucleus_GateWay;

using SpreadsheetGear;

using Utilities;

using WBizLogics;
using WMsg;
using Workflow;


namespace Transmittal
{
    public partial class frmTransmittal : System.Windows.Forms.Form
    {
        /// <summary>
        /// Reads only row 0 of table 0 of voDS. Form fields such as iLCSType, iLCSRevId,
        /// iLcsUseExs, dtpCrOn, iTransDocType and the two release cache options are written here
        /// and kept for other methods of the form. Any exception in the body is reported to the
        /// user and logged rather than rethrown.
        /// </summary>
        public void ShowTransmittalDetails(System.Data.DataSet voDS)
        {
            DataSet oDs = null;
            // A one-element query array, because oTools.GetData takes an array of queries; it is
            // reused for the recipient query and then for the document query.
            string[] sRetrQry = new string[1];
            int iRet;
            string sErrMsg = string.Empty;
            string sReceiverUser = string.Empty;
            long lTransId;

            try
            {
                // The screen is cleared first, so the recipient boxes below are built by appending
                // to whatever text ClearScreen leaves in them.
                ClearScreen();
                // Nothing is filled unless GetDataSetStatus returns a positive value for voDS;
                // otherwise the form stays as ClearScreen left it and no query is run.
                if (oTools.GetDataSetStatus(ref voDS, "") > 0)
                {
                    txtTN.Text = voDS.Tables[0].Rows[0]["TRANS_REF_NO"].ToString();
                    // TRANS_ID is kept in the Tag of the number box, and every query below is
                    // built from it.
                    txtTN.Tag = voDS.Tables[0].Rows[0]["TRANS_ID"].ToString().Trim();
                    // TryParse leaves lTransId at 0 if the tag is not a whole number, so the
                    // queries then ask for TRANS_ID=0.
                    long.TryParse(txtTN.Tag.ToString(), out lTransId);

                    txtON.Text = voDS.Tables[0].Rows[0]["ORDER_NO"].ToString();
                    // A PROJECT_ID of -1 is stored in the tag as the integer -2; any other value
                    // is stored as its string, so readers of txtON.Tag get an int in one case and
                    // a string in the other.
                    if (Convert.ToInt32(voDS.Tables[0].Rows[0]["PROJECT_ID"].ToString()) == -1)
                        txtON.Tag = -2;
                    else
                        txtON.Tag = voDS.Tables[0].Rows[0]["PROJECT_ID"].ToString();
                    // CREATED_ON_SYS is optional in the dataset; the label is shown, and its Tag
                    // set to 1, only when the column exists and holds a value.
                    if ((voDS.Tables[0].Columns.Contains("CREATED_ON_SYS") && voDS.Tables[0].Rows[0]["CREATED_ON_SYS"].ToString().Length > 0))
                    {
                        string strCreatedSys = string.Empty;
                        strCreatedSys = voDS.Tables[0].Rows[0]["CREATED_ON_SYS"].ToString();
                        // The value is parsed with Convert.ToDateTime under the current culture
                        // and shown in the application's local date-time format.
                        lblCreatedOn.Text = "Created On (System Generated):  " + Convert.ToDateTime(strCreatedSys).ToString(oTools.sLocalDateTimeFormat);
                        lblCreatedOn.Visible = true;
                        lblCreatedOn.Tag = 1;
                    }
                    txtDescription.Text = voDS.Tables[0].Rows[0]["TRANS_DESC"].ToString();
                    // The description passes through CarrigeReturn before it is shown, as the
                    // remarks and the later remarks box do.
                    txtDescription.Text = CarrigeReturn(txtDescription.Text);

                    // REMARKS is read only when the column is present, so datasets without it
                    // leave the remarks box as cleared.
                    if (voDS != null && voDS.Tables.Count > 0 && voDS.Tables[0].Columns.Contains("REMARKS"))
                    {
                        txtTransRemarks.Text = voDS.Tables[0].Rows[0]["REMARKS"].ToString();
                        txtTransRemarks.Text = CarrigeReturn(txtTransRemarks.Text);
                    }
                    // The LEFT JOIN on LOGIN_NAME keeps recipients that have no user record; for
                    // them USER_NAME comes back empty and only the id is shown.
                    sRetrQry[0] = "*, SELECT  TTC.TRANS_ID,TTC.USER_ID,TTC.TO_CC_DL,TTC.NO_OF_COPIES,UM.USER_NAME  FROM TRANS_TO_CC_DL_DET TTC LEFT JOIN USER_MSTR UM  ON UM.LOGIN_NAME=TTC.USER_ID WHERE TRANS_ID=" + lTransId.ToString();
                    // A negative return means the query failed; the error text is added to the
                    // message and the method stops, leaving the header fields already filled.
                    iRet = oTools.GetData(oTools.Native, sRetrQry, ref oDs, ref sErrMsg);
                    if (iRet < 0)
                    {
                        MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_1485"), 1900110, true) + sErrMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        oDs = null;
                        return;
                    }

                    if (oDs.Tables[0].Rows.Count > 0)
                    {
                        // Each recipient is shown as its trimmed USER_ID, with the user name in
                        // brackets when one exists, for example "u7(Name)", and sorted into a box
                        // by TO_CC_DL.
                        for (int iNoOffLOfUser = 0; iNoOffLOfUser < oDs.Tables[0].Rows.Count; iNoOffLOfUser++)
                        {
                            sReceiverUser = oDs.Tables[0].Rows[iNoOffLOfUser]["USER_ID"].ToString().Trim();
                            if (oDs.Tables[0].Rows[iNoOffLOfUser]["USER_NAME"].ToString() != string.Empty)
                                sReceiverUser = sReceiverUser + "(" + oDs.Tables[0].Rows[iNoOffLOfUser]["USER_NAME"].ToString() + ")";

                            // Codes are compared as trimmed text: "0" goes to the To box, "2" to
                            // the distribution box and "1" to the CC box; any other code is not
                            // shown.
                            if (oDs.Tables[0].Rows[iNoOffLOfUser]["TO_CC_DL"].ToString().Trim() == "0")
                                txtToUers.Text = txtToUers.Text + ";" + sReceiverUser;
                            else if (oDs.Tables[0].Rows[iNoOffLOfUser]["TO_CC_DL"].ToString().Trim() == "2")
                            {
                                txtDisUser.Text = txtDisUser.Text + ";" + sReceiverUser;

                            }
                            else if (oDs.Tables[0].Rows[iNoOffLOfUser]["TO_CC_DL"].ToString().Trim() == "1")
                                txtCCUsers.Text = txtCCUsers.Text + ";" + sReceiverUser;

                        }
                        // Every append puts ";" before the entry, so each box starts with one
                        // separator; Substring(1) drops it, turning ";u1;u2(Name)" into
                        // "u1;u2(Name)". A box whose trimmed text has length 1 or less is left as
                        // is.
                        if (txtToUers.Text.Trim().Length > 1)
                        {
                            txtToUers.Text = txtToUers.Text.Substring(1);
                        }
                        if (txtDisUser.Text.Trim().Length > 1)
                        {
                            txtDisUser.Text = txtDisUser.Text.Substring(1);
                        }
                        if (txtCCUsers.Text.Trim().Length > 1)
                        {
                            txtCCUsers.Text = txtCCUsers.Text.Substring(1);
                        }
                        // The recipient dataset is dropped so the document query further down is
                        // not filled into it.
                        oDs = null;
                    }

                    // The second remarks box is filled from TRANS_DESC, the same field as the
                    // description box.
                    txtRemarks.Text = voDS.Tables[0].Rows[0]["TRANS_DESC"].ToString();
                    txtRemarks.Text = CarrigeReturn(txtRemarks.Text);



                    // The combo is enabled only while its selection is set and is disabled again
                    // right after, so the category is shown but cannot be changed.
                    cboTC.Enabled = true;
                    int iTransCategory = Convert.ToInt32(voDS.Tables[0].Rows[0]["TRANS_CATEGORY"].ToString());
                    if (iTransCategory == 1)
                    {
                        cboTC.SelectedIndex = 2;
                    }
                    else
                    {
                        cboTC.SelectedValue = 1;
                    }
                    // The combo ends on the item whose value equals TRANS_CATEGORY read from the
                    // row.
                    cboTC.SelectedValue = iTransCategory;
                    cboTC.Enabled = false;

                    // iLCSType is set only when STATUS_TYPE has a value; an empty value keeps the
                    // field's previous value.
                    if (voDS.Tables[0].Rows[0]["STATUS_TYPE"].ToString() != "")
                    {
                        iLCSType = Convert.ToInt32(voDS.Tables[0].Rows[0]["STATUS_TYPE"].ToString());
                    }

                    if (voDS.Tables[0].Rows[0]["LCS_CODE"].ToString() != "")
                    {
                        txtLCS.Tag = voDS.Tables[0].Rows[0]["LCS_CODE"].ToString();
                    }
                    if (voDS.Tables[0].Rows[0]["STATUS_DESC"].ToString() != "")
                    {
                        txtLCS.Text = voDS.Tables[0].Rows[0]["STATUS_DESC"].ToString();
                    }

                    // The project revision series is used when PROJ_REV_SERIES_ID has a value;
                    // REV_SERIES_ID is read only when the project value is empty. A negative value
                    // in either case leaves iLCSRevId unchanged, and a negative project value does
                    // not fall back to REV_SERIES_ID.
                    if (voDS.Tables[0].Rows[0]["PROJ_REV_SERIES_ID"].ToString() != "")
                    {
                        if (Convert.ToInt32(voDS.Tables[0].Rows[0]["PROJ_REV_SERIES_ID"].ToString()) >= 0)
                        {
                            iLCSRevId = Convert.ToInt32(voDS.Tables[0].Rows[0]["PROJ_REV_SERIES_ID"].ToString());
                        }
                    }
                    else
                    {
                        if (voDS.Tables[0].Rows[0]["REV_SERIES_ID"].ToString() != "")
                        {
                            if (Convert.ToInt32(voDS.Tables[0].Rows[0]["REV_SERIES_ID"].ToString()) >= 0)
                            {
                                iLCSRevId = Convert.ToInt32(voDS.Tables[0].Rows[0]["REV_SERIES_ID"].ToString());
                            }
                        }
                    }
                    // USE_EXT_REV_SERIES is optional; when it is missing or empty iLcsUseExs keeps
                    // its previous value.
                    if (voDS.Tables[0].Columns.Contains("USE_EXT_REV_SERIES"))
                    {
                        if ((voDS.Tables[0].Rows[0]["USE_EXT_REV_SERIES"].ToString() != String.Empty))
                            iLcsUseExs = Convert.ToInt32(voDS.Tables[0].Rows[0]["USE_EXT_REV_SERIES"].ToString());
                    }
                    // The type code goes into both Text and Tag, while the type id is held in
                    // AccessibleName.
                    txtTT.Text = voDS.Tables[0].Rows[0]["TRANS_TYPE_CODE"].ToString();
                    txtTT.Tag = voDS.Tables[0].Rows[0]["TRANS_TYPE_CODE"].ToString();
                    txtTT.AccessibleName = voDS.Tables[0].Rows[0]["TRANS_TYPE_ID"].ToString();


                    // CollectTransmittalDetails runs only when a transmittal type code is present,
                    // and after the type fields are set; its error text goes into sErrMsg, but its
                    // return value is not checked here.
                    if (txtTT.Text.ToString().Length > 0)
                    {
                        CollectTransmittalDetails(ref sErrMsg);
                    }


                    txtRB.Text = voDS.Tables[0].Rows[0]["RELEASED_BY"].ToString();
                    txtCB.Text = voDS.Tables[0].Rows[0]["CREATED_BY"].ToString();
                    // CREATED_ON is required here and shown as two-digit day, English three-letter
                    // month and four-digit year, using en-US so the month name does not follow the
                    // user's culture.
                    txtCO.Text = Convert.ToDateTime(voDS.Tables[0].Rows[0]["CREATED_ON"].ToString()).ToString("dd/MMM/yyyy", CultureInfo.CreateSpecificCulture("en-US"));

                    if (voDS.Tables[0].Rows[0]["RELEASED_ON"].ToString() != "")
                        txtRO.Text = Convert.ToDateTime(voDS.Tables[0].Rows[0]["RELEASED_ON"].ToString()).ToString("dd/MMM/yyyy", CultureInfo.CreateSpecificCulture("en-US"));
                    // The trimmed TRANS_STATUS code in txtStatus.Tag chooses the branch below: "2"
                    // acknowledged, "1" released, "3" deleted, and any other value not released.
                    txtStatus.Tag = voDS.Tables[0].Rows[0]["TRANS_STATUS"].ToString().Trim();


                    // Client and vendor document numbers start read-only; no branch below makes
                    // them editable again.
                    gcolCLIENT_DOC_NO.OptionsColumn.AllowEdit = false;
                    gcolVENDOR_DOC_NO.OptionsColumn.AllowEdit = false;
                    // Routing on release is editable only when the category combo shows GENERAL,
                    // compared without regard to case; the released branch turns it off again.
                    if (cboTC.Text.ToUpper() == "GENERAL")
                    {
                        gcolRouteOnRelease.OptionsColumn.AllowEdit = true;
                    }
                    else
                    {
                        gcolRouteOnRelease.OptionsColumn.AllowEdit = false;
                    }
                    // In the acknowledged state the date pickers show the stored dates, but their
                    // Enabled state is not changed here.
                    if (txtStatus.Tag.ToString().Trim() == "2")
                    {
                        txtStatus.Text = "ACKNOWLEDGED";
                        gcolCLIENT_DOC_NO.OptionsColumn.AllowEdit = false;
                        gcolVENDOR_DOC_NO.OptionsColumn.AllowEdit = false;
                        btnLCS.Enabled = false;
                        if (!voDS.Tables[0].Rows[0]["CREATED_ON"].ToString().Equals(string.Empty))
                        {
                            dtpCreatedOn.Value = Convert.ToDateTime(voDS.Tables[0].Rows[0]["CREATED_ON"].ToString());

                        }
                        if (!voDS.Tables[0].Rows[0]["RELEASED_ON"].ToString().Equals(string.Empty))
                        {
                            dtpReleasedOn.Value = Convert.ToDateTime(voDS.Tables[0].Rows[0]["RELEASED_ON"].ToString());
                        }


                    }
                    else if (txtStatus.Tag.ToString().Trim() == "1")//Released
                    {
                        txtStatus.Text = "RELEASED";

                        gcolCLIENT_DOC_NO.OptionsColumn.AllowEdit = false;
                        gcolVENDOR_DOC_NO.OptionsColumn.AllowEdit = false;
                        gcolAPR_REQ_CODE.OptionsColumn.AllowEdit = false;
                        gcolRouteOnRelease.OptionsColumn.AllowEdit = false;
                        btnLCS.Enabled = false;

                        dtpCreatedOn.Enabled = false;
                        dtpReleasedOn.Enabled = false;


                        if (!voDS.Tables[0].Rows[0]["CREATED_ON"].ToString().Equals(string.Empty))
                        {
                            dtpCreatedOn.Value = Convert.ToDateTime(voDS.Tables[0].Rows[0]["CREATED_ON"].ToString());
                            // dtpCrOn keeps the creation date only in the released state; the
                            // other branches leave it untouched.
                            dtpCrOn = Convert.ToDateTime(voDS.Tables[0].Rows[0]["CREATED_ON"].ToString());
                        }
                        if (!voDS.Tables[0].Rows[0]["RELEASED_ON"].ToString().Equals(string.Empty))
                        {
                            dtpReleasedOn.Value = Convert.ToDateTime(voDS.Tables[0].Rows[0]["RELEASED_ON"].ToString());

                        }
                    }
                    else if (txtStatus.Tag.ToString().Trim() == "3")
                    {
                        // The deleted state takes its display text from cTransCat.sStatusDeleted
                        // and also turns off the Edit button.
                        txtStatus.Text = cTransCat.sStatusDeleted;

                        gcolVENDOR_DOC_NO.OptionsColumn.AllowEdit = false;
                        gcolCLIENT_DOC_NO.OptionsColumn.AllowEdit = false;
                        btnLCS.Enabled = false;
                        btnEdit.Enabled = false;

                    }
                    else
                    {
                        // This text is compared again further down to decide whether expected
                        // receive-back dates are filled, so both places must use the same literal.
                        txtStatus.Text = "NOT RELEASED";
                        btnLCS.Enabled = true;
                        cmdAI.Enabled = true;
                        cmdDelete.Enabled = true;
                        cmdDI.Enabled = true;
                        cmdDL.Enabled = true;
                        cmdON.Enabled = true;
                        cmdRelease.Enabled = true;
                        cmdSave.Enabled = true;
                        cmdTo.Enabled = true;
                        cmdCC.Enabled = true;
                        btnGenerateTrnNo.Enabled = true;
                        cmdTT.Enabled = true;
                        btnClearTransType.Enabled = true;


                        // While not released, the creation date stays fixed and only the release
                        // date picker can be changed.
                        dtpCreatedOn.Enabled = false;
                        dtpReleasedOn.Enabled = true;
                        tsmiCirculationDetails.Enabled = true;



                        if (!voDS.Tables[0].Rows[0]["CREATED_ON"].ToString().Equals(string.Empty))
                        {
                            dtpCreatedOn.Value = Convert.ToDateTime(voDS.Tables[0].Rows[0]["CREATED_ON"].ToString());
                        }
                        if (!voDS.Tables[0].Rows[0]["RELEASED_ON"].ToString().Equals(string.Empty))
                        {
                            dtpReleasedOn.Value = Convert.ToDateTime(voDS.Tables[0].Rows[0]["RELEASED_ON"].ToString());
                        }

                    }
                    // oDs is cleared again so the document query below fills a new dataset.
                    oDs = null;
                    // GetTransStatus(true) chooses the query. When it is positive, document fields
                    // come from the TRANS_DOC_DET row itself, joined to DOC_INFO by IDOC_ID only.
                    // Otherwise they come from DOC_INFO when its INT_REV_NO matches, unioned with
                    // DOC_INFO_REV rows for the matching revision. Both queries are ordered by
                    // SL_NO.
                    if (GetTransStatus(true) > 0)
                    {
                        // The CASE ISNULL expressions take the user revision value, series and
                        // index from the transmittal row and fall back to DOC_INFO when the row
                        // holds an empty string or 0.
                        sRetrQry[0] = "*,(SELECT TRANS_DOC_DET.TRANS_ID, TRANS_DOC_DET.IDOC_ID, TRANS_DOC_DET.INT_REV_NO,TRANS_DOC_DET.DOC_STATUS, TRANS_DOC_DET.COPIES, TRANS_DOC_DET.REMARKS, TRANS_DOC_DET.LAST_EDITED_BY,TRANS_DOC_DET.ORIGIN_TYPE,TRANS_DOC_DET.ORIGIN_NAME,  TRANS_DOC_DET.LAST_EDITED_ON, TRANS_DOC_DET.INT_APPR_STATUS_CODE APP_STAT_CODE_CLIENT,isnull(TRANS_DOC_DET.USER_REV_NO_STATUS,0) as IS_LCS_USER_REV_NO_OVERRIDEN ,TRANS_DOC_DET.OVERRIDEN_BY,  TRANS_DOC_DET.QUEUE_ID,TRANS_DOC_DET.PRINT_SIZE,(SELECT DOC_SIZE_MSTR.SHT_DESC FROM DOC_SIZE_MSTR WHERE DOC_SIZE_MSTR.SHT_SIZE = TRANS_DOC_DET.PRINT_SIZE) AS PRINT_DESC, TRANS_DOC_DET.SHEET_NO AS SHEET_NO,TRANS_DOC_DET.SHEET_SIZE AS SHEET_SIZE,TRANS_DOC_DET.NO_OF_SHEETS AS NO_OF_SHEETS,(SELECT DOC_SIZE_MSTR.SHT_DESC FROM DOC_SIZE_MSTR WHERE DOC_SIZE_MSTR.SHT_SIZE = TRANS_DOC_DET.SHEET_SIZE) AS SHEET_DESC, TRANS_DOC_DET.APR_REQ_CODE,TRANS_DOC_DET.REV_NO_VALUE, TRANS_DOC_DET.DOC_DESCRIPTION,  TRANS_DOC_DET.CLIENT_DOC_NO, TRANS_DOC_DET.VENDOR_DOC_NO, DOC_INFO.FILE_ID,FI.ORIGINAL_F_NAME,DOC_INFO.EXT_AGENCY_TRN_NO,DOC_INFO.EXT_AGENCY_TRN_RCPT_DATE,GENEALOGY.GENEALOGY_STRING,  CASE ISNULL( TRANS_DOC_DET.USER_REV_NO_VALUE,'')when '' then  TRANS_DOC_DET.REV_NO_VALUE else TRANS_DOC_DET.USER_REV_NO_VALUE end as USER_REV_NO_VALUE, CASE ISNULL( TRANS_DOC_DET.USER_REV_SERIES_ID,0)when 0 then  DOC_INFO.USER_REV_SERIES_ID else TRANS_DOC_DET.USER_REV_SERIES_ID end as USER_REV_SERIES_ID, CASE ISNULL( TRANS_DOC_DET.USER_REV_NO_INDEX,0)when 0 then  DOC_INFO.USER_REV_NO_INDEX else TRANS_DOC_DET.USER_REV_NO_INDEX end as USER_REV_NO_INDEX, TRANS_DOC_DET.ROUTE_ON_RELEASE,TRANS_DOC_DET.SL_NO,TRANS_DOC_DET.EXPECTED_RCPT_DATE,  TRANS_DOC_DET.DOC_NO,TRANS_DOC_DET.VERSION_NO,TRANS_DOC_DET.EXPECTED_RECEIVE_BACK_DATE,TRANS_DOC_DET.PREV_REV_NO_VALUE,TRANS_DOC_DET.PREV_CLIENT_APPROVAL_STATUS_CODE FROM TRANS_DOC_DET INNER JOIN DOC_INFO ON  TRANS_DOC_DET.IDOC_ID = DOC_INFO.IDOC_ID  INNER JOIN  GENEALOGY ON DOC_INFO.GENO_KEY = GENEALOGY.GENO_KEY  INNER JOIN FILE_INDEX FI ON DOC_INFO.FILE_ID = FI.FILE_ID where TRANS_DOC_DET.TRANS_ID = " + lTransId.ToString() + ") ORDER BY SL_NO";
                    }
                    else
                    {

                        sRetrQry[0] = "*,(SELECT TRANS_DOC_DET.TRANS_ID, TRANS_DOC_DET.IDOC_ID, TRANS_DOC_DET.INT_REV_NO,TRANS_DOC_DET.DOC_STATUS, TRANS_DOC_DET.COPIES, TRANS_DOC_DET.REMARKS, TRANS_DOC_DET.LAST_EDITED_BY,TRANS_DOC_DET.SL_NO, TRANS_DOC_DET.LAST_EDITED_ON, TRANS_DOC_DET.INT_APPR_STATUS_CODE APP_STAT_CODE_CLIENT,  TRANS_DOC_DET.USER_REV_NO_VALUE,TRANS_DOC_DET.ROUTE_ON_RELEASE,isnull(TRANS_DOC_DET.USER_REV_NO_STATUS,0) as IS_LCS_USER_REV_NO_OVERRIDEN ,  ISNULL (DOC_INFO.OVERRIDEN_BY,TRANS_DOC_DET.OVERRIDEN_BY) AS OVERRIDEN_BY, CASE ISNULL( TRANS_DOC_DET.USER_REV_SERIES_ID,0)when 0 then  DOC_INFO.USER_REV_SERIES_ID else TRANS_DOC_DET.USER_REV_SERIES_ID end as USER_REV_SERIES_ID, CASE ISNULL( TRANS_DOC_DET.USER_REV_NO_INDEX,0)when 0 then  DOC_INFO.USER_REV_NO_INDEX else TRANS_DOC_DET.USER_REV_NO_INDEX end as USER_REV_NO_INDEX, TRANS_DOC_DET.QUEUE_ID,TRANS_DOC_DET.PRINT_SIZE,(SELECT DOC_SIZE_MSTR.SHT_DESC FROM DOC_SIZE_MSTR WHERE DOC_SIZE_MSTR.SHT_SIZE = TRANS_DOC_DET.PRINT_SIZE) AS PRINT_DESC,DOC_INFO.APR_REQ_CODE,DOC_INFO.REV_NO_VALUE, DOC_INFO.DOC_DESCRIPTION, DOC_INFO.DOC_DESCRIPTION,DOC_INFO.SHEET_NO AS SHEET_NO,DOC_INFO.SHEET_SIZE AS SHEET_SIZE,DOC_INFO.NO_OF_SHEETS AS NO_OF_SHEETS,DOC_SIZE_MSTR.SHT_DESC AS SHEET_DESC, DOC_INFO.DOC_NO,DOC_INFO.CLIENT_DOC_NO,DOC_INFO.VENDOR_DOC_NO,TRANS_DOC_DET.VERSION_NO , DOC_INFO.FILE_ID, FI.ORIGINAL_F_NAME,DOC_INFO.EXT_AGENCY_TRN_NO,DOC_INFO.EXT_AGENCY_TRN_RCPT_DATE,DOC_INFO.EXPECTED_RCPT_DATE,GENEALOGY.GENEALOGY_STRING,TRANS_DOC_DET.ORIGIN_TYPE,TRANS_DOC_DET.ORIGIN_NAME, TRANS_DOC_DET.EXPECTED_RECEIVE_BACK_DATE,TRANS_DOC_DET.PREV_REV_NO_VALUE,TRANS_DOC_DET.PREV_CLIENT_APPROVAL_STATUS_CODE FROM TRANS_DOC_DET INNER JOIN DOC_INFO ON  TRANS_DOC_DET.IDOC_ID = DOC_INFO.IDOC_ID and TRANS_DOC_DET.INT_REV_NO = DOC_INFO.INT_REV_NO INNER JOIN GENEALOGY ON DOC_INFO.GENO_KEY = GENEALOGY.GENO_KEY  INNER JOIN FILE_INDEX FI ON DOC_INFO.FILE_ID = FI.FILE_ID  LEFT JOIN DOC_SIZE_MSTR ON DOC_INFO.SHEET_SIZE = DOC_SIZE_MSTR.SHT_SIZE where TRANS_DOC_DET.TRANS_ID = " + lTransId.ToString() + " UNION  SELECT TRANS_DOC_DET.TRANS_ID, TRANS_DOC_DET.IDOC_ID, TRANS_DOC_DET.INT_REV_NO,TRANS_DOC_DET.DOC_STATUS, TRANS_DOC_DET.COPIES, TRANS_DOC_DET.REMARKS, TRANS_DOC_DET.LAST_EDITED_BY,TRANS_DOC_DET.SL_NO,  TRANS_DOC_DET.LAST_EDITED_ON, TRANS_DOC_DET.INT_APPR_STATUS_CODE APP_STAT_CODE_CLIENT,  TRANS_DOC_DET.USER_REV_NO_VALUE,TRANS_DOC_DET.ROUTE_ON_RELEASE,isnull(DOC_INFO.USER_REV_NO_STATUS,0) as IS_LCS_USER_REV_NO_OVERRIDEN ,  ISNULL (DOC_INFO.OVERRIDEN_BY,TRANS_DOC_DET.OVERRIDEN_BY) AS OVERRIDEN_BY,  CASE ISNULL( TRANS_DOC_DET.USER_REV_SERIES_ID,0)when 0 then  DOC_INFO.USER_REV_SERIES_ID else TRANS_DOC_DET.USER_REV_SERIES_ID end as USER_REV_SERIES_ID, CASE ISNULL( TRANS_DOC_DET.USER_REV_NO_INDEX,0)when 0 then  DOC_INFO.USER_REV_NO_INDEX else TRANS_DOC_DET.USER_REV_NO_INDEX end as USER_REV_NO_INDEX, TRANS_DOC_DET.QUEUE_ID,TRANS_DOC_DET.PRINT_SIZE,(SELECT DOC_SIZE_MSTR.SHT_DESC FROM DOC_SIZE_MSTR WHERE DOC_SIZE_MSTR.SHT_SIZE = TRANS_DOC_DET.PRINT_SIZE) AS PRINT_DESC, DOC_INFO_REV.APR_REQ_CODE,DOC_INFO_REV.REV_NO_VALUE, DOC_INFO_REV.DOC_DESCRIPTION,  DOC_INFO.DOC_DESCRIPTION,DOC_INFO_REV.SHEET_NO AS SHEET_NO,DOC_INFO_REV.SHEET_SIZE AS SHEET_SIZE,DOC_INFO_REV.NO_OF_SHEETS AS NO_OF_SHEETS,DOC_SIZE_MSTR.SHT_DESC AS SHEET_DESC, DOC_INFO_REV.DOC_NO,DOC_INFO.CLIENT_DOC_NO,DOC_INFO.VENDOR_DOC_NO,TRANS_DOC_DET.VERSION_NO, DOC_INFO_REV.FILE_ID, FI.ORIGINAL_F_NAME,DOC_INFO_REV.EXT_AGENCY_TRN_NO,DOC_INFO_REV.EXT_AGENCY_TRN_RCPT_DATE,DOC_INFO.EXPECTED_RCPT_DATE,GENEALOGY.GENEALOGY_STRING,TRANS_DOC_DET.ORIGIN_TYPE,TRANS_DOC_DET.ORIGIN_NAME,  TRANS_DOC_DET.EXPECTED_RECEIVE_BACK_DATE,TRANS_DOC_DET.PREV_REV_NO_VALUE,TRANS_DOC_DET.PREV_CLIENT_APPROVAL_STATUS_CODE FROM TRANS_DOC_DET INNER JOIN DOC_INFO_REV ON  TRANS_DOC_DET.IDOC_ID = DOC_INFO_REV.IDOC_ID and TRANS_DOC_DET.INT_REV_NO = DOC_INFO_REV.INT_REV_NO  INNER JOIN GENEALOGY ON DOC_INFO_REV.GENO_KEY = GENEALOGY.GENO_KEY  INNER JOIN FILE_INDEX FI ON DOC_INFO_REV.FILE_ID = FI.FILE_ID LEFT JOIN DOC_INFO ON  TRANS_DOC_DET.IDOC_ID = DOC_INFO.IDOC_ID LEFT JOIN DOC_SIZE_MSTR ON DOC_INFO_REV.SHEET_SIZE = DOC_SIZE_MSTR.SHT_SIZE where TRANS_DOC_DET.TRANS_ID = " + lTransId.ToString() + ") ORDER BY SL_NO";

                    }

                    // On failure the method shows the error and returns; the header and recipients
                    // stay filled, but the grid is not bound.
                    iRet = oTools.GetData(oTools.Native, sRetrQry, ref oDs, ref sErrMsg);
                    if (iRet < 0)
                    {
                        MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_1492"), 1900111, true) + sErrMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }


                    // Only not-released transmittals get a computed expected receive-back date;
                    // the column is added when missing so the loop can write to it.
                    if (txtStatus.Text.Equals("NOT RELEASED"))
                    {
                        if (!oDs.Tables[0].Columns.Contains("EXPECTED_RECEIVE_BACK_DATE"))
                            oDs.Tables[0].Columns.Add("EXPECTED_RECEIVE_BACK_DATE", typeof(DateTime));

                        string sTransExprieyDate = string.Empty;

                        // A return of -1 means no date could be worked out, and every row is left
                        // as loaded.
                        iRet = CalculateExpectedReceiveBackDate(ref sTransExprieyDate, ref sErrMsg);
                        if (iRet != -1)
                        {
                            foreach (DataRow drow in oDs.Tables[0].Rows)
                            {
                                // A row is filled only when its own EXPECTED_RECEIVE_BACK_DATE is
                                // empty and a date came back, so dates already stored on a
                                // document are kept.
                                if (sTransExprieyDate != null && sTransExprieyDate.Trim().Length > 0 && drow["EXPECTED_RECEIVE_BACK_DATE"].ToString().Length == 0)
                                {
                                    // The value is stored as a date without its time part, so it
                                    // does not depend on text parsing under the current culture.
                                    drow["EXPECTED_RECEIVE_BACK_DATE"] = Convert.ToDateTime(sTransExprieyDate).Date;

                                }
                            }
                        }
                    }
                    // The work columns and the grid binding are set up only when at least one
                    // document row came back; with no rows the grid keeps its previous data
                    // source.
                    if (oDs.Tables[0].Rows.Count > 0)
                    {
                        // UPDATE_STATUS is an Int32 column that defaults to 0 for every loaded
                        // row.
                        DataColumn column = new DataColumn();
                        column.ColumnName = "UPDATE_STATUS";
                        column.DataType = System.Type.GetType("System.Int32");
                        column.DefaultValue = 0;
                        oDs.Tables[0].Columns.Add(column);
                        if (!oDs.Tables[0].Columns.Contains("IS_NEWLY_ADDED"))
                            oDs.Tables[0].Columns.Add("IS_NEWLY_ADDED", typeof(System.Int32));

                        // Every loaded row is marked as not newly added, as opposed to rows that
                        // are added later in the session.
                        foreach (DataRow dr in oDs.Tables[0].Rows)
                            dr["IS_NEWLY_ADDED"] = 0;

                        // AcceptChanges marks all rows Unchanged, so the filled dates, the flags
                        // above and the columns added so far do not count as user edits in later
                        // row-state checks.
                        oDs.Tables[0].AcceptChanges();

                        // CarrigeReturn runs on the whole table after AcceptChanges, so any value
                        // it changes leaves that row in the Modified state.
                        CarrigeReturn(oDs.Tables[0]);

                        // EXT_LCS_USER_REV_NO is added as a string column and filled from the
                        // batch of queries below; it is added after AcceptChanges, so filling it
                        // marks the rows as Modified.
                        if (!oDs.Tables[0].Columns.Contains("EXT_LCS_USER_REV_NO"))
                        {
                            oDs.Tables[0].Columns.Add("EXT_LCS_USER_REV_NO");
                        }

                        string strErr = string.Empty;
                        int iNoOfRows = oDs.Tables[0].Rows.Count;
                        DataSet oDsTemp = new DataSet();
                        // One query is built per document row, all sent in a single GetData call;
                        // a row whose IDOC_ID does not parse is queried with IDOC_ID 0.
                        String[] sRetrQryTemp = new String[iNoOfRows];
                        Int32 i;
                        for (i = 0; i < iNoOfRows; i++)
                        {
                            DataRow dtrow = oDs.Tables[0].Rows[i];
                            long lIdocId;
                            long.TryParse(dtrow["IDOC_ID"].ToString(), out lIdocId);
                            // EXT_USER_RENO is USER_REV_NO_VALUE from DOC_INFO when it is neither
                            // null nor empty, and REV_NO_VALUE otherwise.
                            sRetrQryTemp[i] = "*,SELECT IDOC_ID,CASE WHEN ISNULL(USER_REV_NO_VALUE,'')='' THEN REV_NO_VALUE ELSE USER_REV_NO_VALUE END AS EXT_USER_RENO FROM DOC_INFO WHERE IDOC_ID = " + lIdocId.ToString();
                        }

                        // Any return other than 1 is turned into an exception with the error text,
                        // and the catch block below reports it.
                        if (oTools.GetData(oTools.Native, sRetrQryTemp, ref oDsTemp, ref strErr) != 1)
                        {
                            throw (new Exception(strErr));
                        }


                        // A per-row query that returned no row is skipped, and its documents keep
                        // an empty value.
                        if (oDsTemp != null && oDsTemp.Tables.Count > 0)
                        {
                            // Result table i is read as the answer to query i, so the order of the
                            // tables must follow the order of the rows.
                            for (i = 0; i < iNoOfRows; i++)
                            {
                                if (i >= oDsTemp.Tables.Count || oDsTemp.Tables[i].Rows.Count == 0)
                                    continue;
                                // The match uses Select on IDOC_ID, so every grid row with that
                                // document id gets the same value, not only row i.
                                foreach (DataRow rowTemp in oDs.Tables[0].Select("IDOC_ID=" + int.Parse(oDsTemp.Tables[i].Rows[0]["IDOC_ID"].ToString()).ToString()))
                                {
                                    rowTemp["EXT_LCS_USER_REV_NO"] = oDsTemp.Tables[i].Rows[0]["EXT_USER_RENO"].ToString();
                                }
                            }
                        }
                        // The grid shows the table's DefaultView, while oDtTransDocs keeps a
                        // separate copy of the rows as they were loaded; later edits in the grid
                        // do not reach that copy.
                        gcTransDocs.DataSource = oDs.Tables[0].DefaultView;
                        oDtTransDocs = oDs.Tables[0].Copy();

                        if (oDs != null && oDs.Tables.Count > 0)
                        {
                            DataTable dtCopy = oDs.Tables[0].Copy();
                            // The release check runs on another copy, so columns it adds, such as
                            // HAS_WF, do not appear in the grid's table.
                            oTools.oIShowObj.ValidateReleaseTransDocs(ref dtCopy, ref sErrMsg);
                            if (dtCopy.Columns.Contains("HAS_WF"))
                            {
                                // If every row has HAS_WF true, the transmittal is type 1:
                                // documents can be added only from the workspace, and both release
                                // cache options become 4.
                                DataRow[] dr = dtCopy.Select("HAS_WF=True");
                                if (dr.Length == dtCopy.Rows.Count)
                                {
                                    iTransDocType = 1;
                                    cmdFromWorkspace.Enabled = true;
                                    cmdDocSearch.Enabled = false;

                                    if (iReleaseCacheOptn != 4)
                                        iReleaseCacheOptn = 4;
                                    if (iFinalReleaseCacheOptn != 4)
                                        iFinalReleaseCacheOptn = 4;

                                }
                                // If every row has HAS_WF false, it is type 2, with document
                                // search in place of the workspace and both cache options set to
                                // 5. A mix of true and false matches neither test, so these fields
                                // keep their previous values.
                                dr = dtCopy.Select("HAS_WF=False");
                                if (dr.Length == dtCopy.Rows.Count)
                                {
                                    iTransDocType = 2;
                                    cmdFromWorkspace.Enabled = false;
                                    cmdDocSearch.Enabled = true;
                                    iReleaseCacheOptn = 5;
                                    iFinalReleaseCacheOptn = 5;
                                }
                            }
                        }
                    }

                    // The report tree and its commands are enabled in every status, once the
                    // dataset passed the status check at the start.
                    cboTC.Enabled = false;
                    xtlReport.Enabled = true;
                    tlcGenerateReport.Enabled = true;
                    tlcAttachReport.Enabled = true;
                    tlcDetach.Enabled = true;
                    tlcCopy.Enabled = true;
                    tlcview.Enabled = true;
                    tlcCheckinVerify.Enabled = true;
                    tlcCheckoutAndVerify.Enabled = true;
                }
            }
            catch (Exception exp)
            {
                // The message shows the text of the exception; logging is wrapped in its own try
                // so that a failure to log cannot raise a second exception from the handler.
                MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_1054"), 1900112, true) + exp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try
                {
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", this.Name, "Transmittal");
                }
                catch { }
            }
        }




    }

}
