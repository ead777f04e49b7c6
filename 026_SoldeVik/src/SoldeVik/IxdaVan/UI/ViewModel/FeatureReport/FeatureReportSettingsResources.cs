/*
 * Looks up localized strings for a feature report settings screen from one embedded resource set,
 * exposing each entry as a static read-only string property. Every property reads through the
 * shared ResourceManager, which is created on first use, and passes the shared resourceCulture, so
 * all lookups follow whatever culture was last assigned through Culture. No call order is needed:
 * any property may be read first, because the manager is created on demand, and Culture may be
 * changed at any time to affect later reads.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel.FeatureReport {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class FeatureReportSettingsResources {
        
        /// <summary>
        /// Cached manager shared by every property; it stays null until the ResourceManager getter
        /// first runs, then holds the one instance reused for all later lookups.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Culture passed to each GetString call; while it is null the lookup uses the current
        /// thread's UI culture, so strings follow the user interface language by default.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// Internal so that no outside code creates instances; every member is static, so an
        /// instance would carry no state of its own.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal FeatureReportSettingsResources() {
        }
        
        /// <summary>
        /// Creates the manager on first access and returns the same cached instance afterwards.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The null check is what makes creation lazy: reading any string property goes
                // through here, so the resource set is located only when text is first needed.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must equal the embedded resource's full name in this type's
                    // assembly; if the two differ, creation still succeeds but the first GetString
                    // call throws MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SoldeVik.IxdaVan.UI.ViewModel.FeatureReport.FeatureReportSettingsResource" +
                            "s", typeof(FeatureReportSettingsResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// Overrides the lookup culture for every property at once, because all of them read the
        /// same static field.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                // Assigning null restores the default of using the current UI culture; a value set
                // here stays in effect for the whole process, not just for one caller.
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// Each property passes a key spelled exactly like its own name, so renaming an entry in
        /// the resource set means changing that string literal as well, or the property stops
        /// finding its text.
        /// </summary>
        public static string Author_Caption {
            get {
                // GetString walks the culture fallback chain, for example from a regional culture
                // to its neutral parent and then to the default resources, and returns null if no
                // level defines the key.
                return ResourceManager.GetString("Author_Caption", resourceCulture);
            }
        }
        
        public static string Author_Description {
            get {
                return ResourceManager.GetString("Author_Description", resourceCulture);
            }
        }
        
        public static string Author_Watermark {
            get {
                return ResourceManager.GetString("Author_Watermark", resourceCulture);
            }
        }
        
        public static string Caption {
            get {
                return ResourceManager.GetString("Caption", resourceCulture);
            }
        }
        
        /// <summary>
        /// The FontStyle_ keys only supply description text for font options; this class stores no
        /// font values and applies no formatting.
        /// </summary>
        public static string FontStyle_Alignment_Center_Description {
            get {
                return ResourceManager.GetString("FontStyle_Alignment_Center_Description", resourceCulture);
            }
        }
        
        public static string FontStyle_Alignment_Left_Description {
            get {
                return ResourceManager.GetString("FontStyle_Alignment_Left_Description", resourceCulture);
            }
        }
        
        public static string FontStyle_Alignment_Right_Description {
            get {
                return ResourceManager.GetString("FontStyle_Alignment_Right_Description", resourceCulture);
            }
        }
        
        public static string FontStyle_Bold_Description {
            get {
                return ResourceManager.GetString("FontStyle_Bold_Description", resourceCulture);
            }
        }
        
        public static string FontStyle_Description {
            get {
                return ResourceManager.GetString("FontStyle_Description", resourceCulture);
            }
        }
        
        public static string FontStyle_Font_Description {
            get {
                return ResourceManager.GetString("FontStyle_Font_Description", resourceCulture);
            }
        }
        
        public static string FontStyle_Italic_Description {
            get {
                return ResourceManager.GetString("FontStyle_Italic_Description", resourceCulture);
            }
        }
        
        public static string FontStyle_Size_Description {
            get {
                return ResourceManager.GetString("FontStyle_Size_Description", resourceCulture);
            }
        }
        
        public static string FontStyle_Underline_Description {
            get {
                return ResourceManager.GetString("FontStyle_Underline_Description", resourceCulture);
            }
        }
        
        /// <summary>
        /// MarkFeature_ follows the same Caption and Description pairing, so a settings entry is
        /// expected to have both keys present in the resource set.
        /// </summary>
        public static string MarkFeature_Caption {
            get {
                return ResourceManager.GetString("MarkFeature_Caption", resourceCulture);
            }
        }
        
        public static string MarkFeature_Description {
            get {
                return ResourceManager.GetString("MarkFeature_Description", resourceCulture);
            }
        }
        
        /// <summary>
        /// The OutputProjection_ group holds the most entries, including Name, Watermark, and
        /// separate Select and Clear descriptions, and each is fetched on its own with a separate
        /// GetString call.
        /// </summary>
        public static string OutputProjection_Caption {
            get {
                return ResourceManager.GetString("OutputProjection_Caption", resourceCulture);
            }
        }
        
        public static string OutputProjection_Clear_Description {
            get {
                return ResourceManager.GetString("OutputProjection_Clear_Description", resourceCulture);
            }
        }
        
        public static string OutputProjection_Description {
            get {
                return ResourceManager.GetString("OutputProjection_Description", resourceCulture);
            }
        }
        
        public static string OutputProjection_Name {
            get {
                return ResourceManager.GetString("OutputProjection_Name", resourceCulture);
            }
        }
        
        public static string OutputProjection_Select_Description {
            get {
                return ResourceManager.GetString("OutputProjection_Select_Description", resourceCulture);
            }
        }
        
        public static string OutputProjection_Watermark {
            get {
                return ResourceManager.GetString("OutputProjection_Watermark", resourceCulture);
            }
        }
        
        /// <summary>
        /// OutputUnits_ has only a caption and a description, unlike ReportTitle_ below, which adds
        /// a watermark string as well.
        /// </summary>
        public static string OutputUnits_Caption {
            get {
                return ResourceManager.GetString("OutputUnits_Caption", resourceCulture);
            }
        }
        
        public static string OutputUnits_Description {
            get {
                return ResourceManager.GetString("OutputUnits_Description", resourceCulture);
            }
        }
        
        public static string ReportTitle_Caption {
            get {
                return ResourceManager.GetString("ReportTitle_Caption", resourceCulture);
            }
        }
        
        public static string ReportTitle_Description {
            get {
                return ResourceManager.GetString("ReportTitle_Description", resourceCulture);
            }
        }
        
        public static string ReportTitle_Watermark {
            get {
                return ResourceManager.GetString("ReportTitle_Watermark", resourceCulture);
            }
        }
        
        /// <summary>
        /// Section_ keys hold only captions, with no descriptions, and are read the same way as
        /// every other entry.
        /// </summary>
        public static string Section_Drawing_Caption {
            get {
                return ResourceManager.GetString("Section_Drawing_Caption", resourceCulture);
            }
        }
        
        public static string Section_Fonts_Caption {
            get {
                return ResourceManager.GetString("Section_Fonts_Caption", resourceCulture);
            }
        }
        
        public static string Section_General_Caption {
            get {
                return ResourceManager.GetString("Section_General_Caption", resourceCulture);
            }
        }
        
        public static string Section_Measuring_Caption {
            get {
                return ResourceManager.GetString("Section_Measuring_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        /// ShowGeometryInfo_ and ShowJoinedFields_ each pair a caption with a description in the
        /// same pattern as the other settings.
        /// </summary>
        public static string ShowGeometryInfo_Caption {
            get {
                return ResourceManager.GetString("ShowGeometryInfo_Caption", resourceCulture);
            }
        }
        
        public static string ShowGeometryInfo_Description {
            get {
                return ResourceManager.GetString("ShowGeometryInfo_Description", resourceCulture);
            }
        }
        
        public static string ShowJoinedFields_Caption {
            get {
                return ResourceManager.GetString("ShowJoinedFields_Caption", resourceCulture);
            }
        }
        
        public static string ShowJoinedFields_Description {
            get {
                return ResourceManager.GetString("ShowJoinedFields_Description", resourceCulture);
            }
        }
        
        /// <summary>
        /// The last pair works like the rest: the key is passed unchanged, and text comes from
        /// resourceCulture or from the UI culture when that field is null.
        /// </summary>
        public static string UnknownCsUnits_Caption {
            get {
                return ResourceManager.GetString("UnknownCsUnits_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like every property above it, this one returns null rather than throwing when the key is
        /// absent at every fallback level, so callers that display the text should be able to
        /// handle null.
        /// </summary>
        public static string UnknownCsUnits_Description {
            get {
                return ResourceManager.GetString("UnknownCsUnits_Description", resourceCulture);
            }
        }
    }
}
