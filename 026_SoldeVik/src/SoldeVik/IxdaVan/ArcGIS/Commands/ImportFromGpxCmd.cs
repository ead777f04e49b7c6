using System.Runtime.InteropServices;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel;


namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
  ///<summary>
  /// A command to launch the Import From GPX tool
  ///</summary>
  [ComVisible(true)]
  [Guid("833FAE73-F8E5-441E-AE24-7E1EF8C615C7")]
  [ClassInterface(ClassInterfaceType.None)]
  [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.ImportFromGpxCmd")]
  public sealed class ImportFromGpxCmd : SoldeVikPaidCommand
  {
    /// <summary>
    /// Initializes an instance of the <see cref="ImportFromGpxCmd"/> class.
    /// </summary>
    public ImportFromGpxCmd()
      : base(XtSingleton<XtImportFromGpxTool>.Instance)
    {
    }

    /// <summary>
    /// Gets a value indicating whether the command is enabled.
    /// </summary>
    public override bool Enabled
    {
      get
      {
        var document = Document as ESRI.ArcGIS.ArcMapUI.IMxDocument;
        return document != null && document.FocusMap != null;
      }
    }

    /// <summary>
    /// When overridden, executes the command in concrete implementation
    /// </summary>
    protected override void DoExecute()
    {
      this.ShowToolDialog(doc =>
        new  XtImportFromGpxVM(_xtTool, doc));
    }
  }
}
