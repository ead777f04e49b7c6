/*
 * Copies the features of a source layer into a newly created feature class, with the shapes run
 * through a smoothing algorithm. Callers set the properties and then call Execute. Execute
 * validates them in AssertConditions, deletes any existing dataset with the output name, clones
 * the source fields into the new class and builds a field mapping from source to target. That
 * mapping excludes the shape and object ID columns and routes the source object ID into an
 * optional ID field. It is passed, with the algorithm settings, to a
 * SmoothPolylinesExecutorWithLayer that processes the features. A spatial index is built
 * afterwards when requested.
 */
namespace SoldeVik.IxdaVan.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Security;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geometry;
    using ESRI.ArcGIS.esriSystem;
    using SoldeVik.Common;
    using SoldeVik.IxdaVan.Core.Enums;
    using SoldeVik.IxdaVan.Tools.SmoothPolylines;
    using SoldeVik.Utils.AL;
    using global::IxdaVan;


    #region ~ SmoothPolygonsExecutor ~

    public sealed class SmoothPolygonsExecutor
    {
        private string outputFeatureClassName;
        private bool createSpatialIndex;
        private IFeatureLayer sourceLayer;
        private bool useSourceLayerSelection;

        // object of concrete type IWorkspace or IFeatureDataset
        private object outputStorage;

        private SmoothingAlgorithm algorithm;
        private HandlingTopologicalErrors handlingErrors;
        private int levelOfDetail;
        private string idFieldName;


        public bool CreateSpatialIndex { get => createSpatialIndex; set => createSpatialIndex = value; }

        public IFeatureLayer SourceLayer { get => sourceLayer; set => sourceLayer = value; }

        public bool UseSourceLayerSelection { get => useSourceLayerSelection; set => useSourceLayerSelection = value; }

        // object of concrete type IWorkspace or IFeatureDataset
        public object OutputStorage { get => outputStorage; set => outputStorage = value; }

        /// <summary>
        /// Trimming means a name made only of spaces becomes empty, which AssertConditions then
        /// rejects as zero length.
        /// </summary>
        public string OutputFeatureClassName { get => outputFeatureClassName; set => outputFeatureClassName = value != null ? value.Trim() : null; }

        public SmoothingAlgorithm Algorithm { get => algorithm; set => algorithm = value; }

        public HandlingTopologicalErrors HandlingErrors { get => handlingErrors; set => handlingErrors = value; }

        public int LevelOfDetail { get => levelOfDetail; set => levelOfDetail = value; }

        public string IdFieldName { get => idFieldName; set => idFieldName = value; }


        /// <summary>
        /// Uses the storage directly when it is a workspace, otherwise the workspace of the feature
        /// dataset; the cast throws if the storage is neither, so AssertConditions checks the type
        /// before reading this.
        /// </summary>
        private IWorkspace OutputWorkspace => OutputStorage as IWorkspace ?? ((IFeatureDataset)OutputStorage).Workspace;

        /// <summary>
        /// Null when the storage is a plain workspace, which the same-target check treats as "no
        /// feature dataset".
        /// </summary>
        private IFeatureDataset OutputFeatureDataset => OutputStorage as IFeatureDataset;


        public IFeatureClass Execute(ITrackCancel trackCancel = null, IGPMessages messages = null)
        {
            this.AssertConditions();

            IFeatureClass sourceFeatureClass = this.SourceLayer.FeatureClass;
            // The feature class's spatial reference is preferred; the layer's is used only when
            // the class has none.
            ISpatialReference outputSpatialReference = ((IGeoDataset)sourceFeatureClass).SpatialReference ?? ((IGeoDataset)this.SourceLayer).SpatialReference;
            IWorkspace outputWorkspace = this.OutputWorkspace;

            // Any existing dataset of the output name is dropped first; AssertConditions ensures
            // this cannot be the source class itself.
            DatasetUtils.RemoveDatasetForcibly(outputWorkspace, esriDatasetType.esriDTFeatureClass, this.OutputFeatureClassName);

            esriGeometryType shapeType = sourceFeatureClass.ShapeType;

            // Entry i ends up holding the source field index that feeds output field i, or -1 when
            // nothing is copied; the extra capacity leaves room for appended fields.
            IList<Int32> fieldMapping = new List<Int32>(sourceFeatureClass.Fields.FieldCount + 2);
            IFields fields = sourceFeatureClass.Fields.CloneFields(TableUtils.DetectGxTableType((IDataset)outputWorkspace), shapeType, fieldMapping, null, new Int32[0]);
            fields.UpdateAliases(this.SourceLayer as ILayerFields);

            IFeatureClass outputFeatureClass = FeatureClassUtils.CreateFeatureClass(this.OutputStorage, this.OutputFeatureClassName, outputSpatialReference, sourceFeatureClass.FeatureType, shapeType, fields, true);

            // Realigns the mapping with the fields the created class actually has, since the
            // workspace may rename or add fields.
            fields.UpdateFieldMapping(outputFeatureClass.Fields, outputWorkspace as ISQLSyntax, ref fieldMapping);

            Int32 shapeFieldIndex = sourceFeatureClass.FindField(sourceFeatureClass.ShapeFieldName);
            Int32 newShapeFieldIndex = fieldMapping.IndexOf(shapeFieldIndex);
            if (newShapeFieldIndex >= 0)
            {
                // The output shape field is not filled by copying the source shape value.
                fieldMapping[newShapeFieldIndex] = -1;
            }

            Int32 objectIdFieldIndex = sourceFeatureClass.FindField(sourceFeatureClass.OIDFieldName);
            Int32 newObjectIdFieldIndex = fieldMapping.IndexOf(objectIdFieldIndex);

            if (newObjectIdFieldIndex >= 0)
            {
                // The object ID is generated by the output class, so it is never copied.
                fieldMapping[newObjectIdFieldIndex] = -1;
            }

            // A negative index means no ID field was added, and the mapping is left unchanged.
            Int32 idFieldIndex = SmoothPolylinesExecutor.AddIdField(outputFeatureClass, this.IdFieldName);

            if (idFieldIndex >= 0)
            {
                // If the mapping already reaches the new field, its entry is overwritten;
                // otherwise it is appended, e.g. with 5 entries and ID field index 5 the source
                // object ID becomes entry 5.
                if (fieldMapping.Count > idFieldIndex)
                {
                    fieldMapping[idFieldIndex] = objectIdFieldIndex;
                }
                else
                {
                    fieldMapping.Add(objectIdFieldIndex);
                }
            }

            if (this.HandlingErrors == HandlingTopologicalErrors.TreatAsAttributes)
            {
                // Extra integer column that only exists when topological errors are recorded as
                // attributes.
                outputFeatureClass.AddField("OrigError", esriFieldType.esriFieldTypeInteger);
            }

            // The cast to List succeeds because the mapping was created as a List; the tolerance
            // is the XY resolution of the output spatial reference.
            SmoothPolylinesExecutorWithLayer smoothExecutor = new SmoothPolylinesExecutorWithLayer(
                this.SourceLayer as IAttributeTable, this.UseSourceLayerSelection, null) {
                TargetTable = (ITable)outputFeatureClass,
                FieldMapping = fieldMapping as List<Int32>,
                Algorithm = this.Algorithm,
                HandlingErrors = this.HandlingErrors,
                Tolerance = ((ISpatialReferenceResolution)outputSpatialReference).XYResolution[true],
                LevelOfDetail = this.LevelOfDetail
            };
            smoothExecutor.Execute(trackCancel, messages);

            if (this.CreateSpatialIndex &&
                outputFeatureClass != null &&
                !outputWorkspace.IsShapefileWorkspace())
            {
                FeatureClassUtils.CreateSpatialIndex(outputFeatureClass);
            }

            return outputFeatureClass;
        }

        /// <summary>
        /// Order matters: the null and type checks on OutputStorage must run before OutputWorkspace
        /// is read.
        /// </summary>
        private void AssertConditions()
        {
            if (this.SourceLayer == null)
            {
                throw new RequiredParameterNullException(Resources.ExceptionMessageRequiredPropertyNull);
            }

            Boolean isValid = LayerChecker.IsFeatureLayerValid(this.SourceLayer, true);

            if (!isValid)
            {
                throw new InvalidRequiredParameterException(Resources.ExceptionMessageRequiredPropertyNull);
            }

            if (this.OutputStorage == null)
            {
                throw new RequiredParameterNullException(Resources.ExceptionMessageOutputStorageNull);
            }

            if (!(this.OutputStorage is IWorkspace ||
                  this.OutputStorage is IFeatureDataset))
            {
                throw new InvalidRequiredParameterException(Resources.ExceptionMessageOutputStorageNull, Resources.ExceptionMessageOutputStorageInvalidType);
            }

            // Execute writes inside an edit session, so the output workspace must already be in
            // one.
            if (!this.OutputWorkspace.IsBeingEdited())
            {
                throw new InvalidRequiredParameterException(Resources.ExceptionMessageOutputStorageNull, Resources.ExceptionMessageOutputStorageIsNotBeingEdited);
            }

            try
            {
                Boolean isReadonly;
                // When the read-only state cannot be determined, the check is passed over.
                if (this.OutputWorkspace.TryGetIsReadonly(out isReadonly) &&
                    isReadonly)
                {
                    throw new InvalidRequiredParameterException(Resources.ExceptionMessageOutputStorageNull, Resources.ExceptionMessageOutputStorageIsReadOnly);
                }
            }
            catch
            {
            }

            // Null and empty names raise different exceptions; empty also covers whitespace-only
            // input because of trimming.
            if (this.OutputFeatureClassName == null)
            {
                throw new RequiredParameterNullException(Resources.ExceptionMessageOutputClassNameNull);
            }

            if (this.OutputFeatureClassName.Length == 0)
            {
                throw new InvalidRequiredParameterException(Resources.ExceptionMessageOutputClassNameNull, Resources.ExceptionMessageOutputClassNameZero);
            }

            // Rejects an output that would be the source class, since Execute deletes the output
            // name first. Example: source "Roads" outside any dataset and output "roads" into the
            // same workspace match case-insensitively and throw; the same name inside a different
            // dataset passes.
            if (WorkspaceExtensions.Equals(this.OutputWorkspace, ((IDataset)this.SourceLayer).Workspace) &&
                String.Equals(((IDataset)this.SourceLayer.FeatureClass).Name, this.outputFeatureClassName, StringComparison.OrdinalIgnoreCase) &&
                ((this.SourceLayer.FeatureClass.FeatureDataset == null && this.OutputFeatureDataset == null) ||
                 (this.SourceLayer.FeatureClass.FeatureDataset != null && this.OutputFeatureDataset != null &&
                  String.Equals(this.SourceLayer.FeatureClass.FeatureDataset.Name, this.OutputFeatureDataset.Name, StringComparison.OrdinalIgnoreCase))))
            {
                throw new InvalidRequiredParameterException(Resources.ExceptionMessageOutputStorageNull, Messages.MessageTargetInputTheSame);
            }
        }
    }

    #endregion
}
