using System;
using System.IO;
using System.Xml.Linq;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
    /// <summary>
    /// Defines an object capable of saving the <see cref="KmlAssets.DocumentXml"/> property and all image files referred to by the document.
    /// </summary>
    internal abstract class OutputTargetBase : IDisposable, ISymbolRenderService
    {
        #region Constants

        internal const string FilesFolderPattern = "{0}_files";

        #endregion

        #region Public properties

        public abstract void ApplyDocument(XDocument docKml);

        #endregion

        #region Protected Methods

        #region Protected properties
        /// <summary>
        /// Name of the primary KML file that will hold the key data for this exporter.
        /// </summary>
        protected string FileName
        {
            get; private set;
        }

        /// <summary>
        /// Folder that holds the primary KML file.
        /// </summary>
        protected OutputFolder Directory
        {
            get; set;
        }

        /// <summary>
        /// Folder containing the image files referred to by the document.
        /// </summary>
        public OutputFolder Output
        {
            get; protected set;
        }
        #endregion

        #endregion

        internal OutputTargetBase(string pathToSave)
        {
            if (pathToSave == null)
                throw new ArgumentNullException($@"Internal error {CodesForInternalErrors.INT_ERR_662}");
            if (pathToSave.Length == 0)
                throw new ArgumentException($"Internal error {CodesForInternalErrors.INT_ERR_663}", $@"Internal error {CodesForInternalErrors.INT_ERR_662}");

            // Store the name of the primary document to store keys.
            FileName = Path.GetFileName(pathToSave);
            if (string.IsNullOrEmpty(FileName))
                throw new ArgumentException($"Internal error {CodesForInternalErrors.INT_ERR_664}.", $@"Internal error {CodesForInternalErrors.INT_ERR_662}");
        }

        #region Public methods
        /// <summary>
        /// Renders a marker symbol to the location defined by <paramref name="firstClaimImgFileName"/>, inside <see cref="Output"/>.
        /// </summary>
        /// <param name="markerRenderer">The renderer that writes the marker image.</param>
        /// <param name="marker">The marker symbol to render.</param>
        /// <param name="firstClaimImgFileName">The location of the image file.</param>
        /// <returns>The size of the rendered symbol.</returns>
        /// <exception cref="ArgumentNullException"></exception>
        public virtual KmlMarkerRenderer.SymbolSize ResolveMarker(KmlMarkerRenderer markerRenderer, IMarkerSymbol marker, OutputFolder.OutputLocation firstClaimImgFileName)
        {
            #region Input validation
            if (markerRenderer == null)
                throw new ArgumentNullException($@"Internal error {CodesForInternalErrors.INT_ERR_665}");
            if (marker == null)
                throw new ArgumentNullException("marker");
            if (firstClaimImgFileName == null)
                throw new ArgumentNullException($@"Internal error {CodesForInternalErrors.INT_ERR_666}");
            #endregion

            if (!Output.Exists)
                Output.CreateDirectory();

            return markerRenderer.RenderSymbol(marker, firstClaimImgFileName.EntryFullPath);
        }

        public virtual void RenderExtent(RasterTileExporter rasterImage, IEnvelope envelopeCoveredByRaster, OutputFolder.OutputLocation firstClaimImgFileName)
        {
            #region Input validation
            if (rasterImage == null)
                throw new ArgumentNullException($@"Internal error {CodesForInternalErrors.INT_ERR_667}");
            if (envelopeCoveredByRaster == null)
                throw new ArgumentNullException($@"Internal error {CodesForInternalErrors.INT_ERR_668}");
            if (firstClaimImgFileName == null)
                throw new ArgumentNullException($@"Internal error {CodesForInternalErrors.INT_ERR_666}");
            #endregion

            if (!Output.Exists)
                Output.CreateDirectory();

            rasterImage.SaveTileImage(envelopeCoveredByRaster, firstClaimImgFileName.EntryFullPath);
        }

        public virtual void Dispose()
        {
#pragma warning disable S1186 // Methods should not be empty --> this method is meant to be overwritten by child classes.
        }

        /// <summary>
        /// Returns the location of a file inside the <see cref="Output"/> folder.
        /// </summary>
        /// <param name="fileNameToAdd">Name of the file.</param>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="ArgumentException">If <paramref name="fileNameToAdd"/> is an empty string.</exception>
        public OutputFolder.OutputLocation FindByName(string fileNameToAdd)
        {
            if (fileNameToAdd == null)
                throw new ArgumentNullException($@"Internal error {CodesForInternalErrors.INT_ERR_669}");

            if (fileNameToAdd.Length == 0)
                throw new ArgumentException($@"Internal error {CodesForInternalErrors.INT_ERR_670}", $@"Internal error {CodesForInternalErrors.INT_ERR_669}");

            return new OutputFolder.OutputLocation(Output, fileNameToAdd);
        }
        #endregion
    }
}
