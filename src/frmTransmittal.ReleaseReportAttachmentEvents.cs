/*
 * Handles the transmittal window's events once a transmittal is shown: release and
 * acknowledgement, the report file and its stamp, attachments added from menus or dropped from the
 * shell, printing, mailing again, the personal folder, custom properties and the window buttons.
 * Most handlers first read the saved transmittal's id through CurrentTransId and stop or cancel
 * their menu when it is not above zero. Menu items and drops mostly forward to the toolbar
 * handlers or to form methods such as Release, AddAttachment and SendTransMail. Drops hand the
 * file name over in the shared sDragItems field, and the attachment kind in eAddFileType; each
 * drop resets these fields when it ends. Failures are written to the error log, many are shown in
 * a message box first, and a failure of the logging itself is swallowed.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Shared;
using WMsg;

namespace Transmittal
{
    // Handlers for release and acknowledgement, report and attachments, mail, the Options menu
    // and the window buttons.
    public partial class frmTransmittal : System.Windows.Forms.Form
    {
        /// <summary>
        /// A null or blank tag gives -1 without calling ConvertToInt. Otherwise ConvertToInt's
        /// result is returned as is, so callers treat only values above zero as a saved
        /// transmittal.
        /// </summary>
        private int CurrentTransId()
        {
            return (txtTN.Tag != null && txtTN.Tag.ToString().Trim().Length > 0) ? oTools.ConvertToInt(txtTN.Tag.ToString()) : -1;
        }

        #region release / acknowledge
        private void cmdRelease_Click(object sender, EventArgs e)
        {
            // Failures here are only logged, with no message box. The finally restores the cursor
            // whether Release returns or throws.
            try
            {
                this.Cursor = Cursors.WaitCursor;
                Release();
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "cmdRelease_Click", this.Name, "Transmittal"); }
                catch { }
            }
            finally { this.Cursor = Cursors.Default; }
        }

        private void cmdRelease_EnabledChanged(object sender, EventArgs e)
        {
            // Acknowledging follows releasing: possible once Release is off for a released transmittal.
            cmdAck.Enabled = !cmdRelease.Enabled && (txtStatus.Text == "RELEASED" || txtStatus.Text == "ACKNOWLEDGED");
        }

        /// <summary>
        /// Setting cmdAck.Enabled to false inside its own EnabledChanged raises this event again,
        /// but Enabled is then false, so the second pass changes nothing. Together with
        /// cmdRelease_EnabledChanged, this keeps cmdAck off for any status other than RELEASED or
        /// ACKNOWLEDGED.
        /// </summary>
        private void cmdAck_EnabledChanged(object sender, EventArgs e)
        {
            // Only a released (or acknowledged) transmittal can be acknowledged.
            if (cmdAck.Enabled && txtStatus.Text != "RELEASED" && txtStatus.Text != "ACKNOWLEDGED") cmdAck.Enabled = false;
        }

        private void cmdAck_Click(object sender, EventArgs e)
        {
            try
            {
                int iTransId = CurrentTransId();
                if (iTransId <= 0) return;
                // The acknowledgement mail is built from the transmittal's documents.
                if (gcTransDocs.DataSource is DataView)
                {
                    // ToTable copies the rows that the grid's view currently exposes, including
                    // its filter and sort. TRANS_ID is overwritten only in that copy, so the
                    // grid's own rows stay untouched.
                    DataTable oDt = ((DataView)gcTransDocs.DataSource).ToTable();
                    if (oDt.Columns.Contains("TRANS_ID")) foreach (DataRow dr in oDt.Rows) dr["TRANS_ID"] = iTransId;
                    // When the grid is not bound to a DataView, oDsTransDocAck keeps whatever it
                    // held before and is passed to frmAck as it is.
                    oDsTransDocAck = new DataSet();
                    oDsTransDocAck.Tables.Add(oDt);
                }
                frmAck oFrm = new frmAck(oDsTransDocAck, iTransId, ref oTools);
                oFrm.sTT = txtTT.Text;
                oFrm.bAcknowledged = txtStatus.Text == "ACKNOWLEDGED";
                // The state is captured before the dialog opens, so the window reloads through
                // ShowTransmittal only when the dialog turns a released transmittal into an
                // acknowledged one. Reopening an already acknowledged one never reloads it.
                bool bWasAcknowledged = oFrm.bAcknowledged;
                oFrm.ShowDialog();
                if (oFrm.bAcknowledged && !bWasAcknowledged) ShowTransmittal(iTransId);
            }
            catch (Exception ex)
            {
                // An exception with an empty message is logged without a message box.
                if (ex.Message.Length > 0) MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "cmdAck_Click", this.Name, "Transmittal"); }
                catch { }
            }
        }
        #endregion

        #region report (menu twins of the report toolbar)
        private void tsmiGenerateReport_Click(object sender, EventArgs e) { tlcGenerateReport_Click(sender, e); }
        private void tsmiAttachReport_Click(object sender, EventArgs e) { tlcAttachReport_Click(sender, e); }
        private void tsmiDetach_Click(object sender, EventArgs e) { tlcDetach_Click(sender, e); }
        private void tsmiCopy_Click(object sender, EventArgs e) { tlcCopy_Click(sender, e); }
        private void tsmiView_Click(object sender, EventArgs e) { tlcview_Click(sender, e); }
        private void tsmiCheckOutToVerify_Click(object sender, EventArgs e) { tlcCheckoutAndVerify_Click(sender, e); }
        private void tsmiCheckinVerifiedReport_Click(object sender, EventArgs e) { tlcCheckinVerify_Click(sender, e); }

        private void mnuReport_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // One report per transmittal: generating or attaching only without one, the rest only with one.
            if (CurrentTransId() <= 0) { e.Cancel = true; return; }
            // Any node in xtlReport counts as an existing report. With zero nodes, only Generate
            // and Attach are enabled; with one or more, only the other six items are enabled.
            bool bReport = xtlReport.Nodes.Count > 0;
            tsmiGenerateReport.Enabled = !bReport;
            tsmiAttachReport.Enabled = !bReport;
            tsmiDetach.Enabled = bReport;
            tsmiCopy.Enabled = bReport;
            tsmiView.Enabled = bReport;
            tsmiCheckOutToVerify.Enabled = bReport;
            tsmiCheckinVerifiedReport.Enabled = bReport;
            tsmiStamp.Enabled = bReport;
        }

        private void tsmiStamp_Click(object sender, EventArgs e)
        {
            string sErr = string.Empty;
            try
            {
                // The stamp is affixed on the transmittal report file.
                if (xtlReport.Nodes.Count == 0) return;
                this.Cursor = Cursors.WaitCursor;
                // Only the first report node's FILE_ID is stamped. A result other than 1 throws
                // with sErr. oDsStampSgntr is passed by ref, so the call may replace the form's
                // signature data.
                if (new Utilities.DocumentTools(ref oTools).AffixStamp(oTools.ConvertToInt(xtlReport.Nodes[0]["FILE_ID"].ToString()), ref oDsStampSgntr, ref sErr) != 1)
                    throw new Exception(sErr);
            }
            catch (Exception ex)
            {
                if (ex.Message.Length > 0) MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "tsmiStamp_Click", this.Name, "Transmittal"); }
                catch { }
            }
            finally { this.Cursor = Cursors.Default; }
        }

        private void tsbAffixStamp_Click(object sender, EventArgs e)
        {
            string sErr = string.Empty;
            try
            {
                // The stamp is affixed on the files of the selected documents.
                Utilities.DocumentTools oDocTools = new Utilities.DocumentTools(ref oTools);
                this.Cursor = Cursors.WaitCursor;
                // Files are stamped one by one in the order SelectedDocRows gives. Rows whose
                // FILE_ID is not above zero are skipped. The first failure stops the loop, and
                // files stamped before it stay stamped.
                foreach (DataRow dr in SelectedDocRows())
                {
                    int iFileId = oTools.ConvertToInt(dr["FILE_ID"].ToString());
                    if (iFileId > 0 && oDocTools.AffixStamp(iFileId, ref oDsStampSgntr, ref sErr) != 1) throw new Exception(sErr);
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.Length > 0) MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "tsbAffixStamp_Click", this.Name, "Transmittal"); }
                catch { }
            }
            finally { this.Cursor = Cursors.Default; }
        }

        private void xtlReport_DragEnter(object sender, DragEventArgs e)
        {
            // Only file lists from the shell get a Copy effect. With None, WinForms does not raise
            // DragDrop, so other data never reaches the drop handler.
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void xtlReport_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                // A file dropped from the shell is attached as the report (AttachFromDisk reads sDragItems).
                sDragItems = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (sDragItems == null || sDragItems.Length == 0) return;
                // Dropping several files shows message M_17400 and attaches none of them.
                if (sDragItems.Length > 1)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_17400"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                // A folder or missing path fails File.Exists and is ignored without a message. The
                // toolbar handler runs while sDragItems still holds the drop, and the finally
                // clears the field so a later attach from the toolbar does not reuse it.
                if (System.IO.File.Exists(sDragItems[0])) tlcAttachReport_Click(sender, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "xtlReport_DragDrop", this.Name, "Transmittal"); }
                catch { }
            }
            finally { sDragItems = null; }
        }
        #endregion

        #region attachments
        private void tlcAttach_Click(object sender, EventArgs e)
        {
            AddAttachment();
        }

        private void tsmiAttach_Click(object sender, EventArgs e)
        {
            tlcAttach_Click(sender, e);
        }

        private void tssbAddAttachment_Click(object sender, EventArgs e)
        {
            // Clicking the main part of the split button opens its menu instead of running a
            // default item.
            tssbAddAttachment.ShowDropDown();
        }

        private void tsmiNewWrenchDocument_Click(object sender, EventArgs e)
        {
            tsmiNewAttachment_Click(sender, e);
        }

        private void tsmiExistingWrenchDocument_Click(object sender, EventArgs e)
        {
            tsmiExistingDocument_Click(sender, e);
        }

        private void tlcViewAttachment_Click(object sender, EventArgs e)
        {
            string sErr = string.Empty;
            try
            {
                if (xtlAttachment.Selection.Count == 0) return;
                this.Cursor = Cursors.WaitCursor;
                // Only the first selected node is viewed. A failed view with an empty sErr shows
                // nothing, and exceptions are only logged.
                if (ViewAttachedFile(oTools.ConvertToInt(xtlAttachment.Selection[0]["FILE_ID"].ToString()), ref sErr) != 1 && sErr.Length > 0)
                    MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "tlcViewAttachment_Click", this.Name, "Transmittal"); }
                catch { }
            }
            finally { this.Cursor = Cursors.Default; }
        }

        private void tsmiViewAttachment_Click(object sender, EventArgs e) { tlcViewAttachment_Click(sender, e); }
        private void tsmiCopyAttachment_Click(object sender, EventArgs e) { CopyAttachment(); }
        private void tsmiDeleteAttachment_Click(object sender, EventArgs e) { RemoveAttachment(); }

        private void cmnuAttachment_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Attachments belong to a saved transmittal; view, copy and delete need a selected one.
            if (CurrentTransId() <= 0) { e.Cancel = true; return; }
            bool bSel = xtlAttachment.Selection.Count > 0;
            tsmiViewAttachment.Enabled = bSel;
            tsmiCopyAttachment.Enabled = bSel;
            // Deleting is also barred once the transmittal is acknowledged. For example, a
            // selected attachment on an ACKNOWLEDGED transmittal can be viewed and copied but not
            // deleted.
            tsmiDeleteAttachment.Enabled = bSel && txtStatus.Text != "ACKNOWLEDGED";
        }

        private void xtlAttachment_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void xtlAttachment_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                // One file dropped from the shell is added as an attachment (AddAttachment reads sDragItems).
                sDragItems = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (sDragItems == null || sDragItems.Length == 0) return;
                if (sDragItems.Length > 1)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_17400"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                // AddFile tells AddAttachment to take the dropped file. The finally sets the field
                // back to Others and clears sDragItems, so an attach started from a menu
                // afterwards does not pick up this drop.
                eAddFileType = Shared.Enumerators.AddFileType.AddFile;
                if (System.IO.File.Exists(sDragItems[0])) AddAttachment();
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "xtlAttachment_DragDrop", this.Name, "Transmittal"); }
                catch { }
            }
            finally
            {
                sDragItems = null;
                eAddFileType = Shared.Enumerators.AddFileType.Others;
            }
        }
        #endregion

        #region Options menu
        private void cmdOptions_ButtonClick(object sender, EventArgs e)
        {
            cmdOptions.ShowDropDown();
        }

        private void printRequestToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PrintRequest();
        }

        private void cmdPrint_Click(object sender, EventArgs e)
        {
            string sErr = string.Empty;
            try
            {
                // The transmittal report is printed on the printer set in the configuration file,
                // or on the default printer.
                if (xtlReport.Nodes.Count == 0)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_2183"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                this.Cursor = Cursors.WaitCursor;
                // The report is copied to the temp folder as W_<FILE_ID>_<original name>; for
                // example, file 15 named rep.pdf becomes W_15_rep.pdf there. Copy_File takes the
                // path by ref, so the path that is printed is whatever the copy leaves in sPath.
                string sPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "W_" + xtlReport.Nodes[0]["FILE_ID"].ToString() + "_" + xtlReport.Nodes[0]["ORIGINAL_F_NAME"].ToString());
                if (new Utilities.DocumentTools(ref oTools).Copy_File(oTools.ConvertToInt(xtlReport.Nodes[0]["FILE_ID"].ToString()), ref sPath, ref sErr) != 1) throw new Exception(sErr);
                // The return value of GetPrinterSettings is not checked. sErr is cleared
                // afterwards so that a message left by it cannot appear as a print error. The
                // printer and port are form fields and keep their values between prints.
                GetPrinterSettings(ref sPrinterName, ref sPortName, ref sErr);
                sErr = string.Empty;
                // One copy is requested, and any result other than 1 throws with sErr.
                if (new Document.PrintManager(ref oTools).PrintFile(sPath, sPrinterName, sPortName, 1, ref sErr) != 1) throw new Exception(sErr);
            }
            catch (Exception ex)
            {
                if (ex.Message.Length > 0) MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "cmdPrint_Click", this.Name, "Transmittal"); }
                catch { }
            }
            finally { this.Cursor = Cursors.Default; }
        }

        private void sendMailToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Mails the released transmittal again as its release does (frmTransmittal.Release.cs): internal recipients, then
            // the outside ones, with the attached report. (frmMailTransmittalUI builds a new transmittal for one document.)
            string sErr = string.Empty;
            int iFileId = 0;
            try
            {
                int iTransId = CurrentTransId();
                if (iTransId <= 0 || !(gcTransDocs.DataSource is DataView)) return;
                this.Cursor = Cursors.WaitCursor;
                // Only -1 counts as an error here. Any other result lets the mail go with iFileId
                // as IsFileAttached leaves it, starting from 0.
                if (IsFileAttached(iTransId, ref iFileId, ref sErr) == -1) throw new Exception(sErr);
                DataTable oDt = ((DataView)gcTransDocs.DataSource).ToTable();
                // The internal mail (true) goes first. Because of the short-circuit ||, the
                // outside mail is not sent when the internal one returns below zero. Either
                // failure shows a single message carrying sErr, and both mails use the release
                // date from dtpReleasedOn.
                if (SendTransMail(true, iTransId, iFileId, oDt, dtpReleasedOn.Value, ref sErr, true) < 0 || SendTransMail(false, iTransId, iFileId, oDt, dtpReleasedOn.Value, ref sErr, true) < 0)
                    MsgBox("Failed to send mail.\n" + sErr);
            }
            catch (Exception ex)
            {
                if (ex.Message.Length > 0) MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "sendMailToolStripMenuItem_Click", this.Name, "Transmittal"); }
                catch { }
            }
            finally { this.Cursor = Cursors.Default; }
        }

        private void sendToPersonalFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string sMessage = string.Empty;
            try
            {
                int iTransId = CurrentTransId();
                if (iTransId <= 0) return;
                // A negative result throws with sMessage. Otherwise a non-empty sMessage is shown
                // as information, so the same variable carries either the error or a notice.
                if (new Utilities.DocumentTools(ref oTools).SendToPersonalFolder(iTransId, (int)Shared.Enumerators.Objects.TRANSMITTAL, ref sMessage) < 0)
                    throw new Exception(sMessage);
                if (sMessage.Length > 0) MessageBox.Show(sMessage, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                if (ex.Message.Length > 0) MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "sendToPersonalFolderToolStripMenuItem_Click", this.Name, "Transmittal"); }
                catch { }
            }
        }

        private void tSBtn_CustomProps_Click(object sender, EventArgs e)
        {
            try
            {
                // Values edited on a saved transmittal outside edit mode are stored at once;
                // otherwise the next save stores them.
                if (CurrentTransId() > 0 && !cmdSave.Enabled) SaveTransCustomProperties();
                else
                {
                    // This branch covers both a transmittal with no id yet and one in edit mode
                    // (Save enabled). iSavePending marks the values as still to be stored.
                    ShowTransCustomProperties();
                    iSavePending = 1;
                }
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "tSBtn_CustomProps_Click", this.Name, "Transmittal"); }
                catch { }
            }
        }
        #endregion

        #region window
        private void cmdExit_Click(object sender, EventArgs e) { this.Close(); }
        private void tsbClose_Click(object sender, EventArgs e) { this.Close(); }
        private void tsbRestore_Click(object sender, EventArgs e) { this.WindowState = FormWindowState.Normal; }
        private void tsbMinimise_Click(object sender, EventArgs e) { this.WindowState = FormWindowState.Minimized; }

        private void tsbHelp_Click(object sender, EventArgs e)
        {
            try
            {
                // The help file is looked up next to the executable, and a failure to open it is
                // only logged.
                Help.ShowHelp(this, System.IO.Path.Combine(Application.StartupPath, "Transmittal.chm"));
            }
            catch (Exception ex)
            {
                try { oTools.ErrorLog(ex.ToString(), ex.Message, "tsbHelp_Click", this.Name, "Transmittal"); }
                catch { }
            }
        }
        #endregion
    }
}
