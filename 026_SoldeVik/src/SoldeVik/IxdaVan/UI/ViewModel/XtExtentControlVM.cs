/*
 * Keeps a map extent and four nullable bound fields in step, taking the extent from a chosen
 * source: full map, current map, a layer or dataset, graphics, selected graphics, or user-typed
 * custom bounds. A source change runs UpdateExtent, which copies the source envelope into the
 * bounds; UpdateBounds then validates them, rebuilds Extent, raises ExtentChanged and writes the
 * result to the optional tool parameter. Editing a bound saves it as the custom extent and
 * switches to Custom without reloading. Changes made to the parameter from outside come back
 * through OnParameterPropertyChanged. The _canUpdateExtentFromParameter flag keeps the control's
 * own writes from echoing back.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    #region Using

    using Core;
    using Core.Enums;
    using Core.Geoprocessing;
    using Core.Validation;
    using Messaging;
    using Properties;
    using Statistics;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Tools;

    #endregion

    /// <summary>
    /// Extent control.
    /// </summary>
    public sealed class XtExtentControlVM : XtBaseControlVM
    {
        #region Fields

        private const string TemporaryDataSourceParameterName = "tmp_ds";
        private const string TemporaryCoordinateSystemParameterName = "tmp_sr";

        /// <summary>
        /// Used to raise change notifications for all four bounds in one call, and as the message
        /// keys that bound validation clears and checks.
        /// </summary>
        private static readonly string[] BoundsPropertiesNames =
        {
            nameof(Top), nameof(Bottom), nameof(Right), nameof(Left)
        };

        /// <summary>
        /// Selector properties whose change makes the extent reload; the empty string matches
        /// notifications that signal that every property changed.
        /// </summary>
        private static readonly string[] DataSourceSelectorPropertiesToTrack =
        {
            nameof(Core.XtFeatureLayer.SelectionSetCount), nameof(Core.XtFeatureLayer.UseSelectedObjects), string.Empty
        };

        /// <summary>
        /// Bound edits that differ from the stored value by no more than this are ignored. The
        /// constructor replaces it with the map's XY tolerance, or double.Epsilon when there is no
        /// map.
        /// </summary>
        private double _tolerance = 1e-10;
        private XtExtentSourceType _sourceType = XtExtentSourceType.MapCurrent;

        /// <summary>
        /// The envelope exposed by Extent and written to the parameter; UpdateBounds rewrites it in
        /// place from the bounds.
        /// </summary>
        private XtEnvelope _extent = new XtEnvelope();
        /// <summary>
        /// Last valid set of typed bounds, restored by UpdateExtent whenever the source is Custom.
        /// </summary>
        private XtEnvelope _customExtent = new XtEnvelope();

        private bool _showCustomOption = true;
        private bool _showFullOption = true;
        private bool _showCurrentOption = true;
        private bool _showLayerOrDatasetOption = true;
        private bool _showGraphicsOption = true;
        private bool _showSelectedGraphicsOption = true;
        private bool _useExtent = true;
        private bool _visible = true;

        /// <summary>
        /// Null means no extent; an envelope is built only when all four are set.
        /// </summary>
        private double? _top;
        private double? _bottom;
        private double? _left;
        private double? _right;

        /// <summary>
        /// Set to false only while OnExtentChanged writes to the parameter, so the resulting
        /// parameter notification is not loaded back into the control.
        /// </summary>
        private bool _canUpdateExtentFromParameter = true;

        /// <summary>
        /// Spatial reference attached to envelopes built from the bounds; it is taken from the
        /// source extent or from the spatial reference control.
        /// </summary>
        private IXtSpatialReference _spatialReference;
        private IXtMap _map;

        /// <summary>
        /// May be null; the control then runs on its own, starts with UseExtent on, and pushes
        /// nothing to a tool parameter.
        /// </summary>
        private XtExtentParameter _parameter;

        /// <summary>
        /// While null, ShowUseExtentOption is derived from the parameter type instead of a stored
        /// value.
        /// </summary>
        private bool? _showUseExtentOption;
        private string _useExtentTooltip;

        /// <summary>
        /// Backs the data source selector; its Extent is the whole-dataset extent for the
        /// LayerOrDataset source.
        /// </summary>
        private readonly XtGeoDatasetParameter _geoDatasetParameter;
        #endregion

        #region Event handlers

        /// <summary>
        /// Occurs when the extent value has been changed.
        /// </summary>
        public event EventHandler ExtentChanged;

        #endregion Event handlers

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the extent control view model.
        /// </summary>
        /// <param name="tool">A tool for this control.</param>
        /// <param name="toolVM">A tool view model for this control.</param>
        /// <param name="parameter">A parameter for this control.</param>
        public XtExtentControlVM(IXtTool tool, XtBaseToolVM toolVM, XtExtentParameter parameter = null)
            : base(tool, toolVM)
        {
            _parameter = parameter;

            // With no parameter, or a Required one, the extent starts in use; any other parameter
            // type starts with UseExtent off.
            _useExtent = _parameter == null ||
                         _parameter.ParamType == XtParameterType.Required;

            // Given a name that does not clash with the tool's existing parameter names, so this
            // internal parameter stays separate from them.
            _geoDatasetParameter = new XtGeoDatasetParameter(_tool.Name,
                                                             GenerateParameterName(
                                                                 nameof(XtGeoDatasetParameter)),
                                                             XtParameterType.Required,
                                                             XtParameterDirection.Input);

            DataSourceSelectorVM = new XtDataSourceSelectorVM(_tool, _toolVM, _geoDatasetParameter);

            // Selection changes in the selector reload the extent while the LayerOrDataset source
            // is active; the handler is detached in Dispose.
            DataSourceSelectorVM.PropertyChanged += OnDataSourceSelectorVMPropertyChanged;

            DataSourceSelectorVM.InputFieldTooltip = Resources.XtExtentControl_DataSourceSelectorTooltip;
            DataSourceSelectorVM.InputFieldWatermark = Resources.XtExtentControl_DataSourceSelectorWatermark;

            SpatialReferenceControlVM = new XtSpatialReferenceControlVM(_tool, _toolVM,
                                                                        new XtCoordinateSystemParameter(_tool.Name,
                                                                                                        GenerateParameterName(
                                                                                                            nameof(XtCoordinateSystemParameter)),
                                                                                                        XtParameterType.Optional,
                                                                                                        XtParameterDirection.Input));

            SpatialReferenceControlVM.PropertyChanged += OnSpatialReferenceControlVMPropertyChanged;

            SpatialReferenceControlVM.Watermark = Resources.XtExtentControl_SpatialReferenceControlWatermark;
            SpatialReferenceControlVM.Tooltip = Resources.XtExtentControl_SpatialReferenceControlTooltip;

            // May be null; the map-based sources, the full and current options and the tolerance
            // all fall back when there is no map.
            _map = toolVM.Document.FocusMap;

            // Tolerance is set before any bounds exist. ResetBounds clears them, then UpdateExtent
            // loads them from the default current-map source and rebuilds Extent.
            UpdateTolerance();
            ResetBounds();
            UpdateExtent();
            UpdateBounds();

            // Must run before UpdateChangedBy, which does nothing while
            // ChangedByStatisticsProperty is still null.
            InitializeChangedByStatisticsProperty();

            UpdateChangedBy(SourceType);
        }

        #endregion Constructors

        #region Public properties

        /// <summary>
        /// Statistics property that records how the extent was changed.
        /// </summary>
        public StatisticsPropertyType? ChangedByStatisticsProperty { get; set; }

        /// <summary>
        /// Data source selector view model.
        /// </summary>
        public XtDataSourceSelectorVM DataSourceSelectorVM { get; }

        /// <summary>
        /// Spatial reference control view model.
        /// </summary>
        public XtSpatialReferenceControlVM SpatialReferenceControlVM { get; }

        /// <summary>
        /// Gets/sets a value indicating if the custom option is visible to the user.
        /// </summary>
        /// <remarks>When false, it will not be possible for the user to choose a custom extent.  By default, custom extent is allowed.</remarks>
        public bool ShowCustomOption
        {
            get
            {
                return _showCustomOption;
            }
            set
            {
                if (value == _showCustomOption)
                {
                    return;
                }

                OnPropertyChanging(nameof(ShowCustomOption));
                _showCustomOption = value;
                OnPropertyChanged(nameof(ShowCustomOption));
            }
        }

        /// <summary>
        /// Gets/sets a value indicating if the full map option is visible to the user.
        /// </summary>
        /// <remarks>When false, it will not be possible for the user to choose the full map extent.  By default, full map is allowed.</remarks>
        public bool ShowFullOption
        {
            get
            {
                // The option is hidden when there is no map, whatever flag was stored; the setter
                // compares only against the stored flag.
                return _showFullOption && _map != null;
            }
            set
            {
                if (value == _showFullOption)
                {
                    return;
                }

                OnPropertyChanging(nameof(ShowFullOption));
                _showFullOption = value;
                OnPropertyChanged(nameof(ShowFullOption));
            }
        }

        /// <summary>
        /// Gets/sets a value indicating if the current map option is visible to the user.
        /// </summary>
        /// <remarks>When false, it will not be possible for the user to choose the current map extent.  By default, current map is allowed.</remarks>
        public bool ShowCurrentOption
        {
            // As with the full option, a missing map hides this option regardless of the stored
            // flag.
            get { return _showCurrentOption && _map != null; }
            set
            {
                if (value == _showCurrentOption)
                {
                    return;
                }

                OnPropertyChanging(nameof(ShowCurrentOption));
                _showCurrentOption = value;
                OnPropertyChanged(nameof(ShowCurrentOption));
            }
        }

        /// <summary>
        /// Gets/sets a value indicating if the graphics option is visible to the user.
        /// </summary>
        /// <remarks>When false, it will not be possible for the user to choose the graphics extent.  By default, graphics are allowed.</remarks>
        public bool ShowGraphicsOption
        {
            get
            {
                return _showGraphicsOption;
            }
            set
            {
                if (value == _showGraphicsOption)
                {
                    return;
                }

                OnPropertyChanging(nameof(ShowGraphicsOption));
                _showGraphicsOption = value;
                OnPropertyChanged(nameof(ShowGraphicsOption));
            }
        }

        /// <summary>
        /// Gets/sets a value indicating if the selected graphics option is visible to the user.
        /// </summary>
        /// <remarks>When false, it will not be possible for the user to choose the selected graphics extent.  By default, selected graphics are allowed.</remarks>
        public bool ShowSelectedGraphicsOption
        {
            get { return _showSelectedGraphicsOption; }
            set
            {
                if (value == _showSelectedGraphicsOption)
                {
                    return;
                }

                OnPropertyChanging(nameof(ShowSelectedGraphicsOption));
                _showSelectedGraphicsOption = value;
                OnPropertyChanged(nameof(ShowSelectedGraphicsOption));
            }
        }

        /// <summary>
        /// Gets/sets a value indicating if the layer or dataset option is visible to the user.
        /// </summary>
        /// <remarks>When false, it will not be possible for the user to choose a layer or dataset extent.  By default, layers and datasets are allowed.</remarks>
        public bool ShowLayerOrDatasetOption
        {
            get
            {
                return _showLayerOrDatasetOption;
            }
            set
            {
                if (value == _showLayerOrDatasetOption)
                {
                    return;
                }

                OnPropertyChanging(nameof(ShowLayerOrDatasetOption));
                _showLayerOrDatasetOption = value;
                OnPropertyChanged(nameof(ShowLayerOrDatasetOption));
            }
        }

        /// <summary>
        /// Gets/sets the tooltip of the use extent option.
        /// </summary>
        public string UseExtentTooltip
        {
            get
            {
                // A null or empty stored tooltip falls back to the resource text.
                return string.IsNullOrEmpty(_useExtentTooltip)
                    ? Resources.XtExtentControl_UseExtent_Tooltip
                    : _useExtentTooltip;
            }
            set
            {
                if (value == _useExtentTooltip)
                {
                    return;
                }

                OnPropertyChanging(nameof(UseExtentTooltip));
                _useExtentTooltip = value;
                OnPropertyChanged(nameof(UseExtentTooltip));
            }
        }

        /// <summary>
        /// Gets if the control is complete.
        /// </summary>
        public bool Complete
        {
            get
            {
                // An unused extent never blocks completion.
                if (!UseExtent)
                {
                    return true;
                }

                XtEnvelope extent = Extent;
                if (extent == null || extent.IsEmpty)
                {
                    return false;
                }

                // Custom bounds also need a complete coordinate system. Every other source is
                // complete as soon as it yields a non-empty envelope.
                if (SourceType == XtExtentSourceType.Custom)
                {
                    return SpatialReferenceControlVM.Complete;
                }

                return true;
            }
        }

        /// <summary>
        /// Gets/sets the top boundary of the extent.
        /// </summary>
        public double? Top
        {
            get { return _top; }
            set
            {
                // Tolerance-based comparison. With a map tolerance of 0.001, changing 10.0 to
                // 10.0005 differs by 0.0005 and is ignored, with no notification.
                if (AreBoundsEqual(_top, value))
                {
                    return;
                }

                OnPropertyChanging(nameof(Top));
                _top = value;
                OnPropertyChanged(nameof(Top));

                // Order matters here. Valid bounds are first stored as the custom extent.
                // SwitchToCustom then changes the source without reloading, so the typed value is
                // not overwritten. UpdateBounds then rebuilds Extent and pushes it on.
                SaveCustomExtent();
                SwitchToCustom();
                UpdateBounds();
            }
        }

        /// <summary>
        /// Gets/sets the bottom boundary of the extent.
        /// </summary>
        public double? Bottom
        {
            get { return _bottom; }
            set
            {
                if (AreBoundsEqual(_bottom, value))
                {
                    return;
                }

                OnPropertyChanging(nameof(Bottom));
                _bottom = value;
                OnPropertyChanged(nameof(Bottom));

                // Same save, switch and rebuild sequence as in Top.
                SaveCustomExtent();
                SwitchToCustom();
                UpdateBounds();
            }
        }

        /// <summary>
        /// Gets/sets the left boundary of the extent.
        /// </summary>
        public double? Left
        {
            get { return _left; }
            set
            {
                if (AreBoundsEqual(_left, value))
                {
                    return;
                }

                OnPropertyChanging(nameof(Left));
                _left = value;
                OnPropertyChanged(nameof(Left));

                // Same save, switch and rebuild sequence as in Top.
                SaveCustomExtent();
                SwitchToCustom();
                UpdateBounds();
            }
        }

        /// <summary>
        /// Gets/sets the right boundary of the extent.
        /// </summary>
        public double? Right
        {
            get { return _right; }
            set
            {
                if (AreBoundsEqual(_right, value))
                {
                    return;
                }

                OnPropertyChanging(nameof(Right));
                _right = value;
                OnPropertyChanged(nameof(Right));

                // Same save, switch and rebuild sequence as in Top.
                SaveCustomExtent();
                SwitchToCustom();
                UpdateBounds();
            }
        }

        /// <summary>
        /// Gets/sets the extent source type.
        /// </summary>
        public XtExtentSourceType SourceType
        {
            get { return _sourceType; }
            set
            {
                if (value == _sourceType)
                {
                    return;
                }

                OnPropertyChanging(nameof(SourceType));
                _sourceType = value;
                // Both panel visibilities depend on the source, so they are re-announced with it.
                OnPropertyChanged(nameof(SourceType), nameof(IsDataSourceSelectorVisible),
                                  nameof(IsSpatialReferenceControlVisible));

                UpdateChangedBy(_sourceType);
                // Replaces the bounds with the new source's envelope. Selecting Custom restores
                // the last saved custom bounds instead.
                UpdateExtent();
            }
        }

        /// <summary>
        /// Gets/sets a value indicating if the control is visible.
        /// </summary>
        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                if (_visible != value)
                {
                    OnPropertyChanging(() => Visible);
                    _visible = value;
                    OnPropertyChanged(() => Visible);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating if select layer or dataset UI should be visible.
        /// </summary>
        public bool IsDataSourceSelectorVisible
        {
            get { return UseExtent && SourceType == XtExtentSourceType.LayerOrDataset; }
        }

        /// <summary>
        /// Gets a value indicating if spatial reference UI should be visible.
        /// </summary>
        public bool IsSpatialReferenceControlVisible
        {
            get { return UseExtent && SourceType == XtExtentSourceType.Custom; }
        }

        /// <summary>
        /// Gets the extent.
        /// </summary>
        public XtEnvelope Extent
        {
            get
            {
                XtEnvelope envelope = _extent;
                // Rebuilt when SetExtentInternal stored null, so callers always get an envelope,
                // possibly empty and without a spatial reference.
                if (envelope == null)
                {
                    _extent = envelope = new XtEnvelope { SpatialReference = _spatialReference };
                }

                return envelope;
            }
        }

        /// <summary>
        /// Adopts the given envelope instance as Extent and copies its coordinates into the bounds.
        /// It raises only bound notifications, with no ExtentChanged and no validation, so loading
        /// from the parameter does not write back to it.
        /// </summary>
        internal void SetExtentInternal(XtEnvelope extent)
        {
            _extent = extent;

            if (extent == null || extent.IsEmpty)
            {
                ResetBounds();
            }
            else
            {
                _top = extent.YMax;
                _right = extent.XMax;
                _left = extent.XMin;
                _bottom = extent.YMin;

                _spatialReference = extent.SpatialReference;
            }

            OnPropertyChanged(BoundsPropertiesNames);
        }
        /// <summary>
        /// Gets/sets a value indicating if extent parameter is used.
        /// </summary>
        public bool UseExtent
        {
            get { return _useExtent; }
            set
            {
                if (_useExtent == value)
                {
                    return;
                }

                OnPropertyChanging(nameof(UseExtent));
                _useExtent = value;
                OnPropertyChanged(nameof(UseExtent), nameof(IsDataSourceSelectorVisible), nameof(IsSpatialReferenceControlVisible));

                // Turning the extent on reloads it from the current source. Turning it off empties
                // the envelope and raises ExtentChanged, so OnExtentChanged writes null to the
                // parameter.
                if (_useExtent)
                {
                    UpdateExtent();
                }
                else
                {
                    _extent.SetEmpty();
                    OnExtentChanged();
                }

                // The statistics value becomes null while unused, and the validation messages are
                // refreshed for the new state.
                UpdateChangedBy(SourceType);
                ValidateExtent();
            }
        }

        /// <summary>
        /// Gets/sets a value indicating if UI should include the UseExtent option.
        /// </summary>
        public bool ShowUseExtentOption
        {
            get
            {
                if (!_showUseExtentOption.HasValue)
                {
                    // Without an explicit setting, the option is offered only for an Optional
                    // parameter.
                    return _parameter != null &&
                           _parameter.ParamType == XtParameterType.Optional;
                }

                return _showUseExtentOption.GetValueOrDefault();
            }
            set
            {
                // Returns early only when an equal value was explicitly stored. The first
                // assignment is always stored, even if it matches the derived value, and from then
                // on derivation stops.
                if (value == _showUseExtentOption.GetValueOrDefault() && _showUseExtentOption.HasValue)
                {
                    return;
                }

                OnPropertyChanging(nameof(ShowUseExtentOption));
                _showUseExtentOption = value;
                OnPropertyChanged(nameof(ShowUseExtentOption));
            }
        }
        #endregion Public properties

        #region Private methods

        /// <summary>
        /// Returns the given name unchanged when the tool view model has no parameter list.
        /// </summary>
        private string GenerateParameterName(string initialName)
        {
            var name = initialName;
            if (_toolVM?.Parameters == null)
            {
                return name;
            }

            // Appends zeros until no existing parameter matches, ignoring case. If
            // "XtGeoDatasetParameter" and "XtGeoDatasetParameter0" both exist, the result is
            // "XtGeoDatasetParameter00".
            while (_toolVM.Parameters.FirstOrDefault(a => string.Compare(name, a.Name, true) == 0) != null)
            {
                name += "0";
            }

            return name;
        }

        private void OnDataSourceSelectorVMPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (DataSourceSelectorPropertiesToTrack.Contains(e.PropertyName))
            {
                UpdateExtent();
            }
        }

        private void OnSpatialReferenceControlVMPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only when the control's validity changes, and treats that as a possible new
            // coordinate system.
            if (e.PropertyName != nameof(SpatialReferenceControlVM.IsValid))
            {
                return;
            }

            OnPropertyChanging(nameof(ExtentChanged));

            // Only the spatial reference changes; the coordinates stay. The new reference is kept
            // for later envelopes built from the bounds.
            IXtSpatialReference sr = _spatialReference =
                SpatialReferenceControlVM.SpatialReference;

            Extent.SpatialReference = sr;

            OnPropertyChanged(nameof(ExtentChanged));
            // Pushes the re-referenced extent to listeners and the parameter.
            OnExtentChanged();
        }

        /// <summary>
        /// Updates boundaries.
        /// </summary>
        public void UpdateBounds()
        {
            // While left exceeds right or bottom exceeds top, Extent keeps its previous value and
            // nothing is raised.
            if (!ValidateBounds())
            {
                return;
            }

            OnPropertyChanging(nameof(ExtentChanged));

            UpdateBounds(Extent);
            OnPropertyChanged(nameof(ExtentChanged));
            // Listeners and the parameter are updated before the bound notifications are raised.
            OnExtentChanged();
            OnPropertyChanged(BoundsPropertiesNames);
        }

        private void UpdateBounds(XtEnvelope extent)
        {
            // Any missing bound makes the whole envelope empty and drops its spatial reference.
            if (_left == null ||
                _right == null ||
                _bottom == null ||
                _top == null)
            {
                extent.SetEmpty();
                extent.SpatialReference = null;
                return;
            }

            // Argument order is xmin, ymin, xmax, ymax. Left 0, bottom 0, right 100, top 50 gives
            // a 100 by 50 envelope.
            extent.PutCoords(_left.Value, _bottom.Value, _right.Value, _top.Value);
            
            extent.SpatialReference = _spatialReference;
        }

        private void SwitchToCustom()
        {
            OnPropertyChanging(nameof(SourceType));
            // Set on the field rather than through SourceType, because the setter's UpdateExtent
            // would replace the bounds the user just typed.
            _sourceType = XtExtentSourceType.Custom;

            // Shows the current coordinate system in the custom panel, so the typed bounds keep
            // their reference.
            SpatialReferenceControlVM.SpatialReference = _spatialReference;

            OnPropertyChanged(nameof(SourceType), nameof(IsDataSourceSelectorVisible),
                              nameof(IsSpatialReferenceControlVisible));
            UpdateChangedBy(_sourceType);
        }

        private void SaveCustomExtent()
        {
            // Invalid bounds leave the previously saved custom extent untouched.
            if (!ValidateBounds())
            {
                return;
            }

            UpdateBounds(_customExtent);
        }

        private void OnExtentChanged()
        {
            EventHandler handler = ExtentChanged;
            // Subscribers are notified before the parameter is written.
            handler?.Invoke(this, EventArgs.Empty);

            XtExtentParameter parameter = _parameter;
            if (parameter != null)
            {
                // The flag is cleared only around the assignment, so OnParameterPropertyChanged
                // skips the change this assignment raises.
                _canUpdateExtentFromParameter = false;
                _parameter.Extent = UseExtent ? Extent : null;
                _canUpdateExtentFromParameter = true;
                // The tool recomputes its parameters, and the parameter's validation result is
                // then shown on the bound fields.
                _tool.UpdateParameters(_toolVM.Parameters);
                ValidateExtent();
            }
        }

        private void ValidateExtent()
        {
            if (!UseExtent)
            {
                // An unused extent has no validation result to show.
                ValidateExtent(null);
            }
            else
            {
                // The tool validates the extent parameter in the context of all its parameters.
                ValidateExtent(_tool?.ValidateParameter(_parameter, _toolVM?.Parameters));
            }
        }

        private void ValidateExtent(IXtValidationResult result)
        {
            // The parameter-level result is attached to all four bounds, because it describes the
            // envelope as a whole.
            SetMessages(nameof(Top), result, true);
            SetMessages(nameof(Left), result, true);
            SetMessages(nameof(Right), result, true);
            SetMessages(nameof(Bottom), result, true);
        }

        private void UpdateTolerance()
        {
            // double.Epsilon is the smallest positive double, so without a map only effectively
            // identical bound values count as equal.
            _tolerance = _map == null
                             ? double.Epsilon
                             : _map.SpatialReference.XYTolerance;
        }

        private void UpdateExtent()
        {
            XtEnvelope extent = null;

            // Custom has no external source, so it uses the saved custom envelope. Every other
            // type asks GetExtentBySource.
            extent = _sourceType == XtExtentSourceType.Custom ? _customExtent : GetExtentBySource(SourceType);
            if (extent == null || extent.IsEmpty)
            {
                ResetBounds();
            }
            else
            {
                // Written to the fields rather than through the setters, so loading a source does
                // not switch to Custom. A current-map envelope with XMin 0, YMin 0, XMax 100, YMax
                // 50 gives left 0, bottom 0, right 100, top 50.
                _top = extent.YMax;
                _right = extent.XMax;
                _left = extent.XMin;
                _bottom = extent.YMin;

                _spatialReference = extent.SpatialReference;
            }

            OnPropertyChanged(BoundsPropertiesNames);

            // Validates the loaded bounds and rebuilds Extent, raising ExtentChanged and updating
            // the parameter.
            UpdateBounds();
        }

        private bool AreBoundsEqual(double? oldValue, double? newValue)
        {
            // Two missing values are equal, and a missing value never equals a present one; only
            // two present values use the tolerance.
            if (oldValue == null && newValue == null)
            {
                return true;
            }

            if ((oldValue == null && newValue != null) ||
                (oldValue != null && newValue == null))
            {
                return false;
            }

            return Math.Abs(oldValue.Value - newValue.Value) <= _tolerance;
        }

        private void ResetBounds()
        {
            // Raises no notifications; callers announce the bounds afterwards.
            _left = _top = _right = _bottom = null;

            _spatialReference = null;
        }

        private bool ValidateBounds()
        {
            var names = BoundsPropertiesNames;

            // Clear existing errors
            for (var index = 0; index < names.Length; index++)
            {
                var name = names[index];
                // Errors from earlier checks are removed, so bounds that have since become valid
                // are no longer flagged.
                Messages.ClearErrors(name);
            }

            // Check only complete bounds
            if (_right != null &&
                _left != null &&
                _top != null &&
                _bottom != null)
            {
                // Check right and left
                {
                    // Equal values pass, so a zero-width extent is accepted. Right 5 with left 10
                    // flags both fields and makes the method return false.
                    double? right = _right, left = _left;
                    if (right < left)
                    {
                        Messages.SetErrors(nameof(Right), Resources.XtExtentControl_RightLessThanLeft);
                        Messages.SetErrors(nameof(Left), Resources.XtExtentControl_LeftGreaterThanRight);
                    }
                }

                // Check top and bottom
                {
                    double? top = _top, bottom = _bottom;
                    // Zero-height is likewise accepted; only top below bottom is flagged.
                    if (top < bottom)
                    {
                        Messages.SetErrors(nameof(Top), Resources.XtExtentControl_TopLessThanBottom);
                        Messages.SetErrors(nameof(Bottom), Resources.XtExtentControl_BottomGreaterThanTop);
                    }
                }
            }

            // The tool view model is told that error state may have changed on every call,
            // including when nothing was flagged.
            _toolVM.OnErrorPropertyChange();
            return !names.Any(name => Messages.HasErrors(name));
        }

        /// <summary>
        /// Disposes the owned resource.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> if called in <see cref="IDisposable.Dispose"/>; <see langword="false"/> if called in destructor.</param>
        protected override void Dispose(bool disposing)
        {
            // Child view models are released only on explicit disposal. Their handlers are
            // detached first, so disposal cannot call back into this object.
            if (!IsDisposed && disposing)
            {
                if (DataSourceSelectorVM != null)
                {
                    DataSourceSelectorVM.PropertyChanged -= OnDataSourceSelectorVMPropertyChanged;
                    DataSourceSelectorVM.Dispose();
                }

                if (SpatialReferenceControlVM != null)
                {
                    SpatialReferenceControlVM.PropertyChanged -= OnSpatialReferenceControlVMPropertyChanged;
                    SpatialReferenceControlVM.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets the error.
        /// </summary>
        public override string Error
        {
            get
            {
                // An unused extent reports no error, whatever the bounds or children hold.
                if (!UseExtent)
                {
                    return string.Empty;
                }

                string error = string.Empty;
                // Only the child panel for the active source adds its error; the other sources add
                // nothing.
                switch (SourceType)
                {
                    case XtExtentSourceType.Custom:
                        error = SpatialReferenceControlVM.Error;
                        break;
                    case XtExtentSourceType.LayerOrDataset:
                        error = DataSourceSelectorVM.Error;
                        break;
                }

                // Duplicates are dropped, and Trim removes the trailing newline left by an empty
                // child error. The messages "Right less than left" plus "" join to that message
                // followed by a newline, which trims back to the message alone.
                return string.Join(Environment.NewLine, Messages.GetErrors().Select(e => e.Message).Concat(new[] { error }).Distinct()).Trim();
            }
        }

        #endregion Private methods

        #region Common

        /// <summary>
        /// Gets a extent by source.
        /// </summary>
        private XtEnvelope GetExtentBySource(XtExtentSourceType sourceType)
        {
            switch (sourceType)
            {
                case XtExtentSourceType.MapFull:
                {
                    IXtMap map = _map;
                    if (map == null)
                    {
                        // The map-based sources yield null without a map, which UpdateExtent
                        // treats as empty bounds.
                        return null;
                    }

                    return map.FullExtent;
                }
                case XtExtentSourceType.MapCurrent:
                {
                    IXtMap map = _map;
                    if (map == null)
                    {
                        return null;
                    }

                    return map.CurrentExtent;
                }
                case XtExtentSourceType.LayerOrDataset:
                {
                    IXtLayer layer = DataSourceSelectorVM.SelectedLayer;
                    if (layer == null)
                    {
                        return null;
                    }

                    // Uses the whole dataset extent unless the user chose selected objects and the
                    // layer actually has a selection.
                    if (!DataSourceSelectorVM.UseSelectedObjects || !layer.HasSelection)
                    {
                        return _geoDatasetParameter.Extent;
                    }

                    // The selected-features extent is read from the layer as a feature layer.
                    var featureLayer = (XtFeatureLayer)layer;
                    return featureLayer.SelectedFeaturesExtent;
                }
                case XtExtentSourceType.Graphics:
                {
                    IXtMap map = _map;
                    if (map == null)
                    {
                        return null;
                    }

                    return map.GraphicsExtent;
                }
                case XtExtentSourceType.SelectedGraphics:
                {
                    IXtMap map = _map;
                    if (map == null)
                    {
                        return null;
                    }

                    return map.SelectedGraphicsExtent;
                }
                case XtExtentSourceType.Custom:
                    // Custom bounds come from the saved custom envelope in UpdateExtent, not from
                    // this method.
                    return null;
                default:
                    // A source type with no case here throws instead of silently giving an empty
                    // extent.
                    throw new NotImplementedException(string.Format("{0} is not implemented.", sourceType));
            }
        }

        private void UpdateChangedBy(XtExtentSourceType sourceType)
        {
            StatisticsPropertyType? type = ChangedByStatisticsProperty;
            // Nothing is recorded unless a statistics property was assigned, either in
            // InitializeChangedByStatisticsProperty or from outside.
            if (!type.HasValue)
            {
                return;
            }

            // Stays null when the extent is unused, so the registry records no source in that
            // state.
            ExtentChangedByType? typeValue = null;
            if (UseExtent)
            {
                switch (sourceType)
                {
                    case XtExtentSourceType.MapFull:
                        typeValue = ExtentChangedByType.MapFull;
                        break;
                    case XtExtentSourceType.MapCurrent:
                        typeValue = ExtentChangedByType.MapCurrent;
                        break;
                    case XtExtentSourceType.LayerOrDataset:
                        typeValue = ExtentChangedByType.LayerOrDataset;
                        break;
                    case XtExtentSourceType.Graphics:
                        typeValue = ExtentChangedByType.Graphics;
                        break;
                    case XtExtentSourceType.SelectedGraphics:
                        typeValue = ExtentChangedByType.SelectedGraphics;
                        break;
                    case XtExtentSourceType.Custom:
                    // Unlisted source types are recorded as Custom.
                    default:
                        typeValue = ExtentChangedByType.Custom;
                        break;
                }
            }

            // The value is keyed by the tool's name and the chosen statistics property.
            global::IxdaVan.StatisticsRegistry.SetValue(Tool.Name, ChangedByStatisticsProperty.Value, (object)typeValue);
        }

        private void InitializeChangedByStatisticsProperty()
        {
            XtExtentParameter parameter = _parameter;
            if (parameter == null)
            {
                return;
            }

            // Statistics recording is enabled only for a parameter with exactly this name; other
            // extent parameters leave it off.
            if (_parameter.Name != "ExtentParameter")
            {
                return;
            }

            ChangedByStatisticsProperty = StatisticsPropertyType.ExtentChangedBy;
        }

        /// <summary>
        /// Handles the parameter changed event.
        /// </summary>
        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            XtExtentParameter xtExtentParameter = _parameter;
            if (xtExtentParameter == null)
            {
                return;
            }

            // Ignores notifications from other parameters of the tool.
            if (parameter != _parameter)
            {
                return;
            }

            // An empty property name is treated as "everything changed" and accepted; any other
            // property except Extent is ignored.
            if (!string.IsNullOrEmpty(paramPropertyName) && paramPropertyName != XtExtentParameter.PropertyNames.Extent)
            {
                return;
            }

            // Skips the echo of this control's own write in OnExtentChanged.
            if (!_canUpdateExtentFromParameter)
            {
                return;
            }

            // Loads the parameter's envelope into the control without raising ExtentChanged, so it
            // is not written back. The tool then recomputes its parameters.
            SetExtentInternal(_parameter.Extent);
            _tool.UpdateParameters(_toolVM.Parameters);
        }
        #endregion Common
    }
}
