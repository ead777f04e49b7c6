/*
 * Stacks child controls vertically, each wrapped in its own HidingPanel docked to the top, and
 * raises events when those panels are entered or lose focus. AddControl wraps a control once, maps
 * it to its panel in m_controlMapping and places the panel by level. ShowPanel and RemoveControl
 * find the panel through the same map. Focus events feed panel_Enter and panel_LostFocus, which
 * raise PanelSelected and PanelDeselected with the panel name and SelectionKey.
 */
using System.Drawing;
using System.Windows.Forms;
using System;
using IxdaVan;
namespace MetadataEditor.UI.Controls
{
    internal class HidePanelGroup : UserControl
    {
        /// <summary>
        /// Keyed by the wrapped control itself, so each control gets at most one panel and later
        /// lookups need the original control instance.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<Control, HidingPanel> m_controlMapping = new System.Collections.Generic.Dictionary<Control, HidingPanel>();
        /// <summary>
        /// Passed unchanged into every HidingPanelEventArgs, so handlers can tell which group
        /// raised the event.
        /// </summary>
        private string m_group;
        public event EventHandler<HidingPanelEventArgs> PanelSelected;
        public event EventHandler<HidingPanelEventArgs> PanelDeselected;
        public string SelectionKey
        {
            get
            {
                return m_group;
            }
            set
            {
                m_group = value;
            }
        }
        /// <summary>
        /// Uses the control's current Text as the panel name.
        /// </summary>
        public void AddControl(Control c)
        {
            if (c == null)
            {
                throw new ArgumentNullException("control");
            }
            AddControl(c.Text, c);
        }
        public void AddControl(string name, Control c)
        {
            if (c == null)
            {
                throw new ArgumentNullException("control");
            }
            // A level of -1 always takes the BringToFront branch, which puts the new panel below
            // every top-docked sibling.
            AddControl(name, -1, c);
        }
        public void AddControl(string name, int level, Control c)
        {
            if (c == null)
            {
                throw new ArgumentNullException("control");
            }
            // Adding a control that is already mapped is silently ignored, so its panel keeps its
            // original name and position.
            if (!m_controlMapping.ContainsKey(c))
            {
                HidingPanel hidingPanel = CreateTab(name, c);
                Controls.Add(hidingPanel);
                // Controls.Count already includes the new panel here. WinForms docks from the
                // highest child index down, so level 0 maps to the last index and docks uppermost.
                // For example, adding a fourth panel with level 1 gives index 4 - 1 - 1 = 2.
                if (level >= 0 && level < Controls.Count)
                {
                    Controls.SetChildIndex(hidingPanel, Controls.Count - 1 - level);
                }
                else
                {
                    hidingPanel.BringToFront();
                }
                m_controlMapping.Add(c, hidingPanel);
            }
        }
        public void RemoveControl(Control c)
        {
            // Only a mapped control is removed. Layout is suspended so removing the panel triggers
            // a single relayout.
            if (m_controlMapping.TryGetValue(c, out HidingPanel hidingPanel))
            {
                SuspendLayout();
                Controls.Remove(hidingPanel);
                m_controlMapping.Remove(c);
                ResumeLayout();
            }
        }
        /// <summary>
        /// Re-shows the tab that was created when the <paramref name="control"/> was added.
        /// If the text has been changed since, the tab name is updated with the new one.
        /// The tab is then given focus.
        /// </summary>
        /// <param name="control">The control to be shown.</param>
        public void ShowPanel(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if (m_controlMapping.TryGetValue(control, out HidingPanel hidingPanel))
            {
                // Copies the control's current Text onto the panel so a renamed control shows its
                // new caption.
                if (hidingPanel.Text != control.Text)
                {
                    hidingPanel.Text = control.Text;
                }
                hidingPanel.IsHidden = false;
                hidingPanel.Focus();
            }
        }
        private HidingPanel CreateTab(string name, Control c)
        {
            // The panel's Name comes from the caller, while its Text comes from the control. Its
            // extra 30 pixels of height leave room for the 27-pixel top offset of the wrapped
            // control.
            HidingPanel hidingPanel = new HidingPanel()
            {
                Text = c.Text,
                Name = name,
                Size = new Size(Width, c.Height + 30)
            };
            c.Location = new Point(14, 27);
            // The width leaves a 14-pixel left margin and a 14-pixel right margin. The left and
            // right anchors keep these margins as the panel resizes.
            c.Size = new Size(Width - 21 - 7, c.Height);
            c.Anchor = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
            c.Padding = new Padding(2, 4, 2, 2);
            hidingPanel.Enter += panel_Enter;
            // Both handlers act only when the sender is a HidingPanel, so these control events
            // raise nothing unless the wrapped control is itself a HidingPanel.
            c.GotFocus += panel_Enter;
            c.LostFocus += panel_LostFocus;
            hidingPanel.Controls.Add(c);
            hidingPanel.Dock = DockStyle.Top;
            return hidingPanel;
        }
        private void panel_Enter(object sender, EventArgs e)
        {
            if (sender is HidingPanel panel)
            {
                // fire a selected event.
                EventHandler<HidingPanelEventArgs> invoker = PanelSelected;
                if (invoker == null)
                {
                    return;
                }
                HidingPanelEventArgs args = new HidingPanelEventArgs(panel.Name, m_group, panel);

                // Handlers are called one by one in subscription order. If one throws, the later
                // ones are not called.
                Delegate[] delegates = invoker.GetInvocationList();
                for (int i = 0; i < delegates.Length; i++)
                {
                    ((EventHandler<HidingPanelEventArgs>)delegates[i])(sender, args);
                }
            }
        }
        private void panel_LostFocus(object sender, EventArgs e)
        {
            if (sender is HidingPanel panel)
            {
                // fire a deselected event.
                EventHandler<HidingPanelEventArgs> invoker = PanelDeselected;
                if (invoker == null)
                {
                    return;
                }
                // Carries the same name, group and panel as the selected event, so handlers can
                // pair the two events.
                HidingPanelEventArgs args = new HidingPanelEventArgs(panel.Name, m_group, panel);

                Delegate[] delegates = invoker.GetInvocationList();
                for (int i = 0; i < delegates.Length; i++)
                {
                    ((EventHandler<HidingPanelEventArgs>)delegates[i])(sender, args);
                }
            }
        }
    }
}
