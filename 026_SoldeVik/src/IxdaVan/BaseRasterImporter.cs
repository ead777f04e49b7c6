/*
 * Imports one KML ground overlay as a georeferenced TIFF raster and adds a layer for it to a group
 * layer. Derived classes supply the storage-specific parts: fields, data source path, attribute
 * writing and layer creation. ImportRaster runs the flow: it downloads the image, may tint it,
 * opens it as a raster and fits it to the overlay's box or quad with a polynomial transform. It
 * may then drop the overlay when it lies outside the data frame, rotates it, saves it as TIFF
 * under GetDataSource, and calls PopulateDataset and CreateLayer. ResolveFieldNames,
 * AddFieldsToTable and BindFieldIndexes update the shared AttributeFields list before
 * PopulateDataset reads it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;
using BriteTra.Executors.Kml.ImportFromKml;
using Path = System.IO.Path;

namespace IxdaVan
{
    /// <summary>
    /// Basis für den Import von KML-GroundOverlays als Raster
    /// </summary>
    internal abstract class BaseRasterImporter : IDisposable
    {
        protected readonly KmlImportOptions Options;
        protected readonly ISpatialReference SpatialReference;
        protected readonly INamedDescribed Context;
        /// <summary>
        /// Holds only kept fields that carry the Raster owner bit. These are the same objects as in
        /// Options.CommonAttributes, so the FieldName and Index assignments made below are also
        /// visible through the options.
        /// </summary>
        protected readonly List<AttributeField> AttributeFields;
        /// <summary>
        /// Directories created by BuildDstImageFilePath, kept so Dispose can delete them; a
        /// directory that already existed is never added.
        /// </summary>
        private readonly List<string> imageDirectories;
        /// <summary>
        /// Set once a tinted copy has been written, which makes the outer finally block of
        /// ImportRaster delete that copy.
        /// </summary>
        private bool imageFileDeleted;

        protected internal abstract ITable OutputTable
        {
            get;
            protected set;
        }

        protected internal abstract bool KeepIntermediates
        {
            get;
        }

        /// <summary>
        /// Liefert die Felder
        /// </summary>
        /// <returns>Felder</returns>
        protected abstract IFields GetFields();

        /// <summary>
        /// Trägt Werte in die Tabelle ein
        /// </summary>
        /// <param name="data">Datensatz in der Tabelle</param>
        /// <param name="values">Werte der Attributfelder</param>
        protected abstract void PopulateDataset(IDataset data, Dictionary<AttributeField, object> values);

        /// <summary>
        /// Erstellt einen Layer für die Daten
        /// </summary>
        /// <param name="data">Datensatz in der Tabelle oder der Datei</param>
        protected abstract ILayer CreateLayer(IDataset data);

        /// <summary>
        /// Liefert den DataSource-String
        /// </summary>
        /// <returns>DataSource-String</returns>
        protected abstract string GetDataSource();

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="kmlImportOptions">Optionen für den Import von KML</param>
        /// <param name="ourSpatialReference">Raumbezug der Ausgabe</param>
        /// <param name="context">Kontext</param>
        internal BaseRasterImporter(KmlImportOptions kmlImportOptions, ISpatialReference ourSpatialReference, INamedDescribed context)
        {
            Options = kmlImportOptions;
            SpatialReference = ourSpatialReference;
            Context = context;
            // The bitwise test also accepts owners that combine the Raster bit with other bits.
            var rasterCommonAttributes = kmlImportOptions.CommonAttributes.Where(f => f.IsKept && (f.Owner & AttributeFieldOwner.Raster) == AttributeFieldOwner.Raster);
            AttributeFields = rasterCommonAttributes.ToList();
            imageDirectories = new List<string>(1);
        }

        internal void ImportRaster(GroundOverlay groundOverlay, IGroupLayer groupLayer)
        {
            // The download is disposed only at the end of this block, after every step that reads
            // the file.
            using (var rgoImage = new TemporaryDownload(groundOverlay.Icon.Href, Context.Description))
            {
                var srcImageFilePath = rgoImage.FilePath;
                // A KML color means the raster is built from a tinted copy in the temp folder
                // instead of the download itself.
                if (groundOverlay.Color is object)
                {
                    Color color = ColorConverter2.ToDrawingColor(groundOverlay.Color);
                    srcImageFilePath = TintImage(rgoImage.FilePath, color);
                    imageFileDeleted = true;
                }
                var rgoImageFileNameWithoutExtension = Path.GetFileNameWithoutExtension(srcImageFilePath);
                var rgoRasterDataset = OpenRasterDataset(srcImageFilePath);
                try
                {
                    SetCommonAttributes(rgoRasterDataset, groundOverlay);
                    if (Options.WithinDataframe)
                    {
                        if (Options.DataFrame is object)
                        {
                            // If the extent does not cast to IRelationalOperator, the disjoint
                            // test is skipped and the overlay is imported anyway.
                            var rgoExtent = ((IRasterProps)rgoRasterDataset).Extent as IRelationalOperator;
                            if (rgoExtent is object)
                            {
                                if (rgoExtent.Disjoint(Options.DataFrame))
                                {
                                    // Returning here still runs the finally block, so the opened
                                    // raster is released and any tinted copy is removed.
                                    return;
                                }
                            }
                        }
                    }
                    // Rotation einbauen
                    if (groundOverlay.BoundingBox is object)
                    {
                        // Any rotation other than exactly zero rotates the in-memory raster before
                        // it is saved.
                        if (Math.Abs(groundOverlay.BoundingBox.Rotation - 0) > double.Epsilon)
                        {
                            IRasterGeometryProc rgoProc = new RasterGeometryProcClass();
                            rgoProc.Rotate(null, groundOverlay.BoundingBox.Rotation, rgoRasterDataset);
                        }
                    }
                    // The TIFF is named after the source file's base name, e.g. overlay.png
                    // becomes overlay.tif, and a tinted copy gives overlay_recolored.tif.
                    var rgoDstImageFilePath = BuildDstImageFilePath(rgoImageFileNameWithoutExtension);
                    if (File.Exists(rgoDstImageFilePath))
                    {
                        File.Delete(rgoDstImageFilePath);
                    }
                    // SaveAs returns a separate dataset for the TIFF, released in the inner
                    // finally apart from the source raster.
                    var savedRgoRasterDataset = ((ISaveAs)rgoRasterDataset).SaveAs(rgoDstImageFilePath, null, "TIFF");
                    try
                    {
                        // Values are read only for the filtered raster fields and handed to the
                        // derived class together with the saved dataset.
                        var imageValues = AttributeValueResolver.ReadGeometryValues(AttributeFields, groundOverlay);
                        PopulateDataset(savedRgoRasterDataset, imageValues);
                        var rasterLayer = CreateLayer(savedRgoRasterDataset);
                        // A derived class may return no layer, and then nothing is added to the
                        // group.
                        if (rasterLayer is object)
                        {
                            groupLayer.Add(rasterLayer);
                        }
                    }
                    finally
                    {
                        Marshal.ReleaseComObject(savedRgoRasterDataset);
                        if (KeepIntermediates)
                        {
                            try
                            {
                                File.Delete(rgoDstImageFilePath);
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(ex);
                            }
                        }
                    }
                }
                finally
                {
                    // Runs after the inner finally, so the source raster is released even when the
                    // import stops early or throws.
                    Marshal.ReleaseComObject(rgoRasterDataset);
                    if (imageFileDeleted)
                    {
                        // Deletion failures are only logged, so they cannot replace an exception
                        // that came from the try block.
                        if (File.Exists(srcImageFilePath))
                        {
                            try
                            {
                                File.Delete(srcImageFilePath);
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(ex);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Übernimmt die Feldnamen aus der Feldzuordnung
        /// </summary>
        /// <param name="owner">Rasterkonstante</param>
        protected void ResolveFieldNames(AttributeFieldOwner owner)
        {
            // Precondition: the mappings need an entry for every field, otherwise First throws
            // InvalidOperationException.
            var fieldMappings = KmlFieldImporter.BuildFieldMappings(Options.OutputWorkspace, owner, AttributeFields);
            foreach (var field in AttributeFields)
            {
                var fieldName = fieldMappings.First(m => m.SourceField.Equals(field)).TargetField.FieldName;
                field.FieldName = fieldName;
            }
        }

        /// <summary>
        /// Fügt die Attributfelder hinzu.
        /// </summary>
        /// <param name="fields">FieldsEdit, dem die neuen Felder hinzugefügt werden sollen</param>
        protected void AddFieldsToTable(ref IFieldsEdit fields)
        {
            foreach (var commonAttribute in AttributeFields)
            {
                // Every element must be an ImportField, else the cast throws InvalidCastException.
                // The current FieldName is used, so names resolved by ResolveFieldNames apply only
                // if it ran before this.
                var fieldsEdit = SchemaHelper.CreateField(commonAttribute.FieldName, commonAttribute.FieldType, ((ImportField)commonAttribute).DefaultValue, ((ImportField)commonAttribute).IsNullable);
                fields.AddField(fieldsEdit);
            }
        }

        /// <summary>
        /// Ermittelt die Indizes und Namen der zu schreibenden Felder über deren Aliasnamen.
        /// </summary>
        /// <param name="inOutputFields">Felder, aus denen die Indizes gesucht werden sollen.</param>
        protected void BindFieldIndexes(IFields inOutputFields)
        {
            foreach (var caf in AttributeFields)
            {
                // Precondition: each current FieldName must be an alias in inOutputFields. The
                // real column name then replaces it, so a second call would search by that real
                // name.
                var fieldIndex = inOutputFields.FindFieldByAliasName(caf.FieldName);
                caf.Index = fieldIndex;
                caf.FieldName = inOutputFields.get_Field(fieldIndex).Name;
            }
        }

        /// <summary>
        /// Ermittelt den Pfad der Bilddatei im Verzeichnis der Datenquelle und legt das Verzeichnis bei Bedarf an.
        /// </summary>
        /// <param name="desiredFileName">gewünschter Dateiname</param>
        /// <returns>Pfad zur Bilddatei</returns>
        private string BuildDstImageFilePath(string desiredFileName)
        {
            // The data source string is used directly as a file system directory.
            var imageDirectory = GetDataSource();
            bool directoryExists = Directory.Exists(imageDirectory);
            if (!directoryExists)
            {
                // Only newly created directories are recorded, so directories that already existed
                // are left alone by Dispose.
                var _directoryInfo = Directory.CreateDirectory(imageDirectory);
                // zum Aufräumen
                imageDirectories.Add(imageDirectory);
            }
            var dstImageFile = Path.Combine(imageDirectory, desiredFileName + ".tif");
            if (File.Exists(dstImageFile))
            {
                File.Delete(dstImageFile);
            }
            return dstImageFile;
        }

        /// <summary>
        /// Writes an upscaled, color-multiplied copy of the image to the temp folder and returns
        /// its path. The copy is five times as wide and as high; a 100×80 image becomes 500×400, so
        /// the loop visits 200,000 pixels. Each channel is multiplied by the tint channel and
        /// divided by 255, e.g. red 200 under tint red 128 gives 25600/255 = 100. Every pixel takes
        /// the tint's alpha. A pure white tint skips the loop and saves only the upscaled copy.
        /// </summary>
        protected static string TintImage(string filePath, Color color)
        {
            using (var originalImage = Image.FromFile(filePath, true))
            using (var recoloredImage = new Bitmap(originalImage.Size.Width * 5, originalImage.Size.Height * 5))
            using (var graphics = Graphics.FromImage(recoloredImage))
            {
                graphics.DrawImage(originalImage, 0, 0, originalImage.Size.Width * 5, originalImage.Size.Height * 5);
                if (color != Color.White)
                {
                    for (int y = 0; y < recoloredImage.Height; ++y)
                    {
                        for (int x = 0; x < recoloredImage.Width; ++x)
                        {
                            var currentPixel = recoloredImage.GetPixel(x, y);
                            var alpha = color.A; // das i-Tüpferl: Durchsichtigkeit (255 = undurchsichtig)
                            var red = (byte)((currentPixel.R * color.R) / 255);
                            var green = (byte)((currentPixel.G * color.G) / 255);
                            var blue = (byte)((currentPixel.B * color.B) / 255);
                            recoloredImage.SetPixel(x, y, Color.FromArgb(alpha, red, green, blue));
                        }
                    }
                }
                // For example, a.png is saved as a_recolored.png in the temp folder.
                var fileName = Path.GetFileNameWithoutExtension(filePath) + "_recolored" + Path.GetExtension(filePath);
                var tempFilePath = Path.Combine(Path.GetTempPath(), fileName);
                recoloredImage.Save(tempFilePath);
                return tempFilePath;
            }
        }

        /// <summary>
        /// Returns an RGB renderer that uses band index 3, the fourth band, as alpha when the band
        /// count is above 3; e.g. 4 bands give alpha index 3. A null count or 3 or fewer bands give
        /// null.
        /// </summary>
        protected IRasterRenderer CreateRenderer(int? path)
        {
            if (path is object)
            {
                int four = 3; // 4 Bänder: RGBA = 0, 1, 2, 3 und nicht 1, 2, 3, 4
                if (path.GetValueOrDefault() > four)
                {
                    return new RasterRGBRendererClass { UseAlphaBand = true, AlphaBandIndex = four };
                }
            }
            return null;
        }

        protected int? GetBandCount(IDataset rasterDataset)
        {
            return ((IRasterBandCollection)rasterDataset).Count;
        }

        /// <summary>
        /// Opens the file's folder as a raster workspace, opens the file by name and builds a full
        /// raster from it. The intermediate dataset is released here, while the caller owns and
        /// releases the returned raster.
        /// </summary>
        private IRaster OpenRasterDataset(string filename)
        {
            var directory = Path.GetDirectoryName(filename);
            var fn = Path.GetFileName(filename);
            var rwf = WorkspaceExtensions.GetRasterWorkspaceFactory();
            var rasterDataset = ((IRasterWorkspace)rwf.OpenFromFile(directory, 0)).OpenRasterDataset(fn);
            try
            {
                var rd = (IRasterDataset2)rasterDataset;
                return rd.CreateFullRaster();
            }
            finally
            {
                Marshal.ReleaseComObject(rasterDataset);
            }
        }

        /// <summary>
        /// Georeferences the raster only when it has no spatial reference or its factory code
        /// differs from the output's. The four corners of its current extent are matched to the
        /// corners of the overlay's bounding box, or of the envelope of its quad points. A
        /// first-order polynomial transform between them is then attached to the raster. With
        /// neither a box nor a quad, the raster is left unchanged.
        /// </summary>
        private void SetCommonAttributes(IRaster rasterRaster, GroundOverlay groundOverlay)
        {
            IRasterProps rasterProps = (IRasterProps)rasterRaster;
            var rastersExtent = rasterProps.Extent;
            var myrsref = rastersExtent.SpatialReference;
            if (myrsref == null || rastersExtent.SpatialReference.FactoryCode != SpatialReference.FactoryCode)
            {
                var meanCellSize = rasterProps.MeanCellSize();
                double cellsizeX = meanCellSize.X;
                double cellsizeY = meanCellSize.Y;
                var polynomialXform = new PolynomialXformClass();
                polynomialXform.SpatialReference = SpatialReference;
                rasterProps.Extent.QueryCoords(out double minX, out double minY, out double maxX, out double maxY);
                // Both point sets come from PointsOf in the same corner order, so each source
                // corner pairs with the matching target corner.
                IPointCollection controlPoints = PointsOf(minX, minY, maxX, maxY);
                IPointCollection outControlPoints;
                if (groundOverlay.BoundingBox is object)
                {
                    minX = groundOverlay.BoundingBox.West;
                    minY = groundOverlay.BoundingBox.South;
                    maxX = groundOverlay.BoundingBox.East;
                    maxY = groundOverlay.BoundingBox.North;
                    outControlPoints = PointsOf(minX, minY, maxX, maxY);
                }
                else if (groundOverlay.Extent is object)
                {
                    object o = Type.Missing;
                    IPointCollection innerPointsPoly = new PolygonClass();
                    // Only the envelope of these points is used, so a skewed quad is fitted as its
                    // axis-aligned bounding rectangle.
                    var innerPointsRing = groundOverlay.Extent.Ring.Points;
                    if (innerPointsRing is object)
                    {
                        foreach (var innerPoint in innerPointsRing)
                        {
                            var esriInnerPoint = EsriConverter.ToEsriPoint(innerPoint, false);
                            innerPointsPoly.AddPoint(esriInnerPoint, ref o, ref o);
                        }
                    }
                    ((IGeometry)innerPointsPoly).Envelope.QueryCoords(out minX, out minY, out maxX, out maxY);
                    outControlPoints = PointsOf(minX, minY, maxX, maxY);
                }
                else
                {
                    return;
                }
                polynomialXform.DefineFromControlPoints(controlPoints, outControlPoints, 1);
                ((IRaster2)rasterRaster).GeodataXform = polynomialXform;
                // The cell size is transformed with the extent before the extent itself is
                // transformed.
                polynomialXform.TransformCellsize(esriTransformDirection.esriTransformForward, ref cellsizeX, ref cellsizeY, rastersExtent);
                // Extent
                polynomialXform.TransformExtent(esriTransformDirection.esriTransformForward, rastersExtent);
                rasterProps.Extent = rastersExtent;
                // Columns and rows are recomputed from the new extent and cell size; a width of
                // 0.5 with cell size 0.001 gives 500 columns. Convert.ToInt32 rounds to the
                // nearest integer.
                rasterProps.Width = Convert.ToInt32(rastersExtent.Width / cellsizeX);
                rasterProps.Height = Convert.ToInt32(rastersExtent.Height / cellsizeY);
            }
        }

        /// <summary>
        /// Adds four corners in the order lower-left, upper-left, upper-right, lower-right; this
        /// order is what pairs source and target control points.
        /// </summary>
        private IPointCollection PointsOf(double minX, double minY, double maxX, double maxY)
        {
            object missing = Type.Missing;
            IPointCollection polygon = new PolygonClass();
            var point = new PointClass();
            point.PutCoords(minX, minY);
            polygon.AddPoint(point, ref missing, ref missing);
            var point2 = new PointClass();
            point2.PutCoords(minX, maxY);
            polygon.AddPoint(point2, ref missing, ref missing);
            var point3 = new PointClass();
            point3.PutCoords(maxX, maxY);
            polygon.AddPoint(point3, ref missing, ref missing);
            var point4 = new PointClass();
            point4.PutCoords(maxX, minY);
            polygon.AddPoint(point4, ref missing, ref missing);
            return polygon;
        }

        /// <summary>
        /// Under the KeepIntermediates check, deletes the recorded directories recursively. Each
        /// failure is logged and does not stop the remaining deletions.
        /// </summary>
        public void Dispose()
        {
            if (KeepIntermediates)
            {
                foreach (var imgDir in imageDirectories)
                {
                    try
                    {
                        Directory.Delete(imgDir, true);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                    }
                }
            }
        }
    }
}
