// Stand-in for SoldeVik.IxdaVan.MahApps.Metro.Controls.NumericUpDown: a nullable number between a minimum and a maximum.
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.MahApps.Metro.Controls
{
    public class NumericUpDown : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(double?), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(nameof(Minimum), typeof(double), typeof(NumericUpDown), new PropertyMetadata(double.MinValue));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(nameof(Maximum), typeof(double), typeof(NumericUpDown), new PropertyMetadata(double.MaxValue));
        public static readonly DependencyProperty IntervalProperty = DependencyProperty.Register(nameof(Interval), typeof(double), typeof(NumericUpDown), new PropertyMetadata(1d));
        public static readonly DependencyProperty StringFormatProperty = DependencyProperty.Register(nameof(StringFormat), typeof(string), typeof(NumericUpDown));
        public static readonly DependencyProperty HideUpDownButtonsProperty = DependencyProperty.Register(nameof(HideUpDownButtons), typeof(bool), typeof(NumericUpDown));

        public double? Value { get => (double?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
        public double Interval { get => (double)GetValue(IntervalProperty); set => SetValue(IntervalProperty, value); }
        public string StringFormat { get => (string)GetValue(StringFormatProperty); set => SetValue(StringFormatProperty, value); }
        public bool HideUpDownButtons { get => (bool)GetValue(HideUpDownButtonsProperty); set => SetValue(HideUpDownButtonsProperty, value); }
    }
}
