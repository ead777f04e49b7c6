/*
 * Declares the shared contracts of the IxdaVan namespace: COM interop interfaces for enumerating
 * storage statistics and reaching a native rendering context, user32 imports for window handling,
 * enums for layer features, resampling, view bits, results and UI states, and plain interfaces for
 * change tracking, drag and drop, settings, symbol rendering and layer selection. No member holds
 * state or logic. Each type fixes a binary layout, a numeric value set or a method signature. The
 * COM declarations must keep their member order, GUIDs and marshaling attributes, because native
 * code sees only vtable slots and raw values.
 */
using System;
using System.Collections.Generic;
namespace IxdaVan {
    /// <summary>
    /// The interface is IUnknown-based, so the runtime maps its methods to vtable slots in
    /// declaration order after QueryInterface, AddRef and Release. Reordering or inserting members
    /// would call the wrong native function. The GUID is the interface ID used in QueryInterface
    /// when a native object is cast to this type.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("0000000D-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal interface IStatStgEnumerator {
        /// <summary>
        /// PreserveSig makes Next return the raw HRESULT instead of throwing, so callers must check
        /// the int. By the COM enumerator pattern, S_OK means all count elements came back and
        /// S_FALSE means fewer did. SizeParamIndex = 0 takes the array length from count, so
        /// elements needs at least count slots. fetched reports how many were filled: count 10 with
        /// 4 entries left gives fetched 4.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        int Next([System.Runtime.InteropServices.In] uint count, [System.Runtime.InteropServices.Out] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray, SizeParamIndex = 0)] System.Runtime.InteropServices.ComTypes.STATSTG[] elements, out uint fetched);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        int Skip([System.Runtime.InteropServices.In] uint count);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        int Reset();
        /// <summary>
        /// Clone is the only member without PreserveSig, so a failing HRESULT surfaces as an
        /// exception rather than as a return code.
        /// </summary>
        int Clone([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] out IStatStgEnumerator enumerator);
    }

    /// <summary>
    /// Each member carries a resource key in LayerPropertiesResources for its display name, and the
    /// enum's converter is DisplayNameEnumConverter. Values are sparse (1, then 7 through 14), so
    /// code must not index arrays by them. default(FeatureType) is 0, which matches no member.
    /// </summary>
    [System.ComponentModel.TypeConverterAttribute(typeof(DisplayNameEnumConverter))]
    public enum FeatureType : int {
        [SoldeVik.Utils.Configurator.Attributes.DisplayNameLocalizableAttribute(typeof(BriteTra.LayerProperties.LayerPropertiesResources), "FeatureType_Simple_DisplayName")]
        Simple = 1,
        [SoldeVik.Utils.Configurator.Attributes.DisplayNameLocalizableAttribute(typeof(BriteTra.LayerProperties.LayerPropertiesResources), "FeatureType_SimpleJunction_DisplayName")]
        SimpleJunction = 7,
        [SoldeVik.Utils.Configurator.Attributes.DisplayNameLocalizableAttribute(typeof(BriteTra.LayerProperties.LayerPropertiesResources), "FeatureType_SimpleEdge_DisplayName")]
        SimpleEdge = 8,
        [SoldeVik.Utils.Configurator.Attributes.DisplayNameLocalizableAttribute(typeof(BriteTra.LayerProperties.LayerPropertiesResources), "FeatureType_ComplexJunction_DisplayName")]
        ComplexJunction = 9,
        [SoldeVik.Utils.Configurator.Attributes.DisplayNameLocalizableAttribute(typeof(BriteTra.LayerProperties.LayerPropertiesResources), "FeatureType_ComplexEdge_DisplayName")]
        ComplexEdge = 10,
        [SoldeVik.Utils.Configurator.Attributes.DisplayNameLocalizableAttribute(typeof(BriteTra.LayerProperties.LayerPropertiesResources), "FeatureType_Annotation_DisplayName")]
        Annotation = 11,
        [SoldeVik.Utils.Configurator.Attributes.DisplayNameLocalizableAttribute(typeof(BriteTra.LayerProperties.LayerPropertiesResources), "FeatureType_CoverageAnnotation_DisplayName")]
        CoverageAnnotation = 12,
        [SoldeVik.Utils.Configurator.Attributes.DisplayNameLocalizableAttribute(typeof(BriteTra.LayerProperties.LayerPropertiesResources), "FeatureType_Dimension_DisplayName")]
        Dimension = 13,
        [SoldeVik.Utils.Configurator.Attributes.DisplayNameLocalizableAttribute(typeof(BriteTra.LayerProperties.LayerPropertiesResources), "FeatureType_RasterCatalog_DisplayName")]
        RasterCatalog = 14,
    }
    /// <summary>
    /// These are plain integers, not bit flags, so values must be compared for equality. For
    /// example, Scale (7) &amp; Transparency (3) equals 3, so a mask test for Transparency would
    /// also match Scale. Caption (9) likewise contains the bit of Symbology (8).
    /// </summary>
    internal enum LayerPropertyChange : int {
        Caption = 9,
        Symbology = 8,
        Scale = 7,
        Extent = 6,
        Display = 5,
        DefinitionQuery = 4,
        Transparency = 3,
        Visibility = 2,
    }
    internal interface IChangeTrackable {
        PropertyCache Cache { get; }
        bool HasChanges();
        void UpdateInternal();
    }

    /// <summary>
    /// Uses the same converter and resource-key pattern as FeatureType, but its values are
    /// contiguous from 0, so default(ResamplingType2) is NearestNeighbor.
    /// </summary>
    [System.ComponentModel.TypeConverterAttribute(typeof(DisplayNameEnumConverter))]
    internal enum ResamplingType2 : int {
        [SoldeVik.Utils.Configurator.Attributes.DisplayNameLocalizableAttribute(typeof(BriteTra.LayerProperties.LayerPropertiesResources), "ResamplingType_NearestNeighbor_DisplayName")]
        NearestNeighbor = 0,
        [SoldeVik.Utils.Configurator.Attributes.DisplayNameLocalizableAttribute(typeof(BriteTra.LayerProperties.LayerPropertiesResources), "ResamplingType_BilinearInterpolation_DisplayName")]
        BilinearInterpolation = 1,
        [SoldeVik.Utils.Configurator.Attributes.DisplayNameLocalizableAttribute(typeof(BriteTra.LayerProperties.LayerPropertiesResources), "ResamplingType_CubicConvolution_DisplayName")]
        CubicConvolution = 2,
        [SoldeVik.Utils.Configurator.Attributes.DisplayNameLocalizableAttribute(typeof(BriteTra.LayerProperties.LayerPropertiesResources), "ResamplingType_Majority_DisplayName")]
        Majority = 3,
    }
    internal interface IDataSourceProvider {
        ESRI.ArcGIS.esriSystem.IName DataSourceName { get; set; }

    }
    internal interface ISubscriptionCleaner {
        void CleanEventSubscriptions();
    }
    internal interface IFeatureLayerHolder {
        ESRI.ArcGIS.Carto.IFeatureLayer FeatureLayer { get; }

    }

    /// <summary>
    /// Apart from the zero members, each member is one bit named by its position (Bit4 = 16 = 1
    /// &lt;&lt; 4). The exception is Bits4And5 = 48 = Bit4 | Bit5, so (value &amp; Bits4And5) != 0
    /// holds when either bit is set. None, Unset and Default are all 0 and interchangeable. There
    /// is no Flags attribute, so ToString prints a combination such as Bit0 | Bit4 as "17".
    /// </summary>
    internal enum ViewFlags : uint {
        None = 0,
        Bit0 = 1,
        Bit1 = 2,
        Bit6 = 64,
        Bits4And5 = 48,
        Bit5 = 32,
        Bit4 = 16,
        Bit18 = 262144,
        Bit12 = 4096,
        Bit17 = 131072,
        Unset = 0,
        Default = 0,
        Bit16 = 65536,
        Bit20 = 1048576,
        Bit21 = 2097152,
        Bit27 = 134217728,
        Bit22 = 4194304,
        Bit26 = 67108864,
    }
    /// <summary>
    /// Only 0, 3, 4 and 5 are named. 1 and 2 are still valid values of the type, so a switch over
    /// it should keep a default branch.
    /// </summary>
    internal enum RenderQuality : uint {
        Draft = 0,
        Level3 = 3,
        Level4 = 4,
        Level5 = 5,
    }
    internal enum JoinMode : uint {
        Inner = 0,
        Outer = 1,
        Full = 2,
    }
    /// <summary>
    /// Numbering starts at 1, so an uninitialized field holds 0, which is no defined phase.
    /// Enum.IsDefined can tell such a value apart.
    /// </summary>
    internal enum DrawPhase : uint {
        First = 1,
        Second = 2,
        Third = 3,
        Fourth = 4,
    }
    /// <summary>
    /// The members after None are distinct powers of two and can be OR-combined, e.g. Option1 |
    /// Option4 = 5, then tested with a mask. Without a Flags attribute, that combination prints as
    /// "5".
    /// </summary>
    internal enum ExportOptions : uint {
        None = 0,
        Option1 = 1,
        Option2 = 2,
        Option4 = 4,
        Option8 = 8,
    }
    /// <summary>
    /// Declares the same GUID and the same four methods with the same marshaling as
    /// IStatStgEnumerator, so one native object can be cast to either. Only Clone's out type
    /// differs.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("0000000D-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal interface IStorageStatEnumerator {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        int Next([System.Runtime.InteropServices.In] uint count, [System.Runtime.InteropServices.Out] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray, SizeParamIndex = 0)] System.Runtime.InteropServices.ComTypes.STATSTG[] elements, out uint fetched);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        int Skip([System.Runtime.InteropServices.In] uint count);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        int Reset();
        int Clone([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] out IStorageStatEnumerator enumerator);
    }
    public delegate void ItemEventHandler(object sender, WizardReturnEventArgs e);
    public enum VisibilityMode : int {
        Disabled = 0,
        Enabled = 1,
    }
    internal static class NativeWindowMethods {
        /// <summary>
        /// SwitchToThisWindow brings the window of hWnd to the front. altTab selects the Alt+Tab
        /// style of switching.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SwitchToThisWindow")]
        public static extern void SwitchToThisWindow(IntPtr hWnd, bool altTab);
        /// <summary>
        /// Returns the ID of the thread that created the window and writes the owning process ID to
        /// processId. It returns 0 on failure. SetLastError = true lets the caller then read the
        /// error through Marshal.GetLastWin32Error.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId", SetLastError = true)]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);
    }
    internal interface IExtrusionSettings {
        bool Extrude { get; set; }
        SoldeVik.Utils.Configurator.Configs.ExtrudeAltMode AltitudeMode { get; set; }

    }
    internal interface IEnableable {
        bool Tessellate { get; }

    }
    /// <summary>
    /// Extends IDisposable, so any holder of this interface can release the object through it
    /// without knowing the concrete type.
    /// </summary>
    internal interface INamedDescribed : System.IDisposable {
        string DisplayName { get; }
        string Description { get; }

    }
    internal interface IStringResolver {
        string Resolve(string key);
    }
    /// <summary>
    /// ResolveMarker and RenderExtent take an OutputFolder.OutputLocation, the type FindByName
    /// returns, so a location found by name can be passed straight to them. The service is
    /// IDisposable as well.
    /// </summary>
    internal interface ISymbolRenderService : System.IDisposable {
        void ApplyDocument(System.Xml.Linq.XDocument document);
        KmlMarkerRenderer.SymbolSize ResolveMarker(KmlMarkerRenderer renderer, ESRI.ArcGIS.Display.IMarkerSymbol symbol, OutputFolder.OutputLocation location);
        void RenderExtent(RasterTileExporter exporter, ESRI.ArcGIS.Geometry.IEnvelope extent, OutputFolder.OutputLocation location);
        OutputFolder.OutputLocation FindByName(string name);
        OutputFolder RenderContext { get; }

    }

    internal enum SortDirection : int {
        Ascending = 0,
        Descending = 1,
    }
    public enum ActivationState : int {
        Deactivated = 0,
        Activated = 1,
    }
    internal interface IStateProvider {
        bool IsActive();
        bool IsBusy();
        object GetCurrentState();
    }
    /// <summary>
    /// Both methods take and return object, so implementations must cast their input and callers
    /// must cast the result back.
    /// </summary>
    internal interface IValueTransformer {
        object Transform(object value);
        object Restore(object value);
    }
    /// <summary>
    /// GetDragEffects reports which WPF DragDropEffects the source allows for a dataContext.
    /// GetData returns the payload for the same context as a string-keyed dictionary.
    /// </summary>
    public interface IDragSource2 {
        System.Windows.DragDropEffects GetDragEffects(object dataContext);
        System.Collections.Generic.IDictionary<string, object> GetData(object dataContext);
    }
    public enum ControlKeyState : int {
        Released = 0,
        Pressed = 1,
    }
    /// <summary>
    /// Drop receives the Ctrl key as ControlKeyState (Released 0, Pressed 1) and whether the drop
    /// landed above the element. GetDropEffects and GetDropMenuName take the same dragged data.
    /// </summary>
    public interface IDropTarget2 {
        System.Windows.DragDropEffects GetDropEffects(BriteTra.UI.Common.DragAndDrop.IDraggedData dataObject);
        void Drop(BriteTra.UI.Common.DragAndDrop.IDraggedData dataObject, ControlKeyState controlFlag, bool isAboveElement);
        string GetDropMenuName(BriteTra.UI.Common.DragAndDrop.IDraggedData dataObject);
    }
    public delegate void IndexChangedHandler(int index);
    internal interface IStringSettingsStore {
        int Compare(string first, string second);
        void Update(string key, string value);
        void Store(string key, string value);
        void Flush();
        string[] GetKeys();
        string[] GetValues();
    }
    internal interface IVideoReference {
        string VideoLink { get; }
        string VideoId { get; }

    }
    /// <summary>
    /// progress defaults to null, so callers may omit it and implementations must accept a null
    /// callback.
    /// </summary>
    internal interface IHullComputer {
        System.Collections.Generic.IEnumerable<SoldeVik.IxdaVan.Utilities.ConvexHull.XtHullPoint> ComputeHull(SoldeVik.IxdaVan.Utilities.ConvexHull.XtHullPoint[] points, System.Action<int> progress = null);
    }

    /// <summary>
    /// Holds only -1 through -10, with no zero or positive member. OperationStatus repeats the same
    /// numbers as a separate type, so converting between them needs an explicit cast. A value of 0
    /// matches neither.
    /// </summary>
    public enum ResultCode : int {
        ErrorMinus1 = -1,
        ErrorMinus2 = -2,
        ErrorMinus3 = -3,
        ErrorMinus4 = -4,
        ErrorMinus5 = -5,
        ErrorMinus6 = -6,
        ErrorMinus7 = -7,
        ErrorMinus8 = -8,
        ErrorMinus9 = -9,
        ErrorMinus10 = -10,
    }
    /// <summary>
    /// customSelection defaults to null, so GetLayers can be called with the identify type alone.
    /// IsAppropriate tests one layer at a time.
    /// </summary>
    internal interface ILayerSelector {
        SoldeVik.IxdaVan.Core.IXtLayer[] GetLayers(SoldeVik.IxdaVan.Tools.IdentifyPro.IdentifyType identifyType, System.Collections.Generic.IEnumerable<SoldeVik.IxdaVan.Core.IXtLayer> customSelection = null);
        bool IsAppropriate(SoldeVik.IxdaVan.Core.IXtLayer layer);
    }
    internal interface IReorderWindowSettings {
        bool UseCompactReorderWindow { get; set; }

    }
    public enum OperationStatus : int {
        StatusMinus1 = -1,
        StatusMinus2 = -2,
        StatusMinus3 = -3,
        StatusMinus4 = -4,
        StatusMinus5 = -5,
        StatusMinus6 = -6,
        StatusMinus7 = -7,
        StatusMinus8 = -8,
        StatusMinus9 = -9,
        StatusMinus10 = -10,
    }
    public enum SwitchOption : int {
        Disabled = 0,
        Enabled = 1,
    }
    /// <summary>
    /// Another IUnknown-based COM interface whose seven methods occupy vtable slots in declaration
    /// order, so they must not be reordered. Most members take an IntPtr handle, which the
    /// marshaler passes as a plain pointer-sized value without managing what it points to.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("BD01001B-C818-4FE5-8EEE-F512105129A1")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    internal interface INativeRenderContext {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Attach([System.Runtime.InteropServices.In] IntPtr handle);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Release();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Detach([System.Runtime.InteropServices.In] IntPtr handle);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Unbind([System.Runtime.InteropServices.In] IntPtr handle);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Register([System.Runtime.InteropServices.In] IntPtr handle);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetOption(IntPtr handle, int value);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetScale([System.Runtime.InteropServices.In] double scale);
    }
    /// <summary>
    /// Both getters return COM interface pointers marshaled as Interface. The runtime wraps each in
    /// a runtime callable wrapper typed as INativeContourGrid or INativeRenderContext. If the
    /// native object does not support the requested interface, the cast fails.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.Guid("E41541E1-72C2-4C90-9561-66F09453AFD1")]
    internal interface INativeContextProvider {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        INativeContourGrid GetPrimaryContext();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        INativeRenderContext GetRenderContext();
    }
}
