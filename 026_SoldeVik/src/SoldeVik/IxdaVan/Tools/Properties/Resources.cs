/*
 * Exposes read-only static string properties, each of which fetches one entry from ResourceManager
 * when it is read. Every getter gets its resource name by calling
 * global::IxdaVan.StringLookup.Decrypt with an empty string and an integer of its own, then passes
 * that name and resourceCulture to ResourceManager.GetString and returns the result unchanged.
 * Nothing is cached, so both calls run again on every read, and the culture used is whatever
 * resourceCulture holds at that moment. The properties share no other state and can be read in any
 * order.
 */
namespace SoldeVik.IxdaVan.Tools.Properties
{
    internal partial class Resources
    {
        /// <summary>
        /// All the properties below follow this same shape and differ only in the integer passed to
        /// StringLookup.Decrypt. That integer is the only link between a property and the resource
        /// it reads. Renaming a property leaves its text unchanged, while editing or swapping the
        /// integer makes it return a different entry with no compile-time error. The class is
        /// internal, so these public members are reachable only inside the same assembly.
        /// </summary>
        public static string LocalizedString012
        {
            get
            {
                // Tracing a read of LocalizedString012: StringLookup.Decrypt("", 58667) runs
                // first, and its string becomes the name argument. GetString then looks that name
                // up for resourceCulture, and its answer is returned as is. The global:: qualifier
                // is needed here because this code sits inside the SoldeVik.IxdaVan namespace, so
                // a bare IxdaVan.StringLookup would be looked up under SoldeVik.IxdaVan before
                // reaching the top-level IxdaVan namespace.
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58667), resourceCulture);
            }
        }

        public static string LocalizedString022
        {
            get
            {
                // Each getter here has its own integer, and no two are equal. A second property
                // that copied one of these numbers would return the same entry as the first.
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62134), resourceCulture);
            }
        }

        public static string LocalizedString032
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63180), resourceCulture);
            }
        }

        public static string LocalizedString042
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59904), resourceCulture);
            }
        }

        public static string LocalizedString052
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62057), resourceCulture);
            }
        }

        public static string LocalizedString062
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59933), resourceCulture);
            }
        }

        public static string LocalizedString072
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60515), resourceCulture);
            }
        }

        public static string LocalizedString082
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57711), resourceCulture);
            }
        }

        public static string LocalizedString092
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58405), resourceCulture);
            }
        }

        public static string LocalizedString102
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61298), resourceCulture);
            }
        }

        public static string LocalizedString112
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59467), resourceCulture);
            }
        }

        public static string LocalizedString122
        {
            get
            {
                // A getter holds no local state, so a read has no side effect on the other
                // properties. Reading this one, which passes 63448, does not change what
                // LocalizedString112 or any other property returns.
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63448), resourceCulture);
            }
        }

        public static string LocalizedString132
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61358), resourceCulture);
            }
        }

        public static string LocalizedString142
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62884), resourceCulture);
            }
        }

        public static string LocalizedString152
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59550), resourceCulture);
            }
        }

        public static string LocalizedString162
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63549), resourceCulture);
            }
        }

        public static string LocalizedString172
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58563), resourceCulture);
            }
        }

        public static string LocalizedString182
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57521), resourceCulture);
            }
        }

        public static string LocalizedString192
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63677), resourceCulture);
            }
        }

        public static string LocalizedString202
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60300), resourceCulture);
            }
        }

        public static string LocalizedString212
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63579), resourceCulture);
            }
        }

        public static string LocalizedString222
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62397), resourceCulture);
            }
        }

        public static string LocalizedString232
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62068), resourceCulture);
            }
        }

        public static string LocalizedString242
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59414), resourceCulture);
            }
        }

        public static string LocalizedString252
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61196), resourceCulture);
            }
        }

        public static string LocalizedString262
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62296), resourceCulture);
            }
        }

        /// <summary>
        /// This getter passes 62293, and LocalizedString262 just above passes 62296. Because the
        /// two numbers are so close, a one-digit slip in either line would quietly point the
        /// property at another resource, so check both when editing.
        /// </summary>
        public static string LocalizedString272
        {
            get
            {
                // resourceCulture is read again on each call rather than captured once. If it is
                // changed between two reads of this property, the second read looks the name up
                // under the new culture.
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62293), resourceCulture);
            }
        }

        public static string LocalizedString282
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62725), resourceCulture);
            }
        }

        public static string LocalizedString292
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63319), resourceCulture);
            }
        }

        public static string LocalizedString302
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61144), resourceCulture);
            }
        }

        public static string LocalizedString312
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57433), resourceCulture);
            }
        }

        public static string LocalizedString322
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62999), resourceCulture);
            }
        }

        public static string LocalizedString332
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61863), resourceCulture);
            }
        }

        public static string LocalizedString342
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59829), resourceCulture);
            }
        }

        public static string LocalizedString352
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58729), resourceCulture);
            }
        }

        public static string LocalizedString362
        {
            get
            {
                // This getter passes 63305, close to the 63319 used by LocalizedString292. The
                // same care applies: each property must keep exactly its own integer for its text
                // to stay the same.
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63305), resourceCulture);
            }
        }

        public static string LocalizedString372
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60377), resourceCulture);
            }
        }

        public static string LocalizedString382
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61231), resourceCulture);
            }
        }

        public static string LocalizedString392
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58309), resourceCulture);
            }
        }

        public static string LocalizedString402
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60908), resourceCulture);
            }
        }

        public static string LocalizedString412
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58146), resourceCulture);
            }
        }

        public static string LocalizedString422
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63356), resourceCulture);
            }
        }

        public static string LocalizedString432
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60475), resourceCulture);
            }
        }

        public static string LocalizedString442
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62310), resourceCulture);
            }
        }

        public static string LocalizedString452
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59001), resourceCulture);
            }
        }

        public static string LocalizedString462
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60010), resourceCulture);
            }
        }

        public static string LocalizedString472
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62858), resourceCulture);
            }
        }

        public static string LocalizedString482
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57659), resourceCulture);
            }
        }

        public static string LocalizedString492
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62376), resourceCulture);
            }
        }

        public static string LocalizedString502
        {
            get
            {
                // LocalizedString502 ends the run of names that end in the digit 2. Its getter,
                // passing 58748, works exactly like all the others.
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58748), resourceCulture);
            }
        }

        /// <summary>
        /// From here the property names drop the trailing 2, but the code does not depend on the
        /// name. This getter works like the ones above it and differs only in its integer, 63035.
        /// </summary>
        public static string LocalizedString51
        {
            get
            {
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63035), resourceCulture);
            }
        }

        public static string LocalizedString52
        {
            get
            {
                // LocalizedString52 passes 61249 and does not share a resource with
                // LocalizedString522 or any other property. The name it returns comes only from
                // that integer.
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61249), resourceCulture);
            }
        }

        public static string LocalizedString53
        {
            get
            {
                // LocalizedString53 is the last property of this partial class. It passes 58084,
                // the lowest integer in its group of three. Any property added after it needs a
                // new integer not used above, or it will return the same entry as an existing
                // property.
                return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58084), resourceCulture);
            }
        }
    }
}
