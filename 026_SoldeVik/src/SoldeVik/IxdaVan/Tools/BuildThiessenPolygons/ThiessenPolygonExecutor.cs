/*
 * Checks the license, then copies the features of an input feature layer into a newly created
 * polygon feature class in the chosen output workspace or feature dataset, and returns that class.
 * The caller sets the public properties first, then calls ConstructPolygons, which reads them all.
 * ConstructPolygons clones the source fields, optionally adds an integer ID field, and builds a
 * per-field mapping. It then hands the mapping, an optional extent filter and the selection flag
 * to a TabulateFeatureClassOperation that writes the rows, and optionally adds a spatial index at
 * the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.Utils.AL;
using FieldClass = ESRI.ArcGIS.Geodatabase.FieldClass;
using License = SoldeVik.Common.Licensing.License;

namespace SoldeVik.IxdaVan.Tools.BuildThiessenPolygons
{
	public sealed class ThiessenPolygonExecutor
	{
		private string _outputFeatureClassName;
		private string _idFieldName;
		private IFeatureLayer _inputFeatureLayer;
		private bool _useSelectedFeatures;
		/// <summary>
		/// Accepts an IWorkspace or an IFeatureDataset; GetWorkspace resolves either one to a
		/// workspace, and any other object fails validation.
		/// </summary>
		private object _outputStorage;
		private IEnvelope _extent;
		private bool _createSpartialIndex;
		private bool _expandExtent;


		#region Public Properties


		public IFeatureLayer InputFeatureLayer { get { return _inputFeatureLayer; } set { _inputFeatureLayer = value; } }

		public bool UseSelectedFeatures { get { return _useSelectedFeatures; } set { _useSelectedFeatures = value; } }

		public object OutputStorage { get { return _outputStorage; } set { _outputStorage = value; } }


		/// <summary>
		/// Surrounding whitespace is trimmed here, and null stays null.
		/// </summary>
		public string OutputFeatureClassName { get { return _outputFeatureClassName; } set { _outputFeatureClassName = (value != null) ? value.Trim() : null; } }

		public IEnvelope Extent { get { return _extent; } set { _extent = value; } }

		/// <summary>
		/// The id field name to create in the output feature class.
		/// </summary>
		public string IdFieldName { get { return _idFieldName; } set { _idFieldName = (value != null) ? value.Trim() : null; } }

		public bool CreateSpartialIndex { get { return _createSpartialIndex; } set { _createSpartialIndex = value; } }

		public bool ExpandExtent { get { return _expandExtent; } set { _expandExtent = value; } }


		/// <summary>
		/// Returns the storage itself if it is a workspace, or the workspace of a feature dataset,
		/// and otherwise null, which ConstructPolygons reports as an invalid OutputStorage.
		/// </summary>
		private IWorkspace GetWorkspace()
		{
			var ws = OutputStorage as IWorkspace;
			if (ws != null)
				return ws;

			var fds = OutputStorage as IFeatureDataset;
			if (fds != null)
				return fds.Workspace;

			return null;
		}


		#endregion


		public IFeatureClass ConstructPolygons(ITrackCancel trackCancel = null)
		{
			#region Validate License and Parameters

			// The host ID is compared only when the license says it needs one.
			if (License.TimeLimitedLicense.Lic.NeedHostID) if (License.TimeLimitedLicense.Lic.HostID != Security.Activation.HostId) throw new InvalidLicenseException();

			switch (License.TimeLimitedLicense.Lic.UsageType)
			{
				case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
				case ObriNo.Licensing.Core.LicenseUsageType.Trial:

					// A missing check date becomes year 1, so it can never raise the starting
					// date.
					DateTime protDateOfToday = License.TimeLimitedLicense.Lic.ProtectionData.CheckTimeDateOfToday.HasValue ? License.TimeLimitedLicense.Lic.ProtectionData.CheckTimeDateOfToday.Value : new DateTime(1, 1, 1);
					DateTime startingDate = DateTime.MinValue;
					DateTime endingDate = DateTime.MaxValue;

					// The starting date becomes the latest of the check date, the creation date
					// and the activation date.
					if (startingDate < protDateOfToday) startingDate = protDateOfToday;

					if (License.TimeLimitedLicense.Lic.CreationDate != null && startingDate < License.TimeLimitedLicense.Lic.CreationDate) startingDate = License.TimeLimitedLicense.Lic.CreationDate.Value;
					if (License.TimeLimitedLicense.Lic.ActivationDate != null && startingDate < License.TimeLimitedLicense.Lic.ActivationDate.Value) startingDate = License.TimeLimitedLicense.Lic.ActivationDate.Value;
					// The ending date becomes the earliest of activation plus the activation
					// limit, the expiration date if used, and start plus the day limit. For
					// example, with an activation limit of 30 and a day limit of 10, both counted
					// from the same start, the end is start plus 10 days.
					if (License.TimeLimitedLicense.Lic.ActivationDate != null && License.TimeLimitedLicense.Lic.ActivationLimit != null && License.TimeLimitedLicense.Lic.ActivationLimit > 0)
					{
						if (endingDate > License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value))
							endingDate = License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value);
					}

					if (License.TimeLimitedLicense.Lic.ExpirationDate != null && License.TimeLimitedLicense.Lic.UseExpirationDate)
					{
						if (endingDate > License.TimeLimitedLicense.Lic.ExpirationDate)
							endingDate = License.TimeLimitedLicense.Lic.ExpirationDate.Value;
					}

					if ((License.TimeLimitedLicense.Lic.DayLimit != null) && License.TimeLimitedLicense.Lic.DayLimit > 0)
					{
						if (endingDate > startingDate.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value))
							endingDate = startingDate.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value);
					}

					// The start may lie up to one day ahead of the current UTC time before the
					// check fails.
					var allowedForwardDrift = new TimeSpan(1, 0, 0, 0);
					var curDate = DateTime.Now;
					var systemUniversalTimeOfNow = curDate.ToUniversalTime(); // cur UTC
					if (startingDate > systemUniversalTimeOfNow + allowedForwardDrift || systemUniversalTimeOfNow > endingDate)
					{
						throw new Exception();
					}

					if (License.TimeLimitedLicense.Lic.UsageType != ObriNo.Licensing.Core.LicenseUsageType.Perpetual)
					{
						throw new OutOfMemoryException();
					}

					break;
				case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
					// Expiry needs both a known, non-positive days-left value and no positive
					// extra days; a null days-left value passes.
					if (null != License.TimeLimitedLicense.Lic.DaysLeftByUsageType && License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0 && (null == License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType || License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0))
						throw new LicenseExpiredException();
					break;
				case ObriNo.Licensing.Core.LicenseUsageType.None:
					throw new InvalidLicenseException();
				default:
					throw new InvalidLicenseException();
			}


			// Parameters are checked only after the license passes, so a bad license is reported
			// before missing inputs.
			if (InputFeatureLayer == null)
				throw new RequiredParameterNullException(nameof(InputFeatureLayer));
			if (!LayerChecker.IsFeatureLayerValid(InputFeatureLayer, true))
				throw new InvalidRequiredParameterException(nameof(InputFeatureLayer));

			if (OutputStorage == null)
				throw new RequiredParameterNullException(nameof(OutputStorage));
			if (GetWorkspace() == null)
				throw new InvalidRequiredParameterException(nameof(OutputStorage));

			#endregion


			#region Set up the intermediate input (clipped blocks), the output and temporary storage

			var output = GetWorkspace();
			var fws = (IFeatureWorkspace)output;


			// make sure the output does not already exist
			var outputName = DatasetUtils.CorrectDatasetName(output, OutputFeatureClassName, true);
			// An existing feature class with the corrected name is deleted, so each run replaces
			// earlier output.
			if (DatasetUtils.NameExists(output, esriDatasetType.esriDTFeatureClass, outputName))
			{
				DatasetUtils.RemoveDatasetForcibly(output, esriDatasetType.esriDTFeatureClass, outputName);
			}

			IFeatureClass sourceFc = InputFeatureLayer.FeatureClass;
			IFields srcFields = null;
			// CloneFields fills this list with source field positions; the capacity leaves room
			// for the extra entries added below.
			IList<int> ignoreSourceFieldPositions = new List<int>(sourceFc.Fields.FieldCount + 2);

			srcFields = sourceFc.Fields.CloneFields(TableUtils.DetectGxTableType((IDataset)output), esriGeometryType.esriGeometryPolygon, ignoreSourceFieldPositions);

			// Field aliases are taken from the layer, so layer-level aliases carry into the
			// output.
			srcFields.UpdateAliases(InputFeatureLayer as ILayerFields);

			// The ID field is added only when the trimmed name is non-empty.
			if (!string.IsNullOrEmpty(IdFieldName))
			{
				IFieldEdit inpFieldDef = new FieldClass();
				inpFieldDef.Name = IdFieldName;
				inpFieldDef.AliasName = IdFieldName;
				inpFieldDef.Type = esriFieldType.esriFieldTypeInteger;
				inpFieldDef.IsNullable = true; // has to allow DBNull
				inpFieldDef.Required = false;       // has to be false so it allows DBNull
				inpFieldDef.Editable = true;        // has to be editable so we can set it

				((IFieldsEdit)srcFields).AddField(inpFieldDef);

				// The source OID position is appended so that the Tabulate operation does not copy
				// it.
				ignoreSourceFieldPositions.Add(sourceFc.Fields.FindFieldByType(esriFieldType.esriFieldTypeOID)); // Ignore OID in Tabulate operation.
			}

			// The output uses the source spatial reference unchanged.
			ISpatialReference outputSR = ((IGeoDataset)sourceFc).SpatialReference;

			var outputFc = FeatureClassUtils.CreateFeatureClass(OutputStorage, outputName, outputSR, esriFeatureType.esriFTSimple, esriGeometryType.esriGeometryPolygon, srcFields, true);
			// For shapefiles, the XY resolution is copied from the source and the tolerance is set
			// to ten times that resolution, so a resolution of 0.0001 gives a tolerance of 0.001.
			// Any failure is swallowed, and the class keeps its default precision.
			if (output.IsShapefileWorkspace())
				try
				{
					var sr = ((IGeoDataset)outputFc).SpatialReference;
					((ISpatialReferenceResolution)sr).set_XYResolution(true, ((ISpatialReferenceResolution)outputSR).get_XYResolution(true));
					((ISpatialReferenceTolerance)sr).XYTolerance = ((ISpatialReferenceResolution)sr).get_XYResolution(true) * 10;
				}
				catch { }



			// The list is passed by ref and re-mapped against the fields the output class actually
			// has, so later indexing uses output field positions.
			srcFields.UpdateFieldMapping(outputFc.Fields, fws as ISQLSyntax, ref ignoreSourceFieldPositions);

			// remove the ID field from the conversion
			ignoreSourceFieldPositions[outputFc.Fields.FindFieldByType(esriFieldType.esriFieldTypeOID)] = -1;



			// One ConversionInfo is built per list entry, in output field order.
			var fieldMapping = ignoreSourceFieldPositions.Select((fieldIndex) => new ConversionInfo(fieldIndex)).ToArray();


			#endregion

			#region Clip the Input

			IEnvelope clippingEnvelope = null;
			ISpatialFilter filter = null;

			// A filter is built only for a non-null, non-empty extent; without one, every feature
			// (or every selected feature) is read.
			if (!Extent.IsNullOrEmpty())
			{
				// The extent is projected into the output spatial reference, and the same envelope
				// serves as both the intersect filter and the clipping envelope.
				filter = new SpatialFilterClass
							 {
								 Geometry = clippingEnvelope = Extent.CloneAndProject(outputSR),
								 SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects,
								 GeometryField = sourceFc.ShapeFieldName,
							 };
				// Features are returned in the output spatial reference, matching the projected
				// extent.
				filter.set_OutputSpatialReference(sourceFc.ShapeFieldName, outputSR);
			}

			// The layer is read through IAttributeTable, honouring UseSelectedFeatures;
			// ExpandExtent is passed through unchanged.
			var tabulateOp = new TabulateFeatureClassOperation(InputFeatureLayer as IAttributeTable, UseSelectedFeatures, filter, clippingEnvelope, ExpandExtent)
			{
				OutputTable = (ITable)outputFc,
				FieldMapping = fieldMapping,
			};

			// trackCancel may be null, because the method's default passes null here.
			tabulateOp.Convert(trackCancel, null);

			#endregion

			#region Indexing

			if (CreateSpartialIndex)
			{
				// Shapefile datasets never get the index, even when CreateSpartialIndex is true.
				if (!((IDataset)outputFc).IsShapefileDataset())
				{
					FeatureClassUtils.CreateSpatialIndex(outputFc);
				}
			}
			#endregion

			// The returned class already holds the converted rows.
			return outputFc;
		}

	}
}
