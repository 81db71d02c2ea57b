using System;
using System.IO;
using Tools = Shared.Tools;

namespace Nucleus_GateWay
{
    /// <summary>Puts files into the vault folder (appSettings "VaultFolder").</summary>
    public class cFileManager
    {
        private Tools oTools;

        public cFileManager(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Copies a local file into the vault under a new name (yyyyMM\guid.ext); rsFileUrl gets its path relative to
        /// the vault (FILE_INDEX.VAULT_PATH holds it in full), riIsEncrypted 0 (files are stored as they are). Returns 1, or -1 with rsErr.
        /// </summary>
        public int UploadFile(string sLocalPath, ref string rsFileUrl, ref int riIsEncrypted, ref string rsErr, int iMode = -1, object oOption = null)
        {
            try
            {
                if (!File.Exists(sLocalPath)) throw new Exception("File " + sLocalPath + " does not exist.");
                string sRel = Path.Combine(DateTime.Now.ToString("yyyyMM"), Guid.NewGuid().ToString("N") + Path.GetExtension(sLocalPath));
                string sDest = Path.Combine(GateDb.Vault, sRel);
                Directory.CreateDirectory(Path.GetDirectoryName(sDest));
                File.Copy(sLocalPath, sDest);
                rsFileUrl = sRel;
                riIsEncrypted = 0;
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                oTools.ErrorLog(ex.ToString(), ex.Message, "UploadFile", "cFileManager", "Transmittal");
                return -1;
            }
        }
    }
}
