// Stand-in for the host's API (ESRI.ArcGIS.ADF.CATIDs.GPFunctionFactories): a plain interface or class written from the suite's and the start's calls; no GIS engine.: the component category keeps the class keys registered in it; the start reads them.
using System.Collections.Generic;

namespace ESRI.ArcGIS.ADF.CATIDs
{
    public static class GPFunctionFactories
    {
        public static readonly List<string> Keys = new List<string>();

        public static void Register(string regKey)
        {
            if (!Keys.Contains(regKey)) Keys.Add(regKey);
        }

        public static void Unregister(string regKey) => Keys.Remove(regKey);
    }
}
