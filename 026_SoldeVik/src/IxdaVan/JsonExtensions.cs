/*
 * Converts reference-type objects to and from JSON text with DataContractJsonSerializer, and
 * strips a fixed set of punctuation characters from strings. When no settings are given, both JSON
 * methods use settings that emit no type hints, so their default outputs and inputs agree.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;


namespace IxdaVan
{
    static class JsonExtensions
    {

        public static string ToJson<T>(this T value, DataContractJsonSerializerSettings settings = null) where T : class
        {
            if (settings == null)
                settings = new DataContractJsonSerializerSettings() { EmitTypeInformation = EmitTypeInformation.Never };

            var serializer = new DataContractJsonSerializer(typeof(T), settings);
            using (var stream = new System.IO.MemoryStream())
            {
                serializer.WriteObject(stream, value);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T FromJson<T>(string json, DataContractJsonSerializerSettings settings = null) where T : class
        {
            if (settings == null)
                settings = new DataContractJsonSerializerSettings() { EmitTypeInformation = EmitTypeInformation.Never };

            // The text is handed to the reader as UTF-16 bytes, an encoding the JSON reader
            // detects on its own.
            using (var stream = new System.IO.MemoryStream(Encoding.Unicode.GetBytes(json)))
            {
                var deserializer = new DataContractJsonSerializer(typeof(T), settings);
                // If the result is not a T, the method returns null and throws nothing.
                return deserializer.ReadObject(stream) as T;
            }
        }



        public static string CleanText(string source)
        {
            try
            {
                // Every @, &, ', (, ), <, > and # is removed, so "a(b)#c" becomes "abc".
                return Regex.Replace(source, @"(@|&|'|\(|\)|<|>|#)", string.Empty);
            }
            catch (Exception)
            {
                // Any failure, such as a null source, returns the input unchanged.
                return source;
            }
        }


    }

}
