using System;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Utils.AL;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
	#region SoldeVikGPFileParameter

	/// <summary>
	/// Creates a geoprocessing parameter to accept or return
	/// a file. A child object of the <see cref="IGPFile"/>.
	/// </summary>
	public sealed class SoldeVikGPFileParameter : SoldeVikGPParameterBase
	{
		public SoldeVikGPFileParameter()
			: this( string.Empty, string.Empty )
		{
		}

		public SoldeVikGPFileParameter( string name, string displayName )
			: this( name, displayName, esriGPParameterType.esriGPParameterTypeRequired )
		{
		}

		public SoldeVikGPFileParameter( string name, string displayName, esriGPParameterType type )
			: this( name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput )
		{
		}

		public SoldeVikGPFileParameter( string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction )
			: base( name, displayName )
		{
			Domain = new GPFileDomainClass();

			DataType = new DEFileTypeClass();
			GpValue = new DEFileClass();

			ParameterType = type;
			Direction = direction;
		}

		/// <summary>
		/// Adds a file extension that will be allowed, if file extensions
		/// are used for the file-based validation. A list of all the file
		/// extensions that have been specified is specified as a part of an
		/// <see cref="IGPFileDomain"/> class.
		/// </summary>
		/// <param name="type"></param>
		public void AddType( string type )
		{
			IGPFileDomain d = (IGPFileDomain)Domain;
			d.AddType( type );
		}

		/// <summary>
		/// Removes a file extension from the list of file extensions that have been
		/// defined, as a part of an <see cref="IGPFileDomain"/> class.
		/// </summary>
		/// <param name="type">
		/// </param>
		public void RemoveType( string type )
		{
			IGPFileDomain d = (IGPFileDomain)Domain;
			d.DeleteType( type );
		}

		/// <summary>
		/// Removes all file extensions from the list of file extensions that have been
		/// defined as a part of an <see cref="IGPFileDomain"/> class.
		/// </summary>
		public void ClearTypes()
		{
			IGPFileDomain d = (IGPFileDomain)Domain;
			for( int i = d.Count - 1; i >= 0; i-- )
				d.DeleteType( d.Type[ i ] );
		}

		#region Validate

		bool Validate( esriGPParameterDirection direction, IDataElement DEdata, out string Message )
		{
			Message = string.Empty;
			try
			{
				IWorkspaceName ws = GpUtilities.CreateParentFromCatalogPath( DEdata.CatalogPath ) as IWorkspaceName;
				if ( ws == null )
				{
					Message = string.Format( Properties.Resources.Validate_InvalidFileName_0, DEdata.CatalogPath );
					return false;
				}
			}
			catch
			{
				Message = string.Format( Properties.Resources.Validate_InvalidFileName_0, DEdata.CatalogPath );
				return false;
			}

			string dir = DEdata.GetPath();
			if ( string.IsNullOrWhiteSpace( dir ) )
			{
				Message = Properties.Resources.Validate_DirectoryIsNotSpecified;
				return false;
			}
			string file = DEdata.GetFile();
			if ( string.IsNullOrWhiteSpace( file ) )
			{
				Message = Properties.Resources.Validate_FileNameIsNotSpecified;
				return false;
			}

			if ( direction == esriGPParameterDirection.esriGPParameterDirectionInput )
			{
				if ( !File.Exists( DEdata.CatalogPath ) )
				{
					Message = string.Format( Properties.Resources.Validate_FileDoesNotExist_0, DEdata.CatalogPath );
					return false;
				}

				// If there are any file types to check, check for a match
				IGPFileDomain domain = Domain as IGPFileDomain;
				if ( domain != null && domain.Count > 0 )
				{
					string ext = DEdata.GetExtension();
					if ( !Enumerable.Any( Enumerable.Range( 0, domain.Count ), idx => string.Compare( domain.Type[ idx ], ext, true ) == 0 ) )
						Message = Properties.Resources.Validate_InvalidFileExtension;
				}
			}
			else
			{
				if ( !Directory.Exists( dir ) )
				{
					Message = string.Format( Properties.Resources.Validate_DirectoryDoesNotExist_0, dir );
					return false;
				}
				string InvalidFileName;
				if ( !FileSystemNameChecker.ValidateFileName( dir, file, out InvalidFileName ) )
				{
					Message = string.Format( Properties.Resources.Validate_InvalidFileName_0, file );
					return false;
				}
			}

			return string.IsNullOrEmpty( Message );
		}

		#endregion
	}

	#endregion
}
