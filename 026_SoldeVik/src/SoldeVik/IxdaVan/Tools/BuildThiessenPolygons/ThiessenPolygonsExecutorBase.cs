/*
 * Builds a polygon output feature class from an input feature layer and leaves the actual polygon
 * construction to a subclass. Callers set the public properties and then call Execute. Execute
 * checks the license state, validates the inputs, fills in a missing spatial reference, replaces
 * any existing output class of the same name, and builds the output schema by cloning the input
 * fields. The list of input field indexes collected while the schema is built is passed to
 * ExecuteInternal as the field mapping. Shapefile outputs get adjusted resolution and tolerance
 * before the subclass runs, and a spatial index after it.
 */
namespace SoldeVik.IxdaVan.Tools.BuildThiessenPolygons
{
  using Common;
  using Common.Converters;
  using Common.Licensing;
  using ESRI.ArcGIS.Carto;
  using ESRI.ArcGIS.Geodatabase;
  using ESRI.ArcGIS.Geometry;
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using Utils.Logging;
  using ESRI.ArcGIS.esriSystem;
using SoldeVik.IxdaVan.Tools.Properties;

  public abstract class ThiessenPolygonsExecutorBase
  {
    private IFeatureLayer inputFeatureLayer;
    private bool useSelectedFeatures;
    /// <summary>
    /// Holds either a workspace or a feature dataset; OutputWorkspace resolves both to a workspace,
    /// and any other value fails validation as invalid storage.
    /// </summary>
    private object outputStorage;
    private string outputFeatureClassName;
    private ISpatialReference outputSpatialReference;
    private IEnvelope extent;
    private bool expandExtent;
    private string idFieldName;

    public IFeatureLayer InputFeatureLayer
    {
      get { return this.inputFeatureLayer; }
      set { this.inputFeatureLayer = value; }
    }

    public bool UseSelectedFeatures
    {
      get { return this.useSelectedFeatures; }
      set { this.useSelectedFeatures = value; }
    }

    public object OutputStorage
    {
      get { return this.outputStorage; }
      set { this.outputStorage = value; }
    }

    public string OutputFeatureClassName
    {
      get { return this.outputFeatureClassName; }
      // Trimmed on assignment so surrounding spaces never reach dataset name correction; null
      // stays null.
      set { this.outputFeatureClassName = (value != null) ? value.Trim() : null; }
    }

    public ISpatialReference OutputSpatialReference
    {
      get { return this.outputSpatialReference; }
      set { this.outputSpatialReference = value; }
    }

    public IEnvelope Extent
    {
      get { return this.extent; }
      set { this.extent = value; }
    }

    public bool ExpandExtent
    {
      get { return this.expandExtent; }
      set { this.expandExtent = value; }
    }

    /// <summary>
    /// Returns the newly created feature class or throws; trackCancel may be null, and it is
    /// wrapped in a helper that is disposed when the method exits.
    /// </summary>
    public IFeatureClass Execute(ITrackCancel trackCancel = null)
    {
      #region license check

      if (License.TimeLimitedLicense.Lic.NeedHostID)
      {
        if (License.TimeLimitedLicense.Lic.HostID is null || License.TimeLimitedLicense.Lic.HostID != global::IxdaVan.MachineIdentity.MachineCode)
        { throw new InvalidOperationException(); }
      }
      switch (License.TimeLimitedLicense.Lic.UsageType)
      {
        case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
        case ObriNo.Licensing.Core.LicenseUsageType.Trial:
          // For perpetual and trial licenses, the window start is the latest of the protection
          // date, creation date and activation date. The end is the earliest of the activation
          // date plus the activation limit, the expiration date when it is enabled, and the
          // protection date plus the day limit. Example: no protection date and activation on the
          // 1st with a 30-day activation limit gives a window from the 1st to the 31st.
          DateTime startDate = (License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate is null ? new DateTime(1, 1, 1) : License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value);
          DateTime minDate = DateTime.MinValue;
          DateTime maxDate = DateTime.MaxValue;
          if (minDate < startDate) { minDate = startDate; }
          if (License.TimeLimitedLicense.Lic.CreationDate != null) { if (minDate < License.TimeLimitedLicense.Lic.CreationDate.Value) { minDate = License.TimeLimitedLicense.Lic.CreationDate.Value; } }
          if (License.TimeLimitedLicense.Lic.ActivationDate != null)
          {
            if (minDate < License.TimeLimitedLicense.Lic.ActivationDate.Value) { minDate = License.TimeLimitedLicense.Lic.ActivationDate.Value; }
            if (License.TimeLimitedLicense.Lic.ActivationLimit != null) { if (License.TimeLimitedLicense.Lic.ActivationLimit > 0) { if (maxDate > License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value)) { maxDate = License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value); } } }
          }
          if (License.TimeLimitedLicense.Lic.ExpirationDate != null) { if (License.TimeLimitedLicense.Lic.UseExpirationDate == true) { if (maxDate > License.TimeLimitedLicense.Lic.ExpirationDate.Value) { maxDate = License.TimeLimitedLicense.Lic.ExpirationDate.Value; } } }
          if (License.TimeLimitedLicense.Lic.DayLimit != null) { if (License.TimeLimitedLicense.Lic.DayLimit > 0) { if (maxDate > startDate.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value)) { maxDate = startDate.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value); } } }
          // Current UTC time may be up to one day before the window start and still pass; any time
          // after the end fails. Example: with a start at 10:00 UTC, running at 20:00 UTC the
          // previous day passes.
          var slackDays = new TimeSpan(1, 0, 0, 0); var utcNow = DateTime.Now.ToUniversalTime();
          if (minDate > utcNow + slackDays || utcNow > maxDate)
          { throw new NotSupportedException(); }
          if (License.TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.None) { throw new global::IxdaVan.NotSupportedFault015(); }
          break;
        case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
          // A subscription fails only when its remaining time is known and used up and no extra
          // days remain; unknown remaining time passes.
          if (License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null && License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0d)
          {
            if (License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType is null || License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0d) { throw new OutOfMemoryException(); }
          }
          break;
        case ObriNo.Licensing.Core.LicenseUsageType.None: throw new InvalidOperationException();
        default: throw new SystemException();
      }

      #endregion

      // Validation runs before any output is touched, so a missing layer or missing storage throws
      // without deleting an existing output class.
      this.VerifyInputParameters();

      using (TrackCancelHelper helper = new TrackCancelHelper(trackCancel))
      {
        helper.Message = Resources.LocalizedText0411;

        #region Process Parameters

        // Without an explicit spatial reference, the feature class's own is used, falling back to
        // the layer's when the class reports none.
        if (this.OutputSpatialReference is null)
        {
          ISpatialReference spatialRef = ((IGeoDataset)this.InputFeatureLayer.FeatureClass).SpatialReference;
          if (spatialRef is null)
          {
            spatialRef = ((IGeoDataset)this.InputFeatureLayer).SpatialReference;
          }

          this.OutputSpatialReference = spatialRef;
        }

        IWorkspace outputWorkspace = this.OutputWorkspace;

        // The requested name is first adjusted for the workspace, and any feature class already
        // holding the adjusted name is removed, so reruns overwrite earlier output.
        string outputFeatureClassName = DatasetUtils.CorrectDatasetName(outputWorkspace, this.OutputFeatureClassName, true);
        if (DatasetUtils.NameExists(outputWorkspace, esriDatasetType.esriDTFeatureClass, outputFeatureClassName) == true)
        {
          DatasetUtils.RemoveDatasetForcibly(outputWorkspace, esriDatasetType.esriDTFeatureClass, outputFeatureClassName);
        }

        GxTableType workspaceType = TableUtils.DetectGxTableType((IDataset)outputWorkspace);

        #endregion

        #region Prepare Tables

        // Collects input field indexes while the output schema is built; it later becomes the
        // field mapping handed to ExecuteInternal.
        var inputFields = new List<int>();

        IFeatureClass inputFeatureClass = this.InputFeatureLayer.FeatureClass;
        IFields inputFeatureClassFields = inputFeatureClass.Fields;
        IFields outputFeatureClassFields = FieldExtensionMethods.CloneFields(
          inputFeatureClassFields,
          workspaceType,
          this.OutputGeometryType,
          inputFields);

        FieldExtensionMethods.UpdateAliases(outputFeatureClassFields, this.InputFeatureLayer as ILayerFields);

        // The ID field is added only for a non-empty name; a null or whitespace-only value is
        // trimmed to null or empty by the IdFieldName setter and so skips it.
        if (string.IsNullOrEmpty(this.IdFieldName) == false)
        {
          var idFieldEdit = FieldExtensionMethods.CreateIdField(this.IdFieldName);
          ((IFieldsEdit)outputFeatureClassFields).AddField(idFieldEdit);

          // Appended right after the ID field is added, so the new ID field is paired with the
          // input's object ID field.
          inputFields.Add(inputFeatureClassFields.FindFieldByType(esriFieldType.esriFieldTypeOID));
        }

        FieldExtensionMethods.ResetServiceFieldsMapping(outputFeatureClassFields, inputFields);

        // Field names may be adjusted here to suit the output workspace before the class is
        // created.
        DatasetUtils.CorrectFieldNames(
          ((IDataset)inputFeatureClass).Workspace,
          outputWorkspace,
          workspaceType,
          ref outputFeatureClassFields).AsReadOnly();

        IFeatureClass outputFeatureClass = FeatureClassUtils.CreateFeatureClass(
          this.OutputStorage,
          outputFeatureClassName,
          this.OutputSpatialReference,
          esriFeatureType.esriFTSimple,
          this.OutputGeometryType,
          outputFeatureClassFields,
          autoDetectName: true);

        // Matches the mapping against the fields of the created class rather than the requested
        // schema, so ExecuteInternal receives indexes that fit the real output.
        FieldExtensionMethods.UpdateFieldMappingEx(
          outputFeatureClassFields,
          outputFeatureClass.Fields,
          outputWorkspace as ISQLSyntax,
          inputFields);

        #endregion

        #region Set spatial reference tolerance to precise density

        // For shapefile outputs, the XY resolution is copied from the chosen spatial reference and
        // the tolerance is set to ten times it. Example: a resolution of 0.0001 gives a tolerance
        // of 0.001. Any failure in this step is ignored and the existing values are kept.
        if (outputWorkspace.IsShapefileWorkspace())
        {
          try
          {
            ISpatialReference spatialRef = ((IGeoDataset)outputFeatureClass).SpatialReference;
            ((ISpatialReferenceResolution)spatialRef).set_XYResolution(true, ((ISpatialReferenceResolution)this.OutputSpatialReference).get_XYResolution(true));
            ((ISpatialReferenceTolerance)spatialRef).XYTolerance = ((ISpatialReferenceResolution)spatialRef).get_XYResolution(true) * 10;
          }
          catch { }
        }

        #endregion

        this.ExecuteInternal(trackCancel, outputFeatureClass, inputFields);

        // The spatial index is built only after the subclass has written its features.
        if (TableUtils.IsShapefileDataset((IDataset)outputFeatureClass) == true)
        {
          FeatureClassUtils.CreateSpatialIndex(outputFeatureClass);
        }

        return outputFeatureClass;
      }
    }

    /// <summary>
    /// Implemented by subclasses to write polygons into the empty output class, using fieldMapping
    /// to take attribute values from input fields.
    /// </summary>
    protected abstract void ExecuteInternal(ITrackCancel trackCancel, IFeatureClass outputFeatureClass, IList<int> fieldMapping);

    public string IdFieldName
    {
      get { return this.idFieldName; }
      set { this.idFieldName = (value != null) ? value.Trim() : null; }
    }

    #region Parameters

    /// <summary>
    /// Returns null when the storage is neither a workspace nor a feature dataset; a feature
    /// dataset yields its containing workspace.
    /// </summary>
    protected IWorkspace OutputWorkspace
    {
      get
      {
        IWorkspace result = this.OutputStorage as IWorkspace;
        if (result is null)
        {
          IFeatureDataset dataset = this.OutputStorage as IFeatureDataset;
          if (dataset is null) { return null; }
          result = dataset.Workspace;
        }
        return result;
      }
    }

    protected esriGeometryType OutputGeometryType
    {
      // Output is always a polygon class, and this value drives both field cloning and class
      // creation.
      get { return esriGeometryType.esriGeometryPolygon; }
    }

    #endregion

    #region Input Parameters Verification

    /// <summary>
    /// Verify that the input parameters have been set and are valid.
    /// For invalid cases, RequiredParameterNullException will 
    /// be thrown for missing input and InvalidRequiredParameterException
    /// will be thrown for invalid input.
    /// </summary>
    protected virtual void VerifyInputParameters()
    {
      IFeatureLayer inputFeatureLayer = this.InputFeatureLayer;

      if (inputFeatureLayer is null)
      {
        throw new RequiredParameterNullException("inputFeatureLayer");
      }

      // The checker is told to throw on its own, so this exception covers only a false result
      // returned without one.
      if (LayerChecker.IsFeatureLayerValid(this.InputFeatureLayer, throwException: true) == false)
      {
        throw new InvalidRequiredParameterException("inputFeatureLayer");
      }

      if (this.OutputStorage is null)
      {
        throw new RequiredParameterNullException("outputStorage");
      }

      // Non-null storage of an unsupported type is reported as invalid rather than missing.
      if (this.OutputWorkspace is null)
      {
        throw new InvalidRequiredParameterException("outputStorage");
      }
    }

    #endregion
  }
}
