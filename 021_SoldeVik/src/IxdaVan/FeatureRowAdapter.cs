/*
 * Wraps an existing feature so it can be handed to code that expects an IRowBuffer, IRow, IFeature
 * or IObject, exposing the feature's own fields plus one extra string field at the end. Reads at
 * the original field indexes go straight to the wrapped feature. Reads at the extra index return
 * the feature's shape, encoded as WKB bytes and then Base64, computed once and cached. Writes pass
 * through for original indexes and are dropped for the extra one. The extended field list is built
 * lazily on first use and shared by the Fields property of all four interfaces.
 */
using System;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;

namespace IxdaVan
{
    /// <summary>
    /// Every interface member is an explicit implementation, so callers reach it only through an
    /// interface reference. Each interface's get_Value and set_Value funnel into the private
    /// GetValue and SetValue, so all four views behave the same.
    /// </summary>
    internal sealed class FeatureRowAdapter : ESRI.ArcGIS.Geodatabase.IRowBuffer, ESRI.ArcGIS.Geodatabase.IRow, ESRI.ArcGIS.Geodatabase.IFeature, ESRI.ArcGIS.Geodatabase.IObject
    {
        /// <summary>
        /// OID, HasOID, Table and the original field values are all read from this feature, which
        /// is set once in the constructor.
        /// </summary>
        private ESRI.ArcGIS.Geodatabase.IFeature feature;

        public FeatureRowAdapter(ESRI.ArcGIS.Geodatabase.IFeature feature)
        {
            this.feature = feature;
        }

        #region IFeature Members

        /// <summary>
        /// This is a plain cast of the table, so a table that does not implement IObjectClass makes
        /// the getter throw InvalidCastException.
        /// </summary>
        ESRI.ArcGIS.Geodatabase.IObjectClass ESRI.ArcGIS.Geodatabase.IFeature.Class
        {
            get
            {
                return (ESRI.ArcGIS.Geodatabase.IObjectClass)this.feature.Table;
            }
        }

        void ESRI.ArcGIS.Geodatabase.IFeature.Delete()
        {
        }

        ESRI.ArcGIS.Geometry.IEnvelope ESRI.ArcGIS.Geodatabase.IFeature.Extent
        {
            get
            {
                return (ESRI.ArcGIS.Geometry.IEnvelope)null;
            }
        }

        ESRI.ArcGIS.Geodatabase.esriFeatureType ESRI.ArcGIS.Geodatabase.IFeature.FeatureType
        {
            get
            {
                return ESRI.ArcGIS.Geodatabase.esriFeatureType.esriFTAnnotation;
            }
        }

        /// <summary>
        /// Returns the extended list rather than the wrapped feature's, so its FieldCount is one
        /// higher than feature.Fields.FieldCount.
        /// </summary>
        ESRI.ArcGIS.Geodatabase.IFields ESRI.ArcGIS.Geodatabase.IFeature.Fields
        {
            get
            {
                return this.ExtendedFields;
            }
        }

        bool ESRI.ArcGIS.Geodatabase.IFeature.HasOID
        {
            get
            {
                return this.feature.HasOID;
            }
        }

        int ESRI.ArcGIS.Geodatabase.IFeature.OID
        {
            get
            {
                return this.feature.OID;
            }
        }

        ESRI.ArcGIS.Geometry.IGeometry ESRI.ArcGIS.Geodatabase.IFeature.Shape
        {
            get
            {
                return (ESRI.ArcGIS.Geometry.IGeometry)null;
            }
            set
            {
            }
        }

        ESRI.ArcGIS.Geometry.IGeometry ESRI.ArcGIS.Geodatabase.IFeature.ShapeCopy
        {
            get
            {
                return (ESRI.ArcGIS.Geometry.IGeometry)null;
            }
        }

        void ESRI.ArcGIS.Geodatabase.IFeature.Store()
        {
        }

        ESRI.ArcGIS.Geodatabase.ITable ESRI.ArcGIS.Geodatabase.IFeature.Table
        {
            get
            {
                return this.feature.Table;
            }
        }

        object ESRI.ArcGIS.Geodatabase.IFeature.get_Value(int Index)
        {
            return this.GetValue(Index);
        }

        void ESRI.ArcGIS.Geodatabase.IFeature.set_Value(int Index, object Value)
        {
            this.SetValue(Index, Value);
        }

        #endregion

        #region IObject Members

        ESRI.ArcGIS.Geodatabase.IObjectClass ESRI.ArcGIS.Geodatabase.IObject.Class
        {
            get
            {
                return (ESRI.ArcGIS.Geodatabase.IObjectClass)this.feature.Table;
            }
        }

        void ESRI.ArcGIS.Geodatabase.IObject.Delete()
        {
        }

        ESRI.ArcGIS.Geodatabase.IFields ESRI.ArcGIS.Geodatabase.IObject.Fields
        {
            get
            {
                return this.ExtendedFields;
            }
        }

        bool ESRI.ArcGIS.Geodatabase.IObject.HasOID
        {
            get
            {
                return this.feature.HasOID;
            }
        }

        int ESRI.ArcGIS.Geodatabase.IObject.OID
        {
            get
            {
                return this.feature.OID;
            }
        }

        void ESRI.ArcGIS.Geodatabase.IObject.Store()
        {
        }

        ESRI.ArcGIS.Geodatabase.ITable ESRI.ArcGIS.Geodatabase.IObject.Table
        {
            get
            {
                return this.feature.Table;
            }
        }

        object ESRI.ArcGIS.Geodatabase.IObject.get_Value(int Index)
        {
            return this.GetValue(Index);
        }

        void ESRI.ArcGIS.Geodatabase.IObject.set_Value(int Index, object Value)
        {
            this.SetValue(Index, Value);
        }

        #endregion

        #region IRow Members

        void ESRI.ArcGIS.Geodatabase.IRow.Delete()
        {
        }

        ESRI.ArcGIS.Geodatabase.IFields ESRI.ArcGIS.Geodatabase.IRow.Fields
        {
            get
            {
                return this.ExtendedFields;
            }
        }

        bool ESRI.ArcGIS.Geodatabase.IRow.HasOID
        {
            get
            {
                return this.feature.HasOID;
            }
        }

        int ESRI.ArcGIS.Geodatabase.IRow.OID
        {
            get
            {
                return this.feature.OID;
            }
        }

        void ESRI.ArcGIS.Geodatabase.IRow.Store()
        {
        }

        ESRI.ArcGIS.Geodatabase.ITable ESRI.ArcGIS.Geodatabase.IRow.Table
        {
            get
            {
                return this.feature.Table;
            }
        }

        object ESRI.ArcGIS.Geodatabase.IRow.get_Value(int Index)
        {
            return this.GetValue(Index);
        }

        void ESRI.ArcGIS.Geodatabase.IRow.set_Value(int Index, object Value)
        {
            this.SetValue(Index, Value);
        }

        #endregion

        #region IRowBuffer Members

        ESRI.ArcGIS.Geodatabase.IFields ESRI.ArcGIS.Geodatabase.IRowBuffer.Fields
        {
            get
            {
                return this.ExtendedFields;
            }
        }

        object ESRI.ArcGIS.Geodatabase.IRowBuffer.get_Value(int Index)
        {
            return this.GetValue(Index);
        }

        void ESRI.ArcGIS.Geodatabase.IRowBuffer.set_Value(int Index, object Value)
        {
            this.SetValue(Index, Value);
        }

        /// <summary>
        /// Each access builds a new indexer bound to GetValue and SetValue, so indexing it gives
        /// the same results as get_Value and set_Value.
        /// </summary>
        ESRI.ArcGIS.IndexedProperty<int, object> ESRI.ArcGIS.Geodatabase.IRowBuffer.Value
        {
            get { return new ESRI.ArcGIS.IndexedProperty<int, object>(this.GetValue, this.SetValue); }
        }

        #endregion

        /// <summary>
        /// Cache for ExtendedFields; it is null until the first access and then reused for the
        /// adapter's lifetime.
        /// </summary>
        private ESRI.ArcGIS.Geodatabase.IFields fields;

        /// <summary>
        /// Copies the feature's fields in their original order so indexes 0 to n-1 line up with the
        /// wrapped feature, then appends one string field at index n. For example, a feature with 5
        /// fields yields a list of 6, with the added field at index 5.
        /// </summary>
        private ESRI.ArcGIS.Geodatabase.IFields ExtendedFields
        {
            get
            {
                if (this.fields == null)
                {
                    this.fields = (ESRI.ArcGIS.Geodatabase.IFields)new ESRI.ArcGIS.Geodatabase.FieldsClass();
                    for (int index = 0; index < this.feature.Fields.FieldCount; ++index)
                    {
                        // Cloning gives the new list its own field objects, so the source
                        // feature's fields are not shared with it.
                        ESRI.ArcGIS.Geodatabase.IField field = ((ESRI.ArcGIS.esriSystem.IClone)((object)this.feature.Fields.get_Field(index))).Clone() as ESRI.ArcGIS.Geodatabase.IField;
                        ((ESRI.ArcGIS.Geodatabase.IFieldsEdit)this.fields).AddField(field);
                    }
                    ESRI.ArcGIS.Geodatabase.IFieldEdit2 fieldEdit2 = (ESRI.ArcGIS.Geodatabase.IFieldEdit2)new ESRI.ArcGIS.Geodatabase.FieldClass();
                    fieldEdit2.Name = StringLookup.GetMessage("", 62551);
                    fieldEdit2.Type = ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeString;
                    // The length is 254 when TableUtils reports a shapefile dataset, which matches
                    // the 254-character limit on dBASE text fields, and 10000 otherwise.
                    fieldEdit2.Length = SoldeVik.Utils.AL.TableUtils.IsShapefileDataset((ESRI.ArcGIS.Geodatabase.IDataset)this.feature.Table) ? 254 : 10000;
                    ((ESRI.ArcGIS.Geodatabase.IFieldsEdit)this.fields).AddField((ESRI.ArcGIS.Geodatabase.IField)fieldEdit2);
                }
                return this.fields;
            }
        }
        
        /// <summary>
        /// string representation of underlying feature's Shape.
        /// </summary>
        private string shapeString;

        /// <summary>
        /// With a 5-field feature, indexes 0 to 4 return the feature's values, index 5 returns the
        /// cached shape string, and 6 or more throws ArgumentOutOfRangeException. A negative index
        /// passes the first test and is forwarded to the feature.
        /// </summary>
        private object GetValue(int index)
        {
            if (index < this.feature.Fields.FieldCount)
                return this.feature.get_Value(index);
            if (index == this.feature.Fields.FieldCount)
            {
                if (this.shapeString == null)
                    this.shapeString = this.GetShapeString();
                return (object)this.shapeString;
            }
            else
                throw new ArgumentOutOfRangeException(StringLookup.GetMessage("", 61123));
        }

        /// <summary>
        /// Uses the geometry environment to turn the shape into a WKB byte array. If the result is
        /// not a byte array, the as-cast yields null and Convert.ToBase64String throws
        /// ArgumentNullException.
        /// </summary>
        private string GetShapeString()
        {
            byte[] geometry = ((IGeometryFactory2)new GeometryEnvironmentClass()).CreateWkbVariantFromGeometry(this.feature.Shape) as byte[];
            return Convert.ToBase64String(geometry);
        }

        /// <summary>
        /// Any index at or beyond the wrapped feature's field count is silently ignored, which
        /// leaves the appended shape field read-only.
        /// </summary>
        private void SetValue(int index, object value)
        {
            if (index >= this.feature.Fields.FieldCount)
                return;
            this.feature.set_Value(index, value);
        }
    }
}
