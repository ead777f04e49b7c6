/*
 * Packs layers into and out of the "ESRI Layers" drag-and-drop format and pairs a set of dropped
 * layers with a target selection. Writing puts a count and then each layer through an ArcObjects
 * ObjectStream over a memory blob, whose bytes are copied into a .NET MemoryStream.
 * GetEsriLayersFromStream reverses this: it imports the bytes, reads the count and loads that many
 * ILayer objects. GetActiveLayersFromStream reads only the count from the stream and takes the
 * layers from the map document's current selected item instead. The IDataObject entry points
 * return null when the format is absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;

namespace SoldeVik.IxdaVan.Tools.SelectionsManager
{
    /// <summary>
    /// Holds a target selection and the layers dropped on it. Both constructors store the layers as
    /// ILayer, so ActiveLayer input is unwrapped to its Layer.
    /// </summary>
    public sealed class DragLayers2SelectionWrapper
    {
        /// <summary>
        /// Constant for esri layers dnd data object format.
        /// The value of the constant is ESRI Layers.
        /// </summary>
        public const string DATAOBJECT_ESRILAYERS = "ESRI Layers";

        /// <summary>
        /// Cache for ActiveLayers, filled on first access.
        /// </summary>
        private IEnumerable<ActiveLayer> _activeLayers = null;

        public DragLayers2SelectionWrapper(SelectionExtensionItem selection, IEnumerable<ILayer> layers)
        {
            Selection = selection;
            Layers = layers;
        }

        public DragLayers2SelectionWrapper(SelectionExtensionItem selection, IEnumerable<ActiveLayer> alayers)
        {
            Selection = selection;
            // Select is deferred, so the given ActiveLayer sequence is enumerated again each time
            // Layers is enumerated.
            Layers = alayers.Select(x => x.Layer);
        }

        public SelectionExtensionItem Selection { get; set; }
        public IEnumerable<ILayer> Layers { get; set; }
        /// <summary>
        /// The ??= caches the deferred query, not the wrappers, so each enumeration of ActiveLayers
        /// creates new ActiveLayer objects. Replacing Layers after the first access does not change
        /// the cached query.
        /// </summary>
        public IEnumerable<ActiveLayer> ActiveLayers => _activeLayers ??= Layers.Select(x => new ActiveLayer(x));

        /// <summary>
        /// Method that retrieves the layers that are saved with the ESRI Layers data format.
        /// </summary>
        /// <param name="dataObject">DataObject containing the data.</param>
        /// <returns>The saved layers, or null when the data format is not present.</returns>
        public static IList<ILayer> GetLayersFromDataObject(IDataObject dataObject)
        {
            if (dataObject == null) throw new ArgumentNullException("dataObject");
            // Null is returned only when the format is missing; data that is present goes to the
            // stream reader.
            if (dataObject.GetDataPresent(DATAOBJECT_ESRILAYERS)) return GetEsriLayersFromStream(dataObject.GetData(DATAOBJECT_ESRILAYERS) as MemoryStream);
            return null;
        }

        /// <summary>
        /// Method that retrieves the active layers for the data saved with the ESRI Layers data format.
        /// </summary>
        /// <param name="dataObject">DataObject containing the data.</param>
        /// <returns>The active layers, or null when the data format is not present.</returns>
        public static IList<ActiveLayer> GetActiveLayersFromDataObject(IDataObject dataObject)
        {
            if (dataObject == null) throw new ArgumentNullException("dataObject");
            if (dataObject.GetDataPresent(DATAOBJECT_ESRILAYERS)) return GetActiveLayersFromStream(dataObject.GetData(DATAOBJECT_ESRILAYERS) as MemoryStream);
            return null;
        }

        public static IList<ActiveLayer> GetActiveLayersFromStream(MemoryStream memoryStream)
        {
            var array = memoryStream.ToArray();
            var memBlobStream = new MemoryBlobStreamClass();
            IMemoryBlobStreamVariant memBlobStreamVariant = memBlobStream;
            // Loads the raw bytes into the blob stream so the ObjectStream can read back the
            // layout that CreateDragedDataFromLayers wrote.
            memBlobStreamVariant.ImportFromVariant(array);

            var objectStreamer = new ObjectStreamClass { Stream = memBlobStream };

            byte readCount; uint bytesRead;
            // Reads the leading count, which arrives as a single byte.
            objectStreamer.RemoteRead(out readCount, sizeof(int), out bytesRead);

            var layerCount = Convert.ToInt32(readCount);

            // The layers come from the active document's SelectedItem rather than from the stream.
            // A single selected layer gives a one-item list; otherwise the ILayer members of a
            // selected set are collected in order.
            var document = ArcGisUtils.Application.Document as IMxDocument;
            var doc = document.SelectedItem as ILayer;

            List<ILayer> layers;
            if (doc == null)
            {
                layers = (document.SelectedItem as ISet)?.AsEnumerable().OfType<ILayer>().ToList();
            }
            else
            {
                layers = new List<ILayer> { doc };
            }

            var layersList = new List<ActiveLayer>(layerCount);
            // Only the first layerCount entries of that list are wrapped. For example, a count of
            // 2 with three selected layers wraps only the first two.
            for (var i = 0; i < layerCount; i++)
            {
                layersList.Add(new ActiveLayer(layers[i]));
            }
            return layersList;
        }

        public static IList<ILayer> GetEsriLayersFromStream(MemoryStream memoryStream)
        {
            var array = memoryStream.ToArray();
            var memBlobStream = new MemoryBlobStreamClass();
            IMemoryBlobStreamVariant memBlobStreamVariant = memBlobStream;

            memBlobStreamVariant.ImportFromVariant(array);

            var objectStreamer = new ObjectStreamClass { Stream = memBlobStream };

            byte layerCount; uint bytesRead;
            objectStreamer.RemoteRead(out layerCount, sizeof(int), out bytesRead);

            var cnt = Convert.ToInt32(layerCount);
            var layers = new List<ILayer>(cnt);

            for (var i = 0; i < cnt; i++)
            {
                // The ILayer interface GUID tells LoadObject which interface to return for each
                // persisted object.
                var layerGuid = typeof(ILayer).GUID;
                // Objects are read in the order SaveObject wrote them; an object that is not an
                // ILayer becomes a null entry through the as cast.
                var layer = objectStreamer.LoadObject(ref layerGuid, null) as ILayer;
                layers.Add(layer);
            }

            return layers;
        }

        public static MemoryStream CreateDragedDataFromLayers(IEnumerable<ActiveLayer> activeLayers)
        {
            if (activeLayers == null) throw new ArgumentNullException("activeLayers");
            var ps = new MemoryBlobStreamClass();
            var os = new ObjectStreamClass();
            
            // The count is held in a byte before it is written, which matches the single-byte read
            // in both readers.
            byte cnt = (byte)activeLayers.Count();
            uint numBytesWritten;

            os.Stream = ps;
            // The count must come before the layers, because readers read it first to learn how
            // many objects follow.
            os.RemoteWrite(ref cnt, sizeof(int), out numBytesWritten);
            foreach (var activeLayer in activeLayers)
            {
                var layer = activeLayer.Layer;
                SelectionsUtilities.GetLayerSelectionsExtension(layer);
                os.SaveObject(layer);
            }
            object outStreamArray;

            ((IMemoryBlobStreamVariant)ps).ExportToVariant(out outStreamArray);

            var outArray = outStreamArray as byte[];

            var outPStream = new MemoryStream();
            outPStream.Write(outArray, 0, outArray.Length);
            // After Write, the stream's position is at its end; the readers here call ToArray,
            // which ignores the position.
            return outPStream;
        }
    }
}
