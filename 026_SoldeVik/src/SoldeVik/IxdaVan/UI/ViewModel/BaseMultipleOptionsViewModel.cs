/*
 * Abstract base for view models that offer an array of commands plus an information header and
 * text, which derived classes must supply.
 */
using System;
using SoldeVik.IxdaVan.UI.ViewModel.Utils;
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public abstract class BaseMultipleOptionsViewModel : XtBaseVM, IDisposable
    {
        public CommandViewModel[] Commands { get; protected set; }

        /// <summary>
        /// Returns null unless a derived class overrides it with a help id.
        /// </summary>
        public virtual int? HelpId
        {
            get { return null; }
        }

        public abstract string InformationHeader { get; }

        public abstract string InformationText { get; }

        /// <summary>
        /// Releases nothing itself; it only tells the garbage collector to skip finalization for
        /// this instance.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

    }
}
