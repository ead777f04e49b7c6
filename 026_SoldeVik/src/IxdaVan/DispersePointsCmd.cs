using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.ArcGIS.Commands.Base;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools.DispersePoints;
using SoldeVik.IxdaVan.Tools.Interactive;
using Resources = BriteTra.Properties.Resources;

namespace IxdaVan
{
  /// <summary>
  ///  A command to disperse point features of layers in the edit workspace.
  /// </summary>
  internal sealed class DispersePointsCmd : InteractiveCommand
  {
    private readonly XtGeometryType _geomType = XtGeometryType.Points;

    /// <summary>
    /// Initializes a new instance of the <see cref="DispersePointsCmd"/> class.
    /// </summary>
    public DispersePointsCmd()
      : base(XtSingleton<XtDispersePointsTool>.Instance)
    {
      // Get the image from embedded resources
      _bitmap = SoldeVik.IxdaVan.UI.Images.ImageManager.GetBitmap(StringLookup.Decrypt("", 59316));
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

        layers = layers.Where(IsInEditWorkspace).ToList();

        var editLayers = this.PrepareLayersForEditing(layers);

        var operation = new UpdateGeometryOperation(document, Resources.Text02);

        var dispersePoints = DisperseFactory.Create(
          Configurator.Configs.DisperseMethod.FixedDistance, Configurator.Configs.DispersePattern.Random);
        dispersePoints.DisperseLayers(editLayers, operation);

        // If any changes were made, "push" the operation onto the stack.
        // This saves the changes so that they can be edited and/or undone at a later time.
        if (!operation.IsEmpty)
          document.OperationStack.Do(operation);
      }
      catch (Exception ex)
      {
        System.Windows.MessageBox.Show(
          ex.Message, StringLookup.Decrypt("", 59495) + Name + StringLookup.Decrypt("", 61172));

        SoldeVik.IxdaVan.Logging.Logger.Error(ex, StringLookup.Decrypt("", 62933), Name);
      }
    }

    private bool IsInEditWorkspace(IFeatureLayer layer)
    {
      return ((IDataset)layer.FeatureClass).Workspace == Editor.EditWorkspace;
    }
  }
}
