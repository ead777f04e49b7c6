/*
 * Wraps one XtPropertyCustomizer as an editable node, keeping a pending value apart from the value
 * the customizer stores. Every edit, whether direct or from ResetToDefault, Cancel, EnumValue or
 * Values, passes through the Value setter. That setter notifies, calls OnValueChanged, validates
 * through the customizer and sets a note on when the change applies. Save copies the pending value
 * into the customizer and then runs the UI-manager call for scale, font, spacing or left-panel
 * properties. A colour-scheme change is instead pushed on every valid edit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;
// ReSharper disable CheckNamespace
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtPropertyNode : XtBaseVM
    {
        /// <summary>
        /// Maps the customizer's ApplyOn value to the note shown after an unsaved edit; an ApplyOn
        /// value missing from this table leaves Message null.
        /// </summary>
        private static readonly Dictionary<SoldeVik.IxdaVan.Tools.Customization.XtCustomizablePropertyApplyOnType, string> ApplyOnMessages = new Dictionary
            <SoldeVik.IxdaVan.Tools.Customization.XtCustomizablePropertyApplyOnType, string>()
        {
            {
                SoldeVik.IxdaVan.Tools.Customization.XtCustomizablePropertyApplyOnType.ArcMapRestart,
                SoldeVik.IxdaVan.UI.Properties.Resources.XtCustomizeDialog_ApplyOnArcMapRestart
            },

            {
                SoldeVik.IxdaVan.Tools.Customization.XtCustomizablePropertyApplyOnType.OpenOrNewDocument,
                SoldeVik.IxdaVan.UI.Properties.Resources.XtCustomizeDialog_ApplyOnOpenOrNewDocument
            },
        };

        public static class PropertyNames
        {
            public static readonly string Value;
            public static readonly string IsValueChanged;
            public static readonly string EnumValue;
            public static readonly string EnumValueDisplayName;

            /// <summary>
            /// Each name comes from passing ReflectionUtils.GetPropertyName a lambda that selects
            /// the matching member; the Value setter sends these strings with its change
            /// notifications.
            /// </summary>
            static PropertyNames()
            {
                Expression<Func<XtPropertyNode, object>> getValueFunc = x => x.Value;
                Value = ReflectionUtils.GetPropertyName(getValueFunc);

                Expression<Func<XtPropertyNode, bool>> isValueChangedFunc = x => x.IsValueChanged;
                IsValueChanged = ReflectionUtils.GetPropertyName(isValueChangedFunc);

                Expression<Func<XtPropertyNode, Tuple<object, string>>> enumValueFunc = x => x.EnumValue;
                EnumValue = ReflectionUtils.GetPropertyName(enumValueFunc);

                Expression<Func<XtPropertyNode, String>> enumValueDisplayNamefunc = x => x.EnumValueDisplayName;
                EnumValueDisplayName = ReflectionUtils.GetPropertyName(enumValueDisplayNamefunc);
            }
        }

        /// <summary>
        /// Chosen once in the constructor, this decides which XtUIManager call, if any, runs on
        /// save or on edit.
        /// </summary>
        private enum SpecialType { None, UIScale, FontScale, VerticalScale, ShowLeftPanel, ColorScheme };

        private SpecialType _specialType;
        private ICommand _resetToDefaultCommand;

        private object _value;
        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Equals also compares boxed values, so assigning an equal value does nothing: no
                // notifications, no callback, no validation.
                if (Equals(_value, value))
                    return;

                var oldValue = _value;

                OnPropertyChanging(PropertyNames.Value);

                _value = value;
                // EnumValue, EnumValueDisplayName and IsValueChanged are all derived from _value,
                // so they are raised together with it.
                OnPropertyChanged(new[] { PropertyNames.Value, PropertyNames.EnumValue, PropertyNames.EnumValueDisplayName, PropertyNames.IsValueChanged });

                Action helper = OnValueChanged;

                if (!ReferenceEquals(helper, null))
                {
                    helper();
                }

                // Validation runs after the notifications and the callback, so listeners see an
                // invalid value too; a non-empty error returns early, leaving Message and the
                // special actions untouched.
                var errorMessage = Customizer.GetValidationError(value);
                Messages.SetErrors(PropertyNames.Value, new[] { errorMessage });

                if (!string.IsNullOrEmpty(errorMessage))
                    return;

                // The note appears only while the pending value differs from the stored one, so
                // editing back to the stored value clears it.
                if (!DeepEquals(_value, Customizer.Value))
                {
                    Message = ApplyOnMessages.TryGetValue(Customizer.ApplyOn, out var message) ? message : null;
                }
                else
                {
                    Message = null;
                }

                DoOnChangeSpecialActions(oldValue, _value);
            }
        }

		/// <summary>
		/// The initial value is written to the field, not through the setter, so construction
		/// raises no notifications and runs no validation.
		/// </summary>
		public XtPropertyNode(SoldeVik.IxdaVan.Tools.Customization.XtPropertyCustomizer customizer, XtToolNode toolNode)
		{

			this.Customizer = customizer;
			this.ToolNode = toolNode;
			this._value = customizer.Value;

			// The colour-scheme check uses the property type and comes first, so it wins over any
			// special-property kind.
			if (customizer.PropertyType == typeof(ColorSchemeType))
			{
				this._specialType = SpecialType.ColorScheme;
			}
			else if (customizer.SpecialCustomizableProperty == SoldeVik.IxdaVan.Tools.Customization.XtSpecialCustomizablePropertyType.UIScale)
			{
				this._specialType = SpecialType.UIScale;
				return;
			}
			else if (customizer.SpecialCustomizableProperty == SoldeVik.IxdaVan.Tools.Customization.XtSpecialCustomizablePropertyType.FontScale)
			{
				this._specialType = SpecialType.FontScale;
				return;
			}
			else if (customizer.SpecialCustomizableProperty == SoldeVik.IxdaVan.Tools.Customization.XtSpecialCustomizablePropertyType.VerticalScale)
			{			
				this._specialType = SpecialType.VerticalScale;
				return;
			}
			else if (customizer.SpecialCustomizableProperty == SoldeVik.IxdaVan.Tools.Customization.XtSpecialCustomizablePropertyType.ShowLeftPanel)
			{
				this._specialType = SpecialType.ShowLeftPanel;
			}
		}

		public IEnumerable<string> ParentDisplayNames { get; set; }

        public SoldeVik.IxdaVan.Tools.Customization.XtPropertyCustomizer Customizer { get; private set; }

		public string DisplayName => Customizer != null ? Customizer.DisplayName : string.Empty;

		public string Description => Customizer != null ? Customizer.Description : string.Empty;

		public XtToolNode ToolNode { get; private set; }

		public Action OnValueChanged { get; set; }

		/// <summary>
		/// Each read builds a new collection from the customizer's domain.
		/// </summary>
		public ObservableCollection<Tuple<object, string>> Domain => new ObservableCollection<Tuple<object, string>>(Customizer.Domain);

		public ObservableCollection<object> Values
		{
			get
			{
				// Each read returns a new copy, and a null list stays null.
				var values = Customizer.Values;

				if (values == null)
					return null;

				return new ObservableCollection<object>(values);
			}
			set
			{
				// The customizer is updated before the current value is checked against the new
				// list.
				Customizer.Values = value;

				OnPropertyChanged(() => Values);

				// When the pending value is not in the new list, it falls back to the first item,
				// or to null for an empty list, through the Value setter.
				if (value != null && !value.Contains(Value))
				{
					Value = value.FirstOrDefault();
				}
			}
		}

		private string _message;
		public string Message
		{
			get
			{
				return _message;
			}
			set
			{
				// Notifies even when the same text is assigned again.
				OnPropertyChanging(() => Message);
				_message = value;
				OnPropertyChanged(() => Message);
			}
		}

		public bool IsInGroup
		{
			get
			{
				// True when there is at least one parent name, unless the only entry is null:
				// [null] gives false, while [null, "A"] and ["A"] give true.
				return ParentDisplayNames != null && ParentDisplayNames.Any() && (ParentDisplayNames.First() != null || ParentDisplayNames.Skip(1).Any());
			}
		}

		/// <summary>
		/// Created on first use and then reused.
		/// </summary>
		public ICommand ResetToDefaultCommand => _resetToDefaultCommand ?? (_resetToDefaultCommand = new RelayCommand(x => ResetToDefault()));

		/// <summary>
		/// A null pending value counts as default only when the default itself is null.
		/// </summary>
		public bool IsValueDefault => _value != null ? DeepEquals(_value, Customizer.DefaultValue) : Customizer.DefaultValue == null;

		public Tuple<object, string> EnumValue
		{
			get
			{
				var domain = Customizer.Domain;

				if (domain == null)
					return null;

				// Gives the domain pair whose key equals the pending value, or null when there is
				// no domain or no match.
				return domain.FirstOrDefault(kv => kv.Item1.Equals(Value));
			}
			set
			{
				// Only the key is stored; the display text is looked up again on each read.
				Value = value.Item1;
			}
		}

		public string EnumValueDisplayName
		{
			get
			{
				var enumValue = EnumValue;

				if (enumValue == null)
					return string.Empty;

				return enumValue.Item2;
			}
		}

		public bool IsValueChanged => !IsValueDefault;

		public bool Save()
		{
			// Returns false without touching the customizer when the pending value equals the
			// stored one, so no special action runs.
			if (DeepEquals(Value, Customizer.Value))
				return false;

			Customizer.Value = Value;

			DoOnSaveSpecialActions();

			return true;
		}

		public void ResetToDefault()
		{
			Value = Customizer.DefaultValue;
		}

		public void Cancel()
	    {
	        Value = Customizer.Value;
	    }

        private void DoOnSaveSpecialActions()
		{
			// Value is cast or converted according to the special type, so a null value skips all
			// special actions.
			if (Value == null)
				return;

			switch (_specialType)
			{
				case SpecialType.UIScale:
					XtUIManager.OnUICoefficientChanged(XtUIScaleType.Overall, Convert.ToDouble(this.Value));
					return;

				case SpecialType.FontScale:
					XtUIManager.OnHeaderFontSizeChanged((HeaderFontSizeType)this.Value);
					return;

				case SpecialType.VerticalScale:
					XtUIManager.OnVerticalSpacesSizeChanged((VerticalSpacesSizeType)this.Value);
					return;

				case SpecialType.ShowLeftPanel:
					XtUIManager.OnShowLeftPanelChanged(Convert.ToBoolean(this.Value));
					return;
			}
		}

		private void DoOnChangeSpecialActions(object oldValue, object newValue)
		{
			if (newValue == null)
				return;

			switch (_specialType)
			{
				case SpecialType.ColorScheme:
					// The colour scheme receives both the previous and the new value on each valid
					// edit, before any Save.
					XtUIManager.OnColorSchemeChanged((ColorSchemeType)oldValue, (ColorSchemeType)newValue);
					return;
			}
		}

		/// <summary>
		/// For SmartAddDataFilters the values are dictionaries compared entry by entry; every other
		/// property uses object.Equals.
		/// </summary>
		private bool DeepEquals(object obj1, object obj2)
		{
			if (Customizer.SpecialCustomizableProperty == SoldeVik.IxdaVan.Tools.Customization.XtSpecialCustomizablePropertyType.SmartAddDataFilters)
			{
				var dict1 = obj1 as Dictionary<string, IList<string>>;
				var dict2 = obj2 as Dictionary<string, IList<string>>;

				if (dict1 == null && dict2 == null)
					return true;

				if (dict1 == null || dict2 == null)
					return false;

				if (dict1.Count != dict2.Count)
					return false;

				// ElementAt walks both dictionaries in enumeration order, so equal content counts
				// as equal only when the keys come in the same order. For example,
				// {"a":["x"],"b":[]} against the same entries in the order b, a gives false at the
				// first key.
				var i = 0;
				while (i < dict1.Count)
				{
					var kv1 = dict1.ElementAt(i);
					var kv2 = dict2.ElementAt(i);

					if (kv1.Key != kv2.Key)
						return false;

					var list1 = kv1.Value;
					var list2 = kv2.Value;

					// Two null lists under the same key count as equal; if only one is null, the
					// values differ.
					if (list1 == null && list2 == null)
					{
						i++;
						continue;
					}

					if (list1 == null || list2 == null)
						return false;

					if (!list1.SequenceEqual(list2))
						return false;

					i++;
				}

				return true;
			}

			return object.Equals(obj1, obj2);
		}
	}
}
