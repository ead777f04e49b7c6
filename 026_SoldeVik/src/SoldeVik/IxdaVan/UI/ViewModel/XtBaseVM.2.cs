/*
 * Generic view-model base that adds a typed Model only derived classes can assign.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public abstract class XtBaseVM<TModel> : XtBaseVM
    {
        protected XtBaseVM()
        {

        }

        public TModel Model { get; protected set; }
    }
}
