using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Utils.AL;

namespace IxdaVan
{
    internal class MapLayerCollector
    {

        /// <summary>
        /// Returns a collection of layers from an open map document that can be renamed.
        /// </summary>
        /// <param name="map">A map document to get renameable layers from.</param>
        /// <returns>A collection of renameable layers.</returns>
        public static IEnumerable<IDataLayer> GetDataLayers(IMap map)
        {
            if (map == null)
                return Enumerable.Empty<IDataLayer>();
            return GetDataLayers(new[] { map });
        }

        public static IEnumerable<IDataLayer> GetDataLayers(IEnumerable<IMap> maps)
        {
            var layers = new List<IDataLayer>();
            var uid = new UIDClass { Value = typeof(IDataLayer).GUID.ToString("B") };
            foreach (var map in maps)
            {
                layers.AddRange(map.GetLayers(uid, true, lyr => lyr.IsLayerValid(true)).OfType<IDataLayer>());
                layers.AddRange(map.GetStandaloneTables(tbl => tbl.IsTableValid(true)).OfType<IDataLayer>());
            }

            return layers;
        }
    }
}
