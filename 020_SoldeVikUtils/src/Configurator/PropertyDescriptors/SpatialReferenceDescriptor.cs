namespace SoldeVik.Utils.Configurator.PropertyDescriptors
{
    using System.ComponentModel;
    using ESRI.ArcGIS.Geometry;

    /// <summary>
    /// Describes a spatial reference property.
    /// </summary>
    public class SpatialReferenceDescriptor : CustomPropertyDescriptor<ISpatialReference>
    {
        public SpatialReferenceDescriptor(PropertyDescriptor propertyDescriptor, ISpatialReference value)
            : base(propertyDescriptor, value)
        {
        }
    }
}
