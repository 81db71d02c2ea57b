/*
 * Creates, edits, sends, completes, deletes and reads back submittals. Each INPUT_MAIN row becomes
 * a list of GateDb statements, which one Exec call runs before the next row is handled. New ids
 * for the submittal and for FILE_INDEX rows made by Register are drawn from counters while the
 * list is built and written back into the input rows, so the caller reads them from the same
 * DataSet. Child tables belong to a main row through PROCESS_ID. Details appends their statements
 * in a fixed order: recipient removals, recipient additions, detaches, file updates, file
 * additions, then custom properties.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Tools = Shared.Tools;
using RC = Shared.NucleusEnumerators.ReturnCode_Nucleus;
using Ops = Shared.NucleusEnumerators.Submittal.Operations;
using Props = Shared.NucleusEnumerators.Submittal.SubmittalProperties;

namespace Nucleus_GateWay
{
    /// <summary>
    /// Submittal gateway (SUBMITTAL_MST, its files SUBMITTAL_DET, recipients SUBMITTAL_RECIPIENTS and custom
    /// properties CUSTOM_OBJECT_CHAR_DETAILS). Files come as vault paths (FILE_URL of cFileManager.UploadFile) and are
    /// registered in FILE_INDEX; SUBMITTAL_DET.SUBMITTAL_FILE_ID is that FILE_ID.
    /// </summary>
    public class cSubmittal
    {
        private Tools oTools;

        public cSubmittal(ref Tools roTools)
        {
            oTools = roTools;
        }

        public RC GetSchema(Ops eOperation, ref DataSet roDs, ref string rsErr)
        {
            // ADD and UPDATE share one column list; NEW_SUBMITTAL_FILE_ID is an output column that
            // Details fills.
            const string sFiles = "PROCESS_ID#,SUBMITTAL_FILE_ID,FILE_URL,SOURCE_LOCATION,FILE_NAME,IS_ENCRYPTED,REMARKS,SUBMITTAL_DOC_TYPE_ID,NEW_SUBMITTAL_FILE_ID";
            // Every table is created, whatever eOperation is.
            roDs = GateDb.Schema(GateDb.T("INPUT_MAIN", "PROCESS_ID#,SUBMITTAL_ID#,SUBMITTAL_REF_NO,SUBMITTAL_DESC,EXT_AGENCY_TRN_NO,SUBMITTAL_TYPE,ORDER_ID,REPORT_FILE_URL,REPORT_FILE_NAME,REMOVE_REPORT#"),
                GateDb.T("INPUT_SUBMITTAL_FILES_ADD", sFiles), GateDb.T("INPUT_SUBMITTAL_FILES_UPDATE", sFiles), GateDb.T("INPUT_SUBMITTAL_FILES_DETACH", "PROCESS_ID#,SUBMITTAL_FILE_ID"),
                GateDb.T("INPUT_SUBMITTAL_RECIPIENTS_ADD", "PROCESS_ID#,LOGIN_NAME,RECIPIENT_TYPE"), GateDb.T("INPUT_SUBMITTAL_RECIPIENTS_REMOVE", "PROCESS_ID#,LOGIN_NAME,RECIPIENT_TYPE"),
                GateDb.T("SUBMITTAL_CUSTOM_PROPERTY", "PROCESS_ID#,OBJECT_ID,OBJECT_TYPE#,CHAR_FIELD,CHAR_VALUE,LOV_ID"));
            return RC.Success;
        }

        /// <summary>
        /// SEND and COMPLETE set the status, DELETE removes the submittal, the others (create when SUBMITTAL_ID is not
        /// set, edit, file upload, replace, detach) write the header, recipients, files and properties given.
        /// New and replaced file ids come back in NEW_SUBMITTAL_FILE_ID of their ADD or UPDATE rows.
        /// </summary>
        public RC SubmittalOperations(Ops eOperation, ref DataSet roDs, ref string rsErr)
        {
            try
            {
                // Rows are copied to a list because SUBMITTAL_ID is written back during the loop.
                foreach (DataRow oMain in GateDb.Rows(roDs, "INPUT_MAIN").ToList())
                {
                    List<GateDb.Stmt> lsSql = new List<GateDb.Stmt>();
                    int iSubId = GateDb.I(oMain["SUBMITTAL_ID"]);
                    object oPid = oMain["PROCESS_ID"];
                    switch (eOperation)
                    {
                        case Ops.SEND:
                            // SEND and COMPLETE only stamp the status with the current login and
                            // time; child tables in the request are not read.
                            lsSql.Add(GateDb.Q("UPDATE SUBMITTAL_MST SET STATUS = {0}, SUBMITTED_BY = {1}, SUBMITTED_ON = {2} WHERE SUBMITTAL_ID = {3}",
                                (int)global::Shared.NucleusEnumerators.Submittal.Status.Submitted, oTools.LoginName, DateTime.Now, iSubId));
                            break;
                        case Ops.COMPLETE:
                            lsSql.Add(GateDb.Q("UPDATE SUBMITTAL_MST SET STATUS = {0}, COMPLETED_BY = {1}, COMPLETED_ON = {2} WHERE SUBMITTAL_ID = {3}",
                                (int)global::Shared.NucleusEnumerators.Submittal.Status.Completed, oTools.LoginName, DateTime.Now, iSubId));
                            break;
                        case Ops.DELETE:
                            // Files, recipients and the custom property row are removed first, and
                            // the SUBMITTAL_MST row goes last.
                            foreach (string sTable in new[] { "SUBMITTAL_DET", "SUBMITTAL_RECIPIENTS" })
                                lsSql.Add(GateDb.Q("DELETE FROM " + sTable + " WHERE SUBMITTAL_ID = {0}", iSubId));
                            lsSql.Add(GateDb.Q("DELETE FROM CUSTOM_OBJECT_CHAR_DETAILS WHERE OBJECT_ID = {0} AND OBJECT_TYPE = {1}", iSubId, (int)global::Shared.NucleusEnumerators.Submittal.ObjectType.SUBMITTALS));
                            lsSql.Add(GateDb.Q("DELETE FROM SUBMITTAL_MST WHERE SUBMITTAL_ID = {0}", iSubId));
                            break;
                        default:
                            // A SUBMITTAL_ID of 0 or less means create; the new id comes from
                            // SYS_COUNTERS before any statement runs.
                            if (iSubId <= 0)
                            {
                                iSubId = GateDb.NextId(oTools, "NEXT_SUBMITTAL_ID", "SYS_COUNTERS", ref rsErr);
                                // Without a given reference the id is padded to at least five
                                // digits, e.g. 42 gives "SBT-00042" and 123456 gives "SBT-123456".
                                string sRefNo = GateDb.N(oMain["SUBMITTAL_REF_NO"]) == null ? "SBT-" + iSubId.ToString("00000") : oMain["SUBMITTAL_REF_NO"].ToString();
                                lsSql.Add(GateDb.Q("INSERT INTO SUBMITTAL_MST (SUBMITTAL_ID, SUBMITTAL_REF_NO, ORDER_ID, STATUS, CREATED_BY, CREATED_ON) VALUES ({0},{1},{2},0,{3},{4})",
                                    iSubId, sRefNo, GateDb.I(oMain["ORDER_ID"]), oTools.LoginName, DateTime.Now));
                                // Written back so the caller gets the new id; the insert itself
                                // runs only at this row's Exec.
                                oMain["SUBMITTAL_ID"] = iSubId;
                            }
                            // Each header column that is not DBNull gets its own UPDATE; a DBNull
                            // column keeps its stored value.
                            foreach (string sCol in new[] { "SUBMITTAL_DESC", "EXT_AGENCY_TRN_NO", "SUBMITTAL_TYPE" })
                                if (oMain[sCol] != DBNull.Value)
                                    lsSql.Add(GateDb.Q("UPDATE SUBMITTAL_MST SET " + sCol + " = {0} WHERE SUBMITTAL_ID = {1}", oMain[sCol].ToString(), iSubId));
                            // Register runs while this UPDATE's arguments are built, so its
                            // FILE_INDEX INSERT lands in lsSql ahead of the UPDATE that points to
                            // it.
                            if (GateDb.N(oMain["REPORT_FILE_URL"]) != null)
                                lsSql.Add(GateDb.Q("UPDATE SUBMITTAL_MST SET REPORT_FILE_ID = {0} WHERE SUBMITTAL_ID = {1}",
                                    Register(oMain["REPORT_FILE_URL"].ToString(), oMain["REPORT_FILE_NAME"].ToString(), lsSql), iSubId));
                            // Appended after the report update, so when REPORT_FILE_URL and
                            // REMOVE_REPORT 1 are both given, the NULL update comes later in the
                            // list.
                            if (GateDb.I(oMain["REMOVE_REPORT"]) == 1)
                                lsSql.Add(GateDb.Q("UPDATE SUBMITTAL_MST SET REPORT_FILE_ID = NULL WHERE SUBMITTAL_ID = {0}", iSubId));
                            Details(roDs, oPid, iSubId, lsSql);
                            break;
                    }
                    // A failed Exec stops the loop and returns Failure; rows handled earlier are
                    // already written.
                    if (GateDb.Exec(oTools, lsSql, ref rsErr) != 1) return RC.Failure;
                }
                // Reached only when every row succeeded; after a failure the ids written into the
                // rows stay as pending changes in the DataSet.
                roDs.AcceptChanges();
                return RC.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "SubmittalOperations", "cSubmittal", "Submittal");
                return RC.Failure;
            }
        }

        private void Details(DataSet oDs, object oPid, int iSubId, List<GateDb.Stmt> lsSql)
        {
            string sErr = string.Empty;
            // A removal matches by login alone, so it removes every row of that login, whatever
            // its RECIPIENT_TYPE. Removals come before additions, so a login listed in both ends
            // up added.
            foreach (DataRow r in GateDb.Rows(oDs, "INPUT_SUBMITTAL_RECIPIENTS_REMOVE", oPid))
                lsSql.Add(GateDb.Q("DELETE FROM SUBMITTAL_RECIPIENTS WHERE SUBMITTAL_ID = {0} AND LOGIN_NAME = {1}", iSubId, r["LOGIN_NAME"].ToString()));
            foreach (DataRow r in GateDb.Rows(oDs, "INPUT_SUBMITTAL_RECIPIENTS_ADD", oPid))
                lsSql.Add(GateDb.Q("INSERT INTO SUBMITTAL_RECIPIENTS (SUBMITTAL_ID, LOGIN_NAME, RECIPIENT_TYPE) VALUES ({0},{1},{2})", iSubId, r["LOGIN_NAME"].ToString(), GateDb.I(r["RECIPIENT_TYPE"])));
            foreach (DataRow r in GateDb.Rows(oDs, "INPUT_SUBMITTAL_FILES_DETACH", oPid))
                lsSql.Add(GateDb.Q("DELETE FROM SUBMITTAL_DET WHERE SUBMITTAL_ID = {0} AND SUBMITTAL_FILE_ID = {1}", iSubId, GateDb.I(r["SUBMITTAL_FILE_ID"])));
            foreach (DataRow r in GateDb.Rows(oDs, "INPUT_SUBMITTAL_FILES_UPDATE", oPid).ToList())
            {
                // Without FILE_URL only REMARKS and SUBMITTAL_DOC_TYPE_ID change; a missing doc
                // type is written as NULL.
                if (GateDb.N(r["FILE_URL"]) == null)
                {
                    lsSql.Add(GateDb.Q("UPDATE SUBMITTAL_DET SET REMARKS = {0}, SUBMITTAL_DOC_TYPE_ID = {1} WHERE SUBMITTAL_ID = {2} AND SUBMITTAL_FILE_ID = {3}",
                        r["REMARKS"].ToString(), GateDb.N(r["SUBMITTAL_DOC_TYPE_ID"]) == null ? null : (object)GateDb.I(r["SUBMITTAL_DOC_TYPE_ID"]), iSubId, GateDb.I(r["SUBMITTAL_FILE_ID"])));
                    continue;
                }
                // A replacement registers the new vault file and points the existing SUBMITTAL_DET
                // row at it. E.g. the row with file 15 and new id 16 becomes file 16, with
                // REPLACED_BY and REPLACED_ON set, and its doc type stays as stored.
                int iFileId = Register(r["FILE_URL"].ToString(), FileName(r), lsSql);
                lsSql.Add(GateDb.Q("UPDATE SUBMITTAL_DET SET SUBMITTAL_FILE_ID = {0}, SOURCE_LOCATION = {1}, IS_ENCRYPTED = {2}, REMARKS = {3}, REPLACED_BY = {4}, REPLACED_ON = {5}"
                    + " WHERE SUBMITTAL_ID = {6} AND SUBMITTAL_FILE_ID = {7}", iFileId, r["SOURCE_LOCATION"].ToString(), GateDb.I(r["IS_ENCRYPTED"]), r["REMARKS"].ToString(),
                    oTools.LoginName, DateTime.Now, iSubId, GateDb.I(r["SUBMITTAL_FILE_ID"])));
                r["NEW_SUBMITTAL_FILE_ID"] = iFileId;
            }
            // Each added file gets its own FILE_INDEX row and a new SUBMITTAL_DET row stamped with
            // the current login and time; its id comes back in NEW_SUBMITTAL_FILE_ID.
            foreach (DataRow r in GateDb.Rows(oDs, "INPUT_SUBMITTAL_FILES_ADD", oPid).ToList())
            {
                int iFileId = Register(r["FILE_URL"].ToString(), FileName(r), lsSql);
                lsSql.Add(GateDb.Q("INSERT INTO SUBMITTAL_DET (SUBMITTAL_ID, SUBMITTAL_FILE_ID, SOURCE_LOCATION, IS_ENCRYPTED, REMARKS, SUBMITTAL_DOC_TYPE_ID, UPLOADED_BY, UPLOADED_ON) VALUES ({0},{1},{2},{3},{4},{5},{6},{7})",
                    iSubId, iFileId, r["SOURCE_LOCATION"].ToString(), GateDb.I(r["IS_ENCRYPTED"]), r["REMARKS"].ToString(),
                    GateDb.N(r["SUBMITTAL_DOC_TYPE_ID"]) == null ? null : (object)GateDb.I(r["SUBMITTAL_DOC_TYPE_ID"]), oTools.LoginName, DateTime.Now));
                r["NEW_SUBMITTAL_FILE_ID"] = iFileId;
            }
            List<DataRow> lProps = GateDb.Rows(oDs, "SUBMITTAL_CUSTOM_PROPERTY", oPid).ToList();
            // With no property rows the stored custom properties are left alone. With any, the row
            // is deleted and recreated, so properties not in the request end up cleared.
            if (lProps.Count > 0)
            {
                int iObjType = (int)global::Shared.NucleusEnumerators.Submittal.ObjectType.SUBMITTALS;
                lsSql.Add(GateDb.Q("DELETE FROM CUSTOM_OBJECT_CHAR_DETAILS WHERE OBJECT_ID = {0} AND OBJECT_TYPE = {1}", iSubId, iObjType));
                lsSql.Add(GateDb.Q("INSERT INTO CUSTOM_OBJECT_CHAR_DETAILS (OBJECT_ID, OBJECT_TYPE) VALUES ({0},{1})", iSubId, iObjType));
                // Rows are grouped by the column GateDb.Field gives for CHAR_FIELD, and the values
                // of one column are joined with commas, e.g. "CIV" and "ELE" for the same field
                // are stored as "CIV,ELE".
                foreach (var g in lProps.GroupBy(r => GateDb.Field(oTools, r["CHAR_FIELD"].ToString())))
                    lsSql.Add(GateDb.Q("UPDATE CUSTOM_OBJECT_CHAR_DETAILS SET " + g.Key + " = {0} WHERE OBJECT_ID = {1} AND OBJECT_TYPE = {2}",
                        string.Join(",", g.Select(r => r["CHAR_VALUE"].ToString())), iSubId, iObjType));
            }
        }

        private static string FileName(DataRow r)
        {
            // Falls back to the file-name part of SOURCE_LOCATION, e.g. "C:\in\a.pdf" gives
            // "a.pdf".
            return GateDb.N(r["FILE_NAME"]) != null ? r["FILE_NAME"].ToString() : System.IO.Path.GetFileName(r["SOURCE_LOCATION"].ToString());
        }

        /// <summary>A FILE_INDEX row for a file the caller put into the vault (sFileUrl from cFileManager.UploadFile); the new FILE_ID.</summary>
        private int Register(string sFileUrl, string sName, List<GateDb.Stmt> lsSql)
        {
            string sErr = string.Empty;
            // Uses the same NEXT_FILE_ID counter as cDocument.ManageFile; the id is taken now,
            // while the INSERT runs only at the caller's Exec.
            int iFileId = GateDb.NextId(oTools, "NEXT_FILE_ID", "CONFIG_DOC", ref sErr);
            string sFull = System.IO.Path.Combine(GateDb.Vault, sFileUrl);
            // FILE_SIZE is measured from the vault when the statement is built, 0 if the file is
            // not there; FILE_TYPE is the upper-cased extension of sName, and DOC_TYPE is not set.
            lsSql.Add(GateDb.Q("INSERT INTO FILE_INDEX (FILE_ID, ORIGINAL_F_NAME, VAULT_PATH, FILE_SIZE, FILE_TYPE, CREATED_BY, CREATED_ON) VALUES ({0},{1},{2},{3},{4},{5},{6})",
                iFileId, sName, sFull, System.IO.File.Exists(sFull) ? new System.IO.FileInfo(sFull).Length : 0,
                System.IO.Path.GetExtension(sName).TrimStart('.').ToUpper(), oTools.LoginName, DateTime.Now));
            return iFileId;
        }

        /// <summary>SUBMITTAL_HEADER (also for BACK_TO_BACK_DET), FILE_DETAILS and RECIPIENT_DETAILS of a submittal, as asked.</summary>
        public RC GetSubmittalDetails(int iSubmittalId, List<Props> lProperties, ref DataSet roDs, ref string rsErr)
        {
            DataSet oDs = new DataSet();
            // An empty property list returns an empty DataSet.
            foreach (Props eProp in lProperties)
            {
                string sName, sSql;
                // Only FILE_DETAILS and RECIPIENTS have tables of their own; every other property
                // maps to SUBMITTAL_HEADER.
                if (eProp == Props.FILE_DETAILS)
                {
                    sName = "FILE_DETAILS";
                    // the registered document of the file (SUBMITTAL_DET.FILE_ID in any of its revisions); its current file is the latest
                    const string sDocs = "SELECT IDOC_ID FROM DOC_INFO WHERE FILE_ID = SFD.FILE_ID UNION SELECT IDOC_ID FROM DOC_INFO_REV WHERE FILE_ID = SFD.FILE_ID";
                    // IDOC_ID is the smallest document id whose current or any revision row
                    // carries SFD.FILE_ID, and LATEST_FILE_ID is the smallest current FILE_ID
                    // among those documents. The DI columns join only on the current file, so a
                    // file found only in DOC_INFO_REV leaves them null; CHK, OBJECT_TYPE, FILE_URL
                    // and ROW_STATUS are constants.
                    sSql = "SELECT 0 AS CHK, SFD.UPLOADED_BY, SFD.UPLOADED_ON, SFD.REPLACED_BY, SFD.REPLACED_ON, SFD.REGISTERED_BY, SFD.REGISTERED_ON, SFD.SUBMITTAL_FILE_ID,"
                        + " DI.IDOC_ID AS OBJECT_ID, 0 AS OBJECT_TYPE, DI.DOC_NO, DI.DOC_DESCRIPTION, DI.SHEET_NO, DI.REV_NO_VALUE, DI.USER_REV_NO_VALUE, DI.CLIENT_DOC_NO, DI.VENDOR_DOC_NO,"
                        + " DI.VERSION_NO, SFD.FILE_ID, FI.FILE_TYPE, FI.ORIGINAL_F_NAME, '' AS FILE_URL, '' AS ROW_STATUS, SFD.IS_ENCRYPTED, SFD.SOURCE_LOCATION, SFD.REMARKS,"
                        + " SFD.SUBMITTAL_DOC_TYPE_ID, SFD.SUBMITTAL_DOC_TYPE_ID AS DOC_TYPE_ID, SDT.DOC_TYPE, (SELECT MIN(R.IDOC_ID) FROM (" + sDocs + ") R) AS IDOC_ID,"
                        + " (SELECT MIN(L.FILE_ID) FROM DOC_INFO L WHERE L.IDOC_ID IN (" + sDocs + ")) AS LATEST_FILE_ID FROM SUBMITTAL_DET SFD LEFT JOIN FILE_INDEX FI ON SFD.SUBMITTAL_FILE_ID = FI.FILE_ID"
                        + " LEFT JOIN DOC_INFO DI ON SFD.FILE_ID = DI.FILE_ID LEFT JOIN SUBMITTAL_DOC_TYPE_MSTR SDT ON SDT.DOC_TYPE_ID = SFD.SUBMITTAL_DOC_TYPE_ID"
                        + " WHERE SFD.SUBMITTAL_ID = {0} ORDER BY SFD.SUBMITTAL_FILE_ID";
                }
                else if (eProp == Props.RECIPIENTS)
                {
                    sName = "RECIPIENT_DETAILS";
                    // USER_NAME falls back to the login, and the last column is 1 only when
                    // USER_MSTR has the login.
                    sSql = "SELECT SR.LOGIN_NAME, SR.RECIPIENT_TYPE, COALESCE(UM.USER_NAME, SR.LOGIN_NAME) AS USER_NAME, UM.EXT_MAIL_ID,"
                        + " CASE WHEN UM.LOGIN_NAME IS NULL THEN 0 ELSE 1 END AS IS_WRENCH_USER FROM SUBMITTAL_RECIPIENTS SR LEFT JOIN USER_MSTR UM ON UM.LOGIN_NAME = SR.LOGIN_NAME WHERE SR.SUBMITTAL_ID = {0}";
                }
                else
                {
                    sName = "SUBMITTAL_HEADER";
                    // LEFT JOINs keep the header row when the order or report file is missing; an
                    // unknown id gives an empty table.
                    sSql = "SELECT SM.SUBMITTAL_ID, SM.SUBMITTAL_REF_NO, SM.SUBMITTAL_DESC, SM.EXT_AGENCY_TRN_NO, SM.SUBMITTAL_TYPE, SM.ORDER_ID, OM.ORDER_NO, SM.STATUS AS SUBMITTAL_STATUS,"
                        + " SM.CREATED_BY, SM.CREATED_ON, SM.SUBMITTED_BY, SM.SUBMITTED_ON, SM.COMPLETED_BY, SM.COMPLETED_ON, SM.REPORT_FILE_ID, RF.ORIGINAL_F_NAME AS REPORT_FILE_NAME FROM SUBMITTAL_MST SM"
                        + " LEFT JOIN ORDER_MASTER OM ON OM.ORDER_ID = SM.ORDER_ID LEFT JOIN FILE_INDEX RF ON RF.FILE_ID = SM.REPORT_FILE_ID WHERE SM.SUBMITTAL_ID = {0}";
                }
                // A table already built is not fetched again, e.g. asking for BACK_TO_BACK_DET
                // after another header property adds no second SUBMITTAL_HEADER.
                if (oDs.Tables.Contains(sName)) continue;
                DataTable oDt = GateDb.Get(oTools, ref rsErr, sSql, iSubmittalId);
                // A failed query returns Failure at once and leaves roDs as it was, dropping the
                // tables already read.
                if (oDt == null) return RC.Failure;
                oDt.TableName = sName;
                oDs.Tables.Add(oDt);
            }
            roDs = oDs;
            return RC.Success;
        }
    }
}
