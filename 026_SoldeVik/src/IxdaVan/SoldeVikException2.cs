/*
 * Exception type holding only a message, passed to the base Exception.
 */
using System;

namespace IxdaVan
{
    internal class SoldeVikException2 : Exception
    {
        public SoldeVikException2(string message)
            : base(message)
        { }
    }
}
