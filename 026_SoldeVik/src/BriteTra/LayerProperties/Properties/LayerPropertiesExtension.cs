/*
 * Exposes ArcGIS raster bands and the child layers of a composite layer as property-grid entries.
 * BandStatisticsProperty reads one band's statistics, computing them first if the band has none,
 * and shows its name, minimum, maximum, mean and standard deviation. RasterBandCollectionProperty
 * turns each band of a collection into one descriptor over a BandStatisticsProperty.
 * CompositeLayerTypeDescriptor does the same for child layers wrapped in LayerWrapper, can delete
 * a child layer, and reports changes by comparing the current layer count and names with values it
 * stored in its change cache on the previous call.
 */
using Exception = System.Exception;

namespace BriteTra.LayerProperties.Properties {
  #region Usings
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;

  using ESRI.ArcGIS.DataSourcesRaster;

  using SoldeVik.Utils.Configurator.Attributes;

  using BriteTra.LayerProperties.TypeConverters;
  #endregion

  [TypeConverter( typeof( PowerFilterTypeConverter ) )]
  public sealed class BandStatisticsProperty {
    #region Fields
    private readonly IRasterBand _rasterBand;
    private readonly IRasterStatistics _rasterStatistics;
    #endregion

    #region Constructors
    public BandStatisticsProperty( IRasterBand rasterBand ) {
      _rasterBand = rasterBand;

      // Any exception from reading or computing statistics is swallowed, so construction never
      // fails; _rasterStatistics then stays null.
      try {
        IRasterStatistics rasterStatistics = rasterBand.Statistics;
        // Statistics are computed only when the band has none, and the property is read again
        // afterwards to pick up the computed result.
        if (rasterStatistics is null)
          rasterBand.ComputeStatsAndHist();

        _rasterStatistics = rasterBand.Statistics;
      }
      catch (Exception) {
      }
    }
    #endregion

    #region Properties
    [DisplayNameLocalizable( typeof( LayerPropertiesResources ), "BandStatistics_Name_DisplayName" )]
    public string Name => _rasterBand.Bandname;

    [DisplayNameLocalizable( typeof( LayerPropertiesResources ), "BandStatistics_Minimum_DisplayName" )]
    public double Minimum => _rasterStatistics.Minimum;

    [DisplayNameLocalizable( typeof( LayerPropertiesResources ), "BandStatistics_Maximum_DisplayName" )]
    public double Maximum => _rasterStatistics.Maximum;

    [DisplayNameLocalizable( typeof( LayerPropertiesResources ), "BandStatistics_Mean_DisplayName" )]
    public double Mean => _rasterStatistics.Mean;

    [DisplayNameLocalizable( typeof( LayerPropertiesResources ), "BandStatistics_StandardDeviation_DisplayName" )]
    public double StandardDeviation => _rasterStatistics.StandardDeviation;
    #endregion

    #region Methods
    public override string ToString() {
      return string.Empty;
    }
    #endregion
  }
}

namespace BriteTra.LayerProperties.Properties {
  #region Usings
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;

  using ESRI.ArcGIS.DataSourcesRaster;

  using SoldeVik.Utils.AL;

  using BriteTra.LayerProperties.TypeConverters;
  using BriteTra.LayerProperties.TypeDescriptors;
  #endregion
  internal sealed class RasterBandCollectionProperty : CacheTypeDescriptor {
    #region Constructors
    public RasterBandCollectionProperty( IRasterBandCollection rasterBandCollection ) {
      RasterBandCollection = rasterBandCollection;
    }
    #endregion

    #region Fields
    public readonly IRasterBandCollection RasterBandCollection;
    #endregion

    #region Methods
    public IRasterBand[] GetBands() {
      // A null collection yields an empty array, so no band rows are listed.
      return RasterBandCollection is null ? new IRasterBand[ 0 ] : Rasters.GetBands( RasterBandCollection ).ToArray();
    }

    protected override IEnumerable<PropertyDescriptor> GetPropertiesInternal( Attribute[] attributes ) {
      IRasterBand[] bands = GetBands();
      IEnumerable<BandStatisticsProperty> source = bands.Select( x => new BandStatisticsProperty( x ) );

      // Each band becomes one descriptor named by its band name, with the band's statistics object
      // as its value.
      return source.Select( x => new CustomPropertyDescriptor<BandStatisticsProperty>( x.Name, x, [ 
                          new TypeConverterAttribute( typeof( PowerFilterTypeConverter ) ) ] ) ).ToArray();
    }

    public override string ToString() {
      return string.Empty;
    }
    #endregion
  }
}

namespace IxdaVan {
  #region Usings
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing.Design;
  using System.Linq;

  using ESRI.ArcGIS.Carto;

  using SoldeVik.Utils.AL;
  using SoldeVik.IxdaVan.Logging;

  using BriteTra.LayerProperties;
  using BriteTra.LayerProperties.TypeDescriptors;
  #endregion

  [Editor( typeof( AddLayerEditor ), typeof( UITypeEditor ) )]
  sealed class CompositeLayerTypeDescriptor : CacheTypeDescriptor {
    #region Constructors
    public CompositeLayerTypeDescriptor( ICompositeLayer compositeLayer ) {
      CompositeLayer = compositeLayer;
    }
    #endregion

    #region Fields
    public readonly ICompositeLayer CompositeLayer;
    #endregion

    #region Methods
    public IEnumerable<ILayer> EnumerateLayers() {
      return Enumerable.Range( 0, CompositeLayer.Count ).Select( GetLayerAt );
    }

    protected override IEnumerable<PropertyDescriptor> GetPropertiesInternal( Attribute[] attributes ) {
      IEnumerable<ILayer> layers = EnumerateLayers();

      // Every row shares the same resource text, followed by i copies of UnprintableCharacter, so
      // each descriptor name is distinct. For example, index 0 gets the bare text and index 2 gets
      // the text plus two such characters.
      return layers.Select( ( x, i ) => new CustomPropertyDescriptor<LayerWrapper>( LayerPropertiesResources.ResourceText126 + new string( LayerPropertiesExtension.UnprintableCharacter, i ), new LayerWrapper( x ), new Attribute[] { BrowsableAttribute.Yes, new MemberAnnotationAttribute() } ) ).OfType<PropertyDescriptor>();
    }

    public void DeleteLayer( LayerWrapper layer ) {
      try {
        ILayer targetLayer = layer.Layer;
        // The layer is deleted only if it is currently a child of this composite layer, matched by
        // reference. A composite layer that is not an IGroupLayer makes the cast throw, and that
        // exception is caught and logged like any other.
        if (LayerUtils.GetLayers(CompositeLayer).Any(x => ReferenceEquals(x, targetLayer))) ((IGroupLayer)CompositeLayer).Delete(layer.Layer);
      }
      catch (Exception ex) {
        Logger.Error( ex, ExpMsg.VectorRenderer.WhileRemovingLayers );
      }
    }

    /// <summary>
    /// On the first call both values are only recorded, so the result is false. The count is stored
    /// again on every call, while the names are stored again only when a difference is found.
    /// </summary>
    protected override bool HasInternalChanges() {
      bool hasChanges = false;

      const string layerIndicesKey = "Layer Indices";
      PropertyCache cache = ((IChangeTrackable)this).Cache;
      int layerCount = CompositeLayer.Count;
      if ( cache.HasValue( layerIndicesKey ) )
        hasChanges = !layerCount.Equals( cache[ layerIndicesKey ] );
      cache[ layerIndicesKey ] = layerCount;

      const string layerNamesKey = "Layer Names";
      string[] layerNames = EnumerateLayers().Select( layer => layer.Name ).ToArray();
      if ( cache.HasValue( layerNamesKey ) ) {
        string[] cachedLayerNames = (string[])cache[ layerNamesKey ];
        // Names are compared position by position over the shorter array. For example, cached [A,
        // B] against current [A, C] differs at index 1 and returns true, while a longer or shorter
        // list is caught by the count check above.
        for ( int i = 0; i < Math.Min( cachedLayerNames.Length, layerNames.Length ); i++ ) {
          if ( cachedLayerNames[ i ] != layerNames[ i ] ) {
            hasChanges = true;
            break;
          }
        }
      }
      else cache[ layerNamesKey ] = layerNames;

      if ( hasChanges )
        cache[ layerNamesKey ] = layerNames;

      return hasChanges;
    }

    /// <summary>
    /// i comes from EnumerateLayers, so it lies between 0 and Count - 1.
    /// </summary>
    private ILayer GetLayerAt( int i ) {
      return CompositeLayer.Layer[ i ];
    }

    public override string ToString() {
      return string.Empty;
    }
    #endregion

    #region Nested Types
    /// <summary>
    /// Holds a child layer so the grid can show it by name, and so DeleteLayer can find the layer
    /// it refers to.
    /// </summary>
    internal class LayerWrapper {
      public readonly ILayer Layer;

      internal LayerWrapper( ILayer layer ) {
        Layer = layer;
      }

      public override string ToString() {
        // A null layer shows as empty text instead of throwing.
        return Layer is null ? string.Empty : Layer.Name;
      }
    }
    #endregion
  }
}
