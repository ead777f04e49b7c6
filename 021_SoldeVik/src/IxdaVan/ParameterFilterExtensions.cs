/*
 * Yields the ArcCatalog object filters that fit a geoprocessing parameter, taking the open-dialog
 * filters for input and the save-dialog filters for any other direction. The filter source is the
 * parameter's domain when that domain implements IGxFilterInfo. Otherwise it is the parameter's
 * data type, or the data type of column 0 when the parameter is a value table. The IXtParameter
 * overload unwraps to its GpParameter and delegates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace IxdaVan {
    internal static class ParameterFilterExtensions {
        public static IEnumerable<IGxObjectFilter> GetGxObjectFilters(
            this SoldeVikGPParameterBase paramBase,
            XtParameterDirection direction = XtParameterDirection.Input) {
            // Because this method is an iterator, both argument checks throw only when enumeration
            // begins, not at the call.
            if (paramBase == null) {
                throw new ArgumentNullException("paramBase");
            }
            if (!Enum.IsDefined(typeof(XtParameterDirection), direction)) {
                throw new InvalidEnumArgumentException("direction", (int)direction,
                    typeof(XtParameterDirection));
            }
            IGxFilterInfo fi = null;
            var domain = paramBase.Domain;
            // The assignment inside the condition keeps the domain's filter info when the domain
            // has one, so the data type is consulted only as a fallback.
            if (domain == null || ((fi = domain as IGxFilterInfo)) == null) {
                var vt = paramBase.DataType as IGPValueTableType;
                if (vt != null) {
                    // For a value table only the first column's type supplies filters.
                    fi = vt.get_DataType(0) as IGxFilterInfo;
                }
                else {
                    fi = paramBase.DataType as IGxFilterInfo;
                }
            }
            if (fi == null) {
                yield break;
            }
            // The enum was validated above, so anything other than Input here means the save
            // filters.
            var filters = (direction == XtParameterDirection.Input)
                        ? fi.OpenGxObjectFilters
                        : fi.SaveGxObjectFilters;
            if (filters == null) {
                yield break;
            }
            for (var i = 0; i < filters.Count; i++) {
                // A direct cast, so an element that is not an IGxObjectFilter throws during
                // enumeration.
                yield return (IGxObjectFilter)filters.get_Element(i);
            }
        }

        public static IEnumerable<IGxObjectFilter> GetGxObjectFilters(
            this IXtParameter param,
            XtParameterDirection direction = XtParameterDirection.Input) {
            if (param == null) {
                throw new ArgumentNullException("param");
            }
            // This overload is not an iterator, so its null check fires immediately at call time.
            return param.GpParameter.GetGxObjectFilters(direction);
        }
    }
}
