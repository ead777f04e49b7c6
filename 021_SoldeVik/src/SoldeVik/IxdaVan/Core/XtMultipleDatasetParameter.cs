namespace SoldeVik.IxdaVan.Core
{
    using ESRI.ArcGIS.Geodatabase;
    using Geoprocessing;

    /// <summary>
    /// Multiple dataset parameter uses data table as value container. It is a table whose
    /// Column values are defined on each parameter creation.
    /// </summary>
    public class XtMultipleDatasetParameter : XtBaseParameter<SoldeVikGPMultipleDatasetParameter>
    {
        public XtMultipleDatasetParameter(string toolName, string paramName, XtParameterType paramType = XtParameterType.Required, XtParameterDirection paramDirection = XtParameterDirection.Input) : base(toolName, paramName, paramType, paramDirection)
        {
        }

        public void AddColumn(IGPDataType dataType, string displayName, int width)
        {
            GpParameter.AddColumn(dataType, displayName, width);
        }
    } // class XtMultipleDatasetParameter
}
