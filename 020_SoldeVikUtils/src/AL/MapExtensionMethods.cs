using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;

// ReSharper disable once CheckNamespace
namespace SoldeVik.Utils.AL
{
    using ePredicate = Predicate<ILayer>;
    using ESRI.ArcGIS.esriSystem;

    /// <summary>
    /// Describes ArcMap/Global extension methods tailored for layer enumeration.
    /// </summary>
    public static class MapExtensionMethods
    {
        /// <summary>
        /// A predicate which accepts any single value and always returns true.
        /// </summary>
        /// <typeparam name="T">The type of the input to the predicate.</typeparam>
        internal static bool AlwaysTrue<T>(T e) => true;

        public static IEnumerable<ILayer> GetGraphicsLayers(this IMap map, ePredicate filter = null)
        {
            if (map == null)
                yield break;
            ILayer basicGraphicsLayer = map.BasicGraphicsLayer as ILayer;
            if (basicGraphicsLayer == null)
                yield break;
            if (filter == null) filter = AlwaysTrue;
            if (filter(basicGraphicsLayer))
                yield return basicGraphicsLayer;
            ICompositeLayer compositeLayer = basicGraphicsLayer as ICompositeLayer;
            if (compositeLayer != null)
                for (var i = 0; i < compositeLayer.Count; i++)
                {
                    var layer = compositeLayer.Layer[i];
                    if (filter(layer))
                        yield return layer;
                }
        }

        /// <summary>
        /// Utility method for enumerating the layers of the map
        /// </summary>
        /// <param name="map">The map whose layers are enumerated</param>
        /// <param name="layerType">Type of the layer to enumerate e.g. "{E156D7A5-F839-11D3-9FC7-00C04F72D8C5}" </param>
        /// <param name="recursive">Whether or not sub-layers should be explored in the result. e.g. feature layers in a feature dataset</param>
        /// <returns>A list of layers contained in the map</returns>
        public static IEnumerable<ILayer> GetLayers(this IMap map, UID layerType = null, bool recursive = true,
            ePredicate filter = null)
        {
            if (map == null)
                yield break;
            if (filter == null) filter = AlwaysTrue;
            IEnumLayer enumLayer = null;
            try
            {
                enumLayer = map.Layers[layerType, recursive];
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
#pragma warning disable 652, 653
                // This is a bit of a terrible hack but I am unable to detect which Layer collection member is empty
                // and hence ArcMap returns an exception when the collection is empty ...
                if (ex.ErrorCode != unchecked((int)0x80004005))
                    throw;
#pragma warning restore 652, 653
            }
            if (enumLayer == null)
                yield break;
            //reset the enum layer
            enumLayer.Reset();
            ILayer layer;
            while ((layer = enumLayer.Next()) != null)
            {
                if (!filter(layer))
                {
                    continue;
                }
                yield return layer;
            }
        }

        public static IEnumerable<ILayer> GetDataLayers(this IMap map)
        {
            if (map == null)
                throw new ArgumentNullException(nameof(map));
            var uid = new UIDClass() { Value = typeof(IDataLayer).GUID.ToString() };
            return map.GetLayers(uid);
        }

        public static IEnumerable<IStandaloneTable> GetStandaloneTables(this IMap map, Func<IStandaloneTable, bool> predicate = null)
        {
            if (map == null)
                throw new ArgumentNullException(nameof(map));
            if (!(map is IStandaloneTableCollection standaloneTableCollection) ||
                standaloneTableCollection.StandaloneTableCount == 0)
                yield break;
            for (var i = 0; i < standaloneTableCollection.StandaloneTableCount; i++)
            {
                IStandaloneTable table = standaloneTableCollection.StandaloneTable[i];
                if (predicate != null && !predicate(table))
                    continue;
                yield return table;
            }
        }
    }
}
