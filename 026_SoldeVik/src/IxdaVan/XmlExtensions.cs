/*
 * Static extension helpers that find direct child elements or attributes of an XElement by local
 * name, ignoring namespaces, and read their text as typed values. The find helpers feed the typed
 * getters, which return null, or an empty string for text, when the child is absent.
 * FindKeyByValue turns a text label back into a dictionary key, with a fallback.
 * GetXMLModelFromXElement creates a KmlElement subtype and lets it read itself from the found
 * child. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
namespace IxdaVan
{
    static class XmlExtensions
    {
        static internal XAttribute FindAttribute(this XElement element, string name)
        {
            // Only the element's own attributes are searched, and the first one whose local name
            // matches wins.
            return element.Attributes().FirstOrDefault(attribute => IsAttributeNamed(attribute, name));

        }
        static internal XElement FindElement(this XElement element, string name)
        {
            // Only direct children are searched, not deeper descendants. Matching on LocalName
            // means a prefixed child such as gx:x still matches "x".
            return element.Elements().FirstOrDefault(child => IsElementNamed(child, name));
        }
        static internal XAttribute FindAttributeAmong(this XElement element, List<string> names)
        {
            // List.Contains compares names exactly and is case-sensitive, so "Point" and "point"
            // are different names.
            return element.Attributes().FirstOrDefault(attribute => names.Contains(attribute.Name.LocalName));
        }
        static internal XElement FindElementAmong(this XElement element, List<string> names)
        {
            return element.Elements().FirstOrDefault(child => names.Contains(child.Name.LocalName));
        }
        static internal IEnumerable<XAttribute> WhereAttributeNamed(this XElement element, string name)
        {
            return element.Attributes().Where(attribute => IsAttributeNamed(attribute, name));

        }
        static internal IEnumerable<XElement> WhereElementNamed(this XElement element, string name)
        {
            return element.Elements().Where(child => IsElementNamed(child, name));
        }
        static internal IEnumerable<XAttribute> WhereAttributeAmong(this XElement element, List<string> names)
        {
            return element.Attributes().Where(attribute => names.Contains(attribute.Name.LocalName));
        }
        static internal IEnumerable<XElement> WhereElementAmong(this XElement element, List<string> names)
        {
            return element.Elements().Where(child => names.Contains(child.Name.LocalName));
        }
        static internal bool IsElementNamed(XElement element, string name)
        {
            // string.Equals here is an ordinal, case-sensitive comparison of the local name alone.
            return string.Equals(element.Name.LocalName, name);
        }

        static internal bool IsAttributeNamed(XAttribute element, string name)
        {
            return string.Equals(element.Name.LocalName, name);
        }

        static internal string GetStringValue(this XElement element, string name)
        {
            var a = element.FindElement(name);
            if (a == null)
            {
                // A missing child and an empty child both give an empty string, so callers cannot
                // tell them apart.
                return string.Empty;
            }
            // The explicit string cast returns the element's Value, which joins the text of all
            // its descendants.
            string b = (string)a;
            return b ?? string.Empty;
        }
        static internal bool? GetBoolValue(this XElement element, string name)
        {
            var a = element.FindElement(name);
            if (a == null)
            {
                return null;
            }
            // A missing child gives null, but text that is not a valid XML boolean makes this cast
            // throw instead of returning null.
            return (bool?)a;
        }
        static internal int? GetIntValue(this XElement element, string name)
        {
            var a = element.FindElement(name);
            if (a == null)
            {
                return null;
            }
            // As with the bool getter, malformed integer text throws rather than returning null.
            return (int?)a;
        }
        static internal float? GetFloatValue(this XElement element, string name)
        {

            var elem = element.FindElement(name);
            if (elem == null)
                return null;

            var elementValue = elem.Value;

            if (string.IsNullOrEmpty(elementValue))
                return null;

            float helper;
            // The invariant-culture parse is tried first. If it fails, the text is trimmed and
            // commas become dots, so "12,5" becomes 12.5. "1,234.5" turns into "1.234.5", fails
            // both parses, and returns null.
            if (
                !(float.TryParse(elementValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out helper) ||
                  float.TryParse(elementValue.Trim().Replace(",", System.Globalization.CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out helper)))
                return null;

            return helper;
        }
        static internal double? GetDoubleValue(this XElement element, string name)
        {

            var elem = element.FindElement(name);
            if (elem == null)
                return null;

            var elementValue = elem.Value;

            if (string.IsNullOrEmpty(elementValue))
                return null;

            double helper;
            // Same two-step parse as GetFloatValue, but at double precision.
            if (
                !(double.TryParse(elementValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out helper) ||
                  double.TryParse(elementValue.Trim().Replace(",", System.Globalization.CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out helper)))
                return null;

            return helper;
        }

        static internal T0 FindKeyByValue<T0>(System.Collections.Generic.Dictionary<T0, string> dict, string name, T0 defaultValue)
        {

            // ContainsValue scans every entry, and First then scans again. When two keys share a
            // label, the first one in enumeration order is returned.
            if (!dict.ContainsValue(name))
                return defaultValue;

            var keyValue = dict.First(pair => string.Equals(name, pair.Value));
            return keyValue.Key;
        }

        static internal T0 GetXMLModelFromXElement<T0>(this XElement element, string name) where T0 : KmlElement, new()
        {

            var element1 = element.FindElement(name);
            // The type is constrained to a class, so a missing child returns null.
            if (element1 == null)
                return default(T0);
            T0 result = new T0();
            result.ReadFromXElement(element1);
            return result;
        }


        static internal DateTime? GetDateTimeValue(this XElement element, string name)
        {
            var elem = element.FindElement(name);
            if (elem == null) {
                return null;
            }
            try
            {
                // The nullable DateTime cast throws FormatException on text that is not an XML
                // date-time, which sends control to the year-only fallback.
                DateTime? result = (DateTime?)elem;
                return result;
            }
            catch (Exception)
            {

                string tmp = (string)elem;
                // The loop body runs at most once, because it either returns or breaks. When the
                // first four characters parse as an integer, January 1 of that year is returned.
                while (!string.IsNullOrEmpty(tmp))
                {
                    int year;
                    if (int.TryParse(tmp.Substring(0, 4), out year))
                    {
                        return new DateTime(year, 1, 1);
                    }
                    break;
                }
            }

            return null;
        }

        static internal string TruncateTimestamp(string input)
        {
            var check = input.Length;
            int upperBound = 19;
            // Input longer than 19 characters is cut to its first 19; shorter input is returned
            // unchanged, line breaks included.
            if (check > upperBound)
            {
                // The replacements run after the cut, so each carriage return grows to four
                // characters and the result can be longer than 19.
                input = input.Substring(0, 19).Replace("\r", "/Cr/").Replace("\n", "").ToString();
            }
            return input;
        }
    }
}
