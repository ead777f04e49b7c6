/*
 * Marks a property's standard values as suggestions only, so a grid also accepts values typed
 * outside that list.
 */
using System.ComponentModel;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils;
using BriteTra.LayerProperties.Attributes;

namespace IxdaVan
{
    internal class NonExclusiveTypeConverter : System.ComponentModel.TypeConverter
    {
        public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context)
        {
            return false;
        }
    }
}
