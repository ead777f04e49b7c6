/*
 * Holds one immutable set of text-search settings: the load state to search, the case and match
 * options, the field name, the search text and the direction. Every value is set through the
 * constructor, and the property setters are private, so a criteria value cannot change after it is
 * built.
 */
using SoldeVik.AttributeInfo.Independent.Enums;

namespace AttributeTable
{
    internal struct SearchCriteria
    {
        private LoadState _Source;
        private bool _IsCaseSensitive;
        private bool _MatchAll;
        private string _FieldName;
        private string _SearchText;
        private TextMatchType _TextMatch;
        private SearchDirection _Direction;

        internal LoadState Source
        {
            get { return this._Source; }
            private set { this._Source = value; }
        }

        internal bool IsCaseSensitive
        {
            get { return this._IsCaseSensitive; }
            private set { this._IsCaseSensitive = value; }
        }

        internal bool MatchAll
        {
            get { return this._MatchAll; }
            private set { this._MatchAll = value; }
        }

        internal string FieldName
        {
            get { return this._FieldName; }
            private set { this._FieldName = value; }
        }

        internal string SearchText
        {
            get { return this._SearchText; }
            private set { this._SearchText = value; }
        }

        internal TextMatchType TextMatch
        {
            get { return this._TextMatch; }
            private set { this._TextMatch = value; }
        }

        internal SearchDirection Direction
        {
            get { return this._Direction; }
            private set { this._Direction = value; }
        }

        internal SearchCriteria(LoadState source, bool isCaseSensitive, bool matchAll, string fieldName,
                   string searchText, TextMatchType textMatch, SearchDirection direction)
        {
            // A struct constructor must assign all its fields before it may call the property
            // setters on this, and resetting the struct to its default value does that in one
            // step.
            this = default(SearchCriteria);
            this.Source = source;
            this.IsCaseSensitive = isCaseSensitive;
            this.MatchAll = matchAll;
            this.FieldName = fieldName;
            this.SearchText = searchText;
            this.TextMatch = textMatch;
            this.Direction = direction;
        }

        internal bool IsSameCriteria(SearchCriteria op2)
        {
            return op2.IsCaseSensitive != this.IsCaseSensitive || op2.MatchAll != this.MatchAll ||
                   !string.Equals(op2.FieldName, this.FieldName) || op2.TextMatch != this.TextMatch;
        }
    }
}
