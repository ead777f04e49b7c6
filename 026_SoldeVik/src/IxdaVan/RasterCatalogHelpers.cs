/*
 * Helpers for ArcGIS raster catalogs and rasters. ReprojectRasterCatalog moves each catalog item's
 * raster and footprint into a new spatial reference, using ProjectRaster. ProjectRaster attaches
 * any predefined geographic transformation between the two geographic coordinate systems before
 * ProjectFast; FindGeoTransformation and GetTransformDirection find that transformation by
 * comparing codes from GetGeographicFactoryCode. ClipRasterCatalogFeatures cuts footprints to an
 * envelope turned into a polygon by EnvelopeToPolygon, and erases the raster cells that
 * SplitEnvelope finds outside the kept area. Both catalog methods walk an update cursor and
 * release it in finally.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
    internal static class RasterCatalogHelpers
    {
        /// <summary>
        /// The catalog's raster-column and footprint spatial references are changed before any row
        /// is rewritten. Each row's footprint spatial reference, read before projection, serves as
        /// the source for projecting that row's raster.
        /// </summary>
        public static void ReprojectRasterCatalog(IRasterCatalog catalog, ISpatialReference spatialReference)
        {
            IGeometry shape = default(IGeometry);
            IRaster projectedRaster = default(IRaster);

            catalog.AlterRasterSpatialReference(spatialReference);

            var helper = new RasterCatalogHelperClass();

            ((IRasterCatalogHelper)helper).UpdateFootprintSpatialReference(catalog);

            int rasterFieldIndex = catalog.RasterFieldIndex;

            var featureClass = catalog as IFeatureClass;

            // A null filter selects every row; non-recycling mode gives each feature its own
            // object, which matters because every feature is changed and written back.
            IFeatureCursor featureCursor = featureClass.Update(null, false);

            try
            {
                IFeature feature;

                while ((feature = featureCursor.NextFeature()) != null)
                {
                    IRasterValue rasterValue = feature.get_Value(rasterFieldIndex) as IRasterValue;

                    // ShapeCopy is read here, and its spatial reference is taken before Project
                    // runs, so it still holds the footprint's original coordinate system.
                    shape = feature.ShapeCopy;

                    // The raster is cloned, so geo transformations and projection are applied to
                    // the clone, which then replaces the value's raster.
                    projectedRaster = ProjectRaster(shape.SpatialReference, spatialReference, (rasterValue.Raster as IClone).Clone() as IRaster) as IRaster;

                    rasterValue.Raster = projectedRaster;

                    (((IName)rasterValue.RasterDatasetName).Open() as IGeoDatasetSchemaEdit).AlterSpatialReference(spatialReference);

                    // Projection runs only after the source spatial reference has been used above,
                    // since Project changes the shape's spatial reference.
                    shape.Project(spatialReference);

                    feature.set_Value(rasterFieldIndex, rasterValue);

                    feature.Shape = shape;

                    featureCursor.UpdateFeature(feature);
                }

                (featureClass as IGeoDatasetSchemaEdit).AlterSpatialReference(spatialReference);

                var featureClassManage = featureClass as IFeatureClassManage;

                if (featureClassManage != null)
                {
                    featureClassManage.UpdateExtent();
                }
            }
            catch
            { }
            finally
            {
                if (featureCursor != null)
                {
                    // The cursor is a COM object; releasing it here happens whether the loop ends
                    // normally or by an exception.
                    Marshal.ReleaseComObject(featureCursor);
                }
            }
        }

        /// <summary>
        /// Rows whose footprint has no area in common with the clip polygon are deleted; the rest
        /// get the intersection as footprint, and raster areas outside its envelope are erased.
        /// clipGeometry must be an IEnvelope, because EnvelopeToPolygon casts it with as.
        /// </summary>
        public static void ClipRasterCatalogFeatures(IRasterCatalog catalog, IGeometry clipGeometry)
        {
            IRasterValue rasterValue = default(IRasterValue);
            List<IEnvelope> eraseEnvelopes = default(List<IEnvelope>);

            IFeatureClass featureClass = catalog as IFeatureClass;
            int rasterFieldIndex = catalog.RasterFieldIndex;
            IFeatureCursor featureCursor = featureClass.Update(null, false);
            IPolygon clipPolygon = EnvelopeToPolygon(clipGeometry);

            try
            {
                IFeature feature;
                while ((feature = featureCursor.NextFeature()) != null)
                {
                    // Asking for a 2-dimensional result keeps only overlapping area, so a
                    // footprint that merely touches the clip polygon along an edge or point gives
                    // an empty result and is deleted.
                    IGeometry intersection = (feature.Shape as ITopologicalOperator).Intersect(clipPolygon, esriGeometryDimension.esriGeometry2Dimension);
                    if (SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty(intersection))
                    {
                        // DeleteFeature removes the row the cursor currently stands on, so the
                        // loop moves straight on to the next row.
                        featureCursor.DeleteFeature();
                    }
                    else
                    {
                        feature.Shape = intersection;

                        rasterValue = feature.get_Value(rasterFieldIndex) as IRasterValue;

                        // SplitEnvelope returns null when the raster extent already equals the
                        // kept envelope; then nothing is erased and the raster value is not
                        // written back.
                        eraseEnvelopes = SplitEnvelope((rasterValue.Raster as IRasterProps).Extent, intersection.Envelope);

                        if (eraseEnvelopes != null)
                        {
                            for (int i = 0; i < eraseEnvelopes.Count; i++)
                            {
                                (rasterValue.RasterDataset as IRasterDatasetEdit).Erase(eraseEnvelopes[i]);
                            }
                            // The raster value is stored again so the row reflects the erased
                            // dataset before UpdateFeature.
                            feature.set_Value(rasterFieldIndex, rasterValue);
                        }

                        featureCursor.UpdateFeature(feature);
                    }
                }

                var featureClassManage = featureClass as IFeatureClassManage;
                if (featureClassManage != null)
                {
                    featureClassManage.UpdateExtent();
                }
            }
            catch
            { }
            finally
            {
                if (featureCursor != null)
                {
                    Marshal.ReleaseComObject(featureCursor);
                }
            }
        }

        /// <summary>
        /// The extent is cut into a grid along those edges of keepEnvelope that fall inside it, and
        /// every cell except one equal to keepEnvelope is returned. Example: extent 0..10 by 0..10,
        /// keep 2..6 by 3..10. xBreaks become 0,2,6,10. yBreaks become 0,3,10, since 10 equals yMax
        /// and is not added. That gives 3×2=6 cells, and the cell 2..6 by 3..10 is dropped, so 5
        /// are returned.
        /// </summary>
        private static List<IEnvelope> SplitEnvelope(IEnvelope extent, IEnvelope keepEnvelope)
        {
            IRelationalOperator relationalOperator = keepEnvelope as IRelationalOperator;

            if (relationalOperator.Equals(extent))
            {
                return null;
            }

            // keepEnvelope must carry a spatial reference that implements
            // ISpatialReferenceTolerance, or this line fails.
            double tolerance = (keepEnvelope.SpatialReference as ISpatialReferenceTolerance).XYTolerance;

            double xMin, yMin, xMax, yMax;
            extent.QueryCoords(out xMin, out yMin, out xMax, out yMax);

            var xBreaks = new List<double>();
            xBreaks.Add(xMin);
            xBreaks.Add(xMax);

            var yBreaks = new List<double>();
            yBreaks.Add(yMin);
            yBreaks.Add(yMax);

            double x = keepEnvelope.LowerLeft.X;
            // An edge becomes a break only if it lies strictly inside the extent and at least the
            // XY tolerance from both sides, so no cell is thinner than the tolerance.
            if (x > xMin && x - xMin >= tolerance && x < xMax && xMax - x >= tolerance) xBreaks.Add(x);
            x = keepEnvelope.UpperRight.X;
            if (x > xMin && x - xMin >= tolerance && x < xMax && xMax - x >= tolerance) xBreaks.Add(x);

            double y = keepEnvelope.LowerLeft.Y;
            if (y > yMin && y - yMin >= tolerance && y < yMax && yMax - y >= tolerance) yBreaks.Add(y);
            // UpperLeft.Y is the envelope's YMax, so this pair of checks covers its bottom and top
            // edges.
            y = keepEnvelope.UpperLeft.Y;
            if (y > yMin && y - yMin >= tolerance && y < yMax && yMax - y >= tolerance) yBreaks.Add(y);

            // Sorting is needed because interior breaks are appended after both extent bounds;
            // adjacent pairs in sorted order form the cells.
            xBreaks.Sort();
            yBreaks.Sort();

            var envelopes = new List<IEnvelope>();
            for (int i = 1; i < xBreaks.Count; i++)
                for (int j = 1; j < yBreaks.Count; j++)
                {
                    IEnvelope cell = new EnvelopeClass() { XMin = xBreaks[i - 1], XMax = xBreaks[i], YMin = yBreaks[j - 1], YMax = yBreaks[j] };
                    // Equals from IRelationalOperator compares geometry spatially, not by
                    // reference, so a cell with the same coordinates as keepEnvelope is skipped.
                    if (!relationalOperator.Equals(cell)) envelopes.Add(cell);
                }
            return envelopes;
        }

        /// <summary>
        /// A function raster dataset is built that applies a clip function (clipping outside the
        /// geometry) to the full raster. It is named by a temporary file path whose extension is
        /// then changed. GetTempFileName creates an empty file at its own path; ChangeExtension
        /// only alters the string. The result is the default raster of the dataset reopened from
        /// that name.
        /// </summary>
        public static IRaster ClipRasterDataset(IRasterDataset rds, IGeometry geometry)
        {
            IClipFunctionArguments clipFunctionArguments = new ClipFunctionArgumentsClass();

            clipFunctionArguments.Raster = ((IRasterDataset2)rds).CreateFullRaster();

            clipFunctionArguments.ClippingType = esriRasterClippingType.esriRasterClippingOutside;

            clipFunctionArguments.ClippingGeometry = geometry;

            var rfnTempFileName = System.IO.Path.GetTempFileName();

            rfnTempFileName = System.IO.Path.ChangeExtension(rfnTempFileName, StringLookup.Decrypt("", 59573));

            IName functionRasterDatasetName = new FunctionRasterDatasetNameClass() { FullName = rfnTempFileName };

            var functionRasterDataset = new FunctionRasterDatasetClass();

            ((IFunctionRasterDataset)functionRasterDataset).FullName = functionRasterDatasetName;

            IRasterFunction clipFunction = new ClipFunctionClass();

            ((IFunctionRasterDataset)functionRasterDataset).Init(clipFunction, clipFunctionArguments);

            return (functionRasterDatasetName.Open() as IRasterDataset).CreateDefaultRaster();
        }

        /// <summary>
        /// The raster passed in is changed and returned as ISaveAs, projected with bilinear
        /// resampling and Type.Missing as cell size. When no predefined transformation links the
        /// two geographic coordinate systems, ProjectFast runs without geo transformations.
        /// </summary>
        public static ISaveAs ProjectRaster(ISpatialReference isnFrom, ISpatialReference isnTo, IRaster raster)
        {
            ICompositeGeoTransformation compositeGeoTransformation = default(ICompositeGeoTransformation);
            IGeoTransformationOperationSet operationSet = default(IGeoTransformationOperationSet);

            var geoTransformation = FindGeoTransformation(isnFrom, isnTo);

            if (geoTransformation != null)
            {
                var direction = GetTransformDirection(geoTransformation, isnFrom, isnTo);

                compositeGeoTransformation = new CompositeGeoTransformationClass();
                compositeGeoTransformation.Add(direction, geoTransformation);

                operationSet = new GeoTransformationOperationSetClass();

                if (compositeGeoTransformation != null)
                {
                    // The composite is registered under the forward key; the direction stored
                    // inside the composite decides whether the transformation runs forward or in
                    // reverse.
                    operationSet.Set(esriTransformDirection.esriTransformForward, (IGeoTransformation)compositeGeoTransformation);
                }

                (raster as IRaster2).GeoTransformations = operationSet;
            }

            object missing = Type.Missing;
            new RasterGeometryProcClass().ProjectFast(isnTo, rstResamplingTypes.RSP_BilinearInterpolation, ref missing, raster);

            return (ISaveAs)raster;
        }

        /// <summary>
        /// The predefined geographic transformations come from a factory created by ProgID and are
        /// scanned in order. The first one matching the two geographic codes in either orientation
        /// is returned, and null if none matches.
        /// </summary>
        private static IGeoTransformation FindGeoTransformation(ISpatialReference sr1, ISpatialReference sr2)
        {
            int csfcFrom = GetGeographicFactoryCode(sr1);
            int csfcTo = GetGeographicFactoryCode(sr2);

            var geotransformations = (Activator.CreateInstance(Type.GetTypeFromProgID(StringLookup.Decrypt("", 62378))) as ISpatialReferenceFactory2).CreatePredefinedGeographicTransformations();

            // Reset puts the enumeration at its start before Next is called Count times.
            geotransformations.Reset();

            for (int i = 0; i < geotransformations.Count; i++)
            {
                var geotransformation = (IGeoTransformation)geotransformations.Next();

                ISpatialReference srFrom, srTo;
                geotransformation.GetSpatialReferences(out srFrom, out srTo);

                if (srFrom.FactoryCode == csfcFrom && srTo.FactoryCode == csfcTo)
                {
                    return geotransformation;
                }

                if (srFrom.FactoryCode == csfcTo && srTo.FactoryCode == csfcFrom)
                {
                    return geotransformation;
                }
            }

            return null;
        }

        /// <summary>
        /// The result is forward when the transformation's own from and to systems match the source
        /// and target codes, and reverse when they are swapped; any other pairing throws with the
        /// names of the transformation and both references.
        /// </summary>
        private static esriTransformDirection GetTransformDirection(IGeoTransformation geotransformation, ISpatialReference isnFrom, ISpatialReference isnTo)
        {
            ISpatialReference srf, srt;

            int csfcFrom = GetGeographicFactoryCode(isnFrom);

            int csfcTo = GetGeographicFactoryCode(isnTo);

            geotransformation.GetSpatialReferences(out srf, out srt);

            if (srf.FactoryCode == csfcFrom && srt.FactoryCode == csfcTo)
            {
                return esriTransformDirection.esriTransformForward;
            }

            if (srf.FactoryCode == csfcTo && srt.FactoryCode == csfcFrom)
            {
                return esriTransformDirection.esriTransformReverse;
            }

            throw new Exception(string.Format(StringLookup.Decrypt("", 60148), geotransformation.Name, isnFrom.Name, isnTo.Name));
        }

        /// <summary>
        /// A projected system yields the code of its underlying geographic system, and a geographic
        /// one yields its own; anything else throws. For example, two projections on the same
        /// geographic system give equal codes.
        /// </summary>
        private static int GetGeographicFactoryCode(ISpatialReference sr)
        {
            var projectedCoordinateSystem = sr as IProjectedCoordinateSystem;

            if (projectedCoordinateSystem != null)
            {
                return ((IProjectedCoordinateSystem)sr).GeographicCoordinateSystem.FactoryCode;
            }

            if (sr is IGeographicCoordinateSystem)
            {
                return ((IGeographicCoordinateSystem)sr).FactoryCode;
            }

            throw new Exception(StringLookup.Decrypt("", 62407));
        }

        /// <summary>
        /// geometry must be an IEnvelope; its four corners are added as a closed ring (LowerLeft,
        /// UpperLeft, UpperRight, LowerRight, LowerLeft) to a polygon carrying the envelope's
        /// spatial reference.
        /// </summary>
        public static IPolygon EnvelopeToPolygon(IGeometry geometry)
        {
            var env = geometry as IEnvelope;

            object missing1 = Type.Missing;
            object missing2 = Type.Missing;

            IPointCollection ringCollection = new RingClass();
            ringCollection.AddPoint(env.LowerLeft, ref missing1, ref missing2);
            ringCollection.AddPoint(env.UpperLeft, ref missing1, ref missing2);
            ringCollection.AddPoint(env.UpperRight, ref missing1, ref missing2);
            ringCollection.AddPoint(env.LowerRight, ref missing1, ref missing2);
            ringCollection.AddPoint(env.LowerLeft, ref missing1, ref missing2);

            IGeometry[] geometries = new IGeometry[1];
            geometries[0] = ringCollection as IGeometry;

            IPolygon polygon = new PolygonClass() { SpatialReference = env.SpatialReference };

            ((IGeometryBridge2)SoldeVik.Utils.AL.GeometryUtils.GetGeometryEnvironment()).AddGeometries(polygon as IGeometryCollection, ref geometries);

            // A negative area means the ring runs the opposite way from an exterior ring, so its
            // orientation is reversed to give positive area.
            if (((IArea)polygon).Area < 0d)
            {
                polygon.ReverseOrientation();
            }

            return polygon;
        }

        /// <summary>
        /// A lookup that throws is treated like a missing dataset, so nothing happens. When Delete
        /// throws, deletion by name is tried, but only if the workspace supports
        /// IFeatureWorkspaceManage.
        /// </summary>
        public static void DeleteDataset(string target, IWorkspace iws, esriDatasetType dst = esriDatasetType.esriDTAny)
        {
            IDataset dsTarget = null;

            try
            {
                dsTarget = ArcGisExtensions.FindDataset(iws, target, dst);
            }
            catch
            { }

            if (dsTarget != null)
            {
                try
                {
                    dsTarget.Delete();
                }
                catch
                {
                    var workspaceManage = iws as IFeatureWorkspaceManage;
                    if (workspaceManage != null)
                    {
                        workspaceManage.DeleteByName((IDatasetName)dsTarget.FullName);
                    }
                }
            }
        }
    }
}
