/*
 * Turns filled input DataSets into ordered lists of SQL statements against the transmittal tables,
 * runs them one process at a time, and reads transmittals back as named tables. GetSchema builds
 * the empty input tables for an operation and remembers the set, which the out-argument form of
 * TransmittalOperations later works on; that form therefore needs a successful GetSchema on the
 * same object first. TransmittalOperations walks INPUT_MAIN and has Process check each row and
 * collect statements, with Details, RemoveDocuments and Reopen adding theirs. It then hands each
 * process's list to GateDb.Exec and records the outcome with GateDb.AddProcess. Several steps
 * depend on the order of the list, such as reopening queue entries before the lines that point to
 * them are deleted. TRANS_QUEUE entries go from 0 to 1 when a document is put on a transmittal and
 * to 2 on release. They return to 0 when an unreleased line is removed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Tools = Shared.Tools;
using RC = Shared.NucleusEnumerators.ReturnCode_Nucleus;
using Ops = Shared.NucleusEnumerators.Transmittal.Operations;
using Props = Shared.NucleusEnumerators.Transmittal.TransmittalProperties;

namespace Nucleus_GateWay
{
    /// <summary>
    /// Transmittal gateway: GetSchema hands out the empty input tables of an operation, the caller fills them and
    /// TransmittalOperations writes them to TRANSMITTAL_MST and its detail tables in one transaction. Results come
    /// back in the same DataSet (INPUT_MAIN.TRANS_ID, PROCESS_DETAILS).
    /// </summary>
    public class cTransmittal
    {
        /// <summary>
        /// The Tools object from the constructor; every query, statement run, counter read, login
        /// name and error log of this class goes through it.
        /// </summary>
        private Tools oTools;
        /// <summary>
        /// The DataSet of the last successful GetSchema. It stays null until GetSchema succeeds
        /// once and is replaced on each later success. Because DataSet is a reference type, rows
        /// the caller adds to the handed-out set are visible through this field.
        /// </summary>
        private DataSet oDsSchema;

        /// <summary>
        /// Keeps the caller's Tools object; the constructor does not replace the caller's variable.
        /// </summary>
        public cTransmittal(ref Tools roTools)
        {
            oTools = roTools;
        }

        public RC GetSchema(Ops eOperation, ref DataSet roDs, ref string rsErr)
        {
            // The document-line columns are shared by Add and Update, which take the same input
            // tables so that Details can serve both.
            const string sDoc = "PROCESS_ID#,IDOC_ID#,COPIES,REMARKS,PRINT_SIZE,USER_REV_SERIES_ID,USER_REV_NO_STATUS,USER_REV_NO_VALUE,USER_REV_NO_INDEX,OVERRIDEN_BY,ROUTE_ON_RELEASE,INT_APPR_STATUS_CODE,EXPECTED_RCPT_DATE,EXPECTED_RECEIVE_BACK_DATE";
            switch (eOperation)
            {
                // Add and Update get every detail table; a detail table left empty adds no
                // statements in Details.
                case Ops.Add:
                case Ops.Update:
                    roDs = GateDb.Schema(GateDb.T("INPUT_MAIN", "PROCESS_ID#,TRANS_ID#,TRANS_REF_NO,TRANS_CATEGORY#,TRANS_TYPE_CODE,PROJECT_ID,TRANS_DESC,CREATED_ON,LCS_CODE,REMARKS,DISTRIBUTION_LIST_ID,CIRCULATION_GROUPS"),
                        GateDb.T("INPUT_TRANS_MAIL_DETAILS_ADD", "PROCESS_ID#,LOGIN_NAME,USER_CATEGORY,NO_OF_COPIES,GROUP_TYPE,GROUP_ID"),
                        GateDb.T("INPUT_TRANS_MAIL_DETAILS_REMOVE", "PROCESS_ID#,LOGIN_NAME,USER_CATEGORY"),
                        GateDb.T("INPUT_TRANS_DOC_DETAILS_ADD", sDoc), GateDb.T("INPUT_TRANS_DOC_DETAILS_REMOVE", "PROCESS_ID#,IDOC_ID#"),
                        GateDb.T("INPUT_TRANS_DISTRIBUTION_OPTION_ADD", "PROCESS_ID#,DOC_TYPE,NEED_REF_DOC"),
                        GateDb.T("INPUT_TRANS_DISTRIBUTION_OPTION_REMOVE", "PROCESS_ID#,DOC_TYPE"),
                        GateDb.T("TRANS_CUSTOM_PROPERTY", "PROCESS_ID#,OBJECT_ID#,OBJECT_TYPE#,CHAR_FIELD,CHAR_VALUE,LOV_ID"));
                    break;
                case Ops.DELETE:
                    // DELETE and RemoveDocuments need only the transmittal id: DELETE drops all
                    // lines, while RemoveDocuments drops only the lines listed in its second
                    // table.
                    roDs = GateDb.Schema(GateDb.T("INPUT_MAIN", "PROCESS_ID#,TRANS_ID#"));
                    break;
                case Ops.RELEASE:
                    roDs = GateDb.Schema(GateDb.T("INPUT_MAIN", "PROCESS_ID#,TRANS_ID#,RELEASED_ON,ROUTE_REQUIRED#,RELEASE_AGAIN#"));
                    break;
                case Ops.RemoveDocuments:
                    roDs = GateDb.Schema(GateDb.T("INPUT_MAIN", "PROCESS_ID#,TRANS_ID#"), GateDb.T("INPUT_TRANS_DOC_DETAILS_REMOVE", "PROCESS_ID#,IDOC_ID#"));
                    break;
                case Ops.Transmittal_Acknowledge:
                    roDs = GateDb.Schema(GateDb.T("INPUT_MAIN", "PROCESS_ID#,TRANS_ID#,ACKNOWLEDGE_BY,ACKNOWLEDGE_ON,REMARKS,REFERENCE"),
                        GateDb.T("INPUT_ACKNOWLEDGE_ATTACHMENT_ADD", "PROCESS_ID#,FILE_ID#,DESCRIPTION"), GateDb.T("INPUT_ACKNOWLEDGE_ATTACHMENT_REMOVE", "PROCESS_ID#,FILE_ID#"));
                    break;
                case Ops.UploadAttachement:
                    roDs = GateDb.Schema(GateDb.T("INPUT_MAIN", "PROCESS_ID#,TRANS_ID#,TRANS_REPORT_FILE_ID#"), GateDb.T("INPUT_TRANS_ATTACHMENTS_ADD", "PROCESS_ID#,FILE_ID#,DESCRIPTION,IDOC_ID#,INT_REV_NO#"));
                    break;
                default:
                    // An unknown operation leaves roDs and the remembered schema as they were and
                    // reports Failure.
                    rsErr = "No schema for operation " + eOperation + ".";
                    return RC.Failure;
            }
            oDsSchema = roDs;
            return RC.Success;
        }

        /// <summary>Form for out arguments (C# can't overload on ref/out alone): same as the ref form.</summary>
        public RC GetSchema(Enum eOperation, out DataSet roDs, out string rsErr)
        {
            // Out parameters must be assigned before they can be passed on by ref, hence the null
            // and empty starting values.
            roDs = null;
            rsErr = string.Empty;
            return GetSchema((Ops)eOperation, ref roDs, ref rsErr);
        }

        /// <summary>
        /// Runs the operation on the filled input tables. Every INPUT_MAIN row is one process; a process that fails
        /// leaves the others in place. Returns Success when all processes succeeded, Partial_Success when some did,
        /// Failure when none did (rsErr holds the last message).
        /// </summary>
        public RC TransmittalOperations(Ops eOperation, ref DataSet roDs, ref string rsErr)
        {
            // Counts of processes whose statements ran and of those that failed; together they
            // pick the return code at the end.
            int iOk = 0, iFail = 0;
            try
            {
                // Thrown here, this ends in the outer catch: the call is logged and returns
                // Failure without running any process.
                if (roDs == null || !roDs.Tables.Contains("INPUT_MAIN")) throw new Exception("The input has no INPUT_MAIN table.");
                // Add writes the new id back into each INPUT_MAIN row, so the column is created
                // when the caller's table lacks it.
                if (eOperation == Ops.Add && !roDs.Tables["INPUT_MAIN"].Columns.Contains("TRANS_ID")) roDs.Tables["INPUT_MAIN"].Columns.Add("TRANS_ID", typeof(int));
                // The loop walks a copy of the row list, so it is not disturbed if INPUT_MAIN
                // gains or loses rows while it runs.
                foreach (DataRow oMain in roDs.Tables["INPUT_MAIN"].Rows.Cast<DataRow>().ToList())
                {
                    string sErr = string.Empty;
                    // Each process collects its own statements, so a failure in one process puts
                    // nothing into the list of another.
                    List<GateDb.Stmt> lsSql = new List<GateDb.Stmt>();
                    try
                    {
                        // None of the collected statements has run when Process throws, so a
                        // failed check stops this process before Exec.
                        int iTransId = Process(eOperation, roDs, oMain, lsSql);
                        // Exec counts as successful only when it returns 1. Any other value
                        // becomes an exception carrying sErr, which the catch below handles like a
                        // failed check.
                        if (GateDb.Exec(oTools, lsSql, ref sErr) != 1) throw new Exception(sErr);
                        // The new id is written back only after the statements ran, so a failed
                        // Add row keeps its earlier TRANS_ID value.
                        if (eOperation == Ops.Add) oMain["TRANS_ID"] = iTransId;
                        GateDb.AddProcess(roDs, oMain["PROCESS_ID"], true, string.Empty);
                        iOk++;
                    }
                    catch (Exception ex)
                    {
                        // Each failure overwrites rsErr, so after several failures it holds the
                        // last message; every process's own message goes to AddProcess.
                        rsErr = ex.Message;
                        GateDb.AddProcess(roDs, oMain["PROCESS_ID"], false, ex.Message);
                        iFail++;
                    }
                }
                // Marks every table of the set as unchanged, including the TRANS_ID values written
                // above.
                roDs.AcceptChanges();
            }
            catch (Exception ex)
            {
                // Reached for a missing INPUT_MAIN or an exception outside the per-row try, such
                // as one from AddProcess inside the inner catch or from AcceptChanges. Statements
                // already run for earlier processes are not undone here.
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "TransmittalOperations", "cTransmittal", "Transmittal");
                return RC.Failure;
            }
            // Example: three rows with two run and one failed give Partial_Success, and all three
            // failing give Failure. An empty INPUT_MAIN gives Success because iFail stays 0.
            return iFail == 0 ? RC.Success : (iOk > 0 ? RC.Partial_Success : RC.Failure);
        }

        /// <summary>Form for out arguments: works on the DataSet the last GetSchema of this object handed out.</summary>
        public RC TransmittalOperations(Enum eOperation, out DataSet roDs, out string rsErr)
        {
            // When GetSchema never succeeded, the field is null and the ref form returns Failure
            // with the missing INPUT_MAIN message.
            roDs = oDsSchema;
            rsErr = string.Empty;
            return TransmittalOperations((Ops)eOperation, ref roDs, ref rsErr);
        }

        /// <summary>
        /// Checks one process and appends its statements to lsSql without running them. Returns the
        /// transmittal id, which for Add is the newly taken one.
        /// </summary>
        private int Process(Ops eOperation, DataSet oDs, DataRow oMain, List<GateDb.Stmt> lsSql)
        {
            string sErr = string.Empty;
            object oPid = oMain["PROCESS_ID"];
            // For Add, the id taken below replaces the value read here.
            int iTransId = GateDb.I(oMain["TRANS_ID"]);
            if (eOperation != Ops.Add)
            {
                // Every operation except Add needs an existing master row. A null table counts as
                // a failed query, and its message is raised as the exception.
                DataTable oDt = GateDb.Get(oTools, ref sErr, "SELECT TRANS_STATUS FROM TRANSMITTAL_MST WHERE TRANS_ID = {0}", iTransId);
                if (oDt == null) throw new Exception(sErr);
                if (oDt.Rows.Count == 0) throw new Exception("Transmittal " + iTransId + " does not exist.");
            }
            switch (eOperation)
            {
                case Ops.Add:
                    string sRefNo = oMain["TRANS_REF_NO"].ToString().Trim();
                    DataTable oDup = GateDb.Get(oTools, ref sErr, "SELECT TRANS_ID FROM TRANSMITTAL_MST WHERE TRANS_REF_NO = {0}", sRefNo);
                    if (oDup == null) throw new Exception(sErr);
                    // Only a non-empty number is checked for duplicates, so several transmittals
                    // may carry a blank TRANS_REF_NO even though the query also runs for a blank
                    // one.
                    if (sRefNo.Length > 0 && oDup.Rows.Count > 0) throw new Exception("Transmittal number " + sRefNo + " already exists.");
                    // The id is taken before the insert runs, so the detail statements collected
                    // below can already carry it.
                    iTransId = GateDb.NextId(oTools, "NEXT_TRANS_ID", "SYS_COUNTERS", ref sErr);
                    // A new transmittal starts with TRANS_STATUS 0. A missing PROJECT_ID becomes
                    // -1 and a missing CREATED_ON the current time. CREATED_ON_SYS and CREATED_BY
                    // always come from this machine's clock and the login.
                    lsSql.Add(GateDb.Q("INSERT INTO TRANSMITTAL_MST (TRANS_ID, TRANS_REF_NO, TRANS_CATEGORY, TRANS_TYPE_CODE, PROJECT_ID, TRANS_DESC, CREATED_ON, CREATED_ON_SYS, CREATED_BY, LCS_CODE, REMARKS, DISTRIBUTION_LIST_ID, TRANS_STATUS) VALUES ({0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},{11},0)",
                        iTransId, sRefNo, NI(oMain["TRANS_CATEGORY"]), Col(oMain, "TRANS_TYPE_CODE"), NI(oMain["PROJECT_ID"]) ?? -1, Col(oMain, "TRANS_DESC"),
                        GateDb.Date(oMain["CREATED_ON"]) ?? DateTime.Now, DateTime.Now, oTools.LoginName, Col(oMain, "LCS_CODE"), Col(oMain, "REMARKS"), NI(oMain["DISTRIBUTION_LIST_ID"])));
                    Details(oDs, oPid, iTransId, lsSql, true);
                    break;
                case Ops.Update:
                    // Only columns that are present and not DBNull produce an UPDATE, one
                    // statement each, so absent columns keep their stored value and none can be
                    // set to NULL this way. CREATED_ON goes through GateDb.Date and PROJECT_ID is
                    // raised to at least -1 (-2 becomes -1, 12 stays 12). TRANS_CATEGORY and
                    // DISTRIBUTION_LIST_ID go through NI, and the rest are written as text.
                    foreach (string sCol in new[] { "TRANS_REF_NO", "TRANS_CATEGORY", "TRANS_TYPE_CODE", "PROJECT_ID", "TRANS_DESC", "CREATED_ON", "LCS_CODE", "REMARKS", "DISTRIBUTION_LIST_ID" })
                        if (oMain.Table.Columns.Contains(sCol) && oMain[sCol] != DBNull.Value)
                            lsSql.Add(GateDb.Q("UPDATE TRANSMITTAL_MST SET " + sCol + " = {0} WHERE TRANS_ID = {1}", sCol == "CREATED_ON" ? GateDb.Date(oMain[sCol])
                                : sCol == "PROJECT_ID" ? Math.Max(GateDb.I(oMain[sCol]), -1) // the window keeps "no project" (-1) as -2
                                : (sCol == "TRANS_CATEGORY" || sCol == "DISTRIBUTION_LIST_ID") ? NI(oMain[sCol]) : Col(oMain, sCol), iTransId));
                    Details(oDs, oPid, iTransId, lsSql, false);
                    break;
                case Ops.DELETE:
                    // Reopening must come before the line delete below, because its subquery finds
                    // the queue entries through TRANS_DOC_DET rows that the delete removes.
                    lsSql.Add(Reopen(iTransId, 0));
                    // All detail rows go before the master row, and custom properties are matched
                    // by object type as well as by id.
                    foreach (string sTable in new[] { "TRANS_DOC_DET", "TRANS_TO_CC_DL_DET", "DISTRIBUTION_OPTION_TRANSMITTAL", "TRANSMITTAL_ATTACHMENT", "TRANS_ACK_ATTACHMENT" })
                        lsSql.Add(GateDb.Q("DELETE FROM " + sTable + " WHERE TRANS_ID = {0}", iTransId));
                    lsSql.Add(GateDb.Q("DELETE FROM CUSTOM_TRANSMITTAL_CHAR_DETAILS WHERE OBJECT_ID = {0} AND OBJECT_TYPE = {1}", iTransId, (int)global::Shared.NucleusEnumerators.Nucleus_Objects.MOD_TRANS));
                    // This reads TRANS_REF_NO from the master row, so it must run before the
                    // master delete; the generated number is flagged, not removed.
                    lsSql.Add(GateDb.Q("UPDATE NGEN_GENERATED_NUMBERS SET IS_DELETED = 1 WHERE GENERATED_NO = (SELECT TRANS_REF_NO FROM TRANSMITTAL_MST WHERE TRANS_ID = {0})", iTransId));
                    lsSql.Add(GateDb.Q("DELETE FROM TRANSMITTAL_MST WHERE TRANS_ID = {0}", iTransId));
                    break;
                case Ops.RELEASE:
                    // Release needs at least one document line; COUNT(*) always returns one row,
                    // so Rows[0] exists.
                    DataTable oDocs = GateDb.Get(oTools, ref sErr, "SELECT COUNT(*) AS CNT FROM TRANS_DOC_DET WHERE TRANS_ID = {0}", iTransId);
                    if (oDocs == null) throw new Exception(sErr);
                    if (GateDb.I(oDocs.Rows[0][0]) == 0) throw new Exception("Transmittal " + iTransId + " has no documents to release.");
                    // RELEASED_ON defaults to the current time, and the same value is stamped on
                    // the master row and on every released document.
                    object oRelOn = GateDb.Date(oMain["RELEASED_ON"]) ?? DateTime.Now;
                    lsSql.Add(GateDb.Q("UPDATE TRANSMITTAL_MST SET TRANS_STATUS = 1, RELEASED_ON = {0}, RELEASED_BY = {1} WHERE TRANS_ID = {2}", oRelOn, oTools.LoginName, iTransId));
                    // each document keeps its previous revision and approval code on the transmittal, then takes the
                    // transmittal's next revision and life-cycle status; its queue entry is sent and the releasing user's
                    // open routing of the queue entry's workflow run is completed, unless the window routes it on (a General
                    // transmittal's line marked Route On Release)
                    lsSql.Add(GateDb.Q("UPDATE TRANS_DOC_DET SET PREV_REV_NO_VALUE = COALESCE(NULLIF(DI.USER_REV_NO_VALUE,''), DI.REV_NO_VALUE), PREV_CLIENT_APPROVAL_STATUS_CODE = DI.APP_STAT_CODE FROM DOC_INFO DI WHERE DI.IDOC_ID = TRANS_DOC_DET.IDOC_ID AND TRANS_DOC_DET.TRANS_ID = {0}", iTransId));
                    // PREV_TRANS_ID moves only when the document's current transmittal is a
                    // different one. With CUR_TRANS_ID 7, releasing 9 gives PREV 7 and CUR 9, and
                    // releasing 9 again keeps PREV 7. An empty revision on the line, or an empty
                    // life-cycle code on the master, keeps the document's own value.
                    lsSql.Add(GateDb.Q("UPDATE DOC_INFO SET PREV_TRANS_ID = CASE WHEN CUR_TRANS_ID = {0} THEN PREV_TRANS_ID ELSE CUR_TRANS_ID END, CUR_TRANS_ID = {0}, RELEASED_BY = {1}, RELEASED_ON = {2},"
                        + " USER_REV_NO_VALUE = COALESCE(NULLIF(TDD.USER_REV_NO_VALUE,''), DOC_INFO.USER_REV_NO_VALUE), LCS_USER_REV_NO = COALESCE(NULLIF(TDD.USER_REV_NO_VALUE,''), DOC_INFO.LCS_USER_REV_NO),"
                        + " LCS_CODE = COALESCE(NULLIF(TM.LCS_CODE,''), DOC_INFO.LCS_CODE) FROM TRANS_DOC_DET TDD INNER JOIN TRANSMITTAL_MST TM ON TM.TRANS_ID = TDD.TRANS_ID"
                        + " WHERE TDD.IDOC_ID = DOC_INFO.IDOC_ID AND TDD.TRANS_ID = {0}", iTransId, oTools.LoginName, oRelOn));
                    // Status 2 marks the entries as sent, and Reopen leaves entries in that status
                    // alone.
                    lsSql.Add(GateDb.Q("UPDATE TRANS_QUEUE SET STATUS = 2 WHERE QUEUE_ID IN (SELECT QUEUE_ID FROM TRANS_DOC_DET WHERE TRANS_ID = {0})", iTransId));
                    lsSql.Add(GateDb.Q("UPDATE WF_RUN_ROUTING_HISTORY SET STATUS = 1 WHERE STATUS = 0 AND SENT_TO = {1} AND RUN_ID IN (SELECT TQ.RUN_ID FROM TRANS_QUEUE TQ"
                        + " INNER JOIN TRANS_DOC_DET TDD ON TDD.QUEUE_ID = TQ.QUEUE_ID INNER JOIN TRANSMITTAL_MST TM ON TM.TRANS_ID = TDD.TRANS_ID"
                        + " WHERE TDD.TRANS_ID = {0} AND NOT (TM.TRANS_CATEGORY = {2} AND COALESCE(TDD.ROUTE_ON_RELEASE,0) = 1))", iTransId, oTools.LoginName, (int)global::Shared.Enumerators.TransType.General));
                    break;
                case Ops.RemoveDocuments:
                    RemoveDocuments(oDs, oPid, iTransId, lsSql);
                    break;
                case Ops.Transmittal_Acknowledge:
                    // Acknowledgement sets TRANS_STATUS 2. ACKNOWLEDGE_BY, REMARKS or REFERENCE
                    // columns that are missing or DBNull are written as null through Col.
                    lsSql.Add(GateDb.Q("UPDATE TRANSMITTAL_MST SET TRANS_STATUS = 2, ACKNOWLEDGE_BY = {0}, ACKNOWLEDGE_ON = {1}, ACK_REMARKS = {2}, ACK_REF = {3} WHERE TRANS_ID = {4}",
                        Col(oMain, "ACKNOWLEDGE_BY"), GateDb.Date(oMain["ACKNOWLEDGE_ON"]), Col(oMain, "REMARKS"), Col(oMain, "REFERENCE"), iTransId));
                    // Additions come before removals, so a file listed in both tables ends up with
                    // no attachment row.
                    foreach (DataRow r in GateDb.Rows(oDs, "INPUT_ACKNOWLEDGE_ATTACHMENT_ADD", oPid))
                        lsSql.Add(GateDb.Q("INSERT INTO TRANS_ACK_ATTACHMENT (TRANS_ID, ACK_FILE_ID, ACK_FILE_REMARKS) VALUES ({0},{1},{2})", iTransId, GateDb.I(r["FILE_ID"]), Col(r, "DESCRIPTION")));
                    foreach (DataRow r in GateDb.Rows(oDs, "INPUT_ACKNOWLEDGE_ATTACHMENT_REMOVE", oPid))
                        lsSql.Add(GateDb.Q("DELETE FROM TRANS_ACK_ATTACHMENT WHERE TRANS_ID = {0} AND ACK_FILE_ID = {1}", iTransId, GateDb.I(r["FILE_ID"])));
                    break;
                case Ops.UploadAttachement:
                    // A report file id is set only when it is positive; otherwise the stored
                    // REPORT_FILE_ID stays.
                    if (GateDb.I(oMain["TRANS_REPORT_FILE_ID"]) > 0)
                        lsSql.Add(GateDb.Q("UPDATE TRANSMITTAL_MST SET REPORT_FILE_ID = {0} WHERE TRANS_ID = {1}", GateDb.I(oMain["TRANS_REPORT_FILE_ID"]), iTransId));
                    // IDOC_ID and INT_REV_NO pass through NI, so an attachment may have either of
                    // them as null.
                    foreach (DataRow r in GateDb.Rows(oDs, "INPUT_TRANS_ATTACHMENTS_ADD", oPid))
                        lsSql.Add(GateDb.Q("INSERT INTO TRANSMITTAL_ATTACHMENT (TRANS_ID, FILE_ID, DESCRIPTION, IDOC_ID, INT_REV_NO) VALUES ({0},{1},{2},{3},{4})",
                            iTransId, GateDb.I(r["FILE_ID"]), Col(r, "DESCRIPTION"), NI(r["IDOC_ID"]), NI(r["INT_REV_NO"])));
                    break;
            }
            // For Add this is the new id, which TransmittalOperations writes back after Exec
            // succeeds.
            return iTransId;
        }

        /// <summary>Recipients, documents, distribution options and custom properties of one Add/Update process.</summary>
        private void Details(DataSet oDs, object oPid, int iTransId, List<GateDb.Stmt> lsSql, bool bAdd)
        {
            // Removals come before additions, so a recipient listed in both tables is deleted and
            // inserted again with the new copy count.
            foreach (DataRow r in GateDb.Rows(oDs, "INPUT_TRANS_MAIL_DETAILS_REMOVE", oPid))
                lsSql.Add(GateDb.Q("DELETE FROM TRANS_TO_CC_DL_DET WHERE TRANS_ID = {0} AND USER_ID = {1} AND TO_CC_DL = {2}", iTransId, Col(r, "LOGIN_NAME"), GateDb.I(r["USER_CATEGORY"])));
            foreach (DataRow r in GateDb.Rows(oDs, "INPUT_TRANS_MAIL_DETAILS_ADD", oPid))
                lsSql.Add(GateDb.Q("INSERT INTO TRANS_TO_CC_DL_DET (TRANS_ID, USER_ID, TO_CC_DL, NO_OF_COPIES) VALUES ({0},{1},{2},{3})", iTransId, Col(r, "LOGIN_NAME"), GateDb.I(r["USER_CATEGORY"]), NI(r["NO_OF_COPIES"])));
            // the circulation groups as the window's dialog left them (the XML of their rows), in place of the stored ones
            string sGroups = Col(GateDb.Rows(oDs, "INPUT_MAIN", oPid).First(), "CIRCULATION_GROUPS") as string;
            // Groups are replaced only when the column holds text, so an empty or absent
            // CIRCULATION_GROUPS keeps the stored groups. XML that yields no table clears them,
            // because the delete runs and nothing is inserted.
            if (!string.IsNullOrEmpty(sGroups))
            {
                DataSet oDsGroups = new DataSet();
                oDsGroups.ReadXml(new System.IO.StringReader(sGroups));
                lsSql.Add(GateDb.Q("DELETE FROM TRANS_TO_CC_DL_GRP_DET WHERE TRANS_ID = {0}", iTransId));
                foreach (DataRow r in oDsGroups.Tables.Count > 0 ? oDsGroups.Tables[0].Select() : new DataRow[0])
                    lsSql.Add(GateDb.Q("INSERT INTO TRANS_TO_CC_DL_GRP_DET (TRANS_ID, GROUP_CODE, NO_OF_COPIES) VALUES ({0},{1},{2})", iTransId, GateDb.I(r["GROUP_CODE"]), NI(Col(r, "NO_OF_COPIES"))));
            }
            // Listed removals run before the additions, so a document listed in both is removed
            // and added again as a new line at the end.
            RemoveDocuments(oDs, oPid, iTransId, lsSql);
            // Each line copies the document's current data from DOC_INFO, so an IDOC_ID missing
            // there inserts nothing and raises no error. SL_NO is the transmittal's highest value
            // plus one, computed per statement, so with lines up to 4, two additions get 5 and 6.
            // The line takes the lowest-numbered open (STATUS 0) queue entry of the document, or
            // NULL when none is open. COPIES defaults to 1 and ROUTE_ON_RELEASE to 0.
            foreach (DataRow r in GateDb.Rows(oDs, "INPUT_TRANS_DOC_DETAILS_ADD", oPid))
                lsSql.Add(GateDb.Q("INSERT INTO TRANS_DOC_DET (TRANS_ID, IDOC_ID, INT_REV_NO, SL_NO, DOC_NO, DOC_DESCRIPTION, REV_NO_VALUE, VERSION_NO, APR_REQ_CODE, DOC_STATUS,"
                    + " SHEET_NO, SHEET_SIZE, NO_OF_SHEETS, CLIENT_DOC_NO, VENDOR_DOC_NO, COPIES, REMARKS, PRINT_SIZE, USER_REV_SERIES_ID, USER_REV_NO_STATUS, USER_REV_NO_VALUE, USER_REV_NO_INDEX,"
                    + " OVERRIDEN_BY, ROUTE_ON_RELEASE, INT_APPR_STATUS_CODE, EXPECTED_RCPT_DATE, EXPECTED_RECEIVE_BACK_DATE, LAST_EDITED_BY, LAST_EDITED_ON, QUEUE_ID)"
                    + " SELECT {0}, IDOC_ID, INT_REV_NO, (SELECT COALESCE(MAX(SL_NO),0) + 1 FROM TRANS_DOC_DET WHERE TRANS_ID = {0}), DOC_NO, DOC_DESCRIPTION, REV_NO_VALUE, VERSION_NO, APR_REQ_CODE, DOC_STATUS,"
                    + " SHEET_NO, SHEET_SIZE, NO_OF_SHEETS, CLIENT_DOC_NO, VENDOR_DOC_NO, {2},{3},{4},{5},{6},{7},{8},{9},{10},{11},{12},{13},{14},{15},"
                    + " (SELECT MIN(QUEUE_ID) FROM TRANS_QUEUE WHERE OBJECT_TYPE = 'DOC' AND OBJECT_ID = {1} AND STATUS = 0) FROM DOC_INFO WHERE IDOC_ID = {1}",
                    iTransId, GateDb.I(r["IDOC_ID"]), NI(r["COPIES"]) ?? 1, Col(r, "REMARKS"), Col(r, "PRINT_SIZE"), NI(r["USER_REV_SERIES_ID"]), NI(r["USER_REV_NO_STATUS"]),
                    Col(r, "USER_REV_NO_VALUE"), NI(r["USER_REV_NO_INDEX"]), Col(r, "OVERRIDEN_BY"), NI(r["ROUTE_ON_RELEASE"]) ?? 0, Col(r, "INT_APPR_STATUS_CODE"),
                    GateDb.Date(r["EXPECTED_RCPT_DATE"]), GateDb.Date(r["EXPECTED_RECEIVE_BACK_DATE"]), oTools.LoginName, DateTime.Now));
            // the queue entries now on the transmittal are taken (STATUS 1): no other transmittal takes them
            lsSql.Add(GateDb.Q("UPDATE TRANS_QUEUE SET STATUS = 1 WHERE STATUS = 0 AND QUEUE_ID IN (SELECT QUEUE_ID FROM TRANS_DOC_DET WHERE TRANS_ID = {0})", iTransId));
            // The type code is looked up once, on the first option to add, and only when there is
            // one.
            string sTransType = null;
            foreach (DataRow r in GateDb.Rows(oDs, "INPUT_TRANS_DISTRIBUTION_OPTION_REMOVE", oPid))
                lsSql.Add(GateDb.Q("DELETE FROM DISTRIBUTION_OPTION_TRANSMITTAL WHERE TRANS_ID = {0} AND DOC_TYPE = {1}", iTransId, GateDb.I(r["DOC_TYPE"])));
            foreach (DataRow r in GateDb.Rows(oDs, "INPUT_TRANS_DISTRIBUTION_OPTION_ADD", oPid))
            {
                if (sTransType == null) sTransType = TransType(oDs, oPid, iTransId);
                // Deleting the same DOC_TYPE first makes an addition replace an existing option
                // instead of adding a second row.
                lsSql.Add(GateDb.Q("DELETE FROM DISTRIBUTION_OPTION_TRANSMITTAL WHERE TRANS_ID = {0} AND DOC_TYPE = {1}", iTransId, GateDb.I(r["DOC_TYPE"])));
                lsSql.Add(GateDb.Q("INSERT INTO DISTRIBUTION_OPTION_TRANSMITTAL (TRANS_ID, TRANS_TYPE_CODE, DOC_TYPE, NEED_REF_DOC) VALUES ({0},{1},{2},{3})", iTransId, sTransType, GateDb.I(r["DOC_TYPE"]), GateDb.I(r["NEED_REF_DOC"])));
            }
            List<DataRow> lProps = GateDb.Rows(oDs, "TRANS_CUSTOM_PROPERTY", oPid).ToList();
            // When any property row is given, the custom-property row is rebuilt: it is deleted,
            // inserted with only its keys, then filled field by field. Fields absent from the
            // input are therefore not carried over from the old row. Example: two rows for one
            // field, with values A and B, set that column to A,B.
            if (lProps.Count > 0)
            {
                int iObjType = (int)global::Shared.NucleusEnumerators.Nucleus_Objects.MOD_TRANS;
                lsSql.Add(GateDb.Q("DELETE FROM CUSTOM_TRANSMITTAL_CHAR_DETAILS WHERE OBJECT_ID = {0} AND OBJECT_TYPE = {1}", iTransId, iObjType));
                lsSql.Add(GateDb.Q("INSERT INTO CUSTOM_TRANSMITTAL_CHAR_DETAILS (OBJECT_ID, OBJECT_TYPE) VALUES ({0},{1})", iTransId, iObjType));
                // a multi-select property comes as several rows: their values are kept comma separated
                foreach (var g in lProps.GroupBy(r => GateDb.Field(oTools, r["CHAR_FIELD"].ToString())))
                    lsSql.Add(GateDb.Q("UPDATE CUSTOM_TRANSMITTAL_CHAR_DETAILS SET " + g.Key + " = {0} WHERE OBJECT_ID = {1} AND OBJECT_TYPE = {2}",
                        string.Join(",", g.Select(r => r["CHAR_VALUE"].ToString())), iTransId, iObjType));
            }
        }

        /// <summary>Removes the lines of INPUT_TRANS_DOC_DETAILS_REMOVE, their queue entries opened again (Reopen).</summary>
        private static void RemoveDocuments(DataSet oDs, object oPid, int iTransId, List<GateDb.Stmt> lsSql)
        {
            // Each document is reopened before its line is deleted, because the reopen finds the
            // queue entry through that line.
            foreach (DataRow r in GateDb.Rows(oDs, "INPUT_TRANS_DOC_DETAILS_REMOVE", oPid))
            {
                lsSql.Add(Reopen(iTransId, GateDb.I(r["IDOC_ID"])));
                lsSql.Add(GateDb.Q("DELETE FROM TRANS_DOC_DET WHERE TRANS_ID = {0} AND IDOC_ID = {1}", iTransId, GateDb.I(r["IDOC_ID"])));
            }
        }

        /// <summary>Opens again (STATUS 0) the queue entries taken by the transmittal's lines (of one document, all when iDocId is 0) before they are removed; released ones (2) stay.</summary>
        private static GateDb.Stmt Reopen(int iTransId, int iDocId)
        {
            // The condition {1} IN (0, IDOC_ID) holds for every line when the document id is 0 and
            // otherwise only for lines of that document. DELETE passes 0 to reopen all entries; 42
            // reopens only the entries of document 42.
            return GateDb.Q("UPDATE TRANS_QUEUE SET STATUS = 0 WHERE STATUS = 1 AND QUEUE_ID IN (SELECT QUEUE_ID FROM TRANS_DOC_DET WHERE TRANS_ID = {0} AND {1} IN (0, IDOC_ID))", iTransId, iDocId);
        }

        /// <summary>
        /// Returns the input row's TRANS_TYPE_CODE when it has one, else the stored one, else an
        /// empty string. During Add the master insert has not run yet, so without an input type
        /// code the options get an empty type.
        /// </summary>
        private string TransType(DataSet oDs, object oPid, int iTransId)
        {
            DataRow oMain = GateDb.Rows(oDs, "INPUT_MAIN", oPid).FirstOrDefault();
            if (oMain != null && oMain.Table.Columns.Contains("TRANS_TYPE_CODE") && GateDb.N(oMain["TRANS_TYPE_CODE"]) != null) return oMain["TRANS_TYPE_CODE"].ToString();
            string sErr = string.Empty;
            DataTable oDt = GateDb.Get(oTools, ref sErr, "SELECT TRANS_TYPE_CODE FROM TRANSMITTAL_MST WHERE TRANS_ID = {0}", iTransId);
            return oDt != null && oDt.Rows.Count > 0 ? oDt.Rows[0][0].ToString() : string.Empty;
        }

        /// <summary>
        /// Returns a column as text, or null when the row's table lacks the column or holds DBNull,
        /// so optional input columns may be left out of the schema.
        /// </summary>
        private static object Col(DataRow r, string sCol)
        {
            return r.Table.Columns.Contains(sCol) && r[sCol] != DBNull.Value ? r[sCol].ToString() : null;
        }

        /// <summary>
        /// Returns null when GateDb.N gives null for the value, else the GateDb.I result typed as
        /// object, so callers can supply a default with ??, as in NI(...) ?? -1.
        /// </summary>
        private static object NI(object oValue)
        {
            return GateDb.N(oValue) == null ? null : (object)GateDb.I(oValue);
        }

        /// <summary>
        /// The requested parts of a transmittal, each as a named table in the order asked: Id gives TRANSMITTAL_HEADER,
        /// the document properties DOC_DETAILS, RoutingAndRelease USER_INFO (recipients with IS_WRENCH_USER).
        /// </summary>
        public RC GetTransmittalDetails(int iTransId, List<Props> lProperties, ref DataSet roDs, ref string rsErr)
        {
            try
            {
                DataSet oDs = new DataSet();
                // Repeated properties are dropped. A null list throws here and ends in the catch
                // with Failure.
                foreach (Props eProp in lProperties.Distinct())
                {
                    string sName, sSql;
                    switch (eProp)
                    {
                        case Props.Id:
                            sName = "TRANSMITTAL_HEADER";
                            // The LEFT JOINs keep the header even when the project, type,
                            // life-cycle status or list is missing. COALESCE prefers the project's
                            // revision-series setting over the status's. An unknown TRANS_ID gives
                            // an empty table and still Success.
                            sSql = "SELECT TM.TRANS_ID, TM.TRANS_REF_NO, TM.PROJECT_ID, OM.ORDER_NO, TM.TRANS_TYPE_CODE, TTM.TRANS_TYPE_ID, TM.TRANS_CATEGORY, TM.TRANS_DESC, TM.REMARKS,"
                                + " TM.TRANS_STATUS, TM.CREATED_BY, TM.CREATED_ON, TM.CREATED_ON_SYS, TM.RELEASED_BY, TM.RELEASED_ON, TM.REPORT_FILE_ID, TM.ACKNOWLEDGE_BY, TM.ACKNOWLEDGE_ON,"
                                + " TM.ACK_REMARKS, TM.ACK_REF, TM.LCS_CODE, LSM.STATUS_DESC, LSM.STATUS_TYPE, LSM.REV_SERIES_ID, OL.REV_SERIES_ID AS PROJ_REV_SERIES_ID,"
                                + " COALESCE(OL.USE_EXISTING_REV_SERIES, LSM.USE_EXT_REV_SERIES) AS USE_EXT_REV_SERIES, TM.DISTRIBUTION_LIST_ID, DLM.DIST_LIST_CODE, DLM.DIST_LIST_DESC"
                                + " FROM TRANSMITTAL_MST TM LEFT JOIN ORDER_MASTER OM ON OM.ORDER_ID = TM.PROJECT_ID LEFT JOIN TRANSMITTAL_TYPE_MSTR TTM ON TTM.TRANS_CODE = TM.TRANS_TYPE_CODE"
                                + " LEFT JOIN LIFECYCLE_STATUS_MASTER LSM ON LSM.STATUS_CODE = TM.LCS_CODE LEFT JOIN ORDER_LCS OL ON OL.STATUS_CODE = TM.LCS_CODE AND OL.ORDER_ID = TM.PROJECT_ID"
                                + " LEFT JOIN DISTRIBUTION_LIST_MSTR DLM ON DLM.DIST_LIST_ID = TM.DISTRIBUTION_LIST_ID WHERE TM.TRANS_ID = {0}";
                            break;
                        case Props.RoutingAndRelease:
                            sName = "USER_INFO";
                            // Recipients without a matching USER_MSTR login are shown by their
                            // stored USER_ID and get 0 in the flag column.
                            sSql = "SELECT TTC.TRANS_ID, TTC.USER_ID, TTC.TO_CC_DL, TTC.NO_OF_COPIES, COALESCE(UM.USER_NAME, TTC.USER_ID) AS USER_NAME, UM.EXT_MAIL_ID,"
                                + " CASE WHEN UM.LOGIN_NAME IS NULL THEN 0 ELSE 1 END AS IS_WRENCH_USER FROM TRANS_TO_CC_DL_DET TTC LEFT JOIN USER_MSTR UM ON UM.LOGIN_NAME = TTC.USER_ID WHERE TTC.TRANS_ID = {0}";
                            break;
                        default:
                            sName = "DOC_DETAILS";
                            // Lines come in SL_NO order; the INNER JOIN with DOC_INFO drops lines
                            // whose document row no longer exists.
                            sSql = "SELECT TDD.TRANS_ID, TDD.IDOC_ID, TDD.INT_REV_NO, TDD.SL_NO, TDD.DOC_NO, TDD.DOC_DESCRIPTION, TDD.REV_NO_VALUE, TDD.USER_REV_NO_VALUE, TDD.VERSION_NO,"
                                + " TDD.DOC_STATUS, TDD.COPIES, TDD.REMARKS, TDD.PRINT_SIZE, TDD.SHEET_NO, TDD.SHEET_SIZE, TDD.NO_OF_SHEETS, DSM.SHT_DESC AS SHEET_DESC, TDD.APR_REQ_CODE,"
                                + " TDD.INT_APPR_STATUS_CODE AS APP_STAT_CODE_CLIENT, DI.INT_APPR_STATUS_CODE, TDD.CLIENT_DOC_NO, TDD.VENDOR_DOC_NO, TDD.LAST_EDITED_BY, TDD.LAST_EDITED_ON,"
                                + " TDD.QUEUE_ID, TDD.ROUTE_ON_RELEASE, TDD.ORIGIN_TYPE, TDD.ORIGIN_NAME, COALESCE(TDD.USER_REV_NO_STATUS,0) AS IS_LCS_USER_REV_NO_OVERRIDEN, TDD.USER_REV_NO_STATUS,"
                                + " TDD.OVERRIDEN_BY, TDD.USER_REV_SERIES_ID, TDD.USER_REV_NO_INDEX, TDD.EXPECTED_RCPT_DATE, TDD.EXPECTED_RECEIVE_BACK_DATE, TDD.PREV_REV_NO_VALUE,"
                                + " TDD.PREV_REV_NO_VALUE AS PREV_REL_REV_NO, TDD.PREV_CLIENT_APPROVAL_STATUS_CODE, DI.FILE_ID, FI.ORIGINAL_F_NAME, DI.EXT_AGENCY_TRN_NO, DI.EXT_AGENCY_TRN_RCPT_DATE, DI.ORDER_ID,"
                                + " DI.PREV_APP_STAT_CODE, TDD.PREV_CLIENT_APPROVAL_STATUS_CODE AS PREV_CLIENT_CODE, ASM.DESCRIPTION AS PREV_DESCRIPTION"
                                + " FROM TRANS_DOC_DET TDD INNER JOIN DOC_INFO DI ON DI.IDOC_ID = TDD.IDOC_ID LEFT JOIN FILE_INDEX FI ON FI.FILE_ID = DI.FILE_ID"
                                + " LEFT JOIN APPROV_STAT_MSTR ASM ON ASM.APP_STAT_CODE = DI.PREV_APP_STAT_CODE"
                                + " LEFT JOIN DOC_SIZE_MSTR DSM ON DSM.SHT_SIZE = TDD.SHEET_SIZE WHERE TDD.TRANS_ID = {0} ORDER BY TDD.SL_NO";
                            break;
                    }
                    // Every property other than Id and RoutingAndRelease maps to DOC_DETAILS, so a
                    // second such property is skipped here and no query runs twice.
                    if (oDs.Tables.Contains(sName)) continue;
                    DataTable oDt = GateDb.Get(oTools, ref rsErr, sSql, iTransId);
                    // A failed query returns at once: tables already read are dropped, roDs keeps
                    // its old value, and rsErr is as GateDb.Get left it.
                    if (oDt == null) return RC.Failure;
                    oDt.TableName = sName;
                    oDs.Tables.Add(oDt);
                }
                roDs = oDs;
                return RC.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "GetTransmittalDetails", "cTransmittal", "Transmittal");
                return RC.Failure;
            }
        }

        /// <summary>Form for out arguments.</summary>
        public RC GetTransmittalDetails(int iTransId, IEnumerable<Props> lProperties, out DataSet roDs, out string rsErr)
        {
            roDs = null;
            rsErr = string.Empty;
            // ToList runs outside any try, so a null lProperties throws ArgumentNullException to
            // the caller instead of returning Failure.
            return GetTransmittalDetails(iTransId, lProperties.ToList(), ref roDs, ref rsErr);
        }

        /// <summary>INPUT_MAIN (IDOC_ID, USER_REV_NO_VALUE): the documents to look up in other transmittals.</summary>
        public RC GetSchemaDocumentTransmittalList(ref DataSet roDs, ref string rsErr)
        {
            // Always succeeds and leaves rsErr untouched.
            roDs = GateDb.Schema(GateDb.T("INPUT_MAIN", "IDOC_ID#,USER_REV_NO_VALUE"));
            return RC.Success;
        }

        /// <summary>TRANSMITTAL_DETAILS: the transmittals that already hold a given document at the same revision.</summary>
        public RC GetDocumentTransmittalList(ref DataSet roDs, ref string rsErr)
        {
            try
            {
                DataTable oAll = null;
                // One query runs per input row. An empty INPUT_MAIN yields an empty
                // TRANSMITTAL_DETAILS table with no columns.
                foreach (DataRow r in GateDb.Rows(roDs, "INPUT_MAIN"))
                {
                    // A line matches on its user revision, or on its system revision when the user
                    // revision is NULL. A DBNull input revision becomes an empty string through
                    // ToString.
                    DataTable oDt = GateDb.Get(oTools, ref rsErr, "SELECT TM.TRANS_ID, TM.TRANS_REF_NO, TM.TRANS_STATUS, TM.CREATED_ON, TM.RELEASED_ON, TDD.IDOC_ID, TDD.DOC_NO, TDD.SHEET_NO,"
                        + " TDD.DOC_DESCRIPTION, TDD.REV_NO_VALUE, TDD.USER_REV_NO_VALUE FROM TRANS_DOC_DET TDD INNER JOIN TRANSMITTAL_MST TM ON TM.TRANS_ID = TDD.TRANS_ID"
                        + " WHERE TDD.IDOC_ID = {0} AND (TDD.USER_REV_NO_VALUE = {1} OR (TDD.USER_REV_NO_VALUE IS NULL AND TDD.REV_NO_VALUE = {1}))", GateDb.I(r["IDOC_ID"]), r["USER_REV_NO_VALUE"].ToString());
                    // A failed query returns Failure and adds nothing to roDs.
                    if (oDt == null) return RC.Failure;
                    // The first result becomes the output table, and the rows of later results are
                    // added to it.
                    if (oAll == null) oAll = oDt; else oAll.Merge(oDt);
                }
                if (oAll == null) oAll = new DataTable();
                oAll.TableName = "TRANSMITTAL_DETAILS";
                // Throws DuplicateNameException when roDs already has a TRANSMITTAL_DETAILS table,
                // for example on a second call with the same set; the catch turns that into
                // Failure.
                roDs.Tables.Add(oAll);
                return RC.Success;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "GetDocumentTransmittalList", "cTransmittal", "Transmittal");
                return RC.Failure;
            }
        }
    }
}
