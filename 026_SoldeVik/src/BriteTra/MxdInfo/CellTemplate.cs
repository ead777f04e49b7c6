/*
 * Pairs a property type with the DataTemplate used to show values of that type, holding both as
 * dependency properties so they can be set or bound from XAML.
 */
using System.Windows;

namespace BriteTra.MxdInfo
{
    public class CellTemplate : DependencyObject
    {
        /// <summary>
        /// Registered without metadata, so an unset TemplateType reads as the enum's default value
        /// and an unset DataTemplate reads as null.
        /// </summary>
        public static readonly DependencyProperty TemplateTypeProperty = DependencyProperty.Register(IxdaVan.StringLookup.Decrypt("", 58979), typeof(MxdInfoPropertyType), typeof(CellTemplate));
        public static readonly DependencyProperty DataTemplateProperty = DependencyProperty.Register(IxdaVan.StringLookup.Decrypt("", 61043), typeof(DataTemplate), typeof(CellTemplate));

        public MxdInfoPropertyType TemplateType
        {
            get { return (MxdInfoPropertyType)GetValue(TemplateTypeProperty); }
            set { SetValue(TemplateTypeProperty, value); }
        }

        public DataTemplate DataTemplate
        {
            get { return (DataTemplate)GetValue(DataTemplateProperty); }
            set { SetValue(DataTemplateProperty, value); }
        }
    }
}
