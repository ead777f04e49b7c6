/*
 * A parameter holding a settable workspace and a flag telling whether that workspace should exist.
 */
using System;

using ESRI.ArcGIS.Geoprocessor;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtWorkspaceParameter
    {
        IXtWorkspace Workspace { get; set; }

        Boolean ShouldExist { get; }
    }
}
