/*
 * Licensing exceptions: ActivationException carries the activation status in Error and uses the
 * status name as its message when no text is given; LicensingException carries no message or data.
 */
using System;
using ObriNo.Licensing.Core;

namespace IxdaVan
{
    internal class ActivationException : Exception
    {
        internal ActivationException(string message, ObriNo.Licensing.Core.ActivationError error)
            : base(message)
        {
            this.Error = error;
        }

        public ActivationException(ObriNo.Licensing.Core.ActivationError error)
            : this(error.ToString(), error)
        {
        }

        public ObriNo.Licensing.Core.ActivationError Error { get; private set; }
    }

    internal class LicensingException : Exception
    {
        public LicensingException()
        {
        }
    }
}
