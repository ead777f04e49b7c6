/*
 * Provides namespace-agnostic navigation and editing of the shared _document. Lookups compare only
 * element local names, dropping any prefix before the colon, and walk child elements step by step
 * instead of using a full XPath engine. SelectNodes(string) resolves a slash path recursively from
 * its last step backward, while SelectNodesIndexed picks a single positional child.
 * SelectSingleNodeByPath resolves a path from its first step forward, and
 * SelectOrCreateSingleNode(string) walks a path and creates any missing step. The creation, update
 * and removal helpers build on these lookups, and CreateNode moves the current document element
 * into a comment when asked to add a child directly to the document.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using IxdaVan;

namespace MetadataEditor.Common.AL
{
    partial class MetadataManagerBase
    {
        protected XmlNodeList SelectNodes(string xpath)
        {
            // A leading slash is dropped, so "/a/b" and "a/b" resolve the same way and the path is
            // always taken relative to the document.
            xpath = xpath.TrimStart('/');
            XmlNodeCollection foundNodes = new XmlNodeCollection();

            // The path is split at its last slash: everything before it is resolved by a recursive
            // call and the last step is applied to each node found. For "a/b/c" the recursion
            // first resolves "a/b" (which itself resolves "a"), then looks for c under every b.
            int lastSeparatorIndex = xpath.LastIndexOf('/');
            if (lastSeparatorIndex >= 0)
            {
                string subPath = xpath.Substring(lastSeparatorIndex + 1);

                foreach (XmlNode selectedNode in SelectNodes(xpath.Substring(0, lastSeparatorIndex)))
                {
                    // The last step is parsed again for each parent node; a non-negative Index
                    // picks one positional child, otherwise every child element with the step's
                    // LocalName is added.
                    XPathExpression expression = XPathExpression.Parse(subPath);
                    if (expression.Index >= 0)
                    {
                        XmlNode childNode = SelectNodesIndexed(selectedNode, expression);
                        if (childNode != null)
                        {
                            foundNodes.Add(childNode);
                        }
                    }
                    else
                    {
                        foundNodes.Add(SelectNodes(selectedNode, expression.LocalName));
                    }
                }

                return foundNodes;
            }

            // Single-step path: without an index, the matching element children of the document
            // itself are returned, which can be at most the one document element.
            XPathExpression rootExpression = XPathExpression.Parse(xpath);
            if (rootExpression.Index < 0)
            {
                return SelectNodes(_document, xpath);
            }

            // An Index of 0 makes SelectNodesIndexed return null, so the result is then empty.
            XmlNode rootChildNode = SelectNodesIndexed(_document, rootExpression);
            if (rootChildNode != null)
            {
                foundNodes.Add(rootChildNode);
            }

            return foundNodes;
        }

        protected XmlNodeList SelectNodes(XmlNode root, string localName)
        {
            // Any prefix is discarded, so "x:Item" and "Item" both match an element whose
            // LocalName is Item whatever its namespace; a name without a colon is kept whole
            // because IndexOf returns -1.
            localName = localName.Substring(localName.IndexOf(':') + 1);
            XmlNodeCollection selectedNodes = new XmlNodeCollection();

            // Only direct element children are inspected; text, comment and other node types are
            // skipped.
            foreach (XmlNode node in root.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element &&
                    string.Equals(node.LocalName, localName))
                {
                    selectedNodes.Add(node);
                }
            }

            return selectedNodes;
        }

        protected XmlNode SelectSingleNode(string xpath)
        {
            // Unlike SelectNodes, this walks the path from the first step forward and returns the
            // first match found depth-first.
            return SelectSingleNodeByPath(_document, xpath.TrimStart('/'));
        }

        protected XmlNode SelectSingleNode(XmlNode root, string localName)
        {
            localName = localName.Substring(localName.IndexOf(':') + 1);
            foreach (XmlNode node in root.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element &&
                    string.Equals(node.LocalName, localName))
                {
                    return node;
                }
            }
            return null;
        }

        protected XmlNode SelectSingleNodeByPath(XmlNode root, string xpath)
        {
            int index = xpath.IndexOf('/');

            if (index >= 0)
            {
                // Each intermediate step selects by LocalName only, and every matching child is
                // tried in turn, so the search backtracks: if the first b under a has no c, the
                // next b is tried.
                XPathExpression expression = XPathExpression.Parse(xpath.Substring(0, index));
                foreach (XmlNode selectedChildNode in SelectNodes(root, expression.LocalName))
                {
                    XmlNode foundChildNode = SelectSingleNodeByPath(selectedChildNode, xpath.Substring(index + 1));
                    if (foundChildNode != null)
                    {
                        return foundChildNode;
                    }
                }
            }
            else
            {
                // The last step returns the first child element with that local name, or null.
                XPathExpression expression = XPathExpression.Parse(xpath);
                return SelectSingleNode(root, expression.LocalName);
            }
            return null;
        }

        protected void SetAttribute(XmlNode node, string prefix, string url, string attributeName, string value)
        {
            // SetNamedItem replaces an existing attribute with the same name instead of adding a
            // second one, and the value is set on the attribute after it is attached.
            XmlAttribute attribute = _document.CreateAttribute(prefix, attributeName, url);
            node.Attributes.SetNamedItem(attribute);
            attribute.Value = value;
        }

        protected XmlNode CreateNode(XmlNode root, string nodeName)
        {
            return CreateNode(root, null, nodeName, string.Empty);
        }

        protected XmlNode CreateNode(XmlNode root, string prefix, string nodeName, string url)
        {
            // XmlDocument allows only one document element, so appending an element to the
            // document itself first moves the current one out of the way with CommentOutRootNode;
            // a missing prefix or namespace falls back to RootNodePrefix and RootNodeUrl.
            if (ReferenceEquals(root, _document))
            {
                if (string.IsNullOrEmpty(prefix))
                {
                    prefix = RootNodePrefix;
                }

                if (string.IsNullOrEmpty(url))
                {
                    url = RootNodeUrl;
                }

                CommentOutRootNode();
            }

            // Any prefix in nodeName is stripped from the local name; the prefix argument alone
            // decides the qualified name.
            XmlNode node = _document.CreateNode(XmlNodeType.Element, prefix, nodeName.Substring(nodeName.IndexOf(':') + 1), url);
            root.AppendChild(node);

            return node;
        }

        protected XmlNode CreateNode(XmlNode root, string prefix, string nodeName, string url, bool encryptionNeeded)
        {
            XmlNode node = CreateNode(root, prefix, nodeName, url);
            SetEncryptionAttribute(node, encryptionNeeded);
            return node;
        }

        protected XmlNode SelectOrCreateSingleNode(string xpath)
        {
            // Empty segments are removed, so doubled slashes are ignored. At each step the
            // positional child is looked up and appended when absent, using the step's LocalName
            // only. A step whose Index is 0 never matches in SelectNodesIndexed, so such a step
            // appends a new child on every call.
            string[] paths = xpath.Trim(new char[] { '/' }).Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            XmlNode current = _document;
            for (int pathIndex = 0; pathIndex < paths.Length; pathIndex++)
            {
                XPathExpression expression = XPathExpression.Parse(paths[pathIndex]);
                XmlNode namedChild = SelectNodesIndexed(current, expression);
                if (namedChild == null)
                {
                    namedChild = CreateNode(current, expression.LocalName);
                }
                current = namedChild;
            }
            return current;
        }

        /// <returns>The node selected from the root or a new node created from the root.</returns>
        protected XmlNode SelectOrCreateSingleNode(XmlNode root, string localName)
        {
            return SelectOrCreateSingleNode(root, null, localName, string.Empty);
        }

        protected XmlNode SelectOrCreateSingleNode(XmlNode root, string localName, bool encryptionNeeded)
        {
            return SelectOrCreateSingleNode(root, null, localName, string.Empty, encryptionNeeded);
        }

        /// <returns>The node selected from the root or a new node created from the root.</returns>
        protected XmlNode SelectOrCreateSingleNode(XmlNode root, string prefix, string localName, string namespaceUrl)
        {
            // Only the first child with the matching local name is reused; prefix and namespace
            // matter only when a new node has to be created.
            XmlNode node = SelectSingleNode(root, localName);

            if (node == null)
            {
                node = CreateNode(root, prefix, localName, namespaceUrl);
            }

            return node;
        }

        protected XmlNode SelectOrCreateSingleNode(XmlNode root, string prefix, string localName, string namespaceUrl, bool encryptionNeeded)
        {
            XmlNode node = SelectOrCreateSingleNode(root, prefix, localName, namespaceUrl);
            SetEncryptionAttribute(node, encryptionNeeded);
            return node;
        }

        protected void UpdateOptionalNode(XmlNode root, string localName, string nodeValue)
        {
            // A null or empty value removes the first matching child instead of writing an empty
            // element.
            if (!string.IsNullOrEmpty(nodeValue))
            {
                SelectOrCreateSingleNode(root, localName).InnerText = nodeValue;
            }
            else
            {
                RemoveNode(root, localName);
            }
        }

        protected void UpdateOptionalNode(XmlNode root, string nodeName, string nodeValue, bool encryptionNeeded)
        {
            if (!string.IsNullOrEmpty(nodeValue))
            {
                XmlNode node = SelectOrCreateSingleNode(root, nodeName);
                node.InnerText = nodeValue;

                // The encryption marker is applied or cleared after the text is written, so with
                // encryptionNeeded the node holds plaintext that the next save encrypts.
                SetEncryptionAttribute(node, encryptionNeeded);
            }
            else
            {
                RemoveNode(root, nodeName);
            }
        }

        protected void UpdateNodes(XmlNode root, string nodeName, IEnumerable<string> nodeValue)
        {
            // All existing children of that name are removed first, so the result holds exactly
            // one new element per value, in enumeration order; an empty sequence leaves none.
            RemoveAllNode(root, nodeName);

            foreach (string value in nodeValue)
            {
                CreateNode(root, nodeName).InnerText = value;
            }
        }

        protected void RemoveNode(XmlNode root, string nodeName)
        {
            // Only the first matching child is removed; a missing child is ignored.
            XmlNode node = SelectSingleNode(root, nodeName);
            if (node != null)
            {
                root.RemoveChild(node);
            }
        }

        protected void RemoveAllNode(XmlNode root, string nodeName)
        {
            // The matches are gathered into a new collection before removal starts, so removing
            // children does not disturb the sequence being enumerated.
            foreach (XmlNode childNode in SelectNodes(root, nodeName))
            {
                root.RemoveChild(childNode);
            }
        }

        /// <summary>
        /// Returns the Index-th child element, counting from 1, whose LocalName equals the
        /// expression's. An Index of 0 returns null at once, a negative Index returns the first
        /// match, and a null node throws.
        /// </summary>
        private static XmlNode SelectNodesIndexed(XmlNode node, XPathExpression expression)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            int lastIndex = expression.Index;
            if (lastIndex == 0)
            {
                return null;
            }

            XmlNode lastNode = null;
            foreach (XmlNode currentNode in node.ChildNodes)
            {
                if (currentNode.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                if (string.Equals(currentNode.LocalName, expression.LocalName))
                {
                    // The counter drops by one per matching element, and the current element is
                    // taken once it reaches zero or below. With Index 2 the first match leaves 1
                    // and the second leaves 0, so the second is returned; with Index -1 the first
                    // match leaves -2 and is returned.
                    if ((lastIndex = lastIndex - 1) <= 0)
                    {
                        lastNode = currentNode;
                        break;
                    }
                }
            }

            // Null when there are fewer matching elements than Index asks for.
            return lastNode;
        }
    }
}
