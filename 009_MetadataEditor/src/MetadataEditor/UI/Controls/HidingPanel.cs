/*
 * Panel with a clickable gradient header that collapses the panel to a 32-pixel strip and expands
 * it back to its remembered size. Clicking the header and setting IsHidden both go through the
 * same toggle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MetadataEditor.UI.Controls
{
	public class HidingPanel : Panel
	{
		#region Private Fields
		bool _isHidden;
		Size _size;
		LabelGradient _gradientLabel;
		#endregion

		#region Properties
		/// <summary>
		/// The title is stored on the header label, not on the panel itself.
		/// </summary>
		public override string Text
		{
			get { return _gradientLabel.Text; }
			set { _gradientLabel.Text = value; }
		}

		public bool IsHidden
		{
			get { return _isHidden; }
			set
			{
				// Toggles only when the requested state differs, because the toggle just flips
				// whatever the current state is.
				if( _isHidden != value ) ChageVisibility( );
			}
		}
		#endregion

		#region Constructors
		public HidingPanel( )
		{
			// Create the label control
			_gradientLabel = new LabelGradient( );
			_gradientLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			_gradientLabel.BackColor = Color.FromArgb( 223, 238, 221 );
			_gradientLabel.ForeColor = Color.FromArgb( 38, 68, 34 );
			_gradientLabel.Font = new Font( "Segoe UI Semibold", 12F, FontStyle.Bold, GraphicsUnit.Point, ( (byte)( 204 ) ) );
			_gradientLabel.Location = new Point( 14, 4 );
			// Width is read at construction, before any resizing; the right anchor keeps the label
			// stretching with the panel afterwards.
			_gradientLabel.Size = new Size( this.Width - 28, 23 );
			_gradientLabel.Cursor = Cursors.Hand;

			_gradientLabel.GradientColorTwo = Color.FromArgb( 223, 238, 221 );
			_gradientLabel.GradientColorOne = Color.FromArgb( 63, 158, 94 );
			_gradientLabel.GradientMode = LinearGradientMode.Vertical;
			_gradientLabel.BorderStyle = Border3DStyle.Adjust;
			Controls.Add( _gradientLabel );

			_gradientLabel.Click += new EventHandler( OnToggleVisibility );
			_gradientLabel.MouseEnter += new EventHandler( OnMouseEnter );
			_gradientLabel.MouseLeave += new EventHandler( OnMouseLeave );
		}

		protected override void OnHandleCreated( EventArgs e)
		{
			// GrowOnly lets the panel enlarge to fit its child but never shrink below its set
			// size.
			AutoSizeMode = AutoSizeMode.GrowOnly;
			AutoSize = true;
			base.OnHandleCreated( e );
		}
		#endregion

		#region Members
		private void OnMouseEnter( object sender, EventArgs e )
		{
			_gradientLabel.BorderStyle = Border3DStyle.Flat;
		}
		private void OnMouseLeave( object sender, EventArgs e )
		{
			_gradientLabel.BorderStyle = Border3DStyle.Adjust;
		}
		private void OnToggleVisibility( object sender, EventArgs e )
		{
			ChageVisibility( );
		}

		private void ChageVisibility( )
		{
			if ( _isHidden )
			{
				AutoSize = true;
				Size = _size;
				_isHidden = false;
			}
			else
			{
				// AutoSize must go off before shrinking, or the panel would grow back to fit the
				// wrapped control; the full size is saved first so expanding can restore it.
				AutoSize = false;
				_size = this.Size;
				this.Size = new Size( this.Width, 32 );
				_isHidden = true;
			}
		}
		#endregion
	}
}
