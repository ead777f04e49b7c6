namespace SoldeVik.IxdaVan.Tools.Properties {
    internal partial class Resources {

        public static string LocalizedText016
        {
            get
            {
                return ResourceManager.GetString("aprc", resourceCulture);
            }
        }
        
        public static string LocalizedText026
        {
            get
            {
                return ResourceManager.GetString("aprd", resourceCulture);
            }
        }
        
        public static string LocalizedText036
        {
            get
            {
                return ResourceManager.GetString("apre", resourceCulture);
            }
        }
        
        public static string LocalizedText046
        {
            get
            {
                return ResourceManager.GetString("aprf", resourceCulture);
            }
        }
        
        public static string LocalizedText056
        {
            get
            {
                return ResourceManager.GetString("aprg", resourceCulture);
            }
        }
        
        public static string LocalizedText066
        {
            get
            {
                return ResourceManager.GetString("aprh", resourceCulture);
            }
        }
        
        public static string LocalizedText076
        {
            get
            {
                return ResourceManager.GetString("apri", resourceCulture);
            }
        }
        
        public static string LocalizedText086
        {
            get
            {
                return ResourceManager.GetString("aprj", resourceCulture);
            }
        }
        
        public static string LocalizedText096
        {
            get
            {
                return ResourceManager.GetString("aprk", resourceCulture);
            }
        }
        
        public static string LocalizedText106
        {
            get
            {
                return ResourceManager.GetString("aprl", resourceCulture);
            }
        }
        
        public static string LocalizedText116
        {
            get
            {
                return ResourceManager.GetString("aprm", resourceCulture);
            }
        }
        
        public static string LocalizedText126
        {
            get
            {
                return ResourceManager.GetString("aprn", resourceCulture);
            }
        }
        
        public static string LocalizedText136
        {
            get
            {
                return ResourceManager.GetString("apro", resourceCulture);
            }
        }
        
        public static string LocalizedText146
        {
            get
            {
                return ResourceManager.GetString("aprp", resourceCulture);
            }
        }
        
        public static string LocalizedText156
        {
            get
            {
                return ResourceManager.GetString("aprq", resourceCulture);
            }
        }
        
        public static string LocalizedText166
        {
            get
            {
                return ResourceManager.GetString("aprr", resourceCulture);
            }
        }
        
        public static string LocalizedText176
        {
            get
            {
                return ResourceManager.GetString("aprs", resourceCulture);
            }
        }
        
        public static string LocalizedText186
        {
            get
            {
                return ResourceManager.GetString("aprt", resourceCulture);
            }
        }
        
        public static string LocalizedText196
        {
            get
            {
                return ResourceManager.GetString("apru", resourceCulture);
            }
        }
        
        public static string LocalizedText206
        {
            get
            {
                return ResourceManager.GetString("aprv", resourceCulture);
            }
        }
        
        public static string LocalizedText216
        {
            get
            {
                return ResourceManager.GetString("aprw", resourceCulture);
            }
        }
        
        public static string LocalizedText226
        {
            get
            {
                return ResourceManager.GetString("aprx", resourceCulture);
            }
        }
        
        public static string LocalizedText236
        {
            get
            {
                return ResourceManager.GetString("apry", resourceCulture);
            }
        }
        
        public static string LocalizedText246
        {
            get
            {
                return ResourceManager.GetString("aprz", resourceCulture);
            }
        }
        
        public static string LocalizedText256
        {
            get
            {
                return ResourceManager.GetString("apsa", resourceCulture);
            }
        }
        
        public static string LocalizedText266
        {
            get
            {
                return ResourceManager.GetString("apsb", resourceCulture);
            }
        }
        
        public static string LocalizedText276
        {
            get
            {
                return ResourceManager.GetString("apsc", resourceCulture);
            }
        }
        
        public static string LocalizedText286
        {
            get
            {
                return ResourceManager.GetString("apsd", resourceCulture);
            }
        }
        
        public static string LocalizedText296
        {
            get
            {
                return ResourceManager.GetString("apse", resourceCulture);
            }
        }
        
        public static string LocalizedText306
        {
            get
            {
                return ResourceManager.GetString("apsf", resourceCulture);
            }
        }
        
        public static string LocalizedText316
        {
            get
            {
                return ResourceManager.GetString("apsg", resourceCulture);
            }
        }
        
        public static string LocalizedText326
        {
            get
            {
                return ResourceManager.GetString("apsh", resourceCulture);
            }
        }
        
        public static string LocalizedText336
        {
            get
            {
                return ResourceManager.GetString("apsi", resourceCulture);
            }
        }
        
        public static string LocalizedText346
        {
            get
            {
                return ResourceManager.GetString("apsj", resourceCulture);
            }
        }
        
        public static string LocalizedText356
        {
            get
            {
                return ResourceManager.GetString("apsk", resourceCulture);
            }
        }
        
        public static string LocalizedText366
        {
            get
            {
                return ResourceManager.GetString("apsl", resourceCulture);
            }
        }
        
        public static string LocalizedText376
        {
            get
            {
                return ResourceManager.GetString("apsm", resourceCulture);
            }
        }
        
        public static string LocalizedText386
        {
            get
            {
                return ResourceManager.GetString("apsn", resourceCulture);
            }
        }
        
        public static string LocalizedText396
        {
            get
            {
                return ResourceManager.GetString("apso", resourceCulture);
            }
        }
        
        public static string LocalizedText406
        {
            get
            {
                return ResourceManager.GetString("apsp", resourceCulture);
            }
        }
        
        public static string LocalizedText416
        {
            get
            {
                return ResourceManager.GetString("apsq", resourceCulture);
            }
        }
        
        public static string LocalizedText426
        {
            get
            {
                return ResourceManager.GetString("apsr", resourceCulture);
            }
        }
        
        public static string LocalizedText436
        {
            get
            {
                return ResourceManager.GetString("apss", resourceCulture);
            }
        }
        
        public static string LocalizedText446
        {
            get
            {
                return ResourceManager.GetString("apst", resourceCulture);
            }
        }
        
        public static string LocalizedText456
        {
            get
            {
                return ResourceManager.GetString("apsu", resourceCulture);
            }
        }
        
        public static string LocalizedText466
        {
            get
            {
                return ResourceManager.GetString("apsv", resourceCulture);
            }
        }
        
        public static string LocalizedText476
        {
            get
            {
                return ResourceManager.GetString("apsw", resourceCulture);
            }
        }
        
        public static string LocalizedText485
        {
            get
            {
                return ResourceManager.GetString("apsx", resourceCulture);
            }
        }
        
        public static string LocalizedText494
        {
            get
            {
                return ResourceManager.GetString("apsy", resourceCulture);
            }
        }
        
        public static string LocalizedText504
        {
            get
            {
                return ResourceManager.GetString("apsz", resourceCulture);
            }
        }
        
        public static string LocalizedText514
        {
            get
            {
                return ResourceManager.GetString("apta", resourceCulture);
            }
        }
        
        public static string LocalizedText524
        {
            get
            {
                return ResourceManager.GetString("aptb", resourceCulture);
            }
        }
        
        public static string LocalizedText534
        {
            get
            {
                return ResourceManager.GetString("aptc", resourceCulture);
            }
        }
        
        public static string LocalizedText544
        {
            get
            {
                return ResourceManager.GetString("aptd", resourceCulture);
            }
        }
    }
}
