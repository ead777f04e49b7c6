namespace SoldeVik.IxdaVan.Tools.Properties {
    internal partial class Resources {
        
        public static string ResourceText013 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æÄ¶", 57449), resourceCulture);
            }
        }
        
        public static string ResourceText023 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æÄ²", 61141), resourceCulture);
            }
        }
        
        public static string ResourceText033 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æÄ³", 59911), resourceCulture);
            }
        }
        
        public static string ResourceText043 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æÄ´", 59139), resourceCulture);
            }
        }
        
        public static string ResourceText053 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāĥ", 62052), resourceCulture);
            }
        }
        
        public static string ResourceText063 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāİ", 58229), resourceCulture);
            }
        }
        
        public static string ResourceText073 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāı", 57655), resourceCulture);
            }
        }
        
        public static string ResourceText083 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāĵ", 61939), resourceCulture);
            }
        }
        
        public static string ResourceText093 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāķ", 59647), resourceCulture);
            }
        }
        
        public static string ResourceText103 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāĸ", 60733), resourceCulture);
            }
        }
        
        public static string ResourceText113 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāľ", 62117), resourceCulture);
            }
        }
        
        public static string ResourceText123 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāį", 57665), resourceCulture);
            }
        }
        
        public static string ResourceText133 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāņ", 61729), resourceCulture);
            }
        }
        
        public static string ResourceText143 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāĩ", 59171), resourceCulture);
            }
        }
        
        public static string ResourceText153 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāŭ", 58506), resourceCulture);
            }
        }
        
        public static string ResourceText163 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāŠ", 63585), resourceCulture);
            }
        }
        
        public static string ResourceText173 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāħ", 60647), resourceCulture);
            }
        }
        
        public static string ResourceText183 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāġ", 62325), resourceCulture);
            }
        }
        
        public static string ResourceText193 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāĶ", 62005), resourceCulture);
            }
        }
        
        public static string ResourceText203 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāķ", 62883), resourceCulture);
            }
        }
        
        public static string ResourceText213 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāė", 59053), resourceCulture);
            }
        }
        
        public static string ResourceText223 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāŏ", 61256), resourceCulture);
            }
        }
        
        public static string ResourceText233 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāş", 57781), resourceCulture);
            }
        }
        
        public static string ResourceText243 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāŭ", 60601), resourceCulture);
            }
        }
        
        public static string ResourceText253 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāŲ", 61426), resourceCulture);
            }
        }
        
        public static string ResourceText263 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāظ", 61608), resourceCulture);
            }
        }
        
        public static string ResourceText273 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāĭ", 63445), resourceCulture);
            }
        }
        
        public static string ResourceText283 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāĦ", 58360), resourceCulture);
            }
        }
        
        public static string ResourceText293 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æā«", 61040), resourceCulture);
            }
        }
        
        public static string ResourceText303 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāĸ", 63123), resourceCulture);
            }
        }
        
        public static string ResourceText313 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāƃ", 58227), resourceCulture);
            }
        }
        
        public static string ResourceText323 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æā«", 60158), resourceCulture);
            }
        }
        
        public static string ResourceText333 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāś", 59254), resourceCulture);
            }
        }
        
        public static string ResourceText343 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāŮ", 57494), resourceCulture);
            }
        }
        
        public static string ResourceText353 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāź", 61272), resourceCulture);
            }
        }
        
        public static string ResourceText363 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāĹ", 62247), resourceCulture);
            }
        }
        
        public static string ResourceText373 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāľ", 59515), resourceCulture);
            }
        }
        
        public static string ResourceText383 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāŋ", 61796), resourceCulture);
            }
        }
        
        public static string ResourceText393 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāÃ", 57421), resourceCulture);
            }
        }
        
        public static string ResourceText403 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāÅ", 60734), resourceCulture);
            }
        }
        
        public static string ResourceText413 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāÈ", 61952), resourceCulture);
            }
        }
        
        public static string ResourceText423 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāÕ", 63283), resourceCulture);
            }
        }
        
        public static string ResourceText433 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāĖ", 63598), resourceCulture);
            }
        }
        
        public static string ResourceText443 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāŉ", 60455), resourceCulture);
            }
        }
        
        public static string ResourceText453 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāŀ", 62904), resourceCulture);
            }
        }
        
        public static string ResourceText463 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāũ", 59511), resourceCulture);
            }
        }
        
        public static string ResourceText473 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāί", 62706), resourceCulture);
            }
        }
        
        public static string ResourceText483 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāφ", 60484), resourceCulture);
            }
        }
        
        public static string ResourceText493 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāŧ", 63154), resourceCulture);
            }
        }
        
        public static string ResourceText503 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāŨ", 57957), resourceCulture);
            }
        }
        
        public static string ResourceText513 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāő", 58030), resourceCulture);
            }
        }
        
        public static string ResourceText523 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāô", 57927), resourceCulture);
            }
        }
        
        public static string ResourceText533 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāŷ", 59966), resourceCulture);
            }
        }
        
        public static string ResourceText543 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāŶ", 61002), resourceCulture);
            }
        }
        
        public static string ResourceText553 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāŹ", 61409), resourceCulture);
            }
        }
        
        public static string ResourceText563 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāý", 61775), resourceCulture);
            }
        }
        
        public static string ResourceText572 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æāû", 63139), resourceCulture);
            }
        }
        
        public static string ResourceText582 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æăģ", 63072), resourceCulture);
            }
        }
        
        public static string ResourceText592 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("æăŨ", 63400), resourceCulture);
            }
        }
    }
}
