/*
 * A page view model that wraps one aggregation control. The control is built in the constructor
 * from the page's primary parameter, and the cast there throws unless that parameter is an
 * XtParameterizedFieldsParameter of AggregationType. Complete requires both the base page and the
 * control to be complete. VisibleAggregation forwards reads and writes to the control, and Dispose
 * releases the control before the base cleanup runs.
 */
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
   public sealed class XtAggregationPageVM : XtBaseParamPageVM
   {
      public XtAggregationPageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName)
         : base(tool, toolVM, primaryParamName)
      {
         AggregationControlVM = new XtAggregationControlVM(tool, toolVM, (XtParameterizedFieldsParameter<AggregationType>)PrimaryParam);
      }

      public XtAggregationControlVM AggregationControlVM { get; private set; }

      protected override UserControl ConstructView()
      {
         return new XtAggregationPage { DataContext = this };
      }

      protected override void Dispose(bool disposing)
      {
         // Don't deal with items multiple times.
         if (!IsDisposed && disposing)
         {
            // Dispose children
            if (AggregationControlVM != null)
            {
               AggregationControlVM.Dispose();
            }
         }

         base.Dispose(disposing);
      }

      #region Properties

      public override bool Complete
      {
         get { return base.Complete && AggregationControlVM.Complete; }
      }

      public VisibleAggregationType VisibleAggregation
      {
         get { return AggregationControlVM.VisibleAggregation; }
         // The page keeps no state of its own and raises no change notification here; the value
         // lives only in the control.
         set { AggregationControlVM.VisibleAggregation = value; }
      }

      #endregion
   }
}
