/*
 * Wraps a FuncTableEntry as a read-only view model for the expression editor. The constructor
 * rejects a null entry with ArgumentNullException, then copies each value into a get-only
 * property, so later reads never go back to the entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.UI.ViewModel.ExpressionEditor
{
    [DebuggerDisplay("{FunctionType} {Name} with {ArgumentCount} argument(s) returns {ReturnType}")]
    public class FunctionVM : XtBaseVM
    {
        public FunctionVM(FuncTableEntry functionEntry)
        {
            if (functionEntry == null)
            {
                throw new ArgumentNullException("functionEntry");
            }

            Name = functionEntry.Name;
            Description = functionEntry.Description;
            DescriptionFormat = functionEntry.DescriptionFormat;
            ArgumentCount = functionEntry.ArgumentCount;
            ReturnType = functionEntry.ReturnType;
            FunctionType = functionEntry.FunctionType;
            // ToArray takes a snapshot, so this collection does not follow later changes to the
            // entry's argument names.
            ArgumentNames = new System.Collections.ObjectModel.ReadOnlyCollection<string>(functionEntry.ArgumentNames.ToArray());
        }

        public string Name { get; }

        public string Description { get; }

        public string DescriptionFormat { get; }

        public int ArgumentCount { get; }

        public ExpressionDataType ReturnType { get; }

        public FunctionType FunctionType { get; }

        public System.Collections.Generic.IReadOnlyList<string> ArgumentNames { get; }
    }
}
