/*
 * Matches IXtDataset member for member. Property set, workspace and spatial reference are bridge
 * types, and Extent is a general geometry bridge rather than an envelope.
 */
using System;
using Enums = SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtFeatureDatasetBridge {
        string BrowseName { get; set; }
        string Category { get; }
        string Name { get; }
        IXtPropertySetBridge PropertySet { get; }
        Enums.XtDatasetType Type { get; }
        IXtWorkspaceBridge Workspace { get; }
        IXtSpatialReferenceBridge SpatialReference { get; }
        IXtGeometryBridge Extent { get; }
    }
}
