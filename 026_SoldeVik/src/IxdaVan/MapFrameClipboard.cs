using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using log4net;
using SoldeVik.MultipleLayouts.Properties;

namespace IxdaVan
{
  internal static class MapFrameClipboard
  {
    #region Fields

    public const string MapFrameTag = @"ESRI MapFrames";

    #endregion Fields

    #region Methods

    /// <summary>
    /// Determines if the <see cref="IDataObject"/> contains a map frame.
    /// </summary>
    /// <param name="dataObject">The data object.</param>
    public static bool ContainsMapFrames(IDataObject dataObject)
    {
      if (dataObject == null)
        throw new ArgumentNullException(@"dataObject");

      return dataObject.GetDataPresent(MapFrameTag);
    }
    
    /// <summary>
    /// Gets the list of map frames from the <see cref="IDataObject"/>. If there are no
    /// map frames, returns <c>null</c>.
    /// </summary>
    /// <param name="dataObject">The data object.</param>
    public static IList<IMapFrame> GetMapFrames(IDataObject dataObject)
    {
      if (dataObject == null)
        throw new ArgumentNullException(@"dataObject");

      if (!dataObject.GetDataPresent(MapFrameTag))
        return null;

      byte[] bytes = (dataObject.GetData(MapFrameTag) as MemoryStream).ToArray();

      IMemoryBlobStreamVariant memoryBlobStreamVariant = new MemoryBlobStreamClass();            
      memoryBlobStreamVariant.ImportFromVariant(bytes);

      IObjectStream objectStram = new ObjectStreamClass();
      objectStram.Stream = memoryBlobStreamVariant as IStream;

      byte next = 1;
      uint count = (uint)sizeof(int);
      uint nCountRead;
      objectStram.RemoteRead(out next, count, out nCountRead);

      int mapFrameCount = Convert.ToInt32(next);
      var mapFrames = new List<IMapFrame>(mapFrameCount);
      Guid mapFrameGuid = typeof(IMapFrame).GUID;
      for (int i = 0; i < mapFrameCount; i++)
      {
        IMapFrame mapFrame = objectStram.LoadObject(ref mapFrameGuid, null) as IMapFrame;
        mapFrames.Add(mapFrame);
      }

      return mapFrames;
    }

    /// <summary>
    /// Returns an <see cref="IDataObject"/> containing the serialized map frame.
    /// </summary>
    /// <param name="mapFrame">The map frame to serialize.</param>
    public static IDataObject ToDataObject(IMapFrame mapFrame)
    {
      if (mapFrame == null)
        throw new ArgumentNullException(@"mapFrame");

      var memoryBlobStreamVariant = new MemoryBlobStreamClass();
      var objectStream = new ObjectStreamClass();
      objectStream.Stream = memoryBlobStreamVariant;

      // Save the map frame
      byte b = 1;
      uint bytesWritten;
      objectStream.RemoteWrite(ref b, (uint)sizeof(int), out bytesWritten);      
      objectStream.SaveObject(mapFrame);

      // Get the byte[] representation
      object bytes;
      memoryBlobStreamVariant.ExportToVariant(out bytes);
      byte[] arrBytes = bytes as byte[];

      var ms = new MemoryStream();
      ms.Write(arrBytes, 0, arrBytes.Length);      

      var dataObject = new DataObject();
      dataObject.SetData(MapFrameTag, ms);
      return dataObject;
    }
    #endregion Methods
  }
}
