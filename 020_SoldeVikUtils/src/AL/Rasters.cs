/*
 * Wraps common raster work over ArcObjects: naming and checking format strings, saving a raster
 * with optional overwrite, opening and deleting raster datasets, drawing a dataset to a bitmap or
 * thumbnail, and listing bands. The format constants feed IsRasterFormat, IsGdbRasterFormat and
 * the format-to-extension map. DeleteRasterDatasetIfExist uses that map to build the full file
 * name in file-system workspaces. Existence checks go through the private NameExists, which
 * prefers IWorkspace2 and otherwise walks the dataset name tree recursively with SearchIn. The
 * only state the class holds is the public extension map, which any caller can change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using IWorkspace = ESRI.ArcGIS.Geodatabase.IWorkspace;
using System.Text.RegularExpressions;

namespace SoldeVik.Utils.AL {

	public static class Rasters {

		#region Formats
		/// <summary>
		/// Format strings handed to ISaveAs through Save and matched without regard to case by
		/// IsRasterFormat; mapFormatToExt maps some of them to file extensions.
		/// </summary>
		public const string Imagine = "IMAGINE Image";
		public const string TIFF = "TIFF";
		public const string GRID = "GRID";
		public const string JFIF = "JFIF";
		public const string JPEG = "JPG";
		public const string JP2000 = "JP2";
		public const string BMP = "BMP";
		public const string PNG = "PNG";
		public const string GIF = "GIF";
		public const string PCI = "PIX";
		public const string X11_Pixmap = "XPM";
		public const string PCRaster = "MAP";
		public const string MemoryRaster = "MEM";
		public const string HDF4 = "HDF4";
		public const string Idrisi = "RST";

		public const string BIL = "BIL";
		public const string BIP = "BIP";
		public const string BSQ = "BSQ";
		public const string ENVI = "ENVI";

		/// <summary>
		/// These four geodatabase-backed identifiers are recognised by IsGdbRasterFormat, which
		/// IsRasterFormat also calls.
		/// </summary>
		public const string GeodatabaseRaster = "GDB";
		public const string FileBaseGeodatabaseRaster = "File Geodatabase Raster";
		public const string PersonalGeodatabaseRaster = "Personal Geodatabase Raster";
		
		public const string SDERaster = "SDE Raster";
		
		#endregion Formats

		/// <summary>
		/// Checks every argument and returns null without writing when the raster cannot be saved
		/// in the given format. If rewrite is set and a raster dataset of that name already exists,
		/// it is deleted first so SaveAs does not meet it. The returned dataset is whatever SaveAs
		/// produces.
		/// </summary>
		public static IDataset Save(ISaveAs rasterSaveAs, string name, IWorkspace workspace, string format, bool rewrite = false) {
			if (rasterSaveAs == null) {
				throw new ArgumentNullException("rasterSaveAs");
			}
			if (name == null) {
				throw new ArgumentNullException("name");
			}
			if (name.Length == 0) {
				throw new ArgumentException("Specified value is empty.", "name");
			}
			if (workspace == null) {
				throw new ArgumentNullException("workspace");
			}
			if (!workspace.Exists()) {
				throw new ArgumentException("Specified value is not exists.", "workspace");
			}
			if (format == null) {
				throw new ArgumentNullException("format");
			}
			if (format.Length == 0) {
				throw new ArgumentException("Specified value is empty.", "format");
			}

			// A refused format yields null rather than an exception, so callers must check the
			// result.
			if (!rasterSaveAs.CanSaveAs(format)) {
				return null;
			}

			if (rewrite &&
				DatasetUtils.NameExists(workspace, esriDatasetType.esriDTRasterDataset, name)) {

				// IRasterWorkspaceEx deletes by name directly; a plain IRasterWorkspace needs the
				// dataset opened and deleted through IDataset, and throws when deletion is not
				// permitted. A workspace implementing neither interface leaves the old dataset in
				// place before SaveAs runs.
				if (workspace is IRasterWorkspaceEx) {
					((IRasterWorkspaceEx)workspace).DeleteRasterDataset(name);
				} else if (workspace is IRasterWorkspace) {

					IDataset oldDataset = null;

					oldDataset = (IDataset)((IRasterWorkspace)workspace).OpenRasterDataset(name);

					if (oldDataset.CanDelete()) {
						oldDataset.Delete();
					} else {
						throw new InvalidOperationException("Failed to rewrite the hodling dataset.");
					}
				}
			}

			return rasterSaveAs.SaveAs(name, workspace, format);
		}
		#region Filters

		/// <summary>
		/// Builds a new array of Catalog filter objects on every read, one per accepted raster
		/// format, so each caller gets its own COM instances.
		/// </summary>
		public static IEnumerable<IGxObjectFilter> GxFilters {
			get {
				return new IGxObjectFilter[] {
					new RasterFormatBILFilterClass(),
					new RasterFormatBIPFilterClass(),
					new RasterFormatBMPFilterClass(),
					new RasterFormatBSQFilterClass(),
					new RasterFormatENVIFilterClass(),
					new RasterFormatFGDBFilterClass(),
					new RasterFormatGIFFilterClass(),
					new RasterFormatGridFilterClass(),
					new RasterFormatImgFilterClass(),
					new RasterFormatJP2FilterClass(),
					new RasterFormatJPGFilterClass(),
					new RasterFormatPGDBFilterClass(),
					new RasterFormatPNGFilterClass(),
					new RasterFormatSDEFilterClass(),
					new RasterFormatTifFilterClass(),
				};
			}
		}

		#region Raster

		/// <summary>
		/// Supplies the extension that DeleteRasterDatasetIfExist appends when a file-system raster
		/// name has none. GRID and GDB both map to .asc, and ENVI and BIL use two-part extensions
		/// such as .envi.hdr. The field is public and mutable, so entries added elsewhere change
		/// that lookup.
		/// </summary>
		public static Dictionary<string, string> mapFormatToExt = new Dictionary<string, string>() {
			{ Rasters.GRID, ".asc" },
			{ Rasters.GeodatabaseRaster, ".asc" },
			{ Rasters.TIFF, ".tif" },
			{ Rasters.JP2000, ".jp2" },
			{ Rasters.JPEG, ".jpg" },
			{ Rasters.PNG, ".png" },
			{ Rasters.Idrisi, ".rsd" },
			{ Rasters.BMP, ".bmp" },
			{ Rasters.GIF, ".gif" },
			{ Rasters.ENVI, ".envi.hdr" },
			{ Rasters.BIL, ".bil.hdr" },
			{ Rasters.Imagine, ".img" }};

		#endregion Raster

		#region Raster 2

		/// <summary>
		/// The dataset drawn through a raster layer into an image of the client rectangle's size;
		/// the view area, or the dataset's whole extent when it is null, fills the image.
		/// </summary>
		public static Image ToImage(IRasterDataset rasterDataset, Rectangle clientRect, IEnvelope viewArea) {
			if (rasterDataset == null) throw new ArgumentNullException(nameof(rasterDataset));
			if (clientRect.Width <= 0 || clientRect.Height <= 0) throw new ArgumentException("Empty client rectangle.", nameof(clientRect));
			// The layer wraps the dataset so its renderer does the drawing. The extent chosen
			// below becomes both the visible bounds and the full bounds of the transformation.
			var layer = new RasterLayerClass();
			layer.CreateFromDataset(rasterDataset);
			IEnvelope extent = viewArea ?? ((IGeoDataset)rasterDataset).Extent;
			// The device frame starts at 0,0 and spans the image, so only the rectangle's size is
			// used and its position is ignored; for example, a 400×300 rectangle at (50,50) yields
			// a 400×300 frame.
			var frame = new ESRI.ArcGIS.Display.tagRECT { right = clientRect.Width, bottom = clientRect.Height };
			ESRI.ArcGIS.Display.IDisplayTransformation transformation = new ESRI.ArcGIS.Display.DisplayTransformationClass();
			transformation.VisibleBounds = extent;
			transformation.Bounds = extent;
			transformation.set_DeviceFrame(ref frame);
			var bitmap = new Bitmap(clientRect.Width, clientRect.Height);
			using (Graphics graphics = Graphics.FromImage(bitmap)) {
				// Drawing goes through the bitmap's GDI device context. ReleaseHdc in finally runs
				// even when drawing throws, and it runs before the Graphics is disposed and before
				// the bitmap is returned.
				IntPtr hdc = graphics.GetHdc();
				try {
					ESRI.ArcGIS.Display.IDisplay display = new ESRI.ArcGIS.Display.SimpleDisplayClass { DisplayTransformation = transformation };
					// No screen cache is used, so the layer draws straight onto the bitmap's
					// device context.
					display.StartDrawing(hdc.ToInt32(), (short)ESRI.ArcGIS.Display.esriScreenCache.esriNoScreenCache);
					// Only the geography phase is drawn, and no cancel tracker is passed.
					layer.Draw(ESRI.ArcGIS.Display.esriDrawPhase.esriDPGeography, display, null);
					display.FinishDrawing();
				} finally {
					graphics.ReleaseHdc(hdc);
				}
			}
			return bitmap;
		}

		/// <summary>
		/// Case-insensitive membership test against the format constants, with the geodatabase
		/// names checked last; for example, "tiff" matches TIFF. A null format throws rather than
		/// returning false.
		/// </summary>
		public static bool IsRasterFormat(string format) {
			if (format == null) {
				throw new ArgumentNullException("format");
			}

			return
				String.Equals(format, Rasters.Imagine, StringComparison.InvariantCultureIgnoreCase) ||
				String.Equals(format, Rasters.TIFF, StringComparison.InvariantCultureIgnoreCase) ||
				String.Equals(format, Rasters.GRID, StringComparison.InvariantCultureIgnoreCase) ||
				String.Equals(format, Rasters.JFIF, StringComparison.InvariantCultureIgnoreCase) ||
				String.Equals(format, Rasters.JPEG, StringComparison.InvariantCultureIgnoreCase) ||
				String.Equals(format, Rasters.JP2000, StringComparison.InvariantCultureIgnoreCase) ||
				String.Equals(format, Rasters.BMP, StringComparison.InvariantCultureIgnoreCase) ||
				String.Equals(format, Rasters.PNG, StringComparison.InvariantCultureIgnoreCase) ||
				String.Equals(format, Rasters.GIF, StringComparison.InvariantCultureIgnoreCase) ||
				String.Equals(format, Rasters.PCI, StringComparison.InvariantCultureIgnoreCase) ||
				String.Equals(format, Rasters.X11_Pixmap, StringComparison.InvariantCultureIgnoreCase) ||
				String.Equals(format, Rasters.PCRaster, StringComparison.InvariantCultureIgnoreCase) ||
				String.Equals(format, Rasters.MemoryRaster, StringComparison.InvariantCultureIgnoreCase) ||
				String.Equals(format, Rasters.HDF4, StringComparison.InvariantCultureIgnoreCase) ||
				String.Equals(format, Rasters.Idrisi, StringComparison.InvariantCultureIgnoreCase) ||
				String.Equals(format, Rasters.BIL, StringComparison.InvariantCultureIgnoreCase) ||
				String.Equals(format, Rasters.BIP, StringComparison.InvariantCultureIgnoreCase) ||
				String.Equals(format, Rasters.BSQ, StringComparison.InvariantCultureIgnoreCase) ||
				IsGdbRasterFormat(format);
		}

		/// <summary>
		/// Matches the short "GDB" identifier and the three longer descriptive names, all without
		/// regard to case.
		/// </summary>
		public static bool IsGdbRasterFormat(string format) {
			if (format == null) {
				throw new ArgumentNullException("format");
			}

			return
				(String.Equals(format, Rasters.GeodatabaseRaster, StringComparison.InvariantCultureIgnoreCase) ||
				 String.Equals(format, Rasters.FileBaseGeodatabaseRaster, StringComparison.InvariantCultureIgnoreCase) ||
				 String.Equals(format, Rasters.PersonalGeodatabaseRaster, StringComparison.InvariantCultureIgnoreCase) ||
				 String.Equals(format, Rasters.SDERaster, StringComparison.InvariantCultureIgnoreCase));
		}

		#endregion Raster 2

		#region Raster 3

		/// <summary>
		/// Opens the folder through the raster workspace factory. The cast throws
		/// InvalidCastException if the opened workspace does not implement IRasterWorkspace. The
		/// COM object is not released here, so the caller owns it.
		/// </summary>
		public static IRasterWorkspace OpenFileWorkspace(string path) {
			if (path == null)
				throw new ArgumentNullException("path");

			return (IRasterWorkspace)WorkspaceExtensions.GetRasterWorkspaceFactory().OpenFromFile(path, 0);
		}

		/// <summary>
		/// Opens a temporary workspace for one lookup and releases it in finally, even when the
		/// lookup throws. A missing raster gives null through the extension overload below rather
		/// than an exception.
		/// </summary>
		public static IRasterDataset OpenRasterDataset(string workspacePath, string rasterName) {
			IRasterWorkspace2 ws2 = null;

			try {
				ws2 = (IRasterWorkspace2)WorkspaceExtensions.GetRasterWorkspaceFactory().OpenFromFile(workspacePath, 0);

				return OpenRasterDataset(ws2, rasterName);

			} finally {
				if (ws2 != null) {
					Marshal.ReleaseComObject(ws2);
				}
			}
		}

		/// <summary>
		/// DebuggerHidden keeps the debugger from stepping into this wrapper.
		/// </summary>
		[DebuggerHidden]
		public static IRasterDataset OpenRasterDataset(this IRasterWorkspace2 rasterWorkspace2, string rasterName) {

			if (rasterWorkspace2 == null)
				throw new ArgumentNullException("rasterWorkspace2");

			try {
				return rasterWorkspace2.OpenRasterDataset(rasterName);
			} catch (COMException ex) {
				// That one COM error code is turned into a null result; every other COM error
				// propagates unchanged.
				if (ex.ErrorCode == unchecked((int)0x80041018))
					return null;
				throw;
			}
		}

		/// <summary>
		/// Returns true when no raster with the resolved name remains afterwards, including when
		/// none existed. In file-system workspaces an extension-less name gets the extension for
		/// format: "dem" with the default TIFF becomes "dem.tif", while "dem.img" is used as is.
		/// Deletion tries IRasterWorkspaceEx, then IRasterWorkspace, and otherwise falls through to
		/// DatasetUtils.RemoveDatasetForcibly. Each path checks existence again to compute the
		/// result.
		/// </summary>
		public static bool DeleteRasterDatasetIfExist(IWorkspace workspace, string rasterName, string format = Rasters.TIFF) {

			if (workspace == null)
				throw new ArgumentNullException("workspace");

			if (rasterName == null)
				throw new ArgumentNullException("rasterName");

			if (rasterName.Length == 0)
				throw new ArgumentException("Argument is empty.", "rasterName");

			var fullName = rasterName;

			// Gird, для некоторых форматов нужно учитывать расширения.
			if (workspace.Type == esriWorkspaceType.esriFileSystemWorkspace) {

				if (Path.HasExtension(rasterName) == false) {

					// Key matching is ordinal and case-sensitive, so "tiff" adds no extension even
					// though IsRasterFormat accepts it.
					if (Rasters.mapFormatToExt.Any(e => e.Key.Equals(format))) {
						fullName = rasterName + Rasters.mapFormatToExt[format];
					}
				}
			}

			// Eсли датасет не существует, то сообщать, что удалили.

			if (NameExists(workspace, fullName) == false)
				return true;

			if (workspace is IRasterWorkspaceEx raster_ws_ex) {

				raster_ws_ex.DeleteRasterDataset(fullName);

				return !NameExists(workspace, fullName);

			} else if (workspace is IRasterWorkspace raster_ws) {
				IRasterDataset raster_ds = null;

				try {

					raster_ds = raster_ws.OpenRasterDataset(fullName);

				} catch (COMException ex) {

					// Here that COM error code is reported as a failed delete, returning false,
					// rather than thrown.
					if (ex.ErrorCode == unchecked((int)0x80041018))
						return false;
					throw;
				}

				IDataset dataset = (IDataset)raster_ds;
				// When the dataset cannot be deleted, control falls through to the forced removal
				// below.
				if (dataset != null && dataset.CanDelete()) {

					// Если есть корректный датасет и он может быть удалёным.
					dataset.Delete();

					return !NameExists(workspace, fullName);
				}
			}

			DatasetUtils.RemoveDatasetForcibly(workspace, esriDatasetType.esriDTRasterDataset, rasterName);

			return !NameExists(workspace, rasterName);
		}

		#endregion Raster 3

		#region Raster 4

		/// <summary>
		/// Checks for a raster dataset by name. It uses IWorkspace2.NameExists when available;
		/// otherwise it recursively searches the workspace's raster dataset names using the
		/// workspace-qualified form of name. A workspace that returns no name enumeration reports
		/// false.
		/// </summary>
		private static bool NameExists(IWorkspace workspace, string name) {
			var workspace2 = workspace as IWorkspace2;
			if (workspace2 != null) {
				return workspace2.NameExists[esriDatasetType.esriDTRasterDataset, name];
			}

			IEnumDatasetName enumDatasetName = workspace.DatasetNames[esriDatasetType.esriDTRasterDataset];
			if (enumDatasetName != null) {

				var qualifiedName = DatasetUtils.GetQualifiedDatasetName(workspace, name);

				// try with workspace qualified name
				return SearchIn(enumDatasetName, qualifiedName) != null;
			}

			return false;
		}

		/// <summary>
		/// Depth-first, case-insensitive search for a raster dataset name, returning the first
		/// match or null. Reset makes each level start from its first entry. Raster catalogs are
		/// not descended into. Entries whose SubsetNames is null or not implemented are skipped, so
		/// one such entry does not end the search.
		/// </summary>
		private static IDatasetName SearchIn(IEnumDatasetName datasetNames, string name) {
			datasetNames.Reset();
			IDatasetName datasetName;
			while ((datasetName = datasetNames.Next()) != null) {

				if (datasetName.Type == esriDatasetType.esriDTRasterDataset && string.Equals(datasetName.Name, name, StringComparison.OrdinalIgnoreCase)) {
					return datasetName;
				}

				if (datasetName.Type == esriDatasetType.esriDTRasterCatalog)
					continue;

				IEnumDatasetName subsetNames = null;
				try {
					// In some cases subsetNames is null and some extended datasets does NOT implement this interface.
					subsetNames = datasetName.SubsetNames;
				} catch (NotImplementedException) {
					//Python Toolbox and maybe other objects aren't implement this method.
				}

				if (subsetNames == null)
					continue;

				var res = SearchIn(subsetNames, name);

				if (res != null)
					return res;

			} // while

			return null;
		}

		#endregion Raster 4

		/// <summary>
		/// Makes the default raster deliver a width × height grid before the thumbnail is built, so
		/// 128 × 96 yields a raster of 128 columns and 96 rows. Sizes of zero or less throw.
		/// </summary>
		public static Image CreateThumbnail(this IRasterDataset rasterDataset, int width, int height) {
			if (rasterDataset == null) {
				throw new ArgumentNullException("rasterDataset");
			}
			if (height <= 0)
				throw new ArgumentException("Value must be greater to zero.", "height");

			if (width <= 0)
				throw new ArgumentException("Value must be greater to zero.", "width");

			IRaster defaultRaster = rasterDataset.CreateDefaultRaster();

			// Nearest neighbour copies cell values instead of blending them, so reduced class
			// rasters keep their original values.
			defaultRaster.ResampleMethod = rstResamplingTypes.RSP_NearestNeighbor;

			IRasterProps defaultRasterProps = (IRasterProps)defaultRaster;
			defaultRasterProps.Height = height;
			defaultRasterProps.Width = width;

			return CreateThumbnail(defaultRaster);
		}

		public static Image CreateThumbnail(this IRaster raster) {
			if (raster == null) {
				throw new ArgumentNullException("raster");
			}

			// BuildThumbnail returns encoded image bytes; null or empty output gives a null result
			// rather than an exception.
			byte[] bytes = ((IRasterThumbnailBuilder)new RasterThumbnailBuilderClass()).BuildThumbnail(null, raster);

			if (bytes != null && bytes.Length != 0) {

				// The stream must stay open for the lifetime of the image.
				var stream = new MemoryStream();
				stream.Write(bytes, 0, bytes.Length);
				return Image.FromStream(stream);
			}

			return null;
		}

		#region Bands

		/// <summary>
		/// Because of yield, the null check and Reset run only when enumeration begins, not when
		/// the method is called. Each enumeration resets the same COM enumerator, so two loops over
		/// it at once interfere.
		/// </summary>
		public static IEnumerable<IRasterBand> AsEnumerable(this IEnumRasterBand enumRasterBand) {
			IRasterBand rasterBand;

			if (enumRasterBand == null) {
				throw new ArgumentNullException("enumRasterBand");
			}

			enumRasterBand.Reset();

			while ((rasterBand = enumRasterBand.Next()) != null) {
				yield return rasterBand;
			}
		}

		/// <summary>
		/// The null check runs immediately, but the bands are read lazily through AsEnumerable.
		/// </summary>
		public static IEnumerable<IRasterBand> GetBands(this IRasterBandCollection rasterBandCollection) {
			if (rasterBandCollection == null) {
				throw new ArgumentNullException("rasterBandCollection");
			}

			return AsEnumerable(rasterBandCollection.Bands);
		}

		/// <summary>
		/// A dataset without a band collection yields a single-element sequence holding the dataset
		/// cast to IRasterBand, which is null if the dataset is not a band.
		/// </summary>
		public static IEnumerable<IRasterBand> GetBands(this IRasterDataset rasterDataset) {
			if (rasterDataset == null) {
				throw new ArgumentNullException("rasterDataset");
			}

			if (rasterDataset is IRasterBandCollection bandCollection)
				return GetBands(bandCollection);

			return new IRasterBand[] { rasterDataset as IRasterBand };
		}

		#endregion Bands

		/// <summary>
		/// Tests whether the workspace came from one of the listed factories, comparing the factory
		/// objects with Equals. The personal geodatabase factory is included only in 32-bit
		/// processes.
		/// </summary>
		public static bool CanWorkspaceStoreRasters(IWorkspace workspace) {
			if (workspace == null) {
				throw new ArgumentNullException("workspace");
			}

			IWorkspaceFactory rasterWorkspaceFactory = WorkspaceExtensions.GetRasterWorkspaceFactory();
			IWorkspaceFactory inMemoryWorkspaceFactory = WorkspaceExtensions.GetInMemoryWorkspaceFactory();
			IWorkspaceFactory fileGdbWorkspaceFactory = WorkspaceExtensions.GetFileGdbWorkspaceFactory();
			IWorkspaceFactory fileSystemWorkspaceFactory = WorkspaceExtensions.GetSdeWorkspaceFactory();
			IWorkspaceFactory shapefileWorkspaceFactory = WorkspaceExtensions.GetShapefileWorkspaceFactory();
			IWorkspaceFactory pgdbFactoryObj;
			IWorkspaceFactory[] values;

			if (Environment.Is64BitProcess)
				values = new IWorkspaceFactory[] {
					rasterWorkspaceFactory,
					inMemoryWorkspaceFactory,
					fileGdbWorkspaceFactory,
					fileSystemWorkspaceFactory,
					shapefileWorkspaceFactory,
				};
			else {
				pgdbFactoryObj = WorkspaceExtensions.GetPersonalGdbWorkspaceFactory();
				values = new IWorkspaceFactory[] {
					rasterWorkspaceFactory,
					inMemoryWorkspaceFactory,
					fileGdbWorkspaceFactory,
					fileSystemWorkspaceFactory,
					shapefileWorkspaceFactory,
					pgdbFactoryObj,
				};
			}

			return values.Contains(workspace.WorkspaceFactory);
		}

		/// <summary>
		/// Accepts a name that starts with a letter or underscore followed by at most twelve
		/// letters, digits or underscores, with a combined path of at most 128 characters. For
		/// example, "dem_2" passes and "2dem" fails. A null fileName throws from Regex.IsMatch.
		/// </summary>
		public static bool ValidateEsriGridName(string directoryPath, string fileName) {

			if (!Regex.IsMatch(fileName, @"^[a-zA-Z_][a-zA-Z0-9_]{0,12}$"))
				return false;

			if (Path.Combine(directoryPath, fileName).Length > 128)
				return false;

			return true;
		}

		// If converted name isn't valid to workspace, it's adopted for use with the target DBMS.
		// e.g. Replace unsupported characters with underscore, etc.
		public static string CorrectRasterDatasetName(IWorkspace workspace, string name) {

			if (workspace == null) {
				throw new ArgumentNullException("workspace");
			}

			if (string.IsNullOrEmpty(name)) {
				throw new ArgumentException("Specified value is empty.", "name");
			}
			// In raster workspaces, when FileSystemNameChecker.ValidateFileName returns true its
			// corrected name is returned at once; otherwise the name continues to the generic
			// check below.
			if (workspace.IsRasterWorkspace()) {

				if (FileSystemNameChecker.ValidateFileName(workspace.PathName, name, out var correctedName)) {
					return correctedName;
				}
			}

			// For SDE, only the table part parsed from name is kept, and any extension is then
			// dropped before validation.
			if (workspace.IsSdeWorkspace()) {

				if (workspace is ISQLSyntax sqlSyntax) {

					// Namespaces vs database\sheme\name.
					sqlSyntax.ParseTableName(name, out _, out _, out name);
				}

				// Without extension.
				name = Path.GetFileNameWithoutExtension(name);
			}
			// IFieldChecker.ValidateTableName, bound to the workspace, produces the final name,
			// and its output is returned as is.
			string result;
			((IFieldChecker)new FieldCheckerClass() {
				ValidateWorkspace = workspace
			}).ValidateTableName(name, out result);

			return result;
		}

		public static bool IsRasterCSValid(ISpatialReference spatialRef) {

			return true;
		}

		#endregion Filters
	}
}
