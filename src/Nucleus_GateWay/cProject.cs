using System.Data;
using Tools = Shared.Tools;
using RC = Shared.NucleusEnumerators.ReturnCode_Nucleus;

namespace Nucleus_GateWay
{
    /// <summary>Project (order) data of the gateway.</summary>
    public class cProject
    {
        private Tools oTools;

        public cProject(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>
        /// Life cycle statuses of a project (ORDER_LCS over LIFECYCLE_STATUS_MASTER) with their revision series;
        /// oGroup narrows them to one status code when given.
        /// </summary>
        public RC GetGroupWiseLCSForProject(int iOrderId, object oGroup, ref DataSet roDs, ref string rsErr)
        {
            string sCode = oGroup == null ? null : oGroup.ToString();
            DataTable oDt = GateDb.Get(oTools, ref rsErr, "SELECT LSM.STATUS_CODE, COALESCE(OL.STATUS_DESC, LSM.STATUS_DESC) AS STATUS_DESC, COALESCE(OL.REV_SERIES_ID, LSM.REV_SERIES_ID) AS REV_SERIES_ID,"
                + " COALESCE(OL.USE_EXISTING_REV_SERIES, LSM.USE_EXT_REV_SERIES) AS USE_EXT_REV_SERIES FROM LIFECYCLE_STATUS_MASTER LSM"
                + " LEFT JOIN ORDER_LCS OL ON OL.STATUS_CODE = LSM.STATUS_CODE AND OL.ORDER_ID = {0} WHERE (LSM.STATUS_CODE = {1} OR {1} IS NULL) ORDER BY LSM.STATUS_CODE", iOrderId, sCode);
            if (oDt == null) return RC.Failure;
            roDs = new DataSet();
            roDs.Tables.Add(oDt);
            return RC.Success;
        }
    }
}
