/*
 * Adds an extension that exposes an IGpEnumList as a lazily read sequence of strings. Enumeration
 * resets the list, then calls Next until it returns null or empty or throws; a COMException whose
 * ErrorCode is 1, or any non-COM exception, ends the sequence quietly, while other COM errors
 * propagate.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
    /// <summary>
    /// A helper class for the SoldeVik Geoprocessing Extensions.
    /// </summary>
    public static class XTGPExtensions
    {
        /// <summary>
        /// Converts an IGpEnumList to an IEnumerable(Of String).
        /// </summary>
        /// <param name="list"></param>
        public static IEnumerable<string> AsEnumerable(this IGpEnumList list)
        {
            // Because this method is an iterator, the null check runs on the first MoveNext, not
            // when AsEnumerable is called.
            if (list == null)
                throw new ArgumentNullException("list");

            list.Reset();
            while (true)
            {
                string item;
                try
                {
                    item = list.Next();
                }
                catch (COMException ex)
                {
                    if (ex.ErrorCode != 1)
                        throw;
                    yield break;
                }
                catch (Exception)
                {
                    yield break;
                }

                // A null or empty item ends the sequence, so an empty string inside the list also
                // stops enumeration.
                if (string.IsNullOrEmpty(item))
                {
                    break;
                }
                yield return item;
            }
        }
    }
}
