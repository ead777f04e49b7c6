/*
 * Supplies no-op defaults: a subclass that skips an override ignores SetMetadata input, returns
 * null from GetMetadata and gets no change events or help text.
 */
using System;
using System.Windows.Forms;

namespace MetadataEditor.UI.Panels.EncodingTypePanels
{
    public class EncodingPanelBase : UserControl
    {
        public virtual void SetMetadata(object data)
        {}
        
        public virtual object GetMetadata()
        {
            return null;
        }

        public virtual void SubscribeToChangeData(EventHandler handler)
        {}

        public virtual void InitHelpProvider(HelpProvider helper)
        {}
    }
}
