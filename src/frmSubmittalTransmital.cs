/*
 * Loads the submittal transmittal form and fills it with its settings and data. On load it reads
 * custom class links for object type 41 to decide whether navBarGroup6 shows. It restores the
 * user's saved grid layout, loads file icons into the grid's image combo, and reads the
 * edit-in-submitted setting. It then displays the submittal and, when there is no submittal id
 * yet, binds an empty file-details view and a blank report table. Custom LOV values are read into
 * oDsAddLovID and the controls are registered for mapping. Most failures are caught locally, and
 * the finally block always sets the check column and the toolbar buttons.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Shared;
using WMsg;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
using NumberGenerator;
using DevExpress.XtraPrinting;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using System.ComponentModel.Design;
using Utilities;
using System.IO;
using System.Threading;
using SpreadsheetGear;

namespace Transmittal
{
    public partial class frmSubmittalTransmital : Form
    {
        #region Constants and Member Variables
        /// <summary>
        /// Set only by the parameterized constructor, and the Load handler uses it from its first
        /// query onward for data access, icons, messages and error logging.
        /// </summary>
        Shared.Tools oTools;
        Shared.CacheManager oCM;
        /// <summary>
        /// From its use on load, [0, i, 2] holds an Icon and [0, i, 1] holds a value that becomes
        /// the uppercase value of image combo item i.
        /// </summary>
        object[, ,] objIconArray;
        DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit edit;
        public int IsUpdatable = 1;
        public string sErr = string.Empty;
        int iUpdate = 1;
        DataSet oDsCustomLovValues = null;
        DataSet oDsCustomLov = null;
        DataSet oDsCustomCharValues = new DataSet();
        int iSubmittalType = -1; //'T'ype - Returnable or Retainable
        CustomProperties.Custom oCustom = null;
        DataSet oDsWrenchLOVLoad = new DataSet();
        int iSavePending = 0;
        string sNumberingTemplateText = string.Empty;
        int iNumberingTemplateId = 0;
        int iTransTypeExists = -1;
        int iSelectedTempl_id = 0;
        DataSet oDsActiveUsers = new DataSet();
        DataSet oDsActiveGroupUsers = new DataSet();
        DataSet oDsFile = new DataSet();
        DataSet oDsSubmittalDet = new DataSet();
        DataSet oDsUpdateNumGenFlag = null;
        DataSet oDsDistributionTO_CC = new DataSet();
        DataSet oDsGrp_Circulation_Dtls = new DataSet();
        DataTable oDtReport = new DataTable();
        string sCurrentViewFilePath = string.Empty;
        Boolean bIsCheckBoxDrawed = false;
        string sLocalCacheFilePath = string.Empty;
        ArrayList objAListIcon = new ArrayList();
        bool bIsDownLoadCompleted = false;
        /// <summary>
        /// Load aborts newThrd if it is still alive and clears mt, so a reload does not leave an
        /// earlier worker running.
        /// </summary>
        frmSubmittalTransmital.MyThread mt = null;
        Thread newThrd = null;

        /// <summary>
        /// Set by the caller before Load; a value of zero or less sends Load down the new-submittal
        /// path and makes the LOV query return no rows.
        /// </summary>
        public int iSubmittalID = -1;
        Thread oThread = null;
        public bool bIsCompleted = true;
        public string sFailedFile = string.Empty;

        GridViewRefreshHelper gridViewRefreshHelper = null;
        bool bIsSavedgridstate = false;
        DataTable oDtTemp = new DataTable();
        public int iOrderID = -1;
        /// <summary>
        /// The Load handler reads this value: 0 with no submittal id runs tsbNew_Click, and 2 with
        /// no id is rewritten to 0 only after that check, so 2 never triggers the new action.
        /// </summary>
        public int iCalledFor = -1;
        int iStatus = -1;
        /// <summary>
        /// Filled from CONFIG_SUBMITTAL by CheckEditSubmittedSecurity; it stays 0 if that read
        /// throws.
        /// </summary>
        int iCanEditSubmitStat = 0;
        public int iPFolderID = 0;
        /// <summary>
        /// Holds the result of GetLovValuesToSubmittal, an empty table with the LOV columns when
        /// there is no submittal id.
        /// </summary>
        DataSet oDsAddLovID = new DataSet();
        DataTable oDtCharIds = new DataTable();
        DataSet oDsLovMasterDetails = new DataSet();
        #endregion //Constants and Member Variables

        //-----------------------------------------------------------------------------------
        #region Constructor-Public and Parameterized Constructors
        //-----------------------------------------------------------------------------------
        public frmSubmittalTransmital()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The tools object is passed by ref and kept, and iCallFor defaults to -1, which matches
        /// none of the special cases in Load.
        /// </summary>
        public frmSubmittalTransmital(ref Tools roTools, int iCallFor = -1)
        {
            InitializeComponent();
            oTools = roTools;
            iCalledFor = iCallFor;
        }
        #endregion Constructor-Public and Parameterized Constructors

        private void frmSubmittalTransmital_Load(object sender, EventArgs e)
        {
            try
            {
                gcFileType.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;

                DataSet dsClass = new DataSet();
                string[] sGetClass = new string[1];
                string sErr = string.Empty;

                try
                {
                    // Any linked row shows navBarGroup6 collapsed, and zero rows hides it; if no
                    // table comes back, the group keeps its designer visibility.
                    sGetClass[0] = "*, SELECT * FROM CUSTOM_OBJ_TYPE_CLASS_LINK WHERE OBJ_TYPE = 41 ";

                    oTools.GetData(oTools.Native, sGetClass, ref dsClass, ref sErr);

                    if (dsClass != null && dsClass.Tables.Count > 0 && dsClass.Tables[0].Rows.Count > 0)
                    {
                        if (dsClass != null && dsClass.Tables.Count > 0 && dsClass.Tables[0].Rows.Count > 0)
                        {
                            this.navBarGroup6.Visible = true;
                            this.navBarGroup6.Expanded = false;
                        }
                    }
                    else if (dsClass != null && dsClass.Tables.Count > 0 && dsClass.Tables[0].Rows.Count == 0)
                    {
                        this.navBarGroup6.Visible = false;
                    }

                }
                catch (Exception ex)
                {
                }

                // Both files live in the per-user local application data folder; the layout file
                // is applied just below only if it already exists.
                sCurrentViewFilePath = oTools.LocalUserAppDataPath + "\\SubmittalGridView.XML";
                sLocalCacheFilePath = oTools.LocalUserAppDataPath + "\\LocalUserChache.XML";

                #region Check previous threads are alive
                try
                {
                    if (newThrd != null)
                    {
                        if (newThrd.IsAlive)
                        {
                            newThrd.Abort();
                            newThrd = null;
                        }
                    }
                    if (!(mt == null)) mt = null;
                }
                catch (Exception ex)
                {
                }
                #endregion

                #region Set User Setting of Transmittal
                try
                {
                    // Restore the grid layout saved in the user-specific local application data folder.
                    if (System.IO.File.Exists(sCurrentViewFilePath))
                    {
                        gvSubmittal.RestoreLayoutFromXml(sCurrentViewFilePath);

                    }
                    // Set again after RestoreLayoutFromXml so that value-based sorting of this
                    // column holds whatever the saved layout contained.
                    gcFileType.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;
                    chkSel.Visible = true;
                    oTools.LoadFilesIcons(imlFileIcons);
                    objIconArray = oTools.objIconArray;
                    objAListIcon = oTools.objAListIcon;

                    // Each index i adds icon i to the image list and a combo item whose value is
                    // the uppercase text at [0, i, 1] and whose image index is i; for example, the
                    // third entry gets index 2.
                    for (int i = 0; i < objAListIcon.Count; i++)
                    {
                        imlFileIcons.Images.Add((Icon)objIconArray[0, i, 2]);
                        ricboIcon.Items.Add(new ImageComboBoxItem("", objIconArray[0, i, 1].ToString().ToUpper(), i));
                    }
                    // The image combo must be registered in the grid's repository before a column
                    // can use it as its editor.
                    grdSubmittal.RepositoryItems.Add(ricboIcon);
                }
                catch (Exception ex)
                {
                    try
                    {
                        // A failure while logging is swallowed too, so it cannot escape the load
                        // handler.
                        oTools.ErrorLog(ex.ToString(), ex.Message, " ", this.Name, "Document");
                    }
                    catch {
                    }
                }
                #endregion

                #region Check Security
                // Reads the edit-in-submitted setting before the buttons are enabled and the
                // submittal is displayed.
                CheckEditSubmittedSecurity();
                #endregion

                EnableDisable(-1);

                FillActiveUsers();




                DisplaySubmittal();

                //-------------------------------------------------------------------
                if (this.iCalledFor == 0 && iSubmittalID <= 0)
                    tsbNew_Click(sender, e);
                //-------------------------------------------------------------------
                if (this.iCalledFor == 2 && iSubmittalID <= 0)
                    iCalledFor = 0;
                //-------------------------------------------------------------------
                if (this.iSubmittalID <= 0)
                {
                    // The filter and sort sit on the DefaultView, so rows with ROW_STATUS 'D' stay
                    // in the table but are hidden from the grid, and names show A to Z.
                    GetDetailsDatasource();
                    
                    if (oDsSubmittalDet != null && oDsSubmittalDet.Tables.Count > 0 && oDsSubmittalDet.Tables.Contains("FILE_DETAILS"))
                    {
                        oDsSubmittalDet.Tables["FILE_DETAILS"].DefaultView.RowFilter = "ROW_STATUS<>'D'";
                        //Added sorting for the document names
                        oDsSubmittalDet.Tables["FILE_DETAILS"].DefaultView.Sort = "ORIGINAL_F_NAME ASC";
                        grdSubmittal.DataSource = oDsSubmittalDet.Tables["FILE_DETAILS"].DefaultView;
                    }
                    // The report list gets a fresh five-column table with no rows for a submittal
                    // that does not exist yet.
                    GenerateReportTable();
                    if (oDtReport != null && oDtReport.Columns.Count > 0)
                    {
                        xtlReport.DataSource = oDtReport.DefaultView;
                    }
                }
                //-----------------------------------------------------------------------------------------------------------------

                GetLovValuesToSubmittal(iSubmittalID);
                // LOV values for the current iSubmittalID are loaded into oDsAddLovID just above
                // this call, and the master details are loaded after them.
                LoadLovMasterDetails();

                SaveAndUpdate_RecentList(-1);
                btnGenerateSubmittalNo.Visible = true;

               
               
               

                Localise();


                #region Add all the controls for Mapping
                CWEIManager oCWCM = null;
                object oFormObject = null;
                string sErrMsg = string.Empty;

                // Initialise receives the module name, the form name and the form itself; a result
                // other than 1 is not acted on.
                oCWCM = new CWEIManager(ref oTools);
                oFormObject = this;

                if (!(oCWCM.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name,
                    ref oFormObject, ref sErrMsg) == 1))
                {
                }

                #endregion
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // For showing Check Box when it is load
                gcChek.Visible = true;

                // Runs even when loading failed, so the check column is always shown first at
                // width 35.
                gcChek.VisibleIndex = 0;
                gcChek.Width = 35;
                // A maximized form shows the minimise, restore and close buttons and hides exit,
                // and any other state shows only exit.
                if (WindowState == FormWindowState.Maximized)
                {
                    this.tsbMinimise.Visible = true;
                    this.tsbRestore.Visible = true;
                    this.tsbClose.Visible = true;
                    this.tsbExit.Visible = false;
                }
                else
                {
                    this.tsbMinimise.Visible = false;
                    this.tsbRestore.Visible = false;
                    this.tsbClose.Visible = false;
                    this.tsbExit.Visible = true;
                }
            }

        }

        
        #region Function
        //----------------------------------------------------------------------
        private void GenerateReportTable()
        //----------------------------------------------------------------------
        {
            try
            {
                // A new table replaces any earlier one, so each call drops the rows that table
                // held; AcceptChanges leaves the empty schema with no pending changes.
                oDtReport = new DataTable();
                oDtReport.Columns.Add("FILE_ID", typeof(int));
                oDtReport.Columns.Add("ORIGINAL_F_NAME", typeof(string));
                oDtReport.Columns.Add("FILE_URL", typeof(string));
                oDtReport.Columns.Add("SOURCE_LOCATION", typeof(string));
                oDtReport.Columns.Add("ROW_STATUS", typeof(string));
                oDtReport.AcceptChanges();
            }
            catch (Exception ex)
            {
                // The shown text joins the localized message M_4357, the function error code and
                // the exception message.
                MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4357"), (int)Tools.FunctionErrorMessages.M_1900012, true)
                    + ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, " ", this.Name, "Submittal");
                }
                catch { }
            }
        }


        //----------------------------------------------------------------------
        private void CheckEditSubmittedSecurity()
        //----------------------------------------------------------------------
        {
            try
            {
                // Reads a single value; ConvertToInt turns the returned text into the flag used
                // for editing in submitted status.
                string sQ = "SELECT CAN_EDIT_IN_SUBMITTED_STATUS FROM CONFIG_SUBMITTAL";
                string sR = string.Empty;
                string sErr = string.Empty;

                oTools.GetFieldValue(sQ, ref sR, ref sErr);
                iCanEditSubmitStat = oTools.ConvertToInt(sR);

            }
            catch (Exception ex)
            {
            }
        }


        //-------------------------------------------------------------------
        private Boolean GetLovValuesToSubmittal(int iSubmittalID)
        //-------------------------------------------------------------------
        {

            // Returns true when GetData returns a value of at least 1 and gives at least one
            // table, and false when it fails or throws. A positive id selects the LOV rows tied to
            // object type 39 and that id, ordered by LOV_VALUE. Zero or less runs WHERE 1=2, which
            // returns the same columns with no rows. The parameter hides the field of the same
            // name, and Load ignores the result.
            Boolean bRes = false;
            try
            {
                string[] sQry = new string[1];
                string sErr = string.Empty;
                if (iSubmittalID > 0)
                    sQry[0] = "*,select CLM.CHAR_ID, CLM.CLASS_ID,CLM.LOV_ID,CLM.LOV_VALUE,CLM.LOV_DESCRIPTION,CLM.LOV_DISPLAY \r\n" +
                                            "FROM CUSTOM_LOV_MSTR CLM \r\n" +
                                            "INNER JOIN CUSTOM_CHAR_MSTR ON CUSTOM_CHAR_MSTR.CHAR_ID=CLM.CHAR_ID   \r\n" +
                                            "INNER JOIN CUSTOM_CLASS_MSTR CCM ON CCM.CLASS_ID=CLM.CLASS_ID\r\n" +
                                            "inner join CUSTOM_OBJECT_CHAR_LOV_VALUES COCLV on COCLV.CHAR_ID=CLM.CHAR_ID  and COCLV.LOV_ID = CLM.LOV_ID\r\n" +
                                            "where COCLV.OBJECT_TYPE=39 and COCLV.OBJECT_ID=" + iSubmittalID.ToString() + " ORDER BY CLM.LOV_VALUE";
                else
                    sQry[0] = "*,select CLM.CHAR_ID, CLM.CLASS_ID,CLM.LOV_ID,CLM.LOV_VALUE,CLM.LOV_DESCRIPTION,CLM.LOV_DISPLAY \r\n" +
                                            "FROM CUSTOM_LOV_MSTR CLM WHERE 1=2";
                // A GetData result below 1 is turned into an exception with its error text, which
                // the catch below maps to false.
                if (oTools.GetData(oTools.Native, sQry, ref oDsAddLovID, ref sErr) < 1)
                    throw new ApplicationException(sErr);

                if (oDsAddLovID != null && oDsAddLovID.Tables.Count > 0)
                {
                    bRes = true;
                }
            }
            catch
            {
                bRes = false;
            }
            return (bRes);
        }


        #endregion
    }
}
