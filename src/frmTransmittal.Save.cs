/*
 * Saves the transmittal shown on the form, creating it when txtTN.Tag is empty and updating it
 * otherwise, and on a result of 1 locks the form for release. Save first runs a chain of checks:
 * category, type, life cycle status, attachment size, same-revision rules, transmittal number,
 * overridden revisions, numbering template and recipients. Most of them stop with a message and
 * -1. It then fills a schema dataset from Nucleus_GateWay.cTransmittal with a main row and rows
 * for recipients, documents (with revision series, index and status), distribution options and
 * custom properties, and passes it to TransmittalOperations. After that call it writes approval
 * codes back through the document gateway, records the number generation state and refreshes the
 * document grid. Members such as txtTN.Tag, iTransmittalId, bMandatoryCustPropertyEntered,
 * bLcsRevSeriesExists and oDsUpdateNumGenFlag carry state into and out of these steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using System.Xml;
using System.IO;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors;
namespace Transmittal
{
    public partial class frmTransmittal : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns 1 after a fully successful gateway call and -1 when a check fails, the user
        /// cancels or an exception is caught. It also returns 1, without saving anything, when
        /// recipient validation yields no rows. When the number is found in TRANSMITTAL_MST after
        /// the save, the value returned by NoGen.Update_Status replaces the result, so the final
        /// value also depends on that call.
        /// </summary>
        private int Save()
        {
            #region "Declarations"

            string sTransRefNo = String.Empty;
            string sErrorMsg = System.String.Empty;
            string sGetMsg = System.String.Empty;
            string sMessage = System.String.Empty;
            // Starts at -1 and is set to 1 only after full gateway success. Later calls (the
            // custom list lookup and NoGen.Update_Status) also assign to it, so the final check at
            // the end reads whichever of these ran last.
            int iRetVal = -1;
            string[] sResult;
            string[] sParam = new string[1];
            string sOldReleasedDate = System.String.Empty;
            // Receives the validated recipients from ValidateLoginAndMailId; its first table
            // supplies LOGIN_NAME, CC and NO_OF_COPIES for the mail detail rows in both create and
            // edit mode.
            DataSet dsMParam = new DataSet();
            DataSet dsMList = new DataSet();
            DataView dvTGridValues = null;
            DataTable dtTGridValues = new DataTable();
            DataTable dtUniqueQueueID;
            DataSet dsAlreadyExists = new DataSet();
            DataSet dsRef = new DataSet();
            DataSet dsLCSTrans = new DataSet();
            string[] strCols = new string[1];
            string sTemp = System.String.Empty;
            int iDocCount = 0;
            int iDocSaved = 0;
            string sUserRevNo = System.String.Empty;
            string sCreatedDate = System.String.Empty;
            string sReleaseDate = System.String.Empty;
            bool bSaveTransNo = false;
            // Set only on the partial-success paths of the gateway call; when true the stored
            // document lines are fetched again and the M_4240 message is skipped.
            bool bDocSave = false;
            DataSet dsLcsLockInfo = new DataSet();
            DevExpress.XtraGrid.Columns.GridColumn grdSortColumn = null;
            // The number generation, workflow and mail helpers all share the form's oTools
            // instance, passed by reference.
            NumberGenerator.NumberGen NoGen = new NumberGenerator.NumberGen(ref oTools);
            Workflow.cWorkFlow oWf = new Workflow.cWorkFlow(ref oTools);
            Utilities.MailTools oMTools = new Utilities.MailTools(ref oTools);
            int iNoOfReleases = 0;
            DataSet dsTrans = new DataSet();
            string sTempDistr = string.Empty;
            DataSet ds = new DataSet();
            DataSet dsTransDownload = new DataSet();
            // Row count of the grid's bound data, used as a second signal when the grid view
            // itself reports no rows.
            int iDocumentsCount = 0;
            DataTable datatable = null;
            // Declared at method level rather than inside the document loops, so a row without its
            // own series reuses the previous row's value in the revision index test.
            int oRevisionseriesID = -1;
            #endregion
            try
            {
                // The category combo's index is copied into oTools before any check runs, so it is
                // set even when the save stops early.
                oTools.iTransmittalType = cboTC.SelectedIndex;

                // validateQueueStatus runs for every category value other than 1; Convert.ToInt16
                // turns a null SelectedValue into 0, which also triggers the call.
                if (cboTC != null && Convert.ToInt16(cboTC.SelectedValue) != 1)
                    validateQueueStatus();

                ////transmittal category added to cache
                try
                {
                    // A category is required; without one message M_8103 is shown and the save
                    // stops. Other exceptions in this block, including from caching, are only
                    // logged and the save goes on.
                    if (cboTC.SelectedValue == null)
                    {
                        MsgBox(WMsg.MsgManager.GetMessage((int)Nucleus_GateWay.Shared.MsgType.M_8103));
                        return -1;
                    }
                    if (cboTC.SelectedValue.ToString().Length > 0)
                    {
                        string sTransCategoryResult = string.Empty;
                        int intTransCategoryID = -1;
                        // TryParse leaves the id at 0 for a non-numeric value, so only a positive
                        // category id is cached.
                        Int32.TryParse(cboTC.SelectedValue.ToString(), out intTransCategoryID);
                        if (intTransCategoryID > 0)
                        {
                            Save_TransCategory_ToCache(intTransCategoryID, ref sTransCategoryResult);
                        }
                    }

                }
                catch (Exception exp)
                {
                    // Errors from the logger itself are swallowed, so a logging failure cannot
                    // abort the save.
                    try { oTools.ErrorLog(exp.ToString(), exp.Message, "", this.Name, "Transmittal"); }
                    catch { /* to be eaten */ }
                }

                // A transmittal type must have been chosen before anything else is checked.
                if (txtTT.Text.ToString() == String.Empty)
                {
                    MsgBox("Transmittal Type has not been assigned.");
                    return -1;
                }
                // When no life cycle status is shown, CollectTransmittalDetails is called and
                // iLCSMandatory is read after it. A positive result with iLCSMandatory equal to 1
                // blocks the save, and a result of 0 or less shows the error text the call
                // returned.
                if (txtLCS.Text.ToString() == String.Empty)
                {
                    if (CollectTransmittalDetails(ref sErrorMsg) > 0)
                    {
                        if (iLCSMandatory == 1)
                        {
                            MsgBox("Life cycle status mandatory for the selected transmittal type.");
                            return -1;
                        }
                    }
                    else
                    {
                        MsgBox(sErrorMsg);
                        return -1;
                    }
                }
                // Counts the rows bound to the document grid. The cast throws when the data source
                // is not a DataView; the empty catch then leaves iDocumentsCount at 0 and
                // datatable null, which also turns off the same-revision check below.
                try
                {
                    if (gcTransDocs.DataSource != null)
                    {
                        DataView dv = (DataView)gcTransDocs.DataSource;
                        if (dv != null)
                        {
                            datatable = dv.ToTable();
                            if (datatable != null)
                                iDocumentsCount = datatable.Rows.Count;
                        }
                    }
                }
                catch { }
                // The whole block sits in an empty catch. An exception anywhere skips the rest of
                // the attachment and same-revision checks and the save continues, while an
                // explicit return -1 inside still ends the method.
                try
                {
                    // -2 marks that no project is set; it is replaced only when the project box
                    // has text and a non-blank Tag.
                    int iProjectID = -2;
                    int iAddVersionNoInTransmittal = 0;
                    if (txtON.Text.Trim().Length > 0 && txtON.Tag != null && txtON.Tag.ToString().Trim().Length > 0)
                    {
                        iProjectID = oTools.ConvertToInt(txtON.Tag.ToString());
                    }

                    DataSet dsResult = null;
                    string[] strSQL = new string[2];
                    // Two queries go into one GetData call and come back as two tables. The first
                    // reads RELEASE_MAIL_MODE from the project's type settings when a project is
                    // set, otherwise from the master type table.
                    if (iProjectID > 0)
                        strSQL[0] = "*,SELECT ISNULL(RELEASE_MAIL_MODE,0) AS RELEASE_MAIL_MODE FROM ORDER_TRANSMITTAL_TYPES where order_id=" + iProjectID + " and trans_type_code=N'" + oTools.CompileSQL(txtTT.Text) + "'";
                    else
                        strSQL[0] = "*,SELECT ISNULL(RELEASE_MAIL_MODE,0) AS RELEASE_MAIL_MODE FROM TRANSMITTAL_TYPE_MSTR where trans_code=N'" + oTools.CompileSQL(txtTT.Text) + "'";

                    // The second takes ALLOW_MULT_TRANS_FOR_SAME_DOC_REV from the project's type
                    // row when one joins and falls back through ISNULL to the master value. The
                    // order id in the join is iProjectID as it stands, including -2.
                    strSQL[1] = @"*,SELECT  ISNULL(OTT.ALLOW_MULT_TRANS_FOR_SAME_DOC_REV,TTM.ALLOW_MULT_TRANS_FOR_SAME_DOC_REV) ALLOW_MULT_TRANS_FOR_SAME_DOC_REV 
                                FROM TRANSMITTAL_TYPE_MSTR TTM
                                LEFT JOIN ORDER_TRANSMITTAL_TYPES OTT ON OTT.TRANS_TYPE_CODE=TTM.TRANS_CODE AND ORDER_ID=" + iProjectID + @"
                                WHERE TTM.TRANS_CODE=N'" + oTools.CompileSQL(txtTT.Text) + "' ";

                    if (oTools.GetData(oTools.Native, strSQL, out dsResult, out sMessage) > 0)
                    {
                        // Only a mode of exactly "0" triggers the attachment size check; any other
                        // value, or an empty first table, skips it.
                        if (dsResult != null && dsResult.Tables.Count > 0 && dsResult.Tables[0].Rows.Count > 0)
                        {
                            if (dsResult.Tables[0].Rows[0]["RELEASE_MAIL_MODE"].ToString().Equals("0")) // 0-> Release files before mail is sent
                            {
                                //Validate the attachment size of the each file
                                int iValidationResult = -1;
                                string sResultMessage = string.Empty;
                                // ValidateAttachmentSize fills sResultMessage; a result of 1 with
                                // a non-empty message means there is something to show the user.
                                iValidationResult = ValidateAttachmentSize(ref sResultMessage);
                                if (iValidationResult == 1 && sResultMessage.Length > 0)
                                {
                                    // If the text equals message M_17219, M_8070 is appended and
                                    // the user must answer Yes to go on, while No ends the save.
                                    // Any other text is shown for information only and the save
                                    // continues.
                                    if (sResultMessage.Equals(WMsg.MsgManager.GetMessage((int)Nucleus_GateWay.Shared.MsgType.M_17219)))
                                    {
                                        sResultMessage += WMsg.MsgManager.GetMessage((int)Nucleus_GateWay.Shared.MsgType.M_8070);
                                        if
                                       (MessageBox.Show(sResultMessage, oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == System.Windows.Forms.DialogResult.No)
                                        {
                                            return -1;
                                        }
                                    }

                                    else
                                    {
                                        MessageBox.Show(sResultMessage, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    }

                                }
                            }
                        }
                    }
                    // The second table is read even when GetData did not return a positive value,
                    // as long as that table came back with a row.
                    if (dsResult != null && dsResult.Tables.Count > 1 && dsResult.Tables[1].Rows.Count > 0)
                    {
                        // A setting of 1 requires CheckAndValidateTransOnSameVersion to accept the
                        // grid rows, and any result other than 1 ends the save. The check is
                        // skipped when no grid rows were read above.
                        iAddVersionNoInTransmittal = oTools.ConvertToInt(dsResult.Tables[1].Rows[0]["ALLOW_MULT_TRANS_FOR_SAME_DOC_REV"].ToString());
                        if (iAddVersionNoInTransmittal == 1 && datatable != null && datatable.Rows.Count > 0)
                        {
                            if (!(CheckAndValidateTransOnSameVersion(datatable) == 1))
                                return -1;
                        }
                    }
                }
                catch
                {
                }
                // sSql is a member array, reset here and used near the end for the number lookup
                // in TRANSMITTAL_MST.
                sSql = new string[1];

                // With no number in the box, generateTransNo produces one. On success the number
                // is shown and the box made read-only.
                if (txtTN.Text == String.Empty)
                {
                    //BEGIN: AUTO NUMBER GENERATION
                    generateTransNo(ref sTransRefNo);
                    if (sTransRefNo.Length > 0)
                    {
                        sTemp = sTransRefNo.ToString().Trim();
                        txtTN.Text = sTemp;
                        txtTN.ReadOnly = true;
                    }

                    // sTemp is filled only from the generated number on this path, so an empty
                    // generation result ends the save with message M_1900032.
                    if (!(sTemp.Trim().Length > 0))
                    {
                        MsgBox(oTools.GetMessage("Transmittal Number not specified", (int)Nucleus_GateWay.Shared.MsgType.M_1900032, true));
                        return -1;
                    }
                    //END: AUTO NUMBER GENERATION
                }

                // Whenever the box holds a number, generated or typed, sTemp takes it and
                // bSaveTransNo is set.
                if (txtTN.Text == String.Empty)
                {
                    //DO NOTHING
                }
                else
                {
                    sTemp = txtTN.Text;
                    bSaveTransNo = true;
                }

                /* One Or More Transmittal Documents Are Lcs Overridden */
                DataSet dsOverride = new DataSet();
                string[] strSQLOver = new string[1];
                string[] sOverResult = new string[1];
                string sErr = string.Empty;
                int iIsOverriden = 0;
                int iAns = -1;
                // The details dialog is built up front but shown only when the user's stored
                // setting asks for it.
                Utilities.frmMessageDetails frm = new Utilities.frmMessageDetails(MessageBoxIcon.Information, ref oTools);
                // Runs only when iLcsOverridenCnt is positive. The user's TRN_DOC_LCS_OVERRIDEN
                // value decides the flow: -1 ends the save with message M_471, any other non-zero
                // value continues without asking, and 0 or a missing row shows the dialog listing
                // oDsLcsOveridden.
                if (iLcsOverridenCnt > 0)
                {
                    strSQLOver[0] = "*,SELECT TRN_DOC_LCS_OVERRIDEN FROM MESSAGE_SETTING WHERE LOGIN_NAME =  N'" + oTools.CompileSQL(oTools.LoginName) + "'";
                    // A failed lookup of the message setting raises its error text, which the
                    // outer catch shows and logs.
                    if (oTools.GetData(oTools.Native, strSQLOver, out dsOverride, out sErrorMsg) != 1)
                        throw (new Exception(sErrorMsg));
                    else
                    {
                        if (dsOverride != null && dsOverride.Tables.Count > 0 && dsOverride.Tables[0].Rows.Count > 0)
                        {
                            if (Convert.ToInt32(dsOverride.Tables[0].Rows[0]["TRN_DOC_LCS_OVERRIDEN"].ToString()) != 0)
                            {
                                if (Convert.ToInt32(dsOverride.Tables[0].Rows[0]["TRN_DOC_LCS_OVERRIDEN"].ToString()) == -1)
                                {
                                    MessageBox.Show(WMsg.MsgManager.GetMessage((int)Nucleus_GateWay.Shared.MsgType.M_471));
                                    return -1;
                                }
                            }
                            else
                            {
                                // iIsOverriden records that the dialog was shown, so its answer is
                                // evaluated below.
                                iIsOverriden = 1;
                                //show the dlg box
                                frm.sShowMessage = "There are some documents, which the Revision Number has been overridden.\nRevision numbers will not be incremented for such documents.\n\nAre you sure want to continue?";
                                frm.UIFrom = "TransDocLcs";
                                frm.oDsDetails = oDsLcsOveridden;
                                frm.ShowDialog();
                            }
                        }
                        else
                        {
                            iIsOverriden = 1;
                            //show the dlg box
                            frm.sShowMessage = "There are some documents, which the Revision Number has been overridden.\nRevision numbers will not be incremented for such documents.\n\nAre you sure want to continue?";
                            frm.UIFrom = "TransDocLcs";
                            frm.oDsDetails = oDsLcsOveridden;
                            frm.ShowDialog();
                        }
                        if (iIsOverriden == 1)
                        {
                            // The dialog reports its result as text. CANCEL or NO gives -1, OK
                            // gives 1, and any other text leaves iAns at -1, which also stops the
                            // save.
                            if (frm.DialogResult.ToUpper() == "CANCEL" || frm.DialogResult.ToUpper() == "NO")
                                iAns = -1;
                            else if (frm.DialogResult.ToUpper() == "OK")
                                iAns = 1;
                            // When frm.iDontShow is positive, the answer is stored for the login.
                            // An OK stores 1, so later saves skip the dialog; a cancel stores -1,
                            // so later saves stop at once with message M_471.
                            if (frm.iDontShow > 0)
                            {
                                sErr = string.Empty;
                                //execute sql stmt
                                strSQLOver[0] = "IF NOT EXISTS(SELECT LOGIN_NAME FROM MESSAGE_SETTING WHERE LOGIN_NAME =  N'" + oTools.CompileSQL(oTools.LoginName) + "')" +
                                                " INSERT INTO MESSAGE_SETTING(LOGIN_NAME,TRN_DOC_LCS_OVERRIDEN) VALUES( N'" + oTools.CompileSQL(oTools.LoginName) + "'," + iAns.ToString() + ")" +
                                                " ELSE UPDATE MESSAGE_SETTING SET TRN_DOC_LCS_OVERRIDEN = " + iAns.ToString() + " WHERE LOGIN_NAME =  N'" + oTools.CompileSQL(oTools.LoginName) + "'";
                                // A failed write of the setting raises its error text to the outer
                                // catch.
                                if (oTools.ExecuteSQL(oTools.Native, strSQLOver, out sOverResult, out sErr) != 1)
                                    throw (new Exception(sErr));
                            }
                            if (iAns < 0)
                                return -1;
                        }
                    }
                }

                // In create mode (empty txtTN.Tag) a numbering template is required. Without one
                // the number is cleared, including one just generated, and the save stops.
                if (txtTN.Tag.ToString().Length == 0)
                {
                    if (sNumberingTemplateText.Length <= 0 || iNumberingTemplateId == 0)
                    {
                        MsgBox("Transmittal Numbering template has not been assigned.");
                        txtTN.Text = String.Empty;
                        return -1;
                    }
                }

                //- Mandatory field Distribution To
                if (((Control)txtToUers).Text.Equals(String.Empty))
                {
                    MsgBox("Mandatory Fields not entered");
                    return -1;
                }
                //;BEGIN: Validate To, CC, and DL
                if (oMTools.ValidateLoginAndMailId(out dsMParam, ((Control)txtToUers).Text, ((Control)txtCCUsers).Text,
                    ((Control)txtDisUser).Text, true, true, out sMessage) == -1)
                {
                    iRetVal = -1;
                    throw (new Exception(oTools.GetMessage(sMessage, (int)Nucleus_GateWay.Shared.MsgType.M_1900025, true)));
                }
                // All of the save from here on needs at least one recipient row. With none, the
                // else branch at the end shows message M_1980 and returns 1 without saving.
                if (dsMParam != null && dsMParam.Tables.Count > 0 && dsMParam.Tables[0].Rows.Count > 0)
                {
                    // When copy counts were set for To and CC users, each recipient takes
                    // NO_OF_COPIES from the row with the same LOGIN_NAME, and a recipient with no
                    // match or an empty count gets 0. Example: dsMParam holds u1 and u2 and the
                    // copies table has u1 with 3, so u1 gets 3 and u2 gets 0.
                    if (oDsDistributionTO_CC != null && oDsDistributionTO_CC.Tables.Count > 0 && oDsDistributionTO_CC.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dr in dsMParam.Tables[0].Rows)
                        {
                            DataRow[] drCopies = oDsDistributionTO_CC.Tables[0].Select("LOGIN_NAME='" + oTools.CompileSQL(dr["LOGIN_NAME"].ToString()) + "'");
                            if (drCopies.Length > 0 && drCopies[0]["NO_OF_COPIES"].ToString() != String.Empty)
                                dr["NO_OF_COPIES"] = Convert.ToInt32(drCopies[0]["NO_OF_COPIES"].ToString());
                            else
                                dr["NO_OF_COPIES"] = 0;
                            if (dr["NO_OF_COPIES"].ToString().Equals(String.Empty))
                                dr["NO_OF_COPIES"] = 0;
                        }
                    }
                    // Without the circulation dialog the recipients keep their stored copies.
                    else
                        FillCirculationNumber(ref dsMParam);
                    // WriteXml uses the table name as each row's element name, so renaming the
                    // table to TS_Table0 gives the XML fixed element names whatever GetData called
                    // the table.
                    if (dsMParam.Tables[0].TableName != "TS_Table0")
                        dsMParam.Tables[0].TableName = "TS_Table0";
                    dsMParam.AcceptChanges();
                    // The recipients are written to a memory stream as XML, loaded back into an
                    // XmlDocument and kept as text in sParam[0]. The stream is rewound to position
                    // 0 first, since WriteXml leaves it at the end.
                    MemoryStream mStream = new MemoryStream();
                    dsMParam.Tables[0].WriteXml(mStream);
                    dsMParam.AcceptChanges();
                    mStream.Position = 0;
                    XmlDocument xdoc = new XmlDocument();
                    xdoc.Load(mStream);
                    if (mStream != null) mStream.Dispose();
                    // Normalize merges adjacent text nodes before the markup is taken as a string.
                    xdoc.Normalize();
                    sParam[0] = xdoc.InnerXml.ToString();

                    string sXMLStr = string.Empty;
                    MemoryStream crStream = new MemoryStream();
                    // The circulation details are serialised the same way when that dataset has at
                    // least one table; the save stores them (CIRCULATION_GROUPS).
                    if (oDsGrp_Circulation_Dtls != null && oDsGrp_Circulation_Dtls.Tables.Count > 0)
                    {
                        // Same write, rewind and load steps as for the recipients. sXMLStr stays
                        // empty when the circulation dataset is null or has no tables, and
                        // CIRCULATION_GROUPS then receives an empty string.
                        oDsGrp_Circulation_Dtls.Tables[0].WriteXml(crStream);
                        oDsGrp_Circulation_Dtls.AcceptChanges();
                        crStream.Position = 0;
                        XmlDocument xCrDoc = new XmlDocument();
                        xCrDoc.Load(crStream);
                        if (crStream != null) crStream.Dispose();
                        xCrDoc.Normalize();
                        sXMLStr = xCrDoc.InnerXml.ToString();
                    }
                    //;END: Validate To, CC, and DL
                    //BEGIN: TABLE GRID_PARAMETER (TRANS_REF_NO)
                    gvTransmittalDocs.PostEditor();
                    // Document rows are copied only when the view or the earlier count shows rows.
                    // Otherwise dtTGridValues stays the empty table from the declarations, and no
                    // document rows are sent to either gateway.
                    if (gvTransmittalDocs.RowCount > 0 || iDocumentsCount > 0)
                    {
                        // After the loop grdSortColumn holds the last sorted column, or null when
                        // the grid is not sorted.
                        for (int i = 0; i < gvTransmittalDocs.SortedColumns.Count; i++)
                        {
                            grdSortColumn = gvTransmittalDocs.SortedColumns[i];
                        }
                        dvTGridValues = (DataView)gcTransDocs.DataSource;
                        // ToTable copies the rows in the view's current order, so the loops below
                        // see the documents as sorted in the grid; AcceptChanges marks the copy as
                        // unchanged.
                        dtTGridValues = dvTGridValues.ToTable();
                        dtTGridValues.AcceptChanges();
                        strCols[0] = "QUEUE_ID";
                        dtUniqueQueueID = oWf.SelectDistinct(dtTGridValues, strCols);
                        // iNoOfReleases counts distinct QUEUE_ID values among the documents; rows
                        // with queue ids 5, 5 and 8 give 2.
                        iNoOfReleases = dtUniqueQueueID.Rows.Count;
                    }

                    //END: TABLE GRID_PARAMETER (TRANS_REF_NO)
                    try
                    {
                        // In create mode the number must not already exist in TRANSMITTAL_MST; a
                        // failed lookup raises its error text.
                        if (txtTN.Tag.ToString() == String.Empty)
                        {
                            string[] strSelect = new string[1];
                            strSelect[0] = "*,SELECT TRANS_REF_NO FROM TRANSMITTAL_MST WHERE TRANS_REF_NO =  N'" + oTools.CompileSQL(txtTN.Text) + "'";
                            if (oTools.GetData(oTools.Native, strSelect, out dsAlreadyExists, out sMessage) < 0)
                                throw (new Exception(sMessage));

                            if (dsAlreadyExists != null && dsAlreadyExists.Tables.Count > 0 && dsAlreadyExists.Tables[0].Rows.Count > 0)
                            {
                                // The clashing number goes to UpdateDeletedStatusOfGeneratedNumber
                                // with status 0 for the current template. That call's result is
                                // replaced by -1, the box is cleared, and message M_7208 becomes
                                // the exception text.
                                iRetVal = NoGen.UpdateDeletedStatusOfGeneratedNumber(iNumberingTemplateId, txtTN.Text, 0, out sErrorMsg);
                                iRetVal = -1;
                                sGetMsg = WMsg.MsgManager.GetMessage((int)Nucleus_GateWay.Shared.MsgType.M_7208);
                                txtTN.Text = String.Empty;
                                throw (new Exception(sGetMsg));
                            }
                        }
                        //BEGIN: WORKFLOW
                        sCreatedDate = dtpCreatedOn.Value.ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                        sTempDistr = txtDistri.Text.ToString();

                        // A non-blank number is needed. A number of spaces only reaches the else
                        // branch, which shows message M_899 and leaves iRetVal at -1.
                        if (txtTN.Text.ToString().Trim().Length > 0)
                        {
                            string sTransRefNoValue = txtTN.Text.ToString();
                            // sProjectId stays "-1" when no project is chosen, and PROJECT_ID then
                            // receives that text.
                            string sProjectId = "-1";
                            DataSet dsDisOrg = null;
                            DataSet dsResult = null;
                            int iResult = -1;
                            string[] strSqlExists = new string[1];

                            if (txtON.Tag.ToString().Trim() != string.Empty)
                            {
                                sProjectId = txtON.Tag.ToString().Trim();

                                //To check: on create|edit transmittal, distribution to and cc for Transmittal type
                                if (iCreateFrmTransId != 0 && txtTT.Text != "")
                                {
                                    dsDisOrg = new DataSet();
                                    dsResult = new DataSet();
                                    strSqlExists[0] = string.Format(@"*,  IF EXISTS ( SELECT *  FROM ORDER_TRANSMITTAL_TYPES D 
                                                                 WHERE ORDER_ID={1} AND  D.TRANS_TYPE_CODE=N'{2}' AND OVERRIDE_DISTR_OPTION=0) 
                                                                 SELECT SUM(CNT) CNT FROM 
                                                                 (
	                                                                SELECT COUNT (*) CNT FROM DISTRIBUTION_OPTION_TRANSMITTAL DT 
	                                                                INNER JOIN TRANSMITTAL_MST TM ON TM.TRANS_ID=DT.TRANS_ID AND TM.TRANS_ID={0} 
	                                                                WHERE NOT EXISTS
	                                                                (SELECT 1 FROM  DISTRIBUTION_OPTION_ORDER D 
	                                                                WHERE D.ORDER_ID=TM.PROJECT_ID AND D.TRANS_TYPE_CODE= TM.TRANS_TYPE_CODE AND DT.DOC_TYPE=D.DOC_TYPE	)
	                                                                UNION ALL
	                                                                SELECT COUNT(*) CNT FROM DISTRIBUTION_OPTION_ORDER D 
	                                                                WHERE ORDER_ID={1} AND  D.TRANS_TYPE_CODE=N'{2}' AND NOT EXISTS
	                                                                (SELECT 1 FROM DISTRIBUTION_OPTION_TRANSMITTAL DT 
	                                                                INNER JOIN TRANSMITTAL_MST TM ON TM.TRANS_ID=DT.TRANS_ID AND TM.TRANS_ID={0} AND DT.DOC_TYPE=D.DOC_TYPE) 
                                                                 ) DO
                                                                 ELSE 
                                                                 SELECT 0 AS CNT  ", iCreateFrmTransId, oTools.ConvertToInt(sProjectId), oTools.CompileSQL(txtTT.Text));
                                    if (oTools.GetData(oTools.Native, strSqlExists, out dsResult, out sErrorMsg) > 0)
                                    {
                                        if (dsResult != null && dsResult.Tables.Count > 0 && dsResult.Tables[0].Rows.Count > 0)
                                        {
                                            iResult = oTools.ConvertToInt(dsResult.Tables[0].Rows[0]["CNT"].ToString());
                                            // Any difference shows message M_9505 and reloads the
                                            // project's options into txtDistri through
                                            // bindDistributionOption, or clears the box when the
                                            // project has none. The save then stops with -1.
                                            if (iResult > 0)
                                            {
                                                MessageBox.Show(WMsg.MsgManager.GetMessage((int)Nucleus_GateWay.Shared.MsgType.M_9505), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);

                                                strSqlExists[0] = null;
                                                strSqlExists[0] = string.Format(@"*,SELECT ORDER_ID,TRANS_TYPE_CODE,DOC_TYPE,NEED_REF_DOC FROM DISTRIBUTION_OPTION_ORDER D 
	                                                                        WHERE ORDER_ID={0} AND  D.TRANS_TYPE_CODE=N'{1}'", oTools.ConvertToInt(sProjectId), oTools.CompileSQL(txtTT.Text));
                                                if (oTools.GetData(oTools.Native, strSqlExists, out dsDisOrg, out sErrorMsg) > 0)
                                                {
                                                    if (dsDisOrg != null && dsDisOrg.Tables.Count > 0 && dsDisOrg.Tables[0].Rows.Count > 0)
                                                        txtDistri.Text = bindDistributionOption(dsDisOrg);
                                                    else
                                                        txtDistri.Text = string.Empty;
                                                }
                                                return -1;
                                            }
                                        }
                                    }
                                }
                            }

                            // sParam and dsTrans get fresh instances here. A null Tag on txtLCS
                            // becomes an empty string so LCS_CODE can be read with ToString below.
                            sParam = new string[1];
                            dsTrans = new DataSet();
                            if (txtLCS.Tag == null) txtLCS.Tag = String.Empty;
                            int iStatusCode = 0;
                            // TryParse leaves iStatusCode at 0 for an empty or non-numeric Tag.
                            if (txtStatus.Tag != null && txtStatus.Tag.ToString().Length > 0)
                                Int32.TryParse(txtStatus.Tag.ToString(), out iStatusCode);

                            DataRow dr;
                            int rowTCIndex;

                            //BEGIN: CREATE MODE
                            if (!(txtTN.Tag.ToString().Length > 0))
                            {
                                Nucleus_GateWay.cTransmittal Transmittal = new Nucleus_GateWay.cTransmittal(ref oTools);
                                Shared.NucleusEnumerators.ReturnCode_Nucleus iTranRetVal = 0;
                                DataSet dsTran = new DataSet();
                                string sTranError = String.Empty;
                                // GetSchema returns an empty dataset with the input tables the Add
                                // operation expects. If it fails, the save stops with -1 and no
                                // message.
                                iTranRetVal = Transmittal.GetSchema(Shared.NucleusEnumerators.Transmittal.Operations.Add, out dsTran, out sTranError);
                                if (iTranRetVal != Shared.NucleusEnumerators.ReturnCode_Nucleus.Sucess)
                                    return -1;

                                //main
                                DataRow drTran = dsTran.Tables["INPUT_MAIN"].NewRow();
                                // Every input row built for this call carries PROCESS_ID "1", the
                                // same as this main row.
                                drTran["PROCESS_ID"] = "1";
                                drTran["TRANS_REF_NO"] = sTransRefNoValue;
                                drTran["TRANS_CATEGORY"] = cboTC.SelectedValue.ToString();
                                // The type code sent here is the Tag of txtTT, while the lookups
                                // above used its Text.
                                drTran["TRANS_TYPE_CODE"] = txtTT.Tag.ToString();
                                drTran["PROJECT_ID"] = sProjectId;
                                drTran["TRANS_DESC"] = txtDescription.Text.ToString().Trim();
                                drTran["CREATED_ON"] = sCreatedDate;
                                drTran["LCS_CODE"] = txtLCS.Tag.ToString().Trim();
                                drTran["REMARKS"] = txtTransRemarks.Text.ToString().Trim();
                                // DISTRIBUTION_LIST_ID is filled only when the list box's Tag
                                // converts to a positive number; otherwise the column is left
                                // unset.
                                if (txtDistributionList.Tag != null && oTools.ConvertToInt(txtDistributionList.Tag.ToString()) > 0)
                                {
                                    drTran["DISTRIBUTION_LIST_ID"] = txtDistributionList.Tag.ToString().Trim();
                                }
                                drTran["CIRCULATION_GROUPS"] = sXMLStr;
                                dsTran.Tables["INPUT_MAIN"].Rows.Add(drTran);

                                //details
                                if (dsMParam != null && dsMParam.Tables.Count > 0 && dsMParam.Tables[0].Rows.Count > 0)
                                {
                                    for (rowTCIndex = 0; rowTCIndex < dsMParam.Tables[0].Rows.Count; rowTCIndex++)
                                    {
                                        dr = dsTran.Tables["INPUT_TRANS_MAIL_DETAILS_ADD"].NewRow();
                                        dr["PROCESS_ID"] = "1";
                                        dr["LOGIN_NAME"] = dsMParam.Tables[0].Rows[rowTCIndex]["LOGIN_NAME"];
                                        dr["USER_CATEGORY"] = dsMParam.Tables[0].Rows[rowTCIndex]["CC"];
                                        dr["NO_OF_COPIES"] = dsMParam.Tables[0].Rows[rowTCIndex]["NO_OF_COPIES"];
                                        dr["GROUP_TYPE"] = 0;
                                        dr["GROUP_ID"] = 0;
                                        dsTran.Tables["INPUT_TRANS_MAIL_DETAILS_ADD"].Rows.Add(dr);
                                    }
                                }
                                // Once set, bLcsRevSeriesExists stays true for the rest of this
                                // method, so iLCSRevId takes precedence below whenever it is
                                // positive.
                                if (iLCSRevId > 0)
                                {
                                    bLcsRevSeriesExists = true;
                                }
                                // Builds one document row per grid row. The series, index and
                                // status follow the rules below, and every row ends with
                                // USER_REV_NO_STATUS 1 (overridden, with series 0) or 2.
                                if (dtTGridValues.Rows.Count > 0)
                                {
                                    for (int iGridRowCount = 0; iGridRowCount < dtTGridValues.Rows.Count; iGridRowCount++)
                                    {
                                        dr = dsTran.Tables["INPUT_TRANS_DOC_DETAILS_ADD"].NewRow();
                                        dr["PROCESS_ID"] = "1";
                                        dr["IDOC_ID"] = dtTGridValues.Rows[iGridRowCount]["IDOC_ID"];
                                        dr["COPIES"] = dtTGridValues.Rows[iGridRowCount]["COPIES"];
                                        dr["REMARKS"] = dtTGridValues.Rows[iGridRowCount]["REMARKS"];
                                        dr["PRINT_SIZE"] = dtTGridValues.Rows[iGridRowCount]["PRINT_SIZE"];

                                        // With iLcsUseExs equal to 1, each document keeps its own
                                        // series from the grid. Otherwise the life cycle status's
                                        // series iLCSRevId replaces it when positive.
                                        if (iLcsUseExs == 1)
                                        {
                                            dr["USER_REV_SERIES_ID"] = dtTGridValues.Rows[iGridRowCount]["USER_REV_SERIES_ID"];
                                        }
                                        else
                                        {
                                            dr["USER_REV_SERIES_ID"] = ((iLCSRevId > 0 && bLcsRevSeriesExists) ? iLCSRevId : dtTGridValues.Rows[iGridRowCount]["USER_REV_SERIES_ID"]);
                                        }
                                        // An empty series falls back to the grid's REV_SERIES_ID
                                        // column when that column exists.
                                        if (dr["USER_REV_SERIES_ID"].ToString().Length <= 0)
                                        {
                                            if (dtTGridValues.Columns.Contains("REV_SERIES_ID"))
                                                dr["USER_REV_SERIES_ID"] = dtTGridValues.Rows[iGridRowCount]["REV_SERIES_ID"];
                                        }

                                        int iCurrRevSeries = -1;
                                        // TryParse writes 0 for an empty or DBNull series, so
                                        // iCurrRevSeries is 0, not -1, for a row without a series.
                                        Int32.TryParse(dr["USER_REV_SERIES_ID"].ToString(), out iCurrRevSeries);

                                        /*prompt break revision */
                                        int iOverrideStatus = -1;
                                        // Likewise an empty USER_REV_NO_STATUS parses to 0, which
                                        // sends the row into the last branch below.
                                        Int32.TryParse(dtTGridValues.Rows[iGridRowCount]["USER_REV_NO_STATUS"].ToString(), out iOverrideStatus);
                                        dr["USER_REV_NO_STATUS"] = dtTGridValues.Rows[iGridRowCount]["USER_REV_NO_STATUS"];

                                        // Convert.ToInt32 throws on a non-numeric series text, and
                                        // that exception ends the save through the inner catch.
                                        if ((iLCSRevId > 0) || (dtTGridValues.Rows[iGridRowCount]["USER_REV_SERIES_ID"] != (object)DBNull.Value && dtTGridValues.Rows[iGridRowCount]["USER_REV_SERIES_ID"].ToString().Length > 0))
                                        {
                                            oRevisionseriesID = ((iLCSRevId > 0) ? iLCSRevId : Convert.ToInt32(dtTGridValues.Rows[iGridRowCount]["USER_REV_SERIES_ID"].ToString()));
                                        }
                                        if (iOverrideStatus == 1) //overriden as new value to the serial
                                        {
                                            // Status 1 keeps the typed revision value as entered
                                            // and records the login as OVERRIDEN_BY. Its index of
                                            // -1 later forces the series to 0.
                                            dr["USER_REV_NO_VALUE"] = dtTGridValues.Rows[iGridRowCount]["USER_REV_NO_VALUE"];
                                            dr["OVERRIDEN_BY"] = oTools.LoginName;
                                            dr["USER_REV_NO_INDEX"] = -1;
                                        }
                                        else if (iOverrideStatus == 2)
                                        {
                                            // Status 2 looks the typed value up in the series with
                                            // GetUserRevisionIndex. When the parsed series is 0 or
                                            // less the grid's series is copied back first, though
                                            // the lookup still uses iCurrRevSeries.
                                            if (iCurrRevSeries <= 0)
                                            {
                                                dr["USER_REV_SERIES_ID"] = dtTGridValues.Rows[iGridRowCount]["USER_REV_SERIES_ID"];
                                            }
                                            dr["USER_REV_NO_INDEX"] = GetUserRevisionIndex(iCurrRevSeries, dtTGridValues.Rows[iGridRowCount]["USER_REV_NO_VALUE"].ToString());
                                            dr["USER_REV_NO_VALUE"] =
                                                dtTGridValues.Rows[iGridRowCount]["USER_REV_NO_VALUE"];
                                        }
                                        else
                                        {
                                            // With no life cycle status shown, or with neither a
                                            // positive iLCSRevId nor iLcsUseExs set, the series is
                                            // cleared to DBNull and no index is set.
                                            if ((txtLCS.Text.ToString().Trim().Length == 0) || (iLCSRevId <= 0 && iLcsUseExs == 0))
                                            {
                                                dr["USER_REV_SERIES_ID"] = System.DBNull.Value;
                                            }
                                            else if (iOverrideStatus == 0 && txtLCS.Text.ToString().Trim().Length > 0 &&
                                                    oRevisionseriesID > 0 && GetUserRevisionIndex(iCurrRevSeries,
                                                    dtTGridValues.Rows[iGridRowCount]["USER_REV_NO_VALUE"].ToString()) >= 0)
                                            {
                                                // Reached for status 0 with a life cycle status
                                                // shown, a positive series from this or an earlier
                                                // row, and an index of 0 or more. The index and
                                                // value are then sent; a row failing any of these
                                                // keeps no index.
                                                if (iCurrRevSeries <= 0)
                                                {
                                                    dr["USER_REV_SERIES_ID"] = dtTGridValues.Rows[iGridRowCount]["USER_REV_SERIES_ID"];
                                                }
                                                dr["USER_REV_NO_INDEX"] = GetUserRevisionIndex(iCurrRevSeries, dtTGridValues.Rows[iGridRowCount]["USER_REV_NO_VALUE"].ToString());
                                                dr["USER_REV_NO_VALUE"] =
                                                    dtTGridValues.Rows[iGridRowCount]["USER_REV_NO_VALUE"];
                                            }
                                        }
                                        // The grid's APP_STAT_CODE_CLIENT column is sent as
                                        // INT_APPR_STATUS_CODE.
                                        dr["ROUTE_ON_RELEASE"] = dtTGridValues.Rows[iGridRowCount]["ROUTE_ON_RELEASE"];
                                        dr["INT_APPR_STATUS_CODE"] = dtTGridValues.Rows[iGridRowCount]["APP_STAT_CODE_CLIENT"];
                                        // Expected receipt dates go only with category "1" and
                                        // expected receive-back dates only with category "2". Each
                                        // is reformatted to yyyy/MM/dd HH:mm after
                                        // Convert.ToDateTime reads the grid text in the current
                                        // culture.
                                        if (dtTGridValues.Columns.Contains("EXPECTED_RCPT_DATE") && dtTGridValues.Rows[iGridRowCount]["EXPECTED_RCPT_DATE"].ToString() != "" && cboTC.SelectedValue.ToString() == "1")
                                            dr["EXPECTED_RCPT_DATE"] = Convert.ToDateTime(dtTGridValues.Rows[iGridRowCount]["EXPECTED_RCPT_DATE"].ToString()).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                        if (dtTGridValues.Columns.Contains("EXPECTED_RECEIVE_BACK_DATE") && dtTGridValues.Rows[iGridRowCount]["EXPECTED_RECEIVE_BACK_DATE"].ToString() != "" && cboTC.SelectedValue.ToString() == "2")
                                            dr["EXPECTED_RECEIVE_BACK_DATE"] = Convert.ToDateTime(dtTGridValues.Rows[iGridRowCount]["EXPECTED_RECEIVE_BACK_DATE"].ToString()).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                        int iRevIndexTemp = -1;
                                        // An unset index parses to 0, not -1. So only an explicit
                                        // -1, from status 1 or from GetUserRevisionIndex, turns
                                        // the row into an override with series 0 and status 1.
                                        Int32.TryParse(dr["USER_REV_NO_INDEX"].ToString(), out iRevIndexTemp);
                                        if (iRevIndexTemp == -1)
                                        {
                                            dr["USER_REV_SERIES_ID"] = 0;
                                            dr["USER_REV_NO_STATUS"] = 1;
                                        }
                                        int iRevStatus = -1;
                                        // Any status other than 1 is sent as 2, so status 0 and
                                        // unparseable values both become 2.
                                        Int32.TryParse(dr["USER_REV_NO_STATUS"].ToString(), out iRevStatus);

                                        if (iRevStatus != 1) //not overriden
                                        {
                                            dr["USER_REV_NO_STATUS"] = 2; //normal flow
                                        }
                                        dsTran.Tables["INPUT_TRANS_DOC_DETAILS_ADD"].Rows.Add(dr);
                                    }
                                }

                                // oDsDitnOrginal marks each distribution option row with UPDATE
                                // "A" to add or "D" to remove, and other values are ignored.
                                // Additions are skipped when the status box reads RELEASED, and a
                                // row of either kind is added only if the schema has its table.
                                if (oDsDitnOrginal != null && oDsDitnOrginal.Tables.Count > 0 && oDsDitnOrginal.Tables[0].Rows.Count > 0)
                                {
                                    for (int iRowCount = 0; iRowCount < oDsDitnOrginal.Tables[0].Rows.Count; iRowCount++)
                                    {
                                        if (oDsDitnOrginal.Tables[0].Rows[iRowCount]["UPDATE"].ToString() == "A")
                                        {
                                            if (txtStatus.Text != "RELEASED")
                                            {
                                                if (dsTran.Tables.Contains("INPUT_TRANS_DISTRIBUTION_OPTION_ADD"))
                                                {
                                                    dr = dsTran.Tables["INPUT_TRANS_DISTRIBUTION_OPTION_ADD"].NewRow();
                                                    dr["PROCESS_ID"] = "1";
                                                    dr["DOC_TYPE"] = oDsDitnOrginal.Tables[0].Rows[iRowCount]["DOC_TYPE"];
                                                    dr["NEED_REF_DOC"] = oDsDitnOrginal.Tables[0].Rows[iRowCount]["NEED_REF_DOC"];
                                                    dsTran.Tables["INPUT_TRANS_DISTRIBUTION_OPTION_ADD"].Rows.Add(dr);
                                                }
                                            }
                                        }
                                        else if (oDsDitnOrginal.Tables[0].Rows[iRowCount]["UPDATE"].ToString() == "D")
                                        {
                                            if (dsTran.Tables.Contains("INPUT_TRANS_DISTRIBUTION_OPTION_REMOVE"))
                                            {
                                                dr = dsTran.Tables["INPUT_TRANS_DISTRIBUTION_OPTION_REMOVE"].NewRow();
                                                dr["PROCESS_ID"] = "1";
                                                dr["DOC_TYPE"] = oDsDitnOrginal.Tables[0].Rows[iRowCount]["DOC_TYPE"];
                                                dsTran.Tables["INPUT_TRANS_DISTRIBUTION_OPTION_REMOVE"].Rows.Add(dr);
                                            }
                                        }
                                    }
                                }

                                // If a mandatory property (IS_MANDATORY 1) has an empty
                                // CHAR_VALUE, or there are no property rows at all,
                                // ShowTransCustomProperties is opened. When nothing is missing the
                                // dialog is skipped and bMandatoryCustPropertyEntered keeps its
                                // current value.
                                if (oDsCustomCharValues != null && oDsCustomCharValues.Tables.Count > 0 && oDsCustomCharValues.Tables[0].Rows.Count > 0)
                                {
                                    bool boolCheckMandatory = true;
                                    for (int iCount = 0; iCount < oDsCustomCharValues.Tables[0].Rows.Count; iCount++)
                                    {
                                        if (Convert.ToInt16(oDsCustomCharValues.Tables[0].Rows[iCount]["IS_MANDATORY"]) == 1)
                                        {
                                            if (oDsCustomCharValues.Tables[0].Rows[iCount]["CHAR_VALUE"].ToString() == "")
                                            {
                                                boolCheckMandatory = false;
                                            }
                                        }
                                    }
                                    if (!(boolCheckMandatory))
                                        ShowTransCustomProperties();
                                }
                                else
                                {
                                    ShowTransCustomProperties();
                                }
                                if (!bMandatoryCustPropertyEntered)
                                {
                                    return -1;
                                }
                                // Loads the allowed list values for the type in two tables. Table
                                // 0 holds all values linked to the type under object type 23;
                                // table 1 holds only those enabled for the project through
                                // CUSTOM_PROJECT_LOV.
                                int iTransProjId = oTools.ConvertToInt(txtON.Tag.ToString());
                                DataSet dsLovCheck = new DataSet();
                                string[] strLov = new string[2];
                                strLov[0] = string.Format(@"*,SELECT CLM.LOV_ID,CLM.CHAR_ID,CLM.CLASS_ID, CLM.LOV_VALUE,CLM.LOV_DISPLAY 
                                            FROM CUSTOM_LOV_MSTR CLM
                                            INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK CL ON CL.OBJ_TYPE=23 AND  CL.CLASS_ID=CLM.CLASS_ID
                                            INNER JOIN TRANSMITTAL_TYPE_MSTR TTM ON TTM.TRANS_TYPE_ID=CL.OBJ_TYPE_ID
                                            WHERE CL.OBJ_TYPE_ID= (SELECT TRANS_TYPE_ID FROM TRANSMITTAL_TYPE_MSTR
                                            WHERE TRANS_CODE=N'{0}')", oTools.CompileSQL(txtTT.Text));
                                strLov[1] = string.Format(@"*,SELECT CLM.LOV_ID,CLM.CHAR_ID,CLM.CLASS_ID, CLM.LOV_VALUE,CLM.LOV_DISPLAY 
                                            FROM CUSTOM_LOV_MSTR CLM
                                            INNER JOIN CUSTOM_PROJECT_LOV CPL ON CPL.LOV_ID=CLM.LOV_ID
                                            INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK CL ON CL.OBJ_TYPE=23 AND  CL.CLASS_ID=CLM.CLASS_ID
                                            INNER JOIN TRANSMITTAL_TYPE_MSTR TTM ON TTM.TRANS_TYPE_ID=CL.OBJ_TYPE_ID
                                            WHERE CPL.ORDER_ID ={0} AND CL.OBJ_TYPE_ID= (SELECT TRANS_TYPE_ID FROM TRANSMITTAL_TYPE_MSTR
                                            WHERE TRANS_CODE=N'{1}')", iTransProjId, oTools.CompileSQL(txtTT.Text));

                                // iRetVal takes GetData's result here. On a partial gateway
                                // success nothing below assigns it before the numbering step, so
                                // that value can reach the final check.
                                iRetVal = oTools.GetData(oTools.Native, strLov, out dsLovCheck, out sMessage);
                                // If the two tables did not both come back and there are property
                                // values to check, the save stops. With no property values, a
                                // missing result is accepted.
                                if (dsLovCheck == null || dsLovCheck.Tables.Count < 2)
                                    if (oDsCustomCharValues != null && oDsCustomCharValues.Tables.Count > 0 && oDsCustomCharValues.Tables[0].Rows.Count > 0)
                                    {
                                        MessageBox.Show("Failed to retrieve custom property details", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        return -1;
                                    }
                                string sSelectedLOV = string.Empty;
                                if (oDsCustomCharValues != null && oDsCustomCharValues.Tables.Count > 0 && oDsCustomCharValues.Tables[0].Rows.Count > 0)
                                {
                                    string svalue = string.Empty;
                                    string sCharName = string.Empty;
                                    string sFieldName;
                                    string[] arrsvalue = null;
                                    int intCharId = 0;
                                    int intClassId = 0;
                                    int intLovType = 0;
                                    int intDataType = -1;
                                    bool blnReCheck = false;
                                    DataRow[] rowLovselect = null;
                                    // Each property is checked and turned into input rows. The
                                    // working variables are reset at the start of each pass so no
                                    // value carries over from the previous property.
                                    for (int i = 0; i < oDsCustomCharValues.Tables[0].Rows.Count; i++)
                                    {
                                        sCharName = string.Empty;
                                        svalue = string.Empty;
                                        sFieldName = string.Empty;
                                        intCharId = 0;
                                        intClassId = 0;
                                        intLovType = 0;
                                        intDataType = -1;
                                        blnReCheck = false;
                                        rowLovselect = null;
                                        arrsvalue = null;
                                        svalue = oDsCustomCharValues.Tables[0].Rows[i]["CHAR_VALUE"].ToString();
                                        sCharName = oDsCustomCharValues.Tables[0].Rows[i]["CHAR_NAME"].ToString();
                                        sFieldName = oDsCustomCharValues.Tables[0].Rows[i]["FIELD_NAME"].ToString();
                                        intCharId = oTools.ConvertToInt(oDsCustomCharValues.Tables[0].Rows[i]["CHAR_ID"].ToString());
                                        intClassId = oTools.ConvertToInt(oDsCustomCharValues.Tables[0].Rows[i]["CLASS_ID"].ToString());
                                        intLovType = oTools.ConvertToInt(oDsCustomCharValues.Tables[0].Rows[i]["LOV_TYPE"].ToString());
                                        intDataType = oTools.ConvertToInt(oDsCustomCharValues.Tables[0].Rows[i]["DATA_TYPE"].ToString());
                                        // A non-list property (LOV_TYPE other than 1), or any
                                        // empty value, is sent as one row. DATA_TYPE 3 is
                                        // reformatted as a date in the fixed pattern, other values
                                        // go as typed, and an empty value goes as an empty string.
                                        if (intLovType != 1 || svalue.Trim().Length == 0)
                                        {
                                            //db insert
                                            dr = dsTran.Tables["TRANS_CUSTOM_PROPERTY"].NewRow();
                                            dr["PROCESS_ID"] = 1;
                                            // OBJECT_ID here is the number held in
                                            // txtTT.AccessibleName, and OBJECT_TYPE is 23, the
                                            // same object type the list queries use.
                                            dr["OBJECT_ID"] = Convert.ToInt32(txtTT.AccessibleName);
                                            dr["OBJECT_TYPE"] = 23;
                                            dr["CHAR_FIELD"] = sFieldName;
                                            if (intDataType == 3 && svalue.Trim().Length > 0)
                                                dr["CHAR_VALUE"] = Convert.ToDateTime(oDsCustomCharValues.Tables[0].Rows[i]["CHAR_VALUE"].ToString().Trim()).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                            else if (svalue.Trim().Length > 0)
                                                dr["CHAR_VALUE"] = oDsCustomCharValues.Tables[0].Rows[i]["CHAR_VALUE"].ToString();
                                            else
                                                dr["CHAR_VALUE"] = string.Empty;
                                            dsTran.Tables["TRANS_CUSTOM_PROPERTY"].Rows.Add(dr);
                                        }
                                        else
                                        {
                                            //if multiselectlist, split the lov
                                            arrsvalue = oDsCustomCharValues.Tables[0].Rows[i]["CHAR_VALUE"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                                            // List values are split on commas with empty pieces
                                            // dropped, so "A,,B" gives A and B. Under a project,
                                            // if the project list holds any value for this CHAR_ID
                                            // and CLASS_ID, every piece is checked against the
                                            // project list; otherwise against the type list.
                                            if (arrsvalue.Length > 0 && iTransProjId > 0)
                                            {
                                                //first select from the projectlov
                                                rowLovselect = dsLovCheck.Tables[1].Select(" CHAR_ID=" + intCharId + " AND CLASS_ID=" + intClassId);
                                                if (rowLovselect.Length > 0)
                                                    blnReCheck = true;
                                            }
                                            for (int t = 0; t < arrsvalue.Length; t++)
                                            {//for multiples
                                                svalue = string.Empty;
                                                svalue = arrsvalue[t].ToString();

                                                if (blnReCheck)
                                                {
                                                    rowLovselect = dsLovCheck.Tables[1].Select(" CHAR_ID=" + intCharId + " AND CLASS_ID=" + intClassId + " AND LOV_DISPLAY='" + oTools.CompileSQL(svalue) + "'");
                                                }
                                                else
                                                {
                                                    rowLovselect = dsLovCheck.Tables[0].Select(" CHAR_ID=" + intCharId + " AND CLASS_ID=" + intClassId + " AND LOV_DISPLAY='" + oTools.CompileSQL(svalue) + "'");
                                                }
                                                // A match adds one row per piece with its LOV_ID.
                                                // The first piece without a match adds the
                                                // property's CHAR_NAME to sSelectedLOV and stops
                                                // checking that property; rows for earlier matching
                                                // pieces are already added.
                                                if (rowLovselect.Length > 0)
                                                {
                                                    //db insert
                                                    dr = dsTran.Tables["TRANS_CUSTOM_PROPERTY"].NewRow();
                                                    dr["PROCESS_ID"] = 1;
                                                    dr["OBJECT_ID"] = Convert.ToInt32(txtTT.AccessibleName);
                                                    dr["OBJECT_TYPE"] = 23;
                                                    dr["CHAR_FIELD"] = sFieldName;
                                                    dr["CHAR_VALUE"] = svalue;
                                                    dr["LOV_ID"] = rowLovselect[0]["LOV_ID"];
                                                    dsTran.Tables["TRANS_CUSTOM_PROPERTY"].Rows.Add(dr);
                                                }
                                                else
                                                {
                                                    // Names are joined with ", " so one message can list
                                                    // every property that failed.
                                                    if (sSelectedLOV.Length > 0)
                                                        sSelectedLOV += ", ";
                                                    sSelectedLOV += sCharName;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                }
                                //Check for Invalid LOV
                                if (sSelectedLOV.Length > 0)
                                {
                                    // Any failed property ends the save with one message naming
                                    // all of them, e.g. " Invalid LOV given for Colour, Size."
                                    sSelectedLOV = " Invalid LOV given for " + sSelectedLOV + ".";
                                    MessageBox.Show(sSelectedLOV, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return -1;
                                }

                                // AcceptChanges marks every built row as unchanged before the
                                // dataset goes to the gateway.
                                dsTran.AcceptChanges();
                                //docs, users, distriOption,metaprops
                                iTranRetVal = Transmittal.TransmittalOperations(Shared.NucleusEnumerators.Transmittal.Operations.Add, out dsTran, out sTranError);
                                // A non-success code other than -1 is treated as partial success,
                                // and -1 as failure. With PROCESS_DETAILS rows, partial success
                                // reads the new id and uses message M_7199; failure uses M_7200.
                                if (iTranRetVal != Shared.NucleusEnumerators.ReturnCode_Nucleus.Sucess)
                                {
                                    if (dsTran.Tables.Contains("PROCESS_DETAILS") && dsTran.Tables["PROCESS_DETAILS"].Rows.Count > 0)
                                    {
                                        Nucleus_GateWay.cUtilities help = new Nucleus_GateWay.cUtilities(ref oTools);

                                        if ((int)iTranRetVal != -1)
                                        {
                                            sMessage = WMsg.MsgManager.GetMessage((int)Nucleus_GateWay.Shared.MsgType.M_7199);
                                            if (dsTran.Tables["INPUT_MAIN"].Columns.Contains("TRANS_ID"))
                                            {
                                                // The check looks at INPUT_MAIN, but the id is read
                                                // from the first table's first row; an empty value
                                                // parses to 0.
                                                int transId = -1; Int32.TryParse(dsTran.Tables[0].Rows[0]["TRANS_ID"].ToString(), out transId);
                                                txtTN.Tag = transId;
                                                iTransmittalId = transId;
                                            }
                                        }
                                        else
                                            sMessage = WMsg.MsgManager.GetMessage((int)Nucleus_GateWay.Shared.MsgType.M_7200);

                                        // Message M_799 is appended to the outcome text, and Yes
                                        // opens a window with the detail rows.
                                        if (MessageBox.Show(sMessage + WMsg.MsgManager.GetMessage((int)Nucleus_GateWay.Shared.MsgType.M_799), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                                        {
                                            //Access DsTran tables
                                            DataSet dsProcessResult = new DataSet();
                                            int iIsError = 0;
                                            // Only rows whose PROCESS_STATUS is not 1 are listed,
                                            // and a null status counts as 0, so those rows are
                                            // listed too. Merge copies the selected rows with
                                            // their schema into a fresh dataset.
                                            dsProcessResult.Merge(dsTran.Tables["PROCESS_DETAILS"].Select("ISNULL(PROCESS_STATUS,0) <> 1"));
                                            help.ShowHelpWindow(dsProcessResult, "Status of Transmittal Creation", 0, out iIsError);
                                        }

                                        // Failure returns -1 here. Partial success sets bDocSave
                                        // but does not set iRetVal to 1.
                                        if ((int)iTranRetVal == -1)
                                            return -1; //Failure Case, return from here
                                        else
                                            bDocSave = true;
                                    }
                                    else
                                    {
                                        // Without PROCESS_DETAILS, -1 raises sTranError as an
                                        // exception. A partial result still takes the new id when
                                        // the column exists and shows sTranError for information.
                                        if ((int)iTranRetVal == -1)
                                        {
                                            throw new Exception(sTranError);
                                        }
                                        if (dsTran.Tables["INPUT_MAIN"].Columns.Contains("TRANS_ID"))
                                        {
                                            int transId = -1; Int32.TryParse(dsTran.Tables[0].Rows[0]["TRANS_ID"].ToString(), out transId);
                                            txtTN.Tag = transId;
                                            iTransmittalId = transId;
                                            bDocSave = true;
                                        }
                                        MessageBox.Show(sTranError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    }
                                }
                                else
                                {
                                    // Full success stores the new id in txtTN.Tag and
                                    // iTransmittalId, sends the creation mail through
                                    // SendMailOnTransmittalCreation and sets iRetVal to 1;
                                    // bDocSave stays false on this path.
                                    int transId = -1; Int32.TryParse(dsTran.Tables[0].Rows[0]["TRANS_ID"].ToString(), out transId);
                                    txtTN.Tag = transId;
                                    iTransmittalId = transId;

                                    bool retvalue = oMTools.SendMailOnTransmittalCreation(transId);

                                    iRetVal = 1;
                                }
                            }
                            else
                            {
                                //Edit mode - for trans.
                                Nucleus_GateWay.cTransmittal Transmittal = new Nucleus_GateWay.cTransmittal(ref oTools);
                                Shared.NucleusEnumerators.ReturnCode_Nucleus iTranRetVal = 0;
                                DataSet dsTran = new DataSet();
                                DataRow drTran;
                                string sTranError = String.Empty;
                                // Edit mode uses the Update schema. Its main row carries the
                                // stored TRANS_ID and, unlike create mode, no
                                // DISTRIBUTION_LIST_ID.
                                iTranRetVal = Transmittal.GetSchema(Shared.NucleusEnumerators.Transmittal.Operations.Update, out dsTran, out sTranError);
                                if (iTranRetVal != Shared.NucleusEnumerators.ReturnCode_Nucleus.Sucess)
                                    return -1;

                                //main
                                drTran = dsTran.Tables["INPUT_MAIN"].NewRow();
                                drTran["PROCESS_ID"] = "1";
                                drTran["TRANS_ID"] = txtTN.Tag.ToString();
                                drTran["TRANS_REF_NO"] = sTransRefNoValue;
                                drTran["TRANS_CATEGORY"] = cboTC.SelectedValue.ToString();
                                drTran["TRANS_TYPE_CODE"] = txtTT.Tag.ToString();
                                drTran["PROJECT_ID"] = sProjectId;
                                drTran["TRANS_DESC"] = txtDescription.Text.ToString().Trim();
                                drTran["CREATED_ON"] = sCreatedDate;
                                drTran["LCS_CODE"] = txtLCS.Tag.ToString().Trim();
                                drTran["REMARKS"] = txtTransRemarks.Text.ToString().Trim();
                                drTran["CIRCULATION_GROUPS"] = sXMLStr;
                                dsTran.Tables["INPUT_MAIN"].Rows.Add(drTran);
                                DataSet dsArgs = new DataSet();
                                string[] sqlQuary = new string[1];
                                // Recipients are replaced as a whole: every stored recipient is
                                // listed for removal, then every validated recipient is added.
                                // Stored u1 and u2 with validated u2 and u3 give removals u1, u2
                                // and additions u2, u3.
                                sqlQuary[0] = "*,SELECT  TRANS_TO_CC_DL_DET.USER_ID,TO_CC_DL FROM TRANS_TO_CC_DL_DET WHERE TRANS_ID=" + oTools.ConvertToInt(txtTN.Tag.ToString()).ToString();
                                if (oTools.GetData(oTools.Native, sqlQuary, out dsArgs, out sErrorMsg) < 0)
                                    throw (new Exception(sErrorMsg));
                                if (dsArgs != null && dsArgs.Tables.Count > 0 && dsArgs.Tables[0].Rows.Count > 0)
                                {
                                    for (int i = 0; i < dsArgs.Tables[0].Rows.Count; i++)
                                    {
                                        // Stored USER_ID is sent as LOGIN_NAME and TO_CC_DL as
                                        // USER_CATEGORY in the removal rows.
                                        drTran = dsTran.Tables["INPUT_TRANS_MAIL_DETAILS_REMOVE"].NewRow();
                                        drTran["PROCESS_ID"] = "1";
                                        drTran["LOGIN_NAME"] = dsArgs.Tables[0].Rows[i]["USER_ID"];
                                        drTran["USER_CATEGORY"] = dsArgs.Tables[0].Rows[i]["TO_CC_DL"];
                                        dsTran.Tables["INPUT_TRANS_MAIL_DETAILS_REMOVE"].Rows.Add(drTran);
                                    }
                                }
                                if (dsMParam != null && dsMParam.Tables.Count > 0 && dsMParam.Tables[0].Rows.Count > 0)
                                {
                                    for (int i = 0; i < dsMParam.Tables[0].Rows.Count; i++)
                                    {
                                        drTran = dsTran.Tables["INPUT_TRANS_MAIL_DETAILS_ADD"].NewRow();
                                        drTran["PROCESS_ID"] = "1";
                                        drTran["LOGIN_NAME"] = dsMParam.Tables[0].Rows[i]["LOGIN_NAME"];
                                        drTran["USER_CATEGORY"] = dsMParam.Tables[0].Rows[i]["CC"];
                                        drTran["NO_OF_COPIES"] = dsMParam.Tables[0].Rows[i]["NO_OF_COPIES"];
                                        dsTran.Tables["INPUT_TRANS_MAIL_DETAILS_ADD"].Rows.Add(drTran);
                                    }
                                }
                                DataSet dsDocsID = new DataSet();
                                int transId = -1;
                                Int32.TryParse(txtTN.Tag.ToString(), out transId);
                                string[] sqlQuary1 = new string[1];
                                // Documents follow the same pattern. All stored document rows are
                                // merged into the removal table, with the query aliasing
                                // PROCESS_ID as 1 to match the other input rows, and every grid
                                // row is added again.
                                sqlQuary1[0] = "*,SELECT 1 AS PROCESS_ID,IDOC_ID,DOC_STATUS FROM TRANS_DOC_DET WHERE TRANS_ID = " + transId;
                                if (oTools.GetData(oTools.Native, sqlQuary1, out dsDocsID, out sMessage) < 0)
                                    throw (new Exception(sErrorMsg));
                                if (dsDocsID != null && dsDocsID.Tables.Count > 0 && dsDocsID.Tables[0].Rows.Count > 0)
                                {
                                    // A copy of the fetched table is merged, so the lookup dataset
                                    // is not tied to the input dataset.
                                    dsTran.Tables["INPUT_TRANS_DOC_DETAILS_REMOVE"].Merge(dsDocsID.Tables[0].Copy());
                                }
                                if (dtTGridValues.Rows.Count > 0)
                                {
                                    for (int iGridRowCount = 0; iGridRowCount < dtTGridValues.Rows.Count; iGridRowCount++)
                                    {
                                        drTran = dsTran.Tables["INPUT_TRANS_DOC_DETAILS_ADD"].NewRow();
                                        drTran["PROCESS_ID"] = "1";
                                        drTran["IDOC_ID"] = dtTGridValues.Rows[iGridRowCount]["IDOC_ID"];
                                        drTran["COPIES"] = dtTGridValues.Rows[iGridRowCount]["COPIES"];
                                        drTran["REMARKS"] = dtTGridValues.Rows[iGridRowCount]["REMARKS"];

                                        DataRow[] dRow = null;
                                        // Edit mode first looks the typed revision value up in
                                        // oDsRevisionSeries by EXTERNAL_REV_NO and takes its
                                        // REV_SERIES_ID.
                                        if (oDsRevisionSeries != null && oDsRevisionSeries.Tables.Count > 0 && oDsRevisionSeries.Tables[0].Rows.Count > 0)
                                            dRow = oDsRevisionSeries.Tables[0].Select("EXTERNAL_REV_NO='" + oTools.CompileSQL(dtTGridValues.Rows[iGridRowCount]["USER_REV_NO_VALUE"].ToString()) + "'");
                                        if (dRow != null && dRow.Length > 0)
                                            drTran["USER_REV_SERIES_ID"] = dRow[0]["REV_SERIES_ID"].ToString();

                                        // When that leaves the series empty, iLCSRevId or the
                                        // grid's series is used. A REV_SERIES_ID grid column, when
                                        // present, then replaces that choice.
                                        if (((drTran["USER_REV_SERIES_ID"] != null && drTran["USER_REV_SERIES_ID"].ToString().Length <= 0)))
                                        {
                                            drTran["USER_REV_SERIES_ID"] = ((iLCSRevId > 0 && bLcsRevSeriesExists) ? iLCSRevId : dtTGridValues.Rows[iGridRowCount]["USER_REV_SERIES_ID"]);
                                            if (dtTGridValues.Columns.Contains("REV_SERIES_ID"))
                                                drTran["USER_REV_SERIES_ID"] = dtTGridValues.Rows[iGridRowCount]["REV_SERIES_ID"];
                                        }

                                        int iCurrRevSeries = -1;
                                        Int32.TryParse(drTran["USER_REV_SERIES_ID"].ToString(), out iCurrRevSeries);

                                        /*prompt break revision */
                                        int iOverrideStatus = -1;
                                        Int32.TryParse(dtTGridValues.Rows[iGridRowCount]["USER_REV_NO_STATUS"].ToString(), out iOverrideStatus);
                                        drTran["USER_REV_NO_STATUS"] = dtTGridValues.Rows[iGridRowCount]["USER_REV_NO_STATUS"];

                                        if (iLCSRevId > 0 || (dtTGridValues.Rows[iGridRowCount]["USER_REV_SERIES_ID"] != (object)DBNull.Value && dtTGridValues.Rows[iGridRowCount]["USER_REV_SERIES_ID"].ToString().Length > 0))
                                        {
                                            oRevisionseriesID = ((iLCSRevId > 0) ? iLCSRevId : Convert.ToInt32(dtTGridValues.Rows[iGridRowCount]["USER_REV_SERIES_ID"].ToString()));
                                        }

                                        // Status 1 sends index -1, the typed value and the login,
                                        // exactly as in create mode.
                                        if (iOverrideStatus == 1) //overriden as new value to the serial
                                        {
                                            drTran["USER_REV_NO_INDEX"] = -1;
                                            drTran["USER_REV_NO_VALUE"] = dtTGridValues.Rows[iGridRowCount]["USER_REV_NO_VALUE"];
                                            drTran["OVERRIDEN_BY"] = oTools.LoginName;
                                        }
                                        else if (iOverrideStatus == 2)
                                        {
                                            // With no usable series, the EXTERNAL_REV_NO lookup is
                                            // repeated for this row before the index is computed.
                                            // The index still uses iCurrRevSeries parsed above.
                                            if (iCurrRevSeries <= 0)
                                            {
                                                if (oDsRevisionSeries != null && oDsRevisionSeries.Tables.Count > 0 && oDsRevisionSeries.Tables[0].Rows.Count > 0)
                                                    dRow = oDsRevisionSeries.Tables[0].Select("EXTERNAL_REV_NO='" + oTools.CompileSQL(dtTGridValues.Rows[iGridRowCount]["USER_REV_NO_VALUE"].ToString()) + "'");
                                                if (dRow != null && dRow.Length > 0)
                                                    drTran["USER_REV_SERIES_ID"] = dRow[0]["REV_SERIES_ID"].ToString();
                                            }
                                            drTran["USER_REV_NO_INDEX"] = GetUserRevisionIndex(iCurrRevSeries, dtTGridValues.Rows[iGridRowCount]["USER_REV_NO_VALUE"].ToString());
                                            drTran["USER_REV_NO_VALUE"] =
                                                dtTGridValues.Rows[iGridRowCount]["USER_REV_NO_VALUE"];
                                        }
                                        else
                                        {
                                            // The remaining branches and the final status rules
                                            // match create mode: index -1 forces series 0 and
                                            // status 1, and every other status is sent as 2.
                                            if ((txtLCS.Text.ToString().Trim().Length == 0) || (iLCSRevId <= 0 && iLcsUseExs == 0))
                                            {
                                                drTran["USER_REV_SERIES_ID"] = System.DBNull.Value;
                                            }
                                            else if (iOverrideStatus == 0 && txtLCS.Text.ToString().Trim().Length > 0 &&
                                                   oRevisionseriesID > 0 && GetUserRevisionIndex(iCurrRevSeries,
                                                   dtTGridValues.Rows[iGridRowCount]["USER_REV_NO_VALUE"].ToString()) >= 0)
                                            {
                                                if (iCurrRevSeries <= 0)
                                                {
                                                    drTran["USER_REV_SERIES_ID"] = dtTGridValues.Rows[iGridRowCount]["USER_REV_SERIES_ID"];
                                                }
                                                drTran["USER_REV_NO_INDEX"] = GetUserRevisionIndex(iCurrRevSeries, dtTGridValues.Rows[iGridRowCount]["USER_REV_NO_VALUE"].ToString());
                                                drTran["USER_REV_NO_VALUE"] =
                                                    dtTGridValues.Rows[iGridRowCount]["USER_REV_NO_VALUE"];
                                            }
                                        }

                                        drTran["ROUTE_ON_RELEASE"] = dtTGridValues.Rows[iGridRowCount]["ROUTE_ON_RELEASE"];
                                        // Print size is set here in edit mode; in create mode it
                                        // is set with the other grid values at the start of the
                                        // row.
                                        drTran["PRINT_SIZE"] = dtTGridValues.Rows[iGridRowCount]["PRINT_SIZE"];
                                        drTran["INT_APPR_STATUS_CODE"] = dtTGridValues.Rows[iGridRowCount]["APP_STAT_CODE_CLIENT"];

                                        if (dtTGridValues.Columns.Contains("EXPECTED_RCPT_DATE") && dtTGridValues.Rows[iGridRowCount]["EXPECTED_RCPT_DATE"].ToString() != "" && cboTC.SelectedValue.ToString() == "1")
                                            drTran["EXPECTED_RCPT_DATE"] = Convert.ToDateTime(dtTGridValues.Rows[iGridRowCount]["EXPECTED_RCPT_DATE"].ToString()).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                        if (dtTGridValues.Columns.Contains("EXPECTED_RECEIVE_BACK_DATE") && dtTGridValues.Rows[iGridRowCount]["EXPECTED_RECEIVE_BACK_DATE"].ToString() != "" && cboTC.SelectedValue.ToString() == "2")
                                            drTran["EXPECTED_RECEIVE_BACK_DATE"] = Convert.ToDateTime(dtTGridValues.Rows[iGridRowCount]["EXPECTED_RECEIVE_BACK_DATE"].ToString()).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                        int iRevIndexTemp = -1;
                                        Int32.TryParse(drTran["USER_REV_NO_INDEX"].ToString(), out iRevIndexTemp);
                                        if (iRevIndexTemp == -1)
                                        {
                                            drTran["USER_REV_SERIES_ID"] = 0;
                                            drTran["USER_REV_NO_STATUS"] = 1;
                                        }
                                        int iRevStatus = -1;
                                        Int32.TryParse(drTran["USER_REV_NO_STATUS"].ToString(), out iRevStatus);

                                        if (iRevStatus != 1) //not overriden
                                        {
                                            drTran["USER_REV_NO_STATUS"] = 2; //normal flow
                                        }
                                        dsTran.Tables["INPUT_TRANS_DOC_DETAILS_ADD"].Rows.Add(drTran);
                                    }
                                }

                                // Distribution option changes are applied here without the
                                // RELEASED check and the table checks used in create mode.
                                if (oDsDitnOrginal != null && oDsDitnOrginal.Tables.Count > 0 && oDsDitnOrginal.Tables[0].Rows.Count > 0)
                                {
                                    for (int iRowCount = 0; iRowCount < oDsDitnOrginal.Tables[0].Rows.Count; iRowCount++)
                                    {
                                        if (oDsDitnOrginal.Tables[0].Rows[iRowCount]["UPDATE"].ToString() == "A")
                                        {
                                            drTran = dsTran.Tables["INPUT_TRANS_DISTRIBUTION_OPTION_ADD"].NewRow();
                                            drTran["PROCESS_ID"] = "1";
                                            drTran["DOC_TYPE"] = oDsDitnOrginal.Tables[0].Rows[iRowCount]["DOC_TYPE"];
                                            drTran["NEED_REF_DOC"] = oDsDitnOrginal.Tables[0].Rows[iRowCount]["NEED_REF_DOC"];
                                            dsTran.Tables["INPUT_TRANS_DISTRIBUTION_OPTION_ADD"].Rows.Add(drTran);
                                        }
                                        else if (oDsDitnOrginal.Tables[0].Rows[iRowCount]["UPDATE"].ToString() == "D")
                                        {
                                            drTran = dsTran.Tables["INPUT_TRANS_DISTRIBUTION_OPTION_REMOVE"].NewRow();
                                            drTran["PROCESS_ID"] = "1";
                                            drTran["DOC_TYPE"] = oDsDitnOrginal.Tables[0].Rows[iRowCount]["DOC_TYPE"];
                                            dsTran.Tables["INPUT_TRANS_DISTRIBUTION_OPTION_REMOVE"].Rows.Add(drTran);
                                        }
                                    }
                                }

                                // SaveTransCustomProperties is called before the property rows are
                                // built. The save stops unless bMandatoryCustPropertyEntered is
                                // true afterwards.
                                SaveTransCustomProperties();
                                if (!bMandatoryCustPropertyEntered)
                                {
                                    return -1;
                                }
                                int iTransProjId = oTools.ConvertToInt(txtON.Tag.ToString());
                                DataSet dsLovCheck = new DataSet();
                                string[] strLov = new string[2];
                                strLov[0] = string.Format(@"*,SELECT CLM.LOV_ID,CLM.CHAR_ID,CLM.CLASS_ID, CLM.LOV_VALUE,CLM.LOV_DISPLAY 
                                            FROM CUSTOM_LOV_MSTR CLM
                                            INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK CL ON CL.OBJ_TYPE=23 AND  CL.CLASS_ID=CLM.CLASS_ID
                                            INNER JOIN TRANSMITTAL_TYPE_MSTR TTM ON TTM.TRANS_TYPE_ID=CL.OBJ_TYPE_ID
                                            WHERE CL.OBJ_TYPE_ID= (SELECT TRANS_TYPE_ID FROM TRANSMITTAL_TYPE_MSTR
                                            WHERE TRANS_CODE=N'{0}')", oTools.CompileSQL(txtTT.Text));
                                strLov[1] = string.Format(@"*,SELECT CLM.LOV_ID,CLM.CHAR_ID,CLM.CLASS_ID, CLM.LOV_VALUE,CLM.LOV_DISPLAY 
                                            FROM CUSTOM_LOV_MSTR CLM
                                            INNER JOIN CUSTOM_PROJECT_LOV CPL ON CPL.LOV_ID=CLM.LOV_ID
                                            INNER JOIN CUSTOM_OBJ_TYPE_CLASS_LINK CL ON CL.OBJ_TYPE=23 AND  CL.CLASS_ID=CLM.CLASS_ID
                                            INNER JOIN TRANSMITTAL_TYPE_MSTR TTM ON TTM.TRANS_TYPE_ID=CL.OBJ_TYPE_ID
                                            WHERE CPL.ORDER_ID ={0} AND CL.OBJ_TYPE_ID= (SELECT TRANS_TYPE_ID FROM TRANSMITTAL_TYPE_MSTR
                                            WHERE TRANS_CODE=N'{1}')", iTransProjId, oTools.CompileSQL(txtTT.Text));

                                iRetVal = oTools.GetData(oTools.Native, strLov, out dsLovCheck, out sMessage);
                                // Same rule as in create mode: missing list tables stop the save
                                // only when there are property values to check.
                                if (dsLovCheck == null || dsLovCheck.Tables.Count < 2)
                                    if (oDsCustomCharValues != null && oDsCustomCharValues.Tables.Count > 0 && oDsCustomCharValues.Tables[0].Rows.Count > 0)
                                    {
                                        MessageBox.Show("Failed to retrieve custom property details", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        return -1;
                                    }
                                string sSelectedLOV = string.Empty;
                                if (oDsCustomCharValues != null && oDsCustomCharValues.Tables.Count > 0 && oDsCustomCharValues.Tables[0].Rows.Count > 0)
                                {
                                    string svalue = string.Empty;
                                    string sCharName = string.Empty;
                                    string sFieldName;
                                    string[] arrsvalue = null;
                                    int intCharId = 0;
                                    int intClassId = 0;
                                    int intLovType = 0;
                                    int intDataType = 0;
                                    bool blnReCheck = false;
                                    DataRow[] rowLovselect = null;
                                    for (int i = 0; i < oDsCustomCharValues.Tables[0].Rows.Count; i++)
                                    {
                                        sCharName = string.Empty;
                                        svalue = string.Empty;
                                        sFieldName = string.Empty;
                                        intCharId = 0;
                                        intClassId = 0;
                                        intLovType = 0;
                                        intDataType = 0;
                                        blnReCheck = false;
                                        rowLovselect = null;
                                        arrsvalue = null;

                                        svalue = oDsCustomCharValues.Tables[0].Rows[i]["CHAR_VALUE"].ToString();
                                        sCharName = oDsCustomCharValues.Tables[0].Rows[i]["CHAR_NAME"].ToString();
                                        sFieldName = oDsCustomCharValues.Tables[0].Rows[i]["FIELD_NAME"].ToString();
                                        intCharId = oTools.ConvertToInt(oDsCustomCharValues.Tables[0].Rows[i]["CHAR_ID"].ToString());
                                        intClassId = oTools.ConvertToInt(oDsCustomCharValues.Tables[0].Rows[i]["CLASS_ID"].ToString());
                                        intLovType = oTools.ConvertToInt(oDsCustomCharValues.Tables[0].Rows[i]["LOV_TYPE"].ToString());
                                        intDataType = oTools.ConvertToInt(oDsCustomCharValues.Tables[0].Rows[i]["DATA_TYPE"].ToString());
                                        // Property rows here use the stored transmittal id as
                                        // OBJECT_ID and the Transmittal_Type enumerator as
                                        // OBJECT_TYPE. Splitting and list checks work as in create
                                        // mode.
                                        if (intLovType != 1 || svalue.Trim().Length == 0)
                                        {
                                            //db insert
                                            dr = dsTran.Tables["TRANS_CUSTOM_PROPERTY"].NewRow();
                                            dr["PROCESS_ID"] = 1;
                                            dr["OBJECT_ID"] = Convert.ToInt32(txtTN.Tag.ToString());
                                            dr["OBJECT_TYPE"] = (int)Nucleus_GateWay.Shared.NucleusEnumerators.Nucleus_Objects.Transmittal_Type;
                                            dr["CHAR_FIELD"] = sFieldName;
                                            if (intDataType == 3 && svalue.Trim().Length > 0)
                                                dr["CHAR_VALUE"] = Convert.ToDateTime(oDsCustomCharValues.Tables[0].Rows[i]["CHAR_VALUE"].ToString().Trim()).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                                            else if (svalue.Trim().Length > 0)
                                                dr["CHAR_VALUE"] = oDsCustomCharValues.Tables[0].Rows[i]["CHAR_VALUE"].ToString();
                                            else
                                                dr["CHAR_VALUE"] = string.Empty;
                                            dsTran.Tables["TRANS_CUSTOM_PROPERTY"].Rows.Add(dr);
                                        }
                                        else
                                        {
                                            //if multiselectlist, split the lov

                                            arrsvalue = oDsCustomCharValues.Tables[0].Rows[i]["CHAR_VALUE"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);


                                            if (arrsvalue.Length > 0 && iTransProjId > 0)
                                            {
                                                //first select from the projectlov
                                                rowLovselect = dsLovCheck.Tables[1].Select(" CHAR_ID=" + intCharId + " AND CLASS_ID=" + intClassId);
                                                if (rowLovselect.Length > 0)
                                                    blnReCheck = true;
                                            }
                                            for (int t = 0; t < arrsvalue.Length; t++)
                                            {//for multiples
                                                svalue = string.Empty;
                                                svalue = arrsvalue[t].ToString();
                                                if (blnReCheck)
                                                {
                                                    rowLovselect = dsLovCheck.Tables[1].Select(" CHAR_ID=" + intCharId + " AND CLASS_ID=" + intClassId + " AND LOV_DISPLAY='" + oTools.CompileSQL(svalue) + "'");
                                                }
                                                else
                                                {
                                                    rowLovselect = dsLovCheck.Tables[0].Select(" CHAR_ID=" + intCharId + " AND CLASS_ID=" + intClassId + " AND LOV_DISPLAY='" + oTools.CompileSQL(svalue) + "'");
                                                }
                                                if (rowLovselect.Length > 0)
                                                {
                                                    //db insert
                                                    dr = dsTran.Tables["TRANS_CUSTOM_PROPERTY"].NewRow();
                                                    dr["PROCESS_ID"] = 1;
                                                    dr["OBJECT_ID"] = Convert.ToInt32(txtTN.Tag.ToString());
                                                    dr["OBJECT_TYPE"] = (int)Nucleus_GateWay.Shared.NucleusEnumerators.Nucleus_Objects.Transmittal_Type;
                                                    dr["CHAR_FIELD"] = sFieldName;
                                                    dr["CHAR_VALUE"] = svalue;
                                                    dr["LOV_ID"] = rowLovselect[0]["LOV_ID"];
                                                    dsTran.Tables["TRANS_CUSTOM_PROPERTY"].Rows.Add(dr);
                                                }
                                                else
                                                {
                                                    if (sSelectedLOV.Length > 0)
                                                        sSelectedLOV += ", ";
                                                    sSelectedLOV += sCharName;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                //Check for Invalid LOV
                                if (sSelectedLOV.Length > 0)
                                {
                                    sSelectedLOV = " Invalid LOV given for " + sSelectedLOV + ".";
                                    MessageBox.Show(sSelectedLOV, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return -1;
                                }
                                dsTran.AcceptChanges();
                                // The outcome handling matches create mode with the update
                                // messages: M_7218 on partial success, with
                                // SaveTransCustomProperties called again, and M_7217 on failure.
                                // The id is not read back, because txtTN.Tag already holds it.
                                iTranRetVal = Transmittal.TransmittalOperations(Shared.NucleusEnumerators.Transmittal.Operations.Update, out dsTran, out sTranError);
                                if (iTranRetVal != Shared.NucleusEnumerators.ReturnCode_Nucleus.Sucess)
                                {
                                    if (dsTran.Tables.Contains("PROCESS_DETAILS") && dsTran.Tables["PROCESS_DETAILS"].Rows.Count > 0)
                                    {
                                        Nucleus_GateWay.cUtilities help = new Nucleus_GateWay.cUtilities(ref oTools);
                                        if ((int)iTranRetVal != -1)
                                        {
                                            sMessage = WMsg.MsgManager.GetMessage((int)Nucleus_GateWay.Shared.MsgType.M_7218);
                                            SaveTransCustomProperties();
                                        }
                                        else
                                            sMessage = WMsg.MsgManager.GetMessage((int)Nucleus_GateWay.Shared.MsgType.M_7217);

                                        if (MessageBox.Show(sMessage + WMsg.MsgManager.GetMessage((int)Nucleus_GateWay.Shared.MsgType.M_799), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                                        {
                                            //Access DsTran tables
                                            DataSet dsProcessResult = new DataSet();
                                            int iIsError = 0;
                                            dsProcessResult.Merge(dsTran.Tables["PROCESS_DETAILS"].Select("ISNULL(PROCESS_STATUS,0) <> 1"));
                                            help.ShowHelpWindow(dsProcessResult, "Status of Transmittal Update", 0, out iIsError);
                                        }
                                        if ((int)iTranRetVal == -1)
                                            return -1; //Failure Case, return from here
                                        else
                                            bDocSave = true;
                                    }
                                    else
                                    {
                                        if ((int)iTranRetVal == -1)
                                        {
                                            throw (new Exception(sTranError));
                                        }
                                        // A partial update without PROCESS_DETAILS still sets
                                        // bDocSave and shows sTranError for information.
                                        bDocSave = true;
                                        MessageBox.Show(sTranError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    }
                                }
                                else
                                {

                                    // Full success saves the custom properties again, sets iRetVal
                                    // to 1 and reloads the recipients from the stored transmittal
                                    // to rewrite the three user boxes.
                                    SaveTransCustomProperties();
                                    iRetVal = 1;
                                    // Any error while reloading is ignored, which leaves the boxes
                                    // cleared or partly filled.
                                    try
                                    {
                                        /* Get the Trasmittal Distribtion list */
                                        DataSet dsTransmittalDetails = new DataSet();
                                        dsTransmittalDetails = GetTransmittalDetails(iTransmittalId);
                                        {
                                            ((Control)txtToUers).Text = string.Empty;
                                            ((Control)txtDisUser).Text = string.Empty;
                                            ((Control)txtCCUsers).Text = string.Empty;
                                            string tempString = string.Empty;
                                            // Each user appears as USER_ID, followed by USER_NAME
                                            // in brackets when the name is present and differs.
                                            // TO_CC_DL 0 goes to To, 1 to CC and 2 to
                                            // distribution. Rows u1 named Name1 and u2 give
                                            // ";u1(Name1);u2", which the trimming below turns into
                                            // "u1(Name1);u2;".
                                            if (dsTransmittalDetails != null && dsTransmittalDetails.Tables.Contains("USER_INFO") && dsTransmittalDetails.Tables["USER_INFO"].Rows.Count > 0)
                                            {
                                                for (int userCount = 0; userCount < dsTransmittalDetails.Tables["USER_INFO"].Rows.Count; userCount++)
                                                {
                                                    tempString = dsTransmittalDetails.Tables["USER_INFO"].Rows[userCount]["USER_ID"].ToString().Trim();
                                                    if (dsTransmittalDetails.Tables["USER_INFO"].Rows[userCount]["USER_NAME"].ToString() != string.Empty && dsTransmittalDetails.Tables["USER_INFO"].Rows[userCount]["USER_NAME"].ToString() != tempString)
                                                        tempString = tempString + "(" + dsTransmittalDetails.Tables["USER_INFO"].Rows[userCount]["USER_NAME"].ToString() + ")";
                                                    if (dsTransmittalDetails.Tables["USER_INFO"].Rows[userCount]["TO_CC_DL"].ToString().Trim() == "0")
                                                        ((Control)txtToUers).Text = ((Control)txtToUers).Text + ";" + tempString;
                                                    else if (dsTransmittalDetails.Tables["USER_INFO"].Rows[userCount]["TO_CC_DL"].ToString().Trim() == "2")
                                                    {
                                                        ((Control)txtDisUser).Text = ((Control)txtDisUser).Text + ";" + tempString;
                                                    }
                                                    else if (dsTransmittalDetails.Tables["USER_INFO"].Rows[userCount]["TO_CC_DL"].ToString().Trim() == "1")
                                                        ((Control)txtCCUsers).Text = ((Control)txtCCUsers).Text + ";" + tempString;
                                                }
                                                // The leading separator is cut and a trailing one
                                                // added; a box with one character or less is left as
                                                // it is.
                                                if (((Control)txtToUers).Text.Trim().Length > 1)
                                                {
                                                    ((Control)txtToUers).Text = ((Control)txtToUers).Text.Substring(1);
                                                    ((Control)txtToUers).Text = ((Control)txtToUers).Text + ";";
                                                }
                                                if (((Control)txtDisUser).Text.Trim().Length > 1)
                                                {
                                                    ((Control)txtDisUser).Text = ((Control)txtDisUser).Text.Substring(1);
                                                    ((Control)txtDisUser).Text = ((Control)txtDisUser).Text + ";";
                                                }
                                                if (((Control)txtCCUsers).Text.Trim().Length > 1)
                                                {
                                                    ((Control)txtCCUsers).Text = ((Control)txtCCUsers).Text.Substring(1);
                                                    ((Control)txtCCUsers).Text = ((Control)txtCCUsers).Text + ";";
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                            //END: WORKFLOW
                            DataSet dsInput = new DataSet();
                            int iDocId = -1;
                            DataRow dRowDoc = null;
                            int iProcessID = 1;
                            // After create or edit, each grid document's APR_REQ_CODE (when the
                            // grid has that column) is written back through the document gateway.
                            // PROCESS_ID runs 1, 2, 3 so each document is its own input row.
                            Nucleus_GateWay.cDocument Document = new Nucleus_GateWay.cDocument(ref oTools);
                            if ((int)Document.GetSchemaUpdateDocument(out dsInput, out sErrorMsg) == -1)
                                throw (new Exception(sErrorMsg));

                            foreach (DataRow drDoc in dtTGridValues.Rows)
                            {
                                iDocId = Convert.ToInt32(drDoc["IDOC_ID"]);
                                dRowDoc = dsInput.Tables["INPUT_MAIN"].NewRow();
                                dRowDoc["PROCESS_ID"] = iProcessID;
                                dRowDoc["IDOC_ID"] = iDocId;
                                if (dtTGridValues.Columns.Contains("APR_REQ_CODE"))
                                    dRowDoc["APR_REQ_CODE"] = drDoc["APR_REQ_CODE"];
                                dsInput.Tables["INPUT_MAIN"].Rows.Add(dRowDoc);
                                iProcessID++;
                            }
                            dsInput.AcceptChanges();
                            // This runs after partial gateway success too. A result of -1 throws
                            // into the inner catch after the transmittal is already stored.
                            if ((int)Document.UpdateDocument(out dsInput, out sErrorMsg, false) == -1)
                                throw (new Exception(sErrorMsg));

                            // When a project and a numbering template are chosen, an UPDATE of the
                            // type's LAST_GENERATED_NO is queued in oDsUpdateNumGenFlag instead of
                            // run now. NoGen.Update_Status below runs the queue.
                            if (txtON.Tag != null && txtON.Tag.ToString() != string.Empty && iSelectedTempl_id > 0 && Convert.ToInt32(txtON.Tag.ToString()) > 0)
                            {
                                if (oDsUpdateNumGenFlag != null && oDsUpdateNumGenFlag.Tables.Count > 0)
                                {
                                    DataRow dRowGenFlag = oDsUpdateNumGenFlag.Tables[0].NewRow();
                                    int iSLNo = -1;
                                    dRowGenFlag["QUERY"] = (" UPDATE ORDER_TRANSMITTAL_TYPES SET LAST_GENERATED_NO =  N'" + oTools.CompileSQL(txtTN.Text) + "' WHERE ORDER_ID = " + Convert.ToInt32(txtON.Tag.ToString()).ToString() + " AND TRANS_TYPE_CODE=  N'" + oTools.CompileSQL(txtTT.Tag.ToString()) + "' AND NUM_TEMPLATE_ID= " + iSelectedTempl_id.ToString());
                                    // SLNO is one above the current maximum: rows 1 and 2 give 3.
                                    // On an empty table MAX yields DBNull, which TryParse turns
                                    // into 0, giving 1.
                                    Int32.TryParse(oDsUpdateNumGenFlag.Tables[0].Compute("MAX(SLNO)", "").ToString(), out iSLNo);

                                    dRowGenFlag["SLNO"] = iSLNo + 1;
                                    oDsUpdateNumGenFlag.Tables[0].Rows.Add(dRowGenFlag);
                                    oDsUpdateNumGenFlag.AcceptChanges();
                                }
                            }
                            // Queued updates run only when the number is now found in
                            // TRANSMITTAL_MST. Update_Status's result replaces iRetVal and so
                            // decides the form locking below; a negative result raises an error
                            // saying the transmittal was saved with a numbering error.
                            if (txtTN.Text.Trim().Length > 0)
                            {
                                sSql[0] = "*,SELECT TRANS_REF_NO FROM TRANSMITTAL_MST WHERE TRANS_REF_NO =  N'" + oTools.CompileSQL(txtTN.Text) + "'";
                                if (oTools.GetData(oTools.Native, sSql, out dsAlreadyExists, out sMessage) < 0)
                                    throw (new Exception(sMessage));
                                if (dsAlreadyExists != null && dsAlreadyExists.Tables.Count > 0 && dsAlreadyExists.Tables[0].Rows.Count > 0)
                                {
                                    iRetVal = NoGen.Update_Status(oDsUpdateNumGenFlag);
                                    if (iRetVal < 0)
                                    {
                                        throw (new Exception("Transmittal saved with error in number generation"));
                                    }
                                }
                            }
                            //Regenerate Auto generated number
                            int iTransmitID;
                            // TryParse leaves iTransmitID at 0 when the Tag is empty or not a
                            // number.
                            Int32.TryParse(txtTN.Tag.ToString(), out iTransmitID);
                            // With a template, Update_ObjectInfo links the number to the
                            // transmittal. Any result other than 1 is only logged, and
                            // iSelectedTempl_id is reset to 0.
                            if (iSelectedTempl_id > 0)
                            {
                                if (NoGen.Update_ObjectInfo(iSelectedTempl_id, txtTN.Text.ToString().Trim(), iTransmitID, Nucleus_GateWay.Shared.NucleusEnumerators.Nucleus_Objects.Transmittal_Type) != 1)
                                {
                                    try { oTools.ErrorLog("Failed to Update Number Generation Table.", "Failed to Update Number Generation Table.", "Save", this.Name.ToString(), "Transmittal"); }
                                    catch { /* to be eaten */ }

                                    iSelectedTempl_id = 0;
                                }
                            }
                            else
                            {
                                // Without a template, the number and id go to both
                                // UpdateDeletedStatusOfGeneratedNumber (status 0) and
                                // UpdateNumberGenerationStatus; failures of either are only
                                // logged.
                                if (!(NoGen.UpdateDeletedStatusOfGeneratedNumber(NumberGenerator.NumberGen.ObjectType.Transmittal, txtTN.Text.ToString().Trim(), 0, iTransmitID, out sMessage) == 1))
                                {
                                    try { oTools.ErrorLog(sMessage, sMessage, "save", this.Name, "Transmittal"); }
                                    catch { /* to be eaten */ }
                                }

                                Nucleus_GateWay.cNumberGenerator number = new Nucleus_GateWay.cNumberGenerator(ref oTools);
                                if (!(number.UpdateNumberGenerationStatus(txtTN.Text, Convert.ToInt16(Nucleus_GateWay.Shared.NucleusEnumerators.Nucleus_Objects.Transmittal_Type),
                                                    iTransmitID, out sMessage) == Nucleus_GateWay.Shared.NucleusEnumerators.ReturnCode_Nucleus.Sucess))
                                {
                                    try { oTools.ErrorLog(sMessage, sMessage, "save", this.Name, "Transmittal"); }
                                    catch { /* to be eaten */ }
                                }
                            }
                            // After a partial gateway success the stored document lines are
                            // fetched into dsTransDownload, and failures are only logged.
                            if (bDocSave)
                            {
                                string sProcessString = string.Empty;
                                string sMessageString = string.Empty;
                                List<Shared.NucleusEnumerators.Transmittal.TransmittalProperties> dsStringIds = new List<Shared.NucleusEnumerators.Transmittal.TransmittalProperties>();
                                dsStringIds.Add(Shared.NucleusEnumerators.Transmittal.TransmittalProperties.Doc);
                                Nucleus_GateWay.cTransmittal t = new Nucleus_GateWay.cTransmittal(ref oTools);
                                try
                                {
                                    if (t.GetTransmittalDetails(iTransmittalId, dsStringIds, out dsTransDownload, out sProcessString) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Sucess)
                                    {
                                        throw (new Exception(sProcessString));
                                    }
                                }
                                catch (Exception exp)
                                {
                                    try { oTools.ErrorLog(exp.ToString(), exp.Message, " ", this.Name, "Transmittal"); }
                                    catch { /* to be eaten */ }
                                }
                            }
                            // Message M_4240 and bSaveClicked apply only when iSaveByTranRptAttach
                            // is not 1 and bDocSave is false, as it is after full success.
                            if (iSaveByTranRptAttach != 1 && bDocSave == false)
                            {

                                MessageBox.Show(WMsg.MsgManager.GetMessage((int)Nucleus_GateWay.Shared.MsgType.M_4240), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                bSaveClicked = true;
                            }

                            // The grid data is copied, IS_NEWLY_ADDED is cleared on every row, and
                            // the copy is rebound, so no document still shows as newly added
                            // before RefreshTransDocGrid reloads the grid.
                            if (gvTransmittalDocs.DataSource != null)
                            {
                                var datatablegvTransmittalDocs = new DataTable();
                                datatablegvTransmittalDocs = ((DataView)gvTransmittalDocs.DataSource).ToTable();
                                if (datatablegvTransmittalDocs.Columns.Contains("IS_NEWLY_ADDED"))
                                {
                                    foreach (DataRow drTransView in datatablegvTransmittalDocs.Rows)
                                    {
                                        drTransView["IS_NEWLY_ADDED"] = 0;
                                    }
                                }
                                datatablegvTransmittalDocs.AcceptChanges();
                                gcTransDocs.DataSource = datatablegvTransmittalDocs.DefaultView;
                                gcTransDocs.RefreshDataSource();
                                // The grid then holds the lines as stored (LAST_EDITED_ON for the release's check).
                                string sRefreshErr = string.Empty;
                                RefreshTransDocGrid(ref sRefreshErr);
                            }
                            // After partial success the grid shows the fetched document lines.
                            // When none came back it is emptied but keeps its columns.
                            if (bDocSave)
                            {
                                DataTable dt = new DataTable();

                                if (dsTransDownload != null && dsTransDownload.Tables.Count > 0 && dsTransDownload.Tables[0].Rows.Count > 0)
                                {
                                    gcTransDocs.DataSource = dsTransDownload.Tables[0].DefaultView;
                                }
                                else
                                {
                                    if (gcTransDocs.DataSource != null)
                                    {
                                        dt = ((DataView)gcTransDocs.DataSource).ToTable();
                                        dt.Rows.Clear();
                                        dt.AcceptChanges();
                                        gcTransDocs.DataSource = dt.DefaultView;
                                    }
                                }
                                gcTransDocs.RefreshDataSource();
                            }

                            DisplayTransmittalCreatedDate();
                            try
                            {
                                // With a personal folder chosen, the saved transmittal is placed
                                // in it. A negative result warns and returns -1 although the
                                // transmittal is already saved; exceptions are only logged.
                                if (FolderID > 0)
                                {
                                    Utilities.DocumentTools oDocTools = null;
                                    sMessage = string.Empty;
                                    if (FolderID > 0)
                                    {
                                        if (oDocTools == null) oDocTools = new Utilities.DocumentTools(ref oTools);
                                        if (oDocTools.UpdateInPersonalFolder(FolderID, oTools.ConvertToInt(txtTN.Tag.ToString()), ref sMessage) < 0)
                                        {
                                            MessageBox.Show(sMessage, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                            return -1;
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                try { oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal"); }
                                catch { /* to be eaten */ }
                            }
                            // Delete becomes available once the Tag holds a positive id.
                            if (txtTN.Tag != null && txtTN.Tag.ToString().Length > 0 && Convert.ToInt32(txtTN.Tag.ToString()) > 0)
                            {
                                cmdDelete.Enabled = true;
                            }
                        }
                        else
                        {
                            // Reached when the number box holds only spaces; nothing is sent and
                            // iRetVal stays -1.
                            MessageBox.Show(WMsg.MsgManager.GetMessage((int)Nucleus_GateWay.Shared.MsgType.M_899), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    catch (Exception expp)
                    {
                        // The message and log are skipped only when four things hold together:
                        // status RELEASED, category index 1, bClick_CreateReleaseTranReport true,
                        // and an exception with the exact not-in-created-status text. Then iRetVal
                        // keeps its earlier value; in every other case it becomes -1.
                        if (!(txtStatus.Text == "RELEASED"
                            && cboTC.SelectedIndex == 1 && bClick_CreateReleaseTranReport == true)
                            || !(expp.Message.ToString() == "Given transmittal is not in created status, and hence only document addition or removal is possible."))
                        {
                            if (expp.Message.Length > 0)
                                MessageBox.Show(expp.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);


                            try { oTools.ErrorLog(expp.ToString(), expp.Message, "", this.Name, "Transmittal"); }
                            catch { /* to be eaten */ }
                            iRetVal = -1;
                        }
                    }
                    // A result of exactly 1 marks the save as done. The pending flag is cleared,
                    // editing controls are disabled or made read-only, and release, edit and
                    // report actions are enabled; print and the personal-folder action are enabled
                    // only when the grid has rows.
                    if (iRetVal == 1)
                    {
                        iSavePending = 0;
                        btnEdit.Enabled = true;
                        if (gvTransmittalDocs != null && gvTransmittalDocs.RowCount > 0)
                        {
                            cmdPrint.Enabled = true;
                            sendToPersonalFolderToolStripMenuItem.Enabled = true;
                        }
                        cmdRelease.Enabled = true;
                        cmdAI.Enabled = false;
                        cmdDI.Enabled = false;
                        cmdSave.Enabled = false;
                        txtDescription.ReadOnly = true;
                        txtTransRemarks.ReadOnly = true;
                        txtRemarks.ReadOnly = true;
                        txtToUers.ReadOnly = true;
                        ((Control)txtToUers).ContextMenu = new ContextMenu();
                        txtCCUsers.ReadOnly = true;
                        txtDisUser.ReadOnly = true;
                        cboTC.Enabled = false;
                        // EnDisGrdCols(false) is applied before the individual grid columns below
                        // are locked.
                        EnDisGrdCols(false);
                        cmdON.Enabled = false;
                        cmdTT.Enabled = false;
                        btnDistributionList.Enabled = false;
                        btnClearTransType.Enabled = false;
                        btnGenerateTrnNo.Enabled = false;
                        cmdTo.Enabled = false;
                        cmdCC.Enabled = false;
                        cmdDL.Enabled = false;
                        tsmiCirculationDetails.Enabled = false;
                        btnGenerateTrnNo.Enabled = false;
                        mnuUseDeletedNos.Enabled = false;
                        btnremove.Enabled = false;
                        xtlReport.Enabled = true;
                        tlcGenerateReport.Enabled = true;
                        tlcAttachReport.Enabled = true;
                        tlcDetach.Enabled = true;
                        tlcCopy.Enabled = true;
                        tlcview.Enabled = true;
                        tlcCheckinVerify.Enabled = true;
                        tlcCheckoutAndVerify.Enabled = true;
                        btnLCS.Enabled = false;
                        dtpCreatedOn.Enabled = false;
                        // The release date picker is enabled while the creation date is locked, so
                        // only the release step's date stays editable.
                        dtpReleasedOn.Enabled = true;
                        btnRemoveDistr.Enabled = false;
                        btnDistriOption.Enabled = false;

                        // Route, print size, receive-back date and approval columns are made
                        // read-only, and the editor buttons of print size and approval are hidden.
                        gcolRouteOnRelease.OptionsColumn.AllowEdit = false;
                        gcolPrintSize.OptionsColumn.AllowEdit = false;
                        ricboPrintSize1.Buttons[0].Visible = false;
                        gcolExpRecvBackDate.OptionsColumn.AllowEdit = false;

                        gcolAPR_REQ_CODE.OptionsColumn.AllowEdit = false;
                        repAprReqDesc1.Buttons[0].Visible = false;
                        // The expected-date picker is disabled and unchecked, and its apply link
                        // turned off.
                        dtpExpectedDate.Enabled = false;
                        dtpExpectedDate.Checked = false;
                        lnbApply.Enabled = false;

                        //begin: save to recent list for future use
                        if (txtTN.Tag != null && txtTN.Tag.ToString().Trim().Length > 0)
                        {
                            SaveAndUpdate_RecentList(Convert.ToInt32(txtTN.Tag.ToString().Trim()));
                        }
                        //end: save to recent list for future use
                    }
                    // Returns iRetVal: 1 after full success, or the value of a later numbering
                    // call such as Update_Status; -1 after any failure.
                    return iRetVal;
                }
                else
                {
                    // Reached when recipient validation gave no rows: message M_1980 and a result
                    // of 1, with nothing sent to the gateway.
                    MessageBox.Show(WMsg.MsgManager.GetMessage((int)Nucleus_GateWay.Shared.MsgType.M_1980),
                        oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return 1;
                }
            }
            catch (Exception exp)
            {
                // Exceptions from the checks before the inner try, such as failed recipient
                // validation or a failed message-setting query, end here with a message, a log
                // entry and -1.
                iRetVal = -1;
                MsgBox(exp.Message);

                try { oTools.ErrorLog(exp.ToString(), exp.Message, "", this.Name, "Transmittal"); }
                catch { /* to be eaten */ }
            }
            // Reached only after the outer catch, since every path inside the try returns.
            return iRetVal;
        }
    }
}
