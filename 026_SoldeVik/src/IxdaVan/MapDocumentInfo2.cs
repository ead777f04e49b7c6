/*
 * Fills a MapDocumentInfo2 with the properties of an ArcMap map document file by reading it in
 * several passes. Read first opens the file through the ArcObjects map document API (TryRead),
 * then parses named streams of its OLE compound storage through IStorage7, using DocumentReaders
 * to bind each parser to the instance being filled. A later pass overwrites values set by an
 * earlier one, and ArcMapVersion must be set before the PremiumData stream is parsed. When a host
 * application is running, it supplies fallback values, and file system times come last. LoadMaps
 * reopens the file separately to collect its data frames into Maps.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils;
using ESRI.ArcGIS.ADF;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.IxdaVan.Logging;
using BriteTra;

namespace IxdaVan
{
	#region MapDocumentInfo

	/// <summary>
	/// A black box of info about a an ArcMap document.
	/// </summary>
	internal sealed class MapDocumentInfo2 : MapDocumentInfo
	{
		/// <summary>
		/// The constructor is private, so instances come only from Read.
		/// </summary>
		private MapDocumentInfo2()
		{ }

		/// <summary>
		/// Domain dependent (data) creation method.
		/// </summary>
		/// <param name="mxdPath">Path to the MXD file.</param>
		/// <returns></returns>
		public static MapDocumentInfo2 Read(string mxdPath)
		{
			// Null and empty paths both throw ArgumentNullException.
			if (string.IsNullOrEmpty(mxdPath))
				throw new ArgumentNullException(ArgumentName);
			if (!File.Exists(mxdPath))
				throw new FileNotFoundException(Resources.ResourceText322, mxdPath);

			//	Define a class to access variables throughout methods.
			DocumentReaders _class = new DocumentReaders();
			_class.Document = new MapDocumentInfo2();
			_class.Document.MxdFilePath = mxdPath;

			//	Ensure file is a valid Map Document...
			bool result = TryRead(mxdPath, _class.Document);

			IOleStorage stg = null;
			try
			{
				Guid clId;
				stg = DocumentStorage.OpenStorage(mxdPath, ExtractMap.FileAccessMode.Read, out clId);
				if (!result && stg == null)
				{
					Logger.Error(Resources.InvalidMapDocumentFileErrorMessage, mxdPath);
					throw new Exception(string.Format(Resources.ResourceText292, mxdPath));
				}

				// The version defaults to 10 and drops to 9 only when the storage class id matches
				// MxDocumentClass; ReadPremiumData branches on this value, so it must be set
				// before the PremiumData stream is read.
				_class.Document.ArcMapVersion = 10;
				if (clId.Equals(typeof(MxDocumentClass).GUID))
					_class.Document.ArcMapVersion = 9;

				_class.Document.Comments = _class.Document.ToRelativeMxdPath();

				// Each stream is read on its own; a missing stream or a parse failure is swallowed
				// and leaves the values from earlier passes in place.
				IStorage7(stg, "Contents", _class.ReadLayerNamesFrom);
				IStorage7(stg, "PremiumData", _class.ReadSummaryFrom);
				IStorage7(stg, "ArcMapCustomizations", _class.ReadNotesFrom);
				IStorage7(stg, "ESRI_StyleGallery", _class.ReadGalleryTextFrom);

				//	Get the app instance if it exists.
				IApplication app = SoldeVik.Utils.AL.ArcGisUtils.Application;
				// With no running application, the template path and style gallery fallbacks are
				// skipped.
				if (app != null)
				{
					// Paths from the Contents stream take precedence; template paths are used only
					// when that stream produced none.
					if ((_class.Document.ExtraPaths == null) || (_class.Document.ExtraPaths.Count == 0))
						_class.Document.ExtraPaths = new ReadOnlyCollection<string>(MxdDocumentSettings.GetTemplatePaths(app));

					if (string.IsNullOrEmpty(_class.Document.Revision))
						_class.Document.Revision = MxdDocumentSettings.GetStyleGalleryFileNames(app.Document as IMxDocument);
				}
			}
			finally
			{
				// FinalReleaseComObject drops every runtime reference to the storage before file
				// times are read.
				if (stg != null)
					Marshal.FinalReleaseComObject(stg);
			}

			//	Determine the file modification dates.
			AddFileInfo(_class.Document);
			return _class.Document;
		}

		/// <summary>
		/// Holds the target document so that instance methods matching Action&lt;IStream&gt; can be
		/// passed to IStorage7.
		/// </summary>
		private sealed class DocumentReaders
		{
			public MapDocumentInfo2 Document;

			//	Storage READ methods...
			internal void ReadLayerNamesFrom(IStream s)
			{
				ReadContents(s, Document);
			}
			internal void ReadSummaryFrom(IStream s)
			{
				ReadPremiumData(s, Document);
			}
			internal void ReadNotesFrom(IStream s)
			{
				ReadScript(s, Document);
			}
			internal void ReadGalleryTextFrom(IStream s)
			{
				ReadStyleGalery(s, Document);
			}

		}

		/// <summary>
		/// Attempt to open the IMapDocument and set the info properties. A false
		/// return value indicates the file is not in a valid map document format.
		/// </summary>
		private static bool TryRead(string mxdPath, MapDocumentInfo2 info)
		{
			bool result = true;
			IMapDocument doc = null;
			try
			{
				doc = new MapDocumentClass();
				doc.Open(mxdPath, "");
				IDocumentInfo docInfo = doc as IDocumentInfo;
				// Activation failure is ignored; the properties are still read.
				try
				{
					((IActiveView)doc.PageLayout).Activate((int)NativeMethods.GetDesktopWindow());
				}
				catch (Exception)
				{ }
				info.Title = docInfo.DocumentTitle;
				info.Author = docInfo.Author;
				info.HyperlinkBase = docInfo.Comments;
				info.Keywords = docInfo.Keywords;
				info.IsCompressed = docInfo.SavePreview;
				info.Subject = docInfo.Subject;
				info.Company = docInfo.HyperlinkBase;
				info.Category = docInfo.Category;
				// Credits and RelativePaths are set only when the document supports
				// IDocumentInfo2.
				IDocumentInfo2 docInfo2 = docInfo as IDocumentInfo2;
				if (docInfo2 != null)
				{
					info.Credits = docInfo2.Credits;
					info.RelativePaths = docInfo2.RelativePaths;
				}
			}
			catch
			{
				// Any failure, including a document without IDocumentInfo, returns false;
				// properties assigned before the failure are kept.
				result = false;
			}
			finally
			{
				if (doc != null)
					doc.Close();
			}
			return result;
		}

		/// <summary>
		/// Reads the storage object indicated by the name and invokes the specified
		/// action passing the IStream object.
		/// </summary>
		private static void IStorage7(IOleStorage stg, string name, Action<IStream> action)
		{
			try
			{
				// A null stream skips the action without error.
				IStream istm = OpenStream(stg, name);
				if (istm != null)
				{
					try
					{
						action(istm);
					}
					finally
					{
						// The stream is released even if the action throws; the exception is then
						// swallowed by the outer catch.
						Marshal.ReleaseComObject(istm);
					}
				}
			}
			catch
			{ }
		}
		private int _arcMapVersion;
		public int ArcMapVersion
		{
			get { return _arcMapVersion; }
			private set { _arcMapVersion = value; }
		}

		public static IStream OpenStream(IOleStorage stg, string name)
		{
			return stg.OpenStream(name, IntPtr.Zero, 16u, 0u);
		}

		/// <summary>
		/// Each record is a UInt32 marker followed by a string: marker 0 stops before reading a
		/// string, marker 1 reads one last string, and any other value continues. For example,
		/// markers 2, 2, 1 yield three strings, and markers 2, 0 yield one.
		/// </summary>
		private static void ReadContents(IStream s, MapDocumentInfo2 info)
		{
			List<string> layers = new List<string>();

			uint cbRead;
			do
			{
				cbRead = MapDocumentInfo.ReadUInt32(s);
				if (cbRead == 0)
					break;
				layers.Add(MapDocumentInfo.ReadString(s));
			}
			while (cbRead != 1);
			// ExtraPaths is replaced even with an empty list, which lets the template path
			// fallback in Read apply.
			info.ExtraPaths = new ReadOnlyCollection<string>(layers);
		}

		private static void ReadPremiumData(IStream s, MapDocumentInfo2 info)
		{
			double dt;
			if (info.ArcMapVersion > 9)
				MapDocumentInfo.SkipBytes(s, 2);

			// The first string is read only to advance the stream position.
			MapDocumentInfo.ReadString(s);
			info.Author = MapDocumentInfo.ReadString(s);
			info.HyperlinkBase = MapDocumentInfo.ReadString(s);
			info.Subject = MapDocumentInfo.ReadString(s);
			info.Category = MapDocumentInfo.ReadString(s);
			info.Keywords = MapDocumentInfo.ReadString(s);
			info.IsCompressed = new bool?(MapDocumentInfo.ReadBoolean(s));
			info.Company = MapDocumentInfo.ReadString(s);
			MapDocumentInfo.ReadString(s);

			// Version 9 streams end here; the remaining fields exist only in later versions.
			if (info.ArcMapVersion <= 9)
				return;

			MapDocumentInfo.ReadString(s);
			MapDocumentInfo.ReadString(s);

			// Dates are OLE Automation values, and zero leaves the property unchanged; for
			// example, 1.5 becomes 31 December 1899 at 12:00.
			dt = MapDocumentInfo.ReadDouble(s);
			if (dt != 0)
				info.ModifiedDate = new DateTime?(DateTime.FromOADate(dt));

			dt = MapDocumentInfo.ReadDouble(s);
			if (dt != 0)
				info.LastPrintedDate = new DateTime?(DateTime.FromOADate(dt));

			dt = MapDocumentInfo.ReadDouble(s);
			if (dt != 0)
				info.CreatedDate = new DateTime?(DateTime.FromOADate(dt));
		}

		private static void ReadScript(IStream s, MapDocumentInfo2 info)
		{
			MapDocumentInfo.SkipBytes(s, 22);
			info.Manager = MapDocumentInfo.ReadString(s);
		}

		private static void ReadStyleGalery(IStream s, MapDocumentInfo2 info)
		{
			// Revision is assigned in finally, so it becomes empty when the class id does not
			// match or parsing fails.
			string styleGalleryItems = string.Empty;
			try
			{
				Guid clId;
				// A zero return from ReadClassStm is S_OK, meaning the class id was read.
				if ((NativeStorageMethods.ReadClassStm(s, out clId) == 0) &&
					 typeof(StyleGalleryClass).GUID.Equals(clId))
				{
					SkipBytes(s, 6);
					uint itemCount = ReadUInt32(s);
					// The post-decrement runs the loop itemCount times, and the remaining count
					// suppresses a trailing newline: items A and B give "A", a newline, then "B".
					while (itemCount-- > 0)
					{
						styleGalleryItems += ReadString(s);
						if (itemCount != 0)
							styleGalleryItems += Environment.NewLine;
					}
				}
			}
			catch
			{ }
			finally
			{
				info.Revision = styleGalleryItems;
			}
		}

		/// <summary>
		/// Each timestamp is read in its own try block, so one failure does not block the others.
		/// ApprovedOn takes the last access time, ExpiresOn the creation time and ReviewedOn the
		/// last write time.
		/// </summary>
		private static void AddFileInfo(MapDocumentInfo2 info)
		{
			try
			{
				info.ApprovedOn = new DateTime?(File.GetLastAccessTime(info.MxdFilePath));
			}
			catch
			{ }
			try
			{
				info.ExpiresOn = new DateTime?(File.GetCreationTime(info.MxdFilePath));
			}
			catch
			{ }
			try
			{
				info.ReviewedOn = new DateTime?(File.GetLastWriteTime(info.MxdFilePath));
			}
			catch
			{ }
		}

		/// <summary>
		/// Opens the document and collects its data frames.
		/// </summary>
		internal void LoadMaps()
		{
			IMapDocument doc = new MapDocumentClass();
			// Files that are not map documents return without changing Maps.
			if (!doc.get_IsMapDocument(MxdFilePath))
				return;

			try
			{
				doc.Open(MxdFilePath, "");
			}
			catch (Exception ex)
			{
				// Open failures are logged, and Maps is left unchanged.
				Logger.Error(ex, Resources.IncorrectMxdFileFormatErrorMessage, MxdFilePath);
				return;
			}

			try
			{
				IntPtr hDeskWnd = NativeMethods.GetDesktopWindow();
				IActiveView av = GetActiveView(doc);
				if (av != null)
					av.Activate((int)hDeskWnd);

				List<IMap> maps = new List<IMap>();
				// If the count cannot be read, GetMapCount returns int.MaxValue, and the loop then
				// stops at the first null from GetMap.
				int mapCount = GetMapCount(doc);
				for (int i = 0; i < mapCount; i++)
				{
					IMap map = GetMap(doc, i);
					if (map == null)
						break;

					((IActiveView)map).Activate((int)hDeskWnd);
					maps.Add(map);
				}
				// Maps is replaced only when at least one map was collected; otherwise the earlier
				// value stays.
				if (maps.Count > 0)
					Maps = new ReadOnlyCollection<IMap>(maps);
			}
			finally
			{
				doc.Close();
			}
		}

		/// <summary>
		/// This and the next two helpers turn exceptions into fallback values: null, int.MaxValue
		/// and null.
		/// </summary>
		private static IActiveView GetActiveView(IMapDocument document)
		{
			try
			{
				return (IActiveView)document.PageLayout;
			}
			catch
			{ }
			return null;
		}
		private static int GetMapCount(IMapDocument document)
		{
			try
			{
				return document.MapCount;
			}
			catch
			{ }

			return int.MaxValue;
		}
		private static IMap GetMap(IMapDocument document, int mapIndex)
		{
			try
			{
				return document.get_Map(mapIndex);
			}
			catch
			{ }
			return null;
		}
	}

	#endregion MapDocumentInfo

}
