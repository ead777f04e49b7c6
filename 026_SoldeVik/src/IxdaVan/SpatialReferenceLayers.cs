/*
 * Checks whether the input feature layers can be used with a projected, non-geographic spatial
 * reference taken from the chosen source, and returns a message paired with the layers to use. A
 * null message means go on with the input layers unchanged. A message with null layers means stop.
 * A message together with a list reports the skipped layers and still passes the projected ones
 * on. When addGeodesicColumn is true, the Active and FeatureClass checks are bypassed, but the
 * Default check still runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools.Properties;

namespace IxdaVan
{
  internal static class SpatialReferenceLayers
  {
    internal static Tuple<string, IEnumerable<IFeatureLayer>> ResolveSpatialReferenceLayers(
      IEnumerable<IFeatureLayer> featureLayers,
      bool addGeodesicColumn,
      SpatialReferenceSource spatSource,
      IXtSpatialReference spatRef)
    {
      switch (spatSource)
      {
        case SpatialReferenceSource.Active:
          if (addGeodesicColumn)
            break;
          // The reference is read from the focus map of the current document, and a missing
          // document or map leaves it null. A null, unknown or geographic map reference yields an
          // error message with no layers.
          IMxDocument document = ArcGisUtils.Application.Document as IMxDocument;
          IMap map = document != null ? document.FocusMap : null;
          ISpatialReference mapSpatialReference = map != null ? map.SpatialReference : null;
          if (mapSpatialReference.IsNullOrUnknown() || mapSpatialReference.IsGeographic())
            return Tuple.Create(Resources.ResourceString14, (IEnumerable<IFeatureLayer>) null);
          break;
        case SpatialReferenceSource.FeatureClass:
          if (addGeodesicColumn)
            break;
          // filter out the layers which are not projected
          List<string> skippedFeatureLayers = new List<string>();
          List<IFeatureLayer> newFeatureLayers = new List<IFeatureLayer>();
          // Each layer is read through IGeoDataset. A layer whose reference is null, unknown or
          // geographic is dropped, and its name is recorded.
          foreach (IFeatureLayer featureLayer in featureLayers)
          {
            ISpatialReference sr = ((IGeoDataset) featureLayer).SpatialReference;
            if (!sr.IsNullOrUnknown() && !sr.IsGeographic())
              newFeatureLayers.Add(featureLayer);
            else
              skippedFeatureLayers.Add(featureLayer.Name);
          }
          if (skippedFeatureLayers.Count > 0)
          {
            // The header message comes first, followed by one name per line, so skipped layers "A"
            // and "B" give the header, A and B on three lines.
            skippedFeatureLayers.Insert(0, Resources.ResourceString13);
            return Tuple.Create(string.Join(Environment.NewLine, skippedFeatureLayers), (IEnumerable<IFeatureLayer>) newFeatureLayers);
          }
          break;
        case SpatialReferenceSource.Default:
          string msg = null;
          // The reference comes from the supplied spatRef's underlying object. A missing one gets
          // one message, and an unknown or geographic one gets another.
          ISpatialReference initialSpatialReference = spatRef == null ? null : (ISpatialReference) spatRef.OriginalObject;
          if (initialSpatialReference == null)
            msg = Resources.ResourceString11;
          else if (initialSpatialReference.IsNullOrUnknown() ||
                   initialSpatialReference.IsGeographic())
            msg = Resources.ResourceString12;
          if (msg != null)
            return Tuple.Create(msg, (IEnumerable<IFeatureLayer>) null);
          break;
      }
      // This is reached when no check fails, including a FeatureClass pass that skipped nothing.
      return Tuple.Create<string, IEnumerable<IFeatureLayer>>(null, featureLayers);
    }
  }
}
