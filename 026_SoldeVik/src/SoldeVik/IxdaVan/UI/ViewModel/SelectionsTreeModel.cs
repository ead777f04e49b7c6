/*
 * Exposes a flat list of selection wrappers as a tree model. A null parent means the root, which
 * is this collection. Any other parent is expanded only if it is itself an ITreeModel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using SoldeVik.IxdaVan.UI.Common.DragAndDrop;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class SelectionsTreeModel : ObservableCollection<SelectionExtensionItemWrapper>, ITreeModel
    {
        #region ctors

        public SelectionsTreeModel()
        { }

        public SelectionsTreeModel(IEnumerable<SelectionExtensionItemWrapper> coll)
            : base(coll) { }

        #endregion

        #region ITreeModel Members

        /// <summary>
        /// A parent that is not an ITreeModel returns null, meaning a leaf.
        /// </summary>
        public IEnumerable GetChildren(object parent)
        {
            if (parent == null) { return this; }

            ITreeModel model = parent as ITreeModel;
            return model == null
                ? null
                : model.GetChildren(null);
        }

        /// <summary>
        /// Reads at most one child; true only when GetChildren is non-null and yields something.
        /// </summary>
        public bool HasChildren(object parent)
        {
            IEnumerable children = GetChildren(parent);
            return children == null
                ? false
                : children.Cast<object>().Any();
        }

        #endregion
    }
}
