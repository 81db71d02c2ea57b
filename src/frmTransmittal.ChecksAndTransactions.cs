/*
 * Holds the transmittal form's checks before save and release, plus its database transaction
 * helpers. CheckAndValidateTransOnSameVersion warns when documents already sit on another
 * transmittal at the same revision. ValidateAttachmentSize runs GetAllTransmittalAttachments,
 * GetFileSize and GetMaximumSize in turn to compare the total vault file size with the user's mail
 * size limit. The date helpers read TRANSMITTAL_MST through Get_SystemCreatedDate, which needs the
 * transmittal id in txtTN.Tag, to show the created date and to derive an expected receive-back
 * date. BeginTrans, Commit and RollBack share a bTransStarted flag owned by the caller, so that
 * only a transaction the caller began is committed or rolled back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Shared;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraGrid.Views.Grid;
using System.Globalization;
using System.ComponentModel;
using System.Xml.Xsl;
using System.Xml.XPath;
using SpreadsheetGear;
using System.Net.Mail;

namespace Transmittal
{
    public partial class frmTransmittal : System.Windows.Forms.Form
    {
        /// <summary>
        /// Checks if the documents added in transmittal has the same version of doc
        /// </summary>
        /// <param name="oDtTransDocDetails"></param>
        /// <returns></returns>
        private int CheckAndValidateTransOnSameVersion(DataTable oDtTransDocDetails)
        {
            // Returns 1 to let the caller go on. It returns -1 when the schema cannot be loaded,
            // when an exception occurs, or when the user declines the warning dialog; an exception
            // is swallowed without logging.
            try
            {
                Nucleus_GateWay.cTransmittal oTransmittalNew = new Nucleus_GateWay.cTransmittal(ref oTools);
                NucleusEnumerators.ReturnCode_Nucleus NReturnCode;
                DataSet oDsTransmittal = new DataSet();
                DataRow oDrw;
                string sErrMsg = string.Empty;
                // The schema call supplies the dataset shape, including the INPUT_MAIN table that
                // is filled below and passed back as the input to GetDocumentTransmittalList.
                NReturnCode = oTransmittalNew.GetSchemaDocumentTransmittalList( ref oDsTransmittal,
                                                                                ref sErrMsg);
                if (NReturnCode != NucleusEnumerators.ReturnCode_Nucleus.Successful)
                {
                    return -1;
                }
                for (int i = 0;i < oDtTransDocDetails.Rows.Count;i++)
                {
                    oDrw = oDsTransmittal.Tables["INPUT_MAIN"].NewRow();
                    oDrw["IDOC_ID"] = oDtTransDocDetails.Rows[i]["IDOC_ID"];
                    // The user-facing revision is preferred. When it is DBNull or blank, the
                    // internal REV_NO_VALUE is sent in the USER_REV_NO_VALUE column instead, so a
                    // row with USER_REV_NO_VALUE " " and REV_NO_VALUE 3 sends 3.
                    if (oDtTransDocDetails.Rows[i]["USER_REV_NO_VALUE"] != System.DBNull.Value && oDtTransDocDetails.Rows[i]["USER_REV_NO_VALUE"].ToString().Trim().Length > 0)
                    {
                        oDrw["USER_REV_NO_VALUE"] = oDtTransDocDetails.Rows[i]["USER_REV_NO_VALUE"];
                    }
                    else
                    {
                        oDrw["USER_REV_NO_VALUE"] = oDtTransDocDetails.Rows[i]["REV_NO_VALUE"];
                    }
                    oDsTransmittal.Tables["INPUT_MAIN"].Rows.Add(oDrw);
                }
                // If this lookup does not succeed, no warning is shown and the method returns 1.
                NReturnCode = oTransmittalNew.GetDocumentTransmittalList(ref oDsTransmittal, ref sErrMsg);
                if (NReturnCode == NucleusEnumerators.ReturnCode_Nucleus.Successful)
                {
                    string sMsg = string.Empty;
                    string sColumnName = string.Empty;
                    string sTransDate = string.Empty;
                    DataSet oDsUDOCExists = new DataSet();
                    if (oDsTransmittal != null && oDsTransmittal.Tables.Contains("TRANSMITTAL_DETAILS") && oDsTransmittal.Tables["TRANSMITTAL_DETAILS"].Rows.Count > 0)
                    {
                        // Works on a copy, because a DataTable that already belongs to one DataSet
                        // cannot be added to another. The renaming and column removal below also
                        // leave the gateway's table untouched.
                        oDsUDOCExists.Tables.Add(oDsTransmittal.Tables["TRANSMITTAL_DETAILS"].Copy());

                        // Rows for the transmittal being edited (txtTN.Tag) are not conflicts, so
                        // they are dropped before deciding whether to warn; a new transmittal with
                        // no tag keeps every row.
                        if (txtTN.Tag != null && txtTN.Tag.ToString().Trim().Length > 0 && oDsUDOCExists != null && oDsUDOCExists.Tables.Contains("TRANSMITTAL_DETAILS") && oDsUDOCExists.Tables["TRANSMITTAL_DETAILS"].Rows.Count > 0)
                        {
                            DataRow[] druTrans = oDsUDOCExists.Tables["TRANSMITTAL_DETAILS"].Select("TRANS_ID=" + txtTN.Tag.ToString());
                            if (druTrans.Length > 0)
                            {
                                //Current Transmittal
                                for (int iRow = (druTrans.Length - 1); iRow >= 0; iRow--)
                                {
                                    // Each matched row is removed by reference. AcceptChanges then
                                    // commits the removals so the row count check below sees only
                                    // other transmittals.
                                    oDsUDOCExists.Tables["TRANSMITTAL_DETAILS"].Rows.Remove(druTrans[iRow]);
                                }
                                oDsUDOCExists.Tables["TRANSMITTAL_DETAILS"].AcceptChanges();
                            }
                        }
                        // Rows remaining here mean at least one document already sits on a
                        // different transmittal at the same revision, which triggers the warning.
                        if (oDsUDOCExists != null && oDsUDOCExists.Tables.Contains("TRANSMITTAL_DETAILS") && oDsUDOCExists.Tables["TRANSMITTAL_DETAILS"].Rows.Count > 0)
                        {
                            // The added column turns TRANS_STATUS into readable text: the Draft
                            // value gives "Not Released" and any other value gives "Released".
                            oDsUDOCExists.Tables["TRANSMITTAL_DETAILS"].Columns.Add("TRANS_STAT_STRING", typeof(string));
                            for (int iRow = 0;iRow < oDsUDOCExists.Tables["TRANSMITTAL_DETAILS"].Rows.Count;iRow++)
                            {
                                if (oTools.ConvertToInt(oDsUDOCExists.Tables["TRANSMITTAL_DETAILS"].Rows[iRow]["TRANS_STATUS"].ToString()) == (int)NucleusEnumerators.NucleusTransmittalStatus.Draft)
                                    oDsUDOCExists.Tables["TRANSMITTAL_DETAILS"].Rows[iRow]["TRANS_STAT_STRING"] = "Not Released";
                                else
                                    oDsUDOCExists.Tables["TRANSMITTAL_DETAILS"].Rows[iRow]["TRANS_STAT_STRING"] = "Released";
                            }
                            // Columns are walked from last to first because the default branch
                            // removes columns, and going backwards keeps each index not yet
                            // visited valid. Only the eight listed columns survive, renamed to
                            // display captions for the details dialog.
                            for (int iColumn = (oDsUDOCExists.Tables["TRANSMITTAL_DETAILS"].Columns.Count - 1);iColumn >= 0;iColumn--)
                            {
                                sColumnName = oDsUDOCExists.Tables["TRANSMITTAL_DETAILS"].Columns[iColumn].ColumnName;
                                switch (sColumnName)
                                {
                                    case "TRANS_REF_NO":
                                        oDsUDOCExists.Tables["TRANSMITTAL_DETAILS"].Columns[iColumn].ColumnName = "Transmittal Number";
                                        break;
                                    case "DOC_NO":
                                        oDsUDOCExists.Tables["TRANSMITTAL_DETAILS"].Columns[iColumn].ColumnName = "Document Number";
                                        break;
                                    case "SHEET_NO":
                                        oDsUDOCExists.Tables["TRANSMITTAL_DETAILS"].Columns[iColumn].ColumnName = "Sheet Number";
                                        break;
                                    case "DOC_DESCRIPTION":
                                        oDsUDOCExists.Tables["TRANSMITTAL_DETAILS"].Columns[iColumn].ColumnName = "Document Description";
                                        break;
                                    case "REV_NO_VALUE":
                                        oDsUDOCExists.Tables["TRANSMITTAL_DETAILS"].Columns[iColumn].ColumnName = "Internal Revision Number";
                                        break;
                                    case "USER_REV_NO_VALUE":
                                        oDsUDOCExists.Tables["TRANSMITTAL_DETAILS"].Columns[iColumn].ColumnName = "Revision Number";
                                        break;
                                    case "VERSION_NO":
                                        oDsUDOCExists.Tables["TRANSMITTAL_DETAILS"].Columns[iColumn].ColumnName = "Version Number";
                                        break;
                                    case "TRANS_STAT_STRING":
                                        oDsUDOCExists.Tables["TRANSMITTAL_DETAILS"].Columns[iColumn].ColumnName = "Transmittal Status";
                                        break;
                                    default:
                                        // Drops every column not listed above, including the raw
                                        // TRANS_ID and TRANS_STATUS used earlier.
                                        oDsUDOCExists.Tables["TRANSMITTAL_DETAILS"].Columns.Remove(sColumnName);
                                        break;
                                }
                            }
                            oDsUDOCExists.Tables["TRANSMITTAL_DETAILS"].AcceptChanges();
                            sMsg = string.Format("Some of the document(s) already have transmittal on this same Document Revision.");
                            // The dialog shows the short question, with the renamed table as its
                            // details.
                            Utilities.frmMessageDetails oFrmMessageDetail = new Utilities.frmMessageDetails(System.Windows.Forms.MessageBoxIcon.Asterisk, ref oTools);
                            oFrmMessageDetail.sShowMessage = sMsg + "\r\nDo you want to continue?";
                            oFrmMessageDetail.sDetailedMsg = sMsg;
                            oFrmMessageDetail.UIFrom = "TransUserExists";
                            oFrmMessageDetail.oDsDetails = oDsUDOCExists;
                            oFrmMessageDetail.ShowDialog();
                            // Any result other than OK, compared without regard to case through
                            // ToUpper, stops the caller with -1.
                            if (oFrmMessageDetail.DialogResult.ToUpper() != "OK")
                                return -1;
                        }
                    }
                }
                return 1;
            }
            catch (System.Exception)
            {
                return -1;
            }
        }


        /// <summary>
        /// To check whether the file size exceeds the Max attachment size
        /// </summary>
        /// <param name="sError"></param>
        /// <returns></returns>
        private int ValidateAttachmentSize(ref string sError)
        {

            // Both totals start at -1. GetFileSize adds onto lFileSizes, and GetMaximumSize leaves
            // lMaximumSize unchanged when the user row is missing.
            long lFileSizes = -1;
            long lMaximumSize = -1;
            string sErr = string.Empty;
            DataSet oDsFiles = new DataSet();
            try
            {
                // The order matters: the attachment query yields FILE_ID and VAULT_PATH rows,
                // GetFileSize sizes those paths, and the sum is then compared with the user's
                // limit in bytes.
                GetAllTransmittalAttachments(ref oDsFiles);
                GetFileSize(oDsFiles, ref lFileSizes, ref sErr);
                // Discards the size lookup's error text so that GetMaximumSize starts with an
                // empty error string.
                sErr = "";
                GetMaximumSize(ref lMaximumSize, ref sErr);
                // Both branches return 1, so a caller learns of an oversize set only through
                // sError, which is filled from message M_17219. For example, an OUTLOOK_SIZE of 5
                // gives a limit of 5242880 bytes, and files totalling about 6000000 bytes set the
                // message.
                if (lMaximumSize < lFileSizes)
                {
                    sError = WMsg.MsgManager.GetMessage("M_17219");
                    return 1;
                }
                return 1;
            }
            catch (Exception ex)
            {
                // -1 is returned only when something here other than the three helpers throws,
                // since each helper catches and logs its own exceptions.
                try
                {
                    oTools.ErrorLog(ex.Message.ToString(), ex.Message.ToString(), "ValidateAttachmentSize", this.Name, "Transmittal");
                }
                catch
                {
                }
                return -1;
            }
        }
        /// <summary>
        /// Gets all the documents ins side the Transmittal
        /// </summary>
        /// <param name="oDsTransmittalItems"></param>
        private void GetAllTransmittalAttachments(ref DataSet oDsTransmittalItems)
        {
            DataTable oDtDocumentAttachment = new DataTable();
            DataTable oDtReportAttachment = new DataTable();
            DataTable oDtDocAttachment = new DataTable();
            DataTable oDtDocInfo = new DataTable();
            DataSet oDsDocAttachment = new DataSet();
            DataSet oDsFiles = new DataSet();
            DataView oDvwDG = null;
            string[] sSQL = new string[1];
            string sMsg = "";
            string sError = string.Empty;
            string strTemp = string.Empty;
            int iRetVal = -1;
            int iIDOC_ID = -1;
            int iDOC_TYPE = -1;
            int iFILE_ID = -1;
            // Each flag becomes 1 once any non-deleted document in oDsDitnOrginal has the matching
            // document type; -1 means that type is absent.
            int iASSOCIATION_TYPE_Design = -1;
            int iASSOCIATION_TYPE_History = -1;
            int iASSOCIATION_TYPE_Spec = -1;
            int iASSOCIATION_TYPE_Vendor = -1;
            int iASSOCIATION_TYPE_DExt = -1;
            int iASSOCIATION_TYPE_VDR = -1;
            int iASSOCIATION_TYPE_SE = -1;
            int iASSOCIATION_TYPE_TXM = -1;
            int iASSOCIATION_TYPE_SSMMT = -1;
            int iVERSION_NO = -1;
            int iINT_REV_NO = -1;
            int iTotaldocuments = 0;
            int iTotalTransmittals = 0;
            int iTotalReports = 0;
            int iTotalFiles = 0;
            try
            {
                // The grids' data views are copied into tables: reports from xtlReport,
                // attachments from xtlAttachment and the transmittal's documents from gcTransDocs.
                // A grid whose DataSource is null leaves its table empty.
                oDvwDG = (DataView)xtlReport.DataSource;
                if (oDvwDG != null)
                    oDtReportAttachment = oDvwDG.ToTable();
                oDvwDG = null;
                oDvwDG = (DataView)xtlAttachment.DataSource;
                if (oDvwDG != null)
                    oDtDocumentAttachment = oDvwDG.ToTable();
                oDvwDG = null;
                oDvwDG = (DataView)gcTransDocs.DataSource;
                if (oDvwDG != null)
                    oDtDocAttachment = oDvwDG.ToTable();
                // Rows marked 'D' in UPDATE are filtered out while copying. The filter is cleared
                // straight after so that other readers of the shared default view see every row
                // again.
                oDsDitnOrginal.Tables[0].DefaultView.RowFilter = "UPDATE <> 'D'";
                oDtDocInfo = oDsDitnOrginal.Tables[0].DefaultView.ToTable();
                oDsFiles.Tables.Add(oDtDocInfo);
                oDsFiles.AcceptChanges();
                oDsDitnOrginal.Tables[0].DefaultView.RowFilter = "";

                if (oDsFiles != null && oDsFiles.Tables.Count > 0 && oDsFiles.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < oDsFiles.Tables[0].Rows.Count; i++)
                    {
                        // A DOC_TYPE that fails to parse gives 0 from TryParse; types outside the
                        // listed cases set no flag.
                        int.TryParse(oDsFiles.Tables[0].Rows[i]["DOC_TYPE"].ToString(), out iDOC_TYPE);


                        switch (iDOC_TYPE)
                        {
                            case (int)NucleusEnumerators.NucleusDocumentType.DataSheet:
                                iASSOCIATION_TYPE_DExt = 1;
                                break;
                            case (int)NucleusEnumerators.NucleusDocumentType.IDSPDF:
                                iASSOCIATION_TYPE_Design = 1;
                                break;
                            case (int)NucleusEnumerators.NucleusDocumentType.SpecSheet:
                                iASSOCIATION_TYPE_Spec = 1;
                                break;
                            case (int)NucleusEnumerators.NucleusDocumentType.VendorDocumentRecord:
                                iASSOCIATION_TYPE_VDR = 1;
                                break;
                            case (int)NucleusEnumerators.NucleusDocumentType.History:
                                iASSOCIATION_TYPE_History = 1;
                                break;                            
                            case (int)NucleusEnumerators.NucleusDocumentType.SupportingElement:
                                iASSOCIATION_TYPE_SE = 1;
                                break;
                            case (int)NucleusEnumerators.NucleusDocumentType.Vendor:
                                iASSOCIATION_TYPE_Vendor = 1;
                                break;
                            case (int)NucleusEnumerators.NucleusDocumentType.Translation:
                                iASSOCIATION_TYPE_TXM = 1;
                                break;
                            case (int)NucleusEnumerators.NucleusDocumentType.MultiSheet:
                                iASSOCIATION_TYPE_SSMMT = 1;
                                break;
                        }                      
                    }
                }
                // A query is built only when at least one association type is present. For every
                // document row, one SELECT per set flag is appended, each ending in UNION, so two
                // documents with the History and Spec flags set give four SELECTs.
                if (iASSOCIATION_TYPE_Design == 1 || iASSOCIATION_TYPE_Spec == 1 || iASSOCIATION_TYPE_VDR == 1 || 
                    iASSOCIATION_TYPE_Vendor == 1 || iASSOCIATION_TYPE_DExt == 1 || 
                    iASSOCIATION_TYPE_History == 1 || iASSOCIATION_TYPE_SE == 1 || iASSOCIATION_TYPE_TXM == 1 || 
                    iASSOCIATION_TYPE_SSMMT == 1)
                {
                    // The query text starts with the "*," prefix that every GetData call in this
                    // file uses; a prefix still unchanged later means nothing was appended.
                    sSQL[0] = "*,";
                    if (oDtDocAttachment != null && oDtDocAttachment.Rows.Count > 0)
                    {
                        for (int i = 0; i < oDtDocAttachment.Rows.Count; i++)
                        {
                            iIDOC_ID = -1;
                            iINT_REV_NO = -1;
                            iVERSION_NO = -1;
                            // TryParse writes 0 for a value that does not parse, so such a row
                            // queries id or revision 0.
                            int.TryParse(oDtDocAttachment.Rows[i]["IDOC_ID"].ToString(), out iIDOC_ID);
                            int.TryParse(oDtDocAttachment.Rows[i]["INT_REV_NO"].ToString(), out iINT_REV_NO);
                            int.TryParse(oDtDocAttachment.Rows[i]["VERSION_NO"].ToString(), out iVERSION_NO);
                            if (iASSOCIATION_TYPE_History == 1)
                            {
                                // History files come from DOC_INFO for the document's own revision
                                // rather than from the association table.
                                sSQL[0] = sSQL[0] + "  SELECT FILE_ID FROM DOC_INFO WHERE IDOC_ID = " + iIDOC_ID + " AND INT_REV_NO = " + iINT_REV_NO + "  UNION ";              

                            }
                            // Only the DataSheet association also matches on the linked version
                            // number. The other types match on the id and internal revision alone.
                            if (iASSOCIATION_TYPE_DExt == 1)
                            {                               

                                sSQL[0] = sSQL[0] + " SELECT FILE_ID FROM  DOC_INFO_ASSO WHERE LINK_OBJECT_ID = " + iIDOC_ID + " AND ASSOCIATION_TYPE = " + (int)NucleusEnumerators.NucleusObjectAssociationType.DataSheet + " AND LINK_OBJECT_INT_REV_NO = " + iINT_REV_NO + " AND LINK_OBJECT_VER_NO = " + iVERSION_NO + " UNION ";

                            }
                            if (iASSOCIATION_TYPE_SE == 1)
                            {                              

                                sSQL[0] = sSQL[0] + " SELECT FILE_ID FROM  DOC_INFO_ASSO WHERE LINK_OBJECT_ID = " + iIDOC_ID + " AND ASSOCIATION_TYPE = " + (int)NucleusEnumerators.NucleusObjectAssociationType.SupportingElement + " AND LINK_OBJECT_INT_REV_NO = " + iINT_REV_NO + " UNION ";
                            }
                            if (iASSOCIATION_TYPE_Spec == 1)
                            {                               

                                sSQL[0] = sSQL[0] + " SELECT FILE_ID FROM  DOC_INFO_ASSO WHERE LINK_OBJECT_ID = " + iIDOC_ID + " AND ASSOCIATION_TYPE = " + (int)NucleusEnumerators.NucleusObjectAssociationType.SpecSheet + " AND LINK_OBJECT_INT_REV_NO = " + iINT_REV_NO + " UNION ";
                            }
                            if (iASSOCIATION_TYPE_VDR == 1)
                            {                               

                                sSQL[0] = sSQL[0] + " SELECT FILE_ID FROM  DOC_INFO_ASSO WHERE LINK_OBJECT_ID = " + iIDOC_ID + " AND ASSOCIATION_TYPE = " + (int)NucleusEnumerators.NucleusObjectAssociationType.VendorDataRecord + " AND LINK_OBJECT_INT_REV_NO = " + iINT_REV_NO + " UNION ";

                            }
                            if (iASSOCIATION_TYPE_Vendor == 1)
                            {                                

                                sSQL[0] = sSQL[0] + " SELECT FILE_ID FROM  DOC_INFO_ASSO WHERE LINK_OBJECT_ID = " + iIDOC_ID + " AND ASSOCIATION_TYPE = " + (int)NucleusEnumerators.NucleusObjectAssociationType.VendorInfo + " AND LINK_OBJECT_INT_REV_NO = " + iINT_REV_NO + " UNION ";
                            }
                            if (iASSOCIATION_TYPE_SSMMT == 1)
                            {                              

                                sSQL[0] = sSQL[0] + " SELECT FILE_ID FROM  DOC_INFO_ASSO WHERE LINK_OBJECT_ID = " + iIDOC_ID + " AND ASSOCIATION_TYPE = " + (int)NucleusEnumerators.NucleusObjectAssociationType.MultiSheet + " AND LINK_OBJECT_INT_REV_NO = " + iINT_REV_NO + " UNION ";

                            }
                            if (iASSOCIATION_TYPE_Design == 1)
                            {                              

                                // Design files come from documents that reference this one at this
                                // revision, joined through DOC_INFO to FILE_INDEX.
                                sSQL[0] = sSQL[0] + " SELECT FI.FILE_ID FROM DOC_REF_DOC DRD   INNER JOIN DOC_INFO DI ON DI.IDOC_ID = DRD.IDOC_ID   INNER JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID   WHERE DRD.REF_IDOC_ID = " + iIDOC_ID + " AND REF_INT_REV_NO = " + iINT_REV_NO + "  UNION ";
                            }
                        }
                    }
                    if (!sSQL[0].Equals("*,"))
                    {
                        // Cuts the last six characters, the word UNION and its trailing space,
                        // which leaves a harmless trailing blank. UNION also removes duplicate
                        // FILE_IDs within this result.
                        sSQL[0] = sSQL[0].Substring(0, sSQL[0].Length - 6);
                        // A GetData failure becomes an exception only when it comes with error
                        // text. The catch below then logs it and leaves oDsTransmittalItems
                        // unfilled.
                        iRetVal = oTools.GetData(oTools.Native, sSQL, ref oDsDocAttachment, ref sError);
                        if (iRetVal == -1 && sError.Length > 0)
                        {
                            throw new Exception(sError);
                        }

                    }
                }
                if (oDsDocAttachment != null && oDsDocAttachment.Tables.Count > 0 && oDsDocAttachment.Tables[0].Rows.Count > 0)
                {
                    iTotaldocuments = oDsDocAttachment.Tables[0].Rows.Count;
                }
                // Attachment files from xtlAttachment are counted only when a Translation-type
                // document is present, while report files are always counted.
                if (iASSOCIATION_TYPE_TXM == 1)
                {
                    if (oDtDocumentAttachment != null && oDtDocumentAttachment.Rows.Count > 0)
                    {
                        iTotalTransmittals = oDtDocumentAttachment.Rows.Count;
                    }
                }
                if (oDtReportAttachment != null && oDtReportAttachment.Rows.Count > 0)
                {
                    iTotalReports = oDtReportAttachment.Rows.Count;
                }
                // The array is sized to the three counts and filled in order: document files, then
                // attachment files, then report files. For example, 3, 0 and 2 rows give five ids,
                // with the reports at positions 3 and 4.
                iTotalFiles = iTotalReports + iTotalTransmittals + iTotaldocuments;
                int[] iFiles = new int[iTotalFiles];
                int iAllFilesRow = 0;
                if (iTotaldocuments > 0)
                {
                    for (int iRow = 0; iRow < oDsDocAttachment.Tables[0].Rows.Count; iRow++)
                    {
                        iFILE_ID = -1;
                        int.TryParse(oDsDocAttachment.Tables[0].Rows[iRow]["FILE_ID"].ToString(), out iFILE_ID);
                        iFiles[iAllFilesRow] = iFILE_ID;
                        iAllFilesRow++;
                    }
                }
                if (iTotalTransmittals > 0)
                {
                    for (int iRow = 0; iRow < oDtDocumentAttachment.Rows.Count; iRow++)
                    {
                        iFILE_ID = -1;
                        int.TryParse(oDtDocumentAttachment.Rows[iRow]["FILE_ID"].ToString(), out iFILE_ID);

                        iFiles[iAllFilesRow] = iFILE_ID;
                        iAllFilesRow++;
                    }
                }

                if (iTotalReports > 0)
                {
                    for (int iRow = 0; iRow < oDtReportAttachment.Rows.Count; iRow++)
                    {
                        iFILE_ID = -1;
                        int.TryParse(oDtReportAttachment.Rows[iRow]["FILE_ID"].ToString(), out iFILE_ID);
                        iFiles[iAllFilesRow] = iFILE_ID;
                        iAllFilesRow++;
                    }
                }

                // The ids are joined with commas and the last comma is cut, so 12, 15 and 15
                // become "12,15,15". With no ids at all the string is empty, the Substring call
                // throws, and the catch logs it.
                for (int i = 0; i < iFiles.Length; i++)
                {
                    sMsg = sMsg + iFiles[i].ToString() + ",";
                }
                sMsg = sMsg.Substring(0, sMsg.Length - 1);
                sSQL = new string[1];
                // The result holds FILE_ID and VAULT_PATH, the columns that GetFileSize reads.
                sSQL[0] = "*, SELECT FILE_ID, VAULT_PATH FROM FILE_INDEX FI WHERE FI.FILE_ID IN ("+ sMsg +")";
                iRetVal = oTools.GetData(oTools.Native, sSQL, ref oDsTransmittalItems, ref sError);
                if (iRetVal == -1 && sError.Length > 0)
                {
                    throw new Exception(sError);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.Message.ToString(), ex.Message.ToString(), "GetAllTransmittalAttachments", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Gets the size of the mail item
        /// </summary>
        /// <param name="oDsDocs"></param>
        /// <param name="iFileSize"></param>
        /// <param name="sError"></param>
        private void GetFileSize(DataSet oDsDocs, ref long iFileSize, ref string sError)
        {
            string sErr = string.Empty;
            string sPath = string.Empty;
            int iRetVal = -1;
            long lFileSize = -1;
            try
            {
                // Nothing is added for a null or empty dataset, so the caller's value stays as
                // passed in.
                if (oDsDocs == null || oDsDocs.Tables.Count < 1 || oDsDocs.Tables[0].Rows.Count < 1)
                {
                    return;
                }
                if (oDsDocs != null && oDsDocs.Tables.Count > 0 && oDsDocs.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < oDsDocs.Tables[0].Rows.Count; i++)
                    {
                        sPath = "";
                        iRetVal = -1;
                        sPath = oDsDocs.Tables[0].Rows[i]["VAULT_PATH"].ToString();
                        // Each VAULT_PATH is sized through oTools.GetFileSizes. A path whose
                        // lookup returns -1 is skipped, and its error text is not passed back
                        // through sError.
                        iRetVal = oTools.GetFileSizes(sPath, ref lFileSize, ref sErr);
                        if (iRetVal != -1)
                        {
                            // Sizes add onto the value the caller passed in rather than replacing
                            // it, so the caller sets the starting total.
                            iFileSize = iFileSize + lFileSize;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.Message.ToString(), ex.Message.ToString(), "GetFileSize", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Gets the maximum upload size
        /// </summary>
        /// <param name="lFileSize"></param>
        /// <param name="sError"></param>
        private void GetMaximumSize(ref long lFileSize, ref string sError)
        {
            int iRetVal = -1;
            string[] sSQL = new string[1];
            DataSet oDsSize = new DataSet();
            try
            {
                
                // The limit is read from the logged-in user's row in USER_MSTR. The login name is
                // passed through oTools.CompileSQL before it is quoted as a Unicode literal.
                sSQL[0] = "*, SELECT OUTLOOK_SIZE FROM USER_MSTR WHERE LOGIN_NAME =  N'" + oTools.CompileSQL(oTools.LoginName) + "'";
                iRetVal = oTools.GetData(oTools.Native, sSQL, ref oDsSize, ref sError);
                if (oDsSize != null && oDsSize.Tables.Count > 0 && oDsSize.Tables[0].Rows.Count > 0)
                {
                    // OUTLOOK_SIZE is taken as megabytes and turned into bytes: 10 gives 10 * 1024
                    // * 1024 = 10485760. A value that does not parse becomes 0, and with no user
                    // row lFileSize keeps the caller's value.
                    long.TryParse(oDsSize.Tables[0].Rows[0]["OUTLOOK_SIZE"].ToString(), out lFileSize);
                    lFileSize = lFileSize * 1024 * 1024;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.Message.ToString(), ex.Message.ToString(), "ValidateAttachmentSize", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Calculates the Expected Receive date of the Transmittal Based on the created date or the Release date
        /// </summary>
        /// <param name="sExpectedDate"></param>
        /// <param name="sError"></param>
        /// <returns></returns>
        private int CalculateExpectedReceiveBackDate(ref String sExpectedDate, ref string sError)
        {
            DateTime CreatedDate;
            CreatedDate = new DateTime();
            DateTime ReleaseDate;
            ReleaseDate = new DateTime();
            DateTime ResultantDate;
            ResultantDate = new DateTime();
            DataSet oDsCreatedOn = null;
            DataSet oDsDrelease = null;
            string[] sSQL = null;
            int iSysCreatDate_Flag = -1;
            int iRetVal = -1;
            int iExpectBackInNo = 0;
            // Without an order id in txtON.Tag there is nothing to base aging days on, so the
            // method returns 1 and leaves sExpectedDate unchanged.
            if (txtON.Tag == string.Empty || txtON.Tag == null)
                return iRetVal = 1;
            try
            {
                sSQL = new string[1];
                // A tag whose text is empty also returns 1, but on this path sExpectedDate is
                // cleared to null.
                if (txtON.Tag == null || txtON.Tag.ToString() == string.Empty)
                {
                    sExpectedDate = null;
                    return 1;
                }

                DataSet oDsExpJobNoAgingDays = new DataSet();

                // Aging days are first looked up for the transmittal type code in txtTT and the
                // order in txtON.Tag.
                sSQL[0] = "*,SELECT AGING_DAYS FROM ORDER_TRANSMITTAL_TYPES WHERE TRANS_TYPE_CODE =  N'" + oTools.CompileSQL(txtTT.Text) + "' AND  ORDER_ID = " + txtON.Tag.ToString();
                iRetVal = oTools.GetData(oTools.Native, sSQL, ref oDsExpJobNoAgingDays, ref sError);
                if (iRetVal != -1)
                {
                    if (oDsExpJobNoAgingDays != null && oDsExpJobNoAgingDays.Tables.Count > 0 && oDsExpJobNoAgingDays.Tables[0].Rows.Count > 0)
                    {
                        int.TryParse(oDsExpJobNoAgingDays.Tables[0].Rows[0]["AGING_DAYS"].ToString(), out iExpectBackInNo);
                    }
                }
                // A result of zero falls back to the order-wide AGING_DAYS in ORDER_MASTER. Zero
                // can come from a missing row, a value that does not parse or a stored 0.
                if (iExpectBackInNo == 0)
                {
                    sSQL[0] = "*,SELECT AGING_DAYS FROM ORDER_MASTER WHERE ORDER_ID = " + txtON.Tag.ToString();
                    iRetVal = oTools.GetData(oTools.Native, sSQL, ref oDsDrelease, ref sError);
                    if (iRetVal != -1)
                    {
                        if (oDsDrelease != null && oDsDrelease.Tables.Count > 0 && oDsDrelease.Tables[0].Rows.Count > 0)
                        {
                            int.TryParse(oDsDrelease.Tables[0].Rows[0]["AGING_DAYS"].ToString(), out iExpectBackInNo);
                        }
                    }
                }
                // The base dates come from TRANSMITTAL_MST through Get_SystemCreatedDate, which
                // needs txtTN.Tag. If that lookup does not succeed, sExpectedDate is left as
                // passed in.
                Get_SystemCreatedDate(ref iSysCreatDate_Flag, ref sError, ref oDsCreatedOn);
                if (iSysCreatDate_Flag == 1)
                {
                    if (oDsCreatedOn != null && oDsCreatedOn.Tables.Count > 0 && oDsCreatedOn.Tables[0].Rows.Count > 0)
                    {
                        CreatedDate = Convert.ToDateTime(oDsCreatedOn.Tables[0].Rows[0]["CREATED_ON_SYS"].ToString());
                        // The release date takes precedence when present. With AGING_DAYS 14 the
                        // expected date is RELEASED_ON plus 14 days, or CREATED_ON_SYS plus 14
                        // days for an unreleased transmittal, formatted with
                        // oTools.sLocalDateTimeFormat under en-US culture.
                        if (oDsCreatedOn.Tables[0].Rows[0]["RELEASED_ON"].ToString() != string.Empty)
                        {
                            ReleaseDate = Convert.ToDateTime(oDsCreatedOn.Tables[0].Rows[0]["RELEASED_ON"].ToString());
                            ResultantDate = ReleaseDate.AddDays(iExpectBackInNo);
                            sExpectedDate = Convert.ToDateTime(ResultantDate).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                        }
                        else
                        {
                            ResultantDate = CreatedDate.AddDays(iExpectBackInNo);
                            sExpectedDate = Convert.ToDateTime(ResultantDate).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                        }
                    }
                }
                // Returns the result of the last aging-days GetData call, not the outcome of the
                // date calculation.
                return iRetVal;
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch
                {
                }
                return iRetVal = -1;
            }
            finally
            {
                sSQL = null;
            }
        }

        /// <summary>
        /// Edits the Release date by admin user
        /// </summary>
        /// <returns></returns>
        private int Edit_ReleasedDate_IfAdmin()
        {
            string stemp = string.Empty;
            string strTemp = string.Empty;
            string[] sSQL = new string[1];
            bool reslFromSetup = false;
            bool bResult = false;
            string[] straResult = new string[1];
            int iRetVal = -1;
            int iRetV = -1;
            int iAdminAccessCode = -1;
            string sUserCode = string.Empty;
            WSecurity.Tools wst = new WSecurity.Tools(ref oTools);
            // The update below runs only when bResult is true and GetAdminAccess returns 1.
            iAdminAccessCode = wst.GetAdminAccess(oTools.LoginName, ref sUserCode);
            if (bResult && iAdminAccessCode == 1)
            {
                iRetVal = 1;
                // Both dates are written as text in yyyy/MMM/dd HH:mm with en-US month
                // abbreviations. Seconds are dropped, and the month name does not depend on the
                // machine's culture.
                sSQL[0] = "UPDATE TRANSMITTAL_MST SET RELEASED_ON=  N'" + Convert.ToDateTime(dtpReleasedOn.Value).ToString("yyyy/MMM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US")) + "' " +
                               ",CREATED_ON=  N'" + Convert.ToDateTime(dtpCreatedOn.Value).ToString("yyyy/MMM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US")) + "' " +
                               " WHERE TRANS_ID = " + txtTN.Tag.ToString();
                iRetV = oTools.ExecuteSQL(oTools.Native, sSQL, ref straResult, ref strTemp);
                if (iRetV == 1)
                {
                    // The success message is suppressed when iSaveByTranRptAttach is 1. The
                    // controls are then put back into the saved, non-editing state, iSavePending
                    // is cleared, and the report tool strip is enabled only when both a number and
                    // an id exist.
                    if(iSaveByTranRptAttach != 1)                  
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_4241"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    cmdSave.Enabled = false;                    
                    btnEdit.Enabled = true;
                    dtpReleasedOn.Enabled = false;
                    dtpCreatedOn.Enabled = false;
                    cmdDI.Enabled = false;
                    iSavePending = 0;
                    btnDistriOption.Enabled = false;
                    btnRemoveDistr.Enabled = false;
                    if (txtTN.Text.ToString().Trim().Length > 0 && txtTN.Tag.ToString().Length > 0)
                        tlsreport.Enabled = true;
                    else
                        tlsreport.Enabled = false;
                }
                else
                {
                    MessageBox.Show(WMsg.MsgManager.GetMessage("M_621"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    try
                    {
                        oTools.ErrorLog(strTemp, strTemp, "", this.Name, "Transmittal");
                    }
                    catch
                    {
                    }
                }
            }
            // Returns 1 when the update was attempted, whether or not it succeeded, and -1
            // otherwise.
            return iRetVal;
        }

        /// <summary>
        /// Getting and displaying the Created date 
        /// </summary>
        private void DisplayTransmittalCreatedDate()
        {
            DataSet oDsCreatedate = null;
            int result = -1;
            string errMsg = string.Empty;
            try
            {
                // The label is shown only when the lookup succeeds and CREATED_ON_SYS is neither
                // empty nor the text "NULL"; lblCreatedOn.Tag is set to 1 alongside it.
                Get_SystemCreatedDate(ref result, ref errMsg, ref oDsCreatedate);
                if (result == 1)
                {
                    if (oDsCreatedate != null && oDsCreatedate.Tables.Count > 0 && oDsCreatedate.Tables[0].Rows.Count > 0)
                    {
                        string sCreatedDate = oDsCreatedate.Tables[0].Rows[0]["CREATED_ON_SYS"].ToString();
                        if (sCreatedDate != "NULL" && sCreatedDate.Length > 0)
                        {
                            lblCreatedOn.Text = "Created On (System Generated):  " + Convert.ToDateTime(sCreatedDate).ToString(oTools.sLocalDateTimeFormat);
                            lblCreatedOn.Visible = true;
                            lblCreatedOn.Tag = 1;
                        }
                    }
                }
                else
                {
                    // On failure a message box appears only if Get_SystemCreatedDate supplied
                    // error text. With no transmittal id it supplies none, so nothing is shown.
                    if (errMsg.Length > 0)
                        MessageBox.Show(errMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }
            catch (System.Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.Message, ex.ToString(), "", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// gets the created date from the server
        /// </summary>
        /// <param name="iRet"></param>
        /// <param name="rsError"></param>
        /// <param name="oDsCreated_date"></param>
        private void Get_SystemCreatedDate(ref int iRet, ref string rsError, ref DataSet oDsCreated_date)
        {
            string[] sSQL = null;
            string stemp = string.Empty;
            DataSet oDsDocIdTransId = null;
            try
            {
                // With no transmittal id the method returns at once, leaving iRet, rsError and the
                // dataset as the caller set them. Both callers in this file start iRet at -1, so
                // they read this as failure.
                if (txtTN.Tag == null || txtTN.Tag.ToString().Length <= 0)
                    return;
                sSQL = new string[1];
                // Fetches CREATED_ON_SYS and RELEASED_ON, the two columns read by
                // CalculateExpectedReceiveBackDate and DisplayTransmittalCreatedDate. The dataset
                // is handed back only when GetData returns 1.
                sSQL[0] = "*,SELECT CREATED_ON_SYS,RELEASED_ON FROM TRANSMITTAL_MST WHERE TRANS_ID = " + txtTN.Tag;
                iRet = oTools.GetData(oTools.Native, sSQL, ref oDsDocIdTransId, ref stemp);
                if (iRet == 1)
                {
                    oDsCreated_date = oDsDocIdTransId;
                }
                if (iRet != 1)
                {
                    // Any other result gives the caller a fixed error text and logs GetData's own
                    // error text.
                    rsError = "Could not retrieve the Created On date";
                    try
                    {
                        oTools.ErrorLog(stemp, stemp, "", this.Name, "Transmittal");
                    }
                    catch
                    {
                    }
                }
            }
            catch (System.Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.Message, ex.ToString(), "", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
            finally
            {
                sSQL = null;
            }
        }

        /// <summary>
        /// Array from semicolon separated string, without empty entries
        /// </summary>
        /// <param name="sStringToConvert"></param>
        /// <returns></returns>
        public static string[] StringToArray(string sStringToConvert)
        {
            // Splits on semicolons only and drops empty pieces, so "a;;b;" gives {"a","b"}. A null
            // argument throws NullReferenceException.
            string[] sAttachmentOnly = null;
            char[] delimiterChars = { ';' };
            sAttachmentOnly = sStringToConvert.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
            return sAttachmentOnly;
        }

        /// <summary>
        /// Comma separated string from Array
        /// </summary>
        /// <param name="sArrayToConvert"></param>
        /// <returns></returns>
        public static string ArrayToString(string[] sArrayToConvert)
        {
            // Joins with commas, not semicolons, so this is not the inverse of StringToArray:
            // {"a","b"} gives "a,b". A null array throws ArgumentNullException.
            string sConvertedString = string.Empty;
            sConvertedString = string.Join(",", sArrayToConvert);
            return sConvertedString;
        }

        /// <summary>
        /// Starts a database transaction through oTools.DBTransaction("B"). bTransStarted records
        /// whether this caller owns the transaction, which Commit and RollBack check before they
        /// act.
        /// </summary>
        public int BeginTrans(ref bool bTransStarted, ref string rsErr)
        {
            int iRetVal = 1;
            try
            {
                iRetVal = oTools.DBTransaction("B", ref rsErr);
                if (iRetVal < 1)
                {
                    iRetVal = -1;
                    return iRetVal;
                }
                if (iRetVal == 1)
                {
                    bTransStarted = true;
                    return iRetVal;
                }
                // A result of 2 counts as success but leaves bTransStarted false, so the matching
                // Commit and RollBack do nothing. Results above 2 are returned unchanged without
                // touching the flag.
                if (iRetVal == 2)
                {
                    iRetVal = 1;
                    bTransStarted = false;
                    return iRetVal;
                }
            }
            catch (Exception ex)
            {
                iRetVal = -1;
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
            return iRetVal;
        }

        /// <summary>
        /// Rolls back only a transaction recorded in bTransStarted, and clears the flag even if the
        /// rollback throws. The rollback result and its error text are discarded.
        /// </summary>
        public void RollBack(ref bool bTransStarted)
        {
            int iRetVal = 1;
            string rsErr = string.Empty;
            try
            {
                if (!bTransStarted)
                    return;
                iRetVal = oTools.DBTransaction("R", ref rsErr);
                bTransStarted = false;
            }
            catch
            {
                bTransStarted = false;
            }
        }

        /// <summary>
        /// Commits only when bTransStarted is set; otherwise it returns 1 without touching the
        /// database.
        /// </summary>
        public int Commit(ref bool bTransStarted, ref string rsErr)
        {
            int iRetVal = 1;
            try
            {
                if (!bTransStarted)
                    return iRetVal;
                iRetVal = oTools.DBTransaction("C", ref rsErr);
                // A commit result other than 1 triggers a rollback and is returned as is. On
                // success the flag is cleared, so a later RollBack does nothing.
                if (iRetVal != 1)
                {
                    RollBack(ref bTransStarted);
                    return iRetVal;
                }
                bTransStarted = false;
            }
            catch (Exception ex)
            {
                // An exception also rolls back, puts the exception message in rsErr and reports
                // -1.
                iRetVal = -1;
                rsErr = ex.Message;
                RollBack(ref bTransStarted);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
            return iRetVal;
        }

        /// <summary>
        /// Checks the release status of the Transmittal
        /// </summary>
        /// <param name="bActualStatus">Whether true-check and return status</param>
        /// <returns>-1 on error or when already released and bActualStatus is false, the current status when bActualStatus is true, otherwise 1</returns>
        private int GetTransStatus(bool bActualStatus)
        {
            int iRetVal = 1;
            int iTransStat = 0;
            string sTransID = string.Empty, sError = string.Empty;
            string[] sSQL = new string[1];
            DataSet oDs = new DataSet();
            try
            {
                // Without a transmittal id the method returns 1, the same result as an unreleased
                // transmittal checked with bActualStatus false.
                if (txtTN.Tag == null || txtTN.Tag.ToString().Trim() == "")
                {
                    //Typically will not occur
                    return iRetVal;
                }

                sTransID = txtTN.Tag.ToString().Trim();
                sSQL[0] = "*, Select TRANS_STATUS FROM " + "TRANSMITTAL_MST WHERE TRANS_ID = " + sTransID;
                iRetVal = oTools.GetData(oTools.Native, sSQL, ref oDs, ref sError);
                // A failed query or a missing TRANSMITTAL_MST row shows a message and returns -1
                // in both modes.
                if (iRetVal != 1 || oDs == null || oDs.Tables.Count < 1 || oDs.Tables[0].Rows.Count < 1)
                {
                    iRetVal = -1;
                    MsgBox(oTools.GetMessage("Cannot verify Transmittal status", 1900057, true));
                    return iRetVal;
                }

                // A TRANS_STATUS that is not an integer throws here and ends in the catch, which
                // shows and logs the error and returns -1.
                iTransStat = Convert.ToInt32(oDs.Tables[0].Rows[0]["TRANS_STATUS"].ToString().Trim());
                if (!bActualStatus) //Released in past - not desired so throw error!
                {
                    // Any status above 0 counts as released. With status 0 the method falls
                    // through and returns 1, the value left by the successful GetData.
                    if (iTransStat > 0)
                    {
                        iRetVal = -1;
                        MsgBox(oTools.GetMessage("Transmittal already released", 1900058, true));
                        return iRetVal;
                    }
                }
                else //Simply return the current status
                {
                    iRetVal = iTransStat;
                    return iRetVal;
                }
            }
            catch (Exception ex)
            {
                iRetVal = -1;
                MsgBox(ex.Message);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
            return iRetVal;
        }
    }
}
