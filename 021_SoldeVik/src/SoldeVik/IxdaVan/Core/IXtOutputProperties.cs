/*
 * Output settings: a nullable dataset type, which may be left unset, and a workspace.
 */
using Enums = SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtOutputProperties {
        Enums.XtDatasetType? OutputDatasetType { get; set; }
        IXtWorkspace OutputWorkspace { get; set; }
    }
}
