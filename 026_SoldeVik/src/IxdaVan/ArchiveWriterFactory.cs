/*
 * Picks the archive writer from the source directory's layout: a plain zip writer when it has no
 * subdirectories, otherwise the package writer.
 */
using System.IO;

namespace IxdaVan
{
	internal static class ArchiveWriterFactory
	{
		internal static ArchiveWriterBase CreateWriter(string filePath, string sourceDirectory)
		{
			if (Directory.GetDirectories(sourceDirectory).Length == 0)
			{
				return new ZipArchiveWriter(filePath);
			}
			return new KmzPackageWriter(filePath);
		}
	}
}
