using System.Collections.Generic;
using System.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools;
using xt = SoldeVik.IxdaVan.UI.Properties.Resources;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// Wraps a <see cref="XtGraphicsLayerSelector"/>.
    /// </summary>
    public sealed class XtGraphicsLayerSelectorVM : XtBaseControlVM
    {
        #region Fields

        /// <summary>
        /// The currently-selected <see cref="IXtLayer"/>.
        /// </summary>
        private IXtLayer _selectedLayer;
        /// <summary>
        /// Are <see cref="XtGraphicsLayerSelector"/> graphics used?
        /// </summary>
        private bool _useSelectedGraphics;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Constructs an instance of <see cref="XtGraphicsLayerSelectorVM"/>.
        /// </summary>
        /// <param name="tool">The <see cref="IXtTool"/> that this instance is for.</param>
        /// <param name="toolVM">The <see cref="XtBaseToolVM"/> that contains this instance.</param>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="tool"/> is <c>null</c>.</exception>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="toolVM"/> is <c>null</c>.</exception>
        public XtGraphicsLayerSelectorVM(IXtTool tool, XtBaseToolVM toolVM) : base(tool, toolVM)
        {
            GraphicsLayers = _toolVM.Document.FocusMap.GraphicsLayers.ToList();
            SelectedGraphicsLayer = GraphicsLayers?.FirstOrDefault();
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// Gets a <see cref="List{T}"/> of <see cref="IXtLayer"/>s representing all of the <see cref="GraphicsLayer"/>s in the
        /// <see cref="XtBaseToolVM.Document"/>.<see cref="IXtDocumentContextWrapper.FocusMap">FocusMap</see>.
        /// </summary>
        public List<IXtLayer> GraphicsLayers { get; }

        /// <summary>
        /// Gets or sets the selected <see cref="GraphicsLayer"/>.  This should be one of the items in
        /// <see cref="GraphicsLayers"/>.  If set to <c>null</c>, a validation error will be presented.
        /// </summary>
        public IXtLayer SelectedGraphicsLayer
        {
            get { return _selectedLayer; }
            set
            {
                _selectedLayer = value;

                OnPropertyChanged(PropertyNames.SelectedGraphicsLayer);
                OnPropertyChanged(PropertyNames.HasSelectedGraphics);
                ValidateSelectedGraphicsLayer();
            }
        }

        /// <summary>
        /// Gets whether <see cref="SelectedGraphicsLayer"/> <see cref="IXtLayer.HasSelection">has any selected graphics</see>.
        /// </summary>
        public bool HasSelectedGraphics
        {
            get { return _selectedLayer != null && _selectedLayer.HasSelection; }
        }

        /// <summary>
        /// Gets or sets whether selected graphics should be used in geoprocessing.
        /// </summary>
        public bool UseSelectedGraphics
        {
            get { return _useSelectedGraphics; }
            set
            {
                _useSelectedGraphics = value;
                OnPropertyChanged(PropertyNames.UseSelectedGraphics);
            }
        }

        /// <summary>
        /// Gets the label of the <see cref="XtGraphicsLayerSelector"/> checkbox.
        /// </summary>
        public string SelectedGraphicsContent
        {
            get { return xt.XtGraphicsLayerSelector_Label_SelectedGraphics; }
        }

        #endregion // Properties

        /// <summary>
        /// Validates <see cref="SelectedGraphicsLayer"/>.
        /// </summary>
        private void ValidateSelectedGraphicsLayer()
        {
            IXtValidationResult val = SelectedGraphicsLayer == null ?
                XtValidationResultUtils.Fail(xt.XtGraphicsLayerSelector_Error_NoGraphicsLayer, XtErrorType.Critical)
                : XtValidationResultUtils.Success();

            SetMessages(PropertyNames.SelectedGraphicsLayer, val);
        }
    }
}
