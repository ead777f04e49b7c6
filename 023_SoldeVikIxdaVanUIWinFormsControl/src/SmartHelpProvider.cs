/*
 * Keeps each control's help keyword, string, navigator and ShowHelp flag in its own hashtables
 * keyed by the control. It hooks HelpRequested and QueryAccessibilityHelp only while a control's
 * ShowHelp is true. Help strings appear as a ToolTip on a tiny, fully transparent borderless form
 * moved to the mouse position. Keywords and navigators go to Help.ShowHelp with HelpNamespace.
 * Setting a navigator, or a non-empty keyword or string, turns ShowHelp on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using System.Windows.Forms;

namespace SoldeVik.IxdaVan.UI.WinFormsControls {

	/// <summary>
	/// HelpProvider with support of multi-languages.
	/// </summary>
	[ToolboxBitmap(typeof(HelpProvider))]
	[Description("HelpProvider with support of multi-languages.")]
    [ToolboxItemFilter("System.Windows.Forms")]
    [ProvideProperty("ShowHelp", typeof(Control))]
    [ProvideProperty("HelpKeyword", typeof(Control))]
    [ProvideProperty("HelpString", typeof(Control))]
    [ProvideProperty("HelpNavigator", typeof(Control))]
    public class SmartHelpProvider : HelpProvider {
		private ToolTip _tooltipHelper;
		private Form _tooltipParentForm;

        /// <summary>
        /// Records which controls already have the handlers attached, so UpdateEventBinding never
        /// subscribes twice.
        /// </summary>
        private readonly Hashtable _boundControls;
        private readonly Hashtable _helpStrings;
        private readonly Hashtable _keywords;
        private readonly Hashtable _navigators;
        private readonly Hashtable _showHelp;

		public SmartHelpProvider() : base() {
			InitInternalControls();
			_boundControls = new Hashtable();
			_helpStrings = new Hashtable();
			_keywords = new Hashtable();
			_navigators = new Hashtable();
			_showHelp = new Hashtable();
		}

		private void InitInternalControls() {
			_tooltipHelper = new ToolTip();
			_tooltipHelper.AutomaticDelay = 50;
			_tooltipHelper.ShowAlways = true;
			_tooltipHelper.UseFading = false;
			_tooltipHelper.UseAnimation = false;
			// A 2x2, zero-opacity form parked off-screen at -1024,-1024 serves only as the
			// ToolTip's owner; ShowPopup moves it to the mouse, and a key press or focus loss
			// hides it.
			_tooltipParentForm = new Form();
			_tooltipParentForm.StartPosition = FormStartPosition.Manual;
			_tooltipParentForm.FormBorderStyle = FormBorderStyle.None;
			_tooltipParentForm.Size = new Size(2, 2);
			_tooltipParentForm.MaximumSize = new Size(2, 2);
			_tooltipParentForm.Location = new Point(-1024, -1024);
			_tooltipParentForm.Opacity = 0;
			_tooltipParentForm.KeyDown += HideHelpForm;
			_tooltipParentForm.LostFocus += HideHelpForm;
			_tooltipParentForm.ShowInTaskbar = false;
			_tooltipParentForm.TopLevel = true;
		}

		[DefaultValue(typeof(Color), "InfoText"), Localizable(true)]
		public Color ForeColor {
			get { return _tooltipHelper.ForeColor; }
			set { _tooltipHelper.ForeColor = value; }
		}

		[DefaultValue(typeof(Color), "Info"), Localizable(true)]
		public Color BackColor {
			get { return _tooltipHelper.BackColor; }
			set { _tooltipHelper.BackColor = value; }
		}

		[DefaultValue(false), Localizable(true)]
		public bool IsBalloon {
			get { return _tooltipHelper.IsBalloon; }
			set { _tooltipHelper.IsBalloon = value; }
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (_tooltipHelper != null) _tooltipHelper.Dispose();
				if (_tooltipParentForm != null) _tooltipParentForm.Dispose();
			}
			base.Dispose(disposing);
		}

		[DefaultValue(null), Localizable(true)]
		public override string GetHelpKeyword(Control ctl) {
			return (string)_keywords[ctl];
		}

		/// <summary>
		/// Controls with no stored navigator report AssociateIndex.
		/// </summary>
		[DefaultValue(HelpNavigator.AssociateIndex), Localizable(true)]
		public override HelpNavigator GetHelpNavigator(Control ctl) {
			object o = _navigators[ctl];
			if (o != null) return (HelpNavigator)o;
            return HelpNavigator.AssociateIndex;
		}

		[DefaultValue(null), Localizable(true)]
		public override string GetHelpString(Control ctl) {
			return (string)_helpStrings[ctl];
		}

		[Localizable(true)]
		public override bool GetShowHelp(Control ctl) {
			object o = _showHelp[ctl];
			if (o == null) return false;
			return (bool)o;
		}

		public override void ResetShowHelp(Control ctl) {
			_showHelp.Remove(ctl);
		}

		public override void SetHelpKeyword(Control ctl, string keyword) {
			_keywords[ctl] = keyword;
			if (!String.IsNullOrEmpty(keyword)) SetShowHelp(ctl, true);
			this.UpdateEventBinding(ctl);
		}

		public override void SetHelpNavigator(Control ctl, HelpNavigator navigator) {
			// Accepts values from Topic through TopicId inclusive and throws
			// InvalidEnumArgumentException for anything outside that range.
			if (!IsEnumValid(navigator, (int)navigator,
                (int)HelpNavigator.Topic,
                (int)HelpNavigator.TopicId)) {
				throw new InvalidEnumArgumentException("navigator", (int)navigator, typeof(HelpNavigator));
			}
			_navigators[ctl] = navigator;
			SetShowHelp(ctl, true);
			this.UpdateEventBinding(ctl);
		}

		public override void SetHelpString(Control ctl, string helpString) {
			_helpStrings[ctl] = helpString;
			if (!String.IsNullOrEmpty(helpString)) SetShowHelp(ctl, true);
			this.UpdateEventBinding(ctl);
		}

		public override void SetShowHelp(Control ctl, bool value) {
			_showHelp[ctl] = value;
			this.UpdateEventBinding(ctl);
		}

		private void HideHelpForm(object sender, EventArgs e) {
			if (!_tooltipParentForm.Visible) return;
			_tooltipHelper.Hide(_tooltipParentForm);
			_tooltipParentForm.Hide();
		}

		/// <summary>
		/// Hides any open popup, then does nothing unless ShowHelp is on. When a mouse button is
		/// down and a help string exists, the string is shown as a popup. Otherwise, with
		/// HelpNamespace set, the help file opens at the keyword, or by navigator alone when there
		/// is no keyword. Without a namespace, the help string is used as a popup.
		/// </summary>
		private void OnControlHelp(object sender, HelpEventArgs hevent) {
		    
			if (_tooltipParentForm.Visible) 
			    _tooltipParentForm.Hide();

			var helpedControl = (Control)sender;
			
			string helpString = this.GetHelpString(helpedControl);
			string keyWord = this.GetHelpKeyword(helpedControl);
			var navigator = this.GetHelpNavigator(helpedControl);
			if (!this.GetShowHelp(helpedControl)) return;
			// A pressed mouse button marks help requested by clicking rather than by F1.
			if (Control.MouseButtons != MouseButtons.None && !String.IsNullOrEmpty(helpString)) {
				if (helpedControl != null) {
                    this.ShowPopup(helpedControl, helpString, hevent.MousePos);
					hevent.Handled = true;
				}
				hevent.Handled = true;
			}
			// Once a namespace is set, this block always marks the event handled, so the later
			// fallbacks run only without one.
			if (!hevent.Handled && this.HelpNamespace != null) {
				if (!String.IsNullOrEmpty(keyWord)) {
					Help.ShowHelp(helpedControl, this.HelpNamespace, navigator, keyWord);
                    hevent.Handled = true;
				}
				if (!hevent.Handled) {
					Help.ShowHelp(helpedControl, this.HelpNamespace, navigator);
					hevent.Handled = true;
				}
			}
			if (!hevent.Handled && !String.IsNullOrEmpty(helpString) && helpedControl != null) {
				this.ShowPopup(helpedControl, helpString, hevent.MousePos);
				hevent.Handled = true;
			}
			if (hevent.Handled || this.HelpNamespace == null) return;
            Help.ShowHelp(helpedControl, HelpNamespace);
            hevent.Handled = true;
		}

		/// <summary>
		/// Accessibility clients receive the same string, keyword and namespace that F1 help uses.
		/// </summary>
		private void OnQueryAccessibilityHelp(object sender, QueryAccessibilityHelpEventArgs e) {
			var helpedControl = (Control)sender;
			
            e.HelpString = this.GetHelpString(helpedControl);
            e.HelpKeyword = this.GetHelpKeyword(helpedControl);
			e.HelpNamespace = this.HelpNamespace;
		}

        /// <summary>
        /// Attaches both handlers when ShowHelp turns on for an unbound control, and detaches them
        /// when it turns off for a bound one; other cases change nothing.
        /// </summary>
        private void UpdateEventBinding(Control ctl) {
            if (this.GetShowHelp(ctl) && !_boundControls.ContainsKey(ctl)) {
                ctl.HelpRequested += OnControlHelp;
                ctl.QueryAccessibilityHelp += OnQueryAccessibilityHelp;
                _boundControls[ctl] = ctl;
            } else if (!this.GetShowHelp(ctl) && _boundControls.ContainsKey(ctl)) {
                ctl.HelpRequested -= OnControlHelp;
                ctl.QueryAccessibilityHelp -= OnQueryAccessibilityHelp;
                _boundControls.Remove(ctl);
            }
        }

		/// <summary>
		/// Checks inclusive bounds only; for example, with a range of 0 to 3, a value of 4 fails.
		/// </summary>
		public static bool IsEnumValid(Enum enumValue, int value, int minValue, int maxValue) {
			return (value >= minValue) && (value <= maxValue);
		}

		/// <summary>
		/// The mouse point is in screen coordinates: the hidden form is moved there and shown owned
		/// by the control's form, and the ToolTip is placed at that point converted to the form's
		/// client coordinates.
		/// </summary>
		public void ShowPopup(Control ctl, string helpString, Point mousePosition) {
			if (_tooltipParentForm.Visible) 
			    _tooltipParentForm.Hide();

	        _tooltipParentForm.Location = mousePosition;

            _tooltipParentForm.Show(ctl != null ? ctl.FindForm() : null);
			_tooltipHelper.Show(helpString, _tooltipParentForm, _tooltipParentForm.PointToClient(mousePosition));
		}

    }
}
