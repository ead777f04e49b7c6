/*
 * Gives a property a category whose displayed text comes from Utils.sg, called with the provider
 * type and the category string.
 */
using System;
using System.ComponentModel;

namespace SoldeVik.Utils.Configurator.Attributes
{
    /// <summary>
    /// A localizable implementation of System.ComponentModel.CategoryAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CategoryLocalizableAttribute : CategoryAttribute
    {
        private readonly Type _resourceManagerProvider;

        public CategoryLocalizableAttribute(Type resourceManagerProvider,
            string category) : base(category)
        {
            _resourceManagerProvider = resourceManagerProvider;
        }

        /// <summary>
        /// CategoryAttribute calls this once, on the first read of Category; a null result keeps
        /// the category string unchanged.
        /// </summary>
        protected override string GetLocalizedString(string value)
        {
            return Utils.sg(_resourceManagerProvider, value);
        }
    }
}
