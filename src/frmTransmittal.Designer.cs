using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraNavBar;
using DevExpress.XtraTreeList.Nodes;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;

namespace Transmittal
{
    public partial class frmTransmittal : Form
    {
        /// <summary>
        /// Builds the form's controls and event hooks; each BeginInit or SuspendLayout here needs a
        /// matching EndInit or ResumeLayout at the end, or layout stays frozen.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTransmittal));
            this.btnAttachExportedTrans = new System.Windows.Forms.Panel();
            this.lnkShowHide = new System.Windows.Forms.LinkLabel();
            this.lnkPDFConversionErrors = new System.Windows.Forms.LinkLabel();
            this.lblPDFWorkProcessing = new System.Windows.Forms.Label();
            this.tsTrans = new System.Windows.Forms.ToolStrip();
            this.cmdCreate = new System.Windows.Forms.ToolStripSplitButton();
            this.cmdFrom = new System.Windows.Forms.ToolStripMenuItem();
            this.cmdTN = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.btnEdit = new System.Windows.Forms.ToolStripButton();
            this.cmdSave = new System.Windows.Forms.ToolStripButton();
            this.cmdDelete = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.cmdRelease = new System.Windows.Forms.ToolStripButton();
            this.cmdAck = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.cmdOptions = new System.Windows.Forms.ToolStripSplitButton();
            this.cmdPrint = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuUseDeletedNos = new System.Windows.Forms.ToolStripMenuItem();
            this.printRequestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sendMailToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sendToPersonalFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCirculationDetails = new System.Windows.Forms.ToolStripMenuItem();
            this.tSBtn_CustomProps = new System.Windows.Forms.ToolStripButton();
            this.tsbAffixStamp = new System.Windows.Forms.ToolStripButton();
            this.tsmRefresh1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.cmdExit = new System.Windows.Forms.ToolStripButton();
            this.tsbHelp = new System.Windows.Forms.ToolStripButton();
            this.cmdClear = new System.Windows.Forms.ToolStripButton();
            this.tsbClose = new System.Windows.Forms.ToolStripButton();
            this.tsbRestore = new System.Windows.Forms.ToolStripButton();
            this.tsbMinimise = new System.Windows.Forms.ToolStripButton();
            this.nbcTransmittalDetails = new DevExpress.XtraNavBar.NavBarControl();
            this.navBarGroupNavigation = new DevExpress.XtraNavBar.NavBarGroup();
            this.navBarGroupControlContainer4 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.pnlNavigation = new System.Windows.Forms.Panel();
            this.lnbApply = new System.Windows.Forms.LinkLabel();
            this.dtpExpectedDate = new System.Windows.Forms.DateTimePicker();
            this.lblExpectedDate = new System.Windows.Forms.Label();
            this.gpboxTransDetailTop = new System.Windows.Forms.GroupBox();
            this.txtTransRemarks = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.lblDistributionList = new System.Windows.Forms.Label();
            this.btnCancelDistributionList = new System.Windows.Forms.Button();
            this.txtDistributionList = new System.Windows.Forms.TextBox();
            this.btnDistributionList = new System.Windows.Forms.Button();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.txtON = new System.Windows.Forms.TextBox();
            this.btnremove = new System.Windows.Forms.Button();
            this.btnClearTransType = new System.Windows.Forms.Button();
            this.lblLCS = new System.Windows.Forms.Label();
            this.cmdTT = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.cmdON = new System.Windows.Forms.Button();
            this.lblDistributionOption = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.btnLCS = new System.Windows.Forms.Button();
            this.txtTT = new System.Windows.Forms.TextBox();
            this.txtLCS = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.btnRemoveDistr = new System.Windows.Forms.Button();
            this.cboTC = new System.Windows.Forms.ComboBox();
            this.txtDistri = new System.Windows.Forms.TextBox();
            this.btnDistriOption = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.txtTN = new System.Windows.Forms.TextBox();
            this.btnGenerateTrnNo = new System.Windows.Forms.Button();
            this.gpboxTransDetailsBottom = new System.Windows.Forms.GroupBox();
            this.dtpReleasedOn = new System.Windows.Forms.DateTimePicker();
            this.dtpCreatedOn = new System.Windows.Forms.DateTimePicker();
            this.txtCB = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.txtRemarks = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.txtRB = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.txtStatus = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.txtRO = new System.Windows.Forms.TextBox();
            this.txtCO = new System.Windows.Forms.TextBox();
            this.lblCreatedOn = new System.Windows.Forms.Label();
            this.navBarControlAddressDetails = new DevExpress.XtraNavBar.NavBarControl();
            this.nbgTransmittalDistributionDetails = new DevExpress.XtraNavBar.NavBarGroup();
            this.navBarGroupControlContainer2 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.pnlAddressDetails = new System.Windows.Forms.Panel();
            this.tblLayoutAddressDetails = new System.Windows.Forms.TableLayoutPanel();
            this.txtDisUser = new CustomizedControls.WRichTextBox();
            this.txtCCUsers = new CustomizedControls.WRichTextBox();
            this.cmdTo = new System.Windows.Forms.Button();
            this.txtToUers = new CustomizedControls.WRichTextBox();
            this.cmdCC = new System.Windows.Forms.Button();
            this.cmdDL = new System.Windows.Forms.Button();
            this.navBarGroupControlContainer1 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label17 = new System.Windows.Forms.Label();
            this.xtlReport = new DevExpress.XtraTreeList.TreeList();
            this.xtlTransId = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.xtlOrigFileName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.xtlFile = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlsreport = new System.Windows.Forms.ToolStrip();
            this.tlcGenerateReport = new System.Windows.Forms.ToolStripButton();
            this.tlcAttachReport = new System.Windows.Forms.ToolStripButton();
            this.tlcDetach = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.tlcview = new System.Windows.Forms.ToolStripButton();
            this.tlcCopy = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.tlcCheckoutAndVerify = new System.Windows.Forms.ToolStripButton();
            this.tlcCheckinVerify = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.navBarGroupControlContainer3 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.label11 = new System.Windows.Forms.Label();
            this.xtlAttachment = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn3 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn4 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn5 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn6 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.cmnuAttachment = new System.Windows.Forms.ContextMenuStrip();
            this.tsmiAttach = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAddWrenchDocument = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiNewWrenchDocument = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiExistingWrenchDocument = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiViewAttachment = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCopyAttachment = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDeleteAttachment = new System.Windows.Forms.ToolStripMenuItem();
            this.tlsAttachmentsMenu = new System.Windows.Forms.ToolStrip();
            this.tlcAttach = new System.Windows.Forms.ToolStripButton();
            this.tssbAddAttachment = new System.Windows.Forms.ToolStripSplitButton();
            this.tsmiNewAttachment = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiExistingDocument = new System.Windows.Forms.ToolStripMenuItem();
            this.tlcViewAttachment = new System.Windows.Forms.ToolStripButton();
            this.tlcCopyAttachment = new System.Windows.Forms.ToolStripButton();
            this.tlcRemoveAttachment = new System.Windows.Forms.ToolStripButton();
            this.navBarGroupControlContainer5 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.gcTransDocs = new DevExpress.XtraGrid.GridControl();
            this.mnuDocDet = new System.Windows.Forms.ContextMenuStrip();
            this.mnuView = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmOpenWith = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmShowDet = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuShowDocDetOld = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuShowDocDet = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuCopyOut = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmAttachmentsMain = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCommentFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSpectorFile = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmAddRef = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiNewRef = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiExstngRef = new System.Windows.Forms.ToolStripMenuItem();
            this.copySpecterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAutoAttachSpecterFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmUpdateMain = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuUpdateInternalStatusCode = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuUpdateReceiptDetailsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gvTransmittalDocs = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcolRouteOnRelease = new DevExpress.XtraGrid.Columns.GridColumn();
            this.ricRouteOnRelease1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gcolDocNo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcolDocDesc = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcolPrintSize = new DevExpress.XtraGrid.Columns.GridColumn();
            this.ricboPrintSize1 = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.gcolSheetSize = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcolSheetNumber = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcolNumberOfSheets = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcolUSER_REV_NO = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcol_LCS_USER_REV_NO = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repcboUserRevNo1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.gcolVERSION_NO = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gclCopies = new DevExpress.XtraGrid.Columns.GridColumn();
            this.riSpinNoOfCopy1 = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.gcolIN_S_C = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiInternalStatusCode = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.gcolRemarks = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repRemarks1 = new DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit();
            this.gcolAPR_REQ_CODE = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repAprReqDesc1 = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.gcolPREV_APP_CODE = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcolPREV_REL_REV_NO = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcolLEB = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcolLEO = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcolTRANS_ID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcolIDOC_ID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcolQUEUE_ID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcolDOC_REV = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcolCLIENT_DOC_NO = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcolVENDOR_DOC_NO = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcolSL_NO = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn26 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn27 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcolEATNumber = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcolERBDate = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcolExpRecvBackDate = new DevExpress.XtraGrid.Columns.GridColumn();
            this.ricExpRecvDate1 = new DevExpress.XtraEditors.Repository.RepositoryItemDateEdit();
            this.gcolTEMP_LCS_USER_REV_NO = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcolIS_LCS_USER_REV_NO_OVERRIDEN = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcolOVERRIDEN_BY = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcolOriginType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcolOriginName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcolExpectedRcDate = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gclExistingUserRevNo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcIsNew = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcLCS_User_Rev_No_Status = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcDocStatus = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcInternalStatusCode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repInternalStatus1 = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.repositoryItemMemoExEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit();
            this.tsTrans_Document = new System.Windows.Forms.ToolStrip();
            this.cmdAI = new System.Windows.Forms.ToolStripSplitButton();
            this.cmdExtFromWrench = new System.Windows.Forms.ToolStripMenuItem();
            this.cmdNew = new System.Windows.Forms.ToolStripMenuItem();
            this.cmdSingleDoc = new System.Windows.Forms.ToolStripMenuItem();
            this.cmdMultipleDoc = new System.Windows.Forms.ToolStripMenuItem();
            this.cmdFromWorkspace = new System.Windows.Forms.ToolStripMenuItem();
            this.cmdDocSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
            this.cmdDI = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.tlcAdvanced = new System.Windows.Forms.ToolStripDropDownButton();
            this.tlccolumnChooser = new System.Windows.Forms.ToolStripMenuItem();
            this.tlcfilter = new System.Windows.Forms.ToolStripMenuItem();
            this.nbgTransmittalReport = new DevExpress.XtraNavBar.NavBarGroup();
            this.nbgTransmittalAttachments = new DevExpress.XtraNavBar.NavBarGroup();
            this.nbgDocuments = new DevExpress.XtraNavBar.NavBarGroup();
            this.mnuReport = new System.Windows.Forms.ContextMenuStrip();
            this.tsmiGenerateReport = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiAttachReport = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDetach = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiView = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiCheckOutToVerify = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCheckinVerifiedReport = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiStamp = new System.Windows.Forms.ToolStripMenuItem();
            this.OFDTransmittalRpt = new System.Windows.Forms.OpenFileDialog();
            this.toolTip1 = new System.Windows.Forms.ToolTip();
            this.btnAttachExportedTrans.SuspendLayout();
            this.tsTrans.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nbcTransmittalDetails)).BeginInit();
            this.nbcTransmittalDetails.SuspendLayout();
            this.navBarGroupControlContainer4.SuspendLayout();
            this.pnlNavigation.SuspendLayout();
            this.gpboxTransDetailTop.SuspendLayout();
            this.gpboxTransDetailsBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.navBarControlAddressDetails)).BeginInit();
            this.navBarControlAddressDetails.SuspendLayout();
            this.navBarGroupControlContainer2.SuspendLayout();
            this.pnlAddressDetails.SuspendLayout();
            this.tblLayoutAddressDetails.SuspendLayout();
            this.navBarGroupControlContainer1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtlReport)).BeginInit();
            this.tlsreport.SuspendLayout();
            this.navBarGroupControlContainer3.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtlAttachment)).BeginInit();
            this.cmnuAttachment.SuspendLayout();
            this.tlsAttachmentsMenu.SuspendLayout();
            this.navBarGroupControlContainer5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcTransDocs)).BeginInit();
            this.mnuDocDet.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gvTransmittalDocs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ricRouteOnRelease1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ricboPrintSize1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repcboUserRevNo1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riSpinNoOfCopy1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiInternalStatusCode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repRemarks1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repAprReqDesc1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ricExpRecvDate1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ricExpRecvDate1.VistaTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repInternalStatus1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoExEdit1)).BeginInit();
            this.tsTrans_Document.SuspendLayout();
            this.mnuReport.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnAttachExportedTrans
            // 
            this.btnAttachExportedTrans.Controls.Add(this.lnkShowHide);
            this.btnAttachExportedTrans.Controls.Add(this.lnkPDFConversionErrors);
            this.btnAttachExportedTrans.Controls.Add(this.lblPDFWorkProcessing);
            resources.ApplyResources(this.btnAttachExportedTrans, "btnAttachExportedTrans");
            this.btnAttachExportedTrans.Name = "btnAttachExportedTrans";
            // 
            // lnkShowHide
            // 
            resources.ApplyResources(this.lnkShowHide, "lnkShowHide");
            this.lnkShowHide.Name = "lnkShowHide";
            this.lnkShowHide.TabStop = true;
            this.lnkShowHide.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkShowHide_LinkClicked);
            // 
            // lnkPDFConversionErrors
            // 
            resources.ApplyResources(this.lnkPDFConversionErrors, "lnkPDFConversionErrors");
            this.lnkPDFConversionErrors.Name = "lnkPDFConversionErrors";
            this.lnkPDFConversionErrors.TabStop = true;
            // 
            // lblPDFWorkProcessing
            // 
            resources.ApplyResources(this.lblPDFWorkProcessing, "lblPDFWorkProcessing");
            this.lblPDFWorkProcessing.Name = "lblPDFWorkProcessing";
            // 
            // tsTrans
            // 
            this.tsTrans.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsTrans.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmdCreate,
            this.cmdTN,
            this.toolStripSeparator3,
            this.btnEdit,
            this.cmdSave,
            this.cmdDelete,
            this.toolStripSeparator1,
            this.cmdRelease,
            this.cmdAck,
            this.toolStripSeparator5,
            this.cmdOptions,
            this.tSBtn_CustomProps,
            this.tsbAffixStamp,
            this.tsmRefresh1,
            this.toolStripSeparator2,
            this.cmdExit,
            this.tsbHelp,
            this.cmdClear,
            this.tsbClose,
            this.tsbRestore,
            this.tsbMinimise});
            this.tsTrans.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            resources.ApplyResources(this.tsTrans, "tsTrans");
            this.tsTrans.Name = "tsTrans";
            this.tsTrans.TabStop = true;
            // 
            // cmdCreate
            // 
            this.cmdCreate.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmdFrom});
            resources.ApplyResources(this.cmdCreate, "cmdCreate");
            this.cmdCreate.Name = "cmdCreate";
            this.cmdCreate.ButtonClick += new System.EventHandler(this.cmdCreate_ButtonClick);
            // 
            // cmdFrom
            // 
            this.cmdFrom.Name = "cmdFrom";
            resources.ApplyResources(this.cmdFrom, "cmdFrom");
            this.cmdFrom.Click += new System.EventHandler(this.cmdFrom_Click);
            // 
            // cmdTN
            // 
            resources.ApplyResources(this.cmdTN, "cmdTN");
            this.cmdTN.Name = "cmdTN";
            this.cmdTN.ButtonClick += new System.EventHandler(this.cmdTN_ButtonClick);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // btnEdit
            // 
            resources.ApplyResources(this.btnEdit, "btnEdit");
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // cmdSave
            // 
            resources.ApplyResources(this.cmdSave, "cmdSave");
            this.cmdSave.Name = "cmdSave";
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            // 
            // cmdDelete
            // 
            resources.ApplyResources(this.cmdDelete, "cmdDelete");
            this.cmdDelete.Name = "cmdDelete";
            this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // cmdRelease
            // 
            resources.ApplyResources(this.cmdRelease, "cmdRelease");
            this.cmdRelease.Name = "cmdRelease";
            this.cmdRelease.Click += new System.EventHandler(this.cmdRelease_Click);
            this.cmdRelease.EnabledChanged += new System.EventHandler(this.cmdRelease_EnabledChanged);
            // 
            // cmdAck
            // 
            resources.ApplyResources(this.cmdAck, "cmdAck");
            this.cmdAck.Name = "cmdAck";
            this.cmdAck.Click += new System.EventHandler(this.cmdAck_Click);
            this.cmdAck.EnabledChanged += new System.EventHandler(this.cmdAck_EnabledChanged);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // cmdOptions
            // 
            this.cmdOptions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmdPrint,
            this.mnuUseDeletedNos,
            this.printRequestToolStripMenuItem,
            this.sendMailToolStripMenuItem,
            this.sendToPersonalFolderToolStripMenuItem,
            this.tsmiCirculationDetails});
            resources.ApplyResources(this.cmdOptions, "cmdOptions");
            this.cmdOptions.Name = "cmdOptions";
            this.cmdOptions.ButtonClick += new System.EventHandler(this.cmdOptions_ButtonClick);
            // 
            // cmdPrint
            // 
            this.cmdPrint.Name = "cmdPrint";
            resources.ApplyResources(this.cmdPrint, "cmdPrint");
            this.cmdPrint.Click += new System.EventHandler(this.cmdPrint_Click);
            // 
            // mnuUseDeletedNos
            // 
            this.mnuUseDeletedNos.Name = "mnuUseDeletedNos";
            resources.ApplyResources(this.mnuUseDeletedNos, "mnuUseDeletedNos");
            this.mnuUseDeletedNos.Click += new System.EventHandler(this.mnuUseDeletedNos_Click);
            // 
            // printRequestToolStripMenuItem
            // 
            this.printRequestToolStripMenuItem.Name = "printRequestToolStripMenuItem";
            resources.ApplyResources(this.printRequestToolStripMenuItem, "printRequestToolStripMenuItem");
            this.printRequestToolStripMenuItem.Click += new System.EventHandler(this.printRequestToolStripMenuItem_Click);
            // 
            // sendMailToolStripMenuItem
            // 
            this.sendMailToolStripMenuItem.Name = "sendMailToolStripMenuItem";
            resources.ApplyResources(this.sendMailToolStripMenuItem, "sendMailToolStripMenuItem");
            this.sendMailToolStripMenuItem.Click += new System.EventHandler(this.sendMailToolStripMenuItem_Click);
            // 
            // sendToPersonalFolderToolStripMenuItem
            // 
            this.sendToPersonalFolderToolStripMenuItem.Name = "sendToPersonalFolderToolStripMenuItem";
            resources.ApplyResources(this.sendToPersonalFolderToolStripMenuItem, "sendToPersonalFolderToolStripMenuItem");
            this.sendToPersonalFolderToolStripMenuItem.Click += new System.EventHandler(this.sendToPersonalFolderToolStripMenuItem_Click);
            // 
            // tsmiCirculationDetails
            // 
            this.tsmiCirculationDetails.Name = "tsmiCirculationDetails";
            resources.ApplyResources(this.tsmiCirculationDetails, "tsmiCirculationDetails");
            this.tsmiCirculationDetails.Click += new System.EventHandler(this.btnCirculationDetails_Click);
            // 
            // tSBtn_CustomProps
            // 
            resources.ApplyResources(this.tSBtn_CustomProps, "tSBtn_CustomProps");
            this.tSBtn_CustomProps.Name = "tSBtn_CustomProps";
            this.tSBtn_CustomProps.Click += new System.EventHandler(this.tSBtn_CustomProps_Click);
            // 
            // tsbAffixStamp
            // 
            resources.ApplyResources(this.tsbAffixStamp, "tsbAffixStamp");
            this.tsbAffixStamp.Name = "tsbAffixStamp";
            this.tsbAffixStamp.Click += new System.EventHandler(this.tsbAffixStamp_Click);
            // 
            // tsmRefresh1
            // 
            resources.ApplyResources(this.tsmRefresh1, "tsmRefresh1");
            this.tsmRefresh1.Name = "tsmRefresh1";
            this.tsmRefresh1.Click += new System.EventHandler(this.tsmRefresh1_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // cmdExit
            // 
            resources.ApplyResources(this.cmdExit, "cmdExit");
            this.cmdExit.Name = "cmdExit";
            this.cmdExit.Click += new System.EventHandler(this.cmdExit_Click);
            // 
            // tsbHelp
            // 
            resources.ApplyResources(this.tsbHelp, "tsbHelp");
            this.tsbHelp.Name = "tsbHelp";
            this.tsbHelp.Click += new System.EventHandler(this.tsbHelp_Click);
            // 
            // cmdClear
            // 
            resources.ApplyResources(this.cmdClear, "cmdClear");
            this.cmdClear.Name = "cmdClear";
            this.cmdClear.Click += new System.EventHandler(this.cmdClear_Click);
            // 
            // tsbClose
            // 
            this.tsbClose.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbClose.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbClose, "tsbClose");
            this.tsbClose.Name = "tsbClose";
            this.tsbClose.Click += new System.EventHandler(this.tsbClose_Click);
            // 
            // tsbRestore
            // 
            this.tsbRestore.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbRestore.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbRestore, "tsbRestore");
            this.tsbRestore.Name = "tsbRestore";
            this.tsbRestore.Click += new System.EventHandler(this.tsbRestore_Click);
            // 
            // tsbMinimise
            // 
            this.tsbMinimise.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbMinimise.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbMinimise, "tsbMinimise");
            this.tsbMinimise.Name = "tsbMinimise";
            this.tsbMinimise.Click += new System.EventHandler(this.tsbMinimise_Click);
            // 
            // nbcTransmittalDetails
            // 
            this.nbcTransmittalDetails.ActiveGroup = this.navBarGroupNavigation;
            this.nbcTransmittalDetails.Appearance.GroupHeader.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.nbcTransmittalDetails.Appearance.GroupHeader.Options.UseBackColor = true;
            this.nbcTransmittalDetails.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.nbcTransmittalDetails.Controls.Add(this.navBarGroupControlContainer4);
            resources.ApplyResources(this.nbcTransmittalDetails, "nbcTransmittalDetails");
            this.nbcTransmittalDetails.Groups.AddRange(new DevExpress.XtraNavBar.NavBarGroup[] {
            this.navBarGroupNavigation});
            this.nbcTransmittalDetails.Name = "nbcTransmittalDetails";
            this.nbcTransmittalDetails.OptionsNavPane.ExpandedWidth = ((int)(resources.GetObject("resource.ExpandedWidth")));
            this.nbcTransmittalDetails.OptionsNavPane.ShowOverflowPanel = false;
            this.nbcTransmittalDetails.View = new DevExpress.XtraNavBar.ViewInfo.NavigationPaneViewInfoRegistrator();
            // 
            // navBarGroupNavigation
            // 
            this.navBarGroupNavigation.Appearance.BackColor = System.Drawing.Color.LightSteelBlue;
            this.navBarGroupNavigation.Appearance.Options.UseBackColor = true;
            this.navBarGroupNavigation.AppearanceBackground.BackColor = System.Drawing.Color.LightSteelBlue;
            this.navBarGroupNavigation.AppearanceBackground.Options.UseBackColor = true;
            resources.ApplyResources(this.navBarGroupNavigation, "navBarGroupNavigation");
            this.navBarGroupNavigation.ControlContainer = this.navBarGroupControlContainer4;
            this.navBarGroupNavigation.Expanded = true;
            this.navBarGroupNavigation.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.navBarGroupNavigation.Name = "navBarGroupNavigation";
            this.navBarGroupNavigation.NavigationPaneVisible = false;
            // 
            // navBarGroupControlContainer4
            // 
            this.navBarGroupControlContainer4.Controls.Add(this.pnlNavigation);
            this.navBarGroupControlContainer4.Name = "navBarGroupControlContainer4";
            resources.ApplyResources(this.navBarGroupControlContainer4, "navBarGroupControlContainer4");
            // 
            // pnlNavigation
            // 
            this.pnlNavigation.BackColor = System.Drawing.SystemColors.Control;
            this.pnlNavigation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlNavigation.Controls.Add(this.lnbApply);
            this.pnlNavigation.Controls.Add(this.dtpExpectedDate);
            this.pnlNavigation.Controls.Add(this.lblExpectedDate);
            this.pnlNavigation.Controls.Add(this.gpboxTransDetailTop);
            this.pnlNavigation.Controls.Add(this.gpboxTransDetailsBottom);
            this.pnlNavigation.Controls.Add(this.lblCreatedOn);
            resources.ApplyResources(this.pnlNavigation, "pnlNavigation");
            this.pnlNavigation.Name = "pnlNavigation";
            // 
            // lnbApply
            // 
            resources.ApplyResources(this.lnbApply, "lnbApply");
            this.lnbApply.Name = "lnbApply";
            this.lnbApply.TabStop = true;
            this.lnbApply.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnbApply_LinkClicked);
            // 
            // dtpExpectedDate
            // 
            this.dtpExpectedDate.Checked = false;
            resources.ApplyResources(this.dtpExpectedDate, "dtpExpectedDate");
            this.dtpExpectedDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpExpectedDate.Name = "dtpExpectedDate";
            this.dtpExpectedDate.ShowCheckBox = true;
            this.dtpExpectedDate.ValueChanged += new System.EventHandler(this.dtpExpectedDate_ValueChanged);
            // 
            // lblExpectedDate
            // 
            resources.ApplyResources(this.lblExpectedDate, "lblExpectedDate");
            this.lblExpectedDate.Name = "lblExpectedDate";
            // 
            // gpboxTransDetailTop
            // 
            this.gpboxTransDetailTop.Controls.Add(this.txtTransRemarks);
            this.gpboxTransDetailTop.Controls.Add(this.label3);
            this.gpboxTransDetailTop.Controls.Add(this.lblDistributionList);
            this.gpboxTransDetailTop.Controls.Add(this.btnCancelDistributionList);
            this.gpboxTransDetailTop.Controls.Add(this.txtDistributionList);
            this.gpboxTransDetailTop.Controls.Add(this.btnDistributionList);
            this.gpboxTransDetailTop.Controls.Add(this.txtDescription);
            this.gpboxTransDetailTop.Controls.Add(this.txtON);
            this.gpboxTransDetailTop.Controls.Add(this.btnremove);
            this.gpboxTransDetailTop.Controls.Add(this.btnClearTransType);
            this.gpboxTransDetailTop.Controls.Add(this.lblLCS);
            this.gpboxTransDetailTop.Controls.Add(this.cmdTT);
            this.gpboxTransDetailTop.Controls.Add(this.label2);
            this.gpboxTransDetailTop.Controls.Add(this.label14);
            this.gpboxTransDetailTop.Controls.Add(this.cmdON);
            this.gpboxTransDetailTop.Controls.Add(this.lblDistributionOption);
            this.gpboxTransDetailTop.Controls.Add(this.label7);
            this.gpboxTransDetailTop.Controls.Add(this.btnLCS);
            this.gpboxTransDetailTop.Controls.Add(this.txtTT);
            this.gpboxTransDetailTop.Controls.Add(this.txtLCS);
            this.gpboxTransDetailTop.Controls.Add(this.label8);
            this.gpboxTransDetailTop.Controls.Add(this.btnRemoveDistr);
            this.gpboxTransDetailTop.Controls.Add(this.cboTC);
            this.gpboxTransDetailTop.Controls.Add(this.txtDistri);
            this.gpboxTransDetailTop.Controls.Add(this.btnDistriOption);
            this.gpboxTransDetailTop.Controls.Add(this.label1);
            this.gpboxTransDetailTop.Controls.Add(this.txtTN);
            this.gpboxTransDetailTop.Controls.Add(this.btnGenerateTrnNo);
            resources.ApplyResources(this.gpboxTransDetailTop, "gpboxTransDetailTop");
            this.gpboxTransDetailTop.Name = "gpboxTransDetailTop";
            this.gpboxTransDetailTop.TabStop = false;
            // 
            // txtTransRemarks
            // 
            resources.ApplyResources(this.txtTransRemarks, "txtTransRemarks");
            this.txtTransRemarks.Name = "txtTransRemarks";
            this.txtTransRemarks.TextChanged += new System.EventHandler(this.txtTransRemarks_TextChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // lblDistributionList
            // 
            resources.ApplyResources(this.lblDistributionList, "lblDistributionList");
            this.lblDistributionList.Name = "lblDistributionList";
            // 
            // btnCancelDistributionList
            // 
            resources.ApplyResources(this.btnCancelDistributionList, "btnCancelDistributionList");
            this.btnCancelDistributionList.Name = "btnCancelDistributionList";
            // 
            // txtDistributionList
            // 
            resources.ApplyResources(this.txtDistributionList, "txtDistributionList");
            this.txtDistributionList.Name = "txtDistributionList";
            this.txtDistributionList.ReadOnly = true;
            // 
            // btnDistributionList
            // 
            resources.ApplyResources(this.btnDistributionList, "btnDistributionList");
            this.btnDistributionList.Name = "btnDistributionList";
            this.btnDistributionList.Click += new System.EventHandler(this.btnDistributionList_Click);
            // 
            // txtDescription
            // 
            resources.ApplyResources(this.txtDescription, "txtDescription");
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.TextChanged += new System.EventHandler(this.txtDescription_TextChanged);
            // 
            // txtON
            // 
            resources.ApplyResources(this.txtON, "txtON");
            this.txtON.Name = "txtON";
            this.txtON.ReadOnly = true;
            // 
            // btnremove
            // 
            resources.ApplyResources(this.btnremove, "btnremove");
            this.btnremove.Name = "btnremove";
            this.btnremove.Click += new System.EventHandler(this.btnremove_Click);
            // 
            // btnClearTransType
            // 
            resources.ApplyResources(this.btnClearTransType, "btnClearTransType");
            this.btnClearTransType.Name = "btnClearTransType";
            this.btnClearTransType.Click += new System.EventHandler(this.btnClearTransType_Click);
            // 
            // lblLCS
            // 
            resources.ApplyResources(this.lblLCS, "lblLCS");
            this.lblLCS.Name = "lblLCS";
            // 
            // cmdTT
            // 
            resources.ApplyResources(this.cmdTT, "cmdTT");
            this.cmdTT.Name = "cmdTT";
            this.cmdTT.Click += new System.EventHandler(this.cmdTT_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // cmdON
            // 
            resources.ApplyResources(this.cmdON, "cmdON");
            this.cmdON.Name = "cmdON";
            this.cmdON.Click += new System.EventHandler(this.cmdON_Click);
            // 
            // lblDistributionOption
            // 
            resources.ApplyResources(this.lblDistributionOption, "lblDistributionOption");
            this.lblDistributionOption.Name = "lblDistributionOption";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // btnLCS
            // 
            resources.ApplyResources(this.btnLCS, "btnLCS");
            this.btnLCS.Name = "btnLCS";
            this.btnLCS.Click += new System.EventHandler(this.btnLCS_Click);
            // 
            // txtTT
            // 
            resources.ApplyResources(this.txtTT, "txtTT");
            this.txtTT.Name = "txtTT";
            this.txtTT.ReadOnly = true;
            // 
            // txtLCS
            // 
            this.txtLCS.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            resources.ApplyResources(this.txtLCS, "txtLCS");
            this.txtLCS.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtLCS.Name = "txtLCS";
            this.txtLCS.ReadOnly = true;
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // btnRemoveDistr
            // 
            resources.ApplyResources(this.btnRemoveDistr, "btnRemoveDistr");
            this.btnRemoveDistr.Name = "btnRemoveDistr";
            this.btnRemoveDistr.Click += new System.EventHandler(this.btnRemoveDistr_Click);
            // 
            // cboTC
            // 
            this.cboTC.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboTC, "cboTC");
            this.cboTC.FormattingEnabled = true;
            this.cboTC.Name = "cboTC";
            this.cboTC.SelectedIndexChanged += new System.EventHandler(this.cboTC_SelectedIndexChanged);
            // 
            // txtDistri
            // 
            resources.ApplyResources(this.txtDistri, "txtDistri");
            this.txtDistri.Name = "txtDistri";
            this.txtDistri.ReadOnly = true;
            this.txtDistri.MouseHover += new System.EventHandler(this.txtDistri_MouseHover);
            // 
            // btnDistriOption
            // 
            resources.ApplyResources(this.btnDistriOption, "btnDistriOption");
            this.btnDistriOption.Name = "btnDistriOption";
            this.btnDistriOption.Click += new System.EventHandler(this.btnDistriOption_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtTN
            // 
            resources.ApplyResources(this.txtTN, "txtTN");
            this.txtTN.Name = "txtTN";
            this.txtTN.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtTN_KeyDown);
            this.txtTN.Leave += new System.EventHandler(this.txtTN_Leave);
            this.txtTN.MouseHover += new System.EventHandler(this.txtTN_MouseHover);
            // 
            // btnGenerateTrnNo
            // 
            resources.ApplyResources(this.btnGenerateTrnNo, "btnGenerateTrnNo");
            this.btnGenerateTrnNo.Name = "btnGenerateTrnNo";
            this.btnGenerateTrnNo.Click += new System.EventHandler(this.btnGenerateTrnNo_Click);
            // 
            // gpboxTransDetailsBottom
            // 
            this.gpboxTransDetailsBottom.Controls.Add(this.dtpReleasedOn);
            this.gpboxTransDetailsBottom.Controls.Add(this.dtpCreatedOn);
            this.gpboxTransDetailsBottom.Controls.Add(this.txtCB);
            this.gpboxTransDetailsBottom.Controls.Add(this.label12);
            this.gpboxTransDetailsBottom.Controls.Add(this.txtRemarks);
            this.gpboxTransDetailsBottom.Controls.Add(this.label10);
            this.gpboxTransDetailsBottom.Controls.Add(this.txtRB);
            this.gpboxTransDetailsBottom.Controls.Add(this.label9);
            this.gpboxTransDetailsBottom.Controls.Add(this.label6);
            this.gpboxTransDetailsBottom.Controls.Add(this.label5);
            this.gpboxTransDetailsBottom.Controls.Add(this.txtStatus);
            this.gpboxTransDetailsBottom.Controls.Add(this.label13);
            this.gpboxTransDetailsBottom.Controls.Add(this.txtRO);
            this.gpboxTransDetailsBottom.Controls.Add(this.txtCO);
            resources.ApplyResources(this.gpboxTransDetailsBottom, "gpboxTransDetailsBottom");
            this.gpboxTransDetailsBottom.Name = "gpboxTransDetailsBottom";
            this.gpboxTransDetailsBottom.TabStop = false;
            // 
            // dtpReleasedOn
            // 
            resources.ApplyResources(this.dtpReleasedOn, "dtpReleasedOn");
            this.dtpReleasedOn.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpReleasedOn.Name = "dtpReleasedOn";
            this.dtpReleasedOn.ValueChanged += new System.EventHandler(this.dtpReleasedOn_ValueChanged);
            this.dtpReleasedOn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dtpReleasedOn_MouseUp);
            // 
            // dtpCreatedOn
            // 
            resources.ApplyResources(this.dtpCreatedOn, "dtpCreatedOn");
            this.dtpCreatedOn.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpCreatedOn.Name = "dtpCreatedOn";
            this.dtpCreatedOn.ValueChanged += new System.EventHandler(this.dtpCreatedOn_ValueChanged);
            // 
            // txtCB
            // 
            resources.ApplyResources(this.txtCB, "txtCB");
            this.txtCB.Name = "txtCB";
            this.txtCB.ReadOnly = true;
            this.txtCB.TabStop = false;
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // txtRemarks
            // 
            resources.ApplyResources(this.txtRemarks, "txtRemarks");
            this.txtRemarks.Name = "txtRemarks";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // txtRB
            // 
            resources.ApplyResources(this.txtRB, "txtRB");
            this.txtRB.Name = "txtRB";
            this.txtRB.ReadOnly = true;
            this.txtRB.TabStop = false;
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // txtStatus
            // 
            resources.ApplyResources(this.txtStatus, "txtStatus");
            this.txtStatus.Name = "txtStatus";
            this.txtStatus.ReadOnly = true;
            this.txtStatus.TabStop = false;
            this.txtStatus.TextChanged += new System.EventHandler(this.txtStatus_TextChanged);
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // txtRO
            // 
            resources.ApplyResources(this.txtRO, "txtRO");
            this.txtRO.Name = "txtRO";
            this.txtRO.ReadOnly = true;
            this.txtRO.TabStop = false;
            // 
            // txtCO
            // 
            resources.ApplyResources(this.txtCO, "txtCO");
            this.txtCO.Name = "txtCO";
            this.txtCO.ReadOnly = true;
            this.txtCO.TabStop = false;
            // 
            // lblCreatedOn
            // 
            resources.ApplyResources(this.lblCreatedOn, "lblCreatedOn");
            this.lblCreatedOn.Name = "lblCreatedOn";
            // 
            // navBarControlAddressDetails
            // 
            this.navBarControlAddressDetails.ActiveGroup = this.nbgTransmittalDistributionDetails;
            this.navBarControlAddressDetails.Controls.Add(this.navBarGroupControlContainer2);
            this.navBarControlAddressDetails.Controls.Add(this.navBarGroupControlContainer1);
            this.navBarControlAddressDetails.Controls.Add(this.navBarGroupControlContainer3);
            this.navBarControlAddressDetails.Controls.Add(this.navBarGroupControlContainer5);
            resources.ApplyResources(this.navBarControlAddressDetails, "navBarControlAddressDetails");
            this.navBarControlAddressDetails.Groups.AddRange(new DevExpress.XtraNavBar.NavBarGroup[] {
            this.nbgTransmittalDistributionDetails,
            this.nbgTransmittalReport,
            this.nbgTransmittalAttachments,
            this.nbgDocuments});
            this.navBarControlAddressDetails.Name = "navBarControlAddressDetails";
            this.navBarControlAddressDetails.OptionsNavPane.ExpandedWidth = ((int)(resources.GetObject("resource.ExpandedWidth1")));
            this.navBarControlAddressDetails.View = new DevExpress.XtraNavBar.ViewInfo.AdvExplorerBarViewInfoRegistrator();
            this.navBarControlAddressDetails.GroupExpanded += new DevExpress.XtraNavBar.NavBarGroupEventHandler(this.navBarControlAddressDetails_GroupExpanded);
            this.navBarControlAddressDetails.GroupCollapsed += new DevExpress.XtraNavBar.NavBarGroupEventHandler(this.navBarControlAddressDetails_GroupCollapsed);
            // 
            // nbgTransmittalDistributionDetails
            // 
            this.nbgTransmittalDistributionDetails.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.nbgTransmittalDistributionDetails.Appearance.Options.UseFont = true;
            this.nbgTransmittalDistributionDetails.Appearance.Options.UseTextOptions = true;
            this.nbgTransmittalDistributionDetails.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            resources.ApplyResources(this.nbgTransmittalDistributionDetails, "nbgTransmittalDistributionDetails");
            this.nbgTransmittalDistributionDetails.ControlContainer = this.navBarGroupControlContainer2;
            this.nbgTransmittalDistributionDetails.Expanded = true;
            this.nbgTransmittalDistributionDetails.GroupClientHeight = 86;
            this.nbgTransmittalDistributionDetails.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.nbgTransmittalDistributionDetails.Name = "nbgTransmittalDistributionDetails";
            // 
            // navBarGroupControlContainer2
            // 
            this.navBarGroupControlContainer2.Controls.Add(this.pnlAddressDetails);
            this.navBarGroupControlContainer2.Name = "navBarGroupControlContainer2";
            resources.ApplyResources(this.navBarGroupControlContainer2, "navBarGroupControlContainer2");
            // 
            // pnlAddressDetails
            // 
            this.pnlAddressDetails.BackColor = System.Drawing.SystemColors.Control;
            this.pnlAddressDetails.Controls.Add(this.tblLayoutAddressDetails);
            resources.ApplyResources(this.pnlAddressDetails, "pnlAddressDetails");
            this.pnlAddressDetails.Name = "pnlAddressDetails";
            // 
            // tblLayoutAddressDetails
            // 
            resources.ApplyResources(this.tblLayoutAddressDetails, "tblLayoutAddressDetails");
            this.tblLayoutAddressDetails.Controls.Add(this.txtDisUser, 1, 2);
            this.tblLayoutAddressDetails.Controls.Add(this.txtCCUsers, 1, 1);
            this.tblLayoutAddressDetails.Controls.Add(this.cmdTo, 0, 0);
            this.tblLayoutAddressDetails.Controls.Add(this.txtToUers, 1, 0);
            this.tblLayoutAddressDetails.Controls.Add(this.cmdCC, 0, 1);
            this.tblLayoutAddressDetails.Controls.Add(this.cmdDL, 0, 2);
            this.tblLayoutAddressDetails.Name = "tblLayoutAddressDetails";
            // 
            // txtDisUser
            // 
            this.txtDisUser.DisplayMember = "";
            resources.ApplyResources(this.txtDisUser, "txtDisUser");
            this.txtDisUser.HookedKeys = ((System.Collections.Generic.List<System.Windows.Forms.Keys>)(resources.GetObject("txtDisUser.HookedKeys")));
            this.txtDisUser.KeySeparator = ";";
            this.txtDisUser.Name = "txtDisUser";
            this.txtDisUser.ParentControl = null;
            this.txtDisUser.SuggestionBoxLeft = 105;
            this.txtDisUser.SuggestionBoxWidth = 0;
            this.txtDisUser.ValueMember = "";
            this.txtDisUser.TextChanged += new System.EventHandler(this.txtDisUser_TextChanged);
            // 
            // txtCCUsers
            // 
            this.txtCCUsers.DisplayMember = "";
            resources.ApplyResources(this.txtCCUsers, "txtCCUsers");
            this.txtCCUsers.HookedKeys = ((System.Collections.Generic.List<System.Windows.Forms.Keys>)(resources.GetObject("txtCCUsers.HookedKeys")));
            this.txtCCUsers.KeySeparator = ";";
            this.txtCCUsers.Name = "txtCCUsers";
            this.txtCCUsers.ParentControl = null;
            this.txtCCUsers.SuggestionBoxLeft = 105;
            this.txtCCUsers.SuggestionBoxWidth = 0;
            this.txtCCUsers.ValueMember = "";
            this.txtCCUsers.TextChanged += new System.EventHandler(this.txtCCUsers_TextChanged);
            // 
            // cmdTo
            // 
            resources.ApplyResources(this.cmdTo, "cmdTo");
            this.cmdTo.Name = "cmdTo";
            this.cmdTo.Click += new System.EventHandler(this.cmdTo_Click);
            // 
            // txtToUers
            // 
            this.txtToUers.DisplayMember = "";
            resources.ApplyResources(this.txtToUers, "txtToUers");
            this.txtToUers.HookedKeys = ((System.Collections.Generic.List<System.Windows.Forms.Keys>)(resources.GetObject("txtToUers.HookedKeys")));
            this.txtToUers.KeySeparator = ";";
            this.txtToUers.Name = "txtToUers";
            this.txtToUers.ParentControl = null;
            this.txtToUers.SuggestionBoxLeft = 85;
            this.txtToUers.SuggestionBoxWidth = 0;
            this.txtToUers.ValueMember = "";
            this.txtToUers.TextChanged += new System.EventHandler(this.txtToUers_TextChanged);
            // 
            // cmdCC
            // 
            resources.ApplyResources(this.cmdCC, "cmdCC");
            this.cmdCC.Name = "cmdCC";
            this.cmdCC.Click += new System.EventHandler(this.cmdCC_Click);
            // 
            // cmdDL
            // 
            resources.ApplyResources(this.cmdDL, "cmdDL");
            this.cmdDL.Name = "cmdDL";
            this.cmdDL.Click += new System.EventHandler(this.cmdDL_Click);
            // 
            // navBarGroupControlContainer1
            // 
            this.navBarGroupControlContainer1.Controls.Add(this.tableLayoutPanel1);
            this.navBarGroupControlContainer1.Controls.Add(this.tlsreport);
            this.navBarGroupControlContainer1.Name = "navBarGroupControlContainer1";
            resources.ApplyResources(this.navBarGroupControlContainer1, "navBarGroupControlContainer1");
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label17, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.xtlReport, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // xtlReport
            // 
            this.xtlReport.AllowDrop = true;
            this.xtlReport.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.xtlTransId,
            this.xtlOrigFileName,
            this.xtlFile});
            resources.ApplyResources(this.xtlReport, "xtlReport");
            this.xtlReport.Name = "xtlReport";
            this.xtlReport.OptionsBehavior.Editable = false;
            this.xtlReport.OptionsMenu.EnableColumnMenu = false;
            this.xtlReport.OptionsMenu.EnableFooterMenu = false;
            this.xtlReport.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.xtlReport.OptionsView.ShowColumns = false;
            this.xtlReport.OptionsView.ShowIndicator = false;
            this.xtlReport.OptionsView.ShowRoot = false;
            this.xtlReport.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.xtlReport_FocusedNodeChanged);
            this.xtlReport.DragDrop += new System.Windows.Forms.DragEventHandler(this.xtlReport_DragDrop);
            this.xtlReport.DragEnter += new System.Windows.Forms.DragEventHandler(this.xtlReport_DragEnter);
            this.xtlReport.MouseUp += new System.Windows.Forms.MouseEventHandler(this.xtlASC_MouseUp);
            // 
            // xtlTransId
            // 
            this.xtlTransId.FieldName = "TRANS_ID";
            this.xtlTransId.Name = "xtlTransId";
            this.xtlTransId.OptionsColumn.AllowEdit = false;
            this.xtlTransId.OptionsColumn.ReadOnly = true;
            this.xtlTransId.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // xtlOrigFileName
            // 
            this.xtlOrigFileName.FieldName = "ORIGINAL_F_NAME";
            this.xtlOrigFileName.Name = "xtlOrigFileName";
            this.xtlOrigFileName.OptionsColumn.AllowEdit = false;
            this.xtlOrigFileName.OptionsColumn.ReadOnly = true;
            resources.ApplyResources(this.xtlOrigFileName, "xtlOrigFileName");
            // 
            // xtlFile
            // 
            this.xtlFile.FieldName = "FILE_ID";
            this.xtlFile.Name = "xtlFile";
            // 
            // tlsreport
            // 
            this.tlsreport.BackColor = System.Drawing.SystemColors.ControlLight;
            resources.ApplyResources(this.tlsreport, "tlsreport");
            this.tlsreport.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tlcGenerateReport,
            this.tlcAttachReport,
            this.tlcDetach,
            this.toolStripSeparator12,
            this.tlcview,
            this.tlcCopy,
            this.toolStripSeparator13,
            this.tlcCheckoutAndVerify,
            this.tlcCheckinVerify,
            this.toolStripSeparator14});
            this.tlsreport.Name = "tlsreport";
            // 
            // tlcGenerateReport
            // 
            resources.ApplyResources(this.tlcGenerateReport, "tlcGenerateReport");
            this.tlcGenerateReport.Name = "tlcGenerateReport";
            this.tlcGenerateReport.Click += new System.EventHandler(this.tlcGenerateReport_Click);
            // 
            // tlcAttachReport
            // 
            resources.ApplyResources(this.tlcAttachReport, "tlcAttachReport");
            this.tlcAttachReport.Name = "tlcAttachReport";
            this.tlcAttachReport.Click += new System.EventHandler(this.tlcAttachReport_Click);
            // 
            // tlcDetach
            // 
            resources.ApplyResources(this.tlcDetach, "tlcDetach");
            this.tlcDetach.Name = "tlcDetach";
            this.tlcDetach.Click += new System.EventHandler(this.tlcDetach_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            resources.ApplyResources(this.toolStripSeparator12, "toolStripSeparator12");
            // 
            // tlcview
            // 
            resources.ApplyResources(this.tlcview, "tlcview");
            this.tlcview.Name = "tlcview";
            this.tlcview.Click += new System.EventHandler(this.tlcview_Click);
            // 
            // tlcCopy
            // 
            resources.ApplyResources(this.tlcCopy, "tlcCopy");
            this.tlcCopy.Name = "tlcCopy";
            this.tlcCopy.Click += new System.EventHandler(this.tlcCopy_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            resources.ApplyResources(this.toolStripSeparator13, "toolStripSeparator13");
            // 
            // tlcCheckoutAndVerify
            // 
            resources.ApplyResources(this.tlcCheckoutAndVerify, "tlcCheckoutAndVerify");
            this.tlcCheckoutAndVerify.Name = "tlcCheckoutAndVerify";
            this.tlcCheckoutAndVerify.Click += new System.EventHandler(this.tlcCheckoutAndVerify_Click);
            // 
            // tlcCheckinVerify
            // 
            resources.ApplyResources(this.tlcCheckinVerify, "tlcCheckinVerify");
            this.tlcCheckinVerify.Name = "tlcCheckinVerify";
            this.tlcCheckinVerify.Click += new System.EventHandler(this.tlcCheckinVerify_Click);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            resources.ApplyResources(this.toolStripSeparator14, "toolStripSeparator14");
            // 
            // navBarGroupControlContainer3
            // 
            this.navBarGroupControlContainer3.Controls.Add(this.tableLayoutPanel2);
            this.navBarGroupControlContainer3.Controls.Add(this.tlsAttachmentsMenu);
            this.navBarGroupControlContainer3.Name = "navBarGroupControlContainer3";
            resources.ApplyResources(this.navBarGroupControlContainer3, "navBarGroupControlContainer3");
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.label11, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.xtlAttachment, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // xtlAttachment
            // 
            this.xtlAttachment.AllowDrop = true;
            this.xtlAttachment.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn1,
            this.treeListColumn2,
            this.treeListColumn3,
            this.treeListColumn4,
            this.treeListColumn5,
            this.treeListColumn6});
            this.xtlAttachment.ContextMenuStrip = this.cmnuAttachment;
            resources.ApplyResources(this.xtlAttachment, "xtlAttachment");
            this.xtlAttachment.Name = "xtlAttachment";
            this.xtlAttachment.OptionsBehavior.Editable = false;
            this.xtlAttachment.OptionsMenu.EnableColumnMenu = false;
            this.xtlAttachment.OptionsMenu.EnableFooterMenu = false;
            this.xtlAttachment.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.xtlAttachment.OptionsView.ShowColumns = false;
            this.xtlAttachment.OptionsView.ShowIndicator = false;
            this.xtlAttachment.OptionsView.ShowRoot = false;
            this.xtlAttachment.DragDrop += new System.Windows.Forms.DragEventHandler(this.xtlAttachment_DragDrop);
            this.xtlAttachment.DragEnter += new System.Windows.Forms.DragEventHandler(this.xtlAttachment_DragEnter);
            // 
            // treeListColumn1
            // 
            resources.ApplyResources(this.treeListColumn1, "treeListColumn1");
            this.treeListColumn1.FieldName = "TRANS_ID";
            this.treeListColumn1.Name = "treeListColumn1";
            // 
            // treeListColumn2
            // 
            resources.ApplyResources(this.treeListColumn2, "treeListColumn2");
            this.treeListColumn2.FieldName = "FILE_ID";
            this.treeListColumn2.Name = "treeListColumn2";
            // 
            // treeListColumn3
            // 
            this.treeListColumn3.FieldName = "ORIGINAL_F_NAME";
            this.treeListColumn3.Name = "treeListColumn3";
            resources.ApplyResources(this.treeListColumn3, "treeListColumn3");
            // 
            // treeListColumn4
            // 
            this.treeListColumn4.FieldName = "DESCRIPTION";
            this.treeListColumn4.Name = "treeListColumn4";
            resources.ApplyResources(this.treeListColumn4, "treeListColumn4");
            // 
            // treeListColumn5
            // 
            this.treeListColumn5.FieldName = "IDOC_ID";
            this.treeListColumn5.Name = "treeListColumn5";
            // 
            // treeListColumn6
            // 
            this.treeListColumn6.FieldName = "INT_REV_NO";
            this.treeListColumn6.Name = "treeListColumn6";
            // 
            // cmnuAttachment
            // 
            this.cmnuAttachment.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiAttach,
            this.tsmiAddWrenchDocument,
            this.tsmiViewAttachment,
            this.tsmiCopyAttachment,
            this.tsmiDeleteAttachment});
            this.cmnuAttachment.Name = "cmnuAttachment";
            resources.ApplyResources(this.cmnuAttachment, "cmnuAttachment");
            this.cmnuAttachment.Opening += new System.ComponentModel.CancelEventHandler(this.cmnuAttachment_Opening);
            // 
            // tsmiAttach
            // 
            this.tsmiAttach.Name = "tsmiAttach";
            resources.ApplyResources(this.tsmiAttach, "tsmiAttach");
            this.tsmiAttach.Click += new System.EventHandler(this.tsmiAttach_Click);
            // 
            // tsmiAddWrenchDocument
            // 
            this.tsmiAddWrenchDocument.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiNewWrenchDocument,
            this.tsmiExistingWrenchDocument});
            this.tsmiAddWrenchDocument.Name = "tsmiAddWrenchDocument";
            resources.ApplyResources(this.tsmiAddWrenchDocument, "tsmiAddWrenchDocument");
            // 
            // tsmiNewWrenchDocument
            // 
            this.tsmiNewWrenchDocument.Name = "tsmiNewWrenchDocument";
            resources.ApplyResources(this.tsmiNewWrenchDocument, "tsmiNewWrenchDocument");
            this.tsmiNewWrenchDocument.Click += new System.EventHandler(this.tsmiNewWrenchDocument_Click);
            // 
            // tsmiExistingWrenchDocument
            // 
            this.tsmiExistingWrenchDocument.Name = "tsmiExistingWrenchDocument";
            resources.ApplyResources(this.tsmiExistingWrenchDocument, "tsmiExistingWrenchDocument");
            this.tsmiExistingWrenchDocument.Click += new System.EventHandler(this.tsmiExistingWrenchDocument_Click);
            // 
            // tsmiViewAttachment
            // 
            this.tsmiViewAttachment.Name = "tsmiViewAttachment";
            resources.ApplyResources(this.tsmiViewAttachment, "tsmiViewAttachment");
            this.tsmiViewAttachment.Click += new System.EventHandler(this.tsmiViewAttachment_Click);
            // 
            // tsmiCopyAttachment
            // 
            this.tsmiCopyAttachment.Name = "tsmiCopyAttachment";
            resources.ApplyResources(this.tsmiCopyAttachment, "tsmiCopyAttachment");
            this.tsmiCopyAttachment.Click += new System.EventHandler(this.tsmiCopyAttachment_Click);
            // 
            // tsmiDeleteAttachment
            // 
            this.tsmiDeleteAttachment.Name = "tsmiDeleteAttachment";
            resources.ApplyResources(this.tsmiDeleteAttachment, "tsmiDeleteAttachment");
            this.tsmiDeleteAttachment.Click += new System.EventHandler(this.tsmiDeleteAttachment_Click);
            // 
            // tlsAttachmentsMenu
            // 
            this.tlsAttachmentsMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tlcAttach,
            this.tssbAddAttachment,
            this.tlcViewAttachment,
            this.tlcCopyAttachment,
            this.tlcRemoveAttachment});
            resources.ApplyResources(this.tlsAttachmentsMenu, "tlsAttachmentsMenu");
            this.tlsAttachmentsMenu.Name = "tlsAttachmentsMenu";
            // 
            // tlcAttach
            // 
            resources.ApplyResources(this.tlcAttach, "tlcAttach");
            this.tlcAttach.Name = "tlcAttach";
            this.tlcAttach.Click += new System.EventHandler(this.tlcAttach_Click);
            // 
            // tssbAddAttachment
            // 
            this.tssbAddAttachment.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiNewAttachment,
            this.tsmiExistingDocument});
            resources.ApplyResources(this.tssbAddAttachment, "tssbAddAttachment");
            this.tssbAddAttachment.Name = "tssbAddAttachment";
            this.tssbAddAttachment.Click += new System.EventHandler(this.tssbAddAttachment_Click);
            // 
            // tsmiNewAttachment
            // 
            this.tsmiNewAttachment.Name = "tsmiNewAttachment";
            resources.ApplyResources(this.tsmiNewAttachment, "tsmiNewAttachment");
            this.tsmiNewAttachment.Click += new System.EventHandler(this.tsmiNewAttachment_Click);
            // 
            // tsmiExistingDocument
            // 
            this.tsmiExistingDocument.Name = "tsmiExistingDocument";
            resources.ApplyResources(this.tsmiExistingDocument, "tsmiExistingDocument");
            this.tsmiExistingDocument.Click += new System.EventHandler(this.tsmiExistingDocument_Click);
            // 
            // tlcViewAttachment
            // 
            resources.ApplyResources(this.tlcViewAttachment, "tlcViewAttachment");
            this.tlcViewAttachment.Name = "tlcViewAttachment";
            this.tlcViewAttachment.Click += new System.EventHandler(this.tlcViewAttachment_Click);
            // 
            // tlcCopyAttachment
            // 
            resources.ApplyResources(this.tlcCopyAttachment, "tlcCopyAttachment");
            this.tlcCopyAttachment.Name = "tlcCopyAttachment";
            this.tlcCopyAttachment.Click += new System.EventHandler(this.tlcCopyAttachment_Click);
            // 
            // tlcRemoveAttachment
            // 
            resources.ApplyResources(this.tlcRemoveAttachment, "tlcRemoveAttachment");
            this.tlcRemoveAttachment.Name = "tlcRemoveAttachment";
            this.tlcRemoveAttachment.Click += new System.EventHandler(this.tlcRemoveAttachment_Click);
            // 
            // navBarGroupControlContainer5
            // 
            this.navBarGroupControlContainer5.Controls.Add(this.gcTransDocs);
            this.navBarGroupControlContainer5.Controls.Add(this.tsTrans_Document);
            this.navBarGroupControlContainer5.Name = "navBarGroupControlContainer5";
            resources.ApplyResources(this.navBarGroupControlContainer5, "navBarGroupControlContainer5");
            // 
            // gcTransDocs
            // 
            this.gcTransDocs.ContextMenuStrip = this.mnuDocDet;
            resources.ApplyResources(this.gcTransDocs, "gcTransDocs");
            this.gcTransDocs.MainView = this.gvTransmittalDocs;
            this.gcTransDocs.Name = "gcTransDocs";
            this.gcTransDocs.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.ricRouteOnRelease1,
            this.ricboPrintSize1,
            this.riSpinNoOfCopy1,
            this.repInternalStatus1,
            this.repRemarks1,
            this.repAprReqDesc1,
            this.ricExpRecvDate1,
            this.repcboUserRevNo1,
            this.repositoryItemMemoExEdit1,
            this.rpiInternalStatusCode});
            this.gcTransDocs.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvTransmittalDocs});
            this.gcTransDocs.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.gcTransDocs_MouseDoubleClick);
            // 
            // mnuDocDet
            // 
            this.mnuDocDet.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuView,
            this.tsmOpenWith,
            this.tsmShowDet,
            this.toolStripSeparator6,
            this.mnuCopyOut,
            this.toolStripSeparator7,
            this.tsmAttachmentsMain,
            this.tsmAddRef,
            this.copySpecterToolStripMenuItem,
            this.mnuAutoAttachSpecterFilesToolStripMenuItem,
            this.toolStripSeparator8,
            this.tsmUpdateMain});
            this.mnuDocDet.Name = "contextMenuStrip1";
            resources.ApplyResources(this.mnuDocDet, "mnuDocDet");
            this.mnuDocDet.Opening += new System.ComponentModel.CancelEventHandler(this.mnuDocDet_Opening);
            // 
            // mnuView
            // 
            this.mnuView.Name = "mnuView";
            resources.ApplyResources(this.mnuView, "mnuView");
            this.mnuView.Click += new System.EventHandler(this.mnuView_Click);
            // 
            // tsmOpenWith
            // 
            this.tsmOpenWith.Name = "tsmOpenWith";
            resources.ApplyResources(this.tsmOpenWith, "tsmOpenWith");
            this.tsmOpenWith.Click += new System.EventHandler(this.tsmOpenWith_Click);
            // 
            // tsmShowDet
            // 
            this.tsmShowDet.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuShowDocDetOld,
            this.mnuShowDocDet});
            this.tsmShowDet.Name = "tsmShowDet";
            resources.ApplyResources(this.tsmShowDet, "tsmShowDet");
            // 
            // mnuShowDocDetOld
            // 
            this.mnuShowDocDetOld.Name = "mnuShowDocDetOld";
            resources.ApplyResources(this.mnuShowDocDetOld, "mnuShowDocDetOld");
            this.mnuShowDocDetOld.Click += new System.EventHandler(this.mnuShowDocDetOld_Click);
            // 
            // mnuShowDocDet
            // 
            this.mnuShowDocDet.Name = "mnuShowDocDet";
            resources.ApplyResources(this.mnuShowDocDet, "mnuShowDocDet");
            this.mnuShowDocDet.Click += new System.EventHandler(this.mnuShowDocDet_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // mnuCopyOut
            // 
            this.mnuCopyOut.Name = "mnuCopyOut";
            resources.ApplyResources(this.mnuCopyOut, "mnuCopyOut");
            this.mnuCopyOut.Click += new System.EventHandler(this.mnuCopyOut_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // tsmAttachmentsMain
            // 
            this.tsmAttachmentsMain.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuCommentFile,
            this.mnuSpectorFile});
            this.tsmAttachmentsMain.Name = "tsmAttachmentsMain";
            resources.ApplyResources(this.tsmAttachmentsMain, "tsmAttachmentsMain");
            // 
            // mnuCommentFile
            // 
            this.mnuCommentFile.Name = "mnuCommentFile";
            resources.ApplyResources(this.mnuCommentFile, "mnuCommentFile");
            this.mnuCommentFile.Click += new System.EventHandler(this.mnuCommentFile_Click);
            // 
            // mnuSpectorFile
            // 
            this.mnuSpectorFile.Name = "mnuSpectorFile";
            resources.ApplyResources(this.mnuSpectorFile, "mnuSpectorFile");
            this.mnuSpectorFile.Click += new System.EventHandler(this.mnuSpectorFile_Click);
            // 
            // tsmAddRef
            // 
            this.tsmAddRef.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiNewRef,
            this.tsmiExstngRef});
            this.tsmAddRef.Name = "tsmAddRef";
            resources.ApplyResources(this.tsmAddRef, "tsmAddRef");
            // 
            // tsmiNewRef
            // 
            this.tsmiNewRef.Name = "tsmiNewRef";
            resources.ApplyResources(this.tsmiNewRef, "tsmiNewRef");
            this.tsmiNewRef.Click += new System.EventHandler(this.tsmiNewRef_Click);
            // 
            // tsmiExstngRef
            // 
            this.tsmiExstngRef.Name = "tsmiExstngRef";
            resources.ApplyResources(this.tsmiExstngRef, "tsmiExstngRef");
            this.tsmiExstngRef.Click += new System.EventHandler(this.tsmiExstngRef_Click);
            // 
            // copySpecterToolStripMenuItem
            // 
            resources.ApplyResources(this.copySpecterToolStripMenuItem, "copySpecterToolStripMenuItem");
            this.copySpecterToolStripMenuItem.Name = "copySpecterToolStripMenuItem";
            this.copySpecterToolStripMenuItem.Click += new System.EventHandler(this.copySpecterToolStripMenuItem_Click);
            // 
            // mnuAutoAttachSpecterFilesToolStripMenuItem
            // 
            resources.ApplyResources(this.mnuAutoAttachSpecterFilesToolStripMenuItem, "mnuAutoAttachSpecterFilesToolStripMenuItem");
            this.mnuAutoAttachSpecterFilesToolStripMenuItem.Name = "mnuAutoAttachSpecterFilesToolStripMenuItem";
            this.mnuAutoAttachSpecterFilesToolStripMenuItem.Click += new System.EventHandler(this.mnuAutoAttachSpecterFilesToolStripMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            // 
            // tsmUpdateMain
            // 
            this.tsmUpdateMain.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuUpdateInternalStatusCode,
            this.mnuUpdateReceiptDetailsToolStripMenuItem});
            this.tsmUpdateMain.Name = "tsmUpdateMain";
            resources.ApplyResources(this.tsmUpdateMain, "tsmUpdateMain");
            // 
            // mnuUpdateInternalStatusCode
            // 
            this.mnuUpdateInternalStatusCode.Name = "mnuUpdateInternalStatusCode";
            resources.ApplyResources(this.mnuUpdateInternalStatusCode, "mnuUpdateInternalStatusCode");
            this.mnuUpdateInternalStatusCode.Click += new System.EventHandler(this.mnuUpdateInternalStatusCode_Click);
            // 
            // mnuUpdateReceiptDetailsToolStripMenuItem
            // 
            this.mnuUpdateReceiptDetailsToolStripMenuItem.Name = "mnuUpdateReceiptDetailsToolStripMenuItem";
            resources.ApplyResources(this.mnuUpdateReceiptDetailsToolStripMenuItem, "mnuUpdateReceiptDetailsToolStripMenuItem");
            this.mnuUpdateReceiptDetailsToolStripMenuItem.Click += new System.EventHandler(this.mnuUpdateReceiptDetailsToolStripMenuItem_Click);
            // 
            // gvTransmittalDocs
            // 
            this.gvTransmittalDocs.ActiveFilterEnabled = false;
            this.gvTransmittalDocs.BestFitMaxRowCount = 100;
            this.gvTransmittalDocs.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcolRouteOnRelease,
            this.gcolDocNo,
            this.gcolDocDesc,
            this.gcolPrintSize,
            this.gcolSheetSize,
            this.gcolSheetNumber,
            this.gcolNumberOfSheets,
            this.gcolUSER_REV_NO,
            this.gcol_LCS_USER_REV_NO,
            this.gcolVERSION_NO,
            this.gclCopies,
            this.gcolIN_S_C,
            this.gcolRemarks,
            this.gcolAPR_REQ_CODE,
            this.gcolPREV_APP_CODE,
            this.gcolPREV_REL_REV_NO,
            this.gcolLEB,
            this.gcolLEO,
            this.gcolTRANS_ID,
            this.gcolIDOC_ID,
            this.gcolQUEUE_ID,
            this.gcolDOC_REV,
            this.gcolCLIENT_DOC_NO,
            this.gcolVENDOR_DOC_NO,
            this.gcolSL_NO,
            this.gridColumn26,
            this.gridColumn27,
            this.gcolEATNumber,
            this.gcolERBDate,
            this.gcolExpRecvBackDate,
            this.gcolTEMP_LCS_USER_REV_NO,
            this.gcolIS_LCS_USER_REV_NO_OVERRIDEN,
            this.gcolOVERRIDEN_BY,
            this.gcolOriginType,
            this.gcolOriginName,
            this.gcolExpectedRcDate,
            this.gclExistingUserRevNo,
            this.gcIsNew,
            this.gcLCS_User_Rev_No_Status,
            this.gcDocStatus,
            this.gcInternalStatusCode});
            this.gvTransmittalDocs.GridControl = this.gcTransDocs;
            this.gvTransmittalDocs.Name = "gvTransmittalDocs";
            this.gvTransmittalDocs.OptionsCustomization.AllowFilter = false;
            this.gvTransmittalDocs.OptionsFilter.AllowFilterEditor = false;
            this.gvTransmittalDocs.OptionsSelection.MultiSelect = true;
            this.gvTransmittalDocs.OptionsView.ColumnAutoWidth = false;
            this.gvTransmittalDocs.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gvTransmittalDocs.ColumnChanged += new System.EventHandler(this.gvTransmittalDocs_ColumnChanged);
            this.gvTransmittalDocs.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gvTransmittalDocs_FocusedRowChanged);
            this.gvTransmittalDocs.FocusedColumnChanged += new DevExpress.XtraGrid.Views.Base.FocusedColumnChangedEventHandler(this.gvTransmittalDocs_FocusedColumnChanged);
            this.gvTransmittalDocs.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.gvTransmittalDocs_SelectionChanged);
            this.gvTransmittalDocs.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gvTransmittalDocs_CellValueChanged);
            this.gvTransmittalDocs.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gvTransmittalDocs_MouseDown);
            this.gvTransmittalDocs.RowCountChanged += new System.EventHandler(this.gvTransmittalDocs_RowCountChanged);
            // 
            // gcolRouteOnRelease
            // 
            resources.ApplyResources(this.gcolRouteOnRelease, "gcolRouteOnRelease");
            this.gcolRouteOnRelease.ColumnEdit = this.ricRouteOnRelease1;
            this.gcolRouteOnRelease.FieldName = "ROUTE_ON_RELEASE";
            this.gcolRouteOnRelease.Name = "gcolRouteOnRelease";
            // 
            // ricRouteOnRelease1
            // 
            resources.ApplyResources(this.ricRouteOnRelease1, "ricRouteOnRelease1");
            this.ricRouteOnRelease1.Name = "ricRouteOnRelease1";
            this.ricRouteOnRelease1.ValueChecked = 1;
            this.ricRouteOnRelease1.ValueUnchecked = 0;
            // 
            // gcolDocNo
            // 
            resources.ApplyResources(this.gcolDocNo, "gcolDocNo");
            this.gcolDocNo.FieldName = "DOC_NO";
            this.gcolDocNo.Name = "gcolDocNo";
            this.gcolDocNo.OptionsColumn.AllowEdit = false;
            this.gcolDocNo.OptionsColumn.AllowMove = false;
            this.gcolDocNo.OptionsColumn.AllowShowHide = false;
            this.gcolDocNo.OptionsColumn.ShowInCustomizationForm = false;
            this.gcolDocNo.OptionsFilter.AllowAutoFilter = false;
            this.gcolDocNo.OptionsFilter.AllowFilter = false;
            // 
            // gcolDocDesc
            // 
            resources.ApplyResources(this.gcolDocDesc, "gcolDocDesc");
            this.gcolDocDesc.FieldName = "DOC_DESCRIPTION";
            this.gcolDocDesc.Name = "gcolDocDesc";
            this.gcolDocDesc.OptionsColumn.AllowEdit = false;
            // 
            // gcolPrintSize
            // 
            resources.ApplyResources(this.gcolPrintSize, "gcolPrintSize");
            this.gcolPrintSize.ColumnEdit = this.ricboPrintSize1;
            this.gcolPrintSize.FieldName = "PRINT_SIZE";
            this.gcolPrintSize.Name = "gcolPrintSize";
            // 
            // ricboPrintSize1
            // 
            this.ricboPrintSize1.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            resources.ApplyResources(this.ricboPrintSize1, "ricboPrintSize1");
            this.ricboPrintSize1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ricboPrintSize1.Buttons"))))});
            this.ricboPrintSize1.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo(resources.GetString("ricboPrintSize1.Columns"), resources.GetString("ricboPrintSize1.Columns1"))});
            this.ricboPrintSize1.DisplayMember = "SHT_DESC";
            this.ricboPrintSize1.Name = "ricboPrintSize1";
            this.ricboPrintSize1.PopupWidth = 100;
            this.ricboPrintSize1.ShowFooter = false;
            this.ricboPrintSize1.ShowHeader = false;
            this.ricboPrintSize1.ValueMember = "PRINT_SIZE";
            // 
            // gcolSheetSize
            // 
            resources.ApplyResources(this.gcolSheetSize, "gcolSheetSize");
            this.gcolSheetSize.FieldName = "SHEET_DESC";
            this.gcolSheetSize.Name = "gcolSheetSize";
            this.gcolSheetSize.OptionsColumn.AllowEdit = false;
            // 
            // gcolSheetNumber
            // 
            resources.ApplyResources(this.gcolSheetNumber, "gcolSheetNumber");
            this.gcolSheetNumber.FieldName = "SHEET_NO";
            this.gcolSheetNumber.Name = "gcolSheetNumber";
            this.gcolSheetNumber.OptionsColumn.AllowEdit = false;
            // 
            // gcolNumberOfSheets
            // 
            resources.ApplyResources(this.gcolNumberOfSheets, "gcolNumberOfSheets");
            this.gcolNumberOfSheets.FieldName = "NO_OF_SHEETS";
            this.gcolNumberOfSheets.Name = "gcolNumberOfSheets";
            this.gcolNumberOfSheets.OptionsColumn.AllowEdit = false;
            // 
            // gcolUSER_REV_NO
            // 
            resources.ApplyResources(this.gcolUSER_REV_NO, "gcolUSER_REV_NO");
            this.gcolUSER_REV_NO.FieldName = "REV_NO_VALUE";
            this.gcolUSER_REV_NO.Name = "gcolUSER_REV_NO";
            this.gcolUSER_REV_NO.OptionsColumn.AllowEdit = false;
            this.gcolUSER_REV_NO.OptionsColumn.ReadOnly = true;
            // 
            // gcol_LCS_USER_REV_NO
            // 
            resources.ApplyResources(this.gcol_LCS_USER_REV_NO, "gcol_LCS_USER_REV_NO");
            this.gcol_LCS_USER_REV_NO.ColumnEdit = this.repcboUserRevNo1;
            this.gcol_LCS_USER_REV_NO.FieldName = "USER_REV_NO_VALUE";
            this.gcol_LCS_USER_REV_NO.Name = "gcol_LCS_USER_REV_NO";
            // 
            // repcboUserRevNo1
            // 
            resources.ApplyResources(this.repcboUserRevNo1, "repcboUserRevNo1");
            this.repcboUserRevNo1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repcboUserRevNo1.Buttons"))))});
            this.repcboUserRevNo1.MaxLength = 16;
            this.repcboUserRevNo1.Name = "repcboUserRevNo1";
            // 
            // gcolVERSION_NO
            // 
            resources.ApplyResources(this.gcolVERSION_NO, "gcolVERSION_NO");
            this.gcolVERSION_NO.FieldName = "VERSION_NO";
            this.gcolVERSION_NO.Name = "gcolVERSION_NO";
            this.gcolVERSION_NO.OptionsColumn.AllowEdit = false;
            // 
            // gclCopies
            // 
            resources.ApplyResources(this.gclCopies, "gclCopies");
            this.gclCopies.ColumnEdit = this.riSpinNoOfCopy1;
            this.gclCopies.FieldName = "COPIES";
            this.gclCopies.Name = "gclCopies";
            // 
            // riSpinNoOfCopy1
            // 
            resources.ApplyResources(this.riSpinNoOfCopy1, "riSpinNoOfCopy1");
            this.riSpinNoOfCopy1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.riSpinNoOfCopy1.MaxValue = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.riSpinNoOfCopy1.Name = "riSpinNoOfCopy1";
            // 
            // gcolIN_S_C
            // 
            resources.ApplyResources(this.gcolIN_S_C, "gcolIN_S_C");
            this.gcolIN_S_C.ColumnEdit = this.rpiInternalStatusCode;
            this.gcolIN_S_C.FieldName = "APP_STAT_CODE_CLIENT";
            this.gcolIN_S_C.Name = "gcolIN_S_C";
            this.gcolIN_S_C.OptionsColumn.ReadOnly = true;
            // 
            // rpiInternalStatusCode
            // 
            resources.ApplyResources(this.rpiInternalStatusCode, "rpiInternalStatusCode");
            this.rpiInternalStatusCode.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.rpiInternalStatusCode.Name = "rpiInternalStatusCode";
            this.rpiInternalStatusCode.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.rpiInternalStatusCode_ButtonClick);
            // 
            // gcolRemarks
            // 
            resources.ApplyResources(this.gcolRemarks, "gcolRemarks");
            this.gcolRemarks.ColumnEdit = this.repRemarks1;
            this.gcolRemarks.FieldName = "REMARKS";
            this.gcolRemarks.Name = "gcolRemarks";
            this.gcolRemarks.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.True;
            this.gcolRemarks.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            // 
            // repRemarks1
            // 
            resources.ApplyResources(this.repRemarks1, "repRemarks1");
            this.repRemarks1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repRemarks1.Buttons"))))});
            this.repRemarks1.Name = "repRemarks1";
            this.repRemarks1.ShowIcon = false;
            // 
            // gcolAPR_REQ_CODE
            // 
            resources.ApplyResources(this.gcolAPR_REQ_CODE, "gcolAPR_REQ_CODE");
            this.gcolAPR_REQ_CODE.ColumnEdit = this.repAprReqDesc1;
            this.gcolAPR_REQ_CODE.FieldName = "APR_REQ_CODE";
            this.gcolAPR_REQ_CODE.Name = "gcolAPR_REQ_CODE";
            this.gcolAPR_REQ_CODE.OptionsColumn.AllowEdit = false;
            // 
            // repAprReqDesc1
            // 
            this.repAprReqDesc1.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            resources.ApplyResources(this.repAprReqDesc1, "repAprReqDesc1");
            this.repAprReqDesc1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repAprReqDesc1.Buttons"))))});
            this.repAprReqDesc1.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo(resources.GetString("repAprReqDesc1.Columns"), resources.GetString("repAprReqDesc1.Columns1"))});
            this.repAprReqDesc1.Name = "repAprReqDesc1";
            this.repAprReqDesc1.PopupWidth = 100;
            this.repAprReqDesc1.ShowFooter = false;
            this.repAprReqDesc1.ShowHeader = false;
            // 
            // gcolPREV_APP_CODE
            // 
            resources.ApplyResources(this.gcolPREV_APP_CODE, "gcolPREV_APP_CODE");
            this.gcolPREV_APP_CODE.FieldName = "PREV_CLIENT_CODE";
            this.gcolPREV_APP_CODE.Name = "gcolPREV_APP_CODE";
            this.gcolPREV_APP_CODE.OptionsColumn.AllowEdit = false;
            // 
            // gcolPREV_REL_REV_NO
            // 
            resources.ApplyResources(this.gcolPREV_REL_REV_NO, "gcolPREV_REL_REV_NO");
            this.gcolPREV_REL_REV_NO.FieldName = "PREV_REL_REV_NO";
            this.gcolPREV_REL_REV_NO.Name = "gcolPREV_REL_REV_NO";
            this.gcolPREV_REL_REV_NO.OptionsColumn.AllowEdit = false;
            // 
            // gcolLEB
            // 
            resources.ApplyResources(this.gcolLEB, "gcolLEB");
            this.gcolLEB.FieldName = "LAST_EDITED_BY";
            this.gcolLEB.Name = "gcolLEB";
            this.gcolLEB.OptionsColumn.AllowEdit = false;
            // 
            // gcolLEO
            // 
            resources.ApplyResources(this.gcolLEO, "gcolLEO");
            this.gcolLEO.FieldName = "LAST_EDITED_ON";
            this.gcolLEO.Name = "gcolLEO";
            this.gcolLEO.OptionsColumn.AllowEdit = false;
            // 
            // gcolTRANS_ID
            // 
            resources.ApplyResources(this.gcolTRANS_ID, "gcolTRANS_ID");
            this.gcolTRANS_ID.FieldName = "TRANS_ID";
            this.gcolTRANS_ID.Name = "gcolTRANS_ID";
            this.gcolTRANS_ID.OptionsColumn.AllowEdit = false;
            this.gcolTRANS_ID.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcolIDOC_ID
            // 
            resources.ApplyResources(this.gcolIDOC_ID, "gcolIDOC_ID");
            this.gcolIDOC_ID.FieldName = "IDOC_ID";
            this.gcolIDOC_ID.Name = "gcolIDOC_ID";
            this.gcolIDOC_ID.OptionsColumn.AllowEdit = false;
            this.gcolIDOC_ID.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcolQUEUE_ID
            // 
            resources.ApplyResources(this.gcolQUEUE_ID, "gcolQUEUE_ID");
            this.gcolQUEUE_ID.FieldName = "QUEUE_ID";
            this.gcolQUEUE_ID.Name = "gcolQUEUE_ID";
            this.gcolQUEUE_ID.OptionsColumn.AllowEdit = false;
            this.gcolQUEUE_ID.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcolDOC_REV
            // 
            resources.ApplyResources(this.gcolDOC_REV, "gcolDOC_REV");
            this.gcolDOC_REV.FieldName = "DOC_REV_NO";
            this.gcolDOC_REV.Name = "gcolDOC_REV";
            this.gcolDOC_REV.OptionsColumn.AllowEdit = false;
            this.gcolDOC_REV.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcolCLIENT_DOC_NO
            // 
            resources.ApplyResources(this.gcolCLIENT_DOC_NO, "gcolCLIENT_DOC_NO");
            this.gcolCLIENT_DOC_NO.FieldName = CUSTOM_CLIENT_DOC_NO_NAME;
            this.gcolCLIENT_DOC_NO.Name = "gcolCLIENT_DOC_NO";
            this.gcolCLIENT_DOC_NO.OptionsColumn.AllowEdit = false;
            // 
            // gcolVENDOR_DOC_NO
            // 
            resources.ApplyResources(this.gcolVENDOR_DOC_NO, "gcolVENDOR_DOC_NO");
            this.gcolVENDOR_DOC_NO.FieldName = "VENDOR_DOC_NO";
            this.gcolVENDOR_DOC_NO.Name = "gcolVENDOR_DOC_NO";
            this.gcolVENDOR_DOC_NO.OptionsColumn.AllowEdit = false;
            // 
            // gcolSL_NO
            // 
            resources.ApplyResources(this.gcolSL_NO, "gcolSL_NO");
            this.gcolSL_NO.FieldName = "SL_NO";
            this.gcolSL_NO.Name = "gcolSL_NO";
            this.gcolSL_NO.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gridColumn26
            // 
            resources.ApplyResources(this.gridColumn26, "gridColumn26");
            this.gridColumn26.FieldName = "FILE_ID";
            this.gridColumn26.Name = "gridColumn26";
            this.gridColumn26.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gridColumn27
            // 
            resources.ApplyResources(this.gridColumn27, "gridColumn27");
            this.gridColumn27.FieldName = "ORIGINAL_F_NAME";
            this.gridColumn27.Name = "gridColumn27";
            this.gridColumn27.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcolEATNumber
            // 
            resources.ApplyResources(this.gcolEATNumber, "gcolEATNumber");
            this.gcolEATNumber.FieldName = "EXT_AGENCY_TRN_NO";
            this.gcolEATNumber.Name = "gcolEATNumber";
            // 
            // gcolERBDate
            // 
            resources.ApplyResources(this.gcolERBDate, "gcolERBDate");
            this.gcolERBDate.FieldName = "EXT_AGENCY_TRN_RCPT_DATE";
            this.gcolERBDate.Name = "gcolERBDate";
            // 
            // gcolExpRecvBackDate
            // 
            resources.ApplyResources(this.gcolExpRecvBackDate, "gcolExpRecvBackDate");
            this.gcolExpRecvBackDate.ColumnEdit = this.ricExpRecvDate1;
            this.gcolExpRecvBackDate.FieldName = "EXPECTED_RCPT_DATE";
            this.gcolExpRecvBackDate.Name = "gcolExpRecvBackDate";
            // 
            // ricExpRecvDate1
            // 
            resources.ApplyResources(this.ricExpRecvDate1, "ricExpRecvDate1");
            this.ricExpRecvDate1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ricExpRecvDate1.Buttons"))))});
            this.ricExpRecvDate1.DisplayFormat.FormatString = "dd-MM-yyyy HH:mm";
            this.ricExpRecvDate1.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.ricExpRecvDate1.EditFormat.FormatString = "dd-MM-yyyy HH:mm";
            this.ricExpRecvDate1.EditFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.ricExpRecvDate1.Mask.EditMask = resources.GetString("ricExpRecvDate1.Mask.EditMask");
            this.ricExpRecvDate1.Name = "ricExpRecvDate1";
            this.ricExpRecvDate1.VistaTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.ricExpRecvDate1.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.ricExpRecvDate1_EditValueChanging);
            // 
            // gcolTEMP_LCS_USER_REV_NO
            // 
            resources.ApplyResources(this.gcolTEMP_LCS_USER_REV_NO, "gcolTEMP_LCS_USER_REV_NO");
            this.gcolTEMP_LCS_USER_REV_NO.FieldName = "TEMP_LCS_USER_REV_NO";
            this.gcolTEMP_LCS_USER_REV_NO.Name = "gcolTEMP_LCS_USER_REV_NO";
            this.gcolTEMP_LCS_USER_REV_NO.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcolIS_LCS_USER_REV_NO_OVERRIDEN
            // 
            resources.ApplyResources(this.gcolIS_LCS_USER_REV_NO_OVERRIDEN, "gcolIS_LCS_USER_REV_NO_OVERRIDEN");
            this.gcolIS_LCS_USER_REV_NO_OVERRIDEN.FieldName = "IS_LCS_USER_REV_NO_OVERRIDEN";
            this.gcolIS_LCS_USER_REV_NO_OVERRIDEN.Name = "gcolIS_LCS_USER_REV_NO_OVERRIDEN";
            this.gcolIS_LCS_USER_REV_NO_OVERRIDEN.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcolOVERRIDEN_BY
            // 
            resources.ApplyResources(this.gcolOVERRIDEN_BY, "gcolOVERRIDEN_BY");
            this.gcolOVERRIDEN_BY.FieldName = "OVERRIDEN_BY";
            this.gcolOVERRIDEN_BY.Name = "gcolOVERRIDEN_BY";
            this.gcolOVERRIDEN_BY.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcolOriginType
            // 
            resources.ApplyResources(this.gcolOriginType, "gcolOriginType");
            this.gcolOriginType.FieldName = "ORIGIN_TYPE";
            this.gcolOriginType.Name = "gcolOriginType";
            this.gcolOriginType.OptionsColumn.AllowEdit = false;
            this.gcolOriginType.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcolOriginName
            // 
            resources.ApplyResources(this.gcolOriginName, "gcolOriginName");
            this.gcolOriginName.FieldName = "ORIGIN_NAME";
            this.gcolOriginName.Name = "gcolOriginName";
            this.gcolOriginName.OptionsColumn.AllowEdit = false;
            // 
            // gcolExpectedRcDate
            // 
            resources.ApplyResources(this.gcolExpectedRcDate, "gcolExpectedRcDate");
            this.gcolExpectedRcDate.ColumnEdit = this.ricExpRecvDate1;
            this.gcolExpectedRcDate.FieldName = "EXPECTED_RECEIVE_BACK_DATE";
            this.gcolExpectedRcDate.Name = "gcolExpectedRcDate";
            // 
            // gclExistingUserRevNo
            // 
            resources.ApplyResources(this.gclExistingUserRevNo, "gclExistingUserRevNo");
            this.gclExistingUserRevNo.FieldName = "EXT_LCS_USER_REV_NO";
            this.gclExistingUserRevNo.Name = "gclExistingUserRevNo";
            this.gclExistingUserRevNo.OptionsColumn.AllowEdit = false;
            this.gclExistingUserRevNo.OptionsColumn.ReadOnly = true;
            // 
            // gcIsNew
            // 
            resources.ApplyResources(this.gcIsNew, "gcIsNew");
            this.gcIsNew.FieldName = "IS_NEWLY_ADDED";
            this.gcIsNew.Name = "gcIsNew";
            this.gcIsNew.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gcIsNew.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcLCS_User_Rev_No_Status
            // 
            this.gcLCS_User_Rev_No_Status.FieldName = "USER_REV_NO_STATUS";
            this.gcLCS_User_Rev_No_Status.Name = "gcLCS_User_Rev_No_Status";
            this.gcLCS_User_Rev_No_Status.OptionsColumn.AllowEdit = false;
            this.gcLCS_User_Rev_No_Status.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcDocStatus
            // 
            resources.ApplyResources(this.gcDocStatus, "gcDocStatus");
            this.gcDocStatus.FieldName = "DOC_STATUS_DESC";
            this.gcDocStatus.Name = "gcDocStatus";
            this.gcDocStatus.OptionsColumn.AllowEdit = false;
            // 
            // gcInternalStatusCode
            // 
            resources.ApplyResources(this.gcInternalStatusCode, "gcInternalStatusCode");
            this.gcInternalStatusCode.FieldName = "INT_APPR_STATUS_CODE";
            this.gcInternalStatusCode.Name = "gcInternalStatusCode";
            this.gcInternalStatusCode.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // repInternalStatus1
            // 
            resources.ApplyResources(this.repInternalStatus1, "repInternalStatus1");
            this.repInternalStatus1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repInternalStatus1.Buttons"))))});
            this.repInternalStatus1.Name = "repInternalStatus1";
            // 
            // repositoryItemMemoExEdit1
            // 
            resources.ApplyResources(this.repositoryItemMemoExEdit1, "repositoryItemMemoExEdit1");
            this.repositoryItemMemoExEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemMemoExEdit1.Buttons"))))});
            this.repositoryItemMemoExEdit1.Name = "repositoryItemMemoExEdit1";
            this.repositoryItemMemoExEdit1.ReadOnly = true;
            this.repositoryItemMemoExEdit1.ShowIcon = false;
            // 
            // tsTrans_Document
            // 
            this.tsTrans_Document.BackColor = System.Drawing.SystemColors.Control;
            this.tsTrans_Document.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmdAI,
            this.toolStripSeparator16,
            this.cmdDI,
            this.toolStripSeparator15,
            this.tlcAdvanced});
            resources.ApplyResources(this.tsTrans_Document, "tsTrans_Document");
            this.tsTrans_Document.Name = "tsTrans_Document";
            // 
            // cmdAI
            // 
            this.cmdAI.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmdExtFromWrench,
            this.cmdNew,
            this.cmdFromWorkspace,
            this.cmdDocSearch});
            resources.ApplyResources(this.cmdAI, "cmdAI");
            this.cmdAI.Name = "cmdAI";
            this.cmdAI.Click += new System.EventHandler(this.cmdAI_Click);
            // 
            // cmdExtFromWrench
            // 
            this.cmdExtFromWrench.Name = "cmdExtFromWrench";
            resources.ApplyResources(this.cmdExtFromWrench, "cmdExtFromWrench");
            this.cmdExtFromWrench.Click += new System.EventHandler(this.cmdExtFromWrench_Click);
            // 
            // cmdNew
            // 
            this.cmdNew.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmdSingleDoc,
            this.cmdMultipleDoc});
            this.cmdNew.Name = "cmdNew";
            resources.ApplyResources(this.cmdNew, "cmdNew");
            // 
            // cmdSingleDoc
            // 
            this.cmdSingleDoc.Name = "cmdSingleDoc";
            resources.ApplyResources(this.cmdSingleDoc, "cmdSingleDoc");
            this.cmdSingleDoc.Click += new System.EventHandler(this.cmdSingleDoc_Click);
            // 
            // cmdMultipleDoc
            // 
            this.cmdMultipleDoc.Name = "cmdMultipleDoc";
            resources.ApplyResources(this.cmdMultipleDoc, "cmdMultipleDoc");
            this.cmdMultipleDoc.Click += new System.EventHandler(this.cmdMultipleDoc_Click);
            // 
            // cmdFromWorkspace
            // 
            this.cmdFromWorkspace.Name = "cmdFromWorkspace";
            resources.ApplyResources(this.cmdFromWorkspace, "cmdFromWorkspace");
            this.cmdFromWorkspace.Click += new System.EventHandler(this.cmdFromWorkspace_Click);
            // 
            // cmdDocSearch
            // 
            this.cmdDocSearch.Name = "cmdDocSearch";
            resources.ApplyResources(this.cmdDocSearch, "cmdDocSearch");
            this.cmdDocSearch.Click += new System.EventHandler(this.cmdDocSearch_Click);
            // 
            // toolStripSeparator16
            // 
            this.toolStripSeparator16.Name = "toolStripSeparator16";
            resources.ApplyResources(this.toolStripSeparator16, "toolStripSeparator16");
            // 
            // cmdDI
            // 
            resources.ApplyResources(this.cmdDI, "cmdDI");
            this.cmdDI.Name = "cmdDI";
            this.cmdDI.Click += new System.EventHandler(this.cmdDI_Click);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            resources.ApplyResources(this.toolStripSeparator15, "toolStripSeparator15");
            // 
            // tlcAdvanced
            // 
            this.tlcAdvanced.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tlccolumnChooser,
            this.tlcfilter});
            resources.ApplyResources(this.tlcAdvanced, "tlcAdvanced");
            this.tlcAdvanced.Name = "tlcAdvanced";
            // 
            // tlccolumnChooser
            // 
            this.tlccolumnChooser.Name = "tlccolumnChooser";
            resources.ApplyResources(this.tlccolumnChooser, "tlccolumnChooser");
            this.tlccolumnChooser.Click += new System.EventHandler(this.tlccolumnChooser_Click);
            // 
            // tlcfilter
            // 
            this.tlcfilter.Name = "tlcfilter";
            resources.ApplyResources(this.tlcfilter, "tlcfilter");
            this.tlcfilter.Click += new System.EventHandler(this.tlcfilter_Click);
            // 
            // nbgTransmittalReport
            // 
            resources.ApplyResources(this.nbgTransmittalReport, "nbgTransmittalReport");
            this.nbgTransmittalReport.ControlContainer = this.navBarGroupControlContainer1;
            this.nbgTransmittalReport.Expanded = true;
            this.nbgTransmittalReport.GroupClientHeight = 56;
            this.nbgTransmittalReport.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.nbgTransmittalReport.Name = "nbgTransmittalReport";
            // 
            // nbgTransmittalAttachments
            // 
            resources.ApplyResources(this.nbgTransmittalAttachments, "nbgTransmittalAttachments");
            this.nbgTransmittalAttachments.ControlContainer = this.navBarGroupControlContainer3;
            this.nbgTransmittalAttachments.Expanded = true;
            this.nbgTransmittalAttachments.GroupClientHeight = 52;
            this.nbgTransmittalAttachments.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.nbgTransmittalAttachments.Name = "nbgTransmittalAttachments";
            // 
            // nbgDocuments
            // 
            resources.ApplyResources(this.nbgDocuments, "nbgDocuments");
            this.nbgDocuments.ControlContainer = this.navBarGroupControlContainer5;
            this.nbgDocuments.Expanded = true;
            this.nbgDocuments.GroupClientHeight = 326;
            this.nbgDocuments.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.nbgDocuments.Name = "nbgDocuments";
            // 
            // mnuReport
            // 
            this.mnuReport.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiGenerateReport,
            this.tsmiAttachReport,
            this.tsmiDetach,
            this.toolStripSeparator9,
            this.tsmiCopy,
            this.tsmiView,
            this.toolStripSeparator10,
            this.tsmiCheckOutToVerify,
            this.tsmiCheckinVerifiedReport,
            this.tsmiStamp});
            this.mnuReport.Name = "contextMenuStrip1";
            resources.ApplyResources(this.mnuReport, "mnuReport");
            this.mnuReport.Opening += new System.ComponentModel.CancelEventHandler(this.mnuReport_Opening);
            // 
            // tsmiGenerateReport
            // 
            this.tsmiGenerateReport.Name = "tsmiGenerateReport";
            resources.ApplyResources(this.tsmiGenerateReport, "tsmiGenerateReport");
            this.tsmiGenerateReport.Click += new System.EventHandler(this.tsmiGenerateReport_Click);
            // 
            // tsmiAttachReport
            // 
            this.tsmiAttachReport.Name = "tsmiAttachReport";
            resources.ApplyResources(this.tsmiAttachReport, "tsmiAttachReport");
            this.tsmiAttachReport.Click += new System.EventHandler(this.tsmiAttachReport_Click);
            // 
            // tsmiDetach
            // 
            this.tsmiDetach.Name = "tsmiDetach";
            resources.ApplyResources(this.tsmiDetach, "tsmiDetach");
            this.tsmiDetach.Click += new System.EventHandler(this.tsmiDetach_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
            // 
            // tsmiCopy
            // 
            this.tsmiCopy.Name = "tsmiCopy";
            resources.ApplyResources(this.tsmiCopy, "tsmiCopy");
            this.tsmiCopy.Click += new System.EventHandler(this.tsmiCopy_Click);
            // 
            // tsmiView
            // 
            this.tsmiView.Name = "tsmiView";
            resources.ApplyResources(this.tsmiView, "tsmiView");
            this.tsmiView.Click += new System.EventHandler(this.tsmiView_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
            // 
            // tsmiCheckOutToVerify
            // 
            this.tsmiCheckOutToVerify.Name = "tsmiCheckOutToVerify";
            resources.ApplyResources(this.tsmiCheckOutToVerify, "tsmiCheckOutToVerify");
            this.tsmiCheckOutToVerify.Click += new System.EventHandler(this.tsmiCheckOutToVerify_Click);
            // 
            // tsmiCheckinVerifiedReport
            // 
            this.tsmiCheckinVerifiedReport.Name = "tsmiCheckinVerifiedReport";
            resources.ApplyResources(this.tsmiCheckinVerifiedReport, "tsmiCheckinVerifiedReport");
            this.tsmiCheckinVerifiedReport.Click += new System.EventHandler(this.tsmiCheckinVerifiedReport_Click);
            // 
            // tsmiStamp
            // 
            this.tsmiStamp.Name = "tsmiStamp";
            resources.ApplyResources(this.tsmiStamp, "tsmiStamp");
            this.tsmiStamp.Click += new System.EventHandler(this.tsmiStamp_Click);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.navBarControlAddressDetails);
            this.Controls.Add(this.nbcTransmittalDetails);
            this.Controls.Add(this.btnAttachExportedTrans);
            this.Controls.Add(this.tsTrans);
            this.Name = "frmTransmittal";
            this.ShowInTaskbar = false;
            this.Activated += new System.EventHandler(this.frmTransmittal_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmTransmittal_FormClosing);
            this.Load += new System.EventHandler(this.frmTransmittal_Load);
            this.VisibleChanged += new System.EventHandler(this.frmTransmittal_VisibleChanged);
            this.Resize += new System.EventHandler(this.frmTransmittal_Resize);
            this.btnAttachExportedTrans.ResumeLayout(false);
            this.btnAttachExportedTrans.PerformLayout();
            this.tsTrans.ResumeLayout(false);
            this.tsTrans.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nbcTransmittalDetails)).EndInit();
            this.nbcTransmittalDetails.ResumeLayout(false);
            this.navBarGroupControlContainer4.ResumeLayout(false);
            this.pnlNavigation.ResumeLayout(false);
            this.pnlNavigation.PerformLayout();
            this.gpboxTransDetailTop.ResumeLayout(false);
            this.gpboxTransDetailTop.PerformLayout();
            this.gpboxTransDetailsBottom.ResumeLayout(false);
            this.gpboxTransDetailsBottom.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.navBarControlAddressDetails)).EndInit();
            this.navBarControlAddressDetails.ResumeLayout(false);
            this.navBarGroupControlContainer2.ResumeLayout(false);
            this.pnlAddressDetails.ResumeLayout(false);
            this.tblLayoutAddressDetails.ResumeLayout(false);
            this.navBarGroupControlContainer1.ResumeLayout(false);
            this.navBarGroupControlContainer1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtlReport)).EndInit();
            this.tlsreport.ResumeLayout(false);
            this.tlsreport.PerformLayout();
            this.navBarGroupControlContainer3.ResumeLayout(false);
            this.navBarGroupControlContainer3.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtlAttachment)).EndInit();
            this.cmnuAttachment.ResumeLayout(false);
            this.tlsAttachmentsMenu.ResumeLayout(false);
            this.tlsAttachmentsMenu.PerformLayout();
            this.navBarGroupControlContainer5.ResumeLayout(false);
            this.navBarGroupControlContainer5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcTransDocs)).EndInit();
            this.mnuDocDet.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gvTransmittalDocs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ricRouteOnRelease1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ricboPrintSize1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repcboUserRevNo1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riSpinNoOfCopy1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiInternalStatusCode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repRemarks1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repAprReqDesc1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ricExpRecvDate1.VistaTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ricExpRecvDate1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repInternalStatus1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoExEdit1)).EndInit();
            this.tsTrans_Document.ResumeLayout(false);
            this.tsTrans_Document.PerformLayout();
            this.mnuReport.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
