/*
 * Wraps an object of type T and presents a supplied PropertyDescriptorCollection as its own
 * properties to TypeDescriptor-based consumers. The constructor subscribes to value changes on
 * every descriptor and forwards their property-validation and license-validation errors. For
 * inner-class descriptors it also listens to the nested IDynamicObject and re-raises its changes
 * under dotted names. The indexer reads and writes through the descriptors, resolving a dotted
 * name one segment at a time through nested IDynamicObject values. Each write is also copied onto
 * the wrapped object by name, and then PropertyChanged is raised.
 */
using System;
using System.ComponentModel;
using System.Linq;
using SoldeVik.Utils.Configurator.LicenseValidation;
using SoldeVik.Utils.Configurator.PropertyValidation;
using SoldeVik.Utils.Configurator.PropertyDescriptors;

namespace SoldeVik.Utils.Configurator
{
   public class DynamicObject<T> :
      IDynamicObject,
      IUseLicenceValidation, IPropertyValidationErrorOccurred
      where T : class
   {
      private T _WrappedTypedObject;
      public T WrappedTypedObject
      {
         get { return this._WrappedTypedObject; }
         protected set { this._WrappedTypedObject = value; }
      }
      public object WrappedObject
      {
         get { return this.WrappedTypedObject; }
         // The "as T" cast means assigning a value that is not a T stores null rather than
         // throwing.
         set { this.WrappedTypedObject = value as T; }
      }
      protected PropertyDescriptorCollection PropertyDescriptors = new PropertyDescriptorCollection(null);

      public DynamicObject(T wrappedObject)
         : this(wrappedObject, null)
      {
      }

      public DynamicObject(T wrappedObject, PropertyDescriptorCollection propertyDescriptors)
      {
         // set the current object
         WrappedTypedObject = wrappedObject;
         // The one-argument constructor passes null here, so no descriptor subscriptions are made
         // in that case.
         PropertyDescriptors = propertyDescriptors;
         if (PropertyDescriptors != null)
         {
            // determine changes in all properties
            foreach (var pd in PropertyDescriptors.OfType<PropertyDescriptor>())
            {
               // The component registered is this wrapper, so the change callbacks arrive at
               // propertyDescriptorValueChanged below.
               pd.AddValueChanged(this, this.propertyDescriptorValueChanged);
               // handle validation error if IPropertyValidationErrorOccurred is implemented
               var pc = pd as IPropertyValidationErrorOccurred;
               if (pc != null)
                  pc.PropertyValidationError += this.propertyOnPropertyValidationError;
               var licenseValidation = pd as IUseLicenceValidation;
               if (licenseValidation != null) // object has implemented IUseLicenceValidation
                  licenseValidation.LicenseValidationError += this.propertyOnLicenseValidationError;
               // catch all property changes in sub objects
               var innerClassPropertyDescriptor = typeof(InnerClassPropertyDescriptor<>);
               var pdType = pd.GetType();
               // A descriptor counts as an inner class if its own type, or its direct base type,
               // is an implementation of InnerClassPropertyDescriptor<>; deeper ancestors are not
               // checked.
               if (ReflectionUtils.IsImplementationOfGeneric(pdType, innerClassPropertyDescriptor) ||
                  (pdType.BaseType != null &&
                     ReflectionUtils.IsImplementationOfGeneric(pdType.BaseType, innerClassPropertyDescriptor)))
               {
                  // The descriptor itself is passed as the component when fetching the nested
                  // object.
                  var dp = pd.GetValue(pd) as IDynamicObject;
                  if (dp != null)
                  {
                     dp.PropertyChanged += (s, e) =>
                     {
                        // For example, a descriptor named "Address" whose nested object reports
                        // "Street" raises PropertyChanged with "Address.Street".
                        OnPropertyChanged(string.Format("{0}.{1}", pd.Name, e.PropertyName));
                     };
                     dp.PropertyValidationError += this.dpOnPropertyValidationError;
                  }
               }
            }
         }
      }


      /// <summary>
      /// Only change notifications carrying PropertyChangedEventArgs are handled. The current value
      /// is read through the indexer, so a nested IDynamicObject is unwrapped to its wrapped object
      /// before being pushed onto WrappedObject.
      /// </summary>
      private void propertyDescriptorValueChanged(object sender, EventArgs e)
      {
         var args = e as PropertyChangedEventArgs;
         if (args != null)
         {
            // issue change
            var propertyValue = this[args.PropertyName];
            ReflectionUtils.SetValue(WrappedObject, args.PropertyName, propertyValue);
            OnPropertyChanged(args.PropertyName);
         }
      }


      #region  TypeDescriptor Implementation

      public AttributeCollection GetAttributes()
      {
         return TypeDescriptor.GetAttributes(this, true);
      }

      public String GetClassName()
      {
         return TypeDescriptor.GetClassName(this, true);
      }

      public String GetComponentName()
      {
         return TypeDescriptor.GetComponentName(this, true);
      }

      public TypeConverter GetConverter()
      {
         return TypeDescriptor.GetConverter(this, true);
      }

      public EventDescriptor GetDefaultEvent()
      {
         return TypeDescriptor.GetDefaultEvent(this, true);
      }

      public PropertyDescriptor GetDefaultProperty()
      {
         return TypeDescriptor.GetDefaultProperty(this, true);
      }

      public object GetEditor(Type editorBaseType)
      {
         return TypeDescriptor.GetEditor(this, editorBaseType, true);
      }

      public EventDescriptorCollection GetEvents()
      {
         return TypeDescriptor.GetEvents(this, true);
      }

      public EventDescriptorCollection GetEvents(Attribute[] attributes)
      {
         return TypeDescriptor.GetEvents(this, attributes, true);
      }

      /// <summary>
      /// Returns the descriptors given to the constructor instead of reflecting on this type, which
      /// is what makes the dynamic properties visible.
      /// </summary>
      public PropertyDescriptorCollection GetProperties()
      {
         return PropertyDescriptors;
      }

      /// <summary>
      /// The attribute filter is ignored; the same collection is returned.
      /// </summary>
      public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
      {
         return PropertyDescriptors;
      }

      /// <summary>
      /// Descriptors receive this wrapper as their owner.
      /// </summary>
      public object GetPropertyOwner(PropertyDescriptor pd)
      {
         return this;
      }


      #endregion


      /// <summary>
      /// Implements a property index. By default the property is mapped to a .NET property with
      /// the exact name.
      /// </summary>
      public object this[string propertyName]
      {
         get
         {
            return this.GetValue(propertyName);
         }
         set
         {
            // Writes through the descriptors first, then mirrors the value onto the wrapped object
            // under the same name, and only then notifies listeners.
            this.SetValue(propertyName, value);
            ReflectionUtils.SetValue(WrappedObject, propertyName, value);
            OnPropertyChanged(propertyName);
         }
      }

      /// <summary>
      /// Resets every descriptor that allows it, then recurses into nested IDynamicObject values so
      /// inner classes get their defaults too.
      /// </summary>
      public void SetDefaults()
      {
         foreach (PropertyDescriptor pd in PropertyDescriptors)
         {
            if (pd.CanResetValue(this))
               pd.ResetValue(this);

            // set inner class defaults
            var innerClassPropertyDescriptor = typeof(InnerClassPropertyDescriptor<>);
            var pdType = pd.GetType();
            if (ReflectionUtils.IsImplementationOfGeneric(pdType, innerClassPropertyDescriptor) ||
                  (pdType.BaseType != null &&
                     ReflectionUtils.IsImplementationOfGeneric(pdType.BaseType, innerClassPropertyDescriptor)))
            {
               var dp = pd.GetValue(this) as IDynamicObject;
               if (dp != null)
                  dp.SetDefaults();
            }
         }

      }


      private object GetValue(string propertyName)
      {
         // The name is split at the first dot only, so "A.B.C" becomes "A" and "B.C"; the nested
         // indexer splits the remainder again.
         var propertyParts = propertyName.Split(new char[] { '.' }, 2/*maximum 2 substrings*/);
         // The lookup ignores case.
         var pd = this.PropertyDescriptors.Find(propertyParts[0], true);
         // An unknown name yields null rather than an error.
         var value = pd != null ? pd.GetValue(null) : null;
         var dyValue = value as IDynamicObject;
         // A plain name, or a missing value, returns directly, and a nested dynamic object is
         // returned as its wrapped object. For "A.B" with A holding an IDynamicObject, the call
         // continues into that object's indexer with "B"; with any other value, the result is
         // null.
         if (propertyParts.Length <= 1 || value == null)
            return dyValue != null ? dyValue.WrappedObject : value;
         if (dyValue != null)
            return dyValue[propertyParts[1]];
         else
            return null;
      }

      private void SetValue(string propertyName, object value)
      {
         var propertyParts = propertyName.Split(new char[] { '.' }, 2/*maximum 2 substrings*/);
         var pd = this.PropertyDescriptors.Find(propertyParts[0], true);
         // Unlike the getter, setting an unknown top-level name throws.
         if (pd == null)
            throw new ApplicationException(String.Format("Property {0} does not exist", propertyParts[0]));

         IDynamicObject dyPropertiesObject = pd.GetValue(null) as IDynamicObject;
         // For a plain name whose value is a nested dynamic object, the object's wrapped instance
         // is replaced instead of calling the descriptor's SetValue.
         if (propertyParts.Length <= 1)
         {
            if (dyPropertiesObject != null)
               dyPropertiesObject.WrappedObject = value;
            else
               pd.SetValue(null, value);
            return;
         }
         var key = propertyParts[1];
         // When the first segment does not hold an IDynamicObject, a dotted write does nothing
         // here.
         if (dyPropertiesObject != null)
            dyPropertiesObject[key] = value;
      }
      #region Events
      public event PropertyChangedEventHandler PropertyChanged; // Event
      protected virtual void OnPropertyChanged(string propertyName)
      {
         if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }

      // Event used when a property validation failes
      public event EventHandler<ValidationErrorEventArgs> PropertyValidationError;
      // Fire the event when a property validation failes
      protected virtual void OnPropertyValidationError(ValidationErrorEventArgs validationErrorEventArgs)
      {
         // With no subscribers, validation errors are dropped silently.
         if (PropertyValidationError != null)
            PropertyValidationError(this, validationErrorEventArgs);
      }

      // Event used when a license validation error occured
      public event EventHandler<LicenceValidationErrorEventArgs> LicenseValidationError; // Event
      // Fire the event when a license validation error occured
      protected virtual void OnLicenseValidationError(LicenceValidationErrorEventArgs validationErrorEventArgs)
      {
         // License errors are never silently lost: without a subscriber, the validation message is
         // thrown as an ApplicationException.
         if (LicenseValidationError != null)
            LicenseValidationError(this, validationErrorEventArgs);
         else
            throw new ApplicationException(validationErrorEventArgs.ValidationResult.Message);
      }


      // handle validation error occured within a property ...
      private void propertyOnPropertyValidationError(object sender, ValidationErrorEventArgs e)
      {
         // Re-raised with this wrapper as the sender, so listeners see the owner rather than the
         // descriptor.
         OnPropertyValidationError(e);
      }
      private void propertyOnLicenseValidationError(object sender, LicenceValidationErrorEventArgs e)
      {
         OnLicenseValidationError(e);
      }
      // ... and possibly in sub objects
      private void dpOnPropertyValidationError(object sender, ValidationErrorEventArgs e)
      {
         // Errors from nested dynamic objects bubble up through the same event, so one
         // subscription at the top level receives errors from every depth.
         OnPropertyValidationError(e);
      }
      #endregion
   }
}
