namespace SoldeVik.IxdaVan.Tools.Properties {
    internal partial class Resources {

        public static string LocalizedText0113 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58799), resourceCulture);
            }
        }

        public static string LocalizedText0213 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62943), resourceCulture);
            }
        }

        public static string LocalizedText0313 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59051), resourceCulture);
            }
        }

        public static string LocalizedText0413 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58590), resourceCulture);
            }
        }

        public static string LocalizedText0513 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59198), resourceCulture);
            }
        }

        public static string LocalizedText0613 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61625), resourceCulture);
            }
        }

        public static string LocalizedText0713 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58141), resourceCulture);
            }
        }

        public static string LocalizedText0813 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59641), resourceCulture);
            }
        }

        public static string LocalizedText0913 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58825), resourceCulture);
            }
        }

        public static string LocalizedText1013 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62209), resourceCulture);
            }
        }

        public static string LocalizedText1113 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59855), resourceCulture);
            }
        }

        public static string LocalizedText1213 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62824), resourceCulture);
            }
        }

        public static string LocalizedText1313 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58184), resourceCulture);
            }
        }

        public static string LocalizedText1413 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61070), resourceCulture);
            }
        }

        public static string LocalizedText1513 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57841), resourceCulture);
            }
        }

        public static string LocalizedText1613 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58225), resourceCulture);
            }
        }

        public static string LocalizedText1713 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63510), resourceCulture);
            }
        }

        public static string LocalizedText1813 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61157), resourceCulture);
            }
        }

        public static string LocalizedText1913 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58508), resourceCulture);
            }
        }

        public static string LocalizedText2013 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58046), resourceCulture);
            }
        }

        public static string LocalizedText2113 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59785), resourceCulture);
            }
        }

        public static string LocalizedText2213 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60951), resourceCulture);
            }
        }

        public static string LocalizedText2313 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61818), resourceCulture);
            }
        }

        public static string LocalizedText2413 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58330), resourceCulture);
            }
        }

        public static string LocalizedText2513 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62291), resourceCulture);
            }
        }

        public static string LocalizedText2613 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59305), resourceCulture);
            }
        }

        public static string LocalizedText2713 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60629), resourceCulture);
            }
        }

        public static string LocalizedText2813 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63603), resourceCulture);
            }
        }

        public static string LocalizedText2913 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62464), resourceCulture);
            }
        }

        public static string LocalizedText3013 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60552), resourceCulture);
            }
        }

        public static string LocalizedText3113 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63205), resourceCulture);
            }
        }

        public static string LocalizedText3213 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60813), resourceCulture);
            }
        }

        public static string LocalizedText3313 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63160), resourceCulture);
            }
        }

        public static string LocalizedText3413 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59223), resourceCulture);
            }
        }

        public static string LocalizedText3513 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59323), resourceCulture);
            }
        }

        public static string LocalizedText3613 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59352), resourceCulture);
            }
        }

        public static string LocalizedText3713 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62689), resourceCulture);
            }
        }

        public static string LocalizedText3813 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63396), resourceCulture);
            }
        }

        public static string LocalizedText3913 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60049), resourceCulture);
            }
        }

        public static string LocalizedText4013 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62570), resourceCulture);
            }
        }

        public static string LocalizedText4113 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62970), resourceCulture);
            }
        }

        public static string LocalizedText4213 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62135), resourceCulture);
            }
        }

        public static string LocalizedText4313 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59269), resourceCulture);
            }
        }

        public static string LocalizedText4413 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63234), resourceCulture);
            }
        }

        public static string LocalizedText4513 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62678), resourceCulture);
            }
        }

        public static string LocalizedText4613 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61804), resourceCulture);
            }
        }

        public static string LocalizedText4713 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60220), resourceCulture);
            }
        }

        public static string LocalizedText4812 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58795), resourceCulture);
            }
        }

        public static string LocalizedText4911 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57603), resourceCulture);
            }
        }

        public static string LocalizedText509 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62078), resourceCulture);
            }
        }

        public static string LocalizedText518 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58988), resourceCulture);
            }
        }

        public static string LocalizedText527 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59306), resourceCulture);
            }
        }

        public static string LocalizedText537 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61032), resourceCulture);
            }
        }
    }
}
