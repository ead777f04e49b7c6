/*
 * Wraps a thematic-mapper TMField for binding; a new instance starts with a small-integer field,
 * and Field reads or replaces the wrapped model.
 */
using SoldeVik.IxdaVan.Tools.ThematicMapper;


namespace SoldeVik.IxdaVan.UI.ViewModel
{
	public class FieldViewModel : DynamicViewModel<TMField>
	{
		public FieldViewModel()
		{
            Model = new TMField() { FieldType = Core.XtFieldType.esriFieldTypeSmallInteger };
		}

		public FieldViewModel(TMField field)
			: base(field)
		{
		}

		public TMField Field
		{
			get { return this.Model; }
			set { this.Model = value; }
		}
	}
}
