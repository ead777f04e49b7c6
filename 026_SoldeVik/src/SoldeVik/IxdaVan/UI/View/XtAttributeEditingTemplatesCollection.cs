using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;

using SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro.Attributes;

namespace SoldeVik.IxdaVan.UI.View{
	/// <summary>
	/// Implement a Collection of attribute editing templates
	/// </summary>
	public sealed class XtAttributeEditingTemplatesCollection : List<XtAttributeEditingTemplate>{}

	/// <summary>
	/// DataTemplate selecttor based on attribute editing control
	/// </summary>
	internal sealed class XtAttributeEditingTemplateSelector : DataTemplateSelector
	{
		/// <summary>
		/// Collection of selection templates
		/// </summary>
		public XtAttributeEditingTemplatesCollection Templates { get; set; }

		/// <summary>
        /// Selects a data template based off the value of item.  When overridden
        /// in a derived class, allows the styling application to provide custom
        /// logic for choosing the template used to display the content.
        /// </summary>
        /// <param name="item">
        /// The data content.
        /// </param>
        /// <param name="container">
        /// The container in which the data template will used.
        /// </param>
        /// <returns>
        /// Returns a DataTemplate or null.
        /// </returns>
        public override DataTemplate SelectTemplate(
            object item,
            DependencyObject container)
        {
            var dataContext = item as AttributeViewModel;
            if (dataContext == null)
            {
                var dataPresenter = ((ContentPresenter)container).TemplatedParent as ContentPresenter;
                var cell = dataPresenter.Parent as DataGridCell;
                dataContext = cell.DataContext as AttributeViewModel;
            }
            if (dataContext != null && Templates != null)
            {
                var targetType = XtAttributeEditingType.ReadOnly;
                if (dataContext.IsEditable)
                {
                    var type = dataContext.Type;
                    switch (type)
                    {
                        case XtAttributeType.SmallInteger:
                        case XtAttributeType.Integer:
                            targetType = XtAttributeEditingType.Int;
                            break;
                        case XtAttributeType.Single:
                        case XtAttributeType.Double:
                            targetType = XtAttributeEditingType.Float;
                            break;
                        case XtAttributeType.String:
                        case XtAttributeType.GUID:
                            targetType = XtAttributeEditingType.String;
                            break;
                        case XtAttributeType.Date:
                            targetType = XtAttributeEditingType.Date;
                            break;
                        case XtAttributeType.Raster:
                            targetType = XtAttributeEditingType.Raster;
                            break;
                        case XtAttributeType.Blob:
                            targetType = XtAttributeEditingType.Blob;
                            break;
                    }

                    if (dataContext.Model.HasCodedValues)
                    {
                        targetType = XtAttributeEditingType.Domain;
                    }
                    if (dataContext.Model.HasSubtypes)
                    {
                        targetType = XtAttributeEditingType.Subtype;
                    }
                }
                var dataTemplate = Templates.FirstOrDefault(s => s.TemplateType == targetType);
                if (dataTemplate != null && dataTemplate.DataTemplate != null)
                {
                    return dataTemplate.DataTemplate;
                }
            }
            return base.SelectTemplate(item, container);
        }
	}

    /// <summary>
    /// Model of a single attribute editing template.
    /// </summary>
    public sealed class XtAttributeEditingTemplate
    {
        /// <summary>
        /// Type of the attribute editing template.
        /// </summary>
        public XtAttributeEditingType TemplateType { get; set; }

        /// <summary>
        /// DataTemplate used to render the attribute editing control.
        /// </summary>
        public DataTemplate DataTemplate { get; set; }
    }
}
