/*
 * A page view model for the level-of-detail setting, using "lod" as its primary parameter and
 * wrapping it in a distance control labelled from resources. Error comes entirely from that
 * control rather than from the base page. The two title properties supply resource strings to the
 * view. ShowSliderLabels defaults to true and raises changing and changed notifications around
 * each real change.
 */
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
   public sealed class XtConvexHullLodPageVM : XtBaseParamPageVM
   {
      private bool _showSliderLabels = true;

      public XtConvexHullLodPageVM(IXtTool tool, XtBaseToolVM toolVM)
         : base(tool, toolVM, "lod")
      {
         // LodParam is read here, so the "lod" entry must already exist in the tool view model's
         // parameters when the page is built.
         LodVM = new XtDistanceControlVM(tool, toolVM, LodParam) { Label = Properties.Resources.XtConvexHullLodPage_Level };
      }

      public override string Error
      {
         get { return LodVM.Error; }
      }

      protected override UserControl ConstructView()
      {
         return new XtConvexHullLodPage { DataContext = this };
      }

      protected override void Dispose(bool disposing)
      {
         // Don't deal with items multiple times.
         if (!IsDisposed && disposing)
         {
            // Dispose children
            if (LodVM != null)
            {
               LodVM.Dispose();
            }
         }

         base.Dispose(disposing);
      }

      #region Properties

      public XtDistanceControlVM LodVM { get; private set; }

      public string ConvexHullTitle
      {
         get { return Properties.Resources.XtConvexHullLodPage_ConvexHull; }
      }

      public string DetailedHullTitle
      {
         get { return Properties.Resources.XtConvexHullLodPage_DetailedHull; }
      }

      private IXtNumericParameter LodParam
      {
         // Uses as, so a non-numeric entry gives null.
         get { return _toolVM.Parameters["lod"] as IXtNumericParameter; }
      }

      public bool ShowSliderLabels
      {
         get { return _showSliderLabels; }
         set
         {
            // Setting the same value returns early, so no notifications are raised.
            if (value == _showSliderLabels)
            {
               return;
            }

            // Changing is raised before the field is updated and changed after it, so listeners
            // see the old value first and then the new one.
            OnPropertyChanging("ShowSliderLabels");
            {
               _showSliderLabels = value;
            }
            OnPropertyChanged("ShowSliderLabels");
         }
      }

      #endregion
   }
}
