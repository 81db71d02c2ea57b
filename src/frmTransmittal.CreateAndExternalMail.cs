/*
 * Loads the distribution options and route-on-release setting for the current transmittal, adds
 * chosen documents to its grid, starts a new transmittal, warns about recipients from other
 * customers, fixes remark line endings and sends the release mail to external addresses.
 * EnableDistributionAndSendOnRelease reads order, transmittal or genealogy option rows and fills
 * the form-level datasets oDsDitnOpn, oDsDitnOrginal and oDsDitnNew, and it copies the grid into
 * the form-level oDS to stamp ROUTE_ON_RELEASE. DocsInTransmittal picks documents by the
 * transmittal category in cboTC, binds them and then fills revision values row by row. The ids all
 * these methods use come from the Tag values of txtTN, txtON and txtTT, and the mail recipients
 * come from the form-level oDsDistUsersDtls.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections.Generic;
using Shared;
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraPrinting;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTreeList;
using System.Linq;

namespace Transmittal
{
	public partial class frmTransmittal : System.Windows.Forms.Form
	{
		/// <summary>
		/// Sets the distribution buttons and txtDistri and rebuilds the distribution-option
		/// datasets; passing false leaves the ROUTE_ON_RELEASE values in the grid alone. The first
		/// branch runs when both an order and a transmittal type are shown; the other branch covers
		/// a missing order or type.
		/// </summary>
		private void EnableDistributionAndSendOnRelease(bool bUpdateRouteOnRelease = true)
		{
			string[] sSql = new string[1];
			string[] sSqls = new string[2];
			DataSet oDsOption = new DataSet();
			DataSet oDsDtlsTypeWise = new DataSet();
			string sErr = string.Empty;
			int iTransId = 0;
			bool cameFromOrder = false;
			// iTransId stays 0 for a transmittal that has no number yet; that 0 later picks the
			// "A" defaults instead of "O" and lets order-level options be used.
			if (txtTN.Text.Length > 0 && txtTN.Tag != null)
			{
				if (txtTN.Tag.ToString().Length > 0)
					iTransId = System.Convert.ToInt32(oTools.CompileSQL(txtTN.Tag.ToString()));
			}
			if (txtON.Text != "" && txtTT.Text != "")
			{
				// sSql reads the order's settings for the chosen type. sSqls gives two tables,
				// options saved on this transmittal (table 0) and options on the order for the
				// same type (table 1).
				sSql[0] = "*, SELECT ISNULL(OVERRIDE_DISTR_OPTION,0)AS OVERRIDE_DISTR_OPTION,ROUTE_ON_RELEASE FROM ORDER_TRANSMITTAL_TYPES WHERE ORDER_ID= " + System.Convert.ToInt32(txtON.Tag.ToString().Trim()) + " AND TRANS_TYPE_CODE= N'" + oTools.CompileSQL(txtTT.Tag.ToString()) + "'";
				sSqls[0] = "*, SELECT TRANS_ID, TRANS_TYPE_CODE, DOC_TYPE, NEED_REF_DOC FROM DISTRIBUTION_OPTION_TRANSMITTAL WHERE TRANS_ID= " + iTransId;
				sSqls[1] = "*, SELECT ORDER_ID, TRANS_TYPE_CODE, DOC_TYPE, NEED_REF_DOC FROM DISTRIBUTION_OPTION_ORDER WHERE ORDER_ID= " + System.Convert.ToInt32(txtON.Tag.ToString().Trim()) + " AND TRANS_TYPE_CODE= N'" + oTools.CompileSQL(txtTT.Tag.ToString()) + "'";

				// A GetData result below 1 counts as failure and is raised to the caller with the
				// error text.
				if (oTools.GetData(oTools.Native, sSql, ref oDsOption, ref sErr) < 1)
					throw new ApplicationException("Failed to collect details." + "\n" + sErr);
				if (oTools.GetData(oTools.Native, sSqls, ref oDsDtlsTypeWise, ref sErr) < 1)
					throw new ApplicationException("Failed to collect details." + "\n" + sErr);

				if (oDsOption != null && oDsOption.Tables.Count > 0 && oDsOption.Tables[0].Rows.Count > 0)
				{
					// Override flag "1" opens the buttons only while the transmittal is neither
					// released nor acknowledged; in those two states the buttons keep whatever
					// state they had.
					if (oDsOption.Tables[0].Rows[0]["OVERRIDE_DISTR_OPTION"].ToString() == "1")
					{
						if (txtStatus.Text != cTransCat.sStatusReleased
							&& txtStatus.Text != cTransCat.sStatusAcknowledged)
						{
							btnDistriOption.Enabled = true;
							btnRemoveDistr.Enabled = true;
						}
					}
					else
					{
						btnDistriOption.Enabled = false;
						btnRemoveDistr.Enabled = false;
					}
					// iRouteOnRelease is form state; if the column is null or not numeric,
					// TryParse leaves it 0.
					int.TryParse(oDsOption.Tables[0].Rows[0]["ROUTE_ON_RELEASE"].ToString(), out iRouteOnRelease);

					bool bToSendDistribution;
					// The current grid view, including unsaved edits, is copied into oDS: an
					// existing table is cleared and merged, or a new set is built. AcceptChanges
					// then marks those rows unchanged.
					if (gcTransDocs != null && gcTransDocs.DataSource != null && ((DataView)gcTransDocs.DataSource).ToTable().Rows.Count > 0)
					{
						DataTable dtTempDetailsSave = new DataTable();
						dtTempDetailsSave = ((DataView)gcTransDocs.DataSource).ToTable();
						if (oDS != null && oDS.Tables.Count > 0)
						{
							oDS.Tables[0].Rows.Clear();
							oDS.Tables[0].Merge(dtTempDetailsSave);
						}
						else
						{
							oDS = new DataSet();
							oDS.Tables.Add(dtTempDetailsSave.Copy());
						}
						oDS.AcceptChanges();
					}
					bToSendDistribution = true;
					if (bOnLoad && iTransmittalId > 0)//this is call when we open a existing transmittal and resend need to be false
					{
						bToSendDistribution = false;
					}
					// A false argument also turns off the stamping, even for a new transmittal.
					if (!bUpdateRouteOnRelease)
						bToSendDistribution = false;
					if (oDS != null && bToSendDistribution)
					{
						int iSelectedIndex = -1;
						// SelectedValue 1 applies the order's setting to every row, and any other
						// value forces 1. With an order setting of 0, value 1 gives rows 0 and
						// value 2 gives rows 1.
						int.TryParse(cboTC.SelectedValue.ToString(), out iSelectedIndex);
						try
						{
							if (iSelectedIndex == 1)
							{
								if (oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
								{
									for (int i = 0; i < oDS.Tables[0].Rows.Count; i++)
									{
										oDS.Tables[0].Rows[i]["ROUTE_ON_RELEASE"] = iRouteOnRelease;
									}

								}
							}
							else
							{
								if (oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
								{
									for (int i = 0; i < oDS.Tables[0].Rows.Count; i++)
									{
										oDS.Tables[0].Rows[i]["ROUTE_ON_RELEASE"] = 1;
									}
								}
							}
							oDS.AcceptChanges();
							// The grid is rebound to oDS, so the rows the user sees are now oDS's
							// rows.
							gcTransDocs.DataSource = oDS.Tables[0].DefaultView;
						}
						catch (Exception exc)
						{

						}
					}
				}
				else
				{
					// With no settings row for this order and type, distribution is cleared and
					// locked, with Tag -1.
					btnDistriOption.Enabled = false;
					btnRemoveDistr.Enabled = false;
					txtDistri.Tag = -1;
					txtDistri.Text = string.Empty;
				}

				if (oDsDtlsTypeWise != null && oDsDtlsTypeWise.Tables.Count > 0)
				{
					DataSet oDsDistri = new DataSet();
					//if typewise not found then will fetch from order
					if (oDsDtlsTypeWise.Tables[0].Rows.Count > 0 || iTransId > 0)
					{
						// Once the transmittal has an id, its own table is used even if it is
						// empty, so order defaults are not applied again to a saved transmittal.
						oDsDistri.Tables.Add(oDsDtlsTypeWise.Tables[0].Copy());
						txtDistri.Text = bindDistributionOption(oDsDistri);
						oDsDitnOpn = oDsDistri;
					}
					else if (oDsDtlsTypeWise.Tables[1].Rows.Count > 0)
					{
						// The order-level options are used only for an unsaved transmittal that
						// has no options of its own.
						oDsDistri.Tables.Add(oDsDtlsTypeWise.Tables[1].Copy());
						txtDistri.Text = bindDistributionOption(oDsDistri);
						oDsDitnOpn = oDsDistri;
					}
					else
					{
						txtDistri.Text = string.Empty;
						oDsDitnOpn = null;
					}

					// oDsDitnOpn holds the bound options, oDsDitnNew a plain copy, and
					// oDsDitnOrginal a copy that gets ID and UPDATE columns. With no options,
					// oDsDitnOrginal is an empty set, not null, so the column step is skipped.
					oDsDitnOrginal = new DataSet();
					if (oDsDitnOpn != null)
					{
						oDsDitnOrginal = oDsDitnOpn.Copy();
						oDsDitnNew = oDsDitnOpn.Copy();
					}
					else
					{
						oDsDitnNew = null;
					}
					//adding extra columns dynamically
					if (oDsDitnOrginal != null && oDsDitnOrginal.Tables.Count > 0)
					{
						// Rows of an unsaved transmittal get ID 0 and UPDATE "A". Rows of a saved
						// one get ID equal to the transmittal id and UPDATE "O". For a saved
						// transmittal 42, every row reads ID 42, UPDATE "O".
						if (iTransId == 0)
						{
							if (!oDsDitnOrginal.Tables[0].Columns.Contains("ID"))
							{
								DataColumn dtcOrderId = new DataColumn();
								dtcOrderId.ColumnName = "ID";
								dtcOrderId.DataType = typeof(System.Int32);
								dtcOrderId.DefaultValue = 0;
								oDsDitnOrginal.Tables[0].Columns.Add(dtcOrderId);
							}
							if (!oDsDitnOrginal.Tables[0].Columns.Contains("UPDATE"))
							{
								DataColumn dtcUpdate = new DataColumn();
								dtcUpdate.ColumnName = "UPDATE";
								dtcUpdate.DataType = typeof(System.String);
								dtcUpdate.DefaultValue = "A";
								oDsDitnOrginal.Tables[0].Columns.Add(dtcUpdate);
							}
						}
						else
						{
							if (!oDsDitnOrginal.Tables[0].Columns.Contains("ID"))
							{
								DataColumn dtcOrderId = new DataColumn();
								dtcOrderId.ColumnName = "ID";
								dtcOrderId.DataType = typeof(System.Int32);
								dtcOrderId.DefaultValue = iTransId;
								oDsDitnOrginal.Tables[0].Columns.Add(dtcOrderId);
							}
							if (!oDsDitnOrginal.Tables[0].Columns.Contains("UPDATE"))
							{
								DataColumn dtcUpdate = new DataColumn();
								dtcUpdate.ColumnName = "UPDATE";
								dtcUpdate.DataType = typeof(System.String);
								dtcUpdate.DefaultValue = "O";
								oDsDitnOrginal.Tables[0].Columns.Add(dtcUpdate);
							}
						}
					}
				}
			}
			else
			{
				// Reached when the order or the type is empty. Only an unsaved transmittal with a
				// type and with documents in oDS can look up genealogy options here.
				if (iTransId == 0 && txtTT.Text != "")
				{
					if (oDS != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
					{
						string[] sSqlGeno = new string[1];
						DataSet oDsDocGeno = new DataSet();
						string sErrGeno = string.Empty;
						string sSqlGenoQuery = string.Empty;
						int iResGeno = -2;
						// cameFromOrder keeps a failed option query from throwing on this
						// genealogy path.
						cameFromOrder = true;
						//checking whether doc is newly added or created from genealogy
						sSqlGenoQuery = " *,SELECT GENO_KEY FROM DOC_INFO WHERE IDOC_ID IN (";
						for (int j = 0; j < oDS.Tables[0].Rows.Count; j++)
						{
							sSqlGenoQuery += oDS.Tables[0].Rows[j]["IDOC_ID"]?.ToString() + ",";
						}
						sSqlGenoQuery = sSqlGenoQuery.Substring(0, sSqlGenoQuery.Length - 1);
						sSqlGenoQuery += ")";
						sSqlGeno[0] = sSqlGenoQuery;
						iResGeno = oTools.GetData(oTools.Native, sSqlGeno, ref oDsDocGeno, ref sErrGeno);
						if (oDsDocGeno != null && oDsDocGeno.Tables.Count > 0 && oDsDocGeno.Tables[0].Rows.Count > 0)
						{
							// Genealogy options are used only when every returned document shares
							// the first row's GENO_KEY. For keys 3,3,3 that holds; for 3,3,4 the
							// query strings stay unset.
							DataRow[] dtrGenoRows = oDsDocGeno.Tables[0].Select("GENO_KEY =" + oDsDocGeno.Tables[0].Rows[0]["GENO_KEY"]?.ToString());

							if (oDsDocGeno.Tables[0].Rows.Count == dtrGenoRows.Length)
							{
								sSqls[0] = "*, SELECT DOC_TYPE, NEED_REF_DOC FROM DISTRIBUTION_OPTION_GENEALOGY WHERE GENO_KEY= " + oDsDocGeno.Tables[0].Rows[0]["GENO_KEY"]?.ToString();
								sSqls[1] = "*, SELECT   DOC_TYPE, NEED_REF_DOC FROM DISTRIBUTION_OPTION_ORDER ";
							}
						}
					}
					else
					{
						// With no grid documents, neither query string has been set on this path,
						// so the method returns and leaves the distribution fields and buttons as
						// they were.
						if (sSqls == null || sSqls.Length == 0)
						{
							return;
						}
						if (sSqls[0] == null && sSqls[1] == null)
						{
							return;
						}
					}
				}
				else
				{
					// A saved transmittal, or one with no type, reads its own options and an
					// unfiltered order table; only table 0 is used below.
					sSqls[0] = "*, SELECT TRANS_ID, TRANS_TYPE_CODE, DOC_TYPE, NEED_REF_DOC FROM DISTRIBUTION_OPTION_TRANSMITTAL WHERE TRANS_ID= " + iTransId;
					sSqls[1] = "*, SELECT ORDER_ID, TRANS_TYPE_CODE, DOC_TYPE, NEED_REF_DOC FROM DISTRIBUTION_OPTION_ORDER ";
				}


				// A failed query throws unless the genealogy path set cameFromOrder.
				if (oTools.GetData(oTools.Native, sSqls, ref oDsDtlsTypeWise, ref sErr) < 1)
				{
					if (cameFromOrder == false)
					{
						throw new ApplicationException("Failed to collect details." + "\n" + sErr);
					}
				}

				if (oDsDtlsTypeWise != null && oDsDtlsTypeWise.Tables.Count > 0)
				{
					DataSet oDsDistri = new DataSet();
					// Unlike the first branch, there is no fallback to the order table here; an
					// unsaved transmittal with no table-0 rows gets no options.
					if (oDsDtlsTypeWise.Tables[0].Rows.Count > 0 || iTransId > 0)
					{
						oDsDistri.Tables.Add(oDsDtlsTypeWise.Tables[0].Copy());
						txtDistri.Text = bindDistributionOption(oDsDistri);
						oDsDitnOpn = oDsDistri;
					}
					else
					{
						txtDistri.Text = string.Empty;
						oDsDitnOpn = null;
					}

				}
				else
				{
					txtDistri.Text = string.Empty;
					oDsDitnOpn = null;
				}

				// Same copy and column defaults as the first branch, so the save code sees the
				// same ID and UPDATE layout on both paths.
				oDsDitnOrginal = new DataSet();
				if (oDsDitnOpn != null)
				{
					oDsDitnOrginal = oDsDitnOpn.Copy();
					oDsDitnNew = oDsDitnOpn.Copy();
				}
				else
				{
					oDsDitnNew = null;
				}
				//adding extra columns dynamically
				if (oDsDitnOrginal != null && oDsDitnOrginal.Tables.Count > 0)
				{
					if (iTransId == 0)
					{
						if (!oDsDitnOrginal.Tables[0].Columns.Contains("ID"))
						{
							DataColumn dtcOrderId = new DataColumn();
							dtcOrderId.ColumnName = "ID";
							dtcOrderId.DataType = typeof(System.Int32);
							dtcOrderId.DefaultValue = 0;
							oDsDitnOrginal.Tables[0].Columns.Add(dtcOrderId);
						}
						if (!oDsDitnOrginal.Tables[0].Columns.Contains("UPDATE"))
						{
							DataColumn dtcUpdate = new DataColumn();
							dtcUpdate.ColumnName = "UPDATE";
							dtcUpdate.DataType = typeof(System.String);
							dtcUpdate.DefaultValue = "A";
							oDsDitnOrginal.Tables[0].Columns.Add(dtcUpdate);
						}
					}
					else
					{
						if (!oDsDitnOrginal.Tables[0].Columns.Contains("ID"))
						{
							DataColumn dtcOrderId = new DataColumn();
							dtcOrderId.ColumnName = "ID";
							dtcOrderId.DataType = typeof(System.Int32);
							dtcOrderId.DefaultValue = iTransId;
							oDsDitnOrginal.Tables[0].Columns.Add(dtcOrderId);
						}
						if (!oDsDitnOrginal.Tables[0].Columns.Contains("UPDATE"))
						{
							DataColumn dtcUpdate = new DataColumn();
							dtcUpdate.ColumnName = "UPDATE";
							dtcUpdate.DataType = typeof(System.String);
							dtcUpdate.DefaultValue = "O";
							oDsDitnOrginal.Tables[0].Columns.Add(dtcUpdate);
						}
					}
				}

				// Here the buttons are only ever opened, never closed, and only while the
				// transmittal is not released or acknowledged.
				if (txtStatus.Text != cTransCat.sStatusReleased
					&& txtStatus.Text != cTransCat.sStatusAcknowledged)
				{
					btnDistriOption.Enabled = true;
					btnRemoveDistr.Enabled = true;
				}
			}
		}

		/// <summary>
		/// Adds documents to the transmittal based on cboTC: index 0 uses the general cache option,
		/// 1 the release option and 2 the final-release option. Each choice is saved back after
		/// use. The local oDS hides the form-level oDS, so the stamping in
		/// EnableDistributionAndSendOnRelease does not see these rows until they are bound.
		/// </summary>
		private void DocsInTransmittal()
		{
			DataSet oDS = new DataSet();
			string iGLVRetvIds = string.Empty;
			int iAdmin = -1;
			int iOrderIDFrmCurrTrans = -1;
			int iCloseOrder = -1;
			string sCustCode = string.Empty;
			string sExtLcsUserRevNo = string.Empty;
			GridColumn gCol = null;
			DataTable dtUpdatedGrid = new DataTable();
			DataView dv = null;
			WSecurity.Tools oWsTools = new WSecurity.Tools(ref oTools);
			Document.DocumentTools oDocTools = new Document.DocumentTools(ref oTools);
			try
			{
				iAdmin = oWsTools.GetAdminAccess(oTools.LoginName, ref sCustCode);

				// Cache options load only once, while both are still -1; after that the values
				// already kept on the form are reused.
				if (iSelectedOption == -1 && iReleaseCacheOptn == -1)
				{
					GetUserCacheSettings(ref iSelectedOption, ref iReleaseCacheOptn, ref iFinalReleaseCacheOptn);
				}
				if (cboTC != null && cboTC.SelectedIndex == 0)
				{
					AddNewDocToGenTrans(iSelectedOption, ref oDS);
					SaveUserCacheSettings(iSelectedOption);
				}
				else if (cboTC != null && (cboTC.SelectedIndex == 1 || cboTC.SelectedIndex == 2))
				{
					// An admin adding to a released transmittal under index 1 must confirm unless
					// bReleaseMessageShown is set. The default button is No, and No stops before
					// any document is fetched.
					if (txtStatus.Text.Trim().Equals("RELEASED") && iAdmin == 1 && cboTC.SelectedIndex == 1)
					{
						if (!bReleaseMessageShown)
						{
							DialogResult oDr1 = MessageBox.Show(WMsg.MsgManager.GetMessage("M_4940"), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
							if (oDr1 == DialogResult.No)
								return;
						}
					}
					if (cboTC != null && cboTC.SelectedIndex == 1)
					{
						AddDocToRelTrans(iReleaseCacheOptn, ref oDS, ref iGLVRetvIds);
						SaveUserCacheSettings(iReleaseCacheOptn);
					}
					else if (cboTC != null && cboTC.SelectedIndex == 2)
					{
						AddDocToRelTrans(iFinalReleaseCacheOptn, ref oDS, ref iGLVRetvIds);
						SaveUserCacheSettings(iFinalReleaseCacheOptn);
					}
				}

				// Continues only when the first or second returned table has rows; an empty
				// selection changes nothing.
				if (oDS != null && ((oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0) || (oDS.Tables.Count > 1 && oDS.Tables[1].Rows.Count > 0)))
				{
					// iSavePending 1 marks the form as having unsaved changes.
					this.iSavePending = 1;
					int iTranID = -1;
					if (txtTN.Text.Length > 0 && txtTN.Tag != null)
						int.TryParse(txtTN.Tag.ToString(), out iTranID);

					// On a released transmittal, the admin (form-level iAdminAccess, not the local
					// iAdmin) or the creator (login compared case-insensitively) can only release
					// again. Every new row is marked IS_NEWLY_ADDED 1 with this transmittal's id,
					// or -1 if the Tag could not be parsed.
					if (txtStatus.Text.Trim().Equals("RELEASED") && (iAdminAccess == 1 || txtCB.Text.ToString().ToUpper().Equals(oTools.LoginName.ToUpper())))
					{
						cmdSave.Enabled = false;
						cmdRelease.Enabled = true;
						if (oDS.Tables.Count > 1)
						{
							foreach (DataTable dtTb in oDS.Tables)
							{

								if (!dtTb.Columns.Contains("IS_NEWLY_ADDED"))
									dtTb.Columns.Add("IS_NEWLY_ADDED", typeof(System.Int32));
								if (!dtTb.Columns.Contains("TRANS_ID"))
									dtTb.Columns.Add("TRANS_ID", typeof(System.Int32));

								for (int i = 0; i < dtTb.Rows.Count; i++)
								{
										dtTb.Rows[i]["IS_NEWLY_ADDED"] = 1;
										dtTb.Rows[i]["TRANS_ID"] = iTranID;
								}
							}
						}
						else
						{
							if (!oDS.Tables[0].Columns.Contains("IS_NEWLY_ADDED"))
								oDS.Tables[0].Columns.Add("IS_NEWLY_ADDED", typeof(System.Int32));
							if (!oDS.Tables[0].Columns.Contains("TRANS_ID"))
								oDS.Tables[0].Columns.Add("TRANS_ID", typeof(System.Int32));
							for (int i = 0; i < oDS.Tables[0].Rows.Count; i++)
							{

									oDS.Tables[0].Rows[i]["IS_NEWLY_ADDED"] = 1;
									oDS.Tables[0].Rows[i]["TRANS_ID"] = iTranID;

							}
						}
					}
					// After binding, LCS documents are refreshed and any open cell editor is
					// committed before the grid is read back.
					BindDocsToGrid(oDS, ref iGLVRetvIds);
					RefreshLcsDocuments(ref oDsLcsCopy);
					gvTransmittalDocs.PostEditor();
					//if first time from order...binding potential distribution option
					if (bFirstTimeSelection)
					{
						if (oDS != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
						{
							if (oDS.Tables[0].Columns.Contains("ORDER_ID"))
							{
								// Rows with null or non-positive ORDER_ID are ignored. Orders 7,7
								// and null give two matches, both equal, so the order-7 type is
								// loaded. Orders 7 and 8 give two matches but only one equal to 7,
								// so nothing is loaded and bFirstTimeSelection stays true.
								DataRow[] results = oDS.Tables[0].Select("ORDER_ID IS NOT NULL AND ORDER_ID > 0 ");
								if (results != null && results.Length > 0)
								{
									DataRow[] resultEq = oDS.Tables[0].Select("ORDER_ID ='" + results[0]["ORDER_ID"].ToString() + "'");
									if (resultEq != null && resultEq.Length > 0)
									{
										if (results.Length == resultEq.Length)//the call is from order only when all of the selected records are belongs to same order
										{
											int iOrderId = -2;
											int.TryParse(resultEq[0]["ORDER_ID"].ToString(), out iOrderId);
											GetTransmittalType("", 1, true, iOrderId);
											bFirstTimeSelection = false;
										}
									}
								}
							}
						}
					}
					// When the view has no rows, dtUpdatedGrid stays the empty table made at the
					// top, and the grid is later rebound to that empty view.
					if (gvTransmittalDocs.RowCount > 0)
					{
						for (int i = 0; i < gvTransmittalDocs.SortedColumns.Count; i++)
						{
							gCol = gvTransmittalDocs.SortedColumns[i];
						}
						// Works on a detached copy of the grid's rows; EXT_LCS_USER_REV_NO is
						// added if missing so the fallback read below cannot fail on a missing
						// column.
						dv = (DataView)gvTransmittalDocs.DataSource;
						dtUpdatedGrid = dv.ToTable();
						dtUpdatedGrid.AcceptChanges();
						if (!dtUpdatedGrid.Columns.Contains("EXT_LCS_USER_REV_NO"))
						{
							dtUpdatedGrid.Columns.Add("EXT_LCS_USER_REV_NO", System.Type.GetType("System.String"));
						}
					}

					// iOrderIDFrmCurrTrans stays -1 when no order is shown.
					if (txtON.Tag != null && txtON.Tag.ToString().Length > 0)
						iOrderIDFrmCurrTrans = System.Convert.ToInt32(txtON.Tag);
					foreach (DataRow dR in dtUpdatedGrid.Rows)
					{
						if (dtUpdatedGrid != null && dtUpdatedGrid.Rows.Count > 0)
						{
							// Only newly added rows get revision values. Rows with status "2"
							// first need ChangeRevisionNumber to return 1, or they are left
							// untouched. GetRevisionSeries fills the revision text and updates
							// iLCSRevId. An empty text falls back to the row's
							// EXT_LCS_USER_REV_NO, and the status is reset to 0.
							int.TryParse(dR["IS_NEWLY_ADDED"].ToString(), out iCloseOrder);
							if (iCloseOrder == 1)
							{
								if (dR["USER_REV_NO_STATUS"].ToString().Equals("2"))
								{
									int iIdocId = -1;
									int iRes1 = -1;
									int.TryParse(dR["IDOC_ID"].ToString(), out iIdocId);
									iRes1 = ChangeRevisionNumber(iIdocId);
									if (iRes1 == 1)
									{
										oDocTools.GetRevisionSeries(dR, iLcsUseExs, oTools.CompileSQL(txtLCS.Tag.ToString()).Trim(), iOrderIDFrmCurrTrans, iLCSRevId, ref sExtLcsUserRevNo, ref iLCSRevId);
										if (!(oTools.CompileSQL(sExtLcsUserRevNo).Length > 0))
											sExtLcsUserRevNo = dR["EXT_LCS_USER_REV_NO"].ToString();
										dR["USER_REV_NO_VALUE"] = sExtLcsUserRevNo;
										dR["USER_REV_NO_STATUS"] = 0;
									}
								}
								else
								{
									oDocTools.GetRevisionSeries(dR, iLcsUseExs, oTools.CompileSQL(txtLCS.Tag.ToString()).Trim(), iOrderIDFrmCurrTrans, iLCSRevId, ref sExtLcsUserRevNo, ref iLCSRevId);
									if (!(oTools.CompileSQL(sExtLcsUserRevNo).Length > 0))
										sExtLcsUserRevNo = dR["EXT_LCS_USER_REV_NO"].ToString();
									dR["USER_REV_NO_VALUE"] = sExtLcsUserRevNo;
									dR["USER_REV_NO_STATUS"] = 0;
								}
							}
						}
					}
					// The updated copy replaces the grid source with its changes accepted.
					dtUpdatedGrid.AcceptChanges();
					gcTransDocs.DataSource = dtUpdatedGrid.DefaultView;
				}
			}
			catch (System.Exception exc)
			{
				// Errors are only logged, and a failure to log is swallowed too, so this method
				// never throws to the caller.
				try
				{
					oTools.ErrorLog(exc.ToString(), exc.Message, "", this.Name, "Transmittal");
				}
				catch
				{ }
			}
		}

		/// <summary>
		/// oButtonSelection is New while the form is cleared and the new transmittal is set up, and
		/// it is reset in finally even on failure. A new transmittal starts only when
		/// ClearTransmittal returns 1.
		/// </summary>
		private void CreateTransmittal()
		{
			try
			{
				oButtonSelection = ButtonSelection.New;
				if (ClearTransmittal() == 1)
				{
					CreateNewTransmittal();
				}
			}
			catch (System.Exception exc)
			{
				try
				{
					oTools.ErrorLog(exc.ToString(), exc.Message, "FillCreateFromDetails", this.Name, "Transmittal");
				}
				catch
				{ }
			}
			finally
			{
				oButtonSelection = ButtonSelection.None;
			}
		}

		/// <summary>
		/// Returns 1 to proceed, -1 on a query or runtime error, -2 when the user declines, or any
		/// other GetData result as is; rsErr carries the reason. It looks for customer-origin ('C')
		/// users in the passed LOGIN_NAME list whose DISPLN_CODE differs from the order's CUSTOMER.
		/// </summary>
		private int CheckUsersOfAnotherCustomer(ref DataSet oDsCheckUsersOfAnotherCustomer, ref string rsErr)
		{

			int iRetVal = 1;
			string[] sSqlUsersOfAnotherCustomer = new string[1];
			string sLogin_Names = string.Empty;
			string sErr = string.Empty;
			DataSet oDsUsersOfAnotherCustomer = new DataSet();


			try
			{
				//Get the List of Users into One String Fotmated for the SQL Query
				foreach (DataRow dRow in oDsCheckUsersOfAnotherCustomer.Tables[0].Rows)
				{
					// Each login is quoted and comma-joined; "a" and "b" become "'a','b'".
					if (sLogin_Names == "")
					{
						sLogin_Names = "'" + oTools.CompileSQL(dRow["LOGIN_NAME"].ToString().Trim()) + "'";
					}
					else
					{
						sLogin_Names = sLogin_Names + ",'" + oTools.CompileSQL(dRow["LOGIN_NAME"].ToString().Trim()) + "'";
					}
				}

				//Select Users Check Query
				sSqlUsersOfAnotherCustomer[0] = "*, SELECT LOGIN_NAME,USER_NAME,DISPLN_CODE,ORIGIN_CODE FROM USER_MSTR" +
					 " WHERE  DISPLN_CODE != (SELECT OM.CUSTOMER FROM ORDER_MASTER OM WHERE  OM.ORDER_ID = " + System.Convert.ToInt32(txtON.Tag.ToString().Trim()) + ")" +
					 "  AND ORIGIN_CODE = 'C'" +
					 " AND LOGIN_NAME IN(" + sLogin_Names + ") ";


				iRetVal = oTools.GetData(oTools.Native, sSqlUsersOfAnotherCustomer, ref oDsUsersOfAnotherCustomer, ref rsErr);
				if (iRetVal == 1)
				{
					// A successful call that returns no table counts as an error.
					if (oDsUsersOfAnotherCustomer == null || oDsUsersOfAnotherCustomer.Tables.Count < 1)
					{
						iRetVal = -1;
						rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4267"), 1900040, true);
						return iRetVal;
					}
					// Any matching user triggers a Yes/No prompt; Yes keeps iRetVal at 1.
					if (oDsUsersOfAnotherCustomer.Tables[0].Rows.Count > 0)
					{
						string sMsg = "The list of users selected includes users belonging to customers other than the selected project's customer. Proceed?";

						if (MessageBox.Show(oTools.GetMessage(sMsg, 1900041, false), oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
						{
							iRetVal = -2;
							rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_5356"), 1900042, true);
							return iRetVal;
						}
					}
				}

			}
			catch (System.Exception exc)
			{
				// This also covers an empty or non-numeric order Tag, which makes the conversion
				// throw.
				iRetVal = -1;
				rsErr = exc.Message;
				try
				{
					oTools.ErrorLog(exc.ToString(), exc.Message, "", this.Name, "Transmittal");
				}
				catch
				{ }
			}
			return iRetVal;
		}


		/// <summary>
		/// Rewrites each row's REMARKS, trimmed, with "\r\n" line breaks. Any failure, such as a
		/// missing REMARKS column, is swallowed, and rows already done keep their change.
		/// </summary>
		private void CarrigeReturn(DataTable oDt)
		{
			try
			{
				if (oDt == null) { return; }
				foreach (DataRow dRow in oDt.Rows)
				{
					dRow["REMARKS"] = CarrigeReturn(dRow["REMARKS"].ToString().Trim());
				}
			}
			catch { }
		}
		/// <summary>
		/// Every "\n" becomes "\r\n"; text that already holds "\r\n" becomes "\r\r\n".
		/// </summary>
		private string CarrigeReturn(string sText)
		{
			return sText.Replace("\n", "\r\n");

		}

		/// <summary>
		/// Sends the release notice to the external addresses of the distribution users in
		/// oDsDistUsersDtls, with document attachments when required. It does nothing when
		/// ALLOW_EXTERNAL_MAIL is 0 or missing. Every failure ends in a warning box, not an
		/// exception.
		/// </summary>
		private void SendExternalMailToDistUsersUsingSMTP(DataSet oDsMailAttach)
		{
			int iRes = -1;
			int iNetPort = -1;
			int iAllowExternalMail = 0;


			string sErr = string.Empty;
			string sSmtpServerName = string.Empty;
			string sWebAccessUrl = string.Empty;
			string sDecryptedPwd = string.Empty;
			string sEncryptedPwd = string.Empty;
			string sSMTPSenderID = string.Empty;

			string[] sSqlSmtpAndUser = new string[2];
			DataSet oDsSmtpAndUserMailDtls = new DataSet();
			DataSet oDsAccessUserMailDtls = new DataSet();

			try
			{
				//Collect data to send mail
				sSqlSmtpAndUser[0] = "*,SELECT SMTP_SERVER_NAME,SMTP_PORT,SMTP_SENDER_ID,IS_SMTP_AUTH_ENABLED,EMAIL_PASSWORD FROM SYS_CONFIG";
				sSqlSmtpAndUser[1] = "*, SELECT ALLOW_EXTERNAL_MAIL FROM CONFIG_MAIL";
				iRes = oTools.GetData(oTools.Native, sSqlSmtpAndUser, ref oDsSmtpAndUserMailDtls, ref sErr);
				// A missing SYS_CONFIG row shows message M_1104 instead of sending.
				if (iRes != -1 && oDsSmtpAndUserMailDtls != null && oDsSmtpAndUserMailDtls.Tables.Count > 0 && oDsSmtpAndUserMailDtls.Tables[0].Rows.Count > 0)
				{
					if (oDsSmtpAndUserMailDtls.Tables.Count > 1 && oDsSmtpAndUserMailDtls.Tables[1].Rows.Count > 0)
					{
						if (oDsSmtpAndUserMailDtls.Tables[1].Rows.Count > 0)
						{
							int.TryParse(oDsSmtpAndUserMailDtls.Tables[1].Rows[0]["ALLOW_EXTERNAL_MAIL"].ToString(), out iAllowExternalMail);
						}
					}

					if (iAllowExternalMail == 0)
					{
						return;
					}
					int.TryParse(oDsSmtpAndUserMailDtls.Tables[0].Rows[0]["SMTP_PORT"].ToString(), out iNetPort);
					sSMTPSenderID = oDsSmtpAndUserMailDtls.Tables[0].Rows[0]["SMTP_SENDER_ID"].ToString();
					sSmtpServerName = oDsSmtpAndUserMailDtls.Tables[0].Rows[0]["SMTP_SERVER_NAME"].ToString();
					sEncryptedPwd = oDsSmtpAndUserMailDtls.Tables[0].Rows[0]["EMAIL_PASSWORD"].ToString();
					sErr = string.Empty;
					Shared.Cryptography.Decrypt_String(sEncryptedPwd, ref sDecryptedPwd, ref sErr);
					// A decryption error throws with no message, so the catch shows only M_1105.
					if (sErr.Length > 0) throw new Exception();

					//Sending mail Step

					if (oDsDistUsersDtls != null && oDsDistUsersDtls.Tables.Count > 0 && oDsDistUsersDtls.Tables[0].Rows.Count > 0)
					{
						string sLoginNames = string.Empty;
						foreach (DataRow dR in oDsDistUsersDtls.Tables[0].Rows)
						{
							sLoginNames += "'" + oTools.CompileSQL(dR["LOGIN_NAME"].ToString()) + "',";
						}
						// The trailing comma is removed: "'a','b'," becomes "'a','b'". With no
						// users the list has no comma and nothing is sent.
						if (sLoginNames.Contains(","))
						{
							sLoginNames = sLoginNames.Remove(sLoginNames.LastIndexOf(","));
							//query to collect external email deatails
							sSqlSmtpAndUser[0] = "*,SELECT LOGIN_NAME,EXT_MAIL_ID FROM USER_MSTR WHERE LOGIN_NAME IN("+ sLoginNames +") AND EXT_MAIL_ID IS NOT NULL";
							iRes = oTools.GetData(oTools.Native, sSqlSmtpAndUser, ref oDsAccessUserMailDtls, ref sErr);
							if (iRes != -1 && oDsAccessUserMailDtls != null && oDsAccessUserMailDtls.Tables.Count > 0 && oDsAccessUserMailDtls.Tables[0].Rows.Count > 0)
							{
								Shared.Enumerators.Mail.ExternalMailList iOption=Shared.Enumerators.Mail.ExternalMailList.Transmittal;
								string sSubject = "Transmittal Released";
								int iObjType = 13;
								bool iAttachmentsRequired = false;

								CheckAttachRequired(ref iAttachmentsRequired);
								
								sWebAccessUrl = string.Empty;
								// The web access URL filled here becomes the mail body.
								GetWebAccessUrlAndSubject(ref sWebAccessUrl, ref sSubject);//setting body part
								string[] sSqlMail = new string[1];
								Nucleus_GateWay.cMail oGcMail = new Nucleus_GateWay.cMail(ref oTools);
								DataSet oDsMailSchema = new DataSet();
								if (oGcMail.GetSchema(Shared.NucleusEnumerators.Mail.Operations.OP_SEND_MAIL, ref oDsMailSchema, ref sSqlMail) != Shared.NucleusEnumerators.ReturnCode_Nucleus.RES_OK)
									throw new Exception(String.Join("\n", sSqlMail));
								if (oDsMailSchema != null && oDsMailSchema.Tables.Count > 0)
								{
									// One main row describes the mail; the same PROCESS_ID value 3
									// is written on the main, recipient and attachment rows.
									DataRow oDrow = oDsMailSchema.Tables["INPUT_MAIN"].NewRow();
									oDrow["PROCESS_ID"] = 3;
									oDrow["SUBJECT"] = "Transmittal Released";
									oDrow["MESSAGE"] = sWebAccessUrl;
									// OBJECT_ID is the transmittal id from txtTN.Tag; an empty Tag
									// throws and ends in the warning.
									oDrow["OBJECT_ID"] = System.Convert.ToInt32(txtTN.Tag.ToString());
									oDrow["OBJECT_TYPE"] = iObjType;
									oDrow["PRIORITY"] = 0;
									oDrow["OPERATION_ID"] = (int)iOption;
									oDsMailSchema.Tables["INPUT_MAIN"].Rows.Add(oDrow);


									// One recipient row per user whose EXT_MAIL_ID is not null.
									foreach (DataRow dR in oDsAccessUserMailDtls.Tables[0].Rows)
									{
										oDrow = oDsMailSchema.Tables["INPUT_MAIL_RECIPIENTS_EXTERNAL"].NewRow();
										oDrow["PROCESS_ID"] = 3;
										oDrow["EXTERNAL_MAIL_ID"] = dR["EXT_MAIL_ID"].ToString();
										oDrow["MAIL_MODE"] = 0;
										oDsMailSchema.Tables["INPUT_MAIL_RECIPIENTS_EXTERNAL"].Rows.Add(oDrow);
									}

									if (iAttachmentsRequired)
									{
										if (oDsMailAttach != null && oDsMailAttach.Tables.Count > 0 && oDsMailAttach.Tables[0].Rows.Count > 0)
										{
											// IDOC_ID and REVISION_NO are read from the table
											// named ATTACHMENTS, while REV_NO and WRENCH_DOC are
											// read from the first table, all at index i. REV_NO is
											// left unset when neither revision column has a value,
											// and DOC_ASSODOC is 0 without WRENCH_DOC.
											for (int i = 0; i < oDsMailAttach.Tables[0].Rows.Count; i++)
											{
												oDrow = oDsMailSchema.Tables["INPUT_MAIL_ATTACHMENT"].NewRow();
												oDrow["PROCESS_ID"] = 3;
												oDrow["IDOC_ID"] = int.Parse(oDsMailAttach.Tables["ATTACHMENTS"].Rows[i]["IDOC_ID"].ToString() ?? "0");
												if (oDsMailAttach.Tables["ATTACHMENTS"].Columns.Contains("REVISION_NO") && oDsMailAttach.Tables["ATTACHMENTS"].Rows[i]["REVISION_NO"] != System.DBNull.Value)
													oDrow["REV_NO"] = int.Parse(oDsMailAttach.Tables["ATTACHMENTS"].Rows[i]["REVISION_NO"].ToString());
												else if (oDsMailAttach.Tables[0].Columns.Contains("REV_NO") && oDsMailAttach.Tables[0].Rows[i]["REV_NO"] != System.DBNull.Value)
													oDrow["REV_NO"] = int.Parse(oDsMailAttach.Tables[0].Rows[i]["REV_NO"].ToString());

												if (oDsMailAttach.Tables[0].Columns.Contains("WRENCH_DOC"))
													oDrow["DOC_ASSODOC"] = int.Parse(oDsMailAttach.Tables[0].Rows[i]["WRENCH_DOC"].ToString());
												else
													oDrow["DOC_ASSODOC"] = 0;
												oDsMailSchema.Tables["INPUT_MAIL_ATTACHMENT"].Rows.Add(oDrow);
											}
										}
									}
									// The schema set is handed to MailOperations to send; any
									// result other than RES_OK throws with the returned messages.
									if (oGcMail.MailOperations(Shared.NucleusEnumerators.Mail.Operations.OP_SEND_MAIL, ref oDsMailSchema, ref sSqlMail) != Shared.NucleusEnumerators.ReturnCode_Nucleus.RES_OK)
										throw new Exception(String.Join("\n", sSqlMail));
								}
							}
						}
					}
				}
				else
				{
					MessageBox.Show(WMsg.MsgManager.GetMessage("M_1104"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
			catch (System.Exception exc)
			{
				// Any failure, including one raised by the mail gateway, is shown to the user and
				// not passed on.
				MessageBox.Show(WMsg.MsgManager.GetMessage("M_1105") + exc.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}
	}
}
