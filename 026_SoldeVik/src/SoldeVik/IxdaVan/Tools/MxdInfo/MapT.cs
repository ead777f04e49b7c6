namespace SoldeVik.IxdaVan.Tools.MxdInfo {
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Globalization;
  using System.Linq;
  using SoldeVik.Utils;
  using ESRI.ArcGIS.Carto;
  using ESRI.ArcGIS.Geometry;
  using ESRI.ArcGIS.esriSystem;
  using SoldeVik.IxdaVan.Tools.Properties;


  public sealed class MapT {
    /// <summary>
    /// Always true, because no constructor assigns it; only the reference scale property reads it.
    /// </summary>
    private readonly bool m_is_editable = true;

    /// <summary>
    /// Candidate scales from LayerT.GetScales, offered as the domain of the reference scale
    /// property.
    /// </summary>
    private ObservableCollection<KeyValuePair<string, object>> m_scales;



    public MapT (
        IMap map) {
      this.Name = map.Name;
      this.Description = map.Description;

      var af = (IBasicMap2) map;
      this.Credits = af.CopyrightText;


      this.m_scales = LayerT.GetScales(map);

      this.MapUnits = map.MapUnits;
      this.DistanceUnits = map.DistanceUnits;
      this.ReferenceScale = map.ReferenceScale;
      // Rotation comes from the active view's display transformation, so the map must also be
      // castable to IActiveView.
      this.Rotation = ((IActiveView) map)
          .ScreenDisplay
          .DisplayTransformation
          .Rotation;
      this.FullExtent =
          global::IxdaVan.ArcGisExtensions.CloneObject(((IActiveView) map).FullExtent);
      this.SpatialReference =
          global::IxdaVan.ArcGisExtensions.CloneObject(map.SpatialReference);


      this.Layers = new List<LayerT>();

      var layers = map.LayerCount;
      var l = 0;

      // Layers are visited by index from 0 to LayerCount minus 1, so Layers keeps the map's layer
      // order; a map with no layers leaves the list empty. Init runs on each LayerT before it is
      // added.
      while (l < layers) {
        var lr = map.Layer[l];
        var newLayer = new LayerT(lr, map);
        newLayer.Init();
        this.Layers.Add(newLayer);
        l++;
      }
    }

    public string Name { get; private set; }

    public string Description { get; private set; }

    public string Credits { get; private set; }

    public esriUnits MapUnits { get; private set; }

    public esriUnits DistanceUnits { get; private set; }

    public double ReferenceScale { get; private set; }

    /// <summary>
    /// The map current rotation.
    /// </summary>
    public double Rotation { get; private set; }

    /// <summary>
    /// Returns the layers in this map.
    /// </summary>
    /// <value>
    /// The layers.
    /// </value>
    public List<LayerT> Layers { get; private set; }

    public ISpatialReference SpatialReference { get; private set; }

    public IEnvelope FullExtent { get; private set; }


    /// <summary>
    /// Adds nine children in a fixed order: name, description, credits, distance units, map units,
    /// reference scale, rotation, extent and spatial reference. Both unit properties share the
    /// DocumentAttributes.m_EsriUnits domain.
    /// </summary>
    public void FillMapProperties(DocumentInfoNode mapNode) {
      mapNode.AddChild(new DocumentProperty {
        PropertyName = Resources.ResourceText57,
        PropertyValue = this.Name,
        IsEditable = true
      });
      mapNode.AddChild(new DocumentProperty {
        PropertyName = Resources.LocalizedText1112,
        PropertyValue = this.Description,
        IsEditable = true
      });
      mapNode.AddChild(new DocumentProperty {
        PropertyName = Resources.LocalizedText1012,
        PropertyValue = this.Credits,
        IsEditable = true
      });

      mapNode.AddChild(new DocumentProperty {
        PropertyName = Resources.ResourceText61,
        PropertyValue = this.DistanceUnits,
        IsEditable = true,
        PropertyType = MxdInfoPropertyType.EsriUnits,
        DomainValues = DocumentAttributes.m_EsriUnits
      });

      mapNode.AddChild(new DocumentProperty {
        PropertyName = Resources.LocalizedText1312,
        PropertyValue = this.MapUnits,
        IsEditable = true,
        PropertyType = MxdInfoPropertyType.EsriUnits,
        DomainValues = DocumentAttributes.m_EsriUnits
      });

      var referenceScale =
          new DocumentProperty {
            PropertyName = Resources.LocalizedText2212,
            PropertyValue = this.ReferenceScale,
            IsEditable = m_is_editable,
            PropertyType = MxdInfoPropertyType.Scale,
            DomainValues = this.m_scales
          };
      referenceScale.ToStringHandler += LayerT.FormatScale;
      referenceScale.ValueValidationHandler += this.IsValidValue;
      mapNode.AddChild(referenceScale);

      var rotation =
          new DocumentProperty {
            PropertyName = Resources.LocalizedText2412,
            PropertyValue = this.Rotation,
            IsEditable = true,
            PropertyType = MxdInfoPropertyType.Double,
          };
      // FormatDouble unboxes straight to double, so the value must be a boxed double. Invariant
      // culture writes 12.5 as "12.5" whatever the user's locale.
      rotation.ToStringHandler += FormatDouble;
      rotation.ValueValidationHandler += IsNumber;
      mapNode.AddChild(rotation);

      mapNode.AddChild(BuildExtentProperty(this.FullExtent, this.MapUnits));

      mapNode.AddChild(BuildSpatialReferenceProperty(this.SpatialReference));
    }

    /// <summary>
    /// Same test as IsNumber: the conversion result is discarded, and any exception it throws means
    /// invalid.
    /// </summary>
    private bool IsValidValue(object value) {
      if (value == null) { return false; }
      try { Convert.ToDouble(value); } catch { return false; }
      return true;
    }

    private static string FormatDouble(object value) {
      return Convert.ToString((double) value, CultureInfo.InvariantCulture);
    }

    internal static bool IsNumber(object value) {
      if (value == null) { return false; }
      try { Convert.ToDouble(value); } catch { return false; }
      return true;
    }

    /// <summary>
    /// A null or empty extent gives empty text and a null domain; otherwise the domain holds the
    /// coordinates and possibly a unit name.
    /// </summary>
    internal static DocumentProperty BuildExtentProperty(IEnvelope extentVal, esriUnits unit) {
      ObservableCollection<KeyValuePair<string, object>> UiDomain = null;
      string extentText = string.Empty;

      if (Localization2.GeometryUtils.IsNullOrEmpty(extentVal)) {
        UiDomain = null;
      } else {
        double XMinimum, YMinimum, XMaximum, YMaximum;
        extentVal.QueryCoords(out XMinimum, out YMinimum, out XMaximum, out YMaximum);

        // Entries are ordered X minimum, X maximum, Y minimum, Y maximum, which differs from the
        // order QueryCoords returns them in.
        var coor = new ObservableCollection<KeyValuePair<string, object>>() {
              new KeyValuePair<string, object>(Resources.ResourceText252, XMinimum),
              new KeyValuePair<string, object>(Resources.ResourceText262, XMaximum),
              new KeyValuePair<string, object>(Resources.ResourceText242, YMinimum),
              new KeyValuePair<string, object>(Resources.ResourceText272, YMaximum)
          };

        // The unit name is appended only for defined esriUnits values other than esriUnknownUnits
        // and esriUnitsLast.
        if (Enum.IsDefined(typeof(esriUnits), unit)) {
          if (unit != esriUnits.esriUnknownUnits && unit != esriUnits.esriUnitsLast) {
            coor.Add(new KeyValuePair<string, object>(Resources.ResourceText282, Localization2.UnitConverter.GetName(unit)));
          }
        }

        // Each pair becomes "key=value " with a trailing space, using the current culture, so
        // coordinates 0, 10, 0, 5 give "K1=0 K2=10 K3=0 K4=5 " for keys K1 to K4.
        extentText = string.Join("", coor.Select(kvp => string.Format("{0}={1} ", kvp.Key, kvp.Value)));

        UiDomain = coor;
      }

      return new DocumentProperty() {
        PropertyName = Resources.ResourceText232,
        PropertyType = MxdInfoPropertyType.Extent,
        PropertyValue = extentText,
        DomainValues = UiDomain
      };
    }

    internal static DocumentProperty BuildSpatialReferenceProperty(ISpatialReference srVal) {
      // A null or unknown reference shows a fixed resource text instead of srVal.Name.
      var UiValue = Localization2.SpatialReference.IsNullOrUnknown(srVal) ? Resources.ResourceText192 : srVal.Name;
      ObservableCollection<KeyValuePair<string, object>> UiDomain = null;
      // The domain stays null unless a coordinate system property is produced and enumerates at
      // least one item, because the collection is created only on the first item.
      if (srVal != null) {
        var coordinateSystem = global::IxdaVan.SpatialReferenceExtensions.ToCoordinateSystemProperty(srVal);
        if (coordinateSystem != null) {
          foreach (var item in LayerT.EnumerateProperties(coordinateSystem)) {
            if (UiDomain == null) {
              UiDomain = new ObservableCollection<KeyValuePair<string, object>>();
            }
            UiDomain.Add(item);
          }
        }
      }
      return new DocumentProperty {
        PropertyName = Resources.ResourceText342,
        PropertyType = MxdInfoPropertyType.SpatialReference,
        PropertyValue = UiValue,
        DomainValues = UiDomain
      };
    }
  }
}
