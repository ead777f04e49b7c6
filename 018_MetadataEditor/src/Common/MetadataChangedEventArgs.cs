/*
 * Event data that stores a panel reference as given, null included, and exposes it read-only.
 */
using System;
using MetadataEditor.Common.UI;

namespace MetadataEditor.Common {
    public class MetadataChangedEventArgs : EventArgs {
        private readonly MetadataPanelBase _panel;


        public MetadataChangedEventArgs(MetadataPanelBase panel) {
            _panel = panel;
        }


        public MetadataPanelBase Panel {
            get {
                return _panel;
            }
        }
    }
}
