/*
 * Presents a table row as a feature, so that code needing an IFeature, such as the script
 * evaluation in ScriptExpression, can work on rows without geometry. On all four interfaces, every
 * field, OID, table and value access forwards to the wrapped row. Geometry members return null,
 * and Delete and Store do nothing.
 */
using System;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Geometry;

namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// Every member is an explicit interface implementation, so callers reach it only through a
    /// variable typed as one of the four interfaces.
    /// </summary>
    public class RowToFeatureWrapper : IFeature
    {
        /// <summary>
        /// The wrapped row. All reads and writes go to it, and the wrapper keeps no copy of its
        /// values.
        /// </summary>
        private readonly IRow row;

        public RowToFeatureWrapper(IRow row)
        {
            this.row = row;
        }

        #region IFeature Members

        IObjectClass IFeature.Class
        {
            // The cast throws InvalidCastException if the row's table is not also an object class.
            get { return (IObjectClass)row.Table; }
        }

        /// <summary>
        /// Does nothing; a deletion has to go through the wrapped row itself.
        /// </summary>
        void IFeature.Delete()
        {
        }

        IEnvelope IFeature.Extent
        {
            // There is no geometry, so the extent is null, and callers that read the shape or
            // extent must accept null.
            get { return null; }
        }

        esriFeatureType IFeature.FeatureType
        {
            // Reports annotation regardless of what the row's table actually holds.
            get { return esriFeatureType.esriFTAnnotation; }
        }

        IFields IFeature.Fields
        {
            get { return row.Fields; }
        }

        bool IFeature.HasOID
        {
            get { return row.HasOID; }
        }

        int IFeature.OID
        {
            get { return row.OID; }
        }

        IGeometry IFeature.Shape
        {
            get { return null; }
            // Assigned shapes are discarded.
            set { }
        }

        IGeometry IFeature.ShapeCopy
        {
            get { return null; }
        }

        /// <summary>
        /// Does nothing, so values written through set_Value change the wrapped row but are stored
        /// only if the caller stores that row itself.
        /// </summary>
        void IFeature.Store()
        {
        }

        ITable IFeature.Table
        {
            get { return row.Table; }
        }

        object IFeature.get_Value(int Index)
        {
            return row.get_Value(Index);
        }

        void IFeature.set_Value(int Index, object Value)
        {
            row.set_Value(Index, Value);
        }

        #endregion

        #region IObject Members

        IObjectClass IObject.Class
        {
            get { return (IObjectClass)row.Table; }
        }

        void IObject.Delete()
        {
            
        }

        IFields IObject.Fields
        {
            get { return row.Fields; }
        }

        bool IObject.HasOID
        {
            get { return row.HasOID; }
        }

        int IObject.OID
        {
            get { return row.OID; }
        }

        void IObject.Store()
        {
        }

        ITable IObject.Table
        {
            get { return row.Table; }
        }

        object IObject.get_Value(int Index)
        {
            return row.get_Value(Index);
        }

        void IObject.set_Value(int Index, object Value)
        {
            row.set_Value(Index, Value);
        }

        #endregion

        #region IRow Members

        void IRow.Delete()
        {
        }

        IFields IRow.Fields
        {
            get { return row.Fields; }
        }

        bool IRow.HasOID
        {
            get { return row.HasOID; }
        }

        int IRow.OID
        {
            get { return row.OID; }
        }

        void IRow.Store()
        {
        }

        ITable IRow.Table
        {
            get { return row.Table; }
        }

        object IRow.get_Value(int Index)
        {
            return row.get_Value(Index);
        }

        void IRow.set_Value(int Index, object Value)
        {
            row.set_Value(Index, Value);
        }

        #endregion

        #region IRowBuffer Members

        IFields IRowBuffer.Fields
        {
            get { return row.Fields; }
        }

        object IRowBuffer.get_Value(int Index)
        {
            return row.get_Value(Index);
        }

        void IRowBuffer.set_Value(int Index, object Value)
        {
            row.set_Value(Index, Value);
        }

        ESRI.ArcGIS.IndexedProperty<int, object> IRowBuffer.Value
        {
            // A new indexer is built on each access from the row's own get_Value and set_Value, so
            // reads and writes through it reach the row directly.
            get { return new ESRI.ArcGIS.IndexedProperty<int, object>(row.get_Value, row.set_Value); }
        }

        #endregion
    }
}
