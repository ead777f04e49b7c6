/*
 * Keeps parameters in order and also indexes them by Name through KeyedCollection. Each
 * parameter's GP index is stamped with its list position as it is inserted, and the IXtParameters
 * lookups forward to the keyed base members.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SoldeVik.IxdaVan.Core.Geoprocessing;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtParameters : IList<IXtParameter>
    {
        IXtParameter this[string paramName] { get; }
        bool Contains(string paramName);
    }

    public class XtParameters : KeyedCollection<string, IXtParameter>, IXtParameters
    {
        /// <summary>
        /// The invariant-culture comparer is case-sensitive, so "Width" and "width" are separate
        /// keys.
        /// </summary>
        public XtParameters()
            : base(StringComparer.InvariantCulture)
        { }

        protected override void InsertItem(int index, IXtParameter item)
        {
            // The index is the position at insert time; Add passes Count, so the third parameter
            // added gets index 2.
            if (item.GpParameter != null)
                item.GpParameter.Index = index;
            base.InsertItem(index, item);
        }

        protected override string GetKeyForItem(IXtParameter item)
        {
            // Names must be unique: KeyedCollection throws ArgumentException when a duplicate key
            // is added.
            return item.Name;
        }

        IXtParameter IXtParameters.this[string paramName]
        {
            // The base indexer throws KeyNotFoundException for an unknown name, so check Contains
            // first.
            get { return base[paramName]; }
        }

        bool IXtParameters.Contains(string paramName)
        {
            return Contains(paramName);
        }
    }
}
