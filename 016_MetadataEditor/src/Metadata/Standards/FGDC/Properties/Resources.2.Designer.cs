namespace Metadata.Standards.FGDC.Properties {
    internal sealed partial class Resources {
        internal static string LocalizedText59397 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 59397), resourceCulture);
            }
        }
        
        internal static string LocalizedText57745 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 57745), resourceCulture);
            }
        }
        
        internal static string LocalizedText60348 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 60348), resourceCulture);
            }
        }
        
        internal static string LocalizedText59649 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 59649), resourceCulture);
            }
        }
        
        internal static string LocalizedText59819 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 59819), resourceCulture);
            }
        }
        
        internal static string LocalizedText59712 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 59712), resourceCulture);
            }
        }
        
        internal static string LocalizedText57392 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 57392), resourceCulture);
            }
        }
        
        internal static string LocalizedText61301 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 61301), resourceCulture);
            }
        }
        
        internal static string LocalizedText62697 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 62697), resourceCulture);
            }
        }
        
        internal static string LocalizedText62824 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 62824), resourceCulture);
            }
        }
        
        internal static string LocalizedText62294 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 62294), resourceCulture);
            }
        }
        
        internal static string LocalizedText57912 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 57912), resourceCulture);
            }
        }
        
        internal static string LocalizedText57512 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 57512), resourceCulture);
            }
        }
        
        internal static string LocalizedText63015 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 63015), resourceCulture);
            }
        }
        
        internal static string LocalizedText58789 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 58789), resourceCulture);
            }
        }
        
        internal static string LocalizedText62930 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 62930), resourceCulture);
            }
        }
        
        internal static string LocalizedText60391 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 60391), resourceCulture);
            }
        }
        
        internal static string LocalizedText59266 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 59266), resourceCulture);
            }
        }
        
        internal static string LocalizedText58127 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 58127), resourceCulture);
            }
        }
        
        internal static string LocalizedText58154 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 58154), resourceCulture);
            }
        }
        
        internal static string LocalizedText59717 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 59717), resourceCulture);
            }
        }
        
        internal static string LocalizedText60383 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 60383), resourceCulture);
            }
        }
        
        internal static string LocalizedText59703 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 59703), resourceCulture);
            }
        }
        
        internal static string LocalizedText60910 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 60910), resourceCulture);
            }
        }
        
        internal static string LocalizedText59302 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 59302), resourceCulture);
            }
        }
        
        internal static string LocalizedText57782 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 57782), resourceCulture);
            }
        }
        
        internal static string LocalizedText58416 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 58416), resourceCulture);
            }
        }
        
        internal static string LocalizedText59025 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 59025), resourceCulture);
            }
        }
        
        internal static string LocalizedText60154 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 60154), resourceCulture);
            }
        }
        
        internal static string LocalizedText62162 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 62162), resourceCulture);
            }
        }
        
        internal static string LocalizedText58467 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 58467), resourceCulture);
            }
        }
        
        internal static string LocalizedText58223 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 58223), resourceCulture);
            }
        }
        
        internal static string LocalizedText62790 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 62790), resourceCulture);
            }
        }
        
        internal static string LocalizedText63717 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 63717), resourceCulture);
            }
        }
        
        internal static string LocalizedText59379 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 59379), resourceCulture);
            }
        }
        
        internal static string LocalizedText63641 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 63641), resourceCulture);
            }
        }
        
        internal static string LocalizedText61511 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 61511), resourceCulture);
            }
        }
        
        internal static string LocalizedText62812 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 62812), resourceCulture);
            }
        }
        
        internal static string LocalizedText61818 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 61818), resourceCulture);
            }
        }
        
        internal static string LocalizedText63370 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 63370), resourceCulture);
            }
        }
        
        internal static string LocalizedText60806 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 60806), resourceCulture);
            }
        }
        
        internal static string LocalizedText61746 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 61746), resourceCulture);
            }
        }
        
        internal static string LocalizedText58376 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 58376), resourceCulture);
            }
        }
        
        internal static string LocalizedText57467 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 57467), resourceCulture);
            }
        }
        
        internal static string LocalizedText57487 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 57487), resourceCulture);
            }
        }
        
        internal static string LocalizedText58184 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 58184), resourceCulture);
            }
        }
        
        internal static string LocalizedText57821 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 57821), resourceCulture);
            }
        }
        
        internal static string LocalizedText59217 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 59217), resourceCulture);
            }
        }
        
        internal static string LocalizedText58643 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 58643), resourceCulture);
            }
        }
        
        internal static string LocalizedText57875 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 57875), resourceCulture);
            }
        }
        
        internal static string LocalizedText63269 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 63269), resourceCulture);
            }
        }
        
        internal static string LocalizedText60376 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 60376), resourceCulture);
            }
        }
        
        internal static string LocalizedText62624 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 62624), resourceCulture);
            }
        }
        
        internal static string LocalizedText63716 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 63716), resourceCulture);
            }
        }
        
        internal static string LocalizedText58119 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 58119), resourceCulture);
            }
        }
        
        internal static string LocalizedText62757 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 62757), resourceCulture);
            }
        }
        
        internal static string LocalizedText61784 {
            get {
                return ResourceLookup.GetString(global::IxdaVan.StringLookup.Decode("", 61784), resourceCulture);
            }
        }
    }
}
