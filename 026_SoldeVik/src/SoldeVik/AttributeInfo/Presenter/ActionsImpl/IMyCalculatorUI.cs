/*
 * Imports a COM field-calculator dialog interface by GUID. The caller sets the table, selection
 * set, query filter, callback and field through write-only properties, then calls DoModal with a
 * parent window handle.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.GeoDatabaseUI;
using ESRI.ArcGIS.Geometry;

namespace SoldeVik.AttributeInfo.Presenter.ActionsImpl
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    [Guid("309194D6-CCEB-11D2-9F24-00C04F6BC886")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMyCalculatorUI
    {
        /// <summary>
        /// The interface is IUnknown-based, so the declared member order must match the COM vtable;
        /// the DispIds follow one another upward from this value.
        /// </summary>
        [DispId(1610678272)]
        ITable Table
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(1610678273)]
        ISelectionSet SelectionSet
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(1610678274)]
        IQueryFilter QueryFilter
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(1610678275)]
        ITableDataCallback Callback
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        [DispId(1610678276)]
        string Field
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }

        /// <summary>
        /// PreserveSig keeps the HRESULT as the int return instead of turning failures into
        /// exceptions, so the caller checks it. The envelope comes back through env.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int DoModal([In] [ComAliasName("ESRI.ArcGIS.esriSystem.OLE_HANDLE")] int parentWindow, [MarshalAs(UnmanagedType.Interface)] out IEnvelope env);
    }
}
