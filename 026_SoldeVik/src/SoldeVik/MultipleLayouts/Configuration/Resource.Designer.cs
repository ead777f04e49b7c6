using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;

namespace SoldeVik.MultipleLayouts.Configuration
{
  /// <summary>
  /// Strongly typed resource class for the multiple layouts settings.
  /// </summary>
  [DebuggerNonUserCode]
  [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
  internal class Resource
  {
    private static global::System.Resources.ResourceManager _resourceManager;
    private static CultureInfo _culture;

    internal Resource()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager
    {
      get
      {
        if (_resourceManager == null)
        {
          _resourceManager = new global::System.Resources.ResourceManager("SoldeVik.MultipleLayouts.Configuration.Resource", typeof(Resource).Assembly);
        }
        return _resourceManager;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    internal static CultureInfo Culture
    {
      get { return _culture; }
      set { _culture = value; }
    }

    internal static string MultipleMapLayoutsConfig_MultipleMapLayouts_Description
    {
      get { return ResourceManager.GetString("MultipleMapLayoutsConfig_MultipleMapLayouts_Description", _culture); }
    }

    internal static string MultipleMapLayoutsConfig_MultipleMapLayouts_DisplayName
    {
      get { return ResourceManager.GetString("MultipleMapLayoutsConfig_MultipleMapLayouts_DisplayName", _culture); }
    }

    internal static string LocalizedName
    {
      get { return ResourceManager.GetString("MultipleMapLayoutsConfig_Name", _culture); }
    }

    internal static string MultipleMapLayoutsConfig_ShowMessageAboutMapLogic_Description
    {
      get { return ResourceManager.GetString("MultipleMapLayoutsConfig_ShowMessageAboutMapLogic_Description", _culture); }
    }

    internal static string MultipleMapLayoutsConfig_ShowMessageAboutMapLogic_DisplayName
    {
      get { return ResourceManager.GetString("MultipleMapLayoutsConfig_ShowMessageAboutMapLogic_DisplayName", _culture); }
    }
  }
}
