/*
 * Builds the form's controls (grids, tree lists, nav bar panels, toolbars), loads their layout and
 * text from resources, and wires events to handlers.
 */
#region Namespace Refferences...

using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraNavBar;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList;
using System.Collections.Generic;
using System.Text;

#endregion

namespace Transmittal
{
    public partial class frmSubmittalTransmital : System.Windows.Forms.Form
    {
        /// <summary>
        /// Layout and grid initialization stay suspended while properties are set, then resume at
        /// the end so layout runs once.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSubmittalTransmital));
            DevExpress.XtraGrid.GridLevelNode gridLevelNode1 = new DevExpress.XtraGrid.GridLevelNode();
            DevExpress.XtraGrid.GridLevelNode gridLevelNode2 = new DevExpress.XtraGrid.GridLevelNode();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.txtToUers = new CustomizedControls.WRichTextBox();
            this.cmdTo = new System.Windows.Forms.Button();
            this.cmdCC = new System.Windows.Forms.Button();
            this.cmdDL = new System.Windows.Forms.Button();
            this.txtDisUser = new CustomizedControls.WRichTextBox();
            this.txtCCUsers = new CustomizedControls.WRichTextBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.grdSubmittal = new DevExpress.XtraGrid.GridControl();
            this.gvSubmittal = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcChek = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiSelect = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gcFileType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcFileName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcSubmittalDocType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpDocumentType = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.gcSubmittalDocTypeID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcDocNo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcDocDesc = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcSheetNo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcVendorDocumentNumber = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcClientDoc = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcRevNo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcUserRevNo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcVersionNo = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcUploadedOn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiDate = new DevExpress.XtraEditors.Repository.RepositoryItemDateEdit();
            this.gcUPLOADED_BY = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcRegisteredOn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcRegisteredBy = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcReplacedOn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcReplacedBy = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcFile_ID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcIdocId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcFile_URL = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcFilePath = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiMemo = new DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit();
            this.gcRemarks = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiRemarks = new DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit();
            this.ricboIcon = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.imlFileIcons = new System.Windows.Forms.ImageList();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.txtNoOfFiles = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.chkSel = new System.Windows.Forms.CheckBox();
            this.tsSubmittal_Files = new System.Windows.Forms.ToolStrip();
            this.tsbFroDisk = new System.Windows.Forms.ToolStripButton();
            this.tsbRemove = new System.Windows.Forms.ToolStripButton();
            this.tsbReplace = new System.Windows.Forms.ToolStripButton();
            this.tsbView = new System.Windows.Forms.ToolStripSplitButton();
            this.tsbViewSubFile = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbViewWrenchDoc = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbWrenchDocDetails = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbRegister = new System.Windows.Forms.ToolStripSplitButton();
            this.tsbRegisterNewDocument = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbReplaceExistingDocument = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbDownload = new System.Windows.Forms.ToolStripButton();
            this.tsbStopDownLoad = new System.Windows.Forms.ToolStripButton();
            this.tsddbExport = new System.Windows.Forms.ToolStripDropDownButton();
            this.tsmiEXCEL = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiHTML = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiPDF = new System.Windows.Forms.ToolStripMenuItem();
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
            this.navBarGroup4 = new DevExpress.XtraNavBar.NavBarGroup();
            this.navBarGroupControlContainer4 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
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
            this.txtDistri = new System.Windows.Forms.TextBox();
            this.cboTC = new System.Windows.Forms.ComboBox();
            this.txtLCS = new System.Windows.Forms.TextBox();
            this.mnuCopyOut = new System.Windows.Forms.ToolStripMenuItem();
            this.navBarGroup1 = new DevExpress.XtraNavBar.NavBarGroup();
            this.navBarGroupControlContainer6 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.xtlReport = new DevExpress.XtraTreeList.TreeList();
            this.xtlSubID = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.xtlOrigFileName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.xtlFile = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcFilePath = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlsreport = new System.Windows.Forms.ToolStrip();
            this.tlcAttachReport = new System.Windows.Forms.ToolStripButton();
            this.tlcDetach = new System.Windows.Forms.ToolStripButton();
            this.tlcview = new System.Windows.Forms.ToolStripButton();
            this.gpboxTransDetailsBottom = new System.Windows.Forms.GroupBox();
            this.label20 = new System.Windows.Forms.Label();
            this.txtSubmittedBy = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtCreatedBy = new System.Windows.Forms.TextBox();
            this.dtpSubmitted = new System.Windows.Forms.DateTimePicker();
            this.dtpCompletedOn = new System.Windows.Forms.DateTimePicker();
            this.label17 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.txtCompletedBy = new System.Windows.Forms.TextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.dtpCreatedOn = new System.Windows.Forms.DateTimePicker();
            this.label6 = new System.Windows.Forms.Label();
            this.navBarGroup2 = new DevExpress.XtraNavBar.NavBarGroup();
            this.navBarGroupControlContainer7 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.gpboxTransDetailTop = new System.Windows.Forms.GroupBox();
            this.label16 = new System.Windows.Forms.Label();
            this.txtTransimttalReference = new System.Windows.Forms.TextBox();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.txtOrderNo = new System.Windows.Forms.TextBox();
            this.btnOrderRemove = new System.Windows.Forms.Button();
            this.btnClearSubType = new System.Windows.Forms.Button();
            this.cmdSubmittalType = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.txtStatus = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.cmdOrderNo = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.txtSumbittalType = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtSubmittalNo = new System.Windows.Forms.TextBox();
            this.btnGenerateSubmittalNo = new System.Windows.Forms.Button();
            this.navBarGroup3 = new DevExpress.XtraNavBar.NavBarGroup();
            this.navBarGroupControlContainer8 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.panel2 = new System.Windows.Forms.Panel();
            this.navBarControl2 = new DevExpress.XtraNavBar.NavBarControl();
            this.navBarGroup5 = new DevExpress.XtraNavBar.NavBarGroup();
            this.navBarGroupControlContainer1 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.navBarControl1 = new DevExpress.XtraNavBar.NavBarControl();
            this.navBarGroupControlContainer2 = new DevExpress.XtraNavBar.NavBarGroupControlContainer();
            this.grdCustom = new DevExpress.XtraGrid.GridControl();
            this.gvCustom = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcProperty = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcValue = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcMandatory = new DevExpress.XtraGrid.Columns.GridColumn();
            this.chkIsMandatory = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gcHasLov = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcCanView = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcCanEdit = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcDataType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcClassId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcCharId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcIsObsolete = new DevExpress.XtraGrid.Columns.GridColumn();
            this.riTextEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.riNumberEdit = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.riDateEdit = new DevExpress.XtraEditors.Repository.RepositoryItemDateEdit();
            this.riButtonEdit = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.rpiComboAuto = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.gridView3 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.navBarGroup6 = new DevExpress.XtraNavBar.NavBarGroup();
            this.mnuView = new System.Windows.Forms.ToolStripMenuItem();
            this.tsTrans = new System.Windows.Forms.ToolStrip();
            this.tsbNew = new System.Windows.Forms.ToolStripButton();
            this.tsbOpen = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbEdit = new System.Windows.Forms.ToolStripButton();
            this.tsbSave = new System.Windows.Forms.ToolStripButton();
            this.tsbDelete = new System.Windows.Forms.ToolStripButton();
            this.tsbSubmit = new System.Windows.Forms.ToolStripButton();
            this.tsbComplete = new System.Windows.Forms.ToolStripButton();
            this.tbsClear = new System.Windows.Forms.ToolStripButton();
            this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
            this.tsbExit = new System.Windows.Forms.ToolStripButton();
            this.tsbHelp = new System.Windows.Forms.ToolStripButton();
            this.tsbClose = new System.Windows.Forms.ToolStripButton();
            this.tsbRestore = new System.Windows.Forms.ToolStripButton();
            this.tsbMinimise = new System.Windows.Forms.ToolStripButton();
            this.mnuDocDet = new System.Windows.Forms.ContextMenuStrip();
            this.rpiComboWrench = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdSubmittal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvSubmittal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiSelect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpDocumentType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiDate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiDate.VistaTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiMemo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiRemarks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ricboIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.panel4.SuspendLayout();
            this.panel6.SuspendLayout();
            this.tsSubmittal_Files.SuspendLayout();
            this.mnuReport.SuspendLayout();
            this.navBarGroupControlContainer4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtlAttachment)).BeginInit();
            this.cmnuAttachment.SuspendLayout();
            this.tlsAttachmentsMenu.SuspendLayout();
            this.navBarGroupControlContainer6.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtlReport)).BeginInit();
            this.tlsreport.SuspendLayout();
            this.gpboxTransDetailsBottom.SuspendLayout();
            this.navBarGroupControlContainer7.SuspendLayout();
            this.gpboxTransDetailTop.SuspendLayout();
            this.navBarGroupControlContainer8.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.navBarControl2)).BeginInit();
            this.navBarControl2.SuspendLayout();
            this.navBarGroupControlContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.navBarControl1)).BeginInit();
            this.navBarControl1.SuspendLayout();
            this.navBarGroupControlContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdCustom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvCustom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkIsMandatory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riTextEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riNumberEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riDateEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riDateEdit.VistaTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riButtonEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiComboAuto)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView3)).BeginInit();
            this.tsTrans.SuspendLayout();
            this.mnuDocDet.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rpiComboWrench)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.groupBox1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panel1);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.tsSubmittal_Files);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tableLayoutPanel2);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.txtToUers, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.cmdTo, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.cmdCC, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.cmdDL, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.txtDisUser, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.txtCCUsers, 1, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // txtToUers
            // 
            this.txtToUers.DisplayMember = "";
            resources.ApplyResources(this.txtToUers, "txtToUers");
            this.txtToUers.HookedKeys = ((System.Collections.Generic.List<System.Windows.Forms.Keys>)(resources.GetObject("txtToUers.HookedKeys")));
            this.txtToUers.KeySeparator = ";";
            this.txtToUers.Name = "txtToUers";
            this.txtToUers.ParentControl = null;
            this.txtToUers.SuggestionBoxLeft = 10;
            this.txtToUers.SuggestionBoxWidth = 0;
            this.txtToUers.ValueMember = "";
            this.txtToUers.TextChanged += new System.EventHandler(this.txtToUers_TextChanged);
            // 
            // cmdTo
            // 
            resources.ApplyResources(this.cmdTo, "cmdTo");
            this.cmdTo.Name = "cmdTo";
            this.cmdTo.Click += new System.EventHandler(this.cmdTo_Click);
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
            // txtDisUser
            // 
            this.txtDisUser.DisplayMember = "";
            resources.ApplyResources(this.txtDisUser, "txtDisUser");
            this.txtDisUser.HookedKeys = ((System.Collections.Generic.List<System.Windows.Forms.Keys>)(resources.GetObject("txtDisUser.HookedKeys")));
            this.txtDisUser.KeySeparator = ";";
            this.txtDisUser.Name = "txtDisUser";
            this.txtDisUser.ParentControl = null;
            this.txtDisUser.SuggestionBoxLeft = 10;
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
            this.txtCCUsers.SuggestionBoxLeft = 10;
            this.txtCCUsers.SuggestionBoxWidth = 0;
            this.txtCCUsers.ValueMember = "";
            this.txtCCUsers.TextChanged += new System.EventHandler(this.txtCCUsers_TextChanged);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.panel5);
            this.panel3.Controls.Add(this.panel4);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.grdSubmittal);
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // grdSubmittal
            // 
            resources.ApplyResources(this.grdSubmittal, "grdSubmittal");
            gridLevelNode1.RelationName = "Level1";
            this.grdSubmittal.LevelTree.Nodes.AddRange(new DevExpress.XtraGrid.GridLevelNode[] {
            gridLevelNode1});
            this.grdSubmittal.MainView = this.gvSubmittal;
            this.grdSubmittal.Name = "grdSubmittal";
            this.grdSubmittal.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rpiDate,
            this.rpiMemo,
            this.rpiRemarks,
            this.ricboIcon,
            this.rpiSelect,
            this.rpDocumentType});
            this.grdSubmittal.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvSubmittal,
            this.gridView1});
            this.grdSubmittal.Click += new System.EventHandler(this.grdSubmittal_Click);
            // 
            // gvSubmittal
            // 
            this.gvSubmittal.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcChek,
            this.gcFileType,
            this.gcFileName,
            this.gcSubmittalDocType,
            this.gcSubmittalDocTypeID,
            this.gcDocNo,
            this.gcDocDesc,
            this.gcSheetNo,
            this.gcVendorDocumentNumber,
            this.gcClientDoc,
            this.gcRevNo,
            this.gcUserRevNo,
            this.gcVersionNo,
            this.gcUploadedOn,
            this.gcUPLOADED_BY,
            this.gcRegisteredOn,
            this.gcRegisteredBy,
            this.gcReplacedOn,
            this.gcReplacedBy,
            this.gcFile_ID,
            this.gcIdocId,
            this.gcFile_URL,
            this.gcFilePath,
            this.gcRemarks});
            this.gvSubmittal.CustomizationFormBounds = new System.Drawing.Rectangle(436, 500, 216, 178);
            this.gvSubmittal.GridControl = this.grdSubmittal;
            this.gvSubmittal.GroupCount = 1;
            resources.ApplyResources(this.gvSubmittal, "gvSubmittal");
            this.gvSubmittal.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
            new DevExpress.XtraGrid.GridGroupSummaryItem((DevExpress.Data.SummaryItemType)(resources.GetObject("gvSubmittal.GroupSummary")), resources.GetString("gvSubmittal.GroupSummary1"), ((DevExpress.XtraGrid.Columns.GridColumn)(resources.GetObject("gvSubmittal.GroupSummary2"))), resources.GetString("gvSubmittal.GroupSummary3"))});
            this.gvSubmittal.Name = "gvSubmittal";
            this.gvSubmittal.OptionsView.ColumnAutoWidth = false;
            this.gvSubmittal.OptionsView.ShowAutoFilterRow = true;
            this.gvSubmittal.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.gcFileType, DevExpress.Data.ColumnSortOrder.Ascending),
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.gcSubmittalDocType, DevExpress.Data.ColumnSortOrder.Ascending),
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.gcSubmittalDocTypeID, DevExpress.Data.ColumnSortOrder.Ascending)});
            this.gvSubmittal.CustomDrawColumnHeader += new DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventHandler(this.gvSubmittal_CustomDrawColumnHeader);
            this.gvSubmittal.CustomDrawGroupRow += new DevExpress.XtraGrid.Views.Base.RowObjectCustomDrawEventHandler(this.gvSubmittal_CustomDrawGroupRow);
            this.gvSubmittal.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gvSubmittal_CellValueChanged);
            this.gvSubmittal.ValidateRow += new DevExpress.XtraGrid.Views.Base.ValidateRowEventHandler(this.gvSubmittal_ValidateRow);
            this.gvSubmittal.DoubleClick += new System.EventHandler(this.gvSubmittal_DoubleClick);
            // 
            // gcChek
            // 
            resources.ApplyResources(this.gcChek, "gcChek");
            this.gcChek.ColumnEdit = this.rpiSelect;
            this.gcChek.FieldName = "CHK";
            this.gcChek.Name = "gcChek";
            this.gcChek.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gcChek.OptionsColumn.AllowMove = false;
            this.gcChek.OptionsColumn.AllowSize = false;
            // 
            // rpiSelect
            // 
            resources.ApplyResources(this.rpiSelect, "rpiSelect");
            this.rpiSelect.Name = "rpiSelect";
            this.rpiSelect.ValueChecked = 1;
            this.rpiSelect.ValueUnchecked = 0;
            this.rpiSelect.Click += new System.EventHandler(this.rpiSelect_Click);
            this.rpiSelect.Validating += new System.ComponentModel.CancelEventHandler(this.rpiSelect_Validating);
            // 
            // gcFileType
            // 
            resources.ApplyResources(this.gcFileType, "gcFileType");
            this.gcFileType.FieldName = "FILE_TYPE";
            this.gcFileType.Name = "gcFileType";
            this.gcFileType.OptionsColumn.AllowEdit = false;
            this.gcFileType.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.True;
            // 
            // gcFileName
            // 
            resources.ApplyResources(this.gcFileName, "gcFileName");
            this.gcFileName.FieldName = "ORIGINAL_F_NAME";
            this.gcFileName.Name = "gcFileName";
            this.gcFileName.OptionsColumn.AllowEdit = false;
            this.gcFileName.OptionsColumn.AllowMove = false;
            this.gcFileName.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
            this.gcFileName.OptionsColumn.ReadOnly = true;
            // 
            // gcSubmittalDocType
            // 
            resources.ApplyResources(this.gcSubmittalDocType, "gcSubmittalDocType");
            this.gcSubmittalDocType.ColumnEdit = this.rpDocumentType;
            this.gcSubmittalDocType.FieldName = "DOC_TYPE";
            this.gcSubmittalDocType.Name = "gcSubmittalDocType";
            this.gcSubmittalDocType.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.True;
            this.gcSubmittalDocType.OptionsColumn.ReadOnly = true;
            // 
            // rpDocumentType
            // 
            resources.ApplyResources(this.rpDocumentType, "rpDocumentType");
            this.rpDocumentType.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.rpDocumentType.Name = "rpDocumentType";
            this.rpDocumentType.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.rpDocumentType_ButtonClick);
            // 
            // gcSubmittalDocTypeID
            // 
            resources.ApplyResources(this.gcSubmittalDocTypeID, "gcSubmittalDocTypeID");
            this.gcSubmittalDocTypeID.FieldName = "DOC_TYPE_ID";
            this.gcSubmittalDocTypeID.Name = "gcSubmittalDocTypeID";
            this.gcSubmittalDocTypeID.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.True;
            this.gcSubmittalDocTypeID.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcDocNo
            // 
            resources.ApplyResources(this.gcDocNo, "gcDocNo");
            this.gcDocNo.FieldName = "DOC_NO";
            this.gcDocNo.Name = "gcDocNo";
            this.gcDocNo.OptionsColumn.AllowEdit = false;
            this.gcDocNo.OptionsColumn.ReadOnly = true;
            // 
            // gcDocDesc
            // 
            resources.ApplyResources(this.gcDocDesc, "gcDocDesc");
            this.gcDocDesc.FieldName = "DOC_DESCRIPTION";
            this.gcDocDesc.Name = "gcDocDesc";
            this.gcDocDesc.OptionsColumn.ReadOnly = true;
            // 
            // gcSheetNo
            // 
            resources.ApplyResources(this.gcSheetNo, "gcSheetNo");
            this.gcSheetNo.FieldName = "SHEET_NO";
            this.gcSheetNo.Name = "gcSheetNo";
            this.gcSheetNo.OptionsColumn.ReadOnly = true;
            // 
            // gcVendorDocumentNumber
            // 
            resources.ApplyResources(this.gcVendorDocumentNumber, "gcVendorDocumentNumber");
            this.gcVendorDocumentNumber.FieldName = "VENDOR_DOC_NO";
            this.gcVendorDocumentNumber.Name = "gcVendorDocumentNumber";
            this.gcVendorDocumentNumber.OptionsColumn.ReadOnly = true;
            // 
            // gcClientDoc
            // 
            resources.ApplyResources(this.gcClientDoc, "gcClientDoc");
            this.gcClientDoc.FieldName = "CLIENT_DOC_NO";
            this.gcClientDoc.Name = "gcClientDoc";
            this.gcClientDoc.OptionsColumn.ReadOnly = true;
            // 
            // gcRevNo
            // 
            resources.ApplyResources(this.gcRevNo, "gcRevNo");
            this.gcRevNo.FieldName = "REV_NO_VALUE";
            this.gcRevNo.Name = "gcRevNo";
            this.gcRevNo.OptionsColumn.ReadOnly = true;
            // 
            // gcUserRevNo
            // 
            resources.ApplyResources(this.gcUserRevNo, "gcUserRevNo");
            this.gcUserRevNo.FieldName = "USER_REV_NO_VALUE";
            this.gcUserRevNo.Name = "gcUserRevNo";
            this.gcUserRevNo.OptionsColumn.ReadOnly = true;
            // 
            // gcVersionNo
            // 
            resources.ApplyResources(this.gcVersionNo, "gcVersionNo");
            this.gcVersionNo.FieldName = "VERSION_NO";
            this.gcVersionNo.Name = "gcVersionNo";
            this.gcVersionNo.OptionsColumn.ReadOnly = true;
            // 
            // gcUploadedOn
            // 
            resources.ApplyResources(this.gcUploadedOn, "gcUploadedOn");
            this.gcUploadedOn.ColumnEdit = this.rpiDate;
            this.gcUploadedOn.FieldName = "UPLOADED_ON";
            this.gcUploadedOn.Name = "gcUploadedOn";
            this.gcUploadedOn.OptionsColumn.ReadOnly = true;
            // 
            // rpiDate
            // 
            resources.ApplyResources(this.rpiDate, "rpiDate");
            this.rpiDate.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpiDate.Buttons"))))});
            this.rpiDate.Name = "rpiDate";
            this.rpiDate.ReadOnly = true;
            this.rpiDate.VistaTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            // 
            // gcUPLOADED_BY
            // 
            resources.ApplyResources(this.gcUPLOADED_BY, "gcUPLOADED_BY");
            this.gcUPLOADED_BY.FieldName = "UPLOADED_BY";
            this.gcUPLOADED_BY.Name = "gcUPLOADED_BY";
            this.gcUPLOADED_BY.OptionsColumn.ReadOnly = true;
            // 
            // gcRegisteredOn
            // 
            resources.ApplyResources(this.gcRegisteredOn, "gcRegisteredOn");
            this.gcRegisteredOn.ColumnEdit = this.rpiDate;
            this.gcRegisteredOn.FieldName = "REGISTERED_ON";
            this.gcRegisteredOn.Name = "gcRegisteredOn";
            this.gcRegisteredOn.OptionsColumn.ReadOnly = true;
            // 
            // gcRegisteredBy
            // 
            resources.ApplyResources(this.gcRegisteredBy, "gcRegisteredBy");
            this.gcRegisteredBy.FieldName = "REGISTERED_BY";
            this.gcRegisteredBy.Name = "gcRegisteredBy";
            this.gcRegisteredBy.OptionsColumn.ReadOnly = true;
            // 
            // gcReplacedOn
            // 
            resources.ApplyResources(this.gcReplacedOn, "gcReplacedOn");
            this.gcReplacedOn.DisplayFormat.FormatString = "dd-MM-yyyy hh:mm tt";
            this.gcReplacedOn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.gcReplacedOn.FieldName = "REPLACED_ON";
            this.gcReplacedOn.Name = "gcReplacedOn";
            this.gcReplacedOn.OptionsColumn.AllowEdit = false;
            this.gcReplacedOn.OptionsColumn.ReadOnly = true;
            // 
            // gcReplacedBy
            // 
            resources.ApplyResources(this.gcReplacedBy, "gcReplacedBy");
            this.gcReplacedBy.FieldName = "REPLACED_BY";
            this.gcReplacedBy.Name = "gcReplacedBy";
            this.gcReplacedBy.OptionsColumn.AllowEdit = false;
            this.gcReplacedBy.OptionsColumn.ReadOnly = true;
            // 
            // gcFile_ID
            // 
            resources.ApplyResources(this.gcFile_ID, "gcFile_ID");
            this.gcFile_ID.FieldName = "SUBMITTAL_FILE_ID";
            this.gcFile_ID.Name = "gcFile_ID";
            this.gcFile_ID.OptionsColumn.AllowEdit = false;
            this.gcFile_ID.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcIdocId
            // 
            resources.ApplyResources(this.gcIdocId, "gcIdocId");
            this.gcIdocId.FieldName = "FILE_ID";
            this.gcIdocId.Name = "gcIdocId";
            this.gcIdocId.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcFile_URL
            // 
            resources.ApplyResources(this.gcFile_URL, "gcFile_URL");
            this.gcFile_URL.FieldName = "FILE_URL";
            this.gcFile_URL.Name = "gcFile_URL";
            this.gcFile_URL.OptionsColumn.AllowEdit = false;
            this.gcFile_URL.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcFilePath
            // 
            resources.ApplyResources(this.gcFilePath, "gcFilePath");
            this.gcFilePath.ColumnEdit = this.rpiMemo;
            this.gcFilePath.FieldName = "SOURCE_LOCATION";
            this.gcFilePath.Name = "gcFilePath";
            this.gcFilePath.OptionsColumn.AllowMove = false;
            this.gcFilePath.OptionsColumn.ReadOnly = true;
            // 
            // rpiMemo
            // 
            resources.ApplyResources(this.rpiMemo, "rpiMemo");
            this.rpiMemo.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpiMemo.Buttons"))))});
            this.rpiMemo.Name = "rpiMemo";
            this.rpiMemo.ReadOnly = true;
            this.rpiMemo.ShowIcon = false;
            // 
            // gcRemarks
            // 
            resources.ApplyResources(this.gcRemarks, "gcRemarks");
            this.gcRemarks.ColumnEdit = this.rpiRemarks;
            this.gcRemarks.FieldName = "REMARKS";
            this.gcRemarks.Name = "gcRemarks";
            // 
            // rpiRemarks
            // 
            resources.ApplyResources(this.rpiRemarks, "rpiRemarks");
            this.rpiRemarks.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpiRemarks.Buttons"))))});
            this.rpiRemarks.Name = "rpiRemarks";
            this.rpiRemarks.ShowIcon = false;
            // 
            // ricboIcon
            // 
            resources.ApplyResources(this.ricboIcon, "ricboIcon");
            this.ricboIcon.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ricboIcon.Buttons"))))});
            this.ricboIcon.Name = "ricboIcon";
            this.ricboIcon.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.SingleClick;
            this.ricboIcon.SmallImages = this.imlFileIcons;
            // 
            // imlFileIcons
            // 
            this.imlFileIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            resources.ApplyResources(this.imlFileIcons, "imlFileIcons");
            this.imlFileIcons.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.grdSubmittal;
            this.gridView1.Name = "gridView1";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.panel6);
            this.panel4.Controls.Add(this.chkSel);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.txtNoOfFiles);
            this.panel6.Controls.Add(this.label3);
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Name = "panel6";
            // 
            // txtNoOfFiles
            // 
            resources.ApplyResources(this.txtNoOfFiles, "txtNoOfFiles");
            this.txtNoOfFiles.Name = "txtNoOfFiles";
            this.txtNoOfFiles.ReadOnly = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // chkSel
            // 
            resources.ApplyResources(this.chkSel, "chkSel");
            this.chkSel.Name = "chkSel";
            this.chkSel.UseVisualStyleBackColor = true;
            this.chkSel.CheckedChanged += new System.EventHandler(this.chkSel_CheckedChanged);
            // 
            // tsSubmittal_Files
            // 
            this.tsSubmittal_Files.BackColor = System.Drawing.SystemColors.Control;
            this.tsSubmittal_Files.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbFroDisk,
            this.tsbRemove,
            this.tsbReplace,
            this.tsbView,
            this.tsbRegister,
            this.tsbDownload,
            this.tsbStopDownLoad,
            this.tsddbExport});
            resources.ApplyResources(this.tsSubmittal_Files, "tsSubmittal_Files");
            this.tsSubmittal_Files.Name = "tsSubmittal_Files";
            // 
            // tsbFroDisk
            // 
            resources.ApplyResources(this.tsbFroDisk, "tsbFroDisk");
            this.tsbFroDisk.Name = "tsbFroDisk";
            this.tsbFroDisk.Click += new System.EventHandler(this.tsbFroDisk_Click);
            // 
            // tsbRemove
            // 
            resources.ApplyResources(this.tsbRemove, "tsbRemove");
            this.tsbRemove.Name = "tsbRemove";
            this.tsbRemove.Click += new System.EventHandler(this.tsbRemove_Click);
            // 
            // tsbReplace
            // 
            this.tsbReplace.Image = global::Transmittal.Properties.Resources.Replace;
            resources.ApplyResources(this.tsbReplace, "tsbReplace");
            this.tsbReplace.Name = "tsbReplace";
            this.tsbReplace.Click += new System.EventHandler(this.tsbReplace_Click);
            // 
            // tsbView
            // 
            this.tsbView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbViewSubFile,
            this.tsbViewWrenchDoc,
            this.tsbWrenchDocDetails});
            resources.ApplyResources(this.tsbView, "tsbView");
            this.tsbView.Image = global::Transmittal.Properties.Resources.navBarItemView1;
            this.tsbView.Name = "tsbView";
            this.tsbView.ButtonClick += new System.EventHandler(this.tsbView_ButtonClick);
            // 
            // tsbViewSubFile
            // 
            this.tsbViewSubFile.Name = "tsbViewSubFile";
            resources.ApplyResources(this.tsbViewSubFile, "tsbViewSubFile");
            this.tsbViewSubFile.Click += new System.EventHandler(this.tsbViewSubFile_Click);
            // 
            // tsbViewWrenchDoc
            // 
            this.tsbViewWrenchDoc.Name = "tsbViewWrenchDoc";
            resources.ApplyResources(this.tsbViewWrenchDoc, "tsbViewWrenchDoc");
            this.tsbViewWrenchDoc.Click += new System.EventHandler(this.tsbViewWrenchDoc_Click);
            // 
            // tsbWrenchDocDetails
            // 
            this.tsbWrenchDocDetails.Name = "tsbWrenchDocDetails";
            resources.ApplyResources(this.tsbWrenchDocDetails, "tsbWrenchDocDetails");
            this.tsbWrenchDocDetails.Click += new System.EventHandler(this.tsbWrenchDocDetails_Click);
            // 
            // tsbRegister
            // 
            this.tsbRegister.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbRegisterNewDocument,
            this.tsbReplaceExistingDocument});
            resources.ApplyResources(this.tsbRegister, "tsbRegister");
            this.tsbRegister.Image = global::Transmittal.Properties.Resources.Register;
            this.tsbRegister.Name = "tsbRegister";
            // 
            // tsbRegisterNewDocument
            // 
            this.tsbRegisterNewDocument.Name = "tsbRegisterNewDocument";
            resources.ApplyResources(this.tsbRegisterNewDocument, "tsbRegisterNewDocument");
            this.tsbRegisterNewDocument.Click += new System.EventHandler(this.tsbRegisterNewDocument_Click);
            // 
            // tsbReplaceExistingDocument
            // 
            this.tsbReplaceExistingDocument.Name = "tsbReplaceExistingDocument";
            resources.ApplyResources(this.tsbReplaceExistingDocument, "tsbReplaceExistingDocument");
            this.tsbReplaceExistingDocument.Click += new System.EventHandler(this.tsbReplaceExistingDocument_Click);
            // 
            // tsbDownload
            // 
            this.tsbDownload.Image = global::Transmittal.Properties.Resources.Download;
            resources.ApplyResources(this.tsbDownload, "tsbDownload");
            this.tsbDownload.Name = "tsbDownload";
            this.tsbDownload.Click += new System.EventHandler(this.tsbDownload_Click);
            // 
            // tsbStopDownLoad
            // 
            resources.ApplyResources(this.tsbStopDownLoad, "tsbStopDownLoad");
            this.tsbStopDownLoad.Name = "tsbStopDownLoad";
            this.tsbStopDownLoad.Click += new System.EventHandler(this.tsbStopDownLoad_Click);
            // 
            // tsddbExport
            // 
            this.tsddbExport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiEXCEL,
            this.tsmiHTML,
            this.tsmiPDF});
            resources.ApplyResources(this.tsddbExport, "tsddbExport");
            this.tsddbExport.Name = "tsddbExport";
            // 
            // tsmiEXCEL
            // 
            this.tsmiEXCEL.Name = "tsmiEXCEL";
            resources.ApplyResources(this.tsmiEXCEL, "tsmiEXCEL");
            this.tsmiEXCEL.Click += new System.EventHandler(this.tsmiEXCEL_Click);
            // 
            // tsmiHTML
            // 
            this.tsmiHTML.Name = "tsmiHTML";
            resources.ApplyResources(this.tsmiHTML, "tsmiHTML");
            this.tsmiHTML.Click += new System.EventHandler(this.tsmiHTML_Click);
            // 
            // tsmiPDF
            // 
            this.tsmiPDF.Name = "tsmiPDF";
            resources.ApplyResources(this.tsmiPDF, "tsmiPDF");
            this.tsmiPDF.Click += new System.EventHandler(this.tsmiPDF_Click);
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
            // 
            // tsmiGenerateReport
            // 
            resources.ApplyResources(this.tsmiGenerateReport, "tsmiGenerateReport");
            this.tsmiGenerateReport.Name = "tsmiGenerateReport";
            // 
            // tsmiAttachReport
            // 
            resources.ApplyResources(this.tsmiAttachReport, "tsmiAttachReport");
            this.tsmiAttachReport.Name = "tsmiAttachReport";
            // 
            // tsmiDetach
            // 
            resources.ApplyResources(this.tsmiDetach, "tsmiDetach");
            this.tsmiDetach.Name = "tsmiDetach";
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
            // 
            // tsmiCopy
            // 
            resources.ApplyResources(this.tsmiCopy, "tsmiCopy");
            this.tsmiCopy.Name = "tsmiCopy";
            // 
            // tsmiView
            // 
            resources.ApplyResources(this.tsmiView, "tsmiView");
            this.tsmiView.Name = "tsmiView";
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
            // 
            // tsmiCheckOutToVerify
            // 
            resources.ApplyResources(this.tsmiCheckOutToVerify, "tsmiCheckOutToVerify");
            this.tsmiCheckOutToVerify.Name = "tsmiCheckOutToVerify";
            // 
            // tsmiCheckinVerifiedReport
            // 
            resources.ApplyResources(this.tsmiCheckinVerifiedReport, "tsmiCheckinVerifiedReport");
            this.tsmiCheckinVerifiedReport.Name = "tsmiCheckinVerifiedReport";
            // 
            // tsmiStamp
            // 
            resources.ApplyResources(this.tsmiStamp, "tsmiStamp");
            this.tsmiStamp.Name = "tsmiStamp";
            // 
            // navBarGroup4
            // 
            resources.ApplyResources(this.navBarGroup4, "navBarGroup4");
            this.navBarGroup4.ControlContainer = this.navBarGroupControlContainer4;
            this.navBarGroup4.GroupClientHeight = 200;
            this.navBarGroup4.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.navBarGroup4.Name = "navBarGroup4";
            this.navBarGroup4.Visible = false;
            // 
            // navBarGroupControlContainer4
            // 
            this.navBarGroupControlContainer4.Controls.Add(this.xtlAttachment);
            this.navBarGroupControlContainer4.Controls.Add(this.tlsAttachmentsMenu);
            this.navBarGroupControlContainer4.Controls.Add(this.txtDistri);
            this.navBarGroupControlContainer4.Controls.Add(this.cboTC);
            this.navBarGroupControlContainer4.Controls.Add(this.txtLCS);
            this.navBarGroupControlContainer4.Name = "navBarGroupControlContainer4";
            resources.ApplyResources(this.navBarGroupControlContainer4, "navBarGroupControlContainer4");
            // 
            // xtlAttachment
            // 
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
            // 
            // tsmiAttach
            // 
            resources.ApplyResources(this.tsmiAttach, "tsmiAttach");
            this.tsmiAttach.Name = "tsmiAttach";
            // 
            // tsmiAddWrenchDocument
            // 
            this.tsmiAddWrenchDocument.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiNewWrenchDocument,
            this.tsmiExistingWrenchDocument});
            resources.ApplyResources(this.tsmiAddWrenchDocument, "tsmiAddWrenchDocument");
            this.tsmiAddWrenchDocument.Name = "tsmiAddWrenchDocument";
            // 
            // tsmiNewWrenchDocument
            // 
            this.tsmiNewWrenchDocument.Name = "tsmiNewWrenchDocument";
            resources.ApplyResources(this.tsmiNewWrenchDocument, "tsmiNewWrenchDocument");
            // 
            // tsmiExistingWrenchDocument
            // 
            this.tsmiExistingWrenchDocument.Name = "tsmiExistingWrenchDocument";
            resources.ApplyResources(this.tsmiExistingWrenchDocument, "tsmiExistingWrenchDocument");
            // 
            // tsmiViewAttachment
            // 
            resources.ApplyResources(this.tsmiViewAttachment, "tsmiViewAttachment");
            this.tsmiViewAttachment.Name = "tsmiViewAttachment";
            // 
            // tsmiCopyAttachment
            // 
            resources.ApplyResources(this.tsmiCopyAttachment, "tsmiCopyAttachment");
            this.tsmiCopyAttachment.Name = "tsmiCopyAttachment";
            // 
            // tsmiDeleteAttachment
            // 
            resources.ApplyResources(this.tsmiDeleteAttachment, "tsmiDeleteAttachment");
            this.tsmiDeleteAttachment.Name = "tsmiDeleteAttachment";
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
            // 
            // tssbAddAttachment
            // 
            this.tssbAddAttachment.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiNewAttachment,
            this.tsmiExistingDocument});
            resources.ApplyResources(this.tssbAddAttachment, "tssbAddAttachment");
            this.tssbAddAttachment.Name = "tssbAddAttachment";
            // 
            // tsmiNewAttachment
            // 
            this.tsmiNewAttachment.Name = "tsmiNewAttachment";
            resources.ApplyResources(this.tsmiNewAttachment, "tsmiNewAttachment");
            // 
            // tsmiExistingDocument
            // 
            this.tsmiExistingDocument.Name = "tsmiExistingDocument";
            resources.ApplyResources(this.tsmiExistingDocument, "tsmiExistingDocument");
            // 
            // tlcViewAttachment
            // 
            resources.ApplyResources(this.tlcViewAttachment, "tlcViewAttachment");
            this.tlcViewAttachment.Name = "tlcViewAttachment";
            // 
            // tlcCopyAttachment
            // 
            resources.ApplyResources(this.tlcCopyAttachment, "tlcCopyAttachment");
            this.tlcCopyAttachment.Name = "tlcCopyAttachment";
            // 
            // tlcRemoveAttachment
            // 
            resources.ApplyResources(this.tlcRemoveAttachment, "tlcRemoveAttachment");
            this.tlcRemoveAttachment.Name = "tlcRemoveAttachment";
            // 
            // txtDistri
            // 
            resources.ApplyResources(this.txtDistri, "txtDistri");
            this.txtDistri.Name = "txtDistri";
            this.txtDistri.ReadOnly = true;
            // 
            // cboTC
            // 
            this.cboTC.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboTC, "cboTC");
            this.cboTC.Name = "cboTC";
            // 
            // txtLCS
            // 
            this.txtLCS.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            resources.ApplyResources(this.txtLCS, "txtLCS");
            this.txtLCS.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtLCS.Name = "txtLCS";
            this.txtLCS.ReadOnly = true;
            // 
            // mnuCopyOut
            // 
            resources.ApplyResources(this.mnuCopyOut, "mnuCopyOut");
            this.mnuCopyOut.Name = "mnuCopyOut";
            // 
            // navBarGroup1
            // 
            resources.ApplyResources(this.navBarGroup1, "navBarGroup1");
            this.navBarGroup1.ControlContainer = this.navBarGroupControlContainer6;
            this.navBarGroup1.Expanded = true;
            this.navBarGroup1.GroupClientHeight = 80;
            this.navBarGroup1.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.navBarGroup1.Name = "navBarGroup1";
            // 
            // navBarGroupControlContainer6
            // 
            this.navBarGroupControlContainer6.Controls.Add(this.groupBox2);
            this.navBarGroupControlContainer6.Name = "navBarGroupControlContainer6";
            resources.ApplyResources(this.navBarGroupControlContainer6, "navBarGroupControlContainer6");
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.tableLayoutPanel1);
            this.groupBox2.Controls.Add(this.tlsreport);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.xtlReport, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // xtlReport
            // 
            this.xtlReport.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.xtlSubID,
            this.xtlOrigFileName,
            this.xtlFile,
            this.tlcFilePath});
            resources.ApplyResources(this.xtlReport, "xtlReport");
            this.xtlReport.Name = "xtlReport";
            this.xtlReport.OptionsBehavior.Editable = false;
            this.xtlReport.OptionsMenu.EnableColumnMenu = false;
            this.xtlReport.OptionsMenu.EnableFooterMenu = false;
            this.xtlReport.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.xtlReport.OptionsView.ShowColumns = false;
            this.xtlReport.OptionsView.ShowIndicator = false;
            this.xtlReport.OptionsView.ShowRoot = false;
            // 
            // xtlSubID
            // 
            this.xtlSubID.FieldName = "SUBMITTAL_ID";
            this.xtlSubID.Name = "xtlSubID";
            this.xtlSubID.OptionsColumn.AllowEdit = false;
            this.xtlSubID.OptionsColumn.ReadOnly = true;
            this.xtlSubID.OptionsColumn.ShowInCustomizationForm = false;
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
            // tlcFilePath
            // 
            resources.ApplyResources(this.tlcFilePath, "tlcFilePath");
            this.tlcFilePath.FieldName = "File Path";
            this.tlcFilePath.Name = "tlcFilePath";
            // 
            // tlsreport
            // 
            this.tlsreport.BackColor = System.Drawing.SystemColors.ControlLight;
            this.tlsreport.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tlcAttachReport,
            this.tlcDetach,
            this.tlcview});
            resources.ApplyResources(this.tlsreport, "tlsreport");
            this.tlsreport.Name = "tlsreport";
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
            // tlcview
            // 
            resources.ApplyResources(this.tlcview, "tlcview");
            this.tlcview.Name = "tlcview";
            this.tlcview.Click += new System.EventHandler(this.tlcview_Click);
            // 
            // gpboxTransDetailsBottom
            // 
            this.gpboxTransDetailsBottom.Controls.Add(this.label20);
            this.gpboxTransDetailsBottom.Controls.Add(this.txtSubmittedBy);
            this.gpboxTransDetailsBottom.Controls.Add(this.label5);
            this.gpboxTransDetailsBottom.Controls.Add(this.txtCreatedBy);
            this.gpboxTransDetailsBottom.Controls.Add(this.dtpSubmitted);
            this.gpboxTransDetailsBottom.Controls.Add(this.dtpCompletedOn);
            this.gpboxTransDetailsBottom.Controls.Add(this.label17);
            this.gpboxTransDetailsBottom.Controls.Add(this.label18);
            this.gpboxTransDetailsBottom.Controls.Add(this.txtCompletedBy);
            this.gpboxTransDetailsBottom.Controls.Add(this.label19);
            this.gpboxTransDetailsBottom.Controls.Add(this.dtpCreatedOn);
            this.gpboxTransDetailsBottom.Controls.Add(this.label6);
            resources.ApplyResources(this.gpboxTransDetailsBottom, "gpboxTransDetailsBottom");
            this.gpboxTransDetailsBottom.Name = "gpboxTransDetailsBottom";
            this.gpboxTransDetailsBottom.TabStop = false;
            this.gpboxTransDetailsBottom.Enter += new System.EventHandler(this.gpboxTransDetailsBottom_Enter);
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.Name = "label20";
            // 
            // txtSubmittedBy
            // 
            resources.ApplyResources(this.txtSubmittedBy, "txtSubmittedBy");
            this.txtSubmittedBy.Name = "txtSubmittedBy";
            this.txtSubmittedBy.ReadOnly = true;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // txtCreatedBy
            // 
            resources.ApplyResources(this.txtCreatedBy, "txtCreatedBy");
            this.txtCreatedBy.Name = "txtCreatedBy";
            this.txtCreatedBy.ReadOnly = true;
            // 
            // dtpSubmitted
            // 
            resources.ApplyResources(this.dtpSubmitted, "dtpSubmitted");
            this.dtpSubmitted.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpSubmitted.Name = "dtpSubmitted";
            // 
            // dtpCompletedOn
            // 
            resources.ApplyResources(this.dtpCompletedOn, "dtpCompletedOn");
            this.dtpCompletedOn.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpCompletedOn.Name = "dtpCompletedOn";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // txtCompletedBy
            // 
            resources.ApplyResources(this.txtCompletedBy, "txtCompletedBy");
            this.txtCompletedBy.Name = "txtCompletedBy";
            this.txtCompletedBy.ReadOnly = true;
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            // 
            // dtpCreatedOn
            // 
            resources.ApplyResources(this.dtpCreatedOn, "dtpCreatedOn");
            this.dtpCreatedOn.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpCreatedOn.Name = "dtpCreatedOn";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // navBarGroup2
            // 
            resources.ApplyResources(this.navBarGroup2, "navBarGroup2");
            this.navBarGroup2.ControlContainer = this.navBarGroupControlContainer7;
            this.navBarGroup2.Expanded = true;
            this.navBarGroup2.GroupClientHeight = 200;
            this.navBarGroup2.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.navBarGroup2.Name = "navBarGroup2";
            // 
            // navBarGroupControlContainer7
            // 
            this.navBarGroupControlContainer7.Controls.Add(this.gpboxTransDetailTop);
            this.navBarGroupControlContainer7.Name = "navBarGroupControlContainer7";
            resources.ApplyResources(this.navBarGroupControlContainer7, "navBarGroupControlContainer7");
            // 
            // gpboxTransDetailTop
            // 
            this.gpboxTransDetailTop.Controls.Add(this.label16);
            this.gpboxTransDetailTop.Controls.Add(this.txtTransimttalReference);
            this.gpboxTransDetailTop.Controls.Add(this.txtDescription);
            this.gpboxTransDetailTop.Controls.Add(this.txtOrderNo);
            this.gpboxTransDetailTop.Controls.Add(this.btnOrderRemove);
            this.gpboxTransDetailTop.Controls.Add(this.btnClearSubType);
            this.gpboxTransDetailTop.Controls.Add(this.cmdSubmittalType);
            this.gpboxTransDetailTop.Controls.Add(this.label2);
            this.gpboxTransDetailTop.Controls.Add(this.txtStatus);
            this.gpboxTransDetailTop.Controls.Add(this.label15);
            this.gpboxTransDetailTop.Controls.Add(this.label14);
            this.gpboxTransDetailTop.Controls.Add(this.cmdOrderNo);
            this.gpboxTransDetailTop.Controls.Add(this.label7);
            this.gpboxTransDetailTop.Controls.Add(this.txtSumbittalType);
            this.gpboxTransDetailTop.Controls.Add(this.label1);
            this.gpboxTransDetailTop.Controls.Add(this.txtSubmittalNo);
            this.gpboxTransDetailTop.Controls.Add(this.btnGenerateSubmittalNo);
            resources.ApplyResources(this.gpboxTransDetailTop, "gpboxTransDetailTop");
            this.gpboxTransDetailTop.Name = "gpboxTransDetailTop";
            this.gpboxTransDetailTop.TabStop = false;
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // txtTransimttalReference
            // 
            resources.ApplyResources(this.txtTransimttalReference, "txtTransimttalReference");
            this.txtTransimttalReference.Name = "txtTransimttalReference";
            // 
            // txtDescription
            // 
            resources.ApplyResources(this.txtDescription, "txtDescription");
            this.txtDescription.Name = "txtDescription";
            // 
            // txtOrderNo
            // 
            resources.ApplyResources(this.txtOrderNo, "txtOrderNo");
            this.txtOrderNo.Name = "txtOrderNo";
            this.txtOrderNo.ReadOnly = true;
            // 
            // btnOrderRemove
            // 
            resources.ApplyResources(this.btnOrderRemove, "btnOrderRemove");
            this.btnOrderRemove.Name = "btnOrderRemove";
            this.btnOrderRemove.Click += new System.EventHandler(this.btnOrderRemove_Click);
            // 
            // btnClearSubType
            // 
            resources.ApplyResources(this.btnClearSubType, "btnClearSubType");
            this.btnClearSubType.Name = "btnClearSubType";
            this.btnClearSubType.Click += new System.EventHandler(this.btnClearSubType_Click);
            // 
            // cmdSubmittalType
            // 
            resources.ApplyResources(this.cmdSubmittalType, "cmdSubmittalType");
            this.cmdSubmittalType.Name = "cmdSubmittalType";
            this.cmdSubmittalType.Click += new System.EventHandler(this.cmdSubmittalType_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // txtStatus
            // 
            resources.ApplyResources(this.txtStatus, "txtStatus");
            this.txtStatus.Name = "txtStatus";
            this.txtStatus.ReadOnly = true;
            this.txtStatus.TabStop = false;
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // cmdOrderNo
            // 
            resources.ApplyResources(this.cmdOrderNo, "cmdOrderNo");
            this.cmdOrderNo.Name = "cmdOrderNo";
            this.cmdOrderNo.Click += new System.EventHandler(this.cmdOrderNo_Click);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // txtSumbittalType
            // 
            resources.ApplyResources(this.txtSumbittalType, "txtSumbittalType");
            this.txtSumbittalType.Name = "txtSumbittalType";
            this.txtSumbittalType.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtSubmittalNo
            // 
            resources.ApplyResources(this.txtSubmittalNo, "txtSubmittalNo");
            this.txtSubmittalNo.Name = "txtSubmittalNo";
            this.txtSubmittalNo.ReadOnly = true;
            // 
            // btnGenerateSubmittalNo
            // 
            resources.ApplyResources(this.btnGenerateSubmittalNo, "btnGenerateSubmittalNo");
            this.btnGenerateSubmittalNo.Name = "btnGenerateSubmittalNo";
            this.btnGenerateSubmittalNo.Click += new System.EventHandler(this.btnGenerateSubmittalNo_Click);
            // 
            // navBarGroup3
            // 
            resources.ApplyResources(this.navBarGroup3, "navBarGroup3");
            this.navBarGroup3.ControlContainer = this.navBarGroupControlContainer8;
            this.navBarGroup3.GroupClientHeight = 180;
            this.navBarGroup3.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.navBarGroup3.Name = "navBarGroup3";
            // 
            // navBarGroupControlContainer8
            // 
            this.navBarGroupControlContainer8.Controls.Add(this.gpboxTransDetailsBottom);
            this.navBarGroupControlContainer8.Name = "navBarGroupControlContainer8";
            resources.ApplyResources(this.navBarGroupControlContainer8, "navBarGroupControlContainer8");
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.splitContainer1);
            this.panel2.Controls.Add(this.navBarControl2);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // navBarControl2
            // 
            this.navBarControl2.ActiveGroup = this.navBarGroup5;
            this.navBarControl2.Controls.Add(this.navBarGroupControlContainer1);
            resources.ApplyResources(this.navBarControl2, "navBarControl2");
            this.navBarControl2.Groups.AddRange(new DevExpress.XtraNavBar.NavBarGroup[] {
            this.navBarGroup5});
            this.navBarControl2.Name = "navBarControl2";
            this.navBarControl2.OptionsNavPane.ExpandedWidth = ((int)(resources.GetObject("resource.ExpandedWidth1")));
            this.navBarControl2.View = new DevExpress.XtraNavBar.ViewInfo.NavigationPaneViewInfoRegistrator();
            this.navBarControl2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.navBarControl2_MouseDown);
            // 
            // navBarGroup5
            // 
            resources.ApplyResources(this.navBarGroup5, "navBarGroup5");
            this.navBarGroup5.ControlContainer = this.navBarGroupControlContainer1;
            this.navBarGroup5.DragDropFlags = DevExpress.XtraNavBar.NavBarDragDrop.Default;
            this.navBarGroup5.Expanded = true;
            this.navBarGroup5.GroupClientHeight = 60;
            this.navBarGroup5.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.navBarGroup5.Name = "navBarGroup5";
            // 
            // navBarGroupControlContainer1
            // 
            this.navBarGroupControlContainer1.Controls.Add(this.navBarControl1);
            this.navBarGroupControlContainer1.Name = "navBarGroupControlContainer1";
            resources.ApplyResources(this.navBarGroupControlContainer1, "navBarGroupControlContainer1");
            // 
            // navBarControl1
            // 
            this.navBarControl1.ActiveGroup = this.navBarGroup1;
            this.navBarControl1.Controls.Add(this.navBarGroupControlContainer6);
            this.navBarControl1.Controls.Add(this.navBarGroupControlContainer7);
            this.navBarControl1.Controls.Add(this.navBarGroupControlContainer8);
            this.navBarControl1.Controls.Add(this.navBarGroupControlContainer4);
            this.navBarControl1.Controls.Add(this.navBarGroupControlContainer2);
            resources.ApplyResources(this.navBarControl1, "navBarControl1");
            this.navBarControl1.Groups.AddRange(new DevExpress.XtraNavBar.NavBarGroup[] {
            this.navBarGroup2,
            this.navBarGroup6,
            this.navBarGroup3,
            this.navBarGroup1,
            this.navBarGroup4});
            this.navBarControl1.Name = "navBarControl1";
            this.navBarControl1.OptionsNavPane.ExpandedWidth = ((int)(resources.GetObject("resource.ExpandedWidth")));
            this.navBarControl1.View = new DevExpress.XtraNavBar.ViewInfo.AdvExplorerBarViewInfoRegistrator();
            // 
            // navBarGroupControlContainer2
            // 
            this.navBarGroupControlContainer2.Controls.Add(this.grdCustom);
            this.navBarGroupControlContainer2.Name = "navBarGroupControlContainer2";
            resources.ApplyResources(this.navBarGroupControlContainer2, "navBarGroupControlContainer2");
            // 
            // grdCustom
            // 
            resources.ApplyResources(this.grdCustom, "grdCustom");
            gridLevelNode2.RelationName = "Level1";
            this.grdCustom.LevelTree.Nodes.AddRange(new DevExpress.XtraGrid.GridLevelNode[] {
            gridLevelNode2});
            this.grdCustom.MainView = this.gvCustom;
            this.grdCustom.Name = "grdCustom";
            this.grdCustom.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.chkIsMandatory,
            this.riTextEdit,
            this.riNumberEdit,
            this.riDateEdit,
            this.riButtonEdit,
            this.rpiComboAuto,
            this.rpiComboWrench});
            this.grdCustom.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvCustom,
            this.gridView3});
            this.grdCustom.FontChanged += new System.EventHandler(this.grdCustom_FontChanged);
            this.grdCustom.Click += new System.EventHandler(this.grdCustom_Click);
            // 
            // gvCustom
            // 
            this.gvCustom.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcProperty,
            this.gcValue,
            this.gcMandatory,
            this.gcHasLov,
            this.gcCanView,
            this.gcCanEdit,
            this.gcDataType,
            this.gcClassId,
            this.gcCharId,
            this.gcIsObsolete});
            this.gvCustom.CustomizationFormBounds = new System.Drawing.Rectangle(436, 500, 216, 178);
            this.gvCustom.GridControl = this.grdCustom;
            resources.ApplyResources(this.gvCustom, "gvCustom");
            this.gvCustom.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
            new DevExpress.XtraGrid.GridGroupSummaryItem((DevExpress.Data.SummaryItemType)(resources.GetObject("gvCustom.GroupSummary")), resources.GetString("gvCustom.GroupSummary1"), ((DevExpress.XtraGrid.Columns.GridColumn)(resources.GetObject("gvCustom.GroupSummary2"))), resources.GetString("gvCustom.GroupSummary3"))});
            this.gvCustom.Name = "gvCustom";
            this.gvCustom.OptionsCustomization.AllowColumnMoving = false;
            this.gvCustom.OptionsView.ColumnAutoWidth = false;
            this.gvCustom.OptionsView.ShowGroupPanel = false;
            this.gvCustom.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.gvCustom_SelectionChanged);
            this.gvCustom.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gvCustom_FocusedRowChanged);
            this.gvCustom.FocusedColumnChanged += new DevExpress.XtraGrid.Views.Base.FocusedColumnChangedEventHandler(this.gvCustom_FocusedColumnChanged);
            // 
            // gcProperty
            // 
            resources.ApplyResources(this.gcProperty, "gcProperty");
            this.gcProperty.FieldName = "CHAR_NAME";
            this.gcProperty.Name = "gcProperty";
            this.gcProperty.OptionsColumn.AllowEdit = false;
            this.gcProperty.OptionsColumn.AllowMove = false;
            // 
            // gcValue
            // 
            this.gcValue.AppearanceCell.Options.UseTextOptions = true;
            this.gcValue.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            resources.ApplyResources(this.gcValue, "gcValue");
            this.gcValue.FieldName = "CHAR_VALUE";
            this.gcValue.Name = "gcValue";
            this.gcValue.OptionsColumn.AllowMove = false;
            // 
            // gcMandatory
            // 
            resources.ApplyResources(this.gcMandatory, "gcMandatory");
            this.gcMandatory.ColumnEdit = this.chkIsMandatory;
            this.gcMandatory.FieldName = "IS_MANDATORY";
            this.gcMandatory.Name = "gcMandatory";
            this.gcMandatory.OptionsColumn.AllowEdit = false;
            this.gcMandatory.OptionsColumn.AllowMove = false;
            // 
            // chkIsMandatory
            // 
            resources.ApplyResources(this.chkIsMandatory, "chkIsMandatory");
            this.chkIsMandatory.Name = "chkIsMandatory";
            this.chkIsMandatory.ValueChecked = 1;
            this.chkIsMandatory.ValueUnchecked = 0;
            // 
            // gcHasLov
            // 
            resources.ApplyResources(this.gcHasLov, "gcHasLov");
            this.gcHasLov.FieldName = "LOV_TYPE";
            this.gcHasLov.Name = "gcHasLov";
            // 
            // gcCanView
            // 
            resources.ApplyResources(this.gcCanView, "gcCanView");
            this.gcCanView.FieldName = "CAN_VIEW";
            this.gcCanView.Name = "gcCanView";
            // 
            // gcCanEdit
            // 
            resources.ApplyResources(this.gcCanEdit, "gcCanEdit");
            this.gcCanEdit.FieldName = "CAN_MODIFY";
            this.gcCanEdit.Name = "gcCanEdit";
            // 
            // gcDataType
            // 
            resources.ApplyResources(this.gcDataType, "gcDataType");
            this.gcDataType.FieldName = "DATA_TYPE";
            this.gcDataType.Name = "gcDataType";
            // 
            // gcClassId
            // 
            resources.ApplyResources(this.gcClassId, "gcClassId");
            this.gcClassId.FieldName = "CLASS_ID";
            this.gcClassId.Name = "gcClassId";
            // 
            // gcCharId
            // 
            resources.ApplyResources(this.gcCharId, "gcCharId");
            this.gcCharId.FieldName = "CHAR_ID";
            this.gcCharId.Name = "gcCharId";
            // 
            // gcIsObsolete
            // 
            resources.ApplyResources(this.gcIsObsolete, "gcIsObsolete");
            this.gcIsObsolete.FieldName = "IS_OBSOLETE";
            this.gcIsObsolete.Name = "gcIsObsolete";
            // 
            // riTextEdit
            // 
            resources.ApplyResources(this.riTextEdit, "riTextEdit");
            this.riTextEdit.Name = "riTextEdit";
            // 
            // riNumberEdit
            // 
            resources.ApplyResources(this.riNumberEdit, "riNumberEdit");
            this.riNumberEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.riNumberEdit.Name = "riNumberEdit";
            // 
            // riDateEdit
            // 
            resources.ApplyResources(this.riDateEdit, "riDateEdit");
            this.riDateEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("riDateEdit.Buttons"))))});
            this.riDateEdit.Name = "riDateEdit";
            this.riDateEdit.VistaTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.riDateEdit.EditValueChanged += new System.EventHandler(this.riDateEdit_EditValueChanged);
            this.riDateEdit.ParseEditValue += new DevExpress.XtraEditors.Controls.ConvertEditValueEventHandler(this.riDateEdit_ParseEditValue);
            this.riDateEdit.Click += new System.EventHandler(this.riDateEdit_Click);
            this.riDateEdit.Leave += new System.EventHandler(this.riDateEdit_Leave);
            // 
            // riButtonEdit
            // 
            resources.ApplyResources(this.riButtonEdit, "riButtonEdit");
            this.riButtonEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.riButtonEdit.Name = "riButtonEdit";
            this.riButtonEdit.Click += new System.EventHandler(this.riButtonEdit_Click);
            // 
            // rpiComboAuto
            // 
            resources.ApplyResources(this.rpiComboAuto, "rpiComboAuto");
            this.rpiComboAuto.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpiComboAuto.Buttons"))))});
            this.rpiComboAuto.Name = "rpiComboAuto";
            this.rpiComboAuto.SelectedValueChanged += new System.EventHandler(this.rpiComboAuto_SelectedValueChanged);
            this.rpiComboAuto.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.rpiComboAuto_QueryPopUp);
            this.rpiComboAuto.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.rpiComboAuto_ButtonClick);
            this.rpiComboAuto.KeyDown += new System.Windows.Forms.KeyEventHandler(this.rpiComboAuto_KeyDown);
            // 
            // gridView3
            // 
            this.gridView3.GridControl = this.grdCustom;
            this.gridView3.Name = "gridView3";
            // 
            // navBarGroup6
            // 
            resources.ApplyResources(this.navBarGroup6, "navBarGroup6");
            this.navBarGroup6.ControlContainer = this.navBarGroupControlContainer2;
            this.navBarGroup6.Expanded = true;
            this.navBarGroup6.GroupClientHeight = 296;
            this.navBarGroup6.GroupStyle = DevExpress.XtraNavBar.NavBarGroupStyle.ControlContainer;
            this.navBarGroup6.Name = "navBarGroup6";
            // 
            // mnuView
            // 
            resources.ApplyResources(this.mnuView, "mnuView");
            this.mnuView.Name = "mnuView";
            // 
            // tsTrans
            // 
            this.tsTrans.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsTrans.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbNew,
            this.tsbOpen,
            this.toolStripSeparator3,
            this.tsbEdit,
            this.tsbSave,
            this.tsbDelete,
            this.tsbSubmit,
            this.tsbComplete,
            this.tbsClear,
            this.tsbRefresh,
            this.tsbExit,
            this.tsbHelp,
            this.tsbClose,
            this.tsbRestore,
            this.tsbMinimise});
            this.tsTrans.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            resources.ApplyResources(this.tsTrans, "tsTrans");
            this.tsTrans.Name = "tsTrans";
            this.tsTrans.TabStop = true;
            this.tsTrans.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.tsTrans_ItemClicked);
            // 
            // tsbNew
            // 
            this.tsbNew.Image = global::Transmittal.Properties.Resources.navBarItemView_SmallImage;
            resources.ApplyResources(this.tsbNew, "tsbNew");
            this.tsbNew.Name = "tsbNew";
            this.tsbNew.Click += new System.EventHandler(this.tsbNew_Click);
            // 
            // tsbOpen
            // 
            resources.ApplyResources(this.tsbOpen, "tsbOpen");
            this.tsbOpen.Name = "tsbOpen";
            this.tsbOpen.ButtonClick += new System.EventHandler(this.tsbOpen_ButtonClick);
            this.tsbOpen.Click += new System.EventHandler(this.tsbOpen_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // tsbEdit
            // 
            resources.ApplyResources(this.tsbEdit, "tsbEdit");
            this.tsbEdit.Name = "tsbEdit";
            this.tsbEdit.Click += new System.EventHandler(this.tsbEdit_Click);
            // 
            // tsbSave
            // 
            resources.ApplyResources(this.tsbSave, "tsbSave");
            this.tsbSave.Name = "tsbSave";
            this.tsbSave.Click += new System.EventHandler(this.tsbSave_Click);
            // 
            // tsbDelete
            // 
            resources.ApplyResources(this.tsbDelete, "tsbDelete");
            this.tsbDelete.Name = "tsbDelete";
            this.tsbDelete.Click += new System.EventHandler(this.tsbDelete_Click);
            // 
            // tsbSubmit
            // 
            resources.ApplyResources(this.tsbSubmit, "tsbSubmit");
            this.tsbSubmit.Name = "tsbSubmit";
            this.tsbSubmit.Click += new System.EventHandler(this.tsbSubmit_Click);
            // 
            // tsbComplete
            // 
            this.tsbComplete.Image = global::Transmittal.Properties.Resources.tick_icon;
            resources.ApplyResources(this.tsbComplete, "tsbComplete");
            this.tsbComplete.Name = "tsbComplete";
            this.tsbComplete.Click += new System.EventHandler(this.tsbComplete_Click);
            // 
            // tbsClear
            // 
            this.tbsClear.Image = global::Transmittal.Properties.Resources.btnClear_Image;
            resources.ApplyResources(this.tbsClear, "tbsClear");
            this.tbsClear.Name = "tbsClear";
            this.tbsClear.Click += new System.EventHandler(this.tbsClear_Click);
            // 
            // tsbRefresh
            // 
            resources.ApplyResources(this.tsbRefresh, "tsbRefresh");
            this.tsbRefresh.Image = global::Transmittal.Properties.Resources.Refresh;
            this.tsbRefresh.Name = "tsbRefresh";
            this.tsbRefresh.Click += new System.EventHandler(this.tsbRefresh_Click);
            // 
            // tsbExit
            // 
            resources.ApplyResources(this.tsbExit, "tsbExit");
            this.tsbExit.Name = "tsbExit";
            this.tsbExit.Click += new System.EventHandler(this.tsbExit_Click);
            // 
            // tsbHelp
            // 
            resources.ApplyResources(this.tsbHelp, "tsbHelp");
            this.tsbHelp.Name = "tsbHelp";
            this.tsbHelp.Click += new System.EventHandler(this.tsbHelp_Click);
            // 
            // tsbClose
            // 
            this.tsbClose.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbClose.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbClose.Image = global::Transmittal.Properties.Resources.tsbClose_Image;
            resources.ApplyResources(this.tsbClose, "tsbClose");
            this.tsbClose.Name = "tsbClose";
            this.tsbClose.Click += new System.EventHandler(this.tsbClose_Click);
            // 
            // tsbRestore
            // 
            this.tsbRestore.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbRestore.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbRestore.Image = global::Transmittal.Properties.Resources.tsbRestore_Image;
            resources.ApplyResources(this.tsbRestore, "tsbRestore");
            this.tsbRestore.Name = "tsbRestore";
            this.tsbRestore.Click += new System.EventHandler(this.tsbRestore_Click);
            // 
            // tsbMinimise
            // 
            this.tsbMinimise.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbMinimise.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbMinimise.Image = global::Transmittal.Properties.Resources.tsbMinimize_Image;
            resources.ApplyResources(this.tsbMinimise, "tsbMinimise");
            this.tsbMinimise.Name = "tsbMinimise";
            this.tsbMinimise.Click += new System.EventHandler(this.tsbMinimise_Click);
            // 
            // mnuDocDet
            // 
            this.mnuDocDet.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuView,
            this.mnuCopyOut});
            this.mnuDocDet.Name = "contextMenuStrip1";
            resources.ApplyResources(this.mnuDocDet, "mnuDocDet");
            // 
            // rpiComboWrench
            // 
            resources.ApplyResources(this.rpiComboWrench, "rpiComboWrench");
            this.rpiComboWrench.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpiComboWrench.Buttons"))))});
            this.rpiComboWrench.Name = "rpiComboWrench";
            this.rpiComboWrench.SelectedValueChanged += new System.EventHandler(this.rpiComboWrench_SelectedValueChanged);
            this.rpiComboWrench.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.rpiComboWrench_QueryPopUp);
            this.rpiComboWrench.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.rpiComboWrench_ButtonClick);
            this.rpiComboWrench.KeyDown += new System.Windows.Forms.KeyEventHandler(this.rpiComboWrench_KeyDown);
            // 
            // frmSubmittalTransmital
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.tsTrans);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "frmSubmittalTransmital";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmSubmittalTransmital_FormClosing);
            this.Load += new System.EventHandler(this.frmSubmittalTransmital_Load);
            this.Resize += new System.EventHandler(this.frmSubmittalTransmital_Resize);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdSubmittal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvSubmittal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiSelect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpDocumentType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiDate.VistaTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiDate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiMemo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiRemarks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ricboIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            this.tsSubmittal_Files.ResumeLayout(false);
            this.tsSubmittal_Files.PerformLayout();
            this.mnuReport.ResumeLayout(false);
            this.navBarGroupControlContainer4.ResumeLayout(false);
            this.navBarGroupControlContainer4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtlAttachment)).EndInit();
            this.cmnuAttachment.ResumeLayout(false);
            this.tlsAttachmentsMenu.ResumeLayout(false);
            this.tlsAttachmentsMenu.PerformLayout();
            this.navBarGroupControlContainer6.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xtlReport)).EndInit();
            this.tlsreport.ResumeLayout(false);
            this.tlsreport.PerformLayout();
            this.gpboxTransDetailsBottom.ResumeLayout(false);
            this.gpboxTransDetailsBottom.PerformLayout();
            this.navBarGroupControlContainer7.ResumeLayout(false);
            this.gpboxTransDetailTop.ResumeLayout(false);
            this.gpboxTransDetailTop.PerformLayout();
            this.navBarGroupControlContainer8.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.navBarControl2)).EndInit();
            this.navBarControl2.ResumeLayout(false);
            this.navBarGroupControlContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.navBarControl1)).EndInit();
            this.navBarControl1.ResumeLayout(false);
            this.navBarGroupControlContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdCustom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvCustom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkIsMandatory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riTextEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riNumberEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riDateEdit.VistaTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riDateEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riButtonEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiComboAuto)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView3)).EndInit();
            this.tsTrans.ResumeLayout(false);
            this.tsTrans.PerformLayout();
            this.mnuDocDet.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.rpiComboWrench)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
