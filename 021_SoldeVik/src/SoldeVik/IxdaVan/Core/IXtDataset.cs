/*
 * Describes a dataset by name, browse name, category, type, workspace, spatial reference and
 * extent. Only BrowseName can be set.
 */
using System;
using Enums = SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtDataset
    {
        string BrowseName { get; set; }
        string Category { get; }
        string Name { get; }
		IXtPropertySet PropertySet { get; }
        Enums.XtDatasetType Type { get; }
        IXtWorkspace Workspace { get; }
        IXtSpatialReference SpatialReference { get; }
        XtEnvelope Extent { get; }
    }
}
