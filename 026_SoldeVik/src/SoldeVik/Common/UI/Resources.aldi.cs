namespace SoldeVik.Common.UI {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal partial class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager Manager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SoldeVik.Common.UI.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string LocalizedString01 {
            get {
                return Manager.GetString("ColorDialog", resourceCulture);
            }
        }
        
        public static string LocalizedString02 {
            get {
                return Manager.GetString("Error", resourceCulture);
            }
        }
        
        public static string LocalizedString03 {
            get {
                return Manager.GetString("FolderBrowserDescription", resourceCulture);
            }
        }
        
        public static string LocalizedString04 {
            get {
                return Manager.GetString("FolderBrowserImageKey", resourceCulture);
            }
        }
        
        public static string LocalizedString05 {
            get {
                return Manager.GetString("Info", resourceCulture);
            }
        }
        
        public static string LocalizedString06 {
            get {
                return Manager.GetString("OpenFileDialog", resourceCulture);
            }
        }
        
        public static string LocalizedString07 {
            get {
                return Manager.GetString("Performed", resourceCulture);
            }
        }
        
        public static string LocalizedString08 {
            get {
                return Manager.GetString("Question_48x48", resourceCulture);
            }
        }
        
        public static string LocalizedString09 {
            get {
                return Manager.GetString("SaveFileDialog", resourceCulture);
            }
        }
        
        public static string LocalizedString10 {
            get {
                return Manager.GetString("Selection", resourceCulture);
            }
        }
        
        public static string LocalizedString11 {
            get {
                return Manager.GetString("SpatialReferenceDialog", resourceCulture);
            }
        }
        
        public static string LocalizedString12 {
            get {
                return Manager.GetString("Warning", resourceCulture);
            }
        }
        
        public static string LocalizedString13 {
            get {
                return Manager.GetString("DominantColorParameter16", resourceCulture);
            }
        }
        
        public static string LocalizedString14 {
            get {
                return Manager.GetString("DominantColorParameter32", resourceCulture);
            }
        }
        
        public static string LocalizedString15 {
            get {
                return Manager.GetString("FeatureDatasetToolbox16", resourceCulture);
            }
        }
        
        public static string LocalizedString16 {
            get {
                return Manager.GetString("FeatureDatasetToolbox32", resourceCulture);
            }
        }
        
        public static string LocalizedString17 {
            get {
                return Manager.GetString("FeatureLayerToolbox16", resourceCulture);
            }
        }
        
        public static string LocalizedString18 {
            get {
                return Manager.GetString("FeatureLayerToolbox32", resourceCulture);
            }
        }
        
        public static string LocalizedString19 {
            get {
                return Manager.GetString("FileSizeParameter16", resourceCulture);
            }
        }
        
        public static string LocalizedString20 {
            get {
                return Manager.GetString("FileSizeParameter32", resourceCulture);
            }
        }
        
        public static string LocalizedString21 {
            get {
                return Manager.GetString("FindIdenticalToolbox16", resourceCulture);
            }
        }
        
        public static string LocalizedString22 {
            get {
                return Manager.GetString("FindIdenticalToolbox32", resourceCulture);
            }
        }
        
        public static string LocalizedString23 {
            get {
                return Manager.GetString("FindPairedSegmentsParameter16", resourceCulture);
            }
        }
        
        public static string LocalizedString24 {
            get {
                return Manager.GetString("FindPairedSegmentsParameter32", resourceCulture);
            }
        }
        
        public static string LocalizedString25 {
            get {
                return Manager.GetString("FindSelfOverlapsToolbox16", resourceCulture);
            }
        }
        
        public static string LocalizedString26 {
            get {
                return Manager.GetString("FindSelfOverlapsToolbox32", resourceCulture);
            }
        }
        
        public static string LocalizedString27 {
            get {
                return Manager.GetString("FindSelfOverlapsToolbox48", resourceCulture);
            }
        }
        
        public static string LocalizedString28 {
            get {
                return Manager.GetString("FindSelfOverlapsToolbox64", resourceCulture);
            }
        }
        
        public static string LocalizedString29 {
            get {
                return Manager.GetString("FolderToolbox16", resourceCulture);
            }
        }
        
        public static string LocalizedString30 {
            get {
                return Manager.GetString("FolderToolbox32", resourceCulture);
            }
        }
        
        public static string LocalizedString31 {
            get {
                return Manager.GetString("GdbFeatureClassParameter16", resourceCulture);
            }
        }
        
        public static string LocalizedString32 {
            get {
                return Manager.GetString("GdbFeatureClassParameter32", resourceCulture);
            }
        }
        
        public static string LocalizedString33 {
            get {
                return Manager.GetString("GdbFeatureClassToolbox16", resourceCulture);
            }
        }
        
        public static string LocalizedString34 {
            get {
                return Manager.GetString("GdbFeatureClassToolbox32", resourceCulture);
            }
        }
        
        public static string LocalizedString35 {
            get {
                return Manager.GetString("GdbTableToolbox16", resourceCulture);
            }
        }
        
        public static string LocalizedString36 {
            get {
                return Manager.GetString("GdbTableToolbox32", resourceCulture);
            }
        }
        
        public static string LocalizedString37 {
            get {
                return Manager.GetString("IconParameter16", resourceCulture);
            }
        }
        
        public static string LocalizedString38 {
            get {
                return Manager.GetString("IconParameter32", resourceCulture);
            }
        }
        
        public static string LocalizedString39 {
            get {
                return Manager.GetString("LayerFileParameter16", resourceCulture);
            }
        }
        
        public static string LocalizedString40 {
            get {
                return Manager.GetString("LayerFileParameter32", resourceCulture);
            }
        }
        
        public static string LocalizedString41 {
            get {
                return Manager.GetString("MapTemplatesFolder16", resourceCulture);
            }
        }
        
        public static string LocalizedString42 {
            get {
                return Manager.GetString("MapTemplatesFolder32", resourceCulture);
            }
        }
        
        public static string LocalizedString43 {
            get {
                return Manager.GetString("MiscToolbox16", resourceCulture);
            }
        }
        
        public static string LocalizedString44 {
            get {
                return Manager.GetString("MiscToolbox32", resourceCulture);
            }
        }
        
        public static string LocalizedString45 {
            get {
                return Manager.GetString("MultiToolbox16", resourceCulture);
            }
        }
        
        public static string LocalizedString46 {
            get {
                return Manager.GetString("MultiToolbox32", resourceCulture);
            }
        }
        
        public static string LocalizedString47 {
            get {
                return Manager.GetString("XmlParameter16", resourceCulture);
            }
        }
        
        public static string LocalizedString48 {
            get {
                return Manager.GetString("XmlParameter32", resourceCulture);
            }
        }
        
        public static string LocalizedString49 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63112), resourceCulture);
            }
        }
        
        public static string LocalizedString50 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59364), resourceCulture);
            }
        }
        
        public static string LocalizedString51 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62694), resourceCulture);
            }
        }
        
        public static string LocalizedString52 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59648), resourceCulture);
            }
        }
        
        public static string LocalizedString53 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58384), resourceCulture);
            }
        }
        
        public static string LocalizedString54 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61138), resourceCulture);
            }
        }
        
        public static string LocalizedString55 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60543), resourceCulture);
            }
        }
        
        public static string LocalizedString56 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58604), resourceCulture);
            }
        }
        
        public static string LocalizedString57 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63575), resourceCulture);
            }
        }
        
        public static string LocalizedString58 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62348), resourceCulture);
            }
        }
        
        public static string LocalizedString59 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60094), resourceCulture);
            }
        }
        
        public static string LocalizedString60 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59575), resourceCulture);
            }
        }
        
        public static string LocalizedString61 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58234), resourceCulture);
            }
        }
        
        public static string LocalizedString62 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62402), resourceCulture);
            }
        }
        
        public static string LocalizedString63 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60657), resourceCulture);
            }
        }
        
        public static string LocalizedString64 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59694), resourceCulture);
            }
        }
        
        public static string LocalizedString65 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58602), resourceCulture);
            }
        }
        
        public static string LocalizedString66 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60523), resourceCulture);
            }
        }
        
        public static string LocalizedString67 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59410), resourceCulture);
            }
        }
        
        public static string LocalizedString68 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57577), resourceCulture);
            }
        }
        
        public static string LocalizedString69 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57682), resourceCulture);
            }
        }
        
        public static string LocalizedString70 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62440), resourceCulture);
            }
        }
        
        public static string LocalizedString71 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61565), resourceCulture);
            }
        }
        
        public static string LocalizedString72 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61524), resourceCulture);
            }
        }
        
        public static string LocalizedString73 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59965), resourceCulture);
            }
        }
        
        public static string LocalizedString74 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57523), resourceCulture);
            }
        }
        
        public static string LocalizedString75 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59186), resourceCulture);
            }
        }
        
        public static string LocalizedString76 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63138), resourceCulture);
            }
        }
        
        public static string LocalizedString77 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61186), resourceCulture);
            }
        }
        
        public static string LocalizedString78 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58370), resourceCulture);
            }
        }
        
        public static string LocalizedString79 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57544), resourceCulture);
            }
        }
        
        public static string LocalizedString80 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57827), resourceCulture);
            }
        }
        
        public static string LocalizedString81 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61089), resourceCulture);
            }
        }
        
        public static string LocalizedString82 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63326), resourceCulture);
            }
        }
        
        public static string LocalizedString83 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58230), resourceCulture);
            }
        }
        
        public static string LocalizedString84 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59623), resourceCulture);
            }
        }
        
        public static string LocalizedString85 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63645), resourceCulture);
            }
        }
        
        public static string LocalizedString86 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59475), resourceCulture);
            }
        }
        
        public static string LocalizedString87 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62503), resourceCulture);
            }
        }
        
        public static string LocalizedString88 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63082), resourceCulture);
            }
        }
        
        public static string LocalizedString89 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63071), resourceCulture);
            }
        }
        
        public static string LocalizedString90 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62883), resourceCulture);
            }
        }
        
        public static string LocalizedString91 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59745), resourceCulture);
            }
        }
        
        public static string LocalizedString92 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62376), resourceCulture);
            }
        }
        
        public static string LocalizedString93 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58799), resourceCulture);
            }
        }
        
        public static string LocalizedString94 {
            get {
                return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58671), resourceCulture);
            }
        }
    }
}
