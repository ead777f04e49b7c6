/*
 * Backs the page where the user chooses how KML extraction is bounded: not at all, by an extent,
 * or by features from a mask layer. Its parameters live in the tool view model's Parameters
 * collection and are fetched by key on every access. Two child view models, built in the
 * constructor, handle the extent and the layer. The BoundariesType setter stores the choice, has
 * the tool recompute its parameters and raises the tool's error notification. Error and Complete
 * then report only on the child that matches the chosen mode.
 */
using System.Windows;
using System.Windows.Controls;

using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.Windows;
using SoldeVik.IxdaVan.Core.Geoprocessing;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    #region XtKmlBoundariesPageVM

    public sealed class XtKmlBoundariesPageVM : XtBaseParamPageVM
    {
        #region Constructors

        /// <summary>
        /// The base receives the same lookup key that BoundariesTypeParameter uses. Both children
        /// are bound here to ExtentParameter and MaskLayerParameter, so those entries must already
        /// be in _toolVM.Parameters when the page is built.
        /// </summary>
        public XtKmlBoundariesPageVM(IXtTool tool, XtBaseToolVM toolVM) :
            base(tool, toolVM, global::IxdaVan.StringLookup.Decrypt("", 59800))
        {
            // The extent is forced on and its toggle is hidden, because BoundariesType, not the
            // child, decides whether an extent applies.
            ExtentControlVM = new XtExtentControlVM(tool, toolVM, ExtentParameter) { UseExtent = true, ShowUseExtentOption = false };
            DataSourceSelectorVM = new XtDataSourceSelectorVM(tool, toolVM, MaskLayerParameter, false, null) 
            {
                InputFieldWatermark = UI.Properties.Resources.XtKmlBoundariesPage_DataSourceSelectort_Watermark
            };
        }

        #endregion
        #region Properties

        public XtExtentControlVM ExtentControlVM { get; private set; }

        public XtDataSourceSelectorVM DataSourceSelectorVM { get; private set; }

        #endregion
        #region Methods

        protected sealed override UserControl ConstructView()
        {
            return new XtKmlBoundariesPage() { DataContext = this };
        }

        /// <summary>
        /// The children are disposed only on the first explicit disposal, while the base call runs
        /// in every case.
        /// </summary>
        protected sealed override void Dispose(bool disposing)
        {
            if (!this.IsDisposed && disposing)
            {
                ExtentControlVM?.Dispose();
                DataSourceSelectorVM?.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion
        #region Parameters

        /// <summary>
        /// Only the child for the current mode contributes an error. None and any value not listed
        /// give an empty string.
        /// </summary>
        public override string Error
        {
            get
            {
                switch(BoundariesType)
                {
                    case KmlExtractionBoundariesType.None:
                        return string.Empty;
                    case KmlExtractionBoundariesType.Extent:
                        return ExtentControlVM.Error;
                    case KmlExtractionBoundariesType.Features:
                        return DataSourceSelectorVM.Error;
                    default:
                        return string.Empty;
                }
            }
        }

        public override bool Complete
        {
            get
            {
                switch(BoundariesType)
                {
                    case KmlExtractionBoundariesType.None:
                        return true;
                    case KmlExtractionBoundariesType.Extent:
                        return ExtentControlVM.Complete;
                    case KmlExtractionBoundariesType.Features:
                        // Features needs a non-empty layer parameter as well as the child's own
                        // completeness, so an unset layer keeps the page incomplete.
                        return DataSourceSelectorVM.Parameter.IsEmpty == false && DataSourceSelectorVM.Complete;
                    default:
                        return base.Complete;
                }
            }
        }

        #endregion
        #region Nested Parameters

        /// <summary>
        /// Each accessor looks the entry up and casts it on every call, so it always sees whatever
        /// object the collection holds at that moment.
        /// </summary>
        public XtEnumValueParameter<KmlExtractionBoundariesType> BoundariesTypeParameter => (XtEnumValueParameter<KmlExtractionBoundariesType>) _toolVM.Parameters[global::IxdaVan.StringLookup.Decrypt("", 59800)];
        public XtExtentParameter ExtentParameter => (XtExtentParameter) _toolVM.Parameters[global::IxdaVan.StringLookup.Decrypt("", 59178)];
        public XtFeatureLayerParameter MaskLayerParameter => (XtFeatureLayerParameter) _toolVM.Parameters[global::IxdaVan.StringLookup.Decrypt("", 59213)];

        #endregion
        #region UI Binded Properties

        public KmlExtractionBoundariesType BoundariesType
        {
            get { return BoundariesTypeParameter.Value; }
            // Changing is raised before the store and Changed after it. Then the tool recomputes
            // its parameters, and finally the error notification lets Error and Complete be read
            // again against the new mode.
            set
            {
                OnPropertyChanging(global::IxdaVan.StringLookup.Decrypt("", 62488));

                BoundariesTypeParameter.Value = value;
                OnPropertyChanged(global::IxdaVan.StringLookup.Decrypt("", 62488));

                _tool.UpdateParameters(_toolVM.Parameters);
                _toolVM.OnErrorPropertyChange();
            }
        }

        #endregion
    }
    
    #endregion
}
