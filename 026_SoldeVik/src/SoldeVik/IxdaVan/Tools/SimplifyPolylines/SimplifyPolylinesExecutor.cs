/*
 * Builds a simplified copy of an input feature layer in a new feature class. It can also build a
 * second point feature class. The caller sets the properties and then calls Execute. Execute
 * checks the parameters, resolves the spatial reference and output names, deletes any dataset
 * already using those names, and clones the input schema with a field mapping. It then creates the
 * output classes and hands the configuration to FeatureSimplifier. OutputFeatureClass,
 * MinToleranceValue and MaxToleranceValue are filled only by Execute.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools.SimplifyPolylines
{
    /// <summary>
    /// Holds its state between calls. Execute writes back a resolved OutputSpatialReference, so a
    /// second run on the same instance reuses the first run's spatial reference instead of
    /// resolving it again.
    /// </summary>
    public sealed class SimplifyPolylinesExecutor
    {
        private IFeatureLayer inputFeatureLayer;
        private bool useSelectedFeatures;
        private object outputStorage;
        private string outputFeatureClassName;
        private ISpatialReference outputSpatialReference;
        private string outputPointFeatureClassName;
        private SimplificationAlgorithm algorithm;
        private HandlingTopologicalErrors handlingErrors;
        private double tolerance;
        private bool keepCollapsedPoints;
        /// <summary>
        /// Written by Execute only when the point class is built. It holds the position within the
        /// point field-mapping list of the entry that was appended for the input OID field;
        /// otherwise it keeps its previous value.
        /// </summary>
        private int pointIdFieldIndex;
        private IFeatureClass outputFeatureClass;
        private bool releaseOutput;
        /// <summary>
        /// Both arrays are copied from FeatureSimplifier after the run and stay null until Execute
        /// has finished.
        /// </summary>
        private double[] minToleranceValue;
        private double[] maxToleranceValue;

        #region Properties

        public IFeatureLayer InputFeatureLayer
        {
            get
            {
                return inputFeatureLayer;
            }

            set
            {
                inputFeatureLayer = value;
            }
        }

        public bool UseSelectedFeatures
        {
            get
            {
                return useSelectedFeatures;
            }

            set
            {
                useSelectedFeatures = value;
            }
        }

        /// <summary>
        /// Can be <see cref="T:ESRI.ArcGIS.Geodatabase.IWorkspace"/>, <see cref="T:ESRI.ArcGIS.Geodatabase.IFeatureDataset"/> or their subsets.
        /// </summary>
        public object OutputStorage
        {
            get
            {
                return outputStorage;
            }

            set
            {
                outputStorage = value;
            }
        }

        public string OutputFeatureClassName
        {
            get
            {
                return outputFeatureClassName;
            }

            set
            {
                // Trimming makes a whitespace-only name empty, so ValidateParameters rejects it
                // with the empty-name error; null stays null and is caught by the null check
                // instead.
                outputFeatureClassName = value != null ? value.Trim() : null;
            }
        }

        public ISpatialReference OutputSpatialReference
        {
            get
            {
                return outputSpatialReference;
            }

            set
            {
                outputSpatialReference = value;
            }
        }

        public string OutputPointFeatureClassName
        {
            get
            {
                return outputPointFeatureClassName;
            }

            set
            {
                // Stored as given, without the trimming applied to OutputFeatureClassName; Execute
                // still passes it through CorrectDatasetName before use.
                outputPointFeatureClassName = value;
            }
        }

        public SimplificationAlgorithm Algorithm
        {
            get
            {
                return algorithm;
            }

            set
            {
                algorithm = value;
            }
        }

        public HandlingTopologicalErrors HandlingErrors
        {
            get
            {
                return handlingErrors;
            }

            set
            {
                handlingErrors = value;
            }
        }

        public double Tolerance
        {
            get
            {
                return tolerance;
            }

            set
            {
                tolerance = value;
            }
        }

        public bool KeepCollapsedPoints
        {
            get
            {
                return keepCollapsedPoints;
            }

            set
            {
                keepCollapsedPoints = value;
            }
        }

        public int PointIdFieldIndex
        {
            get
            {
                return pointIdFieldIndex;
            }

            set
            {
                pointIdFieldIndex = value;
            }
        }

        public IFeatureClass OutputFeatureClass
        {
            get
            {
                return outputFeatureClass;
            }

            // Assigned as soon as the line class is created, so it is set even if the
            // simplification run throws. When ReleaseOutput is true, Execute releases the COM
            // object this property refers to at the end of the run.
            private set
            {
                outputFeatureClass = value;
            }
        }

        public bool ReleaseOutput
        {
            get
            {
                return releaseOutput;
            }

            set
            {
                releaseOutput = value;
            }
        }

        public double[] MinToleranceValue
        {
            get
            {
                return minToleranceValue;
            }

            private set
            {
                minToleranceValue = value;
            }
        }

        public double[] MaxToleranceValue
        {
            get
            {
                return maxToleranceValue;
            }

            private set
            {
                maxToleranceValue = value;
            }
        }

        private IWorkspace OutputWorkspace
        {
            get
            {
                // Falls back to the dataset's workspace when the storage is not a workspace. The
                // direct cast throws for any other type, which ValidateParameters rules out before
                // this is read.
                return (OutputStorage as IWorkspace) ?? ((IFeatureDataset) OutputStorage).Workspace;
            }
        }

        private IFeatureDataset OutputFeatureDataset
        {
            get
            {
                // Null when the storage is a workspace, meaning the output classes go to the
                // workspace root.
                return OutputStorage as IFeatureDataset;
            }
        }
        #endregion

        public void Execute(ITrackCancel trackCancel = null, IGPMessages messages = null)
        {
            // Validation runs before any dataset is touched, so invalid parameters throw before
            // existing outputs are deleted.
            ValidateParameters();

            using (var trackCancelHelper = new TrackCancelHelper(trackCancel))
            {
                var inputFeatureClass = InputFeatureLayer.FeatureClass;

                if (OutputSpatialReference == null)
                    OutputSpatialReference = ((IGeoDataset) inputFeatureClass).SpatialReference ?? ((IGeoDataset) InputFeatureLayer).SpatialReference;

                var workspace = OutputWorkspace;

                string outputFeatureClassName;
                string outputPointFeatureClassName;

                // Names are corrected for the target workspace first, so the existence check and
                // deletion act on the exact names that are created afterwards.
                outputFeatureClassName = DatasetUtils.CorrectDatasetName(workspace, OutputFeatureClassName, true);
                outputPointFeatureClassName = DatasetUtils.CorrectDatasetName(workspace, OutputPointFeatureClassName, true);

                // Existing classes with the output names are overwritten. The point name is
                // cleared whenever KeepCollapsedPoints is set, even in ZigZag mode, where no point
                // class is then created.
                if (DatasetUtils.NameExists(workspace, esriDatasetType.esriDTFeatureClass, outputFeatureClassName))
                    DatasetUtils.RemoveDatasetForcibly(workspace, esriDatasetType.esriDTFeatureClass, outputFeatureClassName);

                if (KeepCollapsedPoints)
                {
                    if (DatasetUtils.NameExists(workspace, esriDatasetType.esriDTFeatureClass, outputPointFeatureClassName))
                        DatasetUtils.RemoveDatasetForcibly(workspace, esriDatasetType.esriDTFeatureClass, outputPointFeatureClassName);
                }

                var gxTableType = TableUtils.DetectGxTableType((IDataset) workspace);

                var fields = inputFeatureClass.Fields;

                var geometryType = inputFeatureClass.ShapeType;

                var fieldMapping = new List<int>();

                // CloneFields fills fieldMapping with input field indexes. After CorrectFieldNames
                // and creation, UpdateFieldMappingEx reconciles that mapping against the fields
                // the new class really has.
                IFields fields1 = fields.CloneFields(gxTableType, geometryType, fieldMapping);
                fields1.UpdateAliases(InputFeatureLayer as ILayerFields);
                fields1.ResetServiceFieldsMapping(fieldMapping);
                DatasetUtils.CorrectFieldNames(((IDataset) inputFeatureClass).Workspace, workspace, gxTableType, ref fields1);

                var outputFeatureClass = FeatureClassUtils.CreateFeatureClass(OutputStorage, outputFeatureClassName, OutputSpatialReference, inputFeatureClass.FeatureType, geometryType, fields1, true);

                OutputFeatureClass = outputFeatureClass;

                fields1.UpdateFieldMappingEx(outputFeatureClass.Fields, workspace as ISQLSyntax, fieldMapping);

                var outputPointFeatureClass = default(IFeatureClass);
                var fieldsExistent = new List<int>();
                var pointIdFieldIndex = -1;

                // A point class exists only when points are kept and topological errors are not
                // converted to zigzags; in every other case the simplifier receives null.
                if (KeepCollapsedPoints && HandlingErrors != HandlingTopologicalErrors.ConvertToZigZags)
                {
                    IFields fields2 = fields.CloneFields(gxTableType, esriGeometryType.esriGeometryPoint, fieldsExistent);
                    fields2.UpdateAliases(InputFeatureLayer as ILayerFields);

                    // The point schema gets its own "OID" field. The input's OID index is then
                    // appended to fieldsExistent, so it sits after the cloned fields' entries.
                    var objectIdField = FieldExtensionMethods.CreateIdField("OID");
                    ((IFieldsEdit) fields2).AddField(objectIdField);

                    pointIdFieldIndex = fields.FindFieldByType(esriFieldType.esriFieldTypeOID, 0);
                    fieldsExistent.Add(pointIdFieldIndex);

                    fields2.ResetServiceFieldsMapping(fieldsExistent);
                    DatasetUtils.CorrectFieldNames(((IDataset) inputFeatureClass).Workspace, workspace, gxTableType, ref fields2);

                    outputPointFeatureClass = FeatureClassUtils.CreateFeatureClass(OutputStorage, outputPointFeatureClassName, OutputSpatialReference, inputFeatureClass.FeatureType, esriGeometryType.esriGeometryPoint, fields2, true);

                    fields2.UpdateFieldMappingEx(outputPointFeatureClass.Fields, workspace as ISQLSyntax, fieldsExistent);

                    // Records where the input OID entry ended up in fieldsExistent after
                    // UpdateFieldMappingEx. For example, three mapped fields put the appended
                    // entry at position 3.
                    PointIdFieldIndex = fieldsExistent.IndexOf(pointIdFieldIndex);
                }

                // Extra fields go only on the line output: POINT_NO for CreatePointFeatures, and
                // LENGTH and WIDTH for ConvertToZigZags. Other modes add none.
                switch (HandlingErrors)
                {
                    case HandlingTopologicalErrors.CreatePointFeatures:
                        OverlapChecker.AddField(outputFeatureClass, "POINT_NO", esriFieldType.esriFieldTypeInteger);
                        break;

                    case HandlingTopologicalErrors.ConvertToZigZags:
                        OverlapChecker.AddField(outputFeatureClass, "LENGTH", esriFieldType.esriFieldTypeDouble);
                        OverlapChecker.AddField(outputFeatureClass, "WIDTH", esriFieldType.esriFieldTypeDouble);
                        break;
                }

                // Features are read through the layer as an attribute table, with
                // UseSelectedFeatures deciding whether only the selection is processed.
                var process = new FeatureSimplifier(InputFeatureLayer as IAttributeTable, UseSelectedFeatures, null);
                ((AttributeTableOutput) process).OutputTable = (ITable) outputFeatureClass;
                process.FieldMapping = fieldMapping;
                process.FieldIndexes = fieldsExistent;
                process.Algorithm = Algorithm;
                process.HandlingErrors = HandlingErrors;
                // A zero or negative tolerance is replaced by the output XY resolution in standard
                // units. For example, Tolerance 0 with a resolution of 0.0001 runs with 0.0001.
                process.Tolerance = Tolerance <= 0 ? ((ISpatialReferenceResolution) OutputSpatialReference).get_XYResolution(true) : Tolerance;
                process.FeatureClass = outputPointFeatureClass;

                process.Run(trackCancel, messages);

                // The distance arrays are read only after Run returns, so they reflect this run.
                MaxToleranceValue = process.MaximumDistances;
                MinToleranceValue = process.MinimumDistances;

                if (outputFeatureClass != null)
                {
                    // A spatial index is built explicitly only for shapefile output.
                    if (workspace.IsShapefileWorkspace())
                        FeatureClassUtils.CreateSpatialIndex(outputFeatureClass);
                }

                // The point class is not exposed through any property, so its COM reference is
                // always released here.
                if (outputPointFeatureClass != null)
                    Marshal.ReleaseComObject(outputPointFeatureClass);

                if (ReleaseOutput)
                {
                    if (outputFeatureClass != null)
                        Marshal.ReleaseComObject(outputFeatureClass);
                }
            }
        }

        /// <summary>
        /// Checks run in a fixed order and throw on the first failure. The exceptions name the
        /// parameter and an error key rather than carrying message text.
        /// </summary>
        private void ValidateParameters()
        {
            if (InputFeatureLayer == null)
                throw new RequiredParameterNullException("InputFeatureEx");

            if (!LayerChecker.IsFeatureLayerValid(InputFeatureLayer, true))
            {
                throw new InvalidRequiredParameterException("InputFeatureEx");
            }

            if (OutputStorage == null)
                throw new RequiredParameterNullException("OutputSpatialEx");

            if (!(OutputStorage is IWorkspace) && !(OutputStorage is IFeatureDataset))
            {
                throw new InvalidRequiredParameterException("OutputSpatialEx", "OutputSpatialStorageWrongType");
            }

            // Throws when the output workspace is currently in an edit session.
            if (OutputWorkspace.IsBeingEdited())
                throw new InvalidRequiredParameterException("OutputSpatialEx", "EditSessionMustBeActive");

            var isReadonly = false;

            // A failed or throwing read-only probe is ignored and the storage is treated as
            // writable. isReadonly becomes true only when the probe succeeds and reports
            // read-only.
            try
            {
                isReadonly = OutputWorkspace.TryGetIsReadonly(out bool values) && values;
            }
            catch (Exception)
            {

            }

            if (isReadonly)
            {
                throw new InvalidRequiredParameterException("OutputSpatialEx", "OutputSpatialStorageMustBeWritable");
            }

            if (OutputFeatureClassName == null)
                throw new RequiredParameterNullException("OutputFeatureClassEx");

            if (OutputFeatureClassName.Length == 0)
                throw new InvalidRequiredParameterException("OutputFeatureClassEx", "OutputFeatureClassCannotBeEmpty");

            // Rejects writing over the input itself. Example: input "Roads" at the root and output
            // "ROADS" at the root throws. The same name inside a feature dataset passes, and so do
            // two differently named datasets.
            if (WorkspaceExtensions.Equals(OutputWorkspace, ((IDataset) InputFeatureLayer).Workspace))
            {
                if (string.Equals(((IDataset) InputFeatureLayer.FeatureClass).Name, OutputFeatureClassName, StringComparison.OrdinalIgnoreCase))
                {
                    if (InputFeatureLayer.FeatureClass.FeatureDataset == null && OutputFeatureDataset == null)
                    {
                        throw new InvalidRequiredParameterException("OutputSpatialEx", "OutputCannotBeInputError");
                    }
                    else if (InputFeatureLayer.FeatureClass.FeatureDataset != null && OutputFeatureDataset != null
                        && string.Equals(InputFeatureLayer.FeatureClass.FeatureDataset.Name, OutputFeatureDataset.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new InvalidRequiredParameterException("OutputSpatialEx", "OutputCannotBeInputError");
                    }
                }
            }
        }
    }
}
