/*
 * Provides one-way WPF binding converters and a cell template selector for a selections tree and a
 * property grid. Each converter casts the bound value and returns null, an empty value or zero
 * when the cast or conversion fails, so bad input never reaches the view as an exception, except
 * in ColorSelectorConverter. The template selector maps a property node first by its special
 * customizable kind and then by its CLR type to an XtPropertyType. It then looks that type up in
 * an XtCellTemplatesCollection filled from XAML. No ConvertBack here writes back to the source:
 * each one throws or returns Binding.DoNothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.SelectionsManager;
using SoldeVik.IxdaVan.UI.Common.DragAndDrop;
using SoldeVik.IxdaVan.UI.ViewModel;
using Brush = System.Windows.Media.Brush;
using Color = System.Drawing.Color;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>Converts the items in an observable collection to a SelectionsTreeModel.</summary>
    [ValueConversion(typeof(ObservableCollection<SelectionExtensionItemWrapper>), typeof(SelectionsTreeModel))]
    public sealed class SelectionsTreeModelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The soft cast means any other collection type, such as a plain List, produces null
            // instead of a tree model.
            var items = value as ObservableCollection<SelectionExtensionItemWrapper>;

            if (items == null)
                return null;

            return new SelectionsTreeModel(items);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>Returns the appropriate System.Windows.Media.Brush based on a boolean value.</summary>
    public sealed class ColorSelectorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed bool: the direct unboxing cast throws for null or any
            // other type.
            if ((bool) value == true) // "true" selection color
                return TrueColor;
            else
                return FalseColor; // "false" selection color
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Both brushes are meant to be set in XAML; an unset brush makes Convert return null for
        /// that state.
        /// </summary>
        public Brush TrueColor { get; set; } // Brush for true value
        public Brush FalseColor { get; set; } // Brush for false value
    }

    /// <summary>Returns a BitmapSource image.</summary>
    [ValueConversion(typeof(ActiveLayer), typeof(BitmapSource))]
    public sealed class LayerToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Bitmap newBitmap = null;

            var layer = value as ActiveLayer;

            if (layer != null)
                newBitmap = SelectionsUtilities.GetSmallImage(layer);

            if (newBitmap == null)
                return null;
            IntPtr imagePtr = IntPtr.Zero;

            // GetHbitmap creates a GDI handle separate from the Bitmap, so a zero handle ends the
            // conversion early with null.
            imagePtr = newBitmap.GetHbitmap();
            if (imagePtr == IntPtr.Zero)
                return null;

            try
            {
                return
                    Imaging.CreateBitmapSourceFromHBitmap(imagePtr, IntPtr.Zero, Int32Rect.Empty,
                                                          BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                // Runs in finally so the handle is passed to DeleteObject whether or not
                // CreateBitmapSourceFromHBitmap throws, releasing one GDI object per conversion.
                NativeMethods.DeleteObject(imagePtr);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing leaves the source property untouched instead of throwing when the
            // target changes.
            return Binding.DoNothing;
        }
    }

    /// <summary>Returns the name of an active layer.</summary>
    [ValueConversion(typeof(ActiveLayer), typeof(string))]
    public class LayerToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var layer = value as ActiveLayer;
            // Returns an empty string rather than null so a bound text element shows blank text
            // for a missing layer.
            return layer == null ? string.Empty : layer.Name;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    /// <summary>Adds or subtracts doubles.</summary>
    [ValueConversion(typeof(double), typeof(double))]
    public sealed class DoubleArithmeticConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Starts at zero so a value or parameter that cannot be converted falls through the
            // empty catch and yields 0.
            var result = 0.0;
            try
            {
                // The parameter is the amount to add. For example, value 120 with parameter "-20"
                // gives 100, and value 10 with parameter "-20" gives -10, which the next line
                // clamps to 0. A null parameter converts to 0 and adds nothing.
                result = System.Convert.ToDouble(value) + System.Convert.ToDouble(parameter);
            }
            catch
            {
            }
            // Clamps the result so bound sizes are never negative, NaN or infinite: any result at
            // or below zero becomes 0.
            return Double.IsNaN(result) || Double.IsInfinity(result) || result <= 0 ? 0 : result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>Converts draggable dta object(s) to an ixdaVan selection.</summary>
    public sealed class DraggedDataToSelectionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var data = value as DragAndDropData;

            if (data == null)
                return null;

            // Only drops onto a TreeListItem can become a selection; any other target is logged
            // and yields null.
            var target = data.DropTarget as TreeListItem;

            if (target == null)
            {
                Logger.Info("DropTarget is not a TreeListItem...");
                return null;
            }

            // Node.Tag may not be a SelectionExtensionItemWrapper, in which case null is passed as
            // the target item along with the dragged data.
            return new DraggedDataSelection(target.Node.Tag as SelectionExtensionItemWrapper, data.DraggedData);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Both directions return Binding.DoNothing, so a binding using this converter never updates
    /// either side.
    /// </summary>
    public sealed class XtAccentTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// A non-generic subclass of List lets XAML declare the template list as a property value,
    /// which requires the public parameterless constructor.
    /// </summary>
    public class XtCellTemplatesCollection : List<XtCellTemplate>
    {
        public XtCellTemplatesCollection()
        {
        }
    }

    public class XtCellTemplateSelector : DataTemplateSelector
    {
        public XtCellTemplatesCollection CellTemplates { get; set; }

        /// <summary>
        /// Falls back to the base selector when the item is not an XtPropertyNode or no templates
        /// are configured.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var node = item as XtPropertyNode;
            if (node != null && CellTemplates != null && CellTemplates.Any())
            {
                var customizer = node.Customizer;
                var templateType = customizer.SpecialCustomizableProperty;

                // Special customizable kinds take precedence over the CLR type, so a string
                // property marked as Directory gets the Directory template instead of the String
                // one. Only when no special kind matches is GetPropertyType consulted.
                var property = templateType == XtSpecialCustomizablePropertyType.SmartAddDataFilters
                                   ? XtPropertyType.SmartAddDataFilters
                                   : templateType == XtSpecialCustomizablePropertyType.Directory
                                         ? XtPropertyType.Directory
                                   : templateType == XtSpecialCustomizablePropertyType.MetadataTemplateCustomizer
                                         ? XtPropertyType.MetadataTemplateCustomizer
                                   : templateType == XtSpecialCustomizablePropertyType.UIScale
                                         ? XtPropertyType.UIScale
                                   : templateType == XtSpecialCustomizablePropertyType.Folder
                                         ? XtPropertyType.Folder
                                   : templateType == XtSpecialCustomizablePropertyType.MultiString
                                         ? XtPropertyType.MultiString
                                   : GetPropertyType(customizer.PropertyType);

                // The first template whose type matches wins, so later duplicates are ignored.
                // Without a match the String template is used, and if that is also missing or its
                // DataTemplate is null, the base selector decides.
                var template = CellTemplates.FirstOrDefault(t => t.TemplateType == property) ??
                               CellTemplates.FirstOrDefault(t => t.TemplateType == XtPropertyType.String);

                if (template != null && template.DataTemplate != null)
                    return template.DataTemplate;
            }

            return base.SelectTemplate(item, container);
        }

        private static XtPropertyType GetPropertyType(Type type)
        {
            if (type == typeof(Boolean))
                return XtPropertyType.Bool;
            if (type == typeof(Int32))
                return XtPropertyType.Int;
            if (type == typeof(Double))
                return XtPropertyType.Double;
            if (type == typeof(String))
                return XtPropertyType.String;
            // CultureInfo is grouped with enums so it uses the Enum template, while the
            // ColorSchemeType enum is split out to its own ColorScheme template.
            if (type.IsEnum || type.Equals(typeof(CultureInfo)))
            {
                if (type.Equals(typeof(ColorSchemeType)))
                    return XtPropertyType.ColorScheme;
                return XtPropertyType.Enum;
            }
            // Color is System.Drawing.Color through the alias at the top, not the WPF media color.
            if (type == typeof(Color))
                return XtPropertyType.Color;
            if (type == typeof(IXtSpatialReference))
                return XtPropertyType.SpatialReference;
            // Any unrecognized type maps to String, matching the String fallback used when
            // selecting the template.
            return XtPropertyType.String;
        }
    }

    /// <summary>
    /// Pairs a property type with the DataTemplate used to render cells of that type.
    /// </summary>
    public sealed class XtCellTemplate
    {
        public XtPropertyType TemplateType { get; set; }
        public DataTemplate DataTemplate { get; set; }
    }
}
