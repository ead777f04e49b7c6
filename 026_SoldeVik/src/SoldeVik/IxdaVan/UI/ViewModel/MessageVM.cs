/*
 * Wraps a Message in a DynamicViewModel and lets outside code raise a change notification for a
 * named property.
 */
using ObriNo.Licensing.Clients.Messages;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class MessageVM : DynamicViewModel<Message>
    {
        public MessageVM(){}

        public MessageVM(Message message) : base(message){  }

        public void OnPropertyChanged2(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }
    }
}
