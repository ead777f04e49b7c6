namespace SoldeVik.IxdaVan.Core
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.IO;
  using ESRI.ArcGIS.Catalog;
  using ESRI.ArcGIS.Geodatabase;
  using SoldeVik.Utils.AL;
  using SoldeVik.IxdaVan.Core.Enums;
  using SoldeVik.IxdaVan.Core.Geoprocessing;

  /// <summary>
  /// Special parameter for Workspace.
  /// </summary>
  public class XtWorkspaceParameter : XtBaseParameter<SoldeVikGPWorkspaceParameter>
                                    ,IXtWorkspaceParameter
  {
    private XtDataSourceDescriptor _dataSourceType;
    private IEnumerable _filters;
    private readonly bool _shouldExist;
    private bool _useSelectedObjects;

    public XtWorkspaceParameter(string toolName, string paramName, XtParameterType paramType = XtParameterType.Required, XtParameterDirection paramDirection = XtParameterDirection.Input, bool withoutShapeWorkspace = false, bool shouldExist = true)
      : base(toolName, paramName, paramType, paramDirection)
    {
      if (withoutShapeWorkspace)
      {
        _filters = new List<IGxObjectFilter>
        {
          new GxFilterWorkspacesClass()
        };
      }

      _shouldExist = shouldExist;
    }

    /// <summary>
    /// Gets workspace.
    /// </summary>
    public IXtWorkspace Workspace
    {
      get
      {
        var workspace = GpParameter.Workspace;
        return workspace == null ? null : XtAoFactory.Instance.ConstructXtWorkspace(workspace);
      }
      set
      {
      }
    }

    /// <summary>
    /// Gets whether dataset should exist on disk.
    /// </summary>
    public bool ShouldExist
    {
      get
      {
        return _shouldExist;
      }
    }

    #region Implementation of IXtDataSourceAppropriate

    /// <summary>
    /// Gets or sets path to selected dataset.
    /// </summary>
    public string DataSourcePath
    {
      get
      {
        return ValueAsText;
      }

      set
      {
        ValueAsText = value;
        OnPropertyChanged(ParameterPropertyNames.DataSource.DataSourcePath);
      }
    }

    /// <summary>
    /// Gets a value, which indicates whether the dataset is non empty.
    /// </summary>
    public bool HasSelectedObjects
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Gets or sets whether to use only selected objects
    /// </summary>
    public bool UseSelectedObjects
    {
      get
      {
        return _useSelectedObjects;
      }

      set
      {
        _useSelectedObjects = value;
      }
    }

    /// <summary>
    /// Gets selected objects count
    /// </summary>
    public int SelectedObjectsCount
    {
      get
      {
        return 0;
      }
    }

    /// <summary>
    /// Gets total objects count 
    /// </summary>
    public int TotalObjectsCount
    {
      get
      {
        return 0;
      }
    }

    /// <summary>
    /// Gets additional info about dataset 
    /// </summary>
    public IDictionary<string, string> DatasetInfo
    {
      get
      {
        var info = new Dictionary<string, string>();
        var value = GpParameter.Workspace;

        bool isShapefileWorkspace = value != null && value.IsShapefileWorkspace();
        bool isFile = isShapefileWorkspace && File.Exists(DataSourceFullPath);

        var parent = (value is IDataset)
                       ? value as IDataset
                       : GpParameter.FeatureDataset;

        if (Direction == XtParameterDirection.Input)
        {
          if (parent != null && !isFile)
          {
            var helper = new DatasetInfoHelper(parent);
            foreach (var pair in helper.Info)
            {
              info.Add(pair.Item1, pair.Item2);
            }
          }
        }
        else if (parent != null)
        {
          info.Add(DatasetInfoHelper.NamePropertyName, parent.Name);
        }

        return info;
      }
    }

    /// <summary>
    /// Gets selected dataset name
    /// </summary>
    public string DatasetName
    {
      get
      {
        return DataSourcePath;
      }
    }

    /// <summary>
    /// Gets filters, choosen by user
    /// </summary>
    public IEnumerable Filters
    {
      get
      {
        return _filters ?? global::IxdaVan.ParameterFilterExtensions.GetGxObjectFilters(this, Direction);
      }
    }

    /// <summary>
    /// If possible, returns AO object, otherwise null.
    /// </summary>
    public object AoRef
    {
      get
      {
        return null;
      }
    }
    #endregion

    #region Implementation of IXtDataSourceAppropriate

    /// <summary>
    /// Gets data sources, which this parameter can process.
    /// </summary>
    public XtDataSourceDescriptor DataSourceType
    {
      get
      {
        return _dataSourceType ??
                  (_dataSourceType = new XtDataSourceDescriptor
                    {
                      Type = XtDatasetType.Workspace
                    });
      }
    }

    /// <summary>
    /// Gets whether the parameter is compatible with
    /// the specified data source descriptor.
    /// </summary>
    /// <param name="dataSourceDescriptor">The specified data source descriptor</param>
    /// <returns></returns>
    public bool IsDataSourceAppropriate(XtDataSourceDescriptor dataSourceDescriptor)
    {
      return GpParameter != null &&
        dataSourceDescriptor.Type == DataSourceType.Type;
    }
    #endregion

    /// <summary>
    /// Gets whether there are selected objects in parameters and toll
    /// have environment "Use selected objects".
    /// </summary>
    /// <param name="gpEnvManager">GP environment manager.</param>
    /// <returns></returns>
    public bool CanUseSelectedObjects(XtGpEnvManager gpEnvManager)
    {
      return false;
    }

    /// <summary>
    /// Gets whether a dataset with specified path exists.
    /// </summary>
    public bool DataSourceExists
    {
      get
      {
        return false;
      }
    }
  }
}
