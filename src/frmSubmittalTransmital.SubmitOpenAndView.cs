/*
 * Runs the toolbar actions of the submittal transmittal form: submit, complete, delete, open,
 * refresh, clear, and viewing an attached file. Submit, complete and delete follow the same steps.
 * They get a schema from the gateway, add one INPUT_MAIN row for the current iSubmittalID, call
 * SubmittalOperations, and on success update the form's controls and the cached header row in
 * oDsSubmittalDet in place. Recently opened submittals are kept in a per-user XML cache file and
 * rebuilt into the tsbOpen drop-down. The user's last chosen file-view mode is stored in
 * USER_PERSONAL_SETTINGS and read back when the plain View button is clicked.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Data;
using System.Data.OleDb;
using DevExpress.XtraEditors;
using DevExpress.Utils;
using DevExpress.XtraTreeList;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;

namespace Transmittal
{
    /// <summary>
    /// Summary description for frmSubmittalTransmital.
    /// </summary>
    public partial class frmSubmittalTransmital : System.Windows.Forms.Form
    {
        #region frmSubmittal Events
        /// <summary>
        /// Sends the loaded submittal through the gateway, then shows the new state in the form
        /// without reloading it. If a gateway step fails, MyError is shown and the form is left
        /// unchanged.
        /// </summary>
        private void tsbSubmit_Click(object sender, System.EventArgs e)
        {
            DataSet MyDataSet = new DataSet();
            string MyError = string.Empty;
            DataRow MyDataRow = null;
            string sSubmitDate = string.Empty;
            Utilities.MailTools oMailTools = null;
           int iMailStatus = -1;
            string sMailSubject = string.Empty;
            string sMailBody = string.Empty;
            string sMailBoby_Signature = string.Empty;
            DataSet ds_user_details = new DataSet();

            try
            {
                //Add Condition to check it is already sent
                if (iStatus == (int)Shared.NucleusEnumerators.Submittal.Status.Submitted)
                {
                    // Already submitted and completed submittals are rejected before any gateway
                    // call, so SEND is attempted only from other states.
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_9274"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (iStatus == (int)Shared.NucleusEnumerators.Submittal.Status.Completed)
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_9275"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                Nucleus_GateWay.cSubmittal oSubmittal = new Nucleus_GateWay.cSubmittal(ref oTools);
                Shared.NucleusEnumerators.ReturnCode_Nucleus oRC = new Shared.NucleusEnumerators.ReturnCode_Nucleus();
                
                // GetSchema fills MyDataSet with the tables the SEND operation expects; the
                // INPUT_MAIN table must be among them because the input row below is built from
                // it.
                oRC = oSubmittal.GetSchema(Shared.NucleusEnumerators.Submittal.Operations.SEND, ref MyDataSet, ref MyError);
                if (oRC != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    MessageBox.Show(MyError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                //Fill with Input Data 
                MyDataRow = MyDataSet.Tables["INPUT_MAIN"].NewRow();
                // A single input row is passed: PROCESS_ID is 1 and SUBMITTAL_ID is the form's
                // current id. SubmittalOperations gets the dataset by ref and reports failure text
                // through MyError.
                MyDataRow["PROCESS_ID"] = 1;
                MyDataRow["SUBMITTAL_ID"] = iSubmittalID;
                
                MyDataSet.Tables["INPUT_MAIN"].Rows.Add(MyDataRow);
                oRC = oSubmittal.SubmittalOperations(Shared.NucleusEnumerators.Submittal.Operations.SEND, ref MyDataSet, ref MyError);               
                if (oRC != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    MessageBox.Show(MyError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // The gateway has accepted the operation by this point. The status's numeric value
                // goes into the Tag and its upper-cased enum name into the text box.
                iStatus = (int)Shared.NucleusEnumerators.Submittal.Status.Submitted;
                txtStatus.Tag = iStatus;
                txtStatus.Text = Shared.NucleusEnumerators.Submittal.Status.Submitted.ToString().ToUpper();

                
                // The date arrives as a string. When it is empty, the picker and SUBMITTED_ON keep
                // their old values. An unparsable string makes Convert.ToDateTime throw into the
                // outer catch after the submission has already gone through.
                oTools.GetDate(ref sSubmitDate, ref MyError);
                if (sSubmitDate.Trim().Length > 0)
                {
                    dtpSubmitted.CustomFormat = oTools.sLocalDateTimeFormat;
                    dtpSubmitted.Value = Convert.ToDateTime(sSubmitDate);
                    // Header row 0 gets the same values as the controls, so oDsSubmittalDet
                    // matches what the form shows. This needs a loaded submittal with at least one
                    // SUBMITTAL_HEADER row.
                    oDsSubmittalDet.Tables["SUBMITTAL_HEADER"].Rows[0]["SUBMITTED_ON"] = Convert.ToDateTime(sSubmitDate);
                }
                
                oDsSubmittalDet.Tables["SUBMITTAL_HEADER"].Rows[0]["SUBMITTAL_STATUS"] = iStatus;

                
                oDsSubmittalDet.Tables["SUBMITTAL_HEADER"].Rows[0]["SUBMITTED_BY"] = oTools.LoginName;
                txtSubmittedBy.Text = oTools.LoginName;
                

                Shared.NucleusEnumerators.Submittal.Operations oMailOperation = Shared.NucleusEnumerators.Submittal.Operations.SEND;
                MyError = string.Empty;
                
                cSubmittal oSB = new cSubmittal(ref oTools);
                {

                    #region xml -Send Mail - Soft Status Change
                    //Send mail                         
                    oMailTools = new Utilities.MailTools(ref oTools);

                    // Subject and body are generated only when the type field has a non-empty Tag.
                    // Otherwise both stay empty strings when they are handed to SendSubmittalMail.
                    if (txtSumbittalType.Tag != null && txtSumbittalType.Tag.ToString().Length > 0)
                    {
                        string sSubmittalType = string.Empty;
                        sSubmittalType = txtSumbittalType.Tag.ToString();

                        iMailStatus = (int)oMailTools.GenerateMessageandSubjectforSubmittalMail(3, iSubmittalID, sSubmittalType, ref sMailSubject, ref sMailBody, ref sMailBoby_Signature);
                    }
                    #endregion
                    // A result of 1 clears MyError, so the confirmation shows only the success
                    // text. Any other result appends the mail error text to the message, while the
                    // submittal stays submitted.
                    if (oSB.SendSubmittalMail(iSubmittalID, oMailOperation, sMailBody, sMailSubject, ref MyError) == 1) MyError = string.Empty;

                }

                MessageBox.Show(WMsg.MsgManager.GetMessage("M_9261") + " " + MyError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);

                EnableDisable((int)Shared.NucleusEnumerators.Submittal.Status.Submitted);

            }
            catch (Exception ex)
            {

                // Catches any exception from the steps above, including date conversion. Nothing
                // already done by the gateway is reversed here.
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        
        private void tsbOpen_Click(object sender, System.EventArgs e)
        {
        }
        /// <summary>
        /// Records an opened submittal in the per-user XML cache and rebuilds the tsbOpen drop-down
        /// from it. Passing -1 skips the recording and only rebuilds the menu. Any exception ends
        /// the method silently, leaving the menu as far as it got.
        /// </summary>
        private void SaveAndUpdate_RecentList(int viSubID)
        {
            
            // iSaveItems counts menu entries from 1, so the loop below stops once it exceeds
            // iTotalSaveItems. With the default of 5, ids one to five are taken and the sixth
            // distinct row causes the break.
            int iSaveItems = 1;

            int iTotalSaveItems = 5;
            string localpath = string.Empty;
            string[] ReturnValue = new string[1];
            System.Collections.ArrayList UPACArl = new System.Collections.ArrayList(0);
            string MyError = string.Empty;
            DataRow MyDataRow;
            DataSet MyDataSet;
            DataSet RecentList = new DataSet();

            

            try
            {
                // The file lives under LocalUserAppDataPath in a Cache folder, which is created
                // first so that WriteXml has a directory to write to.
                string sXmlpath = oTools.LocalUserAppDataPath + "\\Cache" + "\\Submittal_RecentList.xml";
                //Check whether folder exists. If not create one
                if (!Directory.Exists(oTools.LocalUserAppDataPath + "\\Cache"))
                {
                    Directory.CreateDirectory(oTools.LocalUserAppDataPath + "\\Cache");
                }
                //Check whether file already exists or not. Based on this create a new file or open exisitng file.

                try
                    {
                        // The menu size comes from the FILES_RECENTLYOPENLIST system setting; a
                        // missing or non-numeric value falls back to 5.
                        iTotalSaveItems = Convert.ToInt32(oTools.get_SysConfigData(Shared.Tools.SysConfig_FieldName.FILES_RECENTLYOPENLIST));
                    }
                    catch
                    {
                        iTotalSaveItems = 5;
                    }
                    MyDataSet = null;
                    MyDataSet = new DataSet();

                    // A missing file is created empty but with its schema written. ReadSchema
                    // below then restores SUBMITTAL_ID as Int32 and OPENED_ON as DateTime, which
                    // the DESC sort needs.
                    if (!File.Exists(sXmlpath))
                    {
                        MyDataSet.Tables.Add("RecentList");
                        MyDataSet.AcceptChanges();
                        MyDataSet.Tables[0].Columns.Add("SUBMITTAL_ID", typeof(System.Int32));
                        MyDataSet.Tables[0].Columns.Add("LOGIN_NAME");
                        MyDataSet.Tables[0].Columns.Add("OPENED_ON", typeof(System.DateTime));
                        MyDataSet.AcceptChanges();
                        MyDataSet.WriteXml(sXmlpath, System.Data.XmlWriteMode.WriteSchema);
                    }

                    //Add new records. 

                    //Check for existing records. 
                    MyDataSet = null;
                    MyDataSet = new DataSet();

                    // The new row is appended and the whole file rewritten. The file itself is
                    // never trimmed; only the menu is limited.
                    if (viSubID != -1)
                    {
                        MyDataSet.ReadXml(sXmlpath, System.Data.XmlReadMode.ReadSchema);
                        MyDataRow = MyDataSet.Tables[0].NewRow();
                        MyDataRow["SUBMITTAL_ID"] = viSubID;
                        // The login is stored after CompileSQL, which is the same transformation
                        // used in the Select filter below, so the user's own rows match it.
                        MyDataRow["LOGIN_NAME"] = oTools.CompileSQL(oTools.LoginName);
                        MyDataRow["OPENED_ON"] = DateTime.Now;
                        MyDataSet.Tables[0].Rows.Add(MyDataRow);
                        MyDataSet.WriteXml(sXmlpath, System.Data.XmlWriteMode.WriteSchema);
                    }
                    //Check for existing records. 
                    MyDataSet = null;
                    MyDataSet = new DataSet();
                    // The file is read again so the menu reflects what is actually on disk,
                    // including any row just written.
                    MyDataSet.ReadXml(sXmlpath, System.Data.XmlReadMode.ReadSchema);
                    //Fill the Recent Items Navigation Bar
                    tsbOpen.DropDownItems.Clear();
                    RecentList = new DataSet();
                    RecentList.Tables.Add();
                    // The query starts with a seed SUBMITTAL_ID condition, so each chosen id can
                    // be appended with OR. The text before SELECT is kept exactly as
                    // oTools.GetData expects it.
                    ReturnValue[0] = "*, SELECT SUBMITTAL_ID, SUBMITTAL_REF_NO FROM SUBMITTAL_MST WHERE SUBMITTAL_ID = -999 ";
                    // Only the current user's rows are taken, newest first, so the limit keeps the
                    // most recent distinct submittals.
                    foreach (DataRow DataRowVr in MyDataSet.Tables[0].Select("LOGIN_NAME = '" + oTools.CompileSQL(oTools.LoginName) + "'", "OPENED_ON DESC"))
                    {
                        if (iSaveItems > iTotalSaveItems)
                        {
                            break;
                        }

                        // UPACArl holds ids as strings and is re-sorted after every Add, which
                        // keeps BinarySearch valid. For rows opened as 12, 7, 12, the second 12 is
                        // found and skipped, so it neither extends the query nor counts toward the
                        // limit.
                        if (UPACArl.BinarySearch(DataRowVr["SUBMITTAL_ID"].ToString()) < 0)
                        {
                            UPACArl.Add(DataRowVr["SUBMITTAL_ID"].ToString());
                            UPACArl.Sort();
                            ReturnValue[0] = ReturnValue[0] + " OR SUBMITTAL_ID = " + DataRowVr["SUBMITTAL_ID"].ToString() + " ";
                            iSaveItems = iSaveItems + 1;
                        }
                    }
                    // Each returned row becomes a menu item with the id in Tag and the reference
                    // number as text. All items share oToolStripItem_Click, which reads the id
                    // back from Tag.
                    if (oTools.GetData(oTools.Native, ReturnValue, ref RecentList, ref MyError) == (int)Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                    {
                        if (RecentList != null && RecentList.Tables.Count > 0 && RecentList.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow DataRowVr in RecentList.Tables[0].Rows)
                            {
                                ToolStripMenuItem oToolStripItem = null;
                                oToolStripItem = new ToolStripMenuItem();
                                oToolStripItem.Tag = DataRowVr["SUBMITTAL_ID"].ToString();
                                oToolStripItem.Text = DataRowVr["SUBMITTAL_REF_NO"].ToString();
                                oToolStripItem.Click += new System.EventHandler(oToolStripItem_Click);
                                tsbOpen.DropDownItems.Add(oToolStripItem);
                            }
                        }
                    }
                    // The opened submittal is also passed to oTools.saveRecentItems with the
                    // form's number text and login; MyError from that call is not checked.
                    if (viSubID != -1)
                        oTools.saveRecentItems(viSubID,7,7,txtSubmittalNo.Text.ToString(),null, oTools.LoginName, ref MyError);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Opens the submittal stored in the clicked recent item's Tag. Ids of zero or below,
        /// including a Tag that does not convert, load nothing.
        /// </summary>
        private void oToolStripItem_Click(object sender, EventArgs e)
        {
            try
            {
                int iSelectedID = 0;
                string sFileName = string.Empty;

                string sSubID = string.Empty;


                iSelectedID = oTools.ConvertToInt(((ToolStripMenuItem)sender).Tag.ToString());
                sFileName = ((ToolStripMenuItem)sender).Text.ToString().Trim();

                if (iSelectedID > 0)
                {
                    {
                        iSubmittalID = -1;
                        // DisplaySubmittal works from the iSubmittalID field, so the field must be
                        // set before the call.
                        iSubmittalID = iSelectedID;
                        {
                            {

                                DisplaySubmittal();
                            }
                        }

                    }

                }

                // The recent list is updated only when the number field carries a non-empty Tag
                // after loading. It is given the current iSubmittalID, which is the previous one
                // when nothing new was loaded.
                if (txtSubmittalNo.Tag != null && txtSubmittalNo.Tag.ToString().Trim() != "")
                {
                    SaveAndUpdate_RecentList(iSubmittalID);
                }
            }

            catch
            {
            }
        }
        #endregion frmSubmittal Events

        #region Menu Events

        /// <summary>
        /// Deletes the current submittal after a Yes/No confirmation, then clears the form. Errors
        /// from the gateway steps are shown; anything thrown outside the inner block is ignored.
        /// </summary>
        private void tsbDelete_Click(object sender, System.EventArgs e)
        {
            try
            {                

                DataSet MyDataSet = new DataSet();
                string MyError = string.Empty;
                DataRow MyDataRow = null;

                try
                {
                    Nucleus_GateWay.cSubmittal oSubmittal = new Nucleus_GateWay.cSubmittal(ref oTools);
                    Shared.NucleusEnumerators.ReturnCode_Nucleus oRC = new Shared.NucleusEnumerators.ReturnCode_Nucleus();
                    
                    // The schema is fetched before the question is asked, so a schema failure
                    // shows its error without any confirmation prompt.
                    oRC = oSubmittal.GetSchema(Shared.NucleusEnumerators.Submittal.Operations.DELETE, ref MyDataSet, ref MyError);
                    if (oRC != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                    {
                        MessageBox.Show(MyError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    if (MessageBox.Show(WMsg.MsgManager.GetMessage("M_9283"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        return;

                    //Fill with Input Data 
                    MyDataRow = MyDataSet.Tables["INPUT_MAIN"].NewRow();
                    MyDataRow["PROCESS_ID"] = 1;
                    MyDataRow["SUBMITTAL_ID"] = iSubmittalID;
                    MyDataSet.Tables["INPUT_MAIN"].Rows.Add(MyDataRow);
                    oRC = oSubmittal.SubmittalOperations(Shared.NucleusEnumerators.Submittal.Operations.DELETE, ref MyDataSet, ref MyError);
                    if (oRC != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                    {
                        MessageBox.Show(MyError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_9264"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // The delete handler calls the Clear handler directly: the screen is cleared,
                    // iSubmittalID becomes -1 and controls are set for no submittal. The menu is
                    // then rebuilt with -1 so no entry is added.
                    tbsClear_Click(sender, e);
                    SaveAndUpdate_RecentList(-1);

                }
                catch (Exception ex)
                {

                    MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception)
            {
            }
        }
        private void tsbOpen_ButtonClick(object sender, EventArgs e)
        {
            try
            {
                // The search form is shown modally; an iSubmittal_id greater than zero after it
                // closes is taken as a selection, and only then is the form disposed and the
                // submittal displayed.
                Search.frmSubmittalSearch oSearch = new Search.frmSubmittalSearch(ref oTools);
                oSearch.ShowDialog();
                if (oSearch.iSubmittal_id > 0)
                {
                    iSubmittalID = oSearch.iSubmittal_id;
                    oSearch.Dispose();
                    DisplaySubmittal();
                }
            }
            catch (Exception)
            {
            }

        }
        private void tsbRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                // The grid layout is saved before DisplaySubmittal rebinds the data and restored
                // afterwards, so the user's grid state survives the reload. Security is re-checked
                // before the display.
                SaveGridState();
                CheckEditSubmittedSecurity();
                DisplaySubmittal();
                LoadGridState();
            }
            catch
            {
            }
        }
        private void tsbExit_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }
        private void gpboxTransDetailsBottom_Enter(object sender, EventArgs e)
        {

        }

        #endregion Menu Events

        #region ToolStrip Events

        /// <summary>
        /// Completes the current submittal through the gateway and updates the form, much like the
        /// Submit handler. Only an already completed status is rejected here.
        /// </summary>
        private void tsbComplete_Click(object sender, System.EventArgs e)
        {
            DataSet MyDataSet = new DataSet();
            string MyError = string.Empty;
            DataRow MyDataRow = null;
            string sSubmitedDate = string.Empty;
            
            try
            {
                //Add Condition to check it is already Completed.
                if (iStatus == (int)Shared.NucleusEnumerators.Submittal.Status.Completed)
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_9275"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }                

                Nucleus_GateWay.cSubmittal oSubmittal = new Nucleus_GateWay.cSubmittal(ref oTools);
                Shared.NucleusEnumerators.ReturnCode_Nucleus oRC = new Shared.NucleusEnumerators.ReturnCode_Nucleus();

                oRC = oSubmittal.GetSchema(Shared.NucleusEnumerators.Submittal.Operations.COMPLETE, ref MyDataSet, ref MyError);
                if (oRC != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    MessageBox.Show(MyError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                //Check whether SBT has any other attachments to open
                System.Collections.Generic.List<Shared.NucleusEnumerators.Submittal.SubmittalProperties> lstCheckItems = new System.Collections.Generic.List<Shared.NucleusEnumerators.Submittal.SubmittalProperties>();
                // Only the header and file details are requested; they are used to find file rows
                // without a FILE_ID.
                lstCheckItems.Add(Shared.NucleusEnumerators.Submittal.SubmittalProperties.SUBMITTAL_HEADER);
                lstCheckItems.Add(Shared.NucleusEnumerators.Submittal.SubmittalProperties.FILE_DETAILS);

                {
                    // A failure while fetching details is shown with the M_4357 text and logged,
                    // but it does not stop the method. Completion then goes ahead without the
                    // attachment check.
                    try
                    {
                        DataSet ds1 = new DataSet();
                        if (oSubmittal.GetSubmittalDetails(this.iSubmittalID, lstCheckItems, ref ds1, ref MyError) != 
                            Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                        {
                            throw new Exception(MyError);
                        }


                        if (ds1 != null && ds1.Tables.Count > 0 && ds1.Tables.Contains("FILE_DETAILS"))
                        {
                            // Rows with a null FILE_ID lead to a Yes/No question; No leaves the
                            // submittal unchanged, and Yes or no such rows continues to the
                            // COMPLETE call.
                            if (ds1.Tables["FILE_DETAILS"].Select("FILE_ID is NULL").Length > 0)
                            {
                                if (MessageBox.Show(WMsg.MsgManager.GetMessage("M_9287"),
                                    oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
                                    DialogResult.No)
                                    return;
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4357"), 1900012, true) + ex.Message,
                            oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        try
                        {
                            oTools.ErrorLog(ex.ToString(), ex.Message, " ", this.Name, "Submittal");
                        }
                        catch
                        {
                        }
                    }
                }




                //Fill with Input Data 
                MyDataRow = MyDataSet.Tables["INPUT_MAIN"].NewRow();
                // Same single input row as for SEND: PROCESS_ID 1 and the current SUBMITTAL_ID.
                MyDataRow["PROCESS_ID"] = 1;
                MyDataRow["SUBMITTAL_ID"] = iSubmittalID;
                MyDataSet.Tables["INPUT_MAIN"].Rows.Add(MyDataRow);
                oRC = oSubmittal.SubmittalOperations(Shared.NucleusEnumerators.Submittal.Operations.COMPLETE, ref MyDataSet, ref MyError);
                if (oRC != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    MessageBox.Show(MyError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                iStatus =(int)( Shared.NucleusEnumerators.Submittal.Status.Completed);
                txtStatus.Tag = iStatus;
                txtStatus.Text = Shared.NucleusEnumerators.Submittal.Status.Completed.ToString().ToUpper();

                
                // As in Submit, an empty date string leaves dtpCompletedOn and COMPLETED_ON
                // unchanged; the status and COMPLETED_BY are written either way.
                oTools.GetDate(ref sSubmitedDate, ref MyError);
                if (sSubmitedDate.Trim().Length > 0)
                {
                    dtpCompletedOn.CustomFormat = oTools.sLocalDateTimeFormat;
                    dtpCompletedOn.Value = Convert.ToDateTime(sSubmitedDate);
                    oDsSubmittalDet.Tables["SUBMITTAL_HEADER"].Rows[0]["COMPLETED_ON"] = Convert.ToDateTime(sSubmitedDate);
                }

                
                oDsSubmittalDet.Tables["SUBMITTAL_HEADER"].Rows[0]["SUBMITTAL_STATUS"] = iStatus;

                
                oDsSubmittalDet.Tables["SUBMITTAL_HEADER"].Rows[0]["COMPLETED_BY"] = oTools.LoginName;
                txtCompletedBy.Text = oTools.LoginName;

                #region xml -Send Mail - Soft Status Change
                //Send mail                                     
                MyError = string.Empty;
                
                cSubmittal oSB = new cSubmittal(ref oTools);
                Shared.NucleusEnumerators.Submittal.Operations oMailOperation = Shared.NucleusEnumerators.Submittal.Operations.COMPLETE;

                // The completion mail is sent with empty subject and body. A result of 1 clears
                // MyError, so only the success text M_9262 is shown; otherwise the mail error is
                // appended.
                if (oSB.SendSubmittalMail(iSubmittalID, oMailOperation, string.Empty, string.Empty, ref MyError) == 1) MyError = string.Empty;
                #endregion 
                MessageBox.Show(WMsg.MsgManager.GetMessage("M_9262") + " " + MyError, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                EnableDisable((int)Shared.NucleusEnumerators.Submittal.Status.Submitted);

            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        
        private void tsbView_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Views the checked file using the mode the user last chose. A result of zero or below,
        /// which includes the -1 returned when no setting row exists, falls back to
        /// VF_CACHE_ENABLED.
        /// </summary>
        private void tsbView_ButtonClick(object sender, EventArgs e)
        {
            int iCacheOption = 0;

            try
            {

                GetUserCacheSettings(ref iCacheOption);
                //if No Value set Cache
                if (iCacheOption <= 0)
                    iCacheOption = (int)Shared.NucleusEnumerators.Submittal.ViewFileOption.VF_CACHE_ENABLED;
                ViewSubmittalFile(iCacheOption);
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Based on user cache option view file
        /// </summary>
        private void ViewSubmittalFile(int iOption)
        {
            // iFile_ID starts at 0, and 0 means "no stored file id". An option that sets no id
            // therefore falls through to the SOURCE_LOCATION branch.
            DataRow[] drArr = null;
            string sFileName = string.Empty;
            int iFile_ID = 0;
            int iIDOC_ID = 0;
            string Error = string.Empty;

            try
            {                
                // PostEditor commits a pending grid edit, such as a checkbox just ticked, into the
                // row before CHK is read; AcceptChanges then fixes the current values.
                gvSubmittal.PostEditor();
                if (oDsSubmittalDet != null && oDsSubmittalDet.Tables.Count > 0 && oDsSubmittalDet.Tables.Contains("FILE_DETAILS"))
                {
                    oDsSubmittalDet.Tables["FILE_DETAILS"].AcceptChanges();
                    // Exactly one file must be checked. Zero or several checked rows throw a
                    // message that the method's own catch shows as a warning.
                    drArr = oDsSubmittalDet.Tables["FILE_DETAILS"].Select("CHK=1");

                    if (drArr.Length == 0)
                    {
                        throw new Exception(WMsg.MsgManager.GetMessage("M_2588"));
                    }
                    else if (drArr.Length > 1)
                    {
                        throw new Exception(WMsg.MsgManager.GetMessage("M_9263"));

                    }
                    DataRow drow = drArr[0];
                    if (drow != null)
                    {
                        FileManager.FileManager oManager = new FileManager.FileManager(ref oTools);
                        // The attribute mode shows document details by IDOC_ID and returns. If the
                        // IDOC_ID column is absent, it falls through to the file branches with
                        // iFile_ID still 0.
                        if (iOption == (int)Shared.NucleusEnumerators.Submittal.ViewFileOption.VF_ATTRIBUTE)
                        {
                            if (drow.Table.Columns.Contains("IDOC_ID"))
                            {
                                 iIDOC_ID = oTools.ConvertToInt(drow["IDOC_ID"].ToString());
                                if (iIDOC_ID <= 0)
                                {
                                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_9277"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return;
                                }
                                ShowDocumentDetails(iIDOC_ID);
                                return;
                            }
                        }
                        else if (iOption == (int)Shared.NucleusEnumerators.Submittal.ViewFileOption.VF_CACHE_ENABLED)
                        {
                            iFile_ID = oTools.ConvertToInt(drow["SUBMITTAL_FILE_ID"].ToString());
                        }
                        else if (iOption == (int)Shared.NucleusEnumerators.Submittal.ViewFileOption.VF_LATEST_DOCUMENT)
                        {
                            // The latest-document mode needs a LATEST_FILE_ID column and returns
                            // without a message when it is missing. A value of 0 gets the M_9277
                            // warning instead.
                            if (oDsSubmittalDet.Tables["FILE_DETAILS"].Columns.Contains("LATEST_FILE_ID"))
                            {
                                iFile_ID = oTools.ConvertToInt(drow["LATEST_FILE_ID"].ToString());
                                if (iFile_ID == 0)
                                {
                                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_9277"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return;
                                }
                            }
                            else
                                return;
                        }
                        // A row whose chosen id is 0 but which has a SOURCE_LOCATION is opened
                        // from that path with the shell's associated program, provided the file
                        // exists. For example, SUBMITTAL_FILE_ID "0" with a non-empty location
                        // opens the source file, while "0" with an empty location does nothing.
                        if (iFile_ID == 0 && drow["SOURCE_LOCATION"].ToString().Trim().Length > 0)
                        {
                            sFileName = drow["SOURCE_LOCATION"].ToString();
                            if (System.IO.File.Exists(sFileName))
                            {
                                Process.Start(sFileName);
                            }
                            else
                            {
                                MessageBox.Show(WMsg.MsgManager.GetMessage("M_9278"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                        }
                        else if (iFile_ID > 0)
                        {
                            int iRes = -1;
                            iRes = oManager.View_File(iFile_ID, ref Error);
                            // View_File errors are raised only when the result is not Success and
                            // the error text is non-empty; a failure with empty text passes
                            // silently. Negative ids reach neither branch.
                            if (iRes != (int)Shared.NucleusEnumerators.ReturnCode_Nucleus.Success && Error.Trim().Length > 0)
                            {
                                throw new Exception(Error);
                            }

                        }
                    }
                }
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        private void GetUserCacheSettings(ref int iCacheOption)
        {
            string[] strSqls = null;
            DataSet oDs = null;
            string Error = string.Empty;
            // The output is set to -1 before the query, so the caller still sees -1 when no row is
            // found or an exception is logged.
            iCacheOption = -1;

            try
            {
                strSqls = new string[1];
                strSqls[0] = "*, SELECT SBT_FILE_VIEW FROM USER_PERSONAL_SETTINGS WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "'";
                oDs = new DataSet();
                oTools.GetData(oTools.Native, strSqls, ref oDs, ref Error);
                if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                {
                    // Only the first row's SBT_FILE_VIEW is used; a value that does not convert is
                    // passed on as whatever ConvertToInt returns.
                    iCacheOption = oTools.ConvertToInt(oDs.Tables[0].Rows[0]["SBT_FILE_VIEW"].ToString());
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "GetUserCacheSettings" , this.Name, "Submittal");
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// saves the cache option.
        /// Checks for the option. if it does not exists insert. else update.
        /// </summary>
        /// <param name="iCacheOption"></param>
        private void SaveUserCacheSettings(int iCacheOption)
        {
            string[] strSqls = null;
            string[] ReturnValue = null;
            string Error = string.Empty;

            try
            {
                strSqls = new string[1];
                ReturnValue = new string[1];
                // A single statement updates the user's row if it exists and inserts it otherwise,
                // keyed on LOGIN_NAME. The N prefix marks the login literal as Unicode, and
                // CompileSQL is applied to the login in all three places.
                strSqls[0] = "IF EXISTS (SELECT 1 FROM USER_PERSONAL_SETTINGS WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "') UPDATE USER_PERSONAL_SETTINGS SET SBT_FILE_VIEW=" + iCacheOption.ToString() + " WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "'  ELSE INSERT INTO USER_PERSONAL_SETTINGS (LOGIN_NAME,SBT_FILE_VIEW) VALUES (N'" + oTools.CompileSQL(oTools.LoginName) + "'," + iCacheOption.ToString() + ")";
                // The result of ExecuteSQL and its Error text are not checked; only a thrown
                // exception reaches the log.
                oTools.ExecuteSQL(oTools.Native, strSqls, ref ReturnValue, ref Error);
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "SaveUserCacheSettings", this.Name, "Submittal");
                }
                catch
                {
                }
            }
            finally
            {
                strSqls = null;
                ReturnValue = null;
            }
        }
        private void tsbViewSubFile_Click(object sender, EventArgs e)
        {
            try
            {
                // The file is viewed with option 1, and 1 is then stored as the user's choice, so
                // the next plain View click reuses it. The choice is stored even when viewing
                // showed an error, because ViewSubmittalFile handles its own exceptions.
                ViewSubmittalFile(1);
                SaveUserCacheSettings(1);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

        }
        private void tsbViewWrenchDoc_Click(object sender, EventArgs e)
        {
            try
            {
                // Same pattern as the handler above, with option 2 both viewed and stored as the
                // preference.
                ViewSubmittalFile(2);
                SaveUserCacheSettings(2);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void tbsClear_Click(object sender, EventArgs e)
        {
            ClearScreen();
            // -1 is the same value SaveAndUpdate_RecentList treats as "no entry".
            // EnableDisable(-1) sets the controls for an empty form.
            iSubmittalID = -1;
            EnableDisable(-1);
        }
        #endregion ToolStrip Events
    }
}
