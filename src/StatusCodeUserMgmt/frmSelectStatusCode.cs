using System;
using System.Data;
using Nucleus_GateWay;
using Shared;

namespace StatusCodeUserMgmt
{
    /// <summary>
    /// Picks an internal (approval) status code: the project's codes (ORDER_INT_STATUS_CODES) when it has any, else the
    /// master list (INT_STAT_MSTR). sSelectedCode holds the code after OK, "" otherwise.
    /// </summary>
    public class frmSelectStatusCode : GridDialog
    {
        public string sSelectedCode = string.Empty;

        public frmSelectStatusCode(ref Tools roTools, int iOrderId)
            : base("Internal Status Codes", Codes(roTools, iOrderId), false, true)
        {
            FormClosed += (s, e) => { if (DialogResult == System.Windows.Forms.DialogResult.OK && SelectedRows.Count > 0) sSelectedCode = SelectedRows[0]["STATUS_CODE"].ToString(); };
        }

        private static DataTable Codes(Tools oTools, int iOrderId)
        {
            string sErr = string.Empty;
            DataTable oDt = GateDb.Get(oTools, ref sErr, "SELECT INT_STATUS_CODE AS STATUS_CODE, INT_STATUS_DESC AS STATUS_DESC FROM ORDER_INT_STATUS_CODES WHERE ORDER_ID = {0}"
                + " UNION SELECT INTR_STAT_CODE, INTR_STAT_DESC FROM INT_STAT_MSTR WHERE NOT EXISTS (SELECT 1 FROM ORDER_INT_STATUS_CODES WHERE ORDER_ID = {0}) ORDER BY 1", iOrderId);
            if (oDt == null) throw new Exception(sErr);
            return oDt;
        }
    }
}
