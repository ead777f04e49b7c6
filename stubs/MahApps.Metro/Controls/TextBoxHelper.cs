// Stand-in for SoldeVik.IxdaVan.MahApps.Metro.Controls.TextBoxHelper: the watermark and clear-button attached properties, kept as set.
using System.Windows;

namespace SoldeVik.IxdaVan.MahApps.Metro.Controls
{
    public static class TextBoxHelper
    {
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.RegisterAttached("Watermark", typeof(string), typeof(TextBoxHelper));
        public static readonly DependencyProperty ClearTextButtonProperty = DependencyProperty.RegisterAttached("ClearTextButton", typeof(bool), typeof(TextBoxHelper));

        public static string GetWatermark(DependencyObject obj) => (string)obj.GetValue(WatermarkProperty);
        public static void SetWatermark(DependencyObject obj, string value) => obj.SetValue(WatermarkProperty, value);
        public static bool GetClearTextButton(DependencyObject obj) => (bool)obj.GetValue(ClearTextButtonProperty);
        public static void SetClearTextButton(DependencyObject obj, bool value) => obj.SetValue(ClearTextButtonProperty, value);
    }
}
