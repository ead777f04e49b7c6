/*
 * Helpers that adapt field definitions and where clauses to a target workspace or SQL dialect.
 * Field definitions can be copied into an editable form (optionally with a new type), stripped of
 * qualifier prefixes, and checked against a workspace's field rules. Where clauses can be
 * translated between two SQL syntaxes and have old field names replaced by new ones. The methods
 * share no state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using BriteTra.ExtractMap;

namespace IxdaVan
{
    static class FieldExtensions
    {
        /// <summary>
        /// Returns editable object that represents a duplicate of the current one.
        /// </summary>
        public static IFieldEdit CreateEditableCopy(this IField field, int newType = -1)
        {
            // There are three outcomes: a new field of the requested type when newType names a
            // different non-geometry type, the clone when it is editable or is an OID or GlobalID
            // field, and otherwise a new field rebuilt property by property. The default of -1 is
            // not an esriFieldType value, so it goes straight to cloning.
            IFieldEdit newFld;
            if (Enum.IsDefined(typeof(esriFieldType), newType))
            {
                var esriFldType = (esriFieldType) newType;
                // Asking for the current type or for geometry is ignored and falls through to the
                // clone path. Example: an integer field with newType of (int)esriFieldTypeString
                // becomes a string field that keeps only its name, alias and nullability; length,
                // domain and default value are not carried over.
                if (esriFldType != field.Type && esriFldType != esriFieldType.esriFieldTypeGeometry)
                {
                    newFld = new FieldClass();
                    newFld.Name = field.Name;
                    newFld.AliasName = field.AliasName;
                    newFld.Type = esriFldType;
                    // OID and GlobalID fields are returned before IsNullable is copied.
                    if (esriFldType == esriFieldType.esriFieldTypeOID ||
                        esriFldType == esriFieldType.esriFieldTypeGlobalID)
                        return newFld;
                    newFld.IsNullable = field.IsNullable;
                    return newFld;
                }
            }

            newFld = ((IClone) field).Clone() as IFieldEdit;

            // OID and GlobalID clones are returned even when they are not editable.
            if (((IField) newFld).Editable || field.Type == esriFieldType.esriFieldTypeGlobalID ||
                field.Type == esriFieldType.esriFieldTypeOID)
                return newFld;

            // Rebuilding through a new FieldClass gives an editable field with the same definition
            // as the non-editable source.
            newFld = new FieldClass();
            newFld.Name = field.Name;
            newFld.AliasName = field.AliasName;
            newFld.DefaultValue = field.DefaultValue;
            if (field.Domain != null)
                newFld.Domain = field.Domain;
            ((IModelInfo) newFld).ModelName = ((IModelInfo) field).ModelName;
            newFld.Type = field.Type;
            newFld.Length = field.Length;
            newFld.Precision = field.Precision;
            newFld.Scale = field.Scale;
            newFld.DomainFixed = field.DomainFixed;
            newFld.IsNullable = field.IsNullable;
            // Only geometry fields keep Required; every other rebuilt field is made optional. The
            // geometry definition is cloned so the copy does not share it with the source.
            if (field.Type != esriFieldType.esriFieldTypeGeometry)
                newFld.Required = false;
            else
            {
                newFld.Required = field.Required;
                newFld.GeometryDef = field.GeometryDef != null ? ((IClone)field.GeometryDef).Clone() as IGeometryDef : newFld.GeometryDef;
            }
            // The raster definition is copied only when the source exposes the extended field
            // interfaces and actually has one.
            if (field is IFieldEdit2 && field is IField2)
            {
                var rasterDef = ((IField2) field).RasterDef;
                if (rasterDef != null)
                    ((IFieldEdit2) newFld).RasterDef = ((IClone) rasterDef).Clone() as IRasterDef;
            }
            return newFld;
        }

        /// <summary>
        /// Performs SDE field names cleaning.
        /// </summary>
        public static void StripFieldPrefixes(this IFields fields)
        {
            // Only the text after the first dot is kept: "owner.PARCEL" becomes "PARCEL" and
            // "a.b.c" becomes "b.c". A name whose first dot is its last character, such as "x.",
            // is left as is because nothing follows the dot. Fields that do not expose IFieldEdit
            // are skipped.
            for (int i = 0, count = fields.FieldCount; i < count; i++)
            {
                var fld = fields.Field[i] as IFieldEdit;
                if (fld == null) continue;
                string fldName = fld.Name;
                int j = fldName.IndexOf('.');
                if (j != -1 && j + 1 < fldName.Length)
                    fld.Name = fldName.Substring(j + 1);
            }
        }

        /// <summary>
        /// Performs fields validation and returns invalid fields (if any) in out parameter.
        /// Returns true, if there are no invalid fields, and false, otherwise.
        /// </summary>
        public static bool ValidateFields(IWorkspace ws, IFields fields, out IEnumFieldError fldErrs, out IFields validFields)
        {
            // The checker reports problems through fldErrs and returns corrected definitions in
            // validFields; a null error enumeration is what signals success.
            var fldChecker = new FieldCheckerClass {ValidateWorkspace = ws};
            fldChecker.Validate(fields, out fldErrs, out validFields);
            return fldErrs == null;
        }

        public static string ApplyFieldCorrections(ISQLSyntax inputSyntax, ISQLSyntax outputSyntax, 
            string where, IEnumerable<FieldCorrection> fldCorrs, bool straightTranslation = true)
        {

            // Null or empty clauses are returned unchanged, without any syntax lookups.
            if (string.IsNullOrEmpty(where))
                return where;

            //wildcard characters
            string sourceManyMatch = inputSyntax.GetSpecialCharacter(esriSQLSpecialCharacters.esriSQL_WildcardManyMatch);
            string targetManyMatch = outputSyntax.GetSpecialCharacter(esriSQLSpecialCharacters.esriSQL_WildcardManyMatch);
            string sourceSingleMatch = inputSyntax.GetSpecialCharacter(esriSQLSpecialCharacters.esriSQL_WildcardSingleMatch);
            string targetSingleMatch = outputSyntax.GetSpecialCharacter(esriSQLSpecialCharacters.esriSQL_WildcardSingleMatch);

            //DELIMETED FIELD methods
            string sourceFieldPrefix = inputSyntax.GetSpecialCharacter(esriSQLSpecialCharacters.esriSQL_DelimitedIdentifierPrefix);
            string sourceFieldSuffix = inputSyntax.GetSpecialCharacter(esriSQLSpecialCharacters.esriSQL_DelimitedIdentifierSuffix);
            string targetFieldPrefix = outputSyntax.GetSpecialCharacter(esriSQLSpecialCharacters.esriSQL_DelimitedIdentifierPrefix);
            string targetFieldSuffix = outputSyntax.GetSpecialCharacter(esriSQLSpecialCharacters.esriSQL_DelimitedIdentifierSuffix);

            string oldFieldRegExpStr;
            // Dialect translation runs only when both syntaxes define a delimited-identifier
            // prefix and suffix and at least one of the pairs differs. Otherwise only field
            // renaming is done, using a generic pattern.
            if (straightTranslation
                && (!String.IsNullOrEmpty(sourceFieldPrefix))
                && (!String.IsNullOrEmpty(sourceFieldSuffix))
                && (!String.IsNullOrEmpty(targetFieldPrefix))
                && (!String.IsNullOrEmpty(targetFieldSuffix))
                && (sourceFieldSuffix != targetFieldSuffix || sourceFieldPrefix != targetFieldPrefix))
            {
                // Wildcards are swapped only when both dialects define one and they differ
                // ignoring case. The replacement is plain text over the whole clause.
                if (!string.IsNullOrEmpty(sourceManyMatch) && !string.IsNullOrEmpty(targetManyMatch))
                {
                    if (!String.Equals(sourceManyMatch, targetManyMatch, StringComparison.InvariantCultureIgnoreCase))
                    {
                        where = where.Replace(sourceManyMatch, targetManyMatch);
                    }
                }

                if (!string.IsNullOrEmpty(sourceSingleMatch) && !string.IsNullOrEmpty(targetSingleMatch))
                {
                    if (!String.Equals(sourceSingleMatch, targetSingleMatch, StringComparison.InvariantCultureIgnoreCase))
                    {
                        where = where.Replace(sourceSingleMatch, targetSingleMatch);
                    }
                }

                // Delimited identifiers are re-wrapped from source to target delimiters by a
                // regular expression built from StringLookup pieces around the source prefix and
                // suffix.
                string delimitedRegExpStr = StringLookup.Decrypt("", 63417) + sourceFieldPrefix +
                                            StringLookup.Decrypt("", 63146) + sourceFieldSuffix;
                where = Regex.Replace(where, delimitedRegExpStr,
                                      targetFieldPrefix + StringLookup.Decrypt("", 58376) + targetFieldSuffix);

                // Identifiers now carry the target delimiters, so the rename pattern is built
                // around the target prefix and suffix; the old field name is formatted into it
                // below.
                oldFieldRegExpStr = StringLookup.Decrypt("", 62450) + targetFieldPrefix +
                                    StringLookup.Decrypt("", 59259 + 19) + targetFieldSuffix +
                                    StringLookup.Decrypt("", 60700);
            }
            else
            {
                // In the generic pattern the field name must follow the start, AND or and, a
                // double quote, or whitespace. It must also precede a comparison operator, a LIKE
                // or IS form, whitespace, or the end.
                oldFieldRegExpStr = @"(^|AND|and|" + "\"" + "|" + @"\s+)({0})(=|<>|!=|<=|>=|<|>|LIKE|like|NOT LIKE|not like|Is|Is not|Is|\s|$)";
            }

            // Corrections apply in sequence to the running clause, so a later entry can match a
            // name produced by an earlier one. Entries missing either name are skipped.
            foreach (var item in fldCorrs)
            {
                if (String.IsNullOrEmpty(item.NewFieldName)) continue;
                if (String.IsNullOrEmpty(item.OldFieldName)) continue;
                where = Regex.Replace(where,
                                      string.Format(oldFieldRegExpStr, item.OldFieldName),
                                      item.NewFieldName);
            }

            return where;
        }
    }
}
