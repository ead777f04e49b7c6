namespace SoldeVik.IxdaVan.Tools.IdentifyPro {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class IdentifyProResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal IdentifyProResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(global::IxdaVan.StringLookup.Decrypt("", 58151), typeof(IdentifyProResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string LocalizedText01 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62905), resourceCulture);
            }
        }

        internal static string LocalizedText02 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58679), resourceCulture);
            }
        }

        internal static string LocalizedText03 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60533), resourceCulture);
            }
        }

        internal static string LocalizedText04 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60450), resourceCulture);
            }
        }

        internal static string LocalizedText05 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58846), resourceCulture);
            }
        }

        internal static string LocalizedText06 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63003), resourceCulture);
            }
        }

        internal static string LocalizedText07 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58056), resourceCulture);
            }
        }

        internal static string LocalizedText08 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62023), resourceCulture);
            }
        }

        internal static string LocalizedText09 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61357), resourceCulture);
            }
        }

        internal static string LocalizedText10 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61348), resourceCulture);
            }
        }

        internal static string LocalizedText11 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61054), resourceCulture);
            }
        }

        internal static string LocalizedText12 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60502), resourceCulture);
            }
        }

        internal static string LocalizedText13 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62038), resourceCulture);
            }
        }

        internal static string LocalizedText14 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61848), resourceCulture);
            }
        }

        internal static string LocalizedText15 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60528), resourceCulture);
            }
        }

        internal static string LocalizedText16 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60176), resourceCulture);
            }
        }

        internal static string LocalizedText17 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61770), resourceCulture);
            }
        }

        internal static string LocalizedText18 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61839), resourceCulture);
            }
        }

        internal static string LocalizedText19 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59501), resourceCulture);
            }
        }

        internal static string LocalizedText20 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59434), resourceCulture);
            }
        }

        internal static string LocalizedText21 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58912), resourceCulture);
            }
        }

        internal static string LocalizedText22 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59473), resourceCulture);
            }
        }

        internal static string LocalizedText23 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61573), resourceCulture);
            }
        }

        internal static string LocalizedText24 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61329), resourceCulture);
            }
        }

        internal static string LocalizedText25 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57378), resourceCulture);
            }
        }

        internal static string LocalizedText26 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60389), resourceCulture);
            }
        }

        internal static string LocalizedText27 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62171), resourceCulture);
            }
        }

        internal static string LocalizedText28 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63703), resourceCulture);
            }
        }

        internal static string LocalizedText29 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60872), resourceCulture);
            }
        }

        internal static string LocalizedText30 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58909), resourceCulture);
            }
        }

        internal static string LocalizedText31 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62087), resourceCulture);
            }
        }

        internal static string LocalizedText32 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63298), resourceCulture);
            }
        }

        internal static string LocalizedText33 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58488), resourceCulture);
            }
        }

        internal static string LocalizedText34 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59348), resourceCulture);
            }
        }

        internal static string LocalizedText35 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62412), resourceCulture);
            }
        }

        internal static string LocalizedText36 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60698), resourceCulture);
            }
        }

        internal static string LocalizedText37 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61769), resourceCulture);
            }
        }

        internal static string LocalizedText38 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57891), resourceCulture);
            }
        }

        internal static string LocalizedText39 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62728), resourceCulture);
            }
        }

        internal static string LocalizedText40 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57976), resourceCulture);
            }
        }

        internal static string LocalizedText41 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61427), resourceCulture);
            }
        }

        internal static string LocalizedText42 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62979), resourceCulture);
            }
        }

        internal static string PointMLabel {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59433), resourceCulture);
            }
        }

        internal static string LocalizedText44 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61509), resourceCulture);
            }
        }

        internal static string LocalizedText45 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62832), resourceCulture);
            }
        }

        internal static string LocalizedText46 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62115), resourceCulture);
            }
        }

        internal static string LocalizedText47 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59902), resourceCulture);
            }
        }

        internal static string PointXLabel {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60590), resourceCulture);
            }
        }

        internal static string LocalizedText49 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59550), resourceCulture);
            }
        }

        internal static string PointYLabel {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58061), resourceCulture);
            }
        }

        internal static string LocalizedText51 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61882), resourceCulture);
            }
        }

        internal static string PointZLabel {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61787), resourceCulture);
            }
        }

        internal static string LocalizedText53 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60255), resourceCulture);
            }
        }

        internal static string LocalizedText54 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57463), resourceCulture);
            }
        }

        internal static string LocalizedText55 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62982), resourceCulture);
            }
        }

        internal static string LocalizedText56 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60775), resourceCulture);
            }
        }

        internal static string LocalizedText57 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60849), resourceCulture);
            }
        }
    }
}
