// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPTableViewTypeClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geoprocessing
{
    /// <summary>
    /// No tables are opened here: a text makes no table view, and the type offers no catalog filters.
    /// </summary>
    public class GPTableViewTypeClass : GPDataTypeBase, IClone, IGxFilterInfo, IGPTableViewType, GPTableViewType
    {
        public override string Name => "GPTableView";
        public override IGPValue CreateValue(string text) => null;
        public IArray OpenGxObjectFilters => new ArrayClass();
        public IArray SaveGxObjectFilters => new ArrayClass();
        public void Assign(IClone src) { }
        public IClone Clone() => new GPTableViewTypeClass();
        public bool IsEqual(IClone other) => other is GPTableViewTypeClass;
        public bool IsIdentical(IClone other) => ReferenceEquals(this, other);
    }
}
