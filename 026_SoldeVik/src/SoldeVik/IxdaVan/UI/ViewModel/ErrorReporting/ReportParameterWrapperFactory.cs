/*
 * Chooses a report wrapper from the runtime type of a tool parameter. The type checks run in a
 * fixed order and the first match wins. A parameter matching several of them, such as both data
 * source interfaces, gets the earlier wrapper.
 */
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.Common.ErrorReporting;

namespace SoldeVik.IxdaVan.UI.ViewModel.ErrorReporting
{
    public static class ReportParameterWrapperFactory
    {
        public static ReportParameterWrapper Create(IXtParameter toolParameter)
        {
            var parameter = toolParameter;
            if (parameter is XtStringValueParameter stringParameter)
                return new StringValueParameterWrapper(stringParameter);

            if (parameter is XtFieldParameter fieldParameter)
                return new FieldParameterWrapper(fieldParameter);

            if (parameter is XtFieldsParameter fieldsParameter)
                return new FieldsParameterWrapper(fieldsParameter);

            if (parameter is IXtDataSourceParameter dataSourceParameter)
                return new DataSourceParameterWrapper(dataSourceParameter);

            if (parameter is IXtMultipleDataSourceParameter multipleDataSourceParameter)
                return new MultipleDataSourceParameterWrapper(multipleDataSourceParameter);

            // A parameter that matches none of the checks, null included, gets the default
            // wrapper.
            return new DefaultParameterWrapper(toolParameter);
        }
    }
}
