using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro.Attributes;

namespace SoldeVik.IxdaVan.UI.View{
	/// <summary>
	/// Implement a Collection of geometry info item templates
	/// </summary>
	public sealed class XtGeometryInfoItemTemplatesCollection : List<XtGeometryInfoItemTemplate> { }

	/// <summary>
	/// DataTemplate selecttor based on geometry info item type
	/// </summary>
	internal sealed class XtGeometryInfoItemTemplateSelector : DataTemplateSelector
	{

		/// <summary>
		/// Collection of templates
		/// </summary>
		public XtGeometryInfoItemTemplatesCollection Templates { get; set; }

		/// <summary>
		/// Selects a data template based on the kind of geometry info item
		/// </summary>
		/// <param name="item">The data content.</param>
		/// <param name="container">The container in which the data template will used.</param>
		/// <returns>Returns a DataTemplate or null.</returns>
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			var attribute = item as AttributeViewModel;
			if (attribute == null || Templates == null)
				return base.SelectTemplate(item, container);
            XtGeometryInfoItemType targetType = XtGeometryInfoItemType.Number;
            if (attribute is PointAttributeViewModel)
            {
                targetType = XtGeometryInfoItemType.Point;
            }
            if (attribute is EnvelopeAttributeViewModel)
            {
                targetType = XtGeometryInfoItemType.Extent;
            }
            var dataTemplate = Templates.FirstOrDefault(s => s.TemplateType == targetType);
			if (dataTemplate != null && dataTemplate.DataTemplate != null)
			{
                return dataTemplate.DataTemplate;
			}
		    return base.SelectTemplate(item, container);
		}
	}

    /// <summary>
    /// Model of a single geometry info item template.
    /// </summary>
    public sealed class XtGeometryInfoItemTemplate
    {
        /// <summary>
        /// Type of the geometry info item template.
        /// </summary>
        public XtGeometryInfoItemType TemplateType { get; set; }

        /// <summary>
        /// DataTemplate used to render the geometry info item.
        /// </summary>
        public DataTemplate DataTemplate { get; set; }
    }
}
