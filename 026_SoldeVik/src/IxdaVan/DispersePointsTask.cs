/*
 * Moves input points that have another input feature within a tolerance to a random spot inside a
 * disperse radius. Results go either to an output point feature class through an insert cursor or
 * to the OutputPoints dictionary, keyed by input OID. Run walks the input features, counts
 * neighbours with a spatial filter around each point, and asks GetRandomPoint for a location clear
 * of earlier results kept in randomPointArray. When a line class is given, each moved point also
 * gets a line from its old to its new position. Attributes are copied by LoadAttributes, and the
 * cursors, buffers and filter are released in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.Utils.AL;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System.Runtime.InteropServices;
using SoldeVik.Common.Converters;
using System.Windows.Controls;
using SoldeVik.IxdaVan.Tools.DispersePoints;
using SoldeVik.Utils;

namespace IxdaVan
{
    class DispersePointsTask : IDispersePointsRunner
    {
        /// <summary>
        /// Final coordinates of each processed feature, moved or not, by iteration position;
        /// GetRandomPoint checks candidates against the entries before the current index, so slots
        /// must be filled in order.
        /// </summary>
        ESRI.ArcGIS.esriSystem.WKSPoint[] randomPointArray;

        /// <summary>
        /// Returns true only if at least one point was moved; a run where no point has a neighbour
        /// returns false even though original points were written.
        /// </summary>
        public bool Run(IDisperseParameters param, TrackCancelHelper h)
        {
            bool success = false;
            bool hasLines = param.OutputLinesFC != null;
            IFeatureCursor outputPointsCursor = null;
            IFeatureCursor outputLinesCursor = null;
            IFeatureBuffer outputPointsFeatureBuff = null;
            IFeatureBuffer outputLinesFeatureBuff = null;
            ISpatialFilter somePointCountFilter = null;
            WKSPoint randomPoint = new WKSPoint();
            try
            {
                IFeatureClass outputPointsFC = param.OutputPointsFC;
                if (outputPointsFC != null)
                {
                    // The insert cursor is buffered, so features wait for Flush; the single
                    // feature buffer is reused for every insert, with its shape and values
                    // overwritten each time.
                    outputPointsCursor = outputPointsFC.Insert(true);
                    outputPointsFeatureBuff = outputPointsFC.CreateFeatureBuffer();
                }

                IPolyline testLine = null;
                // outputLinesFC == null OR fl has Fields "lfid" and "pfid"
                int lfidIndex = -1;
                int pfidIndex = -1;
                if (hasLines)
                {
                    outputLinesCursor = param.OutputLinesFC.Insert(true);
                    outputLinesFeatureBuff = param.OutputLinesFC.CreateFeatureBuffer();
                    lfidIndex = param.OutputLinesFC.Fields.FindField("lfid");
                    pfidIndex = param.OutputLinesFC.Fields.FindField("pfid");
                }

                somePointCountFilter = new SpatialFilterClass();

                bool hasZ = param.InputLayer.FeatureClass.GetHasZ();
                bool hasM = param.InputLayer.FeatureClass.GetHasM();

                // Only the OID field is fetched because the filter is used just to count features.
                somePointCountFilter.SubFields = param.InputLayer.FeatureClass.OIDFieldName;
                somePointCountFilter.GeometryField = param.InputLayer.FeatureClass.ShapeFieldName;

                // Seeded from the tick count, so runs started within the same tick produce the
                // same positions.
                Random rnd = new Random(Environment.TickCount);

                somePointCountFilter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
                somePointCountFilter.SearchOrder = esriSearchOrder.esriSearchOrderSpatial;

                bool doNotAddPointToOutput = false;
                IEnumerable<IFeature> inputFeatures = param.InputLayer.GetFeatures(null, param.UseSelectedFeatures, true);
                int count = param.InputLayer.GetFeatureCount(null, param.UseSelectedFeatures);
                // Sized from a count taken with the same selection setting as the enumeration, one
                // slot per input feature.
                this.randomPointArray = new ESRI.ArcGIS.esriSystem.WKSPoint[count];
                int i = 0, j = 0;

                h.SetProgressorValues(0, count, 1);
                h.Message = BriteTra.Resources.Resource.DispersePoints_Randomly_DispersePoint;

                foreach (IFeature inputFeature in inputFeatures)
                {
                    IPoint inputPoint = inputFeature.ShapeCopy as IPoint;
                    // A skipped feature still advances i, so its slot keeps the default zero
                    // coordinate, which GetRandomPoint still compares against.
                    if (inputPoint.IsNullOrEmpty()) { i++; continue; }
                    if (!inputPoint.IsEmpty)
                    {
                        ITopologicalOperator topologicalOp = inputPoint as ITopologicalOperator;
                        // A positive tolerance makes the filter a buffer polygon of that radius;
                        // otherwise it is the point itself, so only features touching it are
                        // counted.
                        somePointCountFilter.Geometry = param.RealTolerance > 0 ? topologicalOp.Buffer(param.RealTolerance) : inputPoint.Clone<IPoint>();

                        // Check if other input feature is in radius
                        if (param.InputLayer.GetFeatureCount(somePointCountFilter, false) > 1)
                        {
                            // The count includes the feature itself, so more than one means a
                            // neighbour; two points 1 unit apart with tolerance 2 each see a count
                            // of 2, and both get moved.
                            doNotAddPointToOutput = true;

                            IPoint newResultPoint = new PointClass();
                            // Passing i limits the clearance check to results already placed in
                            // this run.
                            randomPoint = GetRandomPoint(param.RealTolerance, param.RealDisperseRadius, rnd, inputPoint, i);
                            // The spatial reference is cloned so the new point does not share the
                            // input's object.
                            newResultPoint.SpatialReference = (inputPoint.SpatialReference as IClone).Clone() as ISpatialReference;
                            newResultPoint.PutCoords(randomPoint.X, randomPoint.Y);
                            // Z and M are carried over only when the input class has them, keeping
                            // the output's dimensionality.
                            if (hasZ)
                            {
                                (newResultPoint as IZAware).ZAware = true;
                                newResultPoint.Z = inputPoint.Z;
                            }
                            if (hasM)
                            {
                                (newResultPoint as IMAware).MAware = true;
                                newResultPoint.M = inputPoint.M;
                            }

                            if (hasLines)
                            {
                                // Built only when a line class exists; it is written further down
                                // together with the point's OID.
                                testLine = new PolylineClass();
                                testLine.SpatialReference = newResultPoint.SpatialReference;
                                testLine.FromPoint = inputPoint.Clone<IPoint>();
                                testLine.ToPoint = newResultPoint.Clone<IPoint>();
                            }

                            if (outputPointsFeatureBuff != null)
                            {
                                outputPointsFeatureBuff.Shape = newResultPoint;
                            }
                            else
                            {
                                // Without an output class only moved points land in OutputPoints;
                                // unmoved points are never added to the dictionary.
                                param.OutputPoints[inputFeature.OID] = newResultPoint;
                            }
                            success = true;
                        }
                        else
                        {
                            doNotAddPointToOutput = false;

                            // Save original point as Shape
                            if (outputPointsFeatureBuff != null)
                                outputPointsFeatureBuff.Shape = inputPoint.Clone<IPoint>();

                            // An unmoved point is recorded with its own coordinates so later moved
                            // points also keep the tolerance distance from it.
                            randomPoint = new ESRI.ArcGIS.esriSystem.WKSPoint()
                            {
                                X = inputPoint.X,
                                Y = inputPoint.Y
                            };
                        }

                        randomPointArray[i] = randomPoint;
                        i++;

                        if (outputPointsFeatureBuff != null)
                        {
                            LoadAttributes(inputFeature, outputPointsFeatureBuff, param.FieldMapping);
                        }

                        if (outputPointsFeatureBuff != null)
                        {
                            // These fields receive the input OID and the original coordinates,
                            // even for moved points; a negative index turns each one off.
                            if (param.OIDFieldIndex >= 0)
                                outputPointsFeatureBuff.set_Value(param.OIDFieldIndex, inputFeature.OID);
                            if (param.XFieldIndex >= 0)
                                outputPointsFeatureBuff.set_Value(param.XFieldIndex, inputPoint.X);
                            if (param.YFieldIndex >= 0)
                                outputPointsFeatureBuff.set_Value(param.YFieldIndex, inputPoint.Y);
                        }

                        // With no output cursor the input OID is written to the line's pfid field
                        // instead.
                        int outputPointsFC_OID = outputPointsCursor != null ? (int)outputPointsCursor.InsertFeature(outputPointsFeatureBuff) : inputFeature.OID;

                        // Lines are written only for moved points, so j counts moved points only.
                        if (hasLines && doNotAddPointToOutput == true)
                        {
                            outputLinesFeatureBuff.set_Value(lfidIndex, inputFeature.OID);
                            outputLinesFeatureBuff.Shape = testLine;
                            outputLinesFeatureBuff.set_Value(pfidIndex, outputPointsFC_OID);
                            outputLinesCursor.InsertFeature(outputLinesFeatureBuff);
                            j++;
                        }
                    }
                    if (outputPointsCursor != null)
                    {
                        // Flushes when i + 1 is a multiple of 100, for example once i has reached
                        // 99.
                        if ((i + 1) % 100 == 0)
                            outputPointsCursor.Flush();
                    }
                    if (hasLines)
                    {
                        if ((j + 1) % 100 == 0)
                            outputLinesCursor.Flush();
                    }

                    h.Step();
                    // Cancellation leaves the loop through the finally block, which still releases
                    // the COM objects.
                    h.VerifyCancellation<OperationCanceledException>();
                }

                // flush any features remaining in the cursor buffers
                if (outputPointsCursor != null)
                {
                    // Flushes whatever the periodic check left in the buffer, which covers most
                    // run lengths.
                    if ((i + 1) % 100 != 0)
                        outputPointsCursor.Flush();
                }
                if (hasLines)
                {
                    if ((j + 1) % 100 != 0)
                        outputLinesCursor.Flush();
                }
            }
            finally
            {
                // ReleaseComObject frees the runtime wrappers at once instead of waiting for
                // garbage collection.
                if (somePointCountFilter != null) Marshal.ReleaseComObject(somePointCountFilter);
                if (outputPointsCursor != null) Marshal.ReleaseComObject(outputPointsCursor);
                if (outputPointsFeatureBuff != null) Marshal.ReleaseComObject(outputPointsFeatureBuff);
                if (outputLinesCursor != null) Marshal.ReleaseComObject(outputLinesCursor);
                if (outputLinesFeatureBuff != null) Marshal.ReleaseComObject(outputLinesFeatureBuff);
            }

            return success;
        }

        /// <summary>
        /// Scaling the squared radius and taking its root spreads candidates evenly over the disk's
        /// area; with radius 10 and a draw of 0.25, t is 25 and the offset is 5. After ten failed
        /// attempts the last candidate is returned even if it is too close.
        /// </summary>
        private WKSPoint GetRandomPoint(double realTolerance, double realDisperseRadius, Random rnd, IPoint iPoint, int currentIndex)
        {
            WKSPoint tempRandomPoint = new WKSPoint();
            int attempt = 0;
            int i;
            while (attempt++ < 10)
            {
                double t = rnd.NextDouble() * realDisperseRadius * realDisperseRadius;
                double angle = rnd.NextDouble() * 2.0 * Math.PI;
                tempRandomPoint.X = iPoint.X + Math.Sqrt(t) * Math.Cos(angle);
                tempRandomPoint.Y = iPoint.Y + Math.Sqrt(t) * Math.Sin(angle);
                // Stops at the first earlier point nearer than the tolerance; reaching
                // currentIndex means every earlier point is clear.
                for (i = 0; i < currentIndex; i++)
                {
                    if (GetDistance(tempRandomPoint, randomPointArray[i]) >= realTolerance)
                        continue;
                    break;
                }
                if (i >= currentIndex)
                    break;
            }
            return tempRandomPoint;
        }

        private double GetDistance(WKSPoint tempRandomPoint, WKSPoint wKSPoint)
        {
            // Plain Euclidean distance in map units, ignoring Z.
            return Math.Sqrt(Math.Pow(tempRandomPoint.X - wKSPoint.X, 2) + Math.Pow(tempRandomPoint.Y - wKSPoint.Y, 2));
        }

        /// <summary>
        /// Position i in map is the output field index and map[i] the input field index; negative
        /// entries leave that output field untouched.
        /// </summary>
        private void LoadAttributes(IRow from, IRowBuffer into, List<int> map)
        {
            for (int i = 0; i < map.Count; i++)
            {
                int fromIndex = map[i];
                if (fromIndex < 0) continue;

                try
                {
                    into.set_Value(i, from.get_Value(fromIndex));
                }
                catch (COMException x)
                {
                    // Two specific COM error codes are handled: the first leaves the value from
                    // the previous feature in the reused buffer, the second writes null, and any
                    // other error propagates.
                    switch (x.ErrorCode)
                    {
                        case -2147219880:
                            break;
                        case -2147219879:
                            into.set_Value(i, null);
                            break;
                        default:
                            throw;
                    }
                }
            }
        }
    }
}
