/*
 * The abstract base for configuration actions; XmlInclude lets the serializer recognize each
 * derived action type.
 */
using System;
using System.Xml.Serialization;

namespace CyraRex.Settings
{
    [Serializable]
    [XmlInclude(typeof(Copy))]
    [XmlInclude(typeof(Move))]
    [XmlInclude(typeof(Delete))]
    [XmlInclude(typeof(Rename))]
    public abstract class SimpleSetting
    {
        public abstract void Execute();
    }
}
