using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Windows.Forms;

namespace Shared
{
    /// <summary>
    /// Session of the signed-in user (login from the "LoginName" setting, user data from USER_MSTR), messages,
    /// logs, settings (SYS_CONFIG) and file checks. The data members are in Tools.Data.cs.
    /// </summary>
    public partial class Tools
    {
        public enum FunctionErrorMessages { M_1900012 = 1900012 }
        public enum OrganizationTypes { TRANSMITTAL = 23 }
        public enum DistributionOptionKeys { TransAndDoc = 1 }
        public enum TranReportType { SingleTransmittal = 1 }
        /// <summary>CC column of the mail recipients: 0 is a To recipient.</summary>
        public enum MailRecepientType { To = 0 }
        /// <summary>STATUS of a PDF conversion request: 0 waiting, 1 in process, 2 done, 3 failed.</summary>
        public enum PdfConversion { ProcessFailed = 3 }
        public enum TransmittalDocActions { Release = 1, Delete = 2 }
        /// <summary>Transmittal state of the release check (TRANS_STATUS 0 is not yet released).</summary>
        public enum TransmittalStatusID { NotYetReleased = 0, Cancelled = 4, Cancelling = 5 }
        /// <summary>Columns of SYS_CONFIG read by get_SysConfigData.</summary>
        public enum SysConfig_FieldName { FILES_RECENTLYOPENLIST }

        /// <summary>Genealogy rows shared by the windows of the session.</summary>
        public static DataSet oDsGenealogy;
        /// <summary>Body of the transmittal mail being sent.</summary>
        public static string sTransmittalMessage = string.Empty;

        public string LoginName = string.Empty;
        public string UserName = string.Empty;
        public string SloginID = string.Empty;
        public int ServerID;
        public int iTransmittalType;
        public string DOC_OPERATION = string.Empty;
        public string[] AttachmentPathforSMTPmail = new string[0];
        public bool bIsSendExternalOutlookMAilSuccess;
        public object[,,] objIconArray;
        public ArrayList objAListIcon = new ArrayList();
        public TransmittalDocValidator oIShowObj;
        private Form oMsgForm;

        public Tools()
        {
            string sErr = string.Empty;
            InitData();
            oIShowObj = new TransmittalDocValidator(this);
            LoginName = ConfigurationManager.AppSettings["LoginName"] ?? string.Empty;
            DataSet oDs = null;
            if (GetDataP("SELECT LOGIN_ID, USER_NAME, SERVER_ID FROM USER_MSTR WHERE LOGIN_NAME = @p0", ref oDs, ref sErr, LoginName) != 1)
                ErrorLog(sErr, sErr, "Tools", "Tools", "Shared");
            else if (oDs.Tables[0].Rows.Count > 0)
            {
                DataRow oDr = oDs.Tables[0].Rows[0];
                SloginID = oDr["LOGIN_ID"].ToString();
                UserName = oDr["USER_NAME"].ToString();
                ServerID = ConvertToInt(oDr["SERVER_ID"].ToString());
            }
        }

        public string ApplicationName { get { return "Transmittal"; } }
        public string sLogin_ID { get { return SloginID; } }
        public int LogOnServerID { get { return ServerID; } }

        /// <summary>Date and time pattern of the user's culture.</summary>
        public string sLocalDateTimeFormat
        {
            get { DateTimeFormatInfo oF = CultureInfo.CurrentCulture.DateTimeFormat; return oF.ShortDatePattern + " " + oF.LongTimePattern; }
        }

        /// <summary>Per-user folder of the program (cache, logs, layouts), created on first use.</summary>
        public string LocalUserAppDataPath
        {
            get
            {
                string sPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ApplicationName);
                Directory.CreateDirectory(sPath);
                return sPath;
            }
        }

        /// <summary>Text of a numbered message: the text given.</summary>
        public string GetMessage(string sText, int iMessageNo, bool bUserMessage = true)
        {
            return sText;
        }

        /// <summary>Appends an error to ErrorLog.txt in the user folder.</summary>
        public void ErrorLog(string sDetail, string sMessage, string sMethod, string sForm, string sModule)
        {
            try
            {
                File.AppendAllText(Path.Combine(LocalUserAppDataPath, "ErrorLog.txt"), string.Format("{0:yyyy-MM-dd HH:mm:ss}\t{1}\t{2}.{3}.{4}\t{5}\r\n{6}\r\n",
                    DateTime.Now, LoginName, sModule, sForm, sMethod, sMessage, sDetail));
            }
            catch
            {
            }
        }

        /// <summary>Records a user action on an object in ACTIVITY_LOG.</summary>
        public void WriteLog(Enumerators.LogOperations eOperation, Enumerators.Objects eObject, int iObjectId, int iRefId1, int iRefId2, string sDescription, string sValue, ref string rsErr)
        {
            ExecuteP("INSERT INTO ACTIVITY_LOG (LOGIN_NAME, OPERATION, OBJECT_TYPE, OBJECT_ID, REF_ID1, REF_ID2, DESCRIPTION, OBJECT_VALUE, LOGGED_ON) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)",
                ref rsErr, LoginName, eOperation.ToString(), (int)eObject, iObjectId, iRefId1, iRefId2, sDescription, sValue, DateTime.Now);
        }

        /// <summary>Stores an opened object in RECENT_ITEMS, the recent list of the user across modules.</summary>
        public void saveRecentItems(int iObjectId, int iObjectType, int iModuleId, string sObjectNo, string sObjectPath, string sLoginName, ref string rsErr)
        {
            ExecuteP("INSERT INTO RECENT_ITEMS (LOGIN_NAME, OBJECT_ID, OBJECT_TYPE, MODULE_ID, OBJECT_NO, OBJECT_PATH, OPENED_ON) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                ref rsErr, sLoginName, iObjectId, iObjectType, iModuleId, sObjectNo, sObjectPath, DateTime.Now);
        }

        /// <summary>Value of a SYS_CONFIG column (null when there is no row).</summary>
        public object get_SysConfigData(SysConfig_FieldName eField)
        {
            DataSet oDs = null;
            string sErr = string.Empty;
            if (GetDataP("SELECT " + eField + " FROM SYS_CONFIG", ref oDs, ref sErr) != 1) throw new Exception(sErr);
            return oDs.Tables[0].Rows.Count > 0 ? oDs.Tables[0].Rows[0][0] : null;
        }

        /// <summary>Integer value of a text; 0 when it is empty or not a number (a decimal is truncated).</summary>
        public int ConvertToInt(string sValue)
        {
            int iValue;
            double dValue;
            if (int.TryParse(sValue, out iValue)) return iValue;
            if (double.TryParse(sValue, NumberStyles.Any, CultureInfo.InvariantCulture, out dValue) && Math.Abs(dValue) < int.MaxValue) return (int)dValue;
            return 0;
        }

        /// <summary>Shows a wait message until Msg() is called.</summary>
        public void Msg(string sText)
        {
            Msg();
            oMsgForm = new Form { FormBorderStyle = FormBorderStyle.FixedSingle, ControlBox = false, StartPosition = FormStartPosition.CenterScreen, Size = new Size(320, 80), TopMost = true, ShowInTaskbar = false, Text = ApplicationName };
            oMsgForm.Controls.Add(new Label { Text = sText, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            oMsgForm.Show();
            oMsgForm.Refresh();
        }

        /// <summary>Closes the wait message.</summary>
        public void Msg()
        {
            if (oMsgForm == null) return;
            oMsgForm.Close();
            oMsgForm.Dispose();
            oMsgForm = null;
        }

        /// <summary>Applies the texts of the form's resources for the user's UI culture, when that culture has them (the designed texts are the neutral ones).</summary>
        public void Localize(Form oForm, Enumerators.FormID eFormId)
        {
            if (CultureInfo.CurrentUICulture.Equals(CultureInfo.InvariantCulture)) return;
            try
            {
                ResourceSet oSet = new ComponentResourceManager(oForm.GetType()).GetResourceSet(CultureInfo.CurrentUICulture, true, false);
                if (oSet == null) return;
                string sText = oSet.GetString("$this.Text");
                if (sText != null) oForm.Text = sText;
                Localize(oForm.Controls, oSet);
            }
            catch (MissingManifestResourceException)
            {
            }
        }

        private void Localize(Control.ControlCollection oControls, ResourceSet oSet)
        {
            foreach (Control oCtl in oControls)
            {
                string sText = oSet.GetString(oCtl.Name + ".Text");
                if (sText != null) oCtl.Text = sText;
                Localize(oCtl.Controls, oSet);
            }
        }

        /// <summary>Disposes the suite's controls and components of a closing form.</summary>
        public void DisposeDevExpressObjects(Form oForm)
        {
            ArrayList oList = new ArrayList();
            CollectSuiteObjects(oForm.Controls, oList);
            foreach (System.Reflection.FieldInfo oField in oForm.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
            {
                object oValue = oField.GetValue(oForm);
                if (oValue is IComponent && IsSuiteType(oValue) && !oList.Contains(oValue)) oList.Add(oValue);
            }
            foreach (IDisposable oItem in oList)
            {
                try { oItem.Dispose(); } catch { }
            }
        }

        private static bool IsSuiteType(object o)
        {
            return (o.GetType().Namespace ?? string.Empty).StartsWith("DevExpress");
        }

        private static void CollectSuiteObjects(Control.ControlCollection oControls, ArrayList oList)
        {
            foreach (Control oCtl in oControls)
            {
                if (IsSuiteType(oCtl)) oList.Add(oCtl);
                else CollectSuiteObjects(oCtl.Controls, oList);
            }
        }

        /// <summary>
        /// Checks the FILE_TYPE (".EXT") rows of table FILE_TYPES against SYS_CONFIG.RESTRICTED_FILE_TYPES (a ";" list).
        /// Returns -1 when a file is restricted (rsRestricted lists the types, ERROR/ERROR_INDEX are set when present,
        /// and the message is shown unless bSilent), 1 otherwise, -1 on error.
        /// </summary>
        public int GetRestrictedFileTypes(DataSet oDsFiles, ref string rsRestricted, bool bSilent)
        {
            DataSet oDs = null;
            string sErr = string.Empty;
            try
            {
                if (GetDataP("SELECT RESTRICTED_FILE_TYPES FROM SYS_CONFIG", ref oDs, ref sErr) != 1) throw new Exception(sErr);
                string sList = oDs.Tables[0].Rows.Count > 0 ? oDs.Tables[0].Rows[0][0].ToString().ToUpper() : string.Empty;
                ArrayList oRestricted = new ArrayList();
                foreach (string s in sList.Split(new char[] { ';', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    oRestricted.Add(s.StartsWith(".") ? s : "." + s);
                rsRestricted = string.Empty;
                DataTable oDt = oDsFiles.Tables["FILE_TYPES"];
                foreach (DataRow oDr in oDt.Rows)
                {
                    string sType = oDr["FILE_TYPE"].ToString().ToUpper();
                    if (!oRestricted.Contains(sType)) continue;
                    if (!(";" + rsRestricted + ";").Contains(";" + sType + ";")) rsRestricted += (rsRestricted.Length > 0 ? ";" : "") + sType;
                    if (oDt.Columns.Contains("ERROR")) oDr["ERROR"] = "File type " + sType + " is not allowed.";
                    if (oDt.Columns.Contains("ERROR_INDEX")) oDr["ERROR_INDEX"] = 1;
                }
                if (rsRestricted.Length == 0) return 1;
                if (!bSilent) MessageBox.Show("These file types are not allowed: " + rsRestricted, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return -1;
            }
            catch (Exception ex)
            {
                rsRestricted = ex.Message;
                ErrorLog(ex.ToString(), ex.Message, "GetRestrictedFileTypes", "Tools", "Shared");
                return -1;
            }
        }

        /// <summary>1 when the size is within SYS_CONFIG.MAX_FILE_SIZE_MB (no value: no limit), -1 with the message otherwise.</summary>
        public int CheckFileSizeExceedsAllowedSize(long lFileSize, bool bShowMessage, ref string rsErr)
        {
            DataSet oDs = null;
            try
            {
                if (GetDataP("SELECT MAX_FILE_SIZE_MB FROM SYS_CONFIG", ref oDs, ref rsErr) != 1) return -1;
                double dMaxMb = 0;
                if (oDs.Tables[0].Rows.Count > 0 && oDs.Tables[0].Rows[0][0] != DBNull.Value) dMaxMb = Convert.ToDouble(oDs.Tables[0].Rows[0][0]);
                if (dMaxMb <= 0 || lFileSize <= dMaxMb * 1024 * 1024) return 1;
                rsErr = "The file is larger than the allowed size of " + dMaxMb.ToString(CultureInfo.InvariantCulture) + " MB.";
                if (bShowMessage) MessageBox.Show(rsErr, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return -1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>Size of a file, or of all files under a folder; a relative path is taken under the vault folder.</summary>
        public int GetFileSizes(string sPath, ref long rlSize, ref string rsErr)
        {
            try
            {
                if (!Path.IsPathRooted(sPath))
                {
                    string sVault = ConfigurationManager.AppSettings["VaultFolder"] ?? string.Empty;
                    if (sVault.StartsWith("~")) sVault = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + sVault.Substring(1);
                    sPath = Path.Combine(sVault, sPath.TrimStart('\\', '/'));
                }
                if (File.Exists(sPath))
                    rlSize = new FileInfo(sPath).Length;
                else if (Directory.Exists(sPath))
                {
                    rlSize = 0;
                    foreach (string sFile in Directory.GetFiles(sPath, "*", SearchOption.AllDirectories)) rlSize += new FileInfo(sFile).Length;
                }
                else
                {
                    rsErr = "File not found: " + sPath;
                    return -1;
                }
                return 1;
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// Icons of the known file types: objIconArray[0, i, 1] is the type (".PDF"), [0, i, 2] its icon, objAListIcon
        /// the types in the same order. The image list is emptied and set up for them (16 x 16, 32 bit); the caller adds them.
        /// </summary>
        public void LoadFilesIcons(ImageList oImageList)
        {
            string[] saTypes = { ".PDF", ".DOC", ".DOCX", ".XLS", ".XLSX", ".PPT", ".PPTX", ".TXT", ".RTF", ".MSG", ".DWG", ".DXF", ".TIF", ".JPG", ".PNG", ".ZIP", ".XML", ".HTM" };
            string sFolder = Path.Combine(LocalUserAppDataPath, "Icons");
            Directory.CreateDirectory(sFolder);
            if (oImageList != null)
            {
                oImageList.Images.Clear();
                oImageList.ImageSize = new Size(16, 16);
                oImageList.ColorDepth = ColorDepth.Depth32Bit;
            }
            objIconArray = new object[1, saTypes.Length, 3];
            objAListIcon = new ArrayList();
            for (int i = 0; i < saTypes.Length; i++)
            {
                Icon oIcon = SystemIcons.Application;
                try
                {
                    string sFile = Path.Combine(sFolder, "file" + saTypes[i].ToLower());
                    if (!File.Exists(sFile)) File.WriteAllBytes(sFile, new byte[0]);
                    oIcon = Icon.ExtractAssociatedIcon(sFile) ?? oIcon;
                }
                catch
                {
                }
                objIconArray[0, i, 0] = i;
                objIconArray[0, i, 1] = saTypes[i];
                objIconArray[0, i, 2] = oIcon;
                objAListIcon.Add(saTypes[i]);
            }
        }

        /// <summary>Rows of a query whose values are passed as parameters @p0, @p1 ...; 1 or -1.</summary>
        internal int GetDataP(string sSql, ref DataSet roDs, ref string rsErr, params object[] aoValues)
        {
            return GetData(Native, new[] { "*," + sSql }, new[] { aoValues }, ref roDs, ref rsErr);
        }

        /// <summary>Executes a statement whose values are passed as parameters @p0, @p1 ...; 1 or -1.</summary>
        internal int ExecuteP(string sSql, ref string rsErr, params object[] aoValues)
        {
            string[] saResult = null;
            return ExecuteSQL(Native, new[] { sSql }, new[] { aoValues }, ref saResult, ref rsErr);
        }
    }
}
