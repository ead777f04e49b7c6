/*
 * Layer contract covering name, visibility, validity, scale range, extent, spatial reference,
 * workspace, sub-layers and a table view through AsTable. It also reports selection,
 * raster-catalog and selection-based flags and the display field name. DefinitionExpression is
 * settable, while the two GetByDefinitionExpression methods take an expression as an argument.
 */
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Enums = SoldeVik.IxdaVan.Core.Enums;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtLayer {
        string Name { get; set; }
        bool Visible { get; set; }
        bool Valid { get;}

        object OriginalObject { get; }

        bool HasSubLayers { get; }
        IEnumerable<IXtLayer> SubLayers { get; }

        XtLayerType LayerType { get; }
        bool HasSelection { get;}
        double MaximumScale { get; set; }
        double MinimumScale { get; set; }

        bool IsMapLayer { get;}
        XtEnvelope Extent { get; }
        IXtSpatialReference SpatialReference { get; }
        /// <summary>
        /// HasWorkspace sits beside Workspace, so callers can check it before reading the
        /// workspace.
        /// </summary>
        bool HasWorkspace { get; }
        IXtWorkspace Workspace { get; }

        IXtTable AsTable { get; }

        string DataSourcePath { get; }
        string DefinitionExpression { get; set; }

        XtEnvelope GetExtentByDefinitionExpression(string definitionExpression);
        int GetFeatureCountByDefinitionExpression(string definitionExpression);

        bool IsBasedOnRasterCatalog { get; }
        bool IsBasedOnSelection { get; }

        string DisplayFieldName { get; }
    }
}
