/*
 * Simplifies the polygons of a feature layer into a new feature class, with an optional point
 * class for polygons that collapse, by setting up a PolygonSimplifyConverter and running it.
 * Execute validates the settings through CheckArguments, replaces any existing outputs, clones the
 * input schema with a field mapping, and creates the outputs. When overlaps are treated as
 * crossings, shared boundaries are first split into lines and simplified by
 * SimplifyPolylinesExecutor. SimplifyPolyFeatures then groups those lines per polygon and hands
 * the groups to the converter before Run. Intermediate datasets are deleted and COM outputs
 * released at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools.SimplifyPolylines;
using IxdaVan;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;

using ESRI.ArcGIS.Geoprocessor;


namespace SoldeVik.IxdaVan.Tools.SimplifyPolygons
{
    public sealed class SimplifyPolygonsExecutor
    {
        /// <summary>
        /// Extra field added to the output for either overlap-handling mode: integer for adjacency,
        /// double for crossings.
        /// </summary>
        private const string LeftFieldId = "LEFT_FID";
        /// <summary>
        /// Second extra field, added only when overlaps are treated as crossings.
        /// </summary>
        private const string RightFieldId = "RIGHT_FID";

        /// <summary>
        /// A value of zero or less makes the polygon converter use the output spatial reference's
        /// XY resolution; the polyline step in crossings mode still gets the raw value.
        /// </summary>
        public double Tolerance
        {
            get { return _tolerance; }
            set { _tolerance = value; }
        }

        public bool UseSelectedFeatures
        {
            get { return _useSelectedFeatures; }
            set { _useSelectedFeatures = value; }
        }

        /// <summary>
        /// Takes effect only when HandlingErrors is not TreatOverlapsAsCrossings; otherwise no
        /// point class is created.
        /// </summary>
        public bool KeepCollapsedPoints
        {
            get { return _keepCollapsedPoints; }
            set { _keepCollapsedPoints = value; }
        }

        public double MinArea
        {
            get { return _minArea; }
            set { _minArea = value; }
        }

        /// <summary>
        /// All outputs are built in the workspace behind OutputStorage; an existing feature class
        /// with the corrected output name is deleted first. On a failure in the crossings branch,
        /// the main output is deleted before the exception is rethrown.
        /// </summary>
        public void Execute(ITrackCancel trackCancel = null, IGPMessages messages = null)
        {
            #region Argument check

            // Runs before anything touches the workspace, so invalid settings never lead to
            // deleted datasets.
            CheckArguments();

            #endregion

            using (var trackCancelHelper = new TrackCancelHelper(trackCancel))
            {
                IFeatureClass inputClass = InputFeatureLayer.FeatureClass;

                // A missing output reference falls back to the feature class's own reference, then
                // to the layer's. Writing it back to the property makes the fallback last for
                // later runs of this instance.
                if (OutputSpatialReference == null)
                {
                    var srs = ((IGeoDataset)inputClass).SpatialReference;

                    if (srs == null)
                        srs = ((IGeoDataset)InputFeatureLayer).SpatialReference;

                    OutputSpatialReference = srs;
                }

                var ws = OutputWorkspace;
                // The corrected names are what get created and removed; CheckArguments compared
                // the uncorrected trimmed name against the input.
                string outputName = DatasetUtils.CorrectDatasetName(ws, OutputFeatureClassName, true);
                string outputPointName = DatasetUtils.CorrectDatasetName(ws, OutputPointFeatureClassName, true);
                if (DatasetUtils.NameExists(ws, esriDatasetType.esriDTFeatureClass, outputName))
                    DatasetUtils.RemoveDatasetForcibly(ws, esriDatasetType.esriDTFeatureClass, outputName);

                if (KeepCollapsedPoints)
                {
                    if (DatasetUtils.NameExists(ws, esriDatasetType.esriDTFeatureClass, outputPointName))
                        DatasetUtils.RemoveDatasetForcibly(ws, esriDatasetType.esriDTFeatureClass, outputPointName);
                }

                var gxPath = TableUtils.DetectGxTableType((IDataset)ws);

                #region prepare input

                esriGeometryType geometryType;
                IFields inFields;
                IFields outFields;
                IList<int> fieldMapping;

                inFields = inputClass.Fields;

                geometryType = inputClass.ShapeType;

                // get output fields
                fieldMapping = new List<int>();
                // fieldMapping is filled here with, for each output field, the index of its source
                // field in inFields, and is reused for copying attributes.
                outFields = FieldExtensionMethods.CloneFields(inFields, gxPath, geometryType, fieldMapping);
                outFields.UpdateAliases(InputFeatureLayer as ILayerFields);

                // reset serviceFields mapping
                outFields.ResetServiceFieldsMapping(fieldMapping);

                // Field names may be renamed to suit the target workspace type. The mapping is
                // re-matched against the created class's actual fields just below.
                DatasetUtils.CorrectFieldNames(((IDataset)inputClass).Workspace, ws, gxPath, ref outFields).AsReadOnly();

                IFeatureClass lines = FeatureClassUtils.CreateFeatureClass(OutputStorage, outputName, OutputSpatialReference, 
                    inputClass.FeatureType, geometryType, outFields, true);

                outFields.UpdateFieldMappingEx(lines.Fields, ws as ISQLSyntax, fieldMapping);
                IFeatureClass points = null;
                IList<int> pointFieldMapping = new List<int>();

                // Only a point class, not the polyline executor, receives collapsed features, and
                // that executor is run with KeepCollapsedPoints off.
                if (KeepCollapsedPoints && HandlingErrors != HandlingTopologicalErrors.TreatOverlapsAsCrossings)
                {
                    // create a second feature class for collapsed polygons
                    IFields pointFields = FieldExtensionMethods.CloneFields(inFields, gxPath, esriGeometryType.esriGeometryPoint, pointFieldMapping);
                    pointFields.UpdateAliases(InputFeatureLayer as ILayerFields);

                    // Appended after cloning, so it is the last point field. The OID index
                    // appended to pointFieldMapping next fills it with the source feature's object
                    // ID.
                    var idField = FieldExtensionMethods.CreateIdField("Original_FID");
                    ((IFieldsEdit)pointFields).AddField(idField);
                    var index = inFields.FindFieldByType(esriFieldType.esriFieldTypeOID, 0);
                    pointFieldMapping.Add(index);
                    pointFields.ResetServiceFieldsMapping(pointFieldMapping);
                    DatasetUtils.CorrectFieldNames(((IDataset)inputClass).Workspace, ws, gxPath, ref pointFields).AsReadOnly();
                    points = FeatureClassUtils.CreateFeatureClass(OutputStorage, outputPointName, OutputSpatialReference,
                        inputClass.FeatureType, esriGeometryType.esriGeometryPoint, pointFields, true);

                    pointFields.UpdateFieldMappingEx(points.Fields, ws as ISQLSyntax, pointFieldMapping);
                }

                // Other HandlingErrors values add no extra fields.
                switch (HandlingErrors)
                {
                    case HandlingTopologicalErrors.TreatOverlapsAsAdjacency:
                        OverlapChecker.AddField(lines, LeftFieldId, esriFieldType.esriFieldTypeInteger);
                        break;

                    case HandlingTopologicalErrors.TreatOverlapsAsCrossings:
                        OverlapChecker.AddField(lines, LeftFieldId, esriFieldType.esriFieldTypeDouble);
                        OverlapChecker.AddField(lines, RightFieldId, esriFieldType.esriFieldTypeDouble);
                        break;
                }

                // FieldMapping is passed with an "as" cast, so it reaches the converter only
                // because it was created as a List<int>.
                var simplifyPolygons = new PolygonSimplifyConverter(InputFeatureLayer as IAttributeTable, UseSelectedFeatures, null)
                {
                    OutputTable = (ITable)lines,
                    FieldMapping = fieldMapping as List<int>,
                    Algorithm = Algorithm,
                    HandlingErrors = HandlingErrors,
                    Tolerance = Tolerance <= 0 ? ((ISpatialReferenceResolution)OutputSpatialReference).XYResolution[true] : Tolerance,
                    MinArea = MinArea,
                    PointFeatureClass = points,
                    PointFieldMapping = pointFieldMapping
                };

                IFeatureClass intermediateFeatures = null;
                // Crossings mode simplifies shared boundaries once as lines, so neighbouring
                // polygons stay consistent. The polygons are then rebuilt from those lines.
                if (HandlingErrors == HandlingTopologicalErrors.TreatOverlapsAsCrossings)
                {
                    // split shared boundaries, and collect the IDs of the adjacent polygons
                    var splitParameters = new SplitAdjacentPolylinesParameters();
                    splitParameters.InputLayer = InputFeatureLayer;
                    splitParameters.UseInputLayerSelection = UseSelectedFeatures;
                    splitParameters.OutputStorage = OutputStorage;
                    // The split lines go to a temporary class named after the output with suffix
                    // "_m"; it is deleted in the finally block below.
                    splitParameters.OutputDatasetName = OutputFeatureClassName + "_m";
                    splitParameters.SplitMethod = SplitAdjacentPolylinesMethod.SplitEndsOnly;
                    splitParameters.AddIdField = false;
                    splitParameters.IdFieldName = string.Empty;
                    // These two fields carry, for each split line, the IDs that
                    // SimplifyPolyFeatures later reads as the polygons on either side.
                    splitParameters.PrimaryFieldName = "Original_FID";
                    splitParameters.SecondaryFieldName = "Simp_Dist";
                    var splitTool = new SplitAdjacentPolylinesTool(splitParameters);

                    try
                    {
                        splitTool.Execute(trackCancel);
                    }
                    catch (Exception)
                    {
                        ((IDataset)splitTool.OutputFeatureClass).Delete();
                        ((IDataset)lines).Delete();
                        throw;
                    }

                    var sample = splitTool.OutputFeatureClass;
                    IFeatureLayer layer = XtGpUtilities.CreateFeatureLayer(sample);
                    // Produces the simplified boundary lines ("_b") that the converter reuses. Its
                    // input selection is off because the temporary split class holds only the
                    // wanted features.
                    var simplifyPolylines = new SimplifyPolylinesExecutor
                    {
                        InputFeatureLayer = layer,
                        UseSelectedFeatures = false,
                        OutputFeatureClassName = OutputFeatureClassName + "_b",
                        OutputPointFeatureClassName = OutputFeatureClassName + "_p",
                        OutputStorage = OutputStorage,
                        Algorithm = Algorithm,
                        HandlingErrors = HandlingTopologicalErrors.TreatOverlapsAsCrossings,
                        Tolerance = Tolerance,
                        KeepCollapsedPoints = false,
                        ReleaseOutput = false
                    };

                    try
                    {
                        simplifyPolylines.Execute(trackCancel, null);
                        // The tolerance range reached by the line simplification is passed on to
                        // the polygon converter.
                        simplifyPolygons.MinToleranceValues = simplifyPolylines.MinToleranceValue;
                        simplifyPolygons.MaxToleranceValues = simplifyPolylines.MaxToleranceValue;
                        intermediateFeatures = simplifyPolylines.OutputFeatureClass;
                        // Must run before simplifyPolygons.Run, because it sets the per-polygon
                        // line lists, begin coordinates and simplified line class on the
                        // converter.
                        SimplifyPolyFeatures(intermediateFeatures, sample, simplifyPolygons);
                    }
                    catch (Exception)
                    {
                        ((IDataset)simplifyPolylines.OutputFeatureClass).Delete();
                        ((IDataset)lines).Delete();
                        throw;
                    }
                    finally
                    {
                        ((IDataset)sample).Delete();
                    }
                }

                #endregion

                // In crossings mode, intermediateFeatures stays in use by the converter until
                // here, so it is deleted only after Run.
                simplifyPolygons.Run(trackCancel, messages);

                if (intermediateFeatures != null)
                {
                    ((IDataset)intermediateFeatures).Delete();
                    Marshal.ReleaseComObject(intermediateFeatures);
                }

                if (lines != null)
                {
                    // Only shapefile outputs get an explicit spatial index after writing.
                    if (ws.IsShapefileWorkspace())
                        FeatureClassUtils.CreateSpatialIndex(lines);
                }

                if (points != null)
                    Marshal.ReleaseComObject(points);

                if (lines != null)
                {
                    Marshal.ReleaseComObject(lines);
                }
            }
        }

        /// <summary>
        /// Groups simplified boundary lines by polygon for the converter. Each line's OID indexes
        /// arrays sized to the sample's feature count plus one, holding its two polygon IDs and a
        /// begin coordinate. polyLines[p] then lists, in OID order, the lines bordering polygon p.
        /// A negative ID, or a line whose two IDs are equal, is never added to a list. Sample
        /// features are looked up by the same OID as the simplified line.
        /// </summary>
        void SimplifyPolyFeatures(IFeatureClass lines, IFeatureClass sample, PolygonSimplifyConverter polyConverter)
        {
            int count = sample.FeatureCount(null);
            var beginIds = new int[count + 1];
            var endIds = new int[count + 1];
            var beginX = new double[count + 1];
            var beginY = new double[count + 1];

            // Despite the names, beginField and endField hold the two polygon IDs of a line, not
            // positions along it.
            int beginField = lines.FindField("Original_FID");
            int endField = lines.FindField("Simp_Dist");

            int minFid = int.MaxValue;
            int maxFid = int.MinValue;
            // maxId sizes polyLines, so every polygon ID seen on either side gets its own list.
            int maxId = int.MinValue;

            IFeatureCursor cur = lines.Search(null, false);
            {
                IFeature f;
                while ((f = cur.NextFeature()) != null)
                {
                    int fid = f.OID;
                    if (minFid > fid) minFid = fid;
                    if (maxFid < fid) maxFid = fid;
                    int id = (int)f.Value[beginField];
                    if (id > maxId) maxId = id;
                    beginIds[fid] = id;
                    int id2 = (int)f.Value[endField];
                    if (id2 > maxId) maxId = id2;
                    endIds[fid] = id2;
                    // Stores a representative point per line, taken near its start by BeginPoint,
                    // for the converter to use with the line groups.
                    BeginPoint(f, sample).QueryCoords(out beginX[fid], out beginY[fid]);
                }
            }

            const int NotFound = -1;

            var polyLines = new List<int>[maxId + 1];
            for (int i = 0; i < polyLines.Length; i++)
            {
                polyLines[i] = new List<int>();
            }
            // When false, a differing-ID line that repeats the previous line's IDs is not added to
            // those polygons again. The flag is reset to true after one such line.
            bool excludeOuterLines = true;
            int prevId = NotFound;
            int prevId2 = NotFound;
            for (int fid = minFid; fid <= maxFid; fid++)
            {
                int id = beginIds[fid];
                int id2 = endIds[fid];

                if (id != id2)
                {
                    // The expression reduces to excludeOuterLines || id != prevId; the same holds
                    // for id2 against prevId2.
                    if (id > NotFound)
                        if (excludeOuterLines || (!excludeOuterLines && id != prevId))
                            polyLines[id].Add(fid);
                    if (id2 > NotFound)
                        if (excludeOuterLines || (!excludeOuterLines && id2 != prevId2))
                            polyLines[id2].Add(fid);

                    excludeOuterLines = true;
                }

                // A line with the same polygon on both sides is judged by its length against the
                // sample lines next to it in OID order. A missing neighbour counts as infinitely
                // different.
                if (id == id2 && id > -1)
                {
                    double length = ((IPolyline) sample.GetFeature(fid).Shape).Length;
                    double diffPrev = fid > minFid
                        ? Math.Abs(length - ((IPolyline) sample.GetFeature(fid - 1).Shape).Length)
                        : double.MaxValue;
                    double diffNext = fid < maxFid
                        ? Math.Abs(length - ((IPolyline) sample.GetFeature(fid + 1).Shape).Length)
                        : double.MaxValue;
                    // Example: length 10, previous 9.5, next 4 gives diffPrev 0.5 < diffNext 6, so
                    // the entry just added for the previous line's polygon is removed. Otherwise
                    // the next line skips polygons it shares with this one.
                    if (diffPrev < diffNext)
                    {                        
                        if (prevId == id)
                        {
                            // When the previous line's first ID matches, that polygon's last entry
                            // is dropped; otherwise the entry taken from the previous line's
                            // second ID is dropped.
                            var count1 = polyLines[prevId].Count;
                            if (count1 > 0)
                                polyLines[prevId].RemoveAt(count1 - 1);
                        }
                        else
                        {
                            var count1 = polyLines[prevId2].Count;
                            if (count1 > 0)
                                polyLines[prevId2].RemoveAt(count1 - 1);
                        }
                    }
                    else
                    {
                        excludeOuterLines = false;
                    }
                }
                // Both IDs are remembered so the next iteration can compare against either side of
                // this line.
                prevId = id;
                prevId2 = id2;
            }

            // These arrays are indexed by line OID, the same index stored in polyLines.
            polyConverter.PointX = beginX;
            polyConverter.PointY = beginY;
            polyConverter.PolygonLines = polyLines;
            polyConverter.SimplifiedLineFeatureClass = lines;
        }

        /// <summary>
        /// Returns the second vertex of the simplified line when it has more than two points. If
        /// not, it uses the second vertex of the sample feature with the same OID. A two-point
        /// sample gives its midpoint, e.g. (0,0) and (4,2) give (2,1). Otherwise a new point with
        /// no coordinates is returned.
        /// </summary>
        IPoint BeginPoint(IFeature f, IFeatureClass inputClass)
        {
            var pc = f.Shape as IPointCollection;
            IPoint endPoint = new PointClass();
            if (pc.PointCount > 2)
            {
                endPoint = pc.Point[1];
            }
            else
            {
                pc = inputClass.GetFeature(f.OID).Shape as IPointCollection;

                if (pc.PointCount > 2)
                {
                    endPoint = pc.Point[1];
                }
                else if (pc.PointCount == 2)
                {
                    IPoint startPoint = pc.Point[0];
                    IPoint secondPoint = pc.Point[1];

                    double ax, ay, bx, by;
                    startPoint.QueryCoords(out ax, out ay);
                    secondPoint.QueryCoords(out bx, out by);
                    endPoint.PutCoords(0.5 * (ax + bx), 0.5 * (ay + by));
                }
            }

            return endPoint;
        }
        /// <summary>
        /// Throws on the first failing rule; parameter names in the exceptions ("OutputLines",
        /// "OutputFeatureClass") name the tool's parameters, not the properties.
        /// </summary>
        void CheckArguments()
        {
            if (InputFeatureLayer == null)
                throw new RequiredParameterNullException("InputFeatureLayer");

            if (!LayerChecker.IsFeatureLayerValid(InputFeatureLayer, true))
                throw new InvalidRequiredParameterException("InputFeatureLayer");

            if (OutputStorage == null)
                throw new RequiredParameterNullException("OutputLines");

            if (!(OutputStorage is IWorkspace || OutputStorage is IFeatureDataset))
                throw new InvalidRequiredParameterException("OutputLines", "OutputStorage is not valid. Allowed: IWorkspace or IFeatureDataset.");

            var ws = OutputWorkspace;

            // Output cannot be written while the workspace has an active edit session.
            if (ws.IsBeingEdited())
                throw new InvalidRequiredParameterException("OutputLines", "Streaming is not supported. Please deactivate the edit session.");

            bool isReadonly = false;
            // If the read-only state cannot be determined, or the query throws, the workspace is
            // assumed writable and the run continues.
            try
            {
                if (!ws.TryGetIsReadonly(out isReadonly))
                    isReadonly = false;
            }
            catch
            {
                // ignored
                isReadonly = false;
            }

            if (isReadonly)
                throw new InvalidRequiredParameterException("OutputLines", "Output workspace is read-only.");

            if (OutputFeatureClassName == null)
                throw new RequiredParameterNullException("OutputFeatureClass");

            // The setter trims the name, so a name of only spaces is rejected here as empty.
            if (OutputFeatureClassName.Length == 0)
                throw new InvalidRequiredParameterException("OutputFeatureClass", "Output name is empty.");

            // Input and output count as the same only when all three hold: same workspace, same
            // class name ignoring case, and both outside any feature dataset or in datasets of the
            // same name ignoring case.
            if (WorkspaceExtensions.Equals(ws, ((IDataset)InputFeatureLayer).Workspace)
                && string.Equals(((IDataset)InputFeatureLayer.FeatureClass).Name, _outputName, StringComparison.OrdinalIgnoreCase)
                && ((InputFeatureLayer.FeatureClass.FeatureDataset == null && outputFeatureDataset == null)
                    || (InputFeatureLayer.FeatureClass.FeatureDataset != null
                    && outputFeatureDataset != null
                    && string.Equals(InputFeatureLayer.FeatureClass.FeatureDataset.Name, outputFeatureDataset.Name, StringComparison.OrdinalIgnoreCase)))
            )
                throw new InvalidRequiredParameterException("OutputLines", "Input and output is the same.");

        }

        public IFeatureLayer InputFeatureLayer { get; set; }

        public object OutputStorage { get; set; }

        /// <summary>
        /// Resolves OutputStorage to its workspace: used directly if it is a workspace, otherwise
        /// the containing workspace of the feature dataset. CheckArguments ensures it is one of the
        /// two.
        /// </summary>
        IWorkspace OutputWorkspace { get { return OutputStorage as IWorkspace ?? ((IFeatureDataset)OutputStorage).Workspace; } }

        /// <summary>
        /// Null when output goes straight into a workspace rather than into a feature dataset.
        /// </summary>
        IFeatureDataset outputFeatureDataset { get { return OutputStorage as IFeatureDataset; } }

        public string OutputFeatureClassName
        {
            // Null stays null so CheckArguments can report a missing name separately from an empty
            // one.
            set { _outputName = value == null ? null : value.Trim(); }
            get { return _outputName; }
        }

        private string _outputName;

        public ISpatialReference OutputSpatialReference { get; set; }

        /// <summary>
        /// Unlike OutputFeatureClassName, this name is stored untrimmed.
        /// </summary>
        public string OutputPointFeatureClassName
        {
            get { return pointOutputName; }
            set { pointOutputName = value; }
        }

        public SimplificationAlgorithm Algorithm
        {
            get { return _algorithm; }
            set { _algorithm = value; }
        }

        public HandlingTopologicalErrors HandlingErrors
        {
            get { return _handlingTopologicalErrors; }
            set { _handlingTopologicalErrors = value; }
        }

        private bool _useSelectedFeatures;

        private string pointOutputName;

        private SimplificationAlgorithm _algorithm;
        private HandlingTopologicalErrors _handlingTopologicalErrors;
        private double _tolerance;
        private bool _keepCollapsedPoints;
        private double _minArea;
    }
}
