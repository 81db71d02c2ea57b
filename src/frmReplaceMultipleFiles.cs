/*
 * Lets the user attach replacement files to rows of a submittal file table that the caller
 * supplies through oDtSubmittal, upload them, and send one replace-multiple request. A row gets a
 * candidate path in NEW_FILE_NAME in one of two ways: its ORIGINAL_F_NAME matches a file in a
 * chosen folder, or the user browses with the cell button. On OK, checked rows with a path are
 * uploaded one by one and then split into add and update rows of a schema dataset fetched from the
 * submittal gateway. The results are written back into the same rows, with a COMMENT on each.
 * Because the table is shared by reference, added columns and row edits stay visible to the
 * caller, and iSuccess becomes 1 once any row is reported replaced. Most methods catch their own
 * exceptions and log them through oTools.ErrorLog.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Shared;
using WMsg;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;

namespace Transmittal
{
    public partial class frmReplaceMultipleFiles : Form
    {       
        /// <summary>
        /// Gateway helper used for error logging, messages, the login name and the server date, and
        /// passed to every gateway object created here; the parameterless constructor leaves it
        /// unset.
        /// </summary>
        Tools oTools;
        DataTable oDtSubmittalReplace = new DataTable();
        DataSet oDsSubmittalRep = new DataSet();
        /// <summary>
        /// Submittal that every request built by this form targets; stays -1 when the parameterless
        /// constructor is used.
        /// </summary>
        int iSubmittalID = -1;
        /// <summary>
        /// Submittal file rows supplied by the caller and bound to the grid; this form adds
        /// NEW_FILE_NAME, COMMENT, FILE_URL and IS_ENCRYPTED columns to it, and the caller sees
        /// those changes because the same table object is shared.
        /// </summary>
        public DataTable oDtSubmittal = new DataTable();
        /// <summary>
        /// Scratch holder: the cell button handler replaces it with a one-element array for the
        /// target row, and Replace overwrites it with lookup results.
        /// </summary>
        public DataRow[] oDrList = null;
        /// <summary>
        /// Set to 1 by Replace once at least one row is reported replaced; nothing in this form
        /// resets it to 0.
        /// </summary>
        public int iSuccess = 0;


        public frmReplaceMultipleFiles()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The parameterless overload leaves oTools unset and iSubmittalID at -1, while every
        /// gateway call and every log call below goes through oTools.
        /// </summary>
        public frmReplaceMultipleFiles(ref Tools roTools,int riSubmittalID)
        {
            oTools = roTools;
            InitializeComponent();
            iSubmittalID = riSubmittalID;
        }        

        #region FORM LOAD EVENTS

        private void frmReplaceMultipleFiles_Load(object sender, EventArgs e)
        {
            try
            {
                FillGrid(); 
            }
            catch (Exception Ex)
            {
                try
                { oTools.ErrorLog(Ex.ToString(), Ex.Message, " frmReplaceMultipleFiles_Load ", this.Name, " Submittal"); }
                catch { }
            }

        }

        /// <summary>
        /// Ensures the table has NEW_FILE_NAME before binding, because gcNew_File_Name is bound to
        /// that field; an existing column is kept, so values it already holds survive.
        /// </summary>
        private void FillGrid()
        {
            try
            {
                if (!oDtSubmittal.Columns.Contains("NEW_FILE_NAME"))
                {
                    oDtSubmittal.Columns.Add("NEW_FILE_NAME", typeof(string));
                }
                grdMultipleReplace.DataSource = oDtSubmittal;
            }
            catch (Exception ex)
            {
                try
                { oTools.ErrorLog(ex.ToString(), ex.Message, " FillGrid ", this.Name, " Submittal"); }
                catch { }
            }
        }

        #endregion


        #region BUTTONS

        /// <summary>
        /// Fills NEW_FILE_NAME by matching the file names in one chosen folder against
        /// ORIGINAL_F_NAME.
        /// </summary>
        private void tsbtnSelectFolder_Click(object sender, EventArgs e)
        {
            try
            {
                // Commits any open cell edit into the table before rows are read and updated.
                gvcMultipleReplace.PostEditor();

                string sDirectoryPath = string.Empty;
                DirectoryInfo oDir;
                FileInfo[] aryFi = null;
                DirectoryInfo[] aryDi = null;

                FolderBrowserDialog fbdSelect = new FolderBrowserDialog();
                gvcMultipleReplace.PostEditor();
                if (fbdSelect.ShowDialog() == DialogResult.OK)
                {
                    sDirectoryPath = fbdSelect.SelectedPath;
                }
                oDir = new DirectoryInfo(sDirectoryPath);
                // Only files directly inside the chosen folder are examined; subfolders are not
                // searched for matches.
                aryFi = oDir.GetFiles();
                aryDi = oDir.GetDirectories();

                DataRow[] oRowFind = null;
                string sFileNameGrd = string.Empty;
                string sFilePath = string.Empty;

                // COMMENT holds per-row feedback; it is created here on first use because the
                // folder match writes empty-file notices into it.
                if (oDtSubmittal != null && !oDtSubmittal.Columns.Contains("COMMENT")) oDtSubmittal.Columns.Add("COMMENT", typeof(string));

                FileStream fileStream = null;

                foreach (var fi in aryFi)
                {
                    sFileNameGrd = string.Empty;
                    sFilePath = string.Empty;
                    sFilePath = fi.FullName;
                    
                    sFileNameGrd = fi.Name;
                    


                    // A single quote is doubled so the filter literal stays valid, e.g. O'Neil.pdf
                    // becomes ORIGINAL_F_NAME='O''Neil.pdf'; case matching follows the table's
                    // CaseSensitive setting.
                    oRowFind = oDtSubmittal.Select("ORIGINAL_F_NAME='" + sFileNameGrd.Replace("'", "''") + "'");
                    // Only a unique match is used: a file with no matching row, or with two rows
                    // sharing the same original name, leaves the table unchanged.
                    if (oRowFind != null && oRowFind.Length == 1)
                    {
                        fileStream = File.OpenRead(sFilePath);
                        // An empty file is not offered as a replacement; the row gets message
                        // M_4562 in COMMENT and keeps its previous NEW_FILE_NAME.
                        if (fileStream.Length == 0)
                        {
                            oRowFind[0]["COMMENT"] = MsgManager.GetMessage("M_4562");
                            fileStream.Close();
                        }
                        else
                        {
                            // The full path is stored rather than just the name, because the
                            // upload later reads the file from NEW_FILE_NAME.
                            oRowFind[0]["NEW_FILE_NAME"] = sFilePath;
                        }

                        
                    }
                }
                oDtSubmittalReplace.AcceptChanges();
            }
            catch (Exception ex)
            {
                try
                { oTools.ErrorLog(ex.ToString(), ex.Message, " tsbtnSelectFolder_Click ", this.Name, " Submittal"); }
                catch { }
            }

        }

        
        /// <summary>
        /// Uploads each row's NEW_FILE_NAME and records the outcome on the row itself instead of
        /// returning a status. The rows need FILE_URL, IS_ENCRYPTED and COMMENT columns, which
        /// Replace adds before calling. The parameter hides the oDrList field.
        /// </summary>
        private void FileUpload(ref DataRow[] oDrList)
        {
            string sFileToUpload = string.Empty;
            string sFileUrl = string.Empty;
            string sMsgToUser = string.Empty;
            Nucleus_GateWay.cFileManager oFileManager = new Nucleus_GateWay.cFileManager(ref oTools);
            int iReturnCode = -1;
            int iIsEncrypted = -1;

            try
            {
                if (oDrList.Length == 0)
                {
                    return;
                }

                for (int j = 0; j < oDrList.Length; j++)
                {
                    sFileToUpload = oDrList[j]["NEW_FILE_NAME"].ToString();
                    // Clearing FILE_URL first means a failed upload leaves it empty, which is how
                    // Replace recognizes and skips that row; a URL from an earlier attempt cannot
                    // carry over.
                    oDrList[j]["FILE_URL"] = DBNull.Value;
                    iReturnCode = oFileManager.UploadFile(sFileToUpload, ref sFileUrl, ref iIsEncrypted, ref sMsgToUser, -1, null);
                    // On success the URL and encryption flag go onto the row and COMMENT is
                    // cleared; otherwise the gateway's message becomes the row's COMMENT.
                    if (iReturnCode == Convert.ToInt32(NucleusEnumerators.ReturnCode_Nucleus.Success))
                    {
                        oDrList[j]["FILE_URL"] = sFileUrl;
                        oDrList[j]["IS_ENCRYPTED"] = iIsEncrypted;
                        oDrList[j]["COMMENT"] = "";
                    }
                    else
                    {
                        oDrList[j]["COMMENT"] = sMsgToUser;
                    }
                }
            }
            catch (Exception ex)
            {
                try
                { oTools.ErrorLog(ex.ToString(), ex.Message, " FileUpload ", this.Name, " Submittal"); }
                catch { }
            }

        }

        /// <summary>
        /// Uploads the selected rows and sends them as one SUBMITTAL_FILES_REPLACE_MULTIPLE
        /// request, then writes the outcome back into those same rows.
        /// </summary>
        private void Replace(DataRow[] oDrSel)
        {
            DataSet odS = new DataSet();
            string sMessge = string.Empty;
            DataRow oDr = null;
            Nucleus_GateWay.cSubmittal oSubmittal = new Nucleus_GateWay.cSubmittal(ref oTools);

            NucleusEnumerators.ReturnCode_Nucleus xReturnCode = NucleusEnumerators.ReturnCode_Nucleus.Fail;

            try
            {
                // The schema supplies the INPUT_MAIN, INPUT_SUBMITTAL_FILES_ADD and
                // INPUT_SUBMITTAL_FILES_UPDATE tables filled below; if fetching it fails, nothing
                // is uploaded.
                xReturnCode = oSubmittal.GetSchema(NucleusEnumerators.Submittal.Operations.SUBMITTAL_FILES_REPLACE_MULTIPLE, ref odS, ref sMessge);
                if (xReturnCode != NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    MessageBox.Show(sMessge, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (oDrSel.Length == 0)
                    return;

                if (!oDtSubmittal.Columns.Contains("FILE_URL")) oDtSubmittal.Columns.Add("FILE_URL", typeof(string));
                if (!oDtSubmittal.Columns.Contains("IS_ENCRYPTED")) oDtSubmittal.Columns.Add("IS_ENCRYPTED", typeof(string));
                // Dropping and re-adding COMMENT wipes every row's earlier message, including rows
                // outside this selection, so only this run's results show.
                if (oDtSubmittal.Columns.Contains("COMMENT"))
                {
                    oDtSubmittal.Columns.Remove("COMMENT");
                }
                oDtSubmittal.Columns.Add("COMMENT", typeof(string));

                // Must run after the columns above exist, since it writes FILE_URL, IS_ENCRYPTED
                // and COMMENT on each row.
                FileUpload(ref oDrSel);

                // One header row carries the submittal ID for the whole request; PROCESS_ID 1 is
                // set on it and on each file row.
                oDr = odS.Tables["INPUT_MAIN"].NewRow();
                oDr["PROCESS_ID"] = 1;
                oDr["SUBMITTAL_ID"] = iSubmittalID;
                odS.Tables["INPUT_MAIN"].Rows.Add(oDr);

                for (int i = 0; i < oDrSel.Length; i++)
                {
                    // A row whose upload failed has no FILE_URL and is not sent.
                    if (oDrSel[i]["FILE_URL"].ToString().Length == 0)
                        continue;
                    // A row without an original name is sent as a new file; any other row is sent
                    // as an update of its SUBMITTAL_FILE_ID.
                    if (oDrSel[i]["ORIGINAL_F_NAME"].ToString().Trim().Length == 0)
                    {
                        oDr = odS.Tables["INPUT_SUBMITTAL_FILES_ADD"].NewRow();
                        oDr["PROCESS_ID"] = 1;
                        oDr["FILE_URL"] = oDrSel[i]["FILE_URL"];
                        oDr["SOURCE_LOCATION"] = oDrSel[i]["NEW_FILE_NAME"];
                        // FILE_NAME is the last path part, e.g. C:\Docs\Plan.pdf gives Plan.pdf,
                        // while SOURCE_LOCATION keeps the full path.
                        oDr["FILE_NAME"] = Path.GetFileName(oDrSel[i]["NEW_FILE_NAME"].ToString());
                        oDr["IS_ENCRYPTED"] = oDrSel[i]["IS_ENCRYPTED"]; ;
                        oDr["REMARKS"] = oDrSel[i]["REMARKS"];
                        odS.Tables["INPUT_SUBMITTAL_FILES_ADD"].Rows.Add(oDr);
                    }
                    else
                    {
                        oDr = odS.Tables["INPUT_SUBMITTAL_FILES_UPDATE"].NewRow();
                        oDr["PROCESS_ID"] = 1;
                        oDr["SUBMITTAL_FILE_ID"] = oDrSel[i]["SUBMITTAL_FILE_ID"];
                        oDr["FILE_URL"] = oDrSel[i]["FILE_URL"];
                        oDr["SOURCE_LOCATION"] = oDrSel[i]["NEW_FILE_NAME"];
                        oDr["FILE_NAME"] = Path.GetFileName(oDrSel[i]["NEW_FILE_NAME"].ToString());
                        oDr["IS_ENCRYPTED"] = oDrSel[i]["IS_ENCRYPTED"]; ;
                        oDr["REMARKS"] = oDrSel[i]["REMARKS"];
                        odS.Tables["INPUT_SUBMITTAL_FILES_UPDATE"].Rows.Add(oDr);
                    }
                }

                // The dataset is passed by reference and read again below, both to mark failures
                // and to pick up new IDs on success.
                xReturnCode = oSubmittal.SubmittalOperations(NucleusEnumerators.Submittal.Operations.SUBMITTAL_FILES_REPLACE_MULTIPLE, ref odS, ref sMessge);

                if(xReturnCode != NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    // On failure only rows that were sent as updates are marked, with the gateway
                    // message if there is one and a fixed text otherwise; add rows and skipped
                    // rows keep what FileUpload wrote.
                    for (int i = 0; i < oDrSel.Length; i++)
                    {
                        // This writes into the oDrList field, replacing whatever the cell button
                        // handler left there.
                        oDrList = odS.Tables["INPUT_SUBMITTAL_FILES_UPDATE"].Select("SUBMITTAL_FILE_ID=" + oDrSel[i]["SUBMITTAL_FILE_ID"]);
                        if (oDrList.Length != 0)
                        {
                            if (sMessge.Length > 0)
                                oDrSel[i]["COMMENT"] = sMessge;
                            else
                                oDrSel[i]["COMMENT"] = "Wrench files can not be replaced";
                        }

                    }
                    return;
                }

                if (xReturnCode == NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    string sDate = string.Empty;
                    oTools.GetDate(ref sDate, ref sMessge);

                    DataRow[] odrList;
                    for (int i = 0; i < oDrSel.Length; i++)
                    {
                        // Each row is looked up by its current SUBMITTAL_FILE_ID before that value
                        // is overwritten, so the lookup and the overwrite must stay in this order.
                        odrList = odS.Tables["INPUT_SUBMITTAL_FILES_UPDATE"].Select("SUBMITTAL_FILE_ID=" + oDrSel[i]["SUBMITTAL_FILE_ID"]);
                        if (odrList.Length != 0)
                        {
                            // The new ID comes from NEW_SUBMITTAL_FILE_ID of the matching update
                            // row, read back from the request dataset after the call.
                            oDrSel[i]["SUBMITTAL_FILE_ID"] = odrList[0]["NEW_SUBMITTAL_FILE_ID"];
                            oDrSel[i]["SOURCE_LOCATION"] = odrList[0]["SOURCE_LOCATION"];
                            oDrSel[i]["ORIGINAL_F_NAME"] = odrList[0]["FILE_NAME"];
                            oDrSel[i]["IS_ENCRYPTED"] = odrList[0]["IS_ENCRYPTED"];
                            // FILE_TYPE is the upper-cased extension including its dot, e.g.
                            // Plan.pdf gives .PDF.
                            oDrSel[i]["FILE_TYPE"] = Path.GetExtension(odrList[0]["SOURCE_LOCATION"].ToString()).ToUpper();
                            oDrSel[i]["REPLACED_BY"] = oTools.LoginName;
                            oDrSel[i]["REPLACED_ON"] = sDate;
                            oDrSel[i]["COMMENT"] = "Successfully Replaced";
                            // Only update rows found here raise iSuccess; rows sent through the
                            // add table get none of these result fields.
                            iSuccess = 1;
                        }
                    }
                    // Committing marks the edited rows unchanged, so the bound grid and the caller
                    // receive a table with no pending edits.
                    oDtSubmittal.AcceptChanges();
                    return;
                }
            }
            catch (Exception ex)
            {
                try
                { oTools.ErrorLog(ex.ToString(), ex.Message, " Replace ", this.Name, " Submittal"); }
                catch { }
            }

        }
        /// <summary>
        /// After a confirmation, runs the replace over checked rows, then marks checked rows that
        /// had no replacement file.
        /// </summary>
        private void btnReplace_Click(object sender, EventArgs e)
        {
            frmSubmittalTransmital oFrm = new frmSubmittalTransmital();

            DataRow[] odrList = null;
            try
            {
                if (MessageBox.Show(MsgManager.GetMessage("M_9286"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;

                // Commits the check box edit so CHK in the table matches the grid; rpiSelect
                // stores 1 for checked and 0 for unchecked.
                gvcMultipleReplace.PostEditor();
                odrList = oDtSubmittal.Select("CHK=1");
                if (odrList == null || odrList.Length == 0)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_9362"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Checked rows without a path only trigger a question: No cancels the whole run,
                // while Yes goes on with the rows that do have a path.
                DataRow[] odrBlank = oDtSubmittal.Select("CHK=1 AND ( NEW_FILE_NAME='' OR NEW_FILE_NAME IS NULL)");
                if (odrBlank != null && odrBlank.Length != 0)
                {
                    if (MessageBox.Show(MsgManager.GetMessage("M_9364"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        return;
                }

                // Picks the checked rows that have a path; the blank rows found above are handled
                // after Replace instead.
                odrList = oDtSubmittal.Select("CHK=1 AND NEW_FILE_NAME<>''");
                if (odrList != null && odrList.Length != 0)
                {
                    Replace(odrList);
                    oDtSubmittal.AcceptChanges();
                }

                // Replace does not change NEW_FILE_NAME, so this is the same blank set as before;
                // their COMMENT is written only now, after Replace has recreated that column, so
                // the notice is not wiped.
                DataRow[] odrBlank1 = oDtSubmittal.Select("CHK=1 AND ( NEW_FILE_NAME='' OR NEW_FILE_NAME IS NULL)");
                if (odrBlank1 != null && odrBlank1.Length != 0)
                {
                    // Replace recreates COMMENT only when it ran, so the column can still be
                    // missing when no checked row had a path.
                    if (!oDtSubmittal.Columns.Contains("COMMENT"))
                    {
                        oDtSubmittal.Columns.Add("COMMENT", typeof(string));
                    }

                    for (int i = 0; i < odrBlank1.Length; i++)
                    {
                        odrBlank1[i]["COMMENT"] = "File does not have replacement file"; 
                    }
                    oDtSubmittal.AcceptChanges();
                }
                
            }
            catch (Exception ex)
            {
                try
                { oTools.ErrorLog(ex.ToString(), ex.Message, " btnReplace_Click ", this.Name, " Submittal"); }
                catch { }
            }

        }

        #endregion BUTTONS

        #region REPOSITORY ITEM

        /// <summary>
        /// Handles the two buttons of the new-file cell: index 0 picks a file for the current grid
        /// row, and index 1 clears the path of the selected rows.
        /// </summary>
        private void rpiFile_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            DataTable oDt = new DataTable();
            DataSet oDsNew = new DataSet();
            DataRow oDr = null;
            string sMessge = string.Empty;
            DataRow owDr = null;
            // Replaces the public field with a one-element holder for the target row.
            oDrList = new DataRow[1];
            Nucleus_GateWay.cSubmittal oSubmittal = new Nucleus_GateWay.cSubmittal(ref oTools);
            NucleusEnumerators.ReturnCode_Nucleus xReturnCode = NucleusEnumerators.ReturnCode_Nucleus.Fail;
            FileStream fileStream = null;
            try
            {
                if (e.Button.Index == 0)
                {
                    OpenFileDialog oOfd;
                    oOfd = new OpenFileDialog();
                    oOfd.Title = "Select File";
                    oOfd.Multiselect = false;
                    // The dialog result is not checked; a cancelled dialog shows up as an empty
                    // FileName.
                    oOfd.ShowDialog();
                    if (oOfd.FileName != string.Empty)
                    {
                        string sFileName = oOfd.FileName;
                        // A one-row scratch table with SOURCE_LOCATION and ROW_STATUS, the two
                        // columns that FileUpload(DataTable) requires.
                        oDt.Columns.Add("SOURCE_LOCATION", typeof(System.String));
                        oDt.Columns.Add("ROW_STATUS", typeof(string));
                        oDt.AcceptChanges();

                        // Each visible row is compared with each selected row, so with several
                        // rows selected the last match in grid order becomes the target; with none
                        // selected the target stays null and nothing is uploaded.
                        for (int i = 0; i < grdMultipleReplace.DefaultView.RowCount; i++)
                        {
                            foreach (int row in gvcMultipleReplace.GetSelectedRows())
                            {
                                if (gvcMultipleReplace.GetDataRow(i) == gvcMultipleReplace.GetDataRow(row))
                                {
                                    oDrList[0] = gvcMultipleReplace.GetDataRow(i);
                                }
                            }
                        }

                        owDr = oDrList[0];

                        fileStream = File.OpenRead(sFileName);
                        // Empty files are refused with a warning before any upload; 702023 is
                        // passed to oTools.GetMessage as given.
                        if (fileStream.Length == 0)
                        {
                            MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_4562"), 702023, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            fileStream.Close();
                        }
                        else
                        {
                            if (owDr != null)
                            {
                                    oDr = oDt.NewRow();
                                    oDr["SOURCE_LOCATION"] = sFileName;                                    
                                    // ROW_STATUS A keeps the scratch row inside FileUpload's
                                    // ROW_STATUS<>'D' filter, so it gets uploaded.
                                    oDr["ROW_STATUS"] = "A";
                                    oDt.Rows.Add(oDr);

                                    xReturnCode = oSubmittal.GetSchema(NucleusEnumerators.Submittal.Operations.SUBMITTAL_FILES_REPLACE_MULTIPLE, ref oDsNew, ref sMessge);
                                    if (xReturnCode != NucleusEnumerators.ReturnCode_Nucleus.Success)
                                    {
                                        MessageBox.Show(sMessge, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        return;
                                    }

                                    // This local hides the iSuccess field, so an upload started
                                    // here never sets the form-level flag; any result other than 1
                                    // stops with message M_9281.
                                    int iSuccess = FileUpload(ref oDt);
                                    if (iSuccess != 1)
                                    {
                                        MessageBox.Show(MsgManager.GetMessage("M_9281"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        return;
                                    }

                                    oDr = oDsNew.Tables["INPUT_MAIN"].NewRow();
                                    oDr["PROCESS_ID"] = 1;
                                    oDr["SUBMITTAL_ID"] = iSubmittalID;
                                    oDsNew.Tables["INPUT_MAIN"].Rows.Add(oDr);

                                    // Reads ROW_STATUS from the grid row, so the bound table must
                                    // have that column; A selects the add table, and anything else
                                    // selects the update table keyed by SUBMITTAL_FILE_ID.
                                    if (owDr["ROW_STATUS"].ToString() == "A")
                                    {
                                        oDr = oDsNew.Tables["INPUT_SUBMITTAL_FILES_ADD"].NewRow();
                                        oDr["PROCESS_ID"] = 1;
                                        oDr["FILE_URL"] = oDt.Rows[0]["FILE_URL"];
                                        oDr["SOURCE_LOCATION"] = sFileName;
                                        oDr["FILE_NAME"] = Path.GetFileName(sFileName);
                                        oDr["IS_ENCRYPTED"] = oDt.Rows[0]["IS_ENCRYPTED"];
                                        oDr["REMARKS"] = owDr["REMARKS"];
                                        oDsNew.Tables["INPUT_SUBMITTAL_FILES_ADD"].Rows.Add(oDr);
                                    }
                                    else
                                    {
                                        oDr = oDsNew.Tables["INPUT_SUBMITTAL_FILES_UPDATE"].NewRow();
                                        oDr["PROCESS_ID"] = 1;
                                        oDr["SUBMITTAL_FILE_ID"] = owDr["SUBMITTAL_FILE_ID"];
                                        oDr["FILE_URL"] = oDt.Rows[0]["FILE_URL"];
                                        oDr["SOURCE_LOCATION"] = sFileName;
                                        oDr["FILE_NAME"] = Path.GetFileName(sFileName);
                                        oDr["IS_ENCRYPTED"] = oDt.Rows[0]["IS_ENCRYPTED"];
                                        oDr["REMARKS"] = owDr["REMARKS"];
                                        oDsNew.Tables["INPUT_SUBMITTAL_FILES_UPDATE"].Rows.Add(oDr);
                                    }
                                    
                                    oDtSubmittal.AcceptChanges();

                                    ((DevExpress.XtraEditors.TextEdit)((DevExpress.XtraGrid.Views.Grid.GridView)gvcMultipleReplace).ActiveEditor).Text = sFileName;
                            }
                        }
                    }
                }

                // Clears NEW_FILE_NAME on every selected grid row, then empties the open editor so
                // the cell shows blank as well.
                if (e.Button.Index == 1)
                {
                    for (int i = 0; i < grdMultipleReplace.DefaultView.RowCount; i++)
                    {
                        foreach (int row in gvcMultipleReplace.GetSelectedRows())
                        {
                            if (gvcMultipleReplace.GetDataRow(i) == gvcMultipleReplace.GetDataRow(row))
                            {
                                oDrList[0] = gvcMultipleReplace.GetDataRow(i);
                                owDr = oDrList[0];
                                owDr["NEW_FILE_NAME"] = "";
                            }
                        }
                    }
                    oDtSubmittal.AcceptChanges();
                    ((DevExpress.XtraEditors.TextEdit)((DevExpress.XtraGrid.Views.Grid.GridView)gvcMultipleReplace).ActiveEditor).Text = "";
                }


            }
            catch (Exception ex)
            {
                try
                { oTools.ErrorLog(ex.ToString(), ex.Message, " rpiFile_ButtonClick ", this.Name, " Submittal"); }
                catch { }
            }
        }

        /// <summary>
        /// Uploads every row of oDtData whose ROW_STATUS is not D, writes FILE_URL and IS_ENCRYPTED
        /// back, and returns the last upload code. A null or empty table, or one without
        /// SOURCE_LOCATION or ROW_STATUS, returns -1 with no message.
        /// </summary>
        public int FileUpload(ref DataTable oDtData)
        {
            Nucleus_GateWay.cFileManager _oFileManager;
            int iSuccess = -1;
            string sFileUrl = string.Empty;
            string sFileName = string.Empty;
            string sMsgToUser = string.Empty;
            int iIs_Encrypted = 0;
            string sStatus = string.Empty;
            DataRow[] oDrChg = null;

            try
            {
                if (oDtData == null || oDtData.Rows.Count == 0 || !oDtData.Columns.Contains("SOURCE_LOCATION") || !oDtData.Columns.Contains("ROW_STATUS"))
                {
                    return -1;
                }

                if (!oDtData.Columns.Contains("FILE_URL")) oDtData.Columns.Add("FILE_URL", typeof(string));
                if (!oDtData.Columns.Contains("IS_ENCRYPTED")) oDtData.Columns.Add("IS_ENCRYPTED", typeof(string));
               

                // Rows marked D are skipped; if every row is marked D the loop never runs and -1
                // is returned.
                oDrChg = oDtData.Select("ROW_STATUS<>'D'");

                for (int i = 0; i < oDrChg.Length; i++)
                {
                    sFileName = oDrChg[i]["SOURCE_LOCATION"].ToString();

                    _oFileManager = new Nucleus_GateWay.cFileManager(ref oTools);
                    iSuccess = _oFileManager.UploadFile(sFileName, ref sFileUrl, ref iIs_Encrypted, ref sMsgToUser, -1, null);
                    if (iSuccess == Convert.ToInt32(NucleusEnumerators.ReturnCode_Nucleus.Success))
                    {
                        oDrChg[i]["FILE_URL"] = sFileUrl;
                        oDrChg[i]["IS_ENCRYPTED"] = iIs_Encrypted;                        
                    }
                    else
                    {
                        // A failed upload stops the loop by throwing the gateway message; rows
                        // uploaded earlier keep their URLs but are not committed, and the catch
                        // block returns the failing code.
                        throw new Exception(sMsgToUser);
                    }
                }
                oDtData.AcceptChanges();
                return iSuccess;
            }
            catch (Exception Ex)
            {
                // A blank message is not shown, so a failure can return silently with only its
                // non-success code.
                if (Ex.Message.Trim().Length > 0)
                    MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return iSuccess;
            }
        }
        #endregion REPOSITORY ITEM

        /// <summary>
        /// Removes the COMMENT column from the shared table before closing, so the caller does not
        /// receive this dialog's per-row messages.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (oDtSubmittal.Columns.Contains("COMMENT"))
            {
                oDtSubmittal.Columns.Remove("COMMENT");
            }
            this.Close();
        }    

    }
}
