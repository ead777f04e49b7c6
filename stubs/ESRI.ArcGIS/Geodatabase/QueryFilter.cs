// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.QueryFilter): a plain interface written from the suite's calls; no GIS engine.
using System;
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.Geodatabase
{
    [ComImport, Guid("FC1BFE18-7819-50E1-9FCD-4A4DF749AABC"), CoClass(typeof(QueryFilterClass))]
    public interface QueryFilter : IQueryFilter
    {
    }
}
