namespace MetadataEditor.UI.Properties {
    internal partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText01 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 60705), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText02 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 60001), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText03 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 57915), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText04 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 61878), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText05 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 59623), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText06 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 58545), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText07 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 58144), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText08 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 62785), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText09 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 58800), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText10 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 59820), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText11 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 63469), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText12 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 59844), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText13 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 59170), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText14 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 58695), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText15 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 62914), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText16 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 62882), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText17 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 57387), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText18 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 58487), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText19 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 63636), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText20 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 60656), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText21 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 60333), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText22 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 62971), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText23 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 59377), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText24 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 57531), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText25 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 60214), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText26 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 59387), aixe);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string ResourceText27 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 58671), aixe);
            }
        }
    }
}
