/*
 * Extension methods that write and read typed values on an ArcObjects IVariantStream: Guids, enums
 * and primitive structs, strings, and COM-visible objects. Every method first rejects a null
 * stream. Each helper reads or writes values in sequence, so reads must follow the same order and
 * types as the writes.
 */
using ESRI.ArcGIS.esriSystem;
using System;
using System.Runtime.InteropServices;
using App.Documents;

namespace SoldeVik.MultipleLayouts.Utils
{
  public static class VariantStreamUtils
  {
    private static void ValidateStream(IVariantStream stream)
    {
      if (stream == null)
      {
        throw new ArgumentNullException(StartupLoader.GetSharedString(15758));
      }
    }

    public static Guid ReadGuid(this IVariantStream stream)
    {
      ValidateStream(stream);
      // A Guid is stored as a count followed by one value per byte. One written by WriteGuid reads
      // back as a count of 16 and then 16 bytes. Any count other than 16 makes the Guid
      // constructor throw.
      int length = Convert.ToInt32(stream.Read());
      byte[] bytes = new byte[length];
      for (int index = 0; index < length; index++)
      {
        bytes[index] = Convert.ToByte(stream.Read());
      }
      return new Guid(bytes);
    }

    public static void WriteGuid(this IVariantStream stream, Guid guid)
    {
      ValidateStream(stream);
      byte[] bytes = guid.ToByteArray();
      stream.Write(bytes.Length);
      for (int index = 0; index < bytes.Length; index++)
      {
        stream.Write(bytes[index]);
      }
    }

    public static TValue ReadStruct<TValue>(this IVariantStream stream) where TValue : struct
    {
      ValidateStream(stream);
      object value = stream.Read();
      Type type = typeof(TValue);
      if (type.IsEnum)
      {
        // The stored value is first converted to the enum's underlying type so the unbox to TValue
        // succeeds. For example, a stored 2 becomes Int32 2 and then the enum member with value 2.
        return (TValue)Convert.ChangeType(value, Enum.GetUnderlyingType(type));
      }
      if (type.IsPrimitive)
      {
        return (TValue)Convert.ChangeType(value, type);
      }
      // Other structs, such as DateTime or decimal, are rejected here. Guids go through ReadGuid
      // instead.
      throw new Exception(StartupLoader.GetSharedString(15765));
    }

    public static void WriteStruct<TValue>(this IVariantStream stream, TValue value) where TValue : struct
    {
      ValidateStream(stream);
      object data;
      Type type = typeof(TValue);
      if (type.IsEnum)
      {
        // Enums are written as their underlying integer, which is what ReadStruct expects to
        // convert back.
        data = Convert.ChangeType(value, Enum.GetUnderlyingType(type));
      }
      else if (type.IsPrimitive)
      {
        data = value;
      }
      else
      {
        throw new Exception(StartupLoader.GetSharedString(15765));
      }
      stream.Write(data);
    }

    public static string ReadString(this IVariantStream stream)
    {
      ValidateStream(stream);
      // A stored value that is not a string yields null rather than an exception.
      return stream.Read() as string;
    }

    public static void WriteString(this IVariantStream stream, string value)
    {
      ValidateStream(stream);
      stream.Write(value);
    }

    public static TComObject ReadComObject<TComObject>(this IVariantStream stream) where TComObject : class
    {
      ValidateStream(stream);
      Type type = typeof(TComObject);
      // The check uses the type parameter, not the runtime type of the stored object.
      if (!Marshal.IsTypeVisibleFromCom(type))
      {
        throw new Exception(StartupLoader.GetSharedString(15800));
      }
      // A stored object that does not implement TComObject yields null.
      return stream.Read() as TComObject;
    }

    public static void WriteComObject<TComObject>(this IVariantStream stream, TComObject value) where TComObject : class
    {
      ValidateStream(stream);
      Type type = typeof(TComObject);
      if (!Marshal.IsTypeVisibleFromCom(type))
      {
        throw new Exception(StartupLoader.GetSharedString(15800));
      }
      stream.Write(value);
    }
  }
}
