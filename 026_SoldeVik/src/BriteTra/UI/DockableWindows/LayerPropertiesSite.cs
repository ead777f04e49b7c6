/*
 * Provides a minimal ISite that also acts as a service provider, so a component placed on it can
 * look up services registered by type. Component, DesignMode and Name are plain stored properties,
 * and the container is a new empty Container.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BriteTra.UI.DockableWindows
{
	public sealed class LayerPropertiesSite : System.IServiceProvider, System.ComponentModel.ISite
	{
		private Dictionary<Type, object> _services;

		public LayerPropertiesSite() {}

		public IComponent Component
		{
			get { return this._component; }
			set { this._component = value; }
		}

		IContainer System.ComponentModel.ISite.Container
		{
			get { return this._container; }
		}

		public bool DesignMode
		{
			get { return this._designMode; }
			set { this._designMode = value; }
		}

		public string Name
		{
			get { return this._name; }
			set { this._name = value; }
		}

		public void AddService<T>(T service) where T : class
		{
			if (_services == null)
				_services = new Dictionary<Type, object>();
			// The key is the generic argument, not the runtime type of the service. Registering
			// the same T again replaces the earlier service.
			_services[typeof(T)] = service;
		}

		public void RemoveService<T>() where T : class
		{
			_services?.Remove(typeof(T));
		}

		private readonly System.ComponentModel.IContainer _container = new System.ComponentModel.Container();

		object System.IServiceProvider.GetService(Type serviceType)
		{
			object obj = null;
			// Returns null before any AddService call and for any unregistered type.
			if (_services != null)
				_services.TryGetValue(serviceType, out obj);
			return obj;
		}

		private System.ComponentModel.IComponent _component;
		private bool _designMode;
		private string _name;
	}
}
