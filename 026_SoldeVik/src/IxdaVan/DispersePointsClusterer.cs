/*
 * Groups point features that lie within a distance tolerance of one another and spreads each group
 * apart, then writes the results. Run first loads every non-empty input point into a grid of
 * square cells whose side is a power of two no smaller than the tolerance, so Neighbourhood only
 * has to search a point's own cell and the eight around it. Pairs closer than the tolerance,
 * measured by Distance, share or merge integer cluster ids. Ids held by a single point are reset
 * to 0, and each remaining cluster goes to the chosen layout. A second read of the same input then
 * writes points, optional connecting lines and mapped attributes (via Update), and it depends on
 * features arriving in the same order as in the first read.
 */
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Tools.DispersePoints;
using BriteTra.Resources;

namespace IxdaVan
{
    /// <summary>
    /// Runs the clustered dispersal for one set of parameters; it keeps no state between calls to
    /// Run.
    /// </summary>
    class DispersePointsClusterer : IDispersePointsRunner
    {
        /// <summary>
        /// Returns true only when at least one cluster has two or more points. The progress helper
        /// is also checked for cancellation after each step, so the run can stop early with
        /// OperationCanceledException.
        /// </summary>
        public bool Run(IDisperseParameters Parameters, SoldeVik.Common.Converters.TrackCancelHelper Helper)
        {
            // Setup variables
            List<PointFeature> Points = new List<PointFeature>();
            bool HasM = Parameters.InputLayer.FeatureClass.GetHasM();
            bool HasZ = Parameters.InputLayer.FeatureClass.GetHasZ();
            bool CreateLines = Parameters.OutputLinesFC != null;

            // Retrieve all Points and meta-data, inserting into Points list for clustering search later
            Helper.MaxRange = 100;
            Helper.MinRange = 0;
            Helper.StepValue = 1;

            // Classify Points into clusters
            int Shift = 0;
            // Finds the smallest Shift of at least 1 for which 2^Shift is not below the tolerance.
            // For example, a tolerance of 10 tries 2, 4 and 8, then stops at 16, so Shift is 4.
            // Because the loop is do-while, Shift is never 0.
            do
            {
                Shift++;
            }
            while ((1 << Shift) < Parameters.RealTolerance);

            // Maps each grid cell to the points inside it; only cells that hold at least one point
            // get an entry.
            Dictionary<GridCell, List<PointFeature>> Grid = new Dictionary<GridCell, List<PointFeature>>();
            // Cluster ids start at 1 so that 0 can later mean "not in any cluster".
            var Scale = 1;
            var NumClusters = 0;
            var NumPoints = 0;

            IEnumerable<IFeature> Features = LayerUtils.GetFeatures(Parameters.InputLayer, null, Parameters.UseSelectedFeatures, true);
            NumPoints = LayerUtils.GetFeatureCount(Parameters.InputLayer, null, Parameters.UseSelectedFeatures);
            Helper.SetProgressorValues(0, NumPoints, 1);
            Helper.Message = Resource.DispersePoints_Clustered_GridConstruction;
            foreach (IFeature Feature in Features)
            {
                IPoint p = Feature.Shape as IPoint;
                // Empty shapes are skipped here and again in the output loop, which keeps the
                // Points index in step with the second read.
                if (p.IsNullOrEmpty()) continue;
                // Get x- and y-coordinates for the input feature, taking into account the specified tolerance
                double px = p.X;
                double py = p.Y;
                GridCell temp = new GridCell();
                // The coordinate is truncated to an integer and then shifted right. For example,
                // with Shift 4, x = 37.9 becomes 37 >> 4 = 2, so cells are 16 units wide.
                temp.Column = (int)px >> Shift;
                temp.Row = (int)py >> Shift;
                List<PointFeature> TempPoints;
                if (Grid.ContainsKey(temp))
                {
                    TempPoints = Grid[temp];
                }
                else
                {
                    TempPoints = new List<PointFeature>();
                    Grid.Add(temp, TempPoints);
                }

                PointFeature Point = new PointFeature()
                {
                    OID = Feature.OID,
                    Ordinal = 0,
                    Location = new ESRI.ArcGIS.esriSystem.WKSPoint()
                    {
                        X = (px),
                        Y = (py)
                    }
                };
                TempPoints.Add(Point);
                // Points keeps the enumeration order; the output loop reads it by position.
                Points.Add(Point);

                Helper.Step();
                Helper.VerifyCancellation<OperationCanceledException>();
            }
            // Maps each feature OID to its current cluster id.
            Dictionary<int, int> Clusters = new Dictionary<int, int>();
            NumClusters = Points.Count;
            Helper.SetProgressorValues(0, NumClusters, 1);
            Helper.Message = Resource.DispersePoints_Clustered_ClusterConstruction;
            foreach (var Point in Points)
            {
                // Produce Neighbourhood
                if (Clusters.ContainsKey(Point.OID) == false)
                {
                    // A point not yet reached through any neighbour starts a new cluster.
                    Clusters.Add(Point.OID, Scale);
                    Scale++;
                }

                // Because cells are at least as wide as the tolerance, every point within the
                // tolerance lies in this 3x3 block of cells.
                List<PointFeature> Select = this.Neighbourhood(Grid, Point, Shift);
                foreach (var Near in Select)
                {
                    if (this.Distance(Point.Location, Near.Location) <= Parameters.RealTolerance)
                    {
                        if (Clusters.ContainsKey(Near.OID) == false)
                        {
                            // An unassigned neighbour joins this point's cluster, and no merge is
                            // needed.
                            Clusters.Add(Near.OID, Clusters[Point.OID]);
                            continue;
                        }

                        // Clusters Score
                        var ClusterX = Clusters[Point.OID];
                        var ClusterY = Clusters[Near.OID];
                        // Let's find out whether to merge X into Y, or Y into X!
                        if (ClusterX != ClusterY)
                        {
                            List<int> merge = new List<int>();
                            // Have to find the ccorrect cluster to merge into: X into Y OR Y into X!!!
                            int into;
                            // The smaller cluster, counted over the whole dictionary, is merged
                            // into the larger; a tie goes into this point's cluster. Each merge
                            // scans every entry twice, and merges carry across chains of near
                            // points.
                            if (Clusters.Where(c => c.Value == ClusterX).Count() >= Clusters.Where(c => c.Value == ClusterY).Count())
                            {

                                // Merge Y into X
                                into = ClusterX;
                                // Get all in Y
                                Clusters.Where(c => c.Value == ClusterY).ToList().ForEach(c => merge.Add(c.Key));
                            }
                            else
                            {
                                // Merge X into Y
                                into = ClusterY;
                                // Get all in X
                                Clusters.Where(c => c.Value == ClusterX).ToList().ForEach(c => merge.Add(c.Key));
                            }

                            // Every member of the absorbed cluster is relabelled, so one id is
                            // left for the merged group.
                            foreach (int Key in merge)
                                Clusters[Key] = into;
                            
                        }
                    }
                }

                Helper.Step();
                Helper.VerifyCancellation<OperationCanceledException>();
            }
            var UnPurpleDistinct = new List<int>();
            var ToRemove = new List<int>();

            // Collects each cluster id that occurs on more than one OID into ToRemove. Despite the
            // name, these are the clusters that get dispersed.
            foreach (var x in Clusters.Keys)
            {
                var yk = Clusters[x];
                // If we already have this one in here...
                if (UnPurpleDistinct.Contains(yk))
                {
                    // Add it to the remove clusters
                    if (!ToRemove.Contains(yk))
                        ToRemove.Add(yk);
                }
                else
                {
                    UnPurpleDistinct.Add(yk);
                }
            }

            // Any id seen twice means at least one cluster has two or more points, and Run returns
            // this flag.
            bool HasClusters = ToRemove.Count > 0;
            // Reset all to 0 where they are not in removal
            foreach (var x in new List<int>(Clusters.Keys))
            {
                // Ids held by only one point become 0, so their points are treated as unchanged.
                if (!ToRemove.Contains(Clusters[x]))
                {
                    Clusters[x] = 0;
                }
            }

            // Allocate Clusters
            Points.ForEach(pf => pf.Ordinal = Clusters[pf.OID]);

            // Allocate Dispersion Pattern
            IContourInterpolator Pattern = null;
            switch (Parameters.Pattern)
            {
                case DispersePattern.Circle:
                    Pattern = new RingLayout();
                    break;
                case DispersePattern.Diamond:
                    Pattern = new PoissonDiskLayout();
                    break;
                case DispersePattern.Square:
                    Pattern = new CircleLayout();
                    break;
            }

            // Each multi-point cluster hands its points (filtered lazily by ordinal), the disperse
            // radius and the tolerance to the layout. The output step then writes each clustered
            // point at its PointFeature.Location.
            ToRemove.ForEach(ClusterId => Pattern.Interpolate(Points.Where(pf => pf.Ordinal == ClusterId), Parameters.RealDisperseRadius, Parameters.RealTolerance));

            Helper.VerifyCancellation<OperationCanceledException>();

            // Produce output
            IFeatureClass Fc = Parameters.OutputPointsFC;
            // The COM cursors and buffers declared here are released in the finally block, whether
            // or not the loop completes.
            IFeatureCursor Ip = null;
            IFeatureBuffer Fp = null;
            IFeatureCursor Il = null;
            IFeatureBuffer Fl = null;
            try
            {
                if (Fc != null)
                {
                    Ip = Fc.Insert(true);
                    Fp = Fc.CreateFeatureBuffer();
                }

                IPolyline LineGeometry = null;
                int xx = -1;
                int yy = -1;
                // Line output stores two field indexes. The first receives the source OID and the
                // second receives the OID written for the output point.
                if (CreateLines)
                {
                    Il = Parameters.OutputLinesFC.Insert(true);
                    Fl = Parameters.OutputLinesFC.CreateFeatureBuffer();
                    xx = Parameters.OutputLinesFC.Fields.FindField(StringLookup.Decrypt("x", 59030));
                    yy = Parameters.OutputLinesFC.Fields.FindField(StringLookup.Decrypt("y", 61356));
                }
                // Output Processing
                bool IsChanged = false;
                int Count = 0;
                int CountLines = 0;
                // Re-reads the input with the same arguments. Points[Count] only matches the
                // feature if the order is the same as in the first read.
                Features = LayerUtils.GetFeatures(Parameters.InputLayer, null, Parameters.UseSelectedFeatures, true);
                Helper.SetProgressorValues(0, NumClusters, 1);
                Helper.Message = Resource.DispersePoints_Clustered_ProduceOutput;
                foreach (IFeature Feature in Features)
                {
                    IPoint p = Feature.ShapeCopy as IPoint;
                    if (p.IsNullOrEmpty()) continue;
                    PointFeature Point = Points[Count];
                    IsChanged = Point.Ordinal > 0;
                    if (IsChanged)
                    {
                        // The moved point keeps the original spatial reference and, where the
                        // class has them, the Z and M values.
                        IPoint n = new PointClass();
                        n.SpatialReference = p.SpatialReference;
                        n.PutCoords(Point.Location.X, Point.Location.Y);
                        // ... Attribute Z
                        if (HasZ)
                        {
                            ((IZAware)n).ZAware = true; n.Z = p.Z;
                        }
                        // ... Attribute M
                        if (HasM)
                        {
                            ((IMAware)n).MAware = true;
                            n.M = p.M;
                        }
                        if (CreateLines)
                        {
                            // Each line runs from the original position to the dispersed one.
                            LineGeometry = new PolylineClass();
                            LineGeometry.SpatialReference = n.SpatialReference;
                            LineGeometry.FromPoint = p;
                            LineGeometry.ToPoint = n;
                        }

                        // With no output point class, only moved points are recorded, in
                        // OutputPoints keyed by source OID; unchanged points are not recorded.
                        if (Fp != null)
                            Fp.Shape = n;
                        else
                            Parameters.OutputPoints[Feature.OID] = n;
                    }
                    else
                    {
                        // ... Same as Original
                        if (Fp != null)
                            Fp.Shape = p;
                    }

                    if (Fp != null)
                    {
                        // Copies the mapped attributes first, then the optional OID, X and Y
                        // fields. X and Y hold the original coordinates, not the dispersed ones.
                        Update(Feature, Fp, Parameters.FieldMapping);
                        if (Parameters.OIDFieldIndex >= 0)
                            Fp.set_Value(Parameters.OIDFieldIndex, Feature.OID);
                        if (Parameters.XFieldIndex >= 0)
                            Fp.set_Value(Parameters.XFieldIndex, p.X);
                        if (Parameters.YFieldIndex >= 0)
                            Fp.set_Value(Parameters.YFieldIndex, p.Y);
                    }

                    // Without an insert cursor, the source OID serves as the output OID on the
                    // line record.
                    int OID = Ip == null ? Feature.OID : (int)Ip.InsertFeature(Fp);
                    Count++;
                    if (CreateLines && IsChanged)
                    {
                        Fl.set_Value(xx, Feature.OID);
                        Fl.set_Value(yy, OID);
                        Fl.Shape = LineGeometry;
                        Il.InsertFeature(Fl);
                        CountLines++;
                    }
                    // Flushes whenever Count + 1 is a multiple of 100, that is after 99, 199 and
                    // so on inserts. The checks after the loop flush the rest unless the last
                    // insert already triggered a flush.
                    if (Ip != null)
                        if ((Count + 1) % 100 == 0)
                            Ip.Flush();
                    if (CreateLines)
                        if ((CountLines + 1) % 100 == 0)
                            Il.Flush();
                    Helper.Step();
                    Helper.VerifyCancellation<OperationCanceledException>();
                }
                if (Ip != null)
                    if ((Count + 1) % 100 != 0)
                        Ip.Flush();
                if (CreateLines)
                    if ((CountLines + 1) % 100 != 0)
                        Il.Flush();
            }
            finally
            {
                if (Ip != null)
                    Marshal.ReleaseComObject(Ip);
                if (Fp != null)
                    Marshal.ReleaseComObject(Fp);
                if (Il != null)
                    Marshal.ReleaseComObject(Il);
                if (Fl != null)
                    Marshal.ReleaseComObject(Fl);
            }

            return HasClusters;
        }

        /// <summary>
        /// Returns the other points in the point's own cell and in the eight cells around it. The
        /// own cell always exists because every point in Points was added to the grid.
        /// </summary>
        private List<PointFeature> Neighbourhood(Dictionary<GridCell, List<PointFeature>> Grid, PointFeature point, int Shift)
        {
            List<PointFeature> Result = new List<PointFeature>();
            GridCell Index = new GridCell();
            Index.Column = (int)point.Location.X >> Shift;
            Index.Row = (int)point.Location.Y >> Shift;

            // Only the own cell can contain the point itself, so only this cell is filtered by
            // OID.
            Result.AddRange(Grid[Index].Where(pf => pf.OID != point.OID));
            // Walks the cells in this order: north, south, south-east, east, north-east,
            // north-west, west, south-west. Index is a struct, so changing it does not alter keys
            // already stored in Grid.
            Index.Row++;
            if (Grid.ContainsKey(Index) == true) Result.AddRange(Grid[Index]);
            Index.Row--;
            Index.Row--;
            if (Grid.ContainsKey(Index) == true) Result.AddRange(Grid[Index]);
            Index.Column++;
            if (Grid.ContainsKey(Index) == true) Result.AddRange(Grid[Index]);
            Index.Row++;
            if (Grid.ContainsKey(Index) == true) Result.AddRange(Grid[Index]);
            Index.Row++;
            if (Grid.ContainsKey(Index) == true) Result.AddRange(Grid[Index]);
            Index.Column--;
            Index.Column--;
            if (Grid.ContainsKey(Index) == true) Result.AddRange(Grid[Index]);
            Index.Row--;
            if (Grid.ContainsKey(Index) == true) Result.AddRange(Grid[Index]);
            Index.Row--;
            if (Grid.ContainsKey(Index) == true) Result.AddRange(Grid[Index]);

            return Result;
        }

        /// <summary>
        /// Plain Euclidean distance in map units, compared against the tolerance.
        /// </summary>
        private double Distance(ESRI.ArcGIS.esriSystem.WKSPoint A, ESRI.ArcGIS.esriSystem.WKSPoint B)
        {
            return Math.Sqrt(Math.Pow(A.X - B.X, 2) + Math.Pow(A.Y - B.Y, 2));
        }

        /// <summary>
        /// Mapping holds, for each output field index, the input field index to copy from; a
        /// negative entry leaves that output field untouched.
        /// </summary>
        private void Update(ESRI.ArcGIS.Geodatabase.IRow row, ESRI.ArcGIS.Geodatabase.IRowBuffer buffer, List<int> Mapping)
        {
            for (int Count = 0; Count < Mapping.Count; Count++)
            {
                int x = Mapping[Count];
                if (x < 0)
                {
                    continue;
                }

                try
                {
                    // Check whether nullable and switch to null
                    buffer.set_Value(Count, row.get_Value(x));
                }
                catch (COMException errco)
                {
                    
                        // One COM error code skips the field, another writes null instead, and any
                        // other error is rethrown.
                        switch (errco.ErrorCode)
                        {
                            case -2147219880:
                                continue;
                            case -2147219879:
                                buffer.set_Value(Count, null);
                                break;
                            default:
                                throw;
                        }
                    
                }
            }
        }

        /// <summary>
        /// Value key for the grid, made of a column and row index; equality and hashing use both
        /// values.
        /// </summary>
        private struct GridCell
        {
            public int Column;

            public int Row;

            public override bool Equals(object obj)
            {
                return ((GridCell)obj).Column == Column && ((GridCell)obj).Row == Row;
            }

            public override int GetHashCode()
            {
                // Combines the two hashes with the factors 17 and 23, so cells such as (1, 2) and
                // (2, 1) usually hash differently.
                return (unchecked(17 * 23) + Column.GetHashCode()) * 23 + Row.GetHashCode();
            }
        }
    }
}
