namespace SoldeVik.IxdaVan.Core
{
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq.Expressions;
  using ESRI.ArcGIS.Carto;
  using ESRI.ArcGIS.Geodatabase;
  using ESRI.ArcGIS.Geoprocessing;
  using SoldeVik.Utils.Configurator;
  using SoldeVik.IxdaVan.Core.Enums;
  using SoldeVik.IxdaVan.Core.Geoprocessing;
  using SoldeVik.IxdaVan.Core.Utilities;
  using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;

  /// <summary>
  /// Special parameter for Table.
  /// </summary>
  public class XtTableParameter : XtBaseParameter<SoldeVikGPTableParameter>
                                , IXtAttributeTableParameter
  {
    private IXtTable _table;
    private bool _useSelectedObjects;

    public XtTableParameter(string toolName, string paramName, XtParameterType paramType = XtParameterType.Required, XtParameterDirection paramDirection = XtParameterDirection.Input)
      : base(toolName, paramName, paramType, paramDirection)
    {
      // by default is True.
      UseSelectedObjects = true;
    }

    public override void Reset()
    {
      base.Reset();
      _table = null;
    }

    /// <summary>
    /// Gets parameter edit interface.
    /// </summary>
    public IGPParameterEdit3 GpParameterEdit
    {
      get
      {
        return this.GpParameter.GpParameter as IGPParameterEdit3;
      }
    }

    /// <summary>
    /// Gets parameter info interface.
    /// </summary>
    public IGPParameter3 GpParameter3
    {
      get
      {
        return this.GpParameter.GpParameter as IGPParameter3;
      }
    }

    /// <summary>
    /// Gets or sets table.
    /// </summary>
    public IXtTable Table
    {
      get
      {
        if (_table == null)
        {
          var table = GpParameter.Table;

          if (table != null)
          {
            _table = XtAoFactory.Instance.ConstructXtTable(table);
          }
        }

        return _table;
      }

      set
      {
        _table = value;
        IGPValue gpValue;

        if (value != null)
        {
          gpValue = GpUtilities.MakeGPValueFromObject(value.OriginalObject);
          GpUtilities.RemoveInternalLayer(gpValue.GetAsText());
        }
        else
        {
          gpValue = GpUtilities.CreateParameterValue(string.Empty, GpParameter.DataType, GpParameter.Direction);
        }

        GpParameter.GpValue = gpValue;
        GpParameter.Altered = true;
        OnPropertyChanged(PropertyNames.Table);
        OnPropertyChanged(ParameterPropertyNames.AttributeTable.Fields);
        OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
        OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
        OnPropertyChanged(ParameterPropertyNames.DataSource.DatasetName);
      }
    }

    #region Implementation of IXtAttributeTableParameter

    /// <summary>
    /// Gets whether table has OID field.
    /// </summary>
    public bool HasOID
    {
      get
      {
        return _table == null
                 ? GpParameter.HasOID
                 : _table.HasOID;
      }
    }

    /// <summary>
    /// Gets name of OID field.
    /// </summary>
    public string OIDFieldName
    {
      get
      {
        return _table == null
                 ? GpParameter.OIDFieldName
                 : _table.OIDFieldName;
      }
    }

    /// <summary>
    /// Gets workspace where dataset is located.
    /// </summary>
    public IXtWorkspace Workspace
    {
      get
      {
        var xtWorkspace = _table != null
                            ? _table.Workspace
                            : null;

        if (xtWorkspace != null)
        {
          return xtWorkspace;
        }

        var workspace = GpParameter.Workspace;

        return workspace != null
                 ? XtAoFactory.Instance.ConstructXtWorkspace(workspace)
                 : null;
      }
    }

    /// <summary>
    /// Gets fields of table.
    /// </summary>
    public IXtFields Fields
    {
      get
      {
        var fields = this.GpParameter.Fields;
        return fields == null ? null : XtAoFactory.Instance.ConstructXtFields(fields);
      }
    }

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
        IGPValue gpValue = null;

        if (!string.IsNullOrWhiteSpace(value))
        {
          ITable mapTable;
          gpValue = GpUtilities.FindMapTable2(value, out mapTable) as IGPValue;

          if (gpValue == null)
          {
            gpValue = GpUtilities.CreateParameterValue(value, GpParameter.DataType, GpParameter.Direction);
          }
        }

        // Gettin' empty param, if path wasn't found.
        if (gpValue == null)
        {
          gpValue = GpUtilities.CreateParameterValue(string.Empty, GpParameter.DataType, GpParameter.Direction);
        }

        GpParameter.GpValue = gpValue;
        GpParameter.Altered = true;

        var table = GpParameter.Table;
        _table = table != null
                   ? XtAoFactory.Instance.ConstructXtTable(table)
                   : null;

        ValueAsText = value;
        OnPropertyChanged(ParameterPropertyNames.DataSource.DataSourcePath);
      }
    }
    #endregion

    #region Implementation of IXtAttributeTableAppropriate
    /// <summary>
    /// Gets a value, which indicates whether the table is non empty.
    /// </summary>
    public bool HasSelectedObjects
    {
      get
      {
        return SelectedObjectsCount > 0;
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
        var displayTable = GpParameter.Table as IDisplayTable;

        return displayTable == null
                 ? 0
                 : displayTable.DisplaySelectionSet.Count;
      }
    }

    /// <summary>
    /// Gets total objects count 
    /// </summary>
    public int TotalObjectsCount
    {
      get
      {
        var table = GpParameter.Table;

        return table == null
                 ? 0
                 : table.RowCount(new QueryFilterClass());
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
        var table = GpParameter.Table;

        if (table != null)
        {
          var helper = new DatasetInfoHelper(table);
          foreach (var pair in helper.Info)
          {
            info.Add(pair.Item1, pair.Item2);
          }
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
        var name = GpParameter.TableName;

        return name == null ? string.Empty : name;
      }
    }

    /// <summary>
    /// Gets filters.
    /// </summary>
    public IEnumerable Filters
    {
      get
      {
        return global::IxdaVan.ParameterFilterExtensions.GetGxObjectFilters(this, Direction);
      }
    }

    /// <summary>
    /// Get AO object.
    /// </summary>
    public object AoRef
    {
      get
      {
        if (Direction == XtParameterDirection.Input)
        {
          var xtTable = Table;
          if (xtTable != null)
          {
            return xtTable.OriginalObject;
          }
        }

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
        return new XtDataSourceDescriptor
        {
          Type = XtDatasetType.Table
        };
      }
    }

    /// <summary>
    /// Gets a value, which indicates whether the parameter is compatible with
    /// the specified data source descriptor.
    /// </summary>
    /// <param name="dataSourceDescriptor">The specified data source descriptor.</param>
    /// <returns>The value, which indicates whether the parameter is compatible
    /// with the specified data source descriptor.</returns>
    public bool IsDataSourceAppropriate(XtDataSourceDescriptor dataSourceDescriptor)
    {
      var param = GpParameter;

      if (param == null)
      {
        return false;
      }

      if (Direction == XtParameterDirection.Output)
      {
        return true;
      }

      return (dataSourceDescriptor.Type & XtDatasetType.Table) != 0;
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
      return !XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, global::IxdaVan.StringLookup.GetMessage("", 59564), Name);
    }

    /// <summary>
    /// Gets whether a dataset with specified path exists.
    /// </summary>
    public bool DataSourceExists
    {
      get
      {
        return GpUtilities.Exists(GpParameter3.Value);
      }
    }

    public static class PropertyNames
    {
      public static readonly string Table = ReflectionUtils.GetPropertyName((XtTableParameter x) => x.Table);
    }
  }
}
