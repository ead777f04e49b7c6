/*
 * Adapts any InputCursorCreator type to an AttributeTableOutput. The constructor builds a TCreator
 * bound to the input table and source filter, and every request for an input cursor is passed on
 * to that creator.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Converters;

namespace IxdaVan
{
    public class CursorCreatorConverter<TCreator> : AttributeTableOutput where TCreator : InputCursorCreator, new()
    {
        private TCreator cursorCreator;

        public CursorCreatorConverter( IAttributeTable inputTable, bool sourceHasSelection, IQueryFilter sourceFilter )
            : base(inputTable,sourceHasSelection)
        {
            var creator = new TCreator
            {
                Table = inputTable,
                Filter = sourceFilter
            };
            Creator = creator;
        }

        public TCreator Creator
        {
            get { return cursorCreator; }
            private set { cursorCreator = value; }
        }

        /// <summary>
        /// The tracker and the out count pass straight through, so the row count reported is
        /// whatever TCreator computes for its Table and Filter.
        /// </summary>
        protected override ICursor CreateInputCursor( TrackCancelHelper tracker, out int count )
        {
            return Creator.CreateCursor( tracker, out count );
        }
    }
}
