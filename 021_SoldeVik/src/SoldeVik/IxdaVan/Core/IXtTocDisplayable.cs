/*
 * Lets an object decide, for each table-of-contents item, whether that item can be displayed or
 * selected.
 */
using System;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtTOCDisplayable
    {
        Boolean CanBeDisplayed(IXtTocItem item);

        Boolean CanBeSelected(IXtTocItem item);
    }
}
