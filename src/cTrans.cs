/*
 * Reads the workflow transmittal queue for documents and tasks the logged-in user must route next,
 * opens or reuses one transmittal window to create a transmittal or add objects to a chosen one,
 * looks up per-order or per-type transmittal settings, and releases transmittals through the
 * gateway workflow. All SQL, messages, login name and error logging go through the Tools object
 * given to the constructor. Results come back as DataSets or ReturnCode integers, with error text
 * through a ref string. CreateNewTrans and AddToTrans both start with GetTransWindow, which
 * validates the input and throws on any problem; AddToTrans then removes queue ids already in the
 * transmittal and reports them through ShowObjsExcluded. RouteFromTransmittalStage first adds or
 * reopens the user's own routing entries, then merges the caller's tables into the release schema
 * and runs the release.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Text;
using Shared;
using Workflow;
using WMsg;
using System.IO;

namespace Transmittal
{
    /// <summary>
    /// Keeps one Tools reference and a cached transmittal form; no other state is shared between
    /// calls.
    /// </summary>
    public class cTrans
    {
        /// <summary>
        /// Set once by the constructor and used by every method for queries, messages, the login
        /// name and error logging, so it must be assigned before any other member runs.
        /// </summary>
        private Shared.Tools oTools;
        /// <summary>
        /// Form cached by ShowTransmittal; it is reused across calls until it is null or disposed,
        /// then a new one replaces it.
        /// </summary>
        private frmTransmittal oTransmittal;

        #region SavedPath

        public string sSavedPath = string.Empty;

        #endregion SavedPath

        #region New/Add To trans window

        /// <summary>
        /// Only stores the caller's Tools reference; no database or UI work happens here.
        /// </summary>
        public cTrans(ref Shared.Tools roTools)
        {
            try
            {
                this.oTools = roTools;
            }
            catch (Exception ex)
            {
                // A failure while logging is swallowed so the exception that reached this catch is
                // the one rethrown.
                try
                {
                    this.oTools.ErrorLog(ex.ToString(), ex.Message, "", "cTrans", "Transmittal");
                }
                catch { }
                throw ex;
            }
        }

        /// <summary>
        /// This method returns documents and tasks in the transmittal queue that the logged in user has to route next.
        /// </summary>
        /// <param name="sObjType">DOC or TSK</param>
        /// <returns>1 on success, -1 on failure. The objects are returned in oDsTransObjs.</returns>
        public int GetTransObjects(ref DataSet oDsTransObjs, ref string sObjType, ref string rsErr)
        {
            // Stays Success unless the type check fails, the query fails or an exception is
            // caught.
            int iRetVal = (int)ReturnCode.Success;
            string[] saSql = new string[1];

            // Only the two object type codes are accepted; any other value returns Failed with a
            // message in rsErr before any query text is built, and that value is otherwise placed
            // straight into the query below.
            if (!(sObjType == "DOC" || sObjType == "TSK"))
            {
                iRetVal = (int)ReturnCode.Failed;
                rsErr = this.oTools.GetMessage(MsgManager.GetMessage("M_6597"), 1901001);
                return iRetVal;
            }

            try
            {
                // T2 picks this login's routing-history rows with STATUS 0 whose sub id falls in a
                // queue row's window from NEXT_ROUTING_SUB_ID up to, but not including,
                // NEXT_ROUTING_SUB_ID plus NEXT_STAGE_USER_COUNT, with queue STATUS below 2.
                // Example: start 3 and count 2 admit sub ids 3 and 4 but not 5. T3 joins those
                // back to TRANS_QUEUE on run and routing id and reapplies the window. OBJECT_TYPE
                // is the literal sObjType, so the outer type filter compares the constant with
                // itself.
                saSql[0] = "*, SELECT TRANS_QUEUE.OBJECT_ID , " +
                    " N'" + sObjType + "' OBJECT_TYPE, " +
                    " TRANS_QUEUE.QUEUE_ID , TRANS_QUEUE.QUEUE_TYPE, TRANS_QUEUE.STATUS, " +
                    " TRANS_QUEUE.RUN_ID, TRANS_QUEUE.NEXT_ROUTING_ID, TRANS_QUEUE.ROUTING_SUB_IDS  " +
                    " FROM  (SELECT T3.* FROM (SELECT T1.*, T2.ROUTING_SUB_ID ROUTING_SUB_IDS, SENT_TO " +
                    " FROM TRANS_QUEUE T1 INNER JOIN " +
                    "(SELECT RUN_ID,ROUTING_ID,ROUTING_SUB_ID, SENT_TO " +
                    " FROM   WF_RUN_ROUTING_HISTORY R1 WHERE " +
                    " STATUS = 0 AND SENT_TO =  N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "' " +
                    " AND EXISTS (SELECT QUEUE_ID FROM TRANS_QUEUE R2 WHERE " +
                    " R1.RUN_ID = R2.RUN_ID " +
                    " AND R1.ROUTING_ID = R2.NEXT_ROUTING_ID AND R1.ROUTING_SUB_ID >= R2.NEXT_ROUTING_SUB_ID " +
                    " AND R1.ROUTING_SUB_ID < R2.NEXT_ROUTING_SUB_ID + R2.NEXT_STAGE_USER_COUNT AND STATUS < 2 " +
                    " )) T2 " +
                    " ON T1.RUN_ID = T2.RUN_ID AND T1.NEXT_ROUTING_ID = T2.ROUTING_ID) T3 " +
                    " WHERE ROUTING_SUB_IDS >= NEXT_ROUTING_SUB_ID AND ROUTING_SUB_IDS <  NEXT_ROUTING_SUB_ID " +
                    " + NEXT_STAGE_USER_COUNT AND STATUS < 2 ) TRANS_QUEUE" +
                    " WHERE (TRANS_QUEUE.SENT_TO =  N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "') " +
                    " AND (TRANS_QUEUE.OBJECT_TYPE =  N'" + sObjType + "') " +
                    " AND (TRANS_QUEUE.STATUS < 2) ";

                // GetData fills oDsTransObjs; any non-success code is reduced to Failed while
                // rsErr keeps the text GetData wrote.
                iRetVal = this.oTools.GetData(this.oTools.Native, saSql, ref oDsTransObjs, ref rsErr);
                if (iRetVal != (int)ReturnCode.Success)
                {
                    iRetVal = (int)ReturnCode.Failed;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and turned into Failed with the exception message in
                // rsErr, so callers see a return code and never an exception.
                try
                {
                    this.oTools.ErrorLog(ex.ToString(), ex.Message, "", "cTrans", "Transmittal");
                }
                catch { }
                iRetVal = (int)ReturnCode.Failed;
                rsErr = ex.Message;
            }

            return iRetVal;
        }

        /// <summary>
        /// Opens the transmittal window and creates a new transmittal with the given objects.
        /// </summary>
        /// <param name="oDsObjs">Table 0 must have QUEUE_ID and QUEUE_TYPE for each object.</param>
        /// <param name="sObjType">'TSK' or 'DOC'</param>
        /// <param name="iPrjId">Must be greater than zero</param>
        public void CreateNewTrans(DataSet oDsObjs, string sObjType, int iPrjId, int iInternalOrFinal)
        {
            // Remains null when GetTransWindow throws, so the form is touched only after every
            // input check has passed.
            frmTransmittal oTrans = null;
            try
            {
                this.GetTransWindow(ref oTrans, true, oDsObjs, sObjType, iPrjId, iInternalOrFinal);              // GetTransWindow() would throw errors if anything is wrong
                if (oTrans != null)
                {
                    // Passing true to GetTransWindow above skips the transmittal search, so the
                    // form receives the objects for a brand-new transmittal.
                    oTrans.CreateNewTransFromWS(ref oDsObjs, sObjType, iPrjId, iInternalOrFinal);
                }
            }
            catch (Exception ex)
            {
                // The message box is the only sign of failure to the caller, since the method
                // returns nothing; the error is also logged.
                System.Windows.Forms.MessageBox.Show(ex.Message, this.oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                try
                {
                    this.oTools.ErrorLog(ex.ToString(), ex.Message, "", "cTrans", "Transmittal");
                }
                catch { }
            }
        }

        /// <summary>
        /// Adds the given objects to the transmittal selected in the transmittal window.
        /// </summary>
        /// <param name="oDsObjs">Table 0 must have QUEUE_ID and QUEUE_TYPE for each object.</param>
        /// <param name="sObjType">'TSK' or 'DOC'</param>
        /// <param name="iPrjId">Must be greater than zero</param>
        public void AddToTrans(DataSet oDsObjs, string sObjType, int iPrjId, int iInternalOrFinal)
        {
            frmTransmittal oTrans = null;
            string sErr = "";
            int iRetVal = (int)ReturnCode.Success;

            // arlQueIdsAlreadyAdded receives the queue ids already in the selected transmittal;
            // arlAddedQueIds collects those of them that were also in the caller's set and so were
            // removed from oDsObjs.
            ArrayList arlQueIdsAlreadyAdded = new ArrayList(0);
            ArrayList arlAddedQueIds = new ArrayList(0);

            try
            {
                this.GetTransWindow(ref oTrans, false, oDsObjs, sObjType, iPrjId, iInternalOrFinal);                // GetTransWindow() would throw errors if anything is wrong
                if (oTrans != null)
                {
                    // Checks run in a fixed order: the form's check against iPrjId, then its
                    // category check, then the duplicate removal; each failure shows a message and
                    // returns before the form enters edit mode.
                    if (!oTrans.IsTransOrderCorrect(iPrjId))
                    {
                        System.Windows.Forms.MessageBox.Show(this.oTools.GetMessage(MsgManager.GetMessage("M_2702"), 1901002), this.oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                        return;
                    }

                    if (!oTrans.IsTransCatCorrect(iInternalOrFinal))
                    {
                        System.Windows.Forms.MessageBox.Show(this.oTools.GetMessage(MsgManager.GetMessage("M_4232"), 1901003), this.oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                        return;
                    }

                    // Asks the form for the queue ids its current transmittal already holds; a
                    // failure shows the form's error text and stops.
                    iRetVal = oTrans.GetDistinctQueIds(ref arlQueIdsAlreadyAdded, ref sErr);
                    if (!(iRetVal == (int)ReturnCode.Success))
                    {
                        System.Windows.Forms.MessageBox.Show(sErr, this.oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                        return;
                    }

                    //Removing the objects that are already in the transmittal
                    string[] sarQueIdsAlreadyAdded;
                    // Skipped entirely when the transmittal holds no queue ids yet, leaving
                    // oDsObjs untouched.
                    if (arlQueIdsAlreadyAdded.Count > 0)
                    {
                        sarQueIdsAlreadyAdded = new string[arlQueIdsAlreadyAdded.Count];
                        arlQueIdsAlreadyAdded.CopyTo(sarQueIdsAlreadyAdded);

                        for (int i = 0; i < sarQueIdsAlreadyAdded.Length; i++)
                        {
                            // The filter is used only to test whether this id is present in table
                            // 0; the id is written as a bare number, so QUEUE_ID is compared
                            // numerically.
                            oDsObjs.Tables[0].DefaultView.RowFilter = "QUEUE_ID = " + sarQueIdsAlreadyAdded[i].ToString();
                            if (oDsObjs.Tables[0].DefaultView.Count > 0)
                            {
                                /* Remove Row and add the structure */
                                oDsObjs.Tables[0].DefaultView.RowFilter = "";
                                // The inverse filter keeps every other row, and ToTable copies
                                // them into a new table that replaces table 0, so later passes
                                // test the reduced table. Example: rows with queue ids 5, 7 and 9
                                // and already-added ids 7 and 8 leave rows 5 and 9, and only 7 is
                                // recorded as excluded.
                                oDsObjs.Tables[0].DefaultView.RowFilter = "QUEUE_ID <> " + sarQueIdsAlreadyAdded[i].ToString();

                                DataTable dtCopy = oDsObjs.Tables[0].DefaultView.ToTable();
                                // Remove then Add appends the copy at the end of the table
                                // collection, so the copy lands at index 0 only while the DataSet
                                // holds a single table.
                                oDsObjs.Tables.Remove(oDsObjs.Tables[0]);
                                oDsObjs.Tables.Add(dtCopy);
                                oDsObjs.AcceptChanges();

                                // Records only ids that were actually removed, so ShowObjsExcluded
                                // lists nothing that was not in the caller's selection.
                                arlAddedQueIds.Add(sarQueIdsAlreadyAdded[i].ToString());
                            }
                        }
                    }

                    // When every selected object was already in the transmittal nothing is left to
                    // add; the user gets a message and the excluded list is not shown.
                    if (!(oDsObjs != null && oDsObjs.Tables.Count >= 1 && oDsObjs.Tables[0].Rows.Count >= 1))
                    {
                        System.Windows.Forms.MessageBox.Show(this.oTools.GetMessage(MsgManager.GetMessage("M_137"), 1901004), this.oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                        return;
                    }

                    if (arlAddedQueIds.Count > 0)
                    {
                        // Lists for the user which objects were dropped as duplicates; this
                        // happens before the form enters edit mode.
                        iRetVal = this.ShowObjsExcluded(ref arlAddedQueIds, ref oTrans, sObjType, ref sErr);
                        if (!(iRetVal == (int)ReturnCode.Success))
                        {
                            // A failure to list the exclusions is downgraded to a generic message
                            // and the add still goes ahead.
                            iRetVal = (int)ReturnCode.Success;
                            System.Windows.Forms.MessageBox.Show(this.oTools.GetMessage(MsgManager.GetMessage("M_3546"), 1901005), this.oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                        }
                    }

                    // Adding continues only if the form reports edit mode after EditTrans;
                    // otherwise the method returns without any message.
                    oTrans.EditTrans();

                    if (!(oTrans.IsInEditMode()))
                    {
                        return;
                    }

                    // oDsObjs now holds only the objects not yet in the transmittal.
                    oTrans.AddToTransFromWS(ref oDsObjs, sObjType, iPrjId, iInternalOrFinal);
                }
            }
            catch (Exception ex)
            {
                // Same handling as CreateNewTrans: the error is shown and logged, and nothing is
                // returned to the caller.
                System.Windows.Forms.MessageBox.Show(ex.Message, this.oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                try
                {
                    this.oTools.ErrorLog(ex.ToString(), ex.Message, "", "cTrans", "Transmittal");
                }
                catch { }
            }
        }

        /// <summary>
        ///  To view Attached File
        /// </summary>
        /// <param name="iAttachedID"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public int ViewAttachedFile(int iAttachedID, ref string rsErr)
        {

            // Starts at -1 so every path that does not end in a successful View_File returns -1.
            int iRetVal = -1;
            // Built before the try block, so an exception from this constructor reaches the caller
            // instead of becoming -1.
            Utilities.DocumentTools oDocTools = new Utilities.DocumentTools(ref this.oTools);
            try
            {
                // A non-success code is turned into an exception only to reach the shared logging;
                // the caller then gets -1 with rsErr as View_File left it.
                iRetVal = oDocTools.View_File(iAttachedID, ref rsErr);
                if (iRetVal != (int)ReturnCode.Success) throw new Exception();
                return iRetVal;
            }
            catch (Exception ex)
            {
                try
                {
                    this.oTools.ErrorLog(ex.ToString(), ex.Message, "", "ViewAttachedFile", "Transmittal");
                }
                catch { }
                return -1;
            }
        }

        /// <summary>
        /// To get whether Client Doc No is mandatory or not by order id , tran type code and numbering template id
        /// </summary>
        /// <param name="sOrderId"></param>
        /// <param name="sTransCode"></param>
        /// <param name="iNumTemplateId"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public int GetClientDocNoMandatoryForTransType(string sOrderId, string sTransCode, int iNumTemplateId, ref string rsErr)
        {
            // iRetVal tracks only the query; the value returned is iMandatory: Success when the
            // flag is 1, 0 when it is not mandatory or when an order id comes without a template,
            // and Failed when the query fails, throws or finds no row.
            int iRetVal = (int)ReturnCode.Failed;
            int iMandatory = (int)ReturnCode.Failed;
            string[] saSql = new string[1];
            DataSet oDsData = new DataSet();
            int iOrderId = 0;

            // A non-numeric or empty order id leaves iOrderId at 0, which selects the
            // transmittal-type master lookup below.
            Int32.TryParse(sOrderId, out iOrderId);

            // Example: order "12" with template 4 reads the order-level row; "" or "abc" reads the
            // type master; "12" with template 0, or "-3", returns 0 without a query.
            if (sOrderId.Trim() != string.Empty && iNumTemplateId > 0 && iOrderId > 0)
            {
                // The order-level setting is keyed by order, transmittal type code and numbering
                // template; the order id passes through CompileSQL and Convert.ToInt32, so it is
                // written into the query as a plain integer.
                saSql[0] = "*, SELECT IS_CLIENT_DOC_NO_MANDATORY FROM ORDER_TRANSMITTAL_TYPES" +
                    " WHERE ORDER_ID= " + Convert.ToInt32(this.oTools.CompileSQL(sOrderId)).ToString() +
                    " AND" +
                    " TRANS_TYPE_CODE=  N'" + this.oTools.CompileSQL(sTransCode) + "'" +
                    " AND NUM_TEMPLATE_ID=" + iNumTemplateId.ToString();
            }
            else if (iOrderId == 0)
            {
                // Without a usable order id, the transmittal type's master row alone decides.
                saSql[0] = "*, SELECT IS_CLIENT_DOC_NO_MANDATORY FROM TRANSMITTAL_TYPE_MSTR WHERE TRANS_CODE=  N'" + this.oTools.CompileSQL(sTransCode) + "'";
            }
            else
            {
                // A positive order id without a template id is treated as not mandatory, and no
                // query runs.
                iMandatory = 0;
                return iMandatory;
            }


            try
            {
                iRetVal = this.oTools.GetData(this.oTools.Native, saSql, ref oDsData, ref rsErr);
                if (iRetVal != (int)ReturnCode.Success)
                {
                    // Returns Failed while rsErr keeps GetData's message.
                    iRetVal = (int)ReturnCode.Failed;
                    return iMandatory;
                }
                if (oDsData != null && oDsData.Tables.Count > 0 && oDsData.Tables[0].Rows.Count > 0)
                {
                    // Only an exact 1 counts as mandatory; NULL or any other number gives 0, and a
                    // value that is not an integer makes Convert throw into the catch, which
                    // returns Failed.
                    if (oDsData.Tables[0].Rows[0]["IS_CLIENT_DOC_NO_MANDATORY"] != System.DBNull.Value && Convert.ToInt32(oDsData.Tables[0].Rows[0]["IS_CLIENT_DOC_NO_MANDATORY"].ToString()) == 1)
                    {
                        iMandatory = (int)ReturnCode.Success;
                    }
                    else
                    {
                        iMandatory = 0;
                    }
                }
            }
            catch (Exception ex)
            {

                // Logs the exception and puts its message in rsErr; iMandatory keeps its last
                // value, which is Failed unless it was already set.
                try
                {
                    this.oTools.ErrorLog(ex.ToString(), ex.Message, "", "cTrans", "Transmittal");
                }
                catch { }
                iRetVal = (int)ReturnCode.Failed;
                rsErr = ex.Message;
            }
            return iMandatory;
        }

        #endregion New/Add to trans window

        /// <summary>
        /// To checking Convert Trans Report To Pdf Flag
        /// </summary>
        /// <param name="sTransCode"></param>
        /// <param name="sOrderId"></param>
        /// <param name="iNumTemplateId"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public int CheckConvertRptToPdf(string sTransCode, string sOrderId, int iNumTemplateId, ref string rsErr)
        {
            // Returns Success when the PDF flag is 1, 0 when the flag is 0 or NULL or no row is
            // found, and Failed on error; an empty sTransCode skips all work and returns Failed
            // with rsErr untouched.
            int iRetVal = (int)ReturnCode.Failed;
            string[] sSql = new string[1];
            DataSet dsData = new DataSet();
            int iOrderId = 0;
            try
            {
                if (sTransCode != string.Empty)
                {
                    if (sOrderId.Trim() != string.Empty)
                    {
                        // The parse is tried only for a non-blank order id; a failed parse leaves
                        // 0 and selects the master-only query.
                        Int32.TryParse(sOrderId.Trim(), out iOrderId);
                    }

                    // Unlike GetClientDocNoMandatoryForTransType, an order id without a template
                    // id is not answered with 0 here; it falls back to the transmittal-type master
                    // query.
                    if (sOrderId.Trim() != string.Empty && iOrderId > 0 && iNumTemplateId > 0)
                    {

                        // One batch does the fallback on the server: IF EXISTS looks for the
                        // order-level row and returns its flag with NULL read as 0, otherwise it
                        // returns the type master's flag, so a missing order row needs no second
                        // round trip.
                        sSql[0] = "*, IF EXISTS( SELECT ISNULL(CONVERT_RPT_TO_PDF,0)AS IS_CONVERT_RPT_TO_PDF" +
                            " FROM ORDER_TRANSMITTAL_TYPES WHERE TRANS_TYPE_CODE=  N'" + this.oTools.CompileSQL(sTransCode) + "'" +
                            " AND ORDER_ID=" + Convert.ToInt32(this.oTools.CompileSQL(sOrderId)).ToString() +
                            " AND NUM_TEMPLATE_ID=" + iNumTemplateId.ToString() +
                            ") BEGIN SELECT ISNULL(CONVERT_RPT_TO_PDF,0)AS IS_CONVERT_RPT_TO_PDF" +
                            " FROM ORDER_TRANSMITTAL_TYPES WHERE TRANS_TYPE_CODE=  N'" + this.oTools.CompileSQL(sTransCode) + "'" +
                            " AND ORDER_ID=" + Convert.ToInt32(this.oTools.CompileSQL(sOrderId)).ToString() +
                            " AND NUM_TEMPLATE_ID=" + iNumTemplateId.ToString() +
                            " END ELSE BEGIN" +
                            " SELECT ISNULL (IS_CONVERT_RPT_TO_PDF,0)AS IS_CONVERT_RPT_TO_PDF FROM TRANSMITTAL_TYPE_MSTR" +
                            " WHERE TRANS_CODE=  N'" + this.oTools.CompileSQL(sTransCode) + "' END";
                    }
                    else
                    {
                        // Master-only lookup, again reading NULL as 0.
                        sSql[0] = "*, SELECT ISNULL (IS_CONVERT_RPT_TO_PDF,0)AS IS_CONVERT_RPT_TO_PDF FROM TRANSMITTAL_TYPE_MSTR" +
                            " WHERE TRANS_CODE=  N'" + this.oTools.CompileSQL(sTransCode) + "'";
                    }

                    iRetVal = this.oTools.GetData(this.oTools.Native, sSql, ref dsData, ref rsErr);
                    if (iRetVal != (int)ReturnCode.Success)
                    {
                        // Rethrowing sends the failure through the catch, which logs it and
                        // returns Failed with rsErr set to the same text.
                        throw new Exception(rsErr);
                    }

                    if (dsData != null && dsData.Tables.Count > 0 && dsData.Tables[0].Rows.Count > 0)
                    {
                        // Only an exact 1 means convert; a non-integer value throws and ends as
                        // Failed.
                        if (dsData.Tables[0].Rows[0]["IS_CONVERT_RPT_TO_PDF"] != System.DBNull.Value && Convert.ToInt32(dsData.Tables[0].Rows[0]["IS_CONVERT_RPT_TO_PDF"].ToString()) == 1)
                        {
                            iRetVal = (int)ReturnCode.Success;
                        }
                        else
                        {
                            iRetVal = 0;
                        }
                    }
                    else
                    {
                        // No matching row is read as 'do not convert' instead of as a failure.
                        iRetVal = 0;
                    }

                }
            }
            catch (Exception ex)
            {
                rsErr = ex.Message;
                iRetVal = (int)ReturnCode.Failed;
                try
                {
                    this.oTools.ErrorLog(ex.ToString(), ex.Message, "CheckConvertRptToPdf", "cTrans", "Transmittal");
                }
                catch { }
            }

            return iRetVal;
        }

        public int UpdateTransDocDetForGeneral(ref DataTable ODtGenTrans, string sTransNo, ref string rsErr)
        {
            // iReturn is the method's result: 1 when the table has rows and every update succeeds,
            // 0 when the table is null or empty, and -1 on any failure.
            int iRetVal = (int)ReturnCode.Failed;
            int iReturn = 0;
            int iCounter = 0;

            try
            {
                if (ODtGenTrans != null && ODtGenTrans.Rows.Count > 0)
                {
                    // The statement for row i goes into slot i of an array sized to the row count,
                    // and that whole array is passed to ExecuteSQL after each row is built.
                    string[] strSqlUpdate = new string[ODtGenTrans.Rows.Count];
                    string[] saResult = new string[ODtGenTrans.Rows.Count];

                    for (iCounter = 0; iCounter < ODtGenTrans.Rows.Count; iCounter++)
                    {
                        // Rows with an empty IDOC_ID are skipped and their array slot stays null.
                        if (ODtGenTrans.Rows[iCounter]["IDOC_ID"].ToString() != string.Empty)
                        {
                            // The long.Parse round trip normalises the ids to plain digits, for
                            // example " 0042 " becomes "42"; a non-numeric or overflowing value
                            // throws, and the method returns -1.
                            string sIdocId = long.Parse(ODtGenTrans.Rows[iCounter]["IDOC_ID"].ToString().Trim()).ToString();
                            string sDocRevNo = long.Parse(ODtGenTrans.Rows[iCounter]["DOC_REV_NO"].ToString().Trim()).ToString();

                            // Copies REV_NO_VALUE and INT_REV_NO from DOC_INFO into the
                            // transmittal detail row for this transmittal, document and revision;
                            // USER_REV_NO_VALUE takes REV_NO_VALUE when the document's
                            // USER_REV_NO_VALUE is null or empty, else LCS_USER_REV_NO. The row is
                            // matched on INT_REV_NO equal to the row's DOC_REV_NO, the same column
                            // the statement overwrites, and sTransNo must parse as a long.
                            strSqlUpdate[iCounter] = " UPDATE TRANS_DOC_DET SET REV_NO_VALUE = (SELECT REV_NO_VALUE FROM DOC_INFO" +
                                " WHERE IDOC_ID = " + sIdocId + "), INT_REV_NO = (SELECT INT_REV_NO FROM DOC_INFO" +
                                " WHERE IDOC_ID = " + sIdocId + ")," +
                                " USER_REV_NO_VALUE = (SELECT CASE WHEN ISNULL(USER_REV_NO_VALUE,'')='' THEN REV_NO_VALUE ELSE LCS_USER_REV_NO END AS USER_REV_NO_VALUE" +
                                " FROM DOC_INFO" +
                                " WHERE IDOC_ID = " + sIdocId + ")" +
                                " WHERE TRANS_ID = " + long.Parse(sTransNo.Trim()).ToString() + " AND IDOC_ID = " + sIdocId + " AND INT_REV_NO = " + sDocRevNo;

                            // The first failing ExecuteSQL throws and the method returns -1;
                            // updates that already ran are not undone here.
                            iRetVal = this.oTools.ExecuteSQL(this.oTools.Native, strSqlUpdate, ref saResult, ref rsErr);
                            if (iRetVal != (int)ReturnCode.Success)
                            {
                                throw new Exception();
                            }
                        }
                    }
                    iReturn = 1;
                }
            }
            catch (Exception ex)
            {
                iReturn = -1;
                try
                {
                    this.oTools.ErrorLog(ex.ToString(), ex.Message, "", "UpdateTransDocDetForGeneral", "Transmittal");
                }
                catch { }
                return -1;
            }
            return iReturn;
        }

        public int CheckForDocumentsNotInWorkSpace(int iTransId, string sLoginName, ref DataSet oDsData, ref string sErr)
        {
            // Returns Success when every document of the transmittal is pending for the login (no
            // rows), 0 when some are not, with their IDOC_IDs in oDsData, and GetData's code when
            // the query fails.
            int iRetVal = (int)ReturnCode.Failed;

            string[] saSql = new string[1];

            StringBuilder oSbSql = new StringBuilder();
            try
            {
                //******** Using Union instead of union all i.e. taking distinct ids only for documents and tasks together
                oSbSql.Append("*,SELECT IDOC_ID FROM TRANS_DOC_DET WHERE TRANS_ID =" + iTransId.ToString());
                // The NOT IN list is the union of document ids whose run has a STATUS 0 history
                // row sent to sLoginName and of the object ids that WBS_OBJECTS links (OBJECT_TYPE
                // 0, LINK_TYPE 0) to tasks pending for that login in the same way.
                oSbSql.Append(" AND IDOC_ID NOT IN (SELECT DISTINCT WR.OBJECT_ID FROM WF_RUN WR INNER JOIN ");
                oSbSql.Append(" WF_RUN_ROUTING_HISTORY WFRH ON WR.RUN_ID=WFRH.RUN_ID AND WFRH.STATUS=0 AND WFRH.SENT_TO= N'" + this.oTools.CompileSQL(sLoginName) + "'");
                oSbSql.Append(" AND WR.OBJECT_TYPE ='DOC'");
                oSbSql.Append(" UNION ");
                oSbSql.Append(" SELECT DISTINCT WO.OBJECT_ID FROM WF_RUN WR INNER JOIN  ");
                oSbSql.Append(" WF_RUN_ROUTING_HISTORY WFRH ON WR.RUN_ID=WFRH.RUN_ID AND WFRH.STATUS=0 AND ");
                oSbSql.Append(" WFRH.SENT_TO= N'" + this.oTools.CompileSQL(sLoginName) + "' AND WR.OBJECT_TYPE ='TSK'");
                oSbSql.Append(" INNER JOIN  WBS_OBJECTS WO ON WO.TASK_ID=WR.OBJECT_ID");
                oSbSql.Append(" AND WO.OBJECT_TYPE=0 AND WO.LINK_TYPE=0)");
                saSql[0] = oSbSql.ToString();

                // Uses the sLoginName parameter, not the Tools login, so any user's pending set
                // can be checked.
                iRetVal = this.oTools.GetData(this.oTools.Native, saSql, ref oDsData, ref sErr);
                if (iRetVal == (int)ReturnCode.Success)
                {
                    if (oDsData != null && oDsData.Tables.Count > 0 && oDsData.Tables[0].Rows.Count > 0)
                    {
                        // 0 marks that outside documents exist; a successful query with no rows
                        // leaves iRetVal at GetData's Success.
                        iRetVal = 0;
                    }
                }

            }
            catch (Exception ex)
            {
            }
            return iRetVal;
        }

        public int CheckForDocumentsInWorkSpace(int iTransId, string sLoginName, ref DataSet oDsData, ref string sErr)
        {
            // Returns Success when at least one of the transmittal's documents is pending for the
            // login, 0 when none is, and GetData's code when the query fails.
            int iRetVal = (int)ReturnCode.Failed;

            string[] saSql = new string[1];

            StringBuilder oSbSql = new StringBuilder();
            try
            {
                //******** Using Union instead of union all i.e. taking distinct ids only for documents and tasks together
                oSbSql.Append("*,SELECT IDOC_ID FROM TRANS_DOC_DET WHERE TRANS_ID =" + iTransId.ToString());
                // Same pending-object union as CheckForDocumentsNotInWorkSpace, but with IN, so
                // the rows returned are the documents that are pending.
                oSbSql.Append(" AND IDOC_ID IN (SELECT DISTINCT WR.OBJECT_ID FROM WF_RUN WR INNER JOIN ");
                oSbSql.Append(" WF_RUN_ROUTING_HISTORY WFRH ON WR.RUN_ID=WFRH.RUN_ID AND WFRH.STATUS=0 AND WFRH.SENT_TO= N'" + this.oTools.CompileSQL(sLoginName) + "'");
                oSbSql.Append(" AND WR.OBJECT_TYPE ='DOC'");
                oSbSql.Append(" UNION ");
                oSbSql.Append(" SELECT DISTINCT WO.OBJECT_ID FROM WF_RUN WR INNER JOIN  ");
                oSbSql.Append(" WF_RUN_ROUTING_HISTORY WFRH ON WR.RUN_ID=WFRH.RUN_ID AND WFRH.STATUS=0 AND ");
                oSbSql.Append(" WFRH.SENT_TO= N'" + this.oTools.CompileSQL(sLoginName) + "' AND WR.OBJECT_TYPE ='TSK'");
                oSbSql.Append(" INNER JOIN  WBS_OBJECTS WO ON WO.TASK_ID=WR.OBJECT_ID");
                oSbSql.Append(" AND WO.OBJECT_TYPE=0 AND WO.LINK_TYPE=0)");
                saSql[0] = oSbSql.ToString();

                iRetVal = this.oTools.GetData(this.oTools.Native, saSql, ref oDsData, ref sErr);
                if (iRetVal == (int)ReturnCode.Success)
                {
                    if (oDsData != null && oDsData.Tables.Count > 0 && oDsData.Tables[0].Rows.Count > 0)
                    {
                        // The meaning is the reverse of the companion check: rows found gives
                        // Success here, while there it gives 0.
                        iRetVal = (int)ReturnCode.Success;
                    }
                    else
                    {
                        iRetVal = 0;
                    }
                }

            }
            catch (Exception ex)
            {
            }
            return iRetVal;
        }


        /// <summary>
        /// To Route Transmittal From TransmittalStage
        /// </summary>
        /// <param name="oDsTransmittal"></param>
        /// <param name="iRouteToNextStage"></param>
        /// <param name="rsErr"></param>
        /// <returns></returns>
        public int RouteFromTransmittalStage(DataSet oDsTransmittal, int iTransCategory, string sObjectIds, int iRouteToNextStage, ref string rsErr)
        {

            // Returns Success after the chosen release runs, and also when table 2 has no rows or
            // the category is neither Internal nor Final; any thrown error gives Failed with its
            // message in rsErr.
            int iRetVal = -1;
            int iRunId = -1;
            int iRoutingId = -1;
            int iSubId = -1;

            StringBuilder sbSql = new StringBuilder();
            string[] saSql;
            string sSql = string.Empty;
            DataSet oDsTemp = new DataSet();
            DataSet oDsData = new DataSet();
            DataSet oDsHelp = new DataSet();
            bool bIsChanged = false;
            DataRow[] drMails = null;
            DataRow row = null;
            int iSubStatus = -1;
            int iStageID = -1;
            int iCounter = 0;
            try
            {
                // Table 2 only gates whether any work is done; table 3 carries the routing rows
                // (RUN_ID, ROUTING_ID, ROUTING_SUB_ID, STAGE_ID), and tables 4 to 8 feed the
                // release input and help data.
                if (oDsTransmittal != null && oDsTransmittal.Tables.Count > 2 && oDsTransmittal.Tables[2].Rows.Count > 0)
                {
                    DataSet oDsInput = new DataSet();
                    string[] saContext = null;
                    string[] saSchema = null;
                    int iIsRobosAvailable;
                    Workflow.cWorkFlow oWorkFlow = new Workflow.cWorkFlow(ref this.oTools);
                    Nucleus_GateWay.cWorkFlow oGateWFClass = new Nucleus_GateWay.cWorkFlow(ref this.oTools);
                    NucleusEnumerators.ReturnCode_Nucleus eRetVal = NucleusEnumerators.ReturnCode_Nucleus.Failed;
                    Nucleus_GateWay.cUtilities objUtilities = new Nucleus_GateWay.cUtilities(ref this.oTools);
                    bool bIsCanceled = false;

                    // The value from ValidateWFBeforeExecution is replaced by Available on the
                    // next line, so every later Available check in this method passes.
                    iIsRobosAvailable = oGateWFClass.ValidateWFBeforeExecution();
                    //it has to be obtained before validation to get the error dataset for validation
                    iIsRobosAvailable = (int)Shared.NucleusEnumerators.Claim.ValidationStatus.Available;
                    if (iIsRobosAvailable == (int)Shared.NucleusEnumerators.Claim.ValidationStatus.Available)
                    {
                        //To initialise with the object's help dataset
                        eRetVal = objUtilities.CreateHelpDataSet(ref oDsHelp, ref rsErr);
                        if (eRetVal == NucleusEnumerators.ReturnCode_Nucleus.Failed)
                        {
                            throw new Exception("Failed to get schema.");
                        }
                    }
                    // The Internal and Final branches run the same add-or-reopen preparation;
                    // Internal then releases with TransmittalReleaseFromWorkSpace and merges
                    // stages, resources and mails, while Final uses TransmittalReleaseToClient and
                    // merges only the main rows.
                    if (iTransCategory == (int)Shared.Enumerators.TransmittalCategory.Internal) //2
                    {
                        // Schema for the preliminary ReleaseInternalTransmittal step; oDsInput
                        // receives its INPUT_MAIN and INPUT_RESOURCES tables, which are used to
                        // put the current user on each run's routing before the release.
                        eRetVal = oGateWFClass.GetSchema(Shared.NucleusEnumerators.WorkFlow.Operations.ReleaseInternalTransmittal, ref oDsInput, ref saContext);
                        if (eRetVal == NucleusEnumerators.ReturnCode_Nucleus.Failed)
                        {
                            throw new Exception(MsgManager.GetMessage("M_5988"));
                        }

                        // Builds one UNION ALL query with a SELECT per table-3 row, fetching the
                        // login's normal-route history rows for that run and routing; "*," is
                        // written once before the first SELECT. Example: two rows give "*,SELECT
                        // ... RUN_ID=10 ... UNION ALL SELECT ... RUN_ID=11 ...".
                        for (int i = 0; i < oDsTransmittal.Tables[3].Rows.Count; i++)
                        {
                            Int32.TryParse(oDsTransmittal.Tables[3].Rows[i]["RUN_ID"].ToString(), out iRunId);
                            Int32.TryParse(oDsTransmittal.Tables[3].Rows[i]["ROUTING_ID"].ToString(), out iRoutingId);
                            Int32.TryParse(oDsTransmittal.Tables[3].Rows[i]["ROUTING_SUB_ID"].ToString(), out iSubId);

                            if (sSql.Length == 0)
                            {
                                sSql = "*,";
                            }
                            else
                            {
                                sSql = sSql + " UNION ALL ";
                            }

                            sSql = sSql + "SELECT RUN_ID,ROUTING_ID,SENT_TO,ROUTING_SUB_ID,STATUS,SENT_TO_STAGE_ID FROM WF_RUN_ROUTING_HISTORY WHERE RUN_ID=" + iRunId.ToString() + " AND ROUTING_ID=" + iRoutingId.ToString() +
                                    " AND SENT_TO= N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "' AND ROUTE_SUB_TYPE=" + ((int)NucleusEnumerators.Routing.RouteType.Normal).ToString();

                        }

                        // The query runs only when table 3 produced at least one SELECT.
                        if (sSql.Length > 0)
                        {
                            sbSql.Append(sSql);
                            saSql = new string[1];
                            saSql[0] = sbSql.ToString();

                            iRetVal = this.oTools.GetData(this.oTools.Native, saSql, ref oDsData, ref rsErr);
                            if (iRetVal != (int)ReturnCode.Success)
                            {
                                throw new Exception(rsErr);
                            }
                        }

                        // For each routing row: with no history row for the user, the user is
                        // added as a resource at the row's STAGE_ID; with a row whose STATUS is
                        // not 0, that entry is reopened using its sub id and stage; a row with
                        // STATUS 0 needs nothing. iCounter numbers the pairs 1, 2, and so on, and
                        // PROCESS_ID ties each INPUT_MAIN row to its INPUT_RESOURCES row.
                        foreach (DataRow dr in oDsTransmittal.Tables[3].Rows)
                        {
                            Int32.TryParse(dr["RUN_ID"].ToString(), out iRunId);
                            Int32.TryParse(dr["ROUTING_ID"].ToString(), out iRoutingId);
                            Int32.TryParse(dr["STAGE_ID"].ToString(), out iStageID);

                            // Only the first matching history row decides whether the user is
                            // added or reopened.
                            drMails = oDsData.Tables[0].Select("RUN_ID=" + iRunId.ToString() + " AND ROUTING_ID=" + iRoutingId.ToString() + " AND SENT_TO= '" + this.oTools.LoginName + "'");

                            if (drMails.Length == 0)
                            {
                                iCounter = iCounter + 1;
                                row = oDsInput.Tables["INPUT_MAIN"].NewRow();
                                row["PROCESS_ID"] = iCounter;
                                row["RUN_ID"] = iRunId;
                                row["STAGE_ID"] = iStageID;
                                row["ROUTING_COMMENTS"] = "This user is added for transmittal release.";
                                oDsInput.Tables["INPUT_MAIN"].Rows.Add(row);
                                row = oDsInput.Tables["INPUT_RESOURCES"].NewRow();
                                row["PROCESS_ID"] = iCounter;
                                row["LOGIN_NAME"] = this.oTools.LoginName;
                                row["RESOURCE_TYPE"] = (int)NucleusEnumerators.ApplicationTypes.User;
                                row["ADD_UPDATE_DELETE_REOPEN"] = 0;
                                oDsInput.Tables["INPUT_RESOURCES"].Rows.Add(row);
                                // Changes are accepted after each pair so every row is committed
                                // before the dataset goes to WFProcess.
                                oDsInput.AcceptChanges();
                            }
                            else
                            {
                                Int32.TryParse(drMails[0]["STATUS"].ToString(), out iSubStatus);
                                Int32.TryParse(drMails[0]["ROUTING_SUB_ID"].ToString(), out iSubId);
                                Int32.TryParse(drMails[0]["SENT_TO_STAGE_ID"].ToString(), out iStageID);

                                if (iSubStatus != 0)
                                {
                                    iCounter = iCounter + 1;
                                    row = oDsInput.Tables["INPUT_MAIN"].NewRow();
                                    row["PROCESS_ID"] = iCounter;
                                    row["RUN_ID"] = iRunId;
                                    row["STAGE_ID"] = iStageID;
                                    row["ROUTING_COMMENTS"] = "This user is reopend for transmittal release.";
                                    oDsInput.Tables["INPUT_MAIN"].Rows.Add(row);
                                    row = oDsInput.Tables["INPUT_RESOURCES"].NewRow();
                                    row["PROCESS_ID"] = iCounter;
                                    row["ROUTING_SUB_ID"] = iSubId;
                                    row["LOGIN_NAME"] = this.oTools.LoginName;
                                    row["RESOURCE_TYPE"] = (int)NucleusEnumerators.ApplicationTypes.User;
                                    row["ADD_UPDATE_DELETE_REOPEN"] = (int)NucleusEnumerators.Routing.AddOrUpdateOptions.ReOpen;
                                    oDsInput.Tables["INPUT_RESOURCES"].Rows.Add(row);
                                    oDsInput.AcceptChanges();
                                }
                            }
                        }

                        // Only when some user was added or reopened: run the preliminary release,
                        // then read back the now in-process history rows to learn the sub id each
                        // run gave this user.
                        if (oDsInput.Tables["INPUT_MAIN"].Rows.Count > 0)
                        {
                            // The builder and string are cleared so the second query starts fresh
                            // with its own "*," prefix.
                            sbSql.Remove(0, sbSql.Length);
                            sSql = string.Empty;


                            eRetVal = NucleusEnumerators.ReturnCode_Nucleus.Failed;
                            // This result is not tested; the second query below throws "Failed to
                            // get routing details." if no in-process row comes back.
                            eRetVal = oGateWFClass.WFProcess(NucleusEnumerators.WorkFlow.Operations.ReleaseInternalTransmittal, ref oDsInput, ref saContext);


                            for (int i = 0; i < oDsTransmittal.Tables[3].Rows.Count; i++)
                            {
                                Int32.TryParse(oDsTransmittal.Tables[3].Rows[i]["RUN_ID"].ToString(), out iRunId);
                                Int32.TryParse(oDsTransmittal.Tables[3].Rows[i]["ROUTING_ID"].ToString(), out iRoutingId);
                                if (sSql.Length == 0)
                                {
                                    sSql = "*,";
                                }
                                else
                                {
                                    sSql = sSql + " UNION ALL ";
                                }
                                // Same per-row SELECT as before, narrowed to STATUS InProcess so
                                // only the active entry's sub id is read.
                                sSql = sSql + "SELECT RUN_ID,ROUTING_ID,SENT_TO,ROUTING_SUB_ID,STATUS,SENT_TO_STAGE_ID FROM WF_RUN_ROUTING_HISTORY WHERE RUN_ID=" + iRunId.ToString() + " AND ROUTING_ID=" + iRoutingId.ToString() +
                                        " AND SENT_TO= N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "' AND ROUTE_SUB_TYPE=" + ((int)NucleusEnumerators.Routing.RouteType.Normal).ToString() + " AND STATUS=" + ((int)NucleusEnumerators.Routing.RoutingStatus.InProcess).ToString();

                            }

                            if (sSql.Length > 0)
                            {
                                sbSql.Append(sSql);
                                saSql = new string[1];
                                saSql[0] = sbSql.ToString();
                                // The first query's result is dropped before the second query
                                // fills oDsData.
                                oDsData = null;
                                iRetVal = this.oTools.GetData(this.oTools.Native, saSql, ref oDsData, ref rsErr);
                                if (iRetVal != (int)ReturnCode.Success)
                                {
                                    throw new Exception(rsErr);
                                }
                            }

                            if (!(oDsData != null && oDsData.Tables.Count > 0 && oDsData.Tables[0].Rows.Count > 0))
                            {
                                throw new Exception("Failed to get routing details.");
                            }
                            // Writes the user's current sub id back into every table-3 row, 0
                            // where no in-process row matches, so the INPUT_MAIN merge below
                            // carries it.
                            foreach (DataRow dr in oDsTransmittal.Tables[3].Rows)
                            {
                                Int32.TryParse(dr["RUN_ID"].ToString(), out iRunId);
                                Int32.TryParse(dr["ROUTING_ID"].ToString(), out iRoutingId);
                                iSubId = 0;
                                drMails = oDsData.Tables[0].Select("RUN_ID=" + iRunId.ToString() + " AND ROUTING_ID=" + iRoutingId.ToString() + " AND SENT_TO= '" + this.oTools.LoginName + "'");
                                if (drMails.Length != 0)
                                {
                                    Int32.TryParse(drMails[0]["ROUTING_SUB_ID"].ToString(), out iSubId);
                                }
                                dr["ROUTING_SUB_ID"] = iSubId;
                            }
                            oDsTransmittal.AcceptChanges();
                        }
                        // These columns are dropped whether or not any add or reopen happened;
                        // DataTable.Merge would otherwise add them to INPUT_MAIN as new columns.
                        if (oDsTransmittal.Tables[3].Columns.Contains("STAGE_ID"))
                        {
                            oDsTransmittal.Tables[3].Columns.Remove("STAGE_ID");
                        }
                        if (oDsTransmittal.Tables[3].Columns.Contains("LOGIN_NAME"))
                        {
                            oDsTransmittal.Tables[3].Columns.Remove("LOGIN_NAME");
                        }
                        if (oDsTransmittal.Tables[3].Columns.Contains("STATUS"))
                        {
                            oDsTransmittal.Tables[3].Columns.Remove("STATUS");
                        }

                        // oDsInput is passed again, now for TransmittalReleaseFromWorkSpace; the
                        // INPUT_MAIN, INPUT_STAGES, INPUT_RESOURCES, INPUT_MAIL and INPUT_ROBOS
                        // tables named below must exist after this call.
                        eRetVal = oGateWFClass.GetSchema(Shared.NucleusEnumerators.WorkFlow.Operations.TransmittalReleaseFromWorkSpace, ref oDsInput, ref saSchema);
                        if (eRetVal == NucleusEnumerators.ReturnCode_Nucleus.Failed)
                        {
                            throw new Exception(MsgManager.GetMessage("M_5988"));
                        }
                        // The caller's tables map by position: 3 to INPUT_MAIN, 4 to INPUT_STAGES,
                        // 5 to INPUT_RESOURCES, 6 to INPUT_MAIL; empty or absent tables are
                        // skipped.
                        if (oDsTransmittal != null && oDsTransmittal.Tables.Count > 3 && oDsTransmittal.Tables[3].Rows.Count > 0)
                            oDsInput.Tables["INPUT_MAIN"].Merge(oDsTransmittal.Tables[3]);
                        if (oDsTransmittal != null && oDsTransmittal.Tables.Count > 4 && oDsTransmittal.Tables[4].Rows.Count > 0)
                            oDsInput.Tables["INPUT_STAGES"].Merge(oDsTransmittal.Tables[4]);
                        if (oDsTransmittal != null && oDsTransmittal.Tables.Count > 5 && oDsTransmittal.Tables[5].Rows.Count > 0)
                            oDsInput.Tables["INPUT_RESOURCES"].Merge(oDsTransmittal.Tables[5]);
                        if (oDsTransmittal != null && oDsTransmittal.Tables.Count > 6 && oDsTransmittal.Tables[6].Rows.Count > 0)
                            oDsInput.Tables["INPUT_MAIL"].Merge(oDsTransmittal.Tables[6]);


                        // Table 7 is copied into oDsTemp for IsRobosAvailable, which can add a
                        // ROBOS_IDS column; each row with ids adds its entries to INPUT_ROBOS
                        // under the row's PROCESS_ID through CollectRobosInput.
                        if (oDsTransmittal != null && oDsTransmittal.Tables.Count > 7 && oDsTransmittal.Tables[7].Rows.Count > 0)
                        {
                            oDsTemp.Tables.Add(oDsTransmittal.Tables[7].Copy());
                            eRetVal = oGateWFClass.IsRobosAvailable(ref oDsTemp, ref saSchema);
                            if (oDsTemp.Tables[0].Columns.Contains("ROBOS_IDS"))
                            {
                                DataRow[] drRows = oDsTemp.Tables[0].Select("ROBOS_IDS IS NOT NULL");
                                for (int iRow = 0; iRow < drRows.Length; iRow++)
                                {
                                    // The ids arrive comma-separated, for example "4,7" becomes
                                    // [4, 7]; any piece that is not an integer makes Convert
                                    // throw, and the method returns Failed.
                                    string[] saRobosIDs = drRows[iRow]["ROBOS_IDS"].ToString().Split(',');
                                    int[] iaRobosIDs = null;
                                    if (saRobosIDs.Length > 0)
                                    {
                                        iaRobosIDs = new int[saRobosIDs.Length];
                                        for (int iCount = 0; iCount < saRobosIDs.Length; iCount++)
                                        {
                                            iaRobosIDs[iCount] = Convert.ToInt32(saRobosIDs[iCount].ToString());
                                        }
                                    }
                                    DataTable otblInputRobos = oDsInput.Tables["INPUT_ROBOS"];
                                    //CollecRobostInput to the Ds                  
                                    oWorkFlow.CollectRobosInput(Convert.ToInt32(drRows[iRow]["OBJECT_ID"].ToString()), drRows[iRow]["OBJECT_TYPE"].ToString(), Convert.ToInt32(drRows[iRow]["STAGE_ID"].ToString()), iaRobosIDs, ref otblInputRobos, Convert.ToInt32(drRows[iRow]["PROCESS_ID"].ToString()));
                                    oDsInput.AcceptChanges();
                                }
                            }
                        }
                        // Because of the overwrite near the start this block always runs: help
                        // rows from table 8 are merged, the input is validated and the result
                        // window is shown.
                        if (iIsRobosAvailable == (int)Shared.NucleusEnumerators.Claim.ValidationStatus.Available)
                        {
                            if (oDsTransmittal != null && oDsTransmittal.Tables.Count > 8 && oDsTransmittal.Tables[8].Rows.Count > 0)
                            {
                                oDsHelp.Tables[0].Merge(oDsTransmittal.Tables[8]);
                            }

                            // The validation result is not tested; what happens next depends only
                            // on bIsCanceled from the help window.
                            eRetVal = oGateWFClass.ValidateWFProcess(NucleusEnumerators.WorkFlow.Operations.TransmittalReleaseFromWorkSpace, ref oDsInput, ref saSchema);
                            try
                            {
                                // When the window leaves bIsCanceled false the method returns here
                                // with iRetVal from the last query, and the release below runs
                                // only when it comes back true or the window throws, since that
                                // exception is swallowed.
                                objUtilities.ShowHelpWindow(ref oDsInput, oDsHelp, "Workflow validation status.", bIsChanged, ref bIsCanceled, true);
                                if (!bIsCanceled)
                                {
                                    return iRetVal;
                                }
                            }
                            catch
                            {

                            }
                        }
                        eRetVal = NucleusEnumerators.ReturnCode_Nucleus.Failed;
                        // The actual release; any result other than Success throws and the method
                        // returns Failed.
                        eRetVal = oGateWFClass.WFProcess(NucleusEnumerators.WorkFlow.Operations.TransmittalReleaseFromWorkSpace, ref oDsInput, ref saSchema);
                        if (eRetVal != NucleusEnumerators.ReturnCode_Nucleus.Success)
                        {
                            throw new Exception("Failed to release transmittal.");
                        }
                    }

                    // The Final branch repeats the Internal preparation step by step; only the
                    // schema, the merged tables and the release operation differ.
                    if (iTransCategory == (int)Shared.Enumerators.TransmittalCategory.Final) //3
                    {
                        // The preliminary add-or-reopen step also uses the
                        // ReleaseInternalTransmittal operation in this branch.
                        eRetVal = oGateWFClass.GetSchema(Shared.NucleusEnumerators.WorkFlow.Operations.ReleaseInternalTransmittal, ref oDsInput, ref saContext);
                        if (eRetVal == NucleusEnumerators.ReturnCode_Nucleus.Failed)
                        {
                            throw new Exception(MsgManager.GetMessage("M_5988"));
                        }

                        // Same UNION ALL history query as the Internal branch, one SELECT per
                        // table-3 row.
                        for (int i = 0; i < oDsTransmittal.Tables[3].Rows.Count; i++)
                        {
                            Int32.TryParse(oDsTransmittal.Tables[3].Rows[i]["RUN_ID"].ToString(), out iRunId);
                            Int32.TryParse(oDsTransmittal.Tables[3].Rows[i]["ROUTING_ID"].ToString(), out iRoutingId);
                            Int32.TryParse(oDsTransmittal.Tables[3].Rows[i]["ROUTING_SUB_ID"].ToString(), out iSubId);

                            if (sSql.Length == 0)
                            {
                                sSql = "*,";
                            }
                            else
                            {
                                sSql = sSql + " UNION ALL ";
                            }

                            sSql = sSql + "SELECT RUN_ID,ROUTING_ID,SENT_TO,ROUTING_SUB_ID,STATUS,SENT_TO_STAGE_ID FROM WF_RUN_ROUTING_HISTORY WHERE RUN_ID=" + iRunId.ToString() + " AND ROUTING_ID=" + iRoutingId.ToString() +
                                    " AND SENT_TO= N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "' AND ROUTE_SUB_TYPE=" + ((int)NucleusEnumerators.Routing.RouteType.Normal).ToString();

                        }

                        if (sSql.Length > 0)
                        {
                            sbSql.Append(sSql);
                            saSql = new string[1];
                            saSql[0] = sbSql.ToString();

                            iRetVal = this.oTools.GetData(this.oTools.Native, saSql, ref oDsData, ref rsErr);
                            if (iRetVal != (int)ReturnCode.Success)
                            {
                                throw new Exception(rsErr);
                            }
                        }

                        // Same add or reopen rules as in the Internal branch, sharing the
                        // PROCESS_ID counter.
                        foreach (DataRow dr in oDsTransmittal.Tables[3].Rows)
                        {
                            Int32.TryParse(dr["RUN_ID"].ToString(), out iRunId);
                            Int32.TryParse(dr["ROUTING_ID"].ToString(), out iRoutingId);
                            Int32.TryParse(dr["STAGE_ID"].ToString(), out iStageID);

                            drMails = oDsData.Tables[0].Select("RUN_ID=" + iRunId.ToString() + " AND ROUTING_ID=" + iRoutingId.ToString() + " AND SENT_TO= '" + this.oTools.LoginName + "'");

                            if (drMails.Length == 0)
                            {
                                iCounter = iCounter + 1;
                                row = oDsInput.Tables["INPUT_MAIN"].NewRow();
                                row["PROCESS_ID"] = iCounter;
                                row["RUN_ID"] = iRunId;
                                row["STAGE_ID"] = iStageID;
                                row["ROUTING_COMMENTS"] = "This user is added for transmittal release.";
                                oDsInput.Tables["INPUT_MAIN"].Rows.Add(row);
                                row = oDsInput.Tables["INPUT_RESOURCES"].NewRow();
                                row["PROCESS_ID"] = iCounter;
                                row["LOGIN_NAME"] = this.oTools.LoginName;
                                row["RESOURCE_TYPE"] = (int)NucleusEnumerators.ApplicationTypes.User;
                                row["ADD_UPDATE_DELETE_REOPEN"] = 0;
                                oDsInput.Tables["INPUT_RESOURCES"].Rows.Add(row);
                                oDsInput.AcceptChanges();
                            }
                            else
                            {
                                Int32.TryParse(drMails[0]["STATUS"].ToString(), out iSubStatus);
                                Int32.TryParse(drMails[0]["ROUTING_SUB_ID"].ToString(), out iSubId);
                                Int32.TryParse(drMails[0]["SENT_TO_STAGE_ID"].ToString(), out iStageID);

                                if (iSubStatus != 0)
                                {
                                    iCounter = iCounter + 1;
                                    row = oDsInput.Tables["INPUT_MAIN"].NewRow();
                                    row["PROCESS_ID"] = iCounter;
                                    row["RUN_ID"] = iRunId;
                                    row["STAGE_ID"] = iStageID;
                                    row["ROUTING_COMMENTS"] = "This user is reopend for transmittal release.";
                                    oDsInput.Tables["INPUT_MAIN"].Rows.Add(row);
                                    row = oDsInput.Tables["INPUT_RESOURCES"].NewRow();
                                    row["PROCESS_ID"] = iCounter;
                                    row["ROUTING_SUB_ID"] = iSubId;
                                    row["LOGIN_NAME"] = this.oTools.LoginName;
                                    row["RESOURCE_TYPE"] = (int)NucleusEnumerators.ApplicationTypes.User;
                                    row["ADD_UPDATE_DELETE_REOPEN"] = (int)NucleusEnumerators.Routing.AddOrUpdateOptions.ReOpen;
                                    oDsInput.Tables["INPUT_RESOURCES"].Rows.Add(row);
                                    oDsInput.AcceptChanges();
                                }
                            }
                        }

                        // Runs the preliminary release only when some user was added or reopened,
                        // then reads back the in-process sub ids.
                        if (oDsInput.Tables["INPUT_MAIN"].Rows.Count > 0)
                        {
                            sbSql.Remove(0, sbSql.Length);
                            sSql = string.Empty;


                            eRetVal = NucleusEnumerators.ReturnCode_Nucleus.Failed;
                            // As in the Internal branch, this result is not tested; the re-query
                            // below guards the step.
                            eRetVal = oGateWFClass.WFProcess(NucleusEnumerators.WorkFlow.Operations.ReleaseInternalTransmittal, ref oDsInput, ref saContext);


                            for (int i = 0; i < oDsTransmittal.Tables[3].Rows.Count; i++)
                            {
                                Int32.TryParse(oDsTransmittal.Tables[3].Rows[i]["RUN_ID"].ToString(), out iRunId);
                                Int32.TryParse(oDsTransmittal.Tables[3].Rows[i]["ROUTING_ID"].ToString(), out iRoutingId);
                                if (sSql.Length == 0)
                                {
                                    sSql = "*,";
                                }
                                else
                                {
                                    sSql = sSql + " UNION ALL ";
                                }
                                sSql = sSql + "SELECT RUN_ID,ROUTING_ID,SENT_TO,ROUTING_SUB_ID,STATUS,SENT_TO_STAGE_ID FROM WF_RUN_ROUTING_HISTORY WHERE RUN_ID=" + iRunId.ToString() + " AND ROUTING_ID=" + iRoutingId.ToString() +
                                        " AND SENT_TO= N'" + this.oTools.CompileSQL(this.oTools.LoginName) + "' AND ROUTE_SUB_TYPE=" + ((int)NucleusEnumerators.Routing.RouteType.Normal).ToString() + " AND STATUS=" + ((int)NucleusEnumerators.Routing.RoutingStatus.InProcess).ToString();

                            }

                            if (sSql.Length > 0)
                            {
                                sbSql.Append(sSql);
                                saSql = new string[1];
                                saSql[0] = sbSql.ToString();
                                oDsData = null;
                                iRetVal = this.oTools.GetData(this.oTools.Native, saSql, ref oDsData, ref rsErr);
                                if (iRetVal != (int)ReturnCode.Success)
                                {
                                    throw new Exception(rsErr);
                                }
                            }

                            if (!(oDsData != null && oDsData.Tables.Count > 0 && oDsData.Tables[0].Rows.Count > 0))
                            {
                                throw new Exception("Failed to get routing details.");
                            }
                            // Stores each run's in-process sub id, or 0, back into table 3 before
                            // it is merged.
                            foreach (DataRow dr in oDsTransmittal.Tables[3].Rows)
                            {
                                Int32.TryParse(dr["RUN_ID"].ToString(), out iRunId);
                                Int32.TryParse(dr["ROUTING_ID"].ToString(), out iRoutingId);
                                iSubId = 0;
                                drMails = oDsData.Tables[0].Select("RUN_ID=" + iRunId.ToString() + " AND ROUTING_ID=" + iRoutingId.ToString() + " AND SENT_TO= '" + this.oTools.LoginName + "'");
                                if (drMails.Length != 0)
                                {
                                    Int32.TryParse(drMails[0]["ROUTING_SUB_ID"].ToString(), out iSubId);
                                }
                                dr["ROUTING_SUB_ID"] = iSubId;
                            }
                            oDsTransmittal.AcceptChanges();
                        }
                        // Dropped for the same reason as in the Internal branch, so INPUT_MAIN
                        // gets no extra columns.
                        if (oDsTransmittal.Tables[3].Columns.Contains("STAGE_ID"))
                        {
                            oDsTransmittal.Tables[3].Columns.Remove("STAGE_ID");
                        }
                        if (oDsTransmittal.Tables[3].Columns.Contains("LOGIN_NAME"))
                        {
                            oDsTransmittal.Tables[3].Columns.Remove("LOGIN_NAME");
                        }
                        if (oDsTransmittal.Tables[3].Columns.Contains("STATUS"))
                        {
                            oDsTransmittal.Tables[3].Columns.Remove("STATUS");
                        }

                        // Release-to-client schema; unlike the Internal branch, only INPUT_MAIN
                        // and INPUT_ROBOS are filled from the caller's tables.
                        eRetVal = oGateWFClass.GetSchema(Shared.NucleusEnumerators.WorkFlow.Operations.TransmittalReleaseToClient, ref oDsInput, ref saSchema);
                        if (eRetVal == NucleusEnumerators.ReturnCode_Nucleus.Failed)
                        {
                            throw new Exception(MsgManager.GetMessage("M_5988"));
                        }
                        // Tables 4 to 6 are not merged for a final release, only table 3.
                        if (oDsTransmittal != null && oDsTransmittal.Tables.Count > 3 && oDsTransmittal.Tables[3].Rows.Count > 0)
                        {
                            oDsInput.Tables["INPUT_MAIN"].Merge(oDsTransmittal.Tables[3]);
                        }

                        // Same handling as the Internal branch: table 7 drives IsRobosAvailable
                        // and then CollectRobosInput for rows with ids.
                        if (oDsTransmittal != null && oDsTransmittal.Tables.Count > 7 && oDsTransmittal.Tables[7].Rows.Count > 0)
                        {
                            oDsTemp.Tables.Add(oDsTransmittal.Tables[7].Copy());
                            eRetVal = oGateWFClass.IsRobosAvailable(ref oDsTemp, ref saSchema);
                            if (oDsTemp.Tables[0].Columns.Contains("ROBOS_IDS"))
                            {
                                DataRow[] drRows = oDsTemp.Tables[0].Select("ROBOS_IDS IS NOT NULL");
                                for (int iRow = 0; iRow < drRows.Length; iRow++)
                                {
                                    string[] saRobosIDs = drRows[iRow]["ROBOS_IDS"].ToString().Split(',');
                                    int[] iaRobosIDs = null;
                                    if (saRobosIDs.Length > 0)
                                    {
                                        iaRobosIDs = new int[saRobosIDs.Length];
                                        for (int iCount = 0; iCount < saRobosIDs.Length; iCount++)
                                        {
                                            iaRobosIDs[iCount] = Convert.ToInt32(saRobosIDs[iCount].ToString());
                                        }
                                    }
                                    DataTable otblInputRobos = oDsInput.Tables["INPUT_ROBOS"];
                                    //CollecRobostInput to the Ds                  
                                    oWorkFlow.CollectRobosInput(Convert.ToInt32(drRows[iRow]["OBJECT_ID"].ToString()), drRows[iRow]["OBJECT_TYPE"].ToString(), Convert.ToInt32(drRows[iRow]["STAGE_ID"].ToString()), iaRobosIDs, ref otblInputRobos, Convert.ToInt32(drRows[iRow]["PROCESS_ID"].ToString()));
                                    oDsInput.AcceptChanges();
                                }
                            }
                        }
                        // Always runs, as in the Internal branch, so validation and the help
                        // window come before the release.
                        if (iIsRobosAvailable == (int)Shared.NucleusEnumerators.Claim.ValidationStatus.Available)
                        {
                            if (oDsTransmittal != null && oDsTransmittal.Tables.Count > 8 && oDsTransmittal.Tables[8].Rows.Count > 0)
                            {
                                oDsHelp.Tables[0].Merge(oDsTransmittal.Tables[8]);
                            }

                            eRetVal = oGateWFClass.ValidateWFProcess(NucleusEnumerators.WorkFlow.Operations.TransmittalReleaseToClient, ref oDsInput, ref saSchema);
                            try
                            {
                                // The same bIsCanceled rule applies: false returns early, and true
                                // or a swallowed exception goes on to the release.
                                objUtilities.ShowHelpWindow(ref oDsInput, oDsHelp, "Workflow validation status.", bIsChanged, ref bIsCanceled, true);
                                if (!bIsCanceled)
                                {
                                    return iRetVal;
                                }
                            }
                            catch
                            {

                            }
                        }
                        eRetVal = NucleusEnumerators.ReturnCode_Nucleus.Failed;
                        // A non-Success result throws, giving Failed with "Failed to release
                        // transmittal." in rsErr.
                        eRetVal = oGateWFClass.WFProcess(NucleusEnumerators.WorkFlow.Operations.TransmittalReleaseToClient, ref oDsInput, ref saSchema);
                        if (eRetVal != NucleusEnumerators.ReturnCode_Nucleus.Success)
                        {
                            throw new Exception("Failed to release transmittal.");
                        }
                    }
                }

                // Reached after a completed release or when no branch ran.
                iRetVal = (int)ReturnCode.Success;
            }
            catch (Exception ex)
            {
                // Unlike the other methods, this catch does not log; it only passes the message
                // back through rsErr.
                rsErr = ex.Message;
                iRetVal = (int)ReturnCode.Failed;
            }
            return iRetVal;
        }

        #region fileUpload

        public int fileUpload(ref int iFile_id, DataSet oDsData, bool bTransmittalReport, ref string sErr, NucleusEnumerators.Document.DocumentType eDocType)
        {
            Nucleus_GateWay.cDocument oCDocument;
            Nucleus_GateWay.cFileManager oCFileManager;
            Utilities.DocumentTools oDocTools = new Utilities.DocumentTools(ref this.oTools);
            // Holds gateway codes: Success, Failed or FatalError; it is returned as an int.
            int iRetVal = (int)NucleusEnumerators.ReturnCode_Nucleus.Failed;
            string sNuFilePath = string.Empty;
            string sOriginalFilePath = string.Empty;
            string sDestPath = string.Empty;
            int iBytes = 0;

            try
            {
                int iMasterFile = -1;

                // The general-transmittals master document type sends 0 to ManageFile; every other
                // type sends -1.
                if (eDocType == NucleusEnumerators.Document.DocumentType.DOCTYPE_GENERAL_TRANSMITTALS_MASTER) iMasterFile = 0;

                // Only row 0 of table 0 is read: ORIGINAL_F_NAME holds the local path, plus
                // TRANS_ID and, for attachments, DESCRIPTION.
                sOriginalFilePath = oDsData.Tables[0].Rows[0]["ORIGINAL_F_NAME"].ToString();
                // An id below 1 means the file is not stored yet: it is uploaded, then registered
                // with ManageFile, which sets iFile_id; a positive id skips straight to linking
                // the existing file.
                if (iFile_id < 1)
                {
                    oCFileManager = new Nucleus_GateWay.cFileManager(ref this.oTools);

                    // UploadFile fills the stored path and byte count; a result below 1 returns
                    // Failed with sErr as UploadFile left it.
                    if (oCFileManager.UploadFile(sOriginalFilePath, ref sNuFilePath, ref iBytes, ref sErr, -1) < 1)
                    {
                        sDestPath = sErr.ToString();
                        return (int)NucleusEnumerators.ReturnCode_Nucleus.Failed;
                    }

                    oCDocument = new Nucleus_GateWay.cDocument(ref this.oTools);
                    string sExtension = string.Empty;
                    if (sOriginalFilePath.Length > 0)
                    {
                        string sOriginalFileName = string.Empty;
                        string sRelPath = string.Empty;
                        // Only the extension from GetOriginalFileName is used; with an empty path
                        // it stays empty.
                        oDocTools.GetOriginalFileName(sOriginalFilePath, out sOriginalFileName, out sExtension, out sRelPath);
                    }

                    // Registers the uploaded file under its bare file name and sets iFile_id; any
                    // non-Success result returns Failed.
                    if (oCDocument.ManageFile(ref iFile_id, System.IO.Path.GetFileName(sOriginalFilePath), sNuFilePath,
                        sOriginalFilePath, iBytes, ref sErr, sExtension, eDocType, iMasterFile) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                    {
                        sDestPath = sErr.ToString();
                        return (int)NucleusEnumerators.ReturnCode_Nucleus.Failed;
                    }
                }

                int iResult = -1;
                string sContext = string.Empty;
                string sSchema = string.Empty;
                string sAction = string.Empty;
                System.Data.DataSet dsData = new System.Data.DataSet();
                System.Data.DataSet dsHelp = new System.Data.DataSet();
                DataRow row;
                //Transmittal Class : Step 1
                Nucleus_GateWay.cTransmittal oTransmittal = new Nucleus_GateWay.cTransmittal(ref this.oTools);
                NucleusEnumerators.ReturnCode_Nucleus eRetVal = NucleusEnumerators.ReturnCode_Nucleus.Failed;

                // A schema failure throws with the context text, which the catch copies into sErr
                // while the method returns Failed.
                if (oTransmittal.GetSchema(Shared.NucleusEnumerators.Transmittal.Operations.UploadAttachement, ref dsData, ref sContext) != NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    throw new Exception(sContext);
                }

                // One process row (PROCESS_ID 1) targets the transmittal; a transmittal report is
                // linked through TRANS_REPORT_FILE_ID with no attachment row, while any other file
                // is added as an attachment row with its description.
                row = dsData.Tables["INPUT_MAIN"].NewRow();
                row["PROCESS_ID"] = 1;
                row["TRANS_ID"] = oDsData.Tables[0].Rows[0]["TRANS_ID"].ToString();
                if (bTransmittalReport)
                {
                    row["TRANS_REPORT_FILE_ID"] = iFile_id;
                }

                dsData.Tables["INPUT_MAIN"].Rows.Add(row);
                dsData.AcceptChanges();
                // Setting Input Data

                if (!bTransmittalReport)
                {
                    row = dsData.Tables["INPUT_TRANS_ATTACHMENTS_ADD"].NewRow();
                    row["PROCESS_ID"] = 1;
                    row["FILE_ID"] = iFile_id;
                    row["DESCRIPTION"] = oDsData.Tables[0].Rows[0]["DESCRIPTION"].ToString();
                    dsData.Tables["INPUT_TRANS_ATTACHMENTS_ADD"].Rows.Add(row);
                    dsData.AcceptChanges();
                }


                //Process with Gateway : Step 4
                eRetVal = oTransmittal.TransmittalOperations(Shared.NucleusEnumerators.Transmittal.Operations.UploadAttachement, ref dsData, ref sContext);
                // Success is the only path that sets iRetVal to Success.
                if (eRetVal == NucleusEnumerators.ReturnCode_Nucleus.Success)
                {
                    sSchema = WMsg.MsgManager.GetMessage("M_6225");
                    Utilities.DocumentTools oDoc = new Utilities.DocumentTools(ref this.oTools);
                    oDoc = null;

                    //All went well, so return 1.
                    iRetVal = (int)NucleusEnumerators.ReturnCode_Nucleus.Success;

                }
                else
                {
                    Nucleus_GateWay.cUtilities oUtlGate = new Nucleus_GateWay.cUtilities(ref this.oTools);

                    // Failed with more than one row in table 1 shows those rows in an error window
                    // and returns Failed; FatalError with at least one row does the same under
                    // another title and returns FatalError; Failed with exactly one row falls to
                    // the context-message case below.
                    if (eRetVal == NucleusEnumerators.ReturnCode_Nucleus.Failed && dsData != null && dsData.Tables.Count > 1 && dsData.Tables[1].Rows.Count > 1)
                    {
                        dsHelp = new DataSet();
                        dsHelp.Merge(dsData.Tables[1]);
                        sAction = "File addition failed for the following transmittal";
                        // iRetVal is reused for CreateErrorTable's result; when that fails with
                        // text, the text is shown and that code is returned.
                        iRetVal = oUtlGate.CreateErrorTable(ref dsHelp, ref sErr);
                        if (iRetVal == (int)NucleusEnumerators.ReturnCode_Nucleus.Failed && sErr.Length > 0)
                        {
                            System.Windows.Forms.MessageBox.Show(sErr, this.oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            return iRetVal;
                        }
                        if (dsHelp != null && dsHelp.Tables.Count > 0 && dsHelp.Tables[0].Rows.Count > 0)
                        {
                            oUtlGate.ShowHelpWindow(dsHelp, sAction, 0, ref iResult);
                        }
                        return (int)NucleusEnumerators.ReturnCode_Nucleus.Failed;
                    }
                    else if (eRetVal == NucleusEnumerators.ReturnCode_Nucleus.FatalError && dsData != null && dsData.Tables.Count > 1 && dsData.Tables[1].Rows.Count > 0)
                    {
                        dsHelp = new DataSet();
                        dsHelp.Merge(dsData.Tables[1]);
                        sAction = "Reference operation status for the following transmittal.";
                        iRetVal = oUtlGate.CreateErrorTable(ref dsHelp, ref sErr);
                        if (iRetVal == (int)NucleusEnumerators.ReturnCode_Nucleus.Failed && sErr.Length > 0)
                        {
                            System.Windows.Forms.MessageBox.Show(sErr, this.oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                            return iRetVal;
                        }
                        if (dsHelp != null && dsHelp.Tables.Count > 0 && dsHelp.Tables[0].Rows.Count > 0)
                        {
                            oUtlGate.ShowHelpWindow(dsHelp, sAction, 0, ref iResult);
                        }
                        return (int)NucleusEnumerators.ReturnCode_Nucleus.FatalError;
                    }
                    else if (eRetVal == NucleusEnumerators.ReturnCode_Nucleus.Failed && sContext.Length > 0)
                    {
                        // Shows the gateway's context text; the method returns Failed.
                        System.Windows.Forms.MessageBox.Show(sContext, this.oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                        return iRetVal;
                    }
                }
            }
            catch (Exception ex)
            {
                // sErr gets the message, and iRetVal keeps its last value, normally Failed.
                sErr = ex.Message;
            }
            return iRetVal;
        }

        #endregion fileUpload

        #region Private Subs

        /// <summary>
        /// Shows the transmittal window inside the MDI container.
        /// </summary>
        private void ShowTransmittal(ref frmTransmittal oTrans)
        {
            try
            {
                // Shows a status message and the wait cursor, and resets both only when the form
                // has been shown without error.
                this.oTools.Msg("Initialising...");
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                // The cached form is reused unless it was never created or has been disposed.
                if (oTransmittal == null)
                {
                    oTransmittal = new frmTransmittal(ref this.oTools);
                }
                else if (oTransmittal.IsDisposed)
                {
                    oTransmittal = new frmTransmittal(ref this.oTools);
                }
                // The first open MDI container becomes the parent; with none open the form shows
                // as a top-level window.
                foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
                {
                    if (f.IsMdiContainer)
                    {
                        oTransmittal.MdiParent = f;
                        break;
                    }
                }
                oTransmittal.WindowState = System.Windows.Forms.FormWindowState.Normal;
                oTransmittal.TopMost = true;
                oTransmittal.Show();
                oTransmittal.BringToFront();

                // Hands the shown form back to GetTransWindow through the ref parameter.
                oTrans = oTransmittal;

                this.oTools.Msg();
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
            catch (Exception ex)
            {
                // On failure oTrans keeps its incoming value; GetTransWindow then dereferences it,
                // so a null ends in an exception there that is logged and rethrown.
                System.Windows.Forms.MessageBox.Show(ex.Message, MsgManager.GetMessage("M_7943"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                try
                {
                    this.oTools.ErrorLog(ex.ToString(), ex.Message, "", "cTrans", "Transmittal");
                }
                catch { }
            }
        }

        /// <summary>
        /// This method would throw error whenever something is wrong. 
        /// Check for NULL for the return value of out param 'oTrans'. If 'oTrans' is NULL then do not proceed as an error is already thrown.
        /// </summary>
        /// <param name="oTrans">out param - null in case of any error</param>
        /// <param name="bCreateTrans">TRUE - if TransWindow is to create a new transmittal bCreateTrans = FALSE - if TransWindow is to add to the selected transmittal.</param>
        /// <param name="iInternalOrFinal">Queue type that every object must have</param>
        private void GetTransWindow(ref frmTransmittal oTrans, bool bCreateTrans, DataSet oDsObjs, string sObjType, int iPrjId, int iInternalOrFinal)
        {
            bool bIsOpen = false;
            try
            {
                // Input checks run before any form is touched: project id, a non-empty table 0,
                // the object type code, then the queue type of every row.
                if (iPrjId < 1)
                {
                    throw new Exception(this.oTools.GetMessage("Project details given is not correct", 1901006));             // Project details given is not correct
                }

                if (!(oDsObjs != null && oDsObjs.Tables.Count >= 1 && oDsObjs.Tables[0].Rows.Count >= 1))
                {
                    throw new Exception(this.oTools.GetMessage("Please select at least one task or document", 1901007));   // Please select at least one task or document
                }
                if (!(sObjType == "DOC" || sObjType == "TSK"))
                {
                    throw new Exception(this.oTools.GetMessage("Only documents and tasks can use this function", 1901008));              // Only documents and tasks can use this function
                }
                foreach (DataRow oDr in oDsObjs.Tables[0].Rows)
                {
                    // Every row must carry the requested queue type, compared as trimmed text; for
                    // example QUEUE_TYPE "2" with iInternalOrFinal 3 throws, while " 3 " with 3
                    // passes.
                    if (oDr["QUEUE_TYPE"].ToString().Trim() != iInternalOrFinal.ToString().Trim())
                    {
                        throw new Exception(this.oTools.GetMessage("Please select documents for 'Release' or 'Final Release' not both together and try again.", 1901009));            //Trans Type Mismatch
                    }
                }

                //Checking whether frmTransWindow exists on the open forms.
                foreach (System.Windows.Forms.Form oFrm in System.Windows.Forms.Application.OpenForms)
                {
                    // Any open frmTransmittal is reused, even one this object did not create;
                    // ShowTransmittal runs only when none is open.
                    if (oFrm is frmTransmittal)
                    {
                        oTrans = (frmTransmittal)oFrm;
                        bIsOpen = true;
                        break;
                    }
                }

                if (!(bIsOpen))
                {
                    this.ShowTransmittal(ref oTrans);
                }
                oTrans.TopMost = true;
                oTrans.BringToFront();

                // A window already showing a transmittal blocks both creating and adding.
                if (!(oTrans.IsTransWindClear()))
                {
                    throw new Exception(this.oTools.GetMessage("Transmittal window is already open, Close that window and try again", 1901010));      // Transmittal window is already open, Close that window and try again.
                }

                //' Code for adding the documents and tasks
                if (!(bCreateTrans))
                {
                    // For adding, the form searches for transmittals of this project and category
                    // and lets the user pick one; a window still clear afterwards means nothing
                    // was chosen.
                    oTrans.SearchAndSelTrans(iPrjId, iInternalOrFinal);
                    if (oTrans.IsTransWindClear())
                    {
                        throw new Exception(this.oTools.GetMessage("Please select a transmittal to add the documents.", 1901011));      // Please select a transmittal to add the documents.
                    }
                }
            }
            catch (Exception exc)
            {
                try
                {
                    this.oTools.ErrorLog(exc.ToString(), exc.Message, "", "cTrans", "Transmittal");
                }
                catch { }
                // Rethrown as a new exception with the message only, which CreateNewTrans and
                // AddToTrans show to the user.
                throw new Exception(exc.Message);
            }
        }

        private int ShowObjsExcluded(ref ArrayList arlQueIdsAlreadyAdded, ref frmTransmittal oTrans, string sObjType, ref string rsErr)
        {
            int iRetVal = (int)ReturnCode.Success;
            // Numbering for the ROW_NUM column starts at 1.
            int iRowNum = 1;
            string[] saData = new string[1];
            string sQueIds = "";
            string sErrMsg = "";

            DataSet oDsExcObjs = new DataSet();
            try
            {
                string[] saObjsToExc;
                saObjsToExc = new string[arlQueIdsAlreadyAdded.Count];
                arlQueIdsAlreadyAdded.CopyTo(saObjsToExc);
                // The queue ids are turned into the text of the IN list below by
                // frmTransmittal.ArrayToString.
                sQueIds = frmTransmittal.ArrayToString(saObjsToExc);

                if (sObjType == "TSK")
                {
                    sErrMsg = "Documents of some of the tasks ";
                    // A task's display name is its own name, or "parent -> task" when it has a
                    // parent; for example parent "Design" with task "Piping" becomes "Design ->
                    // Piping".
                    saData[0] = "*,SELECT WBS_DETAILS.TASK_ID, "
                        + " CASE WHEN WBS_DETAILS.PARENT_ID IS NULL THEN TASK_NAME"
                        + " ELSE "
                        + " (SELECT TASK_NAME FROM WBS_DETAILS WBS_PARENT WHERE WBS_PARENT.TASK_ID = WBS_DETAILS.PARENT_ID) ";
                    // String concatenation uses + on SQL Server and || on any other database type.
                    if (this.oTools.DB_Type == Shared.Enumerators.ControlData.DatabaseType.SQLServer)
                        saData[0] += " + ' -> ' +  TASK_NAME END AS TASK_NAME, ";
                    else
                        saData[0] += " || ' -> ' ||  TASK_NAME END AS TASK_NAME, ";
                    saData[0] += " 0 AS ROW_NUM"
                        + " FROM WBS_DETAILS INNER JOIN "
                        + " TRANS_QUEUE TQ ON WBS_DETAILS.TASK_ID = TQ.OBJECT_ID "
                        + " WHERE (TQ.OBJECT_TYPE = 'TSK') "
                        + " AND (TQ.QUEUE_ID IN (" + sQueIds + "))";

                }
                else
                {
                    sErrMsg = "Some of the Documents ";
                    // For documents: number, description and revision value, joined through the
                    // queue rows of the excluded ids.
                    saData[0] = "*,SELECT DI.DOC_NO, DI.DOC_DESCRIPTION, DI.REV_NO_VALUE as USER_REV_NO, 0 AS ROW_NUM "
                        + " FROM TRANS_QUEUE TQ INNER JOIN"
                        + " DOC_INFO DI ON TQ.OBJECT_ID = DI.IDOC_ID "
                        + " WHERE (TQ.OBJECT_TYPE = 'DOC') "
                        + " AND (TQ.QUEUE_ID IN (" + sQueIds + "))";
                }
                iRetVal = oTools.GetData(oTools.Native, saData, ref oDsExcObjs, ref rsErr);
                if (iRetVal != (int)ReturnCode.Success)
                {
                    // A failed query returns GetData's code, and AddToTrans then shows its generic
                    // message.
                    return iRetVal;
                }
                // A successful query without any table is treated as a failure with its own
                // message.
                if (oDsExcObjs == null || oDsExcObjs.Tables.Count < 1)
                {
                    iRetVal = (int)ReturnCode.Failed;
                    rsErr = this.oTools.GetMessage(MsgManager.GetMessage("M_4267"), 1901012);
                    return iRetVal;
                }
                if (oDsExcObjs.Tables[0].Rows.Count > 0)
                {
                    // The query returns 0 for every ROW_NUM; it is renumbered 1 to n here before
                    // display.
                    foreach (DataRow oDr in oDsExcObjs.Tables[0].Rows)
                    {
                        oDr["ROW_NUM"] = iRowNum++;
                    }

                    // Asks whether to see the excluded list, with No as the default button; the
                    // grid opens only on Yes, with columns renamed to readable headers.
                    if (System.Windows.Forms.MessageBox.Show(sErrMsg + this.oTools.GetMessage(MsgManager.GetMessage("M_9"), 1901013, false), this.oTools.ApplicationName, System.Windows.Forms.MessageBoxButtons.YesNo,
                        System.Windows.Forms.MessageBoxIcon.Question,
                        System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
                    {
                        if (sObjType == "DOC")
                        {
                            oDsExcObjs.Tables[0].Columns["DOC_NO"].ColumnName = "Document number";
                            oDsExcObjs.Tables[0].Columns["DOC_DESCRIPTION"].ColumnName = "Document Decription";
                            oDsExcObjs.Tables[0].Columns["USER_REV_NO"].ColumnName = "Revision number";
                        }
                        else
                        {
                            oDsExcObjs.Tables[0].Columns["TASK_NAME"].ColumnName = "Task Name";
                            // The task id is removed so only the numbered task names are shown.
                            oDsExcObjs.Tables[0].Columns.Remove("TASK_ID");
                        }
                        oDsExcObjs.AcceptChanges();
                        //Show the excluded document in a gridview
                        Utilities.frmHelpGrid oFrmHelpGrid = new Utilities.frmHelpGrid(sErrMsg + " could not be added to transmittal...", oDsExcObjs, "ROW_NUM");
                        oFrmHelpGrid.ShowDialog();
                    }
                }
                // Success whether the user chose to see the list or not, and also when no matching
                // rows were found.
                iRetVal = (int)ReturnCode.Success;
            }
            catch (Exception ex)
            {
                try
                {
                    this.oTools.ErrorLog(ex.ToString(), ex.Message, "", "cTrans", "Transmittal");
                }
                catch { }
                iRetVal = (int)ReturnCode.Failed;
                rsErr = ex.Message;
            }
            return iRetVal;
        }

        #endregion Private Subs
    }
}
