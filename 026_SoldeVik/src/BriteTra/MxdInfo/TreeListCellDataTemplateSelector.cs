/*
 * Picks the WPF cell template for a tree-list row holding a DocumentInfoNode. Read-only values get
 * the first entry of CellTemplates, editable ones get an entry chosen through a fixed table keyed
 * by the value's property type, and anything else falls back to the base selector.
 */
using System.Windows;
using System.Windows.Controls;

namespace BriteTra.MxdInfo
{
    public class TemplateCollection : System.Collections.Generic.List<CellTemplate>
    {
    }
    public class TreeListCellDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Indexed by the numeric PropertyType; each byte is a position in CellTemplates.
        /// </summary>
        private static readonly byte[] TemplateIndexByPropertyType = new byte[] { 1, 2, 3, 4, 5, 1, 1, 2, 1, 6 };

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DocumentInfoNode node = item as DocumentInfoNode;
            if (node != null)
            {
                DocumentInfoNode prop = node;

                if (prop != null && this.CellTemplates != null && this.CellTemplates.Count > 0)
                {
                    // Read-only values take slot 0 whatever their type, before the table is
                    // consulted.
                    if (!prop.Value.IsEditable)
                    {
                        return this.CellTemplates[0].DataTemplate;
                    }

                    CellTemplate template = null;
                    byte index = (byte) prop.Value.PropertyType;
                    // Types beyond the table's length, or a slot without a template, drop to the
                    // base selector.
                    if (index < TemplateIndexByPropertyType.Length)
                    {
                        template = this.CellTemplates[TemplateIndexByPropertyType[index]];

                        if (template != null && template.DataTemplate != null)
                        {
                            return template.DataTemplate;
                        }
                    }
                }
            }
            return base.SelectTemplate(item, container);
        }

        public TemplateCollection CellTemplates { get; set; }
    }
}
