/*
 * Packs ArcGIS layers into a MemoryStream for drag and drop, and unpacks them again.
 * CreateDragedDataFromLayers writes a layer count, then saves each layer through an ObjectStream
 * over a memory blob, then copies the blob bytes into a MemoryStream. GetLayersFromDataObject
 * finds that stream under DATAOBJECT_ESRILAYERS. GetEsriLayersFromStream reads the count back and
 * loads that many layers in the same order. Reader and writer must stay in step on this layout.
 */
namespace BriteTra.Selections
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Windows;
  using ESRI.ArcGIS.Carto;
  using ESRI.ArcGIS.esriSystem;
  using IxdaVan;

  internal sealed class DragLayers2SelectionWrapper
  {
    public const string DATAOBJECT_ESRILAYERS = "ESRI Layers";

    public DragLayers2SelectionWrapper(SelectionExtensionItemWrapper selection, IEnumerable<ILayer> layers)
    {
      this.Selection = selection;
      this.Layers = layers;
    }
    public SelectionExtensionItemWrapper Selection { get; set; }
    public IEnumerable<ILayer> Layers { get; set; }

    public static IList<ILayer> GetLayersFromDataObject(IDataObject dataObject)
    {
      if (dataObject == null)
      {
        throw new ArgumentNullException("dataObject");
      }

      // Returns null, rather than throwing, when the data object carries no layers under this key.
      if (!dataObject.GetDataPresent(DATAOBJECT_ESRILAYERS))
      {
        return null;
      }

      return GetEsriLayersFromStream(dataObject.GetData(DATAOBJECT_ESRILAYERS) as MemoryStream);
    }

    public static IList<ILayer> GetEsriLayersFromStream(MemoryStream memoryStream)
    {
      var buffer = memoryStream.ToArray();

      // Create a new variant memory stream to receive the data.
      IMemoryBlobStreamVariant mbs = new MemoryBlobStreamClass();
      mbs.ImportFromVariant(buffer);

      // Persist the object in a binary format
      IObjectStream objectStream = new ObjectStreamClass();
      objectStream.Stream = mbs as IStream;

      byte numberOfLayers;
      uint bytesRead;
      // The count leads the stream, so it must be read before any LoadObject call.
      objectStream.RemoteRead(out numberOfLayers, 4, out bytesRead);

      var count = Convert.ToInt32(numberOfLayers);

      var layers = new List<ILayer>(count);

      Guid classid = typeof(ILayer).GUID;
      int i = 0;
      while (i < count)
      {
        // Each call loads the next saved layer; a result that is not an ILayer becomes null and is
        // still added.
        var currentLayer = objectStream.LoadObject(ref classid, null) as ILayer;
        layers.Add(currentLayer);
        ++i;
      }

      return layers;
    }

    public static MemoryStream CreateDragedDataFromLayers(IEnumerable<ILayer> layers)
    {
      if (layers == null)
      {
        throw new ArgumentNullException("layers");
      }

      IMemoryBlobStream mbs = new MemoryBlobStreamClass();

      // We have to save amount of layers first as first data
      // -> in English 
      // First 4 bytes are amount of layers in the stream 
      // additional bytes are serialized layers
      IObjectStream objectStream = new ObjectStreamClass();
      objectStream.Stream = (IStream)mbs;

      byte[] numberOfLayers = new byte[1];
      numberOfLayers[0] = (byte)layers.Count();
      uint bytesWritten;

      objectStream.RemoteWrite(ref numberOfLayers[0], 4, out bytesWritten);

      foreach (var layer in layers)
      {
        SelectionHelpers.GetLayerSelectionsExtension(layer);
        objectStream.SaveObject(layer);
      }

      // The blob is exported as a byte array and copied into a new MemoryStream, which is left
      // positioned at its end.
      object buffer;
      ((IMemoryBlobStreamVariant)mbs).ExportToVariant(out buffer);
      var data = buffer as byte[];
      var dataStream = new MemoryStream();
      dataStream.Write(data, 0, data.Length);
      return dataStream;
    }
  }
}
