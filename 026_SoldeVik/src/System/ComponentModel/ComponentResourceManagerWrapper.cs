using System;
using System.ComponentModel;

namespace System.ComponentModel
{
  /// <summary>
  /// System.ComponentModel.ComponentResourceManager    
  /// Provides convenient access to culture-specific resources at run time.
  /// </summary>
	internal class ComponentResourceManagerWrapper
	{
		private static System.Globalization.CultureInfo _uiCulture;

		private readonly Type _managerType;
		private readonly object _manager;

		private System.Reflection.MethodInfo _applyResourcesMethod;
		private System.Reflection.MethodInfo _getObjectMethod;
		private System.Reflection.MethodInfo _getStringMethod;

		internal ComponentResourceManagerWrapper(Type t)
		{
			System.Reflection.Assembly asm = typeof(Container).Assembly;
			_managerType = asm.GetType("System.ComponentModel.ComponentResourceManager", false);
			_manager = Activator.CreateInstance(_managerType, new object[] { t });
		}

		/// <summary>
    /// https://docs.microsoft.com/en-us/dotnet/api/system.componentmodel.componentresourcemanager.uiculture#System_ComponentModel_ComponentResourceManager_UICulture
    /// System.ComponentModel.ComponentResourceManager.UICulture
		/// </summary>
    /// <remarks>
    /// Gets or sets the culture for which resources are retrieved.
    /// </remarks>
    /// <value>
    ///     The current UI culture.
    /// </value>
    internal static System.Globalization.CultureInfo UICulture
    {
        get => _uiCulture ?? System.Globalization.CultureInfo.CurrentUICulture;
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            if (_uiCulture != null)
            {
                return;
            }
            _uiCulture = value;
        }
    }

		/// <summary>
    /// </summary>
    /// <param name="objectName">The object name.</param>
    internal void ApplyResources(object value, string objectName)
    {
        if (
            _applyResourcesMethod == null)
        {
            
            _applyResourcesMethod = _managerType.GetMethod("ApplyResources", new Type[]
                        {
                            typeof(object), typeof(string), typeof(System.Globalization.CultureInfo)
                        });
        }

        _applyResourcesMethod.Invoke(_manager, new object[] { value, objectName, UICulture });
    }

    internal object GetObject(string name)
    {
        if (
            _getObjectMethod == null)
        {

            _getObjectMethod =
                _managerType.GetMethod("GetObject", new Type[]
                {
                    typeof(string), typeof(System.Globalization.CultureInfo)
                });
        }

        return _getObjectMethod.Invoke(_manager, new object[] { name, UICulture });
    }

  	/// <summary>
    /// https://docs.microsoft.com/en-us/dotnet/api/system.componentmodel.componentresourcemanager.getstring
    /// System.ComponentModel.ComponentResourceManager.GetString
    /// </summary>
    /// <remarks>
    /// Returns the value of the string resource localized for the specified culture.
    /// </remarks>
    /// <returns>
    /// A string containing the value of the localized resource.localized for the specified culture,
    /// or a null reference (Nothing in Visual Basic) if name cannot be found in a resource
    /// set
    /// </returns>
    internal string GetString(string name)
    {
        if (_getStringMethod == null)
        {

            _getStringMethod = 
                _managerType.GetMethod("GetString", new Type[]
                {
                    typeof(string), typeof(System.Globalization.CultureInfo)
                });
        }

        return (string)_getStringMethod.Invoke(_manager, new object[] { name, UICulture });
    }
	}
}
