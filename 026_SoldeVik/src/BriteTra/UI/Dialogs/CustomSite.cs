/*
 * Hosts one component under a name and a design-mode flag, gives it a private container of its
 * own, and also acts as a service provider. Services are stored in a dictionary keyed by the
 * generic type they were added under, and GetService returns null when nothing matches.
 */
namespace BriteTra.UI.Dialogs {
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Collections.Generic;

    public sealed class CustomSite : IServiceProvider, ISite {
        /// <summary>
        /// Created with the site and never replaced, so ISite.Container always returns the same
        /// instance.
        /// </summary>
        private readonly IContainer container = new Container();

        /// <summary>
        /// Stays null until the first AddService call, which is why RemoveService and GetService
        /// check for null first.
        /// </summary>
        private Dictionary<Type, object> services;

        private IComponent component;
        private bool designMode;
        private string name;

        public IComponent Component {
            get {
                return component;
            }
            set {
                component = value;
            }
        }

        IContainer ISite.Container {
            get {
                return container;
            }
        }

        public bool DesignMode {
            get {
                return designMode;
            }
            set {
                designMode = value;
            }
        }

        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }

        public void AddService<T>(T service) where T: class {
            if (services == null) {
                services = new Dictionary<Type, object>();
            }

            // Keyed by T rather than the object's runtime type, so AddService<IFoo>(foo) is found
            // only through typeof(IFoo); adding under the same T again replaces the earlier entry.
            services[typeof(T)] = service;
        }

        public void RemoveService<T>() where T : class {
            if (services != null) {
                services.Remove(typeof(T));
            }
        }

        object IServiceProvider.GetService(Type serviceType) {
            object result = null;

            if (services != null) {
                // TryGetValue leaves result null when serviceType has no entry.
                services.TryGetValue(serviceType, out result);
            }

            return result;
        }
    }
}
