namespace Metadata.Standards.FGDC.Properties {
    internal sealed partial class Resources {
        
        internal static string LocalizedText012 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bst", 63181), resourceCulture);
            }
        }
        
        internal static string LocalizedText022 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("brd", 57690), resourceCulture);
            }
        }
        
        internal static string LocalizedText032 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bsh", 59381), resourceCulture);
            }
        }
        
        internal static string LocalizedText042 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bte", 58640), resourceCulture);
            }
        }
        
        internal static string LocalizedText052 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bvj", 62110), resourceCulture);
            }
        }
        
        internal static string LocalizedText062 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bvl", 58491), resourceCulture);
            }
        }
        
        internal static string LocalizedText072 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bvh", 57878), resourceCulture);
            }
        }
        
        internal static string LocalizedText082 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bsf", 61701), resourceCulture);
            }
        }
        
        internal static string LocalizedText092 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bsj", 61415), resourceCulture);
            }
        }
        
        internal static string LocalizedText102 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bsh", 58865), resourceCulture);
            }
        }
        
        internal static string LocalizedText112 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("brk", 57538), resourceCulture);
            }
        }
        
        internal static string LocalizedText122 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("brn", 60979), resourceCulture);
            }
        }
        
        internal static string LocalizedText132 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bso", 58891), resourceCulture);
            }
        }
        
        internal static string LocalizedText142 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bsm", 58762), resourceCulture);
            }
        }
        
        internal static string LocalizedText152 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bsp", 61322), resourceCulture);
            }
        }
        
        internal static string LocalizedText162 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("brb", 61190), resourceCulture);
            }
        }
        
        internal static string LocalizedText172 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("brb", 58500), resourceCulture);
            }
        }
        
        internal static string LocalizedText182 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bqf", 61090), resourceCulture);
            }
        }
        
        internal static string LocalizedText192 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bqi", 61713), resourceCulture);
            }
        }
        
        internal static string LocalizedText202 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bqi", 59351), resourceCulture);
            }
        }
        
        internal static string LocalizedText212 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bql", 59579), resourceCulture);
            }
        }
        
        internal static string LocalizedText222 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bqe", 60766), resourceCulture);
            }
        }
        
        internal static string LocalizedText232 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bqj", 58461), resourceCulture);
            }
        }
        
        internal static string LocalizedText242 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bqs", 63703), resourceCulture);
            }
        }

        internal static string LocalizedText252 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bqe", 62942), resourceCulture);
            }
        }
        
        internal static string LocalizedText262 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bqn", 57726), resourceCulture);
            }
        }
        
        internal static string LocalizedText272 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bqe", 59622), resourceCulture);
            }
        }
        
        internal static string LocalizedText282 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("buz", 62636), resourceCulture);
            }
        }
        
        internal static string LocalizedText292 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bvc", 61834), resourceCulture);
            }
        }
        
        internal static string LocalizedText302 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bvb", 59341), resourceCulture);
            }
        }
        
        internal static string LocalizedText312 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bvh", 62816), resourceCulture);
            }
        }
        
        internal static string LocalizedText322 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bva", 62941), resourceCulture);
            }
        }
        
        internal static string LocalizedText332 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bvi", 60365), resourceCulture);
            }
        }
        
        internal static string LocalizedText342 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bui", 59200), resourceCulture);
            }
        }
        
        internal static string LocalizedText352 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("buh", 62073), resourceCulture);
            }
        }
        
        internal static string LocalizedText362 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("buk", 62465), resourceCulture);
            }
        }
        
        internal static string LocalizedText372 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("buk", 59781), resourceCulture);
            }
        }
        
        internal static string LocalizedText382 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("buj", 62074), resourceCulture);
            }
        }
        
        internal static string LocalizedText392 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bun", 62439), resourceCulture);
            }
        }
        
        internal static string LocalizedText402 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bum", 60599), resourceCulture);
            }
        }
        
        internal static string LocalizedText412 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("buo", 57841), resourceCulture);
            }
        }
        
        internal static string LocalizedText422 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bup", 59509), resourceCulture);
            }
        }
        
        internal static string LocalizedText432 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("buq", 59814), resourceCulture);
            }
        }
        
        internal static string LocalizedText442 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("buw", 63062), resourceCulture);
            }
        }
        
        internal static string LocalizedText452 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("bux", 57627), resourceCulture);
            }
        }
        
        internal static string LocalizedText462 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("buc", 61980), resourceCulture);
            }
        }
        
        internal static string LocalizedText472 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("buy", 63494), resourceCulture);
            }
        }
        
        internal static string LocalizedText482 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("buq", 62855), resourceCulture);
            }
        }
        
        internal static string LocalizedText492 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("ubp", 59290), resourceCulture);
            }
        }
        
        internal static string LocalizedText502 {
            get {
                return ResourceLookup.GetString(IxdaVan.StringLookup.bkk("ubr", 62928), resourceCulture);
            }
        }
    }
}
