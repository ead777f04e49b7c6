/*
 * Persists definition queries with their tags through COM IPersistStream, in a length-prefixed
 * version 3 layout. Save calls the private writer twice, and the byte count from the first call
 * becomes the leading length written by the second. Load reads the fields it knows, then uses that
 * length to skip any trailing bytes, so a longer record still leaves the stream positioned after
 * it.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;

using static SoldeVik.Utils.AL.StreamUtils;

namespace BriteTra.DefinitionQuery
{
	/// <summary>
	/// "Definition query extension version 2"
	/// </summary>
	[ComVisible( true )]
	[ProgId( "BriteTra.DefinitionQuery.DefinitionQueryExtension2" )]
	[Guid( "D564140F-D7DE-45AF-AA16-B3D4A62805A2" )]
	[ClassInterface( ClassInterfaceType.None )]
	public sealed class DefinitionQueryExtension2 : DefinitionQueryExtensionBase, IPersistStream
	{
		#region IPersistStreamImplementation

		public void GetClassID( out Guid pClassID )
		{
			pClassID = GetType().GUID;
		}

		public void GetSizeMax( out _ULARGE_INTEGER pcbSize )
		{
			pcbSize = default( _ULARGE_INTEGER );
		}

		public void IsDirty()
		{
			if( !_isDirty )
				throw new COMException( string.Empty, 1 );
		}

		public void Load( IStream pstm )
		{
			var reader = new StreamReader( pstm );

			long length = reader.ReadInt64();

			// The stored version is read and discarded, and the rest is parsed as the version 3
			// layout.
			reader.ReadInt32();

			PreviousIndex = reader.ReadInt32();
			_currentIndex = reader.ReadInt32();
			int count = reader.ReadInt32();

			for( int i = 0; i < count; i++ )
			{
				string name = reader.ReadString().Trim();
				string expression = reader.ReadString().Trim();

				// Each item's tags follow its expression as a count, then that many strings.
				int tagsCount = reader.ReadInt32();

				var tags = Enumerable.Range( 0, tagsCount ).Select( r => reader.ReadString() ).ToList();

				var item = new DefinitionQuery( name, expression, tags );

				_queries.Add( item );
			}

			// With a stored length of 100 and 80 bytes consumed, the remaining 20 are skipped.
			long remaining = length - reader.ReadBytesCount;

			if( remaining > 0L )
			{
				reader.Skip( remaining );
			}
		}

		public void Save( IStream pstm, int fClearDirty )
		{
			long num = Save( pstm, fClearDirty, -1L, forCounting: true );

			Save( pstm, fClearDirty, num, forCounting: false );

			if( System.Convert.ToBoolean( fClearDirty ) )
				_isDirty = false;
		}

		#endregion

		#region Properties

		public override int Version => 3;

		#endregion

		private long Save( IStream dataStream, int fClearDirty, long length, bool forCounting )
		{
			// Both calls write the same fields in the same order, so the count from the counting
			// call matches the real record size, length prefix included.
			var writer = new StreamWriter( dataStream, forCounting );

			writer.WriteInt64( length );
			writer.WriteInt32( Version );

			writer.WriteInt32( PreviousIndex );
			writer.WriteInt32( CurrentIndex );
			writer.WriteInt32( Count );

			foreach( DefinitionQuery defQuery in _queries )
			{
				writer.WriteString( defQuery.Name?.Trim() );
				writer.WriteString( defQuery.Expression?.Trim() );

				// Null tags are written as a zero count, which Load reads back as an empty list.
				var tags = defQuery.Tags?.ToList() ?? Enumerable.Empty<string>().ToList();

				writer.WriteInt32( tags.Count );

				foreach( string tag in tags )
				{
					writer.WriteString( tag );
				}
			}

			return writer.WrittenBytesCount;
		}
	}
}
