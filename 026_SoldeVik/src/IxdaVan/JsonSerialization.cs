/*
 * Reads a JSON file and deserializes it to T with Json.NET. It keeps the embedded type names,
 * resolves them through the bare-name binder and builds ArcObjects geometry and spatial reference
 * values with the custom converters.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace IxdaVan{internal static class JsonFileLoader
{internal static T DeserializeFile<T>(string path,bool replaceTypeNames=true)
{
string text=File.ReadAllText(path);if(replaceTypeNames)
{
// When enabled, each registered DataContract name is wrapped in looked-up affixes to form a search
// string and a replacement string, and every occurrence in the raw text is replaced, one name at a
// time.
string[] myClasses=DataContractRegistry.GetDataContractNames();string[] array=myClasses.Select(x=>StringLookup.Decrypt("",58418)+x+StringLookup.Decrypt("",62723)).ToArray();string[] array2=myClasses.Select(x=>StringLookup.Decrypt("",61940)+x+StringLookup.Decrypt("",62723)).ToArray();for(int i=0;i<myClasses.Length;i++)
{
text=text.Replace(array[i],array2[i]);
}
}
JsonSerializerSettings d=new JsonSerializerSettings();d.TypeNameHandling=TypeNameHandling.All;
d.TypeNameAssemblyFormatHandling=TypeNameAssemblyFormatHandling.Simple;
// The binder turns each $type value into a registered DataContract type, so only those types can
// be named in the file.
d.SerializationBinder=new TypeNameSerializationBinder();
d.Converters=new List<JsonConverter>{new GeometryJsonConverter(),new SpatialReferenceJsonConverter()};
return JsonConvert.DeserializeObject<T>(text,d);
}
}}
