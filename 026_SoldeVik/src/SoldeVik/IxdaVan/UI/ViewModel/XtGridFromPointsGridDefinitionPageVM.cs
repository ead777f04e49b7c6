/*
 * Drives the grid-definition page of the create-grid-from-points tool by keeping the cell-size
 * parameter, its distance control, and the extent and grid dimensions displayed.
 * UpdateRasterExtent derives the extent from the input point layer combined with the main tool's
 * mask layer and then refreshes the grid size. An edit to the cell size's numeric value triggers
 * the same refresh. Setters notify before and after each change so bound controls update. The page
 * counts as complete, and reports errors, from the base page plus the cell-size control whenever
 * that control is enabled.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;


namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtGridFromPointsGridDefinitionPageVM : XtBaseParamPageVM
    {
        #region Fields

        /// <summary>
        /// Shared with the tool view model's parameter collection; CellSizeVM wraps it, while this
        /// page reads Value and Enabled from it directly.
        /// </summary>
        private XtDoubleValueParameter _cellSize;
        private double _gridWidth;
        private double _gridHeight;
        private double _extentWidth;
        private double _extentHeight;

        /// <summary>
        /// Stays null unless toolVM is an XtCreateGridFromPointsVM; its Mask feeds
        /// UpdateRasterExtent.
        /// </summary>
        private XtCreateGridFromPointsVM _mainPageVM;

        private readonly int _gridResolution;

        #endregion

        #region Constructors

        public XtGridFromPointsGridDefinitionPageVM(IXtTool tool, XtBaseToolVM toolVM)
            : base(tool, toolVM, XtCreateGridFromPointsVM.GParam_CellSize)
        {
            _cellSize = (XtDoubleValueParameter)toolVM.Parameters[XtCreateGridFromPointsVM.GParam_CellSize];
            CellSizeVM = new XtDistanceControlVM(tool, toolVM, _cellSize, null);

            _mainPageVM = toolVM as XtCreateGridFromPointsVM;

            // Keeps the resolution between 2 and 256: a reported maximum of 500 yields 256, and 0
            // yields 2.
            _gridResolution = Math.Max(Math.Min(256, global::IxdaVan.LayerInterpolator.GetMaxInt()), 2);
        }

        #endregion

        #region Properties

        /// <summary>
        /// A whole number of cells stored as a double and written only by UpdateGridSize.
        /// </summary>
        public double GridWidth
        {
            get { return _gridWidth; }
            set
            {
                OnPropertyChanging("GridWidth");
                _gridWidth = value;
                OnPropertyChanged("GridWidth");
            }
        }

        public double GridHeight
        {
            get { return _gridHeight; }
            set
            {
                OnPropertyChanging("GridHeight");
                _gridHeight = value;
                OnPropertyChanged("GridHeight");
            }
        }

        public XtDistanceControlVM CellSizeVM { get; }

        /// <summary>
        /// Set to 0 whenever no layer or no non-empty extent is available.
        /// </summary>
        public double ExtentWidth
        {
            get { return _extentWidth; }
            set
            {
                OnPropertyChanging("ExtentWidth");
                _extentWidth = value;
                OnPropertyChanged("ExtentWidth");
            }
        }

        public double ExtentHeight
        {
            get { return _extentHeight; }
            set
            {
                OnPropertyChanging("ExtentHeight");
                _extentHeight = value;
                OnPropertyChanged("ExtentHeight");
            }
        }

        /// <summary>
        /// An enabled cell size must hold a value; a disabled one is ignored.
        /// </summary>
        public override bool Complete
        {
            get
            {
                // ok, complete with page and parameters
                return base.Complete && (!_cellSize.Enabled || !_cellSize.IsEmpty);
            }
        }

        public override string Error
        {
            get
            {
                // Whitespace-only or null messages are filtered out, so an error-free page yields
                // an empty string.
                return string.Join(Environment.NewLine, new[] { base.Error, _cellSize.Enabled ? CellSizeVM.Error : null }.Where(e => !string.IsNullOrWhiteSpace(e)));
            }
        }

        #endregion

        #region Methods

        protected override UserControl ConstructView()
        {
            return new XtGridFromPointsGridDefinitionPage();
        }

        /// <summary>
        /// The distance control is released only when disposing explicitly and not already
        /// disposed; the base dispose always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (CellSizeVM != null)
                    {
                        CellSizeVM.Dispose();
                    }
                }
            }
            base.Dispose(disposing);
        }

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            // Other parameters are ignored; an empty property name counts as a change that
            // includes the numeric value.
            if (parameter.Name == XtCreateGridFromPointsVM.GParam_CellSize)
            {
                if (string.IsNullOrEmpty(paramPropertyName) ||
                    string.CompareOrdinal(paramPropertyName, ParameterPropertyNames.Numeric.Value) == 0)
                {
                    // mark the GP parameter as altered, as we will populate it
                    _toolVM.Parameters[XtCreateGridFromPointsVM.GParam_CellSize].GpParameter.Altered = true;
                    UpdateGridSize();
                }
            }
        }

        /// <summary>
        /// Selections count only when requested and non-empty, both for the input points and for
        /// the mask.
        /// </summary>
        public void UpdateRasterExtent()
        {
            XtEnvelope extent = null;
            var parameter = (XtFeatureLayerParameter)_toolVM.Parameters[XtCreateGridFromPointsVM.GParam_InPoints];
            if (parameter.Layer != null)
            {
                extent = global::IxdaVan.LayerInterpolator.ComputeLayerExtent(
                    parameter.Layer, parameter.UseSelectedObjects && parameter.HasSelectedObjects,
                    _mainPageVM.Mask.Layer, _mainPageVM.Mask.UseSelectedObjects && _mainPageVM.Mask.HasSelectedObjects);
                // Falls back to the point layer parameter's own extent when the combined extent is
                // null or empty.
                if (extent == null || extent.IsEmpty)
                {
                    // no mask or empty, use layer extent
                    extent = parameter.Extent;
                }
            }

            // Without a layer the extent is still null here, so the width and height become 0
            // before the grid size is refreshed.
            if (extent == null || extent.IsEmpty)
            {
                ExtentWidth = 0;
                ExtentHeight = 0;
            }
            else
            {
                ExtentWidth = extent.Width;
                ExtentHeight = extent.Height;
            }
            UpdateGridSize();
        }

        private void UpdateGridSize()
        {
            try
            {
                int width, height;
                // A null cell size is treated as 0; a false result leaves GridWidth and GridHeight
                // unchanged.
                if (global::IxdaVan.LayerInterpolator.TryComputeGridSize(ExtentWidth, ExtentHeight, _cellSize.Value ?? 0, out width, out height))
                {
                    GridWidth = width;
                    GridHeight = height;
                }
            }
            catch (Exception)
            {
                // On any exception the grid is shown as 0 by 0 and the error is not rethrown.
                GridWidth = 0;
                GridHeight = 0;
            }
        }

        #endregion
    }
}
