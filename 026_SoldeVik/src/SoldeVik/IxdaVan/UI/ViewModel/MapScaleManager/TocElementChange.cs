/*
 * Wraps one TocElement as a map scale manager change and describes it as text: a header naming the
 * element, then each of its own changes on a separate line.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace SoldeVik.IxdaVan.UI.ViewModel.MapScaleManager
{
    public sealed class TocElementChange : IMapScaleManagerChange
    {
        readonly TocElement _tocElement;

        public TocElementChange(TocElement tocElement)
        {
            // Rejecting null here lets ToString dereference TocElement without checks.
            if (tocElement == null)
                throw new ArgumentNullException("tocElement");

            _tocElement = tocElement;
        }

        public TocElement TocElement
        {
            get
            {
                return _tocElement;
            }
        }

        public override string ToString()
        {
            var newLine = Environment.NewLine;
            // With no changes, details is empty and the text ends after the header's line break.
            var details = String.Join(newLine, TocElement.Changes.Select(c => c.ToString()));
            return "TOC Element '" + TocElement.DisplayName + "' will change as follows:" + Environment.NewLine + details;
        }
    }
}
