/*
 * Splits the multipart features of edited layers into their parts and queues each part as an edit.
 * SplitEditableLayers stores the shared operation and runs Execute on each layer whose IsEditing
 * check passes. Execute gets a split operator from the factory for the configured method and the
 * layer's shape type. It then passes each multipart shape to that operator and queues every part
 * it reads back under the original feature's OID.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools.Interactive;

namespace IxdaVan
{
    internal sealed class MultipartSplitter
    {
        /// <summary>
        /// Assigned by SplitEditableLayers before any Execute call, so Execute relies on being
        /// reached only through that method.
        /// </summary>
        private UpdateAndInsertGeometryOperation _op;

        private readonly SplitMultipartMethod _method;

        public MultipartSplitter(SplitMultipartMethod method)
        {
            _method = method;
        }

        public void SplitEditableLayers(IEnumerable<ILayer> selectedLayers, UpdateAndInsertGeometryOperation op)
        {
            _op = op;

            foreach (var layer in selectedLayers)
            {
                var fl = layer as IFeatureLayer;
                if (fl.IsEditing())
                {
                    Execute(fl);
                }
            }
        }

        /// <summary>
        /// Split multipart features
        /// </summary>
        private void Execute(IFeatureLayer fl)
        {
            var fc = fl.FeatureClass;

            var sc = SplitOperatorFactory.CreateOperator(_method, fc.ShapeType);

            // The selection state is passed to GetFeatures, so a layer with a selection is read
            // with that flag set.
            var onlySel = fl.HasSelection();

            foreach (var feat in fl.GetFeatures(null, onlySel, true))
            {
                var g = feat.ShapeCopy;

                // Non-collection shapes are skipped, and a collection with exactly one part has
                // nothing to split; a zero-part collection still reaches the operator.
                var gc = g as IGeometryCollection;
                //Process only multipart features
                if (gc != null && gc.GeometryCount != 1)
                {
                    var oid = feat.OID;

                    sc.SetSource(gc);

                    IGeometry t;
                    while ((t = sc.ReadNext()) != null)
                    {
                        // A piece spatially equal to the whole original shape is not queued, so an
                        // unchanged feature produces no edit.
                        if (!((IRelationalOperator)g).Equals(t))
                        {
                            UpdatedSplittedGeometry(t, fl, oid);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each piece is added with the OID of the feature it came from.
        /// </summary>
        private void UpdatedSplittedGeometry(IGeometry geometry, IFeatureLayer layer, int oidOfOriginalFeature)
        {
            _op.Add(layer, oidOfOriginalFeature, geometry);
        }
    }
}
