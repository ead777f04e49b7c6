/*
 * Wraps one attribute model for binding, showing its value, its coded values and its subtypes as
 * collection views and keeping the selections and the value in step. Setting Value writes to the
 * model, selects the matching coded value or subtype, then refreshes this view model or, when the
 * attribute has subtypes, the parent instead. Refresh rebuilds the display text, raises change
 * notifications and runs the Validate hook. The _editing flag tells OnValueChanged not to rebuild
 * the coded-value list while a write through Value is in progress.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro.Attributes
{
	public class AttributeViewModel : XtBaseVM<IXtAttribute>, IRefreshable
	{
		/// <summary>
		/// Refreshed in place of this one when the attribute has subtypes; it is null when the
		/// single-argument constructor is used, so subtype edits then refresh nothing.
		/// </summary>
		readonly IRefreshable _parent;
		ObservableCollection<KeyValueViewModel> _codedValues;
		ObservableCollection<KeyValueViewModel> _subtypes;
		/// <summary>
		/// While true, OnValueChanged keeps the existing coded-value items, so the item just
		/// selected stays in the list.
		/// </summary>
		bool _editing;
		KeyValueViewModel _selectedSubtype;
		KeyValueViewModel _selectedCodedValue;
		ICommand _discardCommand;

		public AttributeViewModel(IRefreshable parent, IXtAttribute attribute)
			: this(attribute)
		{
			_parent = parent;
		}

		public AttributeViewModel(IXtAttribute attribute)
		{
			Model = attribute;
			_codedValues = new ObservableCollection<KeyValueViewModel>();
			// The view is created once and the same collection is cleared and refilled afterwards,
			// so bound controls follow every reload.
			CodedValues = CollectionViewSource.GetDefaultView(_codedValues);
			if (Model.HasCodedValues)
				ReloadCodedValues();
			if (Model.HasSubtypes)
			{
				// Subtypes are read only here and are never reloaded later.
				_subtypes = new ObservableCollection<KeyValueViewModel>(
					Model.Subtypes.Select(s => new KeyValueViewModel(s.Code, s.Name)));
				Subtypes = CollectionViewSource.GetDefaultView(_subtypes);
			}
			// Sets the initial selections and ValueAsString from the model's current value.
			OnValueChanged(Model.Value, Model.GetValueAsText(true));
		}

		void ReloadCodedValues()
		{
			// Appends without clearing, so callers must clear first; here in the constructor the
			// list is still empty.
			foreach (KeyValueViewModel cv in Model.CodedValues.Select(cv => new KeyValueViewModel(cv.Key, cv.Value)))
				_codedValues.Add(cv);
		}

		public string DisplayName
		{
			get { return Model.Alias; }
		}

		[DisplayNameLocalizable(typeof(Resources), "XtField_Name")]
		public string Name
		{
			get { return Model.Name; }
		}

		public virtual object Value
		{
			get { return Model.Value != null ? Model.Value : null; }
			set
			{
				object val = Model.Value;
                //Bug 2353
                if (val == null && value == null)
					return;
				// An equal value ends the call without writing or refreshing, for example setting
				// 5 while the model holds 5.
				if (!ReferenceEquals(val, null) && val.Equals(value))
					return;
				_editing = true;
				try
				{
					Model.Value = value;
					if (Model.HasCodedValues)
					{
						// A null value selects the entry whose Key is null.
						SelectedCodedValue = _codedValues.FirstOrDefault(a => !ReferenceEquals(value, null) ? value.Equals(a.Key) : a.Key == null);
					}
					IRefreshable parent = this;
					if (Model.HasSubtypes)
					{
						// Keys are compared as Int32, so a boxed short 3 matches a subtype coded
						// 3; Convert.ToInt32 turns null into 0.
						int key = Convert.ToInt32(value);
						SelectedSubtype = _subtypes.FirstOrDefault(a => key == Convert.ToInt32(a.Key));
						// With subtypes only the parent is refreshed; this view model is refreshed
						// only if the parent does so.
						parent = _parent;
					}
					if (parent == null)
						return;
					parent.Refresh();
				}
				finally
				{
					// Reset even on an early return or an exception from Refresh.
					_editing = false;
				}
			}
		}

		public bool HasDomain
		{
			get { return Model.HasCodedValues || Model.HasRange; }
		}

		public bool HasSubtypes
		{
			get { return Model.HasSubtypes; }
		}

		public ICollectionView Subtypes { get; }

		public KeyValueViewModel SelectedSubtype
		{
			get { return _selectedSubtype; }
			set
			{
				// Stops the loop in which this setter sets Value, and the Value setter then
				// selects this same item again.
				if (_selectedSubtype == value)
					return;
				_selectedSubtype = value;
				// A null selection leaves Value unchanged.
				if (_selectedSubtype != null)
					Value = _selectedSubtype.Key;
			}
		}

		public ICollectionView CodedValues { get; }

		public KeyValueViewModel SelectedCodedValue
		{
			get { return _selectedCodedValue; }
			set
			{
				if (_selectedCodedValue == value) return;
				_selectedCodedValue = value;
				if (_selectedCodedValue != null)
					Value = _selectedCodedValue.Key;
			}
		}

		public virtual string ValueAsString { get; protected set; }

		[DisplayNameLocalizable(typeof(Resources), "XtField_Type")]
		public XtAttributeType Type
		{
			get { return Model.Type; }
		}

		public virtual string TypeAsString
		{
			get { return SoldeVik.Utils.Configurator.Utils.GetEnumName(Type.GetType(), Type); }
		}

		public bool IsEditable
		{
			get { return Model.IsEditable; }
		}

		public bool IsDirty
		{
			get { return Model.IsDirty; }
		}

		public virtual void Refresh()
		{
			OnValueChanged(Model.Value, Model.GetValueAsText(true));
			// Notifications are raised after OnValueChanged has updated the fields, and Validate
			// runs last so it sees the new value.
			OnPropertyChanged("Name", "Value", "ValueAsString", "SelectedCodedValue", "SelectedSubtype");
			Validate();
		}

		public override string ToString()
		{
			return DisplayName + ": " + Model.GetValueAsText(false);
		}

		void OnValueChanged(object value, string valueAsText)
		{
			if (Model.HasCodedValues)
			{
				if (!_editing)
				{
					_codedValues.Clear();
					ReloadCodedValues();
				}
				// A match writes its Key back through Value, which equals the model value, so that
				// setter returns at once.
				SelectedCodedValue = _codedValues.FirstOrDefault(a => !ReferenceEquals(value, null) ? value.Equals(a.Key) : a.Key == null);
				// The coded value's description replaces the model text, for example key 2 mapped
				// to "B" shows "B".
				if (SelectedCodedValue != null)
					valueAsText = SelectedCodedValue.Value;
			}
			else
			{
				_codedValues.Clear();
			}
			if (Model.HasSubtypes)
			{
				KeyValueViewModel selectedSubtype = null;
				// Unlike the Value setter, null selects no subtype here.
				if (!ReferenceEquals(value, null))
				{
					var key = Convert.ToInt32(value);
					selectedSubtype = _subtypes.FirstOrDefault(a => key == Convert.ToInt32(a.Key));
				}
				SelectedSubtype = selectedSubtype;
				if (SelectedSubtype != null)
					valueAsText = SelectedSubtype.Value; 
			}
			ValueAsString = valueAsText;
		}

		protected virtual void Validate() { }

		public ICommand DiscardCommand
		{
			// Created on first use; the command is enabled only while the model is dirty.
			get { return _discardCommand ?? (_discardCommand = new RelayCommand(_ => Discard(), _ => IsDirty)); }
		}

		internal void Discard()
		{
			IXtAttribute model = Model;
			model.Discard();
			// Uses the same choice of refresh target as the Value setter.
			IRefreshable parent = Model.HasSubtypes ? _parent : this;
			if (parent == null)
				return;
			parent.Refresh();
		}

		protected void ClearValueErrors()
		{
			// Errors are set and cleared under both property names so the value editor and the
			// coded-value list both show them.
			Messages.ClearErrors("Value");
			Messages.ClearErrors("SelectedCodedValue");
		}

		protected void SetValueErrors(string error)
		{
			Messages.SetErrors("Value", new[] { error });
			Messages.SetErrors("SelectedCodedValue", new[] { error });
		}
	}
}
