/*
 * Declares the COM interface through which managed code passes contour input into a native grid
 * object: segments, single points and point arrays, each with or without a value. The same
 * interface returns values for one point or for a batch. The interface is IUnknown-based, so calls
 * go through the native vtable, and the order of the members here must match the native
 * definition.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IxdaVan
{
    /// <summary>
    /// The runtime casts a COM object to this interface by QueryInterface with this IID, so the
    /// GUID must equal the native one.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("2ED7BD6B-DAAA-4109-BA11-12D96708C82D")]
    internal interface INativeContourGrid
    {
        /// <summary>
        /// The implementation is supplied at run time; none of these methods has a managed body.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddSegment([In] SoldeVik.IxdaVan.Tools.GridFromContours.XTPoint start, [In] SoldeVik.IxdaVan.Tools.GridFromContours.XTPoint end);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddPointWithValue([In] SoldeVik.IxdaVan.Tools.GridFromContours.XTPoint point, [In] double value);

        /// <summary>
        /// The array is passed as a bare C pointer with no length, so count tells the native side
        /// how many elements to read and must not exceed points.Length.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddPointArray([In][MarshalAs(UnmanagedType.LPArray)] SoldeVik.IxdaVan.Tools.GridFromContours.XTPoint[] points, [In] int count, [In] double value);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddSegmentWithValue([In] SoldeVik.IxdaVan.Tools.GridFromContours.XTPoint start, [In] SoldeVik.IxdaVan.Tools.GridFromContours.XTPoint end, [In] double value);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddPointArrayWithValue([In][MarshalAs(UnmanagedType.LPArray)] SoldeVik.IxdaVan.Tools.GridFromContours.XTPoint[] points, [In] int count, [In] double value);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Reset();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void EndBuild();

        /// <summary>
        /// With no MarshalAs on the return, the bool travels as a 4-byte Win32 BOOL, unlike the
        /// VARIANT_BOOL results of INativeToolHandle.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool TryGetValue([In] SoldeVik.IxdaVan.Tools.GridFromContours.XTPoint point, out double value);

        /// <summary>
        /// Both outputs come back as SAFEARRAYs, which carry their own bounds, so the native side
        /// decides the size of the managed arrays.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetGridResults([In][MarshalAs(UnmanagedType.LPArray)] SoldeVik.IxdaVan.Tools.GridFromContours.XTPoint[] points, [In] int count, [MarshalAs(UnmanagedType.SafeArray)] out double[] values, [MarshalAs(UnmanagedType.SafeArray)] out bool[] valid);
    }
}
