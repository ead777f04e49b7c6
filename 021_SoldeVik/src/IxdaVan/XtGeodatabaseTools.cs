/*
 * Adapts ArcGIS geodatabase objects to the library's own types, and validates field lists against
 * a workspace. FeatureDatasetBridge reads an IFeatureDataset and returns bridge interfaces.
 * FeatureDataset2 then turns each bridge into a public Xt wrapper, or into null. XtFieldsValidator
 * runs the ArcGIS FieldChecker over a field list that has reserved-name placeholders in front of
 * it. It maps the checked fields and errors back to the caller's positions, and then adds its own
 * checks for name length, duplicates, reserved words and type compatibility against existing
 * fields.
 */
namespace IxdaVan {

	using System;
	using System.Collections.Generic;
	using System.Linq;
	
	using ESRI.ArcGIS.Geodatabase;
	using ESRI.ArcGIS.esriSystem;
	
	using SoldeVik.IxdaVan.Core;
	using SoldeVik.IxdaVan.Core.Enums;

	internal sealed class FeatureDatasetBridge : IXtFeatureDatasetBridge {
		private readonly IFeatureDataset _featureDataset;

		public FeatureDatasetBridge(IFeatureDataset dataset) {
			if (dataset == null)
				throw new ArgumentNullException("dataset");
			this._featureDataset = dataset;
		}

		public string BrowseName {
			get {
				return this._featureDataset.BrowseName;
			}
			set {
				this._featureDataset.BrowseName = value;
			}
		}

		public string Category {
			get {
				return this._featureDataset.Category;
			}
		}

		public string Name {
			get {
				return this._featureDataset.Name;
			}
		}

		/// <summary>
		/// Any exception thrown while reading the property set is swallowed, so callers get null
		/// both when there is no property set and when reading fails.
		/// </summary>
		public IXtPropertySetBridge PropertySet {
			get {
                IXtPropertySetBridge propertySetBridge = null;
                try {
                    var ps = this._featureDataset.PropertySet;
                    if (ps != null)
                        propertySetBridge = new EsriPropertySetBridge(ps);
                } catch {
                }
                return propertySetBridge;
			}
		}

		public XtDatasetType Type {
			get {
				return XtGeometryUtils.ToXtDatasetType(this._featureDataset.Type);
			}
		}

		public IXtWorkspaceBridge Workspace {
			get {
				return new EsriWorkspaceBridge(this._featureDataset.Workspace);
			}
		}

		public IXtSpatialReferenceBridge SpatialReference {
			get {
                // The dataset is cast to IGeoDataset for spatial data. If the object does not
                // implement that interface, the cast throws InvalidCastException.
                var sr = ((IGeoDataset)this._featureDataset).SpatialReference;
                return sr == null ? null : new SpatialReferenceBridge(sr);
			}
		}

		/// <summary>
		/// As with PropertySet, a failing or null extent is reported as null rather than thrown.
		/// </summary>
		public IXtGeometryBridge Extent {
			get {
				IXtGeometryBridge geometryBridge = null;
                try {
                    var ext = ((IGeoDataset)this._featureDataset).Extent;
                    if (ext != null)
					    geometryBridge = new EsriGeometryBridge(ext);
                } catch {
                }
                return geometryBridge;
			}
		}
	}

	/// <summary>
	/// A null bridge value becomes null, and anything else is wrapped in the matching public type.
	/// FeatureDataset2 therefore depends on the bridge returning null, not throwing, for data that
	/// is missing.
	/// </summary>
	internal sealed class FeatureDataset2 : IXtDataset, IXtFeatureDataset {
		private readonly IXtFeatureDatasetBridge xFeatDataset;

		public FeatureDataset2(IXtFeatureDatasetBridge fdsBridge) {
			if (fdsBridge == null)
				throw new ArgumentNullException("fdsBridge");
			this.xFeatDataset = fdsBridge;
		}

		public string BrowseName {
			get {
				return this.xFeatDataset.BrowseName;
			}
			set {
				this.xFeatDataset.BrowseName = value;
			}
		}

		public string Category {
			get {
				return this.xFeatDataset.Category;
			}
		}

		public string Name {
			get {
				return this.xFeatDataset.Name;
			}
		}

		public IXtPropertySet PropertySet {
			get {
				var ps = xFeatDataset.PropertySet;
				return ps == null ? null : new PropertySetWrapper(ps);
			}
		}

		public XtDatasetType Type {
			get {
				return this.xFeatDataset.Type;
			}
		}

		public IXtWorkspace Workspace {
			get {
				var ws = this.xFeatDataset.Workspace;
				return ws == null ? null : new BridgedWorkspace(ws);
			}
		}

		public IXtSpatialReference SpatialReference {
			get {
				IXtSpatialReferenceBridge sr = this.xFeatDataset.SpatialReference;
				return sr == null ? null : XtSpatialReference.Create(sr);
			}
		}

		public XtEnvelope Extent {
			get {
				IXtGeometryBridge geometryBridge = this.xFeatDataset.Extent;
				return geometryBridge == null ? null : new XtEnvelope(geometryBridge);
			}
		}
	}
}

namespace SoldeVik.IxdaVan.Core {

	using System;
	using System.Collections.Generic;
	using System.Linq;

	using ESRI.ArcGIS.Geodatabase;

	using SoldeVik.Utils.AL;

    public static class XtFieldsValidator {
        /// <summary>
        /// Both settings have defaults: an empty reserved-name list, and
        /// FieldTypeUtils.IsCompatibleWith as the type compatibility test.
        /// </summary>
        public sealed class Options {
            private IEnumerable<string> _resFieldNames;

            public IEnumerable<string> ReservedFieldNames {
                get { return _resFieldNames ?? (_resFieldNames = new string[0]); }
                set { _resFieldNames = value; }
            }

            public Func<XtFieldType, XtFieldType, bool> IsFieldTypeCompatibleFunc {
                get { return _isFieldTypeCompatibleFunc; }
                set { _isFieldTypeCompatibleFunc = value; }
            }

            private Func<XtFieldType, XtFieldType, bool> _isFieldTypeCompatibleFunc = FieldTypeUtils.IsCompatibleWith;
        }

        /// <summary>
        /// The first existingFieldsCount entries of fields are treated as fields that already
        /// exist, and the rest as posted fields. One result is returned per entry of fields, in the
        /// same order. A null options value falls back to the defaults.
        /// </summary>
        public static IEnumerable<XtFieldValidationResult> Validate(IXtFields fields, IXtWorkspace validateWorkspace, IXtWorkspace inputWorkspace, int existingFieldsCount, IXtFieldsCustomValidator customValidator, Options options) {
            if (options == null)
                options = new Options();

            IXtFields reservedFields = XtAoFactory.Instance.ConstructXtFields();
            // Names from the workspace and from the options are merged case-insensitively, so a
            // name given in both places is only handled once.
            HashSet<string> reservedFieldNames = new HashSet<string>((validateWorkspace != null ? validateWorkspace.ReservedFieldNames : new string[0]).Concat(options.ReservedFieldNames), StringComparer.OrdinalIgnoreCase);
            int existinReservedFieldsCount = 0;

            foreach (string reservedFieldName in reservedFieldNames) {
                // A placeholder is added only when Find reports the reserved name at or past
                // existingFieldsCount. Every placeholder goes ahead of the caller's fields.
                if (fields.Find(reservedFieldName) >= existingFieldsCount) {
                    reservedFields.Add(XtAoFactory.Instance.ConstructXtField(reservedFieldName));
                    existinReservedFieldsCount++;
                }
            }

            // Because the placeholders come first, every index the checker reports is offset by
            // existinReservedFieldsCount from the matching index in fields.
            reservedFields.Add(fields);

            IWorkspace validateWS = validateWorkspace != null ? validateWorkspace.Bridge.Workspace as IWorkspace : null;

            FieldChecker fieldChecker = new FieldCheckerClass {
                ValidateWorkspace = validateWS,
                InputWorkspace = inputWorkspace != null ? inputWorkspace.Bridge.Workspace as IWorkspace : null,
            };
		    var dbInfo = validateWS != null ? validateWS.GetDatabaseInfo() : null;
            IEnumFieldError fieldErrors = null;
            IFields validatedFields;
            // With two placeholders, fields[0] is checked as validatedFields.Field[2] and reported
            // with FieldIndex 2.
            fieldChecker.Validate((IFields)reservedFields.Bridge.OriginalObject, out fieldErrors, out validatedFields);

            List<XtFieldValidationResult> validationResults = new List<XtFieldValidationResult>(fields.Count);
            for (int i = 0, count = fields.Count; i < count; i++) {
                IXtField originalField = fields[i];
                IXtField validField = XtAoFactory.Instance.ConstructXtField(validatedFields.Field[i + existinReservedFieldsCount]);
                // The alias is copied back from the original field, so the validated copy keeps
                // the caller's alias.
                validField.Alias2 = originalField.Alias2;
                validationResults.Add(new XtFieldValidationResult {
                    OriginalField = originalField,
                    ValidField = validField,
                });
            }

            if (fieldErrors != null) {
                fieldErrors.Reset();
                for (IFieldError error; (error = fieldErrors.Next()) != null; ) {
                    // The placeholder offset is subtracted here, so with two placeholders a
                    // FieldIndex of 2 marks validationResults[0].
                    validationResults[error.FieldIndex - existinReservedFieldsCount].Error = error.FieldError.ToXtFieldErrorType();
                }
            }

            // Only posted fields are grouped, by lower-cased name, so names that differ only in
            // case fall into one group.
            var postedFieldNames = validationResults.Skip(existingFieldsCount).GroupBy(r => r.OriginalField.Name.ToLower());

            foreach (var postedFieldGroup in postedFieldNames) {
                bool isReserved = reservedFieldNames.Any(f => string.Compare(f, postedFieldGroup.Key, true) == 0);
                // An existing field is matched case-insensitively, and only among the first
                // existingFieldsCount entries.
                IXtField existingField = fields.Take(existingFieldsCount).FirstOrDefault(f => string.Equals(f.Name, postedFieldGroup.Key, StringComparison.InvariantCultureIgnoreCase));
                // A group with more than one member means the same name was posted more than once.
                bool isSpecifiedMultipleTimes = postedFieldGroup.Skip(1).Any();

                foreach (var postedField in postedFieldGroup) {
                    postedField.IsFieldNew = existingField == null;

                    if (existingField != null) {
                        postedField.ExistingField = existingField;
                        var postedFieldType = postedField.ValidField.Type;
                        var existingFieldType = existingField.Type;
                        if (options.IsFieldTypeCompatibleFunc(postedFieldType, existingFieldType))
                            postedField.IsExistingFieldTypeCompatible = true;
                        if (postedFieldType == existingFieldType)
                            postedField.IsExistingFieldTypeExact = true;
                    }
                    if (isReserved)
                        postedField.IsReservedWord = true;

                    // These assignments overwrite any error from the checker. If a name is both
                    // too long and duplicated, DuplicatedName wins because it is set last. The
                    // length check is skipped when there is no validate workspace.
                    if (dbInfo != null && postedFieldGroup.Key.Length > dbInfo.MaxFieldNameLength)
                        postedField.Error = XtFieldValidationErrorType.InvalidNameLength;
                    if (isSpecifiedMultipleTimes) {
                        postedField.Error = XtFieldValidationErrorType.DuplicatedName;
                        postedField.SpecifiedMultipleTimes = true;
                    }
                }
            }
            // The custom validator runs last, so it sees and can change every flag and error set
            // above.
            if (customValidator != null)
                customValidator.Validate(validationResults);

            return validationResults;
        }
    }
}
