/*
 * Picks the lifecycle status for the documents on a transmittal and carries its effects into the
 * documents grid: the status text box, the status type, the revision series, recalculated revision
 * numbers and route-on-release flags. bindLCS reads the order id and transmittal type from the Tag
 * of txtON and txtTT and loads the statuses set up for that order. It matches them against the
 * project's group-wise statuses, and only when exactly one status remains does it update the
 * status and revision data. It then rewrites a detached copy of the grid rows, rebinds gcTransDocs
 * and calls BindRevisionSeries and FillUsersListBasedOnLCS. Both methods read and write shared
 * form fields such as iLCSType, iLCSRevId, iLcsUseExs and sNextLCSCode, so their results depend on
 * what the rest of the form has already set. GetTransmittalType runs a lighter form of the same
 * status query and refreshes only iLCSType.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Shared;
using CustomProperties;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace Transmittal
{
    /// <summary>
    /// Summary description for frmTransmittal.
    /// </summary>
    public partial class frmTransmittal : System.Windows.Forms.Form
    {
        #region private methods
        /// <summary>
        /// This binds the Drop down controls an initializes the other components on the form.
        /// This calls the BindDocumentsBasedOnType which fetches the data based on the transmittal
        /// type and binds it to the grid control
        /// </summary>
        private void bindLCS() 
        {            
            // r ends up holding the single chosen status row; it stays null when project matching
            // fails or finds nothing, and that skips every status and revision update below.
            DataRow[] r = null;
            DataRow[] rProjectLcs = null;
            string[] queryBL = new string[1];
            int iReturnValue = -1;
            StringBuilder oSB = new StringBuilder();
            string sError = "";
            DataSet oDS = new DataSet();
            //New Query without Project Code
            string[] query = new string[1];
            // iRetVal is the order id; -2 means no order tag was set and is tested again before
            // the ROUTE_ON_RELEASE query.
            int iRetVal = -2;
            string sTT = string.Empty;
            string sRevNo = string.Empty;
            DataSet oDsNewRevNo = new DataSet();
            // Replaced by a copy of the grid data at one of two points below; if neither copy is
            // taken, this empty table is what gets bound at the end.
            DataTable dtOrderDoc = new DataTable();
            int iOrder = -1;
            GridColumn sortedColumn = null;
            DataView dv = null;

            try
            {
                // A blank tag keeps the defaults (-2 and an empty string); a non-numeric order tag
                // makes Convert.ToInt32 throw into the catch at the end.
                if (txtON.Tag != null && txtON.Tag.ToString().Trim().Length > 0)
                {
                    iRetVal = Convert.ToInt32(txtON.Tag.ToString());
                }
                if (txtTT.Tag != null && txtTT.Tag.ToString().Trim().Length > 0)
                {
                    sTT = txtTT.Tag.ToString();
                }

                #region Lifecycle status query
                // Per-order values from ORDER_LCS win over the master: the description falls back
                // to the master one when the order value is null or empty, USE_EXT_REV_SERIES
                // falls back to the master flag, and REV_SERIES_ID is -1 when the order row has no
                // series or its series header is not found. The INNER JOIN on PL.ORDER_ID drops
                // statuses without an ORDER_LCS row, so only statuses set up for this order and
                // transmittal type come back.
                oSB.Append("*, SELECT LCS.STATUS_CODE, CASE ISNULL(PL.STATUS_DESC,'') WHEN '' THEN  LCS.STATUS_DESC ELSE PL.STATUS_DESC END AS STATUS_DESC ,");
                oSB.Append(" PL.TRANS_TYPE_CODE,LCS.STATUS_TYPE,ISNULL(PL.USE_EXISTING_REV_SERIES,LCS.USE_EXT_REV_SERIES) USE_EXT_REV_SERIES,CASE ISNULL(PL.REV_SERIES_ID,-1) WHEN -1 THEN -1 ELSE ISNULL(PRV.REV_SERIES_ID,-1) END AS REV_SERIES_ID ");               
                oSB.Append(" FROM LIFECYCLE_STATUS_MASTER LCS  ");
                oSB.Append(" LEFT OUTER JOIN REV_SERIES_HDR_MST RV ON LCS.REV_SERIES_ID = RV.REV_SERIES_ID ");
                oSB.Append(" LEFT OUTER JOIN ORDER_LCS PL ON LCS.STATUS_CODE=PL.STATUS_CODE AND PL.ORDER_ID=" + iRetVal.ToString() + " and PL.TRANS_TYPE_CODE= N'" + oTools.CompileSQL(sTT) + "'");
                oSB.Append(" LEFT OUTER JOIN REV_SERIES_HDR_MST PRV ON PL.REV_SERIES_ID=PRV.REV_SERIES_ID ");
                oSB.Append(" INNER JOIN ORDER_MASTER ORD ON ORD.ORDER_ID=PL.ORDER_ID ");
                #endregion

                queryBL[0] = oSB.ToString();
                // The return code is not checked; only whether rows came back decides what runs
                // next.
                iReturnValue = oTools.GetData(oTools.Native, queryBL, ref oDS, ref sError);

                if (oDS != null && oDS.Tables.Count > 0 && oDS.Tables[0].Rows.Count > 0)
                {
                    #region PD LOCATION
                    Nucleus_GateWay.cProject oProject = new Nucleus_GateWay.cProject(ref this.oTools);
                    NucleusEnumerators.ReturnCode_Nucleus ReturnStatus = NucleusEnumerators.ReturnCode_Nucleus.Error;
                    DataSet dsLcsForProject = new DataSet();

                    // On Error the message is shown and matching is skipped, so r stays null, but
                    // the route-on-release pass and the rebind below still run.
                    ReturnStatus = oProject.GetGroupWiseLCSForProject(iRetVal, oTools.LoginName, ref dsLcsForProject, ref sError);
                    if (ReturnStatus == NucleusEnumerators.ReturnCode_Nucleus.Error)
                    {
                        MessageBox.Show(sError,this.oTools.ApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Information);
                    }
                    else
                    {
                        // IS_EXISTS is a marker on the order statuses: a new column is null in
                        // every row and only matched rows get 1, which the later Select("IS_EXISTS
                        // = 1") depends on.
                        if (!oDS.Tables[0].Columns.Contains("IS_EXISTS"))
                        {
                            oDS.Tables[0].Columns.Add("IS_EXISTS", typeof(System.Int32));
                        }

                        DataRow[] Rows = null;
                        // The matching rule depends on whether the project result flags any status
                        // with IS_EXISTS = 1.
                        Rows = dsLcsForProject.Tables[0].Select(" IS_EXISTS = 1");
                        if (Rows != null && Rows.Length > 0)
                        {
                            int RowSkipCount = 0;
                            for (int iRowCount = 0; iRowCount < oDS.Tables[0].Rows.Count; iRowCount++)
                            {
                                // In this mode an order status counts only if the project flags
                                // it; order statuses the project lacks are ignored. Example: order
                                // statuses A, B, C with only B flagged gives a count of 1 and r =
                                // {B}.
                                rProjectLcs = dsLcsForProject.Tables[0].Select("STATUS_CODE='" + oDS.Tables[0].Rows[iRowCount]["STATUS_CODE"].ToString() + "' AND IS_EXISTS = 1");
                                if (rProjectLcs != null && rProjectLcs.Length > 0)
                                {
                                    RowSkipCount++;
                                    DataRow[] dr = null;
                                    dr = oDS.Tables[0].Select("STATUS_CODE='" + oDS.Tables[0].Rows[iRowCount]["STATUS_CODE"].ToString() + "'");
                                    if (dr != null && dr.Length > 0)
                                    {
                                        dr[0]["IS_EXISTS"] = 1;
                                    }
                                }
                            }
                            //If Number of rows in Transmittal.LIFECYCLE_STATUS_MASTER(Which is not exist in Project.LIFECYCLE_STATUS_MASTER) is more then 1. Then the check for
                            //Lifecycle status is failed. Code is Terminated at this point. If it is 1 then system will get Rows from that filtered rows.
                            if (RowSkipCount > 1)
                            {
                                // Leaving here also skips the grid rebind and
                                // FillUsersListBasedOnLCS; a count of 0 leaves r null and falls
                                // through.
                                return;
                            }
                            else if (RowSkipCount == 1)
                            {
                                if (oDS.Tables[0].Columns.Contains("IS_EXISTS"))
                                {
                                    r = oDS.Tables[0].Select("IS_EXISTS = 1");
                                }
                            }
                        }
                        else if (Rows != null && Rows.Length == 0)
                        {
                            int RowCount = 0;
                            for (int iRowCount = 0; iRowCount < oDS.Tables[0].Rows.Count; iRowCount++)
                            {
                                // With nothing flagged, every order status must appear in the
                                // project result; the first one missing ends the method at once.
                                // Each one found is marked, so the count equals the number of
                                // order status rows and only an order with a single status row
                                // produces r.
                                rProjectLcs = dsLcsForProject.Tables[0].Select("STATUS_CODE='" + oDS.Tables[0].Rows[iRowCount]["STATUS_CODE"].ToString() + "'");
                                if (rProjectLcs != null && rProjectLcs.Length == 0)
                                {
                                    return;
                                }
                                else if (rProjectLcs != null && rProjectLcs.Length > 0)
                                {
                                    RowCount++;
                                    DataRow[] dr = null;
                                    dr = oDS.Tables[0].Select("STATUS_CODE='" + oDS.Tables[0].Rows[iRowCount]["STATUS_CODE"].ToString() + "'");
                                    if (dr != null && dr.Length > 0)
                                    {
                                        dr[0]["IS_EXISTS"] = 1;
                                    }
                                }
                            }
                            //If Number of rows in Transmittal.LIFECYCLE_STATUS_MASTER(Which is not exist in Project.LIFECYCLE_STATUS_MASTER) is more then 1. Then the check for
                            //Lifecycle status is failed. Code is Terminated at this point. If it is 1 then system will get Rows from that filtered rows.
                            if (RowCount > 1)
                            {
                                // As above, an early exit skips the rebind and
                                // FillUsersListBasedOnLCS.
                                return;
                            }
                            else if (RowCount == 1)
                            {
                                if (oDS.Tables[0].Columns.Contains("IS_EXISTS"))
                                {
                                    r = oDS.Tables[0].Select("IS_EXISTS = 1");
                                }
                            }
                        }
                    }
                    #endregion

                    // Runs only for exactly one surviving status whose code differs from
                    // sNextLCSCode; otherwise the text box and revision numbers are left as they
                    // are.
                    if (r != null && r.Length == 1)
                    {
                        if (sNextLCSCode != r[0]["STATUS_CODE"].ToString())
                        {
                            iLCSType = Convert.ToInt32(r[0]["STATUS_TYPE"].ToString());

                            #region LCS check

                            string[] queryLCSCheck = new string[1];
                            DataSet ods = new DataSet();
                            int ret = -1;
                            // The field keeps its previous value when this query fails or returns
                            // no row. A value of 1 assigns the status directly, 0 requires the
                            // queue check, and any other value assigns nothing.
                            queryLCSCheck[0] = "*, SELECT ALLOW_STATUS_INDPNDNT_LCS FROM CONFIG_DOC";
                            ret = oTools.GetData(oTools.Native, queryLCSCheck, ref ods, ref sError);
                            if (ret == 1 && ods != null && ods.Tables.Count > 0 && ods.Tables[0].Rows.Count > 0)
                            {
                                Int32.TryParse(ods.Tables[0].Rows[0]["ALLOW_STATUS_INDPNDNT_LCS"].ToString(), out iStatus_ALLOW_STATUS_INDPNDNT_LCS);
                            }
                            if (iStatus_ALLOW_STATUS_INDPNDNT_LCS == 0)
                            {
                                if (oDsWSDocDetails != null && oDsWSDocDetails.Tables.Count > 0 && oDsWSDocDetails.Tables[0].Rows.Count > 0)
                                {
                                    string sIDOC_ID = string.Empty;
                                    // Builds a comma-separated id list from IDOC_ID values that
                                    // parse as integers; for example, rows 12, x and 15 give
                                    // "12,15".
                                    for (int i = 0; i < oDsWSDocDetails.Tables[0].Rows.Count; i++)
                                    {
                                        if (oDsWSDocDetails.Tables[0].Columns.Contains("IDOC_ID"))
                                        {
                                            int iDocId = 0;
                                            if (Int32.TryParse(oDsWSDocDetails.Tables[0].Rows[i]["IDOC_ID"].ToString(), out iDocId))
                                            {
                                                if (sIDOC_ID.Length > 0)
                                                    sIDOC_ID += ",";
                                                sIDOC_ID += iDocId.ToString();
                                            }
                                        }
                                    }
                                    DataSet dsQueue = new DataSet();
                                    string[] paraQueue = new string[1];
                                    int iQueue = 0;
                                    // Outside task mode the pending (STATUS=0) queue entries of
                                    // the documents are read; from a task, queue entries of the
                                    // tasks the documents are linked to are read, plus a second
                                    // result set holding those task ids.
                                    if (ThisCallFrom != Enumerators.Transmittal.UICalledFrom.Task)
                                    {
                                        paraQueue[0] = string.Format("*,SELECT QUEUE_TYPE FROM TRANS_QUEUE WHERE STATUS=0 AND OBJECT_TYPE='DOC' AND OBJECT_ID in ( {0} )", sIDOC_ID);
                                    }
                                    else
                                    {
                                        paraQueue = new string[2];
                                        paraQueue[0] = string.Format(@"*,SELECT DISTINCT QUEUE_TYPE,WO.TASK_ID
                                                    FROM WBS_OBJECTS WO
                                                    LEFT JOIN TRANS_QUEUE TQ ON WO.TASK_ID=TQ.OBJECT_ID AND WO.LINK_TYPE=0 AND WO.OBJECT_TYPE=0 
                                                    WHERE TQ.STATUS=0 AND TQ.OBJECT_TYPE='TSK' AND WO.OBJECT_ID IN({0})", sIDOC_ID);

                                        paraQueue[1] = string.Format("*,SELECT DISTINCT TASK_ID FROM WBS_OBJECTS WHERE OBJECT_TYPE=0 AND LINK_TYPE=0 AND OBJECT_ID IN({0})", sIDOC_ID);
                                    }
                                    iQueue = oTools.GetData(oTools.Native, paraQueue, ref dsQueue, ref sError);
                                    // Only the first queue row is compared. The status is assigned
                                    // when its QUEUE_TYPE equals the status type, or when there is
                                    // no pending entry at all; a different type or a failed query
                                    // leaves txtLCS unchanged.
                                    if (iQueue == 1 && dsQueue != null && dsQueue.Tables.Count > 0 && dsQueue.Tables[0].Rows.Count > 0)
                                    {
                                        int iQueueType = -1;
                                        Int32.TryParse(dsQueue.Tables[0].Rows[0]["QUEUE_TYPE"].ToString(), out iQueueType);
                                        if (iQueueType == iLCSType)
                                        {
                                            txtLCS.Text = r[0]["STATUS_DESC"].ToString();
                                            txtLCS.Tag = r[0]["STATUS_CODE"].ToString();
                                        }

                                    }
                                    else if (iQueue == 1 && dsQueue != null && dsQueue.Tables.Count > 0 && dsQueue.Tables[0].Rows.Count == 0)
                                    {
                                        txtLCS.Text = r[0]["STATUS_DESC"].ToString();
                                        txtLCS.Tag = r[0]["STATUS_CODE"].ToString();
                                    }
                                }
                            }
                            else if (iStatus_ALLOW_STATUS_INDPNDNT_LCS == 1)
                            {
                                txtLCS.Text = r[0]["STATUS_DESC"].ToString();
                                txtLCS.Tag = r[0]["STATUS_CODE"].ToString();
                            }
                            #endregion
                            // An empty string here means NULL from the query, and the field then
                            // keeps its current value.
                            if (r[0]["USE_EXT_REV_SERIES"].ToString() != string.Empty)
                                iLcsUseExs = Convert.ToInt32(r[0]["USE_EXT_REV_SERIES"].ToString());
                            if (r[0]["REV_SERIES_ID"].ToString() != "")
                            {
                                // A value of -1 means the order has no series of its own, so the
                                // series and flag are read from LIFECYCLE_STATUS_MASTER for the
                                // code in txtLCS.Tag; that tag holds the chosen status only if it
                                // was assigned above.
                                if (Convert.ToInt32(r[0]["REV_SERIES_ID"].ToString()) >= 0)
                                {
                                    iLCSRevId = Convert.ToInt32(r[0]["REV_SERIES_ID"].ToString());
                                }
                                else
                                {
                                    #region Revison Numbering

                                    query[0] = "*,Select REV_SERIES_ID, USE_EXT_REV_SERIES FROM  LIFECYCLE_STATUS_MASTER  WHERE STATUS_CODE= N'" + oTools.CompileSQL(txtLCS.Tag.ToString())  + "'";
                                    iReturnValue = oTools.GetData(oTools.Native, query, ref oDsNewRevNo, ref sError);

                                    // Throwing sends the error to the catch below, which reports
                                    // and logs it and skips the revision pass and the rebind.
                                    if (iReturnValue != 1)
                                    {
                                        throw new Exception(sError);
                                    }

                                    if (oDsNewRevNo != null && oDsNewRevNo.Tables.Count > 0 && oDsNewRevNo.Tables[0].Rows.Count > 0)
                                    {
                                        Int32.TryParse(oDsNewRevNo.Tables[0].Rows[0]["REV_SERIES_ID"].ToString(), out iLCSRevId);
                                        // If the master value is empty, TryParse sets iLCSRevId to
                                        // 0, which also passes this check. Example: master series
                                        // 4 gives iLCSRevId 4 and takes the master flag.
                                        if (iLCSRevId >= 0)
                                        {
                                            Int32.TryParse(oDsNewRevNo.Tables[0].Rows[0]["USE_EXT_REV_SERIES"].ToString(), out iLcsUseExs);
                                        }
                                    }

                                  #endregion
                                }
                            }

                            Document.DocumentTools ocDocTools = new Document.DocumentTools(ref oTools);
                            // Commits any value still open in a grid editor so that the DataView
                            // copy below includes it.
                            gvTransmittalDocs.PostEditor();
                            if (gvTransmittalDocs.RowCount > 0)
                            {
                                for (int iCount = 0; iCount < gvTransmittalDocs.SortedColumns.Count; iCount++)
                                {
                                    sortedColumn = gvTransmittalDocs.SortedColumns[iCount];
                                }

                                // ToTable copies the view's rows in view order, and AcceptChanges
                                // clears their row states, so the edits below stay off the current
                                // data source until gcTransDocs is rebound.
                                dv = (DataView)gvTransmittalDocs.DataSource;
                                dtOrderDoc = dv.ToTable();
                                dtOrderDoc.AcceptChanges();

                               

                                    // This column is the fallback revision number below; when it
                                    // is added here it is null in every row, so the fallback
                                    // becomes an empty string.
                                    if (!dtOrderDoc.Columns.Contains("EXT_LCS_USER_REV_NO"))
                                    {
                                        dtOrderDoc.Columns.Add("EXT_LCS_USER_REV_NO", Type.GetType("System.String"));
                                    }

                                
                            }

                            // Order id for GetRevisionSeries; it stays -1 without an order tag.
                            if (txtON.Tag != null && txtON.Tag.ToString().Length > 0)
                                iOrder = Convert.ToInt32(txtON.Tag);

                            int IDOC_ID = -1;
                            int iReturnVal = -1;
                            // iLCSRevId is passed both as input and by ref, so whatever
                            // GetRevisionSeries writes back is the series used for the next row.
                            foreach (DataRow drTransDoc in dtOrderDoc.Rows)
                            {
                                if (dtOrderDoc != null && dtOrderDoc.Rows.Count > 0)
                                {
                                    // Rows with USER_REV_NO_STATUS 2 are recalculated only when
                                    // ChangeRevisionNumber returns 1 for their IDOC_ID; every
                                    // other row is always recalculated.
                                    if (drTransDoc["USER_REV_NO_STATUS"].ToString().Equals("2"))
                                    {
                                        IDOC_ID = -1;
                                        iReturnVal = -1;
                                        Int32.TryParse(drTransDoc["IDOC_ID"].ToString(), out IDOC_ID);
                                        iReturnVal = ChangeRevisionNumber(IDOC_ID);
                                        if (iReturnVal == 1)
                                        {
                                            ocDocTools.GetRevisionSeries(drTransDoc, iLcsUseExs, oTools.CompileSQL(txtLCS.Tag.ToString()).Trim(), iOrder, iLCSRevId, ref sRevNo, ref iLCSRevId);
                                            // When CompileSQL of the result is empty, the row's
                                            // EXT_LCS_USER_REV_NO is used instead; the row is then
                                            // set to USER_REV_NO_STATUS 0.
                                            if (oTools.CompileSQL(sRevNo).Length <= 0)
                                                sRevNo = drTransDoc["EXT_LCS_USER_REV_NO"].ToString();

                                            drTransDoc["USER_REV_NO_VALUE"] = sRevNo;
                                            drTransDoc["USER_REV_NO_STATUS"] = 0;
                                        }
                                    }
                                    else
                                    {
                                        ocDocTools.GetRevisionSeries(drTransDoc, iLcsUseExs, oTools.CompileSQL(txtLCS.Tag.ToString()).Trim(), iOrder, iLCSRevId, ref sRevNo, ref iLCSRevId);
                                        if (oTools.CompileSQL(sRevNo).Length <= 0)
                                            sRevNo = drTransDoc["EXT_LCS_USER_REV_NO"].ToString();

                                        drTransDoc["USER_REV_NO_VALUE"] = sRevNo;
                                        drTransDoc["USER_REV_NO_STATUS"] = 0;
                                    }
                                }
                            }

                            
                        }
                    }

                   

                    // If no copy was taken above (status not resolved, unchanged, or an empty
                    // grid), the current grid data is copied here so the route-on-release pass and
                    // the rebind still have the rows.
                    if (dv == null && gvTransmittalDocs.DataSource is DataView)
                    {
                        dtOrderDoc = ((DataView)gvTransmittalDocs.DataSource).ToTable();
                    }

                    queryBL = new string[1];
                    string sTC = string.Empty;
                    DataSet dsTC = new DataSet();
                    int iReturnTC = -1;
                    int iRouteOnRelease = -1;
                    int TCID = -1;
                    // Needs an order id. The first ROUTE_ON_RELEASE row for the order is used,
                    // without filtering by transmittal type.
                    if (iRetVal != -2)
                    {
                        queryBL[0] = "*, SELECT ROUTE_ON_RELEASE FROM ORDER_TRANSMITTAL_TYPES WHERE ORDER_ID= " + iRetVal.ToString();
                        iReturnTC = oTools.GetData(oTools.Native, queryBL, ref dsTC, ref sError);

                        // A value that does not parse leaves TCID at 0 and takes the default
                        // branch; a null SelectedValue throws into the catch.
                        Int32.TryParse(cboTC.SelectedValue.ToString(), out TCID);
                        if (iReturnTC != -1)
                        {
                            // Value 1 copies the order's flag into every document row, and any
                            // other value sets 1 in every row. Both need a returned row and an
                            // existing ROUTE_ON_RELEASE column.
                            if (TCID == 1) //only for release we need to fetch at TC level
                            {
                                if (dsTC != null && dsTC.Tables.Count > 0 && dsTC.Tables[0].Rows.Count > 0)
                                {
                                    Int32.TryParse(dsTC.Tables[0].Rows[0]["ROUTE_ON_RELEASE"].ToString(), out iRouteOnRelease);
                                    if (dtOrderDoc.Columns.Contains("ROUTE_ON_RELEASE"))
                                    {
                                        for (int i = 0; i < dtOrderDoc.Rows.Count; i++)
                                        {
                                            dtOrderDoc.Rows[i]["ROUTE_ON_RELEASE"] = iRouteOnRelease;
                                        }
                                    }
                                }
                            }
                            else//for others we should go with default Route on Release.
                            {
                                if (dsTC != null && dsTC.Tables.Count > 0 && dsTC.Tables[0].Rows.Count > 0)
                                {
                                    if (dtOrderDoc.Columns.Contains("ROUTE_ON_RELEASE"))
                                    {
                                        for (int i = 0; i < dtOrderDoc.Rows.Count; i++)
                                        {
                                            dtOrderDoc.Rows[i]["ROUTE_ON_RELEASE"] = 1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                   

                    // Rebinding gcTransDocs to the changed copy makes the new revision numbers and
                    // flags visible; BindRevisionSeries is called only after that.
                    dtOrderDoc.AcceptChanges();
                    gcTransDocs.DataSource = dtOrderDoc.DefaultView;
                    BindRevisionSeries();
                }
                // Runs whenever the method did not return early or throw, including when the order
                // has no statuses.
                FillUsersListBasedOnLCS();
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // A failure while logging is swallowed so that the handler cannot raise a second
                // exception.
                try { oTools.ErrorLog(Ex.ToString(), Ex.Message, "", this.Name, "Transmittal"); }
                catch { }
            }
        }

        /// <summary>
        /// Gets the different transmittal type for the project and binds them to the combo control
        /// </summary>

        private void GetTransmittalType()
        {
            string[] querysp = new string[1];
            string sError = "";
            string sTT = string.Empty;
            StringBuilder oSB = new StringBuilder();
            DataSet oDS = new DataSet();
            int iReturnValue = -1;
            // -2 is the order id used in the query when txtON has no tag.
            int iRetVal = -2;

            try
            {
                if (txtON.Tag != null && txtON.Tag.ToString().Trim().Length > 0)
                {
                    iRetVal = Convert.ToInt32(txtON.Tag.ToString());
                }
                if (txtTT.Tag != null && txtTT.Tag.ToString().Trim().Length > 0)
                {
                    sTT = txtTT.Tag.ToString();
                }

                #region Lifecycle status query

                // The same status query as in bindLCS without the revision series columns; the
                // inner join again keeps only statuses set up for this order and transmittal type.
                oSB.Append("*, SELECT LCS.STATUS_CODE, CASE ISNULL(PL.STATUS_DESC,'') WHEN '' THEN  LCS.STATUS_DESC ELSE PL.STATUS_DESC END AS STATUS_DESC ,");
                oSB.Append(" PL.TRANS_TYPE_CODE,LCS.STATUS_TYPE,ISNULL(PL.USE_EXISTING_REV_SERIES,LCS.USE_EXT_REV_SERIES) USE_EXT_REV_SERIES");
                oSB.Append(" FROM LIFECYCLE_STATUS_MASTER LCS  ");
                oSB.Append(" LEFT OUTER JOIN ORDER_LCS PL ON LCS.STATUS_CODE=PL.STATUS_CODE AND PL.ORDER_ID=" + iRetVal.ToString() + " and PL.TRANS_TYPE_CODE= N'" + oTools.CompileSQL(sTT) + "'");
                oSB.Append(" INNER JOIN ORDER_MASTER ORD ON ORD.ORDER_ID=PL.ORDER_ID ");

                #endregion


                querysp[0] = oSB.ToString();
                iReturnValue = oTools.GetData(oTools.Native, querysp, ref oDS, ref sError);

                        
                if (oDS!=null && oDS.Tables.Count >0 && oDS.Tables[0].Rows.Count >0)
                {
                    // Only the first returned row is looked at, and the query has no ORDER BY, so
                    // with several statuses the row order from the database decides which type is
                    // used. Nothing is set when that code equals sNextLCSCode or no row comes
                    // back.
                    if (sNextLCSCode != oDS.Tables[0].Rows[0]["STATUS_CODE"].ToString())
                    {
                        iLCSType = Convert.ToInt32(oDS.Tables[0].Rows[0]["STATUS_TYPE"].ToString());
                    }

                }
            }
            catch ( Exception Ex)
            {
                MessageBox.Show( Ex.Message, oTools.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Logging errors are swallowed so that the message box is the only report.
                try{oTools.ErrorLog(Ex.ToString(),Ex.Message,"GetTransmittalType",this.Name,"Transmittal");}
                catch {}
            }
        }
        #endregion private methods
    }
}
