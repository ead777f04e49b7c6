namespace MetadataEditor.UI.Properties {
    internal partial class Resources {
        
        internal static string LocalizedMessage01 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 59437), aixe);
            }
        }
        
        internal static string LocalizedMessage02 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 60490), aixe);
            }
        }
        
        internal static string LocalizedMessage03 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 60877), aixe);
            }
        }
        
        internal static string LocalizedMessage04 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 62392), aixe);
            }
        }
        
        internal static string LocalizedMessage05 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 60411), aixe);
            }
        }
        
        internal static string LocalizedMessage06 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 63239), aixe);
            }
        }
        
        internal static string LocalizedMessage07 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 58784), aixe);
            }
        }
        
        internal static string LocalizedMessage08 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 60841), aixe);
            }
        }
        
        internal static string LocalizedMessage09 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 58790), aixe);
            }
        }
        
        internal static string LocalizedMessage10 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 59330), aixe);
            }
        }
        
        internal static string LocalizedMessage11 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 63432), aixe);
            }
        }
        
        internal static string LocalizedMessage12 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 62852), aixe);
            }
        }
        
        internal static string LocalizedMessage13 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 61906), aixe);
            }
        }
        
        internal static string LocalizedMessage14 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 62823), aixe);
            }
        }
        
        internal static string LocalizedMessage15 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 59769), aixe);
            }
        }
        
        internal static string LocalizedMessage16 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 62682), aixe);
            }
        }
        
        internal static string LocalizedMessage17 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 63510), aixe);
            }
        }
        
        internal static string LocalizedMessage18 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 63464), aixe);
            }
        }
        
        internal static string LocalizedMessage19 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 57703), aixe);
            }
        }
        
        internal static string LocalizedMessage20 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 57396), aixe);
            }
        }
        
        internal static string LocalizedMessage21 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 63263), aixe);
            }
        }
        
        internal static string LocalizedMessage22 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 60826), aixe);
            }
        }
        
        internal static string LocalizedMessage23 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 63527), aixe);
            }
        }
        
        internal static string LocalizedMessage24 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 58219), aixe);
            }
        }
        
        internal static string LocalizedMessage25 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 61820), aixe);
            }
        }
        
        internal static string LocalizedMessage26 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 62276), aixe);
            }
        }
        
        internal static string LocalizedMessage27 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 60960), aixe);
            }
        }
        
        internal static string LocalizedMessage28 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 57583), aixe);
            }
        }
        
        internal static string LocalizedMessage29 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 60040), aixe);
            }
        }
        
        internal static string LocalizedMessage30 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 59748), aixe);
            }
        }
        
        internal static string LocalizedMessage31 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 57873), aixe);
            }
        }
        
        internal static string LocalizedMessage32 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 60955), aixe);
            }
        }
        
        internal static string LocalizedMessage33 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 63125), aixe);
            }
        }
        
        internal static string LocalizedMessage34 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 59406), aixe);
            }
        }
        
        internal static string LocalizedMessage35 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 60997), aixe);
            }
        }
        
        internal static string LocalizedMessage36 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 58418), aixe);
            }
        }
        
        internal static string LocalizedMessage37 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 63510), aixe);
            }
        }
        
        internal static string LocalizedMessage38 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 57972), aixe);
            }
        }
        
        internal static string LocalizedMessage39 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 63420), aixe);
            }
        }
        
        internal static string LocalizedMessage40 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 62958), aixe);
            }
        }
        
        internal static string LocalizedMessage41 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 57502), aixe);
            }
        }
        
        internal static string LocalizedMessage42 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 59951), aixe);
            }
        }
        
        internal static string LocalizedMessage43 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 57836), aixe);
            }
        }
        
        internal static string LocalizedMessage44 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 57899), aixe);
            }
        }
        
        internal static string LocalizedMessage45 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 62585), aixe);
            }
        }
        
        internal static string LocalizedMessage46 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 61633), aixe);
            }
        }
        
        internal static string LocalizedMessage47 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 59405), aixe);
            }
        }
        
        internal static string LocalizedMessage48 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 58916), aixe);
            }
        }
        
        internal static string LocalizedMessage49 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 58470), aixe);
            }
        }
        
        internal static string LocalizedMessage50 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 59775), aixe);
            }
        }
        
        internal static string LocalizedMessage51 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 60943), aixe);
            }
        }
        
        internal static string LocalizedMessage52 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 57504), aixe);
            }
        }
        
        internal static string LocalizedMessage53 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 61036), aixe);
            }
        }
        
        internal static string LocalizedMessage54 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 63612), aixe);
            }
        }
        
        internal static string LocalizedMessage55 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 61564), aixe);
            }
        }
        
        internal static string LocalizedMessage56 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 62353), aixe);
            }
        }
    }
}
