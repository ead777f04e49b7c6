using System.Windows.Forms;
using MetadataEditor.Common.UI;

namespace MetadataEditor.Common {
    /// <summary>
    /// A metadata editor window that <see cref="MetadataEditorCreator"/> fills with the panels of a template.
    /// </summary>
    public interface IMetadataEditor {
        HelpProvider Helper { get; }

        void AddPanel(string groupKey, string groupName, MetadataPanelBase panel);
    }
}
