/*
 * Runs cTrans against the test database. Each test builds its rows through the TestData helpers,
 * calls one cTrans method, and checks the integer it returns and the ids in the DataSet it fills.
 * Tests that need routing or flags change the rows between calls, so the order of the steps within
 * a test matters.
 */
using System;
using System.Data;
using System.Linq;
using Shared;
using Xunit;

namespace Transmittal.Tests
{
    // cTrans's public queue and checks against the database (db/setup.sh).
    public class CTransTests
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so every test has its own Tools.
        /// That Tools is passed by ref to each cTrans.
        /// </summary>
        Tools oTools = new Tools();

        /// <summary>
        /// Gives the QUEUE_ID column of the first table only when GetTransObjects returns 1, and an
        /// empty array otherwise. iRet and sErr carry the code and message back so the caller can
        /// check a failure.
        /// </summary>
        int[] QueueIds(string sObjType, ref int iRet, ref string sErr)
        {
            DataSet oDs = new DataSet();
            iRet = new cTrans(ref oTools).GetTransObjects(ref oDs, ref sObjType, ref sErr);
            return iRet == 1 ? oDs.Tables[0].Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["QUEUE_ID"])).ToArray() : new int[0];
        }

        [Fact]
        public void TransmittalQueueListsTheObjectsOfTheTypeAskedWaitingForTheUser()
        {
            int iDoc = TestData.Document(oTools, TestData.Unique("D"), -1);
            int iMine = TestData.QueueEntry(oTools, iDoc, 1, oTools.LoginName), iOthers = TestData.QueueEntry(oTools, iDoc, 1, TestData.User(oTools, "Ann"));
            int iTask = TestData.QueueEntry(oTools, iDoc, 1, oTools.LoginName);
            // Of the three entries for the same document, only iMine is both the DOC type and
            // queued for the login user, so it is the only one the DOC list may hold.
            TestData.Execute(oTools, "UPDATE TRANS_QUEUE SET OBJECT_TYPE = 'TSK' WHERE QUEUE_ID = @p0", iTask);
            int iRet = 0;
            string sErr = string.Empty;
            int[] aiDocs = QueueIds("DOC", ref iRet, ref sErr);
            Assert.Contains(iMine, aiDocs);
            Assert.DoesNotContain(iOthers, aiDocs);
            Assert.DoesNotContain(iTask, aiDocs);
            Assert.Contains(iTask, QueueIds("TSK", ref iRet, ref sErr));
            // The array is thrown away; for WBS the test expects a failure code of -1 with this
            // message key rather than success with an empty list.
            QueueIds("WBS", ref iRet, ref sErr);
            Assert.Equal(new object[] { -1, "M_6597" }, new object[] { iRet, sErr });
        }

        [Fact]
        public void ClientDocNoIsMandatoryAsTheProjectsTypeOrTheTypeSays()
        {
            TestData.Project p = TestData.ProjectWithType(oTools, 2);
            string sErr = string.Empty;
            TestData.Execute(oTools, "UPDATE ORDER_TRANSMITTAL_TYPES SET IS_CLIENT_DOC_NO_MANDATORY = 1 WHERE ORDER_ID = @p0", p.OrderId);
            cTrans oTrans = new cTrans(ref oTools);
            Assert.Equal(1, oTrans.GetClientDocNoMandatoryForTransType(p.OrderId.ToString(), p.TypeCode, p.TemplateId, ref sErr));
            // With no order and template 0, the lookup uses the type master, whose flag is still
            // unset at this point.
            Assert.Equal(0, oTrans.GetClientDocNoMandatoryForTransType("", p.TypeCode, 0, ref sErr));
            TestData.Execute(oTools, "UPDATE TRANSMITTAL_TYPE_MSTR SET IS_CLIENT_DOC_NO_MANDATORY = 1 WHERE TRANS_CODE = @p0", p.TypeCode);
            Assert.Equal(1, oTrans.GetClientDocNoMandatoryForTransType("", p.TypeCode, 0, ref sErr));
            // The order row's flag does not count when the template is 0, even though the type
            // master's flag is now set.
            Assert.Equal(0, oTrans.GetClientDocNoMandatoryForTransType(p.OrderId.ToString(), p.TypeCode, 0, ref sErr));
        }

        [Fact]
        public void DocumentsInAndNotInTheUsersWorkspaceAreTold()
        {
            string sD1 = TestData.Unique("D"), sD2 = TestData.Unique("D"), sD3 = TestData.Unique("D");
            int iTrans = TestData.Transmittal(oTools, TestData.TransmittalType(oTools, 0), new string[0], new string[0], sD1, sD2, sD3);
            DataTable oDocs = TestData.Query(oTools, "SELECT IDOC_ID, DOC_NO FROM TRANS_DOC_DET WHERE TRANS_ID = @p0", iTrans);
            // Looks up a document's IDOC_ID by its number in the rows read once above.
            Func<string, int> Doc = s => Convert.ToInt32(oDocs.Select("DOC_NO = '" + s + "'")[0]["IDOC_ID"]);
            string sUser = TestData.User(oTools, "Ann"), sErr = string.Empty;
            cTrans oTrans = new cTrans(ref oTools);
            DataSet oDs = new DataSet();
            // Before any routing history exists, 0 means no document of the transmittal is in the
            // user's workspace.
            Assert.Equal(0, oTrans.CheckForDocumentsInWorkSpace(iTrans, sUser, ref oDs, ref sErr));
            // D1 is routed to the user, D2 through a task routed to the user; D3 is not.
            int iRun = Convert.ToInt32(TestData.Query(oTools, "INSERT INTO WF_RUN (OBJECT_ID, OBJECT_TYPE) VALUES (@p0, 'DOC') RETURNING RUN_ID", Doc(sD1)).Rows[0][0]);
            // int.Parse here relies on Unique with an empty prefix giving only digits.
            int iTask = int.Parse(TestData.Unique(""));
            int iTaskRun = Convert.ToInt32(TestData.Query(oTools, "INSERT INTO WF_RUN (OBJECT_ID, OBJECT_TYPE) VALUES (@p0, 'TSK') RETURNING RUN_ID", iTask).Rows[0][0]);
            TestData.Execute(oTools, "INSERT INTO WBS_OBJECTS (TASK_ID, OBJECT_ID, OBJECT_TYPE, LINK_TYPE) VALUES (@p0, @p1, 0, 0)", iTask, Doc(sD2));
            foreach (int i in new[] { iRun, iTaskRun })
                TestData.Execute(oTools, "INSERT INTO WF_RUN_ROUTING_HISTORY (ROUTING_ID, ROUTING_SUB_ID, RUN_ID, STATUS, SENT_TO) VALUES (@p0, 1, @p1, 0, @p2)", int.Parse(TestData.Unique("")), i, sUser);
            Assert.Equal(1, oTrans.CheckForDocumentsInWorkSpace(iTrans, sUser, ref oDs, ref sErr));
            // The ids are sorted first because the query's row order is not fixed.
            Assert.Equal(new[] { Doc(sD1), Doc(sD2) }, oDs.Tables[0].Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["IDOC_ID"])).OrderBy(i => i));
            // A fresh DataSet keeps the table from the earlier call from being read as Tables[0].
            oDs = new DataSet();
            Assert.Equal(0, oTrans.CheckForDocumentsNotInWorkSpace(iTrans, sUser, ref oDs, ref sErr));
            Assert.Equal(new[] { Doc(sD3) }, oDs.Tables[0].Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["IDOC_ID"])));
            TestData.Execute(oTools, "DELETE FROM TRANS_DOC_DET WHERE TRANS_ID = @p0 AND IDOC_ID = @p1", iTrans, Doc(sD3));
            // Once D3 is removed, every remaining document is in the workspace, and the result
            // switches to 1.
            Assert.Equal(1, oTrans.CheckForDocumentsNotInWorkSpace(iTrans, sUser, ref oDs, ref sErr));
        }
    }
}
