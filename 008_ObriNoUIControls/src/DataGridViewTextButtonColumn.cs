/*
 * Column for a DataGridView whose cells are DataGridViewTextButtonCell, carrying the button width
 * and caption as column-level settings. Changing either setting redraws the column when it is
 * attached to a grid, and Clone copies both settings to the new column.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ObriNo.UI.Controls
{
    public class DataGridViewTextButtonColumn : DataGridViewColumn
    {
        #region Constants

        public const int DEFAULT_BUTTON_WIDTH = 24;
        public const string DEFAULT_BUTTON_TEXT = "...";

        #endregion

        #region Variables
        private int _buttonWidth;
        private string _buttonCaption;

        #endregion

        #region Properties

        [DefaultValue(DEFAULT_BUTTON_WIDTH)]
        public int ButtonWidth {
            get { return _buttonWidth; }
            set {
                // Negative widths throw; zero is accepted.
                if (value < 0)
                    throw new ArgumentException("value must be great or equal zero");
                // An unchanged value returns early so no needless redraw is requested.
                if (_buttonWidth == value)
                    return;
                _buttonWidth = value;
                // A column not yet added to a grid has no DataGridView, so the value is only
                // stored and the cells pick it up later.
                if (DataGridView != null)
                    DataGridView.InvalidateColumn(Index);
            }
        }

        [DefaultValue(DEFAULT_BUTTON_TEXT)]
        public string ButtonCaption {
            get { return _buttonCaption; }
            set {
                // Null is stored as an empty string, so the getter never returns null after a set.
                if (value == null)
                    value = string.Empty;
                if (_buttonCaption == value)
                    return;
                _buttonCaption = value;
                if (DataGridView != null)
                    DataGridView.InvalidateColumn(Index);
            }
        }

        #endregion

        public DataGridViewTextButtonColumn()
            : base(new DataGridViewTextButtonCell()) {
            _buttonWidth = DEFAULT_BUTTON_WIDTH;
            _buttonCaption = DEFAULT_BUTTON_TEXT;
        }

        public override DataGridViewCell CellTemplate
        {
            get {return base.CellTemplate;}
            set {
                // Any template that is not a DataGridViewTextButtonCell, including null, throws
                // ArgumentException before the base template is replaced.
                if (!(value is DataGridViewTextButtonCell))
                    throw new ArgumentException("Invalid cell type, StatusColumns can only contain DataGridViewTextButtonCell");
                base.CellTemplate = value;
            }
        }

        public override object Clone()
        {
            // The base clone has the runtime type of this column, so the cast yields the copy; if
            // it were another type the null result is returned unchanged.
            DataGridViewTextButtonColumn dataGridViewTextButtonColumn = base.Clone() as DataGridViewTextButtonColumn;
            if (dataGridViewTextButtonColumn != null) {
                // The caption goes through the property, which redraws only if the copy is already
                // attached to a grid; the width is written straight to the field.
                dataGridViewTextButtonColumn.ButtonCaption = _buttonCaption;
                dataGridViewTextButtonColumn._buttonWidth = _buttonWidth;
            }
            return dataGridViewTextButtonColumn;
        }
    }
}
