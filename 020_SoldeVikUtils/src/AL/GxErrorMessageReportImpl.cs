/*
 * Declares two managed views of one COM interface, both bound to the same GUID and passing the
 * show-message flag as a VARIANT_BOOL. One view reaches the flag through explicit get_ and set_
 * methods, the other through a property.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SoldeVik.Utils.Properties;
using SoldeVik.Utils.Configurator.PropertyValidation;

namespace SoldeVik.Utils.AL
{
    /// <summary>
    /// The interface derives from IUnknown, so each call is bound by its position in the vtable,
    /// and the declaration order of these two methods decides which native slot each reaches.
    /// </summary>
    [ComImport]
    [Guid("7ED88FD4-71D4-4aad-B22F-A1C3EBE6BDEF")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface IGxErrorMessageReportImpl2
    {
        /// <summary>
        /// Sets show message flag
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void set_ShowMessage([In] [MarshalAs(UnmanagedType.VariantBool)] bool value);

        /// <summary>
        /// Gets show message flag
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        bool get_ShowMessage();
    }

    [ComImport]
    [Guid("7ED88FD4-71D4-4aad-B22F-A1C3EBE6BDEF")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    public interface IGxErrorMessageReportImpl
    {
        /// <summary>
        /// Show message type
        /// </summary>
        bool ShowMessage
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: MarshalAs(UnmanagedType.VariantBool)]
            set;
        }
    }
}
