/*
 * Packs an ArcGIS map frame into a Windows Forms drag-and-drop data object under a custom format,
 * and unpacks frames from such an object. CreateDataObject writes a count followed by the
 * persisted frame into an object stream backed by a memory blob, then copies those bytes into a
 * MemoryStream. GetMapFrames reverses this: it reads the count, then loads that many frames. Both
 * methods must keep the same layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;

namespace SoldeVik.MultipleLayouts.Utils
{
	public static class DragDropUtils
	{
		public const string MapFramesDataFormat = "ESRI MapFrames";

		public static bool GetMapFramesPresent(IDataObject dataObject)
		{
			if (dataObject == null)
			{
				throw new ArgumentNullException("dataObject");
			}

			return dataObject.GetDataPresent(MapFramesDataFormat);
		}

		public static IList<IMapFrame> GetMapFrames(IDataObject dataObject)
		{
			if (dataObject == null)
			{
				throw new ArgumentNullException("dataObject");
			}

			if (!dataObject.GetDataPresent(MapFramesDataFormat))
			{
				// An absent format yields null rather than an empty list.
				return null;
			}

			var stream = dataObject.GetData(MapFramesDataFormat) as MemoryStream;
			var arrBytes = stream.ToArray();

			var memoryBlobStreamVariant = new MemoryBlobStreamClass();
			memoryBlobStreamVariant.ImportFromVariant(arrBytes);

			IObjectStream objectStream = new ObjectStreamClass();
			objectStream.Stream = memoryBlobStreamVariant as IStream;

			byte num;
			uint numRef = 4;
			uint numRef1;
			// The leading value written by CreateDataObject is the number of frames that follow.
			objectStream.RemoteRead(out num, numRef, out numRef1);
			int num1 = Convert.ToInt32(num);

			Guid gUID = typeof(IMapFrame).GUID;
			var list = new List<IMapFrame>(num1);
			int num2 = 0;
			while (num2 < num1)
			{
				// Anything loaded that is not an IMapFrame is added as null because of the as
				// cast.
				var mapFrame = objectStream.LoadObject(ref gUID, null) as IMapFrame;
				list.Add(mapFrame);
				num2++;
			}

			return list;
		}

		public static IDataObject CreateDataObject(IMapFrame mapFrame)
		{
			if (mapFrame == null)
			{
				throw new ArgumentNullException("mapFrame");
			}

			IMemoryBlobStream memoryBlobStream = new MemoryBlobStreamClass();
			IObjectStream objectStream1 = new ObjectStreamClass();
			objectStream1.Stream = memoryBlobStream as IStream;

			// The count is 1 because exactly one frame is saved after it.
			var writeData = (byte)1;
			uint numRef = 4;
			uint numRef1;
			objectStream1.RemoteWrite(ref writeData, numRef, out numRef1);

			objectStream1.SaveObject(mapFrame);

			object variant;
			(memoryBlobStream as IMemoryBlobStreamVariant).ExportToVariant(out variant);

			var data = variant as byte[];
			var memoryStream = new MemoryStream();
			memoryStream.Write(data, 0, data.Length);

			var dataObject = new DataObject();
			dataObject.SetData(MapFramesDataFormat, memoryStream);
			return dataObject;
		}
	}
}
