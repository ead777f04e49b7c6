/*
 * Bundles three definition objects, Geograph, Local and Planar, each paired with a flag. There is
 * no constructor, so all three objects start null and all three flags start false, and callers
 * must create an object before using it.
 */
using System;

namespace MetadataEditor.AL.Data
{
    [Serializable]
    public class HorizontalCoordinateSystemData : Common.AL.Data.AbstractData
    {
        /// <summary>
        /// Flags and objects are set independently. Nothing here creates an object when its flag
        /// turns true, and nothing requires exactly one flag to be set.
        /// </summary>
        private bool _isGeograph, _isLocal, _isPlanar;
        private GeographicHorizontalCSDefData _geograph;

        public GeographicHorizontalCSDefData Geograph
        {
            get { return _geograph; }
            set { _geograph = value; }
        }

        private LocalHorizontalCSDefData _local;

        public LocalHorizontalCSDefData Local
        {
            get { return _local; }
            set { _local = value; }
        }

        private PlanarData _planar;

        public PlanarData Planar
        {
            get { return _planar; }
            set { _planar = value; }
        }

        public bool IsGeograph
        {
            get { return _isGeograph; }
            set { _isGeograph = value; }
        }

        public bool IsLocal
        {
            get { return _isLocal; }
            set { _isLocal = value; }
        }

        public bool IsPlanar
        {
            get { return _isPlanar; }
            set { _isPlanar = value; }
        }
    }
}
