/*
 * Converts parts of the identification section of an XML metadata document into data objects and
 * back, covering keyword thesauri, browse graphics and security information. The readers find
 * their section by path and return null when it is absent. They call DecryptNode and record its
 * result as the object's EncryptionNeeded flag, then copy text from the child elements they
 * recognise. The writers stamp the flag with SetEncryptionAttribute, delete the existing child
 * groups of each kind and rebuild them from the object, so a read, edit and write cycle replaces
 * those groups rather than adding to them.
 */
using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using MetadataEditor.Common.Utils;
using System;
using System.Collections.Generic;
using System.Xml;
using SoldeVik.IxdaVan.Logging;

namespace MetadataEditor.AL
{
	public partial class MetadataManager : MetadataManagerBase
	{
		public KeywordsData GetKeywordData()
		{
			var node = SelectSingleNode("metadata/idinfo/keywords");
			if (node == null)
			{
				return null;
			}
			var data = new KeywordsData();
			// DecryptNode runs before any child is read, so the loop below sees the node as it is
			// after that call.
			data.EncryptionNeeded = DecryptNode(node);
			foreach (XmlNode keywordNode in node.ChildNodes)
			{
				switch (keywordNode.Name)
				{
					case "Themes":
						// The first thesaurus element in a group becomes the dictionary key. A
						// group without one is skipped entirely, including its keys.
						var themekt = keywordNode.SelectSingleNode("themekt");
						if (themekt != null)
						{
							// Groups that share a thesaurus name are merged. Two Themes groups
							// with themekt "ISO" and keys a and b produce one entry, "ISO" mapped
							// to [a, b].
							if (!data.Thems.TryGetValue(themekt.InnerText, out var thems))
							{
								data.Thems[themekt.InnerText] = thems = new List<string>();
							}
							foreach (XmlNode themeNode in keywordNode.ChildNodes)
							{
								if (themeNode.Name == "themekey")
								{
									thems.Add(themeNode.InnerText);
								}
							}
						}
						break;
					case "Places":
						var placekt = keywordNode.SelectSingleNode("placekt");
						if (placekt != null)
						{
							if (!data.Places.TryGetValue(placekt.InnerText, out var places))
							{
								data.Places[placekt.InnerText] = places = new List<string>();
							}
							foreach (XmlNode placeNode in keywordNode.ChildNodes)
							{
								if (placeNode.Name == "placekey")
								{
									places.Add(placeNode.InnerText);
								}
							}
						}
						break;
					case "Stratum":
						var stratumkt = keywordNode.SelectSingleNode("stratumkt");
						if (stratumkt != null)
						{
							if (!data.Stratums.TryGetValue(stratumkt.InnerText, out var stratum))
							{
								data.Stratums[stratumkt.InnerText] = stratum = new List<string>();
							}
							foreach (XmlNode stratumNode in keywordNode.ChildNodes)
							{
								if (stratumNode.Name == "stratumkey")
								{
									stratum.Add(stratumNode.InnerText);
								}
							}
						}
						break;
					case "Temporal":
						var tempkt = keywordNode.SelectSingleNode("tempkt");
						if (tempkt != null)
						{
							if (!data.Temporals.TryGetValue(tempkt.InnerText, out var temporals))
							{
								data.Temporals[tempkt.InnerText] = temporals = new List<string>();
							}
							foreach (XmlNode temporalNode in keywordNode.ChildNodes)
							{
								if (temporalNode.Name == "tempkey")
								{
									temporals.Add(temporalNode.InnerText);
								}
							}
						}
						break;
				}
			}
			return data;
		}

		public void SetKeywordData(KeywordsData data)
		{
			var node = SelectOrCreateSingleNode("metadata/idinfo/keywords");
			// If the keywords node cannot be found or created, the failure is only logged and the
			// document is left unchanged.
			if (node == null)
			{
				Logger.Error("Failed to find keywords node");
				return;
			}
			SetEncryptionAttribute(node, data.EncryptionNeeded);
			// Each kind is cleared just before it is rebuilt, so child elements of any other name
			// under keywords survive. Because the data is keyed by thesaurus, every thesaurus
			// comes out as a single group. For example, "ISO" mapped to [a, b] becomes one Themes
			// element holding themekt ISO, themekey a and themekey b.
			RemoveAllNode(node, "Themes");
			foreach (var theme in data.Thems)
			{
				XmlNode themesNode = CreateNode(node, "Themes");
				CreateNode(themesNode, "themekt").InnerText = theme.Key;
				foreach(var themeKey in theme.Value)
				{
					CreateNode(themesNode, "themekey").InnerText = themeKey;
				}
			}
			RemoveAllNode(node, "Places");
			foreach (var place in data.Places)
			{
				XmlNode placeNode = CreateNode(node, "Places");
				CreateNode(placeNode, "placekt").InnerText = place.Key;
				foreach (var placeKey in place.Value)
				{
					CreateNode(placeNode, "placekey").InnerText = placeKey;
				}
			}
			RemoveAllNode(node, "Stratum");
			foreach (var stratum in data.Stratums)
			{
				XmlNode stratumNode = CreateNode(node, "Stratum");
				CreateNode(stratumNode, "stratumkt").InnerText = stratum.Key;
				foreach (var stratumKey in stratum.Value)
				{
					CreateNode(stratumNode, "stratumkey").InnerText = stratumKey;
				}
			}
			RemoveAllNode(node, "Temporal");
			foreach (var temporal in data.Temporals)
			{
				XmlNode temporalNode = CreateNode(node, "Temporal");
				CreateNode(temporalNode, "tempkt").InnerText = temporal.Key;
				foreach (var temporalKey in temporal.Value)
				{
					CreateNode(temporalNode, "tempkey").InnerText = temporalKey;
				}
			}
		}

		public BrowseGraphicData GetBrowseGraphicData()
		{
			var bgroundNodes = SelectNodes("metadata/idinfo/browse/bg");
			if ((bgroundNodes == null) || (bgroundNodes.Count < 1))
			{
				return null;
			}
			var data = new BrowseGraphicData();
			foreach(var bgroundNode in bgroundNodes)
			{
				// The flag is overwritten on every bg element, so the last element read decides
				// the returned value. This includes empty elements, which are otherwise skipped.
				data.EncryptionNeeded = DecryptNode((XmlNode)bgroundNode);
				if (((XmlNode)bgroundNode).ChildNodes.Count <= 0)
				{
					continue;
				}
				BrowseGraphicData.ElementaryData elementaryData = new BrowseGraphicData.ElementaryData();
				foreach(var bgroundNode2 in ((XmlNode)bgroundNode).ChildNodes)
				{
					switch(((XmlNode)bgroundNode2).Name)
					{
						case "bgdesc":
							elementaryData.Description = ((XmlNode)bgroundNode2).InnerText;
							break;
						case "bgname":
							elementaryData.FileName = ((XmlNode)bgroundNode2).InnerText;
							break;
						case "bgtype":
							elementaryData.FileType = ((XmlNode)bgroundNode2).InnerText;
							break;
						case "bgdata":
							// The element text is decoded from Base64 into an image by
							// ImageConverter.
							elementaryData.Image = ImageConverter.Base64ToImage(((XmlNode)bgroundNode2).InnerText);
							break;
					}
				}
				data.Data.Add(elementaryData);
			}
			return data;
		}

		public void SetBrowseGraphicData(BrowseGraphicData data)
		{
			if(data == null)
			{
				throw new ArgumentNullException("data");
			}
			var bgroundNode = SelectOrCreateSingleNode("metadata/idinfo/browse/bground");
			// All existing bg entries are removed first, so the stored list matches data.Data
			// exactly.
			RemoveAllNode(bgroundNode, "bg");
			// With no entries, one empty bg element is still written so that the encryption
			// attribute remains in the document.
			if(data.Data.Count <= 0)
			{
				XmlNode emptyBgNode = CreateNode(bgroundNode, "bg");
				SetEncryptionAttribute(emptyBgNode, data.EncryptionNeeded);
				return;
			}
			foreach(BrowseGraphicData.ElementaryData ele in data.Data)
			{
				XmlNode bgFileDescNode = CreateNode(bgroundNode, "bg");
				// Every entry receives the same encryption flag, taken from the collection as a
				// whole.
				SetEncryptionAttribute(bgFileDescNode, data.EncryptionNeeded);
				CreateNode(bgFileDescNode, "bgname").InnerText = ele.FileName;
				CreateNode(bgFileDescNode, "bgdesc").InnerText = ele.Description;
				CreateNode(bgFileDescNode, "bgtype").InnerText = ele.FileType;
				// The bgdata element is written only when an image is present, so an entry with no
				// image round-trips with a null Image.
				if(ele.Image != null)
				{
					CreateNode(bgFileDescNode, "bgdata").InnerText = ImageConverter.ImageToBase64(ele.Image);
				}
			}
		}


		public SecurityInfoData GetSecurityInfoData()
		{
			var node = SelectSingleNode("metadata/idinfo/secinfo");
			if (node == null)
			{
				return null;
			}
			var data = new SecurityInfoData();
			data.EncryptionNeeded = DecryptNode(node);
			// Element names not listed below are ignored, and a field whose element is missing
			// keeps whatever value a new SecurityInfoData gives it.
			foreach (var secinfoNode in node.ChildNodes)
			{
				switch (((XmlNode)secinfoNode).Name)
				{
					case "secsys":
						data.Secsys = ((XmlNode)secinfoNode).InnerText;
						break;
					case "secclass":
						data.Secclass = ((XmlNode)secinfoNode).InnerText;
						break;
					case "sechandl":
						data.Sechandl = ((XmlNode)secinfoNode).InnerText;
						break;
				}
			}
			return data;
		}
	}
}
