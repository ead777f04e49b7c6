using System;
using System.Linq;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.IxdaVan.Tools.Utils
{
    /// <summary>
    /// Provides access to default ArcMap Color Selector dialog
    /// </summary>
    public sealed class XtColorSelectorProvider
    {
        private ESRI.ArcGIS.Framework.IColorSelector _colorSelector;
        private System.Windows.Media.Color _mediaColor;
        private System.Drawing.Color _drawingColor;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the XtColorSelectorProvider class.
        /// </summary>
        /// <param name="color">The default color.</param>
        public XtColorSelectorProvider(System.Drawing.Color color)
        {
            var esriColor = ColorFactory.Instance.CreateColor(color);
            InitColorSelector(esriColor);
        }

        /// <summary>
        /// Initializes a new instance of the XtColorSelectorProvider class.
        /// </summary>
        /// <param name="color">The default color.</param>
        public XtColorSelectorProvider(System.Windows.Media.Color color)
        {
            var esriColor = ColorFactory.Instance.CreateColor(color);
            InitColorSelector(esriColor);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the available default color categories.
        /// </summary>
        public string[] Categories
        {
            get
            {
                return ArcGisUtils.ArcMapDocument?.StyleGallery?.get_Categories(global::IxdaVan.StringLookup.Decrypt("", 60972)).AsEnumerable().Where(x => !string.IsNullOrWhiteSpace(x)).ToArray() ?? new string[] { };
            }
        }

        /// <summary>
        /// Gets or sets the selected media color.
        /// </summary>
        public System.Windows.Media.Color MediaColor
        {
            get { return _mediaColor; }
            private set { _mediaColor = value; }
        }

        /// <summary>
        /// Gets or sets the selected drawing color.
        /// </summary>
        public System.Drawing.Color DrawingColor
        {
            get { return _drawingColor; }
            private set { _drawingColor = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Shows the Color Selector.
        /// </summary>
        /// <param name="parentHwnd">The parent window handle.</param>
        /// <returns>True if user selected a color; otherwise false.</returns>
        public bool? ShowDialog(IntPtr parentHwnd)
        {
            if (_colorSelector == null)
                return false;

            bool? result = null;

            try
            {
                result = (_colorSelector.DoModal(parentHwnd.ToInt32()));
                if (result == true)
                {
                    MediaColor = ColorFactory.Instance.CreateMediaColor(_colorSelector.Color);
                    DrawingColor = ColorFactory.Instance.CreateDrawingColor(_colorSelector.Color);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Saves the currently selected color to the default StyleGallery.
        /// </summary>
        /// <param name="name">The name for the color.</param>
        /// <param name="category">The category in which to save the color.</param>
        public void SaveColor(string name, string category)
        {
            if (_colorSelector == null)
                return;

            var styleGallery = ArcGisUtils.ArcMapDocument?.StyleGallery;
            if (styleGallery == null)
                return;

            var color = _colorSelector.Color;
            var item = new ESRI.ArcGIS.Framework.StyleGalleryItemClass
            {
                Item = color,
                Name = name,
                Category = category
            };
            styleGallery.AddItem(item);
        }
        #endregion

        #region Private Methods
        private void InitColorSelector(ESRI.ArcGIS.Display.IColor color)
        {
            _colorSelector = new ESRI.ArcGIS.Framework.ColorSelectorClass
            {
                Color = color
            };
        }
        #endregion
    }
}
