/*
 * Handles the grid, editor and toolbar events of the submittal form. File rows live in the
 * FILE_DETAILS table of oDsSubmittalDet, where gvSubmittal lets users check, type, open, add and
 * export them. gvCustom is the property grid, and its editors write typed dates and list picks
 * back into the focused DataRow. Most edits set the shared iSavePending flag to 1. Select-all
 * works in a chain: gvSubmittal_CustomDrawColumnHeader paints a box in gcChek's header and sets
 * bIsCheckBoxDrawed, then grdSubmittal_Click toggles chkSel, whose handler writes CHK. Downloads
 * run on a MyThread worker that reports through bIsCompleted and sFailedFile and calls
 * DownloadFinished back on the UI thread.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Transmittal
{
    public partial class frmSubmittalTransmital : Form
    {
        #region Designer fields
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        /// <summary>
        /// Receives the To recipients that cmdTo_Click collects through PickRecipients.
        /// </summary>
        private CustomizedControls.WRichTextBox txtToUers;
        private System.Windows.Forms.Button cmdTo;
        private System.Windows.Forms.Button cmdCC;
        private System.Windows.Forms.Button cmdDL;
        private CustomizedControls.WRichTextBox txtDisUser;
        /// <summary>
        /// Receives the CC recipients that cmdCC_Click collects through PickRecipients.
        /// </summary>
        private CustomizedControls.WRichTextBox txtCCUsers;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel5;
        private DevExpress.XtraGrid.GridControl grdSubmittal;
        private DevExpress.XtraGrid.Views.Grid.GridView gvSubmittal;
        /// <summary>
        /// Check column whose header gvSubmittal_CustomDrawColumnHeader paints as a check box;
        /// grdSubmittal_Click turns clicks on that header into chkSel toggles.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn gcChek;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit rpiSelect;
        private DevExpress.XtraGrid.Columns.GridColumn gcFileType;
        private DevExpress.XtraGrid.Columns.GridColumn gcFileName;
        private DevExpress.XtraGrid.Columns.GridColumn gcSubmittalDocType;
        /// <summary>
        /// Button editor of the document type column; its button runs rpDocumentType_ButtonClick,
        /// which opens frmSubmittalFileProperties.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit rpDocumentType;
        private DevExpress.XtraGrid.Columns.GridColumn gcSubmittalDocTypeID;
        private DevExpress.XtraGrid.Columns.GridColumn gcDocNo;
        private DevExpress.XtraGrid.Columns.GridColumn gcDocDesc;
        private DevExpress.XtraGrid.Columns.GridColumn gcSheetNo;
        private DevExpress.XtraGrid.Columns.GridColumn gcVendorDocumentNumber;
        private DevExpress.XtraGrid.Columns.GridColumn gcClientDoc;
        private DevExpress.XtraGrid.Columns.GridColumn gcRevNo;
        private DevExpress.XtraGrid.Columns.GridColumn gcUserRevNo;
        private DevExpress.XtraGrid.Columns.GridColumn gcVersionNo;
        private DevExpress.XtraGrid.Columns.GridColumn gcUploadedOn;
        private DevExpress.XtraEditors.Repository.RepositoryItemDateEdit rpiDate;
        private DevExpress.XtraGrid.Columns.GridColumn gcUPLOADED_BY;
        private DevExpress.XtraGrid.Columns.GridColumn gcRegisteredOn;
        private DevExpress.XtraGrid.Columns.GridColumn gcRegisteredBy;
        private DevExpress.XtraGrid.Columns.GridColumn gcReplacedOn;
        private DevExpress.XtraGrid.Columns.GridColumn gcReplacedBy;
        private DevExpress.XtraGrid.Columns.GridColumn gcFile_ID;
        private DevExpress.XtraGrid.Columns.GridColumn gcIdocId;
        private DevExpress.XtraGrid.Columns.GridColumn gcFile_URL;
        private DevExpress.XtraGrid.Columns.GridColumn gcFilePath;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit rpiMemo;
        private DevExpress.XtraGrid.Columns.GridColumn gcRemarks;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoExEdit rpiRemarks;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox ricboIcon;
        /// <summary>
        /// Read by index in gvSubmittal_CustomDrawGroupRow: image i is drawn for the type held in
        /// entry i of objIconArray.
        /// </summary>
        private System.Windows.Forms.ImageList imlFileIcons;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel6;
        /// <summary>
        /// Shows the FILE_DETAILS row count after files are added from disk.
        /// </summary>
        private System.Windows.Forms.TextBox txtNoOfFiles;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Select-all box; besides setting CHK on the rows, its Checked state decides whether the
        /// header box is painted checked.
        /// </summary>
        private System.Windows.Forms.CheckBox chkSel;
        private System.Windows.Forms.ToolStrip tsSubmittal_Files;
        private System.Windows.Forms.ToolStripButton tsbFroDisk;
        private System.Windows.Forms.ToolStripButton tsbRemove;
        private System.Windows.Forms.ToolStripButton tsbReplace;
        private System.Windows.Forms.ToolStripSplitButton tsbView;
        private System.Windows.Forms.ToolStripMenuItem tsbViewSubFile;
        private System.Windows.Forms.ToolStripMenuItem tsbViewWrenchDoc;
        private System.Windows.Forms.ToolStripMenuItem tsbWrenchDocDetails;
        private System.Windows.Forms.ToolStripSplitButton tsbRegister;
        private System.Windows.Forms.ToolStripMenuItem tsbRegisterNewDocument;
        private System.Windows.Forms.ToolStripMenuItem tsbReplaceExistingDocument;
        private System.Windows.Forms.ToolStripButton tsbDownload;
        private System.Windows.Forms.ToolStripButton tsbStopDownLoad;
        private System.Windows.Forms.ToolStripDropDownButton tsddbExport;
        private System.Windows.Forms.ToolStripMenuItem tsmiEXCEL;
        private System.Windows.Forms.ToolStripMenuItem tsmiHTML;
        private System.Windows.Forms.ToolStripMenuItem tsmiPDF;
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
        private System.Windows.Forms.ToolStripMenuItem tsmiStamp;
        private System.Windows.Forms.OpenFileDialog OFDTransmittalRpt;
        private System.Windows.Forms.ToolTip toolTip1;
        private DevExpress.XtraNavBar.NavBarGroup navBarGroup4;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer4;
        private DevExpress.XtraTreeList.TreeList xtlAttachment;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn3;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn4;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn5;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn6;
        private System.Windows.Forms.ContextMenuStrip cmnuAttachment;
        private System.Windows.Forms.ToolStripMenuItem tsmiAttach;
        private System.Windows.Forms.ToolStripMenuItem tsmiAddWrenchDocument;
        private System.Windows.Forms.ToolStripMenuItem tsmiNewWrenchDocument;
        private System.Windows.Forms.ToolStripMenuItem tsmiExistingWrenchDocument;
        private System.Windows.Forms.ToolStripMenuItem tsmiViewAttachment;
        private System.Windows.Forms.ToolStripMenuItem tsmiCopyAttachment;
        private System.Windows.Forms.ToolStripMenuItem tsmiDeleteAttachment;
        private System.Windows.Forms.ToolStrip tlsAttachmentsMenu;
        private System.Windows.Forms.ToolStripButton tlcAttach;
        private System.Windows.Forms.ToolStripSplitButton tssbAddAttachment;
        private System.Windows.Forms.ToolStripMenuItem tsmiNewAttachment;
        private System.Windows.Forms.ToolStripMenuItem tsmiExistingDocument;
        private System.Windows.Forms.ToolStripButton tlcViewAttachment;
        private System.Windows.Forms.ToolStripButton tlcCopyAttachment;
        private System.Windows.Forms.ToolStripButton tlcRemoveAttachment;
        private System.Windows.Forms.TextBox txtDistri;
        private System.Windows.Forms.ComboBox cboTC;
        private System.Windows.Forms.TextBox txtLCS;
        private System.Windows.Forms.ToolStripMenuItem mnuCopyOut;
        private DevExpress.XtraNavBar.NavBarGroup navBarGroup1;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer6;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraTreeList.TreeList xtlReport;
        private DevExpress.XtraTreeList.Columns.TreeListColumn xtlSubID;
        private DevExpress.XtraTreeList.Columns.TreeListColumn xtlOrigFileName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn xtlFile;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcFilePath;
        private System.Windows.Forms.ToolStrip tlsreport;
        private System.Windows.Forms.ToolStripButton tlcAttachReport;
        private System.Windows.Forms.ToolStripButton tlcDetach;
        private System.Windows.Forms.ToolStripButton tlcview;
        private System.Windows.Forms.GroupBox gpboxTransDetailsBottom;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.TextBox txtSubmittedBy;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtCreatedBy;
        private System.Windows.Forms.DateTimePicker dtpSubmitted;
        private System.Windows.Forms.DateTimePicker dtpCompletedOn;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.TextBox txtCompletedBy;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.DateTimePicker dtpCreatedOn;
        private System.Windows.Forms.Label label6;
        private DevExpress.XtraNavBar.NavBarGroup navBarGroup2;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer7;
        private System.Windows.Forms.GroupBox gpboxTransDetailTop;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.TextBox txtTransimttalReference;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.TextBox txtOrderNo;
        private System.Windows.Forms.Button btnOrderRemove;
        private System.Windows.Forms.Button btnClearSubType;
        private System.Windows.Forms.Button cmdSubmittalType;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtStatus;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Button cmdOrderNo;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtSumbittalType;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtSubmittalNo;
        private System.Windows.Forms.Button btnGenerateSubmittalNo;
        private DevExpress.XtraNavBar.NavBarGroup navBarGroup3;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer8;
        private System.Windows.Forms.Panel panel2;
        private DevExpress.XtraNavBar.NavBarControl navBarControl2;
        private DevExpress.XtraNavBar.NavBarGroup navBarGroup5;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer1;
        private DevExpress.XtraNavBar.NavBarControl navBarControl1;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer2;
        private DevExpress.XtraGrid.GridControl grdCustom;
        private DevExpress.XtraGrid.Views.Grid.GridView gvCustom;
        private DevExpress.XtraGrid.Columns.GridColumn gcProperty;
        private DevExpress.XtraGrid.Columns.GridColumn gcValue;
        private DevExpress.XtraGrid.Columns.GridColumn gcMandatory;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit chkIsMandatory;
        private DevExpress.XtraGrid.Columns.GridColumn gcHasLov;
        private DevExpress.XtraGrid.Columns.GridColumn gcCanView;
        private DevExpress.XtraGrid.Columns.GridColumn gcCanEdit;
        private DevExpress.XtraGrid.Columns.GridColumn gcDataType;
        private DevExpress.XtraGrid.Columns.GridColumn gcClassId;
        private DevExpress.XtraGrid.Columns.GridColumn gcCharId;
        private DevExpress.XtraGrid.Columns.GridColumn gcIsObsolete;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit riTextEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit riNumberEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemDateEdit riDateEdit;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit riButtonEdit;
        /// <summary>
        /// List editor for property values; LoadLovItems fills it when its button is pressed, and
        /// its popup stays shut while it has no items.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox rpiComboAuto;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView3;
        private DevExpress.XtraNavBar.NavBarGroup navBarGroup6;
        private System.Windows.Forms.ToolStripMenuItem mnuView;
        private System.Windows.Forms.ToolStrip tsTrans;
        private System.Windows.Forms.ToolStripButton tsbNew;
        private System.Windows.Forms.ToolStripSplitButton tsbOpen;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton tsbEdit;
        private System.Windows.Forms.ToolStripButton tsbSave;
        private System.Windows.Forms.ToolStripButton tsbDelete;
        private System.Windows.Forms.ToolStripButton tsbSubmit;
        private System.Windows.Forms.ToolStripButton tsbComplete;
        private System.Windows.Forms.ToolStripButton tbsClear;
        private System.Windows.Forms.ToolStripButton tsbRefresh;
        private System.Windows.Forms.ToolStripButton tsbExit;
        private System.Windows.Forms.ToolStripButton tsbHelp;
        private System.Windows.Forms.ToolStripButton tsbClose;
        private System.Windows.Forms.ToolStripButton tsbRestore;
        private System.Windows.Forms.ToolStripButton tsbMinimise;
        private System.Windows.Forms.ContextMenuStrip mnuDocDet;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox rpiComboWrench;
        #endregion

        #region Designer handlers
        /// <summary>
        /// Passes the To text box, the To user type, the caption "To" and
        /// ExternalResourcesToTextboxes to PickRecipients; cmdCC_Click differs only in these
        /// arguments.
        /// </summary>
        private void cmdTo_Click(object sender, EventArgs e)
        {
            PickRecipients(txtToUers, (int)Shared.NucleusEnumerators.UserType.To, "To", ExternalResourcesToTextboxes);
        }

        private void cmdCC_Click(object sender, EventArgs e)
        {
            PickRecipients(txtCCUsers, (int)Shared.NucleusEnumerators.UserType.CC, "CC", ExternalResourcesCcTextboxes);
        }

        /// <summary>
        /// Checks or unchecks every file row shown.
        /// </summary>
        private void chkSel_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Returns quietly when no file table is loaded yet, so toggling before any files
                // exist changes nothing.
                if (oDsSubmittalDet == null || !oDsSubmittalDet.Tables.Contains("FILE_DETAILS")) return;
                // Commits an open cell editor first, so its pending value is written to its row
                // before the loop sets CHK on every row.
                gvSubmittal.PostEditor();
                // Rows with ROW_STATUS 'D' are skipped and keep their CHK. Example: with three
                // rows, one marked 'D', checking the box sets CHK to 1 on the other two.
                foreach (DataRow oDr in oDsSubmittalDet.Tables["FILE_DETAILS"].Select("ROW_STATUS<>'D'"))
                    oDr["CHK"] = chkSel.Checked ? 1 : 0;
                // RefreshData re-reads the rows into the view, and Invalidate repaints the grid so
                // the header box, drawn from chkSel.Checked, shows the new state.
                gvSubmittal.RefreshData();
                grdSubmittal.Invalidate();
            }
            catch (Exception ex)
            {
                // Failures are only logged; the inner catch keeps a failing logger from throwing
                // out of the event handler.
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "chkSel_CheckedChanged", this.Name, "Submittal"); }
                catch { }
            }
        }

        /// <summary>
        /// A click on the check box drawn in the check column's header works as the select-all box.
        /// </summary>
        private void grdSubmittal_Click(object sender, EventArgs e)
        {
            try
            {
                // Until the header box has been painted once, a click on the header is not treated
                // as a toggle.
                if (!bIsCheckBoxDrawed) return;
                // Control.MousePosition is in screen coordinates, so it is converted to grid
                // client coordinates before the hit test.
                DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo oHit = gvSubmittal.CalcHitInfo(grdSubmittal.PointToClient(Control.MousePosition));
                // Only a click in the gcChek header counts; setting chkSel.Checked raises its
                // CheckedChanged, which updates the rows and repaints.
                if (oHit.InColumn && oHit.Column == gcChek) chkSel.Checked = !chkSel.Checked;
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "grdSubmittal_Click", this.Name, "Submittal"); }
                catch { }
            }
        }

        private void gvSubmittal_CustomDrawColumnHeader(object sender, DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventArgs e)
        {
            // Headers other than gcChek, including calls with no column, keep the default drawing.
            if (e.Column == null || e.Column != gcChek) return;
            e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
            // Centres a 13 by 13 box in the header. For bounds at X 40 with width 50, the left
            // edge is 40 + (50 - 13) / 2 = 58 with integer division.
            ControlPaint.DrawCheckBox(e.Graphics, new Rectangle(e.Bounds.X + (e.Bounds.Width - 13) / 2, e.Bounds.Y + (e.Bounds.Height - 13) / 2, 13, 13), chkSel.Checked ? ButtonState.Checked : ButtonState.Normal);
            // Handled stops the default header painting, so the caption is not drawn over the box.
            e.Handled = true;
            // Records that the header box exists; grdSubmittal_Click waits for this flag.
            bIsCheckBoxDrawed = true;
        }

        /// <summary>
        /// Draws the file type's icon at the end of its group row.
        /// </summary>
        private void gvSubmittal_CustomDrawGroupRow(object sender, DevExpress.XtraGrid.Views.Base.RowObjectCustomDrawEventArgs e)
        {
            try
            {
                // Without the icon table there is nothing to match, so the group row keeps the
                // default drawing.
                if (objIconArray == null) return;
                // The group value is upper-cased, and so is each table entry, so a group of '.pdf'
                // matches an entry of '.PDF'.
                string sType = Convert.ToString(gvSubmittal.GetGroupRowValue(e.RowHandle)).ToUpper();
                // Bounded by both the icon list and the image list, so index i is also valid in
                // imlFileIcons.
                for (int i = 0; i < objAListIcon.Count && i < imlFileIcons.Images.Count; i++)
                {
                    // objIconArray[0, i, 1] holds the type text compared with the group value;
                    // entry i pairs with imlFileIcons.Images[i].
                    if (objIconArray[0, i, 1].ToString().ToUpper() != sType) continue;
                    // Paints the normal group row first, because setting Handled below stops the
                    // default drawing.
                    e.Painter.DrawObject(e.Info);
                    // Draws a 16 by 16 icon 20 pixels in from the right edge, centred vertically.
                    // For bounds at Y 100 with height 24, it is drawn at Y 104.
                    e.Graphics.DrawImage(imlFileIcons.Images[i], e.Bounds.Right - 20, e.Bounds.Y + (e.Bounds.Height - 16) / 2, 16, 16);
                    e.Handled = true;
                    // Stops at the first matching entry; a type with no match keeps the default
                    // drawing.
                    return;
                }
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "gvSubmittal_CustomDrawGroupRow", this.Name, "Submittal"); }
                catch { }
            }
        }

        private void gvSubmittal_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            // Only Remarks and document type edits set the flag here; changes to other columns
            // leave iSavePending as it was.
            if (e.Column == gcRemarks || e.Column == gcSubmittalDocType) iSavePending = 1;
        }

        private void gvSubmittal_ValidateRow(object sender, DevExpress.XtraGrid.Views.Base.ValidateRowEventArgs e)
        {
            // e.Row may not be a DataRowView, in which case nothing is ended; otherwise EndEdit
            // commits the row's pending values to its DataRow when the grid validates it.
            DataRowView oDrv = e.Row as DataRowView;
            if (oDrv != null) oDrv.EndEdit();
        }

        /// <summary>
        /// Opens the file of the double-clicked row: the stored file, or the local one not yet
        /// uploaded.
        /// </summary>
        private void gvSubmittal_DoubleClick(object sender, EventArgs e)
        {
            string sErr = string.Empty;
            try
            {
                // Acts on the focused row; when no data row is focused nothing opens.
                DataRow oDr = gvSubmittal.GetDataRow(gvSubmittal.FocusedRowHandle);
                if (oDr == null) return;
                FileManager.FileManager oFileManager = new FileManager.FileManager(ref oTools);
                // A positive SUBMITTAL_FILE_ID opens the stored file by id. Otherwise a non-blank
                // SOURCE_LOCATION opens the local path, as for rows added from disk to an unsaved
                // submittal.
                int iFileId = oTools.ConvertToInt(oDr["SUBMITTAL_FILE_ID"].ToString());
                if (iFileId > 0) oFileManager.View_File(iFileId, ref sErr);
                else if (oDr["SOURCE_LOCATION"].ToString().Trim().Length > 0) oFileManager.View(oDr["SOURCE_LOCATION"].ToString(), ref sErr);
                // Errors reported through sErr become an exception, so they reach the same warning
                // box as thrown errors.
                if (sErr.Trim().Length > 0) throw new Exception(sErr);
            }
            catch (Exception ex)
            {
                // Shown as a warning only; nothing is logged here.
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void rpiSelect_Click(object sender, EventArgs e)
        {
            // Posts the check editor's value at once, so CHK changes as soon as the box is clicked
            // instead of when focus leaves the cell.
            gvSubmittal.PostEditor();
        }

        private void rpiSelect_Validating(object sender, CancelEventArgs e)
        {
            // Ends the focused row's pending edit while the check editor validates, so the new CHK
            // value is in the DataRow.
            DataRow oDr = gvSubmittal.GetDataRow(gvSubmittal.FocusedRowHandle);
            if (oDr != null) oDr.EndEdit();
        }

        /// <summary>
        /// Picks the submittal document type of the focused file row.
        /// </summary>
        private void rpDocumentType_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            try
            {
                DataRow oDr = gvSubmittal.GetDataRow(gvSubmittal.FocusedRowHandle);
                // Nothing happens when no row is focused or the document type column does not
                // allow editing.
                if (oDr == null || !gcSubmittalDocType.OptionsColumn.AllowEdit) return;
                frmSubmittalFileProperties oFrm = new frmSubmittalFileProperties(ref oTools);
                oFrm.StartPosition = FormStartPosition.CenterParent;
                oFrm.ShowDialog();
                // A null DOC_TYPE_ID means the dialog closed without a choice, and the row is left
                // as it was.
                if (oFrm.DOC_TYPE_ID == null) return;
                // Called before writing so the DOC_TYPE and id columns exist in the row's table.
                EnsureFileColumns(oDr.Table);
                oDr["DOC_TYPE"] = oFrm.DOC_TYPE;
                // An id of 0 or less is stored as DBNull instead of a number.
                oDr["DOC_TYPE_ID"] = oFrm.DOC_TYPE_ID > 0 ? (object)oFrm.DOC_TYPE_ID : DBNull.Value;
                // SUBMITTAL_DOC_TYPE_ID copies DOC_TYPE_ID, so both hold the same id or both hold
                // DBNull.
                oDr["SUBMITTAL_DOC_TYPE_ID"] = oDr["DOC_TYPE_ID"];
                gvSubmittal.RefreshData();
                iSavePending = 1;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Adds files from disk: type and size checks, document type from frmSubmittalFileProperties
        /// (or the type saved with "do not show again"). A new submittal keeps them as 'A' rows
        /// until it is saved; a saved one uploads them at once.
        /// </summary>
        private void tsbFroDisk_Click(object sender, EventArgs e)
        {
            string sErr = string.Empty;
            string sSaved = string.Empty;
            int iDocTypeId = 0;
            string sDocType = string.Empty;
            // Holds one row per chosen path with its extension, for the restricted-type check;
            // ERROR and ERROR_INDEX are not filled here.
            DataSet Allfiles = new DataSet();
            try
            {
                OpenFileDialog oDlg = new OpenFileDialog();
                oDlg.Title = "Select Submittal Files";
                oDlg.Multiselect = true;
                // Cancelling or choosing nothing leaves the grid untouched.
                if (oDlg.ShowDialog() != DialogResult.OK || oDlg.FileNames.Length == 0) return;

                Allfiles.Tables.Add("FILE_TYPES");
                Allfiles.Tables[0].Columns.Add("PATH", typeof(string));
                Allfiles.Tables[0].Columns.Add("FILE_TYPE", typeof(string));
                Allfiles.Tables[0].Columns.Add("ERROR", typeof(string));
                Allfiles.Tables[0].Columns.Add("ERROR_INDEX", typeof(int));
                foreach (string sFile in oDlg.FileNames)
                {
                    DataRow dtRow = Allfiles.Tables[0].NewRow();
                    dtRow["PATH"] = sFile;
                    // The extension keeps its dot and is upper-cased, so plan.dwg gives '.DWG'.
                    dtRow["FILE_TYPE"] = Path.GetExtension(sFile).ToUpper();
                    Allfiles.Tables[0].Rows.Add(dtRow);
                }
                // Marks the rows unchanged before the table goes to GetRestrictedFileTypes.
                Allfiles.AcceptChanges();
                // A return of -1 stops the whole add, and no file of the selection is added.
                if (oTools.GetRestrictedFileTypes(Allfiles, ref sErr, false) == -1) return;
                foreach (string sFile in oDlg.FileNames)
                {
                    // Every file is size-checked before any is added; the first one that does not
                    // pass shows sErr and ends the add.
                    if (oTools.CheckFileSizeExceedsAllowedSize(new FileInfo(sFile).Length, false, ref sErr) != 1)
                    {
                        MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                }

                // A type id saved in WrenchConfig.xml under DOC_SUBMITTAL and SUBMITTALDOCTYPE
                // skips the dialog; that id is used, and sDocType stays empty.
                if (Shared.Manager.ReadData("DOC_SUBMITTAL", "SUBMITTALDOCTYPE", ref sSaved, Application.StartupPath + "\\WrenchConfig.xml", ref sErr) == 1 && sSaved.Trim().Length > 0)
                    iDocTypeId = oTools.ConvertToInt(sSaved);
                else
                {
                    frmSubmittalFileProperties oFrm = new frmSubmittalFileProperties(ref oTools);
                    oFrm.StartPosition = FormStartPosition.CenterParent;
                    oFrm.ShowDialog();
                    // Closing the dialog without a type cancels the add.
                    if (oFrm.DOC_TYPE_ID == null) return;
                    iDocTypeId = (int)oFrm.DOC_TYPE_ID;
                    sDocType = oFrm.DOC_TYPE;
                }

                // Builds the detail dataset on demand, so a new submittal can take files before
                // any details are loaded.
                if (oDsSubmittalDet == null || !oDsSubmittalDet.Tables.Contains("FILE_DETAILS")) GetDetailsDatasource();
                DataTable dtFiles = oDsSubmittalDet.Tables["FILE_DETAILS"];
                EnsureFileColumns(dtFiles);
                // Clone copies only the schema, including any columns EnsureFileColumns just
                // added, so the new rows are built apart from the grid's table.
                DataTable dtNew = dtFiles.Clone();
                foreach (string sFile in oDlg.FileNames)
                {
                    DataRow oDr = dtNew.NewRow();
                    oDr["CHK"] = 0;
                    oDr["ORIGINAL_F_NAME"] = Path.GetFileName(sFile);
                    oDr["FILE_TYPE"] = Path.GetExtension(sFile).ToUpper();
                    oDr["SOURCE_LOCATION"] = sFile;
                    // 'A' marks a row added but not yet stored; the select-all loop treats it like
                    // any other row not marked 'D'.
                    oDr["ROW_STATUS"] = "A";
                    oDr["REMARKS"] = string.Empty;
                    oDr["DOC_TYPE"] = sDocType;
                    // The id columns are set only for a positive id; otherwise they stay DBNull.
                    if (iDocTypeId > 0) { oDr["DOC_TYPE_ID"] = iDocTypeId; oDr["SUBMITTAL_DOC_TYPE_ID"] = iDocTypeId; }
                    dtNew.Rows.Add(oDr);
                }
                Cursor.Current = Cursors.WaitCursor;
                // A saved submittal (iSubmittalID above 0) uploads the new rows at once and
                // reloads the grid. If UploadNewFiles returns anything but 1, the method returns
                // with the count and the save flag unchanged.
                if (iSubmittalID > 0)
                {
                    if (UploadNewFiles(dtNew) != 1) return;
                    RefreshGrid();
                }
                else
                {
                    // For an unsaved submittal the rows are merged into FILE_DETAILS.
                    // AcceptChanges clears their DataRow state, so only ROW_STATUS 'A' still tells
                    // them apart from loaded rows.
                    dtFiles.Merge(dtNew);
                    dtFiles.AcceptChanges();
                    BindFileDetails(dtFiles);
                }
                // Counts every row of the table, including rows with ROW_STATUS 'D'.
                txtNoOfFiles.Text = oDsSubmittalDet.Tables["FILE_DETAILS"].Rows.Count.ToString();
                iSavePending = 1;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "tsbFroDisk_Click", this.Name, "Submittal"); }
                catch { }
            }
            finally
            {
                // Restores the cursor on every path, including the early returns after the wait
                // cursor was set.
                Cursor.Current = Cursors.Default;
            }
        }

        private void tsbWrenchDocDetails_Click(object sender, EventArgs e)
        {
            // Passes the VF_ATTRIBUTE option to ViewSubmittalFile.
            ViewSubmittalFile((int)Shared.NucleusEnumerators.Submittal.ViewFileOption.VF_ATTRIBUTE);
        }

        private void tsbStopDownLoad_Click(object sender, EventArgs e)
        {
            // Ends the download thread first, then calls RestoreAfterDownload.
            KillSearchThread();
            RestoreAfterDownload();
        }

        private void tsmiEXCEL_Click(object sender, EventArgs e)
        {
            // Each export item passes its save-dialog filter and the matching gvSubmittal export
            // method to ExportSubmittalGrid.
            ExportSubmittalGrid("Excel files (*.xls)|*.xls", gvSubmittal.ExportToXls);
        }

        private void tsmiHTML_Click(object sender, EventArgs e)
        {
            ExportSubmittalGrid("HTML files (*.html)|*.html", gvSubmittal.ExportToHtml);
        }

        private void tsmiPDF_Click(object sender, EventArgs e)
        {
            ExportSubmittalGrid("PDF files (*.pdf)|*.pdf", gvSubmittal.ExportToPdf);
        }

        /// <summary>
        /// Every button of this toolbar has its own Click handler; a click first commits what is
        /// still in an open grid editor, so the handler sees it.
        /// </summary>
        private void tsTrans_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Both grids are posted, whichever of them holds the open editor.
            gvSubmittal.PostEditor();
            gvCustom.PostEditor();
        }

        private void tsbClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void tsbMinimise_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        private void tsbRestore_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Normal;
        }

        private void tsbHelp_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens Transmittal.chm from the application folder; a failure is shown as a
                // warning.
                Help.ShowHelp(this, Path.Combine(Application.StartupPath, "Transmittal.chm"));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// A maximized window shows its own minimise, restore and close buttons, otherwise Exit.
        /// </summary>
        private void frmSubmittalTransmital_Resize(object sender, EventArgs e)
        {
            // Every state but Maximized, Minimized included, shows Exit and hides the three window
            // buttons.
            bool bMax = WindowState == FormWindowState.Maximized;
            tsbMinimise.Visible = bMax;
            tsbRestore.Visible = bMax;
            tsbClose.Visible = bMax;
            tsbExit.Visible = !bMax;
        }

        /// <summary>
        /// Stops a running download and keeps the grid layout that Load restores.
        /// </summary>
        private void frmSubmittalTransmital_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops the download thread before the layout is saved, as part of closing.
            KillSearchThread();
            try
            {
                // An empty sCurrentViewFilePath skips the save; a failed save is only logged, and
                // closing goes on.
                if (sCurrentViewFilePath.Length > 0) gvSubmittal.SaveLayoutToXml(sCurrentViewFilePath);
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "frmSubmittalTransmital_FormClosing", this.Name, "Submittal"); }
                catch { }
            }
        }

        private void navBarControl2_MouseDown(object sender, MouseEventArgs e)
        {
            // Any mouse press on navBarControl2 makes navBarGroup5 the active group and expands
            // it.
            navBarControl2.ActiveGroup = navBarGroup5;
            navBarGroup5.Expanded = true;
        }

        private void grdCustom_FontChanged(object sender, EventArgs e)
        {
            // Redraws the property grid after its font changes.
            grdCustom.Refresh();
        }

        private void grdCustom_Click(object sender, EventArgs e)
        {
            // Clicks, selection changes, focused row changes and focused column changes all call
            // SetCustomValueEditor, so the value editor is chosen again whenever the current cell
            // may have changed.
            SetCustomValueEditor();
        }

        private void gvCustom_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            SetCustomValueEditor();
        }

        private void gvCustom_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            SetCustomValueEditor();
        }

        private void gvCustom_FocusedColumnChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedColumnChangedEventArgs e)
        {
            SetCustomValueEditor();
        }

        private void riButtonEdit_Click(object sender, EventArgs e)
        {
            // A click on the button editor opens the value list through ShowWrenchLovValues.
            ShowWrenchLovValues();
        }

        private void riDateEdit_Click(object sender, EventArgs e)
        {
            // The sender is the in-place DateEdit, so its calendar opens on a click; any other
            // sender is ignored.
            DevExpress.XtraEditors.DateEdit oEdit = sender as DevExpress.XtraEditors.DateEdit;
            if (oEdit != null) oEdit.ShowPopup();
        }

        private void riDateEdit_EditValueChanged(object sender, EventArgs e)
        {
            // Any change to a date value sets iSavePending to 1.
            iSavePending = 1;
        }

        private void riDateEdit_Leave(object sender, EventArgs e)
        {
            // Leaving the date editor commits its value to the property row.
            gvCustom.PostEditor();
        }

        /// <summary>
        /// A typed date is read with the user's settings; blank text clears the value.
        /// </summary>
        private void riDateEdit_ParseEditValue(object sender, DevExpress.XtraEditors.Controls.ConvertEditValueEventArgs e)
        {
            DateTime dtValue;
            // Null values and values that are already DateTime are left to the default conversion.
            if (e.Value == null || e.Value is DateTime) return;
            // Whitespace-only text becomes DBNull, and parsable text becomes a DateTime read with
            // the current culture. Text that does not parse keeps the default handling, because
            // Handled stays false.
            if (e.Value.ToString().Trim().Length == 0) e.Value = DBNull.Value;
            else if (DateTime.TryParse(e.Value.ToString(), out dtValue)) e.Value = dtValue;
            else return;
            // Handled makes the editor use e.Value as set here.
            e.Handled = true;
        }

        private void rpiComboAuto_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // Loads the list items for the focused property row when the combo's button is
            // pressed.
            LoadLovItems(gvCustom.GetDataRow(gvCustom.FocusedRowHandle));
        }

        private void rpiComboAuto_QueryPopUp(object sender, CancelEventArgs e)
        {
            // An empty list opens no popup, for example before LoadLovItems has filled it.
            e.Cancel = rpiComboAuto.Items.Count == 0;
        }

        /// <summary>
        /// Delete or Backspace clears the list value; the value itself is only picked from the list.
        /// </summary>
        private void rpiComboAuto_KeyDown(object sender, KeyEventArgs e)
        {
            // Other keys pass through unchanged.
            if (e.KeyCode != Keys.Delete && e.KeyCode != Keys.Back) return;
            DataRow oDr = gvCustom.GetDataRow(gvCustom.FocusedRowHandle);
            if (oDr == null) return;
            // The text and the LOV id are cleared together, so the row keeps no id for a cleared
            // value.
            oDr["CHAR_VALUE"] = string.Empty;
            oDr["LOV_IDs"] = string.Empty;
            if (gvCustom.ActiveEditor != null) gvCustom.ActiveEditor.Text = string.Empty;
            // Handled keeps the key from also editing the editor's text.
            e.Handled = true;
        }

        /// <summary>
        /// Stores the picked list value with its LOV id in the property row.
        /// </summary>
        private void rpiComboAuto_SelectedValueChanged(object sender, EventArgs e)
        {
            try
            {
                DataRow oDr = gvCustom.GetDataRow(gvCustom.FocusedRowHandle);
                if (oDr == null || gvCustom.ActiveEditor == null) return;
                // The value is taken from the active editor's text, before the editor posts it to
                // the row.
                string sValue = gvCustom.ActiveEditor.Text;
                // Finds the LOV row by CLASS_ID, CHAR_ID and display text. Quotes in the text are
                // doubled for the filter, so it's becomes it''s.
                DataRow[] oDrLov = oDsLovMasterDetails.Tables[0].Select("CLASS_ID=" + oTools.ConvertToInt(oDr["CLASS_ID"].ToString()) + " AND CHAR_ID=" + oTools.ConvertToInt(oDr["CHAR_ID"].ToString()) + " AND LOV_DISPLAY='" + sValue.Replace("'", "''") + "'");
                oDr["CHAR_VALUE"] = sValue;
                // With no matching LOV row the text is kept but the id is cleared; with several
                // matches, the first one's id is used.
                oDr["LOV_IDs"] = oDrLov.Length > 0 ? oDrLov[0]["LOV_ID"].ToString() : string.Empty;
                iSavePending = 1;
            }
            catch (Exception ex)
            {
                // Failures are only logged; the user sees no message.
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "rpiComboAuto_SelectedValueChanged", this.Name, "Submittal"); }
                catch { }
            }
        }
        #endregion

        #region Download thread
        /// <summary>
        /// Copies the vault files listed in INPUT_MAIN (FILE_ID, ORIGINAL_F_NAME) into the chosen
        /// folder, over files of the same name there (the folder is offered again next time). Files that fail are collected in the form's sFailedFile; the form is told on its
        /// own thread when the copy ends. An abort (Stop) ends it without that notice.
        /// </summary>
        public class MyThread
        {
            /// <summary>
            /// Dataset whose INPUT_MAIN table lists the files to copy.
            /// </summary>
            DataSet oDsFiles;
            /// <summary>
            /// Target folder; each file is written there under its ORIGINAL_F_NAME.
            /// </summary>
            string sPath;
            Shared.Tools oTools;
            /// <summary>
            /// The form whose bIsCompleted, sFailedFile and DownloadFinished this thread uses.
            /// </summary>
            frmSubmittalTransmital oForm;

            public MyThread(DataSet roDsFiles, string rsPath, ref Shared.Tools roTools, frmSubmittalTransmital roForm)
            {
                oDsFiles = roDsFiles;
                sPath = rsPath;
                oTools = roTools;
                oForm = roForm;
            }

            public void run()
            {
                string sErr = string.Empty;
                // Both results are reset at the start of each run, so a new download does not
                // report failures from an earlier one.
                oForm.bIsCompleted = true;
                oForm.sFailedFile = string.Empty;
                try
                {
                    FileManager.FileManager oFileManager = new FileManager.FileManager(ref oTools);
                    foreach (DataRow oDr in oDsFiles.Tables["INPUT_MAIN"].Rows)
                    {
                        // Cleared for each file, so each message belongs to its own file.
                        sErr = string.Empty;
                        // A Copy return below 1 counts as a failure, and the loop goes on with the
                        // next file. Example: of three files, a failing second one leaves
                        // bIsCompleted false and one line for it in sFailedFile.
                        if (oFileManager.Copy(oTools.ConvertToInt(oDr["FILE_ID"].ToString()), Path.Combine(sPath, oDr["ORIGINAL_F_NAME"].ToString()), ref sErr, 1) < 1)
                        {
                            oForm.bIsCompleted = false;
                            // Each failure adds one line: the file name, a space, the error text
                            // and a newline.
                            oForm.sFailedFile += oDr["ORIGINAL_F_NAME"].ToString() + " " + sErr + "\n";
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    // Returns before the notice; the results stay as far as the loop got.
                    return;
                }
                catch (Exception ex)
                {
                    // Any other error ends the loop; its message is appended after the failures
                    // collected so far.
                    oForm.bIsCompleted = false;
                    oForm.sFailedFile += ex.Message;
                    try { oTools.ErrorLog(ex.ToString(), ex.Message, "MyThread.run", oForm.Name, "Submittal"); }
                    catch { }
                }
                // BeginInvoke queues DownloadFinished on the form's UI thread without waiting;
                // when the form has no window handle, the call is skipped.
                if (oForm.IsHandleCreated) oForm.BeginInvoke(new MethodInvoker(oForm.DownloadFinished));
            }
        }

        /// <summary>
        /// Keeps the focused file row (by key) across a reload of the grid.
        /// </summary>
        class GridViewRefreshHelper
        {
            DevExpress.XtraGrid.Views.Grid.GridView oView;
            string sKeyField;
            /// <summary>
            /// Key of the focused row saved by SaveViewInfo, or null when none was saved.
            /// </summary>
            object oFocusedKey = null;

            public GridViewRefreshHelper(DevExpress.XtraGrid.Views.Grid.GridView roView, string rsKeyField)
            {
                oView = roView;
                sKeyField = rsKeyField;
            }

            /// <summary>
            /// Call before the reload. Stores the focused row's key, or null when no data row is
            /// focused or the key column is missing.
            /// </summary>
            public void SaveViewInfo()
            {
                DataRow oDr = oView.GetDataRow(oView.FocusedRowHandle);
                oFocusedKey = (oDr != null && oDr.Table.Columns.Contains(sKeyField)) ? oDr[sKeyField] : null;
            }

            /// <summary>
            /// Call after the reload. Does nothing when no key was saved.
            /// </summary>
            public void LoadViewInfo()
            {
                if (oFocusedKey == null) return;
                // Treats 0 to RowCount - 1 as row handles and stops at the first match; when the
                // key is no longer found, the focus stays where the reload put it.
                for (int i = 0; i < oView.RowCount; i++)
                {
                    DataRow oDr = oView.GetDataRow(i);
                    // Keys are compared as strings, so an int 5 matches a stored string "5".
                    if (oDr != null && oDr.Table.Columns.Contains(sKeyField) && oDr[sKeyField].ToString() == oFocusedKey.ToString())
                    {
                        oView.FocusedRowHandle = i;
                        return;
                    }
                }
            }
        }
        #endregion
    }
}
