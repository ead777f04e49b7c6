/*
 * Edits the list of vector spatial representations by using one
 * MD_VectorSpatialRepresentationPanel as the item editor of a CollectionBasePanel. The list is
 * read from the MetadataManager and written back to it.
 */
using Metadata.Standards.NAP.AL;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;

namespace Metadata.Standards.NAP.UI.Panels
{
	[MetadataPanel("Vector spatial representation")]
	public class MD_VectorSpatialRepresentationListPanel : CollectionBasePanel<ListableAbstractData, MD_VectorSpatialRepresentation>
	{
		public MD_VectorSpatialRepresentationListPanel() : base(new MD_VectorSpatialRepresentationPanel())
		{
		    ComboBoxCaption = Resources.Container_VSRL_ComboBoxCaption;
			ComboBoxItemCaption = Resources.Container_VSRL_ComboBoxItemCaption;
			ComboBoxHelp = Resources.Container_VSRL_ComboBoxHelp;
            NewItemText = Resources.Container_VSRL_NewItemText;
		}

		protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
		{
			return manager.GetMD_VectorSpatialRepresentationList();
		}

		protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
		{
			// The as cast yields null when data is not a ListableAbstractData, so the manager then
			// receives null.
			manager.SetMD_VectorSpatialRepresentationList(data as ListableAbstractData);
		}
	}
}
