/*
 * Builds an ArcMap multi-item menu that lists the legend classes of the feature layer in the
 * document's context item and, when one is clicked, selects the features drawn with that class.
 * Popup flattens every legend group's classes into the items list, with the parallel lookup list
 * holding each entry's group and class indices. ItemClick uses those fields, so Popup must have
 * filled them for the current layer first. ItemClick scans the layer's features under a progress
 * dialog, applies the matches according to the selection environment's combination method, marks
 * the document dirty and records the matched IDs as a new named entry in the selections manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Display;
using SoldeVik;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.SelectionsManager;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel;
using IxdaVan;
using BriteTra;
using BriteTra.Resources;
using BriteTra.Selections;
using SoldeVik.Common.Converters;
using SoldeVik.Common.Licensing;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [Guid("EE773EB4-DA7A-4257-877E-96798F8E4D81")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.SelectBySymbolMultiItem")]
    [ComVisible(true)]
    public sealed class SelectBySymbolMultiItem : SoldeVikBaseMultiItem
    {
        /// <summary>
        /// Statistics key: each click increments its click count, and the finally block in
        /// ItemClick releases it whatever the outcome.
        /// </summary>
        private const String SelectOneSourceStatistisPropertyName = "SoldeVik_SelectBySymbolMultiItem"; //statistics property name
        private SelectionsManagerExtension selectionsManager;
        /// <summary>
        /// Parallel to items: entry n holds the legend group index and class index of items[n], so
        /// a flat menu index can be mapped back to the layer's legend.
        /// </summary>
        private IList<KeyValuePair<int, int>> lookup;
        private IUniqueValueRenderer uniqueValueRenderer;
        private ILookupLegendClass lookupLegendClass;
        private IGeoDatabaseBridge2 geoDatabaseBridge;
        private IList<ILegendClass> items;
        private IList<ILegendGroup> legendGroups;
        private IFeatureLayer featureLayer;
        private IMxDocument mxDocument;
        /// <summary>
        /// Flat index of the legend class whose symbol is the same object as the renderer's default
        /// symbol, or -1. ItemClick gives that entry group and class -1 and no symbol.
        /// </summary>
        private Int32 emptyIndex;
        /// <summary>
        /// False whenever Popup bails out, so the single returned entry shows the empty caption and
        /// is disabled.
        /// </summary>
        private Boolean itemsEnabled;

        public SelectBySymbolMultiItem()
        {
            Caption = Resource.SelectBySymbolMultiItem_Caption;
            Name = "SoldeVik_SelectBySymbolMultiItem"; 
            Message = Resource.SelectBySymbolMultiItem_Caption;
        }

        /// <summary>
        /// Null unless the document's context item is a feature layer.
        /// </summary>
        private IFeatureLayer SelectedLayer => MxDocument?.ContextItem as IFeatureLayer;

        /// <summary>
        /// Resolved once from the application and then cached.
        /// </summary>
        public IMxDocument MxDocument => mxDocument ?? (mxDocument = Application.Document as IMxDocument); 
        /// <summary>
        /// Created once by CLSID and reused for the bulk AddList and RemoveList calls on the
        /// layer's selection set.
        /// </summary>
        private IGeoDatabaseBridge2 GeoDatabaseBridge => geoDatabaseBridge ?? (geoDatabaseBridge = (IGeoDatabaseBridge2)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(GeoDatabaseHelperClass).GUID)));

        /// <summary>
        /// Returns the number of menu entries. Every early exit returns 1 with itemsEnabled false,
        /// which yields one disabled placeholder entry.
        /// </summary>
        protected override int Popup(object hook)
        {
            Int32 legendGroupCount;
            Int32 classCount;
            ILegendGroup legendGroup;
            Int32 i;
            int idxToCurrent;
            itemsEnabled = false;
            featureLayer = SelectedLayer;
            LayerSelectionsExtension layerSelections = SelectionsUtilities.FindLayerSelectionsExtension(featureLayer);
            // The layer must supply legend info and a renderer, and must have a selections
            // extension; otherwise the menu is just the placeholder.
            if (Application == null || featureLayer == null || !(featureLayer is ILegendInfo) || !(featureLayer is IGeoFeatureLayer) || layerSelections == null)
                return 1;

            if (selectionsManager == null)
                selectionsManager = SelectionsUtilities.GetSelectionsManagerExtension();

            IGeoFeatureLayer geoFeatureLayer = (IGeoFeatureLayer)featureLayer;
            uniqueValueRenderer = geoFeatureLayer.Renderer as IUniqueValueRenderer;
            lookupLegendClass = geoFeatureLayer.Renderer as ILookupLegendClass;

            // The renderer must support legend class lookup, because ItemClick falls back to it
            // for matching features.
            if (lookupLegendClass == null)
                return 1;
            if (!License.TimeLimitedLicense.Check(false, true) || !IxdaVanExtensionHelper.Enabled)
                return 1;

            emptyIndex = -1;
            idxToCurrent = 0;

            String unusedSymbol = String.Empty;
            ISymbol defSymbol = null;

            // The default symbol is tracked only when the unique value renderer actually draws
            // with it.
            if (uniqueValueRenderer != null && uniqueValueRenderer.UseDefaultSymbol)
            {
                unusedSymbol = uniqueValueRenderer.DefaultLabel;
                defSymbol = uniqueValueRenderer.DefaultSymbol;
            }
            
            ILegendInfo legendInfo = (ILegendInfo)featureLayer;
            legendGroupCount = legendInfo.LegendGroupCount;
            // Capacities use the group count only as a starting size; the lists grow as classes
            // are added.
            legendGroups = new List<ILegendGroup>(legendGroupCount);
            items = new List<ILegendClass>(legendGroupCount);
            lookup = new List<KeyValuePair<int, int>>(legendGroupCount);

            // Example: two groups with 3 and 2 classes give flat indices 0 to 4 and lookup pairs
            // (0,0), (0,1), (0,2), (1,0), (1,1).
            for (i = 0; i < legendGroupCount; i++)
            {
                legendGroup = legendInfo.get_LegendGroup(i);
                legendGroups.Add(legendGroup);    
                classCount = legendGroup.ClassCount;

                for (Int32 j = 0; j < classCount; j++)
                {
                    ILegendClass legendClass = legendGroup.get_Class(j);
                    items.Add(legendClass);
                    lookup.Add(new KeyValuePair<int, int>(i, j));
                    // Reference comparison of the symbol objects, not a comparison of their
                    // appearance.
                    if (defSymbol != null && defSymbol == legendClass.Symbol)
                        emptyIndex = idxToCurrent;
                    idxToCurrent++;
                }
            }

            // A layer whose legend has no classes ends up as the disabled placeholder.
            itemsEnabled = idxToCurrent > 0;

            if (!itemsEnabled)
                return 1;

            return idxToCurrent;
        }

        protected override void ItemClick(Int32 index)
        {
            try
            {
                StatisticsRegistry.IncrementValue(SelectOneSourceStatistisPropertyName, StatisticsPropertyType.CommandClickCount, 1);
                
                // An index past the flat list, such as the placeholder, only counts the click.
                if (index >= items.Count)
                    return;

                IActiveView activeView = MxDocument.ActiveView;
                IFeatureSelection featureSelection = featureLayer as IFeatureSelection;
                activeView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, featureSelection, null);
                // The default-symbol entry maps to group and class -1, which also leaves symbol
                // null below.
                Int32 legendGroupIndex = index != emptyIndex ? lookup[index].Key : -1;
                Int32 legendClassIndex = index != emptyIndex ? lookup[index].Value : -1;
                ISymbol symbol = legendGroupIndex >= 0 && legendClassIndex >= 0 ? ((ILegendInfo)featureLayer).get_LegendGroup(legendGroupIndex).get_Class(legendClassIndex).Symbol : null;
                // Symbol lookup is used only for a unique value renderer that is not using its
                // default symbol. Every other case matches on legend group and class indices
                // instead.
                ILookupSymbol lookupSymbol = uniqueValueRenderer == null || uniqueValueRenderer.UseDefaultSymbol || symbol == null ? null : uniqueValueRenderer as ILookupSymbol;
                Int32 counter = 0;
                HashSet<Int32> interestedIDs = new HashSet<Int32>();
                IQueryFilter queryFilter = new QueryFilterClass();
                IDisplayTable displayTable = featureLayer as IDisplayTable;
                // An empty filter visits every feature. The display table, when present, includes
                // joined fields, and the cursor is recycling, so each feature is read before the
                // next call.
                IFeatureCursor featureCursor = displayTable != null ? (IFeatureCursor)displayTable.SearchDisplayTable(queryFilter, true) : featureLayer.Search(queryFilter, true);
                if (featureCursor != null)
                {
                    // Clicks and key presses do not cancel; only the dialog's cancel button does.
                    ITrackCancel trackCancel = new CancelTrackerClass { CancelOnClick = false, CancelOnKeyPress = false };
                    IProgressDialog2 progressDialog2 = (IProgressDialog2)new ProgressDialogFactoryClass().Create(trackCancel, Application.hWnd);
                    progressDialog2.CancelEnabled = true;
                    progressDialog2.Title = Resource.SelectBySymbol_ProcessProgressTitle;
                    progressDialog2.Animation = esriProgressAnimationTypes.esriProgressSpiral;
                    try
                    {
                        using (TrackCancelHelper progressor = new TrackCancelHelper(trackCancel))
                        {
                            Int32 featuresCount;
                            // The feature count only sets the progress range and message; the loop
                            // itself runs until the cursor is exhausted.
                            LayerUtils.CountLayerFeatures((ILayer)featureLayer, out Int32 _, out featuresCount);
                            progressor.Message = String.Format(BriteTra.Resources.Resource.SelectBySymbol_ProcessProgressMsg, (object)featuresCount);
                            progressor.SetProgressorValues(1, featuresCount, 1);
                            IFeature feature;
                            while ((feature = featureCursor.NextFeature()) != null)
                            {
                                // Cancelling returns before the selection is touched, leaving it
                                // unchanged.
                                if (progressor.CancellationPending)
                                    return;
                                if (lookupSymbol != null)
                                {
                                    // The first argument is true only for the first feature. The
                                    // returned symbol is compared by reference with the chosen
                                    // class's symbol.
                                    if (lookupSymbol.LookupSymbol(counter++ == 0, feature) == symbol)
                                        interestedIDs.Add(feature.OID);
                                }
                                else
                                {
                                    Int32 legendClassIndex_ = lookupLegendClass.LookupLegendClass(feature, out Int32 legendGroupIndex_);
                                    if (legendGroupIndex_ == legendGroupIndex && legendClassIndex_ == legendClassIndex)
                                        interestedIDs.Add(feature.OID);
                                }
                                progressor.Step();
                            }
                        }
                    }
                    finally 
                    {
                        // Runs on completion, cancellation or error: the cursor's COM object is
                        // released and the dialog is hidden.
                        if (Marshal.IsComObject(featureCursor))
                            Marshal.ReleaseComObject(featureCursor);
                        progressDialog2.HideDialog();
                    }
                }

                activeView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection | esriViewDrawPhase.esriViewGraphicSelection, (object)null, (IEnvelope)null);
                esriSelectionResultEnum combinationMethod = ((IMxApplication)Application).SelectionEnvironment.CombinationMethod;
                // For And, matches are intersected with the selection as it stands before the
                // Clear below. Example: selection {1,2,3}, matches {2,5}: And leaves {2}, New
                // leaves {2,5}, Add gives {1,2,3,5}, Subtract leaves {1,3}.
                var uidsList = combinationMethod != esriSelectionResultEnum.esriSelectionResultAnd ? interestedIDs.ToArray() : EnumExtensionMethods.AsEnumerable(featureSelection.SelectionSet.IDs).Where(id => interestedIDs.Contains(id)).ToArray();
                if (combinationMethod == esriSelectionResultEnum.esriSelectionResultAnd || combinationMethod == esriSelectionResultEnum.esriSelectionResultNew)
                    featureSelection.Clear();
                // The ref array is handed to the helper as the list of object IDs to add or
                // remove.
                if (combinationMethod == esriSelectionResultEnum.esriSelectionResultSubtract)
                    GeoDatabaseBridge.RemoveList(featureSelection.SelectionSet, ref uidsList);
                else
                    GeoDatabaseBridge.AddList(featureSelection.SelectionSet, ref uidsList);
                // Listeners are notified only after the whole set has been changed.
                featureSelection.SelectionChanged();
                SetDirty();

                activeView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection | esriViewDrawPhase.esriViewGraphicSelection, (object)null, (IEnvelope)null);
                // The saved entry holds every matched ID, not the combined selection result, and
                // nothing is saved when there were no matches.
                if (interestedIDs.Count > 0)
                {
                    SelectionQueryItem selectionQueriesItem = SelectionsUtilities.CreateLayerSelectionQueriesItem(new ActiveLayer(featureLayer));
                    selectionQueriesItem.AddListIDs(interestedIDs);
                    selectionQueriesItem.FeaturesCount = interestedIDs.Count;
                    // The name is generated from the template so that it differs from the existing
                    // entry names.
                    String uniqueNewName = SelectionsUtilities.GenerateNextName(selectionsManager.Items.Select(s => s.Name), Resource.SelectionManagerSelectionNameTemplate);
                    selectionsManager.Add(uniqueNewName, new List<String>() { selectionQueriesItem.UID });
                    IDockableWindow dockableWindows = ArcGisUtils.FindDockableWindow(Application, ComIdentifiers.ResourceLabels.HeaderLabel);
                    // The manager view is refreshed only when its dockable window is open and
                    // hosts the expected view.
                    if (dockableWindows != null && dockableWindows.IsVisible())
                    {
                        SelectionsManagerView userData = dockableWindows.UserData as SelectionsManagerView;
                        if (userData == null)
                            return;
                        (userData.DataContext as SelectionsManagerViewModel).UpdateVisibleForm(null);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the menu never throws back into ArcMap.
                Logger.Error(ex, "SelectBySymbolMultiItem.ItemClick");
                return;
            }
            finally
            {
                StatisticsRegistry.ReleaseProperties(SelectOneSourceStatistisPropertyName, false, new StatisticsPropertyType[0]);
            }
        }

        /// <summary>
        /// Labels can span lines in the legend; the caption flattens them for a one-line menu
        /// entry.
        /// </summary>
        protected override String GetItemCaption(Int32 index) => itemsEnabled ? ToReplacingCaption((String)items[index].Label) : BriteTra.Resources.Resource.SlectionManagerMultiItem_Empty;

        /// <summary>
        /// Entries are enabled or disabled all together, following the last Popup.
        /// </summary>
        protected override Boolean GetItemEnabled(Int32 index) => itemsEnabled;

        private static String ToReplacingCaption(String data)
        {
            var sb = new StringBuilder(data);
            // Verbatim strings: these replace the two-character sequences backslash-n and
            // backslash-t, not real newline or tab characters.
            sb.Replace(@"\n", @" ");
            sb.Replace(@"\t", @" ");
            return sb.ToString();
        }

        private void SetDirty()
        {
            // Documents that do not support dirty tracking are left alone.
            if (!(MxDocument is IDocumentDirty documentDirty))
                return;
            documentDirty.SetDirty();
        }
    }
}
