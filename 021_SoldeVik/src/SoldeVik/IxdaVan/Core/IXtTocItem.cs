/*
 * A named table-of-contents node that may contain sub-items, reporting validity, data source path
 * and whether it has object ids.
 */
using System;
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtTocItem
    {
        String Name { get; set; }

        Boolean Valid { get; }

        Boolean HasSubItems { get; }

        IEnumerable<IXtTocItem> SubItems { get; }

        String DataSourcePath { get; }

        Boolean HasOID { get; }
    }
}
