/*
 * Forwards resource calls to a resource-manager type looked up by name in the assembly that
 * defines Container. It is created for the given resource source type. Each call runs through
 * reflection, with the method looked up once and cached per instance, and passes the culture
 * shared by all instances.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace System.ComponentModel;

internal class ComponentResourceManagerebLDWdalYwKz
{
	static CultureInfo uiCulture;
	readonly Type designTimeResourceType;
	readonly object designTimeResourceSource;
	MethodInfo applyResources, getObject, getString;

	internal ComponentResourceManagerebLDWdalYwKz(Type resourceSource)
	{
		var assembly = typeof(Container).Assembly;
		// GetType with false returns null when the name is not found, and CreateInstance then
		// throws, so construction fails outright.
		designTimeResourceType = assembly.GetType(IxdaVan.StringDecryptor.Decrypt("蝯㑼麤㙍⾡⿸⣾㽚䜂蚙", 60999), false);
		designTimeResourceSource = Activator.CreateInstance(designTimeResourceType, new object[] { resourceSource });
	}

	/// <summary>
	/// Set once: the first non-null value stays for all instances, later sets are ignored and null
	/// throws. Until it is set, the current UI culture is used.
	/// </summary>
	internal static CultureInfo UICulture {
		get { return uiCulture ?? CultureInfo.CurrentUICulture; }
		set {
			if (value is null)
				throw new ArgumentNullException("value");
			if (uiCulture is not null)
				return;
			uiCulture = value;
		}
	}

	internal void ApplyResources(object value, string objectName)
	{
		// The lookup runs on the first call only, and the cached MethodInfo is reused after that.
		if (applyResources == (MethodInfo)null)
			applyResources = designTimeResourceType.GetMethod("ApplyResources",
				new Type[] { typeof (object), typeof (string), typeof (CultureInfo) });

		applyResources.Invoke(designTimeResourceSource, new object[] { value, objectName, UICulture });
	}

	internal object GetObject(string name)
	{
		if (getObject == (MethodInfo)null)
			getObject = designTimeResourceType.GetMethod("GetObject",
				new Type[] { typeof (string), typeof (CultureInfo) });

		return getObject.Invoke(designTimeResourceSource, new object[] { name, UICulture });
	}

	internal string GetString(string name)
	{
		if (getString == (MethodInfo)null)
			getString = designTimeResourceType.GetMethod("GetString",
				new Type[] { typeof (string), typeof (CultureInfo) });

		return (string)getString.Invoke(designTimeResourceSource, new object[] { name, UICulture });
	}
}
