/*
 * Public COM interface for a unique identifier whose value is an untyped variant, with a subtype,
 * a Generate call and an equality test. With no InterfaceType attribute it defaults to dual, which
 * matches the FDual flag.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SoldeVik.IxdaVan.Geoprocessing.Base
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("1714D59B-FB22-11D1-94A2-080009EEBECB")]
    public interface IAoUID
    {
        object Value
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        int SubType
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.I4)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.I4)]
            set;
        }

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Generate();

        /// <summary>
        /// VariantBool converts the COM VARIANT_BOOL result into a .NET bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool IsEqualTo([MarshalAs(UnmanagedType.Interface)] [In] IAoUID otherId);
    }
}
