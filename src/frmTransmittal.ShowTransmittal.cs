/*
 * Loads one transmittal into the form and sets which controls the user may use for it. If there
 * are unsaved changes, the user is asked first and may cancel, save or discard them.
 * GetTransmittalDetails returns a DataSet with named tables. The header table fills the header
 * controls, USER_INFO fills the recipient boxes, and DOC_DETAILS gets extra revision and status
 * columns from batched oTools.GetData queries before it is bound to gcTransDocs. Commands, grid
 * columns and the report and attachment trees are then enabled or disabled by transmittal status,
 * category, admin access and creator. Form fields such as iTransmittalId, iSavePending, iLCSRevId,
 * oDsLcsCopy, oDtTransDocs, oDsTranReport, oDsTranAttach and the release cache options are written
 * here for other methods to read. Any exception is shown in a message box and logged.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Globalization;


using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using WSecurity;
using WMsg;
using Document;
using DevExpress.XtraGrid.Columns;
using DevExpress.Utils;
using DevExpress.XtraNavBar;
using System.Diagnostics;


using System.Linq;
using System.Data.SqlClient;
using System.Security;
namespace Transmittal
{
    public partial class frmTransmittal : System.Windows.Forms.Form
    {
        /// <summary>
        /// iTmpTransId is the TRANS_ID to load. Control state is built in layers: a fixed set of
        /// edit commands is disabled at the start, a status branch turns some back on, and later
        /// blocks override that state again. When you change one block, check every later block
        /// that sets the same control.
        /// </summary>
        public void ShowTransmittal(int iTmpTransId)
        {

            try
            {
                string sTmpTranNo = string.Empty;
                int iDueDate = -1;
                int iTransStatus = -1;
                int iDocStatus = -1;
                string sMsgStr = string.Empty;
                string sTmpTranType = string.Empty;
                // The form-level id is updated before the unsaved-changes prompt, so it already
                // holds the new id even when the user chooses Cancel or Yes below.
                iTransmittalId = iTmpTransId;
                DataSet dstTransmittal = new DataSet();
                int iTmpSavePending = 0;
                string sTmpTN = string.Empty;
                dstTransmittal = new DataSet();
                string sLcsCode = string.Empty;
                int iTransCategory = 0;
                string sLcsdes = string.Empty;
                int iProjectId = -1;

                // iSavePending is copied here so it can be restored near the end, but only if the
                // transmittal that ends up loaded is the one that was already shown.
                iTmpSavePending = iSavePending;

                // txtTN.Tag holds the TRANS_ID of the transmittal currently shown (it is set from
                // TRANS_ID further down). sTmpTN keeps the old id for the save-pending comparison
                // at the end.
                if (txtTN.Tag != null && txtTN.Tag.ToString().Trim().Length > 0)
                {
                    sTmpTN = txtTN.Tag.ToString().Trim();
                }

                // With unsaved changes, a Yes/No/Cancel warning appears with No as the default
                // button. Cancel returns and leaves the form as it was. Yes calls
                // SaveTransmittal(1) and returns without loading the requested transmittal. No
                // goes on and replaces the form contents with the requested transmittal.
                if (iSavePending == 1)
                {
                    DialogResult oMBReturn = MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_3518"), 1900003, false), oTools.ApplicationName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);

                    if (oMBReturn == DialogResult.Cancel)
                    {
                        return;
                    }
                    else if (oMBReturn == DialogResult.Yes)
                    {
                        SaveTransmittal(1);
                        return;
                    }
                }            

                // These edit commands start disabled. Only the "not released" status branch below
                // turns them back on, so every other status, and a load that returns no rows,
                // leaves them off.
                cmdAI.Enabled = false;
                cmdDI.Enabled = false;
                cmdDL.Enabled = false;
                cmdON.Enabled = false;
                cmdRelease.Enabled = false;
                cmdSave.Enabled = false;
                cmdTo.Enabled = false;
                cmdCC.Enabled = false;
                btnGenerateTrnNo.Enabled = false;
                cmdTT.Enabled = false;
                btnDistributionList.Enabled = false;
                btnClearTransType.Enabled = false;
                tsmiCirculationDetails.Enabled = false;

                // Get Transmittal Details
                dstTransmittal = GetTransmittalDetails(iTransmittalId);
                // The whole header and document block runs only when the first table of the result
                // has at least one row. Otherwise the method goes straight to the report and
                // attachment logic with the controls as they were. The code below looks tables up
                // by name, so the DataSet must contain TRANSMITTAL_HEADER, DISTRIBUTION_OPTION,
                // USER_INFO, DOC_DETAILS, REPORT_DETAILS and ATTACHMENTS_DETAILS.
                if (dstTransmittal != null && dstTransmittal.Tables.Count > 0 && dstTransmittal.Tables[0].Rows.Count > 0)
                {
                    // If the first table has rows but the header table is empty, the method shows
                    // an invalid-number message, selects the text in txtTN and returns before any
                    // control is filled.
                    if (dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows.Count < 1)
                    {
                        MsgBox(oTools.GetMessage("Invalid Transmittal Number", 1900005, true));
                        txtTN.SelectAll();
                        return;
                    }

                    // A positive result from oTools.GetDataSetStatus enables the grid columns
                    // here. EnDisGrdCols is called again further down with values that depend on
                    // status, and those later calls decide the final state.
                    if (oTools.GetDataSetStatus(ref dstTransmittal, "") > 0)
                    {
                        EnDisGrdCols(true);
                    }

                    // A distribution list id above zero puts the id in the Tag and the description
                    // in the Text. Otherwise both are reset, so a list from the previously shown
                    // transmittal does not stay on screen.
                    if (oTools.ConvertToInt(dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["DISTRIBUTION_LIST_ID"].ToString()) > 0)
                    {
                        txtDistributionList.Tag = oTools.ConvertToInt(dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["DISTRIBUTION_LIST_ID"].ToString());
                        txtDistributionList.Text = dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["DIST_LIST_DESC"].ToString();                        
                    }
                    else
                    {
                        txtDistributionList.Tag = 0;
                        txtDistributionList.Text = string.Empty;                        
                    }
                    
                    // Text shows TRANS_REF_NO and Tag keeps TRANS_ID as a string. The later checks
                    // that ask whether a saved transmittal is loaded test this Tag, not the Text.
                    txtTN.Text = dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["TRANS_REF_NO"].ToString();
                    txtTN.Tag = dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["TRANS_ID"].ToString();
                    txtON.Text = dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["ORDER_NO"].ToString();
                    // A PROJECT_ID of -1 is stored in txtON.Tag as the int -2; any other value is
                    // stored as a string. Convert.ToInt32 throws on an empty PROJECT_ID, and the
                    // outer handler reports that exception.
                    if (Convert.ToInt32(dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["PROJECT_ID"].ToString()) == -1)
                        txtON.Tag = -2;
                    else
                        txtON.Tag = dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["PROJECT_ID"].ToString();
                    // TryParse sets iProjectId to 0 when parsing fails. A value of 0 takes the
                    // query without the ORDER_LCS join further down, because that join needs an id
                    // above zero.
                    int.TryParse(dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["PROJECT_ID"].ToString(), out iProjectId);

                    DataSet distributionOption = new DataSet();
                    // The DISTRIBUTION_OPTION table is copied because a DataTable can belong to
                    // only one DataSet. bindDistributionOption then builds the text shown in
                    // txtDistri from that copy.
                    distributionOption.Tables.Add(dstTransmittal.Tables["DISTRIBUTION_OPTION"].Copy());
                    txtDistri.Text = bindDistributionOption(distributionOption);

                    // The system-generated creation label is updated only when CREATED_ON_SYS
                    // exists and is not empty. In any other case this method does not touch the
                    // label, so it keeps its earlier visibility and Tag.
                    if (dstTransmittal.Tables["TRANSMITTAL_HEADER"].Columns.Contains("CREATED_ON_SYS") && dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["CREATED_ON_SYS"].ToString().Length > 0)
                    {
                        string sCrOn = string.Empty;
                        sCrOn = dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["CREATED_ON_SYS"].ToString();
                        // The label uses oTools.sLocalDateTimeFormat. The txtCO and txtRO boxes
                        // below use a fixed en-US format instead.
                        lblCreatedOn.Text = "Created On (System Generated):  " + Convert.ToDateTime(sCrOn).ToString(oTools.sLocalDateTimeFormat);
                        lblCreatedOn.Visible = true;
                        lblCreatedOn.Tag = 1;
                    }

                    // TRANS_DESC is passed through CarrigeReturn before it is shown. The same
                    // TRANS_DESC also fills txtRemarks further down, while txtTransRemarks shows
                    // the REMARKS column.
                    txtDescription.Text = dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["TRANS_DESC"].ToString();
                    txtDescription.Text = CarrigeReturn(txtDescription.Text);

                    txtTransRemarks.Text = dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["REMARKS"].ToString();
                    txtTransRemarks.Text = CarrigeReturn(txtTransRemarks.Text);

                    string sTmpUser = string.Empty;
                    // The three recipient boxes are cleared before they are rebuilt, so recipients
                    // of the previous transmittal do not carry over. A transmittal with no
                    // USER_INFO rows leaves all three empty.
                    txtToUers.Text = string.Empty;
                    txtDisUser.Text = string.Empty;
                    txtCCUsers.Text = string.Empty;

                    if (dstTransmittal != null && dstTransmittal.Tables["USER_INFO"].Rows.Count > 0)
                    {
                        for (int i = 0; i < dstTransmittal.Tables["USER_INFO"].Rows.Count; i++)
                        {
                            // Each entry is USER_ID, followed by "(USER_NAME)" when the name is
                            // not empty and differs from the id. For example, id u1 with name Ann
                            // gives "u1(Ann)", and id u2 with name u2 gives just "u2".
                            sTmpUser = dstTransmittal.Tables["USER_INFO"].Rows[i]["USER_ID"].ToString().Trim();
                            if (dstTransmittal.Tables["USER_INFO"].Rows[i]["USER_NAME"].ToString() != string.Empty && dstTransmittal.Tables["USER_INFO"].Rows[i]["USER_NAME"].ToString() != sTmpUser)
                                sTmpUser = sTmpUser + "(" + dstTransmittal.Tables["USER_INFO"].Rows[i]["USER_NAME"].ToString() + ")";

                            // TO_CC_DL decides the box: "0" goes to txtToUers, "1" to txtCCUsers
                            // and "2" to txtDisUser. Rows with any other value are skipped. Each
                            // entry is added with a leading ';'.
                            if (dstTransmittal.Tables["USER_INFO"].Rows[i]["TO_CC_DL"].ToString().Trim() == "0")
                                txtToUers.Text = txtToUers.Text + ";" + sTmpUser;
                            else if (dstTransmittal.Tables["USER_INFO"].Rows[i]["TO_CC_DL"].ToString().Trim() == "2")
                            {
                                txtDisUser.Text = txtDisUser.Text + ";" + sTmpUser;
                            }
                            else if (dstTransmittal.Tables["USER_INFO"].Rows[i]["TO_CC_DL"].ToString().Trim() == "1")
                                txtCCUsers.Text = txtCCUsers.Text + ";" + sTmpUser;
                        }
                        // The leading separator is removed and a trailing one added. Example:
                        // ";u1(Ann);u2" becomes "u1(Ann);u2;".
                        if (txtToUers.Text.Trim().Length > 1)
                        {
                            txtToUers.Text = txtToUers.Text.Substring(1);
                            txtToUers.Text = txtToUers.Text + ";";
                        }
                        if (txtDisUser.Text.Trim().Length > 1)
                        {
                            txtDisUser.Text = txtDisUser.Text.Substring(1);
                            txtDisUser.Text = txtDisUser.Text + ";";
                        }
                        if (txtCCUsers.Text.Trim().Length > 1)
                        {
                            txtCCUsers.Text = txtCCUsers.Text.Substring(1);
                            txtCCUsers.Text = txtCCUsers.Text + ";";
                        }
                    }

                    // txtRemarks also shows TRANS_DESC, passed through CarrigeReturn, not the
                    // REMARKS column.
                    txtRemarks.Text = dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["TRANS_DESC"].ToString();
                    txtRemarks.Text = CarrigeReturn(txtRemarks.Text);

                    // cboTC is enabled only long enough to set its selection and is then disabled
                    // again. The last SelectedValue assignment, taken from TRANS_CATEGORY, is the
                    // one that sets the category. An empty TRANS_CATEGORY makes Convert.ToInt32
                    // throw into the outer handler.
                    cboTC.Enabled = true;
                    iTransCategory = Convert.ToInt32(dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["TRANS_CATEGORY"].ToString());
                    if (iTransCategory == 1)
                    {
                        cboTC.SelectedIndex = 2;
                    }
                    else
                    {
                        cboTC.SelectedValue = 1;
                    }
                    cboTC.SelectedValue = iTransCategory;
                    cboTC.Enabled = false;

                    // STATUS_TYPE, LCS_CODE and STATUS_DESC update iLCSType, txtLCS.Tag and
                    // txtLCS.Text only when they are not empty. Empty values leave whatever the
                    // previous transmittal set.
                    if (dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["STATUS_TYPE"].ToString() != "")
                    {
                        iLCSType = Convert.ToInt32(dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["STATUS_TYPE"].ToString());
                    }

                    if (dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["LCS_CODE"].ToString() != "")
                    {
                        txtLCS.Tag = dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["LCS_CODE"].ToString();
                    }

                    if (dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["STATUS_DESC"].ToString() != "")
                    {
                        txtLCS.Text = dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["STATUS_DESC"].ToString();
                        // oDsLcsCopy is queried only when it is null or has no tables. Once it is
                        // filled, it is not queried again here, even when a different transmittal
                        // is loaded.
                        if (txtLCS.Text.Length > 0 && (oDsLcsCopy == null || oDsLcsCopy.Tables.Count < 1))
                        {
                            // With a project id above zero, the ORDER_LCS row for that project
                            // replaces the master revision series and the use-existing flag
                            // through ISNULL. Single quotes in the status code are doubled before
                            // the code is placed in the SQL text.
                            if (iProjectId > 0)
                            {
                                String[] spName = new String[1];
                                string sOut = string.Empty;
                                int iOut = -1;
                                spName[0] = @"*,   SELECT	LSM.STATUS_CODE,LSM.STATUS_DESC,ISNULL(OL.REV_SERIES_ID,LSM.REV_SERIES_ID) AS REV_SERIES_ID,ISNULL(OL.USE_EXISTING_REV_SERIES,LSM.USE_EXT_REV_SERIES) USE_EXT_REV_SERIES 
                                                FROM	LIFECYCLE_STATUS_MASTER LSM 
		                                                LEFT JOIN	ORDER_LCS OL 
			                                                ON	LSM.STATUS_CODE = OL.STATUS_CODE AND OL.ORDER_ID = " + iProjectId.ToString() + @"
                                                WHERE	LSM.STATUS_CODE =  N'" + dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["LCS_CODE"].ToString().Replace("'", "''") + @"'";
                                // oTools.GetData takes an array of query strings and fills
                                // oDsLcsCopy by reference. The return code and sOut are not
                                // checked in either branch.
                                iOut = oTools.GetData(oTools.Native, spName, ref oDsLcsCopy, ref sOut);
                            }
                            else
                            {
                                String[] spName = new String[1];
                                string sOut = string.Empty;
                                int iOut = -1;
                                // Without a project, only LIFECYCLE_STATUS_MASTER is read for the
                                // status code.
                                spName[0] = "*, SELECT STATUS_CODE,STATUS_DESC,REV_SERIES_ID,USE_EXT_REV_SERIES FROM LIFECYCLE_STATUS_MASTER WHERE STATUS_CODE =  N'" + dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["LCS_CODE"].ToString().Replace("'", "''") + "'";
                                iOut = oTools.GetData(oTools.Native, spName, ref oDsLcsCopy, ref sOut);
                            }
                        }
                    }

                    // PROJ_REV_SERIES_ID takes precedence. REV_SERIES_ID is read only when
                    // PROJ_REV_SERIES_ID is empty. A negative value leaves iLCSRevId unchanged.
                    // Example: PROJ_REV_SERIES_ID = -1 and REV_SERIES_ID = 5 leaves iLCSRevId at
                    // its old value, because the fallback branch is not taken.
                    if (dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["PROJ_REV_SERIES_ID"].ToString() != "")
                    {
                        if (!(Convert.ToInt32(dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["PROJ_REV_SERIES_ID"].ToString()) < 0))
                        {
                            iLCSRevId = Convert.ToInt32(dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["PROJ_REV_SERIES_ID"].ToString());
                        }
                    }
                    else
                    {
                        if (dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["REV_SERIES_ID"].ToString() != "")
                        {
                            if (!(Convert.ToInt32(dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["REV_SERIES_ID"].ToString()) < 0))
                            {
                                iLCSRevId = Convert.ToInt32(dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["REV_SERIES_ID"].ToString());
                            }
                        }
                    }

                    if (dstTransmittal.Tables["TRANSMITTAL_HEADER"].Columns.Contains("USE_EXT_REV_SERIES"))
                    {
                        // USE_EXT_REV_SERIES is optional in the header table. When the column is
                        // missing or the value is empty, iLcsUseExs keeps its previous value.
                        if (dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["USE_EXT_REV_SERIES"].ToString() != string.Empty) iLcsUseExs = Convert.ToInt32(dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["USE_EXT_REV_SERIES"].ToString());
                    }

                    // The type code goes into Text and Tag, and TRANS_TYPE_ID goes into
                    // AccessibleName. CollectTransmittalDetails fills sTmpTranType only when a
                    // type code is present. sTmpTranType is then passed to
                    // CalculateExpectedReceiveBackDate and ValidateReleaseTransDocs.
                    txtTT.Text = dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["TRANS_TYPE_CODE"].ToString();
                    txtTT.Tag = dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["TRANS_TYPE_CODE"].ToString();
                    txtTT.AccessibleName = dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["TRANS_TYPE_ID"].ToString();
                    if (txtTT.Text.ToString().Length > 0)
                    {
                        CollectTransmittalDetails(ref sTmpTranType);
                    }

                    txtRB.Text = dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["RELEASED_BY"].ToString();
                    txtCB.Text = dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["CREATED_BY"].ToString();
                    // Dates are shown as day/abbreviated English month/four-digit year, whatever
                    // the user's culture. Parsing uses the current culture, and an empty
                    // CREATED_ON throws into the outer handler.
                    txtCO.Text = Convert.ToDateTime(dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["CREATED_ON"].ToString()).ToString("dd/MMM/yyyy", CultureInfo.CreateSpecificCulture("en-US"));

                    if (dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["RELEASED_ON"].ToString() != "")
                        txtRO.Text = Convert.ToDateTime(dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["RELEASED_ON"].ToString()).ToString("dd/MMM/yyyy", CultureInfo.CreateSpecificCulture("en-US"));
                    else
                        txtRO.Text = string.Empty;

                    // txtStatus.Tag keeps the trimmed raw TRANS_STATUS for the branch below: "2",
                    // "1", "3", or anything else for not released. iTransStatus becomes 0 when
                    // parsing fails, and later checks treat 0 as not released.
                    this.txtStatus.Tag = dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["TRANS_STATUS"].ToString().Trim();
                    int.TryParse(dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["TRANS_STATUS"].ToString(), out iTransStatus);
                    // The client, vendor and approval-code columns start read-only. The
                    // route-on-release column is editable only when the category text is
                    // "GENERAL", compared without case, and the released branch locks it again.
                    gcolCLIENT_DOC_NO.OptionsColumn.AllowEdit = false;
                    gcolAPR_REQ_CODE.OptionsColumn.AllowEdit = false;
                    gcolVENDOR_DOC_NO.OptionsColumn.AllowEdit = false;
                    if (cboTC.Text.ToUpper() == "GENERAL")
                    {
                        gcolRouteOnRelease.OptionsColumn.AllowEdit = true;
                    }
                    else
                    {
                        gcolRouteOnRelease.OptionsColumn.AllowEdit = false;
                    }

                    // The acknowledged branch only fills the date pickers. The edit commands stay
                    // disabled as they were set at the start.
                    if (this.txtStatus.Tag.ToString().Trim() == "2") // Acknowledged
                    {
                        this.txtStatus.Text = "ACKNOWLEDGED";
                        gcolCLIENT_DOC_NO.OptionsColumn.AllowEdit = false;
                        gcolVENDOR_DOC_NO.OptionsColumn.AllowEdit = false;
                        btnLCS.Enabled = false;

                        if (!dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["CREATED_ON"].ToString().Equals(string.Empty))
                        {
                            dtpCreatedOn.Value = Convert.ToDateTime(dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["CREATED_ON"].ToString());
                        }
                        if (!dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["RELEASED_ON"].ToString().Equals(string.Empty))
                        {
                            // The local date-time format is applied to dtpReleasedOn only when a
                            // release date exists. The not-released branch leaves the picker's
                            // format as it was.
                            dtpReleasedOn.CustomFormat = oTools.sLocalDateTimeFormat;
                            dtpReleasedOn.Value = Convert.ToDateTime(dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["RELEASED_ON"].ToString());
                        }
                    }
                    else if (this.txtStatus.Tag.ToString().Trim() == "1") //Released
                    {
                        this.txtStatus.Text = "RELEASED";
                        gcolCLIENT_DOC_NO.OptionsColumn.AllowEdit = false;
                        gcolVENDOR_DOC_NO.OptionsColumn.AllowEdit = false;
                        gcolAPR_REQ_CODE.OptionsColumn.AllowEdit = false;
                        gcolRouteOnRelease.OptionsColumn.AllowEdit = false;

                        btnLCS.Enabled = false;
                        dtpCreatedOn.Enabled = false;
                        dtpReleasedOn.Enabled = false;
                        if (!dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["CREATED_ON"].ToString().Equals(string.Empty))
                        {
                            dtpCreatedOn.Value = Convert.ToDateTime(dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["CREATED_ON"].ToString());
                            // Only the released branch stores the creation date in dtpCrOn.
                            dtpCrOn = Convert.ToDateTime(dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["CREATED_ON"].ToString());
                        }
                        if (!dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["RELEASED_ON"].ToString().Equals(string.Empty))
                        {
                            dtpReleasedOn.CustomFormat = oTools.sLocalDateTimeFormat;
                            dtpReleasedOn.Value = Convert.ToDateTime(dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["RELEASED_ON"].ToString());
                        }
                    }
                    else if (this.txtStatus.Tag.ToString().Trim() == "3") // Delete
                    {
                        // The status text comes from cTransCat.sStatusDeleted, because the deleted
                        // checks further down compare txtStatus.Text with that same field.
                        this.txtStatus.Text = cTransCat.sStatusDeleted;
                        gcolVENDOR_DOC_NO.OptionsColumn.AllowEdit = false;
                        gcolCLIENT_DOC_NO.OptionsColumn.AllowEdit = false;
                        btnLCS.Enabled = false;
                        btnEdit.Enabled = false;
                    }
                    else //Not Released
                    {
                        // Only this branch turns the edit commands back on. The block that runs
                        // whenever txtTN.Tag holds a TRANS_ID turns most of them off again, so
                        // they stay on only when that Tag is empty. dtpReleasedOn is not disabled
                        // by that later block.
                        this.txtStatus.Text = "NOT RELEASED";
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
                        dtpCreatedOn.Enabled = false;
                        dtpReleasedOn.Enabled = true;
                        tsmiCirculationDetails.Enabled = true;


                        if (!dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["CREATED_ON"].ToString().Equals(string.Empty))
                        {
                            dtpCreatedOn.Value = Convert.ToDateTime(dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["CREATED_ON"].ToString());
                        }
                        if (!dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["RELEASED_ON"].ToString().Equals(string.Empty))
                        {
                            dtpReleasedOn.Value = Convert.ToDateTime(dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["RELEASED_ON"].ToString());
                        }
                    }

                    // Only a not-released transmittal gets expected receive-back dates. The
                    // DateTime column is added if the fetched table lacks it.
                    // CalculateExpectedReceiveBackDate returns -1 for no due date and puts the
                    // date text into sRD.
                    if (txtStatus.Text.Equals("NOT RELEASED"))
                    {
                        // Release users need an expected receive back date on each document
                        if (!dstTransmittal.Tables["DOC_DETAILS"].Columns.Contains("EXPECTED_RECEIVE_BACK_DATE"))
                            dstTransmittal.Tables["DOC_DETAILS"].Columns.Add("EXPECTED_RECEIVE_BACK_DATE", typeof(DateTime));
                        string sRD = string.Empty;
                        iDueDate = CalculateExpectedReceiveBackDate(ref sRD, ref sTmpTranType);

                        if (iDueDate != -1)
                        {
                            foreach (DataRow oRw in dstTransmittal.Tables["DOC_DETAILS"].Rows)
                            {
                                // Only empty cells are filled when sRD has text, so dates already
                                // saved on a document are kept.
                                if (sRD != null && sRD.Trim().Length > 0 && oRw["EXPECTED_RECEIVE_BACK_DATE"].ToString().Length == 0)
                                {
                                    // A DateTime column gets the date value; any other column
                                    // gets an en-US "dd-MMM-yy" string, for example 07-Mar-24.
                                    if (oRw.Table.Columns["EXPECTED_RECEIVE_BACK_DATE"].DataType == typeof(DateTime))
                                        oRw["EXPECTED_RECEIVE_BACK_DATE"] = Convert.ToDateTime(sRD).Date;
                                    else
                                        oRw["EXPECTED_RECEIVE_BACK_DATE"] = Convert.ToDateTime(sRD).ToString("dd-MMM-yy", CultureInfo.CreateSpecificCulture("en-US"));
                                }
                            }
                        }
                    }

                    #region To Process DOCs

                    // Everything that follows is skipped when the transmittal has no documents;
                    // the empty document table is then bound to the grid instead.
                    if (dstTransmittal.Tables["DOC_DETAILS"].Rows.Count > 0)
                    {
                        // UPDATE_STATUS is added without checking whether it exists. The fetched
                        // DOC_DETAILS table must not already have this column, because Columns.Add
                        // throws on a duplicate name. The column is Int32 with default 0.
                        DataColumn colRevCheck = new DataColumn();
                        colRevCheck.ColumnName = "UPDATE_STATUS";
                        colRevCheck.DataType = Type.GetType("System.Int32");
                        colRevCheck.DefaultValue = 0;
                        dstTransmittal.Tables["DOC_DETAILS"].Columns.Add(colRevCheck);

                        if (!dstTransmittal.Tables["DOC_DETAILS"].Columns.Contains("IS_NEWLY_ADDED"))
                            //IS_NEWLY_ADDED Properly used to check doc is newly added in active transmittal, so that WF not applicable to that doc.
                            dstTransmittal.Tables["DOC_DETAILS"].Columns.Add("IS_NEWLY_ADDED", typeof(int));
                        // Every loaded document is marked as not newly added. AcceptChanges then
                        // sets the rows to Unchanged, so the values written here are not reported
                        // as row changes.
                        foreach (DataRow oRw in dstTransmittal.Tables["DOC_DETAILS"].Rows)
                            oRw["IS_NEWLY_ADDED"] = 0;
                        dstTransmittal.Tables["DOC_DETAILS"].AcceptChanges();

                        // This is the DataTable overload of CarrigeReturn, applied to the document
                        // rows.
                        CarrigeReturn(dstTransmittal.Tables["DOC_DETAILS"]);

                        // To get last transmittal rev no for LCS
                        if (!dstTransmittal.Tables["DOC_DETAILS"].Columns.Contains("EXT_LCS_USER_REV_NO"))
                        {
                            // EXT_LCS_USER_REV_NO is an untyped, and therefore string, column. It
                            // receives the revision number read from DOC_INFO below and is used by
                            // gclExistingUserRevNo when the transmittal is not released.
                            dstTransmittal.Tables["DOC_DETAILS"].Columns.Add("EXT_LCS_USER_REV_NO");
                        }

                        // User Rev series ID added to Doc details. To get user series ID users checked out docs
                        if (!dstTransmittal.Tables["DOC_DETAILS"].Columns.Contains("USER_REV_SERIES_ID"))
                        {
                            // The column is added as int only when the fetched table lacks it.
                            // Values already present are not overwritten by the DOC_INFO lookup
                            // below.
                            dstTransmittal.Tables["DOC_DETAILS"].Columns.Add("USER_REV_SERIES_ID", typeof(int));
                        }

                        string sOut = string.Empty;
                        int iDocCount = dstTransmittal.Tables["DOC_DETAILS"].Rows.Count;
                        DataSet oDsUserRevNo = new DataSet();
                        // One query is built per document, and all of them are sent in a single
                        // GetData call. The result is expected to hold one table per query.
                        // Example: 3 documents give 3 query strings and result tables 0 to 2.
                        String[] spName = new String[iDocCount];

                        for (int i = 0; i < iDocCount; i++)
                        {
                            DataRow oDtRow = dstTransmittal.Tables["DOC_DETAILS"].Rows[i];
                            // EXT_USER_RENO is USER_REV_NO_VALUE when it is not empty, otherwise
                            // REV_NO_VALUE. The series id falls back from USER_REV_SERIES_ID to
                            // REV_SERIES_ID in the same way.
                            spName[i] = "*,SELECT IDOC_ID,CASE WHEN ISNULL(USER_REV_NO_VALUE,'')='' THEN REV_NO_VALUE ELSE USER_REV_NO_VALUE END AS EXT_USER_RENO,ISNULL(USER_REV_SERIES_ID,REV_SERIES_ID) AS USER_REV_SERIES_ID FROM DOC_INFO WHERE IDOC_ID = " + oDtRow["IDOC_ID"].ToString();
                        }

                        // A result other than B_SUCCESS throws with sOut as the message, so the
                        // outer handler shows it and the grid is not rebound.
                        if (oTools.GetData(oTools.Native, spName, ref oDsUserRevNo, ref sOut) != (int)enumResult.B_SUCCESS)
                        {
                            throw new Exception(sOut);
                        }

                        if (oDsUserRevNo != null && oDsUserRevNo.Tables.Count > 0 && oDsUserRevNo.Tables[0].Rows.Count > 0)
                        {
                            for (int i = 0; i < iDocCount; i++)
                            {
                                // Rows are matched by the IDOC_ID in each result table, not by
                                // position. int.Parse turns the id into a plain number for the
                                // filter expression, and a non-numeric id throws. Every
                                // DOC_DETAILS row with that id is updated.
                                foreach (DataRow oRw in dstTransmittal.Tables["DOC_DETAILS"].Select("IDOC_ID=" + int.Parse(oDsUserRevNo.Tables[i].Rows[0]["IDOC_ID"].ToString()).ToString()))
                                {
                                    oRw["EXT_LCS_USER_REV_NO"] = oDsUserRevNo.Tables[i].Rows[0]["EXT_USER_RENO"].ToString();
                                    if (oRw["USER_REV_SERIES_ID"].ToString().Length == 0)
                                        oRw["USER_REV_SERIES_ID"] = oDsUserRevNo.Tables[i].Rows[0]["USER_REV_SERIES_ID"];
                                }

                            }
                        }


                        // Only for status 0: a second batch looks up the external revision number
                        // for the internal revision stored on TRANS_DOC_DET for this transmittal
                        // and document. The results are again expected one table per document.
                        if (iTransStatus == 0) //Not Released
                        {
                            iDueDate = -1;
                            spName = new String[iDocCount];
                            string sOutput = string.Empty;
                            oDsUserRevNo = new DataSet();

                            for (int i = 0; i < iDocCount; i++)
                            {
                                DataRow oDtRow = dstTransmittal.Tables["DOC_DETAILS"].Rows[i];
                                spName[i] = "*, SELECT TDD.IDOC_ID, RSDM.EXTERNAL_REV_NO FROM REV_SERIES_DTL_MSTR RSDM " +
                                                " INNER JOIN TRANS_DOC_DET TDD ON TDD.USER_REV_SERIES_ID = RSDM.REV_SERIES_ID AND RSDM.INTERNAL_REV_NO = TDD.INT_REV_NO " +
                                                " WHERE TDD.TRANS_ID = " + oDtRow["TRANS_ID"].ToString() + " AND TDD.IDOC_ID = " + oDtRow["IDOC_ID"].ToString();
                            }

                            if (oTools.GetData(oTools.Native, spName, ref oDsUserRevNo, ref sOut) != (int)enumResult.B_SUCCESS)
                            {
                                throw new Exception(sOut);
                            }

                            if (oDsUserRevNo != null && oDsUserRevNo.Tables.Count > 0)
                            {
                                for (int i = 0; i < iDocCount; i++)
                                {
                                    // A document with no matching revision-series row is skipped,
                                    // and its USER_REV_NO_VALUE stays as it was loaded.
                                    if (oDsUserRevNo.Tables[i].Rows.Count == 0)
                                        continue;
                                    // Only rows whose USER_REV_NO_STATUS is 0 get the looked-up
                                    // external revision number.
                                    foreach (DataRow oRw in dstTransmittal.Tables["DOC_DETAILS"].Select("USER_REV_NO_STATUS = 0 AND IDOC_ID=" + int.Parse(oDsUserRevNo.Tables[i].Rows[0]["IDOC_ID"].ToString()).ToString()))
                                    {
                                        oRw["USER_REV_NO_VALUE"] = oDsUserRevNo.Tables[i].Rows[0]["EXTERNAL_REV_NO"].ToString();
                                    }
                                }
                            }
                        }

                        #region Assigning TR_DET fileds to DOC_INFO variables before release AND those variables Can be taken for TRANS_DOC_DET creation, which is used in Pre-Assigned scenario
                        //Required to take to Release Doc
                        //PREV_APP_CODE - previous Client App LCS in TRANS_DOC_DET are taken into this variables and made previous wrt this tranmittal.
                        //APP_STAT_CODE_CLIENT is used in some places while in others in INT_APPR_STATUS_CODE is used. So we have both now.
                        if (!dstTransmittal.Tables["DOC_DETAILS"].Columns.Contains("PREV_REL_REV_NO") && dstTransmittal.Tables["DOC_DETAILS"].Columns.Contains("PREV_REV_NO_VALUE"))
                            dstTransmittal.Tables["DOC_DETAILS"].Columns["PREV_REV_NO_VALUE"].ColumnName = "PREV_REL_REV_NO";
                        // Each rename happens only when the target name is missing and the source
                        // name is present. Renaming moves the data, so after this step the old
                        // column name no longer exists on the bound table.
                        if (!dstTransmittal.Tables["DOC_DETAILS"].Columns.Contains("PREV_APP_CODE") && dstTransmittal.Tables["DOC_DETAILS"].Columns.Contains("PREV_CLIENT_APPROVAL_STATUS_CODE"))
                            dstTransmittal.Tables["DOC_DETAILS"].Columns["PREV_CLIENT_APPROVAL_STATUS_CODE"].ColumnName = "PREV_APP_CODE";
                        if (dstTransmittal.Tables["DOC_DETAILS"].Columns.Contains("INT_APPR_STATUS_CODE") && !dstTransmittal.Tables["DOC_DETAILS"].Columns.Contains("APP_STAT_CODE_CLIENT"))
                            dstTransmittal.Tables["DOC_DETAILS"].Columns["INT_APPR_STATUS_CODE"].ColumnName = "APP_STAT_CODE_CLIENT";
                        #endregion

                        // Codes 0, 1, 3 and 4 get a caption. Any other code leaves DOC_STATUS_DESC
                        // unchanged, which is empty for a newly added column. A DOC_STATUS that
                        // cannot be parsed becomes 0 and gets the caption for code 0.
                        if (dstTransmittal.Tables["DOC_DETAILS"].Columns.Contains("DOC_STATUS"))
                        {
                            if (!dstTransmittal.Tables["DOC_DETAILS"].Columns.Contains("DOC_STATUS_DESC"))
                            {
                                dstTransmittal.Tables["DOC_DETAILS"].Columns.Add("DOC_STATUS_DESC", typeof(string));
                            }

                            for (int i = 0; i < dstTransmittal.Tables["DOC_DETAILS"].Rows.Count; i++)
                            {
                                int.TryParse(dstTransmittal.Tables["DOC_DETAILS"].Rows[i]["DOC_STATUS"].ToString(), out iDocStatus);
                                switch (iDocStatus)
                                {
                                    case 0:
                                        sMsgStr = WMsg.MsgManager.GetCaptions("M_554");
                                        break;
                                    case 1:
                                        sMsgStr = WMsg.MsgManager.GetCaptions("M_8601");
                                        break;
                                    case 3:
                                        sMsgStr = WMsg.MsgManager.GetCaptions("M_555");
                                        break;
                                    case 4:
                                        sMsgStr = WMsg.MsgManager.GetCaptions("M_556");
                                        break;
                                    default:
                                        break;
                                }
                                if (!sMsgStr.Equals(string.Empty))
                                {
                                    dstTransmittal.Tables["DOC_DETAILS"].Rows[i]["DOC_STATUS_DESC"] = sMsgStr;
                                    // sMsgStr is cleared after each use, so a caption cannot carry
                                    // over to a row whose code has no caption.
                                    sMsgStr = string.Empty;
                                }
                            }
                        }

                        // AcceptChanges is called after all the enrichment, so the grid starts
                        // with every change state cleared.
                        dstTransmittal.AcceptChanges();
                        gcTransDocs.DataSource = dstTransmittal.Tables["DOC_DETAILS"].DefaultView;

                        // oDtTransDocs is a separate copy made at load time. Edits made in the
                        // grid change the bound table, not this copy.
                        oDtTransDocs = dstTransmittal.Tables["DOC_DETAILS"].Copy();
                        if (dstTransmittal != null && dstTransmittal.Tables["DOC_DETAILS"].Rows.Count > 0)
                        {
                            DataTable dtTrnDocs = dstTransmittal.Tables["DOC_DETAILS"].Copy();
                            // ValidateReleaseTransDocs works on a copy and is skipped for a
                            // released transmittal. sTmpTranType is passed by reference.
                            if (txtStatus.Text.ToUpper() != "RELEASED")
                            {
                                oTools.oIShowObj.ValidateReleaseTransDocs(ref dtTrnDocs, ref sTmpTranType);
                            }

                            // If every document has HAS_WF true, the form switches to WF mode. If
                            // every document has HAS_WF false, it switches to NON_WF mode. A mixed
                            // set, or a missing HAS_WF column, leaves iTransDocType and both cache
                            // options unchanged.
                            if (dtTrnDocs.Columns.Contains("HAS_WF"))
                            {
                                DataRow[] selWF_DOCS = dtTrnDocs.Select("HAS_WF=True");

                                if (selWF_DOCS.Length == dtTrnDocs.Rows.Count)
                                {
                                    // In WF mode, both release cache options are forced to
                                    // BUSINESSLOGIC.
                                    iTransDocType = (int)enumModes.WF;
                                    this.cmdFromWorkspace.Enabled = true;
                                    this.cmdDocSearch.Enabled = true;
                                    if (iReleaseCacheOptn != (int)enumModes.BUSINESSLOGIC)
                                        iReleaseCacheOptn = (int)enumModes.BUSINESSLOGIC;
                                    if (iFinalReleaseCacheOptn != (int)enumModes.BUSINESSLOGIC)
                                        iFinalReleaseCacheOptn = (int)enumModes.BUSINESSLOGIC;
                                }
                                selWF_DOCS = dtTrnDocs.Select("HAS_WF=False");

                                if (selWF_DOCS.Length == dtTrnDocs.Rows.Count)
                                {
                                    iTransDocType = (int)enumModes.NON_WF;
                                    this.cmdFromWorkspace.Enabled = true;
                                    this.cmdDocSearch.Enabled = true;
                                    // In NON_WF mode, both release cache options are set to
                                    // NONBUSINESSLOGIC.
                                    iReleaseCacheOptn = (int)enumModes.NONBUSINESSLOGIC;
                                    iFinalReleaseCacheOptn = (int)enumModes.NONBUSINESSLOGIC;
                                }
                            }
                        }
                    }
                    else
                    {
                        // With no documents, the empty table is still bound and copied, so
                        // documents of the previously shown transmittal are cleared from the grid.
                        gcTransDocs.DataSource = dstTransmittal.Tables["DOC_DETAILS"].DefaultView;
                        oDtTransDocs = dstTransmittal.Tables["DOC_DETAILS"].Copy();
                    }
                    #endregion //To Process DOCs
                }

                #region REPORTS AND ATTACHMENTS

                // The report tools are enabled first. The branches below narrow them by status.
                cboTC.Enabled = false;
                xtlReport.Enabled = true;
                tlcGenerateReport.Enabled = true;
                tlcAttachReport.Enabled = true;
                tlcDetach.Enabled = true;
                tlcCopy.Enabled = true;
                tlcview.Enabled = true;
                tlcCheckinVerify.Enabled = true;
                tlcCheckoutAndVerify.Enabled = true;

                EnDisGrdCols(true);
                // This branch runs when txtTN.Tag is null or empty, or when the status text equals
                // the released or the acknowledged status. The deleted status goes to the next
                // branch, and every other case goes to the last one.
                if (!((txtTN.Tag != null) && !(txtTN.Tag.ToString().Trim() == string.Empty) && !(txtStatus.Text == cTransCat.sStatusReleased)) || txtStatus.Text == cTransCat.sStatusAcknowledged)
                {
                    EnDisCmds(false);
                    btnDistriOption.Enabled = false;
                    btnRemoveDistr.Enabled = false;
                    cmdCreate.Enabled = true;
                    // Released and acknowledged transmittals lock the grid columns and enable
                    // print and the report tools. With no saved transmittal, the report tools are
                    // disabled.
                    if (txtStatus.Text == cTransCat.sStatusReleased || txtStatus.Text == cTransCat.sStatusAcknowledged)
                    {
                        EnDisGrdCols(false);
                        cmdPrint.Enabled = true;
                        sendToPersonalFolderToolStripMenuItem.Enabled = true;
                        //Change Description :To Enable Report,(Generate a Report and attach a file) and Copy, View, Checkout, check in implemented.
                        xtlReport.Enabled = true;
                        tlcGenerateReport.Enabled = true;
                        tlcAttachReport.Enabled = true;
                        tlcDetach.Enabled = true;
                        tlcCopy.Enabled = true;
                        tlcview.Enabled = true;
                        tlcCheckinVerify.Enabled = true;
                        tlcCheckoutAndVerify.Enabled = true;
                        cmdDelete.Enabled = true;
                    }
                    else
                    {
                        //ChangeDescription:Doc's cannot be attached to reports,but can be attach to transmittal.
                        //Doc's can be attached to reports only after the transmittal is released.
                        xtlReport.Enabled = false;
                        tlcGenerateReport.Enabled = false;
                        tlcAttachReport.Enabled = false;
                        tlcDetach.Enabled = false;
                        tlcCopy.Enabled = false;
                        tlcview.Enabled = false;
                        tlcCheckinVerify.Enabled = false;
                        tlcCheckoutAndVerify.Enabled = false;
                    }
                }
                else if (txtStatus.Text == cTransCat.sStatusDeleted)
                {
                    // A deleted transmittal disables the document grid, the attachments, the
                    // report tools and printing.
                    cmdDelete.Enabled = false;
                    xtlAttachment.Enabled = false;
                    tlcAttach.Enabled = false;
                    tssbAddAttachment.Enabled = false;
                    tlcRemoveAttachment.Enabled = false;
                    tlcViewAttachment.Enabled = false;
                    tlcCopyAttachment.Enabled = false;
                    gcTransDocs.Enabled = false;
                    xtlReport.Enabled = false;
                    //Change Description :To Disable Generate Report, Attach a file in Report, Copy, View, Checkout, and Check in methods if the Transmittal is deleted.
                    tlcGenerateReport.Enabled = false;
                    tlcAttachReport.Enabled = false;
                    tlcDetach.Enabled = false;
                    tlcCopy.Enabled = false;
                    tlcview.Enabled = false;
                    tlcCheckinVerify.Enabled = false;
                    tlcCheckoutAndVerify.Enabled = false;
                    cmdPrint.Enabled = false;
                    sendToPersonalFolderToolStripMenuItem.Enabled = false;
                }
                else
                {
                    // Any other saved transmittal gets the general commands and the grid columns
                    // enabled. The next block then narrows them again.
                    EnDisCmds(true);
                    EnDisGrdCols(true);
                    gcTransDocs.Enabled = true;
                }

                if (txtTN.Tag != null)
                {
                    if (sTmpTN.Length > 0 && txtTN.Tag.ToString().Trim().Length > 0 && sTmpTN == txtTN.Tag.ToString().Trim())
                    {
                        iSavePending = iTmpSavePending;
                    }
                    else
                    {
                        iSavePending = 0;
                    }
                }
                else
                {
                    iSavePending = 0;
                }

                // Runs whenever a saved transmittal is shown. The header is collapsed, and the
                // edit commands are turned off whatever the status branch above set, so the form
                // opens read-only. btnEdit is enabled when txtRO is empty.
                if (txtTN.Tag != null && txtTN.Tag.ToString().Trim().Length > 0)
                {
                    this.lnkShowHide.Text = "Show Header Details";
                    ShowHideHeaderDetails();
                    cmdSave.Enabled = false;
                    cmdAI.Enabled = false;
                    cmdDI.Enabled = false;
                    cmdON.Enabled = false;
                    cmdTT.Enabled = false;
                    btnClearTransType.Enabled = false;
                    btnGenerateTrnNo.Enabled = false;
                    cmdTo.Enabled = false;
                    cmdCC.Enabled = false;
                    cmdDL.Enabled = false;
                    btnLCS.Enabled = false;
                    mnuUseDeletedNos.Enabled = false;
                    tsmiCirculationDetails.Enabled = false;
                    gcolExpRecvBackDate.OptionsColumn.AllowEdit = false;
                    dtpExpectedDate.Enabled = false;
                    lnbApply.Enabled = false;

                    if (txtRO.Text.ToString().Trim() == string.Empty || !(txtRO.Text.ToString().Trim().Length > 0))
                    {
                        btnEdit.Enabled = true;
                    }
                    // The transmittal number can no longer be typed once a saved transmittal is
                    // shown.
                    txtTN.ReadOnly = true;
                    cmdPrint.Enabled = true;
                    sendToPersonalFolderToolStripMenuItem.Enabled = true;
                    btnremove.Enabled = false;

                    // This is the final grid-column state for a shown transmittal. It overrides
                    // the EnDisGrdCols(true) calls above.
                    EnDisGrdCols(false);

                    int.TryParse(dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["TRANS_STATUS"].ToString(), out iTransStatus);
                    string strCreatedBy = dstTransmittal.Tables["TRANSMITTAL_HEADER"].Rows[0]["CREATED_BY"].ToString();

                    // For status 1, btnEdit is enabled for admins, or for the creator when the
                    // category is 2. The login name is compared without case. Example: CREATED_BY
                    // "ABC" and login "abc" with category 2 enables it; the same user with
                    // category 1 does not.
                    if ((iAdminAccess == 1 || (strCreatedBy.ToUpper().Equals(oTools.LoginName.ToUpper()) && iTransCategory == 2)) && iTransStatus == 1)
                    {
                        btnEdit.Enabled = true;
                    }

                    if (txtStatus.Text == cTransCat.sStatusReleased || txtStatus.Text == cTransCat.sStatusAcknowledged)
                    {
                        cmdPrint.Enabled = true;
                        sendToPersonalFolderToolStripMenuItem.Enabled = true;

                    }

                    // The report tree is bound with key TRANS_Id. oDsTranReport gets the rows
                    // through Merge, and AcceptChanges sets them to Unchanged. With no reports,
                    // the data source is cleared and oDsTranReport is reset to an empty DataSet.
                    if (dstTransmittal.Tables["REPORT_DETAILS"].Rows.Count > 0)
                    {
                        xtlReport.DataSource = dstTransmittal.Tables["REPORT_DETAILS"].DefaultView;
                        xtlReport.KeyFieldName = "TRANS_Id";
                        oDsTranReport = new DataSet();
                        oDsTranReport.Merge(dstTransmittal.Tables["REPORT_DETAILS"]);
                        oDsTranReport.AcceptChanges();
                        if (xtlReport.Nodes != null)
                        {
                            xtlReport.FocusedNode = xtlReport.Nodes.FirstNode;
                        }
                    }
                    else
                    {
                        xtlReport.DataSource = null;
                        oDsTranReport = new DataSet();
                    }


                    // Layout depends on the number of top-level attachment nodes. More than one
                    // gives a group height of 73 and a tree height of 43. One or none gives 52 and
                    // 22.
                    if (dstTransmittal.Tables["ATTACHMENTS_DETAILS"].Rows.Count > 0)
                    {
                        xtlAttachment.DataSource = dstTransmittal.Tables["ATTACHMENTS_DETAILS"].DefaultView;
                        xtlAttachment.KeyFieldName = "FILE_Id";
                        if (xtlAttachment.Nodes != null)
                        {
                            xtlAttachment.FocusedNode = xtlAttachment.Nodes.FirstNode;
                        }
                        if (xtlAttachment != null && xtlAttachment.Nodes.Count > 1)
                        {
                            nbgTransmittalAttachments.GroupClientHeight = 73;
                            xtlAttachment.Height = 43;
                        }
                        else if (xtlAttachment != null && xtlAttachment.Nodes.Count < 2)
                        {
                            nbgTransmittalAttachments.GroupClientHeight = 52;
                            xtlAttachment.Height = 22;
                        }

                    }
                    else
                    {
                        xtlAttachment.DataSource = null;
                        xtlAttachment.Height = 22;
                        nbgTransmittalAttachments.GroupClientHeight = 52;
                    }

                    // AutoAdjustHegihtBasedOnExpandedandCollpsed runs after the attachment sizes
                    // are set.
                    AutoAdjustHegihtBasedOnExpandedandCollpsed();

                    oDsTranAttach = new DataSet();
                    // oDsTranAttach holds a copy of the attachment table, including when it is
                    // empty.
                    oDsTranAttach.Tables.Add(dstTransmittal.Tables["ATTACHMENTS_DETAILS"].Copy());

                    // Inside this block txtTN.Tag is already known to be non-empty, so here only
                    // the deleted status disables the attachment actions.
                    if (!(txtTN.Tag != null && txtTN.Tag.ToString().Trim().Length > 0) || txtStatus.Text == cTransCat.sStatusDeleted)
                    {
                        xtlAttachment.Enabled = false;
                        tlcAttach.Enabled = false;
                        tssbAddAttachment.Enabled = false;
                        tlcRemoveAttachment.Enabled = false;
                        tlcViewAttachment.Enabled = false;
                        tlcCopyAttachment.Enabled = false;
                    }
                    else
                    {
                        xtlAttachment.Enabled = true;
                        tlcAttach.Enabled = true;
                        tssbAddAttachment.Enabled = true;
                        tlcRemoveAttachment.Enabled = true;
                        tlcViewAttachment.Enabled = true;
                        tlcCopyAttachment.Enabled = true;
                    }

                    if (iAdminAccess != 1 && iTransStatus == 1)
                    {
                        tlcGenerateReport.Enabled = false;
                        tlcAttachReport.Enabled = false;
                        tlcDetach.Enabled = false;
                        // A non-admin viewing a released transmittal keeps only copy and view for
                        // reports. For attachments, the view and copy buttons are left as set
                        // above, while attach, add and remove are disabled. The context menu items
                        // below follow the same rule.
                        tlcCopy.Enabled = true;
                        tlcview.Enabled = true;
                        tlcCheckinVerify.Enabled = false;
                        tlcCheckoutAndVerify.Enabled = false;
                        tlcAttach.Enabled = false;
                        tlcRemoveAttachment.Enabled = false;
                        tssbAddAttachment.Enabled = false;

                        tsmiGenerateReport.Enabled = false;
                        tsmiAttachReport.Enabled = false;
                        tsmiDetach.Enabled = false;
                        tsmiCopy.Enabled = true;
                        tsmiView.Enabled = true;
                        tsmiCheckinVerifiedReport.Enabled = false;
                        tsmiCheckOutToVerify.Enabled = false;
                        tsmiAttach.Enabled = false;
                        tsmiDeleteAttachment.Enabled = false;
                        tsmiViewAttachment.Enabled = true;
                        tsmiCopyAttachment.Enabled = true;
                        tsmiAddWrenchDocument.Enabled = false;
                        tsmiNewWrenchDocument.Enabled = false;
                        tsmiExistingWrenchDocument.Enabled = false;
                    }

                    // ShowPDFConversionStatus is called last, after all report and attachment
                    // controls are set.
                    ShowPDFConversionStatus();
                }
                #endregion //report and attachments

                if (iTransStatus != 0) // Not Released
                {
                    gcol_LCS_USER_REV_NO.Visible = false;
                    gcol_LCS_USER_REV_NO.OptionsColumn.ShowInCustomizationForm = false;
                    // For statuses other than 0, the LCS revision column is hidden and the
                    // existing-revision column shows the USER_REV_NO_VALUE stored on the
                    // transmittal. Status 0 shows the value read from DOC_INFO instead.
                    gclExistingUserRevNo.FieldName = "USER_REV_NO_VALUE";
                }
                else
                {
                    gcol_LCS_USER_REV_NO.Visible = true;
                    gcol_LCS_USER_REV_NO.OptionsColumn.ShowInCustomizationForm = true;
                    gclExistingUserRevNo.FieldName = "EXT_LCS_USER_REV_NO";
                }

                //Receive Back - Expected Receive Back Date
                gcolExpRecvBackDate.OptionsColumn.ShowInCustomizationForm = true;
                // Both date columns are made visible first. The category checks below hide the
                // ones that do not apply.
                gcolExpRecvBackDate.Visible = true;

                //Comments - Expected Receive Date
                gcolExpectedRcDate.OptionsColumn.ShowInCustomizationForm = true;
                gcolExpectedRcDate.Visible = true;

                // Category "1" keeps only the receive-back date and "2" keeps only the expected
                // receive date. Any other value, such as "3", ends with both hidden.
                if (cboTC.SelectedValue.ToString() == "1")  // Receive Back
                {
                    gcolExpRecvBackDate.OptionsColumn.ShowInCustomizationForm = true;
                    gcolExpRecvBackDate.Visible = true;
                }
                else
                {
                    //To solve mismtch of -where this condition where checked in dgDocs_CustomColumnDisplayText 
                    gcolExpRecvBackDate.OptionsColumn.ShowInCustomizationForm = false;
                    gcolExpRecvBackDate.Visible = false;
                }
                if (cboTC.SelectedValue.ToString() == "2")  // Comments
                {
                    gcolExpectedRcDate.OptionsColumn.ShowInCustomizationForm = true;
                    gcolExpectedRcDate.Visible = true;
                }
                else
                {
                    //To solve mismtch of -where this condition where checked in dgDocs_CustomColumnDisplayText 
                    gcolExpectedRcDate.OptionsColumn.ShowInCustomizationForm = false;
                    gcolExpectedRcDate.Visible = false;
                }
                // With value 3, the two branches above have already hidden both date columns.
                if (cboTC.SelectedValue.ToString() == "3") // Distribution
                {
                    gcolExpectedRcDate.OptionsColumn.ShowInCustomizationForm = false;
                    gcolExpectedRcDate.Visible = false;

                    gcolExpectedRcDate.OptionsColumn.ShowInCustomizationForm = false;
                    gcolExpectedRcDate.Visible = false;
                }

                if (txtTN.Tag != null && txtTN.Tag.ToString().Trim() != "")
                {
                    // The recent list is updated with the requested id, iTmpTransId, and the
                    // report toolbar is enabled only while a saved transmittal is shown.
                    SaveAndUpdate_RecentList(iTmpTransId);
                    tlsreport.Enabled = true;
                }
                else
                    tlsreport.Enabled = false;

                if (txtTN.Text.Length > 0)
                {
                    // Any text in txtTN keeps the distribution option buttons disabled, whatever
                    // the branches above set.
                    btnDistriOption.Enabled = false;
                    btnRemoveDistr.Enabled = false;
                }
            }
            catch (Exception exp)
            {
                // The error message is followed by the exception text. Controls filled before the
                // failure keep their new values, so the form can be left partly loaded.
                MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4358"), 1900006, true) + exp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try
                {
                    // Logging is wrapped in its own handler, so a failure while writing the log
                    // does not leave this method.
                    oTools.ErrorLog(exp.ToString(), exp.Message, "", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
        }
    }
}
