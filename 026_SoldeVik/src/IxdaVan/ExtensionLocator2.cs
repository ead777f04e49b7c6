using System;
using ESRI.ArcGIS.esriSystem;

namespace IxdaVan
{
	/// <summary>
	/// Finds an application extension and remembers whether it is loaded.
	/// </summary>
	internal sealed class ExtensionLocator2
	{
		internal const string ExtensionClassId = "{E34FDD1D-A0C9-43A5-AEE8-FD6CAF520A43}";

		private static readonly Guid AuxiliaryGuid1 = new Guid("{005BB700-F0D3-4F74-8AC4-2827A0F618EA}");

		private static readonly Guid ExtensionGuid = new Guid("{6BD1668C-3E5F-11D3-8B20-0000F8751720}");

		private static readonly Guid AuxiliaryGuid2 = new Guid("{017F0668-7700-4F9C-9DE8-16181B2B0E63}");

		private static readonly Guid AuxiliaryGuid3 = new Guid("{A6FE077C-9EDB-45B0-B352-CBBFFEE51EFA}");

		private SoldeVik.MultipleLayouts.ApplicationContext context;

		private bool? isLoaded = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:IxdaVan.ExtensionLocator2"/> class.
		/// </summary>
		/// <exception cref="T:System.ArgumentNullException">
		/// <para><paramref name="context"/> is <see langword="null"/>.</para>
		/// </exception>
		internal ExtensionLocator2(SoldeVik.MultipleLayouts.ApplicationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			this.context = context;
		}

		/// <summary>
		/// Gets a value indicating whether the extension is loaded in the application.
		/// </summary>
		internal bool IsExtensionLoaded
		{
			get
			{
				if (!isLoaded.HasValue)
				{
					IExtension extension = context.FindExtension(ExtensionGuid.ToString("B"));
					isLoaded = extension != null;
				}
				return isLoaded.Value;
			}
		}
	}
}
