/*
 * Turns geoprocessing values into ArcObjects layers, datasets, feature classes and tables, and
 * answers small questions about messages and selections. The layer getters first look for a map
 * layer whose name matches the value's text. If none is found, they open the data from that text,
 * then fall back to decoding the value itself. Every lookup failure is swallowed and turned into a
 * null result, so callers test for null rather than catch. All methods share one static GP
 * utilities object and one DE utilities object, and keep no other state.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using System;

namespace SoldeVik.Geoprocessing.Base
{
    internal static class GPValueHelper
    {
        /// <summary>
        /// Resolves a raster value in three steps. It first looks for a matching map layer, then
        /// opens the text as a raster dataset, then decodes the value as a raster layer. A dataset
        /// found by either of the last two steps is wrapped in a new raster layer. It returns null
        /// for an empty value or when every step fails, and throws only when the value itself is
        /// null.
        /// </summary>
        public static IRasterLayer GetRasterLayer(IGPValue value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            if (value.IsEmpty())
                return null;

            string path = value.GetAsText();

            IRasterLayer layer;
            IRasterDataset raster = null;

            // A layer already in the map is returned as it is, so its existing settings are kept.
            if ((layer = GpUtilities.FindMapLayer(path) as IRasterLayer) != null)
                return layer;

            try
            {
                raster = GpUtilities.OpenRasterDatasetFromString(path);
            }
            catch
            {
                try
                {
                    // This fallback is reached only when opening from text throws, and it fills
                    // the dataset through the ref argument.
                    GpUtilities.DecodeRasterLayer(value, ref raster);
                }
                catch
                {
                    raster = null;
                }
            }

            if (raster == null)
                return null;

            layer = new RasterLayerClass();
            layer.CreateFromDataset(raster);
            return layer;
        }

        /// <summary>
        /// Works like GetRasterLayer but for feature data. The feature class found is set on a new
        /// feature layer.
        /// </summary>
        public static IFeatureLayer GetFeatureLayer(IGPValue value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            if (value.IsEmpty())
                return null;

            string path = value.GetAsText();

            IFeatureLayer layer;
            IFeatureClass featureClass;

            if ((layer = GpUtilities.FindMapLayer(path) as IFeatureLayer) != null)
                return layer;

            try
            {
                featureClass = GpUtilities.OpenFeatureClassFromString(path);
            }
            catch
            {
                try
                {
                    IQueryFilter queryFilter;
                    // The query filter that comes back from decoding is not used, so any
                    // definition it carries is not applied to the new layer.
                    GpUtilities.DecodeFeatureLayer(value, out featureClass, out queryFilter);
                }
                catch
                {
                    featureClass = null;
                }
            }

            if (featureClass == null)
                return null;

            return (IFeatureLayer)new FeatureLayerClass { FeatureClass = featureClass };
        }

        /// <summary>
        /// Unlike GetRasterLayer, this does not check whether the value is empty and does not look
        /// in the map. It goes straight to opening from text, then decoding, and returns null if
        /// both fail.
        /// </summary>
        public static IRasterDataset GetRasterDataset(IGPValue value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            IRasterDataset raster = null;

            try
            {
                raster = GpUtilities.OpenRasterDatasetFromString(value.GetAsText());
            }
            catch
            {
                try
                {
                    GpUtilities.DecodeRasterLayer(value, ref raster);
                }
                catch
                {
                    raster = null;
                }
            }

            return raster;
        }

        /// <summary>
        /// This is the feature class counterpart of GetRasterDataset, with the same order of
        /// attempts and the same null result when both fail.
        /// </summary>
        public static IFeatureClass GetFeatureClass(IGPValue value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            IFeatureClass featureClass;

            try
            {
                featureClass = GpUtilities.OpenFeatureClassFromString(value.GetAsText());
            }
            catch
            {
                try
                {
                    IQueryFilter queryFilter;
                    GpUtilities.DecodeFeatureLayer(value, out featureClass, out queryFilter);
                }
                catch
                {
                    featureClass = null;
                }
            }

            return featureClass;
        }

        /// <summary>
        /// Does nothing unless the element is also an IGPValue. It deletes the data through the GP
        /// utilities and then the DE utilities, each only if that utility reports that the data
        /// exists. Any failure is rethrown with a resource-formatted message that includes the
        /// value's text, and the original exception is kept as the inner one.
        /// </summary>
        public static void Delete(IDataElement element)
        {
            IGPValue gpValue = element as IGPValue;
            if (gpValue == null)
                return;

            try
            {
                if (GpUtilities.Exists(gpValue))
                    GpUtilities.Delete(gpValue);
                if (DeUtilities.Exists(gpValue))
                    DeUtilities.Delete(gpValue);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(Properties.Resources.re, gpValue.GetAsText()), ex);
            }
        }

        /// <summary>
        /// The index must lie in the range 0 to Count - 1, otherwise the method throws. A message
        /// slot that returns null counts as not an error.
        /// </summary>
        public static bool IsError(IGPMessages messages, int index)
        {
            if (messages == null)
                throw new ArgumentNullException(a.j.jt(8470));
            if (index >= messages.Count || index < 0)
                throw new ArgumentOutOfRangeException(a.j.jt(8493));

            IGPMessage message = messages.GetMessage(index);
            if (message != null && message.IsError())
                return true;

            return false;
        }

        /// <summary>
        /// Uses the same null and range checks as IsError. A null message counts as not a warning.
        /// </summary>
        public static bool IsWarning(IGPMessages messages, int index)
        {
            if (messages == null)
                throw new ArgumentNullException(a.j.jt(8470));
            if (index >= messages.Count || index < 0)
                throw new ArgumentOutOfRangeException(a.j.jt(8493));

            IGPMessage message = messages.GetMessage(index);
            if (message != null && message.IsWarning())
                return true;

            return false;
        }

        /// <summary>
        /// Tries three sources in turn: the display table, then the attribute table, then the
        /// feature class cast to ITable. A null layer, or a layer that offers none of these, gives
        /// null.
        /// </summary>
        public static ITable GetTable(ILayer layer)
        {
            IDisplayTable displayTable;
            IAttributeTable attributeTable;

            if ((displayTable = layer as IDisplayTable) != null)
                return displayTable.DisplayTable;
            if ((attributeTable = layer as IAttributeTable) != null)
                return attributeTable.AttributeTable;

            IFeatureLayer featureLayer = layer as IFeatureLayer;
            if (featureLayer != null)
                return featureLayer.FeatureClass as ITable;

            return null;
        }

        /// <summary>
        /// When the object is also an IDisplayTable, its display selection set is used instead of
        /// the plain selection set. A null argument or a null set gives false.
        /// </summary>
        public static bool HasSelection(ITableSelection selection)
        {
            ISelectionSet selectionSet = null;
            IDisplayTable displayTable;

            if ((displayTable = selection as IDisplayTable) != null)
                selectionSet = displayTable.DisplaySelectionSet;
            else if (selection != null)
                selectionSet = selection.SelectionSet;

            if (selectionSet != null)
                return selectionSet.Count > 0;

            return false;
        }

        /// <summary>
        /// Both utility objects are created once and shared by every call on this class.
        /// </summary>
        private static readonly GPUtilitiesClass GpUtilities = new GPUtilitiesClass();
        private static readonly DEUtilitiesClass DeUtilities = new DEUtilitiesClass();
    }
}
