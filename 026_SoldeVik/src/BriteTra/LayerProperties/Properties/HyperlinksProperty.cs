/*
 * Presents a layer's hyperlink settings as editable properties in a property grid, reading and
 * writing them straight through to the wrapped hotlink container. Enabled switches the feature on
 * or off: turning it off clears both field and expression, and turning it on picks the first
 * visible string field. Type decides which of Field or Expression is offered, through
 * AcceptedByCondition and the nested ConditionAttribute. FieldTypeConverter fills Field's
 * drop-down from the layer's fields. ExpressionEditor opens a modal ArcObjects property sheet for
 * script expressions. UpdateInternal recomputes the enabled flag from what the container already
 * holds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms.Design;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;
using BriteTra.LayerProperties.TypeDescriptors;

namespace BriteTra.LayerProperties.Properties
{
    public class HyperlinksProperty : ConditionalTypeDescriptor
    {
        private readonly IHotlinkContainer _hotlinkContainer;
        private readonly IHotlinkExpression _hotlinkExpression;
        private readonly IFeatureLayer _featureLayer;
        private readonly ILayerFields _layerFields;
        /// <summary>
        /// Only local state. The Enabled setter writes it, and UpdateEnabledState recomputes it
        /// from whether a field or an expression is stored.
        /// </summary>
        private bool _enabled;

        /// <summary>
        /// Reached through the expression interface of the same container object that the
        /// constructor cast.
        /// </summary>
        private IHotLinkExpressionProperties HotLinkExpressionProperties => _hotlinkExpression.ExpressionProperties;

        public HyperlinksProperty(IHotlinkContainer hotlinkContainer)
        {
            _hotlinkContainer = hotlinkContainer;
            // This is a hard cast, so construction throws InvalidCastException if the container
            // does not implement IHotlinkExpression. The two as-casts below instead leave null,
            // and GetFieldNames dereferences _layerFields.
            _hotlinkExpression = (IHotlinkExpression)hotlinkContainer;
            _featureLayer = hotlinkContainer as IFeatureLayer;
            _layerFields = _featureLayer as ILayerFields;
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "Hyperlinks_Enabled_DisplayName")]
        [EnabledProperty]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                // Clearing both values keeps a later UpdateEnabledState from flipping the flag
                // back to true.
                if (!value)
                {
                    Field = string.Empty;
                    Expression = string.Empty;
                }
                else
                {
                    // Null when the layer has no visible string field; the next UpdateEnabledState
                    // then reports false unless an expression is set.
                    Field = GetFieldNames().FirstOrDefault();
                }

                // Stored only after the container has been changed.
                _enabled = value;
            }
        }

        [TypeConverter(typeof(DisplayNameEnumConverter))]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "Hyperlinks_Type_DisplayName")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.All)]
        [StatisticsProperty("Display.Hyperlinks.Type", StatisticsPropertyType.HyperlinksType)]
        public ExpressionType Type
        {
            // Converted by numeric value in both directions, so each ExpressionType value must
            // match the corresponding esriHyperlinkType value.
            get { return (ExpressionType)_hotlinkContainer.HotlinkType; }
            set { _hotlinkContainer.HotlinkType = (esriHyperlinkType)value; }
        }

        [NotifyParentProperty(true)]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "Hyperlinks_Field_DisplayName")]
        [StatisticsProperty("Display.Hyperlinks.Field", StatisticsPropertyType.HyperlinksField)]
        [Condition(ExpressionType.Url)]
        [Condition(ExpressionType.Document)]
        [TypeConverter(typeof(FieldTypeConverter))]
        [PropertyFlag]
        public string Field
        {
            get { return _hotlinkContainer.HotlinkField; }
            set { _hotlinkContainer.HotlinkField = value; }
        }

        private IEnumerable<string> GetFieldNames()
        {
            var count = _layerFields.FieldCount;
            return Enumerable.Range(0, count)
                .Where(x => _layerFields.get_FieldInfo(x).Visible)
                .Select(_layerFields.get_Field)
                .Where(field => field.Type == esriFieldType.esriFieldTypeString)
                .Select(x => x.Name);
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "Hyperlinks_Expression_DisplayName")]
        [Editor(typeof(ExpressionEditor), typeof(UITypeEditor))]
        [StatisticsProperty("Display.Hyperlinks.Expression", StatisticsPropertyType.HyperlinksExpression)]
        [PropertyFlag]
        [Condition(ExpressionType.Script)]
        public string Expression
        {
            get { return HotLinkExpressionProperties.Expression; }
            set { HotLinkExpressionProperties.Expression = value; }
        }

        private void UpdateEnabledState()
        {
            _enabled = !string.IsNullOrEmpty(Field) ||
                       !string.IsNullOrEmpty(Expression);
        }

        public override void UpdateInternal()
        {
            UpdateEnabledState();
        }

        protected override bool AcceptedByCondition(PropertyDescriptor propertyDescriptor, Attribute[] attributes)
        {
            var type = Type;

            switch (type)
            {
                case ExpressionType.Document:
                case ExpressionType.Url:
                    var propertyAttr = propertyDescriptor.Attributes
                        .OfType<ConditionAttribute>()
                        .FirstOrDefault();

                    if (propertyAttr != null && propertyAttr.Type > ExpressionType.Url)
                        return false;
                    break;
                case ExpressionType.Script:
                    var attr = propertyDescriptor.Attributes
                        .OfType<ConditionAttribute>()
                        .Where(x => x.Type == ExpressionType.Document || x.Type == ExpressionType.Url);

                    if (attr.Any())
                        return false;
                    break;
            }

            return true;
        }

        /// <summary>
        /// An empty string means a grid showing this object as a value displays no summary text.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }

        /// <summary>
        /// AllowMultiple is what lets Field carry both a Url and a Document condition.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
        private class ConditionAttribute : Attribute
        {
            public readonly ExpressionType Type;
            public ConditionAttribute(ExpressionType type)
            {
                Type = type;
            }
        }

        /// <summary>
        /// Values are cast to and from esriHyperlinkType in Type, so they are not freely
        /// renumberable.
        /// </summary>
        public enum ExpressionType
        {
            [DisplayNameLocalizable(typeof(LayerPropertiesResources), "Hyperlinks_ExpressionType_Document_DisplayName")]
            Document = 0,
            [DisplayNameLocalizable(typeof(LayerPropertiesResources), "Hyperlinks_ExpressionType_Url_DisplayName")]
            Url = 1,
            [DisplayNameLocalizable(typeof(LayerPropertiesResources), "Hyperlinks_ExpressionType_Script_DisplayName")]
            Script = 3
        }

        /// <summary>
        /// The list is not exclusive, so the grid shows the layer's field names as suggestions but
        /// still accepts a typed name. It returns an empty list when the grid's instance is not a
        /// HyperlinksProperty.
        /// </summary>
        private class FieldTypeConverter : TypeConverter
        {
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                var parent = context.Instance as HyperlinksProperty;

                if (parent != null)
                    return new StandardValuesCollection(parent.GetFieldNames().ToArray());

                return new StandardValuesCollection(new string[0]);
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return false;
            }
        }

        private class ExpressionEditor : UITypeEditor
        {
            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                if (context == null)
                    return UITypeEditorEditStyle.None;
                var instance = context.Instance;
                var collection = context.Instance as System.Collections.IEnumerable;
                var hyperlink = context.Instance as HyperlinksProperty;
                if (instance == null || collection != null || hyperlink == null || !hyperlink.Enabled)
                    return UITypeEditorEditStyle.None;
                return UITypeEditorEditStyle.Modal;
            }

            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                try
                {
                    if (context == null || context.Instance == null || provider == null)
                        return value;
                    var editorService =
                        (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                    if (editorService == null)
                        return value;
                    if (!(context.Instance is HyperlinksProperty hlProperty))
                        return value;
                    var app = LayerPropertiesExtension.CurrentApplication;
                    if (app == null)
                        return value;
                    var sheet = new ComPropertySheet
                    {
                        Title = @"Properties for: " + @"Hyperlinks"
                    };

                    sheet.HideHelpButton = true;
                    sheet.HideApplyButton = true;
                    sheet.ClearCategoryIDs();
                    sheet.AddCategoryID(new UIDClass());

                    var propertyPage = new AnnoLEPropsExpressionPropertyPageClass();
                    sheet.AddPage(propertyPage);

                    var propertyPageClsIDs = new SetClass();

                    var featureLayer = hlProperty._hotlinkContainer as IFeatureLayer;

                    // The expression page needs the layer, so a container that is not a feature
                    // layer leaves the value as is.
                    if (featureLayer == null)
                        return value;

                    // The container's own parser is reused, so the edited text is parsed the same
                    // way as the stored expression.
                    var parser = hlProperty.HotLinkExpressionProperties.ExpressionParser;
                    var newProperties = new LabelEngineLayerPropertiesClass
                    {
                        Expression = (string)value,
                        FeatureLayer = featureLayer,
                        ExpressionParser = parser
                    };
                    propertyPageClsIDs.Add(newProperties);
                    propertyPageClsIDs.Add(hlProperty.HotLinkExpressionProperties);

                    // Check against CanEdit.
                    if (!sheet.CanEdit(propertyPageClsIDs))
                        return value;

                    // The application window handle parents the modal sheet. A false result, such
                    // as a cancel, keeps the old value.
                    return sheet.EditProperties(propertyPageClsIDs, app.hWnd) ? newProperties.Expression : value;
                }
                catch (Exception ex)
                {
                    // The exception is logged and swallowed, and control falls through to return
                    // the unchanged value.
                    Logger.Error(ex, "");
                }

                return value;
            }
        }
    }
}
