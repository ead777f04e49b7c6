/*
 * Exposes localized strings as static read-only properties, each of which asks the class's
 * ResourceManager for one entry in resourceCulture on every read. The earlier properties get their
 * resource key at run time from StringLookup.GetMessage, while the four description properties
 * pass a literal key equal to the property name. No value is cached here, so a change of
 * resourceCulture shows on the next read.
 */
namespace SoldeVik.IxdaVan.Core.Properties
{
    public partial class Resources
    {
        /// <summary>
        /// The key is fetched from StringLookup on each read and then resolved against
        /// resourceCulture; when that culture is null, ResourceManager falls back to the current UI
        /// culture.
        /// </summary>
        public static string XtFieldValidationErrorType_IncompatibleExistingFieldType
        {
            get
            {
                // ResourceManager.GetString returns null rather than throwing when no resource has
                // the looked-up key, so callers can receive null from any of these properties.
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59594), resourceCulture);
            }
        }

        public static string XtFieldValidationErrorType_IncompatibleSourceFieldType
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 57859), resourceCulture);
            }
        }

        public static string XtFieldValidationErrorType_InvalidCharacter
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62414), resourceCulture);
            }
        }

        public static string XtFieldValidationErrorType_InvalidNameLength
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62180), resourceCulture);
            }
        }

        public static string XtFieldValidationErrorType_NoneditableExistingFieldType
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58467), resourceCulture);
            }
        }

        /// <summary>
        /// This error type also has a _Description property further down, which resolves its own
        /// separate entry.
        /// </summary>
        public static string XtFieldValidationErrorType_SqlReservedWord
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58365), resourceCulture);
            }
        }

        /// <summary>
        /// ErrorMessage0 and ErrorMessage1 use different lookup ids, so they resolve two separate
        /// entries.
        /// </summary>
        public static string SoldeVikGPBandMapParameter_ErrorMessage0
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58069), resourceCulture);
            }
        }

        public static string SoldeVikGPBandMapParameter_ErrorMessage1
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59977), resourceCulture);
            }
        }

        public static string SoldeVikGPFieldsParameter_FieldNameColumnDefaultCaption
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 59855), resourceCulture);
            }
        }

        public static string SoldeVikGPFieldsParameter_InvalidParameter
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 62534), resourceCulture);
            }
        }

        public static string SoldeVikGPFieldsParameter_KeyCaptionColumnDefaultCaption
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58037), resourceCulture);
            }
        }

        public static string SoldeVikGPFieldTableParameter_FieldColumnDefaultCaption
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 61524), resourceCulture);
            }
        }

        public static string SoldeVikGPFieldTableParameter_ParameterColumnDefaultCaption
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60599), resourceCulture);
            }
        }

        public static string SoldeVikGPWorkspaceParameter_ValidateError
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 60152), resourceCulture);
            }
        }

        /// <summary>
        /// Despite its short name, this goes through the same keyed lookup, so its text follows
        /// resourceCulture like every other property here.
        /// </summary>
        public static string Yes
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.GetMessage("", 58526), resourceCulture);
            }
        }
        /// <summary>
        /// From here on the key is a literal equal to the property name, so the resource file must
        /// hold an entry with exactly this name, and renaming the property alone does not change
        /// which entry is read.
        /// </summary>
        public static string XtFieldValidationErrorType_SqlReservedWord_Description
        {
            get
            {
                return ResourceManager.GetString("XtFieldValidationErrorType_SqlReservedWord_Description", resourceCulture);
            }
        }

        public static string XtFieldValidationErrorType_InvalidNameLength_Description
        {
            get
            {
                return ResourceManager.GetString("XtFieldValidationErrorType_InvalidNameLength_Description", resourceCulture);
            }
        }

        public static string XtFieldValidationErrorType_InvalidCharacter_Description
        {
            get
            {
                return ResourceManager.GetString("XtFieldValidationErrorType_InvalidCharacter_Description", resourceCulture);
            }
        }

        /// <summary>
        /// Among these properties, DuplicatedName appears only in description form.
        /// </summary>
        public static string XtFieldValidationErrorType_DuplicatedName_Description
        {
            get
            {
                return ResourceManager.GetString("XtFieldValidationErrorType_DuplicatedName_Description", resourceCulture);
            }
        }
    }
}
