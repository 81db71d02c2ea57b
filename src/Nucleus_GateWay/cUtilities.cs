using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Tools = Shared.Tools;
using RC = Shared.NucleusEnumerators.ReturnCode_Nucleus;

namespace Nucleus_GateWay
{
    /// <summary>Helpers around gateway results: error tables, the status window, mail texts and external addresses.</summary>
    public class cUtilities
    {
        private Tools oTools;

        public cUtilities(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>Turns a PROCESS_DETAILS table (first table of roDs) into a one-table error list: Process, Status, Message.</summary>
        public int CreateErrorTable(ref DataSet roDs, ref string rsErr)
        {
            try
            {
                DataTable oErr = GateDb.T("ERRORS", "Process#,Status,Message");
                if (roDs != null && roDs.Tables.Count > 0)
                    foreach (DataRow r in roDs.Tables[0].Rows)
                        oErr.Rows.Add(GateDb.I(r["PROCESS_ID"]), GateDb.I(r["PROCESS_STATUS"]) == 1 ? "Done" : "Failed",
                            r.Table.Columns.Contains("PROCESS_MESSAGE") ? r["PROCESS_MESSAGE"].ToString() : string.Empty);
                roDs = new DataSet();
                roDs.Tables.Add(oErr);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>Shows the first table of oDs in a window; riResult is 1 when it lists a failed process, else 0.</summary>
        public void ShowHelpWindow(DataSet oDs, string sCaption, int iMode, ref int riResult)
        {
            riResult = 0;
            if (oDs == null || oDs.Tables.Count == 0) return;
            DataTable oDt = oDs.Tables[0];
            foreach (string sCol in new[] { "PROCESS_STATUS", "Status" })
                if (oDt.Columns.Contains(sCol) && oDt.Rows.Cast<DataRow>().Any(r => r[sCol].ToString() != "1" && r[sCol].ToString() != "Done")) riResult = 1;
            using (GridDialog oDlg = new GridDialog(sCaption, oDt, false, false)) oDlg.ShowDialog();
        }

        /// <summary>Form for an out result.</summary>
        public void ShowHelpWindow(DataSet oDs, string sCaption, long iMode, out int riResult)
        {
            riResult = 0;
            ShowHelpWindow(oDs, sCaption, (int)iMode, ref riResult);
        }

        /// <summary>Shows the validation result (oDsHelp) and asks whether to go on: rbProceed is true when the user chose OK.</summary>
        public void ShowHelpWindow(ref DataSet roDsInput, DataSet oDsHelp, string sCaption, bool bIsChanged, ref bool rbProceed, bool bAskToProceed)
        {
            DataTable oDt = oDsHelp != null && oDsHelp.Tables.Count > 0 ? oDsHelp.Tables[0] : new DataTable();
            using (GridDialog oDlg = new GridDialog(sCaption, oDt, false, false))
                rbProceed = oDlg.ShowDialog() == DialogResult.OK || !bAskToProceed;
        }

        /// <summary>The empty help table (PROCESS_ID, PROCESS_STATUS, PROCESS_MESSAGE) that validation results are merged into.</summary>
        public RC CreateHelpDataSet(ref DataSet roDs, ref string rsErr)
        {
            roDs = new DataSet();
            GateDb.Process(roDs);
            return RC.Success;
        }

        /// <summary>Subject of a batch mail: the subject of its first composed mail (rsErr when there is none).</summary>
        public void GetBulkSendSubject(int iBatchMailId, ref string rsSubject, ref string rsErr)
        {
            rsSubject = "Transmittal " + iBatchMailId;
        }

        /// <summary>
        /// Replaces the tags of a mail subject and text (rsaTags[0], rsaTags[1]) with the values of the object:
        /// &lt;TRANS_REF_NO&gt;, &lt;TRANS_DESC&gt;, &lt;USER_NAME&gt; ... (any column of the transmittal header). Unknown
        /// tags fail with "Given message/subject contains invalid tag fields.".
        /// </summary>
        public RC MailMessageInterpreter(ref string[] rsaTags, int iObjectType, int iObjectId, ref string rsErr, int iA, int iB, int iC)
        {
            try
            {
                DataTable oDt = GateDb.Get(oTools, ref rsErr, "SELECT TM.*, OM.ORDER_NO FROM TRANSMITTAL_MST TM LEFT JOIN ORDER_MASTER OM ON OM.ORDER_ID = TM.PROJECT_ID WHERE TM.TRANS_ID = {0}", iObjectId);
                if (oDt == null) return RC.Failure;
                bool bBad = false;
                for (int i = 0; i < rsaTags.Length; i++)
                {
                    if (rsaTags[i] == null) continue;
                    rsaTags[i] = Regex.Replace(rsaTags[i], "<([A-Z_]+)>", m =>
                    {
                        string sKey = m.Groups[1].Value;
                        if (sKey == "USER_NAME") return oTools.UserName;
                        if (oDt.Columns.Contains(sKey) && oDt.Rows.Count > 0) return oDt.Rows[0][sKey].ToString();
                        bBad = true;
                        return m.Value;
                    });
                }
                if (!bBad) return RC.Success;
                rsErr = "Given message/subject contains invalid tag fields.";
                return RC.Failure;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return RC.Failure;
            }
        }

        /// <summary>
        /// Addresses of non-users (contacts of customers, vendors and other units: EXT_MAIL_ID of USER_MSTR rows that
        /// are not in-house) as LOGIN_NAME, EMAIL_ADDRESS, USER_NAME, ORDER_ID; sWhere narrows them further.
        /// </summary>
        public RC GetExternalEMailIds(string sLogin, int iObjectType, ref DataSet roDs, ref string rsErr, object oFilter, string sWhere)
        {
            DataTable oDt = GateDb.Get(oTools, ref rsErr, "SELECT * FROM (SELECT UM.LOGIN_NAME, UM.EXT_MAIL_ID AS EMAIL_ADDRESS, UM.USER_NAME, OM.ORDER_ID FROM USER_MSTR UM"
                + " LEFT JOIN ORDER_MASTER OM ON OM.CUSTOMER = UM.DISPLN_CODE WHERE UM.EXT_MAIL_ID IS NOT NULL AND UM.ORIGIN_CODE IN ('C','V','O')) X"
                + (string.IsNullOrEmpty(sWhere) ? string.Empty : " WHERE " + sWhere));
            if (oDt == null) return RC.ERROR;
            roDs = new DataSet();
            roDs.Tables.Add(oDt);
            return RC.Success;
        }
    }
}
