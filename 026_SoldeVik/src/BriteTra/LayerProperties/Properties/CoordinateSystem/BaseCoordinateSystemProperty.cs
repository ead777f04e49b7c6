/*
 * Abstract base for coordinate system property wrappers; each subclass supplies Name.
 */
using System.ComponentModel;
using BriteTra.LayerProperties.TypeConverters;

namespace BriteTra.LayerProperties.Properties.CoordinateSystem
{
    [TypeConverter(typeof(PowerFilterTypeConverter))]
    public abstract class BaseCoordinateSystemProperty
    {
        public abstract string Name { get; }

        /// <summary>
        /// Formatting the object with ToString yields no text.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }
    }
}
