namespace BriteTra.ExportToKml
{
    /// <summary>
    /// How an extruded feature's altitude is taken: clamped to the ground, relative to it, or absolute.
    /// </summary>
    public enum KmlExtrudeAltMode
    {
        Clamped,
        Relative,
        Absolute
    }
}
