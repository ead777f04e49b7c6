using System;

namespace SoldeVik.Utils.Exceptions
{
    /// <summary>
    /// Thrown when a dataset's spatial reference precision does not match the precision of the database it is
    /// created in; the commands show its message to the user.
    /// </summary>
    [Serializable]
    public class InvalidSpatialReferencePrecisionException : Exception
    {
        public InvalidSpatialReferencePrecisionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public static InvalidSpatialReferencePrecisionException CreateLowPrecisionDatasetInHighPrecisionDbException(Exception innerException)
        {
            return new InvalidSpatialReferencePrecisionException(
                "A dataset with a low precision spatial reference cannot be created in a high precision database.", innerException);
        }

        public static InvalidSpatialReferencePrecisionException CreateHighPrecisionDatasetInLowPrecisionDbException(Exception innerException)
        {
            return new InvalidSpatialReferencePrecisionException(
                "A dataset with a high precision spatial reference cannot be created in a low precision database.", innerException);
        }
    }
}
