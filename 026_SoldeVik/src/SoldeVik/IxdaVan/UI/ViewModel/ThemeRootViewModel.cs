/*
 * Root collection of theme view models that also answers tree-model queries: a null parent,
 * meaning the tree's top level, and the root itself both return this collection, and any other
 * object has no children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SoldeVik.IxdaVan.UI.View;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Utils;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.Images;
using Windows.UI.Text;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  public class ThemeRootViewModel : ObservableCollection<ThemeViewModel>, ITreeModel
  {
    public ThemeRootViewModel()
    {
    }

    /// <summary>
    /// Returning null, not an empty list, for items tells HasChildren they are leaves.
    /// </summary>
    public IEnumerable GetChildren(object parent)
    {
      if (parent == null)
        return this;
      if (parent is ThemeRootViewModel)
        return (ThemeRootViewModel)parent;
      else
        return null;
    }

    public bool HasChildren(object parent)
    {
      var children = GetChildren(parent);
      if(children == null)
        return false;

      // Counts by enumerating, so for the root this is true whenever it holds at least one theme.
      return children.Cast<object>().Count() > 0;
    }
  }
}
