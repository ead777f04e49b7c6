/*
 * Maps enum-member names to display text. Each read-only static property passes a fixed key to
 * ResourceManager.GetString together with resourceCulture and returns the string that comes back.
 * The key is built from the enum type name, an underscore and the member name. Many members come
 * in pairs: a short label keyed by the member name, and a longer text keyed by the same name plus
 * _Description. No property holds a value of its own; all of them share ResourceManager and
 * resourceCulture, so the culture in effect at the moment of each read decides the text.
 */
namespace SoldeVik.IxdaVan.Core.Properties {
    public partial class EnumRes {
        
        /// <summary>
        /// The key literal is spelled exactly like the property name, but renaming the property
        /// does not change the lookup. A rename must keep this string in step with the resource
        /// entry, or the entry must be renamed along with it.
        /// </summary>
        public static string CaseType_FIRST_LETTER_UPPERCASE {
            get {
                return ResourceManager.GetString("CaseType_FIRST_LETTER_UPPERCASE", resourceCulture);
            }
        }
        
        /// <summary>
        /// Pairs with CaseType_FIRST_LETTER_UPPERCASE: the key is that member's key with
        /// _Description appended, so it returns the longer explanatory text rather than the short
        /// label.
        /// </summary>
        public static string CaseType_FIRST_LETTER_UPPERCASE_Description {
            get {
                return ResourceManager.GetString("CaseType_FIRST_LETTER_UPPERCASE_Description", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like every getter here, this one runs the lookup on each access and keeps nothing in a
        /// field. A change of resourceCulture therefore shows up on the next read.
        /// </summary>
        public static string CaseType_UNCHANGED {
            get {
                return ResourceManager.GetString("CaseType_UNCHANGED", resourceCulture);
            }
        }
        
        /// <summary>
        /// Description counterpart of CaseType_UNCHANGED; both CaseType members in this class have
        /// a label and a description entry.
        /// </summary>
        public static string CaseType_UNCHANGED_Description {
            get {
                return ResourceManager.GetString("CaseType_UNCHANGED_Description", resourceCulture);
            }
        }
        
        /// <summary>
        /// The CentroidLocation members CENTER, END, LABEL, NEAREST_TO_CENTER and START have labels
        /// only. This class has no _Description key for any of them, so code expecting a
        /// description pair for this group finds no property to call.
        /// </summary>
        public static string CentroidLocation_CENTER {
            get {
                return ResourceManager.GetString("CentroidLocation_CENTER", resourceCulture);
            }
        }
        
        /// <summary>
        /// Properties appear sorted by key, so END sits between CENTER and LABEL; a new member of
        /// this group belongs at its sorted place to keep the list easy to scan.
        /// </summary>
        public static string CentroidLocation_END {
            get {
                return ResourceManager.GetString("CentroidLocation_END", resourceCulture);
            }
        }
        
        public static string CentroidLocation_LABEL {
            get {
                return ResourceManager.GetString("CentroidLocation_LABEL", resourceCulture);
            }
        }
        
        /// <summary>
        /// Multi-word member names keep their own underscores in the key, so the only separator
        /// added is the single underscore after the type name, giving
        /// CentroidLocation_NEAREST_TO_CENTER.
        /// </summary>
        public static string CentroidLocation_NEAREST_TO_CENTER {
            get {
                return ResourceManager.GetString("CentroidLocation_NEAREST_TO_CENTER", resourceCulture);
            }
        }
        
        public static string CentroidLocation_START {
            get {
                return ResourceManager.GetString("CentroidLocation_START", resourceCulture);
            }
        }
        
        /// <summary>
        /// ChangeDirectionMethod keys use mixed-case member names, Any and Slope3D, rather than
        /// upper case. The literal is to be kept exactly as written so it matches the resource
        /// entry.
        /// </summary>
        public static string ChangeDirectionMethod_Any {
            get {
                return ResourceManager.GetString("ChangeDirectionMethod_Any", resourceCulture);
            }
        }
        
        public static string ChangeDirectionMethod_Slope3D {
            get {
                return ResourceManager.GetString("ChangeDirectionMethod_Slope3D", resourceCulture);
            }
        }
        
        /// <summary>
        /// CodedDomainExportFormat has three labels, Code, CodeAndName and Name, and none of them
        /// has a _Description property here.
        /// </summary>
        public static string CodedDomainExportFormat_Code {
            get {
                return ResourceManager.GetString("CodedDomainExportFormat_Code", resourceCulture);
            }
        }
        
        public static string CodedDomainExportFormat_CodeAndName {
            get {
                return ResourceManager.GetString("CodedDomainExportFormat_CodeAndName", resourceCulture);
            }
        }
        
        public static string CodedDomainExportFormat_Name {
            get {
                return ResourceManager.GetString("CodedDomainExportFormat_Name", resourceCulture);
            }
        }
        
        /// <summary>
        /// ColorSchemeType keys carry two parts after the type name: a Dark or Light variant and
        /// then a colour, as in ColorSchemeType_Dark_Blue. Six colours appear under each variant:
        /// Blue, Brown, Green, MidnightBlue, Olive and Steel.
        /// </summary>
        public static string ColorSchemeType_Dark_Blue {
            get {
                return ResourceManager.GetString("ColorSchemeType_Dark_Blue", resourceCulture);
            }
        }
        
        public static string ColorSchemeType_Dark_Brown {
            get {
                return ResourceManager.GetString("ColorSchemeType_Dark_Brown", resourceCulture);
            }
        }
        
        public static string ColorSchemeType_Dark_Green {
            get {
                return ResourceManager.GetString("ColorSchemeType_Dark_Green", resourceCulture);
            }
        }
        
        public static string ColorSchemeType_Dark_MidnightBlue {
            get {
                return ResourceManager.GetString("ColorSchemeType_Dark_MidnightBlue", resourceCulture);
            }
        }
        
        public static string ColorSchemeType_Dark_Olive {
            get {
                return ResourceManager.GetString("ColorSchemeType_Dark_Olive", resourceCulture);
            }
        }
        
        public static string ColorSchemeType_Dark_Steel {
            get {
                return ResourceManager.GetString("ColorSchemeType_Dark_Steel", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Light keys mirror the Dark list one for one. Adding a colour to one variant without
        /// the other leaves that scheme with no label in this class.
        /// </summary>
        public static string ColorSchemeType_Light_Blue {
            get {
                return ResourceManager.GetString("ColorSchemeType_Light_Blue", resourceCulture);
            }
        }
        
        public static string ColorSchemeType_Light_Brown {
            get {
                return ResourceManager.GetString("ColorSchemeType_Light_Brown", resourceCulture);
            }
        }
        
        public static string ColorSchemeType_Light_Green {
            get {
                return ResourceManager.GetString("ColorSchemeType_Light_Green", resourceCulture);
            }
        }
        
        public static string ColorSchemeType_Light_MidnightBlue {
            get {
                return ResourceManager.GetString("ColorSchemeType_Light_MidnightBlue", resourceCulture);
            }
        }
        
        public static string ColorSchemeType_Light_Olive {
            get {
                return ResourceManager.GetString("ColorSchemeType_Light_Olive", resourceCulture);
            }
        }
        
        public static string ColorSchemeType_Light_Steel {
            get {
                return ResourceManager.GetString("ColorSchemeType_Light_Steel", resourceCulture);
            }
        }
        
        /// <summary>
        /// Label for the FIELD_VALUE member of DatasetNamePostfixType; its longer text follows
        /// under the same key plus _Description.
        /// </summary>
        public static string DatasetNamePostfixType_FIELD_VALUE {
            get {
                return ResourceManager.GetString("DatasetNamePostfixType_FIELD_VALUE", resourceCulture);
            }
        }
        
        public static string DatasetNamePostfixType_FIELD_VALUE_Description {
            get {
                return ResourceManager.GetString("DatasetNamePostfixType_FIELD_VALUE_Description", resourceCulture);
            }
        }
        
        /// <summary>
        /// ORDER_NUMBER follows the same label-then-description pattern, so both
        /// DatasetNamePostfixType members have two properties each.
        /// </summary>
        public static string DatasetNamePostfixType_ORDER_NUMBER {
            get {
                return ResourceManager.GetString("DatasetNamePostfixType_ORDER_NUMBER", resourceCulture);
            }
        }
        
        public static string DatasetNamePostfixType_ORDER_NUMBER_Description {
            get {
                return ResourceManager.GetString("DatasetNamePostfixType_ORDER_NUMBER_Description", resourceCulture);
            }
        }
        
        /// <summary>
        /// Delimiter keys name the character in words, such as Colon, Comma, EqualsSign, Semicolon,
        /// Space and Tab, rather than holding the character itself. What text each one shows
        /// depends entirely on the resource entry.
        /// </summary>
        public static string Delimiter_Colon {
            get {
                return ResourceManager.GetString("Delimiter_Colon", resourceCulture);
            }
        }
        
        public static string Delimiter_Comma {
            get {
                return ResourceManager.GetString("Delimiter_Comma", resourceCulture);
            }
        }
        
        /// <summary>
        /// Custom is the one Delimiter key that names no fixed character. It returns only its label
        /// text; this class holds no delimiter value that a user might enter.
        /// </summary>
        public static string Delimiter_Custom {
            get {
                return ResourceManager.GetString("Delimiter_Custom", resourceCulture);
            }
        }
        
        public static string Delimiter_EqualsSign {
            get {
                return ResourceManager.GetString("Delimiter_EqualsSign", resourceCulture);
            }
        }
        
        public static string Delimiter_Semicolon {
            get {
                return ResourceManager.GetString("Delimiter_Semicolon", resourceCulture);
            }
        }
        
        public static string Delimiter_Space {
            get {
                return ResourceManager.GetString("Delimiter_Space", resourceCulture);
            }
        }
        
        /// <summary>
        /// Tab closes the Delimiter group, which has seven labels in all and no _Description
        /// entries.
        /// </summary>
        public static string Delimiter_Tab {
            get {
                return ResourceManager.GetString("Delimiter_Tab", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each DensityNeighborhoodType member (ANNULUS, CIRCLE, ELLIPSE, RECTANGLE and WEDGE) has
        /// both a label and a _Description entry, ten properties in all.
        /// </summary>
        public static string DensityNeighborhoodType_ANNULUS {
            get {
                return ResourceManager.GetString("DensityNeighborhoodType_ANNULUS", resourceCulture);
            }
        }
        
        public static string DensityNeighborhoodType_ANNULUS_Description {
            get {
                return ResourceManager.GetString("DensityNeighborhoodType_ANNULUS_Description", resourceCulture);
            }
        }
        
        public static string DensityNeighborhoodType_CIRCLE {
            get {
                return ResourceManager.GetString("DensityNeighborhoodType_CIRCLE", resourceCulture);
            }
        }
        
        public static string DensityNeighborhoodType_CIRCLE_Description {
            get {
                return ResourceManager.GetString("DensityNeighborhoodType_CIRCLE_Description", resourceCulture);
            }
        }
        
        public static string DensityNeighborhoodType_ELLIPSE {
            get {
                return ResourceManager.GetString("DensityNeighborhoodType_ELLIPSE", resourceCulture);
            }
        }
        
        public static string DensityNeighborhoodType_ELLIPSE_Description {
            get {
                return ResourceManager.GetString("DensityNeighborhoodType_ELLIPSE_Description", resourceCulture);
            }
        }
        
        public static string DensityNeighborhoodType_RECTANGLE {
            get {
                return ResourceManager.GetString("DensityNeighborhoodType_RECTANGLE", resourceCulture);
            }
        }
        
        public static string DensityNeighborhoodType_RECTANGLE_Description {
            get {
                return ResourceManager.GetString("DensityNeighborhoodType_RECTANGLE_Description", resourceCulture);
            }
        }
        
        public static string DensityNeighborhoodType_WEDGE {
            get {
                return ResourceManager.GetString("DensityNeighborhoodType_WEDGE", resourceCulture);
            }
        }
        
        public static string DensityNeighborhoodType_WEDGE_Description {
            get {
                return ResourceManager.GetString("DensityNeighborhoodType_WEDGE_Description", resourceCulture);
            }
        }
        
        /// <summary>
        /// Both DispersePointsMethod members, BY_CLUSTERS and RANDOMLY, have a label and a
        /// description.
        /// </summary>
        public static string DispersePointsMethod_BY_CLUSTERS {
            get {
                return ResourceManager.GetString("DispersePointsMethod_BY_CLUSTERS", resourceCulture);
            }
        }
        
        public static string DispersePointsMethod_BY_CLUSTERS_Description {
            get {
                return ResourceManager.GetString("DispersePointsMethod_BY_CLUSTERS_Description", resourceCulture);
            }
        }
        
        public static string DispersePointsMethod_RANDOMLY {
            get {
                return ResourceManager.GetString("DispersePointsMethod_RANDOMLY", resourceCulture);
            }
        }
        
        public static string DispersePointsMethod_RANDOMLY_Description {
            get {
                return ResourceManager.GetString("DispersePointsMethod_RANDOMLY_Description", resourceCulture);
            }
        }
        
        /// <summary>
        /// DispersePointsParameter members FID, POINT_X and POINT_Y each have a label and a
        /// description, and each key repeats the member name as written, underscores included.
        /// </summary>
        public static string DispersePointsParameter_FID {
            get {
                return ResourceManager.GetString("DispersePointsParameter_FID", resourceCulture);
            }
        }
        
        public static string DispersePointsParameter_FID_Description {
            get {
                return ResourceManager.GetString("DispersePointsParameter_FID_Description", resourceCulture);
            }
        }
        
        public static string DispersePointsParameter_POINT_X {
            get {
                return ResourceManager.GetString("DispersePointsParameter_POINT_X", resourceCulture);
            }
        }
        
        public static string DispersePointsParameter_POINT_X_Description {
            get {
                return ResourceManager.GetString("DispersePointsParameter_POINT_X_Description", resourceCulture);
            }
        }
        
        public static string DispersePointsParameter_POINT_Y {
            get {
                return ResourceManager.GetString("DispersePointsParameter_POINT_Y", resourceCulture);
            }
        }
        
        public static string DispersePointsParameter_POINT_Y_Description {
            get {
                return ResourceManager.GetString("DispersePointsParameter_POINT_Y_Description", resourceCulture);
            }
        }
        
        /// <summary>
        /// DispersePointsPattern_EXPANDED is the last entry and the only DispersePointsPattern key
        /// in this class; it has a label only, with no _Description property.
        /// </summary>
        public static string DispersePointsPattern_EXPANDED {
            get {
                return ResourceManager.GetString("DispersePointsPattern_EXPANDED", resourceCulture);
            }
        }
    }
}
