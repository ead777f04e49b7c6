/*
 * Holds one TM_Primitive as an extent's time part; Extent keeps its type default until set.
 */
namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  EX_TemporalExtent (identificatie.md)
    /// </summary>
    [System.Serializable]
    public class EX_TemporalExtent
    {
        private TM_Primitive _extent;
        public TM_Primitive Extent { get { return _extent; } set { _extent = value; } }
    }
}
