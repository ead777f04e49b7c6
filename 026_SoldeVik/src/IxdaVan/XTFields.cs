/*
 * Copies selected rows into an output table through an insert cursor, with the feature variant
 * also writing each feature's geometry. The base converter calls MakeOperator to get a per-run
 * operator, which then receives each input row through DoOperate. SelectedIndices maps output
 * positions to source field indices and must be set before MakeOperator runs, because each
 * operator copies the list reference when it is built. Feature geometry is projected into the
 * output feature class's spatial reference only when the two references differ.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik;
using SoldeVik.Common.Converters;
using SoldeVik.Common.Properties;
using SoldeVik.Utils;


namespace IxdaVan
{
    internal class SelectedRowCollector : CursorCreatorConverter<SelectionInputCursorCreator>
    {
        private IList<int> _sourceFieldIndices;

        public SelectedRowCollector(IAttributeTable targetTable) : base(targetTable, false, null)
        {
        }

        /// <summary>
        /// Position i is the output field slot, and the value is the source field index read from
        /// the input row.
        /// </summary>
        public IList<int> SelectedIndices { get { return _sourceFieldIndices; } set { _sourceFieldIndices = value; } }

        protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor)
        {
            return new CollectOperator(this);
        }

        protected class CollectOperator : AttributeTableOutput.RowWriter
        {
            protected readonly IList<int> Indices;

            public CollectOperator(SelectedRowCollector selector)
                : base(selector)
            {
                Indices = selector.SelectedIndices;
            }

            protected override string DoDescription(long count)
            {
                return string.Format(Resources.TextResource11, count);
            }

            /// <summary>
            /// With Indices [3, -1, 0], output slot 0 gets source field 3, slot 1 is not written,
            /// and slot 2 gets source field 0.
            /// </summary>
            protected override void DoOperate(IRow row, TrackCancelHelper tracker)
            {
                int n = Indices.Count;
                for (int i=0; i < n; i++)
                {
                    int index = Indices[i];
                    if (index < 0)
                        continue;
                    object value = row.get_Value(index);
                    SetRowValue(i, value);
                }

                // One output row is inserted for each input row, after all mapped values are in
                // the buffer.
                Cursor.InsertRow(RowBuffer);
            }
        }
    }
}

namespace IxdaVan
{
    internal class SelectedFeatureCollector : SelectedRowCollector
    {
        public SelectedFeatureCollector(IAttributeTable targetTable)
            : base(targetTable)
        {
        }

        /// <summary>
        /// Reads and writes the same OutputTable used by the attribute copy, seen as a feature
        /// class.
        /// </summary>
        public IFeatureClass FeatureClass { get { return OutputTable as IFeatureClass; } set { OutputTable = value as ITable; } }

        protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor)
        {
            return new ProjectingOperator(this);
        }

        protected class ProjectingOperator : CollectOperator
        {
            protected readonly bool NeedTransformation;
            protected readonly ISpatialReference spatialReference;

            public ProjectingOperator(SelectedFeatureCollector selector)
                : base(selector)
            {
                var fc = selector.FeatureClass as IGeoDataset;
                spatialReference = fc?.SpatialReference;
                if (spatialReference != null)
                {
                    var geoDataset = selector.Table as IGeoDataset;
                    var selectionSpatialReference = geoDataset?.SpatialReference;
                    // The comparison ignores vertical coordinate systems, and the flag stays false
                    // if either reference is missing.
                    NeedTransformation = selectionSpatialReference != null && !((ICompareCoordinateSystems)spatialReference).IsEqualNoVCS(selectionSpatialReference);
                }
            }

            protected override string DoDescription(long count)
            {
                return string.Format(Resources.TextResource28, count);
            }

            protected override void DoOperate(IRow row, TrackCancelHelper tracker)
            {
                var feature = row as IFeature;
                if (feature != null)
                {
                    var geometry = feature.Shape;
                    // Null or empty shapes are skipped, but the row's attributes are still copied
                    // below.
                    if (!SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty(geometry))
                    {
                        if (NeedTransformation)
                        {
                            // Project changes this geometry object in place before it is written.
                            geometry.Project(spatialReference);
                        }
                        WriteShape(geometry);
                    }
                }
                // Called last because the base inserts the row buffer, so the shape must already
                // be in it.
                base.DoOperate(row, tracker);
            }
        }
    }
}
