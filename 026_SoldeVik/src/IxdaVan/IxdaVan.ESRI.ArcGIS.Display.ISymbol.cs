/*
 * Converts any CIM symbol to an ArcObjects ISymbol by switching on its concrete type and calling
 * the point, line, polygon or text converter. Unknown types, a null symbol and converters that
 * throw all yield null, and thrown errors are logged.
 */
using System;
using ESRI.ArcGIS.Display;
using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
    internal static class SymbolExtensions
    {
        internal static ISymbol ToSymbol(this CIMSymbol symbol)
        {
            ISymbol retSymbol = null;
            try
            {
                switch (symbol)
                {
                    case CIMPointSymbol pointSymbol:
                        retSymbol = (ISymbol)MarkerConverter.ConvertPointSymbol(pointSymbol);
                        break;
                    case CIMLineSymbol lineSymbol:
                        retSymbol = (ISymbol)CimSymbolExtensions.ConvertLineSymbol(lineSymbol);
                        break;
                    case CIMPolygonSymbol polySymbol:
                        retSymbol = (ISymbol)polySymbol.ToFillSymbol();
                        break;
                    case CIMTextSymbol textSymbol:
                        retSymbol = TextSymbolExtensions.ToTextSymbol(textSymbol);
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, StringLookup.Decrypt("", 61503));
            }
            return retSymbol;
        }

        /// <summary>
        /// A null reference returns null. A reference whose Symbol is null also yields null,
        /// because null matches none of the type patterns in ToSymbol's switch.
        /// </summary>
        internal static ISymbol ToSymbolFromReference(this CIMSymbolReference symbolReference)
        {
            if (symbolReference == null)
                return null;

            return symbolReference.Symbol.ToSymbol();
        }
    }
}
