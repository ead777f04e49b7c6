using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;

namespace IxdaVan
{
    internal static class DataContractRegistry
    {
        static Type[] datacontract_classes;
        static string[] datacontract_names;

        /// <summary>
        /// Return a collection of the classes in SoldeVik that are decorated with a DataContract attribute, which determines
        /// whether the class will be serialized and deserialized by the DataContractSerializer. This collection is cached.
        /// </summary>
        internal static Type[] GetDataContractTypes()
        {
            if (datacontract_classes == null)
            {
                Type[] types = System.Reflection.Assembly.GetExecutingAssembly().GetTypes();
                datacontract_classes = types.Where(t => t.Namespace != null && !t.Namespace.StartsWith("SoldeVik.IxdaVan.ArcGISProInterop") && t.GetCustomAttribute<DataContractAttribute>() != null).ToArray();
            }
            return datacontract_classes;
        }

        /// <summary>
        /// Return a collection of the names of the classes in SoldeVik that are decorated with a DataContract attribute, which determines
        /// whether the class will be serialized and deserialized by the DataContractSerializer. This collection is cached.
        /// Uses System.Runtime.Serialization.DataContractAttribute.
        /// </summary>
        internal static string[] GetDataContractNames()
        {
            if (datacontract_names == null)
            {
                Type[] types = GetDataContractTypes();
                datacontract_names = types.Select(t => t.GetCustomAttribute<DataContractAttribute>().Name).ToArray();
            }
            return datacontract_names;
        }
    }
}
