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

        internal static string cam {
            get {
                return global::Metadata.Standards.NAP.Resources.cam;
            }
        }

        internal static string cef {
            get {
                return global::Metadata.Standards.NAP.Resources.cef;
            }
        }

        internal static string cei {
            get {
                return global::Metadata.Standards.NAP.Resources.cei;
            }
        }

        internal static string cej {
            get {
                return global::Metadata.Standards.NAP.Resources.cej;
            }
        }

        internal static string cek {
            get {
                return global::Metadata.Standards.NAP.Resources.cek;
            }
        }

        internal static string cel {
            get {
                return global::Metadata.Standards.NAP.Resources.cel;
            }
        }

        internal static string cem {
            get {
                return global::Metadata.Standards.NAP.Resources.cem;
            }
        }

        internal static string cen {
            get {
                return global::Metadata.Standards.NAP.Resources.cen;
            }
        }

        internal static string ceo {
            get {
                return global::Metadata.Standards.NAP.Resources.ceo;
            }
        }

        internal static string cep {
            get {
                return global::Metadata.Standards.NAP.Resources.cep;
            }
        }

        internal static string ceq {
            get {
                return global::Metadata.Standards.NAP.Resources.ceq;
            }
        }

        internal static string cjp {
            get {
                return global::Metadata.Standards.NAP.Resources.cjp;
            }
        }

        internal static string ckr {
            get {
                return global::Metadata.Standards.NAP.Resources.ckr;
            }
        }

        internal static string ckt {
            get {
                return global::Metadata.Standards.NAP.Resources.ckt;
            }
        }

        internal static string cku {
            get {
                return global::Metadata.Standards.NAP.Resources.cku;
            }
        }

        internal static string ckv {
            get {
                return global::Metadata.Standards.NAP.Resources.ckv;
            }
        }

        internal static string ckw {
            get {
                return global::Metadata.Standards.NAP.Resources.ckw;
            }
        }

        internal static string ckx {
            get {
                return global::Metadata.Standards.NAP.Resources.ckx;
            }
        }

        internal static string cky {
            get {
                return global::Metadata.Standards.NAP.Resources.cky;
            }
        }

        internal static string arcobj22731 {
            get {
                return ResourceStore.GetString("arcobj22731", resourceCulture);
            }
        }

        internal static string nap34d09ab9c81e4119861fed0c134d7e35 {
            get {
                return ResourceStore.GetString("nap34d09ab9c81e4119861fed0c134d7e35", resourceCulture);
            }
        }

        internal static string naphdhp47iplr339u2b3lotus13a {
            get {
                return ResourceStore.GetString("naphdhp47iplr339u2b3lotus13a", resourceCulture);
            }
        }

        internal static string naphdhp57oqpkdufffe9mlotus13a {
            get {
                return ResourceStore.GetString("naphdhp57oqpkdufffe9mlotus13a", resourceCulture);
            }
        }

        internal static string naphdhp57peuyj6qzohrnmail04a {
            get {
                return ResourceStore.GetString("naphdhp57peuyj6qzohrnmail04a", resourceCulture);
            }
        }

        internal static string naphdhp57pft8u6vfbsq9lotus13a {
            get {
                return ResourceStore.GetString("naphdhp57pft8u6vfbsq9lotus13a", resourceCulture);
            }
        }

        internal static string naphdhp57pg9u98ghgi75lotus13a {
            get {
                return ResourceStore.GetString("naphdhp57pg9u98ghgi75lotus13a", resourceCulture);
            }
        }

        internal static string naphdhp57pvdd5vwj3xzm5arcgislink {
            get {
                return ResourceStore.GetString("naphdhp57pvdd5vwj3xzm5arcgislink", resourceCulture);
            }
        }

        internal static string naphdhp57q08fb2n6zmqp7lotus13a {
            get {
                return ResourceStore.GetString("naphdhp57q08fb2n6zmqp7lotus13a", resourceCulture);
            }
        }

        internal static string naphdhp57q0il7zc0tksdlotus13a {
            get {
                return ResourceStore.GetString("naphdhp57q0il7zc0tksdlotus13a", resourceCulture);
            }
        }

        internal static string naphdhp59rx15ilx5784lotus13a {
            get {
                return ResourceStore.GetString("naphdhp59rx15ilx5784lotus13a", resourceCulture);
            }
        }
    }
}
