/*
 * Collects custom characteristic values for a transmittal's project, its type, its documents and
 * its linked tasks, and supports circulation, printing, PDF and association work for the
 * transmittal form. The project, transmittal-type and document readers share one pattern. They
 * build a SELECT over a characteristic-details table from a field map, run it alongside a
 * list-of-values query and a SYS_CONFIG format query in one GetData call, and then overwrite
 * list-valued columns with comma-joined values in the configured display format. The task reader
 * runs only the first of those queries. The remaining helpers read copy counts, decrypted printer
 * settings and approval flags, raise PDF requests, add associations and build reset UPDATE
 * statements.
 */
#region NameSpaces
using System;
using System.Reflection.Emit;
using System.Windows.Forms;
using System.Data;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System.Management;
using System.Text;
using Microsoft.Win32;

using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraPrinting;

using SpreadsheetGear;
#endregion

namespace Transmittal
{
    public partial class frmTransmittal : System.Windows.Forms.Form
    {
        /// <summary>
        /// Fills oDtMapRet with one row of project characteristic values for the order iObjectId,
        /// with list-of-value fields replaced by their formatted text. oDTMap supplies TABLE_ID and
        /// FIELD_NAME per characteristic. The LOV query is keyed by the form's iTransmittalId, not
        /// by iObjectId. If GetData returns -1, oDtMapRet is left as the caller passed it.
        /// </summary>
        private void GetProjectCustomCharValues(DataTable oDTMap, ref DataTable oDtMapRet, int iObjectId, ref string rsErr)
        {
            string sCharId = string.Empty;
            string sTableIds = string.Empty;
            int iTableId = -1;
            string[] asQueries = new string[3];
            DataSet oDsTemp = new DataSet();
            int iRetVal = -1;

            try
            {
                foreach (DataRow oDrMap in oDTMap.Rows)
                {
                    // The join text is appended once for each run of equal consecutive TABLE_ID
                    // values; map rows with TABLE_ID 7, 7 add it once.
                    if (iTableId != Convert.ToInt32(oDrMap["TABLE_ID"].ToString()))
                    {
                        iTableId = Convert.ToInt32(oDrMap["TABLE_ID"].ToString());
                        sTableIds += " LEFT JOIN CUSTOM_PROJECT_CHAR_DETAILS ON ORDER_MASTER.ORDER_ID=CUSTOM_PROJECT_CHAR_DETAILS.OBJECT_ID AND CUSTOM_PROJECT_CHAR_DETAILS.OBJECT_TYPE=5 ";
                    }
                    // Builds the select list; FIELD_NAME values A and B give "
                    // CUSTOM_PROJECT_CHAR_DETAILS.A, CUSTOM_PROJECT_CHAR_DETAILS.B".
                    if (sCharId == string.Empty)
                        sCharId = " CUSTOM_PROJECT_CHAR_DETAILS." + oDrMap["FIELD_NAME"].ToString();
                    else
                        sCharId = sCharId + ", CUSTOM_PROJECT_CHAR_DETAILS." + oDrMap["FIELD_NAME"].ToString();
                }

                // Query 0 returns the stored characteristic columns for the order; later code
                // reads only its first row.
                asQueries[0] = "*,SELECT " + sCharId + " FROM ORDER_MASTER " + sTableIds +
                    " WHERE ORDER_MASTER.ORDER_ID=" + iObjectId.ToString() +
                    "  AND CUSTOM_PROJECT_CHAR_DETAILS.OBJECT_TYPE  = " + 5.ToString();

                // Query 1 lists every LOV selection, for project characteristics mapped into the
                // transmittal's template, with the value, the description and both combined orders
                // precomputed, so that any display format can be picked by column name.
                asQueries[1] = String.Format(@"*, SELECT CCM.CHAR_ID,COT.FIELD_NAME,COL.LOV_ID,CLM.LOV_VALUE
                ,CLM.LOV_DESCRIPTION,CLM.LOV_VALUE+'('+ CLM.LOV_DESCRIPTION+')' AS LOV_VAL_DESC
                ,CLM.LOV_DESCRIPTION,CLM.LOV_DESCRIPTION+'('+ CLM.LOV_VALUE+')' AS LOV_DESC_VAL
                 FROM TRANSMITTAL_MST TM
                INNER JOIN TRANSMITTAL_TYPE_MSTR TTM ON  TM.TRANS_TYPE_CODE=TTM.TRANS_CODE 
                INNER JOIN TRANSMITTAL_TEMPLATE_MAPPING TTMP ON TTMP.TEMPLATE_ID=TTM.TEMPLATE_ID
                INNER JOIN CUSTOM_CHAR_MSTR CCM ON TTMP.CHAR_ID=CCM.CHAR_ID AND CCM.LOV_TYPE=1
                INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CCM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = 5
                INNER JOIN CUSTOM_OBJECT_CHAR_LOV_VALUES COL ON COL.OBJECT_ID=TM.PROJECT_ID AND COL.OBJECT_TYPE=5 AND COL.CHAR_ID=TTMP.CHAR_ID
                INNER JOIN CUSTOM_LOV_MSTR CLM ON CLM.CHAR_ID=COL.CHAR_ID  AND CLM.LOV_ID=COL.LOV_ID
                WHERE TM.TRANS_ID={0}  AND  TTMP.CUSTOM_PROPERTY=1 and TTMP.CHAR_OBJ_TYPE=5",
                                                     iTransmittalId);

                asQueries[2] = "*, SELECT FORMAT_CUST_LOV FROM SYS_CONFIG";

                // The results are read by position: Tables[0], [1] and [2] are taken as the
                // answers to asQueries[0], [1] and [2].
                iRetVal = oTools.GetData(oTools.Native, asQueries, ref oDsTemp, ref rsErr);


                if (iRetVal != -1)
                {
                    string sLOV_FormatField = string.Empty;
                    string sFieldName = string.Empty;
                    // FORMAT_CUST_LOV chooses the column shown: 1 gives the description, 2 gives
                    // "value(description)", 3 gives "description(value)", and any other value or a
                    // missing SYS_CONFIG row keeps the plain value.
                    sLOV_FormatField = "LOV_VALUE"; //Default

                    if (oDsTemp != null && oDsTemp.Tables.Count > 2 && oDsTemp.Tables[2].Rows.Count > 0)
                    {
                        int iCustLOVDsp = oTools.ConvertToInt(oDsTemp.Tables[2].Rows[0]["FORMAT_CUST_LOV"].ToString());

                        if (iCustLOVDsp == 1)
                        {
                            sLOV_FormatField = "LOV_DESCRIPTION";
                        }
                        else if (iCustLOVDsp == 2)
                        {
                            sLOV_FormatField = "LOV_VAL_DESC";
                        }
                        else if (iCustLOVDsp == 3)
                        {
                            sLOV_FormatField = "LOV_DESC_VAL";
                        }
                    }

                    // Substitution runs only when both the characteristic row and at least one LOV
                    // row exist; otherwise table 0 is returned with its raw values.
                    if (oDsTemp != null && oDsTemp.Tables.Count > 1 && oDsTemp.Tables[0].Rows.Count > 0 && oDsTemp.Tables[1].Rows.Count > 0)
                    {
                        DataRow[] drTemp = null;
                        string sValue = string.Empty;
                        // Each result column is matched by name against FIELD_NAME in the LOV
                        // rows. A column with two selections "X" and "Y" becomes "X,Y" in the
                        // plain value format, and columns without LOV rows keep their stored
                        // value.
                        for (int iColCounter = 0; iColCounter < oDsTemp.Tables[0].Columns.Count; iColCounter++)
                        {
                            sValue = string.Empty;
                            sFieldName = oDsTemp.Tables[0].Columns[iColCounter].ColumnName;

                            drTemp = oDsTemp.Tables[1].Select("FIELD_NAME='" + sFieldName + "'");
                            if (drTemp.Length > 0)
                            {
                                for (int iLoopCounter = 0; iLoopCounter < drTemp.Length; iLoopCounter++)
                                {
                                    // A comma is added only once sValue holds non-blank text, so
                                    // an empty first value does not produce a leading comma.
                                    if (sValue.Trim().Length > 0)
                                    {
                                        sValue += ",";
                                    }
                                    sValue += drTemp[iLoopCounter][sLOV_FormatField]?.ToString();
                                }
                                oDsTemp.Tables[0].Rows[0][sFieldName] = sValue;
                            }
                        }
                        // Accepting changes marks the substituted values as unchanged, so the
                        // returned table carries no pending edits.
                        oDsTemp.Tables[0].AcceptChanges();
                    }
                    // Table 0 is handed back whenever GetData succeeded, even when it has no rows.
                    if (oDsTemp != null && oDsTemp.Tables.Count > 0)
                        oDtMapRet = oDsTemp.Tables[0];
                }
            }
            catch (Exception ex)
            {
                // An exception is only logged: rsErr is not set here and oDtMapRet keeps its
                // incoming value.
                oTools.ErrorLog(ex.ToString(), ex.Message, "GetProjectCustomCharValues", this.Name, "Transmittal");
            }
        }

        /// <summary>
        /// Same flow as GetProjectCustomCharValues, but it reads CUSTOM_TRANSMITTAL_CHAR_DETAILS
        /// with object type 13 for the form's iTransmittalId. Its LOV query keeps the
        /// template-mapping rows with CHAR_OBJ_TYPE 23 and links characteristics and values with
        /// object type 13, as written.
        /// </summary>
        private void GetTransTypeCustomCharValues(DataTable oDTMap, ref DataTable oDtMapRet, ref string rsErr)
        {
            string sCharId = string.Empty;
            string sTableIds = string.Empty;
            int iTableId = -1;
            string[] asQueries = new string[3];
            DataSet oDsTemp = new DataSet();
            int iRetVal = -1;
            try
            {
                foreach (DataRow oDrMap in oDTMap.Rows)
                {
                    // One join clause per run of equal consecutive TABLE_ID values, as in the
                    // project reader.
                    if (iTableId != Convert.ToInt32(oDrMap["TABLE_ID"].ToString()))
                    {
                        iTableId = Convert.ToInt32(oDrMap["TABLE_ID"].ToString());
                        sTableIds += " LEFT JOIN CUSTOM_TRANSMITTAL_CHAR_DETAILS ON TRANSMITTAL_MST.TRANS_ID=CUSTOM_TRANSMITTAL_CHAR_DETAILS.OBJECT_ID AND CUSTOM_TRANSMITTAL_CHAR_DETAILS.OBJECT_TYPE=13 ";
                    }
                    if (sCharId == string.Empty)
                        sCharId = " CUSTOM_TRANSMITTAL_CHAR_DETAILS." + oDrMap["FIELD_NAME"].ToString();
                    else
                        sCharId = sCharId + ", CUSTOM_TRANSMITTAL_CHAR_DETAILS." + oDrMap["FIELD_NAME"].ToString();
                }

                // Both the main row and the LOV rows are keyed by iTransmittalId, so this method
                // takes no object id parameter.
                asQueries[0] = "*,SELECT " + sCharId + " FROM TRANSMITTAL_MST " + sTableIds +
                    " WHERE TRANSMITTAL_MST.TRANS_ID=" + iTransmittalId.ToString() +
                    " AND CUSTOM_TRANSMITTAL_CHAR_DETAILS.OBJECT_TYPE = " + 13.ToString();


                asQueries[1] = String.Format(@"*,SELECT CCM.CHAR_ID,COT.FIELD_NAME,COL.LOV_ID,CLM.LOV_VALUE
                ,CLM.LOV_DESCRIPTION,CLM.LOV_VALUE+'('+ CLM.LOV_DESCRIPTION+')' AS LOV_VAL_DESC
                ,CLM.LOV_DESCRIPTION,CLM.LOV_DESCRIPTION+'('+ CLM.LOV_VALUE+')' AS LOV_DESC_VAL
                 FROM TRANSMITTAL_MST TM
                INNER JOIN TRANSMITTAL_TYPE_MSTR TTM ON  TM.TRANS_TYPE_CODE=TTM.TRANS_CODE 
                INNER JOIN TRANSMITTAL_TEMPLATE_MAPPING TTMP ON TTMP.TEMPLATE_ID=TTM.TEMPLATE_ID
                INNER JOIN CUSTOM_CHAR_MSTR CCM ON TTMP.CHAR_ID=CCM.CHAR_ID AND CCM.LOV_TYPE=1
                INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CCM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = 13
                INNER JOIN CUSTOM_OBJECT_CHAR_LOV_VALUES COL ON COL.OBJECT_ID=TM.TRANS_ID AND COL.OBJECT_TYPE=13 AND COL.CHAR_ID=TTMP.CHAR_ID
                INNER JOIN CUSTOM_LOV_MSTR CLM ON CLM.CHAR_ID=COL.CHAR_ID  AND CLM.LOV_ID=COL.LOV_ID
                WHERE TM.TRANS_ID={0}  AND  TTMP.CUSTOM_PROPERTY=1 and TTMP.CHAR_OBJ_TYPE=23 ",
                                                     iTransmittalId);


                asQueries[2] = "*, SELECT FORMAT_CUST_LOV FROM SYS_CONFIG";

                iRetVal = oTools.GetData(oTools.Native, asQueries, ref oDsTemp, ref rsErr);
                // On -1 from GetData, oDtMapRet is left untouched and rsErr carries whatever
                // GetData wrote.
                if (iRetVal != -1)
                {
                    string sLOV_FormatField = string.Empty;
                    string sFieldName = string.Empty;
                    sLOV_FormatField = "LOV_VALUE"; //Default

                    // Same FORMAT_CUST_LOV mapping: 1 description, 2 value(description), 3
                    // description(value), otherwise the value.
                    if (oDsTemp != null && oDsTemp.Tables.Count > 2 && oDsTemp.Tables[2].Rows.Count > 0)
                    {
                        int iCustLOVDsp = oTools.ConvertToInt(oDsTemp.Tables[2].Rows[0]["FORMAT_CUST_LOV"].ToString());

                        if (iCustLOVDsp == 1)
                        {
                            sLOV_FormatField = "LOV_DESCRIPTION";
                        }
                        else if (iCustLOVDsp == 2)
                        {
                            sLOV_FormatField = "LOV_VAL_DESC";
                        }
                        else if (iCustLOVDsp == 3)
                        {
                            sLOV_FormatField = "LOV_DESC_VAL";
                        }
                    }

                    if (oDsTemp != null && oDsTemp.Tables.Count > 1 && oDsTemp.Tables[0].Rows.Count > 0 && oDsTemp.Tables[1].Rows.Count > 0)
                    {
                        DataRow[] drTemp = null;
                        string sValue = string.Empty;
                        // Only row 0 is rewritten, since the query returns the single
                        // transmittal's row.
                        for (int iColCounter = 0; iColCounter < oDsTemp.Tables[0].Columns.Count; iColCounter++)
                        {
                            sValue = string.Empty;
                            sFieldName = oDsTemp.Tables[0].Columns[iColCounter].ColumnName;

                            drTemp = oDsTemp.Tables[1].Select("FIELD_NAME='" + sFieldName + "'");
                            if (drTemp.Length > 0)
                            {
                                for (int iLoopCounter = 0; iLoopCounter < drTemp.Length; iLoopCounter++)
                                {
                                    if (sValue.Trim().Length > 0)
                                    {
                                        sValue += ",";
                                    }
                                    sValue += drTemp[iLoopCounter][sLOV_FormatField]?.ToString();
                                }
                                oDsTemp.Tables[0].Rows[0][sFieldName] = sValue;
                            }
                        }
                        oDsTemp.Tables[0].AcceptChanges();
                    }
                    if (oDsTemp != null && oDsTemp.Tables.Count > 0)
                        oDtMapRet = oDsTemp.Tables[0];
                }
            }
            catch (Exception ex)
            {
                // Logging is wrapped in its own try, so a failure while logging is discarded and
                // cannot escape the handler.
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "GetTransTypeCustomCharValues", this.Name, "Transmittal");
                }
                catch { }
            }
        }

        /// <summary>
        /// Returns one row per document in oDtDocs, with each document's characteristic values
        /// taken at its current internal revision and list fields replaced by formatted LOV text.
        /// Unlike the two readers above, this method has no try block, so exceptions from parsing
        /// TABLE_ID, GetData or the row filters reach the caller.
        /// </summary>
        private void GetDocCustomCharValues(DataTable oDTMap, ref DataTable oDtMapRet, DataTable oDtDocs, ref string rsErr)
        {
            string sCharId = string.Empty;
            string sTableIds = string.Empty;
            int iTableId = -1;
            string[] asQueries = new string[3];
            DataSet oDsTemp = new DataSet();
            int iRetVal = -1;

            string sIDOC_IDs = string.Empty;
            // Joins the document ids into an IN list; rows with IDOC_ID 12 and 15 give "12,15".
            foreach (DataRow oDR in oDtDocs.Rows)
            {
                if (sIDOC_IDs == string.Empty)
                    sIDOC_IDs = oDR["IDOC_ID"].ToString();
                else
                    sIDOC_IDs = sIDOC_IDs + "," + oDR["IDOC_ID"].ToString();
            }


            foreach (DataRow oDrMap in oDTMap.Rows)
            {
                if (iTableId != Convert.ToInt32(oDrMap["TABLE_ID"].ToString()))
                {
                    iTableId = Convert.ToInt32(oDrMap["TABLE_ID"].ToString());
                    // Matching OBJECT_REV_NO against DOC_INFO.INT_REV_NO picks the characteristic
                    // values stored for the document's current internal revision.
                    sTableIds += " LEFT JOIN CUSTOM_DOC_CHAR_DETAILS ON DOC_INFO.IDOC_ID=CUSTOM_DOC_CHAR_DETAILS.OBJECT_ID AND CUSTOM_DOC_CHAR_DETAILS.OBJECT_TYPE=0  AND DOC_INFO.INT_REV_NO = CUSTOM_DOC_CHAR_DETAILS.OBJECT_REV_NO  AND CUSTOM_DOC_CHAR_DETAILS.OBJECT_TYPE = 0";
                }
                if (sCharId == string.Empty)
                    sCharId = " CUSTOM_DOC_CHAR_DETAILS." + oDrMap["FIELD_NAME"].ToString();
                else
                    sCharId = sCharId + ", CUSTOM_DOC_CHAR_DETAILS." + oDrMap["FIELD_NAME"].ToString();
            }

            // IDOC_ID is selected first so that each result row can be paired with its own LOV
            // rows in the loop below.
            asQueries[0] = "*,SELECT DOC_INFO.IDOC_ID," + sCharId + " FROM DOC_INFO " + sTableIds +
                " WHERE DOC_INFO.IDOC_ID in (" + sIDOC_IDs + ")";

            // The LOV rows cover every document in the transmittal's TRANS_DOC_DET. They are
            // ordered by IDOC_ID and then LOV_VALUE, so the joined text for each field lists its
            // selections in value order.
            asQueries[1] = string.Format(@"*,
                        SELECT TD.IDOC_ID,CCM.CHAR_ID,COT.FIELD_NAME,COL.LOV_ID,CLM.LOV_VALUE
                        ,CLM.LOV_DESCRIPTION,CLM.LOV_VALUE+'('+ CLM.LOV_DESCRIPTION+')' AS LOV_VAL_DESC
                        ,CLM.LOV_DESCRIPTION,CLM.LOV_DESCRIPTION+'('+ CLM.LOV_VALUE+')' AS LOV_DESC_VAL
                         FROM TRANSMITTAL_MST TM
                        inner join TRANS_DOC_DET TD ON TD.TRANS_ID=TM.TRANS_ID
                        INNER JOIN TRANSMITTAL_TYPE_MSTR TTM ON  TM.TRANS_TYPE_CODE=TTM.TRANS_CODE 
                        INNER JOIN TRANSMITTAL_TEMPLATE_MAPPING TTMP ON TTMP.TEMPLATE_ID=TTM.TEMPLATE_ID  and TTMP.CHAR_OBJ_TYPE=0 AND  TTMP.CUSTOM_PROPERTY=1
                        INNER JOIN CUSTOM_CHAR_MSTR CCM ON TTMP.CHAR_ID=CCM.CHAR_ID AND CCM.LOV_TYPE=1
                        INNER JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CCM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = 0
                        INNER JOIN CUSTOM_OBJECT_CHAR_LOV_VALUES COL ON COL.OBJECT_ID=TD.IDOC_ID AND COL.OBJECT_TYPE=0
			                        AND COL.CHAR_ID=TTMP.CHAR_ID
                        INNER JOIN CUSTOM_LOV_MSTR CLM ON CLM.CHAR_ID=COL.CHAR_ID  AND CLM.LOV_ID=COL.LOV_ID
                        WHERE TM.TRANS_ID={0}  
                        ORDER BY TD.IDOC_ID, CLM.LOV_VALUE",
                                                     iTransmittalId);

            asQueries[2] = "*, SELECT FORMAT_CUST_LOV FROM SYS_CONFIG";
            iRetVal = oTools.GetData(oTools.Native, asQueries, ref oDsTemp, ref rsErr);
            if (iRetVal != -1)
            {
                string sLOV_FormatField = string.Empty;
                string sFieldName = string.Empty;
                sLOV_FormatField = "LOV_VALUE"; //Default

                if (oDsTemp != null && oDsTemp.Tables.Count > 2 && oDsTemp.Tables[2].Rows.Count > 0)
                {
                    int iCustLOVDsp = oTools.ConvertToInt(oDsTemp.Tables[2].Rows[0]["FORMAT_CUST_LOV"].ToString());

                    if (iCustLOVDsp == 1)
                    {
                        sLOV_FormatField = "LOV_DESCRIPTION";
                    }
                    else if (iCustLOVDsp == 2)
                    {
                        sLOV_FormatField = "LOV_VAL_DESC";
                    }
                    else if (iCustLOVDsp == 3)
                    {
                        sLOV_FormatField = "LOV_DESC_VAL";
                    }
                }

                if (oDsTemp != null && oDsTemp.Tables.Count > 1 && oDsTemp.Tables[0].Rows.Count > 0 && oDsTemp.Tables[1].Rows.Count > 0)
                {
                    DataRow[] drTemp = null;
                    string sValue = string.Empty;
                    // Every row and column pair is checked. Document 12 with field F1 selecting X
                    // and Y gets "X,Y" in F1, while document 15 with no selections for F1 keeps
                    // its stored value.
                    for (int iRowCounter = 0; iRowCounter < oDsTemp.Tables[0].Rows.Count; iRowCounter++)
                    {
                        for (int iColCounter = 0; iColCounter < oDsTemp.Tables[0].Columns.Count; iColCounter++)
                        {
                            sValue = string.Empty;
                            sFieldName = oDsTemp.Tables[0].Columns[iColCounter].ColumnName;

                            // IDOC_ID is placed unquoted in the filter expression, so the row
                            // filter compares it as a number.
                            drTemp = oDsTemp.Tables[1].Select("IDOC_ID=" + oDsTemp.Tables[0].Rows[iRowCounter]["IDOC_ID"].ToString() + " AND FIELD_NAME='" + sFieldName + "'");
                            if (drTemp.Length > 0)
                            {
                                for (int iLoopCounter = 0; iLoopCounter < drTemp.Length; iLoopCounter++)
                                {
                                    if (sValue.Trim().Length > 0)
                                    {
                                        sValue += ",";
                                    }
                                    sValue += drTemp[iLoopCounter][sLOV_FormatField]?.ToString();
                                }
                                oDsTemp.Tables[0].Rows[iRowCounter][sFieldName] = sValue;
                            }
                        }
                    }
                    oDsTemp.Tables[0].AcceptChanges();
                }
                if (oDsTemp != null && oDsTemp.Tables.Count > 0)
                    oDtMapRet = oDsTemp.Tables[0];
            }
        }

        /// <summary>
        /// Returns one row per task-to-document link for the documents in oDtDocs: the document id,
        /// aliased IDOC_ID, the TASK_ID and the task's characteristic columns at the revision held
        /// in WBS_DETAILS. A document linked to two tasks yields two rows. No LOV formatting is
        /// applied, so values come back as stored.
        /// </summary>
        private void GetTaskCustomCharValues(DataTable oDTMap, ref DataTable oDtMapRet, DataTable oDtDocs, ref string rsErr)
        {
            string sCharId = string.Empty;
            string sTableIds = string.Empty;
            int iTableId = -1;
            string[] asQueries = new string[1];
            DataSet oDsTemp = new DataSet();
            int iRetVal = -1;

            string sTASK_IDs = string.Empty;
            string sIDOC_IDs = string.Empty;

            try
            {
                foreach (DataRow oDR in oDtDocs.Rows)
                {
                    if (sIDOC_IDs == string.Empty)
                        sIDOC_IDs = oDR["IDOC_ID"].ToString();
                    else
                        sIDOC_IDs = sIDOC_IDs + "," + oDR["IDOC_ID"].ToString();
                }
                foreach (DataRow oDrMap in oDTMap.Rows)
                {
                    if (iTableId != Convert.ToInt32(oDrMap["TABLE_ID"].ToString()))
                    {
                        iTableId = Convert.ToInt32(oDrMap["TABLE_ID"].ToString());
                        // The join uses WD.TASK_REVNO, so the values come from the task revision
                        // recorded in WBS_DETAILS.
                        sTableIds += " LEFT JOIN CUSTOM_TASK_CHAR_DETAILS ON WD.TASK_ID = CUSTOM_TASK_CHAR_DETAILS.OBJECT_ID AND WD.TASK_REVNO  = CUSTOM_TASK_CHAR_DETAILS.OBJECT_REV_NO AND CUSTOM_TASK_CHAR_DETAILS.OBJECT_TYPE =1";
                    }
                    if (sCharId == string.Empty)
                        sCharId = " CUSTOM_TASK_CHAR_DETAILS." + oDrMap["FIELD_NAME"].ToString();
                    else
                        sCharId = sCharId + ", CUSTOM_TASK_CHAR_DETAILS." + oDrMap["FIELD_NAME"].ToString();
                }
                // The WBS_OBJECTS join is appended after the characteristic joins. Its alias WO
                // supplies both the returned IDOC_ID and the filter on document ids.
                sTableIds += " INNER JOIN WBS_OBJECTS WO ON WO.TASK_ID = WD.TASK_ID AND WO.LINK_TYPE = 0 AND WO.OBJECT_TYPE = 0";
                asQueries[0] = "*,SELECT WO.OBJECT_ID AS IDOC_ID,WD.TASK_ID," + sCharId + " FROM WBS_DETAILS WD " + sTableIds +
                    " WHERE WO.OBJECT_ID IN (" + sIDOC_IDs + ")";

                // Only one query is sent, so only Tables[0] is expected back.
                iRetVal = oTools.GetData(oTools.Native, asQueries, ref oDsTemp, ref rsErr);
                if (iRetVal != -1)
                {
                    if (oDsTemp != null && oDsTemp.Tables.Count > 0)
                        oDtMapRet = oDsTemp.Tables[0];
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "GetTaskCustomCharValues", this.Name, "Transmittal");
                }
                catch { }
            }
        }

        /// <summary>
        /// Reads REV_REQ_EXT_AGENCY_DOCS for one order, transmittal type code and numbering
        /// template into iImpDocAprl. iImpDocAprl stays -1 when the query fails, finds no row or
        /// finds an empty value. The return value is GetData's result, or -1 after an exception,
        /// when rsErr holds the message.
        /// </summary>
        private int GetImplementDocApproval(int iOrderId, string sTrnTypeCode, int iNumTmplId, ref int iImpDocAprl, ref string rsErr)
        {
            string[] asQueries = new string[1];
            int iRetVal = -1;
            DataSet oDsTemp = new DataSet();
            iImpDocAprl = -1;
            try
            {
                // The type code goes through CompileSQL and is written as an N'' literal so that
                // Unicode codes compare as Unicode strings.
                asQueries[0] = "*,select REV_REQ_EXT_AGENCY_DOCS" +
                    " from ORDER_TRANSMITTAL_TYPES" +
                    " where ORDER_ID=" + iOrderId.ToString() +
                    " and TRANS_TYPE_CODE= N'" + oTools.CompileSQL(sTrnTypeCode.ToString()) + "'" +
                    " and NUM_TEMPLATE_ID=" + iNumTmplId.ToString();
                iRetVal = oTools.GetData(oTools.Native, asQueries, ref oDsTemp, ref rsErr);
                if (iRetVal != -1)
                {
                    if (oDsTemp != null && oDsTemp.Tables.Count > 0
                        && oDsTemp.Tables[0].Rows.Count > 0
                        && oDsTemp.Tables[0].Rows[0]["REV_REQ_EXT_AGENCY_DOCS"].ToString() != string.Empty)
                    {
                        // A non-numeric value makes Convert.ToInt32 throw, which the catch turns
                        // into a -1 return with rsErr set.
                        iImpDocAprl = Convert.ToInt32(oDsTemp.Tables[0].Rows[0]["REV_REQ_EXT_AGENCY_DOCS"].ToString());
                    }
                }
            }
            catch (Exception e)
            {
                rsErr = e.Message;
                iRetVal = -1;
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", this.Name, "Transmittal");
                }
                catch { }
            }
            finally
            {
                // Clears the local references; callers receive nothing from these objects.
                oDsTemp = null;
                asQueries = null;
            }
            return iRetVal;
        }

        /// <summary>
        /// Fills NO_OF_COPIES in the recipient table, oDsLoginNames.Tables[0], from the counts
        /// saved for the transmittal in TRANS_TO_CC_DL_DET. It matches each row's LOGIN_NAME
        /// against the saved user_id. Every failure is silent except a GetData failure, which shows
        /// a message box.
        /// </summary>
        private void FillCirculationNumber(ref DataSet oDsLoginNames)
        {
            int iTransid = 0;
            try
            {
                // TryParse leaves iTransid at 0 when the tag is null, empty or not a number.
                int.TryParse(txtTN.Tag?.ToString(), out iTransid);
                if (!(oDsLoginNames != null && oDsLoginNames.Tables.Count >= 1 && oDsLoginNames.Tables[0].Rows.Count >= 1)) return;
                // iCreateFrmTransId is used only when the transmittal number box has no tag, so a
                // saved transmittal's own id takes precedence.
                if ((txtTN.Tag == null || txtTN.Tag.ToString() == "") && this.iCreateFrmTransId > 0)
                {
                    iTransid = this.iCreateFrmTransId;
                }
                // Without either id there is no saved transmittal to read counts from, so the
                // method stops.
                if ((txtTN.Tag == null || txtTN.Tag.ToString() == "") && !(iTransid > 0)) return;

                DataSet dsCount;
                int iRetVal;
                string sErrMsg;
                string[] sQueries;

                if (oDsLoginNames != null && oDsLoginNames.Tables.Count > 0
                    && oDsLoginNames.Tables[0].Rows.Count > 0)
                {
                    // If any recipient row already has NO_OF_COPIES, the method returns so that
                    // counts already in the table are not overwritten.
                    DataRow[] drTemp = oDsLoginNames.Tables[0].Select("NO_OF_COPIES IS NOT NULL");
                    if (drTemp != null && drTemp.Length > 0)
                    {
                        return;
                    }
                }

                dsCount = new DataSet();
                iRetVal = -1;
                sErrMsg = string.Empty;
                // One query per recipient row, so result table i is read as the answer for row i.
                sQueries = new string[oDsLoginNames.Tables[0].Rows.Count];
                for (int x = 0; x <= oDsLoginNames.Tables[0].Rows.Count - 1; x++)
                {
                    sQueries[x] = "*,SELECT NO_OF_COPIES FROM TRANS_TO_CC_DL_DET WHERE TRANS_ID=" + iTransid + " and TRANS_TO_CC_DL_DET.user_id= N'" + oTools.CompileSQL(Convert.ToString(oDsLoginNames.Tables[0].Rows[x]["LOGIN_NAME"])) + "'";
                }

                iRetVal = oTools.GetData(oTools.Native, sQueries, ref dsCount, ref sErrMsg);
                if (iRetVal == -1)
                {
                    MessageBox.Show(
                        WMsg.MsgManager.GetMessage("M_514"),
                    oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                if (dsCount != null && dsCount.Tables.Count !=0)
                {
                    // Only the first result table is tested here; if it has no rows, the method
                    // ends before filling any row.
                    if (dsCount.Tables[0].Rows.Count == 0)
                    {
                        return;
                    }
                    else
                    {
                        for (int i = 0; i < oDsLoginNames.Tables[0].Rows.Count; i++)
                        {
                            // A recipient with a saved count receives its first row's value as a
                            // string, and rows without one keep their null.
                            if (dsCount.Tables[i].Rows.Count > 0)
                            oDsLoginNames.Tables[0].Rows[i]["NO_OF_COPIES"] = dsCount.Tables[i].Rows[0]["NO_OF_COPIES"].ToString();
                        }
                        // Accepting changes keeps the loaded counts from appearing as user edits.
                        oDsLoginNames.AcceptChanges();
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Reads the encrypted PRINTER_NAME and PORT_NAME entries of the PRINTER_SETTINGS section
        /// in the configuration XML beside the executable, and decrypts them into the ref
        /// parameters. The return is 1 unless an exception occurs; the codes from the individual
        /// reads and decrypts are not consulted.
        /// </summary>
        private int GetPrinterSettings(ref string sPrinterName, ref string sPortName, ref string rsErr)
        {
            int iRetVal = -1;
            int iNodeCount = 0;
            string sPath = string.Empty;
            string sP = string.Empty;
            string sPo = string.Empty;
            try
            {
                sPath = Application.StartupPath;
                // Adds a trailing backslash when missing, so "C:\App" becomes "C:\App\" before the
                // file name is appended.
                if (!sPath[sPath.Length - 1].ToString().Equals("\\"))
                {
                    sPath = sPath + "\\";
                }
                sPath = sPath + "WrenchConfig.xml";
                iRetVal = Shared.Manager.ReadData("PRINTER_SETTINGS", "PRINTER_NAME", ref sP, sPath, ref rsErr);
                iRetVal = Shared.Manager.ReadData("PRINTER_SETTINGS", "PORT_NAME", ref sPo, sPath, ref rsErr);
                iRetVal = Shared.Cryptography.Decrypt_String(sP, ref sPrinterName, ref rsErr);
                iRetVal = Shared.Cryptography.Decrypt_String(sPo, ref sPortName, ref rsErr);
                // Removes NUL characters left in the decrypted text, so the names can be compared
                // and displayed as plain strings.
                sPrinterName = sPrinterName.Replace("\0", "");
                sPortName = sPortName.Replace("\0", "");
                iRetVal = 1;
            }
            catch (Exception ex)
            {
                iRetVal = -1;
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                }
                catch { }
            }
            return iRetVal;
        }
        /// <summary>
        /// Prepares the document table for PDF generation and raises a PDF request for the
        /// transmittal whose id is in txtTN.Tag. It also resets the form's sPrinterName, sPortName
        /// and oDsPdfDetails fields. It returns 1 when RaisePDFRequest returns 1. It returns -1
        /// with message M_5913 plus the request's error on any other result, and -1 with the
        /// exception message when something throws. A null or table-less dataset returns -1 without
        /// setting rsErr.
        /// </summary>
        private int AutoAttachSpector(ref DataSet odsDocDetails, ref string rsErr)
        {
            int iRetVal = -1;
            sPrinterName = string.Empty;
            sPortName = string.Empty;
            DataSet oDSXMLDetRequest = new DataSet();
            Document.DocumentTools oDocumentTools = new Document.DocumentTools(ref oTools);
            Utilities.DocumentTools oUtlDocTools = new Utilities.DocumentTools(ref oTools);
            int iPdfRetVal = 0;
            oDsPdfDetails = new DataSet();
            DataRow[] drPdfPath = null;
            try
            {
                try
                {
                    if (odsDocDetails != null && odsDocDetails.Tables.Count > 0)
                    {
                        //DO NOT USE IMPORT DATAROW ON DATASET OR DATATABLE FILLED WITH SQL QUERY
                        if (odsDocDetails != null && odsDocDetails.Tables.Count > 0)
                        {
                            // Each column is added only when missing, so calling this again on the
                            // same dataset does not fail on duplicate column names.
                            if (!odsDocDetails.Tables[0].Columns.Contains("FILE_ID"))
                                odsDocDetails.Tables[0].Columns.Add("FILE_ID", typeof(Int32));
                            if (!odsDocDetails.Tables[0].Columns.Contains("DOC_FILE_PATH"))
                                odsDocDetails.Tables[0].Columns.Add("DOC_FILE_PATH", typeof(String));
                            if (!odsDocDetails.Tables[0].Columns.Contains("QUEUE_ID"))
                                odsDocDetails.Tables[0].Columns.Add("QUEUE_ID", typeof(Int32));
                            if (!odsDocDetails.Tables[0].Columns.Contains("IS_MAIN"))
                                odsDocDetails.Tables[0].Columns.Add("IS_MAIN", typeof(Int32));
                            if (!odsDocDetails.Tables[0].Columns.Contains("OUTPUT_PDF_PATH"))
                                odsDocDetails.Tables[0].Columns.Add("OUTPUT_PDF_PATH", typeof(String));
                            if (!odsDocDetails.Tables[0].Columns.Contains("PUBLISH_SERV_ID"))
                                odsDocDetails.Tables[0].Columns.Add("PUBLISH_SERV_ID", typeof(Int32));
                            if (!odsDocDetails.Tables[0].Columns.Contains("SERVER_ID"))
                                odsDocDetails.Tables[0].Columns.Add("SERVER_ID", typeof(Int32));
                            if (!odsDocDetails.Tables[0].Columns.Contains("PUBLISH_SERVER_URL"))
                                odsDocDetails.Tables[0].Columns.Add("PUBLISH_SERVER_URL", typeof(String));
                            if (!odsDocDetails.Tables[0].Columns.Contains("LOGIN_NAME"))
                                odsDocDetails.Tables[0].Columns.Add("LOGIN_NAME", typeof(String));
                            if (!odsDocDetails.Tables[0].Columns.Contains("STATUS"))
                                odsDocDetails.Tables[0].Columns.Add("STATUS", typeof(Int32));

                            // DOC_REV_NO is created as an expression column over INT_REV_NO, so it
                            // always mirrors the internal revision and cannot be set on its own.
                            if(odsDocDetails.Tables[0].Columns.Contains("INT_REV_NO"))
                            {
		                        if(!odsDocDetails.Tables[0].Columns.Contains("DOC_REV_NO"))
                                    odsDocDetails.Tables[0].Columns.Add("DOC_REV_NO", typeof(Int32), "INT_REV_NO"); //added for template functionality

                            }

                           
                            // Accepting changes after the schema additions leaves the rows
                            // unmodified before they are passed on.
                            odsDocDetails.Tables[0].AcceptChanges();      
                      }
                        DataSet oDSUniTmp = new DataSet();

                        string sRPdfErr = string.Empty;
                        // Convert.ToInt32 throws when the tag is null or not numeric; the inner
                        // catch then returns -1 with the exception message.
                        int iRPdfRet = oUtlDocTools.RaisePDFRequest(ref odsDocDetails, ref oDSUniTmp, 0, Convert.ToInt32(txtTN.Tag.ToString()), ref sRPdfErr);
                        if (iRPdfRet == 1)
                            iRetVal = 1;
                        else
                        {
                            rsErr = WMsg.MsgManager.GetMessage("M_5913") + sRPdfErr;
                            iRetVal = -1;
                        }
                    }
                }
                catch (Exception ex)
                {
                    rsErr = ex.Message;
                    iRetVal = -1;
                    try
                    {
                        oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name, "Transmittal");
                    }
                    catch { }
                }
            }
            finally
            {
                oDSXMLDetRequest = null;
            }
            return iRetVal;
        }
        /// <summary>
        /// Adds one association row of type 4 that links document viDocID at revision viRevisionNo,
        /// with version 0 and run and routing ids -1, and stores it with the file at
        /// sSpecterFilePath. Get_Associated supplies the dataset whose first table receives the
        /// row. A result other than 1 from Get_Associated, or below 1 from Add_Associated, becomes
        /// an exception whose message is returned in rsErr with -1.
        /// </summary>
        public int AddAssociatedSpecter(int viDocID, int viRevisionNo, string sSpecterFilePath, ref string rsErr)
        {
            Utilities.DocumentTools oDocument = new Utilities.DocumentTools(ref oTools);
            try
            {
                DataSet odsDocDetails = new DataSet();
                if (oDocument.Get_Associated(ref odsDocDetails, ref rsErr) != 1) throw new Exception(rsErr);

                DataRow odr = odsDocDetails.Tables[0].NewRow();
                odr["ASSOCIATION_TYPE"] = 4; odr["LINK_OBJECT_ID"] = viDocID; odr["LINK_OBJECT_REV_NO"] = viRevisionNo;
                odr["LINK_OBJECT_TYPE"] = "DOC";
                // The description records the login name, passed through CompileSQL, and the
                // current date in long format.
                odr["DESCRIPTION"] = "Auto attached by "+oTools.CompileSQL(oTools.LoginName) + " on "+ DateTime.Now.ToLongDateString();
                odr["LINK_OBJECT_VER_NO"] = 0; odr["RUN_ID"] = -1; odr["ROUTING_ID"] = -1; odr["ROUTING_SUB_ID"] = -1;

                odsDocDetails.Tables[0].Rows.Add(odr);
                // The new row is accepted before Add_Associated is called, so it is handed over as
                // an unchanged row rather than as a pending insert.
                odsDocDetails.AcceptChanges();

                if (oDocument.Add_Associated(sSpecterFilePath, ref odsDocDetails, ref rsErr) < 1) throw new Exception(rsErr);

                return 1;
            }
            catch (Exception e)
            {
                rsErr = e.Message;
                return -1;
            }
            finally
            {
                oDocument = null;
            }
        }

        /// <summary>
        /// Builds one UPDATE per grid document that clears REV_REQ, APP_STAT_CODE and CLIENT_REF
        /// and nulls RECIVE_BACK_ON, joining the statements with semicolons. Documents 12 and 15
        /// give "UPDATE ... WHERE IDOC_ID=12;UPDATE ... WHERE IDOC_ID=15;". When there are no rows,
        /// sRetnQuery stays empty and 1 is still returned. Any exception shows a message box, is
        /// logged and returns -1.
        /// </summary>
        private int GetUpdateQuery(bool bRelAgain, ref string sRetnQuery)
        {
            sRetnQuery = string.Empty;
            StringBuilder sbUpdateQuery = null;
            DataTable dtDocData = null;
            int iRetVal = -1;

            try
            {
                sbUpdateQuery = new StringBuilder();
                // The grid's data source must be a DataView; ToTable copies only the rows the view
                // currently exposes.
                dtDocData = ((DataView)gcTransDocs.DataSource).ToTable();

                if (dtDocData != null && dtDocData.Rows.Count > 0)
                {
                    // When releasing again, only rows flagged IS_NEWLY_ADDED=1 are reset, so
                    // documents already released keep their values; otherwise every row is reset.
                    if (bRelAgain) //For released documents
                    {
                        foreach (DataRow dr in dtDocData.Select("IS_NEWLY_ADDED=1"))
                        {
                            sbUpdateQuery.Append("UPDATE DOC_INFO SET REV_REQ='', APP_STAT_CODE='',CLIENT_REF='',RECIVE_BACK_ON=NULL WHERE IDOC_ID=" + dr["IDOC_ID"]?.ToString());
                            sbUpdateQuery.Append(";");
                        }
                    }
                    else
                    {
                        for (int intIndex = 0; intIndex < dtDocData.Rows.Count; intIndex++)
                        {
                            sbUpdateQuery.Append("UPDATE DOC_INFO SET REV_REQ='', APP_STAT_CODE='',CLIENT_REF='',RECIVE_BACK_ON=NULL WHERE IDOC_ID=" + dtDocData.Rows[intIndex]["IDOC_ID"]?.ToString());
                            sbUpdateQuery.Append(";");
                        }
                    }
                }
                if(sbUpdateQuery.Length > 0) sRetnQuery = sbUpdateQuery.ToString();
                iRetVal = 1;
            }
            catch (Exception e)
            {
                MsgBox(e.Message);
                try
                {
                    oTools.ErrorLog(e.ToString(), e.Message, "", this.Name, "Transmittal");
                }
                catch { }
            }
            return iRetVal;
        }
    }
}
