/*
 * Tool strip text box that shows a placeholder caption in its own font and color while it is empty
 * and unfocused. The _needCaption flag marks caption mode. While it is set, Text reports empty and
 * SearchPatternChanged is not raised. Gaining focus clears the caption and restores the saved font
 * and color. Losing focus with empty text brings the caption back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace SoldeVik.IxdaVan.UI.WinFormsControls {
	[ToolboxBitmap(typeof(ToolStripTextBox))]
	[DefaultEvent("SearchPatternChanged")]
	public class SearchToolStripTextBox : ToolStripTextBox {
		private string _caption = "Search";
		private Font _font;
		/// <summary>
		/// Left null until ShowCaption first runs, which then builds an italic copy of the current
		/// font.
		/// </summary>
		private Font _captionFont;
		private bool _needCaption = true;
		private Color _foreColor= SystemColors.ControlText;
		private Color _captionColor = SystemColors.GrayText;

		public event EventHandler SearchPatternChanged;

		[Localizable(true)]
		public string Caption {
			get { return _caption; }
			set {
				_caption = value;
				// The displayed text changes only while the caption is showing.
				if (_needCaption) this.Text = _caption;	
			}
		}

		public Font CaptionFont {
			get { return _captionFont; }
			set { 
				_captionFont = value;
				if (_needCaption) {
					Font = _captionFont;
					Invalidate();
				}
			}
		}
		
		public Color CaptionColor {
			get { return _captionColor; }
			set { 
				_captionColor = value;
				if (_needCaption) {
					this.ForeColor = _captionColor;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// In caption mode the getter reports empty. Setting an empty value in caption mode is
		/// ignored. Setting one while editing switches to caption mode, and non-empty values go
		/// straight to the base text.
		/// </summary>
		public override string Text {
			get { return _needCaption ? String.Empty : base.Text; }
			set {
				if (String.IsNullOrEmpty(value)) {
					if (_needCaption) return; 
					_needCaption = true;
					ShowCaption();
				} else {
					base.Text = value;
				}
			}
		}

		public SearchToolStripTextBox() {
			this.ShowCaption();
		}
		
		public SearchToolStripTextBox(string name) : base(name) {
			this.ShowCaption();
		}
		
		public SearchToolStripTextBox(Control c) : base(c) {
			this.ShowCaption();
		}
		
		protected virtual void OnSearchPatternChanged(EventArgs e) {
			var handler = this.SearchPatternChanged;
			if (handler != null) handler(this, e);
		}

		protected override void OnGotFocus(EventArgs e) {
			base.OnGotFocus (e);
			if (_needCaption) {
				HideCaption();
				_needCaption = false;
			}
		}

		protected override void OnLostFocus(EventArgs e) {
			base.OnLostFocus(e);
			if (!String.IsNullOrEmpty(this.Text)) return;
			_needCaption = true;
			ShowCaption();
		}

		protected override void OnTextChanged(EventArgs e) {
			base.OnTextChanged(e);
			// Text changes that only show the caption do not count as a search pattern change.
			if (_needCaption) return;
			OnSearchPatternChanged(e);
		}

		private void HideCaption() {
			base.Text = String.Empty;
			this.ForeColor = _foreColor;
			this.Font = _font;
		}

		/// <summary>
		/// The current font and color are saved into _font and _foreColor before the caption ones
		/// replace them, so HideCaption can restore them; swapping the order would save the caption
		/// styling instead.
		/// </summary>
		private void ShowCaption() {
			if (_captionFont == null) _captionFont = new Font(this.Font, FontStyle.Italic);
			base.Text = _caption;
			_font = this.Font;
			this.Font = _captionFont;
			_foreColor = this.ForeColor;
			this.ForeColor = _captionColor;
		}
	}
}
