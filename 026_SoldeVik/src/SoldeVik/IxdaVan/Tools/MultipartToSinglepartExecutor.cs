/*
 * Splits the multipart features of a layer into single-part features and writes them to a new
 * feature class. Callers set the public properties and then call Execute. Execute checks the
 * license, picks the output spatial reference and workspace, and replaces any feature class that
 * already has the output name. It then builds the output schema together with an input-to-output
 * field mapping and hands both to a converter that copies the features. Shapefile outputs also get
 * a spatial index afterwards.
 */
namespace SoldeVik.IxdaVan.Tools
{
	using System;

	using System.Collections.Generic;


	using ESRI.ArcGIS.Carto;

	using ESRI.ArcGIS.esriSystem;

	using ESRI.ArcGIS.Geodatabase;

	using ESRI.ArcGIS.Geometry;

	using SoldeVik.Utils.AL;

	using SoldeVik.Common.Converters;

	using SoldeVik.IxdaVan.Core.Enums;

	using ObriNo.Licensing.Core;

	public sealed class MultipartToSinglepartExecutor
	{

		public IFeatureLayer InputFeatureLayer
		{
			get
			{
				return this.inputFeatureLayer;
			}
			set
			{
				this.inputFeatureLayer = value;
			}
		}

		public bool UseSelectedFeatures
		{
			get
			{
				return this.useSelectedFeatures;
			}
			set
			{
				this.useSelectedFeatures = value;
			}
		}

		public object OutputStorage
		{
			get
			{
				return this.outputStorage;
			}
			set
			{
				this.outputStorage = value;
			}
		}

		public string OutputFeatureClassName
		{
			get
			{
				return this.outputFeatureClassName;
			}
			set
			{
				this.outputFeatureClassName = value;
			}
		}

		public ISpatialReference OutputSpatialReference
		{
			get
			{
				return this.outputSpatialReference;
			}
			set
			{
				this.outputSpatialReference = value;
			}
		}

		public SplitMultipartMethod SplitMethod
		{
			get
			{
				return this.splitMethod;
			}
			set
			{
				this.splitMethod = value;
			}
		}

		public string IdFieldName
		{
			get
			{
				return this.idFieldName;
			}
			set
			{
				this.idFieldName = value;
			}
		}

		/// <summary>
		/// OutputStorage must be a workspace or a feature dataset. A feature dataset gives its own
		/// workspace, and any other non-null object makes the cast throw.
		/// </summary>
		private IWorkspace OutputWorkspace
		{
			get
			{
				IWorkspace workspace = this.OutputStorage as IWorkspace;
				if (workspace == null)
				{
					workspace = ((IFeatureDataset)this.OutputStorage).Workspace;
				}
				return workspace;
			}
		}

		/// <summary>
		/// The same trackCancel goes to the helper, which shows the progress messages, and to the
		/// converter. A null trackCancel is passed along unchanged.
		/// </summary>
		public void Execute(ITrackCancel trackCancel = null)
		{
			CheckLicense();
			TrackCancelHelper helper = new TrackCancelHelper(trackCancel);
			try
			{
				helper.Message = Properties.Resources.LocalizedText0411;
				IFeatureClass inputFeatureClass = this.InputFeatureLayer.FeatureClass;
				if (this.OutputSpatialReference == null)
				{
					// The layer's spatial reference is used only when the feature class has none.
					// The value is stored back into the property, so a later Execute on this
					// instance reuses it.
					this.OutputSpatialReference = ((IGeoDataset)inputFeatureClass).SpatialReference ?? ((IGeoDataset)this.InputFeatureLayer).SpatialReference;
				}
				IWorkspace workspace = this.OutputWorkspace;
				// The name is corrected for the target workspace before the existence check. That
				// way the check and the removal target the same name that is later created.
				string outputName = DatasetUtils.CorrectDatasetName(workspace, this.OutputFeatureClassName, true);
				if (DatasetUtils.NameExists(workspace, esriDatasetType.esriDTFeatureClass, outputName))
				{
					DatasetUtils.RemoveDatasetForcibly(workspace, esriDatasetType.esriDTFeatureClass, outputName);
				}
				GxTableType tableType = TableUtils.DetectGxTableType((IDataset)workspace);
				esriGeometryType geometryType = inputFeatureClass.ShapeType;
				// With AllParts, a multipoint input produces a point feature class. Other shape
				// types, or other split methods on multipoints, keep the input shape type.
				if ((geometryType == esriGeometryType.esriGeometryMultipoint && this.SplitMethod == SplitMultipartMethod.AllParts))
				{
					geometryType = esriGeometryType.esriGeometryPoint;
				}
				IFields inputFields = inputFeatureClass.Fields;
				List<int> fieldMapping = new List<int>();
				IFields outputFields = inputFields.CloneFields(tableType, geometryType, fieldMapping, null, new int[0]);
				outputFields.UpdateAliases(this.InputFeatureLayer as ILayerFields);
				// The id field is added to the output fields and its mapping entry is added right
				// after it, so both stay in step. That entry is the input's object-id field, so
				// the new field is fed from the source object id.
				if ((!string.IsNullOrEmpty(this.IdFieldName)))
				{
					IField idField = FieldExtensionMethods.CreateIdField(this.IdFieldName);
					((IFieldsEdit)outputFields).AddField(idField);
					fieldMapping.Add(inputFields.FindFieldByType(esriFieldType.esriFieldTypeOID, 0));
				}
				outputFields.ResetServiceFieldsMapping(fieldMapping);
				DatasetUtils.CorrectFieldNames(((IDataset)inputFeatureClass).Workspace, workspace, tableType, ref outputFields).AsReadOnly();
				IFeatureClass outputFeatureClass = FeatureClassUtils.CreateFeatureClass(this.OutputStorage, outputName, this.OutputSpatialReference, inputFeatureClass.FeatureType, geometryType, outputFields, true);
				// The mapping is reconciled against the fields of the created class rather than
				// the requested ones. It must therefore run after CreateFeatureClass.
				outputFields.UpdateFieldMappingEx(outputFeatureClass.Fields, workspace as ISQLSyntax, fieldMapping);
				new Multipart2SinglepartConverter(this.InputFeatureLayer as IAttributeTable, this.UseSelectedFeatures, null, this.SplitMethod)
				{
					OutputFeatureClass = outputFeatureClass,
					FieldMapping = fieldMapping,
					IdFieldName = this.IdFieldName
				}.Run(trackCancel, null);
				// Only shapefile outputs get an explicit spatial index here.
				if (TableUtils.IsShapefileDataset((IDataset)outputFeatureClass))
				{
					helper.Message = Properties.Resources.LocalizedText0511;
					FeatureClassUtils.CreateSpatialIndex(outputFeatureClass);
				}
			}
			finally
			{
				if (helper != null)
				{
					((IDisposable)helper).Dispose();
				}
			}
		}

		/// <summary>
		/// Throws unless the license passes two checks. When a host id is required, it must be
		/// present and match. The usage type must then be valid: Perpetual and Trial must fall
		/// inside a date window, Subscription must have time left, and None or any other value
		/// always throws.
		/// </summary>
		private static void CheckLicense()
		{
			var license = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic;
			if (license.NeedHostID)
			{
				int? hostId = license.HostID;
				if (!hostId.HasValue || hostId.Value != global::IxdaVan.MachineIdentity.ExpectedHostId)
				{
					throw new global::IxdaVan.MemberAccessFault149();
				}
			}
			switch (license.UsageType)
			{
				case LicenseUsageType.Perpetual:
				case LicenseUsageType.Trial:
				{
					DateTime? protectionDate = license.ProtectionData.ProtectionDate;
					// A missing protection date becomes year 1, so it never raises validFrom.
					DateTime startDate = protectionDate.HasValue ? protectionDate.Value : new DateTime(1, 1, 1);
					DateTime validFrom = DateTime.MinValue;
					DateTime validTo = DateTime.MaxValue;
					// validFrom becomes the latest of the start, creation and activation dates.
					// validTo becomes the earliest of activation plus ActivationLimit, the
					// expiration date when UseExpirationDate is set, and start plus DayLimit.
					// Limits of zero or less are ignored. For example, start and activation on day
					// 0 with ActivationLimit 30 and DayLimit 14 give validTo at day 14.
					if (validFrom < startDate)
					{
						validFrom = startDate;
					}
					DateTime? creationDate = license.CreationDate;
					if (creationDate.HasValue && validFrom < creationDate.Value)
					{
						validFrom = creationDate.Value;
					}
					DateTime? activationDate = license.ActivationDate;
					if (activationDate.HasValue)
					{
						if (validFrom < activationDate.Value)
						{
							validFrom = activationDate.Value;
						}
						int? activationLimit = license.ActivationLimit;
						if (activationLimit.HasValue && activationLimit.Value > 0 && validTo > activationDate.Value.AddDays(activationLimit.Value))
						{
							validTo = activationDate.Value.AddDays(activationLimit.Value);
						}
					}
					DateTime? expirationDate = license.ExpirationDate;
					if (expirationDate.HasValue && license.UseExpirationDate && validTo > expirationDate.Value)
					{
						validTo = expirationDate.Value;
					}
					int? dayLimit = license.DayLimit;
					if (dayLimit.HasValue && dayLimit.Value > 0 && validTo > startDate.AddDays(dayLimit.Value))
					{
						validTo = startDate.AddDays(dayLimit.Value);
					}
					TimeSpan tolerance = new TimeSpan(1, 0, 0, 0);
					DateTime now = DateTime.Now.ToUniversalTime();
					// The one-day tolerance applies only to the start of the window. The end check
					// is strict and compares against the current UTC time.
					if (!(validFrom <= now + tolerance) || !(now <= validTo))
					{
						throw new MemberAccessException();
					}
					if (license.UsageType == default(LicenseUsageType))
					{
						throw new global::IxdaVan.NullRefFault150();
					}
					break;
				}
				case LicenseUsageType.Subscription:
				{
					TimeSpan? daysLeft = license.DaysLeftByUsageType;
					// An unknown remaining time passes. Exhausted time passes only while extra
					// days remain above zero.
					if (daysLeft.HasValue && daysLeft.Value.TotalSeconds <= 0d)
					{
						TimeSpan? extraDaysLeft = license.ExtraDaysLeftByUsageType;
						if (!extraDaysLeft.HasValue || extraDaysLeft.Value.TotalSeconds <= 0d)
						{
							throw new OutOfMemoryException();
						}
					}
					break;
				}
				case LicenseUsageType.None:
					throw new global::IxdaVan.NullRefFault151();
				default:
					throw new SystemException();
			}
		}

		private IFeatureLayer inputFeatureLayer;

		private bool useSelectedFeatures;

		private object outputStorage;

		private string outputFeatureClassName;

		private ISpatialReference outputSpatialReference;

		private SplitMultipartMethod splitMethod;

		private string idFieldName;
	}
}
