/*
 * Treats two layer wrappers as equal only when they wrap the very same underlying object, so
 * hash-based collections see them as one entry.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Display;
using SoldeVik.IxdaVan.Core;

namespace IxdaVan
{
    class LayerReferenceComparer : IEqualityComparer<IXtLayer> {
        public int GetHashCode(IXtLayer obj) {
            // Hashes the wrapped object rather than the wrapper; a null layer throws here.
            return ((object)obj.OriginalObject).GetHashCode();
        }

        public bool Equals(IXtLayer layer1, IXtLayer layer2) {
            // Casting both sides to object makes == a reference comparison, ignoring any
            // overloaded operator.
            return (object)layer1.OriginalObject == (object)layer2.OriginalObject;
        }
    }
}
