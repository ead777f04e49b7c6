/*
 * Shows the georectified grid list by giving the generic collection panel an MD_GeorectifiedPanel
 * and by reading and writing the list through MetadataManager.
 */
using Metadata.Standards.NAP.AL;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
namespace Metadata.Standards.NAP.UI.Panels
{

	[MetadataPanel("Georectified grid information")]
	public class MD_GeorectifiedListPanel : CollectionBasePanel<ListableAbstractData, MD_Georectified>
	{
		public MD_GeorectifiedListPanel() : base(new MD_GeorectifiedPanel())
		{
			base.ComboBoxCaption = Resources.cfk;
			base.ComboBoxItemCaption = Resources.cfl;
			base.ComboBoxHelp = Resources.cfm;
			base.NewItemText = Resources.cfn;
		}

		protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
		{
			return manager.GetMD_GeorectifiedList();
		}

		protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
		{
			// A value that is not a ListableAbstractData reaches the manager as null.
			manager.SetMD_GeorectifiedList(data as ListableAbstractData);
		}
	}
}
