/*
 * Exposes fifty-one read-only string properties, each of which fetches a localized resource whose
 * name is computed when the property is read rather than written out. Every getter passes a short
 * digit string and an integer to global::IxdaVan.StringLookup.Decrypt. It then hands the returned
 * name, together with resourceCulture, to ResourceManager.GetString and returns that result
 * unchanged. Nothing is cached, so each read repeats both calls and uses whatever resourceCulture
 * holds at that moment. The class is internal, so these public properties are reachable only from
 * inside the same assembly.
 */
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Text;

namespace SoldeVik.IxdaVan.Tools.Properties {
    internal partial class Resources {

        /// <summary>
        /// The resource name comes from both Decrypt arguments taken together, here "001" with
        /// 58332. Changing either value points Text01 at a different input, and whatever GetString
        /// yields for the resulting name is returned as is.
        /// </summary>
        public static string Text01 {
            // There is no backing field, so two reads in a row each call Decrypt and GetString
            // again. Code that reads a property inside a loop pays that cost on every pass.
            get {
                // Decrypt runs first because its result is the name argument. If Decrypt throws,
                // GetString is never called and the exception reaches whoever read Text01.
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("001", 58332), resourceCulture);
            }
        }
        
        /// <summary>
        /// Text02, Text03, Text10 and Text15 all pass "000", with 58570, 57394, 60721 and 59177.
        /// The integer is the only input that differs among these four calls, so it must stay
        /// distinct when any of them is edited.
        /// </summary>
        public static string Text02 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("000", 58570), resourceCulture);
            }
        }
        
        public static string Text03 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("000", 57394), resourceCulture);
            }
        }
        
        public static string Text04 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("002", 59734), resourceCulture);
            }
        }
        
        /// <summary>
        /// Text05 and Text07 both pass "004" and differ only in the integer, 57955 against 61429.
        /// </summary>
        public static string Text05 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("004", 57955), resourceCulture);
            }
        }
        
        /// <summary>
        /// resourceCulture is read on each call rather than captured once. Setting it between two
        /// reads of the same property can therefore make the second read return a different
        /// translation.
        /// </summary>
        public static string Text06 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("378", 58984), resourceCulture);
            }
        }

        public static string Text07 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("004", 61429), resourceCulture);
            }
        }
        
        /// <summary>
        /// "316" is shared by Text08, Text17 and Text42, paired with 62143, 62169 and 59346. The
        /// first two integers are only 26 apart but remain separate inputs.
        /// </summary>
        public static string Text08 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("316", 62143), resourceCulture);
            }
        }
        
        /// <summary>
        /// Text09 and Text16 both pass "399", with 57892 and 57921 (a difference of 29). Each pair
        /// is its own input to Decrypt.
        /// </summary>
        public static string Text09 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("399", 57892), resourceCulture);
            }
        }
        
        public static string Text10 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("000", 60721), resourceCulture);
            }
        }
        
        public static string Text11 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("633", 58593), resourceCulture);
            }
        }
        
        public static string Text12 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("760", 60077), resourceCulture);
            }
        }
        
        public static string Text13 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("222", 61008), resourceCulture);
            }
        }
        
        /// <summary>
        /// "177" is used here with 60463 and again by Text23 with 59791.
        /// </summary>
        public static string Text14 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("177", 60463), resourceCulture);
            }
        }
        
        public static string Text15 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("000", 59177), resourceCulture);
            }
        }
        
        public static string Text16 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("399", 57921), resourceCulture);
            }
        }
        
        public static string Text17 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("316", 62169), resourceCulture);
            }
        }
        
        public static string Text18 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("583", 63673), resourceCulture);
            }
        }
        
        /// <summary>
        /// The digit string "575" appears in four getters: Text19, Text38, Text41 and Text44. Each
        /// has its own integer: 58966, 58886, 59119 and 57810.
        /// </summary>
        public static string Text19 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("575", 58966), resourceCulture);
            }
        }
        
        public static string Text20 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("590", 62612), resourceCulture);
            }
        }
        
        public static string Text21 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("585", 63498), resourceCulture);
            }
        }
        
        public static string Text22 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("581", 63047), resourceCulture);
            }
        }
        
        public static string Text23 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("177", 59791), resourceCulture);
            }
        }
        
        /// <summary>
        /// Text24 shares "222" with Text13 but passes 59936 instead of 61008.
        /// </summary>
        public static string Text24 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("222", 59936), resourceCulture);
            }
        }
        
        public static string Text25 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("180", 63296), resourceCulture);
            }
        }
        
        public static string Text26 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("320", 62500), resourceCulture);
            }
        }
        
        public static string Text27 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("661", 62278), resourceCulture);
            }
        }
        
        public static string Text28 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("273", 58233), resourceCulture);
            }
        }
        
        public static string Text29 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("258", 60007), resourceCulture);
            }
        }
        
        public static string Text30 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("600", 62888), resourceCulture);
            }
        }
        
        public static string Text31 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("947", 61298), resourceCulture);
            }
        }
        
        /// <summary>
        /// Text32 passes 60748, the same integer as Text49, but with "904" instead of "491".
        /// Because the digit strings differ, these are still different inputs. Across all fifty-one
        /// getters, no two pass the same pair of values.
        /// </summary>
        public static string Text32 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("904", 60748), resourceCulture);
            }
        }
        
        public static string Text33 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("318", 58078), resourceCulture);
            }
        }
        
        public static string Text34 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("322", 58477), resourceCulture);
            }
        }
        
        public static string Text35 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("203", 60067), resourceCulture);
            }
        }
        
        public static string Text36 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("313", 59407), resourceCulture);
            }
        }
        
        public static string Text37 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("584", 58974), resourceCulture);
            }
        }
        
        public static string Text38 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("575", 58886), resourceCulture);
            }
        }
        
        /// <summary>
        /// Text39 and Text40 both use "228", with 57601 and 58224 respectively.
        /// </summary>
        public static string Text39 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("228", 57601), resourceCulture);
            }
        }
        
        public static string Text40 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("228", 58224), resourceCulture);
            }
        }
        
        public static string Text41 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("575", 59119), resourceCulture);
            }
        }
        
        public static string Text42 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("316", 59346), resourceCulture);
            }
        }
        
        public static string Text43 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("261", 58075), resourceCulture);
            }
        }
        
        public static string Text44 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("575", 57810), resourceCulture);
            }
        }
        
        public static string Text45 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("363", 58564), resourceCulture);
            }
        }
        
        /// <summary>
        /// Text46 through Text49 pass digit strings close together, "492", "486", "494" and "491",
        /// each with a different integer. Nearby values here are still unrelated inputs, so neither
        /// part should be reused from a neighbour when editing.
        /// </summary>
        public static string Text46 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("492", 60776), resourceCulture);
            }
        }
        
        public static string Text47 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("486", 60846), resourceCulture);
            }
        }
        
        public static string Text48 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("494", 61306), resourceCulture);
            }
        }
        
        public static string Text49 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("491", 60748), resourceCulture);
            }
        }
        
        /// <summary>
        /// A new string is added with another getter of this same shape and a new pair of Decrypt
        /// arguments. Because GetString looks entries up by name, that pair has to produce the
        /// exact resource name.
        /// </summary>
        public static string Text50 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("826", 60384), resourceCulture);
            }
        }
        
        /// <summary>
        /// The integers passed across all getters lie between 57394 (Text03) and 63673 (Text18).
        /// Text51's 62959 falls inside that span, like every other value here.
        /// </summary>
        public static string Text51 {
            get {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("496", 62959), resourceCulture);
            }
        }
    }
}
