namespace SoldeVik.IxdaVan.Core.Utilities
{
  using System;
  using System.IO;
  using System.Linq;

  using ESRI.ArcGIS.Catalog;
  using ESRI.ArcGIS.DataSourcesFile;
  using ESRI.ArcGIS.esriSystem;
  using ESRI.ArcGIS.Geodatabase;
  using ESRI.ArcGIS.Geoprocessing;

  using SoldeVik.Utils.AL;
  using SoldeVik.Utils.Configurator.Configs;
  using SoldeVik.IxdaVan.Core.Geoprocessing;
  using SoldeVik.IxdaVan.Logging;
  using SoldeVik.IxdaVan.Utilities;

  #region XtGpUtilities class

  /// <summary>
  /// Collection of GP utilities.
  /// </summary>
  public partial class XtGpUtilities
  {
    /// <summary>
    /// Generates the output parameter's default value.
    /// </summary>
    /// <param name="gpEnvManager">The GP environment manager.</param>
    /// <param name="toolName">The tool internal name.</param>
    /// <param name="outParam">The output parameter.</param>
    /// <param name="inParam">The input parameter.</param>
    /// <param name="forceGenerate">if set to <c>true</c>, always generates the <paramref name="outParam" /> value disregarding the Altered and Configs.GenerateDefaultOutputValue - used for calls from OnUpdateParameters.</param>
    /// <param name="useEmptyOutParameter">if set to <c>true</c>, uses a brand new empty output parameter, otherwise the output parameter's own GP parameter.</param>
    /// <param name="overwrite">if set to <c>true</c>, generates unique default values. Otherwise the values are overwritable</param>
    public static void GenerateDefaultOutputValue(
        object gpEnvManager,
        string toolName,
        IXtParameter outParam,
        IXtParameter inParam,
        bool forceGenerate = false,
        bool useEmptyOutParameter = false,
        bool overwrite = false)
    {
      if (inParam.GpParameter.GpValue is IGPValue == false || (inParam.GpParameter.GpValue as IGPValue).IsEmpty())
      {
        return;
      }

      if ((outParam.GpParameter.Altered || !Configs.Instance.Behavior.GenerateDefaultOutputValue) && !forceGenerate)
      {
        return;
      }

      // after each GenerateDefaultOutputValue call, Altered property will be reset to true, to prevent consequent calls for the Output parameter
      outParam.GpParameter.Altered = false;

      var gpEnvManagerTmp = gpEnvManager as IGPEnvironmentManager;

      if (gpEnvManagerTmp == null)
      {
        gpEnvManagerTmp = Activator.CreateInstance(System.Type.GetTypeFromCLSID(typeof(GPEnvironmentManagerClass).GUID)) as IGPEnvironmentManager;
      }

      string persistentOutputFileExtension = string.Empty;

      // determine the output type (table or feature class or raster)
      IGPDataType desiredGeoDatasetType = outParam.GpParameter.GpParameter.DataType;

      IDatasetName featureDatasetName = null;
      IWorkspace workspace = null;

      // clone it -  we want input parameter not to be touched
      IGPValue tmpGpValue = (IGPValue)(inParam.GpParameter.GpValue as IClone).Clone();

      string dataSourceFullPath = null;
      string tableName = string.Empty;
      IWorkspace parsedWorkspace = null;

      try
      {
        IFeatureDataset featureDataset = null;

        // parse data source path
        IXtFileParameter inFileParam = inParam as IXtFileParameter;

        // Try to just decode the DETable and get the FullName from that
        IGPValue tmpFileParamGpValue = inParam.GpParameter.GpValue;

        if (inParam.GpParameter as IXToolsGpMultipleValueParameter != null)
        {
          try
          {
            tmpFileParamGpValue = ((IXToolsGpMultipleValueParameter)inParam.GpParameter).GetValue(0);
          }
          catch
          {
          }
        }

        IDETable deTable = GpUtilities.DecodeDETable(tmpFileParamGpValue);

        if (deTable != null || inFileParam != null)
        {
          dataSourceFullPath = deTable != null ? ((IDataElement)deTable).CatalogPath : inFileParam.FullName;

          var inParamWithDataSource = inParam as IXtDataSourceParameter;
          var fileDataSource = inParamWithDataSource != null ? inParamWithDataSource.AoRef as IDataset : null;
          var parentDataSourceToolPath = fileDataSource != null ? fileDataSource.FullName as IDatasetName : null;

          if (parentDataSourceToolPath != null && parentDataSourceToolPath.WorkspaceName.Type == esriWorkspaceType.esriRemoteDatabaseWorkspace &&
            !string.Equals(dataSourceFullPath.Split(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries)
            .FirstOrDefault(), WorkspaceUtils.GetLocalizedConnectionPrefix(), StringComparison.OrdinalIgnoreCase))
          {
            // remote database connection path can be abbreviated on the entering
            var abbreviatedPathName = WorkspaceUtils.ConnectionUtils.AbbreviateRemotePathName(dataSourceFullPath, parentDataSourceToolPath.WorkspaceName);

            if (!string.IsNullOrWhiteSpace(abbreviatedPathName))
            {
              dataSourceFullPath = abbreviatedPathName;
              tmpGpValue.SetAsText(dataSourceFullPath);
            }
          }

          ParseTableOrFeatureClassPath(dataSourceFullPath, out tableName, out parsedWorkspace, out featureDataset);

          // try to parse the input data set name once more, relative to the parent data source
          if (string.IsNullOrEmpty(tableName))
          {
            if (deTable != null && parentDataSourceToolPath != null)
            {
              ParseTableOrFeatureClassPath(dataSourceFullPath, out tableName, out parsedWorkspace, out featureDataset, parentDataSourceToolPath);
            }
          }

          if (deTable is IDEShapeFile || deTable is IDEDbaseTable || inFileParam != null)
          {
            if (desiredGeoDatasetType is IDEFeatureClassType)
            {
              persistentOutputFileExtension = FileExtensions.Shp;
            }
            else if (desiredGeoDatasetType is IDETableType)
            {
              persistentOutputFileExtension = FileExtensions.Dbf;
            }
            else if (desiredGeoDatasetType is IDEFileType && parsedWorkspace != null && parsedWorkspace.IsSdeWorkspace() == false)
            {
              persistentOutputFileExtension = Path.GetExtension(dataSourceFullPath);
              dataSourceFullPath = Path.ChangeExtension(dataSourceFullPath, null);
              ParseTableOrFeatureClassPath(dataSourceFullPath, out tableName, out parsedWorkspace, out featureDataset);
            }
          }

          if (!string.IsNullOrWhiteSpace(dataSourceFullPath))
          {
            try
            {
              if (desiredGeoDatasetType is IDERasterDatasetType)
              {
                if (GpUtilities.CreateRasterDatasetName(dataSourceFullPath) is IDatasetName rasterDatasetName)
                {
                  workspace = ((IName)rasterDatasetName.WorkspaceName).Open() as IWorkspace;
                  SetWorkspaceOutputPath(workspace, tmpGpValue, inParam.DataSourceFullPath);
                }
              }
              else
              {
                // if the input is a raster band, trim the path down to the raster dataset
                if (deTable is IDERasterBand)
                {
                  dataSourceFullPath = TrimFileName(dataSourceFullPath);
                }

                // format the table reference
                if (GpUtilities.CreateFeatureClassName(dataSourceFullPath) is IFeatureClassName featureClassName)
                {
                  featureDatasetName = featureClassName.FeatureDatasetName;
                  // also get the workspace name
                  if (featureClassName as IDatasetName is IDatasetName featureClassDatasetName)
                  {
                    workspace = ((IName)featureClassDatasetName.WorkspaceName).Open() as IWorkspace;
                  }
                }

                if (workspace == null)
                {
                  // otherwise the fc may not exist - try to get by the name
                  var datasetNameTableOrFeatureClass = CreateTableName(dataSourceFullPath);
                  if (datasetNameTableOrFeatureClass != null)
                  {
                    workspace = ((IName)datasetNameTableOrFeatureClass.WorkspaceName).Open() as IWorkspace;
                  }
                }
              }
            }
            catch
            {
            }
          }
        }
        else if (inParam is IXtDataSourceParameter)
        {
            IXtDataSourceParameter inDataSourceParam = inParam as IXtDataSourceParameter;

            dataSourceFullPath = inDataSourceParam.DataSourcePath;

          if (!string.IsNullOrWhiteSpace(dataSourceFullPath))
          {
            ParseTableOrFeatureClassPath(dataSourceFullPath, out tableName, out parsedWorkspace, out featureDataset);
          }
          
        }
        else if (inParam is IXtMultipleDataSourceParameter)
        {
            IXtMultipleDataSourceParameter inDataSourceParam = inParam as IXtMultipleDataSourceParameter;

            if (inDataSourceParam.DataSourcesCount > 0)
            {
              dataSourceFullPath = inDataSourceParam[0].DataSourcePath;
            }

            if (!string.IsNullOrWhiteSpace(dataSourceFullPath))
            {
              ParseTableOrFeatureClassPath(dataSourceFullPath, out tableName, out parsedWorkspace, out featureDataset);
            }
        }
      }
      catch
      {
      }

      if (string.IsNullOrEmpty(tableName))
      {
        if (!string.IsNullOrEmpty(dataSourceFullPath))
        {
          // use the data source file name
          tableName = Path.GetFileNameWithoutExtension(dataSourceFullPath);
        }
      }

      if (string.IsNullOrEmpty(tableName))
      {
        // use the tool display name
        tableName = toolName;
      }

      try
      {
        IGPParameter gpParam = outParam.GpParameter.GpParameter;

        if (useEmptyOutParameter)
        {
          // a brand new parameter is used for defaults output value generation
          gpParam = new GPParameterClass();

          // we need to set up the parameter type before we use it for default output value generation, otherwise we won't get what we want
          ((IGPParameterEdit)gpParam).DataType = inParam.GpParameter.DataType;
        }

        if (workspace == null)
        {
          var inputDataSourcePath = inParam.DataSourceFullPath;

          // attempt to use the workspace of the input raster
          if (desiredGeoDatasetType is IDERasterDatasetType)
          {
            if (!string.IsNullOrWhiteSpace(inputDataSourcePath))
            {
              try
              {
                if (GpUtilities.CreateRasterDatasetName(inputDataSourcePath) is IDatasetName rasterDatasetName)
                {
                  workspace = ((IName)rasterDatasetName.WorkspaceName).Open() as IWorkspace;
                  SetWorkspaceOutputPath(workspace, tmpGpValue, inParam.DataSourceFullPath);
                }
              }
              catch
              {
              }
            }
          }
        }

        IGPValue outputValue = tmpGpValue;

        // if this dataset, we need a catalog path + desired name, not a workspace path!
        if (outParam is XtFileParameter)
        {
          if (parsedWorkspace != null)
          {
            var wsPath = parsedWorkspace.PathName;
            if (wsPath.EndsWith(@"\sde") == true)
            {
              // SDE workspace path needs a trailing separator to be combined with the output name
              wsPath += Path.DirectorySeparatorChar;
            }

            outputValue = (tmpGpValue as IClone)?.Clone() as IGPValue;

            if (outputValue != null)
            {
              outputValue.SetAsText(Path.Combine(wsPath, tableName));
            }
          }
        }

        // we want to generate the output parameter value here
        int maxFeatureClassNameLength = workspace.GetMaxFeatureClassNameLength();

        IGPValue resultValue = GpUtilities.GenerateDefaultOutputValue(gpEnvManagerTmp, toolName, gpParam, outputValue, null, maxFeatureClassNameLength);

        resultValue = ResolveOutputValue(resultValue, outputValue, tableName, gpEnvManagerTmp, toolName, gpParam, maxFeatureClassNameLength);

        bool shapefileUsedAsOutputFB = false;

        // check if the output is a file, if yes, we may need to adjust the extension of the output value
        if (outParam is XtFileParameter outFileParam)
        {
          var inFileSource = inParam as IXtFileParameter;

          string inputName = inParam is IXtFileParameter ? inFileSource.FullName : null;

          if (inParam is IXtFileParameter)
          {
            if (string.IsNullOrEmpty(inputName))
            {
              // no action required
              return;
            }
          }

          var outputName = outFileParam.FullName;

          if (!(inParam is IXtFileParameter))
          {
            if (!string.IsNullOrEmpty(outputName))
            {
              // no action required
              return;
            }
          }

          // do not proceed if the input name is the same as the output name
          if (!string.IsNullOrEmpty(outputName))
          {
            if (string.Equals(inputName, outputName, StringComparison.OrdinalIgnoreCase))
            {
              if (forceGenerate == false)
              {
                return;
              }
            }
          }

          if (parsedWorkspace != null)
          {
            if (parsedWorkspace.IsSdeWorkspace())
            {
              // for SDE workspaces the output is placed into the application's default database
              if (SoldeVik.Utils.AL.ArcGisUtils.Application is IGxCatalogDefaultDatabase xApplication)
              {
                var dbPath = Path.GetDirectoryName(xApplication.DefaultDatabaseName.PathName);
                var outputFileName = Path.GetFileName(resultValue.GetAsText());

                resultValue.SetAsText(Path.Combine(dbPath, outputFileName));
              }
            }
          }

          string outputValueText = resultValue.GetAsText();

          // ensure the output extension is set properly
          string desiredExtension = outFileParam.DesiredExtension;

          if (!string.IsNullOrWhiteSpace(desiredExtension))
          {
            if (string.IsNullOrEmpty(persistentOutputFileExtension))
            {
              // set up the desired output extension by replacing the current file extension with the desired one
              outputValueText = Path.ChangeExtension(outputValueText, desiredExtension);
            }
          }

          // let's check if the persistent output file extension is a known one, if so, set the GP Value
          if (!string.IsNullOrEmpty(persistentOutputFileExtension))
          {
            foreach (var outputShpExtension in KnownExtensions)
            {
              if (string.Equals(outputShpExtension, persistentOutputFileExtension, StringComparison.OrdinalIgnoreCase))
              {
                // the output value points at the input file
                shapefileUsedAsOutputFB = true;
                outputValueText = inFileSource != null ? inFileSource.FullName : null;
                resultValue.SetAsText(outputValueText);

                break;
              }
            }
          }

          // generate unique default values in cases where the output file already exists
          if (overwrite)
          {
            if (!string.IsNullOrWhiteSpace(outputValueText))
            {
              if (File.Exists(outputValueText))
              {
                var existingValueText = outputValueText;

                var fileDirectory = Path.GetDirectoryName(existingValueText);
                var fileName = Path.GetFileNameWithoutExtension(existingValueText);
                var fileExtension = Path.GetExtension(existingValueText);

                resultValue.SetAsText(Enumerable
                  .Range(1, int.MaxValue)
                  .Select(i => Path.Combine(fileDirectory, $"{fileName}_{i}{fileExtension}"))
                  .FirstOrDefault(path => !File.Exists(path)));
              }
            }
          }
        }

        if (GpUtilities.IsDatasetType(resultValue))
        {
          if (shapefileUsedAsOutputFB == false)
          {
            if (resultValue is IDataElement dataSource)
            {
              // there have to be no duplicate names in the resulting value, otherwise old one will be overwritten
              MakeUniqueName(resultValue, maxFeatureClassNameLength);

              SetDatasetCatalogPath(workspace, featureDatasetName, dataSource);
            }
          }
        }

        // set up the final output value
        outParam.GpParameter.GpValue = resultValue;

        // for raster the output set-up is done after the output value is set
        if (desiredGeoDatasetType is IDERasterDatasetType)
        {
          if (resultValue is IDataElement outputDataSource)
          {
            if (GpUtilities.CreateRasterDatasetName(outputDataSource.CatalogPath) is IDatasetName rasterDatasetName)
            {
              workspace = ((IName)rasterDatasetName.WorkspaceName).Open() as IWorkspace;
            }
          }

          AdjustDefaultOutputRasterName(workspace, outParam);
        }

        if (resultValue != null && resultValue.IsEmpty() == false)
        {
          // flag the param as properly setup
          outParam.GpParameter.Altered = true;
        }

        outParam.ForcePropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
        outParam.ForcePropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
      }
      catch (Exception error)
      {
        SoldeVik.IxdaVan.Logging.Logger.Error(error, Properties.Resources.ERROR_DEFAULT_VALUE_GEN_FAILED);
      }
    }
  }

  #endregion
}
