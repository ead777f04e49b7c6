/*
 * Answers yes/no questions about ArcGIS map layers: whether a map holds a layer matching a
 * predicate, whether the map's basic graphics layer or one of its direct sublayers matches,
 * whether a layer tree contains a feature layer, and whether a layer or feature layer is usable.
 * The validity checks wrap COM property reads in try/catch and log failures with the layer's name.
 * By default they turn an exception into false.
 */
using System;
using System.Linq;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.IxdaVan.Logging;
using static IxdaVan.StringLookup;

namespace SoldeVik.Utils.AL
{
    public static class LayerChecker
    {
        public static bool ExistsOnTheMap(IMap map, string filterByUid, Predicate<ILayer> predicate)
        {
            // A null or empty id string becomes a null UID, so the search is not narrowed by layer
            // type.
            UID uid = (string.IsNullOrEmpty(filterByUid))
                                   ? null
                                   : new UIDClass {Value = filterByUid};
            return ExistsOnTheMap(map, uid, predicate);
        }

        public static bool ExistsOnTheMap(IMap map, UID filterByUid, Predicate<ILayer> predicate)
        {
            if (map == null) throw new ArgumentNullException(blr("AL0108", 61848));
            // A null predicate matches every layer, so the call then only asks whether any layer
            // passes the UID filter.
            if (predicate == null) predicate = l => true;
            return map.GetLayers(filterByUid, true, predicate).Any();
        }

        public static bool ExistsGraphicsLayerOnTheMap(IMap map)
        {
            return ExistsGraphicsLayerOnTheMap(map, null);
        }

        public static bool ExistsGraphicsLayerOnTheMap(IMap map, Predicate<ILayer> predicate)
        {
            if (map == null) throw new ArgumentNullException(blr("AL0108", 61848));

            ILayer layer = map.BasicGraphicsLayer as ILayer;

            if (layer == null) return false;

            if (predicate == null) predicate = l => true;

            // Only the graphics layer itself and its immediate children are tested; unlike
            // ExistsFeatureLayer, this does not descend further.
            if (predicate(layer)) return true;

            //check sublayers
            ICompositeLayer compLayer = layer as ICompositeLayer;

            if (compLayer == null) return false;

            for (int i = 0; i < compLayer.Count; i++)
            {
                var subLayer = compLayer.get_Layer(i);

                if (predicate(subLayer))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// True if the layer is a feature layer or any nested composite contains one at any depth;
        /// a null layer gives false because both casts fail.
        /// </summary>
        public static bool ExistsFeatureLayer(ILayer layer)
        {
            IFeatureLayer featurelayer = layer as IFeatureLayer;
            if (featurelayer != null) return true;

            //check sublayers
            var compLayer = layer as ICompositeLayer;
            if (compLayer == null) return false;

            for (int i = 0; i < compLayer.Count; i++)
            {
                if (ExistsFeatureLayer(compLayer.get_Layer(i)))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsLayerValid(this ESRI.ArcGIS.Carto.ILayer layer, bool catchException = true)
        {
            if (layer == null) throw new ArgumentNullException(blr("AL0111", 57371));

            try
            {
                return layer.Valid;
            }
            catch (Exception ex)
            {
                // The error is logged before deciding, so it is recorded even when it is swallowed
                // and false is returned.
                Logger.Error(ex, blr("AL0136", 57948), GetName(layer));
                if (catchException) return false;
                throw;
            }
        }

        public static bool IsFeatureLayerValid(this IFeatureLayer featureLayer, bool catchException = true)
        {
            if (featureLayer == null) throw new ArgumentNullException(blr("AL0131", 60953));
            // A false validity result returns before FeatureClass is read, and exceptions there
            // follow the same catchException rule.
            if (!IsLayerValid(featureLayer, catchException)) return false;

            try
            {
                return featureLayer.FeatureClass != null;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, blr("AL0130", 62380), GetName(featureLayer));
                if (catchException) return false;
                throw;
            }
        }

        /// <summary>
        /// Reading Name can itself throw on a broken layer, so the logging paths fall back to an
        /// empty string rather than raising inside a catch block.
        /// </summary>
        private static string GetName(ILayer l)
        {
            try
            {
                return l.Name;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
