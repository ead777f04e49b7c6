/*
 * Builds a DataGrid template column whose header, visibility and checkbox cells are all driven by
 * one aggregation type. Setting Aggregation, DataContextSource or CellCheckBoxStyle rebuilds the
 * column, but only once all three are set, so the order they are assigned in does not matter.
 * Header and visibility bind to dictionaries on the DataContextSource object keyed by aggregation
 * type. Each cell's CheckBox binds to a per-row dictionary keyed the same way. The nested
 * converters select this column's entry because Aggregation is passed to them as the
 * ConverterParameter.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.View
{
    public sealed class XtAggregationControlColumn : DataGridTemplateColumn
    {
        /// <summary>
        /// Null until assigned, and ConstructColumn does nothing while it is null.
        /// </summary>
        private AggregationType? _aggregation;
        private object _dataContextSource;
        private Style _cellCheckBoxStyle;

        public XtAggregationControlColumn()
        {
            MinWidth = 40;
        }

        public AggregationType? Aggregation
        {
            get { return _aggregation; }
            // Nullable equality compares values, so assigning the same aggregation again does not
            // rebuild the bindings and template.
            set
            {
                if (value == _aggregation)
                {
                    return;
                }
                _aggregation = value;
                ConstructColumn();
            }
        }

        public object DataContextSource
        {
            get { return _dataContextSource; }
            set
            {
                // For object this is reference equality, so a different but equal instance still
                // triggers a rebuild.
                if (value == _dataContextSource)
                {
                    return;
                }
                _dataContextSource = value;
                ConstructColumn();
            }
        }

        public Style CellCheckBoxStyle
        {
            get { return _cellCheckBoxStyle; }
            set
            {
                if (value == _cellCheckBoxStyle)
                {
                    return;
                }
                _cellCheckBoxStyle = value;
                ConstructColumn();
            }
        }

        /// <summary>
        /// Each full run replaces the earlier header and visibility bindings and the cell template.
        /// For example, assigning Aggregation, then DataContextSource, then the style returns early
        /// twice and builds on the third call. Later changing Aggregation re-points everything to
        /// the new key.
        /// </summary>
        private void ConstructColumn()
        {
            if (!Aggregation.HasValue || DataContextSource == null || CellCheckBoxStyle == null)
            {
                return;
            }
            SetHeaderBinding();
            SetVisibilityBinding();
            SetCellTemplate();
        }

        private void SetHeaderBinding()
        {
            // The Source is set explicitly because a DataGridColumn has no DataContext of its own.
            // The path is formed by formatting the view-model property name into fixed text.
            Binding b = new Binding(string.Format("Computed {0}", XtAggregationControlVM.PropertyNames.AggregationColumnHeaders))
            {
                Source = DataContextSource, Converter = Converters.HeaderConverterInstance, ConverterParameter = Aggregation, Mode = BindingMode.OneWay
            };
            BindingOperations.SetBinding(this, HeaderProperty, b);
        }


        private void SetVisibilityBinding()
        {
            // The column collapses when the source dictionary maps this aggregation to false.
            Binding b = new Binding(string.Format("Computed {0}", XtAggregationControlVM.PropertyNames.AggregationColumnEnabled))
            {
                Source = DataContextSource, Converter = Converters.VisibilityConverterInstance, ConverterParameter = Aggregation, Mode = BindingMode.OneWay
            };
            BindingOperations.SetBinding(this, VisibilityProperty, b);
        }

        #region Cell Template
        private void SetCellTemplate()
        {
            // A new CheckBox is created from this factory for every cell. Its binding paths
            // resolve against that row's item.
            FrameworkElementFactory f = new FrameworkElementFactory(typeof(CheckBox));
            // TwoWay with PropertyChanged, so each click is written back immediately through
            // AggregationIsCheckedConverter.ConvertBack.
            f.SetBinding(ToggleButton.IsCheckedProperty, new Binding(XtAggregationFieldVM.PropertyNames.AggregationPropertyName)
            {
                Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Converter = Converters.AggregationIsCheckedInstance, ConverterParameter = Aggregation
            });
            // Hides the checkbox in rows whose dictionary has no entry for this aggregation.
            f.SetBinding(UIElement.VisibilityProperty, new Binding(XtAggregationFieldVM.PropertyNames.AggregationPropertyName)
            {
                Mode = BindingMode.OneWay, Converter = Converters.AggregationVisibilityInstance, ConverterParameter = Aggregation
            });
            // The checkbox label is the field name stored for this aggregation, or empty when
            // there is none.
            f.SetBinding(ContentControl.ContentProperty, new Binding(XtAggregationFieldVM.PropertyNames.AggregationPropertyName)
            {
                Mode = BindingMode.OneWay, Converter = Converters.AggregationFieldNameInstance, ConverterParameter = Aggregation
            });
            f.SetValue(FrameworkElement.StyleProperty, CellCheckBoxStyle);
            CellTemplate = new DataTemplate { VisualTree = f };
        }
        #endregion  Cell Template

        #region Converters
        /// <summary>
        /// Shared instances work for every column because the converters hold no state and receive
        /// the aggregation only through the parameter.
        /// </summary>
        private static class Converters
        {
            public static readonly HeaderConverter HeaderConverterInstance = new HeaderConverter();
            public static readonly VisibilityConverter VisibilityConverterInstance = new VisibilityConverter();
            public static readonly AggregationIsCheckedConverter AggregationIsCheckedInstance = new AggregationIsCheckedConverter();
            public static readonly AggregationFieldNameConverter AggregationFieldNameInstance = new AggregationFieldNameConverter();
            public static readonly AggregationVisibilityConverter AggregationVisibilityInstance = new AggregationVisibilityConverter();
        }
        #endregion Converters

        #region Nested Converter Classes
        private sealed class HeaderConverter : IValueConverter
        {
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // The dictionary must hold an entry for the aggregation, because the indexer is
                // used without a key check.
                IDictionary<AggregationType, XtAggregationColumnHeader> _ = (IDictionary<AggregationType, XtAggregationColumnHeader>)value;
                AggregationType t = (AggregationType)parameter;
                return _[t];
            }

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return Binding.DoNothing;
            }
        }

        private sealed class VisibilityConverter : IValueConverter
        {
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                AggregationType t = (AggregationType)parameter;
                // Same precondition as the header: a missing key is not handled. True maps to
                // Visible and false to Collapsed.
                return ((IDictionary<AggregationType, bool>)value)[t]
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // Returns a one-entry dictionary. For example, Visible becomes {aggregation:
                // true}.
                return new Dictionary<AggregationType, bool>
                {
                    { (AggregationType)parameter, (Visibility)value == Visibility.Visible }
                };
            }
        }

        private sealed class AggregationIsCheckedConverter : IValueConverter
        {
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                AggregationType t = (AggregationType)parameter;
                IDictionary<AggregationType, XtAggregationFieldVM.SingleAggregationInfo> _ = (IDictionary<AggregationType, XtAggregationFieldVM.SingleAggregationInfo>)value;
                // A row without an entry shows as unchecked rather than failing.
                return _.ContainsKey(t) ? _[t].Add : false;
            }

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // Writes back a new dictionary holding a single entry for this aggregation. Its
                // info carries only the Add flag, and no other member is set here.
                return new Dictionary<AggregationType, XtAggregationFieldVM.SingleAggregationInfo>
                {
                    { (AggregationType)parameter, new XtAggregationFieldVM.SingleAggregationInfo { Add = (bool)value }},
                };
            }
        }

        private sealed class AggregationFieldNameConverter : IValueConverter
        {
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                AggregationType t = (AggregationType)parameter;
                IDictionary<AggregationType, XtAggregationFieldVM.SingleAggregationInfo> _ = (IDictionary<AggregationType, XtAggregationFieldVM.SingleAggregationInfo>)value;
                // Returns an empty string when the row has no entry, so the checkbox shows no
                // text.
                return _.ContainsKey(t) ? _[t].FieldName : string.Empty;
            }

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return Binding.DoNothing;
            }
        }

        private sealed class AggregationVisibilityConverter : IValueConverter
        {
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                AggregationType t = (AggregationType)parameter;
                IDictionary<AggregationType, XtAggregationFieldVM.SingleAggregationInfo> _ = (IDictionary<AggregationType, XtAggregationFieldVM.SingleAggregationInfo>)value;
                // Only the presence of the key decides visibility; the entry's Add value does not
                // affect it.
                return _.ContainsKey(t) ? Visibility.Visible : Visibility.Collapsed;
            }

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return Binding.DoNothing;
            }
        }
        #endregion Nested Converter Classes

    }
}
