using System;
using System.Collections.Generic;

namespace SoldeVik.AttributeInfo.Presenter.Auxiliary
{
    /// <summary>
    /// A helper class used to store the values displayed in a single row of a datagridview
    /// </summary>
    public class RowItem : ICloneable
    {
        /// <summary>
        /// Holds one value per column, in the order they were added.
        /// </summary>
        private readonly List<object> _RowValues;

        /// <summary>
        /// Creates a new RowItem object
        /// </summary>
        public RowItem()
        {
            _RowValues = new List<object>();
        }

        /// <summary>
        /// Gets or sets the value of a column with the specified index, in this row.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public object this[int index]
        {
            // Throws ArgumentOutOfRangeException unless a value has already been added at this
            // index.
            get { return _RowValues[index]; }
            set { _RowValues[index] = value; }
        }

        #region ICloneable Members

        /// <summary>
        /// Creates a shallow copy of the current RowItem.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The list is new, but the value objects are shared with the source row.
            RowItem result = new RowItem();
            for (int i = 0; i < _RowValues.Count; ++i)
                result._RowValues.Add(_RowValues[i]);
            return result;
        }

        #endregion

        /// <summary>
        /// Adds a value to the row.
        /// </summary>
        /// <param name="value"></param>
        public void Add(object value)
        {
            _RowValues.Add(value);
        }
    }
}
