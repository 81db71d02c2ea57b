using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using Shared;
using Nucleus_GateWay;

namespace FileManager
{
    /// <summary>Files of the vault: copying them out and opening them with the program the machine has for them.</summary>
    public class FileManager
    {
        private Tools oTools;

        public FileManager(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>Copies stored file iFileId to sTarget (a folder: the file keeps its original name). 1, or -1 with rsErr.</summary>
        public int Copy(int iFileId, string sTarget, ref string rsErr, int iOverwrite)
        {
            string sErr = string.Empty;
            try
            {
                string sSource = GateDb.FilePath(oTools, iFileId, ref sErr);
                if (sSource.Length == 0) throw new Exception(sErr);
                string sDest = sTarget;
                if (Directory.Exists(sTarget))
                {
                    DataTable oDt = GateDb.Get(oTools, ref sErr, "SELECT ORIGINAL_F_NAME FROM FILE_INDEX WHERE FILE_ID = {0}", iFileId);
                    sDest = Path.Combine(sTarget, oDt.Rows[0][0].ToString());
                }
                File.Copy(sSource, sDest, iOverwrite != 0);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>Opens a local file.</summary>
        public void View(string sPath, ref string rsErr)
        {
            try
            {
                // Mono's shell start runs the file itself (a document is no program): on Unix xdg-open opens it
                using (Process.Start(Environment.OSVersion.Platform == PlatformID.Unix ? new ProcessStartInfo("xdg-open", "\"" + sPath + "\"") : new ProcessStartInfo(sPath) { UseShellExecute = true })) { }
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
            }
        }

        /// <summary>Opens a copy (under its original name, in the user's temp folder) of stored file iFileId. 1, or -1 with rsErr.</summary>
        public int View_File(int iFileId, ref string rsErr)
        {
            string sDir = Path.Combine(Path.GetTempPath(), "transmittal_view", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sDir);
            if (Copy(iFileId, sDir, ref rsErr, 1) != 1) return -1;
            rsErr = string.Empty;
            View(Directory.GetFiles(sDir)[0], ref rsErr);   // the new folder holds only the copy
            return rsErr.Length == 0 ? 1 : -1;
        }
    }
}
