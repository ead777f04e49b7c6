/*
 * Exposes read-only static string properties on Resources, each of which looks up one localized
 * string through ResourceManager. Every getter passes an empty string and a fixed integer to
 * global::IxdaVan.StringLookup.Decrypt, then hands the returned string, as the resource name,
 * together with resourceCulture to ResourceManager.GetString. No getter keeps its result or
 * touches any state besides ResourceManager and resourceCulture, so the properties can be read in
 * any order, and each read repeats both calls. The integers differ across all the getters, so no
 * two properties make identical calls.
 */
namespace SoldeVik.IxdaVan.Tools.Properties {
    internal partial class Resources {

        /// <summary>
        /// Returns whatever GetString yields for the computed name. That is the string from the
        /// resource set for the chosen culture, or one found by walking the culture fallback chain
        /// to the neutral resources, or null when no match exists anywhere.
        /// </summary>
        public static string LocalizedText019 {
            get {
                // The empty first argument and 57424 are the only inputs, so the computed name is
                // fixed for this property. There is no try block, so any exception from Decrypt or
                // GetString propagates straight to the caller.
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57424), resourceCulture);
            }
        }

        public static string LocalizedText029 {
            get {
                // When resourceCulture is null, GetString uses the calling thread's
                // CultureInfo.CurrentUICulture, so the same property can return different text on
                // threads with different UI cultures.
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62322), resourceCulture);
            }
        }

        public static string LocalizedText039 {
            get {
                // Nothing is cached here: Decrypt and GetString both run on every read. A change
                // to resourceCulture made between two reads is therefore seen by the second read.
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57874), resourceCulture);
            }
        }

        public static string LocalizedText049 {
            get {
                // GetString throws InvalidOperationException when the named resource exists but is
                // not a string, rather than returning null. A non-string entry under this name
                // breaks every caller of the property.
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58717), resourceCulture);
            }
        }

        public static string LocalizedText059 {
            get {
                // GetString throws MissingManifestResourceException when no usable resource set
                // exists for the culture or the neutral fallback. This differs from the null it
                // returns for a name that is missing from a set it did find.
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60059), resourceCulture);
            }
        }

        public static string LocalizedText069 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61057), resourceCulture);
            }
        }

        public static string LocalizedText079 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63216), resourceCulture);
            }
        }

        public static string LocalizedText089 {
            get {
                // The digits in the property name do not follow the integer passed.
                // LocalizedText089 passes 61790 while LocalizedText099 passes 59783, so the name
                // cannot be used to work out the argument.
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61790), resourceCulture);
            }
        }

        public static string LocalizedText099 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59783), resourceCulture);
            }
        }

        public static string LocalizedText109 {
            get {
                // LocalizedText109, LocalizedText189 and LocalizedText299 pass the neighbouring
                // values 57889, 57888 and 57890. They are still distinct arguments, so changing
                // one of them by a single step can make it repeat a neighbour's call.
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57889), resourceCulture);
            }
        }

        public static string LocalizedText119 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60247), resourceCulture);
            }
        }

        public static string LocalizedText129 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61717), resourceCulture);
            }
        }

        public static string LocalizedText139 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60793), resourceCulture);
            }
        }

        public static string LocalizedText149 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61911), resourceCulture);
            }
        }

        public static string LocalizedText159 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63008), resourceCulture);
            }
        }

        public static string LocalizedText169 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61606), resourceCulture);
            }
        }

        public static string LocalizedText179 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62358), resourceCulture);
            }
        }

        public static string LocalizedText189 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57888), resourceCulture);
            }
        }

        public static string LocalizedText199 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60856), resourceCulture);
            }
        }

        public static string LocalizedText209 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59869), resourceCulture);
            }
        }

        public static string LocalizedText219 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62152), resourceCulture);
            }
        }

        public static string LocalizedText229 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59145), resourceCulture);
            }
        }

        public static string LocalizedText239 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57491), resourceCulture);
            }
        }

        public static string LocalizedText249 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59358), resourceCulture);
            }
        }

        public static string LocalizedText259 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63456), resourceCulture);
            }
        }

        public static string LocalizedText269 {
            get {
                // The lookup name comes from a call rather than a literal, so searching the code
                // for a resource name will not find this getter. The link is only through the
                // integer 61369.
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61369), resourceCulture);
            }
        }

        public static string LocalizedText279 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60343), resourceCulture);
            }
        }

        public static string LocalizedText289 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63714), resourceCulture);
            }
        }

        public static string LocalizedText299 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57890), resourceCulture);
            }
        }

        public static string LocalizedText309 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61916), resourceCulture);
            }
        }

        public static string LocalizedText319 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62923), resourceCulture);
            }
        }

        public static string LocalizedText329 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58753), resourceCulture);
            }
        }

        public static string LocalizedText339 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60610), resourceCulture);
            }
        }

        public static string LocalizedText349 {
            get {
                // 60778 here and 60779 in LocalizedText419 are another pair of adjacent arguments.
                // Keep them distinct, or both properties return the same text.
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60778), resourceCulture);
            }
        }

        public static string LocalizedText359 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62087), resourceCulture);
            }
        }

        public static string LocalizedText369 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57344), resourceCulture);
            }
        }

        public static string LocalizedText379 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60550), resourceCulture);
            }
        }

        public static string LocalizedText389 {
            get {
                // A null result from GetString is passed straight back. Callers that format,
                // measure or concatenate this value must check for null themselves.
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58296), resourceCulture);
            }
        }

        public static string LocalizedText399 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61538), resourceCulture);
            }
        }

        public static string LocalizedText409 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63119), resourceCulture);
            }
        }

        public static string LocalizedText419 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60779), resourceCulture);
            }
        }

        public static string LocalizedText429 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59056), resourceCulture);
            }
        }

        public static string LocalizedText439 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58551), resourceCulture);
            }
        }

        public static string LocalizedText449 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62896), resourceCulture);
            }
        }

        public static string LocalizedText459 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62091), resourceCulture);
            }
        }

        public static string LocalizedText469 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58679), resourceCulture);
            }
        }

        public static string LocalizedText479 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61504), resourceCulture);
            }
        }

        public static string LocalizedText488 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57403), resourceCulture);
            }
        }

        public static string LocalizedText497 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63666), resourceCulture);
            }
        }

        public static string LocalizedText506 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61383), resourceCulture);
            }
        }

        public static string LocalizedText515 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61749), resourceCulture);
            }
        }

        public static string LocalizedText525 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59148), resourceCulture);
            }
        }

        public static string LocalizedText535 {
            get {
                // To add a property in this pattern, choose an integer that no other getter here
                // passes. Otherwise two properties would make identical Decrypt and GetString
                // calls and return the same text.
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63068), resourceCulture);
            }
        }
    }
}
