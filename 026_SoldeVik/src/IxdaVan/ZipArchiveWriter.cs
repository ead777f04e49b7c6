/*
 * Writes files into a zip archive through the ArcGIS zip component, creating it at the given path
 * on construction and closing it on disposal.
 */
using System;
using ESRI.ArcGIS.esriSystem;

namespace IxdaVan
{
	internal sealed class ZipArchiveWriter : ArchiveWriterBase
	{
		public ZipArchiveWriter(string filePath)
		{
			// Only null is rejected here; an empty path is passed on to CreateArchive.
			if (filePath == null)
			{
				throw new ArgumentNullException("filePath");
			}
			((IZipArchive)(this.archive = new ZipArchiveClass())).CreateArchive(filePath);
		}

		protected override void Dispose(bool disposing)
		{
			if (base.IsOpen)
			{
				if (disposing)
				{
					// Closed only on explicit disposal while the base still reports the writer
					// open.
					this.archive.CloseArchive();
				}
			}
			base.Dispose(disposing);
		}

		public override void AddFile(string filePath)
		{
			base.AddFile(filePath);
			this.archive.AddFile(filePath);
		}

		private readonly IZipArchive archive;
	}
}
