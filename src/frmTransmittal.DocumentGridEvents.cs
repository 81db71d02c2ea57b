/*
 * Handles mouse, context-menu and editor events of the transmittal form's documents grid, turning
 * each into an action on one document or on several. Two helpers decide which rows an action
 * touches: single-document actions read the focused row, while batch actions take the selection
 * and fall back to the focused row. File actions go through Utilities.DocumentTools to copy stored
 * files out, either to a path the user picks or to the temp folder, and to attach specter or
 * comment files to a document's revision. Grid edits set iSavePending to 1 to mark unsaved
 * changes. Handlers that can fail catch every exception and log it through oTools.ErrorLog, which
 * is itself wrapped so a logging failure is swallowed; many also show the exception's message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Shared;
using WMsg;

namespace Transmittal
{
    // Handlers of the documents grid and its context menu.
    public partial class frmTransmittal : System.Windows.Forms.Form
    {
        /// <summary>Rows of the selected documents, or of the focused one when none is selected.</summary>
        private List<DataRow> SelectedDocRows()
        {
            // The list starts empty and only gets rows that resolve, so callers may receive an
            // empty list.
            List<DataRow> lstRows = new List<DataRow>();
            int[] iRows = gvTransmittalDocs.GetSelectedRows();
            // A null result from GetSelectedRows is treated the same as an empty one: the focused
            // row's handle stands in for the selection.
            if (iRows == null || iRows.Length == 0) iRows = new int[] { gvTransmittalDocs.FocusedRowHandle };
            foreach (int iRow in iRows)
            {
                DataRow dr = gvTransmittalDocs.GetDataRow(iRow);
                // Handles that map to no data row are skipped instead of adding null entries.
                if (dr != null) lstRows.Add(dr);
            }
            return lstRows;
        }

        /// <summary>
        /// Returns null when the focused handle maps to no data row; every single-document handler
        /// below checks for null and returns quietly.
        /// </summary>
        private DataRow FocusedDocRow()
        {
            return gvTransmittalDocs.GetDataRow(gvTransmittalDocs.FocusedRowHandle);
        }

        private void cmdDI_Click(object sender, EventArgs e)
        {
            try
            {
                // A failure is only logged; no message box is shown here.
                DeleteItem();
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "cmdDI_Click", this.Name, "Transmittal"); }
                catch { }
            }
        }

        private void gvTransmittalDocs_RowCountChanged(object sender, EventArgs e)
        {
            // An emptied grid of a new or not released transmittal takes documents from any source
            // again, as cmdAI_Click does.
            if (gvTransmittalDocs.RowCount <= 0 && (txtStatus.Text == string.Empty || txtStatus.Text == "NOT RELEASED"))
            {
                cmdFromWorkspace.Enabled = true;
                cmdDocSearch.Enabled = true;
            }
        }

        private void gcTransDocs_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Only a left double-click opens the document, by running the View menu handler, which
            // ignores its arguments.
            if (e.Button == MouseButtons.Left) mnuView_Click(sender, EventArgs.Empty);
        }

        private void mnuView_Click(object sender, EventArgs e)
        {
            string sErr = string.Empty;
            try
            {
                DataRow dr = FocusedDocRow();
                if (dr == null) return;
                // The cursor is set after the null check; the finally block restores the default
                // cursor on every path, including the early return.
                this.Cursor = Cursors.WaitCursor;
                // The document is identified by IDOC_ID, INT_REV_NO and VERSION_NO, each converted
                // from text by oTools.ConvertToInt. Any result other than 1 is a failure, but a
                // message appears only when ViewDocument filled sErr.
                if (ViewDocument(oTools.ConvertToInt(dr["IDOC_ID"].ToString()), oTools.ConvertToInt(dr["INT_REV_NO"].ToString()), oTools.ConvertToInt(dr["VERSION_NO"].ToString()), ref sErr) != 1 && sErr.Length > 0)
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "mnuView_Click", this.Name, "Transmittal"); }
                catch { }
            }
            finally { this.Cursor = Cursors.Default; }
        }

        /// <summary>Copies the document's file to sPath (a file dialog when empty); returns the path or "".</summary>
        private string CopyOutDocFile(DataRow dr, string sPath)
        {
            string sErr = string.Empty;
            int iFileId = oTools.ConvertToInt(dr["FILE_ID"].ToString());
            // A FILE_ID of zero or below means there is no stored file. The user is told with
            // M_2183, and the empty return is the same "nothing done" result that a cancelled
            // dialog gives, so callers add no success message.
            if (iFileId <= 0)
            {
                MessageBox.Show(MsgManager.GetMessage("M_2183"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return string.Empty;
            }
            if (sPath.Length == 0)
            {
                // When no path is given, the save dialog proposes the stored original file name;
                // cancelling returns an empty string.
                using (SaveFileDialog fDialog = new SaveFileDialog())
                {
                    fDialog.FileName = dr["ORIGINAL_F_NAME"].ToString().Trim();
                    if (fDialog.ShowDialog() != DialogResult.OK) return string.Empty;
                    sPath = fDialog.FileName;
                }
            }
            // sPath is passed by ref, and whatever it holds after the copy is what is returned. A
            // result other than 1 becomes an exception carrying sErr, which the calling handlers
            // catch and display.
            if (new Utilities.DocumentTools(ref oTools).Copy_File(iFileId, ref sPath, ref sErr) != 1) throw new Exception(sErr);
            return sPath;
        }

        private void mnuCopyOut_Click(object sender, EventArgs e)
        {
            try
            {
                DataRow dr = FocusedDocRow();
                // M_1745 is shown only when a path came back, so a missing file or a cancelled
                // dialog shows nothing more.
                if (dr != null && CopyOutDocFile(dr, string.Empty).Length > 0)
                    MessageBox.Show(MsgManager.GetMessage("M_1745"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                // Exceptions with an empty message are logged without a dialog.
                if (ex.Message.Length > 0) MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "mnuCopyOut_Click", this.Name, "Transmittal"); }
                catch { }
            }
        }

        private void tsmOpenWith_Click(object sender, EventArgs e)
        {
            try
            {
                // A local copy of the file is offered to the shell's "Open with" chooser.
                DataRow dr = FocusedDocRow();
                if (dr == null) return;
                // The temp name is "W_", the FILE_ID, "_" and the original name; for example
                // FILE_ID 42 and report.pdf give W_42_report.pdf. Files with the same name but
                // different FILE_IDs therefore get different temp paths.
                string sPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "W_" + dr["FILE_ID"].ToString().Trim() + "_" + dr["ORIGINAL_F_NAME"].ToString().Trim());
                // Because sPath is not empty here, CopyOutDocFile skips its save dialog and writes
                // straight to the temp path.
                sPath = CopyOutDocFile(dr, sPath);
                // rundll32 runs shell32's OpenAs_RunDLL entry with the copied path, which shows
                // the Windows "Open with" chooser for that file.
                if (sPath.Length > 0) System.Diagnostics.Process.Start("rundll32.exe", "shell32.dll,OpenAs_RunDLL " + sPath);
            }
            catch (Exception ex)
            {
                if (ex.Message.Length > 0) MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "tsmOpenWith_Click", this.Name, "Transmittal"); }
                catch { }
            }
        }

        private void mnuShowDocDetOld_Click(object sender, EventArgs e)
        {
            // ShowDocDetails takes a flag: this item passes false, while mnuShowDocDet passes
            // true.
            ShowDocDetails(false);
        }

        private void mnuShowDocDet_Click(object sender, EventArgs e)
        {
            ShowDocDetails(true);
        }

        private void tsmiNewRef_Click(object sender, EventArgs e)
        {
            // Both reference items call AddReferenceToDocs and differ only in the ReferenceAddType
            // passed, New or Existing.
            AddReferenceToDocs(Document.DocumentTools.ReferenceAddType.New);
        }

        private void tsmiExstngRef_Click(object sender, EventArgs e)
        {
            AddReferenceToDocs(Document.DocumentTools.ReferenceAddType.Existing);
        }

        private void mnuSpectorFile_Click(object sender, EventArgs e)
        {
            string sErr = string.Empty;
            try
            {
                DataRow dr = FocusedDocRow();
                if (dr == null) return;
                using (OpenFileDialog oDlg = new OpenFileDialog())
                {
                    oDlg.Title = "Select Specter File";
                    if (oDlg.ShowDialog() != DialogResult.OK) return;
                    // The chosen file is attached to the focused document's IDOC_ID and
                    // INT_REV_NO, with no version number. A result other than 1 throws with sErr.
                    if (AddAssociatedSpecter(oTools.ConvertToInt(dr["IDOC_ID"].ToString()), oTools.ConvertToInt(dr["INT_REV_NO"].ToString()), oDlg.FileName, ref sErr) != 1)
                        throw new Exception(sErr);
                }
                // This line is reached only when the dialog was accepted and the attach succeeded,
                // since a cancel returns earlier.
                MessageBox.Show(MsgManager.GetMessage("M_1745"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                if (ex.Message.Length > 0) MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "mnuSpectorFile_Click", this.Name, "Transmittal"); }
                catch { }
            }
        }

        private void mnuCommentFile_Click(object sender, EventArgs e)
        {
            string sErr = string.Empty;
            Utilities.DocumentTools oDocument = new Utilities.DocumentTools(ref oTools);
            try
            {
                // A comment file is associated with the document's revision like a specter file
                // (AddAssociatedSpecter), with the comment association type.
                DataRow dr = FocusedDocRow();
                if (dr == null) return;
                using (OpenFileDialog oDlg = new OpenFileDialog())
                {
                    oDlg.Title = "Select Comment File";
                    if (oDlg.ShowDialog() != DialogResult.OK) return;
                    DataSet odsAsso = new DataSet();
                    // Get_Associated fills odsAsso, and its first table provides the columns for
                    // the new association row built next.
                    if (oDocument.Get_Associated(ref odsAsso, ref sErr) != 1) throw new Exception(sErr);
                    DataRow odr = odsAsso.Tables[0].NewRow();
                    // The row links the comment to the document (LINK_OBJECT_TYPE "DOC") at the
                    // focused revision.
                    odr["ASSOCIATION_TYPE"] = (int)NucleusEnumerators.NucleusObjectAssociationType.Comments;
                    odr["LINK_OBJECT_ID"] = oTools.ConvertToInt(dr["IDOC_ID"].ToString());
                    odr["LINK_OBJECT_REV_NO"] = oTools.ConvertToInt(dr["INT_REV_NO"].ToString());
                    odr["LINK_OBJECT_TYPE"] = "DOC";
                    // DESCRIPTION keeps only the file name, so C:\work\notes.txt becomes
                    // notes.txt.
                    odr["DESCRIPTION"] = System.IO.Path.GetFileName(oDlg.FileName);
                    // The version is set to 0, and RUN_ID, ROUTING_ID and ROUTING_SUB_ID are set
                    // to -1.
                    odr["LINK_OBJECT_VER_NO"] = 0; odr["RUN_ID"] = -1; odr["ROUTING_ID"] = -1; odr["ROUTING_SUB_ID"] = -1;
                    odsAsso.Tables[0].Rows.Add(odr);
                    // AcceptChanges sets every row's state to Unchanged, the new one included,
                    // before the set is passed to Add_Associated.
                    odsAsso.AcceptChanges();
                    // Here only a result below 1 is a failure, unlike the != 1 checks elsewhere,
                    // so any positive result counts as success.
                    if (oDocument.Add_Associated(oDlg.FileName, ref odsAsso, ref sErr) < 1) throw new Exception(sErr);
                }
                MessageBox.Show(MsgManager.GetMessage("M_1745"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                if (ex.Message.Length > 0) MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "mnuCommentFile_Click", this.Name, "Transmittal"); }
                catch { }
            }
        }

        private void copySpecterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string sErr = string.Empty;
            try
            {
                // The specter files of the focused document (second table of its specter
                // configuration) are copied into a chosen folder.
                DataRow dr = FocusedDocRow();
                if (dr == null) return;
                Utilities.DocumentTools oDocTools = new Utilities.DocumentTools(ref oTools);
                DataSet odsSpecter = new DataSet();
                // The specter configuration is read for the focused IDOC_ID and INT_REV_NO; a
                // result other than 1 throws with sErr.
                if (oDocTools.Get_SpecterFileConfiguration(oTools.ConvertToInt(dr["IDOC_ID"].ToString()), oTools.ConvertToInt(dr["INT_REV_NO"].ToString()), ref odsSpecter, ref sErr) != 1)
                    throw new Exception(sErr);
                // At least two tables are needed, and the second must have rows. Otherwise M_2183
                // is shown and no folder is asked for.
                if (odsSpecter == null || odsSpecter.Tables.Count < 2 || odsSpecter.Tables[1].Rows.Count == 0)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_2183"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                using (FolderBrowserDialog oDlg = new FolderBrowserDialog())
                {
                    if (oDlg.ShowDialog() != DialogResult.OK) return;
                    foreach (DataRow drFile in odsSpecter.Tables[1].Rows)
                    {
                        // Each file goes into the chosen folder under its trimmed original name.
                        string sPath = System.IO.Path.Combine(oDlg.SelectedPath, drFile["ORIGINAL_F_NAME"].ToString().Trim());
                        // The first failed copy throws, so later files are not copied, while files
                        // already copied stay in the folder.
                        if (oDocTools.Copy_File(oTools.ConvertToInt(drFile["FILE_ID"].ToString()), ref sPath, ref sErr) != 1) throw new Exception(sErr);
                    }
                }
                MessageBox.Show(MsgManager.GetMessage("M_1745"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                if (ex.Message.Length > 0) MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "copySpecterToolStripMenuItem_Click", this.Name, "Transmittal"); }
                catch { }
            }
        }

        private void mnuAutoAttachSpecterFilesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string sErr = string.Empty;
            try
            {
                // A PDF request is raised for the selected documents; the specter files come from it.
                List<DataRow> lstRows = SelectedDocRows();
                if (lstRows.Count == 0) return;
                DataSet odsDocs = new DataSet();
                // Clone copies only the schema of the grid's table, and ImportRow then copies each
                // selected row's values. Changes made to odsDocs therefore do not reach the grid's
                // own rows.
                odsDocs.Tables.Add(lstRows[0].Table.Clone());
                foreach (DataRow dr in lstRows) odsDocs.Tables[0].ImportRow(dr);
                // Like the comment-file handler, the rows are marked Unchanged before the set is
                // passed on.
                odsDocs.AcceptChanges();
                this.Cursor = Cursors.WaitCursor;
                if (AutoAttachSpector(ref odsDocs, ref sErr) != 1) throw new Exception(sErr);
                // The PDF conversion status is shown only after AutoAttachSpector returned 1.
                ShowPDFConversionStatus();
            }
            catch (Exception ex)
            {
                if (ex.Message.Length > 0) MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "mnuAutoAttachSpecterFilesToolStripMenuItem_Click", this.Name, "Transmittal"); }
                catch { }
            }
            finally { this.Cursor = Cursors.Default; }
        }

        private void mnuUpdateInternalStatusCode_Click(object sender, EventArgs e)
        {
            string sErr = string.Empty;
            try
            {
                // Every selected document's IDOC_ID is passed to UpdateInternalStatCode with the
                // same sErr, and the call's result is ignored. Errors surface only through sErr,
                // which is shown once after the loop if it is not empty.
                foreach (DataRow dr in SelectedDocRows())
                    UpdateInternalStatCode(oTools.ConvertToInt(dr["IDOC_ID"].ToString()), ref sErr);
                if (sErr.Length > 0) MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "mnuUpdateInternalStatusCode_Click", this.Name, "Transmittal"); }
                catch { }
            }
        }

        private void mnuUpdateReceiptDetailsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string sExpectedDate = string.Empty;
            string sErr = string.Empty;
            try
            {
                // The expected receive-back date worked out from the order's aging days is set on
                // the selected documents.
                if (CalculateExpectedReceiveBackDate(ref sExpectedDate, ref sErr) < 0) throw new Exception(sErr);
                if (string.IsNullOrEmpty(sExpectedDate)) return;
                foreach (DataRow dr in SelectedDocRows())
                    if (dr.Table.Columns.Contains("EXPECTED_RECEIVE_BACK_DATE")) dr["EXPECTED_RECEIVE_BACK_DATE"] = Convert.ToDateTime(sExpectedDate, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                gcTransDocs.RefreshDataSource();
                // The grid is refreshed and the form marked as having unsaved changes, even if no
                // row had the column.
                iSavePending = 1;
            }
            catch (Exception ex)
            {
                if (ex.Message.Length > 0) MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "mnuUpdateReceiptDetailsToolStripMenuItem_Click", this.Name, "Transmittal"); }
                catch { }
            }
        }

        private void mnuDocDet_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // No menu over an empty grid; single-document items need exactly one document.
            int iCount = gvTransmittalDocs.SelectedRowsCount;
            if (gvTransmittalDocs.RowCount <= 0) { e.Cancel = true; return; }
            // bOne is also true when nothing is selected, because those items act on the focused
            // row.
            bool bOne = iCount <= 1;
            // Any status other than RELEASED or ACKNOWLEDGED, an empty one included, enables the
            // update submenu and auto-attach.
            bool bNotReleased = txtStatus.Text != "RELEASED" && txtStatus.Text != "ACKNOWLEDGED";
            mnuView.Enabled = bOne;
            tsmOpenWith.Enabled = bOne;
            mnuCopyOut.Enabled = bOne;
            mnuShowDocDetOld.Enabled = bOne;
            tsmAttachmentsMain.Enabled = bOne;
            copySpecterToolStripMenuItem.Enabled = bOne;
            tsmUpdateMain.Enabled = bNotReleased;
            mnuAutoAttachSpecterFilesToolStripMenuItem.Enabled = bNotReleased;
        }

        private void ricExpRecvDate1_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            // The expected receipt date cannot lie before the transmittal's creation date.
            if (e.NewValue is DateTime && ((DateTime)e.NewValue).Date < dtpCreatedOn.Value.Date)
            {
                // A cancelled change keeps the old value and leaves iSavePending untouched.
                e.Cancel = true;
                return;
            }
            iSavePending = 1;
        }

        private void rpiInternalStatusCode_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            try
            {
                // The internal status code is picked among the codes of the document's order.
                DataRow dr = FocusedDocRow();
                if (dr == null) return;
                // The order id comes from txtON.Tag, or -1 when the tag is null, and is passed to
                // the selection dialog.
                int iOrderId = (txtON.Tag != null) ? oTools.ConvertToInt(txtON.Tag.ToString()) : -1;
                StatusCodeUserMgmt.frmSelectStatusCode oFrm = new StatusCodeUserMgmt.frmSelectStatusCode(ref oTools, iOrderId);
                // A cancelled dialog or an empty code leaves the row unchanged and marks nothing
                // as pending.
                if (oFrm.ShowDialog() != DialogResult.OK || oFrm.sSelectedCode.Length == 0) return;
                // The chosen code is written to APP_STAT_CODE_CLIENT of the focused row.
                dr["APP_STAT_CODE_CLIENT"] = oFrm.sSelectedCode;
                gcTransDocs.RefreshDataSource();
                iSavePending = 1;
            }
            catch (Exception ex)
            {
                // Failures are only logged, without a message to the user.
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "rpiInternalStatusCode_ButtonClick", this.Name, "Transmittal"); }
                catch { }
            }
        }

        private void tlccolumnChooser_Click(object sender, EventArgs e)
        {
            // Opens the grid's column customization window.
            gvTransmittalDocs.ShowCustomization();
        }

        private void tlcfilter_Click(object sender, EventArgs e)
        {
            // Each click flips the auto-filter row between shown and hidden.
            gvTransmittalDocs.OptionsView.ShowAutoFilterRow = !gvTransmittalDocs.OptionsView.ShowAutoFilterRow;
        }
    }
}
