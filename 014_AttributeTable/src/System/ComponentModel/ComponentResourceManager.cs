/*
 * Stands in for the framework ComponentResourceManager. It creates the real System.ComponentModel
 * type through reflection and forwards ApplyResources, GetObject and GetString to it, always
 * passing an explicit culture. That culture is UICulture: a process-wide override once one is set,
 * and CurrentUICulture otherwise. Each MethodInfo is looked up on first use and cached per
 * instance.
 */
using System.Globalization;
using System.Reflection;

namespace System.ComponentModel {
	internal class ComponentResourceManager {
		private static CultureInfo _userCultureInfo;
		private readonly Type _resourceManagerClass;
		private readonly object _resourceManagerInstance;
		private MethodInfo _applyResourcesMethodInfo;

		private MethodInfo _getObject;

		private MethodInfo _getString;

		internal ComponentResourceManager(Type type) {
			// The assembly of Container is searched for the real type by full name. Activator
			// passes the given type as the constructor argument.
			Assembly assembly = typeof (Container).Assembly;
			this._resourceManagerClass = assembly.GetType("System.ComponentModel.ComponentResourceManager");
			this._resourceManagerInstance = Activator.CreateInstance(this._resourceManagerClass, type);
		}

		internal static CultureInfo UICulture {
			get {
				return _userCultureInfo ?? CultureInfo.CurrentUICulture;
			}
			set {
				if (value == null) {
					throw new ArgumentNullException("value");
				}
				// Only the first non-null assignment takes effect, and later ones are ignored
				// without error.
				if (_userCultureInfo != null) {
					return;
				}
				_userCultureInfo = value;
			}
		}

		internal void ApplyResources(object value, string objectName) {
			MethodInfo method = this._applyResourcesMethodInfo
			                    ?? (this._applyResourcesMethodInfo = this._resourceManagerClass.GetMethod("ApplyResources",
				                    new[] {
					                    typeof (object),
					                    typeof (string),
					                    typeof (CultureInfo)
				                    }));
			// Invoke wraps any exception thrown by the real method in a TargetInvocationException.
			method.Invoke(this._resourceManagerInstance, new[] {
				value,
				objectName,
				UICulture
			});
		}

		internal object GetObject(string name) {
			MethodInfo method = this._getObject ?? (this._getObject = this._resourceManagerClass.GetMethod("GetObject",
				new[] {
					typeof (string),
					typeof (CultureInfo)
				}));
			return method.Invoke(this._resourceManagerInstance, new object[] {
				name,
				UICulture
			});
		}

		internal string GetString(string name) {
			MethodInfo method = this._getString ?? (this._getString = this._resourceManagerClass.GetMethod("GetString",
				new[] {
					typeof (string),
					typeof (CultureInfo)
				}));
			return (string)method.Invoke(this._resourceManagerInstance, new object[] {
				name,
				UICulture
			});
		}
	}
}
