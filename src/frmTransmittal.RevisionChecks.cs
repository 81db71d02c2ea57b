/*
 * Checks the current transmittal, identified by the value in txtTN.Tag, against database document
 * data, and asks whether a transmittal report must be attached. Each check queries through
 * oTools.GetData or oTools.ExecuteSQL and reports status as an int, where 1 means success.
 * Failures are logged through oTools.ErrorLog, and a failure while logging is swallowed. Three
 * methods work on the gcTransDocs grid: each takes a DataView snapshot, changes it or the
 * database, and can rebind the grid to a new table, so later reads see the refreshed rows.
 */
using System;
using System.Windows.Forms;
using System.Data;
using Shared;

namespace Transmittal
{
	public partial class frmTransmittal : System.Windows.Forms.Form
	{
		/// <summary>
		/// Returns 1 only when the query succeeds and returns no rows. Any returned row aborts the
		/// process with -1 and offers a detail grid. A GetData failure passes GetData's own return
		/// code back to the caller.
		/// </summary>
		private int CheckLatestRevs()
		{
			int iRetVal = 1;
			string[] sSql = new string[2];
			string sErr = string.Empty;
			System.Data.DataSet oDS = new System.Data.DataSet();
			try
			{
				
				// Joins each transmittal line to the DOC_INFO_REV row with the same IDOC_ID and
				// INT_REV_NO. The transmittal id is concatenated into the SQL unquoted, so
				// txtTN.Tag must hold a number.
				sSql[0] = "*,select DOC_INFO_REV.IDOC_ID,DOC_INFO_REV.DOC_NO,DOC_INFO_REV.DOC_DESCRIPTION,DOC_INFO_REV.INT_REV_NO,  DOC_INFO_REV.REV_NO_VALUE as USER_REV_NO " 
					+ " FROM DOC_INFO_REV,TRANS_DOC_DET WHERE DOC_INFO_REV.IDOC_ID = TRANS_DOC_DET.IDOC_ID "  
					+ " AND DOC_INFO_REV.INT_REV_NO = TRANS_DOC_DET.INT_REV_NO AND "
					+ " TRANS_DOC_DET.TRANS_ID = " + this.txtTN.Tag.ToString().Trim();

				iRetVal = oTools.GetData(oTools.Native,sSql,ref oDS,ref sErr);
				if(iRetVal != 1)
				{
					MsgBox(oTools.GetMessage("Unable to validate document revisions.\r\n",1900059,false) + sErr);
					goto CleanUp;
				}
				// A successful call that yields no table still counts as a failure, because the
				// check could not be evaluated.
				if(oDS == null || oDS.Tables.Count<1)
				{
					iRetVal = -1;
					MsgBox(oTools.GetMessage("Unable to validate document revisions.",1900060,true));
					goto CleanUp;
				}
				if(oDS.Tables[0].Rows.Count > 0)
				{
					iRetVal = -1;
					if(System.Windows.Forms.MessageBox.Show(oTools.GetMessage("Document revisions added to the current Transmittal are not latest, Process aborted.\nDo you want to see the details?",1900061,false),oTools.ApplicationName,MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
					{
						// Renames the columns only when the user asks for details, so the grid
						// shows readable headers. INT_REV_NO is dropped from the view, and IDOC_ID
						// is passed to frmHelpGrid by name.
						oDS.Tables[0].Columns["DOC_NO"].ColumnName = "Document number";
						oDS.Tables[0].Columns["DOC_DESCRIPTION"].ColumnName = "Document Decription";
						oDS.Tables[0].Columns["USER_REV_NO"].ColumnName = "Revision number";
						oDS.Tables[0].Columns.Remove("INT_REV_NO");
						oDS.AcceptChanges();
						Utilities.frmHelpGrid oHelpGrid = new Utilities.frmHelpGrid("Document revisions that are not latest...",oDS,"IDOC_ID");
						oHelpGrid.ShowDialog();
					}
					goto CleanUp;
				}
			}
			catch(Exception e)
			{
				iRetVal = -1;
				MsgBox(oTools.GetMessage("Unable to validate document revisions.\r\n",1900062,true) + e.Message);
				try
				{
					oTools.ErrorLog(e.ToString(),e.Message,"",this.Name, "Transmittal");
				}
				catch
				{
				}
			}
CleanUp:
			return iRetVal;
		}
		/// <summary>
		/// Returns 1 whether or not the user picks a file. After Cancel, sPathAndFileName keeps its
		/// incoming value, so callers must check it rather than the return code. -1 means only that
		/// an exception occurred, and sErr is never written.
		/// </summary>
		private int FileSelect(ref string sPathAndFileName, ref string sErr)
		{
			int iRetVal = -1;
			try
			{
				// Requires an existing file and a single selection, so FileName is one valid path
				// when the dialog is not cancelled.
				this.OFDTransmittalRpt.CheckFileExists = true;
				this.OFDTransmittalRpt.CheckPathExists = true;
				this.OFDTransmittalRpt.Multiselect = false;
				if(this.OFDTransmittalRpt.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
				{
					sPathAndFileName = this.OFDTransmittalRpt.FileName;
				}
			}
			catch(Exception e)
			{
				try
				{
					oTools.ErrorLog(e.ToString(),e.Message,"",this.Name, "Transmittal");
				}
				catch
				{
				}
				goto CleanUp;
			}	
			iRetVal = 1;
CleanUp:
			return iRetVal;
		}

		/// <summary>
		/// Sets iCheck only when the transmittal type makes the report mandatory. Otherwise iCheck
		/// keeps the caller's value. The return is -1 only if a query returns -1 or an exception
		/// occurs; any other GetData result ends at 1.
		/// </summary>
		private int CheckTransRptReq(ref int iCheck, ref string sErr)
		{
			string[] sSql = new string[1];
			int iRetVal = -1;
			System.Data.DataSet oDS = new System.Data.DataSet();
			string sOrderNo = string.Empty;
			int iOrder = -1;
			string sTransTypeCode = string.Empty;
			try
			{
				// The order id from txtON.Tag is escaped and then parsed. Text that does not parse
				// leaves iOrder at 0, and that selects the master-table query below.
				sOrderNo = this.oTools.CompileSQL(this.txtON.Tag.ToString().Trim());
				Int32.TryParse(sOrderNo, out iOrder);
				sTransTypeCode = this.txtTT.Tag.ToString();
				// A positive order id looks up the mandatory flag for that order and type.
				// Otherwise the type's default in TRANSMITTAL_TYPE_MSTR is used.
				if(iOrder > 0)
				{
					// isnull maps a NULL flag to 0, so an unset flag means not mandatory.
					sSql[0] = string.Format("*,SELECT isnull(IS_TRANS_REPORT_MANDATORY,0) IS_TRANS_REPORT_MANDATORY FROM ORDER_TRANSMITTAL_TYPES where ORDER_ID={0} and TRANS_TYPE_CODE=N'{1}'", iOrder, oTools.CompileSQL(sTransTypeCode));
				}
				else
				{
					sSql[0] = string.Format("*,SELECT isnull(IS_TRANS_REPORT_MANDATORY,0) IS_TRANS_REPORT_MANDATORY FROM TRANSMITTAL_TYPE_MSTR where TRANS_CODE=N'{0}'", oTools.CompileSQL(sTransTypeCode));
				}
				iRetVal = oTools.GetData(oTools.Native,sSql,ref oDS,ref sErr);
				if(iRetVal == -1)
				{
					goto CleanUp;
				}
				if(iRetVal == 1)
				{
					if(oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0 && oDS.Tables[0].Rows[0]["IS_TRANS_REPORT_MANDATORY"].ToString() != "")
					{
						// Any positive flag counts as mandatory. For example, 1 or 2 moves on to
						// the user lookup, and 0 stops here.
						if(System.Convert.ToInt32(oDS.Tables[0].Rows[0]["IS_TRANS_REPORT_MANDATORY"].ToString()) > 0)
						{
							// oDS is reused for this second query. The user's
							// ATTACH_TRANSMITTAL_REPORT setting becomes iCheck, and an empty value
							// becomes 0. If no user row matches, iCheck is left unchanged.
							sSql[0] = "*,SELECT ATTACH_TRANSMITTAL_REPORT FROM USER_MSTR where LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName)  + "'";
							iRetVal = oTools.GetData(oTools.Native,sSql,ref oDS,ref sErr);
							if(iRetVal == -1)
							{
								goto CleanUp;
							}
							if(oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0) 
							{		
								if(oDS.Tables[0].Rows[0]["ATTACH_TRANSMITTAL_REPORT"].ToString() != "")	iCheck = System.Convert.ToInt32(oDS.Tables[0].Rows[0]["ATTACH_TRANSMITTAL_REPORT"].ToString()); else iCheck = 0;
							}
						}
					}
				}
			}
			catch(Exception e)
			{
				try
				{
					oTools.ErrorLog(e.ToString(),e.Message,"",this.Name, "Transmittal");
				}
				catch
				{
				}
				goto CleanUp;
			}	
			iRetVal = 1;
CleanUp:
			return iRetVal;
		}

		/// <summary>
		/// Refreshes APR_REQ_CODE, DOC_NO, DOC_DESCRIPTION, USER_REV_NO and VERSION_NO of every
		/// grid line in TRANS_DOC_DET from DOC_INFO. It stops at the first failed statement. An
		/// empty grid returns -1 with the M_7313 message.
		/// </summary>
		private int UpdateTransDocDet(ref string rsErr)
		{
			int iRetVal = 1;
			int i = 0;
			string[] sSql;
			string[] sOut;
			System.Data.DataView dv;
			System.Data.DataTable oDt = new System.Data.DataTable("DOC_DET");
			try
			{
				if(gcTransDocs.FocusedView.RowCount > 0)
				{
					dv = (System.Data.DataView)this.gcTransDocs.DataSource;
					// ToTable copies the bound view, so rows are read from a snapshot and the grid
					// is not touched by this method.
					oDt = dv.ToTable();
					oDt.AcceptChanges();
					sSql = new string[oDt.Rows.Count];
					sOut = new string[oDt.Rows.Count];
					for(i=0;i<oDt.Rows.Count;i++)
					{
						// Each statement targets one transmittal line by TRANS_ID, IDOC_ID and
						// INT_REV_NO. Each column gets its own subquery on DOC_INFO for the same
						// IDOC_ID.
						sSql[i] = " UPDATE TRANS_DOC_DET SET  APR_REQ_CODE = (SELECT APR_REQ_CODE FROM DOC_INFO WHERE IDOC_ID = " + oDt.Rows[i]["IDOC_ID"].ToString().Trim() + ") "
							 + ",DOC_NO = (SELECT DOC_NO FROM DOC_INFO WHERE IDOC_ID = " + oDt.Rows[i]["IDOC_ID"].ToString().Trim() + ") "
							 + ",DOC_DESCRIPTION = (SELECT DOC_DESCRIPTION FROM DOC_INFO WHERE IDOC_ID = " + oDt.Rows[i]["IDOC_ID"].ToString().Trim() + ") "
							 + ",USER_REV_NO = (SELECT REV_NO_VALUE as USER_REV_NO FROM DOC_INFO WHERE IDOC_ID = " + oDt.Rows[i]["IDOC_ID"].ToString().Trim() + ") "
							 + ",VERSION_NO=(SELECT VERSION_NO FROM DOC_INFO WHERE IDOC_ID = " + oDt.Rows[i]["IDOC_ID"].ToString().Trim() + ")"
							 + " WHERE TRANS_ID = " + txtTN.Tag.ToString().Trim() + " AND IDOC_ID = " + oDt.Rows[i]["IDOC_ID"].ToString().Trim() + " AND INT_REV_NO = " + oDt.Rows[i]["INT_REV_NO"].ToString().Trim();

						// ExecuteSQL receives the whole sSql array on each pass. Slots beyond
						// index i are still null at that point.
						iRetVal = this.oTools.ExecuteSQL(this.oTools.Native, sSql, ref sOut, ref rsErr);

						if(iRetVal != 1)
						{
							rsErr = this.oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7314"),1900063,false) + rsErr;
							goto CleanUp;
						}
					}
				}
				else
				{
					iRetVal = -1;
					rsErr = this.oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7313"), 1900064, true);
					goto CleanUp;
				}
			}
			catch(Exception e)
			{
				iRetVal = -1;
				rsErr = this.oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7314"),1900065,true) + e.Message;
				try
				{
					oTools.ErrorLog(e.ToString(),e.Message,"",this.Name, "Transmittal");
				}
				catch
				{
				}
			}
		CleanUp:
			return iRetVal;
		}

		/// <summary>
		/// Writes each non-empty NEW_USER_REV_NO from oDtUserRevNo into
		/// TRANS_DOC_DET.USER_REV_NO_VALUE. It then mirrors the new values into the table, drops
		/// NEW_USER_REV_NO and rebinds gcTransDocs to the result. The table must carry IDOC_ID,
		/// INT_REV_NO, NEW_USER_REV_NO and USER_REV_NO_VALUE columns.
		/// </summary>
		private int UpdateTransDocDetUserRevNo(System.Data.DataTable oDtUserRevNo,ref string rsErr)
		{
			int iRetVal = 1;
			int i = 0;
			string[] sSql;
			DataSet oDSet = new DataSet();
			try
			{
				if(gcTransDocs.FocusedView.RowCount > 0)
				{
					sSql = new string[oDtUserRevNo.Rows.Count];
					string[] sOut = new string[oDtUserRevNo.Rows.Count];
					if(oDtUserRevNo != null && oDtUserRevNo.Rows.Count > 0)
					{
						for(i=0;i<oDtUserRevNo.Rows.Count;i++)
						{
							// Rows with an empty new value are skipped, so iRetVal keeps the
							// result of the last executed update, or 1 if none ran.
							if(oDtUserRevNo.Rows[i]["NEW_USER_REV_NO"].ToString() != "")
							{
								// The text value is escaped with CompileSQL. IDOC_ID and
								// INT_REV_NO go through Convert.ToInt32, so a non-numeric value
								// throws, and the catch block returns -1.
								sSql[i] = " UPDATE TRANS_DOC_DET SET "
									+ " USER_REV_NO_VALUE =  N'" + oTools.CompileSQL(oDtUserRevNo.Rows[i]["NEW_USER_REV_NO"].ToString().Trim()) + "' " 
									+ " WHERE TRANS_ID = " + this.txtTN.Tag.ToString().Trim() + " AND IDOC_ID = " + Convert.ToInt32(oDtUserRevNo.Rows[i]["IDOC_ID"].ToString().Trim()).ToString() + " AND INT_REV_NO = " + Convert.ToInt32(oDtUserRevNo.Rows[i]["INT_REV_NO"].ToString().Trim()).ToString();

								iRetVal = oTools.ExecuteSQL(oTools.Native, sSql, ref sOut, ref rsErr);
							}
							if(iRetVal != 1)
							{
								rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7314"),1900063,false) + rsErr;
								goto CleanUp;
							}
						}
						// Copies the saved values into USER_REV_NO_VALUE only after every update
						// has succeeded, so the grid shows a value only once it is in the
						// database. For example, a row with NEW_USER_REV_NO " B " ends up with
						// USER_REV_NO_VALUE "B".
						foreach(DataRow oRow in oDtUserRevNo.Rows)
						{
							if(oRow["NEW_USER_REV_NO"].ToString().Trim() != "")
							{
								oRow["USER_REV_NO_VALUE"] = oRow["NEW_USER_REV_NO"].ToString().Trim();
								oDtUserRevNo.AcceptChanges();
							}
						}
						oDtUserRevNo.AcceptChanges();
						// The helper column is removed before rebinding, so the grid shows the
						// same column set as before.
						oDtUserRevNo.Columns.Remove("NEW_USER_REV_NO");
						oDtUserRevNo.AcceptChanges();
						// DataSet.Tables.Add throws if the table already belongs to another
						// DataSet. The caller must pass an unowned table; otherwise this step
						// fails into the catch block.
						oDSet.Tables.Add(oDtUserRevNo);
						oDSet.AcceptChanges();
						this.gcTransDocs.DataSource = oDSet.Tables[0].DefaultView;
					}
				}
				else
				{
					iRetVal = -1;
					rsErr = this.oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7313"), 1900064, true);
					goto CleanUp;
				}
			}
			catch(Exception e)
			{
				iRetVal = -1;
				rsErr = this.oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7314"),1900065,true) + e.Message;
				try
				{
					oTools.ErrorLog(e.ToString(),e.Message,"",this.Name, "Transmittal");
				}
				catch
				{
				}
			}
		CleanUp:
			return iRetVal;
		}

		/// <summary>
		/// Compares each transmittal line stored in TRANS_DOC_DET with the grid's displayed values.
		/// It builds a table of old and new values for every line that differs, updates the grid
		/// snapshot to the stored values, and rebinds the grid. Errors are only logged, because the
		/// method returns nothing.
		/// </summary>
		private void CheckLatestAppCode()
		{
			int iRet = 1;
			int i = 0;
			string sErr = string.Empty;
			string[] sSql = null;
			System.Data.DataView dv;
			System.Data.DataTable oDt = new System.Data.DataTable("DOC_DET");
			System.Data.DataSet oDS = new System.Data.DataSet();
			System.Data.DataSet oDS1 = new System.Data.DataSet();
			System.Data.DataSet oDS2 = new System.Data.DataSet();
			System.Data.DataTable oDtChanged = new System.Data.DataTable();
			System.Data.DataRow oNewRow, oDocDtlRow, oDocDtlDetRow, oDocDtlDetRow1;
			object oKeyVal = new object();
			try
			{
				sSql = new string[2];
				// ROW_NUM numbers the changed rows from 1 and is the key column passed to the
				// detail grid. The other columns pair each displayed value with its stored value.
				oDtChanged.Columns.Add("ROW_NUM", System.Type.GetType("System.Int32"));
				oDtChanged.Columns.Add("Document No. (as displayed)");
				oDtChanged.Columns.Add("Document Desc. (as displayed)");
				oDtChanged.Columns.Add("Revision No. (as displayed)");
				oDtChanged.Columns.Add("App. Req. Desc. (as displayed)");
				oDtChanged.Columns.Add("Document no. (as released)");
				oDtChanged.Columns.Add("Document Desc. (as released)");
				oDtChanged.Columns.Add("Revision No. (as released)");
				oDtChanged.Columns.Add("App. Req. Desc. (as released)");
				oDtChanged.AcceptChanges();

				sSql[0] = "*,select TRANS_DOC_DET.IDOC_ID,TRANS_DOC_DET.DOC_NO,TRANS_DOC_DET.DOC_DESCRIPTION,TRANS_DOC_DET.INT_REV_NO, " 
					+ " TRANS_DOC_DET.DOC_STATUS,  TRANS_DOC_DET.USER_REV_NO_VALUE,  TRANS_DOC_DET.APR_REQ_CODE,TRANS_DOC_DET.USER_REV_NO, DOC_APR_REQ_CODES_MSTR.APR_REQ_DESC FROM TRANS_DOC_DET " 
					+ " LEFT OUTER JOIN DOC_APR_REQ_CODES_MSTR ON "  
					+ " TRANS_DOC_DET.APR_REQ_CODE = DOC_APR_REQ_CODES_MSTR.APR_REQ_CODE " 
					+ " WHERE TRANS_DOC_DET.TRANS_ID = " + this.txtTN.Tag.ToString().Trim();
				// The second result set lists every approval-requirement code, so both the
				// displayed and the stored code can be turned into descriptions.
				sSql[1] = "*,SELECT APR_REQ_CODE,APR_REQ_DESC FROM DOC_APR_REQ_CODES_MSTR";
				iRet = oTools.GetData(oTools.Native,sSql,ref oDS1,ref sErr);
				if(iRet != 1)
				{
					goto FunctionReturn;
				}
				if(oDS1 == null || oDS1.Tables.Count<1)
				{
					goto FunctionReturn;
				}
				if(oDS1.Tables[0].Rows.Count > 0)
				{
					// Keys are set so that Rows.Find can look up descriptions by code and grid
					// lines by IDOC_ID. Duplicate IDOC_IDs in the grid make the key assignment
					// throw, and the whole check then ends in the catch block.
					oDS1.Tables[1].PrimaryKey = new DataColumn[]{oDS1.Tables[1].Columns["APR_REQ_CODE"]};
					dv = (System.Data.DataView)this.gcTransDocs.DataSource;
					oDt = dv.ToTable();
					oDt.AcceptChanges();
					oDt.PrimaryKey = new DataColumn[]{oDt.Columns["IDOC_ID"]};
					foreach(DataRow dr in oDS1.Tables[0].Rows)
					{
						oKeyVal = dr["IDOC_ID"].ToString().Trim();
						oDocDtlRow = null;
						oDocDtlRow = oDt.Rows.Find(oKeyVal);
						if(oDocDtlRow != null)
						{
							// The comparison is trimmed and case-insensitive. For example, a
							// displayed DOC_NO "a-1" and a stored "A-1 " count as equal and are
							// not reported.
							if((oDocDtlRow["APR_REQ_CODE"].ToString().Trim().ToUpper() != dr["APR_REQ_CODE"].ToString().Trim().ToUpper()) || (oDocDtlRow["DOC_NO"].ToString().Trim().ToUpper() != dr["DOC_NO"].ToString().Trim().ToUpper()) || (oDocDtlRow["DOC_DESCRIPTION"].ToString().Trim().ToUpper() != dr["DOC_DESCRIPTION"].ToString().Trim().ToUpper()) || (oDocDtlRow["USER_REV_NO"].ToString().Trim().ToUpper() != dr["USER_REV_NO"].ToString().Trim().ToUpper()))
							{
								oDocDtlDetRow = null;
								// An empty code skips the lookup, so its description column is
								// written as an empty string.
								if(dr["APR_REQ_CODE"].ToString().Trim().ToUpper() != "")
								{
									oKeyVal = dr["APR_REQ_CODE"].ToString();
									oDocDtlDetRow = oDS1.Tables[1].Rows.Find(oKeyVal);
								}
								oDocDtlDetRow1 = null;
								if(oDocDtlRow["APR_REQ_CODE"].ToString().Trim().ToUpper() != "")
								{
									oKeyVal = oDocDtlRow["APR_REQ_CODE"].ToString();
									oDocDtlDetRow1 = oDS1.Tables[1].Rows.Find(oKeyVal);
								}
								oNewRow = oDtChanged.NewRow();
								oNewRow["ROW_NUM"] = i + 1;
								oNewRow["Document No. (as displayed)"] = oDocDtlRow["DOC_NO"].ToString().Trim();
								oNewRow["Document Desc. (as displayed)"] = oDocDtlRow["DOC_DESCRIPTION"].ToString().Trim();
								oNewRow["Revision No. (as displayed)"] = oDocDtlRow["USER_REV_NO"].ToString().Trim();
								if(oDocDtlDetRow1 != null)
								{
									oNewRow["App. Req. Desc. (as displayed)"] = oDocDtlDetRow1["APR_REQ_DESC"].ToString().Trim();
								}
								else
								{
									oNewRow["App. Req. Desc. (as displayed)"] = "";
								}
								oNewRow["Document no. (as released)"] = dr["DOC_NO"].ToString().Trim();
								oNewRow["Document Desc. (as released)"] = dr["DOC_DESCRIPTION"].ToString().Trim();
								oNewRow["Revision No. (as released)"] = dr["USER_REV_NO"].ToString().Trim();
								if(oDocDtlDetRow != null)
								{
									oNewRow["App. Req. Desc. (as released)"] = oDocDtlDetRow["APR_REQ_DESC"].ToString().Trim();
								}
								else
								{
									oNewRow["App. Req. Desc. (as released)"] = "";
								}
								oDtChanged.Rows.Add(oNewRow);
								oDtChanged.AcceptChanges();
								i++;


								// Overwrites the snapshot row with the stored values after
								// recording the old ones, so the rebound grid shows the database
								// values.
								oDocDtlRow["APR_REQ_CODE"] = dr["APR_REQ_CODE"].ToString();
								oDocDtlRow["DOC_NO"] = dr["DOC_NO"].ToString();
								oDocDtlRow["DOC_DESCRIPTION"] = dr["DOC_DESCRIPTION"].ToString();
								oDocDtlRow["USER_REV_NO"] = dr["USER_REV_NO"].ToString();
							}
						}
					}
					// The grid is rebound only when at least one line differed. Declining to view
					// the details still applies the refreshed values.
					if(oDtChanged.Rows.Count > 0)
					{
						if(System.Windows.Forms.MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_822"),1900066,false),this.oTools.ApplicationName,MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
						{
							oDS2.Tables.Add(oDtChanged);
							oDS2.AcceptChanges();
							Utilities.frmHelpGrid oHelpGrid = new Utilities.frmHelpGrid("Document details that have changed...",oDS2,"ROW_NUM");
							oHelpGrid.ShowDialog();
						}
						oDt.AcceptChanges();
						oDS.Tables.Add(oDt);
						oDS.AcceptChanges();
						this.gcTransDocs.DataSource = oDS.Tables[0].DefaultView;
					}
				}
				else
				{
					goto FunctionReturn;
				}
			}
			catch(Exception e)
			{
				try
				{
					oTools.ErrorLog(e.ToString(),e.Message,"",this.Name, "Transmittal");
				}
				catch
				{
				}
			}
// Every exit path, including errors, reaches this cleanup. It releases the local tables and
// datasets and clears the references.
FunctionReturn:
			sSql = null;
			iRet = 1;
			i = 0;
			if(oDt != null)oDt.Dispose();
			if(oDS != null)oDS.Dispose();
			if(oDS1 != null)oDS1.Dispose();
			if(oDS2 != null)oDS2.Dispose();
			if(oDtChanged != null)oDtChanged.Dispose();
			oNewRow = null; oDocDtlRow = null; oDocDtlDetRow = null; oDocDtlDetRow1 = null;
			oKeyVal = null;
		}
	}
}
