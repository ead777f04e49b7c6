/*
 * Builds a new polygon feature class holding smoothed copies of the features of an input layer.
 * Callers set the public properties and then call Execute, which first validates them and then
 * prepares the output. Preparing the output means picking a spatial reference, replacing any
 * existing class of the same name, cloning and mapping the fields, and creating the class. A
 * PolygonSmoothConverter then reads the layer's features or selection, writes the results through
 * the shared field mapping, and the method adds a spatial index where the workspace supports one.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.Tools.SmoothPolygons;

public sealed class SmoothPolygonsExecutor
{
	private IFeatureLayer inputFeatureLayer;

	private bool useSelectedFeatures;

	/// <summary>
	/// Must be an IWorkspace or an IFeatureDataset; ValidateParameters rejects any other type, and
	/// OutputWorkspace depends on that check.
	/// </summary>
	private object? outputStorage;

	private string? outputFeatureClassName;

	private ISpatialReference? outputSpatialReference;

	private SmoothingAlgorithm algorithm;

	private HandlingTopologicalErrors handlingErrors;

	private int levelOfDetail;

	private string? idFieldName;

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

	public object? OutputStorage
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

	public string? OutputFeatureClassName
	{
		get
		{
			return outputFeatureClassName;
		}
		set
		{
			// The name is trimmed on assignment, so a whitespace-only name becomes empty and fails
			// the length check in ValidateParameters.
			outputFeatureClassName = value?.Trim();
		}
	}

	public ISpatialReference? OutputSpatialReference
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

	public SmoothingAlgorithm Algorithm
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

	public int LevelOfDetail
	{
		get
		{
			return levelOfDetail;
		}
		set
		{
			levelOfDetail = value;
		}
	}

	public string? IdFieldName
	{
		get
		{
			return idFieldName;
		}
		set
		{
			idFieldName = value;
		}
	}

	/// <summary>
	/// Returns the storage itself when it is a workspace, otherwise the workspace of the feature
	/// dataset; a null or other storage would fail the cast, so this is only read after
	/// ValidateParameters has passed.
	/// </summary>
	private IWorkspace OutputWorkspace
	{
		get
		{
			if (!(OutputStorage is IWorkspace result))
			{
				return ((IFeatureDataset)OutputStorage).Workspace;
			}
			return result;
		}
	}

	private IFeatureDataset? OutputFeatureDataset => OutputStorage as IFeatureDataset;

	/// <summary>
	/// Validation runs before the TrackCancelHelper is created, so bad parameters throw before any
	/// progress message is set or any dataset is touched.
	/// </summary>
	public IFeatureClass? Execute(ITrackCancel? trackCancel = null, IGPMessages? messages = null)
	{
		ValidateParameters();
		using (TrackCancelHelper trackCancelHelper = new TrackCancelHelper(trackCancel))
		{
			trackCancelHelper.Message = SoldeVik.IxdaVan.Tools.Properties.Resources.LocalizedText0411;
			IFeatureClass featureClass = InputFeatureLayer.FeatureClass;
			// The fallback is written back into the property, so a later call on the same instance
			// reuses it instead of rereading the input.
			if (OutputSpatialReference == null)
			{
				OutputSpatialReference = ((IGeoDataset)featureClass).SpatialReference ?? ((IGeoDataset)InputFeatureLayer).SpatialReference;
			}
			IWorkspace workspace = OutputWorkspace;
			string outputName = DatasetUtils.CorrectDatasetName(workspace, OutputFeatureClassName, wantSourceNameAsBase: true);
			// An existing feature class with the corrected name is deleted, so running again
			// overwrites the previous output rather than failing.
			if (DatasetUtils.NameExists(workspace, esriDatasetType.esriDTFeatureClass, outputName))
			{
				DatasetUtils.RemoveDatasetForcibly(workspace, esriDatasetType.esriDTFeatureClass, outputName);
			}
			GxTableType gxTableType = TableUtils.DetectGxTableType((IDataset)workspace);
			esriGeometryType shapeType = featureClass.ShapeType;
			IFields sourceFields = featureClass.Fields;
			// Filled by CloneFields to link output fields with source fields; the converter later
			// uses it to copy attribute values.
			List<int> fieldMapping = new List<int>();
			IFields outputFields = sourceFields.CloneFields(gxTableType, shapeType, fieldMapping);
			outputFields.UpdateAliases(InputFeatureLayer as ILayerFields);
			if (!string.IsNullOrEmpty(IdFieldName))
			{
				IField idField = FieldExtensionMethods.CreateIdField(IdFieldName);
				((IFieldsEdit)outputFields).AddField(idField);
				// Appending the source OID field index keeps the mapping in step with the id field
				// just added, so each feature's object ID is written into that field.
				fieldMapping.Add(sourceFields.FindFieldByType(esriFieldType.esriFieldTypeOID, 0));
			}
			// The mapping is reset before CorrectFieldNames may rename fields and is refreshed
			// against the created class's real fields afterwards, because the created names can
			// differ from the cloned ones.
			outputFields.ResetServiceFieldsMapping(fieldMapping);
			DatasetUtils.CorrectFieldNames(((IDataset)featureClass).Workspace, workspace, gxTableType, ref outputFields).AsReadOnly();
			IFeatureClass outputFeatureClass = FeatureClassUtils.CreateFeatureClass(OutputStorage, outputName, OutputSpatialReference, featureClass.FeatureType, shapeType, outputFields, true);
			outputFields.UpdateFieldMappingEx(outputFeatureClass.Fields, workspace as ISQLSyntax, fieldMapping);
			// With ForceTopology an extra integer field is added to the created class before any
			// features are written.
			if (HandlingErrors == HandlingTopologicalErrors.ForceTopology)
			{
				global::IxdaVan.OverlapChecker.AddField(outputFeatureClass, global::IxdaVan.StringLookup.Decrypt("", 62160), esriFieldType.esriFieldTypeInteger);
			}
			global::IxdaVan.PolygonSmoothConverter converter = new global::IxdaVan.PolygonSmoothConverter(InputFeatureLayer as IAttributeTable, UseSelectedFeatures, null);
			((global::IxdaVan.AttributeTableOutput)converter).OutputTable = (ITable)outputFeatureClass;
			converter.FieldMapping = fieldMapping;
			converter.Algorithm = Algorithm;
			converter.HandlingErrors = HandlingErrors;
			// The smoothing tolerance is the output spatial reference's XY resolution, so it is in
			// that reference's units and changes when the reference changes.
			converter.Tolerance = ((ISpatialReferenceResolution)OutputSpatialReference).get_XYResolution(true);
			converter.LevelOfDetail = LevelOfDetail;
			converter.Run(trackCancel, messages);
			// Shapefile workspaces are skipped here; every other workspace gets an explicit
			// spatial index after all features are written.
			if (outputFeatureClass != null && !workspace.IsShapefileWorkspace())
			{
				FeatureClassUtils.CreateSpatialIndex(outputFeatureClass);
			}
			return outputFeatureClass;
		}
	}

	/// <summary>
	/// Checks run in order and the first failure throws; later checks rely on earlier ones, for
	/// example OutputWorkspace is only read after the storage type is confirmed.
	/// </summary>
	private void ValidateParameters()
	{
		if (InputFeatureLayer == null)
		{
			throw new RequiredParameterNullException(global::IxdaVan.StringLookup.Decrypt("", 61375));
		}
		if (!LayerChecker.IsFeatureLayerValid(InputFeatureLayer, true))
		{
			throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 61375));
		}
		if (OutputStorage == null)
		{
			throw new RequiredParameterNullException(global::IxdaVan.StringLookup.Decrypt("", 63314));
		}
		if (!(OutputStorage is IWorkspace) && !(OutputStorage is IFeatureDataset))
		{
			throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 63314), global::IxdaVan.StringLookup.Decrypt("", 62176));
		}
		if (OutputWorkspace.IsBeingEdited())
		{
			throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 63314), global::IxdaVan.StringLookup.Decrypt("", 58289));
		}
		bool isReadonlyWorkspace = false;
		try
		{
			// The non-short-circuit & uses isReadonly only when the call reports success; an
			// exception in the call is swallowed and the workspace is treated as writable.
			isReadonlyWorkspace = OutputWorkspace.TryGetIsReadonly(out bool isReadonly) & isReadonly;
		}
		catch
		{
		}
		if (isReadonlyWorkspace)
		{
			throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 63314), global::IxdaVan.StringLookup.Decrypt("", 58818));
		}
		if (OutputFeatureClassName == null)
		{
			throw new RequiredParameterNullException(global::IxdaVan.StringLookup.Decrypt("", 60296));
		}
		if (OutputFeatureClassName.Length == 0)
		{
			throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 60296), global::IxdaVan.StringLookup.Decrypt("", 57782));
		}
		// The remaining checks only matter when output and input share a workspace and their names
		// match case-insensitively; any other combination returns as valid here.
		if (!WorkspaceExtensions.Equals(OutputWorkspace, ((IDataset)InputFeatureLayer).Workspace))
		{
			return;
		}
		if (!string.Equals(((IDataset)InputFeatureLayer.FeatureClass).Name, OutputFeatureClassName, StringComparison.OrdinalIgnoreCase))
		{
			return;
		}
		// Example: input "Parcels" is stand-alone and output "parcels" also goes to the workspace
		// root. This would delete the source, so it is rejected, as is output into a feature
		// dataset with the same name as the input's.
		if (InputFeatureLayer.FeatureClass.FeatureDataset == null && OutputFeatureDataset == null)
		{
			throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 63314), global::IxdaVan.StringLookup.Decrypt("", 62391));
		}
		if (InputFeatureLayer.FeatureClass.FeatureDataset != null && OutputFeatureDataset != null && string.Equals(InputFeatureLayer.FeatureClass.FeatureDataset.Name, OutputFeatureDataset.Name, StringComparison.OrdinalIgnoreCase))
		{
			throw new InvalidRequiredParameterException(global::IxdaVan.StringLookup.Decrypt("", 63314), global::IxdaVan.StringLookup.Decrypt("", 62391));
		}
	}
}
