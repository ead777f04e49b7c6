using ESRI.ArcGIS.Geodatabase;

namespace BriteTra.Executors.Kml.ImportFromKml
{
    /// <summary>
    /// Provides basic information about fields to be imported.
    /// </summary>
    public class ImportField
    {
        #region Members
        private string fieldName;
        private esriFieldType fieldType;
        private object defaultValue;
        private bool isNullable;
        /// <summary>
        /// A null index means no target field has been assigned for the imported values.
        /// </summary>
        private int? index;
        /// <summary>
        /// Owner holds flags that are tested together with the service field owners when reserved
        /// names are collected.
        /// </summary>
        private AttributeFieldOwner owner;
        #endregion Members

        #region Properties
        /// <summary>
        /// Gets the name of the field to be imported.
        /// </summary>
        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; }
        }

        /// <summary>
        /// Gets the type of the field being imported.
        /// </summary>
        internal esriFieldType FieldType
        {
            get { return fieldType; }
            set { fieldType = value; }
        }
        #endregion Properties

        #region Methods



        #region internal methods
        /// <summary>
        /// Gets the default value the field, if any.
        /// </summary>
        internal object DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        /// <summary>
        /// Gets the nullability of the field.
        /// </summary>
        internal bool IsNullable
        {
            get { return isNullable; }
            set { isNullable = value; }
        }

        /// <summary>
        /// Gets or sets the index, if any, of the field that the values should be imported into.
        /// </summary>
        internal int? Index
        {
            get { return index; }
            set { index = value; }
        }
        #endregion
        #endregion

        /// <summary>
        /// The field owner of the specified field.
        /// </summary>
        public AttributeFieldOwner Owner
        {
            get { return owner; }
            set { owner = value; }
        }
    }
}
