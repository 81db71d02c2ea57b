/*
 * Generate reads the template, fills its tags from the two given DataSets and the clock, then
 * counts up from the stored last sequence until the text is found neither among generated numbers
 * nor among transmittal reference numbers. Nothing is written then: three statements go into the
 * caller's queue DataSet, which Update_Status later runs in SLNO order. The other methods write at
 * once, linking a generated number to its object, setting its deleted flag or handing a freed
 * number out again; they return 1 on success and -1 otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Shared;
using Nucleus_GateWay;

namespace NumberGenerator
{
    /// <summary>
    /// Numbers from templates (NGEN_TEMPLATE_MASTER.TEMPLATE_FORMAT, e.g. "TRN-[PROJ_NO]-[YYYY]-[SEQ:4]"). [NAME] takes
    /// the value of property NAME (or of the next-number info: ORDER_ID, TRANS_TYPE_CODE), [YYYY] [YY] [MM] [DD] the
    /// date, [SEQ:n] the next sequence number of that template and prefix, n digits wide. A generated number is only
    /// reserved: the statements that record it (NGEN_SEQUENCE, NGEN_GENERATED_NUMBERS) are queued in the QUERY/SLNO
    /// table (VALUES: the statement's parameter values) that Update_Status runs once the object is saved.
    /// </summary>
    public class NumberGen
    {
        /// <summary>
        /// Both spellings are the same value 24, so either converts to the OBJECT_TYPE number
        /// stored, and the Enum overload below can cast to this type.
        /// </summary>
        public enum ObjectType { TRANSMITTAL = 24, Transmittal = 24 }
        private Tools oTools;

        public NumberGen(ref Tools roTools)
        {
            oTools = roTools;
        }

        public int Generate(int iTemplateId, string sMode, DataSet oDsNextNoInfo, ref string rsNumber, ref string rsErr, DataSet oDsProperties, ref DataSet roDsUpdateQueries, ref int riTemplateId, bool bPreview = false)
        {
            try
            {
                DataTable oTpl = GateDb.Get(oTools, ref rsErr, "SELECT TEMPLATE_FORMAT FROM NGEN_TEMPLATE_MASTER WHERE TEMPLATE_ID = {0}", iTemplateId);
                if (oTpl == null) return -1;
                // A template id with no row, or whose format GateDb.N gives null for, fails before
                // any value is read.
                if (oTpl.Rows.Count == 0 || GateDb.N(oTpl.Rows[0][0]) == null) { rsErr = "Numbering template " + iTemplateId + " has no format."; return -1; }
                // oDsProperties is read after oDsNextNoInfo and overwrites it on equal names,
                // compared without case; a FIELD_NAME table is read as name/VALUE pairs, any other
                // column by column, a later row winning.
                Dictionary<string, string> dValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (DataSet oDs in new[] { oDsNextNoInfo, oDsProperties })
                    if (oDs != null && oDs.Tables.Count > 0)
                        foreach (DataRow r in oDs.Tables[0].Rows)
                            if (oDs.Tables[0].Columns.Contains("FIELD_NAME")) dValues[r["FIELD_NAME"].ToString()] = r["VALUE"].ToString();
                            else foreach (DataColumn c in oDs.Tables[0].Columns) dValues[c.ColumnName] = r[c].ToString();
                DateTime dNow = DateTime.Now;
                string sFormat = oTpl.Rows[0][0].ToString();
                string sMissing = null;
                // Date tags are matched first, so a property named MM cannot replace the month;
                // [SEQ:n] has a colon and digits, so it survives. Example: "TRN-[PROJ_NO]-[SEQ:4]"
                // with PROJ_NO P12 gives "TRN-P12-[SEQ:4]".
                string sPattern = Regex.Replace(sFormat, @"\[([A-Za-z_]+)\]", m =>
                {
                    switch (m.Groups[1].Value.ToUpper())
                    {
                        case "YYYY": return dNow.ToString("yyyy");
                        case "YY": return dNow.ToString("yy");
                        case "MM": return dNow.ToString("MM");
                        case "DD": return dNow.ToString("dd");
                    }
                    string s;
                    // A missing or empty value leaves the tag empty and records its name; only the
                    // last such name reaches rsErr.
                    if (dValues.TryGetValue(m.Groups[1].Value, out s) && s.Length > 0) return s;
                    sMissing = m.Groups[1].Value;
                    return string.Empty;
                });
                if (sMissing != null) { rsErr = "No value for " + sMissing + " of the numbering template."; return -1; }
                Match oSeq = Regex.Match(sPattern, @"\[SEQ:(\d+)\]");
                // The sequence is kept per template and per text before [SEQ:n] ("TRN-P12-" in the
                // example), so each project counts on its own; with no [SEQ:n] the whole text is
                // the prefix.
                string sPrefix = oSeq.Success ? sPattern.Substring(0, oSeq.Index) : sPattern;
                DataTable oLast = GateDb.Get(oTools, ref rsErr, "SELECT LAST_SEQ_NO FROM NGEN_SEQUENCE WHERE TEMPLATE_ID = {0} AND PREFIX = {1}", iTemplateId, sPrefix);
                if (oLast == null) return -1;
                int iSeq = oLast.Rows.Count > 0 ? GateDb.I(oLast.Rows[0][0]) : 0;
                string sNumber;
                while (true)
                {
                    iSeq++;
                    // Example: stored 7 gives 8 and "TRN-P12-0008", no stored row gives 1; PadLeft
                    // only widens, so 12345 stays five digits under [SEQ:4].
                    sNumber = oSeq.Success ? sPattern.Replace(oSeq.Value, iSeq.ToString().PadLeft(int.Parse(oSeq.Groups[1].Value), '0')) : sPattern;
                    // A number is taken when any template generated it, deleted or not, or a
                    // transmittal already uses it as TRANS_REF_NO; the loop then tries the next
                    // sequence.
                    DataTable oUsed = GateDb.Get(oTools, ref rsErr, "SELECT GENERATED_NO FROM NGEN_GENERATED_NUMBERS WHERE GENERATED_NO = {0} UNION SELECT TRANS_REF_NO FROM TRANSMITTAL_MST WHERE TRANS_REF_NO = {0}", sNumber);
                    if (oUsed == null) return -1;
                    if (oUsed.Rows.Count == 0) break;
                    // Without [SEQ:n] the text cannot change, so a taken number ends the loop with
                    // an error.
                    if (!oSeq.Success) { rsErr = "Number " + sNumber + " is already used."; return -1; }
                }
                // A null or table-less queue gets a new table; otherwise the statements go into
                // the caller's first table, so several Generate calls add up in one queue.
                if (roDsUpdateQueries == null || roDsUpdateQueries.Tables.Count == 0)
                {
                    roDsUpdateQueries = new DataSet();
                    roDsUpdateQueries.Tables.Add(GateDb.T("NUMGEN_QUERIES", "QUERY,SLNO#"));
                }
                DataTable oQ = roDsUpdateQueries.Tables[0];
                if (!oQ.Columns.Contains("VALUES")) oQ.Columns.Add("VALUES", typeof(object[]));
                // SLNO continues from the highest present: an empty queue gets 1, 2, 3, the next
                // call 4, 5, 6.
                int iSl = oQ.Rows.Cast<DataRow>().Select(r => GateDb.I(r["SLNO"])).DefaultIfEmpty(0).Max();
                // Delete then insert replaces LAST_SEQ_NO with the sequence used; the number row
                // is stored as not deleted, with the login and the generation time.
                foreach (GateDb.Stmt oSt in new[] { GateDb.Q("DELETE FROM NGEN_SEQUENCE WHERE TEMPLATE_ID = {0} AND PREFIX = {1}", iTemplateId, sPrefix),
                    GateDb.Q("INSERT INTO NGEN_SEQUENCE (TEMPLATE_ID, PREFIX, LAST_SEQ_NO) VALUES ({0},{1},{2})", iTemplateId, sPrefix, iSeq),
                    GateDb.Q("INSERT INTO NGEN_GENERATED_NUMBERS (TEMPLATE_ID, GENERATED_NO, IS_DELETED, GENERATED_BY, GENERATED_ON) VALUES ({0},{1},0,{2},{3})", iTemplateId, sNumber, oTools.LoginName, dNow) })
                    oQ.Rows.Add(oSt.Sql, ++iSl, oSt.Values);
                oQ.AcceptChanges();
                rsNumber = sNumber;
                riTemplateId = iTemplateId;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "Generate", "NumberGen", "Transmittal");
                return -1;
            }
        }

        /// <summary>Runs the queued QUERY statements of the first table in SLNO order, in one transaction.</summary>
        public int Update_Status(DataSet oDsUpdateQueries)
        {
            string sErr = string.Empty;
            if (oDsUpdateQueries == null || oDsUpdateQueries.Tables.Count == 0) return 1;
            bool bValues = oDsUpdateQueries.Tables[0].Columns.Contains("VALUES");
            List<GateDb.Stmt> lsSql = oDsUpdateQueries.Tables[0].Select("", "SLNO").Select(r => new GateDb.Stmt { Sql = r["QUERY"].ToString(), Values = bValues ? r["VALUES"] as object[] : null }).ToList();
            if (GateDb.Exec(oTools, lsSql, ref sErr) == 1) return 1;
            oTools.ErrorLog(sErr, sErr, "Update_Status", "NumberGen", "Transmittal");
            return -1;
        }

        /// <summary>Links generated number sNumber of a template to its object; -1 when that number was not generated.</summary>
        public int Update_ObjectInfo(int iTemplateId, string sNumber, int iObjectId, Enum eObjectType)
        {
            // Convert.ToInt32 stores the enum's number, e.g. 24 for ObjectType.TRANSMITTAL; the
            // row is also marked in use, and a first result entry of 0 gives -1.
            return Run(GateDb.Q("UPDATE NGEN_GENERATED_NUMBERS SET OBJECT_ID = {0}, OBJECT_TYPE = {1}, IS_DELETED = 0 WHERE TEMPLATE_ID = {2} AND GENERATED_NO = {3}",
                iObjectId, Convert.ToInt32(eObjectType), iTemplateId, sNumber));
        }

        /// <summary>Sets the deleted flag (1 free for reuse, 0 in use) of generated number sNumber of a template.</summary>
        public int UpdateDeletedStatusOfGeneratedNumber(int iTemplateId, string sNumber, int iDeleted, ref string rsErr)
        {
            return Run(GateDb.Q("UPDATE NGEN_GENERATED_NUMBERS SET IS_DELETED = {0} WHERE TEMPLATE_ID = {1} AND GENERATED_NO = {2}", iDeleted, iTemplateId, sNumber), ref rsErr);
        }

        public int UpdateDeletedStatusOfGeneratedNumber(long iTemplateId, string sNumber, int iDeleted, out string rsErr)
        {
            rsErr = string.Empty;
            return UpdateDeletedStatusOfGeneratedNumber((int)iTemplateId, sNumber, iDeleted, ref rsErr);
        }

        /// <summary>Sets the deleted flag and the object of generated number sNumber, whatever its template.</summary>
        public int UpdateDeletedStatusOfGeneratedNumber(ObjectType eObjectType, string sNumber, int iDeleted, int iObjectId, ref string rsErr)
        {
            // Only GENERATED_NO is matched, so the same number under several templates is changed
            // in all of them.
            return Run(GateDb.Q("UPDATE NGEN_GENERATED_NUMBERS SET IS_DELETED = {0}, OBJECT_ID = {1}, OBJECT_TYPE = {2} WHERE GENERATED_NO = {3}", iDeleted, iObjectId, (int)eObjectType, sNumber), ref rsErr);
        }

        public int UpdateDeletedStatusOfGeneratedNumber(Enum eObjectType, string sNumber, int iDeleted, int iObjectId, out string rsErr)
        {
            rsErr = string.Empty;
            return UpdateDeletedStatusOfGeneratedNumber((ObjectType)eObjectType, sNumber, iDeleted, iObjectId, ref rsErr);
        }

        /// <summary>Lets the user pick a freed (deleted) number of the template (the only one without asking) and reserves it
        /// (IS_DELETED 0; the save links it to its transmittal); -1 with rsErr when there is none or another user took it.</summary>
        public int SelectDeletedNumber(int iTemplateId, ref string rsNumber, ref string rsErr)
        {
            DataTable oDt = GateDb.Get(oTools, ref rsErr, "SELECT GENERATED_NO FROM NGEN_GENERATED_NUMBERS WHERE TEMPLATE_ID = {0} AND IS_DELETED = 1 ORDER BY GENERATED_NO", iTemplateId);
            if (oDt == null) return -1;
            if (oDt.Rows.Count == 0) { rsErr = "There are no deleted numbers for this numbering template."; return -1; }
            // A single freed number is taken without the dialog; cancelling or picking nothing
            // returns -1 with rsErr unchanged.
            DataTable oPick = oDt.Rows.Count == 1 ? oDt : GridDialog.Pick("Deleted numbers", oDt, false);
            if (oPick == null || oPick.Rows.Count == 0) return -1;
            string sNumber = oPick.Rows[0][0].ToString();
            string[] saResult = null;
            // The IS_DELETED = 1 condition makes the reservation fail when the number was taken
            // between the listing and this update: the first result entry is then 0.
            if (GateDb.Exec(oTools, new List<GateDb.Stmt> { GateDb.Q("UPDATE NGEN_GENERATED_NUMBERS SET IS_DELETED = 0 WHERE TEMPLATE_ID = {0} AND GENERATED_NO = {1} AND IS_DELETED = 1",
                iTemplateId, sNumber) }, ref saResult, ref rsErr) != 1) return -1;
            if (GateDb.I(saResult[0]) == 0) { rsErr = "Number " + sNumber + " has just been taken by another user."; return -1; }
            rsNumber = sNumber;
            return 1;
        }

        private int Run(GateDb.Stmt oSql)
        {
            string sErr = string.Empty;
            return Run(oSql, ref sErr);
        }

        /// <summary>
        /// A failed Exec gives -1 with its error; a first result entry of 0 gives -1 with the
        /// not-generated message.
        /// </summary>
        private int Run(GateDb.Stmt oSql, ref string rsErr)
        {
            string[] saResult = null;
            if (GateDb.Exec(oTools, new List<GateDb.Stmt> { oSql }, ref saResult, ref rsErr) != 1) return -1;
            if (GateDb.I(saResult[0]) > 0) return 1;
            rsErr = "The number is not a generated number.";
            return -1;
        }
    }
}
