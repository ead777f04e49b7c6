/*
 * Pairs a geodatabase workspace, fixed at construction, with a list of map layers that starts
 * empty and is filled by callers through the Layers property.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Tools
{
    public class SdeWorkspaceInfo
    {
        private readonly IWorkspace _workspace;
        private readonly IList<ILayer> _Layers;

        public SdeWorkspaceInfo(IWorkspace workspace)
        {
            _workspace = workspace;
            _Layers = new List<ILayer>();
        }

        public IWorkspace Workspace { get { return _workspace; } }
        public IList<ILayer> Layers { get { return _Layers; } }
    }
}
