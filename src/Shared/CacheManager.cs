using System;
using System.Collections.Generic;
using System.Data;

namespace Shared
{
    /// <summary>Lookup tables read once per session and kept in memory.</summary>
    public class CacheManager
    {
        private static readonly Dictionary<string, DataSet> oCache = new Dictionary<string, DataSet>();
        private readonly Tools oTools;

        public CacheManager(ref Tools roTools)
        {
            oTools = roTools;
        }

        /// <summary>A copy of the rows of the lookup table sName (a table name), in the order of its first column; 1, or -1 with the error.</summary>
        public int GetFromCache(string sName, ref DataSet roDs, ref string rsErr)
        {
            lock (oCache)
            {
                DataSet oDs;
                if (!oCache.TryGetValue(sName, out oDs))
                {
                    oDs = new DataSet();
                    if (oTools.GetData(oTools.Native, new string[] { "*,SELECT * FROM " + sName + " ORDER BY 1" }, ref oDs, ref rsErr) != 1) return -1;
                    oCache[sName] = oDs;
                }
                roDs = oDs.Copy();
                return 1;
            }
        }
    }
}
