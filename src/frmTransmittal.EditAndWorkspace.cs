/*
 * Runs the transmittal form's edit mode and builds transmittals from workspace queue entries.
 * EditTrans reads the stored status of the open transmittal and checks the MANAGE right. A sent
 * transmittal then gets a limited re-release path, open only to admins and its creator; any other
 * transmittal gets its header fields, grid columns and report and attachment tools unlocked.
 * CreateNewTransFromWS and AddToTransFromWS share one flow: collect numeric queue ids from the
 * passed rows, query the matching open queued documents (directly or through tasks), hand them to
 * AddDocumentsToTransmittal, then gather the queue ids that produced no document and offer to list
 * them in a help grid. Small helpers count active publish servers and read the print customisation
 * setting, and several predicates report the form's state so callers can check it before driving
 * the form.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

using Nucleus_GateWay;

using Shared;
using static Shared.NucleusEnumerators;
using static Shared.Enumerators.ControlData;

using SpreadsheetGear;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.Utils;
using WMsg;

namespace Transmittal
{
    public partial class frmTransmittal : System.Windows.Forms.Form
    {

        #region Events

        #region Toolstrip Events

        /// <summary>
        /// This function is used to Edit The Transmittal Object In Main Menu
        /// </summary>
        public void EditTrans()
        {
            int iRetVal = 1;
            int iTransCatType = -1;
            string sErr = string.Empty;
            bool bTransIssued = false;
            bool bTransAlreadySent = false;
            int iTransID = 0;
            cTrans oTrans = new cTrans(ref oTools);

            string sSQL = string.Empty;
            DataSet dsTrans = new DataSet();
            string[] sSQLTrans;

            try
            {
                sSQLTrans = new string[1];
                // Reads the stored status of the transmittal whose id is held in txtTN.Tag; the id
                // is placed straight into the SQL text, so the Tag must hold a value before this
                // runs.
                sSQLTrans[0] = "*,SELECT TRANS_STATUS  from TRANSMITTAL_MST " +
                    " WHERE TRANS_ID = " + txtTN.Tag.ToString().Trim();
                // Only a return of 1 is read as success; Rows[0] is then read without a row count
                // check, and any other return leaves bTransAlreadySent false.
                iRetVal = oTools.GetData(oTools.Native, sSQLTrans, ref dsTrans, ref sSQL);

                if (iRetVal == 1)
                {
                    // Both status "1" and "2" count as already sent; any other value, including an
                    // empty one, takes the unsent path.
                    if ((dsTrans.Tables[0].Rows[0]["TRANS_STATUS"].ToString().Trim() == "1")
                        || (dsTrans.Tables[0].Rows[0]["TRANS_STATUS"].ToString().Trim() == "2"))
                    {
                        bTransAlreadySent = true;
                    }
                }

                if (bTransAlreadySent == true)
                {
                    // Circulation details stay reachable for a sent transmittal even when the user
                    // lacks MANAGE rights, because this runs before the security check.
                    tsmiCirculationDetails.Enabled = true;
                }

                WSecurity.CSecurity ObjSec = new WSecurity.CSecurity(ref oTools);
                bool bManage = false;
                // A missing MANAGE right sets iManagePermission to -1 and ends the edit; the
                // message is shown when the security check returns one.
                bManage = ObjSec.SM_CheckSecurity(Nucleus_Objects.DOCUMENTTRANSMITTAL, -1,
                    oTools.LoginName, WSecurity.CSecurity.SecurityAccess.MANAGE, ref sErr);
                if (bManage == false)
                {
                    iManagePermission = -1;
                    if (sErr != string.Empty)
                    {
                        if (sErr.Length > 0)
                            MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    return;
                }
                else
                {
                    // Records the granted right in the form field so other form code can read it
                    // after this call.
                    iManagePermission = 1;
                }

                // A sent transmittal opens in the limited edit only for admins (iAdminAccess == 1)
                // or the user whose login matches txtCB, compared in upper case; anyone else drops
                // to the full edit code below and is stopped at the sent check there.
                if ((bTransAlreadySent == true) &&
                    (iAdminAccess == 1 || txtCB.Text.ToString().ToUpper().Equals(oTools.LoginName.ToUpper())))
                {
                    // Index 1 is the category that IsTransCatCorrect maps to final: add and delete
                    // item buttons open and bReleaseAgain is set. For any other index, release and
                    // save are both switched off.
                    if (cboTC.SelectedIndex == 1)
                    {
                        cmdAI.Enabled = true;
                        this.bReleaseAgain = true;
                        cmdDI.Enabled = true;

                        cmdSave.Enabled = false;
                    }
                    else
                    {
                        cmdRelease.Enabled = false;
                        cmdSave.Enabled = false;
                    }

                    if (txtTN.Tag.ToString() != string.Empty)
                    {
                        // DetachRptWhileEdit returns a negative value on failure, which becomes an
                        // exception caught below; 0 ends the edit with the buttons already changed
                        // above; a positive value continues.
                        iRetVal = DetachRptWhileEdit(ref sErr);
                        if (iRetVal < 0)
                            throw new Exception(sErr);
                        if (iRetVal == 0)
                            return;
                    }

                    btnEdit.Enabled = false;
                    dtpReleasedOn.Enabled = true;
                    dtpCreatedOn.Enabled = true;

                    cmdDI.Enabled = true;
                    // A category value that doesn't parse leaves iTransCatType at 0 (TryParse sets
                    // its out value), so only a parsed value of 2 enables cmdAI here.
                    int.TryParse(cboTC.SelectedValue.ToString(), out iTransCatType);
                    if (iTransCatType == 2)
                        cmdAI.Enabled = true;

                    EnableDistributionAndSendOnRelease(false);

                    oTools.WriteLog(Shared.Enumerators.LogOperations.STARTEDEDIT, Shared.Enumerators.Objects.TRANSMITTAL,
                        Convert.ToInt32(txtTN.Tag), 0, 0, "Transmittal Edited", txtStatus.Text, ref sErr);
                    // Returning here skips the full unlock below, so a sent transmittal never gets
                    // its text fields or grid columns opened.
                    return;
                }

                // Full edit path for transmittals that aren't sent yet.
                cmdRelease.Enabled = false;

                cmdSave.Enabled = true;
                btnEdit.Enabled = false;

                if (bTransAlreadySent == true)
                {
                    // Reached by a sent transmittal whose user is neither admin nor its creator;
                    // the message shows sErr as the security check left it, and the method stops
                    // before any field is unlocked.
                    MsgBox(sErr); return;
                }

                int.TryParse(txtTN.Tag.ToString().Trim(), out iTransID);

                int iTransCat = oTools.ConvertToInt(oTools.CompileSQL(cboTC.SelectedValue.ToString()));
                // The log entry is written only when txtTN.Tag holds a value, that is for a
                // transmittal that already has an id.
                if (txtTN.Tag != null && txtTN.Tag.ToString() != "")
                    oTools.WriteLog(Shared.Enumerators.LogOperations.STARTEDEDIT, Shared.Enumerators.Objects.TRANSMITTAL,
                        Convert.ToInt32(txtTN.Tag), 0, 0, "Transmittal Edited", txtStatus.Text, ref sErr);
                // Commits any value still held in the active grid cell editor before the grid's
                // column edit options are changed below.
                gvTransmittalDocs.PostEditor();

                btnEdit.Enabled = false;
                // The lines after this call set individual controls explicitly, so any control
                // that EnDisCmds also touches ends in the state given below.
                EnDisCmds(true);

                cmdPrint.Enabled = false;
                sendToPersonalFolderToolStripMenuItem.Enabled = false;
                EnableDistributionAndSendOnRelease(false);
                cmdRelease.Enabled = false;

                tsmiCirculationDetails.Enabled = true;

                // The category is locked during edit while the description, remarks and recipient
                // text boxes are opened for typing.
                cboTC.Enabled = false;
                txtDescription.ReadOnly = false;
                txtTransRemarks.ReadOnly = false;
                txtRemarks.ReadOnly = false;
                txtToUers.ReadOnly = false;
                txtCCUsers.ReadOnly = false;
                txtDisUser.ReadOnly = false;

                xtlReport.Enabled = true;
                tlcGenerateReport.Enabled = true;
                tlcAttachReport.Enabled = true;
                tlcDetach.Enabled = true;
                tlcCopy.Enabled = true;
                tlcview.Enabled = true;
                tlcCheckinVerify.Enabled = true;
                tlcCheckoutAndVerify.Enabled = true;


                EnDisGrdCols(true);

                // Order number, transmittal type, distribution list and numbering buttons stay
                // off, so those header values can't change while editing.
                cmdON.Enabled = false;
                cmdTT.Enabled = false;
                btnDistributionList.Enabled = false;
                btnClearTransType.Enabled = false;
                btnGenerateTrnNo.Enabled = false;
                dtpReleasedOn.Enabled = false;

                xtlAttachment.Enabled = true;
                tlcAttach.Enabled = true;
                tssbAddAttachment.Enabled = true;
                tlcRemoveAttachment.Enabled = true;
                tlcViewAttachment.Enabled = true;
                tlcCopyAttachment.Enabled = true;

                mnuUseDeletedNos.Enabled = false;

                //set edit mode 
                gcolPrintSize.OptionsColumn.AllowEdit = true;
                // Showing the first button of the repository editor lets the user open the print
                // size list in the now editable column.
                ricboPrintSize1.Buttons[0].Visible = true;

                gcolAPR_REQ_CODE.OptionsColumn.AllowEdit = true;
                repAprReqDesc1.Buttons[0].Visible = true;

                gcolExpRecvBackDate.OptionsColumn.AllowEdit = true;
                gcolIN_S_C.OptionsColumn.AllowEdit = true;
                gcolIN_S_C.OptionsColumn.ReadOnly = false;

                gcolExpectedRcDate.OptionsColumn.AllowEdit = true;

                dtpExpectedDate.Enabled = true;
                // Status tag "1" or "2" keeps btnLCS off; any other value, for example "0",
                // enables btnLCS and also the created-on date.
                if (txtStatus.Tag.ToString().Trim() == "2")
                {
                    btnLCS.Enabled = false;
                }
                else
                    if (txtStatus.Tag.ToString().Trim() == "1")
                {
                    btnLCS.Enabled = false;
                }
                else
                {
                    btnLCS.Enabled = true;

                    dtpCreatedOn.Enabled = true;
                }

                // Route on release is editable only when the category text reads GENERAL in any
                // case; the check on status "1" after this overrides that choice and locks the
                // column again.
                if (cboTC.Text.ToUpper() == "GENERAL")
                {
                    gcolRouteOnRelease.OptionsColumn.AllowEdit = true;
                }
                else
                {
                    gcolRouteOnRelease.OptionsColumn.AllowEdit = false;
                }

                if (txtStatus.Tag.ToString().Trim() == "1")
                {
                    gcolRouteOnRelease.OptionsColumn.AllowEdit = false;
                }
            }
            catch (Exception l_oError)
            {
                // The error is shown first and then logged; a failure while logging is swallowed
                // so the catch block itself never throws.
                MsgBox(l_oError.Message);
                try
                {
                    oTools.ErrorLog(l_oError.ToString(), l_oError.Message, "", this.Name, "Transmittal");
                }
                catch
                {
                }

            }
        }

        #endregion Toolstrip Events

        #endregion Main Menu Events


        #region UserDefined Functions

        /// <summary>
        /// Returns 1 when PUBLISH_MST has at least one row with IS_DELETED = 0, and 0 when the
        /// count is zero or no row comes back. Returns -1 when GetData reports 0 or less or an
        /// exception is thrown; after an exception sErr holds its message.
        /// </summary>
        private int HasPubServers(ref string sErr)
        {
            string[] sSQL = null;
            DataSet dsServer = null;

            int level = -1;
            int CNT = -1;
            try
            {
                sSQL = new string[1];
                dsServer = new DataSet();

                sSQL[0] = "*, SELECT COUNT(1)CNT FROM PUBLISH_MST  WHERE IS_DELETED=0";
                if (oTools.GetData(oTools.Native, sSQL, ref dsServer, ref sErr) > 0)
                {
                    level = 0;
                    if (dsServer != null && dsServer.Tables.Count > 0 && dsServer.Tables[0].Rows.Count > 0)
                    {
                        // A CNT that doesn't parse becomes 0, so level stays 0; for example a
                        // count of 3 gives level 1.
                        int.TryParse(dsServer.Tables[0].Rows[0]["CNT"].ToString(), out CNT);
                        if (CNT >= 1)
                            level = 1;
                    }
                }
                else
                    level = -1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                try
                {
                    oTools.ErrorLog(sErr, sErr, "", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
            finally
            {
                sSQL = null;
                dsServer = null;
            }
            return level;
        }

        /// <summary>
        /// This function is used to check that Transmittal Window is clear.
        /// </summary>
        public bool IsTransWindClear()
        {
            try
            {
                // The window counts as clear while cmdCreate is enabled; CreateNewTransFromWS
                // reads the same button after CreateTransmittal to tell whether a new transmittal
                // was started.
                if (cmdCreate.Enabled == true)
                {

                    return true;
                }

                return false;
            }
            catch
            {
                // Any failure while reading the control is replaced by a message fetched through
                // GetMessage with its own code.
                throw (new Exception(oTools.GetMessage("Unable to check edit mode", 1900133, true)));
            }
        }

        /// <summary>
        /// This function is used to check edit mode on Transmittal Window
        /// </summary>
        public bool IsInEditMode()
        {

            try
            {
                // Edit mode means btnEdit off and cmdSave on, the pair the full path of EditTrans
                // sets; the limited path for sent transmittals turns cmdSave off, so it isn't
                // reported as edit mode here.
                if (btnEdit.Enabled != true && cmdSave.Enabled == true)
                {
                    return true;
                }

                return false;
            }
            catch
            {
                throw (new Exception(oTools.GetMessage("Unable to check edit mode", 1900134, true)));
            }
        }

        /// <summary>
        /// This function is used to check transmittal category while create.
        /// </summary>
        public bool IsTransCatCorrect(int iInternalOrFinal)
        {
            try
            {
                //to Match Nucleus Enumerator and CTS Library Enumarator
                if (iInternalOrFinal == 0)//Internal
                {
                    iInternalOrFinal = 2;
                }
                else//Final
                {
                    iInternalOrFinal = 1;
                }

                // Example: 0 (internal) maps to index 2 and any other value, such as 1 or 5, maps
                // to index 1, which then must match the combo's selected index.
                if (cboTC.SelectedIndex == iInternalOrFinal)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                throw (new Exception(oTools.GetMessage("Unable to check Transmittal category.", 1900135, true)));
            }
        }

        /// <summary>
        /// This function is used to check that Order number at Transmittal window is same as
        /// at TSK workspace
        /// </summary>
        public bool IsTransOrderCorrect(int iPrjId)
        {
            try
            {
                // Compares the trimmed Tag text with the decimal text of iPrjId; a null Tag gives
                // false, and a Tag of " 42 " matches 42.
                if (txtON.Tag == null || txtON.Tag.ToString().Trim() != iPrjId.ToString())
                {
                    return false;
                }

                return true;
            }
            catch
            {
                throw (new Exception(oTools.GetMessage("Unable to check Project number.", 1900136, true)));
            }
        }

        /// <summary>
        /// This function is used to create a new Transmittal with documents listed in 
        /// dsObjects object.
        /// </summary>
        public void CreateNewTransFromWS(ref DataSet oDsObjects, string sObjType, int iPrjId, int iInternalOrFinal)
        {
            int iRetVal = 1;
            int iSno = 1;
            object oSender = new object();
            EventArgs oEvent = new EventArgs();
            string[] sSQL = new string[1];
            string sErr = string.Empty;
            string sHeaderText = string.Empty;
            string sQueueIds = string.Empty;

            DataSet dsPrj = new DataSet();
            DataSet dsDocs = new DataSet();
            DataSet dsDocs1 = new DataSet();
            ArrayList oInQueueIdsArray = new ArrayList(0);
            ArrayList oOutQueueIdsArray = new ArrayList(0);
            try
            {
                // CreateTransmittal must leave cmdCreate disabled; if the button is still enabled,
                // no new transmittal was started and nothing is added.
                CreateTransmittal();
                if (cmdCreate.Enabled == true)
                {
                    return;
                }

                // Looks up the order number of the project id given by the caller; an empty result
                // table or no row each show their own message and stop.
                sSQL[0] = "*,select ORDER_NO FROM ORDER_MASTER WHERE ORDER_ID = " + iPrjId.ToString();

                iRetVal = oTools.GetData(oTools.Native, sSQL, ref dsPrj, ref sErr);
                if (iRetVal != 1)
                {
                    if ((sErr.Length > 0)) MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                if (dsPrj == null || dsPrj.Tables.Count < 1)
                {
                    MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_4267"), 1900146, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                if (dsPrj.Tables[0].Rows.Count < 1)
                {
                    MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_3081"), 1900147, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // The order number is shown in the box and the project id kept in its Tag, the
                // value IsTransOrderCorrect later compares.
                txtON.Text = dsPrj.Tables[0].Rows[0]["ORDER_NO"].ToString();
                txtON.Tag = iPrjId.ToString();
                // The transmittal type and numbering template are reset before the category is
                // chosen, using the same mapping as IsTransCatCorrect: 0 gives index 2, any other
                // value index 1.
                ClearTransType();
                sNumberingTemplateText = string.Empty;
                if (iInternalOrFinal == 0)
                {
                    //Internal
                    cboTC.SelectedIndex = 2;
                }
                else
                {
                    //Final
                    cboTC.SelectedIndex = 1;
                }
                // oDsObjects must carry its rows in the first table with a QUEUE_ID column;
                // AddQueueId drops non-numeric and repeated ids.
                foreach (DataRow dr in oDsObjects.Tables[0].Rows)
                {
                    AddQueueId(oInQueueIdsArray, dr["QUEUE_ID"]);
                }

                string[] sQueIds = new string[oInQueueIdsArray.Count];
                oInQueueIdsArray.CopyTo(sQueIds);
                // Joins the kept ids into the text placed in the IN lists of the queries below.
                sQueueIds = ArrayToString(sQueIds);


                // For tasks, documents are reached through WBS_OBJECTS and WBS_DETAILS, so one
                // queued task can yield several rows carrying the same QUEUE_ID. Both queries take
                // only open entries (STATUS = 0) whose QUEUE_TYPE equals the raw iInternalOrFinal,
                // not the mapped combo index.
                if (sObjType == "TSK")
                {
                    sHeaderText = "Documents of some of the Tasks";
                    sSQL[0] = "*, SELECT DI.IDOC_ID, DI.INT_REV_NO, DI.DOC_NO, DI.REV_NO_VALUE as USER_REV_NO, DI.DOC_DESCRIPTION, "
                        + " DI.APR_REQ_CODE, TQ.QUEUE_ID "
                        + " FROM WBS_OBJECTS WDOC INNER JOIN WBS_DETAILS WD ON "
                        + " WDOC.TASK_ID = WD.TASK_ID INNER JOIN "
                        + " DOC_INFO DI ON WDOC.OBJECT_ID = DI.IDOC_ID INNER JOIN "
                        + " TRANS_QUEUE TQ ON WD.TASK_ID = TQ.OBJECT_ID "
                        + " WHERE (TQ.OBJECT_TYPE = 'TSK') AND (TQ.QUEUE_TYPE = "
                        + iInternalOrFinal.ToString().Trim()
                        + ") AND (TQ.STATUS = 0) "
                        + " AND (TQ.QUEUE_ID IN (" + sQueueIds + ")) ";
                }
                else
                {
                    sHeaderText = "some Documents";
                    sSQL[0] = "*,SELECT DI.IDOC_ID, DI.INT_REV_NO, DI.DOC_NO, DI.REV_NO_VALUE as USER_REV_NO, DI.DOC_DESCRIPTION, "
                        + " DI.APR_REQ_CODE, TQ.QUEUE_ID "
                        + " FROM TRANS_QUEUE TQ INNER JOIN "
                        + "DOC_INFO DI ON TQ.OBJECT_ID = DI.IDOC_ID "
                        + " WHERE (TQ.OBJECT_TYPE = 'DOC') AND (TQ.STATUS = 0) AND (TQ.QUEUE_TYPE = "
                        + iInternalOrFinal.ToString().Trim()
                        + ") AND (TQ.QUEUE_ID IN (" + sQueueIds + ")) ";
                }

                // Failures stop the method: a GetData error shows sErr only when it has text, and
                // no table or no rows each show a fixed message.
                iRetVal = oTools.GetData(oTools.Native, sSQL, ref dsDocs, ref sErr);
                if (iRetVal != 1)
                {
                    if ((sErr.Length > 0)) MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                if (dsDocs == null || dsDocs.Tables.Count < 1)
                {
                    MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_4267"), 1900148, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                if (dsDocs.Tables[0].Rows.Count < 1)
                {
                    MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_7916"), 1900149, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                //Add documents to Transmittal
                iRetVal = AddDocumentsToTransmittal(dsDocs, txtON.Text.ToString().Trim(), iPrjId.ToString());
                //Get distinct queueids that are not appeared on Transmittal - dsDocs
                AddQueueIdsNotFound(oInQueueIdsArray, dsDocs.Tables[0], oOutQueueIdsArray);

                // Queued objects that gave no document land here, for example a task with no
                // linked document or an entry whose status or type didn't match. With ids 10, 11
                // and 12 in and rows found for 10 and 12, only 11 is listed.
                if (oOutQueueIdsArray.Count > 0)
                {
                    sQueIds = new string[oOutQueueIdsArray.Count];
                    oOutQueueIdsArray.CopyTo(sQueIds);
                    sQueueIds = ArrayToString(sQueIds);
                    if (sObjType == "TSK")
                    {

                        // This query lists the unmatched objects without the status and type
                        // filters; a task with a parent is shown as parent name -> task name, one
                        // without a parent by its own name.
                        sSQL[0] = "*,SELECT WBS_DETAILS.TASK_ID, "
                            + " CASE WHEN WBS_DETAILS.PARENT_ID IS NULL THEN TASK_NAME ELSE "
                            + " (SELECT TASK_NAME FROM WBS_DETAILS WBS_PARENT WHERE "
                            + "WBS_PARENT.TASK_ID = WBS_DETAILS.PARENT_ID) ";

                        // String joining differs by database: + for MSSQL and || for any other
                        // type.
                        if (oTools.DB_Type == DatabaseType.MSSQL)
                        {
                            sSQL[0] = sSQL[0] + " + ' -> ' +  TASK_NAME END AS TASK_NAME, ";
                        }
                        else
                        {
                            sSQL[0] = sSQL[0] + " || ' -> ' ||  TASK_NAME END AS TASK_NAME, ";
                        }

                        // ROW_NUM starts as 0 in every row and is numbered in code below.
                        sSQL[0] = sSQL[0] + " 0 AS ROW_NUM "
                            + "FROM WBS_DETAILS INNER JOIN "
                            + " TRANS_QUEUE TQ ON WBS_DETAILS.TASK_ID = TQ.OBJECT_ID "
                            + " WHERE (TQ.OBJECT_TYPE = 'TSK') "
                            + " AND (TQ.QUEUE_ID IN (" + sQueueIds + "))";
                    }
                    else
                    {
                        sSQL[0] = "*,SELECT DI.DOC_NO, DI.DOC_DESCRIPTION, DI.REV_NO_VALUE as USER_REV_NO, 0 AS ROW_NUM "
                            + " FROM TRANS_QUEUE TQ INNER JOIN "
                            + "DOC_INFO DI ON TQ.OBJECT_ID = DI.IDOC_ID "
                            + " WHERE (TQ.OBJECT_TYPE = 'DOC') "
                            + " AND (TQ.QUEUE_ID IN (" + sQueueIds + "))";
                    }

                    iRetVal = oTools.GetData(oTools.Native, sSQL, ref dsDocs1, ref sErr);
                    if (iRetVal != 1)
                    {
                        if ((sErr.Length > 0)) MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    if (dsDocs1 == null || dsDocs1.Tables.Count < 1)
                    {
                        MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_4267"), 1900150, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    if (dsDocs1.Tables[0].Rows.Count > 0)
                    {
                        // Rows are numbered 1, 2, 3 in the order returned, giving the help grid
                        // its key column.
                        foreach (DataRow dr in dsDocs1.Tables[0].Rows)
                        {
                            dr["ROW_NUM"] = iSno++;
                        }

                        // The question defaults to No, so the list of objects that couldn't be
                        // added is shown only after an explicit Yes.
                        if (MessageBox.Show(sHeaderText + oTools.GetMessage(MsgManager.GetMessage("M_8"),
                            1900151, false), oTools.ApplicationName,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)
                            == DialogResult.Yes)
                        {
                            if (sObjType == "DOC")
                            {
                                // Columns get display captions; for tasks TASK_ID is removed so
                                // only the name and row number are shown.
                                dsDocs1.Tables[0].Columns["DOC_NO"].ColumnName = "Document number";
                                dsDocs1.Tables[0].Columns["DOC_DESCRIPTION"].ColumnName = "Document Decription";
                                dsDocs1.Tables[0].Columns["USER_REV_NO"].ColumnName = "Revision number";
                            }
                            else
                            {//Task
                                dsDocs1.Tables[0].Columns["TASK_NAME"].ColumnName = "Task Name";
                                dsDocs1.Tables[0].Columns.Remove("TASK_ID");
                            }
                            // Commits the ROW_NUM changes and renames, so the table handed to the
                            // help grid holds no pending row changes.
                            dsDocs1.AcceptChanges();
                            Utilities.frmHelpGrid oHelp = new Utilities.frmHelpGrid(sHeaderText + " could not be added to Transmittal...", dsDocs1, "ROW_NUM");
                            oHelp.ShowDialog();
                        }
                    }
                }
            }
            catch (Exception l_oError)
            {
                // Errors here are only logged; unlike EditTrans, no message is shown to the user.
                try
                {
                    oTools.ErrorLog(l_oError.ToString(), l_oError.Message, "", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// This function is used to add a documents to Transmittal with documents listed in 
        /// dsObjects object.
        /// </summary>
        public void AddToTransFromWS(ref DataSet oDsObjects, string sObjType, int iPrjId, int iInternalOrFinal)
        {
            // Works on the transmittal already open, without calling CreateTransmittal or looking
            // up the order: txtON.Text is passed as the order number while iPrjId comes from the
            // caller, and IsTransOrderCorrect compares the two.
            int iRetVal = 1;
            int iSno = 1;
            object oSender = new object();
            EventArgs oEvent = new EventArgs();
            string[] sSQL = new string[1];
            string sErr = string.Empty;
            string sHeaderText = string.Empty;
            string sQueueIds = string.Empty;

            DataSet dsPrj = new DataSet();
            DataSet dsDocs = new DataSet();
            DataSet dsDocs1 = new DataSet();
            ArrayList oInQueueIdsArray = new ArrayList(0);
            ArrayList oOutQueueIdsArray = new ArrayList(0);
            try
            {
                // Queue ids are gathered as in CreateNewTransFromWS: trimmed, numeric only, each
                // kept once.
                foreach (DataRow dr in oDsObjects.Tables[0].Rows)
                {
                    AddQueueId(oInQueueIdsArray, dr["QUEUE_ID"]);
                }

                string[] sQueIds = new string[oInQueueIdsArray.Count];
                oInQueueIdsArray.CopyTo(sQueIds);
                sQueueIds = ArrayToString(sQueIds);

                // Same document queries as in CreateNewTransFromWS: only open entries of the raw
                // queue type iInternalOrFinal, with tasks reached through their linked documents.
                if (sObjType == "TSK")
                {
                    sHeaderText = "Documents of some of the Tasks";
                    sSQL[0] = "*, SELECT DI.IDOC_ID, DI.INT_REV_NO, DI.DOC_NO, DI.REV_NO_VALUE as USER_REV_NO, DI.DOC_DESCRIPTION, "
                        + " DI.APR_REQ_CODE, TQ.QUEUE_ID "
                        + " FROM WBS_OBJECTS WDOC INNER JOIN WBS_DETAILS WD ON "
                        + " WDOC.TASK_ID = WD.TASK_ID INNER JOIN "
                        + " DOC_INFO DI ON WDOC.OBJECT_ID = DI.IDOC_ID INNER JOIN "
                        + " TRANS_QUEUE TQ ON WD.TASK_ID = TQ.OBJECT_ID "
                        + " WHERE (TQ.OBJECT_TYPE = 'TSK') AND (TQ.QUEUE_TYPE = "
                        + iInternalOrFinal.ToString().Trim()
                        + ") AND (TQ.STATUS = 0) "
                        + " AND (TQ.QUEUE_ID IN (" + sQueueIds + ")) ";
                }
                else
                {
                    sHeaderText = "some Documents";
                    sSQL[0] = "*,SELECT DI.IDOC_ID, DI.INT_REV_NO, DI.DOC_NO, DI.REV_NO_VALUE as USER_REV_NO, DI.DOC_DESCRIPTION, "
                        + " DI.APR_REQ_CODE, TQ.QUEUE_ID "
                        + " FROM TRANS_QUEUE TQ INNER JOIN "
                        + "DOC_INFO DI ON TQ.OBJECT_ID = DI.IDOC_ID "
                        + " WHERE (TQ.OBJECT_TYPE = 'DOC') AND (TQ.STATUS = 0) AND (TQ.QUEUE_TYPE = "
                        + iInternalOrFinal.ToString().Trim()
                        + ") AND (TQ.QUEUE_ID IN (" + sQueueIds + ")) ";
                }

                iRetVal = oTools.GetData(oTools.Native, sSQL, ref dsDocs, ref sErr);
                if (iRetVal != 1)
                {
                    if ((sErr.Length > 0)) MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                if (dsDocs == null || dsDocs.Tables.Count < 1)
                {
                    MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_4267"), 1900152, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                if (dsDocs.Tables[0].Rows.Count < 1)
                {
                    MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_7916"), 1900153, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                //Add documents to Transmittal
                iRetVal = AddDocumentsToTransmittal(dsDocs, txtON.Text.ToString().Trim(), iPrjId.ToString());
                //Get distinct queueids that are not appeared on Transmittal - dsDocs
                AddQueueIdsNotFound(oInQueueIdsArray, dsDocs.Tables[0], oOutQueueIdsArray);

                // Ids that produced no row are named by the same unfiltered queries and offered in
                // the help grid, with M_9 as the question text instead of M_8.
                if (oOutQueueIdsArray.Count > 0)
                {
                    sQueIds = new string[oOutQueueIdsArray.Count];
                    oOutQueueIdsArray.CopyTo(sQueIds);
                    sQueueIds = ArrayToString(sQueIds);
                    if (sObjType == "TSK")
                    {

                        sSQL[0] = "*,SELECT WBS_DETAILS.TASK_ID, "
                            + " CASE WHEN WBS_DETAILS.PARENT_ID IS NULL THEN TASK_NAME ELSE "
                            + " (SELECT TASK_NAME FROM WBS_DETAILS WBS_PARENT WHERE "
                            + "WBS_PARENT.TASK_ID = WBS_DETAILS.PARENT_ID) ";

                        if (oTools.DB_Type == DatabaseType.MSSQL)
                        {
                            sSQL[0] = sSQL[0] + " + ' -> ' +  TASK_NAME END AS TASK_NAME, ";
                        }
                        else
                        {
                            sSQL[0] = sSQL[0] + " || ' -> ' ||  TASK_NAME END AS TASK_NAME, ";
                        }

                        sSQL[0] = sSQL[0] + " 0 AS ROW_NUM "
                            + "FROM WBS_DETAILS INNER JOIN "
                            + " TRANS_QUEUE TQ ON WBS_DETAILS.TASK_ID = TQ.OBJECT_ID "
                            + " WHERE (TQ.OBJECT_TYPE = 'TSK') "
                            + " AND (TQ.QUEUE_ID IN (" + sQueueIds + "))";
                    }
                    else
                    {
                        sSQL[0] = "*,SELECT DI.DOC_NO, DI.DOC_DESCRIPTION, DI.REV_NO_VALUE as USER_REV_NO, 0 AS ROW_NUM "
                            + " FROM TRANS_QUEUE TQ INNER JOIN "
                            + "DOC_INFO DI ON TQ.OBJECT_ID = DI.IDOC_ID "
                            + " WHERE (TQ.OBJECT_TYPE = 'DOC') "
                            + " AND (TQ.QUEUE_ID IN (" + sQueueIds + "))";
                    }

                    iRetVal = oTools.GetData(oTools.Native, sSQL, ref dsDocs1, ref sErr);
                    if (iRetVal != 1)
                    {
                        if ((sErr.Length > 0)) MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }

                    if (dsDocs1 == null || dsDocs1.Tables.Count < 1)
                    {
                        MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_4267"), 1900154, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    if (dsDocs1.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dr in dsDocs1.Tables[0].Rows)
                        {
                            // Numbers the rows 1, 2, 3 in the order returned before they are
                            // shown.
                            dr["ROW_NUM"] = iSno++;
                        }

                        if (MessageBox.Show(sHeaderText + oTools.GetMessage(MsgManager.GetMessage("M_9"), 1900155, false), oTools.ApplicationName,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                        {
                            if (sObjType == "DOC")
                            {
                                dsDocs1.Tables[0].Columns["DOC_NO"].ColumnName = "Document number";
                                dsDocs1.Tables[0].Columns["DOC_DESCRIPTION"].ColumnName = "Document Decription";
                                dsDocs1.Tables[0].Columns["USER_REV_NO"].ColumnName = "Revision number";
                            }
                            else
                            {//Task
                                dsDocs1.Tables[0].Columns["TASK_NAME"].ColumnName = "Task Name";
                                dsDocs1.Tables[0].Columns.Remove("TASK_ID");
                            }
                            dsDocs1.AcceptChanges();
                            Utilities.frmHelpGrid oHelp = new Utilities.frmHelpGrid(sHeaderText + " could not be added to Transmittal...", dsDocs1, "ROW_NUM");
                            oHelp.ShowDialog();
                        }
                    }
                }
            }
            catch (Exception l_oError)
            {
                // As in CreateNewTransFromWS, an error is logged with no message to the user.
                try
                {
                    oTools.ErrorLog(l_oError.ToString(), l_oError.Message, "", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Adds a numeric queue id to the list once.
        /// </summary>
        private static void AddQueueId(ArrayList oQueueIds, object oValue)
        {
            long lQueueId;
            // Example: " 15 " is stored as "15"; null, "abc" or an empty value are skipped; a
            // second "15" is skipped because the list already holds that string.
            string sQueueId = oValue == null ? string.Empty : oValue.ToString().Trim();
            if (long.TryParse(sQueueId, out lQueueId) && !oQueueIds.Contains(sQueueId))
            {
                oQueueIds.Add(sQueueId);
            }
        }

        /// <summary>
        /// Adds to oOutQueueIds each queue id of oInQueueIds that no row of oDtFound holds, compared
        /// as trimmed strings as AddQueueId keeps them.
        /// </summary>
        private static void AddQueueIdsNotFound(ArrayList oInQueueIds, DataTable oDtFound, ArrayList oOutQueueIds)
        {
            ArrayList oFoundQueueIds = new ArrayList(0);
            foreach (DataRow dr in oDtFound.Rows)
            {
                // The found table can repeat a queue id when a task has several documents; repeats
                // do no harm because only Contains is used on this list.
                oFoundQueueIds.Add(dr["QUEUE_ID"].ToString().Trim());
            }
            foreach (string sQueueId in oInQueueIds)
            {
                if (!oFoundQueueIds.Contains(sQueueId))
                {
                    oOutQueueIds.Add(sQueueId);
                }
            }
        }

        /// <summary>
        /// Add selected documents and tasks to Arrayist
        /// </summary>
        /// <param name="arlDisQueIds"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public int GetDistinctQueIds(ref ArrayList arlDisQueIds, ref string rsErr)
        {
            // Returns 1 and appends each distinct, non-empty, trimmed QUEUE_ID of the grid's data;
            // returns -1 with rsErr set after an exception. The list passed in is appended to,
            // never cleared.
            int iRetVal = 1;
            string[] colName = new string[1];

            try
            {
                Workflow.cWorkFlow objWorkflow = new Workflow.cWorkFlow(ref oTools);
                // When the focused view has no rows, the list is left untouched and 1 is returned.
                if (gcTransDocs.FocusedView.RowCount > 0)
                {
                    // The grid's data source must be a DataView; any other type makes the cast
                    // throw, which the catch turns into -1.
                    DataView dv = (DataView)gcTransDocs.DataSource;
                    DataTable dvToDt = dv.ToTable();
                    dvToDt.AcceptChanges();

                    colName[0] = "QUEUE_ID";
                    // The loop below reads QUEUE_ID from the table this call returns, skipping
                    // rows where it is empty.
                    dvToDt = objWorkflow.SelectDistinct(dvToDt, colName);
                    foreach (DataRow dr in dvToDt.Rows)
                    {
                        if (dr["QUEUE_ID"].ToString().Trim() != "")
                        {
                            arlDisQueIds.Add(dr["QUEUE_ID"].ToString().Trim());
                        }
                    }
                }
            }
            catch (Exception l_oError)
            {
                iRetVal = -1;
                rsErr = l_oError.Message;
                try
                {
                    oTools.ErrorLog(l_oError.ToString(), l_oError.Message, "", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
            return iRetVal;
        }

        private int Check_Client(ref string rsErr)
        {
            // Returns the TRANSPRINT_CUSTOMISED value of SYS_CONFIG as an int, 0 when it is empty,
            // and -1 after an exception such as a non-numeric value. When GetData doesn't return
            // 1, its own return value is passed back.
            int iRetVal = -1;
            string rsErrD = string.Empty;
            DataSet _oDS = new DataSet();
            string[] sSQL = new string[1];
            try
            {
                sSQL[0] = "*,SELECT TRANSPRINT_CUSTOMISED FROM SYS_CONFIG";
                iRetVal = oTools.GetData(oTools.Native, sSQL, ref _oDS, ref rsErrD);
                if (iRetVal == 1)
                {
                    // Row zero of the first table is read only when at least one row came back;
                    // with no rows, the 1 from GetData is returned as is.
                    if (_oDS.Tables[0].Rows.Count > 0 && _oDS.Tables.Count > 0)
                    {
                        if (_oDS.Tables[0].Rows[0]["TRANSPRINT_CUSTOMISED"].ToString() != "")
                        {
                            iRetVal = Convert.ToInt32(_oDS.Tables[0].Rows[0]["TRANSPRINT_CUSTOMISED"].ToString());
                        }
                        else
                        {
                            iRetVal = 0;
                        }
                    }
                }
            }
            catch (Exception oError)
            {
                rsErrD = rsErrD + oError.ToString();
                iRetVal = -1;
                try
                {
                    oTools.ErrorLog(oError.ToString(), oError.Message, "", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
            // Runs on every path, after success or an error, before rsErr receives the collected
            // text, including any exception detail added in the catch.
            oTools.Msg();
            rsErr = rsErrD.ToString();
            System.Windows.Forms.Cursor.Current = Cursors.Default;
            return iRetVal;
        }


        #endregion

    }
}
