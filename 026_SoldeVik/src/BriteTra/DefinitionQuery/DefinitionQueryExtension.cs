/*
 * Persists definition queries through COM IPersistStream as a version number, previous index,
 * current index, item count, then a trimmed name and expression per item. Load also accepts
 * version 1 streams, which have no previous index. Tags are never stored, and Save clears the
 * dirty flag only when asked.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;

using static SoldeVik.Utils.AL.StreamUtils;

namespace BriteTra.DefinitionQuery
{
	/// <summary>
	/// "Definition query extension version 1"
	/// </summary>
	[ProgId( "BriteTra.DefinitionQuery.DefinitionQueryExtension" ), ComVisible( true ), Guid( "10E996A7-F3F0-48DD-B0E4-C8920BC8C5C8" ), ClassInterface( ClassInterfaceType.None )]
	public sealed class DefinitionQueryExtension : DefinitionQueryExtensionBase, IPersistStream
	{
		#region IPersistStreamImplementation

		void IPersistStream.GetSizeMax( out _ULARGE_INTEGER pcbSize )
		{
			pcbSize = default( _ULARGE_INTEGER );
		}

		void IPersistStream.IsDirty()
		{
			// Throwing HRESULT 1 (S_FALSE) tells the COM caller nothing changed, while returning
			// normally means the object is dirty.
			if( !_isDirty )
				throw new COMException( string.Empty, 1 );
		}

		void IPersistStream.Load( IStream pstm )
		{
			var reader = new StreamReader( pstm );
			var version = reader.ReadInt32();

			// A version 1 stream goes straight from the version to the current index.
			if( version > 1 )
			{
				PreviousIndex = reader.ReadInt32();
			}

			_currentIndex = reader.ReadInt32();

			var numberOfItemsStored = reader.ReadInt32();

			for( int v = 0; v < numberOfItemsStored; v++ )
			{
				string name = ( reader.ReadString() ?? string.Empty ).Trim();
				string expression = ( reader.ReadString() ?? string.Empty ).Trim();

				// This layout carries no tags, so loaded items get an empty tag list.
				var item = new DefinitionQuery( name, expression, tags: null );

				_queries.Add( item );
			}
		}

		void IPersistStream.Save( IStream pstm, int fClearDirty )
		{
			var writer = new StreamWriter( pstm, false );

			const int oldVersion = 1;

			// Version is 2 in this sealed class, so the previous index is always written and Load
			// reads it back.
			writer.WriteInt32( Version );

			if( Version > oldVersion )
				writer.WriteInt32( PreviousIndex );

			writer.WriteInt32( CurrentIndex );

			writer.WriteInt32( Count );

			foreach( DefinitionQuery defQuery in _queries )
			{
				writer.WriteString( defQuery.Name?.Trim() );
				writer.WriteString( defQuery.Expression?.Trim() );
			}

			if( System.Convert.ToBoolean( fClearDirty ) )
				_isDirty = false;
		}

		#endregion

		public void GetClassID( out Guid pClassID )
		{
			pClassID = GetType().GUID;
		}

		#region Properties

		public override int Version => 2;

		#endregion
	}
}
