/*
 * Handles the transmittal form's events for recipients, the circulation dialog, reports,
 * attachments and the documents grid. Most handlers pass their work to helper methods of the form.
 * Many report handlers first require a numeric transmittal id in txtTN.Tag. The form-level state
 * read and written here includes oDsDistributionTO_CC, oDsGrp_Circulation_Dtls, iCreateFrmTransId,
 * iSavePending, the release cache options and bClick_CreateReleaseTranReport. The To and CC text
 * boxes are the source of truth for recipients: the circulation list is reconciled against them
 * each time it is opened, and the To picker rewrites txtToUers.
 */
using System;
using System.Windows.Forms;
using Shared;
using System.Data.SqlClient;
using Utilities;
using System.Data;
using WSecurity;
using Nucleus_GateWay;
using System.Linq;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using System.Drawing;
using DevExpress.XtraTreeList;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.Data;
using DevExpress.XtraEditors.Controls;
using Search;
using SpreadsheetGear;

namespace Transmittal
{
	public partial class frmTransmittal: Form
	{

    /// <summary>
    /// Checks the To and CC text and combines the matched users into one table. It then reconciles
    /// that table with the stored circulation list in oDsDistributionTO_CC and opens
    /// frmCircultionDetails on the result. Any validation failure is raised as an exception, so the
    /// catch block shows the message and logs it.
    /// </summary>
    private void btnCirculationDetails_Click(object sender, System.EventArgs e)
    {
      

        string sTo_WithoutExternalResource = string.Empty;
        string sCC_WithoutExternalResource = string.Empty;
        string sLoginName = string.Empty;
        string sValidationMsg = string.Empty;
        DataSet oDsCc = new DataSet();
        DataSet oDsTo = new DataSet();
        DataSet dsToCC = new DataSet();
        MailTools oMailTools = new MailTools(ref oTools);


        try
        {
            

            // The method only goes on if at least one of the two fields is non-empty after passing
            // through oTools.CompileSQL and trimming.
            if (oTools.CompileSQL(txtCCUsers.Text.ToString()).ToString().Trim().Length <= 0 && oTools.CompileSQL(txtToUers.Text.ToString()).ToString().Trim().Length <= 0)
                throw new Exception("Please specify atleast one To/CC user.");
            

            //Check whether all given mail ids are present in the database or not
            if (oMailTools.ValidateLoginAndMailIdInList(txtCCUsers.Text.ToString(), ref oDsCc, ref sCC_WithoutExternalResource, 1, "CC", false, ref sValidationMsg) == -1) throw new Exception(sValidationMsg);
            if (oMailTools.ValidateLoginAndMailIdInList(txtToUers.Text.ToString(), ref oDsTo, ref sTo_WithoutExternalResource, 0, "CC", false, ref sValidationMsg) == -1) throw new Exception(sValidationMsg);


            if (oTools.CompileSQL(txtCCUsers.Text.ToString()).ToString().Trim().Length > 0)
            {
                // The dataset is checked only when its field had text. An empty CC field beside
                // valid To users therefore passes. A non-empty leftover string from validation
                // selects the external-users message instead of the generic one.
                if (oDsCc == null || oDsCc.Tables.Count == 0 || oDsCc.Tables[0].Rows.Count == 0)
                {
                    if (sCC_WithoutExternalResource != string.Empty)
                        throw new Exception("Circulation details cannot be specified for \u00A0external users.");
                    else
                        throw new Exception("Please specify valid CC users separated with semicolon.");
                }
            }
            if (oTools.CompileSQL(txtToUers.Text.ToString()).ToString().Trim().Length > 0)
            {
                if (oDsTo == null || oDsTo.Tables.Count == 0 || oDsTo.Tables[0].Rows.Count == 0)
                {
                    if (sTo_WithoutExternalResource != string.Empty)
                        throw new Exception("Circulation details cannot be specified for \u00A0external users.");
                    else
                        throw new Exception("Please specify valid To users separated with semicolon.");
                }
            }
            // Clone copies only the CC schema, and the two merges then add the CC rows and the To
            // rows. As a result dsToCC holds every matched user.
            dsToCC = oDsCc.Clone();
            dsToCC.Merge(oDsCc);
            dsToCC.Merge(oDsTo);

            // With no stored circulation list, the fresh user list is numbered, sorted and becomes
            // the list as it stands.
            if (oDsDistributionTO_CC == null || oDsDistributionTO_CC.Tables.Count == 0 || oDsDistributionTO_CC.Tables[0].Rows.Count == 0)
            {
                oDsDistributionTO_CC = new DataSet();

                FillCirculationNumber(ref dsToCC);
                dsToCC.Tables[0].DefaultView.Sort = "USER_SL_NO ASC";

                DataTable dtToCC = new DataTable();
                // Setting Sort affects only the view, so ToTable is what turns the sorted order
                // into real row order before the merge.
                dtToCC = dsToCC.Tables[0].DefaultView.ToTable();
                oDsDistributionTO_CC.Merge(dtToCC);
                // AcceptChanges marks the merged rows as unchanged, so the list starts clean.
                oDsDistributionTO_CC.AcceptChanges();
            }
             
            else
            {
                // With a stored list, the rows already in it are kept as they are. Only the users
                // who were removed from or added to the To/CC fields change the list.
                dsToCC.Tables[0].DefaultView.Sort = "USER_SL_NO ASC";
                DataTable dtToCC = new DataTable();
                dtToCC = dsToCC.Tables[0].DefaultView.ToTable();

                foreach (DataRow dt in dtToCC.Rows)
                {
                    // Each login goes into a quoted, comma-separated list for a DataTable.Select
                    // IN filter. Doubling single quotes keeps names with apostrophes valid, for
                    // example O'Neil becomes 'O''Neil',.
                    sLoginName += "'" + dt["LOGIN_NAME"].ToString().Replace("'", "''") + "',";
                }
                
                // An empty user table ends the handler here without opening the dialog.
                if (sLoginName.Trim().Length <= 0)
                    return;
                
                // This cuts the trailing comma, so 'a','b', becomes 'a','b' and fits inside IN( ).
                sLoginName = sLoginName.Substring(0, sLoginName.LastIndexOf(","));


                if (sLoginName != string.Empty)
                {
                    // Rows of the stored list whose login is no longer in the To/CC fields are
                    // selected for removal.
                    DataRow[] drRow = oDsDistributionTO_CC.Tables[0].Select("LOGIN_NAME NOT IN(" + sLoginName + ")");

                    if (drRow.Length > 0)
                    {
                        // Removal loops over the array returned by Select, not over the Rows
                        // collection. This avoids changing a collection while it is being
                        // enumerated.
                        foreach (DataRow dr in drRow)
                        {
                            oDsDistributionTO_CC.Tables[0].Rows.Remove(dr);
                        }
                    }
                }

                oDsDistributionTO_CC.AcceptChanges();

                sLoginName = string.Empty;
                // The list of logins is rebuilt from what remains in the stored list, so the next
                // filter can find users who are not yet in it.
                foreach (DataRow dt in oDsDistributionTO_CC.Tables[0].Rows)
                {
                    sLoginName += "'" + dt["LOGIN_NAME"].ToString().Replace("'", "''") + "',";
                }

                if (sLoginName != string.Empty)
                {
                    sLoginName = sLoginName.Substring(0, sLoginName.LastIndexOf(","));
                    DataRow[] drRow = null;
                    // Users in the fields who are missing from the stored list are imported as new
                    // rows. For example, stored {a,b} and fields {b,c} end as {b,c}: b keeps its
                    // existing row, a is removed and c is added.
                    drRow = dsToCC.Tables[0].Select("LOGIN_NAME NOT IN(" + sLoginName + ")");

                    if (drRow.Length > 0)
                    {
                        foreach (DataRow dr in drRow)
                        {
                            oDsDistributionTO_CC.Tables[0].ImportRow(dr);
                        }

                        oDsDistributionTO_CC.AcceptChanges();
                    }


                }

            }


            if (oDsDistributionTO_CC != null && oDsDistributionTO_CC.Tables.Count > 0 && oDsDistributionTO_CC.Tables[0].Rows.Count > 0)
            {
                // Circulation numbers are assigned again over the reconciled list before it is
                // shown.
                FillCirculationNumber(ref oDsDistributionTO_CC);
                DataSet oDsDistribution = new DataSet();
                // The copy is a snapshot taken before the dialog opens. The dialog receives the
                // live dataset by ref, so the snapshot is what a cancel restores.
                oDsDistribution = oDsDistributionTO_CC.Copy();
                frmCircultionDetails oFrm;


                //Fetch groups in case of edit.
                if (oDsGrp_Circulation_Dtls == null || oDsGrp_Circulation_Dtls.Tables.Count <= 0 || oDsGrp_Circulation_Dtls.Tables[0] == null || !(oDsGrp_Circulation_Dtls.Tables[0].Rows.Count > 0))
                {
                    string[] sSQL = new string[1];
                    string sErrorMsg = string.Empty;
                    int iTransId = -1;

                    // TryParse writes 0 into iTransId when the tag is not numeric. If the tag is
                    // null or empty and iCreateFrmTransId is, say, 42, the query uses 42 instead.
                    if (txtTN.Tag != null)
                        int.TryParse(txtTN.Tag.ToString(),out iTransId);
                    if ((txtTN.Tag == null || txtTN.Tag.ToString() == "") && iCreateFrmTransId > 0)
                    {
                        iTransId = iCreateFrmTransId;
                    }

                    sSQL[0] = "*, Select TGD.*,UGM.GROUP_DESC from TRANS_TO_CC_DL_GRP_DET TGD INNER JOIN USER_GROUP_MSTR UGM ON TGD.GROUP_CODE = UGM.GROUP_CODE WHERE TGD.TRANS_ID=" + iTransId.ToString() + " order by UGM.GROUP_DESC";
                    // Any result from GetData other than Success is raised with the error text it
                    // returned.
                    if (!(oTools.GetData(oTools.Native, sSQL, ref oDsGrp_Circulation_Dtls, ref sErrorMsg) == (int)ReturnCode_Tools.Success))
                    {
                        throw new Exception(sErrorMsg);
                    }
                }


                
                oFrm = new frmCircultionDetails(ref oTools, ref oDsDistributionTO_CC, ref oDsGrp_Circulation_Dtls);
                // A transmittal whose status reads RELEASED opens the dialog with ForUpdate false.
                // Every other status opens it for update.
                if (txtStatus.Text == "RELEASED")
                    oFrm.ForUpdate = false;
                else
                    oFrm.ForUpdate = true;
                oFrm.ShowDialog();
                // On cancel, the snapshot replaces whatever the dialog changed in
                // oDsDistributionTO_CC. On confirm, iCreateFrmTransId is reset to 0, so the
                // fallback id above no longer applies.
                if (oFrm.isCancel)
                {
                     oDsDistributionTO_CC = oDsDistribution.Copy();
                     oDsDistributionTO_CC.AcceptChanges();
                }
                else
                {
                    iCreateFrmTransId = 0;
                }


                oFrm.Close();

            }
            else
            {
                // Reached when the reconciled list ended up with no rows.
                MessageBox.Show(WMsg.MsgManager.GetMessage("M_2947"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

        }
        catch (Exception Ex)
        {
            // Exceptions with an empty message are not shown but are still logged.
            if (Ex.Message.Length > 0) MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

			try
			{
				// Logging has its own try so that a failure while logging cannot escape the event
				// handler.
				oTools.ErrorLog(Ex.ToString(), Ex.Message, "", this.Name, "Transmittal");
			}
			catch
			{}
        }

    }
    /// <summary>
    /// Attaches a report file from disk, but only once the transmittal has an id. If the form holds
    /// unsaved edits, it is saved first.
    /// </summary>
    private void tlcAttachReport_Click(object sender, System.EventArgs e)
    {
        try
        {
            int iTransID = -1;
            if (txtTN.Tag != null && txtTN.Tag.ToString() != string.Empty)
            {
                // Convert.ToInt32 throws on a non-numeric tag. That exception, like the bare one
                // thrown for a missing id, ends in the empty catch, so the click does nothing.
                iTransID = Convert.ToInt32(txtTN.Tag.ToString());

            }
            if (iTransID == -1) throw new Exception();

            // The save runs in two cases: status NOT RELEASED with btnEdit disabled and cmdSave
            // enabled, or any other status with cmdSave enabled.
            if ((txtStatus.Text.ToUpper() == "NOT RELEASED" && btnEdit.Enabled == false && cmdSave.Enabled == true) || (txtStatus.Text.ToUpper() != "NOT RELEASED" && cmdSave.Enabled == true))
            {
                // iSaveByTranRptAttach is set to 1 before SaveTransByRptAttach runs. It is put
                // back to 0 only when the save returns a negative value, and in that case no file
                // is attached.
                iSaveByTranRptAttach = 1;
                int iReturn = SaveTransByRptAttach();
                if (iReturn < 0)
                {
                    iSaveByTranRptAttach = 0;
                    return;
                }

            }

            AttachFromDisk();
        }
        catch (Exception Ex)
        {
        }

    }
    /// <summary>
    /// Uses the same transmittal-id guard as the attach handler, then detaches the report through
    /// RemoveReport.
    /// </summary>
    private void tlcDetach_Click(object sender, System.EventArgs e)
    {
        try
        {
            int iTransID = -1;
            if (txtTN.Tag != null && txtTN.Tag.ToString() != string.Empty)
            {
                iTransID = Convert.ToInt32(txtTN.Tag.ToString());

            }
            if (iTransID == -1) throw new Exception();


            RemoveReport();
        }
        catch (Exception Ex)
        {
        }
    }

    /// <summary>
    /// Uses the same id guard, then opens the report through ViewReport.
    /// </summary>
    private void tlcview_Click(object sender, System.EventArgs e)
    {
        try
        {
            int iTransID = -1;
            if (txtTN.Tag != null && txtTN.Tag.ToString() != string.Empty)
            {
                iTransID = Convert.ToInt32(txtTN.Tag.ToString());

            }
            if (iTransID == -1) throw new Exception();


            ViewReport();
        }
        catch (Exception Ex)
        {
        }
    }

    /// <summary>
    /// Uses the same id guard, then runs CopyReport.
    /// </summary>
    private void tlcCopy_Click(object sender, System.EventArgs e)
    {
        try
        {
            int iTransID = -1;
            if (txtTN.Tag != null && txtTN.Tag.ToString() != string.Empty)
            {
                iTransID = Convert.ToInt32(txtTN.Tag.ToString());

            }
            if (iTransID == -1) throw new Exception();


            CopyReport();
        }
        catch (Exception Ex)
        {
        }
    }

    /// <summary>
    /// Uses the same id guard, then runs CheckOutVerification.
    /// </summary>
    private void tlcCheckoutAndVerify_Click(object sender, System.EventArgs e)
    {
        try
        {
            int iTransID = -1;
            if (txtTN.Tag != null && txtTN.Tag.ToString() != string.Empty)
            {
                iTransID = Convert.ToInt32(txtTN.Tag.ToString());

            }
            if (iTransID == -1) throw new Exception();


            CheckOutVerification();
        }
        catch (Exception Ex)
        {
        }
    }

    /// <summary>
    /// Uses the same id guard, then runs CheckedInReport.
    /// </summary>
    private void tlcCheckinVerify_Click(object sender, EventArgs e)
    {
        try
        {
            int iTransID = -1;
            if (txtTN.Tag != null && txtTN.Tag.ToString() != string.Empty)
            {
                iTransID = Convert.ToInt32(txtTN.Tag.ToString());

            }
            if (iTransID == -1) throw new Exception();


            CheckedInReport();
        }
        catch (Exception Ex)
        {
        }
    }
    /// <summary>
    /// This handler and the menu handlers below call the helpers directly, without the
    /// transmittal-id check that the toolbar report handlers make.
    /// </summary>
    private void tlcAddfromdisk_Click(object sender, System.EventArgs e)
    {

        int iRetVal = -1;
        iRetVal = AddAttachment();

    }
    private void tlcCopyAttachment_Click(object sender, System.EventArgs e)
    {
        CopyAttachment();

    }
    private void tlcRemoveAttachment_Click(object sender, System.EventArgs e)
    {
        RemoveAttachment();

    }
    /// <summary>
    /// The exported-transmittal menu item attaches from the template.
    /// </summary>
    private void tsmiReportAttachExportedTrans_Click(object sender, System.EventArgs e)
    {
        AttachFromTemplate();            

    }
    private void tmsiReportAttachFileFrmDisc_Click(object sender, System.EventArgs e)
    {
        AttachFromDisk();

    }

    private void tsmiReportDetach_Click(object sender, System.EventArgs e)
    {
        RemoveReport();

    }
    private void copyToolStripMenuItem_Click(object sender, System.EventArgs e)
    {
        CopyReport();

    }

    private void viewToolStripMenuItem_Click(object sender, System.EventArgs e)
    {
        ViewReport();
    }
    private void checkOutToVerifyToolStripMenuItem_Click(object sender, System.EventArgs e)
    {
        CheckOutVerification();
    }
    private void checkinVerifiedReportToolStripMenuItem_Click(object sender, System.EventArgs e)
    {
        CheckedInReport();
    }
    private void tsmAddAttachment_Click(object sender, System.EventArgs e)
{
    int iRetVal = -1;
    iRetVal = AddAttachment();

}

    private void tsmAddExisting_Click(object sender, EventArgs e)
    {

    }
    private void tsmRemoveAttachment_Click(object sender, System.EventArgs e)
    {
        RemoveAttachment();

    }

    /// <summary>
    /// Flags the form as having unsaved changes. For the focused document, except when the edited
    /// column's caption is Send On Release, it recomputes USER_REV_NO_STATUS from whether the user
    /// revision value is in repcboUserRevNo1. The grid is then rebound to the updated table.
    /// </summary>
    private void gvTransmittalDocs_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
    {
         try
         {
               iSavePending = 1;
          try
               {
               DataRow[] dr = null;
               int iIMainDocNo = -1;

               // PostEditor pushes the value still held by the cell editor into the data source.
               // Without it, the copied table would not see the new value.
               gvTransmittalDocs.PostEditor();

               // ToTable works on a copy of the view's data. Status changes are made on this copy
               // and become visible only when the grid is rebound to it further down.
               DataTable dtTransmittalDocs = ((DataView)gcTransDocs.DataSource).ToTable();
               if (dtTransmittalDocs != null && dtTransmittalDocs.Rows.Count > 0)
               {
                   // The IDOC_ID of the focused row picks the rows to update. If it cannot be
                   // parsed, the filter becomes IDOC_ID=0.
                   int.TryParse((gcTransDocs.FocusedView as ColumnView).GetDataRow((gcTransDocs.FocusedView as ColumnView).FocusedRowHandle)["IDOC_ID"].ToString(), out iIMainDocNo);
                   dr = dtTransmittalDocs.Select("IDOC_ID=" + iIMainDocNo.ToString());
               }

               string scolvalue = e.Column.Caption;
               string stgrrevnovalue = string.Empty;
               if (scolvalue != "Send On Release")
               {
                   if (dr != null && dr.Length > 0)
                   {

                       foreach (DataRow dttaskrow in dr)
                       {
                           stgrrevnovalue = oTools.CompileSQL(dttaskrow["USER_REV_NO_VALUE"].ToString());
                           // For example, with combo items {A,B}, a value of C gives status 1 and
                           // B gives 2. An empty value leaves the status unchanged. When the combo
                           // has no items, status is 1 whatever the value is.
                           if (repcboUserRevNo1.Items.Count > 0)
                           {
                               if (!(repcboUserRevNo1.Items.Contains(stgrrevnovalue)) && stgrrevnovalue != string.Empty)
                               {
                                   dttaskrow["USER_REV_NO_STATUS"] = 1;
                               }
                               else
                               {
                                   if (stgrrevnovalue != string.Empty)
                                   {
                                       dttaskrow["USER_REV_NO_STATUS"] = 2;
                                   }
                               }
                           }
                           else
                           {
                               dttaskrow["USER_REV_NO_STATUS"] = 1;
                           }
                       }

                       // AcceptChanges clears the row states on the copy before it becomes the
                       // grid's new DataSource.
                       dtTransmittalDocs.AcceptChanges();
                       gcTransDocs.DataSource = dtTransmittalDocs.DefaultView;
                   }
               }

           }
          catch
          {
          }

         }
         catch (Exception Ex)
         {
             try
             {
                 oTools.ErrorLog(Ex.ToString(), Ex.Message, "grdTransmittal_CellValueChanged", this.Name, "Transmittal");
             }
             catch
             {
             }

         }

    }

    /// <summary>
    /// While btnEdit is disabled, the internal status dropdown is refreshed through
    /// EnableInternalStatusDdl. A negative result is raised with the error text that method
    /// returned.
    /// </summary>
    private void gvTransmittalDocs_ColumnChanged(object sender, EventArgs e)
    {
         string sErrMsg = string.Empty;
         int iReturn = -1;
         try
         {
           
                if (!btnEdit.Enabled)
                {
                    iReturn = EnableInternalStatusDdl(ref sErrMsg);
                    if (iReturn < 0) throw new Exception(sErrMsg);
                    
                }
         }
         catch (Exception Ex)
         {
             if (Ex.Message != string.Empty)
             {
                 MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
             }
             try
             {
                 oTools.ErrorLog(Ex.ToString(), Ex.Message, "grdTransmittal_ColumnChanged", this.Name, "Transmittal");
             }
             catch
             {
             }
         }

    }

    /// <summary>
    /// A column change rebinds the revision series first and then selects the editor. Failures are
    /// logged only, with no message.
    /// </summary>
    private void gvTransmittalDocs_FocusedColumnChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedColumnChangedEventArgs e)
    {
        try
        {
            BindRevisionSeries();

            SelectEditer();

        }

        catch (Exception Ex)
        {
            try
            {
                oTools.ErrorLog(Ex.ToString(), Ex.Message, "grdTransmittal_FocusedColumnChanged", this.Name, "Transmittal");
            }
            catch
            {
            }

        }
    }
    /// <summary>
    /// Does the same rebinding as a column change. When the focused column is
    /// EXPECTED_RECEIVE_BACK_DATE, it also decides whether that date can be edited for the focused
    /// document.
    /// </summary>
    private void gvTransmittalDocs_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
    {
        try
        {
            int docid = -1;
            string sErrorMsg = string.Empty;
            BindRevisionSeries();
            SelectEditer();
            if (gvTransmittalDocs.FocusedColumn.FieldName == "EXPECTED_RECEIVE_BACK_DATE")
            {  
                // docid stays -1 when no rows are selected, and the check below only handles ids
                // greater than 1.
                if (gvTransmittalDocs.SelectedRowsCount > 0)
                    int.TryParse((gcTransDocs.FocusedView as ColumnView).GetDataRow((gcTransDocs.FocusedView as ColumnView).FocusedRowHandle)["IDOC_ID"].ToString(), out docid);                                 
                if (docid > 1)
                {
                    // When iAgeingDays is positive, editing the date needs MODIFY access to the
                    // document. If CheckSecurity succeeds but returns an error text, the column is
                    // locked. If CheckSecurity does not succeed, AllowEdit keeps its previous
                    // value.
                    if (iAgeingDays > 0)
                    {
                        cSecurity oSecurity = new cSecurity(ref oTools);
                        NucleusEnumerators.ReturnCode_Nucleus returnCode_Nucleus = (NucleusEnumerators.ReturnCode_Nucleus)(-1);
                        NucleusEnumerators.SecurityAccess iReturnAccessNew = (NucleusEnumerators.SecurityAccess)(0);
                        returnCode_Nucleus = oSecurity.CheckSecurity(docid,NucleusEnumerators.Nucleus_Objects.DOCUMENT,NucleusEnumerators.Document.Security.MODIFY,oTools.LoginName,ref iReturnAccessNew,ref sErrorMsg);
                        if (returnCode_Nucleus == NucleusEnumerators.ReturnCode_Nucleus.Success)
                        {
                            if (sErrorMsg.Length > 0)
                                gvTransmittalDocs.Columns["EXPECTED_RECEIVE_BACK_DATE"].OptionsColumn.AllowEdit = false;
                            else
                                gvTransmittalDocs.Columns["EXPECTED_RECEIVE_BACK_DATE"].OptionsColumn.AllowEdit = true;
                        }
                    }
                    else
                    {
                        // With no ageing days, the date column is always editable.
                        gvTransmittalDocs.Columns["EXPECTED_RECEIVE_BACK_DATE"].OptionsColumn.AllowEdit = true;
                    }
                }                                             
            }            
        }

        catch (Exception Ex)
        {
            try
            {
                oTools.ErrorLog(Ex.ToString(), Ex.Message, "grdTransmittal_FocusedNodeChanged", this.Name, "Transmittal");
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Does the same work as the column-change and row-change handlers together. Here the editor is
    /// selected before the revision series is bound.
    /// </summary>
    private void gvTransmittalDocs_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
    {
        string sErrMsg = string.Empty;
        int iReturn = -1;
        try
        {

            SelectEditer();
            BindRevisionSeries();
            if (!btnEdit.Enabled)
            {
                iReturn = EnableInternalStatusDdl(ref sErrMsg);
                if (iReturn < 0) throw new Exception(sErrMsg);
                
            }
        }
        catch (Exception Ex)
        {
            if (Ex.Message != string.Empty)
            {
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            try
            {
                oTools.ErrorLog(Ex.ToString(), Ex.Message, "grdTransmittal_ColumnChanged", this.Name, "Transmittal");
            }
            catch
            {
            }
        }

    }

    private void gvTransmittalDocs_MouseDown(object sender, MouseEventArgs e)
    {
        // oMEA keeps the latest mouse-down arguments of the documents grid.
        oMEA = e;
    }
    /// <summary>
    /// This handler and the next both add an existing document as an attachment. They show any
    /// error message but do not log it.
    /// </summary>
    private void tsmiExistingDoc_Click(object sender, System.EventArgs e)
    {
        try
        {
            AddExistingDocAsAttachment();
        }
        catch (Exception Ex)
        {
            MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
    }

    private void tsmiExistingDocument_Click(object sender, EventArgs e)
    {
        try
        {
            AddExistingDocAsAttachment();
        }
        catch (Exception Ex)
        {
            MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
    }

    /// <summary>
    /// Saves the transmittal when needed, then generates the transmittal report from the template.
    /// bClick_CreateReleaseTranReport stays true throughout SaveTransmittal(0) and is cleared
    /// before AttachFromTemplate runs. The finally block clears it again, so no exit path leaves it
    /// set.
    /// </summary>
    private void tlcGenerateReport_Click(object sender, EventArgs e)
    {
        
        
        try
        {
            bClick_CreateReleaseTranReport = true;
            if (bSaveClicked == false)
            {

                // The save is skipped when the Save button was already used or when the status tag
                // is 1.
                if (txtStatus.Tag.ToString() != "1")
                    SaveTransmittal(0);
            }

            if (iFlagCheck != 1)        //to avoid creating of transmittal report again incase of documents are in draft state
            {
                bClick_CreateReleaseTranReport = false;
                int iTransID = -1;
                if (txtTN.Tag != null && txtTN.Tag.ToString() != string.Empty)
                {
                    iTransID = Convert.ToInt32(txtTN.Tag.ToString());

                }
                // A missing id ends in the empty catch, so the report is silently not created.
                if (iTransID == -1) throw new Exception();
                AttachFromTemplate();
            }
        }
        catch (Exception Ex)
        {
        }

        finally { bClick_CreateReleaseTranReport = false; }
    }

    private void tsmiNewAttachment_Click(object sender, System.EventArgs e)
    {
        int iRetVal = -1;
        string sErrorMsg = string.Empty;
        try
        {
            // A return of -1 is shown as the M_9021 message followed by the error text that
            // AddNewDocAsAttachment returned.
            iRetVal = AddNewDocAsAttachment(ref sErrorMsg);
            if (iRetVal == -1) throw new Exception(WMsg.MsgManager.GetMessage("M_9021") + sErrorMsg);
        }
        catch (Exception Ex)
        {
            MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

    }

    /// <summary>
    /// Sets the release cache options from the status and the documents' workflow state, then opens
    /// the document search. Acknowledged transmittals do nothing.
    /// </summary>
    private void cmdDocSearch_Click(object sender, System.EventArgs e)
    {
        string sErrorMsg = string.Empty;
        // bReleaseMessageShown is reset on every click, including clicks that return early.
        bReleaseMessageShown = false;
        try
        {
            if (txtStatus.Text.Trim().Equals("ACKNOWLEDGED"))
            {
                return;
            }

            if (txtStatus.Text.Trim().Equals("RELEASED"))
            {
                if (gcTransDocs.DataSource != null)
                {
                    DataTable dtTrans = ((DataView)gcTransDocs.DataSource).ToTable();
                    if (dtTrans != null && dtTrans.Rows.Count > 0)
                    {
                        // Released documents must pass ValidateReleaseTransDocs. A -1 result stops
                        // the search, with a message only when error text was returned.
                        if (oTools.oIShowObj.ValidateReleaseTransDocs(ref dtTrans, ref sErrorMsg) == -1)
                        {
                            if (sErrorMsg.Length > 0) MessageBox.Show(sErrorMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                    }

                    if (dtTrans != null && dtTrans.Rows.Count > 0 && dtTrans.Columns.Contains("HAS_WF"))
                    {
                        // check for all records has workflow.
                        DataRow[] drWF = dtTrans.Select("HAS_WF=True");
                        if (drWF != null && drWF.Length == dtTrans.Rows.Count)
                        {
                            sMessagDocSearch = WMsg.MsgManager.GetMessage("M_9173");
                        }
                        // check for all records not having workflow.
                        drWF = dtTrans.Select("HAS_WF=False");
                        // For example, with three rows where two have HAS_WF true, neither
                        // workflow branch applies: sMessagDocSearch and the cache options are left
                        // as they were. Only a set of documents where all rows have no workflow
                        // enables both search buttons and sets iTransDocType to 2.
                        if (drWF != null && drWF.Length == dtTrans.Rows.Count)
                        {
                            sMessagDocSearch = WMsg.MsgManager.GetMessage("M_9174");
                            iTransDocType = 2;
                            cmdFromWorkspace.Enabled = true;
                            cmdDocSearch.Enabled = true;
                            iReleaseCacheOptn = 5;
                            iFinalReleaseCacheOptn = 5;
                        }
                    }
                }
                // Administrators, and the user named in txtCB (compared without regard to case),
                // always get cache option 5 on a released transmittal.
                if (iAdminAccess == 1 || txtCB.Text.ToString().ToUpper().Equals(oTools.LoginName.ToUpper()))
                {
                    iReleaseCacheOptn = 5;
                    iFinalReleaseCacheOptn = 5;
                }
            }
            else
            {
                // Any status other than RELEASED or ACKNOWLEDGED gets cache option 5.
                iReleaseCacheOptn = 5;
                iFinalReleaseCacheOptn = 5;
            }

            DocsInTransmittal();

            
        }
        catch (Exception Ex)
        {
            if (Ex.Message.Length >0) MessageBox.Show(Ex.Message,oTools.ApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Exclamation);

            try
            {
                oTools.ErrorLog(Ex.ToString(), Ex.Message, "", this.Name, "Transmittal");
            }
            catch
            {}
        }
    }
    private void xtlReport_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
    {

        try
        {
        }
        catch (Exception Ex)
        {
            try
            {
                oTools.ErrorLog(Ex.ToString(), Ex.Message, "xtlReport_FocusedNodeChanged", this.Name, "Transmittal");
            }
            catch
            {
            }

        }




    }

    /// <summary>
    /// On a right-click, shows the report menu with the attach and generate items made visible.
    /// This happens only when the transmittal has an id.
    /// </summary>
    private void xtlASC_MouseUp(object sender, MouseEventArgs e)
    {
        try
        {
            if (e.Button == MouseButtons.Right)
            {
                Point after = new System.Drawing.Point(e.X, e.Y);

                int iTransID = -1;
                if (txtTN.Tag != null && txtTN.Tag.ToString() != string.Empty)
                {
                    iTransID = Convert.ToInt32(txtTN.Tag.ToString());

                }
                if (iTransID == -1) throw new Exception();

                tsmiAttachReport.Visible = true;
                tsmiGenerateReport.Visible = true;

                        // The click's X and Y are used as the menu position, taken as coordinates
                        // within xtlReport.
                        mnuReport.Show(xtlReport, after);
                  
                        
               }
        }
        catch(Exception Ex)
        {
            try
            {
                oTools.ErrorLog(Ex.ToString(), Ex.Message, "", this.Name, "Transmittal");
            }
            catch
            {}
        }

    }
    
    
    /// <summary>
    /// Collapsing or expanding a group of the address panel, in this handler or the next, re-runs
    /// the same height adjustment.
    /// </summary>
    private void navBarControlAddressDetails_GroupCollapsed(object sender, DevExpress.XtraNavBar.NavBarGroupEventArgs e)
    {
        AutoAdjustHegihtBasedOnExpandedandCollpsed();
         
    }

    private void navBarControlAddressDetails_GroupExpanded(object sender, DevExpress.XtraNavBar.NavBarGroupEventArgs e)
    {
        AutoAdjustHegihtBasedOnExpandedandCollpsed();
    }

    /// <summary>
    /// Opens a user picker seeded with the users already in the To field, then writes the chosen
    /// users back into txtToUers. Without a project in txtON it searches all users; with one it
    /// searches the project team.
    /// </summary>
    private void cmdTo_Click(object sender, System.EventArgs e)
    {
        int iRetVal;
        DataSet dsTo = new DataSet();
        string sErrMsg = "";
        string sMsg_To = "";
        string ExternalResNotToBeReceived = string.Empty;

        string sToOriginal = string.Empty;

        string[] sSQL = new string[1];

        Utilities.MailTools objMail = new Utilities.MailTools(ref oTools);
        try
        {
            sToOriginal = txtToUers.Text.Trim();
            sToOriginal = oTools.CompileSQL(sToOriginal);
            // The existing To text is validated only when it is non-empty.
            if (sToOriginal != string.Empty && oTools.CompileSQL(sToOriginal) != string.Empty)
            {
                if (objMail.ValidateLoginAndMailIdInList(sToOriginal, ref dsTo, ref ExternalResNotToBeReceived, 0, "To", false, ref sErrMsg) == -1)
                    throw new Exception(sErrMsg);
                if (dsTo != null && dsTo.Tables.Count > 0 && dsTo.Tables[0].Rows.Count > 0)
                {
                    // Every preselected row gets ROW_STATUS "A". The column is added first when
                    // the validation result lacks it.
                    if (!(dsTo.Tables[0].Columns.Contains("ROW_STATUS")))
                    {
                        dsTo.Tables[0].Columns.Add("ROW_STATUS", typeof(System.String));
                        dsTo.AcceptChanges();
                    }
                    foreach (DataRow dr in dsTo.Tables[0].Rows)
                        dr["ROW_STATUS"] = "A";

                    dsTo.AcceptChanges();
                    
                }
            }

            CommomSearch srch = new CommomSearch(ref oTools);

            if (txtON.Text.Trim() == "")
                iRetVal = srch.Get_SelectUsers(ref dsTo, ref sErrMsg, false, null);
            else
            {
                // Only when the dataset has no table at all is an empty one built with LOGIN_NAME,
                // USER_NAME and ROW_STATUS columns. A table with fewer than two columns is passed
                // on as it is.
                if (dsTo.Tables.Count < 1 || dsTo.Tables[0].Columns.Count < 2)
                {
                    if (dsTo.Tables.Count < 1)
                    {
                        DataTable oDt = new DataTable();
                        oDt.Columns.Add("LOGIN_NAME",typeof(string));
                        oDt.Columns.Add("USER_NAME", typeof(string));
                        oDt.Columns.Add("ROW_STATUS", typeof(string));
                        dsTo.Tables.Add(oDt);
                        dsTo.AcceptChanges();
                    }
                }

                int iProjectId = -1;
                // The project id is read only to set bDontIncludeAdmin, which is false when the id
                // is 0 or less. The search itself receives the raw tag text.
                if (txtON.Text.Length > 0) iProjectId = oTools.ConvertToInt(txtON.Tag.ToString());

                Boolean bDontIncludeAdmin = true;

                if (iProjectId <= 0)
                    bDontIncludeAdmin = false;

                iRetVal = srch.Get_SelectProjectTeam(txtON.Tag.ToString().Trim(), ref dsTo, ref sErrMsg, bDontIncludeAdmin);
            }

            // On failure the To field is left unchanged, and a message is shown only if there is
            // error text.
            if (iRetVal !=(int)ReturnCode_Tools.Success)
            {
                if (sErrMsg != string.Empty && sErrMsg.Length > 0) MsgBox(sErrMsg);
                return;
            }
            if ( dsTo == null || dsTo.Tables.Count < 1)
            {
                MsgBox(oTools.GetMessage("Unable to connect to server", 1900045, true));
                return;
            }

            // When no users were picked, the field keeps only the external text left over from
            // validation, or becomes empty. The external resource boxes are refreshed either way.
            if (dsTo.Tables[0].Rows.Count == 0)
            {
                if (ExternalResNotToBeReceived != string.Empty)
                {
                    txtToUers.Text = ExternalResNotToBeReceived;
                    ExternalResourcesToTextboxes(srch.oDsExternalRes);
                }
                else
                {
                    txtToUers.Text = string.Empty;
                    ExternalResourcesToTextboxes(srch.oDsExternalRes);
                }
                return;
            }

            if (txtON.Text.Trim() != "") 
            {
                ExternalResourcesToTextboxes(srch.oDsExternalRes);
                // A result of -1 shows the message and -2 returns silently. In both cases the To
                // field is left unchanged, although the external resource boxes were already
                // refreshed.
                iRetVal = CheckUsersOfAnotherCustomer(ref dsTo, ref sErrMsg);
           
                if (iRetVal == -1)
                {
                    if (sErrMsg.Length > 0) MessageBox.Show(sErrMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                if (iRetVal == -2)
                {
                    return;
                }
            }

            foreach (DataRow dr in dsTo.Tables[0].Rows)
            {
                // Rows (jdoe, John Doe) and (asmith, Ann Smith) build jdoe(John Doe);asmith(Ann
                // Smith);.
                sMsg_To = sMsg_To + dr["LOGIN_NAME"].ToString().Trim() + "(" + dr["USER_NAME"].ToString().Trim() + ");";
            }
            if (sMsg_To != "")
            {
                // When there is external text, it is appended after the trailing semicolon.
                // Otherwise the last semicolon is cut.
                if (ExternalResNotToBeReceived != string.Empty)
                    sMsg_To += ExternalResNotToBeReceived;
                else
                    sMsg_To = sMsg_To.Substring(0, sMsg_To.Length - 1);

                // Only a result that contains at least one picked user marks the form as having
                // unsaved changes.
                iSavePending = 1;
            }
            else if (ExternalResNotToBeReceived != string.Empty)
                sMsg_To += ExternalResNotToBeReceived;

            txtToUers.Text = sMsg_To;
            ExternalResourcesToTextboxes(srch.oDsExternalRes);

        }
        catch (Exception Ex)
        {
            // Errors are shown after the M_4360 prefix with the Hand icon and then logged.
            MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_4360"),1900046, true) + Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            try
            {
                oTools.ErrorLog(Ex.ToString(), Ex.Message, "", this.Name, "Transmittal");
            }
            catch
            {
            }
            return;
        }
    }

	}
}
