/*
 * Computes the map extent covered by one selection query on one layer. It combines features found
 * by object ID with features matching a where clause. GetExtent casts the layer and passes the
 * query's IDs and expression to GetFeaturesExtent. That method opens up to two cursors in turn,
 * unions each cursor's feature envelopes through CalculateUnionExtent, and releases each COM
 * cursor in a finally block. The geodatabase helper used for ID lookups is created lazily and
 * cached per instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using IxdaVan;
using BriteTra.Selections;

namespace SoldeVik.IxdaVan.Tools.SelectionsManager
{
    public class LayerQueryItem : IHasExtent
    {
        private ActiveLayer _activeLayer;
        private IGeoDatabaseBridge2 _geodatabaseBridge;

        public LayerQueryItem(SelectionQueryItem queryItem, ActiveLayer layer, BriteTra.Selections.SelectionExtensionItem parentSelection)
        {
            Layer = layer.Layer;
            QueryItem = queryItem;
            _activeLayer = layer;
            ParentSelection = parentSelection;
        }

        public ILayer Layer { get; set; }

        /// <summary>
        /// When the field is null, wraps Layer in a new ActiveLayer and caches it for later calls.
        /// </summary>
        public ActiveLayer ActiveLayer => _activeLayer ?? (_activeLayer = new ActiveLayer(Layer));

        public SelectionQueryItem QueryItem { get; set; }

        public BriteTra.Selections.SelectionExtensionItem ParentSelection { get; set; }

        private IGeoDatabaseBridge2 GeodatabaseBridge
        {
            get
            {
                // Created through COM from the CLSID of GeoDatabaseHelperClass on first use; later
                // calls reuse the same object.
                if (_geodatabaseBridge == null)
                    _geodatabaseBridge =
                        (IGeoDatabaseBridge2)
                        System.Activator.CreateInstance(
                            System.Type.GetTypeFromCLSID(typeof(GeoDatabaseHelperClass).GUID));

                return _geodatabaseBridge;
            }
        }

        public IEnvelope GetExtent()
        {
            // Throws InvalidCastException if Layer is not an IFeatureLayer.
            return GetFeaturesExtent((IFeatureLayer)Layer, QueryItem.FeatureIDs, QueryItem.Expression);
        }

        private IEnvelope GetFeaturesExtent(IFeatureLayer featureLayer, IEnumerable<int> ids, string expression = null)
        {
            IEnvelope envelope = null;

            // GetFeatures takes the ID array by ref, so the sequence is copied into a local array.
            int[] objectids = ids.ToArray();

            // If the display table is not a feature class, featureClass is null here.
            IFeatureClass featureClass = ((IDisplayTable)featureLayer).DisplayTable as IFeatureClass;

            IFeatureCursor cursor = null;

            // An empty ID list skips the lookup and leaves cursor null, so only the expression can
            // contribute.
            if (objectids.Length > 0)
                cursor = GeodatabaseBridge.GetFeatures(featureClass, ref objectids, true);

            if (cursor != null)
            {
                try
                {
                    envelope = CalculateUnionExtent(cursor);
                }
                finally
                {
                    // Frees the COM cursor at once instead of waiting for garbage collection.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(cursor);
                    cursor = null;
                }
            }

            // Results are unioned with the ID results: ID features spanning x 0..10 and expression
            // features spanning x 5..20 give x 0..20.
            if (!String.IsNullOrEmpty(expression))
            {
                var query = new QueryFilterClass() { WhereClause = expression };
                cursor = featureClass.Search(query, true);

                if (cursor != null)
                {
                    try
                    {

                        IEnvelope resultEnv = CalculateUnionExtent(cursor);
                        if (resultEnv != null)
                        {
                            if (envelope == null)
                                envelope = resultEnv;
                            else
                                envelope.Union(resultEnv);
                        }

                    }
                    finally
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(cursor);
                        cursor = null;
                    }
                }
            }

            // Null when neither source yields a feature with a non-empty shape.
            return envelope;
        }

        private static IEnvelope CalculateUnionExtent(IFeatureCursor cursor)
        {
            IEnvelope envelope = null;

            IFeature feature;
            while ((feature = cursor.NextFeature()) != null)
            {
                var shape = feature.Shape;
                // Null or empty geometries are skipped so they neither seed nor widen the extent.
                if (!(shape != null && !SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty(shape)))
                    continue;

                var featEnv = shape.Envelope;

                // The first envelope becomes the accumulator, and later ones are unioned into it
                // in place.
                if (envelope == null)
                    envelope = featEnv;
                else
                    envelope.Union(featEnv);
            }
            return envelope;
        }


    }
}
