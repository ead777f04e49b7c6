/*
 * Presents a blob attribute whose value changes only through commands: LoadCommand asks the parent
 * AttributesViewModel to load a new value for the model, and ClearCommand sets it to null. Both
 * write base.Value because this class's own Value setter discards assignments. The displayed text
 * comes from the model rather than from the held value.
 */
using System.Windows.Input;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro.Attributes
{
    public class BlobAttributeViewModel : AttributeViewModel
    {
        private readonly AttributesViewModel _parent;
        private ICommand _loadCommand;
        private ICommand _clearCommand;

        public BlobAttributeViewModel(AttributesViewModel parent, IXtAttribute attribute) : base(attribute)
        {
            _parent = parent;
        }

        public override object Value
        {
            get { return base.Value; }
            // Assignments through this property, such as from a binding, are dropped; the commands
            // below write base.Value directly.
            set { }
        }

        public override string ValueAsString
        {
            get { return (Model).GetValueAsText(true); }
            protected set { }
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
                                XtBlobValue value =
                                    _parent.LoadAttributeValue(Model) as XtBlobValue;
                                // A null result, or one that is not an XtBlobValue, leaves the
                                // current value untouched.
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
                    // HasValue is passed as the command's can-execute check, so clearing is
                    // offered only while a blob is held.
                    _clearCommand = new RelayCommand(_ => { base.Value = null; }, HasValue);
                }

                return _clearCommand;
            }
        }

        private XtBlobValue _value => Value as XtBlobValue;

        private bool HasValue(object obj)
        {
            return _value != null;
        }
    }
}
