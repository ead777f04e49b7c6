#region Using Directives

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.UI.Common;

#endregion

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// Converts a <see cref="string"/> resource key to the matching icon resource of the current color scheme
    /// </summary>
    /// <seealso cref="IValueConverter" />
    public sealed class ResourceKeyToIconConverter : IValueConverter
    {
        #region Variables

        /// <summary>
        /// The light theme icons URI
        /// </summary>
        private const string LightThemeIconsUri = "/SoldeVik.IxdaVan.UI;component/View/Menu/MenuIcons.xaml";        
                                                
        /// <summary>
        /// The dark theme icons URI
        /// </summary>
        private const string DarkThemeIconsUri = "/SoldeVik.IxdaVan.UI;component/View/Menu/MenuIconsDark.xaml";    

        /// <summary>
        /// The source
        /// </summary>
        private string _source;

        #endregion

        #region  Properties

        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        private string Source
        {
            get
            {
                return _source;
            }
            set
            {
                _source = value;
                InitializeDict();
            }
        }

        /// <summary>
        /// Gets or sets the resources.
        /// </summary>
        private ResourceDictionary Resources { get; set; }

        #endregion

        #region  Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceKeyToIconConverter"/> class.
        /// </summary>
        public ResourceKeyToIconConverter()
        {
            SetSourceByColorScheme(XtUIManager.CurrentColorScheme);
            XtUIManager.ColorSchemeChanged += (sender, args) => { SetSourceByColorScheme(args.NewColorScheme); };
        }

        #endregion

        #region  Methods

        /// <summary>
        /// Initializes the dictionary.
        /// </summary>
        private void InitializeDict()
        {
            try
            {
                var resources = new ResourceDictionary();
                resources.Source = new Uri(Source, UriKind.RelativeOrAbsolute);
                Resources = resources;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        /// <summary>
        /// Sets the source by color scheme.
        /// </summary>
        /// <param name="colorScheme">The color scheme.</param>
        private void SetSourceByColorScheme(ColorSchemeType colorScheme)
        {
            switch (colorScheme)
            {
                case ColorSchemeType.VisualStudio2019_LightBlue:
                case ColorSchemeType.VisualStudio2019_Dark:
                case ColorSchemeType.VisualStudio2019_LightWhite:
                case ColorSchemeType.VisualStudio2019_Colorful:
                case ColorSchemeType.VisualStudio2019_Blue:
                case ColorSchemeType.VisualStudio2019_DarkBlue:
                    Source = LightThemeIconsUri;
                    break;
                case ColorSchemeType.VisualStudioLightBlue:
                case ColorSchemeType.VisualStudioDark:
                case ColorSchemeType.VisualStudioLight:
                case ColorSchemeType.VisualStudioColorful:
                case ColorSchemeType.VisualStudioBlue:
                case ColorSchemeType.VisualStudioDarkBlue:
                    Source = DarkThemeIconsUri;
                    break;
            }
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var resources = Resources;
            if (resources == null) return value;

            var resourceKey = value as string;
            if (resourceKey == null) return value;

            return Resources[resourceKey];
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <exception cref="NotSupportedException"></exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
