/*
 * Holds a field's name, its geodatabase field type and a visibility flag as plain read-write
 * properties, with no validation or defaults beyond those of the fields.
 */
using System;

using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
    /// <summary>
    /// A field starts with a null name, the first esriFieldType value and visibility off until set.
    /// </summary>
    class FieldDescriptor3
    {
        #region Fields
        private string name;
        private ESRI.ArcGIS.Geodatabase.esriFieldType type;
        private bool visible;
        #endregion Fields

        #region Properties
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public ESRI.ArcGIS.Geodatabase.esriFieldType Type
        {
            get { return type; }
            set { type = value; }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }
        #endregion Properties
    }
}
