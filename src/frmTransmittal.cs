/*
 * Holds the state and controls of a transmittal window, a Windows Forms form declared as a partial
 * class. Its fields cover flags, counters, cached strings and DataSets, plus the controls of its
 * toolbars, navigation groups, tree lists and document grid. The public properties are plain
 * get/set pairs over private fields, so callers can pass values in or read them back with no
 * checks. Each constructor that takes a Tools reference stores it before InitializeComponent runs.
 * Two constructors also set iCalledDirectly, one of them only when given a positive id and
 * together with the mail fields. A nested enum types oButtonSelection.
 */
using System;
using System.IO.Compression;
using System.Data;
using System.Windows.Forms;
using System.Security.Principal;
using System.Xml.Serialization;
using System.Net.NetworkInformation;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using WSecurity;
using Tools = Shared.Tools;
using Shared;
using Search;
using Utilities;
using Transmittal;
using WMsg;
using StatusCodeUserMgmt;
using DevExpress.XtraNavBar;
using SpreadsheetGear;
using System.Drawing.Printing;
using DevExpress.XtraGrid.Views.Grid;
using System.Dynamic;
using NumberGenerator;


namespace Transmittal
{
    public partial class frmTransmittal : System.Windows.Forms.Form
    {
        #region Global_variables
        /// <summary>
        /// Left null until assigned, unlike the DataSet fields further down that are created at
        /// construction, so any read before assignment gets null.
        /// </summary>
        private System.Data.DataSet oDsSearch = null;
        /// <summary>
        /// FolderID and the properties below wrap private fields without validation: any int,
        /// including zero or a negative, is stored and returned unchanged. The backing field
        /// iFolderID is declared further down, which C# allows because field order inside a class
        /// does not affect access.
        /// </summary>
        public int FolderID
        {
            get { return iFolderID; }
            set { iFolderID = value; }
        }

        /// <summary>
        /// iFlagCheck is itself a public field, so writing through this property and writing the
        /// field directly change the same value.
        /// </summary>
        public int FlagCheck
        {
            get { return iFlagCheck; }
            set { iFlagCheck = value; }
        }

        /// <summary>
        /// Returns the table reference itself, not a copy, so edits to the returned table show up
        /// in oDtDistribution. That field has no initializer, so this yields null until something
        /// assigns it.
        /// </summary>
        public System.Data.DataTable Distribution
        {
            get { return oDtDistribution; }
            set { oDtDistribution = value; }
        }

        /// <summary>
        /// Backed by isCancel, which starts false.
        /// </summary>
        public bool IsCancel
        {
            get { return isCancel; }
            set { isCancel = value; }
        }

        /// <summary>
        /// oOtran starts as a fresh object, so reading Otran before any assignment returns a
        /// non-null object rather than null.
        /// </summary>
        public object Otran
        {
            get { return oOtran; }
            set { oOtran = value; }
        }

        private bool bSave = false;
        private bool bSaveClicked = false;
        private bool blnShowCreatedOnSysGenDate = false;
        /// <summary>
        /// Starts null; no Excel link object exists when the form is constructed.
        /// </summary>
        private WrenchExcelLink oExcel = null;
        /// <summary>
        /// One ContextMenu per form instance, created by the field initializer, which runs before
        /// any constructor body.
        /// </summary>
        private ContextMenu oContextMenu = new ContextMenu();
        private int iSavePending = 0;
        /// <summary>
        /// Starts true, unlike every other bool field in this region, which all start false.
        /// </summary>
        private bool bOnLoad = true;
        /// <summary>
        /// An int starting at 1, not a bool.
        /// </summary>
        private int ShowExcel = 1;
        /// <summary>
        /// Set explicitly to None because an enum field without an initializer holds 0, which here
        /// is Yes, the first member. Without this initializer the form would start as if Yes had
        /// already been chosen.
        /// </summary>
        private ButtonSelection oButtonSelection = ButtonSelection.None;
        private int iMenuOpen = 0;
        private bool isCancel = false;
        private object oOtran = new object();
        private System.Data.DataTable oDtDistribution;
        private System.Data.DataTable oDtAttButton;
        /// <summary>
        /// A TimeSpan is a struct, so this starts at TimeSpan.Zero without needing an initializer.
        /// </summary>
        private TimeSpan mdtDiaStart;
        private string sLoginID = string.Empty;
        private string sSavedPath = string.Empty;
        private Tools oTools;
        private string sCustomValue = string.Empty;
        private CacheManager oCM;
        private string sOrg_Name = string.Empty;
        private string sOrg_Address = string.Empty;
        private string sOrg_Phone = string.Empty;
        private string sOrg_Fax = string.Empty;
        /// <summary>
        /// sPath has no initializer, so it is null while the strings around it start as
        /// string.Empty; calling Length or Trim on it before assignment throws
        /// NullReferenceException.
        /// </summary>
        private string sPath;
        private string sOrgEmail = string.Empty;
        private int iTransDocId = 0;
        /// <summary>
        /// A compile-time constant, the same text in every instance of the form.
        /// </summary>
        private const string CUSTOM_CLIENT_DOC_NO_NAME = "CLIENT_DOC_NO";
        private string sFirstUser = string.Empty;
        private string sAdd1 = string.Empty;
        private string sAdd2 = string.Empty;
        private string sAdd3 = string.Empty;
        private string sDesg = string.Empty;
        private string sPhone = string.Empty;
        private string sFax = string.Empty;
        private string sProjectNo = string.Empty;
        private string sProjectName = string.Empty;
        private string sReleasedBy = string.Empty;
        private bool bFrommail = false;
        private bool bAttachCopyError = false;
        /// <summary>
        /// Set by the id-taking constructor only when that id is positive; otherwise it keeps 0.
        /// </summary>
        private int iTransIdFromMail = 0;
        /// <summary>
        /// Starts at -1, while the other id fields in this region start at 0.
        /// </summary>
        private int iAttachedFileID = -1;
        private int iFlagLoading = 1;
        private int IsTask = 0;
        /// <summary>
        /// These permission and type fields start at -1 rather than the int default of 0.
        /// </summary>
        private int iManagePermission = -1;
        private int iReleasePermission = -1;
        private int iAdminAccess = -1;
        private int iLCSType = -1;
        private int iLcsUseExs = -1;
        private int iLCSRevId = 0;
        /// <summary>
        /// oDsFile and the DataSets and tables below that are built with new start empty, so they
        /// can be filled without a null check. The ones set to null, such as oDsUpdateNumGenFlag
        /// and oDsGrp_Circulation_Dtls, cannot be used until assigned.
        /// </summary>
        private System.Data.DataSet oDsFile = new System.Data.DataSet();
        private System.Data.DataTable oDtButton;
        /// <summary>
        /// A string array left null; its length is fixed only when an array is assigned.
        /// </summary>
        private string[] sSql;
        private System.Data.DataSet oDsUpdateNumGenFlag = null;
        private System.Data.DataSet oDsTranReport = new System.Data.DataSet();
        private System.Data.DataSet oDsTranAttach = new System.Data.DataSet();
        private System.Data.DataTable oDtUpdateUserRevNo = new System.Data.DataTable();
        private System.Data.DataSet oDsDistributionTO_CC = new System.Data.DataSet();
        private System.Data.DataSet oDsGrp_Circulation_Dtls = null;
        private System.Data.DataSet oDsCustomCharValue = null;
        private System.Data.DataTable oDtTransDocs = new System.Data.DataTable();
        private System.Data.DataSet oDsRevisionSeries = null;
        /// <summary>
        /// Created empty, with no columns or rows until some are added.
        /// </summary>
        private System.Data.DataTable DocGrid = new System.Data.DataTable();
        private int iClientDocNoMandatory = 0;
        private int iLCSMandatory = 0;
        private int iTransRptPdfConversionStatus = 0;
        /// <summary>
        /// Holds a MouseEventArgs and stays null until one is stored.
        /// </summary>
        private System.Windows.Forms.MouseEventArgs oMEA;
        /// <summary>
        /// A TreeListColumn reference that is null at start.
        /// </summary>
        private DevExpress.XtraTreeList.Columns.TreeListColumn sortedColumn;
        private int iQueId = 0;
        private System.Data.DataSet oDsPdfDetails = null;
        private System.Data.DataSet oDsAutoAttachDet = null;
        private string sPrinterName = string.Empty;
        private string sPortName = string.Empty;
        private int iSaveByTranRptAttach = 0;
        private int iSelectedTempl_id = 0;
        private int iCreateFrmTransId = 0;
        private System.Data.DataSet oDsWSDocDetails = null;
        private bool bIsFrmWS = false;
        private string sOrderIdFrmWs = string.Empty;
        private string sOrderNoFrmWS = string.Empty;
        /// <summary>
        /// Starts at 1, not 0, so ITransCategoryFrmWS reads 1 if no caller sets it.
        /// </summary>
        private int iTransCategoryFrmWS = 1;
        private string sTransTypeFrmWS = string.Empty;
        private string sTransTypeIdFrmWS = string.Empty;
        private bool bRfrshWSByTransRelease = false;
        private System.Data.DataSet oDsQueErrors = null;
        private string sExpReceiptDate = string.Empty;
        private System.Data.DataSet oDsDocInfoCollection = null;
        private int iTranmittalMode = 0;
        private bool bCreateFrom = false;
        /// <summary>
        /// Starts at -1, like iReleaseCacheOptn and iFinalReleaseCacheOptn further down.
        /// </summary>
        private int iCacheOption = -1;
        #endregion

        #region "Global Variables"

        private int iTransDocType = 0;

        private int iTransmittalId = 0;
        private int iLcsOverridenCnt = 0;
        private int iFolderID = 0;
        private int iNumberingTemplateId = 0;
        private bool bNextLcsUpdated = false;
        /// <summary>
        /// sNextLCSCode and sNextLcsRevNo start as the empty literal, equal to string.Empty, while
        /// iNextLcsRevIndex starts at -1 and bNextLcsUpdated at false.
        /// </summary>
        private string sNextLCSCode = "";
        private string sNextLcsRevNo = "";
        private int iNextLcsRevIndex = -1;
        private string sNumberingTemplateText = string.Empty;
        private System.Data.DataSet oDsLcsOveridden = null;
        private System.Data.DataSet oDsDistUsersDtls = new System.Data.DataSet();
        /// <summary>
        /// Starts at -1 rather than 0.
        /// </summary>
        private int iSelectedOption = -1;

        private int iReleaseCacheOptn = -1;
        private int iFinalReleaseCacheOptn = -1;


        private bool bReleaseAgain = false;
        /// <summary>
        /// Three separate DataSets, each created empty. Assigning one field does not affect the
        /// other two unless code later makes them share a reference.
        /// </summary>
        private System.Data.DataSet oDsDitnOpn = new System.Data.DataSet();
        private System.Data.DataSet oDsDitnOrginal = new System.Data.DataSet();
        private System.Data.DataSet oDsDitnNew = new System.Data.DataSet();

        /// <summary>
        /// new DateTime() equals DateTime.MinValue, not the current time, so dtpCrOn holds the
        /// earliest representable value until assigned.
        /// </summary>
        private System.DateTime dtpCrOn = new System.DateTime();

        private string sMessagDocSearch = string.Empty;

        /// <summary>
        /// oDsLcsCopy and itransCat are public fields, writable from outside without a property.
        /// The DataSet starts empty and the string starts as string.Empty.
        /// </summary>
        public System.Data.DataSet oDsLcsCopy = new System.Data.DataSet();
        public string itransCat = string.Empty;
        /// <summary>
        /// Null until an array of item strings is assigned.
        /// </summary>
        private string[] sDragItems = null;
        /// <summary>
        /// Starts at the AddFileType member Others.
        /// </summary>
        private Shared.Enumerators.AddFileType eAddFileType = Shared.Enumerators.AddFileType.Others;

        #endregion

        #region local variables

        /// <summary>
        /// A .NET custom date/time pattern: two-digit month, day and four-digit year separated by
        /// slashes, then hour in 24-hour form and minutes. Because "/" and ":" are
        /// culture-sensitive separators in such patterns, the output can vary with the current
        /// culture unless an invariant culture is passed where it is formatted.
        /// </summary>
        private string sFormulaR1C1Format = "MM/dd/yyyy HH:mm";
        /// <summary>
        /// Another DataSet created empty with each form instance.
        /// </summary>
        private System.Data.DataSet oDsTransDocAck = new System.Data.DataSet();

        #endregion

        #region "Constructors/destructors"

        /// <summary>
        /// Stores the Tools reference before building the components, so oTools is already set
        /// while InitializeComponent runs. iCalledDirectly is written only afterwards, so it still
        /// holds its initializer value of -1 during InitializeComponent. For example, new
        /// frmTransmittal(0, ref tools) ends with iCalledDirectly at 0.
        /// </summary>
        public frmTransmittal(int riCalledDirectly, ref Shared.Tools roTools)
        {
            // The ref modifier only passes the caller's variable by reference; the field keeps the
            // object reference as it is at this moment, so reassigning the caller's variable later
            // does not change oTools.
            this.oTools = roTools;
            InitializeComponent();
            this.iCalledDirectly = riCalledDirectly;
        }

        /// <summary>
        /// Plain get/set over oDsDocInfoCollection, which starts null.
        /// </summary>
        public System.Data.DataSet ODsDocInfoCollection
        {
            get { return oDsDocInfoCollection; }
            set { oDsDocInfoCollection = value; }
        }

        public bool BRfrshWSByTransRelease
        {
            get { return bRfrshWSByTransRelease; }
            set { bRfrshWSByTransRelease = value; }
        }

        /// <summary>
        /// Write-only from outside: callers can set bCreateFrom, but only code in the class can
        /// read it. It starts false.
        /// </summary>
        public bool IsCreateFrom
        {
            set { bCreateFrom = value; }
        }

        public string SOrderNoFrmWS
        {
            get { return sOrderNoFrmWS; }
            set { sOrderNoFrmWS = value; }
        }

        public System.Data.DataSet ODsWSDocDetails
        {
            get { return oDsWSDocDetails; }
            set { oDsWSDocDetails = value; }
        }

        public bool BIsFrmWS
        {
            get { return bIsFrmWS; }
            set { bIsFrmWS = value; }
        }

        public int TransmittalMode
        {
            get { return iTranmittalMode; }
            set { iTranmittalMode = value; }
        }

        public string SOrderIdFrmWs
        {
            get { return sOrderIdFrmWs; }
            set { sOrderIdFrmWs = value; }
        }

        public int ITransCategoryFrmWS
        {
            get { return iTransCategoryFrmWS; }
            set { iTransCategoryFrmWS = value; }
        }

        public string STransTypeFrmWS
        {
            get { return sTransTypeFrmWS; }
            set { sTransTypeFrmWS = value; }
        }

        public string STransTypeIdFrmWS
        {
            get { return sTransTypeIdFrmWS; }
            set { sTransTypeIdFrmWS = value; }
        }

        /// <summary>
        /// An auto-property; unlike most string fields above, it starts as null, not string.Empty.
        /// </summary>
        public string sTransmittalRemarks { get; set; }

        /// <summary>
        /// Runs only the field initializers and InitializeComponent, so oTools stays null and
        /// iCalledDirectly stays -1.
        /// </summary>
        public frmTransmittal()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Matches the three-argument-free setup of the first constructor except that
        /// iCalledDirectly keeps its initializer value of -1.
        /// </summary>
        public frmTransmittal(ref Shared.Tools roTools)
        {
            this.oTools = roTools;
            InitializeComponent();
        }

        /// <summary>
        /// Fields change only for an id above zero. For iTransId 25, the form ends with
        /// iTransIdFromMail 25, bFrommail true and iCalledDirectly 1. For 0 or a negative id, all
        /// three keep their starting values of 0, false and -1.
        /// </summary>
        public frmTransmittal(ref Shared.Tools roTools, int iTransId)
        {
            this.oTools = roTools;
            InitializeComponent();
            try
            {
                if ((iTransId > 0))
                {
                    this.iTransIdFromMail = iTransId;
                    this.bFrommail = true;
                    this.iCalledDirectly = 1;
                }
            }
            catch (Exception Ex)
            {
            }
        }

        #endregion

        #region "Windows controls declaration"

        /// <summary>
        /// Public and starts at -1. The constructors set it either to the value passed in or to 1
        /// when given a positive id, and callers can also write it directly.
        /// </summary>
        public int iCalledDirectly = -1;
        /// <summary>
        /// Public flag that stays false until a caller sets it.
        /// </summary>
        public bool bCalledFromOutlook = false;
        /// <summary>
        /// Most fields from here down are controls, menu items, grid columns and editors. They have
        /// no initializers, so each is null until assigned.
        /// </summary>
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ToolStripButton tSBtn_CustomProps;
        private bool iCatAssigned = false;
        private DevExpress.XtraGrid.Columns.GridColumn gcDocStatus;
        private System.Windows.Forms.ToolStripMenuItem tsmiStamp;
        private System.Windows.Forms.ToolStripButton tsbAffixStamp;
        private DevExpress.XtraGrid.Columns.GridColumn gcInternalStatusCode;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit rpiInternalStatusCode;
        /// <summary>
        /// Public and starts at Undefined until a caller assigns another UICalledFrom value.
        /// </summary>
        public Shared.Enumerators.Transmittal.UICalledFrom ThisCallFrom = Shared.Enumerators.Transmittal.UICalledFrom.Undefined;
        private System.Windows.Forms.Label lblDistributionList;
        private System.Windows.Forms.Button btnCancelDistributionList;
        private System.Windows.Forms.TextBox txtDistributionList;
        private System.Windows.Forms.Button btnDistributionList;
        private System.Windows.Forms.TextBox txtTransRemarks;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.LinkLabel lnbApply;
        private System.Windows.Forms.DateTimePicker dtpExpectedDate;
        private System.Windows.Forms.Label lblExpectedDate;
        /// <summary>
        /// Unlike the control fields around it, this DataSet is created empty together with the
        /// form.
        /// </summary>
        private System.Data.DataSet oDsStampSgntr = new System.Data.DataSet();

        private System.Windows.Forms.Panel btnAttachExportedTrans;

        private System.Windows.Forms.LinkLabel lnkShowHide;
        private System.Windows.Forms.LinkLabel lnkPDFConversionErrors;
        private System.Windows.Forms.Label lblPDFWorkProcessing;
        private System.Windows.Forms.ToolStrip tsTrans;
        private System.Windows.Forms.ToolStripSplitButton cmdCreate;
        private System.Windows.Forms.ToolStripMenuItem cmdFrom;
        private System.Windows.Forms.ToolStripSplitButton cmdTN;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton btnEdit;
        private System.Windows.Forms.ToolStripButton cmdSave;
        private System.Windows.Forms.ToolStripButton cmdDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton cmdRelease;
        private System.Windows.Forms.ToolStripButton cmdAck;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripSplitButton cmdOptions;
        private System.Windows.Forms.ToolStripMenuItem cmdPrint;
        private System.Windows.Forms.ToolStripMenuItem mnuUseDeletedNos;
        private System.Windows.Forms.ToolStripMenuItem printRequestToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sendMailToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sendToPersonalFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton tsmRefresh1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton cmdExit;
        private System.Windows.Forms.ToolStripButton tsbHelp;
        private System.Windows.Forms.ToolStripButton cmdClear;
        private System.Windows.Forms.ToolStripButton tsbClose;
        private System.Windows.Forms.ToolStripButton tsbRestore;
        private System.Windows.Forms.ToolStripButton tsbMinimise;
        private DevExpress.XtraNavBar.NavBarControl nbcTransmittalDetails;
        private DevExpress.XtraNavBar.NavBarGroup navBarGroupNavigation;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer4;
        private System.Windows.Forms.Panel pnlNavigation;
        private System.Windows.Forms.GroupBox gpboxTransDetailTop;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.TextBox txtON;
        private System.Windows.Forms.Button btnremove;
        private System.Windows.Forms.Button btnClearTransType;
        private System.Windows.Forms.Label lblLCS;
        private System.Windows.Forms.Button cmdTT;
        private Label label2;
        private Label label14;
        private Button cmdON;
        private Label lblDistributionOption;
        private Label label7;
        private Button btnLCS;
        private TextBox txtTT;
        private TextBox txtLCS;
        private Label label8;
        private Button btnRemoveDistr;
        private ComboBox cboTC;
        private TextBox txtDistri;
        private Button btnDistriOption;
        private Label label1;
        private TextBox txtTN;
        private Button btnGenerateTrnNo;
        private GroupBox gpboxTransDetailsBottom;
        private TextBox txtCB;
        private Label label12;
        private DateTimePicker dtpReleasedOn;
        private TextBox txtRemarks;
        private TextBox txtRO;
        private DateTimePicker dtpCreatedOn;
        private TextBox txtCO;
        private Label label10;
        private TextBox txtRB;
        private Label lblCreatedOn;
        private Label label9;
        private Label label6;
        private Label label5;
        private TextBox txtStatus;
        private Label label13;
        private DevExpress.XtraNavBar.NavBarControl navBarControlAddressDetails;
        private DevExpress.XtraNavBar.NavBarGroup nbgTransmittalDistributionDetails;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer2;
        private System.Windows.Forms.Panel pnlAddressDetails;
        private System.Windows.Forms.TableLayoutPanel tblLayoutAddressDetails;
        private CustomizedControls.WRichTextBox txtDisUser;
        private CustomizedControls.WRichTextBox txtCCUsers;
        private System.Windows.Forms.Button cmdTo;
        private CustomizedControls.WRichTextBox txtToUers;
        private System.Windows.Forms.Button cmdCC;
        private System.Windows.Forms.Button cmdDL;
        private DevExpress.XtraNavBar.NavBarGroup nbgTransmittalReport;
        private DevExpress.XtraNavBar.NavBarGroup nbgTransmittalAttachments;
        private DevExpress.XtraNavBar.NavBarGroup nbgDocuments;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ToolStrip tlsreport;
        private System.Windows.Forms.ToolStripButton tlcGenerateReport;
        private System.Windows.Forms.ToolStripButton tlcAttachReport;
        private System.Windows.Forms.ToolStripButton tlcDetach;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripButton tlcview;
        private System.Windows.Forms.ToolStripButton tlcCopy;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripButton tlcCheckoutAndVerify;
        private System.Windows.Forms.ToolStripButton tlcCheckinVerify;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.ToolStrip tlsAttachmentsMenu;
        private System.Windows.Forms.ToolStripButton tlcViewAttachment;
        private System.Windows.Forms.ToolStripButton tlcCopyAttachment;
        private System.Windows.Forms.ToolStripButton tlcRemoveAttachment;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer5;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label11;
        private DevExpress.XtraTreeList.TreeList xtlReport;
        private DevExpress.XtraTreeList.Columns.TreeListColumn xtlTransId;
        private DevExpress.XtraTreeList.Columns.TreeListColumn xtlOrigFileName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn xtlFile;
        private DevExpress.XtraTreeList.TreeList xtlAttachment;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn3;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn4;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn5;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn6;
        private System.Windows.Forms.ToolStripSplitButton tssbAddAttachment;
        private System.Windows.Forms.ToolStripMenuItem tsmiNewAttachment;
        private System.Windows.Forms.ToolStripMenuItem tsmiExistingDocument;
        private System.Windows.Forms.ToolStrip tsTrans_Document;
        private System.Windows.Forms.ToolStripSplitButton cmdAI;
        private System.Windows.Forms.ToolStripMenuItem cmdExtFromWrench;
        private System.Windows.Forms.ToolStripMenuItem cmdNew;
        private System.Windows.Forms.ToolStripMenuItem cmdSingleDoc;
        private System.Windows.Forms.ToolStripMenuItem cmdMultipleDoc;
        private System.Windows.Forms.ToolStripMenuItem cmdFromWorkspace;
        private System.Windows.Forms.ToolStripMenuItem cmdDocSearch;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator16;
        private System.Windows.Forms.ToolStripButton cmdDI;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
        private System.Windows.Forms.ToolStripDropDownButton tlcAdvanced;
        private System.Windows.Forms.ToolStripMenuItem tlccolumnChooser;
        private System.Windows.Forms.ToolStripMenuItem tlcfilter;
        private DevExpress.XtraGrid.GridControl gcTransDocs;
        private DevExpress.XtraGrid.Views.Grid.GridView gvTransmittalDocs;
        private DevExpress.XtraGrid.Columns.GridColumn gcolRouteOnRelease;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit ricRouteOnRelease1;
        private DevExpress.XtraGrid.Columns.GridColumn gcolDocNo;
        private DevExpress.XtraGrid.Columns.GridColumn gcolDocDesc;
        private DevExpress.XtraGrid.Columns.GridColumn gcolPrintSize;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit ricboPrintSize1;
        private DevExpress.XtraGrid.Columns.GridColumn gcolSheetSize;
        private DevExpress.XtraGrid.Columns.GridColumn gcolSheetNumber;
        private DevExpress.XtraGrid.Columns.GridColumn gcolNumberOfSheets;
        private DevExpress.XtraGrid.Columns.GridColumn gcolUSER_REV_NO;
        private DevExpress.XtraGrid.Columns.GridColumn gcol_LCS_USER_REV_NO;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repcboUserRevNo1;
        private DevExpress.XtraGrid.Columns.GridColumn gcolVERSION_NO;
        private DevExpress.XtraGrid.Columns.GridColumn gclCopies;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit riSpinNoOfCopy1;
        private DevExpress.XtraGrid.Columns.GridColumn gcolIN_S_C;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit repInternalStatus1;
        private DevExpress.XtraGrid.Columns.GridColumn gcolRemarks;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit repRemarks1;
        private DevExpress.XtraGrid.Columns.GridColumn gcolAPR_REQ_CODE;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit repAprReqDesc1;
        private DevExpress.XtraGrid.Columns.GridColumn gcolPREV_APP_CODE;
        private DevExpress.XtraGrid.Columns.GridColumn gcolPREV_REL_REV_NO;
        private DevExpress.XtraGrid.Columns.GridColumn gcolLEB;
        private DevExpress.XtraGrid.Columns.GridColumn gcolLEO;
        private DevExpress.XtraGrid.Columns.GridColumn gcolTRANS_ID;
        private DevExpress.XtraGrid.Columns.GridColumn gcolIDOC_ID;
        private DevExpress.XtraGrid.Columns.GridColumn gcolQUEUE_ID;
        private DevExpress.XtraGrid.Columns.GridColumn gcolDOC_REV;
        private DevExpress.XtraGrid.Columns.GridColumn gcolCLIENT_DOC_NO;
        private DevExpress.XtraGrid.Columns.GridColumn gcolVENDOR_DOC_NO;
        private DevExpress.XtraGrid.Columns.GridColumn gcolSL_NO;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn26;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn27;
        private DevExpress.XtraGrid.Columns.GridColumn gcolEATNumber;
        private DevExpress.XtraGrid.Columns.GridColumn gcolERBDate;
        private DevExpress.XtraGrid.Columns.GridColumn gcolExpRecvBackDate;
        private DevExpress.XtraEditors.Repository.RepositoryItemDateEdit ricExpRecvDate1;
        private DevExpress.XtraGrid.Columns.GridColumn gcolTEMP_LCS_USER_REV_NO;
        private DevExpress.XtraGrid.Columns.GridColumn gcolIS_LCS_USER_REV_NO_OVERRIDEN;
        private DevExpress.XtraGrid.Columns.GridColumn gcolOVERRIDEN_BY;
        private DevExpress.XtraGrid.Columns.GridColumn gcolOriginType;
        private DevExpress.XtraGrid.Columns.GridColumn gcolOriginName;
        private DevExpress.XtraGrid.Columns.GridColumn gcolExpectedRcDate;
        private DevExpress.XtraGrid.Columns.GridColumn gclExistingUserRevNo;
        private DevExpress.XtraGrid.Columns.GridColumn gcIsNew;
        private DevExpress.XtraGrid.Columns.GridColumn gcLCS_User_Rev_No_Status;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit repositoryItemMemoExEdit1;
        private System.Windows.Forms.ToolStripMenuItem tsmiCirculationDetails;
        private System.Windows.Forms.OpenFileDialog OFDTransmittalRpt;
        private System.Windows.Forms.ToolStripButton tlcAttach;
        private System.Windows.Forms.ContextMenuStrip mnuReport;
        private System.Windows.Forms.ToolStripMenuItem tsmiGenerateReport;
        private System.Windows.Forms.ToolStripMenuItem tsmiAttachReport;
        private System.Windows.Forms.ToolStripMenuItem tsmiDetach;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem tsmiCopy;
        private System.Windows.Forms.ToolStripMenuItem tsmiView;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripMenuItem tsmiCheckOutToVerify;
        private System.Windows.Forms.ToolStripMenuItem tsmiCheckinVerifiedReport;
        private System.Windows.Forms.ContextMenuStrip cmnuAttachment;
        private System.Windows.Forms.ToolStripMenuItem tsmiAttach;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddWrenchDocument;
        private System.Windows.Forms.ToolStripMenuItem tsmiNewWrenchDocument;
        private System.Windows.Forms.ToolStripMenuItem tsmiExistingWrenchDocument;
        private System.Windows.Forms.ToolStripMenuItem tsmiViewAttachment;
        private System.Windows.Forms.ToolStripMenuItem tsmiDeleteAttachment;
        private System.Windows.Forms.ToolStripMenuItem tsmiCopyAttachment;
        private System.Windows.Forms.ContextMenuStrip mnuDocDet;
        private System.Windows.Forms.ToolStripMenuItem mnuView;
        private System.Windows.Forms.ToolStripMenuItem tsmOpenWith;
        private System.Windows.Forms.ToolStripMenuItem tsmShowDet;
        private System.Windows.Forms.ToolStripMenuItem mnuShowDocDetOld;
        private System.Windows.Forms.ToolStripMenuItem mnuShowDocDet;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem mnuCopyOut;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem tsmAttachmentsMain;
        private System.Windows.Forms.ToolStripMenuItem mnuCommentFile;
        private System.Windows.Forms.ToolStripMenuItem mnuSpectorFile;
        private System.Windows.Forms.ToolStripMenuItem tsmAddRef;
        private System.Windows.Forms.ToolStripMenuItem tsmiNewRef;
        private System.Windows.Forms.ToolStripMenuItem tsmiExstngRef;
        private System.Windows.Forms.ToolStripMenuItem copySpecterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mnuAutoAttachSpecterFilesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem tsmUpdateMain;
        private System.Windows.Forms.ToolStripMenuItem mnuUpdateInternalStatusCode;
        private System.Windows.Forms.ToolStripMenuItem mnuUpdateReceiptDetailsToolStripMenuItem;

        #endregion

        #region " Designer Generated code "

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components = null;

        #endregion Designer Generated code

        #region " Dataset local variables "

        /// <summary>
        /// These flags start false and the int fields start at -1.
        /// iStatus_ALLOW_STATUS_INDPNDNT_LCS is public, so callers can read or preset it.
        /// </summary>
        private bool bLcsRevSeriesExists = false;
        private bool bClick_CreateReleaseTranReport = false;
        private bool bReleaseMessageShown = false;
        private int iTransTypeExists = -1;
        public int iStatus_ALLOW_STATUS_INDPNDNT_LCS = -1;
        private int iRouteOnRelease = -1;
        private string sDocumentId = string.Empty;
        private DataSet oDsCustomCharValues = new DataSet();
        /// <summary>
        /// Starts true and is the only flag in this region that does.
        /// </summary>
        private bool bMandatoryCustPropertyEntered = true;
        #endregion

        #region " Auto Attach of Documents variables "
        /// <summary>
        /// bInsertRow starts false and iInsertRow starts at -1.
        /// </summary>
        private bool bInsertRow = false;
        private int iInsertRow = -1;

        #endregion

        #region "Transmittal type variables"

        private bool bRefDocCoversheet = false;
        /// <summary>
        /// Starts at 0 and can also be reached through the FlagCheck property.
        /// </summary>
        public int iFlagCheck = 0;
        private string sPrevTransmittalType = string.Empty;
        /// <summary>
        /// Starts true, while bRefDocCoversheet starts false.
        /// </summary>
        private bool bTransmittaltype = true;

        #endregion
        #region " boolean flags "
        private bool bLCSSelected = false;
        #endregion
        #region "New Variables to bind status based on the average document ageing days"
        private bool bCallFromLCSSelection = false;
        private int iAgeingDays = 0;
        /// <summary>
        /// Starts true; the other flags in this region start false, and iAgeingDays starts at 0.
        /// </summary>
        private bool bFirstTimeSelection = true;
        private bool bMessageShown = false;
        #endregion

        #region " Dataset Temporary variables "
        /// <summary>
        /// Declared without an access modifier, which makes it private in C#, and starts null.
        /// </summary>
        DataSet oDS = null;
        #endregion

        #region " Code added for closing form "

        /// <summary>
        /// The answer from the close prompt, or New / Open while the window creates or opens a
        /// transmittal, with None used otherwise.
        /// </summary>
        private enum ButtonSelection
        {
            Yes,
            No,
            Cancel,
            New,
            Open,
            /// <summary>
            /// The last member, with implicit value 5 after Yes at 0, No at 1, Cancel at 2, New at
            /// 3 and Open at 4; oButtonSelection starts here.
            /// </summary>
            None
        }

        #endregion
    }
}
