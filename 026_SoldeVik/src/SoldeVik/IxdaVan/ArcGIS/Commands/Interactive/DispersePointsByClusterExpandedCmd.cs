using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.ArcGIS.Commands.Base;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.Interactive;
using BriteTra.Properties;
using IxdaVan;


namespace SoldeVik.IxdaVan.ArcGIS.Commands.Interactive
{
  ///<summary>A command that disperses clustered point features in an expanded pattern</summary>
  [ComVisible(true)]
  [Guid("FC4AAA43-2F58-4A72-A437-6A872C50639A")]
  [ClassInterface(ClassInterfaceType.None)]
  [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.DispersePointsByClusterExpandedCmd")]
  public sealed class DispersePointsByClusterExpandedCmd : InteractiveCommand
  {
    private readonly XtGeometryType _geomType = XtGeometryType.Points;

    /// <summary>
    /// Initializes a new instance of the <see cref="DispersePointsByClusterExpandedCmd"/> class.
    /// </summary>
    public DispersePointsByClusterExpandedCmd() :
      base(global::IxdaVan.StringLookup.Decrypt("", 61180))
    {
    }

    /// <summary>
    /// Gets the geometry type that this interactive command will work with.
    /// </summary>
    protected override XtGeometryType GeometryType
    {
      get { return _geomType; }
    }

    /// <summary>
    /// When overridden in a derived class, executes the command in concrete implementation
    /// </summary>
    protected override void DoExecute()
    {
      var document = Document as IMxDocument;
      if (document == null)
        return;

      try
      {
        List<IFeatureLayer> layers = LayerExtensions.GetFeatureLayers(document, GeometryType);

        var editLayers = this.PrepareLayersForEditing(layers);

        var operation = new UpdateGeometryOperation(document, Resources.Text02);

        Configurator.Configs.DisperseMethod method = Configurator.Configs.DisperseMethod.Cluster;
        Configurator.Configs.DispersePattern pattern = Configurator.Configs.DispersePattern.Expanded;
        var dispersePoints = DisperseFactory.Create(method, pattern);
        dispersePoints.DisperseLayers(editLayers, operation);

        // If any changes were made, "push" the operation onto the stack.
        // This saves the changes so that they can be edited and/or undone at a later time.
        if (!operation.IsEmpty)
          document.OperationStack.Do(operation);

        var result = operation.GetFeatures();
        ViewHelpers.RunHookActions(Application, result);
      }
      catch (Exception ex)
      {
        System.Windows.MessageBox.Show(
          ex.Message, global::IxdaVan.StringLookup.Decrypt("", 59495) + Name + global::IxdaVan.StringLookup.Decrypt("", 61172));

        Logging.Logger.Error(ex, global::IxdaVan.StringLookup.Decrypt("", 62933), Name);
      }
    }
  }
}
