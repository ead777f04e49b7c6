using ESRI.ArcGIS.Catalog;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System;
using SoldeVik.Utils.Logging;

namespace SoldeVik.Common.AL
{
    /// <summary>
    /// Subfilters are combined with OR. An object passes when any subfilter accepts it, and they
    /// are tried in insertion order. With no subfilters, nothing passes.
    /// </summary>
    public sealed class GxCompositeFilter : IGxObjectFilter, IEnumerable<IGxObjectFilter>
    {
        public GxCompositeFilter()
        {
            this.Subfilters = new List<IGxObjectFilter>();
            this._name = _description = string.Empty;
        }

        public GxCompositeFilter(params IGxObjectFilter[] filters)
            : this()
        {
            // Each element goes through Add, so a null element throws ArgumentNullException and
            // repeated ones are dropped.
            foreach (IGxObjectFilter f in filters) this.Add(f);
        }

        public bool Add(IGxObjectFilter filter)
        {
            if (filter == null) throw new ArgumentNullException("filter");
            // Duplicates are detected with List.Contains. Adding the same filter twice returns
            // false and leaves the list unchanged.
            if (this.Subfilters.Contains(filter)) return false;

            Subfilters.Add(filter);
            return true;
        }

        public bool Remove(IGxObjectFilter filter)
        {
            if (filter == null) throw new ArgumentNullException("filter");
            return this.Subfilters.Remove(filter);
        }

        public void Clear()
        {
            this.Subfilters.Clear();
        }

        public int Count
        {
            get { return this.Subfilters.Count; }
        }

        #region IGxObjectFilter Members

        /// <summary>
        /// Decides if a GXO should be seen. Returns true if the GXO passes the filter.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool CanDisplayObject(IGxObject obj)
        {
            foreach (var filter in this.Subfilters)
            {
                try
                {
                    // The first accepting subfilter ends the loop, and later ones are not
                    // consulted.
                    if (filter.CanDisplayObject(obj))
                        return true;
                }
                catch (AccessViolationException ex)
                {
                    // An access violation in one subfilter is logged and treated as a rejection,
                    // so the remaining subfilters still run. Any other exception propagates to the
                    // caller.
                    Logger.Error(ex);
                }
            }
            return false;
        }

        /// <summary>
        /// Decides if the GxObject is enabled in the dialog (can choose). where it returns the double-click result
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool CanChooseObject(IGxObject obj, ref esriDoubleClickResult result)
        {
            foreach (var filter in this.Subfilters)
            {
                try
                {
                    // result is passed by ref through each subfilter in turn. A value written by a
                    // subfilter that then returns false is what the next one receives, and what
                    // the caller gets if all reject.
                    if (filter.CanChooseObject(obj, ref result))
                        return true;
                }
                catch (AccessViolationException ex)
                {
                    Logger.Error(ex);
                }
            }
            return false;
        }

        /// <summary>
        /// Decides if an object can be save into a specific location. It also checks if the object
        /// could overwrite another one.
        /// </summary>
        /// <param name="location">The location where we might save the object</param>
        /// <param name="newObjectName">New file (GXO) name name</param>
        /// <param name="objectAlreadyExists">Flag indicating that an object with the same name already exists at the location</param>
        /// <returns></returns>
        public bool CanSaveObject(IGxObject location, string newObjectName, ref bool objectAlreadyExists)
        {
            foreach (var filter in this.Subfilters)
            {
                try
                {
                    // objectAlreadyExists is threaded through the subfilters the same way result
                    // is in CanChooseObject.
                    if (filter.CanSaveObject(location, newObjectName, ref objectAlreadyExists))
                        return true;
                }
                catch (AccessViolationException ex)
                {
                    Logger.Error(ex);
                }
            }
            return false;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [Localizable(true)]
        public string Name
        {
            get { return this._name; }
            set { this._name = value; }
        }

        /// <summary>
        /// Gets or sets the descriptions.
        /// </summary>
        [Localizable(true)]
        public string Description
        {
            get { return this._description; }
            set { this._description = value; }
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator<IGxObjectFilter> GetEnumerator()
        {
            return Subfilters.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        public static GxCompositeFilter Create(string name, IEnumerable<string> subfiltersGuids)
        {
            GxCompositeFilter filter = new GxCompositeFilter()
            {
                Name = name,
                Description = name
            };

            foreach (var guid in subfiltersGuids)
            {
                // Guids for which CreateObjectByGuid returns null are skipped. The composite can
                // end up with fewer subfilters than requested, or none, and then accepts nothing.
                var gxof = SoldeVik.Utils.ComUtils.CreateObjectByGuid<IGxObjectFilter>(new Guid(guid));

                if(gxof != null)
                    filter.Add(gxof);
            }

            return filter;
        }

        private readonly List<IGxObjectFilter> Subfilters;
        private string _name = "";
        private string _description = "";
    }
}
