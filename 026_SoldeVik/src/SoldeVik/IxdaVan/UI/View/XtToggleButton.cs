/*
 * Toggle button tied to one enum value. Once both ValuePath and Value are known, it two-way binds
 * IsChecked to the DataContext property at ValuePath through EnumToBooleanConverter, passing Value
 * as the parameter. It also binds Caption to the enum's name and ToolTip to its description. Each
 * change to either property rebuilds these bindings, taking the other property's current value.
 * Icon and IconVisibility are plain properties for the control template.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace SoldeVik.IxdaVan.UI.View
{
    public class XtToggleButton : ToggleButton
    {
        #region DependencyProperty

        /// <summary>
        /// The three converters are stateless instances created once in the static constructor and
        /// shared by every button.
        /// </summary>
        private static readonly EnumToBooleanConverter EnumToBooleanConverter;

        private static readonly EnumToNameConverter EnumToNameConverter;

        private static readonly EnumToDescriptionConverter EnumToDescriptionConverter;

        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(global::IxdaVan.StringLookup.Decrypt("", 63348), typeof(Visual), typeof(XtToggleButton),
            new PropertyMetadata(null));


        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register(global::IxdaVan.StringLookup.Decrypt("", 57651), typeof(string), typeof(XtToggleButton),
            new PropertyMetadata(null));

        /// <summary>
        /// The callback passes the new path with a null value; SetBindings then reads Value from
        /// the control.
        /// </summary>
        public static readonly DependencyProperty ValuePathProperty = DependencyProperty.Register(global::IxdaVan.StringLookup.Decrypt("", 59173), typeof(string), typeof(XtToggleButton),
            new PropertyMetadata(null, (obj, args) => SetBindings(obj as XtToggleButton, (string)args.NewValue, null)));

        public static readonly DependencyProperty IconVisibilityProperty = DependencyProperty.Register(global::IxdaVan.StringLookup.Decrypt("", 62691), typeof(Visibility), typeof(XtToggleButton), 
            new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Mirror of the ValuePath callback: the new value is passed and the path is read from
        /// ValuePath.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(global::IxdaVan.StringLookup.Decrypt("", 58246), typeof(Enum), typeof(XtToggleButton),
            new PropertyMetadata(null,(obj, args) => SetBindings(obj as XtToggleButton, null, (Enum)args.NewValue)));

        [Browsable(true)]
        public Visual Icon
        {
            get => (Visual)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        [Browsable(true)]
        public string Caption
        {
            get => (string)GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        [Browsable(true)]
        public string ValuePath
        {
            get => (string)GetValue(ValuePathProperty);
            set => SetValue(ValuePathProperty, value);
        }

        public Visibility IconVisibility
        {
            get => (Visibility)GetValue(IconVisibilityProperty);
            set => SetValue(IconVisibilityProperty, value);
        }

        [Browsable(true)]
        public Enum Value
        {
            get => (Enum)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }
        #endregion
        static XtToggleButton()
        {
            // Points the default style key at this type, so the theme style defined for
            // XtToggleButton applies instead of ToggleButton's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(XtToggleButton), new FrameworkPropertyMetadata(typeof(XtToggleButton)));
            EnumToBooleanConverter = new EnumToBooleanConverter();
            EnumToNameConverter = new EnumToNameConverter();
            EnumToDescriptionConverter = new EnumToDescriptionConverter();
        }

        #region SetBindings

        private static void SetBindings(XtToggleButton radioButton, string valuePath, Enum value)
        {
            if (!(radioButton is null))
            {
                // The argument from the changed property wins. For example, after a Value change
                // the path is null here and falls back to ValuePath.
                valuePath = string.IsNullOrEmpty(valuePath) ? radioButton.ValuePath : valuePath;

                if (value is null)
                {
                    value = radioButton.Value;
                }

                // Both must be present. If Value is set in markup before ValuePath, the first call
                // returns here and the second call builds the bindings. Clearing either property
                // also returns here, so the earlier bindings stay in place.
                if (string.IsNullOrEmpty(valuePath) || value is null)
                {
                    return;
                }

                // No Source is set, so the path resolves against the DataContext. The
                // PropertyChanged trigger writes back to the source as soon as the button is
                // toggled.
                var checkedBinding = new Binding(valuePath)
                {
                    Mode = BindingMode.TwoWay,
                    Converter = EnumToBooleanConverter,
                    ConverterParameter = value,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };

                // The enum value itself is the source with no path, so the converter receives the
                // value directly.
                var captionBinding = new Binding
                {
                    Mode = BindingMode.OneWay,
                    Source = value,
                    Converter = EnumToNameConverter
                };

                var descriptionBinding = new Binding
                {
                    Mode = BindingMode.OneWay,
                    Source = value,
                    Converter = EnumToDescriptionConverter
                };

                // Lets the description tooltip appear even while the button is disabled.
                ToolTipService.SetShowOnDisabled(radioButton, true);
                // SetBinding replaces any earlier binding on the same property, so repeated
                // rebuilds do not stack bindings.
                BindingOperations.SetBinding(radioButton, IsCheckedProperty, checkedBinding);
                BindingOperations.SetBinding(radioButton, ToolTipProperty, descriptionBinding);
                BindingOperations.SetBinding(radioButton, CaptionProperty, captionBinding);
            }
        }
        #endregion
    }
}
