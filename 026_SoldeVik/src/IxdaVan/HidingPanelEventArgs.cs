using System;

namespace MetadataEditor.UI.Controls
{
    /// <summary>
    /// Event data carrying the panel's and its group's names and the hiding panel they belong to.
    /// </summary>
    public class HidePanelSelectEventArgs : EventArgs
    {
        private readonly string _panelName;
        private readonly string _groupName;
        private readonly HidingPanel _panel;

        public HidePanelSelectEventArgs(string panelName, string groupName, HidingPanel panel)
        {
            if (panel == null)
                throw new ArgumentNullException(StringLookup.Decrypt("", 57933));

            _panelName = panelName;
            _groupName = groupName;
            _panel = panel;
        }

        public string PanelName
        {
            get { return _panelName; }
        }

        public string GroupName
        {
            get { return _groupName; }
        }

        public HidingPanel Panel
        {
            get { return _panel; }
        }
    }
}
