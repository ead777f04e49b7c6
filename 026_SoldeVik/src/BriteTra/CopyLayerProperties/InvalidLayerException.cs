/*
 * Exception type carrying only an optional message and no extra state; it is marked serializable.
 */
using System;
using ESRI.ArcGIS.Geodatabase;

namespace BriteTra.CopyLayerProperties
{
    [Serializable]
    public class InvalidLayerException : Exception
    {
        public InvalidLayerException()
        {

        }

        public InvalidLayerException(string message)
            : base(message)
        {
        }

    }
}
