using System.Runtime.InteropServices;
using SoldeVik.IxdaVan.Core;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.ViewModel;


namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
  ///<summary>
  /// A command to launch the Update Polygon Features tool
  ///</summary>
  [ComVisible(true)]
  [Guid("EC571036-7615-41DE-B591-5FCFD5C0E54B")]
  [ClassInterface(ClassInterfaceType.None)]
  [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.UpdatePolygonFeaturesCmd")]
  public sealed class UpdatePolygonFeaturesCmd : SoldeVikFreeCommand
  {
    /// <summary>
    /// Initializes an instance of the <see cref="UpdatePolygonFeaturesCmd"/> class.
    /// </summary>
    public UpdatePolygonFeaturesCmd()
      : base(XtSingleton<XtUpdatePolygonFeaturesTool>.Instance)
    {
    }

    /// <summary>
    /// Gets a value indicating whether the command is enabled.
    /// </summary>
    public override bool Enabled
    {
      get
      {
        var document = Document as IMxDocument;
        return document != null && document.FocusMap != null;
      }
    }

    /// <summary>
    /// When overridden, executes the command in concrete implementation
    /// </summary>
    protected override void DoExecute()
    {
      this.ShowToolDialog(doc =>
        new XtUpdatePolygonFeaturesVM(_xtTool, doc));
    }
  }
}
