using System;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Utils.AL;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
  /// <summary>
  /// GP parameter encapsulating a dataset or a workspace.
  /// </summary>
  public class SoldeVikGPDatasetAndWorkspaceParameter : SoldeVikGPParameterBase
  {
    #region Public Constructors

    /// <summary>
    /// Initializes a new instance of the class with an empty parameter name and display name
    /// </summary>
    public SoldeVikGPDatasetAndWorkspaceParameter()
        : this(string.Empty, string.Empty)
    { }

    /// <summary>
    /// Initializes a new instance of <see cref="SoldeVik.IxdaVan.Core.Geoprocessing.SoldeVikGPDatasetAndWorkspaceParameter" /> class for the given <paramref name="name"/> and <paramref name="displayName"/>.
    /// </summary>
    /// <param name="name">The name of the GP parameter.</param>
    /// <param name="displayName">Display name of the GP parameter.</param>
    public SoldeVikGPDatasetAndWorkspaceParameter(string name, string displayName)
        : this(name, displayName, esriGPParameterType.esriGPParameterTypeOptional)
    { }

    /// <summary>
    /// Initializes a new instance of <see cref="SoldeVik.IxdaVan.Core.Geoprocessing.SoldeVikGPDatasetAndWorkspaceParameter" /> class for the given <paramref name="name"/> and <paramref name="displayName"/> with the given <see cref="esriGPParameterType" />.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="displayName">Display name.</param>
    /// <param name="type">The type.</param>
    public SoldeVikGPDatasetAndWorkspaceParameter(string name, string displayName, esriGPParameterType type)
        : this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput)
    { }

    /// <summary>
    /// Initializes a new instance of <see cref="SoldeVik.IxdaVan.Core.Geoprocessing.SoldeVikGPDatasetAndWorkspaceParameter" /> class for the given <paramref name="name"/>, <paramref name="displayName"/>, <paramref name="type"/> and <paramref name="direction"/>.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="displayName">Display name.</param>
    /// <param name="type">The type.</param>
    /// <param name="direction">The direction.</param>
    /// <remarks>
    /// Sets the data type to <see cref="GPCompositeDataType" />, and sets up a dataset and a workspace filter.
    /// </remarks>
    public SoldeVikGPDatasetAndWorkspaceParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction)
        : base(name, displayName)
    {
      // Domain order matters: index 0 is the dataset domain and index 1 the workspace domain,
      // which the filter methods address by position.
      var compDomain = new GPCompositeDomainClass();
      compDomain.AddDomain(new GPDatasetDomainClass());
      compDomain.AddDomain(new GPWorkspaceDomainClass());
      this.Domain = compDomain;
      // Dataset and workspace data types together let the parameter accept either kind of input.
      var dType = new GPCompositeDataTypeClass();
      dType.AddDataType(new DEDatasetTypeClass());
      dType.AddDataType(new DEWorkspaceTypeClass());
      this.DataType = dType;
      this.ParameterType = type;
      this.Direction = direction;
    }

    #endregion

    /// <summary>
    /// Gets the dataset.
    /// </summary>
    public IDataset Dataset
    {
      get
      {
        var val = this.GpValue;
        while (val != null)
        {
          // An empty value gives null without trying to open anything.
          if (val.IsEmpty()) break;
          var d = GpUtilities.OpenDataset(val);
          while (d == null)
          {
            try
            {
              // When the value does not open as a dataset, its text is tried as a shapefile
              // workspace folder.
              var tool = WorkspaceExtensions.GetShapefileWorkspaceFactory();
              var fn = val.GetAsText();
              if (tool.IsWorkspace(fn))
              {
                d = (IDataset)tool.OpenFromFile(fn, 0);
                break;
              }
              // Otherwise a shapefile workspace is created from the path's parent folder and last
              // part, then opened.
              var wsName = tool.Create(System.IO.Path.GetDirectoryName(fn),
                                       System.IO.Path.GetFileName(fn),
                                       null, 0);
              while (wsName != null)
              {
                d = (IDataset)((IName)wsName).Open();
                break;
              }
            }
            catch (System.Runtime.InteropServices.COMException) { }
            catch (InvalidCastException) { }
            catch (NotImplementedException) { }
            break;
          }
          return d;
        }
        return null;
      }
    }

    /// <summary>
    /// Adds the dataset type filter.
    /// </summary>
    /// <param name="type">The dataset type.</param>
    public void AddDatasetTypeFilter(esriDatasetType type)
    {
      ((this.Domain as IGPCompositeDomain).get_Domain(0) as IGPDatasetDomain)
           .AddType(type);
    }

    /// <summary>
    /// Removes the dataset type filter.
    /// </summary>
    /// <param name="type">The dataset type.</param>
    public void RemoveDatasetTypeFilter(esriDatasetType type)
    {
      ((this.Domain as IGPCompositeDomain).get_Domain(0) as IGPDatasetDomain)
          .DeleteType(type);
    }

    /// <summary>
    /// Adds the workspace type filter.
    /// </summary>
    /// <param name="type">The workspace type.</param>
    public void AddWorkspaceTypeFilter(esriWorkspaceType type)
    {
      ((this.Domain as IGPCompositeDomain).get_Domain(1) as IGPWorkspaceDomain)
          .AddType(type);
    }

    /// <summary>
    /// Removes the workspace type filter.
    /// </summary>
    /// <param name="type">The workspace type.</param>
    public void RemoveWorkspaceTypeFilter(esriWorkspaceType type)
    {
      ((this.Domain as IGPCompositeDomain).get_Domain(1) as IGPWorkspaceDomain)
          .DeleteType(type);
    }
  }
}
