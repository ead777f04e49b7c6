/*
 * Presents the fields checked in the base fields control as aggregation rows, with per-type add
 * flags, tri-state column headers and column visibility switches. Edits to rows, headers and
 * switches, and changes to the output or host parameters, all end in OnAggregationChanged.
 * OnAggregationChanged builds the output field list: base fields for the dataset type, then the
 * host parameters' selected fields, then one Double field per added aggregation. It validates that
 * list, optionally writes the chosen field/aggregation pairs to the parameter, and returns each
 * validated name to its row. _preventSelectionIssues stops those bulk updates from re-entering
 * through the events they raise.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Data;
using System.Windows.Input;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Aggregate;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	public sealed class XtAggregationControlVM : XtFieldsControlVM
	{

		/// <summary>
		/// One switcher per AggregationType value, built in the constructor; each switcher's
		/// EnabledChanged notifies AggregationColumnEnabled and rebuilds the output fields.
		/// </summary>
		private readonly Dictionary<AggregationType, XtAggregationColumnVisibilitySwitcher> _aggregationColumnVisibilitySwitchers;

		/// <summary>
		/// One header per AggregationType value. Enabled means at least one row offers that type,
		/// and Selected is true, false or null (mixed) across the rows that offer it.
		/// </summary>
		private readonly Dictionary<AggregationType, XtAggregationColumnHeader> _aggregationColumnHeaders;

		private readonly ObservableCollection<XtAggregationFieldVM> _fields = new ObservableCollection<XtAggregationFieldVM>();

		/// <summary>
		/// Set while this class pushes changes into many rows or headers, so that the
		/// AggregationChanged and SelectedChanged events those changes raise return early instead
		/// of recomputing once per item.
		/// </summary>
		private bool _preventSelectionIssues;

		/// <summary>
		/// Stays Table until the output parameter reports a dataset type; OnAggregationChanged
		/// accepts only Table and FeatureClass.
		/// </summary>
		private XtDatasetType _outputDatasetType = XtDatasetType.Table;

		/// <summary>
		/// Keyed by host parameter name, so a new report from the same parameter replaces its
		/// fields instead of adding a second copy.
		/// </summary>
		private readonly Dictionary<string, IEnumerable<IXtField>> _outputFields = new Dictionary<string, IEnumerable<IXtField>>();

		private IXtWorkspace _outputWorkspace;

		private ICommand _toggleSelectAllAggregationCommand;

		/// <summary>
		/// This class only reads this list; ToggleItemsImpl applies one state to every row in it.
		/// </summary>
		private readonly ObservableCollection<XtAggregationFieldVM> _selectedAggregationFields = new ObservableCollection<XtAggregationFieldVM>();

		/// <summary>
		/// Rows for the currently checked fields, rebuilt on each selection change;
		/// AggregationFields is the default collection view over it.
		/// </summary>
		private readonly ObservableCollection<XtAggregationFieldVM> _aggregationFields = new ObservableCollection<XtAggregationFieldVM>();

		public static class PropertyNames
		{
			public static readonly string AreAllAggregationSelected = ReflectionUtils.GetPropertyName((XtAggregationControlVM l) => l.AreAllAggregationSelected);

			public static readonly string AggregationColumnEnabled = ReflectionUtils.GetPropertyName((XtAggregationControlVM l) => l.AggregationColumnEnabled);

			public static readonly string AggregationColumnHeaders = ReflectionUtils.GetPropertyName((XtAggregationControlVM l) => l.AggregationColumnHeaders);
		}

		/// <summary>
		/// The getter casts each enabled switcher's key to VisibleAggregationType and ORs the flags
		/// together, so no enabled switcher gives None. The setter enables or disables the switcher
		/// for each non-None flag value, depending on whether that flag is in the value. Each such
		/// flag must cast to an existing AggregationType key, or the indexer throws.
		/// </summary>
		public VisibleAggregationType VisibleAggregation
		{
			get
			{
				return (from s in _aggregationColumnVisibilitySwitchers
						where s.Value.Enabled
						select (VisibleAggregationType)s.Key).Aggregate(VisibleAggregationType.None, (x, y) => x | y);
			}
			set
			{
				foreach (VisibleAggregationType aggregation in System.Enum.GetValues(typeof(VisibleAggregationType)))
				{
					if (aggregation == VisibleAggregationType.None)
					{
						continue;
					}
					_aggregationColumnVisibilitySwitchers[(AggregationType)aggregation].Enabled = value.HasFlag(aggregation);
				}
			}
		}

		public override bool Complete
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Reads the view's source collection, so it includes rows hidden by the view's filter;
		/// EnumerateFields below yields only the rows the view currently shows.
		/// </summary>
		public IEnumerable<XtAggregationFieldVM> EnumerateAllFields
		{
			get
			{
				return AggregationFields.SourceCollection.Cast<XtAggregationFieldVM>();
			}
		}

		public IEnumerable<XtAggregationFieldVM> EnumerateFields
		{
			get
			{
				return from f in AggregationFields.Cast<XtAggregationFieldVM>()
					   select f;
			}
		}

		/// <summary>
		/// False when there are no rows or every row reports false, true when every row reports
		/// true, and null otherwise, including when any row's own state is null. Setting null is
		/// ignored; true or false is pushed into every row under the guard, after which the headers
		/// and output fields are recomputed.
		/// </summary>
		public bool? AreAllAggregationSelected
		{
			get
			{
				bool? nullable;
				if (!EnumerateAllFields.Any())
				{
					nullable = false;
				}
				else if (EnumerateAllFields.All((XtAggregationFieldVM f) => (bool?)f.AllAggregationAdded == false))
				{
					nullable = false;
				}
				else if (EnumerateAllFields.All((XtAggregationFieldVM f) => (bool?)f.AllAggregationAdded == true))
				{
					nullable = true;
				}
				else
				{
					nullable = null;
				}
				bool? nullable1 = nullable;
				return nullable1;
			}
			set
			{
				if (!value.HasValue)
				{
					return;
				}
				_preventSelectionIssues = true;
				foreach (XtAggregationFieldVM field in EnumerateAllFields)
				{
					field.AllAggregationAdded = value.Value;
				}
				UpdateHeadersSelectAll(null);
				OnAggregationChanged(true);
				OnPropertyChanged(PropertyNames.AreAllAggregationSelected);
				_preventSelectionIssues = false;
			}
		}

		public IDictionary<AggregationType, XtAggregationColumnVisibilitySwitcher> AggregationColumnVisibilitySwitchers
		{
			get
			{
				return _aggregationColumnVisibilitySwitchers;
			}
		}

		public IDictionary<AggregationType, XtAggregationColumnHeader> AggregationColumnHeaders
		{
			get
			{
				return _aggregationColumnHeaders;
			}
		}

		/// <summary>
		/// The getter returns a new dictionary, so editing it changes nothing. The setter applies
		/// only the keys it is given and skips entries already at the requested value; a key with
		/// no switcher throws KeyNotFoundException.
		/// </summary>
		public IDictionary<AggregationType, bool> AggregationColumnEnabled
		{
			get
			{
				return _aggregationColumnVisibilitySwitchers.ToDictionary<KeyValuePair<AggregationType, XtAggregationColumnVisibilitySwitcher>, AggregationType, bool>((KeyValuePair<AggregationType, XtAggregationColumnVisibilitySwitcher> a) => a.Key, (KeyValuePair<AggregationType, XtAggregationColumnVisibilitySwitcher> a) => a.Value.Enabled);
			}
			set
			{
				using (IEnumerator<KeyValuePair<AggregationType, bool>> enumerator = value.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						var aggregationFieldVM = enumerator.Current;
						if (_aggregationColumnVisibilitySwitchers[aggregationFieldVM.Key].Enabled == aggregationFieldVM.Value)
						{
							continue;
						}
						_aggregationColumnVisibilitySwitchers[aggregationFieldVM.Key].Enabled = aggregationFieldVM.Value;
					}
				}
			}
		}

		/// <summary>
		/// Created once on first read; the command parameter is the clicked row, or null when there
		/// is none.
		/// </summary>
		public ICommand ToggleSelectAllAggregationCommand
		{
			get
			{
				return _toggleSelectAllAggregationCommand ?? (_toggleSelectAllAggregationCommand = new RelayCommand(delegate (object p)
				{
					ToggleItemsImpl(p as XtAggregationFieldVM);
				}, (object p) => CanToggleItems()));
			}
		}

		public ICollectionView AggregationFields
		{
			get;
			private set;
		}

		public IList<XtAggregationFieldVM> SelectedAggregationFields
		{
			get
			{
				return _selectedAggregationFields;
			}
		}

		public XtAggregationControlVM(IXtTool tool, XtBaseToolVM toolVM, IXtParameter parameter) : base(tool, toolVM, true, parameter, false)
		{
			this.ShowAutoCompleteBox = false;
			this.CaptionTextBlockLabel = Resources.XtAggregationControl_FieldsControl_Label;
			this.TextFilterWatermark = Resources.XtAggregate_GroupByFields_Watermark;
			this.TextFilterDescription = Resources.XtAggregate_GroupByFields_Description;
			IEnumerable<AggregationType> values = System.Enum.GetValues(typeof(AggregationType)).Cast<AggregationType>();
			// Each AggregationType value gets both a switcher and a header, so later lookups by
			// any enum value never miss.
			this._aggregationColumnVisibilitySwitchers = values.ToDictionary<AggregationType, AggregationType, XtAggregationColumnVisibilitySwitcher>((AggregationType t) => t, (AggregationType t) =>
			{
				XtAggregationColumnVisibilitySwitcher switcher = new XtAggregationColumnVisibilitySwitcher(t);
				switcher.EnabledChanged += new EventHandler<bool>(AggregationColumnVisibilitySwitcher_SelectedChanged);
				return switcher;
			});
			this._aggregationColumnHeaders = values.ToDictionary<AggregationType, AggregationType, XtAggregationColumnHeader>((AggregationType t) => t, (AggregationType t) =>
			{
				XtAggregationColumnHeader header = new XtAggregationColumnHeader(t);
				header.SelectedChanged += new EventHandler(AggregationColumnHeader_SelectedChanged);
				return header;
			});
			base.SelectionChanged += new EventHandler(Fields_SelectionChanged);
			this.AggregationFields = CollectionViewSource.GetDefaultView(this._aggregationFields);
			this._aggregationFields.CollectionChanged += new NotifyCollectionChangedEventHandler(AggregationFields_CollectionChanged);
		}

		/// <summary>
		/// Detaches removed rows and attaches added ones, then enables a header when at least one
		/// row offers its type. Clear raises Reset with no OldItems, which is why the callers
		/// detach handlers themselves before clearing.
		/// </summary>
		private void AggregationFields_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.OldItems != null)
			{
				foreach (XtAggregationFieldVM oldItem in e.OldItems)
				{
					oldItem.AggregationChanged -= new EventHandler<AggregationType[]>(this.FieldVM_AggregationChanged);
				}
			}
			if (e.NewItems != null)
			{
				foreach (XtAggregationFieldVM newItem in e.NewItems)
				{
					newItem.AggregationChanged += new EventHandler<AggregationType[]>(this.FieldVM_AggregationChanged);
				}
			}
			foreach (KeyValuePair<AggregationType, XtAggregationColumnHeader> aggregationColumnHeaders in this.AggregationColumnHeaders)
			{
				aggregationColumnHeaders.Value.Enabled = this._aggregationFields.Any<XtAggregationFieldVM>((XtAggregationFieldVM a) => a.Aggregation.ContainsKey(aggregationColumnHeaders.Key));
			}
		}

		private void Fields_SelectionChanged(object sender, EventArgs e)
		{
			foreach (XtAggregationFieldVM aggregationField in this._aggregationFields)
			{
				aggregationField.AggregationChanged -= new EventHandler<AggregationType[]>(this.FieldVM_AggregationChanged);
			}
			this._aggregationFields.Clear();
			// The cast holds because CreateFieldViewModel produces every field view model as an
			// XtAggregationFieldVM.
			foreach (XtFieldViewModelSimple checkedField in this.CheckedFields)
			{
				this._aggregationFields.Add((XtAggregationFieldVM)checkedField);
			}
			this.UpdateHeadersSelectAll(null);
			this.OnAggregationChanged(true);
		}

		/// <summary>
		/// Ignores a null Selected, which UpdateHeadersSelectAll sets for mixed columns, so only a
		/// definite true or false from the header reaches the rows. It applies that value for this
		/// header's type to the visible rows only, then rebuilds the output and refreshes the
		/// select-all state.
		/// </summary>
		private void AggregationColumnHeader_SelectedChanged(object sender, EventArgs e)
		{
			bool? selected;
			XtAggregationColumnHeader member = sender as XtAggregationColumnHeader;
			if (member == null)
			{
				return;
			}
			AggregationType aggregation = member.Aggregation;
			selected = member.Selected;
			if (!selected.HasValue)
			{
				return;
			}
			if (this._preventSelectionIssues)
			{
				return;
			}
			this._preventSelectionIssues = true;
			foreach (XtAggregationFieldVM enumerateField in this.EnumerateFields)
			{
				AggregationType aggregationType = aggregation;
				selected = member.Selected;
				enumerateField.SetAddAgregation(aggregationType, selected.Value);
			}
			this.OnAggregationChanged(true);
			this.OnPropertyChanged<bool?>(() => this.AreAllAggregationSelected);
			this._preventSelectionIssues = false;
		}

		private void AggregationColumnVisibilitySwitcher_SelectedChanged(object sender, bool e)
		{
			OnPropertyChanged(PropertyNames.AggregationColumnEnabled);
			OnAggregationChanged(true);
		}

		/// <summary>
		/// The event argument lists the aggregation types that changed, so only those headers are
		/// recomputed.
		/// </summary>
		private void FieldVM_AggregationChanged(object sender, AggregationType[] e)
		{
			var memeber = sender as XtAggregationFieldVM;
			if (memeber == null)
				return;
			if (this._preventSelectionIssues)
			{
				return;
			}
			this._preventSelectionIssues = true;
			this.UpdateHeadersSelectAll(e);
			this.OnAggregationChanged(true);
			this.OnPropertyChanged<bool?>(() => this.AreAllAggregationSelected);
			this._preventSelectionIssues = false;
		}

		protected override XtFieldViewModelSimple CreateFieldViewModel(IXtField xtField)
		{
			XtAggregationFieldVM aggregationFieldVM = new XtAggregationFieldVM(xtField);
			aggregationFieldVM.AggregationChanged += new EventHandler<AggregationType[]>(this.FieldVM_AggregationChanged);
			return aggregationFieldVM;
		}

		/// <summary>
		/// Runs the base initialisation first, then empties the rows under the guard and tells the
		/// view that the select-all state has changed.
		/// </summary>
		protected override void OnInitialize()
		{
			base.OnInitialize();
			this._preventSelectionIssues = true;
			foreach (XtAggregationFieldVM _aggregationField in this._aggregationFields)
			{
				_aggregationField.AggregationChanged -= new EventHandler<AggregationType[]>(this.FieldVM_AggregationChanged);
			}
			this._aggregationFields.Clear();
			this.OnPropertyChanged(XtAggregationControlVM.PropertyNames.AreAllAggregationSelected);
			this._preventSelectionIssues = false;
		}

		/// <summary>
		/// Detaches every handler this class attached, and does so only while not yet disposed and
		/// when disposing explicitly.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!base.IsDisposed)
			{
				if (disposing)
				{
					foreach (XtAggregationColumnVisibilitySwitcher value in this._aggregationColumnVisibilitySwitchers.Values)
					{
						value.EnabledChanged -= new EventHandler<bool>(this.AggregationColumnVisibilitySwitcher_SelectedChanged);
					}
					foreach (XtAggregationColumnHeader aggregationColumnHeader in this._aggregationColumnHeaders.Values)
					{
						aggregationColumnHeader.SelectedChanged -= new EventHandler(this.AggregationColumnHeader_SelectedChanged);
					}
					foreach (XtAggregationFieldVM enumerateAllField in this.EnumerateAllFields)
					{
						enumerateAllField.AggregationChanged -= new EventHandler<AggregationType[]>(this.FieldVM_AggregationChanged);
					}
					base.SelectionChanged -= new EventHandler(this.Fields_SelectionChanged);
					this._aggregationFields.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.AggregationFields_CollectionChanged);
				}
			}
			base.Dispose(disposing);
		}

		protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
		{
			base.OnParameterPropertyChanged(parameter, paramPropertyName);
			if (this._parameter == null)
			{
				return;
			}
			// Two sources are handled. A change to the output dataset type or output workspace on
			// this class's own parameter updates the validation context. A fields parameter listed
			// among the host parameters supplies fields that are placed ahead of the aggregation
			// fields.
			if (parameter == this._parameter && (paramPropertyName == ParameterPropertyNames.OutputProperties.OutputDatasetType || paramPropertyName == ParameterPropertyNames.OutputProperties.OutputWorkspace))
			{
				IXtOutputProperties mParameter = this._parameter as IXtOutputProperties;
				if (mParameter == null)
				{
					return;
				}
				// A null dataset type falls back to Table.
				this._outputDatasetType = mParameter.OutputDatasetType ?? XtDatasetType.Table;
				this._outputWorkspace = mParameter.OutputWorkspace;
				// Passing false refreshes the generated names without writing the selection back
				// to the parameter or re-running the tool's UpdateParameters.
				this.OnAggregationChanged(false);
			}
			else if (this._parameter.HostParameters != null && this._parameter.HostParameters.Contains(parameter))
			{
				IXtFieldsParameter xtFieldsParameter = parameter as IXtFieldsParameter;
				if (xtFieldsParameter != null)
				{
					this._outputFields[parameter.Name] = xtFieldsParameter.SelectedFields;
					this.OnAggregationChanged(false);
				}
			}
		}

		private bool CanToggleItems()
		{
			return !this.AggregationFields.IsEmpty;
		}

		/// <summary>
		/// With no clicked row, the last selected row's state is inverted and applied to all
		/// selected rows: if three rows are selected and the last is true, all three become false.
		/// With a clicked row that is in the selection, that row's current state is copied to the
		/// rest. A null state, or a click outside the selection, changes nothing.
		/// </summary>
		private void ToggleItemsImpl(XtAggregationFieldVM currentField)
		{
			if (!this.CanToggleItems())
			{
				return;
			}
			bool? nullable = null;
			if (currentField == null)
			{
				if (this.SelectedFields.Count > 0)
				{
					nullable = this.SelectedAggregationFields[this.SelectedFields.Count - 1].AllAggregationAdded;
					nullable = (nullable.HasValue ? new bool?(!nullable.GetValueOrDefault()) : null);
				}
			}
			else if (this.SelectedAggregationFields.Contains(currentField))
			{
				nullable = currentField.AllAggregationAdded;
			}
			if (nullable.HasValue)
			{
				this._preventSelectionIssues = true;
				foreach (XtAggregationFieldVM selectedAggregationField in this.SelectedAggregationFields)
				{
					selectedAggregationField.AllAggregationAdded = new bool?(nullable.Value);
				}
				this._preventSelectionIssues = false;
				this.OnAggregationChanged(true);
				this.UpdateHeadersSelectAll(null);
			}
		}

		/// <summary>
		/// Recomputes the given headers, or all of them when none are given, using only the visible
		/// rows. For example, if row A adds Sum, row B offers Sum without adding it and row C lacks
		/// Sum, the Sum header becomes null. If no visible row offers a type, that header is
		/// disabled; this method never enables a header.
		/// </summary>
		private void UpdateHeadersSelectAll(AggregationType[] aggregations = null)
		{
			AggregationType[] array = aggregations ?? this._aggregationColumnHeaders.Keys.ToArray<AggregationType>();
			for (int i = 0; i < (int)array.Length; i++)
			{
				AggregationType aggregationType = array[i];
				if (this.EnumerateFields.All((XtAggregationFieldVM a) => !a.Aggregation.ContainsKey(aggregationType)))
				{
					this._aggregationColumnHeaders[aggregationType].Enabled = false;
				}
				else
				{
					bool? nullable = null;
					if (this.EnumerateFields.All((XtAggregationFieldVM a) => {
						if (!a.Aggregation.ContainsKey(aggregationType))
						{
							return true;
						}
						return a.Aggregation[aggregationType].Add;
					}))
					{
						nullable = true;
					}
					else if (this.EnumerateFields.All((XtAggregationFieldVM a) => {
						if (!a.Aggregation.ContainsKey(aggregationType))
						{
							return true;
						}
						return !a.Aggregation[aggregationType].Add;
					}))
					{
						nullable = false;
					}
					this._aggregationColumnHeaders[aggregationType].Selected = nullable;
				}
			}
		}

		/// <summary>
		/// Rebuilds the full output field list from scratch on every call.
		/// </summary>
		private void OnAggregationChanged(bool updateParameters = true)
		{
			XtDatasetType xtDatasetType = this._outputDatasetType;
			IXtFields xtFields = null;
			if (xtDatasetType == XtDatasetType.FeatureClass)
			{
				xtFields = XtAoFactory.Instance.ConstructFeatureClassXtFields();
			}
			else if (xtDatasetType != XtDatasetType.Table)
			{
				// Only Table and FeatureClass are supported; any other type throws
				// InvalidOperationException.
				throw new InvalidOperationException(string.Format("Output dataset type: '{0}' is not supported", this._outputDatasetType));
			}
			else
			{
				xtFields = XtAoFactory.Instance.ConstructTableXtFields();
			}
			if (this._outputFields != null)
			{
				// Host parameter fields go in first, so count below marks where the generated
				// aggregation fields begin.
				xtFields.Add(this._outputFields.SelectMany((KeyValuePair<string, IEnumerable<IXtField>> f) => f.Value));
			}
			int count = xtFields.Count;
			List<Tuple<IXtField, AggregationType?>> nullables = new List<Tuple<IXtField, AggregationType?>>();
			foreach (XtAggregationFieldVM enumerateAllField in this.EnumerateAllFields)
			{
				var aggregationFieldVM = enumerateAllField;
				IEnumerable<KeyValuePair<AggregationType, XtAggregationFieldVM.SingleAggregationInfo>> singleAggregationInfos = 
					from a in aggregationFieldVM.Aggregation
					where a.Value.Add
					select a;
				nullables.AddRange(
					from a in singleAggregationInfos
					select Tuple.Create<IXtField, AggregationType?>(aggregationFieldVM.Model, a.Key));
				xtFields.Add(
					from a in singleAggregationInfos
					select XtAoFactory.Instance.ConstructXtField(AggregateExecutor.FieldsPrefixes[a.Key] + "_" + aggregationFieldVM.Name, XtFieldType.Double));
			}
			if (updateParameters)
			{
				((XtParameterizedFieldsParameter<AggregationType>)this._parameter).SetSelectedParameterizedFieldsOnly(nullables);
				this._tool.UpdateParameters(this._toolVM.Parameters, null);
			}
			// Skipping count results leaves exactly one result per generated aggregation field, in
			// the order the fields were added.
			List<XtFieldValidationResult> list = xtFields.Validate(this._outputWorkspace, null, new int?(count), null, null).Skip<XtFieldValidationResult>(count).ToList<XtFieldValidationResult>();
			this._preventSelectionIssues = true;
			// num walks the results in the same order in which the fields were built: the same
			// rows from EnumerateAllFields and the same Add filter over each row's Aggregation.
			// Both passes must enumerate identically, or names will land on the wrong aggregation.
			int num = 0;
			foreach (XtAggregationFieldVM xtAggregationFieldVM in this.EnumerateAllFields)
			{
				xtAggregationFieldVM.SetFieldName(
					(from a in xtAggregationFieldVM.Aggregation
					where a.Value.Add
					select a).ToDictionary(a => a.Key, a => list[num++].ValidField.Name));
			}
			// Types that a row offers but does not add get an empty name, which clears any name
			// left from an earlier call.
			foreach (XtAggregationFieldVM xtAggregationFieldVM in this.EnumerateAllFields)
			{
				xtAggregationFieldVM.SetFieldName(
					(from a in xtAggregationFieldVM.Aggregation
					where !a.Value.Add
					select a).ToDictionary(a => a.Key, a => string.Empty));
			}
			this._preventSelectionIssues = false;
		}
	}
}
