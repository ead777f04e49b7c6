/*
 * Exports the features of one layer to a GPX file, after first checking that the current license
 * allows it. Export runs the license check, then picks a converter from the requested GPX feature
 * type and the layer's geometry type, fills a new GPX dataset and saves it to the output path.
 * Every converter follows the same steps: work out field index arrays, open a cursor and set up
 * progress, project each geometry to outSR, copy its attributes, and add the result to the
 * dataset. The point-to-route and point-to-track converters hold all points in memory and group
 * them by route, track and segment ID only after the cursor is finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.Common.Converters;
using SoldeVik.Common.Licensing;
using SoldeVik.GPX;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Utilities;
using SoldeVik.IxdaVan.Tools.Properties;
using BriteTra.Resources;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using LicenseUsageType = ObriNo.Licensing.Core.LicenseUsageType;

namespace IxdaVan
{
	internal partial class GpxExporter
	{
		/// <summary>
		/// Export settings from the constructor; they choose the feature type, source layer, output
		/// path, attribute overrides and the time and extension behaviour.
		/// </summary>
		private readonly ExportSettings _opt;
		/// <summary>
		/// Spatial reference that every exported geometry is projected into before its X and Y
		/// become longitude and latitude.
		/// </summary>
		private readonly ISpatialReference outSR;

		public GpxExporter(ExportSettings opt)
		{
			// A null settings object is rejected here, so the other members can read _opt without
			// checking it.
			if (opt == null)
                throw new ArgumentNullException("options");
			_opt = opt;
			// outSR is set once here and read by every converter through CloneAndConvertGeo and
			// CloneAndProject.
			outSR = SpatialReferences.WGS84;
        }

        /// <summary>
        /// Checks the license and then runs the conversion; any license failure throws before the
        /// dataset is created, so nothing is written.
        /// </summary>
        public void Export(TrackCancelHelper trackCancel)
        {
			// One day of tolerance, added to the current UTC time when it is compared with the
			// earliest allowed date.
			var ts = new TimeSpan(1, 0, 0, 0);
            // A license bound to a host passes only when its HostID has a value equal to
            // MachineIdentity.MachineCode; a missing HostID also throws SysFault063.
            if (License.TimeLimitedLicense.Lic.NeedHostID)
            {
                int? hostId = License.TimeLimitedLicense.Lic.HostID;
                if (!hostId.HasValue || hostId.Value != MachineIdentity.MachineCode)
                    throw new SysFault063();
            }

            switch (License.TimeLimitedLicense.Lic.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                {
                    // When the license has no protection date, the first day of year 1 is used,
                    // which sets no real lower bound.
                    DateTime protectionDate = License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime(1, 1, 1);
                    // The allowed window begins as the widest possible range and is narrowed step
                    // by step: min becomes the latest of the protection, creation and activation
                    // dates, and maxValue becomes the earliest of the limits below.
                    DateTime min = DateTime.MinValue;
                    DateTime maxValue = DateTime.MaxValue;
                    if (min < protectionDate)
                        min = protectionDate;
                    if (License.TimeLimitedLicense.Lic.CreationDate.HasValue &&
                        min < License.TimeLimitedLicense.Lic.CreationDate.Value)
                        min = License.TimeLimitedLicense.Lic.CreationDate.Value;
                    if (License.TimeLimitedLicense.Lic.ActivationDate.HasValue)
                    {
                        if (min < License.TimeLimitedLicense.Lic.ActivationDate.Value)
                            min = License.TimeLimitedLicense.Lic.ActivationDate.Value;
                        // An activation limit counts in days from the activation date; a zero or
                        // negative limit adds no bound.
                        if (License.TimeLimitedLicense.Lic.ActivationLimit.HasValue &&
                            License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0 &&
                            maxValue > License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value))
                            maxValue = License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                    }
                    // The expiration date is used only when UseExpirationDate is set as well.
                    if (License.TimeLimitedLicense.Lic.ExpirationDate.HasValue &&
                        License.TimeLimitedLicense.Lic.UseExpirationDate &&
                        maxValue > License.TimeLimitedLicense.Lic.ExpirationDate.Value)
                        maxValue = License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                    // The day limit counts from protectionDate, not from activation. Example:
                    // protection date March 1 with DayLimit 30 caps maxValue at March 31, unless
                    // an earlier cap is already in place.
                    if (License.TimeLimitedLicense.Lic.DayLimit.HasValue &&
                        License.TimeLimitedLicense.Lic.DayLimit.Value > 0 &&
                        maxValue > protectionDate.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value))
                        maxValue = protectionDate.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value);

                    DateTime now = DateTime.Now;
                    DateTime utcNow = now.ToUniversalTime();

                    // Fails when the window has not yet begun or has already ended. Example: if
                    // min is tomorrow at 12:00 UTC and it is now 13:00 UTC today, utcNow + ts is
                    // tomorrow at 13:00, which is not earlier than min, so the start test passes.
                    if (!(min <= utcNow + ts) || !(utcNow <= maxValue))
                        throw new NullRefFault064();
                    if (License.TimeLimitedLicense.Lic.UsageType == default(LicenseUsageType))
                        throw new MemberAccessException();
                    break;
                }
                case LicenseUsageType.Subscription:
                {
                    // A subscription with no DaysLeftByUsageType value passes. It fails only when
                    // both the regular and the extra remaining time are used up.
                    TimeSpan? daysLeft = License.TimeLimitedLicense.Lic.DaysLeftByUsageType;
                    if (daysLeft.HasValue && daysLeft.Value.TotalSeconds <= 0.0)
                    {
                        TimeSpan? extraDaysLeft = License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
                        if (!extraDaysLeft.HasValue || extraDaysLeft.Value.TotalSeconds <= 0.0)
                            throw new InvalidCastException();
                    }
                    break;
                }
                // A license with no usage type throws SystemException, and any other usage type
                // throws InvalidOperationException, so only the three cases above can reach the
                // export.
                case LicenseUsageType.None:
                    throw new SystemException();
                default:
                    throw new InvalidOperationException();
            }

            try
            {
                var a = _opt.FeatureType;
				// A fresh dataset is created for each call and is saved only after the chosen
				// converter has finished.
				var dsGpx = GpxDatasetFactory.Instance.Create();
                var layer = _opt.FeatureLayer;
                var shapeType = layer.FeatureClass.ShapeType;

                // Waypoints always go through the point converter, whatever the layer's geometry
                // type. For Route and Track, polylines and polygons use the curve converters and
                // points use the grouping converters; any other geometry type adds nothing, but
                // the empty dataset is still saved.
                if (a == GpxFeatureType.WayPoint)
					ConvertPointsToWayPoints(layer, dsGpx, trackCancel);
				else if (a == GpxFeatureType.Route)
				{
					if (shapeType == esriGeometryType.esriGeometryPolyline || shapeType == esriGeometryType.esriGeometryPolygon)
						ConvertPolycurvesToRoutes(layer, dsGpx, trackCancel);
					else if (shapeType == esriGeometryType.esriGeometryPoint)
						ConvertPointsToRoutes(layer, dsGpx, trackCancel);
				}
				else if (a == GpxFeatureType.Track)
				{
					if (shapeType == esriGeometryType.esriGeometryPolyline || shapeType == esriGeometryType.esriGeometryPolygon)
						ConvertPolycurvesToTracks(layer, dsGpx, trackCancel);
					else if (shapeType == esriGeometryType.esriGeometryPoint)
						ConvertPointsToTracks(layer, dsGpx, trackCancel);
				}
				GpxHelpers.SaveDataset(dsGpx, _opt.OutputPath);
			}
			catch (Exception err)
			{
				// The error is logged and then rethrown with a bare throw, which keeps the
				// original stack trace for the caller. This also covers cancellation and the
				// curve-geometry error.
				Logger.Error(err);
                throw;
			}
		}

		/// <summary>
		/// Sets the progress range to 0..count with a step of 1 and shows a first message for
		/// position 0. Each converter calls it right after opening its cursor, once count is known.
		/// </summary>
		private static void RetrieveTotalCount(TrackCancelHelper helper, IFeatureLayer layer, int count)
		{
			helper.Message = string.Format(Resource.ExportingFeatures, layer.Name, 0, count);
			helper.MinRange = 0;
			helper.MaxRange = count;
			helper.StepValue = 1;
		}

		/// <summary>
		/// Attributes are always requested. Extensions is added only when UseLocalTime is set, and
		/// that flag decides whether the converters build the link and extension index arrays or
		/// leave them null.
		/// </summary>
		private ExportOptions2 GetExportOptions()
		{
			return _opt.UseLocalTime ? ExportOptions2.Attributes | ExportOptions2.Extensions : ExportOptions2.Attributes;
		}

		/// <summary>
		/// Each point feature becomes one waypoint, added to the dataset as soon as it is read.
		/// </summary>
		private void ConvertPointsToWayPoints(IFeatureLayer source, IGpxDataset dest, TrackCancelHelper trackCancel)
		{
			bool hasZ = FeatureClassUtils.GetHasZ(source.FeatureClass);
			ITable table = ((IDisplayTable)source).DisplayTable;
			ExportOptions2 options = GetExportOptions();
			// The index arrays are worked out once per export and reused for every row, so each
			// feature needs only indexed value reads.
			int[] fieldIndexes = GpxFieldIndexMapper.GetFieldIndexes(table, GpxFeatureType.WayPoint, options, _opt.AttributeNameOverrides);
			int[] linkIndexes = options.HasFlag(ExportOptions2.Extensions) ? GpxFieldIndexMapper.GetUnprefixedFieldIndexes(table) : null;
			int[] extensionIndexes = options.HasFlag(ExportOptions2.Extensions) ? GpxFieldIndexMapper.GetExtensionFieldIndexes(table, GpxFeatureType.WayPoint) : null;

			SchemaDefinition gpxWayPointSchema = GpxHelpers.GetSchemaDefinition(GpxFeatureType.WayPoint);
			int count;
			var cursor = RetrieveCursor(trackCancel, source, null, out count);
            RetrieveTotalCount(trackCancel, source, count);
			IFeature feature;
			// A feature whose geometry is null or projects to empty is skipped without calling
			// Step, so Position can end below count.
			while ((feature = cursor.NextRow() as IFeature) != null)
			{
				// Cancellation is checked before each row. It throws OperationCanceledException,
				// which Export logs and rethrows.
				trackCancel.VerifyCancellation<OperationCanceledException>();
				IPoint point = GeometryUtils.GetShape<IPoint>(feature);
				var gpxPoint = CloneAndConvertGeo<GpxWayPoint>(point, hasZ, def => new GpxWayPoint(def), gpxWayPointSchema);
				if (gpxPoint == null)
                    continue;
				SetFeatureValues(gpxPoint, feature, fieldIndexes, linkIndexes, extensionIndexes, null);
                SetTimeIfNeeded(gpxPoint);
				dest.AddFeature(gpxPoint);
				trackCancel.Step();
				// The progress text is refreshed only at every 20th step. Example: at Position 40
				// the message is rewritten, at 41 it is not.
				if (trackCancel.Position % 20 != 0)
					continue;
				trackCancel.Message = string.Format(Resource.ExportingFeatures, source.Name, trackCancel.Position, count);
			}
		}

		/// <summary>
		/// Collects every point feature as a route point, then builds one route for each RouteID
		/// once the cursor is finished.
		/// </summary>
		private void ConvertPointsToRoutes(IFeatureLayer source, IGpxDataset dest, TrackCancelHelper trackCancel)
		{
			IFeatureClass featureClass = source.FeatureClass;
			bool hasZ = FeatureClassUtils.GetHasZ(featureClass);
			ITable table = ((IDisplayTable)source).DisplayTable;
			ExportOptions2 options = GetExportOptions();
			int[] fieldIndexes = GpxFieldIndexMapper.GetFieldIndexes(table, GpxFeatureType.RoutePoint, options, _opt.AttributeNameOverrides);
			int[] linkIndexes = options.HasFlag(ExportOptions2.Extensions) ? GpxFieldIndexMapper.GetUnprefixedFieldIndexes(table) : null;
			int[] extensionIndexes = options.HasFlag(ExportOptions2.Extensions) ? GpxFieldIndexMapper.GetExtensionFieldIndexes(table, GpxFeatureType.RoutePoint) : null;
			string[] serviceFields = GpxHelpers.GetServiceFieldNames(GpxFeatureType.RoutePoint);

			QueryFilterClass queryFilterClass = null;
			// The filter is used only when all service fields exist in the layer's display table
			// and the feature class is not an event source. Its PostfixClause is built from the
			// service field names joined with looked-up strings; without it the cursor opens
			// unfiltered.
			if (serviceFields.All(f => FieldExtensionMethods.IsFieldNameExists((IDisplayTable)source, f)) && !(featureClass is IEventSource))
			{
				queryFilterClass = new QueryFilterClass();
				queryFilterClass.PostfixClause = string.Concat(StringLookup.Decrypt("", 58553),
					string.Join(StringLookup.Decrypt("", 60388), serviceFields.Select(f => string.Concat(f, StringLookup.Decrypt("", 59626)))));
			}

			// Service field positions are looked up by unqualified name and passed to
			// SetFeatureValues, which stores them as ServiceValues. FindField returns -1 for a
			// field that is not present.
			int[] serviceIndexes = serviceFields.Select(f => FieldExtensionMethods.GetUnqualifiedFields(table).FindField(f)).ToArray();
			List<GpxRoutePoint> list = new List<GpxRoutePoint>();
			SchemaDefinition gpxRouteSchema = GpxHelpers.GetSchemaDefinition(GpxFeatureType.Route);
			SchemaDefinition gpxRoutePointSchema = GpxHelpers.GetSchemaDefinition(GpxFeatureType.RoutePoint);
			int count;
			var cursor = RetrieveCursor(trackCancel, source, queryFilterClass, out count);
			RetrieveTotalCount(trackCancel, source, count);
			IFeature feature;
			while ((feature = cursor.NextRow() as IFeature) != null)
			{
				trackCancel.VerifyCancellation<OperationCanceledException>();
				IPoint point = GeometryUtils.GetShape<IPoint>(feature);
				var routePoint = CloneAndConvertGeo<GpxRoutePoint>(point, hasZ, def => new GpxRoutePoint(def), gpxRoutePointSchema);
				if (routePoint == null)
					continue;
				SetFeatureValues(routePoint, feature, fieldIndexes, linkIndexes, extensionIndexes, serviceIndexes);
				SetTimeIfNeeded(routePoint);
				list.Add(routePoint);
				trackCancel.Step();
				if (trackCancel.Position % 20 != 0)
					continue;
				trackCancel.Message = string.Format(Resource.ExportingFeatures, source.Name, trackCancel.Position, count);
			}

			// OrderBy is a stable sort, so points in one route keep their cursor order. GroupBy
			// then yields the routes in ascending RouteID order.
			foreach (var group in list.OrderBy(pt => pt.RouteID).GroupBy(pt => pt.RouteID))
				dest.AddFeature(new GpxRoute(gpxRouteSchema) { Points = new List<IGeoPoint>(group) });
			// The list holds every converted point until this point, so memory use grows with the
			// size of the layer.
			list.Clear();
		}

		/// <summary>
		/// Works like the route version, but groups twice: by TrackID into tracks, then inside each
		/// track by SegmentID into segments.
		/// </summary>
		private void ConvertPointsToTracks(IFeatureLayer source, IGpxDataset dest, TrackCancelHelper trackCancel)
		{
			IFeatureClass featureClass = source.FeatureClass;
			bool hasZ = FeatureClassUtils.GetHasZ(featureClass);
			ITable table = ((IDisplayTable)source).DisplayTable;
			ExportOptions2 options = GetExportOptions();
			int[] fieldIndexes = GpxFieldIndexMapper.GetFieldIndexes(table, GpxFeatureType.TrackPoint, options, _opt.AttributeNameOverrides);
			int[] linkIndexes = options.HasFlag(ExportOptions2.Extensions) ? GpxFieldIndexMapper.GetUnprefixedFieldIndexes(table) : null;
			int[] extensionIndexes = options.HasFlag(ExportOptions2.Extensions) ? GpxFieldIndexMapper.GetExtensionFieldIndexes(table, GpxFeatureType.TrackPoint) : null;
			string[] serviceFields = GpxHelpers.GetServiceFieldNames(GpxFeatureType.TrackPoint);

			QueryFilterClass queryFilterClass = null;
			if (serviceFields.All(f => FieldExtensionMethods.IsFieldNameExists((IDisplayTable)source, f)) && !(featureClass is IEventSource))
			{
				queryFilterClass = new QueryFilterClass();
				queryFilterClass.PostfixClause = string.Concat(StringLookup.Decrypt("", 58553),
					string.Join(StringLookup.Decrypt("", 60388), serviceFields.Select(f => string.Concat(f, StringLookup.Decrypt("", 59626)))));
			}

			int[] serviceIndexes = serviceFields.Select(f => FieldExtensionMethods.GetUnqualifiedFields(table).FindField(f)).ToArray();
			List<GpxTrackPoint> list = new List<GpxTrackPoint>();
			SchemaDefinition gpxTrackSchema = GpxHelpers.GetSchemaDefinition(GpxFeatureType.Track);
			SchemaDefinition gpxTrackPointSchema = GpxHelpers.GetSchemaDefinition(GpxFeatureType.TrackPoint);
			int count;
			var cursor = RetrieveCursor(trackCancel, source, queryFilterClass, out count);
			RetrieveTotalCount(trackCancel, source, count);
			IFeature feature;
			while ((feature = cursor.NextRow() as IFeature) != null)
			{
				trackCancel.VerifyCancellation<OperationCanceledException>();
				IPoint point = GeometryUtils.GetShape<IPoint>(feature);
				var trackPoint = CloneAndConvertGeo<GpxTrackPoint>(point, hasZ, def => new GpxTrackPoint(def), gpxTrackPointSchema);
				if (trackPoint == null)
					continue;
				SetFeatureValues(trackPoint, feature, fieldIndexes, linkIndexes, extensionIndexes, serviceIndexes);
				SetTimeIfNeeded(trackPoint);
				list.Add(trackPoint);
				trackCancel.Step();
				if (trackCancel.Position % 20 != 0)
					continue;
				trackCancel.Message = string.Format(Resource.ExportingFeatures, source.Name, trackCancel.Position, count);
			}

			// Segments are ordered by SegmentID inside each track. Because both sorts are stable,
			// points in a segment keep their cursor order.
			foreach (var group in list.OrderBy(pt => pt.TrackID).GroupBy(pt => pt.TrackID))
			{
				var gpxTrack = new GpxTrack(gpxTrackSchema);
				gpxTrack.Segments = group.OrderBy(pt => pt.SegmentID)
					.GroupBy(pt => pt.SegmentID)
					.Select(g => new GpxTrackSegment { Points = new List<IGeoPoint>(g) })
					.ToArray();
				dest.AddFeature(gpxTrack);
			}
			list.Clear();
		}

		/// <summary>
		/// Each polyline or polygon feature becomes one route whose points are the projected
		/// vertices of the shape.
		/// </summary>
		private void ConvertPolycurvesToRoutes(IFeatureLayer source, IGpxDataset dest, TrackCancelHelper trackCancel)
		{
			IFeatureClass featureClass = source.FeatureClass;
			bool spatialCoord = FeatureClassUtils.GetHasZ(featureClass);
			ITable table = ((IDisplayTable)source).DisplayTable;
			ExportOptions2 options = GetExportOptions();
			int[] routeFields = GpxFieldIndexMapper.GetFieldIndexes(table, GpxFeatureType.Route, options, _opt.AttributeNameOverrides);
			int[] routeLinks = options.HasFlag(ExportOptions2.Extensions) ? GpxFieldIndexMapper.GetUnprefixedFieldIndexes(table) : null;
			int[] routeExtensions = options.HasFlag(ExportOptions2.Extensions) ? GpxFieldIndexMapper.GetExtensionFieldIndexes(table, GpxFeatureType.Route) : null;
			SchemaDefinition gpxRoute = GpxHelpers.GetSchemaDefinition(GpxFeatureType.Route);
			SchemaDefinition gpxDef = GpxHelpers.GetSchemaDefinition(GpxFeatureType.RoutePoint);
			int count;
			var cursor = RetrieveCursor(trackCancel, source, null, out count);
			RetrieveTotalCount(trackCancel, source, count);
			// Projects one vertex into a route point and sets its time. The query below drops
			// vertices that come back null.
			Func<IPoint, GpxRoutePoint> map = p =>
			{
				GpxRoutePoint routePoint = CloneAndConvertGeo<GpxRoutePoint>(p, spatialCoord, def => new GpxRoutePoint(def), gpxDef);
				SetTimeIfNeeded(routePoint);
				return routePoint;
			};
			IFeature feature;
			while ((feature = cursor.NextRow() as IFeature) != null)
			{
				trackCancel.VerifyCancellation<OperationCanceledException>();

				var shape = GeometryUtils.GetShape<IPolycurve>(feature);
				// The clone is projected, so the feature's own geometry is not changed.
				var polycurve = shape == null ? (IPolycurve)null : GeometryUtils.CloneAndProject<IPolycurve>(shape, outSR);
				GpxRoute route = new GpxRoute(gpxRoute);
				// A feature with a null or empty shape still gives a route with its attributes but
				// with no points assigned.
				if (!GeometryUtils.IsNullOrEmpty(polycurve))
				{
                    // Geometry that contains curves stops the whole export with this exception,
                    // and Export then saves nothing.
                    if (GeometryUtils.HasCurves(polycurve))
						throw new Exception(Resources.ResourceString15);
                    IEnumerable<GpxRoutePoint> gpxRoutePoints = from pt in GeometryUtils.GetPoints(polycurve)
                                                                select map(pt) into pt
																where pt != null
																select pt;

					// ToList runs the deferred query, so every vertex is projected here, once for
					// each feature.
					route.Points = gpxRoutePoints.ToList<IGeoPoint>();
				}
				SetFeatureValues(route, feature, routeFields, routeLinks, routeExtensions, null);
				dest.AddFeature(route);
				trackCancel.Step();
				if (trackCancel.Position % 20 != 0)
					continue;
			    trackCancel.Message = string.Format(Resource.ExportingFeatures, source.Name, trackCancel.Position, count);
			}
		}

		/// <summary>
		/// Each polyline or polygon feature becomes one track, and every part of its geometry
		/// becomes one track segment.
		/// </summary>
		private void ConvertPolycurvesToTracks(IFeatureLayer source, IGpxDataset dest, TrackCancelHelper trackCancel)
		{
			IFeatureClass featureClass = source.FeatureClass;
			bool spatialCoord = FeatureClassUtils.GetHasZ(featureClass);
			ITable table = ((IDisplayTable)source).DisplayTable;
			ExportOptions2 options = GetExportOptions();
			int[] trackFields = GpxFieldIndexMapper.GetFieldIndexes(table, GpxFeatureType.Track, options, _opt.AttributeNameOverrides);
			int[] trackLinks = options.HasFlag(ExportOptions2.Extensions) ? GpxFieldIndexMapper.GetUnprefixedFieldIndexes(table) : null;
			int[] trackExtensions = options.HasFlag(ExportOptions2.Extensions) ? GpxFieldIndexMapper.GetExtensionFieldIndexes(table, GpxFeatureType.Track) : null;
			SchemaDefinition gpxTrack = GpxHelpers.GetSchemaDefinition(GpxFeatureType.Track);
			SchemaDefinition gpxDef = GpxHelpers.GetSchemaDefinition(GpxFeatureType.TrackPoint);
			int count;
			var cursor = RetrieveCursor(trackCancel, source, null, out count);
			RetrieveTotalCount(trackCancel, source, count);
			Func<IPoint, GpxTrackPoint> mapPoint = pt =>
			{
				GpxTrackPoint trackPoint = CloneAndConvertGeo<GpxTrackPoint>(pt, spatialCoord, def => new GpxTrackPoint(def), gpxDef);
				SetTimeIfNeeded(trackPoint);
				return trackPoint;
			};
			// Turns one geometry part into a segment of converted vertices, leaving out vertices
			// that fail to project.
			Func<ISegmentCollection, GpxTrackSegment> map = p =>
						new GpxTrackSegment()
						{
                            Points = GeometryUtils.GetPoints(p).Select(mapPoint).Where(pt => pt != null).ToList<IGeoPoint>()
						};
			IFeature feature;
			while ((feature = cursor.NextRow() as IFeature) != null)
			{
				trackCancel.VerifyCancellation<OperationCanceledException>();
				var shape = GeometryUtils.GetShape<IPolycurve>(feature);
				var polycurve = shape == null ? (IPolycurve)null : GeometryUtils.CloneAndProject<IPolycurve>(shape, outSR);
				var gpxTracks = new GpxTrack(gpxTrack);
				if (!GeometryUtils.IsNullOrEmpty(polycurve))
				{
					if (GeometryUtils.HasCurves(polycurve))
						throw new Exception(Resources.ResourceString15);
                    // Parts are mapped in the order GetParts returns them, so segment order
                    // follows the part order of the geometry.
                    gpxTracks.Segments = GeometryUtils.GetParts(polycurve).Select(map).ToList<ISegment2>();
				}
				SetFeatureValues(gpxTracks, feature, trackFields, trackLinks, trackExtensions, null);
				dest.AddFeature(gpxTracks);
				trackCancel.Step();
				if (trackCancel.Position % 20 != 0)
					continue;
				trackCancel.Message = string.Format(Resource.ExportingFeatures, source.Name, trackCancel.Position, count);
			}
		}

		/// <summary>
		/// Builds the input cursor through SelectionInputCursorCreator, which also returns the row
		/// count that the progress range uses.
		/// </summary>
		private ICursor RetrieveCursor(TrackCancelHelper trackCancel, IFeatureLayer layer, QueryFilter filter, out int count)
		{
            SelectionInputCursorCreator selectionInputCursorCreator = new SelectionInputCursorCreator
            {
                Table = layer as IAttributeTable,
                Filter = filter,
                UseSelection = this._opt.IncludeAllFeatures,
                Recycling = true
            };
			return selectionInputCursorCreator.CreateCursor(trackCancel, out count);
		}

        /// <summary>
        /// Projects a clone of the point to outSR and returns null when the input is null or the
        /// result is empty. Otherwise the factory builds the GPX point, with X as longitude and Y
        /// as latitude.
        /// </summary>
        private T CloneAndConvertGeo<T>(IPoint point, bool hasZ, Func<SchemaDefinition, T> factory, SchemaDefinition definition) where T : GpxPoint
		{
            IPoint projected = point == null ? null : GeometryUtils.CloneAndProject<IPoint>(point, outSR);
            if (GeometryUtils.IsNullOrEmpty(projected))
                return default(T);

            T gpxPoint = factory(definition);
            gpxPoint.Longitude = projected.X;
            gpxPoint.Latitude = projected.Y;
            return gpxPoint;
        }

		/// <summary>
		/// When IncludeExtensions is set, every point converted through here gets the Unix epoch as
		/// its time.
		/// </summary>
		private void SetTimeIfNeeded(GpxPoint point)
		{
            if (_opt.IncludeExtensions)
                point.Time = new DateTime?(DateTimeUtilities.UnixEpoch);
        }

		/// <summary>
		/// Copies attribute values into the GPX feature in the order of each index array. Null
		/// arrays leave their properties untouched, so extensions, links and service values are
		/// written only when the caller built them.
		/// </summary>
		private void SetFeatureValues(GpxFeature gpxFeature, IFeature feature, int[] fieldIndexes, int[] linkIndexes, int[] extensionIndexes, int[] serviceIndexes = null)
		{
			gpxFeature.ObjectValues = fieldIndexes.Select<int, object>(index => GetFeatureValue(feature, index)).ToArray();
			if (linkIndexes != null)
			{
				// An empty link index array leaves Links unassigned. Blank or whitespace cells are
				// dropped, and the other cells are parsed by Link.FromString.
				if (linkIndexes.Length != 0)
                    gpxFeature.Links = linkIndexes.Select<int, Link>(index =>
					{
						string text = feature.get_Value(index) as string;
						if (string.IsNullOrWhiteSpace(text))
							return null;
						var link = new Link();
						link.FromString(text);
						return link;
					})
					.Where(l => l != null)
					.ToList();
            }
			// Extension values are stored as a list, while object and service values are stored as
			// arrays.
			if (extensionIndexes != null)
			  gpxFeature.ExtensionValues = extensionIndexes.Select<int, object>(index => GetFeatureValue(feature, index)).ToList();
			if (serviceIndexes != null)
			  gpxFeature.ServiceValues = serviceIndexes.Select<int, object>(index => GetFeatureValue(feature, index)).ToArray();
		}
	}
}
