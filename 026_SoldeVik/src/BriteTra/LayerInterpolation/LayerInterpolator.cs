using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using PelneLio;
using PelneLio.Approximation;
using PelneLio.Mining;
using PelneLio.Transformation;
using LanviLin;
using LanviLin.Analytic;
using SoldeVik.Common;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Logging;
using BriteTra.Common;
using BriteTra.LayerInterpolation.Parameters;
using BriteTra.Resources;

namespace BriteTra.LayerInterpolation
{
    /// <summary>
    /// Exposed to COM under a fixed GUID; changing it breaks clients registered against this class.
    /// </summary>
    [ComVisible(true)]
    [Guid("0ee2611e-8ac6-4349-9a05-9d71cfb3208c")]
    public sealed class LayerInterpolator : ILayerInterpolator
    {
        /// <summary>
        /// Format of the output raster
        /// </summary>
        [ComVisible(true)]
        [Guid("87c733ca-e21b-491a-a8cc-c45a358827fd")]
        public enum RasterType
        {
            /// <summary>
            /// COM clients see these members as their numeric values, so reordering or inserting
            /// members changes what existing callers pass.
            /// </summary>
            Grid,
            Tiff,
            ImagineImage,
            Bmp,
            Rst,
            Mem
        }

        #region Interface methods

        /// <summary>
        /// Creates a raster parameters holder object.
        /// </summary>
        /// <param name="workspacePath">Workspace path</param>
        /// <param name="rasterName">Raster name</param>
        /// <param name="rasterEnvelope">Raster extent</param>
        /// <param name="rasterType">Raster format</param>
        /// <param name="cellSize">Raster resolution</param>
        /// <returns>A raster parameters holder implementing the <c>IRasterParameters</c> interface</returns>
        /// <remarks>You may want to use this method, to validate your parameters and avoid exceptions on raster creation</remarks>
        public IRasterParameters CreateRasterParameters(string workspacePath, string rasterName,
            IEnvelope rasterEnvelope, RasterType rasterType, double cellSize)
        {
            return new RasterParameters(workspacePath, rasterName, rasterEnvelope, rasterType, cellSize);
        }

        /// <summary>
        /// Creates an interpolation parameters holder object.
        /// </summary>
        /// <param name="method">Interpolation method</param>
        /// <param name="meanNeighbours">Number of neighbours used in nearest neighbours search</param>
        /// <param name="accuracy">Extrapolation accuracy from 0 to 1</param>
        /// <param name="outlierProbability">Statistical probability that a node is an outlier used for noise filtering</param>
        /// <param name="cellSize">Used for minimum distance check between nodes</param>
        /// <returns>An interpolation parameters holder implementing the <c>IInterpolationParameters</c> interface</returns>
        /// <remarks>You may want to use this method, to validate your parameters and avoid exceptions on raster creation</remarks>
        public IInterpolationParameters CreateInterpolationParameters(
            InterpolationParameters.RegressionMethod method, int meanNeighbours, double accuracy,
            double outlierProbability, double cellSize)
        {
            return new InterpolationParameters(method, meanNeighbours, accuracy, outlierProbability, cellSize);
        }

        /// <summary>
        /// Creates an interpolation source holder parameters object.
        /// </summary>
        /// <param name="fc">Source feature class</param>
        /// <param name="valueFieldName">Node value field of the source feature class</param>
        /// <returns>An interpolation source parameters holder implementing the <c>IInterpolationSourceParameters</c> interface</returns>
        /// <remarks>You may want to use this method, to validate your parameters and avoid exceptions on raster creation</remarks>
        public IInterpolationSourceParameters CreateInterpolationSourceParameters(IFeatureClass fc, string valueFieldName)
        {
            return new InterpolationSourceParameters(fc, valueFieldName);
        }

        /// <summary>
        /// Retrieves ArcGIS raster Format Type name using <c>RasterType</c> value
        /// </summary>
        /// <param name="rasterType">Raster types literal</param>
        /// <returns>Name of the selected raster type</returns>
        public string GetRasterTypeName(RasterType rasterType)
        {
            // Mem and any unlisted value fall back to the GRID format name.
            switch (rasterType)
            {
                case RasterType.Grid:
                    return "GRID";
                case RasterType.Tiff:
                    return "TIFF";
                case RasterType.ImagineImage:
                    return "IMAGINE Image";
                case RasterType.Bmp:
                    return "BMP";
                case RasterType.Rst:
                    return "RST";
                default:
                    return "GRID";
            }
        }

        /// <summary>
        /// Retrieves Regression method name using <c>RegressionMethod</c> value 
        /// </summary>
        /// <param name="method">Regression method literal</param>
        /// <returns>Regression method name</returns>
        public string GetInterpolationMethodName(InterpolationParameters.RegressionMethod method)
        {
            // Unlisted methods fall back to the enum member's own name.
            switch (method)
            {
                case InterpolationParameters.RegressionMethod.LinearRadialConstantTending:
                    return "Linear Radial Constant Tending";
                case InterpolationParameters.RegressionMethod.LinearRadialLinearTending:
                    return "Linear Radial Linear Tending";
                case InterpolationParameters.RegressionMethod.QuadraticRadialLinearTending:
                    return "Quadratic Radial Linear Tending";
                case InterpolationParameters.RegressionMethod.CubicRadialLinearTending:
                    return "Cubic Radial Linear Tending";
                case InterpolationParameters.RegressionMethod.MultiLinearPositiveDefinite:
                    return "MultiLinear Positive Definite";
                default:
                    return method.ToString();
            }
        }

        /// <summary>
        /// Gets the maximum raster resolution
        /// </summary>
        /// <returns>Maximum raster resolution allowed/reached</returns>
        public int GetRasterMaxResolution()
        {
            return RasterParameters.GetMaxResolution();
        }

        /// <summary>
        /// Gets the recommended number of source nodes in an interpolation source feature class
        /// </summary>
        /// <returns>Recommended number of source nodes</returns>
        public int GetRecommendedNodesCount()
        {
            return InterpolationParameters.RecommendedNodesCount;
        }

        /// <summary>
        /// Gets the default accuracy
        /// </summary>
        /// <returns>Default accuracy</returns>
        public double GetDefaultAccuracy()
        {
            return InterpolationParameters.DefaultAccuracy;
        }

        /// <summary>
        /// Gets the minimum outlier probability
        /// </summary>
        /// <returns>Minimum outlier probability</returns>
        public double GetMinOutlierProbability()
        {
            return InterpolationParameters.MinOutlierProbability;
        }

        /// <summary>
        /// <para>Calculates the number of cells/pixels in the raster using a length and cell size</para>
        /// </summary>
        /// <param name="length">Length of the raster to be calculated in the X or Y direction</param>
        /// <param name="cellSize">Cell size target</param>
        /// <returns>Number of cells/pixels in the raster in the X or Y direction</returns>
        public int CalculateCellsCount(double length, double cellSize)
        {
            return RasterParameters.CalculateCellsCount(length, cellSize);
        }
        /// <summary>
        /// Calculates the recommendation number of nodes using a nodes count and accuracy
        /// </summary>
        /// <param name="nodesCount">Nodes count</param>
        /// <param name="accuracy">Target accuracy</param>
        /// <returns>Recommended number of neighbours</returns>
        public int CalculateRecommendedNeighboursCount(int nodesCount, double accuracy)
        {
            return InterpolationParameters.CalculateRecommendedNeighboursCount(nodesCount, accuracy);
        }

        /// <summary>
        /// <para>Creates a raster using an interpolation source with specified parameters.</para>
        /// <para>To create an interpolation source you can use <c>ILayerInterpolator.CreateInterpolationSourceParameters</c>.</para>
        /// <para>To create an interpolation parameters you can use <c>ILayerInterpolator.CreateInterpolationParameters</c></para>
        /// <para>To create an raster parameters you can use <c>ILayerInterpolator.CreateRasterParameters</c></para>
        /// </summary>
        /// <param name="sourceParams">Interpolation source parameters</param>
        /// <param name="interpolationParams">Interpolation parameters</param>
        /// <param name="rasterParams">Raster parameters</param>
        /// <param name="progressor">Interface for progress dialogs to be communicated with. <see cref="T:BriteTra.Common.IProgressor"/></param>
        /// <returns>Interpolated raster dataset, or null if cancelled</returns>
        public IRasterDataset CreateInterpolationRasterDataset(IInterpolationSourceParameters sourceParams,
            IInterpolationParameters interpolationParams, IRasterParameters rasterParams, IProgressor progressor)
        {
            if (progressor == null)
            {
                throw new ArgumentNullException("progressor");
            }
            try
            {
                // Six steps in total: four inside BuildInterpolationSpline, then one before the
                // pixels are written and one before the histogram. A new step needs a matching
                // change to this range.
                progressor.SetRange(0, 6);
                progressor.SetDescription(Resource.LayerInterpolator_CreatingRasterDataset);
                IWorkspaceFactory workspaceFactory = WorkspaceExtensions.GetRasterWorkspaceFactory();
                IRasterWorkspace2 rasterWorkspace = (IRasterWorkspace2)workspaceFactory.OpenFromFile(rasterParams.WorkspacePath, 0);
                // Any error while opening or deleting an existing raster of the same name is only
                // logged, so creating the dataset below still goes ahead.
                try
                {
                    IDataset rasterDataset = rasterWorkspace.OpenRasterDataset(rasterParams.RasterName) as IDataset;
                    if (rasterDataset != null && rasterDataset.CanDelete())
                    {
                            rasterDataset.Delete();

                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }

                // One band, with its origin at the envelope's lower-left corner and square cells
                // of CellSize. It uses the spatial reference of the source feature class.
                IRasterDataset rasterDataset2 = rasterWorkspace.CreateRasterDataset(rasterParams.RasterName,
                    GetRasterTypeName(rasterParams.OutputRasterType),
               rasterParams.Envelope.LowerLeft, rasterParams.XCells, rasterParams.YCells, rasterParams.CellSize,
               rasterParams.CellSize, 1, rasterParams.PixelType, ((IGeoDataset)sourceParams.Fc).SpatialReference,
               rasterParams.Permanent);
                var splineInfo = BuildInterpolationSpline(sourceParams, interpolationParams, progressor);
                if (progressor.IsCancelled())
                {
                    throw new UserCancelException();
                }
                // The cast expects the solution's approximator to be a Spline and throws
                // InvalidCastException otherwise.
                Spline spline = (Spline)splineInfo.Approximator;
                progressor.SetPosition(progressor.GetPosition() + 1);
                progressor.SetDescription(string.Format(Resource.LayerInterpolator_BuildingRaster_0,
                    rasterParams.RasterName));

                WriteRasterPixels(progressor, rasterParams, rasterDataset2, spline);

                progressor.SetPosition(progressor.GetPosition() + 1);
                progressor.SetDescription(Resource.LayerInterpolator_ComputingHistogram);

                IRasterBandCollection rasterBandCollection = (IRasterBandCollection)rasterDataset2;
                IRasterBand rasterBand = rasterBandCollection.Item(0);
                rasterBand.ComputeStatsAndHist();
                if(progressor.IsCancelled())
                {
                    throw new UserCancelException();
                }
                return rasterDataset2;
            }
            catch (UserCancelException ex)
            {
                Logger.Error(ex);
                return null;
            }
            finally
            {
                // The progressor is released on every path, so the caller must not use it after
                // this call. This is also why a null progressor is rejected up front.
                Marshal.ReleaseComObject(progressor);
                GC.Collect();
            }
        }

        private static void WriteRasterPixels(IProgressor progressor, IRasterParameters rasterParams,
            IRasterDataset outputRasterDataset, Spline spline)
        {
            IRaster raster = outputRasterDataset.CreateDefaultRaster();

            int xCells = rasterParams.XCells;
            int yCells = rasterParams.YCells;
            IPnt pnt = new PntClass()
            {
                X = xCells,
                Y = yCells
            };

            // A single pixel block spans the whole raster, xCells columns by yCells rows. The full
            // grid is held in memory at once.
            IPixelBlock3 pixelBlock = (IPixelBlock3)raster.CreatePixelBlock(pnt);
            var pixelValueArray = (Array)pixelBlock.get_PixelData(0);

            double upperLeftX, upperLeftY;
            rasterParams.Envelope.UpperLeft.QueryCoords(out upperLeftX, out upperLeftY);

            for (int i = 0; i < xCells; i++)
            {
                // Samples are taken at cell centres. For example, with CellSize 10, column 0 is
                // evaluated 5 units right of the left edge.
                double x = upperLeftX + (rasterParams.CellSize * (i + 0.5));
                for (int j = 0; j < yCells; j++)
                {
                    // Rows run downward from the top edge, matching raster row order, so row 0 is
                    // the top row.
                    double y = upperLeftY - (rasterParams.CellSize * (j + 0.5));
                    float value = (float)spline.Value(x, y);
                    // The pixel array is indexed by column first, then row.
                    pixelValueArray.SetValue(value, i, j);
                }
                // Cancellation is checked once per column. A cancel here throws before anything is
                // written to the raster.
                if(progressor.IsCancelled())
                {
                    throw new UserCancelException();
                }

            }
            pixelBlock.set_PixelData(0, pixelValueArray);

            IPnt point = new PntClass();
            // The block is written at pixel (0, 0), the top-left corner, because it covers the
            // whole raster.
            point.SetCoords(0, 0);

            IRasterEdit rasterEdit = (IRasterEdit)raster;
            rasterEdit.Write(point, (IPixelBlock)pixelBlock);
            rasterEdit.Refresh();

            Marshal.ReleaseComObject(rasterEdit);
        }

        private static Solution BuildInterpolationSpline(
            IInterpolationSourceParameters sourceParams,
            IInterpolationParameters interpolationParams, IProgressor progressor)
        {
            NodeReader reader = new NodeReader(progressor, sourceParams.Fc);

            progressor.SetPosition(progressor.GetPosition() + 1);
            progressor.SetDescription(Resource.LayerInterpolator_BuildingMeshReduction);

            UniscaleReduction uniscaleReduction = UniscaleReduction.Build(reader);

            ReducedMesh reducedNodes = ReducedMesh.Build(reader, uniscaleReduction, 0);
            
            // Capping at the point count keeps the neighbour count valid when the layer has fewer
            // points than MeanNeighbours.
            int nodeCount = Math.Min(interpolationParams.MeanNeighbours, reader.Count);
            int filteringNodesCount = interpolationParams.GetFilteringNodesCount(reader.Count);
            progressor.SetPosition(progressor.GetPosition() + 1);
            progressor.SetDescription(Resource.LayerInterpolator_BuildingMeshClassification);
            // This is sqrt((k+1)/(pi*N)), the radius of a circle of area (k+1)/N. For example, N =
            // 100 points and k = 11 give sqrt(12/pi)/10 ≈ 0.195.
            double distribution =
                (1 / Math.Sqrt(reader.Count)) *
                Math.Sqrt((nodeCount + 1) / Math.PI);
            MeshClassifier classifier = MeshClassifier.Build(reducedNodes.Mesh, distribution);
            double distance =
                classifier.GetDistanceByMeanNeighborCount(nodeCount);
            IOutlierMetric metric =
                new NeardistanceStationMetric(distance + Single.Epsilon);
            double distanceEpsilon = classifier.MinDistance;

            NodeReader reader2 = new NodeReader(progressor, sourceParams.Fc, NodeReader.Mode.ValueOnly,
                sourceParams.ValueFieldName);
            // Values are stored in read order, one slot per record, as floats. The loop relies on
            // the reader yielding exactly Count records.
            RealVector observations = new RealVector(new float[reader2.Count]);
            int j = 0;
            foreach (RealVector observation in reader2)
            {
                observations[j] = observation[0];
                j++;
            }

            progressor.SetPosition(progressor.GetPosition() + 1);
            progressor.SetDescription(Resource.LayerInterpolator_FilteringMesh);

            MeshFilter filter = MeshFilter.Build(classifier, metric, observations,
                interpolationParams.OutlierProbability,
                classifier.MinDistance);
            double minDist = 0;

            double maxDist = classifier.MaxDistance;
            // This bisects the filter radius over [0, MaxDistance] until the kept count equals the
            // target or the interval shrinks below 1% of the minimum node distance. With
            // MaxDistance 100 and MinDistance 2, it stops after at most 13 halvings (100/2^13 ≈
            // 0.012 ≤ 0.02). An exact match is not guaranteed; the last filter built is the one
            // used.
            while ((filter.Count != filteringNodesCount) &&
                ((maxDist - minDist) > distanceEpsilon * 1e-2 + Single.Epsilon))
            {
                double currDist = (minDist + maxDist) * 0.5;
                filter = MeshFilter.Build(classifier, metric, observations,
                    interpolationParams.OutlierProbability, currDist);
                // This assumes a larger radius keeps fewer nodes, so too many kept nodes moves the
                // lower bound up.
                if (filter.Count > filteringNodesCount)
                {
                    minDist = currDist;
                }
                else
                {
                    maxDist = currDist;
                }
            }
            RealVectors filteredNodes = filter.FilterNodes((RealVectors)reducedNodes.Mesh);
            // The filtered nodes are wrapped with the same uniscale reduction, so the spline works
            // in the same reduced coordinates as the mesh.
            ReducedMesh filteredReducedNodes = new ReducedMesh(uniscaleReduction,
                (IRealMesh)filteredNodes.Clone());

            AnalyticSplineInfo splineInfo =
                BuildSpline(interpolationParams, filteredReducedNodes);
            // This is the third pass over the feature class, now reading values with gradients for
            // the regression.
            NodeReader finalReader = new NodeReader(progressor, sourceParams.Fc,
                NodeReader.Mode.ValueGradients, sourceParams.ValueFieldName);
            RealVectorSplitter splitter = new RealVectorSplitter(3, new byte[] { 0, 0, 1 }, 2);

            progressor.SetPosition(progressor.GetPosition() + 1);
            progressor.SetDescription(Resource.LayerInterpolator_BuildingInterpolationSolution);

            // The filtered nodes shape the spline, while the regression reads the whole feature
            // class again through finalReader.
            return AnalyticSplineInfo.BuildRegression(splineInfo, finalReader, splitter, 0);
        }

        private static AnalyticSplineInfo BuildSpline(IInterpolationParameters interpolationParams,
            ReducedMesh filteredReducedNodes)
        {
            // The first argument of RbfSplineInfo rises from 0 to 3 with the radial order. Unknown
            // methods get the same spline as LinearRadialConstantTending.
            switch (interpolationParams.Method)
            {
                case InterpolationParameters.RegressionMethod.
                    LinearRadialConstantTending: return new RbfSplineInfo(0, filteredReducedNodes);

                case InterpolationParameters.RegressionMethod.
                    LinearRadialLinearTending: return new RbfSplineInfo(1, filteredReducedNodes);

                case InterpolationParameters.RegressionMethod.
                    QuadraticRadialLinearTending: return new RbfSplineInfo(2, filteredReducedNodes);

                case InterpolationParameters.RegressionMethod.
                    CubicRadialLinearTending: return new RbfSplineInfo(3, filteredReducedNodes);

                case InterpolationParameters.RegressionMethod.
                    MultiLinearPositiveDefinite: return new MultiLinearSplineInfo(filteredReducedNodes, 0);

                default: return new RbfSplineInfo(0, filteredReducedNodes);
            }
        }
        #endregion
    }
}
