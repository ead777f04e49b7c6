/*
 * Overlays each input feature with the features of a second layer. For every layer feature whose
 * shape intersects the input shape, one output row is written that carries the overlap, the input
 * attributes and the chosen layer attributes. Then one more row is written for the part of the
 * input that lies outside the union of the layer's features, with the layer attributes left empty.
 * PreprocessRow opens a spatial cursor on the layer for each input row. Each call to ProcessRow
 * then yields at most one output row and resumes that cursor, and PostprocessRow releases it. All
 * overlay work happens in the input feature class's spatial reference.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;
using XT = SoldeVik.Utils.AL;

namespace IxdaVan
{
    internal class LayerIntersectConverter : DecomposeConverter
    {

        public LayerIntersectConverter(IAttributeTable inputTable, bool useSelection, IQueryFilter filter) : base(inputTable, useSelection, filter)
        {
        }

        protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor)
        {
            return new LayerIntersectOperator(this);
        }

        /// <summary>
        /// The operator constructor reads Layer, so Layer must be set before MakeOperator is
        /// called.
        /// </summary>
        public IFeatureLayer Layer { set { _layer = value; } get { return _layer; } }
        private IFeatureLayer _layer;

        public bool UseSelection { set { _useSelection = value; } get { return _useSelection; } }
        private bool _useSelection;

        public IQueryFilter SourceFilter { set { _sourceFilter = value; } get { return _sourceFilter; } }
        private IQueryFilter _sourceFilter;

        /// <summary>
        /// These are passed to FillAttributes together with the matching layer feature, or with
        /// null for the remainder row.
        /// </summary>
        public List<int> FieldIndices { set { _fieldIndices = value; } get { return _fieldIndices; } }
        private List<int> _fieldIndices;

        protected class LayerIntersectOperator : DecomposeConverterOper
        {
            private IGeometry _geometry;
            private IFeatureCursor _layerCursor;
            private readonly LayerIntersectConverter _converter;
            private readonly ISpatialFilter _spatialFilter;
            private readonly ISpatialReference _fallbackSpatialReference;
            private readonly ISpatialReference _inputSpatialReference;
            private readonly ISpatialReference _layerSpatialReference;
            private Boolean _remainderWritten;
            private Boolean _hasIntersection;
            private readonly IGeometry _unionGeometry;

            /// <summary>
            /// The union of the layer's features and the spatial filter are built once per operator
            /// and reused for every input row. The three spatial references are captured here so
            /// that shapes can be projected in both directions later.
            /// </summary>
            public LayerIntersectOperator(LayerIntersectConverter converter) : base(converter)
            {
                _converter = converter;
                XT.SpatialReference.CreateFactory();
                _fallbackSpatialReference = XT.SpatialReferences.NAD83;
                // The input table must be a feature layer; any other table fails this cast.
                IFeatureClass inputFeatureClass = ((IFeatureLayer)((AttributeTableProcessor)_converter).Table).FeatureClass;
                _inputSpatialReference = ((IGeoDataset)inputFeatureClass).SpatialReference;
                IFeatureClass layerFeatureClass = _converter.Layer.FeatureClass;
                _layerSpatialReference = ((IGeoDataset)layerFeatureClass).SpatialReference;
                _spatialFilter = new SpatialFilter();
                _unionGeometry = ProjectUnionGeometry();
                _hasIntersection = false;
                // Starting as true means the remainder step counts as already done until
                // PreprocessRow resets it for a real row.
                _remainderWritten = true;
                var spatialFilter = _spatialFilter;
                spatialFilter.GeometryField = _converter.Layer.FeatureClass.ShapeFieldName;
                spatialFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
            }

            /// <summary>
            /// The copied input shape is simplified but not projected, so it stays in the input
            /// reference and serves as the target of every intersection for this row.
            /// </summary>
            protected override void PreprocessRow(IRow row, TrackCancelHelper tracker)
            {
                var feature = (IFeature)row;
                _geometry = feature.ShapeCopy;
                AttributeTableProcessor.SimplifyGeometry(_geometry as ITopologicalOperator, true);
                _layerCursor = OpenLayerCursor(_geometry);
                _hasIntersection = false;
                _remainderWritten = false;
            }

            /// <summary>
            /// The layer features are read one at a time, and the method returns true right after
            /// writing an overlap. The next call therefore continues with the following layer
            /// feature. Once the cursor is exhausted, the remainder is written once and later calls
            /// return false.
            /// </summary>
            protected override bool ProcessRow(IRow row, TrackCancelHelper tracker)
            {
                IFeature featureSource;
                while ((featureSource = _layerCursor.NextFeature()) != null)
                {
                    IGeometry geomClone_l = featureSource.ShapeCopy;
                    if (XT.GeometryUtils.IsNullOrEmpty(geomClone_l))
                        continue;
                    // The layer shape is a copy, so projecting it into the input reference leaves
                    // the layer's own data unchanged.
                    geomClone_l.Project(_inputSpatialReference);
                    ITopologicalOperator topologicalOperator_l = (ITopologicalOperator)geomClone_l;
                    IGeometry geomIntersect_l;
                    try
                    {
                        // The input's dimension is used, so a polygon input produces polygonal
                        // overlap pieces only.
                        geomIntersect_l = topologicalOperator_l.Intersect(_geometry, _geometry.Dimension);
                    }
                    catch (COMException)
                    {
                        // The first retry simplifies the layer shape. If that still throws, both
                        // shapes are projected into the fallback reference and intersected there.
                        try
                        {
                            AttributeTableProcessor.SimplifyGeometry(geomClone_l as ITopologicalOperator, true);
                            geomIntersect_l = topologicalOperator_l.Intersect(_geometry, _geometry.Dimension);
                        }
                        catch (COMException)
                        {
                            try
                            {
                                var geomProjected_l = XT.GeometryUtils.CloneAndProject(_geometry, _fallbackSpatialReference);
                                AttributeTableProcessor.SimplifyGeometry(geomProjected_l as ITopologicalOperator, true);
                                geomClone_l.Project(_fallbackSpatialReference);
                                AttributeTableProcessor.SimplifyGeometry(geomClone_l as ITopologicalOperator, true);
                                geomIntersect_l = topologicalOperator_l.Intersect(geomProjected_l, geomProjected_l.Dimension);
                            }
                            catch (COMException)
                            {
                                // A layer feature that fails all three attempts produces no row
                                // and is skipped.
                                continue;
                            }
                        }
                    }
                    if (!XT.GeometryUtils.IsNullOrEmpty(geomIntersect_l))
                    {
                        this.WriteShape(geomIntersect_l);
                        FillAttributes(_converter.FieldMapping, row);
                        FillAttributes(_converter.FieldIndices, featureSource);
                        _hasIntersection = true;
                        return true;
                    }
                }

                if (_remainderWritten)
                    return false;
                // The flag is set before the attempt, so the remainder is tried only once per
                // input row, even if the attempt throws.
                _remainderWritten = true;
                try
                {
                    IGeometry geomRemainder_l = null;
                    if (!_hasIntersection)
                    {
                        geomRemainder_l = _geometry;
                    }
                    else if (_geometry.GeometryType != esriGeometryType.esriGeometryPoint)
                    {
                        var topologicalOperator_l = (ITopologicalOperator)_geometry;
                        // First the part of the input covered by the union is taken, then that
                        // part is subtracted from the input. For example, a 10×10 square whose
                        // left half lies under layer features leaves the right 5×10 half.
                        geomRemainder_l = topologicalOperator_l.Intersect(_unionGeometry, _geometry.Dimension);
                        geomRemainder_l = topologicalOperator_l.Difference(geomRemainder_l);
                        AttributeTableProcessor.SimplifyGeometry(geomRemainder_l as ITopologicalOperator, true);
                    }
                    else if (!((IRelationalOperator)_unionGeometry).Contains(_geometry))
                    {
                        geomRemainder_l = _geometry;
                    }
                    // When there was no overlap, the input is written as it is. When there was
                    // overlap, an empty difference means the input is fully covered, and no
                    // remainder row is written.
                    if (geomRemainder_l != null && (!_hasIntersection || !geomRemainder_l.IsEmpty))
                    {
                        this.WriteShape(geomRemainder_l);
                        FillAttributes(_converter.FieldMapping, row);
                        // Passing null leaves the layer attributes unfilled for the remainder row.
                        FillAttributes(_converter.FieldIndices, null);
                        return true;
                    }
                }
                catch (Exception)
                {
                }
                return false;
            }

            /// <summary>
            /// Each cursor opened in PreprocessRow is released here, which keeps one COM cursor
            /// open per input row at most.
            /// </summary>
            protected override void PostprocessRow(IRow row, TrackCancelHelper tracker)
            {
                if (_layerCursor != null)
                    Marshal.ReleaseComObject(_layerCursor);
            }

            /// <summary>
            /// The union follows the same selection and source filter settings as the converter. It
            /// is projected into the input reference so it lines up with the input shapes.
            /// </summary>
            private IGeometry ProjectUnionGeometry()
            {
                IGeometry unionGeom = XT.GeometryUtils.BuildUnionGeometry(_converter.Layer, _converter.UseSelection, _converter.SourceFilter);

                unionGeom.Project(_inputSpatialReference);
                AttributeTableProcessor.SimplifyGeometry(unionGeom as ITopologicalOperator, true);
                return unionGeom;
            }

            private IFeatureCursor OpenLayerCursor(IGeometry geom)
            {
                IGeometry clonedGeom = XT.GeometryUtils.CloneAndProject(geom, _layerSpatialReference);
                _spatialFilter.Geometry = clonedGeom;
                // The display selection is preferred when the layer provides one. An empty or
                // missing selection falls through to a search of the whole layer.
                ITableSelection tableSelection = _converter.UseSelection ? _converter.Layer as ITableSelection : null;
                if (tableSelection != null)
                {
                    var displayTable = tableSelection as IDisplayTable;
                    ISelectionSet selectionSet = displayTable != null ? displayTable.DisplaySelectionSet : tableSelection.SelectionSet;
                    if (selectionSet != null && selectionSet.Count > 0)
                    {
                        ICursor result;
                        selectionSet.Search(_spatialFilter, true, out result);
                        return result as IFeatureCursor;
                    }
                }
                // The search returns a recycling cursor, which is why ProcessRow works on
                // ShapeCopy rather than on the shared row's shape.
                return _converter.Layer.Search(_spatialFilter, true);
            }
        }
    }
}
