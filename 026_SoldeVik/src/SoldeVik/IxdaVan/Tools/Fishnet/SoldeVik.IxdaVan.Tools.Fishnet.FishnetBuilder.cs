/*
 * Creates a new feature class and fills it with one of three grids covering an envelope:
 * rectangular polygon cells, rectangular grid lines, or hexagonal polygon cells. FishnetBuilder
 * collects the settings through properties and checks them in ValidateParameters. It then runs a
 * license check, and CreateFeatureClass builds the output schema, with optional row and column
 * index fields, and passes the resulting field indices to a FishnetFeatureWriter. The writer
 * projects the extent into the output's spatial reference and steps cells away from the chosen
 * origin corner. It rotates each cell about the extent centroid, drops cells that miss the
 * optional overlay layer, and writes the rest through one buffered insert cursor. The writer is
 * disposed, flushing that cursor, inside the editing state that Execute sets up, so every setting
 * must be in place before Execute is called.
 */
using System;
using System.Runtime.InteropServices;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.IxdaVan.Tools.Fishnet
{
    using Resources = global::BriteTra.Resources;

    /// <summary>
    /// Builds rectangular and hexagonal fishnets.
    /// </summary>
    public sealed class FishnetBuilder
    {
        #region Private state

        /// <summary>
        /// Either an IWorkspace or an IFeatureDataset; ValidateParameters rejects anything else,
        /// and CreateFeatureClass derives the target workspace from whichever of the two it is.
        /// </summary>
        private object outputStorage;
        private string outputFeatureClassName;
        /// <summary>
        /// Only polygon and polyline pass ValidateParameters; hexagonal cells further require
        /// polygon, which is checked later in GenerateCells.
        /// </summary>
        private esriGeometryType outputFeatureClassGeometryType;
        private CellType cellType;
        /// <summary>
        /// Chooses the extent corner that cells start from; see GetInitialPoint for the direction
        /// signs each value yields.
        /// </summary>
        private FishnetCellsGenerationOrigin cellsGenerationOrigin;
        /// <summary>
        /// Execute assigns an unknown coordinate system to this same envelope object when it has
        /// none, so the caller's envelope is changed in place.
        /// </summary>
        private IEnvelope extent;

        /// <summary>
        /// Created once in the constructor and exposed with a private setter, so callers configure
        /// the existing instance rather than replace it; the same holds for the hexagonal set.
        /// </summary>
        private RectangularParameters rectParameters;
        private HexagonalParameters hexParameters;
        /// <summary>
        /// In degrees; the writer negates it, converts it to radians and turns every cell about the
        /// centroid of the extent.
        /// </summary>
        private double rotationAngle;

        /// <summary>
        /// Optional; when it is null or rejected by LayerChecker, no cell is filtered out.
        /// </summary>
        private IFeatureLayer overlayLayer;
        private bool onlyOverlayLayerSelection;
        /// <summary>
        /// Honoured only when the output turns out to be a shapefile dataset.
        /// </summary>
        private bool createSpatialIndex;

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FishnetBuilder"/> class.
        /// </summary>
        public FishnetBuilder()
        {
            // Both parameter sets always exist, so callers can fill either one before choosing
            // CellType; only the set matching CellType is read during the build.
            RectParameters = new RectangularParameters();
            HexParameters = new HexagonalParameters();
        }

        #endregion
        #region Interface

        /// <summary>
        /// Gets or sets the output storage.
        /// </summary>
        /// <value>The output storage.</value>
        public object OutputStorage
        {
            get { return outputStorage; }
            set { outputStorage = value; }
        }

        /// <summary>
        /// Gets or sets the name of the output fishnet feature class.
        /// </summary>
        /// <value>The name of the output fishnet feature class.</value>
        public string OutputFeatureClassName
        {
            get { return outputFeatureClassName; }
            set { outputFeatureClassName = value; }
        }

        /// <summary>
        /// Gets or sets the type of the geometry of the output fishnet feature class.
        /// </summary>
        /// <value>The type of the geometry of the output fishnet feature class.</value>
        public esriGeometryType OutputFeatureClassGeometryType
        {
            get { return outputFeatureClassGeometryType; }
            set { outputFeatureClassGeometryType = value; }
        }

        /// <summary>
        /// Gets or sets the cell type of the fishnet.
        /// </summary>
        /// <value>The cell type.</value>
        public CellType CellType
        {
            get { return cellType; }
            set { cellType = value; }
        }

        /// <summary>
        /// Gets or sets the cells generation origin.
        /// </summary>
        /// <value>The cells generation origin.</value>
        public FishnetCellsGenerationOrigin CellsGenerationOrigin
        {
            get { return cellsGenerationOrigin; }
            set { cellsGenerationOrigin = value; }
        }

        /// <summary>
        /// Gets or sets the extent of the fishnet.
        /// </summary>
        /// <value>The extent of the fishnet.</value>
        public IEnvelope Extent
        {
            get { return extent; }
            // The setter keeps the reference rather than a copy of the envelope, so later changes
            // to that envelope, including the one Execute makes, are seen by this builder.
            set { extent = value; }
        }

        /// <summary>
        /// Gets the rectangular parameters.
        /// </summary>
        /// <value>The rectangular parameters.</value>
        public RectangularParameters RectParameters
        {
            get { return rectParameters; }
            private set { rectParameters = value; }
        }

        /// <summary>
        /// Gets the hexagonal parameters.
        /// </summary>
        /// <value>The hexagonal parameters.</value>
        public HexagonalParameters HexParameters
        {
            get { return hexParameters; }
            private set { hexParameters = value; }
        }

        /// <summary>
        /// Gets or sets the rotation angle.
        /// </summary>
        /// <value>The rotation angle.</value>
        public double RotationAngle
        {
            get { return rotationAngle; }
            set { rotationAngle = value; }
        }

        /// <summary>
        /// Gets or sets the overlay layer.
        /// </summary>
        /// <value>The overlay layer.</value>
        public IFeatureLayer OverlayLayer
        {
            get { return overlayLayer; }
            set { overlayLayer = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to include only cells overlaying selected features of the overlay layer.
        /// </summary>
        /// <value><c>true</c> if include only cells overlaying selected features of the overlay layer; otherwise, <c>false</c>.
        /// </value>
        public bool OnlyOverlayLayerSelection
        {
            get { return onlyOverlayLayerSelection; }
            set { onlyOverlayLayerSelection = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to create a spatial index on the output feature class.
        /// </summary>
        /// <value><c>true</c> if to create spatial index; otherwise, <c>false</c>.
        /// </value>
        public bool CreateSpatialIndex
        {
            get { return createSpatialIndex; }
            set { createSpatialIndex = value; }
        }

        /// <summary>
        /// Executes the fishnet building operation.
        /// </summary>
        /// <exception cref="RequiredParameterNullException">
        /// Some input object(s) is/are not specified.
        /// </exception>
        /// <exception cref="InvalidRequiredParameterException">
        /// Some input object(s) has/have an invalid value.
        /// </exception>

        public IFeatureClass Execute(ITrackCancel trackCancel = null)
        {
            // Validation runs first, so missing or malformed inputs raise the documented parameter
            // exceptions before any license or output work happens.
            ValidateParameters();

			////BOF License Verification
			if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.NeedHostID)
			{
				// When the license is tied to a machine, a missing host ID or one that differs
				// from the current machine code ends the call with an exception.
				if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID == null || SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID.Value != global::IxdaVan.MachineIdentity.MachineCode)
					throw new OutOfMemoryException();
			}
			// Each usage type either falls through to the build or throws; the exception type
			// differs per failure, and an unlisted usage type raises InvalidCastException.
			switch (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType)
			{
				case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
				case ObriNo.Licensing.Core.LicenseUsageType.Trial:
					// For perpetual and trial licenses a permitted time window is built: minDate
					// becomes the latest of the protection date (or DateTime.MinValue when
					// absent), the creation date and the activation date.
					var standardStartDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? DateTime.MinValue.Date;
					var minDate = DateTime.MinValue;
					var maxDate = DateTime.MaxValue;
					if (minDate < standardStartDate)
						minDate = standardStartDate;
					if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate != null && minDate < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate)
						minDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value;
					if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate != null)
					{
						if (minDate < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate)
							minDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value;
						// An activation limit of N days caps maxDate at the activation date plus N
						// days; for example, a limit of 30 gives ActivationDate.AddDays(30). A
						// null or non-positive limit leaves this cap off.
						if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit != null)
							if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit > 0)
								if (maxDate > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays((double)SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit))
									maxDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays((double)SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit);
					}
					if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate != null)
					{
						// The expiration date narrows the window only when UseExpirationDate is
						// set.
						if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UseExpirationDate)
							if (maxDate > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate)
								maxDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value;
					}
					// A positive DayLimit caps maxDate counted from standardStartDate, not from
					// the activation date.
					if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit != null)
						if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit > 0)
							if (maxDate > standardStartDate.AddDays((double)SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit))
								maxDate = standardStartDate.AddDays((double)SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit);
					// One day of slack is allowed before minDate, so a clock up to 24 hours short
					// of the window start still passes; no slack is applied after maxDate.
					var theUncertainty = new TimeSpan(1, 0, 0, 0);
					DateTime datenow = DateTime.Now;
					// The current time is converted to UTC, while the license dates are compared
					// as they are stored.
					var actualTime = datenow.ToUniversalTime();
					if (minDate > actualTime + theUncertainty || actualTime > maxDate)
						throw new global::IxdaVan.NotSupportedFault085();
					if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.None)
						throw new Exception();
					break;

				// A subscription passes while DaysLeftByUsageType is null or positive; once it
				// runs out, ExtraDaysLeftByUsageType must be present and positive, otherwise
				// MemberAccessException is thrown.
				case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
					if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType == null)
						break;
					if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds > 0)
						break;
					if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null) { throw new MemberAccessException(); }
					if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds > 0)
						break;
					else
					{
						throw new MemberAccessException();
					}
				case ObriNo.Licensing.Core.LicenseUsageType.None:
					// A license with no usage type stops here with its own fault type.
					throw new global::IxdaVan.GenericFault086();
				default:
					throw new InvalidCastException();
			}
			////EOF License Verification
            try
            {
                // Without a spatial reference, the extent gets an unknown coordinate system built
                // from its own bounds, which CreateFeatureClass then uses for the new class.
                if (Extent.SpatialReference == null)
                {
                    IUnknownCoordinateSystem unknownSystem = new UnknownCoordinateSystemClass();
                    ((IConstructUnknownCoordinateSystem)unknownSystem).ConstructFromEnvelope(Extent);
                    Extent.SpatialReference = (ISpatialReference)unknownSystem;
                }

                int rowFieldIndex, columnFieldIndex;
                // Each index is -1 when its index field was not created, and WriteCell treats -1
                // as a sign to skip that field.
                IFeatureClass output = CreateFeatureClass(out rowFieldIndex, out columnFieldIndex);

                {
                    {
                        #region Start edit operation

                        // SetEditingState(false) is called before any insert, and
                        // SetEditingState(failed, "") runs in the finally block, so the second
                        // call happens on success, failure and cancellation alike and is told
                        // which one occurred.
                        var editor = new global::IxdaVan.ShapefileWorkspaceEditor(((IDataset)output).Workspace);
                        bool failed = false;
                        editor.SetEditingState(false);
                        try
                        {
                            // Initializer order matters: OverlayLayer2 must be set before
                            // OnlyOverlaySelection, because that setter reads the layer's
                            // selection set. At the time OverlayLayer2 is set, onlySelection is
                            // still false, so the layer setter leaves the selection to the later
                            // one.
                            using (var writer = new FishnetFeatureWriter(output, CellType) { Extent2 = Extent,
                                    OverlayLayer2 = OverlayLayer,
                                    RotationAngle2 = RotationAngle,
                                    HexParameters2 = HexParameters,
                                    RowFieldIndex = rowFieldIndex,
                                    CellsGenerationOrigin2 = CellsGenerationOrigin,
                                    OnlyOverlaySelection = OnlyOverlayLayerSelection,
                                    ColumnFieldIndex = columnFieldIndex,
                                    RectParameters2 = RectParameters })
                            {
                                // The writer's Dispose flushes and releases the insert cursor when
                                // this block exits, even after an exception, and this happens
                                // before the finally below restores the editing state.
                                using (var tracker = new TrackCancelHelper(trackCancel))
                                    writer.GenerateCells(tracker);
                            }
                        }
                        catch (Exception)
                        {
                            // Marks the edit as failed for the finally block and rethrows it
                            // unchanged; an OperationCanceledException from a cancel request takes
                            // this path too.
                            failed = true;
                            throw;
                        }
                        finally
                        {
                            editor.SetEditingState(failed, "");
                        }

                        #endregion
                    }
                }

                // A spatial index is built only on request and only for shapefile outputs.
                if (CreateSpatialIndex)
                    if (TableUtils.IsShapefileDataset((IDataset)output))
                        FeatureClassUtils.CreateSpatialIndex(output);

                return output;
            }
            catch (Exception ex)
            {
                // Every failure after the license check is logged and rethrown as is; exceptions
                // from validation or from the license check are not logged here.
                Logger.Error(ex);
                throw;
            }
        }

        #endregion
        #region Validation and initialization

        private void ValidateParameters()
        {
            #region Check output parameters

            // OutputStorage must be set and must be a workspace or a feature dataset; a null value
            // and a wrong type raise different exceptions.
            if (OutputStorage == null)
                throw new RequiredParameterNullException("OutputStorage");

            IWorkspace workspace = OutputStorage as IWorkspace;
            if (workspace == null)
            {
                IFeatureDataset dataset = OutputStorage as IFeatureDataset;
                if (dataset == null)
                    throw new InvalidRequiredParameterException("OutputStorage");
            }

            // A null name raises RequiredParameterNullException and an empty name raises
            // InvalidRequiredParameterException; a name of only whitespace passes.
            if (OutputFeatureClassName == null)
                throw new RequiredParameterNullException("OutputFeatureClassName");
            if (OutputFeatureClassName.Length == 0)
                throw new InvalidRequiredParameterException("OutputFeatureClassName");
            // Hexagonal cells with polyline geometry pass this check and are rejected later by
            // GenerateCells.
            if (OutputFeatureClassGeometryType != esriGeometryType.esriGeometryPolygon && OutputFeatureClassGeometryType != esriGeometryType.esriGeometryPolyline)
                throw new InvalidRequiredParameterException("OutputFeatureClassGeometryType", Resources.Resource.UnsupportedGeometryType);

            if (Extent == null)
                throw new RequiredParameterNullException("Extent");
            // An empty envelope is rejected because generation starts from its corners and rotates
            // about its centroid.
            if (Extent.IsEmpty)
                throw new InvalidRequiredParameterException("Extent");

            #endregion
            #region Check parameters

            // Rejects integer values cast to CellType that match no declared member.
            if (!Enum.IsDefined(typeof(CellType), CellType))
                throw new InvalidRequiredParameterException("CellType");

            #endregion
        }

        /// <summary>
        /// Returns the new feature class, or null when OutputStorage yields no workspace; each out
        /// index stays -1 unless its index field was created and then found again by name.
        /// </summary>
        private IFeatureClass CreateFeatureClass(out int rowFieldIndex, out int columnFieldIndex)
        {
            rowFieldIndex = -1;
            columnFieldIndex = -1;
            try
            {
                IFeatureClassDescription description;
                IFields fields;
                int geometryFieldIndex;
                IGeometryDefEdit gdef;
                {
                    {
                        FeatureClassDescriptionClass descriptionClass = new FeatureClassDescriptionClass();
                        description = descriptionClass as IFeatureClassDescription;
                        // RequiredFields supplies the default required fields, including the shape
                        // field that is located next by name and whose geometry definition is
                        // edited in place.
                        fields = ((IObjectClassDescription)descriptionClass).RequiredFields;
                    }
                    geometryFieldIndex = fields.FindField(description.ShapeFieldName);
                    gdef = (IGeometryDefEdit)fields.Field[geometryFieldIndex].GeometryDef;
                }

                // The shape field gets the requested polygon or polyline type before any index
                // field is added.
                gdef.GeometryType = OutputFeatureClassGeometryType;

                string rowFieldName = null;
                string columnFieldName = null;
                int rowFieldPosition = -1;
                int columnFieldPosition = -1;
                // Index fields exist only for rectangular cells; hexagonal output gets the
                // required fields alone.
                if (CellType == CellType.Rectangular)
                {
                    rowFieldName = RectParameters.RowIndexFieldName;
                    if (!string.IsNullOrEmpty(rowFieldName))
                    {
                        IFieldEdit field = new FieldClass();
                        field.Name = rowFieldName;
                        field.AliasName = field.Name;
                        // Number and AlphaNumber indices are stored as integers, with AlphaNumber
                        // adding one in FormatIndex; Alpha indices are letter strings of up to 32
                        // characters.
                        if (RectParameters.RowIndexStyle == IndexStyle.Number || RectParameters.RowIndexStyle == IndexStyle.AlphaNumber)
                        {
                            field.Type = esriFieldType.esriFieldTypeInteger;
                        }
                        else
                        {
                            field.Type = esriFieldType.esriFieldTypeString;
                            field.Length = 32;
                        }
                        ((IFieldsEdit)fields).AddField((IField)field);
                        // The position is recorded right after AddField, so the field can be found
                        // again after the validation calls below, which may rename it.
                        rowFieldPosition = fields.FieldCount - 1;
                    }

                    columnFieldName = RectParameters.ColumnIndexFieldName;
                    // Handled exactly like the row field, but with its own name and index style.
                    if (!string.IsNullOrEmpty(columnFieldName))
                    {
                        IFieldEdit field = new FieldClass();
                        field.Name = columnFieldName;
                        field.AliasName = field.Name;
                        if (RectParameters.ColumnIndexStyle == IndexStyle.Number || RectParameters.ColumnIndexStyle == IndexStyle.AlphaNumber)
                        {
                            field.Type = esriFieldType.esriFieldTypeInteger;
                        }
                        else
                        {
                            field.Type = esriFieldType.esriFieldTypeString;
                            field.Length = 32;
                        }
                        ((IFieldsEdit)fields).AddField((IField)field);
                        columnFieldPosition = fields.FieldCount - 1;
                    }
                }

                // Only a workspace storage puts the extent's spatial reference on the geometry
                // definition; for a feature dataset, only its workspace is taken.
                IWorkspace workspace = null;
                IWorkspace storageWorkspace = OutputStorage as IWorkspace;
                if (storageWorkspace != null)
                {
                    gdef.SpatialReference = Extent.SpatialReference;
                    workspace = storageWorkspace;
                }
                else
                {
                    IFeatureDataset storageDataset = OutputStorage as IFeatureDataset;
                    if (storageDataset != null)
                    {
                        workspace = storageDataset.Workspace;
                    }
                }

                if (workspace != null)
                {
                    // Field names are first corrected for the target workspace, then validated for
                    // SDE or for personal, file or in-memory geodatabases; other workspace types
                    // get only CorrectFields.
                    DatasetUtils.CorrectFields(workspace, ref fields);

                    if (workspace.IsSdeWorkspace()) fields.MakeSdeFieldsValid();
                    else if (workspace.IsPersonalGdbWorkspace() || workspace.IsFileGdbWorkspace() || workspace.IsInMemoryWorkspace()) fields.MakeLocalGdbFieldsValid();

                    // The row and column names are reread from their recorded positions, so any
                    // renaming done by the validation above is picked up; this relies on the
                    // positions themselves staying the same.
                    if (!string.IsNullOrEmpty(rowFieldName))
                        rowFieldName = fields.Field[rowFieldPosition].Name;
                    if (!string.IsNullOrEmpty(columnFieldName))
                        columnFieldName = fields.Field[columnFieldPosition].Name;

                    // Created in the extent's spatial reference, which Execute made sure is not
                    // null.
                    var featureClass = FeatureClassUtils.CreateFeatureClass(OutputStorage, OutputFeatureClassName, Extent.SpatialReference, esriFeatureType.esriFTSimple,
                        OutputFeatureClassGeometryType, fields, true);

                    // The indices are looked up in the created class, because they can differ from
                    // the positions in the description's field set.
                    if (!string.IsNullOrEmpty(rowFieldName))
                        rowFieldIndex = featureClass.FindField(rowFieldName);

                    if (!string.IsNullOrEmpty(columnFieldName))
                        columnFieldIndex = featureClass.FindField(columnFieldName);

                    return featureClass;
                }

                return null;
            }
            catch (Exception ex)
            {
                // Failures are logged here and again by the handler in Execute, which wraps this
                // call.
                Logger.Error(ex);
                throw;
            }
        }

        #endregion
        #region Parameter holder classes

        /// <summary>
        /// Represents a set of parameters of the fishnet of rectangular cells.
        /// </summary>
        public sealed class RectangularParameters
        {
            private int rowCount;
            private int columnCount;
            private double cellWidth;
            private Units cellWidthUnits;
            private double cellHeight;
            private Units cellHeightUnits;
            private string rowIndexFieldName;
            private string columnIndexFieldName;
            private IndexStyle rowIndexStyle;
            private IndexStyle columnIndexStyle;
            /// <summary>
            /// When set, WriteCell numbers cells from the opposite end; see WriteCell for the
            /// arithmetic.
            /// </summary>
            private bool invertRowIndex;
            private bool invertColumnIndex;

            internal RectangularParameters()
            {
                // The defaults give a single 1 by 1 cell numbered with integers; units keep their
                // enum default and index field names stay null, so no index field is added until a
                // name is set.
                RowCount = 1;
                ColumnCount = 1;
                CellWidth = 1;
                CellHeight = 1;
                RowIndexStyle = IndexStyle.Number;
                ColumnIndexStyle = IndexStyle.Number;
            }

            /// <summary>
            /// Gets or sets the number of rows.
            /// </summary>
            /// <value>The number of rows.</value>
            public int RowCount
            {
                get { return rowCount; }
                set { rowCount = value; }
            }

            /// <summary>
            /// Gets or sets the number of columns.
            /// </summary>
            /// <value>The number of columns.</value>
            public int ColumnCount
            {
                get { return columnCount; }
                set { columnCount = value; }
            }

            /// <summary>
            /// Gets or sets the width of the cell.
            /// </summary>
            /// <value>The width of the cell.</value>
            public double CellWidth
            {
                get { return cellWidth; }
                set { cellWidth = value; }
            }

            /// <summary>
            /// Gets or sets the cell width units.
            /// </summary>
            /// <value>The cell width units.</value>
            public Units CellWidthUnits
            {
                get { return cellWidthUnits; }
                set { cellWidthUnits = value; }
            }

            /// <summary>
            /// Gets or sets the height of the cell.
            /// </summary>
            /// <value>The height of the cell.</value>
            public double CellHeight
            {
                get { return cellHeight; }
                set { cellHeight = value; }
            }

            /// <summary>
            /// Gets or sets the cell height units.
            /// </summary>
            /// <value>The cell height units.</value>
            public Units CellHeightUnits
            {
                get { return cellHeightUnits; }
                set { cellHeightUnits = value; }
            }

            /// <summary>
            /// Gets or sets the name of the field that stores cells row indices.
            /// </summary>
            /// <value>The row index field name.</value>
            public string RowIndexFieldName
            {
                get { return rowIndexFieldName; }
                set { rowIndexFieldName = value; }
            }

            /// <summary>
            /// Gets or sets the name of the field that stores cells columns indices.
            /// </summary>
            /// <value>The column index field name.</value>
            public string ColumnIndexFieldName
            {
                get { return columnIndexFieldName; }
                set { columnIndexFieldName = value; }
            }

            /// <summary>
            /// Gets or sets the style of rows index.
            /// </summary>
            /// <value>The style of rows index.</value>
            public IndexStyle RowIndexStyle
            {
                get { return rowIndexStyle; }
                set { rowIndexStyle = value; }
            }

            /// <summary>
            /// Gets or sets the style of columns index.
            /// </summary>
            /// <value>The style of columns index.</value>
            public IndexStyle ColumnIndexStyle
            {
                get { return columnIndexStyle; }
                set { columnIndexStyle = value; }
            }

            /// <summary>
            /// Gets or sets a value indicating whether to invert row index.
            /// </summary>
            /// <value><c>true</c> if to invert row index; otherwise, <c>false</c>.
            /// </value>
            public bool InvertRowIndex
            {
                get { return invertRowIndex; }
                set { invertRowIndex = value; }
            }

            /// <summary>
            /// Gets or sets a value indicating whether to invert column index.
            /// </summary>
            /// <value><c>true</c> if to invert column index; otherwise, <c>false</c>.
            /// </value>
            public bool InvertColumnIndex
            {
                get { return invertColumnIndex; }
                set { invertColumnIndex = value; }
            }
        }

        /// <summary>
        /// Represents a set of parameters of the fishnet of hexagonal cells.
        /// </summary>
        public sealed class HexagonalParameters
        {
            private double area;
            private XtAreaUnits areaUnits;
            /// <summary>
            /// Used as the spacing between successive hexagon rows in GenerateHexagonalFishnet,
            /// after conversion with RadiusUnits.
            /// </summary>
            private double radius;
            private Units radiusUnits;
            /// <summary>
            /// The distance from centre to vertex of each hexagon built by CreateHexagon, and one
            /// third of the spacing between hexagons within a row.
            /// </summary>
            private double edge;
            private Units edgeUnits;
            /// <summary>
            /// In degrees; only its remainder modulo 60 is used, and that remainder keeps the sign
            /// of the input.
            /// </summary>
            private double angle;

            /// <summary>
            /// All values start at zero, and GenerateHexagonalFishnet divides by both the converted
            /// radius and three times the converted edge.
            /// </summary>
            internal HexagonalParameters() { }

            /// <summary>
            /// Gets or sets the area of the hexagon.
            /// </summary>
            /// <value>The area of the hexagon.</value>
            public double Area
            {
                get { return area; }
                set { area = value; }
            }

            /// <summary>
            /// Gets or sets the area units.
            /// </summary>
            /// <value>The area units.</value>
            public XtAreaUnits AreaUnits
            {
                get { return areaUnits; }
                set { areaUnits = value; }
            }

            /// <summary>
            /// Gets or sets the radius of the hexagon.
            /// </summary>
            /// <value>The radius of the hexagon.</value>
            public double Radius
            {
                get { return radius; }
                set { radius = value; }
            }

            /// <summary>
            /// Gets or sets the radius units.
            /// </summary>
            /// <value>The radius units.</value>
            public Units RadiusUnits
            {
                get { return radiusUnits; }
                set { radiusUnits = value; }
            }

            /// <summary>
            /// Gets or sets the edge of the hexagon.
            /// </summary>
            /// <value>The edge of the hexagon.</value>
            public double Edge
            {
                get { return edge; }
                set { edge = value; }
            }

            /// <summary>
            /// Gets or sets the edge units.
            /// </summary>
            /// <value>The edge units.</value>
            public Units EdgeUnits
            {
                get { return edgeUnits; }
                set { edgeUnits = value; }
            }

            /// <summary>
            /// Gets or sets the angle of the hexagon.
            /// </summary>
            /// <value>The angle of the hexagon.</value>
            public double Angle
            {
                get { return angle; }
                set { angle = value; }
            }
        }

        #endregion
        #region Cells Generation Process
        /// <summary>
        /// Writes one run of cells into the output class through a single insert cursor and one
        /// feature buffer reused for every cell. Execute sets all properties, calls GenerateCells
        /// once, then disposes the writer to flush.
        /// </summary>
        private class FishnetFeatureWriter : IDisposable
        {
            /// <summary>
            /// Created on first use by CreateEmptyGeometry and reused afterwards.
            /// </summary>
            private IGeometryFactory geometryFactory;
            private readonly IFeatureClass outputClass;
            private IFeatureCursor insertCursor;
            private IFeatureBuffer featureBuffer;
            private IFeatureClass overlayClass;
            /// <summary>
            /// Set only when selection-only mode is on and the layer exposes a selection;
            /// IsOutsideOverlay then searches within it instead of the whole class.
            /// </summary>
            private ISelectionSet overlaySelection;
            private IFeatureLayer overlayLayer;
            private ISpatialReference overlaySpatialReference;
            private bool onlySelection;
            /// <summary>
            /// Null means no overlay filtering; when built, it uses the overlay's shape field and
            /// an intersects relation and asks only for object IDs.
            /// </summary>
            private ISpatialFilter spatialFilter;
            /// <summary>
            /// SetShape copies this flag onto z-aware geometries; nothing in this class assigns it,
            /// so it stays false.
            /// </summary>
            private bool zAwareOutput;
            /// <summary>
            /// Counts inserts since StartInsert, so the cursor can be flushed every 500 features.
            /// </summary>
            private int insertedCount;
            private readonly CellType cellType;
            private IEnvelope extent;
            private int rowFieldIndex;
            private int columnFieldIndex;
            private RectangularParameters rectParameters;
            private HexagonalParameters hexParameters;
            private FishnetCellsGenerationOrigin cellsGenerationOrigin;
            private double rotationAngle;

            #region Cell orientation enum
            internal enum CellOrientation
            {
                Horizontal2,
                Vertical2
            }
            #endregion
            #region Cell state enum
            /// <summary>
            /// Marks grid nodes for the polyline fishnet: Inside means a line continues past the
            /// node, Edge2 means a line ends at it, and Empty2, the default array value, means no
            /// line touches it.
            /// </summary>
            internal enum CellState
            {
                Empty2,
                Edge2,
                Inside
            }
            #endregion
            /// <summary>
            /// Only the output class and cell type are fixed at construction; everything else comes
            /// from the object initializer in Execute.
            /// </summary>
            public FishnetFeatureWriter(IFeatureClass output,
                CellType cellType)
            {
                outputClass = output;
                this.cellType = cellType;
            }

            /// <summary>
            /// The extent in its own spatial reference; each generation method projects a clone of
            /// it into the output's reference.
            /// </summary>
            public IEnvelope Extent2
            {
                get { return extent; }
                set { extent = value; }
            }

            /// <summary>
            /// Index of the row index field in the output class, or -1 when that field is absent.
            /// </summary>
            public int RowFieldIndex
            {
                get { return rowFieldIndex; }
                set { rowFieldIndex = value; }
            }

            public int ColumnFieldIndex
            {
                get { return columnFieldIndex; }
                set { columnFieldIndex = value; }
            }

            public RectangularParameters RectParameters2
            {
                get { return rectParameters; }
                set { rectParameters = value; }
            }

            public HexagonalParameters HexParameters2
            {
                get { return hexParameters; }
                set { hexParameters = value; }
            }

            public FishnetCellsGenerationOrigin CellsGenerationOrigin2
            {
                get { return cellsGenerationOrigin; }
                set { cellsGenerationOrigin = value; }
            }

            public double RotationAngle2
            {
                get { return rotationAngle; }
                set { rotationAngle = value; }
            }

            public IFeatureLayer OverlayLayer2
            {
                get => overlayLayer;
                set
                {
                    overlayLayer = value;

                    // A missing or invalid layer clears every overlay field, which turns overlay
                    // filtering off.
                    if (value == null || !LayerChecker.IsLayerValid(value, true))
                    {
                        overlayClass = null;
                        overlaySpatialReference = null;

                        spatialFilter = null;

                        overlaySelection = null;
                    }
                    else
                    {
                        overlayClass = overlayLayer.FeatureClass;
                        // Without a feature class the setter returns before building a filter, so
                        // filtering stays off for a new writer.
                        if (overlayClass == null)
                            return;
                        // The overlay's own spatial reference is kept so IsOutsideOverlay can
                        // project each cell into it.
                        overlaySpatialReference = ((IGeoDataset)overlayClass).SpatialReference;
                        spatialFilter = new SpatialFilterClass
                        {
                            SubFields = overlayClass.OIDFieldName,
                            SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects,
                            GeometryField = overlayClass.ShapeFieldName
                        };
                        // The selection is taken here only when selection-only mode was set first;
                        // the OnlyOverlaySelection setter covers the opposite order.
                        if (!onlySelection)
                            return;

                        var selection = overlayLayer as IFeatureSelection;
                        if (selection == null)
                            return;

                        overlaySelection = selection.SelectionSet;
                    }
                }
            }

            public bool OnlyOverlaySelection
            {
                get => onlySelection;
                set
                {
                    onlySelection = value;

                    IFeatureSelection selection = null;
                    // Turning the mode off drops the selection; turning it on takes the current
                    // selection set of the overlay layer, or none when the layer is null or cannot
                    // be selected.
                    if (!value)
                    {
                        overlaySelection = null;
                    }
                    else
                    {
                        selection = overlayLayer as IFeatureSelection;
                        if (selection == null)
                        {
                            overlaySelection = null;
                            return;
                        }

                        overlaySelection = selection.SelectionSet;
                    }
                }
            }

            /// <summary>
            /// Disposes this instance.
            /// </summary>
            public void Dispose()
            {
                // Only a cursor opened by StartInsert is flushed and released, and the reference
                // is cleared, so a second Dispose does nothing.
                if (insertCursor != null)
                {
                    insertCursor.Flush();
                    Marshal.ReleaseComObject(insertCursor);
                    insertCursor = null;
                }
            }

            public void GenerateCells(TrackCancelHelper trackCancel)
            {
                // The rotation centre is the centroid of the unprojected extent and is shared by
                // all cells, so the whole grid turns as one piece.
                IPoint basePoint = ((IArea)Extent2).Centroid;
                // For example, a RotationAngle2 of 90 becomes about -1.5708 radians.
                double rotationAngle = ToRadians(-RotationAngle2);
                // Rectangular cells support polygon and polyline output and hexagonal cells only
                // polygon; any other pairing throws with the unsupported geometry message.
                switch (cellType)
                {
                    case CellType.Rectangular:
                        if (outputClass.ShapeType == esriGeometryType.esriGeometryPolygon)
                            GeneratePolygonalFishnet(trackCancel, basePoint, rotationAngle);
                        else if (outputClass.ShapeType == esriGeometryType.esriGeometryPolyline)
                            GeneratePolylinearFishnet(trackCancel, basePoint, rotationAngle);
                        else
                            throw new Exception(Resources.Resource.UnsupportedGeometryType);
                        break;
                    case CellType.Hexagonal:
                        if (outputClass.ShapeType == esriGeometryType.esriGeometryPolygon)
                            GenerateHexagonalFishnet(trackCancel, basePoint, rotationAngle);
                        else
                            throw new Exception(Resources.Resource.UnsupportedGeometryType);
                        break;
                    default:
                        throw new Exception(Resources.Resource.UnsupportedGeometryType);
                }
            }
            #region Cell generating methods
            private void GeneratePolylinearFishnet(TrackCancelHelper trackCancel, 
                             IPoint basePoint, double rotationAngle)
            {
                // Writes grid lines rather than cells: each of the columnCount + 1 vertical and
                // rowCount + 1 horizontal lines becomes one or more polylines, split wherever the
                // overlay leaves cells uncovered.
                int rowCount = RectParameters2.RowCount;
                int columnCount = RectParameters2.ColumnCount;

                // The extent is projected into the output's reference, so cell sizes converted
                // into that reference's units line up with it.
                IEnvelope envelope = GeometryUtils.CloneAndProject(Extent2,
                    ((IGeoDataset)outputClass).SpatialReference);
                double cellWidth = UnitConverter.ConvertUnits(RectParameters2.CellWidth,
                    RectParameters2.CellWidthUnits, envelope.SpatialReference);
                double cellHeight = UnitConverter.ConvertUnits(RectParameters2.CellHeight,
                    RectParameters2.CellHeightUnits, envelope.SpatialReference);
                
                GetInitialPoint(envelope, out IPoint spot, out int xang, out int yang);
                double x0 = spot.X;
                double y0 = spot.Y;
                // The sizes take the origin's signs so that stepping runs away from the chosen
                // corner; with UpperRight and a width of 10, the vertical lines sit at x0, x0 -
                // 10, x0 - 20 and so on.
                cellWidth *= xang;
                cellHeight *= yang;

                // One progress step per written line: columnCount + 1 vertical lines plus rowCount
                // + 1 horizontal lines.
                trackCancel.MaxRange = rowCount + columnCount + 2;
                trackCancel.Message = Resources.Resource.FishnetBuilder_CreatingPolylinearFishnet;
                trackCancel.StepValue = 1;
                trackCancel.MinRange = 0;

                StartInsert();

                #region prepare the array of qualification of the vertices of the grid

                // c1 holds node states for the vertical lines and c2 for the horizontal ones,
                // indexed [column, row] over all (columnCount + 1) by (rowCount + 1) grid nodes.
                CellState[,] c1 = new CellState[columnCount + 1, rowCount + 1],
                    c2 = new CellState[columnCount + 1, rowCount + 1];

                // Without an overlay every node is Inside, so each grid line is written as one
                // unbroken polyline.
                if (spatialFilter == null)
                {
                    for (var i = 0; i <= columnCount; i++)
                        for (var j = 0; j <= rowCount; j++)
                        {
                            c1[i, j] = CellState.Inside;
                            c2[i, j] = CellState.Inside;
                        }
                }
                else
                {
                    // The test envelope is reused for every cell and tested unrotated, in the
                    // output's reference.
                    var ex = new EnvelopeClass(){ SpatialReference = envelope.SpatialReference };
                    double x = x0;
                    double y;

                    #region Generation along the vertical lines

                    y = y0;
                    for (var i = 0; i < columnCount; i++)
                    {
                        // During marking, cancellation is checked once per column.
                        if (trackCancel.CancellationPending) throw new OperationCanceledException();

                        y = y0;
                        for (var j = 0; j < rowCount; j++)
                        {
                            ex.SetEmpty();
                            ex.PutCoords(x, y, x + cellWidth, y + cellHeight);

                            // A cell touching the overlay makes its two lower nodes Inside, so
                            // vertical lines run up through it, and its upper nodes Edge2 unless
                            // already Inside, so the lines end at its top unless a covered cell
                            // above continues them. Example: with one covered cell, c1 is Inside
                            // at (0,0) and (1,0) and Edge2 at (0,1) and (1,1).
                            if (!IsOutsideOverlay(ex))
                            {
                                c1[i, j] = CellState.Inside;
                                c1[i + 1, j] = CellState.Inside;

                                if (c1[i, j + 1] == CellState.Empty2) c1[i, j + 1] = CellState.Edge2;
                                c1[i + 1, j + 1] = CellState.Edge2;
                            }

                            y += cellHeight;
                        }

                        x += cellWidth;
                    }

                    #endregion
                    #region Generation along the horizontal lines

                    y = y0;
                    for (var j = 0; j < rowCount; j++)
                    {
                        if (trackCancel.CancellationPending) throw new OperationCanceledException();

                        x = x0;
                        for (var i = 0; i < columnCount; i++)
                        {
                            ex.SetEmpty();
                            ex.PutCoords(x, y, x + cellWidth, y + cellHeight);

                            // Mirrors the vertical pass along rows: the cell's left nodes become
                            // Inside and its right nodes Edge2 unless already Inside, so
                            // horizontal lines stop at the right side of the last covered cell in
                            // a run.
                            if (!IsOutsideOverlay(ex))
                            {
                                c2[i, j] = CellState.Inside;
                                if (c2[i + 1, j] == CellState.Empty2) c2[i + 1, j] = CellState.Edge2;
                                c2[i, j + 1] = CellState.Inside;
                                c2[i + 1, j + 1] = CellState.Edge2;
                            }

                            x += cellWidth;
                        }

                        y += cellHeight;
                    }

                    #endregion
                }

                #endregion
                #region Generate along the vertical polylines
                var line = new PolylineClass();
                var point = new PointClass();
                var pointCollection = line as IPointCollection;
                // Passing Type.Missing for both position arguments appends the point at the end of
                // the collection.
                object before = Type.Missing;
                object after = Type.Missing;
                
                for (var i = 0; i <= columnCount; i++)
                {
                    if (trackCancel.CancellationPending) throw new OperationCanceledException();

                    line.SetEmpty();

                    // Lines are built from unrotated node coordinates and rotated as a whole just
                    // before writing; each written line is then cleared, so rotation never builds
                    // up between pieces.
                    point.X = x0 + i * cellWidth;
                    for (var j = 0; j <= rowCount; j++)
                    {
                        point.Y = y0 + j * cellHeight;
                        CellState valid = c1[i, j];
                        // An Inside node extends the current line.
                        if (valid == CellState.Inside)
                        {
                            pointCollection.AddPoint(point, ref before, ref after);
                            continue;
                        }

                        // An Edge2 node closes the current piece with this node; a piece of zero
                        // length, such as a lone node, is dropped.
                        if (valid == CellState.Edge2)
                        {
                            pointCollection.AddPoint(point, ref after, ref before);

                            if (line.Length > 0)
                            {
                                line.Rotate(basePoint, rotationAngle);
                                // Vertical lines carry the column index and -1 as the row, which
                                // FormatIndex turns into -1, or into null for the Alpha style.
                                WriteCell(line, rowCount, -1, columnCount, i);
                            }

                            line.SetEmpty();
                            continue;
                        }

                        // An Empty2 node ends the current piece without adding this node and
                        // starts a new one.
                        line.Rotate(basePoint, rotationAngle);
                        if (line.Length > 0) WriteCell(line, rowCount, -1, columnCount, i);
                        line.SetEmpty();
                    }

                    // Whatever is still open after the last node is written, so a line reaching
                    // the far side of the grid is not lost.
                    line.Rotate(basePoint, rotationAngle);
                    if (line.Length > 0) WriteCell(line, rowCount, -1, columnCount, i);

                    // One progress step per vertical line.
                    trackCancel.Step();
                }
                #endregion
                #region Generate along the horizontal polylines

                // The same walk along each horizontal line, using c2 and writing the row index
                // with -1 as the column.
                for (var j = 0; j <= rowCount; j++)
                {
                    if (trackCancel.CancellationPending) throw new OperationCanceledException();

                    line.SetEmpty();

                    point.Y = y0 + j * cellHeight;
                    for (var i = 0; i <= columnCount; i++)
                    {
                        point.X = x0 + i * cellWidth;

                        CellState valid = c2[i, j];
                        if (valid == CellState.Inside)
                        {
                            pointCollection.AddPoint(point, ref before, ref after);
                            continue;
                        }

                        if (valid == CellState.Edge2)
                        {
                            pointCollection.AddPoint(point, ref after, ref before);

                            if (line.Length > 0)
                            {
                                line.Rotate(basePoint, rotationAngle);
                                WriteCell(line, rowCount, j, columnCount, -1);
                            }

                            line.SetEmpty();
                            continue;
                        }

                        line.Rotate(basePoint, rotationAngle);
                        if (line.Length > 0) WriteCell(line, rowCount, j, columnCount, -1);
                        line.SetEmpty();
                    }

                    line.Rotate(basePoint, rotationAngle);
                    if (line.Length > 0) WriteCell(line, rowCount, j, columnCount, -1);

                    trackCancel.Step();
                }
                #endregion
            }

            private void GeneratePolygonalFishnet(TrackCancelHelper trackCancel,
                           IPoint basePoint, double rotationAngle)
            {
                // Writes one rectangle per cell, rotated before the overlay test, with row j and
                // column i stored by WriteCell.
                int rowCount = RectParameters2.RowCount;
                int columnCount = RectParameters2.ColumnCount;

                ISpatialReference sr = ((IGeoDataset) outputClass).SpatialReference;
                IEnvelope envelope = GeometryUtils.CloneAndProject(Extent2, sr);
                double cellWidth = UnitConverter.ConvertUnits(RectParameters2.CellWidth, RectParameters2.CellWidthUnits, sr);
                double cellHeight = UnitConverter.ConvertUnits(RectParameters2.CellHeight, RectParameters2.CellHeightUnits, sr);

                // One progress step per candidate cell, whether it is written or not.
                trackCancel.MaxRange = rowCount * columnCount;
                trackCancel.Message = Resources.Resource.FishnetBuilder_CreatingPolygonalFishnet;

                // Unlike the polyline path, the sizes stay positive here; the corner signs enter
                // through xang and yang in nextX and nextY.
                GetInitialPoint(envelope, out IPoint spot, out int xang, out int yang);
                double x0 = spot.X;
                double y0 = spot.Y;

                StartInsert();

                double x = x0;
                double y = y0;

                IEnvelope ex = new EnvelopeClass(){ SpatialReference = sr };
                IPolygon ep = new PolygonClass(){ SpatialReference = sr };
                ISegmentCollection segmentCollection = (ISegmentCollection)ep;

                trackCancel.MinRange = 0;
                trackCancel.StepValue = 1;
                for (var j = 0; j < rowCount; j++)
                {
                    if (trackCancel.CancellationPending) throw new OperationCanceledException();

                    // Cell sides are computed from the origin each time rather than by repeated
                    // addition, so rounding does not build up along a long row. Example: with x0
                    // 100, width 10 and xang -1, column 2 spans from 80 to 70.
                    double nextY = y0 + yang * (j + 1) * cellHeight;
                    x = x0;

                    for (var i = 0; i < columnCount; i++)
                    {
                        if (trackCancel.CancellationPending) throw new OperationCanceledException();

                        double nextX = x0 + xang * (i + 1) * cellWidth;
                        ex.SetEmpty();
                        ex.PutCoords(x, y, nextX, nextY);

                        // The same polygon is reshaped to each cell's rectangle and then rotated
                        // in place.
                        segmentCollection.SetRectangle(ex);
                        ((ITransform2D)ep).Rotate(basePoint, rotationAngle);

                        // Cells are tested after rotation, so the overlay is matched against each
                        // cell as it will be written.
                        if (!IsOutsideOverlay(ep))
                            WriteCell(ep, rowCount, j, columnCount, i);

                        trackCancel.Step();
                        x = nextX;
                    }

                    y = nextY;
                }
            }

            private void GenerateHexagonalFishnet(TrackCancelHelper trackCancel,
                             IPoint basePoint, double rotationAngle)
            {
                ISpatialReference sr = ((IGeoDataset)outputClass).SpatialReference;
                IEnvelope envelope = GeometryUtils.CloneAndProject(Extent2, sr);
                // Edge and radius are converted separately, each with its own units.
                double cellEdge = UnitConverter.ConvertUnits(HexParameters2.Edge, HexParameters2.EdgeUnits, sr);
                double cellRadius = UnitConverter.ConvertUnits(HexParameters2.Radius, HexParameters2.RadiusUnits, sr);

                // The C# remainder keeps the sign: 75 gives 15 and -75 gives -15, and the sign of
                // this value chooses the branch below.
                double angle = HexParameters2.Angle % 60.0;
                double lam1 = ToRadians(angle);

                GetInitialPoint(envelope, out IPoint initialPoint, out int xang, out int yang);
                // A single template hexagon at the origin corner, turned by the reduced angle
                // about its own centre; every cell is a moved copy of it.
                IPolygon hexagon = CreateHexagon(initialPoint, cellEdge);
                ((ITransform2D)hexagon).Rotate(((IArea)hexagon).Centroid, -lam1);

                // sin is taken of the absolute angle and stays non-negative; the angle's sign is
                // applied again through signedSin and the branch below.
                double sin = Math.Sin(Math.Abs(lam1));
                double cos = Math.Cos(lam1);

                // The ceilings count how many rows, spaced by the radius, and how many columns,
                // spaced by three edges, cover the extent plus one edge in the turned frame. At
                // angle 0, with edge 10, radius 8.66 and a 100 by 50 extent, rowCount is ceil(60 /
                // 8.66) = 7 and columnCount is ceil(110 / 30) = 4, with both first values 0.
                int firstRow = (int)Math.Ceiling((cellEdge + envelope.Width) * sin /
                    cellRadius);
                int rowCount = (int)Math.Ceiling((cellEdge + envelope.Height) * cos /
                    cellRadius);
                int firstColumn = (int)Math.Ceiling((cellEdge + envelope.Height) * sin /
                    (3 * cellEdge));
                int columnCount = (int)Math.Ceiling((cellEdge + envelope.Width) * cos /
                    (3 * cellEdge));

                // A zero or negative angle adds the extra rows below the start through a negative
                // firstRow and folds the extra columns into columnCount; a positive angle does the
                // reverse for rows and columns.
                if (Math.Sign(angle) <= 0)
                {
                    firstRow *= -1;
                    columnCount += firstColumn;
                    firstColumn = 0;
                }
                else
                {
                    rowCount += firstRow;
                    firstRow = 0;
                    firstColumn *= -1;
                }

                trackCancel.Message = Resources.Resource.FishnetBuilder_CreatingHexagonalFishnet;
                trackCancel.MinRange = 0;
                // Progress covers every candidate hexagon in the row and column ranges, whether it
                // is written or not; in the angle-0 example above, that is 7 times 4, or 28.
                trackCancel.MaxRange = (Math.Abs(firstRow) + Math.Abs(rowCount)) *
                    (Math.Abs(firstColumn) + Math.Abs(columnCount));
                trackCancel.StepValue = 1;

                StartInsert();

                // Carries the angle's sign into the sideways part of the row and column shifts.
                double signedSin = Math.Sign(angle) * sin;
                int rowNumber = 0;
                for (var i = firstRow; i < rowCount; i++)
                {
                    if (trackCancel.CancellationPending) throw new OperationCanceledException();

                    // Each row starts from a clone, so the template stays at the origin corner for
                    // the next row.
                    IPolygon rowStart = GeometryUtils.Clone(hexagon);
                    // Rows step by the radius along the turned vertical axis, in the direction set
                    // by yang.
                    double xshift = 1.0 * yang * i * cellRadius * signedSin;
                    double yshift = 1.0 * yang * i * cellRadius * cos;
                    // Every second generated row is pushed 1.5 edges along the turned row axis;
                    // the alternation follows rowNumber, the count of rows done so far, not i, so
                    // the first generated row is never shifted even when firstRow is negative.
                    if (rowNumber % 2 != 0)
                    {
                        xshift += 1.5 * cellEdge * cos;
                        yshift -= Math.Sign(angle) * 1.5 * cellEdge * sin;
                    }

                    ((ITransform2D)rowStart).Move(xshift, yshift);

                    for (var j = firstColumn; j < columnCount; j++)
                    {
                        if (trackCancel.CancellationPending) throw new OperationCanceledException();

                        // Each candidate is a fresh clone, so moving and rotating it leaves
                        // rowStart unchanged for the next column.
                        IPolygon polygon = GeometryUtils.Clone(rowStart);
                        // Within a row, hexagons are three edges apart, in the direction set by
                        // xang.
                        double shift = 3 * xang * cellEdge * j;
                        ((ITransform2D)polygon).Move(shift * cos, -shift * signedSin);

                        // Copies that miss the projected extent are skipped before rotation, so
                        // this test uses the unturned grid while the overlay test uses the turned
                        // cell.
                        if (!((IRelationalOperator)polygon).Disjoint(envelope))
                        {
                            ((ITransform2D)polygon).Rotate(basePoint, rotationAngle);
                            if (!IsOutsideOverlay(polygon))
                                InsertCell(polygon);
                        }

                        trackCancel.Step();
                    }

                    rowNumber++;
                }
            }

            /// <summary>
            /// Builds a flat-topped hexagon centred on point, with each vertex one edge from the
            /// centre; the angles -30, 30, 90 and so on give points such as (x0 + 0.5 edge, y0 +
            /// 0.866 edge) and (x0 - edge, y0).
            /// </summary>
            private static IPolygon CreateHexagon(IPoint point, double edge)
            {
                double lam1 = ToRadians(360.0 / 6);
                double rad = 30.0;
                double shifAng = ToRadians(-rad);
                ISpatialReference sr = point.SpatialReference;
                var polygon = new PolygonClass(){ SpatialReference = sr };
                IPointCollection pointCollection = (IPointCollection)polygon;

                point.QueryCoords(out double x0, out double y0);
                for (var i = 0; i < 6; i++)
                {
                    point = new PointClass(){ SpatialReference = sr };
                    point.PutCoords(x0 - Math.Sin(lam1 * i + shifAng) * edge,
                        y0 + Math.Cos(lam1 * i + shifAng) * edge);
                    // Each vertex is snapped to the spatial reference's grid before it is added.
                    point.SnapToSpatialReference();

                    object before = Type.Missing;
                    object after = Type.Missing;

                    pointCollection.AddPoint(point, ref before, ref after);
                }

                // The ring is closed if needed and then simplified, and the simplified result is
                // what is returned.
                if (!polygon.IsClosed)
                    polygon.Close();

                return GeometryUtils.Simplify(polygon);
            }

            #endregion
            #region OuterMethods

            /// <summary>
            /// Picks the extent corner that cells start from and the direction signs (xang, yang):
            /// LowerLeft gives (1, 1), LowerRight (-1, 1), UpperRight (-1, -1) and UpperLeft (1,
            /// -1); any other value behaves like LowerLeft.
            /// </summary>
            private void GetInitialPoint(IEnvelope envelope, out IPoint initialPoint,
                out int xang, out int yang)
            {
                initialPoint = envelope.LowerLeft;

                switch (CellsGenerationOrigin2)
                {
                    case FishnetCellsGenerationOrigin.LowerLeft:
                        xang = 1;
                        yang = 1;
                        break;

                    case FishnetCellsGenerationOrigin.LowerRight:
                        initialPoint = envelope.LowerRight;
                        xang = -1;
                        yang = 1;
                        break;

                    case FishnetCellsGenerationOrigin.UpperRight:
                        initialPoint = envelope.UpperRight;
                        yang = -1;
                        xang = -1;
                        break;

                    case FishnetCellsGenerationOrigin.UpperLeft:
                        initialPoint = envelope.UpperLeft;
                        xang = 1;
                        yang = -1;
                        break;

                    default:
                        xang = 1;
                        yang = 1;
                        break;
                }
            }

            #endregion
            #region Write the cells into the output feature class

            /// <summary>
            /// Called at the start of each generation method; it resets the flush counter and opens
            /// a buffered insert cursor that Dispose later flushes and releases.
            /// </summary>
            private void StartInsert()
            {
                insertedCount = 0;
                featureBuffer = outputClass.CreateFeatureBuffer();
                insertCursor = outputClass.Insert(true);
            }

            /// <summary>
            /// Returns true only when the overlay filter exists and finds no overlay feature
            /// intersecting the geometry; no overlay, an empty geometry or an empty projection all
            /// count as inside, so the cell is kept.
            /// </summary>
            private bool IsOutsideOverlay(IGeometry geometry)
            {
                ISpatialFilter filter = spatialFilter;
                if (filter == null) return false;
                if (GeometryUtils.IsNullOrEmpty(geometry))
                    return false;

                // Each cell is projected into the overlay's reference before the search.
                IGeometry geom = GeometryUtils.CloneAndProject(geometry, overlaySpatialReference);
                if (geom.IsEmpty)
                    return false;

                spatialFilter.Geometry = geom;
                // In selection-only mode the search runs within the layer's selection, otherwise
                // across the whole overlay class; only IDs are collected.
                ISelectionSet selSet = overlaySelection != null
                    ? overlaySelection.Select(filter,
                        esriSelectionType.esriSelectionTypeIDSet,
                        esriSelectionOption.esriSelectionOptionNormal, null)
                    : overlayClass.Select(filter,
                        esriSelectionType.esriSelectionTypeIDSet,
                        esriSelectionOption.esriSelectionOptionNormal, null);
                    
                return selSet == null || selSet.Count == 0;
            }

            private void WriteCell(IPolycurve polycurve, int rows, int row, int columns, int column)
            {
                int offset = polycurve is IPolygon ? 1 : 0;
                if (cellType == CellType.Rectangular)
                {
                    if (RowFieldIndex >= 0)
                        SetFieldValue(RowFieldIndex, FormatIndex(RectParameters2.RowIndexStyle, row == -1 || !RectParameters2.InvertRowIndex ? row : rows - offset - row));
                    if (ColumnFieldIndex >= 0)
                        SetFieldValue(ColumnFieldIndex, FormatIndex(RectParameters2.ColumnIndexStyle, column == -1 || !RectParameters2.InvertColumnIndex ? column : columns - offset - column));
                }

                InsertCell(polycurve);
            }

            /// <summary>
            /// Inserts the buffer through the cursor and flushes after every 500th insert, for
            /// example after the 500th and the 1000th; Dispose flushes whatever is left.
            /// </summary>
            private void InsertCell(IPolycurve polycurve)
            {
                SetShape(polycurve);

                insertCursor.InsertFeature(featureBuffer);
                insertedCount++;
                if (insertedCount % 500 == 0)
                {
                    insertCursor.Flush();
                }
            }

            private void SetFieldValue(int fieldIndex, object value)
            {
                // A geometry field is routed to SetShape instead of being set as a plain value.
                if (featureBuffer.Fields.Field[fieldIndex].Type == esriFieldType.esriFieldTypeGeometry)
                {
                    SetShape((IGeometry)value);
                    return;
                }
                try
                {
                    // Null becomes DBNull; FormatIndex returns null for negative Alpha indices and
                    // for unknown styles.
                    featureBuffer.set_Value(fieldIndex, value == null ? DBNull.Value : value);
                }
                catch (COMException e)
                {
                    // One specific COM error code is answered by storing null instead; every other
                    // failure is logged and rethrown.
                    if (e.ErrorCode == -2147219879)
                    {
                        featureBuffer.set_Value(fieldIndex, null);
                        return;
                    }
                    Logger.Error(e, Resources.Resource.Error_CannotCalculateFieldValue);
                    throw;
                }
            }

            private void SetShape(IGeometry geometry)
            {
                // The shape is cleared first, so a failed assignment below does not leave the
                // previous cell's geometry in the buffer.
                featureBuffer.Shape = null;

                IZAware zAware;
                zAware = (geometry as IZAware);
                // The geometry's Z awareness is set to match zAwareOutput before assignment.
                if (zAware != null)
                    zAware.ZAware = zAwareOutput;

                if (geometry != null) GeometryUtils.Simplify(geometry);

                try
                {
                    featureBuffer.Shape = geometry;
                }
                catch (COMException e)
                {
                    Logger.Error(e, "Shape could not be set for feature");
                    // Recovery depends on the error code. One code stores an empty geometry of the
                    // class's shape type and stops; two other codes first flatten Z values. In all
                    // cases except the first, the geometry is then clipped to the domain or, if it
                    // has no topological operator, emptied unless it is a point, and assigned
                    // again, letting a second failure propagate.
                    if (e.ErrorCode == -2147219199)
                    {
                        featureBuffer.Shape = CreateEmptyGeometry(outputClass.ShapeType);
                        return;
                    }

                    if (e.ErrorCode == -2147219195 || e.ErrorCode == -2147219196)
                        MakeZPlanar(geometry);

                    ITopologicalOperator2 topoOpr = geometry as ITopologicalOperator2;
                    if (topoOpr != null)
                    {
                        try
                        {
                            topoOpr.ClipToDomain();
                        }
                        catch (COMException clipException)
                        {
                            Logger.Error(clipException);
                        }
                    }
                    else if (geometry != null && geometry.GeometryType != esriGeometryType.esriGeometryPoint)
                    {
                        geometry.SetEmpty();
                    }

                    featureBuffer.Shape = geometry;
                }
            }

            private IGeometry CreateEmptyGeometry(esriGeometryType geometryType)
            {
                if (geometryFactory == null)
                {
                    // The factory is taken from the geometry environment on first use and cached.
                    geometryFactory = (IGeometryFactory)GeometryUtils.GetGeometryEnvironment();
                }

                geometryFactory.CreateEmptyGeometryByType(geometryType, out IGeometry geometry);
                return geometry;
            }

            /// <summary>
            /// Forces usable Z values: an IZ geometry has its non-simple Zs calculated, tolerating
            /// one error whose low 16 bits are 606, and falls back to a constant Z of -1 if its Zs
            /// are still not simple; other point collections and single points get Z set to -1
            /// directly.
            /// </summary>
            private static void MakeZPlanar(IGeometry geometry)
            {
                IZ iz = geometry as IZ;
                if (iz != null)
                {
                    try
                    {
                        iz.CalculateNonSimpleZs();
                    }
                    catch (COMException ex)
                    {
                        // Masking with 0xFFFF compares only the low 16 bits of the HRESULT.
                        if ((ex.ErrorCode & 0xFFFF) != 606)
                            throw;
                    }

                    IZAware zAware = iz as IZAware;
                    if (zAware == null || !zAware.ZSimple)
                    {
                        iz.SetConstantZ(-1);
                    }
                    return;
                }

                IPointCollection pointCollection = geometry as IPointCollection;
                if (pointCollection != null)
                {
                    IPoint point;
                    int j, k;
                    var vertexEnum = pointCollection.EnumVertices;
                    // Vertices are walked with the enumerator, which writes Z to the vertex it
                    // returned last; the loop ends when Next yields a null point.
                    vertexEnum.Next(out point, out j, out k);

                    while (point != null)
                    {
                        vertexEnum.put_Z(-1);
                        vertexEnum.Next(out point, out j, out k);
                    }

                    return;
                }

                var point1 = geometry as IPoint;
                if (point1 != null)
                    point1.Z = -1;
            }
            #endregion

            #region Rectangular and Hexagonal utilities
            /// <summary>
            /// Multiplies by pi / 180; for example, 60 degrees gives about 1.0472.
            /// </summary>
            private static double ToRadians(double degrees)
            {
                return degrees * DegreesToRadians;
            }

            /// <summary>
            /// Turns a zero-based index into the stored value: Number keeps it, AlphaNumber adds
            /// one, and Alpha spells it in letters. Negative indices, such as the -1 of grid lines,
            /// become -1, or null for Alpha and for unknown styles.
            /// </summary>
            private static object FormatIndex(IndexStyle indexing, int rowIndex)
            {
                switch (indexing)
                {
                    case IndexStyle.Number:
                        {
                            var i = rowIndex;
                            const int k = 0;
                            if (i < k) return -1;
                            return rowIndex;
                        }
                    case IndexStyle.Alpha:
                        {
                            string k = null;
                            var c = k;
                            var i = rowIndex;
                            // Letters are built from the lowest base-26 digit upward with A as
                            // zero, so 0 gives A, 25 gives Z and 26 gives BA, since 26 splits into
                            // the digits 1 and 0.
                            while (i >= 0)
                            {
                                char a = (char)(65 + i % 26);
                                c = a + c;
                                i /= 26;
                                if (i <= 0) return c;
                            }
                            return c;
                        }

                    case IndexStyle.AlphaNumber:
                        if (rowIndex >= 0) return rowIndex + 1;
                        return -1;

                    default:
                        return null;
                }
            }

            /// <summary>
            /// pi / 180, the degrees-to-radians factor used by ToRadians.
            /// </summary>
            private static double DegreesToRadians = 0.017453292519943295;

            #endregion
        }
        #endregion
    }
}
