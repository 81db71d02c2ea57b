/*
 * Lets the user choose one file to attach to a transmittal, checks it against restricted file
 * types and the allowed size through Shared.Tools, and hands the file path and a description back
 * in a one-row DataSet. The constructor takes the shared tools object and the transmittal id. Load
 * builds a default description from the login name and a date, creates the result table and, if a
 * dragged path was supplied, fills the file box. Browse validates and fills the file box, and OK
 * writes the row. The caller must set sDragFilePath and DateTime before the form loads for them to
 * have any effect.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Data;
using System.Resources;
using System.Globalization;

namespace Transmittal
{
    public partial class frmAddAttachment : Form
    {
        Shared.Tools oTools;
        /// <summary>
        /// The transmittal id is stored here and later written into the TRANS_ID column of the row
        /// that OK adds.
        /// </summary>
        public frmAddAttachment(ref Shared.Tools roTools, int viTransId)
        {
            InitializeComponent();
            oTools = roTools;
            iTransID = viTransId;
        }
        #region Declaration Section

        /// <summary>
        /// Holds no table until Load runs, and its one row appears only after OK, so a caller
        /// finding zero rows knows no attachment was confirmed.
        /// </summary>
        public DataSet oDsFileAttach = new DataSet();
        string sFileName = string.Empty;
        int iTransID = 0;
        /// <summary>
        /// Left at default(DateTime), Load dates the description from the server date from GetDate;
        /// any other value is used as the date instead.
        /// </summary>
        public DateTime oDtTime = new DateTime();
        /// <summary>
        /// A non-blank path fills the file box at load time, without the type or size checks that
        /// Browse applies.
        /// </summary>
        string _sDragFilePath = string.Empty;
        public string sDragFilePath
        {
            get { return _sDragFilePath; }
            set { _sDragFilePath = value; }
        }
        public DateTime DateTime
        {
            get { return oDtTime; } 
            set { oDtTime = value; } 
        }
        #endregion

        #region Events
        private void btnBrows_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog oDlg = new OpenFileDialog();
                oDlg.Title = "Select Attachment";
                // The dialog result is ignored, and a cancelled dialog leaves FileName empty,
                // which the check below relies on.
                oDlg.ShowDialog();
                sFileName = oDlg.FileName;


                if (sFileName != string.Empty)
                {
                    int iRetVal = -1;
                    DataRow oNewFileRow = null;
                   
                    DataRow[] oFileRows = null;
                    string sRestrictedFormat = string.Empty;
                    DataSet oDsFileTypesForValidation = new DataSet();
                    oDsFileTypesForValidation.Tables.Add("FILE_TYPES");
                    oDsFileTypesForValidation.Tables[0].Columns.Add(new DataColumn("PATH", typeof(string)));
                    oDsFileTypesForValidation.Tables[0].Columns.Add(new DataColumn("FILE_TYPE", typeof(string)));
                    oDsFileTypesForValidation.Tables[0].Columns.Add(new DataColumn("ERROR", typeof(string)));
                    oDsFileTypesForValidation.Tables[0].Columns.Add(new DataColumn("ERROR_INDEX", typeof(int)));
                    oDsFileTypesForValidation.AcceptChanges();
                    
                    // Multiselect is left at its default of false, so FileNames holds only the
                    // chosen file and this loop and the size loop run once.
                    for (int i = 0; i < oDlg.FileNames.Length; i++)
                    {
                        oNewFileRow = null;
                        oNewFileRow = oDsFileTypesForValidation.Tables["FILE_TYPES"].NewRow();
                        oNewFileRow["PATH"] = oDlg.FileNames[i];
                        // The extension is taken from the last dot and upper-cased, so
                        // "C:\docs\plan.pdf" gives ".PDF"; a name with no dot makes LastIndexOf
                        // return -1 and Substring throw, which the catch below reports.
                        oNewFileRow["FILE_TYPE"] = oDlg.FileNames[i].Substring(oDlg.FileNames[i].LastIndexOf('.')).ToUpper();
                        oDsFileTypesForValidation.Tables["FILE_TYPES"].Rows.Add(oNewFileRow);
                        oDsFileTypesForValidation.Tables["FILE_TYPES"].AcceptChanges();
                    }
                    iRetVal = oTools.GetRestrictedFileTypes(oDsFileTypesForValidation, ref sRestrictedFormat, false);
                    if (iRetVal == 1)
                    {
                        if (oDsFileTypesForValidation != null && oDsFileTypesForValidation.Tables.Count > 0)
                        {
                            if (oDsFileTypesForValidation.Tables["FILE_TYPES"].Rows.Count > 0)
                            {
                            }
                        }
                    }
                  

                    // Only -1 stops here; any other return value lets the file go on to the size
                    // check.
                    if (iRetVal == -1)
                        return;


                    string sErrMsg = string.Empty;
                    long iFileSize = -1;
                    for (int i = 0; i < oDlg.FileNames.Length; i++)
                    {
                        sErrMsg = string.Empty;
                        iFileSize = new FileInfo(oDlg.FileNames[i]).Length;
                        // The size is in bytes; a return other than 1 shows the tools' message and
                        // stops before the text box is touched.
                        if (oTools.CheckFileSizeExceedsAllowedSize(iFileSize, false, ref sErrMsg) != 1)
                        {
                            MessageBox.Show(sErrMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return;
                        }
                    }
                 
                    // Reached only after both checks pass, so a rejected file leaves the previous
                    // selection in place.
                    txtFile.Text = sFileName;                    
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // A failure while logging is swallowed so the error handler itself cannot throw.
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal"); }
                catch { }
            }
        }
        private void frmAddAttachment_Load(object sender, EventArgs e)
        {
            string sCurrDate = string.Empty;
            int iResult = -1;
            string sDateformat = string.Empty;
            try
            {
                #region Show form in the centre of the screen
                this.CenterToParent();
                #endregion


             
          
                // This text stays only if GetDate fails, because the exception below skips the
                // second assignment.
                if (oDtTime == default(DateTime))
                    txtDescription.Text = "Attached by " + oTools.LoginName + "on " + DateTime.Now.Date.ToString();
                else
                    txtDescription.Text = "Attached by " + oTools.LoginName + "on " +  oDtTime.ToString();


                iResult = oTools.GetDate(ref sCurrDate, ref sDateformat);
                if (iResult != 1)
                {
                    throw new Exception(WMsg.MsgManager.GetMessage("M_6009"));
                }
                // The server date is reformatted with en-US rules as a two-digit day, three-letter
                // month, four-digit year and 12-hour time with AM or PM.
                sCurrDate = Convert.ToDateTime(sCurrDate).ToString("dd-MMM-yyyy hh:mm tt", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));

                if (oDtTime == default(DateTime))
                    txtDescription.Text = "Attached by " + oTools.LoginName + " on " + sCurrDate;                   
                else
                    txtDescription.Text = "Attached by " + oTools.LoginName + " on  " + Convert.ToDateTime(oDtTime.ToString()).ToString("dd-MM-yyyy HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                // Selecting the whole default text lets the user replace it simply by typing.
                txtDescription.SelectAll();

                // The table is created only here, so btnOK_Click depends on Load having run before
                // it writes to Tables[0].
                oDsFileAttach.Tables.Add();
                oDsFileAttach.Tables[0].Columns.Add("TRANS_ID", typeof(Int32));
                oDsFileAttach.Tables[0].Columns.Add("ORIGINAL_F_NAME", typeof(string));
                oDsFileAttach.Tables[0].Columns.Add("DESCRIPTION", typeof(string));
                oDsFileAttach.AcceptChanges();
                if (sDragFilePath.Trim() != string.Empty)
                {
                    sFileName = sDragFilePath;
                    txtFile.Text = sFileName;
                    this.CenterToScreen();
                }

                Shared.CWEIManager oCWEI = null;
                object myFrmObj = null;
                oCWEI = new Shared.CWEIManager(ref oTools);
                myFrmObj = this;
                string sCWEI_No = string.Empty;





                // The form is passed by reference as an object, along with the module and form
                // names.
                if (oCWEI.Initialise(Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name, ref myFrmObj, ref sCWEI_No) != 1)
                {

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal"); }
                catch { }
            }
        }
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // The file box is read-only, so it can hold text only from Browse or from the
                // dragged path.
                if (txtFile.Text == string.Empty)
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_2589"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                DataRow dr = oDsFileAttach.Tables[0].NewRow();
                dr["TRANS_ID"] = iTransID;
                dr["ORIGINAL_F_NAME"] = txtFile.Text; 
                // The description passes through CompileSQL before it is stored, while the file
                // path is stored as entered.
                dr["DESCRIPTION"] =  oTools.CompileSQL(txtDescription.Text);
                oDsFileAttach.Tables[0].Rows.Add(dr);
                // Accepting changes leaves the row marked Unchanged rather than Added for whoever
                // reads the data set.
                oDsFileAttach.AcceptChanges();

                // Hiding rather than closing leaves the form open with its filled data set, ready
                // for the caller to read.
                this.Hide();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal"); }
                catch { }
            }
        }
        /// <summary>
        /// Escape also reaches this handler through CancelButton; no row is added, so the result
        /// table stays empty.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();            
        }
       
        #endregion 

    }
}
