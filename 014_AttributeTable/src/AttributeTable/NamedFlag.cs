/*
 * Pairs a text label with an on/off state; both are set only by the constructor and are read-only
 * afterwards.
 */
using System;

namespace AttributeTable
{
    internal class NamedFlag
    {
        internal String Label
        {
            get;
            private set;
        }

        internal Boolean IsActive
        {
            get;
            private set;
        }

        #region Constructor

        internal NamedFlag(String label, Boolean isActive)
        {
            Label = label;
            IsActive = isActive;
        }
        #endregion

        /// <summary>
        /// Shared instance whose label comes from the resource lookup and whose state is inactive.
        /// </summary>
        internal static readonly NamedFlag Default = new NamedFlag(ResourceLoader.LookupString(10340), false);
    }
}
