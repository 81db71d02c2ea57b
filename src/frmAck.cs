/*
 * Windows Forms dialog that records a customer acknowledgement for one transmittal, given its id,
 * and then mails a notice about it. Load runs four queries in one call (acknowledgement fields,
 * release date, existing acknowledgement attachments, the user's origin code) and fills the
 * controls. The attachment rows go into oDsFile, where the ROW_STATUS column marks each row as
 * loaded ('A'), added in this session ('I') or removed ('D'). The toolbar and context menu call
 * AddAttachment, ViewAttachment, CopyAttachment and RemoveAttachment, and a drop also leads to
 * AddAttachment. OK validates the inputs, sends the main fields and the 'I' and 'D' rows to the
 * transmittal gateway as one acknowledge request, and on success or warning calls SendMail, which
 * expands <<field>> tags and builds the recipient lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Shared;
using WMsg;
using Utilities;
using System.IO;
using DevExpress.XtraTreeList.Nodes;
using System.Globalization;
using WSecurity;
using Tools = Shared.Tools;

namespace Transmittal
{
    /// <summary>
    /// Form state that must outlast a single handler lives in fields rather than controls: the
    /// transmittal id, the attachment table, the release date used as a lower bound, the dragged
    /// paths and the tag insert caret. The public bAcknowledged flag works both ways: set before
    /// Load it puts the form in view-only mode, and btnOk_Click sets it to true right before
    /// closing after a submit that reached the end.
    /// </summary>
    public class frmAck : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shared helper passed in by reference through the constructor; every query, server date,
        /// message text, localisation call and error log in this form goes through it, so it must
        /// be set before Load runs.
        /// </summary>
        Tools oTools;
        /// <summary>
        /// Key of the transmittal being acknowledged; it is concatenated into each SQL string and
        /// passed to every gateway and mail call on this form.
        /// </summary>
        int iTransId = 0;
        /// <summary>
        /// False until the first close request; frmAck_FormClosing flips it and cancels that
        /// request, hiding the form instead, so only a later close request actually closes it.
        /// </summary>
        private bool bCanClose = false;
        /// <summary>
        /// Read by frmAck_Load: true disables OK, hides the mail link and skips filling the default
        /// mail subject and body templates.
        /// </summary>
        public bool bAcknowledged = false;
        /// <summary>
        /// Holds one table, copied from the third load query and then extended by AddAttachment.
        /// Its ROW_STATUS column, not DataRow.RowState, records what btnOk_Click must add or
        /// remove, since AcceptChanges is called after every edit.
        /// </summary>
        DataSet oDsFile = new DataSet();
        /// <summary>
        /// Paths captured by the last drop; AddAttachment hands only the first entry to the add
        /// dialog. The drop handler resets it to null in its finally block, so a later toolbar Add
        /// starts without a preset path.
        /// </summary>
        private string[] sDragItems = null;
        /// <summary>
        /// Release date with the time cut to midnight. It stays at DateTime.MinValue when the
        /// release row has an empty RELEASED_ON, and then the earliest-date check in btnOk_Click
        /// lets any chosen date through.
        /// </summary>
        DateTime dReleaseDt;

        /// <summary>
        /// Whichever of txtSubject or txtContent was clicked last; btnInsert_Click writes tags into
        /// it, and shows a message instead while it is still null.
        /// </summary>
        private System.Windows.Forms.TextBox oTextBox1;
        /// <summary>
        /// Field list for the tag combo box; FillProperties fills it only when the mail panel opens
        /// and this set has no rows yet, so it is normally queried once per form.
        /// </summary>
        DataSet oDsProperties = new DataSet();
        /// <summary>
        /// Caret index for the next tag insert, captured on click and advanced past each inserted
        /// tag, so repeated inserts land one after another.
        /// </summary>
        int iPos = 0;
        /// <summary>
        /// Caller-supplied dataset that this form only hands on to
        /// GenerateMessageandSubjectforTransMail when the acknowledgement mail text is built.
        /// </summary>
        DataSet oDsTarnsDocAck = new DataSet();



        /// <summary>
        /// Value supplied by the caller and passed unchanged to the mail text generator in
        /// btnOk_Click; it is an empty string unless set.
        /// </summary>
        public string sTT
        {
            get { return stt; }
            set { stt = value; }
        }
        string stt = string.Empty;
        /// <summary>
        /// Only stores its arguments; nothing is read until the Load event, so bAcknowledged and
        /// sTT can still be set between construction and showing the form.
        /// </summary>
        public frmAck(System.Data.DataSet roDsTarnsDocAck, int riTransId, ref  Tools roTools)
        {
            InitializeComponent();
            oTools = roTools;
            iTransId = riTransId;
            oDsTarnsDocAck = roDsTarnsDocAck;
        }

        /// <summary>
        /// Fills the dialog from the database. Each early return after a failed or incomplete query
        /// calls SetCtls first, leaving the form read-only with OK disabled; those returns also
        /// skip the CWEI setup and Localise at the end, while an exception still reaches Localise
        /// through the catch.
        /// </summary>
        private void frmAck_Load(object sender, EventArgs e)
        {
            // Day-month-year plus 24-hour hours and minutes, so the picker shows and edits the
            // time as well as the date; btnOk_Click sends both.
            dtpAckOn.Format = DateTimePickerFormat.Custom;
            dtpAckOn.CustomFormat = "dd-MM-yyyy HH:mm";

            int ret = 1;
            DataSet oDS = new DataSet();
            // The four queries are sent in one GetData call and come back as tables in this order:
            // 0 acknowledgement fields, 1 release date, 2 acknowledgement attachments joined to
            // their file names, 3 the user's origin code. Later code indexes the tables by these
            // positions.
            string[] szQry = new string[4];
            string szMsg = "";
            string szDt = "";
            DateTime oDate = DateTime.Now;
            try
            {
                // Starts with the mail template panel hidden at the collapsed height;
                // lnkMailConfigure_LinkClicked switches between this state and the expanded one.
                splitContainer1.Panel2Collapsed = true;
                this.Height = 368;

                if (bAcknowledged)
                {
                    btnOk.Enabled = false;
                    lnkMailConfigure.Visible = false;
                }
                else
                {
                    // Default templates whose <<...>> tags SendMail expands: <<Acknowledged By>>
                    // is replaced there with the text of txtAckBy, and the remaining tags are left
                    // to the mail interpreter.
                    txtSubject.Text = "<<Transmittal Number>>is acknowledged.";
                    txtContent.Text = "Greetings," + "\r\n\r\n" + "<<Transmittal Number>> " + "is acknowledged by the customer "+ "<<Acknowledged By>>. ";
                }

                oTools.Localize(this, Enumerators.FormID.frmAck);
                szQry[0] = "*,select ACKNOWLEDGE_BY,ACKNOWLEDGE_ON,ACK_REMARKS,ACK_REF from TRANSMITTAL_MST  WHERE TRANS_ID = " + iTransId.ToString();
                szQry[1] = "*,select RELEASED_ON from TRANSMITTAL_MST WHERE TRANS_ID = " + iTransId.ToString();
                // The constant 'A' gives every loaded attachment row ROW_STATUS A, which
                // RemoveAttachment looks for when it marks a saved attachment as removed.
                szQry[2] = "*,SELECT TRANS_ID,ACK_FILE_ID,ACK_FILE_REMARKS, 'A' ROW_STATUS,FI.ORIGINAL_F_NAME  from TRANS_ACK_ATTACHMENT" +
                           " INNER JOIN FILE_INDEX FI ON FI.FILE_ID = TRANS_ACK_ATTACHMENT.ACK_FILE_ID" +
                            " WHERE TRANS_ACK_ATTACHMENT.TRANS_ID =" + iTransId.ToString();
                // CompileSQL is applied to the login name before it is placed inside the N'...'
                // literal.
                szQry[3] = "*,SELECT ORIGIN_CODE FROM USER_MSTR WHERE LOGIN_NAME= N'" + oTools.CompileSQL(oTools.LoginName) + "'";
                ret = oTools.GetData(oTools.Native, szQry, ref oDS, ref szMsg);

                if (ret != 1)
                {
                    SetCtls();
                    MessageBox.Show(szMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                // A successful call can still return no tables; that case also locks the form and
                // shows a message.
                if (oDS == null || oDS.Tables.Count < 1)
                {
                    SetCtls();
                    MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_4279"), 1902001), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                // Continues only when all four tables came back and the transmittal has a release
                // row; otherwise the form is locked. An empty RELEASED_ON leaves dReleaseDt at its
                // default value.
                if ((oDS.Tables.Count == 4) && (oDS.Tables[1].Rows.Count > 0))
                {
                    if (oDS.Tables[1].Rows[0]["RELEASED_ON"].ToString().Trim() != "")
                    {
                        // Parsed with the current culture, then cut to the date, so a release at
                        // 15:40 becomes midnight of that day and the check in btnOk_Click compares
                        // against the whole release day.
                        dReleaseDt = Convert.ToDateTime(oDS.Tables[1].Rows[0]["RELEASED_ON"].ToString().Trim());
                        dReleaseDt = dReleaseDt.Date;
                    }
                }
                else
                {
                    SetCtls();
                    MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_4235"), 1902002), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }

                // No acknowledgement row: the inputs are cleared and the date is left unticked,
                // with the current time as a starting value.
                if (oDS.Tables[0].Rows.Count < 1)
                {
                    txtAckBy.Text = "";
                    dtpAckOn.Checked = false;
                    dtpAckOn.Value = DateTime.Now;
                    txtRef.Text = "";
                    txtRem.Text = "";
                }
                if (oDS.Tables[0].Rows.Count > 0)
                {
                    txtAckBy.Text = oDS.Tables[0].Rows[0]["ACKNOWLEDGE_BY"].ToString().Trim();
                    // An empty stored date leaves the picker unticked with the current time; the
                    // block near the end of the try ticks it again.
                    if (oDS.Tables[0].Rows[0]["ACKNOWLEDGE_ON"].ToString().Trim() == "")
                    {
                        dtpAckOn.Value = System.DateTime.Now;
                        dtpAckOn.Checked = false;
                    }
                    else
                    {
                        // When a date is stored, it is read again through the transmittal gateway
                        // rather than taken from the query row. A gateway failure is only logged,
                        // and the picker then keeps its previous value.
                        string szQuery = string.Empty;

                        string szErrorMessage = string.Empty;
                        DataSet oGetMultipleTransmittalDetailsDs = new DataSet();
                        System.Collections.Generic.List<Shared.NucleusEnumerators.Transmittal.TransmittalProperties> oGetMultipleTransmittalDetailsEnumColl = new List<Shared.NucleusEnumerators.Transmittal.TransmittalProperties>();
                        Nucleus_GateWay.cTransmittal oGetMultipleTransmittalDetailsNucGate = new Nucleus_GateWay.cTransmittal(ref oTools);
                        oGetMultipleTransmittalDetailsEnumColl.Add(Shared.NucleusEnumerators.Transmittal.TransmittalProperties.Id);
                        try
                        {
                            if (oGetMultipleTransmittalDetailsNucGate.GetTransmittalDetails(iTransId, oGetMultipleTransmittalDetailsEnumColl, ref oGetMultipleTransmittalDetailsDs, ref szErrorMessage) != (Shared.NucleusEnumerators.ReturnCode_Nucleus)Shared.NucleusEnumerators.ReturnCode.Success)
                            {
                                throw new Exception(szErrorMessage);
                            }
                        }
                        catch (Exception oNucleusX)
                        {
                            try
                            {
                                oTools.ErrorLog(oNucleusX.ToString(), oNucleusX.Message, " ", "GetTransmittalDetails", "Transmittal");
                            }
                            catch
                            {
                            }
                        }
                        // Reads Tables[0] once TRANSMITTAL_HEADER is present, so the header has to
                        // be the first table returned for the Id property.
                        if (oGetMultipleTransmittalDetailsDs != null && oGetMultipleTransmittalDetailsDs.Tables.Count > 0
                          && oGetMultipleTransmittalDetailsDs.Tables.Contains("TRANSMITTAL_HEADER")
                          && oGetMultipleTransmittalDetailsDs.Tables["TRANSMITTAL_HEADER"].Rows.Count > 0)

                        {
                            if (oGetMultipleTransmittalDetailsDs.Tables[0].Rows[0]["ACKNOWLEDGE_ON"].ToString().Trim() != "")
                            {
                                dtpAckOn.Value = Convert.ToDateTime(oGetMultipleTransmittalDetailsDs.Tables[0].Rows[0]["ACKNOWLEDGE_ON"].ToString().Trim());
                            }

                        }

                    }
                    // Reference and remarks come from the first query; CarrigeReturn turns bare
                    // line feeds from the database into CR LF so the multi-line text box shows the
                    // breaks.
                    txtRef.Text = oDS.Tables[0].Rows[0]["ACK_REF"].ToString().Trim();
                    txtRem.Text = CarrigeReturn(oDS.Tables[0].Rows[0]["ACK_REMARKS"].ToString().Trim());
                }

                // Origin code C locks the acknowledger and the date. If nothing was acknowledged
                // yet, the login name and the server date are filled in first, with the local
                // clock used when GetDate fails.
                if (oDS.Tables.Count >= 4 && oDS.Tables[3].Rows.Count > 0)
                {
                    if (oDS.Tables[3].Rows[0]["ORIGIN_CODE"].ToString().Trim() == "C" && txtAckBy.Text.Trim().Length == 0)
                    {
                        txtAckBy.Text = oTools.LoginName;
                        ret = oTools.GetDate(ref szDt, ref szMsg);
                        if (ret == 1)
                            dtpAckOn.Value = Convert.ToDateTime(szDt);
                        else
                            dtpAckOn.Value = DateTime.Now;

                        txtAckBy.ReadOnly = true;
                        dtpAckOn.Enabled = false;
                    }
                    else if (oDS.Tables[3].Rows[0]["ORIGIN_CODE"].ToString().Trim() == "C")
                    {
                        txtAckBy.ReadOnly = true;
                        dtpAckOn.Enabled = false;
                    }
                }

                if (oDS != null)
                {
                    // Merge copies table 2 into oDsFile and AcceptChanges leaves its rows
                    // Unchanged; from here on only the ROW_STATUS values tell which rows are new
                    // or removed.
                    oDsFile.Merge(oDS.Tables[2]);
                    oDsFile.AcceptChanges();
                    xtlAttachment.KeyFieldName = "ACK_FILE_Id";
                    xtlAttachment.DataSource = oDsFile.Tables[0].DefaultView;
                }


                tsbAddAttachment.Enabled = true;

                // View, copy and remove are enabled only when exactly one node is selected, while
                // add is always on; AddAttachment and the context menu apply the same rule.
                if (xtlAttachment.Selection.Count == 1)
                {
                    tsbViewAttachment.Enabled = true;
                    tsbCopyAttachment.Enabled = true;
                    tsbRemoveAttachment.Enabled = true;
                }
                else
                {
                    tsbViewAttachment.Enabled = false;
                    tsbCopyAttachment.Enabled = false;
                    tsbRemoveAttachment.Enabled = false;
                }


                // Final defaults: an empty acknowledger becomes the login name and the date box is
                // ticked, so a date is sent unless the user clears the tick.
                if (txtAckBy.Text.Trim().Length == 0)
                    txtAckBy.Text = oTools.LoginName;
                if (!dtpAckOn.Checked)
                {
                    dtpAckOn.Checked = true;
                }

                // Initialises the CWEI manager with this module's file name and the form name,
                // passing the form as owner; the message it returns is not checked.
                CWEIManager oCWEIManager = null;
                object oOwner = null;
                string sMessage = string.Empty;
                oCWEIManager = new CWEIManager(ref oTools);
                oOwner = this;
                sMessage = string.Empty;
                oCWEIManager.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name, this.Name, ref oOwner, ref sMessage);
            }
            catch (Exception oException)
            {
                // Any exception during load locks the form, shows the message and logs it; a
                // failure of the logger itself is swallowed.
                SetCtls();
                MessageBox.Show(oException.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                try
                {
                    oTools.ErrorLog(oException.ToString(), oException.Message, "", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
            // Reached after a complete load or after the catch, but not after the early returns
            // above.
            Localise();
        }
        /// <summary>
        /// Applies UI customisation keyed by the assembly name; a result other than 1, or an
        /// exception, is ignored and the form stays as it is.
        /// </summary>
        private void Localise()
        {
            CGuiApi oUI = new CGuiApi();
            Form oFormObj = null;
            string szMsg = string.Empty;
            try
            {
                oFormObj = this;

                if (oUI.CustomiseUI(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, ref oFormObj, ref szMsg) != 1)
                {
                    return;
                }
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Replaces each line feed with CR LF, so the text a, LF, b becomes a, CR LF, b.
        /// </summary>
        private string CarrigeReturn(string sText)
        {
            return sText.Replace("\n", "\r\n");
        }
        /// <summary>
        /// Puts the form in read-only mode after a load problem: acknowledger, date and reference
        /// cannot be changed and OK is disabled, so nothing can be submitted from partly loaded
        /// data.
        /// </summary>
        private void SetCtls()
        {
            txtAckBy.ReadOnly = true;
            dtpAckOn.Enabled = false;
            txtRef.ReadOnly = true;
            txtRef.ReadOnly = true;
            btnOk.Enabled = false;
        }

        /// <summary>
        /// Closing goes through frmAck_FormClosing, which only hides the form on the first request.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception oException)
            {
                try
                {
                    oTools.ErrorLog(oException.ToString(), oException.Message, "btnCancel_Click", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Builds and sends the acknowledgement mail. It returns true when the mail is accepted or
        /// the gateway reports Null, and false on any failure. A non-empty sSUB or sMSG is used as
        /// the subject or body inside the tag step; an empty one is taken from the template boxes.
        /// sError is cleared at the start and filled only from the gateway's last parameter when
        /// sending fails.
        /// </summary>
        private bool SendMail(string sSUB, string sMSG, ref string sError)
        {
            DataSet oDS = new DataSet();
            string[] sParam = null;
            bool bSuccess = false;
            int ret = -1;
            string szErr = string.Empty;
            sError = string.Empty;
            string sFILTER = String.Empty;
            DataSet oDSMail = new DataSet();
            DataRow oRow = null;
            string szSubject = string.Empty;
            string szMessage = string.Empty;
            string szTransUserMail = string.Empty;
            Shared.NucleusEnumerators.ReturnCode_Nucleus nRet = Shared.NucleusEnumerators.ReturnCode_Nucleus.Failure;
            try
            {

                // The tag interpreter runs only when the template subject or body contains << or
                // >>; otherwise szSubject and szMessage stay empty here, and the defaults built
                // from TRANS_REF_NO further down are used.
                if (txtSubject.Text.Contains("<<") || txtSubject.Text.Contains(">>") || txtContent.Text.Contains("<<") || txtContent.Text.Contains(">>"))
                {
                    Nucleus_GateWay.cUtilities oNucUtils = new Nucleus_GateWay.cUtilities(ref oTools);
                    string[] sTags = null;



                    // Only <<Acknowledged By>> is replaced here, with the current acknowledger
                    // text; other tags are left for the interpreter.
                    if (sSUB == string.Empty)
                    {
                        szSubject = txtSubject.Text.Replace("<<Acknowledged By>>", txtAckBy.Text);
                    }
                    else if (sSUB != string.Empty)
                    {
                        szSubject = sSUB;
                    }


                    if (sMSG == string.Empty)
                    {
                        szMessage = txtContent.Text.Replace("<<Acknowledged By>>", txtAckBy.Text);
                    }
                    else if (sMSG != string.Empty)
                    {
                        szMessage = sMSG;
                    }


                    // Element 0 is the subject and element 1 the body; the interpreter receives
                    // the array by reference and rewrites both.
                    sTags = new string[2];
                    sTags[0] = szSubject;

                    // The sender line is added only to a body taken from the template box, using
                    // HTML breaks; the sender's address is added in brackets when
                    // GetSendersEmailId finds one.
                    if (sMSG == string.Empty)
                    {
                        string sSendersEmailId = string.Empty;
                        GetSendersEmailId(ref sSendersEmailId);
                        if (sSendersEmailId.Length > 0)
                        {
                            szMessage = szMessage + "<br></br>Sent By</br>" + oTools.UserName.ToString() + "</br>(" + sSendersEmailId + ")";
                        }
                        else
                        {

                            szMessage = szMessage + "<br></br>Sent By</br>" + oTools.UserName.ToString();
                        }
                    }



                    sTags[1] = szMessage;


                    // Expands tags for the correspondence-transmittal object type and this
                    // transmittal id.
                    nRet = oNucUtils.MailMessageInterpreter(ref sTags, (int)Shared.NucleusEnumerators.Mail.GatewayObjectTypes.NMS_CORRESPONDENCE_TRANS, iTransId, ref szErr, 0, 0, 0);
                    // Any result other than Success or Null clears subject and body, so the
                    // defaults below apply. For the invalid-tag error the user is asked: No aborts
                    // with false, and Yes continues with the defaults. Other errors continue with
                    // the defaults without asking.
                    if (nRet != (Shared.NucleusEnumerators.ReturnCode_Nucleus)Shared.NucleusEnumerators.ReturnCode.Success && (int)(nRet) != (int)Shared.NucleusEnumerators.ReturnCode.Null)
                    {
                        szSubject = string.Empty;
                        szMessage = string.Empty;
                        if ((szErr != String.Empty) && (szErr.Contains("Given message/subject contains invalid tag fields.")))
                        {
                            if (MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_17485"), 1900107, false),
                                oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.YesNo,
                                System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // On Success or Null the expanded texts are used as they came back.
                        szSubject = sTags[0];
                        szMessage = sTags[1];
                    }

                }


                // Requests the header plus the routing and release data; a failed call throws,
                // ends in the catch and returns false.
                List<Shared.NucleusEnumerators.Transmittal.TransmittalProperties> oTransmittalPropertiesEnumColl = new List<Shared.NucleusEnumerators.Transmittal.TransmittalProperties>();
                oTransmittalPropertiesEnumColl.Add(Shared.NucleusEnumerators.Transmittal.TransmittalProperties.Id);
                oTransmittalPropertiesEnumColl.Add(Shared.NucleusEnumerators.Transmittal.TransmittalProperties.RoutingAndRelease);

                Nucleus_GateWay.cTransmittal oGetTransmittalDetailsNucGate = new Nucleus_GateWay.cTransmittal(ref oTools);
                if (oGetTransmittalDetailsNucGate.GetTransmittalDetails(iTransId, oTransmittalPropertiesEnumColl, ref oDSMail, ref szErr) != (Shared.NucleusEnumerators.ReturnCode_Nucleus)Shared.NucleusEnumerators.ReturnCode.Success)
                {
                    throw new Exception(szErr);
                }


                // Without a header row there is no one to address, so the method returns false
                // without setting sError.
                if (oDSMail == null || oDSMail.Tables.Count == 0 || oDSMail.Tables[0].Rows.Count == 0 || !oDSMail.Tables.Contains("TRANSMITTAL_HEADER"))
                {
                    return false;
                }
                // Default subject and body built from the reference number; for example
                // TRANS_REF_NO TR-17 gives the subject "TR-17 is acknowledged." and a body naming
                // the acknowledger from txtAckBy.
                if (szSubject.Length == 0)
                {
                    szSubject = oDSMail.Tables["TRANSMITTAL_HEADER"].Rows[0]["TRANS_REF_NO"].ToString() + " is acknowledged.";
                }
                if (szMessage.Length == 0)
                {
                    szMessage = "Greetings," + "\r\n\r\n" + oDSMail.Tables["TRANSMITTAL_HEADER"].Rows[0]["TRANS_REF_NO"].ToString() + " is acknowledged by the customer " + txtAckBy.Text + ".";
                }

                Nucleus_GateWay.cMail oMail = new Nucleus_GateWay.cMail(ref oTools);
                // GetSchema supplies the empty input tables filled below; if it fails, the method
                // returns false.
                if (oMail.GetSchema(Shared.NucleusEnumerators.Mail.Operations.SendMail, ref oDS, ref sParam) != (Shared.NucleusEnumerators.ReturnCode_Nucleus)Shared.NucleusEnumerators.ReturnCode.Success) return bSuccess;

                // One INPUT_MAIN row; PROCESS_ID 1 ties it to every recipient row added below.
                oRow = oDS.Tables["INPUT_MAIN"].NewRow();
                oRow["PROCESS_ID"] = 1;
                oRow["SUBJECT"] = szSubject;
                oRow["MESSAGE"] = szMessage;
                oRow["OBJECT_ID"] = iTransId;
                oRow["OBJECT_TYPE"] = (int)Shared.NucleusEnumerators.Mail.GatewayObjectTypes.NMS_CORRESPONDENCE_TRANS;
                oRow["PRIORITY"] = (int)Shared.NucleusEnumerators.Mail.Priority.Normal;
                oRow["OPERATION_ID"] = 63;
                oDS.Tables["INPUT_MAIN"].Rows.Add(oRow);

                sFILTER = string.Empty;
                // The user who released the transmittal is the only To recipient.
                oRow = oDS.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].NewRow();
                oRow["PROCESS_ID"] = 1;
                oRow["LOGIN_NAME"] = oDSMail.Tables["TRANSMITTAL_HEADER"].Rows[0]["RELEASED_BY"].ToString();
                oRow["MAIL_MODE"] = (int)Shared.NucleusEnumerators.Mail.RecipientMode.To;
                oDS.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].Rows.Add(oRow);
                szTransUserMail = oDSMail.Tables["TRANSMITTAL_HEADER"].Rows[0]["RELEASED_BY"].ToString();


                // The Cc lists come from USER_INFO, limited to TO_CC_DL of at most 1 and leaving
                // out the current user by USER_NAME; single quotes in that name are doubled for
                // the Select filter.
                if (oDSMail.Tables.Contains("USER_INFO") && oDSMail.Tables["USER_INFO"].Rows.Count > 0)
                {
                    DataRow[] drFILTER = null;


                    // Internal users go into the internal Cc table by login, skipping the
                    // releaser, who is already the To recipient.
                    drFILTER = oDSMail.Tables["USER_INFO"].Select("IS_WRENCH_USER=1 AND TO_CC_DL<=1 AND USER_NAME <> '" + oTools.UserName.Replace("'", "''") + "'");
                    if (drFILTER.Length > 0)
                    {
                        for (int i = 0; i < drFILTER.Length; i++)
                        {
                            sFILTER = drFILTER[i]["USER_ID"].ToString().Trim();
                            if (sFILTER == szTransUserMail)
                                continue;
                            oRow = oDS.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].NewRow();
                            oRow["PROCESS_ID"] = 1;
                            oRow["LOGIN_NAME"] = drFILTER[i]["USER_ID"].ToString();
                            oRow["MAIL_MODE"] = (int)Shared.NucleusEnumerators.Mail.RecipientMode.Cc;
                            oDS.Tables["INPUT_MAIL_RECIPIENTS_INTERNAL"].Rows.Add(oRow);
                        }
                    }


                    // Other users go into the external Cc table with their USER_ID used as the
                    // mail address; the releaser check is not applied to this list.
                    drFILTER = oDSMail.Tables["USER_INFO"].Select("IS_WRENCH_USER<>1 AND TO_CC_DL<=1 AND USER_NAME <> '" + oTools.UserName.Replace("'", "''") + "'");
                    if (drFILTER.Length > 0)
                    {
                        for (int i = 0; i < drFILTER.Length; i++)
                        {
                            oRow = oDS.Tables["INPUT_MAIL_RECIPIENTS_EXTERNAL"].NewRow();
                            oRow["PROCESS_ID"] = 1;
                            oRow["EXTERNAL_MAIL_ID"] = drFILTER[i]["USER_ID"].ToString();
                            oRow["MAIL_MODE"] = (int)Shared.NucleusEnumerators.Mail.RecipientMode.Cc;
                            oDS.Tables["INPUT_MAIL_RECIPIENTS_EXTERNAL"].Rows.Add(oRow);
                        }
                    }

                }


                // Failure takes the last sParam entry, with its message tag removed, as the error
                // text and returns false; Null is counted as sent.
                nRet = oMail.MailOperations(Shared.NucleusEnumerators.Mail.Operations.SendMail, ref oDS, ref sParam);
                if ((int)(nRet) == (int)Shared.NucleusEnumerators.ReturnCode.Failure)
                {
                    if (sParam != null && sParam.Length > 0) sError = oMail.RemoveMessageTag(sParam[sParam.Length - 1].ToString());
                    return bSuccess;
                }
                else if (nRet == (Shared.NucleusEnumerators.ReturnCode_Nucleus)Shared.NucleusEnumerators.ReturnCode.Null)
                {
                    return true;
                }

                DataSet oDSSend = new DataSet();
                // When the send call wrote MAIL_ID back into INPUT_MAIN, each row with a non-blank
                // id is queued for SMTP sending, with PROCESS_ID set to its row position plus one.
                if (oDS.Tables["INPUT_MAIN"].Columns.Contains("MAIL_ID"))
                {
                    oMail.GetSchema(Shared.NucleusEnumerators.Mail.Operations.SendReceiveMail, ref oDSSend, ref sParam);
                    if (oDSSend != null && oDSSend.Tables.Count > 0)
                    {

                        for (int i = 0; i < oDS.Tables["INPUT_MAIN"].Rows.Count; i++)
                        {
                            if (oDS.Tables["INPUT_MAIN"].Rows[i]["MAIL_ID"].ToString().Trim().Length <= 0)
                                continue;
                            oRow = oDSSend.Tables["INPUT_MAIN"].NewRow();
                            oRow["PROCESS_ID"] = i + 1;
                            oRow["MAIL_ID"] = oDS.Tables["INPUT_MAIN"].Rows[i]["MAIL_ID"].ToString();
                            oRow["EXT_MAIL_TYPE"] = (int)Shared.NucleusEnumerators.Mail.ExternalMailType.Smtp;
                            oRow["SEND_RECEIVE"] = (int)Shared.NucleusEnumerators.Mail.MailClientType.Send;
                            oDSSend.Tables["INPUT_MAIN"].Rows.Add(oRow);
                        }
                        // Started without waiting and without checking its result; true is
                        // returned either way.
                        oMail.MailOperationsAsync(Shared.NucleusEnumerators.Mail.Operations.SendReceiveMail, ref oDSSend, ref sParam);
                    }
                }
                bSuccess = true;
            }
            catch (Exception)
            {
                // Any exception yields false, with sError holding only what was set before the
                // throw.
                bSuccess = false;
            }
            return bSuccess;
        }
        /// <summary>
        /// Looks up the external mail address of the logged-in user; when there is no row or an
        /// error occurs, the argument keeps its incoming value.
        /// </summary>
        private void GetSendersEmailId(ref string sEmailId)
        {
            try
            {
                string[] szQry = new string[1];
                DataSet oDS = new DataSet(); string sMsg = string.Empty;
                int ret = -1;
                szQry[0] = string.Format("@*, SELECT EXT_MAIL_ID FROM USER_MSTR WHERE LOGIN_NAME ='{0}'", oTools.LoginName.Replace("'", "''"));
                ret = oTools.GetData(oTools.Native, szQry, ref oDS, ref sMsg);
                if ((ret == (int)Enumerators.ReturnCode.Success) && (oDS != null) && (oDS.Tables.Count > 0) && (oDS.Tables[0].Rows.Count > 0))
                {
                    sEmailId = oDS.Tables[0].Rows[0]["EXT_MAIL_ID"].ToString();
                }
            }
            catch (Exception ex)
            {
            }

        }
        /// <summary>
        /// Submits the acknowledgement in a fixed order: server date reachable, recipient or
        /// security check, field checks, request build, gateway call, then mail and close. Every
        /// rejection returns with the form still open and bAcknowledged unchanged.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {


            int ret = 1;
            DataSet oDS = new DataSet();
            string[] szQry = new string[1];
            string[] szPrms = new string[1];
            string szMsg = "";
            string ssDt = "";
            string ssLogin = "";
            string ssAckOn = "";
            string ssAckRef = "";
            string ssAckRem = "";
            string szGetDate = string.Empty;

            try
            {
                // The server date is fetched only to confirm the server answers; an empty result
                // stops the submit with a warning.
                szGetDate = GetDate();
                if (szGetDate == string.Empty)
                {

                    MessageBox.Show(MsgManager.GetMessage("M_6009"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    return;
                }

                string szTransUser = string.Empty;
                // Checks whether the login is a To or Cc recipient of this transmittal (TO_CC_DL
                // other than 2). Non-recipients need Read access on correspondence transmittals;
                // without it the submit stops, showing the security message when one is returned.
                string szQuery = string.Format("SELECT TRANS_TO_CC_DL_DET.USER_ID FROM TRANS_TO_CC_DL_DET  WHERE TO_CC_DL<>2 AND USER_ID=N'{0}' AND TRANS_ID={1}",oTools.LoginName.Replace("'", "''"),iTransId);
                 oTools.GetFieldValue(szQuery, ref szTransUser, ref szMsg);
                 if (!szTransUser.Equals(oTools.LoginName))
                 {
                     CSecurity oSecurity = new CSecurity(ref oTools);
                     bool bCheckSecurity = false;
                     bCheckSecurity = oSecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.CORRESPONDENCE_TRANS, -1, oTools.LoginName, CSecurity.SecurityAccess.Read, ref szMsg);

                     if (!bCheckSecurity)
                     {
                         if (szMsg != string.Empty)
                         {
                             MessageBox.Show(szMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                         }
                         return;
                     }

                 }

                // Rejects an acknowledger that is empty after trimming and CompileSQL; the
                // untrimmed text is what gets sent.
                if (oTools.CompileSQL(txtAckBy.Text.ToString().Trim()) == "")
                {
                    MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_94"), 1902006), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                else
                    ssAckOn = txtAckBy.Text.ToString();

                // An unticked picker sends an empty acknowledgement date.
                if (dtpAckOn.Checked == false)
                {
                    ssDt = "";
                }
                else
                {
                    // dReleaseDt is midnight of the release day, so any time on that day passes:
                    // with release on day D, a picker value of D 08:00 is accepted and D-1 23:59
                    // is rejected.
                    if (dtpAckOn.Value < dReleaseDt)
                    {
                        MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_95"), 1902007), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    // Formatted with en-US and the fixed yyyy/MM/dd HH:mm pattern, so the string
                    // does not depend on the user's regional settings.
                    ssDt = dtpAckOn.Value.ToString("yyyy/MM/dd HH:mm", CultureInfo.CreateSpecificCulture("en-US")) ?? "";
                }
                // ssLogin carries the reference and ssAckOn the acknowledger name; each is sent as
                // typed when it is not blank.
                if (oTools.CompileSQL(txtRef.Text.ToString().Trim()) == "")
                {
                    ssLogin = "";
                }
                else
                {
                    ssLogin = txtRef.Text.ToString();
                }
                // Remarks get the same line-feed conversion used on load and become empty when
                // CompileSQL leaves nothing.
                ssAckRem = CarrigeReturn(txtRem.Text);
                if (oTools.CompileSQL(ssAckRem) == "")
                {
                    ssAckRem = "";
                }
                string szErrorMessage = string.Empty;
                int iProcesslistCount = -1;
                string szMessage = string.Empty;
                DataSet oAcknowledge_W_TransmittalDs = new DataSet();
                DataSet oProcessDs = new DataSet();
                DataRow oRow = null;
                Nucleus_GateWay.cTransmittal nTransmittal = new Nucleus_GateWay.cTransmittal(ref oTools);
                Shared.NucleusEnumerators.ReturnCode_Nucleus oTransmittalRetVal;

                // The schema provides INPUT_MAIN and the attachment add and remove tables filled
                // below; a failure throws to the outer catch.
                if (nTransmittal.GetSchema(Shared.NucleusEnumerators.Transmittal.Operations.Transmittal_Acknowledge, ref oAcknowledge_W_TransmittalDs, ref szErrorMessage) != (Shared.NucleusEnumerators.ReturnCode_Nucleus)Shared.NucleusEnumerators.ReturnCode.Success)
                {
                    throw new Exception(szErrorMessage);
                }


                oRow = oAcknowledge_W_TransmittalDs.Tables["INPUT_MAIN"].NewRow();
                oRow["PROCESS_ID"] = 1;
                oRow["TRANS_ID"] = iTransId;
                oRow["ACKNOWLEDGE_BY"] = ssAckOn;
                oRow["ACKNOWLEDGE_ON"] = ssDt;
                oRow["REMARKS"] = ssAckRem;
                oRow["REFERENCE"] = ssLogin;
                oAcknowledge_W_TransmittalDs.Tables["INPUT_MAIN"].Rows.Add(oRow);
                oAcknowledge_W_TransmittalDs.AcceptChanges();
                // Rows added in this session (ROW_STATUS I) become attachment-add rows carrying
                // the file id and description.
                DataRow[] dr = oDsFile.Tables[0].Select("ROW_STATUS = 'I' ");
                if (dr != null || dr.Length != 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        oRow = null;
                        oRow = oAcknowledge_W_TransmittalDs.Tables["INPUT_ACKNOWLEDGE_ATTACHMENT_ADD"].NewRow();

                        oRow["PROCESS_ID"] = 1;
                        oRow["FILE_ID"] = dr[i]["ACK_FILE_ID"];
                        oRow["DESCRIPTION"] = dr[i]["ACK_FILE_REMARKS"];

                        oAcknowledge_W_TransmittalDs.Tables["INPUT_ACKNOWLEDGE_ATTACHMENT_ADD"].Rows.Add(oRow);
                        oAcknowledge_W_TransmittalDs.AcceptChanges();




                    }
                }


                // Saved rows marked as removed (ROW_STATUS D) become attachment-remove rows
                // carrying only the file id.
                dr = oDsFile.Tables[0].Select("ROW_STATUS = 'D'");
                if (dr != null && dr.Length != 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        oRow = null;
                        oRow = oAcknowledge_W_TransmittalDs.Tables["INPUT_ACKNOWLEDGE_ATTACHMENT_REMOVE"].NewRow();

                        oRow["PROCESS_ID"] = 1;
                        oRow["FILE_ID"] = dr[i]["ACK_FILE_ID"];
                        oAcknowledge_W_TransmittalDs.Tables["INPUT_ACKNOWLEDGE_ATTACHMENT_REMOVE"].Rows.Add(oRow);
                        oAcknowledge_W_TransmittalDs.AcceptChanges();
                    }
                }



                // One gateway call applies the acknowledgement and all attachment changes
                // together.
                oTransmittalRetVal = nTransmittal.TransmittalOperations(Shared.NucleusEnumerators.Transmittal.Operations.Transmittal_Acknowledge, ref oAcknowledge_W_TransmittalDs, ref szErrorMessage);
                // On success the generated subject and message go to SendMail; a mail failure is
                // shown but does not undo the acknowledgement, and ret is set to success so the
                // form closes.
                if (oTransmittalRetVal == (Shared.NucleusEnumerators.ReturnCode_Nucleus)Shared.NucleusEnumerators.ReturnCode.Success)
                {
                    szMessage = MsgManager.GetMessage("M_5355");
                    szMsg = string.Empty;
                    MailTools oMailTools = new Utilities.MailTools(ref this.oTools);
                    string ssMessage = string.Empty;
                    string ssSubject = string.Empty;
                    bool val = true;
                    ret = oMailTools.GenerateMessageandSubjectforTransMail((int)Enumerators.TransmittalOperations.Acknowledged, val, iTransId, oDsTarnsDocAck, sTT, ref ssMessage, ref ssSubject, ref szMsg);
                    if (!SendMail(ssSubject, ssMessage, ref szMsg))
                    {
                        if (szMsg.Length > 0)
                            MessageBox.Show(szMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    ret = (int)Enumerators.ReturnCode.Success;
                }
                else
                {
                    Nucleus_GateWay.cUtilities oNUtils = new Nucleus_GateWay.cUtilities(ref oTools);

                    // Failure with process details shows them in the help window and returns
                    // without closing, so bAcknowledged stays false.
                    if ((int)(oTransmittalRetVal) == (int)Shared.NucleusEnumerators.ReturnCode.Failure && oAcknowledge_W_TransmittalDs != null
                      && oAcknowledge_W_TransmittalDs.Tables.Count > 1 && oAcknowledge_W_TransmittalDs.Tables.Contains("PROCESS_DETAILS")
                      && oAcknowledge_W_TransmittalDs.Tables["PROCESS_DETAILS"].Rows.Count > 0)
                    {
                        oProcessDs = new DataSet();

                        oProcessDs.Merge(oAcknowledge_W_TransmittalDs.Tables["PROCESS_DETAILS"]);
                        szMessage = "Acknoeledgement not send for the following correspondence Transmittal";

                        ret = oNUtils.CreateErrorTable(ref oProcessDs, ref szMsg);
                        if (ret == (int)Shared.NucleusEnumerators.ReturnCode.Failure && szMsg.Length > 0)
                        {
                            throw new Exception(szMsg);
                        }
                        if (oProcessDs != null && oProcessDs.Tables.Count > 0 && oProcessDs.Tables[0].Rows.Count > 0)
                        {
                            oNUtils.ShowHelpWindow(oProcessDs, szMessage, (int)Shared.NucleusEnumerators.Admin.ProcessStatus.Error, ref iProcesslistCount);
                        }
                        return;

                    }
                    else if (oTransmittalRetVal == (Shared.NucleusEnumerators.ReturnCode_Nucleus)Shared.NucleusEnumerators.ReturnCode.Warning && oAcknowledge_W_TransmittalDs != null
                      && oAcknowledge_W_TransmittalDs.Tables.Count > 1 && oAcknowledge_W_TransmittalDs.Tables.Contains("PROCESS_DETAILS")
                      && oAcknowledge_W_TransmittalDs.Tables["PROCESS_DETAILS"].Rows.Count > 0)
                    {
                        // Warning with process details: the mail is still sent and the details are
                        // then shown; ret now holds the CreateErrorTable result, which decides
                        // below whether the form closes.
                        szMsg = string.Empty;
                        MailTools oMailTools = new Utilities.MailTools(ref this.oTools);
                        string ssMessage = string.Empty;
                        string ssSubject = string.Empty;
                        bool val = true;
                        ret = oMailTools.GenerateMessageandSubjectforTransMail((int)Enumerators.TransmittalOperations.Acknowledged, val, iTransId, oDsTarnsDocAck, sTT, ref ssMessage, ref ssSubject, ref szMsg);
                        if (!SendMail(ssSubject, ssMessage, ref szMsg))
                        {
                            if (szMsg.Length > 0)
                                MessageBox.Show(szMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                        oProcessDs = new DataSet();

                        oProcessDs.Merge(oAcknowledge_W_TransmittalDs.Tables["PROCESS_DETAILS"]);
                        szMessage = "Create Acknowlegment for the following transmittal";
                        ret = oNUtils.CreateErrorTable(ref oProcessDs, ref szMsg);
                        if (ret == (int)Shared.NucleusEnumerators.ReturnCode.Failure && szMsg.Length > 0)
                        {
                            throw new Exception(szMsg);
                        }
                        if (oProcessDs != null && oProcessDs.Tables.Count > 0 && oProcessDs.Tables[0].Rows.Count > 0)
                        {
                            oNUtils.ShowHelpWindow(oProcessDs, szMessage, (int)Shared.NucleusEnumerators.Admin.ProcessStatus.Error, ref iProcesslistCount);
                        }

                    }
                    else if ((int)(oTransmittalRetVal) == (int)Shared.NucleusEnumerators.ReturnCode.Failure && szErrorMessage.Length > 0)
                    {
                        // Plain failure with an error text is raised to the catch, which shows and
                        // logs it.
                        throw new Exception(szErrorMessage);
                    }
                }


                // Reached with ret from the success path, from the warning path, or still at its
                // initial value when no branch changed it.
                if (ret != (int)Enumerators.ReturnCode.Success)
                {

                    MessageBox.Show(szMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                // Set just before closing so the caller can see that the submit went through;
                // Close still passes through frmAck_FormClosing.
                bAcknowledged = true;
                this.Close();

            }
            catch (Exception oException)
            {
                MessageBox.Show(oException.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                try
                {
                    oTools.ErrorLog(oException.ToString(), oException.Message, "", this.Name, "Transmittal");
                }
                catch
                {
                }
            }

        }

        /// <summary>
        /// Returns the server date string, or an empty string when GetDate fails or throws.
        /// </summary>
        private string GetDate()
        {
            int ret = 1;
          
            string szMsg = "";
            string ssLogin = "";
            try
            {

                ret = oTools.GetDate(ref ssLogin, ref szMsg);
                if (ret != (int)Enumerators.ReturnCode.Success)
                {
                    return ssLogin = string.Empty;
                }


                return ssLogin;
            }
            catch
            {
                return ssLogin = string.Empty;
            }
        }
        /// <summary>
        /// The first close request is cancelled and the form is only hidden; bCanClose is then
        /// true, so the next request closes it.
        /// </summary>
        private void frmAck_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (!bCanClose)
                {
                    bCanClose = true;
                    e.Cancel = true;
                    this.Hide();
                }
            }
            catch (Exception oException)
            {
                try
                {
                    oTools.ErrorLog(oException.ToString(), oException.Message, "frmAck_FormClosing", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The menu and toolbar handlers for add, view, copy and remove only call the shared method
        /// and show the text of any exception that escapes it.
        /// </summary>
        private void tsmAddAttachment_Click(object sender, EventArgs e)
        {
            try
            {
                this.AddAttachment();
            }
            catch (Exception oException)
            {
                MessageBox.Show(oException.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        private void AddAttachment()
        {
            int iRetVal = -1;
            string szMsg = string.Empty;
            string[] saPrm = new string[1];
            string[] saName = new string[1];
            int iFileId = 0;
            int iRetVal1 = -1;
            Utilities.DocumentTools oDocTools = new DocumentTools(ref oTools);
            DataSet oDSPurpose = new DataSet();
            DataTable oDTablePurpose = new DataTable();
            try
            {
               frmAddAttachment ofrmAddAttachment = new frmAddAttachment(ref oTools, iTransId);
               ofrmAddAttachment.DateTime = dtpAckOn.Value;

                DataSet oAddAttachTempDs = new DataSet();
                DataSet oDS = new DataSet();

                if (sDragItems != null && sDragItems.Length != 0) ofrmAddAttachment.sDragFilePath = sDragItems[0];
                ofrmAddAttachment.ShowDialog();
                oAddAttachTempDs = ofrmAddAttachment.oDsFileAttach;
                oAddAttachTempDs.AcceptChanges();

                if (oAddAttachTempDs != null && oAddAttachTempDs.Tables.Count > 0 && oAddAttachTempDs.Tables[0].Rows.Count > 0)
                {

                    // Add_File returns the new file id through iFileId; on failure it throws and
                    // no row is added.
                    iRetVal = oDocTools.Add_File(ref iFileId, oAddAttachTempDs.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString(), ref szMsg, Shared.NucleusEnumerators.Document.DocumentType.CorrespondenceAckAttachments);
                    if (iRetVal != (int)Enumerators.ReturnCode.Success)
                        throw new Exception(szMsg);

                    DataRow dr;
                    dr = oDsFile.Tables[0].NewRow();
                    dr["TRANS_ID"] = iTransId;
                    dr["ORIGINAL_F_NAME"] = oAddAttachTempDs.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                    dr["ACK_FILE_REMARKS"] = oAddAttachTempDs.Tables[0].Rows[0]["DESCRIPTION"].ToString();
                    dr["ACK_FILE_ID"] = iFileId;
                    dr["ROW_STATUS"] = "I";

                    oDsFile.Tables[0].Rows.Add(dr);

                    oDsFile.AcceptChanges();

                    // Unbinding and rebinding the view makes the tree pick up the new row.
                    xtlAttachment.DataSource = null;
                    xtlAttachment.DataSource = oDsFile.Tables[0].DefaultView;

                    if (xtlAttachment.Selection.Count == 1)
                    {
                        tsbViewAttachment.Enabled = true;
                        tsbCopyAttachment.Enabled = true;
                        tsbRemoveAttachment.Enabled = true;
                    }
                    else
                    {
                        tsbViewAttachment.Enabled = false;
                        tsbCopyAttachment.Enabled = false;
                        tsbRemoveAttachment.Enabled = false;
                    }

                    xtlAttachment.KeyFieldName = null;
                    xtlAttachment.RootValue = null;

                    xtlAttachment.Refresh();
                    xtlAttachment.RefreshDataSource();
                }
            }
            catch (Exception oException)
            {
                MessageBox.Show(oException.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                try
                {
                    oTools.ErrorLog(oException.ToString(), oException.Message, "", this.Name, "Transmittal");
                }
                catch
                {
                }
            }

        }

        /// <summary>
        /// Writes or clears a single acknowledgement file id and remark on TRANSMITTAL_MST. A
        /// positive iFileID attaches it with the given remark; zero or less sets the id to null and
        /// the remark to empty text, since DBNull.Value.ToString() returns an empty string. An
        /// execution failure or exception is logged and returns Failure; iShowMessage decides
        /// whether the attach or detach message is shown.
        /// </summary>
        private int UpdateFileID(int iTransID, int iFileID, string sFileRemarks, bool iShowMessage, ref string rsErr)
        {
           

            int iRetVal = -1;
            string[] saQry = new string[1];
            string[] saResult = new string[1];

            string szActionAttach = string.Empty;
            try
            {
                if (iFileID > 0)
                {
                    saQry[0] = "UPDATE  TRANSMITTAL_MST SET ACK_FILE_ID = " + iFileID.ToString() + " ,ACK_FILE_REMARKS= N'" + oTools.CompileSQL(sFileRemarks) + "'" +
                                "WHERE  TRANS_ID = " + iTransID.ToString();
                    szActionAttach = "ATTACH";
                }
                else
                {
                    saQry[0] = "UPDATE  TRANSMITTAL_MST SET ACK_FILE_ID = null  , ACK_FILE_REMARKS= N'" + DBNull.Value?.ToString() + "'" +" WHERE TRANS_ID = " + iTransID.ToString();
                    szActionAttach = "DETACH";
                }

                iRetVal = oTools.ExecuteSQL(oTools.Native, saQry, ref saResult, ref rsErr);
                if (iRetVal != (int)Enumerators.ReturnCode.Success)
                    throw new Exception();

                // The first result entry is parsed as a return code; with Success, the action word
                // picks the message to show.
                if (Convert.ToInt32(saResult[0].ToString()) == (int)Enumerators.ReturnCode.Success)
                {
                    if (szActionAttach.ToUpper() == "ATTACH")
                    {
                        if (iShowMessage)
                            MessageBox.Show(MsgManager.GetMessage("M_1737"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return (int)Enumerators.ReturnCode.Success;
                    }
                    else if (szActionAttach.ToUpper() == "DETACH")
                    {
                        if (iShowMessage)
                            MessageBox.Show(MsgManager.GetMessage("M_1739"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return (int)Enumerators.ReturnCode.Success;
                    }

                }
            }
            catch (Exception oException)
            {
                try
                {
                    oTools.ErrorLog(oException.ToString(), oException.Message, "", this.Name, "Transmittal");
                }
                catch
                {
                }
 return (int)Enumerators.ReturnCode.Failure;
            }
 return (int)Enumerators.ReturnCode.Success;
        }

        private void tsmViewAttachment_Click(object sender, EventArgs e)
        {
            try
            {
                this.ViewAttachment();
            }
            catch (Exception oException)
            {
                MessageBox.Show(oException.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        /// <summary>
        /// Opens the first selected attachment by its file id. A blank id does nothing, and a
        /// failed view is only logged, with no message to the user.
        /// </summary>
        private void ViewAttachment()
        {
            int iRetVal = -1;
            string szErr = string.Empty;
            cTrans oTransMod = new cTrans(ref oTools);
            try
            {

                if (xtlAttachment.Selection.Count > 0)
                {

                    if (xtlAttachment.Selection[0]["ACK_FILE_ID"].ToString().Trim() != "")
                    {


                        int iFileNo = Convert.ToInt32(xtlAttachment.Selection[0]["ACK_FILE_ID"].ToString());
                        iRetVal = oTransMod.ViewAttachedFile(iFileNo, ref szErr);
                        if (iRetVal != (int)Enumerators.ReturnCode.Success)
                            throw new Exception();

                    }
                }
            }
            catch (Exception oException)
            {
                try
                {
                    oTools.ErrorLog(oException.ToString(), oException.Message, "", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
        }
        private void tsmCopyAttachment_Click(object sender, EventArgs e)
        {
            try
            {
                this.CopyAttachment();
            }
            catch (Exception oException)
            {
                MessageBox.Show(oException.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

        }
        /// <summary>
        /// Offers a save dialog prefilled with W_, the file id, an underscore and the original file
        /// name, then copies the stored file to the chosen path and confirms. For example id 42
        /// with C:\docs\Spec.pdf suggests W_42_Spec.pdf.
        /// </summary>
        private void CopyAttachment()
        {
            int iRetVal = -1;
            string szErr = string.Empty;
            string szFileDownLoadName = "W_";
            Utilities.DocumentTools oDocTools = new DocumentTools(ref oTools);
            try
            {

                if (xtlAttachment.Selection.Count > 0)
                {
                    if (xtlAttachment.Selection[0]["ACK_FILE_ID"].ToString().Trim() == "")
                    {
                        MessageBox.Show(MsgManager.GetMessage("M_2183"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    szFileDownLoadName += xtlAttachment.Selection[0]["ACK_FILE_ID"].ToString().Trim();
                    // Splitting into name and extension and joining them again drops any folder
                    // part of the stored name.
                    string sFileType = System.IO.Path.GetExtension(xtlAttachment.Selection[0]["ORIGINAL_F_NAME"].ToString().Trim());
                    string sFileName = System.IO.Path.GetFileNameWithoutExtension(xtlAttachment.Selection[0]["ORIGINAL_F_NAME"].ToString().Trim());
                    sFileName += sFileType;
                    szFileDownLoadName += '_' + sFileName;

                    using (SaveFileDialog fDialog = new SaveFileDialog())
                    {
                        fDialog.Title = "Save  Attachment";
                        fDialog.FileName = szFileDownLoadName;
                        if (fDialog.ShowDialog() == DialogResult.OK)
                        {
                            string szPath = fDialog.FileName;
                            if (szPath != string.Empty)
                            {
                                // Copy_File takes the path by reference; success shows a
                                // confirmation, while a failure shows nothing.
                                iRetVal = oDocTools.Copy_File(Convert.ToInt32(xtlAttachment.Selection[0]["ACK_FILE_ID"].ToString()), ref szPath, ref szErr);
                                if (iRetVal == (int)Enumerators.ReturnCode.Success)
                                {
                                    MessageBox.Show(MsgManager.GetMessage("M_1745"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception oException)
            {
                try
                {
                    oTools.ErrorLog(oException.ToString(), oException.Message, "", this.Name, "Transmittal");
                }
                catch
                {
                }

            }
        }
        private void tsmRemoveAttachment_Click(object sender, EventArgs e)
        {
            try
            {
                this.RemoveAttachment();
            }
            catch (Exception oException)
            {
                MessageBox.Show(oException.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

        }
        /// <summary>
        /// Removes the file through DocumentTools at once, before OK is pressed, then updates the
        /// list. A saved row (A) is marked D and hidden by a row filter, so btnOk_Click can send
        /// its removal; a row in any other status is deleted from the tree instead. Only a return
        /// of -1 from Remove_File is treated as failure.
        /// </summary>
        private void RemoveAttachment()
        {
            int iRetVal = -1;
            string szErr = string.Empty;
            int iFileId = 0;
            string[] ardata = new string[1];
            string[] arResult = new string[1];
            string szFilter = string.Empty;
            Utilities.DocumentTools oDocTools = new DocumentTools(ref oTools);
            string szTransUser = string.Empty;
            bool bMarkedRemoved = false;
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                if (xtlAttachment.Selection[0] == null)
                {
                    MessageBox.Show(MsgManager.GetMessage("M_2115"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    Cursor.Current = Cursors.Default;
                    return;
                }
                if (xtlAttachment.Selection.Count > 0)
                {

                    if (xtlAttachment.Selection[0]["ACK_FILE_ID"].ToString().Trim() == "")
                    {
                        MessageBox.Show(MsgManager.GetMessage("M_2115"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        Cursor.Current = Cursors.Default;
                        return;
                    }
                }

                 // Same recipient or Read-security check as in btnOk_Click; without access the
                 // method returns before anything is removed.
                 szFilter = string.Format("SELECT TRANS_TO_CC_DL_DET.USER_ID FROM TRANS_TO_CC_DL_DET  WHERE TO_CC_DL<>2 AND USER_ID=N'{0}' AND TRANS_ID={1}",oTools.LoginName.Replace("'", "''"),iTransId);
                 oTools.GetFieldValue(szFilter, ref szTransUser, ref szErr);
                 if (!szTransUser.Equals(oTools.LoginName))
                 {
                     CSecurity oSecurity = new CSecurity(ref oTools);
                     bool bCheckSecurity = false;
                     bCheckSecurity = oSecurity.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.CORRESPONDENCE_TRANS, -1, oTools.LoginName, CSecurity.SecurityAccess.Read, ref szErr);

                     if (!bCheckSecurity)
                     {
                         if (szErr != string.Empty)
                         {
                             MessageBox.Show(szErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                         }
                         return;
                     }

                 }

                iFileId = Convert.ToInt32(xtlAttachment.Selection[0]["ACK_FILE_ID"].ToString());
                iRetVal = oDocTools.Remove_File(iFileId, ref szErr);
                if (iRetVal == -1)
                    throw new Exception();


                if (oDsFile != null && oDsFile.Tables.Count > 0 && oDsFile.Tables[0].Rows.Count > 0)
                {
                    DataRow[] oRow;

                    // Only a row still in status A is matched, so a row already marked D is not
                    // marked a second time.
                    oRow = oDsFile.Tables[0].Select("ACK_FILE_ID=" + iFileId + " AND ROW_STATUS='A'");
                    if ((oRow != null) && (oRow.Length > 0))
                    {
                        oRow[0]["ROW_STATUS"] = 'D';
                        bMarkedRemoved = true;
                        // The filter hides D rows from the tree but keeps them in the table for
                        // btnOk_Click.
                        oDsFile.Tables[0].DefaultView.RowFilter = "ROW_STATUS <> 'D'";
                        xtlAttachment.RefreshDataSource();
                    }
                }
                // Rows not found in status A, such as ones added in this session, are deleted from
                // the tree.
                if (iRetVal == (int)Enumerators.ReturnCode.Success && !bMarkedRemoved)
                {
                    this.xtlAttachment.DeleteNode(this.xtlAttachment.Selection[0]);
                }

                Cursor.Current = Cursors.Default;
                // After removal the buttons follow the remaining selection: with nothing selected,
                // view, copy and remove are disabled.
                if (xtlAttachment.Selection != null && xtlAttachment.Selection.Count == 0)
                {
                    tsbViewAttachment.Enabled = false;
                    tsbCopyAttachment.Enabled = false;
                    tsbRemoveAttachment.Enabled = false;

                }
                else
                {
                    tsbViewAttachment.Enabled = true;
                    tsbCopyAttachment.Enabled = true;
                    tsbRemoveAttachment.Enabled = true;
                }
            }
            catch (Exception oException)
            {
                Cursor.Current = Cursors.Default;
                try
                {
                    oTools.ErrorLog(oException.ToString(), oException.Message, "", this.Name, "Transmittal");
                }
                catch
                {
                }

            }

        }
        /// <summary>
        /// Applies the exactly-one-selected rule to the context menu items each time the menu
        /// opens.
        /// </summary>
        private void cmnuAttachment_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {

                tsmAddAttachment.Enabled = true;

                if (xtlAttachment.Selection.Count == 1)
                {

                    tsmViewAttachment.Enabled = true;
                    tsmCopyAttachment.Enabled = true;
                    tsmRemoveAttachment.Enabled = true;
                }
                else
                {
                    tsmViewAttachment.Enabled = false;
                    tsmCopyAttachment.Enabled = false;
                    tsmRemoveAttachment.Enabled = false;
                }
           
        }

        private void tsbAddAttachment_Click(object sender, EventArgs e)
        {
            try
            {
                this.AddAttachment();
            }
            catch (Exception oException)
            {
                MessageBox.Show(oException.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

        }

        private void tsbViewAttachment_Click(object sender, EventArgs e)
        {
            try
            {
                this.ViewAttachment();
            }
            catch (Exception oException)
            {
                MessageBox.Show(oException.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void tsbCopyAttachment_Click(object sender, EventArgs e)
        {
            try
            {
                this.CopyAttachment();
            }
            catch (Exception oException)
            {

                MessageBox.Show(oException.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }


        }

        private void tsbRemoveAttachment_Click(object sender, EventArgs e)
        {
            try
            {
                this.RemoveAttachment();
            }
            catch (Exception oException)
            {
                MessageBox.Show(oException.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }


        }

        /// <summary>
        /// Accepts a single dropped item. GetDragItemType fills sDragItems; more than one item
        /// shows a message, and one existing file or saved mail goes to AddAttachment, which reads
        /// sDragItems[0]. Folders are not added. The finally block clears sDragItems on every path.
        /// </summary>
        private void xtlAttachment_DragDrop(object sender, DragEventArgs e)
        {
            int iDragItemCount = -1;
            bool bRetVal = false;
            Enumerators.AddFileType eAddFileType = Enumerators.AddFileType.AddFile;

            try
            {
                try
                {

                    bRetVal = GetDragItemType(sender, e, ref eAddFileType, ref sDragItems, ref iDragItemCount);
                    if (sDragItems.Length > 1)
                    {
                        MessageBox.Show(MsgManager.GetMessage("M_17400"),
                        oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }

                    if (sDragItems.Length == 1)
                    {

                        if ((eAddFileType == Enumerators.AddFileType.AddFile) || (eAddFileType == Enumerators.AddFileType.AddMail))
                        {
                            if (System.IO.File.Exists(sDragItems[0]))
                            {
                                AddAttachment();

                            }
                        }
                    }



                }
                catch (Exception oException)
                {
                    MessageBox.Show(oException.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    try
                    {
                        oTools.ErrorLog(oException.ToString(), oException.Message, "xtlAttachment_DragDrop", this.Name, "Transmittal");
                    }
                    catch { }
                }

            }
            finally
            {
                sDragItems = null;
            }
        }

        /// <summary>
        /// Allows a copy drop for ordinary file drops and for virtual file data described by
        /// FileGroupDescriptor; any other data is refused.
        /// </summary>
        private void xtlAttachment_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                if (e.Data.GetDataPresent(DataFormats.FileDrop) || e.Data.GetDataPresent("FileGroupDescriptor"))
                    e.Effect = DragDropEffects.Copy;
                else
                    e.Effect = DragDropEffects.None;
            }
            catch (Exception oException)
            {
                MessageBox.Show(oException.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                try
                {
                    oTools.ErrorLog(oException.ToString(), oException.Message, "xtlAttachment_DragEnter", this.Name, "Transmittal");
                }
                catch { }
            }
        }

        /// <summary>
        /// Works out what was dropped and writes the resulting paths into the sDragItems argument,
        /// which the drop handler passes as the field itself. Three sources are handled: plain file
        /// paths, a single virtual file written to the temp folder, and mails fetched through the
        /// AppLink object. It returns false for mixed files and folders or on any exception.
        /// </summary>
        private bool GetDragItemType(object sender, System.Windows.Forms.DragEventArgs e, ref Enumerators.AddFileType eAddFileType, ref string[] sDragItems, ref int iDragItemCount)
        {
            bool bFoldersPresent = false;
            bool bFilesPresent = false;
            bool bOutlookPresent = false;
            string szTempFileName = string.Empty;
            string szFileName = string.Empty;

            string rsSQL = string.Empty;
            DataSet oDSPurpose = new DataSet();
            try
            {
                string[] asDragFiles = (string[])e.Data.GetData(System.Windows.Forms.DataFormats.FileDrop);
                if (asDragFiles != null && asDragFiles.Length > 0)
                {
                    sDragItems = asDragFiles;
                    iDragItemCount = asDragFiles.Length;
                    // Each item sets the flag for its kind, and an item that is neither clears
                    // both flags, so the result depends on the items after it. Files together with
                    // folders are refused with a message.
                    foreach (string sItem in asDragFiles)
                    {
                        try
                        {
                            if (System.IO.Directory.Exists(sItem))
                                bFoldersPresent = true;
                            else if (System.IO.File.Exists(sItem))
                                bFilesPresent = true;
                            else
                            {
                                bFoldersPresent = false;
                                bFilesPresent = false;
                            }
                        }
                        catch (Exception)
                        {
                            bFoldersPresent = false;
                            bFilesPresent = false;
                            break;
                        }
                    }
                    if ((bFoldersPresent) && (bFilesPresent))
                    {
                        System.Windows.Forms.MessageBox.Show(WMsg.MsgManager.GetMessage("M_4926"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                    if (bFoldersPresent)
                    {
                        eAddFileType = Enumerators.AddFileType.AddFolder;
                        return true;
                    }

                    if (bFilesPresent)
                    {
                        eAddFileType = Enumerators.AddFileType.AddFile;
                        return true;
                    }
                }
                else
                {

                    // When the RenPrivateMessages format is absent, the first 512 bytes of the
                    // descriptor are read and the name is built one byte per character, starting
                    // at index 76, up to the first zero byte.
                    if (!e.Data.GetDataPresent("RenPrivateMessages"))
                    {
                        System.IO.Stream fgs = (System.IO.Stream)e.Data.GetData("FileGroupDescriptor");
                        Byte[] b = new byte[512];
                        fgs.Read(b, 0, 512);
                        System.Text.StringBuilder fileName = new System.Text.StringBuilder("");

                        for (int i = 76; b[i] != 0; i++)
                        {
                            fileName.Append(Convert.ToChar(b[i]));
                        }

                        fgs.Close();

                        // The content stream is written to the temp folder under that name;
                        // FileMode.Create overwrites an earlier file with the same name. The temp
                        // path becomes the single drag item.
                        string path = System.IO.Path.GetTempPath();
                        szTempFileName = path + fileName;
                        szFileName = fileName.ToString();

                        System.IO.MemoryStream ms = (System.IO.MemoryStream)e.Data.GetData("FileContents", true);

                        Byte[] bt = new byte[ms.Length];
                        ms.Position = 0;
                        ms.Read(bt, 0, (int)ms.Length);

                        System.IO.FileStream fs = new System.IO.FileStream(szTempFileName, System.IO.FileMode.Create);
                        fs.Write(bt, 0, bt.Length);
                        fs.Close();


                        eAddFileType = Enumerators.AddFileType.AddFile;
                        iDragItemCount = 1;

                        asDragFiles = new string[1];
                        asDragFiles[0] = szTempFileName;
                        sDragItems = asDragFiles;
                        return true;
                    }
                    else if (e.Data.GetDataPresent("FileGroupDescriptor"))
                    {


                        // Otherwise the selected mails are saved through the AppLink object as RFC
                        // 822 messages with attachments, and each MAILFILEPATH becomes a drag item
                        // of type AddMail.
                        AppLink.WrenchOutlookLink oOut = new AppLink.WrenchOutlookLink();
                        string szErMsg = string.Empty;
                        oDSPurpose = oOut.Get_SelectedMails(0, Shared.NucleusEnumerators.Admin.SaveAsType.RFC822Msg,Shared.NucleusEnumerators.Admin.AttachmentsValue.UsingAttachments, ref szErMsg);
                        int iMailCnt = oDSPurpose.Tables["MailDetails"].Rows.Count;
                        string[] strOrgPathNames = new string[iMailCnt];

                        for (int i = 0; i < iMailCnt; i++)
                        {
                            strOrgPathNames[i] = oDSPurpose.Tables["MailDetails"].Rows[i]["MAILFILEPATH"].ToString();
                        }
                        sDragItems = strOrgPathNames;
                        iDragItemCount = strOrgPathNames.Length;
                        eAddFileType = Enumerators.AddFileType.AddMail;
                        return true;

                    }

                }

            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Toggles the mail panel: expanding sets the height to 580 and loads the field list if it
        /// is still empty, and collapsing sets it to 375.
        /// </summary>
        private void lnkMailConfigure_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

            if (splitContainer1.Panel2Collapsed)
            {
                splitContainer1.Panel2Collapsed = false;
                this.Height = 580;

                if ((oDsProperties == null || oDsProperties.Tables.Count == 0) || oDsProperties.Tables[0].Rows.Count == 0)
                {
                    FillProperties();
                }

            }
            else
            {
                splitContainer1.Panel2Collapsed = true;
                this.Height = 375;
            }
        }

        /// <summary>
        /// Loads the tag field names for the combo box. The UNION adds a placeholder row with
        /// IS_CUSTOM -1, and ORDER BY IS_CUSTOM sorts it first, then the standard fields (0), then
        /// those from CUSTOM_OBJECT_CHAR_DETAILS (1). Errors are swallowed and the box stays empty.
        /// </summary>
        private void FillProperties()
        {
            try
            {
                string[] m_saPrms = new string[1];


                string szErr = string.Empty;
                int iRetVal = -1;


                m_saPrms[0] = string.Format("*, SELECT distinct '<< Select from List >>' as FIELD_DESCR,-1 as IS_CUSTOM FROM FIELD_MAPPING_DETAILS UNION \r\n" +
                                            "                        SELECT FIELD_DESCR,CASE WHEN TABLE_NAME='CUSTOM_OBJECT_CHAR_DETAILS' \r\n" +
                                            "                        THEN 1 ELSE 0 END AS IS_CUSTOM \r\n" +
                                            "                        FROM FIELD_MAPPING_DETAILS where OBJECT_NAME='TRANSMITTAL'\r\n" +
                                            "                        ORDER BY IS_CUSTOM, FIELD_DESCR ");

                iRetVal = oTools.GetData(oTools.Native, m_saPrms, ref oDsProperties, ref szErr);

                if (iRetVal == (int)Enumerators.ReturnCode.Success)
                {
                    if (oDsProperties != null && oDsProperties.Tables.Count > 0 && oDsProperties.Tables[0].Rows.Count > 0)
                    {
                        cboProperties.DataSource = oDsProperties.Tables[0].DefaultView;
                        cboProperties.DisplayMember = "FIELD_DESCR";
                        cboProperties.ValueMember = "FIELD_DESCR";
                    }
                }
            }
            catch
            {

            }

        }

        /// <summary>
        /// Inserts &lt;&lt;field&gt;&gt; at iPos in the last clicked text box. For example text
        /// Hello, iPos 2 and field X give He&lt;&lt;X&gt;&gt;llo, and iPos becomes 7. The
        /// placeholder entry inserts nothing, and an insert that would exceed MaxLength is dropped.
        /// </summary>
        private void btnInsert_Click(object sender, EventArgs e)
        {
            try
            {
                string Instring = string.Empty;
                string Origstring = string.Empty;
                string strleft = string.Empty;
                string strright = string.Empty;
                int lenstrleft = 0;
                if (cboProperties.Text != "<< Select from List >>")
                {

                    if (oTextBox1 != null)
                    {
                        // Out-of-range positions are clamped to the end of the text, so a negative
                        // or too large iPos appends the tag.
                        if (iPos < 0)
                        {
                            iPos = oTextBox1.Text.Length;
                        }
                        if (iPos >= oTextBox1.Text.Length)
                        {
                            iPos = oTextBox1.Text.Length;
                        }
                        strleft = oTextBox1.Text.Substring(0, iPos);
                        lenstrleft = oTextBox1.Text.Length - iPos;
                        strright = oTextBox1.Text.Substring(iPos, lenstrleft);

                        Instring = "<<" + cboProperties.Text + ">>";

                        if (oTextBox1.Text.Length + Instring.Length > oTextBox1.MaxLength)
                            return;
                        Origstring = oTextBox1.Text;
                        oTextBox1.Text = Origstring + Instring;
                        oTextBox1.Text = strleft + Instring + strright;
                        iPos = iPos + Instring.Length;
                    }
                    else
                    {
                        MessageBox.Show(MsgManager.GetMessage("M_2843"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }


                }
            }

            catch (Exception oException)
            {
                MessageBox.Show(oException.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                try
                {
                    oTools.ErrorLog(oException.ToString(), oException.Message, "btnInsert_Click", this.Name, "Transmittal");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Remembers the body box and its caret as the tag insert target; a caret moved only by the
        /// keyboard is not captured.
        /// </summary>
        private void txtContent_Click(object sender, EventArgs e)
        {
            try
            {
                iPos = txtContent.SelectionStart;
                oTextBox1 = txtContent;
            }

            catch (Exception oException)
            {
                try
                {
                    oTools.ErrorLog(oException.ToString(), oException.Message, "txtContent_Click ", "frmAck", "Transmittal");
                }
                catch
                {
                }
            }
        }

        private void txtSubject_Click(object sender, EventArgs e)
        {
            try
            {


                iPos = txtSubject.SelectionStart;
                oTextBox1 = txtSubject;
            }
            catch (Exception oException)
            {
                try
                {
                    oTools.ErrorLog(oException.ToString(), oException.Message, "txtSubject_Click ", "frmAck", "Transmittal");
                }
                catch
                {
                }
            }
        }

        private void xtlAttachment_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
        {
        }

        private void panel3_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Designer container; Dispose releases it together with the components it holds.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: Panel1 of the split container holds the attachment group and Panel2
        /// the mail template controls, the acknowledgement fields sit in gbAck, and OK and Cancel
        /// in groupBox1. Sizes and captions come from the resource file. The tree accepts drops,
        /// and the date picker shows a check box, whose Checked state decides whether a date is
        /// sent. Cancel is the form's CancelButton, so Esc takes the same close path.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAck));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.gbAttachment = new System.Windows.Forms.GroupBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.xtlAttachment = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn5 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn6 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn7 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn8 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.cmnuAttachment = new System.Windows.Forms.ContextMenuStrip();
            this.tsmAddAttachment = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmViewAttachment = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmCopyAttachment = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmRemoveAttachment = new System.Windows.Forms.ToolStripMenuItem();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lnkMailConfigure = new System.Windows.Forms.LinkLabel();
            this.tsAttachment = new System.Windows.Forms.ToolStrip();
            this.tsbAddAttachment = new System.Windows.Forms.ToolStripButton();
            this.tsbViewAttachment = new System.Windows.Forms.ToolStripButton();
            this.tsbCopyAttachment = new System.Windows.Forms.ToolStripButton();
            this.tsbRemoveAttachment = new System.Windows.Forms.ToolStripButton();
            this.btnInsert = new System.Windows.Forms.Button();
            this.cboProperties = new System.Windows.Forms.ComboBox();
            this.txtSubject = new System.Windows.Forms.TextBox();
            this.txtContent = new System.Windows.Forms.TextBox();
            this.lblSubject = new System.Windows.Forms.Label();
            this.lblContent = new System.Windows.Forms.Label();
            this.gbAck = new System.Windows.Forms.GroupBox();
            this.txtRem = new System.Windows.Forms.TextBox();
            this.lblRem = new System.Windows.Forms.Label();
            this.dtpAckOn = new System.Windows.Forms.DateTimePicker();
            this.txtAckBy = new System.Windows.Forms.TextBox();
            this.lblAckBy = new System.Windows.Forms.Label();
            this.lblAckDt = new System.Windows.Forms.Label();
            this.txtRef = new System.Windows.Forms.TextBox();
            this.lblRef = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.gbAttachment.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtlAttachment)).BeginInit();
            this.cmnuAttachment.SuspendLayout();
            this.panel3.SuspendLayout();
            this.tsAttachment.SuspendLayout();
            this.gbAck.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.gbAttachment);
            resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.btnInsert);
            this.splitContainer1.Panel2.Controls.Add(this.cboProperties);
            this.splitContainer1.Panel2.Controls.Add(this.txtSubject);
            this.splitContainer1.Panel2.Controls.Add(this.txtContent);
            this.splitContainer1.Panel2.Controls.Add(this.lblSubject);
            this.splitContainer1.Panel2.Controls.Add(this.lblContent);
            // 
            // gbAttachment
            // 
            this.gbAttachment.Controls.Add(this.panel2);
            this.gbAttachment.Controls.Add(this.tsAttachment);
            resources.ApplyResources(this.gbAttachment, "gbAttachment");
            this.gbAttachment.Name = "gbAttachment";
            this.gbAttachment.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.xtlAttachment);
            this.panel2.Controls.Add(this.panel3);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // xtlAttachment
            // 
            this.xtlAttachment.AllowDrop = true;
            this.xtlAttachment.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn5,
            this.treeListColumn6,
            this.treeListColumn7,
            this.treeListColumn8});
            this.xtlAttachment.ContextMenuStrip = this.cmnuAttachment;
            resources.ApplyResources(this.xtlAttachment, "xtlAttachment");
            this.xtlAttachment.Name = "xtlAttachment";
            this.xtlAttachment.OptionsBehavior.Editable = false;
            this.xtlAttachment.OptionsMenu.EnableColumnMenu = false;
            this.xtlAttachment.OptionsMenu.EnableFooterMenu = false;
            this.xtlAttachment.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.xtlAttachment.OptionsView.ShowRoot = false;
            this.xtlAttachment.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.xtlAttachment_FocusedNodeChanged);
            this.xtlAttachment.DragDrop += new System.Windows.Forms.DragEventHandler(this.xtlAttachment_DragDrop);
            this.xtlAttachment.DragEnter += new System.Windows.Forms.DragEventHandler(this.xtlAttachment_DragEnter);
            // 
            // treeListColumn5
            // 
            resources.ApplyResources(this.treeListColumn5, "treeListColumn5");
            this.treeListColumn5.FieldName = "TRANS_ID";
            this.treeListColumn5.Name = "treeListColumn5";
            // 
            // treeListColumn6
            // 
            resources.ApplyResources(this.treeListColumn6, "treeListColumn6");
            this.treeListColumn6.FieldName = "ORIGINAL_F_NAME";
            this.treeListColumn6.Name = "treeListColumn6";
            this.treeListColumn6.OptionsColumn.AllowEdit = false;
            this.treeListColumn6.OptionsColumn.AllowMove = false;
            this.treeListColumn6.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.treeListColumn6.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // treeListColumn7
            // 
            resources.ApplyResources(this.treeListColumn7, "treeListColumn7");
            this.treeListColumn7.FieldName = "ACK_FILE_ID";
            this.treeListColumn7.Name = "treeListColumn7";
            // 
            // treeListColumn8
            // 
            resources.ApplyResources(this.treeListColumn8, "treeListColumn8");
            this.treeListColumn8.FieldName = "ACK_FILE_REMARKS";
            this.treeListColumn8.Name = "treeListColumn8";
            // 
            // cmnuAttachment
            // 
            this.cmnuAttachment.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmAddAttachment,
            this.tsmViewAttachment,
            this.tsmCopyAttachment,
            this.tsmRemoveAttachment});
            this.cmnuAttachment.Name = "cmnuAttachment";
            resources.ApplyResources(this.cmnuAttachment, "cmnuAttachment");
            this.cmnuAttachment.Opening += new System.ComponentModel.CancelEventHandler(this.cmnuAttachment_Opening);
            // 
            // tsmAddAttachment
            // 
            this.tsmAddAttachment.Image = global::Transmittal.Properties.Resources.btnAddRelatedItem1;
            this.tsmAddAttachment.Name = "tsmAddAttachment";
            resources.ApplyResources(this.tsmAddAttachment, "tsmAddAttachment");
            this.tsmAddAttachment.Click += new System.EventHandler(this.tsmAddAttachment_Click);
            // 
            // tsmViewAttachment
            // 
            this.tsmViewAttachment.Image = global::Transmittal.Properties.Resources.navBarItemView_SmallImage;
            this.tsmViewAttachment.Name = "tsmViewAttachment";
            resources.ApplyResources(this.tsmViewAttachment, "tsmViewAttachment");
            this.tsmViewAttachment.Click += new System.EventHandler(this.tsmViewAttachment_Click);
            // 
            // tsmCopyAttachment
            // 
            this.tsmCopyAttachment.Image = global::Transmittal.Properties.Resources.tsmCopyOut_Image;
            this.tsmCopyAttachment.Name = "tsmCopyAttachment";
            resources.ApplyResources(this.tsmCopyAttachment, "tsmCopyAttachment");
            this.tsmCopyAttachment.Click += new System.EventHandler(this.tsmCopyAttachment_Click);
            // 
            // tsmRemoveAttachment
            // 
            this.tsmRemoveAttachment.Image = global::Transmittal.Properties.Resources.navBarItemDelete_SmallImage;
            this.tsmRemoveAttachment.Name = "tsmRemoveAttachment";
            resources.ApplyResources(this.tsmRemoveAttachment, "tsmRemoveAttachment");
            this.tsmRemoveAttachment.Click += new System.EventHandler(this.tsmRemoveAttachment_Click);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.lnkMailConfigure);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            this.panel3.Paint += new System.Windows.Forms.PaintEventHandler(this.panel3_Paint);
            // 
            // lnkMailConfigure
            // 
            resources.ApplyResources(this.lnkMailConfigure, "lnkMailConfigure");
            this.lnkMailConfigure.Name = "lnkMailConfigure";
            this.lnkMailConfigure.TabStop = true;
            this.lnkMailConfigure.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkMailConfigure_LinkClicked);
            // 
            // tsAttachment
            // 
            this.tsAttachment.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbAddAttachment,
            this.tsbViewAttachment,
            this.tsbCopyAttachment,
            this.tsbRemoveAttachment});
            resources.ApplyResources(this.tsAttachment, "tsAttachment");
            this.tsAttachment.Name = "tsAttachment";
            // 
            // tsbAddAttachment
            // 
            this.tsbAddAttachment.Image = global::Transmittal.Properties.Resources.btnAddRelatedItem_Image;
            resources.ApplyResources(this.tsbAddAttachment, "tsbAddAttachment");
            this.tsbAddAttachment.Name = "tsbAddAttachment";
            this.tsbAddAttachment.Click += new System.EventHandler(this.tsbAddAttachment_Click);
            // 
            // tsbViewAttachment
            // 
            this.tsbViewAttachment.Image = global::Transmittal.Properties.Resources.navBarItemView_SmallImage;
            resources.ApplyResources(this.tsbViewAttachment, "tsbViewAttachment");
            this.tsbViewAttachment.Name = "tsbViewAttachment";
            this.tsbViewAttachment.Click += new System.EventHandler(this.tsbViewAttachment_Click);
            // 
            // tsbCopyAttachment
            // 
            this.tsbCopyAttachment.Image = global::Transmittal.Properties.Resources.tsmCopyOut_Image;
            resources.ApplyResources(this.tsbCopyAttachment, "tsbCopyAttachment");
            this.tsbCopyAttachment.Name = "tsbCopyAttachment";
            this.tsbCopyAttachment.Click += new System.EventHandler(this.tsbCopyAttachment_Click);
            // 
            // tsbRemoveAttachment
            // 
            this.tsbRemoveAttachment.Image = global::Transmittal.Properties.Resources.navBarItemDelete_SmallImage;
            resources.ApplyResources(this.tsbRemoveAttachment, "tsbRemoveAttachment");
            this.tsbRemoveAttachment.Name = "tsbRemoveAttachment";
            this.tsbRemoveAttachment.Click += new System.EventHandler(this.tsbRemoveAttachment_Click);
            // 
            // btnInsert
            // 
            resources.ApplyResources(this.btnInsert, "btnInsert");
            this.btnInsert.Name = "btnInsert";
            this.btnInsert.Click += new System.EventHandler(this.btnInsert_Click);
            // 
            // cboProperties
            // 
            resources.ApplyResources(this.cboProperties, "cboProperties");
            this.cboProperties.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboProperties.FormattingEnabled = true;
            this.cboProperties.Name = "cboProperties";
            // 
            // txtSubject
            // 
            resources.ApplyResources(this.txtSubject, "txtSubject");
            this.txtSubject.Name = "txtSubject";
            this.txtSubject.Click += new System.EventHandler(this.txtSubject_Click);
            // 
            // txtContent
            // 
            resources.ApplyResources(this.txtContent, "txtContent");
            this.txtContent.Name = "txtContent";
            this.txtContent.Click += new System.EventHandler(this.txtContent_Click);
            // 
            // lblSubject
            // 
            resources.ApplyResources(this.lblSubject, "lblSubject");
            this.lblSubject.Name = "lblSubject";
            // 
            // lblContent
            // 
            resources.ApplyResources(this.lblContent, "lblContent");
            this.lblContent.Name = "lblContent";
            // 
            // gbAck
            // 
            this.gbAck.Controls.Add(this.txtRem);
            this.gbAck.Controls.Add(this.lblRem);
            this.gbAck.Controls.Add(this.dtpAckOn);
            this.gbAck.Controls.Add(this.txtAckBy);
            this.gbAck.Controls.Add(this.lblAckBy);
            this.gbAck.Controls.Add(this.lblAckDt);
            this.gbAck.Controls.Add(this.txtRef);
            this.gbAck.Controls.Add(this.lblRef);
            resources.ApplyResources(this.gbAck, "gbAck");
            this.gbAck.Name = "gbAck";
            this.gbAck.TabStop = false;
            // 
            // txtRem
            // 
            resources.ApplyResources(this.txtRem, "txtRem");
            this.txtRem.Name = "txtRem";
            // 
            // lblRem
            // 
            resources.ApplyResources(this.lblRem, "lblRem");
            this.lblRem.Name = "lblRem";
            // 
            // dtpAckOn
            // 
            this.dtpAckOn.Checked = false;
            resources.ApplyResources(this.dtpAckOn, "dtpAckOn");
            this.dtpAckOn.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpAckOn.Name = "dtpAckOn";
            this.dtpAckOn.ShowCheckBox = true;
            // 
            // txtAckBy
            // 
            resources.ApplyResources(this.txtAckBy, "txtAckBy");
            this.txtAckBy.Name = "txtAckBy";
            // 
            // lblAckBy
            // 
            resources.ApplyResources(this.lblAckBy, "lblAckBy");
            this.lblAckBy.Name = "lblAckBy";
            // 
            // lblAckDt
            // 
            resources.ApplyResources(this.lblAckDt, "lblAckDt");
            this.lblAckDt.Name = "lblAckDt";
            // 
            // txtRef
            // 
            resources.ApplyResources(this.txtRef, "txtRef");
            this.txtRef.Name = "txtRef";
            // 
            // lblRef
            // 
            resources.ApplyResources(this.lblRef, "lblRef");
            this.lblRef.Name = "lblRef";
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnCancel);
            this.groupBox1.Controls.Add(this.btnOk);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // frmAck
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.gbAck);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAck";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmAck_FormClosing);
            this.Load += new System.EventHandler(this.frmAck_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.gbAttachment.ResumeLayout(false);
            this.gbAttachment.PerformLayout();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xtlAttachment)).EndInit();
            this.cmnuAttachment.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.tsAttachment.ResumeLayout(false);
            this.tsAttachment.PerformLayout();
            this.gbAck.ResumeLayout(false);
            this.gbAck.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.GroupBox gbAck;
        private System.Windows.Forms.TextBox txtAckBy;
        private System.Windows.Forms.Label lblAckBy;
        private System.Windows.Forms.Label lblAckDt;
        private System.Windows.Forms.TextBox txtRef;
        private System.Windows.Forms.Label lblRef;
        private System.Windows.Forms.Label lblRem;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        /// <summary>
        /// Shown with a check box; unticked means no acknowledgement date is sent.
        /// </summary>
        private System.Windows.Forms.DateTimePicker dtpAckOn;
        private System.Windows.Forms.TextBox txtRem;
        /// <summary>
        /// Bound to the default view of oDsFile's table; its columns show TRANS_ID,
        /// ORIGINAL_F_NAME, ACK_FILE_ID and ACK_FILE_REMARKS.
        /// </summary>
        private DevExpress.XtraTreeList.TreeList xtlAttachment;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn5;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn6;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn7;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn8;
        private System.Windows.Forms.ContextMenuStrip cmnuAttachment;
        private System.Windows.Forms.ToolStripMenuItem tsmAddAttachment;
        private System.Windows.Forms.ToolStripMenuItem tsmViewAttachment;
        private System.Windows.Forms.ToolStripMenuItem tsmCopyAttachment;
        private System.Windows.Forms.ToolStripMenuItem tsmRemoveAttachment;
        private System.Windows.Forms.GroupBox gbAttachment;
        private System.Windows.Forms.ToolStrip tsAttachment;
        private System.Windows.Forms.ToolStripButton tsbAddAttachment;
        private System.Windows.Forms.ToolStripButton tsbViewAttachment;
        private System.Windows.Forms.ToolStripButton tsbCopyAttachment;
        private System.Windows.Forms.ToolStripButton tsbRemoveAttachment;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.LinkLabel lnkMailConfigure;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        /// <summary>
        /// Subject and body templates; SendMail reads them only when one of them contains &lt;&lt;
        /// or &gt;&gt;.
        /// </summary>
        private System.Windows.Forms.TextBox txtSubject;
        private System.Windows.Forms.TextBox txtContent;
        private System.Windows.Forms.Label lblSubject;
        private System.Windows.Forms.Label lblContent;
        private System.Windows.Forms.Button btnInsert;
        private System.Windows.Forms.ComboBox cboProperties;
        private System.Windows.Forms.GroupBox groupBox1;
    }
}
