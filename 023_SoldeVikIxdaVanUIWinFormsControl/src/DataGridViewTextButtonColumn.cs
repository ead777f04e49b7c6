/*
 * Grid column of DataGridViewTextButtonCell cells that carries a button width and a caption.
 * Changing either one invalidates the column in the owning grid so the cells repaint. Clone copies
 * both values.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace SoldeVik.IxdaVan.UI.WinFormsControls {
	public class DataGridViewTextButtonColumn : DataGridViewColumn {

        public const int DEFAULT_BUTTON_WIDTH = 24;
        public const string DEFAULT_BUTTON_TEXT = "...";

		private int _buttonWidth;
		[DefaultValue(DEFAULT_BUTTON_WIDTH)]
		public int ButtonWidth{
			get { return _buttonWidth; }
			// Negative widths throw; an unchanged value returns before any repaint.
			set {
				if (value < 0)
                    throw new ArgumentException("value must be great or equal zero");
                if (_buttonWidth == value)
                    return;
                _buttonWidth = value;
				if (this.DataGridView != null)
					this.DataGridView.InvalidateColumn(DisplayIndex);
			}
		}

		private string _buttonCaption;
		[DefaultValue(DEFAULT_BUTTON_TEXT)]
		public string ButtonCaption {
			get { return _buttonCaption; }
			set {
				// Null is stored as an empty caption, so the getter never returns null after a
				// set.
				if (value == null)
                    value = String.Empty;
                if (_buttonCaption == value)
                    return;
                _buttonCaption = value;
				if (this.DataGridView != null)
					this.DataGridView.InvalidateColumn(DisplayIndex);
			}
		}

        public override DataGridViewCell CellTemplate {
			get { return base.CellTemplate; }
			set {
				if (value == null || !(value is DataGridViewTextButtonCell)) 
				    throw new ArgumentException("Invalid cell type, StatusColumns can only contain DataGridViewTextButtonCell");
				base.CellTemplate = value;
			}
		}

		public DataGridViewTextButtonColumn() : base(new DataGridViewTextButtonCell()) {
			this._buttonWidth = DEFAULT_BUTTON_WIDTH;
			this._buttonCaption = DEFAULT_BUTTON_TEXT;
		}


        /// <summary>
        /// The base clone does not carry these two fields, so they are copied here; the caption
        /// goes through its property, which invalidates only if the clone already belongs to a
        /// grid.
        /// </summary>
        public override object Clone() {
            var clone = base.Clone() as DataGridViewTextButtonColumn;
			if (clone != null) {
	            clone.ButtonCaption = this._buttonCaption;
                clone._buttonWidth = this._buttonWidth;
			}
			return clone;
		}
	}
}
