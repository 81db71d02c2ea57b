/*
 * Exercises Shared.Tools data calls against the configured database, checking their return codes,
 * result tables and side effects. Each test instance first builds session-local temp tables:
 * TRANS_QUEUE with three rows, two sent to admin, and SYS_COUNTERS holding 41. The tests then
 * cover batches of statements, errors and rollback, nested transactions, counters, single values
 * and parameter binding. Count reads the row count back to show what a call kept or undid.
 */
using System;
using System.Data;
using Shared;
using Xunit;

namespace Transmittal.Tests
{
    // Shared.Tools data members over the configured provider (the SQL Server stand-in). Needs db/setup.sh.
    public class ToolsDataTests
    {
        readonly Tools oTools = new Tools();
        string sErr = string.Empty;

        public ToolsDataTests()
        {
            string[] saResult = null;
            // SENT_TO is citext, a case-insensitive text type, so 'ADMIN' and 'Admin' match rows
            // stored as 'admin'.
            Assert.Equal(1, oTools.ExecuteSQL(oTools.Native, new[] {
                "CREATE TEMP TABLE TRANS_QUEUE (QUEUE_ID int, SENT_TO citext, STATUS int)",
                "CREATE TEMP TABLE SYS_COUNTERS (NEXT_DOC_REV_ID int)",
                "INSERT INTO TRANS_QUEUE VALUES (1, 'admin', 0), (2, 'admin', 0), (3, 'other', 1)",
                "INSERT INTO SYS_COUNTERS VALUES (41)" }, ref saResult, ref sErr));
        }

        int Count()
        {
            DataSet oDs = null;
            // The "*," prefix marks a statement whose rows become a result table.
            Assert.Equal(1, oTools.GetData(oTools.Native, new[] { "*,SELECT COUNT(*) FROM TRANS_QUEUE" }, ref oDs, ref sErr));
            return Convert.ToInt32(oDs.Tables[0].Rows[0][0]);
        }

        [Fact]
        public void GetDataReturnsOneTablePerRowStatementInOrder()
        {
            DataSet oDs = new DataSet();
            // Four entries yield two tables: the update and the null entry produce none, and "*, "
            // with a space still counts as a row statement.
            string[] saSql = { "UPDATE TRANS_QUEUE SET STATUS = 5 WHERE QUEUE_ID = 1", null,
                               "*,SELECT QUEUE_ID, STATUS FROM TRANS_QUEUE WHERE SENT_TO = N'" + oTools.CompileSQL("ADMIN") + "' ORDER BY QUEUE_ID",
                               "*, SELECT QUEUE_ID FROM TRANS_QUEUE WHERE SENT_TO = N'" + oTools.CompileSQL("o'neil") + "'" };
            Assert.Equal(1, oTools.GetData(oTools.Native, saSql, ref oDs, ref sErr));
            Assert.Equal(2, oDs.Tables.Count);
            // The update ran before the select in the same call, so row 1 already shows STATUS 5.
            Assert.Equal(5, oDs.Tables[0].Rows[0]["STATUS"]);
            Assert.Equal(2, oDs.Tables[0].Rows.Count);
            Assert.Equal(0, oDs.Tables[1].Rows.Count);
            Assert.Equal(1, oTools.GetDataSetStatus(ref oDs, ""));
            // The name Table1 (the second table, which has no rows) gives 0, while a table name
            // not in the set gives -1.
            Assert.Equal(0, oTools.GetDataSetStatus(ref oDs, "Table1"));
            Assert.Equal(-1, oTools.GetDataSetStatus(ref oDs, "Table2"));
        }

        [Fact]
        public void FailingStatementReturnsErrorTextAndUndoesTheCall()
        {
            DataSet oDs;
            string sMsg;
            // The select fails, and the count staying at 3 shows the DELETE before it was undone
            // too. The error text keeps the column name in lower case.
            Assert.Equal(-1, oTools.GetData(oTools.Native, new[] { "DELETE FROM TRANS_QUEUE", "*,SELECT NO_SUCH_COLUMN FROM TRANS_QUEUE" }, out oDs, out sMsg));
            Assert.Contains("no_such_column", sMsg);
            Assert.Equal(3, Count());
        }

        [Fact]
        public void ExecuteSqlReportsRowsAffected()
        {
            string[] saResult;
            Assert.Equal(1, oTools.ExecuteSQL(oTools.Native, new[] { "UPDATE TRANS_QUEUE SET STATUS = 1 WHERE SENT_TO = N'Admin'", "DELETE FROM TRANS_QUEUE WHERE QUEUE_ID = 3" }, out saResult, out sErr));
            // One affected-row count per statement, as strings: 'Admin' matches both admin rows.
            Assert.Equal(new[] { "2", "1" }, saResult);
        }

        [Fact]
        public void TransactionCommitsRollsBackAndNests()
        {
            string[] saResult = new string[1];
            Assert.Equal(1, oTools.DBTransaction("B", ref sErr));
            // Begins nest, and each returns the new depth.
            Assert.Equal(2, oTools.DBTransaction("B", ref sErr));
            oTools.ExecuteSQL(oTools.Native, new[] { "DELETE FROM TRANS_QUEUE WHERE QUEUE_ID = 3" }, ref saResult, ref sErr);
            // Rollback at depth 2 undoes the delete and ends the whole transaction, since the next
            // begin returns depth 1 again.
            Assert.Equal(1, oTools.DBTransaction("R", ref sErr));
            Assert.Equal(3, Count());
            Assert.Equal(1, oTools.DBTransaction("B", ref sErr));
            oTools.ExecuteSQL(oTools.Native, new[] { "DELETE FROM TRANS_QUEUE WHERE QUEUE_ID = 3" }, ref saResult, ref sErr);
            Assert.Equal(-1, oTools.ExecuteSQL(oTools.Native, new[] { "DELETE FROM NO_SUCH_TABLE" }, ref saResult, ref sErr));
            // The commit succeeds despite the failed statement and keeps the earlier delete,
            // leaving 2 rows.
            Assert.Equal(1, oTools.DBTransaction("C", ref sErr));
            Assert.Equal(2, Count());
            // Commit with no transaction open returns -1.
            Assert.Equal(-1, oTools.DBTransaction("C", ref sErr));
        }

        [Fact]
        public void GetNextIdTakesTheCounterAndMovesItOn()
        {
            int iKey = 0;
            Assert.Equal(1, oTools.GetNextID("NEXT_DOC_REV_ID", "SYS_COUNTERS", ref iKey, ref sErr));
            // Returns the stored value and advances the counter, so the next call gives 42.
            Assert.Equal(41, iKey);
            Assert.Equal(1, oTools.GetNextID("NEXT_DOC_REV_ID", "SYS_COUNTERS", ref iKey, ref sErr));
            Assert.Equal(42, iKey);
        }

        [Fact]
        public void GetFieldValueAndGetDate()
        {
            string sValue = "old", sDate = string.Empty;
            Assert.Equal(1, oTools.GetFieldValue("SELECT SENT_TO FROM TRANS_QUEUE WHERE QUEUE_ID = 3", ref sValue, ref sErr));
            Assert.Equal("other", sValue);
            // A query with no row returns 0 and clears the ref value to "".
            Assert.Equal(0, oTools.GetFieldValue("SELECT SENT_TO FROM TRANS_QUEUE WHERE QUEUE_ID = 9", ref sValue, ref sErr));
            Assert.Equal("", sValue);
            Assert.Equal(1, oTools.GetDate(ref sDate, ref sErr));
            Assert.InRange(Convert.ToDateTime(sDate), DateTime.Now.AddMinutes(-5), DateTime.Now.AddMinutes(5));
        }

        [Fact]
        public void ParameterValuesRoundTripAsTheyAre()
        {
            string[] saResult = null;
            DataSet oDs = null;
            // The second statement gets only two values and its literal NULL; a null value binds
            // as NULL. The quote and backslash are stored unchanged.
            Assert.True(1 == oTools.ExecuteSQL(oTools.Native, new[] { "INSERT INTO TRANS_QUEUE VALUES (@p0, @p1, @p2)", "INSERT INTO TRANS_QUEUE VALUES (@p0, @p1, NULL)" },
                new[] { new object[] { 7, "o'neil", null }, new object[] { 8, @"C:\vault\x'" } }, ref saResult, ref sErr), sErr);
            Assert.True(1 == oTools.GetData(oTools.Native, new[] { "*,SELECT QUEUE_ID, SENT_TO, STATUS FROM TRANS_QUEUE WHERE SENT_TO IN (@p0, @p1) ORDER BY QUEUE_ID" },
                new[] { new object[] { "O'NEIL", @"c:\vault\X'" } }, ref oDs, ref sErr), sErr);
            // The search matches case-insensitively, but the values come back as stored.
            Assert.Equal(new object[] { 7, "o'neil", DBNull.Value }, oDs.Tables[0].Rows[0].ItemArray);
            Assert.Equal(@"C:\vault\x'", oDs.Tables[0].Rows[1]["SENT_TO"]);
        }
    }
}
