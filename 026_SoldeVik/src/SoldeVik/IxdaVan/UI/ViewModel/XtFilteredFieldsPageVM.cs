/*
 * Provides a fields page whose choices are limited to numeric field types.
 */
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Service;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtFilteredFieldsPageVM : XtFieldsPageVM
    {
        public XtFilteredFieldsPageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName, bool supportMultiselect = true) : base(tool, toolVM, primaryParamName, supportMultiselect)
        {
            // Only Double, Single, Integer and SmallInteger fields are offered.
            ViewModel.FieldTypes = new[]{XtFieldType.Double, XtFieldType.Single, XtFieldType.Integer, XtFieldType.SmallInteger};
        }
    }
}
