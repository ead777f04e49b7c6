using ESRI.ArcGIS.ArcMapUI;

namespace SoldeVik.Common.Extensions {
    // The registrator's document events: the other part of the class, which its first-commit file calls and
    // does not hold. DockToolbar runs on each new or opened document until it drops the handlers.
    public partial class SoldeVikRegistrator {
        private void RegisterEvents() {
            _documentEvents = Application.Document as IDocumentEvents_Event;
            if (_documentEvents == null) {
                return;
            }

            _documentEvents.NewDocument += DockToolbar;
            _documentEvents.OpenDocument += DockToolbar;
        }

        private void UnregisterEvents() {
            if (_documentEvents == null) {
                return;
            }

            _documentEvents.NewDocument -= DockToolbar;
            _documentEvents.OpenDocument -= DockToolbar;
            _documentEvents = null;
        }
    }
}
