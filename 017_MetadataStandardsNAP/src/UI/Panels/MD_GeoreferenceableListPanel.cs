/*
 * Edits a list of georeferenceable grid entries: the base collection panel lists them in a combo
 * box, edits the selected one in a single item panel, and reads and writes the whole list through
 * the metadata manager.
 */
using System.Windows.Forms; 



using Metadata.Standards.NAP.AL;
using MetadataEditor.Common;
using SoldeVik;
using MetadataEditor.Common.AL;
using MetadataEditor.Common.AL.Data;

namespace Metadata.Standards.NAP.UI.Panels
{
    [MetadataPanel("Georeferenceable grid information")]
    public class MD_GeoreferenceableListPanel : CollectionBasePanel<ListableAbstractData, MD_Georeferenceable>
    {
        /// <summary>
        /// One item editor is created here per list panel and handed to the base.
        /// </summary>
        public MD_GeoreferenceableListPanel()
            : base(new MD_GeoreferenceablePanel())
        {
            this.ComboBoxCaption = Resources.MD_GeoreferenceableList_ComboBoxCaption;
            this.ComboBoxItemCaption = Resources.MD_GeoreferenceableList_ComboBoxItemCaption;
            this.ComboBoxHelp = Resources.MD_GeoreferenceableList_ComboBoxHelp;
            this.NewItemText = Resources.MD_GeoreferenceableList_NewItemText;
        }

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetMD_GeoreferenceableList();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            // The "as" cast gives null for data that is not a ListableAbstractData, so the manager
            // then receives null.
            manager.SetMD_GeoreferenceableList(data as ListableAbstractData);
        }
    }
}
