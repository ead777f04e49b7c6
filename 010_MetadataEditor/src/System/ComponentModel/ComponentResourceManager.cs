/*
 * Creates the framework's own System.ComponentModel.ComponentResourceManager through reflection,
 * from the assembly that defines Container. ApplyResources, GetObject and GetString are forwarded
 * to it with the culture taken from UICulture. Each method's MethodInfo is looked up on its first
 * call and then cached per instance.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace System.ComponentModel
{
	internal class ComponentResourceManager
	{
		private readonly Type managerType;
		private readonly object manager;
		private MethodInfo applyResourcesMethod;
		private MethodInfo getObjectMethod;
		private MethodInfo getStringMethod;
		/// <summary>
		/// Shared by all instances; once set, it replaces CurrentUICulture for every resource
		/// lookup.
		/// </summary>
		private static CultureInfo userSpecifiedUICulture;

		internal ComponentResourceManager(Type type)
		{
			var reflection = typeof(Container).Assembly;
			// With false, GetType returns null instead of throwing when the type is absent.
			managerType = reflection.GetType("System.ComponentModel.ComponentResourceManager", false);
			manager = Activator.CreateInstance(managerType, new object[] { type});
		}

		internal static CultureInfo UICulture
		{
			get 
			{
				return userSpecifiedUICulture ?? CultureInfo.CurrentUICulture;
			} 
			set 
			{
				// A null value is rejected, and only the first non-null assignment takes effect;
				// later assignments are ignored without notice.
				if (value == null)
					throw new ArgumentNullException("value");
				if (userSpecifiedUICulture != null) return;
				userSpecifiedUICulture = value;
			}
		}

		internal void ApplyResources(object value, string objectName)
		{
			if (applyResourcesMethod == null)
			{
				applyResourcesMethod = managerType.GetMethod("ApplyResources", new Type[] { typeof(object), typeof(string), typeof(CultureInfo) });
			}
			applyResourcesMethod.Invoke(manager, new object[]
			{ 
				value, 
				objectName,
				UICulture
			});

		}

		internal object GetObject(string name)
		{
			if (getObjectMethod == null)
			{
				getObjectMethod = managerType.GetMethod("GetObject", new Type[] { typeof(string), typeof(CultureInfo) });
			}
			return getObjectMethod.Invoke(manager, new object[] 
			{ 
				name,
				UICulture
			});
		}

		internal string GetString(string name)
		{
			if (getStringMethod == null)
			{
				getStringMethod = managerType.GetMethod("GetString", new Type[] { typeof(string), typeof(CultureInfo) });
			}
			return (string)getStringMethod.Invoke(manager, new object[] 
			{ 
				name,
				UICulture
			});
		}
	}
}
