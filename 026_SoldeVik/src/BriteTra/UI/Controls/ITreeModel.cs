/*
 * Tree source queried per parent object for its children and whether any exist.
 */
using System.Collections;

namespace BriteTra.UI.Controls
{
  public interface ITreeModel
  {
    IEnumerable GetChildren(object parent);
    bool HasChildren(object parent);
  }
}
