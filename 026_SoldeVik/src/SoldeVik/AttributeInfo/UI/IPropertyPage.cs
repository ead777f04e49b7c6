/*
 * COM import of the property-page interface that lets managed code drive a page. A caller gives it
 * a site, passes the objects to edit, activates it inside a parent window, then shows, moves,
 * applies or deactivates it. Accelerator messages and help requests are forwarded to it as well.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;

namespace SoldeVik.AttributeInfo.UI
{
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("B196B28D-BAB4-101A-B69C-00AA00341D07")]
    public interface IPropertyPage
    {
        /// <summary>
        /// Nothing here uses PreserveSig, so a failing HRESULT from any method is raised by the
        /// interop layer as an exception instead of being returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetPageSite([In] [MarshalAs(UnmanagedType.Interface)] IPropertyPageSite pPageSite);

        /// <summary>
        /// bModal is an int flag in which any nonzero value requests modal behaviour.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Activate(IntPtr hWndParent, [In] ref tagRECT pRect, [In] int bModal);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Deactivate();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetPageInfo(out tagPROPPAGEINFO pPageInfo);

        /// <summary>
        /// ppUnk is declared as a single ref object, so one object is passed, with cObjects giving
        /// the count.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetObjects([In] uint cObjects, [In] [MarshalAs(UnmanagedType.IUnknown)] ref object ppUnk);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Show([In] uint nCmdShow);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Move([In] ref tagRECT pRect);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void IsPageDirty();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Apply();

        [MethodImpl(MethodImplOptions.InternalCall)]
        void Help([In] [MarshalAs(UnmanagedType.LPWStr)] string pszHelpDir);

        [MethodImpl(MethodImplOptions.InternalCall)]
        void TranslateAccelerator([In] ref tagMSG pMsg);
    }
}
