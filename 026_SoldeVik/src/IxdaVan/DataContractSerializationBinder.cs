/*
 * Maps types to and from bare names for Json.NET type metadata: writing emits the DataContract
 * name, or the CLR name, with no assembly, and reading looks that name up among the registry's
 * DataContract types.
 */
using Newtonsoft.Json.Serialization;
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
namespace IxdaVan{internal class TypeNameSerializationBinder:ISerializationBinder{public void BindToName(Type serializedType,out string assemblyName,out string typeName)
{
assemblyName=null;
DataContractAttribute attribute=serializedType.GetCustomAttribute<DataContractAttribute>();typeName=attribute?.Name??serializedType.Name;
}
public Type BindToType(string assemblyName,string typeName)
{
// The assembly name is ignored, and null is returned when no registered type carries this
// DataContract name.
return DataContractRegistry.GetDataContractTypes().FirstOrDefault(a=>a.GetCustomAttribute<DataContractAttribute>().Name==typeName);
}
}}
