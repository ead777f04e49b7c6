using System;
using System.Globalization;

namespace IxdaVan
{
    /// <summary>
    /// One step of a metadata node path, such as <c>prefix:name[2]</c>: the node's local name and
    /// its 1-based position among the siblings of that name (-1 when the step gives none).
    /// </summary>
    internal sealed class XPathExpression
    {
        private XPathExpression(string localName, int index)
        {
            LocalName = localName;
            Index = index;
        }

        public string LocalName { get; private set; }

        public int Index { get; private set; }

        public static XPathExpression Parse(string step)
        {
            if (step == null)
                throw new ArgumentNullException("step");

            int index = -1;
            string name = step.Trim();
            int open = name.IndexOf('[');
            if (open >= 0 && name.EndsWith("]"))
            {
                index = int.Parse(name.Substring(open + 1, name.Length - open - 2), NumberStyles.Integer, CultureInfo.InvariantCulture);
                name = name.Substring(0, open);
            }

            return new XPathExpression(name.Substring(name.IndexOf(':') + 1), index);
        }
    }
}
