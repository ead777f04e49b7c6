/*
 * Gathers property value UI items by calling every registered handler, and raises a change event
 * when asked. Handlers are combined into one private multicast delegate. GetPropertyUIValueItems
 * passes one shared list through all of them and returns the collected items as an array, which is
 * empty when no handler is registered or none adds anything.
 */
namespace IxdaVan {
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Collections;

    internal sealed class PropertyValueUIService2: IPropertyValueUIService {
        public event EventHandler PropertyUIValueItemsChanged;
        /// <summary>
        /// Add and Remove compose handlers with += and -=; removing a handler that was never added
        /// leaves the list as it was.
        /// </summary>
        private event PropertyValueUIHandler valueUIHandlers;

        void IPropertyValueUIService.AddPropertyValueUIHandler(PropertyValueUIHandler newHandler) {
            valueUIHandlers += newHandler;
        }

        void IPropertyValueUIService.RemovePropertyValueUIHandler(PropertyValueUIHandler newHandler) {
            valueUIHandlers -= newHandler;
        }

        public PropertyValueUIItem[] GetPropertyUIValueItems(ITypeDescriptorContext context, PropertyDescriptor propDesc) {
            // Reads the delegate into a local once, so the null check and the call use the same
            // handler list.
            PropertyValueUIHandler handlers = valueUIHandlers;
            if (handlers == null) {
                return new PropertyValueUIItem[0];
            }
            ArrayList arrayList = new ArrayList();

            // Each handler in the invocation list appends to the same ArrayList, in the order the
            // handlers were added.
            handlers(context, propDesc, arrayList);

            if (arrayList.Count == 0) {
                return new PropertyValueUIItem[0];
            }

            PropertyValueUIItem[] array = new PropertyValueUIItem[arrayList.Count];
            // Each element must be a PropertyValueUIItem for the copy into the typed array to
            // succeed.
            arrayList.CopyTo(array);
            return array;
        }

        public void NotifyPropertyValueUIItemsChanged() {
            // Same single read of the delegate before the null check, so the check and the call
            // see one value.
            EventHandler handler = PropertyUIValueItemsChanged;
            if (handler != null) {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
