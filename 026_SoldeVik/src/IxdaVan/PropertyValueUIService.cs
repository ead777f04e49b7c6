/*
 * Implements the designer property-value UI service. Registered handlers are chained into one
 * multicast delegate, and a request for a property's items runs all of them against a shared list
 * and returns the collected items as an array.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace IxdaVan
{
	internal sealed class PropertyValueUIService : IPropertyValueUIService
	{
		private EventHandler _itemsChanged;
		private PropertyValueUIHandler _valueUIHandler;
		
		public event EventHandler PropertyUIValueItemsChanged
		{
			add => _itemsChanged = (EventHandler)Delegate.Combine(_itemsChanged, value);
			remove => _itemsChanged = (EventHandler)Delegate.Remove(_itemsChanged, value);
		}
		
		private event PropertyValueUIHandler ValueUIHandlers
		{
			add => _valueUIHandler += value;
			remove => _valueUIHandler -= value;
		}
		
		public PropertyValueUIItem[] GetPropertyUIValueItems(ITypeDescriptorContext context, PropertyDescriptor propDesc)
		{
			if (_valueUIHandler == null)
				return new PropertyValueUIItem[0];
			var arrayList = new System.Collections.ArrayList();
			// Every handler appends to the same list, so the result holds items from all handlers
			// in registration order.
			_valueUIHandler(context, propDesc, arrayList);
			if (arrayList.Count == 0)
				return new PropertyValueUIItem[0];
			var arrayPropertyUiValueItems = new PropertyValueUIItem[arrayList.Count];
			arrayList.CopyTo(arrayPropertyUiValueItems);
			return arrayPropertyUiValueItems;
		}
		
		public void NotifyPropertyValueUIItemsChanged()
		{
			// Copying the delegate first keeps a concurrent unsubscribe from nulling it between
			// the check and the call.
			var eventHandler = _itemsChanged;
			eventHandler?.Invoke(this, EventArgs.Empty);
		}

		void IPropertyValueUIService.RemovePropertyValueUIHandler(PropertyValueUIHandler newHandler) => ValueUIHandlers -= newHandler;
		
		void IPropertyValueUIService.AddPropertyValueUIHandler(PropertyValueUIHandler newHandler) => ValueUIHandlers += newHandler;
	}
}
