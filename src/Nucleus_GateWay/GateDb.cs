using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Tools = Shared.Tools;

namespace Nucleus_GateWay
{
    /// <summary>
    /// Database and vault helpers of the gateway classes. Values go into the statements only through Q:
    /// {0}, {1} ... in the text become parameters @p0, @p1 ... holding the arguments.
    /// </summary>
    internal static class GateDb
    {
        /// <summary>A statement and the values of its parameters.</summary>
        internal sealed class Stmt
        {
            internal string Sql;
            internal object[] Values;
        }

        internal static Stmt Q(string sSql, params object[] aArgs)
        {
            return new Stmt { Sql = Regex.Replace(sSql, @"\{(\d+)\}", "@p$1"), Values = aArgs.Select(V).ToArray() };
        }

        private static object V(object oValue)
        {
            if (oValue is bool b) return b ? 1 : 0;
            if (oValue is Enum) return Convert.ToInt32(oValue);
            return oValue == DBNull.Value ? null : oValue;
        }

        /// <summary>The column of a custom property, as its setting row (CUSTOM_CHAR_MSTR.FIELD_NAME) names it: letters, digits and _ only.</summary>
        internal static string Field(Tools oTools, string sName)
        {
            string sErr = string.Empty;
            DataTable oDt = Get(oTools, ref sErr, "SELECT FIELD_NAME FROM CUSTOM_CHAR_MSTR WHERE FIELD_NAME = {0}", sName);
            if (oDt == null) throw new Exception(sErr);
            string sField = oDt.Rows.Count > 0 ? oDt.Rows[0][0].ToString() : null;
            if (sField == null || !Regex.IsMatch(sField, "^[A-Za-z_][A-Za-z0-9_]*$")) throw new Exception("Invalid custom property field '" + sName + "'.");
            return sField;
        }

        /// <summary>Rows of one query, in a table of no DataSet; null on error (rsErr set).</summary>
        internal static DataTable Get(Tools oTools, ref string rsErr, string sSql, params object[] aArgs)
        {
            DataSet oDs = new DataSet();
            Stmt oSt = Q(sSql, aArgs);
            if (oTools.GetData(oTools.Native, new string[] { "*," + oSt.Sql }, new[] { oSt.Values }, ref oDs, ref rsErr) != 1) return null;
            DataTable oDt = oDs.Tables[0];
            oDs.Tables.Remove(oDt);
            return oDt;
        }

        /// <summary>Runs the statements in one transaction; rsaResult[i] gets the rows statement i affected.</summary>
        internal static int Exec(Tools oTools, List<Stmt> lSql, ref string rsErr)
        {
            string[] saResult = null;
            return Exec(oTools, lSql, ref saResult, ref rsErr);
        }

        internal static int Exec(Tools oTools, List<Stmt> lSql, ref string[] rsaResult, ref string rsErr)
        {
            if (lSql.Count == 0) return 1;
            return oTools.ExecuteSQL(oTools.Native, lSql.Select(x => x.Sql).ToArray(), lSql.Select(x => x.Values).ToArray(), ref rsaResult, ref rsErr);
        }

        internal static int NextId(Tools oTools, string sCounter, string sTable, ref string rsErr)
        {
            int iId = -1;
            if (oTools.GetNextID(sCounter, sTable, ref iId, ref rsErr) < 1) throw new Exception(rsErr);
            return iId;
        }

        /// <summary>Table with the given columns; a name ending in # is an Int32 column, any other is text.</summary>
        internal static DataTable T(string sName, string sColumns)
        {
            DataTable oDt = new DataTable(sName);
            foreach (string sCol in sColumns.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string c = sCol.Trim();
                if (c.EndsWith("#")) oDt.Columns.Add(c.TrimEnd('#'), typeof(int)); else oDt.Columns.Add(c, typeof(string));
            }
            return oDt;
        }

        internal static DataSet Schema(params DataTable[] aTables)
        {
            DataSet oDs = new DataSet("INPUT");
            foreach (DataTable oDt in aTables) oDs.Tables.Add(oDt);
            return oDs;
        }

        /// <summary>The PROCESS_DETAILS result table of an operation: one row per process id.</summary>
        internal static DataTable Process(DataSet oDs)
        {
            if (!oDs.Tables.Contains("PROCESS_DETAILS")) oDs.Tables.Add(T("PROCESS_DETAILS", "PROCESS_ID#,PROCESS_STATUS#,PROCESS_MESSAGE"));
            return oDs.Tables["PROCESS_DETAILS"];
        }

        internal static void AddProcess(DataSet oDs, object oProcessId, bool bOk, string sMsg)
        {
            Process(oDs).Rows.Add(I(oProcessId), bOk ? 1 : 0, sMsg);
        }

        internal static int I(object oValue)
        {
            int i;
            return oValue != null && int.TryParse(oValue.ToString().Trim(), out i) ? i : 0;
        }

        internal static object N(object oValue)
        {
            return oValue == null || oValue == DBNull.Value || oValue.ToString().Trim().Length == 0 ? null : oValue;
        }

        internal static object Date(object oValue)
        {
            if (N(oValue) == null) return null;
            if (oValue is DateTime) return oValue;
            DateTime d;
            string s = oValue.ToString().Trim();
            string[] aFormats = { "yyyy/MM/dd HH:mm:ss", "yyyy/MM/dd HH:mm", "yyyy/MMM/dd HH:mm:ss", "yyyy/MMM/dd HH:mm", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd", "yyyy/MM/dd" };
            if (DateTime.TryParseExact(s, aFormats, CultureInfo.CreateSpecificCulture("en-US"), DateTimeStyles.None, out d)) return d;
            if (DateTime.TryParse(s, out d)) return d;
            throw new Exception("Invalid date '" + s + "'.");
        }

        internal static IEnumerable<DataRow> Rows(DataSet oDs, string sTable, object oProcessId = null)
        {
            if (oDs == null || !oDs.Tables.Contains(sTable)) return new DataRow[0];
            return oDs.Tables[sTable].Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted &&
                (oProcessId == null || !r.Table.Columns.Contains("PROCESS_ID") || I(r["PROCESS_ID"]) == I(oProcessId)));
        }

        /// <summary>The vault folder of appSettings "VaultFolder" (a leading ~ is the user's home), created on use.</summary>
        internal static string Vault
        {
            get
            {
                string s = System.Configuration.ConfigurationManager.AppSettings["VaultFolder"];
                if (string.IsNullOrEmpty(s)) s = Path.Combine(Path.GetTempPath(), "vault");
                if (s.StartsWith("~")) s = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + s.Substring(1);
                Directory.CreateDirectory(s);
                return s;
            }
        }

        /// <summary>Full path of a stored file (FILE_INDEX.VAULT_PATH, stored as the full path the readers open); "" when unknown.</summary>
        internal static string FilePath(Tools oTools, int iFileId, ref string rsErr)
        {
            DataTable oDt = Get(oTools, ref rsErr, "SELECT VAULT_PATH, ORIGINAL_F_NAME FROM FILE_INDEX WHERE FILE_ID = {0}", iFileId);
            if (oDt == null) return string.Empty;
            if (oDt.Rows.Count == 0 || N(oDt.Rows[0]["VAULT_PATH"]) == null) { rsErr = "File " + iFileId + " is not in the vault."; return string.Empty; }
            return Path.Combine(Vault, oDt.Rows[0]["VAULT_PATH"].ToString());
        }
    }
}
