/*
 * Exposes dragged data as string-keyed values plus an untyped Tag.
 */
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.UI.Common.DragAndDrop
{
    public interface IDraggedData
    {
        IDictionary<string, object> Values { get; }
        object Tag { get; }
    }
}
