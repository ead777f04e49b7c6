/*
 * Checks the licence, then creates an empty point feature class in the executor's output storage.
 * It fills that class with points written through a FeatureWriter and, when asked, adds a spatial
 * index to shapefile output. The points come from Generate, which receives the open writer and the
 * progress tracker. The output spatial reference comes from a fallback chain of sources taken from
 * the executor. The protected helpers build spatial filters and flatten points to X and Y.
 * FeatureSampler wraps the executor's reference layer and its selection flag in a SamplingLayer
 * that it builds on first use.
 */
using System;
using ObriNo.Licensing.Core;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using BriteTra.Resources;
using static SoldeVik.Common.Licensing.License;

namespace SoldeVik.IxdaVan.Tools.CreateRandomSamplingPoints
{
    public sealed partial class CreateRandomSamplingPointsExecutor
    {
        #region Nested Types

        private abstract partial class SamplingBase
        {
            #region Public Methods

            /// <summary>
            /// Steps run in a fixed order: the licence check comes before any output is touched,
            /// the feature class before the writer, and the layer indexes before Generate. Any
            /// licence failure or cancellation throws, so no feature class is returned.
            /// </summary>
            public IFeatureClass RunSampling(TrackCancelHelper trackCancel)
            {
                // For a host-bound licence, a missing host id or one that differs from the machine
                // code is rejected.
                if (TimeLimitedLicense.Lic.NeedHostID)
                {
                    int? hostId = TimeLimitedLicense.Lic.HostID;
                    if (!hostId.HasValue || hostId.Value != global::IxdaVan.MachineIdentity.MachineCode)
                        throw new InvalidCastException();
                }

                // Perpetual and trial licences get a date window check, and subscriptions get a
                // remaining-days check. None and any other value throw.
                switch (TimeLimitedLicense.Lic.UsageType)
                {
                    case LicenseUsageType.Perpetual:
                    case LicenseUsageType.Trial:
                    {
                        DateTime? protectionDate = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate;
                        // With no protection date the base date is 1 January of year 1, so it
                        // never raises validFrom, and a day limit counts from that year.
                        DateTime baseDate = protectionDate.HasValue ? protectionDate.Value : new DateTime(1, 1, 1);
                        DateTime validFrom = DateTime.MinValue;
                        DateTime validTo = DateTime.MaxValue;

                        // validFrom ends up as the latest of the protection, creation and
                        // activation dates that are present.
                        if (validFrom < baseDate) validFrom = baseDate;

                        DateTime? creationDate = TimeLimitedLicense.Lic.CreationDate;
                        if (creationDate.HasValue && validFrom < creationDate.Value) validFrom = creationDate.Value;

                        DateTime? activationDate = TimeLimitedLicense.Lic.ActivationDate;
                        if (activationDate.HasValue)
                        {
                            if (validFrom < activationDate.Value) validFrom = activationDate.Value;

                            // Example: activation on 1 March with a limit of 30 gives validTo 31
                            // March, unless an earlier bound is already set.
                            int? activationLimit = TimeLimitedLicense.Lic.ActivationLimit;
                            if (activationLimit.HasValue && activationLimit.Value > 0 &&
                                validTo > activationDate.Value.AddDays(activationLimit.Value))
                            {
                                validTo = activationDate.Value.AddDays(activationLimit.Value);
                            }
                        }

                        DateTime? expirationDate = TimeLimitedLicense.Lic.ExpirationDate;
                        // The expiration date only narrows the window when UseExpirationDate is
                        // set.
                        if (expirationDate.HasValue && TimeLimitedLicense.Lic.UseExpirationDate &&
                            validTo > expirationDate.Value)
                        {
                            validTo = expirationDate.Value;
                        }

                        int? dayLimit = TimeLimitedLicense.Lic.DayLimit;
                        // The day limit is counted from the base date, not from activation.
                        if (dayLimit.HasValue && dayLimit.Value > 0 && validTo > baseDate.AddDays(dayLimit.Value))
                            validTo = baseDate.AddDays(dayLimit.Value);

                        // The one-day tolerance applies to the start only. If validFrom is 10 May
                        // 12:00 and now is 9 May 13:00, now plus a day is 10 May 13:00, so the
                        // check passes. The end bound has no slack.
                        TimeSpan tolerance = new TimeSpan(1, 0, 0, 0);
                        DateTime now = DateTime.Now.ToUniversalTime();

                        if (!(validFrom <= now + tolerance) || !(now <= validTo))
                            throw new global::IxdaVan.NullRefFault047();

                        if (TimeLimitedLicense.Lic.UsageType == default(LicenseUsageType))
                            throw new Exception();
                        break;
                    }
                    case LicenseUsageType.Subscription:
                    {
                        TimeSpan? daysLeft = TimeLimitedLicense.Lic.DaysLeftByUsageType;
                        // A null DaysLeftByUsageType passes. Only used-up main days with missing
                        // or used-up extra days throw.
                        if (daysLeft.HasValue && daysLeft.Value.TotalSeconds <= 0d)
                        {
                            TimeSpan? extraDaysLeft = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
                            if (!extraDaysLeft.HasValue || extraDaysLeft.Value.TotalSeconds <= 0d)
                                throw new global::IxdaVan.OutOfMemoryFault048();
                        }
                        break;
                    }
                    case LicenseUsageType.None:
                        throw new NotSupportedException();
                    default:
                        throw new InvalidCastException();
                }

                // Progress moves to 10 once the output exists, and cancellation is checked before
                // writing starts.
                trackCancel.Message = Resource.CreateRandomSamplingPointsExecutor_CreatingOutputFeatureClass;
                IFeatureClass featureClass = CreateOutputFeatureClass();
                trackCancel.Position = 10;
                ThrowIfCancelled(trackCancel);

                FeatureWriter writer = new FeatureWriter(featureClass);
                // The flag tells EndWrite whether writing ended by an exception. The exception is
                // then rethrown unchanged.
                bool failed = false;
                try
                {
                    writer.BeginWrite();
                    // Layer indexes are built for the constraining extent before any points are
                    // generated.
                    LayerIndexSet.BuildIndexes(Executor.ConstrainingExtent);
                    trackCancel.Message = Resource.CreateRandomSamplingPointsExecutor_GeneratingRandomPoints;
                    Generate(writer, trackCancel);
                }
                catch
                {
                    failed = true;
                    throw;
                }
                finally
                {
                    writer.EndWrite(failed);
                }

                // A spatial index is added only when requested and the output is a shapefile
                // dataset.
                if (Executor.CreateSpatialIndex && featureClass != null &&
                    TableUtils.IsShapefileDataset((IDataset) featureClass))
                {
                    FeatureClassUtils.CreateSpatialIndex(featureClass);
                }

                return featureClass;
            }

            #endregion

            #region Protected Methods

            /// <summary>
            /// Returns an intersects filter with spatial search order for a usable geometry. A null
            /// or empty geometry yields a plain query filter with no spatial restriction.
            /// </summary>
            protected IQueryFilter CreateSpatialFilter(IGeometry geometry, string geometryField)
            {
                if (!GeometryUtils.IsNullOrEmpty(geometry))
                {
                    ISpatialFilter queryFilter = new SpatialFilterClass();
                    queryFilter.Geometry = geometry;
                    queryFilter.GeometryField = geometryField;
                    queryFilter.SearchOrder = esriSearchOrder.esriSearchOrderSpatial;
                    queryFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
                    return queryFilter;
                }
                return new QueryFilterClass();
            }

            /// <summary>
            /// Drops Z and M values and turns off both awareness flags, leaving only X and Y. A
            /// null point is ignored.
            /// </summary>
            protected void StripZAndM(IPoint point)
            {
                if (point == null) return;
                IZAware zAware = point as IZAware;
                if (zAware != null && zAware.ZAware)
                {
                    zAware.DropZs();
                    zAware.ZAware = false;
                }
                IMAware mAware = point as IMAware;
                if (mAware == null || !mAware.MAware) return;
                mAware.DropMs();
                mAware.MAware = false;
            }

            #endregion

            #region Private Methods

            /// <summary>
            /// Output storage is either a workspace or a feature dataset, whose workspace is used
            /// for the removal. Anything else fails at the cast. An existing feature class with the
            /// same trimmed name is removed first, so a rerun replaces earlier output.
            /// </summary>
            private IFeatureClass CreateOutputFeatureClass()
            {
                 IWorkspace workspace = Executor.OutputStorage as IWorkspace;

                 if (workspace == null)
                 {
                     workspace = ((IFeatureDataset) Executor.OutputStorage).Workspace;
                 }

                 string name = Executor.OutputFeatureClassName.Trim();
                 DatasetUtils.RemoveDatasetForcibly(workspace, esriDatasetType.esriDTFeatureClass, name);

                 return FeatureClassUtils.CreateFeatureClass(Executor.OutputStorage,
                                                             name,
                                                             GetOutputSpatialReference(), esriFeatureType.esriFTSimple,
                                                             esriGeometryType.esriGeometryPoint, null, true);
            }

            /// <summary>
            /// The sources are tried in this order: a feature dataset used as output storage, the
            /// explicit output reference, a valid reference layer, the constraining extent, then
            /// the constraining layers. Null is returned when none of them gives a reference.
            /// </summary>
            private ISpatialReference GetOutputSpatialReference()
            {
                if (Executor.OutputStorage as IFeatureDataset != null)
                    return ((IGeoDataset) Executor.OutputStorage).SpatialReference;

                if (Executor.OutputSpatialReference != null) return Executor.OutputSpatialReference;

                if (Executor.ReferenceLayer != null)
                {
                    if (LayerChecker.IsLayerValid(Executor.ReferenceLayer, true))
                    {
                        ISpatialReference spatialReference =
                            ((IGeoDataset) GetFeatureClass(Executor.ReferenceLayer)).SpatialReference;

                        if (spatialReference != null) return spatialReference;
                    }
                }

                if (!GeometryUtils.IsNullOrEmpty(Executor.ConstrainingExtent))
                {
                    if (Executor.ConstrainingExtent.SpatialReference != null)
                        return Executor.ConstrainingExtent.SpatialReference;

                    // An extent without a spatial reference gets an unknown coordinate system
                    // built from that extent.
                    UnknownCoordinateSystemClass ucs = new UnknownCoordinateSystemClass();
                    ((IConstructUnknownCoordinateSystem) ucs).ConstructFromEnvelope(Executor.ConstrainingExtent);
                    return ucs;
                }

                IFeatureLayer[] constrainingLayers = Executor.ConstrainingLayers;

                if (constrainingLayers != null)
                {
                    // Layers are checked in array order. The first valid layer whose feature class
                    // has a spatial reference wins.
                    foreach (IFeatureLayer layer in constrainingLayers)
                    {
                        if (LayerChecker.IsLayerValid(layer, true))
                        {
                            ISpatialReference spatialReference = ((IGeoDataset) GetFeatureClass(layer)).SpatialReference;

                            if (spatialReference != null) return spatialReference;
                        }
                    }
                }

                return null;
            }

            #endregion
        }

        private partial class FeatureSampler : SamplingBase
        {
            #region Constructors

            /// <summary>
            /// All settings are read later through Executor, which the base constructor receives.
            /// </summary>
            public FeatureSampler(CreateRandomSamplingPointsExecutor parameters)
                : base(parameters)
            { }
            #endregion

            #region Private Properties

            private SamplingLayer selection;

            /// <summary>
            /// Built on first access from the reference layer and the selection flag, then reused
            /// on every later access.
            /// </summary>
            private SamplingLayer ReferenceSelection
            {
                get
                {
                    if (selection == null)
                    {
                        selection = new SamplingLayer(
                            Executor.ReferenceLayer,
                            Executor.UseReferenceLayerSelection
                            );
                    }
                    return selection;
                }
            }
            #endregion

        }

        #endregion
    }
}
