/*
 * Picks the WPF DataTemplate for each field property row. SelectTemplate maps the property's kind
 * to a template category, and for default and error values it uses the owning field's data type
 * instead. It then returns the first entry in PropertyTemplates with that category. When the item
 * is not an XtFieldPropertyVM, PropertyTemplates is null, or no usable entry matches, it falls
 * back to the base selector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.ModifyTable;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.ViewModel.ModifyTable;

namespace SoldeVik.IxdaVan.UI.View.ModifyTable
{
    /// <summary>
    /// Pairs one template category with the DataTemplate that displays properties of that category.
    /// </summary>
    internal sealed class FieldPropertyTemplate
    {
        public FieldPropertyTemplateType TemplateType { get; set; }
        public DataTemplate DataTemplate { get; set; }
    }

    /// <summary>
    /// Non-generic list of template entries; its order matters because the selector takes the first
    /// entry whose category matches.
    /// </summary>
    internal sealed class FieldPropertyTemplatesCollection : List<FieldPropertyTemplate>
    {        
    }

    internal sealed class FieldPropertyTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Searched in order on every call; while it is null, every call falls back to the base
        /// selector.
        /// </summary>
        public FieldPropertyTemplatesCollection PropertyTemplates { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            XtFieldPropertyVM property = (item as XtFieldPropertyVM);

            if (property == null || PropertyTemplates == null)
            {
                return base.SelectTemplate(item, container);
            }

            // The owning field is read from the DataContext of the ListBoxItem found above the
            // container; if there is none, field stays null.
            ListBoxItem lbItem = VisualTreeUtils.FindParentByType<ListBoxItem>(container);

            XtFieldDescriptorVM field = ((lbItem == null) ? null : lbItem.DataContext) as XtFieldDescriptorVM;

            // None remains when no case below sets a category, and the lookup then searches for an
            // entry declared with None.
            FieldPropertyTemplateType type = FieldPropertyTemplateType.None;
            switch (property.PropertyType)
            {
                case FieldPropertyType.Name: type = FieldPropertyTemplateType.String; break;
                case FieldPropertyType.Alias: type = FieldPropertyTemplateType.String; break;
                case FieldPropertyType.Required: type = FieldPropertyTemplateType.Bool; break;
                case FieldPropertyType.Nullable: type = FieldPropertyTemplateType.Bool; break;
                case FieldPropertyType.Type: type = FieldPropertyTemplateType.Type; break;
                // Both depend on the field's data type: XT_SMALLINT or XT_INTEGER gives Int,
                // XT_FLOAT or XT_DOUBLE gives Float. A null field or any other type leaves None.
                case FieldPropertyType.DefaultValue:
                case FieldPropertyType.ErrorValue:
                    if (field == null)
                    {
                        break;
                    }
                    XtFieldType xtype = field.Type;
                    switch (xtype)
                    {
                        case XtFieldType.XT_SMALLINT:
                        case XtFieldType.XT_INTEGER: type = FieldPropertyTemplateType.Int; break;
                        case XtFieldType.XT_FLOAT:
                        case XtFieldType.XT_DOUBLE: type = FieldPropertyTemplateType.Float; break;
                        case XtFieldType.XT_DATE: type = FieldPropertyTemplateType.Date; break;
                        case XtFieldType.XT_STRING: type = FieldPropertyTemplateType.String; break;
                    }
                    break;
                case FieldPropertyType.Domain: type = FieldPropertyTemplateType.Domain; break;
                case FieldPropertyType.Description: type = FieldPropertyTemplateType.String; break;
                case FieldPropertyType.Precision: type = FieldPropertyTemplateType.Int; break;
                case FieldPropertyType.Scale: type = FieldPropertyTemplateType.Int; break;
                case FieldPropertyType.Length: type = FieldPropertyTemplateType.Int; break;
                case FieldPropertyType.GeometryType: type = FieldPropertyTemplateType.GeometryType; break;
                case FieldPropertyType.HasM: type = FieldPropertyTemplateType.Bool; break;
                case FieldPropertyType.HasZ: type = FieldPropertyTemplateType.Bool; break;
                case FieldPropertyType.CoordinateSystem: type = FieldPropertyTemplateType.CoordinateSystem; break;
                case FieldPropertyType.Editable: type = FieldPropertyTemplateType.Bool; break;
                case FieldPropertyType.Capitalization: type = FieldPropertyTemplateType.Capitalization; break;
                case FieldPropertyType.IsManaged: type = FieldPropertyTemplateType.Bool; break;
                case FieldPropertyType.SourceField: type = FieldPropertyTemplateType.SourceField; break;
                case FieldPropertyType.Expression: type = FieldPropertyTemplateType.Expression; break;
                case FieldPropertyType.DomainFixed: type = FieldPropertyTemplateType.DomainFixed; break;
            }

            // First match wins, so any later entry with the same category is never used.
            FieldPropertyTemplate template = PropertyTemplates.FirstOrDefault(t => t.TemplateType == type);

            // An entry whose DataTemplate is null is treated as no match and falls through to the
            // base selector.
            if (template != null && template.DataTemplate != null)
            {
                return template.DataTemplate;
            }

            return base.SelectTemplate(item, container);
        }
    }
}
