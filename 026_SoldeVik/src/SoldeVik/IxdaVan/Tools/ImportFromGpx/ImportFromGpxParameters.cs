/*
 * Mutable settings read by GpxImporter for one import: the GPX input file, the output storage or a
 * path to open or create it, the output class names for each geometry type, attribute handling,
 * the output spatial reference and the time zone for dates.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.Tools.ImportFromGpx
{
    public class ImportFromGpxParameters
    {
        private string _inputFile;
        private object _outputStorage;
        private string _outputStoragePath;
        private IDictionary<GPXGeometryTypes, string> _outputFeatureClasses;
        private IDictionary<GPXAttributeTypes, string> _attributeMapping;
        private bool _keepAdditionalAttributes;
        private ISpatialReference _outputSpatialReference;
        private TimeZoneInfo _timeZone;
        public string InputFile
        {
            get => _inputFile;
            set => _inputFile = value;
        }
        /// <summary>
        /// When set, it must be a workspace or a feature dataset, and it is also cast to IDataset.
        /// </summary>
        public object OutputStorage
        {
            get => _outputStorage;
            set => _outputStorage = value;
        }
        /// <summary>
        /// If <see cref="OutputStorage"/> is <c>null</c>, this path is used to create the output geodatabase.
        /// </summary>
        public string OutputStoragePath
        {
            get => _outputStoragePath;
            set => _outputStoragePath = value;
        }
        /// <summary>
        /// Each entry produces one output class, and any existing class with that name is deleted
        /// first.
        /// </summary>
        public IDictionary<GPXGeometryTypes, string> OutputFeatureClasses
        {
            get => _outputFeatureClasses;
            set => _outputFeatureClasses = value;
        }
        public IDictionary<GPXAttributeTypes, string> AttributeMapping
        {
            get => _attributeMapping;
            set => _attributeMapping = value;
        }
        public bool KeepAdditionalAttributes
        {
            get => _keepAdditionalAttributes;
            set => _keepAdditionalAttributes = value;
        }
        /// <summary>
        /// When null, each output class takes its input class's spatial reference.
        /// </summary>
        public ISpatialReference OutputSpatialReference
        {
            get => _outputSpatialReference;
            set => _outputSpatialReference = value;
        }
        /// <summary>
        /// The zone that UTC date values are converted into when they are copied.
        /// </summary>
        public TimeZoneInfo TimeZone
        {
            get => _timeZone;
            set => _timeZone = value;
        }
    }
}
