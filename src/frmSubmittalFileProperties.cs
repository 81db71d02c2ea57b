/*
 * A dialog for choosing a submittal document type, which hands the chosen ID and name back to the
 * caller through two read-only properties. The "..." button runs a search and copies the first
 * returned row into the fields and the text box, keeping the ID in the text box Tag. OK reads the
 * text and Tag back into the fields. If the checkbox is ticked, OK also writes the ID into an XML
 * config file, whose location depends on the plug-in flags. Cancel clears the fields and the text
 * box.
 */
using System;
using System.Windows.Forms;

using Shared;

using WMsg;

namespace Transmittal
{
    public partial class frmSubmittalFileProperties : Form
    {

        #region Global Variables
          
        /// <summary>
        /// Passed by ref to the search object. The parameterless constructor leaves it null.
        /// </summary>
        Shared.Tools oTools = null;
        
        /// <summary>
        /// Stays null until a type is picked or OK is pressed, and is read through DOC_TYPE_ID
        /// after the dialog closes.
        /// </summary>
        int? iDOC_TYPE_ID = null;
        string sDOC_TYPE = string.Empty;

        /// <summary>
        /// Kept across clicks. Get_SubmittalDocType fills it by ref each time the "..." button is
        /// used.
        /// </summary>
        System.Data.DataSet oDsSelectDocType = new System.Data.DataSet();
        string sErr = string.Empty;
        /// <summary>
        /// When this equals 1, btnOk_Click takes the config folder from the registry. If the
        /// Outlook flag is also 1, sPlugInConfigpath replaces the whole file path.
        /// </summary>
        int isCalledFromPlugIn = 0;
        int isCalledFromPlugInOutlook = 0;
        string sPlugInConfigpath = string.Empty;

        #endregion

        #region Public Proerties

        public int? DOC_TYPE_ID
        {
            get { return iDOC_TYPE_ID; }
        }

        public string DOC_TYPE
        {
            get { return sDOC_TYPE; }
        }

        #endregion
        #region CTor

        public frmSubmittalFileProperties()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Overrides the "&amp;Ok" caption set by InitializeComponent.
        /// </summary>
        public frmSubmittalFileProperties(ref Shared.Tools roTools)
        {
            InitializeComponent();
            oTools = roTools;
            btnOk.Text = "&OK";
        }

        #endregion

        private void btnDocumentType_Click(object sender, EventArgs e)
        {

            Search.CommomSearch oCommonSearch = new Search.CommomSearch(ref oTools);

            try
            {
                oCommonSearch = new Search.CommomSearch(ref oTools);


                // The selection is taken only when the search reports a count above zero. Only row
                // 0 is used, so with several rows the rest are ignored.
                if (oCommonSearch.Get_SubmittalDocType(ref oDsSelectDocType, ref sErr) > 0)
                {
                    if (oDsSelectDocType != null)
                    {
                        if (oDsSelectDocType.Tables.Count > 0)
                        {
                            if (oDsSelectDocType.Tables[0].Rows.Count > 0)
                            {
                                // A non-numeric DOC_TYPE_ID throws here and the empty catch
                                // swallows it, so the previous selection stays in place.
                                iDOC_TYPE_ID = Convert.ToInt32(oDsSelectDocType.Tables[0].Rows[0]["DOC_TYPE_ID"].ToString());
                                sDOC_TYPE = oDsSelectDocType.Tables[0].Rows[0]["DOC_TYPE"].ToString();
                                txtDocumentType.Text = sDOC_TYPE;
                                txtDocumentType.Tag = iDOC_TYPE_ID;
                            }
                        }
                    }
                }

            }
            catch (Exception oExcep)
            {
            }
        }


        private void btnOk_Click(object sender, EventArgs e)
        {
            try 
            {
                sDOC_TYPE = txtDocumentType.Text.ToString();
                // Convert.ToInt32(null) returns 0, so pressing OK with nothing picked gives an ID
                // of 0 rather than null.
                iDOC_TYPE_ID = Convert.ToInt32(txtDocumentType.Tag);

                if (chkDonotShow.Checked)
                {
                    string sPath = string.Empty;
                    string sErr = string.Empty;

                    string sValue = string.Empty;

                    try
                    {                        
                        //Value
                        if (txtDocumentType.Tag == null)
                        {
                            // Matches the 0 that Convert gives above for a missing Tag.
                            sValue = "0";
                        }
                        else
                        {
                            sValue = txtDocumentType.Tag.ToString();
                        }


                        sPath = System.Windows.Forms.Application.StartupPath;
                        int iError;

                        if (isCalledFromPlugIn == 1)
                        {
                            iError = GetRegistryPath(ref sPath, ref sErr);

                            if (iError != 1)
                            {
                                throw new Exception(sErr);
                            }
                        }

                        // Adds a trailing separator before the file name. For example, "C:\App"
                        // becomes "C:\App\WrenchConfig.xml". A null or empty path throws instead,
                        // so the inner catch skips the write but the dialog still closes.
                        if (!sPath[sPath.Length - 1].ToString().Equals(@"\"))
                        {
                            sPath = sPath + @"\";
                        }

                        sPath = sPath + "WrenchConfig.xml";

                        if (isCalledFromPlugIn == 1)
                        {
                            if (isCalledFromPlugInOutlook == 1)
                            {
                                sPath = sPlugInConfigpath;
                            }
                        }

                        iError = Shared.Manager.WriteData("DOC_SUBMITTAL", "SUBMITTALDOCTYPE", sValue, sPath, ref sErr);
                    }
                    catch
                    {
                    }
                }

                // btnOk has DialogResult.OK, so a ShowDialog caller receives OK after this.
                this.Close();
            }
            catch (Exception oExcep)
            {

            }
            
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Clears both the fields and the Tag, so the properties report an empty name and a
                // null ID after Cancel.
                sDOC_TYPE = string.Empty;
                txtDocumentType.Text = string.Empty;
                iDOC_TYPE_ID = null;
                txtDocumentType.Tag = null;
                this.Close();
            }
            catch (Exception oExcep)
            { }
        }

        private void txtDocumentType_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Reads the Path value under HKLM Software\ElviNor\PlugInPath into sPath. It returns 1 on
        /// success. If the key or subkey is missing, or an exception is thrown, it returns -1 and
        /// puts a message in sErr. A missing value leaves sPath null, yet the method still returns
        /// 1.
        /// </summary>
        private int GetRegistryPath(ref string sPath, ref string sErr)
        {
            int iRetVal = -1;
            string regValue = "Path";
            string sSubKey = "PlugInPath";
            string regKey = @"Software\ElviNor";
            try
            {
                Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(regKey);

                if (rk == null)
                {
                    sErr = "Failed to start Plug In.\nThere is no path available in registry like '" + regKey + "'";
                    return -1;
                }
                else
                {
                    Microsoft.Win32.RegistryKey rkSub = rk.OpenSubKey(sSubKey);
                    if (rkSub == null)
                    {
                        sErr = MsgManager.GetMessage("M_5526");
                        return -1;
                    }
                    else
                    {
                        sPath = (string)rkSub.GetValue(regValue);
                    }
                }

                iRetVal = 1;
            }
            catch (Exception oExcep)
            {
                sErr = oExcep.Message;
                iRetVal = -1;
            }

            return iRetVal;

        }
    }
}
