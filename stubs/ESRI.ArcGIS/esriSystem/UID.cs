// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.UID): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.esriSystem
{
    [ComImport, Guid("78FF7FA1-FB2F-11D1-94A2-080009EEBECB"), CoClass(typeof(UIDClass))]
    public interface UID : IUID
    {
        bool Compare(UID otherID);
        int SubType { get; set; }
        object Value { get; set; }
    }
}
