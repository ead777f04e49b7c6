using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using SoldeVik.Utils.Configurator;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	/// <summary>
	/// A base dynamic/notify property changed viewmodel with twisted guts.
	/// </summary>
	/// <typeparam name="TModel">The type of the model.</typeparam>
	public abstract class DynamicViewModel<TModel> : DynamicObject, INotifyPropertyChanged, IXtNotifyDataErrors, INotifyDataErrorInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DynamicViewModel{TModel}"/> class.
		/// </summary>
		protected DynamicViewModel()
		{
			// Both constructors create Messages, which is read-only, so derived classes can rely
			// on it never being null.
			Messages = new XtViewModelMessages(this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DynamicViewModel{TModel}"/> class.
		/// </summary>
		/// <param name="model">The model.</param>
		protected DynamicViewModel(TModel model)
		{
			Model = model;
			Messages = new XtViewModelMessages(this);
		}

		/// <summary>
		///     Gets the model.
		/// </summary>
		public TModel Model
		{
			get; protected set;
		}

		/// <summary>
		/// Raised whenever some property has changed in the ModelView.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Gets the messages.
		/// </summary>
		/// <value>
		/// The messages.
		/// </value>
		public XtViewModelMessages Messages { get; }

		/// <summary>
		/// Raises the <see cref="E:PropertyChanged" /> event.
		/// </summary>
		/// <param name="propertyExpression">The property expression.</param>
		protected void OnPropertyChanged<T>(Expression<System.Func<T>> propertyExpression)
		{
			var propertyName = ReflectionUtils.GetName(propertyExpression);

			OnPropertyChanged(propertyName);
		}

		/// <summary>
		/// Raises the <see cref="E:PropertyChanged" /> event.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			// Copying the handler to a local first means a listener removed on another thread
			// cannot cause a null call between the check and the invoke.
			var propertyChanged = PropertyChanged;

			if (propertyChanged != null)
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Provides the implementation for operations that get member values. Classes derived from the DynamicObject class can override this method to specify dynamic behavior for operations such as getting a value for a property.
		/// </summary>
		/// <param name="binder">Provides information about the object that called the dynamic operation. The binder.Name property provides the name of the member on which the dynamic operation is performed. For example, for the Console.WriteLine(sampleObject.SampleProperty) statement, where sampleObject is an instance of the class derived from the DynamicObject class, binder.Name returns "SampleProperty". The binder.IgnoreCase property specifies whether the member name is case-sensitive.</param>
		/// <param name="result">The result of the get operation. For example, if the method is called for a property, you can assign the property value to result.</param>
		/// <returns>
		/// true if the operation is successful; otherwise, false. If this method returns false, the run-time binder of the language determines the behavior. (In most cases, a language-specific run-time exception is thrown.)
		/// </returns>
		public override bool TryGetMember(GetMemberBinder binder, out object result)
		{
			// The loop body always returns on its first pass, so this acts as a null check: with
			// no model, the read fails and the runtime binder decides what happens.
			while (Model != null)
			{
				var propertyInfo = Model.GetType().GetProperty(binder.Name);
				// A property without a getter falls through to a public field of the same name; if
				// neither exists the read fails with a null result.
				if (propertyInfo == null || !propertyInfo.CanRead)
				{
					// Only public instance members are found, because no binding flags are passed
					// to GetProperty or GetField.
					var fieldInfo = Model.GetType().GetField(binder.Name);
					if (fieldInfo == null)
					{
						result = null;
						return false;
					}
					result = fieldInfo.GetValue(Model);
				}
				else
				{
					result = propertyInfo.GetValue(Model, null);
				}
				return true;
			}

			result = null;
			return false;
		}

		/// <summary>
		/// Provides the implementation for operations that set member values. Classes derived from the DynamicObject class can override this method to specify dynamic behavior for operations such as setting a value for a property.
		/// </summary>
		/// <param name="binder">Provides information about the object that called the dynamic operation. The binder.Name property provides the name of the member to which the value is being assigned. For example, for the statement sampleObject.SampleProperty = "Test", where sampleObject is an instance of the class derived from the DynamicObject class, binder.Name returns "SampleProperty". The binder.IgnoreCase property specifies whether the member name is case-sensitive.</param>
		/// <param name="value">The value to set to the member. For example, for sampleObject.SampleProperty = "Test", where sampleObject is an instance of the class derived from the DynamicObject class, the value is "Test".</param>
		/// <returns>
		/// true if the operation is successful; otherwise, false. If this method returns false, the run-time binder of the language determines the behavior. (In most cases, a language-specific run-time exception is thrown.)
		/// </returns>
		public override bool TrySetMember(SetMemberBinder binder, object value)
		{
			while (Model != null)
			{
				// A read-only property is treated like a missing one, so a public field with the
				// same name is tried before the write fails.
				var propertyInfo = Model.GetType().GetProperty(binder.Name);
				if (propertyInfo == null || !propertyInfo.CanWrite)
				{
					var fieldInfo = Model.GetType().GetField(binder.Name);
					if (fieldInfo == null)
						return false;
					fieldInfo.SetValue(Model, value);
				}
				else
				{
					propertyInfo.SetValue(Model, value, null);
				}

				// The change notice is raised only after the model has been written, so listeners
				// read the new value.
				OnPropertyChanged(binder.Name);

				// Dependent notices come only from attributes on a writable property; a write that
				// went to a field raises no AffectsOtherProperty notices.
				object[] attributesObj = null == propertyInfo ? new object[] { } : propertyInfo.GetCustomAttributes(typeof(AffectsOtherPropertyAttribute), true);
				for (int i = 0; i < attributesObj.Length; i++)
				{
					var attr = (AffectsOtherPropertyAttribute)attributesObj[i];
					OnPropertyChanged(attr.AffectsProperty);
				}
				return true;
			}

			return false;
		}

		/// <summary>
		/// Occurs when the validation errors have changed for a property or for the entire object.
		/// </summary>
		public event System.EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> ErrorsChanged;

		/// <summary>
		/// Gets a value that indicates whether the entity has validation errors.
		/// </summary>
		/// <returns>True if the entity currently has validation errors; otherwise, false.</returns>
		public bool HasErrors
		{
			get
			{
				// HasErrors counts every message the collection holds, not just the errors for one
				// property.
				return Messages.HasMessages();
			}
		}

		/// <summary>
		/// Gets the validation errors for a specified property or for the entire entity.
		/// </summary>
		/// <param name="propertyName">The name of the property to retrieve validation errors for; or System.String.Empty or null, to retrieve entity-level errors.</param>
		/// <returns>
		/// The validation errors for the property or entity.
		/// </returns>
		public System.Collections.IEnumerable GetErrors(string propertyName)
		{
			// Entity-level requests always get an empty list here, so object-wide messages are
			// never reported through this method.
			if (string.IsNullOrEmpty(propertyName))
			{
				return Enumerable.Empty<XtViewModelMessage>();
			}
			return Messages.GetMessages(propertyName);
		}

		/// <summary>
		/// Raises the <see cref="ErrorsChanged" /> event.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		public void OnErrorsChanged(string propertyName = "")
		{
			// The default empty name makes the notice apply to the whole object.
			var handler = ErrorsChanged;
			if (handler == null)
				return;
			handler(this, new System.ComponentModel.DataErrorsChangedEventArgs(propertyName));
		}
	}
}
