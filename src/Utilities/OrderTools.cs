using System.Data;
using Shared;

namespace Utilities
{
    /// <summary>Projects (orders).</summary>
    public class OrderTools
    {
        private readonly Tools oTools;

        public OrderTools(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>The ORDER_MASTER row of an order (roDs table 0; no row when it does not exist). 1, or -1 with the error.</summary>
        public int Get_Order_Details(int iOrderId, ref DataSet roDs, ref string rsErr)
        {
            return oTools.GetDataP("SELECT * FROM ORDER_MASTER WHERE ORDER_ID = @p0", ref roDs, ref rsErr, iOrderId);
        }
    }
}
