/*
 * Counts vector geometry of one kind through a geometric object type code and a NapInteger count.
 * The constructor creates default instances of both, so a new entry has neither field null.
 */
namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  MD_GeometricObjects (identificatie.md)
    /// </summary>
    [System.Serializable]
    public class MD_GeometricObjects
    {
        private Standards.NAP.General.MD_GeometricObjectTypeCode _geometricObjectType;
        private NapInteger _geometricObjectCount;

        public MD_GeometricObjects()
        {
            _geometricObjectType = new Standards.NAP.General.MD_GeometricObjectTypeCode();
            _geometricObjectCount = new NapInteger();
        }

        public Standards.NAP.General.MD_GeometricObjectTypeCode GeometricObjectType { get { return _geometricObjectType; } set { _geometricObjectType = value; } }
        public NapInteger GeometricObjectCount { get { return _geometricObjectCount; } set { _geometricObjectCount = value; } }
    }
}
