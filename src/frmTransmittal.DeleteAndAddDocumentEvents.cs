/*
 * Event handlers on the transmittal form that remove the open transmittal and start the different
 * ways of adding documents to it. cmdDelete_Click checks DELETE permission and that a transmittal
 * is loaded. It requires admin access for acknowledged transmittals and prepares notification
 * content for released ones. After a Yes on the confirmation it sends a DELETE request through
 * cTransmittal's schema-based operations, shows any failures or warnings in a help window, and
 * resets the form. The add handlers do nothing for ACKNOWLEDGED, ask an admin to confirm for
 * RELEASED, and otherwise set the shared form fields iSelectedOption, iReleaseCacheOptn,
 * iFinalReleaseCacheOptn and bReleaseMessageShown before calling DocsInTransmittal. Exceptions are
 * logged through oTools.ErrorLog, and a failure inside that logging call is swallowed.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using SpreadsheetGear;
using Nucleus_GateWay;
using DevExpress.Data;
using DevExpress.XtraNavBar;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using WMsg;

namespace Transmittal
{
	public partial class frmTransmittal : System.Windows.Forms.Form
	{
		#region Events

		/// <summary>
		/// The removal runs in a fixed order: permission, an open transmittal, admin rights when
		/// acknowledged, mail content for released transmittals, confirmation, delete request,
		/// result handling, then the screen reset. The mail content is gathered before the delete
		/// request so the notification sent after a successful delete can use dsAllProp, sDocName
		/// and sRelatedTF.
		/// </summary>
		private void cmdDelete_Click(System.Object sender, System.EventArgs e)
		{
			string[] arrHook = null;
			string sMsg = String.Empty;
			System.Data.DataSet dsAllProp = new System.Data.DataSet();
			string sTNGenLevel = string.Empty;
			string[] sValues = null;
			int iLStatus = 0;
			int iRetVal = 1;
            bool bSecurityStatus = false;
			bool bResult = false;
			bool bResult1 = false;
			int iAdminResult = -1;
			string administrator = string.Empty;
			WSecurity.Tools ws = new WSecurity.Tools(ref oTools);
			Utilities.DocumentTools oDocTools = null;
            WSecurity.CSecurity oSecTools = null;
            bool bTransmittalExists = false;
            int iTranID = -1;
			int iONID = -1;
            System.Data.DataSet dsDeleteInputs = new System.Data.DataSet();
			string sDocName = string.Empty;
            string sRelatedTF = string.Empty;
			System.Collections.Generic.List<string> oResult = new System.Collections.Generic.List<string>();
			try
			{
				oDocTools = new Utilities.DocumentTools(ref oTools);
                oSecTools = new WSecurity.CSecurity(ref oTools);
				arrHook = new string[1];
                // The DELETE check runs against the transmittal object type with id -1, so it is
                // not tied to a particular transmittal. A denied check shows sMsg when it is not
                // empty and always stops the removal.
                bSecurityStatus = oSecTools.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.TRANSMITTAL, -1, oTools.LoginName, WSecurity.CSecurity.SecurityAccess.DELETE, ref sMsg);
                if ((bSecurityStatus == false))
                {
                    if ((sMsg != string.Empty))
                    {
                        if ((sMsg.Length > 0))
                            MessageBox.Show(sMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    return;
                }
				// txtTN.Tag holds the transmittal id. A null or blank Tag means no transmittal is
				// open, so the handler shows a message and stops.
				if ((txtTN.Tag == null || txtTN.Tag.ToString().Trim() == ""))
				{
                    MsgBox(oTools.GetMessage("Open a Transmittal and click on remove.", 1900051, true));
					return;
				}
				// When Tag is set but txtTN.Text is blank, the handler ends without any message.
				if (txtTN.Text.Trim() != "")
				{
					
					// Convert.ToInt32 throws on a non-numeric Tag, and the outer catch then shows
					// M_1238 followed by the exception text.
					iTranID = System.Convert.ToInt32(txtTN.Tag.ToString());
					// An acknowledged transmittal can be removed only when GetAdminAccess returns
					// 1 or more. A result of 0 or below shows M_2250 and stops.
					if (txtStatus.Text == cTransCat.sStatusAcknowledged)
					{
						iAdminResult = ws.GetAdminAccess(oTools.LoginName, ref administrator);
						if (iAdminResult < 1)
						{
							MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_2250"), 1900055, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
							return;
						}
					}
					if (txtON.Text.Trim() != "")
					{
						// txtON.Tag is read only when txtON has text, and it must then hold a
						// number.
						iONID = System.Convert.ToInt32(txtON.Tag.ToString());
					}

					Nucleus_GateWay.cTransmittal oTranTools = new Nucleus_GateWay.cTransmittal(ref oTools);
					System.Data.DataTable dtDocDetails = new System.Data.DataTable();
					System.Data.DataSet dsTranDetails = new System.Data.DataSet();
					List<Shared.NucleusEnumerators.Transmittal.TransmittalProperties> properties = new List<Shared.NucleusEnumerators.Transmittal.TransmittalProperties>();
					properties.Add(Shared.NucleusEnumerators.Transmittal.TransmittalProperties.DOCUMENT);
					
					// Only the DOCUMENT property is requested. dtDocDetails stays an empty new
					// table unless the call succeeds and the first table has rows. It then becomes
					// the DOC_DETAILS table, which is null when the set has no table of that name.
					if (oTranTools.GetTransmittalDetails(iTranID, properties, ref dsTranDetails, ref sMsg) == Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
					{
						if (dsTranDetails != null && dsTranDetails.Tables.Count > 0 && dsTranDetails.Tables[0].Rows.Count > 0)
						{
							dtDocDetails = dsTranDetails.Tables["DOC_DETAILS"];
						}
					}
					// For a RELEASED transmittal with documents, both mail steps run before the
					// confirmation prompt, so they also run when the user then answers No.
					if (dtDocDetails != null && dtDocDetails.Rows.Count > 0 && txtStatus.Text.ToString() == "RELEASED")
					{
						sendMailAfterReleaseForAdditionalInformation(iTranID, ref dtDocDetails);
                        iRetVal = GetTransDeleteMailContent(true, iTranID, iTransDocId, dtDocDetails, dtpReleasedOn.Value, ref dsAllProp, ref sDocName, ref sRelatedTF, ref sMsg,true);
						// A negative result only fills an empty sMsg with M_6166. The removal
						// still goes ahead.
						if (iRetVal < 0)
						{
							if (sMsg.Trim() == "")
							{
								sMsg = MsgManager.GetMessage("M_6166");
							}
						}
					}

					if (MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_233"), 1900052, false), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
                        string sInfo = string.Empty;
						int iResult = -1;
						string sCaption = string.Empty;
                      
                        string sMessage = string.Empty;
                        DataSet dsTransmittals = new DataSet();
						DataSet dsOutputs = new DataSet();
						DataRow dr = null;
                        DataRow[] drResult = null;
                        
                        Nucleus_GateWay.cTransmittal oApp = new Nucleus_GateWay.cTransmittal(ref oTools);
						Shared.NucleusEnumerators.ReturnCode_Nucleus oReturnCode = Shared.NucleusEnumerators.ReturnCode_Nucleus.Failed;
						// The DELETE schema returns a dataset with an INPUT_MAIN table that takes
						// the request rows. A failure throws sMessage into the outer catch before
						// anything is removed.
						if (oApp.GetSchema(Shared.NucleusEnumerators.Transmittal.Operations.DELETE,ref dsTransmittals,ref sMessage) != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
						{
							throw (new Exception(sMessage));
						}
						dr = dsTransmittals.Tables["INPUT_MAIN"].NewRow();
						// One input row is sent, with PROCESS_ID 1 and TRANS_ID set to the trimmed
						// Tag text rather than the converted iTranID. AcceptChanges marks the row
						// unchanged before the dataset is passed on.
						dr["PROCESS_ID"] = 1;
						dr["TRANS_ID"] = txtTN.Tag.ToString().Trim();
						dsTransmittals.Tables["INPUT_MAIN"].Rows.Add(dr);
						dsTransmittals.AcceptChanges();
						// The same dsTransmittals comes back by ref and may hold a PROCESS_DETAILS
						// table with per-item results, which the branches below read.
						oReturnCode = oApp.TransmittalOperations(Shared.NucleusEnumerators.Transmittal.Operations.DELETE, ref dsTransmittals, ref sMessage);
                        if (oReturnCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
						{
							sInfo = MsgManager.GetMessage("M_7211");
							Utilities.TransmittalTools oTransToolsAfterDelete = new Utilities.TransmittalTools(ref oTools);
							oTransToolsAfterDelete = null;
							iRetVal = 1;
							// The removal notice is mailed only for RELEASED transmittals. A
							// failed send shows M_1006 but leaves iRetVal at 1, so the success
							// message and log entry still follow.
							if (txtStatus.Text.ToString() == "RELEASED")
							{									
								#region Email Notification - If the Transmittal Release functionality is there , Removing transmittal has to be notified to the assigned user and its contractors
								Utilities.MailTools oMailTools = new Utilities.MailTools(ref oTools);
								string sSender = oTools.LoginName.Trim();
								bResult = oMailTools.SendMail_Nucleus(0, Shared.NucleusEnumerators.Nucleus_Objects.TRANSMITTAL, iTranID, Shared.Enumerators.Mail.ExternalMailList.TRANSMITTAL_REMOVE_NOTIFICATION, dsAllProp, sSender, sDocName, sRelatedTF, (DataSet)null, 0, ref oResult, true);									
								if (!bResult)
								{
									MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_1006"), 1900055, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
								}
								#endregion
							}
						}
						else
						{
							Nucleus_GateWay.cUtilities oNucleusUtilities = new Nucleus_GateWay.cUtilities(ref oTools);
							// The row thresholds differ: Failed needs more than one
							// PROCESS_DETAILS row, while Warnings needs at least one. A Failed
							// result with exactly one detail row therefore falls through to the
							// sMessage branches below. In both detail branches the rows are merged
							// into a fresh dataset, turned into an error table and shown under the
							// branch's caption.
							if (oReturnCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.Failed && dsTransmittals != null && dsTransmittals.Tables.Count > 1 && dsTransmittals.Tables.Contains("PROCESS_DETAILS") && dsTransmittals.Tables["PROCESS_DETAILS"].Rows.Count > 1)
							{
								dsDeleteInputs = new DataSet();
								dsDeleteInputs.Merge(dsTransmittals.Tables["PROCESS_DETAILS"]);
								sCaption = "Transmittal not removed";
								iRetVal = oNucleusUtilities.CreateErrorTable(ref dsDeleteInputs, ref sMsg);
								// CreateErrorTable returning -1 with a message throws into the
								// outer catch, which also skips the screen reset below.
								if (iRetVal == -1 && sMsg.Length > 0)
								{
									throw (new Exception(sMsg));
								}
								if (dsDeleteInputs != null && dsDeleteInputs.Tables.Count > 0 && dsDeleteInputs.Tables[0].Rows.Count > 0)
								{
									oNucleusUtilities.ShowHelpWindow(dsDeleteInputs, sCaption, 0, ref iResult);
								}
								iRetVal = -1;
							}
							else if (oReturnCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.Warnings && dsTransmittals != null && dsTransmittals.Tables.Count > 1 && dsTransmittals.Tables.Contains("PROCESS_DETAILS") && dsTransmittals.Tables["PROCESS_DETAILS"].Rows.Count > 0)
							{
								dsDeleteInputs = new DataSet();
								dsDeleteInputs.Merge(dsTransmittals.Tables["PROCESS_DETAILS"]);
								sCaption = "Remove the following transmittal";
								iRetVal = oNucleusUtilities.CreateErrorTable(ref dsDeleteInputs, ref sMsg);
								if (iRetVal == -1 && sMsg.Length > 0)
								{
									throw (new Exception(sMsg));
								}
								if (dsDeleteInputs != null && dsDeleteInputs.Tables.Count > 0 && dsDeleteInputs.Tables[0].Rows.Count > 0)
								{
									oNucleusUtilities.ShowHelpWindow(dsDeleteInputs, sCaption, 0, ref iResult);
								}
							}
							else if (oReturnCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.Failed && sMessage.Length > 0)
							{
								throw (new Exception(sMessage));
							}
							else if (oReturnCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.Failed)
							{
								iRetVal = -1;
							}
						}
						// iRetVal is 1 after a successful delete and -1 after a failed one. After
						// warnings it holds the CreateErrorTable result, and after any other result
						// the GetTransDeleteMailContent result.
						if (iRetVal == 1)
						{
							MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_646"), 1900055, false), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
							// The log entry reads txtTN.Tag and txtStatus.Text before ClearScreen
							// and the field resets below wipe them, so this call has to come
							// first.
							oTools.WriteLog(Shared.Enumerators.LogOperations.TRANSDEL, Shared.Enumerators.Objects.TRANSMITTAL, System.Convert.ToInt32(txtTN.Tag), 0, 0, "Transmittal Removed", txtStatus.Text, ref sMsg);
						}
						// The reset runs after every confirmed attempt that reaches this point,
						// whether the delete succeeded, failed or returned warnings.
						ClearScreen();
						//re-initialize the screen
						
						cmdRelease.Enabled = false;
						cmdPrint.Enabled = false;
						sendToPersonalFolderToolStripMenuItem.Enabled = false;
						cmdDelete.Enabled = false;
						btnEdit.Enabled = false;
						cmdCreate.Enabled = true;
						cmdTN.Enabled = true;
                     
						txtTN.Text = string.Empty;
						txtStatus.Text = string.Empty;
						txtLCS.Text = string.Empty;
						txtTN.ReadOnly = false;
						txtDescription.Text = string.Empty;
						txtTransRemarks.Text = string.Empty;
						txtRemarks.Text = string.Empty;

						SaveAndUpdate_RecentList(-1);
						xtlReport.ClearNodes();
						xtlAttachment.ClearNodes();
						iSaveByTranRptAttach = 0;
						iSavePending = 0;
						try
						{
							// Clone copies the grid table's columns without its rows, so the
							// document grid keeps its layout but shows no rows. A DataSource that
							// is not a DataView makes the cast throw, and the empty catch ignores
							// that.
							System.Data.DataTable tTransDocs = ((DataView)gcTransDocs.DataSource).Table.Clone();
							if (tTransDocs != null)
							{
								gcTransDocs.DataSource = tTransDocs.DefaultView;
							}
						}
						catch { }
					}
				}
			}
			catch (System.Exception ex)
			{
				// The user sees M_1238 followed by the exception message. An ErrorLog failure is
				// swallowed, so the handler does not rethrow.
				MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_1238"), 1900056, true) + ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				try
				{
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
				}
				catch
				{
				}
			}
			finally
			{
				// The finally block disposes dsAllProp on every exit, including the early returns
				// after the permission, open-transmittal and admin checks.
				oDocTools = null;
				oSecTools = null;
				arrHook = null;
				sValues = null;
				iLStatus = 0;
				bSecurityStatus = false;
	            if (dsAllProp != null) dsAllProp.Dispose();
	        }
		}

		/// <summary>
		/// cmdAI works as a toggle button. When it is not pressed, cmdFromWorkspace and
		/// cmdDocSearch are re-enabled only if the grid has no rows and the status is empty or NOT
		/// RELEASED; then the handler returns. When it is pressed, DocsInTransmittal runs without
		/// iSelectedOption being set, so the value from the last add handler stays in effect.
		/// </summary>
		private void cmdAI_Click(System.Object sender, System.EventArgs e)
		{
            bReleaseMessageShown = false;
            DataSet dsFiles = new DataSet();
            frmTransQueueSearch frmTQS = new frmTransQueueSearch(ref oTools);
            string sMessage = string.Empty;
            try
            {
                if ((!cmdAI.ButtonPressed))
                {
                    if ((gcTransDocs == null || gcTransDocs.FocusedView.DataSource == null || gcTransDocs.FocusedView.RowCount <= 0))
                        if (txtStatus.Text == string.Empty || txtStatus.Text == "NOT RELEASED")
                        {
                            cmdFromWorkspace.Enabled = true;
                            cmdDocSearch.Enabled = true;
                        }
                    return;
                }
                DocsInTransmittal();
                frmTQS.IClientDocNomandatory = iClientDocNoMandatory;
            }
            catch (System.Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
		}
        /// <summary>
        /// Adding uses option 1. ACKNOWLEDGED does nothing. RELEASED needs GetAdminAccess to return
        /// exactly 1 and a Yes on M_4941, whose default button is No; any other admin result ends
        /// the handler without a message. Every other status, including an empty one, clears
        /// bReleaseMessageShown and adds with option 1 without a prompt.
        /// </summary>
        private void cmdExtFromWrench_Click(object sender, EventArgs e)
		{
            int iRetVal = -1;
            string sRetVal = string.Empty;

            WSecurity.Tools ws = new WSecurity.Tools(ref oTools);

            try
            {
                if ((txtStatus.Text.Trim().Equals("ACKNOWLEDGED")))
                {
                    return;
                }
                else if ((txtStatus.Text.Trim().Equals("RELEASED")))
                {
                    iRetVal = ws.GetAdminAccess(oTools.LoginName, ref sRetVal);
                    if (iRetVal == 1)
                    {
                        var bRetVal = MessageBox.Show(MsgManager.GetMessage("M_4941"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                        if (bRetVal == DialogResult.Yes)
                        {
                            bReleaseMessageShown = true;
                            iSelectedOption = 1;
                            DocsInTransmittal();
                        }
                        else
                            return;
                    }
                }
                else
                {
                    bReleaseMessageShown = false;
                    iSelectedOption = 1;
                    DocsInTransmittal();
                }
            }
            catch (System.Exception ex)
            {
                if ((ex.Message.Length > 0))
                    MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
		}
        /// <summary>
        /// This follows the same pattern with option 2. iReleaseCacheOptn is set to 2 before any
        /// check, so it stays 2 even when the status is ACKNOWLEDGED or the prompt is declined. For
        /// RELEASED, an admin result of 0 shows M_9601, while a negative result shows nothing.
        /// </summary>
        private void cmdSingleDoc_Click(object sender, EventArgs e)
        {
            int iRetVal = -1;
            string sRetVal = string.Empty;

            WSecurity.Tools ws = new WSecurity.Tools(ref oTools);
            iReleaseCacheOptn = 2;
            try
            {
                if ((txtStatus.Text.Trim().Equals("ACKNOWLEDGED")))
                {
                    return;
                }
                else if ((txtStatus.Text.Trim().Equals("RELEASED")))
                {
                    iRetVal = ws.GetAdminAccess(oTools.LoginName, ref sRetVal);
                    if (iRetVal == 1)
                    {
                        var bRetVal = MessageBox.Show(MsgManager.GetMessage("M_4941"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                        if (bRetVal == DialogResult.Yes)
                        {
                            bReleaseMessageShown = true;
                            iSelectedOption = 2;
                            DocsInTransmittal();
                        }
                        else
                            return;
                    }
                    else if (iRetVal == 0)//User not having admin rights cannot add docs from workspace or single docs from his personal folder
                    {
                        MessageBox.Show(MsgManager.GetMessage("M_9601"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else
                {
                    bReleaseMessageShown = false;
                    iSelectedOption = 2;
                    DocsInTransmittal();
                }
            }
            catch (System.Exception ex)
            {
                if ((ex.Message.Length > 0))
                    MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// This follows the same pattern with option 3, and iReleaseCacheOptn is set to 3 before
        /// any check. For RELEASED, an admin result of 0 shows M_9601.
        /// </summary>
        private void cmdMultipleDoc_Click(object sender, EventArgs e)
        {
            int iRetVal = -1;
            string sRetVal = string.Empty;

            WSecurity.Tools ws = new WSecurity.Tools(ref oTools);
            iReleaseCacheOptn = 3;
            try
            {
                if ((txtStatus.Text.Trim().Equals("ACKNOWLEDGED")))
                {
                    return;
                }
                else if ((txtStatus.Text.Trim().Equals("RELEASED")))
                {
                    iRetVal = ws.GetAdminAccess(oTools.LoginName, ref sRetVal);
                    if (iRetVal == 1)
                    {
                        var bRetVal = MessageBox.Show(MsgManager.GetMessage("M_4941"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                        if (bRetVal == DialogResult.Yes)
                        {
                            bReleaseMessageShown = true;
                            iSelectedOption = 3;
                            DocsInTransmittal();
                        }
                        else
                            return;
                    }
                    else if (iRetVal == 0)//User not having admin rights cannot add docs from workspace or single docs from his personal folder
                    {
                        MessageBox.Show(MsgManager.GetMessage("M_9601"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else
                {
                    bReleaseMessageShown = false;
                    iSelectedOption = 3;
                    DocsInTransmittal();
                }
            }
            catch (System.Exception ex)
            {
                if ((ex.Message.Length > 0))
                    MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// This handler leaves iSelectedOption unchanged and uses 4 for both cache options. For a
        /// non-RELEASED status other than ACKNOWLEDGED, it sets both to 4 and adds. For RELEASED,
        /// the grid's rows must first pass validation and the workflow check. The cache options are
        /// then set to 4 only for an admin (iAdminAccess 1) or a user whose login matches txtCB
        /// case-insensitively. Otherwise they keep their earlier values, and DocsInTransmittal
        /// still runs.
        /// </summary>
        private void cmdFromWorkspace_Click(object sender, EventArgs e)
		{
            string sRetVal = string.Empty;
            bReleaseMessageShown = false;
            try
            {
                if ((txtStatus.Text.Trim().Equals("ACKNOWLEDGED")))
                {
                    return;
                }
                else if ((txtStatus.Text.Trim().Equals("RELEASED")))
                {
                    if (gcTransDocs.DataSource != null)
                    {
                        // ToTable builds a new table from the view's rows, so
                        // ValidateReleaseTransDocs works on that copy rather than on the grid's
                        // own table. A result of -1 shows sRetVal when it is non-empty and stops
                        // the add.
                        System.Data.DataTable tNewReleaseList = ((DataView)gcTransDocs.DataSource).ToTable();
                        if (tNewReleaseList != null && tNewReleaseList.Rows.Count > 0)
                        {
                            if (oTools.oIShowObj.ValidateReleaseTransDocs(ref tNewReleaseList, ref sRetVal) == -1)
                            {
                                if (sRetVal.Length > 0)
                                    System.Windows.Forms.MessageBox.Show(sRetVal, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                           
                        }
                        // The workflow checks run only when the table has rows and a HAS_WF
                        // column. An empty grid skips straight to the permission check.
                        if (tNewReleaseList != null && tNewReleaseList.Rows.Count > 0 && tNewReleaseList.Columns.Contains("HAS_WF"))
                        {
                            // Each Select count is compared with the total row count. For example,
                            // 3 rows that are all True match the first check and set iTransDocType
                            // to 1 and both cache options to 4. With 2 True rows and 1 False row,
                            // neither check matches and the flow continues. Only all-False rows
                            // show M_9172 and stop.
                            DataRow[] drResult = tNewReleaseList.Select("HAS_WF=True");
                            if (drResult != null && drResult.Length == tNewReleaseList.Rows.Count)
                            {
                                iTransDocType = 1;
                                cmdFromWorkspace.Enabled = true;
                                cmdDocSearch.Enabled = true;
                                iReleaseCacheOptn = 4;
                                iFinalReleaseCacheOptn = 4;
                            }
                            drResult = tNewReleaseList.Select("HAS_WF=False");
                            if (drResult != null && drResult.Length == tNewReleaseList.Rows.Count)
                            {
                                string sMessage = MsgManager.GetMessage("M_9172");
                                MessageBox.Show(sMessage, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                        }
                        
                    }
                    if (iAdminAccess == 1 || txtCB.Text.ToString().ToUpper().Equals(oTools.LoginName.ToUpper()))
                    {
                        iReleaseCacheOptn = 4;
                        iFinalReleaseCacheOptn = 4;
                    }
                }
                else
                {
                    iReleaseCacheOptn = 4;
                    iFinalReleaseCacheOptn = 4;
                }
                DocsInTransmittal();
            }
            catch (System.Exception ex)
            {
                if ((ex.Message.Length > 0))
                    MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
        }
		#endregion 
	}
}
