/*
 * Builds the tree node for one dataset with a child node for each field, followed by one subtype
 * root node only when the dataset has subtypes.
 */
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  public class XtDomainUsageDatasetViewModel : XtTreeViewItemViewModel
  {
    public XtDomainUsageDatasetViewModel(XtTreeViewItemViewModel parent, Dataset dataset)
      : base(parent, false)
    {
      Name = dataset.Name;
      foreach (Field fld in dataset.Fields)
      {
        Children.Add(new XtDomainUsageFieldViewModel(this, fld.Name));
      }
      // With no subtypes no empty subtype node is added, so field nodes are then the only
      // children.
      if (dataset.Subtypes.Count > 0)
        Children.Add(new XtDomainUsageSubtypeRootViewModel(this, dataset.Subtypes));
    }

    public string Name { get; private set; }
  }
}
