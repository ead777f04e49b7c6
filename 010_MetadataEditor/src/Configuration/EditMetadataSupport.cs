/*
 * Holds one lazily created SecurityManager shared by callers, and decides whether a metadata
 * object may be edited.
 */
using ESRI.ArcGIS.Geodatabase;

using IxdaVan.Security.Cryptography;

namespace Configuration
{
	internal class SecurityManagerHolder
	{
		private static IxdaVan.Security.Cryptography.SecurityManager _securityManager;

		private SecurityManagerHolder() { }

		public static IxdaVan.Security.Cryptography.SecurityManager SecurityManager 
		{
			get
			{
				if (_securityManager == null)
					_securityManager = new IxdaVan.Security.Cryptography.SecurityManager();
				return _securityManager;
			}
		}
	}

	internal static class MetadataEditChecker
	{
		/// <summary>
		/// Determines if metadata can be edited.
		/// </summary>
		/// <param name="metadata">The metadata.</param>
		internal static bool CanEdit(IMetadata metadata)
		{
			// Metadata that does not implement IMetadataEdit counts as editable; otherwise its
			// CanEditMetadata flag decides.
			return !(metadata is IMetadataEdit editMetadata) || editMetadata.CanEditMetadata;
		}
	}
}
