/*
 * Describes one entry of the raster drop-down, which is either a whole raster layer or a single
 * band of one. The layer constructor captions the entry with the layer name, marks it as a raster,
 * and points it at band 0 when the raster has bands. The band constructor checks the index against
 * the band collection, captions the entry with the band name, and marks it as not a raster. Equals
 * and GetHashCode combine layer, raster and band index, so the form can reselect an equal entry
 * after it rebuilds the list. ToString supplies the caption the combo box shows.
 */
using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using System.Drawing;
using BriteTra.Properties;
using BriteTra.Resources;

namespace BriteTra.UI.Dialogs
{
  partial class ExtractRasterZonalStatisticsForm
  {
    private class RasterLayerInfo
    {
      private IRaster m_Raster;
      private int m_BandIndex;
      private IRasterLayer m_RasterLayer;
      private string m_Caption;
      private bool m_IsRaster;
      private Image m_Icon;

      private RasterLayerInfo()
      {
        // -1 means no band. It stays when the layer's raster exposes no bands, and
        // SelectedRasterBand then reports it so OkClick refuses the choice.
        BandIndex = -1;
      }

      internal RasterLayerInfo(IRasterLayer rasterLayer)
        : this()
      {
        if (rasterLayer == null)
          throw new ArgumentNullException("rasterLayer");
        // Invalid layers and layers without a raster are refused here, so Raster is never null on
        // a constructed entry.
        if (!rasterLayer.Valid || rasterLayer.Raster == null)
          throw new ArgumentException(Resource.ExtractRasterValuesForm_Invalid_Layer_Message, "rasterLayer");

        RasterLayer = rasterLayer;
        Caption = RasterLayer.Name;
        Raster = RasterLayer.Raster;

        var rasterCollection = Raster as IRasterBandCollection;
        // A layer entry with bands points at its first band; for example, a 3-band raster gives
        // BandIndex 0 here.
        if (rasterCollection != null && rasterCollection.Count > 0)
          BandIndex = 0;

        IsRaster = true;
      }

      internal RasterLayerInfo(IRasterLayer rasterLayer, int bandIndex)
        : this()
      {
        if (rasterLayer == null)
          throw new ArgumentNullException("rasterLayer");
        if (!rasterLayer.Valid || rasterLayer.Raster == null)
          throw new ArgumentException(Resource.ExtractRasterValuesForm_Invalid_Layer_Message, "rasterLayer");
        // The cast requires the raster to be a band collection, otherwise it throws
        // InvalidCastException. The upper bound is exclusive, so for 3 bands only 0, 1 and 2 pass.
        if ((bandIndex < 0) || (bandIndex >= ((IRasterBandCollection) rasterLayer.Raster).Count))
          throw new ArgumentOutOfRangeException("bandIndex", bandIndex, Resource.ExtractRasterValuesForm_Band_Index_OutOfRange_Message);

        RasterLayer = rasterLayer;
        Raster = RasterLayer.Raster;

        BandIndex = bandIndex;
        Caption = ((IRasterBandCollection) Raster).Item(bandIndex).Bandname;

        // False marks a band entry, which OnDrawItem indents by 14 pixels and
        // GetMaximumStringWidth widens by the same amount.
        IsRaster = false;
      }

      internal IRaster Raster
      {
        get { return m_Raster; }
        private set { m_Raster = value; }
      }

      internal int BandIndex
      {
        get { return m_BandIndex; }
        private set { m_BandIndex = value; }
      }

      internal IRasterLayer RasterLayer
      {
        get { return m_RasterLayer; }
        private set { m_RasterLayer = value; }
      }

      internal string Caption
      {
        get { return m_Caption; }
        private set { m_Caption = value; }
      }

      internal bool IsRaster
      {
        get { return m_IsRaster; }
        private set { m_IsRaster = value; }
      }

      internal Image Icon
      {
        get { return m_Icon; }
        // The setter is not private because the form assigns the icon in an object initializer
        // after construction.
        set { m_Icon = value; }
      }

      public override bool Equals(object obj)
      {
        if (obj == null)
          return false;
        if (ReferenceEquals(this, obj))
          return true;

        var other = obj as RasterLayerInfo;
        if (other == null)
          return false;

        // Layer and raster are compared by reference, so two entries are equal only when they hold
        // the same object references and the same band index.
        if (m_RasterLayer != other.m_RasterLayer)
          return false;
        if (m_Raster != other.m_Raster)
          return false;

        return m_BandIndex == other.m_BandIndex;
      }

      public override int GetHashCode()
      {
        // XOR of the same three members that Equals compares, so equal entries always produce
        // equal hash codes.
        var code = m_Raster != null ? m_Raster.GetHashCode() : 0;
        code ^= m_BandIndex.GetHashCode();

        code ^= RasterLayer != null ? RasterLayer.GetHashCode() : 0;

        return code;
      }

      public override string ToString()
      {
        // The combo box uses this text through GetItemText, both for measuring width and for
        // display.
        return m_Caption;
      }
    }
  }
}
