/*
 * Bundles an ArcGIS geodatabase field with optional field info and a position index, exposing all
 * three read-only through IFieldDescription.
 */
namespace SoldeVik.Utils.AL
{
    using System;

    using ESRI.ArcGIS.Geodatabase;

    internal sealed class FieldDescription : IFieldDescription
    {
        private readonly IField _field;
        private readonly IFieldInfo _fieldInfo;
        /// <summary>
        /// The constructor always overwrites this, so -1 here only matches the parameter default,
        /// which marks an unknown position.
        /// </summary>
        private readonly int _fieldIndex = -1;

        public FieldDescription(IField field, IFieldInfo fieldInfo = null, int index = -1)
        {
            // Only the field is required; fieldInfo and index may be omitted.
            if (field == null)
            {
                throw new ArgumentNullException("field");
            }

            _field = field;
            _fieldInfo = fieldInfo;
            _fieldIndex = index;
        }

        public IField Field
        {
            get { return _field; }
        }

        /// <summary>
        /// Null when no field info was passed to the constructor.
        /// </summary>
        public IFieldInfo FieldInfo
        {
            get { return _fieldInfo; }
        }

        public int Index
        {
            get { return _fieldIndex; }
        }
    }
}
