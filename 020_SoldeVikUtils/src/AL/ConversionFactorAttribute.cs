/*
 * Lets a field carry a double conversion factor, read back through Factor.
 */
using System;

namespace SoldeVik.Utils.AL
{
    [Serializable]
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ConversionFactorAttribute : Attribute
    {
        public ConversionFactorAttribute(double factor)
        {
            Factor = factor;
        }

        /// <summary>
        /// Set only in the constructor, so the factor stays fixed afterwards.
        /// </summary>
        public double Factor { get; private set; }
    }
}
