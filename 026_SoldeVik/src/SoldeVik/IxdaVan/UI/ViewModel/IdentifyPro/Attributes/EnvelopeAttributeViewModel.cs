/*
 * Shows an extent-valued attribute, with its X and Y bounds as display text and its Z bounds as
 * nested attribute view models. Every property reads the current Value again, and the Z view
 * models are built only once, in the constructor.
 */
using System.Text;
using SoldeVik.IxdaVan.Tools.IdentifyPro;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro.Attributes
{
	public class EnvelopeAttributeViewModel : AttributeViewModel
	{
		public EnvelopeAttributeViewModel(IXtAttribute attribute)
			: base(attribute)
		{
			// Z view models are made only when both bounds exist, so HasZ depends on both.
			if (Extent.ZMin != null && Extent.ZMax != null)
			{
				ZMin = new AttributeViewModel(Extent.ZMin);
				ZMax = new AttributeViewModel(Extent.ZMax);
			}
		}

		XtEnvelopeInfo Extent
		{
			// Casts the current Value on each access, so Value must hold an XtEnvelopeInfo.
			get { return (XtEnvelopeInfo)Value; }
		}

		public object XMin
		{
			get { return Extent.XMin.GetValueAsText(true); }
		}

		public object XMax
		{
			get { return Extent.XMax.GetValueAsText(true); }
		}

		public object YMin
		{
			get { return Extent.YMin.GetValueAsText(true); }
		}

		public object YMax
		{
			get { return Extent.YMax.GetValueAsText(true); }
		}

		public bool HasZ
		{
			get { return ZMin != null && ZMax != null; }
		}

		public AttributeViewModel ZMin { get; }
		public AttributeViewModel ZMax { get; }

		/// <summary>
		/// Builds one line per bound; the Z lines use the nested view models' "alias: value" form.
		/// </summary>
		public override string ToString()
		{
			var sb = new StringBuilder();

			sb.AppendLine("XMin: " + Extent.XMin.GetValueAsText(false));
			sb.AppendLine("XMax: " + Extent.XMax.GetValueAsText(false));
			sb.AppendLine("YMin: " + Extent.YMin.GetValueAsText(false));
			sb.AppendLine("YMax: " + Extent.YMax.GetValueAsText(false));
			if (HasZ)
			{
				sb.AppendLine(ZMin.ToString());
				sb.AppendLine(ZMax.ToString());
			}

			return sb.ToString();
		}
	}
}
