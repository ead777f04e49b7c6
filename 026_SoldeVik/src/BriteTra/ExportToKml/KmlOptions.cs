/*
 * Holds the settings for a KML export: the output path, the file format that path implies, and the
 * shared and extrude option objects supplied by the caller.
 */
using System;

namespace BriteTra.ExportToKml
{
    public sealed class KmlOptions
    {
        private string _filePath;
        public string OutputFilename
        {
            get
            {
                return _filePath;
            }
            set
            {
                // Assigning a path that differs only in letter case changes nothing. Otherwise the
                // path is stored, and if its extension matches the constant case-insensitively the
                // format switches to Kmz. No other extension resets the format, so a later path
                // with another extension keeps Kmz.
                if (!string.Equals(_filePath, value, StringComparison.OrdinalIgnoreCase))
                {
                    _filePath = value;
                    string ext = System.IO.Path.GetExtension(_filePath);
                    if (string.Equals(ext, SoldeVik.Basic.O.Kbccbfd, StringComparison.OrdinalIgnoreCase))
                        KmlOutputFileFormat = KmlOutputFileFormat.Kmz;
                }
            }
        }


        private KmlOutputFileFormat _kmlOutputFileFormat;
        public KmlOutputFileFormat KmlOutputFileFormat
        {
            get
            {
                return _kmlOutputFileFormat;
            }
            // The setter is private, so the format follows only from OutputFilename and otherwise
            // keeps the enum's default value.
            private set
            {
                _kmlOutputFileFormat = value;
            }
        }

        /// <summary>
        /// Options used when exporting a layer
        /// </summary>
        private KmlCommonOptions _kmlCommonOptions;
        public KmlCommonOptions KmlCommonOptions
        {
            get
            {
                return _kmlCommonOptions;
            }
            set
            {
                _kmlCommonOptions = value;
            }
        }

        /// <summary>
        /// Extrude options for point, line , multipoint and polygon shapefiles
        /// </summary>
        private KmlExtrudeOptions _kmlExtrudeOptions;
        public KmlExtrudeOptions KmlExtrudeOptions
        {
            get
            {
                return _kmlExtrudeOptions;
            }
            set
            {
                _kmlExtrudeOptions = value;
            }
        }
    }
}
