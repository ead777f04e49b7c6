/*
 * Builds the last page of the map-extraction wizard, which shows the user a plain-text summary of
 * the settings in the wizard's ExtractMapModel and hands control back to the wizard host. The
 * constructor stores the model as DataContext and builds the summary string before
 * InitializeComponent, so the text is already set when the page's XAML loads. The Finish and
 * Cancel commands both end in OnWizardReturn, which invokes whatever handlers were attached
 * through the WizardReturn event. Finish first computes the extraction boundary from the focus map
 * and writes it into the model, so subscribers receive a model that is ready to use. Cancel passes
 * no data.
 */
namespace BriteTra.ExtractMap
{
    using ESRI.ArcGIS.ArcMapUI;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Framework;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geometry;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Navigation;
    using System.Windows.Input;
    using SoldeVik.Utils;
    using SoldeVik.Utils.Configurator;
    using IxdaVan;
    using BriteTra.Common;
    using Resource = BriteTra.Resources.Resource;

    public partial class SummaryPage : PageFunction<VisibilityMode>
    {
        #region Private members
        /// <summary>
        /// Host application, read only on Finish to reach the current map document.
        /// </summary>
        private IApplication app;
        /// <summary>
        /// Backing delegate for WizardReturn; it is replaced as a whole on every add or remove,
        /// never changed in place.
        /// </summary>
        private ItemEventHandler summaryPageReturnEventHandler;
        private string pageName;
        private ICommand finishCommand;
        private ICommand cancelCommand;
        private string summaryInfo;
        #endregion

        /// <summary>
        /// Custom accessors that keep subscribe and unsubscribe correct when several threads call
        /// them at once.
        /// </summary>
        public event ItemEventHandler WizardReturn
        {
            // Builds the combined delegate from a snapshot, then stores it only if the field still
            // holds that snapshot. If another thread changed the field in between, CompareExchange
            // returns the newer value and the loop retries with it, so no subscription is lost.
            add
            {
                ItemEventHandler eventHandler;
                ItemEventHandler eventHandlerAssumed = this.summaryPageReturnEventHandler;
                do
                {
                    eventHandler = eventHandlerAssumed;
                    ItemEventHandler eventHandlerValue = (ItemEventHandler)Delegate.Combine(eventHandler, value);
                    eventHandlerAssumed = System.Threading.Interlocked.CompareExchange<ItemEventHandler>(ref this.summaryPageReturnEventHandler, eventHandlerValue, eventHandlerAssumed);
                } while ((object)eventHandlerAssumed != (object)eventHandler);
            }
            // Same retry loop as add, using Delegate.Remove; removing a handler that was never
            // added leaves the delegate unchanged.
            remove
            {
                ItemEventHandler eventHandler;
                ItemEventHandler eventHandlerAssumed = this.summaryPageReturnEventHandler;
                do
                {
                    eventHandler = eventHandlerAssumed;
                    ItemEventHandler eventHandlerValue = (ItemEventHandler)Delegate.Remove(eventHandler, value);
                    eventHandlerAssumed = System.Threading.Interlocked.CompareExchange(ref this.summaryPageReturnEventHandler, eventHandlerValue, eventHandlerAssumed);
                } while ((object)eventHandlerAssumed != (object)eventHandler);
            }
        }

        #region Constructor
        /// <summary>
        /// The summary is computed once here from the model as it stands, so changes made to the
        /// model after construction do not appear in SummaryInfo.
        /// </summary>
        public SummaryPage(IApplication app, ExtractMapModel wizardData)
        {
            this.app = app;
            this.FinishCommand = new RelayCommand(this.ExecuteFinish);
            this.CancelCommand = new RelayCommand(this.ExecuteCancel);

            this.DataContext = wizardData;

            this.SummaryInfo = this.GenerateSummaryInfo(wizardData);

            InitializeComponent();
        }
        #endregion

        #region Public properties
        public string PageName
        {
            get { return pageName; }
            set { pageName = value; }
        }
        public ICommand FinishCommand
        {
            get { return finishCommand; }
            private set { finishCommand = value; }
        }
        public ICommand CancelCommand
        {
            get { return cancelCommand; }
            private set { cancelCommand = value; }
        }
        public string SummaryInfo
        {
            get { return summaryInfo; }
            set { summaryInfo = value; }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Builds three bracketed sections: boundaries, data source and output storage. Items are
        /// tab-indented with a bullet, and the layer names are indented twice.
        /// </summary>
        private string GenerateSummaryInfo(ExtractMapModel wizardData)
        {
            var result = "[" + Resource.SummaryBoundaries + "]:" + Environment.NewLine;
            result += "\t·" + Resource.SummaryExtractionArea + ":";
            // An area type not listed here leaves the label with nothing after its colon.
            // SpecialExtent is shown with the copy-data text.
            switch (wizardData.ExtractionArea)
            {
                case Configs.ExtractionAreaType.CurrentExtent:
                    result += Resource.SummaryCurrentExtent;
                    break;
                case Configs.ExtractionAreaType.PolygonalGraphics:
                    result += Resource.SummaryPolygonalGraphics;
                    break;
                case Configs.ExtractionAreaType.SelectedFeatures:
                    result += Resource.SummarySelectedFeatures;
                    break;
                case Configs.ExtractionAreaType.SpecialExtent:
                    result += Resource.SummaryCopyData;
                    break;
                default:
                    break;
            }
            result += Environment.NewLine + "\t·" + Resource.SummaryClipFeatures + ":";
            result += wizardData.IsClipFeatures ? Resource.Yes : Resource.No;
            result += Environment.NewLine + Environment.NewLine;
            result += "[" + Resource.SummaryDataSource + "]:" + Environment.NewLine;
            // There is no default case, so an unlisted source type adds no bullet line; the layer
            // list still follows.
            switch (wizardData.ExtractionSource)
            {
                case Configs.ExtractionSourceType.AllLayers:
                    result += "\t·" + Resource.SummaryAllLayers;
                    break;
                case Configs.ExtractionSourceType.VisibleLayers:
                    result += "\t·" + Resource.SummaryAllVisibleFLayers;
                    break;
                case Configs.ExtractionSourceType.SelectedLayers:
                    result += "\t·" + Resource.SummaryAllSelectedLayers;
                    break;
                case Configs.ExtractionSourceType.ActiveLayer:
                    result += "\t·" + Resource.SummaryChoosenLayer;
                    break;
            }
            result += Environment.NewLine;
            // Null entries are skipped. Every other layer in the tree is listed by name, one per
            // line.
            foreach (ILayer layer in wizardData.ExtractionLayersTree.AllLayers)
            {
                if (layer != null)
                {
                    result += "\t\t" + layer.Name + Environment.NewLine;
                }
            }

            var isPGDB = false;
            result += Environment.NewLine + "[" + Resource.SummaryOutputStorage + "]:" + Environment.NewLine;
            result += "\t·" + Resource.SummaryOutputFormat + ":";
            // Map packages go through this branch even when the table type is not personal
            // geodatabase.
            if (wizardData.OutputFormat == Localization2.GxTableType.GxPersonalGeoDatabaseTableType
                || wizardData.DocumentFormat == GxDocumentType.GxMPKDocumentType)
            {
                string dbExt = System.IO.Path.GetExtension(wizardData.GeodataBaseFileName);
                // A ".sde" file name, or any map package, is reported with the file-geodatabase
                // label.
                if (string.Equals(dbExt, ".sde", StringComparison.OrdinalIgnoreCase)
                    || wizardData.DocumentFormat == GxDocumentType.GxMPKDocumentType)
                {
                    result += Resource.SummaryOutputFormatFGDB + Environment.NewLine;
                }
                else
                {
                    // When the name's extension is anything but ".mdb", including none, isPGDB
                    // makes the storage path below get ".mdb" appended. For example, "C:\out\data"
                    // is shown as "C:\out\data.mdb", while "data.mdb" is shown unchanged.
                    if (!string.Equals(dbExt, ".mdb", StringComparison.OrdinalIgnoreCase))
                        isPGDB = true;
                    result += Resource.SummaryOutputFormatPGDB + Environment.NewLine;
                }
            }
            else if (wizardData.OutputFormat == Localization2.GxTableType.GxShapeFileTableType)
                result += Resource.SummaryOutputFormatShapeFile + Environment.NewLine;

            result += "\t·" + Resource.SummaryDocumentPath + ":";
            if (wizardData.DocumentFormat == GxDocumentType.GxMXDDocumentType)
                result += wizardData.MxdFileName + Environment.NewLine;
            else if (wizardData.DocumentFormat == GxDocumentType.GxMPKDocumentType)
                result += wizardData.MapPackageFileName + Environment.NewLine;
            else if (wizardData.DocumentFormat == GxDocumentType.GxGLDocumentType)
                result += wizardData.GLFileName + Environment.NewLine;
            // Map packages show no separate storage path, only the package file above.
            if (wizardData.DocumentFormat != GxDocumentType.GxMPKDocumentType)
            {
                result += "\t·" + Resource.SummaryStoragePath + ":";
                if (wizardData.OutputFormat == Localization2.GxTableType.GxPersonalGeoDatabaseTableType)
                    result += wizardData.GeodataBaseFileName +
                        (isPGDB == true ? ".mdb" : string.Empty) +
                        Environment.NewLine;
                else if (wizardData.OutputFormat == Localization2.GxTableType.GxShapeFileTableType)
                    result += wizardData.FeatureClassFolderName + Environment.NewLine;
            }

            // The spatial-index option is reported only for shapefile output.
            if (wizardData.OutputFormat == Localization2.GxTableType.GxShapeFileTableType)
            {
                result += "\t·" + Resource.SummaryCreateSpatialIndex + ":";
                switch (wizardData.CreateSpatialIndex)
                {
                    case Configs.CreateSpatialIndexType.CreateIndexNone:
                        result += Resource.No + Environment.NewLine;
                        break;
                    case Configs.CreateSpatialIndexType.CreateIndexAll:
                        result += Resource.Yes + Environment.NewLine;
                        break;
                    case Configs.CreateSpatialIndexType.CreateIndexOnlyIfIndexExists:
                        result += Resource.SummaryOnlyIfIndexExists + Environment.NewLine;
                        break;
                    default:
                        break;
                }
            }

            // Only one of these two options applies, chosen by document type; other document types
            // show neither.
            if (wizardData.DocumentFormat == GxDocumentType.GxMXDDocumentType)
            {
                result += "\t·" + Resource.SummaryOpenNewSession + ":" +
                    (wizardData.OpenNewSession == true ? Resource.Yes : Resource.No) +
                    Environment.NewLine;
            }
            else if (wizardData.DocumentFormat == GxDocumentType.GxGLDocumentType)
            {
                result += "\t·" + Resource.SummaryAdd2CurrentMap + ":" +
                    (wizardData.AddDataToCurrentMap == true ? Resource.Yes : Resource.No) +
                    Environment.NewLine;
            }

            result += "\t·" + Resource.SummaryProjectOutputData + ":" +
                (wizardData.IsProjectOutputData == true ? Resource.Yes : Resource.No) +
                Environment.NewLine;

            // The spatial reference is listed only when projecting. A null reference shows the
            // unknown-type label instead of a name.
            if (wizardData.IsProjectOutputData)
            {
                result += "\t·" + Resource.SummaryOutputSpatialReference + ":" +
                    (wizardData.OutputSpatialReference != null ?
                    wizardData.OutputSpatialReference.Name : Resource.SptialReferenceUnknownTypeLabel) +
                    Environment.NewLine;
            }

            result += "\t·" + Resource.ExtractMap_WriteDomainDescription + ":" +
                (wizardData.WriteDomainDescription == true ? Resource.Yes : Resource.No) +
                Environment.NewLine;
            return result;
        }
        /// <summary>
        /// Returns to the previous page state and passes null as data, so nothing is computed.
        /// </summary>
        private void ExecuteCancel(object parameter)
        {
            this.OnWizardReturn(new WizardReturnEventArgs(VisibilityMode.PageReturn, null));
        }
        /// <summary>
        /// If the application's document is not an IMxDocument, a null map is passed on to
        /// GetExtractionGeometry. The geometry is stored in the model before the event is raised,
        /// so handlers see it.
        /// </summary>
        private void ExecuteFinish(object parameter)
        {
            var pMxDoc = this.app.Document as IMxDocument;
            IMap afocusMap = pMxDoc == null ? null : pMxDoc.FocusMap;
            ((ExtractMapModel)this.DataContext).BoundaryGeometry = ArcGisExtensions.GetExtractionGeometry(afocusMap, (ExtractMapModel)this.DataContext);
            this.OnWizardReturn(new WizardReturnEventArgs(VisibilityMode.PageFinish, this.DataContext));
        }

        /// <summary>
        /// Copies the delegate to a local first, so a handler removed on another thread between the
        /// null check and the call cannot cause a null invocation.
        /// </summary>
        protected virtual void OnWizardReturn(WizardReturnEventArgs e)
        {
            ItemEventHandler handler = this.summaryPageReturnEventHandler;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion
    }
}
