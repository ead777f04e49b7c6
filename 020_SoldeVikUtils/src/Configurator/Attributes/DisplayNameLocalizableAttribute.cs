/*
 * Sets a member's display name from a literal string or from what Utils.sg returns for a provider
 * type and key.
 */
using System;
using System.ComponentModel;

namespace SoldeVik.Utils.Configurator.Attributes
{
    /// <summary>
    /// A localizable implementation of System.ComponentModel.DisplayNameAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method |
        AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event)]
    public class DisplayNameLocalizableAttribute : DisplayNameAttribute
    {
        /// <summary>
        /// Stores the name as given, without calling Utils.sg.
        /// </summary>
        public DisplayNameLocalizableAttribute(string displayName) :
            base(displayName)
        {
        }
        /// <summary>
        /// The display name is fixed when reflection constructs the attribute, from the Utils.sg
        /// result.
        /// </summary>
        public DisplayNameLocalizableAttribute(Type resourceManagerProvider,
            string resourceKey) :
            base(Utils.sg(resourceManagerProvider, resourceKey))
        {
        }
    }
}
