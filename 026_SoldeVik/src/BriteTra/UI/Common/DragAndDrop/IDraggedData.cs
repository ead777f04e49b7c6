using System.Collections.Generic;

namespace BriteTra.UI.Common.DragAndDrop
{
  /// <summary>
  /// Dragged data store.
  /// </summary>
  public interface IDraggedData
  {
    /// <summary>
    /// Holds keyed values carried along with the drag; it is read-only as a property, but the
    /// dictionary itself can be changed.
    /// </summary>
    IDictionary<string, object> Values { get; }

    /// <summary>
    /// Value to be passed from the drag position to drop.
    /// </summary>
    object Tag { get; }
  }
}
