/*
 * Creates a new feature class that takes its schema from the input layer and fills it with records
 * from both the input and the overlay layers. Execute first validates the configured properties
 * through CheckInput. It then resolves the output workspace and spatial reference and deletes any
 * same-named output. Next it clones the input fields and builds two index mappings, one for each
 * source, then creates the class and remaps both lists against its actual fields. Input features
 * are copied together with the union of the overlay geometries and the tolerance, and the overlay
 * rows are copied into the same output afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools
{
  /// <summary>
  /// Configured entirely through properties before Execute is called; Execute may write
  /// OutputSpatialReference back, so that value persists into any later run on the same instance.
  /// </summary>
  public sealed class UpdatePolygonLayerExecutor
  {
    #region Fields

    private IFeatureLayer _inputFeatureLayer;
    private bool _useSelectedFeatures;
    private IFeatureLayer _overlayLayer;
    private bool _useOverlaySelectedFeatures;
    /// <summary>
    /// Accepted only as an IWorkspace or an IFeatureDataset; CheckInput rejects anything else
    /// before any cast relies on it.
    /// </summary>
    private Object _outputStorage;
    private String _outputFeatureClassName;
    private ISpatialReference _outputSpatialReference;
    private Double _tolerance;
    private esriUnits _toleranceUnits;

    #endregion

    #region Properties

    public IFeatureLayer InputFeatureLayer
    {
      get { return _inputFeatureLayer; }
      set { _inputFeatureLayer = value; }
    }

    public Boolean UseSelectedFeatures
    {
      get { return _useSelectedFeatures; }
      set { _useSelectedFeatures = value; }
    }

    public IFeatureLayer OverlayLayer
    {
      get { return _overlayLayer; }
      set { _overlayLayer = value; }
    }

    public Boolean UseOverlaySelectedFeatures
    {
      get { return _useOverlaySelectedFeatures; }
      set { _useOverlaySelectedFeatures = value; }
    }

    public Object OutputStorage
    {
      get { return _outputStorage; }
      set { _outputStorage = value; }
    }

    public String OutputFeatureClassName
    {
      get { return _outputFeatureClassName; }
      // A null name stays null, so CheckInput can report it as missing, while a name of only
      // spaces trims to an empty string and is reported as invalid instead.
      set { _outputFeatureClassName = (value != null) ? value.Trim() : null; }
    }

    public ISpatialReference OutputSpatialReference
    {
      get { return _outputSpatialReference; }
      set { _outputSpatialReference = value; }
    }

    public Double Tolerance
    {
      get { return _tolerance; }
      set { _tolerance = value; }
    }

    public esriUnits ToleranceUnits
    {
      get { return _toleranceUnits; }
      set { _toleranceUnits = value; }
    }

    /// <summary>
    /// Any storage that is not an IWorkspace is cast straight to IFeatureDataset, so another type
    /// would throw InvalidCastException; CheckInput therefore reads this only after its storage
    /// type check.
    /// </summary>
    private IWorkspace OutputStorageWorkspace
    {
      get
      {
        IWorkspace workspace;

        if ((workspace = OutputStorage as IWorkspace) == null)
          workspace = ((IFeatureDataset)OutputStorage).Workspace;

        return workspace;
      }
    }

    /// <summary>
    /// Null when the storage is a bare workspace; CheckInput reads null as the workspace's root
    /// level when comparing against the source datasets.
    /// </summary>
    private IFeatureDataset OutputStorageDataset
    {
      get { return OutputStorage as IFeatureDataset; }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Throws from CheckInput before anything is created or deleted; trackCancel and messages are
    /// passed on to both copy passes.
    /// </summary>
    public IFeatureClass Execute(ITrackCancel trackCancel = null,
                                 IGPMessages messages = null)
    {
      /* Check the input */
      CheckInput();

      using (TrackCancelHelper cancelTracker = new TrackCancelHelper(trackCancel))
      {
        /* Assign variables */
        IFeatureClass inputLayerFeatureClass = InputFeatureLayer.FeatureClass,
                      overlayLayerFeatureClass = OverlayLayer.FeatureClass;

        // Falls back to the layer's spatial reference only when the feature class reports none,
        // and stores the result in the property itself.
        if (OutputSpatialReference == null)
          OutputSpatialReference = ((IGeoDataset)inputLayerFeatureClass).SpatialReference ?? ((IGeoDataset)InputFeatureLayer).SpatialReference;

        IWorkspace outputWorkspace = OutputStorageWorkspace;
        // The corrected name is the one checked for existence, forcibly removed and then created,
        // so an existing class under the adjusted name is deleted without warning.
        String outputFeatureClassName = DatasetUtils.CorrectDatasetName(outputWorkspace, OutputFeatureClassName, true);

        /* Remove the output feature class if exists */
        if (DatasetUtils.NameExists(outputWorkspace, esriDatasetType.esriDTFeatureClass, outputFeatureClassName))
          DatasetUtils.RemoveDatasetForcibly(outputWorkspace, esriDatasetType.esriDTFeatureClass, outputFeatureClassName);

        /* Determine the table type of the workspace */
        GxTableType workspaceTableType = TableUtils.DetectGxTableType((IDataset)outputWorkspace);

        IFields inputLayerFields = inputLayerFeatureClass.Fields,
                overlayLayerFields = overlayLayerFeatureClass.Fields;

        esriGeometryType inputLayerShapeType = inputLayerFeatureClass.ShapeType;

        // The overlay list starts with -1, meaning no source field, and then the overlay shape
        // field index; after those two, the loop below adds one entry for each other non-null
        // cloned field, in field order.
        List<Int32> inputLayerFieldMapping = new List<Int32>(),
                    overlayLayerFieldMapping = new List<Int32> { -1, overlayLayerFields.FindFieldByType(esriFieldType.esriFieldTypeGeometry, 0) };

        /* Clone the input fields */
        IFields clonedFields = inputLayerFields.CloneFields(workspaceTableType, inputLayerShapeType, inputLayerFieldMapping);

        /* Update the field's aliases */
        clonedFields.UpdateAliases(InputFeatureLayer as ILayerFields);

        /* Reset the object's id field */
        clonedFields.ResetIdFieldsMapping(inputLayerFieldMapping);

        // Cached because only field lengths are edited in the loop, never the field count.
        Int32 clonedFieldCount = clonedFields.FieldCount;

        /* Check the new fields against the overlay fields */
        for (Int32 i = 0; i < clonedFieldCount; i++)
        {
          IField clonedField;

          // Null entries add no overlay mapping entry, so they do not shift the positions of later
          // entries.
          if ((clonedField = clonedFields.Field[i]) == null)
            continue;

          esriFieldType clonedFieldType = clonedField.Type;

          // Shape and object id fields get no entry from the loop; the two seeded entries are the
          // only overlay entries not added per field.
          if (clonedFieldType == esriFieldType.esriFieldTypeGeometry ||
              clonedFieldType == esriFieldType.esriFieldTypeOID)
            continue;

          // The overlay's global ids are never copied, so the output can create its own.
          if (clonedFieldType == esriFieldType.esriFieldTypeGlobalID)
            overlayLayerFieldMapping.Add(-1);
          else
          {
            String clonedFieldName = clonedField.Name;

            Int32 overlayFieldIndex;

            /* Find the overlay field by name */
            overlayFieldIndex = overlayLayerFields.FindField(clonedFieldName);

            // Added even when FindField returns -1, so the list keeps its alignment with the
            // cloned fields; an unmatched name then just copies nothing from the overlay.
            overlayLayerFieldMapping.Add(overlayFieldIndex);

            if (overlayFieldIndex < 0)
              continue;

            IField overlayField = overlayLayerFields.Field[overlayFieldIndex];

            // When the types differ, the name match stays in the mapping but the field length is
            // left unchanged.
            if (overlayField.Type != clonedFieldType)
              continue;

            /* Widen the cloned field to fit the overlay field's length */
            if (overlayField.Length > clonedField.Length)
            {
              ((IFieldEdit)clonedField).Length_2 = overlayField.Length;
            }
          }
        }

        /* Correct the new field's name */
        DatasetUtils.CorrectFieldNames(((IDataset)inputLayerFeatureClass).Workspace, outputWorkspace, workspaceTableType, ref clonedFields).AsReadOnly();

        // Uses the input's feature type and shape type, so the output geometry follows the input
        // layer and not the overlay.
        IFeatureClass outputFeatureClass = FeatureClassUtils.CreateFeatureClass(OutputStorage,
                                                                                outputFeatureClassName,
                                                                                OutputSpatialReference,
                                                                                inputLayerFeatureClass.FeatureType,
                                                                                inputLayerShapeType,
                                                                                clonedFields,
                                                                                true);

        /* Update the input translation mapping indexes */
        clonedFields.UpdateFieldMappingEx(outputFeatureClass.Fields,
                                          outputWorkspace as ISQLSyntax,
                                          inputLayerFieldMapping);

        /* Update the overlay translation mapping indexes */
        clonedFields.UpdateFieldMappingEx(outputFeatureClass.Fields,
                                          outputWorkspace as ISQLSyntax,
                                          overlayLayerFieldMapping);

        // Built with an empty filter, so every overlay feature is included, or only the selected
        // ones when UseOverlaySelectedFeatures is set.
        IGeometry overlayLayerTotalGeometry = GeometryUtils.BuildUnionGeometry(OverlayLayer, UseOverlaySelectedFeatures, new QueryFilter());

        var table1Mapping = inputLayerFieldMapping.Select(x => new ConversionInfo(x)).ToArray();
        // The input pass receives the overlay union geometry, and the Tolerance and ToleranceUnits
        // are set below as its buffer distance and units.
        GeometryTableRestructurer restructurer1 = new GeometryTableRestructurer(InputFeatureLayer as IAttributeTable,
                                                                                overlayLayerTotalGeometry,
                                                                                UseSelectedFeatures,
                                                                                null);
        ((AttributeTableOutput)restructurer1).OutputTable = (ITable)outputFeatureClass;
        restructurer1.FieldMapping = table1Mapping;
        restructurer1.BufferDistance = this.Tolerance;
        restructurer1.BufferUnits = this.ToleranceUnits;
        // The input pass runs first, and the overlay pass that follows writes into the same output
        // table.
        restructurer1.Run(trackCancel, messages);

        var table2Mapping = overlayLayerFieldMapping.Select(x => new ConversionInfo(x)).ToArray();
        TableRestructurer restructurer2 = new TableRestructurer(OverlayLayer as IAttributeTable,
                                                                false,
                                                                UseOverlaySelectedFeatures,
                                                                null);
        ((AttributeTableOutput)restructurer2).OutputTable = (ITable)outputFeatureClass;
        restructurer2.FieldMapping = table2Mapping;
        // Uses the overlay mapping, whose -1 entries leave the matching output fields unfilled
        // from overlay rows.
        restructurer2.Run(trackCancel, messages);

        /* Create a spatial index on the new shapefile */
        if ((outputFeatureClass != null) && outputWorkspace.IsShapefileWorkspace())
          FeatureClassUtils.CreateSpatialIndex(outputFeatureClass);

        /* Send the output feature class as a return value of the executor */
        return outputFeatureClass;
      }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// The order matters: each null check comes before the validity check on the same value, and
    /// the storage type check comes before any read of OutputStorageWorkspace.
    /// </summary>
    private void CheckInput()
    {
      if (InputFeatureLayer == null)
        throw new RequiredParameterNullException("InputFeatureLayer");

      if (!LayerChecker.IsFeatureLayerValid(InputFeatureLayer, true))
        throw new InvalidRequiredParameterException("InputFeatureLayer");

      if (OverlayLayer == null)
        throw new RequiredParameterNullException("OverlayLayer");

      if (!LayerChecker.IsFeatureLayerValid(OverlayLayer, true))
        throw new InvalidRequiredParameterException("OverlayLayer");

      if (OutputStorage == null)
        throw new RequiredParameterNullException("OutputStorage");

      if (!(OutputStorage is IWorkspace) && !(OutputStorage is IFeatureDataset))
        throw new InvalidRequiredParameterException("OutputStorage", "The storage definition must be one of " +
                                                    "IFeatureWorkspace or IFeatureDataset interfaces.");

      // The output must not be inside an active edit session, because Execute deletes and creates
      // datasets in it.
      if (OutputStorageWorkspace.IsBeingEdited())
        throw new InvalidRequiredParameterException("OutputStorage", "Cannot execute while edit session is active.");

      Boolean isReadonly = false;

      // If read-only detection fails or throws, the workspace is treated as writable, and any real
      // failure then shows up during creation.
      try
      {
        if (!OutputStorageWorkspace.TryGetIsReadonly(out isReadonly))
          isReadonly = false;
      }
      catch
      {
        isReadonly = false;
      }

      if (isReadonly)
        throw new InvalidRequiredParameterException("OutputStorage", "Cannot execute while selected workspace is read-only.");

      if (OutputFeatureClassName == null)
        throw new RequiredParameterNullException("OutputFeatureClassName");

      if (OutputFeatureClassName.Length == 0)
        throw new InvalidRequiredParameterException("OutputFeatureClassName", "Invalid output feature class name.");

      // The run is refused when the output would replace the input class. For example, input
      // "Parcels" at the workspace root, output name "parcels" and storage set to that same
      // workspace throws, because names compare without regard to case and both datasets count as
      // absent.
      if (WorkspaceExtensions.Equals(OutputStorageWorkspace, ((IDataset)InputFeatureLayer).Workspace))
      {
        if (String.Equals(((IDataset)InputFeatureLayer.FeatureClass).Name, OutputFeatureClassName, StringComparison.OrdinalIgnoreCase))
        {
          if (((InputFeatureLayer.FeatureClass.FeatureDataset == null) && (OutputStorageDataset == null)) ||
              ((InputFeatureLayer.FeatureClass.FeatureDataset != null) && (OutputStorageDataset != null) &&
               String.Equals(InputFeatureLayer.FeatureClass.FeatureDataset.Name, OutputStorageDataset.Name, StringComparison.OrdinalIgnoreCase)))
            throw new InvalidRequiredParameterException("OutputStorage", "Cannot overwrite the input feature class.");
        }
      }

      // Same guard for the overlay class, which must still be intact when the second pass reads
      // it.
      if (WorkspaceExtensions.Equals(OutputStorageWorkspace, ((IDataset)OverlayLayer).Workspace))
      {
        if (String.Equals(((IDataset)OverlayLayer.FeatureClass).Name, OutputFeatureClassName, StringComparison.OrdinalIgnoreCase))
        {
          if (((OverlayLayer.FeatureClass.FeatureDataset == null) && (OutputStorageDataset == null)) ||
              ((OverlayLayer.FeatureClass.FeatureDataset != null) && (OutputStorageDataset != null) &&
               String.Equals(OverlayLayer.FeatureClass.FeatureDataset.Name, OutputStorageDataset.Name, StringComparison.OrdinalIgnoreCase)))
            throw new InvalidRequiredParameterException("OutputStorage", "Cannot overwrite the overlay feature class.");
        }
      }
    }

    #endregion
  }
}
