#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;

#endregion

namespace IxdaVan
{
    /// <summary>
    /// Extension methods for reading XML elements.
    /// </summary>
    internal static class XElementExtensions
    {
        #region Static Methods

        /// <summary>
        /// Determines whether the element has the specified local name.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The local name.</param>
        /// <returns>bool.</returns>
        public static bool IsElementNamed(this XElement element, string name)
        {
            return string.Equals(element.Name.LocalName, name);
        }

        // the form the GPX readers call to check that they were handed their own element
        public static bool DeserializeChild(this XElement element, string name) => element.IsElementNamed(name);

        /// <summary>
        /// Determines whether the attribute has the specified local name.
        /// </summary>
        /// <param name="attribute">The attribute.</param>
        /// <param name="name">The local name.</param>
        /// <returns>bool.</returns>
        public static bool IsAttributeNamed(this XAttribute attribute, string name)
        {
            return string.Equals(attribute.Name.LocalName, name);
        }

        /// <summary>
        /// Gets the first attribute that matches the predicate.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="predicate">The predicate.</param>
        /// <returns>XAttribute.</returns>
        public static XAttribute FirstAttribute(this XElement element, Func<XAttribute, bool> predicate)
        {
            return element.Attributes()
                .FirstOrDefault(predicate);
        }

        /// <summary>
        /// Gets the attribute with the specified name.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The attribute name.</param>
        /// <returns>XAttribute.</returns>
        public static XAttribute GetAttribute(this XElement element, string name)
        {
            return FirstAttribute(element, attribute => IsAttributeNamed(attribute, name));
        }

        /// <summary>
        /// Gets the first child element that matches the predicate.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="predicate">The predicate.</param>
        /// <returns>XElement.</returns>
        public static XElement FirstChild(this XElement element, Func<XElement, bool> predicate)
        {
            return element.Elements()
                .FirstOrDefault(predicate);
        }

        /// <summary>
        /// Gets the child element with the specified name.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The element name.</param>
        /// <returns>XElement.</returns>
        public static XElement GetChild(this XElement element, string name)
        {
            return element.FirstChild(child => IsElementNamed(child, name));
        }

        /// <summary>
        /// Gets the attributes.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="predicate">The predicate.</param>
        /// <returns>IEnumerable&lt;XAttribute&gt;.</returns>
        public static IEnumerable<XAttribute> WhereAttributes(
            this XElement element,
            Func<XAttribute, bool> predicate)
        {
            return element.Attributes()
                .Where(predicate);
        }

        /// <summary>
        /// Gets the elements.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="predicate">The predicate.</param>
        /// <returns>IEnumerable&lt;XElement&gt;.</returns>
        public static IEnumerable<XElement> WhereChildren(
            this XElement element,
            Func<XElement, bool> predicate)
        {
            return element.Elements()
                .Where(predicate);
        }

        /// <summary>
        /// Gets the child elements with the specified name.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The element name.</param>
        /// <returns>IEnumerable&lt;XElement&gt;.</returns>
        public static IEnumerable<XElement> ChildrenNamed(this XElement element, string name)
        {
            return element.WhereChildren(child => IsElementNamed(child, name));
        }

        /// <summary>
        /// Converts the child element value to a bool value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The child element name.</param>
        /// <returns>bool.</returns>
        public static bool GetBool(this XElement element, string name)
        {
            string value;

            XElement child;

            child = element != null ? GetChild(element, name) : null;

            if (child != null)
            {
                value = child.Value;
            }
            else
            {
                value = null;
            }

            var text = value;

            return !string.IsNullOrWhiteSpace(text) ?
                Convert.ToBoolean(text, CultureInfo.InvariantCulture) : false;
        }

        /// <summary>
        /// Converts the child element value to a double value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The child element name.</param>
        /// <returns>double?.</returns>
        public static double? GetDoubleOrNull(this XElement element, string name)
        {
            string value;

            XElement child;

            child = element != null ? GetChild(element, name) : null;

            if (child != null)
            {
                value = child.Value;
            }
            else
            {
                value = null;
            }

            var text = value;

            if (!string.IsNullOrWhiteSpace(text))
            {
                return Convert.ToDouble(text, CultureInfo.InvariantCulture);
            }

            return null;
        }

        /// <summary>
        /// Gets the int value.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The child element name.</param>
        /// <returns>int?.</returns>
        public static int? GetIntOrNull(this XElement element, string name)
        {
            string value;

            XElement child;

            child = element != null ? GetChild(element, name) : null;

            if (child != null)
            {
                value = child.Value;
            }
            else
            {
                value = null;
            }

            var text = value;

            if (!string.IsNullOrWhiteSpace(text))
            {
                return Convert.ToInt32(text, CultureInfo.InvariantCulture);
            }

            return null;
        }

        /// <summary>
        /// Gets the child element value as a string.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The child element name.</param>
        /// <returns>String.</returns>
        public static string GetString(this XElement element, string name)
        {
            string value;

            XElement child;

            child = element != null ? GetChild(element, name) : null;
            if (child != null)
            {
                value = child.Value;
            }
            else
            {
                value = null;
            }

            if (value == null)
            {
                value = string.Empty;
            }

            return value;
        }

        /// <summary>
        /// Gets the child element value as a date.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The child element name.</param>
        /// <returns>DateTime?.</returns>
        public static DateTime? GetDateTimeOrNull(this XElement element, string name)
        {
            XElement child;

            child = GetChild(element, name);
            if (child == null)
            {
                return null;
            }

            try
            {
                return (DateTime?)child;
            }
            catch (Exception)
            {
                try
                {
                    return DateTime.Parse(child.Value);
                }
                catch 
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Maps the child element value to a key of the dictionary.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The child element name.</param>
        /// <param name="map">The map of keys to their string values.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <typeparam name="T0">The type of the key.</typeparam>
        /// <returns>T0.</returns>
        public static T0 GetEnumOrDefault<T0>(this XElement element, string name, Dictionary<T0, string> map, T0 defaultValue)
        {
            var value = element.GetString(name);

            return value.MapStringOrDefault(map, defaultValue);
        }

        /// <summary>
        /// Maps the string to a key of the dictionary.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="map">The map of keys to their string values.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <typeparam name="T0">The type of the key.</typeparam>
        /// <returns>T0.</returns>
        public static T0 MapStringOrDefault<T0>(this string value, Dictionary<T0, string> map, T0 defaultValue)
        {
            var lvs = value;

            if (!map.ContainsValue(lvs))
            {
                return defaultValue;
            }

            var result = map.First(d => string.Equals(lvs, d.Value));

            return result.Key;
        }

        /// <summary>
        /// Deserializes the child element with the specified name.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="name">The element name.</param>
        /// <returns>``0.</returns>
        public static T0 DeserializeChild<T0>(this XElement element, string name) where T0 : IXmlPersistable, new()
        {
            XElement child;

            if (element != null)
            {
                child = element.GetChild(name);
            }
            else
            {
                child = null;
            }

            if (child == null)
            {
                return default(T0);
            }

            var result = new T0();

            result.Deserialize(child);

            return result;
        }

        #endregion
    }
}
