/*
 * Pairs a selection wrapper with its drag payload in one object; it only holds the two values.
 */
namespace BriteTra.Selections
{
  using IxdaVan;

  internal sealed class DraggedDataSelection
  {
    public DraggedDataSelection(SelectionExtensionItemWrapper selection, DragPayload data)
    {
      DraggedData = data;
      Selection = selection;
    }

    public DragPayload DraggedData { get; set; }
    public SelectionExtensionItemWrapper Selection { get; set; }
  }
}
