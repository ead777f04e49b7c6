/*
 * Wraps a resource manager object that is built by reflection from a type found in the assembly
 * defining Container. The constructor creates that object for the given Type. The three forwarding
 * methods resolve their MethodInfo once per instance and then invoke it with the caller's
 * arguments plus UICulture. UICulture is stored in a static field, so it is shared by every
 * instance of this class and can be set only once.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace System.ComponentModel
{
	internal class ComponentResourceManagerIlRgLzxqSCfC
	{
		internal ComponentResourceManagerIlRgLzxqSCfC(Type type)
		{
			Assembly assembly = typeof(Container).Assembly;
			// With false as the second argument, an unresolved name yields null rather than an
			// exception; the name comes from a run-time string helper.
			this.resourceManagerType = assembly.GetType(IxdaVan.eir.akpn("m\0u\0z\0&\0w\0y\0u\0d\0\b\0|\0|\0{\0(\0y\0\f\0}\0w\0w\0\n\0h\0t\0i\0\u007f\0{\0u\0{\0\\\0r", 60999), false);
			// The constructor argument is the Type given to this wrapper, passed to the wrapped
			// type's constructor.
			this.resourceManager = Activator.CreateInstance(this.resourceManagerType, new object[]
			{
				type
			});
		}

		internal static CultureInfo UICulture
		{
			get
			{
				// Falls back to CurrentUICulture on every read while no culture is stored.
				return ComponentResourceManagerIlRgLzxqSCfC.culture ?? CultureInfo.CurrentUICulture;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				// The first value set wins; later sets leave the stored culture unchanged.
				if (ComponentResourceManagerIlRgLzxqSCfC.culture == null)
				{
					ComponentResourceManagerIlRgLzxqSCfC.culture = value;
				}
			}
		}

		internal void ApplyResources(object value, string objectName)
		{
			// Looked up on first use and reused afterwards.
			if (this.applyResourcesMethod == null)
			{
				this.applyResourcesMethod = this.resourceManagerType.GetMethod("ApplyResources", new Type[]
				{
					typeof(object),
					typeof(string),
					typeof(CultureInfo)
				});
			}
			// Exceptions raised inside the target method reach the caller wrapped in a
			// TargetInvocationException.
			this.applyResourcesMethod.Invoke(this.resourceManager, new object[]
			{
				value,
				objectName,
				ComponentResourceManagerIlRgLzxqSCfC.UICulture
			});
		}

		internal object GetObject(string name)
		{
			if (this.getObjectMethod == null)
			{
				this.getObjectMethod = this.resourceManagerType.GetMethod("GetObject", new Type[]
				{
					typeof(string),
					typeof(CultureInfo)
				});
			}
			return this.getObjectMethod.Invoke(this.resourceManager, new object[]
			{
				name,
				ComponentResourceManagerIlRgLzxqSCfC.UICulture
			});
		}

		internal string GetString(string name)
		{
			if (this.getStringMethod == null)
			{
				this.getStringMethod = this.resourceManagerType.GetMethod("GetString", new Type[]
				{
					typeof(string),
					typeof(CultureInfo)
				});
			}
			// The result is cast to string, so a non-string return value would throw
			// InvalidCastException.
			return (string)this.getStringMethod.Invoke(this.resourceManager, new object[]
			{
				name,
				ComponentResourceManagerIlRgLzxqSCfC.UICulture
			});
		}

		private static CultureInfo culture;

		private readonly Type resourceManagerType;

		private readonly object resourceManager;

		private MethodInfo applyResourcesMethod;

		private MethodInfo getObjectMethod;

		private MethodInfo getStringMethod;
	}
}
