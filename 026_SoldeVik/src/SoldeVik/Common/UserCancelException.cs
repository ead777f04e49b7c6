/*
 * Parameterless exception type deriving from SoldeVikException that adds no members.
 */
namespace SoldeVik.Common
{
    using System;

    [Serializable]
    public class UserCancelException : Utils.Exceptions.SoldeVikException
    {
        public UserCancelException()
        {

        }
    }
}
