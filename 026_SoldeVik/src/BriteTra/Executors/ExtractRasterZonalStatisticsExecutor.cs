/*
 * Computes per-polygon statistics (minimum, maximum, range, mean, standard deviation, count, sum)
 * of one raster band and writes them either into a new table or into new columns of the polygon
 * layer itself. PerformExecute checks the settings and resolves the output workspace and name. It
 * then builds one of two Executor subclasses and runs Process. Process creates the output columns,
 * then walks the polygons through an ExecutorCursor. For each polygon it clips the raster to the
 * shape's envelope, collects the pixel values that fall inside the shape, and stores one row. A
 * uiStepProgressor carries progress and cancellation across the whole run.
 */
namespace BriteTra.Executors
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;
  using System.Runtime.InteropServices;
  using System.Windows.Forms;
  using ObriNo.UI.Controls;
  using SoldeVik.IxdaVan.UI.WinFormsControls;
  using ESRI.ArcGIS.Carto;
  using ESRI.ArcGIS.DataSourcesRaster;
  using ESRI.ArcGIS.Display;
  using ESRI.ArcGIS.Framework;
  using ESRI.ArcGIS.Geodatabase;
  using ESRI.ArcGIS.Geometry;
  using ESRI.ArcGIS.esriSystem;
  using SoldeVik.Utils;
  using SoldeVik.Utils.AL;
  using SoldeVik.Utils.Logging;
  using BriteTra.Resources;

  /// <summary>Executor supporting the Extract Raster Zonal Statistics.</summary>
  public class ExtractRasterZonalStatisticsExecutor
  {
    #region Enum OutputOptions

    /// <summary>Options for the output.</summary>
    public enum OutputOptions
    {
      /// <summary>Creates a new table that contains the statistics.</summary>
      NewTable,

      /// <summary>Creates a new table in the scratch workspace for intermediate data.</summary>
      NewTemporaryTable,

      /// <summary>Creates new fields in the input layer that hold the statistics.</summary>
      NewFieldsInInput
    }

    #endregion

    #region Class StatisticsInfo

    /// <summary>Provides information about each statistic that can be calculated.</summary>
    public class StatisticsInfo
    {
      #region Private fields

      /// <summary>
      /// Cached enum type used by both the constructor and IsValid to reject esriFieldType values
      /// that are not defined members, such as an arbitrary integer cast to the enum.
      /// </summary>
      private static readonly Type esriFieldTypeType = typeof(esriFieldType);

      /// <summary>
      /// Reads one number from a filled statistics object; CalculateStatistic calls it only when
      /// the results are present and non-empty, or when the field type has no sentinel.
      /// </summary>
      private readonly Func<IStatisticsResults, object> statisticsSelector;

      #endregion

      /// <summary>Initializes a new instance of the <see cref="StatisticsInfo" /> class.</summary>
      /// <param name="name">The name.</param>
      /// <param name="fieldType">Type of the field.</param>
      /// <param name="statisticsSelector">The statistics selector.</param>
      public StatisticsInfo(string name, esriFieldType fieldType, Func<IStatisticsResults, object> statisticsSelector)
      {
        // Name must be non-null and non-empty, the field type must be a defined enum member and
        // the selector must be present; FieldName is not checked here, IsValid covers it later.
        if (name == null)
          throw new ArgumentNullException("name");
        if (name.Length == 0)
          throw new ArgumentException("Value may not be an empty string", "name");
        if (!System.Enum.IsDefined(esriFieldTypeType, (object)fieldType))
          throw new InvalidEnumArgumentException("fieldType", (int)fieldType, esriFieldTypeType);
        if (statisticsSelector == null)
          throw new ArgumentNullException("statisticsSelector");

        this.Name = name;
        this.FieldType = fieldType;
        this.statisticsSelector = statisticsSelector;
      }

      #region Properties

      /// <summary>Gets the name.</summary>
      /// <value>The name.</value>
      public string Name { get; private set; }

      /// <summary>Gets the type of the field.</summary>
      /// <value>The type of the field.</value>
      public esriFieldType FieldType { get; private set; }

      /// <summary>Gets or sets the name of the field.</summary>
      /// <value>The name of the field.</value>
      public string FieldName { get; set; }

      #endregion

      #region Internal methods

      /// <summary>
      /// A statistic only gets an output column when this is true. FieldName must contain at least
      /// one non-whitespace character, so "  " fails while "MIN" passes. AddField returns -1 for an
      /// invalid statistic, and that statistic is then never written.
      /// </summary>
      internal bool IsValid
      {
        get
        {
          return System.Enum.IsDefined(esriFieldTypeType, this.FieldType) &&
                 !string.IsNullOrEmpty(this.FieldName) &&
                 this.FieldName.Any(c => !char.IsWhiteSpace(c));
        }
      }

      #endregion

      #region Overridden methods

      /// <summary>Determines whether the specified object is equal to this instance.</summary>
      /// <param name="obj">The object to compare with this instance.</param>
      /// <returns><c>true</c> if the specified object is equal to this instance; otherwise, <c>false</c>.</returns>
      public override bool Equals(object obj)
      {
        // Equality uses FieldType, Name and FieldName only; the selector is not compared, so two
        // infos that differ only in their selector count as equal.
        if (obj == null)
          return false;

        if (ReferenceEquals(this, obj))
          return true;

        StatisticsInfo other = obj as StatisticsInfo;
        if (other == null)
          return false;

        return this.FieldType == other.FieldType &&
               string.Equals(this.Name, other.Name) &&
               string.Equals(this.FieldName, other.FieldName);
      }

      /// <summary>Returns a hash code for this instance.</summary>
      /// <returns>A hash code for this instance.</returns>
      public override int GetHashCode()
      {
        // Combines the same three members as Equals; Name cannot be null after construction, and a
        // null FieldName contributes 0.
        return this.Name.GetHashCode() ^ this.FieldType.GetHashCode() ^ (this.FieldName != null ? this.FieldName.GetHashCode() : 0);
      }

      /// <summary>Returns the name of the statistic.</summary>
      /// <returns>The name of the statistic.</returns>
      public override string ToString()
      {
        return this.Name;
      }

      #endregion

      #region Private methods

      /// <summary>
      /// Returns the value to store for one zone: a -999 sentinel when no statistics were gathered,
      /// otherwise the selector's result.
      /// </summary>
      internal object CalculateStatistic(IStatisticsResults statisticsResults)
      {
        // No results or zero counted pixels means the zone hit no valid data. The sentinel is
        // boxed in the CLR type of the column so it fits: a Mean column (Double) gets -999.0, a
        // Count column (Integer) gets -999.
        if (statisticsResults == null || statisticsResults.Count == 0)
        {
          switch (this.FieldType)
          {
            case esriFieldType.esriFieldTypeDouble:
              return (double)-999;
            case esriFieldType.esriFieldTypeInteger:
              return (int)-999;
            case esriFieldType.esriFieldTypeSingle:
              return (float)-999;
            case esriFieldType.esriFieldTypeSmallInteger:
              return (short)-999;
          }
        }

        // Also reached with empty results when the field type is not one of the four numeric types
        // above.
        return this.statisticsSelector(statisticsResults);
      }

      /// <summary>
      /// Builds a nullable, editable column whose alias equals FieldName; AddField appends it to
      /// the field set under construction.
      /// </summary>
      internal IField CreateField()
      {
        IFieldEdit fieldEdit = new FieldClass();
        fieldEdit.Name = this.FieldName;
        fieldEdit.Type = this.FieldType;
        fieldEdit.IsNullable = true;
        fieldEdit.AliasName = this.FieldName;
        fieldEdit.Editable = true;

        return fieldEdit;
      }

      #endregion
    }

    #endregion

    #region Class StatisticsParameters

    /// <summary>Defines the known statistics parameters.</summary>
    public class StatisticsParameters
    {
      /// <summary>
      /// Default column names assigned to the statistics below; a caller can replace any of them
      /// through the FieldName setter before executing.
      /// </summary>
      private const string minParameter = "MIN";
      private const string maxParameter = "MAX";
      private const string rangeParameter = "RANGE";
      private const string sumParameter = "SUM";
      private const string meanParameter = "MEAN";
      private const string stdParameter = "STDEV";
      private const string countParameter = "COUNT";

      /// <summary>
      /// Lazily built cache behind Parameters; it stays null until the first read.
      /// </summary>
      private IList<StatisticsInfo> parameters;

      /// <summary>Initializes a new instance of the <see cref="StatisticsParameters" /> class.</summary>
      public StatisticsParameters()
      {
        // Each statistic gets a localized display name, a column type and a selector. Range is
        // derived as Maximum minus Minimum: with a minimum of 12.5 and a maximum of 40 it stores
        // 27.5. Count uses an Integer column; all the others use Double.
        this.Min = new StatisticsInfo(Resource.ExtractRasterZonalStatisticsExecutor_Min, esriFieldType.esriFieldTypeDouble, r => r.Minimum) { FieldName = minParameter };
        this.Max = new StatisticsInfo(Resource.ExtractRasterZonalStatisticsExecutor_Max, esriFieldType.esriFieldTypeDouble, r => r.Maximum) { FieldName = maxParameter };
        this.Range = new StatisticsInfo(Resource.ExtractRasterZonalStatisticsExecutor_Range, esriFieldType.esriFieldTypeDouble, r => r.Maximum - r.Minimum) { FieldName = rangeParameter };
        this.Mean = new StatisticsInfo(Resource.ExtractRasterZonalStatisticsExecutor_Mean, esriFieldType.esriFieldTypeDouble, r => r.Mean) { FieldName = meanParameter };
        this.Std = new StatisticsInfo(Resource.ExtractRasterZonalStatisticsExecutor_Standard_Deviation, esriFieldType.esriFieldTypeDouble, r => r.StandardDeviation) { FieldName = stdParameter };
        this.Count = new StatisticsInfo(Resource.ExtractRasterZonalStatisticsExecutor_Count, esriFieldType.esriFieldTypeInteger, r => r.Count) { FieldName = countParameter };
        this.Sum = new StatisticsInfo(Resource.ExtractRasterZonalStatisticsExecutor_Sum, esriFieldType.esriFieldTypeDouble, r => r.Sum) { FieldName = sumParameter };
      }

      #region Properties

      /// <summary>Gets the min.</summary>
      /// <value>The min.</value>
      public StatisticsInfo Min { get; private set; }

      /// <summary>Gets the max.</summary>
      /// <value>The max.</value>
      public StatisticsInfo Max { get; private set; }

      /// <summary>Gets the range.</summary>
      /// <value>The range.</value>
      public StatisticsInfo Range { get; private set; }

      /// <summary>Gets the sum.</summary>
      /// <value>The sum.</value>
      public StatisticsInfo Sum { get; private set; }

      /// <summary>Gets the mean.</summary>
      /// <value>The mean.</value>
      public StatisticsInfo Mean { get; private set; }

      /// <summary>Gets the std.</summary>
      /// <value>The std.</value>
      public StatisticsInfo Std { get; private set; }

      /// <summary>Gets the count.</summary>
      /// <value>The count.</value>
      public StatisticsInfo Count { get; private set; }

      #endregion

      /// <summary>Gets the parameters.</summary>
      /// <value>The parameters.</value>
      public IList<StatisticsInfo> Parameters
      {
        get
        {
          // Built once from the same instances the properties return, so FieldName edits made
          // through either are seen. The fixed order Min, Max, Range, Mean, Std, Count, Sum is the
          // order in which CreateOutputFields appends the columns.
          return this.parameters ?? (this.parameters =
            Array.AsReadOnly(new[] { this.Min, this.Max, this.Range, this.Mean, this.Std, this.Count, this.Sum }));
        }
      }
    }

    #endregion

    #region Base Abstract Executor

    /// <content>Defines the base executor.</content>
    private abstract class Executor
    {
      #region Private fields

      /// <summary>
      /// One entry per statistic in Parameters order, pairing it with its column ordinal (or -1
      /// when it was invalid). CreateOutputFields fills it and ExecutorCursor.FillWithValues reads
      /// it for every row.
      /// </summary>
      private readonly List<FieldInfo> fields = new List<FieldInfo>();

      #endregion

      #region Nested type: FieldInfo

      /// <summary>
      /// Links a statistic to the ordinal returned by AddField for its column.
      /// </summary>
      internal sealed class FieldInfo
      {

        public FieldInfo(int ordinal, StatisticsInfo statisticsInfo)
        {
          this.Ordinal = ordinal;
          this.StatisticsInfo = statisticsInfo;
        }

        #region Properties

        public int Ordinal { get; private set; }

        public StatisticsInfo StatisticsInfo { get; private set; }

        #endregion

      }

      #endregion

      #region Constructors

      /// <summary>
      /// Holds only the inputs; PerformExecute sets the remaining settings (statistics, selection
      /// flag, progress flag) before calling Process.
      /// </summary>
      protected Executor(IFeatureLayer featureLayer, IRaster raster, int bandIndex)
      {
        this.FeatureLayer = featureLayer;
        this.Raster = raster;
        this.RasterBandIndex = bandIndex;
      }

      #endregion

      #region Abstract methods

      /// <summary>
      /// Used only to size the progress bar and to format the per-feature message.
      /// </summary>
      protected abstract int GetFeatureCount();

      /// <summary>
      /// Process calls this only after CreateOutputTable. NewTableCursor copies field indexes that
      /// CreateOutputTable sets, so this order must hold.
      /// </summary>
      protected abstract ExecutorCursor GetExecutorCursor();

      /// <summary>
      /// Implementations must add the statistic columns and assign OutputTable.
      /// </summary>
      protected abstract void CreateOutputTable();

      #endregion

      #region Private methods

      /// <summary>
      /// Returns the index the new column takes in the field set being built: after appending to a
      /// set of 8 fields, FieldCount is 9 and the ordinal is 8.
      /// </summary>
      private static int AddField(StatisticsInfo parameter, IFieldsEdit fieldsEdit)
      {
        if (parameter == null || !parameter.IsValid)
          return -1;

        IField field = parameter.CreateField();

        fieldsEdit.AddField(field);
        return fieldsEdit.FieldCount - 1;
      }

      /// <summary>
      /// Feeds into statistics every pixel value of the given band whose map location satisfies
      /// isInside and is not NoData. It stops early, without marking anything, when cancellation is
      /// requested.
      /// </summary>
      private static void CollectStatistics(IRaster raster, int bandIndex, IGenerateStatistics statistics, Predicate<IPoint> isInside, uiStepProgressor progress)
      {
        if (raster == null || statistics == null)
          return;

        IRasterCursor rasterCursor = null;

        try
        {
          // IRaster2 supplies both the block cursor and PixelToMap; the cursor is created with no
          // explicit block size.
          IRaster2 raster2 = (IRaster2)raster;
          rasterCursor = raster2.CreateCursorEx(null);
          rasterCursor.Reset();

          IPixelBlock3 pixelBlock = null;
          int width = 0;
          int height = 0;
          Array pixels = null;

          IPoint point = new PointClass();
          // The test point carries the raster's spatial reference so the polygon containment test
          // works in matching coordinates; the dataset's reference is the fallback when the raster
          // properties have none.
          point.SpatialReference = ((IRasterProps)raster).SpatialReference ?? ((IGeoDataset)raster).SpatialReference;
          point.SetEmpty();

          double x = 0d;
          double y = 0d;

          do
          {
            // Do/while: the block at the cursor's current position is read before the first Next,
            // so the first block is not skipped.
            pixelBlock = rasterCursor.PixelBlock as IPixelBlock3;
            width = pixelBlock.Width;
            height = pixelBlock.Height;
            // The band's pixel array is indexed [column, row], matching the GetValue call below.
            pixels = (Array)pixelBlock.get_PixelDataByRef(bandIndex);

            // TopLeft is the block's pixel offset in the raster. For a block at (256, 0), column 3
            // and row 10 map to raster pixel (259, 10).
            IPnt topLeft = rasterCursor.TopLeft;
            int left = (int)topLeft.X;
            int top = (int)topLeft.Y;

            for (int column = 0; column < width; column++)
            {
              for (int row = 0; row < height; row++)
              {
                // Checked per pixel so a large zone can be cancelled promptly; Process checks
                // Cancel again after this returns.
                if (progress.Cancel)
                  return;

                raster2.PixelToMap(left + column, top + row, out x, out y);
                point.PutCoords(x, y);

                // A pixel counts only if its map location is inside the polygon and its NoData
                // mask value is non-zero. Any pixel type is converted to double before it is
                // added.
                if (isInside(point) && Convert.ToBoolean(pixelBlock.GetNoDataMaskVal(bandIndex, column, row)))
                {
                  object value = pixels.GetValue(column, row);
                  statistics.AddValue(Convert.ToDouble(value));
                }
              }
            }
          }
          while (rasterCursor.Next());
        }
        finally
        {
          // Releases the COM cursor on every exit path, including cancellation and exceptions.
          if (rasterCursor != null)
            Marshal.ReleaseComObject(rasterCursor);
        }
      }

      #endregion

      #region Internal methods

      /// <summary>
      /// Run settings copied from the outer executor by PerformExecute.
      /// </summary>
      internal bool ShowProgress { get; set; }

      internal IFeatureLayer FeatureLayer { get; private set; }

      internal bool RestrictToSelectedFeatures { get; set; }

      internal IRaster Raster { get; private set; }

      internal int RasterBandIndex { get; private set; }

      internal StatisticsParameters Statistics { get; set; }

      internal IWorkspace OutputWorkspace { get; set; }

      /// <summary>
      /// Left null when the run aborts, so the caller receives null.
      /// </summary>
      protected internal ITable OutputTable { get; protected set; }

      /// <summary>
      /// Runs the whole extraction: sizes the progress, creates the output columns, opens an edit
      /// session and writes one row per feature. Edits are stopped with the abort flag on every
      /// exit.
      /// </summary>
      internal void Process(uiStepProgressor progress)
      {
        bool abort = false;
        // The edit session targets OutputWorkspace, which each subclass or PerformExecute sets
        // before this runs.
        WorkspaceEditor editor = new WorkspaceEditor(this.OutputWorkspace);

        try
        {
          int featureCount = this.GetFeatureCount();

          // Progress runs from 1 to featureCount + 1 and starts at 1: for 10 features the range is
          // 1 to 11, and each Step advances by one.
          if (this.ShowProgress)
          {
            progress.ProgressMinimum = 1;
            progress.ProgressMaximum = featureCount + 1;
            progress.ProgressValue = 1;
            progress.ShowDialog(null);
          }

          // Schema changes (new table or new columns) are made before StartEditing, outside the
          // edit session.
          this.CreateOutputTable();

          editor.StartEditing();

          // A single statistics object serves every feature; Reset(true) at the top of each
          // iteration clears the previous zone's values.
          BaseStatisticsClass baseStatistics = new BaseStatisticsClass();
          baseStatistics.Sample = true;
          baseStatistics.SimpleStats = true;
          IGenerateStatistics statistics = baseStatistics;

          using (Rasterclipper clipper = new Rasterclipper())
          using (ExecutorCursor cursor = this.GetExecutorCursor())
          {
            int processedCount = 0;

            foreach (IFeature feature in cursor.GetFeatures())
            {
              if (progress.Cancel)
              {
                abort = true;
                break;
              }

              statistics.Reset(true);

              // When the cursor declines a feature (unselected features in the new-fields mode),
              // the statistics stay empty and FillWithValues writes the -999 sentinels.
              if (cursor.CanCalculateStatisticsFor(feature))
              {
                // A null or empty shape is not clipped either, so that feature also gets sentinel
                // values.
                IGeometry shape = feature.ShapeCopy;

                if (!GeometryUtils.IsNullOrEmpty(shape))
                {
                  // Clipping to the shape's envelope limits how many pixels are scanned; the
                  // Contains predicate then keeps only pixels inside the polygon itself.
                  IRaster clippedRaster = clipper.Clip(this.Raster, shape);

                  CollectStatistics(clippedRaster, this.RasterBandIndex, statistics, p => ((IRelationalOperator)shape).Contains(p), progress);

                  // Clip returns the same raster object it was given, so it is reset here before
                  // the next feature clips it again.
                  clipper.Reset();

                  // CollectStatistics returns silently on cancel, so this check stops the loop
                  // before the partial statistics are stored.
                  if (progress.Cancel)
                  {
                    abort = true;
                    break;
                  }
                }
              }

              // The feature is passed as the row buffer; in the new-table mode the cursor ignores
              // it and fills its own table buffer instead.
              cursor.FillWithValues(feature, statistics as IStatisticsResults);
              cursor.Store();

              processedCount++;
              // Progress advances for every feature written, including those that received
              // sentinels.
              progress.Step();
              progress.Description = string.Format(Resource.ExtractRasterZonalStatisticsExecutor_Feature_Processing_Message, processedCount, featureCount);
            }
          }

          // The completion message is shown only when the loop ran to its end.
          if (!abort)
            progress.Description = Resource.OperationComplete;
        }
        catch(Exception)
        {
          // Any failure counts as an abort, so the output is dropped and the edit session is
          // stopped with the abort flag before the exception propagates.
          abort = true;
          throw;
        }
        finally
        {
          // Clearing OutputTable makes a cancelled or failed run return null from PerformExecute.
          if (abort)
            this.OutputTable = null;

          editor.StopEditing(abort);
        }
      }

      /// <summary>
      /// Rebuilds the statistic-to-ordinal map from scratch and appends one column per valid
      /// statistic to fieldsEdit, in Parameters order.
      /// </summary>
      protected void CreateOutputFields(IFieldsEdit fieldsEdit)
      {
        this.fields.Clear();
        this.fields.Capacity = this.Statistics.Parameters.Count;

        foreach (StatisticsInfo statisticsInfo in this.Statistics.Parameters)
        {
          int ordinal = AddField(statisticsInfo, fieldsEdit);
          FieldInfo fi = new FieldInfo(ordinal, statisticsInfo);
          this.fields.Add(fi);
        }
      }

      /// <summary>
      /// Writes one value while ignoring an ordinal of -1 (an invalid statistic) or one beyond the
      /// buffer's field count. A null value is stored as DBNull.
      /// </summary>
      protected static void SetValue(IRowBuffer rowBuffer, int fieldOrdinal, object value)
      {
        if (rowBuffer == null || fieldOrdinal < 0)
          return;

        if (fieldOrdinal >= rowBuffer.Fields.FieldCount)
          return;

        rowBuffer.set_Value(fieldOrdinal, value ?? DBNull.Value);
      }

      /// <summary>
      /// Adds the statistic columns to an existing table or feature class. It holds an exclusive
      /// schema lock while doing so and drops back to a shared lock afterwards, even on failure.
      /// </summary>
      protected void CreateOutputTable(IClass targetClass)
      {
        ISchemaLock schemaLock = targetClass as ISchemaLock;

        try
        {
          if (schemaLock != null)
            schemaLock.ChangeSchemaLock(esriSchemaLock.esriExclusiveSchemaLock);

          IFieldsEdit fieldsEdit = new FieldsClass();

          // Existing fields are cloned first, so the statistic ordinals count after them and
          // CorrectFields sees the complete field set.
          for (int i = 0; i < targetClass.Fields.FieldCount; ++i)
            fieldsEdit.AddField(((IClone)targetClass.Fields.get_Field(i)).Clone() as IField);

          this.CreateOutputFields(fieldsEdit);

          IFields fields = fieldsEdit;


          // CorrectFields is applied for the target's workspace and receives the set by reference,
          // so the loop below reads whatever set it returns.
          DatasetUtils.CorrectFields(((IDataset)targetClass).Workspace, ref fields);

          for (int fieldIndex = 0; fieldIndex < fields.FieldCount; fieldIndex++)
          {
            IField field = fields.get_Field(fieldIndex);

            // Columns whose names already exist in the target are skipped, so only new statistic
            // columns are added; a repeated run reuses existing columns with the same names.
            if (targetClass.Fields.FindField(field.Name) >= 0)
              continue;

            ((IFieldEdit)field).AliasName = field.Name;
            targetClass.AddField(field);
          }
        }
        catch (Exception ex)
        {
          // Logs with the dataset name when the target exposes one, then rethrows.
          IDataset dataset = targetClass as IDataset;

          if (dataset != null)
            Logger.Error(ex, "Unable to add required output statistic columns to '{0}'", dataset.Name);
          else
            Logger.Error(ex, "Unable to add required output statistic columns");
          throw;
        }
        finally
        {
          if (schemaLock != null)
            schemaLock.ChangeSchemaLock(esriSchemaLock.esriSharedSchemaLock);
        }
      }

      /// <summary>
      /// Returns the layer's current selection, or null when the layer does not implement
      /// IFeatureSelection.
      /// </summary>
      protected static ISelectionSet GetSelectedSet(IFeatureLayer featureLayer)
      {
        IFeatureSelection featureSelection = featureLayer as IFeatureSelection;

        if (featureSelection != null)
          return featureSelection.SelectionSet;

        return null;
      }

      #endregion

      #region Helper classes

      #region Rasterclipper

      /// <summary>
      /// Clips a raster to a geometry's envelope and undoes the clip on Reset or Dispose. It tracks
      /// only one clipped raster at a time.
      /// </summary>
      internal sealed class Rasterclipper : IDisposable
      {
        private IRasterGeometryProc3 geometryProcessor;
        private IRaster inputRaster;

        /// <summary>
        ///   Clips the specified raster based on the envelope of the specified geometry.
        /// </summary>
        /// <param name="inputRaster">The input raster.</param>
        /// <param name="selectedGeometry">The selected geometry.</param>
        /// <returns>A clipped IRaster object.</returns>
        internal IRaster Clip(IRaster inputRaster, IGeometry selectedGeometry)
        {
          // Remembered so that Reset can undo the clip on this same raster.
          this.inputRaster = inputRaster;
          IEnvelope geometryEnvelope = selectedGeometry.Envelope;

          {
            // The variable refers to the envelope object itself, and Intersect narrows it in place
            // to the part overlapping the raster's extent.
            var actualRasterExtent = geometryEnvelope;

            actualRasterExtent.Intersect(((IRasterProps)inputRaster).Extent);
            // A fresh processor for each clip; Reset releases it again.
            this.geometryProcessor = new RasterGeometryProcClass();
            this.geometryProcessor.Clip(actualRasterExtent, inputRaster);
          }

          return inputRaster;
        }

        /// <summary>
        ///   Reset and Release the RasterGeometryProc which is required
        ///   for the clipping process.
        /// </summary>
        internal void Reset()
        {
          // Undoes the clip only when Clip has run since the last reset. It is safe to call
          // repeatedly, and Dispose relies on it so the raster is restored when the using block
          // ends, even after a break.
          if (this.geometryProcessor != null && this.inputRaster != null)
            this.geometryProcessor.Reset(this.inputRaster);

          this.geometryProcessor = null;
          this.inputRaster = null;
        }

        #region Implementation of IDisposable

        /// <summary>Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.</summary>
        public void Dispose()
        {
          this.Reset();
        }

        #endregion
      }

      #endregion

      #region ExecutorCursor abstract class

      /// <summary>
      /// Supplies features one at a time, writes statistics into a row buffer and stores that row;
      /// each output mode provides its own iteration and storage.
      /// </summary>
      protected abstract class ExecutorCursor : IDisposable
      {
        #region Constructors

        protected ExecutorCursor(Executor manager)
        {
          this.Manager = manager;
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Writes every statistic of the current zone into rowBuffer, using the ordinals recorded
        /// by CreateOutputFields.
        /// </summary>
        public virtual void FillWithValues(IRowBuffer rowBuffer, IStatisticsResults statisticsResults)
        {
          foreach (FieldInfo fieldInfo in this.Manager.fields)
            Executor.SetValue(rowBuffer, fieldInfo.Ordinal, fieldInfo.StatisticsInfo.CalculateStatistic(statisticsResults));
        }

        /// <summary>
        /// Yields features lazily; the current feature is the one that FillWithValues and Store act
        /// on.
        /// </summary>
        public abstract IEnumerable<IFeature> GetFeatures();

        public abstract bool CanCalculateStatisticsFor(IFeature feature);

        /// <summary>
        /// Persists the row filled by the preceding FillWithValues call.
        /// </summary>
        public abstract void Store();

        #endregion

        #region Private methods

        /// <summary>
        /// Releases a feature cursor left open when iteration stops early; the iterators' own
        /// finally blocks handle normal completion.
        /// </summary>
        public virtual void Dispose()
        {
          if (this.featureCursor != null)
          {
            Marshal.ReleaseComObject(this.featureCursor);
            this.featureCursor = null;
          }

          this.currentFeature = null;
        }

        #endregion

        #region Properties

        protected Executor Manager { get; private set; }

        /// <summary>
        /// Shared with the subclasses, which open it in GetFeatures and clear it when it is
        /// released.
        /// </summary>
        protected IFeatureCursor featureCursor;

        protected IFeature currentFeature;

        #endregion
      }

      #endregion

      #endregion
    }

    #endregion

    #region NewFieldsInputExecutor class

    /// <summary>
    /// Adds the statistic columns to the polygon feature class and updates every feature in place.
    /// Only the selected features get real statistics when RestrictToSelectedFeatures is set.
    /// </summary>
    private sealed class NewFieldsInputExecutor : Executor
    {
      internal NewFieldsInputExecutor(IFeatureLayer featureLayer, IRaster raster, int bandIndex)
        : base(featureLayer, raster, bandIndex)
      {
        // Edits happen in the workspace that holds the input layer's data.
        this.OutputWorkspace = ((IDataset)featureLayer).Workspace;
      }

      #region Overridden methods

      protected override int GetFeatureCount()
      {
        int selectedCount;
        int totalCount;

        LayerUtils.CountLayerFeatures(this.FeatureLayer, out selectedCount, out totalCount);

        // Both passes in NewFieldsInputCursor visit every feature, so the total count sizes the
        // progress bar.
        return totalCount; //always process all features
      }

      protected override ExecutorCursor GetExecutorCursor()
      {
        return new NewFieldsInputCursor(this);
      }

      /// <summary>
      /// The new columns go onto the feature class, and the layer itself, cast to ITable, becomes
      /// the returned output.
      /// </summary>
      protected override void CreateOutputTable()
      {
        this.CreateOutputTable(this.FeatureLayer.FeatureClass);

        this.OutputTable = (ITable)this.FeatureLayer;
      }

      #endregion

      #region Nested type: NewFieldsInputCursor

      /// <summary>
      /// Iterates in two passes: first the features that receive statistics, then the remaining
      /// ones, which receive sentinel values.
      /// </summary>
      internal class NewFieldsInputCursor : ExecutorCursor
      {
        /// <summary>
        /// True during the first pass; CanCalculateStatisticsFor reports it.
        /// </summary>
        private bool useFeatureLayerSelection;

        public NewFieldsInputCursor(NewFieldsInputExecutor manager)
          : base(manager)
        {
        }

        #region Overrides of ExecutorCursor

        /// <summary>
        /// First pass: an update cursor over the selection, or over the whole class when not
        /// restricting or when there is no selection. Second pass: the unselected features, which
        /// exists only when restricting with a selection.
        /// </summary>
        public override IEnumerable<IFeature> GetFeatures()
        {
          this.featureCursor = this.UpdateFeatureLayer();

          if (this.featureCursor != null)
          {
            this.useFeatureLayerSelection = true;

            try
            {
              while ((this.currentFeature = this.featureCursor.NextFeature()) != null)
                yield return this.currentFeature;
            }
            finally
            {
              if (this.featureCursor != null)
              {
                Marshal.ReleaseComObject(this.featureCursor);
                this.featureCursor = null;
              }

              this.currentFeature = null;
            }
          }

          this.featureCursor = this.UpdateUnselectedInFeatureLayer();
          if (this.featureCursor == null)
            yield break;

          // Example: with 10 features, 3 of them selected and the restriction on, 3 rows get real
          // statistics and the other 7 get -999 in each column.
          this.useFeatureLayerSelection = false;

          try
          {
            while ((this.currentFeature = this.featureCursor.NextFeature()) != null)
              yield return this.currentFeature;
          }
          finally
          {
            if (this.featureCursor != null)
            {
              Marshal.ReleaseComObject(this.featureCursor);
              this.featureCursor = null;
            }

            this.currentFeature = null;
          }
        }

        /// <summary>
        /// Depends only on the current pass, not on the feature passed in.
        /// </summary>
        public override bool CanCalculateStatisticsFor(IFeature feature)
        {
          return this.useFeatureLayerSelection;
        }

        /// <summary>
        /// Writes the current feature, already filled by FillWithValues, back through the open
        /// update cursor.
        /// </summary>
        public override void Store()
        {
          this.featureCursor.UpdateFeature(this.currentFeature);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Opens a non-recycling update cursor with an empty filter over the selection when
        /// restricting. Otherwise, or when no ISelectionSet2 selection is available, it opens one
        /// over the whole feature class.
        /// </summary>
        private IFeatureCursor UpdateFeatureLayer()
        {
          IQueryFilter qf = new QueryFilterClass();
          if (this.Manager.RestrictToSelectedFeatures)
          {
            ISelectionSet2 selectionSet = Executor.GetSelectedSet(this.Manager.FeatureLayer) as ISelectionSet2;
            if (selectionSet != null)
            {
              ICursor fc;
              selectionSet.Update(qf, false, out fc);
              return (IFeatureCursor) fc;
            }
          }

          return this.Manager.FeatureLayer.FeatureClass.Update(qf, false);
        }

        /// <summary>
        /// Builds all-feature IDs minus the selection as a symmetric difference. With features 1 to
        /// 5 and 2 and 4 selected, the result is 1, 3 and 5. Returns null when not restricting or
        /// when there is no selection.
        /// </summary>
        private IFeatureCursor UpdateUnselectedInFeatureLayer()
        {
          IQueryFilter qf = new QueryFilterClass();
          if (this.Manager.RestrictToSelectedFeatures)
          {
            ISelectionSet selectionSet = Executor.GetSelectedSet(this.Manager.FeatureLayer);
            if (selectionSet != null)
            {
              ISelectionSet resultSet = this.Manager.FeatureLayer.FeatureClass.Select(qf, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null);
              ISelectionSet result2;
              resultSet.Combine(selectionSet, esriSetOperation.esriSetSymDifference, out result2);
              if (result2 != null)
              {
                ICursor csr;
                ((ISelectionSet2)result2).Update(qf, false, out csr);
                return (IFeatureCursor)csr;
              }
            }

          }

          return null;
        }

        #endregion
      }

      #endregion
    }

    #endregion

    #region NewTableExecutor class

    /// <summary>
    /// Writes one row per processed polygon into a newly created table: the zone identifier
    /// followed by the statistic columns.
    /// </summary>
    private sealed class NewTableExecutor : Executor
    {
      /// <summary>
      /// Column name used for the zone identifier when it comes from an OID field.
      /// </summary>
      private const string ZONE_ID_FIELD_NAME = "ZoneID";

      /// <summary>
      /// Index of the zone id field in the input layer; read by NewTableCursor to fetch each
      /// feature's id.
      /// </summary>
      private int idFieldIndex = -1;

      /// <summary>
      /// Index of the zone id column in the created output table.
      /// </summary>
      private int tableIdFieldIndex = -1;

      internal NewTableExecutor(IFeatureLayer featureLayer, IRaster raster, int bandIndex)
        : base(featureLayer, raster, bandIndex)
      {
      }

      internal IField IdField { get; set; }

      internal string TableName { get; set; }

      #region Overridden methods

      /// <summary>
      /// Only the selected features are iterated when restricting, so only they size the progress
      /// bar.
      /// </summary>
      protected override int GetFeatureCount()
      {
        var layer = this.FeatureLayer;

        int selectedCount;
        int totalCount;

        LayerUtils.CountLayerFeatures(layer, out selectedCount, out totalCount);

        return this.RestrictToSelectedFeatures
          ? selectedCount
          : totalCount;
      }

      protected override ExecutorCursor GetExecutorCursor()
      {
        return new NewTableCursor(this);
      }

      /// <summary>
      /// The table must exist before the layer index is looked up, and both indexes must be set
      /// before GetExecutorCursor runs.
      /// </summary>
      protected override void CreateOutputTable()
      {
        this.CreateZonalTable();

        this.idFieldIndex = ((ILayerFields)this.FeatureLayer).FindField(this.IdField.Name);
      }

      #endregion

      #region Private methods

      /// <summary>
      /// Creates the table with the object-class required fields plus the zone id column, records
      /// where that column landed, then appends the statistic columns through the base
      /// CreateOutputTable.
      /// </summary>
      private void CreateZonalTable()
      {
        string actualIdFieldName;
        IFields outputFields = this.CreateZonalFields(out actualIdFieldName);

        ITable outputTable = TableUtils.CreateTable(this.OutputWorkspace, this.TableName, outputFields);

        this.tableIdFieldIndex = outputTable.FindField(actualIdFieldName);

        this.CreateOutputTable(outputTable);

        this.OutputTable = outputTable;
      }

      /// <summary>
      /// Returns the required object-class fields plus one zone id column, and reports the column's
      /// final name through actualIdFieldName.
      /// </summary>
      private IFields CreateZonalFields(out string actualIdFieldName)
      {
        actualIdFieldName = null;

        IObjectClassDescription classDescription = new ObjectClassDescriptionClass();
        IFields requiredFields = classDescription.RequiredFields;

        IFieldsEdit fieldsEditable = (IFieldsEdit)requiredFields;
        IFieldEdit fieldEdit = new FieldClass();

        IField testField = this.IdField;
        ILayerFields layerFields = (ILayerFields)this.FeatureLayer;

        // Falls back to the layer's OID field when no id field is set or the set field is not
        // found in the layer.
        if (testField == null || layerFields.FindField(testField.Name) < 0)
        {
          testField = layerFields.get_Field(
            layerFields.FindField(this.FeatureLayer.FeatureClass.OIDFieldName));
        }

        // An OID source becomes a plain Integer column named ZoneID, so the table's own ObjectID
        // remains its only OID field.
        if (testField.Type == esriFieldType.esriFieldTypeOID)
        {
          fieldEdit.AliasName = ZONE_ID_FIELD_NAME;
          fieldEdit.Name = ZONE_ID_FIELD_NAME;
          fieldEdit.Type = esriFieldType.esriFieldTypeInteger;
        }
        else
        {
          // Any other source field has its definition copied: name, alias, type, default, length,
          // precision and scale.
          fieldEdit.AliasName = testField.AliasName;
          fieldEdit.Name = testField.Name;
          fieldEdit.Type = testField.Type;
          fieldEdit.DefaultValue = testField.DefaultValue;
          fieldEdit.Length = testField.Length;
          fieldEdit.Precision = testField.Precision;
          fieldEdit.Scale = testField.Scale;
        }

        actualIdFieldName = fieldEdit.Name;

        fieldsEditable.AddField(fieldEdit);

        return requiredFields;
      }

      #endregion

      /// <summary>
      /// Reads features with a search cursor and inserts one output row per feature through a
      /// buffered insert cursor.
      /// </summary>
      internal class NewTableCursor : ExecutorCursor
      {
        private ICursor outputCursor;
        private IRowBuffer tableRowBuffer;
        private readonly int idFieldIndex = -1;
        private readonly int tableIdFieldIndex = -1;
        private int rowCount = 0;

        public NewTableCursor(NewTableExecutor manager)
          : base(manager)
        {
          // Copied at construction, which works only because Process creates this cursor after
          // CreateOutputTable has set both indexes.
          this.idFieldIndex = manager.idFieldIndex;
          this.tableIdFieldIndex = manager.tableIdFieldIndex;
        }

        #region Overrides of ExecutorCursor

        /// <summary>
        /// Opens the feature cursor, a buffered insert cursor and one row buffer that is reused for
        /// every inserted row.
        /// </summary>
        public override IEnumerable<IFeature> GetFeatures()
        {
          this.featureCursor = this.GetSelectedFeatures();
          this.outputCursor = this.Manager.OutputTable.Insert(true);
          this.tableRowBuffer = this.Manager.OutputTable.CreateRowBuffer();

          // When no feature cursor is available this returns before the try block, leaving the
          // insert cursor for Dispose to release.
          if (this.featureCursor == null)
            yield break;

          try
          {
            while ((this.currentFeature = this.featureCursor.NextFeature()) != null)
              yield return this.currentFeature;
          }
          finally
          {
            if (this.featureCursor != null)
            {
              Marshal.ReleaseComObject(this.featureCursor);
              this.featureCursor = null;
            }

            if (this.outputCursor != null)
            {
              Marshal.ReleaseComObject(this.outputCursor);
              this.outputCursor = null;
            }

            this.tableRowBuffer = null;
            this.currentFeature = null;
          }
        }

        /// <summary>
        /// Every feature iterated in this mode gets statistics.
        /// </summary>
        public override bool CanCalculateStatisticsFor(IFeature feature)
        {
          return true;
        }

        /// <summary>
        /// Ignores rowBuffer (the feature) and fills the shared table buffer, first with the
        /// feature's zone id and then with the statistics. Every column it fills is overwritten on
        /// each call.
        /// </summary>
        public override void FillWithValues(IRowBuffer rowBuffer, IStatisticsResults statisticsResults)
        {
          object value = this.currentFeature.get_Value(this.idFieldIndex);

          SetValue(this.tableRowBuffer, this.tableIdFieldIndex, value);

          base.FillWithValues(this.tableRowBuffer, statisticsResults);
        }

        /// <summary>
        /// Inserts the buffered row and flushes whenever (rowCount + 1) is a multiple of 500. That
        /// makes the first flush after row 499, then after rows 999, 1499 and so on.
        /// </summary>
        public override void Store()
        {
          this.outputCursor.InsertRow(this.tableRowBuffer);
          this.rowCount++;
          if ((this.rowCount + 1) % 500 == 0) this.outputCursor.Flush();
        }

        /// <summary>
        /// If the insert cursor is still open, flushes it when rows were inserted, then releases it
        /// along with the base cursor.
        /// </summary>
        public override void Dispose()
        {
          base.Dispose();

          if (this.outputCursor != null)
          {
            if (this.rowCount > 0)
              this.outputCursor.Flush();

            Marshal.ReleaseComObject(this.outputCursor);
            this.outputCursor = null;
          }

          this.tableRowBuffer = null;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Uses a recycling search cursor over the selection when restricting and a selection
        /// exists; otherwise it searches the layer.
        /// </summary>
        private IFeatureCursor GetSelectedFeatures()
        {
          IQueryFilter qf = new QueryFilterClass();

          if (this.Manager.RestrictToSelectedFeatures)
          {
            ISelectionSet selectionSet = Executor.GetSelectedSet(this.Manager.FeatureLayer);
            if (selectionSet != null)
            {
              ICursor c;
              selectionSet.Search(qf, true, out c);
              return (IFeatureCursor)c;
            }
          }

          return this.Manager.FeatureLayer.Search(qf, true);
        }

        #endregion
      }
    }

    #endregion

    #region StatusDialog class

    /// <summary>Defines a <see cref="uiStepProgressor" /> that implements <see cref="IDisposable" />, suppoting the using key pattern.</summary>
    private sealed class uiStepProgressor : IProgessableViewer, IDisposable
    {
      /// <summary>
      /// Either supplied by the caller or created in ShowDialog; Cancel and Close both read it.
      /// </summary>
      private ITrackCancel trackCancel;
      private IStepProgressor progressor;
      private string caption;
      private string description;
      /// <summary>
      /// Range, position, caption and message are cached here so they can be set before a
      /// progressor exists; ShowDialog pushes them across.
      /// </summary>
      private int max = 0;
      private int min = 0;
      private int position= 1;
      private bool canceled = false;
      private bool displayed = false;

      #region Constructors

      public uiStepProgressor()
      {
      }

      /// <summary>
      /// A caller-supplied tracker makes ShowDialog reuse that tracker's progressor instead of
      /// creating a dialog.
      /// </summary>
      public uiStepProgressor(ITrackCancel trackCancel)
      {
        this.trackCancel = trackCancel;
      }

      #endregion

      #region IProgessableViewer Members

      public event EventHandler CancelClick;

      /// <summary>
      /// A null caption is stored as empty and applied to the dialog title when the progressor is a
      /// progress dialog.
      /// </summary>
      public string Caption
      {
        get { return this.caption; }
        set
        {
          string newCaption = value;
          if (value == null)
          {
            newCaption = string.Empty;
          }

          this.caption = newCaption;

          var progDialog = this.progressor as IProgressDialog2;
          if (progDialog != null) progDialog.Title = this.caption;
        }
      }

      /// <summary>
      /// Cancels the tracker if it is still running (a caller-supplied one included), hides the
      /// dialog and clears all references. After this, a later ShowDialog would create its own
      /// dialog.
      /// </summary>
      public void Close()
      {
        ITrackCancel track = this.trackCancel;

        if (track != null && track.Continue())
          track.Cancel();

        if (this.progressor != null)
        {
          IProgressDialog2 dialog = this.progressor as IProgressDialog2;
          if (dialog != null)
          {
            dialog.HideDialog();
          }
          this.progressor.Hide();
        }

        this.position = 1;
        this.Displayed = false;
        this.progressor = null;
        this.trackCancel = null;
      }

      /// <summary>
      /// A null message is stored as empty; it is forwarded right away when a progressor is
      /// showing.
      /// </summary>
      public string Description
      {
        get { return this.description; }
        set
        {
          string newDescription = value;
          if (value == null)
          {
            newDescription = string.Empty;
          }

          this.description = newDescription;
          
          if (this.progressor != null) this.progressor.Message = this.description;
        }
      }

      public bool Displayed
      {
        get { return this.displayed; }
        private set { this.displayed = value; }
      }

      /// <summary>
      /// Cached, and forwarded right away when a progressor exists.
      /// </summary>
      public int ProgressMaximum
      {
        get { return this.max; }
        set
        {
          int newMax = value;

          this.max = newMax;

          if (this.progressor != null) this.progressor.MaxRange = this.max;
        }
      }

      public int ProgressMinimum
      {
        get { return this.min; }
        set
        {
          int newMin = value;
          this.min = newMin;

          if (this.progressor != null) this.progressor.MinRange = this.min;
        }
      }

      /// <summary>
      /// Always reports Continuous; assignments are ignored.
      /// </summary>
      public ProgressBarStyle ProgressStyle
      {
        get { return ProgressBarStyle.Continuous; }
        set { }
      }

      public int ProgressValue
      {
        // Reading refreshes the cached position from the live progressor when one exists.
        get { return this.progressor != null ? this.position = this.progressor.Position : this.position; }
        set
        {
          int newPosition = value;
          this.position = newPosition;

          if (this.progressor != null) this.progressor.Position = this.position;
        }
      }

      /// <summary>
      /// Without a tracker it creates a cancel tracker and a spiral-animated progress dialog owned
      /// by the given window (handle 0 when none). With a tracker it takes that tracker's
      /// progressor. It returns immediately and does not wait for the dialog.
      /// </summary>
      public DialogResult ShowDialog(IWin32Window owner)
      {
        if (this.trackCancel == null)
        {
          this.trackCancel = new CancelTrackerClass();

          ITrackCancel track = this.trackCancel;

          // Clicks and key presses outside the dialog do not cancel; the dialog's cancel button is
          // enabled below.
          track.CancelOnClick = false;
          track.CancelOnKeyPress = false;

          IProgressDialogFactory fact = new ProgressDialogFactoryClass();
          this.progressor = fact.Create(track, owner != null ? owner.Handle.ToInt32() : 0);

          IProgressDialog2 progDialog = (IProgressDialog2)this.progressor;

          progDialog.CancelEnabled = true;
          progDialog.Title = this.caption;
          progDialog.Animation = esriProgressAnimationTypes.esriProgressSpiral;
        }
        else
        {
          this.progressor = this.trackCancel.Progressor as IStepProgressor;
        }

        // Pushes the cached range, message and position, with a step of 1 so each Step advances
        // the bar by one.
        this.progressor.MinRange = this.min;
        this.progressor.MaxRange = this.max;
        this.progressor.StepValue = 1;
        this.progressor.Message = this.description;
        this.progressor.Position = this.position;
        this.Displayed = true;
        // Detaches the progressor from the tracker; this object keeps its own reference for later
        // updates.
        this.trackCancel.Progressor = null;

        return DialogResult.None;
      }

      /// <summary>
      /// Explicit implementation, so the using block in Execute closes the dialog when the run
      /// ends.
      /// </summary>
      void IDisposable.Dispose()
      {
        this.Close();
      }

      #endregion

      #region Public properties

      /// <summary>
      /// Sticky: once the tracker stops continuing, this stays true. CancelClick is raised on every
      /// read while cancelled, and any exception from a handler is ignored. Without a tracker it
      /// never reports cancellation.
      /// </summary>
      public bool Cancel
      {
        get
        {
          if (this.canceled)
            return true;

          ITrackCancel cancel = this.trackCancel;

          if (cancel != null && !this.trackCancel.Continue())
            this.canceled = true;

          if (this.canceled)
          {
            try
            {
              this.OnCancelClick();
            }
            catch (Exception)
            {
            }
          }

          return this.canceled;
        }
      }

      #endregion

      /// <summary>
      /// Does nothing when no progressor is showing, for example when ShowProgress is off and no
      /// tracker was given.
      /// </summary>
      public void Step()
      {
        if (this.progressor != null) this.progressor.Step();
      }
      #region Private methods

      /// <summary>
      /// The handler is copied to a local before invoking it.
      /// </summary>
      private void OnCancelClick()
      {
        EventHandler cancel = this.CancelClick;

        if (cancel != null)
        {
          cancel(this, EventArgs.Empty);
        }
      }

      #endregion
    }

    #endregion

    #region Private fields

    private const string tableNameTemplate = "RasterStats_{0}";

    #endregion

    /// <summary>Initializes a new instance of the <see cref="ExtractRasterZonalStatisticsExecutor" /> class.</summary>
    public ExtractRasterZonalStatisticsExecutor()
    {
      // Defaults: progress shown, band index -1 (resolved to band 0 at execution) and a fresh set
      // of all seven statistics.
      this.ShowProgress = true;
      this.RasterBandIndex = -1;
      this.Statistics = new StatisticsParameters();
    }

    #region Properties

    /// <summary>Gets the statistics.</summary>
    /// <value>The statistics.</value>
    public StatisticsParameters Statistics { get; private set; }

    /// <summary>Gets or sets a value indicating whether [display progress].</summary>
    /// <value><c>true</c> if [display progress]; otherwise, <c>false</c>.</value>
    public bool ShowProgress { get; set; }

    /// <summary>Gets or sets the polygonal feature layer.</summary>
    /// <value>The polygonal feature layer.</value>
    public IFeatureLayer PolygonalFeatureLayer { get; set; }

    /// <summary>Gets or sets a value indicating whether this instance is use selected features.</summary>
    /// <value>
    ///   <c>true</c> if this instance is use selected features; otherwise, <c>false</c>.
    /// </value>
    public bool UseSelectedFeatures { get; set; }

    /// <summary>Gets or sets the raster layer.</summary>
    /// <value>The raster layer.</value>
    public IRasterLayer RasterLayer { get; set; }

    /// <summary>Gets or sets the index of the raster band.</summary>
    /// <value>The index of the raster band.</value>
    public int RasterBandIndex { get; set; }

    /// <summary>Gets or sets the options.</summary>
    /// <value>The options.</value>
    public OutputOptions Options { get; set; }

    /// <summary>Gets or sets the output workspace.</summary>
    /// <value>The output workspace.</value>
    public IWorkspace OutputWorkspace { get; set; }

    /// <summary>Gets or sets the name of the output dataset.</summary>
    /// <value>The name of the output dataset.</value>
    public string OutputDatasetName { get; set; }

    /// <summary>Gets or sets the zone id field.</summary>
    /// <value>The zone id field.</value>
    public IField ZoneIdField { get; set; }

    #endregion

    #region Public methods

    /// <summary>Executes the command.</summary>
    /// <returns>The output table or null</returns>
    public ITable Execute()
    {
      // With no tracker, a progress dialog is created only if Process calls ShowDialog, which
      // depends on ShowProgress.
      return this.Execute(null);
    }

    /// <summary>Executes the command.</summary>
    /// <returns>The output table or null</returns>
    public ITable Execute(ITrackCancel trackCancel)
    {
      // Logs any failure and rethrows it; the progress object is closed on every exit path.
      try
      {
        using (uiStepProgressor progress = new uiStepProgressor(trackCancel))
        {
          progress.Caption = Resource.ExtractRasterZonalStatisticsCmd_Caption;

          return this.PerformExecute(progress);
        }
      }
      catch (Exception ex)
      {
        Logger.Error(ex);
        throw;
      }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Validates the inputs, resolves output location and name for the chosen option, builds the
    /// matching executor and runs it. Returns the output table, or null when cancelled or when
    /// Options is not a handled value.
    /// </summary>
    private ITable PerformExecute(uiStepProgressor progress)
    {
      // A cancellation raised before any work starts returns null without validating anything.
      if (progress.Cancel)
        return null;

      IFeatureLayer inputLayer = this.PolygonalFeatureLayer;
      // Only a valid layer whose feature class holds polygons is accepted.
      if (inputLayer == null || !inputLayer.Valid || (inputLayer.FeatureClass == null || inputLayer.FeatureClass.ShapeType != esriGeometryType.esriGeometryPolygon))
        throw new InvalidOperationException(Resource.FGD_ExtractRasterValuesToPointsExecutor_Layer_Expected_Input_Point_Layer);

      bool useSelectedFeatures = this.UseSelectedFeatures;

      IRasterLayer ras = this.RasterLayer;

      if (ras == null || !ras.Valid || ras.Raster == null)
        throw new InvalidOperationException(Resource.FGD_ExtractRasterValuesToPointsExecutor_Value_Is_Not_Valid_Input_Raster);

      IRaster raster = ras.Raster;
      IRasterBandCollection rasterBands = (IRasterBandCollection)raster;

      int bandIndex = this.RasterBandIndex;
      // An out-of-range band index falls back to band 0 when the raster has any bands. With 3
      // bands, an index of -1 or 5 becomes 0 and an index of 2 is kept.
      if (bandIndex < 0 || bandIndex >= rasterBands.Count)
        if (rasterBands.Count > 0)
          bandIndex = 0;

      // Reached only when the raster has no bands at all.
      if (bandIndex < 0 || bandIndex >= rasterBands.Count)
        throw new InvalidOperationException(Resource.FGD_ExtractRasterValuesToPointsExecutor_No_Raster_Bands_Defined);


      IField idField = this.ZoneIdField;

      ILayerFields layerFields = (ILayerFields)inputLayer;

      // Without an explicit zone id field, the layer's OID field identifies zones.
      if (idField == null)
      {
        int oidFieldIndex = layerFields.FindField(inputLayer.FeatureClass.OIDFieldName);

        idField = layerFields.get_Field(oidFieldIndex);
      }


      OutputOptions options = this.Options;

      IWorkspace outputWs = this.OutputWorkspace;
      string outputName = this.OutputDatasetName;
      if (options == OutputOptions.NewTable)
      {
        // For file-system and local-database workspaces the workspace must also exist on disk;
        // other workspace types are only checked for null.
        if (outputWs == null || ((outputWs.Type == esriWorkspaceType.esriFileSystemWorkspace || outputWs.Type == esriWorkspaceType.esriLocalDatabaseWorkspace) && !outputWs.Exists()))
          throw new InvalidOperationException(Resource.GenerateElevationStats_Output_Workspace_Must_Be_Defined);

        if (string.IsNullOrEmpty(outputName))
          throw new InvalidOperationException(Resource.GenerateElevationStats_No_Output_Name_Defined);

        // An existing table with the same name stops the run rather than being overwritten.
        if (DatasetUtils.NameExists(outputWs, esriDatasetType.esriDTTable, outputName))
          throw new InvalidOperationException(string.Format(Resource.DatasetReader_DatasetNotFoundInWorkspace, outputName));
      }
      else if (options == OutputOptions.NewTemporaryTable)
      {
        // Picks the first unused temporary name in the scratch workspace, formatting the resource
        // template with 1, 2, 3 and so on. If the names for 1 and 2 exist, the one for 3 is used.
        IScratchWorkspaceFactory swf = WorkspaceExtensions.GetFileGdbScratchWorkspaceFactory();
        outputWs = swf.DefaultScratchWorkspace;
        string tmpTableName = null;

        int counter = 1;
        do
        {
          tmpTableName = string.Format(Resource.ExtractRasterValue_Temporary_Table_Name, counter++);
        } while (DatasetUtils.NameExists(outputWs, esriDatasetType.esriDTTable, tmpTableName));

        outputName = tmpTableName;
      }
      else if (options == OutputOptions.NewFieldsInInput)
      {
        // The output location is the input dataset itself; NewFieldsInputExecutor also takes its
        // workspace from the layer.
        IDataset inputDataset = (IDataset)inputLayer;

        outputWs = inputDataset.Workspace;

        outputName = inputDataset.Name;
      }

      Executor executor = null;

      // Both table options share NewTableExecutor and differ only in the workspace and name
      // resolved above.
      switch (options)
      {
        case OutputOptions.NewTable:
        case OutputOptions.NewTemporaryTable:
          NewTableExecutor newTableExecutor =
            new NewTableExecutor(inputLayer, raster, bandIndex) { TableName = outputName, OutputWorkspace = outputWs, IdField = idField };

          executor = newTableExecutor;
          break;
        case OutputOptions.NewFieldsInInput:
          executor = new NewFieldsInputExecutor(inputLayer, raster, bandIndex);
          break;
      }

      // executor stays null when Options holds a value none of the cases handle.
      if (progress.Cancel || executor == null)
        return null;

      executor.ShowProgress = this.ShowProgress;
      executor.RestrictToSelectedFeatures = useSelectedFeatures;

      // The executor gets this same statistics instance, so FieldName changes made through
      // Statistics before Execute determine the column names.
      executor.Statistics = this.Statistics;

      executor.Process(progress);

      // Null when Process aborted; otherwise the new table, or the input layer as a table in the
      // new-fields mode.
      return executor.OutputTable;
    }

    #endregion
  }
}
