namespace Metadata.Standards.FGDC.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal sealed partial class Resources {
        
        internal static string LocalizedText013 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 62983), resourceCulture);
            }
        }
        
        internal static string LocalizedText023 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 61708), resourceCulture);
            }
        }
        
        internal static string LocalizedText033 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 58251), resourceCulture);
            }
        }
        
        internal static string LocalizedText043 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 62646), resourceCulture);
            }
        }
        
        internal static string LocalizedText053 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 59352), resourceCulture);
            }
        }
        
        internal static string LocalizedText063 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 61539), resourceCulture);
            }
        }
        
        internal static string LocalizedText073 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 60527), resourceCulture);
            }
        }
        
        internal static string LocalizedText083 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 58702), resourceCulture);
            }
        }
        
        internal static string LocalizedText093 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 61784), resourceCulture);
            }
        }
        
        internal static string LocalizedText103 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 63572), resourceCulture);
            }
        }
        
        internal static string LocalizedText113 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 58571), resourceCulture);
            }
        }
        
        internal static string LocalizedText123 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 58071), resourceCulture);
            }
        }
        
        internal static string LocalizedText133 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 60843), resourceCulture);
            }
        }
        
        internal static string LocalizedText143 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 60622), resourceCulture);
            }
        }
        
        internal static string LocalizedText153 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 59868), resourceCulture);
            }
        }
        
        internal static string LocalizedText163 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 63663), resourceCulture);
            }
        }
        
        internal static string LocalizedText173 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 61043), resourceCulture);
            }
        }
        
        internal static string LocalizedText183 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 60431), resourceCulture);
            }
        }
        
        internal static string LocalizedText193 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 62436), resourceCulture);
            }
        }
        
        internal static string LocalizedText203 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 58327), resourceCulture);
            }
        }
        
        internal static string LocalizedText213 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 58185), resourceCulture);
            }
        }
        
        internal static string LocalizedText223 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 59440), resourceCulture);
            }
        }
        
        internal static string LocalizedText233 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 60176), resourceCulture);
            }
        }
        
        internal static string LocalizedText243 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 61702), resourceCulture);
            }
        }
        
        internal static string LocalizedText253 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 58599), resourceCulture);
            }
        }
        
        internal static string LocalizedText263 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 63049), resourceCulture);
            }
        }
        
        internal static string LocalizedText273 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 57659), resourceCulture);
            }
        }
        
        internal static string LocalizedText283 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 57892), resourceCulture);
            }
        }
        
        internal static string LocalizedText293 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 62834), resourceCulture);
            }
        }
        
        internal static string LocalizedText303 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 60271), resourceCulture);
            }
        }
        
        internal static string LocalizedText313 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 61748), resourceCulture);
            }
        }
        
        internal static string LocalizedText323 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 59209), resourceCulture);
            }
        }
        
        internal static string LocalizedText333 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 62981), resourceCulture);
            }
        }
        
        internal static string LocalizedText343 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 59882), resourceCulture);
            }
        }
        
        internal static string LocalizedText353 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 62222), resourceCulture);
            }
        }
        
        internal static string LocalizedText363 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 63292), resourceCulture);
            }
        }
        
        internal static string LocalizedText373 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 63688), resourceCulture);
            }
        }
        
        internal static string LocalizedText383 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 60502), resourceCulture);
            }
        }
        
        internal static string LocalizedText393 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 59695), resourceCulture);
            }
        }
        
        internal static string LocalizedText403 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 61045), resourceCulture);
            }
        }
        
        internal static string LocalizedText413 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 57516), resourceCulture);
            }
        }
        
        internal static string LocalizedText423 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 58270), resourceCulture);
            }
        }
        
        internal static string LocalizedText433 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 59861), resourceCulture);
            }
        }
        
        internal static string LocalizedText443 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 58852), resourceCulture);
            }
        }
        
        internal static string LocalizedText453 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 58711), resourceCulture);
            }
        }
        
        internal static string LocalizedText463 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 60286), resourceCulture);
            }
        }
        
        internal static string LocalizedText473 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 61327), resourceCulture);
            }
        }
        
        internal static string LocalizedText483 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 63487), resourceCulture);
            }
        }
        
        internal static string LocalizedText493 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 61239), resourceCulture);
            }
        }
        
        internal static string LocalizedText503 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 59074), resourceCulture);
            }
        }
        
        internal static string LocalizedText512 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 57371), resourceCulture);
            }
        }
        
        internal static string LocalizedText522 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 57381), resourceCulture);
            }
        }
        
        internal static string LocalizedText532 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 59758), resourceCulture);
            }
        }
        
        internal static string LocalizedText542 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 62393), resourceCulture);
            }
        }
        
        internal static string LocalizedText552 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 61465), resourceCulture);
            }
        }
        
        internal static string LocalizedText562 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 60887), resourceCulture);
            }
        }
        
        internal static string LocalizedText572 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.bkk("", 58876), resourceCulture);
            }
        }
    }
}
