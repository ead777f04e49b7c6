/*
 * Wraps another object and gives access to its properties by name. It combines custom type
 * description, change notification, licence validation and validation-error hooks, plus
 * SetDefaults.
 */
using System.ComponentModel;
using SoldeVik.Utils.Configurator.LicenseValidation;
using SoldeVik.Utils.Configurator.PropertyValidation;

namespace SoldeVik.Utils.Configurator
{
    public interface IDynamicObject : IUseLicenceValidation, IPropertyValidationErrorOccurred, ICustomTypeDescriptor, INotifyPropertyChanged
    {
        object WrappedObject { get; set; }
        object this[string propertyName] { get; set; }
        void SetDefaults();
    }
}
