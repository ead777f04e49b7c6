/*
 * Supplies a tree's structure on demand: the children of a parent and whether the parent has any.
 */
using System.Collections;
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.UI.View
{
    public interface ITreeModel
    {
        IEnumerable GetChildren(object parent);
        bool HasChildren(object parent);
    }
}
