using System;
using System.Diagnostics;
using System.IO;
using Shared;

namespace AppLink
{
    /// <summary>PDF conversion through what the machine offers: a PDF is taken as it is, other files go through LibreOffice (soffice --convert-to pdf).</summary>
    public class WrenchPDFLink
    {
        private Tools oTools;

        public WrenchPDFLink(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>Converts sFile; rsPdfPath gets the PDF next to it. 1, or -1 with rsErr when no converter could make it.</summary>
        public int ConvertToPDF(string sFile, int iFileId, ref string rsPdfPath, ref string rsErr)
        {
            try
            {
                if (!File.Exists(sFile)) throw new Exception("File " + sFile + " does not exist.");
                string sPdf = Path.ChangeExtension(sFile, ".pdf");
                if (!string.Equals(Path.GetExtension(sFile), ".pdf", StringComparison.OrdinalIgnoreCase))
                {
                    ProcessStartInfo oStart = new ProcessStartInfo("soffice", "--headless --convert-to pdf --outdir \"" + Path.GetDirectoryName(Path.GetFullPath(sFile)) + "\" \"" + sFile + "\"")
                    { UseShellExecute = false, CreateNoWindow = true, RedirectStandardOutput = true, RedirectStandardError = true };
                    using (Process p = Process.Start(oStart))
                    {
                        if (!p.WaitForExit(120000)) { p.Kill(); throw new Exception("The PDF conversion did not finish."); }
                    }
                    if (!File.Exists(sPdf)) throw new Exception("The PDF conversion produced no file.");
                }
                rsPdfPath = sPdf;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = "PDF conversion is not available: " + ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "ConvertToPDF", "WrenchPDFLink", "Transmittal");
                return -1;
            }
        }
    }
}
