/*
 * Stores a list of SortSpec entries in a COM stream through IPersistStream, using its own binary
 * layout. The stream holds an int version and an int count, then for each entry its alias, field
 * name, order index and direction. Integers take four bytes from BitConverter, strings a four-byte
 * byte length followed by UTF-16 bytes, and booleans one byte. Load and Save must keep the same
 * field order, which differs from the order SortSpec uses for IVariantStream.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using AttributeTable;
using ESRI.ArcGIS.esriSystem;
using ComStream = System.Runtime.InteropServices.ComTypes.IStream;

namespace SoldeVik.AttributeInfo.Persistence
{
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	[ProgId("SoldeVik.AttributeInfo.Persistence.LayerPersistExtension")]
	[Guid("723D8721-C53E-49C2-9FB6-F888F7E9B3F4")]
	public sealed class LayerPersistExtension : IPersistStream, IPersist
	{
		/// <summary>
		/// Set to true in the constructor and never changed, so IsDirty always reports that there
		/// are unsaved changes.
		/// </summary>
		private readonly bool isDirty;
		private static IntPtr NullIntPointer;

		private List<SortSpec> _layers;
		internal List<SortSpec> Layers
		{
			get => _layers;
			private set => _layers = value;
		}

		public LayerPersistExtension()
		{
			Layers = new List<SortSpec>();
			isDirty = true;
		}

		void IPersist.GetClassID(out Guid pClassID) => pClassID = GetType().GUID;

		void IPersistStream.IsDirty()
		{
			// A COMException with HRESULT 1 is S_FALSE, meaning not dirty.
			if (!isDirty)
				throw new COMException(string.Empty, 1);
		}

		void IPersistStream.Load(IStream pstm)
		{
			var stream = (ComStream)pstm;

			var version = ReadInt(stream);

			// A version above 1 returns before the list is cleared, so the current entries stay. A
			// version of 0 or below is read like version 1.
			if (version > 1)
				return;

			var entryCount = ReadInt(stream);

			Layers.Clear();
			for (var i = 0; i < entryCount; i++)
			{
				var entry = new SortSpec
				{
					Alias = ReadString(stream),
					FieldName = ReadString(stream),
					OrderIndex = ReadInt(stream),
					IsAscending = ReadBool(stream)
				};
				Layers.Add(entry);
			}
		}

		void IPersistStream.Save(IStream pstm, int fClearDirty)
		{
			var stream = (ComStream)pstm;

			// Versioning
			WriteInt(stream, 1);

			WriteInt(stream, Layers.Count);
			foreach (var entry in Layers)
			{
				WriteString(stream, entry.Alias);
				WriteString(stream, entry.FieldName);
				WriteInt(stream, entry.OrderIndex);
				WriteBool(stream, entry.IsAscending);
			}
		}

		void IPersistStream.GetSizeMax(out _ULARGE_INTEGER pcbSize) => throw new ApplicationException(ResourceLoader.LookupString(15064));

		void IPersistStream.GetClassID(out Guid pClassID) => pClassID = GetType().GUID;

		private static void WriteString(ComStream stream, string data)
		{
			var dataArray = Encoding.Unicode.GetBytes(data);
			// The prefix is the byte count, not the character count: "ab" writes 4 and then four
			// bytes. A null Alias or FieldName makes GetBytes throw.
			stream.Write(BitConverter.GetBytes(dataArray.Length), 4, IntPtr.Zero);

			stream.Write(dataArray, dataArray.Length, IntPtr.Zero);
		}

		private static string ReadString(ComStream stream)
		{
			var lengthData = new byte[4];
			stream.Read(lengthData, lengthData.Length, NullIntPointer);

			// The length prefix sizes the buffer, so it must be exactly what WriteString wrote.
			var dataArray = new byte[BitConverter.ToInt32(lengthData, 0)];
			stream.Read(dataArray, dataArray.Length, NullIntPointer);

			return Encoding.Unicode.GetString(dataArray);
		}

		private static void WriteInt(ComStream stream, int data)
		{
			byte[] intData = BitConverter.GetBytes(data);
			stream.Write(intData, intData.Length, IntPtr.Zero);
		}

		private static int ReadInt(ComStream stream)
		{
			var intData = new byte[4];
			stream.Read(intData, intData.Length, NullIntPointer);

			return BitConverter.ToInt32(intData, 0);
		}

		private static void WriteBool(ComStream stream, bool data)
		{
			// BitConverter turns a bool into one byte, matching the one-byte buffer in ReadBool;
			// any nonzero byte reads back as true.
			byte[] boolData = BitConverter.GetBytes(data);
			stream.Write(boolData, boolData.Length, IntPtr.Zero);
		}

		private static bool ReadBool(ComStream stream)
		{
			byte[] boolData = new byte[1];
			stream.Read(boolData, boolData.Length, NullIntPointer);
			return BitConverter.ToBoolean(boolData, 0);
		}
	}
}
