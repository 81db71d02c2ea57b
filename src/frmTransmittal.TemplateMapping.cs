/*
 * Produces a transmittal's cover file from its configured template and attaches that file to the
 * transmittal. The single method resolves the template id, runs one batch of seven SQL queries
 * into a DataSet, and then reshapes that DataSet. Recipient and vendor details are folded into the
 * header table, and previous-approval values and expected dates are filled into the document
 * table. Custom characteristic, task, document-summary and optional reference-document tables may
 * then be appended after the seven query results. The finished DataSet goes to a spreadsheet or
 * .doc/.docx mapping routine, chosen by the template file's extension and the user's header/footer
 * setting, and the resulting path is uploaded through cTrans.fileUpload; several form controls and
 * fields are read along the way, so they must already describe the same transmittal as iTrnId.
 */
using System;
using System.IO;

using System.Windows.Forms;
using System.Data;
using Utilities;
using DevExpress.XtraNavBar;
using DevExpress.XtraGrid.Columns;
using Nucleus_GateWay;
using Shared;
using static Shared.NucleusEnumerators;
using static Shared.NucleusEnumerators.Transmittal;
using static Shared.NucleusEnumerators.Document;
using System.Collections.Generic;
using DevExpress.XtraEditors;
using System.Text;
using System.Linq;
using System.Globalization;
using System.Threading.Tasks;
using System.Collections;
using System.Runtime.InteropServices;


namespace Transmittal
{
	public partial class frmTransmittal : System.Windows.Forms.Form
	{

        /// <summary>
        /// Returns -1 with rsErr set in any of these cases: no template is configured, a required
        /// query fails, the mapping routine returns -1, or an exception is thrown. Otherwise it
        /// returns the result of the attachment upload. iShowFile is only handed on to the mapping
        /// routine. sRetFielPath is passed to that routine by reference, and its value is then
        /// recorded as the attachment's ORIGINAL_F_NAME. iTrnId is concatenated as a number into
        /// every query that concerns this transmittal.
        /// </summary>
        private int TransmittalTemplateMapping(int iTrnId, int iShowFile, ref string sRetFielPath, ref string rsErr)
        {
            // oReturnDataSet is only filled near the end, with the current user's
            // ENABLE_HEADER_FOOTER value. oReturnDataTable is reused throughout as a detached copy
            // of whichever filtered view of the recipient or custom-property table is being
            // processed, and it is set to null before each reuse.
            DataSet oReturnDataSet = new DataSet();
            DataTable oReturnDataTable = null;

            // saMsg, saLevels, saOrder, saTrn, saNo and stp are query arrays for oTools.GetData.
            // Each element is one query string with the same leading prefix. The code reads the
            // results back as tables in element order, so a one-element array yields its rows in
            // Tables[0] of the target DataSet.
            string[] saMsg = new string[1];
            // stp holds the seven main queries, which run together. Afterwards the code reads
            // ds.Tables[0] as template mapping rows, [1] as the single transmittal header row, [2]
            // as document rows, [3] as TO/CC recipients, [4] as the TO-side vendor, [5] as
            // custom-property mappings and [6] as the template's INSERT_NEW_ROW flag. Reordering
            // stp would shift every table index used further down.
            string[] stp = new string[7];
            // The current user's name is embedded into the header query as the literal column
            // TRANSMITTAL_CREATOR_USER_NAME; it is not a value read from the transmittal row.
            string userName = oTools.UserName;
            DataSet dsExApps = new DataSet();
            // dsExApps later receives the reference-document coversheet setting. ds is used twice:
            // first for the template id lookup, then as the target of the seven-query batch. dstrd
            // receives the template's own sort fields.
            DataSet ds = new DataSet();
            string[] saTrn = new string[1];
            string[] saNo = new string[1];
            // strSortOrder is assembled from either the grid's sort or the template's sort fields
            // in the sorting block further down; it ends with a direction and a trailing comma
            // when filled.
            string strSortOrder = String.Empty;
            string strFieldName = String.Empty;
            // Stays -1 when the template lookup returns no row. The positive-id check below turns
            // that into the M_7215 error return, so the later queries never run with a template id
            // of -1 or 0.
            int iTempId = -1;
            int iRet = -1;
            // gc ends up holding the last sorted column of the document grid, or stays null when
            // the grid has no sort.
            DevExpress.XtraGrid.Columns.GridColumn gc = null;
            // This default applies when txtON.Tag is empty. If the tag holds text that is not an
            // integer, int.TryParse writes 0 instead, so the two cases differ: -2 for no tag, 0
            // for an unparsable one. Both fail the iOrderId > 0 test used for the coversheet
            // setting.
            int iOrderId = -2;
            // True means the document sort comes from the grid's sorted column. It is turned off
            // as soon as the template mapping defines at least one detail field with a positive
            // SORT_ORDER.
            bool bSort = true;
            DataSet dstrd = new DataSet();
            // Receives the transmittal status from GetTransmittalStatus. The status selects which
            // of the two document queries is built.
            int iint = -1;


            // Every step, including the early M_7215 returns and the final upload, sits inside
            // this try. Any exception ends in the catch at the bottom, which copies the message to
            // rsErr, logs it and returns -1.
            try
            {
                // dtTransmittalDetails starts as an empty table, so the later previous-approval
                // copy finds no rows unless the fetch below replaces it.
                DataTable dtTransmittalDetails = new DataTable();
                string statusMessage = string.Empty;
                DataSet dsTransmitttalBasicDetails = new DataSet();

                // Fetches only the DOCUMENTS property of the transmittal through cTransmittal. Its
                // DOC_DETAILS table supplies PREV_APP_STAT_CODE, PREV_CLIENT_CODE and
                // PREV_DESCRIPTION when the chosen document query does not return those columns.
                // If the call does not return Successful, or returns no rows, dtTransmittalDetails
                // stays empty and that copy step is skipped.
                cTransmittal objTransmittal = new cTransmittal(ref oTools);
                // Only DOCUMENTS is requested, so the returned DataSet is expected to contain the
                // document detail table and nothing the rest of this method needs besides it.
                List<TransmittalProperties> propTransmittalToFetch = new List<TransmittalProperties>();
                propTransmittalToFetch.Add(TransmittalProperties.DOCUMENTS);
                if (objTransmittal.GetTransmittalDetails(iTrnId, propTransmittalToFetch, ref dsTransmitttalBasicDetails, ref statusMessage) == ReturnCode_Nucleus.Successful)
                {
                    // The row check looks at Tables[0], but the table is then taken by name. When
                    // no table is called DOC_DETAILS, the DataTableCollection string indexer
                    // yields null, which the later copy step tolerates through its null test.
                    if (dsTransmitttalBasicDetails != null && dsTransmitttalBasicDetails.Tables.Count > 0 && dsTransmitttalBasicDetails.Tables[0].Rows.Count > 0)
                    {
                        dtTransmittalDetails = dsTransmitttalBasicDetails.Tables["DOC_DETAILS"];
                    }
                }

                //To find the template id of the transmittal

                saMsg[0] = "*,SELECT (CASE WHEN ISNULL(ORDER_TRANSMITTAL_TYPES.REPORT_TEMPLATE_ID,0) >0 THEN  ORDER_TRANSMITTAL_TYPES.REPORT_TEMPLATE_ID ELSE TRANSMITTAL_TYPE_MSTR.TEMPLATE_ID END) AS TEMPLATE_ID " +
                    " FROM TRANSMITTAL_MST " +
                    " LEFT JOIN TRANSMITTAL_TYPE_MSTR ON TRANSMITTAL_MST.TRANS_TYPE_CODE=TRANSMITTAL_TYPE_MSTR.TRANS_CODE " +
                    " LEFT JOIN ORDER_TRANSMITTAL_TYPES ON  TRANSMITTAL_MST.TRANS_TYPE_CODE =  ORDER_TRANSMITTAL_TYPES.TRANS_TYPE_CODE AND ORDER_TRANSMITTAL_TYPES.ORDER_ID = TRANSMITTAL_MST.PROJECT_ID " +
                    " AND TRANSMITTAL_TYPE_MSTR.CATEGORY=0  " +
                    "  WHERE TRANS_ID=" + iTrnId.ToString();
                // The CASE prefers the project-specific REPORT_TEMPLATE_ID from
                // ORDER_TRANSMITTAL_TYPES when it is greater than 0; otherwise it takes the
                // transmittal type's TEMPLATE_ID. Example: an override of 12 gives 12, while an
                // override of NULL or 0 with a type template of 5 gives 5. A transmittal with
                // neither yields NULL, whose cell text is empty and reaches the empty-string
                // branch below.
                iRet = oTools.GetData(oTools.Native, saMsg, ref ds, ref rsErr);

                // With no result row this block is skipped and iTempId keeps -1. The check after
                // it handles that case with the same message as an empty TEMPLATE_ID.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // Convert.ToInt32 reads the cell text. A NULL TEMPLATE_ID turns into an empty
                    // string through ToString and takes the error branch instead of throwing.
                    if (ds.Tables[0].Rows[0]["TEMPLATE_ID"].ToString() != string.Empty)
                        iTempId = Convert.ToInt32(ds.Tables[0].Rows[0]["TEMPLATE_ID"].ToString());
                    else
                    {
                        // Returns early with the message text in rsErr. Nothing has been generated
                        // or written at this point, so the caller can retry after a template is
                        // configured.
                        rsErr = WMsg.MsgManager.GetMessage("M_7215");
                        iRet = -1;
                        return iRet;
                    }
                }

                // One test covers three cases: no row returned (still -1), a template id of 0, and
                // a negative stored id.
                if (!(iTempId > 0))
                {
                    rsErr = WMsg.MsgManager.GetMessage("M_7215");
                    iRet = -1;
                    return iRet;
                }


                //If sorting is not happened in the document grid view- strSortOrder is set from TRANSMITTAL_TEMPLATE_MAPPING.
                //Else, set the order fields with the sort order
                saMsg = new string[1];
                // Reads the template's own sort fields: detail-section mappings with SORT_ORDER
                // above 0, ascending by SORT_ORDER. Whether any exist decides between
                // template-defined and grid-defined sorting.
                StringBuilder sbDataFinish = new StringBuilder();
                sbDataFinish.Append("*,SELECT FIELD_NAME,SORT_ORDER ");
                sbDataFinish.Append(" FROM TRANSMITTAL_TEMPLATE_MAPPING  ");
                sbDataFinish.Append(" WHERE TEMPLATE_ID = " + iTempId + " AND DETAIL_SECTION = 1 AND SORT_ORDER >0  ");
                sbDataFinish.Append(" ORDER BY SORT_ORDER ");
                saMsg[0] = sbDataFinish.ToString();

                // Only whether dstrd ends up with rows matters here. The rows themselves are
                // turned into strSortOrder in the sorting block further down.
                iRet = oTools.GetData(oTools.Native, saMsg, ref dstrd, ref rsErr);

                // Any returned sort field switches off grid sorting, even a single row whose
                // FIELD_NAME is blank.
                if (dstrd != null && dstrd.Tables.Count > 0 && dstrd.Tables[0].Rows.Count > 0)
                {
                    bSort = false;
                }

                // The order id comes from the tag of txtON, not from the transmittal row. It
                // restricts the ORDER_MASTER join in the header query, so if it does not equal the
                // transmittal's PROJECT_ID, the order, project-manager and client columns come
                // back NULL. It also chooses where the reference-document coversheet setting is
                // read near the end.
                if (txtON.Tag != null && txtON.Tag.ToString().Length > 0)
                    int.TryParse(txtON.Tag.ToString(), out iOrderId);

                //Transmittal Template
                stp[0] = "*,SELECT TEMPLATE_FILE_ID,VAULT_PATH,FIELD_NAME,FIELD_DESC,TARGET_LOCATION,DETAIL_SECTION,CUSTOM_PROPERTY,CHAR_ID,INSERT_NEW_ROW,'' AS FIELD_VALUE,BOOKMARK_DOC, SHEET_NAME_XL, TRANSMITTAL_TEMPLATE_MAPPING.CHAR_OBJ_TYPE,SORT_ORDER " +
                        " FROM TRANSMITTAL_TEMPLATE " +
                        " LEFT JOIN TRANSMITTAL_TEMPLATE_MAPPING ON TRANSMITTAL_TEMPLATE.TEMPLATE_ID=TRANSMITTAL_TEMPLATE_MAPPING.TEMPLATE_ID " +
                        " LEFT JOIN FILE_INDEX ON TEMPLATE_FILE_ID = FILE_ID WHERE TRANSMITTAL_TEMPLATE.TEMPLATE_ID=" + iTempId.ToString();

                //Transmittal data
                stp[1] = "*,SELECT TRANSMITTAL_MST.PROJECT_ID,TRANSMITTAL_MST.TRANS_TYPE_CODE,TRANSMITTAL_TYPE_MSTR.TRANS_DESC AS TRANS_TYPE_DESCRIPTION, (CASE TRANSMITTAL_MST.TRANS_STATUS WHEN 0 THEN 'CREATED' WHEN 1 THEN 'RELEASED' WHEN 2 THEN 'ACKNOWLEDGED' WHEN 3 THEN 'DELETED' END) AS TRANS_STATUS " +
                    ",TRANSMITTAL_MST.CREATED_ON,TRANS_REF_NO,ORDER_NO,ORDER_MASTER.ORDER_ID,ORDER_DESCRIPTION AS ORDER_NAME,USER_MSTR.USER_NAME AS PROJECT_MANAGER,USER_MSTR.DESIGNATION,USER_MSTR.EXT_MAIL_ID AS PROJECT_MANAGER_EMAIL, " +
                    "CASE WHEN ORDER_LCS.STATUS_DESC IS NOT NULL THEN ORDER_LCS.STATUS_DESC ELSE LIFECYCLE_STATUS_MASTER.STATUS_DESC END AS ISSUE_PURPOSE, CASE WHEN ORDER_LCS.STATUS_CODE IS NOT NULL THEN ORDER_LCS.STATUS_CODE ELSE LIFECYCLE_STATUS_MASTER.STATUS_CODE END AS ISSUE_PURPOSE_CODE," +
                    "TRANSMITTAL_MST.TRANS_DESC, " +
                    "CUSTOMER_MSTR.NAME AS CLIENT, ISNULL(ADDR1,'')+ ' ' + ISNULL(ADDR2,'') + ' ' + ISNULL(ADDR3,'') AS CLIENT_ADR, CUSTOMER_MSTR.CITY AS CLIENT_CITY," +
                    "CUSTOMER_MSTR.PHONE AS CLIENT_PHONE, CUSTOMER_MSTR.MOBILE AS CLIENT_MOBILE,CUSTOMER_MSTR.FAX AS CLIENT_FAX,EMAIL AS CLIENT_EMAIL, TRANSMITTAL_MST.RELEASED_ON, N'" + oTools.CompileSQL(userName) + "'" +
                    " AS TRANSMITTAL_CREATOR_USER_NAME, N'" + oTools.CompileSQL(txtLCS.Text) + "'" +
                    "  AS ISSUE_STATUS,USER_MSTR.USER_NAME  AS PM_USER_NAME , TRANSMITTAL_MST.REMARKS," +
                    "CREATOR_DISPLN.DISPLN_NAME as TRANSMITTAL_CREATOR_DISCIPLINE " +
                    "FROM TRANSMITTAL_MST LEFT JOIN ORDER_MASTER ON TRANSMITTAL_MST.PROJECT_ID=ORDER_MASTER.ORDER_ID " +
                    " AND ORDER_MASTER.ORDER_ID =" + iOrderId.ToString() +
                    " LEFT JOIN USER_MSTR ON ORDER_MASTER.PROJECT_MANAGER=USER_MSTR.LOGIN_NAME " +
                    " OUTER APPLY(SELECT DM.displn_name FROM user_mstr UM LEFT JOIN discipline_mstr DM " +
                    " ON DM.displn_code = UM.displn_code INNER JOIN transmittal_mst TM ON TM.created_by = UM.login_name " +
                    " WHERE  TM.trans_id = " + iTrnId.ToString() + " AND  DM.displn_name  IS NOT  NULL " +
                    " union " +
                    " SELECT VH.VENDOR_NAME  AS displn_name FROM   user_mstr UM " +
                    " LEFT JOIN VENDOR_HDR_MST VH ON VH.VENDOR_CODE = UM.displn_code " +
                    " INNER JOIN transmittal_mst TM ON TM.created_by = UM.login_name " +
                    " WHERE  TM.trans_id = " + iTrnId.ToString() + " AND VH.VENDOR_NAME IS NOT NULL " +
                    " UNION " +
                    " SELECT CM.NAME  AS DISPLN_NAME FROM   USER_MSTR UM " +
                    " LEFT JOIN CUSTOMER_MSTR CM ON CM.CUSTOMER_CODE = UM.DISPLN_CODE " +
                    " INNER JOIN TRANSMITTAL_MST TM  ON TM.CREATED_BY = UM.LOGIN_NAME " +
                    " WHERE  TM.TRANS_ID = " + iTrnId.ToString() + " AND CM.NAME IS NOT NULL " +
                    " UNION " +
                    " SELECT OM.OTHER_UNIT_NAME  AS DISPLN_NAME FROM   USER_MSTR UM " +
                    " LEFT JOIN OTHUNIT_HDR_MSTR OM ON OM.OTHER_UNIT_CODE = UM.DISPLN_CODE " +
                    " INNER JOIN TRANSMITTAL_MST TM  ON TM.CREATED_BY = UM.LOGIN_NAME " +
                    " WHERE  TM.TRANS_ID = " + iTrnId.ToString() + " AND OM.OTHER_UNIT_NAME IS NOT NULL)CREATOR_DISPLN " +
                    "LEFT JOIN LIFECYCLE_STATUS_MASTER ON TRANSMITTAL_MST.LCS_CODE=LIFECYCLE_STATUS_MASTER.STATUS_CODE " +
                    "LEFT JOIN CUSTOMER_MSTR ON ORDER_MASTER.CUSTOMER=CUSTOMER_MSTR.CUSTOMER_CODE  " +
                    "LEFT OUTER  JOIN ORDER_LCS ON ORDER_LCS.STATUS_CODE= LIFECYCLE_STATUS_MASTER.STATUS_CODE AND ORDER_LCS.ORDER_ID=TRANSMITTAL_MST.PROJECT_ID " +
                    " LEFT join TRANSMITTAL_TYPE_MSTR on TRANSMITTAL_MST.TRANS_TYPE_CODE = TRANSMITTAL_TYPE_MSTR.TRANS_CODE" +
                    " WHERE TRANSMITTAL_MST.TRANS_ID=" + iTrnId.ToString();

                //Transmittal document data setup DOCT

                string strOrder = string.Empty;
                // strFinalOrder collects the column list from TRANS_TEMP_MAPP_ORDER. It is the
                // only ordering appended to the document query, and it stays empty when that table
                // has no rows for this template.
                string strFinalOrder = string.Empty;
                string[] saLevels = new string[1];
                // dsDLevels and strLevel turn LEVEL_MASTER rows into extra select columns for the
                // document query, one GENEALOGY level column per row.
                DataSet dsDLevels = new DataSet();
                string strLevel = string.Empty;
                string strErr = string.Empty;

                // Any exception while reading the grid's sort state or the template sort rows is
                // swallowed here. strSortOrder is left as far as it had been built, so a problem
                // in this block does not stop the cover file from being produced.
                try
                {
                    // Grid sorting is used only when the template defines no sort fields of its
                    // own.
                    if (bSort == true)
                    {
                        // Walks all sorted columns but keeps only the last one in gc. Example: a
                        // grid sorted by DOC_NO and then by REV_NO_VALUE descending leaves gc on
                        // the REV_NO_VALUE column, and only that column reaches strSortOrder.
                        for (int k = 0; k < gvTransmittalDocs.SortedColumns.Count; k++)
                        {
                            gc = gvTransmittalDocs.SortedColumns[k];
                        }

                        // gc stays null when the grid has no sorted columns, which leaves
                        // strSortOrder empty.
                        if (gc != null)
                        {
                            // Any sort order other than Descending, including ascending, is
                            // written as ASC.
                            if (gc.SortOrder == DevExpress.Data.ColumnSortOrder.Descending)
                                strOrder = "DESC";
                            else
                                strOrder = "ASC";

                            // Produces text such as "REV_NO_VALUE  DESC,", with two spaces before
                            // the direction and a trailing comma.
                            strSortOrder = gc.FieldName + "  " + strOrder + ",";
                        }
                    }
                    else
                    {
                        // The template branch rechecks dstrd, although bSort is false only when
                        // dstrd already had rows.
                        if (dstrd != null && dstrd.Tables.Count > 0 && dstrd.Tables[0].Rows.Count > 0)
                        {
                            // Joins the template's sort fields with commas in SORT_ORDER order and
                            // adds one direction at the end. Example: rows DOC_NO and SHEET_NO
                            // give "DOC_NO,SHEET_NO", and then "DOC_NO,SHEET_NO ASC,".
                            for (int i = 0; i < dstrd.Tables[0].Rows.Count; i++)
                            {
                                // The first-value test trims, so a blank first FIELD_NAME leaves
                                // the string blank and the next row starts the list, instead of
                                // producing a leading comma.
                                if (strSortOrder.Trim().Length < 1)
                                    strSortOrder = dstrd.Tables[0].Rows[i]["FIELD_NAME"].ToString().Trim();
                                else
                                    strSortOrder = strSortOrder + "," + dstrd.Tables[0].Rows[i]["FIELD_NAME"].ToString().Trim();
                            }

                            // The direction is added only when at least one non-blank name was
                            // collected.
                            if (strSortOrder.Trim().Length > 0)
                                strSortOrder += " ASC,";
                        }
                    }

                }
                catch
                {
                }

                // LEVEL_MASTER rows for object 0 with LEVEL_NUMBER above -1 describe which
                // GENEALOGY columns to expose and under which names. A negative GetData result is
                // turned into an exception so the outer catch reports it.
                saLevels[0] = "*,SELECT LEVEL_FIELD_NAME as FIELD_NAME,LEVEL_NAME AS FIELD_DESC,LEVEL_NUMBER,LEVEL_FIELD FROM LEVEL_MASTER WHERE OBJECT IN (0)AND LEVEL_NUMBER>-1";
                if (oTools.GetData(oTools.Native, saLevels, ref dsDLevels, ref strErr) < 0)
                    throw new Exception(strErr);

                if (dsDLevels != null && dsDLevels.Tables.Count > 0 && dsDLevels.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dtr in dsDLevels.Tables[0].Rows)
                    {
                        // Each row appends one aliased column. Example: LEVEL_FIELD LEVEL_2 with
                        // FIELD_NAME AREA_X adds ", GENEALOGY.LEVEL_2 AS AREA_X". The leading
                        // comma lets strLevel follow DOC_INFO.DOC_NO directly in both document
                        // queries, and an empty strLevel adds nothing.
                        strLevel = strLevel + ", GENEALOGY." + dtr["LEVEL_FIELD"].ToString() + " AS " + dtr["FIELD_NAME"].ToString();
                    }
                }

                //Order of the document rows from the template
                int iOrderRet = -1;
                // The order lookup uses its own array, DataSet and error string, so a failure here
                // neither changes rsErr nor disturbs the results already read.
                string[] saOrder = new string[1];
                string strOrderErr = string.Empty;
                DataSet dsOrder = new DataSet();
                // TRANS_TEMP_MAPP_ORDER lists, in SORT_ORDER sequence, the columns that order the
                // document rows for this template.
                saOrder[0] = "*, SELECT FIELD_NAME FROM TRANS_TEMP_MAPP_ORDER WHERE TEMPLATE_ID = " + iTempId.ToString() + " ORDER BY SORT_ORDER";
                iOrderRet = oTools.GetData(oTools.Native, saOrder, ref dsOrder, ref strOrderErr);
                // Any return other than Successful is ignored rather than thrown, and simply
                // leaves the document query without an ORDER BY.
                if (iOrderRet == (int)ReturnCode_Nucleus.Successful)
                {
                    if (dsOrder != null && dsOrder.Tables.Count > 0 && dsOrder.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < dsOrder.Tables[0].Rows.Count; i++)
                        {
                            // Every field is prefixed with a comma, so the result starts with one
                            // that is removed below.
                            strFinalOrder = strFinalOrder + "," + dsOrder.Tables[0].Rows[i]["FIELD_NAME"].ToString();
                        }
                    }
                }
                if (strFinalOrder.Length > 0)
                {
                    // Drops the leading comma and adds a direction. Example: rows DOC_NO and
                    // REV_NO_VALUE give ",DOC_NO,REV_NO_VALUE", then "DOC_NO,REV_NO_VALUE ASC ".
                    // In SQL the ASC belongs only to the last column, but the earlier ones default
                    // to ascending, so every listed column sorts ascending.
                    strFinalOrder = strFinalOrder.Substring(1, strFinalOrder.Length - 1);
                    strFinalOrder += " ASC ";
                }

                // The status decides which document query is used. The two queries join DOC_INFO
                // differently and take revision and sheet values from different tables.
                GetTransmittalStatus(iTrnId, ref iint);
                switch (iint)
                {
                    // Created, Released and Deleted transmittals share the first query. Every
                    // other value of iint, including the initial -1 if it is left unchanged, uses
                    // the default query.
                    case (int)TransmittalStatus.Created:
                    case (int)TransmittalStatus.Released:
                    case (int)TransmittalStatus.Deleted:
                        // For these statuses TRANS_DOC_DET is left-joined to DOC_INFO on IDOC_ID
                        // alone. Revision, version, sheet and copy values are read from
                        // TRANS_DOC_DET as stored with the transmittal, and previous-transmittal
                        // details come through DOC_INFO.PREV_TRANS_ID. The SELECT DISTINCT is
                        // wrapped in parentheses so an ORDER BY can follow. This query returns
                        // none of PREV_APP_STAT_CODE, PREV_CLIENT_CODE or PREV_DESCRIPTION; the
                        // copy step after the batch supplies them from DOC_DETAILS.
                        stp[2] = "*,(SELECT DISTINCT DOC_INFO.iDOC_ID,DOC_INFO.APP_STAT_CODE,DOC_INFO.DOC_NO" + strLevel +
                            ", N'" + oTools.CompileSQL(txtLCS.Text) + "'" +
                            "  AS ISSUE_STATUS,DOC_INFO.VENDOR_DOC_NO,DOC_INFO.CLIENT_DOC_NO,DOC_INFO_REV.CLIENT_REF AS PREVIOUS_REVISION_CLIENT_REF_NO ,DOC_INFO.CLIENT_REF,DOC_INFO.INT_APPR_STATUS_CODE as APP_STAT_CODE_CLIENT,TRANS_DOC_DET.SL_NO,TRANS_DOC_DET.REV_NO_VALUE" +
                            ", DSTM.DOC_STATUS_DESC AS DOC_STATUS,TRANS_DOC_DET.USER_REV_NO_VALUE,TRANS_DOC_DET.VERSION_NO,TRANS_DOC_DET.EXPECTED_RECEIVE_BACK_DATE,ISNULL(ORDER_APP_STATUS_CODES.CLIENT_CODE,DP_LEVEL_DOC_APPR_MAP.CLIENT_CODE) CLIENT_CODE, " +
                            " DOC_INFO.DOC_DESCRIPTION,FI.ORIGINAL_F_NAME,SH_DESC.SHT_DESC AS SHEET_SIZE,SH_DESC.SHT_DESC AS SHEET_DESC,TRANS_DOC_DET.COPIES,TRANS_DOC_DET.NO_OF_SHEETS,TRANS_DOC_DET.SHEET_NO,PR_DESC.SHT_DESC AS PRINT_SIZE,DOC_INFO.APR_REQ_CODE, DOC_INFO.INT_APPR_STATUS_CODE,ISNULL(ORDER_INT_STATUS_CODES.INT_STATUS_DESC,INT_STAT_MSTR.INTR_STAT_DESC) AS INTR_STAT_DESC, TRANS_DOC_DET.REMARKS,TRANS_DOC_DET.ORIGIN_TYPE,TRANS_DOC_DET.ORIGIN_NAME, " +
                            "  SERVER_INTERNAL_IP,SERVER_EXTERNAL_IP " +
                            ",  ISNULL(TRANS_DOC_DET.USER_REV_NO_STATUS ,0) as TRANS_DOC_OVERRIDEN,ISNULL(DOC_INFO.USER_REV_NO_STATUS ,0) as DOC_INFO_OVERRIDEN,TRANS_DOC_DET.EXPECTED_RCPT_DATE, ISNULL(DOC_INFO.EXT_AGENCY_TRN_NO,'') AS EXT_AGENCY_TRN_NO, " +
                            "CONVERT(VARCHAR,DOC_INFO.EXT_AGENCY_TRN_RCPT_DATE,101) AS EXT_AGENCY_TRN_RCPT_DATE_STR,DOC_INFO.EXT_AGENCY_TRN_RCPT_DATE, DOC_INFO.CREATED_BY,ISNULL(DOC_INFO.RELEASED_BY,'') AS RELEASED_BY, TRANS_DOC_DET.PREV_REV_NO_VALUE,TRANS_DOC_DET.PREV_CLIENT_APPROVAL_STATUS_CODE, CONVERT(VARCHAR,DOC_INFO.CREATED_ON,101) AS CREATED_ON_STR" +
                            ",DOC_INFO.CREATED_ON, CONVERT(VARCHAR,DOC_INFO.RELEASED_ON,101) AS RELEASED_ON_STR,DOC_INFO.RELEASED_ON, " +
                            "GENEALOGY.GENEALOGY_STRING AS GENEALOGY_STRING_DOC, DSTM.DOC_STATUS_DESC AS DOC_STATUS1" +
                            ", TSK_INFO.TASK_ID,TSK_INFO.TASK_NAME,TSK_INFO.FORECAST_START_DATE,TSK_INFO.FORECAST_FINISH_DATE,TSK_INFO.INTR_START_DATE, TSK_INFO.INTR_FINISH_DATE, TSK_INFO.ACT_START_DATE,TSK_INFO.ACT_FINISH_DATE,ISNULL(TSK_INFO.WORK_PERCENT,0) AS WORK_PERCENT, " +
                            "ISNULL(TSK_INFO.PERCENT_COMPLETED,0) AS PERCENT_COMPLETED,TSK_INFO.CONTRIBUTION_TO_PROJECT, TSK_INFO.BUDGETED_COST,TSK_INFO.TASK_STATUS, TSK_INFO.CUST_WEIGHTAGE,TSK_INFO.TASK_REMARKS, TSK_INFO.TASK_CODE,TSK_INFO.FORCAST_DATE, TSK_INFO.PLAN_START_DATE,TSK_INFO.PLAN_FINISH_DATE,TSK_INFO.GENEALOGY_STRING_TASK, " +
                            " DOC_ORG_MSTR.CODE AS DOC_ORIGIN_CODE,DOC_ORG_MSTR.DESCR AS DOC_ORIGIN_DESC, " +
                            " ORIGIN_DLS.CODE as DOC_ORIGINNAME_CODE,ORIGIN_DLS.DESCRPTION as DOC_ORIGINNAME_DESCRIPTION, " +
                            " STRUC.SYSTEM_CODE,STRUC.GROUP_DESC," +
                            " DOC_SYS.SYSTEM_CODE DOC_SYSTEM_CODE,DOC_SYS.DESCRIPTION DOC_GROUP_DESC " +
                            " ,TASK_AREA.AREA_CODE AREA_CODE ,TASK_AREA.AREA_DESCRIPTION   AREA_DESCRIPTION " +
                            " ,ORDER_AREA.AREA_CODE DOC_AREA_CODE,ORDER_AREA.AREA_DESCRIPTION  DOC_AREA_DESCRIPTION, " +
                            " MST.TRANS_REF_NO AS PREV_TRANS_REF_NO" +
                            " , MST.RELEASED_BY AS PREV_TRANS_RELEASED_BY,MST.RELEASED_ON AS PREV_TRANS_RELEASED_ON" +
                            ",CASE WHEN TMM.LCS_CODE IS NULL THEN LIFECYCLE_STATUS_MASTER.STATUS_DESC ELSE LSM.STATUS_DESC END as ISSUE_PURPOSE,CASE WHEN TMM.LCS_CODE IS NULL THEN DOC_INFO.LCS_CODE ELSE TMM.LCS_CODE END as ISSUE_PURPOSE_DOC_CODE," 
                            + "DOC_TO_LOGIN_NAME.D as DOC_TO_LOGIN_NAME,DOC_CC_LOGIN_NAME.D AS  DOC_CC_LOGIN_NAME," 
                            + "TASK_TO_LOGIN_NAME.TT as TASK_TO_LOGIN_NAME,TASK_CC_LOGIN_NAME.TC as TASK_CC_LOGIN_NAME," 
                            + "REF_DOC.REFERENCE_DOCUMENT_NUMBER,'' as ASSOCIATION_TYPE,COCD.* " 
                            + " FROM TRANS_DOC_DET LEFT JOIN DOC_INFO ON TRANS_DOC_DET.IDOC_ID=DOC_INFO.IDOC_ID  " +
                            " INNER JOIN TRANSMITTAL_MST TMM on TMM.TRANS_ID=TRANS_DOC_DET.TRANS_ID" +
                            "  LEFT JOIN LIFECYCLE_STATUS_MASTER ON DOC_INFO.LCS_CODE=LIFECYCLE_STATUS_MASTER.STATUS_CODE " +
                            " LEFT JOIN LIFECYCLE_STATUS_MASTER LSM ON TMM.LCS_CODE=LSM.STATUS_CODE" +
                            " OUTER APPLY ( SELECT TOP 1 CLIENT_REF FROM DOC_INFO_REV DIR WHERE DIR.IDOC_ID = DOC_INFO.IDOC_ID ORDER BY INT_REV_NO DESC   ) DOC_INFO_REV " +
                            " LEFT JOIN CUSTOM_DOC_CHAR_DETAILS COCD ON COCD.OBJECT_ID=DOC_INFO.IDOC_ID AND OBJECT_TYPE=0" +
                            "  LEFT JOIN FILE_INDEX FI ON FI.FILE_ID = DOC_INFO.FILE_ID" +
                            "  LEFT JOIN DOC_APR_REQ_CODES_MSTR ON DOC_INFO.APR_REQ_CODE=DOC_APR_REQ_CODES_MSTR.APR_REQ_CODE " +
                            "  LEFT JOIN DOC_SIZE_MSTR SH_DESC ON TRANS_DOC_DET.SHEET_SIZE=SH_DESC.SHT_SIZE " +
                            "  LEFT JOIN DOC_SIZE_MSTR PR_DESC ON TRANS_DOC_DET.PRINT_SIZE=PR_DESC.SHT_SIZE " +
                            " LEFT OUTER JOIN SERVER_MST ON SERVER_MST.SERVER_ID=" + oTools.ServerID.ToString() + "" +
                            " INNER JOIN DOC_STATUS_MSTR DSTM ON DSTM.DOC_STATUS_ID = DOC_INFO.DOC_STATUS " +
                            " LEFT JOIN INT_STAT_MSTR ON DOC_INFO.INT_APPR_STATUS_CODE = INT_STAT_MSTR.INTR_STAT_CODE " +
                            " LEFT JOIN ORDER_INT_STATUS_CODES ON ORDER_INT_STATUS_CODES.ORDER_ID=DOC_INFO.ORDER_ID AND ORDER_INT_STATUS_CODES.INT_STATUS_CODE=DOC_INFO.INT_APPR_STATUS_CODE " +
                            " LEFT JOIN GENEALOGY ON DOC_INFO.GENO_KEY = GENEALOGY.GENO_KEY" +
                            " LEFT JOIN DP_LEVEL_DOC ON DOC_INFO.GENO_KEY = DP_LEVEL_DOC.GENO_KEY" +
                            " LEFT JOIN DP_LEVEL_DOC_APPR_MAP ON DOC_INFO.GENO_KEY = DP_LEVEL_DOC_APPR_MAP.GENO_KEY AND DP_LEVEL_DOC_APPR_MAP.APP_STAT_CODE=DOC_INFO.APP_STAT_CODE" +
                            " LEFT JOIN ORDER_APP_STATUS_CODES ON DOC_INFO.ORDER_ID = ORDER_APP_STATUS_CODES.ORDER_ID AND ORDER_APP_STATUS_CODES.APP_STAT_CODE=DOC_INFO.APP_STAT_CODE" +
                            " LEFT JOIN DOC_ORG_MSTR ON  DP_LEVEL_DOC.DOC_ORIGIN_CODE = DOC_ORG_MSTR.ID " +
                            " OUTER APPLY (SELECT ORG.ORIGIN AS ID,ORG.ORIGIN_CODE AS CODE,ORG.ORIGIN_NAME AS DESCRPTION FROM ORIGIN ORG WHERE  ORG.ORIGIN=DOC_INFO.DOC_ORIGIN_TYPE AND ORG.ORIGIN_CODE=DOC_INFO.DOC_ORIGIN) ORIGIN_DLS" +
                            " LEFT JOIN (SELECT TQ.QUEUE_ID,GENEALOGY.GENEALOGY_STRING AS GENEALOGY_STRING_TASK,WO.OBJECT_ID,WO.OBJECT_TYPE,WO.TASK_ID,WD.TASK_NAME,WD.FORECAST_START_DATE,WD.FORECAST_FINISH_DATE,WD.INTR_START_DATE,WD.INTR_FINISH_DATE," +
                            " WD.ACT_START_DATE,WD.ACT_FINISH_DATE,ISNULL(WD.WORK_PERCENT,0) as WORK_PERCENT,ISNULL(WD.PERCENT_COMPLETED,0) as PERCENT_COMPLETED,WD.CONTRIBUTION_TO_PROJECT," +
                            "WD.BUDGETED_COST,WD.APR_REQ_CODE,WD.CUST_WEIGHTAGE,WD.REMARKS AS TASK_REMARKS," +
                            "WD.TASK_CODE,WD.FORCAST_DATE,WD.PLAN_START_DATE,WD.PLAN_FINISH_DATE," +
                            "CASE WD.STATUS WHEN 0 THEN 'UNSCHEDULED' WHEN 1 THEN 'SCHEDULED' WHEN 2 THEN 'WIP'" +
                            " WHEN 3 THEN 'ISSUED' WHEN 4 THEN 'COMPLETED' END AS TASK_STATUS" +
                            " FROM WBS_DETAILS WD LEFT JOIN WBS_OBJECTS WO ON WD.TASK_ID = WO.TASK_ID AND WO.LINK_TYPE = 0 LEFT JOIN" +
                            " WF_RUN ON WF_RUN.OBJECT_ID = WO.TASK_ID  AND WF_RUN.OBJECT_TYPE = 'TSK' LEFT JOIN GENEALOGY ON WD.GENO_KEY = GENEALOGY.GENO_KEY" +
                            " LEFT JOIN TRANS_QUEUE TQ ON TQ.OBJECT_ID = WD.TASK_ID AND TQ.OBJECT_TYPE ='TSK') TSK_INFO ON TSK_INFO.OBJECT_ID = TRANS_DOC_DET.IDOC_ID " +
                            " AND TSK_INFO.OBJECT_TYPE = 0 OUTER APPLY(SELECT STUFF((SELECT DISTINCT " +
                            "   ','+USER_NAME " +
                            "   FROM ( " +
                            "  SELECT  DISTINCT  UM.USER_NAME " +
                            "  FROM   WF_RUN WR" +
                            "  INNER JOIN WF_RUN_STAGE_STATUS WACT " +
                            "   ON WACT.RUN_ID = WR.RUN_ID AND WACT.STATUS=0" +
                            " INNER JOIN WF_TEAM_LINK_DET WL" +
                            " ON WL.WF_TEAM_ID = WR.WF_TEAM_ID " +
                            "  AND WACT.STAGE_ID = WL.SOURCE_STAGE_ID " +
                            " LEFT JOIN WF_RUN_STAGE_RES_LIST WLST ON WLST.RUN_ID=WR.RUN_ID " +
                            "  AND WL.DESTINATION_STAGE_ID = WLST.STAGE_ID AND WL.LINK_TYPE=0 " +
                            " INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=WLST.LOGIN_NAME " +
                            "  AND USERDISABLED=0" +
                            " INNER JOIN TRANS_DOC_DET TD " +
                            "  ON TD.IDOC_ID = WR.OBJECT_ID " +
                            "  AND TD.IDOC_ID = DOC_INFO.IDOC_ID " +
                            " AND TD.TRANS_ID =  N'" + iTrnId.ToString() + "'" +
                            " AND WR.OBJECT_TYPE='DOC'" +
                            "  ) AS K" +
                            "	 FOR XML PATH('')" +
                            "  ),1,1,'')D) DOC_TO_LOGIN_NAME" +
                            "  OUTER APPLY(SELECT STUFF((SELECT DISTINCT   ','+USER_NAME   FROM (" +
                            "  SELECT  DISTINCT  UM.USER_NAME " +
                            "  FROM   WF_RUN WR" +
                            "  INNER JOIN WF_RUN_STAGE_STATUS WACT " +
                            "   ON WACT.RUN_ID = WR.RUN_ID AND WACT.STATUS=0" +
                            " INNER JOIN WF_TEAM_LINK_DET WL" +
                            " ON WL.WF_TEAM_ID = WR.WF_TEAM_ID" +
                            "  AND WACT.STAGE_ID = WL.SOURCE_STAGE_ID " +
                            " LEFT JOIN WF_RUN_STAGE_CC_RES_LIST WLST ON WLST.RUN_ID=WR.RUN_ID " +
                            "  AND WL.DESTINATION_STAGE_ID = WLST.STAGE_ID AND WL.LINK_TYPE=0 " +
                            " INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=WLST.LOGIN_NAME " +
                            "  AND USERDISABLED=0" +
                            " INNER JOIN TRANS_DOC_DET TD " +
                            " ON TD.IDOC_ID = WR.OBJECT_ID " +
                            " AND TD.IDOC_ID = DOC_INFO.IDOC_ID " +
                            " AND TD.TRANS_ID =  N'" + iTrnId.ToString() + "'" +
                            " AND WR.OBJECT_TYPE='DOC'" +
                            "  ) AS K" +
                            "	 FOR XML PATH('')" +
                            "  ),1,1,'')D) DOC_CC_LOGIN_NAME " +


                        " OUTER APPLY(SELECT STUFF((SELECT DISTINCT ',' + USER_NAME " +
                        "  FROM  (SELECT DISTINCT UM.USER_NAME" +
                        " FROM WF_RUN WR " +
                        " INNER JOIN WF_RUN_STAGE_STATUS WACTTSK " +
                        " ON WACTTSK.RUN_ID = WR.RUN_ID AND WACTTSK.STATUS=0 " +
                        "INNER JOIN WF_TEAM_LINK_DET WL" +
                        " ON WL.WF_TEAM_ID = WR.WF_TEAM_ID " +
                        " AND WACTTSK.STAGE_ID =WL.SOURCE_STAGE_ID " +
                        " LEFT JOIN WF_RUN_STAGE_CC_RES_LIST WLST ON WLST.RUN_ID=WR.RUN_ID" +
                        "	AND WL.DESTINATION_STAGE_ID = WLST.STAGE_ID AND WL.LINK_TYPE=0 " +
                        " INNER JOIN USER_MSTR UM " +
                        " ON UM.LOGIN_NAME = WLST.LOGIN_NAME AND USERDISABLED = 0" +
                        " INNER JOIN WBS_OBJECTS WO " +
                        " ON WO.TASK_ID = WR.OBJECT_ID INNER JOIN TRANS_DOC_DET TD " +
                        " INNER JOIN DOC_INFO DI ON DI.IDOC_ID=TD.IDOC_ID AND TD.INT_REV_NO=DI.INT_REV_NO " +
                        " ON TD.IDOC_ID = WO.OBJECT_ID " +
                        " WHERE  WACTTSK.RUN_ID = WR.RUN_ID AND TD.TRANS_ID= " + iTrnId.ToString() +
                        " AND WR.OBJECT_TYPE='TSK'" +
                        ")AS K " +
                        " FOR XML PATH('')), 1, 1, '')TC) TASK_CC_LOGIN_NAME" +


                        " OUTER APPLY(SELECT STUFF((SELECT DISTINCT ',' + USER_NAME " +
                        " FROM(SELECT DISTINCT UM.user_name" +
                        " FROM   wf_run WR INNER JOIN WF_RUN_STAGE_STATUS WTSKCC " +
                        " ON WTSKCC.run_id = WR.run_id AND WTSKCC.STATUS=0" +
                        " INNER JOIN wf_team_link_det WL " +
                        " ON WL.wf_team_id = WR.wf_team_id AND WTSKCC.stage_id =  WL.source_stage_id " +
                        " LEFT JOIN WF_RUN_STAGE_RES_LIST WLST " +
                        " ON WLST.run_id = WR.run_id " +
                        " AND WL.destination_stage_id =  WLST.stage_id AND WL.LINK_TYPE=0" +
                        " INNER JOIN user_mstr UM " +
                        " ON UM.login_name = WLST.login_name AND userdisabled = 0 " +
                        " INNER JOIN WBS_OBJECTS WO ON WO.TASK_ID=WR.OBJECT_ID AND WO.OBJECT_TYPE=0 " +
                        " INNER JOIN TRANS_DOC_DET TD ON TD.IDOC_ID = WO.OBJECT_ID INNER JOIN DOC_INFO DI " +
                        " ON  DI.IDOC_ID = TD.IDOC_ID" +
                        "  WHERE  WTSKCC.run_id = WR.run_id and td.TRANS_ID=" + iTrnId.ToString() + " AND WR.OBJECT_TYPE='TSK')AS K" +
                        " FOR xml path('')), 1, 1, '')TT) TASK_TO_LOGIN_NAME" +

                        " OUTER APPLY(SELECT stuff((SELECT ', ' +DOC_NO FROM DOC_REF_DOC DRD" +
				" INNER JOIN DOC_INFO DI ON DI.IDOC_ID=DRD.IDOC_ID AND DI.INT_REV_NO=DRD.DOC_INT_REV_NO" +
				" WHERE DRD.REF_IDOC_ID=DOC_INFO.IDOC_ID AND DRD.REF_INT_REV_NO=DOC_INFO.INT_REV_NO" +
				" for xml path('')" +
			" ),1,1,'')REFERENCE_DOCUMENT_NUMBER)REF_DOC" +
                        " LEFT JOIN(SELECT DISTINCT WBS_OBJECTS.OBJECT_ID, ORDER_SYSTEM.SYSTEM_CODE , PART_GROUP_MSTR.GROUP_DESC " +
                        " FROM WBS_OBJECTS INNER JOIN WBS_DETAILS ON WBS_DETAILS.TASK_ID = WBS_OBJECTS.TASK_ID AND WBS_OBJECTS.LINK_TYPE = 0 " +
                        " INNER JOIN ORDER_SYSTEM ON WBS_DETAILS.SYSTEM_ID = ORDER_SYSTEM.ORD_SYS_ID " +
                        " INNER JOIN PART_GROUP_MSTR on  PART_GROUP_MSTR.GROUP_CODE =ORDER_SYSTEM.SYSTEM_CODE " +
                        " LEFT JOIN TRANS_QUEUE TQ ON TQ.OBJECT_ID = WBS_DETAILS.TASK_ID AND TQ.OBJECT_TYPE ='TSK' " +
                        " WHERE  WBS_OBJECTS.OBJECT_TYPE =0 AND WBS_OBJECTS.LINK_TYPE =0  AND WBS_DETAILS.SYSTEM_ID IS NOT NULL) " +
                        " STRUC ON STRUC.OBJECT_ID = TRANS_DOC_DET.IDOC_ID " +
                        " LEFT JOIN (SELECT DISTINCT AREA_CODE,AREA_DESCRIPTION,WBS_OBJECTS.OBJECT_ID " +
                        "  FROM WBS_OBJECTS  " +
                        " INNER JOIN WBS_DETAILS ON WBS_DETAILS.TASK_ID = WBS_OBJECTS.TASK_ID AND WBS_OBJECTS.OBJECT_TYPE=0 " +
                        " INNER JOIN ORDER_AREA  ON WBS_DETAILS.AREACODE_ID = ORDER_AREA.ORD_AREA_ID " +
                        " INNER JOIN DOC_INFO  " +
                        " ON DOC_INFO.IDOC_ID = WBS_OBJECTS.OBJECT_ID  " +
                        " INNER JOIN TRANS_DOC_DET ON TRANS_DOC_DET.IDOC_ID = WBS_OBJECTS.OBJECT_ID   " +
                        " WHERE WBS_OBJECTS.OBJECT_TYPE =0 AND WBS_OBJECTS.LINK_TYPE =0   " +
                        " AND ISNULL(WBS_DETAILS.WF_TEAM_ID,0) > 0 AND WBS_DETAILS.AREACODE_ID IS NOT NULL AND " +
                        " WBS_OBJECTS.OBJECT_TYPE =0 AND WBS_OBJECTS.LINK_TYPE =0 AND " +
                        "TRANS_DOC_DET.TRANS_ID=" + iTrnId.ToString() + " )TASK_AREA ON TASK_AREA.OBJECT_ID = TRANS_DOC_DET.IDOC_ID " +
                        " LEFT JOIN " +
                        " ORDER_AREA ON ORDER_AREA.ORDER_ID=DOC_INFO.ORDER_ID  AND " +
                        "	DOC_INFO.IDOC_ID=TRANS_DOC_DET.IDOC_ID AND ORDER_AREA.ORD_AREA_ID= DOC_INFO.AREACODE_ID " +
                        " LEFT JOIN ORDER_SYSTEM DOC_SYS ON DOC_SYS.ORDER_ID=DOC_INFO.ORDER_ID  AND " +
                        "	DOC_INFO.IDOC_ID=TRANS_DOC_DET.IDOC_ID AND DOC_SYS.ORD_SYS_ID=DOC_INFO.SYSTEM_ID " +
                        " LEFT JOIN (SELECT INT_REV_NO,TM_PRE1.TRANS_REF_NO,TM_PRE1.RELEASED_BY,TM_PRE1.RELEASED_ON,IDOC_ID " +
                        "  FROM DOC_INFO DI " +
                        "  LEFT JOIN TRANSMITTAL_MST TM_PRE1 ON TM_PRE1.TRANS_ID = DI.PREV_TRANS_ID " +
                        "  UNION ALL " +
                        "  SELECT INT_REV_NO,TM_PRE2.TRANS_REF_NO,TM_PRE2.RELEASED_BY,TM_PRE2.RELEASED_ON,IDOC_ID FROM DOC_INFO_REV DIR " +
                        "  LEFT JOIN TRANSMITTAL_MST TM_PRE2 ON TM_PRE2.TRANS_ID = DIR.PREV_TRANS_ID)MST " +
                        " ON  TRANS_DOC_DET.IDOC_ID = MST.IDOC_ID AND TRANS_DOC_DET.INT_REV_NO = MST.INT_REV_NO " +
                        " WHERE TRANS_DOC_DET.TRANS_ID= " + iTrnId.ToString() + ")";
                        // The ORDER BY goes after the closing parenthesis of the wrapped SELECT.
                        // In that query each OUTER APPLY builds a list with STUFF over FOR XML
                        // PATH(''): the inner select yields ",U1,U2", and STUFF(...,1,1,'')
                        // removes the first character, giving "U1,U2". REFERENCE_DOCUMENT_NUMBER
                        // uses ", " as its separator, so removing one character leaves a leading
                        // space, as in " D1, D2".
                        if (strFinalOrder.Length > 0)
                        {
                            stp[2] = stp[2] + "  ORDER BY " + strFinalOrder;
                        }
                        break;


                    // The default query inner-joins DOC_INFO on both IDOC_ID and INT_REV_NO, so a
                    // document appears only when a DOC_INFO row has the same internal revision as
                    // the transmitted one. Revision, user revision and version fall back to
                    // DOC_INFO through ISNULL. Previous-transmittal details come through
                    // CUR_TRANS_ID, and the three previous-approval columns are returned directly.
                    // PREV_CLIENT_CODE is read from DP_LEVEL_DOC_APPR_MAP by GENO_KEY when
                    // DOC_INFO.ORDER_ID is -2, and otherwise from the project's
                    // ORDER_APP_STATUS_CODES.
                    default:
                        stp[2] = "*,(SELECT DOC_INFO.iDOC_ID,DOC_INFO.APP_STAT_CODE,DOC_INFO.DOC_NO" + strLevel +
                            ",DOC_INFO.VENDOR_DOC_NO,\r\n" +
                                "							DOC_INFO.CLIENT_DOC_NO,DOC_INFO.INT_APPR_STATUS_CODE as APP_STAT_CODE_CLIENT,DOC_INFO_REV.CLIENT_REF AS PREVIOUS_REVISION_CLIENT_REF_NO ,DOC_INFO.CLIENT_REF,ISNULL(ORDER_APP_STATUS_CODES.CLIENT_CODE,DP_LEVEL_DOC_APPR_MAP.CLIENT_CODE) CLIENT_CODE,\r\n" +
                                "                            TRANS_DOC_DET.SL_NO,ISNULL(trans_doc_det.REV_NO_VALUE,doc_info.REV_NO_VALUE) as REV_NO_VALUE,ISNULL(trans_doc_det.user_rev_no_value,doc_info.USER_REV_NO_VALUE) as USER_REV_NO_VALUE, ISNULL(trans_doc_det.VERSION_NO,doc_info.VERSION_NO) as VERSION_NO,\r\n" +
                                "                            TRANS_DOC_DET.EXPECTED_RECEIVE_BACK_DATE,DOC_INFO.DOC_DESCRIPTION,FI.ORIGINAL_F_NAME,SH_DESC.SHT_DESC AS SHEET_SIZE, SH_DESC.SHT_DESC AS SHEET_DESC,\r\n" +
                                "                            TRANS_DOC_DET.COPIES,DOC_INFO.NO_OF_SHEETS,DOC_INFO.SHEET_NO, DOC_INFO.INT_APPR_STATUS_CODE, DOC_INFO.EXPECTED_RCPT_DATE,\r\n" +
                                "                            ISNULL(ORDER_INT_STATUS_CODES.INT_STATUS_DESC,INT_STAT_MSTR.INTR_STAT_DESC) AS INTR_STAT_DESC, PR_DESC.SHT_DESC AS PRINT_SIZE,DOC_INFO.APR_REQ_CODE,\r\n" +
                                "                            TRANS_DOC_DET.REMARKS AS REMARKS ,ISNULL(TRANS_DOC_DET.ORIGIN_TYPE,TASK_DOM.DESCR) AS ORIGIN_TYPE,ISNULL(TRANS_DOC_DET.ORIGIN_NAME,WD.ORGIN_NAME_CODE) AS ORIGIN_NAME,  SERVER_INTERNAL_IP,SERVER_EXTERNAL_IP ,\r\n" +
                                "                            ISNULL(TRANS_DOC_DET.USER_REV_NO_STATUS ,0) as TRANS_DOC_OVERRIDEN,ISNULL(DOC_INFO.USER_REV_NO_STATUS ,0) as DOC_INFO_OVERRIDEN,\r\n" +
                                "                            ISNULL(DOC_INFO.EXT_AGENCY_TRN_NO,'') AS EXT_AGENCY_TRN_NO, CONVERT(VARCHAR,DOC_INFO.EXT_AGENCY_TRN_RCPT_DATE,101) AS EXT_AGENCY_TRN_RCPT_DATE_STR, DOC_INFO.EXT_AGENCY_TRN_RCPT_DATE,\r\n" +
                                "                            DOC_INFO.CREATED_BY,ISNULL(DOC_INFO.RELEASED_BY,'') AS RELEASED_BY, TRANS_DOC_DET.PREV_REV_NO_VALUE,TRANS_DOC_DET.PREV_CLIENT_APPROVAL_STATUS_CODE, \r\n" +
                                "                            CONVERT(VARCHAR,DOC_INFO.CREATED_ON,101) AS CREATED_ON_STR,DOC_INFO.CREATED_ON, CONVERT(VARCHAR,DOC_INFO.RELEASED_ON,101) AS RELEASED_ON_STR,DOC_INFO.RELEASED_ON, \r\n" +
                                "                            GENEALOGY.GENEALOGY_STRING AS GENEALOGY_STRING_DOC, DSTM.DOC_STATUS_DESC AS DOC_STATUS,\r\n" +
                                "                            WD.TASK_ID, WD.TASK_NAME,WD.FORECAST_START_DATE,WD.FORECAST_FINISH_DATE,WD.INTR_START_DATE, WD.INTR_FINISH_DATE, WD.ACT_START_DATE,\r\n" +
                                "                            WD.ACT_FINISH_DATE,ISNULL(WD.WORK_PERCENT,0) AS WORK_PERCENT, ISNULL(WD.PERCENT_COMPLETED,0) as PERCENT_COMPLETED,WD.CONTRIBUTION_TO_PROJECT, \r\n" +
                                "                            WD.BUDGETED_COST,CASE WD.STATUS WHEN 0 THEN 'UNSCHEDULED' WHEN 1 THEN 'SCHEDULED' WHEN 2 THEN 'WIP' WHEN 3 THEN 'ISSUED' WHEN 4 THEN 'COMPLETED' END AS TASK_STATUS, \r\n" +
                                "                            WD.CUST_WEIGHTAGE,WD.REMARKS AS TASK_REMARKS, WD.TASK_CODE,WD.FORCAST_DATE, WD.PLAN_START_DATE,WD.PLAN_FINISH_DATE,GENTASK.GENEALOGY_STRING AS GENEALOGY_STRING_TASK,\r\n" +
                                "                            DOC_ORG_MSTR.CODE AS DOC_ORIGIN_CODE,DOC_ORG_MSTR.DESCR AS DOC_ORIGIN_DESC,'' AS ASSOCIATION_TYPE, \r\n" +

                            "                            ORIGIN_DLS.CODE as DOC_ORIGINNAME_CODE,ORIGIN_DLS.DESCRPTION as DOC_ORIGINNAME_DESCRIPTION,\r\n" +

                            "                            STRUC.SYSTEM_CODE,STRUC.GROUP_DESC,\r\n" +
                                "                            DOC_SYS.SYSTEM_CODE DOC_SYSTEM_CODE,DOC_SYS.DESCRIPTION DOC_GROUP_DESC\r\n" +
                                "							,TASK_AREA.AREA_CODE AREA_CODE ,TASK_AREA.AREA_DESCRIPTION   AREA_DESCRIPTION\r\n" +
                                "							,ORDER_AREA.AREA_CODE DOC_AREA_CODE,ORDER_AREA.AREA_DESCRIPTION  DOC_AREA_DESCRIPTION, MST.TRANS_REF_NO AS PREV_TRANS_REF_NO, MST.RELEASED_BY AS PREV_TRANS_RELEASED_BY,MST.RELEASED_ON AS PREV_TRANS_RELEASED_ON, MST.RELEASED_BY AS PREV_TRANS_RELEASED_BY,MST.RELEASED_ON AS PREV_TRANS_RELEASED_ON,DOC_TO_LOGIN_NAME.D as DOC_TO_LOGIN_NAME,DOC_CC_LOGIN_NAME.CC as DOC_CC_LOGIN_NAME,TASK_TO_LOGIN_NAME.tt as TASK_TO_LOGIN_NAME,TASK_CC_LOGIN_NAME.tc as TASK_CC_LOGIN_NAME,\r\n" +

                                "                             N'" + oTools.CompileSQL(txtLCS.Text) + "'" +
                                "  AS ISSUE_STATUS,\r\n" +
                                "                            case when TMM.LCS_CODE IS NULL THEN LIFECYCLE_STATUS_MASTER.STATUS_DESC ELSE LSM.STATUS_DESC END as ISSUE_PURPOSE, \r\n" +
                                "							case when TMM.LCS_CODE IS NULL THEN DOC_INFO.LCS_CODE else TMM.LCS_CODE END as ISSUE_PURPOSE_DOC_CODE\r\n" +
                                "                            ,REF_DOC.REFERENCE_DOCUMENT_NUMBER ,\r\n" +
                                "                            DOC_INFO.prev_app_stat_code,\r\n" +
                                "							(CASE WHEN DOC_INFO.ORDER_ID=-2 THEN (SELECT DM.CLIENT_CODE FROM DP_LEVEL_DOC_APPR_MAP DM WHERE DOC_INFO.GENO_KEY = DM.GENO_KEY  \r\n" +
                                "                                        AND DM.APP_STAT_CODE = DOC_INFO.PREV_APP_STAT_CODE) ELSE (SELECT CLIENT_CODE FROM ORDER_APP_STATUS_CODES WHERE DOC_INFO.ORDER_ID = ORDER_APP_STATUS_CODES.ORDER_ID \r\n" +
                                "                                        AND DOC_INFO.PREV_APP_STAT_CODE = ORDER_APP_STATUS_CODES.APP_STAT_CODE ) END)  PREV_CLIENT_CODE\r\n" +
                                "                                        ,ISNULL(PREV_ORDER_APP_STATUS_CODES.DESCRIPTION, PREV_APPROV_STAT_MSTR.DESCRIPTION) PREV_DESCRIPTION\r\n" +
                                "                            ,COCD.*  \r\n" +
                                "                            FROM TRANS_DOC_DET INNER JOIN DOC_INFO ON TRANS_DOC_DET.IDOC_ID=DOC_INFO.IDOC_ID AND TRANS_DOC_DET.INT_REV_NO=DOC_INFO.INT_REV_NO  \r\n" +
                                "                            INNER JOIN TRANSMITTAL_MST TMM on TMM.TRANS_ID=TRANS_DOC_DET.TRANS_ID\r\n" +
                                "                            LEFT JOIN LIFECYCLE_STATUS_MASTER ON DOC_INFO.LCS_CODE=LIFECYCLE_STATUS_MASTER.STATUS_CODE\r\n" +
                                "                            LEFT JOIN LIFECYCLE_STATUS_MASTER LSM ON TMM.LCS_CODE=LSM.STATUS_CODE \r\n" +
                                "                            LEFT JOIN CUSTOM_DOC_CHAR_DETAILS COCD ON COCD.OBJECT_TYPE=0 AND COCD.OBJECT_ID=DOC_INFO.IDOC_ID AND DOC_INFO.INT_REV_NO=COCD.OBJECT_REV_NO     \r\n" +
                                "                            OUTER APPLY ( SELECT TOP 1 CLIENT_REF FROM DOC_INFO_REV DIR WHERE DIR.IDOC_ID = DOC_INFO.IDOC_ID ORDER BY INT_REV_NO DESC   ) DOC_INFO_REV \r\n" +
                                "                            LEFT JOIN FILE_INDEX FI ON FI.FILE_ID = DOC_INFO.FILE_ID\r\n" +
                                "                            LEFT JOIN DOC_APR_REQ_CODES_MSTR ON DOC_INFO.APR_REQ_CODE=DOC_APR_REQ_CODES_MSTR.APR_REQ_CODE \r\n" +
                                "                            LEFT JOIN DOC_SIZE_MSTR SH_DESC ON DOC_INFO.SHEET_SIZE=SH_DESC.SHT_SIZE \r\n" +
                                "                            LEFT JOIN DOC_SIZE_MSTR PR_DESC ON TRANS_DOC_DET.PRINT_SIZE=PR_DESC.SHT_SIZE \r\n" +
                                "                            LEFT OUTER JOIN SERVER_MST ON SERVER_MST.SERVER_ID=" + oTools.ServerID.ToString() + "" +
                                "LEFT JOIN INT_STAT_MSTR ON DOC_INFO.INT_APPR_STATUS_CODE = INT_STAT_MSTR.INTR_STAT_CODE  \r\n" +
                                "                            LEFT JOIN ORDER_INT_STATUS_CODES ON ORDER_INT_STATUS_CODES.ORDER_ID=DOC_INFO.ORDER_ID AND ORDER_INT_STATUS_CODES.INT_STATUS_CODE=DOC_INFO.INT_APPR_STATUS_CODE \r\n" +
                                "                            LEFT JOIN GENEALOGY ON DOC_INFO.GENO_KEY = GENEALOGY.GENO_KEY \r\n" +
                                "                            LEFT JOIN DP_LEVEL_DOC ON DOC_INFO.GENO_KEY = DP_LEVEL_DOC.GENO_KEY\r\n" +
                                "                            LEFT JOIN DP_LEVEL_DOC_APPR_MAP ON DOC_INFO.GENO_KEY = DP_LEVEL_DOC_APPR_MAP.GENO_KEY AND DP_LEVEL_DOC_APPR_MAP.APP_STAT_CODE=DOC_INFO.APP_STAT_CODE\r\n" +
                                "                            LEFT JOIN ORDER_APP_STATUS_CODES ON DOC_INFO.ORDER_ID = ORDER_APP_STATUS_CODES.ORDER_ID AND ORDER_APP_STATUS_CODES.APP_STAT_CODE=DOC_INFO.APP_STAT_CODE\r\n" +
                                "                            LEFT JOIN DOC_ORG_MSTR ON  DP_LEVEL_DOC.DOC_ORIGIN_CODE = DOC_ORG_MSTR.ID \r\n" +

                            "                            OUTER APPLY (SELECT ORG.ORIGIN AS ID,ORG.ORIGIN_CODE AS CODE,ORG.ORIGIN_NAME AS DESCRPTION FROM ORIGIN ORG WHERE  ORG.ORIGIN=DOC_INFO.DOC_ORIGIN_TYPE AND ORG.ORIGIN_CODE=DOC_INFO.DOC_ORIGIN) ORIGIN_DLS\r\n" +

                            "                            LEFT JOIN WBS_OBJECTS WO ON WO.OBJECT_ID =DOC_INFO.IDOC_ID AND WO.LINK_TYPE = 0 AND WO.OBJECT_TYPE = 0\r\n" +
                                "                            LEFT JOIN WBS_DETAILS WD ON WD.TASK_ID =WO.TASK_ID  AND WD.TASK_REVNO=WO.TASK_REV_NO\r\n" +
                                "                            LEFT JOIN DOC_ORG_MSTR TASK_DOM ON WD.DOC_ORGIN_CODE= TASK_DOM.ID \r\n" +
                                "                            LEFT JOIN GENEALOGY GENTASK ON GENTASK.GENO_KEY =WD.GENO_KEY      \r\n" +
                                "                            LEFT JOIN WF_RUN ON WF_RUN.OBJECT_ID = WD.TASK_ID AND WF_RUN.OBJECT_TYPE = 'TSK'\r\n" +
                                "                            INNER JOIN DOC_STATUS_MSTR DSTM ON DSTM.DOC_STATUS_ID = DOC_INFO.DOC_STATUS \r\n" +
                                "                            \r\n" +
                                "                             LEFT OUTER JOIN ORDER_APP_STATUS_CODES PREV_ORDER_APP_STATUS_CODES \r\n" +
                                "							ON PREV_ORDER_APP_STATUS_CODES.ORDER_ID=DOC_INFO.ORDER_ID  \r\n" +
                                "							AND PREV_ORDER_APP_STATUS_CODES.APP_STAT_CODE=DOC_INFO.PREV_APP_STAT_CODE\r\n" +
                                "							LEFT OUTER JOIN APPROV_STAT_MSTR  PREV_APPROV_STAT_MSTR ON PREV_APPROV_STAT_MSTR.APP_STAT_CODE =DOC_INFO.PREV_APP_STAT_CODE\r\n" +

                                "                            OUTER APPLY(SELECT STUFF((SELECT DISTINCT   ','+USER_NAME   FROM (                            \r\n" +
                                "                                        SELECT  DISTINCT  UM.USER_NAME" +
                                " FROM   WF_RUN WR " +
                                "                                        INNER JOIN WF_RUN_STAGE_STATUS  WACT \r\n" +
                                "                                                ON WACT.RUN_ID = WR.RUN_ID AND WACT.STATUS=0\r\n" +
                                "                                        INNER JOIN WF_TEAM_LINK_DET WL \r\n" +
                                "                                                 ON WL.WF_TEAM_ID = WR.WF_TEAM_ID AND WACT.STAGE_ID = WL.SOURCE_STAGE_ID \r\n" +
                                "                                        LEFT JOIN WF_RUN_STAGE_RES_LIST WLST ON WLST.RUN_ID=WR.RUN_ID\r\n" +
                                "										 AND WL.DESTINATION_STAGE_ID = WLST.STAGE_ID AND WL.LINK_TYPE=0                    \r\n" +
                                "				                        INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=WLST.LOGIN_NAME\r\n" +
                                "				                                 AND USERDISABLED=0 \r\n" +
                                "                                        INNER JOIN TRANS_DOC_DET TD " +
                                " ON TD.IDOC_ID = WR.OBJECT_ID " +
                                "			                                     AND TD.IDOC_ID = DOC_INFO.IDOC_ID " +
                                "                                                 AND TD.TRANS_ID =  N'" + iTrnId.ToString() + "' AND WR.OBJECT_TYPE='DOC') AS K\r\n" +
                                "				                                 FOR XML PATH('')\r\n" +
                                "                                            ),1,1,'')D\r\n" +
                                "                                )DOC_TO_LOGIN_NAME\r\n" +

                                "                             OUTER APPLY(SELECT STUFF((SELECT DISTINCT   ','+USER_NAME   FROM ( \r\n" +
                                "	                                     SELECT  DISTINCT  UM.USER_NAME " +
                                " FROM WF_RUN WR " +
                                "                                         INNER JOIN WF_RUN_STAGE_STATUS  WACTCC \r\n" +
                                "                                                  ON WACTCC.RUN_ID = WR.RUN_ID AND WACTCC.STATUS=0\r\n" +
                                "                                          INNER JOIN WF_TEAM_LINK_DET WL \r\n" +
                                "                                                  ON WL.WF_TEAM_ID = WR.WF_TEAM_ID \r\n" +
                                "                                                  AND WACTCC.STAGE_ID = WL.SOURCE_STAGE_ID \r\n" +
                                "                                          LEFT JOIN WF_RUN_STAGE_CC_RES_LIST WLST ON WLST.RUN_ID=WR.RUN_ID\r\n" +
                                "										  AND WL.DESTINATION_STAGE_ID = WLST.STAGE_ID AND WL.LINK_TYPE=0   \r\n" +
                                "				                          INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME=WLST.LOGIN_NAME\r\n" +
                                "				                                  AND USERDISABLED=0 " +
                                "                                          INNER JOIN TRANS_DOC_DET TD ON TD.IDOC_ID = WR.OBJECT_ID " +
                                " 	\r\n                                                  AND TD.IDOC_ID=DOC_INFO.IDOC_ID     	\r\n" +
                                "		                                         \r\n                                                  AND TD.trans_id =  N'" + iTrnId.ToString() + "'" +
                                "  AND WR.OBJECT_TYPE='DOC')AS K\r\n" +
                                "				                                  FOR XML PATH('')),1,1,'')CC\r\n" +
                                "                                  )DOC_CC_LOGIN_NAME \r\n" +

                                "                              OUTER APPLY(SELECT STUFF((SELECT DISTINCT ',' + USER_NAME FROM (                                                \r\n" +
                                "                                           SELECT DISTINCT UM.USER_NAME" +
                                " FROM WF_RUN WR " +
                                "                                           INNER JOIN WF_RUN_STAGE_STATUS WACTTSK \r\n" +
                                "                                                  ON WACTTSK.RUN_ID = WR.RUN_ID AND WACTTSK.STATUS=0\r\n" +
                                "                                           INNER JOIN WF_TEAM_LINK_DET WL \r\n" +
                                "                                                  ON WL.WF_TEAM_ID = WR.WF_TEAM_ID \r\n" +
                                "                                                  AND WACTTSK.STAGE_ID =WL.SOURCE_STAGE_ID \r\n" +
                                "                                           LEFT JOIN WF_RUN_STAGE_CC_RES_LIST WLST ON WLST.RUN_ID=WR.RUN_ID\r\n" +
                                "											 AND WL.DESTINATION_STAGE_ID = WLST.STAGE_ID AND WL.LINK_TYPE=0    \r\n" +
                                "                                           INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME = WLST.LOGIN_NAME \r\n" +
                                "                                                  AND USERDISABLED = 0 " +
                                "                                           INNER JOIN WBS_OBJECTS WO \r\n" +
                                "                                                  ON WO.TASK_ID = WR.OBJECT_ID AND  WO.OBJECT_TYPE=0 " +
                                "                                           INNER JOIN TRANS_DOC_DET TD \r\n" +
                                "                                                  ON TD.IDOC_ID = WO.OBJECT_ID                  \r\n" +
                                "                                                  WHERE  WACTTSK.RUN_ID = WF_RUN.RUN_ID AND TD.TRANS_ID=" + iTrnId.ToString() + "\r\n" +
                                "                                                  AND WR.OBJECT_TYPE='TSK' )AS K  \r\n" +
                                "                                                FOR XML PATH('')), 1, 1, '')TC\r\n" +
                                "                                 )TASK_CC_LOGIN_NAME \r\n" +

                                "                                OUTER APPLY(SELECT STUFF((SELECT DISTINCT ',' + USER_NAME FROM(                                                          \r\n" +
                                "                                           SELECT DISTINCT UM.USER_NAME" +
                                " FROM   WF_RUN WR " +
                                "                                           INNER JOIN WF_RUN_STAGE_STATUS WTSKCC \r\n" +
                                "                                                  ON WTSKCC.RUN_ID = WR.RUN_ID AND WTSKCC.STATUS=0\r\n" +
                                "                                           INNER JOIN WF_TEAM_LINK_DET WL \r\n" +
                                "                                                  ON WL.WF_TEAM_ID = WR.WF_TEAM_ID \r\n" +
                                "                                                  AND WTSKCC.STAGE_ID =WL.SOURCE_STAGE_ID \r\n" +
                                "                                           LEFT JOIN WF_RUN_STAGE_RES_LIST WLST \r\n" +
                                "                                                  ON WLST.RUN_ID = WR.RUN_ID \r\n" +
                                "                                                  AND WL.DESTINATION_STAGE_ID =WLST.STAGE_ID AND wl.LINK_TYPE=0\r\n" +
                                "                                           INNER JOIN USER_MSTR UM \r\n" +
                                "                                                  ON UM.LOGIN_NAME =WLST.LOGIN_NAME \r\n" +
                                "                                                  AND USERDISABLED = 0 \r\n" +
                                "	                                       INNER JOIN WBS_OBJECTS WO ON WO.TASK_ID=WR.OBJECT_ID AND WO.OBJECT_TYPE=0 \r\n" +
                                "                                           INNER JOIN TRANS_DOC_DET TD \r\n" +
                                "                                                  ON TD.IDOC_ID = WO.OBJECT_ID \r\n" +
                                "                                                  WHERE  WTSKCC.RUN_ID = WF_RUN.RUN_ID AND TD.TRANS_ID=" + iTrnId.ToString() + "\r\n" +
                                "						          AND WR.OBJECT_TYPE='TSK'     )AS K \r\n" +
                                "                                                  FOR xml path('')), 1, 1, '')TT\r\n" +
                                "                               )TASK_TO_LOGIN_NAME \r\n" +
                                "                             OUTER APPLY(SELECT stuff((SELECT ', ' +DOC_NO FROM DOC_REF_DOC DRD\r\n" +
                                "							INNER JOIN DOC_INFO DI ON DI.IDOC_ID=DRD.IDOC_ID AND DI.INT_REV_NO=DRD.DOC_INT_REV_NO\r\n" +
                                "							WHERE DRD.REF_IDOC_ID=DOC_INFO.IDOC_ID AND DRD.REF_INT_REV_NO=DOC_INFO.INT_REV_NO\r\n" +
                                "							for xml path('')\r\n" +
                                "						),1,1,'')REFERENCE_DOCUMENT_NUMBER)REF_DOC\r\n" +

                                "                            LEFT JOIN(SELECT DISTINCT WBS_OBJECTS.OBJECT_ID, ORDER_SYSTEM.SYSTEM_CODE , PART_GROUP_MSTR.GROUP_DESC  \r\n" +
                                "                            FROM WBS_OBJECTS INNER JOIN WBS_DETAILS ON WBS_DETAILS.TASK_ID = WBS_OBJECTS.TASK_ID  \r\n" +
                                "                            INNER JOIN ORDER_SYSTEM ON WBS_DETAILS.SYSTEM_ID = ORDER_SYSTEM.ORD_SYS_ID  \r\n" +
                                "                            INNER JOIN PART_GROUP_MSTR on  PART_GROUP_MSTR.GROUP_CODE =ORDER_SYSTEM.SYSTEM_CODE \r\n" +
                                "                            LEFT JOIN TRANS_QUEUE TQ ON TQ.OBJECT_ID = WBS_DETAILS.TASK_ID AND TQ.OBJECT_TYPE ='TSK'  \r\n" +
                                "                            WHERE  WBS_OBJECTS.OBJECT_TYPE =0 AND WBS_OBJECTS.LINK_TYPE =0  AND WBS_DETAILS.SYSTEM_ID IS NOT NULL) \r\n" +
                                "							STRUC ON STRUC.OBJECT_ID = TRANS_DOC_DET.IDOC_ID \r\n" +

                                "                            LEFT JOIN (SELECT DISTINCT AREA_CODE,AREA_DESCRIPTION,WBS_OBJECTS.OBJECT_ID FROM WBS_OBJECTS  \r\n" +
                                "                            INNER JOIN WBS_DETAILS ON WBS_DETAILS.TASK_ID = WBS_OBJECTS.TASK_ID  AND WBS_DETAILS.TASK_REVNO=WBS_OBJECTS.TASK_REV_NO\r\n" +
                                "                            INNER JOIN ORDER_AREA  ON WBS_DETAILS.AREACODE_ID = ORDER_AREA.ORD_AREA_ID \r\n" +
                                "                            INNER JOIN DOC_INFO   ON DOC_INFO.IDOC_ID = WBS_OBJECTS.OBJECT_ID\r\n" +
                                "                            INNER JOIN TRANS_DOC_DET ON TRANS_DOC_DET.IDOC_ID = WBS_OBJECTS.OBJECT_ID\r\n" +
                                "                            WHERE WBS_OBJECTS.OBJECT_TYPE =0 AND WBS_OBJECTS.LINK_TYPE =0   \r\n" +
                                "                            AND ISNULL(WBS_DETAILS.WF_TEAM_ID,0) > 0 AND WBS_DETAILS.AREACODE_ID IS NOT NULL AND \r\n" +
                                "                            WBS_OBJECTS.OBJECT_TYPE =0 AND WBS_OBJECTS.LINK_TYPE =0 AND \r\n" +
                                "                            TRANS_DOC_DET.TRANS_ID=" + iTrnId.ToString() + " )\r\n" +
                                "                            TASK_AREA ON TASK_AREA.OBJECT_ID = TRANS_DOC_DET.IDOC_ID \r\n" +

                                "							LEFT JOIN  ORDER_AREA ON ORDER_AREA.ORDER_ID=DOC_INFO.ORDER_ID  AND \r\n" +
                                "							DOC_INFO.IDOC_ID=TRANS_DOC_DET.IDOC_ID AND ORDER_AREA.ORD_AREA_ID= DOC_INFO.AREACODE_ID\r\n" +

                                "                            LEFT JOIN ORDER_SYSTEM DOC_SYS ON DOC_SYS.ORDER_ID=DOC_INFO.ORDER_ID  AND \r\n" +
                                "							DOC_INFO.IDOC_ID=TRANS_DOC_DET.IDOC_ID AND DOC_SYS.ORD_SYS_ID=DOC_INFO.SYSTEM_ID\r\n" +

                                "                            LEFT JOIN\r\n" +
                                "							(SELECT INT_REV_NO,TM_PRE1.TRANS_REF_NO,TM_PRE1.RELEASED_BY,TM_PRE1.RELEASED_ON,IDOC_ID  FROM DOC_INFO DI\r\n" +
                                "							LEFT JOIN TRANSMITTAL_MST TM_PRE1 ON TM_PRE1.TRANS_ID = DI.CUR_TRANS_ID \r\n" +
                                "							UNION ALL\r\n" +
                                "							SELECT INT_REV_NO,TM_PRE2.TRANS_REF_NO,TM_PRE2.RELEASED_BY,TM_PRE2.RELEASED_ON,IDOC_ID   FROM DOC_INFO_REV DIR\r\n" +
                                "							LEFT JOIN TRANSMITTAL_MST TM_PRE2 ON TM_PRE2.TRANS_ID = DIR.CUR_TRANS_ID)MST \r\n" +
                                "                            ON  TRANS_DOC_DET.IDOC_ID = MST.IDOC_ID AND TRANS_DOC_DET.INT_REV_NO = MST.INT_REV_NO \r\n" +

                                "                            WHERE TRANS_DOC_DET.TRANS_ID=" + iTrnId.ToString() + ")";
                        // Placement is the same as in the first branch: the ordering follows the
                        // closing parenthesis and uses the ascending list built from
                        // TRANS_TEMP_MAPP_ORDER.
                        if (strFinalOrder.Length > 0)
                        {
                            stp[2] = stp[2] + "  ORDER BY " + strFinalOrder;
                        }
                        break;
                }



                // Returns one row per TO/CC entry of the transmittal; rows with TO_CC_DL 0 are
                // treated as TO recipients below, and rows with 1 as CC. ADD1 to ADD3 and CITY
                // come from the customer, vendor or other-unit master, picked by the user's
                // ORIGIN_CODE 'C', 'V' or 'O'. U_ADD1 to U_ADD4 are the user's own address lines.
                // USER_AND_COMPANY_NAME appends the company in parentheses, using SYS_CONFIG's
                // ORGANISATION_NAME for 'I'.
                stp[3] = "*,select TRANS_TO_CC_DL_DET.USER_ID,TO_CC_DL,USER_NAME,EXT_MAIL_ID,NO_OF_COPIES,"
                    + " case USER_MSTR.ORIGIN_CODE when 'C' then CUSTOMER_MSTR.ADDR1 when 'V' then VENDOR_HDR_MST.ADDR1 when 'O' then OTHUNIT_HDR_MSTR.ADDR1 end AS ADD1,"
                    + " case USER_MSTR.ORIGIN_CODE when 'C' then CUSTOMER_MSTR.ADDR2 when 'V' then VENDOR_HDR_MST.ADDR2 when 'O' then OTHUNIT_HDR_MSTR.ADDR2 end AS ADD2,"
                    + " case USER_MSTR.ORIGIN_CODE when 'C' then CUSTOMER_MSTR.ADDR3 when 'V' then VENDOR_HDR_MST.ADDR3 when 'O' then OTHUNIT_HDR_MSTR.ADDR3 end AS ADD3,"
                    + " case USER_MSTR.ORIGIN_CODE when 'C' then CUSTOMER_MSTR.CITY when 'V' then VENDOR_HDR_MST.CITY when 'O' then OTHUNIT_HDR_MSTR.CITY end AS CITY,"
                    + " USER_MSTR.ADD1  AS U_ADD1,USER_MSTR.ADD2  AS U_ADD2,USER_MSTR.ADD3  AS U_ADD3, USER_MSTR.ADD4  AS U_ADD4,USER_MSTR.CITY  AS U_CITY,"
                    + " USER_MSTR.ORIGIN_CODE "
                    + " , CASE USER_MSTR.ORIGIN_CODE " +
                        "   WHEN 'C' THEN user_name +'('+ CUSTOMER_MSTR.NAME +')' " +
                        "   WHEN 'V' THEN user_name +'('+ VENDOR_HDR_MST.VENDOR_NAME +')' " +
                        "   WHEN 'O' THEN user_name +'('+ OTHUNIT_HDR_MSTR.OTHER_UNIT_NAME +')' " +
                        "   WHEN 'I' THEN user_name +'('+ (SELECT ORGANISATION_NAME FROM SYS_CONFIG) +')' END AS " +
                        " USER_AND_COMPANY_NAME,"
                        + " USER_MSTR.DISPLN_CODE, "
                    + " TO_DISCIPLINE.TO_DISC as TO_USER_AND_DISCIPLINE, CC_DISCIPLINE.CC_DISC as CC_USER_AND_DISCIPLINE"
                    + " from TRANS_TO_CC_DL_DET"
                    + " LEFT JOIN USER_MSTR ON TRANS_TO_CC_DL_DET.USER_ID=USER_MSTR.LOGIN_NAME"
                    + " LEFT JOIN CUSTOMER_MSTR ON USER_MSTR.DISPLN_CODE=CUSTOMER_MSTR.CUSTOMER_CODE AND USER_MSTR.ORIGIN_CODE='C'"
                    + " LEFT JOIN VENDOR_HDR_MST ON USER_MSTR.DISPLN_CODE=VENDOR_HDR_MST.VENDOR_CODE AND USER_MSTR.ORIGIN_CODE='V'"
                    + " LEFT JOIN OTHUNIT_HDR_MSTR ON USER_MSTR.DISPLN_CODE=OTHUNIT_HDR_MSTR.OTHER_UNIT_CODE AND USER_MSTR.ORIGIN_CODE='O' " +

                        " OUTER APPLY (SELECT UM.USER_NAME+'('+DM.DISPLN_NAME+')' AS TO_DISC" +
                        " FROM USER_MSTR UM " +
                        " LEFT JOIN DISCIPLINE_MSTR DM " +
                        " ON DM.DISPLN_CODE = UM.DISPLN_CODE " +
                        " WHERE UM.LOGIN_NAME=TRANS_TO_CC_DL_DET.USER_ID " +
                        " AND TRANS_TO_CC_DL_DET.TO_CC_DL=0 AND DM.DISPLN_NAME IS NOT NULL AND UM.ORIGIN_CODE='I' " +
                        " UNION " +
                        " SELECT UM.USER_NAME + '(' + VH.VENDOR_NAME + ')' AS TO_DISC FROM   USER_MSTR UM " +
                        " LEFT JOIN VENDOR_HDR_MST VH ON VH.VENDOR_CODE = UM.DISPLN_CODE " +
                        " WHERE  UM.LOGIN_NAME = TRANS_TO_CC_DL_DET.USER_ID " +
                        " AND TRANS_TO_CC_DL_DET.TO_CC_DL = 0 AND VH.VENDOR_NAME " +
                        " IS NOT NULL " +
                        " AND UM.ORIGIN_CODE='V' " +
                        " UNION " +
                        " SELECT UM.USER_NAME + '(' + CM.NAME + ')' AS TO_DISC FROM   USER_MSTR UM " +
                        " LEFT JOIN CUSTOMER_MSTR CM " +
                        " ON CM.CUSTOMER_CODE = UM.DISPLN_CODE WHERE  UM.LOGIN_NAME = TRANS_TO_CC_DL_DET.USER_ID " +
                        " AND TRANS_TO_CC_DL_DET.TO_CC_DL = 0 " +
                        "  AND CM.NAME IS NOT NULL  " +
                        " AND UM.ORIGIN_CODE='C' " +
                        " UNION " +
                        " SELECT UM.USER_NAME + '(' + OM.OTHER_UNIT_NAME + ')' AS TO_DISC FROM   USER_MSTR UM " +
                        "  LEFT JOIN OTHUNIT_HDR_MSTR OM ON OM.OTHER_UNIT_CODE = UM.DISPLN_CODE WHERE  UM.LOGIN_NAME = TRANS_TO_CC_DL_DET.USER_ID " +
                        " AND TRANS_TO_CC_DL_DET.TO_CC_DL = 0 " +
                        "  AND OM.OTHER_UNIT_NAME IS NOT NULL " +
                        " AND UM.ORIGIN_CODE='O')TO_DISCIPLINE " +

                        "  OUTER APPLY ( SELECT UM.user_name + '(' + DM.displn_name + ')' AS CC_DISC FROM   USER_MSTR UM LEFT JOIN DISCIPLINE_MSTR DM ON DM.DISPLN_CODE = UM.DISPLN_CODE  " +
                        "  WHERE  UM.LOGIN_NAME = TRANS_TO_CC_DL_DET.USER_ID " +
                        " AND TRANS_TO_CC_DL_DET.TO_CC_DL = 1	 AND DM.DISPLN_NAME IS NOT NULL AND UM.ORIGIN_CODE='I'  " +
                        " UNION " +
                        " SELECT UM.USER_NAME + '(' + VH.VENDOR_NAME + ')' AS CC_DISC FROM   USER_MSTR UM LEFT JOIN VENDOR_HDR_MST VH ON VH.VENDOR_CODE = UM.DISPLN_CODE " +
                        " WHERE  UM.LOGIN_NAME = TRANS_TO_CC_DL_DET.USER_ID AND TRANS_TO_CC_DL_DET.TO_CC_DL = 1   AND VH.VENDOR_NAME IS NOT NULL  AND UM.ORIGIN_CODE='V' " +
                        " UNION " +
                        " SELECT UM.USER_NAME +  '('  + CM.NAME + ')' AS CC_DISC FROM   USER_MSTR UM LEFT JOIN CUSTOMER_MSTR CM ON CM.CUSTOMER_CODE = UM.DISPLN_CODE " +
                        " WHERE  UM.LOGIN_NAME = TRANS_TO_CC_DL_DET.USER_ID AND TRANS_TO_CC_DL_DET.TO_CC_DL = 1    AND CM.NAME IS NOT NULL " +
                        " AND UM.ORIGIN_CODE='C' " +
                        " UNION " +
                        " SELECT UM.USER_NAME + '(' + OM.OTHER_UNIT_NAME + ')' AS CC_DISC FROM   USER_MSTR UM LEFT JOIN OTHUNIT_HDR_MSTR OM ON OM.OTHER_UNIT_CODE = UM.DISPLN_CODE " +
                        " WHERE  UM.LOGIN_NAME = TRANS_TO_CC_DL_DET.USER_ID AND TRANS_TO_CC_DL_DET.TO_CC_DL = 1   AND OM.other_unit_name IS NOT NULL " +
                        " AND UM.ORIGIN_CODE='O')CC_DISCIPLINE " +

                        " WHERE TRANS_ID=" + iTrnId.ToString();

                // Picks one vendor linked to a TO recipient through the user's DISPLN_CODE. TOP 1
                // has no ORDER BY, so when there are several vendor recipients the database
                // decides which one is returned.
                stp[4] = "*,SELECT TOP 1 VENDOR_HDR_MST.VENDOR_CODE, VENDOR_HDR_MST.VENDOR_NAME, VENDOR_HDR_MST.ADDR1, VENDOR_HDR_MST.ADDR2, "
                    + " VENDOR_HDR_MST.ADDR3, VENDOR_HDR_MST.CITY, VENDOR_HDR_MST.PHONE,VENDOR_HDR_MST.FAX,VENDOR_HDR_MST.EMAIL,VENDOR_HDR_MST.MOBILE,"
                    + " USER_MSTR.LOGIN_NAME,USER_MSTR.EXT_MAIL_ID FROM USER_MSTR INNER JOIN VENDOR_HDR_MST ON  USER_MSTR.DISPLN_CODE = VENDOR_HDR_MST.VENDOR_CODE"
                    + " INNER JOIN TRANS_TO_CC_DL_DET TC ON USER_MSTR.LOGIN_NAME=TC.USER_ID AND TC.TO_CC_DL=0 AND TC.TRANS_ID=" + iTrnId.ToString();

                // Returns the template's custom-property mappings (CUSTOM_PROPERTY=1) together
                // with each characteristic's TABLE_ID. Later steps slice this table by
                // DETAIL_SECTION and CHAR_OBJ_TYPE into project, transmittal-type, document and
                // task characteristic requests.
                stp[5] = "*,SELECT TEMPLATE_FILE_ID,TRANSMITTAL_TEMPLATE_MAPPING.FIELD_NAME,TARGET_LOCATION,DETAIL_SECTION,"
                    + " CUSTOM_PROPERTY,TRANSMITTAL_TEMPLATE_MAPPING.CHAR_ID,INSERT_NEW_ROW,CUSTOM_CHAR_MSTR.TABLE_ID,TRANSMITTAL_TEMPLATE_MAPPING.CHAR_OBJ_TYPE FROM TRANSMITTAL_TEMPLATE LEFT JOIN TRANSMITTAL_TEMPLATE_MAPPING"
                    + " ON TRANSMITTAL_TEMPLATE.TEMPLATE_ID=TRANSMITTAL_TEMPLATE_MAPPING.TEMPLATE_ID "
                    + " LEFT JOIN CUSTOM_CHAR_MSTR ON TRANSMITTAL_TEMPLATE_MAPPING.CHAR_ID=CUSTOM_CHAR_MSTR.CHAR_ID WHERE "
                    + " TRANSMITTAL_TEMPLATE.TEMPLATE_ID=" + iTempId.ToString()
                    + " AND CUSTOM_PROPERTY=1 ORDER BY CUSTOM_CHAR_MSTR.TABLE_ID ";

                // This single flag row of the template is read into iInsertRow and bInsertRow
                // after the batch.
                stp[6] = "*,SELECT INSERT_NEW_ROW FROM TRANSMITTAL_TEMPLATE WHERE TEMPLATE_ID =" + iTempId.ToString();

                // Runs all seven queries in one call. A result of -1 skips the whole reshaping and
                // generation block, and the method returns -1 with rsErr as GetData set it.
                iRet = oTools.GetData(oTools.Native, stp, ref ds, ref rsErr);

                if (iRet != -1)
                {
                    // The previous-approval copy needs both document rows and DOC_DETAILS rows.
                    // Otherwise the document table is left as the query returned it.
                    if (ds != null && ds.Tables.Count > 2 && ds.Tables[2].Rows.Count > 0 && dtTransmittalDetails != null && dtTransmittalDetails.Rows.Count > 0)
                    {
                        // Only the first document query lacks all three columns, so this copy runs
                        // for Created, Released and Deleted transmittals.
                        // DataColumnCollection.Contains ignores case, so the default query's
                        // lower-case prev_app_stat_code counts as present.
                        if (!ds.Tables[2].Columns.Contains("PREV_APP_STAT_CODE") && !ds.Tables[2].Columns.Contains("PREV_CLIENT_CODE") && !ds.Tables[2].Columns.Contains("PREV_DESCRIPTION"))
                        {
                            // The three columns are added as strings, whatever type the
                            // DOC_DETAILS values have; each value is copied as its ToString text.
                            ds.Tables[2].Columns.Add("PREV_APP_STAT_CODE", typeof(string));
                            ds.Tables[2].Columns.Add("PREV_CLIENT_CODE", typeof(string));
                            ds.Tables[2].Columns.Add("PREV_DESCRIPTION", typeof(string));
                            for (int i = 0; i < ds.Tables[2].Rows.Count; i++)
                            {
                                string idocId = ds.Tables[2].Rows[i]["idoc_id"].ToString();
                                // Matches on the numeric IDOC_ID and takes the first matching
                                // DOC_DETAILS row. Documents without a match keep empty cells in
                                // the three new columns. An empty idoc_id would make the filter
                                // expression invalid and throw into the outer catch.
                                DataRow[] foundRow = dtTransmittalDetails.Select("IDOC_ID=" + idocId);
                                if (foundRow != null && foundRow.Length > 0)
                                {
                                    string prevAPPStatusCode = foundRow[0]["PREV_APP_STAT_CODE"].ToString();
                                    string prevCLIENTCode = foundRow[0]["PREV_CLIENT_CODE"].ToString();
                                    string prevDESCRIPTION = foundRow[0]["PREV_DESCRIPTION"].ToString();
                                    ds.Tables[2].Rows[i]["PREV_APP_STAT_CODE"] = prevAPPStatusCode;
                                    ds.Tables[2].Rows[i]["PREV_CLIENT_CODE"] = prevCLIENTCode;
                                    ds.Tables[2].Rows[i]["PREV_DESCRIPTION"] = prevDESCRIPTION;
                                    // AcceptChanges after each filled row marks the new values as
                                    // original rather than modified.
                                    ds.Tables[2].AcceptChanges();
                                }
                            }
                        }
                    }
                    if (ds != null && ds.Tables.Count > 6 && ds.Tables[6].Rows.Count > 0)
                    {
                        // int.TryParse leaves 0 for an empty or non-numeric value, so those cases
                        // also set bInsertRow to false. A value other than 0 or 1 leaves
                        // bInsertRow unchanged.
                        int.TryParse(ds.Tables[6].Rows[0]["INSERT_NEW_ROW"].ToString(), out iInsertRow);
                        if (iInsertRow == 1)
                        {
                            bInsertRow = true;
                        }
                        else if (iInsertRow == 0)
                        {
                            bInsertRow = false;
                        }
                    }

                    // Everything up to and including the task characteristic table happens only
                    // when the transmittal has at least one TO or CC row. That includes appending
                    // the four characteristic tables; without recipients, the DataSet keeps only
                    // the seven query tables before the document summary is added.
                    if (ds != null && ds.Tables.Count > 3 && ds.Tables[3].Rows.Count > 0)
                    {
                        // The CC pass builds strCC (names joined by ';'), strCCEmail (addresses
                        // joined by ','), strCCAdr (name-and-address blocks), and the company and
                        // discipline lists. The TO pass builds the matching TO strings. iToSl and
                        // iCCSl number the entries from 1.
                        string strCC = string.Empty;
                        string strCCEmail = string.Empty;
                        string strCCAdr = string.Empty;
                        string strTO = string.Empty;
                        string strTOEmail = string.Empty;
                        string strTOAdr = string.Empty;
                        string strUserAdr = string.Empty;
                        string strCCUserAndCompanyName = string.Empty;
                        string strCCUserAndDiscipline = string.Empty;
                        int iToSl = 1;
                        int iCCSl = 1;
                        string strToUserAndCompanyName = string.Empty;
                        string strToUserAndDiscipline = string.Empty;
                        string strContactName = string.Empty;
                        string strTemp = string.Empty;

                        // DefaultView.ToTable copies only the CC rows (TO_CC_DL=1) into a separate
                        // table, so Rows.Count below is the number of CC rows, not of all
                        // recipients. The row filter stays set on ds.Tables[3].DefaultView
                        // afterwards.
                        ds.Tables[3].DefaultView.RowFilter = "TO_CC_DL=1";
                        oReturnDataTable = ds.Tables[3].DefaultView.ToTable();

                        if (oReturnDataTable != null)
                        {

                            foreach (DataRow dtr in oReturnDataTable.Rows)
                            {
                                // strContactName is rebuilt for every row from that user's own
                                // address lines, U_ADD1 to U_ADD4.
                                strContactName = string.Empty;
                                // The first row's name is taken even when blank; later rows are
                                // appended with ';' only when non-blank. Because the test is
                                // whether strCC is empty, a blank first name simply lets the next
                                // row start the list.
                                if (strCC == string.Empty)
                                    strCC = dtr["USER_NAME"].ToString();
                                else
                                {
                                    if (dtr["USER_NAME"].ToString().Trim().Length > 0)
                                        strCC = strCC + ";" + dtr["USER_NAME"].ToString();
                                }

                                // E-mail addresses use ',' as the separator, unlike the ';' of the
                                // name lists.
                                if (strCCEmail == string.Empty)
                                    strCCEmail = dtr["EXT_MAIL_ID"].ToString();
                                else
                                {
                                    if (dtr["EXT_MAIL_ID"].ToString().Trim().Length > 0)
                                        strCCEmail = strCCEmail + "," + dtr["EXT_MAIL_ID"].ToString();
                                }

                                // USER_AND_COMPANY_NAME values, such as "name(company)", follow
                                // the same first-then-append rule with ';'.
                                if (strCCUserAndCompanyName == string.Empty)
                                    strCCUserAndCompanyName = dtr["USER_AND_COMPANY_NAME"].ToString();
                                else
                                {
                                    if (dtr["USER_AND_COMPANY_NAME"].ToString().Trim().Length > 0)
                                        strCCUserAndCompanyName = strCCUserAndCompanyName + ";" + dtr["USER_AND_COMPANY_NAME"].ToString();
                                }

                                // Only CC rows carry CC_USER_AND_DISCIPLINE, because the recipient
                                // query fills it only where TO_CC_DL is 1.
                                if (strCCUserAndDiscipline == string.Empty)
                                    strCCUserAndDiscipline = dtr["CC_USER_AND_DISCIPLINE"].ToString();
                                else
                                {
                                    if (dtr["CC_USER_AND_DISCIPLINE"].ToString().Trim().Length > 0)
                                        strCCUserAndDiscipline = strCCUserAndDiscipline + ";" + dtr["CC_USER_AND_DISCIPLINE"].ToString();
                                }

                                // Non-empty address lines are joined with ",\n", and a final
                                // newline is added after them. Example: U_ADD1 "Dept A", U_ADD2
                                // empty and U_ADD3 "Floor 2" give "Dept A,\nFloor 2\n". A user
                                // with no address lines leaves strContactName empty.
                                if (strContactName.Trim() == string.Empty && dtr["U_ADD1"].ToString() != string.Empty)
                                    strContactName = dtr["U_ADD1"].ToString();

                                if (strContactName.Trim() != string.Empty && dtr["U_ADD2"].ToString() != string.Empty)
                                    strContactName = strContactName + ",\n" + dtr["U_ADD2"].ToString();
                                else if (strContactName.Trim() == string.Empty && dtr["U_ADD2"].ToString() != string.Empty)
                                    strContactName = dtr["U_ADD2"].ToString();

                                if (strContactName.Trim() != string.Empty && dtr["U_ADD3"].ToString() != string.Empty)
                                    strContactName = strContactName + ",\n" + dtr["U_ADD3"].ToString();
                                else if (strContactName.Trim() == string.Empty && dtr["U_ADD3"].ToString() != string.Empty)
                                    strContactName = dtr["U_ADD3"].ToString();

                                if (strContactName.Trim() != string.Empty && dtr["U_ADD4"].ToString() != string.Empty)
                                    strContactName = strContactName + ",\n" + dtr["U_ADD4"].ToString();
                                else if (strContactName.Trim() == string.Empty && dtr["U_ADD4"].ToString() != string.Empty)
                                    strContactName = dtr["U_ADD4"].ToString();

                                if (strContactName.Length != 0)
                                    strContactName += "\n";

                                // The "n)" numbering is used only when there is more than one CC
                                // row; a single CC recipient gets an unnumbered block. Each block
                                // is "name,\n", then the address block, then "(n copies)\n" when
                                // NO_OF_COPIES is set.
                                if (strCCAdr.Trim() == string.Empty)
                                {
                                    if (oReturnDataTable.Rows.Count > 1)
                                    {
                                        // An empty or zero NO_OF_COPIES adds no copy note. A
                                        // non-numeric value makes Convert.ToInt32 throw into the
                                        // outer catch.
                                        if (dtr["NO_OF_COPIES"].ToString().Equals(string.Empty) || Convert.ToInt32(dtr["NO_OF_COPIES"].ToString()) == 0)
                                        {
                                            if (dtr["USER_NAME"].ToString().Trim().Length > 0)
                                                strCCAdr = iCCSl.ToString() + ")" + dtr["USER_NAME"].ToString() + ",\n" + strContactName;
                                        }
                                        else
                                        {
                                            if (dtr["USER_NAME"].ToString().Trim().Length > 0)
                                                strCCAdr = iCCSl.ToString() + ")" + dtr["USER_NAME"].ToString() + ",\n" + strContactName
                                                            + "(" + dtr["NO_OF_COPIES"].ToString() + " copies)\n";
                                        }
                                    }
                                    else
                                    {
                                        if (dtr["NO_OF_COPIES"].ToString().Equals(string.Empty) || Convert.ToInt32(dtr["NO_OF_COPIES"].ToString()) == 0)
                                        {
                                            if (dtr["USER_NAME"].ToString().Trim().Length > 0)
                                            {
                                                // For a single recipient with no copies and no
                                                // address lines, the block is just the user name,
                                                // without a trailing ",\n".
                                                if (strContactName != string.Empty && strContactName.Length > 0)
                                                    strCCAdr = dtr["USER_NAME"].ToString() + ",\n" + strContactName;
                                                else
                                                    strCCAdr = dtr["USER_NAME"].ToString();
                                            }
                                        }
                                        else
                                        {
                                            if (dtr["USER_NAME"].ToString().Trim().Length > 0)
                                                strCCAdr = dtr["USER_NAME"].ToString() + ",\n" + strContactName + "(" + dtr["NO_OF_COPIES"].ToString() + " copies)\n";
                                        }
                                    }
                                }
                                else
                                {
                                    // In this appending branch the formats are the same as for the
                                    // first entry. Each block is concatenated directly after the
                                    // previous one, which ends in a newline or in ",\n".
                                    if (oReturnDataTable.Rows.Count > 1)
                                    {
                                        if (dtr["NO_OF_COPIES"].ToString().Equals(string.Empty) || Convert.ToInt32(dtr["NO_OF_COPIES"].ToString()) == 0)
                                        {
                                            if (dtr["USER_NAME"].ToString().Trim().Length > 0)
                                                strCCAdr = strCCAdr + iCCSl.ToString() + ")" + dtr["USER_NAME"].ToString() + ",\n" + strContactName;
                                        }
                                        else
                                        {
                                            if (dtr["USER_NAME"].ToString().Trim().Length > 0)
                                                strCCAdr = strCCAdr + iCCSl.ToString() + ")" + dtr["USER_NAME"].ToString() + ",\n" + strContactName
                                                            + "(" + dtr["NO_OF_COPIES"].ToString() + " copies)\n";
                                        }
                                    }
                                    else
                                    {
                                        if (dtr["NO_OF_COPIES"].ToString().Equals(string.Empty) || Convert.ToInt32(dtr["NO_OF_COPIES"].ToString()) == 0)
                                        {
                                            if (dtr["USER_NAME"].ToString().Trim().Length > 0)
                                            {
                                                if (strContactName != string.Empty && strContactName.Length > 0)
                                                    strCCAdr = strCCAdr + dtr["USER_NAME"].ToString() + ",\n" + strContactName;
                                                else
                                                    strCCAdr = strCCAdr + dtr["USER_NAME"].ToString();
                                            }
                                        }
                                        else
                                        {
                                            if (dtr["USER_NAME"].ToString().Trim().Length > 0)
                                                strCCAdr = strCCAdr + dtr["USER_NAME"].ToString() + ",\n" + strContactName + "(" + dtr["NO_OF_COPIES"].ToString() + " copies)\n";
                                        }
                                    }
                                }
                                // The counter advances for every CC row, including rows skipped
                                // for a blank name, so the numbers in strCCAdr can have gaps.
                                iCCSl = iCCSl + 1;
                            }

                            // The CC columns are created on the header table on demand and written
                            // to Rows[0], so ds.Tables[1] must have its header row here.
                            if (strCC != string.Empty)
                            {
                                if (!ds.Tables[1].Columns.Contains("CC"))
                                    ds.Tables[1].Columns.Add("CC", typeof(string));
                                ds.Tables[1].Rows[0]["CC"] = strCC;
                            }

                            if (strCCEmail != string.Empty)
                            {
                                if (!ds.Tables[1].Columns.Contains("CC_EMAIL"))
                                    ds.Tables[1].Columns.Add("CC_EMAIL", typeof(string));
                                ds.Tables[1].Rows[0]["CC_EMAIL"] = strCCEmail;
                                // AcceptChanges on the whole DataSet commits every pending edit,
                                // including edits made on other tables.
                                ds.AcceptChanges();
                            }

                            if (strCCAdr != string.Empty)
                            {
                                if (!ds.Tables[1].Columns.Contains("CC_ADR"))
                                    ds.Tables[1].Columns.Add("CC_ADR", typeof(string));

                                // A block that ends without an address leaves a trailing ",\n",
                                // which is cut off here. Example: "1)UserA,\nDept A\n(2
                                // copies)\n2)UserB,\n" is stored as "1)UserA,\nDept A\n(2
                                // copies)\n2)UserB". Strings of two characters or fewer are stored
                                // unchanged.
                                if (strCCAdr.Length > 2)
                                {
                                    strTemp = string.Empty;
                                    strTemp = strCCAdr.Substring(strCCAdr.Length - 2);

                                    if (strTemp == ",\n")
                                    {
                                        strTemp = strCCAdr.Substring(0, strCCAdr.Length - 2);
                                        ds.Tables[1].Rows[0]["CC_ADR"] = strTemp;
                                    }
                                    else
                                        ds.Tables[1].Rows[0]["CC_ADR"] = strCCAdr;
                                }
                                else
                                    ds.Tables[1].Rows[0]["CC_ADR"] = strCCAdr;

                                ds.AcceptChanges();
                            }
                            if (strCCUserAndCompanyName != string.Empty)
                            {
                                if (!ds.Tables[1].Columns.Contains("CC_USER_AND_COMPANY_NAME"))
                                    ds.Tables[1].Columns.Add("CC_USER_AND_COMPANY_NAME", typeof(string));
                                ds.Tables[1].Rows[0]["CC_USER_AND_COMPANY_NAME"] = strCCUserAndCompanyName;
                                ds.AcceptChanges();
                            }
                            if (strCCUserAndDiscipline != string.Empty)
                            {
                                if (!ds.Tables[1].Columns.Contains("CC_USER_AND_DISCIPLINE"))
                                    ds.Tables[1].Columns.Add("CC_USER_AND_DISCIPLINE", typeof(string));
                                ds.Tables[1].Rows[0]["CC_USER_AND_DISCIPLINE"] = strCCUserAndDiscipline;
                                ds.AcceptChanges();
                            }
                        }
                        // The CC copy is released before the TO pass builds its own filtered copy.
                        oReturnDataTable = null;

                        //To fill To details 
                        ds.Tables[3].DefaultView.RowFilter = "TO_CC_DL=0";
                        // The TO pass repeats the CC pass on rows with TO_CC_DL=0, using its own
                        // counter iToSl. It writes TO, TO_EMAIL, TO_ADR, TO_USER_AND_COMPANY_NAME
                        // and TO_USER_AND_DISCIPLINE, with the same numbering, copy-note and
                        // trailing-",\n" rules.
                        oReturnDataTable = ds.Tables[3].DefaultView.ToTable();
                        if (oReturnDataTable != null)
                        {
                            foreach (DataRow dtr in oReturnDataTable.Rows)
                            {
                                strContactName = string.Empty;
                                if (strTO == string.Empty)
                                    strTO = dtr["USER_NAME"].ToString();
                                else
                                {
                                    if (dtr["USER_NAME"].ToString().Trim().Length > 0)
                                        strTO = strTO + ";" + dtr["USER_NAME"].ToString();
                                }

                                if (strTOEmail == string.Empty)
                                    strTOEmail = dtr["EXT_MAIL_ID"].ToString();
                                else
                                {
                                    if (dtr["EXT_MAIL_ID"].ToString().Trim().Length > 0)
                                        strTOEmail = strTOEmail + "," + dtr["EXT_MAIL_ID"].ToString();
                                }

                                if (strToUserAndCompanyName == string.Empty)
                                    strToUserAndCompanyName = dtr["USER_AND_COMPANY_NAME"].ToString();
                                else
                                {
                                    if (dtr["USER_AND_COMPANY_NAME"].ToString().Trim().Length > 0)
                                        strToUserAndCompanyName = strToUserAndCompanyName + ";" + dtr["USER_AND_COMPANY_NAME"].ToString();
                                }

                                // Only TO rows carry TO_USER_AND_DISCIPLINE, since the recipient
                                // query fills it only where TO_CC_DL is 0.
                                if (strToUserAndDiscipline == string.Empty)
                                    strToUserAndDiscipline = dtr["TO_USER_AND_DISCIPLINE"].ToString();
                                else
                                {
                                    if (dtr["TO_USER_AND_DISCIPLINE"].ToString().Trim().Length > 0)
                                        strToUserAndDiscipline = strToUserAndDiscipline + ";" + dtr["TO_USER_AND_DISCIPLINE"].ToString();
                                }

                                if (strContactName.Trim() == string.Empty && dtr["U_ADD1"].ToString() != string.Empty)
                                    strContactName = dtr["U_ADD1"].ToString();

                                if (strContactName.Trim() != string.Empty && dtr["U_ADD2"].ToString() != string.Empty)
                                    strContactName = strContactName + ",\n" + dtr["U_ADD2"].ToString();
                                else if (strContactName.Trim() == string.Empty && dtr["U_ADD2"].ToString() != string.Empty)
                                    strContactName = dtr["U_ADD2"].ToString();

                                if (strContactName.Trim() != string.Empty && dtr["U_ADD3"].ToString() != string.Empty)
                                    strContactName = strContactName + ",\n" + dtr["U_ADD3"].ToString();
                                else if (strContactName.Trim() == string.Empty && dtr["U_ADD3"].ToString() != string.Empty)
                                    strContactName = dtr["U_ADD3"].ToString();

                                if (strContactName.Trim() != string.Empty && dtr["U_ADD4"].ToString() != string.Empty)
                                    strContactName = strContactName + ",\n" + dtr["U_ADD4"].ToString();
                                else if (strContactName.Trim() == string.Empty && dtr["U_ADD4"].ToString() != string.Empty)
                                    strContactName = dtr["U_ADD4"].ToString();

                                if (strContactName.Length != 0)
                                    strContactName += "\n";

                                if (strTOAdr.Trim() == string.Empty)
                                {
                                    // As on the CC side, the "n)" prefix depends on the number of
                                    // TO rows after filtering, not on the total number of
                                    // recipients.
                                    if (oReturnDataTable.Rows.Count > 1)
                                    {
                                        if (dtr["NO_OF_COPIES"].ToString().Equals(string.Empty) || Convert.ToInt32(dtr["NO_OF_COPIES"].ToString()) == 0)
                                        {
                                            if (dtr["USER_NAME"].ToString().Trim().Length > 0)
                                                strTOAdr = iToSl.ToString() + ")" + dtr["USER_NAME"].ToString() + ",\n" + strContactName;
                                        }
                                        else
                                        {
                                            if (dtr["USER_NAME"].ToString().Trim().Length > 0)
                                                strTOAdr = iToSl.ToString() + ")" + dtr["USER_NAME"].ToString() + ",\n"
                                                + strContactName + "(" + dtr["NO_OF_COPIES"].ToString() + " copies)\n";
                                        }
                                    }
                                    else
                                    {
                                        if (dtr["NO_OF_COPIES"].ToString().Equals(string.Empty) || Convert.ToInt32(dtr["NO_OF_COPIES"].ToString()) == 0)
                                        {
                                            if (dtr["USER_NAME"].ToString().Trim().Length > 0)
                                            {
                                                if (strContactName != string.Empty && strContactName.Length > 0)
                                                    strTOAdr = dtr["USER_NAME"].ToString() + ",\n" + strContactName;
                                                else
                                                    strTOAdr = dtr["USER_NAME"].ToString();
                                            }
                                        }
                                        else
                                        {
                                            if (dtr["USER_NAME"].ToString().Trim().Length > 0)
                                                strTOAdr = dtr["USER_NAME"].ToString() + ",\n"
                                                    + strContactName + "(" + dtr["NO_OF_COPIES"].ToString() + " copies)\n";
                                        }
                                    }
                                }
                                else
                                {
                                    if (oReturnDataTable.Rows.Count > 1)
                                    {
                                        if (dtr["NO_OF_COPIES"].ToString().Equals(string.Empty) || Convert.ToInt32(dtr["NO_OF_COPIES"].ToString()) == 0)
                                        {
                                            if (dtr["USER_NAME"].ToString().Trim().Length > 0)
                                                strTOAdr = strTOAdr + iToSl.ToString() + ")" + dtr["USER_NAME"].ToString() + ",\n" + strContactName;
                                        }
                                        else
                                        {
                                            if (dtr["USER_NAME"].ToString().Trim().Length > 0)
                                                strTOAdr = strTOAdr + iToSl.ToString() + ")" + dtr["USER_NAME"].ToString() + ",\n"
                                                    + strContactName + "(" + dtr["NO_OF_COPIES"].ToString() + " copies)\n";
                                        }
                                    }
                                    else
                                    {
                                        if (dtr["NO_OF_COPIES"].ToString().Equals(string.Empty) || Convert.ToInt32(dtr["NO_OF_COPIES"].ToString()) == 0)
                                        {
                                            if (dtr["USER_NAME"].ToString().Trim().Length > 0)
                                            {
                                                if (strContactName != string.Empty && strContactName.Length > 0)
                                                    strTOAdr = strTOAdr + dtr["USER_NAME"].ToString() + ",\n" + strContactName;
                                                else
                                                    strTOAdr += dtr["USER_NAME"].ToString();
                                            }
                                        }
                                        else
                                        {
                                            if (dtr["USER_NAME"].ToString().Trim().Length > 0)
                                                strTOAdr = strTOAdr + dtr["USER_NAME"].ToString() + ",\n"
                                                    + strContactName + "(" + dtr["NO_OF_COPIES"].ToString() + " copies)\n";
                                        }
                                    }
                                }
                                // Incremented for every TO row, blank names included.
                                iToSl = iToSl + 1;
                            }

                            if (strTO != string.Empty)
                            {
                                if (!ds.Tables[1].Columns.Contains("TO"))
                                    ds.Tables[1].Columns.Add("TO", typeof(string));
                                ds.Tables[1].Rows[0]["TO"] = strTO;
                            }

                            if (strTOEmail != string.Empty)
                            {
                                // TO_EMAIL receives the comma-separated addresses of the TO
                                // recipients.
                                ds.Tables[1].Columns.Add("TO_EMAIL", typeof(string));
                                ds.Tables[1].Rows[0]["TO_EMAIL"] = strTOEmail;
                                ds.AcceptChanges();
                            }
                            if (strTOAdr != string.Empty)
                            {
                                if (!ds.Tables[1].Columns.Contains("TO_ADR"))
                                    ds.Tables[1].Columns.Add("TO_ADR", typeof(string));

                                // The TO address text is trimmed of a trailing ",\n" exactly as
                                // CC_ADR was.
                                if (strTOAdr.Length > 2)
                                {
                                    strTemp = string.Empty;
                                    strTemp = strTOAdr.Substring(strTOAdr.Length - 2);

                                    if (strTemp == ",\n")
                                    {
                                        strTemp = strTOAdr.Substring(0, strTOAdr.Length - 2);
                                        ds.Tables[1].Rows[0]["TO_ADR"] = strTemp;
                                    }
                                    else
                                        ds.Tables[1].Rows[0]["TO_ADR"] = strTOAdr;
                                }
                                else
                                    ds.Tables[1].Rows[0]["TO_ADR"] = strTOAdr;

                                ds.AcceptChanges();
                            }

                            if (strToUserAndCompanyName != string.Empty)
                            {
                                if (!ds.Tables[1].Columns.Contains("TO_USER_AND_COMPANY_NAME"))
                                    ds.Tables[1].Columns.Add("TO_USER_AND_COMPANY_NAME", typeof(string));
                                ds.Tables[1].Rows[0]["TO_USER_AND_COMPANY_NAME"] = strToUserAndCompanyName;
                                ds.AcceptChanges();
                            }
                            if (strToUserAndDiscipline != string.Empty)
                            {
                                if (!ds.Tables[1].Columns.Contains("TO_USER_AND_DISCIPLINE"))
                                    ds.Tables[1].Columns.Add("TO_USER_AND_DISCIPLINE", typeof(string));
                                ds.Tables[1].Rows[0]["TO_USER_AND_DISCIPLINE"] = strToUserAndDiscipline;
                                ds.AcceptChanges();
                            }
                        }
                        // The TO copy is released; the third pass below filters the CC rows again.
                        oReturnDataTable = null;

                        //To fill cc
                        strContactName = string.Empty;
                        // A third pass over the CC rows rewrites CC, replacing the ';' list stored
                        // by the first pass with a ',' list that carries copy notes. Example:
                        // UserA with 2 copies and UserB with none give "UserA(2 copies),UserB".
                        // strContactName is reused here as the accumulator, which is why it is
                        // cleared first.
                        ds.Tables[3].DefaultView.RowFilter = "TO_CC_DL=1";
                        oReturnDataTable = ds.Tables[3].DefaultView.ToTable();

                        if (oReturnDataTable != null)
                        {
                            foreach (DataRow dtr in oReturnDataTable.Rows)
                            {

                                if (strContactName == string.Empty)
                                {
                                    if (dtr["NO_OF_COPIES"].ToString().Equals(string.Empty) || Convert.ToInt32(dtr["NO_OF_COPIES"].ToString()) == 0)
                                    {
                                        // On the first entry, a zero or empty copy count takes the
                                        // name even when it is blank. An empty result lets the
                                        // next row start the list without a leading comma.
                                        strContactName = dtr["USER_NAME"].ToString();
                                    }
                                    else
                                    {
                                        if (dtr["USER_NAME"].ToString().Trim().Length > 0)
                                            strContactName = dtr["USER_NAME"].ToString() + "(" + dtr["NO_OF_COPIES"].ToString() + " copies)";
                                    }
                                }
                                else
                                {
                                    if (dtr["NO_OF_COPIES"].ToString().Equals(string.Empty) || Convert.ToInt32(dtr["NO_OF_COPIES"].ToString()) == 0)
                                    {
                                        if (dtr["USER_NAME"].ToString().Trim().Length > 0)
                                            strContactName = strContactName + "," + dtr["USER_NAME"].ToString();
                                    }
                                    else
                                    {
                                        if (dtr["USER_NAME"].ToString().Trim().Length > 0)
                                            strContactName = strContactName + "," + dtr["USER_NAME"].ToString() + "(" + dtr["NO_OF_COPIES"].ToString() + " copies)";
                                    }
                                }
                            }

                            // CC is overwritten only when the rewrite produced text.
                            if (strContactName != string.Empty)
                            {
                                if (!ds.Tables[1].Columns.Contains("CC"))
                                    ds.Tables[1].Columns.Add("CC", typeof(string));
                                ds.Tables[1].Rows[0]["CC"] = strContactName;
                            }
                        }
                        // Vendor columns are added to the header only when the TO-side vendor
                        // query returned a row.
                        if (ds.Tables.Count > 4 && ds.Tables[4].Rows.Count > 0)
                        {
                            ds.Tables[1].Columns.Add("VENDOR", typeof(string));
                            ds.Tables[1].Columns.Add("VENDOR_ADR", typeof(string));
                            ds.Tables[1].Columns.Add("VENDOR_CITY", typeof(string));
                            ds.Tables[1].Columns.Add("VENDOR_PHONE", typeof(string));
                            ds.Tables[1].Columns.Add("VENDOR_MOBILE", typeof(string));
                            ds.Tables[1].Columns.Add("VENDOR_FAX", typeof(string));
                            ds.Tables[1].Columns.Add("VENDOR_EMAIL", typeof(string));

                            if (ds.Tables[4].Rows[0]["ADDR1"].ToString() != null)
                                strUserAdr = ds.Tables[4].Rows[0]["ADDR1"].ToString();
                            if (ds.Tables[4].Rows[0]["ADDR2"].ToString() != null)
                                strUserAdr = strUserAdr + "\n" + ds.Tables[4].Rows[0]["ADDR2"].ToString();
                            if (ds.Tables[4].Rows[0]["ADDR3"].ToString() != null)
                                strUserAdr = strUserAdr + "\n" + ds.Tables[4].Rows[0]["ADDR3"].ToString();

                            // The header row receives the vendor's name, joined address, city,
                            // phone, mobile, fax and e-mail from that single vendor row.
                            ds.Tables[1].Rows[0]["VENDOR"] = ds.Tables[4].Rows[0]["VENDOR_NAME"].ToString();
                            ds.Tables[1].Rows[0]["VENDOR_ADR"] = strUserAdr;
                            ds.Tables[1].Rows[0]["VENDOR_CITY"] = ds.Tables[4].Rows[0]["CITY"].ToString();
                            ds.Tables[1].Rows[0]["VENDOR_PHONE"] = ds.Tables[4].Rows[0]["PHONE"].ToString();
                            ds.Tables[1].Rows[0]["VENDOR_MOBILE"] = ds.Tables[4].Rows[0]["MOBILE"].ToString();
                            ds.Tables[1].Rows[0]["VENDOR_FAX"] = ds.Tables[4].Rows[0]["FAX"].ToString();
                            ds.Tables[1].Rows[0]["VENDOR_EMAIL"] = ds.Tables[4].Rows[0]["EMAIL"].ToString();
                            ds.AcceptChanges();

                        }

                        oReturnDataTable = null;
                        // Project-level characteristics are the header-section mappings
                        // (DETAIL_SECTION=0) whose CHAR_OBJ_TYPE is ProjectField.
                        ds.Tables[5].DefaultView.RowFilter = "DETAIL_SECTION=0 AND CHAR_OBJ_TYPE IS NOT NULL AND CHAR_OBJ_TYPE = " + (int)TemplateMappingCharType.ProjectField;
                        oReturnDataTable = ds.Tables[5].DefaultView.ToTable();
                        DataTable dtCustChar = null;
                        // An empty table is appended for the project values whether or not any are
                        // found. This keeps the transmittal-type, document and task tables that
                        // follow at fixed positions in ds.
                        ds.Tables.Add();
                        int projectId = -1;

                        // ORDER_ID comes from the header query and is NULL when the ORDER_MASTER
                        // join did not match iOrderId. The empty text then leaves projectId at -1,
                        // and the project lookup is skipped.
                        if (ds.Tables[1].Rows[0]["ORDER_ID"].ToString() != string.Empty)
                            projectId = Convert.ToInt32(ds.Tables[1].Rows[0]["ORDER_ID"].ToString());

                        if (projectId != -1)
                        {
                            if (oReturnDataTable != null && oReturnDataTable.Rows.Count > 0)
                            {
                                // GetProjectCustomCharValues receives the filtered mappings and
                                // the project id and fills dtCustChar. Its rows are merged into
                                // the last table, which is the one just appended.
                                GetProjectCustomCharValues(oReturnDataTable, ref dtCustChar, projectId, ref rsErr);

                                if (dtCustChar != null && dtCustChar.Rows.Count > 0)
                                {
                                    ds.Tables[ds.Tables.Count - 1].Merge(dtCustChar);
                                    dtCustChar = null;
                                }
                            }
                        }

                        oReturnDataTable = null;
                        // Transmittal-type characteristics are the header-section mappings with
                        // CHAR_OBJ_TYPE TransmittalType; an empty table for them is appended
                        // first.
                        ds.Tables[5].DefaultView.RowFilter = "DETAIL_SECTION=0 AND CHAR_OBJ_TYPE IS NOT NULL AND CHAR_OBJ_TYPE = " + (int)TemplateMappingCharType.TransmittalType;
                        oReturnDataTable = ds.Tables[5].DefaultView.ToTable();
                        ds.Tables.Add();
                        dtCustChar = null;
                        // This lookup also requires the form field iTransmittalId to be positive;
                        // the parameter iTrnId is not part of the test.
                        if (oReturnDataTable != null && oReturnDataTable.Rows.Count > 0 && iTransmittalId > 0)
                        {
                            GetTransTypeCustomCharValues(oReturnDataTable, ref dtCustChar, ref rsErr);
                            if (dtCustChar != null && dtCustChar.Rows.Count > 0)
                            {
                                ds.Tables[ds.Tables.Count - 1].Merge(dtCustChar);
                                dtCustChar = null;
                            }
                        }

                        oReturnDataTable = null;
                        // Document characteristics are the detail-section mappings whose
                        // CHAR_OBJ_TYPE is Document or unset, so mappings saved without a type are
                        // treated as document fields.
                        ds.Tables[5].DefaultView.RowFilter = "DETAIL_SECTION=1 AND (CHAR_OBJ_TYPE IS NULL OR CHAR_OBJ_TYPE = " + (int)TemplateMappingCharType.Document + ")";
                        oReturnDataTable = ds.Tables[5].DefaultView.ToTable();
                        ds.Tables.Add();
                        dtCustChar = null;

                        // dtDocData stays an empty table when there are no document rows, which
                        // also makes the task step below skip its lookup.
                        DataTable dtDocData = new DataTable();
                        if (ds.Tables[2].Rows.Count > 0)
                        {
                            dtDocData = ds.Tables[2];
                            if (oReturnDataTable != null && oReturnDataTable.Rows.Count > 0)
                            {
                                // GetDocCustomCharValues receives the mappings and the document
                                // rows and returns the values in dtCustChar.
                                GetDocCustomCharValues(oReturnDataTable, ref dtCustChar, dtDocData, ref rsErr);
                                DataSet dsCustDoc = new DataSet();
                                if (dtCustChar != null)
                                {
                                    foreach (DataRow dtr in ds.Tables[2].Rows)
                                    {
                                        DataRow[] foundRows = dtCustChar.Select("IDOC_ID=" + dtr["IDOC_ID"].ToString());

                                        if (foundRows != null && foundRows.Length > 0)
                                        {
                                            DataRow[] foundRow;
                                            if (dsCustDoc != null && dsCustDoc.Tables.Count > 0 && dsCustDoc.Tables[0].Rows.Count > 0)

                                            {
                                                foundRow = dsCustDoc.Tables[0].Select("IDOC_ID=" + dtr["IDOC_ID"].ToString());
                                                if (foundRow != null && foundRow.Length == 0)
                                                {
                                                    dsCustDoc.Merge(foundRows);
                                                }
                                            }
                                        }

                                        foundRows = null;
                                    }
                                }

                                // When dsCustDoc has collected rows, they replace dtCustChar.
                                // Otherwise dtCustChar is merged as GetDocCustomCharValues
                                // returned it.
                                if (dsCustDoc != null && dsCustDoc.Tables.Count > 0 && dsCustDoc.Tables[0].Rows.Count > 0)
                                {
                                    dtCustChar = dsCustDoc.Tables[0];
                                }

                                if (dtCustChar != null && dtCustChar.Rows.Count > 0)
                                {
                                    ds.Tables[ds.Tables.Count - 1].Merge(dtCustChar);
                                    dtCustChar = null;
                                }
                                if (ds.Tables[ds.Tables.Count - 1].Rows.Count > 0)
                                {
                                    // Gives the document characteristic table a primary key on
                                    // IDOC_ID once it has rows. Setting the key throws into the
                                    // outer catch if two rows share an IDOC_ID.
                                    ds.Tables[ds.Tables.Count - 1].PrimaryKey = new DataColumn[] { ds.Tables[ds.Tables.Count - 1].Columns["IDOC_ID"] };
                                }
                            }
                        }

                        oReturnDataTable = null;
                        // Task characteristics are the detail-section mappings with CHAR_OBJ_TYPE
                        // Task; one more empty table is appended first.
                        ds.Tables[5].DefaultView.RowFilter = "DETAIL_SECTION=1 AND CHAR_OBJ_TYPE IS NOT NULL AND CHAR_OBJ_TYPE = " + (int)TemplateMappingCharType.Task;

                        oReturnDataTable = ds.Tables[5].DefaultView.ToTable();
                        ds.Tables.Add();
                        dtCustChar = null;

                        if (oReturnDataTable != null && oReturnDataTable.Rows.Count > 0 && dtDocData.Rows.Count > 0)
                        {
                            // GetTaskCustomCharValues resolves the task values for the documents
                            // in dtDocData and returns them in dtCustChar.
                            GetTaskCustomCharValues(oReturnDataTable, ref dtCustChar, dtDocData, ref rsErr);

                            // Reduces the document rows to one row per IDOC_ID, then merges the
                            // task values by that key, so a document listed on several rows gets
                            // one combined row. Example: IDOC_ID 7 appearing on two document rows
                            // gives one row 7, which carries the task columns from dtCustChar.
                            DataTable dtDistDocData = dtDocData.DefaultView.ToTable(true, new string[] { "IDOC_ID" });

                            if (dtDistDocData != null && dtDistDocData.Rows.Count > 0)
                            {
                                if (dtCustChar != null && dtCustChar.Rows.Count > 0)
                                {
                                    dtDistDocData.PrimaryKey = new DataColumn[] { dtDistDocData.Columns["IDOC_ID"] };
                                    dtDistDocData.Merge(dtCustChar);
                                }
                            }

                            if (dtDistDocData != null && dtDistDocData.Rows.Count > 0)
                            {
                                // Without task values, dtDistDocData still holds the distinct
                                // IDOC_IDs and is merged anyway, so the task table lists every
                                // document.
                                ds.Tables[ds.Tables.Count - 1].Merge(dtDistDocData);
                            }
                        }
                    }

                    // Both date columns are ensured on the header table as DateTime columns before
                    // one of them is filled below.
                    if (!ds.Tables[1].Columns.Contains("EXPECTED_RECEIVE_BACK_DATE"))
                        ds.Tables[1].Columns.Add("EXPECTED_RECEIVE_BACK_DATE", typeof(DateTime));
                    if (!ds.Tables[1].Columns.Contains("EXPECTED_RCPT_DATE"))
                        ds.Tables[1].Columns.Add("EXPECTED_RCPT_DATE", typeof(DateTime));
                    string rcptDt = string.Empty;
                    // The first document row's stored EXPECTED_RCPT_DATE takes precedence. Only
                    // when it is missing is a date computed through
                    // CalculateExpectedReceiveBackDate, whose return value then decides whether
                    // any date is written.
                    if (ds.Tables[2].Rows.Count > 0 && ds.Tables[2].Rows[0]["EXPECTED_RCPT_DATE"] != null && ds.Tables[2].Rows[0]["EXPECTED_RCPT_DATE"].ToString() != "")
                    {
                        rcptDt = ds.Tables[2].Rows[0]["EXPECTED_RCPT_DATE"].ToString();
                        iRet = 1;
                    }
                    else
                        iRet = CalculateExpectedReceiveBackDate(ref rcptDt, ref strErr);

                    if (iRet != -1)
                    {
                        // An empty date sets the header value and the first document row's
                        // EXPECTED_RECEIVE_BACK_DATE to DBNull.
                        if (rcptDt == null || rcptDt.Trim().Length == 0)
                        {
                            ds.Tables[1].Rows[0]["EXPECTED_RECEIVE_BACK_DATE"] = DBNull.Value;
                            ds.Tables[2].Rows[0]["EXPECTED_RECEIVE_BACK_DATE"] = DBNull.Value;
                        }
                        else
                        {

                            // The selected value of cboTC picks the column that receives the date:
                            // 2 fills EXPECTED_RECEIVE_BACK_DATE, 1 fills EXPECTED_RCPT_DATE, and
                            // any other number writes nothing. The date is formatted with
                            // oTools.sLocalDateTimeFormat under the en-US culture. A null
                            // selection, or one that is not numeric, throws into the outer catch.
                            if (Convert.ToInt32(cboTC.SelectedValue.ToString().Trim()) == 2)
                            {
                                ds.Tables[1].Rows[0]["EXPECTED_RECEIVE_BACK_DATE"] = Convert.ToDateTime(rcptDt).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                // Only document rows whose date cell is empty receive the computed
                                // date; rows that have their own date keep it.
                                for (int l = 0; l < ds.Tables[2].Rows.Count; l++)
                                {
                                    if (ds.Tables[2].Rows[l]["EXPECTED_RECEIVE_BACK_DATE"].ToString().Length == 0)
                                        ds.Tables[2].Rows[l]["EXPECTED_RECEIVE_BACK_DATE"] = Convert.ToDateTime(rcptDt).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                }
                            }

                            else if (Convert.ToInt32(cboTC.SelectedValue.ToString().Trim()) == 1)
                            {
                                ds.Tables[1].Rows[0]["EXPECTED_RCPT_DATE"] = Convert.ToDateTime(rcptDt).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                for (int l = 0; l < ds.Tables[2].Rows.Count; l++)
                                {
                                    if (ds.Tables[2].Rows[l]["EXPECTED_RCPT_DATE"].ToString().Length == 0)
                                        ds.Tables[2].Rows[l]["EXPECTED_RCPT_DATE"] = Convert.ToDateTime(rcptDt).ToString(oTools.sLocalDateTimeFormat, CultureInfo.CreateSpecificCulture("en-US"));
                                }
                            }
                        }
                    }
                    // Commits the document-table edits made above.
                    ds.Tables[2].AcceptChanges();

                    // iExcel defaults to 1, the spreadsheet path. It becomes 0 only when the
                    // template file's VAULT_PATH ends in .doc or .docx in any letter case; for
                    // example, "cover.Docx" gives ".DOCX" and takes the document path. An empty
                    // VAULT_PATH keeps 1.
                    int iExcel = 1;
                    if (!string.IsNullOrEmpty(ds.Tables[0].Rows[0]["VAULT_PATH"].ToString()))
                    {
                        if (Path.GetExtension(ds.Tables[0].Rows[0]["VAULT_PATH"].ToString()).ToUpper() == ".DOC" || Path.GetExtension(ds.Tables[0].Rows[0]["VAULT_PATH"].ToString()).ToUpper() == ".DOCX")
                        {
                            iExcel = 0;
                        }
                    }

                    // iRowCnt is reused at once as the loop index over detail fields. After each
                    // loop it holds the number of those fields, which is the slot where the key
                    // columns are written.
                    int iRowCnt = ds.Tables[0].Rows.Count;
                    string[] stTaskCust = new string[2];
                    string strCol = string.Empty;
                    string strTaskField = string.Empty;
                    // lstDist and alGenFields are only reset again before the reference-document
                    // summary.
                    List<string[]> lstDist = new List<string[]>();
                    int iCustCharExists = 0;
                    ArrayList alTaskFields = new ArrayList();
                    ArrayList alDefFields = new ArrayList();
                    ArrayList alGenFields = new ArrayList();
                    // An unfiltered view over the document table. Its column set decides which
                    // requested fields are kept, and its distinct projection becomes the document
                    // summary table.
                    DataView dvFiltered = new DataView(ds.Tables[2]);

                    DataSet dsCustChar = new DataSet();
                    DataTable dstCustChar = new DataTable();
                    DataTable dstTask = new DataTable();

                    // Lists the field names of custom task characteristics (object type
                    // TaskCustomProperties), which count as task-level columns below.
                    stTaskCust[0] = "*,SELECT DISTINCT COT.FIELD_NAME,CHAR_NAME AS FIELD_DESC,CM.CHAR_ID,CL.OBJ_TYPE AS CHAR_OBJ_TYPE FROM CUSTOM_OBJ_TYPE_CLASS_LINK CL LEFT JOIN "
                        + " CUSTOM_CLASS_CHAR_MSTR CLC ON CL.CLASS_ID=CLC.CLASS_ID LEFT JOIN CUSTOM_CHAR_MSTR CM ON CLC.CHAR_ID=CM.CHAR_ID "
                        + " LEFT JOIN CUSTOM_OBJECT_TYPE_CHAR_LINK COT ON CM.CHAR_ID = COT.CHAR_ID AND COT.OBJECT_TYPE = 1 WHERE "
                        + " CL.OBJ_TYPE=" + (int)TaskExtFieldType.TaskCustomProperties + " AND CM.FIELD_NAME IS NOT NULL";

                    // A failed lookup is raised as an exception so the outer catch reports it.
                    if (oTools.GetData(oTools.Native, stTaskCust, ref dsCustChar, ref strErr) != (int)ReturnCode_Nucleus.Successful)
                        throw new Exception(strErr);

                    if (dsCustChar != null && dsCustChar.Tables.Count > 0 && dsCustChar.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dtr in dsCustChar.Tables[0].Rows)
                        {
                            alTaskFields.Add(dtr["FIELD_NAME"]);
                        }
                    }
                    // alDefFields names the task, area and system columns of the document query.
                    // If any detail field is in this list, the document summary also keeps
                    // TASK_ID. Custom task field names are added without duplicates.
                    alDefFields.Add("TASK_NAME");
                    alDefFields.Add("GENEALOGY_STRING_TASK");
                    alDefFields.Add("ORIGIN_TYPE");
                    alDefFields.Add("ORIGIN_NAME");
                    alDefFields.Add("FORECAST_START_DATE");
                    alDefFields.Add("FORECAST_FINISH_DATE");
                    alDefFields.Add("INTR_START_DATE");
                    alDefFields.Add("INTR_FINISH_DATE");
                    alDefFields.Add("ACT_START_DATE");
                    alDefFields.Add("ACT_FINISH_DATE");
                    alDefFields.Add("WORK_PERCENT");
                    alDefFields.Add("PERCENT_COMPLETED");
                    alDefFields.Add("CONTRIBUTION_TO_PROJECT");
                    alDefFields.Add("BUDGETED_COST");
                    alDefFields.Add("TASK_STATUS");
                    alDefFields.Add("APR_REQ_CODE");
                    alDefFields.Add("CUST_WEIGHTAGE");
                    alDefFields.Add("TASK_REMARKS");
                    alDefFields.Add("TASK_CODE");
                    alDefFields.Add("PLAN_START_DATE");
                    alDefFields.Add("PLAN_FINISH_DATE");
                    alDefFields.Add("AREA_CODE");
                    alDefFields.Add("AREA_DESCRIPTION");
                    alDefFields.Add("SYSTEM_CODE");
                    alDefFields.Add("GROUP_DESC");
                    foreach (var v in alTaskFields)
                    {
                        if (!alDefFields.Contains(v))
                            alDefFields.Add(v);
                    }

                    // Selects the template's detail-section mappings. This filter remains set on
                    // ds.Tables[0].DefaultView when ds goes to the mapping routine.
                    ds.Tables[0].DefaultView.RowFilter = "DETAIL_SECTION=1";
                    dstTask = ds.Tables[0].DefaultView.ToTable();

                    // Four spare slots hold the key columns appended after the mapped field names.
                    string[] stTaskCustField = new string[dstTask.Rows.Count + 4];
                    for (iRowCnt = 0; iRowCnt < dstTask.Rows.Count; iRowCnt++)
                    {
                        // ArrayList.Contains compares with the upper-cased, trimmed field name,
                        // and the comparison is case-sensitive.
                        if (alDefFields.Contains(dstTask.Rows[iRowCnt]["FIELD_NAME"].ToString().ToUpper().Trim()))
                        {
                            iCustCharExists = 1;
                        }

                        stTaskCustField[iRowCnt] = dstTask.Rows[iRowCnt]["FIELD_NAME"].ToString().ToUpper().Trim();

                    }
                    // When any task-level field is mapped, TASK_ID joins the key columns, so a
                    // document linked to two tasks keeps two rows. Example: mapped DOC_NO and
                    // TASK_NAME give DOC_NO, TASK_NAME, IDOC_ID, TASK_ID, TRANS_DOC_OVERRIDEN and
                    // DOC_INFO_OVERRIDEN.
                    if (iCustCharExists == 1)
                    {
                        stTaskCustField[iRowCnt] = "IDOC_ID";
                        stTaskCustField[iRowCnt + 1] = "TASK_ID";
                        stTaskCustField[iRowCnt + 2] = "TRANS_DOC_OVERRIDEN";
                        stTaskCustField[iRowCnt + 3] = "DOC_INFO_OVERRIDEN";
                        // Removes the unused spare slots and any blank field names before the
                        // column check.
                        stTaskCustField = stTaskCustField.Where(x => !string.IsNullOrEmpty(x)).ToArray();
                        if (dvFiltered != null && dvFiltered.ToTable().Columns.Count > 0)
                        {
                            string strFields = string.Empty;
                            for (int l = 0; l < stTaskCustField.Length; l++)
                            {
                                // Keeps only names that exist as columns of the document table,
                                // because DataView.ToTable throws on an unknown column name.
                                // DataColumnCollection.Contains ignores case here, unlike the
                                // ArrayList test above.
                                if (dvFiltered.ToTable().Columns.Contains(stTaskCustField[l].ToString()))
                                {
                                    if (strFields != string.Empty)
                                        strFields = strFields + "," + stTaskCustField[l].ToString();
                                    else
                                        strFields = stTaskCustField[l].ToString();
                                }
                            }
                            // The kept names are rebuilt through a comma-joined string and split
                            // again into the final column list.
                            stTaskCustField = strFields.Split(',');
                        }
                        // ToTable(true, ...) keeps only distinct combinations of the chosen
                        // columns. Example: three rows for IDOC_ID 7, two with TASK_ID 3 and one
                        // with TASK_ID 4, become two rows when TASK_ID is kept; when it is not
                        // kept and the other values match, they become one row.
                        dstCustChar = dvFiltered.ToTable(true, stTaskCustField);

                    }
                    else
                    {
                        // Without task-level fields, the keys are IDOC_ID and the two override
                        // flags only.
                        stTaskCustField[iRowCnt] = "IDOC_ID";
                        stTaskCustField[iRowCnt + 1] = "TRANS_DOC_OVERRIDEN";
                        stTaskCustField[iRowCnt + 2] = "DOC_INFO_OVERRIDEN";

                        stTaskCustField = stTaskCustField.Where(x => !string.IsNullOrEmpty(x)).ToArray();

                        if (dvFiltered != null && dvFiltered.ToTable().Columns.Count > 0)
                        {
                            string strFields = string.Empty;
                            for (int l = 0; l < stTaskCustField.Length; l++)
                            {
                                if (dvFiltered.ToTable().Columns.Contains(stTaskCustField[l].ToString()))
                                {
                                    if (strFields != string.Empty)
                                        strFields = strFields + "," + stTaskCustField[l].ToString();
                                    else
                                        strFields = stTaskCustField[l].ToString();
                                }
                            }
                            stTaskCustField = strFields.Split(',');
                        }
                        dstCustChar = dvFiltered.ToTable(true, stTaskCustField);
                    }

                    if (dstCustChar.Rows.Count > 0)
                    {
                        // The summary table is added under the name TS_Table8, and only when it
                        // has rows.
                        dstCustChar.TableName = "TS_Table8";
                        ds.Tables.Add(dstCustChar);
                        if (!ds.Tables["TS_Table8"].Columns.Contains("SL_NO"))
                        {
                            ds.Tables["TS_Table8"].Columns.Add("SL_NO", typeof(Int32));
                        }
                        if (ds.Tables["TS_Table8"].Columns.Contains("SL_NO"))

                        {
                            for (int i = 0; i < ds.Tables["TS_Table8"].Rows.Count; i++)
                            {
                                // SL_NO is renumbered 1 to n in the summary's row order, replacing
                                // any SL_NO copied from TRANS_DOC_DET. Example: three rows get 1,
                                // 2 and 3.
                                ds.Tables["TS_Table8"].Rows[i]["SL_NO"] = i + 1;
                            }
                        }
                        ds.AcceptChanges();
                    }
                    // With a positive order id, the coversheet setting is read from the project's
                    // ORDER_TRANSMITTAL_TYPES row for the type in txtTT.Tag; otherwise it is read
                    // from TRANSMITTAL_TYPE_MSTR.
                    if (iOrderId > 0)
                        saTrn[0] = "*,SELECT REF_DOC_DET_IN_COVERSHEET FROM ORDER_TRANSMITTAL_TYPES WHERE ORDER_ID = " + iOrderId.ToString() + " AND TRANS_TYPE_CODE= N'" + oTools.CompileSQL(txtTT.Tag.ToString()) + "'";
                    else
                        saTrn[0] = "*,SELECT REF_DOC_DET_IN_COVERSHEET FROM TRANSMITTAL_TYPE_MSTR WHERE TRANS_CODE= N'" + oTools.CompileSQL(txtTT.Tag.ToString()) + "'";

                    if (oTools.GetData(oTools.Native, saTrn, ref dsExApps, ref strErr) != (int)ReturnCode_Nucleus.Successful)
                        throw new Exception(strErr);

                    // Stays 0 when no row exists, when the value is DBNull, or when it does not
                    // parse.
                    int iRefDocCoverSheet = 0;
                    if (dsExApps != null && dsExApps.Tables.Count > 0 && dsExApps.Tables[0].Rows.Count > 0)
                        if (dsExApps.Tables[0].Rows[0]["REF_DOC_DET_IN_COVERSHEET"] != DBNull.Value)
                            int.TryParse(dsExApps.Tables[0].Rows[0]["REF_DOC_DET_IN_COVERSHEET"].ToString(), out iRefDocCoverSheet);

                    // Only 0 and 1 set the form field; any other value leaves bRefDocCoversheet as
                    // it was.
                    if (iRefDocCoverSheet == 0)//refuncheck
                        bRefDocCoversheet = false;
                    if (iRefDocCoverSheet == 1)//refcheck
                        bRefDocCoversheet = true;

                    if (bRefDocCoversheet)
                    {
                        string[] stRefDoc = new string[2];
                        DataSet dsCustCharDocRef = new DataSet();
                        string strRefDocTrnTemp = string.Empty;

                        // Every mapped document FIELD_NAME of the detail section is appended to
                        // the select list, so each must exist as a column in the query's joined
                        // tables. A null name produces an empty entry in the list.
                        if (ds != null && ds.Tables.Count > 4 && ds.Tables[5].Rows.Count > 0)
                        {
                            strRefDocTrnTemp = string.Join(",", ds.Tables[5].AsEnumerable()
                                .Where(r => r["DETAIL_SECTION"].ToString() == "1" && (r["CHAR_OBJ_TYPE"] == DBNull.Value || r["CHAR_OBJ_TYPE"].ToString() == ((int)TemplateMappingCharType.Document).ToString()))
                                .Select(r => r.Field<string>("FIELD_NAME")));
                        }

                        // First half of a UNION ALL: referenced documents whose current DOC_INFO
                        // revision is the one named in DOC_REF_DOC, reached from the transmitted
                        // documents through DRD.IDOC_ID and DOC_INT_REV_NO. iMAIN_DOC_ID carries
                        // the referencing document's id, and ASSOCIATION_TYPE is the literal
                        // 'Reference Document'. Transmittal-only columns such as SL_NO, COPIES and
                        // the expected dates are empty literals.
                        stRefDoc[0] = "*,SELECT DOC_INFO.iDOC_ID,DOC_INFO.DOC_NO,DRD.IDOC_ID as iMAIN_DOC_ID,DOC_INFO.APP_STAT_CODE,GENEALOGY.LEVEL_0 AS LEVEL_0_0," +
                            "GENEALOGY.LEVEL_1 AS LEVEL_0_1,GENEALOGY.LEVEL_2 AS LEVEL_0_2,GENEALOGY.LEVEL_3 AS LEVEL_0_3,GENEALOGY.LEVEL_4 AS LEVEL_0_4,GENEALOGY.LEVEL_5 AS LEVEL_0_5,GENEALOGY.LEVEL_6 AS LEVEL_0_6,GENEALOGY.LEVEL_7 AS LEVEL_0_7,DOC_INFO.VENDOR_DOC_NO,DOC_INFO.CLIENT_DOC_NO,DOC_INFO_REV.CLIENT_REF AS PREVIOUS_REVISION_CLIENT_REF_NO ,DOC_INFO.CLIENT_REF,ISNULL(ORDER_APP_STATUS_CODES.CLIENT_CODE,DP_LEVEL_DOC_APPR_MAP.CLIENT_CODE) CLIENT_CODE,  " +
                        "'' AS SL_NO,  doc_info.REV_NO_VALUE as REV_NO_VALUE, " +
                        " doc_info.USER_REV_NO_VALUE,  doc_info.REV_NO_VALUE as USER_REV_NO_VALUE,  doc_info.VERSION_NO as VERSION_NO,  DOC_INFO.INT_REV_NO AS INT_REV_NO,  '' AS EXPECTED_RECEIVE_BACK_DATE,  DOC_INFO.DOC_DESCRIPTION," +
                        "SH_DESC.SHT_DESC AS SHEET_SIZE, SH_DESC.SHT_DESC AS SHEET_DESC, 0 AS COPIES,  DOC_INFO.NO_OF_SHEETS,DOC_INFO.SHEET_NO, DOC_INFO.INT_APPR_STATUS_CODE AS APP_STAT_CODE_CLIENT,  '' AS EXPECTED_RCPT_DATE,  ISNULL(ORDER_INT_STATUS_CODES.INT_STATUS_DESC,INT_STAT_MSTR.INTR_STAT_DESC) AS INTR_STAT_DESC,'' AS PRINT_SIZE, DOC_INFO.APR_REQ_CODE, WD.REMARKS AS REMARKS , TASK_DOM.DESCR AS ORIGIN_TYPE,  WD.ORGIN_NAME_CODE AS ORIGIN_NAME,  INTERNAL_ATOM_URL AS SERVER_INTERNAL_IP,EXTERNAL_ATOM_URL As SERVER_EXTERNAL_IP , ''  as TRANS_DOC_OVERRIDEN,  ISNULL(DOC_INFO.USER_REV_NO_STATUS ,0) as DOC_INFO_OVERRIDEN,  ISNULL(DOC_INFO.EXT_AGENCY_TRN_NO,'') AS EXT_AGENCY_TRN_NO, DOC_INFO.EXT_AGENCY_TRN_RCPT_DATE AS EXT_AGENCY_TRN_RCPT_DATE,   DOC_INFO.CREATED_BY,ISNULL(DOC_INFO.RELEASED_BY,'') AS RELEASED_BY,  '' AS PREV_REV_NO_VALUE,'' AS REV_CLIENT_APPROVAL_STATUS_CODE, DOC_INFO.CREATED_ON AS CREATED_ON, DOC_INFO.RELEASED_ON AS RELEASED_ON,  GENEALOGY.GENEALOGY_STRING AS GENEALOGY_STRING_DOC, DSM.DOC_STATUS_DESC AS DOC_STATUS,WD.TASK_ID, WD.TASK_NAME,WD.FORECAST_START_DATE,WD.FORECAST_FINISH_DATE,WD.INTR_START_DATE, WD.INTR_FINISH_DATE, WD.ACT_START_DATE, WD.ACT_FINISH_DATE,ISNULL(WD.WORK_PERCENT,0) AS WORK_PERCENT, ISNULL(WD.PERCENT_COMPLETED,0) as PERCENT_COMPLETED,WD.CONTRIBUTION_TO_PROJECT,  WD.BUDGETED_COST,CASE WD.STATUS WHEN 0 THEN 'Unscheduled' WHEN 1 THEN 'Scheduled' WHEN 2 THEN 'Work In Progress' WHEN 3 THEN 'Issued' WHEN 4 THEN 'Completed' END AS TASK_STATUS,  WD.CUST_WEIGHTAGE,WD.REMARKS AS TASK_REMARKS, WD.TASK_CODE,WD.FORCAST_DATE, WD.PLAN_START_DATE,WD.PLAN_FINISH_DATE,GENTASK.GENEALOGY_STRING AS GENEALOGY_STRING_TASK, DOC_ORG_MSTR.CODE AS DOC_ORIGIN_CODE,DOC_ORG_MSTR.DESCR AS DOC_ORIGIN_DESC,  STRUC.SYSTEM_CODE,STRUC.GROUP_DESC,AREA.AREA_CODE,AREA.AREA_DESCRIPTION ,''  AS ISSUE_STATUS ,FILE_INDEX.ORIGINAL_F_NAME, LSM.STATUS_DESC AS ISSUE_PURPOSE, DOC_INFO.LCS_CODE AS ISSUE_PURPOSE_DOC_CODE,FILE_INDEX.ORIGINAL_F_NAME,ORDER_SYSTEM.SYSTEM_CODE DOC_SYSTEM_CODE , PART_GROUP_MSTR.GROUP_DESC DOC_GROUP_DESC, ORDER_AREA.AREA_CODE DOC_AREA_CODE,ORDER_AREA.AREA_DESCRIPTION DOC_AREA_DESCRIPTION,  MST.TRANS_REF_NO   AS PREV_TRANS_REF_NO, DOC_INFO.DOC_ORIGIN AS DOC_ORIGINNAME_CODE,  CASE WHEN  DOC_INFO.DOC_ORIGIN_TYPE=3 THEN DM.DISPLN_NAME " +
                            "  WHEN  DOC_INFO.DOC_ORIGIN_TYPE=1 THEN VM.VENDOR_NAME " +
                            "  WHEN  DOC_INFO.DOC_ORIGIN_TYPE=0 THEN CM.NAME WHEN  DOC_INFO.DOC_ORIGIN_TYPE=2 THEN OM.OTHER_UNIT_NAME END AS DOC_ORIGINNAME_DESCRIPTION,'Reference Document' as ASSOCIATION_TYPE ";
                        // The mapped document fields are appended to this select list and, further
                        // down, to the second one as well. UNION ALL requires both halves to have
                        // the same number of columns.
                        if (strRefDocTrnTemp != string.Empty && strRefDocTrnTemp.Length > 0)
                            stRefDoc[0] = stRefDoc[0] + "," + strRefDocTrnTemp;

                        // This is the FROM part of the first half, followed by the whole second
                        // half. The second half reads DOC_INFO_REV under the alias DOC_INFO, so
                        // references to revisions that are no longer current are also found. Its
                        // INNER JOIN to LIFECYCLE_STATUS_MASTER drops revisions without a matching
                        // lifecycle code.
                        stRefDoc[0] = stRefDoc[0] + " FROM TRANS_DOC_DET " +
                            " INNER JOIN DOC_REF_DOC DRD ON DRD.IDOC_ID =TRANS_DOC_DET.IDOC_ID AND " +
                            " TRANS_DOC_DET.INT_REV_NO=DRD.DOC_INT_REV_NO" +
                        " INNER JOIN DOC_INFO ON DRD.REF_IDOC_ID=DOC_INFO.IDOC_ID AND DOC_INFO.INT_REV_NO = DRD.REF_INT_REV_NO" +
                        " LEFT JOIN CUSTOM_DOC_CHAR_DETAILS COCD ON COCD.OBJECT_TYPE = 0 " +
                        "  AND COCD.OBJECT_ID = DOC_INFO.IDOC_ID AND COCD.OBJECT_REV_NO = DOC_INFO.INT_REV_NO " +
                        " LEFT JOIN DISCIPLINE_MSTR DM ON DM.DISPLN_CODE=DOC_INFO.DOC_ORIGIN " +
                        " LEFT JOIN CUSTOMER_MSTR CM ON CM.CUSTOMER_CODE=DOC_INFO.DOC_ORIGIN " +
                        " LEFT JOIN VENDOR_HDR_MST VM ON VM.VENDOR_CODE=DOC_INFO.DOC_ORIGIN " +
                        " LEFT JOIN OTHUNIT_HDR_MSTR OM ON OM.OTHER_UNIT_CODE=DOC_INFO.DOC_ORIGIN " +
                        " INNER JOIN DOC_STATUS_MSTR DSM ON DSM.DOC_STATUS_ID = DOC_INFO.DOC_STATUS " +
                        " LEFT JOIN LIFECYCLE_STATUS_MASTER LSM ON LSM.STATUS_CODE=DOC_INFO.LCS_CODE" +
                        " OUTER APPLY ( SELECT TOP 1 CLIENT_REF FROM DOC_INFO_REV DIR WHERE DIR.IDOC_ID = DOC_INFO.IDOC_ID ORDER BY INT_REV_NO DESC   ) DOC_INFO_REV  " +
                        "  LEFT JOIN FILE_INDEX ON DOC_INFO.FILE_ID = FILE_INDEX.FILE_ID  " +
                        "  LEFT JOIN DOC_APR_REQ_CODES_MSTR ON DOC_INFO.APR_REQ_CODE=DOC_APR_REQ_CODES_MSTR.APR_REQ_CODE " +
                        "  LEFT JOIN DOC_SIZE_MSTR SH_DESC ON DOC_INFO.SHEET_SIZE=SH_DESC.SHT_SIZE " +


                        " LEFT OUTER JOIN SERVER_MST SM ON SM.SERVER_ID=1 LEFT JOIN INT_STAT_MSTR ON DOC_INFO.INT_APPR_STATUS_CODE = INT_STAT_MSTR.INTR_STAT_CODE " +
                        " LEFT JOIN ORDER_INT_STATUS_CODES ON ORDER_INT_STATUS_CODES.ORDER_ID=DOC_INFO.ORDER_ID AND ORDER_INT_STATUS_CODES.INT_STATUS_CODE=DOC_INFO.INT_APPR_STATUS_CODE " +
                        " LEFT JOIN ORDER_LCS OL ON OL.ORDER_ID=DOC_INFO.ORDER_ID AND OL.STATUS_CODE=DOC_INFO.LCS_CODE" +
                        " LEFT JOIN LIFECYCLE_STATUS_MASTER DLM on DOC_INFO.LCS_CODE=DLM.STATUS_CODE" +
                        " LEFT JOIN GENEALOGY ON DOC_INFO.GENO_KEY = GENEALOGY.GENO_KEY " +
                        " LEFT JOIN DP_LEVEL_DOC ON DOC_INFO.GENO_KEY = DP_LEVEL_DOC.GENO_KEY" +
                        " LEFT JOIN DP_LEVEL_DOC_APPR_MAP ON DOC_INFO.GENO_KEY = DP_LEVEL_DOC_APPR_MAP.GENO_KEY AND DP_LEVEL_DOC_APPR_MAP.APP_STAT_CODE=DOC_INFO.APP_STAT_CODE " +
                        " LEFT JOIN ORDER_APP_STATUS_CODES ON DOC_INFO.ORDER_ID = ORDER_APP_STATUS_CODES.ORDER_ID AND ORDER_APP_STATUS_CODES.APP_STAT_CODE=DOC_INFO.APP_STAT_CODE" +
                        " LEFT JOIN DOC_ORG_MSTR ON  DOC_INFO.DOC_ORIGIN_TYPE = DOC_ORG_MSTR.ID " +
                        " LEFT JOIN (ORDER_SYSTEM   INNER JOIN PART_GROUP_MSTR on  PART_GROUP_MSTR.GROUP_CODE =ORDER_SYSTEM.SYSTEM_CODE) ON DOC_INFO.SYSTEM_ID = ORDER_SYSTEM.ORD_SYS_ID  " +
                        " LEFT JOIN ORDER_AREA  ON DOC_INFO.AREACODE_ID = ORDER_AREA.ORD_AREA_ID " +
                        " LEFT JOIN WBS_OBJECTS WO ON WO.OBJECT_ID =DOC_INFO.IDOC_ID AND WO.LINK_TYPE = 0 AND WO.OBJECT_TYPE = 0" +
                            "   LEFT JOIN WBS_DETAILS WD ON WD.TASK_ID =WO.TASK_ID  " +
                            "   LEFT JOIN DOC_ORG_MSTR TASK_DOM ON WD.DOC_ORGIN_CODE= TASK_DOM.ID   " +
                            "   LEFT JOIN GENEALOGY GENTASK ON GENTASK.GENO_KEY =WD.GENO_KEY    " +
                            "   LEFT JOIN WF_RUN ON WF_RUN.OBJECT_ID = WD.TASK_ID AND WF_RUN.OBJECT_TYPE = 'TSK' " +
                        "LEFT JOIN(SELECT DISTINCT WBS_OBJECTS.OBJECT_ID, ORDER_SYSTEM.SYSTEM_CODE , PART_GROUP_MSTR.GROUP_DESC   " +
                        " FROM WBS_OBJECTS INNER JOIN WBS_DETAILS ON WBS_DETAILS.TASK_ID = WBS_OBJECTS.TASK_ID  " +
                        " INNER JOIN ORDER_SYSTEM ON WBS_DETAILS.SYSTEM_ID = ORDER_SYSTEM.ORD_SYS_ID   " +
                        " INNER JOIN PART_GROUP_MSTR on  PART_GROUP_MSTR.GROUP_CODE =ORDER_SYSTEM.SYSTEM_CODE  " +
                        " LEFT JOIN TRANS_QUEUE TQ ON TQ.OBJECT_ID = WBS_DETAILS.TASK_ID AND TQ.OBJECT_TYPE ='TSK'   " +
                        " WHERE  WBS_OBJECTS.OBJECT_TYPE =0 AND WBS_OBJECTS.LINK_TYPE =0  AND WBS_DETAILS.SYSTEM_ID IS NOT NULL) " +
                        " STRUC ON STRUC.OBJECT_ID = DOC_INFO.IDOC_ID   " +
                        " LEFT JOIN (SELECT DISTINCT AREA_CODE,AREA_DESCRIPTION,WBS_OBJECTS.OBJECT_ID FROM WBS_OBJECTS   " +
                        " INNER JOIN WBS_DETAILS ON WBS_DETAILS.TASK_ID = WBS_OBJECTS.TASK_ID " +
                        " INNER JOIN ORDER_AREA  ON WBS_DETAILS.AREACODE_ID = ORDER_AREA.ORD_AREA_ID   " +
                        " INNER JOIN DOC_INFO   ON DOC_INFO.IDOC_ID = WBS_OBJECTS.OBJECT_ID  " +
                        " INNER JOIN TRANS_DOC_DET ON DOC_INFO.IDOC_ID = WBS_OBJECTS.OBJECT_ID   " +
                        " WHERE WBS_OBJECTS.OBJECT_TYPE =0 AND WBS_OBJECTS.LINK_TYPE =0    " +
                        " AND ISNULL(WBS_DETAILS.WF_TEAM_ID,0) > 0 AND WBS_DETAILS.AREACODE_ID IS NOT NULL AND " +
                        "   WBS_OBJECTS.OBJECT_TYPE =0 AND WBS_OBJECTS.LINK_TYPE =0  AND " +
                        "   TRANS_DOC_DET.TRANS_ID=" + iTrnId.ToString() + ")AREA ON AREA.OBJECT_ID = DOC_INFO.IDOC_ID " +
                        " LEFT JOIN	(SELECT INT_REV_NO,TM_PRE1.TRANS_REF_NO,IDOC_ID  FROM DOC_INFO DI   " +
                        "   LEFT JOIN TRANSMITTAL_MST TM_PRE1 ON TM_PRE1.TRANS_ID = DI.CUR_TRANS_ID  " +
                        "   UNION ALL  " +
                        "   SELECT INT_REV_NO,TM_PRE2.TRANS_REF_NO,IDOC_ID   FROM DOC_INFO_REV DIR" +
                        " LEFT JOIN TRANSMITTAL_MST TM_PRE2 ON TM_PRE2.TRANS_ID = DIR.CUR_TRANS_ID	)MST   " +
                        " ON  DOC_INFO.IDOC_ID = MST.IDOC_ID AND TRANS_DOC_DET.INT_REV_NO = MST.INT_REV_NO    " +
                        " WHERE TRANS_DOC_DET.TRANS_ID=" + iTrnId.ToString() + "  " +
                        " UNION ALL    " +
                        " SELECT DOC_INFO.iDOC_ID,DOC_INFO.DOC_NO,DRD.IDOC_ID as iMAIN_DOC_ID,DOC_INFO.APP_STAT_CODE,GENEALOGY.LEVEL_0 AS LEVEL_0_0,GENEALOGY.LEVEL_1 AS LEVEL_0_1,GENEALOGY.LEVEL_2 AS LEVEL_0_2,GENEALOGY.LEVEL_3 AS LEVEL_0_3,GENEALOGY.LEVEL_4 AS LEVEL_0_4,GENEALOGY.LEVEL_5 AS LEVEL_0_5,GENEALOGY.LEVEL_6 AS LEVEL_0_6,GENEALOGY.LEVEL_7 AS LEVEL_0_7,DOC_INFO.VENDOR_DOC_NO,DOC_INFO.CLIENT_DOC_NO,DOC_INFO_REV.CLIENT_REF AS PREVIOUS_REVISION_CLIENT_REF_NO ,DOC_INFO.CLIENT_REF,ISNULL(ORDER_APP_STATUS_CODES.CLIENT_CODE,DP_LEVEL_DOC_APPR_MAP.CLIENT_CODE) CLIENT_CODE,    " +
                        "'' AS SL_NO,   " +
                        "doc_info.REV_NO_VALUE as REV_NO_VALUE,   " +
                        " doc_info.USER_REV_NO_VALUE,   doc_info.REV_NO_VALUE as USER_REV_NO_VALUE,   " +
                        " doc_info.VERSION_NO as VERSION_NO,   DOC_INFO.INT_REV_NO AS INT_REV_NO,   " +
                        " '' AS EXPECTED_RECEIVE_BACK_DATE,  DOC_INFO.DOC_DESCRIPTION,SH_DESC.SHT_DESC AS SHEET_SIZE, SH_DESC.SHT_DESC AS SHEET_DESC,  " +
                        "0 AS COPIES,  " +
                        "DOC_INFO.NO_OF_SHEETS,DOC_INFO.SHEET_NO, DOC_INFO.INT_APPR_STATUS_CODE AS APP_STAT_CODE_CLIENT,  " +
                        "'' AS EXPECTED_RCPT_DATE,  ISNULL(ORDER_INT_STATUS_CODES.INT_STATUS_DESC,INT_STAT_MSTR.INTR_STAT_DESC) AS INTR_STAT_DESC, " +
                        "'' AS PRINT_SIZE, DOC_INFO.APR_REQ_CODE, WD.REMARKS AS REMARKS ,TASK_DOM.DESCR AS ORIGIN_TYPE, " +
                        " WD.ORGIN_NAME_CODE AS ORIGIN_NAME, INTERNAL_ATOM_URL AS SERVER_INTERNAL_IP,EXTERNAL_ATOM_URL As SERVER_EXTERNAL_IP " +
                        " ,''  as TRANS_DOC_OVERRIDEN,ISNULL(DOC_INFO.USER_REV_NO_STATUS ,0) as DOC_INFO_OVERRIDEN," +
                        "ISNULL(DOC_INFO.EXT_AGENCY_TRN_NO,'') AS EXT_AGENCY_TRN_NO, DOC_INFO.EXT_AGENCY_TRN_RCPT_DATE AS EXT_AGENCY_TRN_RCPT_DATE, " +
                        " DOC_INFO.CREATED_BY,ISNULL(DOC_INFO.RELEASED_BY,'') AS RELEASED_BY,  " +
                        " '' AS PREV_REV_NO_VALUE, '' AS REV_CLIENT_APPROVAL_STATUS_CODE,  " +
                        "DOC_INFO.CREATED_ON AS CREATED_ON, DOC_INFO.RELEASED_ON AS RELEASED_ON,  GENEALOGY.GENEALOGY_STRING AS GENEALOGY_STRING_DOC, DSM.DOC_STATUS_DESC AS DOC_STATUS, " +
                        "WD.TASK_ID, WD.TASK_NAME,WD.FORECAST_START_DATE,WD.FORECAST_FINISH_DATE,WD.INTR_START_DATE, " +
                        "WD.INTR_FINISH_DATE, WD.ACT_START_DATE, WD.ACT_FINISH_DATE,ISNULL(WD.WORK_PERCENT,0) AS WORK_PERCENT, " +
                        "ISNULL(WD.PERCENT_COMPLETED,0) as PERCENT_COMPLETED,WD.CONTRIBUTION_TO_PROJECT, " +
                        "WD.BUDGETED_COST,CASE WD.STATUS WHEN 0 THEN 'Unscheduled' WHEN 1 THEN 'Scheduled' WHEN 2 THEN 'Work In Progress' WHEN 3 THEN 'Issued' WHEN 4 THEN 'Completed' END AS TASK_STATUS, " +
                        "WD.CUST_WEIGHTAGE,WD.REMARKS AS TASK_REMARKS, WD.TASK_CODE,WD.FORCAST_DATE, WD.PLAN_START_DATE,WD.PLAN_FINISH_DATE,GENTASK.GENEALOGY_STRING AS GENEALOGY_STRING_TASK, DOC_ORG_MSTR.CODE AS DOC_ORIGIN_CODE,DOC_ORG_MSTR.DESCR AS DOC_ORIGIN_DESC,  " +
                        "STRUC.SYSTEM_CODE,STRUC.GROUP_DESC,AREA.AREA_CODE,AREA.AREA_DESCRIPTION , " +
                        "''  AS ISSUE_STATUS , FILE_INDEX.ORIGINAL_F_NAME,  " +
                        " LSM.STATUS_DESC AS ISSUE_PURPOSE, DOC_INFO.LCS_CODE AS ISSUE_PURPOSE_DOC_CODE, FILE_INDEX.ORIGINAL_F_NAME, ORDER_SYSTEM.SYSTEM_CODE DOC_SYSTEM_CODE , " +
                        "PART_GROUP_MSTR.GROUP_DESC DOC_GROUP_DESC,  ORDER_AREA.AREA_CODE DOC_AREA_CODE,ORDER_AREA.AREA_DESCRIPTION DOC_AREA_DESCRIPTION, " +
                        "MST.TRANS_REF_NO   AS PREV_TRANS_REF_NO, DOC_INFO.DOC_ORIGIN AS DOC_ORIGINNAME_CODE, " +
                        " CASE WHEN  DOC_INFO.DOC_ORIGIN_TYPE=3 THEN DM.DISPLN_NAME " +
                        " WHEN  DOC_INFO.DOC_ORIGIN_TYPE=1 THEN VM.VENDOR_NAME  " +
                        " WHEN  DOC_INFO.DOC_ORIGIN_TYPE=0 THEN CM.NAME WHEN  DOC_INFO.DOC_ORIGIN_TYPE=2 THEN OM.OTHER_UNIT_NAME END AS DOC_ORIGINNAME_DESCRIPTION," +
                        "'Reference Document' as ASSOCIATION_TYPE ";
                        // The same field list is appended to the second select, keeping the column
                        // counts of both halves equal.
                        if (strRefDocTrnTemp != string.Empty && strRefDocTrnTemp.Length > 0)
                            stRefDoc[0] = stRefDoc[0] + "," + strRefDocTrnTemp;

                        stRefDoc[0] = stRefDoc[0] + " FROM TRANS_DOC_DET " +
                            "  INNER JOIN DOC_REF_DOC DRD ON DRD.IDOC_ID =TRANS_DOC_DET.IDOC_ID AND" +
                            "  TRANS_DOC_DET.INT_REV_NO=DRD.DOC_INT_REV_NO" +
                            " INNER JOIN DOC_INFO_REV DOC_INFO ON DRD.REF_IDOC_ID=DOC_INFO.IDOC_ID AND DOC_INFO.INT_REV_NO=DRD.REF_INT_REV_NO" +
                            " LEFT JOIN CUSTOM_DOC_CHAR_DETAILS COCD ON COCD.OBJECT_TYPE = 0 AND COCD.OBJECT_ID = DOC_INFO.IDOC_ID AND COCD.OBJECT_REV_NO = DOC_INFO.INT_REV_NO" +
                            " LEFT JOIN DISCIPLINE_MSTR DM ON DM.DISPLN_CODE=DOC_INFO.DOC_ORIGIN " +
                        " LEFT JOIN CUSTOMER_MSTR CM ON CM.CUSTOMER_CODE=DOC_INFO.DOC_ORIGIN" +
                        "  LEFT JOIN VENDOR_HDR_MST VM ON VM.VENDOR_CODE=DOC_INFO.DOC_ORIGIN  LEFT JOIN OTHUNIT_HDR_MSTR OM ON OM.OTHER_UNIT_CODE=DOC_INFO.DOC_ORIGIN" +
                        " INNER JOIN DOC_STATUS_MSTR DSM ON DSM.DOC_STATUS_ID = DOC_INFO.DOC_STATUS" +
                            " OUTER APPLY ( SELECT TOP 1 CLIENT_REF FROM DOC_INFO_REV DIR WHERE " +
                            "DIR.IDOC_ID = DOC_INFO.IDOC_ID ORDER BY INT_REV_NO DESC   ) DOC_INFO_REV  " +
                            "  LEFT JOIN FILE_INDEX ON DOC_INFO.FILE_ID = FILE_INDEX.FILE_ID  LEFT JOIN DOC_APR_REQ_CODES_MSTR ON DOC_INFO.APR_REQ_CODE=DOC_APR_REQ_CODES_MSTR.APR_REQ_CODE " +
                            " LEFT JOIN DOC_SIZE_MSTR SH_DESC ON DOC_INFO.SHEET_SIZE=SH_DESC.SHT_SIZE" +
                            " LEFT JOIN DOC_SIZE_MSTR PR_DESC ON TRANS_DOC_DET.PRINT_SIZE=PR_DESC.SHT_SIZE" +
                            " LEFT OUTER JOIN SERVER_MST SM ON SM.SERVER_ID=1 LEFT JOIN INT_STAT_MSTR ON DOC_INFO.INT_APPR_STATUS_CODE = INT_STAT_MSTR.INTR_STAT_CODE  " +
                            " LEFT JOIN ORDER_INT_STATUS_CODES ON ORDER_INT_STATUS_CODES.ORDER_ID=DOC_INFO.ORDER_ID AND ORDER_INT_STATUS_CODES.INT_STATUS_CODE=DOC_INFO.INT_APPR_STATUS_CODE " +
                            " LEFT JOIN ORDER_LCS OL ON OL.ORDER_ID=DOC_INFO.ORDER_ID AND OL.STATUS_CODE=DOC_INFO.LCS_CODE" +
                            " LEFT JOIN LIFECYCLE_STATUS_MASTER DLM on DOC_INFO.LCS_CODE=DLM.STATUS_CODE" +
                            " LEFT JOIN GENEALOGY ON DOC_INFO.GENO_KEY = GENEALOGY.GENO_KEY " +
                            " LEFT JOIN DP_LEVEL_DOC ON DOC_INFO.GENO_KEY = DP_LEVEL_DOC.GENO_KEY" +
                            " LEFT JOIN DP_LEVEL_DOC_APPR_MAP ON DOC_INFO.GENO_KEY = DP_LEVEL_DOC_APPR_MAP.GENO_KEY AND DP_LEVEL_DOC_APPR_MAP.APP_STAT_CODE=DOC_INFO.APP_STAT_CODE  " +
                            " LEFT JOIN ORDER_APP_STATUS_CODES ON DOC_INFO.ORDER_ID = ORDER_APP_STATUS_CODES.ORDER_ID AND ORDER_APP_STATUS_CODES.APP_STAT_CODE=DOC_INFO.APP_STAT_CODE" +
                            " LEFT JOIN DOC_ORG_MSTR ON  DOC_INFO.DOC_ORIGIN_TYPE = DOC_ORG_MSTR.ID   " +
                            " LEFT JOIN (ORDER_SYSTEM   INNER JOIN PART_GROUP_MSTR on  PART_GROUP_MSTR.GROUP_CODE =ORDER_SYSTEM.SYSTEM_CODE) ON DOC_INFO.SYSTEM_ID = ORDER_SYSTEM.ORD_SYS_ID  " +
                            " LEFT JOIN ORDER_AREA  ON DOC_INFO.AREACODE_ID = ORDER_AREA.ORD_AREA_ID " +
                            " LEFT JOIN WBS_OBJECTS WO ON WO.OBJECT_ID =DOC_INFO.IDOC_ID AND WO.LINK_TYPE = 0 AND WO.OBJECT_TYPE = 0" +
                            "   LEFT JOIN WBS_DETAILS WD ON WD.TASK_ID =WO.TASK_ID  " +
                            "   LEFT JOIN DOC_ORG_MSTR TASK_DOM ON WD.DOC_ORGIN_CODE= TASK_DOM.ID   " +
                            "   LEFT JOIN GENEALOGY GENTASK ON GENTASK.GENO_KEY =WD.GENO_KEY  " +
                            "   LEFT JOIN WF_RUN ON WF_RUN.OBJECT_ID = WD.TASK_ID AND WF_RUN.OBJECT_TYPE = 'TSK' " +
                            "LEFT JOIN(SELECT DISTINCT WBS_OBJECTS.OBJECT_ID, ORDER_SYSTEM.SYSTEM_CODE , PART_GROUP_MSTR.GROUP_DESC   FROM WBS_OBJECTS " +
                            "INNER JOIN WBS_DETAILS ON WBS_DETAILS.TASK_ID = WBS_OBJECTS.TASK_ID   INNER JOIN ORDER_SYSTEM ON WBS_DETAILS.SYSTEM_ID = ORDER_SYSTEM.ORD_SYS_ID   " +
                            "INNER JOIN PART_GROUP_MSTR on  PART_GROUP_MSTR.GROUP_CODE =ORDER_SYSTEM.SYSTEM_CODE   " +
                            "LEFT JOIN TRANS_QUEUE TQ ON TQ.OBJECT_ID = WBS_DETAILS.TASK_ID AND TQ.OBJECT_TYPE ='TSK'   " +
                            "WHERE  WBS_OBJECTS.OBJECT_TYPE =0 AND WBS_OBJECTS.LINK_TYPE =0  AND WBS_DETAILS.SYSTEM_ID IS NOT NULL) " +
                        "STRUC ON STRUC.OBJECT_ID = DOC_INFO.IDOC_ID " +
                        "  LEFT JOIN (SELECT DISTINCT AREA_CODE,AREA_DESCRIPTION,WBS_OBJECTS.OBJECT_ID FROM WBS_OBJECTS   " +
                        "INNER JOIN WBS_DETAILS ON WBS_DETAILS.TASK_ID = WBS_OBJECTS.TASK_ID  INNER JOIN ORDER_AREA  ON WBS_DETAILS.AREACODE_ID = ORDER_AREA.ORD_AREA_ID " +
                        "  INNER JOIN DOC_INFO_REV DOC_INFO  ON DOC_INFO.IDOC_ID = WBS_OBJECTS.OBJECT_ID   INNER JOIN TRANS_DOC_DET ON DOC_INFO.IDOC_ID = WBS_OBJECTS.OBJECT_ID   " +
                        "WHERE WBS_OBJECTS.OBJECT_TYPE =0 AND WBS_OBJECTS.LINK_TYPE =0     AND ISNULL(WBS_DETAILS.WF_TEAM_ID,0) > 0 AND WBS_DETAILS.AREACODE_ID IS NOT NULL AND " +
                        "   WBS_OBJECTS.OBJECT_TYPE =0 AND WBS_OBJECTS.LINK_TYPE =0   AND TRANS_DOC_DET.TRANS_ID= " + iTrnId.ToString() + "  )AREA ON AREA.OBJECT_ID = DOC_INFO.IDOC_ID  " +
                        "LEFT JOIN (SELECT INT_REV_NO,TM_PRE1.TRANS_REF_NO,IDOC_ID  FROM DOC_INFO DI  LEFT JOIN TRANSMITTAL_MST TM_PRE1 ON TM_PRE1.TRANS_ID = DI.CUR_TRANS_ID  " +
                        "  UNION ALL  SELECT INT_REV_NO,TM_PRE2.TRANS_REF_NO,IDOC_ID   FROM DOC_INFO_REV DIR" +
                        " LEFT JOIN TRANSMITTAL_MST TM_PRE2 ON TM_PRE2.TRANS_ID = DIR.CUR_TRANS_ID  " +
                        ")MST  ON  DOC_INFO.IDOC_ID = MST.IDOC_ID AND TRANS_DOC_DET.INT_REV_NO = MST.INT_REV_NO " +
                        " INNER JOIN LIFECYCLE_STATUS_MASTER LSM ON LSM.STATUS_CODE=DOC_INFO.LCS_CODE   WHERE TRANS_DOC_DET.TRANS_ID= " + iTrnId.ToString();

                        // A failure is raised so the outer catch reports it.
                        if (oTools.GetData(oTools.Native, stRefDoc, ref dsCustCharDocRef, ref strErr) != (int)ReturnCode_Nucleus.Successful)
                            throw new Exception(strErr);

                        //To fill ref doc tasks 
                        oReturnDataTable = null;
                        ds.Tables[5].DefaultView.RowFilter = "DETAIL_SECTION =1 AND (CHAR_OBJ_TYPE IS NULL OR CHAR_OBJ_TYPE = " + (int)TemplateMappingCharType.Document + ")";
                        oReturnDataTable = ds.Tables[5].DefaultView.ToTable();
                        // An empty table is appended at this position before the
                        // reference-document task table.
                        ds.Tables.Add();
                        DataTable dtRef = new DataTable();
                        DataTable dtTsk = new DataTable();
                        if (dsCustCharDocRef != null && dsCustCharDocRef.Tables.Count > 0 && dsCustCharDocRef.Tables[0].Rows.Count > 0)
                        {
                            // dtTsk holds the reference-document rows from both halves of the
                            // union.
                            dtTsk = dsCustCharDocRef.Tables[0];

                            oReturnDataTable = null;
                            ds.Tables[5].DefaultView.RowFilter = "DETAIL_SECTION=1 AND CHAR_OBJ_TYPE IS NOT NULL AND CHAR_OBJ_TYPE = " + (int)TemplateMappingCharType.Task;

                            oReturnDataTable = ds.Tables[5].DefaultView.ToTable();
                            // A second empty table is appended; it is renamed REF_TSK_CUST when
                            // task values are merged into it.
                            ds.Tables.Add();
                            dtRef = null;

                            if (oReturnDataTable != null && oReturnDataTable.Rows.Count > 0 && dtTsk.Rows.Count > 0)
                            {
                                GetTaskCustomCharValues(oReturnDataTable, ref dtRef, dtTsk, ref rsErr);

                                // Distinct pairs of referenced document and referencing document.
                                // One reference can belong to several main documents, so IDOC_ID
                                // alone is not unique here and cannot serve as this table's key.
                                DataTable dtDistDocData = dtTsk.DefaultView.ToTable(true, new string[] { "IDOC_ID", "iMAIN_DOC_ID" });

                                if (dtDistDocData != null && dtDistDocData.Rows.Count > 0)
                                {
                                    if (dtRef != null && dtRef.Rows.Count > 0)
                                    {
                                        // A helper table with one row per referenced IDOC_ID takes
                                        // the task values by key, and its columns are then added
                                        // to the pair table. Example: reference 50 used by main
                                        // documents 10 and 11 gives the pairs (50,10) and (50,11),
                                        // and both receive the task values merged into helper row
                                        // 50.
                                        DataTable dtRefByDoc = dtTsk.DefaultView.ToTable(true, new string[] { "IDOC_ID" });
                                        dtRefByDoc.PrimaryKey = new DataColumn[] { dtRefByDoc.Columns["IDOC_ID"] };
                                        dtRefByDoc.Merge(dtRef);
                                        foreach (DataColumn dc in dtRefByDoc.Columns)
                                            if (!dtDistDocData.Columns.Contains(dc.ColumnName))
                                                dtDistDocData.Columns.Add(dc.ColumnName, dc.DataType);
                                        foreach (DataRow drDist in dtDistDocData.Rows)
                                        {
                                            // Rows.Find uses the helper's IDOC_ID key. The two id
                                            // columns are not copied, so each pair keeps its own
                                            // iMAIN_DOC_ID.
                                            DataRow drRef = dtRefByDoc.Rows.Find(drDist["IDOC_ID"]);
                                            if (drRef == null)
                                                continue;
                                            foreach (DataColumn dc in dtRefByDoc.Columns)
                                                if (!string.Equals(dc.ColumnName, "IDOC_ID", StringComparison.OrdinalIgnoreCase) && !string.Equals(dc.ColumnName, "iMAIN_DOC_ID", StringComparison.OrdinalIgnoreCase))
                                                    drDist[dc.ColumnName] = drRef[dc];
                                        }
                                    }
                                }

                                if (dtDistDocData != null && dtDistDocData.Rows.Count > 0)
                                {
                                    ds.Tables[ds.Tables.Count - 1].Merge(dtDistDocData);
                                    // The appended table is named REF_TSK_CUST only when pair rows
                                    // exist.
                                    ds.Tables[ds.Tables.Count - 1].TableName = "REF_TSK_CUST";
                                    dtRef = null;
                                }
                            }
                        }
                        //To fill ref doc details
                        strCol = string.Empty;
                        // The summary variables are reset so the reference-document summary is
                        // built the same way as the main one, but over the reference rows.
                        strTaskField = string.Empty;
                        lstDist = new List<string[]>();
                        iCustCharExists = 0;
                        alGenFields = new ArrayList();
                        // The summary projection now runs over the reference-document rows. If
                        // that query produced no table, dvFiltered still points at the main
                        // document view.
                        if (dsCustCharDocRef != null && dsCustCharDocRef.Tables.Count > 0)
                            dvFiltered = new DataView(dsCustCharDocRef.Tables[0]);

                        dsCustChar = new DataSet();
                        dstCustChar = new DataTable();
                        dstTask = new DataTable();

                        // The detail-section mappings are filtered again, so both summaries
                        // request the same mapped fields.
                        ds.Tables[0].DefaultView.RowFilter = "DETAIL_SECTION=1";
                        dstTask = ds.Tables[0].DefaultView.ToTable();

                        // Five spare slots: the same keys as the main summary plus iMAIN_DOC_ID,
                        // which keeps one row per pair of reference and main document.
                        stTaskCustField = new string[dstTask.Rows.Count + 5];
                        for (iRowCnt = 0; iRowCnt < dstTask.Rows.Count; iRowCnt++)
                        {
                            if (alDefFields.Contains(dstTask.Rows[iRowCnt]["FIELD_NAME"].ToString().ToUpper().Trim()))
                            {
                                iCustCharExists = 1;
                            }

                            stTaskCustField[iRowCnt] = dstTask.Rows[iRowCnt]["FIELD_NAME"].ToString().ToUpper().Trim();
                        }
                        if (iCustCharExists == 1)
                        {
                            stTaskCustField[iRowCnt] = "IDOC_ID";
                            stTaskCustField[iRowCnt + 1] = "TASK_ID";
                            stTaskCustField[iRowCnt + 2] = "TRANS_DOC_OVERRIDEN";
                            stTaskCustField[iRowCnt + 3] = "DOC_INFO_OVERRIDEN";
                            stTaskCustField[iRowCnt + 4] = "iMAIN_DOC_ID";
                            stTaskCustField = stTaskCustField.Where(x => !string.IsNullOrEmpty(x)).ToArray();

                            if (dvFiltered != null && dvFiltered.ToTable().Columns.Count > 0)
                            {
                                string strFields = string.Empty;
                                for (int l = 0; l < stTaskCustField.Length; l++)
                                {
                                    if (dvFiltered.ToTable().Columns.Contains(stTaskCustField[l].ToString()))
                                    {
                                        if (strFields != string.Empty)
                                            strFields = strFields + "," + stTaskCustField[l].ToString();
                                        else
                                            strFields = stTaskCustField[l].ToString();
                                    }
                                }
                                stTaskCustField = strFields.Split(',');
                            }
                            // With TASK_ID and iMAIN_DOC_ID both kept, the same reference appears
                            // once per main document and task.
                            dstCustChar = dvFiltered.ToTable(true, stTaskCustField);
                        }
                        else
                        {
                            stTaskCustField[iRowCnt] = "IDOC_ID";
                            stTaskCustField[iRowCnt + 1] = "TRANS_DOC_OVERRIDEN";
                            stTaskCustField[iRowCnt + 2] = "DOC_INFO_OVERRIDEN";
                            stTaskCustField[iRowCnt + 3] = "iMAIN_DOC_ID";
                            stTaskCustField = stTaskCustField.Where(x => !string.IsNullOrEmpty(x)).ToArray();

                            if (dvFiltered != null && dvFiltered.ToTable().Columns.Count > 0)
                            {
                                string strFields = string.Empty;
                                for (int l = 0; l < stTaskCustField.Length; l++)
                                {
                                    if (dvFiltered.ToTable().Columns.Contains(stTaskCustField[l].ToString()))
                                    {
                                        if (strFields != string.Empty)
                                            strFields = strFields + "," + stTaskCustField[l].ToString();
                                        else
                                            strFields = stTaskCustField[l].ToString();
                                    }
                                }
                                stTaskCustField = strFields.Split(',');
                            }
                            dstCustChar = dvFiltered.ToTable(true, stTaskCustField);
                        }
                        if (dstCustChar.Rows.Count > 0)
                        {
                            // Named REF_DOC and added only when it has rows; SL_NO numbering
                            // restarts at 1 for this table.
                            dstCustChar.TableName = "REF_DOC";
                            ds.Tables.Add(dstCustChar);
                            if (!ds.Tables["REF_DOC"].Columns.Contains("SL_NO"))
                            {
                                ds.Tables["REF_DOC"].Columns.Add("SL_NO", typeof(Int32));
                            }
                            if (ds.Tables["REF_DOC"].Columns.Contains("SL_NO"))

                            {
                                for (int i = 0; i < ds.Tables["REF_DOC"].Rows.Count; i++)
                                {
                                    ds.Tables["REF_DOC"].Rows[i]["SL_NO"] = i + 1;
                                }
                            }
                            ds.AcceptChanges();
                        }
                    }

                    int iHF = 0;

                    // Reads the logged-in user's ENABLE_HEADER_FOOTER flag, with NULL counted as
                    // 0; the flag picks between the two spreadsheet routines.
                    saNo[0] = "*,SELECT isnull(ENABLE_HEADER_FOOTER,0) as ENABLE_HEADER_FOOTER FROM USER_MSTR WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName.ToString()) + "'";

                    if (oTools.GetData(oTools.Native, saNo, ref oReturnDataSet, ref strErr) != (int)ReturnCode_Nucleus.Successful)
                        throw new Exception(strErr);

                    if (oReturnDataSet != null && oReturnDataSet.Tables.Count > 0 && oReturnDataSet.Tables[0].Rows.Count > 0)
                    {
                        // The ISNULL in the query keeps the flag text from being empty, so
                        // Convert.ToInt32 gets a value whenever a user row exists.
                        iHF = Convert.ToInt32(oReturnDataSet.Tables[0].Rows[0]["ENABLE_HEADER_FOOTER"].ToString());
                    }

                    // Spreadsheet templates go to MappingToExcelFileSSG when the flag is 0, and to
                    // MappingToExcelFile otherwise. .doc and .docx templates go to
                    // MappingToWordFiles. Each receives the finished ds, iShowFile, and
                    // sRetFielPath by reference.
                    if (iExcel == 1)
                    {
                        if (iHF == 0)//header updation check
                            iRet = MappingToExcelFileSSG(ds, iShowFile, ref sRetFielPath, ref rsErr);
                        else
                        {
                            iRet = MappingToExcelFile(ds, iShowFile, ref sRetFielPath, ref rsErr);
                            // When the failure text contains the COM call-rejected error, a hint
                            // is appended to rsErr; iRet is still handled as returned.
                            if (rsErr.Contains("Call was rejected by callee. (Exception from HRESULT: 0x80010001 (RPC_E_CALL_REJECTED))"))
                            {
                                rsErr = rsErr + ".Possible reason: Installed excel and Wrench version are not same.";
                            }
                        }
                    }
                    else
                        iRet = MappingToWordFiles(ds, iShowFile, ref sRetFielPath, ref rsErr);

                    // A failed generation returns before anything is uploaded.
                    if (iRet == -1)
                    {
                        return -1;
                    }

                    //Saving to file vault
                    int fileRefId = 0;
                    // A new DataSet has no tables, so the single-table schema of TRANS_ID,
                    // ORIGINAL_F_NAME, DESCRIPTION and FILE_ID is created on every call.
                    DataSet dsFileHistory = new DataSet();
                    DataTable dtblFile = new DataTable();

                    if (dsFileHistory.Tables.Count == 0)
                    {
                        dtblFile.Columns.Add(new DataColumn("TRANS_ID", typeof(int)));
                        dtblFile.Columns.Add(new DataColumn("ORIGINAL_F_NAME", typeof(string)));
                        dtblFile.Columns.Add(new DataColumn("DESCRIPTION", typeof(string)));
                        dtblFile.Columns.Add(new DataColumn("FILE_ID", typeof(int)));
                        dsFileHistory.Tables.Add(dtblFile);
                        dsFileHistory.AcceptChanges();
                    }

                    // One row describes the generated file. It holds the path from the mapping
                    // routine, a description with the login name and today's long date in the
                    // current culture, and FILE_ID 0, which fileUpload receives together with
                    // fileRefId by reference.
                    DataRow dr = dsFileHistory.Tables[0].NewRow();
                    dr["TRANS_ID"] = iTrnId;
                    dr["ORIGINAL_F_NAME"] = sRetFielPath;
                    dr["DESCRIPTION"] = " Attached by " + oTools.CompileSQL(oTools.LoginName) + " on " + DateTime.Now.ToLongDateString();
                    dr["FILE_ID"] = fileRefId;
                    dsFileHistory.Tables[0].Rows.Add(dr);
                    dsFileHistory.AcceptChanges();

                    cTrans objTransmittals = new cTrans(ref oTools);
                    // Uploads the file as a TransmittalAttachment through cTrans; its return code
                    // becomes the method's result.
                    iRet = objTransmittals.fileUpload(ref fileRefId, dsFileHistory, true, ref strErr, DocumentType.TransmittalAttachment);
                }

                return iRet;
            }
            catch (Exception ex)
            {
                // rsErr receives only the exception message, while the full ex.ToString() goes to
                // the error log.
                rsErr = ex.Message;
                try
                {
                    // A failure while logging is swallowed, so the original error still reaches
                    // the caller along with -1.
                    oTools.ErrorLog(ex.ToString(), ex.Message, string.Empty, this.Name, "Transmittal");
                }
                catch
                {
                }
                return -1;
            }
        }
       
		
	}
}
