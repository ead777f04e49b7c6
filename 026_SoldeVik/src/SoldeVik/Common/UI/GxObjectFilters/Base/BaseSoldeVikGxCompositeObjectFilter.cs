/*
 * Combines several ArcObjects catalog filters into one. CanChooseObject, CanDisplayObject and
 * CanSaveObject each ask the inner filters in insertion order, return true at the first filter
 * that accepts, and return false if none does. The constructor fills the list through Add, which
 * refuses null and skips duplicates, and callers may later change it with Add, Remove and Clear.
 * Name validation reaches the derived class's ValidateNameInternal through Validate.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using ESRI.ArcGIS.Catalog;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.Common.UI.GxObjectFilters.Base
{
    /// <summary>
    /// Filter that accepts an object when any of its inner filters accepts it.
    /// </summary>
    public abstract class BaseSoldeVikGxCompositeObjectFilter : IGxObjectFilter, global::IxdaVan.INameValidator
    {
        /// <summary>
        /// Insertion order is query order, and each filter appears at most once because Add checks
        /// Contains first.
        /// </summary>
        private readonly List<IGxObjectFilter> _filters;

        public abstract string Description { get; }

        public abstract string Name { get; }

        protected abstract bool ValidateNameInternal(IGxObject finalLocation, string inputName, out string validName);

        /// <summary>
        /// A null or empty array throws; duplicates inside the array are dropped silently by Add.
        /// </summary>
        protected BaseSoldeVikGxCompositeObjectFilter(params IGxObjectFilter[] filters)
        {
            _filters = new List<IGxObjectFilter>();
            if (filters == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.Decrypt("", 58408));
            }
            if (filters.Length == 0)
            {
                throw new ArgumentException(global::IxdaVan.StringLookup.Decrypt("", 62855),
                    global::IxdaVan.StringLookup.Decrypt("", 58408));
            }
            foreach (IGxObjectFilter filter in filters)
            {
                Add(filter);
            }
        }

        public bool Add(IGxObjectFilter filter)
        {
            if (filter == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.Decrypt("", 61633));
            }
            if (_filters.Contains(filter))
            {
                // A duplicate returns false and leaves the list unchanged.
                return false;
            }
            _filters.Add(filter);
            return true;
        }

        public bool Remove(IGxObjectFilter filter)
        {
            if (filter == null)
            {
                throw new ArgumentNullException(global::IxdaVan.StringLookup.Decrypt("", 61633));
            }
            // Returns false when the filter was not in the list.
            return _filters.Remove(filter);
        }

        public void Clear()
        {
            // After Clear, every Can method returns false until a filter is added.
            _filters.Clear();
        }

        public int Count
        {
            get { return _filters.Count; }
        }

        /// <summary>
        /// The attribute lets this method catch an access violation raised inside an inner filter;
        /// that filter is logged, treated as rejecting, and the loop goes on to the next one.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public virtual bool CanChooseObject(IGxObject obj, ref esriDoubleClickResult result)
        {
            foreach (IGxObjectFilter filter in _filters)
            {
                try
                {
                    // The same ref result passes through each filter in turn, so a rejecting
                    // filter can still change what later filters and the caller see.
                    if (filter.CanChooseObject(obj, ref result))
                    {
                        return true;
                    }
                }
                catch (AccessViolationException ex)
                {
                    Logger.Error(ex);
                }
            }
            return false;
        }

        [HandleProcessCorruptedStateExceptions]
        public virtual bool CanDisplayObject(IGxObject obj)
        {
            foreach (IGxObjectFilter filter in _filters)
            {
                try
                {
                    if (filter.CanDisplayObject(obj))
                    {
                        return true;
                    }
                }
                catch (AccessViolationException ex)
                {
                    Logger.Error(ex);
                }
            }
            return false;
        }

        [HandleProcessCorruptedStateExceptions]
        public virtual bool CanSaveObject(IGxObject location, string newObjectName, ref bool objectAlreadyExists)
        {
            foreach (IGxObjectFilter filter in _filters)
            {
                try
                {
                    // objectAlreadyExists is shared the same way, so its final value comes from
                    // the last filter called.
                    if (filter.CanSaveObject(location, newObjectName, ref objectAlreadyExists))
                    {
                        return true;
                    }
                }
                catch (AccessViolationException ex)
                {
                    Logger.Error(ex);
                }
            }
            return false;
        }

        public bool Validate(IGxObject finalLocation, string inputName, out string validName)
        {
            // Serves as the public entry for name validation and only forwards to the derived
            // class.
            return ValidateNameInternal(finalLocation, inputName, out validName);
        }
    }
}
