using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using ESRI.ArcGIS.esriSystem;

namespace IxdaVan
{
  internal static class ObjectCloner
  {
    #region Methods

    /// <summary>
    /// Returns a copy of the specified instance of a class that
    /// implements the ESRI.ArcGIS.esriSystem.IClone or the ICloneable interface.
    /// </summary>
    public static T Clone<T>(T original) where T : class
    {
      if (original == null)
        return null;

      IClone clone = original as IClone;
      if (clone != null)
        return clone.Clone() as T;

      ICloneable cloneableObject = original as ICloneable;
      if (cloneableObject != null)
        return cloneableObject.Clone() as T;

      throw new ArgumentException(@"Clone object must implement IClone or ICloneable interface.", @"original");
    }

    /// <summary>
    /// Returns a deep copy of an object that implements IPersistStream
    /// or is serializable.
    /// </summary>
    public static T DeepCopy<T>(T original) where T : class
    {
      if (original == null)
        return null;

      if (original is IPersistStream)
        return new ObjectCopy().Copy(original) as T;

      if (original.GetType().IsSerializable)
      {
        using (MemoryStream ms = new MemoryStream())
        {
          var formatter = new BinaryFormatter();
          formatter.Serialize(ms, original);
          ms.Position = 0;
          return formatter.Deserialize(ms) as T;
        }
      }

      throw new ArgumentException(@"Clone object must implement ISerializable or IPersistStream interface.", @"original");
    }

    #endregion Methods
  }
}
