/*
 * Base class for KML importers whose output is a raster catalog rather than a table. The
 * constructor resolves attribute field names for the catalog. OpenOrCreateCatalog then builds the
 * schema through PrepareFields and creates the catalog in the output workspace, replacing any
 * catalog with the same name. CreateLayer wraps the stored catalog in a catalog layer and may swap
 * its first RGB renderer.
 */
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Utils.AL;
using System;
using System.Collections.Generic;
using Executors = BriteTra.Executors;
using Geom = ESRI.ArcGIS.Geometry;
using GeoDB = ESRI.ArcGIS.Geodatabase;
using Carto = ESRI.ArcGIS.Carto;

namespace IxdaVan
{
    ///\ingroup grpPluginKmlTools
    abstract class RasterCatalogImport : BaseRasterImporter
    {
        /// <summary>
        /// CreateLayer returns null while this is unset.
        /// </summary>
        private GeoDB.IRasterCatalog mm_rasterCatalog;

        /// <summary>
        /// No output table is exposed: the getter always returns null and the setter throws
        /// NotSupportedException.
        /// </summary>
        protected internal sealed override GeoDB.ITable OutputTable { get { return null; } protected set { throw new NotSupportedException(); } }

        protected internal sealed override bool KeepIntermediates { get { return true; } }

        internal RasterCatalogImport(Executors.Kml.ImportFromKml.KmlImportOptions options, Geom.ISpatialReference spatialReference, INamedDescribed output)
            : base(options, spatialReference, output)
        {
            // Runs before any field preparation, so PrepareFields and AddFieldsToTable see
            // catalog-specific names.
            ResolveFieldNames(Executors.Kml.ImportFromKml.AttributeFieldOwner.RasterCatalog);
        }

        /// <summary>
        /// Fields are added in this order: row kind, polygon footprint, raster (managed, in the
        /// importer's spatial reference), altitude mode, then the attribute fields.
        /// </summary>
        protected override GeoDB.IFields PrepareFields()
        {
            var fields = new GeoDB.FieldsClass();

            GeoDB.IFieldsEdit fieldsEdit = fields;
            fieldsEdit.AddField((GeoDB.IField)Executors.Kml.ImportFromKml.ServiceField.RowKind.GetField());
            var rf = new GeoDB.RasterDefClass()
            {
                SpatialReference = SpatialReference,
                IsManaged = true
            };
            var geomFld = (GeoDB.IFieldEdit)Executors.Kml.ImportFromKml.ServiceField.PlacemarkFootprint.GetField();
            geomFld.GeometryDef_2 = (GeoDB.IGeometryDef)SchemaHelper.CreateGeometryDef(Geom.esriGeometryType.esriGeometryPolygon, false, SpatialReference);
            fieldsEdit.AddField((GeoDB.IField)geomFld);
            var rasterFld = (GeoDB.IFieldEdit2)Executors.Kml.ImportFromKml.ServiceField.Raster.GetField();
            rasterFld.RasterDef_2 = rf;
            fieldsEdit.AddField((GeoDB.IField)rasterFld);
            fieldsEdit.AddField((GeoDB.IField)Executors.Kml.ImportFromKml.ServiceField.AltitudeMode.GetField());

            AddFieldsToTable(ref fieldsEdit);
            GeoDB.IFields resultFields = fieldsEdit;

            // The workspace may rename fields here, so indexes are bound only afterwards, against
            // the corrected names.
            Options.OutputWorkspace.CorrectFields(ref resultFields);
            BindFieldIndexes(resultFields);

            return resultFields;
        }

        /// <summary>
        /// The candidate path sits in the system temp folder under the configured base name.
        /// </summary>
        protected override string OutputDatasetCandidate() { return System.IO.Path.Combine(System.IO.Path.GetTempPath(), Options.OutputDatasetBasename); }

        protected virtual GeoDB.IRasterCatalog OpenOrCreateCatalog()
        {
            var rasterWorkspace = Options.OutputWorkspace as GeoDB.IRasterWorkspaceEx;
            // Workspaces without raster support get no catalog, which the caller receives as null.
            if (rasterWorkspace == null) return null;
            var fields = PrepareFields();

            string name = Options.OutputWorkspace.CorrectDatasetName(Options.OutputDatasetBasename, true);
            // An existing catalog under the corrected name is deleted first, so each run
            // overwrites it.
            if (Options.OutputWorkspace.NameExists(GeoDB.esriDatasetType.esriDTRasterCatalog, name)) rasterWorkspace.DeleteRasterCatalog(name);
            // The footprint field becomes the catalog's shape column and the raster field its
            // raster column. An empty configuration keyword is passed.
            var rasterCatalog = rasterWorkspace.CreateRasterCatalog(name, fields,
                Executors.Kml.ImportFromKml.ServiceField.PlacemarkFootprint.FieldName, Executors.Kml.ImportFromKml.ServiceField.Raster.FieldName, string.Empty);
            // On SDE the attribute field positions are re-read from the created catalog. FindField
            // yields -1 for a name it cannot find.
            if (Options.OutputWorkspace.IsSdeWorkspace())
            {
                if (rasterCatalog is GeoDB.IFeatureClass featureClass)
                {
                    foreach (var fieldIndex in AttributeFields)
                    {
                        int index = featureClass.Fields.FindField(fieldIndex.FieldName);
                        fieldIndex.Index = index;
                    }
                }
            }
            return rasterCatalog;
        }


        protected override Carto.ILayer CreateLayer(GeoDB.IDataset dataset)
        {
            if (mm_rasterCatalog == null) return null; //only for raster CATALOG
            var bandCounts = new List<int?>();
            // Only one band count is collected, so only the renderer at index 0 can be replaced.
            bandCounts.Add(GetBandCount(dataset));
            var result = new Carto.GdbRasterCatalogLayerClass();
            result.Setup((GeoDB.ITable)mm_rasterCatalog);
            var styles = new ArrayClass();
            for (int ind = 0; ind < result.Renderers.Count; ind++)
            {
                var existing = result.Renderers.Element[ind];
                Carto.IRasterRenderer renderer = null;
                // Only RGB renderers are replaced. If CreateRenderer returns null, the ?? keeps
                // the existing renderer.
                if (existing is Carto.IRasterRGBRenderer && bandCounts.Count > ind) renderer = CreateRenderer(bandCounts[ind]);
                styles.Add(renderer ?? existing);
            }
            result.Renderers = styles;
            result.DrawRastersOnly = true;
            return result;
        }
    }
}
