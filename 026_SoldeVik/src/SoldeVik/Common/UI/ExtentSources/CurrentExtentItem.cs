/*
 * Exposes the map's current visible extent as an extent source. It is valid only when a map was
 * given, and the extent and coordinate system are read from the map on each request rather than
 * stored.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.UI.ExtentSources.Base;
using SoldeVik.IxdaVan.UI.WinFormsControls.SmartComboBox;
using IxdaVan;

namespace SoldeVik.Common.UI.ExtentSources
{
    public sealed class CurrentExtentItem : ExtentSourceItem
    {
        private readonly IMap m_map;

        public CurrentExtentItem(IMap map)
        {
            m_map = map;
        }

        public override bool Valid => m_map != null;

        public override SymbolStyle SourceType => SymbolStyle.CurrentView;

        public override ISpatialReference CoordinateSystem => m_map.SpatialReference;

        public override string ToString() {return Resources.LocalizedString31;}

        /// <summary>
        /// The map is cast to IActiveView, so the map passed in must also implement that interface.
        /// </summary>
        protected override IEnvelope GetExtent() {return ((IActiveView)m_map).Extent;}
    }
}
