/*
 * Pairs an identifier with an operation name. The default constructor creates two new NapString
 * values, while the second constructor stores the given references as they are, so passing null
 * leaves that property null.
 */
using System;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class SV_CoupledResource
    {
        private NapString _identifier;
        private NapString _operationName;

        public SV_CoupledResource()
        {
            _identifier = new NapString();
            _operationName = new NapString();
        }
        public SV_CoupledResource(NapString identifier, NapString operationName)
        {
            _identifier = identifier;
            _operationName = operationName;
        }

        public NapString Identifier
        {
            get { return _identifier; }
            set { _identifier = value; }
        }
        public NapString OperationName
        {
            get { return _operationName; }
            set { _operationName = value; }
        }
    }
}
