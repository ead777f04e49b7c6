/*
 * Turns polyline features into polygon features, optionally copying a label value from a point
 * layer into a new "Label" output field. BuildOutputFields adds that field and records its
 * position in m_labelIndex, UpdateFieldMapping moves that position into the final output layout,
 * and ConvertFeatures hands it to GroupAggregateCursor together with the snapping tolerance.
 * FindIntersections runs separately: it checks the license, then collects line endpoints, either
 * over all input features or once per unique value of the first group field. A point is reported
 * when two or more endpoints share exactly the same coordinates.
 */
using ObriNo.Licensing.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;

using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Properties;
using SoldeVik.IxdaVan.Tools.PolylinesToPolygons;

using BriteTra.Resources;

using License = SoldeVik.Common.Licensing.License;

namespace IxdaVan
{
    /// <summary>
    /// Class contains all necessary definitions and does the work for Polylines 2 Polygons (Polygonize Polylines) batch tool.
    /// </summary>
    internal sealed class PolylinesToPolygonsTool :
		GroupedConverter<Polylines2PolygonParams>
	{
		/// <summary>
		/// Output field name given to the copied label field, whatever the display field of the
		/// label layer is called.
		/// </summary>
		private const string LabelFieldName = "Label";

		/// <summary>
		/// Index of Label field in fields array
		/// </summary>
		private int m_labelIndex = -1;

        /// <summary>
		/// Public constructor which takes strongly typed parameters instead of IGPValueTable
		/// </summary>
		/// <param name="parameters"></param>
        public PolylinesToPolygonsTool(Polylines2PolygonParams parameters)
            : base(parameters)
        {
        }

		#region Base overrides

		/// <summary>
		/// The output is always a polygon feature class, even though the input holds polylines.
		/// </summary>
		protected override esriGeometryType GeometryType
		{
			get { return esriGeometryType.esriGeometryPolygon; }
		}

		protected override int DefaultCapacity
		{
			get { return 4; }
		}

        protected override IFields BuildOutputFields(IFields inputFields, IReadOnlyList<Int32> originFieldMap,
                                                      esriGeometryType shapeType, ISpatialReference spatialReference,
                                                      out IList<Int32> newFieldMap)
		{
            // The base builds the output fields and newFieldMap; everything below only appends the
            // optional label field at the end of both.
            IFieldsEdit fields = (IFieldsEdit)base.BuildOutputFields(inputFields, originFieldMap, shapeType, spatialReference, out newFieldMap);

			if (fields == null)
				return null;

            // If we should use labels from some points, add fields with values.
            //
            if (Parameters.UseLabelPoint)
            {
                // When labels are requested but no label layer, or no matching display field, is
                // available, the fields come back unchanged and m_labelIndex stays -1, so the
                // cursor later gets no label position.
                if (Parameters.LabelPointLayer == null)
                {
                    return fields;
                }
                string displayLabel = Parameters.LabelPointLayer.DisplayField;

                IFields pfields = ((ITable)Parameters.LabelPointLayer).Fields;
                int index = pfields.FindField(displayLabel);
                if (index < 0)
                {
                    return fields;
                }
                // Copying the definition keeps the type and length of the point layer's display
                // field; only the name and nullability are changed, and nullable lets polygons
                // without a label point stay empty.
                IFieldEdit field = (IFieldEdit)CopyFieldDefinition(pfields.Field[index]);

                field.Name = LabelFieldName;
                field.IsNullable = true;
                fields.AddField(field);
                newFieldMap.Add(-1); // and add to map, so this field has no link with value.
                m_labelIndex = newFieldMap.Count - 1; // save position where label index field is.
            }
            return fields; 
		}

        protected override void UpdateFieldMapping(IFields fields_InputFields, IFields fields_OutputFields, ref IList<Int32> rec_NewFieldMap)
        {
            List<int> controlMap;
            IList<int> fieldMap = null;
            // fieldMap is rebuilt from scratch against the output workspace's SQL syntax; each
            // entry with a value other than -1 is used below as an index into rec_NewFieldMap.
            fields_InputFields.UpdateFieldMapping(fields_OutputFields, Parameters.OutputStorage.Workspace as ISQLSyntax, ref fieldMap);

            controlMap = fieldMap.ToList();

			int fieldCount = fieldMap.Count;
			for (int i = 0; i < fieldCount; i++)
			{
				// Entries equal to -1 are copied into controlMap unchanged, so output fields with
				// no source stay unlinked.
				int index = fieldMap[i];
				if (index != -1)
				{
					// this field has value in cursor, so reset to that value.
					controlMap[i] = rec_NewFieldMap[index];
				}
			}

			// The caller's map is replaced by the composed one, so later steps read source
			// positions through both mappings.
			rec_NewFieldMap = controlMap;
			// IndexOf finds the position whose entry equals the old label position; if no entry
			// matches, m_labelIndex becomes -1 and labelling is dropped.
			if (m_labelIndex != -1)
			{
				// map indexes of incoming and outgoing fields
				m_labelIndex = fieldMap.IndexOf(m_labelIndex);
			}
		}

		/// <summary>
		/// Method which creates the operation which will process input features.
		/// </summary>
		protected override GroupedRowOperation ConvertFeatures(IFeatureClass outfeatureClass, GroupConverterData converterData)
		{
            // And tolerance which we should use for joining lines in polygon.
            ISpatialReference spatialReference = ((IGeoDataset)Parameters.InputLayer).SpatialReference;

            // A non-zero user tolerance is converted from its own units into the units of the
            // input's spatial reference; a zero value falls back to that spatial reference's XY
            // tolerance.
            double xyTolerance = Parameters.Tolerance.Value != 0 ?
                UnitConverter.ConvertUnits(Parameters.Tolerance.Value, Parameters.Tolerance.Units, (ISpatialReferenceInfo)spatialReference) :
                (spatialReference as ISpatialReferenceTolerance).XYTolerance;

            // m_labelIndex is read here at call time, so the label position passed on depends on
            // BuildOutputFields and UpdateFieldMapping having already run.
            return new GroupAggregateCursor(
                Parameters.InputLayer as IAttributeTable,
                Parameters.UseSelected, Parameters.PolygonAlgorithm, null, outfeatureClass,
                converterData, xyTolerance, 
                new LayerSelection { Layer = Parameters.UseLabelPoint ? Parameters.LabelPointLayer : null, Index = m_labelIndex }
            );
		}

		public List<IPoint> FindIntersections(ITrackCancel trackCancel)
		{
            // A bound host ID must equal this machine's code, otherwise MemberAccessException is
            // thrown before any work starts.
            if (License.TimeLimitedLicense.Lic.NeedHostID)
            {
                if (License.TimeLimitedLicense.Lic.HostID != MachineIdentity.MachineCode)
                    throw new MemberAccessException();
            }
            switch (License.TimeLimitedLicense.Lic.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    {
                        // For perpetual and trial licenses an allowed window is built: fromDate
                        // becomes the latest of the protection date, creation date and activation
                        // date, and toDate the earliest of the limits below. A missing protection
                        // date gives default(DateTime).
                        DateTime creationDate = License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate != null ? License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value : new DateTime();
                        DateTime fromDate = DateTime.MinValue;
                        DateTime toDate = DateTime.MaxValue;

                        if (fromDate < creationDate)
                            fromDate = creationDate;

                        if (License.TimeLimitedLicense.Lic.CreationDate != null && fromDate < License.TimeLimitedLicense.Lic.CreationDate.Value)
                        {
                            fromDate = License.TimeLimitedLicense.Lic.CreationDate.Value;
                        }
                        if (License.TimeLimitedLicense.Lic.ActivationDate != null)
                        {
                            if (fromDate < License.TimeLimitedLicense.Lic.ActivationDate.Value)
                                fromDate = License.TimeLimitedLicense.Lic.ActivationDate.Value;

                            if (License.TimeLimitedLicense.Lic.ActivationLimit != null && License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                            {
                                // Example: activation on day 0 with ActivationLimit 30 sets toDate
                                // to day 30, unless a later check picks an earlier date.
                                if (toDate > License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value))
                                {
                                    toDate = License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                                }
                            }
                        }
                        // The expiration date only narrows the window when UseExpirationDate is
                        // set.
                        if (License.TimeLimitedLicense.Lic.ExpirationDate != null && License.TimeLimitedLicense.Lic.UseExpirationDate)
                        {
                            if (toDate > License.TimeLimitedLicense.Lic.ExpirationDate.Value)
                            {
                                toDate = License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                            }
                        }
                        // The day limit is counted from the protection date held in creationDate,
                        // not from the license creation date.
                        if (License.TimeLimitedLicense.Lic.DayLimit != null && License.TimeLimitedLicense.Lic.DayLimit.Value > 0)
                        {
                            if (toDate > creationDate.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value))
                            {
                                toDate = creationDate.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value);
                            }
                        }
                        TimeSpan day = new TimeSpan(1, 0, 0, 0);
                        DateTime currentDateTime = DateTime.Now;
                        DateTime utc = currentDateTime.ToUniversalTime();
                        // The current UTC time may be up to one day before fromDate but not after
                        // toDate; outside that range NotSupportedException is thrown.
                        if (fromDate > utc + day || utc > toDate)
                            throw new NotSupportedException();
                        break;
                    }
                case LicenseUsageType.Subscription:
                    // A null remaining time passes. When the time is used up, the extra days are
                    // checked, and NotImplFault126 is thrown only when both are exhausted.
                    TimeSpan? leftTime = License.TimeLimitedLicense.Lic.DaysLeftByUsageType;
                    if (leftTime != null && leftTime.Value.TotalSeconds <= 0)
                    {
                        leftTime = License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
                        if (leftTime == null || leftTime.Value.TotalSeconds <= 0) throw new NotImplFault126();
                    }
                    break;
                // A license with no usage type throws SystemException, and any value not listed
                // throws InvalidCastFault127.
                case LicenseUsageType.None:
                    throw new SystemException();
                default:
                    throw new InvalidCastFault127();
            }
			// The helper is disposed in the outer finally, whichever return path is taken or
			// whatever exception is thrown.
			TrackCancelHelper cancel = new TrackCancelHelper(trackCancel);
			try
			{
				cancel.Message = Resource.Polylines2PolygonCmd_FindingIntersections;

				cancel.VerifyCancellation<UserCancelException>();

				// Without grouping, a single pass with an empty filter covers every input feature,
				// or every selected feature when UseSelected is set.
				if (!Parameters.UseGroup)
				{
					return GetIntersections(cancel, new QueryFilterClass());
				}

				List<IPoint> pointList = new List<IPoint>();
				int count;
				ICursor cursor = new SelectionInputCursorCreator
                {
                    Table = Parameters.InputLayer as IAttributeTable,
                    UseSelection = Parameters.UseSelected,
                    Filter = new QueryFilterClass()
                }.CreateCursor(cancel, out count);
				try
				{
					var table = (ITable)Parameters.InputLayer;
					// Only the first group field is used; further group fields do not split the
					// search.
					var field = Parameters.GroupFields.FirstOrDefault();
					var f = (string)(field == null ? null : field.Name);

					// Get the groups in the features
					int index = table.FindField(f);
					esriFieldType fieldType = table.Fields.get_Field(index).Type;

					// The unique values are read through the cursor, which is then released in the
					// finally below.
					IEnumerator values = new DataStatisticsClass { Field = f, Cursor = cursor }.UniqueValues;
					values.Reset();
					while (values.MoveNext())
					{
						// Each unique value becomes its own where clause, so endpoints are matched
						// only within one group, and the per-group results are concatenated.
						var filter = new QueryFilterClass
						{
							WhereClause = ValueToStringHelper(f, values.Current, fieldType)
						};

						pointList.AddRange(GetIntersections(cancel, filter));
					}
				}
				finally
				{
					if (cursor != null)
						Marshal.ReleaseComObject(cursor);
				}

				return pointList;
			}
			finally
			{
                if (cancel != null)
				    cancel.Dispose();
			}
		}

		/// <summary>
		/// Builds a where clause for one value. For example, null gives "Name is null", O'Neil in a
		/// string field gives "Name = 'O''Neil'", and a double shown as 3,5 under a comma-decimal
		/// culture gives "Value = 3.5".
		/// </summary>
		private static string ValueToStringHelper(string field, object value, esriFieldType fieldType)
		{
			double number;

			if (value == null)
				return string.Format("{0} is null", field);

			// Convert.ToString formats with the current culture, which is why numbers are parsed
			// back with CurrentCulture before being rewritten in invariant form.
			var strValue = Convert.ToString(value);
			switch (fieldType)
			{
				case esriFieldType.esriFieldTypeSingle:
				case esriFieldType.esriFieldTypeDouble:
					if (double.TryParse(strValue, NumberStyles.Any, CultureInfo.CurrentCulture, out number))
					{
						strValue = number.ToString(CultureInfo.InvariantCulture);
					}

					break;
			}

			// Doubling single quotes keeps a quote inside the value from ending the SQL string
			// literal.
			if (fieldType == esriFieldType.esriFieldTypeString)
				strValue = strValue.Replace("'", "''");

			string format = fieldType == esriFieldType.esriFieldTypeString ? "{0} = '{1}'" : "{0} = {1}";
			return string.Format(format, field, strValue);
		}

		private List<IPoint> GetIntersections(TrackCancelHelper cancel, IQueryFilter filter)
		{
            // The features allowed by the filter are unioned into one collection; with fewer than
            // two geometries there are no shared endpoints to look for.
            IGeometryCollection collection = GeometryUtils.BuildUnionGeometry(Parameters.InputLayer, Parameters.UseSelected,
                                                                            filter) as IGeometryCollection;
            if (collection == null || collection.GeometryCount < 2)
            { // impossible to find intersections without any lines
                return new List<IPoint>();
            }
            int geometryCount = collection.GeometryCount;
            // for every line we must to add from and to point. 
            // Furthermore, every line must intersects with another at least twice. So we account for closed lines
            int progressorMaxCount = geometryCount * 3 - 1; 

			// The progressor maximum equals one step per geometry plus one per endpoint after the
			// first. For 4 lines that is 4 + 7 = 11 = 4 * 3 - 1.
			cancel.SetProgressorValues(0, progressorMaxCount, 1);

			cancel.VerifyCancellation<UserCancelException>();

			List<IPoint> pointList = new List<IPoint>(geometryCount * 2);

			// Loop through geometry and get from and to points of every geometry part
			for (int i = 0; i < geometryCount; i++)
			{
				cancel.Step();
				cancel.VerifyCancellation<UserCancelException>();
				var path = collection.get_Geometry(i) as IPath;
				// it can be not path, but segment. So, we should check it...
				if (path != null)
				{
					// Both ends are added even for a closed path, so its start and end coincide
					// and are reported as one point.
					pointList.Add(path.FromPoint);
					pointList.Add(path.ToPoint);
				}
			}
			cancel.VerifyCancellation<UserCancelException>();

			// Sorting by X, then Y, puts identical coordinates next to each other, so one linear
			// pass finds every repeat.
			pointList.Sort(
				(point1, point2) =>
				{
					int result = point1.X.CompareTo(point2.X);
					if (result == 0)
						result = point1.Y.CompareTo(point2.Y);

					return result;
				} );

			// hasPoint marks that previousPoint has already matched at least one neighbour in the
			// current run of equal points.
			bool hasPoint = false;
			IPoint previousPoint = pointList.Count > 0 ? pointList[0] : null;
			List<IPoint> result1 = new List<IPoint>();
			// finally, loop over sorted point list and find all equal points (equivalent of intersection points).
			for (int i = 1; previousPoint != null && i < pointList.Count; i++)
			{
				cancel.Step();
				cancel.VerifyCancellation<UserCancelException>();

				// A difference below double.Epsilon only holds for identical coordinates;
				// tolerance plays no part here. For the sorted points A, A, B, C, C the pass adds
				// A when B arrives.
				if (Math.Abs(previousPoint.X - pointList[i].X) < double.Epsilon && Math.Abs(previousPoint.Y - pointList[i].Y) < double.Epsilon)
				{
					hasPoint = true;
				}
				else if (hasPoint)
				{
					result1.Add(previousPoint);
					hasPoint = false;
				}

				previousPoint = pointList[i];
			}

			// A run that reaches the end of the list is added here; in A, A, B, C, C this adds C,
			// giving the result A, C.
			if (hasPoint)
				result1.Add(previousPoint);

			return result1;
		}
		#endregion
	}
}
