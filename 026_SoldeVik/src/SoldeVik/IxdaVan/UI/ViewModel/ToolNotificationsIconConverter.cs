#region Using Directives

using System;
using System.Windows;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.UI.Common;

#endregion

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// Converts a <see cref="string" /> tool name into an icon <see cref="object" />
    /// </summary>
    public sealed class ToolNotificationsIconConverter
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
        /// The light theme icons
        /// </summary>
        private ResourceDictionary _lightThemeIcons;

        /// <summary>
        /// The dark theme icons
        /// </summary>
        private ResourceDictionary _darkThemeIcons;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the light resources.
        /// </summary>
        private ResourceDictionary LightResources => _lightThemeIcons ?? (_lightThemeIcons = InitializeDict(true));

        /// <summary>
        /// Gets the dark resources.
        /// </summary>
        private ResourceDictionary DarkResources => _darkThemeIcons ?? (_darkThemeIcons = InitializeDict(false));

        #endregion

        #region Methods

        /// <summary>
        /// Initializes the resource dictionary.
        /// </summary>
        /// <param name="useLightTheme">if set to <c>true</c> [use light theme].</param>
        /// <returns></returns>
        private ResourceDictionary InitializeDict(bool useLightTheme)
        {
            try
            {
                var resources = new ResourceDictionary();
                resources.Source = new Uri(useLightTheme ? LightThemeIconsUri : DarkThemeIconsUri,
                    UriKind.RelativeOrAbsolute);
                return resources;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
            return null;
        }

        /// <summary>
        /// Gets the tool icon.
        /// </summary>
        /// <param name="iconName">Name of the icon.</param>
        /// <param name="useLightTheme">if set to <c>true</c> [use light theme].</param>
        /// <returns></returns>
        public object GetToolIcon(string iconName, bool useLightTheme)
        {
            var resources = useLightTheme ? LightResources : DarkResources;
            if (resources == null) return null;

            return resources[iconName];
        }
        #endregion
    }
}
