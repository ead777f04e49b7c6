/*
 * Builds a package archive in a randomly named .zip file beside the target path, then on disposal
 * closes the package and copies that file over the target. Single files and whole directory trees
 * become package parts under a src/ prefix, each written and flushed as it is added. Each add
 * method calls the base class first, and IsOpen decides whether the final copy runs, so the writer
 * has to be disposed before the target file exists.
 */
using System;
using System.IO;
using System.IO.Packaging;

namespace IxdaVan
{
	internal sealed class KmzPackageWriter : ArchiveWriterBase
	{
		public KmzPackageWriter(string filePath)
		{
			if (string.IsNullOrEmpty(filePath))
			{
				throw new ArgumentNullException("filePath");
			}
			string directoryName = Path.GetDirectoryName(filePath);
			if (string.IsNullOrEmpty(directoryName))
			{
				throw new ArgumentException("'filePath' output directory couldn't be determined", "filePath");
			}
			this.targetPath = filePath;
			// Only the file name is random: for a target C:\out\map.kmz the package goes to
			// C:\out\<random>.zip.
			this.temporaryPath = Path.Combine(directoryName, Path.ChangeExtension(Path.GetRandomFileName(), ".zip"));
			this.package = Package.Open(this.temporaryPath, FileMode.OpenOrCreate);
		}

		protected override void Dispose(bool disposing)
		{
			if (base.IsOpen)
			{
				if (disposing)
				{
					this.package.Close();
				}
				try
				{
					// An existing target is overwritten; any exception from the copy or the delete
					// is caught and dropped, so Dispose does not throw for it.
					File.Copy(this.temporaryPath, this.targetPath, true);
					File.Delete(this.temporaryPath);
				}
				catch (Exception)
				{
				}
			}
			base.Dispose(disposing);
		}

		public override void AddDirectory(string directoryPath)
		{
			base.AddDirectory(directoryPath);
			this.AddDirectoryEntries(directoryPath, Path.GetFileName(directoryPath));
		}

		public override void AddFile(string filePath)
		{
			base.AddFile(filePath);
			this.AddPackagePart(filePath, Path.GetFileName(filePath));
		}

		private void AddDirectoryEntries(string directoryPath, string entryPath)
		{
			// text keeps this directory's own entry path, so each child name is combined with it
			// rather than with the previous child's path.
			string text = entryPath;
			DirectoryInfo directoryInfo = new DirectoryInfo(directoryPath);
			foreach (FileInfo fileInfo in directoryInfo.GetFiles())
			{
				entryPath = Path.Combine(text, fileInfo.Name);
				this.AddPackagePart(fileInfo.FullName, entryPath);
			}
			foreach (DirectoryInfo directoryInfo2 in directoryInfo.GetDirectories())
			{
				entryPath = Path.Combine(text, directoryInfo2.Name);
				this.AddDirectoryEntries(directoryInfo2.FullName, entryPath);
			}
		}

		private void AddPackagePart(string filePath, string entryPath)
		{
			// For entry doc.kml this gives the part URI /src/doc.kml; adding the same entry again
			// deletes and replaces the earlier part.
			Uri uri = PackUriHelper.CreatePartUri(new Uri("src/" + entryPath, UriKind.Relative));
			if (this.package.PartExists(uri))
			{
				this.package.DeletePart(uri);
			}
			PackagePart packagePart = this.package.CreatePart(uri, string.Empty, CompressionOption.Normal);
			using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				using (Stream stream = packagePart.GetStream())
				{
					KmzPackageWriter.CopyStream(fileStream, stream);
				}
			}
			this.package.Flush();
		}

		private static void CopyStream(Stream source, Stream target)
		{
			byte[] array = new byte[4096];
			int count;
			while ((count = source.Read(array, 0, 4096)) > 0)
			{
				target.Write(array, 0, count);
			}
		}

		private readonly string temporaryPath;

		private readonly string targetPath;

		private readonly Package package;
	}
}
