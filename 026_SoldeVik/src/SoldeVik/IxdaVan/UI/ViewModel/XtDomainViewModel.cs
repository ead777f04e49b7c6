/*
 * Presents one XtDomain to a WPF editor and replaces the wrapped model with a fresh XtRangeDomain
 * or XtCodedValueDomain whenever Type or FieldType changes, copying over the settings the new
 * model supports. For range domains, the entered minimum and maximum live in fields beside the
 * model. They reach the model only after cross-validation has recorded its errors in Messages.
 * Coded values are edited through a nested ObservableCollection subclass that repeats every
 * insert, move, removal and replace in the domain by index, and a default collection view over it
 * supplies text filtering and the displayed-count text. Commands for adding, moving and sorting
 * entries check the domain type and IsReadonly first, and the description, name and policy setters
 * also increment a statistics counter for the manager tool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using System.Windows.Data;

using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// Model can be replaced by a new instance in the Type and FieldType setters, so a Model
    /// reference taken before such a change no longer points at the domain being edited.
    /// </summary>
    public class XtDomainViewModel : XtBaseVM<XtDomain>
    {
        #region Fields

        /// <summary>
        /// Entered minimum as last given to MinValue, after any conversion. It is kept even when
        /// validation fails so the editor can still show the input, and the range model receives it
        /// only once it passes ValidateMinValue.
        /// </summary>
        private object _minValue;
        /// <summary>
        /// Entered maximum, held the same way as _minValue and written to the range model only
        /// after ValidateMaxValue passes.
        /// </summary>
        private object _maxValue;

        // Commands
        private ICommand _sortByCodeCmd;
        private ICommand _sortByDescriptionCmd;
        private ICommand _moveUpCmd;
        private ICommand _moveDownCmd;
        private ICommand _addCodedValueCmd;

        // Property backing variables
        private string _codedValuesFilter;

        // Collection View
        private readonly CodedValueEntryViewModelObservableCollection _codedValueEntries;

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Throws for a null domain. The order matters: Model must be set before ResetMinMaxValues
        /// and before the entry collection is built, since that collection loads its items from the
        /// current Model, and the view can only be created once the collection exists.
        /// </summary>
        public XtDomainViewModel(XtDomain domain)
        {
            if (domain == null) throw new ArgumentNullException("domain");

            this.Model = domain;

            // For a range domain this sends the model's stored min and max through the MinValue
            // and MaxValue setters, which fills the fields and validates them. IsReadonly is still
            // false here, so the setters do not return early.
            ResetMinMaxValues();

            // The entry collection keeps the coded values of the domain in sync with the view models
            _codedValueEntries = new CodedValueEntryViewModelObservableCollection(this);
            
            // Attach the source collection to the collection view
            this.EntryCollectionView = CollectionViewSource.GetDefaultView(_codedValueEntries);
            // Items that are not entry view models, such as a new-item placeholder, reach the
            // filter as null and are hidden only while a filter text is set.
            this.EntryCollectionView.Filter = item => FilterCodedValuesImpl(item as XtCodedValueEntryViewModel);

            // Weak event registrations through CollectionChangedEventManager, so the collection
            // and view do not keep this view model alive. Both sources share one handler, which
            // tells them apart by the sender.
            CollectionChangedEventManager.AddHandler(_codedValueEntries, HandleCodedValuesCollectionChanged);

            CollectionChangedEventManager.AddHandler(this.EntryCollectionView, HandleCodedValuesCollectionChanged);
        }

        #endregion

        #region Override Properties

        private string ToolName
        {
            // Statistics counters are keyed by the name of the singleton domain manager tool.
            get { return XtSingleton<XtDomainManagerTool>.Instance.Name; }
        }

        public string Description
        {
            get { return this.Model.Description; }
            set
            {
                // Read-only view models ignore the assignment. So do values equal under
                // current-culture comparison, and neither case raises notifications or touches the
                // statistics counter.
                if (this.IsReadonly || String.Equals(this.Model.Description, value, StringComparison.CurrentCulture)) return;

                OnPropertyChanging(PropertyNames.Description);

                this.Model.Description = value;

                OnPropertyChanged(PropertyNames.Description);
                // The counter grows by one for each accepted change, after listeners have been
                // notified.
                global::IxdaVan.StatisticsRegistry.IncrementValue(this.ToolName, StatisticsPropertyType.DomainDescriptionChanged, 1);
            }
        }

        public string Name
        {
            get { return this.Model.Name; }
            set
            {
                // The read-only check comes before trimming, and null or all-whitespace input is
                // stored as the empty string. Example: "  Roads " is stored as "Roads", and
                // setting "Roads" again afterwards returns early.
                if (this.IsReadonly) return;

                // Note that leading and trailing spaces might cause problems with people trying to edit the XML file in a text editor
                // alternatively we could just generate a warning, but we don't just to avoid the issue entirely.
                string name = string.IsNullOrWhiteSpace(value) ? string.Empty : value.Trim();

                // Exit early if value hasn't changed
                if (String.Equals(this.Model.Name, name, StringComparison.CurrentCulture)) return;

                OnPropertyChanging(PropertyNames.Name);

                this.Model.Name = name;

                OnPropertyChanged(PropertyNames.Name);
                global::IxdaVan.StatisticsRegistry.IncrementValue(this.ToolName, StatisticsPropertyType.DomainNameChanged, 1);
            }
        }

        public XtDomainType Type
        {
            get { return Model.Type; }
            set
            {
                // Undefined numeric enum values throw even on a read-only view model, because this
                // check precedes the IsReadonly test.
                if (Enum.IsDefined(typeof(XtDomainType), value) == false)
                    throw new InvalidEnumArgumentException(SoldeVik.IxdaVan.UI.Properties.Resources.DomainManager_EnumInvalid, (int)value, typeof(XtDomainType));

                if (this.IsReadonly || this.Model.Type == value) return;

                // An empty property name announces that every property may change, which fits
                // because the whole model is replaced. The matching
                // OnPropertyChanged(string.Empty) follows once the swap is done.
                OnPropertyChanging(string.Empty);

                // Try to swap the implementation of the domain model... this turns out to be tricky to do because we want to try and retain as much data
                // as we can and we don't know how specific the implementations will be.
                XtDomain newDomain = null;
                // Only the Range and CodedValue types have a model class in this switch.
                switch (value)
                {
                    case XtDomainType.Range:
                        newDomain = new XtRangeDomain();
                        break;
                    case XtDomainType.CodedValue:
                        newDomain = new XtCodedValueDomain();
                        break;
                }

                // Set the parts the we know are common
                newDomain.Description = this.Description;

                newDomain.Name = this.Name;

                newDomain.Owner = this.Owner;

                // Policies and field type are carried over only when the new model reports support
                // for them; otherwise the new model keeps its own values.
                if (newDomain.IsMergePolicySupported(this.MergePolicy)) newDomain.MergePolicy = this.MergePolicy;

                if (newDomain.IsSplitPolicySupported(this.SplitPolicy)) newDomain.SplitPolicy = this.SplitPolicy;

                if (newDomain.IsFieldTypeSupported(this.FieldType)) newDomain.FieldType = this.FieldType;

                // When the new type is not coded-value, the entries are cleared while Model is
                // still the old domain. ClearItems therefore also empties the old coded domain and
                // detaches each entry view model.
                if (newDomain.Type != XtDomainType.CodedValue)
                {
                    // reset coded entries
                    Entries.Clear();
                }

                // Replace the domain with the new one
                this.Model = newDomain;

                // Clears min/max errors left from the old model and, for a new range domain, loads
                // its bounds through the setters.
                ResetMinMaxValues();

                OnPropertyChanged(string.Empty);
            }
        }

        public string Owner
        {
            get { return this.Model.Owner; }
        }

        public XtFieldType FieldType
        {
            get { return this.Model.FieldType; }
            set
            {
                if (Enum.IsDefined(typeof(XtFieldType), value) == false)
                    throw new InvalidEnumArgumentException(SoldeVik.IxdaVan.UI.Properties.Resources.DomainManager_EnumInvalid, (int)value, typeof(XtFieldType));

                if (this.IsReadonly || this.Model.FieldType == value) return;

                // The previous field type is kept to decide below whether the entered range bounds
                // can be carried over.
                XtFieldType oldFieldType = this.Model.FieldType;

                OnPropertyChanging(PropertyNames.FieldType);
                
                // Try to swap the implementation of the domain model... this turns out to be tricky to do because we want to try and retain as much data
                // as we can and we don't know how specific the implementations will be.
                XtDomain newDomain = null;
                // The domain type stays the same; a new model of the current type is built with
                // the requested field type.
                switch (this.Type)
                {
                    case XtDomainType.Range:
                        {
                            newDomain = new XtRangeDomain() { FieldType = value };
                            break;
                        }
                    case XtDomainType.CodedValue:
                        {
                            var codedDomain = new XtCodedValueDomain() { FieldType = value };

                            // See if we can retain any of the coded values.
                            foreach (var codedValue in Entries)
                            {
                                object convertedCode;
                                // The new domain converts each existing code to the new field
                                // type. Codes it cannot convert are dropped, and the rest are
                                // added in their current order with their descriptions.
                                if (codedDomain.TryChangeType(codedValue.Code, out convertedCode) == false)
                                    continue;

                                codedDomain.Add(convertedCode, codedValue.Description);
                            }
                            // This Clear runs while Model is still the old domain, so the old
                            // coded domain is emptied and the entry view models detached.
                            // NotifyItemsReset at the end rebuilds the entries from the new
                            // domain.
                            Entries.Clear();

                            newDomain = codedDomain;
                            break;
                        }
                }

                // Finish setting up the new domain.
                newDomain.Owner = this.Owner;

                newDomain.Name = this.Name;

                newDomain.Description = this.Description;

                if (newDomain.IsMergePolicySupported(this.MergePolicy)) newDomain.MergePolicy = this.MergePolicy;

                if (newDomain.IsSplitPolicySupported(this.SplitPolicy)) newDomain.SplitPolicy = this.SplitPolicy;

                // From here on, MinValue, MaxValue and validation work against the new model and
                // its field type.
                this.Model = newDomain;

                var rangeModel = newDomain as XtRangeDomain;
                if (rangeModel != null)
                {
                    // Entered min/max values are kept when converting between related field types, otherwise the new domain's values are used.
                    bool convertible = FieldTypesGroups.Any(group =>
                        group.Contains(oldFieldType) && group.Contains(value));

                    // Example: Int16 and Double share a group, so a MinValue of 5 is kept and
                    // passed back through the setter, which converts it with the new model. Int32
                    // and Text share no group, so the new range domain's own bounds are used.
                    // Reading MinValue here still returns the previous entered value, because
                    // _minValue was not reset.
                    MinValue = (convertible && MinValue != null) ? MinValue : rangeModel.MinValue;

                    MaxValue = (convertible && MaxValue != null) ? MaxValue : rangeModel.MaxValue;
                }
                else
                {
                    // A coded-value domain has no bounds, so leftover min/max errors are cleared.
                    Messages.ClearErrors(PropertyNames.MinValue);
                    Messages.ClearErrors(PropertyNames.MaxValue);
                }


                // The allowed limits depend on FieldType, so they are announced again together
                // with the bounds and the value type.
                OnPropertyChanged(
                    PropertyNames.MinValue, 
                    PropertyNames.MaxValue, 
                    PropertyNames.AvailableMinimum, 
                    PropertyNames.AvailableMaximum,
                    PropertyNames.ValueType);

                NotifyValueTypeReset();

                // Reloads the entry view models from the new coded domain and raises a Reset,
                // since the earlier Clear left the collection empty.
                if (this.Type == XtDomainType.CodedValue)
                    _codedValueEntries.NotifyItemsReset();
            }
        }

        public XtDomainMergePolicy MergePolicy
        {
            get { return Model.MergePolicy; }
            set
            {
                if (Enum.IsDefined(typeof(XtDomainMergePolicy), value) == false)
                    throw new InvalidEnumArgumentException(SoldeVik.IxdaVan.UI.Properties.Resources.DomainManager_EnumInvalid, (int)value, typeof(XtDomainMergePolicy));

                // Same pattern as Description. Undefined values throw, read-only or unchanged
                // values are ignored, and accepted changes notify and increment a statistics
                // counter.
                if (this.IsReadonly || this.Model.MergePolicy == value) return;

                OnPropertyChanging(PropertyNames.MergePolicy);

                this.Model.MergePolicy = value;

                OnPropertyChanged(PropertyNames.MergePolicy);
                global::IxdaVan.StatisticsRegistry.IncrementValue(this.ToolName, StatisticsPropertyType.DomainMergePolicyChanged, 1);
            }
        }

        public XtDomainSplitPolicy SplitPolicy
        {
            get { return Model.SplitPolicy; }
            set
            {
                if (Enum.IsDefined(typeof(XtDomainSplitPolicy), value) == false)
                    throw new InvalidEnumArgumentException(SoldeVik.IxdaVan.UI.Properties.Resources.DomainManager_EnumInvalid, (int)value, typeof(XtDomainSplitPolicy));

                // Follows the MergePolicy pattern with its own statistics counter.
                if (this.IsReadonly || this.Model.SplitPolicy == value) return;

                OnPropertyChanging(PropertyNames.SplitPolicy);

                this.Model.SplitPolicy = value;

                OnPropertyChanged(PropertyNames.SplitPolicy);
                global::IxdaVan.StatisticsRegistry.IncrementValue(this.ToolName, StatisticsPropertyType.DomainSplitPolicyChanged, 1);
            }
        }

        public object MinValue
        {
            // Both bounds read as null for any domain that is not a range, whatever the fields
            // hold.
            get { return Model.Type == XtDomainType.Range ? _minValue : null; }
            set
            {
                // Setting a bound on a non-range domain throws instead of being ignored, unlike
                // the read-only case below.
                if (this.Model.Type != XtDomainType.Range)
                    throw new InvalidOperationException();

                if (this.IsReadonly) return;

                var rangeModel = (XtRangeDomain)Model;

                object newValue;
                // A value the range model can convert is replaced by its converted form. An
                // unconvertible value is stored as given, so it stays visible next to its error.
                if (rangeModel.TryChangeType(value, out newValue))
                    value = newValue;

                OnPropertyChanging(PropertyNames.MinValue);
                
                _minValue = value;

                // The maximum is checked again against the new minimum first, so a MaxValue error
                // caused by the old minimum disappears or a new one appears. Then the minimum is
                // validated and written to the model only if it has no errors. Example: with max
                // 5, setting min 10 leaves _minValue at 10 but the model's MinValue unchanged, and
                // both properties carry the greater-than error.
                ValidateMaxValue(MaxValue);

                if (ValidateMinValue(value))
                    rangeModel.MinValue = value;

                OnPropertyChanged(PropertyNames.MinValue);
            }
        }

        public object MaxValue
        {
            get { return Model.Type == XtDomainType.Range ? _maxValue : null; }
            set
            {
                if (this.Model.Type != XtDomainType.Range)
                    throw new InvalidOperationException();

                if (this.IsReadonly) return;

                var rangeModel = (XtRangeDomain)Model;
                
                object newValue;
                if (rangeModel.TryChangeType(value, out newValue))
                    value = newValue;

                OnPropertyChanging(PropertyNames.MaxValue);

                _maxValue = value;

                // Mirror of MinValue: the minimum is checked again against the new maximum before
                // the maximum is checked and stored.
                ValidateMinValue(MinValue);

                if (ValidateMaxValue(value))
                    rangeModel.MaxValue = value;

                OnPropertyChanged(PropertyNames.MaxValue);
            }
        }

        /// <summary>
        /// Replaces the MinValue errors with fresh ones: empty value, value not convertible to the
        /// model's field type (reported with the allowed limits), or value greater than a
        /// convertible maximum. Returns true only when no MinValue error remains.
        /// </summary>
        private bool ValidateMinValue(object newValue)
        {
            Messages.ClearErrors(PropertyNames.MinValue);

            // A null value records the empty error but still goes through the conversion check
            // below.
            if (newValue == null)
            {
                Messages.SetErrors(PropertyNames.MinValue, SoldeVik.IxdaVan.UI.Properties.Resources.XtDomainManager_EmptyRangeMinValue);
            }

            object min;
            if (Model.TryChangeType(newValue, out min) == false)
            {
                Messages.SetErrors(PropertyNames.MinValue, String.Format(SoldeVik.IxdaVan.UI.Properties.Resources.XtDomainManager_RangeMinValueOutOfRange, AvailableMinimum, AvailableMaximum));
            }
            else
            {
                object max;
                // The comparison is skipped when the maximum cannot be converted, so an invalid
                // maximum never produces a MinValue error.
                if (Model.TryChangeType(MaxValue, out max) == false)
                {
                    // this will be validated when the max value is entered
                }
                else
                {
                    // Equal bounds pass; only a minimum strictly above the maximum under the
                    // model's Comparer is an error.
                    if (Model.Comparer.Compare(min, max) > 0)
                    {
                        Messages.SetErrors(PropertyNames.MinValue, SoldeVik.IxdaVan.UI.Properties.Resources.DomainManager_RangeMinValueIsGreaterThanMaxValue);
                    }
                }
            }

            // HasErrors is announced along with MinValue so bindings to the overall error state
            // update.
            OnPropertyChanged(PropertyNames.MinValue, PropertyNames.HasErrors);
            return !Messages.HasErrors(PropertyNames.MinValue);
        }
        private bool ValidateMaxValue(object newValue)
        {
            Messages.ClearErrors(PropertyNames.MaxValue);
            if (newValue == null)
            {
                Messages.SetErrors(PropertyNames.MaxValue, SoldeVik.IxdaVan.UI.Properties.Resources.XtDomainManager_EmptyRangeMaxValue);
            }

            object max;
            // Same conversion rule as ValidateMinValue, reported with the maximum's own
            // out-of-range message.
            if (Model.TryChangeType(newValue, out max) == false)
            {
                Messages.SetErrors(PropertyNames.MaxValue, String.Format(SoldeVik.IxdaVan.UI.Properties.Resources.XtDomainManager_RangeMaxValueOutOfRange, AvailableMinimum, AvailableMaximum));
            }
            else
            {
                object min;
                if (Model.TryChangeType(MinValue, out min) == false)
                {
                    // this will be validated when the min value is entered
                }
                else
                {
                    // Same rule from the other side: a maximum below the minimum gets the same
                    // message resource as the minimum error.
                    if (Model.Comparer.Compare(max, min) < 0)
                    {
                        Messages.SetErrors(PropertyNames.MaxValue, SoldeVik.IxdaVan.UI.Properties.Resources.DomainManager_RangeMinValueIsGreaterThanMaxValue);
                    }
                }
            }

            OnPropertyChanged(PropertyNames.MaxValue, PropertyNames.HasErrors);
            return !Messages.HasErrors(PropertyNames.MaxValue);
        }

        /// <summary>
        /// Runs with the current Model, both when the view model is built and after Type has
        /// replaced the model.
        /// </summary>
        private void ResetMinMaxValues()
        {
            Messages.ClearErrors(PropertyNames.MinValue);

            Messages.ClearErrors(PropertyNames.MaxValue);

            var range = Model as XtRangeDomain;
            if (range == null)
                return;

            // Setting MinValue first can briefly flag the maximum, because MaxValue still holds
            // the previous entered value, or null on construction, when it is checked. The
            // MaxValue assignment then validates both again.
            MinValue = range.MinValue;

            MaxValue = range.MaxValue;
        }

        /// <summary>
        /// The nested collection itself, so changes made through it are repeated in the domain's
        /// coded values by its overrides.
        /// </summary>
        protected internal ObservableCollection<XtCodedValueEntryViewModel> Entries
        {
            get { return _codedValueEntries; }
        }

        /// <summary>
        /// Default collection view over the entries. It carries the filter, and
        /// CodedValueEntryCountText reads it as a ListCollectionView.
        /// </summary>
        public ICollectionView EntryCollectionView { get; private set; }

        public bool AnyCodedValues
        {
            // Counts all entries, not just those passing the filter.
            get { return this.Entries.Count > 0; }
        }

        public string CodedValuesFilter
        {
            get { return _codedValuesFilter; }
            set
            {
                // The value is trimmed and then compared ignoring case, so a change in case or
                // surrounding spaces alone neither stores nor refreshes. Example: going from "Abc"
                // to " abc " keeps "Abc".
                if (value != null)
                    value = value.Trim();

                if (string.Equals(_codedValuesFilter, value, StringComparison.CurrentCultureIgnoreCase) == false)
                {
                    OnPropertyChanging(() => CodedValuesFilter);

                    _codedValuesFilter = value;

                    OnPropertyChanged(() => CodedValuesFilter);

                    // Refresh runs FilterCodedValuesImpl again for every item in the view.
                    EntryCollectionView.Refresh();
                }
            }
        }

        public ICommand AddCodedValue
        {
            get
            {
                // Built on first use and cached. CanAddCodedValue drives the enabled state, and
                // AddCodedValueImpl checks it again before adding.
                return _addCodedValueCmd ?? (_addCodedValueCmd = new RelayCommand(parameter => AddCodedValueImpl(),
                                                                                  parameter => CanAddCodedValue()));
            }
        }

        public ICommand MoveUp
        {
            get
            {
                // The command parameter is cast to IList, so it has to be the list of selected
                // items; both the check and the action read its count.
                return _moveUpCmd ?? (_moveUpCmd = new RelayCommand(parameter => MoveUpImpl((IList)parameter),
                                                                    parameter => CanMoveUp((IList)parameter)));
            }
        }

        public ICommand MoveDown
        {
            get
            {
                return _moveDownCmd ?? (_moveDownCmd = new RelayCommand(parameter => MoveDownImpl((IList)parameter),
                                                                        parameter => CanMoveDown((IList)parameter)));
            }
        }

        public ICommand SortByCode
        {
            get
            {
                // The parameter is unboxed to ListSortDirection, so the binding has to pass one.
                // Enabling depends only on CanSortCodedValues, not on the direction.
                return _sortByCodeCmd ?? (_sortByCodeCmd = new RelayCommand(parameter => SortByCodeImpl((ListSortDirection)parameter),
                                                                            parameter => CanSortCodedValues()));
            }
        }

        public ICommand SortByDescription
        {
            get
            {
                return _sortByDescriptionCmd ?? (_sortByDescriptionCmd = new RelayCommand(parameter => SortByDescriptionImpl((ListSortDirection)parameter),
                                                                                          parameter => CanSortCodedValues()));
            }
        }

        /// <summary>
        /// Reports the displayed count against the total entry count, with the view's new-item
        /// placeholder left out of the displayed count. The placeholder sits first or last
        /// depending on NewItemPlaceholderPosition, and with no placeholder position nothing is
        /// subtracted. Example: three entries all matching the filter, plus a placeholder at the
        /// end, give a view count of 4, so 3 and 3 are formatted.
        /// </summary>
        public string CodedValueEntryCountText
        {
            get
            {
                // GetDefaultView over an IList source returns a ListCollectionView, which this
                // cast relies on.
                var view = (ListCollectionView)EntryCollectionView;

                int count = view.Count;

                object lastItem = null;
                if (view.Count > 0)
                {
                    NewItemPlaceholderPosition placeholder = view.NewItemPlaceholderPosition;
                    switch (placeholder)
                    {
                        case NewItemPlaceholderPosition.AtBeginning:
                            lastItem = view.GetItemAt(0);
                            break;
                        case NewItemPlaceholderPosition.AtEnd:
                            lastItem = view.GetItemAt(view.Count - 1);
                            break;
                    }
                }
                // The item at the placeholder position is subtracted only when it is not an entry
                // view model.
                if (lastItem != null && !(lastItem is XtCodedValueEntryViewModel))
                {
                    count--;
                }

                return string.Format(NumberFormatInfo.CurrentInfo, SoldeVik.IxdaVan.UI.Properties.Resources.XtDomainManager_DisplayedDomainCount, count, Entries.Count);
            }
        }

        #endregion

        #region Protected/Internal Methods

        /// <summary>
        /// Checks, in order, for an empty name, the optional validator and a duplicate in
        /// existingNames, and keeps only the first failing rule's message. A null nameValidator
        /// skips the middle rule. Whether this domain's own name is in existingNames is up to the
        /// caller, because Contains matches it exactly.
        /// </summary>
        protected internal virtual void ValidateName(DomainNameValidator nameValidator, IEnumerable<string> existingNames)
        {
            if (string.IsNullOrWhiteSpace(this.Name))
            {
                Messages.SetErrors(PropertyNames.Name, SoldeVik.IxdaVan.UI.Properties.Resources.XtDomainManager_EmptyDomainName);
            }
            else if (nameValidator != null && nameValidator.IsValid(this.Name) == false)
            {
                // The validator's Validate result is inserted into the message.
                Messages.SetErrors(PropertyNames.Name, String.Format(SoldeVik.IxdaVan.UI.Properties.Resources.XtDomainManager_InvalidDomainName, nameValidator.Validate(this.Name)));
            }
            else if (existingNames.Contains(this.Name))
            {
                Messages.SetErrors(PropertyNames.Name, SoldeVik.IxdaVan.UI.Properties.Resources.XtDomainManager_DuplicatedDomainName);
            }
            else
            {
                Messages.ClearErrors(PropertyNames.Name);
            }

            // Raised whether or not the outcome changed, so error displays always refresh.
            OnPropertyChanged(
                PropertyNames.HasErrors,
                PropertyNames.Error);
        }

        protected virtual void HandleCodedValuesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only source-collection events get code generation. Any added entry that carries a
            // Code error receives a fresh code from GenerateNewCode.
            if (!(sender is ICollectionView))
            {
                // Give new entries with an invalid code a generated one.
                if (e.NewItems != null)
                {
                    foreach (var newEntry in e.NewItems.OfType<XtCodedValueEntryViewModel>())
                    {
                        if (newEntry.GetErrors(XtCodedValueEntryViewModel.PropertyNames.Code)
                                .OfType<object>()
                                .Any())
                            newEntry.Code = GenerateNewCode();
                    }
                }
            }

            // Runs for both senders, so filtering and sorting also refresh the count text, the
            // emptiness flag and the error summary.
            OnPropertyChanged(
                PropertyNames.CodedValueEntryCountText,
                PropertyNames.AnyCodedValues,
                PropertyNames.HasErrors,
                PropertyNames.Error);
        }

        private bool CanAddCodedValue()
        {
            return (Type == XtDomainType.CodedValue && !IsReadonly);
        }

        /// <summary>
        /// A new entry starts without a code. InsertItem fills in the domain default, and the
        /// collection-changed handler then replaces it if the entry has a Code error.
        /// </summary>
        private void AddCodedValueImpl()
        {
            if (CanAddCodedValue() == false) return;

            _codedValueEntries.Add(new XtCodedValueEntryViewModel());
        }

        private bool CanSortCodedValues()
        {
            // Sorting is refused for an empty list and while any entry has errors.
            return this.Type == XtDomainType.CodedValue &&
                   !this.IsReadonly &&
                   Entries.Count > 0 &&
                   Entries.Any(_ => _.HasErrors) == false;
        }

        private void SortByCodeImpl(ListSortDirection direction = ListSortDirection.Ascending)
        {
            if (CanSortCodedValues() == false) return;

            // The direction is passed on as a descending flag.
            _codedValueEntries.SortByCode(direction == ListSortDirection.Descending);
        }

        private void SortByDescriptionImpl(ListSortDirection direction = ListSortDirection.Ascending)
        {
            if (CanSortCodedValues() == false) return;

            _codedValueEntries.SortByDescription(direction == ListSortDirection.Descending);
        }

        /// <summary>
        /// Allowed only for a writable coded-value domain with at least two entries. The selection
        /// must be non-empty and hold only entry view models, so a selected placeholder disables
        /// it. No selected entry may be in edit mode, already first, or absent from Entries.
        /// </summary>
        private bool CanMoveUp(IList codedValueEntries)
        {
            if (Type == XtDomainType.CodedValue && // For now operates on CodedValues only
                !IsReadonly &&
                Entries.Count > 1)
            {
                int selectedCount = codedValueEntries.Count;

                var selection = codedValueEntries.OfType<XtCodedValueEntryViewModel>().ToList();
                if (selection.Count <= 0)
                    return false;

                // Different counts mean the selection holds something other than an entry view
                // model.
                if (selectedCount != selection.Count)
                    return false;

                for (var index = 0; index < selection.Count; ++index)
                {
                    var value = selection[index];
                    if (value.IsBeingEdited)
                        return false;
                    if (Entries.IndexOf(value) <= 0)
                        return false;
                }

                return true;
            }
            return false;
        }

        private void MoveUpImpl(IList codedValueEntries)
        {
            if (!CanMoveUp(codedValueEntries))
                return;

            var selection = codedValueEntries.OfType<XtCodedValueEntryViewModel>().ToList();
            // Entries move one place up in selection order, each from its current index. Example:
            // with A, B, C, D and B then C selected, B moves to 0 giving B, A, C, D, then C moves
            // to 1 giving B, C, A, D.
            for (var index = 0; index < selection.Count; ++index)
            {
                var oldIndex = Entries.IndexOf(selection[index]);
                Entries.Move(oldIndex, oldIndex - 1);
            }
        }

        private bool CanMoveDown(IList codedValueEntries)
        {
            if (Type == XtDomainType.CodedValue && // For now operates on CodedValues only
                !IsReadonly &&
                Entries.Count > 1)
            {
                int selectedCount = codedValueEntries.Count;

                var selection = codedValueEntries.OfType<XtCodedValueEntryViewModel>().ToList();
                if (selection.Count <= 0)
                    return false;

                if (selectedCount != selection.Count)
                    return false;

                for (var index = 0; index < selection.Count; ++index)
                {
                    var value = selection[index];
                    if (value.IsBeingEdited)
                        return false;
                    int oldIndex = Entries.IndexOf(value);
                    // Rejects the last entry and entries not found in Entries.
                    if (oldIndex < 0 || oldIndex == Entries.Count - 1)
                        return false;
                }

                return true;
            }
            return false;
        }

        private void MoveDownImpl(IList codedValueEntries)
        {
            if (!CanMoveDown(codedValueEntries))
                return;

            var selection = codedValueEntries.OfType<XtCodedValueEntryViewModel>().ToList();
            // Runs from the end of the selection, so a lower selected entry is moved out of the
            // way before the one above it. Example: with A, B, C, D and B then C selected, C moves
            // to 3 giving A, B, D, C, then B moves to 2 giving A, D, B, C. Using the IList count
            // works because CanMoveDown ensured it equals the selection count.
            for (var index = codedValueEntries.Count - 1; index >= 0; --index)
            {
                var oldIndex = Entries.IndexOf(selection[index]);
                Entries.Move(oldIndex, oldIndex + 1);
            }
        }

        /// <summary>
        /// Implements a contains search on CodedValue code and description.
        /// </summary>
        /// <param name="entry"></param>
        /// <returns></returns>
        private bool FilterCodedValuesImpl(XtCodedValueEntryViewModel entry)
        {
            // Only coded-value domains can be filtered; for any other type the view's call throws.
            switch (Type)
            {
                case XtDomainType.CodedValue:
                    //Return true if the filter string exists in the Code, the Description, or is not set in CodedValuesFilter.
                    var filter = CodedValuesFilter;
                    // An empty or null filter shows everything, including non-entry items; with a
                    // filter set, non-entry items are hidden.
                    if (string.IsNullOrEmpty(filter))
                        return true;

                    if (entry == null)
                        return false;

                    var code = entry.Code;
                    string codeText = string.Empty;
                    // Codes become text according to the field type. Dates use a fixed
                    // year-month-day, T, hour-minute-second pattern, Geometry, Blob and Raster
                    // codes produce no text and cannot match by code, and all other types use
                    // Convert.ToString under the current culture. Example: code 42 matches the
                    // filter "4".
                    switch (FieldType)
                    {
                        case XtFieldType.DateTime:
                            // In a DateTime domain, a code that is not actually a DateTime yields
                            // no text, leaving only the description to match.
                            if (Convert.GetTypeCode(code) == TypeCode.DateTime)
                            {
                                var date = (DateTime)code;
                                codeText = date.ToString("yyyy-MM-ddTHH:mm:ss", DateTimeFormatInfo.CurrentInfo);
                            }
                            break;
                        case XtFieldType.Geometry:
                        case XtFieldType.Blob:
                        case XtFieldType.Raster:
                            break;
                        default:
                            codeText = Convert.ToString(code, CultureInfo.CurrentCulture);
                            break;
                    }

                    // Matching is a case-insensitive substring test; if the code misses, the
                    // description decides.
                    if (!string.IsNullOrWhiteSpace(codeText) && codeText.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0)
                        return true;

                    //fall through - check description
                    var description = entry.Description;
                    if (!string.IsNullOrWhiteSpace(description))
                        return description.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0;

                    // An entry with a blank description and no matching code stays hidden.
                    return false;

                default:
                    throw new InvalidOperationException(SoldeVik.IxdaVan.UI.Properties.Resources.DomainManager_InvalidDomainType_View);
            }
        }

        /// <summary>
        /// Starts from the model's default value and steps it until it differs from every existing
        /// code. Field types outside this switch yield null.
        /// </summary>
        private object GenerateNewCode()
        {
            object defaultValue = Model.GetDefaultValue();
            switch (this.FieldType)
            {
                case XtFieldType.Int16:
                    return GenerateNewCode<short>(defaultValue, val => ++val);
                case XtFieldType.Int32:
                    return GenerateNewCode<int>(defaultValue, val => ++val);
                case XtFieldType.Float:
                    return GenerateNewCode<float>(defaultValue, val => ++val);
                case XtFieldType.Double:
                    return GenerateNewCode<double>(defaultValue, val => ++val);

                case XtFieldType.Text:
                    // Text codes are the default entry text followed by a number
                    string defaultStringValue = SoldeVik.IxdaVan.UI.Properties.Resources.DomainManager_DefaultEntryText;
                    // Text codes ignore the default value. They start at the resource text
                    // followed by 1, and each step parses the digits after that prefix and adds
                    // one. Example: if prefix+1 and prefix+2 already exist, the result is
                    // prefix+3.
                    return GenerateNewCode<string>(defaultStringValue + 1.ToString(CultureInfo.InvariantCulture),
                                                   val => defaultStringValue + (Int32.Parse(val.Substring(defaultStringValue.Length), NumberStyles.Integer, CultureInfo.InvariantCulture) + 1).ToString(CultureInfo.InvariantCulture));

                case XtFieldType.DateTime:
                    // Dates step by one second.
                    return GenerateNewCode<DateTime>(defaultValue, val => val.AddSeconds(1));
            }

            return null;
        }

        private object GenerateNewCode<TCode>(object defaultValue, Func<TCode, TCode> incrementFunc)
        {
            // defaultValue must already be of type TCode or the cast throws; the text case passes
            // a string for this reason.
            TCode newValue = (TCode)defaultValue;

            // Get all code values in a set, ignore any invalid code values, they'll be cleaned up when the form closes.
            var existingCodes = new HashSet<TCode>(Model.Comparer as IEqualityComparer<TCode>);
            // Existing codes are collected with the model's Comparer when it also serves as an
            // IEqualityComparer for TCode. Otherwise the cast yields null and the set uses TCode's
            // default equality.
            foreach (XtCodedValueEntryViewModel codedValue in
                Entries.Where(x => x.IsCodeEmpty() == false))
            {
                object convertedCode;
                if (Model.TryChangeType(codedValue.Code, out convertedCode) == false)
                    continue;

                existingCodes.Add((TCode)convertedCode);
            }

            // Keep incrementing value until we find a unique value. As the UI prevents duplicates this should never be an infinite loop.
            while (existingCodes.Contains(newValue))
            {
                // Numeric steps add one. Example: with codes 0, 1 and 2 and a default of 0, the
                // loop returns 3.
                newValue = incrementFunc(newValue);
            }

            return newValue;
        }

        public override bool HasErrors
        {
            get
            {
                // Base errors cover the domain's own properties. Entry errors count only while the
                // domain is coded-value.
                if (base.HasErrors)
                    return true;

                return Type == XtDomainType.CodedValue
                    && Entries.Any(_ => _.HasErrors);
            }
        }

        public string Error
        {
            get
            {
                // Domain messages, and the entries' Code and Description messages, are each
                // deduplicated with ordinal comparison, then joined one per line.
                var errors = this.Messages.GetErrors().Select(m => m.Message).Distinct(StringComparer.Ordinal);
                if (Type == XtDomainType.CodedValue)
                {
                    errors =
                        errors.Concat(
                            Entries.Where(x => x.Messages.HasErrors())
                                .SelectMany(x => x.Messages.GetErrors(XtCodedValueEntryViewModel.PropertyNames.Code)
                                .Select(e => e.Message)
                                .Concat(
                                x.Messages.GetErrors(XtCodedValueEntryViewModel.PropertyNames.Description)
                                .Select(e => e.Message)))
                                .Distinct(StringComparer.Ordinal));
                }

                return string.Join(Environment.NewLine, errors).Trim();
            }
        }

        #endregion

        #region XTDomain

        /// <summary>
        /// When true, the setters and commands here leave the domain unchanged. Invalid enum values
        /// and bound assignments on a non-range domain still throw.
        /// </summary>
        public bool IsReadonly { get; set; }

        /// <summary>
        /// Field types whose range bounds carry across a FieldType change; the old and new type
        /// must both be in the same group.
        /// </summary>
        private static XtFieldType[][] FieldTypesGroups = new[] { new[] { XtFieldType.Int32, XtFieldType.Int16, XtFieldType.Float, XtFieldType.Double } };

        /// <summary>
        /// The six field types offered by default, wrapped once for display and shared by all
        /// instances.
        /// </summary>
        public static IEnumerable<EnumUIItem<XtFieldType>> DefaultSupportedFieldTypes
        {
            get;
        } =
            EnumUIItem<XtFieldType>.Wrap(e =>
                e == XtFieldType.Int16 ||
                e == XtFieldType.Int32 ||
                e == XtFieldType.Float ||
                e == XtFieldType.Double ||
                e == XtFieldType.Text ||
                e == XtFieldType.DateTime).ToArray();

        /// <summary>
        /// Limits shown to the user and inserted into the out-of-range messages. Text and any other
        /// type have none and return null.
        /// </summary>
        public object AvailableMinimum
        {
            get
            {
                switch (this.FieldType)
                {
                    case XtFieldType.Int16:
                        return Int16.MinValue;
                    case XtFieldType.Int32:
                        return Int32.MinValue;
                    case XtFieldType.Float:
                        return Single.MinValue;
                    case XtFieldType.Double:
                        return Double.MinValue;
                    case XtFieldType.DateTime:
                        return new DateTime(100, 1, 1, 0, 0, 0);
                    case XtFieldType.Text:
                        return null;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Upper limits matching AvailableMinimum, with the same null result for Text and any other
        /// type.
        /// </summary>
        public object AvailableMaximum
        {
            get
            {
                switch (this.FieldType)
                {
                    case XtFieldType.Int16:
                        return Int16.MaxValue;
                    case XtFieldType.Int32:
                        return Int32.MaxValue;
                    case XtFieldType.Float:
                        return Single.MaxValue;
                    case XtFieldType.Double:
                        return Double.MaxValue;
                    case XtFieldType.DateTime:
                        return DateTime.MaxValue;
                    case XtFieldType.Text:
                        return null;
                    default:
                        return null;
                }
            }
        }

        public XtDomainValueType ValueType
        {
            get { return Model.ValueType; }
        }

        /// <summary>
        /// Protected internal, so other code in the assembly can report an error change. It then
        /// refreshes the HasErrors and Error summaries.
        /// </summary>
        protected internal void RaiseErrorsChanged(string propertyName = "")
        {
            OnErrorsChanged(propertyName);
            OnPropertyChanged(PropertyNames.HasErrors, PropertyNames.Error);
        }

        private void NotifyMinMaxConstraintsReset()
        {
            OnPropertyChanging(PropertyNames.AvailableMinimum);
            OnPropertyChanged(PropertyNames.AvailableMinimum);
            OnPropertyChanging(PropertyNames.AvailableMaximum);
            OnPropertyChanged(PropertyNames.AvailableMaximum);
        }

        private void NotifyValueTypeReset()
        {
            OnPropertyChanging(PropertyNames.ValueType);
            OnPropertyChanged(PropertyNames.ValueType);
        }
        #endregion

        /// <summary>
        /// Property names are read from lambda expressions, so they follow renames. They are passed
        /// to the notification and Messages calls throughout, and HasErrors is resolved against
        /// XtBaseVM.
        /// </summary>
        public abstract class PropertyNames
        {
            public static readonly string Description = SoldeVik.Utils.Configurator.ReflectionUtils.GetPropertyName<XtDomainViewModel, string>(_ => _.Description);
            public static readonly string Name = SoldeVik.Utils.Configurator.ReflectionUtils.GetPropertyName<XtDomainViewModel, string>(_ => _.Name);
            public static readonly string Type = SoldeVik.Utils.Configurator.ReflectionUtils.GetPropertyName<XtDomainViewModel, XtDomainType>(_ => _.Type);
            public static readonly string FieldType = SoldeVik.Utils.Configurator.ReflectionUtils.GetPropertyName<XtDomainViewModel, XtFieldType>(_ => _.FieldType);
            public static readonly string MergePolicy = SoldeVik.Utils.Configurator.ReflectionUtils.GetPropertyName<XtDomainViewModel, XtDomainMergePolicy>(_ => _.MergePolicy);
            public static readonly string SplitPolicy = SoldeVik.Utils.Configurator.ReflectionUtils.GetPropertyName<XtDomainViewModel, XtDomainSplitPolicy>(_ => _.SplitPolicy);
            public static readonly string Owner = SoldeVik.Utils.Configurator.ReflectionUtils.GetPropertyName<XtDomainViewModel, string>(_ => _.Owner);
            public static readonly string AvailableMinimum = SoldeVik.Utils.Configurator.ReflectionUtils.GetPropertyName<XtDomainViewModel, object>(_ => _.AvailableMinimum);
            public static readonly string AvailableMaximum = SoldeVik.Utils.Configurator.ReflectionUtils.GetPropertyName<XtDomainViewModel, object>(_ => _.AvailableMaximum);
            public static readonly string MinValue = SoldeVik.Utils.Configurator.ReflectionUtils.GetPropertyName<XtDomainViewModel, object>(_ => _.MinValue);
            public static readonly string MaxValue = SoldeVik.Utils.Configurator.ReflectionUtils.GetPropertyName<XtDomainViewModel, object>(_ => _.MaxValue);
            public static readonly string ValueType = SoldeVik.Utils.Configurator.ReflectionUtils.GetPropertyName<XtDomainViewModel, XtDomainValueType>(_ => _.ValueType);
            public static readonly string HasErrors = SoldeVik.Utils.Configurator.ReflectionUtils.GetPropertyName<XtBaseVM, bool>(_ => _.HasErrors);
            public static readonly string Error = SoldeVik.Utils.Configurator.ReflectionUtils.GetPropertyName<XtDomainViewModel, string>(_ => _.Error);
            // Collection View Names
            public static readonly string EntryCollectionView = SoldeVik.Utils.Configurator.ReflectionUtils.GetPropertyName<XtDomainViewModel, ICollectionView>(_ => _.EntryCollectionView);
            public static readonly string CodedValueEntryCountText = SoldeVik.Utils.Configurator.ReflectionUtils.GetPropertyName<XtDomainViewModel, string>(_ => _.CodedValueEntryCountText);
            public static readonly string AnyCodedValues = SoldeVik.Utils.Configurator.ReflectionUtils.GetPropertyName<XtDomainViewModel, bool>(_ => _.AnyCodedValues);

        }

        /// <summary>
        /// Provides a wrapper to manage cross links between domain and child <see cref="XtCodedValueEntryViewModel"/> items.
        /// </summary>
        protected class CodedValueEntryViewModelObservableCollection : ObservableCollection<XtCodedValueEntryViewModel>
        {
            #region Constructor

            /// <summary>
            /// The owner's Model must be set before this runs. The collection fills itself from a
            /// coded domain without raising events, since nothing is subscribed yet, and for a
            /// range domain it starts empty.
            /// </summary>
            public CodedValueEntryViewModelObservableCollection(XtDomainViewModel owner)
            {
                _owner = owner;

                LoadFromDomainImpl();
            }

            #endregion

            #region Fields

            /// <summary>
            /// Names that ObservableCollection listeners expect for count and indexer changes. They
            /// are raised by hand because the overrides write to Items directly.
            /// </summary>
            private const string CountString = "Count";

            private const string IndexerName = "Item[]";

            private readonly XtDomainViewModel _owner;

            #endregion

            #region Properties

            /// <summary>
            /// Null when the owner's model is a range domain; the overrides then change only the
            /// view-model list.
            /// </summary>
            private XtCodedValueDomain TargetCodedValueDomain
            {
                get { return _owner.Model as XtCodedValueDomain; }
            }

            #endregion

            #region Public Methods

            /// <summary>
            /// With a coded domain, the domain sorts its own values and the entry view models are
            /// rebuilt from it, so the previous entry objects are dropped. Without one, the
            /// existing objects are reordered by Code and given new indices. In both cases
            /// listeners get a single Reset.
            /// </summary>
            public void SortByCode(bool descending)
            {
                // Throws if a CollectionChanged handler tries to change the collection while an
                // event is being raised.
                CheckReentrancy();

                var domain = this.TargetCodedValueDomain;
                if (domain != null)
                {
                    // Items.Clear bypasses ClearItems, so the domain keeps its values for the sort
                    // and no events are raised.
                    this.Items.Clear();

                    domain.SortByValue(descending);
                    LoadFromDomainImpl();
                }
                else
                {
                    // Codes are compared with the default comparer for their runtime type.
                    var sortedList = (descending == false) ? Items.OrderBy(entry => entry.Code).ToList() : Items.OrderByDescending(entry => entry.Code).ToList();
                    this.Items.Clear();

                    for (int index = 0; index < sortedList.Count; ++index)
                    {
                        this.Items.Insert(index, sortedList[index]);
                        SetOwnership(sortedList[index], _owner, index);
                    }
                }

                OnPropertyChanged(new PropertyChangedEventArgs(IndexerName));
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }

            public void SortByDescription(bool descending)
            {
                // Same flow as SortByCode, ordered by description.
                CheckReentrancy();

                var domain = this.TargetCodedValueDomain;
                if (domain != null)
                {
                    this.Items.Clear();

                    domain.SortByName(descending);
                    LoadFromDomainImpl();
                }
                else
                {
                    // Descriptions sort by ordinal comparison, so upper-case letters come before
                    // lower-case ones.
                    var sortedList = (descending == false) ? Items.OrderBy(entry => entry.Description, StringComparer.Ordinal).ToList() : Items.OrderByDescending(entry => entry.Description, StringComparer.Ordinal).ToList();
                    this.Items.Clear();

                    for (int index = 0; index < sortedList.Count; ++index)
                    {
                        this.Items.Insert(index, sortedList[index]);
                        SetOwnership(sortedList[index], _owner, index);
                    }
                }

                OnPropertyChanged(new PropertyChangedEventArgs(IndexerName));
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }

            #endregion

            #region Internal Methods

            /// <summary>
            /// Inserts the domain's values at the front of Items and announces a Reset. When the
            /// FieldType setter calls it the list has just been cleared, so the result is exactly
            /// the new domain's entries.
            /// </summary>
            internal void NotifyItemsReset()
            {
                LoadFromDomainImpl();

                OnPropertyChanged(new PropertyChangedEventArgs(CountString));
                OnPropertyChanged(new PropertyChangedEventArgs(IndexerName));
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }

            #endregion

            #region Protected Methods

            /// <summary>
            /// Detaches every entry (owner null, index -1) before emptying both the list and the
            /// coded domain, then raises a single Reset.
            /// </summary>
            protected override void ClearItems()
            {
                CheckReentrancy();

                foreach (XtCodedValueEntryViewModel item in Items)
                {
                    SetOwnership(item);
                }

                this.Items.Clear();

                var domain = this.TargetCodedValueDomain;
                if (domain != null)
                    domain.Clear();

                OnPropertyChanged(new PropertyChangedEventArgs(CountString));

                OnPropertyChanged(new PropertyChangedEventArgs(IndexerName));
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }

            /// <summary>
            /// Inserts into the list and, with a coded domain, into the domain at the same index,
            /// first filling a null code with the domain default. Indices from the insertion point
            /// onward shift by one, so ownership is reassigned for all of them.
            /// </summary>
            protected override void InsertItem(int index, XtCodedValueEntryViewModel item)
            {
                CheckReentrancy();

                this.Items.Insert(index, item);
                // Detaches first; the loop below attaches the item again with its real index.
                SetOwnership(item);

                var domain = this.TargetCodedValueDomain;
                if (domain != null)
                {
                    if (item.Code == null)
                        item.Code = domain.GetDefaultValue();

                    domain.Insert(index, item.Code, item.Description);
                }

                // Example: inserting X at 1 into A, B, C gives X index 1, B index 2 and C index 3.
                for (int i = index; i < Count; ++i)
                    SetOwnership(Items[i], _owner, i);

                // Only the new item is checked against the list for duplicates.
                item.ValidateForDuplicatedCodedValues(Items);

                OnPropertyChanged(new PropertyChangedEventArgs(CountString));
                OnPropertyChanged(new PropertyChangedEventArgs(IndexerName));

                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
            }

            protected override void MoveItem(int oldIndex, int newIndex)
            {
                CheckReentrancy();

                // The list is changed by removal and reinsertion, and the domain by delete and
                // insert at the same indices, so both keep the same order.
                XtCodedValueEntryViewModel item = this.Items[oldIndex];

                // update UI
                this.Items.RemoveAt(oldIndex);
                this.Items.Insert(newIndex, item);

                SetOwnership(item, _owner, newIndex);
                // Only the moved item and the item now at oldIndex get new indices. That covers
                // every shifted item when the move is by one place, as MoveUp and MoveDown do.
                // Example: moving index 2 to 1 swaps the two entries, and both get their new
                // index.
                SetOwnership(this.Items[oldIndex], _owner, oldIndex);

                var domain = this.TargetCodedValueDomain;

                // update domain
                if (domain != null)
                {
                    // The value put back into the domain is taken from the view model's Code and
                    // Description.
                    domain.Delete(oldIndex);
                    domain.Insert(newIndex, item.Code, item.Description);
                }

                OnPropertyChanged(new PropertyChangedEventArgs(IndexerName));

                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, item, newIndex, oldIndex));
            }

            /// <summary>
            /// Detaches the removed entry and deletes the same index from the domain. Entries that
            /// shifted down get new indices, and every remaining entry is checked for duplicates
            /// again, since removing one can end a duplicate between the others.
            /// </summary>
            protected override void RemoveItem(int index)
            {
                CheckReentrancy();

                XtCodedValueEntryViewModel item = this.Items[index];
                SetOwnership(item);

                this.Items.RemoveAt(index);

                var domain = this.TargetCodedValueDomain;
                if (domain != null)
                    domain.Delete(index);

                for (int i = 0; i < Count; ++i)
                {
                    if (i >= index)
                        SetOwnership(Items[i], _owner, i);

                    Items[i].ValidateForDuplicatedCodedValues(Items);
                }

                OnPropertyChanged(new PropertyChangedEventArgs(CountString));
                OnPropertyChanged(new PropertyChangedEventArgs(IndexerName));

                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
            }

            /// <summary>
            /// Replaces the entry at index and, with a coded domain, overwrites the domain's value
            /// and name there, filling a null code with the domain default.
            /// </summary>
            protected override void SetItem(int index, XtCodedValueEntryViewModel item)
            {
                CheckReentrancy();

                XtCodedValueEntryViewModel originalItem = Items[index];

                // Both the old and the new entry are detached first; the new one is attached with
                // its index after the domain has been updated.
                SetOwnership(originalItem);
                SetOwnership(item);

                // update UI
                this.Items[index] = item;

                var domain = this.TargetCodedValueDomain;

                // update domain
                if (domain != null)
                {
                    if (item.Code == null)
                        item.Code = domain.GetDefaultValue();

                    domain.SetValue(index, item.Code);
                    domain.SetName(index, item.Description);
                }

                SetOwnership(item, _owner, index);

                item.ValidateForDuplicatedCodedValues(Items);

                OnPropertyChanged(new PropertyChangedEventArgs(IndexerName));

                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, originalItem, index));
            }

            #endregion

            #region Private Methods

            /// <summary>
            /// Creates one entry view model per coded value in domain order, attached with its
            /// index. Each is checked for duplicates against the entries already in Items and
            /// inserted without raising events, so the callers announce the change.
            /// </summary>
            private void LoadFromDomainImpl()
            {
                var domain = this.TargetCodedValueDomain;
                if (domain == null)
                    return;

                for (int index = 0; index < domain.Count; ++index)
                {
                    var codedValue = new XtCodedValueEntryViewModel
                    {
                        Code = domain.GetValue(index),
                        Description = domain.GetName(index)
                    };

                    SetOwnership(codedValue, this._owner, index);
                    codedValue.ValidateForDuplicatedCodedValues(this.Items);

                    this.Items.Insert(index, codedValue);
                }
            }

            /// <summary>
            /// Called without owner and index, it detaches the entry: owner null and index -1.
            /// </summary>
            private static void SetOwnership(XtCodedValueEntryViewModel item, XtDomainViewModel owner = null, int index = -1)
            {
                item.Index = index;
                item.Owner = owner;
            }

            #endregion
        }
    }
}
