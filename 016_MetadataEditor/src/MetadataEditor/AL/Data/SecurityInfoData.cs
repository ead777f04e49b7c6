/*
 * Stores three independent strings, Secsys, Secclass and Sechandl, each starting as "" so readers
 * see an empty string rather than null. Nothing checks their values or links one to another.
 */
using System;
using MetadataEditor.Common.AL.Data;

namespace MetadataEditor.AL.Data
{
    [Serializable]
    public class SecurityInfoData : AbstractData
    {
        private string _secsys;
        private string _secclass;
        private string _sechandl;

        public SecurityInfoData()
        {
            _secsys = "";
            _secclass = "";
            _sechandl = "";
        }

        public string Secsys { get { return _secsys; } set { _secsys = value; } }
        public string Secclass { get { return _secclass; } set { _secclass = value; } }
        public string Sechandl { get { return _sechandl; } set { _sechandl = value; } }
    }
}
