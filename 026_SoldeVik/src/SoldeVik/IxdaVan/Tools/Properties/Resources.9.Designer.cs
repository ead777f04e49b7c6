namespace SoldeVik.IxdaVan.Tools.Properties {
    internal partial class Resources {
        
        public static string ResourceString01 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59785), resourceCulture);
            }
        }
        
        public static string ResourceString02 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63157), resourceCulture);
            }
        }
        
        public static string ResourceString03 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60056), resourceCulture);
            }
        }
        
        public static string ResourceString04 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58690), resourceCulture);
            }
        }
        
        public static string ResourceString05 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58936), resourceCulture);
            }
        }
        
        public static string ResourceString06 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63222), resourceCulture);
            }
        }
        
        public static string ResourceString07 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59161), resourceCulture);
            }
        }
        
        public static string ResourceString08 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62226), resourceCulture);
            }
        }
        
        public static string ResourceString09 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59796), resourceCulture);
            }
        }
        
        public static string ResourceString10 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63011), resourceCulture);
            }
        }
        
        public static string ResourceString11 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58106), resourceCulture);
            }
        }
        
        public static string ResourceString12 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60480), resourceCulture);
            }
        }
        
        public static string ResourceString13 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60094), resourceCulture);
            }
        }
        
        public static string ResourceString14 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60493), resourceCulture);
            }
        }
        
        public static string ResourceString15 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61205), resourceCulture);
            }
        }
        
        public static string ResourceString16 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63102), resourceCulture);
            }
        }
        
        public static string ResourceString17 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62972), resourceCulture);
            }
        }
        
        public static string ResourceString18 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58700), resourceCulture);
            }
        }
        
        public static string ResourceString19 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62171), resourceCulture);
            }
        }
        
        public static string ResourceString20 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59635), resourceCulture);
            }
        }
        
        public static string ResourceString21 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62941), resourceCulture);
            }
        }
        
        public static string ResourceString22 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58756), resourceCulture);
            }
        }
        
        public static string ResourceString23 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62621), resourceCulture);
            }
        }
        
        public static string ResourceString24 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58455), resourceCulture);
            }
        }
        
        public static string ResourceString25 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59923), resourceCulture);
            }
        }
        
        public static string ResourceString26 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58547), resourceCulture);
            }
        }
        
        public static string ResourceString27 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59294), resourceCulture);
            }
        }
        
        public static string ResourceString28 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58770), resourceCulture);
            }
        }
        
        public static string ResourceString29 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62214), resourceCulture);
            }
        }
        
        public static string ResourceString30 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63491), resourceCulture);
            }
        }
        
        public static string ResourceString31 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62993), resourceCulture);
            }
        }
        
        public static string ResourceString32 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59002), resourceCulture);
            }
        }
        
        public static string ResourceString33 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61992), resourceCulture);
            }
        }
        
        public static string ResourceString34 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62306), resourceCulture);
            }
        }
        
        public static string ResourceString35 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61922), resourceCulture);
            }
        }
        
        public static string ResourceString36 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62675), resourceCulture);
            }
        }
        
        public static string ResourceString37 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60329), resourceCulture);
            }
        }
        
        public static string ResourceString38 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63712), resourceCulture);
            }
        }
        
        public static string ResourceString39 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58714), resourceCulture);
            }
        }
        
        public static string ResourceString40 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63510), resourceCulture);
            }
        }
        
        public static string ResourceString41 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60271), resourceCulture);
            }
        }
        
        public static string ResourceString42 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60483), resourceCulture);
            }
        }
        
        public static string ResourceString43 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57844), resourceCulture);
            }
        }
        
        public static string ResourceString44 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59606), resourceCulture);
            }
        }
        
        public static string ResourceString45 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61401), resourceCulture);
            }
        }
        
        public static string ResourceString46 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62523), resourceCulture);
            }
        }
        
        public static string ResourceString47 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62070), resourceCulture);
            }
        }
        
        public static string ResourceString48 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62772), resourceCulture);
            }
        }
        
        public static string ResourceString49 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62549), resourceCulture);
            }
        }
        
        public static string ResourceString50 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59446), resourceCulture);
            }
        }
        
        public static string ResourceString51 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63183), resourceCulture);
            }
        }
        
        public static string ResourceString52 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59721), resourceCulture);
            }
        }
        
        public static string ResourceString53 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63015), resourceCulture);
            }
        }
        
        public static string ResourceString54 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58348), resourceCulture);
            }
        }
    }
}
