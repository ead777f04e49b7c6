/*
 * Holds the inputs for an Excel export: the attribute table, whether to export only selected rows,
 * and the names of the fields to export. Nothing is checked here; EditInExcelRunner checks the
 * table before exporting.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;

namespace SoldeVik.IxdaVan.Tools.EditInExcel
{
    public sealed class EditInExcelParameters
    {
        private IAttributeTable _table;
        private bool _useSelection;
        private IReadOnlyList<string> _fieldNames;

        public IAttributeTable Table
        {
            get { return _table; }
            set { _table = value; }
        }

        public bool UseSelection
        {
            get { return _useSelection; }
            set { _useSelection = value; }
        }

        public IReadOnlyList<string> FieldNames
        {
            get { return _fieldNames; }
            set { _fieldNames = value; }
        }
    }
}
