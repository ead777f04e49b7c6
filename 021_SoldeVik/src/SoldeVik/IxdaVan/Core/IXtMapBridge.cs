/*
 * Bridge-side map contract matching IXtMap, minus TocItems. Layers, tables, spatial references and
 * the drawing arguments are bridge types. AddLayer and RemoveLayer still take IXtLayer rather than
 * a layer bridge, and extents stay XtEnvelope.
 */
using System.Collections.Generic;
using SoldeVik.Utils;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtMapBridge {
        string Name { get; set; }
        string Description { get; }
        IEnumerable<IXtLayerBridge> Layers { get; }
        IEnumerable<IXtStandaloneTableBridge> StandaloneTables { get; }
        IEnumerable<IXtLayerBridge> GraphicsLayers { get; }
        IEnumerable<IXtSpatialReferenceBridge> LayerSpatialReferences { get; }

        /// <summary>
        /// Takes three bridge objects: the geometry, its fill and its outline.
        /// </summary>
        void Draw(IXtGeometryBridge geometryBridge, IXtFillBridge fillBridge, IXtOutlineBridge outlineBridge);
        void ClearDrawings();
        void AddLayer(IXtLayer xtLayer);
        void AddTable(IXtTableBridge xtTable);
        void AddStandaloneTable(IXtStandaloneTableBridge xtTable);
        void RemoveLayer(IXtLayer layer);
        /// <summary>
        /// As in IXtMap, dx and dy default to 1.
        /// </summary>
        void ZoomTo(IXtGeometryBridge geometryBridge, double dx = 1, double dy = 1);
        void PanTo(IXtGeometryBridge geometryBridge);

        XtEnvelope FullExtent { get; }
        XtEnvelope CurrentExtent { get; }
        XtEnvelope GraphicsExtent { get; }
        XtEnvelope SelectedGraphicsExtent { get; }

        object OriginalObject { get; }
        IXtSpatialReferenceBridge SpatialReference { get; }
        SoldeVik.Utils.AL.Units MapUnits { get; }
        SoldeVik.Utils.AL.Units DistanceUnits { get; }
        bool HasGraphics { get; }
        bool HasSelectedGraphics { get; }
        double MapScale { get; }
    }
}
