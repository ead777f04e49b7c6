using System;

namespace SoldeVik.Utils.Configurator.Attributes
{
    /// <summary>
    /// Attribute to store the relative IconResourceKey for a specific property / field
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class IconResourceKeyAttribute : Attribute
    {
        public readonly string ResourceKey;

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="resourceKey"></param>
        public IconResourceKeyAttribute(string resourceKey)
        {
            ResourceKey = resourceKey;
        }
    }
}
