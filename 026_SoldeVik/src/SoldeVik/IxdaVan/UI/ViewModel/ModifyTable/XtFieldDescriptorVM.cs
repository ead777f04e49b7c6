/*
 * Edits a single table field in the UI. It wraps an IXtField model and a fixed set of per-property
 * view models (name, alias, type, length, geometry settings and so on), and exposes them through a
 * filtered ICollectionView that shows only the properties the current field type supports. Each
 * property's value changes reach HandlePropertyValueChanged through weak event handlers. That
 * handler refreshes visibility, rebuilds the model on type changes, raises description
 * notifications and then asks the optional Validator to check the property. The field's values can
 * come from nothing, a source field or an expression, and choosing one clears the other. The
 * descriptor can also be dragged, cloned, saved to and loaded from a "Field" XML element, and
 * turned into a new IXtField through CreateField.
 */
using System.Windows.Input;
using GongSolutions.Wpf.DragDrop;
using System;
using System.Windows.Data;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.Common;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using SoldeVik.IxdaVan.Tools.ModifyTable;
using System.Xml.Linq;

namespace SoldeVik.IxdaVan.UI.ViewModel.ModifyTable
{
    public sealed class XtFieldDescriptorVM : XtBaseVM<IXtField>, IDragSource, ICloneable, IXmlSerializable
    {
        internal const string ObjectIDFieldName = "OBJECTID";
        internal const string ShapeFieldName = "Shape";
        internal const string GlobalIDFieldName = "GlobalID";
        /// <summary>
        /// Built once in the constructor, and its order is the display order of Properties. The
        /// typed accessors below find their member here by type, and CapitalizationProperty and
        /// CaseProperty both resolve to the same instance. It holds no domain or required property,
        /// so DomainProperty and RequiredProperty return null and ReadXml skips those entries.
        /// </summary>
        private readonly XtFieldPropertyVM[] _properties;
        /// <summary>
        /// Fallback visible property types per field type, used by RefreshProperties when there is
        /// no Validator or the Validator reports no answer. For example, an OID field shows only
        /// Type, Name and Alias. A type missing from this table leaves _visiblePropertyTypes null,
        /// which hides every property.
        /// </summary>
        private static readonly Dictionary<XtFieldType, IEnumerable<FieldPropertyType>> DefaultFieldPropertyTypes = new Dictionary<XtFieldType, IEnumerable<FieldPropertyType>>
        {
            { XtFieldType.SmallInteger, new[] { FieldPropertyType.Type, FieldPropertyType.Name, FieldPropertyType.Alias, FieldPropertyType.DefaultValue, FieldPropertyType.Domain, FieldPropertyType.ErrorValue, FieldPropertyType.Nullable } },
            { XtFieldType.Integer, new[] { FieldPropertyType.Type, FieldPropertyType.Name, FieldPropertyType.Alias, FieldPropertyType.Precision, FieldPropertyType.DefaultValue, FieldPropertyType.Domain, FieldPropertyType.ErrorValue, FieldPropertyType.Nullable } },
            { XtFieldType.Float, new[] { FieldPropertyType.Type, FieldPropertyType.Name, FieldPropertyType.Alias, FieldPropertyType.Precision, FieldPropertyType.Scale, FieldPropertyType.DefaultValue, FieldPropertyType.Domain, FieldPropertyType.ErrorValue, FieldPropertyType.Nullable } },
            { XtFieldType.Double, new[] { FieldPropertyType.Type, FieldPropertyType.Name, FieldPropertyType.Alias, FieldPropertyType.Precision, FieldPropertyType.Scale, FieldPropertyType.DefaultValue, FieldPropertyType.Domain, FieldPropertyType.ErrorValue, FieldPropertyType.Nullable } },
            { XtFieldType.String, new[] { FieldPropertyType.Type, FieldPropertyType.Name, FieldPropertyType.Alias, FieldPropertyType.Capitalization, FieldPropertyType.DefaultValue, FieldPropertyType.Domain, FieldPropertyType.ErrorValue, FieldPropertyType.Length, FieldPropertyType.Nullable } },
            { XtFieldType.Date, new[] { FieldPropertyType.Type, FieldPropertyType.Name, FieldPropertyType.Alias, FieldPropertyType.DefaultValue, FieldPropertyType.Domain, FieldPropertyType.ErrorValue, FieldPropertyType.Nullable } },
            { XtFieldType.OID, new[] { FieldPropertyType.Type, FieldPropertyType.Name, FieldPropertyType.Alias } },
            { XtFieldType.Geometry, new[] { FieldPropertyType.Type, FieldPropertyType.Name, FieldPropertyType.Alias, FieldPropertyType.GeometryType, FieldPropertyType.CoordinateSystem, FieldPropertyType.HasM, FieldPropertyType.HasZ } },
            { XtFieldType.Blob, new[] { FieldPropertyType.Type, FieldPropertyType.Name, FieldPropertyType.Alias } },
            { XtFieldType.Raster, new[] { FieldPropertyType.Type, FieldPropertyType.Name, FieldPropertyType.Alias, FieldPropertyType.Description, FieldPropertyType.IsManaged } },
            { XtFieldType.Guid, new[] { FieldPropertyType.Type, FieldPropertyType.Name, FieldPropertyType.Alias } },
            { XtFieldType.GlobalID, new[] { FieldPropertyType.Type, FieldPropertyType.Name, FieldPropertyType.Alias } },
            { XtFieldType.Xml, new[] { FieldPropertyType.Type, FieldPropertyType.Name, FieldPropertyType.Alias } },
        };
        /// <summary>
        /// Property types the filter currently lets through; null hides all of them.
        /// </summary>
        private IEnumerable<FieldPropertyType> _visiblePropertyTypes;

        /// <summary>
        /// Kept behind the ValueSource setter so that any change re-runs the property filter, on
        /// which the visibility of ErrorValue depends.
        /// </summary>
        private FieldValueSourceType _valueSource;

        private ICommand _resetValueSourceCmd;

        private bool _isSourceFieldPopupOpened;

        private ICommand _setSourceFieldCmd;

        /// <summary>
        /// Kept mutually exclusive with _expression by SetSourceField, the Expression setter and
        /// ResetValueSourceCommand.
        /// </summary>
        private XtFieldViewModelSimple _sourceField;

        public Expression _expression;

        /// <summary>
        /// Requires a non-null field. Every property view model reads its value from the field
        /// before visibility and editability are derived, because both depend on the type that was
        /// just read.
        /// </summary>
        public XtFieldDescriptorVM(IXtField field)
        {
            if (field is null)
                throw new ArgumentNullException(nameof(field));

            Model = field;

            NameProperty = new XtFieldNamePropertyVM();
            NameProperty.Read(field);

            _properties = new XtFieldPropertyVM[]
            {
                new XtFieldAliasPropertyVM(),
                new XtFieldTypePropertyVM(),
                new XtFieldLengthPropertyVM(),
                new XtFieldCapitalizationPropertyVM(),
                new XtFieldPrecisionPropertyVM(),
                new XtFieldScalePropertyVM(),
                new XtFieldNullablePropertyVM(),
                new XtFieldGeometryTypePropertyVM(),
                new XtFieldCoordinateSystemPropertyVM(),
                new XtFieldHasMPropertyVM(),
                new XtFieldHasZPropertyVM(),
                new XtFieldDescriptionPropertyVM(),
                new XtFieldIsManagedPropertyVM(),
                new XtFieldDefaultValuePropertyVM(),
                new XtFieldErrorValuePropertyVM(),
            };

            foreach (var property in _properties)
                property.Read(field);

            // Properties is still null on this call, so the Refresh inside RefreshProperties is
            // skipped; the filter assigned just below applies the computed visibility when the
            // view is first enumerated.
            RefreshProperties();
            Properties = CollectionViewSource.GetDefaultView(_properties);
            Properties.Filter = FilterProperty;

            // Runs after the values are read so that OID and GlobalID fields end up locked
            // whatever the property defaults are.
            UpdatePropertiesEditability(field);

            // The name property is added to the set so that its changes raise Name notifications
            // and get validated too. Weak handlers keep the property view models from holding this
            // descriptor alive through their events.
            foreach (var property in _properties.Union(new XtFieldPropertyVM[] { NameProperty }))
            {
                WeakEventManager<INotifyPropertyChanging, PropertyChangingEventArgs>.AddHandler(property, nameof(INotifyPropertyChanging.PropertyChanging), HandlePropertyValuePropertyChanging);
                WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.AddHandler(property, nameof(INotifyPropertyChanged.PropertyChanged), HandlePropertyValueChanged);
            }
        }

        /// <summary>
        /// Builds a short type label from the display name of the type. For example, Double with
        /// precision 10 and scale 2 gives "name (10,2)" or "name (10.2)", depending on the current
        /// culture's decimal separator. A String with length 50 gives "name (50)". When precision
        /// or length is zero or less, the case falls out of the switch and only the display name is
        /// returned.
        /// </summary>
        public string FieldDescription
        {
            get
            {
                // Values outside the enum, such as a cast integer, give an empty label rather than
                // failing in the display name lookup.
                if (!Enum.IsDefined(typeof(XtFieldType), TypeProperty.Value))
                    return string.Empty;

                switch (TypeProperty.Value)
                {
                    case XtFieldType.Float:
                    case XtFieldType.Double:
                        {
                            var type = SoldeVik.Utils.Configurator.ReflectionUtils.GetEnumDisplayName(typeof(XtFieldType), TypeProperty.Value);
                            var precisionProperty = PrecisionProperty;
                            // Breaking out of the switch leads to the plain display name returned
                            // at the end of the getter.
                            if (precisionProperty is null)
                                break;
                            var precision = precisionProperty.Value;
                            var scaleProperty = ScaleProperty;
                            if (precision <= 0)
                                break;
                            // A missing scale property counts as 0, so no decimal part is
                            // appended.
                            var scale = (scaleProperty is object) ? scaleProperty.Value : 0;
                            return type + " (" + precision.ToString() + (scale > 0 ? NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + scale.ToString() : string.Empty) + ")";
                        }
                    case XtFieldType.String:
                    case XtFieldType.Blob:
                        {
                            var type = SoldeVik.Utils.Configurator.ReflectionUtils.GetEnumDisplayName(typeof(XtFieldType), TypeProperty.Value);
                            var lengthProperty = LengthProperty;
                            if (lengthProperty is null)
                                break;
                            var length = lengthProperty.Value;
                            if (length <= 0)
                                break;
                            return type + " (" + length.ToString() + ")";
                        }
                    case XtFieldType.Geometry:
                        {
                            var shapeTypeProperty = ShapeTypeProperty;
                            if (shapeTypeProperty is null)
                                break;
                            var shapeType = shapeTypeProperty.GetGeometryTypeDisplayName(shapeTypeProperty.Value);
                            if (string.IsNullOrWhiteSpace(shapeType))
                                break;
                            var hasZProperty = HasZProperty;
                            // The Z suffix is dropped for geometry bags. UpdateHasZProperty forces
                            // HasZ to true for bags, so the flag says nothing about them.
                            var shapeZ = (hasZProperty is object && hasZProperty.Value) && shapeTypeProperty.Value != XtGeometryType.GeometryBag ? ("Z") : string.Empty;
                            var shapeM = HasMProperty.Value ? "M" : string.Empty;
                            // For example, a shape display name S with Z and M set gives "name (S,
                            // ZM)". TrimEnd removes only trailing whitespace.
                            return string.Format("{0} ({1})", SoldeVik.Utils.Configurator.ReflectionUtils.GetEnumDisplayName(typeof(XtFieldType), TypeProperty.Value), (shapeType + ", " + shapeZ + shapeM).TrimEnd());
                        }
                }

                return SoldeVik.Utils.Configurator.ReflectionUtils.GetEnumDisplayName(typeof(XtFieldType), TypeProperty.Value);
            }
        }

        /// <summary>
        /// Only the object ID field type is protected from removal; every other type can be
        /// removed.
        /// </summary>
        public bool Removable => TypeProperty.Value != XtFieldType.OID;

        /// <summary>
        /// Recomputes which property types are visible and re-runs the view filter. The Validator's
        /// answer is used when it returns true. The static defaults are used when there is no
        /// Validator or it returns false. This method also runs when ValueSource changes, because
        /// the ErrorValue filter reads it.
        /// </summary>
        internal void RefreshProperties()
        {
            if (Validator is object && Validator.GetSupportedFieldPropertyTypes(TypeProperty.Value, out _visiblePropertyTypes) is false || Validator is null)
                DefaultFieldPropertyTypes.TryGetValue(TypeProperty.Value, out _visiblePropertyTypes);
            Properties?.Refresh();
            // With no known set, alias visibility and the default value are left exactly as they
            // were.
            if (_visiblePropertyTypes is null)
                return;
            // Alias visibility is set on the property itself as well as through the filter. A type
            // that drops default values also clears the stored default, so a stale default cannot
            // reach CreateField.
            if (AliasProperty is object)
                AliasProperty.IsVisible = _visiblePropertyTypes.Contains(FieldPropertyType.Alias);
            // reset default value
            if (_visiblePropertyTypes.Contains(FieldPropertyType.DefaultValue) == false)
                DefaultValueProperty.Value = null;
        }

        /// <summary>
        /// Filter for the Properties view: an item is shown when its type is in the visible set.
        /// ErrorValue additionally needs a value source other than None, so a String field with
        /// ValueSource None hides ErrorValue even though its type lists it.
        /// </summary>
        private bool FilterProperty(object obj)
        {
            if (_visiblePropertyTypes is null)
                return false;

            if (!(obj is XtFieldPropertyVM property))
                return false;

            var visible = _visiblePropertyTypes.Contains(property.PropertyType);

            switch (property.PropertyType)
            {
                case FieldPropertyType.ErrorValue:
                    return visible && ValueSource != FieldValueSourceType.None;
            }

            return visible;
        }

        /// <summary>
        /// Runs on a type change. Model is rebuilt from the current property values first, so it
        /// still carries the length that was in place before the reset below. String fields then
        /// get length 50, Blob fields get 0, and any other type keeps its length. The length
        /// assignment goes back through HandlePropertyValueChanged, which refreshes the description
        /// for String and Blob.
        /// </summary>
        private void UpdateLengthProperty()
        {
            Model = CreateField();
            switch (Type)
            {
                case XtFieldType.String:
                    {
                        LengthProperty.Value = 50;
                        break;
                    }
                case XtFieldType.Blob:
                    {
                        LengthProperty.Value = 0;
                        break;
                    }
            }
        }


        /// <summary>
        /// Geometry bags always carry Z values, so for them the HasZ editor is locked and its value
        /// forced to true. Any other shape type unlocks the editor but keeps the current value.
        /// </summary>
        private void UpdateHasZProperty()
        {
            var hasZFixed = ShapeTypeProperty.Value == XtGeometryType.GeometryBag;
            HasZProperty.IsEditable = !hasZFixed;
            if (hasZFixed)
                HasZProperty.Value = true;
        }

        /// <summary>
        /// Reacts only to Value changes of a property. The type is read once, before the switch, so
        /// the Length, Precision and Scale cases test against the field's current type. Every Value
        /// change, including ones with no case below, ends in the Validator's check of that
        /// property.
        /// </summary>
        private void HandlePropertyValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(XtFieldPropertyVM.Value))
                return;

            var type = TypeProperty.Value;

            switch (((XtFieldPropertyVM)sender).PropertyType)
            {
                case FieldPropertyType.Alias:
                    {
                        OnPropertyChanged(nameof(Alias));
                        break;
                    }
                case FieldPropertyType.Name:
                    {
                        OnPropertyChanged(nameof(Name));
                        break;
                    }
                // The order matters here. Visibility comes first, and it may clear the default
                // value. Then the Validator's list of available types is refreshed. Next the model
                // is rebuilt and the length reset, and the source field filter is re-run with the
                // new type's compatibility. Last, the value source is dropped if the new type no
                // longer offers it; for example, a type that cannot use expressions turns an
                // Expression source back into None.
                case FieldPropertyType.Type:
                    {
                        RefreshProperties();
                        Validator?.RefreshAvailableFieldTypes();
                        UpdateLengthProperty();
                        UpdateSourceFields();
                        // Sources is rebuilt on each read, so this check sees the choices that
                        // follow from the new type and the refreshed source field filter.
                        if (!Sources.Select(x => x.RealValue).Contains(ValueSource))
                            ValueSource = FieldValueSourceType.None;
                        OnPropertyChanged(nameof(Model));
                        OnPropertyChanged(nameof(FieldDescription));
                        break;
                    }
                case FieldPropertyType.Length:
                    {
                        switch (type)
                        {
                            case XtFieldType.Blob:
                            case XtFieldType.String:
                                {
                                    OnPropertyChanged(nameof(FieldDescription));
                                    break;
                                }
                        }

                        break;
                    }
                // Integer types raise the notification as well, although the getter shows
                // precision only for Float and Double.
                case FieldPropertyType.Precision:
                    {
                        switch (type)
                        {
                            case XtFieldType.Float:
                            case XtFieldType.Double:
                            case XtFieldType.SmallInteger:
                            case XtFieldType.Integer:
                                {
                                    OnPropertyChanged(nameof(FieldDescription));
                                    break;
                                }
                        }

                        break;
                    }
                case FieldPropertyType.Scale:
                    {
                        switch (type)
                        {
                            case XtFieldType.Float:
                            case XtFieldType.Double:
                                {
                                    OnPropertyChanged(nameof(FieldDescription));
                                    break;
                                }
                        }

                        break;
                    }
                // The Z rule is applied before the description is raised, so the label reflects a
                // HasZ value that was just forced for a geometry bag.
                case FieldPropertyType.GeometryType:
                    {
                        UpdateHasZProperty();
                        if (Type == XtFieldType.Geometry)
                            OnPropertyChanged(nameof(FieldDescription));
                        break;
                    }
                case FieldPropertyType.HasM:
                case FieldPropertyType.HasZ:
                    {
                        if (Type == XtFieldType.Geometry)
                            OnPropertyChanged(nameof(FieldDescription));
                        break;
                    }
            }

            // Runs after all the notifications, so the Validator sees the refreshed visibility and
            // model.
            Validator?.ValidateFieldProperty(this, ((XtFieldPropertyVM)sender).PropertyType);
        }

        /// <summary>
        /// Builds a new list on each read. None is always offered. Field is offered when the
        /// filtered source view still has a compatible item. Expression is offered when the type
        /// allows it and the unfiltered source list has any item. Before SetSourceFields is called,
        /// only None is offered.
        /// </summary>
        public IReadOnlyList<EnumUIItem<FieldValueSourceType>> Sources
        {
            get
            {
                var sources = new List<EnumUIItem<FieldValueSourceType>>();

                sources.Add(new(FieldValueSourceType.None));
                if (SourceFields is not null)
                {
                    if (!SourceFields.IsEmpty)
                        sources.Add(new(FieldValueSourceType.Field));
                    // SourceCollection enumerates the unfiltered list, so Expression can be
                    // offered even when no source field matches the type.
                    if (TypeProperty.Value.CanUseExpressionAsSource() && SourceFields.SourceCollection.GetEnumerator().MoveNext())
                        sources.Add(new(FieldValueSourceType.Expression));
                }

                return sources;
            }
        }

        public ICollectionView SourceFields { get; private set; }

        /// <summary>
        /// A null list is ignored and the previous view stays. The list is copied with ToList, so
        /// the view belongs to this descriptor's own list. The filter keeps the currently selected
        /// source field visible even if it no longer matches, and tests the others against the
        /// type. It reads SourceField and the type at evaluation time, so it must be refreshed
        /// whenever either of them changes.
        /// </summary>
        public void SetSourceFields(IList<XtFieldViewModelSimple> sourceFields)
        {
            if (sourceFields is null)
                return;
            SourceFields = CollectionViewSource.GetDefaultView(sourceFields.ToList());
            SourceFields.Filter = (object obj) =>
            {
                var fieldVm = (XtFieldViewModelSimple)obj;
                if (fieldVm == SourceField)
                    return true;
                return fieldVm.Type.IsCompatibleWith(TypeProperty.Value);
            };
        }

        /// <summary>
        /// Re-runs the source filter and re-announces SourceField, so bound selectors pick up the
        /// current selection after the item list changes.
        /// </summary>
        private void UpdateSourceFields()
        {
            SourceFields?.Refresh();
            OnPropertyChanged(nameof(SourceField));
        }

        /// <summary>
        /// SetProperty returns false for an unchanged value, and then nothing is refreshed. On a
        /// change, the property filter is re-run for ErrorValue and the source view is refreshed.
        /// </summary>
        public FieldValueSourceType ValueSource
        {
            get { return _valueSource; }
            set
            {
                if (!SetProperty(ref _valueSource, value, nameof(ValueSource)))
                    return;

                RefreshProperties();
                SourceFields?.Refresh();
            }
        }

        /// <summary>
        /// Clears the backing fields directly, so no SourceField or Expression notifications are
        /// raised and no messages are cleared for them. Only ValueSource goes through its setter.
        /// For a geometry field, the None source unlocks type and shape type editing again.
        /// </summary>
        public ICommand ResetValueSourceCommand => _resetValueSourceCmd ??= new RelayCommand(x =>
        {
            _sourceField = null;
            _expression = null;
            ValueSource = FieldValueSourceType.None;
            UpdateShapeFieldProperties(false);
            UpdateSourceFields();
        });

        public bool IsSourceFieldPopupOpened
        {
            get { return _isSourceFieldPopupOpened; }
            set { SetProperty(ref _isSourceFieldPopupOpened, value, nameof(IsSourceFieldPopupOpened)); }
        }

        /// <summary>
        /// The popup is closed before the field is applied. A command parameter that is not a
        /// source field view model becomes null, which clears the source. Picking from the popup
        /// also copies the source's spatial reference.
        /// </summary>
        public ICommand SetSourceFieldCommand => _setSourceFieldCmd ??= new RelayCommand(x =>
        {
            IsSourceFieldPopupOpened = false;
            SetSourceField(x as XtFieldViewModelSimple, true);
        });

        /// <summary>
        /// Setting through this property copies the shape type from a geometry source but never its
        /// coordinate system.
        /// </summary>
        public XtFieldViewModelSimple SourceField
        {
            get { return _sourceField; }
            set { SetSourceField(value); }
        }

        /// <summary>
        /// Kept separately from _sourceField so that a name loaded from XML survives without a
        /// matching view model; WriteXml and CreateField both use it.
        /// </summary>
        private string _sourceFieldName;

        /// <summary>
        /// Does nothing for the same instance. A non-null field makes Field the source and discards
        /// the expression and its messages; null sets the source to None. The expression is cleared
        /// through its field, so no Expression notification is raised.
        /// </summary>
        private void SetSourceField(XtFieldViewModelSimple value, bool fromCommand = false)
        {
            if (_sourceField == value)
                return;

            OnPropertyChanging(nameof(SourceField));
            _sourceField = value;
            _sourceFieldName = value is null ? null : value.Name;
            OnPropertyChanged(nameof(SourceField));
            if (value is null)
            {
                ValueSource = FieldValueSourceType.None;
            }
            else
            {
                _expression = null;
                ClearMessages(FieldPropertyType.Expression);
                ValueSource = FieldValueSourceType.Field;
            }

            UpdateShapeFieldProperties(fromCommand);
            UpdateSourceFields();
        }

        /// <summary>
        /// Mirrors SetSourceField, with equality by reference. A non-null expression discards the
        /// source field, its name and its messages, and makes Expression the source. Null sets the
        /// source to None. The coordinate system is never copied from here.
        /// </summary>
        public Expression Expression
        {
            get { return _expression; }
            set
            {
                if (_expression == value)
                    return;

                OnPropertyChanging(nameof(Expression));
                _expression = value;
                OnPropertyChanged(nameof(Expression));
                if (value is null)
                {
                    ValueSource = FieldValueSourceType.None;
                }
                else
                {
                    _sourceField = null;
                    _sourceFieldName = null;
                    ClearMessages(FieldPropertyType.SourceField);
                    ValueSource = FieldValueSourceType.Expression;
                }

                UpdateShapeFieldProperties();
                UpdateSourceFields();
            }
        }

        /// <summary>
        /// Affects geometry fields only, and does nothing when the selected source field is not a
        /// geometry field. While the source is Field, type and shape type are locked; otherwise
        /// they are unlocked. A geometry source's shape type is copied, and its spatial reference
        /// is copied only on request. For example, picking a geometry bag source from the popup
        /// sets the shape, copies the coordinate system and forces HasZ to true.
        /// </summary>
        private void UpdateShapeFieldProperties(bool updateSpatialReference = false)
        {
            if (TypeProperty.Value != XtFieldType.Geometry)
                return;
            var sourceField = SourceField;

            if (sourceField is object && sourceField.Model.Type != XtFieldType.Geometry)
                return;
            var disabled = ValueSource == FieldValueSourceType.Field;
            TypeProperty.IsEditable = !disabled;
            ShapeTypeProperty.IsEditable = !disabled;
            if (sourceField is object)
            {
                ShapeTypeProperty.Value = sourceField.GeometryDef.GeometryType;
                if (updateSpatialReference)
                    CoordinateSystemProperty.Value = sourceField.GeometryDef.SpatialReference;
            }

            UpdateHasZProperty();
        }

        /// <summary>
        /// Optional. When it is null, the static defaults decide visibility and no property
        /// validation runs.
        /// </summary>
        public IFieldHelper Validator { get; set; }

        /// <summary>
        /// Filtered view over the fixed property array. Name is not part of it and is shown through
        /// NameProperty.
        /// </summary>
        public ICollectionView Properties { get; }

        public XtFieldNamePropertyVM NameProperty { get; }

        private XtFieldAliasPropertyVM _aliasProperty;
        private XtFieldTypePropertyVM _typeProperty;
        private XtFieldScalePropertyVM _scaleProperty;
        private XtFieldPrecisionPropertyVM _precisionProperty;
        private XtFieldLengthPropertyVM _lengthProperty;
        private XtFieldNullablePropertyVM _nullableProperty;
        private XtFieldDefaultValuePropertyVM _defaultValueProperty;
        private XtFieldGeometryTypePropertyVM _shapeTypeProperty;
        private XtFieldCoordinateSystemPropertyVM _coordinateSystemProperty;
        private XtFieldHasZPropertyVM _hasZProperty;
        private XtFieldHasMPropertyVM _hasMProperty;

        /// <summary>
        /// Each typed accessor searches the array once and caches the hit; FirstOrDefault gives
        /// null when no member of that type exists.
        /// </summary>
        public XtFieldAliasPropertyVM AliasProperty => _aliasProperty ??= _properties.OfType<XtFieldAliasPropertyVM>().FirstOrDefault();

        public XtFieldTypePropertyVM TypeProperty => _typeProperty ??= _properties.OfType<XtFieldTypePropertyVM>().FirstOrDefault();

        public XtFieldScalePropertyVM ScaleProperty => _scaleProperty ??= _properties.OfType<XtFieldScalePropertyVM>().FirstOrDefault();

        public XtFieldPrecisionPropertyVM PrecisionProperty => _precisionProperty ??= _properties.OfType<XtFieldPrecisionPropertyVM>().FirstOrDefault();

        public XtFieldLengthPropertyVM LengthProperty => _lengthProperty ??= _properties.OfType<XtFieldLengthPropertyVM>().FirstOrDefault();

        public XtFieldNullablePropertyVM NullableProperty => _nullableProperty ??= _properties.OfType<XtFieldNullablePropertyVM>().FirstOrDefault();

        public XtFieldDefaultValuePropertyVM DefaultValueProperty => _defaultValueProperty ??= _properties.OfType<XtFieldDefaultValuePropertyVM>().FirstOrDefault();

        public XtFieldGeometryTypePropertyVM ShapeTypeProperty => _shapeTypeProperty ??= _properties.OfType<XtFieldGeometryTypePropertyVM>().FirstOrDefault();

        public XtFieldCoordinateSystemPropertyVM CoordinateSystemProperty => _coordinateSystemProperty ??= _properties.OfType<XtFieldCoordinateSystemPropertyVM>().FirstOrDefault();

        public XtFieldHasZPropertyVM HasZProperty => _hasZProperty ??= _properties.OfType<XtFieldHasZPropertyVM>().FirstOrDefault();

        public XtFieldHasMPropertyVM HasMProperty => _hasMProperty ??= _properties.OfType<XtFieldHasMPropertyVM>().FirstOrDefault();

        /// <summary>
        /// The name property alone. Joined with GetProperties, it gives the full set used for
        /// lookups, editability, cloning and XML output.
        /// </summary>
        private IEnumerable<XtFieldPropertyVM> GetMainProperties()
        {
            yield return NameProperty;
        }

        /// <summary>
        /// Yields the same members as the property array, in the same order, so no null is
        /// produced.
        /// </summary>
        private IEnumerable<XtFieldPropertyVM> GetProperties()
        {
            yield return AliasProperty;
            yield return TypeProperty;
            yield return LengthProperty;
            yield return CapitalizationProperty;
            yield return PrecisionProperty;
            yield return ScaleProperty;
            yield return NullableProperty;
            yield return ShapeTypeProperty;
            yield return CoordinateSystemProperty;
            yield return HasMProperty;
            yield return HasZProperty;
            yield return DescriptionProperty;
            yield return IsManagedProperty;
            yield return DefaultValueProperty;
            yield return ErrorValueProperty;
        }

        private bool _isExpanded;

        /// <summary>
        /// UI expansion state of this field. It is saved and loaded as an XML attribute but is not
        /// copied by Clone.
        /// </summary>
        public bool IsExpanded
        {
            get => _isExpanded;
            set { SetProperty(ref _isExpanded, value, nameof(IsExpanded)); }
        }

        private ICommand _toggleExpandedViewCmd;
        public ICommand ToggleExpandedViewCommand => _toggleExpandedViewCmd ??= new RelayCommand(_ => IsExpanded = !IsExpanded);

        #region IDragSource

        /// <summary>
        /// Only a left-button drag starts a move.
        /// </summary>
        bool IDragSource.CanStartDrag(IDragInfo dragInfo)
        {
            return dragInfo.MouseButton == MouseButton.Left;
        }

        void IDragSource.StartDrag(IDragInfo dragInfo)
        {
            // The drop target receives this descriptor itself, with move and scroll effects
            // allowed.
            dragInfo.Data = this;
            dragInfo.Effects = DragDropEffects.Move | DragDropEffects.Scroll;
        }

        void IDragSource.Dropped(IDropInfo dropInfo)
        {
        }

        void IDragSource.DragCancelled()
        {
        }

        void IDragSource.DragDropOperationFinished(DragDropEffects operationResult, IDragInfo dragInfo)
        {
        }

        /// <summary>
        /// Logs the failure with the field name and returns true, which reports the exception to
        /// the drag-drop library as handled.
        /// </summary>
        bool IDragSource.TryCatchOccurredException(Exception exception)
        {
            Logging.Logger.Error(exception, $"Couldn't drag and drop {Name}");
            return true;
        }

        #endregion IDragSource

        private XtFieldCapitalizationPropertyVM _capitalizationProperty;
        private XtFieldErrorValuePropertyVM _errorValueProperty;
        private XtFieldRequiredPropertyVM _requiredProperty;
        /// <summary>
        /// Resolves to the same capitalization instance as CapitalizationProperty; ReadXml uses
        /// this accessor for Capitalization entries.
        /// </summary>
        private XtFieldCapitalizationPropertyVM _caseProperty;
        private XtFieldDomainPropertyVM _domainProperty;
        private XtFieldDescriptionPropertyVM _descriptionProperty;
        private XtFieldIsManagedPropertyVM _isManagedProperty;

        public XtFieldCapitalizationPropertyVM CapitalizationProperty => _capitalizationProperty ??= _properties.OfType<XtFieldCapitalizationPropertyVM>().FirstOrDefault();

        public XtFieldErrorValuePropertyVM ErrorValueProperty => _errorValueProperty ??= _properties.OfType<XtFieldErrorValuePropertyVM>().FirstOrDefault();

        public XtFieldRequiredPropertyVM RequiredProperty => _requiredProperty ??= _properties.OfType<XtFieldRequiredPropertyVM>().FirstOrDefault();

        public XtFieldCapitalizationPropertyVM CaseProperty => _caseProperty ??= _properties.OfType<XtFieldCapitalizationPropertyVM>().FirstOrDefault();

        public XtFieldDomainPropertyVM DomainProperty => _domainProperty ??= _properties.OfType<XtFieldDomainPropertyVM>().FirstOrDefault();

        public XtFieldDescriptionPropertyVM DescriptionProperty => _descriptionProperty ??= _properties.OfType<XtFieldDescriptionPropertyVM>().FirstOrDefault();

        public XtFieldIsManagedPropertyVM IsManagedProperty => _isManagedProperty ??= _properties.OfType<XtFieldIsManagedPropertyVM>().FirstOrDefault();

        /// <summary>
        /// Name and Alias tolerate a missing property, while Type assumes the type property exists.
        /// </summary>
        public string Name => NameProperty?.Value;

        public string Alias => AliasProperty?.Value;

        public XtFieldType Type => TypeProperty.Value;

        /// <summary>
        /// Read from Model, which is rebuilt only on type changes, not from the property view
        /// models.
        /// </summary>
        public bool HasDomain => Model.Domain is object;

        public bool HasSubtypes => false;

        public string SourceFieldName => _sourceFieldName;

        /// <summary>
        /// Message types that have no property view model, mapped to the key names under which
        /// their messages are stored in Messages.
        /// </summary>
        private static readonly Dictionary<FieldPropertyType, string> PropertyNames = new Dictionary<FieldPropertyType, string>
        {
            { FieldPropertyType.Expression, nameof(Expression) },
            { FieldPropertyType.SourceField, nameof(SourceField) },
        };

        /// <summary>
        /// Linear search over the full property set. It gives null for Expression, SourceField,
        /// Domain, Required and any other type without a view model.
        /// </summary>
        private XtFieldPropertyVM GetProperty(FieldPropertyType propertyType)
        {
            return GetMainProperties().Union(GetProperties()).FirstOrDefault((a) => { return a.PropertyType == propertyType; });
        }

        private string GetPropertyName(FieldPropertyType propertyType)
        {
            if (PropertyNames.ContainsKey(propertyType))
                return PropertyNames[propertyType];
            return null;
        }

        /// <summary>
        /// Errors for a type backed by a property view model are stored on that property.
        /// Expression and SourceField errors go into Messages under their mapped names. Any other
        /// type is ignored without raising notifications.
        /// </summary>
        internal void SetErrors(FieldPropertyType propertyType, params string[] messages)
        {
            var property = GetProperty(propertyType);
            var name = GetPropertyName(propertyType);
            if (property is null)
            {
                if (name is null)
                    return;
                Messages.SetErrors(name, messages);
            }
            else
                property.SetErrors(messages);
            RaiseErrorsChanged();
        }

        /// <summary>
        /// Same routing as SetErrors, for warnings.
        /// </summary>
        internal void SetWarnings(FieldPropertyType propertyType, params string[] messages)
        {
            var property = GetProperty(propertyType);
            var name = GetPropertyName(propertyType);
            if (property is null)
            {
                if (name is null)
                    return;
                Messages.SetWarnings(name, messages);
            }
            else
                property.SetWarnings(messages);
            RaiseErrorsChanged();
        }

        /// <summary>
        /// For Expression and SourceField, the whole Messages collection is cleared, not just that
        /// key. A property view model is cleared only when it has errors; one with only warnings
        /// keeps them and no notification is raised.
        /// </summary>
        internal void ClearMessages(FieldPropertyType propertyType)
        {
            var property = GetProperty(propertyType);
            var name = GetPropertyName(propertyType);
            if (property is null)
            {
                if (name is null)
                    return;
                Messages.Clear();
            }
            else if (property.HasErrors == false)
                return;
            else
                property.ClearMessages();
            RaiseErrorsChanged();
        }

        /// <summary>
        /// Re-announces each aggregate that is derived from messages, so bound error indicators
        /// re-read them.
        /// </summary>
        private void RaiseErrorsChanged()
        {
            OnPropertyChanged(nameof(HasErrors));
            OnPropertyChanged(nameof(Error));
            OnPropertyChanged(nameof(Warning));
            OnPropertyChanged(nameof(HasErrorsOnlyInMainProperties));
        }

        /// <summary>
        /// Announces the descriptor-level change before it happens. Alias and Name forward any
        /// changing property name. Type forwards only Value changes, as a coming Model change that
        /// the Type case of HandlePropertyValueChanged completes.
        /// </summary>
        private void HandlePropertyValuePropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            switch (((XtFieldPropertyVM)sender).PropertyType)
            {
                case FieldPropertyType.Alias:
                    {
                        OnPropertyChanging(nameof(Alias));
                        break;
                    }
                case FieldPropertyType.Name:
                    {
                        OnPropertyChanging(nameof(Name));
                        break;
                    }
                case FieldPropertyType.Type:
                    {
                        if (e.PropertyName != nameof(XtFieldPropertyVM.Value))
                            return;
                        OnPropertyChanging(nameof(Model));
                        break;
                    }
            }
        }

        /// <summary>
        /// OID and GlobalID fields get every property locked except Alias, and GlobalID then has
        /// Type unlocked again. Fields of other types keep whatever editability their property view
        /// models start with.
        /// </summary>
        private void UpdatePropertiesEditability(IXtField field)
        {
            if (field.Type == XtFieldType.OID || field.Type == XtFieldType.GlobalID)
            {
                foreach (var property in GetMainProperties().Union(GetProperties()))
                    property.IsEditable = property.PropertyType == FieldPropertyType.Alias;
            }

            if (field.Type == XtFieldType.GlobalID)
            {
                TypeProperty.IsEditable = true;
            }
        }

        /// <summary>
        /// With a Validator whose ViewStyle is the default value, only name errors count.
        /// Otherwise, or with no Validator, any message stored under SourceField or Expression
        /// counts as well.
        /// </summary>
        public bool HasErrorsOnlyInMainProperties
        {
            get
            {
                var validator = Validator;
                if (validator is object && validator.ViewStyle == default)
                    return NameProperty.HasErrors;
                if (NameProperty.HasErrors == true)
                    return true;
                if (Messages.GetMessages(nameof(SourceField)).Any() == true)
                    return true;
                return Messages.GetMessages(nameof(Expression)).Any();
            }
        }

        /// <summary>
        /// Checks the name first, then Messages, then the properties. Properties is the filtered
        /// view, so errors on hidden properties do not count.
        /// </summary>
        public override bool HasErrors
        {
            get
            {
                if (NameProperty.HasErrors == false)
                {
                    if (Messages.HasErrors())
                        return true;
                    return Properties.OfType<XtFieldPropertyVM>().Any(x => x.HasErrors);
                }

                return true;
            }
        }

        /// <summary>
        /// Union drops repeated message texts. As in HasErrors, only visible properties contribute.
        /// </summary>
        internal IEnumerable<string> GetErrors() => NameProperty.GetErrors().Union(Properties.OfType<XtFieldPropertyVM>().SelectMany(x => x.GetErrors())).Union(Messages.GetErrors().Select(x => x.Message));

        internal IEnumerable<string> GetWarnings() => NameProperty.GetWarnings().Union(Properties.OfType<XtFieldPropertyVM>().SelectMany(x => x.GetWarnings())).Union(Messages.GetWarnings().Select(x => x.Message));

        /// <summary>
        /// Blank messages are skipped and the rest are joined one per line.
        /// </summary>
        public override string Error => string.Join(Environment.NewLine, GetErrors().Where(x => !string.IsNullOrWhiteSpace(x)));

        public override string Warning => string.Join(Environment.NewLine, GetWarnings().Where(x => !string.IsNullOrWhiteSpace(x)));

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Writes the current property values into a clone of the model and builds a new descriptor
        /// from it, which re-derives visibility and editability. The editable, expanded and visible
        /// flags of each property are then copied over. Validator, the source field list, the value
        /// source, the expression and the descriptor's own IsExpanded are not carried over.
        /// </summary>
        public XtFieldDescriptorVM Clone()
        {
            var model = Model.Clone(null);
            foreach (var property in GetMainProperties().Union(GetProperties()))
                property.Write(model);
            var clone = new XtFieldDescriptorVM(model);
            foreach (var property in GetMainProperties().Union(GetProperties()))
            {
                // The clone has its own property instances, so they are matched by property type,
                // which occurs once per set.
                var cloneProperty = clone.GetMainProperties().Union(clone.GetProperties()).FirstOrDefault((a) => { return a.PropertyType == property.PropertyType; });
                cloneProperty.IsEditable = property.IsEditable;
                cloneProperty.IsExpanded = property.IsExpanded;
                cloneProperty.IsVisible = property.IsVisible;
            }

            return clone;
        }

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        internal const string RootXmlElementName = "Field";

        /// <summary>
        /// Loads the whole element and acts only on a non-empty element named Field. The loop body
        /// always returns, so it runs at most once. Attribute values are written straight into the
        /// backing fields, with no notifications or refresh. An unknown ValueSource text, matched
        /// case-insensitively, falls back to None.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            if (reader is null)
                throw new ArgumentNullException(nameof(reader));
            var element = XElement.Load(reader);
            while (!element.IsEmpty && element.Name == RootXmlElementName)
            {
                if (element.HasAttributes)
                {
                    _isExpanded = XmlConvert.ToBoolean(element.Attribute(nameof(IsExpanded))?.Value);
                    var valueSource = element.Attribute(nameof(ValueSource))?.Value;
                    _valueSource = Enum.TryParse<FieldValueSourceType>(valueSource, true, out var result) ? result : FieldValueSourceType.None;
                }

                // An element with attributes but no children stops after the attributes.
                if (!element.HasElements)
                    return;

                // Each Property child is dispatched on its FieldPropertyType attribute, matched
                // case-insensitively; an unparseable value skips the child.
                foreach (var child in element.Elements("Property"))
                {
                    if (Enum.TryParse(child.Attribute(nameof(FieldPropertyType))?.Value, true, out FieldPropertyType propertyType) == false)
                        continue;
                    XtFieldPropertyVM property = null;
                    switch (propertyType)
                    {
                        case FieldPropertyType.Alias:
                            {
                                property = AliasProperty;
                                break;
                            }
                        case FieldPropertyType.Capitalization:
                            {
                                property = CaseProperty;
                                break;
                            }
                        case FieldPropertyType.CoordinateSystem:
                            {
                                property = CoordinateSystemProperty;
                                break;
                            }
                        case FieldPropertyType.DefaultValue:
                            {
                                property = DefaultValueProperty;
                                break;
                            }
                        case FieldPropertyType.Description:
                            {
                                // Description, DomainFixed, Editable and IsManaged entries map to
                                // no property, so their saved values are not read back.
                                property = null;
                                break;
                            }
                        case FieldPropertyType.Domain:
                            {
                                property = DomainProperty;
                                break;
                            }
                        case FieldPropertyType.DomainFixed:
                            {
                                property = null;
                                break;
                            }
                        case FieldPropertyType.Editable:
                            {
                                property = null;
                                break;
                            }
                        case FieldPropertyType.ErrorValue:
                            {
                                property = ErrorValueProperty;
                                break;
                            }
                        // Goes through the Expression setter, which overrides the ValueSource
                        // attribute with Expression and clears any source field name read before
                        // it. Blank text leaves the expression unset.
                        case FieldPropertyType.Expression:
                            {
                                var exprValue = child.Value;
                                if (string.IsNullOrWhiteSpace(exprValue))
                                    break;
                                Expression = new Expression() { Text = exprValue };
                                break;
                            }
                        case FieldPropertyType.GeometryType:
                            {
                                property = ShapeTypeProperty;
                                break;
                            }
                        case FieldPropertyType.HasM:
                            {
                                property = HasMProperty;
                                break;
                            }
                        case FieldPropertyType.HasZ:
                            {
                                property = HasZProperty;
                                break;
                            }
                        case FieldPropertyType.IsManaged:
                            {
                                property = null;
                                break;
                            }
                        case FieldPropertyType.Length:
                            {
                                property = LengthProperty;
                                break;
                            }
                        case FieldPropertyType.Name:
                            {
                                property = NameProperty;
                                break;
                            }
                        case FieldPropertyType.Nullable:
                            {
                                property = NullableProperty;
                                break;
                            }
                        case FieldPropertyType.Precision:
                            {
                                property = PrecisionProperty;
                                break;
                            }
                        case FieldPropertyType.Required:
                            {
                                property = RequiredProperty;
                                break;
                            }
                        case FieldPropertyType.Scale:
                            {
                                property = ScaleProperty;
                                break;
                            }
                        case FieldPropertyType.SourceField:
                            {
                                // Only the name is restored; no source field view model is
                                // attached here.
                                _sourceFieldName = child.Value;
                                break;
                            }
                        case FieldPropertyType.Type:
                            {
                                property = TypeProperty;
                                break;
                            }

                        default:
                            {
                                property = null;
                                break;
                            }
                    }

                    // Each property reads from a reader scoped to its own child element.
                    if (property is object)
                    {
                        using var r = child.CreateReader();
                        property.ReadXml(r);
                    }
                }

                return;
            }
        }

        /// <summary>
        /// Builds a Field element with the IsExpanded and ValueSource attributes, plus SourceField
        /// and Expression entries whose content is empty when they are unset. The writer on the
        /// element appends each property's own XML. It is disposed before the element is written
        /// out, so everything is flushed into the element first. ReadXml later ignores some of
        /// these entries, such as Description and IsManaged.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            if (writer is null)
                throw new ArgumentNullException(nameof(writer));
            var element = new XElement(RootXmlElementName,
                new XAttribute(nameof(IsExpanded), XmlConvert.ToString(IsExpanded)),
                new XAttribute(nameof(ValueSource), Enum.GetName(typeof(FieldValueSourceType), ValueSource)),
                new XElement("Property", new XAttribute(nameof(FieldPropertyType), Enum.GetName(typeof(FieldPropertyType), FieldPropertyType.SourceField)), SourceFieldName),
                new XElement("Property", new XAttribute(nameof(FieldPropertyType), Enum.GetName(typeof(FieldPropertyType), FieldPropertyType.Expression)), Expression?.Text));
            using (var w = element.CreateWriter())
            {
                foreach (var property in GetMainProperties().Union(GetProperties()))
                    ((IXmlSerializable)property).WriteXml(w);
            }

            element.WriteTo(writer);
        }

        /// <summary>
        /// Builds a new field from the current property values. Geometry and raster types come from
        /// their own factory calls with their definitions; every other type starts as a plain
        /// field. Name, alias and type are always set. For types where IsFieldUnique returns false,
        /// nullability, default, length, precision and scale are copied too, and the field is made
        /// editable, not required and without a domain. Capitalization, error value, value source,
        /// source name and expression are then attached through FieldMetaInfo.
        /// </summary>
        public IXtField CreateField()
        {
            IXtField field;
            switch (Type)
            {
                case XtFieldType.Geometry:
                    {
                        field = GetGeometryField();
                        break;
                    }
                case XtFieldType.Raster:
                    {
                        field = GetRasterField();
                        break;
                    }
                default:
                    {
                        field = XtAoFactory.Instance.ConstructXtField();
                        break;
                    }
            }

            field.Name = Name;
            field.Alias = Alias;
            field.Type = Type;
            if (!FieldTypeUtils.IsFieldUnique(field.Type))
            {
                field.IsNullable = NullableProperty.Value;
                field.Editable = true;
                field.Required = false;
                field.DefaultValue = DefaultValueProperty.Value;
                field.Length = LengthProperty.Value;
                field.Precision = PrecisionProperty.Value;
                field.Scale = ScaleProperty.Value;
                field.Domain = null;
            }

            new FieldMetaInfo
            {
                Capitalization = CapitalizationProperty.Value,
                ErrorValue = ErrorValueProperty.Value,
                ValueSource = ValueSource,
                SourceFieldName = SourceFieldName,
                Expression = Expression
            }.ApplyToField(field);
            return field;
        }

        /// <summary>
        /// A missing coordinate system is replaced by an unknown spatial reference, so the geometry
        /// field is always built with one.
        /// </summary>
        private IXtField GetGeometryField()
        {
            var ao = XtAoFactory.Instance;
            var shapeType = ShapeTypeProperty.Value;
            var cs = CoordinateSystemProperty.Value;
            if (cs is null)
                cs = XtAoFactory.Instance.ConstructXtUnknownSpatialReference();
            var hasZ = HasZProperty.Value;
            var hasM = HasMProperty.Value;
            return ao.ConstructXtGeometryField(shapeType, cs, hasZ, hasM);
        }

        /// <summary>
        /// Same fallback to an unknown spatial reference as for geometry, together with the
        /// description and managed flag.
        /// </summary>
        private IXtField GetRasterField()
        {
            var ao = XtAoFactory.Instance;
            var description = DescriptionProperty.Value;
            var cs = CoordinateSystemProperty.Value;
            if (cs is null)
                cs = XtAoFactory.Instance.ConstructXtUnknownSpatialReference();
            var isManaged = IsManagedProperty.Value;
            return ao.ConstructXtRasterField(description, cs, isManaged);
        }
    }
}
