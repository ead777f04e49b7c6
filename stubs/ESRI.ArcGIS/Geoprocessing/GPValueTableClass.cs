// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPValueTableClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPValueTableClass : IGPValueTable
    {
        private readonly List<IArray> _records = new List<IArray>();

        public IGPDataType DataType => new GPValueTableTypeClass();
        public int RecordCount => _records.Count;
        public IGPValue GetValue(int row, int column) => (IGPValue)_records[row].Element[column];

        public void SetValue(int row, int column, IGPValue value)
        {
            while (_records.Count <= row)
                _records.Add(new ArrayClass());
            IArray record = _records[row];
            while (record.Count <= column)
                record.Add(null);
            record.Element[column] = value;
        }

        public IArray GetRecord(int row) => _records[row];
        public void AddRecord(IArray record) => _records.Add(record);
        public void InsertRecord(int row, IArray record) => _records.Insert(row, record);
        public void RemoveRecord(int row) => _records.RemoveAt(row);
        public void Empty() => _records.Clear();
        public bool IsEmpty() => _records.Count == 0;

        /// <summary>
        /// Records separated by semicolons, their values by spaces, as the host writes a value table.
        /// </summary>
        public string GetAsText()
        {
            var rows = new List<string>();
            foreach (IArray record in _records)
            {
                var values = new List<string>();
                for (int i = 0; i < record.Count; i++)
                    values.Add((record.Element[i] as IGPValue)?.GetAsText() ?? string.Empty);
                rows.Add(string.Join(" ", values));
            }
            return string.Join(";", rows);
        }

        public IGPMessage SetAsText(string text)
        {
            _records.Clear();
            if (string.IsNullOrEmpty(text))
                return null;
            foreach (string row in text.Split(';'))
            {
                IArray record = new ArrayClass();
                foreach (string value in row.Split(' '))
                    record.Add(new GPStringClass { Value = value });
                _records.Add(record);
            }
            return null;
        }

        public void AddDataType(IGPDataType dataType) { }
    }
}
