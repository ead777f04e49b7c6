/*
 * Wraps an existing catalog object filter, forwarding its choose, display and save checks and its
 * description and name to the wrapped filter. Name validation is left to subclasses through
 * ValidateNameInternal. The wrapped filter must be given at construction and cannot be replaced
 * later, because its setter is private and only the constructor calls it.
 */
using System;
using ESRI.ArcGIS.Catalog;
using IxdaVan;

namespace SoldeVik.Common.UI.GxObjectFilters.Base
{
    public abstract class BaseSoldeVikGxObjectFilter : IGxObjectFilter, INameValidator
    {
        private IGxObjectFilter m_gxObjectFilter;

        protected BaseSoldeVikGxObjectFilter(IGxObjectFilter gxObjectFilter)
        {
            // Rejecting null here lets each forwarding member call the wrapped filter without a
            // check of its own.
            if (gxObjectFilter == null)
            {
                throw new ArgumentNullException(nameof(gxObjectFilter));
            }

            GxObjectFilter = gxObjectFilter;
        }

        protected IGxObjectFilter GxObjectFilter
        {
            get => m_gxObjectFilter;
            private set => m_gxObjectFilter = value;
        }

        public bool CanChooseObject(IGxObject obj, ref esriDoubleClickResult result)
        {
            return GxObjectFilter.CanChooseObject(obj, ref result);
        }

        public bool CanDisplayObject(IGxObject obj)
        {
            return GxObjectFilter.CanDisplayObject(obj);
        }

        public bool CanSaveObject(IGxObject location, string newObjectName, ref bool objectAlreadyExists)
        {
            // objectAlreadyExists is passed by reference, so the wrapped filter's answer reaches
            // the caller unchanged.
            return GxObjectFilter.CanSaveObject(location, newObjectName, ref objectAlreadyExists);
        }

        public string Description => GxObjectFilter.Description;

        public string Name => GxObjectFilter.Name;

        public bool Validate(IGxObject finalLocation, string inputName, out string validName)
        {
            return ValidateNameInternal(finalLocation, inputName, out validName);
        }

        protected abstract bool ValidateNameInternal(IGxObject finalLocation, string inputName, out string validName);
    }
}
