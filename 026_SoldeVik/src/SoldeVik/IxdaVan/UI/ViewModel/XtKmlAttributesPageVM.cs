using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Linq.Expressions;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.View;
using IxdaVan;
using BriteTra.Executors.Kml;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// The view model for the page that defines the mapping of input attributes to output fields.
    /// </summary>
    public sealed class XtKmlAttributesPageVM : XtBaseParamPageVM
    {
        private readonly ObservableCollection<AdditionalAttributeVM> _additionalAttributes =
            new ObservableCollection<AdditionalAttributeVM>();

        /// <summary>
        /// Initializes a new instance of the <see cref="XtKmlAttributesPageVM"/> class.
        /// </summary>
        /// <param name="tool">The XtTool.</param>
        /// <param name="toolVM">The XtToolVM.</param>
        public XtKmlAttributesPageVM(IXtTool tool, XtBaseToolVM toolVM)
            : base(tool, toolVM)
        {
            _title = FieldsParameter.DisplayName;

            ParametersSelectorVM = new XtParametersSelectorVM<KmlFixedParameterType>(tool, toolVM, FieldsParameter)
            {
                ParameterNameColumnHeader = Resources.XtKmlAttributesPage_AttributeNameColumnHeader,
            };

            AdditionalAttributes = CollectionViewSource.GetDefaultView(_additionalAttributes);
        }

        /// <summary>
        /// Gets the fields parameter.
        /// </summary>
        public XtParametersParameter<KmlFixedParameterType> FieldsParameter
        {
            get
            {
                return (XtParametersParameter<KmlFixedParameterType>) _toolVM.Parameters[Resources.ImportFromKml_FieldsParameterName];
            }
        }

        /// <summary>
        /// Gets the add additional attributes parameter.
        /// </summary>
        public XtEnumValueParameter<KmlAddAdditionalAttributesType> AddAdditionalAttributesParameter
        {
            get
            {
                return (XtEnumValueParameter<KmlAddAdditionalAttributesType>)_toolVM.Parameters[Resources.ImportFromKml_AddAdditionalAttributesName];
            }
        }

        /// <summary>
        /// Gets the parameters selector view model.
        /// </summary>
        public XtParametersSelectorVM<KmlFixedParameterType> ParametersSelectorVM { get; }

        /// <summary>
        /// Creates a view for this view model.
        /// </summary>
        /// <returns>
        /// A <see cref="UserControl" /> that is a view to this view model.
        /// </returns>
        protected override UserControl ConstructView()
        {
            return new XtKmlAttributesPage { DataContext = this, };
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources;
        /// <c>false</c> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !IsDisposed)
            {
                ParametersSelectorVM?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets an error string if this instance is invalid; otherwise <see cref="string.Empty"/>. The default is <see cref="string.Empty"/>.
        /// </summary>
        public override string Error => ParametersSelectorVM.Error;

        /// <summary>
        /// Gets a warning string if this instance has a problem; otherwise <see cref="string.Empty"/>. The default is <see cref="string.Empty"/>.
        /// </summary>
        public override string Warning => ShowWarnings ? ParametersSelectorVM.Warning : string.Empty;

        /// <summary>
        /// This method is called after the value of the parameter or one of its properties changes.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="paramPropertyName">
        /// A <see cref="T:System.String"/> that is the changed property name; <c>null</c> if the <paramref name="parameter"/>'s value changed.
        /// </param>
        /// <remarks>
        /// The derived class can override this method to update its value.
        /// </remarks>
        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, paramPropertyName);

            if (parameter.Name == Resources.ImportFromKml_KmlFileParameterName && ParameterPropertyNames.Parameter.IsValueChanged(paramPropertyName))
            {
                _additionalAttributes.Clear();

                string filePath = ((XtFileParameter) parameter).FullName;
                if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                {
                    return;
                }

                List<AttributeField> fields = null;
                try
                {
                    fields = KmlParser.ReadFields(filePath);
                    if (fields == null)
                    {
                        return;
                    }
                }
                catch (NotSupportedException)
                {
                    return;
                }

                IEnumerable<AttributeField> potentialAttributeFields =
                    fields.Where(
                        newField =>
                            newField.FieldType != ImportFromKml.AttributeFieldType.SimpleData &&
                            newField.FieldType != ImportFromKml.AttributeFieldType.Description);
                if (!potentialAttributeFields.Any())
                {
                    return;
                }

                foreach (AttributeField attributeField in potentialAttributeFields)
                {
                    _additionalAttributes.Add(new AdditionalAttributeVM(attributeField.AttributeLabel, attributeField.FieldName));
                }

                CorrectAdditionalAttributesFieldNames();

                return;
            }

            if (parameter.Name == Resources.ImportFromKml_FieldsParameterName || parameter.Name == Resources.ImportFromKml_OutputNewPointFeatureClassParameterName)
            {
                if (ParameterPropertyNames.Parameter.IsValueChanged(paramPropertyName))
                {
                    CorrectAdditionalAttributesFieldNames();
                }
                return;
            }
        }

        public bool AddAdditionalAttributes
        {
            get => AddAdditionalAttributesParameter.Value == KmlAddAdditionalAttributesType.True;
            set
            {
                OnPropertyChanging(() => AddAdditionalAttributes);
                AddAdditionalAttributesParameter.Value = value ? KmlAddAdditionalAttributesType.True : KmlAddAdditionalAttributesType.False;
                _tool.UpdateParameters(_toolVM.Parameters);
                OnPropertyChanged(() => AddAdditionalAttributes);
            }
        }

        public ICollectionView AdditionalAttributes { get; private set; }

        private void CorrectAdditionalAttributesFieldNames()
        {
            if (!_additionalAttributes.Any())
            {
                return;
            }

            IXtWorkspace toWorkspace = ((XtFeatureClassParameter)_toolVM.Parameters[Resources.ImportFromKml_OutputNewPointFeatureClassParameterName]).Workspace;

            IXtFields fields = XtAoFactory.Instance.ConstructFeatureClassXtFields();
            var parameterFieldNameMappings = ParametersSelectorVM.SelectedParameters;
            if (parameterFieldNameMappings != null)
            {
                fields.Add(parameterFieldNameMappings.Values.Select(v => XtAoFactory.Instance.ConstructXtField(v, XtFieldType.StringType)));
            }

            int initialFieldsCount = fields.Count;

            fields.Add(_additionalAttributes.Select(a => XtAoFactory.Instance.ConstructXtField(a.DesiredFieldName, XtFieldType.StringType)));

            // Validate the fields to ensure they have unique names within each other and within the target schema.
            IEnumerable<XtFieldValidationResult> validateResults = fields.Validate(toWorkspace, null, initialFieldsCount).Skip(initialFieldsCount);

            // Ensure each additional attribute uses the name chosen by the validation.
            validateResults.Zip(_additionalAttributes,
                (validationResult, additionalAttributeVM) => additionalAttributeVM.FieldName = validationResult.ValidField.Name)
                .ToList();
        }

        /// <summary>
        /// A view model for an additional attribute.
        /// </summary>
        public sealed class AdditionalAttributeVM : XtBaseVM
        {
            private string _attributeName;
            private string _fieldName;

            public AdditionalAttributeVM(string attributeName, string desiredFieldName)
            {
                AttributeName = attributeName;
                FieldName = DesiredFieldName = desiredFieldName;
            }

            public string AttributeName
            {
                get { return _attributeName; }
                set
                {
                    if (value != _attributeName)
                    {
                        OnPropertyChanging(() => AttributeName);
                        _attributeName = value;
                        OnPropertyChanged(() => AttributeName);
                    }
                }
            }

            public string FieldName
            {
                get { return _fieldName; }
                set
                {
                    if (value != _fieldName)
                    {
                        OnPropertyChanging(() => FieldName);
                        _fieldName = value;
                        OnPropertyChanged(() => FieldName);
                    }
                }
            }

            public string DesiredFieldName { get; }
        }
    }
}
