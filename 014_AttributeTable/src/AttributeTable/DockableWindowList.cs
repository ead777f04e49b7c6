/*
 * Keeps a list of open dockable attribute-table windows and, beside it, the TabbedAttrTableControl
 * that each window hosts. Both lists are kept at the same positions, so the control at index i
 * belongs to the window at index i. Add fills both lists, and the remove methods clear the same
 * position in each. AddNewWindow opens a window through DockableWindowSlots but refuses once the
 * cap is reached. Only appending is supported: inserting and setting by index throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ESRI.ArcGIS.Framework;
using SoldeVik.AttributeInfo.UI;
using SoldeVik.AttributeInfo.UI.DockableWindow;

namespace AttributeTable
{
  internal class DockableWindowList : IList<IDockableWindow>
  {
    /// <summary>
    /// Only AddNewWindow checks this cap. Calling Add directly does not.
    /// </summary>
    private const int MaxDocableTables = 5;
    private readonly IApplication _app;
    /// <summary>
    /// Position-aligned with the control list below. Any change to one list has to make the same
    /// change to the other.
    /// </summary>
    private readonly List<IDockableWindow> _dockabledockableWindows = new List<IDockableWindow>();
    private readonly List<TabbedAttrTableControl> _dockabledockableWindowControls =
                       new List<TabbedAttrTableControl>();

    internal DockableWindowList(IApplication inApplication)
    {
      _app = inApplication;
    }

    /// <summary>
    /// Returns the new window's index, or -1 when the list is full. For example, with two windows
    /// open the new window gets index 2.
    /// </summary>
    internal int AddNewWindow()
    {
      if (IsFull)
        return -1;
      Add(DockableWindowSlots.OpenWindow(_app));
      return Count - 1;
    }

    internal bool IsFull
    {
      get { return Count >= MaxDocableTables; }
    }

    internal IList<TabbedAttrTableControl> TabbedControls
    {
      get { return _dockabledockableWindowControls; }
    }
    #region Accessors

    /// <summary>
    /// Finds the window's position and returns the control stored at that same position.
    /// </summary>
    internal TabbedAttrTableControl GetTabbedControl(IDockableWindow inDockableWindow)
    {
      int idx = _dockabledockableWindows.IndexOf(inDockableWindow);
      if (idx < 0)
        throw new ApplicationException("Invalid index");
      return _dockabledockableWindowControls[idx];
    }

    internal int IndexOfTabbedWindow(DockableTabbedWindow inTabbedWindow)
    {
      return _dockabledockableWindowControls.IndexOf(inTabbedWindow.attrTableControl);
    }
    #endregion

    public IEnumerator<IDockableWindow> GetEnumerator()
    {
      return _dockabledockableWindows.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    public void Add(IDockableWindow item)
    {
      _dockabledockableWindows.Add(item);
      // The control is read from the UserData of the window just appended, and that UserData must
      // be a DockableTabbedWindow.
      DockableTabbedWindow tabbedWindow = this[Count - 1].UserData as DockableTabbedWindow;
      if (tabbedWindow == null)
        throw new ApplicationException(ResourceLoader.LookupString(14532));
      _dockabledockableWindowControls.Add(tabbedWindow.attrTableControl);
    }

    public void Clear()
    {
      _dockabledockableWindows.Clear();
      _dockabledockableWindowControls.Clear();
    }

    public bool Contains(IDockableWindow item)
    {
      return _dockabledockableWindows.Contains(item);
    }

    public void CopyTo(IDockableWindow[] array, int arrayIndex)
    {
      _dockabledockableWindows.CopyTo(array, arrayIndex);
    }

    public bool Remove(IDockableWindow item)
    {
      // The control is removed first, at the window's position. For a window not in the list,
      // IndexOf gives -1, so RemoveAt throws before the window list is changed.
      _dockabledockableWindowControls.RemoveAt(IndexOf(item));
      return _dockabledockableWindows.Remove(item);
    }

    public int Count
    {
      get { return _dockabledockableWindows.Count; }
    }

    public bool IsReadOnly
    {
      get { return false; }
    }

    public int IndexOf(IDockableWindow item)
    {
      return _dockabledockableWindows.IndexOf(item);
    }

    /// <summary>
    /// Windows can only be appended through Add, so positional insertion is refused.
    /// </summary>
    void IList<IDockableWindow>.Insert(int index, IDockableWindow item)
    {
      throw new NotSupportedException();
    }

    public void RemoveAt(int index)
    {
      // Removes the same position from both lists so they stay aligned.
      _dockabledockableWindowControls.RemoveAt(index);
      _dockabledockableWindows.RemoveAt(index);
    }

    public IDockableWindow this[int index]
    {
      get { return _dockabledockableWindows[index]; }
      set { throw new NotSupportedException(); }
    }
  }
}
