/*
 * Carries a query filter and a selection-result mode as event data. The constructor checks the
 * mode against the enumeration and stores both values, and the private setters keep them read-only
 * after construction.
 */
using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
    internal class SelectionEventArgs : EventArgs
    {
        private IQueryFilter _queryFilter;
        private esriSelectionResultEnum _selectionMode;

        public SelectionEventArgs(IQueryFilter queryFilter, esriSelectionResultEnum mode)
        {
            // Rejects any integer cast to the enum that is not a named member, such as
            // (esriSelectionResultEnum)99, before anything is stored; a null filter is accepted as
            // it is.
            if (!Enum.IsDefined(typeof(esriSelectionResultEnum), mode)) 
                throw new System.ComponentModel.InvalidEnumArgumentException("mode", (int)mode, typeof(esriSelectionResultEnum)); 

            QueryFilter = queryFilter;
            SelectionMode = mode; 
        }

        /// <summary>
        /// Filtro di selezione sul ResultSet corrente.
        /// </summary>
        /// <remarks>Proprietà impostata solo nel costruttore.</remarks>
        public IQueryFilter QueryFilter
        {
            get { return _queryFilter; }
            private set { _queryFilter = value; }
        }

        /// <summary>
        /// Modalità di selezione
        /// </summary>
        /// <remarks>Proprietà impostata solo nel costruttore.</remarks>
        public esriSelectionResultEnum SelectionMode
        {
            get { return _selectionMode; }
            private set { _selectionMode = value; }
        }
    }
}
