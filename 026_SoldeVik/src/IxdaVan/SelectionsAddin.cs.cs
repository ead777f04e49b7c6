/*
 * Static helpers for ArcMap layer selections. They find or repair a layer's
 * LayerSelectionsExtension, locate the application-wide SelectionsManagerExtension and list
 * feature layers in the focus map. They also build unique copy names and collect feature object
 * IDs, either by where clause or by ID list. FindLayerByName relies on GetFeatureLayers and
 * GetLayerSelectionsExtension, so searching for a layer can add or merge extensions on each layer
 * it visits.
 */
using System;
using System.Linq;
using SoldeVik.Utils.AL;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using BriteTra.Selections;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
    internal static class SelectionHelpers
    {
        /// <summary>
        /// Returns the layer's single LayerSelectionsExtension. The first one found is kept, and
        /// each query of any later one is copied into it by name, expression and UID before that
        /// duplicate is removed, so calling this can change the layer.
        /// </summary>
        public static LayerSelectionsExtension GetLayerSelectionsExtension(ILayer layer)
        {
            if (layer == null)
                throw new ArgumentNullException("layer");
            var extensions = (ILayerExtensions)layer;
            LayerSelectionsExtension singleLayerSelectionsExtension = null;

            for (var extensionIndex = 0; extensionIndex < extensions.ExtensionCount; extensionIndex++)
            {
                var selectionsExtension = extensions.Extension[extensionIndex] as LayerSelectionsExtension;
                
                // combine extensions if there's more than one (so that we can use this function to fix corrupt extensions)
                if (selectionsExtension != null)
                {
                    if (singleLayerSelectionsExtension == null)
                        singleLayerSelectionsExtension = selectionsExtension;
                    else
                    {
                        for (var iQuery = 0; iQuery < selectionsExtension.QueriesCount; iQuery++)
                        {
                            singleLayerSelectionsExtension.Add(selectionsExtension.get_Name(iQuery), selectionsExtension.get_Expression(iQuery), selectionsExtension.get_UID(iQuery));
                        }
                        extensions.RemoveExtension(extensionIndex);
                        // Removing an extension shifts later ones down by one, so the index steps
                        // back to revisit the slot; e.g. removing index 2 of 4 moves the old index
                        // 3 into slot 2.
                        extensionIndex--;
                    }
                }
            }

            // if no selections extension exists, add one
            if (singleLayerSelectionsExtension == null)
            {
                // A layer without the extension gets a new, empty one attached, so this method
                // never returns null.
                singleLayerSelectionsExtension = new LayerSelectionsExtension();
                extensions.AddExtension(singleLayerSelectionsExtension);
            }
            return singleLayerSelectionsExtension;
        }

        /// <summary>
        /// Looks the extension up by its class GUID; the result is null when it is not registered
        /// or not loaded, so callers must check it.
        /// </summary>
        public static SelectionsManagerExtension GetSelectionsManagerExtension()
        {
            UIDClass classId = new UIDClass();
            classId.Value = typeof(SelectionsManagerExtension).GUID.ToString();

            var sme = SoldeVik.Utils.AL.ArcGisUtils.Application.FindExtensionByCLSID(classId) as SelectionsManagerExtension;
            if (sme == null)
            {
                Logger.Info("No SelectionsManagerExtension found... Could this mean it hasn't loaded yet?");
            }
            return sme;
        }

        /// <summary>
        /// Returns the first feature layer whose selections extension has a LayerUID equal to the
        /// given string, or null when none matches.
        /// </summary>
        public static ILayer FindLayerByName(IMxDocument doc, string uIDAsString)
        {
            foreach (var featureLayer in GetFeatureLayers(doc))
            {
                var sExt = GetLayerSelectionsExtension(featureLayer);
                if (sExt != null && sExt.LayerUID == uIDAsString)
                    return (ILayer)featureLayer;
            }
            return null;
        }

        public static System.Collections.Generic.IEnumerable<IFeatureLayer> GetFeatureLayers(IMxDocument doc)
        {
            if (doc == null)
                throw new ArgumentNullException("doc");
            UID uid = new UIDClass();
            uid.Value = typeof(IFeatureLayer).GUID.ToString();
            // with recursion
            return doc.FocusMap.GetLayers(uid, true, HasFeatureClass).OfType<IFeatureLayer>();
        }

        public static System.Collections.ObjectModel.ObservableCollection<ActiveLayer> GetActiveLayers(IMxDocument doc)
        {
            if (doc == null)
                throw new ArgumentNullException("doc");
            UID uid = new UIDClass();
            uid.Value = typeof(IFeatureLayer).GUID.ToString();
            var fLayers = GetFeatureLayers(doc);

            // Each feature layer is wrapped in an ActiveLayer, and the lazy layer query is
            // enumerated once here into the collection.
            return new System.Collections.ObjectModel.ObservableCollection<ActiveLayer>(fLayers.Select(fl => new ActiveLayer(fl)));
        }

        public static bool HasFeatureClass(ILayer layer)
        {
            // The && order means FeatureClass is read only after both interface tests pass.
            if (layer is IFeatureSelection && layer is ILayerExtensions && ((IFeatureLayer)layer).FeatureClass != null)
                return true;

            return false;
        }

        /// <summary>
        /// Appends " (copy N)" with N counting up from 1 and returns the first candidate absent
        /// from otherNames, ignoring case; e.g. if "Roads (copy 1)" exists, "Roads (copy 2)" is
        /// returned. The bare name is never returned.
        /// </summary>
        public static string GenerateUniqueName(System.Collections.Generic.IEnumerable<string> otherNames, string name)
        {
            var sNameFormat = name + " (copy {0})";
            var i = 1;
            var sNameTestTrial = string.Format(sNameFormat, i);
            // The loop body only tests the candidate, and the iterator builds the next one, so the
            // loop ends only on a free name.
            for (; ; sNameTestTrial = string.Format(sNameFormat, ++i))
            {
                if (!otherNames.Any(t => string.Equals(t, sNameTestTrial, StringComparison.InvariantCultureIgnoreCase)))
                    break;
            }
            return sNameTestTrial;
        }

        /// <summary>
        /// A null feature class or a null or empty where clause yields an empty list, not every
        /// feature.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<int> GetObjectIdsWhere(this IFeatureClass featureClass, string whereClause)
        {
            System.Collections.Generic.List<int> oidList = new System.Collections.Generic.List<int>();
            if (featureClass == null)
                return oidList;

            IFeatureCursor featCursor = null;
            if (string.IsNullOrEmpty(whereClause))
                featCursor = null;
            else
                featCursor = featureClass.Search(new QueryFilterClass() { WhereClause = whereClause }, true);
            if (featCursor == null)
                return oidList;

            try
            {
                IFeature feat;
                while ((feat = featCursor.NextFeature()) != null)
                    oidList.Add(feat.OID);
            }
            finally
            {
                // The COM cursor is released even if iteration throws, freeing it promptly rather
                // than at garbage collection.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(featCursor);
            }
            return oidList;
        }

        public static System.Collections.Generic.IEnumerable<int> GetObjectIdsByIds(this IFeatureClass featureClass, System.Collections.Generic.IEnumerable<int> oids)
        {
            System.Collections.Generic.List<int> oidList = new System.Collections.Generic.List<int>();
            // GetFeatures takes the IDs as an array passed by ref, so the sequence is copied into
            // one first.
            int[] oidArray = oids.ToArray();
            if (featureClass == null)
                return oidList;
            
            // The geodatabase helper is created from its CLSID at run time and cast to
            // IGeoDatabaseBridge2, which provides GetFeatures.
            var helper = (IGeoDatabaseBridge2)System.Activator.CreateInstance(System.Type.GetTypeFromCLSID(typeof(GeoDatabaseHelperClass).GUID));
            IFeatureCursor featCursor = helper.GetFeatures(featureClass, ref oidArray, true);
            if (featCursor == null)
                return oidList;

            try
            {
                IFeature feat;
                while ((feat = featCursor.NextFeature()) != null)
                    oidList.Add(feat.OID);
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(featCursor);
            }
            return oidList;
        }
    }
}
