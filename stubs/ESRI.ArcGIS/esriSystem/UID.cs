// Stand-in for the host's API (ESRI.ArcGIS.esriSystem.UID): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.esriSystem
{
    // Made with new UID(), as the host's type library lets callers do: the class behind it is UIDClass.
    [ComImport, Guid("6D9C5E8A-2B7F-4C1E-9A35-0F1B2C3D4E5F"), CoClass(typeof(UIDClass))]
    public interface UID
    {
        int SubType { get; set; }
        object Value { get; set; }
    }
}
