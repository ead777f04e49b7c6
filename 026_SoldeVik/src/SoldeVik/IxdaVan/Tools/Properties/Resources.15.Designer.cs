namespace SoldeVik.IxdaVan.Tools.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class Resources {

        public static string LocalizedString014 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62981), resourceCulture);
            }
        }

        public static string LocalizedString024 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60974), resourceCulture);
            }
        }

        public static string LocalizedString034 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58714), resourceCulture);
            }
        }

        public static string LocalizedString044 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57372), resourceCulture);
            }
        }

        public static string LocalizedString054 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60106), resourceCulture);
            }
        }

        public static string LocalizedString064 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58278), resourceCulture);
            }
        }

        public static string LocalizedString074 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61355), resourceCulture);
            }
        }

        public static string LocalizedString084 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60249), resourceCulture);
            }
        }

        public static string LocalizedString094 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59173), resourceCulture);
            }
        }

        public static string LocalizedString104 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60208), resourceCulture);
            }
        }

        public static string LocalizedString114 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60456), resourceCulture);
            }
        }

        public static string LocalizedString124 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62424), resourceCulture);
            }
        }

        public static string LocalizedString134 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63522), resourceCulture);
            }
        }

        public static string LocalizedString144 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62507), resourceCulture);
            }
        }

        public static string LocalizedString154 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62794), resourceCulture);
            }
        }

        public static string LocalizedString164 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63660), resourceCulture);
            }
        }

        public static string LocalizedString174 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60389), resourceCulture);
            }
        }

        public static string LocalizedString184 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59422), resourceCulture);
            }
        }

        public static string LocalizedString194 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58113), resourceCulture);
            }
        }

        public static string LocalizedString204 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61778), resourceCulture);
            }
        }

        public static string LocalizedString214 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60074), resourceCulture);
            }
        }

        public static string LocalizedString224 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61789), resourceCulture);
            }
        }

        public static string LocalizedString234 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62875), resourceCulture);
            }
        }

        public static string LocalizedString244 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63576), resourceCulture);
            }
        }

        public static string LocalizedString254 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62545), resourceCulture);
            }
        }

        public static string LocalizedString264 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61975), resourceCulture);
            }
        }

        public static string LocalizedString274 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61796), resourceCulture);
            }
        }

        public static string LocalizedString284 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57392), resourceCulture);
            }
        }

        public static string LocalizedString294 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57605), resourceCulture);
            }
        }

        public static string LocalizedString304 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61043), resourceCulture);
            }
        }

        public static string LocalizedString314 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62053), resourceCulture);
            }
        }

        public static string LocalizedString324 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63269), resourceCulture);
            }
        }

        public static string LocalizedString334 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63218), resourceCulture);
            }
        }

        public static string LocalizedString344 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62081), resourceCulture);
            }
        }

        public static string LocalizedString354 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62102), resourceCulture);
            }
        }

        public static string LocalizedString364 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61272), resourceCulture);
            }
        }

        public static string LocalizedString374 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59137), resourceCulture);
            }
        }

        public static string LocalizedString384 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57526), resourceCulture);
            }
        }

        public static string LocalizedString394 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58133), resourceCulture);
            }
        }

        public static string LocalizedString404 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58120), resourceCulture);
            }
        }

        public static string LocalizedString414 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58680), resourceCulture);
            }
        }

        public static string LocalizedString424 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61908), resourceCulture);
            }
        }

        public static string LocalizedString434 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61340), resourceCulture);
            }
        }

        public static string LocalizedString444 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63216), resourceCulture);
            }
        }

        public static string LocalizedString454 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57707), resourceCulture);
            }
        }

        public static string LocalizedString464 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58610), resourceCulture);
            }
        }

        public static string LocalizedString474 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57475), resourceCulture);
            }
        }

        public static string LocalizedString484 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61529), resourceCulture);
            }
        }

        public static string LocalizedString494 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58279), resourceCulture);
            }
        }

        public static string LocalizedString504 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62416), resourceCulture);
            }
        }

        public static string LocalizedString513 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62908), resourceCulture);
            }
        }

        public static string LocalizedString522 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58229), resourceCulture);
            }
        }

        public static string LocalizedString532 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60143), resourceCulture);
            }
        }

        public static string LocalizedString54 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63118), resourceCulture);
            }
        }

        public static string LocalizedString55 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59289), resourceCulture);
            }
        }

        public static string LocalizedString56 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63577), resourceCulture);
            }
        }

        public static string LocalizedString57 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59931), resourceCulture);
            }
        }

        public static string LocalizedString58 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61083), resourceCulture);
            }
        }
    }
}
