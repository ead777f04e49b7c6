/*
 * Builds a geoprocessing parameter whose value is a value table, for passing several datasets to a
 * tool. AddColumn grows the table's data type and its value together, so both keep the same
 * columns. Datasets reads the first cell of each row and opens it through XtGpUtilities, leaving
 * out rows that cannot be opened.
 */
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
    /// <summary>
    /// For passing multiple datasets as a parameter to a geoprocessing object.
    /// </summary>
    public sealed class SoldeVikGPMultipleDatasetParameter : SoldeVikGPParameterBase 
    {
        /// <summary>
        /// Shorter constructors chain to the four-argument one and default to a required input
        /// parameter.
        /// </summary>
        public SoldeVikGPMultipleDatasetParameter() : this(string.Empty, string.Empty) { }
        public SoldeVikGPMultipleDatasetParameter(string name, string displayName) : this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired) { }
        public SoldeVikGPMultipleDatasetParameter(string name, string displayName, esriGPParameterType type) : this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput) { }
        public SoldeVikGPMultipleDatasetParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction) : base(name, displayName)
        {
            // The parameter starts with a dataset domain, a value table type and an empty value
            // table, and is enabled.
            var dataset = new GPDatasetDomainClass();
            var dataType = new GPValueTableTypeClass();
            var value = new GPValueTableClass();
            Domain = dataset;
            DataType = dataType;
            GpValue = value;
            ParameterType = type;
            Direction = direction;
            Enabled = true;
        }
        public void AddColumn(IGPDataType dataType, string displayName, int width)
        {
            // If DataType or GpValue is not a value table, a new empty one replaces it, so columns
            // added earlier are lost.
            var dataTypes = DataType as IGPValueTableType ?? new GPValueTableTypeClass();
            dataTypes.AddDataType(dataType, displayName, width, null);
            DataType = (IGPDataType)dataTypes;
            var valueTable = GpValue as IGPValueTable ?? new GPValueTableClass();
            valueTable.AddDataType(dataType);
            GpValue = (IGPValue)valueTable;
        }
        /// <summary>
        /// Each get builds a new list, so changes to the returned list do not change the parameter.
        /// </summary>
        public List<IDataset> Datasets
        {
            get
            {
                IGPValue value = GpValue;
                if (value.IsEmpty() == false)
                {
                    var valueTable = value as IGPValueTable;
                    int row = 0;
                    var datasets = new List<IDataset>();
                    while (row < valueTable.RecordCount)
                    {
                        // Only column 0 is read, and any other columns are ignored.
                        value = valueTable.GetRecord(row).Element[0] as IGPValue;
                        IDataset dataset = null;
                        // A failure to open is handled like a null result and the row is skipped,
                        // so three rows with one failure give two datasets.
                        try
                        {
                            dataset = XtGpUtilities.GpUtilities.OpenDataset(value);
                        }
                        catch { }
                        if (dataset != null)
                            datasets.Add(dataset);
                        row++;
                    }
                    return datasets;
                }
                // An empty value gives an empty list, not null.
                return Enumerable.Empty<IDataset>().ToList();
            }
        }
    }
}
