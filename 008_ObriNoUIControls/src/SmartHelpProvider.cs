/*
 * A help provider that keeps its own per-control tables for help keyword, help string, navigator
 * and show-help flag. Setting any of these values rebinds the control: while its show-help flag is
 * true, the control's HelpRequested and QueryAccessibilityHelp events are handled here. A help
 * request either opens the HelpNamespace file through Help.ShowHelp or shows the help string in a
 * tooltip. The tooltip is anchored to a transparent, borderless 2×2 form that is moved to the
 * mouse position, and a key press or loss of focus on that form hides both of them.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ObriNo.UI.Controls
{
    [Description("HelpProvider with support of multi-languages.")]
    [ToolboxBitmap(typeof(HelpProvider))]
    [ToolboxItemFilter("System.Windows.Forms")]
    [ProvideProperty("HelpKeyword", typeof(Control))]
    [ProvideProperty("HelpString", typeof(Control))]
    [ProvideProperty("HelpNavigator", typeof(Control))]
    [ProvideProperty("ShowHelp", typeof(Control))]
    public class SmartHelpProvider : HelpProvider
    {
        /// <summary>
        /// Tooltip that shows the help string popups, and the invisible form it is anchored to;
        /// both are created in the constructor and disposed with the provider.
        /// </summary>
        private ToolTip _tooltipHelper;
        private Form    _tooltipParentForm;
        /// <summary>
        /// Controls whose events are currently hooked, so that handlers are added at most once per
        /// control and can be removed later.
        /// </summary>
        private readonly Hashtable _boundControls;
        /// <summary>
        /// Per-control settings keyed by Control; a missing entry means the default returned by the
        /// matching Get method.
        /// </summary>
        private readonly Hashtable _helpStrings;
        private readonly Hashtable _keywords;
        private readonly Hashtable _navigators;
        private readonly Hashtable _showHelp;

        #region Properties
        /// <summary>
        /// Colors and balloon style are passed straight through to the internal tooltip.
        /// </summary>
        [Localizable(true)]
        [DefaultValue(typeof(Color), "InfoText")]
        public Color ForeColor
        {
            get { return _tooltipHelper.ForeColor; }
            set { _tooltipHelper.ForeColor = value; }
        }

        [Localizable(true)]
        [DefaultValue(typeof(Color), "Info")]
        public Color BackColor
        {
            get { return _tooltipHelper.BackColor; }
            set { _tooltipHelper.BackColor = value; }
        }

        [Localizable(true)]
        [DefaultValue(false)]
        public bool IsBalloon
        {
            get { return _tooltipHelper.IsBalloon; }
            set { _tooltipHelper.IsBalloon = value; }
        }
        #endregion

        #region Constructors

        public SmartHelpProvider()
        {
            // Runs before the tables are created, so it must not touch any of them.
            InitInternalControls();
            _boundControls = new Hashtable();
            _helpStrings = new Hashtable();
            _keywords = new Hashtable();
            _navigators = new Hashtable();
            _showHelp = new Hashtable();
        }

        #endregion

        #region Override methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && _tooltipHelper != null)
                _tooltipHelper.Dispose();
            if (disposing && _tooltipParentForm != null)
                _tooltipParentForm.Dispose();
            base.Dispose(disposing);
        }

        [DefaultValue(null)]
        [Localizable(true)]
        public override string GetHelpKeyword(Control ctl)
        {
            return (string) _keywords[ctl];
        }

        [DefaultValue(HelpNavigator.AssociateIndex)]
        [Localizable(true)]
        public override HelpNavigator GetHelpNavigator(Control ctl)
        {
            object navigator = _navigators[ctl];
            // A control that was never given a navigator reports AssociateIndex.
            return navigator != null ? (HelpNavigator) navigator : HelpNavigator.AssociateIndex;
        }

        [DefaultValue(null)]
        [Localizable(true)]
        public override string GetHelpString(Control ctl)
        {
            return (string) _helpStrings[ctl];
        }

        [Localizable(true)]
        public override bool GetShowHelp(Control ctl)
        {
            object value = _showHelp[ctl];
            // With no stored entry the flag reads as false, so a control counts as not bound until
            // a setter turns it on.
            return (value != null && ((bool) value));
        }

        public override void ResetShowHelp(Control ctl)
        {
            // Removing the entry makes GetShowHelp return false for this control.
            _showHelp.Remove(ctl);
        }

        public override void SetHelpKeyword(Control ctl, string keyword)
        {
            _keywords[ctl] = keyword;
            // A non-empty keyword also turns help on; an empty or null keyword leaves the flag as
            // it was.
            if (!string.IsNullOrEmpty(keyword))
                SetShowHelp(ctl, true);
            UpdateEventBinding(ctl);
        }

        public override void SetHelpNavigator(Control ctl, HelpNavigator navigator)
        {
            // Values outside the numeric range from Topic to TopicId, inclusive, throw
            // InvalidEnumArgumentException before anything is stored.
            if (!IsEnumValid(navigator, (int)navigator, (int)HelpNavigator.Topic, (int)HelpNavigator.TopicId))
                throw new InvalidEnumArgumentException("navigator", (int)navigator, typeof(HelpNavigator));

            _navigators[ctl] = navigator;
            // Any valid navigator turns help on for the control.
            SetShowHelp(ctl, true);
            UpdateEventBinding(ctl);
        }

        public override void SetHelpString(Control ctl, string helpString)
        {
            _helpStrings[ctl] = helpString;
            // A non-empty help string also turns help on; an empty or null string leaves the flag
            // as it was.
            if (!string.IsNullOrEmpty(helpString))
                SetShowHelp(ctl, true);
            UpdateEventBinding(ctl);
        }

        public override void SetShowHelp(Control ctl, bool value)
        {
            _showHelp[ctl] = value;
            // Attaches or detaches the control's handlers to match the new flag.
            UpdateEventBinding(ctl);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// mousePosition is in screen coordinates. The anchor form is moved there and then shown
        /// with the control's form as owner, or with no owner when ctl is null. The tooltip is
        /// placed at the anchor's client point for that position, so it opens under the cursor.
        /// </summary>
        public void ShowPopup(Control ctl, string helpString, Point mousePosition)
        {
            // The anchor is hidden first, so a popup that is still open is replaced rather than
            // stacked.
            if (_tooltipParentForm.Visible)
                _tooltipParentForm.Hide();
            _tooltipParentForm.Location = mousePosition;
            _tooltipParentForm.Show(ctl != null ? ctl.FindForm() : null);
            _tooltipHelper.Show(helpString, _tooltipParentForm, _tooltipParentForm.PointToClient(mousePosition));
        }

        #endregion

        #region Private methods

        private void InitInternalControls()
        {
            _tooltipHelper = new ToolTip();
            // A short delay and no fading or animation make the tooltip appear at once on request.
            _tooltipHelper.AutomaticDelay = 50;
            // ShowAlways keeps the tooltip visible even though its owner form is not the active
            // window.
            _tooltipHelper.ShowAlways = true;
            _tooltipHelper.UseFading = false;
            _tooltipHelper.UseAnimation = false;

            // Anchor form: borderless, fully transparent, fixed at 2×2 pixels and placed off
            // screen at -1024,-1024 until ShowPopup moves it.
            _tooltipParentForm = new Form();
            _tooltipParentForm.StartPosition = FormStartPosition.Manual;
            _tooltipParentForm.FormBorderStyle = FormBorderStyle.None;
            _tooltipParentForm.Size = new Size(2, 2);
            _tooltipParentForm.MaximumSize = new Size(2, 2);
            _tooltipParentForm.Location = new Point(-1024, -1024);
            _tooltipParentForm.Opacity = 0.0;
            // A key press on the anchor or loss of its focus closes the popup.
            _tooltipParentForm.KeyDown += HideHelpForm;
            _tooltipParentForm.LostFocus += HideHelpForm;
            _tooltipParentForm.ShowInTaskbar = false;
            _tooltipParentForm.TopLevel = true;
        }

        private void HideHelpForm(object sender, EventArgs e)
        {
            if (_tooltipParentForm.Visible)
            {
                _tooltipHelper.Hide(_tooltipParentForm);
                _tooltipParentForm.Hide();
            }
        }

        /// <summary>
        /// Handles a help request in priority order. A held mouse button with a help string gives a
        /// popup. Otherwise, with a HelpNamespace, a keyword opens that topic with the stored
        /// navigator, and without a keyword the file opens at the navigator. Otherwise a help
        /// string gives a popup. Example: F1 with no button held, an empty keyword, help "x" and
        /// HelpNamespace set opens the file at the navigator, and "x" is not shown.
        /// </summary>
        private void OnControlHelp(object sender, HelpEventArgs hevent)
        {
            // Any popup left from an earlier request is closed before the request is handled.
            if (_tooltipParentForm.Visible)
                _tooltipParentForm.Hide();

            Control ctl = (Control) sender;
            string help = GetHelpString(ctl);
            string keyword = GetHelpKeyword(ctl);
            HelpNavigator navigator = GetHelpNavigator(ctl);

            // Controls with help turned off get no response here, and the event stays unhandled.
            if (GetShowHelp(ctl))
            {
                // Control.MouseButtons reads the buttons held at this moment, so this branch
                // applies only while a button is pressed during the request.
                if (Control.MouseButtons != MouseButtons.None && !string.IsNullOrEmpty(help))
                {
                    if (ctl != null)
                        ShowPopup(ctl, help, hevent.MousePos);
                    hevent.Handled = true;
                }

                if (!hevent.Handled && HelpNamespace != null)
                {
                    if (!string.IsNullOrEmpty(keyword))
                    {
                        Help.ShowHelp(ctl, HelpNamespace, navigator, keyword);
                        hevent.Handled = true;
                    }

                    if (!hevent.Handled)
                    {
                        Help.ShowHelp(ctl, HelpNamespace, navigator);
                        hevent.Handled = true;
                    }
                }

                if (!hevent.Handled && !string.IsNullOrEmpty(help) && ctl != null)
                {
                    ShowPopup(ctl, help, hevent.MousePos);
                    hevent.Handled = true;
                }

                if (!hevent.Handled && HelpNamespace != null)
                {
                    Help.ShowHelp(ctl, HelpNamespace);
                    hevent.Handled = true;
                }
            }
        }

        private void OnQueryAccessibilityHelp(object sender, QueryAccessibilityHelpEventArgs e)
        {
            Control ctl = (Control)sender;

            // Gives accessibility clients the same help string, keyword and namespace that a help
            // request would use.
            e.HelpString = GetHelpString(ctl);
            e.HelpKeyword = GetHelpKeyword(ctl);
            e.HelpNamespace = HelpNamespace;
        }

        private void UpdateEventBinding(Control ctl)
        {
            // Hooks the handlers once, when help becomes enabled, and records the control so a
            // later call does not hook them a second time.
            if (GetShowHelp(ctl) && !_boundControls.ContainsKey(ctl))
            {
                ctl.HelpRequested += OnControlHelp;
                ctl.QueryAccessibilityHelp += OnQueryAccessibilityHelp;
                _boundControls[ctl] = ctl;
            }
            else if (!GetShowHelp(ctl) && _boundControls.ContainsKey(ctl))
            {
                ctl.HelpRequested -= OnControlHelp;
                ctl.QueryAccessibilityHelp -= OnQueryAccessibilityHelp;
                _boundControls.Remove(ctl);
            }
        }

        /// <summary>
        /// Checks only the integer value against the inclusive minValue..maxValue range; the value
        /// passes if the enum defines its members in one contiguous block.
        /// </summary>
        public static bool IsEnumValid(Enum enumValue, int value, int minValue, int maxValue) {
            return value >= minValue && value <= maxValue;
        }

        #endregion
    }
}
