/*
 * Lets the user pick which layers of the ArcMap focus map a map extraction wizard will use: all
 * layers, visible layers, the selected feature layers, or layers ticked by hand. The constructor
 * builds the all-layers and visible-layers trees up front, records whether any feature layer is
 * selected, binds the page to the wizard model, and picks a starting option with
 * ConvertSourceType. On Loaded the DataContext becomes the object returned by
 * _wizardModel.Clone(), so Next and Back write the chosen option to that object and not to the
 * model passed in. Next builds the LayersTree for the chosen option, prunes empty nodes, stores
 * the tree in the model and navigates to FormatMapPage, whose WizardReturn events are raised again
 * through this page's own event. Cancel raises WizardReturn with VisibilityMode.Cancel.
 */
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Utils.AL;
using IxdaVan;
using BriteTra.Common;

namespace BriteTra.ExtractMap
{
    /// <summary>
    /// Interaction logic for DataSourcePage.xaml
    /// </summary>
    public partial class DataSourcePage
    {
        #region Declarations

        /// <summary>
        /// Host application whose Document is cast to IMxDocument on each use; GetSelectedLayer and
        /// CreateChoosenLayersTree check it for null, but the constructor does not.
        /// </summary>
        private IApplication m_app;

        /// <summary>
        /// Built once in the constructor by BuildLayerTrees from the focus map, and used on Next
        /// for the All and None options.
        /// </summary>
        private LayersTree layersTree;

        /// <summary>
        /// Visible-layers tree from the same BuildLayerTrees call, used on Next for the Visible
        /// option through VisibleLayersTree.
        /// </summary>
        private LayersTree visibleLayersTree;

        /// <summary>
        /// Model as passed in; after Loaded the page binds to a clone instead, so this field is
        /// only read from then on.
        /// </summary>
        private ExtractMapModel _wizardModel;

        // Declare the event
        public event ItemEventHandler WizardReturn;
        #endregion

        #region Constructors

        /// <summary>
        /// Only loads the XAML; commands, trees and model stay null, so Next or Back would fail on
        /// a page built this way.
        /// </summary>
        public DataSourcePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Commands and DataContext are assigned before InitializeComponent, so XAML bindings find
        /// them when they are created.
        /// </summary>
        public DataSourcePage(IApplication app, ExtractMapModel wizardData)
        {
            //Set commands
            NextCommand = new RelayCommand(NextCommandAction);
            BackCommand = new RelayCommand(BackCommandAction);
            CancelCommand = new RelayCommand((parameter) => OnWizardReturn(new WizardReturnEventArgs(VisibilityMode.Cancel, null)));

            m_app = app;
            IMxDocument m_mxDoc = m_app.Document as IMxDocument;
            // A null map is passed when the document is not an IMxDocument, and BuildLayerTrees
            // fills both trees from it.
            ArcGisExtensions.BuildLayerTrees(m_mxDoc != null ? m_mxDoc.FocusMap : null, out layersTree, out visibleLayersTree);
            _wizardModel = wizardData;

            //Check availability to extract at least one feature layer
            _wizardModel.IsSelectedFeatureLayerExist = GetSelectedLayer() != null;

            DataContext = _wizardModel;

            // The following ConvertSourceType call reads the named radio buttons, which exist only
            // after InitializeComponent.
            InitializeComponent();

            //Set the option in accordance with remembered or default option
            LocalExtractionSource = ConvertSourceType(_wizardModel.ExtractionSource);

            //Restore option from settings
            Loaded += delegate
            {
                // Loaded can fire each time the page is shown again, and each time the page
                // rebinds to a fresh clone and resets the option from
                // _wizardModel.ExtractionSource.
                DataContext = _wizardModel.Clone();
                LocalExtractionSource = ConvertSourceType(_wizardModel.ExtractionSource);
            };
        }
        #endregion

        #region Properties

        /// <summary>
        /// Registered without metadata, so its default is the zero value of ExtractionSourceType.
        /// </summary>
        public static readonly DependencyProperty LocalExtractionSourceProperty =
            DependencyProperty.Register("LocalExtractionSource", typeof(ExtractionSourceType), typeof(DataSourcePage), null);

        public ExtractionSourceType LocalExtractionSource
        {
            get { return (ExtractionSourceType)GetValue(LocalExtractionSourceProperty); }
            set { SetValue(LocalExtractionSourceProperty, value); }
        }

        public ICommand NextCommand { get; private set; }

        public ICommand BackCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Forwards a return from the next page to this page's own subscribers, so the whole wizard
        /// reports through one event.
        /// </summary>
        public void Wizard_Return(object sender, WizardReturnEventArgs e)
        {
            OnWizardReturn(e);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Gets the first selected feature layer.
        /// </summary>
        /// <returns></returns>
        private IFeatureLayer GetSelectedLayer()
        {
            // Returns the first selected feature layer, or null when there is no application or
            // IMxDocument, when nothing is selected, or when any exception is thrown, because
            // exceptions are swallowed.
            IFeatureLayer featureLayer = null;
            try
            {
                if (m_app != null)
                {
                    var mxDocument = m_app.Document as IMxDocument;
                    if (mxDocument != null)
                    {
                        featureLayer = mxDocument.GetSelectedObjects<IFeatureLayer>().FirstOrDefault();
                    }
                }
            }
            catch
            {
            }
            return featureLayer;
        }

        /// <summary>
        /// The setter replaces the tree that Next uses for the Visible option.
        /// </summary>
        public LayersTree VisibleLayersTree
        {
            get { return visibleLayersTree; }
            set { visibleLayersTree = value; }
        }

        /// <summary>
        /// Gets the available source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns></returns>
        private ExtractionSourceType ConvertSourceType(ExtractionSourceType source)
        {
            // Walks the enum values in declaration order. It returns source at once if that
            // option's radio button is enabled, otherwise the first value whose button is enabled,
            // otherwise None. For example, with source Selected and SelectedLayerOnlyRadioButton
            // disabled, the result is the earliest enabled one of All, Visible and Choosen. None
            // has no case, so a source of None always gets the fallback.
            List<ExtractionSourceType> extractionSourceTypeList = new List<ExtractionSourceType>();
            foreach (ExtractionSourceType val in System.Enum.GetValues(typeof(ExtractionSourceType)))
            {
                switch (val)
                {
                    case ExtractionSourceType.All:
                        if (AllLayersRadioButton.IsEnabled)
                        {
                            if (val == source)
                            {
                                return source;
                            }
                            extractionSourceTypeList.Add(val);
                        }
                        break;

                    case ExtractionSourceType.Visible:
                        if (VisibleLayersRadioButton.IsEnabled)
                        {
                            if (val == source)
                            {
                                return source;
                            }
                            extractionSourceTypeList.Add(val);
                        }
                        break;

                    case ExtractionSourceType.Selected:
                        if (SelectedLayerOnlyRadioButton.IsEnabled)
                        {
                            if (val == source)
                            {
                                return source;
                            }
                            extractionSourceTypeList.Add(val);
                        }
                        break;

                    case ExtractionSourceType.Choosen:
                        if (ChoosenLayerRadioButton.IsEnabled)
                        {
                            if (val == source)
                            {
                                return source;
                            }
                            extractionSourceTypeList.Add(val);
                        }
                        break;
                }
            }
            // Reached only when the requested option is disabled or has no case in the switch.
            if (extractionSourceTypeList.Count > 0)
            {
                return extractionSourceTypeList.First();
            }
            return ExtractionSourceType.None;
        }

        /// <summary>
        /// Creates the tree of the selected layers.
        /// </summary>
        private LayersTree CreateChoosenLayersTree()
        {
            // Returns an empty tree when nothing is selected, there is no document, or an
            // exception is thrown.
            LayersTree layersTree = new LayersTree();
            List<IFeatureLayer> selectedLayers = new List<IFeatureLayer>();
            try
            {
                if (m_app != null)
                {
                    var mxDocument = m_app.Document as IMxDocument;
                    if (mxDocument != null)
                    {
                        selectedLayers.AddRange(mxDocument.GetSelectedObjects<IFeatureLayer>());
                        if (selectedLayers.Count > 0)
                        {
                            // Group layers are added whatever their selection, so selected layers
                            // keep their parent groups; groups left empty are removed later by
                            // RemoveEmptyChildren in NextCommandAction.
                            foreach (var layer in mxDocument.FocusMap.GetLayers(null, true, null))
                            {
                                //Include groups as is
                                if (layer is IGroupLayer && layer is ICompositeLayer)
                                {
                                    layersTree.AddLayer(layer);
                                    continue;
                                }

                                //Feature layers are added only when selected
                                if (layer is IFeatureLayer && selectedLayers.Contains((IFeatureLayer)layer))
                                {
                                    layersTree.AddLayer(layer);
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return layersTree;
        }

        /// <summary>
        /// Stores the option in the bound model, which is the clone after Loaded, before going
        /// back. With a null target, BrowseBack is routed from the element that has keyboard focus.
        /// </summary>
        private void BackCommandAction(object obj)
        {
            (DataContext as ExtractMapModel).ExtractionSource = LocalExtractionSource;
            NavigationCommands.BrowseBack.Execute(null, null);
        }

        /// <summary>
        /// Saves the option, builds the matching layer tree, and only then creates the next page,
        /// which receives the same bound model.
        /// </summary>
        private void NextCommandAction(object obj)
        {
            var model = (ExtractMapModel)DataContext;
            model.ExtractionSource = LocalExtractionSource;

            LayersTree extractionLayers = null;

            switch (LocalExtractionSource)
            {
                case ExtractionSourceType.Visible:
                    extractionLayers = VisibleLayersTree;
                    break;

                // Selected takes the layers selected in the document, while Choosen below takes
                // the entries ticked in SourceLayers.
                case ExtractionSourceType.Selected:
                    extractionLayers = CreateChoosenLayersTree();
                    break;

                case ExtractionSourceType.Choosen:
                    // The model's tree is reset before validation, so after the early return below
                    // it holds an empty tree.
                    model.ExtractionLayersTree = new LayersTree();
                    ObservableCollection<SelectableLayer> selectableLayers = ((ExtractMapModel)DataContext).SourceLayers;
                    IEnumerable<ILayer> layers = selectableLayers.Where(x => x.Selected).Select(y => y.Layer);
                    // Count runs the deferred query once, and the foreach below runs it again.
                    int layersCount = layers.Count();

                    // With nothing ticked, a message is shown and the page stays put without
                    // navigating.
                    if (layersCount == 0)
                    {
                        System.Windows.MessageBox.Show(Window.GetWindow(this), BriteTra.Resources.Resource.ChooseLayersError,
                            BriteTra.Resources.Resource.IxdaVanName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return;
                    }

                    // Chosen layers are added one by one in SourceLayers order.
                    LayersTree LocalLayersTree = new LayersTree();
                    foreach (ILayer layer in layers)
                    {
                        LocalLayersTree.AddLayer(layer);
                    }

                    extractionLayers = LocalLayersTree;
                    break;

                case ExtractionSourceType.All:
                case ExtractionSourceType.None:
                default:
                    // All, None and any other value use the full tree built in the constructor.
                    extractionLayers = layersTree;
                    break;
            }

            //Remove empty nodes from the tree
            extractionLayers.RemoveEmptyChildren(extractionLayers.RootNode.NodeId);
            // The tree is stored only after empty nodes have been pruned.
            model.ExtractionLayersTree = extractionLayers;

            //Main task - navigate to the next page
            FormatMapPage formatMapPage = new FormatMapPage(m_app, (ExtractMapModel)DataContext);
            // Subscribe...
            formatMapPage.WizardReturn += new ItemEventHandler(Wizard_Return);
            // The handler is attached before navigating, so a return raised by FormatMapPage
            // reaches this page's subscribers.
            this.NavigationService.Navigate(formatMapPage);
        }

        /// <summary>
        /// Raises nothing when no handler is attached.
        /// </summary>
        protected virtual void OnWizardReturn(WizardReturnEventArgs e)
        {
            if (WizardReturn != null)
            {
                WizardReturn(this, e);
            }
        }
        #endregion
    }
}
