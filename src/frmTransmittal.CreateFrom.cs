/*
 * Loads a chosen transmittal into the form so a new one can be built from it.
 * FillCreateFromDetails reads the header, document rows and distribution options in one batched
 * query. It fills the header controls and recipient boxes, and for release categories it checks
 * whether each document may be added. The user can review rejected rows in a details dialog, and
 * accepted rows go through InsertTempTableFromCreateFrom and into the documents grid. The other
 * helpers reset the form after a write-access check, keep the user's last transmittal category in
 * an XML cache file keyed by login name, and fill document numbers into an error data set for a
 * help grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.IO;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using System.Data.SqlClient;
using Shared;
using WMsg;
using Utilities;

namespace Transmittal
{
    public partial class frmTransmittal : System.Windows.Forms.Form
    {

        #region Private Methods


        /// <summary>
        /// Control flow has two user exits: answering No to the first prompt, or not pressing OK in
        /// the details dialog. Either exit leaves the grid empty or unchanged, while the header
        /// fields already filled stay as they are. Any exception shows message M_4358 with the
        /// exception text and is logged.
        /// </summary>
        public void FillCreateFromDetails(int iSelectedTransID)
        {
            int iRetunValue = 0;
            int iRes = -1;
            string sErr = string.Empty;
            string sUserName = string.Empty;
            int iTransType = 0;
            int iTransCtgr = 0;
            DataSet odsTransDetails = null;
            DataSet ods = new DataSet();
            string[] sValues = null;
            string sSelQuery = string.Empty;
            DataSet odsDocDetails = null;
            frmMessageDetails oErrorMsg = null;
            int iDocID = -1;
            try
            {
                // Only in create-from mode does loading expand the header panel and enable Save,
                // so the copied data can be saved straight away.
                if (bCreateFrom)
                {
                    lnkShowHide.Text = "Hide Header Details";
                    ShowHideHeaderDetails();
                    cmdSave.Enabled = true;
                }
                // Both flags are reset before loading, so the copied content starts with no
                // pending-save count and without the release-again state.
                iSavePending = 0;
                bReleaseAgain = false;

                // Three queries are batched into one GetData call, and the result tables are read
                // by position: table 0 is the header, table 1 the document rows and table 2 the
                // distribution options.
                sValues = new string[3];
                sSelQuery = GetTransmittalHeaderDetailsQuery(iSelectedTransID);
                sValues[0] = sSelQuery;

                sSelQuery = string.Empty;
                sSelQuery = GetTransmittalDocDetailsQuery(iSelectedTransID);
                sValues[1] = sSelQuery;
                sValues[2] = "*,SELECT TRANS_ID, TRANS_TYPE_CODE, DOC_TYPE, NEED_REF_DOC  from DISTRIBUTION_OPTION_TRANSMITTAL " +
                     " where TRANS_ID = " + iSelectedTransID.ToString();
                // A failed load leaves odsTransDetails null or with fewer tables. The count guards
                // below skip the header and document work in that case, and the final branch can
                // then clear the form.
                oTools.GetData(oTools.Native, sValues, ref odsTransDetails, ref sErr);

                // The array is reused with a single slot for the recipient query below.
                sValues = new string[1];
                if (odsTransDetails != null && odsTransDetails.Tables.Count > 0 && odsTransDetails.Tables[0].Rows.Count > 0)
                {
                    // iCreateFrmTransId keeps the source transmittal id on the form; if the text
                    // is not numeric, TryParse leaves it 0.
                    int.TryParse(odsTransDetails.Tables[0].Rows[0]["TRANS_ID"].ToString(), out iCreateFrmTransId);

                    txtON.Text = odsTransDetails.Tables[0].Rows[0]["ORDER_NO"].ToString();
                    // A project id of -1 is stored in the tag as the int -2, while any other id is
                    // kept as its string. For example, "-1" gives -2 and "15" gives "15". Empty or
                    // non-numeric text makes Convert.ToInt32 throw into the catch block.
                    if (Convert.ToInt32(odsTransDetails.Tables[0].Rows[0]["PROJECT_ID"].ToString()) == -1)
                        txtON.Tag = -2;
                    else
                        txtON.Tag = odsTransDetails.Tables[0].Rows[0]["PROJECT_ID"].ToString();

                    txtDescription.Text = odsTransDetails.Tables[0].Rows[0]["TRANS_DESC"].ToString();
                    txtDescription.Text = CarrigeReturn(txtDescription.Text);

                    txtTransRemarks.Text = odsTransDetails.Tables[0].Rows[0]["REMARKS"].ToString();
                    txtTransRemarks.Text = CarrigeReturn(txtTransRemarks.Text);

                    // The distribution table is copied into a new DataSet because a DataTable can
                    // belong to only one DataSet at a time. If the load returned fewer than three
                    // tables, indexing Tables[2] throws and the catch block handles it.
                    DataSet odsDistr = new DataSet();
                    odsDistr.Tables.Add(odsTransDetails.Tables[2].Copy());
                    txtDistri.Text = bindDistributionOption(odsDistr);


                    iTransCtgr = Convert.ToInt32(odsTransDetails.Tables[0].Rows[0]["TRANS_CATEGORY"].ToString());
                    if (iTransCtgr == 1)
                    {
                        cboTC.SelectedIndex = 2;
                    }
                    else
                    {
                        cboTC.SelectedValue = 1;
                    }
                    // Whatever the branch above selected, this line settles the combo on the item
                    // whose value equals the stored category.
                    cboTC.SelectedValue = iTransCtgr;
                    // A category value of 1 gives the plain label and 2 or 3 append " *"; any
                    // other value leaves the label text as it was.
                    if (Convert.ToInt32(cboTC.SelectedValue.ToString().Trim()) == 1)
                    {
                        lblLCS.Text = "Life Cycle Status/\r\nIssue Purpose:";
                    }
                    else if (Convert.ToInt32(cboTC.SelectedValue.ToString().Trim()) == 2 || Convert.ToInt32(cboTC.SelectedValue.ToString().Trim()) == 3)
                    {
                        lblLCS.Text = "Life Cycle Status/\r\nIssue Purpose: *";
                    }

                    // The route-on-release column is editable only when the category's display
                    // text is "GENERAL", compared case-insensitively through ToUpper.
                    if (cboTC.Text.ToUpper() == "GENERAL")
                    {
                        gcolRouteOnRelease.OptionsColumn.AllowEdit = true;
                    }
                    else
                    {
                        gcolRouteOnRelease.OptionsColumn.AllowEdit = false;
                    }

                    // The status code and description overwrite the controls only when the column
                    // holds text, so empty columns leave the earlier values in place.
                    if (odsTransDetails.Tables[0].Rows[0]["LCS_CODE"].ToString().Length > 0)
                        txtLCS.Tag = odsTransDetails.Tables[0].Rows[0]["LCS_CODE"].ToString();
                    if (odsTransDetails.Tables[0].Rows[0]["STATUS_DESC"].ToString().Length > 0)
                        txtLCS.Text = odsTransDetails.Tables[0].Rows[0]["STATUS_DESC"].ToString();
                    // txtTT carries the type code in both Text and Tag, and the type id in
                    // AccessibleName.
                    txtTT.Text = odsTransDetails.Tables[0].Rows[0]["TRANS_TYPE_CODE"].ToString();
                    txtTT.Tag = odsTransDetails.Tables[0].Rows[0]["TRANS_TYPE_CODE"].ToString();
                    txtTT.AccessibleName = odsTransDetails.Tables[0].Rows[0]["TRANS_TYPE_ID"].ToString();

                    // iTransType is parsed from TRANS_ID, so the recipient query is keyed by the
                    // selected transmittal's id.
                    int.TryParse(odsTransDetails.Tables[0].Rows[0]["TRANS_ID"].ToString(), out iTransType);

                    sValues[0] = "*, SELECT  TTC.TRANS_ID,TTC.USER_ID,TTC.TO_CC_DL,TTC.NO_OF_COPIES,UM.USER_NAME " +
                            " FROM TRANS_TO_CC_DL_DET TTC LEFT JOIN USER_MSTR UM " +
                            " ON UM.LOGIN_NAME=TTC.USER_ID WHERE TRANS_ID=" + iTransType.ToString();


                    // Unlike the first load, a negative result here throws, sending the error text
                    // to the catch block.
                    iRes = oTools.GetData(oTools.Native, sValues, ref ods, ref sErr);
                    if (iRes < 0)
                    {
                        throw new Exception(sErr);
                    }
                    if (ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                    {
                        // Recipients are sorted by TO_CC_DL: code 0 goes to the To box, 1 to CC
                        // and 2 to txtDisUser, and any other code is ignored. Each entry is the
                        // login id, followed by "(name)" when the left-joined user name is not
                        // empty, with ";" in front. For example, "user1" with name "Name" adds
                        // ";user1(Name)".
                        for (int iRow = 0; iRow < ods.Tables[0].Rows.Count; iRow++)
                        {
                            sUserName = ods.Tables[0].Rows[iRow]["USER_ID"].ToString().Trim();
                            if (ods.Tables[0].Rows[iRow]["USER_NAME"].ToString() != string.Empty)
                                sUserName = sUserName + "(" + ods.Tables[0].Rows[iRow]["USER_NAME"].ToString() + ")";
                            if (ods.Tables[0].Rows[iRow]["TO_CC_DL"].ToString().Trim() == "0")
                                txtToUers.Text = txtToUers.Text + ";" + sUserName;
                            else if (ods.Tables[0].Rows[iRow]["TO_CC_DL"].ToString().Trim() == "2")
                            {
                                txtDisUser.Text = txtDisUser.Text + ";" + sUserName;
                            }
                            else if (ods.Tables[0].Rows[iRow]["TO_CC_DL"].ToString().Trim() == "1")
                                txtCCUsers.Text = txtCCUsers.Text + ";" + sUserName;
                        }

                        // This drops the leading ";" from each box, so ";a;b" becomes "a;b". A box
                        // holding a single character is left as it is.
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
                        ods = null;
                    }
                }

                // When the source has document rows, the user is asked M_719 with No as the
                // default. Answering No empties the grid and stops before any document checks run.
                if (odsTransDetails != null && odsTransDetails.Tables.Count > 1 && odsTransDetails.Tables[1].Rows.Count > 0)
                {
                    System.Windows.Forms.DialogResult dialogRes = System.Windows.Forms.MessageBox.Show(MsgManager.GetMessage("M_719"), oTools.ApplicationName,
                        System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2);

                    if (dialogRes == System.Windows.Forms.DialogResult.No)
                    {
                        gcTransDocs.DataSource = null;
                        return;
                    }
                }

                // iCurtrans holds the combo's index, not its value. The checks below treat index 1
                // and index 2 as the two release kinds, and index 0 takes the plain copy branch
                // further down.
                int iChecking = -1, iCurtrans = -1;

                // If the combo has no items, iCurtrans stays -1.
                if (cboTC != null && cboTC.Items.Count > 0)
                    iCurtrans = cboTC.SelectedIndex;

                // Validation works on a copy, so the source table stays as loaded. CAN_ADD and
                // ERROR_MSG are added when missing so that each row can carry its own verdict and
                // reason.
                if (odsTransDetails != null && odsTransDetails.Tables.Count > 1 && odsTransDetails.Tables[1].Rows.Count > 0 && cboTC.SelectedIndex > 0)
                {//has wf
                    DataTable dtlist = new DataTable();
                    dtlist = odsTransDetails.Tables[1].Copy();
                    if (!dtlist.Columns.Contains("CAN_ADD")) dtlist.Columns.Add("CAN_ADD", typeof(Int32));
                    if (!dtlist.Columns.Contains("ERROR_MSG")) dtlist.Columns.Add("ERROR_MSG", typeof(String));

                    // ValidateReleaseTransDocs must return 1. Otherwise its error text, or M_5635
                    // when it gave none, is shown and the method returns with the grid unchanged.
                    if (oTools.oIShowObj.ValidateReleaseTransDocs(ref dtlist, ref sErr) != 1)
                    {
                        if (sErr.Length <= 0) sErr = MsgManager.GetMessage("M_5635");

                        System.Windows.Forms.MessageBox.Show(sErr, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        return;
                    }
                    if (dtlist != null && dtlist.Rows.Count > 0)
                    {

                        // This loop visits only rows with HAS_WF true. The HAS_WF=False loop below
                        // visits only the other rows.
                        if (dtlist.Select("HAS_WF=True").Length > 0)
                        {
                            // queID receives the queue id from GetQueStatus by reference and is
                            // reused for each workflow row.
                            Int32 queID = 0;
                            foreach (DataRow drC in dtlist.Select("HAS_WF=True"))
                            {
                                // If IDOC_ID is not numeric, TryParse sets iDocID to 0 and the
                                // checks below run with 0.
                                Int32.TryParse(drC["IDOC_ID"].ToString(), out iDocID);

                                // A result other than 1 rejects the row, using the text the check
                                // wrote into sErr as its message.
                                if (oTools.oIShowObj.IsDocLinkedToOtherTransmittal(iDocID, ref sErr) != 1)
                                {
                                    drC["CAN_ADD"] = 0;
                                    drC["ERROR_MSG"] = sErr;
                                }
                                else
                                {

                                    // GetQueStatus is called with the filter "STATUS= 0". Index 1
                                    // accepts only a result of 1, and index 2 accepts only 0.
                                    // Under index 2, a result other than 0 or -1 sets neither
                                    // CAN_ADD nor a message, so the row keeps its earlier CAN_ADD
                                    // value.
                                    iChecking = GetQueStatus(iDocID, "STATUS= 0", ref queID);

                                    if (iCurtrans == 1  /*Rel Trans*/)
                                    {
                                        if (iChecking == 1 /*Open Queue status*/ )
                                        {
                                            drC["CAN_ADD"] = 1;
                                            // The accepted row records its queue id, which
                                            // requires table 1 to already have a QUEUE_ID column.
                                            drC["QUEUE_ID"] = queID;
                                        }
                                        else
                                        {
                                            drC["CAN_ADD"] = 0;
                                            drC["ERROR_MSG"] = "Already added in another Transmittal or the object is not in Release Transmittal stage.";
                                        }
                                    }
                                    else if (iCurtrans == 2  /*Final Rel Trans*/)
                                    {
                                        if (iChecking == 0 /*pending Queue status*/)
                                        {
                                            drC["CAN_ADD"] = 1;
                                            drC["QUEUE_ID"] = queID;
                                        }
                                        else if (iChecking == -1)
                                        {
                                            drC["CAN_ADD"] = 0;
                                            drC["ERROR_MSG"] = "Already added in another Transmittal or the object is not in Final release Transmittal stage.";
                                        }
                                    }
                                    else
                                    {
                                        // Any index other than 1 or 2 rejects every workflow row.
                                        drC["CAN_ADD"] = 0;
                                        drC["ERROR_MSG"] = "Invalid transmittal category.";
                                    }
                                }
                            }
                        }
                        if (dtlist.Select("HAS_WF=False").Length > 0)
                        {
                            // Rows without a workflow face three checks in order: a link to other
                            // objects, document status 3, and a link to another transmittal. Only
                            // the first failing check sets the row's message.
                            foreach (DataRow drC in dtlist.Select("HAS_WF=False"))
                            {
                                Int32.TryParse(drC["IDOC_ID"].ToString(), out iDocID);

                                // A linked document is marked as not addable, with an error
                                // message.
                                if (oTools.oIShowObj.IsDocLinkedToOtherObjects(iDocID, ref sErr))
                                {
                                    // A fallback message is used when the link check left sErr
                                    // empty.
                                    if (sErr.Length <= 0) sErr = "'Documents with Linked Workflow or object cannot be added to the Transmittal.";
                                    drC["CAN_ADD"] = 0;
                                    drC["ERROR_MSG"] = sErr;
                                }
                                else if (oTools.oIShowObj.GetDocStatus(iDocID, ref sErr) == 3)
                                {
                                    drC["CAN_ADD"] = 0;
                                    drC["ERROR_MSG"] = "Release or Final Release Transmittal will not allow Final Released Documents. " +
                                        "Kindly revise the document for another Transmittal Release.";

                                }
                                else if (oTools.oIShowObj.IsDocLinkedToOtherTransmittal(iDocID, ref sErr) != 1)
                                {
                                    drC["CAN_ADD"] = 0;
                                    drC["ERROR_MSG"] = sErr;

                                }
                                else
                                {
                                    // A row that passes all checks is refreshed with the latest
                                    // DOC_INFO data. CUSTOM_CLIENT_DOC_NO_NAME is inserted as a
                                    // column name through {0} and is also used to index the
                                    // result. USER_REV_NO_VALUE falls back to REV_NO_VALUE when
                                    // the user value is null or empty.
                                    sValues = new string[1];
                                    DataSet odsDoc = new DataSet();
                                    sValues[0] = string.Format(@"*,SELECT DOC_NO,INT_REV_NO,EXT_AGENCY_TRN_NO,EXPECTED_RCPT_DATE,EXT_AGENCY_TRN_RCPT_DATE,
                                                     DOC_DESCRIPTION,DOC_INFO.SHEET_NO AS SHEET_NO,DOC_INFO.SHEET_SIZE AS SHEET_SIZE,
                                                     DOC_INFO.NO_OF_SHEETS AS NO_OF_SHEETS,DOC_SIZE_MSTR.SHT_DESC AS SHEET_DESC,
                                                     DOC_INFO.FILE_ID, REV_NO_VALUE as USER_REV_NO,
                                                        CASE WHEN isnull(USER_REV_NO_VALUE,'')='' then REV_NO_VALUE ELSE USER_REV_NO_VALUE  END AS USER_REV_NO_VALUE,
                                                     VERSION_NO,{0},VENDOR_DOC_NO,APR_REQ_CODE FROM DOC_INFO LEFT JOIN DOC_SIZE_MSTR ON DOC_INFO.SHEET_SIZE = DOC_SIZE_MSTR.SHT_SIZE WHERE IDOC_ID=" + iDocID.ToString(), CUSTOM_CLIENT_DOC_NO_NAME);
                                    iRes = -1;
                                    iRes = oTools.GetData(oTools.Native, sValues, ref odsDoc, ref sErr);
                                    // Finding any row accepts the document. An empty or failed
                                    // read rejects it with sErr, or with a fixed message when sErr
                                    // is empty.
                                    if (odsDoc != null && odsDoc.Tables.Count > 0 && odsDoc.Tables[0].Rows.Count > 0)
                                    {
                                        drC["CAN_ADD"] = 1;
                                        if (odsDoc != null && odsDoc.Tables.Count >= 1 && odsDoc.Tables[0].Rows.Count >= 1)
                                        {
                                            drC["DOC_NO"] = odsDoc.Tables[0].Rows[0]["DOC_NO"].ToString();
                                            drC["DOC_DESCRIPTION"] = odsDoc.Tables[0].Rows[0]["DOC_DESCRIPTION"].ToString();
                                            drC["USER_REV_NO"] = odsDoc.Tables[0].Rows[0]["USER_REV_NO"].ToString();
                                            drC["USER_REV_NO_VALUE"] = odsDoc.Tables[0].Rows[0]["USER_REV_NO_VALUE"].ToString();
                                            drC["VERSION_NO"] = odsDoc.Tables[0].Rows[0]["VERSION_NO"].ToString();
                                            drC[CUSTOM_CLIENT_DOC_NO_NAME] = odsDoc.Tables[0].Rows[0][CUSTOM_CLIENT_DOC_NO_NAME].ToString();
                                            drC["VENDOR_DOC_NO"] = odsDoc.Tables[0].Rows[0]["VENDOR_DOC_NO"].ToString();
                                            drC["APR_REQ_CODE"] = odsDoc.Tables[0].Rows[0]["APR_REQ_CODE"].ToString();
                                            drC["EXT_AGENCY_TRN_NO"] = odsDoc.Tables[0].Rows[0]["EXT_AGENCY_TRN_NO"].ToString();
                                            drC["INT_REV_NO"] = odsDoc.Tables[0].Rows[0]["INT_REV_NO"].ToString();
                                            drC["FILE_ID"] = odsDoc.Tables[0].Rows[0]["FILE_ID"].ToString();

                                            // A DBNull date converts to empty text, so the row
                                            // gets DBNull. Any other value is copied as its
                                            // original object, which keeps its date type.
                                            if (odsDoc.Tables[0].Rows[0]["EXPECTED_RCPT_DATE"].ToString() == "")
                                                drC["EXPECTED_RCPT_DATE"] = System.DBNull.Value;

                                            else if (odsDoc.Tables[0].Rows[0]["EXPECTED_RCPT_DATE"].ToString() != "")
                                                drC["EXPECTED_RCPT_DATE"] = odsDoc.Tables[0].Rows[0]["EXPECTED_RCPT_DATE"];

                                            // Sheet fields are overwritten only when DOC_INFO has
                                            // a value, so a null there keeps the row's earlier
                                            // value.
                                            if (odsDoc.Tables[0].Rows[0]["SHEET_SIZE"] != System.DBNull.Value)
                                            {
                                                drC["SHEET_SIZE"] = odsDoc.Tables[0].Rows[0]["SHEET_SIZE"];
                                            }
                                            if (odsDoc.Tables[0].Rows[0]["SHEET_DESC"] != System.DBNull.Value)
                                            {
                                                drC["SHEET_DESC"] = odsDoc.Tables[0].Rows[0]["SHEET_DESC"].ToString();
                                            }
                                            if (odsDoc.Tables[0].Rows[0]["NO_OF_SHEETS"] != System.DBNull.Value)
                                            {
                                                drC["NO_OF_SHEETS"] = odsDoc.Tables[0].Rows[0]["NO_OF_SHEETS"];
                                            }
                                            if (odsDoc.Tables[0].Rows[0]["SHEET_NO"] != System.DBNull.Value)
                                            {
                                                drC["SHEET_NO"] = odsDoc.Tables[0].Rows[0]["SHEET_NO"];
                                            }

                                            if (odsDoc.Tables[0].Rows[0]["EXT_AGENCY_TRN_RCPT_DATE"].ToString() == "")
                                                drC["EXT_AGENCY_TRN_RCPT_DATE"] = System.DBNull.Value;

                                            else if (odsDoc.Tables[0].Rows[0]["EXT_AGENCY_TRN_RCPT_DATE"].ToString() != "")
                                                drC["EXT_AGENCY_TRN_RCPT_DATE"] = odsDoc.Tables[0].Rows[0]["EXT_AGENCY_TRN_RCPT_DATE"];

                                        }
                                    }
                                    else
                                    {
                                        drC["CAN_ADD"] = 0;
                                        if (sErr.Length > 0)
                                            drC["ERROR_MSG"] = sErr;
                                        else
                                            drC["ERROR_MSG"] = "Failed to get latest document details.";
                                    }
                                }
                            }
                        }
                        // Rejected rows are copied into a table with readable column headers for
                        // frmMessageDetails; the revision column is filled from INT_REV_NO.
                        if (dtlist.Select("CAN_ADD = 0").Length > 0)
                        {
                            odsDocDetails = new DataSet();
                            odsDocDetails.Tables.Add();
                            odsDocDetails.Tables[0].Columns.Add("Document No", typeof(string));
                            odsDocDetails.Tables[0].Columns.Add("Document Description", typeof(string));
                            odsDocDetails.Tables[0].Columns.Add("Revision No", typeof(string));
                            odsDocDetails.Tables[0].Columns.Add("Sheet No", typeof(string));
                            odsDocDetails.Tables[0].Columns.Add("Error Message", typeof(string));

                            foreach (DataRow dr in dtlist.Select("CAN_ADD=0"))
                            {
                                DataRow drDoc = odsDocDetails.Tables[0].NewRow();
                                drDoc["Document No"] = dr["DOC_NO"];
                                drDoc["Document Description"] = dr["DOC_DESCRIPTION"];
                                drDoc["Revision No"] = dr["INT_REV_NO"];
                                drDoc["Sheet No"] = dr["SHEET_NO"];
                                drDoc["Error Message"] = dr["ERROR_MSG"];
                                odsDocDetails.Tables[0].Rows.Add(drDoc);
                            }
                            odsDocDetails.Tables[0].AcceptChanges();
                        }

                        // --- End setting up error details, and start inserting docs to temp table ---
                        DataRow[] dra = dtlist.Select("CAN_ADD = 1");
                        // When some rows are accepted but others are rejected, the user must
                        // answer OK in the details dialog, compared case-insensitively. Any other
                        // answer returns with the grid unchanged.
                        if (dra.Length > 0)
                        {
                            if (dtlist.Select("CAN_ADD = 0").Length > 0)
                            {
                                if (odsDocDetails != null && odsDocDetails.Tables.Count > 0 && odsDocDetails.Tables[0].Rows.Count > 0)
                                {
                                    oErrorMsg = new frmMessageDetails(System.Windows.Forms.MessageBoxIcon.Question, ref oTools);
                                    oErrorMsg.sShowMessage = "Some of the selected documents cannot be added to the transmittal. Click Show Details " +
                                         "\r\nfor more information.\r\nClick OK to continue without adding them.";
                                    oErrorMsg.sDetailedMsg = "The Following documents cannot add to the Transmittal.";
                                    oErrorMsg.UIFrom = "TransDocSearch";
                                    oErrorMsg.oDsDetails = odsDocDetails;
                                    oErrorMsg.ShowDialog();
                                    if (oErrorMsg.DialogResult.ToUpper() != "OK") return;
                                }
                            }
                            // Merging the accepted rows gives a new single-table DataSet with
                            // dtlist's schema, holding only those rows. IS_NEWLY_ADDED is set to 0
                            // on each row, and the grid binds to this copy.
                            DataSet ods1 = new DataSet();
                            ods1.Merge(dra);
                            if (!ods1.Tables[0].Columns.Contains("IS_NEWLY_ADDED")) ods1.Tables[0].Columns.Add("IS_NEWLY_ADDED", typeof(Int32));
                            foreach (DataRow drow in ods1.Tables[0].Rows) drow["IS_NEWLY_ADDED"] = 0;
                            InsertTempTableFromCreateFrom(ods1.Tables[0], ref sErr);
                            gcTransDocs.DataSource = ods1.Tables[0].DefaultView;
                        }
                        else
                        {
                            // When no row is accepted, only the details dialog is shown and the
                            // grid is left unchanged.
                            oErrorMsg = new frmMessageDetails(System.Windows.Forms.MessageBoxIcon.Question, ref oTools);
                            oErrorMsg.sShowMessage = "None of the selected document(s) can be added to the transmittal. Please click show details for " +
                                "\nmore information.";
                            oErrorMsg.sDetailedMsg = "The Following documents cannot add to the Transmittal.";
                            oErrorMsg.UIFrom = "TransDocSearch";
                            oErrorMsg.oDsDetails = odsDocDetails;
                            oErrorMsg.ShowDialog();
                        }
                    }
                }
                else if (cboTC != null && cboTC.SelectedIndex == 0)
                {
                    // Index 0 copies the document rows with no per-row checks. The grid binds
                    // directly to the loaded table, which InsertTempTableFromCreateFrom has just
                    // extended with extra columns.
                    if (odsTransDetails != null && odsTransDetails.Tables.Count > 1 && odsTransDetails.Tables[1].Rows.Count > 0)
                    {
                        InsertTempTableFromCreateFrom(odsTransDetails.Tables[1], ref sErr);
                        if (odsTransDetails != null && odsTransDetails.Tables.Count > 1)
                        {
                            gcTransDocs.DataSource = odsTransDetails.Tables[1].DefaultView;
                        }
                    }
                }
                else if (odsTransDetails == null)
                {
                    // This branch is reached only when the load returned nothing and the combo is
                    // not on index 0.
                    ClearTransmittal();
                }
            }

            catch (Exception odErr)
            {
                // A failure while logging is swallowed, so the handler itself never throws.
                System.Windows.Forms.MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_4358"), 1900006, true) + odErr.Message, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                try
                {
                    oTools.ErrorLog(odErr.ToString(), odErr.Message, "FillCreateFromDetails", this.Name, "Transmittal");
                }
                catch
                { }
            }
            finally
            {
                // The dialog reference is dropped whichever exit the method took.
                oErrorMsg = null;
            }
        }

        /// <summary>
        /// Adds any of six columns that are missing to the caller's table, so a grid already bound
        /// to that table sees them. It then counts the rows and returns 1 when the count equals
        /// Rows.Count. A null or empty table returns -1, and an exception returns -1 with its
        /// message in sErr.
        /// </summary>
        private int InsertTempTableFromCreateFrom(DataTable oDt, ref string sErr)
        {
            int iRetunValue = -1;
            int iRow = 0;
            try
            {
                if (oDt != null && oDt.Rows.Count > 0)
                {
                    // Each column is added only when missing, so calling this again on the same
                    // table does not throw a duplicate-column error.
                    if (!oDt.Columns.Contains("TASK_ID")) oDt.Columns.Add("TASK_ID", typeof(Int32));
                    if (!oDt.Columns.Contains("EXPECTED_RECEIVE_BACK_DATE")) oDt.Columns.Add("EXPECTED_RECEIVE_BACK_DATE", typeof(DateTime));
                    if (!oDt.Columns.Contains("ORIGIN_TYPE")) oDt.Columns.Add("ORIGIN_TYPE", typeof(String));
                    if (!oDt.Columns.Contains("ORIGIN_NAME")) oDt.Columns.Add("ORIGIN_NAME", typeof(String));
                    if (!oDt.Columns.Contains("PREV_REL_REV_NO")) oDt.Columns.Add("PREV_REL_REV_NO", typeof(String));
                    if (!oDt.Columns.Contains("PREV_APP_CODE")) oDt.Columns.Add("PREV_APP_CODE", typeof(String));

                    foreach (DataRow dr in oDt.Rows)
                    {


                        iRow++;

                    }
                    if (oDt.Rows.Count == iRow)
                        iRetunValue = 1;
                    else
                        iRetunValue = -1;
                }
            }
            catch (Exception ex)
            {
                // sErr receives the exception text, and the return value stays -1.
                sErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "FillCreateFromDetails", this.Name, "Transmittal");
                }
                catch
                { }
            }
            return iRetunValue;
        }

        /// <summary>
        /// Resets the form for a new transmittal. A write-access denial stops it; the message is
        /// shown only when the message code is not empty.
        /// </summary>
        private void CreateNewTransmittal()
        {
            string sMessageCode = null;
            WSecurity.CSecurity objSec = new WSecurity.CSecurity(ref oTools);
            bool bIsSecure = false;
            try
            {
                // Write access on the TRANS object is checked for the current login, with -1 as
                // the object id.
                bIsSecure = objSec.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.TRANS, -1, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.WRITE, ref sMessageCode);
                if (!bIsSecure)
                {
                    if (sMessageCode != string.Empty)
                    {
                        System.Windows.Forms.MessageBox.Show(sMessageCode, oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    }
                    // On the denial path, the default cursor is restored before returning.
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    return;
                }
                // After NewTransmittalOnLoad, the document commands are re-enabled and the
                // distribution option is cleared. Its buttons are disabled and txtDistri.Tag is
                // set to -1 with empty text.
                NewTransmittalOnLoad();
                btnremove.Enabled = true;
                lnkShowHide.Text = "Hide Header Details";
                ShowHideHeaderDetails();
                cmdExtFromWrench.Enabled = true;
                cmdNew.Enabled = true;
                cmdDocSearch.Enabled = true;
                cmdFromWorkspace.Enabled = true;
                bReleaseAgain = false;
                btnDistriOption.Enabled = false;
                btnRemoveDistr.Enabled = false;
                txtDistri.Text = string.Empty;
                txtDistri.Tag = -1;
            }
            catch (Exception ex)
            {
                // Errors here are only logged and no message is shown to the user.
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "FillCreateFromDetails", this.Name, "Transmittal");
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Stores the category for the current login in Cache\TransCategoryCache.XML under
        /// LocalUserAppDataPath. Rows matching the login are updated; if none match, one row is
        /// added. The file is then rewritten with its schema, and Get_TransCategory_FromCache reads
        /// it back. Errors are only logged.
        /// </summary>
        public void Save_TransCategory_ToCache(int iCategory, ref string rsErr)
        {
            try
            {
                DataSet ods = null;
                string sFile = oTools.LocalUserAppDataPath + @"\Cache\TransCategoryCache.XML";
                // The Cache folder must exist before WriteXml can create the file.
                if (!Directory.Exists(Path.GetDirectoryName(sFile)))
                    Directory.CreateDirectory(Path.GetDirectoryName(sFile));
                if (!File.Exists(sFile))
                {
                    ods = new DataSet();
                    ods.Tables.Add();
                    ods.Tables[0].Columns.Add("TRANS_CATEGORY", typeof(Int32));
                    ods.Tables[0].Columns.Add("LOGIN_NAME", typeof(string));
                    ods.Tables[0].PrimaryKey = new DataColumn[] { ods.Tables[0].Columns["TRANS_CATEGORY"], ods.Tables[0].Columns["LOGIN_NAME"] };
                    ods.AcceptChanges();
                    // The empty table is written with its schema so that ReadXml with ReadSchema
                    // rebuilds Tables[0], its column types and its composite key even before any
                    // row exists.
                    ods.WriteXml(sFile, XmlWriteMode.WriteSchema);
                }
                ods = null;
                ods = new DataSet();
                ods.ReadXml(sFile, XmlReadMode.ReadSchema);
                // The filter is built from the login name placed inside single quotes.
                string sFilter = "LOGIN_NAME = '" + oTools.LoginName + "'";
                DataRow[] dRow = ods.Tables[0].Select(sFilter);

                if (dRow.Length > 0)
                {
                    foreach (DataRow dr in dRow)
                    {
                        dr["TRANS_CATEGORY"] = iCategory;
                        dr["LOGIN_NAME"] = oTools.LoginName;
                    }
                    ods.AcceptChanges();
                }
                else
                {
                    DataRow dr = ods.Tables[0].NewRow();
                    dr["TRANS_CATEGORY"] = iCategory;
                    dr["LOGIN_NAME"] = oTools.LoginName;
                    ods.Tables[0].Rows.Add(dr);
                    ods.AcceptChanges();
                }
                ods.WriteXml(sFile, XmlWriteMode.WriteSchema);
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Selects the cached category in cboTC for the current login. A missing file throws, and
        /// the exception is logged with the combo left unchanged. Only the first matching row is
        /// used, and only a positive parsed value is applied.
        /// </summary>
        public void Get_TransCategory_FromCache()
        {
            try
            {
                string sFile = oTools.LocalUserAppDataPath + @"\Cache\TransCategoryCache.XML";
                if (!File.Exists(sFile))
                    throw new Exception(oTools.GetMessage("Cache file does not exist.", 1500000, true));
                DataSet ods = new DataSet();
                ods.ReadXml(sFile, XmlReadMode.ReadSchema);
                string sFilter = "LOGIN_NAME = '" + oTools.LoginName + "'";
                DataRow[] dRow = ods.Tables[0].Select(sFilter);

                if (dRow != null && dRow.Length > 0)
                {
                    int iTransCateg = -1;
                    Int32.TryParse(dRow[0]["TRANS_CATEGORY"].ToString(), out iTransCateg);
                    if (iTransCateg > 0)
                    {
                        cboTC.SelectedValue = iTransCateg;
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch
                { }
            }
        }
        /// <summary>
        /// Prepares odsErrors for a help grid. Table 0 holds a DOC_ID per error and is keyed by
        /// DOC_ID, and DOC_NO and DOC_DESCRIPTION columns are added while INT_REV_NO is removed.
        /// When table 1 has rows, it is labelled with the transmittal number and table 0 is
        /// dropped. Otherwise DOC_INFO is queried for the listed ids and merged in.
        /// </summary>
        private void MakeHelpGrid(ref DataSet odsErrors, ref string sErr)
        {
            string myString = string.Empty;
            try
            {
                if (odsErrors != null && odsErrors.Tables.Count > 0 && odsErrors.Tables[0].Rows.Count > 0)
                {
                    odsErrors.Tables[0].PrimaryKey = new DataColumn[] { odsErrors.Tables[0].Columns["DOC_ID"] };
                    odsErrors.AcceptChanges();
                    if (!odsErrors.Tables[0].Columns.Contains("DOC_NO")) odsErrors.Tables[0].Columns.Add("DOC_NO", typeof(string));
                    if (!odsErrors.Tables[0].Columns.Contains("DOC_DESCRIPTION")) odsErrors.Tables[0].Columns.Add("DOC_DESCRIPTION", typeof(string));
                    if (odsErrors.Tables[0].Columns.Contains("INT_REV_NO")) odsErrors.Tables[0].Columns.Remove("INT_REV_NO");
                    odsErrors.AcceptChanges();
                }
                else if (odsErrors != null && odsErrors.Tables.Count > 1 && odsErrors.Tables[1].Rows.Count > 0)
                {
                    odsErrors.Tables[0].PrimaryKey = new DataColumn[] { odsErrors.Tables[0].Columns["DOC_ID"] };
                    odsErrors.AcceptChanges();
                    if (!odsErrors.Tables[1].Columns.Contains("DOC_NO")) odsErrors.Tables[1].Columns.Add("DOC_NO", typeof(string));
                    if (!odsErrors.Tables[1].Columns.Contains("DOC_DESCRIPTION")) odsErrors.Tables[1].Columns.Add("DOC_DESCRIPTION", typeof(string));
                    if (odsErrors.Tables[1].Columns.Contains("INT_REV_NO")) odsErrors.Tables[1].Columns.Remove("INT_REV_NO");
                    odsErrors.AcceptChanges();
                }
                string[] sValues;
                DataSet odsList = null;
                // The DOC_IDs are joined with commas; for example, ids 5, 9 and 12 give "5,9,12".
                // An empty table 0 leaves myString empty.
                if (odsErrors.Tables[0].Rows.Count == 1)
                {
                    myString = odsErrors.Tables[0].Rows[0]["DOC_ID"].ToString();
                }
                else if (odsErrors.Tables[0].Rows.Count > 1)
                {
                    foreach (DataRow dr in odsErrors.Tables[0].Rows)
                    {
                        if (myString == string.Empty)
                            myString = dr["DOC_ID"].ToString();
                        else
                            myString = myString + "," + dr["DOC_ID"].ToString();
                    }
                }
                // Tables[1] is read without a count check, so a data set with one table throws
                // here and the exception is only logged.
                if (odsErrors.Tables[1].Rows.Count > 0)
                {
                    try
                    {
                        // The first row of table 1 gets the transmittal number and a fixed
                        // description, and then table 0 is removed. Errors in these steps are
                        // swallowed, and the method returns either way.
                        odsErrors.Tables[1].Rows[0]["DOC_NO"] = txtTN.Text.ToString();
                        odsErrors.Tables[1].Rows[0]["DOC_DESCRIPTION"] = "Transmittal report";
                        odsErrors.Tables.Remove(odsErrors.Tables[0]);
                        odsErrors.AcceptChanges();
                    }
                    catch { }
                    return;
                }
                sValues = new string[1];
                odsList = new DataSet();
                sValues[0] = "*, SELECT IDOC_ID AS DOC_ID,DOC_NO,DOC_DESCRIPTION FROM DOC_INFO WHERE IDOC_ID IN(" + myString + ")";

                // The merge happens only when GetData returns a positive result and at least one
                // row. DOC_ID is set as the key on both sides so that matching rows can be
                // combined.
                if (oTools.GetData(oTools.Native, sValues, ref odsList, ref sErr) > 0)
                {
                    if (odsList != null && odsList.Tables.Count > 0 && odsList.Tables[0].Rows.Count > 0)
                    {
                        odsList.Tables[0].PrimaryKey = new DataColumn[] { odsList.Tables[0].Columns["DOC_ID"] };
                        odsList.AcceptChanges();
                        odsErrors.Merge(odsList);
                        odsErrors.AcceptChanges();
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch
                { }
            }
        }

        #endregion      
    }
}
