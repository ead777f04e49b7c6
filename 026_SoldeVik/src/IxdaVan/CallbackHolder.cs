/*
 * Holds one Action that callers can read or replace through Callback, and declares a nested
 * five-value CallbackLevel enumeration.
 */
using System;

namespace IxdaVan
{
    public class CallbackHolder
    {
        private Action _callback;

        public Action Callback
        {
            get { return _callback;}
            set { _callback = value;}
        }

        public enum CallbackLevel
        {
            Value0,
            Value1,
            Value2,
            Value3,
            Value4
        }
    }
}
