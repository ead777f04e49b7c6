namespace Metadata.Standards.FGDC.Properties {
    using IxdaVan;
    
    
    internal sealed partial class Resources {
        
		internal static string LocalizedText014 {
			get {
                return Resources.ResourceLookup.GetString(StringLookup.bkk("", 60291), resourceCulture);
            }
		}

		internal static string LocalizedText024 {
			get {
                return Resources.ResourceLookup.GetString(StringLookup.bkk("", 61390), resourceCulture);
            }
		}

		internal static string LocalizedText034 {
			get {
                return Resources.ResourceLookup.GetString(StringLookup.bkk("", 60046), resourceCulture);
            }
		}

		internal static string LocalizedText044 {
			get {
                return Resources.ResourceLookup.GetString(StringLookup.bkk("", 61224), resourceCulture);
            }
		}

		internal static string LocalizedText054 {
			get {
                return Resources.ResourceLookup.GetString(StringLookup.bkk("", 59978), resourceCulture);
            }
		}

		internal static string LocalizedText064 {
			get {
                return Resources.ResourceLookup.GetString(StringLookup.bkk("", 59610), resourceCulture);
            }
		}

		internal static string LocalizedText074 {
			get {
                return Resources.ResourceLookup.GetString(StringLookup.bkk("", 58857), resourceCulture);
            }
		}

		internal static string LocalizedText084 {
			get {
                return Resources.ResourceLookup.GetString(StringLookup.bkk("", 59168), resourceCulture);
            }
		}

		internal static string LocalizedText094 {
			get {
                return Resources.ResourceLookup.GetString(StringLookup.bkk("", 63105), resourceCulture);
            }
		}

		internal static string LocalizedText104 {
			get {
                return Resources.ResourceLookup.GetString(StringLookup.bkk("", 58833), resourceCulture);
            }
		}

		internal static string LocalizedText114 {
			get {
                return Resources.ResourceLookup.GetString(StringLookup.bkk("", 58305), resourceCulture);
            }
		}

		internal static string LocalizedText124 {
			get {
                return Resources.ResourceLookup.GetString(StringLookup.bkk("", 62143), resourceCulture);
            }
		}

		internal static string LocalizedText134 {
			get {
                return Resources.ResourceLookup.GetString(StringLookup.bkk("", 60319), resourceCulture);
            }
		}

		internal static string LocalizedText144 {
			get {
                return Resources.ResourceLookup.GetString(StringLookup.bkk("", 63718), resourceCulture);
            }
		}
    }
}
