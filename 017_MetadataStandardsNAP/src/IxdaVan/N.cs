/*
 * Supplies helpers nested in the partial DatasetSizeCalculator: one reads a spatial reference's
 * authority code, authority name and version; another edits an XML metadata document through
 * slash-separated, prefix-qualified paths. A static class reads Windows version, product type and
 * processor architecture through native calls once and exposes them as nullable values. An
 * abstract inspector base holds a ratio and two names that subclasses set while processing an
 * IDataset. The metadata class keeps its namespace manager and parsed document for its whole
 * lifetime, so every path query resolves prefixes against the same bindings.
 */
namespace IxdaVan
{
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geometry;
    using MetadataEditor.Common.AL;
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.XPath;

    internal sealed partial class DatasetSizeCalculator : CustomSynchronizer
    {
    /// <summary>
    /// Fills the three outputs with defaults first, then overrides each one with the authority's
    /// value only when that value is usable. A positive code replaces the factory code, and a
    /// non-empty name or version replaces the default; for example, FactoryCode 4326 with an
    /// authority Code of 0 yields "4326". Codes are formatted with the invariant culture so the
    /// text never has group separators. The default version is the major.minor pair of the ArcGIS
    /// version.
    /// </summary>
    private static void GetAuthorityInfo(ISpatialReferenceInfo spatialReference, out string code, out string authority, out string version)
    {
        int num = spatialReference.FactoryCode;
        code = Convert.ToString(num, NumberFormatInfo.InvariantInfo);
        authority = Globals.n.bin;
        version = GetArcGisVersion().ToString(2);
        ISpatialReferenceAuthority local1 = spatialReference as ISpatialReferenceAuthority;
        if (local1 != null)
        {
            if (local1.Code > 0)
            {
                num = local1.Code;
                code = Convert.ToString(num, NumberFormatInfo.InvariantInfo);
            }
            if (!string.IsNullOrEmpty(local1.AuthorityName))
            {
                authority = local1.AuthorityName;
            }
            if (!string.IsNullOrEmpty(local1.Version))
            {
                version = local1.Version;
            }
        }
    }

    /// <summary>
    /// Wraps a parsed XDocument together with a namespace manager whose prefixes let the path
    /// methods below resolve qualified steps.
    /// </summary>
    private class MetadataDocument
    {
        private XmlNameTable nameTable;
        private XmlNamespaceManager namespaceManager;
        private XDocument document;

    /// <summary>
    /// Prefix bindings are registered before parsing; every XPath call in this class passes this
    /// manager, so a prefix added here becomes usable in paths.
    /// </summary>
    public MetadataDocument(string xml)
    {
        this.nameTable = new NameTable();
        this.namespaceManager = new XmlNamespaceManager(this.nameTable);
        this.namespaceManager.AddNamespace(Globals.bre, Globals.bip);
        this.namespaceManager.AddNamespace(Globals.bty, Globals.biz);
        this.namespaceManager.AddNamespace(Globals.v, Globals.bl);
        this.namespaceManager.AddNamespace(Globals.bbh, Globals.baw);
        this.namespaceManager.AddNamespace(Globals.boi, Globals.bdb);
        this.namespaceManager.AddNamespace(Globals.bm, Globals.ahq);
        this.document = XDocument.Parse(xml);
    }

    /// <summary>
    /// True when the root element's local name and namespace both equal the expected pair.
    /// </summary>
    public bool HasExpectedRoot
    {
        get
        {
            XName right = XName.Get(Globals.bud, Globals.bip);
            return right.Equals(this.document.Root.Name);
        }
    }

    /// <summary>
    /// Serializes without indentation, so the returned text differs from the input's whitespace.
    /// </summary>
    public string XmlText
    {
        get
        {
            return this.document.ToString(SaveOptions.DisableFormatting);
        }
    }

    /// <summary>
    /// Creates any missing elements along the path, then writes the value only when the final
    /// element has no text, so existing content is kept.
    /// </summary>
    public void SetValueIfEmpty(string path, string value)
    {
        XElement localXElement = this.GetOrCreateElement(path);
        if ((localXElement != null) && string.IsNullOrEmpty(localXElement.Value))
        {
            localXElement.SetValue(value);
        }
    }

    public void SetExistingElementValue(string path, string value)
    {
        XElement localXElement = this.FindElement(path);
        if (localXElement != null)
        {
            localXElement.SetValue(value);
        }
    }

    /// <summary>
    /// Creates the path as needed and overwrites its text; a null value is written as an empty
    /// string.
    /// </summary>
    public void SetElementValueOrEmpty(string path, string value)
    {
        XElement localXElement = this.GetOrCreateElement(path);
        if (localXElement != null)
        {
            localXElement.SetValue(value ?? string.Empty);
        }
    }

    /// <summary>
    /// The path is appended to a fixed prefix before querying; only the first matching element is
    /// removed.
    /// </summary>
    public void RemoveElement(string path)
    {
        XElement localXElement = this.document.XPathSelectElement(Globals.boq + path, this.namespaceManager);
        if (localXElement != null)
        {
            localXElement.Remove();
        }
    }

    /// <summary>
    /// Returns false with a null value when nothing matches; a matching element with no text
    /// returns true with an empty string.
    /// </summary>
    public bool TryGetElementValue(string path, out string value)
    {
        XElement localXElement = this.document.XPathSelectElement(Globals.boq + path, this.namespaceManager);
        if (localXElement != null)
        {
            value = localXElement.Value;
            return true;
        }
        value = null;
        return false;
    }

    public bool HasElement(string path)
    {
        return this.document.XPathSelectElements(Globals.boq + path, this.namespaceManager).Any<XElement>();
    }

    /// <summary>
    /// ValueFilter adapts the string predicate to an XElement test, so Any stops at the first
    /// element whose text satisfies it.
    /// </summary>
    public bool AnyElementMatches(string path, Func<string, bool> predicate)
    {
        ValueFilter filter = new ValueFilter();
        filter.Predicate = predicate;
        return this.document.XPathSelectElements(Globals.boq + path, this.namespaceManager).Any<XElement>(new Func<XElement, bool>(filter.MatchesValue));
    }

    /// <summary>
    /// A name with no colon, or with a colon first or last, goes into the default namespace and
    /// keeps any bracket text as part of the name. Otherwise the prefix is resolved through the
    /// manager and a trailing [n] is parsed into position; for example, "p:item[2]" gives local
    /// name "item" and position 2. When there is no index, position stays -1.
    /// </summary>
    private XName ResolveQualifiedName(string name, out int position)
    {
        position = -1;
        XNamespace ns = Globals.bip;
        int index = name.IndexOf(':');
        if ((index <= 0) || ((name.Length - 1) == index))
        {
            return (ns + name);
        }
        ns = this.namespaceManager.LookupNamespace(name.Substring(0, index));
        name = name.Substring(index + 1);
        int num2 = name.IndexOf('[');
        if (num2 >= 0)
        {
            // The index is the text between '[' and the next ']'; int.Parse throws if that text is
            // not an integer.
            position = int.Parse(name.Substring(num2 + 1, (name.IndexOf(']', num2 + 1) - num2) - 1));
            name = name.Substring(0, num2);
        }
        return (ns + name);
    }

    /// <summary>
    /// Walks the path one step at a time from the root, evaluating each step as XPath relative to
    /// the current element. A step with no match is created with the name from ResolveQualifiedName
    /// and appended as the last child. The bracket position returned by ResolveQualifiedName is
    /// discarded, so a created element is simply appended.
    /// </summary>
    private XElement GetOrCreateElement(string path)
    {
        string[] parts = path.Split(new char[] { '/' });
        XElement current = this.document.Root;
        for (int i = 0; i < parts.Length; i++)
        {
            string part = parts[i];
            XElement local1 = current.XPathSelectElement(part, this.namespaceManager);
            if (local1 == null)
            {
                int num;
                local1 = new XElement(this.ResolveQualifiedName(part, out num));
                current.Add(local1);
            }
            current = local1;
        }
        // Returns null rather than the root when the walk ends back at the root, so callers never
        // write text onto the root element.
        if (current == this.document.Root)
        {
            return null;
        }
        return current;
    }

    private XElement FindElement(string path)
    {
        int num;
        string[] strArray = path.Split(new char[] { '/' });
        XElement current = this.document.Root;
        for (int i = 0; i < strArray.Length; i++)
        {
            string part = strArray[i];
            XElement local1 = new XElement(this.ResolveQualifiedName(part, out num));
            current.Add(local1);
            current = local1;
        }
        if (current == this.document.Root)
        {
            return null;
        }
        return current;
    }

        /// <summary>
        /// Holds a predicate so it can be turned into a Func&lt;XElement, bool&gt; over the
        /// element's text.
        /// </summary>
        internal sealed class ValueFilter
        {
            public Func<string, bool> Predicate;

            public ValueFilter()
            {
            }

            internal bool MatchesValue(XElement e)
            {
                return this.Predicate(e.Value);
            }
        }
    }

    /// <summary>
    /// Static snapshot of the operating system version, taken once in the static constructor and
    /// read by the properties below.
    /// </summary>
    private class OsInfo
    {
        private static readonly OsVersionInfoEx osVersionEx;
        private static readonly Version osVersion;

        [DllImport("kernel32.dll", EntryPoint = "GetVersionEx", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool GetVersionEx([In, Out] OsVersionInfoEx p0);

        [DllImport("user32.dll", EntryPoint = "GetSystemMetrics", ExactSpelling = true, CharSet = CharSet.Auto)]
        private static extern int GetSystemMetrics(int p0);

        [DllImport("kernel32.dll", EntryPoint = "GetNativeSystemInfo")]
        private static extern void GetNativeSystemInfo(ref SystemInfo p0);

        [DllImport("kernel32.dll", EntryPoint = "GetSystemInfo")]
        private static extern void GetSystemInfo(ref SystemInfo p0);

        /// <summary>
        /// Tries the extended version structure first; if the call rejects it, the retry reuses the
        /// same object with the size of the basic structure. If both calls fail, the exception is
        /// caught and both fields stay null.
        /// </summary>
        static OsInfo()
        {
            try
            {
                OsVersionInfoEx local1 = new OsVersionInfoEx();
                if (!GetVersionEx(local1))
                {
                    local1.StructSize = new OsVersionInfo().StructSize;
                    if (!GetVersionEx(local1))
                    {
                        throw new InvalidOperationException(Globals.ahx);
                    }
                }
                osVersionEx = local1;
                // The revision field packs the service pack as major << 16 | minor; service pack
                // 2.1 gives 2 * 65536 + 1 = 131073.
                osVersion = new Version(osVersionEx.MajorVersion, osVersionEx.MinorVersion, osVersionEx.BuildNumber, (osVersionEx.ServicePackMajor << 0x10) | osVersionEx.ServicePackMinor);
            }
            catch (Exception)
            {
            }
        }

        private OsInfo()
        {
        }

        /// <summary>
        /// On version 5.1 or later the native call is used; earlier versions use GetSystemInfo. A
        /// raw architecture value that is not one of the three enum members yields null.
        /// </summary>
        public static ProcessorArchitecture? CurrentProcessorArchitecture
        {
            get
            {
                SystemInfo info = new SystemInfo();
                if ((OsVersion.Major > 5) || ((OsVersion.Major == 5) && (OsVersion.Minor >= 1)))
                {
                    GetNativeSystemInfo(ref info);
                }
                else
                {
                    GetSystemInfo(ref info);
                }
                if (Enum.IsDefined(typeof(ProcessorArchitecture), info.Architecture))
                {
                    return new ProcessorArchitecture?((ProcessorArchitecture)info.Architecture);
                }
                return null;
            }
        }

        /// <summary>
        /// Returns null when the version query failed or the product byte is not a defined member
        /// of NTProductType.
        /// </summary>
        public static NTProductType? ProductType
        {
            get
            {
                OsVersionInfoEx versionInfo = OsInfo.osVersionEx;
                if ((versionInfo != null) && Enum.IsDefined(typeof(NTProductType), OsInfo.osVersionEx.ProductType))
                {
                    return new NTProductType?((NTProductType) OsInfo.osVersionEx.ProductType);
                }
                return null;
            }
        }

        /// <summary>
        /// Maps the raw platform id onto System.PlatformID, or null when unavailable or undefined.
        /// </summary>
        public static PlatformID? PlatformId
        {
            get
            {
                OsVersionInfoEx versionInfo = OsInfo.osVersionEx;
                if ((versionInfo != null) && Enum.IsDefined(typeof(PlatformID), OsInfo.osVersionEx.PlatformId))
                {
                    return new PlatformID?((PlatformID) OsInfo.osVersionEx.PlatformId);
                }
                return null;
            }
        }

        public static Version OsVersion
        {
            get
            {
                return OsInfo.osVersion;
            }
        }

        /// <summary>
        /// Returns true only when the platform is Win32NT, the version is exactly 5.2, and the
        /// system metric query returns non-zero; any other version returns false before the metric
        /// is read.
        /// </summary>
        public static bool IsWindowsNtFamily
        {
            get
            {
                PlatformID? platformId = OsInfo.PlatformId;
                PlatformID id = PlatformID.Win32NT;
                if (!((platformId.GetValueOrDefault() == id) && platformId.HasValue))
                {
                    return false;
                }
                if ((OsVersion.Major != 5) || (OsVersion.Minor != 2))
                {
                    return false;
                }
                return GetSystemMetrics(89) != 0;
            }
        }

        public static string ServicePackName
        {
            get
            {
                return ((OsInfo.osVersionEx != null) ? OsInfo.osVersionEx.ServicePackName : null);
            }
        }

        /// <summary>
        /// Field order and CharSet must match the native layout; the constructor stores
        /// Marshal.SizeOf so the native call can tell which structure it received.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
        internal class OsVersionInfo
        {
            internal int StructSize;
            internal int MajorVersion;
            internal int MinorVersion;
            internal int BuildNumber;
            internal int PlatformId;
            /// <summary>
            /// Fixed buffer of 128 characters, marshalled inline as a string.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x80)]
            internal string ServicePackName;

            internal OsVersionInfo()
            {
                this.StructSize = Marshal.SizeOf(this);
            }
        }

        /// <summary>
        /// Extends the basic layout with service pack numbers, suite mask and product type; its
        /// larger size is what the first GetVersionEx call sends.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
        internal class OsVersionInfoEx
        {
            internal int StructSize;
            internal int MajorVersion;
            internal int MinorVersion;
            internal int BuildNumber;
            internal int PlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x80)]
            internal string ServicePackName;
            internal ushort ServicePackMajor;
            internal ushort ServicePackMinor;
            internal short SuiteMask;
            internal byte ProductType;
            internal byte Reserved;

            public OsVersionInfoEx()
            {
                this.StructSize = Marshal.SizeOf(this);
            }
        }

        public enum NTProductType : byte
        {
            DomainController = 2,
            Server = 3,
            Workstation = 1
        }

        public enum ProcessorArchitecture : ushort
        {
            IA64 = 9,
            x64 = 6,
            x86 = 0
        }

        /// <summary>
        /// Sequential layout matching the native system info structure; pointer-sized fields keep
        /// it correct for both 32-bit and 64-bit processes.
        /// </summary>
        internal struct SystemInfo
        {
            public ushort Architecture;
            public ushort Reserved;
            public uint PageSize;
            public IntPtr MinimumApplicationAddress;
            public IntPtr MaximumApplicationAddress;
            public UIntPtr ActiveProcessorMask;
            public uint NumberOfProcessors;
            public uint ProcessorType;
            public uint AllocationGranularity;
            public ushort ProcessorLevel;
            public ushort ProcessorRevision;
        }
    }

    private abstract partial class DatasetInspector
    {
        /// <summary>
        /// Backing fields for the results; only subclasses can assign them, through the protected
        /// setters.
        /// </summary>
        private double ratio;
        private string primaryName;
        private string secondaryName;

        /// <summary>
        /// Subclasses examine the dataset here and record their findings in Ratio, PrimaryName and
        /// SecondaryName.
        /// </summary>
        public abstract void Process(IDataset dataset);

        protected DatasetInspector()
        {
        }

        public double Ratio
        {
            get
            {
                return this.ratio;
            }
            protected set
            {
                this.ratio = value;
            }
        }

        public string PrimaryName
        {
            get
            {
                return this.primaryName;
            }
            protected set
            {
                this.primaryName = value;
            }
        }

        public string SecondaryName
        {
            get
            {
                return this.secondaryName;
            }
            protected set
            {
                this.secondaryName = value;
            }
        }

        /// <summary>
        /// Looks up the COM class registered under the ProgID and returns its GUID. Any exception,
        /// including the one raised when the lookup returns null, is swallowed and Guid.Empty is
        /// returned, so callers must treat Guid.Empty as not found.
        /// </summary>
        protected static Guid GetClassGuid(string progId)
        {
            Guid empty;
            try
            {
                empty = Type.GetTypeFromProgID(progId).GUID;
            }
            catch
            {
                empty = System.Guid.Empty;
            }
            return empty;
        }
    }
    }
}
