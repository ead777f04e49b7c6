namespace SoldeVik.IxdaVan.Tools {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ToolVideoLinks {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ToolVideoLinks() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager Resources {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SoldeVik.IxdaVan.Tools.ToolVideoLinks", typeof(ToolVideoLinks).Assembly);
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
        
        public static string VideoLinkText1 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 59683), resourceCulture);
            }
        }
        
        public static string VideoLinkText2 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 58207), resourceCulture);
            }
        }
        
        public static string VideoLinkText3 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 58149), resourceCulture);
            }
        }
        
        public static string VideoLinkText4 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 59775), resourceCulture);
            }
        }
        
        public static string VideoLinkText5 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60457), resourceCulture);
            }
        }
        
        public static string VideoLinkText6 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 61692), resourceCulture);
            }
        }
        
        public static string VideoLinkText7 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 62405), resourceCulture);
            }
        }
        
        public static string VideoLinkText8 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 58440), resourceCulture);
            }
        }
        
        public static string VideoLinkText9 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 58854), resourceCulture);
            }
        }
        
        public static string VideoLinkText10 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 58422), resourceCulture);
            }
        }
        
        public static string VideoLinkText11 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60820), resourceCulture);
            }
        }
        
        public static string VideoLinkText12 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 57421), resourceCulture);
            }
        }
        
        public static string VideoLinkText13 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 59095), resourceCulture);
            }
        }
        
        public static string VideoLinkText14 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 61458), resourceCulture);
            }
        }
        
        public static string VideoLinkText15 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 61445), resourceCulture);
            }
        }
        
        public static string VideoLinkText16 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60169), resourceCulture);
            }
        }
        
        public static string VideoLinkText17 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 57570), resourceCulture);
            }
        }
        
        public static string VideoLinkText18 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60415), resourceCulture);
            }
        }
        
        public static string VideoLinkText19 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 58145), resourceCulture);
            }
        }
        
        public static string VideoLinkText20 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 57501), resourceCulture);
            }
        }
        
        public static string VideoLinkText21 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60189), resourceCulture);
            }
        }
        
        public static string VideoLinkText22 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 59276), resourceCulture);
            }
        }
        
        public static string VideoLinkText23 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60587), resourceCulture);
            }
        }
        
        public static string VideoLinkText24 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 58798), resourceCulture);
            }
        }
        
        public static string VideoLinkText25 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 59020), resourceCulture);
            }
        }
        
        public static string VideoLinkText26 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 59124), resourceCulture);
            }
        }
        
        public static string VideoLinkText27 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 62143), resourceCulture);
            }
        }
        
        public static string VideoLinkText28 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 59142), resourceCulture);
            }
        }
        
        public static string VideoLinkText29 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 61665), resourceCulture);
            }
        }
        
        public static string VideoLinkText30 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 58900), resourceCulture);
            }
        }
        
        public static string VideoLinkText31 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 62694), resourceCulture);
            }
        }
        
        public static string VideoLinkText32 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 57718), resourceCulture);
            }
        }
        
        public static string VideoLinkText33 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 61633), resourceCulture);
            }
        }
        
        public static string VideoLinkText34 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60193), resourceCulture);
            }
        }
        
        public static string VideoLinkText35 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 57632), resourceCulture);
            }
        }
        
        public static string VideoLinkText36 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 58377), resourceCulture);
            }
        }
        
        public static string VideoLinkText37 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 59760), resourceCulture);
            }
        }
        
        public static string VideoLinkText38 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 62095), resourceCulture);
            }
        }
        
        public static string VideoLinkText39 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60826), resourceCulture);
            }
        }
        
        public static string VideoLinkText40 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 59336), resourceCulture);
            }
        }
        
        public static string VideoLinkText41 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 62565), resourceCulture);
            }
        }
        
        public static string VideoLinkText42 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 63439), resourceCulture);
            }
        }
        
        public static string VideoLinkText43 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60122), resourceCulture);
            }
        }
        
        public static string VideoLinkText44 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 58511), resourceCulture);
            }
        }
        
        public static string VideoLinkText45 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 58624), resourceCulture);
            }
        }
        
        public static string VideoLinkText46 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 58584), resourceCulture);
            }
        }
        
        public static string VideoLinkText47 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 63381), resourceCulture);
            }
        }
        
        public static string VideoLinkText48 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 63683), resourceCulture);
            }
        }
        
        public static string VideoLinkText49 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 61460), resourceCulture);
            }
        }
        
        public static string VideoLinkText50 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 63723), resourceCulture);
            }
        }
        
        public static string VideoLinkText51 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 58752), resourceCulture);
            }
        }
        
        public static string VideoLinkText52 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60522), resourceCulture);
            }
        }
        
        public static string VideoLinkText53 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 61292), resourceCulture);
            }
        }
        
        public static string VideoLinkText54 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 58623), resourceCulture);
            }
        }
        
        public static string VideoLinkText55 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 59793), resourceCulture);
            }
        }
        
        public static string VideoLinkText56 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 57751), resourceCulture);
            }
        }
        
        public static string VideoLinkText57 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 61362), resourceCulture);
            }
        }
        
        public static string VideoLinkText58 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 63093), resourceCulture);
            }
        }
        
        public static string VideoLinkText59 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 58098), resourceCulture);
            }
        }
        
        public static string VideoLinkText60 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 58676), resourceCulture);
            }
        }
        
        public static string VideoLinkText61 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 63292), resourceCulture);
            }
        }
        
        public static string VideoLinkText62 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60606), resourceCulture);
            }
        }
        
        public static string VideoLinkText63 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60517), resourceCulture);
            }
        }
        
        public static string VideoLinkText64 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 63696), resourceCulture);
            }
        }
        
        public static string VideoLinkText65 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 59471), resourceCulture);
            }
        }
        
        public static string VideoLinkText66 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60446), resourceCulture);
            }
        }
        
        public static string VideoLinkText67 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 59530), resourceCulture);
            }
        }
        
        public static string VideoLinkText68 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 62644), resourceCulture);
            }
        }
        
        public static string VideoLinkText69 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 61169), resourceCulture);
            }
        }
        
        public static string VideoLinkText70 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60411), resourceCulture);
            }
        }
        
        public static string VideoLinkText71 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 57753), resourceCulture);
            }
        }
        
        public static string VideoLinkText72 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 59217), resourceCulture);
            }
        }
        
        public static string VideoLinkText73 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 63331), resourceCulture);
            }
        }
        
        public static string VideoLinkText74 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 62551), resourceCulture);
            }
        }
        
        public static string VideoLinkText75 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 58678), resourceCulture);
            }
        }
        
        public static string VideoLinkText76 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60493), resourceCulture);
            }
        }
        
        public static string VideoLinkText77 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 62896), resourceCulture);
            }
        }
        
        public static string VideoLinkText78 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 59420), resourceCulture);
            }
        }
        
        public static string VideoLinkText79 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 57518), resourceCulture);
            }
        }
        
        public static string VideoLinkText80 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 57779), resourceCulture);
            }
        }
        
        public static string VideoLinkText81 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 59486), resourceCulture);
            }
        }
        
        public static string VideoLinkText82 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 62203), resourceCulture);
            }
        }
        
        public static string VideoLinkText83 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 61425), resourceCulture);
            }
        }
        
        public static string VideoLinkText84 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 61685), resourceCulture);
            }
        }
        
        public static string VideoLinkText85 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 57492), resourceCulture);
            }
        }
        
        public static string VideoLinkText86 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 59515), resourceCulture);
            }
        }
        
        public static string VideoLinkText87 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60168), resourceCulture);
            }
        }
        
        public static string VideoLinkText88 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60354), resourceCulture);
            }
        }
        
        public static string VideoLinkText89 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 57744), resourceCulture);
            }
        }
        
        public static string VideoLinkText90 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 63623), resourceCulture);
            }
        }
        
        public static string VideoLinkText91 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60758), resourceCulture);
            }
        }
        
        public static string VideoLinkText92 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60409), resourceCulture);
            }
        }
        
        public static string VideoLinkText93 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 61340), resourceCulture);
            }
        }
        
        public static string VideoLinkText94 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 59494), resourceCulture);
            }
        }
        
        public static string VideoLinkText95 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 59787), resourceCulture);
            }
        }
        
        public static string VideoLinkText96 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 59303), resourceCulture);
            }
        }
        
        public static string VideoLinkText97 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60265), resourceCulture);
            }
        }
        
        public static string VideoLinkText98 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60168), resourceCulture);
            }
        }
        
        public static string VideoLinkText99 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 62783), resourceCulture);
            }
        }
        
        public static string VideoLinkText100 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 61921), resourceCulture);
            }
        }
        
        public static string VideoLinkText101 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 62796), resourceCulture);
            }
        }
        
        public static string VideoLinkText102 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 58080), resourceCulture);
            }
        }
        
        public static string VideoLinkText103 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 59857), resourceCulture);
            }
        }
        
        public static string VideoLinkText104 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 58393), resourceCulture);
            }
        }
        
        public static string VideoLinkText105 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 63313), resourceCulture);
            }
        }
        
        public static string VideoLinkText106 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 63277), resourceCulture);
            }
        }
        
        public static string VideoLinkText107 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60934), resourceCulture);
            }
        }
        
        public static string VideoLinkText108 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 62483), resourceCulture);
            }
        }
        
        public static string VideoLinkText109 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 63687), resourceCulture);
            }
        }
        
        public static string VideoLinkText110 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 63042), resourceCulture);
            }
        }
        
        public static string VideoLinkText111 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 58598), resourceCulture);
            }
        }
        
        public static string VideoLinkText112 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 59285), resourceCulture);
            }
        }
        
        public static string VideoLinkText113 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 62919), resourceCulture);
            }
        }
        
        public static string VideoLinkText114 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 57663), resourceCulture);
            }
        }
        
        public static string VideoLinkText115 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 62933), resourceCulture);
            }
        }
        
        public static string VideoLinkText116 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 58432), resourceCulture);
            }
        }
        
        public static string VideoLinkText117 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 62924), resourceCulture);
            }
        }
        
        public static string VideoLinkText118 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 62575), resourceCulture);
            }
        }
        
        public static string VideoLinkText119 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 63548), resourceCulture);
            }
        }
        
        public static string VideoLinkText120 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 63698), resourceCulture);
            }
        }
        
        public static string VideoLinkText121 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 57621), resourceCulture);
            }
        }
        
        public static string VideoLinkText122 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 62919), resourceCulture);
            }
        }
        
        public static string VideoLinkText123 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 62243), resourceCulture);
            }
        }
        
        public static string VideoLinkText124 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 61289), resourceCulture);
            }
        }
        
        public static string VideoLinkText125 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 63395), resourceCulture);
            }
        }
        
        public static string VideoLinkText126 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 61086), resourceCulture);
            }
        }
        
        public static string VideoLinkText127 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 61620), resourceCulture);
            }
        }
        
        public static string VideoLinkText128 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 61181), resourceCulture);
            }
        }
        
        public static string VideoLinkText129 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60108), resourceCulture);
            }
        }
        
        public static string VideoLinkText130 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 63117), resourceCulture);
            }
        }
        
        public static string VideoLinkText131 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 57571), resourceCulture);
            }
        }
        
        public static string VideoLinkText132 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60071), resourceCulture);
            }
        }
        
        public static string VideoLinkText133 {
            get {
                return Resources.GetString(global::IxdaVan.StringLookup.Decrypt("", 60379), resourceCulture);
            }
        }
    }
}
