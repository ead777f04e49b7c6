/*
 * Copies an ArcGIS feature renderer and runs the copy through a handler list chosen by the
 * renderer's COM class ID. The copy is returned only if that list accepts it. The constructor
 * pairs each supported renderer class GUID with one of the handler arrays below. ConvertRenderer
 * reads the source's class ID, copies the source, finds the first matching pair and passes the
 * copy and the TableTransformationInfo to AllRulesPass. Unmatched classes, renderers without
 * IPersist, failed copies and rejected copies all give null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.EditorExt;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Common.Converters;

namespace IxdaVan
{
  internal sealed class RendererConverter
  {
    private readonly RendererConverter.RendererRule[] rendererRules;
    /// <summary>
    /// Each array is ordered: AllRulesPass runs its handlers on the copy in this order and stops at
    /// the first one that fails.
    /// </summary>
    private FeatureRendererBase[] biUniqueValueHandlers = new FeatureRendererBase[]
    {
      new BivariateRendererHandler(true)
    };
    private FeatureRendererBase[] chartHandlers = new FeatureRendererBase[]
    {
      new ChartRendererHandler(true),
      new PieChartRendererHandler(true),
      new RendererFieldsHandler(false),
      new DataExclusionHandler(false),
      new DataNormalizationHandler(false)
    };
    private FeatureRendererBase[] classBreaksHandlers = new FeatureRendererBase[]
    {
      new ClassBreaksRendererHandler(true),
      new DataExclusionHandler(false),
      new RotationRendererHandler(false)
    };
    private FeatureRendererBase[] dotDensityHandlers = new FeatureRendererBase[]
    {
      new RendererFieldsHandler(false),
      new DataExclusionHandler(false)
    };
    private FeatureRendererBase[] proportionalSymbolHandlers = new FeatureRendererBase[]
    {
      new ProportionalSymbolRendererHandler(true),
      new DataExclusionHandler(false),
      new RotationRendererHandler(false)
    };
    private FeatureRendererBase[] scaleDependentHandlers = new FeatureRendererBase[]
    {
      new ScaleDependentRendererHandler(false)
    };
    /// <summary>
    /// An empty list makes All return true, so a shared-edge renderer's copy is returned with no
    /// handler applied.
    /// </summary>
    private FeatureRendererBase[] sharedEdgeHandlers = new FeatureRendererBase[0];
    private FeatureRendererBase[] simpleHandlers = new FeatureRendererBase[]
    {
      new RotationRendererHandler(false),
      new TransparencyRendererHandler(false)
    };
    private FeatureRendererBase[] uniqueValueHandlers = new FeatureRendererBase[]
    {
      new UniqueValueRendererHandler(true),
      new RotationRendererHandler(false),
      new TransparencyRendererHandler(false)
    };

    public RendererConverter()
    {
      // Field initializers run before this constructor body, so every handler array referenced
      // here is already populated.
      this.rendererRules = new RendererConverter.RendererRule[]
      {
        new RendererConverter.RendererRule { RendererClassId = typeof (BiUniqueValueRendererClass).GUID, Rules = this.biUniqueValueHandlers },
        new RendererConverter.RendererRule { RendererClassId = typeof (ChartRenderer).GUID, Rules = this.chartHandlers },
        new RendererConverter.RendererRule { RendererClassId = typeof (ClassBreaksRendererClass).GUID, Rules = this.classBreaksHandlers },
        new RendererConverter.RendererRule { RendererClassId = typeof (DotDensityRendererClass).GUID, Rules = this.dotDensityHandlers },
        new RendererConverter.RendererRule { RendererClassId = typeof (ProportionalSymbolRendererClass).GUID, Rules = this.proportionalSymbolHandlers },
        new RendererConverter.RendererRule { RendererClassId = typeof (UniqueValueRendererClass).GUID, Rules = this.uniqueValueHandlers },
        new RendererConverter.RendererRule { RendererClassId = typeof (ScaleDependentRendererClass).GUID, Rules = this.scaleDependentHandlers },
        new RendererConverter.RendererRule { RendererClassId = typeof (SharedEdgeRendererClass).GUID, Rules = this.sharedEdgeHandlers },
        new RendererConverter.RendererRule { RendererClassId = typeof (SimpleRendererClass).GUID, Rules = this.simpleHandlers }
      };
    }

    /// <summary>
    /// Only the copy is passed to the handlers; the input renderer is read for its class ID and
    /// copied, never given to them.
    /// </summary>
    public IFeatureRenderer ConvertRenderer(IFeatureRenderer a, TableTransformationInfo b)
    {
      IPersist persist = a as IPersist;
      if (persist == null)
        return (IFeatureRenderer) null;
      Guid guid = Guid.Empty;
      IFeatureRenderer featureRenderer;
      try
      {
        persist.GetClassID(out guid);
        featureRenderer = ((IClone) a).Clone() as IFeatureRenderer;
      }
      catch
      {
        // If GetClassID threw, guid is still Guid.Empty, which matches no rule, so the copy made
        // here is discarded and null is returned. If only Clone threw, guid holds the real class
        // ID and the stream copy goes on to be checked.
        featureRenderer = ArcGisExtensions.CopyPersistStream((IPersistStream) a) as IFeatureRenderer;
      }
      if (featureRenderer == null)
        return (IFeatureRenderer) null;
      // Linear search: only the first entry whose GUID matches is used.
      for (int index = 0; index < this.rendererRules.Length; index++)
      {
        if (guid == this.rendererRules[index].RendererClassId)
          return this.AllRulesPass((IEnumerable<FeatureRendererBase>) this.rendererRules[index].Rules, featureRenderer, b) ? featureRenderer : (IFeatureRenderer) null;
      }
      return (IFeatureRenderer) null;
    }

    private bool AllRulesPass(IEnumerable<FeatureRendererBase> a, IFeatureRenderer b, TableTransformationInfo c)
    {
      // A handler passes when Apply returns true or it is not enabled. Apply is evaluated first,
      // so even disabled handlers act on the copy. For example, with class breaks, if an enabled
      // DataExclusionHandler fails, RotationRendererHandler never runs and ConvertRenderer returns
      // null.
      return a.All<FeatureRendererBase>((Func<FeatureRendererBase, bool>) (handler => handler.Apply(b, c) || !handler.IsEnabled));
    }

    /// <summary>
    /// Pairs one renderer class GUID with the handlers that must accept a copy of that class.
    /// </summary>
    private class RendererRule
    {
      private Guid rendererClassId;
      private FeatureRendererBase[] rules;

      public Guid RendererClassId
      {
        get
        {
          return this.rendererClassId;
        }
        set
        {
          this.rendererClassId = value;
        }
      }

      public FeatureRendererBase[] Rules
      {
        get
        {
          return this.rules;
        }
        set
        {
          this.rules = value;
        }
      }
    }
  }
}
