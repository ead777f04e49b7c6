/*
 * Chooses the DataTemplate for DocumentInfoNode items by matching the node value's PropertyType
 * against a list of CellTemplate entries. If no type matches, it uses the first entry. Other
 * items, and a null or empty list, go to the base selector.
 */
using SoldeVik.IxdaVan.Tools.MxdInfo;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.UI.View
{   
  public class CellTemplatesCollection : List<CellTemplate> { }

  public class CellTemplateSelector : DataTemplateSelector
  {
    public CellTemplatesCollection CellTemplates { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      var node = item as DocumentInfoNode;

      if (node != null)
      {
        // if no templates return default
        if (CellTemplates == null)
          return base.SelectTemplate(item, container);

        // no templates were provided
        if (!CellTemplates.Any())
          return base.SelectTemplate(item, container);

        // On duplicate types the first matching entry wins. Example: with entries for types A and
        // B, a node of type B gets the second entry, and a node of type C gets the first.
        var template = CellTemplates.FirstOrDefault(t => t.TemplateType == node.Value.PropertyType);

        // A matched entry whose DataTemplate is null also falls back to the first entry's
        // template.
        return template?.DataTemplate ?? CellTemplates[0].DataTemplate;
      }

      return base.SelectTemplate(item, container);
    }
  }

  /// <summary>
  /// Pairs one property type with the template used for cells of that type.
  /// </summary>
  public sealed class CellTemplate
  {
    public MxdInfoPropertyType TemplateType { get; set; }
    public DataTemplate DataTemplate { get; set; }
  }
}
