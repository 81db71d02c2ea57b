// Stands in for SQL Server: a minimal ADO.NET provider (registered in App.config as "TSql.Npgsql") that runs the
// code's T-SQL on PostgreSQL through Npgsql. It rewrites each statement (TSqlRewriter), runs IF [NOT] EXISTS ... ELSE
// itself, keeps a failed statement from aborting an open transaction (as SQL Server does), and reports result
// columns with the spelling the SQL text gives them instead of PostgreSQL's lower case. String parameters (@p0 ...)
// go untyped, as N'...' literals do, so that they compare with the case-insensitive columns as on SQL Server.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Npgsql;

namespace SqlServer
{
    /// <summary>
    /// Wraps Npgsql objects behind the ADO.NET base classes. TSqlCommand.Run binds the inner
    /// command to the connection and transaction, and Branch rewrites the text before running it.
    /// The reader renames result columns through the aliases found in the statement's own text.
    /// </summary>
    public sealed class TSqlProviderFactory : DbProviderFactory
    {
        public static readonly TSqlProviderFactory Instance = new TSqlProviderFactory();
        public override DbConnection CreateConnection() { return new TSqlConnection(); }
        public override DbCommand CreateCommand() { return new TSqlCommand(); }
        public override DbDataAdapter CreateDataAdapter() { return new TSqlDataAdapter(); }
        /// <summary>
        /// Hands out an NpgsqlParameter, unlike SqlClientFactory, which gives a SqlParameter, so
        /// SqlParameter-only properties such as SqlDbType are not there.
        /// </summary>
        public override DbParameter CreateParameter() { return new NpgsqlParameter(); }
    }

    public sealed class TSqlDataAdapter : DbDataAdapter { }

    public sealed class TSqlConnection : DbConnection
    {
        internal readonly NpgsqlConnection Inner = new NpgsqlConnection();
        public override string ConnectionString { get { return Inner.ConnectionString; } set { Inner.ConnectionString = value; } }
        public override string Database { get { return Inner.Database; } }
        public override string DataSource { get { return Inner.DataSource; } }
        public override string ServerVersion { get { return Inner.ServerVersion; } }
        public override ConnectionState State { get { return Inner.State; } }
        public override void ChangeDatabase(string databaseName) { Inner.ChangeDatabase(databaseName); }
        public override void Open() { Inner.Open(); }
        public override void Close() { Inner.Close(); }
        protected override DbTransaction BeginDbTransaction(IsolationLevel il) { return new TSqlTransaction(this, Inner.BeginTransaction(il == IsolationLevel.Unspecified ? IsolationLevel.ReadCommitted : il)); }
        protected override DbCommand CreateDbCommand() { return new TSqlCommand { Connection = this }; }
        protected override void Dispose(bool disposing) { if (disposing) Inner.Dispose(); base.Dispose(disposing); }
    }

    public sealed class TSqlTransaction : DbTransaction
    {
        readonly TSqlConnection con;
        internal readonly NpgsqlTransaction Inner;
        internal TSqlTransaction(TSqlConnection c, NpgsqlTransaction t) { con = c; Inner = t; }
        protected override DbConnection DbConnection { get { return con; } }
        public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }
        public override void Commit() { Inner.Commit(); }
        public override void Rollback() { Inner.Rollback(); }
    }

    public sealed class TSqlCommand : DbCommand
    {
        readonly NpgsqlCommand cmd = new NpgsqlCommand();
        TSqlConnection con;
        TSqlTransaction tx;
        public override string CommandText { get; set; }
        public override int CommandTimeout { get { return cmd.CommandTimeout; } set { cmd.CommandTimeout = value; } }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get { return con; } set { con = (TSqlConnection)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return cmd.Parameters; } }
        protected override DbTransaction DbTransaction { get { return tx; } set { tx = (TSqlTransaction)value; } }
        public override void Cancel() { cmd.Cancel(); }
        /// <summary>
        /// Does nothing in this stub, whereas SqlCommand.Prepare asks SQL Server to prepare the
        /// statement.
        /// </summary>
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return new NpgsqlParameter(); }

        public override int ExecuteNonQuery() { return Run(CommandText, c => c.ExecuteNonQuery()); }
        public override object ExecuteScalar() { return Run(CommandText, c => c.ExecuteScalar()); }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return new TSqlDataReader(Run(CommandText, c => c.ExecuteReader(behavior)), TSqlRewriter.Aliases(CommandText));
        }

        T Run<T>(string text, Func<NpgsqlCommand, T> exec)
        {
            cmd.Connection = con.Inner;
            cmd.Transaction = tx?.Inner;
            foreach (NpgsqlParameter p in cmd.Parameters) if (p.Value is string || p.Value == DBNull.Value) p.NpgsqlDbType = NpgsqlTypes.NpgsqlDbType.Unknown;
            if (tx == null) return Branch(text, exec);
            // SQL Server keeps a transaction usable after a failed statement; PostgreSQL needs a savepoint for that.
            Raw("SAVEPOINT tsql_stmt");
            // Only PostgresException rolls back to the savepoint, so a failure of another kind (a
            // timeout or a lost connection) leaves the savepoint in place.
            try { return Branch(text, exec); }
            catch (PostgresException) { Raw("ROLLBACK TO SAVEPOINT tsql_stmt"); throw; }
        }

        T Branch<T>(string text, Func<NpgsqlCommand, T> exec)
        {
            if (TSqlRewriter.SplitIf(text, out string cond, out string then, out string els))
            {
                cmd.CommandText = TSqlRewriter.Rewrite("SELECT " + cond);
                return Branch((bool)cmd.ExecuteScalar() ? then : els ?? "", exec);
            }
            cmd.CommandText = TSqlRewriter.Rewrite(text);
            return exec(cmd);
        }

        void Raw(string sql) { using (var c = new NpgsqlCommand(sql, con.Inner, tx.Inner)) c.ExecuteNonQuery(); }
    }

    public sealed class TSqlDataReader : DbDataReader
    {
        readonly NpgsqlDataReader r;
        readonly Dictionary<string, string> aliases;
        internal TSqlDataReader(NpgsqlDataReader reader, Dictionary<string, string> a) { r = reader; aliases = a; }
        public override string GetName(int i) { return TSqlRewriter.Spell(r.GetName(i), aliases); }
        public override int GetOrdinal(string name) { return r.GetOrdinal(name); }
        public override DataTable GetSchemaTable()
        {
            DataTable t = r.GetSchemaTable();
            if (t != null) foreach (DataRow row in t.Rows) row["ColumnName"] = GetName(Convert.ToInt32(row["ColumnOrdinal"]));
            return t;
        }
        public override int Depth { get { return r.Depth; } }
        public override int FieldCount { get { return r.FieldCount; } }
        public override bool HasRows { get { return r.HasRows; } }
        public override bool IsClosed { get { return r.IsClosed; } }
        public override int RecordsAffected { get { return r.RecordsAffected; } }
        public override object this[int i] { get { return r[i]; } }
        public override object this[string name] { get { return r[name]; } }
        public override void Close() { r.Close(); }
        public override bool NextResult() { return r.NextResult(); }
        public override bool Read() { return r.Read(); }
        public override bool GetBoolean(int i) { return r.GetBoolean(i); }
        public override byte GetByte(int i) { return r.GetByte(i); }
        public override long GetBytes(int i, long o, byte[] b, int bo, int n) { return r.GetBytes(i, o, b, bo, n); }
        public override char GetChar(int i) { return r.GetChar(i); }
        public override long GetChars(int i, long o, char[] b, int bo, int n) { return r.GetChars(i, o, b, bo, n); }
        public override string GetDataTypeName(int i) { return r.GetDataTypeName(i); }
        public override DateTime GetDateTime(int i) { return r.GetDateTime(i); }
        public override decimal GetDecimal(int i) { return r.GetDecimal(i); }
        public override double GetDouble(int i) { return r.GetDouble(i); }
        public override Type GetFieldType(int i) { return r.GetFieldType(i); }
        public override float GetFloat(int i) { return r.GetFloat(i); }
        public override Guid GetGuid(int i) { return r.GetGuid(i); }
        public override short GetInt16(int i) { return r.GetInt16(i); }
        public override int GetInt32(int i) { return r.GetInt32(i); }
        public override long GetInt64(int i) { return r.GetInt64(i); }
        public override string GetString(int i) { return r.GetString(i); }
        public override object GetValue(int i) { return r.GetValue(i); }
        public override int GetValues(object[] values) { return r.GetValues(values); }
        public override bool IsDBNull(int i) { return r.IsDBNull(i); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
        protected override void Dispose(bool disposing) { if (disposing) r.Dispose(); base.Dispose(disposing); }
    }
}
