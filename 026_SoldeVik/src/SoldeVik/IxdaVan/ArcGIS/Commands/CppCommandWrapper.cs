/*
 * Declares P/Invoke entry points into the native IxdaVan.dll. CreateCommandExecutor returns a
 * handle for a command ID, and the DoExecute variants act on that handle: one with an operation
 * code and a pointer argument, one with a file name and coordinates, and one with an operation
 * code and coordinates.
 */
using System;
using System.Runtime.InteropServices;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
  /// <summary>
  /// Members take default integer values counting up from 0, so inserting or reordering members
  /// changes the numbers they stand for.
  /// </summary>
  public enum Commands
  {
    CatalogPreview,
    FeatureReport,
    TableRestructure,
    CreateTable,
    IdentifyPro
  }

  public enum Operations
  {
    Create,
    Click,
    GetHWND,
    Cursor,
    NewDocument,
    CloseDocument,
    MouseDown,
    MouseUp,
    MouseMove
  }

  public static class CppCommandWrapper
  {
    [DllImport("IxdaVan.dll")]
    public extern static IntPtr CreateCommandExecutor(int commandID);
    [DllImport("IxdaVan.dll")]
    public extern static int DoExecute(IntPtr handle, int opCode, IntPtr param);

    /// <summary>
    /// With CharSet.Unicode and LPWStr, the file name is passed as a null-terminated UTF-16
    /// pointer.
    /// </summary>
    [DllImport("IxdaVan.dll", CharSet = CharSet.Unicode)]
    public extern static int DoExecute2(IntPtr handle, [In] [MarshalAs(UnmanagedType.LPWStr)] string fileName, int x, int y);

    [DllImport("IxdaVan.dll")]
    public extern static int DoExecute3(IntPtr handle, int opCode, int x, int y);
  }
}
