/*
 * Decides for a multi-binding whether an item's data source fits a parameter. It needs exactly two
 * values, an XtItem and an IXtParameter. Output parameters always pass, and any other parameter is
 * judged by the first data-source interface it implements.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.View
{
    public sealed class ItemAndParameterToBoolConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length != 2)
                return Binding.DoNothing;

            var item = values[0] as XtItem;
            if (item == null)
                return Binding.DoNothing;

            var xtParameter = values[1] as IXtParameter;
            if (xtParameter == null)
                return Binding.DoNothing;

            // Output parameters accept any item without looking at its data source.
            if (xtParameter.Direction == XtParameterDirection.Output)
                return true;

            // The check order matters: a parameter that implements several of these interfaces is
            // judged only by the first one matched.
            var singleSourceParameter = xtParameter as IXtDataSourceParameter;
            if (singleSourceParameter != null)
                return singleSourceParameter.IsDataSourceAppropriate(item.DataSourceDescriptor);

            var multiSourceParameter = xtParameter as IXtMultipleDataSourceParameter;
            if (multiSourceParameter != null)
                return multiSourceParameter.IsDataSourceAppropriate(item.DataSourceDescriptor);

            var fileParameter = xtParameter as IXtFileParameter;
            if (fileParameter != null) 
                return fileParameter.IsDataSourceAppropriate(item.DataSourceDescriptor);

            // A parameter that is none of the three kinds returns DoNothing, leaving the target
            // unchanged.
            return Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
