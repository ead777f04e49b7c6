/*
 * Code-behind for the carousel window, which drives the CardCarouselViewModel held in DataContext.
 * Loading the window starts the slideshow and takes keyboard focus, and closing it stops the timer
 * and detaches the view model. A data context change on the card image plays slide storyboards,
 * and their direction depends on how the previous index compares to the current one.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Promotion
{
	internal sealed partial class PromotionWindow : Window
	{
		private void PromotionWindow_MouseDown(object sender, MouseButtonEventArgs e)
		{
			Keyboard.Focus(this);
		}

		private void MainWindow_Loaded(object sender, RoutedEventArgs e)
		{
			// A window whose DataContext is not a CardCarouselViewModel never starts the
			// slideshow.
			IxdaVan.CardCarouselViewModel viewModel = DataContext as IxdaVan.CardCarouselViewModel;
			if (viewModel == null)
			{
				return;
			}
			viewModel.StartSlideshow();
			Focus();
			Keyboard.Focus(this);
		}

		private void CloseWindowCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			if (!e.Handled)
			{
				e.Handled = true;
				Keyboard.ClearFocus();
				IxdaVan.CardCarouselViewModel viewModel = DataContext as IxdaVan.CardCarouselViewModel;
				if (viewModel != null)
				{
					// The timer is stopped before the view model is detached, so no tick keeps
					// moving cards after the window closes.
					viewModel.StopSlideshow();
				}
				DataContext = null;
				Close();
			}
		}

		private void CloseWindowCommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Closing is always allowed, and marking the event handled stops it from bubbling
			// further.
			e.CanExecute = true;
			e.Handled = true;
		}

		private void CardImage_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			IxdaVan.CardCarouselViewModel viewModel = DataContext as IxdaVan.CardCarouselViewModel;
			if (viewModel != null)
			{
				// A higher current index, such as a move from 1 to 2, picks the left-to-right pair
				// and a lower one picks the other pair; equal indexes play no animation.
				if (viewModel.PrevSelectedIndex < viewModel.SelectedIndex)
				{
					Storyboard storyboard = Resources["AnimateImagePrevShow"] as Storyboard;
					if (storyboard != null)
					{
						// Each run begins a fresh clone of the resource storyboard on the target
						// element, and a missing resource is skipped.
						storyboard.Clone().Begin(prevImage);
					}
					Storyboard mainStoryboard = Resources["AnimateImageMainFromLeftToRight"] as Storyboard;
					if (mainStoryboard != null)
					{
						mainStoryboard.Clone().Begin(cardImage);
					}
				}
				else if (viewModel.PrevSelectedIndex > viewModel.SelectedIndex)
				{
					Storyboard storyboard = Resources["AnimateImagePrevShowR"] as Storyboard;
					if (storyboard != null)
					{
						storyboard.Clone().Begin(prevImage);
					}
					Storyboard mainStoryboard = Resources["AnimateImageMainFromRightToLeft"] as Storyboard;
					if (mainStoryboard != null)
					{
						mainStoryboard.Clone().Begin(cardImage);
					}
				}
			}
		}
	}
}
