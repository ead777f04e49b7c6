namespace SoldeVik.MultipleLayouts.Utils
{
    using ESRI.ArcGIS.esriSystem;
    using System;
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;

    public static class Cloneable
    {
        /// <summary>
        /// Clones the COM object. If the object is null, null is returned; if it cannot be cloned, an ArgumentException is thrown.
        /// </summary>
        /// <remarks>
        /// This method attempts the following to clone the passed in object:
        /// <list type="number">
        /// <item><description>Calls the ESRI.ArcGIS.esriSystem.IClone.Clone() method</description></item>
        /// <item><description>Calls the ICloneable.Clone() method</description></item>
        /// </list>
        /// </remarks>
        public static TCloneable Clone<TCloneable>(this TCloneable obj) where TCloneable: class
        {
            if (obj == null)
            {
                return default(TCloneable);
            }

            IClone clone = obj as IClone;
            if (clone != null)
            {
                // IClone is tried before ICloneable. Because of the "as" cast, a clone that is not
                // a TCloneable comes back as null rather than throwing.
                return (clone.Clone() as TCloneable);
            }

            ICloneable cloneable = obj as ICloneable;
            if (cloneable != null)
            {
                return (cloneable.Clone() as TCloneable);
            }

            throw new ArgumentException("Object is not cloneable.", "obj");
        }

        /// <summary>
        /// Makes a deep clone of a COM object. If the object is null, null is returned; if it cannot be cloned, an ArgumentException is thrown.
        /// </summary>
        /// <remarks>
        /// This method attempts the following to clone the passed in object:
        /// <list type="number">
        /// <item><description>Calls the ESRI.ArcGIS.esriSystem.IObjectCopy.Copy() method for objects that implement IPersistStream</description></item>
        /// <item><description>Uses the .NET BinaryFormatter</description></item>
        /// </list>
        /// Cloning the COM object using the BinaryFormatter will not work if the object being cloned or it's dependent objects
        /// are not marked as serializable.
        /// </remarks>
        public static TCloneable DeepClone<TCloneable>(TCloneable obj) where TCloneable: class
        {
            if (obj == null)
            {
                return default(TCloneable);
            }

            // ObjectCopyClass copies the object through its persisted stream, so the copy holds
            // whatever the object writes out.
            if (obj is IPersistStream)
            {
                IObjectCopy streamClone = new ObjectCopyClass();
                return (streamClone.Copy(obj) as TCloneable);
            }

            // otherwise, try to serialize
            if (obj.GetType().IsSerializable)
            {
                MemoryStream serializationStream = new MemoryStream();
                try
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(serializationStream, obj);
                    // The stream must be rewound before Deserialize, or reading starts at the end
                    // of the written data.
                    serializationStream.Position = 0L;
                    return (formatter.Deserialize(serializationStream) as TCloneable);
                }
                finally
                {
                    // The stream is disposed on both return and exception.
                    if (serializationStream != null)
                    {
                        serializationStream.Dispose();
                    }
                }
            }
            else
                throw new ArgumentException("Object is not serializable.", "obj");
        }
    }
}
