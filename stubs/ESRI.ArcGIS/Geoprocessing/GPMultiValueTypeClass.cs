// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPMultiValueTypeClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPMultiValueTypeClass : GPDataTypeBase, IGPMultiValueType
    {
        public IGPDataType MemberDataType { get; set; }
        public override string Name => "GPMultiValue";

        public override IGPValue CreateValue(string text)
        {
            var value = new GPMultiValueClass { MemberDataType = MemberDataType };
            return value.SetAsText(text) == null ? value : null;
        }
    }
}
