/*
 * TypedGpxAttribute<T0> converts between a value and XML elements in NamespaceUri, choosing a path
 * by T0. The paths are array, IXmlPersistable, DateTime, or plain value. ReadValue reverses the
 * conversion, but for bool, array and IXmlPersistable types it returns a string rather than a
 * typed value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SoldeVik.GPX;

namespace IxdaVan
{
    public abstract class GpxAttributeDescriptor : GpxAttribute
    {
        public string NamespaceUri { get; set; }
        public abstract XElement[] ToElements(object value);
        public abstract object ReadValue(XElement el);
    }

    class TypedGpxAttribute<T0> : GpxAttributeDescriptor
    {
        public override XElement[] ToElements(object value)
        {
            // NamespaceUri must already be set, since XNamespace.Get rejects null; CreateAttr sets
            // it.
            var ns = XNamespace.Get(NamespaceUri);
            if (typeof(T0).IsArray)
            {
                var type = typeof(T0).GetElementType();
                var array = new List<XElement>();
                // The value must be a string; it is split on single spaces, so "a b" yields two
                // pieces, and each piece becomes one element of the array's element type.
                foreach (var v in ((string)value).Split(' '))
                {
                    try
                    {
                        var obj = (IXmlPersistable)Activator.CreateInstance(type);
                        var iser = obj as IStringRoundTrip;
                        if (iser != null) iser.FromString(v);
                        array.Add(obj.Serialize(ns));
                    }
                    catch { }
                }

                return array.ToArray();
            }
            else if (typeof(T0).GetInterfaces().Contains(typeof(IXmlPersistable)))
            {
                try
                {
                    var obj = (IXmlPersistable)Activator.CreateInstance(typeof(T0));
                    var iser = obj as IStringRoundTrip;
                    if (iser != null) iser.FromString((string)value);
                    return new[] { obj.Serialize(ns) };
                }
                catch
                {
                    // Returning no elements leaves the attribute out of the written extension.
                    return new XElement[0];
                }
            }
            else if (typeof(T0) == typeof(DateTime))
            {
                // The date is formatted with a looked-up pattern, and a looked-up suffix is
                // appended.
                return new[] { GpxSchemaBuilder.CreateElementInNamespaceWithValue(ns, Name, ((DateTime)value).ToString(StringLookup.Decrypt("", 60585)) + StringLookup.Decrypt("", 63113)) };
            }

            return new[] { GpxSchemaBuilder.CreateElementInNamespaceWithValue(ns, Name, value) };
        }
        public override object ReadValue(XElement element)
        {
            if (element == null) return null;
            var type = typeof(T0);
            if (type == typeof(string))
                return element.GetString(Name);
            else if (type == typeof(int))
                return element.GetIntOrNull(Name);
            else if (type == typeof(double))
                return element.GetDoubleOrNull(Name);
            else if (type == typeof(bool))
            {
                // Returns one of two looked-up strings, not a bool, chosen by the GetBool result.
                if (!element.GetBool(Name))
                    return StringLookup.Decrypt("", 63143);
                return StringLookup.Decrypt("", 60495);
            }
            else if (type == typeof(DateTime))
                return element.GetDateTimeOrNull(Name);
            else if (type.IsArray)
            {
                // Each child named Name gets a fresh element instance that deserializes it. Its
                // ToString text is then joined with a looked-up separator.
                var values = element.ChildrenNamed(Name).Select(obj =>
                {
                    var o = (IXmlPersistable)Activator.CreateInstance(type.GetElementType());
                    o.Deserialize(obj);
                    return o;
                }).Select(obj => obj.ToString()).ToArray();

                return string.Join(StringLookup.Decrypt("", 59818), values);
            }
            else if (type.GetInterfaces().Contains(typeof(IXmlPersistable)))
            {
                var val = (IXmlPersistable)Activator.CreateInstance(type);
                // StringArrayValue.Deserialize ignores a null child, leaving Values null, so
                // ToString and this method then return null.
                val.Deserialize(element.GetChild(Name));
                return val.ToString();
            }
            return null;
        }
    }
}
