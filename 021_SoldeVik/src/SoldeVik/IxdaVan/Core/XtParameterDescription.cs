using System;
using System.ComponentModel;
using System.Linq.Expressions;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.Utils;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core.Properties;

namespace SoldeVik.IxdaVan.Core
{

    /// <summary>
    /// Represents human-readable information about a parameter (e.g. a tool input parameter).
    /// </summary>
    public sealed class XtParameterDescription : INotifyPropertyChanged
    {
        private bool _showDescription = true;
        private XtParameterEditingType _editingType;

        public XtParameterDescription()
        {
            _editingType = XtParameterEditingType.Existing | XtParameterEditingType.New;
        }

        /// <summary>
        /// Human-readable display name for a parameter.
        /// </summary>
        public string DisplayName { get; set; }
        /// <summary>
        /// Human-readable parameter description.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Tells if the description should be shown to the user.
        /// </summary>
        public bool ShowDescriptions
        {
            get { return _showDescription; }
            set { _showDescription = value; }
        }
        /// <summary>
        /// Default field name for a linked field.
        /// </summary>
        public string DefaultFieldName { get; set; }
        /// <summary>
        /// Tells which field types is a valid selection for this field.
        /// </summary>
        public XtFieldType FieldType { get; set; }
        /// <summary>
        /// Tells if FieldType property is hard specified and cannot be reduced later.
        /// </summary>
        public bool IsFieldTypeHardSpecified { get; set; }
        /// <summary>
        /// Tells which field editing options can be allowed on this parameter.
        /// </summary>
        public XtParameterEditingType EditingTypes
        {
            get { return _editingType; }
            set
            {
                if (value.HasFlag(XtParameterEditingType.Readonly))
                {
                    if (value.HasFlag(XtParameterEditingType.New) || value.HasFlag(XtParameterEditingType.Existing))
                        throw new ArgumentException(Resources.XtParameterDescriptionNoEditingTypeIsAvailableDesc,
                                                    Resources.XtParameterDescriptionNoEditingTypeIsAvailable);
                }
                _editingType = value;
                OnPropertyChanged(PropertyNames.EditingTypes);
            }
        }
        #region static class PropertyNames


        public static class PropertyNames
        {
            public static readonly string EditingTypes = ReflectionUtils.GetPropertyName<XtParameterDescription, XtParameterEditingType>(
                 p => p.EditingTypes);
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName = "")
        {
            var local = PropertyChanged;
            if (local != null)
                local.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

    }
}
