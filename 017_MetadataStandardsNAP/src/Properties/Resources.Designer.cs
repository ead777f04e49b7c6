namespace Metadata.Standards.NAP.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.: the topic category names.
    /// </summary>
    internal sealed class Resources {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceStore {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Metadata.Standards.NAP.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string bt {
            get {
                return ResourceStore.GetString("bt", resourceCulture);
            }
        }

        internal static string bu {
            get {
                return ResourceStore.GetString("bu", resourceCulture);
            }
        }

        internal static string cy {
            get {
                return ResourceStore.GetString("cy", resourceCulture);
            }
        }

        internal static string dtcc {
            get {
                return ResourceStore.GetString("dtcc", resourceCulture);
            }
        }

        internal static string el {
            get {
                return ResourceStore.GetString("el", resourceCulture);
            }
        }

        internal static string ev {
            get {
                return ResourceStore.GetString("ev", resourceCulture);
            }
        }

        internal static string ey {
            get {
                return ResourceStore.GetString("ey", resourceCulture);
            }
        }

        internal static string fm {
            get {
                return ResourceStore.GetString("fm", resourceCulture);
            }
        }

        internal static string gl {
            get {
                return ResourceStore.GetString("gl", resourceCulture);
            }
        }

        internal static string ht {
            get {
                return ResourceStore.GetString("ht", resourceCulture);
            }
        }

        internal static string im {
            get {
                return ResourceStore.GetString("im", resourceCulture);
            }
        }

        internal static string im1 {
            get {
                return ResourceStore.GetString("im1", resourceCulture);
            }
        }

        internal static string ln {
            get {
                return ResourceStore.GetString("ln", resourceCulture);
            }
        }

        internal static string ln1 {
            get {
                return ResourceStore.GetString("ln1", resourceCulture);
            }
        }

        internal static string oa {
            get {
                return ResourceStore.GetString("oa", resourceCulture);
            }
        }

        internal static string pg {
            get {
                return ResourceStore.GetString("pg", resourceCulture);
            }
        }

        internal static string st {
            get {
                return ResourceStore.GetString("st", resourceCulture);
            }
        }

        internal static string sy {
            get {
                return ResourceStore.GetString("sy", resourceCulture);
            }
        }

        internal static string tn {
            get {
                return ResourceStore.GetString("tn", resourceCulture);
            }
        }

        internal static string us {
            get {
                return ResourceStore.GetString("us", resourceCulture);
            }
        }

        internal static string ListEditorMD_RangeDimensionName {
            get {
                return ResourceStore.GetString("ListEditorMD_RangeDimensionName", resourceCulture);
            }
        }

        internal static string ListEditorMD_RangeDimensionDescr {
            get {
                return ResourceStore.GetString("ListEditorMD_RangeDimensionDescr", resourceCulture);
            }
        }

        internal static string ListEditorBandName {
            get {
                return ResourceStore.GetString("ListEditorBandName", resourceCulture);
            }
        }

        internal static string ListEditorBandDescr {
            get {
                return ResourceStore.GetString("ListEditorBandDescr", resourceCulture);
            }
        }
    }
}
