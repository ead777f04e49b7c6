/*
 * Reads an ArcObjects spatial reference from Json.NET. The current token is written back as JSON
 * text, loaded into an ArcObjects JSON reader and handed to the geodatabase JSON deserializer's
 * spatial reference reader. Writing is unsupported.
 */
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace IxdaVan{internal class SpatialReferenceJsonConverter:JsonConverter<ESRI.ArcGIS.Geometry.ISpatialReference>{public override ESRI.ArcGIS.Geometry.ISpatialReference ReadJson(JsonReader reader,System.Type objectType,ESRI.ArcGIS.Geometry.ISpatialReference existingValue,bool hasExistingValue,JsonSerializer serializer){try{string json=JToken.Load(reader).ToString();IJSONReader jsonReader=new JSONReaderClass();jsonReader.ReadFromString(json);JSONDeserializerGdb deserializer=new JSONDeserializerGdbClass();deserializer.InitDeserializer(jsonReader,null);return deserializer.ReadSpatialReference();
}
catch(System.Exception)
{
// Malformed or unreadable input yields a null spatial reference, so the rest of the document still
// loads.
return null;
}
}
public override void WriteJson(JsonWriter writer,ESRI.ArcGIS.Geometry.ISpatialReference value,JsonSerializer serializer)
{
throw new System.NotSupportedException();
}
}}
