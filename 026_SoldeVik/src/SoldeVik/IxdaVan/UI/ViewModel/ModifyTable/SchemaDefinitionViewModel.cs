/*
 * Backs an editable list of field definitions for a table being created or changed, with a
 * filtered view, drag-and-drop and up/down reordering, clipboard and file transfer, and per-field
 * validation. Fields enter through Initialize, AppendFields, AddNewField, Paste or
 * AddDefaultFields, and each insert goes through a uniqueness check and automatic naming before it
 * reaches the observable collection. FieldsCollectionChangedHandler reacts to every add or remove
 * by wiring the field's handlers, refreshing type lists and recomputing workspace validation
 * results. Those results are indexed by field position, so name validation depends on them being
 * refreshed after each structural change. The WorkspaceHelper setter supplies the workspace rules,
 * domains and limits that most checks read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools.ModifyTable;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.ViewModel.MainApplication;
using SoldeVik.IxdaVan.Utilities;
using IxdaVan;

namespace SoldeVik.IxdaVan.UI.ViewModel.ModifyTable
{
    /// <summary>
    /// Acts as the drop target for the field grid and as the validator each field descriptor calls
    /// back into. Errors and warnings are stored on the field descriptors themselves, and this
    /// class aggregates them.
    /// </summary>
    public sealed class SchemaDefinitionViewModel : XtBaseControlVM, GongSolutions.Wpf.DragDrop.IDropTarget, IFieldHelper
    {
        /// <summary>
        /// Property names of a field descriptor whose change notifications must not raise
        /// FieldsChanged, because they report validation or view state rather than a schema edit.
        /// </summary>
        private static readonly IList<string> _serviceProperties = new List<string>
        {
            "Error",
            "Fields",
            "Warning",
            "HasErrors",
            "FieldsCollection",
            "ContextField"
        };

        /// <summary>
        /// Read-only domain view models rebuilt whenever WorkspaceHelper changes; exposed through
        /// DomainCollectionView.
        /// </summary>
        private readonly ObservableCollection<XtDomainViewModel> _domainList = new ObservableCollection<XtDomainViewModel>();

        private ICollectionView _domainCollectionView;

        /// <summary>
        /// Expression validator built from the current source fields; null when there are no source
        /// fields, in which case expression checks are skipped.
        /// </summary>
        private ExpressionBuilder _builder;

        private XtFieldDescriptorVM _contextField;

        private IXtSpatialReference _defaultSpatRef;

        private string _ownerTitle;

        private FieldsViewStyle _viewStyle = FieldsViewStyle.Normal;

        /// <summary>
        /// Every FieldPropertyType value, used to find the properties a field does not expose so
        /// their stale messages can be cleared.
        /// </summary>
        private static readonly IReadOnlyList<FieldPropertyType> _fieldTypePtroperties = Enum.GetValues(typeof(FieldPropertyType)).Cast<FieldPropertyType>().ToList();

        public event EventHandler ShapeFieldChanged;

        public event EventHandler FieldsChanged;

        public string OwnerTitle {
            get { return _ownerTitle; }
            set { SetProperty(ref _ownerTitle, value, "OwnerTitle"); }
        }

        /// <summary>
        /// When false, no geometry field can be inserted, and Geometry is hidden from type choices
        /// unless a field already has it.
        /// </summary>
        internal bool CanUseGeometryField { get; set; }

        public FieldsViewStyle ViewStyle
        {
            get { return _viewStyle; }
            set
            {
                // Refreshing the view is skipped when the style did not actually change.
                if (!SetProperty(ref _viewStyle, value, "ViewStyle"))
                    return;

                Fields.Refresh();
            }
        }

        private readonly ObservableCollection<XtFieldDescriptorVM> _fields = new ObservableCollection<XtFieldDescriptorVM>();
        public ObservableCollection<XtFieldDescriptorVM> FieldsCollection
        {
            get { return _fields; }
        }

        /// <summary>
        /// Lightweight wrappers around the source table's fields, shared with every descriptor
        /// through SetSourceFields so each can offer and match a source field.
        /// </summary>
        private List<XtFieldViewModelSimple> _sourceFields = new List<XtFieldViewModelSimple>();

        public ICollectionView Fields { get; }

        private WorkspaceFieldRules _workspaceHelper;
        internal WorkspaceFieldRules WorkspaceHelper
        {
            get { return _workspaceHelper; }
            // Changing the workspace changes domains, supported types, name limits and validation
            // rules, so every dependent step below reruns in this order: domains, a minimum field,
            // notification, type filters, the positional validation results, and finally every
            // field's messages.
            set
            {
                // Assigning the same instance again does nothing, which avoids a full
                // revalidation.
                if (ReferenceEquals(_workspaceHelper, value))
                    return;

                _workspaceHelper = value;
                _domainList.Clear();

                if (_workspaceHelper != null && _workspaceHelper.HasDomains)
                {
                    foreach (var vm in _workspaceHelper.Domains.Select(x => new XtDomainViewModel(x) { IsReadonly = true }))
                        _domainList.Add(vm);
                }

                //Force user create new empty field
                AddFieldIfNotEhough();

                RaiseFieldsChanged();
                UpdateFieldsProperties();
                RefreshFieldProperties();

                UpdateValidation();
                ValidateFields(_fields);
            }
        }

        private string _textFilter = null;
        public string TextFilter
        {
            get { return _textFilter; }
            set
            {
                // Input is trimmed, so "  Abc " and "Abc" count as the same filter; because the
                // comparison ignores case, changing only the case of the filter does not refresh
                // the view.
                value = value == null ? null : value.Trim();

                if (string.Equals(_textFilter, value, StringComparison.OrdinalIgnoreCase))
                    return;

                OnPropertyChanging("TextFilter");
                _textFilter = value;
                OnPropertyChanged("TextFilter");

                Fields.Refresh();
            }
        }

        /// <summary>
        /// Bit flags for the four field-category toggles; All is 15, and clearing one category
        /// removes its bit, for example All minus DateFields gives 13.
        /// </summary>
        [Flags]
        private enum FieldFilterType
        {
            None = 0,
            NumericFields = 1 << 0,
            DateFields = 1 << 1,
            TextFields = 1 << 2,
            OtherFields = 1 << 3,

            All = NumericFields | DateFields | TextFields | OtherFields
        }
        private FieldFilterType _filterType = FieldFilterType.All;

        public bool ShowNumericFields
        {
            get { return _filterType.HasFlag(FieldFilterType.NumericFields); }
            set
            {
                // Each toggle setter returns early when unchanged so no change notification or
                // view refresh fires for a no-op.
                if (ShowNumericFields == value)
                    return;

                ApplyFilter(FieldFilterType.NumericFields, value, "ShowNumericFields");
            }
        }

        public bool ShowDateFields
        {
            get { return _filterType.HasFlag(FieldFilterType.DateFields); }
            set
            {
                if (ShowDateFields == value)
                    return;

                ApplyFilter(FieldFilterType.DateFields, value, "ShowDateFields");
            }
        }

        public bool ShowTextFields
        {
            get { return _filterType.HasFlag(FieldFilterType.TextFields); }
            set
            {
                if (ShowTextFields == value)
                    return;

                ApplyFilter(FieldFilterType.TextFields, value, "ShowTextFields");
            }
        }

        public bool ShowOtherFields
        {
            get { return _filterType.HasFlag(FieldFilterType.OtherFields); }
            set
            {
                if (ShowOtherFields == value)
                    return;

                ApplyFilter(FieldFilterType.OtherFields, value, "ShowOtherFields");
            }
        }

        /// <summary>
        /// Sets or clears one category bit between the changing and changed notifications, then
        /// refreshes the view so the new mask takes effect.
        /// </summary>
        private void ApplyFilter(FieldFilterType filter, bool addToFilter, string propertyName)
        {
            this.OnPropertyChanging(propertyName);
            
            if (addToFilter)
                _filterType |= filter;
            else
                _filterType &= ~filter;

            OnPropertyChanged(propertyName);

            this.Fields.Refresh();
        }

        /// <summary>
        /// Filter predicate for field items: the item must be a field descriptor, its type's
        /// category must be enabled, and when a text filter is set it must appear in the name or
        /// the alias, ignoring case. With every category switched off nothing passes.
        /// </summary>
        private bool FilterField(object item)
        {
            if (_filterType == FieldFilterType.None)
                return false;

            if (!(item is XtFieldDescriptorVM))
                return false;

            var field = item as XtFieldDescriptorVM;

            var type = field.Type;
            FieldFilterType filter;
            // Only Int16, Int32, Double and Float count as numeric; OID, GlobalID, Geometry and
            // every other type fall into OtherFields.
            switch (type)
            {
                case XtFieldType.Int16:
                case XtFieldType.Int32:
                case XtFieldType.Double:
                case XtFieldType.Float:
                    filter = FieldFilterType.NumericFields;
                    break;
                case XtFieldType.Date:
                    filter = FieldFilterType.DateFields;
                    break;
                case XtFieldType.String:
                    filter = FieldFilterType.TextFields;
                    break;
                default:
                    filter = FieldFilterType.OtherFields;
                    break;
            }

            if (!_filterType.HasFlag(filter))
                return false;

            if (!(string.IsNullOrEmpty(TextFilter) || field.Name.IndexOf(TextFilter, StringComparison.OrdinalIgnoreCase) >= 0 || field.Alias.IndexOf(TextFilter, StringComparison.OrdinalIgnoreCase) >= 0))
                return false;

            return true;
        }

        /// <summary>
        /// Rebuilds the list from a schema: Clear detaches handlers from the old fields, source
        /// fields are set up before any insert so each new descriptor receives them and exact
        /// source matching can run, and validation and FieldsChanged come last, after the view and
        /// type lists are refreshed. Passing null for both arguments leaves an empty list with no
        /// source fields.
        /// </summary>
        public void Initialize(IXtFields fields, IXtFields sourceFields)
        {
            Clear();
            InitializeSourceFields(sourceFields);
            if (fields != null)
            {
                for (int index = 0; index < fields.Count; index++)
                {
                    var field = fields[index];
                    // Always appends at the current end, so the original field order is kept;
                    // fields rejected by TryInsertField are skipped silently.
                    TryInsertField(_fields.Count, field, true, true); 
                }
            }

            //Force user create new empty field
            AddFieldIfNotEhough();

            Fields.Refresh();
            RefreshAvailableFieldTypes();
            ValidateFields(_fields);
            RaiseFieldsChanged();
        }


        public void Reset()
        {
            Initialize(null, null);
        }

        /// <summary>
        /// Resets the source wrappers and the expression builder together so they always describe
        /// the same source schema; with null input both stay empty.
        /// </summary>
        private void InitializeSourceFields(IXtFields sourceFields)
        {
            SourceFields = sourceFields;
            _sourceFields.Clear();
            _builder = null;
            if (sourceFields == null)
                return;

            _builder = new ExpressionBuilder(sourceFields);

            _sourceFields.AddRange(sourceFields.Select(f => new XtFieldViewModelSimple(f)));
        }

        /// <summary>
        /// Appends after the last field and returns the descriptors actually inserted, which may be
        /// fewer than given, or null when fields is null.
        /// </summary>
        public IReadOnlyList<XtFieldDescriptorVM> AppendFields(IXtField[] fields, bool searchSources, bool searchExactSources)
        {
            return InsertFields(_fields.Count, fields, searchSources, searchExactSources);
        }

        /// <summary>
        /// Inserts consecutively starting at index. The index only advances after a successful
        /// insert, so accepted fields stay contiguous and in input order; for example, inserting
        /// [a, rejected, b] at 2 puts a at 2 and b at 3. Only the inserted descriptors are
        /// validated.
        /// </summary>
        private XtFieldDescriptorVM[] InsertFields(int index, IXtField[] fields, bool searchSources, bool searchExactSources)
        {
            if (fields == null)
                return null;

            var insertedFields = new List<XtFieldDescriptorVM>(fields.Length);
            for (int i = 0; i < fields.Length; i++)
            {
                var field = fields[i];
                if (!TryInsertField(index, field, searchSources, searchExactSources))
                    continue;
                insertedFields.Add(_fields[index++]);
            }
            ValidateFields(insertedFields);

            return insertedFields.ToArray();
        }

        /// <summary>
        /// Returns false without changing anything for a null field, a type the workspace does not
        /// support, or a second OID, Geometry, GlobalID or Raster field.
        /// </summary>
        private bool TryInsertField(int index, IXtField field, bool searchSource, bool searchExactSource)
        {
            if (field == null)
                return false;

            var fieldType = field.Type;

            if (_workspaceHelper != null)
            {
                if (!_workspaceHelper.SupportsFieldType(fieldType))
                    return false;
            }
            if (!CanAddFieldWithType(fieldType))
                return false;

            var descriptor = new XtFieldDescriptorVM(field);
            descriptor.SetSourceFields(_sourceFields);

            // Source matching only happens when requested and when source fields exist.
            if (searchSource && _sourceFields != null && _sourceFields.Count > 0)
            {
                if (searchExactSource)
                {
                    // Exact matching uses the metadata stored on the field: a named source field,
                    // an expression, or neither, plus the stored error value. Otherwise a source
                    // is matched by the field's own name and type.
                    var tuple = FieldMetaInfo.GetMetaInfo(field);

                    var valueSource = tuple.ValueSource;
                    if (valueSource == FieldValueSourceType.Field)
                        descriptor.SourceField = SchemaDefinitionUtils.FindAppropriateSourceField(tuple.SourceFieldName, fieldType, _sourceFields);
                    else if (valueSource == FieldValueSourceType.Expression)
                        descriptor.Expression = tuple.Expression;

                    descriptor.ErrorValueProperty.Value = tuple.ErrorValue;
                }
                else
                    descriptor.SourceField = SchemaDefinitionUtils.FindAppropriateSourceField(field.Name, fieldType, _sourceFields);
            }

            InsertFieldDescriptor(index, descriptor);
            return true;
        }

        /// <summary>
        /// Makes this instance the field's validator and registers the changing and changed
        /// handlers through WeakEventManager, so registrations alone do not keep this instance
        /// reachable from the fields.
        /// </summary>
        private void InitField(XtFieldDescriptorVM fieldDescriptorVM)
        {
            fieldDescriptorVM.Validator = this;
            WeakEventManager<INotifyPropertyChanging, PropertyChangingEventArgs>.AddHandler(fieldDescriptorVM, "Field", HandleFieldChanging);
            WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.AddHandler(fieldDescriptorVM, "Field", HandleFieldChanged);
        }

        /// <summary>
        /// Reverses InitField; it must run for every field leaving the collection so removed fields
        /// stop calling back into this instance.
        /// </summary>
        private void ClearField(XtFieldDescriptorVM fieldDescriptorVM)
        {
            fieldDescriptorVM.Validator = null;
            WeakEventManager<INotifyPropertyChanging, PropertyChangingEventArgs>.RemoveHandler(fieldDescriptorVM, "Field", HandleFieldChanging);
            WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.RemoveHandler(fieldDescriptorVM, "Field", HandleFieldChanged);
        }

        private bool HasOIDField
        {
            get { return _fields.Any(f => f.TypeProperty.Value == XtFieldType.OID); }
        }

        internal bool HasShapeField
        {
            get { return _fields.Any(f => f.TypeProperty.Value == XtFieldType.Geometry); }
        }

        private bool HasRasterField
        {
            get { return _fields.Any(f => f.TypeProperty.Value == XtFieldType.Raster); }
        }

        private bool HasGlobalIDField
        {
            get { return _fields.Any(f => f.TypeProperty.Value == XtFieldType.GlobalID); }
        }

        /// <summary>
        /// OID, Geometry, GlobalID and Raster may each appear at most once; Geometry additionally
        /// requires CanUseGeometryField. Any other type is always accepted here.
        /// </summary>
        private bool CanAddFieldWithType(XtFieldType fieldType)
        {
            switch (fieldType)
            {
                case XtFieldType.OID:
                    if (HasOIDField)
                        return false;
                    break;
                case XtFieldType.Geometry:
                    if (HasShapeField || !CanUseGeometryField)
                        return false;
                    break;
                case XtFieldType.GlobalID:
                    if (HasGlobalIDField)
                        return false;
                    break;
            }

            if (fieldType == XtFieldType.Raster && HasRasterField)
                return false;

            return true;
        }

        /// <summary>
        /// Assigns a final name before the field enters the collection, so the collection-changed
        /// handler and validation see the settled name.
        /// </summary>
        private void InsertFieldDescriptor(int index, XtFieldDescriptorVM field)
        {
            var fieldType = field.TypeProperty.Value;

            switch (fieldType)
            {
                case XtFieldType.OID:
                    // OID and Geometry get fixed names from the workspace rules, with fallbacks
                    // when no workspace is set, instead of going through unique-name guessing.
                    field.NameProperty.Value = WorkspaceHelper?.PrimaryMessage ?? "fid";
                    break;
                case XtFieldType.Geometry:
                    field.NameProperty.Value = WorkspaceHelper?.SecondaryMessage ?? ModifyTableGlobals.DefaultFeatureClassOwner;

                    break;
                default:
                    if (WorkspaceHelper != null)
                    {
                        // The workspace copy lists the existing fields first and the new one last,
                        // so the last validation result belongs to the new field. If that result
                        // is not OK, the workspace's corrected name replaces the guessed one.
                        var workFields = XtAoFactory.Instance.ConstructXtFields();
                        workFields.Add(_fields.Select(x => XtFieldUtils.CreateField(x.Name, x.Type)));

                        field.NameProperty.Value = SchemaDefinitionUtils.TryToGuessNewFieldName(
                            field.NameProperty.Value,
                            _fields.Select(f => f.Name.Trim()), WorkspaceHelper.MaxFieldNameLength);

                        workFields.Add(XtFieldUtils.CreateField(field.NameProperty.Value, fieldType));
                        var validationResult = WorkspaceHelper.Validate(workFields).Last();
                        if (!validationResult.IsOk)
                            field.NameProperty.Value = validationResult.ValidField.Name;
                    }
                    else
                    {
                        // Without workspace rules only uniqueness matters, so the name length is
                        // unlimited.
                        field.NameProperty.Value = SchemaDefinitionUtils.TryToGuessNewFieldName(
                            field.NameProperty.Value,
                            _fields.Select(f => f.Name.Trim()), int.MaxValue);
                    }
                    break;
            }

            RefreshFieldProperties(field);

            // A newly inserted geometry field takes the coordinate system chosen through
            // UpdateSpatialReference, if one was set.
            if (fieldType == XtFieldType.Geometry)
                UpdateSpatialReference(field);

            _fields.Insert(index, field);
        }

        private void RefreshFieldProperties()
        {
            foreach (var field in _fields)
                RefreshFieldProperties(field);
        }

        /// <summary>
        /// Installs the type-choice filter on the field's type list when the view supports
        /// filtering, then lets the field refresh its own property set.
        /// </summary>
        private void RefreshFieldProperties(XtFieldDescriptorVM field)
        {
            var fieldType = field.TypeProperty;
            var types = fieldType.Types;
            if (types.CanFilter)
                types.Filter = GetFieldTypeFilter(fieldType);

            field.RefreshProperties();
        }

        /// <summary>
        /// Builds the predicate for one field's type dropdown. Xml is always hidden, even as the
        /// current type, because that check comes first. The field's current type is always kept,
        /// even if unsupported, so the selection stays visible. Any other type must be supported by
        /// the workspace (all types count as supported without one) and must not be a unique type
        /// already used by a field.
        /// </summary>
        private Predicate<object> GetFieldTypeFilter(XtFieldTypePropertyVM typeProperty)
        {
            return a =>
            {
                var x = a as EnumUIItem<XtFieldType>;
                if (x == null)
                    return true;

                var fieldType = x.RealValue;
                if (fieldType == XtFieldType.Xml)
                    return false;

                var availableFields = WorkspaceHelper?.SupportedFieldTypes;
                var isSupported = availableFields == null || availableFields.Contains(fieldType);

                if (typeProperty.Value == fieldType)
                    return true;

                if (!isSupported)
                    return false;

                if (HasOIDField && fieldType == XtFieldType.OID)
                    return false;
                if (HasShapeField && fieldType == XtFieldType.Geometry || !CanUseGeometryField && fieldType == XtFieldType.Geometry)
                    return false;
                if (HasRasterField && fieldType == XtFieldType.Raster)
                    return false;
                if (HasGlobalIDField && fieldType == XtFieldType.GlobalID)
                    return false;
                return true;
            };
        }

        /// <summary>
        /// ClearField is called by hand before clearing because ObservableCollection.Clear raises a
        /// Reset notification that carries no removed items, so the collection-changed handler
        /// cannot detach them.
        /// </summary>
        public void Clear()
        {
            foreach (var field in _fields)
                ClearField(field);
            _fields.Clear();
        }

        /// <summary>
        /// Remembers the chosen coordinate system for later geometry fields and applies it to the
        /// first current geometry field. When nothing was chosen, that field falls back to its
        /// source field's spatial reference and then to the default reference.
        /// </summary>
        internal void UpdateSpatialReference(IXtSpatialReference coordinateSystem)
        {
            _newCoordinateSystem = coordinateSystem;

            var geometryField = FieldsCollection.FirstOrDefault(f => f.TypeProperty.Value == XtFieldType.Geometry);
            if (geometryField == null)
                return;

            geometryField.CoordinateSystemProperty.Value = _newCoordinateSystem ?? geometryField.SourceField?.GeometryDef?.SpatialReference ?? _defaultSpatRef;
        }

        /// <summary>
        /// Only applies an explicitly chosen coordinate system; a null choice leaves the field's
        /// own value untouched.
        /// </summary>
        private void UpdateSpatialReference(XtFieldDescriptorVM geometryField)
        {
            if (_newCoordinateSystem != null)
                geometryField.CoordinateSystemProperty.Value = _newCoordinateSystem;
        }

        #region IDropTarget Members

        /// <summary>
        /// Every drag over the grid is accepted as a move shown with an insertion marker.
        /// </summary>
        void GongSolutions.Wpf.DragDrop.IDropTarget.DragOver(GongSolutions.Wpf.DragDrop.IDropInfo dropInfo)
        {
            dropInfo.Effects = DragDropEffects.Move | DragDropEffects.Scroll;
            dropInfo.DropTargetAdorner = GongSolutions.Wpf.DragDrop.DropTargetAdorners.Insert;
        }

        void GongSolutions.Wpf.DragDrop.IDropTarget.Drop(GongSolutions.Wpf.DragDrop.IDropInfo dropInfo)
        {
            // Accepts either a collection of dragged items or a single descriptor.
            var data = dropInfo.Data as IEnumerable;
            if (data == null)
            {
                var field = dropInfo.Data as XtFieldDescriptorVM;
                if (field == null)
                    return;

                data = new[] { field };
            }

            var targetItem = dropInfo.TargetItem as XtFieldDescriptorVM;
            if (targetItem == null)
                return;

            var targetIndex = _fields.IndexOf(targetItem);
            if (targetIndex < 0)
                return;

            // Dragged fields are handled from the top of the list down. Each one's current
            // position is looked up again inside the loop, because earlier moves shift positions.
            var orderedFields = data.OfType<XtFieldDescriptorVM>().Select(x => new Tuple<int, XtFieldDescriptorVM>(_fields.IndexOf(x), x)).OrderBy(x => x.Item1).ToArray();

            int orderedFieldsIndex, fieldIndex;
            Tuple<int, XtFieldDescriptorVM> item;
            orderedFieldsIndex = 0;
            fieldIndex = targetIndex;
            while (orderedFieldsIndex < orderedFields.Length)
            {
                item = orderedFields[orderedFieldsIndex];

                // Trace with [A,B,C,D,E], dragging B and C before E (target 4): B at 1 gives
                // fieldIndex 3, so Move(1,3) yields [A,C,D,B,E] and fieldIndex becomes 4; C is now
                // at 1, so fieldIndex is again 3 and Move(1,3) yields [A,D,B,C,E], with both
                // placed before E in their original order.
                var originIndex = _fields.IndexOf(item.Item2);

                if (dropInfo.InsertPosition.HasFlag(GongSolutions.Wpf.DragDrop.RelativeInsertPosition.BeforeTargetItem))
                    fieldIndex = targetIndex > originIndex ? fieldIndex - 1 : fieldIndex;
                else if (dropInfo.InsertPosition.HasFlag(GongSolutions.Wpf.DragDrop.RelativeInsertPosition.AfterTargetItem))
                    fieldIndex = originIndex > targetIndex ? fieldIndex + 1 : fieldIndex;

                // The computed index is clamped to the list bounds before moving, since it can
                // step past either end near the edges.
                var newFieldIndex = fieldIndex;
                if (newFieldIndex < 0)
                    newFieldIndex = 0;
                if (newFieldIndex > _fields.Count - 1)
                    newFieldIndex = _fields.Count - 1;
                if (originIndex != newFieldIndex)
                    _fields.Move(originIndex, newFieldIndex);
                if (dropInfo.InsertPosition.HasFlag(GongSolutions.Wpf.DragDrop.RelativeInsertPosition.BeforeTargetItem))
                    fieldIndex = newFieldIndex + 1;

                else if (dropInfo.InsertPosition.HasFlag(GongSolutions.Wpf.DragDrop.RelativeInsertPosition.AfterTargetItem))
                    fieldIndex = newFieldIndex;

                ++orderedFieldsIndex;
            }
        }

        #endregion


        private ICommand _moveUpCmd;

        public ICommand MoveUpCommand
        {
            get
            {
                // Commands are created once and cached; the command parameter is the grid's
                // selected items as an IList.
                return _moveUpCmd ?? (_moveUpCmd = new RelayCommand(
                    x => MoveUpImpl((IList)x),
                    x => CanMoveTo((IList)x, 0)));
            }
        }

        private ICommand _moveDownCmd;
        public ICommand MoveDownCommand
        {
            get
            {
                return _moveDownCmd ?? (_moveDownCmd = new RelayCommand(
                    x => MoveDownImpl((IList)x),
                    x => CanMoveTo((IList)x, _fields.Count - 1)));
            }
        }

        /// <summary>
        /// A move is allowed only if there are at least two fields, at least one selected
        /// descriptor, and no selected field already sits at the boundary index; this is what keeps
        /// MoveUpImpl and MoveDownImpl inside the list.
        /// </summary>
        private bool CanMoveTo(IList fields, int index)
        {
            if (fields == null)
                return false;

            var count = _fields.Count;
            if (!(count > 1))
                return false;

            var selectedFields = fields.OfType<XtFieldDescriptorVM>().ToList();
            if (!(selectedFields.Count > 0))
                return false;

            foreach (var field in selectedFields)
            {
                if (_fields.IndexOf(field) == index)
                    return false;
            }
            return true;
        }

        private void MoveUpImpl(IList fields)
        {
            if (!CanMoveTo(fields, 0))
                return;

            // Ascending order means the topmost field moves first, so a selected block moves up as
            // a unit; for selected indices 2 and 3 the moves are (2,1) then (3,2).
            foreach (var i in fields.OfType<XtFieldDescriptorVM>().Select(f => _fields.IndexOf(f)).OrderBy(i => i).ToList())
            {
                _fields.Move(i, i - 1);
            }
        }

        private void MoveDownImpl(IList fields)
        {
            if (!CanMoveTo(fields, _fields.Count - 1))
                return;

            // Descending order mirrors MoveUpImpl so each field moves into a slot already vacated,
            // rather than swapping with another selected field.
            foreach (var i in fields.OfType<XtFieldDescriptorVM>().Select(f => _fields.IndexOf(f)).OrderByDescending(i => i).ToList())
            {
                _fields.Move(i, i + 1);
            }
        }

        public void RefreshAvailableFieldTypes()
        {
            foreach (var field in _fields)
                field.TypeProperty.Types.Refresh();
        }

        /// <summary>
        /// Returns false with a null set when there are no workspace rules or the rules give
        /// nothing for that type.
        /// </summary>
        public bool GetSupportedFieldPropertyTypes(XtFieldType fieldType, out IEnumerable<FieldPropertyType> supportedFieldPropertyTypes)
        {
            supportedFieldPropertyTypes = WorkspaceHelper?.GetFieldPropertyTypes(fieldType);
            return supportedFieldPropertyTypes != null;
        }

        /// <summary>
        /// A null MaxFieldCount means no limit; with a limit of 3 and 3 fields already present,
        /// this returns false.
        /// </summary>
        public bool CanAddNewField()
        {
            if (WorkspaceHelper == null || WorkspaceHelper.MaxFieldCount == null)
                return true;

            return WorkspaceHelper.MaxFieldCount.Value > _fields.Count;
        }

        /// <summary>
        /// Picks a field to clone for a new field: the field itself, or the last descriptor of a
        /// selection. Null is returned when the candidate has a type FieldTypeUtils treats as
        /// unique, so a fresh default field is created instead.
        /// </summary>
        public XtFieldDescriptorVM GetFieldTemplate(object obj)
        {
            var field = obj as XtFieldDescriptorVM;
            if (field != null && !FieldTypeUtils.IsFieldUnique(field.TypeProperty.Value))
                return field;

            var fields = obj as IList;
            if (fields == null)
                return null;

            var lastField = fields.OfType<XtFieldDescriptorVM>().LastOrDefault();
            if (lastField == null)
                return null;

            if (!FieldTypeUtils.IsFieldUnique(lastField.TypeProperty.Value))
                return lastField;

            return null;
        }

        public XtFieldDescriptorVM AddNewField(XtFieldDescriptorVM fieldTemplate = null)
        {
            if (!CanAddNewField())
                return null;

            var index = -1;
            IXtField field = null;
            if (fieldTemplate != null)
            {
                // The copy is placed right after the template; a template not found in the list
                // gives -1 and falls back to appending.
                index = _fields.IndexOf(fieldTemplate);
                // Serialising the template to XML and reading it back yields an independent copy
                // of the field definition.
                var dataset = new DatasetDescriptor { Fields = new[] { fieldTemplate.CreateField() } };
                field = XmlSerializationExtensions.FromXml<DatasetDescriptor>(XmlSerializationExtensions.ToXml(dataset)).Fields.FirstOrDefault();
                field.ModelName = field.Name;
            }
            else
                field = XtAoFactory.Instance.ConstructXtField(DefaultFieldName, DefaultFieldType);

            if (field == null)
                return null;

            var descriptor = new XtFieldDescriptorVM(field);
            descriptor.SetSourceFields(_sourceFields);
            var fieldIndex = index >= 0 ? index + 1 : _fields.Count;
            InsertFieldDescriptor(fieldIndex, descriptor);

            // A new field is validated directly, and the errors-changed notification is raised so
            // the view re-reads its state.
            ValidateField(descriptor);

            OnErrorsChanged(string.Empty);

            return descriptor;
        }

        private readonly string DefaultFieldName = WorkspaceFieldRules.UniqueFieldName;
        private readonly XtFieldType DefaultFieldType = XtFieldType.String;

        public bool CanCopy(object obj)
        {
            var fields = obj as IList;
            return fields != null && fields.Count > 0;
        }

        /// <summary>
        /// Copies the selected descriptors as field definitions; any failure is logged rather than
        /// thrown back to the command.
        /// </summary>
        public void Copy(object obj)
        {
            if (!CanCopy(obj))
                return;

            var fields = obj as IList;
            if (fields != null)
            {
                try
                {
                    var data = fields.OfType<XtFieldDescriptorVM>().Select(x => x.CreateField()).ToList();
                    CopyToClipboard(data);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, ModifyTableResources.XtFieldDefinition_CopyCommand_Error);
                }
            }
        }

        public bool CanCut(object obj)
        {
            var fields = obj as IList;
            return fields != null && fields.Count > 0;
        }

        /// <summary>
        /// Cut copies every selected field but removes only removable ones. The flag stops the
        /// collection-changed handler from revalidating and notifying once per removal, so this
        /// runs once afterwards. FieldsChanged fires here even when nothing was removed.
        /// </summary>
        public void Cut(object obj)
        {
            if (!CanCut(obj))
                return;

            var fields = obj as IList;
            if (fields == null)
                return;

            var selectedItems = fields.OfType<XtFieldDescriptorVM>().ToList();
            var xtFields = selectedItems.Select(x => x.CreateField()).ToList();

            var deleted = new List<XtFieldDescriptorVM>();
            try
            {
                CopyToClipboard(xtFields);
                _internalDeletingInProgress = true;

                foreach (var item in selectedItems.Where(f => f.Removable))
                {
                    if (_fields.Remove(item))
                        deleted.Add(item);
                }
                if (deleted.Count > 0)
                {
                    OnDelete();
                }
                RaiseFieldsChanged();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, Toolset.ToolsetResources.XtWorkspace_FieldsCut_Failed);
            }
            finally
            {
                // Reset in finally so a failed cut cannot leave the handler permanently
                // suppressed.
                _internalDeletingInProgress = false;
            }
        }

        /// <summary>
        /// Clipboard access can throw when the clipboard is busy; that is logged and treated as
        /// nothing to paste.
        /// </summary>
        public bool CanPaste(object obj)
        {
            try
            {
                return Clipboard.ContainsData(ClipboardFieldsFormatName);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, ModifyTableResources.XtFieldDefinition_CanPasteException);
                return false;
            }
        }

        public XtFieldDescriptorVM[] Paste(object obj)
        {
            if (!CanPaste(obj))
                return null;

            try
            {
                var fields = LoadFromClipboard();

                var field = (obj as IList)?.OfType<XtFieldDescriptorVM>().LastOrDefault();

                var count = _fields.Count;
                // Pasted fields go after the last selected field, or at the end when nothing is
                // selected. A selected item missing from the list gives index -1, so insertion
                // starts at the top.
                var targetIndex = field != null ? Math.Min(_fields.IndexOf(field) + 1, count) : count;

                // Pasted fields go through the same checks as other inserts, so duplicate unique
                // types or unsupported types are dropped, and source fields are matched from the
                // stored metadata.
                return InsertFields(targetIndex, fields, true, true);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, ModifyTableResources.XtFieldDefinition_PasteFailed);
            }
            return null;
        }

        /// <summary>
        /// The custom clipboard format name embeds the running application version, so only data
        /// written under the same format name is recognised by CanPaste and LoadFromClipboard.
        /// </summary>
        private readonly string ClipboardFieldsFormatName = $"<xt:XtFields file-version=\"{AppVersionProvider.CurrentVersion}\">";

        /// <summary>
        /// The data object is placed with copy set to false, so the fields are available on the
        /// clipboard only while this application is running.
        /// </summary>
        private void CopyToClipboard(IEnumerable<IXtField> fields)
        {
            Clipboard.Clear();

            var format = DataFormats.GetDataFormat(ClipboardFieldsFormatName);
            var descriptor = new DatasetDescriptor { Fields = fields.ToArray() };
            var src = XmlSerializationExtensions.ToXml(descriptor);

            var data = new DataObject();
            data.SetData(format.Name, src, false);
            Clipboard.SetDataObject(data, false);
        }

        /// <summary>
        /// Returns null for missing or blank clipboard text; InsertFields then returns null as
        /// well.
        /// </summary>
        private IXtField[] LoadFromClipboard()
        {
            var data = Clipboard.GetData(ClipboardFieldsFormatName) as string;
            if (string.IsNullOrWhiteSpace(data))
                return null;

            return XmlSerializationExtensions.FromXml<DatasetDescriptor>(data).Fields;
        }

        /// <summary>
        /// Any existing file at the path is deleted and then rewritten with the serialised field
        /// set.
        /// </summary>
        internal void SaveToFile(string path, IEnumerable<IXtField> fields)
        {
            if (File.Exists(path))
                File.Delete(path);

            var data = new DatasetDescriptor { Fields = fields.ToArray() };
            var xml = XmlSerializationExtensions.ToXml(data);
            File.WriteAllText(path, xml);
        }

        internal IXtField[] LoadFromFile(string path)
        {
            var data = File.ReadAllText(path);
            if (string.IsNullOrWhiteSpace(data))
                return null;

            return XmlSerializationExtensions.FromXml<DatasetDescriptor>(data).Fields;
        }


        /// <summary>
        /// A single field must be removable; a list qualifies when at least one of its descriptors
        /// is removable.
        /// </summary>
        public bool CanDelete(object obj)
        {
            switch (obj)
            {
                case XtFieldDescriptorVM field:
                    return field.Removable;
                case IList fields:
                    return fields.OfType<XtFieldDescriptorVM>().Any(x => x.Removable);
                default:
                    return false;
            }
        }

        public void Delete(object obj)
        {
            if (!CanDelete(obj))
                return;

            var deleted = new List<XtFieldDescriptorVM>();
            try
            {
                // As in Cut, the flag defers per-item handling so OnDelete and FieldsChanged run
                // once, and only if something was actually removed.
                _internalDeletingInProgress = true;

                switch (obj)
                {
                    case XtFieldDescriptorVM field:
                        {
                            if (!field.Removable)
                                break;
                            if (_fields.Remove(field))
                                deleted.Add(field);
                            break;
                        }
                    case IList fields:
                        {
                            var toDelete = fields.OfType<XtFieldDescriptorVM>().Where(f => f.Removable).ToArray();
                            for (int i = 0; i < toDelete.Length; i++)
                            {
                                var field = toDelete[i];
                                if (_fields.Remove(field))
                                    deleted.Add(field);
                            }
                            break;
                        }
                }

                if (deleted.Count > 0)
                {
                    OnDelete();
                    RaiseFieldsChanged();
                }
            }
            finally
            {
                _internalDeletingInProgress = false;
            }
        }

        /// <summary>
        /// UpdateValidation runs first so the position-indexed validation results match the new
        /// field list before anything revalidates names. Only Add and Remove are handled here.
        /// </summary>
        private void FieldsCollectionChangedHandler(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateValidation();

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                {
                    XtFieldType addedFieldType;
                    foreach (XtFieldDescriptorVM fieldDescriptorVM in e.NewItems)
                    {
                        // New fields are wired to this instance and given their type filter.
                        // Adding a geometry or raster field also refreshes other fields' type
                        // lists, since that unique type is now taken.
                        InitField(fieldDescriptorVM);

                        RefreshFieldProperties(fieldDescriptorVM);

                        addedFieldType = fieldDescriptorVM.Type;

                        switch (addedFieldType)
                        {
                            case XtFieldType.Geometry:
                                OnAddShapeField(fieldDescriptorVM);
                                break;
                            case XtFieldType.Raster:
                                OnAddRasterField(fieldDescriptorVM);
                                break;
                        }
                    }

                    break;
                }

                case NotifyCollectionChangedAction.Remove:
                {
                    XtFieldType fieldType;
                    foreach (XtFieldDescriptorVM fieldDescriptorVM in e.OldItems)
                    {
                        // Removed fields are detached, and removing a geometry or raster field
                        // makes that type available again in the other fields' lists.
                        ClearField(fieldDescriptorVM);

                        fieldType = fieldDescriptorVM.Type;

                        switch (fieldType)
                        {
                            case XtFieldType.Geometry:
                                OnRemoveShapeField();
                                break;
                            case XtFieldType.Raster:
                                OnRemoveRasterField();
                                break;
                        }
                    }

                    // External removals are finalised here; Cut and Delete set the flag and
                    // finalise once themselves.
                    if (!_internalDeletingInProgress)
                    {
                        OnDelete();

                        RaiseFieldsChanged();
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Only fields that already have errors are revalidated, since a removal can resolve a
        /// duplicate name but cannot create a new error. For example, deleting one of two fields
        /// named "code" clears the duplicate error on the other.
        /// </summary>
        private void OnDelete()
        {
            ValidateFields(_fields.Where(f => f.HasErrors));

            RefreshFieldProperties();
        }

        private void HandleFieldChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var field = sender as XtFieldDescriptorVM;

            if (field == null)
                return;

            var propertyName = e.PropertyName;

            // A type change unlocks the name, applies type-specific defaults, then validates the
            // whole field because the set of applicable properties may have changed.
            if (propertyName == "Type")
            {
                field.NameProperty.IsEditable = true;

                var fieldType = field.Type;
                switch (fieldType)
                {
                    case XtFieldType.Geometry:
                        // A field switched to Geometry gets the fixed geometry name and the chosen
                        // coordinate system, or the default reference when none was chosen.
                        field.NameProperty.Value = ModifyTableGlobals.DefaultFeatureClassOwner;

                        var spRef = _newCoordinateSystem;
                        if (spRef == null)
                            spRef = _defaultSpatRef;
                        field.CoordinateSystemProperty.Value = spRef;

                        OnAddShapeField(field);
                        break;
                    case XtFieldType.Raster:
                        OnAddRasterField(field);
                        break;
                    default:
                        field.TypeProperty.Types.Refresh();
                        break;
                }

                // OID and GlobalID values are generated, so any source field or expression mapping
                // is dropped.
                if (fieldType == XtFieldType.OID || fieldType == XtFieldType.GlobalID)
                    field.ValueSource = FieldValueSourceType.None;

                ValidateField(field);
            }


            // Domains are filtered by the context field's type, so a change to that field can
            // change which domains are shown.
            if (ReferenceEquals(field, ContextField))
            {
                _domainCollectionView?.Refresh();
            }

            if (propertyName == "SourceField")
            {
                ValidateFieldSourceField(field);
            }
            else if (propertyName == "Expression")
            {
                ValidateFieldExpression(field);
            }
            else if (propertyName == "ValueSource")
            {
                ValidateFieldSourceField(field);
                ValidateFieldExpression(field);
                ValidateFieldNullable(field);
            }

            // A name change makes the stored workspace validation results stale, so they are
            // rebuilt before later name checks read them.
            if (propertyName == "Name")
                UpdateValidation();

            if (_serviceProperties.Contains(propertyName))
                return;

            RaiseFieldsChanged();
        }

        /// <summary>
        /// Errors-changed is raised once after the whole batch.
        /// </summary>
        private void ValidateFields(IEnumerable<XtFieldDescriptorVM> fields)
        {
            foreach (var field in fields)
                ValidateField(field);
            RaiseErrorsChanged();
        }

        /// <summary>
        /// Validates only what currently applies to the field: its name, the properties it exposes,
        /// and the source field or expression depending on its value source. Messages for every
        /// other property are cleared first, so switching from Expression to Field removes stale
        /// expression errors unless Expression is also among the field's exposed properties.
        /// </summary>
        private void ValidateField(XtFieldDescriptorVM field)
        {
            var validBindingProperties = new List<FieldPropertyType>();

            validBindingProperties.Add(FieldPropertyType.Name);

            validBindingProperties.AddRange(field.Properties.Cast<XtFieldPropertyVM>().Select(p => p.PropertyType));

            if (field.ValueSource == FieldValueSourceType.Field)
            {
                validBindingProperties.Add(FieldPropertyType.SourceField);
            }
            else if (field.ValueSource == FieldValueSourceType.Expression)
            {
                validBindingProperties.Add(FieldPropertyType.Expression);
            }

            var invalidBindingProperties = _fieldTypePtroperties.Except(validBindingProperties);

            foreach (var invalidBindingProperty in invalidBindingProperties)
            {
                ClearFieldMessages(field, invalidBindingProperty);
            }

            foreach (var validBindingProperty in validBindingProperties)
            {
                ValidateFieldProperty(field, validBindingProperty);
            }
        }

        /// <summary>
        /// Public entry used by each field's properties. A name change also rechecks every other
        /// name currently in error, since renaming one of two duplicates resolves both.
        /// </summary>
        public void ValidateFieldProperty(XtFieldDescriptorVM field, FieldPropertyType propertyType)
        {
            switch (propertyType)
            {
                case FieldPropertyType.Name:
                    ValidateFieldName(field);
                    break;
                case FieldPropertyType.SourceField:
                    ValidateFieldSourceField(field);
                    break;
                case FieldPropertyType.Type:
                    ValidateFieldType(field);
                    break;
                case FieldPropertyType.Precision:
                    ValidateFieldPrecision(field);
                    break;
                case FieldPropertyType.Length:
                    ValidateFieldLength(field);
                    break;
                case FieldPropertyType.Nullable:
                    ValidateFieldNullable(field);
                    break;
                case FieldPropertyType.Expression:
                    ValidateFieldExpression(field);
                    break;
            }

            if (propertyType == FieldPropertyType.Name)
                ValidateFieldNames();

            RaiseErrorsChanged();
        }


        /// <summary>
        /// Builds a name-and-type copy of the current fields and stores the workspace's results in
        /// field order. The result stays null when there is no workspace, and ValidateFieldName
        /// reads it only when a workspace is set.
        /// </summary>
        private void UpdateValidation()
        {
            var fields = XtAoFactory.Instance.ConstructXtFields();
            fields.Add(_fields.Select(f => XtFieldUtils.CreateField(f.Name, f.Type)));
            _validationResults = WorkspaceHelper?.Validate(fields).ToList();
        }

        private IList<XtFieldValidationResult> _validationResults;

        private void ValidateFieldNames()
        {
            foreach (var field in _fields.Where(f => f.NameProperty.HasErrors))
            {
                ValidateFieldName(field);
            }
        }

        /// <summary>
        /// Checks run in priority order and only the first error found is kept: empty, duplicated
        /// ignoring case, a reserved owner name used by the wrong field type, then workspace
        /// limits, reserved words and finally the workspace's positional result.
        /// </summary>
        private void ValidateFieldName(XtFieldDescriptorVM field)
        {
            var propertyType = FieldPropertyType.Name;

            var fieldNameProperty = field.NameProperty;
            var fieldName = fieldNameProperty.Value;

            string validationError = null;

            if (string.IsNullOrEmpty(fieldName))
                validationError = ModifyTableResources.XtFieldDefinition_NameIsEmpty;
            else if (_fields.Count(a => string.Compare(fieldName, a.Name, StringComparison.InvariantCultureIgnoreCase) == 0) > 1)
                validationError = ModifyTableResources.XtFieldDefinition_NameIsDuplicated;
            else if (string.Compare(fieldName, ModifyTableGlobals.DefaultTableOwner, StringComparison.InvariantCultureIgnoreCase) == 0 && field.Type != XtFieldType.OID)
                validationError = ModifyTableResources.XtFieldDefinition_NameIsReserved;
            else if (string.Compare(fieldName, ModifyTableGlobals.DefaultFeatureClassOwner, StringComparison.InvariantCultureIgnoreCase) == 0 && field.Type != XtFieldType.Geometry)
                validationError = ModifyTableResources.XtFieldDefinition_NameIsReserved;
            else if (WorkspaceHelper != null)
            {
                var maxLength = WorkspaceHelper.MaxFieldNameLength;
                if (fieldName.Length > maxLength)
                    validationError = ModifyTableResources.XtFieldDefinition_NameIsTooLong;
                else
                {
                    var fieldType = field.Type;
                    if (fieldType != XtFieldType.OID && fieldType != XtFieldType.Geometry && WorkspaceHelper.IsReservedFieldName(fieldNameProperty.Value))
                        validationError = ModifyTableResources.XtFieldDefinition_NameIsReserved;
                    else
                    {
                        var fieldIndex = _fields.IndexOf(field);
                        if (fieldIndex >= 0)
                        {
                            // The result is looked up by the field's position, which matches only
                            // because UpdateValidation runs on every collection change and rename.
                            var validationResult = _validationResults[fieldIndex];
                            if (validationResult != null)
                            {
                                switch (validationResult.Error)
                                {
                                    case XtFieldValidationErrorType.ReservedName:
                                        validationError = ModifyTableResources.XtFieldDefinition_NameIsSQLReserved;
                                        break;
                                    case XtFieldValidationErrorType.TooLong:
                                        validationError = ModifyTableResources.XtFieldDefinition_NameIsTooLong;
                                        break;
                                    case XtFieldValidationErrorType.Duplicated:
                                        // OID and geometry names are fixed, so a workspace
                                        // duplicate report is ignored for them.
                                        if (fieldType == XtFieldType.OID || fieldType == XtFieldType.Geometry)
                                            break;
                                        // When the name is not actually duplicated in this list, a
                                        // workspace duplicate report together with a corrected
                                        // name of a different length is shown as a too-long name
                                        // instead.
                                        if (_fields.Count(a => string.Compare(fieldName, a.Name, StringComparison.InvariantCultureIgnoreCase) == 0) <= 1)
                                        {
                                            if (validationResult.OriginalField.Name.Length != validationResult.ValidField.Name.Length)
                                                validationError = ModifyTableResources.XtFieldDefinition_NameIsTooLong;
                                            break;
                                        }
                                        validationError = ModifyTableResources.XtFieldDefinition_NameIsDuplicated;
                                        break;
                                    case XtFieldValidationErrorType.InvalidCharacters:
                                        validationError = ModifyTableResources.XtFieldDefinition_InvalidCharacters;
                                        break;
                                }
                            }
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(validationError))
                SetFieldErrors(field, propertyType, validationError);
            else
                ClearFieldMessages(field, propertyType);
        }

        /// <summary>
        /// Reports an error only when the field takes values from a source field and that field's
        /// type is not compatible with the target type.
        /// </summary>
        private void ValidateFieldSourceField(XtFieldDescriptorVM field)
        {
            var propertyType = FieldPropertyType.SourceField;

            ClearFieldMessages(field, propertyType);

            var sourceField = field.SourceField;
            if (!(field.ValueSource == FieldValueSourceType.Field) || sourceField == null)
                return;

            var fieldTypeProperty = field.TypeProperty;
            if (!FieldTypeUtils.IsCompatibleWith(sourceField.Type, fieldTypeProperty.Value))
                SetFieldErrors(field, FieldPropertyType.SourceField, ModifyTableResources.XtFieldDefinition_IncompatibleSource);
        }

        private void ValidateFieldType(XtFieldDescriptorVM field)
        {
            var propertyType = FieldPropertyType.Type;

            ClearFieldMessages(field, propertyType);

            var fieldTypeProperty = field.TypeProperty;
            var fieldType = fieldTypeProperty.Value;
            // An unsupported type takes priority; otherwise a unique type already used by another
            // field is reported.
            if (WorkspaceHelper != null && !WorkspaceHelper.SupportsFieldType(fieldType))
                SetFieldErrors(field, FieldPropertyType.Type, SoldeVik.IxdaVan.Tools.Properties.Resources.LocalizedText3511);
            else if (FieldTypeUtils.IsFieldUnique(fieldType) && Fields.SourceCollection.OfType<XtFieldDescriptorVM>().Any(a => a != field && a.Type == fieldType))
                SetFieldErrors(field, FieldPropertyType.Type, ModifyTableResources.XtFieldDefinition_TooManyFildsWithType);
        }

        /// <summary>
        /// Only negative precision is rejected; there is no upper bound here. The same holds for
        /// length below.
        /// </summary>
        private void ValidateFieldPrecision(XtFieldDescriptorVM field)
        {
            var propertyType = FieldPropertyType.Precision;
            var value = field.PrecisionProperty.Value;

            ClearFieldMessages(field, propertyType);

            string validationError = null;

            if (value < 0)
                validationError = ModifyTableResources.XtFieldDefinition_PrecisionIsOutOfRange;

            if (!string.IsNullOrEmpty(validationError))
                SetFieldErrors(field, FieldPropertyType.Precision, validationError);
        }

        private void ValidateFieldLength(XtFieldDescriptorVM field)
        {
            var propertyType = FieldPropertyType.Length;

            var value = field.LengthProperty.Value;
            ClearFieldMessages(field, propertyType);

            string validationError = null;

            if (value < 0)
                validationError = ModifyTableResources.XtFieldDefinition_LengthIsOutOfRange;

            if (!string.IsNullOrEmpty(validationError))
                SetFieldErrors(field, FieldPropertyType.Length, validationError);
        }

        /// <summary>
        /// Applies only to non-nullable Blob fields. With no value source, an error is set when the
        /// tool's data source is non-empty and reports more than zero objects, since those objects
        /// would get no value. With a nullable source field, a warning is set instead.
        /// </summary>
        private void ValidateFieldNullable(XtFieldDescriptorVM field)
        {
            var nullable = field.NullableProperty.Value;

            ClearFieldMessages(field, FieldPropertyType.Nullable);

            if (nullable)
                return;

            if (field.TypeProperty.Value != XtFieldType.Blob)
                return;

            var valueSource = field.ValueSource;
            if (valueSource == FieldValueSourceType.None)
            {
                // Outside the modify-table tool the data source cannot be inspected, so no message
                // is set.
                if (!(_toolVM is XtModifyTableViewModel tool))
                    return;

                var datasource = (IXtDataSourceParameter)tool.Parameters[ModifyTableControlVM.DATA_SOURCE];
                if (!datasource.IsEmpty && datasource.TotalObjectsCount > 0)
                {
                    SetFieldErrors(field, FieldPropertyType.Nullable, ModifyTableResources.XtFieldDefinition_NewNullableBLOB);
                }
                return;
            }

            if (valueSource != FieldValueSourceType.Field)
                return;

            var sourceField = field.SourceField;
            if (sourceField != null)
            {
                if (sourceField.IsNullable)
                    SetFieldWarnings(field, FieldPropertyType.Nullable, ModifyTableResources.XtFieldDefinition_Nullable);
            }
        }

        /// <summary>
        /// Skipped when there are no source fields, when the value source is not Expression, or
        /// when no expression is set. Otherwise the text, code block, script type and target type
        /// go to the builder along with the tool's table view parameter.
        /// </summary>
        private void ValidateFieldExpression(XtFieldDescriptorVM field)
        {
            var propertyType = FieldPropertyType.Expression;

            ClearFieldMessages(field, propertyType);

            if (_builder == null)
                return;
            var valueSource = field.ValueSource;
            if (!(valueSource == FieldValueSourceType.Expression) || field.Expression == null)
                return;

            var tableViewParameter = _toolVM.Parameters[ModifyTableControlVM.VIEW_PARAMETER] as XtTableViewParameter;

            var expression = field.Expression;

            string error;
            if (!_builder.Validate(tableViewParameter, (expression != null) ? expression.Text : null, (expression != null) ? expression.CodeBlock : null, (expression != null) ? new ScriptType?(expression.ScriptType) : (ScriptType?)null, field.Type, out error))
                SetFieldErrors(field, FieldPropertyType.Expression, error);
        }


        /// <summary>
        /// Each message is prefixed with the field name, for example "code: &lt;message&gt;".
        /// </summary>
        internal IEnumerable<string> GetErrors()
        {
            return _fields.SelectMany(f => f.GetErrors().Select(x => $"{f.NameProperty.Value}: {x}"));
        }

        internal IXtFields SourceFields { get; private set; }
        /// <summary>
        /// Deferred: each enumeration asks every descriptor for a new field, so the result reflects
        /// the list at the time it is enumerated.
        /// </summary>
        internal IEnumerable<IXtField> GetXtFields()
        {
            foreach (var f in _fields)
                yield return f.CreateField();
        }

        public XtFieldDescriptorVM ContextField
        {
            get { return _contextField; }
            set
            {
                // A reference change refreshes the domain view, because its filter depends on the
                // context field's type.
                if (!ReferenceEquals(_contextField, value))
                {
                    OnPropertyChanging(nameof(ContextField));
                    _contextField = value;
                    OnPropertyChanged(nameof(ContextField));

                    _domainCollectionView?.Refresh();
                }
            }
        }

        /// <summary>
        /// Created on first access over the domain list, sorted by name, grouped by description,
        /// and filtered by the context field's type where the view supports it.
        /// </summary>
        public ICollectionView DomainCollectionView
        {
            get
            {
                if (_domainCollectionView == null)
                {
                    _domainCollectionView = CollectionViewSource.GetDefaultView(this._domainList);
                    if (_domainCollectionView.CanSort)
                        _domainCollectionView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                    if (_domainCollectionView.CanGroup)
                        _domainCollectionView.GroupDescriptions.Add(new PropertyGroupDescription("Description"));
                    if (_domainCollectionView.CanFilter)
                        _domainCollectionView.Filter = FilterDomainCollectionView;
                }
                return _domainCollectionView;
            }
        }

        private bool FilterDomainCollectionView(object obj)
        {
            var domain = obj as XtDomainViewModel;

            var fieldType = domain?.FieldType;
            var contextFieldType = ContextField?.Type;
            return fieldType == contextFieldType;
        }

        /// <summary>
        /// Adds an OID field and, when geometry is allowed, a point geometry field with the chosen
        /// or default coordinate system. Either is rejected silently if that type already exists,
        /// and no source matching is done.
        /// </summary>
        public void AddDefaultFields()
        {
            var list = new List<IXtField>();

            IXtField field;

            field = XtAoFactory.Instance.ConstructXtField("fid", XtFieldType.OID);
            list.Add(field);

            if (CanUseGeometryField)
            {
                field = XtAoFactory.Instance.ConstructXtGeometryField(XtGeometryType.Point, _newCoordinateSystem ?? _defaultSpatRef, false, false);
                field.Alias = ModifyTableGlobals.DefaultFeatureClassOwner;
                field.Name = ModifyTableGlobals.DefaultFeatureClassOwner;

                list.Add(field);
            }

            foreach (var f in list)
                TryInsertField(_fields.Count, f, false, false);

            RaiseFieldsChanged();
        }

        /// <summary>
        /// Does nothing without workspace rules or with an empty list. Otherwise, if the workspace
        /// reports that the current fields cannot form a dataset, one default field is added.
        /// </summary>
        private void AddFieldIfNotEhough()
        {
            if (_workspaceHelper == null || !_fields.Any())
                return;

            var fields = XtAoFactory.Instance.ConstructXtFields();
            fields.Add(GetXtFields());

            if (_workspaceHelper.CanCreateDataset(fields))
                return;

            AddNewField(null);
        }

        /// <summary>
        /// Runs before a Type change, while the old type is still set, so removing a geometry or
        /// raster type frees it in the other fields' type lists before the new type is applied.
        /// </summary>
        private void HandleFieldChanging(object sender, System.ComponentModel.PropertyChangingEventArgs e)
        {
            var field = sender as XtFieldDescriptorVM;
            if (field == null)
                return;

            var propertyName = e.PropertyName;

            var isTypePropertyChanging = propertyName == "Type";
            if (!isTypePropertyChanging)
                return;

            var fieldType = field.Type;

            if (fieldType == XtFieldType.Geometry)
                OnRemoveShapeField();
            else if (fieldType == XtFieldType.Raster)
                OnRemoveRasterField();
        }

        private void UpdateFieldsProperties()
        {
            foreach (var field in _fields)
                RefreshFieldProperties(field);
        }

        /// <summary>
        /// Refreshes the type dropdowns of every field not of the given type, so a unique type
        /// appears or disappears as it is freed or taken.
        /// </summary>
        private void RefreshFieldsProperties(XtFieldType fieldType)
        {
            foreach (var field in _fields.Where(a => a.Type != fieldType))
            {
                var types = field.TypeProperty.Types;
                types.Refresh();
            }
        }

        private void OnAddShapeField(XtFieldDescriptorVM shapeFieldVM)
        {
            // The geometry field's name is locked; HandleFieldChanged unlocks it again when the
            // type changes.
            shapeFieldVM.NameProperty.IsEditable = false;
            RefreshFieldsProperties(XtFieldType.Geometry);
            RaiseShapeFieldChanged();
        }

        private void OnRemoveShapeField()
        {
            RefreshFieldsProperties(XtFieldType.Geometry);
            RaiseShapeFieldChanged();
        }

        private void OnAddRasterField(XtFieldDescriptorVM shapeFieldVM)
        {
            RefreshFieldsProperties(XtFieldType.Raster);
        }

        private void OnRemoveRasterField()
        {
            RefreshFieldsProperties(XtFieldType.Raster);
        }

        private void RaiseShapeFieldChanged()
        {
            ShapeFieldChanged?.Invoke(this, EventArgs.Empty);
        }

        #region INotifyDataErrorInfo Members

        /// <summary>
        /// True when the base reports errors or any field has errors.
        /// </summary>
        public override bool HasErrors
        {
            get
            {
                return base.HasErrors || _fields.Any(f => f.HasErrors);
            }
        }

        /// <summary>
        /// All field errors, one per line, each prefixed with the field's name; Warning does the
        /// same for warnings.
        /// </summary>
        public override string Error
        {
            get { return string.Join(Environment.NewLine, _fields.SelectMany(f => f.GetErrors().Select(x => $"{f.Name}: {x}"))); }
        }

        public override string Warning
        {
            get { return string.Join(Environment.NewLine, _fields.SelectMany(f => f.GetWarnings().Select(x => $"{f.Name}: {x}"))); }
        }

        private void SetFieldErrors(XtFieldDescriptorVM field, FieldPropertyType propertyType, params string[] messages)
        {
            field.SetErrors(propertyType, messages);
        }

        private void SetFieldWarnings(XtFieldDescriptorVM field, FieldPropertyType propertyType, params string[] messages)
        {
            field.SetWarnings(propertyType, messages);
        }

        private void ClearFieldMessages(XtFieldDescriptorVM field, FieldPropertyType propertyType)
        {
            field.ClearMessages(propertyType);
        }

        /// <summary>
        /// Raises errors-changed for the whole object and a change of Error so bound summaries
        /// update.
        /// </summary>
        private void RaiseErrorsChanged()
        {
            OnErrorsChanged(string.Empty);
            OnPropertyChanged("Error");
        }

        /// <summary>
        /// Set by Cut and Delete so the collection-changed handler skips its per-removal
        /// revalidation and notification.
        /// </summary>
        private bool _internalDeletingInProgress = false;
        private IXtSpatialReference _newCoordinateSystem;
        
        private void RaiseFieldsChanged()
        {
            FieldsChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        /// <summary>
        /// Detaches the collection-changed handler from the field collection when disposing managed
        /// resources, before base cleanup runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    CollectionChangedEventManager.RemoveHandler(_fields, FieldsCollectionChangedHandler);
                }
            }
            base.Dispose(disposing);
        }
    }
}
