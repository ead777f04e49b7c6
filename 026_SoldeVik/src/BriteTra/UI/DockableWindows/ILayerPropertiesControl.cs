/*
 * Contract for a control that takes one or many selected property sources, refreshes its grid,
 * checks changes, clears and sets background text.
 */
using System.Collections.Generic;

namespace BriteTra.UI.DockableWindows
{
  public interface ILayerPropertiesControl
  {
    void SetSelectedObj(object propertySource);
    void SetSelectedObjs(IEnumerable<object> propertySources);
    void CheckChanges();
    void RefreshPropertyGrid();
    void Clean();
    object SelectedObject { get; }
    void SetBackgroundText(string text);
  }
}
