/*
 * Bridge-side layer contract. Beyond the IXtLayer members, it adds geometry type, Selectable,
 * total and selected feature counts, the selected features' extent and HasOID, but it lacks
 * IsMapLayer. Sub-layers, spatial reference and workspace are bridge types, while AsTable still
 * returns IXtTable and extents stay XtEnvelope.
 */
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Enums = SoldeVik.IxdaVan.Core.Enums;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtLayerBridge {
        string Name { get; set; }
        bool Valid { get;}
        bool Visible { get; set; }

        bool HasSubLayers { get;}
        IEnumerable<IXtLayerBridge> SubLayers { get; }

        XtLayerType LayerType { get; }

        object OriginalObject { get; }
        XtGeometryType GeometryType { get; }
        bool Selectable { get; }
        bool HasSelection { get;}
        int FeatureCount { get; }
        int SelectedFeatureCount { get; }
        double MaximumScale { get; set; }
        double MinimumScale { get; set; }
        XtEnvelope Extent { get; }
        XtEnvelope SelectedFeaturesExtent { get; }
        IXtSpatialReferenceBridge SpatialReference { get; }
        bool HasWorkspace { get; }
        IXtWorkspaceBridge Workspace { get; }
        IXtTable AsTable { get; }
        string DataSourcePath { get; }
        string DefinitionExpression { get; set; }
        XtEnvelope GetExtentByDefinitionExpression(string definitionExpression);
        int GetFeatureCountByDefinitionExpression(string definitionExpression);

        bool IsBasedOnRasterCatalog { get; }
        bool IsBasedOnSelection { get;}
        string DisplayFieldName { get; }

        bool HasOID { get; }
    }
}
