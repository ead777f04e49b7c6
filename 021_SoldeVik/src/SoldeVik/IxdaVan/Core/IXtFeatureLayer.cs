/*
 * Adds a read-only Selectable flag to the IXtLayer contract.
 */
using ESRI.ArcGIS.Carto;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtFeatureLayer : IXtLayer {
        bool Selectable { get; }
    }
}
