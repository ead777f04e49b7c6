/*
 * Presents a raster attribute through commands rather than direct edits: Load and Clear replace or
 * null the held value via base.Value, since the Value setter discards writes. Open, SaveAs and
 * ShowProperties hand the model or the held XtRasterValue to the parent AttributesViewModel. Each
 * command is created on first access and then cached, and the display text comes from the model.
 */
using System.Windows.Input;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro.Attributes
{
    public class RasterAttributeViewModel : AttributeViewModel
    {
        private readonly AttributesViewModel _parent;
        private ICommand _openCommand;
        private ICommand _loadCommand;
        private ICommand _clearCommand;
        private ICommand _saveAsCommand;
        private ICommand _showPropertiesCommand;
        public RasterAttributeViewModel(AttributesViewModel parent, IXtAttribute attribute) : base(attribute)
        {
            _parent = parent;
        }

        public override object Value
        {
            get { return base.Value; }
            // Writes through this property are dropped, so the value changes only via LoadCommand
            // and ClearCommand.
            set { }
        }

        public override string ValueAsString
        {
            get { return (Model).GetValueAsText(true); }
            protected set { }
        }

        public ICommand OpenCommand
        {
            get
            {
                if (_openCommand == null)
                {
                    // The preview is given the model, not the held value, and is offered only when
                    // HasValue finds a dataset.
                    _openCommand = new RelayCommand(_ => { _parent.ShowPreview(Model); }, HasValue);
                }

                return _openCommand;
            }
        }

        public ICommand LoadCommand
        {
            get
            {
                if (_loadCommand == null)
                {
                    _loadCommand =
                        new RelayCommand(
                            _ =>
                            {
                                XtRasterValue value =
                                    _parent.LoadAttributeValue(Model) as XtRasterValue;
                                // A null result or a non-raster value leaves the held value as it
                                // was.
                                if (value == null)
                                {
                                    return;
                                }

                                base.Value = value;
                            });
                }

                return _loadCommand;
            }
        }

        public ICommand ClearCommand
        {
            get
            {
                if (_clearCommand == null)
                {
                    _clearCommand = new RelayCommand(_ => { base.Value = null; }, HasValue);
                }

                return _clearCommand;
            }
        }

        public ICommand SaveAsCommand
        {
            get
            {
                if (_saveAsCommand == null)
                {
                    _saveAsCommand =
                        new RelayCommand(_ => { _parent.SaveValue(_value); }, CanSaveValue);
                }

                return _saveAsCommand;
            }
        }

        public ICommand ShowPropertiesCommand
        {
            get
            {
                if (_showPropertiesCommand == null)
                {
                    _showPropertiesCommand =
                        new RelayCommand(_ => { _parent.ShowProperties(_value); }, HasValue);
                }

                return _showPropertiesCommand;
            }
        }

        /// <summary>
        /// Reads through the overridden Value, which returns base.Value, so it reflects whatever
        /// Load or Clear last stored.
        /// </summary>
        private XtRasterValue _value => Value as XtRasterValue;

        private bool HasValue(object obj)
        {
            XtRasterValue localArgs = _value;
            // A raster value without a dataset counts as empty, so Open, Clear and ShowProperties
            // stay unavailable for it.
            return (localArgs != null ? localArgs.Dataset : null) != null;
        }

        private bool CanSaveValue(object a)
        {
            XtRasterValue values = _value;
            if (values == null)
            {
                return false;
            }

            return values.CanSave();
        }
    }
}
