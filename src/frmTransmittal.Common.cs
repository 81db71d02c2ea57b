/*
 * Shared helpers of the transmittal window: fixed codes and status texts, message and timing
 * helpers, the lookup lists and user suggestions loaded at start, and the grid layout and per-user
 * recent list kept as XML files in a Cache folder under oTools.LocalUserAppDataPath. It also holds
 * the save, open and clear flow. SaveTransmittal reports its outcome through the form field
 * iFlagCheck rather than a return value. ClearTransmittal reads that field after asking to save,
 * so a failed save keeps the screen. ClearScreen resets the controls and the per-transmittal
 * fields, and each recent-list menu item runs ClearTransmittal before ShowTransmittal.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Shared;
using WMsg;

namespace Transmittal
{
    public partial class frmTransmittal : System.Windows.Forms.Form
    {
        #region Form's own enumerations and constants

        /// <summary>
        /// Result of FillStatus; Failure comes back together with the error text in rsErr.
        /// </summary>
        private enum ReturnCodes { Failure = -1, Success = 1 }
        private enum enumResult { B_SUCCESS = 1 }
        /// <summary>Documents of a transmittal with / without workflow (iTransDocType) and the matching cached add option.</summary>
        private enum enumModes { WF = 1, NON_WF = 2, BUSINESSLOGIC = 4, NONBUSINESSLOGIC = 5 }
        private static class TransmittalDocType
        {
            public const int InternalApi = 0;
            public const int ExternalApi = 3;
        }
        /// <summary>Revision override state of a document added again on a re-release.</summary>
        private enum release { NO_NEED = 1, NEED_TO_OVERRIDE = 2 }
        private enum ReportMenu { Generate = 1, FromDisk = 2 }
        /// <summary>STAGE_TYPE of a workflow stage that sends to a transmittal (routing refuses documents standing there).</summary>
        private enum ActionStage { Transmittal = 2 }
        /// <summary>CHAR_OBJ_TYPE of a template mapping row (the values the custom property queries of the report use).</summary>
        private enum TemplateMappingCharType { Document = 0, Task = 1, ProjectField = 5, TransmittalType = 23 }
        /// <summary>OBJ_TYPE of the custom property class of tasks.</summary>
        private enum TaskExtFieldType { TaskCustomProperties = 1 }
        /// <summary>Status texts shown in txtStatus.</summary>
        private static class cTransCat
        {
            /// <summary>
            /// ClearTransmittal compares txtStatus.Text with the literal "RELEASED", the same text
            /// as sStatusReleased, so the two have to change together.
            /// </summary>
            public const string sStatusReleased = "RELEASED";
            public const string sStatusAcknowledged = "ACKNOWLEDGED";
            public const string sStatusDeleted = "DELETED";
        }

        #endregion

        #region Messages and diagnostics

        /// <summary>Shows a message; an empty one is not shown.</summary>
        public void MsgBox(string sMsg)
        {
            // Null and empty texts are both skipped, so a caller can pass an error string straight
            // through without first checking whether anything went wrong.
            if (sMsg != null && sMsg.Length > 0)
                MessageBox.Show(sMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>Checks before a save (iMode 1): a type must be assigned. Returns true when the save may go on.</summary>
        private bool PromptMsg(int iMode)
        {
            // Only mode 1 has a check; every other mode returns true. Because of Trim, a type box
            // holding only spaces counts as unassigned.
            if (iMode == 1 && txtTT.Text.Trim().Length == 0)
            {
                MsgBox("Transmittal Type has not been assigned.");
                return false;
            }
            return true;
        }

        private void DiagStart()
        {
            // Only the time of day is kept; PrintDiagResult subtracts it from the current time of
            // day.
            mdtDiaStart = DateTime.Now.TimeOfDay;
        }

        private void PrintDiagResult(string sStep)
        {
            // Debug.WriteLine is compiled out unless DEBUG is defined, so other builds print
            // nothing. Example: DiagStart at 10:00:00.000 and a call with "Load" at 10:00:01.250
            // prints "Load : 1250 ms".
            System.Diagnostics.Debug.WriteLine(sStep + " : " + (DateTime.Now.TimeOfDay - mdtDiaStart).TotalMilliseconds.ToString() + " ms");
        }

        private void Localise()
        {
            Form oForm = this;
            string sErr = string.Empty;
            try
            {
                // The form is handed over by reference together with the assembly name. Any
                // exception is caught and dropped and sErr is not shown, so the window still opens
                // with the texts it already has.
                new CGuiApi().CustomiseUI(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, ref oForm, ref sErr);
            }
            catch { }
        }

        #endregion

        #region Lists loaded at start

        /// <summary>Fills the internal status lookup of the document grid.</summary>
        private ReturnCodes FillStatus(ref string rsErr)
        {
            DataSet oDs = new DataSet();
            try
            {
                string[] sSql = new string[] { "*,SELECT INTR_STAT_CODE, INTR_STAT_DESC FROM INT_STAT_MSTR ORDER BY INTR_STAT_CODE" };
                // GetData signals success with 1; any other result returns Failure with rsErr as
                // GetData left it.
                if (oTools.GetData(oTools.Native, sSql, ref oDs, ref rsErr) != 1) return ReturnCodes.Failure;
                repInternalStatus1.DataSource = oDs.Tables[0].DefaultView;
                // The code column serves as both display and value, so the grid shows and stores
                // the status code itself.
                repInternalStatus1.DisplayMember = "INTR_STAT_CODE";
                repInternalStatus1.ValueMember = "INTR_STAT_CODE";
                return ReturnCodes.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "FillStatus", this.Name, "Transmittal");
                return ReturnCodes.Failure;
            }
        }

        /// <summary>Sheet sizes for the print size lookup (PRINT_SIZE, SHT_DESC).</summary>
        private void GetSheetSizes(ref DataSet oDs)
        {
            string sErr = string.Empty;
            try
            {
                string[] sSql = new string[] { "*,SELECT SHT_SIZE AS PRINT_SIZE, SHT_DESC FROM DOC_SIZE_MSTR ORDER BY SHT_DESC" };
                // The return code is not examined and only an exception is logged; the caller
                // receives oDs as GetData filled it.
                oTools.GetData(oTools.Native, sSql, ref oDs, ref sErr);
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "GetSheetSizes", this.Name, "Transmittal");
            }
        }

        /// <summary>Approval request codes for the approval request lookup.</summary>
        private void SearchApprReqst(ref DataSet oDs)
        {
            string sErr = string.Empty;
            try
            {
                string[] sSql = new string[] { "*,SELECT APR_REQ_CODE, APR_REQ_DESC FROM DOC_APR_REQ_CODES_MSTR ORDER BY APR_REQ_CODE" };
                // Same pattern as GetSheetSizes: the lookup arrives through oDs and only
                // exceptions are logged.
                oTools.GetData(oTools.Native, sSql, ref oDs, ref sErr);
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "SearchApprReqst", this.Name, "Transmittal");
            }
        }

        /// <summary>Active users as suggestions of the To, CC and distribution boxes.</summary>
        private void InitializeAutoFill()
        {
            DataSet ds = null;
            try
            {
                new Utilities.DocumentTools(ref oTools).LoadActiveUser(ref ds);
                // With no active users the method returns and the boxes are left without
                // suggestion data.
                if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0) return;
                // The three recipient boxes share one user table. Entries are keyed by LOGIN_NAME
                // and shown as DISPLAY_NAME. Semicolon, Enter and Tab are hooked keys, and ';'
                // separates entries, the same separator FilltoTextBoxes and AddExternalResources
                // write.
                foreach (CustomizedControls.WRichTextBox oBox in new CustomizedControls.WRichTextBox[] { txtToUers, txtCCUsers, txtDisUser })
                {
                    oBox.ValueMember = "LOGIN_NAME";
                    oBox.DisplayMember = "DISPLAY_NAME";
                    oBox.SuggestionData = ds.Tables[0];
                    oBox.HookedKeys.Add(Keys.OemSemicolon);
                    oBox.HookedKeys.Add(Keys.Return);
                    oBox.HookedKeys.Add(Keys.Tab);
                    oBox.KeySeparator = ";";
                    oBox.BringToFront();
                }
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "InitializeAutoFill", this.Name, "Transmittal");
            }
        }

        /// <summary>
        /// One path serves LoadGridLayotfromCache and TransgridColumnCaching, so a saved layout is
        /// read back from the same file it was written to.
        /// </summary>
        private string TransGridLayoutFile()
        {
            return Path.Combine(Path.Combine(oTools.LocalUserAppDataPath, "Cache"), "TransDocGridLayout.xml");
        }

        /// <summary>Restores the saved column layout of the document grid.</summary>
        private void LoadGridLayotfromCache()
        {
            try
            {
                // Without a file the designer layout stays; a file that cannot be read is ignored
                // by the empty catch.
                if (File.Exists(TransGridLayoutFile())) gvTransmittalDocs.RestoreLayoutFromXml(TransGridLayoutFile());
            }
            catch { }
        }

        /// <summary>Saves the column layout of the document grid when the form closes.</summary>
        private void TransgridColumnCaching()
        {
            try
            {
                // CreateDirectory does nothing when the folder exists and creates the Cache folder
                // on the first save.
                Directory.CreateDirectory(Path.GetDirectoryName(TransGridLayoutFile()));
                // With StoreDataSettings false, data settings such as sorting, grouping and
                // filtering stay out of the file, so only the column layout is restored.
                gvTransmittalDocs.OptionsLayout.StoreDataSettings = false;
                gvTransmittalDocs.SaveLayoutToXml(TransGridLayoutFile());
            }
            catch { }
        }

        /// <summary>
        /// Records an opened transmittal (-1: none) in the user's recent list and rebuilds the
        /// drop-down of the open button from it.
        /// </summary>
        private void SaveAndUpdate_RecentList(int iTransId)
        {
            // Default list length, also used when the configured value is missing or not a number.
            int iTotalItems = 5;
            string sErr = string.Empty;
            DataSet oDsRecent = new DataSet();
            DataSet oDsTrans = new DataSet();
            try
            {
                string sFolder = Path.Combine(oTools.LocalUserAppDataPath, "Cache");
                string sXmlPath = Path.Combine(sFolder, "Transmittal_RecentList.xml");
                Directory.CreateDirectory(sFolder);
                try { iTotalItems = Convert.ToInt32(oTools.get_SysConfigData(Shared.Tools.SysConfig_FieldName.FILES_RECENTLYOPENLIST)); }
                catch { iTotalItems = 5; }
                // On the first run the file is written with only its schema, so ReadXml with
                // ReadSchema yields a table with typed TRANS_ID, LOGIN_NAME and OPENED_ON columns.
                if (!File.Exists(sXmlPath))
                {
                    DataTable oDt = oDsRecent.Tables.Add("RecentList");
                    oDt.Columns.Add("TRANS_ID", typeof(int));
                    oDt.Columns.Add("LOGIN_NAME");
                    oDt.Columns.Add("OPENED_ON", typeof(DateTime));
                    oDsRecent.WriteXml(sXmlPath, XmlWriteMode.WriteSchema);
                }
                oDsRecent = new DataSet();
                oDsRecent.ReadXml(sXmlPath, XmlReadMode.ReadSchema);
                // An id of 0 or below, such as -1, only rebuilds the menu. Rows are appended and
                // not pruned here; the length limit is applied when reading.
                if (iTransId > 0)
                {
                    oDsRecent.Tables[0].Rows.Add(iTransId, oTools.LoginName, DateTime.Now);
                    oDsRecent.WriteXml(sXmlPath, XmlWriteMode.WriteSchema);
                }
                // The list starts with -999 so that the IN clause stays valid when the user has no
                // entries, giving "IN (-999)".
                StringBuilder sbIds = new StringBuilder("-999");
                System.Collections.Generic.List<string> lstIds = new System.Collections.Generic.List<string>();
                // Only this user's rows are read, newest first. Repeated opens of one transmittal
                // keep just the newest row, and reading stops at iTotalItems distinct ids. Example
                // with a limit of 2 and rows 12 (10:05), 7 (10:03), 12 (10:01) and 9 (09:50): the
                // list is 12, 7.
                foreach (DataRow oDr in oDsRecent.Tables[0].Select("LOGIN_NAME = '" + oTools.LoginName.Replace("'", "''") + "'", "OPENED_ON DESC"))
                {
                    if (lstIds.Count >= iTotalItems) break;
                    if (lstIds.Contains(oDr["TRANS_ID"].ToString())) continue;
                    lstIds.Add(oDr["TRANS_ID"].ToString());
                    sbIds.Append("," + oTools.ConvertToInt(oDr["TRANS_ID"].ToString()).ToString());
                }
                cmdTN.DropDownItems.Clear();
                // The menu is cleared before the query, so a failed query leaves it empty.
                string[] sSql = new string[] { "*,SELECT TRANS_ID, TRANS_REF_NO FROM TRANSMITTAL_MST WHERE TRANS_ID IN (" + sbIds.ToString() + ")" };
                if (oTools.GetData(oTools.Native, sSql, ref oDsTrans, ref sErr) == 1 && oDsTrans.Tables.Count > 0)
                {
                    // Items are added in the order of lstIds, newest first, not in the order the
                    // query returns; an id with no TRANSMITTAL_MST row gets no item.
                    foreach (string sId in lstIds)
                    {
                        DataRow[] oDrs = oDsTrans.Tables[0].Select("TRANS_ID = " + sId);
                        if (oDrs.Length == 0) continue;
                        ToolStripMenuItem oItem = new ToolStripMenuItem(oDrs[0]["TRANS_REF_NO"].ToString());
                        oItem.Tag = sId;
                        oItem.Click += delegate(object sender, EventArgs e)
                        {
                            // Only a 0 from ClearTransmittal, given when the user cancels or the
                            // save fails, stops the open.
                            if (ClearTransmittal() != 0) ShowTransmittal(oTools.ConvertToInt(((ToolStripMenuItem)sender).Tag.ToString()));
                        };
                        cmdTN.DropDownItems.Add(oItem);
                    }
                }
                // txtTN.Text is stored as the item text, so this call belongs after the
                // transmittal's number is on screen.
                if (iTransId > 0)
                    oTools.saveRecentItems(iTransId, (int)Shared.Enumerators.Objects.TRANSMITTAL, (int)Shared.Enumerators.Objects.TRANSMITTAL, txtTN.Text, null, oTools.LoginName, ref sErr);
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "SaveAndUpdate_RecentList", this.Name, "Transmittal");
            }
        }

        #endregion

        #region Save, open, clear

        /// <summary>
        /// Saves the transmittal shown. iFlagCheck is 1 afterwards when the save did not go
        /// through, so the callers that go on (report generation) stop.
        /// </summary>
        private void SaveTransmittal(int iCalledFrom)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // iFlagCheck is the only outcome callers see: 0 when Save returned 1, otherwise 1.
                iFlagCheck = Save() == 1 ? 0 : 1;
                // Called before another transmittal is opened: what was just saved goes to the recent list.
                if (iCalledFrom == 1 && iFlagCheck == 0 && txtTN.Tag != null && oTools.ConvertToInt(txtTN.Tag.ToString()) > 0)
                    SaveAndUpdate_RecentList(oTools.ConvertToInt(txtTN.Tag.ToString()));
            }
            catch (Exception ex)
            {
                // An exception counts as a failed save as well.
                iFlagCheck = 1;
                oTools.ErrorLog(ex.ToString(), ex.Message, "SaveTransmittal", this.Name, "Transmittal");
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>Save started by attaching a report (iSaveByTranRptAttach is 1): returns Save's result.</summary>
        private int SaveTransByRptAttach()
        {
            try
            {
                // Unlike SaveTransmittal, this sets no cursor, no iFlagCheck and no recent-list
                // entry; an exception maps to -1.
                return Save();
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "SaveTransByRptAttach", this.Name, "Transmittal");
                return -1;
            }
        }

        /// <summary>Asks for an existing transmittal and shows it.</summary>
        private void OpenTransmittal()
        {
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            try
            {
                Search.CommomSearch oSearch = new Search.CommomSearch(ref oTools);
                oSearch.Get_Transmittal(ref oDs, null, ref sErr);
                // Only the first returned row is opened; an empty result without an error text
                // does nothing.
                if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                {
                    ShowTransmittal(oTools.ConvertToInt(oDs.Tables[0].Rows[0]["TRANS_ID"].ToString()));
                }
                else if (sErr.Length > 0) MsgBox(sErr);
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "OpenTransmittal", this.Name, "Transmittal");
            }
        }

        /// <summary>
        /// Clears the window. With unsaved changes the user is asked first: Yes saves, Cancel
        /// keeps everything and returns 0. Returns 1 when the window was cleared.
        /// </summary>
        private int ClearTransmittal()
        {
            try
            {
                // The question is asked only with pending changes and either an enabled Save
                // button or a released transmittal; otherwise the window clears at once. The
                // default button is No, which clears without saving.
                if (iSavePending == 1 && (cmdSave.Enabled || txtStatus.Text == "RELEASED"))
                {
                    DialogResult oDr = MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_789"), 1900113, false), oTools.ApplicationName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
                    if (oDr == DialogResult.Cancel) return 0;
                    if (oDr == DialogResult.Yes)
                    {
                        SaveTransmittal(0);
                        // A failed save keeps the window and its data so nothing unsaved is lost;
                        // an exception further down returns -1 instead.
                        if (iFlagCheck == 1) return 0;
                    }
                }
                ClearScreen();
                return 1;
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "ClearTransmittal", this.Name, "Transmittal");
                return -1;
            }
        }

        /// <summary>Empties every field, list and grid of the window and the state kept for the transmittal shown.</summary>
        private void ClearScreen()
        {
            try
            {
                // The loop first sets every Tag to an empty string, and the two Tags after it then
                // get their numeric starting values; moving those two lines above the loop would
                // lose these values.
                foreach (TextBox oTxt in new TextBox[] { txtTN, txtON, txtLCS, txtDescription, txtRemarks, txtTransRemarks, txtStatus, txtCB, txtRB, txtCO, txtRO, txtDistributionList, txtDistri })
                {
                    oTxt.Text = string.Empty;
                    oTxt.Tag = string.Empty;
                }
                txtDistri.Tag = -1;
                txtDistributionList.Tag = 0;
                txtTN.ReadOnly = false;
                // a cleared window takes a new transmittal (cTrans: IsTransWindClear), unless it is cleared to create one
                cmdCreate.Enabled = oButtonSelection != ButtonSelection.New;
                ClearTransType();
                txtToUers.Text = string.Empty;
                txtCCUsers.Text = string.Empty;
                txtDisUser.Text = string.Empty;
                lblCreatedOn.Visible = false;
                lblCreatedOn.Tag = null;
                lblPDFWorkProcessing.Visible = false;
                lnkPDFConversionErrors.Visible = false;
                // Cloning keeps the columns and drops the rows, so the grid stays bound to the
                // same schema and keeps its column settings.
                if (gcTransDocs.DataSource is DataView)
                {
                    DataTable oDt = ((DataView)gcTransDocs.DataSource).Table.Clone();
                    gcTransDocs.DataSource = oDt.DefaultView;
                }
                else
                {
                    // the first clear binds the documents' columns, empty: the load reads the grid as a DataView
                    DataSet oDsEmpty = null;
                    string sErr = string.Empty;
                    // If this query fails, the grid keeps its earlier data source and the next
                    // clear tries again.
                    if (oTools.GetData(oTools.Native, new string[] { GetTransmittalDocDetailsQuery(0) }, ref oDsEmpty, ref sErr) == 1)
                        gcTransDocs.DataSource = oDsEmpty.Tables[0].DefaultView;
                }
                oDtTransDocs = new DataTable();
                oDS = null;
                xtlReport.DataSource = null;
                xtlAttachment.DataSource = null;
                xtlReport.ClearNodes();
                xtlAttachment.ClearNodes();
                oDsFile = new DataSet();
                oDsTranReport = new DataSet();
                oDsTranAttach = new DataSet();
                oDsDistributionTO_CC = new DataSet();
                oDsGrp_Circulation_Dtls = null;
                oDsLcsCopy = new DataSet();
                oDsLcsOveridden = null;
                iTransmittalId = 0;
                iLCSType = -1;
                iLCSRevId = 0;
                iLcsUseExs = -1;
                iAttachedFileID = -1;
                // With iSavePending back at 0 the next ClearTransmittal clears without asking, and
                // iFlagCheck at 0 drops the result of an earlier save.
                iSavePending = 0;
                iFlagCheck = 0;
                bReleaseAgain = false;
                bSaveClicked = false;
                iSaveByTranRptAttach = 0;
                sDragItems = null;
            }
            catch (Exception ex)
            {
                oTools.ErrorLog(ex.ToString(), ex.Message, "ClearScreen", this.Name, "Transmittal");
            }
        }

        /// <summary>Clears the transmittal type and what depends on it (numbering template).</summary>
        private void ClearTransType()
        {
            txtTT.Text = string.Empty;
            txtTT.Tag = string.Empty;
            // AccessibleName holds the type id that the custom property methods convert to an int;
            // empty gives 0 and they stop.
            txtTT.AccessibleName = string.Empty;
            sNumberingTemplateText = string.Empty;
            iNumberingTemplateId = 0;
            sPrevTransmittalType = string.Empty;
            // Both buttons stay disabled until a type is chosen again;
            // FillDetailsBasedOnTransmittlType enables the clear button.
            btnGenerateTrnNo.Enabled = false;
            btnClearTransType.Enabled = false;
        }

        #endregion
    }
}
