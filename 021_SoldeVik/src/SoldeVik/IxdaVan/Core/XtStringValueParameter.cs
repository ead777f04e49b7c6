/*
 * Exposes a string geoprocessing parameter through its text value, with an optional field
 * descriptor fixed at construction and an AddField flag. Both setters raise change notifications,
 * using property names resolved once in PropertyNames.
 */
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core.Geoprocessing;

namespace SoldeVik.IxdaVan.Core
{
    public class XtStringValueParameter : XtBaseParameter<SoldeVikGPStringParameter>, IXtStringValueParameter
    {
        private IXtField _fieldDescriptor;
        /// <summary>
        /// Starts true, so AddField is on unless a caller turns it off.
        /// </summary>
        private bool _addField = true;

        public XtStringValueParameter(
            string toolName,
            string paramName,
            XtParameterType paramType = XtParameterType.Required,
            XtParameterDirection paramDirection = XtParameterDirection.Input,
            IXtField fieldDescriptor = null)
            : base(toolName, paramName, paramType, paramDirection)
        {
            _fieldDescriptor = fieldDescriptor;
        }

        #region IXtStringValueParameter Members

        public string Value
        {
            get { return ValueAsText; }
            set
            {
                ValueAsText = value;
                OnPropertyChanged(PropertyNames.Value);
            }
        }

        public IXtField FieldDescriptor
        {
            get { return _fieldDescriptor; }
        }

        public bool AddField
        {
            get { return _addField; }
            set
            {
                _addField = value;
                OnPropertyChanged(PropertyNames.AddField);
            }
        }
        #endregion

        public static class PropertyNames
        {
            public static readonly string Value;

            public static readonly string AddField;

            /// <summary>
            /// Names are read from the property lambdas, so a renamed property keeps its
            /// notification name in step. They are computed once, on first use of PropertyNames.
            /// </summary>
            static PropertyNames()
            {
                Value = ReflectionUtils.GetPropertyName<XtStringValueParameter, string>(p => p.Value);
                AddField = ReflectionUtils.GetPropertyName<XtStringValueParameter, bool>(p => p.AddField);
            }
        }
    }
}
