/*
 * Declares the COM property page interface so managed code can call a page through its interface
 * pointer. The GUID identifies the interface, and InterfaceIsIUnknown means the methods map to
 * vtable slots in declaration order, so reordering or removing members would call the wrong slot.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;

namespace SoldeVik.AttributeInfo.UI
{
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("B196B28D-BAB4-101A-B69C-00AA00341D07")]
    public interface IPropertyPage
    {
        /// <summary>
        /// With the default signature transformation, a failing HRESULT from these methods is
        /// thrown as an exception, and success codes are not returned to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetPageSite([In, MarshalAs(UnmanagedType.Interface)] IPropertyPageSite pPageSite);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Activate(IntPtr hWndParent, [In] ref tagRECT pRect, [In] int bModal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Deactivate();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetPageInfo(out tagPROPPAGEINFO pPageInfo);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetObjects([In] uint cObjects, [In, MarshalAs(UnmanagedType.IUnknown)] ref object ppUnk);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Show([In] uint nCmdShow);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Move([In] ref tagRECT pRect);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void IsPageDirty();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Apply();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Help([In, MarshalAs(UnmanagedType.LPWStr)] string pszHelpDir);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void TranslateAccelerator([In] ref tagMSG pMsg);
    }

}
