/*
 * Drives a Windows Forms dialog that creates one transmittal for a single document (iDOcID),
 * optionally tied to an order (sOrderID), and then releases, mails and routes it. Loading the form
 * sets up recipient autocompletion, preselects the order's transmittal type and numbering template
 * when each is unambiguous, and prefills the To, CC and distribution boxes from the order's
 * distribution rows. Choosing a numbering template calls GenerateTransmittalsNo, which fills
 * oDsMapField and asks NumberGen for the next number. OK runs Save, UpdateoDsDocINfoDataset and
 * Release in that order. State passes between them through form fields, chiefly txtTN.Tag (the
 * saved TRANS_ID, which also locks type and template changes), oDsDocINfo (the document rows) and
 * oMT (the mail helper).
 */
namespace Transmittal
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Xml;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using WMsg;

    #region " Public Class frmMailTransmittalUI"
    public class frmMailTransmittalUI : System.Windows.Forms.Form
    {
        #region " Private Enumerations "

        /// <summary>
        /// Classifies the documents of a transmittal. Release stores WfDocs or NormalDcos in
        /// iTransDocType depending on whether the document has a workflow, and UpdateTransTempDoc
        /// reads the value to choose its INSERT and UPDATE statements.
        /// </summary>
        private enum TransDocsType
        {
            NoDocs = 0,
            /// <summary>
            /// Chosen by Release when HasWorkFlow reports a workflow for the document.
            /// </summary>
            WfDocs = 1,
            /// <summary>
            /// Chosen by Release when the document has no workflow.
            /// </summary>
            NormalDcos = 2,
        }

        #endregion

        #region Variable Declration
        /// <summary>
        /// Shared tools object handed in by the two parameterised constructors. The database
        /// queries, server date fetches and error logs of this form go through it, so the runtime
        /// paths need it set.
        /// </summary>
        private Shared.Tools oTools;
        /// <summary>
        /// Mail helper used by SendTransMail. Release assigns a new instance just before calling
        /// SendTransMail, and SendTransMail sets it back to null in its finally block, so each send
        /// needs a fresh assignment. The click handlers and Save declare their own local oMT
        /// instead of using this field.
        /// </summary>
        private Utilities.MailTools oMT;
        #endregion
        /// <summary>
        /// Order id as text; empty means the transmittal is not tied to an order. Many methods
        /// branch on its length, and several parse it with int.Parse or Convert.ToInt32 or place it
        /// unquoted into queries, so a non-empty value is expected to be numeric.
        /// </summary>
        private string sOrderID = string.Empty;
        /// <summary>
        /// Transmittal type code found by LoadWSDetails when the order has exactly one type;
        /// otherwise it stays empty and the user must pick a type with the select button.
        /// </summary>
        private string sTransType = string.Empty;
        /// <summary>
        /// TRANS_TYPE_ID that goes with sTransType; LoadWSDetails copies it into
        /// txtTT.AccessibleName, which SaveTransCustomProperties reads.
        /// </summary>
        private string sTransTypeId = string.Empty;
        /// <summary>
        /// Document the transmittal is created for; -1 until the three-argument constructor sets
        /// it. It is the IDOC_ID in Save's DOC_INFO query, the genealogy level lookup, the workflow
        /// check, the Specter lookup and the mail attachment row.
        /// </summary>
        private int iDOcID = -1;
        /// <summary>
        /// Template id reported back by NumberGen.Generate through a ref argument. Save treats a
        /// value above 0 as a template-generated number, which adds the LAST_GENERATED_NO update
        /// and calls Update_ObjectInfo; 0 sends Save down the other numbering-status path.
        /// </summary>
        private int iSelectedTempl_id = 0;
        /// <summary>
        /// TRANS_ID returned by the ADD operation in Save; -1 before that. UpdateoDsDocINfoDataset
        /// and the mail text generation use it, so Save must have succeeded before either runs.
        /// </summary>
        private int iTransID = -1;
        /// <summary>
        /// Chosen numbering template id; -1 means none. Save and Validate refuse values below 1,
        /// and GenerateTransmittalsNo passes it to NumberGen.Generate and may replace it with the
        /// id Generate reports.
        /// </summary>
        private int iNumberingTemplateId = -1;
        /// <summary>
        /// Name of the chosen numbering template. The selection handlers compare the old and new
        /// names and clear txtTN when they differ, so a number generated under one template is not
        /// kept after switching to another.
        /// </summary>
        private string sNumberingTemplate = string.Empty;
        #region Safe Handle declaration
        private string[] sSql = null;
        /// <summary>
        /// Login id passed through oTools.CompileSQL on load. UpdateTransTempDoc uses it as the
        /// MACID that scopes its delete, insert and update on temp_trans_doc to this user's rows.
        /// </summary>
        private string sLoginID = string.Empty;
        /// <summary>
        /// Rebuilt by each GenerateTransmittalsNo call and filled by NumberGen.Generate. After the
        /// transmittal is stored, Save adds one more query row to its first table and hands the
        /// whole set to Update_Status.
        /// </summary>
        private DataSet oDsUpdateNumGenFlag = null;
        /// <summary>
        /// Holds the rows with CC=2 (distribution-list users) that RemoveDistributionListUsers
        /// moves out of the mail list; SendExternalMailToDistUsersUsingSMTP reads them afterwards
        /// to look up external addresses.
        /// </summary>
        private DataSet oDsDistUsersDtls = null;
        /// <summary>
        /// FIELD_NAME/VALUE pairs (PROJ_NO and LEAF_LEVEL) that NumberGen.Generate receives as
        /// mapped values. FIELD_NAME is made the primary key, so repeated generations update the
        /// same two rows instead of adding new ones.
        /// </summary>
        private DataSet oDsMapField = new DataSet();
        /// <summary>
        /// Document rows shared by Save and Release. Save fills it from DOC_INFO for iDOcID,
        /// UpdateoDsDocINfoDataset replaces it with the saved TRANS_DOC_DET rows when that query
        /// returns any, and Release copies its first table as the input for mailing and routing.
        /// </summary>
        private DataSet oDsDocINfo = new DataSet();
        /// <summary>
        /// Holds a TransDocsType value; set in Release and read by UpdateTransTempDoc.
        /// </summary>
        private int iTransDocType = 0;
        #endregion

        #region "Constructors"
        /// <summary>
        /// Designer constructor; it leaves oTools unset, while Load and the handlers dereference
        /// oTools, so running the form needs one of the other constructors.
        /// </summary>
        public frmMailTransmittalUI()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the shared tools only; iDOcID stays -1 and sOrderID stays empty, so the form then
        /// works without an order.
        /// </summary>
        public frmMailTransmittalUI(ref Shared.Tools rTools)
        {
            InitializeComponent();
            oTools = rTools;
        }

        /// <summary>
        /// Full constructor. sOrderid may be empty for a transmittal outside any order; a non-empty
        /// value must be numeric for the later int.Parse and Convert.ToInt32 calls.
        /// </summary>
        public frmMailTransmittalUI(ref Shared.Tools rTools, int iDocumentID, string sOrderid)
        {
            InitializeComponent();
            oTools = rTools;
            iDOcID = iDocumentID;
            sOrderID = sOrderid;
        }
        #endregion

        #region EventHandlers

        /// <summary>
        /// Load order matters: InitializeAutoFill prepares the boxes, LoadWSDetails sets txtTT and
        /// the template, and only then can FillUsersList query the distribution rows for that type.
        /// Any exception is swallowed, leaving the form partly initialised.
        /// </summary>
        private void frmMailTransmittalUI_Load(object sender, System.EventArgs e)
        {
            try
            {
                // The compiled login id is kept for the MACID filters in UpdateTransTempDoc.
                sLoginID = oTools.CompileSQL(oTools.SloginID);
                InitializeAutoFill();
                LoadWSDetails();
                FillUsersList();

                Shared.CWEIManager cWEI = null;
                cWEI = new Shared.CWEIManager(ref oTools);
                object frm = this;
                string sFetchedPropertiesToXMl = string.Empty;
                // Initialise receives the executing module's name and the form name; a non-success
                // return is not acted on, so the form opens either way.
                if (cWEI.Initialise(System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name.ToString(), this.Name, ref frm, ref sFetchedPropertiesToXMl) != (int)Shared.NucleusEnumerators.ReturnCode_Nucleus.RetVal_Success)
                {
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Picks a transmittal type through Search.CommomSearch, then resolves the numbering
        /// template for it and reloads the recipient boxes from the order's distribution rows.
        /// </summary>
        private void btnselectTransType_Click(object sender, System.EventArgs e)
        {
            DataSet ds = null;
            int statusCheck;
            string strErr = "";
            int tempNum = 0;
            int nSelectTransRecurring = -1;
            string str = string.Empty;
            string strseries = string.Empty;

            Search.CommomSearch objCommon = new Search.CommomSearch(ref oTools);
            try
            {
                // A non-empty txtTN.Tag means Save has already stored the transmittal, so the type
                // can no longer change and a warning is shown instead.
                if (txtTN.Tag != null && txtTN.Tag.ToString().Trim().Length > 0)
                {
                    MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_7915"), 1900010, true), oTools.ApplicationName,
                                   MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                // TryParse leaves 0 for an empty or non-numeric order id, so only a negative
                // number selects the overload without an order; "", "12" and "abc" all take the
                // order overload.
                int.TryParse(sOrderID, out nSelectTransRecurring);
                if (nSelectTransRecurring < 0)
                {
                    statusCheck = objCommon.Get_TransType(ref ds, ref strErr);
                }
                else
                {
                    statusCheck = objCommon.Get_TransType(sOrderID, ref ds, ref strErr);
                }
                // Status 1 with at least one row counts as a choice, and only the first returned
                // row is used.
                if (statusCheck == 1 && ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    txtTT.Text = ds.Tables[0].Rows[0]["TRANS_CODE"].ToString();

                    if (ds.Tables[0].Columns.Contains("ROUTE_ON_RELEASE"))
                    {
                        // The same int is reused for the ROUTE_ON_RELEASE flag; 1 ticks chkRoute,
                        // while any other value or an unparsable one clears it, since TryParse
                        // leaves 0 on failure.
                        int.TryParse(ds.Tables[0].Rows[0]["ROUTE_ON_RELEASE"].ToString(), out nSelectTransRecurring);
                        chkRoute.Checked = (nSelectTransRecurring == 1 ? true : false);
                    }
                    else
                        chkRoute.Checked = false;
                    // Tag keeps the type code that the queries use, and AccessibleName the numeric
                    // type id that SaveTransCustomProperties reads.
                    txtTT.Tag = ds.Tables[0].Rows[0]["TRANS_CODE"].ToString();
                    txtTT.AccessibleName = ds.Tables[0].Rows[0]["TRANS_TYPE_ID"].ToString();

                    // A single matching template is taken automatically; if none or several match,
                    // the template chosen earlier is left as is.
                    statusCheck = SelTranSeriesAuto(ref tempNum, ref str, ref strErr);
                    if (statusCheck == 1 && str.Trim() != "")
                    {
                        strseries = sNumberingTemplate;
                        iNumberingTemplateId = tempNum;
                        sNumberingTemplate = str;

                        // Example: a previous template "A" and new template "B" differ, so the
                        // number generated under "A" is cleared; with no previous template nothing
                        // is cleared.
                        if (strseries != string.Empty && strseries != str)
                        {
                            txtTN.Text = string.Empty;
                        }
                    }
                }
                // Runs whether or not a type was chosen; FillUsersList empties all three recipient
                // boxes and refills them for the type now shown in txtTT.
                FillUsersList();
            }
            catch (Exception ex)
            {
                MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_4357"), 1900012, true) + ex.Message,
                                oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name.ToString(), "Transmittal");
                }
                catch { }
            }
            objCommon = null;
        }

        /// <summary>
        /// Clears only the type fields; the template, the generated number and the recipient boxes
        /// keep their values.
        /// </summary>
        private void btnclearTransType_Click(object sender, System.EventArgs e)
        {
            try
            {
                txtTT.Text = string.Empty;
                txtTT.Tag = string.Empty;
                txtTT.AccessibleName = string.Empty;
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "btnclearTransType_Click", this.Name.ToString(), "Transmittal");
                }
                catch { }
            }
        }

        /// <summary>
        /// Chooses the numbering template, either automatically or through frmTRNSeriesSearch, and
        /// then generates a transmittal number with it.
        /// </summary>
        private void btnselectNumerTemplate_Click(object sender, System.EventArgs e)
        {
            frmTRNSeriesSearch frm = new frmTRNSeriesSearch(ref oTools);
            int templID = 0;
            string strSelectedTemplOrSeries = string.Empty;
            string sTransNum = string.Empty;

            int statusCheck = 1;
            string str = string.Empty;
            cTrans objTrans = new cTrans(ref oTools);

            string strseries = string.Empty;
            string strtemplID = "";

            try
            {
                // Keeps the current template name so that a change can be detected after the new
                // selection.
                if (sNumberingTemplate != string.Empty)
                {
                    strseries = sNumberingTemplate;
                    strtemplID = iNumberingTemplateId.ToString();
                }
                // Once the transmittal is saved its template can no longer change.
                if (txtTN.Tag != null && txtTN.Tag.ToString().Trim().Length > 0)
                {
                    MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_7914"), 1900013, true), oTools.ApplicationName,
                                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                // Under an order the template list depends on the type, so a type must be chosen
                // first.
                if (sOrderID.Length > 0)
                {
                    if (txtTT.Text.Trim().Length <= 0)
                    {
                        MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_2704"), 1900014, true), oTools.ApplicationName,
                                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                }
                // When exactly one template fits, it is taken without showing the search dialog; a
                // lookup failure shows its message and stops.
                statusCheck = SelTranSeriesAuto(ref templID, ref strSelectedTemplOrSeries, ref str);
                if (statusCheck != 1)
                {
                    if (str.Length > 0) MessageBox.Show(str, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                // A non-empty name means the automatic lookup found a single template.
                if (strSelectedTemplOrSeries.Trim().Length > 0)
                {
                    iNumberingTemplateId = templID;
                    sNumberingTemplate = strSelectedTemplOrSeries;

                    if (strseries != string.Empty && strseries != strSelectedTemplOrSeries)
                    {
                        txtTN.Text = string.Empty;
                    }
                }
                else
                {
                    // The search dialog filters by order and type code, so txtTT.Tag must be set
                    // here; a null Tag throws and the catch reports the error.
                    frm.sOrderID = sOrderID;
                    frm.sTransType = txtTT.Tag.ToString().Trim();
                    frm.ShowDialog();
                    // The dialog result counts only when both a name and a positive id came back;
                    // cancelling leaves the old template in place.
                    if (frm.sSelectedItem.Trim().Length > 0 && frm.iTemplateId > 0)
                    {
                        iNumberingTemplateId = frm.iTemplateId;
                        sNumberingTemplate = frm.sSelectedItem;

                        if (strseries != string.Empty && strseries != strSelectedTemplOrSeries)
                        {
                            txtTN.Text = string.Empty;
                        }
                        // After a dialog choice the number box is emptied so that
                        // GenerateTransmittalsNo writes a fresh number.
                        txtTN.Text = string.Empty;
                        txtTN.ReadOnly = true;
                    }
                }

                // Called even when nothing new was chosen. GenerateTransmittalsNo writes the
                // number into txtTN itself, so the local sTransNum is not used afterwards.
                GenerateTransmittalsNo(ref sTransNum);
            }
            catch (Exception ex)
            {
                MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_4357"), 1900015, true) + ex.Message,
                                oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name.ToString(), "Transmittal");
                }
                catch { }
            }

            frm = null;
        }

        /// <summary>
        /// Resolves what the user typed in the To box, opens a user search preloaded with those
        /// users, and writes the chosen users back as "login(name);" entries followed by any text
        /// that could not be resolved.
        /// </summary>
        private void btnTo_Click(object sender, System.EventArgs e)
        {
            int iStatus = -1;
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            string sNames = string.Empty;
            string sFilter = string.Empty;
            string sInvalid = string.Empty;
            string[] sUniqueMails = new string[1];
            Utilities.MailTools oMT = new Utilities.MailTools(ref oTools);
            try
            {
                // The WRichTextBox is cast to RichTextBox to read and write its text, as
                // everywhere in this form.
                sFilter = ((RichTextBox)txtToUers).Text.Trim();
                sFilter = oTools.CompileSQL(sFilter);

                // Typed text is validated only when it is not empty; otherwise oDs stays an empty
                // DataSet.
                if (sFilter != string.Empty && oTools.CompileSQL(sFilter) != string.Empty)
                {
                    // The 0 is the same recipient code that FilltoTextBoxes maps to the To box.
                    // sInvalid receives the entries that could not be resolved and is written back
                    // into the box later.
                    if (oMT.ValidateLoginAndMailIdInList(sFilter, ref oDs, ref sInvalid, 0, "To", false, ref sErr) == -1)
                        throw new Exception(sErr);

                    if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                    {
                        // Each resolved user is marked with ROW_STATUS "A", adding the column if
                        // the validator did not supply it, before the rows are handed to the
                        // search.
                        if (!(oDs.Tables[0].Columns.Contains("ROW_STATUS")))
                        {
                            oDs.Tables[0].Columns.Add("ROW_STATUS", typeof(System.String));
                            oDs.AcceptChanges();
                        }

                        foreach (DataRow drNonSearchData in oDs.Tables[0].Rows)
                            drNonSearchData["ROW_STATUS"] = "A";

                        oDs.AcceptChanges();
                    }
                }

                Search.CommomSearch oSearch = new Search.CommomSearch(ref oTools);
                // Without an order any user can be picked; with an order the search is limited to
                // the project team of sOrderID.
                if (sOrderID.Length == 0)
                    iStatus = oSearch.Get_SelectUsers(ref oDs, ref sErr, false);
                else
                {
                    // The project-team search gets an empty LOGIN_NAME/USER_NAME/ROW_STATUS table
                    // when nothing was pre-resolved; a table that already exists is passed on
                    // unchanged even if it has fewer than two columns.
                    if (oDs.Tables.Count < 1 || oDs.Tables[0].Columns.Count < 2)
                        if (oDs.Tables.Count < 1)
                        {
                            DataTable dt1 = new DataTable();
                            dt1.Columns.Add("LOGIN_NAME", typeof(System.String));
                            dt1.Columns.Add("USER_NAME", typeof(System.String));
                            dt1.Columns.Add("ROW_STATUS", typeof(System.String));
                            oDs.Tables.Add(dt1);
                            oDs.AcceptChanges();
                        }
                    iStatus = oSearch.Get_SelectProjectTeam(sOrderID, ref oDs, ref sErr, false);
                }

                // A non-1 status shows the error, if any, and leaves the box untouched.
                if (iStatus != 1)
                {
                    if (!(sErr == string.Empty) && sErr.Length > 0) MsgBox(sErr);
                    return;
                }

                // A missing result set is reported as a connection problem.
                if (oDs == null || oDs.Tables.Count < 1)
                {
                    MsgBox(oTools.GetMessage("Unable to connect to server", 1900045, true));
                    return;
                }

                // No users picked: the box keeps only the unresolved text, or is emptied when
                // there is none.
                if (oDs.Tables[0].Rows.Count == 0)
                {
                    if (sInvalid != string.Empty)
                        ((RichTextBox)txtToUers).Text = sInvalid;
                    else
                        ((RichTextBox)txtToUers).Text = string.Empty;
                    return;
                }

                // Under an order, users of another customer need confirmation. -1 shows the error
                // and -2 (the user answered No) returns quietly; both leave the box unchanged.
                if (sOrderID.Length > 0)
                {
                    iStatus = CheckUsersOfAnotherCustomer(ref oDs, ref sErr);
                    if (iStatus == -1)
                    {
                        if (sErr.Length > 0) MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    else if (iStatus == -2)
                    {
                        return;
                    }
                }
                // Each row adds "login(name);". Example: rows a/Ann and b/Bob give
                // "a(Ann);b(Bob);". Without unresolved text the last ";" is cut, giving
                // "a(Ann);b(Bob)"; with unresolved text "x" it is appended directly, giving
                // "a(Ann);b(Bob);x".
                foreach (DataRow drDataSelected in oDs.Tables[0].Rows)
                {
                    sNames = sNames + drDataSelected["LOGIN_NAME"].ToString().Trim() + "(" +
                             drDataSelected["USER_NAME"].ToString().Trim() + ");";
                }
                if (sNames != "")
                {
                    if (sInvalid != string.Empty)
                        sNames = sNames + sInvalid;
                    else
                        sNames = sNames.Substring(0, sNames.Length - 1);
                }
                else if (sInvalid != string.Empty)
                    sNames = sNames + sInvalid;

                ((RichTextBox)txtToUers).Text = sNames;
            }
            catch (Exception ex)
            {
                MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_4360"), 1900046, true) + ex.Message,
                                oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name.ToString(), "Transmittal");
                }
                catch { }
            }
        }

        /// <summary>
        /// Same flow as btnTo_Click for the CC box, with recipient code 1 and the label "CC".
        /// </summary>
        private void btncc_Click(object sender, System.EventArgs e)
        {

            int iStatus = -1;
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            string sNames = string.Empty;
            string sFilter = string.Empty;
            string sInvalid = string.Empty;
            string[] sUniqueMails = new string[1];
            Utilities.MailTools oMT = new Utilities.MailTools(ref oTools);
            try
            {

                sFilter = ((RichTextBox)txtCCUsers).Text.Trim();
                sFilter = oTools.CompileSQL(sFilter);

                if (sFilter != string.Empty && oTools.CompileSQL(sFilter) != string.Empty)
                {
                    // Code 1 is the value FilltoTextBoxes maps to the CC box.
                    if (oMT.ValidateLoginAndMailIdInList(sFilter, ref oDs, ref sInvalid, 1, "CC", false, ref sErr) == -1)
                        throw new Exception(sErr);

                    if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                    {
                        if (!(oDs.Tables[0].Columns.Contains("ROW_STATUS")))
                        {
                            oDs.Tables[0].Columns.Add("ROW_STATUS", typeof(System.String));
                            oDs.AcceptChanges();
                        }

                        foreach (DataRow drNonSearchData in oDs.Tables[0].Rows)
                            drNonSearchData["ROW_STATUS"] = "A";

                        oDs.AcceptChanges();
                    }
                }

                Search.CommomSearch oSearch = new Search.CommomSearch(ref oTools);
                if (sOrderID.Length == 0)
                    iStatus = oSearch.Get_SelectUsers(ref oDs, ref sErr, false);
                else
                {
                    if (oDs.Tables.Count < 1 || oDs.Tables[0].Columns.Count < 2)
                        if (oDs.Tables.Count < 1)
                        {
                            DataTable dt1 = new DataTable();
                            dt1.Columns.Add("LOGIN_NAME", typeof(System.String));
                            dt1.Columns.Add("USER_NAME", typeof(System.String));
                            dt1.Columns.Add("ROW_STATUS", typeof(System.String));
                            oDs.Tables.Add(dt1);
                            oDs.AcceptChanges();
                        }
                    iStatus = oSearch.Get_SelectProjectTeam(sOrderID, ref oDs, ref sErr, false);
                }
                // A failed search shows its error, if any, and leaves the CC box untouched.
                if (iStatus != 1)
                {
                    if (!(sErr == string.Empty) && sErr.Length > 0) MsgBox(sErr);
                    return;
                }

                if (oDs == null || oDs.Tables.Count < 1)
                {
                    MsgBox(oTools.GetMessage("Unable to connect to server", 1900045, true));
                    return;
                }

                if (oDs.Tables[0].Rows.Count == 0)
                {
                    if (sInvalid != string.Empty)
                        ((RichTextBox)txtCCUsers).Text = sInvalid;
                    else
                        ((RichTextBox)txtCCUsers).Text = string.Empty;
                    return;
                }

                // As for To, other customers' users need confirmation when an order is set;
                // declining keeps the box unchanged.
                if (sOrderID.Length > 0)
                {
                    iStatus = CheckUsersOfAnotherCustomer(ref oDs, ref sErr);
                    if (iStatus == -1)
                    {
                        if (sErr.Length > 0) MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    else if (iStatus == -2)
                    {
                        return;
                    }
                }
                // Same joining rule as the To box: "login(name);" per row, then either the
                // unresolved text appended or the trailing ";" removed.
                foreach (DataRow drDataSelected in oDs.Tables[0].Rows)
                {
                    sNames = sNames + drDataSelected["LOGIN_NAME"].ToString().Trim() + "(" +
                             drDataSelected["USER_NAME"].ToString().Trim() + ");";
                }
                if (sNames != "")
                {
                    if (sInvalid != string.Empty)
                        sNames = sNames + sInvalid;
                    else
                        sNames = sNames.Substring(0, sNames.Length - 1);
                }
                else if (sInvalid != string.Empty)
                    sNames = sNames + sInvalid;

                ((RichTextBox)txtCCUsers).Text = sNames;
            }
            catch (Exception ex)
            {
                MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_4360"), 1900046, true) + ex.Message,
                                oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name.ToString(), "Transmittal");
                }
                catch { }
            }
        }

        /// <summary>
        /// Same flow for the distribution-list box, with recipient code 2. These users are later
        /// moved aside by RemoveDistributionListUsers and mailed through SMTP instead of being
        /// included in the main mail.
        /// </summary>
        private void btndistribtionList_Click(object sender, System.EventArgs e)
        {

            int iStatus = -1;
            DataSet oDs = new DataSet();
            string sErr = string.Empty;
            string sNames = string.Empty;
            string sFilter = string.Empty;
            string sInvalid = string.Empty;
            string[] sUniqueMails = new string[1];

            Utilities.MailTools oMT = new Utilities.MailTools(ref oTools);
            try
            {

                sFilter = ((RichTextBox)txtDisUser).Text.Trim();
                sFilter = oTools.CompileSQL(sFilter);

                if (sFilter != string.Empty && oTools.CompileSQL(sFilter) != string.Empty)
                {
                    // Code 2 is the value FilltoTextBoxes maps to the distribution-list box.
                    if (oMT.ValidateLoginAndMailIdInList(sFilter, ref oDs, ref sInvalid, 2, "Distribution List", false, ref sErr) == -1)
                        throw new Exception(sErr);

                    if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                    {
                        if (!(oDs.Tables[0].Columns.Contains("ROW_STATUS")))
                        {
                            oDs.Tables[0].Columns.Add("ROW_STATUS", typeof(System.String));
                            oDs.AcceptChanges();
                        }

                        foreach (DataRow drNonSearchData in oDs.Tables[0].Rows)
                            drNonSearchData["ROW_STATUS"] = "A";

                        oDs.AcceptChanges();
                    }
                }

                Search.CommomSearch oSearch = new Search.CommomSearch(ref oTools);
                if (sOrderID.Length == 0)
                    iStatus = oSearch.Get_SelectUsers(ref oDs, ref sErr, false);
                else
                {
                    if (oDs.Tables.Count < 1 || oDs.Tables[0].Columns.Count < 2)
                        if (oDs.Tables.Count < 1)
                        {
                            DataTable dt1 = new DataTable();
                            dt1.Columns.Add("LOGIN_NAME", typeof(System.String));
                            dt1.Columns.Add("USER_NAME", typeof(System.String));
                            dt1.Columns.Add("ROW_STATUS", typeof(System.String));
                            oDs.Tables.Add(dt1);
                            oDs.AcceptChanges();
                        }
                    iStatus = oSearch.Get_SelectProjectTeam(sOrderID, ref oDs, ref sErr, false);
                }
                // MsgBox shows nothing for an empty message, so a failed search without error text
                // returns quietly.
                if (iStatus != 1)
                {
                    MsgBox(sErr);
                    return;
                }

                if (oDs == null || oDs.Tables.Count < 1)
                {
                    MsgBox(oTools.GetMessage("Unable to connect to server", 1900049, true));
                    return;
                }

                if (oDs.Tables[0].Rows.Count == 0)
                {
                    if (sInvalid != string.Empty)
                    {
                        ((RichTextBox)txtDisUser).Text = sInvalid;
                    }
                    else
                    {
                        ((RichTextBox)txtDisUser).Text = string.Empty;
                    }
                    return;
                }

                // Under an order, the customer check applies to distribution-list users too.
                if (sOrderID.Length > 0)
                {
                    iStatus = CheckUsersOfAnotherCustomer(ref oDs, ref sErr);
                    if (iStatus == -1)
                    {
                        if (sErr.Length > 0) MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    else if (iStatus == -2)
                    {
                        return;
                    }
                }
                // Same joining rule as the To and CC boxes.
                foreach (DataRow drDataSelected in oDs.Tables[0].Rows)
                {
                    sNames = sNames + drDataSelected["LOGIN_NAME"].ToString().Trim() + "(" +
                             drDataSelected["USER_NAME"].ToString().Trim() + ");";
                }
                if (sNames != "")
                {
                    if (sInvalid != string.Empty)
                        sNames = sNames + sInvalid;
                    else
                        sNames = sNames.Substring(0, sNames.Length - 1);
                }
                else if (sInvalid != string.Empty)
                    sNames = sNames + sInvalid;

                ((RichTextBox)txtDisUser).Text = sNames;
            }
            catch (Exception ex)
            {
                MessageBox.Show(oTools.GetMessage(MsgManager.GetMessage("M_4360"), 1900050, true) + ex.Message,
                                oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name.ToString(), "Transmittal");
                }
                catch { }
            }

        }

        /// <summary>
        /// Closes the form without saving.
        /// </summary>
        private void btncancel_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Save must succeed before the document rows are reloaded and the transmittal released; a
        /// negative Save result keeps the form open for corrections.
        /// </summary>
        private void btnok_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (Save() < 0) return;
                // Replaces the DOC_INFO rows loaded by Save with the stored TRANS_DOC_DET rows of
                // the new TRANS_ID before Release copies them.
                UpdateoDsDocINfoDataset();
                // Release reports its own errors and catches its exceptions, so the form closes
                // after it even when release, mailing or routing failed.
                Release();

                this.Close();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// No action on change; Save and Release read chkRoute.Checked directly when they run.
        /// </summary>
        private void chkRoute_CheckedChanged(object sender, EventArgs e)
        {
            if (chkRoute.Checked)
            {
            }
        }

        #endregion

        #region " Private Functions "
        /// <summary>
        /// This function shows the list of transmittal series based (If OrderID is non-empty then the functions will filter out the transmittal series having Order ID and Transmittal Type
        /// </summary>
        /// <param name="iTemplateId">The Selected Template Id</param>
        /// <param name="sSelSeries">The Name of the Selected Transmittal Series</param>
        /// <param name="rsErr">Returns message to caller</param>
        /// <returns>returns sucess</returns>

        private int SelTranSeriesAuto(ref int iTemplateId, ref string sSelSeries, ref string rsErr)
        {
            // Returns 1 on success, the GetData status when that is below 1, or -1 on missing data
            // or an exception, with rsErr set. Only an exactly-one-row result fills the outputs;
            // zero or several rows give 0 and an empty name, which callers read as "let the user
            // choose". Example: an order whose type has two templates returns 1 with an empty
            // name, and btnselectNumerTemplate_Click then opens the search dialog.
            string[] strExecuteSql = new string[1];
            string strErr = string.Empty;
            string sTempTransTYpe = string.Empty;
            DataSet dsRecordSet = new DataSet();
            int iStatus = 1;
            try
            {
                // txtTT.Tag must hold the type code; a null Tag throws here and the catch returns
                // -1.
                sTempTransTYpe = oTools.CompileSQL(txtTT.Tag.ToString().Trim());
                // With an order only the templates assigned to that order and type are considered;
                // without one every template registered for the transmittal module is listed.
                if (sOrderID.Trim() != string.Empty)
                {
                    strExecuteSql[0] =
                        "*, SELECT ORDER_TRANSMITTAL_TYPES.ORDER_ID,ORDER_TRANSMITTAL_TYPES.TRANS_TYPE_CODE, " +
                        "ORDER_TRANSMITTAL_TYPES.NUM_TEMPLATE_ID,NGEN_TEMPLATE_MASTER.TEMPLATE_DESC AS TEMPLATE_NAME," +
                        "ORDER_TRANSMITTAL_TYPES.REV_REQ_EXT_AGENCY_DOCS FROM ORDER_TRANSMITTAL_TYPES INNER JOIN NGEN_TEMPLATE_MASTER ON ORDER_TRANSMITTAL_TYPES.NUM_TEMPLATE_ID = NGEN_TEMPLATE_MASTER.TEMPLATE_ID WHERE " +
                        "ORDER_TRANSMITTAL_TYPES.ORDER_ID=  N'" + sOrderID + "' AND TRANS_TYPE_CODE =  N'" + sTempTransTYpe + "'";
                }
                else
                {
                    strExecuteSql[0] =
                        "*, SELECT TEMPLATE_ID NUM_TEMPLATE_ID,TEMPLATE_DESC TEMPLATE_NAME FROM NGEN_TEMPLATE_MASTER WHERE " +
                        "MODULE_ID=" +
                        (Int32)Shared.NucleusEnumerators.Nucleus_Objects.MOD_TRANS;
                }
                iStatus = oTools.GetData(oTools.Native, strExecuteSql, ref dsRecordSet, ref strErr);
                if (iStatus < 1)
                {
                    rsErr =
                        oTools.GetMessage(MsgManager.GetMessage("M_6060"), 1900016, false) + strErr;
                    return iStatus;
                }
                if (dsRecordSet == null || dsRecordSet.Tables.Count < 1)
                {
                    iStatus = -1;
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6059"), 1900017, true);
                    return iStatus;
                }
                // Both queries name their columns NUM_TEMPLATE_ID and TEMPLATE_NAME, so the same
                // reads work for either.
                if (dsRecordSet.Tables[0].Rows.Count == 1)
                {
                    iTemplateId = Convert.ToInt32(dsRecordSet.Tables[0].Rows[0]["NUM_TEMPLATE_ID"].ToString());
                    sSelSeries = dsRecordSet.Tables[0].Rows[0]["TEMPLATE_NAME"].ToString();
                }
                else
                {
                    iTemplateId = 0;
                    sSelSeries = string.Empty;
                }
            }
            catch (Exception ex)
            {
                iStatus = -1;
                rsErr = oTools.GetMessage(MsgManager.GetMessage("M_6060"), 1900018, true) + ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name.ToString(), "Transmittal");
                }
                catch { }
            }

            return iStatus;
        }

        /// <summary>
        /// Asks for confirmation when the chosen users include customer-origin users (ORIGIN_CODE
        /// 'C') whose discipline code differs from the order's customer. Returns 1 to go ahead, -2
        /// when the user answers No, -1 on missing data or an exception, or the GetData status when
        /// the query fails.
        /// </summary>
        private int CheckUsersOfAnotherCustomer(ref DataSet oDsCheckUsersOfAnotherCustomer, ref string rsErr)
        {
            int iStatus = 1;
            string[] sSql = new string[1];
            string sLoginNames = string.Empty;
            string sConstraintColumnName = string.Empty;
            DataSet oDsCheckDataForCustomers = new DataSet();
            try
            {
                // Builds the IN list. Example: logins "a" and "b" give " N'a', N'b'". The callers
                // only call this with at least one row.
                foreach (DataRow drNameData in oDsCheckUsersOfAnotherCustomer.Tables[0].Rows)
                {
                    if (sLoginNames == "")
                    {
                        sLoginNames = " N'" + oTools.CompileSQL(drNameData["LOGIN_NAME"].ToString().Trim()) + "'";
                    }
                    else
                    {
                        sLoginNames = sLoginNames + ", N'" + oTools.CompileSQL(drNameData["LOGIN_NAME"].ToString().Trim()) + "'";
                    }
                }
                // sOrderID is placed unquoted into the subquery, so it must be numeric; the
                // callers only call this when it is non-empty.
                sSql[0] = "*, SELECT LOGIN_NAME,USER_NAME,DISPLN_CODE,ORIGIN_CODE FROM USER_MSTR WHERE  DISPLN_CODE != (SELECT OM.CUSTOMER FROM ORDER_MASTER OM WHERE  OM.ORDER_ID = " + sOrderID + ")  AND ORIGIN_CODE = 'C' AND LOGIN_NAME IN(" + sLoginNames + ") ";
                iStatus = oTools.GetData(oTools.Native, sSql, ref oDsCheckDataForCustomers, ref rsErr);
                if (iStatus != 1)
                {
                    return iStatus;
                }
                if (oDsCheckDataForCustomers == null || oDsCheckDataForCustomers.Tables.Count < 1)
                {
                    iStatus = -1;
                    rsErr = oTools.GetMessage(MsgManager.GetMessage("M_4267"), 1900040, true);
                    return iStatus;
                }
                // Any matching row triggers the Yes/No question; answering Yes returns 1 and the
                // mixed list is kept.
                if (oDsCheckDataForCustomers.Tables[0].Rows.Count > 0)
                {
                    sConstraintColumnName =
                        "The list of users selected includes users belonging to customers other than the selected project's customer. Proceed?";
                    if (MessageBox.Show(oTools.GetMessage(sConstraintColumnName, 1900041, false), oTools.ApplicationName,
                                       MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
                        DialogResult.No)
                    {
                        iStatus = -2;
                        rsErr = oTools.GetMessage(MsgManager.GetMessage("M_5356"), 1900042, true);
                        return iStatus;
                    }
                }
            }
            catch (Exception ex)
            {
                iStatus = -1;
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name.ToString(), "Transmittal");
                }
                catch { }
            }

            return iStatus;
        }

        /// <summary>
        /// Gives all three recipient boxes the same active-user table for suggestions, keyed by
        /// LOGIN_NAME and shown by DISPLAY_NAME; semicolon, Enter and Tab complete an entry and ";"
        /// separates entries. Load is its only caller in this form, so the hooked keys are added
        /// once.
        /// </summary>
        private void InitializeAutoFill()
        {
            DataSet ds = null;
            Utilities.DocumentTools documenttools = null;
            try
            {
                documenttools = new Utilities.DocumentTools(ref oTools);

                documenttools.LoadActiveUser(ref ds);
                // With no active users the boxes keep their designer settings and offer no
                // suggestions.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    txtDisUser.ValueMember = "LOGIN_NAME";
                    txtDisUser.DisplayMember = "DISPLAY_NAME";
                    txtDisUser.SuggestionData = ds.Tables[0];
                    txtDisUser.HookedKeys.Add(Keys.OemSemicolon);
                    txtDisUser.HookedKeys.Add(Keys.Return);
                    txtDisUser.HookedKeys.Add(Keys.Tab);
                    txtDisUser.KeySeparator = ";";

                    this.txtDisUser.BringToFront();

                    txtToUers.ValueMember = "LOGIN_NAME";
                    txtToUers.DisplayMember = "DISPLAY_NAME";
                    txtToUers.SuggestionData = ds.Tables[0];
                    txtToUers.HookedKeys.Add(Keys.OemSemicolon);
                    txtToUers.HookedKeys.Add(Keys.Return);
                    txtToUers.HookedKeys.Add(Keys.Tab);
                    txtToUers.KeySeparator = ";";

                    this.txtToUers.BringToFront();

                    txtCCUsers.ValueMember = "LOGIN_NAME";
                    txtCCUsers.DisplayMember = "DISPLAY_NAME";
                    txtCCUsers.SuggestionData = ds.Tables[0];
                    txtCCUsers.HookedKeys.Add(Keys.OemSemicolon);
                    txtCCUsers.HookedKeys.Add(Keys.Return);
                    txtCCUsers.HookedKeys.Add(Keys.Tab);
                    txtCCUsers.KeySeparator = ";";
                    this.txtCCUsers.BringToFront();

                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name.ToString(), "Transmittal");
                }
                catch { }
            }
            finally
            {
                if (ds != null) ds.Dispose();
                documenttools = null;
            }
        }

        /// <summary>
        /// Shows an information box only for a non-empty message, so callers can pass an error
        /// string that may be empty; a null message throws inside and is swallowed.
        /// </summary>
        public void MsgBox(string sMsg)
        {
            try
            {
                if (sMsg.Length > 0)
                    MessageBox.Show(sMsg, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Clears the three recipient boxes and refills them from ORDER_TRANS_DISTRIBUTION for the
        /// order and the type code in txtTT.Text. USER_TYPE 0, 1 and 2 go to To, CC and
        /// distribution list through FilltoTextBoxes. Any exception, including one from a
        /// non-numeric sOrderID, ends the fill silently with the boxes left as far as they got.
        /// </summary>
        private void FillUsersList()
        {
            string sTransType = string.Empty;
            string[] sExecuteSql = new string[1];
            string sErrMsg = string.Empty;
            int iStatus = -1;
            int iOrderId = -1;
            DataSet dsUserList = new DataSet();
            DataRow[] drUserList = null;

            try
            {

                ((RichTextBox)txtToUers).Text = string.Empty;
                ((RichTextBox)txtCCUsers).Text = string.Empty;
                ((RichTextBox)txtDisUser).Text = string.Empty;

                // The local sTransType hides the field of the same name; the type comes from the
                // text box.
                sTransType = txtTT.Text;

                if (sOrderID.Length > 0)
                    iOrderId = int.Parse(sOrderID);

                // Without both a type and a positive order id no query text is set.
                if (sTransType.Length > 0 && iOrderId > 0)
                {
                    sExecuteSql[0] = "*,SELECT  TRANS_TYPE_CODE,ORDER_TRANS_DISTRIBUTION.USER_ID ,USER_TYPE,USER_SL_NO FROM ORDER_TRANS_DISTRIBUTION WHERE ORDER_ID=" + iOrderId.ToString() + " AND TRANS_TYPE_CODE= N'" + oTools.CompileSQL(sTransType) + "'";
                }

                iStatus = oTools.GetData(oTools.Native, sExecuteSql, ref dsUserList, ref sErrMsg);

                if (iStatus != -1)
                {
                    if (dsUserList != null && dsUserList.Tables.Count > 0 && dsUserList.Tables[0].Rows.Count > 0)
                    {
                        // The concatenation produces the filter USER_TYPE='0'; the filters for 1
                        // and 2 follow the same pattern.
                        drUserList = dsUserList.Tables[0].Select("USER_TYPE='" + 0 + "'");

                        if (drUserList.Length != 0)
                        {
                            FilltoTextBoxes(drUserList, 0);
                        }

                        drUserList = dsUserList.Tables[0].Select("USER_TYPE='" + 1 + "'");

                        if (drUserList.Length != 0)
                        {
                            FilltoTextBoxes(drUserList, 1);
                        }

                        drUserList = dsUserList.Tables[0].Select("USER_TYPE='" + 2 + "'");

                        if (drUserList.Length != 0)
                        {
                            FilltoTextBoxes(drUserList, 2);
                        }

                    }
                }
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Turns distribution rows into display names and writes them into the box chosen by
        /// iFieldType (0 To, 1 CC, 2 distribution list). The active-user table is loaded afresh on
        /// every call.
        /// </summary>
        private void FilltoTextBoxes(DataRow[] oDrUserList, int iFieldType)
        {
            Utilities.DocumentTools objUtilities = null;
            System.Text.StringBuilder sDisplayNames = new System.Text.StringBuilder();
            string sDisplayname = string.Empty;
            string sLoginName = string.Empty;
            DataSet oDsAllUsers = new DataSet();

            try
            {
                objUtilities = new Utilities.DocumentTools(ref oTools);
                objUtilities.LoadActiveUser(ref oDsAllUsers);

                foreach (DataRow drUserId in oDrUserList)
                {
                    // USER_ID holds a login name that is matched against LOGIN_NAME. A login
                    // missing from the active-user table makes the [0] index throw, and the catch
                    // leaves the target box as FillUsersList cleared it.
                    sLoginName = drUserId["USER_ID"].ToString();
                    sDisplayname = oDsAllUsers.Tables[0].Select("LOGIN_NAME='" + sLoginName + "'")[0]["DISPLAY_NAME"].ToString();

                    // Entries are separated by "; " with a trailing separator, e.g. "Ann; Bob; ".
                    // This is display-name text, unlike the "login(name);" text the search buttons
                    // write.
                    sDisplayNames.Append(sDisplayname + "; ");
                }

                if (iFieldType == 0)
                {
                    ((RichTextBox)txtToUers).Text = sDisplayNames.ToString();
                }
                else if (iFieldType == 1)
                {
                    ((RichTextBox)txtCCUsers).Text = sDisplayNames.ToString();
                }
                else if (iFieldType == 2)
                {
                    ((RichTextBox)txtDisUser).Text = sDisplayNames.ToString();
                }

            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Function to generate the transmittals No and NumGen entry if its not create
        /// </summary>
        /// <param name="sTransNum">returns the generated transmittal number</param>
        private void GenerateTransmittalsNo(ref string sTransNum)
        {
            // Generates the next transmittal number for the selected template and writes it into
            // txtTN. It first fills oDsMapField with PROJ_NO (the order description) and
            // LEAF_LEVEL (the document's genealogy level), then builds NEXT_NO_INFO through
            // MakeNextNumberInfo and calls NumberGen.Generate. sTransNum is cleared first and
            // stays empty on every early exit, so callers treat an empty result as failure.
            DataSet oDs = new DataSet();
            string sMappedValue = string.Empty;
            string strErr = string.Empty;
            sTransNum = string.Empty;
            int iStatus = -1;
            NumberGenerator.NumberGen objNumGen = new NumberGenerator.NumberGen(ref oTools);
            DataRow oDrMapField = null;
            string[] sExecuteSql = new string[1];
            DataSet oDs1 = new DataSet();

            try
            {
                // An order id that has no ORDER_MASTER row ends generation silently before
                // anything else runs.
                if (oTools.ConvertToInt(sOrderID) > 0)
                {
                    sExecuteSql[0] = "*,SELECT ORDER_DESCRIPTION FROM ORDER_MASTER WHERE ORDER_ID =" + sOrderID;
                    iStatus = oTools.GetData(oTools.Native, sExecuteSql, ref oDs1, ref strErr);
                    if (!(oDs1 != null && oDs1.Tables.Count >= 1) || oDs1.Tables[0].Rows.Count < 1)
                    {
                        return;
                    }
                }

                // The map table is created once per form with FIELD_NAME as primary key, which
                // Rows.Find below depends on.
                if (oDsMapField == null || oDsMapField.Tables.Count == 0)
                {
                    oDsMapField.Tables.Add();
                    oDsMapField.Tables[0].Columns.Add("FIELD_NAME", typeof(string));
                    oDsMapField.Tables[0].Columns.Add("VALUE", typeof(string));
                    oDsMapField.AcceptChanges();
                    oDsMapField.Tables[0].PrimaryKey = new System.Data.DataColumn[] { oDsMapField.Tables[0].Columns["FIELD_NAME"] };
                    oDsMapField.AcceptChanges();
                }
                string strProjNo = string.Empty;
                if (oTools.ConvertToInt(sOrderID) > -2)
                {
                    // strProjNo stays empty when no order query ran, so PROJ_NO is mapped to an
                    // empty string outside an order.
                    if (oDs1 != null && oDs1.Tables.Count > 0 && oDs1.Tables[0].Rows.Count > 0)
                    {
                        strProjNo = oDs1.Tables[0].Rows[0]["ORDER_DESCRIPTION"].ToString();
                    }
                }
                // Update-or-insert keyed on FIELD_NAME; adding a second PROJ_NO row would violate
                // the primary key, so an existing row is updated in place.
                oDrMapField = oDsMapField.Tables[0].Rows.Find("PROJ_NO");
                if (oDrMapField != null)
                {
                    oDrMapField["VALUE"] = strProjNo;
                    oDsMapField.AcceptChanges();
                }
                else
                {
                    DataRow drProjNo = oDsMapField.Tables[0].NewRow();
                    drProjNo["FIELD_NAME"] = "PROJ_NO";
                    drProjNo["VALUE"] = strProjNo;
                    oDsMapField.Tables[0].Rows.Add(drProjNo);
                    oDsMapField.AcceptChanges();
                }

                try
                {
                    // Without a type, a template name and a template id of at least 1 there is
                    // nothing to generate, and the return leaves txtTN as it was.
                    if (Validate() < 0) return;
                    // A fresh set per generation, so Save only sees the status rows that belong to
                    // the number actually used.
                    oDsUpdateNumGenFlag = new DataSet();
                    string[] sSqlQuery = new string[1];
                    DataSet oDsLevel = new DataSet();
                    string strLeafLevel = string.Empty;

                    sSqlQuery[0] = "*, SELECT LEVEL_CODE FROM GENEALOGY INNER JOIN DOC_INFO ON DOC_INFO.GENO_KEY=GENEALOGY.GENO_KEY " +
                                    " WHERE DOC_INFO.IDOC_ID=" + iDOcID.ToString();
                    iStatus = oTools.GetData(oTools.Native, sSqlQuery, ref oDsLevel, ref strErr);

                    if (oDsLevel != null && oDsLevel.Tables.Count > 0 && oDsLevel.Tables[0].Rows.Count > 0)
                    {
                        // Only the first genealogy row is used; no row maps LEAF_LEVEL to an empty
                        // string.
                        strLeafLevel = oDsLevel.Tables[0].Rows[0]["LEVEL_CODE"].ToString();
                    }

                    if (oDsMapField == null || oDsMapField.Tables.Count == 0)
                    {
                        oDsMapField.Tables.Add();
                        oDsMapField.Tables[0].Columns.Add("FIELD_NAME", typeof(string));
                        oDsMapField.Tables[0].Columns.Add("VALUE", typeof(string));
                        oDsMapField.AcceptChanges();
                        oDsMapField.Tables[0].PrimaryKey = new System.Data.DataColumn[] { oDsMapField.Tables[0].Columns["FIELD_NAME"] };
                        oDsMapField.AcceptChanges();
                    }

                    // Same update-or-insert as for PROJ_NO, this time for LEAF_LEVEL.
                    oDrMapField = oDsMapField.Tables[0].Rows.Find("LEAF_LEVEL");
                    if (oDrMapField != null)
                    {
                        oDrMapField["VALUE"] = strLeafLevel;
                    }
                    else
                    {
                        DataRow drLeaf = oDsMapField.Tables[0].NewRow();
                        drLeaf["FIELD_NAME"] = "LEAF_LEVEL";
                        drLeaf["VALUE"] = strLeafLevel;
                        oDsMapField.Tables[0].Rows.Add(drLeaf);
                    }
                    oDsMapField.AcceptChanges();
                    // oDs becomes a one-row NEXT_NO_INFO table when an order is set, or an empty
                    // DataSet without one.
                    MakeNextNumberInfo(ref oDs, strErr);
                    // The status result is not checked; success is judged only by whether
                    // sMappedValue came back non-empty.
                    iStatus = objNumGen.Generate(Convert.ToInt32(iNumberingTemplateId.ToString().Trim()), "TEMPLATE",
                                                oDs, ref sMappedValue, ref strErr, oDsMapField, ref oDsUpdateNumGenFlag,
                                                ref iSelectedTempl_id);
                    if (sMappedValue.Length > 0)
                    {
                        sTransNum = sMappedValue.ToString().Trim();
                        txtTN.Text = sTransNum;
                        txtTN.ReadOnly = true;
                        // Generate may report a different template id through iSelectedTempl_id,
                        // and that id becomes the selected template.
                        iNumberingTemplateId = iSelectedTempl_id;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the generation step is reported as either a missing
                    // template or missing mandatory fields, depending on whether a template is
                    // selected, and then logged.
                    if (sNumberingTemplate.Length <= 0 || iNumberingTemplateId == -1)
                        MsgBox("Transmittal Numbering template has not been assigned.");
                    else
                        MsgBox("Mandatory Fields not entered");

                    try
                    {
                        oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name.ToString(), "Transmittal");
                    }
                    catch { }
                }

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Builds the NEXT_NO_INFO input for NumberGen.Generate. With an order it holds one row:
        /// ORDER_ID as an int, TRANS_TYPE_CODE from txtTT.Tag and NUM_TEMPLATE_ID when above 0;
        /// example: order "42", type "TRN", template 7 give (42, TRN, 7). Without an order an empty
        /// DataSet is returned.
        /// </summary>
        private void MakeNextNumberInfo(ref DataSet oDsNextNumberInfo, string rsErr)
        {
            try
            {
                // The ToString of an int is never empty, so the order id alone decides which
                // branch runs.
                if (sOrderID.Length > 0 && iNumberingTemplateId.ToString() != string.Empty)
                {
                    oDsNextNumberInfo = new DataSet();
                    oDsNextNumberInfo.Tables.Add("NEXT_NO_INFO");
                    oDsNextNumberInfo.Tables[0].Columns.Add("ORDER_ID");
                    oDsNextNumberInfo.Tables[0].Columns.Add("TRANS_TYPE_CODE");
                    oDsNextNumberInfo.Tables[0].Columns.Add("NUM_TEMPLATE_ID");
                    oDsNextNumberInfo.AcceptChanges();

                    DataRow drNumgen = oDsNextNumberInfo.Tables[0].NewRow();
                    if (sOrderID.Length > 0)
                        drNumgen["ORDER_ID"] = Convert.ToInt32(sOrderID);

                    drNumgen["TRANS_TYPE_CODE"] = txtTT.Tag;

                    // With template id -1 or 0 the column is left null.
                    if (iNumberingTemplateId > 0 && iNumberingTemplateId.ToString() != string.Empty)
                        drNumgen["NUM_TEMPLATE_ID"] = Convert.ToInt32(iNumberingTemplateId.ToString());

                    oDsNextNumberInfo.Tables[0].Rows.Add(drNumgen);
                    oDsNextNumberInfo.AcceptChanges();
                }
                else
                {
                    oDsNextNumberInfo = new DataSet();
                }
            }
            catch (Exception ex)
            {
                // The message is logged; rsErr is a value parameter, so the caller does not
                // receive it.
                rsErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "MakeNextNumberInfo", this.Name.ToString(), "Transmittal");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Stores the transmittal and returns 1, or a negative value when anything stops it. It
        /// ensures a number, checks type, template and To recipients, resolves all recipients,
        /// loads the document rows into oDsDocINfo, then sends an ADD request with main, mail,
        /// document and distribution-option rows. After the ADD it records TRANS_ID in txtTN.Tag
        /// and iTransID, saves custom properties and updates the number-generation status. On
        /// success the recipient boxes become read-only.
        /// </summary>
        private int Save()
        {
            string sNo = string.Empty;
            string strErr = string.Empty;
            string strMsg = string.Empty;
            int iReturn = -1;
            string[] sExecuteSql = new string[1];
            string[] strSql = new string[1];
            string[] sExecute = new string[1];
            DataTable dtTransDoc = new DataTable();
            DataTable dtTransDocWF = new DataTable();
            DataSet oDsMailInfo = new DataSet();
            DataSet oDs = new DataSet();
            DataSet oDsDistributionOption = new DataSet();
            string[] sDistinctColumns = new string[1];
            string strTransXml = string.Empty;
            int iResetCodeValue = 0;
            int iRowAffected = -1;
            string strData = string.Empty;

            NumberGenerator.NumberGen objNumGen = new NumberGenerator.NumberGen(ref oTools);
            Workflow.cWorkFlow oCWorkFlow = new Workflow.cWorkFlow(ref oTools);
            Utilities.MailTools oMT = new Utilities.MailTools(ref oTools);
            try
            {
                iRowAffected = 1;
                sExecute = new string[1];

                // A number is generated here only when txtTN is still empty, for example when no
                // template was chosen through the button.
                if (txtTN.Text == string.Empty)
                {
                    GenerateTransmittalsNo(ref sNo);
                    if (sNo.Length == 0)
                    {
                        // The template message is shown only when Generate never reported a
                        // template id.
                        if (!(iSelectedTempl_id > 0))
                            MsgBox("Transmittal Numbering template has not been assigned.");
                        return -1;
                    }
                }
                else
                {
                    sNo = txtTN.Text;
                }

                strErr = string.Empty;
                // The type check comes after number generation, so a missing type is reported only
                // when a number already exists.
                if (txtTT.Text.ToString() == string.Empty)
                {
                    MsgBox("Transmittal Type has not been assigned.");
                    return -1;
                }
                // A failed template check also empties txtTN, so no number from an earlier
                // template is kept.
                if (sNumberingTemplate.Length <= 0 || iNumberingTemplateId < 1)
                {
                    MsgBox("Transmittal Numbering template has not been assigned.");
                    txtTN.Text = string.Empty;
                    return -1;
                }
                // The To box is mandatory; CC and distribution list may be empty.
                if (((RichTextBox)txtToUers).Text.Equals(string.Empty))
                {
                    MsgBox("Mandatory Fields not entered");
                    return -1;
                }
                // Resolves the To, CC and distribution texts into one table whose LOGIN_NAME, CC
                // recipient code and NO_OF_COPIES columns are read below; a failure throws and
                // Save returns -1.
                if (oMT.ValidateLoginAndMailId(ref oDsMailInfo, ((RichTextBox)txtToUers).Text, ((RichTextBox)txtCCUsers).Text, ((RichTextBox)txtDisUser).Text, true, false, ref strErr) == -1)
                {
                    iReturn = -1;
                    throw new Exception(oTools.GetMessage(strErr, 1900025, true));
                }

                if (oDsMailInfo != null && oDsMailInfo.Tables.Count > 0 && oDsMailInfo.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow drMail in oDsMailInfo.Tables[0].Rows)
                    {
                        // Empty copy counts become 0 before serialisation and before they are
                        // copied into the ADD request.
                        if (drMail["NO_OF_COPIES"].ToString().Equals(string.Empty))
                        {
                            drMail["NO_OF_COPIES"] = 0;
                        }
                    }
                    // The recipient table is serialised to XML only to measure it: more than 80000
                    // characters stops the save with message M_7913.
                    MemoryStream oStream = new MemoryStream();
                    oDsMailInfo.Tables[0].WriteXml(oStream);
                    oDsMailInfo.AcceptChanges();
                    oStream.Position = 0;
                    XmlDocument oXmlDoc = new XmlDocument();
                    oXmlDoc.Load(oStream);
                    if (oStream != null) oStream.Dispose();
                    oXmlDoc.Normalize();
                    strTransXml = oXmlDoc.InnerXml.ToString();
                    if (strTransXml.Length > 80000)
                    {
                        MessageBox.Show(MsgManager.GetMessage("M_7913"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return -1;
                    }

                    // Failures here are swallowed, leaving dtTransDoc empty, so the transmittal is
                    // then added without document rows.
                    try
                    {
                        string[] sDocSql = new string[1];
                        string strDocErr = string.Empty;
                        int iDocStatus = -1;
                        sDocSql[0] = "*,SELECT DOC_INFO.*,GENEALOGY.GENEALOGY_STRING FROM DOC_INFO  INNER JOIN GENEALOGY ON DOC_INFO.GENO_KEY=GENEALOGY.GENO_KEY  WHERE IDOC_ID=" + iDOcID.ToString();
                        // The result lands in the field oDsDocINfo, which Release copies later if
                        // UpdateoDsDocINfoDataset finds nothing to replace it with.
                        iDocStatus = oTools.GetData(oTools.Native, sDocSql, ref oDsDocINfo, ref strDocErr);
                        if (iDocStatus != -1 && oDsDocINfo != null && oDsDocINfo.Tables.Count > 0 && oDsDocINfo.Tables[0].Rows.Count > 0)
                        {
                            dtTransDoc = oDsDocINfo.Tables[0].Copy();
                            // TRANS_ID and QUEUE_ID are added with defaults "1" and "0" when the
                            // DOC_INFO result lacks them, giving SelectDistinct a QUEUE_ID column
                            // to work on.
                            if (!dtTransDoc.Columns.Contains("TRANS_ID"))
                            {
                                DataColumn tranId = new DataColumn();
                                tranId.ColumnName = "TRANS_ID";
                                tranId.DefaultValue = "1";
                                dtTransDoc.Columns.Add(tranId);
                            }
                            else
                            {
                                dtTransDoc.Rows[0]["TRANS_ID"] = "1";
                            }
                            if (!dtTransDoc.Columns.Contains("QUEUE_ID"))
                            {
                                DataColumn queid = new DataColumn();
                                queid.ColumnName = "QUEUE_ID";
                                queid.DefaultValue = "0";
                                dtTransDoc.Columns.Add(queid);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    dtTransDoc.AcceptChanges();
                    sDistinctColumns[0] = "QUEUE_ID";
                    // Distinct QUEUE_ID rows of the document table; their count is kept in
                    // iRowAffected.
                    dtTransDocWF = oCWorkFlow.SelectDistinct(dtTransDoc, sDistinctColumns);
                    iRowAffected = dtTransDocWF.Rows.Count;

                    try
                    {
                        // && binds tighter than ||, so the check runs when a number is set and Tag
                        // is null, or when Tag is empty; in both cases the transmittal has not
                        // been stored yet.
                        if (txtTN.Text.Length > 0 && txtTN.Tag == null || txtTN.Tag.ToString().Length == 0)
                        {
                            sExecuteSql = new string[1];
                            sExecuteSql[0] = "*,SELECT TRANS_REF_NO FROM TRANSMITTAL_MST WHERE TRANS_REF_NO =  N'" + oTools.CompileSQL(txtTN.Text) + "'";
                            if (oTools.GetData(oTools.Native, sExecuteSql, ref oDs, ref strErr) < 0) throw new Exception(strErr);
                            // An existing TRANS_REF_NO means the number is taken: it is marked
                            // through UpdateDeletedStatusOfGeneratedNumber, txtTN is cleared, and
                            // the thrown M_7208 is shown by the catch below while Save returns -1.
                            if (oDs != null && oDs.Tables.Count > 0 && oDs.Tables[0].Rows.Count > 0)
                            {
                                iReturn = objNumGen.UpdateDeletedStatusOfGeneratedNumber(Convert.ToInt32(iNumberingTemplateId.ToString().Trim()),
                                                                             txtTN.Text, 0, ref strErr);
                                iReturn = -1;
                                strMsg = MsgManager.GetMessage("M_7208");
                                txtTN.Text = string.Empty;
                                throw new Exception(strMsg);
                            }
                        }

                        // The server date stamps CREATED_ON on the new transmittal; a failure
                        // stops the save.
                        if (oTools.GetDate(ref strData, ref strErr) != 1)
                            throw new Exception(WMsg.MsgManager.GetMessage("M_6009"));

                        if (txtTN.Text.ToString().Trim().Length > 0)
                        {
                            string strTransNo = txtTN.Text.ToString();
                            string strTransType = "-1";

                            // strTransType holds the order id, or "-1" without one, and is used
                            // both as PROJECT_ID and as ORDER_ID in the distribution-option query.
                            if (sOrderID.Length > 0)
                                strTransType = sOrderID;

                            if (strTransType != null)
                            {
                                sExecute[0] =
                                    "*,SELECT * FROM DISTRIBUTION_OPTION_ORDER WHERE TRANS_TYPE_CODE =  N'" +
                                    oTools.CompileSQL(txtTT.Tag.ToString()) + "' AND ORDER_ID = " + strTransType;
                                if (oTools.GetData(oTools.Native, sExecute, ref oDsDistributionOption, ref strErr) < 0) throw new Exception(strErr);
                            }

                            Nucleus_GateWay.cTransmittal cTransmittal = new Nucleus_GateWay.cTransmittal(ref oTools);
                            Shared.NucleusEnumerators.ReturnCode_Nucleus TRANS_retVal =
                                Shared.NucleusEnumerators.ReturnCode_Nucleus.RetVal_NoSet;
                            DataSet dsginData = new DataSet();
                            DataRow Drtms;
                            string TRANS_strErrMsg = string.Empty;

                            // GetSchema supplies the empty input tables for the ADD operation; a
                            // failure returns -1 without a message.
                            TRANS_retVal = cTransmittal.GetSchema(Shared.NucleusEnumerators.Transmittal.Operations.ADD,
                                                     ref dsginData, ref TRANS_strErrMsg);
                            if (TRANS_retVal != Shared.NucleusEnumerators.ReturnCode_Nucleus.RetVal_Success)
                                return -1;

                            Drtms = dsginData.Tables["INPUT_MAIN"].NewRow();
                            // Every input row of this request uses PROCESS_ID 1; TRANS_DESC is
                            // left empty.
                            Drtms["PROCESS_ID"] = 1;
                            Drtms["TRANS_REF_NO"] = strTransNo;
                            Drtms["TRANS_CATEGORY"] = Shared.NucleusEnumerators.Transmittal.Category.eMain;
                            Drtms["TRANS_TYPE_CODE"] = txtTT.Tag.ToString();
                            Drtms["PROJECT_ID"] = strTransType;
                            Drtms["TRANS_DESC"] = string.Empty;
                            Drtms["CREATED_ON"] = strData;
                            dsginData.Tables["INPUT_MAIN"].Rows.Add(Drtms);

                            int ITms;

                            if (oDsMailInfo != null && oDsMailInfo.Tables.Count > 0 && oDsMailInfo.Tables[0].Rows.Count > 0)
                            {
                                // One mail row per resolved recipient; the CC recipient code is
                                // stored as USER_CATEGORY.
                                for (ITms = 0; ITms < oDsMailInfo.Tables[0].Rows.Count; ITms++)
                                {
                                    Drtms = dsginData.Tables["INPUT_TRANS_MAIL_DETAILS_ADD"].NewRow();
                                    Drtms["PROCESS_ID"] = 1;
                                    Drtms["LOGIN_NAME"] = oDsMailInfo.Tables[0].Rows[ITms]["LOGIN_NAME"];
                                    Drtms["USER_CATEGORY"] = oDsMailInfo.Tables[0].Rows[ITms]["CC"];
                                    Drtms["NO_OF_COPIES"] = oDsMailInfo.Tables[0].Rows[ITms]["NO_OF_COPIES"];
                                    dsginData.Tables["INPUT_TRANS_MAIL_DETAILS_ADD"].Rows.Add(Drtms);
                                }
                            }
                            int attchmentcount;

                            if (dtTransDoc.Rows.Count > 0)
                            {
                                // One document row per row of dtTransDoc; every one gets the same
                                // ROUTE_ON_RELEASE flag, taken from chkRoute.
                                for (attchmentcount = 0; attchmentcount < dtTransDoc.Rows.Count; attchmentcount++)
                                {
                                    Drtms = dsginData.Tables["INPUT_TRANS_DOC_DETAILS_ADD"].NewRow();
                                    Drtms["PROCESS_ID"] = 1;
                                    Drtms["IDOC_ID"] = dtTransDoc.Rows[attchmentcount]["IDOC_ID"];
                                    Drtms["ROUTE_ON_RELEASE"] = (chkRoute.Checked ? 1 : 0);
                                    dsginData.Tables["INPUT_TRANS_DOC_DETAILS_ADD"].Rows.Add(Drtms);
                                }
                            }

                            if (oDsDistributionOption != null && oDsDistributionOption.Tables.Count > 0 && oDsDistributionOption.Tables[0].Rows.Count > 0)
                            {
                                // Distribution options are sent only when the ADD schema contains
                                // a table for them.
                                if (dsginData.Tables.Contains("INPUT_TRANS_DISTRIBUTION_OPTION_ADD"))
                                {
                                    for (int i1 = 0; i1 < oDsDistributionOption.Tables[0].Rows.Count; i1++)
                                    {
                                        Drtms = dsginData.Tables["INPUT_TRANS_DISTRIBUTION_OPTION_ADD"].NewRow();
                                        Drtms["PROCESS_ID"] = 1;
                                        Drtms["DOC_TYPE"] = oDsDistributionOption.Tables[0].Rows[i1]["DOC_TYPE"];
                                        Drtms["NEED_REF_DOC"] = oDsDistributionOption.Tables[0].Rows[i1]["NEED_REF_DOC"];
                                        dsginData.Tables["INPUT_TRANS_DISTRIBUTION_OPTION_ADD"].Rows.Add(Drtms);
                                    }
                                }
                            }

                            dsginData.AcceptChanges();
                            // A failed ADD throws its message, which the catch below shows;
                            // iReturn is still -1 at that point.
                            TRANS_retVal = cTransmittal.TransmittalOperations(Shared.NucleusEnumerators.Transmittal.Operations.ADD,
                                                                 ref dsginData, ref TRANS_strErrMsg);
                            if (TRANS_retVal != Shared.NucleusEnumerators.ReturnCode_Nucleus.RetVal_Success)
                            {
                                throw new Exception(TRANS_strErrMsg);
                            }
                            int iTravlerId = -1;
                            // TRANS_ID is read back from the first row of the first request table
                            // after the ADD call; an unparsable value leaves 0. From now on
                            // txtTN.Tag blocks type and template changes and is required by
                            // SendTransMail and Release.
                            int.TryParse(dsginData.Tables[0].Rows[0]["TRANS_ID"].ToString(), out iTravlerId);
                            txtTN.Tag = iTravlerId;
                            iTransID = iTravlerId;

                            // Custom property errors are shown and logged inside
                            // SaveTransCustomProperties and do not stop the save.
                            SaveTransCustomProperties();
                            iReturn = 1;

                            // Only a template-generated number under a positive numeric order gets
                            // the LAST_GENERATED_NO update query, and only when Generate supplied
                            // a status table.
                            if (sOrderID.Length > 0 && iSelectedTempl_id > 0 && Convert.ToInt32(sOrderID) > 0)
                            {
                                if (oDsUpdateNumGenFlag != null && oDsUpdateNumGenFlag.Tables.Count > 0)
                                {
                                    System.Data.DataRow drUpdate;
                                    drUpdate = oDsUpdateNumGenFlag.Tables[0].NewRow();
                                    int iSlno = -1;
                                    drUpdate["QUERY"] = " UPDATE ORDER_TRANSMITTAL_TYPES SET LAST_GENERATED_NO =  N'" +
                                                  oTools.CompileSQL(txtTN.Text) + "' WHERE ORDER_ID = " +
                                                  Convert.ToInt32(sOrderID).ToString() + " AND TRANS_TYPE_CODE=  N'" +
                                                  oTools.CompileSQL(txtTT.Tag.ToString()) + "' AND NUM_TEMPLATE_ID= " +
                                                  iSelectedTempl_id.ToString();

                                    // SLNO continues the sequence in the table. Example: existing
                                    // SLNO values up to 3 give 4; on an empty table MAX returns
                                    // DBNull, TryParse fails and leaves 0, so the first row gets
                                    // 1.
                                    int.TryParse(oDsUpdateNumGenFlag.Tables[0].Compute("MAX(SLNO)", "").ToString(),
                                                 out iSlno);

                                    drUpdate["SLNO"] = iSlno + 1;
                                    oDsUpdateNumGenFlag.Tables[0].Rows.Add(drUpdate);
                                    oDsUpdateNumGenFlag.AcceptChanges();
                                }
                            }
                            // Update_Status runs whether or not a row was added. A negative result
                            // raises "Transmittal saved with error in number generation", and Save
                            // returns that negative status even though the transmittal exists.
                            iReturn = objNumGen.Update_Status(oDsUpdateNumGenFlag);
                            if (iReturn < 0)
                            {
                                throw new Exception("Transmittal saved with error in number generation");
                            }

                            // The saved TRANS_ID is passed to the numbering updates as the reset
                            // value.
                            int.TryParse(txtTN.Tag.ToString(), out iResetCodeValue);

                            // A template number updates the template's object info; on failure the
                            // error is logged and iSelectedTempl_id is set to 0.
                            if (iSelectedTempl_id > 0)
                            {
                                if (objNumGen.Update_ObjectInfo(iSelectedTempl_id, txtTN.Text.ToString().Trim(), iResetCodeValue,
                                                      Shared.NucleusEnumerators.Nucleus_Objects.MOD_TRANS) != 1)
                                {
                                    try
                                    {
                                        oTools.ErrorLog("Failed to Update Number Generation Table.", "Failed to Update Number Generation Table.", "Save",
                                            this.Name.ToString(), "Transmittal");
                                    }
                                    catch
                                    { }

                                    iSelectedTempl_id = 0;
                                }
                            }
                            else
                            {
                                // Numbers not tied to a template go through two status updates,
                                // whose failures are only logged.
                                if (objNumGen.UpdateDeletedStatusOfGeneratedNumber(NumberGenerator.NumberGen.ObjectType.TRANSMITTAL,
                                                          txtTN.Text.ToString().Trim(), 0, iResetCodeValue, ref strErr) != 1)
                                {
                                    try { oTools.ErrorLog(strErr, strErr, "save", this.Name.ToString(), "Transmittal"); }
                                    catch { }
                                }

                                Nucleus_GateWay.cNumberGenerator cNumGen = new Nucleus_GateWay.cNumberGenerator(ref oTools);

                                if (cNumGen.UpdateNumberGenerationStatus(txtTN.Text,
                                                      (Int32)Shared.NucleusEnumerators.Nucleus_Objects.MOD_TRANS, iResetCodeValue,
                                                      ref strErr) !=
                                    Shared.NucleusEnumerators.ReturnCode_Nucleus.RetVal_Success)
                                {
                                    try { oTools.ErrorLog(strErr, strErr, "save", this.Name.ToString(), "Transmittal"); }
                                    catch { }
                                }
                            }

                            // Problems in this block are only logged; the ExecuteSQL status it
                            // assigns to iReturn becomes Save's result when the document table has
                            // rows.
                            try
                            {
                                try
                                {
                                    if (dtTransDoc != null && dtTransDoc.Rows.Count > 0)
                                    {
                                        int iOrderId = -1;
                                        int iTransId = -1;
                                        sExecute = new string[dtTransDoc.Rows.Count * 2];
                                        Document.DocumentTools ObjDocInfo = new Document.DocumentTools(ref oTools);

                                        if (txtTN.Tag != null && txtTN.Tag.ToString().Length > 0)
                                            iTransId = Convert.ToInt32(txtTN.Tag.ToString());

                                        if (sOrderID.Length > 0)
                                            iOrderId = Convert.ToInt32(sOrderID);

                                        if (sExecute.Length != 0)
                                        {
                                            strErr = string.Empty;
                                            strSql = new string[dtTransDoc.Rows.Count * 2];
                                            iReturn = oTools.ExecuteSQL(oTools.Native, sExecute, ref strSql, ref strErr);
                                        }
                                    }
                                }
                                catch (Exception exDoc)
                                {
                                    try
                                    {
                                        oTools.ErrorLog(exDoc.ToString(), exDoc.Message, "", this.Name.ToString(), "Transmittal");
                                    }
                                    catch { }
                                }
                            }
                            finally
                            {
                                strErr = string.Empty;
                                strSql = null;
                                sExecute = null;
                            }
                        }
                        else
                        {
                            // Reached when txtTN holds no number at this point; M_899 is shown and
                            // iReturn stays -1.
                            MessageBox.Show(MsgManager.GetMessage("M_899"), oTools.ApplicationName,
                                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    catch (Exception exSave)
                    {
                        // Errors after validation are shown and logged here, and the current
                        // iReturn is still returned below.
                        if (exSave.Message.Length > 0) MessageBox.Show(exSave.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        try
                        {
                            oTools.ErrorLog(exSave.ToString(), exSave.Message, "", this.Name.ToString(), "Transmittal");
                        }
                        catch { }
                    }

                    // After a successful save the recipients are frozen, and the To box is given
                    // an empty context menu.
                    if (iReturn == 1)
                    {
                        txtToUers.ReadOnly = true;
                        ((RichTextBox)txtToUers).ContextMenu = new ContextMenu();

                        txtCCUsers.ReadOnly = true;
                        txtDisUser.ReadOnly = true;
                    }
                    return iReturn;
                }
                // Reached when recipient resolution returned no rows.
                MessageBox.Show(MsgManager.GetMessage("M_1980"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return -1;
            }
            catch (Exception ex)
            {
                iReturn = -1;
                MsgBox(ex.Message);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name.ToString(), "Transmittal");
                }
                catch { }
                return iReturn;
            }
        }

        /// <summary>
        /// Returns 1 only when a type is shown and a numbering template with a name and an id of at
        /// least 1 is selected; GenerateTransmittalsNo uses it as its gate.
        /// </summary>
        private int Validate()
        {
            try
            {
                if (txtTT.Text.Length == 0
                    || sNumberingTemplate.Length == 0 || iNumberingTemplateId < 1)
                    return -1;

                return 1;
            }
            catch (Exception ex)
            {
                return -1;
            }
        }

        private void GetWebAccessUrlAndSubject(ref string sUrl, ref string sSubject)
        {
            // Builds the SMTP body and subject for distribution users. With a number in txtTN it
            // appends internal and external links from SERVER_MST for the logon server, each
            // carrying the encrypted number as TransId. If no link was added the body becomes a
            // plain notice with the number and the current local time formatted dd/MMM/yyyy HH:mm.
            // The subject is set only when a number exists.
            string[] sSql = new string[1];
            string strErr = string.Empty;
            string strNumber = string.Empty;
            int iRet = -1;
            try
            {
                if (txtTN.Text.Trim() != "")
                {
                    strNumber = oTools.CompileSQL(txtTN.Text.ToString().Trim());

                    string strReqstId = string.Empty;
                    DataSet oDsServerIpAddress = new DataSet();

                    int iServerID = oTools.LogOnServerID;
                    sSql[0] = "*,SELECT SERVER_INTERNAL_IP, SERVER_EXTERNAL_IP FROM SERVER_MST WHERE SERVER_ID =" + iServerID.ToString();
                    iRet = oTools.GetData(oTools.Native, sSql, ref oDsServerIpAddress, ref strErr);
                    // A missing SERVER_MST row makes this throw, and the catch leaves sUrl and
                    // sSubject as they already were.
                    string sInterIp = oDsServerIpAddress.Tables[0].Rows[0]["SERVER_INTERNAL_IP"].ToString();
                    string sExterIp = oDsServerIpAddress.Tables[0].Rows[0]["SERVER_EXTERNAL_IP"].ToString();

                    // Encrypt_QueryString turns the compiled number into the TransId value used in
                    // both links.
                    iRet = Shared.Cryptography.Encrypt_QueryString(strNumber, ref strReqstId, ref strErr);
                    // An empty internal or external address adds no link of that kind.
                    if (sInterIp != string.Empty && sInterIp != "")
                    {
                        sUrl = sUrl + "<br>Internal Link - " + "http://" + sInterIp + "/WrenchWEBAccess/frmTransmittal.aspx?TransId=" + strReqstId;
                    }
                    if (sExterIp != string.Empty && sExterIp != "")
                    {
                        sUrl = sUrl + "<br>External Link - " + "http://" + sExterIp + "/WrenchWEBAccess/frmTransmittal.aspx?TransId=" + strReqstId;
                    }

                }

                if (sUrl.Length == 0)
                {
                    sUrl = "The following Transmittal is released for your perusal";
                    sUrl = sUrl + "<br>Transmittal Number - " + strNumber;
                    sUrl = sUrl + "<br>Date - " + DateTime.Now.ToString("dd/MMM/yyyy HH:mm");
                }

                if (strNumber != null && strNumber.Length > 0)
                {
                    sSubject = "Trasmittal Released: " + strNumber;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Sets bAttchReq from REQ_MAIL_ATTCH_DISTR_USERS of the type's row, restricted to the
        /// order when there is one: 1 gives true, any other value false. No row or an exception
        /// leaves the caller's value unchanged.
        /// </summary>
        private void CheckAttachRequired(ref bool bAttchReq)  //For checking transmittal have attachments
        {
            string[] sSql = new string[1];
            string strErr = string.Empty;
            DataSet oDsAttchReq = new DataSet();
            int iRet = -1;
            int iOrderId = -1;
            string strTransMittaltype = string.Empty;
            DataSet oDsCheckAttach = new DataSet();
            try
            {
                strTransMittaltype = txtTT.Text;

                if (sOrderID.Length > 0)
                    iOrderId = int.Parse(sOrderID);

                if (strTransMittaltype.Length > 0 && iOrderId > 0)
                {
                    sSql[0] = "*,SELECT REQ_MAIL_ATTCH_DISTR_USERS  FROM ORDER_TRANSMITTAL_TYPES WHERE ORDER_ID=" +
                              iOrderId.ToString() + " AND TRANS_TYPE_CODE= N'" + oTools.CompileSQL(strTransMittaltype) + "'";
                }
                else if (strTransMittaltype.Length > 0 && iOrderId < 0)
                {
                    sSql[0] = "*,SELECT REQ_MAIL_ATTCH_DISTR_USERS  FROM ORDER_TRANSMITTAL_TYPES WHERE TRANS_TYPE_CODE= N'" +
                             oTools.CompileSQL(strTransMittaltype) + "'";
                }

                iRet = oTools.GetData(oTools.Native, sSql, ref oDsCheckAttach, ref strErr);

                if (iRet != -1 && oDsCheckAttach != null && oDsCheckAttach.Tables.Count > 0 && oDsCheckAttach.Tables[0].Rows.Count > 0)
                {
                    // An empty column value counts as false; a non-numeric one throws and leaves
                    // the flag unchanged.
                    if (oDsCheckAttach.Tables[0].Rows[0]["REQ_MAIL_ATTCH_DISTR_USERS"].ToString().Length > 0 && int.Parse(oDsCheckAttach.Tables[0].Rows[0]["REQ_MAIL_ATTCH_DISTR_USERS"].ToString()) == 1)
                    {
                        bAttchReq = true;
                    }
                    else
                    {
                        bAttchReq = false;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Releases the stored transmittal and then mails and routes it. Steps: security check for
        /// adding transmittals, workflow check to set iTransDocType, RELEASE request with the
        /// server time, a Specter configuration check, distribution options for the mail helper,
        /// SendTransMail, and Route_On_Release when chkRoute is ticked. Errors are shown to the
        /// user rather than returned.
        /// </summary>
        private void Release()
        {
            Document.DocumentTools docTools = null;
            cTrans objTrans = null;
            WBizLogics.cCommon cComn = null;
            WSecurity.CSecurity cSec = null;
            Workflow.cWorkFlow objWorkflow = null;
            Utilities.DocumentTools objDocTools = null;
            DataTable dtRelease = new DataTable("release");
            int iReturn = 0;
            int iRet = 1;
            int iDoc = 0;
            string strErr = string.Empty;
            string sdateQueue = string.Empty;
            string sdate = string.Empty;
            bool blnIsWFT = false;
            try
            {
                Workflow.cWorkFlow objWorkFlow = new Workflow.cWorkFlow(ref oTools);
                docTools = new Document.DocumentTools(ref oTools);
                objTrans = new cTrans(ref oTools);
                cComn = new WBizLogics.cCommon(ref oTools);
                cSec = new WSecurity.CSecurity(ref oTools);
                objWorkflow = new Workflow.cWorkFlow(ref oTools);
                objDocTools = new Utilities.DocumentTools(ref oTools);

                // Without ADD rights on the transmittal module the method stops before anything is
                // released.
                if (!cSec.SM_CheckSecurity(Shared.NucleusEnumerators.Nucleus_Objects.MOD_TRANS, -1,
                                                    oTools.LoginName, WSecurity.CSecurity.SecurityAccess.ADD, ref strErr))
                {
                    if (strErr.Length > 0) MessageBox.Show(strErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    Cursor.Current = Cursors.Default;
                    return;
                }

                // Only blnIsWFT is used from this call; its status is overwritten below.
                iRet = objWorkFlow.HasWorkFlow(iDOcID, ref blnIsWFT, ref strErr);

                if (!blnIsWFT)
                {
                    iTransDocType = (int)TransDocsType.NormalDcos;
                }
                else
                {
                    iTransDocType = (int)TransDocsType.WfDocs;
                }

                //Get date of Server
                iReturn = oTools.GetDate(ref sdateQueue, ref strErr);
                // sdate is the server time used for RELEASED_ON; the statuses of both date calls
                // are not checked.
                iReturn = oTools.GetDate(ref sdate, ref strErr);

                // oDsDocINfo must hold at least one table here; after UpdateoDsDocINfoDataset it
                // normally holds the TRANS_DOC_DET rows of the saved transmittal.
                dtRelease = oDsDocINfo.Tables[0].Copy();

                #region Call Express for Release

                iRet = -1;
                Nucleus_GateWay.cTransmittal cTransRelease = new Nucleus_GateWay.cTransmittal(ref oTools);
                Nucleus_GateWay.CNucleusTools oCNucTools = new Nucleus_GateWay.CNucleusTools();
                Shared.NucleusEnumerators.ReturnCode_Nucleus TRANS_retVal = Shared.NucleusEnumerators.ReturnCode_Nucleus.RetVal_Error;
                string TRANS_strErrMsg = string.Empty;
                DataSet dsTransRelease = new DataSet();

                TRANS_retVal = cTransRelease.GetSchema(Shared.NucleusEnumerators.Transmittal.Operations.RELEASE, ref dsTransRelease, ref TRANS_strErrMsg);
                // A schema error stops the release before any request is built.
                if (TRANS_retVal == Shared.NucleusEnumerators.ReturnCode_Nucleus.RetVal_Error)
                {
                    throw new System.Exception(WMsg.MsgManager.GetMessage("M_5988"));
                }

                DataRow Drnew = dsTransRelease.Tables["INPUT_MAIN"].NewRow();
                Drnew["PROCESS_ID"] = 1;
                // The TRANS_ID stored in txtTN.Tag by Save identifies the transmittal to release.
                Drnew["TRANS_ID"] = Convert.ToInt32(txtTN.Tag.ToString());
                // RELEASED_ON is formatted with the en-US culture as yyyy/MMM/dd HH:mm:ss, so the
                // month abbreviation does not depend on the user's locale.
                Drnew["RELEASED_ON"] = Convert.ToDateTime(sdate).ToString("yyyy/MMM/dd HH:mm:ss", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                Drnew["ROUTE_REQUIRED"] = chkRoute.Checked ? 1 : 0;
                Drnew["RELEASE_AGAIN"] = 0;
                dsTransRelease.Tables["INPUT_MAIN"].Rows.Add(Drnew);

                TRANS_retVal = Shared.NucleusEnumerators.ReturnCode_Nucleus.RetVal_Error;
                TRANS_retVal = cTransRelease.TransmittalOperations(Shared.NucleusEnumerators.Transmittal.Operations.RELEASE, ref dsTransRelease, ref TRANS_strErrMsg);
                // Only RetVal_Error counts as failure: it throws when a message came back and
                // otherwise continues quietly, while every other return shows the success message
                // M_4238.
                if (TRANS_retVal == Shared.NucleusEnumerators.ReturnCode_Nucleus.RetVal_Error)
                {
                    if (TRANS_strErrMsg != null && TRANS_strErrMsg.Length > 0)
                    {
                        throw new System.Exception(TRANS_strErrMsg);
                    }
                }
                else
                {
                    MessageBox.Show(MsgManager.GetMessage("M_4238"),
                                  oTools.ApplicationName,
                                  MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                iRet = 1;

                #endregion Call Express for Release

                #region "Check Specter"

                // The release above has already been sent, so a failure in this check only stops
                // the mailing and routing that follow.
                try
                {
                    Utilities.DocumentTools objDocumentTools = new Utilities.DocumentTools(ref oTools);
                    DataSet odsSpecter = new DataSet();

                    // A non-null VERSION_NO selects the revision-and-version overload; otherwise
                    // INT_REV_NO alone is used.
                    if (oDsDocINfo.Tables[0].Columns.Contains("VERSION_NO")
                        && oDsDocINfo.Tables[0].Rows[0]["VERSION_NO"] != System.DBNull.Value)
                    {
                        iRet = objDocumentTools.Get_SpecterFileConfiguration(iDOcID,
                            Convert.ToInt32(oDsDocINfo.Tables[0].Rows[0]["REVISION_NO"].ToString()),
                            Convert.ToInt32(oDsDocINfo.Tables[0].Rows[0]["VERSION_NO"].ToString()),
                            ref odsSpecter, ref strErr);
                    }
                    else
                    {
                        iRet = objDocumentTools.Get_SpecterFileConfiguration(iDOcID,
                            Convert.ToInt32(oDsDocINfo.Tables[0].Rows[0]["INT_REV_NO"].ToString()),
                            ref odsSpecter, ref strErr);
                    }

                    if (iRet != 1)
                    {
                        // A failed configuration lookup throws with an empty message; the catch
                        // shows strErr instead.
                        throw new System.Exception(string.Empty);
                    }

                    int iDispositionId = 0;

                    if (odsSpecter != null && odsSpecter.Tables.Count > 0 && odsSpecter.Tables[0].Rows.Count > 0)
                    {
                        iDispositionId = Convert.ToInt32(odsSpecter.Tables[0].Rows[0]["SPECTER_DISPOSITION"].ToString());
                        // When the configuration makes Specter files mandatory, an empty second
                        // table stops the flow here.
                        if (iDispositionId == (int)Shared.NucleusEnumerators.FileDispostionOption.UseSpecterMandatorilyAllFiles)
                        {
                            if (odsSpecter.Tables.Count > 1 && odsSpecter.Tables[1].Rows.Count == 0)
                            {
                                throw new System.Exception("Specter is mandatory for this document.");
                            }
                        }
                    }
                }
                catch (Exception exSpecter)
                {
                    try
                    {
                        oTools.ErrorLog(exSpecter.ToString(), exSpecter.Message, "", this.Name.ToString(), "Transmittal");
                    }
                    catch { }

                    // The message shown comes from strErr; the exception text itself is only
                    // logged.
                    if (strErr.Contains("Transmittal is already released"))
                        MessageBox.Show(WMsg.MsgManager.GetMessage("M_57"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    else
                        MessageBox.Show(strErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);

                    iRet = -1;
                    return;
                }

                #endregion

                #region "Calling Mail"

                string[] strTo = new string[2];
                DataSet oDsSendTORelease = new DataSet();
                oMT = new Utilities.MailTools(ref oTools);
                // Two lookups: distribution options stored for this transmittal and those
                // configured for the order and type; without an order ORDER_ID -1 is used. A
                // failed lookup throws.
                strTo[0] = "*, SELECT TRANS_ID, TRANS_TYPE_CODE, DOC_TYPE, NEED_REF_DOC FROM DISTRIBUTION_OPTION_TRANSMITTAL WHERE TRANS_ID= " + oTools.CompileSQL(txtTN.Tag.ToString());
                strTo[1] = "*, SELECT ORDER_ID, TRANS_TYPE_CODE, DOC_TYPE, NEED_REF_DOC FROM DISTRIBUTION_OPTION_ORDER WHERE ORDER_ID= " + (sOrderID.Length > 0 ? sOrderID : "-1") + " AND TRANS_TYPE_CODE= N'" + oTools.CompileSQL(txtTT.Tag.ToString()) + "'";

                if (oTools.GetData(oTools.Native, strTo, ref oDsSendTORelease, ref strErr) < 1)
                    throw new System.ApplicationException("Failed to collect details.\n" + strErr);

                if (oDsSendTORelease != null && oDsSendTORelease.Tables.Count > 0)
                {
                    // When the transmittal-level table has rows it becomes the mail helper's
                    // distribution-option table.
                    if (oDsSendTORelease.Tables[0].Rows.Count > 0)
                    {
                        if (oDsSendTORelease.Tables[0].Rows.Count > 0)
                        {
                            oMT.oDtDistributionOption = oDsSendTORelease.Tables[0];
                        }
                        else if (Convert.ToInt32(oDsSendTORelease.Tables[1].Rows.Count) > 0)
                        {
                            oMT.oDtDistributionOption = oDsSendTORelease.Tables[1];
                        }
                    }
                }
                #endregion

                if (dtRelease != null && dtRelease.Rows.Count > 0)
                {
                    iDoc = iDOcID;
                    // The mail goes through the SendMailToOutlook path (bForInternalMail false)
                    // with iDOcID as the attachment document; failure is shown but does not stop
                    // routing.
                    iRet = SendTransMail(false, iDoc, dtRelease, ref strErr, true);
                    if (iRet < 0)
                    {
                        MsgBox("Failed to send mail.\n" + strErr);
                    }
                }
                if (chkRoute.Checked)
                {
                    DataSet doc = new DataSet();
                    // dtRelease came from Copy, so it belongs to no DataSet yet and can be added
                    // to this one.
                    doc.Tables.Add(dtRelease);
                    if (!(dtRelease.Columns.Contains("ROUTE_ON_RELEASE")))
                    {
                        dtRelease.Columns.Add("ROUTE_ON_RELEASE", System.Type.GetType("System.Int32"));
                    }

                    if (doc != null && doc.Tables.Count > 0 && doc.Tables[0].Rows.Count > 0 && chkRoute.Checked)
                    {
                        // Every row is flagged for routing, because Route_On_Release only routes
                        // rows whose ROUTE_ON_RELEASE is 1.
                        for (int i7 = 0; i7 < doc.Tables[0].Rows.Count; i7++)
                        {
                            doc.Tables[0].Rows[i7]["ROUTE_ON_RELEASE"] = 1;
                        }
                    }

                    iRet = Route_On_Release(doc, ref strErr);

                    // Routing failures are shown with M_6890 as prefix; an empty error text shows
                    // nothing.
                    if (iRet != 1)
                    {
                        if (strErr.Trim() != "")
                        {
                            strErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6890") + strErr, 1900078, true);
                            MessageBox.Show(strErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }
                }

                // The recipient boxes are locked after the release attempt as well.
                txtToUers.ReadOnly = true;
                txtCCUsers.ReadOnly = true;
                txtDisUser.ReadOnly = true;
            }
            catch (Exception ex)
            {
                if (ex.Message.Length > 0) MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            finally
            {
                if (dtRelease != null) dtRelease.Dispose();
            }
        }

        /// <summary>
        /// Reloads the document rows of the stored transmittal from TRANS_DOC_DET, with DOC_INFO
        /// and GENEALOGY columns, using iTransID. oDsDocINfo is replaced only when rows come back;
        /// otherwise the DOC_INFO rows loaded by Save stay in place for Release. Errors are
        /// swallowed.
        /// </summary>
        private void UpdateoDsDocINfoDataset()
        {

            string[] sSql = new string[1];
            string strTravelerId = "";
            string strErr = string.Empty;
            DataSet oDS = new DataSet();
            int iRet = -1;
            try
            {
                // The isnull gives USER_REV_NO_VALUE, falling back to REV_NO_VALUE when the user
                // revision is null.
                sSql[0] = "*,select isnull(DOC_INFO.USER_REV_NO_VALUE,DOC_INFO.REV_NO_VALUE) USER_REV_NO_VALUE,*,DOC_INFO.EXT_AGENCY_TRN_NO,DOC_INFO.EXT_AGENCY_TRN_RCPT_DATE,GENEALOGY.GENEALOGY_STRING  from TRANS_DOC_DET  left join DOC_INFO on TRANS_DOC_DET.IDOC_ID = DOC_INFO.IDOC_ID  LEFT JOIN GENEALOGY ON GENEALOGY.GENO_KEY=DOC_INFO.GENO_KEY  where TRANS_DOC_DET.TRANS_ID= " + iTransID.ToString();
                iRet = oTools.GetData(oTools.Native, sSql, ref oDS, ref strErr);
                if (iRet != -1 && oDS != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
                {
                    oDsDocINfo = null;
                    oDsDocINfo = oDS.Copy();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Sets up type and template for an order when they are unambiguous. The number box is
        /// cleared and made read-only first. When the order has exactly one transmittal type, that
        /// type, its id and its ROUTE_ON_RELEASE flag are taken; with several types nothing is
        /// preselected. A single matching template is then taken through SelTranSeriesAuto, and
        /// errors are logged.
        /// </summary>
        private void LoadWSDetails()
        {
            int iRet = -1;
            string strErr = string.Empty;
            string[] sSql = new string[1];
            int iTempId = 0;
            string strTempName = string.Empty;
            DataSet oDs = null;
            int iUndo = -1;
            try
            {
                txtTN.Text = string.Empty;
                txtTN.ReadOnly = true;
                if (sOrderID != string.Empty)
                {
                    oDs = new System.Data.DataSet();
                    // sOrderID is concatenated unquoted, so it must be numeric.
                    sSql[0] = "*, SELECT DISTINCT OTT.TRANS_TYPE_CODE,TTM.TRANS_TYPE_ID,OTT.ROUTE_ON_RELEASE " +
                                     " FROM ORDER_TRANSMITTAL_TYPES OTT" +
                        " INNER JOIN TRANSMITTAL_TYPE_MSTR TTM ON OTT.TRANS_TYPE_CODE = TTM.TRANS_CODE WHERE OTT.ORDER_ID = " + sOrderID;
                    iRet = oTools.GetData(oTools.Native, sSql, ref oDs, ref strErr);
                    if (iRet == 1 && oDs != null && oDs.Tables.Count > 0)
                    {
                        if (oDs.Tables[0].Rows.Count == 1)
                        {
                            sTransType = oDs.Tables[0].Rows[0]["TRANS_TYPE_CODE"].ToString();
                            sTransTypeId = oDs.Tables[0].Rows[0]["TRANS_TYPE_ID"].ToString();
                            // TryParse leaves 0 for an unparsable flag, which clears chkRoute;
                            // only 1 ticks it.
                            int.TryParse(oDs.Tables[0].Rows[0]["ROUTE_ON_RELEASE"].ToString(), out iUndo);
                            chkRoute.Checked = (iUndo == 1 ? true : false);
                        }
                    }
                }

                if (sTransType != string.Empty)
                {
                    txtTT.Text = sTransType;
                    txtTT.Tag = sTransType;
                    txtTT.AccessibleName = sTransTypeId;

                }
                // The template lookup reads txtTT.Tag, which is set only when a type was found
                // above.
                if (sOrderID.Trim() != string.Empty && sTransType.Trim() != string.Empty)
                {
                    iRet = SelTranSeriesAuto(ref iTempId, ref strTempName, ref strErr);
                    if (iRet == 1 && strTempName.Trim() != "")
                    {
                        iNumberingTemplateId = iTempId;
                        sNumberingTemplate = strTempName;

                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "LoadWSDetails", this.Name.ToString(), "Transmittal");
                }
                catch { }
            }
        }

        /// <summary>
        /// Send Mail when a Doc Modified with Attachments
        /// </summary>
        /// <param name="oDtDoc">DataTable having the IDOC_ID's of the modified documents</param>
        private void sendMailAfterReleaseForDocumentModification(ref DataTable oDtDoc)
        {
            // For each given document whose REV_REQ_INTERNAL is 1, sends a UserRevChange
            // modification mail through Utilities.DocumentTools. IDOC_IDs are joined with commas,
            // e.g. rows 5 and 9 give "5,9". The first failed send throws and stops the remaining
            // documents, and its message is shown.
            string strDocIds = string.Empty;
            string[] strSql = new string[1];
            string strErr = string.Empty;
            Utilities.DocumentTools objDocTools = new Utilities.DocumentTools(ref oTools);

            int iRet = -1;
            int iStatus = -1;
            try
            {
                DataSet oDsDocInfo = new DataSet();
                if (oDtDoc != null && oDtDoc.Rows.Count > 0)
                {
                    foreach (DataRow drDoc in oDtDoc.Rows)
                    {
                        if (strDocIds == string.Empty)
                        {
                            strDocIds = drDoc["IDOC_ID"].ToString();
                        }
                        else
                        {
                            strDocIds = strDocIds + "," + drDoc["IDOC_ID"].ToString();
                        }
                    }
                }
                if (strDocIds != string.Empty)
                {
                    strSql[0] = "*,SELECT IDOC_ID,DOC_NO,INT_APPR_STATUS_CODE,EXPECTED_RCPT_DATE,REV_REQ_INTERNAL FROM DOC_INFO WHERE IDOC_ID IN (" + strDocIds.ToString() + ")";
                    iStatus = oTools.GetData(oTools.Native, strSql, ref oDsDocInfo, ref strErr);
                    foreach (DataRow drDoc in oDsDocInfo.Tables[0].Rows)
                    {
                        // An empty REV_REQ_INTERNAL counts as not required.
                        if (drDoc["REV_REQ_INTERNAL"].ToString() != string.Empty && Convert.ToInt32(drDoc["REV_REQ_INTERNAL"].ToString()) == 1)
                        {
                            iStatus = objDocTools.SendMailForDocumentModification(Convert.ToInt32(drDoc["IDOC_ID"].ToString()), Utilities.DocumentTools.DocumentModificationType.UserRevChange, false, ref strErr);

                            if (iStatus < 0)
                            {
                                throw new Exception(strErr);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.Length > 0) MessageBox.Show(ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private int MailConfiguredData(string sObjectType, int iObjectID, int iRunID, int iResponse, ref string sSubject, ref string sMessage, ref string sErr)
        {
            // Finds the workflow mail subject and message for a run and expands their
            // placeholders. The first query takes the open routing of iRunID (status 0, link type
            // 0) for team, stage and routing ids. The WF_TEAM_MAIL text is then overridden by
            // WF_OBJECT_CONFIG_MAIL when that has a non-blank subject or content, and each
            // non-empty text is sent through Mail_MessageInterpret and replaced by the first cell
            // of its result. Returns 1 once it gets through, even when lookups found nothing, and
            // -1 on an exception.
            int iRet = -1;
            DataSet oDsMail = null;
            string[] sExecuteSql = new string[2];
            int iTeamId = -1;
            int iSourceID = -1;
            int iDestinationId = -1;
            int iRoutingId = -1;
            int iRoutingSubId = -1;
            try
            {
                sExecuteSql[0] = "*,SELECT TOP 1 WR.WF_TEAM_ID,WLD.DESTINATION_STAGE_ID,WLD.SOURCE_STAGE_ID,WRRH.ROUTING_ID,WRRH.ROUTING_SUB_ID FROM  WF_RUN WR INNER JOIN WF_RUN_ROUTING_HISTORY WRRH ON WR.RUN_ID=WRRH.RUN_ID AND WRRH.STATUS=0 INNER JOIN WF_TEAM_MST WTM ON WTM.WF_TEAM_ID= WR.WF_TEAM_ID  INNER JOIN WF_LINK_DET WLD ON WLD.WF_ID=WTM.WF_ID AND WLD.DESTINATION_STAGE_ID=WRRH.SENT_TO_STAGE_ID AND WLD.LINK_TYPE=0 WHERE WR.RUN_ID=" + iRunID.ToString();
                iRet = oTools.GetData(oTools.Native, sExecuteSql, ref oDsMail, ref sErr);
                // A failed first query skips everything else and still returns 1 with subject and
                // message unchanged.
                if (iRet == 1)
                {
                    if (oDsMail != null && oDsMail.Tables.Count > 0 && oDsMail.Tables[0].Rows.Count > 0)
                    {
                        int.TryParse(oDsMail.Tables[0].Rows[0]["WF_TEAM_ID"].ToString(), out iTeamId);
                        int.TryParse(oDsMail.Tables[0].Rows[0]["SOURCE_STAGE_ID"].ToString(), out iSourceID);
                        int.TryParse(oDsMail.Tables[0].Rows[0]["DESTINATION_STAGE_ID"].ToString(), out iDestinationId);
                        int.TryParse(oDsMail.Tables[0].Rows[0]["ROUTING_ID"].ToString(), out iRoutingId);
                        int.TryParse(oDsMail.Tables[0].Rows[0]["ROUTING_SUB_ID"].ToString(), out iRoutingSubId);
                    }
                    oDsMail = null;
                    sExecuteSql[0] = "*,SELECT SUBJECT, MESSAGE, SOURCE_STAGE_ID, DESTINATION_STAGE_ID, RESPONSE, WF_TEAM_ID FROM  WF_TEAM_MAIL WHERE WF_TEAM_ID = " + iTeamId.ToString() + " AND SOURCE_STAGE_ID = " + iSourceID.ToString() + " AND  DESTINATION_STAGE_ID= " + iDestinationId.ToString() + " and RESPONSE=" + iResponse.ToString();
                    // Both mail queries run in one call, so the object-level result is the second
                    // table read below.
                    sExecuteSql[1] = "*,SELECT MAIL_SUBJECT, MAIL_CONTENT, SOURCE_STAGE_ID, DESTINATION_STAGE_ID, RESPONSE,REMINDER_DATE  FROM  WF_OBJECT_CONFIG_MAIL WHERE  SOURCE_STAGE_ID = " + iSourceID.ToString() + " AND  DESTINATION_STAGE_ID= " + iDestinationId.ToString() + " and RESPONSE=" + iResponse.ToString() + " and OBJECT_ID=" + iObjectID.ToString() + " AND OBJECT_TYPE= N'" + oTools.CompileSQL(sObjectType) + "'";
                    iRet = oTools.GetData(oTools.Native, sExecuteSql, ref oDsMail, ref sErr);
                    if (iRet == 1)
                    {
                        if (oDsMail != null && oDsMail.Tables.Count > 0 && oDsMail.Tables[0].Rows.Count > 0)
                        {
                            sSubject = oDsMail.Tables[0].Rows[0]["SUBJECT"].ToString();
                            sMessage = oDsMail.Tables[0].Rows[0]["MESSAGE"].ToString();
                        }
                        // The object-level row wins only if its subject or content is non-blank,
                        // and then both fields are taken together.
                        if (oDsMail.Tables[1].Rows.Count > 0)
                        {
                            if (oDsMail.Tables[1].Rows[0]["MAIL_SUBJECT"].ToString().Trim() != string.Empty || oDsMail.Tables[1].Rows[0]["MAIL_CONTENT"].ToString().Trim() != string.Empty)
                            {
                                sSubject = oDsMail.Tables[1].Rows[0]["MAIL_SUBJECT"].ToString();
                                sMessage = oDsMail.Tables[1].Rows[0]["MAIL_CONTENT"].ToString();
                            }
                        }
                    }
                    oDsMail = null;
                    if (sSubject != string.Empty)
                    {
                        // The interpreter receives the text, the object id and type, a SUBJECT or
                        // MESSAGE marker, the routing ids and the server id.
                        sExecuteSql[0] = "*,Mail_MessageInterpret  N'" + oTools.CompileSQL(sSubject) + "'," + iObjectID.ToString() + ", N'" + oTools.CompileSQL(sObjectType) + "','SUBJECT'," + iRoutingId.ToString() + "," + iRoutingSubId.ToString() + "," + oTools.ServerID.ToString();
                        iRet = 0;
                        iRet = oTools.GetData(oTools.Native, sExecuteSql, ref oDsMail, ref sErr);
                        if (iRet > 0)
                        {
                            if (oDsMail != null && oDsMail.Tables.Count > 0 && oDsMail.Tables[0].Rows.Count > 0)
                            {
                                sSubject = oDsMail.Tables[0].Rows[0][0].ToString();
                            }
                        }
                    }
                    oDsMail = null;
                    if (sMessage != string.Empty)
                    {
                        oDsMail = new DataSet();
                        sExecuteSql[0] = "*,Mail_MessageInterpret  N'" + oTools.CompileSQL(sMessage) + "'," + iObjectID.ToString() + ", N'" + oTools.CompileSQL(sObjectType) + "','MESSAGE'," + iRoutingId.ToString() + "," + iRoutingSubId.ToString() + "," + oTools.ServerID.ToString();
                        iRet = 0;
                        iRet = oTools.GetData(oTools.Native, sExecuteSql, ref oDsMail, ref sErr);
                        if (iRet > 0)
                        {
                            if (oDsMail != null && oDsMail.Tables.Count > 0 && oDsMail.Tables[0].Rows.Count > 0)
                            {
                                sMessage = oDsMail.Tables[0].Rows[0][0].ToString();
                            }
                        }
                    }
                }
                iRet = 1;
            }
            catch (Exception ex)
            {
                iRet = -1;
            }
            return iRet;
        }

        private int SendTransMail(bool bForInternalMail, int iTransDocId, DataTable oDt, ref string rsErr, bool bIsHTML = true)
        {
            // Composes and sends the release mail for the stored transmittal, returning 1 on
            // success or a negative value with rsErr set. Recipients are resolved from the three
            // boxes; distribution-list users (CC=2) are moved aside for SMTP and the rest split
            // into TO (CC=0) and CC tables. The body comes from
            // GenerateMessageandSubjectforTransMail with web links appended, or from a plain-text
            // document list. bForInternalMail selects SendMail plus SendExternalMail; otherwise
            // SendMailToOutlook is used and may be followed by SMTP mail to distribution users.
            int iRet = 1;
            string strMsg = string.Empty;
            string strSubject = string.Empty;
            string strTransNo = string.Empty;
            string strErr = string.Empty;
            string sToEmails = string.Empty;
            string sCCEmails = string.Empty;
            string sDistEmails = string.Empty;
            string[] strExecuteSql = null;
            string[] sTempExecuteSql = null;
            DataSet oDsConfigMailInfo = new DataSet();
            DataSet oDsSendMailInfo = new DataSet();
            DataSet oDsPdfRepository = new DataSet();
            DataTable oDtTo = new DataTable("TO");
            DataTable oDtCC = new DataTable("CC");
            DataTable oDtAttachments = new DataTable("ATTACHMENTS");
            DataRow drNew;
            int iState = 0;

            try
            {
                strExecuteSql = new string[1];
                sTempExecuteSql = new string[1];
                // An empty document table ends the send with M_6487 before anything else is read.
                if (oDt.Rows.Count < 1)
                {
                    iRet = -1;
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6487"), 1900090, true);
                    return iRet;
                }

                sToEmails = ((RichTextBox)txtToUers).Text.Trim();
                sDistEmails = ((RichTextBox)txtDisUser).Text.Trim();
                sCCEmails = ((RichTextBox)txtCCUsers).Text.Trim();

                sToEmails = oTools.CompileSQL(sToEmails);
                sDistEmails = oTools.CompileSQL(sDistEmails);
                sCCEmails = oTools.CompileSQL(sCCEmails);

                // The To box must contain something; CC and distribution list may be empty.
                if (sToEmails == "")
                {
                    iRet = -1;
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6531"), 1900091, true);
                    return iRet;
                }
                // Resolves all three boxes again into oDsConfigMailInfo; Save resolves them with
                // different flag values.
                if (oMT.ValidateLoginAndMailId(ref oDsConfigMailInfo, ((RichTextBox)txtToUers).Text, ((RichTextBox)txtCCUsers).Text, ((RichTextBox)txtDisUser).Text, true, true, ref strErr) == -1)
                {
                    MessageBox.Show(oTools.GetMessage(strErr, 1900025, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    iRet = -1;
                    return iRet;
                }
                if (!(oDsConfigMailInfo != null && oDsConfigMailInfo.Tables.Count >= 1) || oDsConfigMailInfo.Tables[0].Rows.Count < 0)
                {
                    MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6531"), 1900025, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    iRet = -1;
                    return iRet;
                }
                // At least one To recipient (CC=0) must resolve, or the send stops with a message.
                DataRow[] oDrTolist = oDsConfigMailInfo.Tables[0].Select("CC=0");
                if (oDrTolist == null || oDrTolist.Length < 1)
                {
                    MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_6531"), 1900025, true), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    iRet = -1;
                    return iRet;
                }

                // The transmittal must be saved first, because its TRANS_ID in txtTN.Tag
                // identifies the mail and the attachment set.
                if (txtTN.Tag == null || txtTN.Tag.ToString().Trim() == "")
                {
                    iRet = -1;
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7207"), 1900093, true);
                    return iRet;
                }
                // Example: number TRN-001 gives the default subject "Transmittal(TRN-001)"; the
                // message generator below may replace it.
                if (txtTN.Text.Trim() == "")
                {
                    strSubject = "Transmittal";
                }
                else
                {
                    strTransNo = oTools.CompileSQL(txtTN.Text.ToString().Trim());
                    strSubject = "Transmittal(" + strTransNo + ")";
                }

                #region "Web Link"
                string strRequestId = string.Empty;
                DataSet odsServerIpAddress = new DataSet();
                int iServerIDs = oTools.LogOnServerID;
                strExecuteSql[0] = "*,SELECT SERVER_INTERNAL_IP, SERVER_EXTERNAL_IP FROM SERVER_MST WHERE SERVER_ID =" + iServerIDs.ToString();
                // A missing SERVER_MST row throws here, and the catch returns -1.
                iRet = oTools.GetData(oTools.Native, strExecuteSql, ref odsServerIpAddress, ref strErr);
                string sInterIp = odsServerIpAddress.Tables[0].Rows[0]["SERVER_INTERNAL_IP"].ToString();
                string sExterIp = odsServerIpAddress.Tables[0].Rows[0]["SERVER_EXTERNAL_IP"].ToString();

                // The status of Encrypt_QueryString becomes iRet and stays so when no type is
                // shown, choosing between the two body branches below.
                iRet = Shared.Cryptography.Encrypt_QueryString(strTransNo, ref strRequestId, ref strErr);
                #endregion "WEBLINK"

                DataSet omyDss = new DataSet();
                DataTable odt = new DataTable();
                // The copy gets the saved TRANS_ID in its first row only, and that set is what the
                // message generator receives.
                odt = oDt.Copy();
                if (odt != null && odt.Rows.Count > 0)
                    odt.Rows[0]["TRANS_ID"] = Convert.ToInt32(txtTN.Tag.ToString());

                omyDss.Tables.Add(odt);

                if ((txtTT.Text != null) && txtTT.Text.ToString().Length > 0)
                    iRet = oMT.GenerateMessageandSubjectforTransMail(1, bForInternalMail, iTransID, omyDss, txtTT.Text, ref strMsg, ref strSubject, ref strErr);

                // Status 1 with a body appends the web links and keeps the full text in the static
                // Shared.Tools.sTransmittalMessage; strMsg is then cut to 4000 and the subject to
                // 128 characters, so a 4500-character body keeps its first 4000.
                if (iRet == 1)
                {
                    if (strMsg.Length > 0)
                    {
                        if (sInterIp != string.Empty && sInterIp != "")
                        {
                            strMsg = strMsg + "<br>Internal Link - " + "http://" + sInterIp + "/WrenchWEBAccess/frmTransmittal.aspx?TransId=" + strRequestId;
                        }
                        if (sExterIp != string.Empty && sExterIp != "")
                        {
                            strMsg = strMsg + "<br>External Link - " + "http://" + sExterIp + "/WrenchWEBAccess/frmTransmittal.aspx?TransId=" + strRequestId;
                        }
                        Shared.Tools.sTransmittalMessage = strMsg;
                    }
                    strMsg = strMsg.Substring(0, (strMsg.Length > 4000 ? 4000 : strMsg.Length));
                    strSubject = strSubject.Substring(0, (strSubject.Length > 128 ? 128 : strSubject.Length));
                }

                // Status 2 or below 1 switches to a plain-text body built as a document table;
                // bIsHTML is turned off for the send.
                if (iRet == 2 || iRet < 1)
                {
                    bIsHTML = false;
                    List<string> lstErr = new List<string>();
                    lstErr.Add("The following Transmittal is released for your perusal");
                    lstErr.Add("\nTransmittal Number  " + strTransNo);
                    lstErr.Add("Date  " + DateTime.Now.ToString("dd/MM/yyyy hh.mmtt"));

                    string[] sDocSql = new string[1];
                    DataSet oDsTransDocs = new DataSet();
                    sDocSql[0] = "*,select * from TRANS_DOC_DET where trans_id = " + txtTN.Tag?.ToString();
                    string strDocNumber = string.Empty;
                    string strDocrev = string.Empty;
                    string strDocdesc = string.Empty;
                    string strDochint = string.Empty;

                    // The document list is built only when TRANS_DOC_DET returns rows for the
                    // saved TRANS_ID.
                    if (oTools.GetData(oTools.Native, sDocSql, ref oDsTransDocs, ref strErr) > 0)
                    {
                        if (oDsTransDocs != null && oDsTransDocs.Tables.Count > 0 && oDsTransDocs.Tables[0].Rows.Count > 0)
                        {
                            StringBuilder sbval = new StringBuilder();
                            string strValues = string.Empty;
                            int iValue = 0;
                            iValue = oDsTransDocs.Tables[0].Rows.Count;
                            int[] intValue = new int[iValue];
                            int intLargest = 0;
                            int j, k, l;
                            iValue = 0;
                            // Collects description lengths to find the longest; a longest over 30
                            // widens the description header to 110 characters, otherwise it is 50.
                            for (int i4 = 0; i4 < oDsTransDocs.Tables[0].Rows.Count; i4++)
                            {
                                strDocdesc = oDsTransDocs.Tables[0].Rows[i4]["DOC_DESCRIPTION"].ToString();

                                intValue[iValue] = strDocdesc.Length;
                                iValue++;
                            }
                            Array.Sort(intValue);
                            Array.Reverse(intValue);
                            intLargest = intValue[0];
                            sbval.Append("\n\n");
                            strValues = "Document No.";
                            j = strValues.Length;
                            sbval.Append(strValues.PadRight(50));
                            strValues = "Revision No.";
                            k = strValues.Length;
                            sbval.Append(strValues.PadRight(20));
                            strValues = "Description";
                            l = strValues.Length;
                            if (intLargest > 30)
                            {
                                sbval.Append(strValues.PadRight(110));
                            }
                            else
                                sbval.Append(strValues.PadRight(50));

                            strValues = "Internal Status Code";
                            sbval.Append(strValues.ToString());

                            foreach (DataRow drDocData in oDsTransDocs.Tables[0].Rows)
                            {
                                strDocNumber = drDocData["DOC_NO"].ToString();
                                strDocdesc = drDocData["DOC_DESCRIPTION"].ToString();
                                strDochint = drDocData["INT_APPR_STATUS_CODE"].ToString();
                                // A document number over 30 characters is cut to its first 20 plus
                                // "...", so a 35-character number becomes 23 characters before
                                // padding.
                                if (strDocNumber.Length > 30)
                                {
                                    strDocNumber = strDocNumber.Substring(0, 20);
                                    strDocNumber = strDocNumber + "...";
                                    strDocNumber = strDocNumber.PadRight(j + 50 - strDocNumber.Length);
                                }
                                else
                                    strDocNumber = strDocNumber.PadRight(j + 50 - strDocNumber.Length);
                                // A description over 30 characters keeps its first 30 plus "...".
                                if (strDocdesc.Length > 30)
                                {
                                    strDocdesc = strDocdesc.Substring(0, 30);
                                    strDocdesc = strDocdesc + "...";
                                    strDocdesc = strDocdesc.PadRight(l + 110 - strDocdesc.Length);
                                }
                                else if (strDocdesc == string.Empty)
                                {
                                    strDocdesc = strDocdesc.PadRight(l + 50);
                                }
                                else
                                    strDocdesc = strDocdesc.PadRight(l + 50 - strDocdesc.Length);

                                if (strDochint.Length > 150)
                                    strDochint = strDochint.Substring(0, 50);
                                else
                                    strDochint = strDochint.PadRight(150 - strDocNumber.Length);
                                sbval.Append("\n" + strDocNumber);

                                // The user revision is shown when present, otherwise REV_NO_VALUE.
                                if (drDocData["USER_REV_NO_VALUE"].ToString().Trim().Length > 0)
                                    strDocrev = drDocData["USER_REV_NO_VALUE"].ToString();
                                else
                                    strDocrev = drDocData["REV_NO_VALUE"].ToString();

                                sbval.Append(strDocrev.PadRight(k + 20 - strDocrev.Length).ToString());
                                sbval.Append(strDocdesc);
                                sbval.Append(strDochint);
                            }
                            lstErr.Add(sbval.ToString());
                            strMsg = strMsg + sbval.ToString();
                            sbval = null;
                        }
                    }
                    // AlignText builds the final body from the lines in lstErr, replacing the text
                    // accumulated in strMsg, and the result also becomes the static message.
                    strMsg = Nucleus_GateWay.CNucleusTools.AlignText(lstErr, ":");
                    Shared.Tools.sTransmittalMessage = strMsg;
                    strMsg = strMsg.Substring(0, (strMsg.Length > 4000 ? 4000 : strMsg.Length));
                    strSubject = strSubject.Substring(0, (strSubject.Length > 128 ? 128 : strSubject.Length));
                }

                // Distribution-list users are removed from this mail and kept in oDsDistUsersDtls
                // for the SMTP step.
                RemoveDistributionListUsers(ref oDsConfigMailInfo);

                //Get To User and CC users
                if (oDsConfigMailInfo.Tables.Count > 0 && oDsConfigMailInfo.Tables[0].Rows.Count > 0)
                {
                    // Both views are the table's DefaultView; each ToTable copies the filtered
                    // rows before the filter changes.
                    DataView dv = oDsConfigMailInfo.Tables[0].DefaultView;
                    dv.RowFilter = "CC=0";
                    oDtTo = dv.ToTable();

                    DataView dv1 = oDsConfigMailInfo.Tables[0].DefaultView;
                    dv1.RowFilter = "CC<>0";
                    oDtCC = dv1.ToTable();

                    oDtTo.TableName = "TO";
                    oDtCC.TableName = "CC";
                }

                oDsSendMailInfo.Tables.Add(oDtTo);
                oDsSendMailInfo.Tables.Add(oDtCC);
                oDsSendMailInfo.Tables.Add(oDtAttachments);

                // One attachment row for the document, with INT_REV_NO 0; VERSION_NO and
                // DOC_OR_FILE stay null.
                oDsSendMailInfo.Tables["ATTACHMENTS"].Columns.Add("IDOC_ID", Type.GetType("System.Int32"));
                oDsSendMailInfo.Tables["ATTACHMENTS"].Columns.Add("INT_REV_NO", Type.GetType("System.Int32"));
                oDsSendMailInfo.Tables["ATTACHMENTS"].Columns.Add("VERSION_NO", Type.GetType("System.Int32"));
                oDsSendMailInfo.Tables["ATTACHMENTS"].Columns.Add("DOC_OR_FILE", Type.GetType("System.Int32"));
                oDsSendMailInfo.AcceptChanges();

                drNew = oDsSendMailInfo.Tables["ATTACHMENTS"].NewRow();
                drNew["IDOC_ID"] = iTransDocId;
                drNew["INT_REV_NO"] = 0;
                oDsSendMailInfo.Tables["ATTACHMENTS"].Rows.Add(drNew);

                oDsSendMailInfo.AcceptChanges();

                iRet = -1;
                // TRANS_DOCNO_FILENAME 1 makes the mail helper name attachments after document
                // numbers; a failed lookup throws.
                strExecuteSql[0] = "*, SELECT ISNULL(TRANS_DOCNO_FILENAME,0) TRANS_DOCNO_FILENAME FROM CONFIG_MAIL";
                iRet = oTools.GetData(oTools.Native, strExecuteSql, ref oDsPdfRepository, ref strErr);
                if (iRet != 1) throw new Exception(strErr);

                if (oDsPdfRepository != null && oDsPdfRepository.Tables.Count > 0 && oDsPdfRepository.Tables[0].Rows.Count > 0)
                {
                    int.TryParse(oDsPdfRepository.Tables[0].Rows[0]["TRANS_DOCNO_FILENAME"].ToString(), out iState);
                }

                // The internal branch sends through SendMail and then SendExternalMail for the
                // mail id it produced; a failed SendMail sets M_7304, yet the external step is
                // still tried when a mail id exists.
                if (bForInternalMail)
                {
                    iRet = oMT.SendMail(oTools.LoginName, oDsSendMailInfo, strSubject, strMsg, 1,
                                        Shared.NucleusEnumerators.Nucleus_Objects.MOD_TRANS.ToString(), true, Convert.ToInt32(txtTN.Tag), Shared.Enumerators.Mail.ExternalMailList.REPSENT, ref rsErr);
                    if (iRet != 1)
                    {
                        rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7304"), 1900094, true);
                    }
                    if ((oMT.iMail_ID > 0) & (bForInternalMail))
                    {
                        iRet = oMT.SendExternalMail(oMT.iMail_ID, ref rsErr);
                    }
                }
                else
                {
                    rsErr = string.Empty;
                    // Documents whose row in oDt carries a non-empty Error value are dropped from
                    // the attachment table before sending.
                    if (oDt != null && oDt.Rows.Count > 0 && oDt.Columns.Contains("Error"))
                    {
                        DataRow[] dr = null;
                        if (oDsSendMailInfo != null && oDsSendMailInfo.Tables.Count > 1 && oDsSendMailInfo.Tables[2].Rows.Count > 0)
                        {
                            dr = oDt.Select("ISNULL(Error,'')<>''");
                            if (dr.Length > 0)
                            {
                                DataRow[] drError = null;
                                for (int i = 0; i < dr.Length; i++)
                                {
                                    drError = oDsSendMailInfo.Tables[2].Select("IDOC_ID=" + dr[i]["IDOC_ID"]?.ToString());
                                    if (drError.Length > 0)
                                    {
                                        oDsSendMailInfo.Tables[2].Rows.Remove(drError[0]);
                                    }
                                }
                                oDsSendMailInfo.Tables[2].AcceptChanges();
                            }
                        }
                    }
                    if (iState == 1)
                        oMT.bDocNoAsFileName = true;
                    // The body sent is the static message, not the truncated strMsg, with a "Mail
                    // Identifier" line of the transmittal module number and TRANS_ID appended
                    // after blank lines.
                    Shared.Tools.sTransmittalMessage = Shared.Tools.sTransmittalMessage + "\r\n\r\n\r\n\r\n\r\n\r\n Mail Identifier: " + ((int)Shared.NucleusEnumerators.Nucleus_Objects.MOD_TRANS).ToString() + "_" + txtTN.Tag?.ToString();
                    iRet = oMT.SendMailToOutlook(oTools.LoginName, oDsSendMailInfo, strSubject, Shared.Tools.sTransmittalMessage, 1, ref rsErr, bIsHTML);
                    // A failed send returns its status at once, so no SMTP mail goes to
                    // distribution users.
                    if (iRet != 1)
                    {
                        return iRet;
                    }
                    // SMTP mail to distribution users is sent only when oTools reports that the
                    // external send succeeded.
                    if (oTools.bIsSendExternalOutlookMAilSuccess)
                    {
                        SendExternalMailToDistUsersUsingSMTP();
                    }
                }
            }
            catch (Exception ex)
            {
                iRet = -1;
                // An exception without a message is reported as M_7304.
                if (ex.Message == null || ex.Message == "")
                {
                    rsErr = oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7304"), 1900096, true);
                }
                else
                {
                    rsErr = ex.Message;
                }

                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name.ToString(), "Transmittal");
                }
                catch { }
            }
            finally
            {
                if (oDsPdfRepository != null) oDsPdfRepository.Dispose();
                if (oDsSendMailInfo != null) oDsSendMailInfo.Dispose();
                if (oDsConfigMailInfo != null) oDsConfigMailInfo.Dispose();
                if (oDtCC != null) oDtCC.Dispose();
                if (oDtAttachments != null) oDtAttachments.Dispose();
                // oMT is cleared here, so the next SendTransMail call needs a newly assigned
                // helper, as Release provides.
                oMT = null;
                sTempExecuteSql = null;
                strExecuteSql = null;
            }

            return iRet;
        }


        private void RemoveDistributionListUsers(ref DataSet oDsMailInfo)
        {
            // Moves the rows with CC=2 from the mail table into a freshly created
            // oDsDistUsersDtls; Merge copies them before they are removed from the source. An
            // empty or missing input leaves drSelected null, the Length check throws, and the
            // catch leaves oDsDistUsersDtls empty.
            DataRow[] drSelected = null;
            try
            {
                oDsDistUsersDtls = new DataSet();
                if (oDsMailInfo != null && oDsMailInfo.Tables.Count > 0 && oDsMailInfo.Tables[0].Rows.Count > 0)
                {
                    drSelected = oDsMailInfo.Tables[0].Select("CC=2");
                }
                if (drSelected.Length != 0)
                {
                    oDsDistUsersDtls.Merge(drSelected);
                    foreach (DataRow drRemove in drSelected)
                    {
                        oDsMailInfo.Tables[0].Rows.Remove(drRemove);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// function used to Update trans_temp_doc table with required informations regarding release
        /// </summary>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        private int UpdateTransTempDoc(ref string rsErr)
        {
            // Rebuilds this user's temp_trans_doc rows for the stored transmittal and gives each a
            // new document revision id. It deletes rows whose MACID equals sLoginID, inserts the
            // TRANS_DOC_DET rows of the TRANS_ID in txtTN.Tag, then for each row of oDsDocINfo
            // takes the next NEXT_DOC_REV_ID from SYS_COUNTERS and writes it to NEW_DOC_REV_ID.
            // Returns 1, or -1 with rsErr set on any failure.
            int iRet = -1;
            string strErr = string.Empty;
            int iCheck = 1;

            string[] strSql = new string[2];
            string[] strDeleteSql = new string[2];
            int iKey;

            try
            {
                strSql[0] = "Delete from temp_trans_doc where macid =  N'" + sLoginID + "'";

                // With iCheck at 1 the plain column copy below is used; the other branch picks
                // workflow or normal-document columns by iTransDocType.
                if (iCheck != 1)
                {
                    if (iTransDocType == (int)TransDocsType.WfDocs)
                    {
                        strSql[1] = "INSERT INTO temp_trans_doc  (TRANS_ID, IDOC_ID, DOC_REV_NO, LAST_EDITED_BY, LAST_EDITED_ON, COPIES, REMARKS, SL_NO, ROUTE_ON_RELEASE, LCS_USER_REV_NO,  VERSION_NO, USER_REV_NO,DOC_DESCRIPTION, DOC_NO, APR_REQ_CODE, QUEUE_ID, INTERNAL_STATUS_CODE,PRINT_SIZE,MACID,OBJECT_TYPE,  GUIDED_UNGUIDED,[OBJECT_ID],IS_LCS_USER_REV_NO_OVERRIDEN,IS_LCS_USER_REV_NO_SELECTED,ORIGIN_TYPE,ORIGIN_NAME)  SELECT     TRANS_DOC_DET.TRANS_ID, TRANS_DOC_DET.IDOC_ID, TRANS_DOC_DET.INT_REV_NO, TRANS_DOC_DET.LAST_EDITED_BY,  TRANS_DOC_DET.LAST_EDITED_ON, TRANS_DOC_DET.COPIES, TRANS_DOC_DET.REMARKS, TRANS_DOC_DET.SL_NO,   TRANS_DOC_DET.ROUTE_ON_RELEASE, TRANS_DOC_DET.USER_REV_NO_VALUE, TRANS_DOC_DET.VERSION_NO, TRANS_DOC_DET.REV_NO_VALUE,  TRANS_DOC_DET.DOC_DESCRIPTION, TRANS_DOC_DET.DOC_NO, TRANS_DOC_DET.APR_REQ_CODE, TRANS_DOC_DET.QUEUE_ID,   TRANS_DOC_DET.APP_STAT_CODE_CLIENT, TRANS_DOC_DET.PRINT_SIZE, N'" + sLoginID + "', WF_RUN.OBJECT_TYPE, WF_RUN.GUIDED_UNGUIDED,   WF_RUN.OBJECT_ID,TRANS_DOC_DET.USER_REV_NO_STATUS,TRANS_DOC_DET.IS_LCS_USER_REV_NO_SELECTED,TRANS_DOC_DET.ORIGIN_TYPE,TRANS_DOC_DET.ORIGIN_NAME  FROM TRANS_DOC_DET INNER JOIN  TRANS_QUEUE ON TRANS_DOC_DET.QUEUE_ID = TRANS_QUEUE.QUEUE_ID INNER JOIN  WF_RUN ON TRANS_QUEUE.RUN_ID = WF_RUN.RUN_ID WHERE TRANS_ID = " + Convert.ToInt32(txtTN.Tag.ToString()).ToString();
                    }
                    else if (iTransDocType == (int)TransDocsType.NormalDcos)
                    {
                        strSql[1] = "INSERT INTO temp_trans_doc  (TRANS_ID, IDOC_ID, DOC_REV_NO, LAST_EDITED_BY, LAST_EDITED_ON, COPIES, REMARKS, SL_NO, ROUTE_ON_RELEASE, LCS_USER_REV_NO,  VERSION_NO, USER_REV_NO,DOC_DESCRIPTION, DOC_NO, APR_REQ_CODE, QUEUE_ID, INTERNAL_STATUS_CODE,PRINT_SIZE,MACID,OBJECT_TYPE,  [OBJECT_ID],IS_LCS_USER_REV_NO_OVERRIDEN,IS_LCS_USER_REV_NO_SELECTED,ORIGIN_TYPE,ORIGIN_NAME)  SELECT     TRANS_DOC_DET.TRANS_ID, TRANS_DOC_DET.IDOC_ID, TRANS_DOC_DET.DOC_REV_NO, TRANS_DOC_DET.LAST_EDITED_BY,  TRANS_DOC_DET.LAST_EDITED_ON, TRANS_DOC_DET.COPIES, TRANS_DOC_DET.REMARKS, TRANS_DOC_DET.SL_NO,   TRANS_DOC_DET.ROUTE_ON_RELEASE, TRANS_DOC_DET.LCS_USER_REV_NO, TRANS_DOC_DET.VERSION_NO, TRANS_DOC_DET.USER_REV_NO,  TRANS_DOC_DET.DOC_DESCRIPTION, TRANS_DOC_DET.DOC_NO, TRANS_DOC_DET.APR_REQ_CODE, TRANS_DOC_DET.QUEUE_ID,   TRANS_DOC_DET.INTERNAL_STATUS_CODE, TRANS_DOC_DET.PRINT_SIZE, N'" + sLoginID + "', 'DOC',  TRANS_DOC_DET.IDOC_ID,TRANS_DOC_DET.IS_LCS_USER_REV_NO_OVERRIDEN ,TRANS_DOC_DET.IS_LCS_USER_REV_NO_SELECTED,TRANS_DOC_DET.ORIGIN_TYPE,TRANS_DOC_DET.ORIGIN_NAME  FROM TRANS_DOC_DET WHERE TRANS_ID = " + Convert.ToInt32(txtTN.Tag.ToString()).ToString();
                    }
                }
                else
                {
                    strSql[1] = "INSERT INTO temp_trans_doc  (TRANS_ID, IDOC_ID, DOC_REV_NO, LAST_EDITED_BY, LAST_EDITED_ON, COPIES, REMARKS, SL_NO, ROUTE_ON_RELEASE, LCS_USER_REV_NO,  VERSION_NO, USER_REV_NO, DOC_DESCRIPTION, DOC_NO, APR_REQ_CODE, QUEUE_ID, INTERNAL_STATUS_CODE,PRINT_SIZE,MACID,IS_LCS_USER_REV_NO_OVERRIDEN,IS_LCS_USER_REV_NO_SELECTED)  SELECT     TRANS_ID, IDOC_ID, DOC_REV_NO, LAST_EDITED_BY, LAST_EDITED_ON, COPIES, REMARKS, SL_NO, ROUTE_ON_RELEASE, LCS_USER_REV_NO,   VERSION_NO, USER_REV_NO, DOC_DESCRIPTION, DOC_NO, APR_REQ_CODE, QUEUE_ID, INTERNAL_STATUS_CODE,PRINT_SIZE,  N'" + sLoginID + "',IS_LCS_USER_REV_NO_OVERRIDEN,IS_LCS_USER_REV_NO_SELECTED  FROM TRANS_DOC_DET  WHERE (TRANS_ID =  " + Convert.ToInt32(txtTN.Tag.ToString()).ToString() + ")";
                }

                // Delete and insert go to ExecuteSQL as one batch, delete first, so the user's
                // earlier rows never mix with the new ones.
                iRet = oTools.ExecuteSQL(oTools.Native, strSql, ref strDeleteSql, ref strErr);
                if (iRet < 0)
                {
                    throw new Exception(strErr);
                }

                // One UPDATE per document row; workflow documents are also matched on the
                // DOC_REV_NO stored for this transmittal.
                strSql = new string[oDsDocINfo.Tables[0].Rows.Count];
                int iData = 0;
                System.Data.DataSet dsDocData = new DataSet();
                dsDocData = oDsDocINfo.Copy();
                if (dsDocData != null && dsDocData.Tables.Count > 0 && dsDocData.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow drtmp in dsDocData.Tables[0].Rows)
                    {
                        iKey = 0;

                        // A failed counter fetch throws and the method returns -1.
                        if (oTools.GetNextID("NEXT_DOC_REV_ID", "SYS_COUNTERS", ref iKey, ref strErr) < 1)
                            throw new Exception(strErr);

                        if (iTransDocType == (int)TransDocsType.WfDocs)
                            strSql[iData] = "Update temp_trans_doc set NEW_DOC_REV_ID = " + iKey.ToString() +
                                            " WHERE IDOC_ID = " + Convert.ToInt32(drtmp["IDOC_ID"].ToString()).ToString() +
                                            " AND DOC_REV_NO = (SELECT DOC_REV_NO FROM TRANS_DOC_DET WHERE IDOC_ID = " + Convert.ToInt32(drtmp["IDOC_ID"].ToString()).ToString() + " AND TRANS_ID = " + Convert.ToInt32(txtTN.Tag.ToString()).ToString() + " ) AND MACID =   N'" + sLoginID + "'";
                        else if (iTransDocType == (int)TransDocsType.NormalDcos)
                            strSql[iData] = "UPDATE TEMP_TRANS_DOC SET NEW_DOC_REV_ID = " + iKey.ToString() +
                                            " WHERE IDOC_ID = " + drtmp["IDOC_ID"].ToString() + " AND MACID= N'" + sLoginID + "'";
                        iData++;
                    }


                    iRet = oTools.ExecuteSQL(oTools.Native, strSql, ref strDeleteSql, ref strErr);
                    if (iRet < 0)
                    {
                        throw new Exception(strErr);
                    }
                }
                iRet = 1;
            }
            catch (Exception ex)
            {
                iRet = -1;
                rsErr = ex.Message;
            }
            return iRet;
        }

        /// <summary>
        /// Routes the workspace tasks linked to the given documents into their next stage.
        /// </summary>
        /// <param name="oDsDocs">DataSet whose third table holds the TASK_ID's to route</param>
        /// <param name="oDsGrid">DataSet holding the released documents</param>
        /// <param name="sErr">Error Message if any</param>
        /// <returns></returns>
        private int Route_Tasks(DataSet oDsDocs, DataSet oDsGrid, ref string sErr)
        {
            // Routes the WBS tasks linked to the released documents instead of the documents
            // themselves. Task ids come from the third table of oDsDocs; their workspace rows come
            // from GetTaskWkspData for the current login, and BulkRoute sends them on as TSK
            // objects. Problems are listed in frmHelpGrid. Returns 1 on every path that does not
            // throw, including a BulkRoute error, and -1 with sErr after an exception.
            DataSet oTaskList = new DataSet();
            DataSet oRouteErrors = new DataSet();
            DataSet oErrorDataSet = new DataSet();
            DataTable oErrorTable = new DataTable();
            string sRevNo = string.Empty;
            string sFormStage = string.Empty;
            string sToStage = string.Empty;
            string strCondition = string.Empty;
            string[] sExSql = new string[2];
            string sDocIdList = string.Empty;
            int iRet = -1;
            int iCount = 0;
            bool bNotFound = false;
            DataRow dr = null;
            DataRow[] drFound = null;
            DataRow[] drDocList = null;
            try
            {
                iCount = oDsDocs.Tables[2].Rows.Count;
                // Example: task ids 11 and 12 give " AND ( WR.OBJECT_ID = 11 OR WR.OBJECT_ID =
                // 12", and the closing ") " is added after the loop.
                for (int i = 0; i < oDsDocs.Tables[2].Rows.Count; i++)
                {
                    if (strCondition == "" || strCondition == string.Empty)
                    {
                        strCondition = " AND ( WR.OBJECT_ID = " + oDsDocs.Tables[2].Rows[i]["TASK_ID"].ToString();
                    }
                    else
                    {
                        strCondition = strCondition + " OR WR.OBJECT_ID = " + oDsDocs.Tables[2].Rows[i]["TASK_ID"].ToString();
                    }
                    if (sDocIdList == "" || sDocIdList == string.Empty)
                    {
                        sDocIdList = " TASK_ID <> " + oDsDocs.Tables[2].Rows[i]["TASK_ID"].ToString();
                    }
                    else
                    {
                        sDocIdList = sDocIdList + " AND TASK_ID <> " + oDsDocs.Tables[2].Rows[i]["TASK_ID"].ToString();
                    }
                }
                strCondition = strCondition + ") ";
                // The revision and stage arguments are empty strings, so only the object condition
                // narrows the workspace rows.
                sExSql[0] = "*,GetTaskWkspData  N'" + oTools.LoginName + "','TSK', N'" + sRevNo +
                                  "','0', N'" + sFormStage + "', N'" + sToStage + "', N'" + strCondition + "'";
                iRet = oTools.GetData(oTools.Native, sExSql, ref oTaskList, ref sErr);
                // No workspace row for any task ends routing with an exception.
                if (!(oTaskList != null && oTaskList.Tables.Count >= 0) || oTaskList.Tables[0].Rows.Count < 1)
                    throw new Exception("Selected document(s) is not in your Workspace ");

                // Fewer workspace rows than tasks means some tasks are not in the user's
                // workspace; bNotFound drives the extra error rows below.
                if (oTaskList.Tables[0].Rows.Count < iCount)
                    bNotFound = true;
                foreach (DataRow dr1 in oTaskList.Tables[0].Rows)
                {
                    // Stage types 2 and 4 stop the whole routing with a message.
                    if (dr1["STAGE_TYPE"].ToString() != string.Empty)
                    {
                        if (Convert.ToInt32(dr1["STAGE_TYPE"].ToString()) == 2 ||
                            Convert.ToInt32(dr1["STAGE_TYPE"].ToString()) == 4)
                        {
                            throw new Exception("Some of the document(s) are in Transmittal Stage.");
                        }
                    }
                }

                #region "Set Errors"

                oErrorTable.Columns.Add(new DataColumn("IDOC_ID", typeof(System.Int32)));
                oErrorTable.Columns.Add(new DataColumn("DOC_NO", typeof(System.String)));
                oErrorTable.Columns.Add(new DataColumn("DOC_NAME", typeof(System.String)));
                oErrorTable.Columns.Add(new DataColumn("TASK_NAME", typeof(System.String)));
                oErrorTable.Columns.Add(new DataColumn("PROJECT_NAME", typeof(System.String)));
                oErrorTable.Columns.Add(new DataColumn("ERROR", typeof(System.String)));
                oErrorTable.AcceptChanges();

                #endregion "Set Errors"

                Workflow.CommonSearch objWFCommonSearch = new Workflow.CommonSearch(ref oTools);

                iRet = objWFCommonSearch.BulkRoute(ref oTaskList, "TSK", ref oRouteErrors, ref sErr);
                // ERROR shows sErr, ALREADY_PROCESSED is ignored, and USER_ACCESS offers the
                // per-document errors; other codes fall through silently.
                if (iRet != 1)
                {
                    switch (iRet)
                    {
                        case (int)Workflow.CommonSearch.RetStatus.ERROR:
                            if (sErr.Length > 0) MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            break;
                        case (int)Workflow.CommonSearch.RetStatus.ALREADY_PROCESSED:
                            break;
                        case (int)NucleusConstants.ReturnCode.USER_ACCESS:
                            if (MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7812"), 2400036, true), oTools.ApplicationName, MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
                            {
                                // The route error table names the id column OBJECT_ID, and it is
                                // renamed to TASK_ID.
                                if (oRouteErrors.Tables[0].Columns.Contains("OBJECT_ID"))
                                {
                                    oRouteErrors.Tables[0].Columns["OBJECT_ID"].ColumnName = "TASK_ID";
                                    oRouteErrors.AcceptChanges();
                                }
                                foreach (DataRow dr1 in oRouteErrors.Tables[0].Rows)
                                {
                                    dr = oErrorTable.NewRow();
                                    dr["IDOC_ID"] = Convert.ToUInt32(dr1["IDOC_ID"].ToString());
                                    dr["DOC_NO"] = dr1["DOC_NO"].ToString();
                                    dr["DOC_NAME"] = dr1["DOC_DESCRIPTION"].ToString();
                                    dr["ERROR"] = dr1["ERROR_TEXT"].ToString();
                                    oErrorTable.Rows.Add(dr);
                                }

                                if (bNotFound)
                                {

                                    // Released documents marked for routing but absent from the
                                    // first table of oDsDocs are listed as not in the workspace.
                                    drFound = oDsGrid.Tables[0].Select("ROUTE_ON_RELEASE=1");

                                    foreach (DataRow drE in drFound)
                                    {
                                        drDocList = oDsDocs.Tables[0].Select("IDOC_ID=" + drE["IDOC_ID"].ToString());
                                        if (drDocList == null || drDocList.Length < 1)
                                        {
                                            dr = oErrorTable.NewRow();
                                            dr["IDOC_ID"] = Convert.ToUInt32(drE["IDOC_ID"].ToString());
                                            dr["DOC_NO"] = drE["DOC_NO"].ToString();
                                            dr["DOC_NAME"] = drE["DOC_DESCRIPTION"].ToString();
                                            dr["ERROR"] = "Document is not in your works space or in Release status.";
                                            oErrorTable.Rows.Add(dr);
                                        }
                                    }
                                }

                                // The IDOC_ID column is dropped and the others renamed to the
                                // headings the grid shows.
                                oErrorTable.Columns.Remove("IDOC_ID");
                                oErrorTable.Columns["DOC_NO"].ColumnName = "Document Number";
                                oErrorTable.Columns["DOC_NAME"].ColumnName = "Document Description";
                                oErrorTable.Columns["ERROR"].ColumnName = "Error Description";
                                oErrorTable.AcceptChanges();

                                oErrorDataSet.Merge(oErrorTable);
                                oErrorDataSet.AcceptChanges();
                                Utilities.frmHelpGrid oHelp = new Utilities.frmHelpGrid("The following documents could not be Sent...", oErrorDataSet, "Document NumbeR");
                                oHelp.ShowDialog();
                            }
                            break;

                    }

                }
                else
                {
                    if (bNotFound)
                    {
                        sDocIdList = string.Empty;
                        // Example: documents 5 and 9 give " ( WO.OBJECT_ID = 5 OR WO.OBJECT_ID =
                        // 9) ".
                        for (int i = 0; i < oDsGrid.Tables[0].Rows.Count; i++)
                        {
                            if (sDocIdList == "" || sDocIdList == string.Empty)
                                sDocIdList = " ( WO.OBJECT_ID = " + oDsGrid.Tables[0].Rows[i]["IDOC_ID"].ToString();
                            else
                                sDocIdList = sDocIdList + " OR WO.OBJECT_ID = " + oDsGrid.Tables[0].Rows[i]["IDOC_ID"].ToString();
                        }
                        sDocIdList = sDocIdList + ") ";

                        sExSql[0] = "*,SELECT WO.TASK_ID, IDOC_ID, DI.DOC_NO, DOC_DESCRIPTION, WD.TASK_NAME, WH.WBS_NAME AS PROJECT_NAME, OM.ORDER_ID FROM WBS_OBJECTS WO " +
                                              " INNER JOIN DOC_INFO DI ON WO.OBJECT_ID = DI.IDOC_ID " +
                                              " INNER JOIN WBS_DETAILS WD ON WD.TASK_ID = WO.TASK_ID " +
                                              " INNER JOIN WBS_HEADER WH ON WH.WBS_ID = WD.WBS_ID " +
                                              " INNER JOIN ORDER_MASTER OM ON OM.ORDER_ID = WH.ORDER_ID " +
                                              " WHERE WO.OBJECT_TYPE=0 AND " + sDocIdList;

                        DataSet dsBode = new DataSet();
                        strCondition = string.Empty;

                        iRet = oTools.GetData(oTools.Native, sExSql, ref dsBode, ref sErr);


                        // Example: routed objects 11 and 12 give " TASK_ID <> 11 AND TASK_ID <>
                        // 12", leaving the linked tasks that were not routed.
                        for (int i = 0; i < oTaskList.Tables[0].Rows.Count; i++)
                        {
                            if (strCondition == "" || strCondition == string.Empty)
                            {
                                strCondition = " TASK_ID <> " + oTaskList.Tables[0].Rows[i]["OBJECT_ID"].ToString();
                            }
                            else
                            {
                                strCondition = strCondition + " AND TASK_ID <> " + oTaskList.Tables[0].Rows[i]["OBJECT_ID"].ToString();
                            }
                        }

                        DataRow[] FoundRows;

                        FoundRows = dsBode.Tables[0].Select(strCondition);

                        // Unrouted linked tasks are offered as a detail list; declining shows
                        // nothing.
                        if (bNotFound && FoundRows.Length != 0)
                        {
                            if (MessageBox.Show(oTools.GetMessage(WMsg.MsgManager.GetMessage("M_7811"), 2400036, true), oTools.ApplicationName, MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
                            {

                                foreach (DataRow drTask in FoundRows)
                                {
                                    dr = oErrorTable.NewRow();
                                    dr["IDOC_ID"] = Convert.ToUInt32(drTask["IDOC_ID"].ToString());
                                    dr["DOC_NO"] = drTask["DOC_NO"].ToString();
                                    dr["DOC_NAME"] = drTask["DOC_DESCRIPTION"].ToString();
                                    dr["TASK_NAME"] = drTask["TASK_NAME"].ToString();
                                    dr["PROJECT_NAME"] = drTask["PROJECT_NAME"].ToString();
                                    dr["ERROR"] = "Associated task is not in your works space or in Release status";
                                    oErrorTable.Rows.Add(dr);
                                }

                                if (oErrorTable.Rows.Count > 0)
                                {
                                    oErrorTable.Columns.Remove("IDOC_ID");
                                    oErrorTable.Columns["DOC_NO"].ColumnName = "Document Number";
                                    oErrorTable.Columns["DOC_NAME"].ColumnName = "Document Description";
                                    oErrorTable.Columns["TASK_NAME"].ColumnName = "Task Name";
                                    oErrorTable.Columns["PROJECT_NAME"].ColumnName = "Project Name";
                                    oErrorTable.Columns["ERROR"].ColumnName = "Error Description";
                                    oErrorTable.AcceptChanges();

                                    oErrorDataSet.Merge(oErrorTable);
                                    oErrorDataSet.AcceptChanges();

                                    Utilities.frmHelpGrid oHelp = new Utilities.frmHelpGrid("The following documents could not be Send...", oErrorDataSet, "Document NumbeR");
                                    oHelp.ShowDialog();
                                }
                            }
                        }
                    }
                }
                return 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name.ToString(), "Transmittal");
                }
                catch { }
                return -1;
            }
            finally
            {
                bNotFound = false;

                if (oRouteErrors != null) oRouteErrors.Dispose();
                if (oErrorDataSet != null) oErrorDataSet.Dispose();
                if (oErrorTable != null) oErrorTable.Dispose();
            }
        }

        private void SendExternalMailToDistUsersUsingSMTP()
        {
            #region "Code for External Mail Send"
            // Sends an SMTP notice to distribution-list users that have an external address.
            // Server, port, sender and the encrypted password come from SYS_CONFIG, and the
            // password is decrypted with Shared.Cryptography. Logins in oDsDistUsersDtls are
            // looked up in USER_MSTR for EXT_MAIL_ID, joined into one comma list and mailed
            // through sendEMailThroughCurDomain with the body and subject from
            // GetWebAccessUrlAndSubject. Any error ends it silently.
            string[] strSql = new string[1];
            string strErr = string.Empty;
            int iRet = -1;
            string strCCUsers = string.Empty;
            string strRequestId = string.Empty;
            string sFromAddress = string.Empty;
            int iPort = -1;
            string sSmtpClient = string.Empty;
            string EncryptPWd = string.Empty;
            string DecryptPWd = string.Empty;
            DataSet oDskk = new DataSet();
            DataSet oDskk1 = new DataSet();

            try
            {
                strSql[0] = "*,SELECT SMTP_SERVER_NAME,SMTP_PORT,SMTP_SENDER_ID,IS_SMTP_AUTH_ENABLED,EMAIL_PASSWORD FROM SYS_CONFIG";
                iRet = oTools.GetData(oTools.Native, strSql, ref oDskk, ref strErr);

                if (iRet != -1 && oDskk != null && oDskk.Tables.Count > 0 && oDskk.Tables[0].Rows.Count > 0)
                {
                    // An empty or non-numeric SMTP_PORT throws here, which ends the method without
                    // sending.
                    iPort = int.Parse(oDskk.Tables[0].Rows[0]["SMTP_PORT"].ToString());
                    sFromAddress = oDskk.Tables[0].Rows[0]["SMTP_SENDER_ID"].ToString();
                    sSmtpClient = oDskk.Tables[0].Rows[0]["SMTP_SERVER_NAME"].ToString();
                    EncryptPWd = oDskk.Tables[0].Rows[0]["EMAIL_PASSWORD"].ToString();
                    strErr = string.Empty;
                    Shared.Cryptography.Decrypt_String(EncryptPWd, ref DecryptPWd, ref strErr);
                    // A decryption error raises an empty exception that the catch swallows.
                    if (strErr.Length > 0) throw new Exception();
                    if (oDsDistUsersDtls != null && oDsDistUsersDtls.Tables.Count > 0 && oDsDistUsersDtls.Tables[0].Rows.Count > 0)
                    {
                        string sLoginNmaeforExTo = string.Empty;
                        foreach (DataRow drLogin in oDsDistUsersDtls.Tables[0].Rows)
                        {
                            // Example: logins a and b give " N'a', N'b'," and the trailing comma
                            // is removed below.
                            sLoginNmaeforExTo = sLoginNmaeforExTo + " N'" + oTools.CompileSQL(drLogin["LOGIN_NAME"].ToString()) + "',";
                        }
                        if (sLoginNmaeforExTo.Contains(","))
                        {
                            sLoginNmaeforExTo = sLoginNmaeforExTo.Remove(sLoginNmaeforExTo.LastIndexOf(","));

                            strSql[0] = "*,SELECT LOGIN_NAME,EXT_MAIL_ID FROM USER_MSTR WHERE LOGIN_NAME IN(" + sLoginNmaeforExTo + ") AND EXT_MAIL_ID IS NOT NULL";
                            iRet = oTools.GetData(oTools.Native, strSql, ref oDskk1, ref strErr);
                            if (iRet != -1 && oDskk1 != null && oDskk1.Tables.Count > 0 && oDskk1.Tables[0].Rows.Count > 0)
                            {
                                string sToAddress = string.Empty;
                                foreach (DataRow drOutwadTO in oDskk1.Tables[0].Rows)
                                {
                                    // Addresses are joined with commas and the trailing comma
                                    // removed, giving one To string for a single message.
                                    sToAddress = sToAddress + drOutwadTO["EXT_MAIL_ID"].ToString() + ",";
                                }
                                if (sToAddress.Contains(","))
                                {
                                    sToAddress = sToAddress.Remove(sToAddress.LastIndexOf(","));
                                    string[] sAttachment = oTools.AttachmentPathforSMTPmail;
                                    string sSubject = "Trasmittal Released";
                                    bool bIsAttachReq = false;
                                    // Attachments are added only when the transmittal type
                                    // requires them for distribution users.
                                    CheckAttachRequired(ref bIsAttachReq);
                                    // strCCUsers is empty here, so the body is either the web
                                    // links or the plain notice.
                                    GetWebAccessUrlAndSubject(ref strCCUsers, ref sSubject);
                                    sendEMailThroughCurDomain(iPort, sFromAddress, sToAddress, sSmtpClient, DecryptPWd, sAttachment, sSubject, strCCUsers, bIsAttachReq);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
            #endregion
        }

        #region "HtmlServerMail"

        /// <summary>
        /// Sends one HTML mail through the given SMTP host. The To string may hold several
        /// comma-separated addresses, which MailAddressCollection.Add accepts. Attachments are
        /// added only when bIsAttachReq is true, skipping null or empty paths. The port is set only
        /// when above 0, otherwise the client's default applies, and the sender address and
        /// password serve as credentials. A failure shows M_1104 and is logged.
        /// </summary>
        public void sendEMailThroughCurDomain(int iPortno, string sFromAddress, string sToAddress, string sSmtpClient, string sPWd, string[] sAttachment, string sSubject, string sBody, bool bIsAttachReq)
        {
            try
            {
                System.Net.Mail.MailMessage sendMsg = new System.Net.Mail.MailMessage();
                sendMsg.From = new System.Net.Mail.MailAddress(sFromAddress);
                sendMsg.To.Add(sToAddress);
                sendMsg.Subject = sSubject;
                if (bIsAttachReq)   //Requires Attachment
                {
                    foreach (string str in sAttachment)
                    {
                        if (str != null && str.Length > 0)
                            sendMsg.Attachments.Add(new System.Net.Mail.Attachment(str));
                    }

                }
                sendMsg.Body = sBody;
                sendMsg.IsBodyHtml = true;
                System.Net.Mail.SmtpClient smtpClient = new System.Net.Mail.SmtpClient(sSmtpClient);
                if (iPortno > 0)
                    smtpClient.Port = iPortno;
                smtpClient.Credentials = new System.Net.NetworkCredential(sFromAddress, sPWd);
                smtpClient.Send(sendMsg);
            }
            catch (Exception ex)
            {
                MessageBox.Show(WMsg.MsgManager.GetMessage("M_1104"), oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "sendEMailThroughCurDomain", this.Name.ToString(), "Transmittal");
                }
                catch { }
            }
        }

        #endregion

        internal int Route_On_Release(DataSet oDsDoc, ref string sErr)
        {
            // Routes the documents flagged ROUTE_ON_RELEASE=1 to their next workflow stage for the
            // current user. Related documents sharing a correspondence id are added to the set.
            // When WBS tasks are linked, Route_Tasks routes those instead; otherwise each open
            // routing row is checked for stage type and sequence, and BulkRoute sends the
            // documents with Origin TRANS. Returns 1 unless an exception occurs, then -1 with
            // sErr.
            string sIdoc_Ids = string.Empty;
            string sDocids = string.Empty;
            string[] sExecute = null;
            int iRet = 0;
            int iTotCnt = 0;
            int iNextUserId = 0;
            bool bErrOccur = false;
            bool bErrOccur1 = false;
            DataSet oDs = new System.Data.DataSet();
            DataSet oDs1 = oDsDoc.Copy();
            DataSet oDs2 = new DataSet();
            DataSet oDsError = new DataSet();
            DataSet oDs3 = new DataSet();
            DataTable oDtErrors = new DataTable();
            DataRow drNew = null;
            DataRow[] drselect = null;
            DataRow[] drDocList = null;
            Workflow.cWorkFlow.SequenceStatus eSeqStatus = Workflow.cWorkFlow.SequenceStatus._TaskInactive;
            try
            {
                sExecute = new string[3];
                foreach (DataRow dr111 in oDsDoc.Tables[0].Rows)
                {
                    // A null flag is skipped; a non-numeric one throws.
                    if (dr111["ROUTE_ON_RELEASE"] != System.DBNull.Value &&
                        Convert.ToInt32(dr111["ROUTE_ON_RELEASE"].ToString().Trim()) == 1)
                    {
                        sIdoc_Ids = sIdoc_Ids + dr111["IDOC_ID"].ToString() + ",";
                        //Count the no of Selected Document
                        iTotCnt = iTotCnt + 1;
                    }
                }

                if (sIdoc_Ids != string.Empty)
                {
                    // Example: documents 5 and 9 give "5,9"; with no flagged document nothing is
                    // queried and 1 is returned.
                    sIdoc_Ids = sIdoc_Ids.Substring(0, sIdoc_Ids.Length - 1);
                    sDocids = sIdoc_Ids;

                    sExecute = new string[1];
                    sExecute[0] = "*, SELECT DISTINCT DI.IDOC_ID " +
                                    " FROM DOC_INFO DI" +
                                    " INNER JOIN DOC_CORRESPONDENCE DC ON DC.IDOC_ID=DI.IDOC_ID" +
                                    " INNER JOIN DOC_CORRESPONDENCE DC1 ON DC1.CORR_ID=DC.CORR_ID AND DC1.IDOC_ID IN ( " +
                                    sIdoc_Ids + ")";

                    if (oTools.GetData(oTools.Native, sExecute, ref oDs3, ref sErr) != 1)
                        throw new System.ApplicationException("Failed to collect parent document details.\n" + sErr);

                    if (oDs3 != null && oDs3.Tables.Count > 0 && oDs3.Tables[0].Rows.Count > 0)
                    {
                        for (int i12 = 0; i12 < oDs3.Tables[0].Rows.Count; i12++)
                        {
                            // Documents found through DOC_CORRESPONDENCE are appended, e.g. "5,9"
                            // plus 5 and 14 gives "5,9,5,14"; a repeated id does no harm in the IN
                            // lists.
                            sIdoc_Ids = sIdoc_Ids + "," + oDs3.Tables[0].Rows[i12]["IDOC_ID"].ToString();
                        }
                    }

                    sExecute = new string[3];
                    // Table 0: open routing rows sent to the current login for these documents,
                    // with stage and document details. Table 1: the login's transmittal queue
                    // rows. Table 2: WBS tasks linked to the documents.
                    sExecute[0] = "*,SELECT DISTINCT WS.*, WTSD.STAGE_NAME,WTM.WF_ID, WTSD.APPROVAL_OF_STAGE, WTSD.APPROVAL_OF_PARALLEL_STAGES, WTSD.ACCEPTED, WTSD.REJECTED,  WTSD.MOREINFO, WTSD.TIME_ALLOT, WTSD.STAGE_TYPE, WTSD.IS_COND, DOCDETAILS_VIEW.*, ORDER_MASTER.* FROM " +
                                      "(SELECT     WR.OBJECT_TYPE, WR.OBJECT_ID, WFRH.ROUTING_ID, WFRH.ROUTING_SUB_ID ,WFRH.ROUTE_SUB_TYPE, WFRH.RUN_ID, WFRH.GUIDED_UNGUIDED, " +
                                      " WFRH.SENT_BY, WFRH.SENT_DATE, WFRH.FROM_STAGE_ID, WRSS.IS_EXTERNAL, WFRH.SENT_TO_STAGE_ID, WFRH.SENT_TO, " +
                                      " ISNULL(MCM.MESSAGE_CONTENT,WFRH.ROUTING_COMMENTS) ROUTING_COMMENTS, WFRH.USR_ACCESS, WFRH.REQUEST, WFRH.PROGRESS_MODE, WRSS.STAGE_ID, " +
                                      " WFRH.PROGRESS_AND_CLOSURE, WR.WF_TEAM_ID, WR.GUIDED_UNGUIDED AS OBJECT_GUID_UNGUIDED, WFRH.DUE_DATE, SEQUENCE, (SELECT MIN(SEQUENCE) " +
                                      "FROM WF_RUN_ROUTING_HISTORY I  WHERE I.ROUTING_ID =WFRH.ROUTING_ID AND STATUS = 0) MIN_VALUE " +
                                      " FROM WF_RUN_ROUTING_HISTORY WFRH" +
                                    " OUTER APPLY(SELECT MESSAGE_CONTENT FROM MESSAGE_CONTENT_MASTER " +
                                    " WHERE MESSAGE_CONTENT_ID=WFRH.ROUTING_COMMENTS_ID\t)MCM " +
                                      " INNER JOIN WF_RUN_STAGE_STATUS WRSS ON WFRH.ROUTING_ID = WRSS.ROUTING_ID INNER JOIN WF_RUN WR ON WFRH.RUN_ID = WR.RUN_ID WHERE WFRH.SENT_TO = " +
                                      " N'" + oTools.CompileSQL(oTools.LoginName) + "' AND WFRH.STATUS = 0 AND WR.OBJECT_TYPE = 'DOC' AND WR.OBJECT_ID IN (" +
                                      sIdoc_Ids + ")) WS " +
                                      "LEFT OUTER JOIN DOCDETAILS_VIEW ON WS.OBJECT_ID = DOCDETAILS_VIEW.IDOC_ID LEFT OUTER JOIN " +
                                      "ORDER_MASTER ON DOCDETAILS_VIEW.ORDER_ID = ORDER_MASTER.ORDER_ID LEFT OUTER JOIN WF_TEAM_STAGE_DET WTSD ON " +
                                      "WS.WF_TEAM_ID = WTSD.WF_TEAM_ID AND WS.STAGE_ID = WTSD.STAGE_ID LEFT OUTER JOIN WF_TEAM_MST WTM ON WS.WF_TEAM_ID = WTM.WF_TEAM_ID";
                    sExecute[1] = "*, SELECT DISTINCT TRANS_QUEUE.OBJECT_ID , 'DOC' OBJECT_TYPE, " + " TRANS_QUEUE.QUEUE_ID , TRANS_QUEUE.QUEUE_TYPE, TRANS_QUEUE.STATUS, " +
                        " TRANS_QUEUE.RUN_ID, TRANS_QUEUE.NEXT_ROUTING_ID, TRANS_QUEUE.ROUTING_SUB_IDS " +
                        "FROM  (SELECT T3.* FROM (SELECT T1.*, T2.ROUTING_SUB_ID ROUTING_SUB_IDS, SENT_TO " +
                        " FROM TRANS_QUEUE T1 INNER JOIN (SELECT RUN_ID,ROUTING_ID,ROUTING_SUB_ID, SENT_TO " +
                        " FROM   WF_RUN_ROUTING_HISTORY R1 WHERE  STATUS = 0 AND SENT_TO = " +
                        " N'" + oTools.CompileSQL(oTools.LoginName) + "' " +
                        " AND EXISTS (SELECT QUEUE_ID FROM TRANS_QUEUE R2 WHERE " +
                        " R1.RUN_ID = R2.RUN_ID " +
                        " AND R1.ROUTING_ID = R2.NEXT_ROUTING_ID AND R1.ROUTING_SUB_ID >= R2.NEXT_ROUTING_SUB_ID " +
                        " AND R1.ROUTING_SUB_ID < R2.NEXT_ROUTING_SUB_ID + R2.NEXT_STAGE_USER_COUNT AND STATUS < 2 " + " )) T2 " +
                        " ON T1.RUN_ID = T2.RUN_ID AND T1.NEXT_ROUTING_ID = T2.ROUTING_ID) T3 " +
                        " WHERE ROUTING_SUB_IDS >= NEXT_ROUTING_SUB_ID AND ROUTING_SUB_IDS < " +
                        " NEXT_ROUTING_SUB_ID + NEXT_STAGE_USER_COUNT AND STATUS < 2 " + ") TRANS_QUEUE WHERE (TRANS_QUEUE.SENT_TO = " +
                        " N'" + oTools.CompileSQL(oTools.LoginName) + "') " +
                        " AND (TRANS_QUEUE.OBJECT_TYPE = 'DOC') " +
                        " AND (TRANS_QUEUE.STATUS < 2) ";
                    sExecute[2] = "*, SELECT DISTINCT TASK_ID FROM WBS_OBJECTS WHERE OBJECT_TYPE=0 and LINK_TYPE=0 and OBJECT_ID in(" + sIdoc_Ids + ")";

                    iRet = oTools.GetData(oTools.Native, sExecute, ref oDs, ref sErr);
                    if (iRet != 1)
                        throw new System.Exception(sErr);

                    // Linked tasks take priority: Route_Tasks handles them and the document
                    // routing below is skipped.
                    if (oDs != null && oDs.Tables.Count > 2 && oDs.Tables[2].Rows.Count > 0)
                    {
                        int iWrkCnt = oDs.Tables[2].Rows.Count;

                        if (iWrkCnt > 0)
                        {
                            bErrOccur1 = true;
                            iRet = Route_Tasks(oDs, oDsDoc, ref sErr);
                            if (iRet != 1)
                            {
                                if (sErr.Trim() != "")
                                    throw new System.Exception(sErr);
                            }
                        }
                    }

                    if (!bErrOccur1)
                    {
                        // Without a routing row for the current user nothing can be routed.
                        if (!(oDs != null && oDs.Tables.Count >= 1) || oDs.Tables[0].Rows.Count < 1)
                            throw new System.Exception("Selected document(s) is not in your Workspace ");

                        // Fewer routing rows than flagged documents marks some as not routable;
                        // bErrOccur drives the extra error rows.
                        if (oDs.Tables[0].Rows.Count < iTotCnt)
                            bErrOccur = true;

                        foreach (DataRow dr111 in oDs.Tables[0].Rows)
                        {
                            if (dr111["STAGE_TYPE"].ToString() != string.Empty)
                            {
                                if (Convert.ToInt32(dr111["STAGE_TYPE"].ToString()) == 2 ||
                                    Convert.ToInt32(dr111["STAGE_TYPE"].ToString()) == 4)
                                {
                                    throw new System.Exception("Some of the document(s) are in Transmittal Stage.");
                                }
                            }

                        }

                        // IS_TRANS and QUEUE_ID are added and the queue table removed before the
                        // set is handed to BulkRoute.
                        oDs.Tables[0].Columns.Add("IS_TRANS", typeof(int));
                        oDs.Tables[0].Columns.Add(new DataColumn("QUEUE_ID", typeof(System.Int32)));
                        oDtErrors.Columns.Add(new DataColumn("IDOC_ID", typeof(System.Int32)));
                        oDtErrors.Columns.Add(new DataColumn("DOC_NO", typeof(System.String)));
                        oDtErrors.Columns.Add(new DataColumn("DOC_NAME", typeof(System.String)));
                        oDtErrors.Columns.Add(new DataColumn("ERROR", typeof(System.String)));
                        oDtErrors.AcceptChanges();
                        oDs.Tables.Remove(oDs.Tables[1]);
                        Workflow.cWorkFlow objSeqChk = new Workflow.cWorkFlow(ref oTools);
                        int iSequence = 0;
                        foreach (DataRow dr in oDs.Tables[0].Rows)
                        {
                            iNextUserId = Convert.ToInt32(dr["ROUTING_ID"].ToString());
                            // The text of DBNull is empty, so the test passes for any non-null
                            // SEQUENCE; null sequences skip the check.
                            if (dr["SEQUENCE"].ToString() != string.Empty || !(dr["SEQUENCE"] == System.DBNull.Value))
                            {
                                iSequence = Convert.ToInt32(dr["SEQUENCE"].ToString());
                                // If a user earlier in the sequence has not finished
                                // (TaskInActiveInSequence), routing stops with a message.
                                iRet = objSeqChk.IsLastUserInSequence(iNextUserId, oTools.LoginName, ref eSeqStatus, iSequence);
                                if (iRet == 1)
                                {
                                    if (eSeqStatus == Workflow.cWorkFlow.SequenceStatus.TaskInActiveInSequence)
                                    {
                                        throw new Exception("Some users in the sequence have not completed their assignments.");
                                    }
                                }
                            }
                        }

                        Workflow.CommonSearch objWFCommonSearch = new Workflow.CommonSearch(ref oTools);
                        oDs1.Tables[0].Columns["IDOC_ID"].ColumnName = "OBJECT_ID";
                        objWFCommonSearch.Origin = "TRANS";
                        // Origin TRANS is set before the bulk route; errors come back in oDs2.
                        iRet = objWFCommonSearch.BulkRoute(ref oDs, "DOC", ref oDs2, ref sErr);
                        if (iRet != 1)
                        {
                            // Same handling as Route_Tasks: ERROR shows sErr, ALREADY_PROCESSED is
                            // ignored, and USER_ACCESS offers the error details.
                            switch (iRet)
                            {
                                case (int)Workflow.CommonSearch.RetStatus.ERROR:
                                    if (sErr.Length > 0) MessageBox.Show(sErr, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    break;
                                case (int)Workflow.CommonSearch.RetStatus.ALREADY_PROCESSED:
                                    break;
                                case (int)NucleusConstants.ReturnCode.USER_ACCESS:
                                    if (MessageBox.Show(oTools.GetMessage("Some of the documents cannot be sent , Do you want to see the details ? ", 2400036, true), oTools.ApplicationName, MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
                                    {
                                        if (oDs2.Tables[0].Columns.Contains("OBJECT_ID"))
                                        {
                                            oDs2.Tables[0].Columns["OBJECT_ID"].ColumnName = "IDOC_ID";
                                            oDs2.AcceptChanges();
                                        }
                                        foreach (DataRow dr1 in oDs2.Tables[0].Rows)
                                        {
                                            drNew = oDtErrors.NewRow();
                                            drNew["IDOC_ID"] = Convert.ToUInt32(dr1["IDOC_ID"].ToString());
                                            drNew["DOC_NO"] = dr1["DOC_NO"].ToString();
                                            drNew["DOC_NAME"] = dr1["DOC_DESCRIPTION"].ToString();
                                            drNew["ERROR"] = dr1["ERROR_TEXT"].ToString();
                                            oDtErrors.Rows.Add(drNew);
                                        }

                                        if (bErrOccur)
                                        {

                                            drselect = oDsDoc.Tables[0].Select("ROUTE_ON_RELEASE=1");

                                            foreach (DataRow drE in drselect)
                                            {
                                                drDocList = oDs.Tables[0].Select("IDOC_ID=" + drE["IDOC_ID"].ToString());
                                                if (drDocList == null || drDocList.Length < 1)
                                                {
                                                    drNew = oDtErrors.NewRow();
                                                    drNew["IDOC_ID"] = Convert.ToUInt32(drE["IDOC_ID"].ToString());
                                                    drNew["DOC_NO"] = drE["DOC_NO"].ToString();
                                                    drNew["DOC_NAME"] = drE["DOC_DESCRIPTION"].ToString();
                                                    drNew["ERROR"] = "Document is not in your works space or in Release status.";
                                                    oDtErrors.Rows.Add(drNew);

                                                }
                                            }
                                        }

                                        oDtErrors.Columns.Remove("IDOC_ID");
                                        oDtErrors.Columns["DOC_NO"].ColumnName = "Document Number";
                                        oDtErrors.Columns["DOC_NAME"].ColumnName = "Document Description";
                                        oDtErrors.Columns["ERROR"].ColumnName = "Error Description";
                                        oDtErrors.AcceptChanges();

                                        oDsError.Merge(oDtErrors);
                                        oDsError.AcceptChanges();
                                        Utilities.frmHelpGrid oHelp = new Utilities.frmHelpGrid("The following documents could not be Sent...", oDsError, "Document NumbeR");
                                        oHelp.ShowDialog();
                                    }
                                    break;

                            }

                        }
                        else if (bErrOccur)
                        {
                            // A successful route with missing documents still offers the list of
                            // documents that could not be sent.
                            if (bErrOccur && MessageBox.Show(oTools.GetMessage("Some of the documents cannot be send , Do you want to see the details ? ", 2400036, true), oTools.ApplicationName, MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
                            {
                                drselect = oDsDoc.Tables[0].Select("ROUTE_ON_RELEASE=1");
                                foreach (DataRow drE in drselect)
                                {
                                    drDocList = oDs.Tables[0].Select("IDOC_ID=" + drE["IDOC_ID"].ToString());
                                    if (drDocList == null || drDocList.Length < 1)
                                    {
                                        drNew = oDtErrors.NewRow();
                                        drNew["IDOC_ID"] = Convert.ToUInt32(drE["IDOC_ID"].ToString());
                                        drNew["DOC_NO"] = drE["DOC_NO"].ToString();
                                        drNew["DOC_NAME"] = drE["DOC_DESCRIPTION"].ToString();
                                        drNew["ERROR"] = "Document is not in your works space or in Release status";
                                        oDtErrors.Rows.Add(drNew);
                                    }
                                }

                                if (oDtErrors.Rows.Count > 0)
                                {
                                    oDtErrors.Columns.Remove("IDOC_ID");
                                    oDtErrors.Columns["DOC_NO"].ColumnName = "Document Number";
                                    oDtErrors.Columns["DOC_NAME"].ColumnName = "Document Description";
                                    oDtErrors.Columns["ERROR"].ColumnName = "Error Description";
                                    oDtErrors.AcceptChanges();

                                    oDsError.Merge(oDtErrors);
                                    oDsError.AcceptChanges();

                                    Utilities.frmHelpGrid oHelp = new Utilities.frmHelpGrid("The following documents could not be Send...", oDsError, "Document NumbeR");
                                    oHelp.ShowDialog();
                                }
                            }
                        }
                    }
                }
                return 1;
            }
            catch (Exception ex)
            {
                sErr = ex.Message;
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "", this.Name.ToString(), "Transmittal");
                }
                catch { }
                return -1;
            }
            finally
            {
                sIdoc_Ids = string.Empty;
                sExecute = null;
                bErrOccur = false;
                if (oDs != null) oDs.Dispose();
                if (oDs1 != null) oDs1.Dispose();
                if (oDs2 != null) oDs2.Dispose();
                if (oDsError != null) oDsError.Dispose();
                if (oDtErrors != null) oDtErrors.Dispose();
            }
        }

        /// <summary>
        /// Function to Save Transmittal Custom Properties
        /// </summary>
        private void SaveTransCustomProperties()
        {
            // Opens custom properties for the saved transmittal through CustomProperties.Custom,
            // using the type id kept in txtTT.AccessibleName and the TRANS_ID from txtTN.Tag. The
            // local iTransID hides the field. Nothing happens when the type id is not positive;
            // errors are shown and logged.
            int iStatus = 0;
            int iTransID = 0;
            int iTransType = 0;
            string strErr = string.Empty;
            DataSet oDsTransPropertis = null;
            CustomProperties.Custom objCustom = null;
            try
            {
                if (txtTN.Tag != null && txtTN.Tag.ToString().Length > 0)
                    iTransID = oTools.ConvertToInt(txtTN.Tag.ToString());

                iTransType = oTools.ConvertToInt(txtTT.AccessibleName.ToString());

                if (iTransType > 0)
                {
                    objCustom = new CustomProperties.Custom(ref oTools);
                    iStatus = objCustom.ShowCustomCharValues(iTransType, iTransID, (int)Shared.NucleusEnumerators.Nucleus_Objects.MOD_TRANS,
                        0, ref oDsTransPropertis, 1, 0, false, ref strErr, true);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, oTools.ApplicationName,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                try
                {
                    oTools.ErrorLog(ex.ToString(), ex.Message, "SaveTransCustomProperties", this.Name.ToString(), "Transmittal");
                }
                catch { }
            }
        }

        #endregion " Private Functions "

        #region " Dispose Methods "
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only when disposing; base.Dispose then releases the
            // form and its controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion " Dispose Methods "

        #region Windows Form Designer generated code
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Shows the transmittal number and stays read-only; its Tag stays empty until Save stores
        /// the TRANS_ID there.
        /// </summary>
        private System.Windows.Forms.TextBox txtTN;
        /// <summary>
        /// Text and Tag hold the type code, AccessibleName the numeric type id.
        /// </summary>
        private System.Windows.Forms.TextBox txtTT;
        private System.Windows.Forms.Button btnselectNumerTemplate;
        private System.Windows.Forms.Button btnselectTransType;
        private System.Windows.Forms.GroupBox groupBox2;
        /// <summary>
        /// Distribution-list recipients (code 2); these users are taken out of the main mail and
        /// reached through SMTP.
        /// </summary>
        private CustomizedControls.WRichTextBox txtDisUser;
        /// <summary>
        /// CC recipients (code 1).
        /// </summary>
        private CustomizedControls.WRichTextBox txtCCUsers;
        /// <summary>
        /// To recipients (code 0); Save and SendTransMail require it to be non-empty.
        /// </summary>
        private CustomizedControls.WRichTextBox txtToUers;
        private System.Windows.Forms.Button btndistribtionList;
        private System.Windows.Forms.Button btncc;
        private System.Windows.Forms.Button btnTo;
        private System.Windows.Forms.Button btncancel;
        private System.Windows.Forms.Button btnok;
        /// <summary>
        /// Route-on-release flag: Save copies it into every document row, Release into
        /// ROUTE_REQUIRED, and when ticked Release calls Route_On_Release.
        /// </summary>
        private System.Windows.Forms.CheckBox chkRoute;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMailTransmittalUI));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txtTN = new System.Windows.Forms.TextBox();
            this.txtTT = new System.Windows.Forms.TextBox();
            this.btnselectNumerTemplate = new System.Windows.Forms.Button();
            this.btnselectTransType = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.chkRoute = new System.Windows.Forms.CheckBox();
            this.txtDisUser = new CustomizedControls.WRichTextBox();
            this.txtCCUsers = new CustomizedControls.WRichTextBox();
            this.txtToUers = new CustomizedControls.WRichTextBox();
            this.btndistribtionList = new System.Windows.Forms.Button();
            this.btncc = new System.Windows.Forms.Button();
            this.btnTo = new System.Windows.Forms.Button();
            this.btncancel = new System.Windows.Forms.Button();
            this.btnok = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.txtTN);
            this.groupBox1.Controls.Add(this.txtTT);
            this.groupBox1.Controls.Add(this.btnselectNumerTemplate);
            this.groupBox1.Controls.Add(this.btnselectTransType);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtTN
            // 
            resources.ApplyResources(this.txtTN, "txtTN");
            this.txtTN.Name = "txtTN";
            this.txtTN.ReadOnly = true;
            // 
            // txtTT
            // 
            resources.ApplyResources(this.txtTT, "txtTT");
            this.txtTT.Name = "txtTT";
            this.txtTT.ReadOnly = true;
            // 
            // btnselectNumerTemplate
            // 
            resources.ApplyResources(this.btnselectNumerTemplate, "btnselectNumerTemplate");
            this.btnselectNumerTemplate.Name = "btnselectNumerTemplate";
            this.btnselectNumerTemplate.UseVisualStyleBackColor = true;
            this.btnselectNumerTemplate.Click += new System.EventHandler(this.btnselectNumerTemplate_Click);
            // 
            // btnselectTransType
            // 
            resources.ApplyResources(this.btnselectTransType, "btnselectTransType");
            this.btnselectTransType.Name = "btnselectTransType";
            this.btnselectTransType.UseVisualStyleBackColor = true;
            this.btnselectTransType.Click += new System.EventHandler(this.btnselectTransType_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.chkRoute);
            this.groupBox2.Controls.Add(this.txtDisUser);
            this.groupBox2.Controls.Add(this.txtCCUsers);
            this.groupBox2.Controls.Add(this.txtToUers);
            this.groupBox2.Controls.Add(this.btndistribtionList);
            this.groupBox2.Controls.Add(this.btncc);
            this.groupBox2.Controls.Add(this.btnTo);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // chkRoute
            // 
            resources.ApplyResources(this.chkRoute, "chkRoute");
            this.chkRoute.Name = "chkRoute";
            this.chkRoute.UseVisualStyleBackColor = true;
            this.chkRoute.CheckedChanged += new System.EventHandler(this.chkRoute_CheckedChanged);
            // 
            // txtDisUser
            // 
            this.txtDisUser.DisplayMember = "";
            resources.ApplyResources(this.txtDisUser, "txtDisUser");
            this.txtDisUser.HookedKeys = ((System.Collections.Generic.List<System.Windows.Forms.Keys>)(resources.GetObject("txtDisUser.HookedKeys")));
            this.txtDisUser.KeySeparator = ";";
            this.txtDisUser.Name = "txtDisUser";
            this.txtDisUser.ParentControl = null;
            this.txtDisUser.ValueMember = "";
            // 
            // txtCCUsers
            // 
            this.txtCCUsers.DisplayMember = "";
            resources.ApplyResources(this.txtCCUsers, "txtCCUsers");
            this.txtCCUsers.HookedKeys = ((System.Collections.Generic.List<System.Windows.Forms.Keys>)(resources.GetObject("txtCCUsers.HookedKeys")));
            this.txtCCUsers.KeySeparator = ";";
            this.txtCCUsers.Name = "txtCCUsers";
            this.txtCCUsers.ParentControl = null;
            this.txtCCUsers.ValueMember = "";
            // 
            // txtToUers
            // 
            this.txtToUers.DisplayMember = "";
            resources.ApplyResources(this.txtToUers, "txtToUers");
            this.txtToUers.HookedKeys = ((System.Collections.Generic.List<System.Windows.Forms.Keys>)(resources.GetObject("txtToUers.HookedKeys")));
            this.txtToUers.KeySeparator = ";";
            this.txtToUers.Name = "txtToUers";
            this.txtToUers.ParentControl = null;
            this.txtToUers.ValueMember = "";
            // 
            // btndistribtionList
            // 
            resources.ApplyResources(this.btndistribtionList, "btndistribtionList");
            this.btndistribtionList.Name = "btndistribtionList";
            this.btndistribtionList.UseVisualStyleBackColor = true;
            this.btndistribtionList.Click += new System.EventHandler(this.btndistribtionList_Click);
            // 
            // btncc
            // 
            resources.ApplyResources(this.btncc, "btncc");
            this.btncc.Name = "btncc";
            this.btncc.UseVisualStyleBackColor = true;
            this.btncc.Click += new System.EventHandler(this.btncc_Click);
            // 
            // btnTo
            // 
            resources.ApplyResources(this.btnTo, "btnTo");
            this.btnTo.Name = "btnTo";
            this.btnTo.UseVisualStyleBackColor = true;
            this.btnTo.Click += new System.EventHandler(this.btnTo_Click);
            // 
            // btncancel
            // 
            resources.ApplyResources(this.btncancel, "btncancel");
            this.btncancel.Name = "btncancel";
            this.btncancel.UseVisualStyleBackColor = true;
            this.btncancel.Click += new System.EventHandler(this.btncancel_Click);
            // 
            // btnok
            // 
            resources.ApplyResources(this.btnok, "btnok");
            this.btnok.Name = "btnok";
            this.btnok.UseVisualStyleBackColor = true;
            this.btnok.Click += new System.EventHandler(this.btnok_Click);
            // 
            // frmMailTransmittalUI
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btncancel);
            this.Controls.Add(this.btnok);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMailTransmittalUI";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.frmMailTransmittalUI_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }


    #endregion
}
