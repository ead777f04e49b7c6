using System.Reflection;

namespace System.ComponentModel
{
  internal class ComponentResourceManager
  {
    #region Static fields

    private static Globalization.CultureInfo _uiCulture;

    #endregion Static fields

    #region Internal fields

    private readonly Type _resourceManagerType;
    private readonly object _resourceManagerObject;
    private MethodInfo _applyResourcesMethod;
    private MethodInfo _getObjectMethod;
    private MethodInfo _getStringMethod;

    #endregion Internal fields

    #region Constuctors

    internal ComponentResourceManager(Type type)
    {
      Assembly systemComponentModelAssembly = typeof(Container).Assembly;
      _resourceManagerType = systemComponentModelAssembly.GetType("System.ComponentModel.ComponentResourceManager", false);
      _resourceManagerObject = Activator.CreateInstance(_resourceManagerType, type);
    }
    #endregion Constuctors

    #region Internal static properties

    internal static Globalization.CultureInfo UICulture
    {
      get
      {
        return _uiCulture ?? Globalization.CultureInfo.CurrentUICulture;
      }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException("value");
        }
        _uiCulture = _uiCulture ?? value;
      }
    }
    #endregion Internal static properties

    #region Internal methods

    internal void ApplyResources(object value, string objectName)
    {
      if (_applyResourcesMethod == null)
      {
        _applyResourcesMethod = _resourceManagerType.GetMethod("ApplyResources", new[] { typeof(object), typeof(string), typeof(Globalization.CultureInfo) });
      }
      _applyResourcesMethod.Invoke(_resourceManagerObject, new object[] { value, objectName, UICulture });
    }

    internal object GetObject(string name)
    {
      if (_getObjectMethod == null)
      {
        _getObjectMethod = _resourceManagerType.GetMethod("GetObject", new[] { typeof(string), typeof(Globalization.CultureInfo) });
      }
      return _getObjectMethod.Invoke(_resourceManagerObject, new object[] { name, UICulture });
    }
	
    internal string GetString(string name)
    {
      if (_getStringMethod == null)
      {
        _getStringMethod = _resourceManagerType.GetMethod("GetString", new[] { typeof(string), typeof(Globalization.CultureInfo) });
      }
      return (string)_getStringMethod.Invoke(_resourceManagerObject, new object[] { name, UICulture });
    }
    #endregion Internal methods
  }
}
