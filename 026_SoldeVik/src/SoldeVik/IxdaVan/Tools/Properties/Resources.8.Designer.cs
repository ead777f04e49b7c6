namespace SoldeVik.IxdaVan.Tools.Properties {
    internal partial class Resources {
        
        public static string LocalizedText017 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63597), resourceCulture);
            }
        }
        
        public static string LocalizedText027 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60775), resourceCulture);
            }
        }
        
        public static string LocalizedText037 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62780), resourceCulture);
            }
        }
        
        public static string LocalizedText047 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62370), resourceCulture);
            }
        }
        
        public static string LocalizedText057 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59651), resourceCulture);
            }
        }
        
        public static string LocalizedText067 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58386), resourceCulture);
            }
        }
        
        public static string LocalizedText077 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58999), resourceCulture);
            }
        }
        
        public static string LocalizedText087 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61867), resourceCulture);
            }
        }
        
        public static string LocalizedText097 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63605), resourceCulture);
            }
        }
        
        public static string LocalizedText107 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59385), resourceCulture);
            }
        }
        
        public static string LocalizedText117 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61417), resourceCulture);
            }
        }
        
        public static string LocalizedText127 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63530), resourceCulture);
            }
        }
        
        public static string LocalizedText137 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62042), resourceCulture);
            }
        }
        
        public static string LocalizedText147 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61499), resourceCulture);
            }
        }
        
        public static string LocalizedText157 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57740), resourceCulture);
            }
        }
        
        public static string LocalizedText167 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60937), resourceCulture);
            }
        }
        
        public static string LocalizedText177 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61780), resourceCulture);
            }
        }
        
        public static string LocalizedText187 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59466), resourceCulture);
            }
        }
        
        public static string LocalizedText197 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60012), resourceCulture);
            }
        }
        
        public static string LocalizedText207 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61073), resourceCulture);
            }
        }
        
        public static string LocalizedText217 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60726), resourceCulture);
            }
        }
        
        public static string LocalizedText227 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61779), resourceCulture);
            }
        }
        
        public static string LocalizedText237 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62292), resourceCulture);
            }
        }
        
        public static string LocalizedText247 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60328), resourceCulture);
            }
        }
        
        public static string LocalizedText257 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63102), resourceCulture);
            }
        }
        
        public static string LocalizedText267 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58888), resourceCulture);
            }
        }
        
        public static string LocalizedText277 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61648), resourceCulture);
            }
        }
        
        public static string LocalizedText287 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62647), resourceCulture);
            }
        }
        
        public static string LocalizedText297 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58717), resourceCulture);
            }
        }
        
        public static string LocalizedText307 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59743), resourceCulture);
            }
        }
        
        public static string LocalizedText317 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60026), resourceCulture);
            }
        }
        
        public static string LocalizedText327 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60060), resourceCulture);
            }
        }
        
        public static string LocalizedText337 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58703), resourceCulture);
            }
        }
        
        public static string LocalizedText347 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59751), resourceCulture);
            }
        }
        
        public static string LocalizedText357 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62301), resourceCulture);
            }
        }
        
        public static string LocalizedText367 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62727), resourceCulture);
            }
        }
        
        public static string LocalizedText377 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62059), resourceCulture);
            }
        }
        
        public static string LocalizedText387 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60669), resourceCulture);
            }
        }
        
        public static string LocalizedText397 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63285), resourceCulture);
            }
        }
        
        public static string LocalizedText407 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58808), resourceCulture);
            }
        }
        
        public static string LocalizedText417 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59123), resourceCulture);
            }
        }
        
        public static string LocalizedText427 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59300), resourceCulture);
            }
        }
        
        public static string LocalizedText437 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63307), resourceCulture);
            }
        }
        
        public static string LocalizedText447 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62543), resourceCulture);
            }
        }
        
        public static string LocalizedText457 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61078), resourceCulture);
            }
        }
        
        public static string LocalizedText467 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61443), resourceCulture);
            }
        }
        
        public static string LocalizedText477 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60639), resourceCulture);
            }
        }
        
        public static string LocalizedText486 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63085), resourceCulture);
            }
        }
        
        public static string LocalizedText495 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58068), resourceCulture);
            }
        }
    }
}
