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
    /// Database and vault helpers of the gateway classes. Values go into the statements only through Q,
    /// which writes each argument as a typed SQL literal ({0}, {1} ... in the text).
    /// </summary>
    internal static class GateDb
    {
        internal static string L(object oValue)
        {
            if (oValue == null || oValue == DBNull.Value) return "NULL";
            if (oValue is string s) return "N'" + s.Replace("'", "''") + "'";
            if (oValue is DateTime d) return "'" + d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
            if (oValue is bool b) return b ? "1" : "0";
            if (oValue is Enum) return Convert.ToInt32(oValue).ToString(CultureInfo.InvariantCulture);
            if (oValue is IFormattable f) return f.ToString(null, CultureInfo.InvariantCulture);
            return L(oValue.ToString());
        }

        internal static string Q(string sSql, params object[] aArgs)
        {
            return string.Format(CultureInfo.InvariantCulture, sSql, aArgs.Select(L).ToArray());
        }

        /// <summary>A column name taken from data (custom property fields): letters, digits and _ only.</summary>
        internal static string Ident(string sName)
        {
            if (sName == null || !Regex.IsMatch(sName, "^[A-Za-z_][A-Za-z0-9_]*$")) throw new Exception("Invalid field name '" + sName + "'.");
            return sName;
        }

        /// <summary>Rows of one query; null on error (rsErr set).</summary>
        internal static DataTable Get(Tools oTools, ref string rsErr, string sSql, params object[] aArgs)
        {
            DataSet oDs = new DataSet();
            if (oTools.GetData(oTools.Native, new string[] { "*," + Q(sSql, aArgs) }, ref oDs, ref rsErr) != 1) return null;
            return oDs.Tables[0];
        }

        internal static int Exec(Tools oTools, List<string> lsSql, ref string rsErr)
        {
            if (lsSql.Count == 0) return 1;
            string[] saResult = null;
            return oTools.ExecuteSQL(oTools.Native, lsSql.ToArray(), ref saResult, ref rsErr);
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

        /// <summary>Full path of a stored file (FILE_INDEX.FILE_PATH is relative to the vault); "" when unknown.</summary>
        internal static string FilePath(Tools oTools, int iFileId, ref string rsErr)
        {
            DataTable oDt = Get(oTools, ref rsErr, "SELECT FILE_PATH, ORIGINAL_F_NAME FROM FILE_INDEX WHERE FILE_ID = {0}", iFileId);
            if (oDt == null) return string.Empty;
            if (oDt.Rows.Count == 0 || N(oDt.Rows[0]["FILE_PATH"]) == null) { rsErr = "File " + iFileId + " is not in the vault."; return string.Empty; }
            return Path.Combine(Vault, oDt.Rows[0]["FILE_PATH"].ToString());
        }
    }
}
