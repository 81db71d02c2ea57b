/*
 * Drives the transmittal form's lifecycle and its main toolbar commands. The load handler runs in
 * two phases. The first configures date formats, suggestion boxes and read-only lookups, loads
 * transmittal categories and statuses, and reads the user's permissions. Failure there disables
 * commands and stops loading. The second phase puts the commands into their initial state, builds
 * a transmittal when opened from a WS caller, picks a category from the incoming documents' queue
 * types, and flags rows to route on release. Closing asks whether to save pending work, then
 * caches grid columns and disposes controls. The create, create-from, open, edit and save buttons
 * mostly reset flags and delegate to methods in other parts of the class.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Shared;
using WSecurity;
using System.Globalization;
using System.Linq;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList;

using DevExpress.XtraNavBar;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid;
using U = Transmittal.Utility;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using SpreadsheetGear;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Grid;

using CustomizedControls;

namespace Transmittal
{
    public partial class frmTransmittal : System.Windows.Forms.Form
    {
        #region events

        #region frmtransmittal

        /// <summary>
        /// Any exception that escapes both inner phases is swallowed by the outer catch. The
        /// finally still clears bOnLoad on every exit, including the early returns after a failed
        /// category or status load.
        /// </summary>
        private void frmTransmittal_Load(object sender, EventArgs e)
        {
            try
            {
                // The grid's expected-receive-date editor uses the same local date-time format as
                // the date pickers set further down, for display, editing and its mask.
                ricExpRecvDate1.DisplayFormat.FormatString = oTools.sLocalDateTimeFormat;
                ricExpRecvDate1.EditFormat.FormatString = oTools.sLocalDateTimeFormat;
                ricExpRecvDate1.EditMask = oTools.sLocalDateTimeFormat;
                // When opened from Outlook, the shared genealogy data is loaded before
                // ClearTransmittal resets the form.
                if (bCalledFromOutlook)
                {
                    InitializeGenealogiesForOutlookPlugIn();
                }
                ClearTransmittal();
                // The personal-folder menu item follows whatever enabled state ClearTransmittal
                // left on the open command.
                if (cmdTN.Enabled)
                    sendToPersonalFolderToolStripMenuItem.Enabled = true;
                btnDistributionList.Enabled = false;

                // The cached layout is restored first, so hiding the group panel afterwards wins
                // over whatever the cached layout held.
                LoadGridLayotfromCache();
                gvTransmittalDocs.OptionsView.ShowGroupPanel = false;

                string sErrMsg = string.Empty;
                DataSet oDS = null;
                lblPDFWorkProcessing.Visible = false;
                lnkPDFConversionErrors.Visible = false;
                CWEIManager oCustWEI = null;
                Object oObj = null;
                // This reads cboTC's text before the combo is bound to the category table below,
                // so it holds the text the combo had at this point.
                itransCat = cboTC.Text; // Drawing and Document to be routed based on Transmittal Category user selects
                EnableDistributionAndSendOnRelease(true); // Drawing and Document to be routed based on Transmittal Category user selects
                DataSet oDStransmittalclassification = null;
                DataSet oDSapprovalrequest = null;

                try
                {
                    // The form itself is handed to the three recipient suggestion boxes as their
                    // parent control, with zero left offset and zero width.
                    Object oFormPtr = this;
                    txtToUers.ParentControl = oFormPtr;
                    txtCCUsers.ParentControl = oFormPtr;
                    txtDisUser.ParentControl = oFormPtr;

                    txtToUers.SuggestionBoxLeft = 0;
                    txtCCUsers.SuggestionBoxLeft = 0;
                    txtDisUser.SuggestionBoxLeft = 0;

                    txtToUers.SuggestionBoxWidth = 0;
                    txtCCUsers.SuggestionBoxWidth = 0;
                    txtDisUser.SuggestionBoxWidth = 0;

                    // oCM is created here and used below to read the transmittal categories from
                    // the cache.
                    oCM = new Shared.CacheManager(ref oTools);
                    oDS = new DataSet();

                    // The recipient box's context menu is kept in oContextMenu. The description,
                    // remarks and distribution boxes later get fresh empty menus instead.
                    oContextMenu = txtToUers.ContextMenu;


                    oDStransmittalclassification = new DataSet();
                    // Sheet sizes feed the print-size lookup, which shows SHT_DESC for each
                    // PRINT_SIZE value. If no table comes back, the data source stays unset while
                    // the members are still assigned. The column is not editable and its dropdown
                    // button is hidden, so the lookup only translates values for display.
                    GetSheetSizes(ref oDStransmittalclassification);
                    if (oDStransmittalclassification != null && oDStransmittalclassification.Tables.Count > 0)
                        ricboPrintSize1.DataSource = oDStransmittalclassification.Tables[0].DefaultView;
                    ricboPrintSize1.DisplayMember = "SHT_DESC";
                    ricboPrintSize1.ValueMember = "PRINT_SIZE";
                    gcolPrintSize.OptionsColumn.AllowEdit = false;
                    ricboPrintSize1.Buttons[0].Visible = false;
                    gcolPrintSize.Visible = true;

                    oDSapprovalrequest = new DataSet();
                    // The approval-request lookup follows the same pattern as print size, with
                    // APR_REQ_CODE as both display and value member. It is also display-only.
                    SearchApprReqst(ref oDSapprovalrequest);
                    if (oDSapprovalrequest != null && oDSapprovalrequest.Tables.Count > 0)
                        repAprReqDesc1.DataSource = oDSapprovalrequest.Tables[0].DefaultView;
                    repAprReqDesc1.DisplayMember = "APR_REQ_CODE";
                    repAprReqDesc1.ValueMember = "APR_REQ_CODE";
                    gcolAPR_REQ_CODE.OptionsColumn.AllowEdit = false;
                    repAprReqDesc1.Buttons[0].Visible = false;

                    btnGenerateTrnNo.Enabled = false;
                    // The toolbar's minimise, restore and close buttons appear only when the form
                    // is maximised and was not opened from WS. The resize handler applies the same
                    // rule.
                    if (this.WindowState == FormWindowState.Maximized && !BIsFrmWS)
                    {
                        tsbMinimise.Visible = true;
                        tsbRestore.Visible = true;
                        tsbClose.Visible = true;
                    }
                    else
                    {
                        tsbMinimise.Visible = false;
                        tsbRestore.Visible = false;
                        tsbClose.Visible = false;
                    }

                    // Latest Mac ID
                    sLoginID = oTools.CompileSQL(oTools.sLogin_ID);
                    // A blank compiled login ID raises an exception that the catch below turns
                    // into the M_4357 message with this text appended, and then stops loading.
                    if (sLoginID.Trim() == "")
                        throw new Exception("Unable to get mac id");
                    dtpCreatedOn.Format = DateTimePickerFormat.Custom;
                    dtpCreatedOn.CustomFormat = oTools.sLocalDateTimeFormat;
                    dtpExpectedDate.Format = DateTimePickerFormat.Custom;
                    dtpExpectedDate.CustomFormat = oTools.sLocalDateTimeFormat;

                    dtpReleasedOn.Format = DateTimePickerFormat.Custom;
                    dtpReleasedOn.CustomFormat = oTools.sLocalDateTimeFormat;

                    btnGenerateTrnNo.Enabled = false;

                    // Localisation runs after the date formats are set and before the category
                    // combo is bound.
                    oTools.Localize(this, Shared.Enumerators.FormID.Transmittal);

                    // GetFromCache must return exactly 1. Any other result shows an error,
                    // disables the commands and returns. This skips the whole second phase, so
                    // iFlagLoading is not reset and the create button is not re-enabled.
                    if (oCM.GetFromCache("TRANSMITTAL_CATEGORY", ref oDS, ref sErrMsg) != 1)
                    {
                        MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_1489"), 1900000, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        EnDisCmds(false);
                        cmdClear.Enabled = false;
                        cmdCreate.Enabled = false;
                        cmdTN.Enabled = false;
                        return;
                    }

                    // Value and display members are set before the data source, and the binding is
                    // wrapped in DiagStart and PrintDiagResult with the statement's text as its
                    // label.
                    cboTC.ValueMember = "TC_ID";
                    cboTC.DisplayMember = "TC_DESC";
                    DiagStart();
                    cboTC.DataSource = oDS.Tables[0];
                    PrintDiagResult("cboTC.DataSource = oDS.Tables[0];");

                    // A status-load failure disables the same commands as a category failure, plus
                    // printing and the personal-folder menu item.
                    if (FillStatus(ref sErrMsg) == ReturnCodes.Failure)
                    {
                        MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4356"), 1900001, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        EnDisCmds(false);
                        cmdClear.Enabled = false;
                        cmdCreate.Enabled = false;
                        cmdTN.Enabled = false;
                        cmdPrint.Enabled = false;
                        sendToPersonalFolderToolStripMenuItem.Enabled = false;
                        return;
                    }

                    // These are the data built ups which will be used for explore in or open option
                    txtON.Tag = string.Empty;
                    // txtTN.Tag is tested near the end of the load. While it is empty, printing
                    // and the personal-folder menu stay disabled.
                    txtTN.Tag = string.Empty;
                    txtTT.Tag = string.Empty;
                    txtStatus.Tag = string.Empty;

                    // The attachment tree starts disabled on load.
                    xtlAttachment.Enabled = false;
                    InitializeAutoFill();
                    try
                    {
                        CSecurity oSecurity = new CSecurity(ref oTools);
                        WSecurity.Tools oTool = new WSecurity.Tools(ref oTools);
                        if (oSecurity.SM_CheckSecurity(Transmittal.Utility.SubModuleIDs.MaxDisciplne, -1, oTools.LoginName, CSecurity.SecurityAccess.CreateTransmittal, ref sErrMsg))
                        {
                            iManagePermission = 1;
                        }
                        if (oSecurity.SM_CheckSecurity(Transmittal.Utility.SubModuleIDs.MaxDisciplne, -1, oTools.LoginName, CSecurity.SecurityAccess.ReleaseTransmittal, ref sErrMsg))
                        {
                            iReleasePermission = 1;
                        }
                        // Admin access is looked up with the compiled login name, and the security
                        // helpers are released straight after.
                        iAdminAccess = oTool.GetAdminAccess(oTools.CompileSQL(oTools.LoginName), ref sErrMsg);
                        oSecurity = null;
                        oTool = null;
                    }
                    catch (Exception expSec)
                    {
                        try
                        {
                            oTools.ErrorLog(expSec.ToString(), expSec.Message, "", this.Name, "Transmittal");
                        }
                        catch { }
                    }
                    if (bFrommail == true)
                    {
                        // A transmittal opened from mail is shown before any passed-in remarks are
                        // applied.
                        ShowTransmittal(iTransIdFromMail);
                    }
                    if (!String.IsNullOrWhiteSpace(sTransmittalRemarks))
                    {
                        // Passed-in remarks replace the remarks box only when they contain more
                        // than whitespace.
                        txtTransRemarks.Text = sTransmittalRemarks;
                    }
                }
                catch (Exception ex)
                {
                    // A failure in the first phase appends the exception text to the M_4357
                    // message, disables the commands, logs the error and stops loading. The
                    // finally still clears bOnLoad.
                    MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4357"), 1900002, true) + ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    EnDisCmds(false);
                    cmdClear.Enabled = false;
                    cmdCreate.Enabled = false;
                    cmdTN.Enabled = false;
                    try
                    {
                        oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                    }
                    catch { }
                    return;
                }

                try
                {
                    // oDS is disposed here, after its first table has been bound to cboTC.
                    if (oDS != null) oDS.Dispose();

                    // Changed in this order - Because, we need to set the flag before enabling/disabling commands
                    iFlagLoading = 0;
                    // All commands and grid columns are disabled first, and then only create is
                    // re-enabled. Edit stays enabled only when the form was opened from mail.
                    EnDisCmds(false);
                    EnDisGrdCols(false);
                    cmdCreate.Enabled = true;
                    if (bFrommail == false)
                        btnEdit.Enabled = false;
                    btnLCS.Enabled = false;
                    btnremove.Enabled = false;
                    cboTC.Enabled = false;

                    // Description, remarks and distribution get empty context menus, replacing the
                    // default ones, and become read-only alongside the remarks and CC boxes.
                    txtDescription.ReadOnly = true;
                    txtDescription.ContextMenu = new ContextMenu();
                    txtRemarks.ReadOnly = true;
                    txtRemarks.ContextMenu = new ContextMenu();
                    txtTransRemarks.ReadOnly = true;
                    txtCCUsers.ReadOnly = true;
                    txtDisUser.ReadOnly = true;
                    txtDisUser.ContextMenu = new ContextMenu();
                    SaveAndUpdate_RecentList(-1);

                    dtpCreatedOn.Enabled = false;
                    dtpReleasedOn.Enabled = false;
                    // Release is enabled only for a transmittal opened from mail whose non-blank
                    // status, trimmed and upper-cased, is neither RELEASED nor ACKNOWLEDGED. For
                    // example, " draft " enables it, while "released" does not.
                    if (iTransIdFromMail > 0 && txtStatus.Text.Trim().Length > 0 && txtStatus.Text.ToUpper().Trim() != "RELEASED" && txtStatus.Text.ToUpper().Trim() != "ACKNOWLEDGED")

                    {
                        cmdRelease.Enabled = true;
                    }

                    // A WS caller always gets a new transmittal and its user list. Mode 2 loads WS
                    // details with 2, and any other mode loads them with 3. Errors are logged and
                    // the load carries on.
                    if (BIsFrmWS && iTranmittalMode == 2)
                    {
                        try
                        {
                            CreateTransmittal();
                            LoadWSDetails(2);
                            FillUsersList();
                        }
                        catch (Exception exp)
                        {
                            try
                            {
                                oTools.ErrorLog(exp.ToString(), exp.Message, "", this.Name, "Transmittal");
                            }
                            catch { }
                        }
                    }
                    else if (BIsFrmWS)
                    {
                        try
                        {
                            CreateTransmittal();
                            LoadWSDetails(3);
                            FillUsersList();
                        }
                        catch (Exception exp)
                        {
                            try
                            {
                                oTools.ErrorLog(exp.ToString(), exp.Message, "", this.Name, "Transmittal");
                            }
                            catch { }
                        }
                    }

                    // Localise runs after any WS-driven CreateTransmittal, so its output applies
                    // to the rebuilt form.
                    Localise();

                    //03102012: This need to be reset after CreateTransmittal();
                    EnableDistributionAndSendOnRelease(true);

                    // Without a mail ID, a new transmittal is started unless the form came from
                    // WS, and the header link offers to hide. A mail-opened form instead offers to
                    // show the header.
                    if (iTransIdFromMail <= 0)
                    {
                        if (!bIsFrmWS)
                            NewTransmittalOnLoad();
                        lnkShowHide.Text = "Hide Header Details";
                    }
                    else
                    {
                        lnkShowHide.Text = "Show Header Details";
                    }

                    // The extension manager is initialised with the assembly and form names, with
                    // this form passed by reference.
                    oCustWEI = new CWEIManager(ref oTools);
                    oObj = this;
                    if (oCustWEI.Initialise("Transmittal.dll", "frmTransmittal", ref oObj, ref sErrMsg) != 1)
                    {

                    }
                    // The documents grid is brought to the front and docked to fill its container.
                    gcTransDocs.BringToFront();
                    gcTransDocs.Dock = System.Windows.Forms.DockStyle.Fill;
                    if (txtTN.Tag == null || txtTN.Tag.ToString() == string.Empty)
                    {
                        cmdPrint.Enabled = false;
                        sendToPersonalFolderToolStripMenuItem.Enabled = false;
                    }
                    gvTransmittalDocs.BestFitColumns();
                    gvTransmittalDocs.OptionsView.ShowAutoFilterRow = false;

                    // iTransTypeExists is primed to -1 so that, if GetTransmittalType finds no
                    // type, the form closes. The closing handler also skips its save prompt while
                    // the value is still -1.
                    if (iCalledDirectly != 1)
                    {
                        iTransTypeExists = -1;
                        GetTransmittalType(string.Empty, 1, false, -2);
                        if (iTransTypeExists == -1)
                        {
                            this.Close();
                        }
                    }

                    // With edit disabled, only the report menu stays usable. Attach, detach, view,
                    // copy and check-out-and-verify are turned off.
                    if (!btnEdit.Enabled)
                    {
                        tlsreport.Enabled = true;
                        tlcAttachReport.Enabled = false;
                        tlcDetach.Enabled = false;
                        tlcview.Enabled = false;
                        tlcCopy.Enabled = false;
                        tlcCheckoutAndVerify.Enabled = false;
                    }
                    // IDOC_ID values from the WS documents are parsed as invariant-culture longs,
                    // skipping any that fail, and joined with commas. For example, rows "12", "x"
                    // and "40" give "12,40", which is stored in sDocumentId and used in the
                    // queries below.
                    if ((oDsWSDocDetails != null) && (oDsWSDocDetails.Tables.Count > 0) && (oDsWSDocDetails.Tables[0].Rows.Count > 0))
                    {
                        string sIDs = string.Empty;
                        for (int i = 0; i < oDsWSDocDetails.Tables[0].Rows.Count; i++)
                        {
                            if (oDsWSDocDetails.Tables[0].Columns.Contains("IDOC_ID"))
                            {
                                long lDocId;
                                if (!long.TryParse(oDsWSDocDetails.Tables[0].Rows[i]["IDOC_ID"].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out lDocId))
                                    continue;
                                if (sIDs.Length > 0) sIDs += ",";
                                sIDs += lDocId.ToString(CultureInfo.InvariantCulture);
                            }
                        }
                        sDocumentId = sIDs;
                        DataSet oDSTmp = new DataSet();
                        string[] strSelect = new string[1];
                        int iQueueType = 0;
                        // Task-based callers run two queries. The first returns the pending
                        // task-queue types for tasks linked to the documents, and the second
                        // returns the distinct task IDs. Other callers run a single query on the
                        // pending document queue.
                        if (ThisCallFrom == Shared.Enumerators.Transmittal.UICalledFrom.ExternalWS_Task_QueueStatusNA || ThisCallFrom == Shared.Enumerators.Transmittal.UICalledFrom.ExternalWS_Task_QueueStatusRegister)
                        {
                            strSelect = new string[2];
                            strSelect[0] = string.Format(@"*,SELECT DISTINCT QUEUE_TYPE,WO.TASK_ID
                                                    FROM WBS_OBJECTS WO
                                                    LEFT JOIN TRANS_QUEUE TQ ON WO.TASK_ID=TQ.OBJECT_ID AND WO.LINK_TYPE=0 AND WO.OBJECT_TYPE=0 
                                                    WHERE TQ.STATUS=0 AND TQ.OBJECT_TYPE='TSK' AND WO.OBJECT_ID IN({0})", sIDs);
                            strSelect[1] = string.Format("*,SELECT DISTINCT TASK_ID FROM WBS_OBJECTS WHERE OBJECT_TYPE=0 AND LINK_TYPE=0 AND OBJECT_ID IN({0})", sIDs);
                        }
                        else if (ThisCallFrom != Shared.Enumerators.Transmittal.UICalledFrom.ExternalWS_Task_QueueStatusNA)
                        {
                            strSelect[0] = string.Format("*,SELECT QUEUE_TYPE FROM TRANS_QUEUE WHERE STATUS=0 AND OBJECT_TYPE='DOC' AND OBJECT_ID in ( {0} )", sIDs);
                        }
                        int iRetVal = oTools.GetData(oTools.Native, strSelect, ref oDSTmp, ref sErrMsg);
                        // The category defaults to the first entry before the queue results are
                        // examined, so any unmatched path keeps index 0.
                        cboTC.SelectedIndex = 0;
                        if (oDSTmp != null && oDSTmp.Tables.Count > 0 && oDSTmp.Tables[0].Rows.Count > 0)
                        {
                            // For tasks, a category is picked only when there are as many queue
                            // rows as linked tasks and every row shares the first row's
                            // QUEUE_TYPE. Queue type 1 selects index 1, type 0 selects index 2,
                            // and anything else selects index 0. For example, types 1, 1, 1 for
                            // three tasks give index 1, while 1, 0, 1 give index 0.
                            if (ThisCallFrom == Shared.Enumerators.Transmittal.UICalledFrom.ExternalWS_Task_QueueStatusNA || ThisCallFrom == Shared.Enumerators.Transmittal.UICalledFrom.ExternalWS_Task_QueueStatusRegister)
                            {
                                // Task queue type
                                if (oDSTmp.Tables[0].Rows.Count > 0 && oDSTmp.Tables[1].Rows.Count > 0)
                                {
                                    if (oDSTmp.Tables[0].Rows.Count == oDSTmp.Tables[1].Rows.Count)
                                    {
                                        // Select returns every row whose queue type equals the
                                        // first row's, so a length equal to the row count means
                                        // all rows agree.
                                        DataRow[] dr = oDSTmp.Tables[0].Select("QUEUE_TYPE=" + oDSTmp.Tables[0].Rows[0]["QUEUE_TYPE"].ToString());
                                        if (dr != null && dr.Length == oDSTmp.Tables[0].Rows.Count)
                                        {
                                            iQueueType = oTools.ConvertToInt(oDSTmp.Tables[0].Rows[0]["QUEUE_TYPE"].ToString());
                                            if (iQueueType == 1)
                                                cboTC.SelectedIndex = 1;
                                            else if (iQueueType == 0)
                                                cboTC.SelectedIndex = 2;
                                            else
                                                cboTC.SelectedIndex = 0;
                                        }
                                        else
                                            cboTC.SelectedIndex = 0;
                                    }
                                    else
                                        cboTC.SelectedIndex = 0;
                                }
                                else
                                    cboTC.SelectedIndex = 0;
                            }
                            else if (ThisCallFrom != Shared.Enumerators.Transmittal.UICalledFrom.ExternalWS_Task_QueueStatusNA)
                            {
                                // Doc queue type
                                if (oDSTmp.Tables[0].Rows.Count == oDsWSDocDetails.Tables[0].Rows.Count)
                                {
                                    DataRow[] dr = oDSTmp.Tables[0].Select("QUEUE_TYPE=" + oDSTmp.Tables[0].Rows[0]["QUEUE_TYPE"].ToString());
                                    if (dr != null && dr.Length == oDSTmp.Tables[0].Rows.Count)
                                    {
                                        iQueueType = oTools.ConvertToInt(oDSTmp.Tables[0].Rows[0]["QUEUE_TYPE"].ToString());
                                        if (iQueueType == 1)
                                            cboTC.SelectedIndex = 1;
                                        else if (iQueueType == 0)
                                            cboTC.SelectedIndex = 2;
                                        else
                                            cboTC.SelectedIndex = 0;
                                    }
                                }
                            }
                        }
                        else
                            cboTC.SelectedIndex = 0;
                    }

                    // Update Trans doc Transmittal category
                    DataView dvXTS;
                    DataTable dtXTS1;
                    int iBMIXSRoute = -1;
                    dvXTS = null;
                    dtXTS1 = new DataTable();

                    // The grid's current view is copied into a separate table, and its changes are
                    // accepted so the copied rows start out unchanged.
                    dvXTS = (DataView)gvTransmittalDocs.DataSource;
                    dtXTS1 = dvXTS.ToTable();
                    dtXTS1.AcceptChanges();

                    // TryParse sets the value to 0 when SelectedValue is not numeric, so only a
                    // category ID of exactly 1 leaves the rows alone. For example, ID 2 or an
                    // unparsable value sets ROUTE_ON_RELEASE to 1 on every row.
                    Int32.TryParse(cboTC.SelectedValue.ToString(), out iBMIXSRoute);

                    if (dtXTS1 != null && dtXTS1.Rows.Count > 0)
                    {
                        if (iBMIXSRoute != 1 && iBMIXSRoute != -1)
                        {
                            if (dtXTS1.Columns.Contains("ROUTE_ON_RELEASE"))
                            {
                                for (int iDt = 0; iDt < dtXTS1.Rows.Count; iDt++)
                                {
                                    dtXTS1.Rows[iDt]["ROUTE_ON_RELEASE"] = 1;
                                }
                            }
                        }
                        // The grid is rebound to the copy only when the copy has rows, so an empty
                        // document list keeps its original data source.
                        dtXTS1.AcceptChanges();
                        gcTransDocs.DataSource = dtXTS1.DefaultView;
                    }
                }
                catch (Exception expT)
                {
                    try
                    {
                        oTools.ErrorLog(expT.ToString(), expT.Message, "", this.Name, "Transmittal");
                    }
                    catch { }
                }
            }
            catch
            { }
            finally
            {
                // Clearing bOnLoad here signals that loading has finished, whichever path left the
                // method.
                bOnLoad = false;
            }
        }

        /// <summary>
        /// Method to load genealogies from DB if not already there.
        /// </summary>
        private void InitializeGenealogiesForOutlookPlugIn()
        {
            DataSet ds = new DataSet();
            string sErrMsg = string.Empty;
            try
            {
                // The genealogy data is a process-wide static filled only once. If filling throws
                // before the assignment, it stays null and the next call tries again.
                if (Shared.Tools.oDsGenealogy == null)
                {
                    Document.DocumentTools doc = new Document.DocumentTools(ref oTools);

                    doc.FillGenealogyForOutlookPlugin(ref ds, ref sErrMsg);

                    // The filled dataset is stored and its changes accepted, so later change
                    // tracking starts from this loaded state.
                    Shared.Tools.oDsGenealogy = ds;
                    Shared.Tools.oDsGenealogy.AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.Message.ToString(), ex.Message.ToString(), "InitializeGenealogiesForOutlookPlugIn", this.Name, "Timesheet");
                }
                catch { }
            }
        }

        private void frmTransmittal_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // The save prompt is offered only when a transmittal type exists, a save is
                // pending, and either save is enabled or the status reads RELEASED.
                if (iTransTypeExists != -1)
                {
                    if (iSavePending == 1 && (cmdSave.Enabled == true || txtStatus.Text == "RELEASED"))
                    {
                        // The prompt defaults to No. No closes without saving and clears the
                        // pending flag. Cancel keeps the form open.
                        DialogResult oDlgResult = MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_789"), 1900113, false), oTools.ApplicationName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);

                        if (oDlgResult == DialogResult.No)
                        {
                            e.Cancel = false;
                            iSavePending = 0;
                        }
                        if (oDlgResult == DialogResult.Cancel)
                        {
                            e.Cancel = true;
                            return;
                        }
                        if (oDlgResult == DialogResult.Yes)
                        {
                            // Yes always cancels this close and saves only if PromptMsg(1) agrees,
                            // so the user must close again after saving.
                            e.Cancel = true;
                            if (PromptMsg(1))
                            {
                                SaveTransmittal(0);
                            }
                            return;
                        }
                    }
                }

                if (!e.Cancel)
                {
                    // When the MDI parent is closing, column caching, the shared close
                    // notification and control disposal are all skipped.
                    if (e.CloseReason == CloseReason.MdiFormClosing)
                    {
                        return;
                    }
                    // Grid column settings are cached before the shared close notification
                    // receives the title, the form and the close reason, and only then are the
                    // DevExpress objects disposed.
                    TransgridColumnCaching();
                    Shared.UIOperations.Close(this.Text, this, e.CloseReason.ToString());

                    if (e.CloseReason == CloseReason.MdiFormClosing) return;
                    oTools.DisposeDevExpressObjects(this);
                }
            }
            catch (Exception expT)
            {
                try
                {
                    oTools.ErrorLog(expT.ToString(), expT.Message, "", this.Name, "Transmittal");
                }
                catch { }
            }
        }

        private void frmTransmittal_Activated(object sender, EventArgs e)
        {
            try
            {
                // Every activation moves the form to the top-left corner and resets it to 990 by
                // 700. Any exception is ignored.
                this.Top = 0;
                this.Left = 0;
                this.Width = 990;
                this.Height = 700;
            }
            catch
            { }
        }

        private void frmTransmittal_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                // Header details are re-laid out whenever visibility changes, and errors are
                // ignored.
                ShowHideHeaderDetails();
            }
            catch { }
        }

        private void frmTransmittal_Resize(object sender, EventArgs e)
        {
            try
            {
                // The button-visibility rule matches the load handler. The header is re-laid out
                // after every resize.
                if (this.WindowState == FormWindowState.Maximized && !BIsFrmWS)
                {
                    tsbMinimise.Visible = true;
                    tsbRestore.Visible = true;
                    tsbClose.Visible = true;
                }
                else
                {
                    tsbMinimise.Visible = false;
                    tsbRestore.Visible = false;
                    tsbClose.Visible = false;
                }
                ShowHideHeaderDetails();
            }
            catch (Exception expT)
            {
                try
                {
                    oTools.ErrorLog(expT.ToString(), expT.Message, "frmTransmittal_Resize", this.Name, "Transmittal");
                }
                catch { }
            }
        }
        #endregion

        #region toolstrpbtns
        private void cmdCreate_ButtonClick(object sender, EventArgs e)
        {
            // Drawing and Document to be routed based on Transmittal Category user selects
            bSaveClicked = false;
            // bSaveClicked is cleared before the new transmittal is built, and bFirstTimeSelection
            // is set only after building completes.
            CreateTransmittal();
            bFirstTimeSelection = true;
        }

        private void cmdFrom_Click(object sender, EventArgs e)
        {
            int retVal = -1;
            string sErrMsg = string.Empty;
            DataSet dsTransDetail = null;
            Int32 iTransID = -1;
            Search.CommomSearch oCmnSearch = null;
            try
            {
                CSecurity oSecurity = new CSecurity(ref oTools);
                bool bGotAccess = false;
                bGotAccess = oSecurity.SM_CheckSecurity(Transmittal.Utility.SubModuleIDs.MaxDisciplne, -1, oTools.LoginName, CSecurity.SecurityAccess.ViewAssigned, ref sErrMsg);
                // A denied access stops the search, with the message when one comes back.
                if (bGotAccess == false)
                {
                    if (sErrMsg != string.Empty)
                    {
                        MessageBox.Show(sErrMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    return;
                }


                // Only the first row of the search result is used. A non-numeric TRANS_ID parses
                // to 0. A new transmittal is created first and then filled from the chosen one.
                // With no rows returned, nothing changes.
                oCmnSearch = new Search.CommomSearch(ref oTools);
                retVal = oCmnSearch.Get_Transmittal(ref dsTransDetail, null, ref sErrMsg);
                if ((dsTransDetail != null) && (dsTransDetail.Tables.Count > 0) && (dsTransDetail.Tables[0].Rows.Count > 0))
                {
                    Int32.TryParse(dsTransDetail.Tables[0].Rows[0]["TRANS_ID"].ToString(), out iTransID);
                    CreateTransmittal();
                    FillCreateFromDetails(iTransID);
                }
            }
            catch (Exception expT)
            {
                try
                {
                    oTools.ErrorLog(expT.ToString(), expT.Message, "cmdFrom_Click", this.Name, "Transmittal");
                }
                catch { }
            }
            finally
            {
            }
        }


        private void cmdTN_ButtonClick(object sender, EventArgs e)
        {
            try
            {
                // oButtonSelection reads Open only while this handler runs, and the finally resets
                // it to None even on error.
                oButtonSelection = ButtonSelection.Open;
                bReleaseAgain = false;
                // Opening proceeds only when ClearTransmittal returns a non-zero result.
                if (ClearTransmittal() != 0)
                { // Drawing and document to be routed based on transmittal category user selects
                    OpenTransmittal();
                }
            }
            catch (Exception expT)
            {
                try
                {
                    oTools.ErrorLog(expT.ToString(), expT.Message, "", this.Name, "Transmittal");
                }
                catch { }
            }
            finally
            {
                oButtonSelection = ButtonSelection.None;
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            EditTrans();
        }

        private void cmdSave_Click(object sender, EventArgs e)
        {
            // A toolbar save sets bSave, clears bSaveClicked and then saves with 0, the same
            // argument the closing handler's Yes path uses.
            bSave = true;
            bSaveClicked = false;
            SaveTransmittal(0);
        }

        #endregion
        #endregion
    }
}
