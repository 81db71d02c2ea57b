namespace Transmittal
{
    partial class frmSubmittalFileProperties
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSubmittalFileProperties));
            this.gbFileProperties = new System.Windows.Forms.GroupBox();
            this.btnDocumentType = new System.Windows.Forms.Button();
            this.txtDocumentType = new System.Windows.Forms.TextBox();
            this.lblDocumentType = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chkDonotShow = new System.Windows.Forms.CheckBox();
            this.gbFileProperties.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbFileProperties
            // 
            this.gbFileProperties.Controls.Add(this.chkDonotShow);
            this.gbFileProperties.Controls.Add(this.btnDocumentType);
            this.gbFileProperties.Controls.Add(this.txtDocumentType);
            this.gbFileProperties.Controls.Add(this.lblDocumentType);
            this.gbFileProperties.Location = new System.Drawing.Point(12, 12);
            this.gbFileProperties.Name = "gbFileProperties";
            this.gbFileProperties.Size = new System.Drawing.Size(499, 85);
            this.gbFileProperties.TabIndex = 0;
            this.gbFileProperties.TabStop = false;
            this.gbFileProperties.Text = "File Properties";
            // 
            // btnDocumentType
            // 
            this.btnDocumentType.Location = new System.Drawing.Point(425, 31);
            this.btnDocumentType.Name = "btnDocumentType";
            this.btnDocumentType.Size = new System.Drawing.Size(33, 23);
            this.btnDocumentType.TabIndex = 2;
            this.btnDocumentType.Text = "...";
            this.btnDocumentType.UseVisualStyleBackColor = true;
            this.btnDocumentType.Click += new System.EventHandler(this.btnDocumentType_Click);
            // 
            // txtDocumentType
            // 
            this.txtDocumentType.Location = new System.Drawing.Point(181, 32);
            this.txtDocumentType.Name = "txtDocumentType";
            this.txtDocumentType.ReadOnly = true;
            this.txtDocumentType.Size = new System.Drawing.Size(238, 20);
            this.txtDocumentType.TabIndex = 1;
            this.txtDocumentType.TextChanged += new System.EventHandler(this.txtDocumentType_TextChanged);
            // 
            // lblDocumentType
            // 
            this.lblDocumentType.AutoSize = true;
            this.lblDocumentType.Location = new System.Drawing.Point(30, 35);
            this.lblDocumentType.Name = "lblDocumentType";
            this.lblDocumentType.Size = new System.Drawing.Size(129, 13);
            this.lblDocumentType.TabIndex = 0;
            this.lblDocumentType.Text = "Submittal Document Type";
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(355, 103);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "&Ok";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(436, 103);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // chkDonotShow
            // 
            this.chkDonotShow.AutoSize = true;
            this.chkDonotShow.Location = new System.Drawing.Point(6, 62);
            this.chkDonotShow.Name = "chkDonotShow";
            this.chkDonotShow.Size = new System.Drawing.Size(182, 17);
            this.chkDonotShow.TabIndex = 3;
            this.chkDonotShow.Text = "Do not show this message again.";
            this.chkDonotShow.UseVisualStyleBackColor = true;
            // 
            // frmSubmittalFileProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(523, 133);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.gbFileProperties);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSubmittalFileProperties";
            this.Text = "Submittal File Properties";
            this.gbFileProperties.ResumeLayout(false);
            this.gbFileProperties.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox gbFileProperties;
        private System.Windows.Forms.Button btnDocumentType;
        private System.Windows.Forms.TextBox txtDocumentType;
        private System.Windows.Forms.Label lblDocumentType;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckBox chkDonotShow;
    }
}
