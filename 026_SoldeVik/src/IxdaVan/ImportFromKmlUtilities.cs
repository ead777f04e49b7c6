/*
 * AttributeField describes the KML attribute columns an import can write, such as name,
 * description, snippet, address, time span and stamp, extrude, altitude mode, tessellate, altitude
 * and draw order. Each is a static instance with a field name, esri type, owning dataset kinds and
 * a default value. The static constructor first fills a map from attribute type to a GUI label
 * taken from resources, and the instance constructor reads that map. SchemaField extends the class
 * for custom KML schema fields, whose label is formatted from the field name. Equality goes by
 * attribute type, plus schema name for SchemaField. Clone carries over the per-import state:
 * Index, IsKept and the label.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.Configurator.Configs;
using BriteTra.Resources;

namespace IxdaVan
{
	/// <summary>
	/// Represents a <see cref="BriteTra.Executors.Kml.ImportFromKml.ImportField"/> based on <see cref="BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType"/>.
	/// </summary>
	public class AttributeField : BriteTra.Executors.Kml.ImportFromKml.ImportField, ICloneable, IEquatable<AttributeField>
	{
		public static readonly AttributeField NameField;
		public static readonly AttributeField DescriptionField;
		public static readonly AttributeField SnippetField;
		public static readonly AttributeField AddressField;
		public static readonly AttributeField TimeSpanBeginField;
		public static readonly AttributeField TimeSpanEndField;
		public static readonly AttributeField TimeStampWhenField;
		public static readonly AttributeField ExtrudeField;
		public static readonly AttributeField AltitudeModeField;
		public static readonly AttributeField TessellateField;
		public static readonly AttributeField AltitudeField;
		public static readonly AttributeField DrawOrderField;

		/// <summary>
		/// Read by every instance constructor except the one used for Schema fields; a type that is
		/// not in the map gets an empty label.
		/// </summary>
		private static readonly Dictionary<BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType, string> attributeLabels;

		static AttributeField()
		{
			// Must be assigned before any AttributeField is created below, because the constructor
			// calls TryGetValue on it and would throw NullReferenceException while the map is
			// still null.
			attributeLabels = new Dictionary<BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType, string>
			{
				{ BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.Name, BriteTra.Resources.Resource.ImportFromKmlAttributeName },
				{ BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.Description, BriteTra.Resources.Resource.ImportFromKmlAttributeDescription },
				{ BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.Snippet, BriteTra.Resources.Resource.ImportFromKmlAttributeSnippet },
				{ BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.Address, BriteTra.Resources.Resource.ImportFromKmlAttributeAddress },
				{ BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.TimeSpanBegin, BriteTra.Resources.Resource.ImportFromKmlAttributeTimeSpanBegin },
				{ BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.TimeSpanEnd, BriteTra.Resources.Resource.ImportFromKmlAttributeTimeSpanEnd },
				{ BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.TimeStampWhen, BriteTra.Resources.Resource.ImportFromKmlAttributeTimeStamp },
				{ BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.Extrude, BriteTra.Resources.Resource.ImportFromKmlAttributeExtrude },
				{ BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.AltitudeMode, BriteTra.Resources.Resource.ImportFromKmlAttributeAltitudeMode },
				{ BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.Tessellate, BriteTra.Resources.Resource.ImportFromKmlAttributeTessellate },
				{ BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.Altitude, BriteTra.Resources.Resource.ImportFromKmlAttributeAltitude },
				{ BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.DrawOrder, BriteTra.Resources.Resource.ImportFromKmlAttributeDrawOrder }
			};

			DescriptionField = new AttributeField(BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.Description, "description", esriFieldType.esriFieldTypeString, BriteTra.Executors.Kml.ImportFromKml.AttributeFieldOwner.All, false, string.Empty);
			NameField = new AttributeField(BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.Name, "name", esriFieldType.esriFieldTypeString, BriteTra.Executors.Kml.ImportFromKml.AttributeFieldOwner.All, false, string.Empty);
			// The default is the enum member's name as text, so new rows read "ClampToGround".
			AltitudeModeField = new AttributeField(BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.AltitudeMode, "altitudeMode", esriFieldType.esriFieldTypeString, BriteTra.Executors.Kml.ImportFromKml.AttributeFieldOwner.All, false, System.Enum.GetName(typeof(ExtrudeAltMode), ExtrudeAltMode.ClampToGround));
			// Altitude and DrawOrder are owned only by Raster datasets and default to 0.
			AltitudeField = new AttributeField(BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.Altitude, "altitude", esriFieldType.esriFieldTypeInteger, BriteTra.Executors.Kml.ImportFromKml.AttributeFieldOwner.Raster, false, 0);
			SnippetField = new AttributeField(BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.Snippet, "snippet", esriFieldType.esriFieldTypeString, BriteTra.Executors.Kml.ImportFromKml.AttributeFieldOwner.All, false, string.Empty);
			AddressField = new AttributeField(BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.Address, "address", esriFieldType.esriFieldTypeString, BriteTra.Executors.Kml.ImportFromKml.AttributeFieldOwner.All, false, string.Empty);
			TimeSpanEndField = new AttributeField(BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.TimeSpanEnd, "TimeSpan_end", esriFieldType.esriFieldTypeString, BriteTra.Executors.Kml.ImportFromKml.AttributeFieldOwner.All, false, string.Empty);
			TimeStampWhenField = new AttributeField(BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.TimeStampWhen, "TimeStamp_when", esriFieldType.esriFieldTypeString, BriteTra.Executors.Kml.ImportFromKml.AttributeFieldOwner.All, false, string.Empty);
			// Extrude applies to point, polyline and polygon datasets; Tessellate below applies
			// only to polyline and polygon datasets. Both are small integers defaulting to 0.
			ExtrudeField = new AttributeField(BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.Extrude, "extrude", esriFieldType.esriFieldTypeSmallInteger, BriteTra.Executors.Kml.ImportFromKml.AttributeFieldOwner.PointDataset | BriteTra.Executors.Kml.ImportFromKml.AttributeFieldOwner.PolylineDataset | BriteTra.Executors.Kml.ImportFromKml.AttributeFieldOwner.PolygonDataset, false, 0);
			DrawOrderField = new AttributeField(BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.DrawOrder, "DrawOrder", esriFieldType.esriFieldTypeInteger, BriteTra.Executors.Kml.ImportFromKml.AttributeFieldOwner.Raster, false, 0);
			TessellateField = new AttributeField(BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.Tessellate, "tessellate", esriFieldType.esriFieldTypeSmallInteger, BriteTra.Executors.Kml.ImportFromKml.AttributeFieldOwner.PolylineDataset | BriteTra.Executors.Kml.ImportFromKml.AttributeFieldOwner.PolygonDataset, false, 0);
			TimeSpanBeginField = new AttributeField(BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.TimeSpanBegin, "TimeSpan_begin", esriFieldType.esriFieldTypeString, BriteTra.Executors.Kml.ImportFromKml.AttributeFieldOwner.All, false, string.Empty);
		}

		protected AttributeField(BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType attributeFieldType, string fieldName, esriFieldType fieldType, BriteTra.Executors.Kml.ImportFromKml.AttributeFieldOwner owner, bool isNullable, object defaultValue)
			: this(attributeFieldType, fieldName, fieldType, owner, isNullable)
		{
			DefaultValue = defaultValue;
		}

		protected AttributeField(BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType attributeFieldType, string fieldName, esriFieldType fieldType, BriteTra.Executors.Kml.ImportFromKml.AttributeFieldOwner owner, bool isNullable) : this(attributeFieldType, fieldName, fieldType, owner)
		{
			IsNullable = isNullable;
		}

		protected AttributeField(BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType attributeFieldType, string fieldName, esriFieldType fieldType, BriteTra.Executors.Kml.ImportFromKml.AttributeFieldOwner owner)
		{
			string label;

			// Every field starts as kept, so it is written to the attribute table unless a caller
			// clears IsKept.
			this.IsKept = true;

			this.AttributeType = attributeFieldType;

			// For Schema the label stays unset here; the SchemaField constructor assigns it after
			// this base constructor returns.
			if (attributeFieldType != BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.Schema)
			{
				// a SchemaField knows how to create its label
				if (!attributeLabels.TryGetValue(attributeFieldType, out label))
				{
					// A type that is missing from the map gets an empty label instead of throwing.
					label = string.Empty;
				}

				this.AttributeLabel = label;
			}

			this.FieldName = fieldName;
			this.FieldType = fieldType;
			this.Owner = owner;
		}

		/// <summary>
		/// Controls whether the field is saved into the features' attribute table.
		/// </summary>
		public bool IsKept { get; set; }

		/// <summary>
		/// Defines the label of the custom field in the GUI.
		/// </summary>
		public string AttributeLabel { get; protected set; }

		/// <summary>
		/// Defines the <see cref="BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType"/> according to the KML specification.
		/// </summary>
		private BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType attributeType_private;

		/// <summary>
		/// The value can be set only inside this class, which in practice means the constructors,
		/// so an instance never changes its type.
		/// </summary>
		public BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType AttributeType
		{
			get
			{
				return attributeType_private;
			}
			private set
			{
				attributeType_private = value;
			}
		}

		#region Equality
		public override bool Equals(object obj)
		{
			return this.Equals(obj as AttributeField);
		}

		/// <summary>
		/// Virtual so that SchemaField can also require matching schema names.
		/// </summary>
		public virtual bool Equals(AttributeField other)
		{
			return other != null && this.AttributeType == other.AttributeType;
		}

		public override int GetHashCode()
		{
			// Uses the same value that Equals compares, so equal fields always share a hash code.
			return this.AttributeType.GetHashCode();
		}
		#endregion


		#region ICloneable
		public virtual object Clone()
		{
			// Goes through the full constructor, which repeats the label lookup; the initializer
			// then copies Index and IsKept, which no constructor sets, and the current label. For
			// example, a field with IsKept set to false clones with false rather than the default
			// true.
			return new AttributeField(this.AttributeType, this.FieldName, this.FieldType, this.Owner, this.IsNullable, this.DefaultValue) { Index = this.Index, IsKept = this.IsKept, AttributeLabel = this.AttributeLabel };
		}
		#endregion
	}

	/// <summary>
	/// A field taken from a custom KML schema; its identity depends on its schema name as well as
	/// its type.
	/// </summary>
	internal class SchemaField : AttributeField
	{
		/// <summary>
		/// Schema fields are nullable, owned by all dataset kinds and have no default value.
		/// </summary>
		internal SchemaField(string fieldName, esriFieldType fieldType) : base(BriteTra.Executors.Kml.ImportFromKml.AttributeFieldType.Schema, fieldName, fieldType, BriteTra.Executors.Kml.ImportFromKml.AttributeFieldOwner.All, true)
		{
			// Throws ArgumentNullException on a null name; the base constructor has already stored
			// it as FieldName.
			if (fieldName == null)
				throw new ArgumentNullException(nameof(fieldName));

			// SchemaName is fieldName after one substring replacement. Equality and hashing use
			// SchemaName, so two names that become identical after the replacement compare equal.
			this.SchemaName = fieldName.Replace(StringLookup.Decrypt("", 62845), StringLookup.Decrypt("", 59748));

			// The resource string is a format pattern that receives the raw fieldName as argument
			// 0.
			this.AttributeLabel = string.Format(BriteTra.Resources.Resource.ImportFromKmlAttributeSchema, fieldName);
		}

		/// <summary>
		/// Defines the name of the custom KML schema field.
		/// </summary>
		internal string SchemaName { private set { schemaName_private = value; } get { return schemaName_private; } } string schemaName_private;

		#region Equality
		public override bool Equals(object obj)
		{
			return this.Equals(obj as SchemaField);
		}


		public override bool Equals(AttributeField other)
		{
			var otherAsSchemaField = other as SchemaField;
			// Both sides must be SchemaField. The type check always passes between two
			// SchemaFields, so the result rests on an ordinal, case-sensitive comparison of
			// SchemaName.
			return otherAsSchemaField != null && this.AttributeType == otherAsSchemaField.AttributeType && string.Equals(SchemaName, otherAsSchemaField.SchemaName);
		}


		public override int GetHashCode()
		{
			// Combines the type hash and the schema-name hash with XOR, matching the two values
			// that Equals compares.
			return this.AttributeType.GetHashCode() ^ this.SchemaName.GetHashCode();
		}
		#endregion


		#region ICloneable
		public override object Clone()
		{
			// The constructor receives SchemaName as its name, so the initializer puts back the
			// original FieldName and the existing label, replacing the label formatted from
			// SchemaName.
			return new SchemaField(this.SchemaName, this.FieldType) { Index = this.Index, IsKept = this.IsKept, AttributeLabel = this.AttributeLabel, FieldName = this.FieldName };
		}
		#endregion
	}
}
