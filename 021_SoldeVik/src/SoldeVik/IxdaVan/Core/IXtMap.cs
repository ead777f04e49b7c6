/*
 * Map contract with several content lists: TocItems, layers, standalone tables, graphics layers
 * and layer spatial references. It supports drawing a geometry with a fill and an outline,
 * clearing drawings, adding and removing content, and zooming or panning to a geometry. Extents,
 * spatial reference, units, scale and graphics flags are read-only.
 */
using System.Collections.Generic;
using SoldeVik.Utils;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtMap {
        string Name { get; set; }
        string Description { get; }
        IEnumerable<IXtTocItem> TocItems { get; }
        IEnumerable<IXtLayer> Layers { get; }
        IEnumerable<IXtStandaloneTable> StandaloneTables { get; }
        IEnumerable<IXtLayer> GraphicsLayers { get; }
        IEnumerable<IXtSpatialReference> LayerSpatialReferences { get; }

        void Draw(IXtGeometry geometry, XtFill fill, XtOutline outline);
        void ClearDrawings();
        void AddLayer(IXtLayer xtlayer);
        void AddTable(IXtTable xtTable);
        void AddStandaloneTable(IXtStandaloneTable xtTable);
        void RemoveLayer(IXtLayer layer);
        /// <summary>
        /// dx and dy are optional; ZoomTo(geometry) passes 1 for both.
        /// </summary>
        void ZoomTo(IXtGeometry geometry, double dx = 1, double dy = 1);
        void PanTo(IXtGeometry geometry);

        XtEnvelope FullExtent { get; }
        XtEnvelope CurrentExtent { get; }
        XtEnvelope GraphicsExtent { get; }
        XtEnvelope SelectedGraphicsExtent { get; }

        object OriginalObject { get; }
        IXtSpatialReference SpatialReference { get; }
        /// <summary>
        /// Map units and distance units share the SoldeVik.Utils.AL.Units type.
        /// </summary>
        SoldeVik.Utils.AL.Units MapUnits { get; }
        SoldeVik.Utils.AL.Units DistanceUnits { get; }
        bool HasGraphics { get; }
        bool HasSelectedGraphics { get; }
        double MapScale { get; }
    }
}
