/*
 * Five pairs of Parse and Write methods, plus a topic-category pair, turn XML nodes into code-list
 * objects and back, and ReadObjectReference copies optional attributes of a node onto a new
 * ObjectReference-derived object. Each Parse method reads a code name, either from the node's own
 * text or from a descendant nap:CodeLijst element with a codeListValue attribute, and maps it to
 * the type's Codes enum by case-insensitive name. Each Write method stores the enum member's name
 * in a CodeLijst element obtained through SelectOrCreateSingleNode. No state is kept between
 * calls; the methods rely only on the class's SelectSingleNode and SelectOrCreateSingleNode
 * helpers.
 */
using System;
using System.Xml;
using Metadata.Standards.NAP.General;
using MetadataEditor.Common;
using IxdaVan;

namespace Metadata.Standards.NAP.AL
{
	partial class MetadataManager
	{
		/// <summary>
		/// A leaf element supplies the code as its own text, while an element with children must
		/// hold a matching CodeLijst descendant, whose text is used instead.
		/// </summary>
		private DS_AssociationTypeCode ParseAssociationTypeCode(XmlNode e)
		{
			if (e == null)
				throw new ArgumentNullException("e");

			DS_AssociationTypeCode result = new DS_AssociationTypeCode();

			string innerText = string.Empty;
			// If children exist but no CodeLijst with codeListValue matches, innerText stays empty
			// and Enum.Parse below throws ArgumentException.
			if (e.ChildNodes.Count > 0)
			{
				XmlNode codeEl = SelectSingleNode(e, ".//nap:CodeLijst[@codeListValue]");
				if (codeEl != null)
				{
					innerText = codeEl.InnerText;
				}
			}
			else
			{
				innerText = e.InnerText;
			}

			// The true argument makes matching ignore case, so "ABC" and "abc" give the same
			// member; text naming no member throws.
			result.Code = (DS_AssociationTypeCode.Codes)Enum.Parse(typeof(DS_AssociationTypeCode.Codes), innerText, true);

			return result;
		}

		private void WriteAssociationTypeCode(XmlNode e, DS_AssociationTypeCode o)
		{
			if (e == null)
				throw new ArgumentNullException("e");

			if (o == null)
				throw new ArgumentNullException("o");

			// Code.ToString() yields the member's name, which is the form the Parse methods accept
			// back.
			SelectOrCreateSingleNode(e, "nap:CodeLijst", ".//nap:CodeLijst[@codeListValue]", "CodeLijst").InnerText = o.Code.ToString();
		}

		/// <summary>
		/// Follows the same rules as ParseAssociationTypeCode, including the exception when
		/// children exist but no CodeLijst matches.
		/// </summary>
		private DS_InitiativeTypeCode ParseInitiativeTypeCode(XmlNode e)
		{
			if (e == null)
				throw new ArgumentNullException("e");

			DS_InitiativeTypeCode result = new DS_InitiativeTypeCode();

			string innerText = string.Empty;
			if (e.ChildNodes.Count > 0)
			{
				XmlNode codeEl = SelectSingleNode(e, ".//nap:CodeLijst[@codeListValue]");
				if (codeEl != null)
				{
					innerText = codeEl.InnerText;
				}
			}
			else
			{
				innerText = e.InnerText;
			}

			result.Code = (DS_InitiativeTypeCode.Codes)Enum.Parse(typeof(DS_InitiativeTypeCode.Codes), innerText, true);

			return result;
		}

		private void WriteInitiativeTypeCode(XmlNode e, DS_InitiativeTypeCode o)
		{
			if (e == null)
				throw new ArgumentNullException("e");

			if (o == null)
				throw new ArgumentNullException("o");

			SelectOrCreateSingleNode(e, "nap:CodeLijst", ".//nap:CodeLijst[@codeListValue]", "CodeLijst").InnerText = o.Code.ToString();
		}

		private MD_TopicCategoryCode ParseTopicCategoryCode(XmlNode e)
		{
			if (e == null)
				throw new ArgumentNullException("e");

			MD_TopicCategoryCode result = new MD_TopicCategoryCode();

			if (e.ChildNodes.Count > 0)
			{
				XmlNode codeEl = SelectSingleNode(e, ".//nap:CodeLijst[@codeListValue]");
				if (codeEl != null)
				{
					result.Code = (MD_TopicCategoryCode.Codes)Enum.Parse(typeof(MD_TopicCategoryCode.Codes), e.InnerText, true);
				}
			}
			else
			{
				// With no child nodes, the element's own text is taken as the code name.
				result.Code = (MD_TopicCategoryCode.Codes)Enum.Parse(typeof(MD_TopicCategoryCode.Codes), e.InnerText, true);
			}

			return result;
		}

		private void WriteTopicCategoryCode(XmlNode e, MD_TopicCategoryCode o)
		{
			if (e == null)
				throw new ArgumentNullException("e");

			if (o == null)
				throw new ArgumentNullException("o");

			SelectOrCreateSingleNode(e, "nap:CodeLijst", ".//nap:CodeLijst[@codeListValue]", "CodeLijst").InnerText = o.Code.ToString();
		}

		private CI_OnLineFunctionCode ParseOnLineFunctionCode(XmlNode e)
		{
			if (e == null)
				throw new ArgumentNullException("e");

			CI_OnLineFunctionCode result = new CI_OnLineFunctionCode();

			// Unlike the association and initiative parsers, a node with children but no matching
			// CodeLijst leaves Code as the constructor set it instead of throwing.
			if (e.ChildNodes.Count <= 0)
			{
				result.Code = (CI_OnLineFunctionCode.Codes)Enum.Parse(typeof(CI_OnLineFunctionCode.Codes), e.InnerText, true);
			}
			else
			{
				XmlNode codeEl = SelectSingleNode(e, ".//nap:CodeLijst[@codeListValue]");
				if (codeEl != null)
				{
					result.Code = (CI_OnLineFunctionCode.Codes)Enum.Parse(typeof(CI_OnLineFunctionCode.Codes), codeEl.InnerText, true);
				}
			}

			return result;
		}

		private void WriteOnLineFunctionCode(XmlNode e, CI_OnLineFunctionCode o)
		{
			if (e == null)
				throw new ArgumentNullException("e");

			if (o == null)
				throw new ArgumentNullException("o");

			SelectOrCreateSingleNode(e, "nap:CodeLijst", ".//nap:CodeLijst[@codeListValue]", "CodeLijst").InnerText = o.Code.ToString();
		}

		private DQ_EvaluationMethodTypeCode ParseEvaluationMethodTypeCode(XmlNode e)
		{
			if (e == null)
				throw new ArgumentNullException("e");

			// The constructor seeds directInternal, so a node with children but no matching
			// CodeLijst returns directInternal rather than failing.
			DQ_EvaluationMethodTypeCode result = new DQ_EvaluationMethodTypeCode(DQ_EvaluationMethodTypeCode.Codes.directInternal);

			if (e.ChildNodes.Count <= 0)
			{
				result.Code = (DQ_EvaluationMethodTypeCode.Codes)Enum.Parse(typeof(DQ_EvaluationMethodTypeCode.Codes), e.InnerText, true);
			}
			else
			{
				XmlNode codeEl = SelectSingleNode(e, ".//nap:CodeLijst[@codeListValue]");
				if (codeEl != null)
				{
					result.Code = (DQ_EvaluationMethodTypeCode.Codes)Enum.Parse(typeof(DQ_EvaluationMethodTypeCode.Codes), codeEl.InnerText, true);
				}
			}

			return result;
		}

		private void WriteEvaluationMethodTypeCode(XmlNode e, DQ_EvaluationMethodTypeCode o)
		{
			if (e == null)
				throw new ArgumentNullException("e");

			if (o == null)
				throw new ArgumentNullException("o");

			SelectOrCreateSingleNode(e, "nap:CodeLijst", ".//nap:CodeLijst[@codeListValue]", "CodeLijst").InnerText = o.Code.ToString();
		}

		/// <summary>
		/// Same shape as ParseOnLineFunctionCode: leaf text is parsed directly, otherwise a missing
		/// CodeLijst keeps the constructor's Code.
		/// </summary>
		private MD_ScopeCode ParseScopeCode(XmlNode e)
		{
			if (e == null)
				throw new ArgumentNullException("e");

			MD_ScopeCode result = new MD_ScopeCode();

			if (e.ChildNodes.Count <= 0)
			{
				result.Code = (MD_ScopeCode.Codes)Enum.Parse(typeof(MD_ScopeCode.Codes), e.InnerText, true);
			}
			else
			{
				XmlNode codeEl = SelectSingleNode(e, ".//nap:CodeLijst[@codeListValue]");
				if (codeEl != null)
				{
					result.Code = (MD_ScopeCode.Codes)Enum.Parse(typeof(MD_ScopeCode.Codes), codeEl.InnerText, true);
				}
			}

			return result;
		}

		private void WriteScopeCode(XmlNode e, MD_ScopeCode o)
		{
			if (e == null)
				throw new ArgumentNullException("e");

			if (o == null)
				throw new ArgumentNullException("o");

			SelectOrCreateSingleNode(e, "nap:CodeLijst", ".//nap:CodeLijst[@codeListValue]", "CodeLijst").InnerText = o.Code.ToString();
		}

		/// <summary>
		/// Returns default(T) for a null node instead of throwing, unlike the other methods; every
		/// attribute is optional and read independently of the others.
		/// </summary>
		private static T ReadObjectReference<T>(XmlNode e) where T : ObjectReference, new()
		{
			if (e == null)
				return default(T);

			// XmlNode.Attributes is null for non-element nodes, so e must be an element or the
			// indexer lookups below fail with NullReferenceException.
			XmlAttributeCollection attributes = e.Attributes;
			T result = new T();

			// Each attribute name comes from StringDecryptor.DecodeString; an absent attribute
			// leaves its property at the value new T() gave it.
			string actuateName = StringDecryptor.DecodeString("", 59654);
			if (attributes[actuateName] != null)
			{
				// Actuate and Show are parsed case-insensitively into enums and throw on an
				// unknown value, while the string properties are copied verbatim.
				result.Actuate = (Actuate)Enum.Parse(typeof(Actuate), attributes[actuateName].Value, true);
			}

			string arcroleName = StringDecryptor.DecodeString("", 59732);
			if (attributes[arcroleName] != null)
			{
				result.Arcrole = attributes[arcroleName].Value;
			}

			string hrefName = StringDecryptor.DecodeString("", 60294);
			if (attributes[hrefName] != null)
			{
				result.HRef = attributes[hrefName].Value;
			}

			string roleName = StringDecryptor.DecodeString("", 59802);
			if (attributes[roleName] != null)
			{
				result.Role = attributes[roleName].Value;
			}

			string showName = StringDecryptor.DecodeString("", 62305);
			if (attributes[showName] != null)
			{
				result.Show = (Show)Enum.Parse(typeof(Show), attributes[showName].Value, true);
			}

			string titleName = StringDecryptor.DecodeString("", 62509);
			if (attributes[titleName] != null)
			{
				result.Title = attributes[titleName].Value;
			}

			string typeName = StringDecryptor.DecodeString("", 61999);
			if (attributes[typeName] != null)
			{
				result.Type = attributes[typeName].Value;
			}

			string uuidRefName = StringDecryptor.DecodeString("", 60849);
			if (attributes[uuidRefName] != null)
			{
				result.UuidRef = attributes[uuidRefName].Value;
			}

			return result;
		}
	}
}
