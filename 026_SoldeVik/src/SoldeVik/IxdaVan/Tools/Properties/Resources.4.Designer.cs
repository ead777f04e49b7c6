namespace SoldeVik.IxdaVan.Tools.Properties {
    internal partial class Resources {
        
        public static string LocalizedText013 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58499), resourceCulture);
            }
        }
        
        public static string LocalizedText023 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62718), resourceCulture);
            }
        }
        
        public static string LocalizedText033 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59071), resourceCulture);
            }
        }
        
        public static string LocalizedText043 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59399), resourceCulture);
            }
        }
        
        public static string LocalizedText053 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59464), resourceCulture);
            }
        }
        
        public static string LocalizedText063 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61270), resourceCulture);
            }
        }
        
        public static string LocalizedText073 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59194), resourceCulture);
            }
        }
        
        public static string LocalizedText083 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57505), resourceCulture);
            }
        }
        
        public static string LocalizedText093 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59620), resourceCulture);
            }
        }
        
        public static string LocalizedText103 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58612), resourceCulture);
            }
        }
        
        public static string LocalizedText113 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63200), resourceCulture);
            }
        }
        
        public static string LocalizedText123 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63433), resourceCulture);
            }
        }
        
        public static string LocalizedText133 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57875), resourceCulture);
            }
        }
        
        public static string LocalizedText143 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63559), resourceCulture);
            }
        }
        
        public static string LocalizedText153 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60191), resourceCulture);
            }
        }
        
        public static string LocalizedText163 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58191), resourceCulture);
            }
        }
        
        public static string LocalizedText173 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63194), resourceCulture);
            }
        }
        
        public static string LocalizedText183 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63569), resourceCulture);
            }
        }
        
        public static string LocalizedText193 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59028), resourceCulture);
            }
        }
        
        public static string LocalizedText203 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61750), resourceCulture);
            }
        }
        
        public static string LocalizedText213 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63565), resourceCulture);
            }
        }
        
        public static string LocalizedText223 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58132), resourceCulture);
            }
        }
        
        public static string LocalizedText233 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61657), resourceCulture);
            }
        }
        
        public static string LocalizedText243 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61515), resourceCulture);
            }
        }
        
        public static string LocalizedText253 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63675), resourceCulture);
            }
        }
        
        public static string LocalizedText263 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59758), resourceCulture);
            }
        }
        
        public static string LocalizedText273 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63655), resourceCulture);
            }
        }
        
        public static string LocalizedText283 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60053), resourceCulture);
            }
        }
        
        public static string LocalizedText293 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61697), resourceCulture);
            }
        }
        
        public static string LocalizedText303 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59814), resourceCulture);
            }
        }
        
        public static string LocalizedText313 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57392), resourceCulture);
            }
        }
        
        public static string LocalizedText323 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63023), resourceCulture);
            }
        }
        
        public static string LocalizedText333 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63498), resourceCulture);
            }
        }
        
        public static string LocalizedText343 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61318), resourceCulture);
            }
        }
        
        public static string LocalizedText353 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63723), resourceCulture);
            }
        }
        
        public static string LocalizedText363 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61537), resourceCulture);
            }
        }
        
        public static string LocalizedText373 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59866), resourceCulture);
            }
        }
        
        public static string LocalizedText383 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61124), resourceCulture);
            }
        }
        
        public static string LocalizedText393 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59716), resourceCulture);
            }
        }
        
        public static string LocalizedText403 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60474), resourceCulture);
            }
        }
        
        public static string LocalizedText413 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63200), resourceCulture);
            }
        }
        
        public static string LocalizedText423 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58184), resourceCulture);
            }
        }
        
        public static string LocalizedText433 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58555), resourceCulture);
            }
        }
        
        public static string LocalizedText443 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57856), resourceCulture);
            }
        }
        
        public static string LocalizedText453 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61426), resourceCulture);
            }
        }
        
        public static string LocalizedText463 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58019), resourceCulture);
            }
        }
        
        public static string LocalizedText473 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61638), resourceCulture);
            }
        }
        
        public static string LocalizedText483 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61169), resourceCulture);
            }
        }
    }
}
