/*
 * Reads an ArcObjects geometry from Json.NET. The current token is turned back into JSON text,
 * loaded into an ArcObjects JSON reader and parsed by the geodatabase JSON deserializer, which
 * accepts any geometry type; writing is unsupported.
 */
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace IxdaVan{internal class GeometryJsonConverter:JsonConverter<IGeometry>{public override IGeometry ReadJson(JsonReader reader,System.Type objectType,IGeometry existingValue,bool hasExistingValue,JsonSerializer serializer){try{string json=JToken.Load(reader).ToString();IJSONReader jsonReader=new JSONReaderClass();jsonReader.ReadFromString(json);JSONDeserializerGdb deserializer=new JSONDeserializerGdbClass();deserializer.InitDeserializer(jsonReader,null);return deserializer.ReadGeometry(esriGeometryType.esriGeometryAny);
}
catch(System.Exception)
{
// Any parse failure gives a null geometry instead of aborting the surrounding deserialization.
return null;
}
}
public override void WriteJson(JsonWriter writer,IGeometry value,JsonSerializer serializer)
{
throw new System.NotSupportedException();
}
}}
