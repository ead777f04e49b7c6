namespace SoldeVik.IxdaVan.Tools.Properties {
    internal partial class Resources {
        
        public static string LocalizedString013 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58681), resourceCulture);
            }
        }
        
        public static string LocalizedString023 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61333), resourceCulture);
            }
        }
        
        public static string LocalizedString033 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60013), resourceCulture);
            }
        }
        
        public static string LocalizedString043 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57410), resourceCulture);
            }
        }
        
        public static string LocalizedString053 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61109), resourceCulture);
            }
        }
        
        public static string LocalizedString063 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62450), resourceCulture);
            }
        }
        
        public static string LocalizedString073 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63504), resourceCulture);
            }
        }
        
        public static string LocalizedString083 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61383), resourceCulture);
            }
        }
        
        public static string LocalizedString093 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61533), resourceCulture);
            }
        }
        
        public static string LocalizedString103 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58134), resourceCulture);
            }
        }
        
        public static string LocalizedString113 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61003), resourceCulture);
            }
        }
        
        public static string LocalizedString123 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61209), resourceCulture);
            }
        }
        
        public static string LocalizedString133 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60210), resourceCulture);
            }
        }
        
        public static string LocalizedString143 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58929), resourceCulture);
            }
        }
        
        public static string LocalizedString153 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58873), resourceCulture);
            }
        }
        
        public static string LocalizedString163 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61498), resourceCulture);
            }
        }
        
        public static string LocalizedString173 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59987), resourceCulture);
            }
        }
        
        public static string LocalizedString183 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60516), resourceCulture);
            }
        }
        
        public static string LocalizedString193 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61075), resourceCulture);
            }
        }
        
        public static string LocalizedString203 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62954), resourceCulture);
            }
        }
        
        public static string LocalizedString213 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60112), resourceCulture);
            }
        }
        
        public static string LocalizedString223 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59498), resourceCulture);
            }
        }
        
        public static string LocalizedString233 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57567), resourceCulture);
            }
        }
        
        public static string LocalizedString243 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59265), resourceCulture);
            }
        }
        
        public static string LocalizedString253 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63500), resourceCulture);
            }
        }
        
        public static string LocalizedString263 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57756), resourceCulture);
            }
        }
        
        public static string LocalizedString273 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58530), resourceCulture);
            }
        }
        
        public static string LocalizedString283 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63180), resourceCulture);
            }
        }
        
        public static string LocalizedString293 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61978), resourceCulture);
            }
        }
        
        public static string LocalizedString303 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57692), resourceCulture);
            }
        }
        
        public static string LocalizedString313 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61915), resourceCulture);
            }
        }
        
        public static string LocalizedString323 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61852), resourceCulture);
            }
        }
        
        public static string LocalizedString333 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59926), resourceCulture);
            }
        }
        
        public static string LocalizedString343 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62258), resourceCulture);
            }
        }
        
        public static string LocalizedString353 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60525), resourceCulture);
            }
        }
        
        public static string LocalizedString363 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62239), resourceCulture);
            }
        }
        
        public static string LocalizedString373 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62458), resourceCulture);
            }
        }
        
        public static string LocalizedString383 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63239), resourceCulture);
            }
        }
        
        public static string LocalizedString393 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63010), resourceCulture);
            }
        }
        
        public static string LocalizedString403 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62523), resourceCulture);
            }
        }
        
        public static string LocalizedString413 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58548), resourceCulture);
            }
        }
        
        public static string LocalizedString423 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63268), resourceCulture);
            }
        }
        
        public static string LocalizedString433 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60355), resourceCulture);
            }
        }
        
        public static string LocalizedString443 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62565), resourceCulture);
            }
        }
        
        public static string LocalizedString453 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63214), resourceCulture);
            }
        }
        
        public static string LocalizedString463 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58444), resourceCulture);
            }
        }
        
        public static string LocalizedString473 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62533), resourceCulture);
            }
        }
        
        public static string LocalizedString483 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58425), resourceCulture);
            }
        }
        
        public static string LocalizedString493 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61329), resourceCulture);
            }
        }
        
        public static string LocalizedString503 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59903), resourceCulture);
            }
        }
        
        public static string LocalizedString512 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59733), resourceCulture);
            }
        }
    }
}
