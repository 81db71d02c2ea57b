/*
 * These form methods track the PDF conversion queue for a transmittal's documents and build the
 * properties that the number generator needs to assign a transmittal number. They all query
 * through the shared oTools connection. GetPdfConversionDetails and CheckPdfReportStatus each turn
 * PDF_CONVERSION_REQUEST rows into an integer status code for their caller. generateTransNo
 * gathers the leaf level code, the user's discipline code and custom character values into a
 * FIELD_NAME/VALUE table. It then relies on form fields set in order: NumberingTemplate sets
 * iNumberingTemplateId, MakeNextNumberInfo reads it, and NumberGen.Generate consumes both and
 * fills oDsUpdateNumGenFlag and iSelectedTempl_id.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using NumberGenerator;
using CustomProperties;
using Shared;
using DevExpress.XtraTreeList.Columns;
using System.Linq;
using SpreadsheetGear;

namespace Transmittal
{
    public partial class frmTransmittal : System.Windows.Forms.Form
    {
        /// <summary>
        /// Fetches the queue rows for the documents in roDsDocDetails and returns 1 when GetData
        /// returns exactly 1, or -1 after an exception, which is logged. Every other case returns
        /// 0, including empty input, no qualifying rows, or any other non-negative GetData result.
        /// oDsQueDetails is always replaced with a new DataSet, so the caller's reference never
        /// keeps old tables.
        /// </summary>
        private int GetPdfConversionDetails(ref DataSet roDsDocDetails, ref DataSet oDsQueDetails)
        {
            String[] sSql = new String[2];

            Int32 iExecResult = -1;
            string sErrStr = String.Empty;
            Int32 iConvertResult = 0;

            string strQueStr = string.Empty;

            oDsQueDetails = new DataSet();

            try
            {
                if (roDsDocDetails != null && roDsDocDetails.Tables.Count > 0 && roDsDocDetails.Tables[0].Rows.Count > 0)
                {
                    // Only rows without an error flag (null counts as no error) and with a
                    // positive queue id take part; a row whose PDF_QUEUE_ID is null or 0 is
                    // skipped.
                    DataRow[] drArr = roDsDocDetails.Tables[0].Select("(ERROR_FLAG <> 1 OR ERROR_FLAG IS NULL) AND (PDF_QUEUE_ID > 0) ");

                    if (drArr != null && drArr.Length > 0)
                    {
                        foreach (DataRow drSelected in drArr)
                        {
                            // Builds a comma-separated id list, for example queue ids 4 and 7 give
                            // "4,7," and the trim below turns it into "4,7" for the IN clause.
                            strQueStr = strQueStr + drSelected["PDF_QUEUE_ID"].ToString() + ",";
                        }
                        if (strQueStr != string.Empty)
                        {
                            strQueStr = strQueStr.Substring(0, strQueStr.Length - 1);
                        }
                    }

                    if (strQueStr.Length > 0)
                    {


                        // The same id list is split into two result sets: first the requests with
                        // STATUS = 1, then all the others, so the caller can read them as separate
                        // tables.
                        sSql[0] = "*,SELECT QUEUE_ID,PS_FILE_PATH,OUTPUT_PDF_PATH,STATUS,ERROR_MESSAGE,GENERIC_ERROR FROM PDF_CONVERSION_REQUEST WHERE QUEUE_ID IN (" + strQueStr + ") AND STATUS = 1";
                        sSql[1] = "*,SELECT QUEUE_ID,PS_FILE_PATH,OUTPUT_PDF_PATH,STATUS,ERROR_MESSAGE,GENERIC_ERROR FROM PDF_CONVERSION_REQUEST WHERE QUEUE_ID IN (" + strQueStr + ") AND STATUS <> 1";

                        iExecResult = oTools.GetData(oTools.Native, sSql, ref oDsQueDetails, ref sErrStr);

                        if (iExecResult < 0)
                            throw new Exception(sErrStr);


                        if (iExecResult == 1)
                        {
                            iConvertResult = 1;
                        }

                    }
                    else
                    {
                        iConvertResult = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the thrown GetData error text, is reported as -1; logging
                // errors are swallowed so they cannot replace that result.
                iConvertResult = -1;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", Name, "Transmittal");
                }
                catch { }
            }

            finally
            {
                sSql = null;
            }

            return iConvertResult;
        }
        /// <summary>
        /// Summarises the conversion requests of object type 13 whose object id is the numeric
        /// value in txtTN.Tag. It returns 0, 6, 7 or -1. If the Tag is not numeric, or any other
        /// exception occurs, it returns -1 without logging or setting sErr.
        /// </summary>
        private Int32 CheckPdfReportStatus(ref string sErr)
        {
            String[] strSql = null;
            DataSet dsPDFReportData = null;
            Int32 iResetStatus = -1;

            try
            {
                strSql = new String[1];
                strSql[0] = "*, SELECT OBJECT_ID,ERROR_MESSAGE,STATUS FROM PDF_CONVERSION_REQUEST WHERE OBJECT_TYPE= " + 13.ToString() + " AND OBJECT_ASSO_TYPE =  N'" + 0.ToString().Trim() + " 'AND OBJECT_ID=" + Convert.ToInt32(txtTN.Tag.ToString()).ToString();

                dsPDFReportData = new DataSet();

                if (oTools.GetData(oTools.Native, strSql, ref dsPDFReportData, ref sErr) > 0)
                {
                    if (dsPDFReportData != null && dsPDFReportData.Tables.Count > 0 && dsPDFReportData.Tables[0].Rows.Count > 0)
                    {
                        if (dsPDFReportData != null && dsPDFReportData.Tables.Count > 0 && dsPDFReportData.Tables[0].Rows.Count > 0)
                        {
                            DataRow[] drSel = null;

                            // Checks are ordered by priority: any STATUS 0 row gives 0, otherwise
                            // any STATUS 2 row gives 6, otherwise 7 only when every row has STATUS
                            // 1. For example {1,2} gives 6, {1,1} gives 7 and {1,3} stays -1.
                            if (dsPDFReportData.Tables[0].Select("STATUS = 0").Length > 0)
                                iResetStatus = 0;
                            else
                                if (dsPDFReportData.Tables[0].Select("STATUS = 2").Length > 0)
                                    iResetStatus = 6;
                                else
                                    if (dsPDFReportData.Tables[0].Select("STATUS = 1").Length > 0)
                                    {
                                        drSel = dsPDFReportData.Tables[0].Select("STATUS=1");

                                        if (drSel.Length == dsPDFReportData.Tables[0].Rows.Count)
                                            iResetStatus = 7; // Converted!
                                    }
                        }
                    }
                }
            }
            catch
            {
            }

            finally
            {
                strSql = null;
                dsPDFReportData = null;
            }

            return iResetStatus;
        }

        /// <summary>
        /// Produces a new transmittal reference in rsTransRefNo. rsTransRefNo is left unchanged
        /// when no numbering template is available. Errors are shown to the user and logged instead
        /// of thrown, so callers must inspect rsTransRefNo to tell whether numbering succeeded.
        /// </summary>
        void generateTransNo(ref string rsTransRefNo)
        {
            DataSet dsPropertiesValues = new DataSet();
            DataRow currentrow = null;
            int iTranCode = -1;
            string sErr = string.Empty;
            NumberGen objNumberGen = new NumberGen(ref oTools);
            // Cleared before Generate fills it by reference, so a failed run does not leave an
            // earlier template id behind.
            iSelectedTempl_id = 0; ;
            string[] sSql = new string[1];
            DataSet dsLeafLevel = new DataSet();
            GridView gv = null;
            DataRow drCurrentRow = null;
            DataSet oDsDiscipline = new DataSet();
            string sLeafLevel = string.Empty;
            string sDsiciplineCode = string.Empty;
            int iDocId = 0;
            string sErrMsg = string.Empty;
            DataRow currentRow = null;
            bool bDRL = false;
            try
            {
                DataSet oDsNextNumberInfo;
                // Getting Level Code
                if (gcTransDocs.FocusedView.RowCount > 0)
                {
                    gv = (GridView)gcTransDocs.FocusedView;
                    System.Data.DataView dv = (System.Data.DataView)gvTransmittalDocs.DataSource;
                    if (dv != null)
                    {
                        DataTable dt = dv.ToTable();
                        if (dt.Rows.Count > 0)
                        {
                            // The level code is taken from the first row of the grid's whole data
                            // view, not from the focused row.
                            drCurrentRow = dt.Rows[0];
                            if (drCurrentRow != null)
                            {
                                Int32.TryParse(drCurrentRow["IDOC_ID"].ToString(), out iDocId);
                                if (iDocId > 0)
                                {
                                    sSql[0] = "*, SELECT LEVEL_CODE FROM GENEALOGY " +
                                                "INNER JOIN DOC_INFO ON DOC_INFO.GENO_KEY=GENEALOGY.GENO_KEY " +
                                                " WHERE DOC_INFO.IDOC_ID=" + iDocId.ToString();
                                    iTranCode = oTools.GetData(oTools.Native, sSql, ref dsLeafLevel, ref sErrMsg);
                                    if (dsLeafLevel != null && dsLeafLevel.Tables.Count > 0 && dsLeafLevel.Tables[0].Rows.Count > 0)
                                    {
                                        sLeafLevel = dsLeafLevel.Tables[0].Rows[0]["LEVEL_CODE"].ToString();
                                    }
                                }
                            }
                        }

                    }


                }
                // End
                // Getting default values
                sSql = new string[1];
                // Single quotes in the login name are doubled so the name stays a valid N'' string
                // literal.
                sSql[0] = "*,Select DISPLN_CODE from USER_MSTR where LOGIN_NAME= N'" + (oTools.LoginName ?? string.Empty).Replace("'", "''") + "'";
                // A lookup result below 1 aborts numbering here with the data layer's message.
                if (oTools.GetData(oTools.Native, sSql, ref oDsDiscipline, ref sErrMsg) < 1)
                    throw new System.ApplicationException(sErrMsg);

                if (oDsDiscipline != null && oDsDiscipline.Tables.Count > 0 && oDsDiscipline.Tables[0].Rows.Count > 0)
                {
                    if (oDsDiscipline.Tables[0].Rows[0]["DISPLN_CODE"] != DBNull.Value && (oDsDiscipline.Tables[0].Rows[0]["DISPLN_CODE"].ToString() != String.Empty))
                        sDsiciplineCode = oDsDiscipline.Tables[0].Rows[0]["DISPLN_CODE"].ToString();
                }

                // Custom character values are loaded only once and cached in oDsCustomCharValues.
                // Later calls reuse the same values even if the transmittal type changes.
                if (!(oDsCustomCharValues.Tables.Count > 0))
                {
                    // bDRL is true only for an admin user (iAdminAccess 1) on a RELEASED or
                    // ACKNOWLEDGED transmittal; it is passed as the last argument to
                    // LoadCustomCharValues.
                    if (txtStatus.Text.ToUpper().Trim().Equals("RELEASED") || txtStatus.Text.ToUpper().Trim().Equals("ACKNOWLEDGED"))
                    {
                        if (iAdminAccess == 1)
                            bDRL = true;
                    }

                    int iObj = oTools.ConvertToInt(txtTT.AccessibleName.ToString());
                    Custom objCustom = new Custom(ref oTools);
                    iTranCode = objCustom.LoadCustomCharValues(iObj, iTransmittalId, 23, 0, ref oDsCustomCharValues, 1, 0, false, ref sErrMsg, false, bDRL);
                }

                if ((dsPropertiesValues == null) || dsPropertiesValues.Tables.Count == 0)
                {
                    // Creating table to store table data
                    dsPropertiesValues.Tables.Add();
                    dsPropertiesValues.Tables[0].Columns.Add("FIELD_NAME", typeof(string));
                    dsPropertiesValues.Tables[0].Columns.Add("VALUE", typeof(string));
                    dsPropertiesValues.AcceptChanges();
                    // The primary key on FIELD_NAME is what lets Rows.Find look up properties
                    // below. It also makes a second Add with the same name throw.
                    dsPropertiesValues.Tables[0].PrimaryKey = new DataColumn[] { dsPropertiesValues.Tables[0].Columns["FIELD_NAME"] };
                    dsPropertiesValues.AcceptChanges();
                }

                if (oDsCustomCharValues != null && oDsCustomCharValues.Tables.Count > 0 && oDsCustomCharValues.Tables[0].Rows.Count > 0)
                {

                    foreach (DataRow dr in oDsCustomCharValues.Tables[0].Rows)
                    {
                        // A field's first occurrence adds its CHAR_VALUE. A later row with the
                        // same FIELD_NAME overwrites it with that row's DEFAULT_VALUE instead.
                        currentrow = dsPropertiesValues.Tables[0].Rows.Find(dr["FIELD_NAME"]);
                        if (currentrow != null)
                        {
                            currentrow["VALUE"] = dr["DEFAULT_VALUE"];
                            dsPropertiesValues.AcceptChanges();
                        }
                        else
                        {
                            currentRow = dsPropertiesValues.Tables[0].NewRow();
                            currentRow["FIELD_NAME"] = dr["FIELD_NAME"];
                            currentRow["VALUE"] = dr["CHAR_VALUE"];
                            dsPropertiesValues.Tables[0].Rows.Add(currentRow);
                            dsPropertiesValues.AcceptChanges();
                        }
                        currentrow = null;
                    }
                }

                // PROJ_NO, LEAF_LEVEL and DISPLN_CODE are written after the custom values. Form
                // values therefore replace any custom field of the same name, and an empty lookup
                // result is stored as an empty string.
                currentrow = dsPropertiesValues.Tables[0].Rows.Find("PROJ_NO");
                if (currentrow != null)
                {
                    currentrow["VALUE"] = txtON.Text;
                }
                else
                {
                    currentRow = dsPropertiesValues.Tables[0].NewRow();
                    currentRow["FIELD_NAME"] = "PROJ_NO";
                    currentRow["VALUE"] = txtON.Text;
                    dsPropertiesValues.Tables[0].Rows.Add(currentRow);
                }
                currentrow = dsPropertiesValues.Tables[0].Rows.Find("LEAF_LEVEL");
                if (currentrow != null)
                {
                    currentrow["VALUE"] = sLeafLevel;
                }
                else
                {
                    currentRow = dsPropertiesValues.Tables[0].NewRow();
                    currentRow["FIELD_NAME"] = "LEAF_LEVEL";
                    currentRow["VALUE"] = sLeafLevel;
                    dsPropertiesValues.Tables[0].Rows.Add(currentRow);
                }
                currentrow = dsPropertiesValues.Tables[0].Rows.Find("DISPLN_CODE");
                if (currentrow != null)
                {
                    currentrow["VALUE"] = sDsiciplineCode;
                }
                else
                {
                    currentRow = dsPropertiesValues.Tables[0].NewRow();
                    currentRow["FIELD_NAME"] = "DISPLN_CODE";
                    currentRow["VALUE"] = sDsiciplineCode;
                    dsPropertiesValues.Tables[0].Rows.Add(currentRow);
                }
                dsPropertiesValues.AcceptChanges();

                oDsUpdateNumGenFlag = new DataSet();
                oDsNextNumberInfo = new DataSet();
                // A template is looked up only while the transmittal has no number. Otherwise the
                // iNumberingTemplateId already held by the form is reused.
                if (txtTN.Text.Length == 0)
                {
                    // To Get Numbering Template ID
                    NumberingTemplate();
                }
                // Built after the lookup, so it holds the template id just chosen.
                MakeNextNumberInfo(ref oDsNextNumberInfo, sErr);
                // With no template (id 0 or below) Generate is skipped, rsTransRefNo keeps its
                // incoming value, and no error is shown.
                if (iNumberingTemplateId > 0)
                {
                    iTranCode = objNumberGen.Generate(iNumberingTemplateId, "TEMPLATE", oDsNextNumberInfo, ref rsTransRefNo, ref sErr, dsPropertiesValues, ref oDsUpdateNumGenFlag, ref iSelectedTempl_id, false);
                    if (iTranCode == -1)
                    {
                        throw new System.Exception(sErr);
                    } 
                }
            }
            catch (Exception err)
            {
                // An exception with empty message text is logged without showing a message box.
                if (err.Message.Length > 0)
                    MessageBox.Show(err.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                try
                {
                    oTools.ErrorLog(err.ToString(), err.Message, "generateTransNo", Name, "Transmittal");
                }
                catch { }
               
            }
        }

        /// <summary>
        /// Builds a one-row NEXT_NO_INFO table with ORDER_ID, TRANS_TYPE_CODE and NUM_TEMPLATE_ID
        /// for Generate. It replaces the table with an empty DataSet when txtON.Tag is null or no
        /// template id has been chosen. Its columns have no declared type, so the values are held
        /// as strings.
        /// </summary>
        void MakeNextNumberInfo(ref DataSet oDsNextNumberInfo, String rsErr)
        {
            try
            {
                if (txtON.Tag != null && iNumberingTemplateId > 0)
                {
                    oDsNextNumberInfo = new DataSet();
                    oDsNextNumberInfo.Tables.Add("NEXT_NO_INFO");
                    oDsNextNumberInfo.Tables[0].Columns.Add("ORDER_ID");
                    oDsNextNumberInfo.Tables[0].Columns.Add("TRANS_TYPE_CODE");
                    oDsNextNumberInfo.Tables[0].Columns.Add("NUM_TEMPLATE_ID");
                    oDsNextNumberInfo.AcceptChanges();
                    DataRow oDataRow = oDsNextNumberInfo.Tables[0].NewRow();
                    // An empty order tag leaves ORDER_ID as DBNull. A non-numeric tag throws,
                    // which leaves the table without its row.
                    if (txtON.Tag != null && txtON.Tag.ToString() != String.Empty)
                        oDataRow["ORDER_ID"] = Convert.ToInt32(txtON.Tag.ToString());
                    oDataRow["TRANS_TYPE_CODE"] = txtTT.Tag;
                    if (iNumberingTemplateId > 0)
                        oDataRow["NUM_TEMPLATE_ID"] = iNumberingTemplateId;
                    oDsNextNumberInfo.Tables[0].Rows.Add(oDataRow);

                    oDsNextNumberInfo.AcceptChanges();
                }
                else
                {
                    oDsNextNumberInfo = new DataSet();
                }
            }
            catch (Exception err)
            {
                // rsErr is a value parameter, so this message does not reach the caller; the
                // failure is visible only through the error log.
                rsErr = err.Message;
                try
                {
                    oTools.ErrorLog(err.ToString(), err.Message, "MakeNextNumberInfo", Name, "Transmittal");
                }
                catch { }
            }

        }

     
    }
}
