/*
 * Toolbar handlers for the submittal form that download, replace and register the files listed in
 * its FILE_DETAILS grid table. All of them act on rows whose CHK column is 1, and they commit
 * pending grid edits first so that new ticks are counted. Download builds a file-details input
 * table and passes it, with a folder the user picks, to a background thread. Replace either
 * uploads one chosen file through the gateway's _FileUpload operation or hands several rows to a
 * multiple-replace form and then reloads the file details. Register builds a small dataset from
 * the checked rows and opens a bulk document form, whose output is kept in oDtTemp before
 * RefreshGrid runs. The handlers share the form's oDsSubmittalDet, iStatus, iSubmittalID and
 * oTools.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using Shared;
using WMsg;
using WSecurity;
using Nucleus_GateWay;
using FileManager;
using Document;
using Microsoft.Win32;
using System.IO;

namespace Transmittal
{
    public partial class frmSubmittalTransmital : Form
    {
        #region ToolStrip Events

        /// <summary>
        /// Runs the permission and status checks, turns the checked rows into INPUT_MAIN rows, asks
        /// for a target folder and remembers it in a local XML cache. It then locks the toolbar and
        /// starts the download thread. Every failure, including the checks below, ends as a warning
        /// box shown by the catch.
        /// </summary>
        private void tsbDownload_Click(object sender, EventArgs e)
        {
            DataRow oDrGrid = null;
            DataRow[] drFilterGrid = null;
            DataRow drFile = null;
            // Numbering starts at 1 and goes up once per added row, so three checked files get
            // PROCESS_ID 1, 2 and 3.
            int iProcessId = 1;
            FileManager.FileManager oFileManager = new FileManager.FileManager(ref oTools);
            DataSet oDsFiles = new DataSet();
            string sErrorMessage = string.Empty;
            Nucleus_GateWay.cDocument Document = new Nucleus_GateWay.cDocument(ref oTools);
            NucleusEnumerators.ReturnCode_Nucleus eDocumentRetCode = NucleusEnumerators.ReturnCode_Nucleus.Error;
            string sIdoc_Id = string.Empty;
            string sDocNo = string.Empty;
            string sRevNo = string.Empty;
            FolderBrowserDialog FolderBrowser = new FolderBrowserDialog();
            try
            {
                string sMessage = string.Empty;
                WSecurity.CSecurity oSec = new WSecurity.CSecurity(ref oTools);
                WSecurity.Tools oSecTools = new WSecurity.Tools(ref oTools);
                // The -1 object id asks for an application-level check on the Submittal object. On
                // false, sMessage holds the text shown to the user and the method stops before it
                // touches any data.
                bool bSecurityFlag = oSec.SM_CheckSecurity(NucleusEnumerators.Nucleus_Objects.Submittal, -1/*For Application Level Object(Submittal) */, oTools.LoginName, CSecurity.SecurityAccess.Download_Submittal, ref sMessage);
                if (bSecurityFlag == false)
                {
                    MessageBox.Show(sMessage, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // Throwing here, rather than returning, sends the message through the catch below,
                // which shows it as a warning; the finally block still resets the cursor.
                if (iStatus == (int)NucleusEnumerators.Transmittal.WIP_Closed)
                {
                    throw new Exception(MsgManager.GetMessage("M_9292"));
                }
                // PostEditor pushes the value of the cell being edited into the bound table, and
                // AcceptChanges commits it, so the CHK=1 filter also sees a box the user has only
                // just ticked.
                gvSubmittal.PostEditor();
                oDsSubmittalDet.Tables[TableNames.FILE_DETAILS].AcceptChanges();
                drFilterGrid = oDsSubmittalDet.Tables[TableNames.FILE_DETAILS].Select("CHK=1");
                if (drFilterGrid.Length == 0)
                {
                    throw new Exception(MsgManager.GetMessage("M_2588"));
                }
                // Fetches the empty input schema for the _GetFileDetails document operation; its
                // INPUT_MAIN table receives one row per selected file. A non-success code raises
                // sErrorMessage as the warning.
                if (Document.GetSchema_Document(NucleusEnumerators.Document.Operations._GetFileDetails, ref oDsFiles, ref sErrorMessage) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    throw new Exception(sErrorMessage);
                }
                Cursor.Current = Cursors.WaitCursor;
                // Each of the five columns is added only when the schema lacks it, because adding
                // a column name that already exists makes DataColumnCollection.Add throw.
                if (!oDsFiles.Tables[TableNames.INPUT_MAIN].Columns.Contains("ORIGINAL_F_NAME"))
                {
                    oDsFiles.Tables["INPUT_MAIN"].Columns.Add("ORIGINAL_F_NAME", typeof(String));
                }
                if (!oDsFiles.Tables[TableNames.INPUT_MAIN].Columns.Contains("FILE_TYPE"))
                {
                    oDsFiles.Tables["INPUT_MAIN"].Columns.Add("FILE_TYPE", typeof(String));
                }
                if (!oDsFiles.Tables[TableNames.INPUT_MAIN].Columns.Contains("DOC_NO"))
                {
                    oDsFiles.Tables["INPUT_MAIN"].Columns.Add("DOC_NO", typeof(String));
                }
                if (!oDsFiles.Tables[TableNames.INPUT_MAIN].Columns.Contains("SHEET_NO"))
                {
                    oDsFiles.Tables["INPUT_MAIN"].Columns.Add("SHEET_NO", typeof(String));
                }
                if (!oDsFiles.Tables[TableNames.INPUT_MAIN].Columns.Contains("SUBMITTAL_FILE_ID"))
                {
                    oDsFiles.Tables["INPUT_MAIN"].Columns.Add("SUBMITTAL_FILE_ID", typeof(String));
                }
                for (int i = 0; i < drFilterGrid.Length; i++)
                {
                    oDrGrid = oDsFiles.Tables[TableNames.INPUT_MAIN].NewRow();
                    drFile = drFilterGrid[i];
                    oDrGrid = oDsFiles.Tables[TableNames.INPUT_MAIN].NewRow();
                    oDrGrid["PROCESS_ID"] = iProcessId;
                    // FILE_ID holds the submittal file id as an int, while the SUBMITTAL_FILE_ID
                    // column added above keeps the same value as text.
                    oDrGrid["FILE_ID"] = oTools.ConvertToInt(drFile["SUBMITTAL_FILE_ID"].ToString());
                    oDrGrid["ORIGINAL_F_NAME"] = drFile["ORIGINAL_F_NAME"].ToString();
                    oDrGrid["FILE_TYPE"] = drFile["FILE_TYPE"].ToString();
                    oDrGrid["DOC_NO"] = drFile["DOC_NO"].ToString();
                    oDrGrid["SHEET_NO"] = drFile["SHEET_NO"].ToString();
                    oDrGrid["SUBMITTAL_FILE_ID"] = drFile["SUBMITTAL_FILE_ID"].ToString();
                    oDsFiles.Tables[TableNames.INPUT_MAIN].Rows.Add(oDrGrid);
                    iProcessId++;
                }
                // The cache is a FIELD_NAME/VALUE table stored as XML under the user's app-data
                // path, and its path is kept in the form field sLocalCacheFilePath. A missing or
                // unreadable file leaves the table empty, and the folder dialog then opens without
                // a preset path.
                DataTable dtLocalUserCache = new DataTable();
                sLocalCacheFilePath = oTools.LocalUserAppDataPath + "\\LocalUserChache.XML";
                if (System.IO.File.Exists(sLocalCacheFilePath))
                {
                    try { dtLocalUserCache.ReadXml(sLocalCacheFilePath); }
                    catch { }//Do not throw any exception
                }
                string sPath = string.Empty;
                DataRow drLocalCache = null;
                if (dtLocalUserCache != null && dtLocalUserCache.Rows.Count > 0)
                {
                    if (dtLocalUserCache.Columns.Contains("FIELD_NAME") && dtLocalUserCache.Columns.Contains("VALUE"))
                    {
                        // Only the first SUBMITTAL_DOWNLOAD_PATH row is used, and it presets the
                        // dialog only if that directory still exists. For example, a cached folder
                        // that has since been deleted is ignored and the dialog opens at its
                        // default.
                        DataRow[] drs = dtLocalUserCache.Select("FIELD_NAME='SUBMITTAL_DOWNLOAD_PATH'");
                        if (drs.Length > 0) sPath = drs[0]["VALUE"].ToString().Trim();
                        if (System.IO.Directory.Exists(sPath))
                        {
                            FolderBrowser.SelectedPath = sPath;
                        }
                    }
                }
                else { dtLocalUserCache = new DataTable(); }
                // Makes sure both columns exist, so the Select on FIELD_NAME and the row writes
                // below work even when the cache was empty or absent; Select on an unknown column
                // would throw.
                if (!dtLocalUserCache.Columns.Contains("FIELD_NAME")) dtLocalUserCache.Columns.Add("FIELD_NAME", typeof(string));
                if (!dtLocalUserCache.Columns.Contains("VALUE")) dtLocalUserCache.Columns.Add("VALUE", typeof(string));
                // If the user cancels, or picks a folder that does not exist, the method ends
                // without downloading and without writing the cache.
                DialogResult dialogResult = FolderBrowser.ShowDialog();
                string _sSelectedPath = string.Empty;
                if (dialogResult == DialogResult.OK)
                {
                    if (System.IO.Directory.Exists(FolderBrowser.SelectedPath))
                    {
                        // Updates the existing path entry in place or appends one, so the cache
                        // never gains a second SUBMITTAL_DOWNLOAD_PATH row from this code.
                        DataRow[] drLocalCacheFilePath = dtLocalUserCache.Select("FIELD_NAME='SUBMITTAL_DOWNLOAD_PATH'");
                        if (drLocalCacheFilePath.Length > 0)
                        {
                            drLocalCacheFilePath[0]["FIELD_NAME"] = "SUBMITTAL_DOWNLOAD_PATH";
                            drLocalCacheFilePath[0]["VALUE"] = FolderBrowser.SelectedPath;
                        }
                        else
                        {
                            drLocalCache = dtLocalUserCache.NewRow();
                            drLocalCache["FIELD_NAME"] = "SUBMITTAL_DOWNLOAD_PATH";
                            drLocalCache["VALUE"] = FolderBrowser.SelectedPath;
                            dtLocalUserCache.Rows.Add(drLocalCache);
                        }
                        dtLocalUserCache.AcceptChanges();
                        // DataTable.WriteXml needs a table name, so one is set first. WriteSchema
                        // stores the column definitions alongside the data so ReadXml above can
                        // rebuild FIELD_NAME and VALUE.
                        dtLocalUserCache.TableName = "USER_CACHE";
                        dtLocalUserCache.WriteXml(sLocalCacheFilePath, System.Data.XmlWriteMode.WriteSchema);
                        // For the duration of the download, the Download button is swapped for
                        // Stop, and the transmittal toolbar, the top group box, the report
                        // toolbar, Replace and Register are all disabled.
                        tsbDownload.Enabled = false;
                        tsbStopDownLoad.Enabled = true;
                        tsbDownload.Visible = false;
                        tsbStopDownLoad.Visible = true;
                        tsTrans.Enabled = false;
                        gpboxTransDetailTop.Enabled = false;
                        tlsreport.Enabled = false;
                        tsbReplace.Enabled = false;
                        tsbRegister.Enabled = false;
                        tsbStopDownLoad.Select();
                        _sSelectedPath = FolderBrowser.SelectedPath;
                        Cursor.Current = Cursors.WaitCursor;
                        #region gridview

                        // A download thread from an earlier click that is still running is aborted
                        // and released before the new one is created, so only the latest thread is
                        // held in newThrd.
                        if (newThrd != null)
                        {
                            if (newThrd.IsAlive)
                            {
                                newThrd.Abort();
                                newThrd = null;
                            }
                        }
                        if (mt != null)
                        {
                            mt = null;
                        }

                        // The new MyThread gets the built file rows, the chosen folder, the shared
                        // tools object and this form, and its run method executes on the new
                        // thread. IsBackground lets the process exit without waiting for that
                        // thread.
                        mt = new MyThread(oDsFiles, _sSelectedPath, ref oTools, this);
                        newThrd = new Thread(new ThreadStart(mt.run));
                        newThrd.IsBackground = true;
                        newThrd.Start();
                        // If the form field bIsDownLoadCompleted is already true at this point,
                        // the buttons and panels disabled above are restored and message M_9279 is
                        // shown.
                        if (bIsDownLoadCompleted)
                        {
                            tsbStopDownLoad.Enabled = false;
                            tsbDownload.Enabled = true;
                            MessageBox.Show(MsgManager.GetMessage("M_9279"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            tsbDownload.Visible = true;
                            tsbStopDownLoad.Visible = false;
                            tsTrans.Enabled = true;
                            gpboxTransDetailTop.Enabled = true;
                            tlsreport.Enabled = true;
                            tsbReplace.Enabled = true;
                            tsbRegister.Enabled = true;
                        }
                        Cursor.Current = Cursors.Default;
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                // Both thrown checks and unexpected errors land here as a warning box with the
                // exception text.
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            finally
            {
                // Runs on every exit, including the early return after a failed security check, so
                // the wait cursor set above never stays on.
                Cursor.Current = Cursors.Default;
            }
        }
        /// <summary>
        /// Replaces the file behind checked rows once it has the rows and a status other than
        /// Closed. Rows that already have a FILE_ID above 0 are dropped after the user confirms.
        /// Several remaining rows go to frmReplaceMultipleFiles; a single row gets a new file
        /// chosen, checked, uploaded and recorded here. Errors are only written to the error log,
        /// never shown.
        /// </summary>
        private void tsbReplace_Click(object sender, EventArgs e)
        {
            DataRow[] oDrGrid = null;
            DataSet oDsReeplace = new DataSet();
            string sErrorMessage = string.Empty;
            DataRow oDrReeplace = null;
            Nucleus_GateWay.cSubmittal oSubmittal = new Nucleus_GateWay.cSubmittal(ref oTools);
            NucleusEnumerators.ReturnCode_Nucleus eRetCode = NucleusEnumerators.ReturnCode_Nucleus.Failure;
            DataTable dtSingleFileSelected = new DataTable();
            DataRow dr = null;
            DataRow drSub = null;
            DataTable dtSelectedRec = null;  //For multiple Replacements, sending selected records only to a temporary operation
            DataTable dtTemp = new DataTable();      //Copy of the selected record from UI
            try
            {
                // Commits the grid's pending edit so the CHK filters below see the current ticks.
                gvSubmittal.PostEditor();
                oDsSubmittalDet.Tables[TableNames.FILE_DETAILS].AcceptChanges();
                if (oDsSubmittalDet != null && oDsSubmittalDet.Tables.Count > 0 && oDsSubmittalDet.Tables.Contains(TableNames.FILE_DETAILS) && oDsSubmittalDet.Tables[TableNames.FILE_DETAILS].Rows.Count > 0)
                {
                    // This handler refuses only the Closed status, while download refuses
                    // WIP_Closed and the register handlers require WIP.
                    if (iStatus == (int)NucleusEnumerators.Transmittal.Closed)
                    {
                        MessageBox.Show(MsgManager.GetMessage("M_9280"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    oDrGrid = oDsSubmittalDet.Tables[TableNames.FILE_DETAILS].Select("CHK=1");
                    if (oDrGrid.Length == 0)
                    {
                        MessageBox.Show(MsgManager.GetMessage("M_2588"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    #region New Version Changes
                    DataRow[] oNewDrGrid = null;
                    // Rows with a positive FILE_ID are excluded from replacement. If every checked
                    // row has one, the handler stops with M_9360. Otherwise the user confirms:
                    // with 4 checked and 1 such row, Yes clears that row's CHK and reselects,
                    // leaving 3 rows, while No leaves the grid unchanged.
                    oNewDrGrid = oDsSubmittalDet.Tables[TableNames.FILE_DETAILS].Select("CHK=1 AND FILE_ID>0");
                    if (oNewDrGrid != null && oNewDrGrid.Length > 0)
                    {
                        if (oNewDrGrid.Length == oDrGrid.Length)
                        {
                            MessageBox.Show(MsgManager.GetMessage("M_9360"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                        else if (oNewDrGrid.Length < oDrGrid.Length)
                        {
                            if (MessageBox.Show(MsgManager.GetMessage("M_9361"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
                            for (int j = 0; j < oNewDrGrid.Length; j++)
                            {
                                oNewDrGrid[j]["CHK"] = 0;
                            }
                            // Commits the cleared ticks so the new Select returns only the
                            // remaining rows and the grid shows those rows unticked.
                            oDsSubmittalDet.Tables[TableNames.FILE_DETAILS].AcceptChanges();
                            oDrGrid = oDsSubmittalDet.Tables[TableNames.FILE_DETAILS].Select("CHK=1");
                        }
                    }
                    #endregion
                    // The count after filtering picks the path: more than one row opens the
                    // multiple-replace form, and exactly one row takes the single-file upload
                    // below.
                    if (oDrGrid.Length > 1)
                    {
                        // CopyToDataTable builds new rows in a new table, so the dialog gets its
                        // own copy of the selected rows rather than the grid's rows.
                        dtSelectedRec = oDrGrid.CopyToDataTable<DataRow>();
                        frmReplaceMultipleFiles OBJ = new frmReplaceMultipleFiles(ref oTools, iSubmittalID);
                        OBJ.oDtSubmittal = dtSelectedRec;
                        OBJ.StartPosition = FormStartPosition.CenterScreen;
                        OBJ.ShowDialog();
                        // Only when the dialog reports iSuccess 1 are the submittal's FileDetails
                        // fetched again from the gateway. A fetch error is thrown to the catch and
                        // logged.
                        if (OBJ.iSuccess == 1)
                        {
                            DataSet odsUpdatedSub = new DataSet();
                            string sSubErr = string.Empty;
                            Nucleus_GateWay.cSubmittal oSub = new Nucleus_GateWay.cSubmittal(ref oTools);
                            List<NucleusEnumerators.Submittal.SubmittalProperties> oSubProps = new List<NucleusEnumerators.Submittal.SubmittalProperties>();
                            oSubProps.Add(NucleusEnumerators.Submittal.SubmittalProperties.FileDetails);
                            if (oSub.GetSubmittalDetails(iSubmittalID, oSubProps, ref odsUpdatedSub, ref sSubErr) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                            {
                                throw new Exception(sSubErr);
                            }
                            if (odsUpdatedSub != null && odsUpdatedSub.Tables.Count > 0 && odsUpdatedSub.Tables.Contains(TableNames.FILE_DETAILS) && odsUpdatedSub.Tables[TableNames.FILE_DETAILS].Rows.Count > 0)
                            {
                                // Clear followed by Merge swaps in the fetched rows, and
                                // AcceptChanges marks them unchanged. If the fetch returns no
                                // rows, the local table keeps its old contents.
                                oDsSubmittalDet.Tables[TableNames.FILE_DETAILS].Clear();
                                oDsSubmittalDet.Tables[TableNames.FILE_DETAILS].Merge(odsUpdatedSub.Tables[TableNames.FILE_DETAILS]);
                                oDsSubmittalDet.Tables[TableNames.FILE_DETAILS].AcceptChanges();
                            }
                            grdSubmittal.DataSource = oDsSubmittalDet.Tables[TableNames.FILE_DETAILS];
                           
                            // The grid state is saved before DisplaySubmittalAfterReplace and
                            // loaded back after it; calling these in another order would lose what
                            // was saved.
                            SaveGridState();
                            DisplaySubmittalAfterReplace();
                            LoadGridState();
                        }
                    }
                    else if (oDrGrid.Length == 1)
                    {
                        // The single-row path asks for confirmation first, and No returns with
                        // nothing changed.
                        if (MessageBox.Show(MsgManager.GetMessage("M_9286"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
                        drSub = oDrGrid[0];
                        if (drSub != null)
                        {
                            // A row with a positive FILE_ID is also refused on this path, with
                            // M_9289.
                            int iFileId = oTools.ConvertToInt(drSub["FILE_ID"].ToString());
                            if (iFileId > 0)
                            {
                                MessageBox.Show(MsgManager.GetMessage("M_9289"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                            OpenFileDialog oOpenFileDialog = new OpenFileDialog();
                            oOpenFileDialog.Title = "Select Report File";
                            oOpenFileDialog.Multiselect = false;
                            // A cancelled dialog leaves FileName empty, so the empty test below is
                            // what ends the replace on cancel.
                            oOpenFileDialog.ShowDialog();
                            if (oOpenFileDialog.FileName != string.Empty)
                            {
                                #region File Restriction Type for Multiple Files

                                int iindex = -1;
                                DataRow dtRow = null;
                                string sErr = string.Empty;
                                DataSet Allfiles = new DataSet();
                                // Builds a one-row FILE_TYPES table for the restriction check.
                                // FILE_TYPE is the upper-cased text from the last dot, so
                                // "C:\a\plan.v2.pdf" gives ".PDF". A name with no dot makes
                                // Substring throw, and the catch logs the exception.
                                Allfiles.Tables.Add("FILE_TYPES");
                                Allfiles.Tables[0].Columns.Add(new DataColumn("PATH", typeof(string)));
                                Allfiles.Tables[0].Columns.Add(new DataColumn("FILE_TYPE", typeof(string)));
                                Allfiles.Tables[0].Columns.Add(new DataColumn("ERROR", typeof(string)));
                                Allfiles.Tables[0].Columns.Add(new DataColumn("ERROR_INDEX", typeof(int)));
                                Allfiles.AcceptChanges();
                                dtRow = null;
                                dtRow = Allfiles.Tables[0].NewRow();
                                dtRow["PATH"] = oOpenFileDialog.FileName;
                                dtRow["FILE_TYPE"] = oOpenFileDialog.FileName.Substring(oOpenFileDialog.FileName.LastIndexOf('.')).ToUpper();
                                Allfiles.Tables["FILE_TYPES"].Rows.Add(dtRow);
                                Allfiles.Tables["FILE_TYPES"].AcceptChanges();

                                // A result of -1 ends the replace here; this method shows no
                                // message of its own for that case.
                                iindex = oTools.GetRestrictedFileTypes(Allfiles, ref sErr, false);
                                if (iindex == -1) return;

                                #endregion
                                #region File size check
                                string sErrorMsg = string.Empty;
                                // The chosen file's byte length goes to the allowed-size check.
                                // Any result other than 1 shows sErrorMsg and stops before
                                // anything is uploaded.
                                long lFileSize = new System.IO.FileInfo(oOpenFileDialog.FileName).Length;
                                if (oTools.CheckFileSizeExceedsAllowedSize(lFileSize, false, ref sErrorMsg) != 1)
                                {
                                    MessageBox.Show(sErrorMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    return;
                                }
                                #endregion

                                string sSourceLocation = oOpenFileDialog.FileName;

                                // dtSingleFileSelected is passed by ref to FileUpload with the
                                // source path and ROW_STATUS "A". The code below reads FILE_URL
                                // and IS_ENCRYPTED from its first row, so those columns come from
                                // FileUpload.
                                dtSingleFileSelected.Columns.Add("SOURCE_LOCATION", typeof(string));
                                dtSingleFileSelected.Columns.Add("ROW_STATUS", typeof(string));
                                dtSingleFileSelected.AcceptChanges();
                                dr = dtSingleFileSelected.NewRow();
                                dr["SOURCE_LOCATION"] = sSourceLocation;
                                dr["ROW_STATUS"] = "A";
                                dtSingleFileSelected.Rows.Add(dr);

                                // Because the schema is fetched before FileUpload runs, a schema
                                // failure stops the replace before the file is sent.
                                eRetCode = oSubmittal.GetSchema(NucleusEnumerators.Submittal.Operations._FileUpload, ref oDsReeplace, ref sErrorMessage);
                                if (eRetCode != NucleusEnumerators.ReturnCode_Nucleus.Success)
                                {
                                    MessageBox.Show(sErrorMessage, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return;
                                }
                                int iReturn = FileUpload(ref dtSingleFileSelected);
                                if (iReturn != 1)
                                {
                                    MessageBox.Show(MsgManager.GetMessage("M_9281"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return;
                                }
                                // INPUT_MAIN carries the submittal id under PROCESS_ID 1, and the
                                // file row added below uses the same PROCESS_ID.
                                oDrReeplace = oDsReeplace.Tables[TableNames.INPUT_MAIN].NewRow();
                                oDrReeplace["PROCESS_ID"] = 1;
                                oDrReeplace["SUBMITTAL_ID"] = iSubmittalID;
                                oDsReeplace.Tables["INPUT_MAIN"].Rows.Add(oDrReeplace);

                                // A grid row with ROW_STATUS "A" goes into the ADD table. Any
                                // other status goes into the UPDATE table, which also carries the
                                // row's existing SUBMITTAL_FILE_ID. Both copy the grid row's
                                // REMARKS.
                                if (drSub["ROW_STATUS"].ToString() == "A")
                                {
                                    oDrReeplace = oDsReeplace.Tables[TableNames.INPUT_SUBMITTAL_FILES_ADD].NewRow();
                                    oDrReeplace["PROCESS_ID"] = 1;
                                    oDrReeplace["FILE_URL"] = dtSingleFileSelected.Rows[0]["FILE_URL"];
                                    oDrReeplace["SOURCE_LOCATION"] = sSourceLocation;
                                    oDrReeplace["FILE_NAME"] = Path.GetFileName(sSourceLocation);
                                    oDrReeplace["IS_ENCRYPTED"] = dtSingleFileSelected.Rows[0]["IS_ENCRYPTED"];
                                    oDrReeplace["REMARKS"] = drSub["REMARKS"];
                                    oDsReeplace.Tables[TableNames.INPUT_SUBMITTAL_FILES_ADD].Rows.Add(oDrReeplace);
                                }
                                else
                                {
                                    oDrReeplace = oDsReeplace.Tables[TableNames.INPUT_SUBMITTAL_FILES_UPDATE].NewRow();
                                    oDrReeplace["PROCESS_ID"] = 1;
                                    oDrReeplace["SUBMITTAL_FILE_ID"] = drSub["SUBMITTAL_FILE_ID"];
                                    oDrReeplace["FILE_URL"] = dtSingleFileSelected.Rows[0]["FILE_URL"];
                                    oDrReeplace["SOURCE_LOCATION"] = sSourceLocation;
                                    oDrReeplace["FILE_NAME"] = Path.GetFileName(sSourceLocation);
                                    oDrReeplace["IS_ENCRYPTED"] = dtSingleFileSelected.Rows[0]["IS_ENCRYPTED"];
                                    oDrReeplace["REMARKS"] = drSub["REMARKS"];
                                    oDsReeplace.Tables[TableNames.INPUT_SUBMITTAL_FILES_UPDATE].Rows.Add(oDrReeplace);
                                }

                                // The dataset is passed by ref, and the ADD or UPDATE row is later
                                // read for NEW_SUBMITTAL_FILE_ID and IS_ENCRYPTED, so those values
                                // come back through this call.
                                eRetCode = oSubmittal.SubmittalOperations(NucleusEnumerators.Submittal.Operations._FileUpload, ref oDsReeplace, ref sErrorMessage);
                                if (eRetCode != NucleusEnumerators.ReturnCode_Nucleus.Success)
                                {
                                    MessageBox.Show(sErrorMessage, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return;
                                }

                                if (eRetCode == NucleusEnumerators.ReturnCode_Nucleus.Success)
                                {
                                    string sDate = string.Empty;
                                    // sDate starts empty and receives the server's current date,
                                    // which is written below as REPLACED_ON.
                                    oTools.GetDate(ref sDate, ref sErrorMessage);//Get Current date on Server

                                    // The new id and encryption flag are read from the table
                                    // the row went through, ADD or UPDATE.
                                    DataTable dtResult = drSub["ROW_STATUS"].ToString() == "A" ? oDsReeplace.Tables[TableNames.INPUT_SUBMITTAL_FILES_ADD] : oDsReeplace.Tables[TableNames.INPUT_SUBMITTAL_FILES_UPDATE];
                                    // The grid row takes the new id and encryption flag from the
                                    // result row, plus the new path, file name and upper-cased
                                    // extension; for example "C:\x\plan.pdf" gives ".PDF", since
                                    // GetExtension keeps the dot.
                                    drSub["SUBMITTAL_FILE_ID"] = dtResult.Rows[0]["NEW_SUBMITTAL_FILE_ID"];
                                    drSub["SOURCE_LOCATION"] = sSourceLocation;
                                    drSub["ORIGINAL_F_NAME"] = Path.GetFileName(sSourceLocation);
                                    drSub["IS_ENCRYPTED"] = dtResult.Rows[0]["IS_ENCRYPTED"];
                                    drSub["FILE_TYPE"] = Path.GetExtension(sSourceLocation).ToUpper();

                                    // AcceptChanges runs before REPLACED_BY and REPLACED_ON are
                                    // set, so those two values stay as pending changes on the row
                                    // until the next AcceptChanges.
                                    oDsSubmittalDet.Tables[TableNames.FILE_DETAILS].AcceptChanges();
                                    oDrGrid[0]["REPLACED_BY"] = oTools.LoginName;
                                    oDrGrid[0]["REPLACED_ON"] = sDate;
                                    gvSubmittal.RefreshData();
                                  
                                    MessageBox.Show(MsgManager.GetMessage("M_9282"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged rather than shown, and the inner try stops a logging
                // failure from escaping the click handler.
                try { oTools.ErrorLog(ex.ToString(), ex.Message, " tsbReplace_Click ", this.Name, " Submittal"); }
                catch { }
            }
        }

        /// <summary>
        /// Works only while the transmittal is WIP. It builds the register dataset from the checked
        /// rows and, when rows exist, opens bulk registration with mode 1 for new documents.
        /// </summary>
        private void tsbRegisterNewDocument_Click(object sender, EventArgs e)
        {
            DataSet oDsPopulateSubmittal = new DataSet();
            try
            {
                if (iStatus != (int)NucleusEnumerators.Transmittal.WIP)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_9291"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                PopulateRegisterDataset(ref oDsPopulateSubmittal);
                // If PopulateRegisterDataset returned before adding its table, Tables[0] throws
                // here, the catch logs it, and RegisterSubmittal is not called.
                if (oDsPopulateSubmittal != null && oDsPopulateSubmittal.Tables[0].Rows.Count > 0)
                {
                    RegisterSubmittal(oDsPopulateSubmittal, iSubmittalID, 1); // Send param NewOrReplace=1 for New Documents
                }
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, " tsbRegisterNewDocument_Click ", this.Name, " Submittal"); }
                catch { }
            }
        }
        /// <summary>
        /// Same gate and dataset as new-document registration, but mode 2 sends the rows to the
        /// multiple-replace form instead.
        /// </summary>
        private void tsbReplaceExistingDocument_Click(object sender, EventArgs e)
        {
            DataSet oDsPopulateSubmittal = new DataSet();
            try
            {
                if (iStatus != (int)NucleusEnumerators.Transmittal.WIP)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_9291"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                PopulateRegisterDataset(ref oDsPopulateSubmittal);
                // An empty dataset from PopulateRegisterDataset ends in the catch here as well.
                if (oDsPopulateSubmittal != null && oDsPopulateSubmittal.Tables[0].Rows.Count > 0)
                {
                    RegisterSubmittal(oDsPopulateSubmittal, iSubmittalID, 2); // Send param NewOrReplace=2 for Replacing Document
                }
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, " tsbReplaceExistingDocument_Click ", this.Name, " Submittal"); }
                catch { }
            }
        }

        /// <summary>
        /// Populates the Register dataset from the selected records
        /// </summary>
        /// <param name="oDsPopulateSubmittal">Dataset to populate the operation</param>
        private void PopulateRegisterDataset(ref DataSet oDsPopulateSubmittal)
        {
            // Commits pending grid edits across the whole dataset before the CHK filter reads it.
            gvSubmittal.PostEditor();
            oDsSubmittalDet.AcceptChanges();
            DataRow dr = null;
            DataRow[] oDataRowGrid = null;
            try
            {
                // This check is based on the row status,if IDOC_ID  has some value stored
                if (oDsSubmittalDet != null && oDsSubmittalDet.Tables[TableNames.FILE_DETAILS].Rows.Count > 0)
                {
                    // CheckState.Checked formatted with "d" is "1", so this filter is the same
                    // CHK=1 used by the other handlers.
                    oDataRowGrid = oDsSubmittalDet.Tables[TableNames.FILE_DETAILS].Select("CHK=" + CheckState.Checked.ToString("d"));
                    if (oDataRowGrid == null || oDataRowGrid.Length == 0)
                    {
                        MessageBox.Show(MsgManager.GetMessage("M_17430"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    if (oDataRowGrid != null && oDataRowGrid.Length > 0)
                    {
                        for (int j = 0; j < oDataRowGrid.Length; j++)
                        {
                            // One checked row with a non-empty IDOC_ID cancels the whole build
                            // with M_17429. The method returns before the output table is added,
                            // so the caller gets a dataset with no tables.
                            if (oDataRowGrid[j]["IDOC_ID"] != DBNull.Value && oDataRowGrid[j]["IDOC_ID"].ToString().Length > 0)
                            {
                                MessageBox.Show(MsgManager.GetMessage("M_17429"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                return;
                            }
                        }
                    }
                }
                // The output table is created with five columns; Add with only a name makes each
                // one a string column.
                oDsPopulateSubmittal.Tables.Add();
                oDsPopulateSubmittal.Tables[0].Columns.Add("FILE_ID");
                oDsPopulateSubmittal.Tables[0].Columns.Add("FILE_NAME");
                oDsPopulateSubmittal.Tables[0].Columns.Add("EXT_AGENCY_TRN_NO");
                oDsPopulateSubmittal.Tables[0].Columns.Add("ORDER_ID");
                oDsPopulateSubmittal.Tables[0].Columns.Add("ORDER_NO");
                if (oDsSubmittalDet != null && oDsSubmittalDet.Tables[TableNames.FILE_DETAILS].Rows.Count > 0)
                {
                    //Populating Dataset within the loop
                    for (int i = 0; i < oDsSubmittalDet.Tables[TableNames.FILE_DETAILS].Rows.Count; i++)
                    {
                        // The loop checks CHK again on every row rather than reusing the selected
                        // rows, and it picks the same set. A DBNull CHK becomes "", which makes
                        // Convert.ToInt32 throw, and the catch logs it.
                        if (Convert.ToInt32(oDsSubmittalDet.Tables[TableNames.FILE_DETAILS].Rows[i]["CHK"].ToString()) == (int)CheckState.Checked)
                        {
                            dr = oDsPopulateSubmittal.Tables[0].NewRow();
                            // FILE_ID here is the row's SUBMITTAL_FILE_ID, matching the FILE_ID
                            // mapping in the download handler.
                            dr["FILE_ID"] = Convert.ToInt32(oDsSubmittalDet.Tables[TableNames.FILE_DETAILS].Rows[i]["SUBMITTAL_FILE_ID"].ToString());
                            dr["FILE_NAME"] = oDsSubmittalDet.Tables[TableNames.FILE_DETAILS].Rows[i]["ORIGINAL_F_NAME"].ToString();
                            // The transmittal reference and order number come from the form's text
                            // boxes and are the same on every row.
                            dr["EXT_AGENCY_TRN_NO"] = txtTransimttalReference.Text.ToString().Trim();                            
                            dr["ORDER_NO"] = txtOrderNo.Text;
                            // ORDER_ID comes from the order box's Tag only when its text is
                            // non-empty; empty text gives an empty ORDER_ID.
                            if (txtOrderNo.Text.Length > 0)
                            {
                                dr["ORDER_ID"] = txtOrderNo.Tag.ToString();
                            }
                            else
                            {
                             dr["ORDER_ID"] = string.Empty;
                            }
                            oDsPopulateSubmittal.Tables[0].Rows.Add(dr);
                        }
                    }
                    oDsPopulateSubmittal.Tables[0].AcceptChanges();
                }

            }
            catch (Exception ex)
            {
                // After a logged error the caller receives whatever table and rows were built up
                // to that point.
                try { oTools.ErrorLog(ex.ToString(), ex.Message, " PopulateRegisterDataset ", this.Name, " Submittal"); }
                catch { }
            }
        }

        /// <summary>
        /// Register button click for register the new document /Replace document into the Submittal
        /// </summary>
        /// <param name="oDsRegisterDocs">Dataset of Selected records from grid</param>
        /// <param name="iRegSubmittalId">Submittal Id</param>
        /// <param name="iNewOrReplace">1 for new documents, otherwise replace</param>
        /// <remarks></remarks>
        private void RegisterSubmittal(DataSet oDsRegisterDocs, int iRegSubmittalId, int iNewOrReplace)
        {
            // These defaults of -1, -1 and empty reach the bulk form unchanged when there is no
            // order or the series lookup fails or returns no rows.
            int iManualSeriesID = -1;
            int iIntNo = -1;
            string sExtNo = string.Empty;
            try
            {
                if (iNewOrReplace == 1) //For New Documents
                {
                    //  Getting RevisionSeries Details for specified PSD
                    string sRevSeriesErr = string.Empty;
                    List<NucleusEnumerators.Document.DocumentRevisionSeriesDetails> oSeriesTableName = null;
                    oSeriesTableName = new List<NucleusEnumerators.Document.DocumentRevisionSeriesDetails>();
                    Nucleus_GateWay.cDocument oDocument = null;
                    oDocument = new Nucleus_GateWay.cDocument(ref oTools);
                    DataSet odsRevSeriesOutput = new DataSet();
                    oSeriesTableName.Add(NucleusEnumerators.Document.DocumentRevisionSeriesDetails.DefaultRevisionSeriesDetails);
                    // The revision-series lookup runs only for an order id above 0 and reads the
                    // first row of the default series. If a value cannot be parsed, int.TryParse
                    // sets its output to 0, not -1.
                    if (iOrderID > 0)
                    {
                        if (oDocument.GetDocumentRevisionSeries(iOrderID, oSeriesTableName, ref odsRevSeriesOutput, ref sRevSeriesErr) == NucleusEnumerators.ReturnCode_Nucleus.Success)
                        {
                            if (odsRevSeriesOutput != null && odsRevSeriesOutput.Tables.Count > 0 && odsRevSeriesOutput.Tables[0].Rows.Count > 0)
                            {
                                int.TryParse(odsRevSeriesOutput.Tables[0].Rows[0]["REV_SERIES_ID"].ToString(), out iManualSeriesID);
                                int.TryParse(odsRevSeriesOutput.Tables[0].Rows[0]["INTERNAL_REV_NO"].ToString(), out iIntNo);
                                sExtNo = odsRevSeriesOutput.Tables[0].Rows[0]["EXTERNAL_REV_NO"].ToString();
                            }
                        }
                    }
                    // The bulk form receives the selected-rows dataset by ref, along with the
                    // revision defaults found above, and is marked as opened from a submittal.
                    Document.frmBulkDocumentHandling oBulk = new Document.frmBulkDocumentHandling(ref oTools, ref  oDsRegisterDocs, iRegSubmittalId);
                    oBulk.Text = "Register Submittal Documents";
                    oBulk.AccessMode = WBizLogics.CEnum.MultipleDocumentAccessMode.Submittal;
                    oBulk.iExRevId = iManualSeriesID;
                    oBulk.sExplExternalRevNo = sExtNo;
                    oBulk.iExInternalrevNo = iIntNo;
                    oBulk.bisFromSubmittal = true;
                    oBulk.ShowDialog();
                }
                else //For Replacing Documents
                {
                    // Replacing skips the revision lookup and opens the multiple-replace form
                    // typed as a submittal bulk replace.
                    Document.frmMultipleReplace oBulk = new Document.frmMultipleReplace(ref oTools, ref  oDsRegisterDocs, iRegSubmittalId);
                    oBulk.Text = "Register Submittal Documents";
                    oBulk.ObjectType = Shared.Enumerators.BulkReplace.Submittal;
                    oBulk.ShowDialog();
                }
                // Whatever the dialog's outcome, both paths store the dataset's first table in
                // oDtTemp and then call RefreshGrid.
                if (oDsRegisterDocs != null && oDsRegisterDocs.Tables.Count > 0) oDtTemp = oDsRegisterDocs.Tables[0];
                RefreshGrid();
            }
            catch (Exception ex)
            {
                // Errors from either form or the lookup are logged and not shown to the user.
                try { oTools.ErrorLog(ex.ToString(), ex.Message, " RegisterSubmittal ", this.Name, " Submittal"); }
                catch { }
            }
        }

        #endregion

    }
}
