using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;
using System.Resources;
using System.Globalization;

namespace SoldeVik.IxdaVan.Tools.GoTo
{
  [DebuggerNonUserCode]
  [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
  public class GoToResources
  {
    private static ResourceManager resourceMan;
    private static CultureInfo resourceCulture;

    internal GoToResources()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static ResourceManager ResourceManager
    {
      get
      {
        if (object.ReferenceEquals(resourceMan, null))
        {
          resourceMan = new ResourceManager("SoldeVik.IxdaVan.GoTo.GoToResources.GoToResources", typeof (GoToResources).Assembly);
        }

        return resourceMan;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public static CultureInfo Culture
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

    public static string GoToArcGISOnLine_All => ResourceManager.GetString("GoToArcGISOnLine_All", resourceCulture);

    public static string GoToArcGISOnLine_DetailedButton_ToolTip => ResourceManager.GetString("GoToArcGISOnLine_DetailedButton_ToolTip", resourceCulture);

    public static string GoToArcGISOnLine_Favorites => ResourceManager.GetString("GoToArcGISOnLine_Favorites", resourceCulture);

    public static string GoToArcGISOnLine_Help => ResourceManager.GetString("GoToArcGISOnLine_Help", resourceCulture);

    public static string GoToArcGISOnLine_NormalButton_ToolTip => ResourceManager.GetString("GoToArcGISOnLine_NormalButton_ToolTip", resourceCulture);

    public static string GoToArcGISOnLine_Organization => ResourceManager.GetString("GoToArcGISOnLine_Organization", resourceCulture);

    public static string GoToArcGISOnLine_Search_Watermark => ResourceManager.GetString("GoToArcGISOnLine_Search_Watermark", resourceCulture);

    public static string GoToArcGISOnLine_ShowMore => ResourceManager.GetString("GoToArcGISOnLine_ShowMore", resourceCulture);

    public static string GoToArcGISOnline_Unavailable => ResourceManager.GetString("GoToArcGISOnline_Unavailable", resourceCulture);

    public static string GoToArcGISOnlineButton_Caption => ResourceManager.GetString("GoToArcGISOnlineButton_Caption", resourceCulture);

    public static string GoToArcGISOnlineButton_Tooltip => ResourceManager.GetString("GoToArcGISOnlineButton_Tooltip", resourceCulture);
  }
}
