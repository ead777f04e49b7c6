/*
 * Reads, once in a static constructor, the COM class identifiers and ProgIDs of four types and
 * exposes them as read-only strings. Each pair comes from GetComIdentity, and each class
 * identifier is formatted as a braced GUID string.
 */
namespace App.Documents
{
    using System;
    using System.Runtime.InteropServices;
    using SoldeVik.MultipleLayouts.Commands;
    using SoldeVik.MultipleLayouts.Extension;
    using SoldeVik.MultipleLayouts.DockableWindow;

    internal class ComIdentifiers
    {
        /// <summary>
        /// Unlike the other identifiers, this one is a compile-time constant and is not read from a
        /// type.
        /// </summary>
        public const string PackageGuid = "{B583265F-8611-46B7-A38C-4215B51947F3}";
        public static readonly string DockableWindowClsid;
        public static readonly string DockableWindowProgId;
        public static readonly string CommandClsid;
        public static readonly string CommandProgId;
        public static readonly string ExtensionClsid;
        public static readonly string ExtensionProgId;
        public static readonly string ActualExtensionClsid;
        public static readonly string ActualExtensionProgId;

        static ComIdentifiers()
        {
            Guid guid;
            string str3;
            GetComIdentity<MultipleLayoutsDockableWindow>(out guid, out str3);
            // The "B" format wraps the 32 hex digits and hyphens in braces, which matches the
            // style of PackageGuid.
            DockableWindowClsid = guid.ToString("B");
            DockableWindowProgId = str3;
            GetComIdentity<MultipleLayoutsDockableWindowCmd>(out guid, out str3);
            CommandClsid = guid.ToString("B");
            CommandProgId = str3;
            GetComIdentity<MultipleLayoutsExtension>(out guid, out str3);
            ExtensionClsid = guid.ToString("B");
            ExtensionProgId = str3;
            GetComIdentity<ActualMultipleLayoutsExtension>(out guid, out str3);
            ActualExtensionClsid = guid.ToString("B");
            ActualExtensionProgId = str3;
        }

        private static void GetComIdentity<T>(out Guid guid, out string progID) where T: class
        {
            Type type = typeof(T);
            guid = type.GUID;
            // Stays null if ProgID generation throws below, so callers of the ProgId fields must
            // allow null.
            progID = null;
            try
            {
                // Throws ArgumentException for a type COM cannot create; swallowing it leaves only
                // the ProgID missing while the GUID is kept.
                progID = Marshal.GenerateProgIdForType(type);
            }
            catch (ArgumentNullException)
            {
            }
            catch (ArgumentException)
            {
            }
        }
    }
}
