/*
 * Builds a single-band raster from the point features of a layer, after a license check, and
 * returns it, clipped when a masking layer supplies geometry. InterpolateRaster gathers mask
 * geometry, checks how many features meet the clip, measures the point extent with GetPointsExtent
 * and sizes a centred grid. It then creates a dataset in the temp directory and streams tiles from
 * a FeatureTileSource into it through WriteTiles. Every cursor comes from one
 * SelectionInputCursorCreator whose Filter changes between steps, and each cursor is released
 * before the next is made. ComputeLayerExtent and ComputeFilteredExtent compute a masked feature
 * extent without building a raster.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Algorithms.Core;
using SoldeVik.Common.Converters;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools.Properties;
using BriteTra.Resources;
using ObriNo.Licensing.Core;
using GeometryUtils = SoldeVik.Utils.AL.GeometryUtils;
using LayerUtils = SoldeVik.Utils.AL.LayerUtils;
using WorkspaceExtensions = SoldeVik.Utils.AL.WorkspaceExtensions;

namespace IxdaVan
{
	internal sealed class LayerInterpolator
	{
		/// <summary>
		/// Serves as the dimension cap passed to FitDimensions, so the grid size is limited only by
		/// the int range.
		/// </summary>
		public static int GetMaxInt()
		{
			return int.MaxValue;
		}

		public double GetOptionDouble()
		{
			return IdwParameters.ScaleFactor;
		}

		public int GetOptionInt()
		{
			return IdwParameters.ReferenceScale;
		}

		public double GetThresholdDouble()
		{
			return IdwParameters.DefaultExponent;
		}

		public int ApplyOption(int num, double A_1)
		{
			return IdwParameters.ComputeNeighborCount(num, A_1);
		}

		/// <summary>
		/// InterpolateRaster passes the envelope width and height here, with settings.Tolerance as
		/// the cell size.
		/// </summary>
		public static bool TryComputeGridSize(double xMax, double xMin, double cellSize, out int width, out int height)
		{
			return LayerGeometryHelpers.FitDimensions(xMax, xMin, cellSize, GetMaxInt(), out width, out height);
		}

		public static List<IGeometry> CollectGeometries(IFeatureLayer inLayer, bool useSelected, ILayer maskingLayer, bool ignoreHolesInMask)
		{
			return LayerGeometryHelpers.GetIntersectingGeometries(inLayer, useSelected, maskingLayer, ignoreHolesInMask);
		}

		public IRaster InterpolateRaster(LayerSource source, IdwParameters parameters, RasterSettings settings, ITrackCancel trackCancel)
		{
			bool isCanceled;
			// Discards the cancel flag and sends no geoprocessing messages.
			return this.InterpolateRaster(source, parameters, settings, trackCancel, out isCanceled, null);
		}

		public IRaster InterpolateRaster(LayerSource source, IdwParameters parameters, RasterSettings settings, ITrackCancel trackCancel, out bool isCanceled, IGPMessages messages = null)
		{
			// On a host-bound license, a missing host id or one that differs from MachineCode
			// throws before any work starts.
			if (TimeLimitedLicense.Lic.NeedHostID)
			{
				int? hostId = TimeLimitedLicense.Lic.HostID;
				if (!hostId.HasValue || TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
					throw new SystemException();
			}

			// The usage type picks which checks apply; None and any unlisted type always throw.
			switch (TimeLimitedLicense.Lic.UsageType)
			{
				case LicenseUsageType.Perpetual:
				case LicenseUsageType.Trial:
				{
					DateTime? protection = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate;
					// Without a protection date, year 1 is used, which never raises validFrom
					// above MinValue.
					DateTime protectionDate = protection.HasValue ? TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value : new DateTime(1, 1, 1);
					// The window starts unbounded. validFrom rises to the latest of the
					// protection, creation and activation dates, and validTo falls to the earliest
					// of activation plus ActivationLimit, the expiration date and protection plus
					// DayLimit. Example: activation 10 days after protection, ActivationLimit 30
					// and DayLimit 20 give validTo = protection + 20 days.
					DateTime validFrom = DateTime.MinValue;
					DateTime validTo = DateTime.MaxValue;
					if (validFrom < protectionDate)
						validFrom = protectionDate;
					if (TimeLimitedLicense.Lic.CreationDate.HasValue && validFrom < TimeLimitedLicense.Lic.CreationDate.Value)
						validFrom = TimeLimitedLicense.Lic.CreationDate.Value;
					if (TimeLimitedLicense.Lic.ActivationDate.HasValue)
					{
						if (validFrom < TimeLimitedLicense.Lic.ActivationDate.Value)
							validFrom = TimeLimitedLicense.Lic.ActivationDate.Value;
						if (TimeLimitedLicense.Lic.ActivationLimit.HasValue && TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
						{
							if (validTo > TimeLimitedLicense.Lic.ActivationDate.Value.AddDays((double)TimeLimitedLicense.Lic.ActivationLimit.Value))
								validTo = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays((double)TimeLimitedLicense.Lic.ActivationLimit.Value);
						}
					}
					if (TimeLimitedLicense.Lic.ExpirationDate.HasValue && TimeLimitedLicense.Lic.UseExpirationDate)
					{
						if (validTo > TimeLimitedLicense.Lic.ExpirationDate.Value)
							validTo = TimeLimitedLicense.Lic.ExpirationDate.Value;
					}
					if (TimeLimitedLicense.Lic.DayLimit.HasValue && TimeLimitedLicense.Lic.DayLimit.Value > 0)
					{
						if (validTo > protectionDate.AddDays((double)TimeLimitedLicense.Lic.DayLimit.Value))
							validTo = protectionDate.AddDays((double)TimeLimitedLicense.Lic.DayLimit.Value);
					}
					// The one-day tolerance applies only to the start of the window, so a run up
					// to a day before validFrom passes, but none after validTo.
					TimeSpan tolerance = new TimeSpan(1, 0, 0, 0);
					DateTime now = DateTime.Now.ToUniversalTime();
					if (!(validFrom <= now + tolerance) || !(now <= validTo))
						throw new OutOfMemoryException();
					if (TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
						throw new OutOfMemoryFault094();
					break;
				}
				case LicenseUsageType.Subscription:
				{
					// A subscription fails only when the days left are known and not positive and
					// the extra days are missing or not positive; unknown days left pass.
					TimeSpan? daysLeft = TimeLimitedLicense.Lic.DaysLeftByUsageType;
					if (daysLeft.HasValue && TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0d)
					{
						TimeSpan? extraDaysLeft = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
						if (!extraDaysLeft.HasValue || TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0d)
							throw new OutOfMemoryFault095();
					}
					break;
				}
				case LicenseUsageType.None:
					throw new SystemException();
				default:
					throw new SysFault096();
			}

			TrackCancelHelper tracker = new TrackCancelHelper(trackCancel);
			try
			{
				FeatureTileSource tileSource = null;
				try
				{
					// Progress runs from 0 to 6 in steps of 1, advanced by the two Step calls
					// below.
					tracker.SetProgressorValues(0, 6, 1);
					tracker.Message = Resource.LayerInterpolator_CreatingRasterDataset;
					// Mask geometry comes from the parent layer and is requested in the feature
					// layer's spatial reference.
					List<IGeometry> maskGeometries = LayerGeometryHelpers.GetLayerGeometries(source.ParentLayer, source.AutoRefresh, ((IGeoDataset)source.FeatureLayer).SpatialReference);
					List<IGeometry> clipGeometries = LayerGeometryHelpers.YieldUnmatchedGeometries(source.FeatureLayer, source.IgnoreSelection, maskGeometries).ToList();
					// A mask that is present but leaves no clip geometry aborts, since the output
					// would be empty.
					if (maskGeometries != null && maskGeometries.Count > 0 && clipGeometries.Count <= 0)
						throw new Exception(Resources.LocalizedText516);

					IGeometry clipGeometry = null;
					IQueryFilter filter = null;
					IFeatureCursor cursor = null;
					SelectionInputCursorCreator selectionInputCursorCreator = new SelectionInputCursorCreator
					{
						Table = (IAttributeTable)source.FeatureLayer,
						UseSelection = source.IgnoreSelection,
						Recycling = true
					};
					// The clip geometries are unioned and simplified once, then used both as an
					// intersects filter here and as a ClipFilter on the output raster.
					if (clipGeometries.Count > 0)
					{
						clipGeometry = LayerGeometryHelpers.UnionGeometries(clipGeometries);
						GeometryUtils.Simplify<IGeometry>(clipGeometry);
						SpatialFilterClass spatialFilter = new SpatialFilterClass
						{
							Geometry = clipGeometry,
							SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects
						};
						filter = spatialFilter;
						selectionInputCursorCreator.Filter = spatialFilter;
						try
						{
							int featureCount;
							cursor = (IFeatureCursor)selectionInputCursorCreator.CreateCursor(tracker, out featureCount);
							// No intersecting feature and exactly one intersecting feature abort
							// with different messages.
							if (featureCount <= 0)
								throw new Exception(Resources.LocalizedText516);
							if (featureCount == 1)
								throw new Exception(Resources.LocalizedText224);
						}
						finally
						{
							if (cursor != null)
								Marshal.ReleaseComObject(cursor);
						}
					}

					IWorkspaceFactory workspaceFactory = WorkspaceExtensions.GetRasterWorkspaceFactory();
					// Clipped output is always written as TIFF; unclipped output uses the
					// requested raster type.
					string format = LayerGeometryHelpers.GetRasterTypeName(clipGeometries.Count <= 0 ? settings.RasterType : XtRasterType.Tiff);
					string temporaryDirectory = System.IO.Path.GetTempPath();
					// GetTempFileName creates a file in the temp directory; only its base name is
					// reused as the dataset name.
					string temporaryFileName = System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetTempFileName());
					IRasterWorkspace2 rasterWorkspace = (IRasterWorkspace2)workspaceFactory.OpenFromFile(temporaryDirectory, 0);

					int pointsCount;
					IEnvelope extents;
					try
					{
						// With the filter cleared, the extent covers every point the creator
						// yields, not only those in the clip, and pointsCount ends up holding the
						// count of non-empty points from GetPointsExtent.
						selectionInputCursorCreator.Filter = null;
						cursor = (IFeatureCursor)selectionInputCursorCreator.CreateCursor(tracker, out pointsCount);
						extents = GetPointsExtent(cursor, source.FeatureLayer, out pointsCount);
					}
					finally
					{
						if (cursor != null)
							Marshal.ReleaseComObject(cursor);
					}

					int columns;
					int rows;
					// The grid is centred on the points: the origin moves left and down by half
					// the excess size. Example: width 95, cell 10 and 10 columns give a raster
					// width of 100 and an origin X of minX minus 2.5.
					TryComputeGridSize(extents.Width, extents.Height, settings.Tolerance, out columns, out rows);
					double rasterWidth = columns * settings.Tolerance;
					double rasterHeight = rows * settings.Tolerance;
					PointClass origin = new PointClass
					{
						X = extents.LowerLeft.X - (rasterWidth - extents.Width) / 2d,
						Y = extents.LowerLeft.Y - (rasterHeight - extents.Height) / 2d
					};
					// The dataset has one band, with the pixel type and the point layer's spatial
					// reference.
					IRasterDataset rasterDataset = rasterWorkspace.CreateRasterDataset(temporaryFileName, format, origin, columns, rows, settings.Tolerance, settings.Tolerance, 1, settings.PixelType, ((IGeoDataset)source.FeatureLayer.FeatureClass).SpatialReference, false);
					isCanceled = false;
					if (tracker.CancellationPending)
						throw new OperationCanceledException();

					// Both SearchRadius and NumberOfPoints limit the neighbours used; only
					// NumberOfPoints is flagged separately.
					bool limitNeighbours = parameters.Algorithm == IDWAlgorithmType.SearchRadius || parameters.Algorithm == IDWAlgorithmType.NumberOfPoints;
					bool isNumberOfPoints = parameters.Algorithm == IDWAlgorithmType.NumberOfPoints;
					int maxPoints = parameters.MaxPoints;
					try
					{
						// When a clip exists, the spatial filter is reused, so the where clause is
						// combined with the intersects test.
						if (filter == null)
							filter = new QueryFilterClass();
						filter.WhereClause = string.Concat(source.FieldName, StringLookup.Decrypt("", 59148));
						selectionInputCursorCreator.Filter = filter;
						cursor = (IFeatureCursor)selectionInputCursorCreator.CreateCursor(tracker, out pointsCount);
						// At least two matching features are required. These two reads consume the
						// cursor, so it is released and a new one is created for the tile source.
						if (cursor.NextFeature() == null || cursor.NextFeature() == null)
							throw new Exception(Resources.LocalizedText234);
						Marshal.ReleaseComObject(cursor);

						int featureCount;
						cursor = (IFeatureCursor)selectionInputCursorCreator.CreateCursor(tracker, out featureCount);
						// The pixel filter callback returns false once cancellation is pending.
						tileSource = new FeatureTileSource(((IGeoDataset)source.FeatureLayer.FeatureClass).SpatialReference, featureCount, source.FieldIndex, limitNeighbours, isNumberOfPoints, new FeatureTileSource.PixelFilter(progress => !tracker.CancellationPending));
						tracker.Message = string.Format(Resource.LayerInterpolator_BuildingRaster_0, settings.SourcePath);
						tileSource.SetCursor(cursor);
						// The order matters: the cursor is set and the envelope and grid are
						// encoded before WriteTiles reads any tile.
						tileSource.EncodeEnvelope(extents, maxPoints, columns, rows);
						tracker.Step();
						WriteTiles(rasterDataset, tileSource, tracker);
					}
					finally
					{
						if (cursor != null)
							Marshal.ReleaseComObject(cursor);
					}

					if (tracker.CancellationPending)
						throw new OperationCanceledException();
					tracker.Step();
					tracker.Message = Resource.LayerInterpolator_ComputingHistogram;
					((IRasterBandCollection)rasterDataset).Item(0).ComputeStatsAndHist();
					if (tracker.CancellationPending)
						throw new OperationCanceledException();

					IRaster raster = rasterDataset.CreateDefaultRaster();
					// The clip is attached as a pixel filter on the returned raster, so the stored
					// dataset itself stays unclipped.
					if (!GeometryUtils.IsNullOrEmpty(clipGeometry))
					{
						ClipFilterClass clipFilter = new ClipFilterClass();
						clipFilter.Add(clipGeometry);
						((IPixelOperation)raster).PixelFilter = (IPixelFilter)clipFilter;
					}
					return raster;
				}
				finally
				{
					// This runs on success, failure and cancellation alike; the tile source is
					// disposed and its tile released after a forced collection.
					GC.Collect();
					if (tileSource != null)
					{
						tileSource.Dispose();
						tileSource.ReleaseTile();
					}
				}
			}
			finally
			{
				if (tracker != null)
					((IDisposable)tracker).Dispose();
			}
		}

		/// <summary>
		/// Returns null when either argument is null. Otherwise it overwrites the feature class
		/// extent object with the bounds of the non-empty point shapes and skips other shapes. With
		/// no points, the envelope gets double.MaxValue minima and double.MinValue maxima.
		/// </summary>
		private static IEnvelope GetPointsExtent(IFeatureCursor pFCur, IFeatureLayer algorithmLayer, out int pointsCount)
		{
			pointsCount = 0;
			if (algorithmLayer == null || pFCur == null)
				return null;

			IEnvelope extent = ((IGeoDataset)algorithmLayer.FeatureClass).Extent;
			double xMin = double.MaxValue;
			double yMin = double.MaxValue;
			double xMax = double.MinValue;
			double yMax = double.MinValue;
			IFeature feature;
			while ((feature = pFCur.NextFeature()) != null)
			{
				IPoint point = feature.Shape as IPoint;
				if (point == null || point.IsEmpty)
					continue;
				pointsCount = pointsCount + 1;
				double x;
				double y;
				point.QueryCoords(out x, out y);
				if (x < xMin)
					xMin = x;
				if (y < yMin)
					yMin = y;
				if (x > xMax)
					xMax = x;
				if (y > yMax)
					yMax = y;
			}
			extent.PutCoords(xMin, yMin, xMax, yMax);
			return extent;
		}

		/// <summary>
		/// Unwraps the Xt layers, with a null masking layer passed as null, and wraps the resulting
		/// envelope through XtAoFactory.
		/// </summary>
		public static XtEnvelope ComputeLayerExtent(IXtLayer algorithmLayer, bool useSelectedAlgorithmFeatures, IXtLayer maskingLayer, bool ignoreMaskingLayerHoles)
		{
			IEnvelope val = ComputeFilteredExtent(algorithmLayer.OriginalObject as IFeatureLayer, useSelectedAlgorithmFeatures, maskingLayer?.OriginalObject as ILayer, ignoreMaskingLayerHoles);
			XtEnvelope result = XtAoFactory.Instance.ConstructXtExtent(val);
			return result;
		}

		/// <summary>
		/// Only features with non-empty shapes count toward the extent, which GetFeaturesExtent
		/// combines with the masking geometries.
		/// </summary>
		public static IEnvelope ComputeFilteredExtent(IFeatureLayer algorithmLayer, bool useSelectedAlgorithmFeatures, ILayer maskingLayer, bool ignoreMaskingLayerHoles)
		{
			List<IGeometry> maskingGeometryFromLayer = CollectGeometries(algorithmLayer, useSelectedAlgorithmFeatures, maskingLayer, ignoreMaskingLayerHoles);
			IEnumerable<IFeature> features = LayerUtils.GetFeatures(algorithmLayer, null, useSelectedAlgorithmFeatures, true);
			return LayerGeometryHelpers.GetFeaturesExtent(features.Where((IFeature x) => !GeometryUtils.IsNullOrEmpty(x.Shape)), (IEnumerable<IGeometry>)maskingGeometryFromLayer);
		}

		/// <summary>
		/// Pulls tiles until ReadTile returns null and writes each one as its own pixel block;
		/// cancellation is checked before and after each copy.
		/// </summary>
		private static void WriteTiles(IRasterDataset pRasDs, FeatureTileSource pCalc, TrackCancelHelper tracker)
		{
			IRaster raster = pRasDs.CreateDefaultRaster();
			IRasterProps rasterProps = (IRasterProps)raster;
			int rasterHeight = rasterProps.Height;
			IRasterEdit rasterEdit = (IRasterEdit)raster;
			RasterTile tile;
			while ((tile = pCalc.ReadTile()) != null)
			{
				tracker.VerifyCancellation<OperationCanceledException>();
				IPixelBlock3 pixelBlock = (IPixelBlock3)raster.CreatePixelBlock(new PntClass { X = (double)tile.Width, Y = (double)tile.Height });
				Array pixels = (Array)pixelBlock.get_PixelData(0);
				for (int row = 0; row < tile.Height; row++)
				{
					for (int column = 0; column < tile.Width; column++)
					{
						float value = tile.Pixels[row, column];
						// The pixel array is indexed by column and then row, and the rows are
						// flipped vertically. Example: in a tile of height 4, tile row 0 lands in
						// block row 3.
						pixels.SetValue(value, column, tile.Height - row - 1);
					}
				}
				if (tracker.CancellationPending)
					throw new OperationCanceledException();
				pixelBlock.set_PixelData(0, pixels);
				// Tile Y counts from the bottom, so the block's top row is rasterHeight - Y -
				// Height. Example: 100 raster rows, Y 0 and height 25 give row 75.
				IPnt topLeft = new PntClass { X = (double)tile.X, Y = (double)(rasterHeight - tile.Y - tile.Height) };
				rasterEdit.Write(topLeft, (IPixelBlock)pixelBlock);
			}
			// Refresh runs once after all tiles are written, and then the edit interface is
			// released.
			rasterEdit.Refresh();
			Marshal.ReleaseComObject(rasterEdit);
		}
	}
}
