/*
 * Hosts named groups of panels and shows one group at a time inside a scrollable user control,
 * with an optional header docked above. AddPanel and AddGroup create each group on demand as a
 * hidden child control docked to fill, subscribe to its selection events, and record it in a
 * sorted map keyed by name. SelectGroupPanel hides the group shown before and reveals the
 * requested one. Selection events raised by any group are passed on to this control's own
 * subscribers, each handler called separately so that one failure is logged instead of stopping
 * the rest.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SoldeVik.Utils.Logging;
using ResourceLoading;

namespace MetadataEditor.UI.Controls
{
    public class HidePanelsControl : UserControl
    {
        private const string DefaultGroupName = "Default";
        private Control _header;
        /// <summary>
        /// The one group left visible; null until the first SelectGroup or SelectGroupPanel call.
        /// </summary>
        private HidePanelGroup _selectedGroup;
        /// <summary>
        /// Group controls keyed by name, ordered by the default string comparer; every entry is
        /// also a child in Controls, so adding or removing a group must update both.
        /// </summary>
        readonly SortedList<string, HidePanelGroup> _groups;
        private EventHandler<HidePanelSelectEventArgs> _panelSelected;
        private EventHandler<HidePanelSelectEventArgs> _panelUnselected;

        /// <summary>
        /// 任何面板选中时触发该事件
        /// </summary>
        public event EventHandler<HidePanelSelectEventArgs> PanelSelected
        {
            // Subscribers go into the backing field that OnGroupPanelSelected copies and invokes,
            // not into a compiler-generated event field.
            add { this._panelSelected = (EventHandler<HidePanelSelectEventArgs>) Delegate.Combine(this._panelSelected, value); }
            remove { this._panelSelected = (EventHandler<HidePanelSelectEventArgs>) Delegate.Remove(this._panelSelected, value); }
        }

        /// <summary>
        /// 任何面板取消选中时触发该事件
        /// </summary>
        public event EventHandler<HidePanelSelectEventArgs> PanelUnselected
        {
            add { this._panelUnselected = (EventHandler<HidePanelSelectEventArgs>)Delegate.Combine(this._panelUnselected, value); }
            remove { this._panelUnselected = (EventHandler<HidePanelSelectEventArgs>)Delegate.Remove(this._panelUnselected, value); }
        }

        public HidePanelsControl()
        {
            // AutoScroll is on here and on each group, so oversized content can scroll.
            this.AutoScroll = true;
            this._groups = new SortedList<string, HidePanelGroup>();
        }

        public void AddPanel(string groupName, string controlName, Control panel)
        {
            // Passes -1 as the index, leaving placement to HidePanelGroup.AddControl.
            this.AddPanel(groupName, controlName, -1, panel);
        }

        public void AddPanel(string groupName, string controlName, int index, Control panel)
        {
            if (panel == null)
            {
                throw new ArgumentNullException(ResourceLoader.LookupString(38747));
            }
            if (groupName == null)
            {
                // A null group name falls back to a name from the resource table, so AddPanel and
                // RemovePanel called with null address the same group.
                groupName = ResourceLoader.LookupString(38737);
            }
            if (controlName == null)
            {
                // Without an explicit name, the panel's Text becomes its label within the group.
                controlName = panel.Text;
            }
            HidePanelGroup panelGroup;
            if (!this._groups.TryGetValue(groupName, out panelGroup))
            {
                panelGroup = new HidePanelGroup(groupName);
                panelGroup.Dock = DockStyle.Fill;
                panelGroup.AutoScroll = true;
                // New groups start hidden and only SelectGroupPanel makes one visible, so adding
                // panels never changes which group is shown.
                panelGroup.Visible = false;

                // Hooking the group's events here is what lets PanelSelected and PanelUnselected
                // report selections from every group.
                panelGroup.PanelSelected += this.OnGroupPanelSelected;
                panelGroup.PanelUnselected += this.OnGroupPanelUnselected;
                base.Controls.Add(panelGroup);
                this._groups.Add(groupName, panelGroup);
            }
            panelGroup.AddControl(controlName, index, panel);
        }

        public void RemovePanel(string groupName, Control panel)
        {
            if (panel == null)
            {
                throw new ArgumentNullException(ResourceLoader.LookupString(38747));
            }
            if (groupName == null)
            {
                groupName = ResourceLoader.LookupString(38737);
            }
            HidePanelGroup panelGroup;
            // An unknown group name is ignored, so removing from a missing group does nothing.
            if (this._groups.TryGetValue(groupName, out panelGroup))
            {
                panelGroup.RemoveControl(panel);
            }
        }

        public void MovePanel(string oldGroupName, string newGroupName, Control panel)
        {
            if (panel == null)
            {
                throw new ArgumentNullException(ResourceLoader.LookupString(38747));
            }
            // The static string.Equals treats two nulls as equal, so a move between identical
            // names, null to null included, leaves the panel where it is.
            if (string.Equals(oldGroupName, newGroupName))
            {
                return;
            }
            this.RemovePanel(oldGroupName, panel);
            // The panel is re-added under its Name, not the label it had before, at the group's
            // default position.
            this.AddPanel(newGroupName, panel.Name, panel);
        }

        public void MovePanel(string oldGroupName, string newGroupName, int index, Control panel)
        {
            if (panel == null)
            {
                throw new ArgumentNullException(ResourceLoader.LookupString(38747));
            }
            // This overload has no same-group check, so passing one name for both groups removes
            // the panel and re-inserts it at index within that group.
            this.RemovePanel(oldGroupName, panel);
            this.AddPanel(newGroupName, panel.Name, index, panel);
        }

        public void AddGroup(string groupKey)
        {
            // SortedList.ContainsKey throws ArgumentNullException for a null key; an existing key
            // is left as it is, so AddGroup can be called repeatedly.
            bool flag = this._groups.ContainsKey(groupKey);
            if (!flag)
            {
                HidePanelGroup panelGroup = new HidePanelGroup(groupKey);
                panelGroup.Dock = DockStyle.Fill;
                panelGroup.AutoScroll = true;
                panelGroup.Visible = false;

                panelGroup.PanelSelected += this.OnGroupPanelSelected;
                panelGroup.PanelUnselected += this.OnGroupPanelUnselected;
                base.Controls.Add(panelGroup);
                this._groups.Add(groupKey, panelGroup);
            }
        }

        public void RemoveGroup(string groupKey)
        {
            if (groupKey == null)
            {
                throw new ArgumentNullException(ResourceLoader.LookupString(38761));
            }
            HidePanelGroup control;
            if (this._groups.TryGetValue(groupKey, out control))
            {
                // Removing from both the map and Controls keeps the two in step.
                this._groups.Remove(groupKey);
                base.Controls.Remove(control);
            }
        }

        public void Clear()
        {
            // Each group is detached from Controls before the map is cleared; the header is not in
            // the map and stays.
            foreach (KeyValuePair<string, HidePanelGroup> current in this._groups)
            {
                base.Controls.Remove(current.Value);
            }
            this._groups.Clear();
        }

        public void SelectGroup(string groupName)
        {
            this.SelectGroupPanel(groupName, null);
        }

        public void SelectGroupPanel(string groupName, Control control)
        {
            HidePanelGroup panelGroup;
            // A null name makes TryGetValue throw ArgumentNullException; an unknown name throws
            // KeyNotFoundException below.
            bool flag = this._groups.TryGetValue(groupName, out panelGroup);
            if (!flag)
            {
                throw new KeyNotFoundException(ResourceLoader.LookupString(38754));
            }
            // Visibility changes only when switching groups. For example, with A shown, selecting
            // B hides A, shows B and brings it to the front, while selecting A again goes straight
            // to SelectControl.
            if (this._selectedGroup != panelGroup)
            {
                HidePanelGroup panelGroup2 = this._selectedGroup;
                if (panelGroup2 != null)
                {
                    panelGroup2.Visible = false;
                }
                this._selectedGroup = panelGroup;
                panelGroup.Visible = true;
                panelGroup.BringToFront();
            }
            // A null control switches groups without selecting a panel inside it.
            if (control != null)
            {
                panelGroup.SelectControl(control);
            }
        }

        public Control Header
        {
            get
            {
                return this._header;
            }
            set
            {
                // Assigning the current header again does nothing, which avoids removing and
                // re-adding the same control.
                if (this._header == value)
                {
                    return;
                }
                if (this._header != null)
                {
                    this.Controls.Remove(this._header);
                    this._header = null;
                }
                if (value == null)
                {
                    return;
                }
                this._header = value;
                this._header.Dock = DockStyle.Top;
                this.Controls.Add(this._header);
                // WinForms docks controls from the back of the z-order first, so sending the
                // header back lets it claim the top strip before the fill-docked groups take the
                // rest.
                this._header.SendToBack();
            }
        }

        private void OnGroupPanelSelected(object sender, HidePanelSelectEventArgs e)
        {
            // Copying the field first means handlers added or removed during the loop do not
            // affect this raise.
            EventHandler<HidePanelSelectEventArgs> value = this._panelSelected;
            bool flag = value == null;
            if (!flag)
            {
                // Each subscriber is invoked separately, so an exception from one is logged and
                // the rest still run; the group's sender is passed through unchanged.
                Delegate[] invocationList = value.GetInvocationList();
                Delegate[] array = invocationList;
                int num = 0;
                while (true)
                {
                    bool flag2 = num < array.Length;
                    while (!flag2)
                    {
                        return;
                    }
                    EventHandler<HidePanelSelectEventArgs> eventHandler = (EventHandler<HidePanelSelectEventArgs>)array[num];
                    try
                    {
                        eventHandler(sender, e);
                    }
                    catch (Exception error)
                    {
                        Logger.Error(error);
                    }
                    num++;
                }
            }
        }

        private void OnGroupPanelUnselected(object sender, HidePanelSelectEventArgs e)
        {
            // Same isolated dispatch as OnGroupPanelSelected, for the unselected event.
            EventHandler<HidePanelSelectEventArgs> value = this._panelUnselected;
            bool flag = value == null;
            if (!flag)
            {
                Delegate[] invocationList = value.GetInvocationList();
                Delegate[] array = invocationList;
                int num = 0;
                while (true)
                {
                    bool flag2 = num < array.Length;
                    while (!flag2)
                    {
                        return;
                    }
                    EventHandler<HidePanelSelectEventArgs> eventHandler = (EventHandler<HidePanelSelectEventArgs>)array[num];
                    try
                    {
                        eventHandler(sender, e);
                    }
                    catch (Exception error)
                    {
                        Logger.Error(error);
                    }
                    num++;
                }
            }
        }
    }
}
