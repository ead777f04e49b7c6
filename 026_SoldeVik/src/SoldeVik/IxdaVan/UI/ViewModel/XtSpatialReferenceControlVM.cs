/*
 * A view model that presents one coordinate-system parameter of a tool to a WPF control. It reads
 * and writes the parameter's coordinate system and falls back to the parameter's display name,
 * description and tooltip for its label, tooltip and watermark. It also offers the focus map's
 * layer spatial references as quick picks. Setting SpatialReference rebuilds the info dictionary,
 * asks the tool to update its parameters, raises change notifications and then validates; changes
 * reported for this parameter or any of its host parameters also trigger revalidation. When the
 * parameter is the output coordinate system, picks made through the command are recorded in the
 * statistics registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using ESRI.ArcGIS.Catalog;

using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Core.Geoprocessing;

using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Statistics;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  public sealed class XtSpatialReferenceControlVM : XtBaseControlVM
  {
    /// <summary>
    /// Never null after construction; every property below reads from or writes to this parameter.
    /// </summary>
    private readonly XtCoordinateSystemParameter _spatialReferenceParam;

    private System.Windows.Input.ICommand _setSpatialReferenceCmd = null;

    private bool _isMapSpatialReferencesPopupOpen = false;
    /// <summary>
    /// Created on the first read of MapSpatialReferences as the default view over the layer spatial
    /// references of the map current at that moment, then reused.
    /// </summary>
    private ICollectionView _mapSpatialReferences = null;

    private IDictionary<string, string> _spatialRefInfo;

    private string _label;
    private string _tooltip;
    private string _watermark;
    private string _quickLinksLabel;

    private bool _visible = true;

    public XtSpatialReferenceControlVM(IXtTool tool, XtBaseToolVM toolVM, XtCoordinateSystemParameter spatialReferenceParam) :
      base(tool, toolVM)
    {
      if (spatialReferenceParam == null)
        throw new ArgumentNullException("parameter");

      _spatialReferenceParam = spatialReferenceParam;

      // If the parameter has no coordinate system yet, SpatialReferenceInfo stays null until one
      // is set.
      UpdateSpatialRefInfo();

      // Must run after the field is assigned because it reads the parameter's name.
      InitializeChangedByStatisticsProperty();
    }

    #region StatisticProperty members

    public StatisticsPropertyType? ChangedByStatisticsProperty { get; set; }

    #endregion StatisticProperty members

    public bool Complete
    {
      get
      {
        // A filled parameter, or a required one even when empty, is complete only when no error
        // message is set; an empty optional parameter is never complete.
        if (!_spatialReferenceParam.IsEmpty || _spatialReferenceParam.ParamType == XtParameterType.Required)
          return String.IsNullOrWhiteSpace(Error);

        return false;
      }
    }

    public bool Visible
    {
      get { return _visible; }
      set
      {
        if (_visible != value)
        {
          OnPropertyChanging("Visible");
          _visible = value;
          OnPropertyChanged("Visible");
        }
      }
    }

    public IXtMap Map
    {
      get { return _toolVM.Document.FocusMap; }
    }

    public ICollectionView MapSpatialReferences
    {
      get { return _mapSpatialReferences ?? (_mapSpatialReferences = CollectionViewSource.GetDefaultView(Map.LayerSpatialReferences)); }
    }

    public IXtSpatialReference MapSpatialReference
    {
      get { return Map.SpatialReference; }
    }

    public string Label
    {
      // The setter compares against the effective value, so assigning the current display name
      // while no label is stored does nothing; assigning null or empty restores the fallback.
      get { return string.IsNullOrEmpty(_label) ? _spatialReferenceParam.DisplayName : _label; }
      set
      {
        if (value == Label)
          return;

        OnPropertyChanging("Label");
        _label = value;
        OnPropertyChanged("Label");
      }
    }

    public string Tooltip
    {
      get { return string.IsNullOrEmpty(_tooltip) ? _spatialReferenceParam.Description : _tooltip; }
      set
      {
        if (value == Tooltip)
          return;

        OnPropertyChanging("Tooltip");
        _tooltip = value;
        OnPropertyChanged("Tooltip");
      }
    }

    public string Watermark
    {
      get { return string.IsNullOrEmpty(_watermark) ? _spatialReferenceParam.Tooltip : _watermark; }
      set
      {
        if (value == Watermark)
          return;

        OnPropertyChanging("Watermark");
        _watermark = value;
        OnPropertyChanged("Watermark");
      }
    }

    public bool Enabled
    {
      get { return _spatialReferenceParam.Enabled; }
      set { _spatialReferenceParam.Enabled = value; }
    }

    public string QuickLinksLabel
    {
      // Unlike the other text properties, the setter compares with the stored field, so assigning
      // the resource text while nothing is stored still stores it and notifies.
      get { return string.IsNullOrEmpty(_quickLinksLabel) ? Properties.Resources.XtSpatialReferenceControl_QuickLinks_Label : _quickLinksLabel; }
      set
      {
        if (value != _quickLinksLabel)
        {
          OnPropertyChanging("QuickLinksLabel");
          _quickLinksLabel = value;
          OnPropertyChanged("QuickLinksLabel");
        }
      }
    }

    public bool IsMapSpatialReferencesPopupOpen
    {
      get { return _isMapSpatialReferencesPopupOpen; }
      set
      {
        if (_isMapSpatialReferencesPopupOpen != value)
        {
          OnPropertyChanging("IsMapSpatialReferencesPopupOpen");
          _isMapSpatialReferencesPopupOpen = value;

          // Every open or close clears the current item of the quick-pick view, so no layer
          // reference stays marked as current.
          MapSpatialReferences.MoveCurrentTo(null);

          OnPropertyChanged("IsMapSpatialReferencesPopupOpen");
        }
      }
    }

    public string SpatialReferenceName
    {
      get
      {
        var sr = _spatialReferenceParam.CoordinateSystem;

        if (sr == null)
          return Properties.Resources.SpatialReference_NotSpecified;

        return sr.Name;
      }
    }

    public IXtSpatialReference SpatialReference
    {
      get { return _spatialReferenceParam.CoordinateSystem; }
      set
      {
        // Interface operands compare by reference, so assigning an equal but distinct object still
        // runs the whole update.
        var originalSr = SpatialReference;

        if (originalSr != value)
        {
          OnPropertyChanging("SpatialReference");

          _spatialReferenceParam.CoordinateSystem = value;

          // Order matters: info is rebuilt from the new value, then the tool updates dependent
          // parameters, then listeners are notified, and validation runs last so its messages
          // reflect the updated parameters.
          UpdateSpatialRefInfo();

          _tool.UpdateParameters(_toolVM.Parameters, null);

          OnPropertyChanged(new string[] { "SpatialReference", "SpatialReferenceName", "SpatialReferenceInfo" });

          ValidateSpatialReference();
        }
      }
    }

    private void UpdateSpatialRefInfo()
    {
      var sr = _spatialReferenceParam.CoordinateSystem;

      // A null coordinate system keeps the previous dictionary instead of clearing it.
      if (sr == null)
        return;

      var info = new Dictionary<string, string>();

      // Name "A" with alias "B" gives "A (B)"; an empty alias gives just "A".
      info[Properties.Resources.SpatialRefInfo_Name] = sr.Name +
        (string.IsNullOrEmpty(sr.Alias) ? "" : " (" + sr.Alias + ")");

      info[Properties.Resources.SpatialRefInfo_Authority] = sr.AuthorityName;
      info[Properties.Resources.SpatialRefInfo_WKID] = String.Format("{0}", sr.FactoryCode);
      info[Properties.Resources.SpatialRefInfo_Projection] = _spatialReferenceParam.ProjectionName;
      // The "f" format uses the culture's default decimal count, two in the invariant culture, so
      // 500000 becomes "500000.00".
      info[Properties.Resources.SpatialRefInfo_FalseEasting] = string.Format("{0:f}", _spatialReferenceParam.FalseEasting);
      info[Properties.Resources.SpatialRefInfo_FalseNorthing] = string.Format("{0:f}", _spatialReferenceParam.FalseNorthing);
      info[Properties.Resources.SpatialRefInfo_CentralMeridian] = String.Format("{0:f}", _spatialReferenceParam.CentralMeridian);
      info[Properties.Resources.SpatialRefInfo_StandardParallel] = string.Format("{0:f}", _spatialReferenceParam.StandardParallel);
      info[Properties.Resources.SpatialRefInfo_LinearUnit] = _spatialReferenceParam.LinearUnit;
      info[Properties.Resources.SpatialRefInfo_GCS_Name] = _spatialReferenceParam.GCSName;
      info[Properties.Resources.SpatialRefInfo_AngularUnit] = _spatialReferenceParam.AngularUnit;
      info[Properties.Resources.SpatialRefInfo_PrimeMeridian] = _spatialReferenceParam.PrimeMeridian;
      info[Properties.Resources.SpatialRefInfo_Datum] = _spatialReferenceParam.Datum;
      info[Properties.Resources.SpatialRefInfo_Spheroid] = _spatialReferenceParam.Spheroid;
      info[Properties.Resources.SpatialRefInfo_SemiMajorAxis] = string.Format("{0}", _spatialReferenceParam.SemiMajorAxis);
      info[Properties.Resources.SpatialRefInfo_SemiMinorAxis] = string.Format("{0}", _spatialReferenceParam.SemiMinorAxis);
      info[Properties.Resources.SpatialRefInfo_InverseFlattening] = string.Format("{0}", _spatialReferenceParam.Flattening);

      SpatialReferenceInfo = info;
    }

    public IDictionary<string, string> SpatialReferenceInfo
    {
      get { return _spatialRefInfo; }
      private set
      {
        var info = _spatialRefInfo;

        // Each rebuild creates a new dictionary, so this reference check always passes after a
        // rebuild and raises the notification.
        if (info != value)
        {
          _spatialRefInfo = value;
          OnPropertyChanged("SpatialReferenceInfo");
        }
      }
    }

    public bool HasMapSpatialReferences
    {
      // Always false while hidden; reading it while visible forces creation of the quick-pick
      // view.
      get { return (Visible && (MapSpatialReferences != null) && !MapSpatialReferences.IsEmpty); }
    }

    public bool HasMapSpatialReference
    {
      get
      {
        if (Visible)
        {
          var map = Map;

          if (map != null)
          {
            var sr = MapSpatialReference;

            // A reference of unknown type counts as no map reference.
            if (sr != null)
              return sr.SpatialReferenceType != XtSpatialReferenceType.XTUnknownSpatialReference;
          }
        }

        return false;
      }
    }

    public ICommand SetSpatialReferenceCommand
    {
      get
      {
        return _setSpatialReferenceCmd ??
          (_setSpatialReferenceCmd = new RelayCommand(p =>
            {
              // Expects a Tuple of the spatial reference and its change type; any other parameter
              // is ignored. If Item1 isn't a spatial reference, sr is null and the coordinate
              // system gets cleared.
              var tt = p as Tuple<object, object>;

              if (tt != null)
              {
                var sr = tt.Item1 as IXtSpatialReference;
                // Unboxing cast: it throws if Item2 isn't exactly this enum type.
                var sType = (SpatialReferenceChangedByType)tt.Item2;

                // The statistic is written before assignment, and also when the pick equals the
                // current reference.
                UpdateChangedBy(sType);

                SpatialReference = sr;

                // Closing the popup also clears the current item of the quick-pick view.
                IsMapSpatialReferencesPopupOpen = false;
              }
            }));
      }
    }

    protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
    {
      if (parameter == _spatialReferenceParam)
      {
        // An empty property name tells WPF that all properties changed, so a new text value
        // refreshes every binding.
        if (paramPropertyName == ParameterPropertyNames.Parameter.Enabled)
          OnPropertyChanged("Enabled");
        else if (paramPropertyName == ParameterPropertyNames.Parameter.ValueAsText)
          OnPropertyChanged(String.Empty);

        // Any property change of this parameter revalidates and rebuilds the info dictionary.
        ValidateSpatialReference();
        UpdateSpatialRefInfo();
      }
      else
      {
        var prm = _spatialReferenceParam;

        // found is null when there are no host parameters and false when the changed parameter
        // isn't among them; only true triggers revalidation.
        var found = (prm == null) ? false :
          prm.HostParameters == null ? (bool?)null :
          prm.HostParameters.Contains(parameter);

        if (found == true)
          ValidateSpatialReference();
      }
    }

    #region Statistics

    private void InitializeChangedByStatisticsProperty()
    {
      var sr = _spatialReferenceParam;

      if (sr == null)
        return;

      var srParamName = sr.Name;

      // Only the output coordinate system parameter gets a statistics property; for any other
      // parameter it stays null and UpdateChangedBy does nothing.
      if(srParamName == Constants.ParameterNames.OUTPUT_COORDINATE_SYSTEM)
        ChangedByStatisticsProperty = StatisticsPropertyType.SpatialReferenceChangedBy;
    }

    public void UpdateChangedBy(SpatialReferenceChangedByType changedBy)
    {
      var statisticsProperty = ChangedByStatisticsProperty;

      if (!statisticsProperty.HasValue)
        return;

      var tool = Tool;

      if (tool == null)
        return;

      // The value is stored under the tool's name and the statistics property.
      global::IxdaVan.StatisticsRegistry.SetValue(tool.Name, statisticsProperty.Value, changedBy);
    }

    #endregion Statistics

    private void ValidateSpatialReference()
    {
      // A disabled parameter skips validation and passes null instead; messages are filed under
      // SpatialReferenceName.
      var valResult = Enabled ? _tool.ValidateParameter(_spatialReferenceParam, _toolVM.Parameters, null, false, false) : null;
      SetMessages("SpatialReferenceName", valResult, true);
    }
  }
}
