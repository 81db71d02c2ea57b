using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Shared;
using Nucleus_GateWay;

namespace CustomProperties
{
    /// <summary>
    /// Custom properties of an object: the properties defined for its type (CUSTOM_OBJ_TYPE_CLASS_LINK over
    /// CUSTOM_CHAR_MSTR) with the object's values (column FIELD_NAME of CUSTOM_TRANSMITTAL_CHAR_DETAILS for
    /// transmittals, CUSTOM_OBJECT_CHAR_DETAILS otherwise). Rows: CHAR_ID, CLASS_ID, CHAR_NAME, FIELD_NAME, DATA_TYPE,
    /// LOV_TYPE, IS_MANDATORY, DEFAULT_VALUE, CHAR_VALUE, LOV_IDs.
    /// </summary>
    public class Custom
    {
        private Tools oTools;

        public Custom(ref Tools roTools)
        {
            oTools = roTools;
        }

        public int LoadCustomCharValues(int iObjTypeId, int iObjectId, int iObjType, int iOrderId, ref DataSet roDs, int iMode, int iFlag, bool bReadOnly, ref string rsErr, bool bShow, bool bAdminEdit)
        {
            DataTable oDt = GateDb.Get(oTools, ref rsErr, "SELECT CCM.CHAR_ID, CL.CLASS_ID, CCM.CHAR_NAME, CCM.FIELD_NAME, CCM.DATA_TYPE, CCM.LOV_TYPE, CCM.IS_MANDATORY, CCM.DEFAULT_VALUE"
                + " FROM CUSTOM_OBJ_TYPE_CLASS_LINK CL INNER JOIN CUSTOM_CHAR_MSTR CCM ON CCM.CLASS_ID = CL.CLASS_ID WHERE CL.OBJ_TYPE = {0} AND CL.OBJ_TYPE_ID = {1} ORDER BY CCM.CHAR_ID", iObjType, iObjTypeId);
            if (oDt == null) return -1;
            oDt.Columns.Add("CHAR_VALUE", typeof(string));
            oDt.Columns.Add("LOV_IDs", typeof(string));
            string sTable = iObjType == (int)NucleusEnumerators.Nucleus_Objects.MOD_TRANS ? "CUSTOM_TRANSMITTAL_CHAR_DETAILS" : "CUSTOM_OBJECT_CHAR_DETAILS";
            DataTable oVal = iObjectId > 0 ? GateDb.Get(oTools, ref rsErr, "SELECT * FROM " + sTable + " WHERE OBJECT_ID = {0} AND OBJECT_TYPE = {1}", iObjectId, iObjType) : null;
            foreach (DataRow r in oDt.Rows)
            {
                string sField = r["FIELD_NAME"].ToString();
                r["CHAR_VALUE"] = oVal != null && oVal.Rows.Count > 0 && oVal.Columns.Contains(sField) ? oVal.Rows[0][sField].ToString() : (iObjectId > 0 ? string.Empty : r["DEFAULT_VALUE"].ToString());
            }
            oDt.AcceptChanges();
            roDs = new DataSet();
            roDs.Tables.Add(oDt);
            return 1;
        }

        /// <summary>Loads the properties and lets the user edit their values (CHAR_VALUE) in a window (stored for the object with bEdit); 1 after OK, 0 after Cancel.</summary>
        public int ShowCustomCharValues(int iObjTypeId, int iObjectId, int iObjType, int iOrderId, ref DataSet roDs, int iMode, int iFlag, bool bReadOnly, ref string rsErr, bool bEdit)
        {
            if (LoadCustomCharValues(iObjTypeId, iObjectId, iObjType, iOrderId, ref roDs, iMode, iFlag, bReadOnly, ref rsErr, true, false) != 1) return -1;
            DataTable oDt = roDs.Tables[0];
            if (oDt.Rows.Count == 0) return 1; // a type without custom properties has nothing to enter
            using (Form f = new Form { Text = "Custom Properties", Width = 600, Height = 400, StartPosition = FormStartPosition.CenterParent })
            {
                DataGridView g = new DataGridView { Dock = DockStyle.Fill, DataSource = oDt, AllowUserToAddRows = false, ReadOnly = bReadOnly };
                Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                f.Controls.Add(g);
                f.Controls.Add(ok);
                f.AcceptButton = ok;
                f.Load += (s, e) => { foreach (DataGridViewColumn c in g.Columns) c.ReadOnly = c.DataPropertyName != "CHAR_VALUE"; };
                if (f.ShowDialog() != DialogResult.OK) return 0;
                g.EndEdit();
            }
            DataRow oMissing = oDt.Rows.Cast<DataRow>().FirstOrDefault(r => GateDb.I(r["IS_MANDATORY"]) == 1 && r["CHAR_VALUE"].ToString().Trim().Length == 0);
            if (oMissing != null) { rsErr = "A value is required for " + oMissing["CHAR_NAME"] + "."; return -1; }
            if (!bEdit || iObjectId <= 0) return 1;
            // bEdit: the values are stored for the object at once (one row per object, a column per property).
            string sTable = iObjType == (int)NucleusEnumerators.Nucleus_Objects.MOD_TRANS ? "CUSTOM_TRANSMITTAL_CHAR_DETAILS" : "CUSTOM_OBJECT_CHAR_DETAILS";
            var lsSql = new System.Collections.Generic.List<GateDb.Stmt> { GateDb.Q("DELETE FROM " + sTable + " WHERE OBJECT_ID = {0} AND OBJECT_TYPE = {1}", iObjectId, iObjType),
                GateDb.Q("INSERT INTO " + sTable + " (OBJECT_ID, OBJECT_TYPE) VALUES ({0},{1})", iObjectId, iObjType) };
            foreach (DataRow r in oDt.Rows)
                lsSql.Add(GateDb.Q("UPDATE " + sTable + " SET " + r["FIELD_NAME"] + " = {0} WHERE OBJECT_ID = {1} AND OBJECT_TYPE = {2}", GateDb.N(r["CHAR_VALUE"]), iObjectId, iObjType));
            return GateDb.Exec(oTools, lsSql, ref rsErr);
        }
    }
}
