/*
 * Runs SQL Server-style statements through the configured ADO.NET provider against PostgreSQL and
 * checks the rows, column names and affected counts that come back. xUnit builds a new instance
 * for each test, so each test gets its own connection from the constructor, with session temp
 * tables created and filled on it, and Dispose closes it. Every test therefore starts from the
 * same small data set, and PostgreSQL drops the temp tables when the session ends. Exec and Rows
 * both run on that one connection and take an optional transaction, which the transaction tests
 * pass so that their statements join it.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using Xunit;

namespace Transmittal.Tests
{
    // The SQL Server stand-in (stubs/SqlServer) on statements quoted from src/, against temp tables on PostgreSQL.
    // Needs db/setup.sh (database transmittal with tsql.sql loaded).
    public class SqlServerStandInTests : IDisposable
    {
        readonly DbProviderFactory factory;
        readonly DbConnection con;

        public SqlServerStandInTests()
        {
            ConnectionStringSettings cs = ConfigurationManager.ConnectionStrings["Transmittal"];
            // The factory lookup runs under a lock on the DbProviderFactories type, so it is
            // serialized with any other code that takes the same lock.
            lock (typeof(DbProviderFactories)) factory = DbProviderFactories.GetFactory(cs.ProviderName);
            con = factory.CreateConnection();
            con.ConnectionString = cs.ConnectionString;
            con.Open();
            // LOGIN_NAME is citext, so its comparisons ignore case, which the upsert test relies
            // on. In the seed data, document 1 has two revisions (R0 and R1), document 2 has one
            // (X0) and document 3 has none. Documents 2 and 3 both reference document 1 revision
            // 0.
            Exec(@"CREATE TEMP TABLE DOC_INFO (IDOC_ID int, INT_REV_NO int, DOC_NO varchar(50), CREATED_ON timestamp);
                   CREATE TEMP TABLE DOC_INFO_REV (IDOC_ID int, INT_REV_NO int, CLIENT_REF varchar(50));
                   CREATE TEMP TABLE DOC_REF_DOC (IDOC_ID int, DOC_INT_REV_NO int, REF_IDOC_ID int, REF_INT_REV_NO int);
                   CREATE TEMP TABLE USER_PERSONAL_SETTINGS (LOGIN_NAME citext, ADD_TRANS_DOC int);
                   INSERT INTO DOC_INFO VALUES (1, 0, 'D-1', '2024-03-05 10:00'), (2, 1, 'D-2', NULL), (3, 0, 'D-3', NULL);
                   INSERT INTO DOC_INFO_REV VALUES (1, 0, 'R0'), (1, 1, 'R1'), (2, 0, 'X0');
                   INSERT INTO DOC_REF_DOC VALUES (2, 1, 1, 0), (3, 0, 1, 0);");
        }

        public void Dispose() { con.Dispose(); }

        /// <summary>
        /// Returns the affected-row count that ExecuteNonQuery reports; with a null transaction the
        /// command runs outside any transaction.
        /// </summary>
        int Exec(string sql, DbTransaction tx = null)
        {
            using (DbCommand c = con.CreateCommand()) { c.CommandText = sql; c.Transaction = tx; return c.ExecuteNonQuery(); }
        }

        /// <summary>
        /// Fills a new DataTable through the provider's data adapter, so column names and value
        /// types are the ones the provider returns.
        /// </summary>
        DataTable Rows(string sql, DbTransaction tx = null)
        {
            DataTable t = new DataTable();
            using (DbCommand c = con.CreateCommand())
            using (DbDataAdapter a = factory.CreateDataAdapter()) { c.CommandText = sql; c.Transaction = tx; a.SelectCommand = c; a.Fill(t); }
            return t;
        }

        [Fact]
        public void UnicodeLiteralsBracketsIsNullAndColumnSpelling()
        {
            // frmTransmittal.Release.cs
            DataTable t = Rows("SELECT COUNT(*) AS [COUNT],DOC_INFO.IDOC_ID, DOC_INFO.DOC_NO, ISNULL(DOC_INFO_REV.CLIENT_REF, N'-') AS Client_Ref_No FROM DOC_INFO_REV,DOC_INFO " +
                "WHERE DOC_INFO_REV.IDOC_ID = DOC_INFO.IDOC_ID AND DOC_INFO.DOC_NO = N'D-2' GROUP BY DOC_INFO.IDOC_ID, DOC_INFO.DOC_NO, DOC_INFO_REV.CLIENT_REF");
            // The aliases keep the spelling written in the statement, with the brackets removed.
            Assert.Equal(new[] { "COUNT", "IDOC_ID", "DOC_NO", "Client_Ref_No" }, new[] { t.Columns[0].ColumnName, t.Columns[1].ColumnName, t.Columns[2].ColumnName, t.Columns[3].ColumnName });
            // COUNT arrives as a long (bigint in PostgreSQL), hence 1L rather than 1.
            Assert.Equal(1L, t.Rows[0]["COUNT"]);
            // The column is looked up in capitals; DataTable column lookup falls back to a
            // case-insensitive match, so this finds Client_Ref_No.
            Assert.Equal("X0", t.Rows[0]["CLIENT_REF_NO"]);
            // frmTransmittal.RemoveDocuments.cs: a number run into the next keyword
            Assert.Equal("D-1", Rows("SELECT DOC_NO FROM DOC_INFO WHERE IDOC_ID = 1AND INT_REV_NO = 0").Rows[0][0]);
        }

        [Fact]
        public void OuterApplyWithTopKeepsRowsWithoutMatchAndTakesFirst()
        {
            // frmTransmittal.TemplateMapping.cs, and TOP at the start of a statement (frmTransmittal.TemplateMapping.cs)
            DataTable t = Rows("SELECT DOC_INFO.IDOC_ID, DOC_INFO_REV.CLIENT_REF FROM DOC_INFO " +
                " OUTER APPLY ( SELECT TOP 1 CLIENT_REF FROM DOC_INFO_REV DIR WHERE DIR.IDOC_ID = DOC_INFO.IDOC_ID ORDER BY INT_REV_NO DESC   ) DOC_INFO_REV  ORDER BY DOC_INFO.IDOC_ID");
            // Document 1 takes R1 because the inner ORDER BY puts revision 1 first, and document 2
            // takes its only revision, X0. Document 3 has no revision but is still kept, with a
            // null.
            Assert.Equal(new object[] { "R1", "X0", DBNull.Value }, new[] { t.Rows[0][1], t.Rows[1][1], t.Rows[2][1] });
            Assert.Single(Rows("SELECT TOP 1 DOC_NO FROM DOC_INFO ORDER BY IDOC_ID DESC").Rows);
        }

        [Fact]
        public void StuffAndSubstringOverForXmlPathConcatenate()
        {
            // frmTransmittal.TemplateMapping.cs (REF_DOC) and frmTransmittal.Release.cs (SENT_TO)
            DataTable t = Rows("SELECT DOC_INFO.IDOC_ID, REF_DOC.REFERENCE_DOCUMENT_NUMBER FROM DOC_INFO " +
                " OUTER APPLY(SELECT stuff((SELECT ', ' +DOC_NO FROM DOC_REF_DOC DRD" +
                " INNER JOIN DOC_INFO DI ON DI.IDOC_ID=DRD.IDOC_ID AND DI.INT_REV_NO=DRD.DOC_INT_REV_NO" +
                " WHERE DRD.REF_IDOC_ID=DOC_INFO.IDOC_ID AND DRD.REF_INT_REV_NO=DOC_INFO.INT_REV_NO" +
                " for xml path('')" +
                " ),1,1,'')REFERENCE_DOCUMENT_NUMBER)REF_DOC ORDER BY 1");
            // Document 1 is referenced by D-2 and D-3, giving ", D-2, D-3"; stuff at position 1
            // for length 1 removes only the comma, so the leading space stays.
            Assert.Equal(" D-2, D-3", t.Rows[0]["REFERENCE_DOCUMENT_NUMBER"]);
            // Nothing references document 2, and the null result is kept rather than turned into
            // an empty string.
            Assert.Equal(DBNull.Value, t.Rows[1]["REFERENCE_DOCUMENT_NUMBER"]);
            t = Rows("SELECT DI.IDOC_ID, SUBSTRING((SELECT (', '+DIR.CLIENT_REF) FROM DOC_INFO_REV DIR WHERE DI.IDOC_ID=DIR.IDOC_ID " +
                " ORDER BY  DIR.CLIENT_REF DESC FOR XML PATH (''))," + "3,10000) AS SENT_TO FROM DOC_INFO DI WHERE DI.IDOC_ID = 1");
            // Descending order concatenates ", R1, R0"; SUBSTRING from position 3 drops the comma
            // and the space.
            Assert.Equal("R1, R0", t.Rows[0]["SENT_TO"]);
        }

        [Fact]
        public void IfExistsRunsTheMatchingBranch()
        {
            // cTrans.cs:437 (BEGIN ... END ELSE BEGIN ... END, rows)
            string q = "IF EXISTS( SELECT ISNULL(INT_REV_NO,0)AS C FROM DOC_INFO_REV WHERE IDOC_ID= {0}) BEGIN SELECT ISNULL(CLIENT_REF,'')AS CLIENT_REF" +
                " FROM DOC_INFO_REV WHERE IDOC_ID= {0} AND INT_REV_NO=0 END ELSE BEGIN SELECT ISNULL (DOC_NO,'')AS CLIENT_REF FROM DOC_INFO WHERE IDOC_ID= {0} END";
            // Document 2 has a revision row, so the first branch runs and returns the CLIENT_REF
            // of its revision 0.
            Assert.Equal("X0", Rows(string.Format(q, 2)).Rows[0]["CLIENT_REF"]);
            // Document 3 has no revision row, so the ELSE branch runs and returns DOC_NO instead.
            Assert.Equal("D-3", Rows(string.Format(q, 3)).Rows[0]["CLIENT_REF"]);
            // frmTransmittal.LcsDocuments.cs (single statements, no rows); the login compares without regard to case
            string u = "IF EXISTS (SELECT 1 FROM USER_PERSONAL_SETTINGS WHERE LOGIN_NAME= N'{0}') UPDATE USER_PERSONAL_SETTINGS SET ADD_TRANS_DOC={1} WHERE LOGIN_NAME= N'{0}'" +
                "  ELSE INSERT INTO USER_PERSONAL_SETTINGS (LOGIN_NAME,ADD_TRANS_DOC) VALUES ( N'{0}',{1})";
            // No row exists yet for Admin, so the INSERT branch runs and reports one row.
            Assert.Equal(1, Exec(string.Format(u, "Admin", 1)));
            // Through citext, ADMIN matches the Admin row, so the UPDATE branch runs instead of
            // inserting a second row.
            Assert.Equal(1, Exec(string.Format(u, "ADMIN", 2)));
            // The stored login keeps the spelling of the first insert; only ADD_TRANS_DOC changed.
            Assert.Equal("Admin|2", string.Join("|", Rows("SELECT LOGIN_NAME, ADD_TRANS_DOC FROM USER_PERSONAL_SETTINGS").Rows[0].ItemArray));
            // frmTransmittal.Save.cs (alias DO, no BEGIN/END)
            string c = "IF EXISTS ( SELECT * FROM DOC_INFO D WHERE IDOC_ID={0}) SELECT SUM(CNT) CNT FROM ( SELECT COUNT (*) CNT FROM DOC_INFO_REV DT WHERE DT.IDOC_ID={0}" +
                " UNION ALL SELECT COUNT(*) CNT FROM DOC_REF_DOC D WHERE REF_IDOC_ID={0} ) DO ELSE SELECT 0 AS CNT ";
            // Document 1 exists: two revision rows plus two references give 4. The value goes
            // through Convert because PostgreSQL's SUM over bigint counts yields numeric.
            Assert.Equal(4m, Convert.ToDecimal(Rows(string.Format(c, 1)).Rows[0]["CNT"]));
            // Document 9 does not exist, so the ELSE branch returns its literal 0.
            Assert.Equal(0m, Convert.ToDecimal(Rows(string.Format(c, 9)).Rows[0]["CNT"]));
        }

        [Fact]
        public void ConvertStyle101AndStringPlus()
        {
            // frmTransmittal.TemplateMapping.cs (also CLIENT_ADR), cTrans.cs:1546 (' -> ')
            DataTable t = Rows("SELECT CONVERT(VARCHAR,DOC_INFO.CREATED_ON,101) AS CREATED_ON_STR, ISNULL(DOC_NO,'')+ ' ' + ISNULL(NULL,'') + ' -> ' +  DOC_NO AS CLIENT_ADR FROM DOC_INFO WHERE IDOC_ID = 1");
            // Style 101 formats a date as month/day/year, so 5 March 2024 becomes 03/05/2024.
            Assert.Equal("03/05/2024", t.Rows[0]["CREATED_ON_STR"]);
            // ISNULL(NULL,'') adds nothing, so the spaces on either side of it end up next to each
            // other: "D-1" + " " + "" + " -> " + "D-1".
            Assert.Equal("D-1  -> D-1", t.Rows[0]["CLIENT_ADR"]);
        }

        [Fact]
        public void ProcedureCallWithoutExecReturnsRows()
        {
            // frmMailTransmittalUI.cs:2393 calls a procedure by name
            using (DbTransaction tx = con.BeginTransaction())
            {
                // The function is created in lower case and inside the transaction, so the
                // rollback removes it again. Its body joins the first, second and fourth
                // arguments.
                Exec("CREATE FUNCTION mail_messageinterpret(text, int, text, text, int, int, int) RETURNS TABLE (msg text) LANGUAGE sql AS $$SELECT $1 || $2 || $4$$", tx);
                // The call has no EXEC and a mixed-case name; the result is 'Hi', 7 and 'SUBJECT'
                // joined together.
                Assert.Equal("Hi7SUBJECT", Rows("Mail_MessageInterpret  N'Hi',7, N'TRN','SUBJECT',1,2,1", tx).Rows[0][0]);
                tx.Rollback();
            }
        }

        [Fact]
        public void FailedStatementLeavesTransactionUsable()
        {
            using (DbTransaction tx = con.BeginTransaction())
            {
                Exec("UPDATE DOC_INFO SET DOC_NO = N'new' WHERE IDOC_ID = 1", tx);
                // Assigning 'x' to an int column fails in PostgreSQL.
                Assert.ThrowsAny<DbException>(() => Exec("UPDATE DOC_INFO SET IDOC_ID = 'x'", tx));
                // The earlier update survives the failed statement, and the transaction still
                // answers queries.
                Assert.Equal("new", Rows("SELECT DOC_NO FROM DOC_INFO WHERE IDOC_ID = 1", tx).Rows[0][0]);
                tx.Commit();
            }
            // Read outside the transaction, the committed change is visible.
            Assert.Equal("new", Rows("SELECT DOC_NO FROM DOC_INFO WHERE IDOC_ID = 1").Rows[0][0]);
        }
    }
}
