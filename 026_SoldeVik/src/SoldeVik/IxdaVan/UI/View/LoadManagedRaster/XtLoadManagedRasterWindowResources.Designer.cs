using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SoldeVik.IxdaVan.UI.View.LoadManagedRaster
{
	[DebuggerNonUserCode, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	public class XtLoadManagedRasterWindowResources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		internal XtLoadManagedRasterWindowResources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static ResourceManager ResourceManager
		{
			get
			{
				if (XtLoadManagedRasterWindowResources.resourceMan == null)
				{
				    XtLoadManagedRasterWindowResources.resourceMan = new ResourceManager(global::IxdaVan.StringLookup.Decrypt(@"d52ac0ec-31d8-45c4-8707-430c84642644", 58828), typeof(XtLoadManagedRasterWindowResources).Assembly);
				}
				return XtLoadManagedRasterWindowResources.resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static CultureInfo Culture
		{
			get
			{
				return XtLoadManagedRasterWindowResources.resourceCulture;
			}
			set
			{
				XtLoadManagedRasterWindowResources.resourceCulture = value;
			}
		}

		public static string CompressionQuality_Caption
		{
			get
			{
				return XtLoadManagedRasterWindowResources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt(@"d52ac0ec-31d8-45c4-8707-430c84642644", 63530), XtLoadManagedRasterWindowResources.resourceCulture);
			}
		}

		public static string CompressionType_Caption
		{
			get
			{
				return XtLoadManagedRasterWindowResources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt(@"d52ac0ec-31d8-45c4-8707-430c84642644", 58183), XtLoadManagedRasterWindowResources.resourceCulture);
			}
		}

		public static string RasterDataset_Caption
		{
			get
			{
				return XtLoadManagedRasterWindowResources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt(@"d52ac0ec-31d8-45c4-8707-430c84642644", 61821), XtLoadManagedRasterWindowResources.resourceCulture);
			}
		}

		public static string Window_Title
		{
			get
			{
				return XtLoadManagedRasterWindowResources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt(@"d52ac0ec-31d8-45c4-8707-430c84642644", 57760), XtLoadManagedRasterWindowResources.resourceCulture);
			}
		}
	}
}
