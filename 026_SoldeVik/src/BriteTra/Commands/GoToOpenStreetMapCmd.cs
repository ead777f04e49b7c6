/*
 * Opens the OpenStreetMap web site in the browser at the center of the ArcMap view. OnCreate
 * builds the resolution table and wraps the document in a Map. DoExecute then picks a zoom level
 * from the display resolution and builds the URL passed to Utils.StartInternetExplorer. OnCreate
 * must run first, because the table and _map are only set there.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common;
using DE = BriteTra.Resources;

namespace BriteTra.Commands {
  /// <summary>
  /// A command that starts Internet Explorer at the currently visible extent directing to OpenStreetMap, it changes the parameter zoom, that determines the scale.
  /// </summary>
  [ComVisible(true), Guid("4feb47fb-7477-4ce9-9830-dec32ef09648"), ProgId("BriteTra.Commands.GoToOpenStreetMapCmd"), ClassInterface(ClassInterfaceType.None)]
  public sealed class GoToOpenStreetMapCmd : SoldeVikBaseCommand  {
    #region Constructor

    public GoToOpenStreetMapCmd() {
      _caption = DE.Resource.GoToOpenStreetMapCmd_Caption;
      _toolTip = DE.Resource.GoToOpenStreetMapCmd_Tooltip;
      _message = DE.Resource.GoToOpenStreetMapCmd_Message;
      _bitmap  = BriteTra.Properties.Resources.dcu;
      _name = _NAME;
    }

    /// <summary>
    /// This class's unique name.
    /// </summary>
    public const string _NAME = "GoToOpenStreetMap";
    #endregion
    
    #region Public members
    public override bool Enabled {
      get { return _map != null && _map.ActiveView != null && _map.ActiveView.Extent != null; }
    }
    #endregion

    #region Overriden Class Methods
    protected override void OnCreate() {
      // Seventeen ascending resolution values. The position of the first value not smaller than
      // the current resolution decides the zoom level.
      _zoomResolutions = new List<double>{0.6096, 1.524, 3.048, 6.437376, 10.72896, 26.8224, 53.6448, 107.2896, 214.5792, 429.1584, 858.3168, 1609.344, 3218.688, 6437.376, 10728.96, 26822.4, 75102.72};
      if (Application != null) {
        ESRI.ArcGIS.ArcMapUI.IMxDocument document = Application.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument;
        if (document != null)
          _map = new Map(document);
      }
    }

    protected override void DoExecute() {
      if (_map == null)
        return;

      IActiveView activeView = _map.ActiveView;
      if (activeView == null)
        return;
      var extent = activeView.Extent;
      if (extent == null)
        return;
      IEnvelope mapGeographicExtent = extent;
      double xMin, yMin, xMax, yMax;
      mapGeographicExtent.QueryBBOX(out xMin, out yMin, out xMax, out yMax);
      // The midpoints are sent as lon and lat unchanged, so the view's coordinates are taken to be
      // geographic.
      double centerLongitude = (xMin + xMax) / 2.0;
      double centerLatitude = (yMin + yMax) / 2.0;
      double scale = activeView.ScreenDisplay.DisplayTransformation.Resolution;
      int i = 0;
      // The loop stops at the first entry at least as large as the resolution, but never past the
      // last index, 16. For example, resolution 5 stops at index 3 (6.437376), giving zoom 17 - 3
      // = 14. Resolution 0.5 gives zoom 17, and anything above 26822.4 gives zoom 1, so the zoom
      // always falls between 1 and 17.
      for (; i < _zoomResolutions.Count - 1 && scale > _zoomResolutions[i]; i++) { }
      i = _zoomResolutions.Count - i;
      var url = new StringBuilder();
      url.Append(@"http://www.openstreetmap.org/?lat=");
      url.Append(centerLatitude.ToStringInvariant());
      url.Append(@"&lon=");
      url.Append(centerLongitude.ToStringInvariant());
      url.Append(@"&zoom=");
      url.Append(i.ToStringInvariant());
      Utils.StartInternetExplorer(url.ToString());
    }
    #endregion

    #region Private Members
    private Map _map;
    private List<double> _zoomResolutions;
    #endregion
  }
} // namespace end
