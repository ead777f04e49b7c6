/*
 * Turns an HTML fragment into an XmlElement tree and also reads and writes a text format that
 * carries a header of byte offsets. BuildFragment drives one parser instance: the tokenizer yields
 * tokens, and Parse sends them to helpers that share two stacks. openElements holds the elements
 * that new content goes into. pendingElements holds elements of one category that were closed
 * implicitly and are waiting to be reopened. ExtractFragment and BuildHeader are stateless and
 * only compute offsets within strings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace IxdaVan
{
    internal sealed class HtmlClipboard
    {
        /// <summary>
        /// Each of the six fields is padded to ten digits (D10), so the header's length does not
        /// depend on the numbers. That is why offsets can be computed before the header is
        /// formatted.
        /// </summary>
        internal const string HeaderTemplate = "Version:1.0\r\nStartHTML:{0:D10}\r\nEndHTML:{1:D10}\r\nStartFragment:{2:D10}\r\nEndFragment:{3:D10}\r\nStartSelection:{4:D10}\r\nEndSelection:{5:D10}\r\n";

        internal const string StartFragmentMarker = "<!--StartFragment-->";

        internal const string EndFragmentMarker = "<!--EndFragment-->";

        internal const string XhtmlNamespace = "http://www.w3.org/1999/xhtml";

        /// <summary>
        /// Each instance parses one fragment, and its stacks are never reset, so BuildFragment
        /// creates a new one for every call.
        /// </summary>
        private HtmlTokenizer tokenizer;
        private XmlDocument document;
        /// <summary>
        /// The top of this stack is where new children are appended. The bottom is the synthetic
        /// root that Parse pushes first.
        /// </summary>
        private Stack<XmlElement> openElements;
        /// <summary>
        /// Holds elements in the ContainsNameC set that have not yet been reopened. Each one is
        /// reattached before the next text or comment.
        /// </summary>
        private Stack<XmlElement> pendingElements;
        private HtmlClipboard(string fragment)
        {
            this.document = new XmlDocument();
            this.openElements = new Stack<XmlElement>();
            this.pendingElements = new Stack<XmlElement>();
            this.tokenizer = new HtmlTokenizer(fragment);
            // Reads the first token here so that TokenType is already set when Parse enters its
            // loop.
            this.tokenizer.ReadText();
        }
        internal static XmlElement BuildFragment(string fragment)
        {
            HtmlClipboard xh = new HtmlClipboard(fragment);
            return xh.Parse();
        }
        internal static string ExtractFragment(string htmlText)
        {
            // The lookup result for key 63475 marks the start offset, and the number after it has
            // a fixed width equal to the length of the string for key 57830.
            int index = htmlText.IndexOf(StringLookup.Decrypt("", 63475));
            if (index >= 0)
            {
                int startIndex = int.Parse(htmlText.Substring(index + StringLookup.Decrypt("", 63475).Length, StringLookup.Decrypt("", 57830).Length));
                if (startIndex >= 0 && startIndex <= htmlText.Length)
                {
                    // endIndex first holds the position of the end marker and is then reused for
                    // the parsed end offset.
                    int endIndex = htmlText.IndexOf(StringLookup.Decrypt("", 59445));
                    if (endIndex < 0)
                    {
                        // A missing end marker, missing start marker or out-of-range start all
                        // return the same looked-up value. int.Parse still throws on non-digit
                        // text.
                        return StringLookup.Decrypt("", 61112);
                    }
                    endIndex = int.Parse(htmlText.Substring(endIndex + StringLookup.Decrypt("", 59445).Length, StringLookup.Decrypt("", 57830).Length));
                    if (endIndex > htmlText.Length)
                    {
                        // Clamps the end offset to the string length, so a header that claims too
                        // much only truncates the result.
                        endIndex = htmlText.Length;
                    }
                    return htmlText.Substring(startIndex, endIndex - startIndex);
                }
                return StringLookup.Decrypt("", 61112);
            }
            return StringLookup.Decrypt("", 61112);
        }
        internal static string BuildHeader(string htmlFragment)
        {
            StringBuilder builder = new StringBuilder();
            // The header length is the template length plus, for each of six fields, the printed
            // width minus the placeholder width. For example, a 100-character template with six
            // 6-character placeholders printed as 10 digits gives 100 + 6 × 4 = 124.
            int headerLength = StringLookup.Decrypt("", 62585).Length + (6 * (StringLookup.Decrypt("", 57830).Length - StringLookup.Decrypt("", 62094).Length));
            int endHtml = headerLength + htmlFragment.Length;
            int startFragment = htmlFragment.IndexOf(StringLookup.Decrypt("", 63440), 0);
            if (startFragment >= 0)
            {
                // Points just past the start marker. With a header of 124, a marker at 50 and a
                // marker length of L, the result is 174 + L.
                startFragment = (headerLength + startFragment) + StringLookup.Decrypt("", 63440).Length;
            }
            else
            {
                startFragment = headerLength;
            }
            int endFragment = htmlFragment.IndexOf(StringLookup.Decrypt("", 59094), 0);
            if (endFragment >= 0)
            {
                // Unlike the start offset, this points at the end marker itself rather than past
                // it.
                endFragment = headerLength + endFragment;
            }
            else
            {
                endFragment = endHtml;
            }
            // The selection fields repeat the fragment offsets.
            builder.AppendFormat(StringLookup.Decrypt("", 62585), new object[] { headerLength, endHtml, startFragment, endFragment, startFragment, endFragment });
            builder.Append(htmlFragment);
            return builder.ToString();
        }
        private void Verify(bool condition, string errorMessage)
        {
            if (!condition)
            {
                throw new Exception(StringLookup.Decrypt("", 63025) + errorMessage);
            }
        }
        private XmlElement Parse()
        {
            // The synthetic root uses the namespace looked up by key 60595, which every element
            // created later shares.
            XmlElement root = this.document.CreateElement(StringLookup.Decrypt("", 59025), StringLookup.Decrypt("", 60595));
            this.OpenElement(root);
            while (this.tokenizer.TokenType != ColumnKind.EndOfStream)
            {
                if (this.tokenizer.TokenType == ColumnKind.TagStart)
                {
                    // Moves from the tag-start token to the tag name, if there is one.
                    this.tokenizer.ReadTag();
                    if (this.tokenizer.TokenType == ColumnKind.Name)
                    {
                        string tagName = this.tokenizer.Value.ToLower();
                        // Steps past the name so that ReadAttributes begins at the first attribute
                        // or at the tag's end.
                        this.tokenizer.ReadTag();
                        XmlElement element = this.document.CreateElement(tagName, StringLookup.Decrypt("", 60595));
                        this.ReadAttributes(element);
                        // Self-closed tags and names in the ContainsLowerNameA set are attached as
                        // leaves and never pushed, so later content cannot nest inside them.
                        if ((this.tokenizer.TokenType == ColumnKind.EmptyTagEnd) || HtmlEntityTable.ContainsLowerNameA(tagName))
                        {
                            this.AppendToCurrent(element);
                        }
                        else if (HtmlEntityTable.ContainsNameC(tagName))
                        {
                            // These elements are not attached yet. ReopenPending attaches them
                            // only when text or a comment follows, or CloseElement attaches them
                            // when their end tag arrives first.
                            this.AddPending(element);
                        }
                        else if (HtmlEntityTable.ContainsNameB(tagName) || HtmlEntityTable.ContainsNameD(tagName))
                        {
                            // Names in none of the sets are dropped, but any text inside them
                            // still goes to the current element.
                            this.OpenElement(element);
                        }
                    }
                }
                else if (this.tokenizer.TokenType == ColumnKind.EndTagStart)
                {
                    this.tokenizer.ReadTag();
                    if (this.tokenizer.TokenType == ColumnKind.Name)
                    {
                        string closingName = this.tokenizer.Value.ToLower();
                        this.tokenizer.ReadTag();
                        this.CloseElement(closingName);
                    }
                }
                else if (this.tokenizer.TokenType == ColumnKind.Text)
                {
                    this.AppendText(this.tokenizer.Value);
                }
                else if (this.tokenizer.TokenType == ColumnKind.Comment)
                {
                    this.AppendComment(this.tokenizer.Value);
                }
                // Every iteration ends by reading the next text run, so any tokens left in a tag
                // are skipped.
                this.tokenizer.ReadText();
            }
            // If the input already had a single outer element with the root's name, that element
            // is returned instead, which avoids a doubled wrapper.
            if ((root.FirstChild is XmlElement) && (root.FirstChild == root.LastChild) && (root.FirstChild.LocalName.ToLower() == StringLookup.Decrypt("", 59025)))
            {
                root = (XmlElement)root.FirstChild;
            }
            return root;
        }
        /// <summary>
        /// Copies only the name and attributes, not children, so a reopened element restarts empty.
        /// </summary>
        private XmlElement CloneElement(XmlElement element)
        {
            XmlElement xel = this.document.CreateElement(element.LocalName, StringLookup.Decrypt("", 60595));
            for (int index = 0; index < element.Attributes.Count; index++)
            {
                XmlAttribute attribute = element.Attributes[index];
                xel.SetAttribute(attribute.Name, attribute.Value);
            }
            return xel;
        }
        private void AppendToCurrent(XmlElement concatenatedElement)
        {
            this.Verify((this.openElements.Count > 0), StringLookup.Decrypt("", 59294));
            this.openElements.Peek().AppendChild(concatenatedElement);
        }
        private void AddPending(XmlElement element)
        {
            this.pendingElements.Push(element);
        }
        private void OpenElement(XmlElement element)
        {
            // Before a ContainsNameB element is opened, open ContainsNameC elements on top of the
            // stack are closed and queued as clones, so they reopen inside it once text follows.
            if (HtmlEntityTable.ContainsNameB(element.LocalName))
            {
                while ((this.openElements.Count > 0) && HtmlEntityTable.ContainsNameC(this.openElements.Peek().LocalName))
                {
                    XmlElement element3 = this.openElements.Pop();
                    bool hasNodeParent = this.openElements.Count > 0;
                    string msg = StringLookup.Decrypt("", 58782);
                    // A ContainsNameC element may never be the bottom of the stack, because its
                    // clone would then have no parent.
                    this.Verify(hasNodeParent, msg);
                    this.pendingElements.Push(this.CloneElement(element3));
                }
            }
            if (this.openElements.Count > 0)
            {
                XmlElement element2 = this.openElements.Peek();
                // For a restricted pair, the current top is closed implicitly and the new element
                // becomes its sibling under the next element down.
                if (HtmlEntityTable.IsRestrictedPair(element2.LocalName, element.LocalName))
                {
                    this.openElements.Pop();
                    element2 = (this.openElements.Count > 0) ? this.openElements.Peek() : null;
                }
                // A null here only happens when the stack was empty, which is the case for the
                // root. The root is pushed without being attached.
                if (element2 != null)
                {
                    element2.AppendChild(element);
                }
            }
            this.openElements.Push(element);
        }
        private bool IsOpen(string tagName)
        {
            foreach (XmlElement element2 in this.openElements)
            {
                if (element2.LocalName == tagName)
                {
                    return true;
                }
            }
            return false;
        }
        private void CloseElement(string tagName)
        {
            bool hasNodeParent = this.openElements.Count > 0;
            string msg = StringLookup.Decrypt("", 57939);
            this.Verify(hasNodeParent, msg);
            // A pending element whose end tag arrives before any text is attached empty and leaves
            // the queue, so it is not lost.
            if ((this.pendingElements.Count > 0) && (this.pendingElements.Peek().LocalName == tagName))
            {
                XmlElement element = this.pendingElements.Pop();
                this.Verify((this.openElements.Count > 0), StringLookup.Decrypt("", 57939));
                this.openElements.Peek().AppendChild(element);
                return;
            }
            if (this.IsOpen(tagName))
            {
                // The loop stops above the bottom element, so the root is never popped. An end tag
                // that matches only the root unwinds the stack down to it.
                while (this.openElements.Count > 1)
                {
                    XmlElement element3 = this.openElements.Pop();
                    if (element3.LocalName == tagName)
                    {
                        return;
                    }
                    if (HtmlEntityTable.ContainsNameC(element3.LocalName))
                    {
                        // Formatting elements closed on the way to the matching tag are queued so
                        // they carry on after it.
                        this.pendingElements.Push(this.CloneElement(element3));
                    }
                }
            }
        }
        private void AppendText(string textData)
        {
            // Empty text triggers no reopening, so an empty run cannot create empty elements.
            if (!string.IsNullOrEmpty(textData))
            {
                this.ReopenPending();
                this.Verify((this.openElements.Count > 0), StringLookup.Decrypt("", 60004));
                XmlText node = this.document.CreateTextNode(textData);
                this.openElements.Peek().AppendChild(node);
            }
        }
        private void AppendComment(string commentText)
        {
            this.ReopenPending();
            this.Verify((this.openElements.Count > 0), StringLookup.Decrypt("", 58300));
            XmlComment comment = this.document.CreateComment(commentText);
            this.openElements.Peek().AppendChild(comment);
        }
        private void ReopenPending()
        {
            if (this.pendingElements.Count > 0)
            {
                XmlElement node = this.pendingElements.Pop();
                // Recursing before attaching reopens the deeper queue entries first, so the
                // element that was queued earliest ends up outermost.
                this.ReopenPending();
                this.Verify((this.openElements.Count > 0), StringLookup.Decrypt("", 60752));
                this.openElements.Peek().AppendChild(node);
                this.openElements.Push(node);
            }
        }
        private void ReadAttributes(XmlElement htmlElement)
        {
            // Leaves TokenType on the tag's closing token, and Parse tests that token for
            // EmptyTagEnd.
            while ((this.tokenizer.TokenType != ColumnKind.EndOfStream) && (this.tokenizer.TokenType != ColumnKind.TagEnd) && (this.tokenizer.TokenType != ColumnKind.EmptyTagEnd))
            {
                if (this.tokenizer.TokenType == ColumnKind.Name)
                {
                    string attributeName = this.tokenizer.Value;
                    this.tokenizer.ReadEquals();
                    this.tokenizer.ReadQuotedValue();
                    string attributeValue = this.tokenizer.Value;
                    try
                    {
                        // Attribute names keep their case, unlike tag names. Any name that
                        // SetAttribute rejects with an XmlException is dropped without an error.
                        htmlElement.SetAttribute(attributeName, attributeValue);
                    }
                    catch (XmlException)
                    {
                    }
                }
                this.tokenizer.ReadTag();
            }
        }
    }
}
