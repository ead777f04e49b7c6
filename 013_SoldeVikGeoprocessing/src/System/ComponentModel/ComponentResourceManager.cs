using System;
using System.Globalization;
using System.Reflection;
using System.ComponentModel;

using System.Windows.Forms;
namespace System.ComponentModel
{
	/// <summary>
	///    Provides objects that can
	///       be used to retrieve resources for the specified object or that
	///       object's members.
	/// </summary>
	internal class ComponentResourceManager
	{
		private static CultureInfo ci;

		private readonly Type type;    // Type of the owner whose resources should be managed.
		private readonly object resmgr;
		
		private MethodInfo applyResources;
		private MethodInfo getObject;
		private MethodInfo getString;

		/// <summary>
		/// Initializes a new instance of the <see cref="System.ComponentModel.ComponentResourceManager"/> class.
		/// </summary>
		/// <param name="type">The <see cref="System.Type"/> of the owner whose resources should be managed.</param>
		internal ComponentResourceManager(Type type)
		{
			// The wrapped type is looked up by name in the assembly that holds Container, and an
			// instance is made with the owner type as the only constructor argument.
			Assembly wfAsm = typeof(Container).Assembly;
			this.type = wfAsm.GetType("_Atmosphere.ComponentResourceManager", false);
			resmgr = Activator.CreateInstance(this.type, new object[] { type });
		}

		/// <summary>
		///	Gets or sets the UI culture used by the <see cref="System.ComponentModel.ComponentResourceManager"/> class.
		/// </summary>
		internal static CultureInfo UICulture
		{
			// Falls back to the thread's current UI culture until a culture is set.
			get { return ci ?? CultureInfo.CurrentUICulture; }
			set
			{
				// Null throws. Only the first non-null assignment is kept; later ones are silently
				// ignored.
				if (value == null) throw new ArgumentNullException("value");
				if (ci != null) return;
				ci = value;
			}
		}

		/// <summary>
		/// Applies the resources that were retrieved from all resource files within the context of an object.
		/// </summary>
		/// <param name="value">The object whose resources will be applied.</param>
		/// <param name="objectName">The object's name.</param>
		internal void ApplyResources(object value, string objectName)
		{
			// MethodInfo is looked up once on first use and cached. Every call passes UICulture as
			// the culture argument.
			if (applyResources == null) applyResources = type.GetMethod("ApplyResources", new Type[] { typeof(object), typeof(string), typeof(CultureInfo) });
			applyResources.Invoke(resmgr, new object[] { value, objectName, UICulture });
		}

		/// <summary>
		/// Gets the object that was stored in the resource file using the specified resource name and retrieved.
		/// </summary>
		/// <param name="name">The name of the object to retrieve.</param>
		/// <returns>The retrieved object.</returns>
		internal object GetObject(string name)
		{
			if (getObject == null) getObject = type.GetMethod("GetObject", new Type[] { typeof(string), typeof(CultureInfo) });
			return getObject.Invoke(resmgr, new object[] { name, UICulture });
		}

		/// <summary>
		/// Returns the value of the string name that was retrieved from the enclosing
		/// <see cref="System.ComponentModel.ComponentResourceManager"/> instance using the specified name and a
		/// <see cref="System.Globalization.CultureInfo"/> instance.
		/// </summary>
		/// <param name="name">The name of the resource to retrieve.</param>
		/// <returns>String value of the resource</returns>
		internal string GetString(string name)
		{
			if (getString == null) getString = type.GetMethod("GetString", new Type[] { typeof(string), typeof(CultureInfo) });
			return (string)getString.Invoke(resmgr, new object[] { name, UICulture });
		}
	}
}
