using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

using System.Reflection;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using System;
using SoldeVik.IxdaVan.Tools.Properties;
using System.Windows.Media;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Customization;

namespace SoldeVik.IxdaVan.UI.Common
{
    public static class XtUIManager
    {
        /// <summary>
        /// Occurs when [show left panel in dialogs is changed].
        /// </summary>
        public static event EventHandler<bool> ShowLeftPanelChanged;

        /// <summary>
        /// Occurs when [UI coefficient changed].
        /// </summary>
        public static event EventHandler<UICoefficientChangedArgs> UICoefficientChanged;

        /// <summary>
        /// Occurs when [header font size changed].
        /// </summary>
        public static event EventHandler<HeaderFontSizeType> HeaderFontSizeChanged;

        /// <summary>
        /// Occurs when [color scheme changed].
        /// </summary>
        public static event EventHandler<ColorSchemeChangedEventArgs> ColorSchemeChanged;

        private static List<ColorScheme> _colorSchemes;

        /// <summary>
        /// The resource key of the overall UI scale
        /// </summary>
        private const string OverallUIScaleResourceKey = "XtUIScale";

        /// <summary>
        /// The dialog left panel width
        /// </summary>
        public static readonly double DialogLeftPanelWidth = 280;

        /// <summary>
        /// The dialog left panel inverse width
        /// </summary>
        public static readonly double DialogLeftPanelInverseWidth = -DialogLeftPanelWidth;

        /// <summary>
        /// The wizard minimum Height
        /// </summary>
        public static readonly double WizardMinHeight = 600;

        /// <summary>
        /// The wizard minimum width
        /// </summary>
        public static readonly double WizardMinWidth = 1020;

        /// <summary>
        /// The font sizes base values (unscaled)
        /// </summary>
        private static readonly Dictionary<string, double> FontSizeBaseValues =
            new Dictionary<string, double>
                {
                    { "HeaderTextBlockStyle.FontSize", 24 }, 
                    { "SubHeaderTextBlockStyle.FontSize", 24 }
                };

        /// <summary>
        /// The margins base values (unscaled)
        /// </summary>
        private static readonly Dictionary<string, double> MarginBaseValues =
            new Dictionary<string, double>
                {
                    { "HeaderTextBlockStyle.Margin", 29 }, 
                    { "TitleTextBlockStyle.Margin", 30 }, 
                    { "DetailTextBlockStyle.Margin", 20 }, 
                    { "StepCaptionTextBlockStyle.Margin", 10 }, 
                    { "CaptionTextBlockStyle.Margin", 5 }
                };

        /// <summary>
        /// The header font size values
        /// </summary>
        private static readonly Dictionary<HeaderFontSizeType, double> HeaderFontSizeScales =
            new Dictionary<HeaderFontSizeType, double>
                {
                    { HeaderFontSizeType.Compact, .85 }, 
                    { HeaderFontSizeType.Standard, 1.0 }
                };

        /// <summary>
        /// The vertical spaces size values
        /// </summary>
        private static readonly Dictionary<VerticalSpacesSizeType, double> VerticalSpacesSizeScales =
            new Dictionary<VerticalSpacesSizeType, double>
                {
                    { VerticalSpacesSizeType.Compact, .40 }, 
                    { VerticalSpacesSizeType.Standard, 1.0 }
                };

        /// <summary>
        /// Gets the system colors.
        /// </summary>
        /// <param name="colorSchemeType">Type of the color scheme.</param>
        /// <returns></returns>
        public static Color GetAccentColor(ColorSchemeType colorSchemeType)
        {
            switch (colorSchemeType)
            {
                case ColorSchemeType.Light_Blue:
                case ColorSchemeType.Dark_Blue:
                    return Color.FromRgb(0x36, 0xAD, 0xDF);
                case ColorSchemeType.Light_Brown:
                case ColorSchemeType.Dark_Brown:
                    return Color.FromRgb(0x8c, 0x62, 0x4a);
                case ColorSchemeType.Light_Steel:
                case ColorSchemeType.Dark_Steel:
                    return Color.FromRgb(0x7f, 0x8d, 0x98);
                case ColorSchemeType.Light_Green:
                case ColorSchemeType.Dark_Green:
                    return Color.FromRgb(0x43, 0xad, 0x41);
                case ColorSchemeType.Light_MidnightBlue:
                case ColorSchemeType.Dark_MidnightBlue:
                    return Color.FromRgb(0x58, 0x75, 0x93);
                case ColorSchemeType.Light_Olive:
                case ColorSchemeType.Dark_Olive:
                    return Color.FromRgb(0x6F, 0x85, 0x61);
                default:
                    return Color.FromRgb(0, 0, 0);
            }
        }

        /// <summary>
        /// Gets the color schemes.
        /// </summary>
        /// <value>
        /// The color schemes.
        /// </value>
        public static IEnumerable<ColorScheme> ColorSchemes
        {
            get
            {
                if (_colorSchemes == null)
                {
                    string[] colorSchemeNames = Enum.GetNames(typeof(ColorSchemeType));
                    _colorSchemes = new List<ColorScheme>();

                    for (int i = 0; i < colorSchemeNames.Length; i++)
                    {
                        string colorSchemeName = colorSchemeNames[i];
                        
                        try
                        {
                            var uri = new Uri(@"/IxdaVan;component/UIManagement/Themes/" + colorSchemeName.Replace("_", "") + ".xaml", UriKind.RelativeOrAbsolute);
                            _colorSchemes.Add(new ColorScheme(colorSchemeName, uri));
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex, "Fehler beim Laden des Farbschemas " + colorSchemeName + ".");
                        }
                    }
                }

                return _colorSchemes;
            }
        }

        /// <summary>
        /// Gets the XtBehavior.
        /// </summary>
        /// <value>
        /// The XtBehavior.
        /// </value>
        private static XtBehaviorTool Behavior
        {
            get { return XtSingleton<XtBehaviorTool>.Instance; }
        }

        /// <summary>
        /// Gets the width of the dialog left panel actual.
        /// </summary>
        /// <value>
        /// The width of the dialog left panel actual.
        /// </value>
        public static double DialogLeftPanelActualWidth
        {
            get { return DialogLeftPanelWidth * CurrentUIScale; }
        }



        /// <summary>
        /// Gets the current color scheme.
        /// </summary>
        /// <value>
        /// The current color scheme.
        /// </value>
        public static ColorSchemeType CurrentColorScheme
        {
            get { return Behavior.Theme.ColorScheme; }
        }



        /// <summary>
        /// Gets the current UI scale.
        /// </summary>
        /// <value>
        /// The current UI scale.
        /// </value>
        public static double CurrentUIScale
        {
            get
            {
                XtBehaviorTool behavior = Behavior;
                return behavior == null ? 1 : behavior.View.UIScale;
            }
        }

        /// <summary>
        /// Gets the current size of the header font.
        /// </summary>
        /// <value>
        /// The current size of the header font.
        /// </value>
        public static HeaderFontSizeType CurrentHeaderFontSize
        {
            get
            {
                XtBehaviorTool behavior = Behavior;
                return behavior == null
                           ? HeaderFontSizeType.Standard
                           : behavior.View.HeaderFontSize;
            }
        }



        

        /// <summary>
        /// Gets or sets a value indicating whether [show left panel in dialogs].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show left panel in dialogs]; otherwise, <c>false</c>.
        /// </value>
        public static bool ShowLeftPanelInDialogs
        {
            get
            {
                XtBehaviorTool behavior = Behavior;
                return behavior == null || behavior.View.ShowLeftPanelInDialogs;
            }
            set
            {
                XtBehaviorTool behavior = Behavior;
                if (behavior == null)
                {
                    return;
                }
                behavior.View.ShowLeftPanelInDialogs = value;
                XtToolCustomizer.Save(behavior);
            }
        }

        /// <summary>
        /// Gets the color scheme.
        /// </summary>
        /// <param name="colorSchemeName">Name of the color scheme.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        public static ColorScheme GetColorScheme(string colorSchemeName)
        {
            if (colorSchemeName == null)
            {
                throw new ArgumentNullException("colorSchemeName");
            }

            return ColorSchemes.FirstOrDefault(a => a.Name.Equals(colorSchemeName, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Gets the color scheme.
        /// </summary>
        /// <param name="colorSchemeType">Type of the color scheme.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">colorSchemeType</exception>
        public static ColorScheme GetColorScheme(ColorSchemeType colorSchemeType)
        {
            if (!Enum.IsDefined(typeof(ColorSchemeType), colorSchemeType))
            {
                throw new ArgumentException(string.Format("Der Aufzählungstyp {0} ist nicht definiert.", colorSchemeType),
                                            "colorSchemeType");
            }
            return GetColorScheme(colorSchemeType.ToString());
        }
        
        /// <summary>
        /// Applies the style to the specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public static void ApplyStyle(FrameworkElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            // Request the current theme to have it loaded at least once.
            var currentTheme = Behavior.Theme;

            ApplySpecificStyle(element, Behavior.Theme.ColorScheme);
        }

        /// <summary>
        /// Applies the scale.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="scale">The scale.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static void ApplyScale(FrameworkElement element, double scale)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            foreach (XtUIScaleType scaleType in Enum.GetValues(typeof(XtUIScaleType)))
            {
                ApplyScale(element, scaleType, scale);
            }
        }

        /// <summary>
        /// Applies the scale.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="scaleType">The scale type.</param>
        /// <param name="scale">The scale.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static void ApplyScale(FrameworkElement element, XtUIScaleType scaleType, double? scale = null)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            XtBehaviorTool behavior = Behavior;
            if (behavior == null)
            {
                return;
            }
            switch (scaleType)
            {
                case XtUIScaleType.Overall:
                    ApplySpecificScale(element, XtUIScaleType.Overall, scale ?? behavior.View.UIScale);
                    break;
                case XtUIScaleType.Font:
                    ApplySpecificScale(element, XtUIScaleType.Font, HeaderFontSizeScales[behavior.View.HeaderFontSize]);
                    break;
                case XtUIScaleType.VerticalSpace:
                    ApplySpecificScale(element, XtUIScaleType.VerticalSpace,
                                VerticalSpacesSizeScales[behavior.View.VerticalSpacesSize]);
                    break;
            }
        }




        

        /// <summary>
        /// Applies the specific scale.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="scale">The scale.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static void ApplySpecificScale(FrameworkElement element, double scale)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            foreach (XtUIScaleType scaleType in Enum.GetValues(typeof(XtUIScaleType)))
            {
                ApplySpecificScale(element, scaleType, scale);
            }
        }

        /// <summary>
        /// Applies the specific scale.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="scaleType">The scale type.</param>
        /// <param name="scale">The scale.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static void ApplySpecificScale(FrameworkElement element, XtUIScaleType scaleType, double scale)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            var userControl = element as System.Windows.Controls.UserControl;
            var window = element as Window;

            if (userControl != null || window != null)
            {
                // Apply scale to own resources
                ResourceDictionary resources = element.Resources;
                if (resources != null)
                {
                    switch (scaleType)
                    {
                        case XtUIScaleType.Overall:
                            resources[OverallUIScaleResourceKey] = scale;
                            break;
                        case XtUIScaleType.Font:
                            foreach (var fontSize in FontSizeBaseValues)
                            {
                                resources[fontSize.Key] = fontSize.Value * scale;
                            }
                            break;
                        case XtUIScaleType.VerticalSpace:
                            foreach (var margin in MarginBaseValues)
                            {
                                resources[margin.Key] = margin.Value * scale;
                            }
                            break;
                    }
                }
            }

            foreach (var child in element.GetChildObjects(true).OfType<FrameworkElement>())
            {
                ApplySpecificScale(child, scaleType, scale);
            }
        }

        /// <summary>
        /// Applies the specific style.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="colorSchemeType">Type of the color scheme.</param>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        public static void ApplySpecificStyle(FrameworkElement element, ColorSchemeType colorSchemeType)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            ColorScheme colorScheme = GetColorScheme(colorSchemeType.ToString());
            if (colorScheme == null)
            {
                return;
            }
            ApplyStyleInternal(element, colorScheme);
        }

        /// <summary>
        /// Called to update a color scheme.
        /// </summary>
        /// <param name="oldColorScheme">The old color scheme.</param>
        /// <param name="newColorScheme">The new color scheme.</param>
        public static void OnColorSchemeChanged(ColorSchemeType oldColorScheme, ColorSchemeType newColorScheme)
        {
            // Raise the event
            EventHandler<ColorSchemeChangedEventArgs> handler = ColorSchemeChanged;
            if (handler == null)
            {
                return;
            }
            handler(null, new ColorSchemeChangedEventArgs(oldColorScheme, newColorScheme));
        }

        /// <summary>
        /// Called to update the header font size.
        /// </summary>
        /// <param name="value">The value.</param>
        public static void OnHeaderFontSizeChanged(HeaderFontSizeType value)
        {
            OnUICoefficientChanged(XtUIScaleType.Font, HeaderFontSizeScales[value]);
            // Raise the event
            EventHandler<HeaderFontSizeType> handler = HeaderFontSizeChanged;
            if (handler == null)
            {
                return;
            }
            handler(null, value);
        }

        /// <summary>
        /// Called to update the vertical spaces size.
        /// </summary>
        /// <param name="value">The value.</param>
        public static void OnVerticalSpacesSizeChanged(VerticalSpacesSizeType value)
        {
            OnUICoefficientChanged(XtUIScaleType.VerticalSpace, VerticalSpacesSizeScales[value]);
        }

        /// <summary>
        /// Called to update the UI coefficients.
        /// </summary>
        /// <param name="scaleType">Type of the scale.</param>
        /// <param name="value">The value.</param>
        public static void OnUICoefficientChanged(XtUIScaleType scaleType, double value)
        {
            // Raise the event
            EventHandler<UICoefficientChangedArgs> handler = UICoefficientChanged;
            if (handler == null)
            {
                return;
            }
            handler(null, new UICoefficientChangedArgs(scaleType, value));
        }

        /// <summary>
        /// Called to update the left panel setting.
        /// </summary>
        /// <param name="showLeftPanel">if set to <c>true</c> [show left panel].</param>
        public static void OnShowLeftPanelChanged(bool showLeftPanel)
        {
            // Raise the event
            EventHandler<bool> handler = ShowLeftPanelChanged;
            if (handler == null)
            {
                return;
            }
            handler(null, showLeftPanel);
        }

        #region Services

        /// <summary>
        /// Sets the wizard minimum size.
        /// </summary>
        /// <param name="window">The window.</param>
        public static void SetWizardMinSize(Window window)
        {
            double wizardMinWidth = WizardMinWidth;
            if (!ShowLeftPanelInDialogs)
            {
                wizardMinWidth -= DialogLeftPanelWidth;
            }

            SetDialogMinSize(window, wizardMinWidth * CurrentUIScale, WizardMinHeight * CurrentUIScale);
        }

        /// <summary>
        /// Sets the dialog size.
        /// </summary>
        /// <param name="window">The window.</param>
        /// <param name="minWidth">Width of the minimum.</param>
        /// <param name="minHeight">Height of the minimum.</param>
        public static void SetDialogMinSize(Window window, double minWidth, double minHeight)
        {
            if (window == null)
            {
                return;
            }
            WindowState windowState = window.WindowState;
            if (windowState == WindowState.Maximized)
            {
                //we are maximized, so ensure the dialog fits into the active screen
                var windowInteropHelper = new System.Windows.Interop.WindowInteropHelper(window);

                var activeScreenWorkingSize = Screen.FromHandle(
                    windowInteropHelper.Handle).WorkingArea;

                minWidth = Math.Min(minWidth, activeScreenWorkingSize.Width);
                minHeight = Math.Min(minHeight, activeScreenWorkingSize.Height);
            }
            else if (windowState == WindowState.Normal)
            {
                //we are in normal state, so we have to test compatibility with all screens
                IEnumerable<System.Drawing.Rectangle> workingAreas = from s in Screen.AllScreens select s.Bounds;

                minWidth = Math.Min(minWidth, workingAreas.Min(b => b.Width));
                minHeight = Math.Min(minHeight, workingAreas.Min(b => b.Height));
            }

            window.MinHeight = minHeight;
            window.MinWidth = minWidth;
        }

        /// <summary>
        /// Sets the window to a specified width, keeping it entirely on the screen
        /// </summary>
        /// <param name="window">The window.</param>
        /// <param name="width">The width.</param>
        public static void SetWindowWidth(Window window, double width)
        {
            if (window == null)
            {
                return;
            }

            double tooFar = window.Left + width - SystemParameters.VirtualScreenWidth;

            if (tooFar > 0)
            {
                //can't fit all on screen. reduce the width to fit the virtual screen
                width -= tooFar;
            }

            window.Width = width;
        }

        #endregion

        #region Applying ColorSchemes

        /// <summary>
        /// Applies the style internal.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="colorScheme">The color scheme.</param>
        private static void ApplyStyleInternal(FrameworkElement element, ColorScheme colorScheme)
        {
            if (element == null)
            {
                return;
            }
            if (colorScheme != null)
            {
                ApplyResourceDictionary(colorScheme.Resources, element.Resources);
            }

            foreach (var child in LogicalTreeHelper.GetChildren(element).OfType<FrameworkElement>())
            {
                ApplyStyleInternal(child, colorScheme);
            }
        }

        /// <summary>
        /// Applies the resource dictionary.
        /// </summary>
        /// <param name="newResourceDictionary">The new resource dictionary.</param>
        /// <param name="oldResourceDictionary">The resource dictionary to update.</param>
        private static void ApplyResourceDictionary(ResourceDictionary newResourceDictionary, ResourceDictionary oldResourceDictionary)
        {
            oldResourceDictionary.BeginInit();

            // For each container in the collection ...
            foreach (ResourceDictionary container in FlattenResourceDictionaries(newResourceDictionary))
            {
                // For each value in the conatainer ...
                foreach (DictionaryEntry entry in container)
                {
                    // Reset value entry.
                    oldResourceDictionary[entry.Key] = entry.Value;
                }
            }

            oldResourceDictionary.EndInit();
        }

        private static IEnumerable<ResourceDictionary> FlattenResourceDictionaries(ResourceDictionary resourceDictionary)
        {
            return new[] { resourceDictionary }
                .Concat(resourceDictionary.MergedDictionaries.SelectMany(rd => FlattenResourceDictionaries(rd)));
        }

        #endregion
    }
}
