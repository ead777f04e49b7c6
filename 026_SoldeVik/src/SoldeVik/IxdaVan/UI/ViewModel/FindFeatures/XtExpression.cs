/*
 * Backs one editable condition row in a find-features query builder. The condition is either an
 * attribute test on a field of the left table-of-contents item or a spatial relation between the
 * left and right items. Child view models for the constraint, the attribute relation, the field,
 * the values and the distance units raise change events. The handlers here refresh the dependent
 * flags, the available choices and the Error notification. ToSqlExpression turns the current
 * choices into a SQL expression. The class also serves as the drag source for reordering rows and
 * as the handler that vets typed items for the multi-value list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using GongSolutions.Wpf.DragDrop;
using static SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.FindExistingLocations;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel.FindFeatures
{
    public sealed class XtExpression : XtBaseVM, IDisposable, IAutoCompleteBoxItemHandler, IDragSource
    {
        /// <summary>
        /// Relations that compare a field with nothing, so AttributeRelationRequiresFieldValues is
        /// false only for these two.
        /// </summary>
        private static readonly IEnumerable<XtSqlAttributeOperator> AttributeRelationsWithoutFieldValues =
            new[]
            {
                XtSqlAttributeOperator.IsNull,
                XtSqlAttributeOperator.IsNotNull
            };

        /// <summary>
        /// Relations that need a lower and an upper value, taken from the left and right field
        /// value editors respectively.
        /// </summary>
        private static readonly IEnumerable<XtSqlAttributeOperator> AttributeRelationsWithBoundsFieldValues =
            new[]
            {
                XtSqlAttributeOperator.IsBetween,
                XtSqlAttributeOperator.IsNotBetween
            };

        /// <summary>
        /// Relations that take their values from the FieldValues list instead of the left and right
        /// editors.
        /// </summary>
        private static readonly IEnumerable<XtSqlAttributeOperator> AttributeRelationsWithMultipleFieldValues =
            new[]
            {
                XtSqlAttributeOperator.InList,
                XtSqlAttributeOperator.NotInList
            };

        #region Fields

        /// <summary>
        /// Set once Dispose has run, so later calls return before touching any subscription again.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Nesting depth of this row, starting at 1; Levels is derived from it.
        /// </summary>
        private int _level;
        private int _operationSwitcherLevel;
        /// <summary>
        /// Distance for spatial constraints that need one; null means the user has not entered it
        /// yet.
        /// </summary>
        private double? _distanceValue;
        private XtExpressionOperationType _operation;

        /// <summary>
        /// Items entered for InList and NotInList; changes are observed through a weak
        /// collection-changed handler registered in the constructor.
        /// </summary>
        public ObservableCollection<string> FieldValues { get; }
            = new ObservableCollection<string>();

        #endregion

        #region Constructor

        /// <summary>
        /// The map, filter and group flag go to both TOC item managers unchanged, so the left and
        /// right pickers offer the same items. The fields control starts empty and is filled only
        /// when the left item changes. Level is set through its property so that Level and Levels
        /// are both announced. Every handler attached here is removed again in Dispose.
        /// </summary>
        public XtExpression(IXtMap map, Func<IXtTocItem, bool> filter, bool canSelectGroup)
        {
            LeftTocItemManager = new XtTocItemManager(map, filter, canSelectGroup);
            Level = 1;
            // Where is the only constraint known at this point; the spatial constraints are added
            // by UpdateConstraints once TOC items are chosen. Where is also the separator and gets
            // its own button label.
            ConstraintsVM = new XtEnumValuesButtonVM<XtExpressionConstraint>(
                Resources.XtFindFeatures_Query_Expression_ConstraintsSelector_Tooltip,
                null)
            {
                CustomSort = new XtExpressionConstraintComparer(),
                Separators = new[] {XtExpressionConstraint.Where},
                ButtonDisplayValues = new Dictionary<XtExpressionConstraint, string>
                {
                    {
                        XtExpressionConstraint.Where,
                        Resources.XtFindFeatures_Expression_Where_ButtonDisplayName
                    }
                }
            };
            AttributeRelationsVM = new XtEnumValuesButtonVM<XtSqlAttributeOperator>(
                Resources.XtFindFeatures_Query_Expression_AttributeRelationsSelector_Tooltip,
                null);
            FieldsVM = new XtFieldsControlVM(null, null, false, null, false)
            {
                ShowAutoCompleteBox = false,
                ShowCaption = false,
                ShowSelectedFieldNameOnButton = true,
                FieldTypes = XtFindFeaturesUtilities.FieldTypes
            };
            // The WPF weak event manager is used here so the collection does not keep this row
            // alive through a strong handler reference.
            CollectionChangedEventManager.AddHandler(FieldValues, OnFieldValuesCollectionChanged);
            LeftFieldValuesVM = new XtFieldValuesControlVM();
            RightFieldValuesVM = new XtFieldValuesControlVM();
            DistanceUnitsVM = new XtEnumValuesButtonVM<Units>(
                Resources.XtFindFeatures_Query_Expression_DistanceUnitsSelector_Tooltip,
                null);
            RightTocItemManager = new XtTocItemManager(map, filter, canSelectGroup);

            LeftTocItemManager.TocItemChanged += OnLeftTocItemChanged;
            RightTocItemManager.TocItemChanged += OnRightTocItemChanged;
            ConstraintsVM.ValueChanged += OnConstraintsVMValueChanged;
            RightFieldValuesVM.ValueChanged += OnRightFieldValueChanged;
            LeftFieldValuesVM.ValueChanged += OnLeftFieldValueChanged;
            AttributeRelationsVM.ValueChanged += OnAttributeRelationsVMValueChanged;
            FieldsVM.SelectionChanged += OnFieldsVMSelectionChanged;
            ChangeOperationCommand = new RelayCommand(_ => ChangeOperation());
        }

        #endregion

        #region Properties

        public XtEnumValuesButtonVM<Units> DistanceUnitsVM { get; }

        public XtEnumValuesButtonVM<XtExpressionConstraint> ConstraintsVM { get; }

        /// <summary>
        /// Only meaningful for the list relations; announced again when the list changes, the
        /// constraint changes or the relation changes.
        /// </summary>
        public bool AreFieldValuesSpecified => FieldValues.Count > 0;

        public XtTocItemManager LeftTocItemManager { get; }

        public XtTocItemManager RightTocItemManager { get; }

        public XtEnumValuesButtonVM<XtSqlAttributeOperator> AttributeRelationsVM { get; }

        /// <summary>
        /// True for every relation outside IsNull and IsNotNull, including the list relations,
        /// which is why callers test the list case first.
        /// </summary>
        public bool AttributeRelationRequiresFieldValues =>
            !AttributeRelationsWithoutFieldValues.Contains(AttributeRelationsVM.Value);

        public bool AttributeRelationRequiresBoundsFieldValues =>
            AttributeRelationsWithBoundsFieldValues.Contains(AttributeRelationsVM.Value);

        public bool AttributeRelationRequiresMultipleFieldValues =>
            AttributeRelationsWithMultipleFieldValues.Contains(AttributeRelationsVM.Value);

        public XtFieldsControlVM FieldsVM { get; }

        public XtFieldValuesControlVM LeftFieldValuesVM { get; }

        public XtFieldValuesControlVM RightFieldValuesVM { get; }

        public IXtTocItem LeftTocItem
        {
            get { return LeftTocItemManager.TocItem; }
            set { LeftTocItemManager.TocItem = value; }
        }

        public IXtTocItem RightTocItem
        {
            get { return RightTocItemManager.TocItem; }
            set { RightTocItemManager.TocItem = value; }
        }

        /// <summary>
        /// A layer contributes its table view and a standalone table contributes its table; any
        /// other item, or none, gives null, and LeftWorkspace and Fields then fall back to null and
        /// empty.
        /// </summary>
        public IXtTable LeftTable => (LeftTocItem as IXtLayer)?.AsTable ?? (LeftTocItem as IXtStandaloneTable)?.Table;

        public IXtWorkspace LeftWorkspace => LeftTable?.Workspace;

        /// <summary>
        /// Only fields whose type is in the supported find-features types; never null, since a
        /// missing table yields an empty sequence.
        /// </summary>
        private IEnumerable<IXtField> Fields => LeftTable?.Fields.Where(f => XtFindFeaturesUtilities.FieldTypes.Contains(f.Type)) ?? Enumerable.Empty<IXtField>();

        /// <summary>
        /// Finds the field named in the fields control by a case-insensitive name match among the
        /// supported fields. Returns null when the name is blank or no such field exists.
        /// </summary>
        private IXtField SelectedField
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(FieldsVM.FieldName))
                {
                    var fields = Fields;
                    return fields == null
                        ? null
                        : fields.FirstOrDefault(
                            f => string.Equals(f.Name, FieldsVM.FieldName, StringComparison.OrdinalIgnoreCase));
                }
                return null;
            }
        }

        /// <summary>
        /// Announces Levels together with Level, because Levels is computed from it and has no
        /// setter of its own.
        /// </summary>
        public int Level
        {
            get { return _level; }
            set
            {
                OnPropertyChanging("Level");
                _level = value;
                OnPropertyChanged("Level", "Levels");
            }
        }

        public int OperationSwitcherLevel
        {
            get { return _operationSwitcherLevel; }
            set
            {
                OnPropertyChanging("OperationSwitcherLevel");
                _operationSwitcherLevel = value;
                OnPropertyChanged("OperationSwitcherLevel");
            }
        }

        /// <summary>
        /// One entry per nesting step, for example Level 3 gives 1, 2, 3; a fresh array is built on
        /// each read.
        /// </summary>
        public IEnumerable<int> Levels => Enumerable.Range(1, Level).ToArray();

        public bool IsConstraintSpatial => ConstraintsVM.Value.IsSpatial();

        public bool IsConstraintSpatialWithDistance => ConstraintsVM.Value.IsSpatialWithDistance();

        public bool IsConstraintAttribute => ConstraintsVM.Value.IsAttribute();

        /// <summary>
        /// Equal values return early, so bindings get no change notification when nothing changed.
        /// </summary>
        public double? DistanceValue
        {
            get { return _distanceValue; }
            set
            {
                if (value == _distanceValue)
                {
                    return;
                }
                OnPropertyChanging("DistanceValue");
                _distanceValue = value;
                OnPropertyChanged("DistanceValue");
            }
        }

        public XtExpressionOperationType Operation
        {
            get { return _operation; }
            set
            {
                if (value == _operation)
                {
                    return;
                }
                OnPropertyChanging("Operation");
                _operation = value;
                OnPropertyChanged("Operation");
            }
        }

        public ICommand ChangeOperationCommand { get; }

        /// <summary>
        /// Describes the first missing or unacceptable input, or returns an empty string when the
        /// row is complete. For attribute constraints it checks, in order, the empty list for list
        /// relations, blank lower and upper values for range relations, the upper value against the
        /// workspace, a blank single value, and finally the left value against the workspace. Blank
        /// checks apply only when an editor is in source-value mode, so field-to-field comparisons
        /// skip them. Spatial constraints only require a distance when their operator uses one.
        /// </summary>
        public string UnspecifiedParametersMessage
        {
            get
            {
                if (IsConstraintAttribute)
                {
                    if (!FieldValues.Any() && AttributeRelationRequiresMultipleFieldValues)
                    {
                        return Resources.XtFindFeatures_Query_Expression_Error_NoMultipleFieldValues;
                    }
                    if (AttributeRelationRequiresFieldValues)
                    {
                        // Computed once here because both the range branch and the single-value
                        // branch depend on it.
                        var leftValueAreNullOrEmpty = LeftFieldValuesVM.IsSourceValue &&
                                                      string.IsNullOrEmpty(LeftFieldValuesVM.ValueAsText);
                        if (AttributeRelationRequiresBoundsFieldValues)
                        {
                            var rightValueAreNullOrEmpty = RightFieldValuesVM.IsSourceValue &&
                                                           string.IsNullOrEmpty(RightFieldValuesVM.ValueAsText);
                            if (leftValueAreNullOrEmpty || rightValueAreNullOrEmpty)
                            {
                                return Resources.XtFindFeatures_Query_Expression_Error_NoRangeFieldValues;
                            }
                            // IsFieldValueOk is given the workspace and the field type of the
                            // editor, and its failure is reported with the TooLong message.
                            if (RightFieldValuesVM.IsSourceValue &&
                                !XtFindFeaturesTool.IsFieldValueOk(LeftWorkspace, RightFieldValuesVM.FieldType,
                                                                   RightFieldValuesVM.ValueAsText))
                            {
                                return Resources.XtFindFeatures_Query_Expression_Error_TooLong;
                            }
                        }
                        else
                        {
                            if (leftValueAreNullOrEmpty)
                            {
                                return Resources.XtFindFeatures_Query_Expression_Error_NoFieldValue;
                            }
                        }
                        if (LeftFieldValuesVM.IsSourceValue &&
                            !XtFindFeaturesTool.IsFieldValueOk(LeftWorkspace, LeftFieldValuesVM.FieldType, LeftFieldValuesVM.ValueAsText))
                        {
                            return Resources.XtFindFeatures_Query_Expression_Error_TooLong;
                        }
                    }
                }
                else if (IsConstraintSpatial && IsConstraintSpatialWithDistance)
                {
                    if (DistanceValue == null)
                    {
                        return Resources.XtFindFeatures_Query_Expression_Error_NoDistanceValue;
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Validation for attribute constraints only; spatial rows always return an empty string.
        /// Each list item is checked against the selected field's type. The full SQL expression is
        /// then built on every read and compared with the workspace's maximum where-clause length.
        /// Any exception thrown while building it becomes the returned message instead of escaping
        /// to the binding.
        /// </summary>
        public string Error
        {
            get
            {
                if (IsConstraintAttribute)
                {
                    if (AttributeRelationRequiresMultipleFieldValues)
                    {
                        if (
                            FieldValues.Any(
                                v => !XtFindFeaturesTool.IsFieldValueOk(LeftWorkspace, SelectedField.Type, v)))
                        {
                            return Resources.XtFindFeatures_Query_Expression_Error_TooLong;
                        }
                    }
                    try
                    {
                        var sqlAttributeExpression = ToSqlAttributeExpression().Text;
                        var maxWhereClauseLength = XtFindFeaturesTool.GetMaxWhereClauseLength(LeftWorkspace);
                        if (!string.IsNullOrEmpty(sqlAttributeExpression) &&
                            sqlAttributeExpression.Length > maxWhereClauseLength)
                        {
                            return Resources.XtFindFeatures_Query_Expression_Error_TooLong;
                        }
                    }
                    catch (Exception ex)
                    {
                        return ex.Message;
                    }
                }
                return string.Empty;
            }
        }

        #endregion

        #region Events handlers

        /// <summary>
        /// Editor value changes can alter the SQL length and value checks, so Error is
        /// re-announced.
        /// </summary>
        private void OnRightFieldValueChanged(object sender, EventArgs e)
        {
            OnErrorChanged();
        }

        private void OnLeftFieldValueChanged(object sender, EventArgs e)
        {
            OnErrorChanged();
        }

        /// <summary>
        /// AreFieldValuesSpecified has no backing field, so adding or removing list items must
        /// announce it explicitly.
        /// </summary>
        private void OnFieldValuesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("AreFieldValuesSpecified");
            OnErrorChanged();
        }

        /// <summary>
        /// Switching between Where and a spatial operator changes which editors apply and which
        /// validation runs, so all the dependent flags and Error are re-announced.
        /// </summary>
        private void OnConstraintsVMValueChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("IsConstraintAttribute", "IsConstraintSpatial", "IsConstraintSpatialWithDistance",
                              "AreFieldValuesSpecified");
            OnErrorChanged();
        }

        /// <summary>
        /// Announces the flags that decide which value editors are shown for the newly chosen
        /// relation.
        /// </summary>
        private void OnAttributeRelationsVMValueChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("AttributeRelationRequiresFieldValues", "AttributeRelationRequiresBoundsFieldValues",
                              "AttributeRelationRequiresMultipleFieldValues", "AreFieldValuesSpecified");
        }

        /// <summary>
        /// Reads the supported fields once and pushes them to the field picker and both value
        /// editors with the same default field. FieldName is set only after the picker is
        /// initialized so the selection lands in the new field list. Constraints are recomputed
        /// last because the spatial operators depend on the new left item.
        /// </summary>
        private void OnLeftTocItemChanged(object sender, EventArgs e)
        {
            var fields = Fields;
            var defaultFieldName = XtFindFeaturesUtilities.GetDefaultFieldName(LeftTocItem);
            FieldsVM.Initialize(fields, false);
            LeftFieldValuesVM.InitializeFields(fields, defaultFieldName);
            RightFieldValuesVM.InitializeFields(fields, defaultFieldName);
            FieldsVM.FieldName = defaultFieldName;
            UpdateConstraints();
        }

        /// <summary>
        /// Only the spatial operators depend on the right item; the field lists are taken from the
        /// left item alone.
        /// </summary>
        private void OnRightTocItemChanged(object sender, EventArgs e)
        {
            UpdateConstraints();
        }

        /// <summary>
        /// Rebuilds the constraint choices with Where always first, followed by each spatial
        /// operator supported between the current left and right items. A null result from the tool
        /// is treated as no spatial support, which leaves Where as the only choice.
        /// </summary>
        private void UpdateConstraints()
        {
            var spatialOperators = XtFindFeaturesTool.GetSupportedSpatialOperators(LeftTocItem, RightTocItem) ??
                                   Enumerable.Empty<XtSqlSpatialOperator>();
            ConstraintsVM.SupportedValues =
                new[] {XtExpressionConstraint.Where}.Concat(
                    spatialOperators.Select(
                        so => so.ToSqlSpatialOperator())).ToList();
        }

        /// <summary>
        /// The relation choices are refreshed only when a matching field is found, so the previous
        /// list stays in place otherwise. Both value editors still receive the field, which may be
        /// null, whenever a name is present. Error is announced in every case.
        /// </summary>
        private void OnFieldsVMSelectionChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(FieldsVM.FieldName))
            {
                var field = SelectedField;
                if (field != null)
                {
                    var supportedAttributeRelations = XtFindFeaturesTool.GetSupportedAttributeRelations(LeftTocItem as IXtLayer, field);
                    AttributeRelationsVM.SupportedValues = supportedAttributeRelations;
                }
                LeftFieldValuesVM.Field = field;
                RightFieldValuesVM.Field = field;
            }
            OnErrorChanged();
        }

        /// <summary>
        /// Flips between And and Or; any other operation value is left as it is.
        /// </summary>
        private void ChangeOperation()
        {
            switch (Operation)
            {
                case XtExpressionOperationType.Or:
                    Operation = XtExpressionOperationType.And;
                    break;
                case XtExpressionOperationType.And:
                    Operation = XtExpressionOperationType.Or;
                    break;
            }
        }

        private void OnErrorChanged()
        {
            OnPropertyChanged("Error");
        }

        #endregion

        #region Methods

        /// <summary>
        /// Attribute constraints take precedence over spatial ones; a constraint that is neither
        /// raises InvalidOperationException.
        /// </summary>
        public XtSqlExpression ToSqlExpression()
        {
            if (IsConstraintAttribute)
            {
                return ToSqlAttributeExpression();
            }
            if (IsConstraintSpatial)
            {
                return ToSqlSpatialExpression();
            }
            throw new InvalidOperationException("Unsupported constraint.");
        }

        /// <summary>
        /// Collects the comparison values for the current relation and hands them, with the field
        /// name and the date format, to the tool that builds the expression. List relations copy
        /// FieldValues as they are. Other value relations add the trimmed left value and, for
        /// ranges, the trimmed right value, with null treated as empty. IsNull and IsNotNull pass
        /// an empty value array.
        /// </summary>
        private XtSqlAttributeExpression ToSqlAttributeExpression()
        {
            string valueFieldName = null,
                   valueFieldName2 = null;
            var values = new List<string>();
            var valueSource = XtFieldValueSourceType.Value;
            // Tested before the single-value case because the list relations also satisfy
            // AttributeRelationRequiresFieldValues.
            if (AttributeRelationRequiresMultipleFieldValues)
            {
                values.AddRange(FieldValues);
            }
            else if (AttributeRelationRequiresFieldValues)
            {
                values.Add((LeftFieldValuesVM.ValueAsText ?? string.Empty).Trim());
                valueSource = LeftFieldValuesVM.ValueSource;
                switch (valueSource)
                {
                    case XtFieldValueSourceType.Value:
                    case XtFieldValueSourceType.Unique:
                        break;
                    // When the left editor points at another field, that field's name is passed as
                    // ValueFieldName alongside the value text.
                    case XtFieldValueSourceType.Field:
                        valueFieldName = LeftFieldValuesVM.FieldName;
                        break;
                }
                if (AttributeRelationRequiresBoundsFieldValues)
                {
                    values.Add((RightFieldValuesVM.ValueAsText ?? string.Empty).Trim());
                    valueSource = RightFieldValuesVM.ValueSource;
                    switch (valueSource)
                    {
                        case XtFieldValueSourceType.Value:
                            break;
                        case XtFieldValueSourceType.Unique:
                            break;
                        // For ranges the upper bound may likewise come from a field, passed
                        // separately as ValueFieldName2.
                        case XtFieldValueSourceType.Field:
                            valueFieldName2 = RightFieldValuesVM.FieldName;
                            break;
                    }
                }
            }

            var component = new XtSqlAttributeExpression.Parameters
                            {
                                FieldName = FieldsVM.FieldName,
                                Values = values.ToArray(),
                                ValueFieldName = valueFieldName,
                                ValueFieldName2 = valueFieldName2,
                                DateTimeFormat = XtFindFeaturesUtilities.SafeDateTimeFormatString,
                            };
            return XtFindFeaturesTool.ConstructSqlAttributeExpression(LeftTocItem, AttributeRelationsVM.Value,
                                                                      component);
        }

        /// <summary>
        /// A missing distance becomes 0 here, so callers that need a real distance should check
        /// UnspecifiedParametersMessage first.
        /// </summary>
        private XtSqlSpatialExpression ToSqlSpatialExpression()
        {
            var component = new XtSqlSpatialExpression.Parameters
                            {

                                Distance = DistanceValue ?? 0,
                                Units = DistanceUnitsVM.Value
                            };
            return XtFindFeaturesTool.ConstructSqlSpatialExpression(LeftTocItem, RightTocItem,
                                                                    ConstraintsVM.Value.ToSqlSpatialOperator(), component);
        }

        /// <summary>
        /// Builds a readable summary rather than SQL. For example, left item Roads, Where, field
        /// WIDTH, IsBetween, left value 5 and right value 10 gives "Roads Where WIDTH IsBetween
        /// Value 5&lt;=&gt;Value 10". A Unique source writes only its source name, and spatial rows
        /// end with the right item's name.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder()
                .Append(string.Format("{0} {1} ", LeftTocItem.Name, ConstraintsVM.Value));
            if (IsConstraintAttribute)
            {
                sb.Append(string.Format("{0} {1} ", SelectedField?.Name ?? string.Empty, AttributeRelationsVM.Value));
                if (AttributeRelationRequiresMultipleFieldValues)
                {
                    // List items are joined with the application's list separator constant,
                    // without a source prefix.
                    sb.Append(string.Join(Constants.ListSeparator, FieldValues));
                }
                else if (AttributeRelationRequiresFieldValues)
                {
                    sb.Append(string.Format("{0} ", LeftFieldValuesVM.ValueSource));
                    switch (LeftFieldValuesVM.ValueSource)
                    {
                        case XtFieldValueSourceType.Value:
                            sb.Append(LeftFieldValuesVM.ValueAsText);
                            break;
                        case XtFieldValueSourceType.Field:
                            sb.Append(LeftFieldValuesVM.FieldName);
                            break;
                        case XtFieldValueSourceType.Unique:
                            break;
                    }
                    if (AttributeRelationRequiresBoundsFieldValues)
                    {
                        sb.Append(string.Format("<=>{0} ", RightFieldValuesVM.ValueSource));
                        switch (RightFieldValuesVM.ValueSource)
                        {
                            case XtFieldValueSourceType.Value:
                                sb.Append(RightFieldValuesVM.ValueAsText);
                                break;
                            case XtFieldValueSourceType.Field:
                                sb.Append(RightFieldValuesVM.FieldName);
                                break;
                            case XtFieldValueSourceType.Unique:
                                break;
                        }
                    }
                }
            }
            else if (IsConstraintSpatial)
            {
                sb.Append(RightTocItem.Name);
            }

            return sb.ToString();
        }

        #endregion

        #region IDispose implementation

        /// <summary>
        /// Only the disposing path exists; there is no finalizer, so cleanup happens only when
        /// Dispose is called.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Detaches every handler that the constructor attached, including the weak collection
        /// handler. It disposes only the two field value editors, which this instance created. The
        /// TOC managers and button view models are detached but not disposed.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                if (LeftTocItemManager != null)
                {
                    LeftTocItemManager.TocItemChanged -= OnLeftTocItemChanged;
                }
                if (RightTocItemManager != null)
                {
                    RightTocItemManager.TocItemChanged -= OnRightTocItemChanged;
                }
                if (ConstraintsVM != null)
                {
                    ConstraintsVM.ValueChanged -= OnConstraintsVMValueChanged;
                }
                if (AttributeRelationsVM != null)
                {
                    AttributeRelationsVM.ValueChanged -= OnAttributeRelationsVMValueChanged;
                }
                if (FieldsVM != null)
                {
                    FieldsVM.SelectionChanged -= OnFieldsVMSelectionChanged;
                }
                if (LeftFieldValuesVM != null)
                {
                    LeftFieldValuesVM.ValueChanged -= OnLeftFieldValueChanged;
                    LeftFieldValuesVM.Dispose();
                }
                if (RightFieldValuesVM != null)
                {
                    RightFieldValuesVM.ValueChanged -= OnRightFieldValueChanged;
                    RightFieldValuesVM.Dispose();
                }
                CollectionChangedEventManager.RemoveHandler(FieldValues, OnFieldValuesCollectionChanged);
            }
            _disposed = true;
        }

        #endregion

        #region IDragSource implementation

        /// <summary>
        /// The dragged payload wraps this row; the drop side fills in the target level, reference
        /// row and position on DragData.
        /// </summary>
        public void StartDrag(IDragInfo dragInfo)
        {
            dragInfo.Data = new DragData(this);
            dragInfo.Effects = DragDropEffects.Move | DragDropEffects.Scroll;
        }

        /// <summary>
        /// Drags start only with the left mouse button.
        /// </summary>
        public bool CanStartDrag(IDragInfo dragInfo)
        {
            return dragInfo.MouseButton == MouseButton.Left;
        }

        /// <summary>
        /// Dropping is handled by the drop target, so the drag source has nothing to do here.
        /// </summary>
        public void Dropped(IDropInfo dropInfo)
        {
        }

        void IDragSource.DragDropOperationFinished(DragDropEffects operationResult, IDragInfo dragInfo)
        {
        }

        public void DragCancelled()
        {
        }

        /// <summary>
        /// Logs the exception and returns true so the drag-drop library treats it as handled.
        /// </summary>
        bool IDragSource.TryCatchOccurredException(Exception exception)
        {
            Logger.Error(exception, "Error dragging");
            return true;
        }
        
        #endregion
        
        #region IAutoCompleteBoxItemHandler implementation
        
        /// <summary>
        /// Vets an item before it joins the value list. Null, empty or non-string input is
        /// rejected, and so is any item when no field is selected. Numeric field types require text
        /// that parses as a double in the current culture with any number style, for example "1,5"
        /// where the comma is the decimal mark. Date fields require an exact match of the safe date
        /// format in the invariant culture. Other field types accept any non-empty text.
        /// </summary>
        public bool BeforeAdd(object dataObject)
        {
            var item = dataObject as string;
            if (string.IsNullOrEmpty(item))
            {
                return false;
            }
            var field = SelectedField;
            if (field == null)
            {
                return false;
            }
            switch (field.Type)
            {
                case XtFieldType.BigInteger:
                case XtFieldType.Double:
                case XtFieldType.Integer:
                case XtFieldType.Single:
                case XtFieldType.SmallInterger:
                    double _;
                    if (!double.TryParse(item, NumberStyles.Any, CultureInfo.CurrentCulture, out _))
                    {
                        return false;
                    }
                    break;
                case XtFieldType.Date:
                    DateTime __;
                    if (!DateTime.TryParseExact(item, XtFindFeaturesUtilities.SafeDateTimeFormatString,
                                               CultureInfo.InvariantCulture,
                                               DateTimeStyles.None, out __))
                    {
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Every item may be removed from the list.
        /// </summary>
        public bool BeforeDelete(object dataObject)
        {
            return true;
        }

        /// <summary>
        /// The typed text itself becomes the list item, and BeforeAdd then receives it as a string.
        /// </summary>
        public object CreateDataObject(string searchText)
        {
            return searchText;
        }
        
        #endregion
        
        #region DragData

        /// <summary>
        /// Carries the dragged row plus the drop details. Only Expression is set at construction;
        /// TargetLevel, ReferenceExpression and Above stay at their defaults until the drop side
        /// assigns them.
        /// </summary>
        public sealed class DragData
        {
            private readonly XtExpression _expression;
            private int _targetLevel;
            private XtExpression _referenceExpression;
            private bool _above;

            public DragData(XtExpression expression)
            {
                _expression = expression;
            }

            public XtExpression Expression
            {
                get { return _expression; }
            }

            public int TargetLevel
            {
                get { return _targetLevel; }
                set { _targetLevel = value; }
            }

            public XtExpression ReferenceExpression
            {
                get { return _referenceExpression; }
                set { _referenceExpression = value; }
            }

            /// <summary>
            /// Whether the dragged row goes before the reference row rather than after it.
            /// </summary>
            public bool Above
            {
                get { return _above; }
                set { _above = value; }
            }
        }

        #endregion
    }
}
