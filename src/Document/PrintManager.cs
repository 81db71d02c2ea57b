using System;
using System.Data;
using System.Diagnostics;
using Shared;
using Nucleus_GateWay;

namespace Document
{
    /// <summary>Prints the files of documents on the machine's default printer (the shell's print verb).</summary>
    public class PrintManager
    {
        private Tools oTools;

        public PrintManager(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>Prints NUMBER_OF_COPIES copies of the file of each row (IDOC_ID, REVISION_NO) of the first table. 1, or -1 with rsErr.</summary>
        public int SendPrintRequest(DataSet oDs, ref string rsErr)
        {
            try
            {
                foreach (DataRow r in oDs.Tables[0].Rows)
                {
                    DataTable oDt = GateDb.Get(oTools, ref rsErr, "SELECT FILE_ID FROM DOC_INFO WHERE IDOC_ID = {0} AND INT_REV_NO = {1} UNION SELECT FILE_ID FROM DOC_INFO_REV WHERE IDOC_ID = {0} AND INT_REV_NO = {1}",
                        GateDb.I(r["IDOC_ID"]), GateDb.I(r["REVISION_NO"]));
                    if (oDt == null) return -1;
                    if (oDt.Rows.Count == 0) continue;
                    string sPath = GateDb.FilePath(oTools, GateDb.I(oDt.Rows[0][0]), ref rsErr);
                    if (sPath.Length == 0) return -1;
                    for (int i = 0; i < Math.Max(1, GateDb.I(r["NUMBER_OF_COPIES"])); i++)
                        using (Process p = Process.Start(new ProcessStartInfo(sPath) { Verb = "print", UseShellExecute = true, CreateNoWindow = true })) { }
                }
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = "Printing failed: " + ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "SendPrintRequest", "PrintManager", "Transmittal");
                return -1;
            }
        }
    }
}
