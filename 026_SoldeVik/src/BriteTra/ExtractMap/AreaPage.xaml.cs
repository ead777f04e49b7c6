/*
 * Shows the map extraction wizard's choice of extraction area, keeps the shared ExtractMapModel in
 * step with the options that can currently be used, and then hands that model on to the data
 * source page. The constructor records whether a polygon graphic is selected, binds the model,
 * corrects its ExtractionArea to an available option and picks the first layer with a selection as
 * the default boundary layer. The Loaded handler repeats these checks. Next opens DataSourcePage
 * with the same model and passes its WizardReturn back out through this page. Cancel raises
 * WizardReturn and ends the page function, both with Cancel.
 */
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using IxdaVan;
using BriteTra.Common;
using SoldeVik.Utils.Configurator.Configs;

namespace BriteTra.ExtractMap
{
    /// <summary>
    /// Interaction logic for AreaPage.xaml
    /// </summary>
    public partial class AreaPage : PageFunction<VisibilityMode>
    {
        #region variables

        /// <summary>
        /// Host application, needed to read the focus map's selected graphics, so it must be
        /// assigned before graphicElementsAvailable runs.
        /// </summary>
        private IApplication appLoc = null;
        private ExtractMapModel _wizardData;

        /// <summary>
        /// Computed once in the constructor and not refreshed later.
        /// </summary>
        private bool mbGraphicsAvailable = false;

        #endregion variables

        /// <summary>
        /// The event raised when the window is returned.
        /// </summary>
        public event ItemEventHandler WizardReturn;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AreaPage()
        {
            // Leaves the application and model null and does not subscribe to Loaded.
            InitializeComponent();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="app">The IApplication interface of Host application.</param>
        /// <param name="wizardData">Data model to store the xml parameter file</param>
        public AreaPage(IApplication app, ExtractMapModel wizardData)
        {
            // Set Application
            appLoc = app;

            // Graphic elements
            IsGraphicsAvailable = graphicElementsAvailable();

            // Shared data
            _wizardData = wizardData;
            // Set before InitializeComponent, so the XAML bindings find the model as soon as they
            // are created.
            DataContext = _wizardData;
            // Must run before getExtractionAreaOption, which reads IsEnabled on radio buttons
            // created here.
            InitializeComponent();

            // Check what options are available
            _wizardData.ExtractionArea = getExtractionAreaOption(_wizardData.ExtractionArea);
            // Only fills in a default when the combo box has no selection, so a layer that is
            // already chosen is kept; both the control and the model's BoundaryLayer are set.
            if (_wizardData.LayersWithSelection.Count > 0 && LayersComboBox.SelectedIndex < 0)
            {
                //if not in batch mode, use the first layer by default
                LayersComboBox.SelectedIndex = 0;
                _wizardData.BoundaryLayer = _wizardData.LayersWithSelection[0];
            }

            // The checks are repeated each time the page is loaded, because the availability of
            // the options can differ from what it was at construction.
            Loaded += AreaPage_Loaded;
        }

        void AreaPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Assigns the same model instance again.
            DataContext = _wizardData;

            // Check what options are available
            _wizardData.ExtractionArea = getExtractionAreaOption(_wizardData.ExtractionArea);
            if (LayersComboBox.SelectedIndex < 0)
            {
                if (_wizardData.LayersWithSelection.Count > 0)
                {
                    //if not in batch mode, use the first layer by default
                    LayersComboBox.SelectedIndex = 0;
                    _wizardData.BoundaryLayer = _wizardData.LayersWithSelection[0];
                }
            }
        }


        public bool IsGraphicsAvailable
        {
            get { return mbGraphicsAvailable; }
            private set { mbGraphicsAvailable = value; }
        }

        /// <summary>
        /// Lets a result from the next page move up through this page's own WizardReturn event.
        /// </summary>
        public void Wizard_Return(object sender, WizardReturnEventArgs e)
        {
            OnWizardReturn(e);
        }

        /// <summary>
        /// Raises the WizardReturn event.
        /// </summary>
        protected virtual void OnWizardReturn(WizardReturnEventArgs e)
        {
            // Copies the handler so that it cannot become null between the check and the call.
            ItemEventHandler handler = WizardReturn;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #region ICommandAPI

        /// <summary>
        /// Each read creates a new RelayCommand.
        /// </summary>
        public ICommand NextCommand
        {
            get
            {
                return new RelayCommand(navigateToSourcePage);
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return new RelayCommand(cancelWizard);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Walks the selected elements of the focus map and returns true at the first one with
        /// polygon geometry; an empty selection gives false.
        /// </summary>
        private bool graphicElementsAvailable()
        {
            IGraphicsContainerSelect pGC = ((IMxDocument)appLoc.Document).FocusMap as IGraphicsContainerSelect;
            IEnumElement pEE = pGC.SelectedElements;
            pEE.Reset();
            IElement pEle = pEE.Next();
            while (pEle != null)
            {
                if (pEle.Geometry is IPolygon)
                {
                    return true;
                }
                pEle = pEE.Next();
            }
            return false;
        }

        /// <summary>
        /// Returns the requested option if it is available, or else the first available option in
        /// Enum.GetValues order, or else CopyData even when its button is disabled. For example, if
        /// Graphics is requested while its button is disabled and only Layer is available, Layer is
        /// returned. Enum values outside these four cases are never returned.
        /// </summary>
        private global::SoldeVik.Utils.Configurator.Configs.ExtractionAreaType getExtractionAreaOption(global::SoldeVik.Utils.Configurator.Configs.ExtractionAreaType extractArea)
        {
            List<global::SoldeVik.Utils.Configurator.Configs.ExtractionAreaType> list = new List<global::SoldeVik.Utils.Configurator.Configs.ExtractionAreaType>();
            foreach (global::SoldeVik.Utils.Configurator.Configs.ExtractionAreaType enumValue in Enum.GetValues(typeof(global::SoldeVik.Utils.Configurator.Configs.ExtractionAreaType)))
            {
                switch (enumValue)
                {
                    case global::SoldeVik.Utils.Configurator.Configs.ExtractionAreaType.CurrentExtent:
                        if (CurrentExtentRadioButton.IsEnabled == false)
                        {
                            continue;
                        }
                        else if (enumValue == extractArea)
                        {
                            return extractArea;
                        }
                        else
                        {
                            list.Add(enumValue);
                        }
                        continue;
                    case global::SoldeVik.Utils.Configurator.Configs.ExtractionAreaType.Graphics:
                        if (GraphicsRadioButton.IsEnabled == false)
                        {
                            continue;
                        }
                        else if (enumValue == extractArea)
                        {
                            return extractArea;
                        }
                        else
                        {
                            list.Add(enumValue);
                        }
                        continue;
                    case global::SoldeVik.Utils.Configurator.Configs.ExtractionAreaType.Layer:
                        // Layer availability depends on the model's layer list rather than on a
                        // radio button.
                        if (_wizardData.LayersWithSelection.Count <= 0)
                        {
                            continue;
                        }
                        else if (enumValue == extractArea)
                        {
                            return extractArea;
                        }
                        else
                        {
                            list.Add(enumValue);
                        }
                        continue;
                    case global::SoldeVik.Utils.Configurator.Configs.ExtractionAreaType.CopyData:
                        if (CopyDataRadioButton.IsEnabled == false)
                        {
                            continue;
                        }
                        else if (enumValue == extractArea)
                        {
                            return extractArea;
                        }
                        else
                        {
                            list.Add(enumValue);
                        }
                        continue;
                    default:
                        continue;
                }
            }
            if (list.Count > 0)
            {
                return list[0];
            }
            return global::SoldeVik.Utils.Configurator.Configs.ExtractionAreaType.CopyData;
        }

        private void navigateToSourcePage(object param)
        {
            // A CopyData extraction always reads from a file, so the source is set before the next
            // page opens.
            if (_wizardData.ExtractionArea == ExtractionAreaType.CopyData)
            {
                _wizardData.ExtractionSource = ExtractionSourceType.File;
            }

            // The same model instance goes forward, so the choices made on every page are kept
            // together.
            DataSourcePage linkedPage = new DataSourcePage(appLoc, (ExtractMapModel)this.DataContext);
            linkedPage.WizardReturn += new ItemEventHandler(Wizard_Return);
            this.NavigationService.Navigate(linkedPage);
        }

        private void cancelWizard(object param)
        {
            // WizardReturn is raised first, then OnReturn completes the PageFunction; both report
            // Cancel and no data.
            OnWizardReturn(new WizardReturnEventArgs(VisibilityMode.Cancel, null));

            OnReturn(new ReturnEventArgs<VisibilityMode>(VisibilityMode.Cancel));
        }

        #endregion Private methods
    }
}
