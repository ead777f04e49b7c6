// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.FieldChecker): a plain interface written from the suite's calls; no GIS engine.
using System;
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.Geodatabase
{
    [ComImport, Guid("C2DD7A50-18AD-5918-B701-B64806945703"), CoClass(typeof(FieldCheckerClass))]
    public interface FieldChecker : IFieldChecker
    {
    }
}
