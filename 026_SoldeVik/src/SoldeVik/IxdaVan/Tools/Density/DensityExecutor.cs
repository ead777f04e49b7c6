/*
 * Builds a density raster from the features of a point, multipoint or polyline layer, after
 * checking the licence period and host. Execute checks the licence first and then the parameters.
 * It fills in missing kernel radii and sizes the grid from the features' extent. It then creates
 * an empty raster and fills it in horizontal strips. SaveRaster sizes each strip and
 * ComputeDensity spreads every feature's weighted value over that strip. The filled raster is
 * saved in the requested format with statistics. The radius and neighborhood properties are shared
 * state: ComputeKernelFunctionSearchDistance may overwrite Radius, MajorRadius or MinorRadius
 * before the other methods read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ObriNo.Licensing.Core;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesRaster;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using static SoldeVik.Common.Licensing.License;
using IxdaVan;
using BriteTra.Resources;

namespace SoldeVik.IxdaVan.Tools.Density
{
  /// <summary>
  /// Set the properties first and then call Execute once. The object is not reset afterwards, so
  /// radii filled in by one run stay in place for the next.
  /// </summary>
  public sealed class DensityExecutor
  {
        /// <summary>
        /// Picks which size properties are read: Radius for Radius; MajorRadius, MinorRadius and
        /// Angle for Radii; InnerRadius and OuterRadius for Annulus; Height and Width for
        /// Rectangle; StartAngle, EndAngle and WedgeRadius for Wedge.
        /// </summary>
        public DensityNeighborhoodType NeighborhoodType;
        /// <summary>
        /// Any value other than Normal is accepted only with the Radius or Radii neighborhoods. It
        /// also lets missing radii be filled in from the data.
        /// </summary>
        public KernelFunctionType KernelFunction;
        public esriAreaUnits AreaUnits;

        public IFeatureLayer InputFeatureLayer { get; set; }
        public string PopulationFieldName { get; set; }
        public ISpatialReference SpatialReference { get; set; }
        public IWorkspace OutputRasterWorkspace { get; set; }
        public string OutputRasterFileName { get; set; }
        public string OutputRasterExtension { get; set; }
        public double CellSize { get; set; }
        public bool CanUseSelectedObjects { get; set; }
        public bool ExpandExtent { get; set; }
        public double Radius { get; set; }
        public double MajorRadius { get; set; }
        public double MinorRadius { get; set; }
        public double InnerRadius { get; set; }
        public double OuterRadius { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public double WedgeRadius { get; set; }
        public double Angle { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }

        public void Execute(ITrackCancel trackCancel = null, IGPMessages msg = null)
        {
          // When the licence is bound to a host, a missing HostID or one that differs from the
          // current machine code stops the run.
          if (TimeLimitedLicense.Lic.NeedHostID)
          {
              int? hostId = TimeLimitedLicense.Lic.HostID;
              if (!hostId.HasValue || TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
                  throw new OutOfMemoryFault049();
          }

          switch (TimeLimitedLicense.Lic.UsageType)
          {
              case LicenseUsageType.Perpetual:
              case LicenseUsageType.Trial:
                  {
                      // Builds a valid window from initialDate to finalDate. initialDate is the
                      // latest of the protection, creation and activation dates. finalDate is the
                      // earliest of activation plus ActivationLimit days, the expiration date
                      // (only when UseExpirationDate is set) and protection date plus DayLimit
                      // days. Limits that are null or zero leave their bound unchanged.
                      DateTime referenceDate = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime(1, 1, 1);
                      DateTime initialDate = DateTime.MinValue;
                      DateTime finalDate = DateTime.MaxValue;

                      if (initialDate < referenceDate)
                          initialDate = referenceDate;

                      if (TimeLimitedLicense.Lic.CreationDate != null && initialDate < TimeLimitedLicense.Lic.CreationDate)
                          initialDate = TimeLimitedLicense.Lic.CreationDate.Value;

                      if (TimeLimitedLicense.Lic.ActivationDate != null)
                      {
                          if (initialDate < TimeLimitedLicense.Lic.ActivationDate)
                              initialDate = TimeLimitedLicense.Lic.ActivationDate.Value;

                          if (TimeLimitedLicense.Lic.ActivationLimit != null && TimeLimitedLicense.Lic.ActivationLimit > 0)
                          {
                              if (finalDate > TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value))
                                  finalDate = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value);
                          }
                      }

                      if (TimeLimitedLicense.Lic.ExpirationDate != null)
                      {
                          if (TimeLimitedLicense.Lic.UseExpirationDate)
                          {
                              if (finalDate > TimeLimitedLicense.Lic.ExpirationDate)
                                  finalDate = TimeLimitedLicense.Lic.ExpirationDate.Value;
                          }
                      }

                      if (TimeLimitedLicense.Lic.DayLimit != null)
                      {
                          if (TimeLimitedLicense.Lic.DayLimit > 0)
                          {
                              if (finalDate > referenceDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value))
                                  finalDate = referenceDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value);
                          }
                      }

                      //Add the one day as grace period.
                      TimeSpan graceTime = new TimeSpan(1,0,0,0);
                      DateTime referenceDateTime = DateTime.Now;
                      DateTime referenceDateTimeUTC = referenceDateTime.ToUniversalTime();

                      // The current UTC time must fall inside the window. The start is allowed one
                      // day early, so a licence whose window starts later today still passes.
                      if (initialDate > referenceDateTimeUTC + graceTime || referenceDateTimeUTC > finalDate)
                          throw new OutOfMemoryFault050();

                      if (TimeLimitedLicense.Lic.UsageType == LicenseUsageType.Subscription)
                          throw new NotSupportedFault051();
                  }
                  break;
              case LicenseUsageType.Subscription:
                  {
                      // A null day count passes. If the count is zero or negative, the run
                      // continues only while positive extra days remain.
                      TimeSpan? daysLeft = TimeLimitedLicense.Lic.DaysLeftByUsageType;
                      if (daysLeft.HasValue && daysLeft.Value.TotalSeconds <= 0d)
                      {
                          TimeSpan? extraDaysLeft = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
                          if (!extraDaysLeft.HasValue || extraDaysLeft.Value.TotalSeconds <= 0d)
                              throw new InvalidCastFault052();
                      }
                  }
                  break;
              case LicenseUsageType.None:
                  throw new NullReferenceException();
              default:
                  throw new Exception();
          }

          using (TrackCancelHelper xtracker = new TrackCancelHelper(trackCancel))
          {
              IRasterDataset2 outputRasterDataset = null;

              try
              {
                  // Returns without creating any raster when the input is unusable. The caller
                  // gets no exception in that case.
                  if (!AreParametersValid())
                      return;

                  xtracker.VerifyCancellation<UserCancelException>();
                  xtracker.Message = Resource.Density_DefaultRadiusSearching;
                  ComputeKernelFunctionSearchDistance(msg);

                  xtracker.VerifyCancellation<UserCancelException>();
                  xtracker.Message = Resource.Density_RasterSizeComputation;
                  IEnvelope outputRasterExtent = GetExtent();

                  double minX, minY, maxX, maxY;

                  outputRasterExtent.QueryCoords(out minX, out minY, out maxX, out maxY);

                  // Adding half a cell before truncating rounds to the nearest whole cell. For
                  // example, a width of 1010 with CellSize 30 gives (1010+15)/30 = 34.17, so 34
                  // columns.
                  int nCols = (int)((maxX - minX + CellSize / 2.0) / CellSize);
                  int nRows = (int)((maxY - minY + CellSize / 2.0) / CellSize);

                  xtracker.VerifyCancellation<UserCancelException>();
                  xtracker.Message = Resource.Density_EmptyRasterCreation;
                  // The lower-left corner is both the raster origin and the start point that
                  // SaveRaster moves upward strip by strip.
                  WKSPoint lowLeftCorner = new WKSPoint { X = minX, Y = minY };

                  outputRasterDataset = CreateEmptyRaster(nCols, nRows, lowLeftCorner);
                  IRaster outputRaster = outputRasterDataset.CreateFullRaster();

                  xtracker.VerifyCancellation<UserCancelException>();
                  xtracker.Message = Resource.Density_DensityComputation;
                  SaveRaster(outputRaster, xtracker, lowLeftCorner, outputRasterExtent, nCols, nRows);

                  xtracker.VerifyCancellation<UserCancelException>();
                  xtracker.Message = Resource.Density_RasterSaving;

                  IRasterDataset outputDataset = null;
                  try
                  {
                      // Saving takes its format name from OutputRasterExtension, the same one used
                      // for the temporary raster. Statistics are computed straight after saving.
                      outputDataset = Rasters.Save((ISaveAs)outputRaster, OutputRasterFileName, OutputRasterWorkspace, LayerGeometryHelpers.GetRasterTypeName(XtGpUtilities.GetRasterType(OutputRasterExtension)), true) as IRasterDataset;
                      outputDataset.PrecalculateStats(null);
                  }
                  finally
                  {
                      if (outputDataset != null) { if (Marshal.IsComObject(outputDataset)) Marshal.ReleaseComObject(outputDataset); }
                  }
              }
              finally {
                  // Both COM datasets are released in finally blocks, so they are freed even when
                  // cancellation or an error leaves the try block early.
                  if (outputRasterDataset != null) { if (Marshal.IsComObject(outputRasterDataset)) Marshal.ReleaseComObject(outputRasterDataset); }
              }
          }
    }

    /// <summary>
    /// Returns the strip height in rows. It starts at 1024 and halves while height × nCols × 4
    /// bytes (one float per cell) exceeds 48 MB. For example, nCols 20000 gives 81,920,000 at 1024,
    /// which is too large, and 40,960,000 at 512, so the result is 512. It never goes below 64,
    /// even when 64 rows still exceed the limit.
    /// </summary>
    private int GetMaxPixelCount(int nCols)
    {
      int maxSize = 1024;

      #region Compute maximum raw pixel count and try keep always powers of 2

      int maxRawPixelCount = maxSize;

      int pixelBlockHeight;
      while (true)
      {
        pixelBlockHeight = maxRawPixelCount;

        int pixelCount = pixelBlockHeight*nCols*4;

        if (pixelCount <= 50331648) // 48 MB
          break;

        if (maxRawPixelCount <= 64)
          break;

        maxRawPixelCount /= 2;
      }

      #endregion

      return pixelBlockHeight;
    }

    private IRasterDataset2 CreateEmptyRaster(int nCols, int nRows, WKSPoint lowLeftCorner)
    {
      IPoint p = new PointClass();
      p.PutCoords(lowLeftCorner.X, lowLeftCorner.Y);

      IRasterDataset2 raster = GeometryMath.CreateTempRaster(LayerGeometryHelpers.GetRasterTypeName(XtGpUtilities.GetRasterType(OutputRasterExtension)), p, nCols, nRows, CellSize, SpatialReference);
      return raster;
    }

    /// <summary>
    /// Gives the neighborhood's reach from its centre, using the larger half-size for ellipses and
    /// rectangles. Unknown types give 0, which leaves the extent unchanged.
    /// </summary>
    private double GetRadius()
    {
      double radius = 0;
      switch (NeighborhoodType)
      {
        case DensityNeighborhoodType.Radius:
          radius = Radius;
          break;
        case DensityNeighborhoodType.Radii:
          radius = Math.Max(MinorRadius, MajorRadius);
          break;
        case DensityNeighborhoodType.Annulus:
          radius = OuterRadius;
          break;
        case DensityNeighborhoodType.Rectangle:
          radius = Math.Max(Height/2, Width/2);
          break;
        case DensityNeighborhoodType.Wedge:
          radius = WedgeRadius;
          break;
      }
      return radius;
    }

    private IEnvelope GetExtent()
    {
      // Only features with non-empty shapes count, taken from the selection when
      // CanUseSelectedObjects is set.
      IEnvelope extent = LayerGeometryHelpers.GetFeaturesExtent(InputFeatureLayer.GetFeatures(null, CanUseSelectedObjects, true).Where(x => !x.Shape.IsNullOrEmpty()), null);

      if (ExpandExtent)
      {
        double radius = GetRadius();
        // Grows the envelope by the radius in map units rather than as a ratio, so densities near
        // the edge features are not cut off.
        extent.Expand(radius, radius, false);
      }

      return extent;
    }

    /// <summary>
    /// Runs once per strip and walks every feature each time, because a feature outside the strip
    /// can still reach into it. The progressor range is reset for each strip.
    /// </summary>
    private void ComputeDensity(TrackCancelHelper progressor, Array pixelData, WKSPoint lowLeftCorner)
    {
      progressor.VerifyCancellation<UserCancelException>();

      if (KernelFunction != KernelFunctionType.Normal)
        if (NeighborhoodType != DensityNeighborhoodType.Radius && NeighborhoodType != DensityNeighborhoodType.Radii)
          throw new InvalidRequiredParameterException();

      BaseNeighborhood nb;

      switch (NeighborhoodType)
      {
        case DensityNeighborhoodType.Radius:
          nb = NeighborhoodFactory.CreateKernelCircle(KernelFunction, Radius, esriGeometryType.esriGeometryNull);
          break;
        case DensityNeighborhoodType.Radii:
          nb = NeighborhoodFactory.CreateKernelEllipse(KernelFunction, Angle, MajorRadius, MinorRadius, esriGeometryType.esriGeometryNull);
          break;
        case DensityNeighborhoodType.Annulus:
          nb = NeighborhoodFactory.CreateCircle(InnerRadius, OuterRadius, esriGeometryType.esriGeometryNull);
          break;
        case DensityNeighborhoodType.Rectangle:
          nb = NeighborhoodFactory.CreateRectangle(Height, Width, esriGeometryType.esriGeometryNull);
          break;
        case DensityNeighborhoodType.Wedge:
          nb = NeighborhoodFactory.CreateWedge(StartAngle, EndAngle, WedgeRadius, esriGeometryType.esriGeometryNull);
          break;
        default:
          throw new InvalidRequiredParameterException();
      }

      // The neighborhood writes straight into the strip's array, placed by cell size and the
      // strip's lower-left corner. The cast requires float pixel data.
      nb.CellSizeRaster = CellSize;
      nb.Origin = new WKSPoint { X = lowLeftCorner.X, Y = lowLeftCorner.Y };
      nb.Raster = (float[,])pixelData;

      double scaleFactor;

      // Points and multipoints divide by the neighborhood area converted into AreaUnits. Polylines
      // divide by the raw area and multiply by the square root of the converted unit value. Other
      // shape types are rejected.
      switch (LayerUtils.GetShapeType(InputFeatureLayer))
      {
        case esriGeometryType.esriGeometryPoint:
          scaleFactor = 1/UnitConverter.ConvertUnits(nb.Area, SpatialReference, UnitConverter.ConvertToUnits(AreaUnits));
          break;
        case esriGeometryType.esriGeometryMultipoint:
          scaleFactor = 1/UnitConverter.ConvertUnits(nb.Area, SpatialReference, UnitConverter.ConvertToUnits(AreaUnits));
          break;
        case esriGeometryType.esriGeometryPolyline:
          scaleFactor = 1/nb.Area*Math.Sqrt(UnitConverter.ConvertUnits(1d, SpatialReference, UnitConverter.ConvertToUnits(AreaUnits)));
          break;
        default:
          throw new InvalidRequiredParameterException();
      }

      int count;
      int sCount;
      LayerUtils.CountLayerFeatures(InputFeatureLayer, out sCount, out count);

      progressor.SetProgressorValues(0, CanUseSelectedObjects ? sCount : count, 1);

      string continuousField = PopulationFieldName;
      // A null or negative index means no population field, so only the shape is fetched. The
      // measure is then whatever GetFeatureMeasure returns for a null index.
      int? value = GeometryMath.GetFieldIndex(InputFeatureLayer, continuousField);

      string shapeField = ((IFeatureClass)((IDisplayTable) InputFeatureLayer).DisplayTable).ShapeFieldName;

      IQueryFilter filter = new QueryFilterClass();
      if (value == null || value < 0)
      {
        filter.SubFields = shapeField;
      }
      else
      {
        // Fetches just the shape and population columns, joined by a separator string that
        // StringLookup supplies. If the population field is the shape field itself, only one
        // column is requested.
        filter.SubFields = String.Equals(shapeField, continuousField, StringComparison.OrdinalIgnoreCase)
                             ? shapeField
                             : string.Join(StringLookup.Decrypt("\uEBCB", 60388), new[] { shapeField, continuousField });
      }

      foreach (var feature in InputFeatureLayer.GetFeatures(filter, CanUseSelectedObjects, true))
      {
        var geometry = feature.Shape;

        if (!geometry.IsNullOrEmpty())
        {
          // Each feature's measure times scaleFactor is the amount that FillRaster spreads around
          // every point or line part of that feature.
          float population = Convert.ToSingle(GeometryMath.GetFeatureMeasure(feature, value) * scaleFactor);

          switch (geometry.GeometryType)
          {
            case esriGeometryType.esriGeometryPoint:
            case esriGeometryType.esriGeometryMultipoint:
            {
              // multi or single
              IEnumerable<IPoint> points = geometry is IMultipoint
                                            ? ((IMultipoint) geometry).GetPoints()
                                            : new[] { (IPoint) geometry };
              foreach (var point in points)
                nb.FillRaster(point, population);
            }
              break;
            case esriGeometryType.esriGeometryPolyline:
            {
              foreach (var part in GeometryMath.EnumerateLines(geometry as ISegmentCollection))
              {
                nb.FillRaster(part, population);
              }
            }
              break;
          }
        }

        progressor.VerifyCancellation<UserCancelException>();
        progressor.Step();
      }
    }

    /// <summary>
    /// Fills in only missing kernel radii, and only for non-Normal kernels. A zero Radius with the
    /// Radius neighborhood, or a zero major or minor radius with Radii, counts as missing.
    /// </summary>
    private void ComputeKernelFunctionSearchDistance(IGPMessages msg)
    {
      if (KernelFunction == KernelFunctionType.Normal)
        return;

      bool radiusMissing = Radius == 0 && NeighborhoodType == DensityNeighborhoodType.Radius;
      bool radiiMissing = NeighborhoodType == DensityNeighborhoodType.Radii && (MajorRadius == 0 || MinorRadius == 0);

      if (!radiusMissing && !radiiMissing)
        return;

        double population = GeometryMath.ComputeSilvermanBandwidth(InputFeatureLayer, PopulationFieldName, CanUseSelectedObjects, true);

        // Falls back to 8.33333 × CellSize when the Silverman bandwidth is NaN or below half a
        // cell. For example, CellSize 30 gives about 250.
        if (Double.IsNaN(population) || population < CellSize/2)
          population = 8.33333*CellSize;

        string units = string.Empty;

        if (SpatialReference != null)
        {
          IUnit unit = SpatialReference.GetUnit();
          if (unit != null)
            if (!string.IsNullOrWhiteSpace(unit.Name))
              units = unit.Name;
        }

        if (NeighborhoodType == DensityNeighborhoodType.Radius)
        {
          if (Radius == 0)
          {
            Radius = population;
            AppendMessage(msg,
                          string.Format(Resource.Density_SearchDefaultRadiusText, Radius + units));
          }
          return;
        }

        // With bandwidth 100 and both radii zero, the major radius becomes 200 and the minor
        // radius 100. With major 50 and minor 0, the major radius is raised to 200 because it was
        // below 100, and the minor radius becomes 100. Each radius that is set adds a message.
        if (NeighborhoodType == DensityNeighborhoodType.Radii)
        {
          if (MajorRadius == 0)
          {
            MajorRadius = population*2;
            AppendMessage(msg,
                          string.Format(Resource.Density_SearchMajorRadiusText, MajorRadius + units));

            if (MajorRadius < MinorRadius || MinorRadius <= 0)
            {
              MinorRadius = population;
              AppendMessage(msg,
                            string.Format(Resource.Density_SearchMinorRadiusText, MinorRadius + units));
            }
          }

          if (MinorRadius == 0)
          {
            if (MajorRadius < population)
            {
              MajorRadius = population*2;
              AppendMessage(msg,
                            string.Format(Resource.Density_SearchMajorRadiusText, MajorRadius + units));
            }
            MinorRadius = population;
            AppendMessage(msg,
                          string.Format(Resource.Density_SearchMinorRadiusText, MinorRadius + units));
          }
        }
    }

    #region Utils

    /// <summary>
    /// Rejects a missing layer or feature class and an empty layer. The count here ignores the
    /// selection. With exactly one feature, a single point, or a multipoint holding one point, is
    /// rejected. Any larger layer passes.
    /// </summary>
    private bool AreParametersValid()
    {
      if (InputFeatureLayer == null) return false;

      IFeatureClass inputFeatureClass = InputFeatureLayer.FeatureClass;
      if (inputFeatureClass == null)
        return false;

      int featureCount = LayerUtils.GetFeatureCount(InputFeatureLayer, null, false);
      if (featureCount == 0)
        return false;

      if (featureCount != 1)
        return true;

      esriGeometryType shapeType = LayerUtils.GetShapeType(InputFeatureLayer);

      if (shapeType == esriGeometryType.esriGeometryPoint)
        return false;

      if (shapeType == esriGeometryType.esriGeometryMultipoint)
      {
        // Only the first feature is checked. A null collection or a point count other than one
        // breaks out and the input is accepted.
        foreach (var feature in InputFeatureLayer.GetFeatures(null, false, true))
        {
          IPointCollection points = feature.Shape as IPointCollection;
          if (points == null || points.PointCount != 1) break;
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Fills the raster in strips from the bottom up. The strip count is ceil(nRows / strip
    /// height), and the top strip takes the remainder. For example, nRows 2500 with 1024-row strips
    /// gives strips written at rows 1476, 452 and 0, with heights 1024, 1024 and 452. Raster row 0
    /// is the top, so actualRow counts down while the Y origin climbs by each strip's height.
    /// </summary>
    private void SaveRaster(IRaster outputRaster, TrackCancelHelper progressor, WKSPoint lowLeftCorner, IEnvelope outputRasterExtent, int nCols, int nRows)
    {
      int maxPixelCount = GetMaxPixelCount(nCols);

      int pixelBlockHeight = maxPixelCount;
      int pixelBlockWidth = (int)Math.Ceiling((double)nRows / pixelBlockHeight);

      int remain = nRows % pixelBlockHeight;
      int actualRow = nRows;

      for (int ib = 0; ib < pixelBlockWidth; ib++)
      {
        int blockHeight = pixelBlockHeight;

        if (ib == pixelBlockWidth - 1 && remain > 0)
          blockHeight = remain;

        actualRow -= blockHeight;

        progressor.VerifyCancellation<OperationCanceledException>();

        IPixelBlock3 pixelBlock = (IPixelBlock3)outputRaster.CreatePixelBlock(new Pnt { X = nCols, Y = blockHeight});
        Array pixelData = (Array)pixelBlock.get_PixelData(0);

        ComputeDensity(progressor, pixelData, lowLeftCorner);

        // lowLeftCorner is a struct copy, so moving it here only shifts the origin for the next
        // strip and does not change the caller's value.
        lowLeftCorner.Y += blockHeight* CellSize;

        pixelBlock.set_PixelData(0, pixelData);
        ((IRasterEdit)outputRaster).Write(new Pnt { X = 0, Y = actualRow}, (IPixelBlock)pixelBlock);
      }
    }

    /// <summary>
    /// Does nothing when there is no message sink or the text is blank.
    /// </summary>
    private void AppendMessage(IGPMessages progressor, string msg)
    {
      if (progressor is null) 
        return;


      if (string.IsNullOrWhiteSpace(msg))
        return;
          

      progressor.AddMessage(msg);
    }
    
    #endregion
    
  }
}
