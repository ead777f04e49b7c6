namespace SoldeVik.Common.WhatsNew
{
  using System.CodeDom.Compiler;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.Globalization;
  using System.Resources;
  using xu = global::IxdaVan.StringLookup;
  using xuextras = global::SoldeVik.ESRIExtras.dwd;

  [GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
  [DebuggerNonUserCodeAttribute]
  internal class Resource
  {
    private static ResourceManager resourceMan;

    private static CultureInfo resourceCulture;

    internal Resource()
    {
    }

    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    internal static ResourceManager ResourceManager
    {
      get
      {
        if ((resourceMan == null))
        {
          resourceMan = new ResourceManager(xu.Lookup(xuextras.amte, 62090), typeof(Resource).Assembly);
        }
        return resourceMan;
      }
    }

    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture
    {
      get
      {
        return resourceCulture;
      }
      set
      {
        resourceCulture = value;
      }
    }

    internal static string WhatsNewJson
    {
      get
      {
        return ResourceManager.GetString(xu.Lookup(xuextras.amte, 60341), resourceCulture);
      }
    }
  }
}
