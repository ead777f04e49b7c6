using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using SoldeVik.Utils.AL;


namespace SoldeVik.Common.Extensions
{
	/// <summary>
	/// Provides access to IxdaVan Extension.
	/// </summary>
	public class IxdaVanExtensionHelper
	{	
		private static IExtension _extension;

		/// <summary>
		/// For the commands and extensions that hold a helper: looks the extension up in the given application.
		/// </summary>
		public IxdaVanExtensionHelper(IApplication application)
		{
			if (_extension == null && application != null)
			{
				_extension = application.FindExtensionByCLSID(new UIDClass {Value = Constants.IxdaVanExtensionUID});
			}
		}

		/// <summary>
		/// Gets the IxdaVan <see cref="IExtension"/> object.
		/// </summary>
		public static IExtension Extension
		{
			get 
			{ 
				// The lookup is cached after the first non-null result. While it is null (no
				// application, or extension not found), it is retried on every access.
				if (_extension == null)
				{
					IApplication application = ArcGisUtils.Application;
					if (application != null)
					{
						_extension = application.FindExtensionByCLSID(new UIDClass {Value = Constants.IxdaVanExtensionUID});
					}
				}
				return _extension;
			}
		}

		/// <summary>
		/// Gets the IxdaVan <see cref="IExtensionConfig"/> object.
		/// </summary>
		public static IExtensionConfig ExtensionConfig
		{
			get { return Extension as IExtensionConfig; }
		}

		/// <summary>
		/// Determine if IxdaVan extension is enabled.
		/// </summary>
		public static bool Enabled
		{
			get
			{
				// Returns false when the extension is not found or does not implement
				// IExtensionConfig.
				return ExtensionConfig != null ? (ExtensionConfig.State == esriExtensionState.esriESEnabled) : false;
			}
		}
	}
}
