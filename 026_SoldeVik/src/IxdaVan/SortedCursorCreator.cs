/*
 * Produces a cursor over the selected rows in the order given by a list of field sort settings.
 * Settings are dropped if they have no field name, an undefined or NoAction order, or are spatial
 * settings without a spatial order; if none remain, the base cursor is returned unsorted. When a
 * kept setting names the feature class's shape field, all features are read into memory and sorted
 * by a comparer that checks for cancellation on every comparison, then replayed through a
 * read-only list cursor. Otherwise the geodatabase table sort orders the rows. Once the sort step
 * is entered, the source cursor is released as a COM object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Common.Properties;
using SoldeVik.Utils;
using SoldeVik.Utils.Configurator.Configs;

namespace IxdaVan
{
    public class SortedCursorCreator : SelectionInputCursorCreator
    {
        /// <summary>
        /// Each entry names a field and an order, and SpatialSortInfo entries also carry a
        /// secondary spatial order. A null list means no sorting.
        /// </summary>
        public IList<FieldOrderInfo> SortFields { get; set; }

        public override ICursor CreateCursor(TrackCancelHelper tracker, out int count)
        {
            ICursor cursor = null;
            var fieldOrder = new List<FieldOrderInfo>();

            if (SortFields != null)
            {
                fieldOrder.Capacity = SortFields.Count;

                foreach (var foInfo in SortFields)
                {
                    // An integer cast to SortOrder that lies outside the enum fails
                    // Enum.IsDefined, so its entry is dropped like a NoAction one.
                    if (!String.IsNullOrEmpty(foInfo.FieldName) && Enum.IsDefined(typeof(SortOrder), foInfo.SortOrder) && foInfo.SortOrder != SortOrder.NoAction)
                    {
                        var dfoInfo = foInfo as SpatialSortInfo;
                        // Plain entries pass this test unchanged. Spatial entries also need a
                        // defined SortOrder2 other than NoAction.
                        if (dfoInfo == null || (Enum.IsDefined(typeof(SpatialSortOrder), dfoInfo.SortOrder2) && dfoInfo.SortOrder2 != SpatialSortOrder.NoAction))
                        {
                            fieldOrder.Add(foInfo);
                        }
                    }
                }
            }

            // With nothing to sort by, the unsorted base cursor is returned and Recycling is left
            // as it was.
            if (fieldOrder.Count == 0)
            {
                return base.CreateCursor(tracker, out count);
            }


            var displayTable = Table as IDisplayTable;
            // The feature class is taken from the display table when the table implements
            // IDisplayTable, and from the attribute table otherwise. A non-feature table gives
            // null, which rules out a shape sort.
            var featureClass = displayTable != null ? displayTable.DisplayTable as IFeatureClass : Table.AttributeTable as IFeatureClass;
            // The shape field name is matched ignoring case, so "shape" matches "Shape".
            var hasShapeSort = featureClass != null && fieldOrder.Any(fo => string.Equals(fo.FieldName, featureClass.ShapeFieldName, StringComparison.OrdinalIgnoreCase));

            // A shape sort keeps every feature object in a list, so the base cursor must hand out
            // a distinct row each time instead of recycling one object. An attribute-only sort can
            // recycle.
            Recycling = !hasShapeSort;
            cursor = base.CreateCursor(tracker, out count);

            // Zero or one row needs no ordering. This return happens before the try block, so the
            // cursor is handed back without being released.
            if (count <= 1)
            {
                return cursor;
            }

            try
            {
                // The message template differs for feature classes and plain tables, and count
                // fills its placeholder.
                tracker.Message = String.Format((featureClass != null) ? Resources.TextResource24 : Resources.TextResource25, count);

                if (hasShapeSort)
                {
                    var features = new List<IFeature>(count);
                    IFeature f;
                    // 'count' may be invalid because of the filters. Loop until we reach the end of the input table or the input table
                    // has mysteriously added records after our count was calculated.
                    while ((f = (IFeature)cursor.NextRow()) != null && !tracker.CancellationPending)
                    {
                        features.Add(f);
                    }

                    // If the read loop stopped because of cancellation, this throws before any
                    // sorting starts.
                    tracker.VerifyCancellation<UserCancelException>();

                    try
                    {
                        // List.Sort wraps an exception thrown by the comparer in
                        // InvalidOperationException. The catch below therefore unwraps a
                        // cancellation raised in FeatureComparer.Compare and rethrows it as
                        // UserCancelException.
                        features.Sort(new FeatureComparer((ITable)Table, fieldOrder, tracker));
                    }
                    catch (InvalidOperationException ioe)
                    {
                        if (ioe.InnerException is UserCancelException)
                        {
                            throw ioe.InnerException;
                        }
                        throw;
                    }
                    // The fields are cloned so that the list cursor keeps its own field set after
                    // the source cursor is released in the finally block.
                    return new FeatureListCursor(((IClone)cursor.Fields).Clone() as IFields, features);
                }
                // Field names are joined in fieldOrder order, so the first kept entry is the
                // primary sort key.
                var table = new TableSortClass { Fields = string.Join(StringHelper.ListSeparator, fieldOrder.Select(x => x.FieldName).ToArray()), Table = (ITable)Table, Cursor = cursor, };
                foreach (var info in fieldOrder)
                {
                    // Any order other than Ascending sorts that field descending.
                    table.set_Ascending(info.FieldName, info.SortOrder == SortOrder.Ascending);
                }
                // The sort reads from the supplied cursor and can be cancelled through the
                // tracker's ITrackCancel. Rows then yields the sorted result.
                table.Sort(tracker.TrackCancel);
                return table.Rows;
            }
            finally
            {
                // This runs on every exit from the try block, including the shape path, where the
                // features have already been copied into the list.
                if (cursor != null)
                {
                    Marshal.ReleaseComObject(cursor);
                }
            }
        }

        /// <summary>
        /// Orders features by the kept entries in turn: the first entry whose values differ decides
        /// the result, negated for non-ascending entries. Fields not found in the table are
        /// skipped, so features equal on every found field compare as 0.
        /// </summary>
        private class FeatureComparer : IComparer<IFeature>
        {
            private readonly IList<FieldOrderInfo> fields;
            private readonly TrackCancelHelper tracker;

            /// <summary>
            /// Parallel to fields, this holds each entry's column index, or -1 when FindField does
            /// not find the name.
            /// </summary>
            private readonly int[] fieldIndexes;
            /// <summary>
            /// Despite its name, this is passed to String.Compare as the ignoreCase argument. It is
            /// true when the workspace reports case-insensitive string comparison, and it stays
            /// false if the workspace lacks ISQLSyntax or the query throws.
            /// </summary>
            private readonly bool caseSensitive;

            // spatial sort only members
            private bool reverseArea;
            /// <summary>
            /// Both flags come from the first spatial entry's SortOrder2: Area sets both,
            /// AreaThenLength sets only reverseArea, and LengthThenArea sets only reverseLength.
            /// </summary>
            private bool reverseLength;
            /// <summary>
            /// A single envelope is reused to read each geometry's extent. It is created only when
            /// a spatial order is set.
            /// </summary>
            private IEnvelope env;

            public FeatureComparer(ITable table, IList<FieldOrderInfo> fields, TrackCancelHelper tracker)
            {
                this.fields = fields;
                this.tracker = tracker;
                fieldIndexes = this.fields.Select(x => table.FindField(x.FieldName)).ToArray();

                // Only the first SpatialSortInfo entry's secondary order counts. When there is no
                // such entry, the enum's default value is used.
                var spatialOrders = fields.OfType<SpatialSortInfo>().Select(f => f.SortOrder2).FirstOrDefault();

                if (Enum.IsDefined(typeof(SpatialSortOrder), spatialOrders))
                {
                    if (spatialOrders != SpatialSortOrder.NoAction)
                    {
                        reverseArea = spatialOrders == SpatialSortOrder.Area || spatialOrders == SpatialSortOrder.AreaThenLength;
                        reverseLength = spatialOrders == SpatialSortOrder.Area || spatialOrders == SpatialSortOrder.LengthThenArea;
                        env = new EnvelopeClass();
                        env.SetEmpty();
                    }
                }

                try
                {
                    var fws = ((IDataset)table).Workspace as ISQLSyntax;
                    if (fws != null)
                    {
                        caseSensitive = !(fws.GetStringComparisonCase());
                    }
                }
                catch (Exception)
                {
                }
            }

            public int Compare(IFeature x, IFeature y)
            {
                // Cancellation is checked on every comparison, so a long sort can stop early. The
                // exception surfaces wrapped by List.Sort.
                tracker.VerifyCancellation<UserCancelException>();

                for (var i = 0; i < fieldIndexes.Length; ++i)
                {
                    var fieldIndex = fieldIndexes[i];
                    if (fieldIndex <= -1)
                    {
                        continue;
                    }

                    var xValue = x.Value[fieldIndex];
                    var yValue = y.Value[fieldIndex];

                    var fieldType = x.Fields.Field[fieldIndex].Type;
                    int value;
                    if (fieldType == esriFieldType.esriFieldTypeGeometry)
                    {
                        // The same feature, matched by OID, compares equal without touching its
                        // geometry.
                        if (x.HasOID && y.HasOID && x.OID == y.OID)
                        {
                            value = 0;
                        }
                        else
                        {
                            value = Compare((IGeometry)xValue, (IGeometry)yValue);
                        }
                    }
                    else
                    {
                        value = Compare(fieldType, xValue, yValue);
                    }

                    if (value == 0)
                    {
                        continue;
                    }
                    // A non-ascending entry flips the sign: for example, 1 from the typed
                    // comparison becomes -1 for Descending.
                    if (fields[i].SortOrder != SortOrder.Ascending)
                    {
                        return -value;
                    }
                    return value;
                }

                return 0;
            }

            /// <summary>
            /// Null or empty geometries go last, or first when reverseLength is set, before the
            /// sign flip in the caller. Unequal geometries are ordered by envelope: by ascending
            /// ymin with reverseLength, otherwise by descending ymax. Ties fall to ascending xmin
            /// with reverseArea, otherwise to descending xmax.
            /// </summary>
            private int Compare(IGeometry x, IGeometry y)
            {
                // store empty geometries at the end
                if (SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty(x))
                {
                    return SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty(y) ? 0 : (reverseLength ? -1 : 1);
                }
                if (SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty(y))
                {
                    return (reverseLength) ? 1 : -1;
                }

                // Spatially equal geometries compare as 0, which leaves the decision to the next
                // sort field.
                if (!((IRelationalOperator)x).Equals(y))
                {
                    // The shared envelope is filled for x and its coordinates are copied out
                    // before y's QueryEnvelope overwrites it.
                    x.QueryEnvelope(env);
                    double xmin, ymin, xmax, ymax;
                    env.QueryCoords(out xmin, out ymin, out xmax, out ymax);
                    y.QueryEnvelope(env);
                    double ymin2, ymax2, xmin2, xmax2;
                    env.QueryCoords(out xmin2, out ymin2, out xmax2, out ymax2);

                    var leftComp = xmin.CompareTo(xmin2);
                    var rightComp = xmax.CompareTo(xmax2);

                    // For example, without reverseLength, ymax 10 against 5 gives -1, so the
                    // higher feature sorts first.
                    var t = (reverseLength) ? ymin.CompareTo(ymin2) : -ymax.CompareTo(ymax2);
                    if (t != 0)
                    {
                        return t;
                    }
                    // This tie-break is reached only when the vertical comparison gives 0.
                    return (reverseArea) ? leftComp : -rightComp;
                }
                return 0;
            }

            /// <summary>
            /// Null and DBNull sort before any value. Date, numeric and string fields are converted
            /// and compared by value, and any other field type counts as equal so the next sort
            /// field decides.
            /// </summary>
            private int Compare(esriFieldType type, object xValue, object yValue)
            {
                if (IsNull(xValue))
                {
                    return (IsNull(yValue)) ? 0 : -1;
                }
                if (IsNull(yValue))
                {
                    return 1;
                }

                switch (type)
                {
                    case esriFieldType.esriFieldTypeDate:
                        // The current culture affects conversion only when a value arrives as a
                        // string.
                        var dx = Convert.ToDateTime(xValue, CultureInfo.CurrentCulture);
                        var dy = Convert.ToDateTime(yValue, CultureInfo.CurrentCulture);
                        return dx.CompareTo(dy);
                    case esriFieldType.esriFieldTypeDouble:
                        var x1 = Convert.ToDouble(xValue, CultureInfo.CurrentCulture);
                        var y1 = Convert.ToDouble(yValue, CultureInfo.CurrentCulture);
                        return x1.CompareTo(y1);
                    case esriFieldType.esriFieldTypeInteger:
                    case esriFieldType.esriFieldTypeOID:
                        var x2 = Convert.ToInt32(xValue, CultureInfo.CurrentCulture);
                        return x2.CompareTo(Convert.ToInt32(yValue, CultureInfo.CurrentCulture));

                    case esriFieldType.esriFieldTypeSingle:
                        var x4 = Convert.ToSingle(xValue, CultureInfo.CurrentCulture);
                        return x4.CompareTo(Convert.ToSingle(yValue, CultureInfo.CurrentCulture));

                    case esriFieldType.esriFieldTypeSmallInteger:
                        var x5 = Convert.ToInt16(xValue, CultureInfo.CurrentCulture);
                        return x5.CompareTo(Convert.ToInt16(yValue, CultureInfo.CurrentCulture));

                    case esriFieldType.esriFieldTypeString:
                        return String.Compare((String)xValue, (String)yValue, caseSensitive);

                }
                return 0;
            }

            private static bool IsNull(object o)
            {
                return o == null || Convert.IsDBNull(o);
            }
        }

        /// <summary>
        /// A forward-only cursor over the sorted list. Every write method throws
        /// NotSupportedException, and it cannot be rewound.
        /// </summary>
        private class FeatureListCursor : IFeatureCursor, ICursor
        {
            private readonly IList<IFeature> _list;

            /// <summary>
            /// Starts before the first element, so the first NextFeature call pre-increments to
            /// index 0.
            /// </summary>
            private int _index = -1;

            public FeatureListCursor(IFields fields, IList<IFeature> features)
            {
                Fields = fields;
                _list = features;
            }

            public IFields Fields
            {
                get;
                private set;
            }

            public void DeleteRow()
            {
                throw new NotSupportedException();
            }

            public int FindField(string Name)
            {
                return Fields.FindField(Name);
            }

            public void Flush()
            {
                throw new NotSupportedException();
            }

            public object InsertRow(IRowBuffer buffer)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// NextRow and NextFeature share one position in the list.
            /// </summary>
            public IRow NextRow()
            {
                return NextFeature();
            }

            public void UpdateRow(IRow Row)
            {
                throw new NotSupportedException();
            }

            public void DeleteFeature()
            {
                throw new NotSupportedException();
            }

            public object InsertFeature(IFeatureBuffer buffer)
            {
                throw new NotSupportedException();
            }

            public IFeature NextFeature()
            {
                // Returns null once the list is exhausted: with 3 features, the fourth call
                // returns null and _index stays at 2.
                return (_list.Count > (_index + 1)) ? _list[++_index] : null;
            }

            public void UpdateFeature(IFeature Object)
            {
                throw new NotSupportedException();
            }
        }
    }
}
