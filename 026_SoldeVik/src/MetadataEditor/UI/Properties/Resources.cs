/*
 * Exposes 58 read-only static string properties. Each one builds its lookup key at call time by
 * passing the empty string and a fixed integer to StringLookup.Decrypt. It then hands that key,
 * together with the aixe value, to Manager.GetString and returns the result. No getter keeps state
 * of its own, so every read repeats both calls and nothing is cached here. The properties do not
 * depend on one another and can be read in any order; their only shared inputs are Manager and
 * aixe. Some properties pass identical integers and so issue identical calls.
 */
namespace MetadataEditor.UI.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class Resources {

        /// <summary>
        /// Every getter below has this shape. The key is not written out as text in this class but
        /// obtained from StringLookup.Decrypt, and the integer is the only argument that differs
        /// from one property to the next. To change which entry a property reads, change that
        /// integer; the property name plays no part in the lookup.
        /// </summary>
        internal static string ResourceString01 {
            get {
                // Decrypt has to run first because its return value is the key GetString receives.
                // If Decrypt throws, GetString is never called and the exception comes out of this
                // property read.
                return Manager.GetString(StringLookup.Decrypt("", 60242), aixe);
            }
        }
        
        /// <summary>
        /// ResourceString02 and ResourceString13 both pass 63685 with the same empty string and the
        /// same aixe argument. They therefore make exactly the same pair of calls each time they
        /// are read.
        /// </summary>
        internal static string ResourceString02 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 63685), aixe);
            }
        }
        
        internal static string ResourceString03 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 59176), aixe);
            }
        }
        
        internal static string ResourceString04 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 60757), aixe);
            }
        }
        
        internal static string ResourceString05 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 62122), aixe);
            }
        }
        
        internal static string ResourceString06 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 58063), aixe);
            }
        }
        
        internal static string ResourceString07 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 57368), aixe);
            }
        }
        
        internal static string ResourceString08 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 59790), aixe);
            }
        }
        
        internal static string ResourceString09 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 59946), aixe);
            }
        }
        
        internal static string ResourceString10 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 62500), aixe);
            }
        }
        
        internal static string ResourceString11 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 62686), aixe);
            }
        }
        
        internal static string ResourceString12 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 63035), aixe);
            }
        }
        
        internal static string ResourceString13 {
            get {
                // These arguments are identical to ResourceString02's. Editing only one of the two
                // integers makes the properties diverge.
                return Manager.GetString(StringLookup.Decrypt("", 63685), aixe);
            }
        }
        
        /// <summary>
        /// 62635 is passed here and again by ResourceString24, so these two getters issue the same
        /// calls.
        /// </summary>
        internal static string ResourceString14 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 62635), aixe);
            }
        }
        
        internal static string ResourceString15 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 60887), aixe);
            }
        }
        
        /// <summary>
        /// 59427 is shared with ResourceString20. Both properties build their key from the same
        /// Decrypt call.
        /// </summary>
        internal static string ResourceString16 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 59427), aixe);
            }
        }
        
        internal static string ResourceString17 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 62190), aixe);
            }
        }
        
        internal static string ResourceString18 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 57983), aixe);
            }
        }
        
        internal static string ResourceString19 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 58894), aixe);
            }
        }
        
        internal static string ResourceString20 {
            get {
                // Same integer as ResourceString16, so this read repeats that property's two calls
                // exactly.
                return Manager.GetString(StringLookup.Decrypt("", 59427), aixe);
            }
        }
        
        internal static string ResourceString21 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 57442), aixe);
            }
        }
        
        /// <summary>
        /// 59125 here and 59127 in ResourceString30 differ by only 2, yet they are distinct
        /// arguments. Nearby numbers must not be treated as interchangeable when editing.
        /// </summary>
        internal static string ResourceString22 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 59125), aixe);
            }
        }
        
        internal static string ResourceString23 {
            get {
                // 58211 sits close to ResourceString42's 58215 and ResourceString33's 58222, but
                // all three are separate values and produce separate Decrypt calls.
                return Manager.GetString(StringLookup.Decrypt("", 58211), aixe);
            }
        }
        
        internal static string ResourceString24 {
            get {
                // Repeats ResourceString14's integer 62635. A change to the entry read by one
                // therefore affects what both return.
                return Manager.GetString(StringLookup.Decrypt("", 62635), aixe);
            }
        }
        
        internal static string ResourceString25 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 60632), aixe);
            }
        }
        
        internal static string ResourceString26 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 60295), aixe);
            }
        }
        
        internal static string ResourceString27 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 60695), aixe);
            }
        }
        
        internal static string ResourceString28 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 58535), aixe);
            }
        }
        
        internal static string ResourceString29 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 58624), aixe);
            }
        }
        
        internal static string ResourceString30 {
            get {
                // 59127, as noted against ResourceString22's 59125. A one-digit slip between such
                // values silently switches the key.
                return Manager.GetString(StringLookup.Decrypt("", 59127), aixe);
            }
        }
        
        /// <summary>
        /// 60102 recurs in ResourceString43. This is the fourth integer in the class that appears
        /// in two getters.
        /// </summary>
        internal static string ResourceString31 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 60102), aixe);
            }
        }
        
        internal static string ResourceString32 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 61732), aixe);
            }
        }
        
        internal static string ResourceString33 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 58222), aixe);
            }
        }
        
        internal static string ResourceString34 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 59717), aixe);
            }
        }
        
        internal static string ResourceString35 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 57808), aixe);
            }
        }
        
        internal static string ResourceString36 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 60640), aixe);
            }
        }
        
        internal static string ResourceString37 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 63585), aixe);
            }
        }
        
        internal static string ResourceString38 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 63145), aixe);
            }
        }
        
        internal static string ResourceString39 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 61915), aixe);
            }
        }
        
        internal static string ResourceString40 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 59822), aixe);
            }
        }
        
        internal static string ResourceString41 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 57775), aixe);
            }
        }
        
        internal static string ResourceString42 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 58215), aixe);
            }
        }
        
        internal static string ResourceString43 {
            get {
                // Identical call to ResourceString31. Both pass 60102 with the empty string and
                // aixe.
                return Manager.GetString(StringLookup.Decrypt("", 60102), aixe);
            }
        }
        
        internal static string ResourceString44 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 62283), aixe);
            }
        }
        
        internal static string ResourceString45 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 63228), aixe);
            }
        }
        
        internal static string ResourceString46 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 59156), aixe);
            }
        }
        
        internal static string ResourceString47 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 61537), aixe);
            }
        }
        
        internal static string ResourceString48 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 62824), aixe);
            }
        }
        
        internal static string ResourceString49 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 61143), aixe);
            }
        }
        
        /// <summary>
        /// There is no setter and no backing field, so a returned string cannot be replaced through
        /// this property. If two reads of the same getter differ, the difference can only come from
        /// what Decrypt, Manager or aixe supply at the time of the read.
        /// </summary>
        internal static string ResourceString50 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 60956), aixe);
            }
        }
        
        internal static string ResourceString51 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 59755), aixe);
            }
        }
        
        internal static string ResourceString52 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 59691), aixe);
            }
        }
        
        internal static string ResourceString53 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 60467), aixe);
            }
        }
        
        /// <summary>
        /// The integers carry no ordering meaning within the class. 58917 here lies between values
        /// used far earlier, so property numbers and integers do not correspond.
        /// </summary>
        internal static string ResourceString54 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 58917), aixe);
            }
        }
        
        internal static string ResourceString55 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 60312), aixe);
            }
        }
        
        internal static string ResourceString56 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 58460), aixe);
            }
        }
        
        internal static string ResourceString57 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 62817), aixe);
            }
        }
        
        /// <summary>
        /// Adding a property means copying this shape with its own integer. Nothing in the class
        /// checks that integers are distinct, as the repeated pairs 63685, 62635, 59427 and 60102
        /// show.
        /// </summary>
        internal static string ResourceString58 {
            get {
                return Manager.GetString(StringLookup.Decrypt("", 60284), aixe);
            }
        }
    }
}
