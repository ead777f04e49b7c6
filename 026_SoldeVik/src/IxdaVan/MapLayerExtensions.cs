using System;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
    /// <summary>
    /// Extension methods for working between CIM types
    /// and the ArcObjects COM world.
    /// </summary>
    internal static class MapLayerExtensions
    {
        #region Extension Methods to Core CIM and Contracts

        /// <summary>
        /// Adds the supplied collection of relationship classes to a MemoryRelationshipClassFactory based RelationshipClassCollection
        /// </summary>
        /// <param name="classCollection">The relationship class collection where new relationship classes are defined.</param>
        /// <param name="table">The source table for the relationship class.</param>
        /// <param name="cimRelateInfos">A collection of CIM relate infos.</param>
        internal static void AddRelationshipClasses(this IRelationshipClassCollectionEdit classCollection, ITable table, CIMRelateInfoBase[] cimRelateInfos)
        {
            if ((cimRelateInfos == null) || (cimRelateInfos.Length == 0)) return;
            MemoryRelationshipClassFactory factory
                      = new MemoryRelationshipClassFactory();
            foreach (CIMRelateInfoBase relateInfo in cimRelateInfos)
            {
                string relateName = relateInfo.Name;
                try
                {
                    ITable destTable = CimToEsriExtensions.OpenTable(relateInfo.DataConnection);
                    IRelationshipClass relClass = factory.Open(relateName, table as IObjectClass, relateInfo.PrimaryKey, destTable as  IObjectClass, relateInfo.ForeignKey, "", "", CimToEsriExtensions.ToEsriCardinality(relateInfo.Cardinality));
                    classCollection.AddRelationshipClass(relClass);
                }
                catch (Exception e)
                {
                    Logger.Error(e, "Failed to resolve relation class to named object " + relateName); 
                }
             }
         }
        #endregion


        #region Ordered Layer Extension Methods

        internal static void SetLayerFieldInfos(this IOrderedLayerFields orderedLayerFields, CIMFieldDescription[] cimFieldDescriptions)
        {
            if ((cimFieldDescriptions == null) || (cimFieldDescriptions.Length == 0)) return;
            try
            {
                FieldInfoSet fields = new FieldInfoSetClass();
                //add a FieldInfo for each CIMFieldDescription by its field name
                //(CIMFieldDescripion.FieldName) into the 'Fields IOrderedLayerFields::FieldOrder' parameter.
                foreach (CIMFieldDescription cfd in cimFieldDescriptions)
                {
                    string fieldName = cfd.FieldName;
                    IFieldInfo arcFieldInfo = new FieldInfoClass() { Alias = cfd.Alias, Highlight = cfd.Highlight, NumberFormat = cfd.NumberFormat.ToNumberFormat(), Readonly = cfd.ReadOnly, ValueAsRatio = cfd.ValueAsRatio, Visible = cfd.Visible };
                    fields.Add(fieldName, arcFieldInfo); 
                }
                orderedLayerFields.SetFieldOrder(fields);
            }
            catch (Exception e)
            {
                Logger.Error(e, "Failed to set feature layer's field order.");
            }
         }
        #endregion
    }
}
