/*
 * Exposes a feature layer's display field, display expression and map-tip flag as one
 * property-grid object, and adds a read-only snapshot of an envelope's extent.
 * DisplayExpressionProperty reads and writes straight through to the layer and its IDisplayString.
 * Its Type is set at construction by comparing the expression with the bracketed display field.
 * Through ConditionAttribute and AcceptedByCondition, that Type decides whether Field or
 * Expression is shown. Field choices come from FieldTypeConverter, and the expression is edited in
 * a modal ArcObjects property sheet. ExtentProperty copies the four coordinates once, using NaN
 * when the envelope is null or empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using IxdaVan;
using BriteTra.LayerProperties.TypeDescriptors;
using ArcGisUtils = SoldeVik.Utils.AL.ArcGisUtils;
using LayerChecker = SoldeVik.Utils.AL.LayerChecker;
using FeatureClassUtils = SoldeVik.Utils.AL.FeatureClassUtils;
using GeometryUtils = SoldeVik.Utils.AL.GeometryUtils;

namespace BriteTra.LayerProperties.Properties
{
    public class DisplayExpressionProperty: ConditionalTypeDescriptor
    {
        /// <summary>
        /// Tags a property with the single mode in which it belongs. AcceptedByCondition reads the
        /// tag to drop Field or Expression for the other mode; untagged properties are kept in both
        /// modes.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property)]
        private class ConditionAttribute : Attribute
        {
            public readonly ExpressionType Type;

            public ConditionAttribute(ExpressionType type)
            {
                this.Type = type;
            }
        }

        #region Private Fields
        private IFeatureLayer _featureLayer;
        private ILayerFields _layerFields;
        private IDisplayString _displayString;
        private ExpressionType _type;
        
        #endregion
        
        #region Ctor
        
        public DisplayExpressionProperty(IFeatureLayer featureLayer)
        {
            _featureLayer = featureLayer;
            // A hard cast, so a layer that does not implement IDisplayString throws here. The
            // as-cast below instead leaves _layerFields null.
            _displayString = (IDisplayString)featureLayer;
            _layerFields = _featureLayer as ILayerFields;

            // Must run after both interfaces are captured, because it reads Field and Expression
            // through them.
            UpdateExpressionType();
        }

        private void UpdateExpressionType()
        {
            // A plain field reference counts as Field mode. With DisplayField "NAME", the
            // expression "[NAME]" gives Field, while "[NAME] & ' x'" or an empty expression gives
            // Expression.
            _type = "[" + Field + "]" == Expression ? ExpressionType.Field : ExpressionType.Expression;
        }
        #endregion

        #region Properties
        [Browsable(false)]
        public IFeatureLayer FeatureLayer
        {
            get
            {
                return _featureLayer;
            }
        }
        /// <summary>
        /// RefreshProperties.All makes the grid re-query the property list after a change, so the
        /// Field/Expression swap takes effect at once.
        /// </summary>
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "DisplayExpression_Type_DisplayName")]
        [RefreshProperties(RefreshProperties.All)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [TypeConverter(typeof(DisplayNameEnumConverter))]
        public ExpressionType Type
        {
            get { return _type; }
            set
            {
                _type = value;
                // Reassigning Field runs its setter, which empties the custom expression.
                // Switching to Field mode therefore discards any expression and keeps only the
                // display field.
                if (value == ExpressionType.Field)
                    Field = Field;
            }
        }
        
        /// <summary>
        /// Field types working with DisplayString
        /// </summary>
        private static bool IsConvertableToString(esriFieldType fieldType)
        {
            // Geometry, Blob, Raster and XML are rejected. Numeric, string, date, OID, GUID and
            // GlobalID fields are accepted, and any other type falls through to false.
            switch (fieldType)
            {
                case esriFieldType.esriFieldTypeGeometry:
                case esriFieldType.esriFieldTypeBlob:
                case esriFieldType.esriFieldTypeRaster:
                    return false;
                case esriFieldType.esriFieldTypeSmallInteger:
                case esriFieldType.esriFieldTypeInteger:
                case esriFieldType.esriFieldTypeSingle:
                case esriFieldType.esriFieldTypeDouble:
                case esriFieldType.esriFieldTypeString:
                case esriFieldType.esriFieldTypeDate:
                case esriFieldType.esriFieldTypeOID:
                    return true;
                case esriFieldType.esriFieldTypeGUID:
                case esriFieldType.esriFieldTypeGlobalID:
                    return true;
                case esriFieldType.esriFieldTypeXML:
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Evaluated lazily and re-read on every enumeration. The same index x is used both for the
        /// visibility check through FieldInfo and for the field lookup, so the two must stay in
        /// step. Hidden fields and fields that cannot become text are left out.
        /// </summary>
        private IEnumerable<string> GetFieldNames()
        {
            var fieldsCount = _layerFields.FieldCount;
            return Enumerable.Range(0, fieldsCount)
                             .Where(
                                 // ReSharper disable once AssignNullToNotNullAttribute
                                 x => _layerFields.get_FieldInfo(x).Visible)
                             .Select(x => _layerFields.get_Field(x))
                             .Where(field => IsConvertableToString(field.Type))
                             .Select(x => x.Name);
        }

        [TypeConverter(typeof(FieldTypeConverter))]
        [Condition(ExpressionType.Field)]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "DisplayExpression_Field_DisplayName")]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [StatisticsProperty("Display.Display Expression.Field", StatisticsPropertyType.DisplayExpressionField)]
        public string Field
        {
            get { return _featureLayer.DisplayField; }
            // Stores the name on the layer as given, without checking it against the field list.
            // The converter is non-exclusive, so a typed name can be any string.
            set
            {
                // Clearing the expression first drops any custom expression whenever a field is
                // chosen.
                _displayString.ExpressionProperties.Expression = string.Empty;
                _featureLayer.DisplayField = value;
            }
        }
        [StatisticsProperty("Display.Display Expression.Expression", StatisticsPropertyType.DisplayExpression)]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "DisplayExpression_Expression_DisplayName")]
        [Editor(typeof(ExpressionEditor), typeof(UITypeEditor))]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Condition(ExpressionType.Expression)]
        [TypeConverter(typeof(NonExclusiveTypeConverter))]
        public string Expression
        {
            // Reads and writes the layer's live expression properties, so an edit applies to the
            // layer immediately rather than on a later commit.
            get { return _displayString.ExpressionProperties.Expression; }
            set { _displayString.ExpressionProperties.Expression = value; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "DisplayExpression_ShowMapTips_DisplayName")]
        [StatisticsProperty("Display.Show Map Tips", StatisticsPropertyType.ShowMapTips)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [MergableProperty(true)]
        public bool ShowTips
        {
            get { return _featureLayer.ShowTips; }
            set { _featureLayer.ShowTips = value; }
        }
        #endregion

        #region Overridens from Object
        public enum ExpressionType
        {
            [DisplayNameLocalizable(typeof(LayerPropertiesResources), "DisplayExpression_ExpressionType_Field_DisplayName")]
            Field,

            [DisplayNameLocalizable(typeof(LayerPropertiesResources), "DisplayExpression_ExpressionType_Expression_DisplayName")]
            Expression
        }

        /// <summary>
        /// Gives the text shown on the collapsed row: the expression in Expression mode, otherwise
        /// the display field name.
        /// </summary>
        public override string ToString()
        {
            return Type == ExpressionType.Expression ? Expression : Field;
        }

        /// <summary>
        /// Equality compares ShowTips, Type and Expression only. Two objects whose Field differs
        /// while these three agree count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as DisplayExpressionProperty;
            return other != null && ShowTips == other.ShowTips
                   && Type == other.Type
                   && Expression == other.Expression;
        }
        #endregion
        #region Private Classes
        private class ExpressionEditor : UITypeEditor
        {
            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                // With no instance there is nothing to edit, so the base style is used.
                if (context == null || context.Instance == null)
                    return base.GetEditStyle(context);
                // When several objects are selected, the grid passes a collection as the instance.
                // No dialog is offered then, because the sheet is built for a single layer.
                if (context.Instance is IEnumerable)
                    return UITypeEditorEditStyle.None;
                if (context.Instance is DisplayExpressionProperty)
                    return UITypeEditorEditStyle.Modal;
                return UITypeEditorEditStyle.None;
            }

            /// <summary>
            /// Returns the edited expression only when the sheet accepts the set and the user
            /// confirms. If the user cancels, a precondition fails or an exception is thrown (and
            /// logged), the incoming value is returned unchanged.
            /// </summary>
            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                try
                {
                    if (context != null
                    && context.Instance != null
                    && provider != null)
                    {
                        var displayExpressionProperty = context.Instance as DisplayExpressionProperty;
                        // A null application means no owner window for the dialog, so editing is
                        // skipped and the original value is returned.
                        var application = LayerPropertiesExtension.CurrentApplication;

                        if (displayExpressionProperty != null 
                            && application != null)
                        {
                            ComPropertySheetClass comPropertySheet = new ComPropertySheetClass();

                            comPropertySheet.Title = "Expression Builder";
                            comPropertySheet.HideHelpButton = true;
                            comPropertySheet.HideApplyButton = true;
                            comPropertySheet.ClearCategoryIDs();
                            comPropertySheet.AddCategoryID(new UIDClass());

                            // The annotation label-engine expression page is the one page added to
                            // the sheet. It edits the expression held in the label-engine
                            // properties object placed into the set below.
                            AnnoLEPropsExpressionPropertyPageClass pp
                                = new AnnoLEPropsExpressionPropertyPageClass();
                            comPropertySheet.AddPage(pp);

                            ISet set = new SetClass();

                            var _featureLayer = displayExpressionProperty.FeatureLayer;
                            set.Add(_featureLayer);

                            var _displayString = displayExpressionProperty._displayString;
                            IDisplayExpressionProperties expProps
                                = _displayString.ExpressionProperties;

                            // A fresh label-engine object is seeded with the current value and the
                            // layer's parser and simple-expression flag. The page works on this
                            // copy, and the result is read back from it once the dialog succeeds.
                            // A value that is not a string throws at the cast, and the catch block
                            // logs it.
                            LabelEngineLayerPropertiesClass labelEngineProperties
                                = new LabelEngineLayerPropertiesClass();
                            labelEngineProperties.Expression = (string)value;
                            labelEngineProperties.FeatureLayer = _featureLayer;
                            labelEngineProperties.ExpressionParser = expProps.ExpressionParser;
                            labelEngineProperties.IsExpressionSimple = expProps.IsExpressionSimple;

                            set.Add(labelEngineProperties);
                            set.Add(_featureLayer);
                            set.Add(expProps);

                            // CanEdit is checked first, so the dialog opens only when the page
                            // accepts the objects in the set. EditProperties reports whether the
                            // user confirmed.
                            if (comPropertySheet.CanEdit(set)
                                && comPropertySheet.EditProperties(set, application.hWnd))
                            {
                                return labelEngineProperties.Expression;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "ExpressionEditor: EditValue(...):");
                }
                return value;
            }
        }

        /// <summary>
        /// Supplies the dropdown for Field from the current layer's usable field names. When the
        /// instance is not a DisplayExpressionProperty, the list is empty.
        /// </summary>
        private class FieldTypeConverter : TypeConverter
        {
            public override StandardValuesCollection
                GetStandardValues(ITypeDescriptorContext context)
            {
                var expressionProperty = context.Instance as DisplayExpressionProperty;

                return expressionProperty != null 
                    ? new StandardValuesCollection(expressionProperty.GetFieldNames().ToArray())
                    : new StandardValuesCollection(new string[0]);
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                // Non-exclusive, so the user can also type a value instead of only picking from
                // the list.
                return false;
            }
        }
        #endregion

        protected override
            bool AcceptedByCondition(PropertyDescriptor propertyDescriptor, Attribute[] attributes)
        {
            // In Field mode, any descriptor tagged for Expression is rejected. In Expression mode,
            // any tagged for Field is rejected. Everything else, including untagged properties,
            // returns true.
            switch (Type)
            {
                case ExpressionType.Field:
                    if (propertyDescriptor.Attributes.OfType<ConditionAttribute>().Any(x => x.Type == ExpressionType.Expression))
                        return false;
                    break;
                default:
                    if (Type == ExpressionType.Expression
                        && propertyDescriptor.Attributes.OfType<ConditionAttribute>().Any(x => x.Type == ExpressionType.Field))
                        return false;
                    break;
            }
            return true;
        }

        protected override
            IEnumerable<PropertyDescriptor> GetPropertiesInternal(Attribute[] attributes)
        {
            // Passes each base descriptor through unchanged except one. On ArcGIS versions below
            // the one compared here, the descriptor whose display name matches that resource text
            // is replaced. Because Select is deferred, the spatial-index check is repeated each
            // time the sequence is enumerated.
            return base.GetPropertiesInternal(attributes)
                .Select(x =>
                {
                    if (ArcGisUtils.ArcGisVersion < new Version(10, 2)
                        && x.DisplayName == LayerPropertiesResources.ResourceText025)
                    {
                        // Existing ReadOnlyAttribute entries are removed first, so the one added
                        // below is the only one left on the replacement descriptor.
                        var appendedAttributes = new List<Attribute>(
                            x.Attributes.OfType<Attribute>().Where(
                                attribute => !(attribute is ReadOnlyAttribute)));

                        // The layer counts as editable only when it passes the validity check and
                        // its feature class has a spatial index. Otherwise the property is marked
                        // read-only.
                        bool isSpaceIndexed =  LayerChecker.IsLayerValid(_featureLayer, true)
                            && FeatureClassUtils.HasSpatialIndex(_featureLayer.FeatureClass);

                        var attributs = appendedAttributes.Concat(new Attribute[]
                        {
                            new ReadOnlyAttribute(!isSpaceIndexed)
                        }).ToArray();
                        return new CustomPropertyDescriptor(x, attributs);
                    }

                    return x;
                });
        }
    }

    /// <summary>
    /// ExpandableObjectConverter lets the grid expand this object into its four coordinate rows.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ExtentProperty
    {
        #region Private fields
        private double _left;
        private double _right;
        private double _bottom;
        private double _top;
        private readonly IEnvelope _envelope;

        #endregion

        #region Ctor

        public ExtentProperty(IEnvelope envelope)
        {
            // NaN marks each coordinate as unknown and is kept when the envelope is null or empty.
            _left = _right = _top = _bottom = double.NaN;

            if (!GeometryUtils.IsNullOrEmpty(envelope))
            {
                // Coordinates are copied once at construction, so later changes to the envelope do
                // not show up in these properties.
                envelope.QueryCoords(out _left, out _bottom, out _right, out _top);
            }
            this._envelope = envelope;
        }
        #endregion

        #region Properties

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "Extent_Left_DisplayName")]
        public double Left
        {
            get { return _left; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "Extent_Right_DisplayName")]
        public double Right
        {
            get { return _right; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "Extent_Bottom_DisplayName")]
        public double Bottom
        {
            get { return _bottom; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "Extent_Top_DisplayName")]
        public double Top
        {
            get { return _top; }
        }
        #endregion

        #region Override from Object
        /// <summary>
        /// Multiplication binds tighter than XOR, so the result is Left ^ (13*Right) ^ (17*Bottom)
        /// ^ (23*Top). The multipliers make extents with their coordinates swapped between sides
        /// less likely to collide.
        /// </summary>
        public override int GetHashCode()
        {
            return Left.GetHashCode() ^ 13*Right.GetHashCode() ^ 17*Bottom.GetHashCode() ^ 23*Top.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var other = obj as ExtentProperty;
            // Double.Equals treats NaN as equal to NaN. Two extents built from null or empty
            // envelopes therefore compare equal, which matches their equal hash codes.
            return other != null && Left.Equals(other.Left)
                   && Right.Equals(other.Right)
                   && Bottom.Equals(other.Bottom)
                   && Top.Equals(other.Top);
        }

        /// <summary>
        /// Returns empty text so the collapsed row shows no summary, and the values appear only
        /// once the row is expanded.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }
        #endregion
    }
}
