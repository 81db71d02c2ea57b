using System;
using System.Data;
using System.Linq;
using Shared;
using Nucleus_GateWay;

namespace Search
{
    /// <summary>
    /// Pickers of the transmittal and submittal windows: each lists the candidates in a dialog with a filter box and
    /// returns the picked rows in the first table of the DataSet (1 when rows were picked, 0 when the user cancelled,
    /// -1 on error with rsErr).
    /// </summary>
    public class CommomSearch
    {
        public bool CalledFromTransmittal, CalledFromTransmittal_Project_click, CalledFromTransmittal_WS_CRTRNS, HasDocument;
        public bool bShowIntermediateUI = true, bCalledFromLCSSelectionForUpdation;
        public int iTransOrder = -1, iTransCategory = -1;
        public string sTransCode = string.Empty;
        /// <summary>Addresses of non-users picked with the users (LOGIN_NAME, EXT_MAIL_ID, CC).</summary>
        public DataSet oDsExternalRes = new DataSet();
        private Tools oTools;

        public CommomSearch(ref Tools roTools)
        {
            oTools = roTools;
            oDsExternalRes.Tables.Add(GateDb.T("EXTERNAL_RESOURCES", "LOGIN_NAME,EXT_MAIL_ID,CC"));
        }

        /// <summary>Transmittal types of the category (iTransCategory when set); without the window when bShowIntermediateUI is off.</summary>
        public int Get_TransType(ref DataSet roDs, ref string rsErr)
        {
            return Get_TransType(string.Empty, ref roDs, ref rsErr);
        }

        /// <summary>
        /// Transmittal types with the projects (ORDER_TRANSMITTAL_TYPES) and life-cycle statuses (ORDER_LCS) they are set up
        /// for, of project sOrderId, or of all projects (and types of none) when sOrderId is not a project: a row picks all three.
        /// Without the intermediate window (bShowIntermediateUI off) the row found is returned, of sTransCode when set, and
        /// none when several are found (the type is not picked for the user).
        /// </summary>
        public int Get_TransType(string sOrderId, ref DataSet roDs, ref string rsErr)
        {
            DataTable oDt = GateDb.Get(oTools, ref rsErr, "SELECT DISTINCT TTM.*, OM.ORDER_ID, OM.ORDER_NO, OL.STATUS_CODE, COALESCE(OL.STATUS_DESC, LSM.STATUS_DESC) AS STATUS_DESC, LSM.STATUS_TYPE"
                + " FROM TRANSMITTAL_TYPE_MSTR TTM LEFT JOIN ORDER_TRANSMITTAL_TYPES OTT ON OTT.TRANS_TYPE_CODE = TTM.TRANS_CODE LEFT JOIN ORDER_MASTER OM ON OM.ORDER_ID = OTT.ORDER_ID"
                + " LEFT JOIN ORDER_LCS OL ON OL.ORDER_ID = OTT.ORDER_ID AND OL.TRANS_TYPE_CODE = OTT.TRANS_TYPE_CODE LEFT JOIN LIFECYCLE_STATUS_MASTER LSM ON LSM.STATUS_CODE = OL.STATUS_CODE"
                + " WHERE ({0} <= 0 OR OTT.ORDER_ID = {0}) AND ({1} <= 0 OR TTM.CATEGORY = {1}) ORDER BY TTM.TRANS_CODE, OM.ORDER_NO, OL.STATUS_CODE", GateDb.I(sOrderId), iTransCategory);
            if (!bShowIntermediateUI && oDt != null)
            {
                DataTable oOne = oDt.Clone();
                DataRow[] oRows = oDt.Select(sTransCode.Length > 0 ? "TRANS_CODE = '" + sTransCode.Replace("'", "''") + "'" : string.Empty);
                if (oRows.Length == 1) oOne.ImportRow(oRows[0]);
                return Result(oOne, ref roDs);
            }
            return Pick("Transmittal Types", oDt, false, ref roDs);
        }

        /// <summary>Transmittals (TRANS_ID, TRANS_REF_NO, TRANS_DESC, status, dates).</summary>
        public int Get_Transmittal(ref DataSet roDs, object oFilter, ref string rsErr)
        {
            DataTable oDt = GateDb.Get(oTools, ref rsErr, "SELECT TM.TRANS_ID, TM.TRANS_REF_NO, TM.TRANS_DESC, TM.TRANS_TYPE_CODE, OM.ORDER_NO,"
                + " CASE TM.TRANS_STATUS WHEN 0 THEN 'CREATED' WHEN 1 THEN 'RELEASED' WHEN 2 THEN 'ACKNOWLEDGED' ELSE '' END AS STATUS, TM.CREATED_BY, TM.CREATED_ON, TM.RELEASED_ON"
                + " FROM TRANSMITTAL_MST TM LEFT JOIN ORDER_MASTER OM ON OM.ORDER_ID = TM.PROJECT_ID ORDER BY TM.TRANS_ID DESC");
            return Pick("Transmittals", oDt, false, ref roDs);
        }

        /// <summary>Active users (LOGIN_NAME, USER_NAME), several at a time.</summary>
        public int Get_SelectUsers(ref DataSet roDs, ref string rsErr, bool bSingle, object oFilter = null)
        {
            DataTable oDt = GateDb.Get(oTools, ref rsErr, "SELECT LOGIN_NAME, USER_NAME, EXT_MAIL_ID FROM USER_MSTR WHERE COALESCE(USERDISABLED,0) = 0 ORDER BY LOGIN_NAME");
            return Pick("Users", oDt, !bSingle, ref roDs);
        }

        /// <summary>Users of the project team (ORDER_RES_GROUP) of sOrderId, several at a time.</summary>
        public int Get_SelectProjectTeam(string sOrderId, ref DataSet roDs, ref string rsErr, bool bWithoutAdmin)
        {
            DataTable oDt = GateDb.Get(oTools, ref rsErr, "SELECT DISTINCT UM.LOGIN_NAME, UM.USER_NAME, UM.EXT_MAIL_ID FROM ORDER_RES_GROUP ORG INNER JOIN USER_MSTR UM ON UM.LOGIN_NAME = ORG.LOGIN_NAME"
                + " WHERE ORG.ORDER_ID = {0} AND COALESCE(UM.USERDISABLED,0) = 0 AND ({1} = 0 OR UM.LOGIN_NAME <> 'admin') ORDER BY UM.LOGIN_NAME", GateDb.I(sOrderId), bWithoutAdmin);
            return Pick("Project Team", oDt, true, ref roDs);
        }

        /// <summary>Projects (ORDER_ID, ORDER_NO, ORDER_DESCRIPTION).</summary>
        public int Get_Order(ref DataSet roDs, bool bSingle, ref string rsErr, string sFilter, bool bAll)
        {
            DataTable oDt = GateDb.Get(oTools, ref rsErr, "SELECT ORDER_ID, ORDER_NO, ORDER_DESCRIPTION FROM ORDER_MASTER ORDER BY ORDER_NO");
            return Pick("Projects", oDt, !bSingle, ref roDs);
        }

        /// <summary>Document types of submittal files (SUBMITTAL_DOC_TYPE_MSTR: DOC_TYPE_ID, DOC_TYPE).</summary>
        public int Get_SubmittalDocType(ref DataSet roDs, ref string rsErr)
        {
            DataTable oDt = GateDb.Get(oTools, ref rsErr, "SELECT DOC_TYPE_ID, DOC_TYPE FROM SUBMITTAL_DOC_TYPE_MSTR ORDER BY DOC_TYPE");
            return Pick("Submittal Document Types", oDt, false, ref roDs);
        }

        private static int Pick(string sCaption, DataTable oDt, bool bMulti, ref DataSet roDs)
        {
            if (oDt == null) return -1;
            return Result(GridDialog.Pick(sCaption, oDt, bMulti), ref roDs);
        }

        private static int Result(DataTable oPicked, ref DataSet roDs)
        {
            if (oPicked == null) return 0;
            roDs = new DataSet();
            roDs.Tables.Add(oPicked);
            return oPicked.Rows.Count > 0 ? 1 : 0;
        }
    }
}
