using System;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace Shared
{
    /// <summary>
    /// Data access of Tools. Provider and connection string come from the "Transmittal" connection string of the
    /// configuration file (System.Data.SqlClient on SQL Server). Queries are string arrays: an element starting
    /// with "*," returns rows (one DataTable per such element, in order), any other element is executed; null or
    /// empty elements are skipped. Methods return 1 on success and -1 on error, with the error text in the ref string.
    /// </summary>
    public partial class Tools
    {
        private DbProviderFactory oDbFactory;
        private DbConnection oDbConnection;
        private DbTransaction oDbTransaction;
        private string sDbInitErr = string.Empty;
        private readonly object oDbLock = new object();  // the download thread shares the connection with the window

        private void InitData()
        {
            try
            {
                ConnectionStringSettings oCs = ConfigurationManager.ConnectionStrings["Transmittal"];
                if (oCs == null) throw new Exception("Connection string \"Transmittal\" is missing in the configuration file.");
                // Mono's first provider look-ups can fail when several threads make them at once.
                lock (typeof(DbProviderFactories)) oDbFactory = DbProviderFactories.GetFactory(oCs.ProviderName);
                oDbConnection = oDbFactory.CreateConnection();
                oDbConnection.ConnectionString = oCs.ConnectionString;
            }
            catch (Exception ex)
            {
                sDbInitErr = ex.Message;
            }
        }

        /// <summary>The connection of the configured provider, opened on first use.</summary>
        public DbConnection Native
        {
            get { return oDbConnection; }
        }

        public Enumerators.ControlData.DatabaseType DB_Type
        {
            get { return Enumerators.ControlData.DatabaseType.SQLServer; }
        }

        /// <summary>Makes a value safe inside N'...'.</summary>
        public string CompileSQL(string sValue)
        {
            return sValue == null ? string.Empty : sValue.Replace("'", "''");
        }

        public int GetData(DbConnection oCon, string[] saSql, ref DataSet roDs, ref string rsErr)
        {
            return GetData(oCon, saSql, null, ref roDs, ref rsErr);
        }

        /// <summary>As GetData; oaValues[i] holds the values of statement i, passed as parameters @p0, @p1 ...</summary>
        public int GetData(DbConnection oCon, string[] saSql, object[][] oaValues, ref DataSet roDs, ref string rsErr)
        {
            DataSet oDs = new DataSet();
            int iRetVal = RunSql(oCon, saSql, oaValues, oDs, null, ref rsErr);
            roDs = oDs;
            return iRetVal;
        }

        public int GetData(IDbConnection oCon, string[] saSql, out DataSet roDs, out string rsErr)
        {
            roDs = null;
            rsErr = string.Empty;
            return GetData((DbConnection)oCon, saSql, ref roDs, ref rsErr);
        }

        /// <summary>Runs the statements; rsaResult[i] gets the number of rows statement i affected.</summary>
        public int ExecuteSQL(DbConnection oCon, string[] saSql, ref string[] rsaResult, ref string rsErr)
        {
            return ExecuteSQL(oCon, saSql, null, ref rsaResult, ref rsErr);
        }

        /// <summary>As ExecuteSQL; oaValues[i] holds the values of statement i, passed as parameters @p0, @p1 ...</summary>
        public int ExecuteSQL(DbConnection oCon, string[] saSql, object[][] oaValues, ref string[] rsaResult, ref string rsErr)
        {
            if (saSql != null && (rsaResult == null || rsaResult.Length < saSql.Length)) rsaResult = new string[saSql.Length];
            return RunSql(oCon, saSql, oaValues, null, rsaResult, ref rsErr);
        }

        public int ExecuteSQL(IDbConnection oCon, string[] saSql, out string[] rsaResult, out string rsErr)
        {
            rsaResult = null;
            rsErr = string.Empty;
            return ExecuteSQL((DbConnection)oCon, saSql, ref rsaResult, ref rsErr);
        }

        /// <summary>"B" begins a transaction (2 when one is already open: the statements then run in that one),
        /// "C" commits it, "R" rolls it back. GetData and ExecuteSQL run inside the open transaction.</summary>
        public int DBTransaction(string sMode, ref string rsErr)
        {
            lock (oDbLock) try
            {
                switch ((sMode ?? string.Empty).ToUpper())
                {
                    case "B":
                        if (oDbTransaction != null) return 2;
                        OpenConnection(oDbConnection);
                        oDbTransaction = oDbConnection.BeginTransaction();
                        return 1;
                    case "C":
                    case "R":
                        if (oDbTransaction == null) throw new Exception("No transaction is open.");
                        DbTransaction oTx = oDbTransaction;
                        oDbTransaction = null;
                        if (sMode.ToUpper() == "C") oTx.Commit(); else oTx.Rollback();
                        return 1;
                    default:
                        throw new Exception("Unknown transaction mode \"" + sMode + "\".");
                }
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>Takes the next value of a counter column (a one-row table holding the next free id) and
        /// moves the counter on.</summary>
        public int GetNextID(string sColumn, string sTable, ref int riNextId, ref string rsErr)
        {
            DataSet oDs = null;
            string[] saSql = { "UPDATE " + sTable + " SET " + sColumn + " = " + sColumn + " + 1",
                               "*,SELECT " + sColumn + " - 1 FROM " + sTable };
            if (GetData(Native, saSql, ref oDs, ref rsErr) != 1) return -1;
            if (oDs.Tables[0].Rows.Count == 0 || oDs.Tables[0].Rows[0][0] == DBNull.Value)
            {
                rsErr = "No counter " + sColumn + " in " + sTable + ".";
                return -1;
            }
            riNextId = Convert.ToInt32(oDs.Tables[0].Rows[0][0]);
            return 1;
        }

        /// <summary>1 when the table (the first one for "") has rows, 0 when it has none, -1 when it is missing.</summary>
        public int GetDataSetStatus(ref DataSet roDs, string sTableName)
        {
            if (roDs == null) return -1;
            DataTable oDt = string.IsNullOrEmpty(sTableName) ? (roDs.Tables.Count > 0 ? roDs.Tables[0] : null) : roDs.Tables[sTableName];
            if (oDt == null) return -1;
            return oDt.Rows.Count > 0 ? 1 : 0;
        }

        /// <summary>First column of the first row of a query; 0 and an empty value when there is no row.</summary>
        public int GetFieldValue(string sSql, ref string rsValue, ref string rsErr)
        {
            DataSet oDs = null;
            if (GetData(Native, new string[] { "*," + sSql }, ref oDs, ref rsErr) != 1) return -1;
            rsValue = oDs.Tables[0].Rows.Count > 0 ? oDs.Tables[0].Rows[0][0].ToString() : string.Empty;
            return oDs.Tables[0].Rows.Count > 0 ? 1 : 0;
        }

        /// <summary>The server's date and time (yyyy-MM-dd HH:mm:ss).</summary>
        public int GetDate(ref string rsDate, ref string rsErr)
        {
            DataSet oDs = null;
            if (GetData(Native, new string[] { "*,SELECT GETDATE()" }, ref oDs, ref rsErr) != 1) return -1;
            rsDate = Convert.ToDateTime(oDs.Tables[0].Rows[0][0]).ToString("yyyy-MM-dd HH:mm:ss");
            return 1;
        }

        private void OpenConnection(DbConnection oCon)
        {
            if (oCon == null) throw new Exception(sDbInitErr);
            if (oCon.State != ConnectionState.Open) oCon.Open();
        }

        /// <summary>Runs the statements in the open transaction, or else in one of their own, and stops at the first error.</summary>
        private int RunSql(DbConnection oCon, string[] saSql, object[][] oaValues, DataSet oDs, string[] saResult, ref string rsErr)
        {
            DbTransaction oTx = null;
            lock (oDbLock) try
            {
                OpenConnection(oCon);
                if (oDbTransaction == null) oTx = oCon.BeginTransaction();
                for (int i = 0; saSql != null && i < saSql.Length; i++)
                {
                    if (string.IsNullOrWhiteSpace(saSql[i])) continue;
                    string sSql = saSql[i].TrimStart();
                    bool bRows = sSql.StartsWith("*,");
                    using (DbCommand oCmd = oCon.CreateCommand())
                    {
                        oCmd.CommandText = bRows ? sSql.Substring(2) : sSql;
                        oCmd.Transaction = oDbTransaction ?? oTx;
                        for (int j = 0; oaValues != null && i < oaValues.Length && oaValues[i] != null && j < oaValues[i].Length; j++)
                        {
                            DbParameter oPar = oCmd.CreateParameter();
                            oPar.ParameterName = "@p" + j;
                            oPar.Value = oaValues[i][j] ?? DBNull.Value;
                            oCmd.Parameters.Add(oPar);
                        }
                        if (bRows && oDs != null)
                        {
                            DataTable oDt = new DataTable(oDs.Tables.Count == 0 ? "Table" : "Table" + oDs.Tables.Count);
                            using (DbDataAdapter oDa = oDbFactory.CreateDataAdapter())
                            {
                                oDa.SelectCommand = oCmd;
                                oDa.Fill(oDt);
                            }
                            oDs.Tables.Add(oDt);
                        }
                        else
                        {
                            int iRows = oCmd.ExecuteNonQuery();
                            if (saResult != null) saResult[i] = iRows.ToString();
                        }
                    }
                }
                if (oTx != null) oTx.Commit();
                return 1;
            }
            catch (Exception ex)
            {
                try
                {
                    if (oTx != null) oTx.Rollback();
                }
                catch
                {
                }
                rsErr = ex.Message;
                return -1;
            }
        }
    }
}
