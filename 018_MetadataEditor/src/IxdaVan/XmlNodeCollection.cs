using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace IxdaVan
{
    /// <summary>
    /// A node list that the metadata managers fill as they select nodes step by step.
    /// </summary>
    internal sealed class XmlNodeCollection : XmlNodeList
    {
        private readonly List<XmlNode> _nodes = new List<XmlNode>();

        public override int Count
        {
            get { return _nodes.Count; }
        }

        public void Add(XmlNode node)
        {
            _nodes.Add(node);
        }

        public void Add(XmlNodeList nodes)
        {
            foreach (XmlNode node in nodes)
                _nodes.Add(node);
        }

        public override XmlNode Item(int index)
        {
            return index >= 0 && index < _nodes.Count ? _nodes[index] : null;
        }

        public override IEnumerator GetEnumerator()
        {
            return _nodes.GetEnumerator();
        }
    }
}
