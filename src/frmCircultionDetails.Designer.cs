using System;

namespace Transmittal
{
    partial class frmCircultionDetails
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCircultionDetails));
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grdCirculationDetails = new DevExpress.XtraGrid.GridControl();
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemSpinEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.gcField = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcValue = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rISE_Copies = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.gridView90 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView85 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView82 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView79 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView78 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView77 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView76 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView71 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView70 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView68 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView67 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView58 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView54 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView53 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView42 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView38 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView35 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView33 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView31 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView21 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView19 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView18 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView14 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView6 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView2 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView3 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView4 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView5 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView7 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView8 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView9 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView10 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView11 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView12 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView13 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView15 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView16 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView17 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView20 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView22 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView23 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView24 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView25 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView26 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView27 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView28 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView29 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView30 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView32 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView34 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView36 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView37 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView39 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView40 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView41 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView43 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView44 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView45 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView46 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView47 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView48 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView49 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView50 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView51 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView52 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView55 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView56 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView57 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView59 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView60 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView61 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView62 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView63 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView64 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView65 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView66 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView69 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView72 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView73 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView74 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView75 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView80 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView81 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView83 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView84 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView86 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView87 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView88 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridView89 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.tab_Circulation = new System.Windows.Forms.TabControl();
            this.tbpUser = new System.Windows.Forms.TabPage();
            this.tbpUserGroup = new System.Windows.Forms.TabPage();
            this.btnRemoveGrps = new System.Windows.Forms.Button();
            this.btnAddGroup = new System.Windows.Forms.Button();
            this.grdGroupCirculationDetails = new DevExpress.XtraGrid.GridControl();
            this.gvGroupCirculation = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcGroupName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcNoOfCopies = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rpiNoOfCopies = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            this.toolTip1 = new System.Windows.Forms.ToolTip();
            ((System.ComponentModel.ISupportInitialize)(this.grdCirculationDetails)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rISE_Copies)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView90)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView85)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView82)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView79)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView78)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView77)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView76)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView71)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView70)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView68)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView67)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView58)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView54)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView53)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView42)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView38)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView35)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView33)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView31)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView21)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView19)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView18)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView14)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView15)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView17)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView20)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView22)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView23)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView24)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView25)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView26)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView27)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView28)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView29)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView30)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView32)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView34)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView36)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView37)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView39)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView40)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView41)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView43)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView44)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView45)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView46)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView47)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView48)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView49)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView50)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView51)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView52)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView55)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView56)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView57)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView59)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView60)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView61)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView62)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView63)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView64)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView65)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView66)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView69)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView72)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView73)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView74)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView75)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView80)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView81)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView83)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView84)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView86)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView87)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView88)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView89)).BeginInit();
            this.tab_Circulation.SuspendLayout();
            this.tbpUser.SuspendLayout();
            this.tbpUserGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdGroupCirculationDetails)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvGroupCirculation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiNoOfCopies)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // grdCirculationDetails
            // 
            resources.ApplyResources(this.grdCirculationDetails, "grdCirculationDetails");
            this.grdCirculationDetails.MainView = this.gridView;
            this.grdCirculationDetails.Name = "grdCirculationDetails";
            this.grdCirculationDetails.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemSpinEdit1,
            this.rISE_Copies});
            this.grdCirculationDetails.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView,
            this.gridView90,
            this.gridView85,
            this.gridView82,
            this.gridView79,
            this.gridView78,
            this.gridView77,
            this.gridView76,
            this.gridView71,
            this.gridView70,
            this.gridView68,
            this.gridView67,
            this.gridView58,
            this.gridView54,
            this.gridView53,
            this.gridView42,
            this.gridView38,
            this.gridView35,
            this.gridView33,
            this.gridView31,
            this.gridView21,
            this.gridView19,
            this.gridView18,
            this.gridView14,
            this.gridView6,
            this.gridView1,
            this.gridView2,
            this.gridView3,
            this.gridView4,
            this.gridView5,
            this.gridView7,
            this.gridView8,
            this.gridView9,
            this.gridView10,
            this.gridView11,
            this.gridView12,
            this.gridView13,
            this.gridView15,
            this.gridView16,
            this.gridView17,
            this.gridView20,
            this.gridView22,
            this.gridView23,
            this.gridView24,
            this.gridView25,
            this.gridView26,
            this.gridView27,
            this.gridView28,
            this.gridView29,
            this.gridView30,
            this.gridView32,
            this.gridView34,
            this.gridView36,
            this.gridView37,
            this.gridView39,
            this.gridView40,
            this.gridView41,
            this.gridView43,
            this.gridView44,
            this.gridView45,
            this.gridView46,
            this.gridView47,
            this.gridView48,
            this.gridView49,
            this.gridView50,
            this.gridView51,
            this.gridView52,
            this.gridView55,
            this.gridView56,
            this.gridView57,
            this.gridView59,
            this.gridView60,
            this.gridView61,
            this.gridView62,
            this.gridView63,
            this.gridView64,
            this.gridView65,
            this.gridView66,
            this.gridView69,
            this.gridView72,
            this.gridView73,
            this.gridView74,
            this.gridView75,
            this.gridView80,
            this.gridView81,
            this.gridView83,
            this.gridView84,
            this.gridView86,
            this.gridView87,
            this.gridView88,
            this.gridView89});
            // 
            // gridView
            // 
            this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcName,
            this.gcField,
            this.gcValue});
            this.gridView.GridControl = this.grdCirculationDetails;
            this.gridView.Name = "gridView";
            this.gridView.OptionsCustomization.AllowColumnMoving = false;
            this.gridView.OptionsCustomization.AllowGroup = false;
            this.gridView.OptionsFilter.AllowColumnMRUFilterList = false;
            this.gridView.OptionsFilter.AllowMRUFilterList = false;
            this.gridView.OptionsMenu.EnableColumnMenu = false;
            this.gridView.OptionsMenu.EnableFooterMenu = false;
            this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            // 
            // gcName
            // 
            resources.ApplyResources(this.gcName, "gcName");
            this.gcName.ColumnEdit = this.repositoryItemSpinEdit1;
            this.gcName.FieldName = "USER_NAME";
            this.gcName.Name = "gcName";
            this.gcName.OptionsColumn.AllowEdit = false;
            this.gcName.OptionsColumn.AllowFocus = false;
            this.gcName.OptionsColumn.AllowIncrementalSearch = false;
            this.gcName.OptionsColumn.AllowMove = false;
            this.gcName.OptionsColumn.ShowInCustomizationForm = false;
            this.gcName.OptionsFilter.AllowAutoFilter = false;
            this.gcName.OptionsFilter.AllowFilter = false;
            // 
            // repositoryItemSpinEdit1
            // 
            resources.ApplyResources(this.repositoryItemSpinEdit1, "repositoryItemSpinEdit1");
            this.repositoryItemSpinEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemSpinEdit1.MaxValue = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.repositoryItemSpinEdit1.Name = "repositoryItemSpinEdit1";
            // 
            // gcField
            // 
            resources.ApplyResources(this.gcField, "gcField");
            this.gcField.FieldName = "LOGIN_NAME";
            this.gcField.Name = "gcField";
            this.gcField.OptionsColumn.AllowEdit = false;
            this.gcField.OptionsColumn.AllowFocus = false;
            this.gcField.OptionsColumn.AllowIncrementalSearch = false;
            this.gcField.OptionsColumn.AllowMove = false;
            this.gcField.OptionsColumn.ShowInCustomizationForm = false;
            this.gcField.OptionsFilter.AllowAutoFilter = false;
            this.gcField.OptionsFilter.AllowFilter = false;
            // 
            // gcValue
            // 
            resources.ApplyResources(this.gcValue, "gcValue");
            this.gcValue.ColumnEdit = this.rISE_Copies;
            this.gcValue.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.gcValue.FieldName = "NO_OF_COPIES";
            this.gcValue.Name = "gcValue";
            this.gcValue.OptionsColumn.AllowIncrementalSearch = false;
            this.gcValue.OptionsColumn.AllowMove = false;
            this.gcValue.OptionsColumn.ShowInCustomizationForm = false;
            this.gcValue.OptionsFilter.AllowAutoFilter = false;
            this.gcValue.OptionsFilter.AllowFilter = false;
            // 
            // rISE_Copies
            // 
            resources.ApplyResources(this.rISE_Copies, "rISE_Copies");
            this.rISE_Copies.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.rISE_Copies.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.rISE_Copies.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.rISE_Copies.MaxValue = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.rISE_Copies.Name = "rISE_Copies";
            // 
            // gridView90
            // 
            this.gridView90.GridControl = this.grdCirculationDetails;
            this.gridView90.Name = "gridView90";
            // 
            // gridView85
            // 
            this.gridView85.GridControl = this.grdCirculationDetails;
            this.gridView85.Name = "gridView85";
            // 
            // gridView82
            // 
            this.gridView82.GridControl = this.grdCirculationDetails;
            this.gridView82.Name = "gridView82";
            // 
            // gridView79
            // 
            this.gridView79.GridControl = this.grdCirculationDetails;
            this.gridView79.Name = "gridView79";
            // 
            // gridView78
            // 
            this.gridView78.GridControl = this.grdCirculationDetails;
            this.gridView78.Name = "gridView78";
            // 
            // gridView77
            // 
            this.gridView77.GridControl = this.grdCirculationDetails;
            this.gridView77.Name = "gridView77";
            // 
            // gridView76
            // 
            this.gridView76.GridControl = this.grdCirculationDetails;
            this.gridView76.Name = "gridView76";
            // 
            // gridView71
            // 
            this.gridView71.GridControl = this.grdCirculationDetails;
            this.gridView71.Name = "gridView71";
            // 
            // gridView70
            // 
            this.gridView70.GridControl = this.grdCirculationDetails;
            this.gridView70.Name = "gridView70";
            // 
            // gridView68
            // 
            this.gridView68.GridControl = this.grdCirculationDetails;
            this.gridView68.Name = "gridView68";
            // 
            // gridView67
            // 
            this.gridView67.GridControl = this.grdCirculationDetails;
            this.gridView67.Name = "gridView67";
            // 
            // gridView58
            // 
            this.gridView58.GridControl = this.grdCirculationDetails;
            this.gridView58.Name = "gridView58";
            // 
            // gridView54
            // 
            this.gridView54.GridControl = this.grdCirculationDetails;
            this.gridView54.Name = "gridView54";
            // 
            // gridView53
            // 
            this.gridView53.GridControl = this.grdCirculationDetails;
            this.gridView53.Name = "gridView53";
            // 
            // gridView42
            // 
            this.gridView42.GridControl = this.grdCirculationDetails;
            this.gridView42.Name = "gridView42";
            // 
            // gridView38
            // 
            this.gridView38.GridControl = this.grdCirculationDetails;
            this.gridView38.Name = "gridView38";
            // 
            // gridView35
            // 
            this.gridView35.GridControl = this.grdCirculationDetails;
            this.gridView35.Name = "gridView35";
            // 
            // gridView33
            // 
            this.gridView33.GridControl = this.grdCirculationDetails;
            this.gridView33.Name = "gridView33";
            // 
            // gridView31
            // 
            this.gridView31.GridControl = this.grdCirculationDetails;
            this.gridView31.Name = "gridView31";
            // 
            // gridView21
            // 
            this.gridView21.GridControl = this.grdCirculationDetails;
            this.gridView21.Name = "gridView21";
            // 
            // gridView19
            // 
            this.gridView19.GridControl = this.grdCirculationDetails;
            this.gridView19.Name = "gridView19";
            // 
            // gridView18
            // 
            this.gridView18.GridControl = this.grdCirculationDetails;
            this.gridView18.Name = "gridView18";
            // 
            // gridView14
            // 
            this.gridView14.GridControl = this.grdCirculationDetails;
            this.gridView14.Name = "gridView14";
            // 
            // gridView6
            // 
            this.gridView6.GridControl = this.grdCirculationDetails;
            this.gridView6.Name = "gridView6";
            // 
            // gridView1
            // 
            this.gridView1.GridControl = this.grdCirculationDetails;
            this.gridView1.Name = "gridView1";
            // 
            // gridView2
            // 
            this.gridView2.GridControl = this.grdCirculationDetails;
            this.gridView2.Name = "gridView2";
            // 
            // gridView3
            // 
            this.gridView3.GridControl = this.grdCirculationDetails;
            this.gridView3.Name = "gridView3";
            // 
            // gridView4
            // 
            this.gridView4.GridControl = this.grdCirculationDetails;
            this.gridView4.Name = "gridView4";
            // 
            // gridView5
            // 
            this.gridView5.GridControl = this.grdCirculationDetails;
            this.gridView5.Name = "gridView5";
            // 
            // gridView7
            // 
            this.gridView7.GridControl = this.grdCirculationDetails;
            this.gridView7.Name = "gridView7";
            // 
            // gridView8
            // 
            this.gridView8.GridControl = this.grdCirculationDetails;
            this.gridView8.Name = "gridView8";
            // 
            // gridView9
            // 
            this.gridView9.GridControl = this.grdCirculationDetails;
            this.gridView9.Name = "gridView9";
            // 
            // gridView10
            // 
            this.gridView10.GridControl = this.grdCirculationDetails;
            this.gridView10.Name = "gridView10";
            // 
            // gridView11
            // 
            this.gridView11.GridControl = this.grdCirculationDetails;
            this.gridView11.Name = "gridView11";
            // 
            // gridView12
            // 
            this.gridView12.GridControl = this.grdCirculationDetails;
            this.gridView12.Name = "gridView12";
            // 
            // gridView13
            // 
            this.gridView13.GridControl = this.grdCirculationDetails;
            this.gridView13.Name = "gridView13";
            // 
            // gridView15
            // 
            this.gridView15.GridControl = this.grdCirculationDetails;
            this.gridView15.Name = "gridView15";
            // 
            // gridView16
            // 
            this.gridView16.GridControl = this.grdCirculationDetails;
            this.gridView16.Name = "gridView16";
            // 
            // gridView17
            // 
            this.gridView17.GridControl = this.grdCirculationDetails;
            this.gridView17.Name = "gridView17";
            // 
            // gridView20
            // 
            this.gridView20.GridControl = this.grdCirculationDetails;
            this.gridView20.Name = "gridView20";
            // 
            // gridView22
            // 
            this.gridView22.GridControl = this.grdCirculationDetails;
            this.gridView22.Name = "gridView22";
            // 
            // gridView23
            // 
            this.gridView23.GridControl = this.grdCirculationDetails;
            this.gridView23.Name = "gridView23";
            // 
            // gridView24
            // 
            this.gridView24.GridControl = this.grdCirculationDetails;
            this.gridView24.Name = "gridView24";
            // 
            // gridView25
            // 
            this.gridView25.GridControl = this.grdCirculationDetails;
            this.gridView25.Name = "gridView25";
            // 
            // gridView26
            // 
            this.gridView26.GridControl = this.grdCirculationDetails;
            this.gridView26.Name = "gridView26";
            // 
            // gridView27
            // 
            this.gridView27.GridControl = this.grdCirculationDetails;
            this.gridView27.Name = "gridView27";
            // 
            // gridView28
            // 
            this.gridView28.GridControl = this.grdCirculationDetails;
            this.gridView28.Name = "gridView28";
            // 
            // gridView29
            // 
            this.gridView29.GridControl = this.grdCirculationDetails;
            this.gridView29.Name = "gridView29";
            // 
            // gridView30
            // 
            this.gridView30.GridControl = this.grdCirculationDetails;
            this.gridView30.Name = "gridView30";
            // 
            // gridView32
            // 
            this.gridView32.GridControl = this.grdCirculationDetails;
            this.gridView32.Name = "gridView32";
            // 
            // gridView34
            // 
            this.gridView34.GridControl = this.grdCirculationDetails;
            this.gridView34.Name = "gridView34";
            // 
            // gridView36
            // 
            this.gridView36.GridControl = this.grdCirculationDetails;
            this.gridView36.Name = "gridView36";
            // 
            // gridView37
            // 
            this.gridView37.GridControl = this.grdCirculationDetails;
            this.gridView37.Name = "gridView37";
            // 
            // gridView39
            // 
            this.gridView39.GridControl = this.grdCirculationDetails;
            this.gridView39.Name = "gridView39";
            // 
            // gridView40
            // 
            this.gridView40.GridControl = this.grdCirculationDetails;
            this.gridView40.Name = "gridView40";
            // 
            // gridView41
            // 
            this.gridView41.GridControl = this.grdCirculationDetails;
            this.gridView41.Name = "gridView41";
            // 
            // gridView43
            // 
            this.gridView43.GridControl = this.grdCirculationDetails;
            this.gridView43.Name = "gridView43";
            // 
            // gridView44
            // 
            this.gridView44.GridControl = this.grdCirculationDetails;
            this.gridView44.Name = "gridView44";
            // 
            // gridView45
            // 
            this.gridView45.GridControl = this.grdCirculationDetails;
            this.gridView45.Name = "gridView45";
            // 
            // gridView46
            // 
            this.gridView46.GridControl = this.grdCirculationDetails;
            this.gridView46.Name = "gridView46";
            // 
            // gridView47
            // 
            this.gridView47.GridControl = this.grdCirculationDetails;
            this.gridView47.Name = "gridView47";
            // 
            // gridView48
            // 
            this.gridView48.GridControl = this.grdCirculationDetails;
            this.gridView48.Name = "gridView48";
            // 
            // gridView49
            // 
            this.gridView49.GridControl = this.grdCirculationDetails;
            this.gridView49.Name = "gridView49";
            // 
            // gridView50
            // 
            this.gridView50.GridControl = this.grdCirculationDetails;
            this.gridView50.Name = "gridView50";
            // 
            // gridView51
            // 
            this.gridView51.GridControl = this.grdCirculationDetails;
            this.gridView51.Name = "gridView51";
            // 
            // gridView52
            // 
            this.gridView52.GridControl = this.grdCirculationDetails;
            this.gridView52.Name = "gridView52";
            // 
            // gridView55
            // 
            this.gridView55.GridControl = this.grdCirculationDetails;
            this.gridView55.Name = "gridView55";
            // 
            // gridView56
            // 
            this.gridView56.GridControl = this.grdCirculationDetails;
            this.gridView56.Name = "gridView56";
            // 
            // gridView57
            // 
            this.gridView57.GridControl = this.grdCirculationDetails;
            this.gridView57.Name = "gridView57";
            // 
            // gridView59
            // 
            this.gridView59.GridControl = this.grdCirculationDetails;
            this.gridView59.Name = "gridView59";
            // 
            // gridView60
            // 
            this.gridView60.GridControl = this.grdCirculationDetails;
            this.gridView60.Name = "gridView60";
            // 
            // gridView61
            // 
            this.gridView61.GridControl = this.grdCirculationDetails;
            this.gridView61.Name = "gridView61";
            // 
            // gridView62
            // 
            this.gridView62.GridControl = this.grdCirculationDetails;
            this.gridView62.Name = "gridView62";
            // 
            // gridView63
            // 
            this.gridView63.GridControl = this.grdCirculationDetails;
            this.gridView63.Name = "gridView63";
            // 
            // gridView64
            // 
            this.gridView64.GridControl = this.grdCirculationDetails;
            this.gridView64.Name = "gridView64";
            // 
            // gridView65
            // 
            this.gridView65.GridControl = this.grdCirculationDetails;
            this.gridView65.Name = "gridView65";
            // 
            // gridView66
            // 
            this.gridView66.GridControl = this.grdCirculationDetails;
            this.gridView66.Name = "gridView66";
            // 
            // gridView69
            // 
            this.gridView69.GridControl = this.grdCirculationDetails;
            this.gridView69.Name = "gridView69";
            // 
            // gridView72
            // 
            this.gridView72.GridControl = this.grdCirculationDetails;
            this.gridView72.Name = "gridView72";
            // 
            // gridView73
            // 
            this.gridView73.GridControl = this.grdCirculationDetails;
            this.gridView73.Name = "gridView73";
            // 
            // gridView74
            // 
            this.gridView74.GridControl = this.grdCirculationDetails;
            this.gridView74.Name = "gridView74";
            // 
            // gridView75
            // 
            this.gridView75.GridControl = this.grdCirculationDetails;
            this.gridView75.Name = "gridView75";
            // 
            // gridView80
            // 
            this.gridView80.GridControl = this.grdCirculationDetails;
            this.gridView80.Name = "gridView80";
            // 
            // gridView81
            // 
            this.gridView81.GridControl = this.grdCirculationDetails;
            this.gridView81.Name = "gridView81";
            // 
            // gridView83
            // 
            this.gridView83.GridControl = this.grdCirculationDetails;
            this.gridView83.Name = "gridView83";
            // 
            // gridView84
            // 
            this.gridView84.GridControl = this.grdCirculationDetails;
            this.gridView84.Name = "gridView84";
            // 
            // gridView86
            // 
            this.gridView86.GridControl = this.grdCirculationDetails;
            this.gridView86.Name = "gridView86";
            // 
            // gridView87
            // 
            this.gridView87.GridControl = this.grdCirculationDetails;
            this.gridView87.Name = "gridView87";
            // 
            // gridView88
            // 
            this.gridView88.GridControl = this.grdCirculationDetails;
            this.gridView88.Name = "gridView88";
            // 
            // gridView89
            // 
            this.gridView89.GridControl = this.grdCirculationDetails;
            this.gridView89.Name = "gridView89";
            // 
            // tab_Circulation
            // 
            this.tab_Circulation.Controls.Add(this.tbpUser);
            this.tab_Circulation.Controls.Add(this.tbpUserGroup);
            resources.ApplyResources(this.tab_Circulation, "tab_Circulation");
            this.tab_Circulation.Name = "tab_Circulation";
            this.tab_Circulation.SelectedIndex = 0;
            // 
            // tbpUser
            // 
            this.tbpUser.Controls.Add(this.grdCirculationDetails);
            resources.ApplyResources(this.tbpUser, "tbpUser");
            this.tbpUser.Name = "tbpUser";
            this.tbpUser.UseVisualStyleBackColor = true;
            // 
            // tbpUserGroup
            // 
            this.tbpUserGroup.Controls.Add(this.btnRemoveGrps);
            this.tbpUserGroup.Controls.Add(this.btnAddGroup);
            this.tbpUserGroup.Controls.Add(this.grdGroupCirculationDetails);
            resources.ApplyResources(this.tbpUserGroup, "tbpUserGroup");
            this.tbpUserGroup.Name = "tbpUserGroup";
            this.tbpUserGroup.UseVisualStyleBackColor = true;
            // 
            // btnRemoveGrps
            // 
            resources.ApplyResources(this.btnRemoveGrps, "btnRemoveGrps");
            this.btnRemoveGrps.Name = "btnRemoveGrps";
            this.toolTip1.SetToolTip(this.btnRemoveGrps, resources.GetString("btnRemoveGrps.ToolTip"));
            this.btnRemoveGrps.UseVisualStyleBackColor = true;
            this.btnRemoveGrps.Click += new System.EventHandler(this.btnRemoveGrps_Click);
            // 
            // btnAddGroup
            // 
            resources.ApplyResources(this.btnAddGroup, "btnAddGroup");
            this.btnAddGroup.Name = "btnAddGroup";
            this.toolTip1.SetToolTip(this.btnAddGroup, resources.GetString("btnAddGroup.ToolTip"));
            this.btnAddGroup.UseVisualStyleBackColor = true;
            this.btnAddGroup.Click += new System.EventHandler(this.btnAddGroup_Click);
            // 
            // grdGroupCirculationDetails
            // 
            resources.ApplyResources(this.grdGroupCirculationDetails, "grdGroupCirculationDetails");
            this.grdGroupCirculationDetails.MainView = this.gvGroupCirculation;
            this.grdGroupCirculationDetails.Name = "grdGroupCirculationDetails";
            this.grdGroupCirculationDetails.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rpiNoOfCopies});
            this.grdGroupCirculationDetails.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvGroupCirculation});
            // 
            // gvGroupCirculation
            // 
            this.gvGroupCirculation.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcGroupName,
            this.gcNoOfCopies});
            this.gvGroupCirculation.GridControl = this.grdGroupCirculationDetails;
            this.gvGroupCirculation.Name = "gvGroupCirculation";
            this.gvGroupCirculation.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.gvGroupCirculation.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.gvGroupCirculation.OptionsCustomization.AllowColumnMoving = false;
            this.gvGroupCirculation.OptionsCustomization.AllowGroup = false;
            this.gvGroupCirculation.OptionsMenu.EnableColumnMenu = false;
            this.gvGroupCirculation.OptionsMenu.EnableFooterMenu = false;
            this.gvGroupCirculation.OptionsMenu.EnableGroupPanelMenu = false;
            this.gvGroupCirculation.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
            this.gvGroupCirculation.OptionsMenu.ShowGroupSortSummaryItems = false;
            this.gvGroupCirculation.OptionsSelection.MultiSelect = true;
            this.gvGroupCirculation.OptionsView.ShowGroupPanel = false;
            // 
            // gcGroupName
            // 
            resources.ApplyResources(this.gcGroupName, "gcGroupName");
            this.gcGroupName.FieldName = "GROUP_DESC";
            this.gcGroupName.Name = "gcGroupName";
            this.gcGroupName.OptionsColumn.AllowEdit = false;
            this.gcGroupName.OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
            this.gcGroupName.OptionsColumn.AllowIncrementalSearch = false;
            this.gcGroupName.OptionsColumn.AllowMove = false;
            this.gcGroupName.OptionsColumn.ShowInCustomizationForm = false;
            this.gcGroupName.OptionsFilter.AllowAutoFilter = false;
            this.gcGroupName.OptionsFilter.AllowFilter = false;
            // 
            // gcNoOfCopies
            // 
            resources.ApplyResources(this.gcNoOfCopies, "gcNoOfCopies");
            this.gcNoOfCopies.ColumnEdit = this.rpiNoOfCopies;
            this.gcNoOfCopies.FieldName = "NO_OF_COPIES";
            this.gcNoOfCopies.Name = "gcNoOfCopies";
            this.gcNoOfCopies.OptionsColumn.AllowIncrementalSearch = false;
            this.gcNoOfCopies.OptionsColumn.AllowMove = false;
            this.gcNoOfCopies.OptionsColumn.ShowInCustomizationForm = false;
            this.gcNoOfCopies.OptionsFilter.AllowAutoFilter = false;
            this.gcNoOfCopies.OptionsFilter.AllowFilter = false;
            // 
            // rpiNoOfCopies
            // 
            resources.ApplyResources(this.rpiNoOfCopies, "rpiNoOfCopies");
            this.rpiNoOfCopies.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.rpiNoOfCopies.IsFloatValue = false;
            this.rpiNoOfCopies.Mask.EditMask = resources.GetString("rpiNoOfCopies.Mask.EditMask");
            this.rpiNoOfCopies.MaxValue = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.rpiNoOfCopies.Name = "rpiNoOfCopies";
            // 
            // frmCircultionDetails
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tab_Circulation);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCircultionDetails";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmCircultionDetails_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdCirculationDetails)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSpinEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rISE_Copies)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView90)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView85)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView82)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView79)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView78)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView77)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView76)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView71)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView70)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView68)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView67)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView58)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView54)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView53)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView42)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView38)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView35)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView33)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView31)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView21)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView19)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView18)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView14)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView15)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView17)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView20)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView22)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView23)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView24)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView25)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView26)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView27)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView28)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView29)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView30)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView32)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView34)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView36)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView37)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView39)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView40)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView41)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView43)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView44)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView45)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView46)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView47)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView48)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView49)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView50)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView51)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView52)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView55)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView56)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView57)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView59)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView60)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView61)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView62)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView63)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView64)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView65)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView66)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView69)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView72)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView73)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView74)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView75)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView80)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView81)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView83)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView84)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView86)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView87)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView88)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView89)).EndInit();
            this.tab_Circulation.ResumeLayout(false);
            this.tbpUser.ResumeLayout(false);
            this.tbpUserGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdGroupCirculationDetails)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvGroupCirculation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rpiNoOfCopies)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private DevExpress.XtraGrid.GridControl grdCirculationDetails;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView;
        private DevExpress.XtraGrid.Columns.GridColumn gcName;
        private DevExpress.XtraGrid.Columns.GridColumn gcField;
        private DevExpress.XtraGrid.Columns.GridColumn gcValue;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView90;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView85;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView82;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView79;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView78;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView77;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView76;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView71;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView70;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView68;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView67;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView58;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView54;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView53;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView42;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView38;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView35;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView33;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView31;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView21;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView19;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView18;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView14;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView6;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView2;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView3;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView4;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView5;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView7;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView8;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView9;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView10;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView11;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView12;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView13;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView15;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView16;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView17;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView20;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView22;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView23;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView24;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView25;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView26;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView27;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView28;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView29;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView30;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView32;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView34;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView36;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView37;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView39;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView40;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView41;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView43;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView44;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView45;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView46;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView47;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView48;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView49;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView50;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView51;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView52;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView55;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView56;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView57;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView59;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView60;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView61;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView62;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView63;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView64;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView65;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView66;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView69;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView72;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView73;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView74;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView75;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView80;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView81;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView83;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView84;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView86;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView87;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView88;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView89;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit repositoryItemSpinEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit rISE_Copies;
        private System.Windows.Forms.TabControl tab_Circulation;
        private System.Windows.Forms.TabPage tbpUser;
        private System.Windows.Forms.TabPage tbpUserGroup;
        private System.Windows.Forms.Button btnRemoveGrps;
        private System.Windows.Forms.Button btnAddGroup;
        private DevExpress.XtraGrid.GridControl grdGroupCirculationDetails;
        private DevExpress.XtraGrid.Views.Grid.GridView gvGroupCirculation;
        private DevExpress.XtraGrid.Columns.GridColumn gcGroupName;
        private DevExpress.XtraGrid.Columns.GridColumn gcNoOfCopies;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit rpiNoOfCopies;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
