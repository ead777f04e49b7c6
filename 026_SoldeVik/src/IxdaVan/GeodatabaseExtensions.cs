/*
 * Provides extension helpers for geodatabase objects: reading dataset names, listing the tables
 * joined to a layer or standalone table, and opening a dataset from a name object. The two listing
 * methods walk the nested IRelQueryTable structure from the outermost join inward. At each step
 * they record the name of the side that is not itself a join, then reverse the list so the
 * innermost join comes first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;

namespace IxdaVan
{
    internal static class GeodatabaseExtensions
    {
        public static string GetObjectClassName(this IObjectClass oc)
        {
            // The cast requires the object class to implement IDataset; otherwise it throws
            // InvalidCastException.
            return ((IDataset)oc).Name;
        }
        public static string GetTableName(this ITable table)
        {
            return ((IDataset)table).Name;
        }
        public static string[] GetFeatureLayerRelatedNames(this IFeatureLayer flayer)
        {
            // If the display feature class is not an IRelQueryTable, relTable is null, the loop is
            // skipped and an empty array is returned.
            var relTable = ((IGeoFeatureLayer)flayer).DisplayFeatureClass as IRelQueryTable;

            List<string> relatedClasses = new List<string>();
            while (relTable != null && relTable.RelationshipClass != null)
            {
                // First case: the source is itself a join and the destination is a plain table, so
                // the destination's name is recorded and the walk continues into the source.
                IRelQueryTable relSource = relTable.SourceTable as IRelQueryTable;
                if (relSource != null)
                {
                    IRelQueryTable relDestination = relTable.DestinationTable as IRelQueryTable;
                    if (relDestination == null)
                    {
                        relatedClasses.Add(relTable.DestinationTable.GetTableName());
                        relTable = relSource;
                        continue;
                    }
                }

                // Second case, the mirror of the first: the plain source table is recorded and the
                // walk descends into the destination.
                if (relTable.DestinationTable is IRelQueryTable && !(relTable.SourceTable is IRelQueryTable))
                {
                    relatedClasses.Add(relTable.SourceTable.GetTableName());
                    relTable = relTable.DestinationTable as IRelQueryTable;
                    continue;
                }
                // Third case: both sides are plain tables, which marks the innermost join. The
                // side opposite the layer's own feature class is recorded, comparing by reference,
                // and the walk ends; if neither side is that class, nothing is added.
                if (!(relTable.DestinationTable is IRelQueryTable) && !(relTable.SourceTable is IRelQueryTable))
                {
                    if ((object)relTable.SourceTable == (object)flayer.FeatureClass)
                        relatedClasses.Add(relTable.DestinationTable.GetTableName());
                    if ((object)relTable.DestinationTable == (object)flayer.FeatureClass)
                        relatedClasses.Add(relTable.SourceTable.GetTableName());
                    relTable = null;
                }
            }

            // Example: for layer A joined to B, with that result joined to C, the walk records C
            // and then B, and reversing gives B, C.
            relatedClasses.Reverse();
            return relatedClasses.ToArray();
        }

        public static string[] GetStandaloneTableRelatedNames(this IStandaloneTable stable)
        {
            // Uses the same walk as for feature layers, starting from the display table and
            // comparing against the standalone table's own table.
            var relTable = ((IDisplayTable)stable).DisplayTable as IRelQueryTable;

            List<string> relatedClasses = new List<string>();
            while (relTable != null && relTable.RelationshipClass != null)
            {
                IRelQueryTable relSource = relTable.SourceTable as IRelQueryTable;
                if (relSource != null)
                {
                    IRelQueryTable relDestination = relTable.DestinationTable as IRelQueryTable;
                    if (relDestination == null)
                    {
                        relatedClasses.Add(relTable.DestinationTable.GetTableName());
                        relTable = relSource;
                        continue;
                    }
                }

                if (relTable.DestinationTable is IRelQueryTable && !(relTable.SourceTable is IRelQueryTable))
                {
                    relatedClasses.Add(relTable.SourceTable.GetTableName());
                    relTable = relTable.DestinationTable as IRelQueryTable;
                    continue;
                }
                if (!(relTable.DestinationTable is IRelQueryTable) && !(relTable.SourceTable is IRelQueryTable))
                {
                    if ((object)relTable.SourceTable == (object)stable.Table)
                        relatedClasses.Add(relTable.DestinationTable.GetTableName());
                    if ((object)relTable.DestinationTable == (object)stable.Table)
                        relatedClasses.Add(relTable.SourceTable.GetTableName());
                    relTable = null;
                }
            }

            relatedClasses.Reverse();
            return relatedClasses.ToArray();
        }

        /// <summary>
        /// DebuggerHidden stops the debugger from stepping into this method.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        public static IDataset OpenDataset(this IName ipdsn)
        {
            // Any exception thrown by Open is swallowed and null is returned; null is also
            // returned when the opened object is not an IDataset.
            try
            {
                return ipdsn.Open() as IDataset;
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
