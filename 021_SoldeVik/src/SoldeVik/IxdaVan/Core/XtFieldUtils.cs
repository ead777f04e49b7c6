/*
 * Translates between the ESRI field-type and field-name-error enumerations and their Xt
 * counterparts, builds new field wrappers over fresh ESRI field objects, and lists field types
 * minus a chosen set. Each translation is a switch that throws ArgumentException for an unmatched
 * value. CreateField calls ToEsriFieldType, so an unmapped type fails before the wrapper is made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core {
	public static class XtFieldUtils {
		public static XtFieldType ToXtFieldType( this esriFieldType esriFieldType ) {
			switch( esriFieldType ) {
				case esriFieldType.esriFieldTypeBlob: return XtFieldType.Blob;
				case esriFieldType.esriFieldTypeDate: return XtFieldType.Date;
				case esriFieldType.esriFieldTypeDouble: return XtFieldType.Double;
				case esriFieldType.esriFieldTypeGUID: return XtFieldType.GUID;
				case esriFieldType.esriFieldTypeGeometry: return XtFieldType.Geometry;
				case esriFieldType.esriFieldTypeGlobalID: return XtFieldType.GlobalID;
				case esriFieldType.esriFieldTypeInteger: return XtFieldType.Integer;
				case esriFieldType.esriFieldTypeOID: return XtFieldType.OID;
				case esriFieldType.esriFieldTypeRaster: return XtFieldType.Raster;
				case esriFieldType.esriFieldTypeSingle: return XtFieldType.Single;
				case esriFieldType.esriFieldTypeSmallInteger: return XtFieldType.SmallInteger;
				case esriFieldType.esriFieldTypeString: return XtFieldType.String;
				case esriFieldType.esriFieldTypeXML: return XtFieldType.XML;
			}
			// Reached only when no case matched, for example a value cast from an integer outside
			// the listed members.
			throw new ArgumentException(nameof(esriFieldType), $"Unsupported {nameof(esriFieldType)} value");
		}

		public static esriFieldType ToEsriFieldType(this XtFieldType xtFieldType) {
			switch (xtFieldType) {
				case XtFieldType.Blob: return esriFieldType.esriFieldTypeBlob;
				case XtFieldType.Date: return esriFieldType.esriFieldTypeDate;
				case XtFieldType.Double: return esriFieldType.esriFieldTypeDouble;
				case XtFieldType.GUID: return esriFieldType.esriFieldTypeGUID;
				case XtFieldType.Geometry: return esriFieldType.esriFieldTypeGeometry;
				case XtFieldType.GlobalID: return esriFieldType.esriFieldTypeGlobalID;
				case XtFieldType.Integer: return esriFieldType.esriFieldTypeInteger;
				case XtFieldType.OID: return esriFieldType.esriFieldTypeOID;
				case XtFieldType.Raster: return esriFieldType.esriFieldTypeRaster;
				case XtFieldType.Single: return esriFieldType.esriFieldTypeSingle;
				case XtFieldType.SmallInteger: return esriFieldType.esriFieldTypeSmallInteger;
				case XtFieldType.String: return esriFieldType.esriFieldTypeString;
				case XtFieldType.XML: return esriFieldType.esriFieldTypeXML;
			}
			throw new ArgumentException(nameof(xtFieldType), $"Unsupported {nameof(xtFieldType)} value");
		}

		public static XtFieldValidationErrorType ToXtFieldErrorType( this esriFieldNameErrorType esriFieldErrorType ) {
			switch( esriFieldErrorType ) {
				case esriFieldNameErrorType.esriDuplicatedFieldName: return XtFieldValidationErrorType.DuplicatedName;
				case esriFieldNameErrorType.esriInvalidCharacter: return XtFieldValidationErrorType.InvalidCharacter;
				case esriFieldNameErrorType.esriInvalidFieldNameLength: return XtFieldValidationErrorType.InvalidNameLength; 
				case esriFieldNameErrorType.esriNoFieldError: return XtFieldValidationErrorType.NoError;
				case esriFieldNameErrorType.esriSQLReservedWord: return XtFieldValidationErrorType.SqlReservedWord;
			}
			throw new ArgumentException(nameof(esriFieldErrorType), $"Unsupported {nameof(esriFieldErrorType)} value");
		}

		public static esriFieldNameErrorType ToEsriFieldErrorType(this XtFieldValidationErrorType xtFieldErrorType) {
			switch (xtFieldErrorType) {
				case XtFieldValidationErrorType.NoError:
				// Custom has no ESRI counterpart and maps to esriNoFieldError, so a round trip
				// turns Custom into NoError: Custom to esriNoFieldError to NoError.
				case XtFieldValidationErrorType.Custom: return esriFieldNameErrorType.esriNoFieldError;
				case XtFieldValidationErrorType.SqlReservedWord: return esriFieldNameErrorType.esriSQLReservedWord;
				case XtFieldValidationErrorType.InvalidNameLength: return esriFieldNameErrorType.esriInvalidFieldNameLength;
				case XtFieldValidationErrorType.DuplicatedName: return esriFieldNameErrorType.esriDuplicatedFieldName;
				case XtFieldValidationErrorType.InvalidCharacter: return esriFieldNameErrorType.esriInvalidCharacter;
			}
			throw new ArgumentException(nameof(xtFieldErrorType), $"Unsupported {nameof(xtFieldErrorType)} value");
		}

		public static IXtField CreateField(string name, XtFieldType fieldType) {
			// Editing goes through IFieldEdit on the ESRI field object, and the result is cast to
			// IField for the bridge.
			IFieldEdit fieldEdit = new FieldClass();
			fieldEdit.Name = name;
			// The alias starts equal to the name, so a field created as "Width" also shows "Width"
			// until Alias is changed.
			fieldEdit.AliasName = name;
			// OID and GlobalID fields keep FieldClass's own settings for nullability, editing and
			// requirement; every other type is made nullable, editable and not required.
			if (fieldType != XtFieldType.OID && fieldType != XtFieldType.GlobalID) {
				fieldEdit.IsNullable = true;
				fieldEdit.Editable = true;
				fieldEdit.Required = false;
			}

			// An unmapped fieldType throws here, before any wrapper is created.
			fieldEdit.Type = fieldType.ToEsriFieldType();
			return new XtField(new FieldBridge((IField)fieldEdit));
		}

		/// <summary>
		/// Returns every XtFieldType member not listed; for example, Except(XtFieldType.OID,
		/// XtFieldType.GlobalID) yields all other types. Calling with no arguments passes an empty
		/// array and so yields every member, and an explicit null array does too.
		/// </summary>
		public static IEnumerable<XtFieldType> Except(params XtFieldType[] types) {
			IEnumerable<XtFieldType> values = Enum.GetValues(typeof(XtFieldType)).Cast<XtFieldType>();
			return types != null ? values.Except(types) : values;
		}
	}
}
