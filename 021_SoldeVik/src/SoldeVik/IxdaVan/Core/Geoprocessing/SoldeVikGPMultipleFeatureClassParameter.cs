/*
 * Builds a geoprocessing parameter that takes several feature classes as a multivalue. The shorter
 * constructors chain down to the last one, which defaults to a required input parameter.
 */
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
    /// <summary>
    /// For passing multiple feature classes as a parameter to a geoprocessing object.
    /// </summary>
    public sealed class SoldeVikGPMultipleFeatureClassParameter : SoldeVikGPParameterBase
    {
        public SoldeVikGPMultipleFeatureClassParameter() : this(string.Empty, string.Empty) { }
        public SoldeVikGPMultipleFeatureClassParameter(string name, string displayName) : this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired) { }
        public SoldeVikGPMultipleFeatureClassParameter(string name, string displayName, esriGPParameterType type) : this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput) { }
        public SoldeVikGPMultipleFeatureClassParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction) : base(name, displayName)
        {
            // The coded value domain starts with no codes.
            Domain = new GPCodedValueDomainClass();
            // The same feature class type object is the member type of both DataType and GpValue,
            // so the type and the value accept the same kind of item.
            var fc = new DEFeatureClassTypeClass();
            DataType = new GPMultiValueTypeClass() { MemberDataType = fc };
            GpValue = new GPMultiValueClass() { MemberDataType = fc };
            ParameterType = type;
            Direction = direction;
            Enabled = true;
        }
    }
}
