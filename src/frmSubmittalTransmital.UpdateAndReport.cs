/*
 * Saves edits to an open submittal and manages its single attached report file from the form.
 * UpdateSubmittal first checks status and input through Validate, then fetches an empty
 * EditSubmittals request schema from cSubmittal. It fills that schema's INPUT_MAIN, recipient,
 * custom-property and file-update tables from form controls and form-level datasets, and posts
 * everything in one SubmittalOperations call. The report handlers use the same
 * fetch-schema-then-post pattern: attaching adds a row to oDtReport, uploads it through FileUpload
 * and sends the returned URL, while detaching sends a REMOVE_REPORT flag and clears oDtReport.
 * Viewing opens the first non-deleted report row, either by stored file id or from its local path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Resources;

using DevExpress.XtraNavBar;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors.Repository;

using Shared;
using CustomizedControls;
using WMsg;
using FileManager;
using Nucleus_GateWay;
using Utilities;
using System.Globalization;

namespace Transmittal
{
    public partial class frmSubmittalTransmital : System.Windows.Forms.Form
    {
        #region operations
        /// <summary>
        /// Builds one EditSubmittals request from the form and posts it. Schema or save errors are
        /// shown and end the method early. Any exception is shown by the outer catch, and the
        /// finally block restores the cursor on every exit.
        /// </summary>
        private void UpdateSubmittal()
        {

            System.Data.DataSet odsData = new DataSet();
            System.Data.DataSet oDsRecpt = new DataSet();
            string sErr = string.Empty;
            System.Data.DataRow oDr = null;
            System.Data.DataSet oDsSubmitters = new DataSet();
            cSubmittal oSubmittal = new cSubmittal(ref oTools);
            NucleusEnumerators.ReturnCode_Nucleus eReturncode = 0;

            try
            {


                // PostEditor commits the cell being edited into the bound data. AcceptChanges then
                // marks oDsSubmittalDet rows unchanged. The FILE_DETAILS loop further down reads
                // values directly, not row states.
                gvSubmittal.PostEditor();
                oDsSubmittalDet.AcceptChanges();

                // Statuses above Submitted are not editable. The form is only reset through
                // EnableDisable(1), and nothing is sent.
                if (iStatus > (int)(NucleusEnumerators.Submittal.Status.Submitted))
                {
                    EnableDisable(1);
                    return;
                }
                // Validate both checks the form and fills oDsSubmitters with the resolved
                // recipients. Any result other than 1 means it has already shown its message.
                if (Validate(ref oDsSubmitters) != 1)
                {
                    return;
                }
                //Collecting schema for INPUT-ALL
                eReturncode = oSubmittal.GetSchema(NucleusEnumerators.Submittal.Operations.EditSubmittals, ref odsData, ref sErr);
                if (eReturncode != NucleusEnumerators.ReturnCode_Nucleus.OK)
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // The wait cursor is set only after validation and schema retrieval succeed. The
                // finally block resets it even when a later step throws.
                Cursor.Current = Cursors.WaitCursor;
                //Adding to INPUT-MAIN
                oDr = odsData.Tables["INPUT_MAIN"].NewRow();
                oDr["PROCESS_ID"] = (int)NucleusEnumerators.ProcessId.Default;
                oDr["SUBMITTAL_ID"] = iSubmittalID;
                oDr["SUBMITTAL_DESC"] = txtDescription.Text;
                oDr["EXT_AGENCY_TRN_NO"] = txtTransimttalReference.Text.ToString().Trim();
                // SUBMITTAL_TYPE is written only when the type box carries a Tag. Otherwise the
                // column keeps the value the schema row was created with.
                if (txtSumbittalType.Tag != null) oDr["SUBMITTAL_TYPE"] = txtSumbittalType.Tag;
                odsData.Tables["INPUT_MAIN"].Rows.Add(oDr);
                // Recipients are rewritten only below Submitted, or at Submitted when
                // iCanEditSubmitStat is 1. Every currently stored recipient is queued for removal
                // and the validated list is queued for adding. The lists are not compared, so an
                // unchanged recipient appears in both tables.
                if (iStatus < (int)NucleusEnumerators.Submittal.Status.Submitted
                   || (iStatus == (int)NucleusEnumerators.Submittal.Status.Submitted && iCanEditSubmitStat == 1))
                {
                    List<NucleusEnumerators.Submittal.SubmittalProperties> oSubmittalProperties = new List<NucleusEnumerators.Submittal.SubmittalProperties>();
                    oSubmittalProperties.Add(NucleusEnumerators.Submittal.SubmittalProperties.REPICENT_DETAILS);
                    // Requests only the recipient details of the stored submittal. A non-OK code
                    // is turned into an exception so that the outer catch shows sErr.
                    if (oSubmittal.GetSubmittalDetails(iSubmittalID, oSubmittalProperties, ref oDsRecpt, ref sErr) != NucleusEnumerators.ReturnCode_Nucleus.OK)
                    {
                        throw new Exception(sErr);
                    }

                    if (oDsRecpt != null && oDsRecpt.Tables.Count > 0 && oDsRecpt.Tables.Contains("RECIPIENT_DETAILS") && oDsRecpt.Tables["RECIPIENT_DETAILS"].Rows.Count > 0)
                    {
                        // Each stored recipient becomes a remove row carrying its login name and
                        // recipient type.
                        for (int i = 0; i < oDsRecpt.Tables[0].Rows.Count; i++)
                        {
                            oDr = odsData.Tables["INPUT_SUBMITTAL_RECIPIENTS_REMOVE"].NewRow();
                            oDr["PROCESS_ID"] = (int)NucleusEnumerators.ProcessId.Default;
                            oDr["LOGIN_NAME"] = oDsRecpt.Tables["RECIPIENT_DETAILS"].Rows[i]["LOGIN_NAME"];
                            oDr["RECIPIENT_TYPE"] = oDsRecpt.Tables["RECIPIENT_DETAILS"].Rows[i]["RECIPIENT_TYPE"];
                            odsData.Tables["INPUT_SUBMITTAL_RECIPIENTS_REMOVE"].Rows.Add(oDr);
                        }
                    }
                    if (oDsSubmitters != null && oDsSubmitters.Tables.Count > 0 && oDsSubmitters.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < oDsSubmitters.Tables[0].Rows.Count; i++)
                        {
                            // Each user resolved by Validate becomes an add row. That user's CC
                            // column supplies RECIPIENT_TYPE.
                            oDr = odsData.Tables["INPUT_SUBMITTAL_RECIPIENTS_ADD"].NewRow();
                            oDr["PROCESS_ID"] = (int)NucleusEnumerators.ProcessId.Default;
                            oDr["LOGIN_NAME"] = oDsSubmitters.Tables[0].Rows[i]["LOGIN_NAME"];
                            oDr["RECIPIENT_TYPE"] = oDsSubmitters.Tables[0].Rows[i]["CC"];
                            odsData.Tables["INPUT_SUBMITTAL_RECIPIENTS_ADD"].Rows.Add(oDr);
                        }
                    }
                }



                // Validate returned 1, so the Tag is known to be non-null and non-blank here.
                string sSubmitalTyp = txtSumbittalType.Tag.ToString();
                // Lists LOV entries of the classes linked to submittal objects whose transmittal
                // type code matches this submittal type. It left-joins project LOV rows for
                // iOrderID, so ORDER_ID is null wherever no project-specific row exists. The type
                // code passes through oTools.CompileSQL before being placed in the text, and the
                // order id and object type are placed in as numbers.
                string[] sQuery = {@"*, SELECT CLM.CHAR_ID,CLM.LOV_ID,CCM.CLASS_ID,CLM.LOV_DISPLAY,CLM.LOV_VALUE,CLM.LOV_DESCRIPTION,CPL.ORDER_ID
                                FROM CUSTOM_OBJ_TYPE_CLASS_LINK CL
                                INNER JOIN CUSTOM_LOV_MSTR CLM  ON CLM.CLASS_ID=CL.CLASS_ID
                                INNER JOIN CUSTOM_CHAR_MSTR ON CUSTOM_CHAR_MSTR.CHAR_ID=CLM.CHAR_ID   
                                INNER JOIN CUSTOM_CLASS_MSTR CCM ON CCM.CLASS_ID=CLM.CLASS_ID 
                                INNER JOIN  TRANSMITTAL_TYPE_MSTR TM ON TM.TRANS_TYPE_ID=CL.OBJ_TYPE_ID AND TM.CATEGORY=1  AND TM.TRANS_CODE=N'"+oTools.CompileSQL(sSubmitalTyp)+"'"+
                                @" LEFT JOIN CUSTOM_PROJECT_LOV CPL ON CPL.LOV_ID=CLM.LOV_ID AND CPL.ORDER_ID="+iOrderID
                                +@" WHERE CL.OBJ_TYPE=" + ((int)NucleusEnumerators.Docman.CustomObjType.SUBMITTAL).ToString()
                                + @" ORDER BY CLM.LOV_VALUE"
                                };

                DataSet oDslovtemp = new DataSet();
                // Any error text goes into the form-level sErr field, not the local sErr used
                // elsewhere in this method.
                oTools.GetData(oTools.Native, sQuery, ref oDslovtemp, ref this.sErr);

                // Commits the cell being edited in the custom-property grid, so that
                // oDsCustomCharValues holds the latest values before it is read.
                gvCustom.PostEditor();
                string[] arrchar_values = null;
                string[] arrlov_ids = null;
                int iTemp_Order_Number = -1;
                int iTemp_Class_ID = -1;
                int iTemp_Char_ID = -1;
                Boolean bIs_WBS_LOV_Applied = false;
                DataRow[] drLov_ids = null;

                // Validate required a non-blank order Tag. This number is matched against ORDER_ID
                // to detect project-restricted LOV lists.
                iTemp_Order_Number = oTools.ConvertToInt(txtOrderNo.Tag.ToString());


                // Each custom property row yields SUBMITTAL_CUSTOM_PROPERTY rows. LOV-typed rows
                // give one row per comma-separated value, or one empty row if there are no values.
                // Every other row gives exactly one.
                if (oDsCustomCharValues != null && oDsCustomCharValues.Tables.Count > 0 && oDsCustomCharValues.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < oDsCustomCharValues.Tables[0].Rows.Count; i++)
                    {
                        bIs_WBS_LOV_Applied = false;
                        arrchar_values = null;
                        arrlov_ids = null;

                        // LOV_TYPE "1" marks a property whose displayed text must be mapped back
                        // to LOV rows from oDslovtemp.
                        if (oDsCustomCharValues.Tables[0].Rows[i]["LOV_TYPE"].ToString().Equals("1"))
                        {
                            // Get class ID and char ID for current submittals.
                            iTemp_Class_ID = oTools.ConvertToInt(oDsCustomCharValues.Tables[0].Rows[i]["CLASS_ID"].ToString());
                            iTemp_Char_ID = oTools.ConvertToInt(oDsCustomCharValues.Tables[0].Rows[i]["CHAR_ID"].ToString());
                            // If any fetched LOV row matches this order, class and char, the
                            // project restricts this property, and every lookup below adds
                            // ORDER_ID to its filter. For example, order 12, class 5 and char 7
                            // with a project row for order 12 set the flag. Without such a row,
                            // ORDER_ID is null and the flag stays false.
                            drLov_ids = oDslovtemp.Tables[0].Select("ORDER_ID=" + iTemp_Order_Number.ToString() + " AND CLASS_ID=" + iTemp_Class_ID.ToString() + " AND CHAR_ID=" + iTemp_Char_ID.ToString());

                            if (drLov_ids.Length > 0)
                            {
                                // Pick subset of properties available for the project where wbs lov is applied.
                                bIs_WBS_LOV_Applied = true;
                            }

                            // CHAR_VALUE and LOV_IDs are parallel comma lists, paired by position
                            // k. RemoveEmptyEntries drops empty pieces, so "A,,B" becomes two
                            // values, "A" and "B". Pieces keep their surrounding spaces, so "A, B"
                            // yields " B".
                            arrchar_values = oDsCustomCharValues.Tables[0].Rows[i]["CHAR_VALUE"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            arrlov_ids = oDsCustomCharValues.Tables[0].Rows[i]["LOV_IDs"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                            // An empty value list still sends one row, with CHAR_VALUE set to an
                            // empty string, so the property is cleared rather than left out.
                            if (arrchar_values.Length != 0)
                            {
                                for (int k = 0; k < arrchar_values.Length; k++)
                                {
                                    oDr = odsData.Tables["SUBMITTAL_CUSTOM_PROPERTY"].NewRow();
                                    oDr["PROCESS_ID"] = (int)NucleusEnumerators.ProcessId.Default;
                                    oDr["OBJECT_ID"] = iSubmittalID;
                                    oDr["OBJECT_TYPE"] = (int)NucleusEnumerators.Submittal.ObjectType.SUBMITTALS;
                                    oDr["CHAR_FIELD"] = oDsCustomCharValues.Tables[0].Rows[i]["FIELD_NAME"].ToString();
                                    // DATA_TYPE "3" values are parsed with the current culture.
                                    // They are then written in the fixed "yyyy/MM/dd HH:mm"
                                    // pattern with en-US formatting, independent of the user's
                                    // locale.
                                    if (oDsCustomCharValues.Tables[0].Rows[i]["DATA_TYPE"].ToString().Trim() == "3" && arrchar_values[k].Length > 0)
                                        oDr["CHAR_VALUE"] = Convert.ToDateTime(arrchar_values[k].ToString()).ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                                    else
                                    {
                                        // When ids are present, the lookup matches the display
                                        // text together with the paired LOV id. A match writes the
                                        // stored LOV_DISPLAY and LOV_ID. No match writes the raw
                                        // text with leading spaces trimmed, for example " B"
                                        // becomes "B", and leaves LOV_ID unset.
                                        if (arrlov_ids.Length != 0)
                                        {
                                           
                                            // ORDER_ID joins the filter only for
                                            // project-restricted properties, so unrestricted ones
                                            // match regardless of project rows.
                                            if (bIs_WBS_LOV_Applied)
                                                drLov_ids = oDslovtemp.Tables[0].Select("LOV_DISPLAY='" + oTools.CompileSQL(arrchar_values[k].ToString()) + "' AND LOV_ID=" + arrlov_ids[k].ToString() + " AND ORDER_ID=" + iTemp_Order_Number.ToString() + " AND CLASS_ID=" + iTemp_Class_ID.ToString() + " AND CHAR_ID=" + iTemp_Char_ID.ToString());
                                            else
                                                drLov_ids = oDslovtemp.Tables[0].Select("LOV_DISPLAY='" + oTools.CompileSQL(arrchar_values[k].ToString()) + "' AND LOV_ID=" + arrlov_ids[k].ToString() + " AND CLASS_ID=" + iTemp_Class_ID.ToString() + " AND CHAR_ID=" + iTemp_Char_ID.ToString());
                                            if (drLov_ids.Length != 0)
                                            {
                                                oDr["CHAR_VALUE"] = drLov_ids[0]["LOV_DISPLAY"].ToString();
                                                oDr["LOV_ID"] = drLov_ids[0]["LOV_ID"].ToString();
                                            }
                                            else
                                                oDr["CHAR_VALUE"] = arrchar_values[k].ToString().TrimStart();

                                        }
                                        else
                                        {
                                            // Without ids, matching is by display text within the
                                            // class and char. If several LOV rows share that text,
                                            // the first one returned supplies LOV_ID.
                                            if (bIs_WBS_LOV_Applied)
                                                drLov_ids = oDslovtemp.Tables[0].Select("CHAR_ID=" + iTemp_Char_ID.ToString() + " AND LOV_DISPLAY='" + oTools.CompileSQL(arrchar_values[k].ToString()) + "' AND CLASS_ID=" + iTemp_Class_ID.ToString() + " AND ORDER_ID=" + iTemp_Order_Number.ToString());
                                            else
                                                drLov_ids = oDslovtemp.Tables[0].Select("CHAR_ID=" + iTemp_Char_ID.ToString() + " AND LOV_DISPLAY='" + oTools.CompileSQL(arrchar_values[k].ToString()) + "'  AND CLASS_ID=" + iTemp_Class_ID.ToString());

                                            if (drLov_ids.Length != 0)
                                            {
                                                oDr["CHAR_VALUE"] = drLov_ids[0]["LOV_DISPLAY"].ToString();
                                                oDr["LOV_ID"] = drLov_ids[0]["LOV_ID"].ToString();
                                            }
                                            else
                                                oDr["CHAR_VALUE"] = arrchar_values[k].ToString().TrimStart();
                                        }
                                    }
                                    odsData.Tables["SUBMITTAL_CUSTOM_PROPERTY"].Rows.Add(oDr);
                                }
                            }
                            else
                            {
                                oDr = odsData.Tables["SUBMITTAL_CUSTOM_PROPERTY"].NewRow();
                                oDr["PROCESS_ID"] = (int)NucleusEnumerators.ProcessId.Default;
                                oDr["OBJECT_ID"] = iSubmittalID;
                                oDr["OBJECT_TYPE"] = (int)NucleusEnumerators.Submittal.ObjectType.SUBMITTALS;
                                oDr["CHAR_FIELD"] = oDsCustomCharValues.Tables[0].Rows[i]["FIELD_NAME"].ToString();
                                oDr["CHAR_VALUE"] = string.Empty;
                                odsData.Tables["SUBMITTAL_CUSTOM_PROPERTY"].Rows.Add(oDr);
                            }
                        }
                        else
                        {
                            // Properties not of LOV type produce exactly one row each.
                            oDr = odsData.Tables["SUBMITTAL_CUSTOM_PROPERTY"].NewRow();
                            oDr["PROCESS_ID"] = (int)NucleusEnumerators.ProcessId.Default;
                            oDr["OBJECT_ID"] = iSubmittalID;
                            oDr["OBJECT_TYPE"] = (int)NucleusEnumerators.Submittal.ObjectType.SUBMITTALS;
                            oDr["CHAR_FIELD"] = oDsCustomCharValues.Tables[0].Rows[i]["FIELD_NAME"].ToString();
                            // Dates are normalized to the same fixed pattern only when a non-blank
                            // value exists.
                            if (oDsCustomCharValues.Tables[0].Rows[i]["DATA_TYPE"].ToString().Trim() == "3" &&
                                !oDsCustomCharValues.Tables[0].Rows[i]["LOV_TYPE"].ToString().Trim().Equals("1") && oDsCustomCharValues.Tables[0].Rows[i]["CHAR_VALUE"].ToString().Trim().Length > 0)
                                oDr["CHAR_VALUE"] = Convert.ToDateTime(oDsCustomCharValues.Tables[0].Rows[i]["CHAR_VALUE"].ToString()).ToString("yyyy/MM/dd HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                            else
                            {
                                // A blank value leaves CHAR_VALUE unset on the row, unlike the
                                // empty-string row sent for an empty LOV list. Non-blank values
                                // are copied untrimmed.
                                if (oDsCustomCharValues.Tables[0].Rows[i]["CHAR_VALUE"].ToString().Trim().Length > 0)
                                {
                                    oDr["CHAR_VALUE"] = oDsCustomCharValues.Tables[0].Rows[i]["CHAR_VALUE"].ToString();
                                }
                            }
                            odsData.Tables["SUBMITTAL_CUSTOM_PROPERTY"].Rows.Add(oDr);
                        }
                    }
                    // Runs only when custom property rows exist. It marks every row added to the
                    // request so far as Unchanged, not just the property rows.
                    odsData.AcceptChanges();
                }




               

               

                // Statuses above Submitted returned earlier, so file metadata is sent only for
                // statuses below Submitted.
                if (iStatus != (int)(NucleusEnumerators.Submittal.Status.Submitted))
                {



                    if (oDsSubmittalDet != null && oDsSubmittalDet.Tables.Contains("FILE_DETAILS") && oDsSubmittalDet.Tables["FILE_DETAILS"].Rows.Count > 0)
                    {
                        for (int j = 0; j < oDsSubmittalDet.Tables["FILE_DETAILS"].Rows.Count; j++)
                        {
                            // Each file row has its own try. A row that throws is left out of the
                            // request while the remaining files are still processed.
                            try
                            {

                                oDr = odsData.Tables["INPUT_SUBMITTAL_FILES_UPDATE"].NewRow();
                                oDr["PROCESS_ID"] = (int)NucleusEnumerators.ProcessId.Default;
                                oDr["SUBMITTAL_FILE_ID"] = oDsSubmittalDet.Tables["FILE_DETAILS"].Rows[j]["SUBMITTAL_FILE_ID"].ToString();
                                oDr["REMARKS"] = oDsSubmittalDet.Tables["FILE_DETAILS"].Rows[j]["REMARKS"].ToString();
                                // A DBNull document type leaves the column unset instead of being
                                // converted to a number.
                                if (oDsSubmittalDet.Tables["FILE_DETAILS"].Rows[j]["SUBMITTAL_DOC_TYPE_ID"] != DBNull.Value)
                                    oDr["SUBMITTAL_DOC_TYPE_ID"] = oTools.ConvertToInt(oDsSubmittalDet.Tables["FILE_DETAILS"].Rows[j]["SUBMITTAL_DOC_TYPE_ID"].ToString());
                                odsData.Tables["INPUT_SUBMITTAL_FILES_UPDATE"].Rows.Add(oDr);
                            }
                            catch
                            {
                            }
                        }


                    }



                }

                // A single call sends the main fields, recipients, custom properties and file
                // updates together.
                eReturncode = oSubmittal.SubmittalOperations(NucleusEnumerators.Submittal.Operations.EditSubmittals, ref odsData, ref sErr);
                Cursor.Current = Cursors.Default;
                if (eReturncode != NucleusEnumerators.ReturnCode_Nucleus.OK)
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (eReturncode == NucleusEnumerators.ReturnCode_Nucleus.OK)
                    MessageBox.Show(MsgManager.GetMessage("M_9271"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // The explorer view is refreshed only when iPFolderID is positive.
                if (iPFolderID > 0)
                {
                    UIOperations.ExplorerViewOperations(UIOperations.ExpViewOprTypes.RefreshUI);
                }
                // Reached only after a successful save. The form is reset, and
                // GetLovValuesToSubmittal is then called for the same submittal id.
                EnableDisable(1);
                GetLovValuesToSubmittal(iSubmittalID);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }
        #endregion

        #region "'''''''''''''''''''' Report ''''''''''''''''''''"
        /// <summary>
        /// Uploads the SOURCE_LOCATION of every row whose ROW_STATUS is not 'D', and writes
        /// FILE_URL and IS_ENCRYPTED back into that row. It returns -1 for a null or empty table,
        /// for missing required columns, or when every row is 'D', because retValue keeps its
        /// initial -1. Otherwise it returns 1 after all uploads succeed. The first failed upload
        /// throws sErr, which is shown if non-blank, and that failing code is returned; rows
        /// uploaded before it keep their URLs.
        /// </summary>
        public int FileUpload(ref System.Data.DataTable oDtData)
        {
            cFileManager oFileOperations;
            int retValue = -1;
            string FileURL = string.Empty;
            string SourceFLocation = string.Empty;
            string sDesti_extension = string.Empty;
            int iEncrypted = 0;
            string sErr = string.Empty;
            DataRow[] drs = null;

            try
            {

                if (oDtData == null || oDtData.Rows.Count == 0 || oDtData.Columns.Contains("SOURCE_LOCATION") == false || oDtData.Columns.Contains("ROW_STATUS") == false)
                {
                    return -1;
                }
                // Result columns are added as strings when absent, so callers need to supply only
                // SOURCE_LOCATION and ROW_STATUS.
                if (oDtData.Columns.Contains("FILE_URL") == false) oDtData.Columns.Add("FILE_URL", typeof(string));
                if (oDtData.Columns.Contains("IS_ENCRYPTED") == false) oDtData.Columns.Add("IS_ENCRYPTED", typeof(string));
                drs = oDtData.Select("ROW_STATUS<>'D'");
                for (int i = 0; i < drs.Length; i++)
                {

                    SourceFLocation = drs[i]["SOURCE_LOCATION"].ToString();
                    // A new cFileManager is created for each uploaded row.
                    oFileOperations = new cFileManager(ref oTools);
                    retValue = oFileOperations.UploadFile(SourceFLocation, ref FileURL, ref iEncrypted, ref sErr);
                    if (retValue == 1)
                    {
                        drs[i]["FILE_URL"] = FileURL;
                        drs[i]["IS_ENCRYPTED"] = iEncrypted;
                    }
                    else
                    {
                        throw new Exception(sErr);
                    }


                }
                // Reached only when every selected upload succeeded. It marks the written URLs as
                // unchanged.
                oDtData.AcceptChanges();

                return retValue;
            }
            catch (Exception e)
            {
                // An exception with a blank message is not shown, but it still returns the last
                // upload result.
                if (e.Message.Trim().Length > 0) MessageBox.Show(e.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return retValue;
            }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Returns 1 when every check passes. Otherwise it shows the failure message and returns
        /// -1. Checks run in order and stop at the first failure: type text and Tag, submittal
        /// number, order text and Tag, and a non-blank To list. The To, CC and distribution lists
        /// are then resolved into oDsUsers. Resolution returning -1 builds the message from
        /// sInvalidUser. Finally, at least one resolved user row is required.
        /// </summary>
        private int Validate(ref System.Data.DataSet oDsUsers)
        {
            MailTools oMailOperations = new MailTools(ref oTools);
            int retValue = -1;
            string sInvalidUser = string.Empty;
            try
            {
                if (txtSumbittalType.Text.ToString().Trim().Length == 0 || txtSumbittalType.Tag == null || txtSumbittalType.Tag.ToString().Trim().Length == 0)
                {
                    retValue = -1;
                    throw (new Exception(MsgManager.GetMessage("M_1980")));
                }

                if (txtSubmittalNo.Text.ToString().Trim().Length == 0)
                {
                    retValue = -1;
                    throw (new Exception(MsgManager.GetMessage("M_1980")));
                }

                if ((txtOrderNo.Text.ToString().Trim().Length == 0 || txtOrderNo.Tag == null) || txtOrderNo.Tag.ToString().Trim().Length == 0)
                {
                    retValue = -1;
                    throw (new Exception(MsgManager.GetMessage("M_1980")));
                }

                if ((txtOrderNo.Text.ToString().Trim().Length == 0 || txtOrderNo.Tag == null) || txtOrderNo.Tag.ToString().Trim().Length == 0)
                {
                    retValue = -1;
                    throw (new Exception(MsgManager.GetMessage("M_1980")));
                }

                if (txtToUers.Text.ToString().Trim().Length == 0)
                {
                    retValue = -1;
                    throw (new Exception(MsgManager.GetMessage("M_1980")));
                }

                // Besides checking the entries, this call fills oDsUsers, which UpdateSubmittal
                // turns into recipient add rows.
                if (oMailOperations.ValidateLoginAndMailId(ref oDsUsers,
                                                          txtToUers.Text,
                                                          txtCCUsers.Text,
                                                          txtDisUser.Text,
                                                          true,
                                                          false,
                                                          ref sInvalidUser) == -1)
                {
                    retValue = -1;
                    throw (new Exception(oTools.GetMessage(sInvalidUser, (int)NucleusConstants.SystemMessageRange.Other_operation_Exception, true)));
                }

                // Resolution can succeed yet yield no user rows. That case is rejected so the
                // submittal never ends up with zero recipients.
                if (oDsUsers == null || oDsUsers.Tables.Count == 0 || oDsUsers.Tables[0].Rows.Count == 0)
                {
                    retValue = -1;
                    throw (new Exception(MsgManager.GetMessage("M_1980")));
                }

                return 1;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return retValue;
            }
        }





        #endregion

        #region Report_op
        /// <summary>
        /// Does nothing when no report row exists, and warns unless iStatus is 0. The schema is
        /// fetched before the Yes/No confirmation, so a schema error ends the handler without
        /// asking. Only after a successful save is oDtReport emptied and rebound. On failure the
        /// report rows stay.
        /// </summary>
        private void tlcDetach_Click(object sender, System.EventArgs e)
        {

            DataSet odsData = new DataSet();
            DataRow oDr = null;
            cSubmittal oSubmittal = new cSubmittal(ref oTools);
            NucleusEnumerators.ReturnCode_Nucleus eReturncode = 0;
            string sErr = string.Empty;

            try
            {
                if (oDtReport == null || oDtReport.Rows.Count == 0) return;
                if (iStatus != 0)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_9272"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                //Collecting schema for INPUT-ALL
                eReturncode = oSubmittal.GetSchema(NucleusEnumerators.Submittal.Operations.EditSubmittals, ref odsData, ref sErr);
                if (eReturncode != NucleusEnumerators.ReturnCode_Nucleus.OK)
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (MessageBox.Show(MsgManager.GetMessage("M_9285"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;

                //Adding to INPUT-MAIN
                oDr = odsData.Tables["INPUT_MAIN"].NewRow();
                oDr["PROCESS_ID"] = (int)NucleusEnumerators.ProcessId.Default;
                oDr["SUBMITTAL_ID"] = iSubmittalID;
                // REMOVE_REPORT set to TRUE is the only change in this request besides the
                // submittal id.
                oDr["REMOVE_REPORT"] = (int)NucleusEnumerators.Center.BooleanValues.TRUE;
                odsData.Tables["INPUT_MAIN"].Rows.Add(oDr);


                eReturncode = oSubmittal.SubmittalOperations(NucleusEnumerators.Submittal.Operations.EditSubmittals, ref odsData, ref sErr);
                if (eReturncode != NucleusEnumerators.ReturnCode_Nucleus.OK)
                {
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                MessageBox.Show(MsgManager.GetMessage("M_9265"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                oDtReport.Rows.Clear();
                xtlReport.DataSource = oDtReport.DefaultView;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        #endregion


        /// <summary>
        /// Attaches a single report file to a saved submittal, which needs iSubmittalID above 0 and
        /// iStatus 0. An existing report row makes it throw, and the catch shows the message.
        /// Because the table is empty at this point, the newly added row is always Rows[0]. That
        /// row is added before the upload so FileUpload can find it, and it is removed again if
        /// schema retrieval or the upload fails.
        /// </summary>
        private void tlcAttachReport_Click(object sender, System.EventArgs e)
        {
            string sFileName = string.Empty;
            Utilities.DocumentTools oUtilityDoc = new Utilities.DocumentTools(ref oTools);
            DataTable dtDocTypes = new DataTable();
            OpenFileDialog dSaveFile = new OpenFileDialog();
            DataRow oDr = null;
            string sFName = string.Empty;
            DataSet odsData = new DataSet();
            DataRow oDrNode = null;
            cSubmittal oSubmittal = new cSubmittal(ref oTools);
            NucleusEnumerators.ReturnCode_Nucleus eReturncode = 0;
            string sErr = string.Empty;

            try
            {
                if (iSubmittalID <= 0) return;
                if (oDtReport != null && oDtReport.Rows.Count > 0)
                {
                    throw (new Exception(MsgManager.GetMessage("M_9295")));
                }
                if (iStatus != 0)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_9273"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                dSaveFile.Title = "Select Report File";
                dSaveFile.Multiselect = false;
                // The dialog result is not checked. Cancelling a new dialog leaves FileName empty,
                // so the block below is skipped.
                dSaveFile.ShowDialog();
                if (dSaveFile.FileName != string.Empty)
                {
                    if (oDtReport == null || oDtReport.Columns.Count == 0)
                    {
                        GenerateReportTable();
                    }
                    oDr = oDtReport.NewRow();
                    sFName = dSaveFile.FileName;
                    oDr["SOURCE_LOCATION"] = sFName;
                    oDr["ORIGINAL_F_NAME"] = Path.GetFileName(sFName);
                    // ROW_STATUS "A" is an ordinary column value. It stays "A" after
                    // AcceptChanges, which changes only the row state.
                    oDr["ROW_STATUS"] = "A";
                    oDr["FILE_ID"] = 0;
                    oDtReport.Rows.Add(oDr);
                    oDtReport.AcceptChanges();
                    //Collecting schema for INPUT-ALL
                    eReturncode = oSubmittal.GetSchema(NucleusEnumerators.Submittal.Operations.EditSubmittals, ref odsData, ref sErr);
                    if (eReturncode != NucleusEnumerators.ReturnCode_Nucleus.OK)
                    {
                        oDtReport.Rows.Remove(oDr);
                        MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    Cursor.Current = Cursors.WaitCursor;
                    //Uploading file
                    if (FileUpload(ref oDtReport) != 1)
                    {
                        oDtReport.Rows.Remove(oDr);
                        return;
                    }

                    //Adding to INPUT-MAIN
                    if (oDtReport.Rows[0]["FILE_URL"].ToString().Trim().Length > 0)
                    {
                        oDrNode = odsData.Tables["INPUT_MAIN"].NewRow();
                        oDrNode["PROCESS_ID"] = (int)NucleusEnumerators.ProcessId.Default;
                        oDrNode["SUBMITTAL_ID"] = iSubmittalID;
                        oDrNode["REPORT_FILE_URL"] = oDtReport.Rows[0]["FILE_URL"];
                        oDrNode["REPORT_FILE_NAME"] = oDtReport.Rows[0]["ORIGINAL_F_NAME"];
                        odsData.Tables["INPUT_MAIN"].Rows.Add(oDrNode);


                        eReturncode = oSubmittal.SubmittalOperations(NucleusEnumerators.Submittal.Operations.EditSubmittals, ref odsData, ref sErr);
                        // The grid is rebound before the result is checked, so the new row is
                        // shown even when the save fails. Only success changes ROW_STATUS to "O".
                        xtlReport.DataSource = oDtReport.DefaultView;
                        if (eReturncode != NucleusEnumerators.ReturnCode_Nucleus.OK)
                        {
                            MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                        oDtReport.Rows[0]["ROW_STATUS"] = "O";
                        Cursor.Current = Cursors.Default;
                        MessageBox.Show(MsgManager.GetMessage("M_9290"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Opens the first report row whose ROW_STATUS is not 'D'. A FILE_ID above 0 opens the
        /// stored file by id. A freshly attached row keeps FILE_ID 0 and is opened from its local
        /// SOURCE_LOCATION instead. With no usable row, nothing happens.
        /// </summary>
        private void tlcview_Click(object sender, System.EventArgs e)
        {
            int iFile_ID = 0;
            string sErr = string.Empty;
            DataRow[] oDrArray = null;
            string sSoureFileLocation = string.Empty;

            try
            {
                FileManager.FileManager oFileOperations = new FileManager.FileManager(ref oTools);

                if (oDtReport != null && oDtReport.Rows.Count > 0)
                {
                    oDrArray = oDtReport.Select("ROW_STATUS<>'D'");
                    if (oDrArray.Length != 0)
                    {
                        iFile_ID = oTools.ConvertToInt(oDrArray[0]["FILE_ID"].ToString());
                        sSoureFileLocation = oDrArray[0]["SOURCE_LOCATION"].ToString();
                    }
                }


                if (iFile_ID > 0)
                {
                    // Any error text from either view call goes into sErr, which this handler does
                    // not display.
                    oFileOperations.View_File(iFile_ID, ref sErr);
                }
                else if (sSoureFileLocation.Trim().Length > 0)
                {
                    FileManager.FileManager oFileOperationsLoc = new FileManager.FileManager(ref oTools);
                    oFileOperationsLoc.View(sSoureFileLocation, ref sErr);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
