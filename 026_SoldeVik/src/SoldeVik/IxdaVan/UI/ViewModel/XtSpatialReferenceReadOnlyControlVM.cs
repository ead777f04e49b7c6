namespace SoldeVik.IxdaVan.UI.ViewModel {
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;

    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Tools;
    using SoldeVik.IxdaVan.Tools.Statistics;
    using SoldeVik.IxdaVan.UI.Common;
    using SoldeVik.IxdaVan.UI.Properties;

    using ESRI.ArcGIS.Geometry;

    /// <summary>
    /// Spatial reference view-model representing a read-only spatial reference parameter control View-model.
    /// </summary>
    public sealed class XtSpatialReferenceReadOnlyControlVM : XtBaseControlVM {
        #region Member Variables

        private readonly XtCoordinateSystemParameter _spatialReferenceParam;

        private ICommand _setSpatialReferenceCmd;
        private bool _isMapSpatialReferencesPopupOpen;
        private IDictionary<string, string> _spatialRefInfo;

        private string _label, _tooltip, _watermark;

        private bool _visible = true;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="XtSpatialReferenceReadOnlyControlVM"/> class.
        /// </summary>
        /// <param name="tool">The tool.</param>
        /// <param name="toolVM">The tool view-model.</param>
        /// <param name="spatialReferenceParam">The spatial reference parameter.</param>
        /// <exception cref="System.ArgumentNullException">The <paramref name="spatialReferenceParam" /> is null.</exception>
        public XtSpatialReferenceReadOnlyControlVM(IXtTool tool, XtBaseToolVM toolVM, XtCoordinateSystemParameter spatialReferenceParam)
            : base(tool, toolVM) {
            if (spatialReferenceParam == null)
                throw new ArgumentNullException(nameof(spatialReferenceParam));

            _spatialReferenceParam = spatialReferenceParam;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Determines if the text box is complete and no errors occurred.
        /// </summary>
        public bool Complete {
            get {
                bool complete = string.IsNullOrWhiteSpace(Error);
                if (complete) {
                    // for output parameters, don't bother checking whether the value is empty or not
                    // if they're empty, they'll get filled in later.
                    if (_spatialReferenceParam.ParamType == XtParameterType.Output)
                        return true;

                    return !_spatialReferenceParam.IsEmpty;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this control is visible or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public bool Visible {
            get { return _visible; }
            set {
                if (_visible == value)
                    return;

                OnPropertyChanging(nameof(Visible));
                _visible = value;
                OnPropertyChanged(nameof(Visible));
            }
        }

        /// <summary>
        /// Gets the map.
        /// </summary>
        public IXtMap Map {
            get { return _toolVM.Document.FocusMap; }
        }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        public string Label {
            get { return (!String.IsNullOrEmpty(_label)) ? _label : _spatialReferenceParam.DisplayName; }
            set {
                if (value == Label)
                    return;

                OnPropertyChanging(nameof(Label));
                _label = value;
                OnPropertyChanged(nameof(Label));
            }
        }

        /// <summary>
        /// Gets or sets the tooltip.
        /// </summary>
        public string Tooltip {
            get { return (!String.IsNullOrEmpty(_tooltip)) ? _tooltip : _spatialReferenceParam.Description; }
            set {
                if (value == Tooltip)
                    return;

                OnPropertyChanging(nameof(Tooltip));
                _tooltip = value;
                OnPropertyChanged(nameof(Tooltip));
            }
        }

        /// <summary>
        /// Gets or sets the watermark.
        /// </summary>
        public string Watermark {
            get { return (!String.IsNullOrEmpty(_watermark)) ? _watermark : _spatialReferenceParam.Tooltip; }
            set {
                if (value == Watermark)
                    return;

                OnPropertyChanging(nameof(Watermark));
                _watermark = value;
                OnPropertyChanged(nameof(Watermark));
            }
        }

        /// <summary>
        /// Gets a value indicating whether this control is enabled or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool Enabled {
            get { return true; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the map spatial references pop-up is open or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if the map spatial references pop-up is open; otherwise, <c>false</c>.
        /// </value>
        public bool IsMapSpatialReferencesPopupOpen {
            get { return _isMapSpatialReferencesPopupOpen; }
            set {
                if (_isMapSpatialReferencesPopupOpen != value) {
                    OnPropertyChanging(nameof(IsMapSpatialReferencesPopupOpen));
                    _isMapSpatialReferencesPopupOpen = value;
                    OnPropertyChanged(nameof(IsMapSpatialReferencesPopupOpen));
                }
            }
        }

        /// <summary>
        /// Gets the name of the spatial reference.
        /// </summary>
        public string SpatialReferenceName {
            get {
                var sr = _spatialReferenceParam.CoordinateSystem;
                return sr != null ? sr.Name : Resources.SpatialReference_NotSpecified;
            }
        }

        /// <summary>
        /// Gets or sets the spatial reference.
        /// </summary>
        public IXtSpatialReference SpatialReference {
            get { return _spatialReferenceParam.CoordinateSystem; }
            set {
                IXtSpatialReference old = SpatialReference;
                IXtSpatialReference newValue = value;
                if (old == newValue)
                    return;

                OnPropertyChanging(nameof(SpatialReference));
                _spatialReferenceParam.CoordinateSystem = value;
                UpdateSpatialRefInfo();

                _tool.UpdateParameters(_toolVM.Parameters, null);

                OnPropertyChanged(nameof(SpatialReference), nameof(SpatialReferenceName), nameof(SpatialReferenceInfo));
            }
        }

        private void UpdateSpatialRefInfo() {
            IXtSpatialReference sr = _spatialReferenceParam.CoordinateSystem;
            if (sr == null)
                return;

            var d = new Dictionary<string, string>();
            d[Resources.SpatialRefInfo_Name] = sr.Name + (String.IsNullOrEmpty(sr.Alias) ? "" : (" (" + sr.Alias + ")"));
            d[Resources.SpatialRefInfo_Authority] = sr.AuthorityName;
            d[Resources.SpatialRefInfo_WKID] = "" + sr.FactoryCode;
            d[Resources.SpatialRefInfo_Projection] = _spatialReferenceParam.ProjectionName;
            d[Resources.SpatialRefInfo_FalseEasting] = "" + _spatialReferenceParam.FalseEasting;
            d[Resources.SpatialRefInfo_FalseNorthing] = "" + _spatialReferenceParam.FalseNorthing;
            d[Resources.SpatialRefInfo_CentralMeridian] = "" + _spatialReferenceParam.CentralMeridian;
            d[Resources.SpatialRefInfo_StandardParallel] = "" + _spatialReferenceParam.StandardParallel;
            d[Resources.SpatialRefInfo_LinearUnit] = _spatialReferenceParam.LinearUnit;
            d[Resources.SpatialRefInfo_GCS_Name] = _spatialReferenceParam.GCSName;
            d[Resources.SpatialRefInfo_AngularUnit] = _spatialReferenceParam.AngularUnit;
            d[Resources.SpatialRefInfo_PrimeMeridian] = _spatialReferenceParam.PrimeMeridian;
            d[Resources.SpatialRefInfo_Datum] = _spatialReferenceParam.Datum;
            d[Resources.SpatialRefInfo_Spheroid] = _spatialReferenceParam.Spheroid;
            d[Resources.SpatialRefInfo_SemiMajorAxis] = "" + _spatialReferenceParam.SemiMajorAxis;
            d[Resources.SpatialRefInfo_SemiMinorAxis] = "" + _spatialReferenceParam.SemiMinorAxis;
            d[Resources.SpatialRefInfo_InverseFlattening] = "" + _spatialReferenceParam.Flattening;

            SpatialReferenceInfo = d;
        }

        /// <summary>
        /// Gets the spatial reference information.
        /// </summary>
        public IDictionary<string, string> SpatialReferenceInfo {
            get { return _spatialRefInfo; }
            private set {
                IDictionary<string, string> old = _spatialRefInfo;
                IDictionary<string, string> newValue = value;
                if (old == newValue)
                    return;

                _spatialRefInfo = value;
                OnPropertyChanged(nameof(SpatialReferenceInfo));
            }
        }

        /// <summary>
        /// Gets a command to set the spatial reference.
        /// </summary>
        public ICommand SetSpatialReferenceCommand {
            get {
                return _setSpatialReferenceCmd ?? (_setSpatialReferenceCmd = new RelayCommand(
                    p => {
                        var kvp = p as Tuple<object, object>;
                        if (kvp == null)
                            return;

                        var srtemp = kvp.Item1 as IXtSpatialReference;
                        var type = (SpatialReferenceChangedByType)kvp.Item2;
                        SpatialReference = srtemp;

                        IsMapSpatialReferencesPopupOpen = false;
                    }
                ));
            }
        }
        #endregion
    }
}
