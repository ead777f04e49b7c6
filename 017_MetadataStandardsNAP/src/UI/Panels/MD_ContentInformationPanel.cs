/*
 * Editor panel adding nothing beyond its base and an empty container.
 */
namespace Metadata.Standards.NAP.UI.Panels
{
    public partial class MD_ContentInformationPanel : MetadataEditorPanel
    {
        public MD_ContentInformationPanel()
        {
            InitializeComponent();
        }
    }
}
