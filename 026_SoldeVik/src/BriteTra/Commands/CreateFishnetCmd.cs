/*
 * Runs the fishnet-creation command in ArcMap. It seeds a dialog with user configuration values
 * from the "FishnetParams" section, then copies the confirmed choices into a CreateFishnetResult
 * and calls its Create method behind a cancelable progress dialog. Hexagonal and rectangular cells
 * fill separate parameter groups, and the rectangular label options are copied only when their
 * dialog section is shown. If creation succeeds, the new feature class can be added to the focus
 * map as a layer, with a transparent polygon fill when configured. A cancel or a failure is
 * reported in a message box and ends the command without touching the map.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.Common;
using BriteTra.Executors;
using BriteTra.Properties;
using BriteTra.UI.Dialogs;
using BriteTra.Resources;
using SoldeVik.Utils.AL;

namespace BriteTra.Commands
{
    /// <summary>
    /// The fixed Guid and ProgId are the command's COM identity, so changing either one registers
    /// it as a different command.
    /// </summary>
    [Guid("4a08a5d1-4898-4fba-8b03-1224b75d021e")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("BriteTra.Commands.CreateFishnetCmd")]
    [ComVisible(true)]
    public sealed class CreateFishnetCmd : SoldeVikBaseCommand
    {
        /// <summary>
        /// Holds the same literal that the constructor assigns to _name.
        /// </summary>
        public const string _NAME = "CreateFishnet";
        private const string _CATEGORY = "Create Fishnet";

        /// <summary>
        /// Required constructor for the managed class.
        /// 
        /// Define the basic properties of the command here.
        /// </summary>
        public CreateFishnetCmd() : base()
        {
            // Caption, tooltip and message come from localized Resource strings, and the bitmap
            // comes from the project's image resources.
            _caption = Resource.CreateFishnetCmd_Caption;
            _toolTip = Resource.CreateFishnetCmd_Tooltip;
            _message = Resource.CreateFishnetCmd_Message;
            _bitmap = Properties.Resources.dbu;
            _name = "CreateFishnet";
        }

        #region SoldeVikBaseCommand Overriden Members

        /// <summary>
        /// Enabled only while an application is attached and its document is an ArcMap document;
        /// DoExecute checks the same two conditions again.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return Application != null && Application.Document is IMxDocument;
            }
        }

        protected override void DoExecute()
        {
            // If either condition fails, the command returns silently without showing anything.
            if (Application == null)
                return;
            IMxDocument mxDoc = Application.Document as IMxDocument;
            if (mxDoc == null)
                return;
            // This one map is given to the dialog and later receives the new layer.
            IMap map = mxDoc.FocusMap;
            // Captured once, so the dialog and every message box below share the same parent
            // window.
            IWin32Window owner = Owner;
            // Filled only inside the dialog block, and only after the user confirms with OK.
            CreateFishnetResult p = new CreateFishnetResult();
            // Copied out of the dialog before it is disposed, because it is read after the using
            // block ends.
            bool addToMap;
            using (var dlg = new CreateFishnetForm())
            {
                // Each initial value comes from a configuration property below, which returns its
                // default when nothing is stored.
                dlg.Map = map;
                dlg.OutputTableType = OutputTableType;
                dlg.CellType = FishnetCellType;
                dlg.FishnetGeometryType = FishnetGeometryType;
                dlg.DestroyOutputTableBeforeStart = DestroyOutputTableBeforeStart;
                dlg.AddToMap = AddToMap;
                dlg.ShowCenterLabels = ShowCenterLabels;
                dlg.ShowLabeledLabels = ShowLabeledLabels;
                dlg.ShowAddToMap = ShowAddToMap;
                dlg.ShowExtentSource = ShowExtentSource;
                dlg.ExtraCellHeight = ExtraCellHeight;
                dlg.ExtraCellWidth = ExtraCellWidth;
                dlg.FrameWidth = FrameWidth;
                dlg.CellWidth = CellWidth;
                dlg.AddExtraColumn = AddExtraColumn;
                dlg.AddExtraRow = AddExtraRow;
                dlg.ColumnLabelStyle = ColumnLabelStyle;
                dlg.RowLabelStyle = RowLabelStyle;
                dlg.ExtentSource = ExtentSource;

                // Any result other than OK abandons the command before anything is created.
                if (dlg.ShowDialog(owner) != DialogResult.OK)
                    return;
                addToMap = dlg.AddToMap;
                // A chosen feature dataset takes precedence; the ?? falls back to Folder only when
                // FeatureDataset is null, and the cast gives both operands a common type.
                p.Folder = (object)dlg.FeatureDataset ?? dlg.Folder;
                p.FeatureClassName = dlg.OutputTableName;
                p.FishnetGeometryType = dlg.FishnetGeometryType;
                p.CellType = dlg.CellType;
                p.Extent = dlg.Extent;
                p.DestroyOutputTableBeforeStart = dlg.DestroyOutputTableBeforeStart;
                p.SpatialReference = dlg.SpatialReference;
                p.OriginX = dlg.OriginX;
                p.OriginY = dlg.OriginY;
                // Only the parameter group that matches the chosen cell type is filled.
                if (dlg.CellType == FishnetCellType.Hexagonal)
                {
                    // The orientations are tested in this order and the first true one wins; if
                    // none is true, no orientation size is set, but the overlap count is still
                    // copied.
                    if (dlg.VStackedPointyTopOrientation)
                        p.HexagonalParams.VStackedOrientation = dlg.VStackedPointyTopSize;
                    else if (dlg.UStackedFlatTopOrientation)
                        p.HexagonalParams.UStackedOrientation = dlg.UStackedFlatTopSize;
                    else if (dlg.UStackedPointyTopOrientation)
                        p.HexagonalParams.UStackedPointyTopOrientation = dlg.UStackedPointyTopSize;
                    p.HexagonalParams.CellOverlapCount = dlg.OverlapCount;
                }
                else if (dlg.CellType == FishnetCellType.Rectangular)
                {
                    p.RectangularParams.ExtraCellHeight = dlg.ExtraCellHeight;
                    p.RectangularParams.ColumnCount = dlg.ColumnCount;
                    p.RectangularParams.ExtraCellWidth = dlg.ExtraCellWidth;
                    p.RectangularParams.RowCount = dlg.RowCount;
                    // The dialog's ShowLabeledLabels and ShowCenterLabels flags come from
                    // configuration, and they gate which label settings are copied; settings in a
                    // hidden section are not set here.
                    if (dlg.ShowLabeledLabels)
                    {
                        p.RectangularParams.CellWidth = dlg.CellWidth;
                        p.RectangularParams.RowLabelStyle = dlg.RowLabelStyle;
                        p.RectangularParams.AddExtraColumn = dlg.AddExtraColumn;
                    }
                    if (dlg.ShowCenterLabels)
                    {
                        p.RectangularParams.FrameWidth = dlg.FrameWidth;
                        p.RectangularParams.ColumnLabelStyle = dlg.ColumnLabelStyle;
                        p.RectangularParams.AddExtraRow = dlg.AddExtraRow;
                    }
                }
            }

            // Assigned only inside the try block; the compiler accepts reading it later because
            // both catch blocks return.
            IFeatureClass outFeatureClass;
            // Key presses and clicks do not cancel, so cancelling is left to the progress dialog's
            // Cancel button, which is enabled below.
            ITrackCancel tc = new CancelTrackerClass() { CancelOnKeyPress = false, CancelOnClick = false };

            IProgressDialogFactory progressDialogFactory = new ProgressDialogFactoryClass();
            // The dialog is created over the tracker and ArcMap's main window handle, so its
            // Cancel button drives tc.
            IProgressDialog2 localProgressDialog = (IProgressDialog2)progressDialogFactory.Create(tc, Application.hWnd);
            localProgressDialog.Animation = esriProgressAnimationTypes.esriProgressSpiral;
            localProgressDialog.CancelEnabled = true;
            localProgressDialog.Title = Resource.CreateFishnetCmd_Caption;
            // Shown before Create so it stays visible during the work.
            localProgressDialog.ShowDialog();
            try
            {
                // The tracker is passed in; the first catch treats an OperationCanceledException
                // as the user cancelling.
                outFeatureClass = p.Create(tc);
            }
            catch (OperationCanceledException)
            {
                MessageBox.Show(owner, Resource.CreateFishnetCmd_OperationCanceled, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            catch (Exception ex)
            {
                // Any other exception has its message placed into the localized failure text, and
                // the command ends.
                MessageBox.Show(owner, string.Format(Resource.CreateFishnetCmd_OperationFailed, ex.Message), Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            finally
            {
                // Runs on every path; after a catch it runs only once that catch's message box has
                // been closed.
                localProgressDialog.HideDialog();
            }

            // The layer is added only when the user chose add-to-map and Create returned a
            // non-null feature class.
            if (addToMap)
            {
                if (outFeatureClass != null)
                {
                    AddFishnetToDisplay(mxDoc, map, outFeatureClass);
                }
            }

            // Shown after any successful Create, whether or not a layer was added.
            MessageBox.Show(owner, Resource.CreateFishnetCmd_OpearationSuccessfullyCompleted, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #endregion SoldeVikBaseCommand Overriden Members

        #region Private Members

        /// <summary>
        /// Wraps the feature class in a new visible layer named after its alias and adds the layer
        /// to the map. For polygon output with FixedFillColor set, the fill symbol of the layer's
        /// simple renderer gets a null color, so cells draw without a fill. If the renderer is not
        /// simple or its symbol is not a fill, that step is skipped silently. The table of contents
        /// is then refreshed so the layer is listed, and the active view is redrawn.
        /// </summary>
        private void AddFishnetToDisplay(IMxDocument doc, IMap map, IFeatureClass outFeatureClass)
        {
            FeatureLayerClass fishnetFeatureLayer = new FeatureLayerClass();
            fishnetFeatureLayer.FeatureClass = outFeatureClass;
            fishnetFeatureLayer.Name = outFeatureClass.AliasName;
            fishnetFeatureLayer.Visible = true;
            if (FixedFillColor && outFeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon)
            {
                ISimpleRenderer simpRend = fishnetFeatureLayer.Renderer as ISimpleRenderer;
                if (simpRend != null)
                {
                    IFillSymbol fillSym = simpRend.Symbol as IFillSymbol;
                    if (fillSym != null)
                    {
                        // NullColor set to true is what makes the fill transparent.
                        fillSym.Color = new RgbColor() { NullColor = true };
                    }
                }
            }
            map.AddLayer(fishnetFeatureLayer);
            doc.CurrentContentsView.Refresh(null);
            doc.ActivatedView.Refresh();
        }

        /// <summary>
        /// Each setting below is read from the user-level "FishnetParams" section on every access,
        /// and its last argument is returned when no value is stored.
        /// </summary>
        private static bool ShowAddToMap
        {
            get { return SoldeVik.Utils.AL.ConfigurationManager.GetBooleanConfigPropertyValue(ConfigurationType.User, "FishnetParams", "ShowAddToMap", true); }
        }

        private static bool ShowLabeledLabels
        {
            get { return SoldeVik.Utils.AL.ConfigurationManager.GetBooleanConfigPropertyValue(ConfigurationType.User, "FishnetParams", "ShowLabeledLabels", true); }
        }

        private static bool ShowCenterLabels
        {
            get { return SoldeVik.Utils.AL.ConfigurationManager.GetBooleanConfigPropertyValue(ConfigurationType.User, "FishnetParams", "ShowCenterLabels", true); }
        }

        private static bool ShowExtentSource
        {
            get { return SoldeVik.Utils.AL.ConfigurationManager.GetBooleanConfigPropertyValue(ConfigurationType.User, "FishnetParams", "ShowExtentSource", true); }
        }

        /// <summary>
        /// FrameWidth and CellWidth are kept as strings and passed to the dialog unparsed.
        /// </summary>
        private static string FrameWidth
        {
            get { return SoldeVik.Utils.AL.ConfigurationManager.GetStringConfigPropertyValue(ConfigurationType.User, "FishnetParams", "FrameWidth", "0,1"); }
        }

        private static string CellWidth
        {
            get { return SoldeVik.Utils.AL.ConfigurationManager.GetStringConfigPropertyValue(ConfigurationType.User, "FishnetParams", "CellWidth", "1000"); }
        }

        private static FishnetIndexStyle ColumnLabelStyle
        {
            get { return SoldeVik.Utils.AL.ConfigurationManager.GetEnumConfigPropertyValue(ConfigurationType.User, "FishnetParams", "ColumnLabelStyle", FishnetIndexStyle.NumberStartingWithZero); }
        }

        private static FishnetIndexStyle RowLabelStyle
        {
            get { return SoldeVik.Utils.AL.ConfigurationManager.GetEnumConfigPropertyValue(ConfigurationType.User, "FishnetParams", "RowLabelStyle", FishnetIndexStyle.NumberStartingWithZero); }
        }

        /// <summary>
        /// ExtraCellWidth and ExtraCellHeight are integers that default to 10.
        /// </summary>
        private static int ExtraCellWidth
        {
            get { return SoldeVik.Utils.AL.ConfigurationManager.GetInt32ConfigPropertyValue(ConfigurationType.User, "FishnetParams", "ExtraCellWidth", 10); }
        }

        private static int ExtraCellHeight
        {
            get { return SoldeVik.Utils.AL.ConfigurationManager.GetInt32ConfigPropertyValue(ConfigurationType.User, "FishnetParams", "ExtraCellHeight", 10); }
        }

        /// <summary>
        /// Read only by AddFishnetToDisplay and never passed to the dialog.
        /// </summary>
        private static bool FixedFillColor
        {
            get { return SoldeVik.Utils.AL.ConfigurationManager.GetBooleanConfigPropertyValue(ConfigurationType.User, "FishnetParams", "FixedFillColor", true); }
        }

        /// <summary>
        /// Sets only the dialog's initial state; the value the user confirms in the dialog decides
        /// whether a layer is added.
        /// </summary>
        private static bool AddToMap
        {
            get { return SoldeVik.Utils.AL.ConfigurationManager.GetBooleanConfigPropertyValue(ConfigurationType.User, "FishnetParams", "AddToMap", true); }
        }

        private static bool AddExtraRow
        {
            get { return SoldeVik.Utils.AL.ConfigurationManager.GetBooleanConfigPropertyValue(ConfigurationType.User, "FishnetParams", "AddExtraRow", false); }
        }

        private static bool AddExtraColumn
        {
            get { return SoldeVik.Utils.AL.ConfigurationManager.GetBooleanConfigPropertyValue(ConfigurationType.User, "FishnetParams", "AddExtraColumn", true); }
        }

        private static FishnetExtentSource ExtentSource
        {
            get { return SoldeVik.Utils.AL.ConfigurationManager.GetEnumConfigPropertyValue(ConfigurationType.User, "FishnetParams", "ExtentSource", FishnetExtentSource.CurrentExtent); }
        }

        private static esriGeometryType FishnetGeometryType
        {
            get { return SoldeVik.Utils.AL.ConfigurationManager.GetEnumConfigPropertyValue(ConfigurationType.User, "FishnetParams", "FishnetGeometryType", esriGeometryType.esriGeometryPolygon); }
        }

        private static FishnetCellType FishnetCellType
        {
            get { return SoldeVik.Utils.AL.ConfigurationManager.GetEnumConfigPropertyValue(ConfigurationType.User, "FishnetParams", "FishnetCellType", FishnetCellType.Rectangular); }
        }

        /// <summary>
        /// Defaults to a geodatabase output table when nothing is stored.
        /// </summary>
        private static GxTableType OutputTableType
        {
            get { return SoldeVik.Utils.AL.ConfigurationManager.GetEnumConfigPropertyValue(ConfigurationType.User, "FishnetParams", "OutputTableType", GxTableType.Geodatabase); }
        }

        private static bool DestroyOutputTableBeforeStart
        {
            get { return SoldeVik.Utils.AL.ConfigurationManager.GetBooleanConfigPropertyValue(ConfigurationType.User, "FishnetParams", "DestroyOutputTableBeforeStart", true); }
        }

        #endregion Private Members
    }
}
