namespace SoldeVik.MultipleLayouts.Properties
{
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  internal class Resources
  {
    private static global::System.Resources.ResourceManager resourceMan;

    private static global::System.Globalization.CultureInfo resourceCulture;

    internal Resources()
    {
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager
    {
      get
      {
        if (object.ReferenceEquals(resourceMan, null))
        {
          resourceMan = new global::System.Resources.ResourceManager(global::IxdaVan.StringLookup.Decrypt("", 62851), typeof(Resources).Assembly);
        }
        return resourceMan;
      }
    }

    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo ResourceCulture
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

    internal static global::System.Drawing.Bitmap BitmapResource01
    {
      get
      {
        return (global::System.Drawing.Bitmap)ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 60040), resourceCulture);
      }
    }

    internal static string TextResource02
    {
      get
      {
        return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60601), resourceCulture);
      }
    }

    internal static global::System.Drawing.Bitmap BitmapResource03
    {
      get
      {
        return (global::System.Drawing.Bitmap)ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 57782), resourceCulture);
      }
    }

    internal static global::System.Drawing.Bitmap BitmapResource04
    {
      get
      {
        return (global::System.Drawing.Bitmap)ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 58522), resourceCulture);
      }
    }

    internal static global::System.Drawing.Bitmap BitmapResource05
    {
      get
      {
        return (global::System.Drawing.Bitmap)ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61528), resourceCulture);
      }
    }

    internal static global::System.Drawing.Bitmap BitmapResource06
    {
      get
      {
        return (global::System.Drawing.Bitmap)ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 60532), resourceCulture);
      }
    }

    internal static string TextResource07
    {
      get
      {
        return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58477), resourceCulture);
      }
    }

    internal static string TextResource08
    {
      get
      {
        return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60500), resourceCulture);
      }
    }

    internal static global::System.Drawing.Bitmap BitmapResource09
    {
      get
      {
        return (global::System.Drawing.Bitmap)ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 60025), resourceCulture);
      }
    }

    internal static string TextResource10
    {
      get
      {
        return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57709), resourceCulture);
      }
    }

    internal static global::System.Drawing.Bitmap BitmapResource11
    {
      get
      {
        return (global::System.Drawing.Bitmap)ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 62084), resourceCulture);
      }
    }

    internal static string TextResource12
    {
      get
      {
        return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62287), resourceCulture);
      }
    }

    internal static string TextResource13
    {
      get
      {
        return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58294), resourceCulture);
      }
    }

    internal static string TextResource14
    {
      get
      {
        return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62086), resourceCulture);
      }
    }

    internal static global::System.Drawing.Bitmap BitmapResource15
    {
      get
      {
        return (global::System.Drawing.Bitmap)ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 59890), resourceCulture);
      }
    }

    internal static string TextResource16
    {
      get
      {
        return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61377), resourceCulture);
      }
    }

    internal static global::System.Drawing.Bitmap BitmapResource17
    {
      get
      {
        return (global::System.Drawing.Bitmap)ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 61872), resourceCulture);
      }
    }

    internal static global::System.Drawing.Bitmap BitmapResource18
    {
      get
      {
        return (global::System.Drawing.Bitmap)ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 60061), resourceCulture);
      }
    }

    internal static string TextResource19
    {
      get
      {
        return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61809), resourceCulture);
      }
    }

    internal static string TextResource20
    {
      get
      {
        return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63500), resourceCulture);
      }
    }

    internal static string TextResource21
    {
      get
      {
        return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60786), resourceCulture);
      }
    }

    internal static string TextResource22
    {
      get
      {
        return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57544), resourceCulture);
      }
    }

    internal static string TextResource23
    {
      get
      {
        return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61640), resourceCulture);
      }
    }

    internal static global::System.Drawing.Bitmap BitmapResource24
    {
      get
      {
        return (global::System.Drawing.Bitmap)ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 62413), resourceCulture);
      }
    }

    internal static global::System.Drawing.Bitmap BitmapResource25
    {
      get
      {
        return (global::System.Drawing.Bitmap)ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 62245), resourceCulture);
      }
    }

    internal static global::System.Drawing.Bitmap BitmapResource26
    {
      get
      {
        return (global::System.Drawing.Bitmap)ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 62319), resourceCulture);
      }
    }

    internal static string TextResource27
    {
      get
      {
        return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58363), resourceCulture);
      }
    }

    internal static global::System.Drawing.Bitmap BitmapResource28
    {
      get
      {
        return (global::System.Drawing.Bitmap)ResourceManager.GetObject(global::IxdaVan.StringLookup.Decrypt("", 60325), resourceCulture);
      }
    }

    internal static string TextResource29
    {
      get
      {
        return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59208), resourceCulture);
      }
    }

    internal static string TextResource30
    {
      get
      {
        return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58671), resourceCulture);
      }
    }
  }
}
