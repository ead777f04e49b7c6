// Stand-in for the host's API (ESRI.ArcGIS.CartoUI.TableHistogram): a small working replacement written from the suite's calls: the statistics of a field's non-null values over the table's rows.
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.CartoUI
{
    public class TableHistogram : IStatisticsResults
    {
        public string Field { get; set; }
        public ITable Table { get; set; }
        public int Count { get { return Compute().Item1; } }
        public double Minimum { get { return Compute().Item2; } }
        public double Maximum { get { return Compute().Item3; } }
        public double Sum { get { return Compute().Item4; } }
        public double Mean { get { return Count == 0 ? 0.0 : Sum / Count; } }
        public double StandardDeviation
        {
            get
            {
                var s = Compute();
                if (s.Item1 == 0) return 0.0;
                double mean = s.Item4 / s.Item1;
                return Math.Sqrt(Math.Max(0.0, s.Item5 / s.Item1 - mean * mean));
            }
        }

        private Tuple<int, double, double, double, double> Compute()
        {
            int count = 0;
            double min = 0.0, max = 0.0, sum = 0.0, squares = 0.0;
            int index = Table.Fields.FindField(Field);
            ICursor cursor = Table.Search(null, false);
            IRow row;
            while ((row = cursor.NextRow()) != null)
            {
                object value = row.get_Value(index);
                if (value == null || value is DBNull) continue;
                double x = Convert.ToDouble(value);
                min = count == 0 ? x : Math.Min(min, x);
                max = count == 0 ? x : Math.Max(max, x);
                sum += x;
                squares += x * x;
                count++;
            }
            return Tuple.Create(count, min, max, sum, squares);
        }
    }
}
