using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Shared;

namespace Transmittal.Tests
{
    /// <summary>Test data made through the program's own tables, with parameters; names and numbers unique per call.</summary>
    public static class TestData
    {
        static int iSeq = (int)(DateTime.Now.Ticks / 10000000 % 1000000) * 100;

        public static string Unique(string sPrefix) => sPrefix + Interlocked.Increment(ref iSeq);

        /// <summary>Files the program opens with their program (xdg-open on Unix): a stand-in opener first on PATH notes them here, one a line.</summary>
        public static readonly string OpenedLog = InstallOpener();

        static string InstallOpener()
        {
            string sBin = Path.Combine(Path.GetTempPath(), "TestOpener" + Process.GetCurrentProcess().Id), sLog = Path.Combine(sBin, "opened.log");
            Directory.CreateDirectory(sBin);
            File.WriteAllText(Path.Combine(sBin, "xdg-open"), "#!/bin/sh\necho \"$1\" >> \"" + sLog + "\"\n");
            Process.Start("chmod", "+x \"" + Path.Combine(sBin, "xdg-open") + "\"").WaitForExit();
            Environment.SetEnvironmentVariable("PATH", sBin + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            return sLog;
        }

        public static int OpenedCount() => File.Exists(OpenedLog) ? File.ReadAllLines(OpenedLog).Length : 0;

        /// <summary>The file opened after the first iBefore ones (waits for the opener), null when none.</summary>
        public static string Opened(int iBefore)
        {
            for (int i = 0; i < 50 && OpenedCount() <= iBefore; i++) Thread.Sleep(100);
            return OpenedCount() > iBefore ? File.ReadAllLines(OpenedLog)[iBefore] : null;
        }

        public static DataTable Query(Tools oTools, string sSql, params object[] aoValues)
        {
            DataSet oDs = null;
            string sErr = string.Empty;
            if (oTools.GetData(oTools.Native, new[] { "*," + sSql }, new[] { aoValues }, ref oDs, ref sErr) != 1) throw new Exception(sErr);
            return oDs.Tables[0];
        }

        public static void Execute(Tools oTools, string sSql, params object[] aoValues)
        {
            string[] saResult = null;
            string sErr = string.Empty;
            if (oTools.ExecuteSQL(oTools.Native, new[] { sSql }, new[] { aoValues }, ref saResult, ref sErr) != 1) throw new Exception(sErr);
        }

        public static int NextId(Tools oTools, string sCounter, string sTable)
        {
            int iId = -1;
            string sErr = string.Empty;
            if (oTools.GetNextID(sCounter, sTable, ref iId, ref sErr) != 1) throw new Exception(sErr);
            return iId;
        }

        /// <summary>An internal user (USER_MSTR) with a mail address; returns the login name.</summary>
        public static string User(Tools oTools, string sName)
        {
            string sLogin = Unique("u");
            Execute(oTools, "INSERT INTO USER_MSTR (LOGIN_NAME, USER_NAME, EXT_MAIL_ID, ORIGIN_CODE, USERDISABLED, SERVER_ID) VALUES (@p0, @p1, @p2, 'I', 0, 1)",
                sLogin, sName, sLogin + "@localhost");
            return sLogin;
        }

        /// <summary>A stored file (FILE_INDEX and the vault) made from a local file; returns its FILE_ID.</summary>
        public static int StoredFile(Tools oTools, string sPath)
        {
            int iFileId = 0;
            string sErr = string.Empty;
            if (new Utilities.DocumentTools(ref oTools).Add_File(ref iFileId, sPath, ref sErr, NucleusEnumerators.Document.DocumentType.Transmittal) != 1) throw new Exception(sErr);
            return iFileId;
        }

        /// <summary>A transmittal type (TRANSMITTAL_TYPE_MSTR) with the report template given (0: none); returns its code.</summary>
        public static string TransmittalType(Tools oTools, int iTemplateId)
        {
            string sCode = Unique("TT");
            Execute(oTools, "INSERT INTO TRANSMITTAL_TYPE_MSTR (TRANS_CODE, TRANS_DESC, CATEGORY, TEMPLATE_ID) VALUES (@p0, @p1, 0, @p2)",
                sCode, "Type " + sCode, iTemplateId > 0 ? (object)iTemplateId : null);
            return sCode;
        }

        /// <summary>
        /// A transmittal not yet released (TRANSMITTAL_MST) of the type given, with To and CC users (TRANS_TO_CC_DL_DET) and
        /// one document per number given (DOC_INFO with a stored file, TRANS_DOC_DET); returns its TRANS_ID.
        /// </summary>
        public static int Transmittal(Tools oTools, string sType, string[] saTo, string[] saCc, params string[] saDocNos)
        {
            int iTransId = NextId(oTools, "NEXT_TRANS_ID", "SYS_COUNTERS");
            string sNo = Unique("TRN-");
            Execute(oTools, "INSERT INTO NGEN_GENERATED_NUMBERS (TEMPLATE_ID, GENERATED_NO, GENERATED_BY, GENERATED_ON, IS_DELETED, OBJECT_ID) VALUES (0, @p0, 'admin', @p1, 0, @p2)", sNo, DateTime.Now, iTransId);
            Execute(oTools, "INSERT INTO TRANSMITTAL_MST (TRANS_ID, TRANS_REF_NO, TRANS_TYPE_CODE, TRANS_CATEGORY, TRANS_DESC, TRANS_STATUS, PROJECT_ID, CREATED_BY, CREATED_ON, CREATED_ON_SYS) VALUES (@p0, @p1, @p2, 3, @p3, 0, -1, 'admin', @p4, @p4)",
                iTransId, sNo, sType, "Transmittal " + iTransId, new DateTime(2026, 3, 14, 9, 30, 0));
            foreach (string s in saTo) Execute(oTools, "INSERT INTO TRANS_TO_CC_DL_DET (TRANS_ID, USER_ID, TO_CC_DL, NO_OF_COPIES) VALUES (@p0, @p1, 0, 1)", iTransId, s);
            foreach (string s in saCc) Execute(oTools, "INSERT INTO TRANS_TO_CC_DL_DET (TRANS_ID, USER_ID, TO_CC_DL, NO_OF_COPIES) VALUES (@p0, @p1, 1, 1)", iTransId, s);
            Execute(oTools, "INSERT INTO DOC_STATUS_MSTR (DOC_STATUS_ID, DOC_STATUS_DESC) SELECT 1, 'Released' WHERE NOT EXISTS (SELECT 1 FROM DOC_STATUS_MSTR WHERE DOC_STATUS_ID = 1)");
            for (int i = 0; i < saDocNos.Length; i++)
            {
                int iDocId = Document(oTools, saDocNos[i], -1);
                Execute(oTools, "INSERT INTO TRANS_DOC_DET (TRANS_ID, IDOC_ID, INT_REV_NO, SL_NO, DOC_NO, DOC_DESCRIPTION, REV_NO_VALUE, VERSION_NO, DOC_STATUS, COPIES) VALUES (@p0, @p1, 1, @p2, @p3, @p4, 'A', 1, 1, 1)",
                    iTransId, iDocId, i + 1, saDocNos[i], "Description of " + saDocNos[i]);
            }
            return iTransId;
        }

        /// <summary>A document (DOC_INFO, revision 1 "A", of the project given) with a stored text file; returns its IDOC_ID.</summary>
        public static int Document(Tools oTools, string sDocNo, int iOrderId)
        {
            string sFile = Path.Combine(Path.GetTempPath(), sDocNo + ".txt");
            File.WriteAllText(sFile, "Document " + sDocNo);
            int iFileId = StoredFile(oTools, sFile);
            int iDocId = NextId(oTools, "NEXT_DOC_ID", "SYS_COUNTERS");
            Execute(oTools, "INSERT INTO DOC_INFO (IDOC_ID, DOC_NO, DOC_DESCRIPTION, INT_REV_NO, REV_NO_VALUE, VERSION_NO, DOC_STATUS, FILE_ID, ORDER_ID, CREATED_BY, CREATED_ON) VALUES (@p0, @p1, @p2, 1, 'A', 1, 1, @p3, @p4, 'admin', @p5)",
                iDocId, sDocNo, "Description of " + sDocNo, iFileId, iOrderId, DateTime.Now);
            return iDocId;
        }

        /// <summary>An open transmittal queue entry (TRANS_QUEUE) of a document whose next routing step (WF_RUN_ROUTING_HISTORY) waits for sLogin; returns its QUEUE_ID.</summary>
        public static int QueueEntry(Tools oTools, int iDocId, int iQueueType, string sLogin)
        {
            int iRun = int.Parse(Unique(""));
            Execute(oTools, "INSERT INTO WF_RUN_ROUTING_HISTORY (ROUTING_ID, ROUTING_SUB_ID, RUN_ID, STATUS, SENT_TO) VALUES (@p0, 1, @p0, 0, @p1)", iRun, sLogin);
            return Convert.ToInt32(Query(oTools, "INSERT INTO TRANS_QUEUE (OBJECT_ID, OBJECT_TYPE, QUEUE_TYPE, STATUS, RUN_ID, ROUTING_ID, NEXT_ROUTING_ID, NEXT_ROUTING_SUB_ID, NEXT_STAGE_USER_COUNT) VALUES (@p0, 'DOC', @p1, 0, @p2, @p2, @p2, 1, 1) RETURNING QUEUE_ID",
                iDocId, iQueueType, iRun).Rows[0][0]);
        }

        /// <summary>What ProjectWithType made.</summary>
        public sealed class Project { public int OrderId, TemplateId; public string OrderNo, TypeCode, LcsCode, LcsDesc; }

        /// <summary>
        /// A project (ORDER_MASTER) with a transmittal type of the category set up for it (ORDER_TRANSMITTAL_TYPES with a
        /// numbering template [PROJ_NO]-T-[SEQ:3], ORDER_LCS with a life-cycle status) and the users given in its team.
        /// </summary>
        public static Project ProjectWithType(Tools oTools, int iCategory, params string[] saTeam)
        {
            Project p = new Project { OrderNo = Unique("P") };
            p.OrderId = Convert.ToInt32(Query(oTools, "INSERT INTO ORDER_MASTER (ORDER_NO, ORDER_DESCRIPTION) VALUES (@p0, @p0) RETURNING ORDER_ID", p.OrderNo).Rows[0][0]);
            p.TemplateId = Convert.ToInt32(Query(oTools, "INSERT INTO NGEN_TEMPLATE_MASTER (MODULE_ID, TEMPLATE_DESC, TEMPLATE_FORMAT) VALUES (23, @p0, '[PROJ_NO]-T-[SEQ:3]') RETURNING TEMPLATE_ID", "Numbers " + p.OrderNo).Rows[0][0]);
            foreach (string s in saTeam) Execute(oTools, "INSERT INTO ORDER_RES_GROUP (ORDER_ID, USER_GROUP_ID, LOGIN_NAME) VALUES (@p0, 1, @p1)", p.OrderId, s);
            return OtherType(oTools, p, iCategory);
        }

        /// <summary>The project of p with another transmittal type of the category set up for it (p's numbering template, a life-cycle status of its own).</summary>
        public static Project OtherType(Tools oTools, Project p, int iCategory)
        {
            Project t = new Project { OrderId = p.OrderId, OrderNo = p.OrderNo, TemplateId = p.TemplateId, TypeCode = Unique("TT"), LcsCode = Unique("L") };
            t.LcsDesc = "Status " + t.LcsCode;
            Execute(oTools, "INSERT INTO TRANSMITTAL_TYPE_MSTR (TRANS_CODE, TRANS_DESC, CATEGORY) VALUES (@p0, @p1, @p2)", t.TypeCode, "Type " + t.TypeCode, iCategory);
            Execute(oTools, "INSERT INTO ORDER_TRANSMITTAL_TYPES (ORDER_ID, TRANS_TYPE_CODE, NUM_TEMPLATE_ID) VALUES (@p0, @p1, @p2)", t.OrderId, t.TypeCode, t.TemplateId);
            Execute(oTools, "INSERT INTO LIFECYCLE_STATUS_MASTER (STATUS_CODE, STATUS_DESC, STATUS_TYPE) VALUES (@p0, @p1, 0)", t.LcsCode, t.LcsDesc);
            Execute(oTools, "INSERT INTO ORDER_LCS (ORDER_ID, STATUS_CODE, TRANS_TYPE_CODE, STATUS_DESC) VALUES (@p0, @p1, @p2, @p3)", t.OrderId, t.LcsCode, t.TypeCode, t.LcsDesc);
            return t;
        }

        /// <summary>A distribution list (DISTRIBUTION_LIST_MSTR) with users of a user type (0 To, 1 CC, 2 distribution); returns its code.</summary>
        public static string DistributionList(Tools oTools, int iUserType, params string[] saUsers)
        {
            string sCode = Unique("DL");
            int iId = Convert.ToInt32(Query(oTools, "INSERT INTO DISTRIBUTION_LIST_MSTR (DIST_LIST_CODE, DIST_LIST_DESC) VALUES (@p0, @p0) RETURNING DIST_LIST_ID", sCode).Rows[0][0]);
            foreach (string s in saUsers) Execute(oTools, "INSERT INTO DISTRIBUTION_LIST_USERS (DIST_LIST_ID, LOGIN_NAME, USER_TYPE) VALUES (@p0, @p1, @p2)", iId, s, iUserType);
            return sCode;
        }

        /// <summary>A document type of submittal files (SUBMITTAL_DOC_TYPE_MSTR); returns its name, riId gets its id.</summary>
        public static string SubmittalDocType(Tools oTools, out int riId)
        {
            riId = int.Parse(Unique(""));
            Execute(oTools, "INSERT INTO SUBMITTAL_DOC_TYPE_MSTR (DOC_TYPE_ID, DOC_TYPE) VALUES (@p0, @p1)", riId, "Doc type " + riId);
            return "Doc type " + riId;
        }
    }
}
