/*
 * Keeps an ordered list of named query expressions with tags, plus a current and a previous
 * selection index, where -1 means none is selected. Each change to the list, or to a query's name,
 * expression or tags, sets the dirty flag, except when the new value equals the old. A change of
 * the current index raises CurrentIndexChanged through OnCurrentIndexChanged, whether it comes
 * from the setter, from Remove shifting it, or from Clear resetting it. Remove keeps both indexes
 * on the same query objects by finding them again after the removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SoldeVik.Common;
using IxdaVan;

namespace BriteTra.DefinitionQuery
{
    public abstract class DefinitionQueryExtensionBase : IXtLayerExtensionState
    {
        public abstract int Version { get; }
        public event IndexChangedHandler CurrentIndexChanged;
        protected readonly List<DefinitionQuery> _queries;
        protected bool _isDirty;

        protected int _currentIndex = -1;

        public DefinitionQueryExtensionBase()
        {
            _queries = new List<DefinitionQuery>();
            PreviousIndex = -1;
        }

        public int CurrentIndex
        {
            get { return _currentIndex; }
            set
            {
                // Values below -1 are clamped instead of rejected, so -5 becomes -1; only values
                // at or above Count throw.
                if (value < -1)
                    value = -1;

                if (value >= _queries.Count)
                    throw new ArgumentOutOfRangeException("Layer does not have " + value + " definition queries");

                // Assigning the current value again raises no event, leaves the dirty flag alone
                // and keeps PreviousIndex unchanged.
                if (_currentIndex != value)
                {
                    int oldValue = _currentIndex;
                    _isDirty = true;
                    _currentIndex = value;

                    PreviousIndex = oldValue;
                    // Handlers receive the old index, not the new one.
                    OnCurrentIndexChanged(oldValue);
                }
            }
        }
        private int _previousIndex;
        public int PreviousIndex
        {
            get { return _previousIndex; }
            protected set { _previousIndex = value; }
        }

        public int Count
        {
            get { return _queries.Count; }
        }

        public void Add(string name, string expression, IEnumerable<string> tags)
        {
            _queries.Add(new DefinitionQuery(name, expression, tags));
            _isDirty = true;
        }

        public void Remove(int index)
        {
            CheckIndex(index);

            // The queries are captured before removal so their new positions can be found by
            // reference afterwards. If the removed query was current or previous, IndexOf gives -1
            // and that selection is cleared. For example, with current at 3, removing 1 moves the
            // query to 2, so current becomes 2.
            var previousExpression = (PreviousIndex < 0) ?
                 null : _queries[PreviousIndex];
            var oldExpression = (_currentIndex < 0) ?
                null : _queries[_currentIndex];

            _queries.RemoveAt(index);

            _isDirty = true;

            // Indexes below the removed position are unaffected.
            if (PreviousIndex >= index)
                PreviousIndex = _queries.IndexOf(previousExpression);

            if (_currentIndex >= index)
            {
                this._currentIndex = _queries.IndexOf(oldExpression);

                // This path writes the field directly and passes the removed position to handlers,
                // not the old current index.
                OnCurrentIndexChanged(index);
            }
        }

        public void Replace(int index, string name, string expression)
        {
            CheckIndex(index);

            // The new query is built with null tags rather than the old query's tags.
            _queries[index] = new DefinitionQuery(name, expression, null);
            _isDirty = true;
        }

        public void Clear()
        {
            if (_queries.Count == 0)
                return;

            _queries.Clear();
            _isDirty = true;

            // PreviousIndex is reset without an event; the event fires only if a query was
            // current, and it carries that old index.
            PreviousIndex = -1;

            if (_currentIndex <= -1)
                return;

            var oldValue = _currentIndex;
            _currentIndex = -1;

            OnCurrentIndexChanged(oldValue);
        }

        public string get_Name(int index)
        {
            CheckIndex(index);
            return _queries[index].Name;
        }

        public void set_Name(int index, string value)
        {
            CheckIndex(index);
            if (String.Equals(_queries[index].Name, value))
                return;

            _queries[index].Name = value;
            _isDirty = true;
        }

        public string get_Expression(int index)
        {
            CheckIndex(index);
            return _queries[index].Expression;
        }

        public void set_Expression(int index, string value)
        {
            CheckIndex(index);
            if (String.Equals(_queries[index].Expression, value))
                return;

            _queries[index].Expression = value;
            _isDirty = true;
        }

        public IEnumerable<string> get_Tags(int index)
        {
            CheckIndex(index);
            return _queries[index].Tags;
        }

        public void set_Tags(int index, IEnumerable<string> value)
        {
            CheckIndex(index);
            // Tags compare as sets, so order and duplicates are not a change: ["b","a","a"] equals
            // existing {"a","b"} and nothing is stored.
            if (new HashSet<string>(_queries[index].Tags).SetEquals(value))
                return;

            _queries[index].Tags = value;
            _isDirty = true;
        }

        /// <summary>
        /// The valid range is 0 to Count-1, so -1 is rejected here even though it is a valid
        /// CurrentIndex.
        /// </summary>
        private void CheckIndex(int index)
        {
            if (index >= 0 && index < _queries.Count)
                return;
            throw new ArgumentOutOfRangeException("Layer does not have " + index + " definition queries");
        }

        private void OnCurrentIndexChanged(int index)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // subscriber list if one detaches in between.
            IndexChangedHandler handler = this.CurrentIndexChanged;
            if (null == handler)
                return;
            handler(index);
        }

        public bool IsEmpty
        {
            get
            {
                var iQueries = _queries;
                return iQueries == null || iQueries.Count == 0;
            }
        }
    }
}
