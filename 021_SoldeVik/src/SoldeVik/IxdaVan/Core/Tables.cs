/*
 * Declares single-table and multi-table parameter interfaces; the multi-table one adds, removes
 * and reads fields by position.
 */
using System;
using System.Collections.Generic;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtTableParameter : IXtAttributeTableParameter, IXtLayerParameter
    {
        /// <summary>
        /// The new modifier hides any same-named member inherited from the two base interfaces, so
        /// which property a call uses depends on the static type of the reference.
        /// </summary>
        new IXtStandaloneTable StandaloneTable { get; set; }

        new IXtTable Table { get; set; }
    }

    public interface IXtTablesParameter
    {
        IEnumerable<IXtTable> Tables { get; set; }

        bool AddTable(IXtTable table, Int32 index = -1);

        void RemoveTable(Int32 i);

        IXtFields GetFields(Int32 i);
    }

}
