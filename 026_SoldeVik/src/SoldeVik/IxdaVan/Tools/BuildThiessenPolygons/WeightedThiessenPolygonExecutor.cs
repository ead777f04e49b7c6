/*
 * Turns the point features of a layer into weighted Thiessen polygons written to a new polygon
 * feature class. The caller sets the public properties first, then calls ConstructPolygons. That
 * method checks the licence state and validates the inputs. It deletes any feature class that
 * already has the target name, builds the output fields from the input fields plus an optional ID
 * field, and creates the output class in the input's spatial reference. It then hands a
 * cursor-based executor a field mapping and an optional extent filter, and finally builds a
 * spatial index if asked. All state lives in the fields behind the properties, and
 * ConstructPolygons reads them without changing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObriNo.Licensing.Core;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Common.Licensing;
using SoldeVik.Utils.AL;
namespace SoldeVik.IxdaVan.Tools.BuildThiessenPolygons;

/// <include file='..\Comments.xml' path='docs/doc[@for="WeightedThiessenPolygonExecutor"]/*' />
#pragma warning disable 1591
public sealed class WeightedThiessenPolygonExecutor
#pragma warning restore 1591
{
	#region Private variables
	
	/// <summary>
	/// These fields back the public properties one-for-one. Apart from trimming the two names, the
	/// setters do no checking, so every check happens in ConstructPolygons.
	/// </summary>
	string outputFeatureClassName;
	string idFieldName;
	IFeatureLayer inputFeatureLayer;
	bool useSelectedFeatures;
	object outputStorage;
	IEnvelope extent;
	string weightByFieldName;
	double densifyLength;
	bool createSpartialIndex;
	bool expandExtent;
	
	/// <summary>
	/// Resolves OutputStorage to a workspace, either directly or through a feature dataset's
	/// Workspace. Any other object, including null, gives null, and ConstructPolygons rejects that.
	/// The value is worked out again on every access, so changing OutputStorage changes it.
	/// </summary>
	IWorkspace OutputWorkspace
	{
		get
		{
			IWorkspace workspace = OutputStorage as IWorkspace;
			if (workspace == null) {
				IFeatureDataset featureDataset = OutputStorage as IFeatureDataset;
				if (featureDataset != null)
					workspace = featureDataset.Workspace;
				else
					return null;
			}
			return workspace;
		}
	}
	#endregion
	#region Public properties
	/// <include file='..\Comments.xml' path='docs/doc[@for="WeightedThiessenPolygonExecutor.InputFeatureLayer"]/*' />
	public IFeatureLayer InputFeatureLayer {
		get {
			return inputFeatureLayer;
		}
		set {
			inputFeatureLayer = value;
		}
	}

	/// <include file='..\Comments.xml' path='docs/doc[@for="WeightedThiessenPolygonExecutor.UseSelectedFeatures"]/*' />
	public bool UseSelectedFeatures {
		get {
			return useSelectedFeatures;
		}
		set {
			useSelectedFeatures = value;
		}
	}
	
	/// <include file='..\Comments.xml' path='docs/doc[@for="WeightedThiessenPolygonExecutor.OutputStorage"]/*' />
	public object OutputStorage {
		get {
			return outputStorage;
		}
		set {
			outputStorage = value;
		}
	}
	/// <include file='..\Comments.xml' path='docs/doc[@for="WeightedThiessenPolygonExecutor.OutputFeatureClassName"]/*' />
	public string OutputFeatureClassName {
		get { return outputFeatureClassName; }
		// Trimming means " roads " is stored as "roads", and null stays null.
		set { outputFeatureClassName = value != null ? value.Trim() : null; }
	}
	/// <include file='..\Comments.xml' path='docs/doc[@for="WeightedThiessenPolygonExecutor.Extent"]/*' />
	public IEnvelope Extent {
		get {
			return extent;
		}
		set {
			extent = value;
		}
	}
	/// <include file='..\Comments.xml' path='docs/doc[@for="WeightedThiessenPolygonExecutor.WeightByFieldName"]/*' />
	public string WeightByFieldName {
		get {
			return weightByFieldName;
		}
		set {
			weightByFieldName = value;
		}
	}
	/// <include file='..\Comments.xml' path='docs/doc[@for="WeightedThiessenPolygonExecutor.DensifyLength"]/*' />
	public double DensifyLength {
		get {
			return densifyLength;
		}
		set {
			densifyLength = value;
		}
	}
	/// <include file='..\Comments.xml' path='docs/doc[@for="WeightedThiessenPolygonExecutor.IdFieldName"]/*' />
	public string IdFieldName {
		get { return idFieldName; }
		// A name that is empty or all whitespace trims to an empty string, so ConstructPolygons
		// skips adding the ID field.
		set { idFieldName = value != null ? value.Trim() : null; }
	}
	/// <include file='..\Comments.xml' path='docs/doc[@for="WeightedThiessenPolygonExecutor.CreateSpartialIndex"]/*' />
	public bool CreateSpartialIndex {
		get {
			return createSpartialIndex;
		}
		set {
			createSpartialIndex = value;
		}
	}
	/// <include file='..\Comments.xml' path='docs/doc[@for="WeightedThiessenPolygonExecutor.ExpandExtent"]/*' />
	public bool ExpandExtent {
		get {
			return expandExtent;
		}
		set {
			expandExtent = value;
		}
	}
	#endregion
	/// <include file='..\Comments.xml' path='docs/doc[@for="WeightedThiessenPolygonExecutor.ConstructPolygons"]/*' />
	public IFeatureClass ConstructPolygons(ITrackCancel trackCancel = null)
	{
		#region License check
		// When the licence is bound to a host, a missing or different host ID is rejected before
		// anything else runs.
		if (License.TimeLimitedLicense.Lic.NeedHostID) {
			if (License.TimeLimitedLicense.Lic.HostID == null || License.TimeLimitedLicense.Lic.HostID.Value != global::IxdaVan.HostIdentity.CurrentHostId)
				throw new global::IxdaVan.LicenseException();
		}
		switch (License.TimeLimitedLicense.Lic.UsageType) {
			case LicenseUsageType.Perpetual:
			case LicenseUsageType.Trial: {
				DateTime startDate = License.TimeLimitedLicense.Lic.ProtectionData.ApToAssUpdEndAvailDate != null ? License.TimeLimitedLicense.Lic.ProtectionData.ApToAssUpdEndAvailDate.Value : new DateTime(1, 1, 1);
				// The valid window runs from the latest of the start, creation and activation
				// dates up to the earliest of activation plus its limit, the expiration date (if
				// used) and start plus the day limit. A missing start date counts as year 1, so it
				// never raises the lower bound.
				DateTime minStartDate = DateTime.MinValue;
				DateTime maxStartDate = DateTime.MaxValue;
				if (minStartDate < startDate)
					minStartDate = startDate;
				if (License.TimeLimitedLicense.Lic.CreationDate != null && minStartDate < License.TimeLimitedLicense.Lic.CreationDate.Value)
					minStartDate = License.TimeLimitedLicense.Lic.CreationDate.Value;
				if (License.TimeLimitedLicense.Lic.ActivationDate != null) {
					if (minStartDate < License.TimeLimitedLicense.Lic.ActivationDate.Value)
						minStartDate = License.TimeLimitedLicense.Lic.ActivationDate.Value;
					if (License.TimeLimitedLicense.Lic.ActivationLimit != null && License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0 && maxStartDate > License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value))
						maxStartDate = License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value);
				}
				if (License.TimeLimitedLicense.Lic.ExpirationDate != null && License.TimeLimitedLicense.Lic.UseExpirationDate && maxStartDate > License.TimeLimitedLicense.Lic.ExpirationDate.Value)
					maxStartDate = License.TimeLimitedLicense.Lic.ExpirationDate.Value;
				if (License.TimeLimitedLicense.Lic.DayLimit != null && License.TimeLimitedLicense.Lic.DayLimit.Value > 0 && maxStartDate > startDate.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value))
					maxStartDate = startDate.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value);
				// The one-day tolerance applies only to the lower bound. For example, with
				// activation at tomorrow 12:00 and now at today 13:00, now plus a day is tomorrow
				// 13:00, so the check passes. Any moment past maxStartDate fails at once.
				TimeSpan tolerance = new TimeSpan(1, 0, 0, 0);
				DateTime now = DateTime.Now.ToUniversalTime();
				if (minStartDate > now + tolerance || now > maxStartDate)
					throw new global::IxdaVan.LicenseExpiredException();
				if (License.TimeLimitedLicense.Lic.UsageType == default(LicenseUsageType))
					throw new SystemException();
				break;
			}
			case LicenseUsageType.Subscription: {
				// A subscription fails only when its days left are known and have run out, and no
				// positive extra days remain. If DaysLeftByUsageType is null, the check passes.
				if (License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null && License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0) {
					if (License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null || License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0)
						throw new global::IxdaVan.SubscriptionExpiredException();
				}
				break;
			}
			// A usage type of None, and any value not listed above, stops the run with its own
			// exception.
			case LicenseUsageType.None:
				throw new global::IxdaVan.LicenseUsedIncorrectlyException();
			default:
				throw new global::IxdaVan.UnknownLicenseUsageTypeException();
		}
		#endregion
		// Checks run in this order: layer null, layer invalid, storage null, storage neither a
		// workspace nor a feature dataset. The first one that fails is the one reported.
		if (InputFeatureLayer == null)
			throw new RequiredParameterNullException("InputFeatureLayer");
		if (!LayerChecker.IsFeatureLayerValid(InputFeatureLayer, true))
			throw new InvalidRequiredParameterException("InputFeatureLayer");
		if (OutputStorage == null)
			throw new RequiredParameterNullException("OutputStorage");
		if (OutputWorkspace == null)
			throw new InvalidRequiredParameterException("OutputStorage");
		IWorkspace outputWorkspace = OutputWorkspace;
		IFeatureWorkspace outputFeatureWorkspace = (IFeatureWorkspace)outputWorkspace;
		// The name is adjusted for the output workspace first. Any existing feature class with
		// that adjusted name is then removed, so running again overwrites the earlier result.
		string realFeatureClassName = DatasetUtils.CorrectDatasetName(outputWorkspace, OutputFeatureClassName, true);
		if (DatasetUtils.NameExists(outputWorkspace, esriDatasetType.esriDTFeatureClass, realFeatureClassName)) {
			DatasetUtils.RemoveDatasetForcibly(outputWorkspace, esriDatasetType.esriDTFeatureClass, realFeatureClassName);
		}
		IFeatureClass inputFeatureClass = InputFeatureLayer.FeatureClass;
		// Each entry of this list ends up as a source field index for the output field in the same
		// position. The list goes through CloneFields and UpdateFieldMapping before it becomes the
		// ConversionInfo array.
		IList<int> fieldsToJoin = new List<int>(inputFeatureClass.Fields.FieldCount + 2);
		IFields newFields;
		{
			newFields = inputFeatureClass.Fields.CloneFields(
				TableUtils.DetectGxTableType((IDataset)outputWorkspace),
				esriGeometryType.esriGeometryPolygon,
				fieldsToJoin,
				null,
				new int[0]);
			newFields.UpdateAliases(InputFeatureLayer as ILayerFields);
			// The ID field is a nullable integer. In step with adding it, the input OID field
			// index is appended as its source, so each output row can carry the OID of the input
			// feature it came from.
			if (!String.IsNullOrEmpty(IdFieldName)) {
				IFieldEdit idField = new FieldClass();
				idField.Name = IdFieldName;
				idField.IsNullable = true;
				idField.Editable = true;
				idField.Type = esriFieldType.esriFieldTypeInteger;
				idField.Required = false;
				idField.AliasName = IdFieldName;
				((IFieldsEdit) newFields).AddField(idField);
				fieldsToJoin.Add(inputFeatureClass.Fields.FindFieldByType(esriFieldType.esriFieldTypeOID, 0));
			}
		}
		IGeoDataset geoDataset = (IGeoDataset)inputFeatureClass;
		ISpatialReference inSr = geoDataset.SpatialReference;
		// The output is created in the input's spatial reference, so the extent and the geometries
		// need no reprojection between input and output.
		IFeatureClass outputFeatureClass = FeatureClassUtils.CreateFeatureClass(
			OutputStorage,
			realFeatureClassName,
			inSr,
			esriFeatureType.esriFTSimple,
			esriGeometryType.esriGeometryPolygon,
			newFields,
			true);
		// For shapefiles, the output copies the input's XY resolution and sets its tolerance to
		// ten times that value. For example, a resolution of 0.0001 gives a tolerance of 0.001.
		// Any failure here is ignored and the output keeps its defaults.
		if (outputWorkspace.IsShapefileWorkspace()) {
			try {
				ISpatialReference newSr = ((IGeoDataset)outputFeatureClass).SpatialReference;
				((ISpatialReferenceResolution)newSr).set_XYResolution(true, ((ISpatialReferenceResolution)inSr).get_XYResolution(true));
				((ISpatialReferenceTolerance)newSr).XYTolerance = ((ISpatialReferenceResolution)newSr).get_XYResolution(true) * 10;
			} catch { }
		}
		// Lines the mapping up again against the fields the output class actually received, which
		// may differ from newFields once the class is created.
		newFields.UpdateFieldMapping(outputFeatureClass.Fields, outputFeatureWorkspace as ISQLSyntax, ref fieldsToJoin);
		// The output OID slot is set to -1 so that no input value is copied into it.
		fieldsToJoin[outputFeatureClass.Fields.FindFieldByType(esriFieldType.esriFieldTypeOID, 0)] = -1;
		ConversionInfo[] fieldMapping = fieldsToJoin
			.Select(fieldIndex => new ConversionInfo(fieldIndex))
			.ToArray();
		IEnvelope extentToUse = null;
		ISpatialFilter spatialFilter = null;
		// With a non-empty extent, a copy projected into the input's spatial reference acts both
		// as an intersects filter on the shape field and as the extent given to the executor.
		// Without one, both stay null.
		if (!Extent.IsNullOrEmpty()) {
			extentToUse = (IEnvelope)Extent.CloneAndProject(inSr);
			string geometryField = inputFeatureClass.ShapeFieldName;
			spatialFilter = new SpatialFilter() {
				Geometry = extentToUse,
				SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects,
				GeometryField = geometryField
			};
			spatialFilter.set_OutputSpatialReference(geometryField, inSr);
		}
		// The layer is passed as an attribute table together with the selection flag, filter,
		// extent, expand flag and weight field name. The executor writes rows into the output
		// table using the mapping and DensifyLength, and trackCancel is passed through, null by
		// default.
		var executor = new global::IxdaVan.WeightedThiessenPolygonFromCursorExecutor(InputFeatureLayer as IAttributeTable, UseSelectedFeatures, spatialFilter, extentToUse, ExpandExtent, WeightByFieldName) {
			OutputTable = (ITable)outputFeatureClass, FieldMapping = fieldMapping, DensifyLength = DensifyLength };
		executor.Execute(trackCancel, null);
		// The spatial index is only built for non-shapefile outputs, even when CreateSpartialIndex
		// is true.
		if (CreateSpartialIndex) {
			if (!TableUtils.IsShapefileDataset((IDataset)outputFeatureClass))
				outputFeatureClass.CreateSpatialIndex();
		}
		return outputFeatureClass;
	}
}
