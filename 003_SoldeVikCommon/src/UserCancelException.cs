/*
 * A parameterless exception, usable as the TException of TrackCancelHelper.VerifyCancellation.
 */
using System;

namespace SoldeVik.Common
{
    public class UserCancelException : Exception
    {
        public UserCancelException()
        {
        }
    }
}
