/*
 * Converts range and coded-value domain objects to XML text and parses that text back into domain
 * objects. Each writer starts from a base document holding one empty root element, appends one
 * element per domain through the matching GetSubXml overload, and renders the tree as a string.
 * ParseDomains walks only the root's direct children, skips any whose name is neither the range
 * nor the coded-value element, fills the shared properties and then the range bounds or the value
 * entries. The static element names are used by both directions, so writing and reading must agree
 * on them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Core;

namespace IxdaVan
{
  internal static class DomainXmlSerializer
  {
    #region patterns

    /// <summary>
    /// Resolved once when the class is first used; changing any of these alters both the written
    /// format and what ParseDomains will recognise.
    /// </summary>
    private static readonly XName domRootName = StringLookup.Decrypt("", 59456);
    private static readonly XName domNameElemName = StringLookup.Decrypt("", 60445);
    private static readonly XName domDescElemName = StringLookup.Decrypt("", 63426);
    private static readonly XName fldTypeElemName = StringLookup.Decrypt("", 60990);
    private static readonly XName domOwnerElemName = StringLookup.Decrypt("", 59367);
    private static readonly XName domMergeElemName = StringLookup.Decrypt("", 58970);
    private static readonly XName domSplitElemName = StringLookup.Decrypt("", 58141);
    private static readonly XName domRangeElemName = StringLookup.Decrypt("", 62270);
    private static readonly XName domRangeMinElemName = StringLookup.Decrypt("", 59887);
    private static readonly XName domRangeMaxElemName = StringLookup.Decrypt("", 60328);
    private static readonly XName domContainerElemName_CodedDom = StringLookup.Decrypt("", 58786);
    private static readonly XName domContainerChildName_CodedDom = StringLookup.Decrypt("", 57867);
    private static readonly XName domValueEntryElemName = StringLookup.Decrypt("", 57586);
    private static readonly XName domValueElemName = StringLookup.Decrypt("", 60320);
    private static readonly XName domValueDescElemName = StringLookup.Decrypt("", 58246);

    #endregion patterns

    /// <summary>
    /// Dispatches on domain.Type and casts to the matching class, so Type must agree with the
    /// runtime class or the cast throws; any other domain type raises ArgumentException.
    /// </summary>
    public static string DomainToXml(XtDomain domain)
    {
      string result;
      if ((domain is null))
      {
        throw new System.ArgumentNullException(StringLookup.Decrypt("", 59377));
      }

      XDocument doc = GetBaseDocument();
      switch (domain.Type)
      {
        case XtDomainType.Range:
          {
            GetSubXml(doc, (XtRangeDomain)domain);
            break;
          }

        case XtDomainType.CodedValue:
          {
            GetSubXml(doc, (XtCodedValueDomain)domain);
            break;
          }

        default:
          {
            throw new System.ArgumentException(StringLookup.Decrypt("", 62310), StringLookup.Decrypt("", 59377));
          }
      }

      // XDocument.ToString omits the XML declaration, so the returned text starts at the root
      // element; SaveOptions.None keeps indented formatting.
      result = doc.ToString(SaveOptions.None);
      return result;
    }

    /// <summary>
    /// Typed entry point that needs no Type dispatch; the result holds exactly one range element
    /// under the root.
    /// </summary>
    public static string RangeDomainToXml(XtRangeDomain domain)
    {
      string result;
      if ((domain is null))
      {
        throw new System.ArgumentNullException(StringLookup.Decrypt("", 59377));
      }

      XDocument doc = GetBaseDocument();
      GetSubXml(doc, domain);
      result = doc.ToString(SaveOptions.None);
      return result;
    }

    /// <summary>
    /// Typed entry point for coded-value domains; the result holds one coded-value element under
    /// the root.
    /// </summary>
    public static string CodedValueDomainToXml(XtCodedValueDomain domain)
    {
      string result;
      if ((domain is null))
      {
        throw new System.ArgumentNullException(StringLookup.Decrypt("", 59377));
      }

      XDocument doc = GetBaseDocument();
      GetSubXml(doc, domain);
      result = doc.ToString(SaveOptions.None);
      return result;
    }

    /// <summary>
    /// Writes every domain under a single shared root; unlike DomainToXml, a domain whose Type is
    /// neither Range nor CodedValue is silently skipped, and an empty sequence yields just the
    /// empty root.
    /// </summary>
    public static string DomainsToXml(IEnumerable<XtDomain> domains)
    {
      if ((domains is null))
      {
        throw new System.ArgumentNullException(StringLookup.Decrypt("", 63319));
      }

      XDocument doc = GetBaseDocument();
      foreach (XtDomain dom in domains)
      {
        switch (dom.Type)
        {
          case XtDomainType.Range:
            {
              GetSubXml(doc, (XtRangeDomain)dom);
              break;
            }

          case XtDomainType.CodedValue:
            {
              GetSubXml(doc, (XtCodedValueDomain)dom);
              break;
            }
        }
      }

      return doc.ToString(SaveOptions.None);
    }

    /// <summary>
    /// Malformed text throws from XDocument.Parse, but a well-formed document whose root has
    /// another name returns an empty array rather than failing.
    /// </summary>
    public static XtDomain[] ParseDomains(string xml)
    {
      if ((xml is null))
      {
        throw new System.ArgumentNullException(StringLookup.Decrypt("", 62672));
      }

      var list = new List<XtDomain>();
      var doc = XDocument.Parse(xml);
      XtFieldType fldType;
      if ((doc.Root.Name == domRootName))
      {
        foreach (XElement el in doc.Root.Elements())
        {
          XtDomain dom = null;
          if ((el.Name == domRangeElemName))
          {
            dom = new XtRangeDomain();
          }
          else if ((el.Name == domContainerElemName_CodedDom))
          {
            dom = new XtCodedValueDomain();
          }
          else
          {
            continue;
          }

          // GetElementValue turns a missing child element into null, so absent name, description
          // or owner become null.
          dom.Name = GetElementValue(el.Element(domNameElemName));
          dom.Description = GetElementValue(el.Element(domDescElemName));
          dom.Owner = GetElementValue(el.Element(domOwnerElemName));
          // TryParse ignores case and returns false for null or unknown text, in which case the
          // property keeps whatever value the new domain already had.
          if (Enum.TryParse(GetElementValue(el.Element(fldTypeElemName)), true, out fldType))
          {
            dom.FieldType = fldType;
          }

          XtDomainMergePolicy mp;
          if (Enum.TryParse(GetElementValue(el.Element(domMergeElemName)), true, out mp))
          {
            dom.MergePolicy = mp;
          }

          XtDomainSplitPolicy sp;
          if (Enum.TryParse(GetElementValue(el.Element(domSplitElemName)), true, out sp))
          {
            dom.SplitPolicy = sp;
          }

          switch (dom.Type)
          {
            case XtDomainType.Range:
              {
                var r = (XtRangeDomain)dom;
                object rtmp;
                // Bounds are first converted to the field type's CLR type; for numeric or date
                // field types an absent or malformed bound makes XmlConvert throw and stops the
                // whole parse. The TryChangeType result is discarded, so rtmp is assigned whether
                // or not that call succeeded.
                _ = dom.TryChangeType(Convert(GetElementValue(el.Element(domRangeMinElemName)), dom.FieldType), out rtmp);
                r.MinValue = rtmp;
                _ = dom.TryChangeType(Convert(GetElementValue(el.Element(domRangeMaxElemName)), dom.FieldType), out rtmp);
                r.MaxValue = rtmp;
                break;
              }

            case XtDomainType.CodedValue:
              {
                var c = (XtCodedValueDomain)dom;
                object val;
                // Nodes() is cast to XElement, so the value container is expected to hold only
                // elements; entries are then filtered by name.
                foreach (XElement vel in el.Elements(domContainerChildName_CodedDom).Nodes().Cast<XElement>().Where(e => (e.Name == domValueEntryElemName)))
                {
                  // Unlike the range bounds, coded values reach TryChangeType as raw strings
                  // without Convert, and the value is added even when that call reports failure.
                  _ = dom.TryChangeType(GetElementValue(vel.Element(domValueElemName)), out val);
                  c.Add(val, GetElementValue(vel.Element(domValueDescElemName)));
                }

                break;
              }
          }

          list.Add(dom);
        }
      }

      return list.ToArray();
    }

    /// <summary>
    /// Declaration uses Encoding.UTF8.WebName, which is "utf-8"; every writer appends its domain
    /// elements to the root created here.
    /// </summary>
    private static XDocument GetBaseDocument() => new XDocument(new XDeclaration(StringLookup.Decrypt("", 58302), System.Text.Encoding.UTF8.WebName, StringLookup.Decrypt("", 57397)), new object[] { new XElement(domRootName) });

    private static void GetSubXml(XDocument doc, XtCodedValueDomain domain)
    {
      // Writes the shared properties in the same set and names as the range writer, plus an empty
      // value container that the loop below fills.
      doc.Root.Add(new XElement(domContainerElemName_CodedDom, new object[] { new XElement(domNameElemName, domain.Name), new XElement(domDescElemName, domain.Description), new XElement(fldTypeElemName, domain.FieldType), new XElement(domMergeElemName, domain.MergePolicy), new XElement(domSplitElemName, domain.SplitPolicy), new XElement(domOwnerElemName, domain.Owner), new XElement(domContainerChildName_CodedDom) }));
      int i = 0;

      var vals = doc.Root.Descendants(domContainerChildName_CodedDom).First();
      // One entry per index from 0 to Count - 1, pairing GetValue(i) with GetName(i); a domain
      // with Count 0 leaves the container empty.
      while ((i < domain.Count))
      {
        vals.Add(new XElement(domValueEntryElemName, new object[] { new XElement(domValueElemName, domain.GetValue(i)), new XElement(domValueDescElemName, domain.GetName(i)) }));
        i += 1;
      }
    }

    private static void GetSubXml(XDocument doc, XtRangeDomain domain)
    {
      // Min and max are written as element content, so their text form must be readable by Convert
      // on the way back in.
      doc.Root.Add(new XElement(domRangeElemName, new object[] { new XElement(domNameElemName, domain.Name), new XElement(domDescElemName, domain.Description), new XElement(fldTypeElemName, domain.FieldType), new XElement(domMergeElemName, domain.MergePolicy), new XElement(domSplitElemName, domain.SplitPolicy), new XElement(domOwnerElemName, domain.Owner), new XElement(domRangeMinElemName, domain.MinValue), new XElement(domRangeMaxElemName, domain.MaxValue) }));
    }

    /// <summary>
    /// Distinguishes an absent element (null) from a present but empty one, whose Value is "".
    /// </summary>
    private static string GetElementValue(XElement elem) => (elem is null) ? null : elem.Value;

    /// <summary>
    /// Maps text to the CLR type of the field type, for example "42" with Int16 gives (short)42;
    /// Int32 and OID both give int, the string-like types pass the text through unchanged, Date
    /// keeps the offset kind written in the text via RoundtripKind, and any other type yields null.
    /// </summary>
    private static object Convert(string value, XtFieldType type)
    {
      switch (type)
      {
        case XtFieldType.Int16:
          {
            return XmlConvert.ToInt16(value);
          }

        case XtFieldType.Int32:
        case XtFieldType.OID:
          {
            return XmlConvert.ToInt32(value);
          }

        case XtFieldType.Single:
          {
            return XmlConvert.ToSingle(value);
          }

        case XtFieldType.Double:
          {
            return XmlConvert.ToDouble(value);
          }

        case XtFieldType.String:
        case XtFieldType.GUID:
        case XtFieldType.GlobalID:
          {
            return value;
          }

        case XtFieldType.Date:
          {
            return XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.RoundtripKind);
          }

        default:
          {
            return null;
          }
      }
    }
  }
}
