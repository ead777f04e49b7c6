namespace Metadata.Standards.FGDC.Properties {
    internal sealed partial class Resources {
        
        internal static string LocalizedString01 {
            get {
                return ResourceLookup.GetString("buy", resourceCulture);
            }
        }
        
        internal static string LocalizedString02 {
            get {
                return ResourceLookup.GetString("buz", resourceCulture);
            }
        }
        
        internal static string LocalizedString03 {
            get {
                return ResourceLookup.GetString("bva", resourceCulture);
            }
        }
        
        internal static string LocalizedString04 {
            get {
                return ResourceLookup.GetString("bvb", resourceCulture);
            }
        }
        
        internal static string LocalizedString05 {
            get {
                return ResourceLookup.GetString("bvc", resourceCulture);
            }
        }
        
        internal static string LocalizedString06 {
            get {
                return ResourceLookup.GetString("bvd", resourceCulture);
            }
        }
        
        internal static string LocalizedString07 {
            get {
                return ResourceLookup.GetString("bve", resourceCulture);
            }
        }
        
        internal static string LocalizedString08 {
            get {
                return ResourceLookup.GetString("bvf", resourceCulture);
            }
        }
        
        internal static string LocalizedString09 {
            get {
                return ResourceLookup.GetString("bvg", resourceCulture);
            }
        }
        
        internal static string LocalizedString10 {
            get {
                return ResourceLookup.GetString("bvh", resourceCulture);
            }
        }
        
        internal static string LocalizedString11 {
            get {
                return ResourceLookup.GetString("bvi", resourceCulture);
            }
        }
        
        internal static string LocalizedString12 {
            get {
                return ResourceLookup.GetString("bvj", resourceCulture);
            }
        }
        
        internal static string LocalizedString13 {
            get {
                return ResourceLookup.GetString("bvk", resourceCulture);
            }
        }
        
        internal static string LocalizedString14 {
            get {
                return ResourceLookup.GetString("bvl", resourceCulture);
            }
        }
        
        internal static string LocalizedString15 {
            get {
                return ResourceLookup.GetString("bvm", resourceCulture);
            }
        }
        
        internal static string LocalizedString16 {
            get {
                return ResourceLookup.GetString("bvn", resourceCulture);
            }
        }
        
        internal static string LocalizedString17 {
            get {
                return ResourceLookup.GetString("bvo", resourceCulture);
            }
        }
        
        internal static string LocalizedString18 {
            get {
                return ResourceLookup.GetString("bvp", resourceCulture);
            }
        }
        
        internal static string LocalizedString19 {
            get {
                return ResourceLookup.GetString("bvq", resourceCulture);
            }
        }
        
        internal static string LocalizedString20 {
            get {
                return ResourceLookup.GetString("bvr", resourceCulture);
            }
        }
        
        internal static string LocalizedString21 {
            get {
                return ResourceLookup.GetString("bvs", resourceCulture);
            }
        }
        
        internal static string LocalizedString22 {
            get {
                return ResourceLookup.GetString("bvt", resourceCulture);
            }
        }
        
        internal static string LocalizedString23 {
            get {
                return ResourceLookup.GetString("bvu", resourceCulture);
            }
        }
        
        internal static string LocalizedString24 {
            get {
                return ResourceLookup.GetString("bvv", resourceCulture);
            }
        }
        
        internal static string LocalizedString25 {
            get {
                return ResourceLookup.GetString("bvw", resourceCulture);
            }
        }
        
        internal static string LocalizedString26 {
            get {
                return ResourceLookup.GetString("bvx", resourceCulture);
            }
        }
        
        internal static string LocalizedString27 {
            get {
                return ResourceLookup.GetString("bvy", resourceCulture);
            }
        }
        
        internal static string LocalizedString28 {
            get {
                return ResourceLookup.GetString("bvz", resourceCulture);
            }
        }
        
        internal static string LocalizedString29 {
            get {
                return ResourceLookup.GetString("bwa", resourceCulture);
            }
        }
        
        internal static string LocalizedString30 {
            get {
                return ResourceLookup.GetString("bwb", resourceCulture);
            }
        }
        
        internal static string LocalizedString31 {
            get {
                return ResourceLookup.GetString("bwc", resourceCulture);
            }
        }
        
        internal static string LocalizedString32 {
            get {
                return ResourceLookup.GetString("bwd", resourceCulture);
            }
        }
        
        internal static string LocalizedString33 {
            get {
                return ResourceLookup.GetString("bwe", resourceCulture);
            }
        }
        
        internal static string LocalizedString34 {
            get {
                return ResourceLookup.GetString("bwf", resourceCulture);
            }
        }
        
        internal static string LocalizedString35 {
            get {
                return ResourceLookup.GetString("bwg", resourceCulture);
            }
        }
        
        internal static string LocalizedString36 {
            get {
                return ResourceLookup.GetString("bwh", resourceCulture);
            }
        }
        
        internal static string LocalizedString37 {
            get {
                return ResourceLookup.GetString("bwi", resourceCulture);
            }
        }
        
        internal static string LocalizedString38 {
            get {
                return ResourceLookup.GetString("bwj", resourceCulture);
            }
        }
        
        internal static string LocalizedString39 {
            get {
                return ResourceLookup.GetString("bwk", resourceCulture);
            }
        }
        
        internal static string LocalizedString40 {
            get {
                return ResourceLookup.GetString("bwl", resourceCulture);
            }
        }
        
        internal static string LocalizedString41 {
            get {
                return ResourceLookup.GetString("bwm", resourceCulture);
            }
        }
        
        internal static string LocalizedString42 {
            get {
                return ResourceLookup.GetString("bwn", resourceCulture);
            }
        }
        
        internal static string LocalizedString43 {
            get {
                return ResourceLookup.GetString("bwo", resourceCulture);
            }
        }
        
        internal static string LocalizedString44 {
            get {
                return ResourceLookup.GetString("bwp", resourceCulture);
            }
        }
        
        internal static string LocalizedString45 {
            get {
                return ResourceLookup.GetString("bwq", resourceCulture);
            }
        }
        
        internal static string LocalizedString46 {
            get {
                return ResourceLookup.GetString("bwr", resourceCulture);
            }
        }
        
        internal static string LocalizedString47 {
            get {
                return ResourceLookup.GetString("bws", resourceCulture);
            }
        }
        
        internal static string LocalizedString48 {
            get {
                return ResourceLookup.GetString("bwt", resourceCulture);
            }
        }
        
        internal static string LocalizedString49 {
            get {
                return ResourceLookup.GetString("bwu", resourceCulture);
            }
        }
        
        internal static string LocalizedString50 {
            get {
                return ResourceLookup.GetString("bwv", resourceCulture);
            }
        }
        
        internal static string LocalizedString51 {
            get {
                return ResourceLookup.GetString("bww", resourceCulture);
            }
        }
        
        internal static string LocalizedString52 {
            get {
                return ResourceLookup.GetString("bwx", resourceCulture);
            }
        }
        
        internal static string LocalizedString53 {
            get {
                return ResourceLookup.GetString("bwy", resourceCulture);
            }
        }
        
        internal static string LocalizedString54 {
            get {
                return ResourceLookup.GetString("bwz", resourceCulture);
            }
        }
        
        internal static string LocalizedString55 {
            get {
                return ResourceLookup.GetString("bxa", resourceCulture);
            }
        }
        
        internal static string LocalizedString56 {
            get {
                return ResourceLookup.GetString("bxb", resourceCulture);
            }
        }
        
        internal static string LocalizedString57 {
            get {
                return ResourceLookup.GetString("bxc", resourceCulture);
            }
        }
        
        internal static string LocalizedString58 {
            get {
                return ResourceLookup.GetString("bxd", resourceCulture);
            }
        }
        
        internal static string LocalizedString59 {
            get {
                return ResourceLookup.GetString("bxe", resourceCulture);
            }
        }
    }
}
