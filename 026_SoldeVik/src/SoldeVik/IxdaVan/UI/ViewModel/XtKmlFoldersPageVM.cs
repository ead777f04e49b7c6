/*
 * Backs the KML folder-option page: it maps the tool's "classby" enum parameter and the
 * "classbyfieldparameter" field parameter onto bindable properties, and uses a fields-control view
 * model to choose the field. A ClassBy change goes to the parameter, then to the tool's
 * UpdateParameters, then to the tool VM's error refresh. Parameter changes made elsewhere come
 * back through OnParameterPropertyChanged, which re-raises ClassBy, Error and Complete. Error and
 * Complete depend on the fields control only in field mode.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtKmlFoldersPageVM : XtBaseParamPageVM
    {
        protected override UserControl ConstructView()
        {
            return new XtKmlFoldersPage{ DataContext = this };
        }

        /// <summary>
        /// Only these two parameter names trigger extra notifications; changes to other parameters
        /// get only the base handling.
        /// </summary>
        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, paramPropertyName);
            // A change in folder mode can switch Error and Complete between their fixed values and
            // the fields-control result, so all three bindings refresh.
            if (parameter.Name == "classby")
            {
                OnPropertyChanged("ClassBy");
                OnPropertyChanged("Error");
                OnPropertyChanged("Complete");
            }
            else if (parameter.Name == "classbyfieldparameter")
            {
                OnPropertyChanged("Error");
                OnPropertyChanged("Complete");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
                if (disposing)
                {
                    // The handler is removed before disposal, so a disposed page no longer
                    // receives selection events.
                    if (FieldsControlVM != null)
                    {
                        FieldsControlVM.SelectionChanged -= OnFieldsControlVMSelectionChanged;
                        FieldsControlVM.Dispose();
                    }
                }
            base.Dispose(disposing);
        }

        public override string Error
        {
            get
            {
                // Unknown enum values are treated like the two fixed modes, with no error.
                switch (ClassBy)
                {
                    case KmlFoldersType.CreateAllFolders:
                    case KmlFoldersType.CreateNoFolders:
                        return string.Empty;
                    case KmlFoldersType.CreateFoldersFromField:
                        return FieldsControlVM.Error;
                    default:
                        return string.Empty;
                }
            }
        }

        public override bool Complete
        {
            get
            {
                switch (ClassBy)
                {
                    case KmlFoldersType.CreateAllFolders:
                    case KmlFoldersType.CreateNoFolders:
                        return true;
                    case KmlFoldersType.CreateFoldersFromField:
                        // In field mode the page is complete only when a field is stored in the
                        // parameter and the fields control also reports itself complete.
                        return !FieldsControlVM.Parameter.IsEmpty &&
                               FieldsControlVM.Complete;
                    default:
                        return true;
                }
            }
        }

        private void OnFieldsControlVMSelectionChanged(object sender, EventArgs e)
        {
            // Only the first checked field is used; with nothing checked, FirstOrDefault gives the
            // default value, so the stored field is cleared.
            ClassFieldParameter.SelectedField = FieldsControlVM.CheckedFields.Select(f => f.Model).FirstOrDefault();
        }

        public XtEnumValueParameter<KmlFoldersType> ClassByParameter
        {
            get
            {
                return (XtEnumValueParameter<KmlFoldersType>) _toolVM.Parameters["classby"];
            }
        }

        public XtFieldParameter ClassFieldParameter
        {
            get
            {
                return (XtFieldParameter) _toolVM.Parameters["classbyfieldparameter"];
            }
        }

        public XtFieldsControlVM FieldsControlVM { get; }

        public bool Enabled
        {
            get { return ClassByParameter.Enabled; }
        }

        public bool IsFieldOptionAvailable
        {
            // Shows whether the parameter's allowed values include the from-field mode, so the
            // view can offer or hide that choice.
            get { return ClassByParameter.Values.Contains(KmlFoldersType.CreateFoldersFromField); }        
        }

        public KmlFoldersType ClassBy
        {
            get
            {
                return ClassByParameter.Value;
            }
            set
            {
                OnPropertyChanging("ClassBy");
                // The value is written before UpdateParameters so the tool recalculates the other
                // parameters from the new mode.
                ClassByParameter.Value = value;
                OnPropertyChanged("ClassBy");
                _tool.UpdateParameters(_toolVM.Parameters);
                // Refreshes the tool-level error state after the parameters may have changed.
                _toolVM.OnErrorPropertyChange();
            }
        }
    }
}
