using System;
using System.IO;

namespace IxdaVan
{
    /// <summary>
    /// Creates the object that saves a KML document, according to the extension of the file to save.
    /// </summary>
    internal static class OutputTargetFactory
    {
        internal static ISymbolRenderService Create(string pathToSave)
        {
            if (string.Equals(Path.GetExtension(pathToSave), KmlFileHelper.KmzExtension, StringComparison.OrdinalIgnoreCase))
                return new ArchiveOutputTarget(pathToSave);

            return new FolderOutputTarget(pathToSave);
        }
    }
}
