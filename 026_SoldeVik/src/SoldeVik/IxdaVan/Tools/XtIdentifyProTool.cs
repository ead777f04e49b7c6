using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Document;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.IdentifyPro;

using XUtils = SoldeVik.Utils;
using XCommon = SoldeVik.Common;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// Represents the IxdaVan Identify tool.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, RegistryKey = "IdentifyPro", IsHidden = true)]
    public sealed class XtIdentifyProTool : XtBaseSimpleTool, global::IxdaVan.ILayerSelector
    {
        private readonly IXtDocument _document;
        private static readonly IEqualityComparer<IXtLayer> _layerComparer = new global::IxdaVan.LayerReferenceComparer();


        /// <summary>
        /// Initializes a new instance of the <see cref="XtIdentifyProTool"/> class.
        /// </summary>
        public XtIdentifyProTool() : base("CDBF94B4-314E-40B2-AE6F-9D32D06C1894")
        {
            _document = XtAoFactory.Instance.GetXtDocument();
        }

        #region Custom Properties

        [XtCustomizableProperty(LayoutDirection.LeftToRight)]
        public LayoutDirection LayoutDirection { get; set; }

        [XtCustomizableProperty(true)]
        public bool UseDisplayExpression { get; set; }

        [XtCustomizableProperty(false)]
        public bool SortAscending { get; set; }

        [XtCustomizableProperty(false)]
        public bool SortLayers { get; set; }

        [XtCustomizableProperty(false)]
        public bool SortFeatures { get; set; }

        [XtCustomizableProperty(false)]
        public bool HideEmptySections { get; set; }

        [XtCustomizableProperty(true)]
        public bool HideLocation { get; set; }

        #endregion

        #region IdentifyPro Backend

        private static IGeoDatabaseBridge2 _geodatabaseBridge;
        private static IGeoDatabaseBridge2 GeodatabaseBridge
        {
            get
            {
                if (_geodatabaseBridge == null)
                {
                    _geodatabaseBridge = (IGeoDatabaseBridge2)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(GeoDatabaseHelperClass).GUID));
                }

                return _geodatabaseBridge;
            }
        }
        private static IAoInitialize _aoInit;
        private static int _licCode;

        /// <summary>
        /// Gets all appropriate (valid and non-composite) layers from the specified layer set based upon the specified identify type and optional custom selection.
        /// </summary>
        /// <param name="identifyType">The identify type.</param>
        /// <param name="customSelection">The custom selection (used only if the identify type is <c>Custom</c>).</param>
        /// <returns>Gets all appropriate (valid and non-composite) layers from the specified layer set based upon the specified identify type and optional custom selection.</returns>
        public IXtLayer[] GetLayers(IdentifyType identifyType, IEnumerable<IXtLayer> customSelection = null)
        {
            IXtMap map = _document.FocusMap;
            IEnumerable<IXtLayer> identifyLayers;
            switch (identifyType)
            {
                case IdentifyType.Top:
                    identifyLayers = map.GetVisibleLayers();
                    break;
                case IdentifyType.All:
                    identifyLayers = map.FlattenLayers();
                    break;
                case IdentifyType.Visible:
                    identifyLayers = map.GetVisibleLayers();
                    break;
                case IdentifyType.Selected:
                    IEnumerable<IXtLayer> allLayers = map.FlattenLayers();
                    IEnumerable<IXtLayer> selectedLayers = _document.FlattenSelectedLayers(true);
                    identifyLayers = allLayers.Where(a => selectedLayers.Contains(a, _layerComparer));
                    break;
                case IdentifyType.Custom:
                    identifyLayers = customSelection;
                    break;
                default:
                    identifyLayers = null;
                    break;
            }

            return identifyLayers != null ? identifyLayers.Where(IsAppropriate).ToArray() : null;
        }

        /// <summary>
        /// Determines whether or not the specified <c>IXtLayer</c> is appropriate for identify operations.
        /// </summary>
        /// <param name="layer">The layer to assess.</param>
        /// <returns><c>true</c> if the layer should be used for identify operations, otherwise <c>false</c>.</returns>
        public bool IsAppropriate(IXtLayer layer)
        {
            if (!layer.Valid)
                return false;

            if (!(layer.OriginalObject is IIdentify))
                return false;

            if (layer.OriginalObject is ICadastralFabricLayer)
                return false;

            if (layer.OriginalObject is IBasemapLayer || layer.OriginalObject is IBasemapSubLayer)
                return false;

            if (layer is IXtGroupLayer)
                return false;

            XtGeoLayer geoLayer = layer as XtGeoLayer;
            return (!(layer is XtGeoLayer) || !geoLayer.IsMosaicLayer);
        }

        /// <summary>
        /// Identifies the specified features.
        /// </summary>
        /// <param name="map">The map to be passed to each geometry layer in order to have it's identify function called.</param>
        /// <param name="layers">The layers to identify.</param>
        /// <param name="geometry">The geometry of interest.</param>
        /// <param name="useSelection">if set to <c>true</c> use selection.</param>
        /// <param name="identifyFirst">if set to <c>true</c> identify the first returned feature only.</param>
        /// <param name="errors">Any errors generated during the identify process.</param>
        /// <returns>All identified features.</returns>
        public static IList<IXtIdentifyObject> Identify(IMap map, IEnumerable<IXtLayer> layers, IGeometry geometry, bool useSelection, bool identifyFirst, out string errors)
        {
            #region License Check
            if (XCommon.Licensing.License.TimeLimitedLicense.Lic.NeedHostID)
            {
                if (XCommon.Licensing.License.TimeLimitedLicense.Lic.HostID == null)
                    throw new NullReferenceException();
                if (XCommon.Licensing.License.TimeLimitedLicense.Lic.HostID.Value != global::IxdaVan.MachineIdentity.MachineCode)
                    throw new NullReferenceException();
            }

            switch (XCommon.Licensing.License.TimeLimitedLicense.Lic.UsageType)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                    DateTime prodBuilt = XCommon.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime();
                    DateTime from = DateTime.MinValue;
                    DateTime to = DateTime.MaxValue;
                    if (from < prodBuilt)
                    {
                        from = prodBuilt;
                    }
                    if (XCommon.Licensing.License.TimeLimitedLicense.Lic.CreationDate != null && from < XCommon.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value)
                    {
                        from = XCommon.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value;
                    }
                    if (XCommon.Licensing.License.TimeLimitedLicense.Lic.ActivationDate != null)
                    {
                        if (from < XCommon.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value)
                        {
                            from = XCommon.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value;
                        }

                        if (XCommon.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit != null
                            && XCommon.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0
                            && to > XCommon.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(XCommon.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value))
                        {
                            to = XCommon.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(XCommon.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                        }
                    }
                    if (XCommon.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate != null
                        && XCommon.Licensing.License.TimeLimitedLicense.Lic.UseExpirationDate
                        && to > XCommon.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value)
                    {
                        to = XCommon.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                    }
                    if (XCommon.Licensing.License.TimeLimitedLicense.Lic.DayLimit != null
                        && XCommon.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value > 0
                        && to > prodBuilt.AddDays(XCommon.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value))
                    {
                        to = prodBuilt.AddDays(XCommon.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value);
                    }

                    var oneDay = new TimeSpan(1, 0, 0, 0);
                    DateTime now = DateTime.Now;
                    DateTime nowUtc = now.ToUniversalTime();
                    if (from > nowUtc + oneDay || nowUtc > to)
                    {
                        throw new MemberAccessException();
                    }

                    if (XCommon.Licensing.License.TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.None)
                        throw new global::IxdaVan.NotSupportedFault169();
                    break;
                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    if (XCommon.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType == null)
                        throw new InvalidOperationException();

                    TimeSpan leftTime2 = XCommon.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;
                    if (XCommon.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType != null)
                        leftTime2 = leftTime2.Add(XCommon.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value);
                    if (leftTime2.TotalSeconds <= 0)
                        throw new InvalidOperationException();
                    break;
                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    throw new global::IxdaVan.OutOfMemoryFault170();
                default:
                    throw new NullReferenceException();
            }
            #endregion

            errors = string.Empty;
            var sb = new StringBuilder();

            var objects = new List<IIdentifyObj>();
            foreach (var layer in layers)
            {
                try
                {
                    IIdentifyObj[] identifyObjs = Identify(layer, geometry);
                    objects.AddRange(identifyObjs);

                    if (identifyFirst && objects.Count > 0)
                        break;
                }
                catch (COMException comEx)
                {
                    string label = IdentifyProResources.LocalizedText53 + Environment.NewLine + "Layer: " + layer.Name;

                    // -2147220975 (0x80041391) means corrupt shapefile
                    string details = (comEx.ErrorCode == -2147220975) ? IdentifyProResources.LocalizedText21 : IdentifyProResources.LocalizedText20;

                    Logger.Error(label, comEx);
                    sb.AppendLine(label + Environment.NewLine + details);

                    continue;
                }
            }

            var results = new List<IXtIdentifyObject>();
            foreach (IIdentifyObj obj in objects)
            {
                IXtIdentifyObject content = null;

                try
                {
                    if (obj is IFeatureIdentifyObj)
                        content = new XtFeatureIdentifyObject(obj, map);
                    else if (obj is IRasterIdentifyObj)
                        content = new XtRasterIdentifyObject(obj);
                    else if (obj is ITinIdentifyObj)
                        content = new XtTinIdentifyObject(obj);
                }
                catch (Exception ex)
                {
                    Logger.Error("Failed to identify features for: " + obj.Name, ex);
                }

                if (content != null)
                {
                    if (useSelection && !content.IsSelected)
                        continue;

                    results.Add(content);
                }
            }

            errors = sb.ToString();

            return results;
        }

        /// <summary>
        /// Identifies the specified layer.
        /// </summary>
        /// <param name="layer">The layer to identify.</param>
        /// <param name="geometry">The geometry of interest.</param>
        /// <returns>An array containing all of the features identified for the specified layer.</returns>
        private static IIdentifyObj[] Identify(IXtLayer layer, IGeometry geometry)
        {
            var originalObj = layer.OriginalObject as ILayer;
            if (originalObj == null)
                return new IIdentifyObj[0];

            if (originalObj is ITinLayer)
            {
                IIdentifyObj[] result;
                try
                {
                    result = Identify(originalObj, geometry);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Failed to execute identify operation.");
                    result = new IIdentifyObj[0];
                }
                return result;
            }
            else
                return Identify(originalObj, geometry);
        }

        /// <summary>
        /// Identifies features on the specified layer.
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <param name="geometry">The geometry.</param>
        /// <returns>
        /// An array containing all of the features identified for the specified layer.
        /// </returns>
        private static IIdentifyObj[] Identify(ILayer layer, IGeometry geometry)
        {
            IArray objects = null;
            try
            {
                var identifyLayer = layer as IIdentify;
                if (identifyLayer != null)
                    objects = identifyLayer.Identify(geometry);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failed to identify layer '" + layer.Name + "' with exception.");
            }

            if (objects == null || objects.Count == 0)
                return new IIdentifyObj[0];

            if ((objects.get_Element(0) as IRowIdentifyObject) == null || !(objects.get_Element(0) as IRowIdentifyObject).Row.HasOID)
                // Can't dedupe, go ahead with as-is behavior.
                return objects.AsEnumerable().OfType<IIdentifyObj>().ToArray();

            var hashSet = new HashSet<int>();
            var results = new List<IIdentifyObj>();
            foreach (IRowIdentifyObject obj in objects.AsEnumerable().OfType<IRowIdentifyObject>())
            {
                int oid = obj.Row.OID;
                if (hashSet.Contains(oid)) // Ignore duplicates.
                    continue;

                hashSet.Add(oid);
                results.Add((IIdentifyObj)obj);
            }
            return results.ToArray();
        }

        /// <summary>
        /// Filters the specified TOC item.
        /// </summary>
        /// <param name="tocItem">The TOC item.</param>
        /// <returns><c>true</c> if the TOC item is appropriate for inclusion in an Identify operation, otherwise <c>false</c>.</returns>
        public static bool FilterLayer(IXtTocItem tocItem)
        {
            if (tocItem == null)
                return false;

            if (!tocItem.Valid)
                return false;

            if (tocItem is IXtStandaloneTable)
                return false;

            var layer = tocItem as IXtLayer;
            var originalObj = tocItem is IXtLayer ? layer.OriginalObject : null;
            if (originalObj is IBasemapLayer)
                return false;

            return !tocItem.HasSubItems || tocItem.SubItems.Any(FilterLayer);
        }

        /// <summary>
        /// Gets the specified TOC item information.
        /// </summary>
        /// <param name="tocItem">The TOC item.</param>
        /// <returns>The information of the TOC item instance.</returns>
        public static IDictionary<string, string> GetTocItemInfo(IXtTocItem tocItem)
        {
            var ret = new Dictionary<string, string>();

            try
            {
                var layer = tocItem as IXtLayer;
                object originalObj = tocItem is IXtLayer ? layer.OriginalObject : null;
                if (originalObj == null)
                    originalObj = (tocItem is IXtStandaloneTable) ? ((IXtStandaloneTable)tocItem).OriginalObject : null;
                if (originalObj != null)
                {
                    ret = new DatasetInfoHelper(originalObj)
                        .Info
                        .ToDictionary(x => x.Item1, x => x.Item2);
                }
            }
            catch
            {
            }

            return ret;
        }

        /// <summary>
        /// Checks whether or not the specified TOC item has attributes.
        /// </summary>
        /// <param name="tocItem">The TOC item.</param>
        /// <returns><c>true</c> if the TOC item has attributes, otherwise <c>false</c>.</returns>
        public static bool HasAttributes(IXtTocItem tocItem)
        {
            var layer = tocItem as IXtLayer;
            if (layer != null)
                return ((ILayer)layer.OriginalObject).HasAttributes();

            var table = tocItem as IXtStandaloneTable;
            return (table != null && ((IStandaloneTable)table.OriginalObject).HasAttributes());
        }

        /// <summary>
        /// Zooms to the specified freshly identified features.
        /// </summary>
        /// <param name="objects">The objects to zoom to.</param>
        /// <param name="doc">The document.</param>
        /// <exception cref="System.ArgumentNullException">
        /// When the extent could not be obtained from the identify objects or when the active view could not be obtained.
        /// </exception>
        public static void ZoomTo(IEnumerable<IXtIdentifyObject> objects, IXtDocument doc)
        {
            if (objects == null)
                throw new ArgumentNullException("objects");

            IMxDocument mxDoc = (doc != null ? doc.OriginalObject : null) as IMxDocument;
            if (mxDoc == null || mxDoc.ActiveView == null)
                throw new ArgumentNullException("mxDoc");

            IEnvelope extent = CalculateExtent(objects);
            if (extent.IsNullOrEmpty())
                return;

            mxDoc.ActiveView.ZoomTo(extent, true);
        }

        /// <summary>
        /// Zooms to the full extent of the focus map.
        /// </summary>
        /// <param name="doc">The document.</param>
        /// <exception cref="System.ArgumentNullException">
        /// When the active view could not be obtained.
        /// </exception>
        public static void ZoomToFullExtent(IXtDocument doc)
        {
            var mxDoc = (doc != null ? doc.OriginalObject : null) as IMxDocument;
            if (mxDoc == null || mxDoc.ActiveView == null)
                throw new ArgumentNullException("mxDoc");

            IEnvelope extent = mxDoc.ActiveView.FullExtent;
            if (extent.IsNullOrEmpty())
                return;

            if (extent != null)
                mxDoc.ActiveView.ZoomTo(extent, false);
        }

        /// <summary>
        /// Pans the active view to the focus of the specified freshly identified features.
        /// </summary>
        /// <param name="objects">The objects to pan to.</param>
        /// <param name="doc">The document.</param>
        /// <exception cref="System.ArgumentNullException">
        /// When the extent could not be obtained from the identify objects or when the active view could not be obtained.
        /// </exception>
        public static void PanTo(IEnumerable<IXtIdentifyObject> objects, IXtDocument doc)
        {
            if (objects == null)
                throw new ArgumentNullException("objects");

            IMxDocument mxDoc = (doc != null ? doc.OriginalObject : null) as IMxDocument;
            if (mxDoc == null || mxDoc.ActiveView == null)
                throw new ArgumentNullException("mxDoc");

            IEnvelope extent = CalculateExtent(objects);
            if (extent.IsNullOrEmpty())
                return;

            mxDoc.ActiveView.PanTo(extent);
        }

        /// <summary>
        /// Selects the specified freshly identified features.
        /// </summary>
        /// <param name="objects">The objects.</param>
        /// <param name="doc">The document.</param>
        /// <exception cref="System.ArgumentNullException">
        /// When the active view could not be obtained.
        /// </exception>
        public static void Select(IEnumerable<IXtIdentifyObject> objects, IXtDocument doc)
        {
            Select(objects, doc, true);
        }

        /// <summary>
        /// Un-Selects the specified freshly identified features.
        /// </summary>
        /// <param name="objects">The objects.</param>
        /// <param name="doc">The document.</param>
        /// <exception cref="System.ArgumentNullException">
        /// When the active view could not be obtained.
        /// </exception>
        public static void Unselect(IEnumerable<IXtIdentifyObject> objects, IXtDocument doc)
        {
            Select(objects, doc, false);
        }

        /// <summary>
        /// Tries to delete the specified freshly identified features.
        /// </summary>
        /// <param name="objects">The objects.</param>
        /// <param name="doc">The document.</param>
        /// <returns>A list of objects that were successfully deleted.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// When the active view could not be obtained.
        /// </exception>
        public static IReadOnlyList<IXtIdentifyObject> TryToDeleteObjects(IEnumerable<IXtIdentifyObject> objects, IXtDocument doc)
        {
            if (objects == null)
                throw new ArgumentNullException("objects");

            IMxDocument mxDoc = (doc != null ? doc.OriginalObject : null) as IMxDocument;
            if (mxDoc == null || mxDoc.ActiveView == null)
                throw new ArgumentNullException("mxDoc");

            var exceptions = new List<string>();
            var deletedObjects = new List<IXtIdentifyObject>();

            foreach (IXtIdentifyObject obj in objects)
            {
                if (!obj.Deleteable)
                    continue;

                string error;
                if (obj.Delete(out error))
                    deletedObjects.Add(obj);
                else if (!string.IsNullOrWhiteSpace(error))
                    exceptions.Add(error);
            }

            mxDoc.ActiveView.Refresh();

            return deletedObjects;
        }

        /// <summary>
        /// Creates a bookmark for the specified freshly identified features.
        /// </summary>
        /// <param name="name">The name of the bookmark.</param>
        /// <param name="objects">The objects.</param>
        /// <param name="doc">The document.</param>
        /// <exception cref="System.ArgumentNullException">
        /// When the extent could not be obtained from the identify objects or when the active view could not be obtained.
        /// </exception>
        public static void CreateBookmark(string name, IEnumerable<IXtIdentifyObject> objects, IXtDocument doc)
        {
            if (objects == null)
                throw new ArgumentNullException("objects");

            IMxDocument mxDoc = (doc != null ? doc.OriginalObject : null) as IMxDocument;
            if (mxDoc == null || mxDoc.ActiveView == null)
                throw new ArgumentNullException("mxDoc");

            IEnvelope extent = CalculateExtent(objects);
            if (extent.IsNullOrEmpty())
                return;

            mxDoc.ActiveView.CreateBookmark(name, extent);
        }

        /// <summary>Checks whether or not Attachment Editing is available with the current ArcObjects initialization.</summary>
        public static bool IsAttachmentEditingAvailable()
        {
            if (_aoInit == null)
            {
                _aoInit = new AoInitializeClass();
                _licCode = (int)_aoInit.InitializedProduct();
            }

            if (_licCode == (int)esriLicenseProductCode.esriLicenseProductCodeStandard)
                return true;
            return _licCode == (int)esriLicenseProductCode.esriLicenseProductCodeAdvanced;
        }

        /// <summary>
        /// Refreshes for the specified object.
        /// </summary>
        /// <param name="doc">The document.</param>
        /// <param name="obj">The object.</param>
        /// <exception cref="System.ArgumentNullException">
        /// When the active view could not be obtained.
        /// </exception>
        public static void Refresh(IXtDocument doc, IXtIdentifyObject obj)
        {
            IMxDocument mxDoc = (doc != null ? doc.OriginalObject : null) as IMxDocument;
            if (mxDoc == null || mxDoc.ActiveView == null)
                throw new ArgumentNullException("mxDoc");

            mxDoc.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, obj.ParentTocItemTag, null);
            mxDoc.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeography, obj.ParentTocItemTag, null);
        }

        /// <summary>
        /// Calculates the extent of the specified objects.
        /// </summary>
        /// <param name="objects">The objects.</param>
        /// <returns>The extent of the specified objects.</returns>
        private static IEnvelope CalculateExtent(IEnumerable<IXtIdentifyObject> objects)
        {
            IEnvelope extent = null;
            foreach (ISpatialObject obj in objects.OfType<ISpatialObject>())
            {
                IEnvelope envelope = obj.Geometry.Envelope;
                if (envelope == null)
                    continue;

                if (extent == null)
                    extent = envelope;
                else
                    extent.Union(envelope);
            }

            return extent;
        }

        /// <summary>
        /// Selects or unselects the specified objects.
        /// </summary>
        /// <param name="objects">The objects.</param>
        /// <param name="doc">The document.</param>
        /// <param name="select">if set to <c>true</c> select, otherwise unselect.</param>
        /// <exception cref="System.ArgumentNullException">
        /// When the active view could not be obtained.
        /// </exception>
        private static void Select(IEnumerable<IXtIdentifyObject> objects, IXtDocument doc, bool select)
        {
            if (objects == null || objects.Count() <= 0)
                return;

            var mxDoc = (doc != null ? doc.OriginalObject : null) as IMxDocument;
            if (mxDoc == null || mxDoc.ActiveView == null)
                throw new ArgumentNullException("mxDoc");

            var featureLayerIdsMap = new Dictionary<IFeatureSelection, List<int>>();
            var tableIdsMap = new Dictionary<ITableSelection, List<int>>();

            foreach (XtRowIdentifyObject obj in objects.OfType<XtRowIdentifyObject>())
            {
                var layer = obj.ParentTocItemTag as ILayer;
                IFeatureSelection featureSelection = layer as IFeatureSelection;
                if (featureSelection != null)
                {
                    if (!featureLayerIdsMap.ContainsKey(featureSelection))
                        featureLayerIdsMap.Add(featureSelection, new List<int>());

                    featureLayerIdsMap[featureSelection].Add(obj.OID);
                }
                else
                {
                    var table = obj.ParentTocItemTag as IStandaloneTable;
                    ITableSelection tableSelection = table as ITableSelection;
                    if (tableSelection != null)
                    {
                        if (!tableIdsMap.ContainsKey(tableSelection))
                            tableIdsMap.Add(tableSelection, new List<int>());

                        tableIdsMap[tableSelection].Add(obj.OID);
                    }
                }
            }

            foreach (var map in featureLayerIdsMap)
            {
                IFeatureSelection featureSelection = map.Key;
                mxDoc.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, featureSelection, null);
                int[] ids = map.Value.ToArray();
                if (select)
                    GeodatabaseBridge.AddList(featureSelection.SelectionSet, ref ids);
                else
                    GeodatabaseBridge.RemoveList(featureSelection.SelectionSet, ref ids);

                featureSelection.SelectionChanged();
                mxDoc.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, featureSelection, null);
            }

            foreach (var map in tableIdsMap)
            {
                ITableSelection tableSelection = map.Key;
                int[] ids = map.Value.ToArray();
                if (select)
                    GeodatabaseBridge.AddList(tableSelection.SelectionSet, ref ids);
                else
                    GeodatabaseBridge.RemoveList(tableSelection.SelectionSet, ref ids);

                tableSelection.SelectionChanged();
            }

            var selectionEvents = mxDoc.ActiveView as ISelectionEvents;
            if (selectionEvents == null)
                return;

            selectionEvents.SelectionChanged();
        }

        #endregion
    }
}
