/*
 * Offers a fixed list of common font sizes as the dropdown for a decimal property. Because the
 * list is marked non-exclusive, the user can still type any other size. The values come from the
 * shared standardSizes array.
 */
using System.ComponentModel;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils;
using BriteTra.LayerProperties.Attributes;

namespace IxdaVan
{
    internal sealed class FontSizeConverter : System.ComponentModel.DecimalConverter
    {
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
        {
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(standardSizes);
        }
        public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context)
        {
            return false;
        }
        public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }
        /// <summary>
        /// Eighteen sizes from 5 to 72 in ascending order, shared by every instance of the
        /// converter.
        /// </summary>
        private static int[] standardSizes = new int[]{
            5,
            6,
            8,
            9,
            10,
            11,
            12,
            14,
            16,
            18,
            20,
            22,
            24,
            26,
            28,
            36,
            48,
            72
		};
    }
}
