/*
 * Stores column indexes for each near output field, with -1 meaning the field is absent. The
 * constructor sets every index to -1, and callers such as NearOutputDefaults.ApplyNearDefaults
 * write only to fields whose index is 0 or more.
 */
namespace SoldeVik.IxdaVan.Tools.Near
{
    public class NearFieldIndexesHolder
    {
        private int distance;
        private int fid;
        private int inputFid;
        private int datasetPathIndex;
        private int xIndex;
        private int yIndex;

        private int inputXIndex;
        private int inputYIndex;
        private int angleIndex;
        private int distanceAlongIndex;
        private int lineSideIndex;


        /// <summary>
        /// Sets all eleven indexes to -1 so that no field counts as present until its index is
        /// assigned.
        /// </summary>
        public NearFieldIndexesHolder()
        {
            distance = fid = inputFid = datasetPathIndex = inputXIndex = inputYIndex = xIndex = yIndex = angleIndex = distanceAlongIndex = lineSideIndex = -1;
        }

        /// <summary>
        /// The setters accept any value; a negative index makes ApplyNearDefaults skip that field.
        /// </summary>
        public int Distance
        {
            get { return distance; }
            set { distance = value; }
        }
        public int Fid
        {
            get { return fid; }
            set { fid = value; }
        }
        public int InputFid
        {
            get { return inputFid; }
            set { inputFid = value; }
        }
        public int DatasetPath
        {
            get { return datasetPathIndex; }
            set { datasetPathIndex = value; }
        }
        public int X
        {
            get { return xIndex; }
            set { xIndex = value; }
        }
        public int Y
        {
            get { return yIndex; }
            set { yIndex = value; }
        }
        public int InputX
        {
            get { return inputXIndex; }
            set { inputXIndex = value; }
        }
        public int InputY
        {
            get { return inputYIndex; }
            set { inputYIndex = value; }
        }
        public int Angle
        {
            get { return angleIndex; }
            set { angleIndex = value; }
        }
        public int DistanceAlong
        {
            get { return distanceAlongIndex; }
            set { distanceAlongIndex = value; }
        }
        public int LineSide
        {
            get { return lineSideIndex; }
            set { lineSideIndex = value; }
        }
    }
}
