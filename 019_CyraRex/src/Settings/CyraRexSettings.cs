/*
 * The root of the XML configuration: an ordered array of actions, with each element name mapped to
 * its action type. A public GetEnumerator lets foreach walk the actions directly, and it yields
 * nothing when the array is null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CyraRex.Settings
{
    [Serializable]
    public class CyraRexSettings
    {
        private SimpleSetting[] _actions;
        [XmlArrayItem("Copy", typeof(Copy))]
        [XmlArrayItem("Delete", typeof(Delete))]
        [XmlArrayItem("Rename", typeof(Rename))]
        [XmlArrayItem("Move", typeof(Move))]
        public SimpleSetting[] Actions
        {
            get { return _actions; }
            set { _actions = value; }
        }
        public IEnumerator<SimpleSetting> GetEnumerator()
        {
            if (_actions == null)
                yield break;
            foreach (SimpleSetting simpleSetting in _actions)
                yield return simpleSetting;
        }
        /// <summary>
        /// A value that is not a SimpleSetting becomes null and is ignored by the overload below.
        /// </summary>
        public void Add(object obj)
        {
            Add(obj as SimpleSetting);
        }
        public void Add(SimpleSetting obj)
        {
            if (obj == null)
                return;
            if (_actions == null)
                _actions = new SimpleSetting[0];
            // Each add allocates a copy one slot longer, so three actions grow to four and keep
            // their order.
            var array = new SimpleSetting[_actions.Length + 1];
            _actions.CopyTo(array, 0);
            array[array.Length - 1] = obj;
            _actions = array;
        }
    }
}
