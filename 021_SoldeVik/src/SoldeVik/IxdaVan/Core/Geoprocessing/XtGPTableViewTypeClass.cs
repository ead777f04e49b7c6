/*
 * Acts as the geoprocessing table-view data type by passing each member to one inner
 * GPTableViewTypeClass instance, with three changes. The filters offered for opening data leave
 * out those whose names are in excludedFilterNames. Values whose data type name is in
 * rejectedDataTypeNames are refused: CreateValue returns null for them, and ValidateValue turns
 * the inner result into an error. All other members return what the inner instance returns.
 */
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
    /// <summary>
    /// Implements IGPTableViewType.
    /// </summary>
    /// <remarks>
    /// This type is implemented by delegating its members to an
    /// internally-created instance of the GPTableViewTypeClass coclass.
    /// </remarks>
    /// <seealso cref="IGPTableViewType"/>
    /// <seealso cref="GPTableViewTypeClass"/>
    public class XtGPTableViewTypeClass : IClone, IGPDataType, IGxFilterInfo, IGPTableViewType, GPTableViewType
    {
        #region Overridden Class Methods

        /// <summary/>
        public virtual UID ControlCLSID { get { return tableViewType.ControlCLSID; } }

        /// <summary/>
        public virtual string DisplayName { get { return tableViewType.DisplayName; } }

        /// <summary/>
        public virtual IName FullName { get { return tableViewType.FullName; } }

        /// <summary/>
        public virtual int HelpContext { get { return tableViewType.HelpContext; } }

        /// <summary/>
        public virtual string HelpFile { get { return tableViewType.HelpFile; } }

        /// <summary/>
        public virtual string MetadataFile { get { return tableViewType.MetadataFile; } }

        /// <summary/>
        public virtual string Name { get { return tableViewType.Name; } }

        /// <summary/>
        public virtual IArray OpenGxObjectFilters
        {
            get
            {
                var filters = tableViewType.OpenGxObjectFilters;

                // Filtering only happens when there is more than one filter, so a lone filter is
                // returned even if its name is excluded. For example, three filters of which only
                // the first has a name outside the set yield a new array holding just that one.
                if (filters.Count > 1)
                {
                    var newFilters = new ArrayClass();
                    // Names are matched exactly and case-sensitively by the HashSet's default
                    // comparer. The inner array is not changed; kept filters are copied into a new
                    // ArrayClass.
                    for (var i = 0; i < filters.Count; i++)
                        if (!excludedFilterNames.Contains((filters.Element[i] as IGxObjectFilter).Name))
                            newFilters.Add(filters.Element[i]);
                    return newFilters;
                }
                return filters;
            }
        }

        /// <summary/>
        public virtual IArray SaveGxObjectFilters { get { return tableViewType.SaveGxObjectFilters; } }

        /// <summary/>
        public virtual void Assign(IClone src)
        {
            tableViewType.Assign(src);
        }

        /// <summary/>
        public virtual IClone Clone()
        {
            // The copy is made by the inner instance, so it is a GPTableViewTypeClass rather than
            // a new wrapper of this class.
            return tableViewType.Clone();
        }

        /// <summary/>
        public virtual IGPValue CreateValue(string text)
        {
            var v = tableViewType.CreateValue(text);
            // The inner instance still parses the text. A value of a rejected data type is dropped
            // only after it has been created.
            if (!rejectedDataTypeNames.Contains(v.DataType.Name))
                return v;
            return null;
        }

        /// <summary/>
        public virtual bool IsEqual(IClone other)
        {
            return tableViewType.IsEqual(other);
        }

        /// <summary/>
        public virtual bool IsIdentical(IClone other)
        {
            return tableViewType.IsIdentical(other);
        }

        /// <summary/>
        public virtual IGPMessage ValidateDataType(IGPDataType Type)
        {
            return tableViewType.ValidateDataType(Type);
        }

        /// <summary/>
        public virtual IGPMessage ValidateValue(IGPValue Value, IGPDomain Domain)
        {
            // The inner validation runs first so that its message object can be reused. For
            // accepted data types that message is returned unchanged.
            var message = tableViewType.ValidateValue(Value, Domain);
            if (!rejectedDataTypeNames.Contains(Value.DataType.Name))
                return message;

            // For a rejected type the message is overwritten as an error with the shared resource
            // text and code -1, whatever the inner check found.
            message.Type = esriGPMessageType.esriGPMessageTypeError;
            message.Description = SoldeVik.IxdaVan.Core.Properties.Resources.Common_Error_InvalidInputDataType;
            message.ErrorCode = -1;
            return message;
        }
        #endregion

        /// <summary>The internally-created instance of the GPTableViewTypeClass class.</summary>
        private ESRI.ArcGIS.Geoprocessing.GPTableViewTypeClass tableViewType = new ESRI.ArcGIS.Geoprocessing.GPTableViewTypeClass();

        /// <summary>
        /// Filter names dropped from OpenGxObjectFilters when there are several filters.
        /// </summary>
        private static HashSet<string> excludedFilterNames = new HashSet<string>(){"RasterDataset", "DELineDataset", "FeatureDataset"};
        /// <summary>
        /// Data type names, compared exactly, for which CreateValue returns null and ValidateValue
        /// reports an error.
        /// </summary>
        private static HashSet<string> rejectedDataTypeNames = new HashSet<string>(){"gptable", "gpfileshp", "gpfilegdb"};
    }
}
