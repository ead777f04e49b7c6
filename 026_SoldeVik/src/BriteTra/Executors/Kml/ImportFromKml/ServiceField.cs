/*
 * Defines the built-in service fields of an imported dataset (symbology, labeling, object id,
 * shape, raster and raster name) as static instances created once in the static constructor and
 * grouped into two read-only lists. Each instance holds a service kind, field name, esri field
 * type, the dataset kinds that own it, nullability and an optional default value. CreateFieldEdit
 * turns an instance into a geodatabase field definition. Equality and hashing use the service kind
 * alone, so two instances of the same kind are equal even if their names differ.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik;
using IxdaVan;

// required, because it is not printed correctly with <see cref="ServiceField"/> tag
#pragma warning disable 1584, 1711, 1573, 1572, 1581

namespace BriteTra.Executors.Kml.ImportFromKml
{
	/// <summary>
	/// Represents a service field of an imported dataset.
	/// </summary>
	public class ServiceField : ImportField, IEquatable<ServiceField>
	{
		/// <summary>
		/// Each overload calls the shorter one and then sets one more property, so the default
		/// value is assigned after nullability and the core properties.
		/// </summary>
		protected ServiceField(ServiceFieldType serviceFieldType, string fieldName, esriFieldType fieldType, AttributeFieldOwner owner, bool isNullable, object defaultValue) : this(serviceFieldType, fieldName, fieldType, owner, isNullable)
		{
			DefaultValue = defaultValue;
		}

		protected ServiceField(ServiceFieldType serviceFieldType, string fieldName, esriFieldType fieldType, AttributeFieldOwner owner, bool isNullable) : this(serviceFieldType, fieldName, fieldType, owner)
		{
			IsNullable = isNullable;
		}

		/// <summary>
		/// Sets neither IsNullable nor DefaultValue; Raster is built through this overload alone.
		/// </summary>
		protected ServiceField(ServiceFieldType serviceFieldType, string fieldName, esriFieldType fieldType, AttributeFieldOwner owner)
		{
			this.ServiceKind = serviceFieldType;

			this.FieldName = fieldName;
			this.FieldType = fieldType;
			this.Owner = owner;
		}

		static ServiceField()
		{
			// Symbology and labeling are non-nullable strings defaulting to an empty string;
			// ObjectId and Shape below are non-nullable and have no default.
			SymbologyField = new ServiceField(ServiceFieldType.Symbology, StringLookup.Decrypt("", 61918), esriFieldType.esriFieldTypeString, AttributeFieldOwner.PointDataset | AttributeFieldOwner.PolylineDataset | AttributeFieldOwner.PolygonDataset, false, string.Empty);
			LabelingField = new ServiceField(ServiceFieldType.Labeling, StringLookup.Decrypt("", 61003), esriFieldType.esriFieldTypeString, AttributeFieldOwner.PointDataset, false, string.Empty);

			ObjectIdField = new ServiceField(ServiceFieldType.ObjectId, "ObjectId", esriFieldType.esriFieldTypeOID, AttributeFieldOwner.All, false);
			ShapeField = new ServiceField(ServiceFieldType.Shape, "Shape", esriFieldType.esriFieldTypeGeometry, AttributeFieldOwner.PointDataset | AttributeFieldOwner.PolylineDataset | AttributeFieldOwner.PolygonDataset | AttributeFieldOwner.RasterCatalog, false);

			Raster = new ServiceField(ServiceFieldType.Raster, StringLookup.Decrypt("", 63448), esriFieldType.esriFieldTypeRaster, AttributeFieldOwner.RasterCatalog);
			RasterNameField = new ServiceField(ServiceFieldType.RasterName, StringLookup.Decrypt("", 59638), esriFieldType.esriFieldTypeString, AttributeFieldOwner.Raster, false);

			SymbologyFields = new ReadOnlyCollection<ServiceField>(new[] { SymbologyField, LabelingField });
			// Both lists wrap arrays in ReadOnlyCollection, so through IList the Add and Remove
			// calls throw NotSupportedException.
			ServiceFields = new ReadOnlyCollection<ServiceField>(new[] { ObjectIdField, ShapeField, Raster, RasterNameField, SymbologyField, LabelingField });
		}

		/// <summary>
		/// Defines the <see cref="ServiceFieldType"/> of the field.
		/// </summary>
		internal ServiceFieldType ServiceKind { get; private set; }

		internal static readonly ServiceField SymbologyField;
		internal static readonly ServiceField LabelingField;
		internal static readonly ServiceField ObjectIdField;
		internal static readonly ServiceField ShapeField;
		internal static readonly ServiceField RasterNameField;
		internal static readonly ServiceField Raster;

		internal static readonly IList<ServiceField> SymbologyFields;

		public static readonly IList<ServiceField> ServiceFields;

		#region Equality

		public bool Equals(ServiceField other)
		{
			// Compares ServiceKind only; a null argument, or an object that is not a ServiceField,
			// gives false.
			return other != null && this.ServiceKind == other.ServiceKind;
		}


		public override bool Equals(object obj)
		{
			return this.Equals(obj as ServiceField);
		}

		public override int GetHashCode()
		{
			// Hashes the same value that Equals compares, so equal fields always share a hash
			// code.
			return this.ServiceKind.GetHashCode();
		}
		#endregion

		internal IFieldEdit CreateFieldEdit()
		{
			// FieldClass is the ArcObjects field object; IFieldEdit lets its properties be set
			// before it is added to a table.
			IFieldEdit field = new FieldClass();

			field.AliasName = this.FieldName;
			field.Name = this.FieldName;
			field.Type = this.FieldType;

			// A raster field gets only name, alias and type; Editable, the default value and
			// nullability are left as FieldClass sets them.
			if (ServiceKind == ServiceFieldType.Raster)
			{
				return field;
			}
			field.Editable = true;

			// A null DefaultValue leaves the field with no default, which applies to ObjectId,
			// Shape and RasterName.
			if (this.DefaultValue != null)
			{
				field.DefaultValue = this.DefaultValue;
			}

			field.IsNullable = IsNullable;

			return field;
		}
	}
}
