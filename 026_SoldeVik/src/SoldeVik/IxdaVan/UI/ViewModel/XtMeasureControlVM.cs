/*
 * Abstract view model for a control that edits a parameter's numeric value together with a unit
 * chosen from the enum TEnum. Units come from one master list, are narrowed by UnitsFilter and the
 * derived class's UnitsDomain, and are shown either as a pinned row or in an "other units" popup.
 * The pinned row holds the quick-access units plus, at index 0, at most one other unit that is
 * currently selected. Writes to Value or SelectedUnits go into the parameter, then through the
 * tool's UpdateParameters, then ValidateValue. Changes raised by the parameter itself come back
 * through OnParameterPropertyChanged and are forwarded as control property notifications.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Localization.Settings;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// Derived classes supply the unit storage, domain and visibility rules through the abstract
    /// members below. Every unfiltered, wrapped unit is built once into _allUnits, and every
    /// filtered view is computed from it.
    /// </summary>
    public abstract class XtMeasureControlVM<TEnum> : XtBaseControlVM where TEnum : struct
    {
        /// <summary>
        /// Unfiltered master list in the order EnumUIItem.Wrap yields. AllUnits sorts a copy of it,
        /// but BuildPinnedUnits keeps this order.
        /// </summary>
        private readonly List<EnumUIItem<TEnum>> _allUnits = EnumUIItem<TEnum>.Wrap().ToList();
        protected IXtParameter _parameter;
        /// <summary>
        /// Null when the parameter is not numeric. The numeric members then fall back to defaults
        /// and their setters do nothing.
        /// </summary>
        private IXtNumericParameter _numericParameter;
        private ObservableCollection<EnumUIItem<TEnum>> _pinnedUnits = new ObservableCollection<EnumUIItem<TEnum>>();
        private IEnumerable<TEnum> _quickAccessUnits;
        private Predicate<TEnum> _unitsFilter;
        /// <summary>
        /// True when _pinnedUnits[0] is a selected unit outside the quick-access set, not one of
        /// the quick-access units.
        /// </summary>
        private bool _otherUnitsPinned;
        private bool _showLabel = true;
        private string _label;
        private string _tooltip;
        private string _watermark;
        private bool _showValue = true;
        private bool _hideUpDownButtons = false;
        private bool _showUnits = true;
        private bool _preventSelectUnits;
        private bool _showSlider = true;
        private bool _showOtherUnits = true;
        private bool _isOtherUnitsPopupOpen;
        private EnumUIItem<TEnum> _selectedItem;
        private bool _compactUnitsSelector;

        /// <summary>
        /// The filter is stored before QuickAccessUnits is assigned, because that setter calls
        /// Initialize, which filters units. Initialize also reads UnitsFromParameter, UnitsDomain
        /// and CanShowValue, so derived overrides of these run during base construction.
        /// </summary>
        public XtMeasureControlVM(IXtTool tool, XtBaseToolVM toolVM, IXtParameter parameter,
            IEnumerable<TEnum> quickAccessUnits, Predicate<TEnum> unitsFilter)
            : base(tool, toolVM)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }
            _parameter = parameter;
            _label = parameter.Label;
            _numericParameter = _parameter as IXtNumericParameter;
            _unitsFilter = unitsFilter;
            QuickAccessUnits = quickAccessUnits;
            // The command argument must be an EnumUIItem<TEnum>, or the cast throws. Choosing a
            // unit this way also closes the popup.
            SelectItemByEnterOrMouseLeftButtonCommand = new RelayCommand(x =>
            {
                SelectedUnits = ((EnumUIItem<TEnum>)x).RealValue;
                IsOtherUnitsPopupOpen = false;
            });
        }

        public ICommand SelectItemByEnterOrMouseLeftButtonCommand { get; }
        public bool CompactUnitsSelector
        {
            get { return _compactUnitsSelector; }
            set
            {
               if (value == _compactUnitsSelector) return;
               OnPropertyChanging();
               _compactUnitsSelector = value;
               OnPropertyChanged();
            }
        }

        public bool IsOtherUnitsPopupOpen
        {
            get { return _isOtherUnitsPopupOpen; }
            set
            {
                if (value == _isOtherUnitsPopupOpen) return;
                // On opening, the popup's highlighted item is synced to the current units before
                // the change is announced.
                if (value)
                {
                    SelectedItem = AllUnits.FirstOrDefault(i => i.RealValue.Equals(SelectedUnits));
                }
                OnPropertyChanging();
                _isOtherUnitsPopupOpen = value;
                OnPropertyChanged();
            }
        }

        #region IXtControlVM members

        public string Tooltip
        {
            get
            {
                // An empty or null override falls back to the parameter's Description. Because the
                // setter compares against this getter, assigning the fallback text while no
                // override is set is a no-op.
                return string.IsNullOrEmpty(_tooltip) ? _parameter.Description : _tooltip;
            }
            set
            {
                if (value == Tooltip) return;
                OnPropertyChanging();
                _tooltip = value;
                OnPropertyChanged();
            }
        }

        public string Watermark
        {
            get
            {
                // Falls back to the parameter's Tooltip text, not to its Description.
                return string.IsNullOrEmpty(_watermark) ? _parameter.Tooltip : _watermark;
            }
            set
            {
                if (value == Watermark) return;
                OnPropertyChanging();
                _watermark = value;
                OnPropertyChanged();
            }
        }

        public bool Enabled
        {
            get { return _parameter.Enabled; }
        }

        /// <summary>
        /// True only while BuildPinnedUnits or UpdatePinnedUnits is changing the pinned collection.
        /// The SelectedUnits setter ignores writes made during that time.
        /// </summary>
        public bool PreventSelectUnits
        {
            get { return _preventSelectUnits; }
        }

        public IXtParameter Parameter
        {
            get { return _parameter; }
        }

        #endregion

        #region IXtMeasureControlVM members

        /// <summary>
        /// Gets or sets the value whether up down buttons of measure value textbox should be hidden.
        /// </summary>
        public bool HideUpDownButtons
        {
            get
            {
                return _hideUpDownButtons;
            }
            set
            {
                // Raises no change notification, so a bound view sees a new value only when it
                // reads the property again.
                _hideUpDownButtons = value;
            }
        }

        public string Label
        {
            get
            {
                return string.IsNullOrEmpty(_label) ? _parameter.DisplayName : _label;
            }
            set
            {
                if (value == Label) return;
                OnPropertyChanging();
                _label = value;
                OnPropertyChanged();
            }
        }

        public bool ShowLabel
        {
            get { return _showLabel; }
            set
            {
                if (value == _showLabel) return;
                OnPropertyChanging();
                _showLabel = value;
                OnPropertyChanged();
            }
        }

        public bool ShowValue
        {
            // Parsed as (_showValue && non-numeric) ? CanShowValue : _showValue. A non-numeric
            // parameter with the flag set defers to CanShowValue. In all other cases the flag is
            // returned as is.
            get { return _showValue && _numericParameter == null ? CanShowValue : _showValue; }
            set
            {
                if (value == _showValue) return;
                OnPropertyChanging();
                _showValue = value;
                OnPropertyChanged();
            }
        }

        public bool ShowUnits
        {
            // Both the flag and the derived CanShowUnits must be true.
            get { return (_showUnits && CanShowUnits); }
            set
            {
                if (value == _showUnits) return;
                OnPropertyChanging();
                _showUnits = value;
                OnPropertyChanged();
            }
        }

        public bool ShowSlider
        {
            // True only when the flag is set and Maximum is neither double.MaxValue nor
            // int.MaxValue. A non-numeric parameter reports double.MaxValue, so it never shows a
            // slider.
            get { return _showSlider && Maximum != double.MaxValue ? _showSlider && Maximum != Int32.MaxValue : false; }
            set
            {
                if (value == _showSlider) return;
                OnPropertyChanging();
                _showSlider = value;
                OnPropertyChanged();
            }
        }

        public bool ShowOtherUnits
        {
            get
            {
                // Pinned units are taken as they are, while AllUnits applies the filter and
                // domain. The result is true only when some allowed unit is not already pinned,
                // for example allowed {A,B,C} with pinned {A,B} leaves C.
                var pinnedUnits = new List<TEnum>(PinnedUnits.Select(u => u.RealValue));
                var displayUnits = new List<TEnum>(AllUnits.Select(u => u.RealValue));
                return _showOtherUnits && displayUnits != null && pinnedUnits != null && displayUnits.Except(pinnedUnits).Any();
            }
            set
            {
                if (value == _showOtherUnits) return;
                OnPropertyChanging();
                _showOtherUnits = value;
                OnPropertyChanged();
            }
        }
        public ObservableCollection<EnumUIItem<TEnum>> AllUnits
        {
            get
            {
                // A new filtered collection, sorted by display name, is built on every read, so
                // callers get a fresh instance each time.
                var items = _allUnits.Where(u => FilterUnits(u.RealValue)).ToList();
                items.Sort(CompareUnits);
                return new ObservableCollection<EnumUIItem<TEnum>>(items);
            }
        }

        public EnumUIItem<TEnum> SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                if (value == _selectedItem) return;
                this.OnPropertyChanging(() => this.SelectedItem);
                _selectedItem = value;
                this.OnPropertyChanged(() => this.SelectedItem);
            }
        }

        public double Maximum
        {
            get
            {
                return _numericParameter != null ? _numericParameter.Maximum : Double.MaxValue;
            }
            set
            {
                // Ignored for non-numeric parameters. No equality check is made, so any assignment
                // raises the change events.
                var numericParam = _numericParameter;
                if (numericParam == null) return;
                OnPropertyChanging();
                _numericParameter.Maximum = value;
                OnPropertyChanged();
            }
        }

        public double Minimum
        {
            get
            {
                return _numericParameter != null ? _numericParameter.Minimum : Double.MinValue;
            }
            set
            {
                var numericParam = _numericParameter;
                if (numericParam == null) return;
                OnPropertyChanging();
                _numericParameter.Minimum = value;
                OnPropertyChanged();
            }
        }

        public double Interval
        {
            get
            {
                var param = _numericParameter;
                // A non-numeric parameter reports an interval of 0 and a null format.
                return param == null ? 0d : param.Interval;
            }
        }

        public string NumericFormat
        {
            get
            {
                var param = _numericParameter;
                return param == null ? null : param.NumericFormat;
            }
        }

        public TEnum SelectedUnits
        {
            get
            {
                return UnitsFromParameter;
            }
            set
            {
                // The steps run in order. ChangeSelectedUnits updates the pinned row, announces
                // the change and validates while the parameter still holds the old units. The
                // units are then written, pushed to the tool and validated again, and finally
                // SelectedItem is synced to the new unit.
                if (PreventSelectUnits) return;
                TEnum units = value;
                ChangeSelectedUnits(units);
                XtMeasureControlVM< TEnum> target = this;
                string propertyName = ControlPropertyNames.Measure.SelectedUnits;
                target.OnPropertyChanging(propertyName);
                UnitsFromParameter = units;
                // Here _toolVM is dereferenced without a null check, unlike in the Value setter.
                _tool?.UpdateParameters(_toolVM.Parameters);
                OnPropertyChanged(propertyName);
                ValidateValue();
                SelectedItem = AllUnits.FirstOrDefault(a => a.RealValue.Equals(units));
            }
        }

        public double? Value
        {
            get
            {
                var param = _numericParameter;
                return param == null ? new double?() : param.Value;
            }
            set
            {
                var param = _numericParameter;
                if (param == null) return;
                // Nullable.Equals treats two nulls as equal, so clearing a value that is already
                // cleared is a no-op.
                if (System.Nullable.Equals<double>(_numericParameter.Value, value)) return;
                XtMeasureControlVM<TEnum> target = this;
                string propertyName = ControlPropertyNames.Measure.Value;
                target.OnPropertyChanging(propertyName);
                _numericParameter.Value = value;
                // A non-null value also commits the units of the highlighted item, so the number
                // and the unit reach the tool together.
                if (SelectedItem != null && value.HasValue)
                    UnitsFromParameter = SelectedItem.RealValue;
                _tool?.UpdateParameters(_toolVM?.Parameters);
                OnPropertyChanged(ControlPropertyNames.Measure.Value);
                ValidateValue();
            }
        }

        public IEnumerable<TEnum> QuickAccessUnits
        {
            // Filtered lazily on every read. A unit leaves this list when the filter or domain
            // excludes it, even though the stored set still contains it.
            get { return _quickAccessUnits == null ? null : _quickAccessUnits.Where(FilterUnits); }
            set
            {
                OnPropertyChanging(ControlPropertyNames.Measure.AllUnits);
                // Copied into a HashSet, so duplicates collapse and the caller's order is lost.
                // Pinned order comes from _allUnits instead.
                _quickAccessUnits = value == null ? null : new HashSet<TEnum>(value);
                OnPropertyChanged(ControlPropertyNames.Measure.AllUnits);
                Initialize();
            }
        }

        public ObservableCollection<EnumUIItem<TEnum>> PinnedUnits
        {
            get { return _pinnedUnits; }
        }

        public Predicate<TEnum> UnitsFilter
        {
            get
            {
                return _unitsFilter;
            }
            set
            {
                // No equality check is made. Every assignment rebuilds the pinned units before
                // notifying.
                _unitsFilter = value;
                Initialize();
                OnPropertyChanged(ControlPropertyNames.Measure.AllUnits, ControlPropertyNames.Measure.UnitsFilter);
            }
        }

        #endregion

        /// <summary>
        /// Gets the units domain from the tool.
        /// </summary>
        protected abstract IEnumerable<TEnum> UnitsDomain { get; }

        /// <summary>
        /// When overridden in a derived class, gets or sets the units from/to the tool.
        /// </summary>
        protected abstract TEnum UnitsFromParameter { get; set; }

        /// <summary>
        /// When overridden in a derived class, gets whether the units can shown to the user.
        /// </summary>
        protected abstract bool CanShowUnits { get; }

        /// <summary>
        /// When overridden in a derived class, gets whether the value can shown to the user.
        /// </summary>
        protected abstract bool CanShowValue { get; }

        /// <summary>
        /// Handles a change of a parameter property after the base method is called.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="paramPropertyName">The property name.</param>
        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, paramPropertyName);
            // For any parameter other than our own, only the host parameters of ours matter, and
            // they only trigger validation.
            if (parameter != _parameter)
            {
                if (_parameter.HostParameters.Contains(parameter))
                {
                    ValidateValue();
                }
                return;
            }

            // A null or empty property name is handled by this first branch, which raises only
            // Enabled and returns.
            if (string.IsNullOrEmpty(paramPropertyName) || string.CompareOrdinal(paramPropertyName, ParameterPropertyNames.Parameter.Enabled) == 0)
            {
                OnPropertyChanged(ControlPropertyNames.Measure.Enabled);
                ValidateValue();
                return;
            }

            if (string.IsNullOrEmpty(paramPropertyName) || string.CompareOrdinal(paramPropertyName, ParameterPropertyNames.Numeric.Value) == 0)
            {
                OnPropertyChanged(ControlPropertyNames.Measure.Value, ControlPropertyNames.Measure.ShowOtherUnits);
                ValidateValue();
                return;
            }

            if (string.IsNullOrEmpty(paramPropertyName) || string.CompareOrdinal(paramPropertyName, ParameterPropertyNames.Numeric.Interval) == 0)
            {
                OnPropertyChanged(ControlPropertyNames.Measure.Interval);
                ValidateValue();
                return;
            }

            if (string.IsNullOrEmpty(paramPropertyName) || string.CompareOrdinal(paramPropertyName, ParameterPropertyNames.Numeric.Minimum) == 0)
            {
                OnPropertyChanged(ControlPropertyNames.Measure.Minimum);
                ValidateValue();
                return;
            }

            if (string.IsNullOrEmpty(paramPropertyName) || string.CompareOrdinal(paramPropertyName, ParameterPropertyNames.Numeric.Maximum) == 0)
            {
                OnPropertyChanged(ControlPropertyNames.Measure.Maximum);
                ValidateValue();
                return;
            }

            // For an enum-valued parameter, a change to its Values list becomes the units filter.
            // That assignment rebuilds the pinned units through the UnitsFilter setter.
            var enumParameter = _parameter as XtEnumValueParameter<TEnum>;
            if (enumParameter != null)
            {
                if (string.Equals(paramPropertyName, XtEnumValueParameter<TEnum>.PropertyNames.Values))
                {
                    UnitsFilter = u => enumParameter.Values.Contains(u);
                }
            }
            ValidateValue();
        }

        /// <summary>
        /// Validates the value.
        /// </summary>
        public void ValidateValue()
        {
            // When the control is disabled or its value is hidden, the tool is not asked, and null
            // is passed as the result.
            var result = !Enabled || !ShowValue ? null : _tool.ValidateParameter(_parameter, _toolVM.Parameters);
            SetMessages(ControlPropertyNames.Measure.Value, result, ignoreNotExecuted: true);
        }

        /// <summary>
        /// Changes the selected units.
        /// </summary>
        /// <param name="unit">The unit.</param>
        protected void ChangeSelectedUnits(TEnum unit)
        {
            // Pins the unit before announcing it, so listeners see the updated pinned row when
            // they react.
            UpdatePinnedUnits(unit);
            OnPropertyChanged(ControlPropertyNames.Measure.SelectedUnits);
            ValidateValue();
        }

        /// <summary>
        /// Initializes pinned units.
        /// </summary>
        protected void Initialize()
        {
            // The flag is reset first so that BuildPinnedUnits does not carry over the old slot 0.
            // The current units are then re-pinned if they are outside the quick-access set.
            _otherUnitsPinned = false;
            _pinnedUnits.Clear();
            BuildPinnedUnits();
            UpdatePinnedUnits(UnitsFromParameter);
            OnPropertyChanged(ControlPropertyNames.Measure.AllUnits, ControlPropertyNames.Measure.QuickAccessUnits,
                ControlPropertyNames.Measure.SelectedUnits, ControlPropertyNames.Measure.Value, ControlPropertyNames.Measure.ShowOtherUnits);
            ValidateValue();
        }

        #region Private members

        private bool FilterUnits(TEnum unit)
        {
            var unitsDomain = UnitsDomain;
            // A unit passes when each of the filter and the domain is absent or accepts it. For
            // example, with domain {A,B} and a filter rejecting B, only A passes.
            return (UnitsFilter == null || UnitsFilter(unit)) && (unitsDomain == null || unitsDomain.Contains(unit));
        }

        private void BuildPinnedUnits()
        {
            _preventSelectUnits = true;
            // The "other" unit at index 0 survives the rebuild only when _otherUnitsPinned is set.
            // Initialize clears that flag, so nothing survives there.
            var otherUnits = _otherUnitsPinned ? _pinnedUnits.FirstOrDefault() : null;
            _pinnedUnits.Clear();
            if (otherUnits != null)
                _pinnedUnits.Add(otherUnits);

            var quickAccessUnits = QuickAccessUnits;
            // Uses the filtered QuickAccessUnits, so quick-access units outside the filter or
            // domain are not pinned.
            foreach (var unit in _allUnits.Where(a => quickAccessUnits != null && quickAccessUnits.Contains(a.RealValue)))
            {
                _pinnedUnits.Add(unit);
            }
            _preventSelectUnits = false;
        }

        private void UpdatePinnedUnits(TEnum selectedUnits)
        {
            // Units outside the filter or domain, quick-access units (already pinned) and units
            // missing from the master list leave the row unchanged.
            if (!FilterUnits(selectedUnits)) return;
            var quickAccessUnits = _quickAccessUnits;
            if ((quickAccessUnits != null && quickAccessUnits.Contains(selectedUnits)))
            {
                return;
            }
            var item = _allUnits.FirstOrDefault(a => a.RealValue.Equals(selectedUnits));
            if (item == null) return;
            _preventSelectUnits = true;
            // Only one extra slot exists. With quick access {A,B}, selecting C gives [C,A,B].
            // Selecting D then gives [D,A,B], and selecting A leaves [D,A,B].
            if (_otherUnitsPinned)
            {
                _pinnedUnits[0] = item;
            }
            else
            {
                _pinnedUnits.Insert(0, item);
                _otherUnitsPinned = true;
            }
            _preventSelectUnits = false;
        }

        private int CompareUnits(EnumUIItem<TEnum> u1, EnumUIItem<TEnum> u2)
        {
            // Case-insensitive comparison using the current culture.
            return String.Compare(u1.DisplayName, u2.DisplayName, true);
        }

        #endregion
    }
}
