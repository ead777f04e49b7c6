/*
 * Shows a promotion window as a modal dialog bound to one view model, which the launcher creates
 * once and reuses on every call. Subscriptions to ActionRaised go straight to that view model, so
 * handlers stay attached across repeated showings. The public overloads all route into the private
 * one, and the shorter ones default to the calling thread's dispatcher.
 */
using System;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Promotion;

namespace IxdaVan
{
   internal sealed class PromotionLauncher
   {
      readonly CardCarouselViewModel viewModel;
      /// <summary>
      /// Handlers are added to and removed from the view model's own event under a lock, rather
      /// than stored here.
      /// </summary>
      public event EventHandler<ActionEventArgs> ActionRaised
      {
         add
         {
            lock (this)
            {
               viewModel.ActionRaised += value;
            }
         }
         remove
         {
            lock (this)
            {
               viewModel.ActionRaised -= value;
            }
         }
      }

      public PromotionLauncher()
      {
         viewModel = new CardCarouselViewModel();
      }

      public void ShowPromotion(Localization localization)
      {
         ShowPromotion(localization, null, Dispatcher.CurrentDispatcher);
      }

      public void ShowPromotion(Localization localization, IntPtr owner)
      {
         ShowPromotion(localization, owner, Dispatcher.CurrentDispatcher);
      }

      /// <summary>
      /// The cast to IntPtr? makes this call bind to the private overload; without it, it would
      /// call itself.
      /// </summary>
      public void ShowPromotion(Localization localization, IntPtr owner, Dispatcher dispatcher)
      {
         ShowPromotion(localization, (IntPtr?)owner, dispatcher);
      }


      private void ShowPromotion(Localization localization, IntPtr? owner = null, Dispatcher dispatcher = null)
      {
         // The same model is reused, so it takes the new localization before a new window binds to
         // it.
         CardCarouselViewModel model = viewModel;
         model.LoadLocalization(localization);
         var window = new PromotionWindow { DataContext = model };
         // A null owner or IntPtr.Zero leaves the window without a native owner.
         if (owner != null && owner != IntPtr.Zero)
         {
            var helper = new System.Windows.Interop.WindowInteropHelper(window);
            helper.Owner = owner.Value;
         }
         // Invoke is synchronous, so the call returns only after the dialog has closed.
         if (dispatcher != null)
            dispatcher.Invoke(new Action(() => window.ShowDialog()));
         else
            window.ShowDialog();

      }
   }
}
