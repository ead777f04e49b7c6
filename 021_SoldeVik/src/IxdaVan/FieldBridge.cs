/*
 * Wraps an ArcObjects field, and optionally its field info, behind IXtFieldBridge. Properties are
 * read from the IField and written through IFieldEdit casts. The second alias, visibility and
 * read-only state live on the optional IFieldInfo and fall back to defaults when it is absent.
 * Domain, geometry and raster definitions come back as new bridges on each get. Cloning copies
 * both field and info, and can rebuild the field when options ask for a changed editable flag or
 * an OID turned into an integer.
 */
using System;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using SoldeVik.IxdaVan.Core;


namespace IxdaVan {
	internal sealed class FieldBridge : IXtFieldBridge {
		private readonly IField field;
		private readonly IFieldInfo fieldInfo;
		/// <summary>
		/// Used as the second alias only while there is no field info; the getter ignores it
		/// otherwise.
		/// </summary>
		private string alias2;


		public FieldBridge(IField sourceField) {
			if (sourceField == null) {
				throw new ArgumentNullException(StringLookup.GetMessage("", 61853));
			}
			field = sourceField;
		}

		public FieldBridge(IField sourceField, IFieldInfo sourceFieldInfo) : this(sourceField) {
			if (sourceField == null) {
				throw new ArgumentNullException(StringLookup.GetMessage("", 61853));
			}
			fieldInfo = sourceFieldInfo;
		}

		internal object FieldObject {
			get {
				return field;
			}
		}

		internal object FieldInfoObject {
			get {
				return fieldInfo;
			}
		}

		public string Alias {
			get {
				return field.AliasName;
			}
			// Setters throughout cast the field to IFieldEdit, so they throw InvalidCastException
			// if the wrapped object does not implement it.
			set {
				((IFieldEdit)field).AliasName = value;
			}
		}

		public string Alias2 {
			get {
				if (fieldInfo == null)
					return alias2;
				else
					return fieldInfo.Alias;
			}
			// The value is always kept locally and, when field info exists, also pushed to it, so
			// the getter returns it either way.
			set {
				alias2 = value;
				if (fieldInfo != null)
					fieldInfo.Alias = value;
			}
		}

		public object DefaultValue {
			get {
				return field.DefaultValue;
			}
			set {
				((IFieldEdit)field).DefaultValue = value;
			}
		}

		/// <summary>
		/// Each get wraps the current domain in a new factory bridge; setting null clears the
		/// domain, as does a bridge whose original object is not an IDomain.
		/// </summary>
		public IXtDomainBridge Domain {
			get {
				var domain = field.Domain;
				if (domain == null)
					return null;
				else
					return XtAoFactory.Instance.CreateDomainBridge(domain);
			}
			set {
				((IFieldEdit)field).Domain = (value == null ? null : value.OriginalObject) as IDomain;
			}
		}

		public bool Editable {
			get {
				return field.Editable;
			}
			set {
				((IFieldEdit)field).Editable = value;
			}
		}

		public IXtGeometryDefBridge GeometryDef {
			get {
				if (field.Type != esriFieldType.esriFieldTypeGeometry)
					return null;
				else
					return new GeometryDefBridge(field.GeometryDef);
			}
		}

		public IXtRasterDefBridge RasterDef {
			get {
				var iFieldSb = field as IField2;

				if (field.Type != esriFieldType.esriFieldTypeRaster || iFieldSb == null)
					return null;

				return new RasterDefBridge(iFieldSb.RasterDef);
			}
			set {
				var iFieldESb = field as IFieldEdit2;

				// Assignments to non-raster fields, or to fields without IFieldEdit2, are ignored
				// without error.
				if (field.Type == esriFieldType.esriFieldTypeRaster && iFieldESb != null)
					iFieldESb.RasterDef = (IRasterDef) value.OriginalObject;
			}
		}



		public bool IsNullable {
			get {
				return field.IsNullable;
			}
			set {
				((IFieldEdit)field).IsNullable = value;
			}
		}

		public int Length {
			get {
				return field.Length;
			}
			set {
				((IFieldEdit)field).Length = value;
			}
		}

		public string Name {
			get {
				return field.Name;
			}
			set {
				((IFieldEdit)field).Name = value;
			}
		}

		public int Precision {
			get {
				return field.Precision;
			}
			set {
				((IFieldEdit)field).Precision = value;
			}
		}

		public bool Required {
			get {
				return field.Required;
			}
			set {
				((IFieldEdit)field).Required = value;
			}
		}

		public int Scale {
			get {
				return field.Scale;
			}
			set {
				((IFieldEdit)field).Scale = value;
			}
		}

		public XtFieldType Type {
			get {
				return field.Type.ToXtFieldType();
			}
			set {
				((IFieldEdit)field).Type = value.ToEsriFieldType();
			}
		}

		public string ModelName {
			get {
				return ((IModelInfo)field).ModelName;
			}
			set {
				((IModelInfo)field).ModelName = value;
			}
		}

		public bool? Readonly {
			get {
				var iFieldInfo3 = fieldInfo as IFieldInfo3;
				if (iFieldInfo3 == null)
					return null;
				else
					return iFieldInfo3.Readonly;
			}
			// Null is rejected with ArgumentNullException, while a non-null value is dropped when
			// the field info is missing or lacks IFieldInfo3.
			set {
				if (value == null)
					throw new ArgumentNullException(StringLookup.GetMessage("", 58180));

				var iFieldInfo3 = fieldInfo as IFieldInfo3;
				if (iFieldInfo3 != null)
					iFieldInfo3.Readonly = value.Value;
			}
		}

		public bool IsVisible {
			get {
				// Fields without field info count as visible, and setting visibility on them has
				// no effect.
				if (fieldInfo == null)
					return true;
				else
					return fieldInfo.Visible;
			}
			set {
				if (fieldInfo != null)
					fieldInfo.Visible = value;
			}
		}

		public object OriginalObject {
			get {
				return field;
			}
		}

		/// <summary>
		/// Equal when the wrapped fields are the same object or compare equal through IClone; both
		/// must implement IClone or the casts throw.
		/// </summary>
		public override bool Equals(object obj) {
			if (this == obj)
				return true;

			var other = obj as FieldBridge;
			if (other == null)
				return false;

			var clone1 = (IClone) field;
			var clone2 = (IClone) other.OriginalObject;

			return clone1.IsIdentical(clone2) || clone1.IsEqual(clone2);
		}

		public IXtFieldBridge Clone(FieldCloneOptions options = null) {
			var clone1 = field as IClone;
			IField clonedField;
			if (clone1 != null) {
				clonedField = (IField) clone1.Clone();
			} else {
				clonedField = null;
			}

			var clonedFieldInfo = null as IFieldInfo;
			if (fieldInfo != null) {
				clonedFieldInfo = (IFieldInfo) new ObjectCopyClass().Copy(fieldInfo);
			}

			if (options == null) {
				return new FieldBridge(clonedField, clonedFieldInfo);
			}

			((IFieldEdit)clonedField).Editable = options.Editable;

			// If setting Editable on the clone did not take and ForceSetEditable is on, or if
			// TurnOidIntoInteger is set, the clone is replaced by a field built from the source;
			// the copied field info is kept either way.
			if (clonedField.Editable != options.Editable
				&& options.ForceSetEditable
				) {
				clonedField = CreateField(field, options);
			} else if (options.TurnOidIntoInteger) {
				clonedField = CreateField(field, options);
			}

			return new FieldBridge(clonedField, clonedFieldInfo);
		}

		/// <summary>
		/// Builds a new field property by property, taking Editable from the options; domain,
		/// geometry definition and default value are first shared with the source, then replaced by
		/// clones when they implement IClone.
		/// </summary>
		private static IField CreateField(IField sourceField, FieldCloneOptions options) {
			IFieldEdit newField = new FieldClass();

			newField.AliasName = sourceField.AliasName;
			newField.DefaultValue = sourceField.DefaultValue;
			newField.Domain = sourceField.Domain;
			newField.DomainFixed = sourceField.DomainFixed;
			newField.Editable = options.Editable;
			newField.IsNullable = sourceField.IsNullable;
			newField.Length = sourceField.Length;
			newField.Name = sourceField.Name;
			newField.Precision = sourceField.Precision;
			newField.Required = sourceField.Required;
			newField.Scale = sourceField.Scale;
			((IModelInfo)newField).ModelName = ((IModelInfo)sourceField).ModelName;

			// An OID source with TurnOidIntoInteger becomes esriFieldTypeInteger; any other source
			// keeps its type.
			if (sourceField.Type == esriFieldType.esriFieldTypeOID && options.TurnOidIntoInteger)
				newField.Type = esriFieldType.esriFieldTypeInteger;
			else
				newField.Type = sourceField.Type;

			if (sourceField.Domain is IClone)
				newField.Domain = (IDomain) ((IClone) sourceField.Domain).Clone();
			if (sourceField.GeometryDef != null) {
				newField.GeometryDef = sourceField.GeometryDef;

				if (sourceField.GeometryDef is IClone)
					newField.GeometryDef = (IGeometryDef) ((IClone) sourceField.GeometryDef).Clone();
			}

			if (sourceField.DefaultValue is IClone)
				newField.DefaultValue = ((IClone) sourceField.DefaultValue).Clone();

			return newField;
		}

	}
}
