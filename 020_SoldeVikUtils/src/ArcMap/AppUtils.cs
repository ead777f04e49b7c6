/*
 * Extension helpers read the selection of an ArcMap contents view, which is either one object or
 * an ISet of several, and keep only items of the requested type. Both selection getters fall back
 * to ToEnumerable when the selection is a set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;
using SoldeVik.Utils.Logging;

namespace SoldeVik.Utils.ArcMap
{
  public static class AppUtils
  {
    public static TObject GetSelectedObject<TObject>(this IContentsView contentsView)
      where TObject : class
    {
      if (contentsView != null)
      {
        // A selection that is itself a TObject wins; otherwise the first matching set element is
        // returned, or null if none matches.
        return contentsView.SelectedItem as TObject ??
               (contentsView.SelectedItem is ESRI.ArcGIS.esriSystem.ISet set
				   ? set.ToEnumerable().OfType<TObject>().FirstOrDefault()
				   : null);
      }
      throw new ArgumentNullException("contentsView");
    }

    public static IEnumerable<TObject> GetSelectedObjects<TObject>(this IContentsView contentsView)
      where TObject : class
    {
	  if (contentsView != null)
	  {
		return contentsView.SelectedItem as TObject != null
			 ? new TObject[1] { contentsView.SelectedItem as TObject }
			 : contentsView.SelectedItem is ESRI.ArcGIS.esriSystem.ISet set
			 ? set.ToEnumerable().OfType<TObject>()
			 : Enumerable.Empty<TObject>();
	  }
	  throw new ArgumentNullException("contentsView");
    }

	public static System.Collections.IEnumerable ToEnumerable(this ESRI.ArcGIS.esriSystem.ISet set)
    {
		if (set != null)
		{
			// Rewinds the set so each enumeration starts from its first element.
			set.Reset();

			object obj = set.Next();
			while (obj != null)
			{
				yield return obj;

				obj = set.Next();
			}
		}
		else
		{
			// Being inside an iterator, this throws only when enumeration begins, not at the call.
			throw new ArgumentNullException("set");
		}
	}
  }
}
