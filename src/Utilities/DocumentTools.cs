using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Shared;
using NDoc = Shared.NucleusEnumerators.Document;

namespace Utilities
{
    /// <summary>Stored files of documents and transmittals, their associations, PDF requests, personal folders and user lists.</summary>
    public class DocumentTools
    {
        public enum DocumentModificationType { UserRevChange = 1, AdditionalInformation = 2 }

        /// <summary>DOC_INFO_ASSO.ASSOCIATION_TYPE of a specter file.</summary>
        private const int SpecterAssociation = 4;
        private readonly Tools oTools;

        public DocumentTools(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>Puts a local file into the vault and registers it (FILE_INDEX); riFileId gets its id. 1, or -1 with the error.</summary>
        public int Add_File(ref int riFileId, string sLocalPath, ref string rsErr, NDoc.DocumentType eDocType)
        {
            Tools oT = oTools;
            string sVaultPath = string.Empty;
            int iEncrypted = 0;
            if (new Nucleus_GateWay.cFileManager(ref oT).UploadFile(sLocalPath, ref sVaultPath, ref iEncrypted, ref rsErr) != 1) return -1;
            return new Nucleus_GateWay.cDocument(ref oT).ManageFile(ref riFileId, Path.GetFileName(sLocalPath), sVaultPath, sLocalPath, 0, ref rsErr,
                Path.GetExtension(sLocalPath), eDocType, -1) == NucleusEnumerators.ReturnCode_Nucleus.Success ? 1 : -1;
        }

        /// <summary>Copies a stored file to rsPath (into it under the original name when rsPath is a folder). 1, or -1 with the error.</summary>
        public int Copy_File(int iFileId, ref string rsPath, ref string rsErr)
        {
            try
            {
                string sSource = StoredPath(iFileId, ref rsErr);
                if (sSource.Length == 0) return -1;
                if (Directory.Exists(rsPath)) rsPath = Path.Combine(rsPath, OriginalName(iFileId));
                File.Copy(sSource, rsPath, true);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>Opens a copy of a stored file with the program registered for its type. 1, or -1 with the error.</summary>
        public int View_File(int iFileId, ref string rsErr)
        {
            try
            {
                string sFolder = Path.Combine(oTools.LocalUserAppDataPath, "View");
                Directory.CreateDirectory(sFolder);
                string sPath = Path.Combine(sFolder, iFileId + "_" + OriginalName(iFileId));
                if (Copy_File(iFileId, ref sPath, ref rsErr) != 1) return -1;
                Tools oT = oTools;
                new FileManager.FileManager(ref oT).View(sPath, ref rsErr);
                return rsErr.Length == 0 ? 1 : -1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>Removes a stored file from the vault and from FILE_INDEX. 1, or -1 with the error.</summary>
        public int Remove_File(int iFileId, ref string rsErr)
        {
            try
            {
                string sPath = StoredPath(iFileId, ref rsErr);
                if (oTools.ExecuteP("DELETE FROM FILE_INDEX WHERE FILE_ID = @p0", ref rsErr, iFileId) != 1) return -1;
                if (sPath.Length > 0 && File.Exists(sPath)) File.Delete(sPath);
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>Name, extension and folder of a file path.</summary>
        public void GetOriginalFileName(string sPath, out string rsName, out string rsExtension, out string rsFolder)
        {
            rsName = Path.GetFileName(sPath);
            rsExtension = Path.GetExtension(sPath);
            rsFolder = Path.GetDirectoryName(sPath) ?? string.Empty;
        }

        /// <summary>Creates the IN and OUT work folders under the program folder. 1, or -1 with the error.</summary>
        public int PrepareFileFolders(ref string rsErr)
        {
            try
            {
                Directory.CreateDirectory(Path.Combine(Application.StartupPath, "IN"));
                Directory.CreateDirectory(Path.Combine(Application.StartupPath, "OUT"));
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>An empty association table (the columns Add_Associated stores). 1.</summary>
        public int Get_Associated(ref DataSet roDs, ref string rsErr)
        {
            roDs = new DataSet();
            DataTable oDt = roDs.Tables.Add("DOC_INFO_ASSO");
            foreach (string sCol in new string[] { "ASSOCIATION_TYPE", "LINK_OBJECT_ID", "LINK_OBJECT_REV_NO", "LINK_OBJECT_VER_NO", "RUN_ID", "ROUTING_ID", "ROUTING_SUB_ID" })
                oDt.Columns.Add(sCol, typeof(int));
            oDt.Columns.Add("LINK_OBJECT_TYPE", typeof(string));
            oDt.Columns.Add("DESCRIPTION", typeof(string));
            return 1;
        }

        /// <summary>Stores the file and links it to each row's object (DOC_INFO_ASSO). 1, or -1 with the error.</summary>
        public int Add_Associated(string sFilePath, ref DataSet roDs, ref string rsErr)
        {
            int iFileId = 0;
            if (Add_File(ref iFileId, sFilePath, ref rsErr, NDoc.DocumentType.TransmittalAttachment) != 1) return -1;
            foreach (DataRow oDr in roDs.Tables[0].Rows)
            {
                if (oTools.ExecuteP("INSERT INTO DOC_INFO_ASSO (ASSOCIATION_TYPE, FILE_ID, LINK_OBJECT_ID, LINK_OBJECT_INT_REV_NO, LINK_OBJECT_VER_NO, LINK_OBJECT_TYPE, DESCRIPTION, RUN_ID, ROUTING_ID, ROUTING_SUB_ID)"
                    + " VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)", ref rsErr, oDr["ASSOCIATION_TYPE"], iFileId, oDr["LINK_OBJECT_ID"], oDr["LINK_OBJECT_REV_NO"],
                    oDr["LINK_OBJECT_VER_NO"], oDr["LINK_OBJECT_TYPE"], oDr["DESCRIPTION"], oDr["RUN_ID"], oDr["ROUTING_ID"], oDr["ROUTING_SUB_ID"]) != 1) return -1;
            }
            return 1;
        }

        /// <summary>
        /// Specter settings of a document revision: table 0 SPECTER_DISPOSITION (CONFIG_DOC), table 1 the specter files
        /// (FILE_ID, ORIGINAL_F_NAME) associated with the revision (and version when given). 1, or -1 with the error.
        /// </summary>
        public int Get_SpecterFileConfiguration(int iDocId, int iRevNo, int iVersionNo, ref DataSet roDs, ref string rsErr)
        {
            return SpecterFiles(iDocId, iRevNo, iVersionNo, ref roDs, ref rsErr);
        }

        public int Get_SpecterFileConfiguration(int iDocId, int iRevNo, ref DataSet roDs, ref string rsErr)
        {
            return SpecterFiles(iDocId, iRevNo, null, ref roDs, ref rsErr);
        }

        private int SpecterFiles(int iDocId, int iRevNo, object oVersionNo, ref DataSet roDs, ref string rsErr)
        {
            DataSet oDsConfig = null, oDsFiles = null;
            if (oTools.GetDataP("SELECT ISNULL(SPECTER_DISPOSITION, 0) AS SPECTER_DISPOSITION FROM CONFIG_DOC", ref oDsConfig, ref rsErr) != 1) return -1;
            if (oTools.GetDataP("SELECT A.FILE_ID, F.ORIGINAL_F_NAME FROM DOC_INFO_ASSO A INNER JOIN FILE_INDEX F ON F.FILE_ID = A.FILE_ID WHERE A.ASSOCIATION_TYPE = @p0"
                + " AND A.LINK_OBJECT_ID = @p1 AND A.LINK_OBJECT_INT_REV_NO = @p2" + (oVersionNo == null ? "" : " AND A.LINK_OBJECT_VER_NO = @p3"),
                ref oDsFiles, ref rsErr, oVersionNo == null ? new object[] { SpecterAssociation, iDocId, iRevNo } : new object[] { SpecterAssociation, iDocId, iRevNo, oVersionNo }) != 1) return -1;
            roDs = new DataSet();
            roDs.Tables.Add(oDsConfig.Tables[0].Copy());
            DataTable oDtFiles = oDsFiles.Tables[0].Copy();
            oDtFiles.TableName = "SPECTER_FILES";
            roDs.Tables.Add(oDtFiles);
            return 1;
        }

        /// <summary>Records the user's stamp on a stored file (FILE_STAMP); roDsStamp gets the stamps of the file. 1, or -1 with the error.</summary>
        public int AffixStamp(int iFileId, ref DataSet roDsStamp, ref string rsErr)
        {
            if (oTools.ExecuteP("INSERT INTO FILE_STAMP (FILE_ID, STAMPED_BY, STAMPED_ON) VALUES (@p0, @p1, @p2)", ref rsErr, iFileId, oTools.LoginName, DateTime.Now) != 1) return -1;
            return oTools.GetDataP("SELECT FILE_ID, STAMPED_BY, STAMPED_ON FROM FILE_STAMP WHERE FILE_ID = @p0 ORDER BY STAMPED_ON", ref roDsStamp, ref rsErr, iFileId);
        }

        /// <summary>Puts an object into the user's personal folder (created when missing). 1 (rsMsg says where), 0 when it is there already, -1 on error.</summary>
        public int SendToPersonalFolder(int iObjectId, int iObjectType, ref string rsMsg)
        {
            DataSet oDs = null;
            if (oTools.GetDataP("SELECT MIN(FOLDER_ID) FROM PERSONAL_FOLDER WHERE LOGIN_NAME = @p0", ref oDs, ref rsMsg, oTools.LoginName) != 1) return -1;
            if (oDs.Tables[0].Rows[0][0] == DBNull.Value)
            {
                if (oTools.ExecuteP("INSERT INTO PERSONAL_FOLDER (LOGIN_NAME, FOLDER_NAME) VALUES (@p0, @p1)", ref rsMsg, oTools.LoginName, "Personal") != 1) return -1;
                return SendToPersonalFolder(iObjectId, iObjectType, ref rsMsg);
            }
            int iFolderId = Convert.ToInt32(oDs.Tables[0].Rows[0][0]);
            int iRet = AddToFolder(iFolderId, iObjectId, iObjectType, ref rsMsg);
            if (iRet == 1) rsMsg = "Sent to your personal folder.";
            else if (iRet == 0) rsMsg = "It is already in your personal folder.";
            return iRet;
        }

        /// <summary>Links a transmittal to the personal folder it was created from. 1, 0 when linked already, -1 with the error.</summary>
        public int UpdateInPersonalFolder(int iFolderId, int iTransId, ref string rsMsg)
        {
            return AddToFolder(iFolderId, iTransId, (int)Enumerators.Objects.TRANSMITTAL, ref rsMsg);
        }

        private int AddToFolder(int iFolderId, int iObjectId, int iObjectType, ref string rsMsg)
        {
            DataSet oDs = null;
            if (oTools.GetDataP("SELECT COUNT(*) FROM PERSONAL_FOLDER_OBJECTS WHERE FOLDER_ID = @p0 AND OBJECT_ID = @p1 AND OBJECT_TYPE = @p2", ref oDs, ref rsMsg, iFolderId, iObjectId, iObjectType) != 1) return -1;
            if (oTools.ConvertToInt(oDs.Tables[0].Rows[0][0].ToString()) > 0) return 0;
            return oTools.ExecuteP("INSERT INTO PERSONAL_FOLDER_OBJECTS (FOLDER_ID, OBJECT_ID, OBJECT_TYPE, ADDED_BY, ADDED_ON) VALUES (@p0, @p1, @p2, @p3, @p4)",
                ref rsMsg, iFolderId, iObjectId, iObjectType, oTools.LoginName, DateTime.Now);
        }

        /// <summary>1 when PDF conversion is switched on (SYS_CONFIG.PDF_CONVERSION_ENABLED), 0 when not, -1 on error.</summary>
        public int CheckPDFConversionInstance(Enumerators.PDFGenerationInstances eInstance, ref string rsErr)
        {
            DataSet oDs = null;
            if (oTools.GetDataP("SELECT ISNULL(PDF_CONVERSION_ENABLED, 0) FROM SYS_CONFIG", ref oDs, ref rsErr) != 1) return -1;
            return oDs.Tables[0].Rows.Count > 0 && oTools.ConvertToInt(oDs.Tables[0].Rows[0][0].ToString()) == 1 ? 1 : 0;
        }

        /// <summary>
        /// Queues a PDF conversion (PDF_CONVERSION_REQUEST, STATUS 0) for each row of table 0: the file DOC_FILE_PATH, or the
        /// stored FILE_ID; the object is the transmittal (OBJECT_TYPE 13 as frmTransmittal.PdfConversion.cs reads it), else the row's IDOC_ID. QUEUE_ID and OUTPUT_PDF_PATH are set on the
        /// rows, roDsOut gets the rows queued. 1, or -1 with the error.
        /// </summary>
        public int RaisePDFRequest(ref DataSet roDs, ref DataSet roDsOut, int iType, int iTransId, ref string rsErr)
        {
            try
            {
                DataTable oDt = roDs.Tables[0];
                foreach (string sCol in new string[] { "QUEUE_ID", "OUTPUT_PDF_PATH" })
                    if (!oDt.Columns.Contains(sCol)) oDt.Columns.Add(sCol, sCol == "QUEUE_ID" ? typeof(int) : typeof(string));
                foreach (DataRow oDr in oDt.Rows)
                {
                    string sPath = oDt.Columns.Contains("DOC_FILE_PATH") ? oDr["DOC_FILE_PATH"].ToString() : string.Empty;
                    if (sPath.Length == 0 && oDt.Columns.Contains("FILE_ID")) sPath = StoredPath(oTools.ConvertToInt(oDr["FILE_ID"].ToString()), ref rsErr);
                    if (sPath.Length == 0) throw new Exception("No file to convert." + rsErr);
                    int iDocId = oDt.Columns.Contains("IDOC_ID") ? oTools.ConvertToInt(oDr["IDOC_ID"].ToString()) : 0;
                    int iQueueId = 0;
                    if (oTools.GetNextID("NEXT_PDF_QUEUE_ID", "SYS_COUNTERS", ref iQueueId, ref rsErr) != 1) return -1;
                    string sPdf = Path.ChangeExtension(sPath, ".pdf");
                    if (oTools.ExecuteP("INSERT INTO PDF_CONVERSION_REQUEST (QUEUE_ID, OBJECT_ID, OBJECT_TYPE, OBJECT_ASSO_TYPE, PS_FILE_PATH, OUTPUT_PDF_PATH, STATUS, PRIORITY, REQUESTED_BY, REQUESTED_ON)"
                        + " VALUES (@p0, @p1, @p2, @p3, @p4, @p5, 0, '1', @p6, @p7)", ref rsErr, iQueueId, iTransId > 0 ? iTransId : iDocId,
                        iTransId > 0 ? 13 : (int)NucleusEnumerators.Nucleus_Objects.DOCUMENT, iType.ToString(), sPath, sPdf, oTools.LoginName, DateTime.Now) != 1) return -1;
                    oDr["QUEUE_ID"] = iQueueId;
                    oDr["OUTPUT_PDF_PATH"] = sPdf;
                }
                roDsOut = new DataSet();
                roDsOut.Tables.Add(oDt.Copy());
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>After a release, queues a PDF conversion of the stored file of each document of the transmittal (when conversion is on).</summary>
        public void SetQueueRequestForTransmittalDoc(int iTransId)
        {
            string sErr = string.Empty;
            DataSet oDs = null;
            if (CheckPDFConversionInstance(Enumerators.PDFGenerationInstances.ALL, ref sErr) != 1) return;
            if (oTools.GetDataP("SELECT TDD.IDOC_ID, DI.FILE_ID FROM TRANS_DOC_DET TDD INNER JOIN DOC_INFO DI ON DI.IDOC_ID = TDD.IDOC_ID WHERE TDD.TRANS_ID = @p0 AND DI.FILE_ID IS NOT NULL",
                ref oDs, ref sErr, iTransId) != 1 || oDs.Tables[0].Rows.Count == 0) return;
            DataSet oDsOut = null;
            if (RaisePDFRequest(ref oDs, ref oDsOut, 0, iTransId, ref sErr) != 1) oTools.ErrorLog(sErr, sErr, "SetQueueRequestForTransmittalDoc", "DocumentTools", "Utilities");
        }

        /// <summary>
        /// Tells the user that the parts linked to the released documents (table 0, PART_ID) are released with them and
        /// asks whether to go on; rbRelease gets the answer. 1.
        /// </summary>
        public int ShowMessageOnPartRelease(DataSet oDsParts, ref bool rbRelease, ref string rsErr)
        {
            List<string> lstParts = new List<string>();
            foreach (DataRow oDr in oDsParts.Tables[0].Rows) if (!lstParts.Contains(oDr["PART_ID"].ToString())) lstParts.Add(oDr["PART_ID"].ToString());
            rbRelease = MessageBox.Show("The documents are linked to " + lstParts.Count + " part(s) (" + string.Join(", ", lstParts.ToArray()) + ") that are released with them. Release the parts too?",
                oTools.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
            return 1;
        }

        /// <summary>Enabled users: LOGIN_ID, LOGIN_NAME, USER_NAME, DISPLAY_NAME ("login(name)"), EXT_MAIL_ID.</summary>
        public void LoadActiveUser(ref DataSet roDs)
        {
            string sErr = string.Empty;
            oTools.GetData(oTools.Native, new string[] { "*,SELECT LOGIN_ID, LOGIN_NAME, USER_NAME, LOGIN_NAME + '(' + ISNULL(USER_NAME, '') + ')' AS DISPLAY_NAME, EXT_MAIL_ID"
                + " FROM USER_MSTR WHERE ISNULL(USERDISABLED, 0) = 0 ORDER BY LOGIN_NAME" }, ref roDs, ref sErr);
        }

        public void LoadActiveUsers(ref DataSet roDs)
        {
            LoadActiveUser(ref roDs);
        }

        /// <summary>One row per enabled user and group: ID, LOGIN_NAME, USER_NAME, DISPLAY_NAME, USER_GROUP_DESC ("+group").</summary>
        public void LoadActiveGroupUser(ref DataSet roDs)
        {
            string sErr = string.Empty;
            oTools.GetData(oTools.Native, new string[] { "*,SELECT DISTINCT USER_MSTR.LOGIN_ID ID, USER_MSTR.LOGIN_NAME, USER_MSTR.USER_NAME, USER_MSTR.LOGIN_NAME + '(' + USER_MSTR.USER_NAME + ')' AS DISPLAY_NAME,"
                + " '+' + UGM.GROUP_DESC AS USER_GROUP_DESC FROM USER_MSTR INNER JOIN USERS_IN_GROUP UIG ON UIG.LOGIN_NAME = USER_MSTR.LOGIN_NAME"
                + " INNER JOIN USER_GROUP_MSTR UGM ON UGM.GROUP_CODE = UIG.GROUP_CODE WHERE USER_MSTR.USERDISABLED = 0 ORDER BY USER_GROUP_DESC" }, ref roDs, ref sErr);
        }

        /// <summary>
        /// Mails the creator of a document that it needs a new revision (UserRevChange) or more information
        /// (AdditionalInformation), through the mail gateway. 1, or -1 with the error.
        /// </summary>
        public int SendMailForDocumentModification(int iDocId, DocumentModificationType eType, bool bShowMessage, ref string rsErr)
        {
            DataSet oDs = null;
            if (oTools.GetDataP("SELECT DOC_NO, CREATED_BY FROM DOC_INFO WHERE IDOC_ID = @p0", ref oDs, ref rsErr, iDocId) != 1) return -1;
            if (oDs.Tables[0].Rows.Count == 0 || oDs.Tables[0].Rows[0]["CREATED_BY"].ToString().Length == 0) return 1;
            DataRow oDoc = oDs.Tables[0].Rows[0];
            string sSubject = "Document " + oDoc["DOC_NO"] + (eType == DocumentModificationType.UserRevChange ? ": a new revision is required" : ": additional information is required");
            string sBody = "The document " + oDoc["DOC_NO"] + " was released on a transmittal by " + oTools.UserName + " and "
                + (eType == DocumentModificationType.UserRevChange ? "needs a new revision." : "needs additional information.");
            int iRet = MailTools.SendToLogins(oTools, new string[] { oDoc["CREATED_BY"].ToString() }, new string[0], sSubject, sBody, iDocId, (int)NucleusEnumerators.Nucleus_Objects.DOCUMENT, ref rsErr);
            if (iRet == 1 && bShowMessage) MessageBox.Show("Mail sent to " + oDoc["CREATED_BY"] + ".", oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return iRet;
        }

        private string StoredPath(int iFileId, ref string rsErr)
        {
            Tools oT = oTools;
            return Nucleus_GateWay.GateDb.FilePath(oT, iFileId, ref rsErr);
        }

        private string OriginalName(int iFileId)
        {
            DataSet oDs = null;
            string sErr = string.Empty;
            if (oTools.GetDataP("SELECT ORIGINAL_F_NAME FROM FILE_INDEX WHERE FILE_ID = @p0", ref oDs, ref sErr, iFileId) != 1 || oDs.Tables[0].Rows.Count == 0) return "file" + iFileId;
            return Path.GetFileName(oDs.Tables[0].Rows[0][0].ToString());
        }
    }
}
