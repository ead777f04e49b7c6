namespace BriteTra.ExportToKml
{
    /// <summary>
    /// The file that a KML export writes: a plain .kml document or a zipped .kmz package.
    /// </summary>
    public enum KmlOutputFileFormat
    {
        Kml,
        Kmz
    }
}
