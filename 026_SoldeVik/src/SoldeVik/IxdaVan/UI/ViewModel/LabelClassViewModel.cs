/*
 * Wraps an AnnotationClass in the dynamic view model base so it can be edited and observed.
 */
using SoldeVik.IxdaVan.Tools.ThematicMapper;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class LabelClassViewModel : DynamicViewModel
    <AnnotationClass>
    {
        #region ctor
        public LabelClassViewModel(AnnotationClass labelClass) : base(labelClass)
        {

        }

        #endregion

       
    }
}
