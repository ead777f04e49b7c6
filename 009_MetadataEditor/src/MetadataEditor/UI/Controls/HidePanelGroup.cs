/*
 * Stacks controls vertically, wrapping each in a collapsible HidingPanel docked to the top, and
 * keeps a map from each wrapped control to its panel. The AddControl overloads all funnel into the
 * three-argument form, which builds the panel, places it in the dock order and records it.
 * SelectControl and RemoveControl find panels through the same map. Focus on a wrapped control, or
 * entry into its panel, raises PanelSelected, and loss of focus raises PanelUnselected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MetadataEditor.UI.Controls
{
	public class HidePanelGroup : UserControl
	{
		#region Private Fields
		private string _groupName;
		/// <summary>
		/// Keyed by the caller's control, not the panel, so focus events raised by a control can be
		/// traced back to its panel.
		/// </summary>
		private readonly Dictionary<Control, HidingPanel> _controls;
		#endregion

		#region Constructors
		public HidePanelGroup( string groupName )
		{
			_groupName = groupName;
			_controls = new Dictionary<Control, HidingPanel>( );

			Size = new Size( 800, 600 );
		}
		#endregion

		#region Events
		public event EventHandler<HidePanelSelectEventArgs> PanelSelected;

		public event EventHandler<HidePanelSelectEventArgs> PanelUnselected;
		#endregion

		#region Properties
		public string GroupName
		{
			get { return _groupName; }
			set { _groupName = value; }
		}
		#endregion

		#region Members
		/// <exception cref="ArgumentNullException">if control is null</exception>
		public void AddControl( Control control )
		{
			if (control == null)
				throw new ArgumentNullException("control");

			AddControl( control.Text, control );
		}

		/// <exception cref="ArgumentNullException">if control is null</exception>
		public void AddControl( string controlName, Control control )
		{
			if ( control == null)
				throw new ArgumentNullException( "control" );

			// -1 is outside the accepted range, so the panel goes after all existing panels.
			AddControl( controlName, -1, control );
		}

		/// <exception cref="ArgumentNullException">if control is null</exception>
		public void AddControl(string controlName, int index, Control control)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			// Adding a control already in the group does nothing, even with a different name or
			// index.
			if(!_controls.ContainsKey(control))
			{
				var panel = CreateHidingPanel(controlName, control);
				Controls.Add(panel);

				// Count already includes the new panel. Top-docked children dock from the highest
				// child index down, so index 0 maps to the highest index and lands at the top.
				// With three panels present, Count is 4 and index 1 gives child index 2.
				// Out-of-range indexes fall to BringToFront, which is child index 0, docked last
				// and so lowest.
				if (index >= 0 && index < Controls.Count)
					Controls.SetChildIndex(panel, (Controls.Count - 1) - index);
				else
					panel.BringToFront();

				_controls.Add(control, panel);
			}
		}

		public void RemoveControl( Control control )
		{
			HidingPanel panel;
			// Controls that were never added are ignored.
			if ( _controls.TryGetValue( control, out panel ) )
			{
				SuspendLayout( );
				Controls.Remove( panel );
				_controls.Remove( control );
				ResumeLayout( );
			}
		}

		/// <exception cref="ArgumentNullException">if control is null</exception>
		public void SelectControl( Control control )
		{
			if ( control == null )
				throw new ArgumentNullException( "control" );
			
			HidingPanel panel;
			if ( _controls.TryGetValue( control, out panel ) )
			{
				// Refreshes the header in case the control's Text changed since it was added, then
				// expands the panel.
				if( panel.Text != control.Text )
					panel.Text = control.Text;

				panel.IsHidden = false;
				panel.Focus( );
			}
		}

		private HidingPanel CreateHidingPanel( string name, Control control )
		{
			var panel = new HidingPanel
			{
				Name = name,
				Text = control.Text,
				Size = new Size( this.Width, control.Height + 30 ),
            	Dock = DockStyle.Top
			};

			// Places the control just below the 23-pixel header label that starts at y 4, and
			// gives it the same Width minus 28 as the label, so the panel height is the control's
			// height plus 30.
			control.Location = new Point( 14, 27 );
			control.Size = new Size( this.Width - 21 - 7, control.Height );
			control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			control.Padding = new Padding( 2, 4, 2, 2 );

			panel.Enter += new EventHandler( OnPanelSelect );
			control.GotFocus += new EventHandler( OnPanelSelect );
			control.LostFocus += new EventHandler( OnPanelUnSelect );
			panel.Controls.Add( control );

			return panel;
		}

		private void OnPanelSelect( object sender, EventArgs e )
		{
			// The sender is the panel for Enter and the wrapped control for GotFocus; a control is
			// mapped back to its panel through the dictionary.
			HidingPanel panel = sender as HidingPanel;
			if (panel == null)
			{
				var control = sender as Control;
				if (control == null || !_controls.TryGetValue(control, out panel))
					return;
			}

			var panelSelected = new HidePanelSelectEventArgs(panel.Name, _groupName, panel);

			if (PanelSelected == null)
				return;

			// Each subscriber is called in turn with the original sender, not this group.
			foreach (EventHandler<HidePanelSelectEventArgs> eventHandler in PanelSelected.GetInvocationList())
				eventHandler(sender, panelSelected);
		}

		private void OnPanelUnSelect( object sender, EventArgs e )
		{
			HidingPanel panel = sender as HidingPanel;
			if (panel == null)
			{
				var control = sender as Control;
				if (control == null || !_controls.TryGetValue(control, out panel))
					return;
			}

			var panelUnSelected = new HidePanelSelectEventArgs(panel.Name, _groupName, panel);

			if (PanelUnselected == null)
				return;

			foreach (EventHandler<HidePanelSelectEventArgs> eventHandler in PanelUnselected.GetInvocationList())
				eventHandler(sender, panelUnSelected);
		}
		#endregion
	}
}
