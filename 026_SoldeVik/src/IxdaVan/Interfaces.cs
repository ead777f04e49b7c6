/*
 * Declares the contracts that many parts of the assembly code against. These cover host
 * capabilities for attachments, relates and hyperlinks, catalog filtering and name validation,
 * geometry collection, smoothing and binary serialization, and statistics storage and sending.
 * Most are plain managed interfaces; INativeToolHandle is the only COM import here, so it alone is
 * tied to a native vtable layout. GuidParts is the one value type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace IxdaVan
{
    internal interface IDispersePointsRunner
    {
        bool Run(SoldeVik.IxdaVan.Tools.DispersePoints.IDisperseParameters parameters, SoldeVik.Common.Converters.TrackCancelHelper cancelHelper);
    }

    internal interface IContourInterpolator
    {
        void Interpolate(IEnumerable<PointFeature> points, double cellSize, double searchRadius);
    }

    internal interface IHasExtent
    {
        ESRI.ArcGIS.Geometry.IEnvelope GetExtent();
    }

    internal interface IGeometryConsumer
    {
        void Consume(ESRI.ArcGIS.Geometry.IGeometry geometry);
    }

    /// <summary>
    /// CanEditAttachments and HasAttachments are independent flags, so a host may report
    /// attachments while still refusing edits.
    /// </summary>
    public interface IAttachmentHost
    {
        bool CanEditAttachments { get; }
        bool HasAttachments { get; }
        void AddAttachment(SoldeVik.IxdaVan.Tools.IdentifyPro.Attachment attachment);
        void UpdateAttachment(SoldeVik.IxdaVan.Tools.IdentifyPro.Attachment attachment);
        void DeleteAttachment(SoldeVik.IxdaVan.Tools.IdentifyPro.Attachment attachment);
        SoldeVik.IxdaVan.Tools.IdentifyPro.Attachment[] GetAttachments();
    }

    /// <summary>
    /// HasRelates and GetRelates both take a parent object, so each query is answered relative to
    /// the object passed in.
    /// </summary>
    public interface IRelateHost
    {
        bool CanRelate { get; }
        bool HasRelates(SoldeVik.IxdaVan.Tools.IdentifyPro.IXtIdentifyObject parentRelate);
        SoldeVik.IxdaVan.Tools.IdentifyPro.IXtIdentifyObject[] GetRelates(SoldeVik.IxdaVan.Tools.IdentifyPro.IXtIdentifyObject parentRelate);
    }

    public interface IHyperlinkHost
    {
        bool CanEditHyperlinks { get; }
        bool HasHyperlinks { get; }
        void AddHyperlink(SoldeVik.IxdaVan.Tools.IdentifyPro.Hyperlinks.Hyperlink link);
        void DeleteHyperlink(SoldeVik.IxdaVan.Tools.IdentifyPro.Hyperlinks.Hyperlink link);
        SoldeVik.IxdaVan.Tools.IdentifyPro.Hyperlinks.Hyperlink[] GetHyperlinks();
    }

    internal interface IEditableFlag
    {
        bool IsEditable { get; }
    }

    internal interface IReportPublisher
    {
        void Publish(SoldeVik.IxdaVan.Tools.FeatureReport.Report report);
    }

    internal interface IRegistryValueConverter
    {
        SoldeVik.IxdaVan.Tools.Customization.RegistryValue FromRegistry(object value);
        object ToRegistry(SoldeVik.IxdaVan.Tools.Customization.RegistryValue value);
    }

    internal interface IApplyTransaction
    {
        void BeginApply();
        void EndApply();
    }

    internal interface IHasStatisticsName
    {
        string StatisticsName { get; }
    }

    /// <summary>
    /// Filter receives the catalog, the filter and the objects as arguments, apart from the Catalog
    /// and Objects properties.
    /// </summary>
    public interface ICatalogFilterSource
    {
        ESRI.ArcGIS.Catalog.IGxCatalog Catalog { get; }
        ESRI.ArcGIS.Catalog.IEnumGxObject Objects { get; }
        bool Filter(ESRI.ArcGIS.Catalog.IGxCatalog catalog, ESRI.ArcGIS.Catalog.IGxObjectFilter filter, ESRI.ArcGIS.Catalog.IEnumGxObject objects);
    }

    internal interface INameValidator
    {
        /// <summary>
        /// C# requires validName to be assigned on every return, including a false result, so
        /// callers always get a string back.
        /// </summary>
        bool Validate(ESRI.ArcGIS.Catalog.IGxObject finalLocation, string inputName, out string validName);
    }

    internal interface IUidProvider
    {
        ESRI.ArcGIS.esriSystem.UID Uid { get; }
    }

    internal interface INamedItem
    {
        string Name3 { get; }
        bool Matches(string name);
    }

    internal interface ISpatialReferenceHolder
    {
        ESRI.ArcGIS.Geometry.ISpatialReference CoordinateSystem { get; }
        void UpdateCoordinateSystem(ESRI.ArcGIS.Geometry.ISpatialReference coordinateSystem);
    }

    internal interface IDisplaySettings
    {
        bool IsEnabled { get; }
        int Width { get; }
        int Height { get; }
    }

    internal interface IStatisticsSender2
    {
        bool SendStatistics(string statistics);
    }

    /// <summary>
    /// Marked OLE-automation compatible; per their MarshalAs attributes, TrySetRange and IsReady
    /// return a 2-byte VARIANT_BOOL, and first and last travel as 4-byte integers.
    /// </summary>
    [ComImport]
    [Guid("6DB7C4BD-0A7C-11D1-86AA-0000F8751720")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    internal interface INativeToolHandle
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Initialize();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool TrySetRange([In][MarshalAs(UnmanagedType.I4)] int first, [In][MarshalAs(UnmanagedType.I4)] int last);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Activate();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Deactivate();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool IsReady();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Release();
    }

    /// <summary>
    /// Derives from IDisposable, so a session can sit in a using block, which calls Dispose even
    /// when Close is skipped.
    /// </summary>
    internal interface INativeSession : IDisposable
    {
        void Open();
        void Flush();
        void Close();
        bool IsOpen { get; }
    }

    internal interface IGeometryCollector
    {
        void Add(ESRI.ArcGIS.Geometry.IGeometry geometry);
        void Clear();
        void Commit();
        ESRI.ArcGIS.Geometry.IGeometry GetGeometry(bool merge);
        List<ESRI.ArcGIS.Geometry.IGeometry> GetGeometries();
        void WriteTo(ESRI.ArcGIS.Geodatabase.ICursor cursor, ESRI.ArcGIS.Geodatabase.IRowBuffer rowBuffer);
    }

    public interface IGeometrySmoother
    {
        void Smooth(ESRI.ArcGIS.Geometry.IGeometry geometry);
    }

    internal interface ISmootherProvider
    {
        IGeometrySmoother GetSmoother();
    }

    /// <summary>
    /// Nothing here ties PointCount to Points.Count; the setter lets the two differ.
    /// </summary>
    internal interface IPointSequenceHolder
    {
        IList<IGeoPoint> Points { get; }
        int PointCount { get; set; }
    }

    public interface IValueHolder
    {
        void SetValue(object value);
        object Value { get; }
    }

    internal interface IStatisticsStore
    {
        void Initialize();
        void Add(IEnumerable<SoldeVik.IxdaVan.Statistics.IStatisticsValue> values);
        /// <summary>
        /// The range bounds are named as UTC times, so callers should pass DateTime values of kind
        /// Utc.
        /// </summary>
        IEnumerable<SoldeVik.IxdaVan.Statistics.IStatisticsValue> GetStatistics(DateTime startDateUtc, DateTime endDateUtc);
        DateTime GetLastSentTime();
        void RemoveSendedData(DateTime startDate, DateTime endDate, string version);
    }

    internal interface IStringReceiver
    {
        void Receive(string value);
    }

    /// <summary>
    /// Read must consume exactly the bytes that Write produced; otherwise the next read from the
    /// same stream starts at the wrong offset.
    /// </summary>
    internal interface IGeometrySerializer<T0> where T0 : ESRI.ArcGIS.Geometry.IGeometry
    {
        void Write(BinaryWriter writer, T0 geometry);
        T0 Read(BinaryReader reader);
    }

    internal interface IBinaryPersistable
    {
        void Save(BinaryWriter writer);
        /// <summary>
        /// Load receives a format version, so one implementation can read data written in several
        /// layouts.
        /// </summary>
        void Load(BinaryReader reader, int version);
        void LoadVersion(BinaryReader reader, int version);
        void LoadHeader(BinaryReader reader);
        void LoadBody(BinaryReader reader);
    }

    internal interface IBinaryLoader
    {
        void Load(BinaryReader reader, bool full);
    }

    /// <summary>
    /// Four 32-bit fields make 16 bytes, the size of a Guid, but each part is a full uint, unlike
    /// the uint, ushort, ushort and 8-byte split of System.Guid.
    /// </summary>
    public struct GuidParts
    {
        public uint Data1;
        public uint Data2;
        public uint Data3;
        public uint Data4;
    }

    internal interface IConfigHolder
    {
        /// <summary>
        /// The global:: prefix makes the type name resolve from the root namespace rather than from
        /// any nested AttributeTable.
        /// </summary>
        global::AttributeTable.AttributeTableManager Config { get; }
    }

    internal interface IProfileHolder
    {
        global::AttributeTable.TableState Profile { get; }
    }

    internal interface IThemeSettings
    {
        System.Drawing.Color Color1 { get; }
        System.Drawing.Color Color2 { get; }
        System.Drawing.Color Color3 { get; }
        System.Drawing.Color Color4 { get; }
        System.Drawing.Font Font1 { get; }
        System.Drawing.Font Font2 { get; }
    }
}
