/*
 * Turns a sequence of field descriptor view models into one XML string under a fixed root element,
 * and parses such a string back into descriptor objects. Each descriptor writes and reads its own
 * XML; this code only supplies the root element and the loop over children. While parsing, each
 * descriptor's domain name is matched against the supplied domains and its source field name
 * against the supplied source fields. Only non-empty FieldDescriptor children are read, and a
 * document with any other root yields an empty array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.IxdaVan.UI.ViewModel.ModifyTable;

namespace IxdaVan
{
	internal static class FieldDescriptorXml
	{
		/// <summary>
		/// Upper bound of the field type values, taken as integers, for which a domain lookup is
		/// tried; types 0 through 5 qualify.
		/// </summary>
		private const int MaxDomainFieldType = 5;

		private static readonly XName SchemaDescriptionName = XName.Get("SoldeVik_Schema_Description_v1");

		public static string ToXmlString(IEnumerable<XtFieldDescriptorVM> fd)
		{
			if (fd == null)
				throw new ArgumentNullException(nameof(fd));

			var xml = new XDocument(
				new XDeclaration("1.0", "utf-8", "yes"),
				new XElement(SchemaDescriptionName));

			// Disposing the writer commits the written field elements into the root before the
			// document is turned into a string.
			using (var writer = xml.Root.CreateWriter())
			{
				foreach (var field in fd)
					field.WriteXml(writer);
			}

			return xml.ToString(SaveOptions.DisableFormatting);
		}

		public static XtFieldDescriptorVM[] ParseFieldDescriptors(string xml, IEnumerable<XtDomain> domains, IList<XtFieldViewModelSimple> sourceFields)
		{
			if (xml == null)
				throw new ArgumentNullException(nameof(xml));

			var xDoc = XDocument.Parse(xml);
			// A well-formed document with a foreign root yields an empty array, not an exception;
			// malformed XML still throws from Parse.
			if (xDoc.Root.Name != SchemaDescriptionName)
				return new XtFieldDescriptorVM[] { };

			var fields = new List<XtFieldDescriptorVM>();
			foreach (var element in xDoc.Root.Elements())
			{
				if (element.IsEmpty)
					continue;

				if (element.Name != "FieldDescriptor")
					continue;

				// The placeholder text field named "Field" only gives the descriptor something to
				// start from; ReadXml then overwrites it from the element.
				var fd = new XtFieldDescriptorVM(XtAoFactory.Instance.ConstructXtField("Field", XtFieldType.Text));
				using (var reader = element.CreateReader())
					fd.ReadXml(reader);

				if (domains != null)
				{
					var requestedDomainName = fd.DomainProperty?.DomainName;

					if (!string.IsNullOrEmpty(requestedDomainName))
					{
						var fieldType = fd.Type;
						// A domain must share the field's type and match its name
						// case-insensitively; with no match, the domain value becomes null.
						if ((int)fieldType >= 0 && (int)fieldType <= MaxDomainFieldType)
							fd.DomainProperty.Value = domains.FirstOrDefault(a => a.FieldType == fieldType && string.Equals(a.Name, requestedDomainName, StringComparison.OrdinalIgnoreCase));
					}
				}

				if (sourceFields != null)
				{
					if (!string.IsNullOrWhiteSpace(fd.SourceFieldName))
						fd.SourceField = SchemaDefinitionUtils.FindAppropriateSourceField(fd.SourceFieldName, fd.Type, sourceFields);
				}

				fields.Add(fd);
			}

			return fields.ToArray();
		}
	}
}
