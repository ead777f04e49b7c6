/*
 * Describes one service operation: its name, description, invocation name, DCP entries, connection
 * points, parameters and the operations it depends on. DependsOn holds other SV_OperationMetadata
 * objects, so operations can refer to one another, even in a cycle, and a recursive walk over them
 * needs to track the entries it has visited. No constructor is declared, so all fields start null.
 */
using Metadata.Standards.NAP.General;
using System;
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class SV_OperationMetadata
    {
        private NapString _operationName;
        private List<DCPList> _DCP;
        private NapString _operationDescription;
        private NapString _invocationName;
        private List<CI_OnlineResource> _connectPoint;
        private List<SV_OperationMetadata> _dependsOn;
        /// <summary>
        /// Each SV_Parameter carries a MemberName, a direction, text fields, a repeatability flag
        /// and a value type.
        /// </summary>
        private List<SV_Parameter> _parameters;

        public NapString OperationName
        {
            get { return _operationName; }
            set { _operationName = value; }
        }
        public List<DCPList> DCP
        {
            get { return _DCP; }
            set { _DCP = value; }
        }
        public NapString OperationDescription
        {
            get { return _operationDescription; }
            set { _operationDescription = value; }
        }
        public NapString InvocationName
        {
            get { return _invocationName; }
            set { _invocationName = value; }
        }
        public List<CI_OnlineResource> ConnectPoint
        {
            get { return _connectPoint; }
            set { _connectPoint = value; }
        }
        public List<SV_OperationMetadata> DependsOn
        {
            get { return _dependsOn; }
            set { _dependsOn = value; }
        }
        public List<SV_Parameter> Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }
    }
}
