/*
 * Resolves a transmittal type for the transmittal form, either through the search dialog when no
 * code is given or by a direct query on the code, and then copies the chosen row into the form's
 * text boxes, lifecycle status, revision numbers, numbering template and distribution settings.
 * GetTransmittalType drives this and calls bindDistributionOption-style helpers, the grid and many
 * form fields such as sNumberingTemplateText, iLCSRevId and sNextLCSCode, so the values it leaves
 * behind are read by later steps. bindDistributionOption turns distribution document type codes
 * into a label list and keeps two copies of the options. CreatePDF_Client copies a stored file
 * locally, converts it to PDF, registers the PDF against the current transmittal and shows it in
 * the report list.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using Shared;
using Search;
using DevExpress.XtraGrid.Columns;
using Document;

namespace Transmittal
{
	public partial class frmTransmittal : System.Windows.Forms.Form
	{
        #region get Details

        /// <summary>
        /// To get the details about the Transmittal Type
        /// </summary>
        /// <param name="sTransTypeCode">TransmittalType code</param>
        /// <param name="iFromTrnsOrWS">0 from server else 1</param>
        /// <param name="iSelDocOrderId">seleted doc order_id</param>
        private void GetTransmittalType(string sTransTypeCode, int iFromTrnsOrWS = -1, bool bFromTransDocAdding = false, int iSelDocOrderId = -2)
        {
            // Filled either by the search dialog or by the direct query; the rest of the method
            // reads only its first table and first row.
            DataSet oDsTransType = null;
            DataSet oDsAgein = null;
            int iRetValue = -1;
            string sErrDesc = "";
            int iTemplateId = 0;
            string sTemplateText = string.Empty;
            string sTempExistingTransTypeText = string.Empty;
            Search.CommomSearch oSearch = new Search.CommomSearch(ref oTools);
            cTrans oTrans = new cTrans(ref oTools);
            DataSet oDs = new DataSet();
            DataTable oDt = new DataTable();
            DataView oView;

            int iLCSId = -1;
            int iOrderId = -1;
            string sNewRevisionNo = string.Empty;
            DevExpress.XtraGrid.Columns.GridColumn oGridColumn = null;
            try
            {
                // The type code shown before this call is kept so that a change of type can be
                // detected at the end and the custom characteristic values reset.
                sPrevTransmittalType = txtTT.Tag.ToString().Trim();
                // An empty code opens the search path, where the order id and flags passed to the
                // search are worked out first; a non-empty code skips to the direct query below.
                if (sTransTypeCode.Trim().Length < 1)
                {
                    // -2 marks "no order known yet"; later steps treat any value that is not above
                    // zero as no order.
                    int iOrderId1 = -2;
                    oSearch.CalledFromTransmittal = true;
                   oSearch.CalledFromTransmittal_Project_click = false;
                    oSearch.CalledFromTransmittal_WS_CRTRNS = false;

                    // 0 and 1 each set their own caller flag on the search object, and both take
                    // the order from txtON.Tag when it holds text.
                    if (iFromTrnsOrWS == 0)
                    {
                        if (txtON.Tag != null)
                            if (txtON.Tag.ToString().Trim().Length > 0)
                                iOrderId1 = oTools.ConvertToInt(txtON.Tag.ToString());
                        oSearch.CalledFromTransmittal_Project_click = true;

                    }
                    else
                    {
                        oSearch.CalledFromTransmittal_Project_click = false;
                    }

                    if (iFromTrnsOrWS == 1)
                    {
                        if (txtON.Tag != null)
                            if (txtON.Tag.ToString().Trim().Length > 0)
                                iOrderId1 = oTools.ConvertToInt(txtON.Tag.ToString());
                        oSearch.CalledFromTransmittal_WS_CRTRNS = true;

                    }
                    else
                    {
                        oSearch.CalledFromTransmittal_WS_CRTRNS = false;
                    }

                    // An order already on the form wins; otherwise the first document row with a
                    // positive ORDER_ID gives it. Example: rows with ORDER_ID 12, 12 and null give
                    // 12; rows that all have null or zero ORDER_ID give 0.
                    if (gcTransDocs.DataSource != null)
                    {
                        DataTable dtTemp = ((DataView)gcTransDocs.DataSource).ToTable();

                        if (txtON.Tag != null && txtON.Tag.ToString().Trim().Length > 0)
                            iOrderId1 = oTools.ConvertToInt(txtON.Tag.ToString());
                        else
                        {
                            if (dtTemp != null && dtTemp.Rows.Count > 0)
                            {
                                DataRow[] drRows = dtTemp.Select("ORDER_ID IS NOT NULL AND ORDER_ID > 0 ");
                                if (drRows != null && drRows.Length != 0)
                            {
                                iOrderId1 = oTools.ConvertToInt(drRows[0]["ORDER_ID"].ToString());
                                if (dtTemp.Rows.Count > 0 && iOrderId1 > 0)
                                {
                                    if (dtTemp.Select("ORDER_ID=" + iOrderId1).Length == drRows.Length)
                                    {
                                        iOrderId1 = oTools.ConvertToInt(drRows[0]["ORDER_ID"].ToString());

                                    }
                                }
                            }
                            else if (dtTemp.Rows.Count > 0 && !(iOrderId1 > 0))
                            {
                                iOrderId1 = 0;
                            }
                            }
                        }
                        // Tells the search whether documents are already attached, so it knows the
                        // transmittal is not empty.
                        if (dtTemp.Rows.Count > 0)
                            oSearch.HasDocument = true;
                        else
                            oSearch.HasDocument = false;
                    }
                    else
                    {
                        oSearch.HasDocument = false;
                        if (txtON.Tag != null && oTools.ConvertToInt(txtON.Tag.ToString()) > 0)
                            iOrderId1 = oTools.ConvertToInt(txtON.Tag.ToString());
                    }
                    oSearch.iTransOrder = iOrderId1;
                    // Category comes from the document details loaded for the workspace path when
                    // there are any, otherwise from the category combo.
                    if (oDsWSDocDetails != null && oDsWSDocDetails.Tables.Count > 0 && oDsWSDocDetails.Tables[0].Rows.Count > 0)
                        oSearch.iTransCategory = GetTransCategory(oDsWSDocDetails, ref sErrDesc);
                    else
                        oSearch.iTransCategory = oTools.ConvertToInt(cboTC.SelectedValue.ToString());
                    // Without an order the search runs unfiltered, or filtered by the selected
                    // document's order when documents are being added; with an order it is
                    // filtered by that order id.
                    if (!(iOrderId1 > 0))
                    {
                        if (bFromTransDocAdding)
                        {
                            if (txtTN.Tag != null && txtTN.Tag.ToString() != "")
                                oSearch.sTransCode = txtTT.Text.ToString();
                            // When called while adding documents the intermediate search screen is
                            // suppressed, so the lookup runs without asking the user.
                            oSearch.bShowIntermediateUI = !bFromTransDocAdding;
                            iRetValue = oSearch.Get_TransType(oTools.CompileSQL(iSelDocOrderId.ToString().Trim()), ref oDsTransType, ref sErrDesc);
                        }
                        else
                        {
                            if (bCallFromLCSSelection && txtTN.Tag != null && txtTN.Tag.ToString() != "")
                                oSearch.bCalledFromLCSSelectionForUpdation = true;
                            if (txtTN.Tag != null && txtTN.Tag.ToString() != "")
                            oSearch.sTransCode = txtTT.Text.ToString();
                        oSearch.bShowIntermediateUI = !bFromTransDocAdding;
                        iRetValue = oSearch.Get_TransType(ref oDsTransType, ref sErrDesc);
                        }

                    }
                    else
                    {
                        if (bCallFromLCSSelection && txtTN.Tag != null && txtTN.Tag.ToString() != "")
                        oSearch.bCalledFromLCSSelectionForUpdation = true;
                    if (txtTN.Tag != null && txtTN.Tag.ToString() != "")
                            oSearch.sTransCode = txtTT.Text.ToString();
                        oSearch.bShowIntermediateUI = !bFromTransDocAdding;
                        iRetValue = oSearch.Get_TransType(oTools.CompileSQL (iOrderId1.ToString().Trim()), ref oDsTransType, ref sErrDesc);

                    }
                        // iTransTypeExists becomes -1 when the search returned nothing and 1 when
                        // it returned a row.
                        if (!(oDsTransType != null && oDsTransType.Tables.Count > 0 && oDsTransType.Tables[0].Rows.Count > 0))
                        {
                            iTransTypeExists = -1;
                        }
                        else
                        if (oDsTransType != null && oDsTransType.Tables.Count > 0 && oDsTransType.Tables[0].Rows.Count > 0)
                        {
                            iTransTypeExists = 1;
                            string sTransTypecode = oDsTransType.Tables[0].Rows[0]["TRANS_CODE"].ToString();

                            //aging days
                            sSql = new string[1];
                            // Aging days come from the type master when there is no order, and
                            // from the order's own type settings when there is one.
                            if (!(iOrderId1 > 0))
                            {
                                sSql[0] = "*,SELECT AGING_DAYS FROM TRANSMITTAL_TYPE_MSTR WHERE TRANS_CODE= N'" + oTools.CompileSQL(sTransTypecode) + "'";
                            }else
                            {
                                sSql[0] = "*,SELECT AGING_DAYS FROM ORDER_TRANSMITTAL_TYPES WHERE ORDER_ID=" + iOrderId1.ToString() + " AND TRANS_TYPE_CODE= N'" + oTools.CompileSQL(sTransTypecode) + "'";
                            }
                            
                            iRetValue = oTools.GetData(oTools.Native, sSql, ref oDsAgein, ref sErrDesc);
                            // int.TryParse sets iAgeingDays to 0 when AGING_DAYS is null or not a
                            // number; when no row comes back the field keeps its earlier value.
                            if (oDsAgein != null && oDsAgein.Tables.Count > 0 && oDsAgein.Tables[0].Rows.Count > 0)
                                int.TryParse(oDsAgein.Tables[0].Rows[0]["AGING_DAYS"].ToString(), out iAgeingDays);
                        }
                }
                else
                {
                    string[] sSql = new string[1];
                    // Direct lookup by code; the outer joins still return the type when it has no
                    // template or no order series, leaving ORDER_ID and ORDER_NO empty.
                    sSql[0] = "*, SELECT 0 as ICHK, TRANSMITTAL_TYPE_MSTR.TRANS_TYPE_ID, TRANSMITTAL_TYPE_MSTR.TRANS_CODE, TRANSMITTAL_TYPE_MSTR.TRANS_DESC, TRANSMITTAL_TEMPLATE.TEMPLATE_ID, TRANSMITTAL_TEMPLATE.TEMPLATE_NAME, TRANSMITTAL_TEMPLATE.TEMPLATE_FILE_ID  ,ORDER_TRANS_SERIES.ORDER_ID,ORDER_MASTER.ORDER_NO  ,TRANSMITTAL_TYPE_MSTR.TRANS_TYPE_ID  FROM TRANSMITTAL_TEMPLATE RIGHT OUTER JOIN  TRANSMITTAL_TYPE_MSTR ON TRANSMITTAL_TEMPLATE.TEMPLATE_ID = TRANSMITTAL_TYPE_MSTR.TEMPLATE_ID  AND TRANSMITTAL_TYPE_MSTR.CATEGORY=0  LEFT JOIN  ORDER_TRANS_SERIES on TRANSMITTAL_TYPE_MSTR.TRANS_CODE=ORDER_TRANS_SERIES.TRANS_TYPE_CODE  LEFT JOIN ORDER_MASTER on ORDER_MASTER.ORDER_ID=ORDER_TRANS_SERIES.ORDER_ID WHERE TRANSMITTAL_TYPE_MSTR.TRANS_CODE =  N'" + oTools.CompileSQL(sTransTypeCode) + "'";
                    iRetValue = oTools.GetData(oTools.Native, sSql, ref oDsTransType, ref sErrDesc);

                }

                // The previous numbering template text is saved so the transmittal number can be
                // cleared later only when the template actually changes.
                if (sNumberingTemplateText != string.Empty)
                {
                    sTempExistingTransTypeText = sNumberingTemplateText;
                }

                // Nothing below runs unless the query succeeded and returned at least one row;
                // otherwise only the distribution steps after this block run.
                if (iRetValue == 1 && oDsTransType != null && oDsTransType.Tables.Count > 0 && oDsTransType.Tables[0].Rows.Count > 0)
                {
                    iNumberingTemplateId = 0;
                    sNumberingTemplateText = "";
                    string sTransCode = string.Empty;
                    // The code column can come back as TRANS_CODE or TRANS_TYPE_CODE, so the name
                    // is chosen from the columns present, with TRANS_CODE preferred.
                    if (oDsTransType.Tables[0].Columns.Contains("TRANS_CODE"))
                        sTransCode = "TRANS_CODE";
                    else if (oDsTransType.Tables[0].Columns.Contains("TRANS_TYPE_CODE"))
                        sTransCode = "TRANS_TYPE_CODE";

                    txtTT.Text = oDsTransType.Tables[0].Rows[0][sTransCode].ToString();

                    // The tag briefly holds the type id here; it is replaced by the type code
                    // further down, while AccessibleName keeps the id.
                    txtTT.Tag = oDsTransType.Tables[0].Rows[0]["TRANS_TYPE_ID"].ToString();
                    txtTT.AccessibleName = oDsTransType.Tables[0].Rows[0]["TRANS_TYPE_ID"].ToString();
                    
                    txtON.Text = oDsTransType.Tables[0].Rows[0]["ORDER_NO"].ToString();
                    txtON.Tag = oDsTransType.Tables[0].Rows[0]["ORDER_ID"].ToString();

                    // When this comparison differs and an order is shown, the numbering template
                    // and transmittal number are cleared and number generation disabled, unless
                    // this is an update started from lifecycle status selection on a transmittal
                    // that already has a number.
                    if (txtTT.Tag.ToString().Trim() != oDsTransType.Tables[0].Rows[0][sTransCode].ToString().Trim())
                    {
                        if (txtON.Tag != null && txtON.Tag.ToString() != string.Empty &&
                            txtON.Text != string.Empty)
                        {
                            if (!(bCallFromLCSSelection && txtTN.Tag != null && txtTN.Tag.ToString() != ""))
                            {
                                sNumberingTemplateText = string.Empty;
                                txtTN.Text = string.Empty;
                                btnGenerateTrnNo.Enabled = false;
                                mnuUseDeletedNos.Enabled = false;
                            }

                        }
                    }
                    // From here on txtTT.Tag holds the type code, which is what the comparison at
                    // the end of the method and the client doc number check use.
                    txtTT.Tag = oDsTransType.Tables[0].Rows[0][sTransCode].ToString();
                    // Lifecycle status is applied only when the row carries both a status code and
                    // description; otherwise the else branch below may clear the status.
                    if (oDsTransType.Tables[0].Columns.Contains("STATUS_CODE") && oDsTransType.Tables[0].Columns.Contains("STATUS_DESC") &&
                        oDsTransType.Tables[0].Rows[0]["STATUS_CODE"] != null && oDsTransType.Tables[0].Rows[0]["STATUS_CODE"].ToString() != "" &&
                        oDsTransType.Tables[0].Rows[0]["STATUS_DESC"] != null && oDsTransType.Tables[0].Rows[0]["STATUS_DESC"].ToString() != "")
                    {
                        txtLCS.Tag = oDsTransType.Tables[0].Rows[0]["STATUS_CODE"].ToString();
                        txtLCS.Text = oDsTransType.Tables[0].Rows[0]["STATUS_DESC"].ToString();

                        if (oDsTransType.Tables[0].Columns.Contains("STATUS_TYPE"))
                            if (oDsTransType.Tables[0].Rows[0]["STATUS_TYPE"] != null &&
                                oDsTransType.Tables[0].Rows[0]["STATUS_TYPE"].ToString() != "")
                                int.TryParse(oDsTransType.Tables[0].Rows[0]["STATUS_TYPE"].ToString(), out iLCSType);
                        bLCSSelected = true;
                        // A status different from the pending next status means revision numbers
                        // must be recomputed for every document; a matching one takes the simpler
                        // else branch.
                        if (sNextLCSCode != oDsTransType.Tables[0].Rows[0]["STATUS_CODE"].ToString())
                        {
                            string[] sArgName = new string[1];
                            int iLcsOrderId = -2;
                            if (txtON.Tag != null && txtON.Tag.ToString() != string.Empty)
                            {
                                iLcsOrderId = oTools.ConvertToInt(txtON.Tag.ToString());
                            }
                            // ISNULL lets an order-level revision series override the lifecycle
                            // master value. With no order iLcsOrderId stays -2, the left join
                            // matches nothing and the master values are used.
                            sArgName[0] = string.Format("*,Select isnull(ORDER_LCS.REV_SERIES_ID, LIFECYCLE_STATUS_MASTER.REV_SERIES_ID) as REV_SERIES_ID,  ISNULL(ORDER_LCS.USE_EXISTING_REV_SERIES,LIFECYCLE_STATUS_MASTER.USE_EXT_REV_SERIES) USE_EXT_REV_SERIES FROM  LIFECYCLE_STATUS_MASTER \r\n                                        left join ORDER_LCS on ORDER_LCS.STATUS_CODE=LIFECYCLE_STATUS_MASTER.STATUS_CODE AND  ORDER_ID={1}\r\n                                         WHERE LIFECYCLE_STATUS_MASTER.STATUS_CODE=N'{0}'", oTools.CompileSQL(txtLCS.Tag.ToString()), iLcsOrderId);

                            iRetValue = oTools.GetData(oTools.Native, sArgName, ref oDs, ref sErrDesc);

                            // A failed query is raised so the catch block below shows and logs it.
                            if (iRetValue != 1)
                            {
                                throw new Exception(sErrDesc);

                            }
                            if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                            {
                            // TryParse writes 0 into iLCSRevId when the value is null or not
                            // numeric; the use-existing flag is read only when the id is not
                            // negative.
                            int.TryParse(oDs.Tables[0].Rows[0]["REV_SERIES_ID"].ToString(), out iLCSRevId );
                            if (!(iLCSRevId < 0))
                            {
                                int.TryParse(oDs.Tables[0].Rows[0]["USE_EXT_REV_SERIES"].ToString(), out iLcsUseExs);
                            }
                            }
                            // The flag is only ever set to true here, never cleared, so it keeps a
                            // true value from earlier calls.
                            if (iLCSRevId > 0)
                            {
                                bLcsRevSeriesExists = true;
                            }

                        DocumentTools oDocTools = new DocumentTools(ref oTools);

                        // Pushes any in-progress cell edit into the data source before the grid's
                        // rows are copied.
                        gvTransmittalDocs.PostEditor();
                        int iFileId;
                        if (gvTransmittalDocs.RowCount > 0)
                        {
                            for (int i = 0; i < gvTransmittalDocs.SortedColumns.Count; i++)
                            {
                                oGridColumn = (DevExpress.XtraGrid.Columns.GridColumn)gvTransmittalDocs.SortedColumns[i];

                            }

                            // The grid's rows are copied into a new table and accepted, so later
                            // edits are made on the copy and rebound as a whole.
                            oView = (DataView)gvTransmittalDocs.DataSource;
                            oDt = oView.ToTable();
                            oDt.AcceptChanges();

                            // The column is added when missing so the fallback to the existing
                            // revision number below always has a column to read.
                            if (!oDt.Columns.Contains("EXT_LCS_USER_REV_NO"))
                            {
                                oDt.Columns.Add("EXT_LCS_USER_REV_NO", System.Type.GetType("System.String"));
                            }
                        }


                        int iResult = -1;
                        if (txtON.Tag != null && txtON.Tag.ToString().Length > 0)
                            iOrderId = System.Convert.ToInt32(txtON.Tag);


                        // When the grid has no rows oDt is still the empty table created at the
                        // top, so the loop does nothing and an empty table is bound below.
                        foreach (DataRow dRow in oDt.Rows)
                        {
                            if (oDt != null && oDt.Rows.Count > 0)
                            {
                                int.TryParse(dRow["USER_REV_SERIES_ID"].ToString(), out iLCSId);
                                // Rows with status "2" go through ChangeRevisionNumber first and
                                // are renumbered only when it returns 1. This applies when no
                                // series is set or the row's series matches; example: iLCSRevId 5
                                // and row series 7 sends the row to the else branch, which always
                                // renumbers.
                                if (dRow["USER_REV_NO_STATUS"].ToString().Equals("2") && (iLCSRevId <= 0 || iLCSRevId == iLCSId))
                                {
                                    iFileId = -1;
                                    iResult = -1;
                                    int.TryParse(dRow["IDOC_ID"].ToString(), out iFileId);
                                    iResult = ChangeRevisionNumber(iFileId);
                                    if (iResult == 1)
                                    {
                                        // iLCSRevId is passed both as an input and by ref, so a
                                        // series id returned for one row is used as input for the
                                        // rows after it.
                                        oDocTools.GetRevisionSeries(dRow, iLcsUseExs, oTools.CompileSQL(txtLCS.Tag.ToString()).Trim(), iOrderId,
                                        iLCSRevId, ref sNewRevisionNo, ref iLCSRevId);
                                        // A returned number together with a positive series resets
                                        // the row's status to 0.
                                        if (sNewRevisionNo.Length > 0 && iLCSRevId > 0)
                                            dRow["USER_REV_NO_STATUS"] = 0;
                                        // An empty generated number falls back to the row's
                                        // existing number in EXT_LCS_USER_REV_NO.
                                        if (!(oTools.CompileSQL(sNewRevisionNo).Length > 0))
                                        {
                                            sNewRevisionNo = dRow["EXT_LCS_USER_REV_NO"].ToString();
                                        }
                                        dRow["USER_REV_NO_VALUE"] = sNewRevisionNo;
                                    }
                                }
                                else
                                {
                                    oDocTools.GetRevisionSeries(dRow, iLcsUseExs, oTools.CompileSQL(txtLCS.Tag.ToString()).Trim(), iOrderId,
                                        iLCSRevId, ref sNewRevisionNo, ref iLCSRevId);
                                    if (sNewRevisionNo.Length > 0 && iLCSRevId > 0)
                                        dRow["USER_REV_NO_STATUS"] = 0;
                                    if (!(oTools.CompileSQL(sNewRevisionNo).Length > 0))
                                    {
                                        sNewRevisionNo = dRow["EXT_LCS_USER_REV_NO"].ToString();
                                    }
                                    dRow["USER_REV_NO_VALUE"] = sNewRevisionNo;
                                }

                            }

                        }
                        }
                        else
                        {
                            // Status unchanged from the pending next status: every document gets
                            // the pending revision number and status 2, and the status fields are
                            // reloaded from the row.
                            gvTransmittalDocs.PostEditor();
                            oView = (DataView)gvTransmittalDocs.DataSource;
                            oDt = oView.ToTable();
                            oDt.AcceptChanges();

                            foreach (DataRow dRow in oDt.Rows)
                            {
                                dRow["USER_REV_NO_VALUE"] = sNextLcsRevNo;
                                dRow["USER_REV_NO_STATUS"] = 2;

                            }

                            iLCSType = System.Convert.ToInt32(oDsTransType.Tables[0].Rows[0]["STATUS_TYPE"].ToString());
                            txtLCS.Tag = oDsTransType.Tables[0].Rows[0]["STATUS_CODE"].ToString();
                            txtLCS.Text = oDsTransType.Tables[0].Rows[0]["STATUS_DESC"].ToString();
                        }


                        // The rebuilt table replaces the grid's data source, so rows added to the
                        // grid's earlier view are not carried over.
                        oDt.AcceptChanges();
                        gcTransDocs.DataSource = oDt.DefaultView;


                        string trnstypecode = string.Empty;
                        if (oDsTransType.Tables[0].Columns.Contains("TRANS_CODE"))
                            trnstypecode = oDsTransType.Tables[0].Rows[0]["TRANS_CODE"].ToString().Trim();
                        else if (oDsTransType.Tables[0].Columns.Contains("TRANS_TYPE_CODE"))
                            trnstypecode = oDsTransType.Tables[0].Rows[0]["TRANS_TYPE_CODE"].ToString().Trim();
                        // When the row gave a code but the type box stayed empty, the method calls
                        // itself with that code, which takes the direct-query path.
                        if (trnstypecode.Trim().Length > 0 && txtTT.Text.ToString().Length < 1)
                            GetTransmittalType(trnstypecode, -1, false, -2);
                        iSavePending = 1;

                        //Assign UsersList Picked From LCS
                        FillUsersListBasedOnLCS();

                            BindRevisionSeries();

                    }
                    else
                    {
                        // With no pending next status, a status shown in the box is cleared and
                        // iLCSType set to -1.
                        if ((sNextLCSCode == string.Empty || sNextLCSCode=="" ) && sNextLCSCode != txtLCS.Text)
                        {
                            iLCSType = -1;
                            txtLCS.Tag = string.Empty;
                            txtLCS.Text = string.Empty;
                        }
                    }

                    // A numbering template found for the type enables number generation; the
                    // current number is cleared only when a template was set before and its text
                    // differs.
                    iRetValue = SelTranSeriesAuto(ref iTemplateId, ref sTemplateText, ref sErrDesc);

                    if (iRetValue == 1 && sTemplateText.Trim() != "")
                    {
                        iNumberingTemplateId = iTemplateId;
                        sNumberingTemplateText = sTemplateText;
                        if (sTempExistingTransTypeText != string.Empty && sTempExistingTransTypeText != sTemplateText)
                        {
                            txtTN.Text = string.Empty;
                        }
                        btnGenerateTrnNo.Enabled = true;
                        mnuUseDeletedNos.Enabled = true;


                    }



                    // Any return other than 1, including an error, leaves client document numbers
                    // optional.
                    iRetValue = oTrans.GetClientDocNoMandatoryForTransType(txtON.Tag.ToString().Trim(), txtTT.Tag.ToString().Trim(), iTemplateId,
                        ref sErrDesc);
                    if (iRetValue == 1)
                    {
                        iClientDocNoMandatory = 1;
                    }
                    else
                    {
                        iClientDocNoMandatory = 0;
                    }
                    // The number box is cleared and locked unless this is an update from lifecycle
                    // status selection on a transmittal that already has a number.
                    if (!(bCallFromLCSSelection && txtTN.Tag != null && txtTN.Tag.ToString() != ""))
                    {
                    txtTN.Text = string.Empty;
                    txtTN.ReadOnly = true;
                    }
                    iSavePending = 1;
                    FillDetailsBasedOnTransmittlType(oDsTransType);
                }
                // These steps run whether or not a type was found: distribution is enabled and the
                // distribution list rebuilt from the grid's current documents.
                EnableDistributionAndSendOnRelease(true);
                if (gcTransDocs != null && gcTransDocs.DataSource != null)
                {
                    DataSet oDsDocConversion = new DataSet();
                    DataTable dtTemp = ((DataView)gcTransDocs.DataSource).ToTable();
                    // An empty grid adds no table, so BindDistributionList gets an empty DataSet.
                    if (dtTemp != null && dtTemp.Rows.Count > 0) oDsDocConversion.Tables.Add(dtTemp);
                    BindDistributionList(oDsDocConversion);
                }
                if (txtDistributionList.Text.Length < 1)
                {
                    btnDistributionList.Enabled = true;
                }

                // A different type code from the one captured at the start discards the custom
                // characteristic values entered for the old type.
                if (sPrevTransmittalType != txtTT.Tag.ToString().Trim())
                {
                    oDsCustomCharValues = new DataSet();
                }

            }
            catch (Exception ex)
            {
                // Any failure in the steps above stops the remaining steps, shows the message with
                // the exception text and tries to log it; a failing log call is ignored.
                MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4357"), 1900012, true) + ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch { }
            }
            oSearch = null;
        }


        /// <summary>
        /// Returns a comma-separated list of labels for the rows' DOC_TYPE codes in row order,
        /// skipping unknown codes and repeating duplicates. Example: codes "1", "6", "99" give
        /// "Documents,Attachments". With no rows it returns an empty string and leaves both stored
        /// copies unchanged.
        /// </summary>
        private string bindDistributionOption(DataSet oDsOpn)
        {
            string sDistnDocTypeList = string.Empty;
            try
            {
                int iRowIndex = 0;

                if (oDsOpn != null && oDsOpn.Tables.Count > 0 && oDsOpn.Tables[0].Rows.Count > 0)
                {
                    iRowIndex = 0;
                    

                    for (iRowIndex = 0; iRowIndex < oDsOpn.Tables[0].Rows.Count; iRowIndex++)
                    {
                        switch (oDsOpn.Tables[0].Rows[iRowIndex]["DOC_TYPE"].ToString())
                        {
                            // "-1" maps to reference documents; each case appends its label after
                            // a comma unless the list is still empty.
                            case "-1":

                                if (sDistnDocTypeList.Length > 0)
                                    sDistnDocTypeList = sDistnDocTypeList + ",Reference Documents";
                                else
                                    sDistnDocTypeList = "Reference Documents";
                                break;

                            case "18":
                                if (sDistnDocTypeList.Length > 0)
                                    sDistnDocTypeList = sDistnDocTypeList + ",Transmittal Attachments";
                                else
                                    sDistnDocTypeList = "Transmittal Attachments";
                                break;

                            case "3":
                                if (sDistnDocTypeList.Length > 0)
                                    sDistnDocTypeList = sDistnDocTypeList + ",Squad Check Comments";
                                else
                                    sDistnDocTypeList = "Squad Check Comments";
                                break;

                            case "5":
                                if (sDistnDocTypeList.Length > 0)
                                    sDistnDocTypeList = sDistnDocTypeList + ",Client Comments";
                                else
                                    sDistnDocTypeList = "Client Comments";
                                break;

                            case "7":
                                if (sDistnDocTypeList.Length > 0)
                                    sDistnDocTypeList = sDistnDocTypeList + ",Comments";
                                else
                                    sDistnDocTypeList = "Comments";

                                break;
                            case "6":
                                if (sDistnDocTypeList.Length > 0)
                                    sDistnDocTypeList = sDistnDocTypeList + ",Attachments";
                                else
                                    sDistnDocTypeList = "Attachments";
                                break;

                            case "8":
                                if (sDistnDocTypeList.Length > 0)
                                    sDistnDocTypeList = sDistnDocTypeList + ",Specter";
                                else
                                    sDistnDocTypeList = "Specter";
                                break;

                            case "9":
                                if (sDistnDocTypeList.Length > 0)
                                    sDistnDocTypeList = sDistnDocTypeList + ",Markups";
                                else
                                    sDistnDocTypeList = "Markups";
                                break;

                            case "1":
                                if (sDistnDocTypeList.Length > 0)
                                    sDistnDocTypeList = sDistnDocTypeList + ",Documents";
                                else
                                    sDistnDocTypeList = "Documents";
                                break;
                        }
                    }

                    // Keeps a copy of the options with row state columns added; the copy in
                    // oDsDitnNew is left as received.
                    oDsDitnOrginal = oDsOpn.Copy();
                    int iDitnId = 0;
                    // A transmittal number on screen with a numeric tag marks an existing
                    // transmittal; a tag that is not numeric throws and goes to the catch block.
                    if (txtTN.Text.Length > 0 && txtTN.Tag != null)
                    {
                        if (txtTN.Tag.ToString().Length > 0)
                            iDitnId = Convert.ToInt32(oTools.CompileSQL(txtTN.Tag.ToString()));
                    }
                    // For a new transmittal the added ID column defaults to 0 and UPDATE to "A";
                    // for an existing one ID defaults to the transmittal id and UPDATE to "O".
                    // Adding a column with a DefaultValue fills the rows already in the table, so
                    // every current row takes these values.
                    if (iDitnId == 0)
                    {
                        if (!oDsDitnOrginal.Tables[0].Columns.Contains("ID"))
                        {
                            DataColumn dCol = new DataColumn();
                            dCol.ColumnName = "ID";
                            dCol.DataType = typeof(Int32);
                            dCol.DefaultValue = 0;
                            oDsDitnOrginal.Tables[0].Columns.Add(dCol);
                        }

                        if (!oDsDitnOrginal.Tables[0].Columns.Contains("UPDATE"))
                        {
                            DataColumn dCol = new DataColumn();
                            dCol.ColumnName = "UPDATE";
                            dCol.DataType = typeof(string);
                            dCol.DefaultValue = "A";
                            oDsDitnOrginal.Tables[0].Columns.Add(dCol);
                        }
                    }
                    else
                    {
                        if (!oDsDitnOrginal.Tables[0].Columns.Contains("ID"))
                        {
                            DataColumn dCol = new DataColumn();
                            dCol.ColumnName = "ID";
                            dCol.DataType = typeof(Int32);
                            dCol.DefaultValue = iDitnId;
                            oDsDitnOrginal.Tables[0].Columns.Add(dCol);
                        }

                        if (!oDsDitnOrginal.Tables[0].Columns.Contains("UPDATE"))
                        {
                            DataColumn dCol = new DataColumn();
                            dCol.ColumnName = "UPDATE";
                            dCol.DataType = typeof(string);
                            dCol.DefaultValue = "O";
                            oDsDitnOrginal.Tables[0].Columns.Add(dCol);
                        }
                    }

                    oDsDitnNew = new DataSet();
                    oDsDitnNew = oDsOpn.Copy();
                }
                return sDistnDocTypeList;
            }
            catch (Exception ex)
            {
                // On failure the message is shown, logging is attempted, and the labels built so
                // far are returned.
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "bindDistributionOption", this.Name, "frmTransmittalFunctions");
                }
                catch { }

                return sDistnDocTypeList;
            }
            finally
            {
            }

        }
        #endregion


        /// <summary>
        /// Converts the file to PDF and attaches it to the transmittal
        /// </summary>
        private int CreatePDF_Client(int iFileId, ref string sErr)
        {
            // Stays -1 on any failure; exceptions are swallowed and sErr keeps the text of the
            // failing step.
            int iRetVal = -1;

            string[] args = new string[1];
            string sDocName = string.Empty;
            string sInPath = string.Empty;
            DataSet dsData = new DataSet();
            AppLink.WrenchPDFLink WPLink = new AppLink.WrenchPDFLink(ref oTools);
            FileManager.FileManager FMLink = new FileManager.FileManager(ref oTools);
            Utilities.DocumentTools Doctools = new Utilities.DocumentTools(ref oTools);
            string sPDFPhysicalLocation = string.Empty;
            string sTargetFile = string.Empty;
            try
            {
                // Looks up the stored file's original name, which becomes the name of the local
                // copy.
                args[0] = "*,SELECT ORIGINAL_F_NAME FROM FILE_INDEX WHERE FILE_ID =  N'" + iFileId.ToString() + "'";

                iRetVal = oTools.GetData(oTools.Native, args, ref dsData, ref sErr);
                if (iRetVal < 1)
                    throw new Exception(sErr);
                if (dsData != null && dsData.Tables.Count > 0 && dsData.Tables[0].Rows.Count > 0)
                    sDocName = dsData.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString().Trim();
                else
                    throw new Exception("Dataset empty.");

                // Prepare IN and OUT folders if they do not exist.
                iRetVal = Doctools.PrepareFileFolders(ref sErr);

                // Document IN location = application startup path + IN
                sInPath = System.IO.Path.Combine(Application.StartupPath, "IN");

                // The local copy goes into the IN folder under the application startup path.
                sTargetFile = System.IO.Path.Combine(sInPath, sDocName);

                if (!System.IO.File.Exists(sInPath))
                {
                    iRetVal = FMLink.Copy(iFileId, sTargetFile, ref sErr, 0);
                    if (iRetVal < 1)
                        throw new Exception(sErr);
                }

                // sPDFPhysicalLocation receives the path of the converted PDF, which is then
                // registered as a new transmittal file.
                iRetVal = WPLink.ConvertToPDF(sTargetFile, iFileId, ref sPDFPhysicalLocation, ref sErr);
                if (iRetVal < 1)
                    throw new Exception(sErr);

                // iFileId is passed by ref, so after this call the value given to UpdateFileID and
                // put in the report row may be the id returned for the PDF.
                if (Doctools.Add_File(ref iFileId, sPDFPhysicalLocation, ref sErr, NucleusEnumerators.Document.DocumentType.Transmittal) > 0)
                {

                    // Links the file to the transmittal whose id is held in txtTN.Tag; only -1
                    // counts as failure here.
                    iRetVal = UpdateFileID(System.Convert.ToInt32(txtTN.Tag.ToString()), iFileId, false, ref sErr);
                    if (iRetVal == -1)
                    {
                        throw new Exception(sErr);
                    }
                    // Builds a one-row table with the transmittal id, PDF path and file id and
                    // binds it to the report list; errors in this display step are ignored and do
                    // not change the result.
                    try
                    {
                        DataTable oDt = new DataTable();
                        oDsFile = new DataSet();

                        oDt.Columns.Add(new DataColumn("TRANS_ID", typeof(int)));
                        oDt.Columns.Add(new DataColumn("ORIGINAL_F_NAME", typeof(string)));
                        oDt.Columns.Add(new DataColumn("FILE_ID", typeof(int)));
                        oDsFile.Tables.Add(oDt);
                        oDsFile.AcceptChanges();
                        DataRow dRow = oDt.NewRow();
                        dRow["TRANS_ID"] = Convert.ToInt32(txtTN.Tag.ToString());
                        dRow["ORIGINAL_F_NAME"] = sPDFPhysicalLocation;
                        dRow["FILE_ID"] = iFileId;
                        oDt.Rows.Add(dRow);
                        oDsFile.Merge(oDt);
                        oDsFile.AcceptChanges();
                        xtlReport.DataSource = null;
                        xtlReport.DataSource = oDsFile.Tables[0].DefaultView;
                        xtlReport.KeyFieldName = "TRANS_ID";
                    }
                    catch { }
                }
                else
                    throw new Exception(sErr);

                // Reached only when every step above succeeded.
                iRetVal = 1;
            }
            catch (Exception)
            {
                iRetVal = -1;
            }
            return iRetVal;
        }
    }
}
