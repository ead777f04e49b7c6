/*
 * Describes the data contract for the statistics package: nine metadata members followed by the
 * items dictionary. Only the properties carry DataMember, so the JSON keys are the property names,
 * not the private field names. The setters store values without any checks.
 */
using System;
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.Statistics
{
    /// <summary>
    /// StatisticsPackage is a container-providing class. It is serialized
    /// to JSON.
    /// </summary>
    [DataContract]
    [KnownType(typeof(ToolStatistics))]
   sealed class StatisticsPackage
    {
       private string productName;
       private string productVersion;
       private string jsonSerializerVersion;
       private string dataBaseSchemaVersion;
       /// <summary>
       /// This field and the two date fields below are written in whatever date format the
       /// serializer settings give.
       /// </summary>
       private DateTime dateSent;

       private DateTime startDate;
       private DateTime endDate;

       private string arcGISVersion;
       private string osVersion;

       /// <summary>
       /// The field is left null until Items is assigned.
       /// </summary>
       private StatisticsPropertiesDictionary<string,object> mergedItems;

       #region Serializable Properties

       /// <summary>
       /// The Order values 0 to 9 fix the sequence of members in the JSON output, independent of
       /// declaration order.
       /// </summary>
       [DataMember(Order=0)]
       public string ProductName
       {
           get
           {
               return productName; 
           }
           set
           {
               productName = value;
           }
       }

       /// <summary>
       /// Nulls are allowed in every string member.
       /// </summary>
       [DataMember(Order = 1)]
       public string ProductVersion
       {
           get { return productVersion; }
           set { productVersion = value; }
       }

       [DataMember(Order = 2)]
       public string JsonSerializerVersion
       {
           get { return jsonSerializerVersion; }
           set { jsonSerializerVersion = value; }
       }

       [DataMember(Order = 3)]
       public string DataBaseSchemaVersion
       {
           get { return dataBaseSchemaVersion; }
           set { dataBaseSchemaVersion = value; }
       }

       [DataMember(Order = 4)]
       public DateTime DateSent
       {
           get { return dateSent; }
           set { dateSent = value; }
       }

       [DataMember(Order=5)]
       public DateTime StartDate
       {
           get { return startDate; }
           set { startDate = value; }
       }

       [DataMember(Order = 6)]
       public DateTime EndDate
       {
           get { return endDate; }
           set { endDate = value; }
       }

       [DataMember(Order = 7)]
       public string ArcGISVersion
       {
           get { return arcGISVersion; }
           set { arcGISVersion = value; }
       }

       [DataMember(Order = 8)]
       public string OSVersion
       {
           get { return osVersion; }
           set { osVersion = value; }
       }

       /// <summary>
       /// The dictionary is serialized last, after all the metadata members.
       /// </summary>
       [DataMember(Order = 9)]
       public StatisticsPropertiesDictionary<string,object> Items
       {
           get
           {
               return mergedItems;
           }
           set
           {
               mergedItems = value;
           }
       }
       #endregion
   }
}
