/*
 * Extension methods that write values to and read them back from an IVariantStream, each first
 * rejecting a null stream through ValidateStream. Guids are stored as a byte count followed by
 * that many single-byte entries, enums as their underlying integral value, and primitives, strings
 * and COM-visible reference types as single entries. Readers must be called in the same order and
 * with the same types as the writers, since nothing here records which method wrote an entry.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;

namespace IxdaVan
{
	/// <summary>
	/// Read and write helpers for <see cref="T:ESRI.ArcGIS.esriSystem.IVariantStream"/>.
	/// </summary>
	internal static class VariantStreamExtensions
	{
		private static void ValidateStream(IVariantStream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
		}

		public static Guid ReadGuid(this IVariantStream stream)
		{
			ValidateStream(stream);
			// The first entry is the byte count written by WriteGuid; ToByteArray gives 16 bytes,
			// and the Guid constructor throws unless exactly 16 bytes are read.
			int length = Convert.ToInt32(stream.Read());
			byte[] bytes = new byte[length];
			for (int i = 0; i < length; i++)
			{
				bytes[i] = Convert.ToByte(stream.Read());
			}
			return new Guid(bytes);
		}

		public static void WriteGuid(this IVariantStream stream, Guid value)
		{
			ValidateStream(stream);
			byte[] bytes = value.ToByteArray();
			stream.Write(bytes.Length);
			for (int i = 0; i < bytes.Length; i++)
			{
				stream.Write((object)bytes[i]);
			}
		}

		public static T? ReadStruct<T>(this IVariantStream stream) where T : struct
		{
			ValidateStream(stream);
			object value = stream.Read();
			if (value == null)
			{
				// A null entry reads as an empty nullable rather than throwing.
				return default(T?);
			}
			Type type = typeof(T);
			if (type.IsEnum)
			{
				// Converting through the underlying type mirrors WriteStruct: an int-based enum
				// written as 2 reads back as the member whose value is 2.
				return new T?((T)Convert.ChangeType(value, Enum.GetUnderlyingType(type)));
			}
			if (type.IsPrimitive)
			{
				return new T?((T)Convert.ChangeType(value, type));
			}
			throw new Exception("Variant type does not provide read value method.");
		}

		public static void WriteStruct<T>(this IVariantStream stream, T value) where T : struct
		{
			ValidateStream(stream);
			Type type = typeof(T);
			object obj = null;
			if (type.IsEnum)
			{
				obj = Convert.ChangeType(value, Enum.GetUnderlyingType(type));
			}
			else if (type.IsPrimitive)
			{
				obj = value;
			}
			else
			{
				throw new Exception("Variant type does not provide write method.");
			}
			stream.Write(obj);
		}

		public static string ReadString(this IVariantStream stream)
		{
			ValidateStream(stream);
			// Gives null, not an exception, when the entry is not a string.
			return stream.Read() as string;
		}

		public static void WriteString(this IVariantStream stream, string value)
		{
			ValidateStream(stream);
			stream.Write(value);
		}

		public static T ReadObject<T>(this IVariantStream stream) where T : class
		{
			ValidateStream(stream);
			if (Marshal.IsTypeVisibleFromCom(typeof(T)))
			{
				return stream.Read() as T;
			}
			throw new Exception("Variant type does not provide read comobject method.");
		}

		public static void WriteObject<T>(this IVariantStream stream, T value) where T : class
		{
			ValidateStream(stream);
			if (Marshal.IsTypeVisibleFromCom(typeof(T)))
			{
				stream.Write(value);
				return;
			}
			throw new Exception("Variant type does not provide write comobject method.");
		}
	}
}
