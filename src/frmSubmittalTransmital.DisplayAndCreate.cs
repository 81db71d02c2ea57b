/*
 * Loads, creates and edits submittals in the submittal/transmittal window, and holds the helpers
 * these steps share. DisplaySubmittal asks the server for a submittal's header, files and
 * recipients, resets the screen, and fills the controls. CreateSubmittal validates the screen,
 * uploads the files, fills the empty input tables from GetSchema and sends them in one call, then
 * shows the new submittal through DisplaySubmittal. The fields iSubmittalID, iOrderID,
 * oDsSubmittalDet (file rows), oDsCustomCharValues (property values) and iSavePending are shared
 * across these methods. GetSubmittalType chooses the type and numbering template,
 * GenerateSubmittalRefNo builds the number and fills oDsUpdateNumGenFlag, and CreateSubmittal
 * marks that number used only after the submittal exists. LoadLovMasterDetails must have filled
 * oDsLovMasterDetails before LoadLovItems can offer any list values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Transmittal
{
    public partial class frmSubmittalTransmital : Form
    {
        #region Submittal operations
        /// <summary>
        /// Loads the submittal iSubmittalID (header, files, recipients) into the window in view mode.
        /// Does nothing while no submittal is chosen.
        /// </summary>
        private void DisplaySubmittal()
        {
            Nucleus_GateWay.cSubmittal oSubmittal = new Nucleus_GateWay.cSubmittal(ref oTools);
            List<Shared.NucleusEnumerators.Submittal.SubmittalProperties> oProps = new List<Shared.NucleusEnumerators.Submittal.SubmittalProperties>();
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            // Stays -1 unless IsReportAttached sets it through its ref parameter.
            int iFileId = -1;
            try
            {
                // A zero or negative id means no submittal is chosen, so the screen is left as it
                // is.
                if (iSubmittalID <= 0) return;
                // Header, file and recipient parts are requested together so that one server call
                // fills every part of the screen.
                oProps.Add(Shared.NucleusEnumerators.Submittal.SubmittalProperties.SUBMITTAL_HEADER);
                oProps.Add(Shared.NucleusEnumerators.Submittal.SubmittalProperties.FILE_DETAILS);
                oProps.Add(Shared.NucleusEnumerators.Submittal.SubmittalProperties.REPICENT_DETAILS);
                // A failed call, a missing dataset and an empty header all become one exception
                // carrying sErr, and the catch shows its text through MsgBox.
                if (oSubmittal.GetSubmittalDetails(iSubmittalID, oProps, ref oDs, ref sErr) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success
                    || oDs == null || !oDs.Tables.Contains("SUBMITTAL_HEADER") || oDs.Tables["SUBMITTAL_HEADER"].Rows.Count == 0)
                    throw new Exception(sErr);

                // The id is kept in a local across ClearScreen and written back afterwards, so
                // whatever the reset does to the field, the submittal just loaded stays current.
                int iId = iSubmittalID;
                ClearScreen();
                iSubmittalID = iId;
                // The whole loaded dataset is kept; RefreshGrid, CreateSubmittal and
                // DisplaySubmittalAfterReplace later work on its FILE_DETAILS table.
                oDsSubmittalDet = oDs;
                DataRow oDrH = oDs.Tables["SUBMITTAL_HEADER"].Rows[0];
                // hv gives DBNull for a header column the server did not send, so each ToString
                // below yields an empty string instead of throwing.
                Func<string, object> hv = c => oDrH.Table.Columns.Contains(c) ? oDrH[c] : DBNull.Value;

                txtSubmittalNo.Text = hv("SUBMITTAL_REF_NO").ToString();
                txtSubmittalNo.Tag = iSubmittalID.ToString();
                txtDescription.Text = hv("SUBMITTAL_DESC").ToString();
                txtTransimttalReference.Text = hv("EXT_AGENCY_TRN_NO").ToString();
                txtOrderNo.Text = hv("ORDER_NO").ToString();
                // The order id is kept both in the Tag and in iOrderID; the type pick, the list
                // values and the recipient search read it from there.
                txtOrderNo.Tag = hv("ORDER_ID").ToString();
                iOrderID = oTools.ConvertToInt(hv("ORDER_ID").ToString());
                txtSumbittalType.Text = hv("SUBMITTAL_TYPE").ToString();
                // Tag keeps the type code, which CreateSubmittal sends as SUBMITTAL_TYPE.
                // AccessibleName keeps the type id found among category 1 types, or -1, and
                // LoadCustomProperties reads it.
                txtSumbittalType.Tag = txtSumbittalType.Text;
                txtSumbittalType.AccessibleName = GetSubmittalTypeId(txtSumbittalType.Text).ToString();
                iStatus = oTools.ConvertToInt(hv("SUBMITTAL_STATUS").ToString());
                txtStatus.Tag = iStatus;
                // The status number is shown as the name of the matching TransmittalStatus member
                // in upper case; a number with no member shows as the number itself.
                txtStatus.Text = ((Shared.Strings.TransmittalStatus)iStatus).ToString().ToUpper();
                txtCreatedBy.Text = hv("CREATED_BY").ToString();
                txtSubmittedBy.Text = hv("SUBMITTED_BY").ToString();
                txtCompletedBy.Text = hv("COMPLETED_BY").ToString();
                // ShowDate leaves a picker blank when the date is empty or null.
                ShowDate(dtpCreatedOn, hv("CREATED_ON"));
                ShowDate(dtpSubmitted, hv("SUBMITTED_ON"));
                ShowDate(dtpCompletedOn, hv("COMPLETED_ON"));

                if (oDs.Tables.Contains("RECIPIENT_DETAILS"))
                {
                    foreach (DataRow oDr in oDs.Tables["RECIPIENT_DETAILS"].Rows)
                    {
                        // Rows whose IS_WRENCH_USER is "0", and tables without USER_NAME, show
                        // only the login followed by "; "; other rows show "login(name);".
                        string sName = oDr["IS_WRENCH_USER"].ToString() == "0" || !oDr.Table.Columns.Contains("USER_NAME") ? oDr["LOGIN_NAME"] + "; " : oDr["LOGIN_NAME"] + "(" + oDr["USER_NAME"] + ");";
                        // RECIPIENT_TYPE sends each name to the To, CC or distribution box; a row
                        // with any other type is not shown.
                        int iType = oTools.ConvertToInt(oDr["RECIPIENT_TYPE"].ToString());
                        if (iType == (int)Shared.NucleusEnumerators.UserType.To) txtToUers.Text += sName;
                        else if (iType == (int)Shared.NucleusEnumerators.UserType.CC) txtCCUsers.Text += sName;
                        else if (iType == (int)Shared.NucleusEnumerators.UserType.DistributionList) txtDisUser.Text += sName;
                    }
                }
                // An empty FILE_DETAILS table is added when the server sent none, so the grid is
                // still bound and EnsureFileColumns gives that table its columns.
                if (!oDs.Tables.Contains("FILE_DETAILS")) oDs.Tables.Add("FILE_DETAILS");
                BindFileDetails(oDs.Tables["FILE_DETAILS"]);

                // A report row is added only when a report file is attached. AcceptChanges then
                // marks it as unchanged, with ROW_STATUS "O" for an existing file.
                GenerateReportTable();
                if (IsReportAttached(ref iFileId))
                {
                    DataRow oDrRep = oDtReport.NewRow();
                    oDrRep["FILE_ID"] = iFileId;
                    oDrRep["ORIGINAL_F_NAME"] = hv("REPORT_FILE_NAME").ToString();
                    oDrRep["ROW_STATUS"] = "O";
                    oDtReport.Rows.Add(oDrRep);
                    oDtReport.AcceptChanges();
                }
                xtlReport.DataSource = oDtReport.DefaultView;

                // Runs after the header is shown, because LoadCustomProperties reads the type id
                // from AccessibleName and the values of iSubmittalID.
                LoadCustomProperties();
                GetLovValuesToSubmittal(iSubmittalID);
                EnableDisable(1);
                // A freshly loaded submittal has nothing unsaved; the pick methods set this back
                // to 1.
                iSavePending = 0;
            }
            catch (Exception ex)
            {
                MsgBox(ex.Message);
                // The inner try keeps a failing log call from raising a second exception out of
                // the handler.
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "DisplaySubmittal", this.Name, "Submittal"); }
                catch { }
            }
        }

        /// <summary>
        /// After several files were replaced, shows the reloaded FILE_DETAILS again with the same
        /// filter, sort and check column.
        /// </summary>
        private void DisplaySubmittalAfterReplace()
        {
            try
            {
                // Rebinding applies the ROW_STATUS filter and the file-name sort again and clears
                // every CHK mark.
                if (oDsSubmittalDet != null && oDsSubmittalDet.Tables.Contains("FILE_DETAILS"))
                    BindFileDetails(oDsSubmittalDet.Tables["FILE_DETAILS"]);
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "DisplaySubmittalAfterReplace", this.Name, "Submittal"); }
                catch { }
            }
        }

        /// <summary>
        /// Reloads only the file rows of the saved submittal from the server, keeping the mode.
        /// </summary>
        private void RefreshGrid()
        {
            Nucleus_GateWay.cSubmittal oSubmittal = new Nucleus_GateWay.cSubmittal(ref oTools);
            List<Shared.NucleusEnumerators.Submittal.SubmittalProperties> oProps = new List<Shared.NucleusEnumerators.Submittal.SubmittalProperties>();
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            try
            {
                // A submittal not yet saved has no file rows on the server to reload.
                if (iSubmittalID <= 0) return;
                oProps.Add(Shared.NucleusEnumerators.Submittal.SubmittalProperties.FILE_DETAILS);
                if (oSubmittal.GetSubmittalDetails(iSubmittalID, oProps, ref oDs, ref sErr) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                    throw new Exception(sErr);
                // When the server sends no FILE_DETAILS table, the grid keeps the rows it already
                // shows.
                if (oDs == null || !oDs.Tables.Contains("FILE_DETAILS")) return;
                DataTable dtFiles = oDs.Tables["FILE_DETAILS"];
                // The table is taken out of its own dataset first, because a DataTable can belong
                // to only one DataSet and adding it elsewhere would throw.
                oDs.Tables.Remove(dtFiles);
                // The old file table is replaced, so every later read of oDsSubmittalDet sees the
                // reloaded rows.
                if (oDsSubmittalDet.Tables.Contains("FILE_DETAILS")) oDsSubmittalDet.Tables.Remove("FILE_DETAILS");
                oDsSubmittalDet.Tables.Add(dtFiles);
                BindFileDetails(dtFiles);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "RefreshGrid", this.Name, "Submittal"); }
                catch { }
            }
        }

        /// <summary>
        /// Creates the submittal shown on the screen: validates it, uploads the added files and
        /// sends header, recipients, files and custom properties in one CreateSubmittals call.
        /// </summary>
        private void CreateSubmittal()
        {
            Nucleus_GateWay.cSubmittal oSubmittal = new Nucleus_GateWay.cSubmittal(ref oTools);
            DataSet oDsUsers = new DataSet();
            DataSet odsData = new DataSet();
            string sErr = string.Empty;
            DataRow oDr = null;
            try
            {
                // PostEditor commits a cell still being edited in each grid, so its value is in
                // the tables read below.
                gvSubmittal.PostEditor();
                gvCustom.PostEditor();
                // Validate also fills oDsUsers with the recipients; its CC column carries each
                // recipient's type, read in the loop below.
                if (Validate(ref oDsUsers) != 1) return;
                // When no file table has been loaded yet, GetDetailsDatasource is called before
                // FILE_DETAILS is read.
                if (oDsSubmittalDet == null || !oDsSubmittalDet.Tables.Contains("FILE_DETAILS")) GetDetailsDatasource();
                DataTable dtFiles = oDsSubmittalDet.Tables["FILE_DETAILS"];
                // Columns the rows below read are added when missing. AcceptChanges clears the row
                // states; the filters below go by the ROW_STATUS column, not by RowState.
                EnsureFileColumns(dtFiles);
                dtFiles.AcceptChanges();
                // GetSchema returns the empty input tables that the loops below fill: INPUT_MAIN,
                // the recipient and file tables, and SUBMITTAL_CUSTOM_PROPERTY.
                if (oSubmittal.GetSchema(Shared.NucleusEnumerators.Submittal.Operations.CreateSubmittals, ref odsData, ref sErr) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                Cursor.Current = Cursors.WaitCursor;
                // Rows marked 'D' are neither uploaded nor sent. The upload runs only when at
                // least one other row is left, and a failed upload ends the call, with the finally
                // block resetting the cursor.
                if (dtFiles.Select("ROW_STATUS<>'D'").Length > 0 && FileUpload(ref dtFiles) != 1) return;

                oDr = odsData.Tables["INPUT_MAIN"].NewRow();
                oDr["PROCESS_ID"] = (int)Shared.NucleusEnumerators.ProcessId.Default;
                oDr["ORDER_ID"] = iOrderID;
                oDr["SUBMITTAL_REF_NO"] = txtSubmittalNo.Text.Trim();
                oDr["SUBMITTAL_DESC"] = txtDescription.Text;
                oDr["EXT_AGENCY_TRN_NO"] = txtTransimttalReference.Text.Trim();
                // The Tag holds the type code set by DisplaySubmittal or GetSubmittalType, not the
                // displayed text.
                oDr["SUBMITTAL_TYPE"] = txtSumbittalType.Tag;
                odsData.Tables["INPUT_MAIN"].Rows.Add(oDr);

                foreach (DataRow oDrUser in oDsUsers.Tables[0].Rows)
                {
                    oDr = odsData.Tables["INPUT_SUBMITTAL_RECIPIENTS_ADD"].NewRow();
                    oDr["PROCESS_ID"] = (int)Shared.NucleusEnumerators.ProcessId.Default;
                    oDr["LOGIN_NAME"] = oDrUser["LOGIN_NAME"];
                    oDr["RECIPIENT_TYPE"] = oDrUser["CC"];
                    odsData.Tables["INPUT_SUBMITTAL_RECIPIENTS_ADD"].Rows.Add(oDr);
                }
                // Uses the same filter as the upload, so only the rows that were uploaded are
                // sent.
                foreach (DataRow oDrFile in dtFiles.Select("ROW_STATUS<>'D'"))
                {
                    oDr = odsData.Tables["INPUT_SUBMITTAL_FILES_ADD"].NewRow();
                    oDr["PROCESS_ID"] = (int)Shared.NucleusEnumerators.ProcessId.Default;
                    oDr["FILE_URL"] = oDrFile["FILE_URL"];
                    oDr["SOURCE_LOCATION"] = oDrFile["SOURCE_LOCATION"];
                    oDr["FILE_NAME"] = oDrFile["ORIGINAL_F_NAME"];
                    oDr["IS_ENCRYPTED"] = oDrFile["IS_ENCRYPTED"];
                    oDr["REMARKS"] = oDrFile["REMARKS"];
                    // SUBMITTAL_DOC_TYPE_ID is copied only when the schema has that column.
                    if (oDr.Table.Columns.Contains("SUBMITTAL_DOC_TYPE_ID")) oDr["SUBMITTAL_DOC_TYPE_ID"] = oDrFile["SUBMITTAL_DOC_TYPE_ID"];
                    odsData.Tables["INPUT_SUBMITTAL_FILES_ADD"].Rows.Add(oDr);
                }
                if (oDsCustomCharValues != null && oDsCustomCharValues.Tables.Count > 0)
                {
                    foreach (DataRow oDrChar in oDsCustomCharValues.Tables[0].Rows)
                    {
                        string sValue = oDrChar["CHAR_VALUE"].ToString();
                        oDr = odsData.Tables["SUBMITTAL_CUSTOM_PROPERTY"].NewRow();
                        oDr["PROCESS_ID"] = (int)Shared.NucleusEnumerators.ProcessId.Default;
                        oDr["OBJECT_TYPE"] = (int)Shared.NucleusEnumerators.Submittal.ObjectType.SUBMITTALS;
                        oDr["CHAR_FIELD"] = oDrChar["FIELD_NAME"].ToString();
                        // A non-empty date property (DATA_TYPE "3") is parsed in the current
                        // culture and sent in the fixed form yyyy/MM/dd HH:mm, written with en-US.
                        if (oDrChar["DATA_TYPE"].ToString().Trim() == "3" && sValue.Trim().Length > 0)
                            sValue = Convert.ToDateTime(sValue).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                        oDr["CHAR_VALUE"] = sValue;
                        // LOV_IDs may hold a comma list; only its first id is sent, so "12,15"
                        // sends 12.
                        if (oDrChar["LOV_IDs"].ToString().Trim().Length > 0) oDr["LOV_ID"] = oDrChar["LOV_IDs"].ToString().Split(',')[0];
                        odsData.Tables["SUBMITTAL_CUSTOM_PROPERTY"].Rows.Add(oDr);
                    }
                }
                // Header, recipients, files and properties are created in one call. On success the
                // INPUT_MAIN row comes back holding the new SUBMITTAL_ID.
                if (oSubmittal.SubmittalOperations(Shared.NucleusEnumerators.Submittal.Operations.CreateSubmittals, ref odsData, ref sErr) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // The new id has to be set before the recent list is updated and before
                // DisplaySubmittal, which returns at once while the id is 0 or less.
                iSubmittalID = oTools.ConvertToInt(odsData.Tables["INPUT_MAIN"].Rows[0]["SUBMITTAL_ID"].ToString());
                // The generated number is marked as used once the submittal holding it exists.
                if (oDsUpdateNumGenFlag != null && oDsUpdateNumGenFlag.Tables.Count > 0)
                    new NumberGenerator.NumberGen(ref oTools).Update_Status(oDsUpdateNumGenFlag);
                Cursor.Current = Cursors.Default;
                MessageBox.Show(WMsg.MsgManager.GetMessage("M_9271"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // DisplaySubmittal then reloads the submittal from the server and switches the
                // window to view mode.
                SaveAndUpdate_RecentList(iSubmittalID);
                DisplaySubmittal();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "CreateSubmittal", this.Name, "Submittal"); }
                catch { }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Lets the user pick the submittal type (transmittal types of category 1) of the chosen
        /// order. Called after an order pick (bFromOrder) it keeps a type already chosen.
        /// </summary>
        private void GetSubmittalType(bool bFromOrder)
        {
            Search.CommomSearch oSearch = new Search.CommomSearch(ref oTools);
            DataSet oDsType = new DataSet();
            DataSet oDsTemplate = new DataSet();
            string sErr = string.Empty;
            try
            {
                // Without a chosen order there are no types to offer.
                if (!(iOrderID > 0)) return;
                // After an order is picked, a type already chosen is kept and no dialog opens.
                if (bFromOrder && txtSumbittalType.Tag != null && txtSumbittalType.Tag.ToString().Trim().Length > 0) return;
                // Category 1 limits the search to submittal types, and iTransOrder limits it to
                // those of the order.
                oSearch.iTransCategory = 1;
                oSearch.iTransOrder = iOrderID;
                // No row counts as a failure too; MsgBox stays silent when sErr is empty.
                if (oSearch.Get_TransType(iOrderID.ToString(), ref oDsType, ref sErr) != 1 || oDsType == null || oDsType.Tables.Count == 0 || oDsType.Tables[0].Rows.Count == 0)
                {
                    MsgBox(sErr);
                    return;
                }
                // Only the first returned row is used.
                DataRow oDr = oDsType.Tables[0].Rows[0];
                // TRANS_CODE is used when the result has it, otherwise TRANS_TYPE_CODE.
                string sCode = oDr[oDr.Table.Columns.Contains("TRANS_CODE") ? "TRANS_CODE" : "TRANS_TYPE_CODE"].ToString().Trim();
                int iTypeId = oTools.ConvertToInt(oDr["TRANS_TYPE_ID"].ToString());
                ClearTransType();
                txtSumbittalType.Text = sCode;
                txtSumbittalType.Tag = sCode;
                txtSumbittalType.AccessibleName = iTypeId.ToString();
                // The pick button stays off until the type is cleared with the clear button.
                cmdSubmittalType.Enabled = false;
                btnClearSubType.Enabled = true;

                // Numbering template assigned to this type on the order.
                if (oTools.GetDataP("SELECT OTT.NUM_TEMPLATE_ID, NTM.TEMPLATE_DESC FROM ORDER_TRANSMITTAL_TYPES OTT INNER JOIN TRANSMITTAL_TYPE_MSTR TM ON TM.TRANS_CODE=OTT.TRANS_TYPE_CODE " +
                    "INNER JOIN NGEN_TEMPLATE_MASTER NTM ON NTM.TEMPLATE_ID=OTT.NUM_TEMPLATE_ID WHERE OTT.ORDER_ID=@p0 AND TM.TRANS_TYPE_ID=@p1", ref oDsTemplate, ref sErr, iOrderID, iTypeId) < 1) throw new Exception(sErr);
                // When the type has no template on this order, iNumberingTemplateId and its text
                // keep their earlier values.
                if (oDsTemplate != null && oDsTemplate.Tables.Count > 0 && oDsTemplate.Tables[0].Rows.Count > 0)
                {
                    iNumberingTemplateId = oTools.ConvertToInt(oDsTemplate.Tables[0].Rows[0]["NUM_TEMPLATE_ID"].ToString());
                    sNumberingTemplateText = oDsTemplate.Tables[0].Rows[0]["TEMPLATE_DESC"].ToString();
                }
                // A number can be generated only when a template id above 0 is known.
                btnGenerateSubmittalNo.Enabled = iNumberingTemplateId > 0;
                FillUsersList();
                LoadCustomProperties();
                // The new type marks the screen as holding unsaved changes.
                iSavePending = 1;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "GetSubmittalType", this.Name, "Submittal"); }
                catch { }
            }
        }

        /// <summary>
        /// Generates the submittal number from the numbering template, the order number and the
        /// custom property values.
        /// </summary>
        private void GenerateSubmittalRefNo(int iTemplateId)
        {
            NumberGenerator.NumberGen objNumGen = new NumberGenerator.NumberGen(ref oTools);
            DataSet oDsNext = new DataSet();
            DataSet oDsMap = new DataSet();
            string sNo = string.Empty;
            string sErr = string.Empty;
            try
            {
                // FIELD_NAME is the primary key, so Rows.Find below can check a name and each name
                // is entered only once.
                oDsMap.Tables.Add();
                oDsMap.Tables[0].Columns.Add("FIELD_NAME", typeof(string));
                oDsMap.Tables[0].Columns.Add("VALUE", typeof(string));
                oDsMap.Tables[0].PrimaryKey = new DataColumn[] { oDsMap.Tables[0].Columns["FIELD_NAME"] };
                // PROJ_NO is added first from the order number, so a property with that name
                // cannot replace it.
                oDsMap.Tables[0].Rows.Add("PROJ_NO", txtOrderNo.Text);
                if (oDsCustomCharValues != null && oDsCustomCharValues.Tables.Count > 0)
                    foreach (DataRow oDr in oDsCustomCharValues.Tables[0].Rows)
                        if (oDsMap.Tables[0].Rows.Find(oDr["FIELD_NAME"]) == null) oDsMap.Tables[0].Rows.Add(oDr["FIELD_NAME"], oDr["CHAR_VALUE"]);
                oDsMap.AcceptChanges();
                // MakeNextNumberInfo fills oDsNext, which is passed to Generate.
                MakeNextNumberInfo(ref oDsNext, sErr);
                // A new flag dataset is made on each generation; Generate fills it, and
                // CreateSubmittal passes it to Update_Status once the submittal exists.
                oDsUpdateNumGenFlag = new DataSet();
                objNumGen.Generate(iTemplateId, "TEMPLATE", oDsNext, ref sNo, ref sErr, oDsMap, ref oDsUpdateNumGenFlag, ref iSelectedTempl_id);
                // An empty number counts as failure, whatever Generate returned.
                if (sNo.Trim().Length == 0) throw new Exception(sErr);
                txtSubmittalNo.Text = sNo.Trim();
                txtSubmittalNo.Tag = txtSubmittalNo.Text;
                // Once a number is generated, the button stays off, so one screen produces only
                // one number.
                btnGenerateSubmittalNo.Enabled = false;
                // Generate may report the template it actually used through iSelectedTempl_id;
                // that one then becomes the window's template.
                if (iSelectedTempl_id > 0) iNumberingTemplateId = iSelectedTempl_id;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "GenerateSubmittalRefNo", this.Name, "Submittal"); }
                catch { }
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Puts a file table in oDsSubmittalDet.FILE_DETAILS with the columns the window works
        /// with, and shows its rows not marked 'D', sorted by file name.
        /// </summary>
        private void BindFileDetails(DataTable dtFiles)
        {
            EnsureFileColumns(dtFiles);
            foreach (DataRow oDr in dtFiles.Rows)
            {
                // CHK is cleared and a blank ROW_STATUS becomes "O". AcceptChanges then makes
                // these edits count as the unchanged state.
                oDr["CHK"] = 0;
                if (oDr["ROW_STATUS"].ToString().Trim().Length == 0) oDr["ROW_STATUS"] = "O";
            }
            dtFiles.AcceptChanges();
            // The view hides rows marked 'D' and sorts by file name.
            dtFiles.DefaultView.RowFilter = "ROW_STATUS<>'D'";
            dtFiles.DefaultView.Sort = "ORIGINAL_F_NAME ASC";
            gcFileType.ColumnEdit = ricboIcon;
            grdSubmittal.DataSource = dtFiles.DefaultView;
            // Counts all rows of the table, including those marked 'D' that the view hides.
            txtNoOfFiles.Text = dtFiles.Rows.Count.ToString();
            chkSel.Checked = false;
        }

        /// <summary>
        /// Adds only the missing columns: CHK and the id columns as int, the rest as string.
        /// Columns already present keep their type.
        /// </summary>
        private void EnsureFileColumns(DataTable dtFiles)
        {
            foreach (string sCol in new string[] { "CHK", "DOC_TYPE_ID", "SUBMITTAL_DOC_TYPE_ID", "SUBMITTAL_FILE_ID", "FILE_ID" })
                if (!dtFiles.Columns.Contains(sCol)) dtFiles.Columns.Add(sCol, typeof(int));
            foreach (string sCol in new string[] { "ROW_STATUS", "SOURCE_LOCATION", "ORIGINAL_F_NAME", "FILE_TYPE", "REMARKS", "DOC_TYPE", "FILE_URL", "IS_ENCRYPTED", "IDOC_ID", "DOC_NO", "SHEET_NO" })
                if (!dtFiles.Columns.Contains(sCol)) dtFiles.Columns.Add(sCol, typeof(string));
        }

        private void ShowDate(DateTimePicker dtp, object oValue)
        {
            dtp.Format = DateTimePickerFormat.Custom;
            if (oValue == null || oValue == DBNull.Value || oValue.ToString().Trim().Length == 0)
            {
                // A picker always holds some date, so a format of one space is used to show it
                // blank.
                dtp.CustomFormat = " ";
                return;
            }
            // A real value is shown in the session's local date-time format.
            dtp.CustomFormat = oTools.sLocalDateTimeFormat;
            dtp.Value = Convert.ToDateTime(oValue);
        }

        private int GetSubmittalTypeId(string sTypeCode)
        {
            DataSet oDs = null;
            string sErr = string.Empty;
            // -1 for an empty code, a failed query or a code with no category 1 type.
            if (sTypeCode.Trim().Length == 0) return -1;
            if (oTools.GetDataP("SELECT TRANS_TYPE_ID FROM TRANSMITTAL_TYPE_MSTR WHERE CATEGORY=1 AND TRANS_CODE=@p0", ref oDs, ref sErr, sTypeCode) != 1 || oDs.Tables[0].Rows.Count == 0) return -1;
            return oTools.ConvertToInt(oDs.Tables[0].Rows[0][0].ToString());
        }

        /// <summary>
        /// Loads the custom properties of the chosen submittal type (values of the saved submittal)
        /// into the properties grid.
        /// </summary>
        private void LoadCustomProperties()
        {
            string sErr = string.Empty;
            try
            {
                // A new empty dataset is set first, so with no type chosen, CreateSubmittal and
                // GenerateSubmittalRefNo find no property tables.
                oDsCustomCharValues = new DataSet();
                int iTypeId = oTools.ConvertToInt(txtSumbittalType.AccessibleName);
                if (!(iTypeId > 0)) return;
                CustomProperties.Custom oCustomProps = new CustomProperties.Custom(ref oTools);
                // A submittal not yet saved passes 0, so no saved values are loaded.
                oCustomProps.LoadCustomCharValues(iTypeId, iSubmittalID > 0 ? iSubmittalID : 0, (int)Shared.NucleusEnumerators.Submittal.ObjectType.SUBMITTALS, 0, ref oDsCustomCharValues, 1, 0, false, ref sErr, false, false);
                if (oDsCustomCharValues == null || oDsCustomCharValues.Tables.Count == 0) return;
                // LOV_IDs is added when missing, because CreateSubmittal reads it from every row.
                if (!oDsCustomCharValues.Tables[0].Columns.Contains("LOV_IDs")) oDsCustomCharValues.Tables[0].Columns.Add("LOV_IDs", typeof(string));
                grdCustom.DataSource = oDsCustomCharValues.Tables[0];
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "LoadCustomProperties", this.Name, "Submittal"); }
                catch { }
            }
        }

        /// <summary>
        /// Loads every list value of the submittal property classes, with the order of project
        /// specific values (ORDER_ID null for general values).
        /// </summary>
        private void LoadLovMasterDetails()
        {
            string[] sQuery = new string[1];
            string sErr = string.Empty;
            try
            {
                oDsLovMasterDetails = new DataSet();
                // The left join keeps values that belong to no project (ORDER_ID null). A value
                // linked to several orders comes back once per order, which is why LoadLovItems
                // removes repeats.
                sQuery[0] = "*,SELECT CLM.CHAR_ID,CLM.CLASS_ID,CLM.LOV_ID,CLM.LOV_VALUE,CLM.LOV_DESCRIPTION,CLM.LOV_DISPLAY,CPL.ORDER_ID FROM CUSTOM_OBJ_TYPE_CLASS_LINK CL " +
                            "INNER JOIN CUSTOM_LOV_MSTR CLM ON CLM.CLASS_ID=CL.CLASS_ID LEFT JOIN CUSTOM_PROJECT_LOV CPL ON CPL.LOV_ID=CLM.LOV_ID WHERE CL.OBJ_TYPE=" +
                            ((int)Shared.NucleusEnumerators.Docman.CustomObjType.SUBMITTAL).ToString() + " ORDER BY CLM.LOV_VALUE";
                if (oTools.GetData(oTools.Native, sQuery, ref oDsLovMasterDetails, ref sErr) < 1) throw new Exception(sErr);
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "LoadLovMasterDetails", this.Name, "Submittal"); }
                catch { }
            }
        }

        /// <summary>
        /// Fills the list editor with the values of the property in oDrChar: the order's own values
        /// when the order has any, otherwise all values of the property.
        /// </summary>
        private void LoadLovItems(DataRow oDrChar)
        {
            rpiComboAuto.Items.Clear();
            if (oDrChar == null || oDsLovMasterDetails == null || oDsLovMasterDetails.Tables.Count == 0) return;
            string sFilter = "CLASS_ID=" + oTools.ConvertToInt(oDrChar["CLASS_ID"].ToString()) + " AND CHAR_ID=" + oTools.ConvertToInt(oDrChar["CHAR_ID"].ToString());
            // The order's own values are tried first; when there are none, every row of the
            // property is used, whatever its order.
            DataRow[] oDrLov = oDsLovMasterDetails.Tables[0].Select(sFilter + " AND ORDER_ID=" + iOrderID.ToString());
            if (oDrLov.Length == 0) oDrLov = oDsLovMasterDetails.Tables[0].Select(sFilter);
            List<string> lsAdded = new List<string>();
            foreach (DataRow oDr in oDrLov)
            {
                // Repeats are skipped by LOV_ID; a value linked to orders 5 and 9 yields two rows
                // in the fallback but is listed once.
                if (lsAdded.Contains(oDr["LOV_ID"].ToString())) continue;
                lsAdded.Add(oDr["LOV_ID"].ToString());
                rpiComboAuto.Items.Add(oDr["LOV_DISPLAY"].ToString());
            }
        }

        /// <summary>
        /// Gives the value column the editor that fits the focused property: list, lookup, date
        /// or text; a property the user may not modify is read only.
        /// </summary>
        private void SetCustomValueEditor()
        {
            try
            {
                DataRow oDr = gvCustom.GetDataRow(gvCustom.FocusedRowHandle);
                if (oDr == null) return;
                // LOV_TYPE "1" uses the list filled from oDsLovMasterDetails and "2" uses the
                // other combo. When neither applies, DATA_TYPE "3" picks the date editor and
                // anything else plain text.
                if (oDr["LOV_TYPE"].ToString() == "1")
                {
                    LoadLovItems(oDr);
                    gcValue.ColumnEdit = rpiComboAuto;
                }
                else if (oDr["LOV_TYPE"].ToString() == "2") gcValue.ColumnEdit = rpiComboWrench;
                else if (oDr["DATA_TYPE"].ToString().Trim() == "3") gcValue.ColumnEdit = riDateEdit;
                else gcValue.ColumnEdit = riTextEdit;
                // Editing is blocked only when the CAN_MODIFY column exists and holds "0".
                gcValue.OptionsColumn.AllowEdit = !(oDr.Table.Columns.Contains("CAN_MODIFY") && oDr["CAN_MODIFY"].ToString() == "0");
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "SetCustomValueEditor", this.Name, "Submittal"); }
                catch { }
            }
        }

        /// <summary>
        /// Returns 1 to proceed, -1 on error, -2 when the user declines users of another customer.
        /// </summary>
        private int CheckUsersOfAnotherCustomer(ref DataSet oDsCheckUsersOfAnotherCustomer, ref string rsErr)
        {
            int iRetVal = 1;
            string[] sSql = new string[1];
            string sLogin_Names = string.Empty;
            DataSet oDsUsers = new DataSet();
            try
            {
                // Builds a quoted, comma-separated list of the chosen logins, each passed through
                // CompileSQL first.
                foreach (DataRow dRow in oDsCheckUsersOfAnotherCustomer.Tables[0].Rows)
                    sLogin_Names += (sLogin_Names == "" ? "'" : ",'") + oTools.CompileSQL(dRow["LOGIN_NAME"].ToString().Trim()) + "'";
                // Finds chosen users whose ORIGIN_CODE is 'C' and whose DISPLN_CODE differs from
                // the customer of the order in txtOrderNo.Tag.
                sSql[0] = "*, SELECT LOGIN_NAME,USER_NAME,DISPLN_CODE,ORIGIN_CODE FROM USER_MSTR" +
                          " WHERE  DISPLN_CODE != (SELECT OM.CUSTOMER FROM ORDER_MASTER OM WHERE  OM.ORDER_ID = " + System.Convert.ToInt32(txtOrderNo.Tag.ToString().Trim()) + ")" +
                          "  AND ORIGIN_CODE = 'C' AND LOGIN_NAME IN(" + sLogin_Names + ") ";
                // When GetData does not return 1, that value is returned as it is and nothing is
                // asked.
                iRetVal = oTools.GetData(oTools.Native, sSql, ref oDsUsers, ref rsErr);
                if (iRetVal == 1)
                {
                    // A result with no table counts as an error, -1.
                    if (oDsUsers == null || oDsUsers.Tables.Count < 1)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4267"), 1900040, true);
                        return -1;
                    }
                    // The user is asked only when such users were found; answering No gives -2,
                    // and Yes leaves the result at 1.
                    if (oDsUsers.Tables[0].Rows.Count > 0 && MessageBox.Show(oTools.GetMessage("The list of users selected includes users belonging to customers other than the selected project's customer. Proceed?", 1900041, false), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5356"), 1900042, true);
                        return -2;
                    }
                }
            }
            catch (Exception exc)
            {
                iRetVal = -1;
                rsErr = exc.Message;
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", this.Name, "Transmittal"); }
                catch { }
            }
            return iRetVal;
        }

        /// <summary>
        /// Shows nothing for an empty message.
        /// </summary>
        public void MsgBox(string sMsg)
        {
            // Null and empty messages show no box.
            if (sMsg != null && sMsg.Length > 0)
                MessageBox.Show(sMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Stops a download (or search) thread still running.
        /// </summary>
        private void KillSearchThread()
        {
            try
            {
                // Aborts either thread still alive and then drops all three references, so a later
                // download starts from nothing.
                if (newThrd != null && newThrd.IsAlive) newThrd.Abort();
                if (oThread != null && oThread.IsAlive) oThread.Abort();
                newThrd = null;
                oThread = null;
                mt = null;
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "KillSearchThread", this.Name, "Submittal"); }
                catch { }
            }
        }

        /// <summary>
        /// Turns the controls locked by the download back on.
        /// </summary>
        private void RestoreAfterDownload()
        {
            tsbStopDownLoad.Enabled = false;
            tsbDownload.Enabled = true;
            tsbDownload.Visible = true;
            tsbStopDownLoad.Visible = false;
            tsTrans.Enabled = true;
            gpboxTransDetailTop.Enabled = true;
            tlsreport.Enabled = true;
            tsbReplace.Enabled = true;
            tsbRegister.Enabled = true;
        }

        /// <summary>
        /// Runs on the window's thread when MyThread has copied all files.
        /// </summary>
        private void DownloadFinished()
        {
            newThrd = null;
            mt = null;
            RestoreAfterDownload();
            // When not all files were copied, the failed file text is added and the icon turns to
            // a warning.
            MessageBox.Show(WMsg.MsgManager.GetMessage("M_9279") + (bIsCompleted ? string.Empty : "\n" + sFailedFile), oTools.ApplicationName, MessageBoxButtons.OK, bIsCompleted ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
        }

        private void SaveGridState()
        {
            try
            {
                // The column layout is cached, and a helper keyed on SUBMITTAL_FILE_ID stores the
                // view's state, so rows can be matched again after a reload.
                SubmittalgridColumnCaching();
                gridViewRefreshHelper = new GridViewRefreshHelper(gvSubmittal, "SUBMITTAL_FILE_ID");
                gridViewRefreshHelper.SaveViewInfo();
                // The flag lets LoadGridState restore only once after each save.
                bIsSavedgridstate = true;
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "SaveGridState", this.Name, "Submittal"); }
                catch { }
            }
        }

        private void LoadGridState()
        {
            try
            {
                // Nothing is restored when no state was saved since the last restore.
                if (!bIsSavedgridstate) return;
                LoadGridLayotfromCache();
                if (gridViewRefreshHelper != null) gridViewRefreshHelper.LoadViewInfo();
                bIsSavedgridstate = false;
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "LoadGridState", this.Name, "Submittal"); }
                catch { }
            }
        }

        /// <summary>
        /// Shows the attributes of a registered document.
        /// </summary>
        private void ShowDocumentDetails(int iIdocId)
        {
            DataSet oDsDoc = new DataSet();
            string sErr = string.Empty;
            try
            {
                // The return value is not used; an empty result is what counts as failure.
                new Document.DocumentTools(ref oTools).Get_DocumentDetails(iIdocId, ref oDsDoc, ref sErr);
                if (oDsDoc == null || oDsDoc.Tables.Count == 0) throw new Exception(sErr);
                new Utilities.frmHelpGrid("Document details", oDsDoc, "IDOC_ID").ShowDialog();
            }
            catch (Exception ex)
            {
                // An exception with an empty message shows no box.
                if (ex.Message.Trim().Length > 0) MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Uploads new files of a saved submittal and adds them to it (_FileUpload with
        /// INPUT_SUBMITTAL_FILES_ADD). Returns 1 or -1.
        /// </summary>
        private int UploadNewFiles(DataTable dtNew)
        {
            Nucleus_GateWay.cSubmittal oSubmittal = new Nucleus_GateWay.cSubmittal(ref oTools);
            DataSet oDsAdd = new DataSet();
            string sErr = string.Empty;
            DataRow oDr = null;
            // Schema and server failures throw, so callers must catch; -1 is returned only when
            // the upload itself fails.
            if (oSubmittal.GetSchema(Shared.NucleusEnumerators.Submittal.Operations._FileUpload, ref oDsAdd, ref sErr) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                throw new Exception(sErr);
            if (FileUpload(ref dtNew) != 1) return -1;
            oDr = oDsAdd.Tables["INPUT_MAIN"].NewRow();
            oDr["PROCESS_ID"] = 1;
            oDr["SUBMITTAL_ID"] = iSubmittalID;
            oDsAdd.Tables["INPUT_MAIN"].Rows.Add(oDr);
            // Every row of dtNew is uploaded and added, since no ROW_STATUS filter is applied
            // here.
            foreach (DataRow oDrFile in dtNew.Rows)
            {
                oDr = oDsAdd.Tables["INPUT_SUBMITTAL_FILES_ADD"].NewRow();
                oDr["PROCESS_ID"] = 1;
                oDr["FILE_URL"] = oDrFile["FILE_URL"];
                oDr["SOURCE_LOCATION"] = oDrFile["SOURCE_LOCATION"];
                oDr["FILE_NAME"] = oDrFile["ORIGINAL_F_NAME"];
                oDr["IS_ENCRYPTED"] = oDrFile["IS_ENCRYPTED"];
                oDr["REMARKS"] = oDrFile["REMARKS"];
                if (oDr.Table.Columns.Contains("SUBMITTAL_DOC_TYPE_ID")) oDr["SUBMITTAL_DOC_TYPE_ID"] = oDrFile["SUBMITTAL_DOC_TYPE_ID"];
                oDsAdd.Tables["INPUT_SUBMITTAL_FILES_ADD"].Rows.Add(oDr);
            }
            if (oSubmittal.SubmittalOperations(Shared.NucleusEnumerators.Submittal.Operations._FileUpload, ref oDsAdd, ref sErr) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                throw new Exception(sErr);
            return 1;
        }

        /// <summary>
        /// Same steps as the distribution list button, for the To or CC box.
        /// </summary>
        private void PickRecipients(CustomizedControls.WRichTextBox txtUsers, int iUserType, string sFieldName, Action<DataSet> ExternalResources)
        {
            int iRet;
            DataSet oDsGetResults = new DataSet();
            string sErr = string.Empty;
            string sDispNames = string.Empty;
            string sNonResUsers = string.Empty;
            Utilities.MailTools oMailTools = new Utilities.MailTools(ref oTools);
            try
            {
                // The text already in the box goes through CompileSQL before it is resolved.
                string sNames = oTools.CompileSQL(txtUsers.Text.Trim());
                if (sNames != string.Empty)
                {
                    // Names found become result rows; names not resolved are collected in
                    // sNonResUsers.
                    if (oMailTools.ValidateLoginAndMailIdInList(sNames, ref oDsGetResults, ref sNonResUsers, iUserType, sFieldName, false, ref sErr) == -1)
                        throw new Exception(sErr);
                    if (oDsGetResults != null && oDsGetResults.Tables.Count > 0 && oDsGetResults.Tables[0].Rows.Count > 0)
                    {
                        if (!oDsGetResults.Tables[0].Columns.Contains("ROW_STATUS")) oDsGetResults.Tables[0].Columns.Add("ROW_STATUS", typeof(string));
                        // Users already in the box are marked "A" before the picker opens.
                        foreach (DataRow drAdd in oDsGetResults.Tables[0].Rows) drAdd["ROW_STATUS"] = "A";
                        oDsGetResults.AcceptChanges();
                    }
                }
                Search.CommomSearch oSearch = new Search.CommomSearch(ref oTools);
                // Without an order the general user search opens; with one, the order's project
                // team opens.
                if (txtOrderNo.Text.Trim() == "")
                    iRet = oSearch.Get_SelectUsers(ref oDsGetResults, ref sErr, false, null);
                else
                {
                    // An empty LOGIN_NAME/USER_NAME/ROW_STATUS table is supplied when the box held
                    // no resolved names, so the team search has a table to work on.
                    if (oDsGetResults.Tables.Count < 1)
                    {
                        DataTable dt = new DataTable();
                        dt.Columns.Add("LOGIN_NAME", typeof(string));
                        dt.Columns.Add("USER_NAME", typeof(string));
                        dt.Columns.Add("ROW_STATUS", typeof(string));
                        oDsGetResults.Tables.Add(dt);
                        oDsGetResults.AcceptChanges();
                    }
                    iRet = oSearch.Get_SelectProjectTeam(txtOrderNo.Tag.ToString().Trim(), ref oDsGetResults, ref sErr, oTools.ConvertToInt(txtOrderNo.Tag.ToString()) > 0);
                }
                if (iRet != 1)
                {
                    MsgBox(sErr);
                    return;
                }
                if (oDsGetResults == null || oDsGetResults.Tables.Count < 1)
                {
                    MsgBox(oTools.GetMessage("Unable to connect to server", 1900049, true));
                    return;
                }
                // When nothing was picked, the box keeps only the unresolved names.
                if (oDsGetResults.Tables[0].Rows.Count == 0)
                {
                    txtUsers.Text = sNonResUsers;
                    ExternalResources(oSearch.oDsExternalRes);
                    return;
                }
                // With an order, the external resources are passed on and users of another
                // customer are checked; either refusal leaves the box unchanged.
                if (txtOrderNo.Text.Trim() != "")
                {
                    ExternalResources(oSearch.oDsExternalRes);
                    iRet = CheckUsersOfAnotherCustomer(ref oDsGetResults, ref sErr);
                    if (iRet == -1)
                    {
                        if (sErr.Length > 0) MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    if (iRet == -2) return;
                }
                // Each pick becomes "login(name);" in the box.
                foreach (DataRow drUserSel in oDsGetResults.Tables[0].Rows)
                    sDispNames = sDispNames + drUserSel["LOGIN_NAME"].ToString().Trim() + "(" + drUserSel["USER_NAME"].ToString().Trim() + ");";
                if (sDispNames != "")
                {
                    // With unresolved names they follow the last ";"; without them the trailing
                    // ";" is cut, so "a(A);b(B);" becomes "a(A);b(B)".
                    sDispNames = sNonResUsers != string.Empty ? sDispNames + sNonResUsers : sDispNames.Substring(0, sDispNames.Length - 1);
                    iSavePending = 1;
                }
                else sDispNames = sNonResUsers;
                txtUsers.Text = sDispNames;
                ExternalResources(oSearch.oDsExternalRes);
            }
            catch (Exception exc)
            {
                MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4360"), 1900050, true) + exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try { oTools.ErrorLog(exc.ToString(), exc.Message, "", this.Name, "Transmittal"); }
                catch { }
            }
        }

        /// <summary>
        /// Asks for a file name and hands it to the grid's export.
        /// </summary>
        private void ExportSubmittalGrid(string sFilter, Action<string> Export)
        {
            try
            {
                using (SaveFileDialog oDlg = new SaveFileDialog())
                {
                    oDlg.Filter = sFilter;
                    // The save dialog suggests the submittal number as the file name.
                    oDlg.FileName = txtSubmittalNo.Text.Trim();
                    if (oDlg.ShowDialog() != DialogResult.OK) return;
                    Cursor.Current = Cursors.WaitCursor;
                    // The export callback receives the chosen path; cancelling the dialog exports
                    // nothing.
                    Export(oDlg.FileName);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "ExportSubmittalGrid", this.Name, "Submittal"); }
                catch { }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
        #endregion
    }
}
