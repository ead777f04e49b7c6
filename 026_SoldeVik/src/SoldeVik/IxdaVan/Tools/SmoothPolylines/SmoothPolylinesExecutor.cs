/*
 * Creates a new feature class from a feature layer's features by running them through a converter
 * set up with an algorithm, level of detail, error-handling mode and tolerance. Execute first
 * calls Preprocess to validate the settings. It then picks the spatial reference and output name,
 * drops any existing class with that name, copies the input schema (optionally adding an ID field)
 * and creates the output class. The field mapping list built along the way tells the converter
 * which input field feeds each output field. A spatial index is built at the end unless the output
 * is a shapefile workspace.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools.Properties;

// ReSharper disable once CheckNamespace
namespace SoldeVik.IxdaVan.Tools.SmoothPolylines
{
    public sealed class SmoothPolylinesExecutor
    {
        private string outputFeatureClassName;

        public IFeatureLayer InputFeatureLayer { get; set; }
        public bool UseSelectedFeatures { get; set; }
        public object OutputStorage { get; set; }
        public string OutputFeatureClassName
        {
            get => outputFeatureClassName;
            // Trimming means a whitespace-only name becomes empty, so Preprocess rejects it as
            // empty rather than as null.
            set => outputFeatureClassName = value?.Trim();
        }
        public ISpatialReference OutputSpatialReference { get; set; }
        public SmoothingAlgorithm Algorithm { get; set; }
        public HandlingTopologicalErrors HandlingErrors { get; set; }
        public int LevelOfDetail { get; set; }
        public string IdFieldName { get; set; }
        /// <summary>
        /// Uses the storage itself when it is a workspace, otherwise the workspace of the feature
        /// dataset. The cast throws for any other type, which is why Preprocess checks the type
        /// before it first reads this property.
        /// </summary>
        private IWorkspace OutputWorkspace => OutputStorage as IWorkspace ?? ((IFeatureDataset)OutputStorage).Workspace;
        private IFeatureDataset OutputFeatureDataset => OutputStorage as IFeatureDataset;

        public IFeatureClass Execute(ITrackCancel trackCancel = null, IGPMessages messages = null)
        {
            // Validation runs before anything touches the output workspace, so bad parameters
            // throw before any existing dataset is deleted.
            Preprocess();
            esriGeometryType geometryType;
            IFields fields;
            IList<int> fieldMapping;
            IFields outputFields;

            using var tracker =
                new TrackCancelHelper(trackCancel) {Message = Resources.LocalizedText0411};
            var inputFeatureClass = InputFeatureLayer.FeatureClass;
            // Only a null output reference is filled in, preferring the feature class's reference
            // over the layer's. It must be non-null by the tolerance step below, which casts it.
            OutputSpatialReference ??= ((IGeoDataset) inputFeatureClass).SpatialReference
                                       ?? ((IGeoDataset) InputFeatureLayer).SpatialReference;
            var outputWorkspace = OutputWorkspace;
            var outputName =
                DatasetUtils.CorrectDatasetName(outputWorkspace, OutputFeatureClassName, true);
            // Any feature class already holding the corrected name is removed, so the tool
            // overwrites rather than fails on a name clash.
            if (DatasetUtils.NameExists(outputWorkspace, esriDatasetType.esriDTFeatureClass, outputName))
            {
                DatasetUtils.RemoveDatasetForcibly(outputWorkspace, esriDatasetType.esriDTFeatureClass, outputName);
            }

            var gxTableType = TableUtils.DetectGxTableType((IDataset) outputWorkspace);
            geometryType = inputFeatureClass.ShapeType;
            fields = inputFeatureClass.Fields;
            fieldMapping = new List<int>();
            // The mapping list is passed in empty for the clone to fill; later steps append to it
            // and rewrite it.
            outputFields = FieldExtensionMethods.CloneFields(fields, gxTableType, geometryType, fieldMapping, null, new int[0]);
            FieldExtensionMethods.UpdateAliases(outputFields, InputFeatureLayer as ILayerFields);
            if (!string.IsNullOrEmpty(IdFieldName))
            {
                var field = FieldExtensionMethods.CreateIdField(IdFieldName);
                ((IFieldsEdit) outputFields).AddField(field);
                // The new ID field goes last in the output fields, so the entry appended here maps
                // it to the input's object ID field and the output keeps the source object IDs.
                fieldMapping.Add(FieldExtensionMethods.FindFieldByType(fields, esriFieldType.esriFieldTypeOID, 0));
            }

            FieldExtensionMethods.ResetServiceFieldsMapping(outputFields, fieldMapping);
            // The returned list is discarded; only the ref update to outputFields matters, since
            // field names may be changed for the target workspace.
            DatasetUtils.CorrectFieldNames(
                ((IDataset) inputFeatureClass).Workspace,
                outputWorkspace,
                gxTableType,
                ref outputFields
            ).AsReadOnly();

            var outputFeatureClass = FeatureClassUtils.CreateFeatureClass(OutputStorage, outputName,
                OutputSpatialReference, inputFeatureClass.FeatureType, geometryType, outputFields, true);
            // The mapping is reconciled again against the fields as actually created, because the
            // created class may differ from the requested field set.
            FieldExtensionMethods.UpdateFieldMappingEx(outputFields, outputFeatureClass.Fields,
                outputWorkspace as ISQLSyntax, fieldMapping);
            if (HandlingErrors == HandlingTopologicalErrors.DeleteUnclosedLines)
            {
                // The integer validity field is added only in the DeleteUnclosedLines mode.
                global::IxdaVan.OverlapChecker.AddField(outputFeatureClass, FieldNames.IsValid,
                    esriFieldType.esriFieldTypeInteger);
            }

            var ctx = new global::IxdaVan.PolylineSmoothConverter(InputFeatureLayer as IAttributeTable,
                UseSelectedFeatures, null);
            ((global::IxdaVan.AttributeTableOutput) ctx).OutputTable = (ITable) outputFeatureClass;
            // fieldMapping was created as a List<int>, so this cast yields the same list, not
            // null.
            ctx.FieldMapping = fieldMapping as List<int>;
            ctx.Algorithm = Algorithm;
            ctx.HandlingErrors = HandlingErrors;
            // Tolerance is the output reference's XY resolution. For example, a resolution of
            // 0.0001 units gives the converter a tolerance of 0.0001.
            ctx.Tolerance = ((ISpatialReferenceResolution) OutputSpatialReference).get_XYResolution(true);
            ctx.LevelOfDetail = LevelOfDetail;
            ctx.Run(trackCancel, messages);
            if (outputFeatureClass != null)
            {
                // Shapefile outputs skip the explicit spatial index step.
                if (outputWorkspace.IsShapefileWorkspace() == false)
                {
                    FeatureClassUtils.CreateSpatialIndex(outputFeatureClass);
                }
            }

            return outputFeatureClass;
        }

        private void Preprocess()
        {
            if (InputFeatureLayer is null)
            {
                throw new RequiredParameterNullException(nameof(InputFeatureLayer));
            }

            if (LayerChecker.IsFeatureLayerValid(InputFeatureLayer, true) == false)
            {
                throw new InvalidRequiredParameterException(nameof(InputFeatureLayer));
            }

            if (OutputStorage is null)
            {
                throw new RequiredParameterNullException(nameof(OutputStorage));
            }

            if ((OutputStorage is IWorkspace) == false
                && (OutputStorage is IFeatureDataset) == false)
            {
                throw new InvalidRequiredParameterException(nameof(OutputStorage), "Only workspace or feature dataset allowed.");
            }

            // An output workspace in an edit session is refused outright.
            if (OutputWorkspace.IsBeingEdited())
            {
                throw new InvalidRequiredParameterException(nameof(OutputStorage), "Key feature of the tool did not work without edit session by a bug in ArcGIS. Sorry!");
            }

            bool isOutputReadonly;
            // Read-only status is only enforced when it can be determined; a failed lookup or a
            // thrown exception counts as writable.
            try
            {
                isOutputReadonly = OutputWorkspace.TryGetIsReadonly(out var isReadonly) && isReadonly;
            }
            catch
            {
                // Out of luck - just skip this check
                isOutputReadonly = false;
            }

            if (isOutputReadonly)
            {
                throw new InvalidRequiredParameterException(nameof(OutputStorage), "Geoprocessing process can not write to task on a read-only workspace.");
            }

            if (OutputFeatureClassName is null)
            {
                throw new RequiredParameterNullException(nameof(OutputFeatureClassName));
            }

            if (OutputFeatureClassName.Length == 0)
            {
                throw new InvalidRequiredParameterException(nameof(OutputFeatureClassName), "Empty name is not allowed");
            }

            // Rejects writing onto the input itself. All three must match: the same workspace, the
            // same class name ignoring case, and the same container (both at the root, or feature
            // datasets of the same name ignoring case). For example, input Roads in dataset Net
            // with output "roads" into Net throws, while output "roads" at the workspace root is
            // allowed. The raw trimmed name is compared here, not the corrected name used in
            // Execute.
            if (WorkspaceExtensions.Equals(OutputWorkspace, ((IDataset) InputFeatureLayer).Workspace)
                && string.Equals(((IDataset) InputFeatureLayer.FeatureClass).Name, OutputFeatureClassName,
                    StringComparison.OrdinalIgnoreCase)
                && (InputFeatureLayer.FeatureClass.FeatureDataset == null && OutputFeatureDataset == null
                    || InputFeatureLayer.FeatureClass.FeatureDataset != null && OutputFeatureDataset != null
                                                                             && string.Equals(
                                                                                 InputFeatureLayer.FeatureClass
                                                                                     .FeatureDataset.Name,
                                                                                 OutputFeatureDataset.Name,
                                                                                 StringComparison.OrdinalIgnoreCase)))
            {
                throw new InvalidRequiredParameterException(nameof(OutputStorage), Resources.InputAndOutputFeatureClassNameCannotBeTheSame);
            }
        }
    }
}
