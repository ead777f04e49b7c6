/*
 * Declares a delegate that loads an attribute value from AttributeEventArgs, and an ITreeModel
 * interface for IdentifyPro items that adds a Name.
 */
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;
using SoldeVik.IxdaVan.UI.View;
using System.Windows;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	public delegate IXtAttributeValue LoadAttributeValue(AttributeEventArgs e);

	public interface IIdentifyProUiItem : ITreeModel
	{
		string Name { get; }
	}
}
