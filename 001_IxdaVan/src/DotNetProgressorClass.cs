/*
 * Declares a COM-imported class through which managed code drives an unmanaged range-and-position
 * object. A caller can set a range and a position and read them back, attach a text description,
 * and poll a cancellation flag. None of the methods has a managed body. Each is extern and marked
 * InternalCall, so the runtime routes the call to the COM object created for the class GUID.
 */
namespace IxdaVan
{
    /// <summary>
    /// Class DotNetProgressorClass
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("CD9A28D3-69BC-4A22-B80B-7DC4EC6F8A0B")]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(2)))]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class DotNetProgressorClass : global::IxdaVan.IDotNetProgressor, global::IxdaVan.DotNetProgressor, global::BriteTra.Common.IProgressor
    {
        /// <summary>
        /// Both bounds are passed in-only as 32-bit integers, and nothing on the managed side
        /// checks their order.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetRange([global::System.Runtime.InteropServices.InAttribute()] int min, [global::System.Runtime.InteropServices.InAttribute()] int max);

        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetPosition([global::System.Runtime.InteropServices.InAttribute()] int position);

        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int GetPosition();

        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int GetMinPosition();

        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int GetMaxPosition();

        /// <summary>
        /// With BStr marshalling, the runtime hands the COM method a newly allocated BSTR copy of
        /// the string.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetDescription([global::System.Runtime.InteropServices.InAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string description);

        /// <summary>
        /// No result is cached here, so each call queries the COM object afresh.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool IsCancelled();
    }
}
