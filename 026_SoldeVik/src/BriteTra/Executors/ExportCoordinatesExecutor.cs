/*
 * Exports a feature layer's attribute table, together with coordinate values, to a spreadsheet or
 * CSV file. ExportCoordinatesParameters carries the caller's settings, and the constructor copies
 * them into read-only fields. Execute then reads the output file's extension and passes those
 * settings to the matching attribute-export executor. The extension is taken without its leading
 * dot, and an extension matching neither looked-up string produces no file.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Utilities;

namespace BriteTra.Executors
{
    public sealed class ExportCoordinatesExecutor
    {
        private readonly XyConvertMode _angularUnitsMode;
        /// <summary>
        /// Names of the attribute fields to write; they become the data source's FieldsToExport.
        /// </summary>
        private readonly List<string> _fieldNames;
        private readonly IFeatureLayer _inputLayer;
        private readonly IAttributeTable _inputTable;
        private readonly bool _openFile;
        private readonly string _outputFile;
        private readonly ISpatialReference _outputSpatialReference;
        private readonly ExportPointCategory _pointType;
        private readonly IDictionary<CoordinateParameter, string> _selectedXYZ;
        private readonly bool _useInputLayerSelection;

        /// <summary>
        /// Reads each property of parameters exactly once, so later property changes on that object
        /// don't reach this executor, though the list and dictionary references stay shared with
        /// it.
        /// </summary>
        public ExportCoordinatesExecutor(ExportCoordinatesParameters parameters)
        {
            _inputLayer = parameters.InputLayer;
            _inputTable = parameters.InputTable;
            _useInputLayerSelection = parameters.UseInputLayerSelection;
            _angularUnitsMode = parameters.AngularUnitsMode;
            _selectedXYZ = parameters.SelectedXYZ;
            _outputSpatialReference = parameters.OutputSpatialReference;
            _outputFile = parameters.OutputFile;
            _fieldNames = parameters.FieldNames;
            _openFile = parameters.OpenFile;
            _pointType = parameters.PointType;
        }

        public XyConvertMode AngularUnitsMode => _angularUnitsMode;
        public List<string> FieldNames => _fieldNames;
        public IFeatureLayer InputLayer => _inputLayer;
        public IAttributeTable InputTable => _inputTable;
        public bool OpenFile => _openFile;
        public string OutputFile => _outputFile;
        public ISpatialReference OutputSpatialReference => _outputSpatialReference;
        public ExportPointCategory PointType => _pointType;
        public IDictionary<CoordinateParameter, string> SelectedXYZ => _selectedXYZ;
        public bool UseInputLayerSelection => _useInputLayerSelection;

        /// <summary>
        /// Only the output file's extension decides which writer runs; everything else from the
        /// parameters is forwarded unchanged, and a null trackCancel is passed on as a null cancel
        /// tracker.
        /// </summary>
        public void Execute(TrackCancelHelper trackCancel)
        {
            // The layer name becomes the SourceName reported by whichever writer runs.
            string name = InputLayer.Name;
            string format = GetFileExtension(OutputFile);
            string extension = format;

            // The extension is compared without its dot, so "out.X" is tested as "X"; this first
            // branch hands the export to the Excel writer.
            if (FileExtensions.Equals(extension, IxdaVan.StringLookup.Decrypt("", 57424)))
            {
                new ExportAdditionalAttributesToExcelFileExecutor
                {
                    // A fresh data source is built over the attribute table in each branch, so the
                    // selection flag is applied at export time rather than at construction.
                    DataSource = new ExportAttributesDataSource(InputTable)
                    {
                        FieldsToExport = FieldNames,
                        UseSelectionIfAny = UseInputLayerSelection
                    },
                    SourceName = name,
                    FileName = OutputFile,
                    OpenAfterCreation = OpenFile,
                    SelectedXYZ = SelectedXYZ,
                    PointType = PointType,
                    OutputSpatialReference = OutputSpatialReference,
                    AngularUnitsMode = AngularUnitsMode
                }.Execute(trackCancel != null ? trackCancel.TrackCancel : null);
            }
            else if (FileExtensions.Equals(extension, IxdaVan.StringLookup.Decrypt("", 57855)))
            {
                // The CSV branch differs from the Excel one only in the writer type and the
                // explicit UTF-8 encoding.
                new ExportAdditionalAttributesToCsvFileExecutor
                {
                    DataSource = new ExportAttributesDataSource(InputTable)
                    {
                        FieldsToExport = FieldNames,
                        UseSelectionIfAny = UseInputLayerSelection
                    },
                    Encoding = System.Text.Encoding.UTF8,
                    SourceName = name,
                    FileName = OutputFile,
                    OpenAfterCreation = OpenFile,
                    SelectedXYZ = SelectedXYZ,
                    PointType = PointType,
                    OutputSpatialReference = OutputSpatialReference,
                    AngularUnitsMode = AngularUnitsMode
                }.Execute(trackCancel != null ? trackCancel.TrackCancel : null);
            }
        }

        /// <summary>
        /// Returns the extension without its dot, or an empty string when there is none or the path
        /// is rejected, so Execute never has to handle null or exceptions here.
        /// </summary>
        private static string GetFileExtension(string fileName)
        {
            try
            {
                var extension = System.IO.Path.GetExtension(fileName);

                // For "report.csv", GetExtension gives ".csv" and the result is "csv"; for
                // "report" or a null name it gives empty or null and falls through to the empty
                // result.
                if (!String.IsNullOrEmpty(extension))
                    return extension.TrimStart('.');
            }
            catch (ArgumentException)
            {
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Mutable settings bag filled by the caller and read once by the ExportCoordinatesExecutor
    /// constructor.
    /// </summary>
    public class ExportCoordinatesParameters
    {
        public XyConvertMode AngularUnitsMode { get; set; }
        public List<string> FieldNames { get; set; }
        public IFeatureLayer InputLayer { get; set; }
        public IAttributeTable InputTable { get; set; }
        public bool OpenFile { get; set; }
        public string OutputFile { get; set; }
        public ISpatialReference OutputSpatialReference { get; set; }
        public ExportPointCategory PointType { get; set; }
        public IDictionary<CoordinateParameter, string> SelectedXYZ { get; set; }
        public bool UseInputLayerSelection { get; set; }
    }
}
