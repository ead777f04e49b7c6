/*
 * Builds an ArcObjects standalone table from a CIM standalone table description. ToStandaloneTable
 * opens the table through its data connection and wraps it in a new StandaloneTableClass.
 * ApplyProperties then sets the name, display field, relates, field infos, definition expression,
 * selection set and time, in that order. Each stage catches and logs its own exceptions, so a
 * failure skips only the rest of that stage. The caller still receives whatever object was built,
 * or null if opening the table failed. Selection IDs come from a binary reference resolved through
 * the optional provider.
 */
using System;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;

namespace IxdaVan
{
    internal static class StandaloneTableExtensions
    {
        //Create an IStandaloneTable from CIM standalone table and optionally set on 
        //the time periods
        internal static IStandaloneTable ToStandaloneTable(this CIMStandaloneTable table, IBinaryReferenceProvider binaryReferenceProvider = null)
        {
            //get the table
            IStandaloneTable iTable = null;
            // Null input returns null before anything is logged.
            if (table == null)
                return null;
            string tableName = "IxdaVan : " + table.Name + " - Creating IStandaloneTable";
            Logger.Info(tableName);
            try
            {
                //get the table
                CIMDataConnection tableDC = table.DataConnection;
                // With no data connection the ITable is null, yet a standalone table is still
                // created, just without an underlying Table.
                ITable pTable = (tableDC == null) ? null : CimToEsriExtensions.OpenTable(tableDC);
                iTable = pTable.CreateStandaloneTable();
                iTable.ApplyProperties(table, binaryReferenceProvider);
            }
            catch (Exception exc)
            {
                // The error is logged, and the "Created" message below is still written, so the
                // log shows both even on failure.
                Logger.Error(exc, "There was a problem creating the table - " + table.Name);
            }

            tableName = "IxdaVan : " + table.Name + " - Created IStandaloneTable";
            Logger.Info(tableName);
            return iTable;
        }

        //Create an IStandaloneTable from an ITable
        private static IStandaloneTable CreateStandaloneTable(this ITable pTable)
        {
            IStandaloneTable standaloneTable = new StandaloneTableClass();
            // A null table leaves the new standalone table's Table unset instead of assigning
            // null.
            if (pTable != null)
                standaloneTable.Table = pTable;
            return standaloneTable;
        }

        //Setup time
        private static void ApplyTime(this IStandaloneTable cimStandaloneTable, ICIMTime cimTime)
        {
            // Each cast to a time interface throws if the object does not implement it, and a null
            // cimTime throws on first access; both are caught and logged, skipping the remaining
            // time settings.
            try
            {
                var timeDef = cimTime.TimeDefinition;
                TimeExtensions.Apply((ITimeData)cimStandaloneTable, timeDef);

                var timeTable = (ITimeTableDefinition)cimStandaloneTable;
                TimeExtensions.Apply(timeTable, timeDef);
                TimeExtensions.Apply(timeTable, cimTime.TimeFields);

                var timeDim = (ITimeDimensionDefinition)cimStandaloneTable;
                var cimDim = cimTime.TimeDimensionFields;
                TimeExtensions.Apply(timeDim, cimDim);

                TimeExtensions.Apply((ITimeDataDisplay)cimStandaloneTable, cimTime.TimeDisplayDefinition);
            }
            catch (Exception exc)
            {
                Logger.Error(exc, cimStandaloneTable.Name + " : There was a problem setting the standalone table's time envelope.");
            }
        }

        //Create Relationship classes
        private static void ApplyRelates(this IStandaloneTable cimStandaloneTable, CIMRelateInfoBase[] cimRelateInfoBase)
        {
            try
            {
                // Missing relates or a missing underlying table simply skip relationship setup,
                // since relates need a source table.
                if (cimRelateInfoBase == null)
                    return;
                var table = cimStandaloneTable.Table;
                if (table == null)
                    return;

                //delegate to the relate handler function to do the work
                MapLayerExtensions.AddRelationshipClasses((IRelationshipClassCollectionEdit)cimStandaloneTable, table, cimRelateInfoBase);
            }
            catch (Exception exc)
            {
                Logger.Error(exc, cimStandaloneTable.Name + " : There was a problem setting the standalone table's relate(s).");
            }
        }

        //apply the rendering to IStandaloneTable
        private static void ApplyProperties(this IStandaloneTable iTable, CIMStandaloneTable table, IBinaryReferenceProvider binaryReferenceProvider = null)
        {
            try
            {
                iTable.Name = table.Name;
                // The display field has its own try so that a bad field name does not stop
                // relates, fields, definition, selection and time from being applied.
                try
                {
                    iTable.DisplayField = table.DisplayField;
                }
                catch (Exception exc)
                {
                    Logger.Error(exc, iTable.Name + " : Could not set display name");
                }
                iTable.ApplyRelates(table.Relates);
                MapLayerExtensions.SetLayerFieldInfos((IOrderedLayerFields)iTable, table.FieldDescriptions);
                // A null ActiveDefinitionFilter throws here, and the outer catch then skips the
                // selection set and time settings as well.
                var def = table.ActiveDefinitionFilter.DefinitionExpression;
                ((ITableDefinition)iTable).DefinitionExpression = def;

                var tableSelection = (ITableSelection)iTable;
                var selSetURI = table.SelectionSetURI;
                // Without a provider, or when the URI resolves to nothing, a null selection array
                // is passed on to SetSelection.
                CIMBinaryReference refs = (binaryReferenceProvider == null) ? null : binaryReferenceProvider.GetByUri(selSetURI);
                int[] selSet = refs == null ? null : BinaryReferenceExtensions.ParseIntArray(refs);
                SoldeVik.Utils.AL.LayerUtils.SetSelection(tableSelection, selSet);

                // The CIM table is cast to ICIMTime; if the cast fails, the outer catch logs it.
                iTable.ApplyTime((ICIMTime)table);
            }
            catch (Exception exc)
            {
                Logger.Error(exc, iTable.Name + " : Could not successfully set the standalone table properties");
            }
        }

    }
}
