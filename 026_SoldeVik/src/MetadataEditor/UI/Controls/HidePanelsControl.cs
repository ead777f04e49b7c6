/*
 * Keeps named groups of panels, each docked to fill the control, and shows one group at a time.
 * Panels are added to or removed from groups by name; a null group name maps to the default group,
 * and adding to an unknown group creates it hidden. SelectGroupPanel swaps which group is visible
 * and can pass a panel selection on to that group. Selection events from the groups are re-raised
 * through PanelSelected and PanelUnselected, with each subscriber called separately so an
 * exception in one is logged and the rest still run. An optional header is docked above the
 * groups.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IxdaVan;

namespace MetadataEditor.UI.Controls
{
    public class HidePanelsControl : UserControl
    {
        private const string DEFAULT = "Default";
        private Control _header;
        /// <summary>
        /// Group currently shown; null until the first SelectGroupPanel call.
        /// </summary>
        private HidePanelGroup _selectedGroup;
        /// <summary>
        /// Groups keyed by name. SortedList rejects duplicate keys, so callers check for the key
        /// before adding, and it throws ArgumentNullException on a null key.
        /// </summary>
        private readonly SortedList<string, HidePanelGroup> _groups;

        public event EventHandler<HidingPanelEventArgs> PanelSelected;

        public event EventHandler<HidingPanelEventArgs> PanelUnselected;


        public HidePanelsControl()
        {
            AutoScroll = true;

            _groups = new SortedList<string, HidePanelGroup>();
        }


        
        public void AddPanel(string groupName, string controlName, Control panel)
        {
            AddPanel(groupName, controlName, -1, panel);
        }


        public void AddPanel(string groupName, string controlName, int index, Control panel)
        {
            if (panel == null) throw new ArgumentNullException(nameof(panel));
            if (groupName == null) groupName = DEFAULT;
            // With no name given, the panel's Text is used as its name within the group.
            if (controlName == null) controlName = panel.Text;

            HidePanelGroup g;

            // A new group starts hidden, so adding panels never changes which group is shown; only
            // SelectGroupPanel reveals it.
            if (!_groups.TryGetValue(groupName, out g))
            {
                g = new HidePanelGroup(groupName);
                g.Visible = false;
                g.Selected += _g_Selected;
                g.Unselected += _g_Unselected;

                g.Dock = DockStyle.Fill;
                g.AutoScroll = true;

                Controls.Add(g);
                _groups.Add(groupName, g);
            }

            g.AddPanel(controlName, index, panel);
        }

        public void RemovePanel(string groupName, Control panel)
        {
            if (panel == null) throw new ArgumentNullException(nameof(panel));
            if (groupName == null) groupName = DEFAULT;

            HidePanelGroup g;

            if (_groups.TryGetValue(groupName, out g))
            {
                g.RemovePanel(panel);
            }
        }


        public void MovePanel(string oldGroupName, string newGroupName, Control panel)
        {
            if (panel == null) throw new ArgumentNullException(nameof(panel));

            // Only exact string equality counts here: passing null and "Default" still removes the
            // panel and re-adds it to the same group. A moved panel is re-added under panel.Name,
            // not under its earlier name.
            if (string.Equals(oldGroupName, newGroupName)) return;

            RemovePanel(oldGroupName, panel);
            AddPanel(newGroupName, panel.Name, panel);
        }

        public void MovePanel(string oldGroupName, string newGroupName, int index, Control panel)
        {
            if (panel == null) throw new ArgumentNullException(nameof(panel));

            // Unlike the overload above, this one has no same-group check, so a move within one
            // group removes the panel and re-adds it at the given index.
            RemovePanel(oldGroupName, panel);
            AddPanel(newGroupName, panel.Name, index, panel);
        }



        public void AddGroup(string groupKey)
        {
            // An existing group with this key is left unchanged, along with its panels.
            if (!_groups.ContainsKey(groupKey))
            {
                HidePanelGroup g = new HidePanelGroup(groupKey);
                g.Visible = false;
                g.Selected += _g_Selected;
                g.Unselected += _g_Unselected;

                g.Dock = DockStyle.Fill;
                g.AutoScroll = true;

                Controls.Add(g);
                _groups.Add(groupKey, g);
            }
        }

        public void RemoveGroup(string groupKey)
        {
            if (groupKey == null) throw new ArgumentNullException(nameof(groupKey));

            HidePanelGroup g;

            // An unknown key is ignored.
            if (_groups.TryGetValue(groupKey, out g))
            {
                _groups.Remove(groupKey);
                Controls.Remove(g);
            }
        }

        public void Clear()
        {
            // Only group controls are removed; the header stays because it is not stored in
            // _groups.
            foreach (KeyValuePair<string, HidePanelGroup> g in _groups)
            {
                Controls.Remove(g.Value);
            }

            _groups.Clear();
        }

        public void SelectGroup(string groupName)
        {
            SelectGroupPanel(groupName, null);
        }

        public void SelectGroupPanel(string groupName, Control control)
        {
            HidePanelGroup g;

            // An unknown name throws KeyNotFoundException below, and a null name throws from
            // TryGetValue.
            if (_groups.TryGetValue(groupName, out g))
            {
                HidePanelGroup oldGroup = _selectedGroup;
                HidePanelGroup newGroup = g;

                // Reselecting the current group skips the swap, but a given control is still
                // passed on to the group.
                if (oldGroup != newGroup)
                {
                    if (_selectedGroup != null) _selectedGroup.Visible = false;
                    _selectedGroup = g;
                    g.Visible = true;
                    g.BringToFront();
                }

                if (control != null) g.SelectPanel(control);
            }
            else
            {
                throw new KeyNotFoundException();
            }
        }
        
        public Control Header
        {
            get
            {
                return _header;
            }
            set
            {
                // Assigning the current header again does nothing; otherwise the old header is
                // removed before the new one is added.
                if (_header != value)
                {
                    if (_header != null)
                    {
                        Controls.Remove(_header);
                        _header = null;
                    }

                    if (value != null)
                    {
                        _header = value;
                        Controls.Add(_header);

                        _header.Dock = DockStyle.Top;
                        // Docking runs from the back of the z-order, so the header claims the top
                        // strip first and the fill-docked groups get the space below it.
                        _header.SendToBack();
                    }
                }
            }
        }

        private void _g_Selected(object sender, HidingPanelEventArgs e)
        {
            // Each handler is called on its own so an exception from one is logged and the next
            // still runs. The sender passed on is the group, not this control.
            var handlers = PanelSelected?.GetInvocationList();
            if (handlers != null)
            {
                for (int i = 0; i < handlers.Length; i++)
                {
                    EventHandler<HidingPanelEventArgs> h = (EventHandler<HidingPanelEventArgs>)handlers[i];

                    try
                    {
                        h(sender, e);
                    }
                    catch (Exception ex)
                    {
                        SoldeVik.IxdaVan.Logging.Logger.Error(ex);
                    }


                }
            }
        }

        private void _g_Unselected(object sender, HidingPanelEventArgs e)
        {
            // Same per-handler call and logging as _g_Selected, for unselection.
            var handlers = PanelUnselected?.GetInvocationList();
            if (handlers != null)
            {
                for (int i = 0; i < handlers.Length; i++)
                {
                    EventHandler<HidingPanelEventArgs> h = (EventHandler<HidingPanelEventArgs>)handlers[i];

                    try
                    {
                        h(sender, e);
                    }
                    catch (Exception ex)
                    {
                        SoldeVik.IxdaVan.Logging.Logger.Error(ex);
                    }
                }
            }
        }
    }
}
