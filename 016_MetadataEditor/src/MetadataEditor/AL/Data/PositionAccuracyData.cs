/*
 * Holds one horizontal and one vertical AccuracyData. The constructor creates both, so neither is
 * null on a new object, and the setters replace them without any check.
 */
using System;
using MetadataEditor.Common.AL.Data;

namespace MetadataEditor.AL.Data
{
    [Serializable]
    public class PositionAccuracyData : AbstractData
    {
        private AccuracyData _horizontalAccuracyData;
        private AccuracyData _verticalAccuracyData;

        public AccuracyData HorizontalAccuracyData { get { return _horizontalAccuracyData; } set { _horizontalAccuracyData = value; } }
        public AccuracyData VerticalAccuracyData { get { return _verticalAccuracyData; } set { _verticalAccuracyData = value; } }

        public PositionAccuracyData()
        {
            _horizontalAccuracyData = new AccuracyData();
            _verticalAccuracyData = new AccuracyData();
        }
    }
}
