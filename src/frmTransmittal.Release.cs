using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.XtraGrid;
using System.Diagnostics;
using System.Windows.Forms;
using Utilities;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using System.Data;
using System.IO;
using System.Data.SqlClient;
using System.Dynamic;
using System.Text;
using SpreadsheetGear;
using DevExpress.Data;
using Shared;
using System.Linq;
using Document;

namespace Transmittal
{
    public partial class frmTransmittal : System.Windows.Forms.Form
    {
		#region Functions
		/// <summary>
		/// A return before the Releasetransmittal call leaves the transmittal unreleased, although
		/// the release-again update to the transmittal master is already sent by then. Once the
		/// database transaction is open, each failure goes through RollbackRelease or through the
		/// outer catch, which rolls back while iTranStarted is 1.
		/// </summary>
		private void Release()
		{
			Document.DocumentTools my_DocTools = null;
			cTrans my_OTrans = null;
			WBizLogics.cCommon oCommon = null;
			WSecurity.CSecurity oCSecurity = null;
			Workflow.cWorkFlow oCWorkflow = null;
			Utilities.DocumentTools oDocTools = null;
			Utilities.WBSPublicTools oClsWBSPublicTools = null;
			DataTable myrelease = new DataTable("release");
			DataTable oDtQueue = new DataTable("Queue");
			DataTable dtDocs = new DataTable();
			DataView oDv = null;
			DataSet my_DsDocDetails = new DataSet();
			DataSet o_DStransDocDet = null;
			DataSet oDs_TaskOrder = new DataSet();
			DataSet oDs_CNVal = new DataSet();
			DataSet my_oData = new DataSet();
			DataSet oDsCN = new DataSet();
			DataSet oDsDocs = new DataSet();
			// Form field, reset on every run. It is later set to the attached report's file id and
			// passed to SendTransMail, so an earlier run's value must not carry over.
			iTransDocId = 0;
			DataSet oDs;
			DataRow oDr;
			int iAutoPrint = -1;
			int TransactionID = 0;
			// Set to 1 right after the transaction begins and back to 0 on each commit or
			// rollback, so the outer catch rolls back only a transaction that is still open.
			int iTranStarted = 0;
			// Status holder shared by many steps. It ends up compared to 1 just before the commit,
			// so each step that writes it affects whether the release commits.
			int iTran = 1;
			int iRouteOnRelease = 0;
			int iDocsCount = 0;
			int iDocId = -1;
			int iRevId = 0;
			int CNId = 0;
			int RunID = 0;
			int iRefDocTypeId = -1;
			int iNonTran = 0;
			int iNextFileId = -1;
			int iTransmittalId = -1;
			int iCheckAdminAccess = 0;
			string sDocIDs = string.Empty;
			string sCN_REF_NO = string.Empty;
			string sAdminAccess = string.Empty;
			string sErr = string.Empty;
			string sPropertyName = string.Empty;
			string sPropertyValue = string.Empty;
			string strMailVal = string.Empty;
			string RespVal = string.Empty;
			string sSQL = string.Empty;
			string sDocNos = string.Empty;
			string strDate = string.Empty;
			string strDateTime = string.Empty;
			string sWhere = string.Empty;
			string FailureDocReleaseNos = string.Empty;
			string sMessage = string.Empty;
			string sTarget = string.Empty;
			string sDisplayMsg = string.Empty;
			StringBuilder ExcelFileName = new StringBuilder();
			StringBuilder sFileName = new StringBuilder();
			string[] sCustomSQL = null;
			string[] sCustomSQLView = null;
			string[] sCustomSQLDel = null;
			string[] sCustomSQlDocDet = null;
			string[] sCustomSQlDistributionOptions = null;
			string[] sCustomSQlTaskOrder = null;
			string[] sCustomSQLPart = null;
			string[] sCustomFailSQL = null;
			bool releaseAfterEditingDoc = true;
			bool IsValidatedOk = false;
			DataTable tblSortedCheckTable = new DataTable();
			int iAutoPrintChkStatus = -1;
			string sIDOCsPdfWork = string.Empty;
			try
			{
				// Button2 (No) is the default, so pressing Enter at this first prompt cancels the
				// release before any work is done.
				if (MessageBox.Show(WMsg.MsgManager.GetMessage("M_9308"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
				{
					return;
				}

				dtpCreatedOn.Enabled = false;
				dtpReleasedOn.Enabled = true;

				// Every helper gets the shared oTools by reference and so works with the same
				// connection, transaction and login context.
				my_DocTools = new Document.DocumentTools(ref oTools);
				my_OTrans = new cTrans(ref oTools);
				oCommon = new WBizLogics.cCommon(ref oTools);
				oCSecurity = new WSecurity.CSecurity(ref oTools);
				oCWorkflow = new Workflow.cWorkFlow(ref oTools);
				oDocTools = new Utilities.DocumentTools(ref oTools);
				WSecurity.Tools oSecTools = new WSecurity.Tools(ref oTools);
				sCustomSQLPart = new string[1];
				sCustomSQLDel = new string[1];
				sCustomSQLView = new string[1];
				sCustomSQL = new string[1];
				sCustomSQlDocDet = new string[1];
				sCustomSQlDistributionOptions = new string[1];
				sCustomFailSQL = new string[1];

				// Built up only in the TRFC change-number check. Each document whose CN validates
				// with a CN id above zero is stored with its run id and CN reference, so that
				// ReleaseCN can be called for it later inside the database transaction.
				DataTable oDt_CheckCount = new DataTable();
				oDt_CheckCount.Columns.Add("IDOC_ID");
				oDt_CheckCount.Columns.Add("RUN_ID");
				oDt_CheckCount.Columns.Add("DCN_ID");
				oDt_CheckCount.Columns.Add("DCN_REF_NO");
				oDt_CheckCount.AcceptChanges();

				// The result is tested against 1 (treated as admin) and below 1 further down. Any
				// other value matches neither of the TRFC/RFC branches.
				iCheckAdminAccess = oSecTools.GetAdminAccess(oTools.LoginName, ref sAdminAccess);

				if (txtTT.Text == string.Empty)
				{
					MsgBox("Transmittal Type has not been assigned.");
					return;
				}

				// The selected transmittal category is compared with the TransType enum values in
				// the TRFC/RFC branches below.
				iRefDocTypeId = System.Convert.ToInt32(oTools.CompileSQL(cboTC.SelectedValue.ToString()));

				// int.TryParse writes 0 when the tag is not numeric. For example, a tag of "abc"
				// gives iTransmittalId 0, the template-attachment check further down is skipped,
				// and the id 0 is used in the queries.
				if (txtTN.Tag != null && txtTN.Tag.ToString().Length > 0)
					int.TryParse(txtTN.Tag.ToString().Trim(), out iTransmittalId);
				else
				{
					MsgBox("Invalid transmittal number.");
					return;
				}

				string[] sCustSQL = new string[2];
				string[] sCustFailSQL = new string[1];
				int success = 0;
				int retValue = 0;
				DataSet oDsRet = new DataSet();
				string strMsg = string.Empty;
				// Keeps -2 unless both the order-number text and its tag are filled. The
				// order-level join below then uses -2 and, when no ORDER_TRANSMITTAL_TYPES row
				// matches, ISNULL falls back to the transmittal-type master value.
				int newOrderID = -2;
				int intAllowMultTransForSameDocRev = 0;

				if (txtON.Text.Trim().Length > 0 && txtON.Tag != null && txtON.Tag.ToString().Trim().Length > 0)
				{
					newOrderID = oTools.ConvertToInt(txtON.Tag.ToString());
				}

				// First query: rows of this transmittal whose document and user revision value
				// already appear on another transmittal, with both transmittals outside trans
				// category 1. The result feeds the "Revision Already Exists" warning.
				sCustSQL[0] = "*,select di.doc_no,ttd.user_rev_no_value from trans_doc_det ttd  inner join doc_info di on di.idoc_id=ttd.idoc_id  inner join transmittal_mst tm on tm.trans_id=ttd.trans_id  where tm.trans_category<>1 " +
								" and ttd.trans_id=" + iTransmittalId.ToString() + " and " +
								" exists(select 1 from trans_doc_det td1 inner join transmittal_mst tm1 on tm1.trans_id=td1.TRANS_ID " +
								" where ttd.idoc_id=td1.idoc_id and ttd.user_rev_no_value=td1.user_rev_no_value and tm1.TRANS_CATEGORY<>1 and td1.trans_id <> " + iTransmittalId.ToString() + ")";

				// Second query: the flag that allows more than one transmittal for the same
				// document revision. The order-specific setting wins over the transmittal-type
				// master. It comes back as Tables[1] because it is the second entry of the array.
				sCustSQL[1] = string.Format(@"*,SELECT  ISNULL(OTT.ALLOW_MULT_TRANS_FOR_SAME_DOC_REV,TTM.ALLOW_MULT_TRANS_FOR_SAME_DOC_REV) ALLOW_MULT_TRANS_FOR_SAME_DOC_REV 
                                FROM TRANSMITTAL_TYPE_MSTR TTM
                                LEFT JOIN ORDER_TRANSMITTAL_TYPES OTT ON OTT.TRANS_TYPE_CODE=TTM.TRANS_CODE AND ORDER_ID={0}
                                WHERE TTM.TRANS_CODE=N'{1}' ", newOrderID, oTools.CompileSQL(txtTT.Text));


				retValue = oTools.GetData(oTools.Native, sCustSQL, ref oDsRet, ref strMsg);

				// The physical file existence check runs only when the form's oDsFile holds no
				// rows. A -1 result shows sErr and stops.
				if (oDsFile.Tables.Count == 0 || oDsFile.Tables[0].Rows.Count == 0)
				{
					// checking for the transmittal file existence
					success = ChkTranPhyFileExistsOrNot(iTransmittalId, ref sErr);
					if (success == -1)
					{
						MsgBox(sErr);
						return;
					}
				}

				sCustSQL = new string[1];

				// Moves Document No, Revision No and Warnings to the front for the detail dialog
				// and marks every repeated row as a warning. The release goes on only if the
				// dialog's result is "OK".
				if (oDsRet != null && oDsRet.Tables.Count > 0 && oDsRet.Tables[0].Rows.Count > 0)
				{
					oDsRet.Tables[0].Columns["DOC_NO"].SetOrdinal(0);
					oDsRet.Tables[0].Columns["USER_REV_NO_VALUE"].SetOrdinal(1);

					if (oDsRet.Tables[0].Columns.Contains("DOC_NO"))
						oDsRet.Tables[0].Columns["DOC_NO"].ColumnName = "Document No";
					if (oDsRet.Tables[0].Columns.Contains("USER_REV_NO_VALUE"))
						oDsRet.Tables[0].Columns["USER_REV_NO_VALUE"].ColumnName = "Revision No";

					if (!(oDsRet.Tables[0].Columns.Contains("ERROR_MSG")))
						oDsRet.Tables[0].Columns.Add("ERROR_MSG", typeof(string));
					oDsRet.Tables[0].Columns["ERROR_MSG"].ColumnName = "Warnings";

					foreach (DataRow dr in oDsRet.Tables[0].Rows)
					{
						dr["Warnings"] = "Revision Already Exists";
					}

					sErr = "Please note, for some documents," + Environment.NewLine + "transmittals were already released with the same revision number." + Environment.NewLine + "Do you want to continue? ";

					frmMessageDetails frmMessageDetails = new Utilities.frmMessageDetails(MessageBoxIcon.Asterisk, ref oTools);
					frmMessageDetails.sShowMessage = sErr;
					frmMessageDetails.sDetailedMsg = "For some documents, transmittals were already released with the same revision number";
					frmMessageDetails.UIFrom = "TransUserExists";
					frmMessageDetails.oDsDetails = oDsRet;
					frmMessageDetails.ShowDialog();
					if (frmMessageDetails.DialogResult.ToUpper() != "OK") return;
				}

				if (oDsRet != null && oDsRet.Tables.Count > 1 && oDsRet.Tables[1].Rows.Count > 0)
				{
					// The flag is read from the second result table. Only the value 1 triggers the
					// extra per-version check on the grid rows.
					intAllowMultTransForSameDocRev = oTools.ConvertToInt(oDsRet.Tables[1].Rows[0]["ALLOW_MULT_TRANS_FOR_SAME_DOC_REV"].ToString());

					if (intAllowMultTransForSameDocRev == 1)
					{
						// below code is to verify WHether more than one trans for same doc rev is to be released or not...
						DataTable dtTemp_1 = null;

						try
						{
							if (this.gcTransDocs.DataSource != null)
							{
								// If the grid's source is not a DataView, the cast throws. The
								// empty catch then leaves dtTemp_1 null and the version check is
								// skipped.
								oDv = (DataView)this.gcTransDocs.DataSource;
								if (oDv != null)
								{
									dtTemp_1 = oDv.ToTable();
								}
							}
						}
						catch { }

						if (dtTemp_1 != null && dtTemp_1.Rows.Count > 0)
						{
							// Any result other than 1 from the version check ends the release
							// without a further message here.
							if (!(CheckAndValidateTransOnSameVersion(dtTemp_1) == 1))
								return;
						}
					}

				}


				if (iTransmittalId > 0)
				{
					// Checking for Transmittal Template File Attachment

					int iAttachID = -1;
					string sAttachMsg = string.Empty;
					// A negative result becomes an exception carrying sAttachMsg. An iAttachID
					// above 0 means a template file is attached and must be checked for an
					// export-out.
					iTran = IsFileAttached(iTransmittalId, ref iAttachID, ref sAttachMsg);
					if (iTran < 0) throw new Exception(sAttachMsg);

					if (iAttachID > 0)
					{
						string sTranFileMsg = string.Empty;
						string sFileNoutPath = string.Empty;
						string[] sSQLTranFiles = new string[1];
						sSQLTranFiles[0] = "*, SELECT * FROM FILE_INDEX WHERE FILE_ID = " + iAttachID.ToString();
                        DataSet dsTranFileDetails = new DataSet();
						if (oTools.GetData(oTools.Native, sSQLTranFiles, ref dsTranFileDetails, ref sTranFileMsg) != 1 && sTranFileMsg.Length > 0)
							throw new Exception(sTranFileMsg);

						// if template file is already exported out....
						if (dsTranFileDetails != null && dsTranFileDetails.Tables.Count > 0 && dsTranFileDetails.Tables[0].Rows.Count > 0)
						{
							// A non-blank COUT_PATH means the template is exported out. The user
							// is told who exported it and when, and answering No stops the
							// release.
							sFileNoutPath = dsTranFileDetails.Tables[0].Rows[0]["COUT_PATH"].ToString().Trim();

							if (sFileNoutPath.Length > 0)
							{
								string sCoutBy = oTools.CompileSQL(dsTranFileDetails.Tables[0].Rows[0]["COUT_BY"].ToString()).ToUpper();
								DateTime dtCoutOn = System.Convert.ToDateTime(dsTranFileDetails.Tables[0].Rows[0]["COUT_ON"].ToString());
								// The export date is formatted day, short month name and
								// four-digit year with the en-US culture, so the month name does
								// not depend on the machine's culture.
								string ssCoutOn = dtCoutOn.ToString("d MMM yyyy", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
								if (MessageBox.Show(WMsg.MsgManager.GetMessage("M_3145") + "'" + sCoutBy + "' " + WMsg.MsgManager.GetMessage("M_9197") + " " + ssCoutOn + ". " + WMsg.MsgManager.GetMessage("M_9198"), oTools.ApplicationName, MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No) return;
							}
						}
					}
				}

				// ****if Transmittal Type is other than General Transmittal, i.e CHG and T/RFC... then check for WF Doc/Non-WF Doc...
				if (this.gcTransDocs != null && this.gcTransDocs.FocusedView.RowCount > 0 && cboTC.SelectedIndex != 0)
				{
					// Applies only when the grid has rows and the category is not index 0.
					// ValidateReleaseTransDocs must return 1, otherwise its sErr is thrown.
					tblSortedCheckTable = ((DataView)this.gcTransDocs.FocusedView.DataSource).ToTable();
					if (tblSortedCheckTable != null && tblSortedCheckTable.Rows.Count > 0)
					{
						if (!(oTools.oIShowObj.ValidateReleaseTransDocs(ref tblSortedCheckTable, ref sErr) == 1))
							throw new System.ApplicationException(sErr);
						else
						{
							// iTransDocType becomes 2 when every row has HAS_WF false and 1 when
							// every row has it true. For a mixed set, say 2 true and 1 false out
							// of 3, neither count equals 3 and the form field keeps its earlier
							// value.
							if ((tblSortedCheckTable.Select("HAS_WF=False").Length) == tblSortedCheckTable.Rows.Count)
							{
								iTransDocType = 2;
							}
							if ((tblSortedCheckTable.Select("HAS_WF=True").Length) == tblSortedCheckTable.Rows.Count)
							{
								iTransDocType = 1;
							}
						}

					}
				}


				// This branch is for TRFC or RFC, a non-admin user and an all-workflow document
				// set. It looks for documents that are not in the user's workspace and asks
				// whether to send everything or only the user's own documents.
				if ((iRefDocTypeId == ((int)Shared.Enumerators.TransType.TRFC) || iRefDocTypeId == (int)Shared.Enumerators.TransType.RFC) && iCheckAdminAccess < 1 && iTransDocType == 1)
				{
					string sPendingMessages = string.Empty;
					DataSet o_DsDocs = new DataSet();

					iTran = my_OTrans.CheckForDocumentsNotInWorkSpace(iTransmittalId, oTools.LoginName, ref o_DsDocs, ref sPendingMessages);

					if (iTran == 0)
					{
						if (o_DsDocs != null && o_DsDocs.Tables.Count > 0 && o_DsDocs.Tables[0].Rows.Count > 0)
						{
							foreach (System.Data.DataRow o_DrDocs in o_DsDocs.Tables[0].Rows)
							{
								// Builds a comma-separated id list, for example 11 then 14 gives
								// "11,14". The list is placed directly inside the IN clause of the
								// next query.
								if (sDocIDs == string.Empty)
									sDocIDs = o_DrDocs["IDOC_ID"].ToString();
								else
									sDocIDs = sDocIDs + "," + o_DrDocs["IDOC_ID"].ToString();
							}

                            // FOR XML PATH('') joins the pending recipients as ", A, B". SUBSTRING
                            // starting at position 3 drops the leading ", ", so the result is "A,
                            // B".
                            sCustomSQLView[0] = "*,SELECT DISTINCT WR.OBJECT_ID, DI.DOC_NO,DI.DOC_DESCRIPTION, " +
                                   "SUBSTRING((SELECT (', '+WFRH.SENT_TO) " +
                                   " FROM WF_RUN_ROUTING_HISTORY WFRH " +
                                   " WHERE WR.RUN_ID=WFRH.RUN_ID " +
                                   "AND WFRH.STATUS = 0 " +
                                   " ORDER BY  WFRH.SENT_TO FOR XML PATH (''))," +
                                   "3,10000) AS SENT_TO  " +
                                 "  FROM TRANS_DOC_DET TD " +
                                 " INNER JOIN DOC_INFO DI ON TD.IDOC_ID = DI.IDOC_ID " +
                                 " INNER JOIN WF_RUN WR ON TD.IDOC_ID = WR.OBJECT_ID and  WR.OBJECT_TYPE='DOC' " +
                                 " INNER JOIN WF_RUN_ROUTING_HISTORY WFRH1 ON WR.RUN_ID=WFRH1.RUN_ID " +
                                 " WHERE TD.IDOC_ID IN (" + sDocIDs + ") " +
                                 "AND TD.TRANS_ID = " + iTransmittalId.ToString() + " AND WFRH1.STATUS = 0 ";

							iTran = oTools.GetData(oTools.Native, sCustomSQLView, ref my_DsDocDetails, ref sErr);
							if (iTran < 0) throw new Exception(sErr);

							if (my_DsDocDetails != null && my_DsDocDetails.Tables.Count > 0 && my_DsDocDetails.Tables[0].Rows.Count > 0)
							{
								sDisplayMsg = "Some of the documents are not in your workspace. Do you want to continue?\n" +
										"You can select either 'YES' to Send all Documents added in Transmittal or 'NO' to Send only those Documents\nin your Workspace?";

								Utilities.frmMessageDetails myfrmMessageDetails = new Utilities.frmMessageDetails(MessageBoxIcon.Asterisk, ref oTools);
								myfrmMessageDetails.sShowMessage = sDisplayMsg;
								myfrmMessageDetails.UIFrom = "frmTransmittal";
								myfrmMessageDetails.oDsValues = my_DsDocDetails;
								myfrmMessageDetails.ShowDialog();
								// YES and OK set iNonTran to 1, NO and CANCEL set it to 0, and
								// IGNORE ends the release. iNonTran later becomes ROUTE_REQUIRED
								// in the Nucleus input.
								if (myfrmMessageDetails.DialogResult.ToUpper() == "YES")
								{
									iNonTran = 1;
								}

								if (myfrmMessageDetails.DialogResult.ToUpper() == "OK")
								{
									iNonTran = 1;       //iNonTran will be only 1,since it has to send all Docs to Transmittal.
								}
								else if (myfrmMessageDetails.DialogResult.ToUpper() == "NO")
								{
									iNonTran = 0;
								}
								else if (myfrmMessageDetails.DialogResult.ToUpper() == "CANCEL")
								{
									iNonTran = 0;
								}
								else if (myfrmMessageDetails.DialogResult.ToUpper() == "IGNORE")
								{
									return;
								}
							}
						}
					}
				}
				else if ((iRefDocTypeId == ((int)Shared.Enumerators.TransType.TRFC) || iRefDocTypeId == (int)Shared.Enumerators.TransType.RFC) && iCheckAdminAccess == 1)
				{
					iNonTran = 1;
				}

				// If reading the grid fails, the empty catch leaves iRelCount at 0. The
				// release-grid validation is then skipped and the "at least one document" check
				// below stops the release, because myrelease is still the empty table it was
				// created as.
				int iRelCount = 0;
				try
				{
					if (this.gcTransDocs.DataSource != null)
					{
						DataView oDvRel = (DataView)this.gcTransDocs.DataSource;
						if (oDvRel != null)
						{
							DataTable oDt = oDvRel.ToTable();
							if (oDt != null)
								iRelCount = oDt.Rows.Count;
						}
					}
				}
				catch { }
				#region Validation of AdditionalInfo_Email
				try
				{
					// Every failure in this block, including a config query error, is swallowed,
					// so release mail settings can only warn and never block the release through
					// an exception.
					DataSet oDs_ReleaseMail = null;
					String[] sSql_cnfg = new string[1];
					// With a known order, the mail mode comes from the order's transmittal type,
					// otherwise from the transmittal-type master. A NULL is read as 0.
					if (newOrderID > 0)
						sSql_cnfg[0] = string.Format(@"*,SELECT ISNULL(RELEASE_MAIL_MODE,0) AS RELEASE_MAIL_MODE FROM ORDER_TRANSMITTAL_TYPES where order_id={0} and trans_type_code=N'{1}'", newOrderID, oTools.CompileSQL(txtTT.Text.Trim()));
					else
						sSql_cnfg[0] = string.Format(@"*,SELECT ISNULL(RELEASE_MAIL_MODE,0) AS RELEASE_MAIL_MODE FROM TRANSMITTAL_TYPE_MSTR where trans_code=N'{0}'", oTools.CompileSQL(txtTT.Text.Trim()));

					int iReturn_Config = oTools.GetData(oTools.Native, sSql_cnfg, ref oDs_ReleaseMail, ref sErr);

					if (iReturn_Config > 0)
					{
						if (oDs_ReleaseMail != null && oDs_ReleaseMail.Tables.Count > 0 && oDs_ReleaseMail.Tables[0].Rows.Count > 0)
						{
							if (oDs_ReleaseMail.Tables[0].Rows[0]["RELEASE_MAIL_MODE"].ToString().Equals("1"))
							{
								int AttachSizeFlag = -1;
								string sAttachSizeMsg = string.Empty;

								AttachSizeFlag = ValidateAttachmentSize(ref sAttachSizeMsg);

								// The size check matters only when it returns 1 with a message. If
								// the message equals the M_17219 text, a follow-up question is
								// appended and No cancels. Any other message is shown for
								// information only.
								if (AttachSizeFlag == 1 && sAttachSizeMsg.Length > 0)
								{
									if (sAttachSizeMsg.Equals(WMsg.MsgManager.GetMessage("M_17219")))
									{
										sAttachSizeMsg += WMsg.MsgManager.GetMessage("M_8070");
										if (MessageBox.Show(sAttachSizeMsg, oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No)
										{
											return;
										}
									}
									else
									{
										MessageBox.Show(sAttachSizeMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
									}
								}
							}
						}
					}
				}
				catch { }
				#endregion Validation of AdditionalInfo_Email
				if (iRelCount > 0)
				{
					#region Validation for Document Release Operation
					#region Validation For Duplicate records in release Grid
					string strReleaseErrorMsg = string.Empty;
					string sUserName = string.Empty;

					oDv = (DataView)this.gcTransDocs.DataSource;

					// When releasing again, only rows flagged IS_NEWLY_ADDED=1 are sent. If no row
					// has that flag, the whole grid is used. Merge copies the selected rows into a
					// new DataSet, so myrelease does not share rows with the grid.
					if (bReleaseAgain && oDv.Table.Columns.Contains("IS_NEWLY_ADDED"))
					{
						DataRow[] drowFilter = oDv.Table.Select("IS_NEWLY_ADDED=" + 1);
						if (drowFilter.Length > 0)
						{

							DataSet dsReleaseAgain = new DataSet();

							dsReleaseAgain.Merge(drowFilter);

							if (dsReleaseAgain != null && dsReleaseAgain.Tables.Count > 0 && dsReleaseAgain.Tables[0].Rows.Count > 0)
								myrelease = dsReleaseAgain.Tables[0].Copy();
						}
						else
							myrelease = oDv.ToTable();
					}
					else
						myrelease = oDv.ToTable();

					if (myrelease.Rows.Count < 1)
					{
						MsgBox(oTools.GetMessage("There should be at least one document to transmit", 1900070, true));
						System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
						return;
					}
					myrelease.AcceptChanges();

					// Form-level set with myrelease's columns but no rows, plus ERROR_FLAG,
					// ERROR_DESC and PDF_QUEUE_ID. Other methods of the form fill it.
					oDsAutoAttachDet = new DataSet();
					oDsAutoAttachDet.Tables.Add(myrelease.Clone());
					oDsAutoAttachDet.AcceptChanges();

					bool bTransModified = false;
					// On a first release, the grid rows are compared with the stored transmittal.
					// If another instance changed it, the user must reload.
					if (!bReleaseAgain)
					{
						if (txtTN.Tag != null && txtTN.Tag.ToString().Length > 0 && System.Convert.ToInt32(txtTN.Tag.ToString()) > 0)
						{
							CheckTransmittalIsModified(myrelease, System.Convert.ToInt32(txtTN.Tag.ToString()), ref bTransModified, ref sErr);
							if (bTransModified)
							{
								MsgBox(oTools.GetMessage("Transmittal has been modified by another instance of wrench. Please reload the transmittal.", 1900030, true));
								bTransModified = false;
								return;
							}
						}
					}

					string strDocNoAutoUpdateStopBy = string.Empty;
					string strUserNameAutoUpdateStopBy = string.Empty;
					Utilities.DocumentTools oDocUtilTools1 = new Utilities.DocumentTools(ref oTools);
					if (!oDsAutoAttachDet.Tables[0].Columns.Contains("ERROR_FLAG"))
						oDsAutoAttachDet.Tables[0].Columns.Add("ERROR_FLAG", typeof(int));
					if (!oDsAutoAttachDet.Tables[0].Columns.Contains("ERROR_DESC"))
						oDsAutoAttachDet.Tables[0].Columns.Add("ERROR_DESC", typeof(string));
					if (!oDsAutoAttachDet.Tables[0].Columns.Contains("PDF_QUEUE_ID"))
						oDsAutoAttachDet.Tables[0].Columns.Add("PDF_QUEUE_ID", typeof(int));
					oDsAutoAttachDet.AcceptChanges();
					foreach (DataRow dr in myrelease.Rows)
					{
						// A blank user revision is allowed only for category index 0 or 2, with
						// USER_REV_NO_STATUS "1" and no LCS text. Every other blank row adds its
						// document number and OVERRIDEN_BY user to the stop message, in matching
						// order.
						if (dr["USER_REV_NO_VALUE"].ToString().Trim().Length == 0)
						{
							if (((cboTC.SelectedIndex == 0) || (cboTC.SelectedIndex == 2))
								&& dr["USER_REV_NO_STATUS"].ToString() == "1" && !(txtLCS.Text.Trim().Length > 0))
							{
								continue;
							}
							else
							{
								if (strDocNoAutoUpdateStopBy.Length == 0)
									strDocNoAutoUpdateStopBy = dr["DOC_NO"].ToString();
								else
									strDocNoAutoUpdateStopBy = strDocNoAutoUpdateStopBy + "," + dr["DOC_NO"].ToString();

								if (strUserNameAutoUpdateStopBy.Length == 0)
									strUserNameAutoUpdateStopBy = dr["OVERRIDEN_BY"].ToString();
								else
									strUserNameAutoUpdateStopBy = strUserNameAutoUpdateStopBy + "," + dr["OVERRIDEN_BY"].ToString();
							}
						}
					}
					// A single listed document is enough to stop the release. The message names
					// each document together with the user who stopped automatic revision
					// numbering.
					if (strDocNoAutoUpdateStopBy.Length != 0)
					{
						MsgBox(oTools.GetMessage("Automatically updating revision number for the document(s) '" + strDocNoAutoUpdateStopBy
													+ "' is stopped by the user(s) '" + strUserNameAutoUpdateStopBy + "' respectively .\nPlease specify the next revision number manually for the document before releasing the Transmittal.", 1900073, true));
						return;
					}
					lblPDFWorkProcessing.Text = string.Empty;

					#endregion Validation For Duplicate records in release Grid

					#endregion
				}

				// Covers the path where iRelCount was 0 and myrelease was never filled.
				if (myrelease.Rows.Count < 1)
				{
					MsgBox(oTools.GetMessage("There should be at least one document to transmit", 1900070, true));
					System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
					return;
				}
				DateTime dtTemp = dtpCreatedOn.Value;
				// The round trip through a string uses the current culture and keeps only whole
				// seconds, before the date is reformatted as yyyy/MMM/dd in en-US.
				dtTemp = Convert.ToDateTime(dtTemp.ToString());
				strDate = dtTemp.ToString("yyyy/MMM/dd HH:mm:ss", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
				if (iRefDocTypeId == (int)Shared.Enumerators.TransType.TRFC)
				{
					sCustomSQLPart = new string[1];

					o_DStransDocDet = new DataSet();
					// TRFC only: tasks queued against this transmittal, reached through
					// TRANS_QUEUE rows of type 'TSK'.
					sCustomSQLPart[0] = "*,  SELECT\t\tTDD.TRANS_ID,TQ.OBJECT_ID,TQ.OBJECT_TYPE \r\n" +
									 "                                    FROM\t\tTRANS_DOC_DET TDD \r\n" +
									 "                                    INNER JOIN\tTRANS_QUEUE TQ ON TQ.QUEUE_ID = TDD.QUEUE_ID AND OBJECT_TYPE = 'TSK'\r\n" +
									 "                                    WHERE\t\tTRANS_ID = " + iTransmittalId.ToString();
					iTran = oTools.GetData(oTools.Native, sCustomSQLPart, ref o_DStransDocDet, ref sErr);
					if (iTran < 0) throw new System.Exception(sErr);

					if (o_DStransDocDet != null && o_DStransDocDet.Tables.Count > 0 &&
						o_DStransDocDet.Tables[0].Rows.Count > 0)
					{
						if (oClsWBSPublicTools == null)
							oClsWBSPublicTools = new Utilities.WBSPublicTools(ref oTools);

						oDs = new DataSet();
						oDs.Tables.Add();
						oDs.Tables[0].Columns.Add("OBJECT_ID", typeof(int));
						oDs.Tables[0].Columns.Add("OBJECT_TYPE", typeof(int));

						for (int i = 0; i < o_DStransDocDet.Tables[0].Rows.Count; i++)
						{
							oDr = oDs.Tables[0].NewRow();
							// Each task is passed as OBJECT_TYPE 1. A result other than 1 from
							// ValidateTaskRelation ends the release without a message here.
							oDr["OBJECT_TYPE"] = 1;
							oDr["OBJECT_ID"] = o_DStransDocDet.Tables[0].Rows[i]["OBJECT_ID"];
							oDs.Tables[0].Rows.Add(oDr);
						}

						oDs.Tables[0].AcceptChanges();

						if (!(oClsWBSPublicTools.ValidateTaskRelation(oDs, (Shared.NucleusEnumerators.Task.Start_Complete)1, ref sErr) == 1))
						{
							return;
						}
					}

					if (myrelease != null && myrelease.Rows.Count > 0)
					{
						DataTable oFailDt = new DataTable();
						oFailDt.Columns.Add("IDOC_ID");
						oFailDt.Columns.Add("DOC_NO");
						oFailDt.Columns.Add("DOC_DESCRIPTION");
						oFailDt.Columns.Add("USER_REV_NO");
						oFailDt.Columns.Add("CN_REF_NO");
						oFailDt.Columns.Add("ERROR");
						oFailDt.AcceptChanges();

						DataRow dr_FailDt = null;

						// Each document's CN is validated with iRevId 0. A failure adds a row with
						// the error to oFailDt. A success with a CN id adds the run id and CN
						// reference to oDt_CheckCount for ReleaseCN inside the transaction.
						foreach (DataRow dr in myrelease.Rows)
						{
							dr_FailDt = null;
							iDocId = 0;
							CNId = 0;
							RunID = 0;
							sCN_REF_NO = string.Empty;
							int.TryParse(dr["IDOC_ID"].ToString(), out iDocId);

							if (!(oCommon.ValidateCN_Rel(iDocId, iRevId, ref RunID, ref sCN_REF_NO, ref CNId, myrelease, ref sErr) == 1))
							{
								dr_FailDt = oFailDt.NewRow();
								dr_FailDt["IDOC_ID"] = iDocId;
								dr_FailDt["DOC_NO"] = dr["DOC_NO"];
								dr_FailDt["DOC_DESCRIPTION"] = dr["DOC_DESCRIPTION"];
								dr_FailDt["USER_REV_NO"] = dr["REV_NO_VALUE"];
								dr_FailDt["CN_REF_NO"] = sCN_REF_NO;
								dr_FailDt["ERROR"] = sErr;
								oFailDt.Rows.Add(dr_FailDt);
								oFailDt.AcceptChanges();
							}
							else
							{
								if (CNId > 0)
								{
									dr_FailDt = oDt_CheckCount.NewRow();
									dr_FailDt["IDOC_ID"] = iDocId;
									dr_FailDt["RUN_ID"] = RunID;
									dr_FailDt["DCN_ID"] = CNId;
									dr_FailDt["DCN_REF_NO"] = sCN_REF_NO;
									oDt_CheckCount.Rows.Add(dr_FailDt);
									oDt_CheckCount.AcceptChanges();
								}
							}
						}

						// One failed document stops the release. Yes only shows the failure grid
						// first.
						if (oFailDt.Rows.Count > 0)
						{
							if (MessageBox.Show(WMsg.MsgManager.GetMessage("M_4307"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
							{
								DataSet dsTemp = new DataSet();
								dsTemp.Tables.Add(oFailDt);
								dsTemp.AcceptChanges();
								ShowDocDetailsGrid("Failure details.", dsTemp);
								oFailDt.Clear();
							}

							return;
						}
					}
				}
				try
				{
					string[] sValidate = new string[1];

					DataSet ovDs = new DataSet();
					String RevArr = string.Empty;
					String DocArr = string.Empty;
					if (this.txtTN.Tag != null && this.txtTN.Tag.ToString() != string.Empty)
					{
						// INNER JOIN with GROUP BY only produces groups that have at least one
						// revision match, so any row returned here leads to the M_4104 question,
						// where No stops the release.
						sValidate[0] = "*, SELECT COUNT(*) AS [COUNT],TRANS_DOC_DET.IDOC_ID,TRANS_DOC_DET.DOC_NO,TRANS_DOC_DET.DOC_DESCRIPTION, " +
										"TRANS_DOC_DET.REV_NO_VALUE FROM DOC_INFO_REV,TRANS_DOC_DET WHERE DOC_INFO_REV.IDOC_ID = TRANS_DOC_DET.IDOC_ID " +
										" AND DOC_INFO_REV.INT_REV_NO = TRANS_DOC_DET.INT_REV_NO AND TRANS_DOC_DET.TRANS_ID =" + this.txtTN.Tag.ToString() +
										" GROUP BY TRANS_DOC_DET.IDOC_ID, TRANS_DOC_DET.DOC_NO, TRANS_DOC_DET.DOC_DESCRIPTION, TRANS_DOC_DET.REV_NO_VALUE";
						iTran = oTools.GetData(oTools.Native, sValidate, ref ovDs, ref sErr);
						// A negative query result throws an exception with no message. The catch
						// below logs it and ends the release silently.
						if (iTran < 0) { throw new Exception(); }
						if (iTran == 1)
						{
							if (ovDs != null && ovDs.Tables.Count > 0 && ovDs.Tables[0].Rows.Count > 0)
							{
								DataTable oRevNumTable = new DataTable();
								oRevNumTable.Columns.Add("IDOC_ID");
								oRevNumTable.Columns.Add("DOC_NO");
								oRevNumTable.Columns.Add("DOC_DESCRIPTION");
								oRevNumTable.Columns.Add("REV_NO_VALUE");
								oRevNumTable.AcceptChanges();

								DataRow drTemp;
								foreach (DataRow dr in ovDs.Tables[0].Rows)
								{
									if (System.Convert.ToInt32(dr["COUNT"]) > 0)
									{
										drTemp = oRevNumTable.NewRow();
										drTemp["IDOC_ID"] = dr["IDOC_ID"];
										drTemp["DOC_NO"] = dr["DOC_NO"];
										drTemp["DOC_DESCRIPTION"] = dr["DOC_DESCRIPTION"];
										drTemp["REV_NO_VALUE"] = dr["REV_NO_VALUE"];
										oRevNumTable.Rows.Add(drTemp);
										oRevNumTable.AcceptChanges();

										sWhere = dr["IDOC_ID"].ToString();
										if (DocArr == string.Empty)
										{
											DocArr = sWhere;
										}
										else if (DocArr != string.Empty)
										{
											DocArr = DocArr + "," + sWhere;
										}
									}
								}


								if (oRevNumTable.Rows.Count > 0)
								{

									if (MessageBox.Show(WMsg.MsgManager.GetMessage("M_4104"), oTools.ApplicationName, MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
									{
										return;
									}
								}
							}
						}
					}
				}
				catch (Exception exDup)
				{
					try
					{
						oTools.ErrorLog(exDup.ToString(), exDup.Message, "", this.Name, "Transmittal");
					}
					catch { }
					return;
				}
				// Rebuilt from myrelease so the part query below uses only the documents actually
				// being released.
				sDocIDs = string.Empty;

				if (myrelease != null && myrelease.Rows.Count > 0)
				{
					foreach (DataRow dr in myrelease.Rows)
					{
						if (sDocIDs == string.Empty)
							sDocIDs = dr["IDOC_ID"].ToString();
						else
							sDocIDs = sDocIDs + "," + dr["IDOC_ID"].ToString();
					}
				}

				Utilities.DocumentTools myDocutil = new Utilities.DocumentTools(ref oTools);
				if (System.Convert.ToInt32(cboTC.SelectedValue.ToString()) == (int)Shared.Enumerators.TransType.TRFC)
				{
					sCustomSQLPart = new string[2];
					// TRFC only: parts linked to the released documents with LINK_TYPE 0 and not
					// assembly-driven, plus the part-release setting as a second result table.
					sCustomSQLPart[0] = "*,SELECT PD.PART_ID FROM PART_DOCUMENTS PD " +
									" INNER JOIN PART_MASTER PM on PM.PART_ID=PD.PART_ID " +
									" WHERE  IDOC_ID IN (" + sDocIDs + " ) and LINK_TYPE = 0 AND IS_ASSEMBLY_DRIVEN<>1 ";


					sCustomSQLPart[1] = "*,SELECT REL_PART_ON_DOC_REL FROM CONFIG_PART";

					iTran = oTools.GetData(oTools.Native, sCustomSQLPart, ref oDsCN, ref sMessage);
					sCustomSQLPart = new string[1];

					if (iTran == 1)//***If Configruration setting is On for "Display Part Release Messages" then execute the below function
					{
						// The prompt runs only when both tables have rows and REL_PART_ON_DOC_REL
						// is "1". ShowMessageOnPartRelease can change releaseAfterEditingDoc,
						// which is later passed to ExternalStatusUpdate for each workflow
						// document.
						if (oDsCN != null && oDsCN.Tables.Count > 0 && oDsCN.Tables[1].Rows.Count > 0 && oDsCN.Tables[0].Rows.Count > 0)
						{
							if (oDsCN.Tables[1].Rows[0]["REL_PART_ON_DOC_REL"].ToString() == "1")
							{
								iTran = myDocutil.ShowMessageOnPartRelease(oDsCN, ref releaseAfterEditingDoc, ref sMessage);
							}
						}
					}
					else if (iTran == -1)
					{
						throw new Exception(sMessage);
					}
				}

				// Reset so that only the success branch after the Nucleus release sets it to 1
				// again.
				iTran = -1;

				if (System.Convert.ToInt32(cboTC.SelectedValue.ToString()) == (int)Shared.Enumerators.TransType.RFC || System.Convert.ToInt32(cboTC.SelectedValue.ToString()) == (int)Shared.Enumerators.TransType.TRFC)
				{
					// For RFC and TRFC the template is updated with the transmittal id and the
					// category before the release call.
					Update_Template(System.Convert.ToInt32(oTools.CompileSQL(txtTN.Tag.ToString())), System.Convert.ToInt32(cboTC.SelectedValue.ToString()));
				}

				if (this.gcTransDocs != null && this.gcTransDocs.DataSource != null)
				{
					DataTable tmpTransDt = ((DataView)this.gcTransDocs.DataSource).ToTable();
					if (tmpTransDt != null && tmpTransDt.Rows.Count > 0)
						iDocsCount = tmpTransDt.Rows.Count;
				}

				#region Doc Geno Release validation
				// The genealogy distribution check runs only when the distribution text contains
				// the M_8240 caption. Its errors are logged and the release continues.
				if (txtDistri.Text.Contains(WMsg.MsgManager.GetCaptions("M_8240")))
				{
					bool displayValidation = false;
					String[] sDocGenoValidation = new string[4];
					DataSet dsVal = new DataSet();
					string sExMessage = string.Empty;
					DataSet dsMsgValid = new DataSet();
					DataTable dtMsgValid = new DataTable();
					Utilities.frmMessageDetails frmValidationGrdMsg = null;

					try
					{
						// Result tables: [0] GENO options on the transmittal, [1] GENO options on
						// its order and type, [2] documents whose genealogy key has a GENO option,
						// [3] every transmittal document with its GENO association, if any.
						sDocGenoValidation[0] = "*, select * from DISTRIBUTION_OPTION_TRANSMITTAL DOT where TRANS_ID = " + txtTN.Tag.ToString() + " and DOT.doc_type = " + ((int)Shared.NucleusEnumerators.Distribution_Option.GENO).ToString();
						sDocGenoValidation[1] = "*, select * from DISTRIBUTION_OPTION_ORDER DOO " +
                            @"INNER JOIN TRANSMITTAL_MST TM ON TM.PROJECT_ID = DOO.ORDER_ID and TM.TRANS_TYPE_CODE = DOO.TRANS_TYPE_CODE
                        where TM.TRANS_ID = " + txtTN.Tag.ToString() + " and DOO.doc_type = " + ((int)Shared.NucleusEnumerators.Distribution_Option.GENO).ToString();
						sDocGenoValidation[2] = "*, select DI.GENO_KEY,* from TRANS_DOC_DET TDD " +
                           "inner join DOC_INFO DI on di.idoc_id = TDD.IDOC_ID and DI.INT_REV_NO = TDD.INT_REV_NO " +
                           "left join DISTRIBUTION_OPTION_GENEALOGY GDO on GDO.GENO_KEY = DI.GENO_KEY " +
                            "where TDD.TRANS_ID = " + txtTN.Tag.ToString() + " and GDO.doc_type = " + ((int)Shared.NucleusEnumerators.Distribution_Option.GENO).ToString();

						sDocGenoValidation[3] = "*, select TDD.IDOC_ID, DIA.DOC_ID_ASSO, " +
                        "DI.DOC_NO , DI.DOC_DESCRIPTION , " +
                        "DI.GENO_KEY, DI.INT_REV_NO  " +
                        "from DOC_INFO DI " +
                        " INNER JOIN TRANS_DOC_DET TDD ON TDD.IDOC_ID = DI.IDOC_ID and TDD.INT_REV_NO = DI.INT_REV_NO " +
                        "LEFT JOIN DOC_INFO_ASSO DIA ON DIA.LINK_OBJECT_ID = DI.IDOC_ID AND DIA.LINK_OBJECT_INT_REV_NO = DI.INT_REV_NO " +
                        "AND DIA.LINK_OBJECT_VER_NO = DI.VERSION_NO " +
                        "AND DIA.ASSOCIATION_TYPE = " + ((int)Shared.NucleusEnumerators.DocumentAssociation.GENO).ToString() + " " +
                        "LEFT JOIN GENEALOGY G ON G.GENO_KEY = DI.GENO_KEY " +
                        "where TDD.TRANS_ID = " + txtTN.Tag.ToString();

						if (oTools.GetData(oTools.Native, sDocGenoValidation, ref dsVal, ref sExMessage) < 0 && sExMessage.Length > 0)
							throw new Exception(sExMessage);

						if (dsVal != null && dsVal.Tables.Count > 0 &&
							(dsVal.Tables[0].Rows.Count > 0 || (dsVal.Tables.Count > 1 && dsVal.Tables[1].Rows.Count > 0) || (dsVal.Tables.Count > 2 && dsVal.Tables[2].Rows.Count > 0)))
						{
							// A transmittal- or order-level GENO option lists every document with
							// no GENO association. ISNULL(DOC_ID_ASSO,0)=0 treats a NULL and a 0
							// the same.
							if (dsVal.Tables[0].Rows.Count > 0 || (dsVal.Tables.Count > 1 && dsVal.Tables[1].Rows.Count > 0))
							{
								DataRow[] selrow = dsVal.Tables[3].Select("ISNULL(DOC_ID_ASSO,0) = 0 ");

								if (selrow != null && selrow.Length > 0)
								{
									displayValidation = true;
									dtMsgValid = selrow.CopyToDataTable();
									dsMsgValid.Tables.Add(dtMsgValid);
								}

								selrow = null;
							}
							else if (dsVal.Tables.Count > 2 && dsVal.Tables[2].Rows.Count > 0)
							{
								List<int> lstGeno = new List<int>();
								DataRow[] drNewRow = null;

								dsMsgValid.Tables.Add();
								// Replaces the empty set with a clone of dsVal's schema and
								// removes the first three tables, leaving only table [3]'s
								// columns, so the ItemArray copies below fit.
								dsMsgValid = dsVal.Clone();
								dsMsgValid.Tables.RemoveAt(0);
								dsMsgValid.Tables.RemoveAt(0);
								dsMsgValid.Tables.RemoveAt(0);

								for (int i = 0; i < dsVal.Tables[2].Rows.Count; i++)
								{
									// lstGeno makes each genealogy key count once. If key 7
									// appears on two rows of table [2], its unassociated documents
									// are added only the first time.
									if (lstGeno.Contains(oTools.ConvertToInt(dsVal.Tables[2].Rows[i]["GENO_KEY"].ToString()))) continue;

									drNewRow = null;
									drNewRow = dsVal.Tables[3].Select(" ISNULL(DOC_ID_ASSO,0) = 0 AND GENO_KEY = " + dsVal.Tables[2].Rows[i]["GENO_KEY"].ToString());

									if (drNewRow != null && drNewRow.Length > 0)
									{
										for (int inew = 0; inew < drNewRow.Length; inew++)
										{
											dsMsgValid.Tables[0].Rows.Add(drNewRow[inew].ItemArray);
										}
										displayValidation = true;
									}

									lstGeno.Add(oTools.ConvertToInt(dsVal.Tables[2].Rows[i]["GENO_KEY"].ToString()));
								}

								lstGeno = null;
								drNewRow = null;
							}

							if (displayValidation)
							{
								Document.frmMessageBoxWithGrid frmNonWF = new Document.frmMessageBoxWithGrid(ref oTools);
								frmNonWF.sMessage = WMsg.MsgManager.GetMessage("M_17177") + "\n" + WMsg.MsgManager.GetMessage("M_17403");
								frmNonWF.oDsData = dsMsgValid;
								frmNonWF.CallFromTransmittal = true;
								frmNonWF.ShowDialog(this);
								// Only ReleaseTrans set by the grid dialog lets the release
								// continue.
								if (!frmNonWF.ReleaseTrans)
									return;
							}
						}
					}
					catch (Exception exVal)
					{
						try
						{
							oTools.ErrorLog(exVal.ToString(), exVal.Message, "Release", this.Name, "Transmittal");
						}
						catch { }
					}
					finally
					{
						displayValidation = false;
						sDocGenoValidation = null;
						dsVal = null;
						dtMsgValid = null;
						frmValidationGrdMsg = null;
					}
				}
				#endregion

				Nucleus_GateWay.cTransmittal objTransmittal = new Nucleus_GateWay.cTransmittal(ref oTools);
				Nucleus_GateWay.CNucleusTools objNucleusTools = new Nucleus_GateWay.CNucleusTools();

				Shared.NucleusEnumerators.ReturnCode_Nucleus iReturnCode = Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure;
				String sErrorMsg = string.Empty;
				DataSet objInputSet = new DataSet();
				DataSet objInputs = new DataSet();
				DataSet objOutputSet = null;
				int iOutputBulkProcessFlag = -1, iRevSeriesId = -1;

				// Release-again path: the new documents and distribution-option changes are first
				// written through Updatetransmittalmst, before the release call itself.
				if (bReleaseAgain)
				{
					iReturnCode = objTransmittal.GetSchema(Shared.NucleusEnumerators.Transmittal.Operations.Updatetransmittalmst, ref objInputs, ref sErrorMsg);
					if (iReturnCode != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
						throw new Exception(sErrorMsg);
					DataRow drInpdet = objInputs.Tables["INPUT_MAIN"].NewRow();
					drInpdet["PROCESS_ID"] = 1;
					drInpdet["TRANS_ID"] = txtTN.Tag.ToString();
					objInputs.Tables["INPUT_MAIN"].Rows.Add(drInpdet);

					if (myrelease.Rows.Count > 0)
					{
						DataRow[] drRelAgain = myrelease.Select("IS_NEWLY_ADDED<>0 AND IS_NEWLY_ADDED IS NOT NULL");
						if (drRelAgain != null && drRelAgain.Length > 0)
						{
							DataTable newtable = new DataTable();
							int uStatus = 0;
							for (int l = 0; l < drRelAgain.Length; l++)
							{
								drInpdet = objInputs.Tables["INPUT_TRANS_DOC_DETAILS_ADD"].NewRow();
								drInpdet["PROCESS_ID"] = 1;
								drInpdet["IDOC_ID"] = drRelAgain[l]["IDOC_ID"];
								drInpdet["COPIES"] = drRelAgain[l]["COPIES"];
								drInpdet["REMARKS"] = drRelAgain[l]["REMARKS"];

								// A positive LCS revision series id replaces the row's series. For
								// example, iLCSRevId 5 sends 5 for every new row, while 0 or less
								// sends the row's own value.
								drInpdet["USER_REV_SERIES_ID"] = (iLCSRevId <= 0) ? drRelAgain[l]["USER_REV_SERIES_ID"] : (object)iLCSRevId;
								int.TryParse(drInpdet["USER_REV_SERIES_ID"].ToString(), out iRevSeriesId);
								int.TryParse(drRelAgain[l]["USER_REV_NO_STATUS"].ToString(), out uStatus);
								drInpdet["USER_REV_NO_STATUS"] = drRelAgain[l]["USER_REV_NO_STATUS"];

								// NO_NEED keeps the given revision value and records the current
								// login as the override user. NEED_TO_OVERRIDE also sends a
								// revision index worked out from the series and value.
								if (uStatus == (int)release.NO_NEED)
								{
									drInpdet["USER_REV_NO_VALUE"] = drRelAgain[l]["USER_REV_NO_VALUE"];
									drInpdet["OVERRIDEN_BY"] = oTools.LoginName;
								}
								else if (uStatus == (int)release.NEED_TO_OVERRIDE)
								{
									if (!(iRevSeriesId > 0))
									{
										drInpdet["USER_REV_SERIES_ID"] = drRelAgain[l]["USER_REV_SERIES_ID"];
									}

									drInpdet["USER_REV_NO_INDEX"] = GetUserRevisionIndex(iRevSeriesId, drRelAgain[l]["USER_REV_NO_VALUE"].ToString());
									drInpdet["USER_REV_NO_VALUE"] = drRelAgain[l]["USER_REV_NO_VALUE"];
								}
								else if (txtLCS.Text.ToString().Trim().Length == 0 || iLCSRevId <= 0 && iLcsUseExs == 0)
								{
									drInpdet["USER_REV_SERIES_ID"] = DBNull.Value;
								}

								drInpdet["ROUTE_ON_RELEASE"] = drRelAgain[l]["ROUTE_ON_RELEASE"];

								objInputs.Tables["INPUT_TRANS_DOC_DETAILS_ADD"].Rows.Add(drInpdet);
							}

							if (oDsDitnOrginal != null && oDsDitnOrginal.Tables.Count > 0 && oDsDitnOrginal.Tables[0].Rows.Count > 0)
							{
								for (int i = 0; i < oDsDitnOrginal.Tables[0].Rows.Count; i++)
								{
									// In the option list "A" means add and "D" means remove. Adds
									// are sent only while the status text is not RELEASED.
									if (oDsDitnOrginal.Tables[0].Rows[i]["UPDATE"].ToString() == "A")
									{
										if (txtStatus.Text != "RELEASED")
										{
											drInpdet = objInputs.Tables["INPUT_TRANS_DISTRIBUTION_OPTION_ADD"].NewRow();
											drInpdet["PROCESS_ID"] = 1;
											drInpdet["DOC_TYPE"] = oDsDitnOrginal.Tables[0].Rows[i]["DOC_TYPE"];
											drInpdet["NEED_REF_DOC"] = oDsDitnOrginal.Tables[0].Rows[i]["NEED_REF_DOC"];
											objInputs.Tables["INPUT_TRANS_DISTRIBUTION_OPTION_ADD"].Rows.Add(drInpdet);
										}
									}
									else if (oDsDitnOrginal.Tables[0].Rows[i]["UPDATE"].ToString() == "D")
									{
										drInpdet = objInputs.Tables["INPUT_TRANS_DISTRIBUTION_OPTION_REMOVE"].NewRow();
										drInpdet["PROCESS_ID"] = 1;
										drInpdet["DOC_TYPE"] = oDsDitnOrginal.Tables[0].Rows[i]["DOC_TYPE"];
										objInputs.Tables["INPUT_TRANS_DISTRIBUTION_OPTION_REMOVE"].Rows.Add(drInpdet);
									}
								}
							}
							objInputs.AcceptChanges();
							iReturnCode = objTransmittal.TransmittalOperations(Shared.NucleusEnumerators.Transmittal.Operations.Updatetransmittalmst, ref objInputs, ref sErrorMsg);
							if (iReturnCode != Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
							{
								throw new Exception(sErrorMsg);
							}
							// After the update succeeds, the grid's own rows are unflagged and its
							// filter cleared. myrelease is a separate copy and keeps its flags.
							if (oDv != null && oDv.Table.Columns.Contains("IS_NEWLY_ADDED"))
							{
								drRelAgain = oDv.Table.Select("IS_NEWLY_ADDED=1");
								for (int k = 0; k < drRelAgain.Length; k++)
								{
									drRelAgain[k]["IS_NEWLY_ADDED"] = 0;
								}
								oDv.RowFilter = "";
							}
						}
					}
				}

				//get the INPUT XSD and fill the table in it
				iReturnCode = objTransmittal.GetSchema(Shared.NucleusEnumerators.Transmittal.Operations.Releasetransmittal, ref objInputSet, ref sErrorMsg);
				// Only Failure aborts here. Other non-success codes continue to the input build.
				if (iReturnCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure)
				{
					throw new Exception(WMsg.MsgManager.GetMessage("M_5988"));
				}

				DataRow datarow = objInputSet.Tables["INPUT_MAIN"].NewRow();
				datarow["PROCESS_ID"] = 1;
				datarow["TRANS_ID"] = Convert.ToInt32(txtTN.Tag.ToString());
				// RELEASED_ON is sent only when the picker shows text. It is formatted in en-US so
				// the gateway gets a fixed yyyy/MM/dd HH:mm:ss layout.
				if (dtpReleasedOn.Text.Trim().Length > 0)
				datarow["RELEASED_ON"] = dtpReleasedOn.Value.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
				// ROUTE_REQUIRED carries the workspace decision: 1 sends all documents, 0 only
				// those in the user's workspace.
				datarow["ROUTE_REQUIRED"] = iNonTran;
				datarow["RELEASE_AGAIN"] = Convert.ToInt32(bReleaseAgain);
				objInputSet.Tables["INPUT_MAIN"].Rows.Add(datarow);


				string sTempErrorString = string.Empty;
				int iBulkProcessFlag = -1;
				iAutoPrintChkStatus = -1;

				iBulkProcessFlag = CheckTransRptReq(ref iAutoPrintChkStatus, ref sTempErrorString);

				// Results -1 and 0 both abort. An empty sTempErrorString gives an exception whose
				// empty message the outer catch does not show.
				if (iBulkProcessFlag == -1 || iBulkProcessFlag == 0) throw new Exception(sTempErrorString);

				if (iAutoPrintChkStatus == 1)
				{
					// When auto-print is on, the transmittal file must exist (result 1), or the
					// release stops without a message.
					iBulkProcessFlag = CheckTransmittalFileExistence();
					if (!(iBulkProcessFlag == 1))
					{
						return;
					}
				}

				iReturnCode = Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure;
				//Process the xml datas using the nucleus function
				iReturnCode = objTransmittal.TransmittalOperations(Shared.NucleusEnumerators.Transmittal.Operations.Releasetransmittal, ref objInputSet, ref sErrorMsg);

				// The gateway's message is thrown when present. Otherwise PROCESS_DETAILS is
				// copied into an error table and shown, and the release stops.
				if (iReturnCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure)
				{
					if (sErrorMsg != null && sErrorMsg.Length > 0)
					{
						throw new Exception(sErrorMsg);
					}

					Nucleus_GateWay.cUtilities objCUtilities = new Nucleus_GateWay.cUtilities(ref oTools);

					if (iReturnCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure && objInputSet != null && objInputSet.Tables.Count > 1 && objInputSet.Tables.Contains("PROCESS_DETAILS") &&
						objInputSet.Tables["PROCESS_DETAILS"].Rows.Count > 0)
					{
						objOutputSet = new DataSet();
						objOutputSet.Merge(objInputSet.Tables["PROCESS_DETAILS"]);
						sDisplayMsg = "Release operation failed for the following transmittal.";
						iTran = objCUtilities.CreateErrorTable(ref objOutputSet, ref sErr);

						if (iTran == -1 && sErr.Length > 0)
						{
							throw new Exception(sErr);
						}

						if (objOutputSet != null && objOutputSet.Tables.Count > 0 &&
							objOutputSet.Tables[0].Rows.Count > 0)
						{
							objCUtilities.ShowHelpWindow(objOutputSet, sDisplayMsg, 0, ref iOutputBulkProcessFlag);
						}
						return;
					}
					else if (iReturnCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.Partial_Success && objInputSet != null && objInputSet.Tables.Count > 1 && objInputSet.Tables.Contains("PROCESS_DETAILS") &&
						objInputSet.Tables["PROCESS_DETAILS"].Rows.Count > 1)
					{
						objOutputSet = new DataSet();
						objOutputSet.Merge(objInputSet.Tables["PROCESS_DETAILS"]);
						sDisplayMsg = "Transmittal Release operation status for the following transmittal.";
						iTran = objCUtilities.CreateErrorTable(ref objOutputSet, ref sErr);

						if (iTran == -1 && sErr.Length > 0)
						{
							throw new Exception(sErr);
						}

						if (objOutputSet != null && objOutputSet.Tables.Count > 0 &&
							objOutputSet.Tables[0].Rows.Count > 0)
						{
							objCUtilities.ShowHelpWindow(objOutputSet, sDisplayMsg, 0, ref iOutputBulkProcessFlag);
						}
						return;
					}
					return;
				}
				else
				// Send CREATE_MAIL and CREATE_PDF Requests to Nucleus...
				{
					// Reached for every non-Failure code, so mail and PDF requests go out before
					// the database transaction starts.
					iTran = 1;
					Utilities.DocumentTools oDocumentTools = new Utilities.DocumentTools(ref oTools);
					Nucleus_GateWay.cDocument cDocument = new Nucleus_GateWay.cDocument(ref oTools);
					Nucleus_GateWay.cMail objcMail = new Nucleus_GateWay.cMail(ref oTools);
					Nucleus_GateWay.cUtilities objCUtilities = new Nucleus_GateWay.cUtilities(ref oTools);
					sErr = string.Empty;
					int iFileId = -1;
					int iPdfDocId = -1;
					int iBatchMailId = -1;
					string[] sMailIds = null;
					DataSet oDsMailDetail = new DataSet();
					string[] arrMailIds = null;
					int mailCount = 1;
					string strSubject = string.Empty;
					
					//To send Email in Batchwise
					if (objInputSet.Tables["INPUT_MAIN"].Columns.Contains("BATCH_MAIL_ID"))
					{ 
						objcMail.GetSchema(Shared.NucleusEnumerators.Mail.Operations.SENDMAILBULKASYN, ref oDsMailDetail, ref arrMailIds);
						if (oDsMailDetail != null && oDsMailDetail.Tables.Count > 0 && objInputSet.Tables["INPUT_MAIN"].Rows.Count > 0)
						{
							int.TryParse(objInputSet.Tables["INPUT_MAIN"].Rows[0]["BATCH_MAIL_ID"].ToString(), out iBatchMailId);
							objCUtilities.GetBulkSendSubject(iBatchMailId, ref strSubject, ref sMessage);
							if (iBatchMailId > 0)
							{
								datarow = oDsMailDetail.Tables["INPUT_MAIN"].NewRow();
								datarow["PROCESS_ID"] = 1;
								datarow["BATCH_MAIL_ID"] = iBatchMailId;
								datarow["SUBJECT"] = strSubject;
								oDsMailDetail.Tables["INPUT_MAIN"].Rows.Add(datarow);
								objcMail.MailOperationsAsync(Shared.NucleusEnumerators.Mail.Operations.SENDMAILBULKASYN, ref oDsMailDetail, ref arrMailIds);
							}						
						}					
					}
					else if (objInputSet.Tables["INPUT_MAIN"].Columns.Contains("MAIL_IDs"))
					{ 
                    
                    objcMail.GetSchema(Shared.NucleusEnumerators.Mail.Operations.SENDMAIL, ref oDsMailDetail, ref arrMailIds);
                    if (oDsMailDetail != null && oDsMailDetail.Tables.Count > 0)
                    {
                        //For each mail id

                        for (int i = 0; i < objInputSet.Tables["INPUT_MAIN"].Rows.Count; i++)
                        {
                            if (objInputSet.Tables["INPUT_MAIN"].Columns.Contains("MAIL_IDS") && objInputSet.Tables["INPUT_MAIN"].Rows[i]["MAIL_IDS"].ToString().Trim().Length > 0)
                            {
                                // Each comma-separated mail id becomes one SENDMAIL row.
                                // PROCESS_ID keeps counting across all INPUT_MAIN rows, so "12,15"
                                // on the first row gives 1 and 2. A non-numeric id throws into the
                                // outer catch.
                                sMailIds = objInputSet.Tables["INPUT_MAIN"].Rows[i]["MAIL_IDS"].ToString().Split(",".ToCharArray());

                                foreach (string sMail in sMailIds)
                                {

                                    datarow = oDsMailDetail.Tables["INPUT_MAIN"].NewRow();
                                    datarow["PROCESS_ID"] = mailCount;
                                    datarow["MAIL_ID"] = Convert.ToInt32(sMail);
                                    datarow["EXT_MAIL_TYPE"] = 1;//For addition  of other external mail types(purge,workflow,common)
                                    datarow["SEND_RECEIVE"] = 0;
                                    oDsMailDetail.Tables["INPUT_MAIN"].Rows.Add(datarow);
                                    mailCount++;
                                }
                            }
                        }
                        objcMail.MailOperationsAsync(Shared.NucleusEnumerators.Mail.Operations.SENDMAIL, ref oDsMailDetail, ref arrMailIds);
							}	
						}

					// PDF requests are raised only when a conversion instance is available. A
					// failed request is ignored, and TRFC documents are not sent at all.
					if (oDocumentTools.CheckPDFConversionInstance(Shared.Enumerators.PDFGenerationInstances.ALL, ref sErr) > 0)
					{
						for (int i = 0; i < ((DataView)this.gcTransDocs.DataSource).ToTable().Rows.Count; i++)
						{
							int.TryParse(((DataView)this.gcTransDocs.DataSource).ToTable().Rows[i]["FILE_ID"].ToString(), out iFileId);
							int.TryParse(((DataView)this.gcTransDocs.DataSource).ToTable().Rows[i]["IDOC_ID"].ToString(), out iPdfDocId);

							//Create Pdf Request for Documents added to Transmittal
							if (!(iRefDocTypeId == (int)Shared.Enumerators.TransType.TRFC))
                            {
                                if (!(cDocument.CreatePDFRequest(iFileId, iPdfDocId, 0, 4, 1, ref sMessage) == Shared.NucleusEnumerators.ReturnCode_Nucleus.Success))
                                {
                                }
								else
								{
									iTran = 1;
								}
							}
                            else
							{
								iTran = 1;
							}
						}
					}
				}

				try
				{
					// The next file id is taken before the transaction opens. It is used when the
					// transmittal report is generated below.
					if (oTools.GetNextID("NEXT_FILE_ID", "CONFIG_DOC", ref iNextFileId, ref sErr) < 0)
					{
						RollbackRelease(ref sErr);
						return;
					}

					// iTranStarted marks the open transaction so the outer catch can roll it back.
					// This block's own catch rolls back through RollbackRelease instead.
					TransactionID = oTools.DBTransaction("B", ref sErr);
					iTranStarted = 1;

					if (iRefDocTypeId == (int)Shared.Enumerators.TransType.TRFC)
					{

						if (oDt_CheckCount != null && oDt_CheckCount.Rows.Count > 0)
						{
							DataRow[] drDocRevision = null;
							foreach (DataRow dr in myrelease.Rows)
							{
								iDocId = 0;
								CNId = 0;
								RunID = 0;
								sCN_REF_NO = string.Empty;

								int.TryParse(dr["IDOC_ID"].ToString(), out iDocId);
								drDocRevision = null;
								// Only documents recorded by the earlier CN check are released.
								// One failed ReleaseCN rolls everything back and stops.
								drDocRevision = oDt_CheckCount.Select("IDOC_ID=" + iDocId.ToString());

								if (drDocRevision != null)
								{
									foreach (DataRow drVal in drDocRevision)
									{
										int.TryParse(drVal["DCN_ID"].ToString(), out CNId);
										if (CNId > 0)
										{
											int.TryParse(drVal["RUN_ID"].ToString(), out RunID);
											sCN_REF_NO = drVal["DCN_REF_NO"].ToString();
											if (!(oCommon.ReleaseCN(sCN_REF_NO, CNId, RunID, ref sErr) == 1))
											{
												RollbackRelease(ref sErr);
												return;
											}
										}
									}
								}
							}
						}
					}

					if (System.Convert.ToInt32(cboTC.SelectedValue.ToString()) > (int)Shared.Enumerators.TransType.General)
					{
						if (iTransDocType == 1)
						{
							// For categories above General with an all-workflow set, rows with
							// IS_NEWLY_ADDED 0 are skipped and NULL or non-zero rows get the
							// external status update. A negative result throws into the catch
							// below.
							DataRow[] dr_ValStatus = myrelease.Select("IS_NEWLY_ADDED<>0 OR IS_NEWLY_ADDED IS NULL");
							if (dr_ValStatus != null && dr_ValStatus.Length > 0)
							{
								foreach (DataRow ddr in dr_ValStatus)
								{
									iTran = ExternalStatusUpdate(Convert.ToInt32(ddr["IDOC_ID"].ToString()), releaseAfterEditingDoc, ref sErr);
									if (iTran < 0)
									{
										throw new Exception(sErr);
									}
								}
							}
						}
					}
				}
				catch (Exception TransException)
				{
					try
					{
						oTools.ErrorLog(TransException.ToString(), TransException.Message, "", this.Name, "Transmittal");
					}
					catch { }
					RollbackRelease(ref sErr);
					return;
				}

				Utilities.MailTools oMailTools = new Utilities.MailTools(ref oTools);
				Utilities.DocumentTools oDocUtilTools = new Utilities.DocumentTools(ref oTools);

				ShowExcel = 0;

				DataSet oDsAI = new DataSet();

				// A -1 throws an exception with the default message, which the outer catch shows
				// after rolling back. A result of 1 means a report is already attached.
				iTran = IsFileAttached(System.Convert.ToInt32(txtTN.Tag.ToString()), ref iAttachedFileID, ref sErr);
				if (iTran == -1) throw new Exception();

				if (iTran != 1)
				{
					iTran = CheckTransRptReq(ref iAutoPrint, ref sErr);
					if (iTran == -1 || iTran == 0) throw new Exception(sErr);

					if (iAutoPrint == 1)
					{
						// check for template (.xlsx) file existence
						int iOutputAvailable = 1;
						string strOutputPath = string.Empty;
						DataSet oDsAvailableOutput = new DataSet();
						// Result codes: 2 turns into a PDF report request made outside the
						// transaction, 0 rolls back quietly, -1 is tolerated when the Nucleus
						// release succeeded, and any other value goes on.
						iTran = AttachExportedTemplateMapping(iNextFileId, ref oDsAvailableOutput, iOutputAvailable, ref strOutputPath, ref sErr);

						if (iTran == 2)
						{
							// The open transaction is rolled back and the flag cleared before the
							// report request, so the CN and status work above is not kept on this
							// path.
							TransactionID = oTools.DBTransaction("R", ref sErr);
							iTranStarted = 0;
							int Result = RaiseTrnasmittalPdfReportRequest(strOutputPath, ref oDsAvailableOutput, 1, ref sErr);
							if (Result == 2)
							{
								if (oDsAvailableOutput != null && oDsAvailableOutput.Tables.Count > 0 && oDsAvailableOutput.Tables[0].Rows.Count > 0)
								{
									// Any row with ERROR_FLAG 1 gives the M_7204 error text with
									// the first row's description. Otherwise the M_7205 text is
									// shown and the Release button is disabled. The text is also
									// left on the PDF work label.
									DataRow[] drError = oDsAvailableOutput.Tables[0].Select("ERROR_FLAG = 1");
									if (drError.Length > 0)
									{
										sErr = WMsg.MsgManager.GetMessage("M_7204") + oDsAvailableOutput.Tables[0].Rows[0]["ERROR_DESC"].ToString();
									}
									else
									{
										sErr = WMsg.MsgManager.GetMessage("M_7205");
										cmdRelease.Enabled = false;
									}
								}

								if (sErr.Length > 0) MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
								lblPDFWorkProcessing.Visible = true;
								lblPDFWorkProcessing.Text = sErr;
								return;
							}
							//SHOW CONFIG ERROR MSG
							else if (Result == -2)
							{
								MessageBox.Show(WMsg.MsgManager.GetMessage("M_3101") + sMessage, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
								return;
							}
							//SHOW EXIT MSG
							else if (sErr.Length > 0)
							{
								MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
								return;
							}
							else
							{
								RollbackRelease(ref sErr);
								return;
							}
						}

						if (iTran == 0)
						{
							TransactionID = oTools.DBTransaction("R", ref sErr);
							iTranStarted = 0;
							return;
						}
						else if (iTran == -1)
						{
							sErr = " Failed to generate report." + sErr;

							// iReturnCode is not Failure here. Only Success turns a report failure
							// into a warning and sets iTran to 1 so the commit can still happen.
							// Any other code rolls back.
							if (iReturnCode == Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
							{
								MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
								iTran = 1;
							}
							else
							{
								RollbackRelease(ref sErr);
								return;
							}
						}

						iTransDocId = iAttachedFileID;
					}
					else if (iAutoPrint == 0)
					{
						// With auto-print off and no report attached, the release is rolled back
						// and the user must attach the report by hand.
						TransactionID = oTools.DBTransaction("R", ref sErr);
						iTranStarted = 0;
						MsgBox("Transmittal report is not attached yet. Please export the transmittal to template and attach it as transmittal report");
						return;
					}
				}
				else
				{
					// The attached report's file id becomes iTransDocId, which the transmittal
					// mails below use.
					iTransDocId = iAttachedFileID;
				}

				iSavePending = 0;

				int iTCID = -1;
				int.TryParse(cboTC.SelectedValue.ToString(), out iTCID);
				// A result below 1 rolls back. Otherwise the commit depends on iTran being 1.
				if (oTools.ExecuteSQL(oTools.Native, sCustomSQLPart, ref sCustomSQlTaskOrder, ref sErr) < 1)
				{
					TransactionID = oTools.DBTransaction("R", ref sErr);
					iTranStarted = 0;
					RollbackRelease(ref sErr);
					return;
				}
				else
				{
					// iTran here holds the last value set by the report steps: IsFileAttached,
					// AttachExportedTemplateMapping or the forced 1 above. Any other value rolls
					// back, with the M_5723 text when sErr is blank.
					if (!(iTran == 1))
					{
						if (sErr.Trim() == "")
						{
							TransactionID = oTools.DBTransaction("R", ref sErr);
							iTranStarted = 0;
							sErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5723"), 1900078, true);
							RollbackRelease(ref sErr);
							return;
						}
						TransactionID = oTools.DBTransaction("R", ref sErr);
						iTranStarted = 0;
						RollbackRelease(ref sErr);
						return;
					}

					TransactionID = oTools.DBTransaction("C", ref sErr);
					iTranStarted = 0;


					try
					{
						// Runs after the commit, and its failures are ignored, so a mail error
						// cannot undo the release.
						sendMailAfterReleaseForDocumentModification(ref oDtTransDocs);
					}
					catch { }

					if(System.Convert.ToInt32(cboTC.SelectedValue.ToString())==(int)Shared.Enumerators.TransType.General)
					{
						DataSet oDSRoute = new DataSet();
						// myrelease came from ToTable or Copy and is not owned by another DataSet,
						// so it can be added here.
						oDSRoute.Tables.Add(myrelease);

						// True for any non-negative iRouteOnRelease. A routing failure only warns,
						// and only when routing did not already show its own message through
						// bMessageShown, which is then cleared.
						if (iRouteOnRelease == 0 || iRouteOnRelease > 0)
						{
							iTran = Route_On_Release(oDSRoute, ref sErr);
							if (!(iTran == 1))
							{
								if (sErr.Trim() != "" && !bMessageShown)
								{
									sErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6890") + sErr, 1900078, true);
									MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
								}
								bMessageShown = false;
							}
						}
					}

					// -1 reports success with the routing failure and sTarget appended. Any other
					// value restores the DocGrid view when it has rows and shows plain success.
					if (iRouteOnRelease == -1)
						MessageBox.Show(WMsg.MsgManager.GetMessage("M_4238") + "\r\nRouting Failed: " + sTarget, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
					else
					{
						if (DocGrid != null && DocGrid.Rows.Count > 0)
							gcTransDocs.DataSource = (DataView)DocGrid.DefaultView;

						MessageBox.Show(WMsg.MsgManager.GetMessage("M_4238"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);

						if (iCheckAdminAccess == 1)
						{
							btnEdit.Enabled = true;
						}

						// A failure here throws after the commit. The outer catch then shows the
						// message but does not roll back, because iTranStarted is already 0.
						if (!(oTools.GetDate(ref strDateTime, ref sErr) == 1))
						{
							throw new Exception(WMsg.MsgManager.GetMessage("M_6009"));
						}
						else
						{
							DateTime curdtTemp = Convert.ToDateTime(strDateTime);
							strDateTime = curdtTemp.ToString("yyyy/MMM/dd HH:mm:ss", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
						}
						dtTemp = dtpReleasedOn.Value;
						dtTemp = Convert.ToDateTime(dtTemp.ToString());
						sWhere = dtTemp.ToString("yyyy/MMM/dd HH:mm:ss", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));


						dtpReleasedOn.CustomFormat = oTools.sLocalDateTimeFormat;
						string strDocRevNoDoNotAllowedMsg = string.Empty;
						string EditedRevDocNamesList = string.Empty;


					}

					// The form switches to the released state and the release-again mode ends.
					bReleaseAgain = false;
					txtStatus.Text = "RELEASED";
					txtRB.Text = oTools.LoginName;
					txtRO.Text = DateTime.Now.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
					cmdPrint.Enabled = true;
					sendToPersonalFolderToolStripMenuItem.Enabled = true;
					dtpReleasedOn.Enabled = false;
					cmdRelease.Enabled = false;

					if (IsValidatedOk)
					{
						iTran = RefreshTransDocGrid(ref sErr);
						if (iTran < 0)
						{
							throw new System.Exception(sErr);
						}
					}

					#region USER ADDITIONAL INFORMATION EXTERNAL MAILS
					myrelease = ((DataView)this.gcTransDocs.DataSource).ToTable();
					// The earlier ToTable value is replaced at once. If GetTransmittalDetails
					// fails or returns no rows, the grid is bound to an empty table and the mails
					// below are skipped.
					myrelease = new DataTable();
					DataSet oDsTransDet = new DataSet();
					List<Shared.NucleusEnumerators.Transmittal.TransmittalProperties> lstType = new List<Shared.NucleusEnumerators.Transmittal.TransmittalProperties>();
					lstType.Add(Shared.NucleusEnumerators.Transmittal.TransmittalProperties.DocumentDeatils);

					if (objTransmittal.GetTransmittalDetails(iTransmittalId, lstType, ref oDsTransDet, ref sErr) == Shared.NucleusEnumerators.ReturnCode_Nucleus.Success)
					{
						if (oDsTransDet != null && oDsTransDet.Tables.Count > 0 && oDsTransDet.Tables[0].Rows.Count > 0)
						{
							myrelease = oDsTransDet.Tables["DOC_DETAILS"];
						}
					}

					this.gcTransDocs.DataSource = myrelease.DefaultView;
					oDtTransDocs = myrelease.Copy();
					if (myrelease != null && myrelease.Rows.Count > 0 && txtStatus.Text.ToString() == "RELEASED")
					{
						sendMailAfterReleaseForAdditionalInformation(iTransmittalId, ref myrelease);
						// The internal mail goes first. The vendor mail is sent only when the
						// internal one did not return a negative result, and each failure is
						// reported on its own.
						int iMailtoInternalAndVendor = SendTransMail(true, iTransmittalId, iTransDocId, myrelease, dtpReleasedOn.Value, ref sErr, true);//To Internal Auth
						if (iMailtoInternalAndVendor < 0)
						{
							if (sErr.Trim() == "")
							{
								sErr = WMsg.MsgManager.GetMessage("M_6166");
							}
							MsgBox(sErr);
						}
						else
						{
							iMailtoInternalAndVendor = SendTransMail(false, iTransmittalId, iTransDocId, myrelease, dtpReleasedOn.Value, ref sErr, true);//To Vendors
							if (iMailtoInternalAndVendor < 0)
							{
								MsgBox("Failed to send mail.\n" + sErr);
							}
						}
					}
					#endregion
				}

				#region Set Request for PDF  Files
				try
				{
					Utilities.DocumentTools objDocTools = new Utilities.DocumentTools(ref oTools);
					// The PDF queue request for the transmittal's documents runs after the
					// release, and its errors are ignored.
					oDocUtilTools.SetQueueRequestForTransmittalDoc(int.Parse(txtTN.Tag.ToString()));
					objDocTools = null;
				}
				catch
				{
				}
				#endregion

				// Locks editing on the released transmittal. btnEdit stays on only when the form
				// field iAdminAccess is 1, which is separate from the local iCheckAdminAccess.
				cmdAI.Enabled = false;
				cmdDelete.Enabled = true;
				cmdDI.Enabled = false;
				cmdDL.Enabled = false;
				cmdON.Enabled = false;
				cmdRelease.Enabled = false;
				cmdSave.Enabled = false;
				cmdTo.Enabled = false;
				cmdCC.Enabled = false;
				btnGenerateTrnNo.Enabled = false;
				cmdTT.Enabled = false;
				btnDistributionList.Enabled = false;
				btnClearTransType.Enabled = false;
				if (!(iAdminAccess == 1))
					btnEdit.Enabled = false;
				btnLCS.Enabled = false;
				cmdPrint.Enabled = true;
				sendToPersonalFolderToolStripMenuItem.Enabled = true;
				txtDescription.ReadOnly = true;
				txtTransRemarks.ReadOnly = true;
				txtRemarks.ReadOnly = true;
				txtToUers.ReadOnly = true;
				txtCCUsers.ReadOnly = true;
				txtDisUser.ReadOnly = true;
				cboTC.Enabled = false;
				EnDisGrdCols(false);
				
				xtlReport.Enabled = true;
				
				// Non-admins lose report-generation and attachment-changing commands on a released
				// transmittal. View and copy stay available.
				if (iAdminAccess != 1 && txtStatus.Text.ToString() == "RELEASED")
				{
					tlcGenerateReport.Enabled = false;
					tlcAttachReport.Enabled = false;
					tlcDetach.Enabled = false;
					tlcCopy.Enabled = true;
					tlcview.Enabled = true;

					tlcCheckinVerify.Enabled = false;
					tlcCheckoutAndVerify.Enabled = false;
					tlcAttach.Enabled = false;
					tlcRemoveAttachment.Enabled = false;
					tssbAddAttachment.Enabled = false;

					tsmiGenerateReport.Enabled = false;
					tsmiAttachReport.Enabled = false;
					tsmiDetach.Enabled = false;
					tsmiCopy.Enabled = true;
					tsmiView.Enabled = true;
					tsmiCheckinVerifiedReport.Enabled = false;
					tsmiCheckOutToVerify.Enabled = false;
					tsmiAttach.Enabled = false;
					tsmiDeleteAttachment.Enabled = false;
					tsmiAddWrenchDocument.Enabled = false;
					tsmiNewWrenchDocument.Enabled = false;
					tsmiExistingWrenchDocument.Enabled = false;
					tsmiViewAttachment.Enabled = true;
					tsmiCopyAttachment.Enabled = true;
				}
				Cursor.Current = Cursors.Default;
				gcolVENDOR_DOC_NO.OptionsColumn.AllowEdit = false;
				gcolVENDOR_DOC_NO.OptionsColumn.AllowEdit = false;
				sendMailToolStripMenuItem.Enabled = true;
				/*Print size column is readonly*/
				gcolPrintSize.OptionsColumn.AllowEdit = false;
				ricboPrintSize1.Buttons[0].Visible = false;
				/*Column is readonly*/
				gcolAPR_REQ_CODE.OptionsColumn.AllowEdit = false;
				repAprReqDesc1.Buttons[0].Visible = false;
				return;
			}
			catch (Exception err)
			{
				// Rolls back only a transaction that is still open. A commit or an earlier
				// rollback has already cleared iTranStarted.
				if (iTranStarted == 1)
				{
					TransactionID = oTools.DBTransaction("R", ref sErr);
					iTranStarted = 0;
				}

				// Exceptions built from an empty error string show no dialog. The parameterless
				// exceptions carry the default .NET message, so they do show one.
				if (err.Message.Length > 0)
					MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			finally
			{
				// Disposes the working tables whether the release returned early, succeeded or
				// failed.
				if (myrelease != null) myrelease.Dispose();
				if (oDtQueue != null) oDtQueue.Dispose();
				if (dtDocs != null) dtDocs.Dispose();
				if (my_DsDocDetails != null) my_DsDocDetails.Dispose();
				if (o_DStransDocDet != null) o_DStransDocDet.Dispose();
				if (oDs_TaskOrder != null) oDs_TaskOrder.Dispose();
				if (oDs_CNVal != null) oDs_CNVal.Dispose();
				if (my_oData != null) my_oData.Dispose();
				if (oDsCN != null) oDsCN.Dispose();
				if (oDsDocs != null) oDsDocs.Dispose();

				sCustomSQL = null;
				sCustomSQLView = null;
				sCustomSQLDel = null;
				sCustomSQlDocDet = null;
				sCustomSQlDistributionOptions = null;
				sCustomSQlTaskOrder = null;
				sCustomSQLPart = null;
				sCustomFailSQL = null;
			}
		}//end of Release

		// Rolls back the current release transaction and tells the user why.
		private void RollbackRelease(ref string sErr)
		{
			// sErr is passed by ref to the rollback first, so any text that call leaves in it is
			// what gets compared and shown. Matching the M_5490 text gets the M_4236 prefix. Other
			// text is followed by a line break and the M_58 message, and empty text shows only
			// M_58.
			oTools.DBTransaction("R", ref sErr);

			if (sErr == WMsg.MsgManager.GetMessage("M_5490"))
			{
				MessageBox.Show(WMsg.MsgManager.GetMessage("M_4236") + sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
			{
				if (sErr.Length > 0) sErr = sErr + "\r\n";

				MessageBox.Show(sErr + WMsg.MsgManager.GetMessage("M_58"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}
		#endregion
	}
}
