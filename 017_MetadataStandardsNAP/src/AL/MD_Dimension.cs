/*
 * Describes one grid axis by a name code, a size as NapInteger and a resolution as a Measure. With
 * no constructor, Resolution starts null rather than as a zero Measure in "m" until a caller
 * assigns one.
 */
namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  MD_Dimension (identificatie.md)
    /// </summary>
    [System.Serializable]
    public class MD_Dimension
    {
        private Standards.NAP.General.MD_DimensionNameTypeCode _dimensionName;
        private NapInteger _dimensionSize;
        private Measure _resolution;

        public General.MD_DimensionNameTypeCode DimensionName { get { return _dimensionName; } set { _dimensionName = value; } }
        public NapInteger DimensionSize { get { return _dimensionSize; } set { _dimensionSize = value; } }
        public Measure Resolution { get { return _resolution; } set { _resolution = value; } }
    }
}
