/*
 * Carries a query filter and a selection result mode together as event data, and rejects mode
 * values outside the enum when it is constructed.
 */
using System;
using System.ComponentModel;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.AttributeInfo.Properties;
using SoldeVik.AttributeInfo.Utils;

namespace AttributeTable
{
    internal class SelectionEventArgs : EventArgs
    {
        private IQueryFilter queryFilter;

        private esriSelectionResultEnum selResultEnum;

        /// <summary>
        /// Only the enum value is checked. The query filter may be null and is stored as given, and
        /// the private setters fix both values once the constructor has run.
        /// </summary>
        public SelectionEventArgs(IQueryFilter queryFilter, esriSelectionResultEnum selResultEnum)
        {
            // Enum.IsDefined rejects an integer cast to the enum that matches no named member,
            // which the type system alone would accept.
            if (!Enum.IsDefined(typeof (esriSelectionResultEnum), selResultEnum))
            {
                throw new InvalidEnumArgumentException(Resources.ErrTheArgInvalidEnumValue, (int) selResultEnum,
                    typeof (esriSelectionResultEnum));
            }
            QueryFilter = queryFilter;
            SelectionResult = selResultEnum;
        }

        public IQueryFilter QueryFilter
        {
            get { return queryFilter; }
            private set { queryFilter = value; }
        }

        public esriSelectionResultEnum SelectionResult
        {
            get { return selResultEnum; }
            private set { selResultEnum = value; }
        }
    }
}
