/*
 * Column for a DataGridView whose cells are DataGridViewNumericCell; it passes a new such cell to
 * the base as its template and refuses any other template type.
 */
using System;
using System.Windows.Forms;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace ObriNo.UI.Controls
{
    public class DataGridViewNumericColumn : DataGridViewColumn
    {
        public DataGridViewNumericColumn()
            : base(new DataGridViewNumericCell()) {
        }

        public override DataGridViewCell CellTemplate
        {
            get {return base.CellTemplate;}
            set {
                // Any template that is not a DataGridViewNumericCell, including null, throws
                // ArgumentException before the base template is replaced.
                if (!(value is DataGridViewNumericCell))
                    throw new ArgumentException("Invalid cell type, StatusColumns can only contain DataGridViewTextButtonCell");
                base.CellTemplate = value;
            }
        }
    }
}
