namespace Transmittal
{
    partial class frmReplaceMultipleFiles
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmReplaceMultipleFiles));
            DevExpress.XtraGrid.GridLevelNode gridLevelNode1 = new DevExpress.XtraGrid.GridLevelNode();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbtnSelectFolder = new System.Windows.Forms.ToolStripButton();
            this.rpiSelect = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.rpiFile = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.gvcMultipleReplace = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcSelect = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcFileName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcNew_File_Name = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcRemarks = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcComment = new DevExpress.XtraGrid.Columns.GridColumn();
            this.grdMultipleReplace = new DevExpress.XtraGrid.GridControl();
            this.rpiMemo1 = new DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit();
            this.rpiRemarks = new DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.repositoryItemButtonEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.rpiDocNo = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.rpiPurpose = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.rpiMemo = new DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit();
            this.riCustomDate = new DevExpress.XtraEditors.Repository.RepositoryItemDateEdit();
            this.riNumericText = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.rpiComboAuto = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.ribLoVcombo = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.rpimemoexStatus = new DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit();
            this.rpiStattusCombo = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rpiSelect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiFile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvcMultipleReplace)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdMultipleReplace)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiMemo1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiRemarks)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiDocNo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiPurpose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiMemo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riCustomDate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riCustomDate.VistaTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riNumericText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiComboAuto)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribLoVcombo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpimemoexStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiStattusCombo)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbtnSelectFolder});
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            // 
            // tsbtnSelectFolder
            // 
            resources.ApplyResources(this.tsbtnSelectFolder, "tsbtnSelectFolder");
            this.tsbtnSelectFolder.Name = "tsbtnSelectFolder";
            this.tsbtnSelectFolder.Click += new System.EventHandler(this.tsbtnSelectFolder_Click);
            // 
            // rpiSelect
            // 
            resources.ApplyResources(this.rpiSelect, "rpiSelect");
            this.rpiSelect.Name = "rpiSelect";
            this.rpiSelect.ValueChecked = 1;
            this.rpiSelect.ValueUnchecked = 0;
            // 
            // rpiFile
            // 
            resources.ApplyResources(this.rpiFile, "rpiFile");
            this.rpiFile.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(),
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpiFile.Buttons"))))});
            this.rpiFile.Name = "rpiFile";
            this.rpiFile.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.rpiFile_ButtonClick);
            // 
            // gvcMultipleReplace
            // 
            this.gvcMultipleReplace.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcSelect,
            this.gcFileName,
            this.gcNew_File_Name,
            this.gcRemarks,
            this.gcComment});
            this.gvcMultipleReplace.GridControl = this.grdMultipleReplace;
            this.gvcMultipleReplace.Name = "gvcMultipleReplace";
            this.gvcMultipleReplace.OptionsView.ShowAutoFilterRow = true;
            // 
            // gcSelect
            // 
            resources.ApplyResources(this.gcSelect, "gcSelect");
            this.gcSelect.ColumnEdit = this.rpiSelect;
            this.gcSelect.FieldName = "CHK";
            this.gcSelect.Name = "gcSelect";
            this.gcSelect.OptionsColumn.AllowMove = false;
            this.gcSelect.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gcSelect.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // gcFileName
            // 
            resources.ApplyResources(this.gcFileName, "gcFileName");
            this.gcFileName.FieldName = "ORIGINAL_F_NAME";
            this.gcFileName.Name = "gcFileName";
            this.gcFileName.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.True;
            this.gcFileName.OptionsColumn.AllowMove = false;
            // 
            // gcNew_File_Name
            // 
            resources.ApplyResources(this.gcNew_File_Name, "gcNew_File_Name");
            this.gcNew_File_Name.ColumnEdit = this.rpiFile;
            this.gcNew_File_Name.FieldName = "NEW_FILE_NAME";
            this.gcNew_File_Name.Name = "gcNew_File_Name";
            this.gcNew_File_Name.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.True;
            this.gcNew_File_Name.OptionsColumn.AllowMove = false;
            this.gcNew_File_Name.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gcNew_File_Name.OptionsColumn.ReadOnly = true;
            // 
            // gcRemarks
            // 
            resources.ApplyResources(this.gcRemarks, "gcRemarks");
            this.gcRemarks.FieldName = "REMARKS";
            this.gcRemarks.Name = "gcRemarks";
            this.gcRemarks.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            // 
            // gcComment
            // 
            resources.ApplyResources(this.gcComment, "gcComment");
            this.gcComment.FieldName = "COMMENT";
            this.gcComment.Name = "gcComment";
            this.gcComment.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.True;
            this.gcComment.OptionsColumn.ReadOnly = true;
            // 
            // grdMultipleReplace
            // 
            resources.ApplyResources(this.grdMultipleReplace, "grdMultipleReplace");
            gridLevelNode1.RelationName = "Level1";
            this.grdMultipleReplace.LevelTree.Nodes.AddRange(new DevExpress.XtraGrid.GridLevelNode[] {
            gridLevelNode1});
            this.grdMultipleReplace.MainView = this.gvcMultipleReplace;
            this.grdMultipleReplace.Name = "grdMultipleReplace";
            this.grdMultipleReplace.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rpiSelect,
            this.rpiFile,
            this.rpiMemo1,
            this.rpiRemarks});
            this.grdMultipleReplace.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvcMultipleReplace});
            // 
            // rpiMemo1
            // 
            resources.ApplyResources(this.rpiMemo1, "rpiMemo1");
            this.rpiMemo1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpiMemo1.Buttons"))))});
            this.rpiMemo1.Name = "rpiMemo1";
            this.rpiMemo1.ReadOnly = true;
            this.rpiMemo1.ShowIcon = false;
            // 
            // rpiRemarks
            // 
            resources.ApplyResources(this.rpiRemarks, "rpiRemarks");
            this.rpiRemarks.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpiRemarks.Buttons"))))});
            this.rpiRemarks.Name = "rpiRemarks";
            this.rpiRemarks.ShowIcon = false;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnReplace_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.btnCancel, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnOK, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // repositoryItemButtonEdit1
            // 
            resources.ApplyResources(this.repositoryItemButtonEdit1, "repositoryItemButtonEdit1");
            this.repositoryItemButtonEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemButtonEdit1.Name = "repositoryItemButtonEdit1";
            // 
            // rpiDocNo
            // 
            resources.ApplyResources(this.rpiDocNo, "rpiDocNo");
            this.rpiDocNo.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.rpiDocNo.Name = "rpiDocNo";
            // 
            // rpiPurpose
            // 
            resources.ApplyResources(this.rpiPurpose, "rpiPurpose");
            this.rpiPurpose.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.rpiPurpose.Name = "rpiPurpose";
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
            // riCustomDate
            // 
            resources.ApplyResources(this.riCustomDate, "riCustomDate");
            this.riCustomDate.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("riCustomDate.Buttons"))))});
            this.riCustomDate.Name = "riCustomDate";
            this.riCustomDate.VistaTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            // 
            // riNumericText
            // 
            resources.ApplyResources(this.riNumericText, "riNumericText");
            this.riNumericText.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.riNumericText.Name = "riNumericText";
            // 
            // rpiComboAuto
            // 
            resources.ApplyResources(this.rpiComboAuto, "rpiComboAuto");
            this.rpiComboAuto.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpiComboAuto.Buttons"))))});
            this.rpiComboAuto.Name = "rpiComboAuto";
            // 
            // ribLoVcombo
            // 
            resources.ApplyResources(this.ribLoVcombo, "ribLoVcombo");
            this.ribLoVcombo.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.ribLoVcombo.Name = "ribLoVcombo";
            // 
            // rpimemoexStatus
            // 
            resources.ApplyResources(this.rpimemoexStatus, "rpimemoexStatus");
            this.rpimemoexStatus.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpimemoexStatus.Buttons"))))});
            this.rpimemoexStatus.Name = "rpimemoexStatus";
            this.rpimemoexStatus.ReadOnly = true;
            this.rpimemoexStatus.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.DoubleClick;
            this.rpimemoexStatus.ShowIcon = false;
            // 
            // rpiStattusCombo
            // 
            resources.ApplyResources(this.rpiStattusCombo, "rpiStattusCombo");
            this.rpiStattusCombo.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("rpiStattusCombo.Buttons"))))});
            this.rpiStattusCombo.Name = "rpiStattusCombo";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.grdMultipleReplace);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // frmReplaceMultipleFiles
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.toolStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmReplaceMultipleFiles";
            this.Load += new System.EventHandler(this.frmReplaceMultipleFiles_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rpiSelect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiFile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvcMultipleReplace)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdMultipleReplace)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiMemo1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiRemarks)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiDocNo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiPurpose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiMemo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riCustomDate.VistaTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riCustomDate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riNumericText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiComboAuto)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribLoVcombo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpimemoexStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiStattusCombo)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton tsbtnSelectFolder;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit rpiSelect;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit rpiFile;
        private DevExpress.XtraGrid.Views.Grid.GridView gvcMultipleReplace;
        private DevExpress.XtraGrid.Columns.GridColumn gcSelect;
        private DevExpress.XtraGrid.Columns.GridColumn gcFileName;
        private DevExpress.XtraGrid.Columns.GridColumn gcNew_File_Name;
        private DevExpress.XtraGrid.GridControl grdMultipleReplace;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit rpiDocNo;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit rpiPurpose;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit rpiMemo;
        private DevExpress.XtraEditors.Repository.RepositoryItemDateEdit riCustomDate;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit riNumericText;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox rpiComboAuto;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit ribLoVcombo;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit rpimemoexStatus;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox rpiStattusCombo;
        private DevExpress.XtraGrid.Columns.GridColumn gcRemarks;
        private DevExpress.XtraGrid.Columns.GridColumn gcComment;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit rpiMemo1;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit rpiRemarks;
        private System.Windows.Forms.Panel panel1;
    }
}
