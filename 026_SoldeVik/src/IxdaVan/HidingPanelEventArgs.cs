using System;
using MetadataEditor.UI.Controls;

namespace IxdaVan
{
    /// <summary>
    /// Event data carrying two texts and the hiding panel they belong to.
    /// </summary>
    public class HidingPanelEventArgs : EventArgs
    {
        private readonly string _primaryText;
        private readonly string _secondaryText;
        private readonly HidingPanel _panel;

        public HidingPanelEventArgs(string primaryText, string secondaryText, HidingPanel panel)
        {
            if (panel == null)
                throw new ArgumentNullException(StringLookup.Decrypt("", 57933));

            _primaryText = primaryText;
            _secondaryText = secondaryText;
            _panel = panel;
        }

        public string PrimaryText
        {
            get { return _primaryText; }
        }

        public string SecondaryText
        {
            get { return _secondaryText; }
        }

        public HidingPanel Panel
        {
            get { return _panel; }
        }
    }
}
