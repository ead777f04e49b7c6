/*
 * Grid column whose cells are DataGridViewNumericCell: the constructor supplies one as the
 * template, and the CellTemplate setter throws ArgumentException for null or any other cell type.
 */
using System;
using System.Windows.Forms;

namespace SoldeVik.IxdaVan.UI.WinFormsControls {
    public class DataGridViewNumericColumn : DataGridViewColumn {

	    public override DataGridViewCell CellTemplate {
		    get { return base.CellTemplate; }
		    set {
			    if (value == null || !(value is DataGridViewNumericCell)) 
			        throw new ArgumentException("Invalid cell type, StatusColumns can only contain DataGridViewTextButtonCell");
			    base.CellTemplate = value;
		    }
	    }

	    public DataGridViewNumericColumn() : base(new DataGridViewNumericCell()) {
	    }
    }
}
