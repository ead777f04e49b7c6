/*
 * Holds the option state for a map extraction dialog and fills its layer lists from an open map.
 * Settings are exposed either as WPF dependency properties or as field-backed properties that
 * raise PropertyChanged, most of them only when the value actually changes. The static
 * InitialUpdateStatus prepares a model against a map: it clears the output names, builds
 * SourceLayers from the map's layers that have data behind them, turns WriteDomainDescription off
 * when none of those tables has subtypes or field domains, collects layers with a selection, and
 * captures document info. SetLayerSelectedCommand then toggles entries in SourceLayers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.ADF;
using SoldeVik.Utils;
using SoldeVik.Utils.Configurator.Configs;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Utils.AL;
using BriteTra.Common;
using IxdaVan;
using BriteTra.DatasetAssociations;

namespace BriteTra.ExtractMap
{
    /// <summary>
    /// Two change-notification paths coexist: dependency properties notify through the WPF property
    /// system, while the field-backed properties notify through the PropertyChanged event below.
    /// </summary>
    public class ExtractMapModel : DependencyObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        #region Publicly Settable Properties
        /// <summary>
        /// Registered with a default of true and an empty change callback, so setting it only
        /// stores the value and updates bindings.
        /// </summary>
        public static readonly DependencyProperty IsSelectedFeatureLayerExistProperty =
             DependencyProperty.Register(StringLookup.Decrypt("", 60965), typeof(bool), typeof(ExtractMapModel),
             new PropertyMetadata(true, new PropertyChangedCallback(
                 (o, args) => { })));

        public bool IsSelectedFeatureLayerExist
        {
            get { return (bool)GetValue(IsSelectedFeatureLayerExistProperty); }
            set { SetValue(IsSelectedFeatureLayerExistProperty, value); }
        }

        /// <summary>
        /// Starts as SelectedFeatures until a view or caller assigns another area type.
        /// </summary>
        private ExtractionAreaType _extractionArea = ExtractionAreaType.SelectedFeatures;
        public ExtractionAreaType ExtractionArea
        {
            get
            {
                return _extractionArea;
            }
            set
            {
                ExtractionAreaType prevValue = _extractionArea;
                ExtractionAreaType newValue = value;
                // Comparing before assigning means re-assigning the same value raises no
                // PropertyChanged, so bound views are not refreshed needlessly.
                if (prevValue != newValue)
                {
                    _extractionArea = value;
                    this.OnPropertyChanged(StringLookup.Decrypt("", 61515));
                }
            }
        }

        IFeatureLayer _boundaryLayer;

        public IFeatureLayer BoundaryLayer
        {
            get
            {
                return _boundaryLayer;
            }
            // Unlike the guarded setters, this raises PropertyChanged on every assignment, even
            // when the same layer reference is assigned again.
            set
            {
                _boundaryLayer = value;
                this.OnPropertyChanged(StringLookup.Decrypt("", 59774));
            }
        }

        string _geodataBaseFileName;
        public string GeodataBaseFileName
        {
            get
            {
                return _geodataBaseFileName;
            }
            // Notifies unconditionally, so the empty-string reset in InitialUpdateStatus raises
            // PropertyChanged even when the name was already empty.
            set
            {
                _geodataBaseFileName = value;
                this.OnPropertyChanged(StringLookup.Decrypt("", 58374));
            }
        }

        string _featureClassFolderName;
        public string FeatureClassFolderName
        {
            get
            {
                return _featureClassFolderName;
            }
            set
            {
                _featureClassFolderName = value;
                this.OnPropertyChanged(StringLookup.Decrypt("", 62163));
            }
        }

        /// <summary>
        /// Clipping defaults to on.
        /// </summary>
        private bool _isClipFeatures = true;
        public bool IsClipFeatures
        {
            get
            {
                return _isClipFeatures;
            }
            set
            {
                bool prevValue = _isClipFeatures;
                bool newValue = value;
                if (prevValue != newValue)
                {
                    _isClipFeatures = value;
                    this.OnPropertyChanged(StringLookup.Decrypt("", 58891));
                }
            }
        }

        bool _projectOutputData;
        public bool IsProjectOutputData
        {
            get
            {
                return _projectOutputData;
            }
            set
            {
                bool prevValue = _projectOutputData;
                bool newValue = value;
                if (prevValue != newValue)
                {
                    _projectOutputData = value;
                    this.OnPropertyChanged(StringLookup.Decrypt("", 63233));
                }
            }
        }

        /// <summary>
        /// ShowSummaryPage and KeepLayout are plain auto-properties with no notification, so
        /// changes made from code are not pushed to bound controls.
        /// </summary>
        public bool ShowSummaryPage { get; set; }

        public bool KeepLayout { get; set; }

        private bool _addDataToCurrentMap = true;
        public bool AddDataToCurrentMap
        {
            get
            {
                return _addDataToCurrentMap;
            }
            set
            {
                bool prevValue = _addDataToCurrentMap;
                bool newValue = value;
                if (prevValue != newValue)
                {
                    _addDataToCurrentMap = value;
                    this.OnPropertyChanged(StringLookup.Decrypt("", 59349));
                }
            }
        }

        /// <summary>
        /// A new session defaults to on.
        /// </summary>
        private bool _openNewSession = true;
        public bool OpenNewSession
        {
            get
            {
                return _openNewSession;
            }
            set
            {
                bool prevValue = _openNewSession;
                bool newValue = value;
                if (prevValue != newValue)
                {
                    _openNewSession = value;
                    this.OnPropertyChanged(StringLookup.Decrypt("", 62701));
                }
            }
        }

        bool _createReplica;
        public bool CreateReplica
        {
            get
            {
                return _createReplica;
            }
            set
            {
                bool prevValue = _createReplica;
                bool newValue = value;
                if (prevValue != newValue)
                {
                    _createReplica = value;
                    this.OnPropertyChanged(StringLookup.Decrypt("", 62020));
                }
            }
        }

        bool _writeDomainDescription;
        public bool WriteDomainDescription
        {
            get
            {
                return _writeDomainDescription;
            }
            set
            {
                bool prevValue = _writeDomainDescription;
                bool newValue = value;
                if (prevValue != newValue)
                {
                    _writeDomainDescription = value;
                    this.OnPropertyChanged(StringLookup.Decrypt("", 59040));
                }
            }
        }

        /// <summary>
        /// LayersForReplicate, WorkspaceForReplicate and ReplicaName are plain auto-properties
        /// without change notification.
        /// </summary>
        public IEnumerable<ILayer> LayersForReplicate { get; set; }

        public IWorkspace WorkspaceForReplicate { get; set; }

        public String ReplicaName { get; set; }

        ISpatialReference _outputSpatialReference;
        public ISpatialReference OutputSpatialReference
        {
            get { return _outputSpatialReference; }
            set
            {
                ISpatialReference prevValue = _outputSpatialReference;
                ISpatialReference newValue = value;
                // For interface references the != operator compares identity, so a different
                // object describing the same coordinate system still counts as a change and
                // notifies.
                if (prevValue != newValue)
                {
                    _outputSpatialReference = value;
                    this.OnPropertyChanged(StringLookup.Decrypt("", 58231));
                }
            }
        }

        public ICommand HelpCommand
        {
            // A new RelayCommand is built on every get. The parameter goes through
            // Convert.ToInt32, so a null parameter becomes topic 0 and a non-numeric string throws
            // FormatException; no owner control is passed.
            get { return new RelayCommand(x => HelpService.Instance.ShowHelpTopicById((System.Windows.Forms.Control)null, Convert.ToInt32(x))); }
        }

        /// <summary>
        /// Registered with null metadata, so the default is null.
        /// </summary>
        public static readonly DependencyProperty GLFileNameProperty =
           DependencyProperty.Register(StringLookup.Decrypt("", 59281), typeof(string), typeof(ExtractMapModel),
               null);

        public string GLFileName
        {
            get { return (string)GetValue(GLFileNameProperty); }
            set { SetValue(GLFileNameProperty, value); }
        }

        public static readonly DependencyProperty MxdFileNameProperty =
           DependencyProperty.Register(StringLookup.Decrypt("", 61866), typeof(string), typeof(ExtractMapModel),
               null);

        public string MxdFileName
        {
            get { return (string)GetValue(MxdFileNameProperty); }
            set { SetValue(MxdFileNameProperty, value); }
        }

        public static readonly DependencyProperty MapPackageFileNameProperty =
           DependencyProperty.Register(StringLookup.Decrypt("", 62307), typeof(string), typeof(ExtractMapModel),
               null);

        public string MapPackageFileName
        {
            get { return (string)GetValue(MapPackageFileNameProperty); }
            set { SetValue(MapPackageFileNameProperty, value); }
        }

        public bool SilentExtraction { get; set; }

        /// <summary>
        /// Defaults to one spatial index per extraction.
        /// </summary>
        private CreateSpatialIndexType _createSpatialIndex = CreateSpatialIndexType.PerExtraction;
        public CreateSpatialIndexType CreateSpatialIndex
        {
            get 
            {
                return _createSpatialIndex;
            }
            set
            {
                CreateSpatialIndexType prevValue = _createSpatialIndex;
                CreateSpatialIndexType newValue = value;
                if (prevValue != newValue)
                {
                    _createSpatialIndex = value;
                    this.OnPropertyChanged(StringLookup.Decrypt("", 61688));
                }
            }
        }

        /// <summary>
        /// Defaults to GxGLDocumentType.
        /// </summary>
        private GxDocumentType _documentFormat = GxDocumentType.GxGLDocumentType;
        public GxDocumentType DocumentFormat
        {
            get { return _documentFormat; }
            set
            {
                GxDocumentType prevValue = _documentFormat;
                GxDocumentType newValue = value;
                if (prevValue != newValue)
                {
                    _documentFormat = value;
                    this.OnPropertyChanged(StringLookup.Decrypt("", 58380));
                }
            }
        }

        public bool CreateMapPackage { get; set; }

        public string[] MapPackageVersions { get; set; }

        public LayersTree ExtractionLayersTree { get; set; }

        public BriteTra.DatasetAssociations.DocumentInfo DocInfo { get; set; }

        /// <summary>
        /// No default value is passed to the metadata, so the property starts at the enum's default
        /// (zero) value; the change callback does nothing.
        /// </summary>
        public static readonly DependencyProperty ExtractionSourceProperty =
            DependencyProperty.Register(StringLookup.Decrypt("", 60224), typeof(ExtractionSourceType), typeof(ExtractMapModel),
                new PropertyMetadata(new PropertyChangedCallback(
                    (d, e) => { })));
        public ExtractionSourceType ExtractionSource
        {
            get { return (ExtractionSourceType)GetValue(ExtractionSourceProperty); }
            set { SetValue(ExtractionSourceProperty, value); }
        }

        /// <summary>
        /// Defaults to ShapefileType.
        /// </summary>
        public static readonly DependencyProperty OutputFormatProperty =
            DependencyProperty.Register(StringLookup.Decrypt("", 63408), typeof(GxTableType), typeof(ExtractMapModel),
                new PropertyMetadata(GxTableType.ShapefileType));

        public GxTableType OutputFormat
        {
            get { return (GxTableType)GetValue(OutputFormatProperty); }
            set { SetValue(OutputFormatProperty, value); }
        }

        /// <summary>
        /// Dropping empty layers defaults to on.
        /// </summary>
        bool _isDropEmptyLayers = true;
        public bool IsDropEmptyLayers
        {
            get
            {
                return _isDropEmptyLayers;
            }
            set
            {
                bool prevValue = _isDropEmptyLayers;
                bool newValue = value;
                if (prevValue != newValue)
                {
                    _isDropEmptyLayers = value;
                    this.OnPropertyChanged(StringLookup.Decrypt("", 60219));
                }
            }
        }

        public IGeometry BoundaryGeometry { get; set; }

        /// <summary>
        /// InitialUpdateStatus replaces both collections wholesale through these plain setters,
        /// which raise no notification; a view bound before that call keeps the old collection.
        /// </summary>
        public ObservableCollection<IFeatureLayer> LayersWithSelection { get; set; }

        public ObservableCollection<SelectableLayer> SourceLayers { get; set; }

        ICommand _setLayerSelectedCmd;
        public ICommand SetLayerSelectedCommand
        {
            get
            {
                // The command is created on first access and cached, so every binding shares one
                // instance.
                return _setLayerSelectedCmd ?? (_setLayerSelectedCmd = new RelayCommand((p) =>
                {
                    // The parameter is expected to be an IList, such as a list control's selected
                    // items; items that are not SelectableLayer are dropped, and a non-list
                    // parameter yields null and returns early.
                    var selLayers = (p as System.Collections.IList)?.OfType<SelectableLayer>().ToList();
                    if (selLayers == null || selLayers.Count <= 0) return;
                    // Each item is flipped on its own rather than all set to one value: a
                    // selection of two items, one Selected and one not, becomes one not Selected
                    // and one Selected.
                    foreach (var selLayer in selLayers)
                        selLayer.Selected = !selLayer.Selected;
                }));
            }
        }
        #endregion

        /// <summary>
        /// Needs non-null model and mapDocument, since both are dereferenced; a null map is
        /// tolerated and yields empty layer collections.
        /// </summary>
        public static void InitialUpdateStatus(ExtractMapModel model, IMapDocument mapDocument, IMap map)
        {
            // clear the geodata base file names so that new extract does not accidentally overwrite last extract
            model.GeodataBaseFileName = string.Empty;
            model.FeatureClassFolderName = string.Empty;
            // SourceLayers must be assigned before the domain check below, which reads it.
            model.SourceLayers = GetExportableLayers(map);

            // if none of the layers involve domain, then no use to allow extracting domain description.
            if (!HasSubtypesOrDomains(model.SourceLayers.Select(selLayer => selLayer.Layer)))
            {
                // This only ever turns the option off; when domains or subtypes exist, whatever
                // value was already set is kept.
                model.WriteDomainDescription = false;
            }

            // pick up from the selection ...
            model.LayersWithSelection = GetLayersWithSelection(map);

            // The map document is cast directly to IDocumentInfo, so a document that does not
            // implement it throws InvalidCastException here.
            model.DocInfo = BriteTra.DatasetAssociations.DocumentInfo.FromEsriDocumentInfo(mapDocument.DocumentFilename, (IDocumentInfo)mapDocument);
        }

        /// <summary>
        /// Returns true at the first table that has subtypes or any field with a domain; an empty
        /// sequence, or layers without a table, give false.
        /// </summary>
        public static bool HasSubtypesOrDomains(IEnumerable<ILayer> layers)
        {
            foreach (ILayer layer in layers)
            {
                ITable table = LayerExtractBase.GetLayerTable(layer);
                if (table == null)
                    continue;

                ISubtypes subtype = table as ISubtypes;
                if (subtype != null && subtype.HasSubtype)
                {
                    return true;
                }

                // Tables that return no Fields collection are skipped rather than treated as
                // having no domain.
                IFields fields = table.Fields;
                if (fields == null)
                    continue;

                // Example: for a table with five fields where only the third has a domain, the
                // loop returns true at i = 2 without checking the rest.
                for (int i = 0; i < fields.FieldCount; i++)
                {
                    if (fields.get_Field(i).Domain != null)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copying the delegate to a local before the null check keeps a handler removed on another
        /// thread between the check and the call from causing a null reference.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Any exception while collecting, including a layer that cannot be cast to
        /// IFeatureSelection, is swallowed and an empty collection is returned instead.
        /// </summary>
        private static ObservableCollection<IFeatureLayer> GetLayersWithSelection(IMap map)
        {
            // keep track of the feature layers that have selection
            try
            {
                if (map != null)
                {
                    // The UID restricts enumeration to layers implementing IFeatureLayer; its
                    // value is the interface GUID formatted with a format string from
                    // StringLookup.
                    UID uid = new UIDClass { Value = typeof(IFeatureLayer).GUID.ToString(StringLookup.Decrypt("", 59038)) };
                    // GetLayers is called with recursion enabled and with
                    // LayerDetector.IsPolygonLayer as the per-layer filter.
                    var selectedLayers = map.GetLayers(uid, true, LayerDetector.IsPolygonLayer);

                    // Where is lazy, so the casts and SelectionSet counts are evaluated while the
                    // collection is built, still inside the try; only layers with at least one
                    // selected feature are kept.
                    return new ObservableCollection<IFeatureLayer>(selectedLayers.Where(x => ((IFeatureSelection)x).SelectionSet.Count > 0).OfType<IFeatureLayer>());
                }
            }
            catch
            {
            }

            // Callers always receive a collection, never null, whether the map was null or
            // enumeration failed.
            return new ObservableCollection<IFeatureLayer>();
        }

        /// <summary>
        /// Any exception during enumeration is swallowed and yields an empty collection.
        /// </summary>
        private static ObservableCollection<SelectableLayer> GetExportableLayers(IMap map)
        {
            try
            {
                if (map != null)
                {
                    // A null UID applies no type filter, so all layers, found recursively, are
                    // enumerated, each checked by LayerChecker.IsLayerValid with its flag set to
                    // true.
                    var layers = map.GetLayers(null, true, layer => LayerChecker.IsLayerValid(layer, true));
                    var layersMeetingNeed = layers.Where(x =>
                    {
                        // Because && binds tighter than ||, each layer kind is paired with its own
                        // data check: a feature layer needs a FeatureClass, a raster layer a
                        // Raster, a TIN layer a Dataset; any other layer type is excluded.
                        if (x is IFeatureLayer featureLayer && featureLayer.FeatureClass != null ||
                          x is IRasterLayer rasterLayer && rasterLayer.Raster != null ||
                          x is ITinLayer && ((ITinLayer)x).Dataset != null)
                            return true;
                        return false;
                    });
                    // Every exportable layer starts unselected; the user picks layers later, for
                    // example through SetLayerSelectedCommand.
                    return new ObservableCollection<SelectableLayer>(layersMeetingNeed.Select(l => new SelectableLayer() { Layer = l, Selected = false }));
                }
            }
            catch
            {
            }

            // Returning an empty collection rather than null lets InitialUpdateStatus call Select
            // on SourceLayers without a null check.
            return new ObservableCollection<SelectableLayer>();
        }
    }
}
