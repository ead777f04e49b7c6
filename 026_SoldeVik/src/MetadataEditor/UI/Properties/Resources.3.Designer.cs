namespace MetadataEditor.UI.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class Resources {
        
        internal static string LocalizedText59505 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 59505), aixe);
            }
        }
        
        
        internal static string LocalizedText60367 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 60367), aixe);
            }
        }
        
        
        internal static string LocalizedText62588 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 62588), aixe);
            }
        }
        
        
        internal static string LocalizedText61847 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 61847), aixe);
            }
        }
        
        
        internal static string LocalizedText58950 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 58950), aixe);
            }
        }
        
        
        internal static string LocalizedText61172 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 61172), aixe);
            }
        }
        
        
        internal static string LocalizedText62727 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 62727), aixe);
            }
        }
        
        
        internal static string LocalizedText59598 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 59598), aixe);
            }
        }
        
        
        internal static string LocalizedText57727 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 57727), aixe);
            }
        }
        
        
        internal static string LocalizedText61103 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 61103), aixe);
            }
        }
        
        
        internal static string LocalizedText58606 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 58606), aixe);
            }
        }
        
        
        internal static string LocalizedText60934 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 60934), aixe);
            }
        }
        
        
        internal static string LocalizedText62092 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 62092), aixe);
            }
        }
        
        
        internal static string LocalizedText59883 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 59883), aixe);
            }
        }
        
        
        internal static string LocalizedText60761 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 60761), aixe);
            }
        }
        
        
        internal static string LocalizedText58086 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 58086), aixe);
            }
        }
        
        
        internal static string LocalizedText61908 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 61908), aixe);
            }
        }
        
        
        internal static string LocalizedText61063 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 61063), aixe);
            }
        }
        
        
        internal static string LocalizedText61737 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 61737), aixe);
            }
        }
        
        
        internal static string LocalizedText58032 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 58032), aixe);
            }
        }
        
        
        internal static string LocalizedText58670 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 58670), aixe);
            }
        }
        
        
        internal static string LocalizedText59480 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 59480), aixe);
            }
        }
        
        
        internal static string LocalizedText57921 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 57921), aixe);
            }
        }
        
        
        internal static string LocalizedText59985 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 59985), aixe);
            }
        }
        
        
        internal static string LocalizedText63089 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 63089), aixe);
            }
        }
        
        
        internal static string LocalizedText60007 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 60007), aixe);
            }
        }
        
        
        internal static string LocalizedText61879 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 61879), aixe);
            }
        }
        
        
        internal static string LocalizedText62785 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 62785), aixe);
            }
        }
        
        
        internal static string LocalizedText60706 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 60706), aixe);
            }
        }
        
        
        internal static string LocalizedText60582 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 60582), aixe);
            }
        }
        
        
        internal static string LocalizedText59019 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 59019), aixe);
            }
        }
        
        
        internal static string LocalizedText60159 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 60159), aixe);
            }
        }
        
        
        internal static string LocalizedText60295 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 60295), aixe);
            }
        }
        
        
        internal static string LocalizedText60542 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 60542), aixe);
            }
        }
        
        
        internal static string LocalizedText57800 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 57800), aixe);
            }
        }
        
        
        internal static string LocalizedText60662 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 60662), aixe);
            }
        }
        
        
        internal static string LocalizedText62704 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 62704), aixe);
            }
        }
        
        
        internal static string LocalizedText61041 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 61041), aixe);
            }
        }
        
        
        internal static string LocalizedText62171 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 62171), aixe);
            }
        }
        
        
        internal static string LocalizedText58449 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 58449), aixe);
            }
        }
        
        
        internal static string LocalizedText61479 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 61479), aixe);
            }
        }
        
        
        internal static string LocalizedText61717 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 61717), aixe);
            }
        }
        
        
        internal static string LocalizedText58288 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 58288), aixe);
            }
        }
        
        
        internal static string LocalizedText63039 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 63039), aixe);
            }
        }
        
        
        internal static string LocalizedText58202 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 58202), aixe);
            }
        }
        
        
        internal static string LocalizedText60331 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 60331), aixe);
            }
        }
        
        
        internal static string LocalizedText62017 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 62017), aixe);
            }
        }
        
        
        internal static string LocalizedText61001 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 61001), aixe);
            }
        }
        
        
        internal static string LocalizedText60411 {
            get {
                return Manager.GetString(IxdaVan.StringLookup.Decrypt("", 60411), aixe);
            }
        }
    }
}
