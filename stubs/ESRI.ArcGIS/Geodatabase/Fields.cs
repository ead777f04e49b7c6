// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.Fields): a plain interface written from the suite's calls; no GIS engine.
using System;
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.Geodatabase
{
    [ComImport, Guid("54A2A8A5-A4C9-5D3E-AFAF-88E4656924CB"), CoClass(typeof(FieldsClass))]
    public interface Fields : IFields
    {
    }
}
