/*
 * Holds a promotion carousel's cards and tracks the current and previous card by index. Setting
 * SelectedIndex first records the old index, then swaps the cards, raises change notifications and
 * restarts a DispatcherTimer, so every move resets the slide countdown. The timer tick, MovePrev
 * and MoveNext all change the index through that setter, and the can-move checks keep it within 0
 * to Items.Length - 1. LoadLocalization has to run before any index change, because the setter
 * reads Items. The link and action commands stop the slideshow before they open a URL or raise
 * ActionRaised.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Input;
using System;
using System.Windows.Threading;

namespace IxdaVan
{
	internal sealed class CardCarouselViewModel : Promotion.BaseViewModel
	{
		public Promotion.Card SelectedCard
		{
			get;
			private set;
		}

		int selectedIndex;
		public int SelectedIndex
		{
			get
			{
				return selectedIndex;
			}
			set
			{
				// PrevSelectedIndex is assigned before selectedIndex changes, because its setter
				// reads selectedIndex to capture the card being left.
				PrevSelectedIndex = selectedIndex;
				selectedIndex = value;
				// A value outside 0 to Items.Length - 1 throws here, after the previous index has
				// already been overwritten.
				SelectedCard = Items[selectedIndex];
				OnPropertyChanged(StringLookup.Decrypt("", 57707));
				OnPropertyChanged(StringLookup.Decrypt("", 60033));
				OnPropertyChanged(StringLookup.Decrypt("", 58574));
				RestartSlideshow();
			}
		}

		public Promotion.Card PrevSelectedCard
		{
			get;
			private set;
		}

		int prevSelectedIndex;
		public int PrevSelectedIndex
		{
			get
			{
				return prevSelectedIndex;
			}
			set
			{
				prevSelectedIndex = value;
				// This reads selectedIndex rather than value, so when the SelectedIndex setter
				// calls it, it stores the outgoing card.
				PrevSelectedCard = Items[selectedIndex];
				OnPropertyChanged(StringLookup.Decrypt("", 57486));
				OnPropertyChanged(StringLookup.Decrypt("", 60276));
			}
		}

		ICommand movePrevCommand;
		public ICommand MovePrevCommand
		{
			get
			{
				return movePrevCommand ?? (movePrevCommand = new RelayCommand2(MovePrev, CanMovePrev));
			}
		}

		ICommand moveNextCommand;
		public ICommand MoveNextCommand
		{
			get
			{
				return moveNextCommand ?? (moveNextCommand = new RelayCommand2(MoveNext, CanMoveNext));
			}
		}

		public Promotion.Card[] Items
		{
			get;
			private set;
		}

		public IEnumerable<Promotion.BaseLink> CurrentLinks
		{
			get
			{
				return SelectedCard.Links;
			}
		}

		public void LoadLocalization(Promotion.Localization localization)
		{
			// Cards needs at least one entry, since Items[0] is read below; the index stays
			// unchanged and the timer is not restarted here.
			Items = localization.Cards;
			SlideInterval = localization.SlideInterval;
			BackButtonCaption = localization.BackButtonCaption;
			NextButtonCaption = localization.NextButtonCaption;
			CloseButtonCaption = localization.CloseButtonCaption;
			OnPropertyChanged(StringLookup.Decrypt("", 58745));
			SelectedCard = Items[0];
		}

		public string BackButtonCaption
		{
			get;
			private set;
		}

		public string NextButtonCaption
		{
			get;
			private set;
		}

		public string CloseButtonCaption
		{
			get;
			private set;
		}

		public int SlideInterval
		{
			get;
			set;
		}

		DispatcherTimer slideTimer = new System.Windows.Threading.DispatcherTimer();
		internal void StartSlideshow()
		{
			slideTimer.Tick += OnSlideTimerTick;
			if (SlideInterval > 0)
			{
				// SlideInterval is in milliseconds, so 5000 gives a five-second slide; zero or a
				// negative value leaves the timer stopped and turns off automatic sliding.
				slideTimer.Interval = new TimeSpan(0, 0, 0, 0, SlideInterval);
				slideTimer.Start();
			}
		}

		internal void StopSlideshow()
		{
			slideTimer.Stop();
		}

		void RestartSlideshow()
		{
			slideTimer.Stop();
			if (SlideInterval > 0)
			{
				slideTimer.Start();
			}
		}

		private void OnSlideTimerTick(object sender, EventArgs e)
		{
			// The timer stops before advancing and only the SelectedIndex setter starts it again,
			// so on the last card (index 2 of 3 items) it stays stopped and the slideshow ends.
			slideTimer.Stop();
			if (SelectedIndex < Items.Length - 1)
			{
				var index = SelectedIndex;
				SelectedIndex = index + 1;
			}
			OnPropertyChanged("");
			((RelayCommand2)MovePrevCommand).ghd();
			((RelayCommand2)MoveNextCommand).ghd();
		}

		void MovePrev(object parameter)
		{
			try
			{
				if (SelectedIndex > 0)
				{
					var index = SelectedIndex;
					SelectedIndex = index - 1;
				}
			}
			catch
			{
			}
		}

		bool CanMovePrev(object parameter)
		{
			return SelectedIndex > 0;
		}

		void MoveNext(object parameter)
		{
			try
			{
				if (SelectedIndex < Items.Length - 1)
				{
					var index = SelectedIndex;
					SelectedIndex = index + 1;
				}
			}
			catch
			{
			}
		}

		bool CanMoveNext(object parameter)
		{
			return SelectedIndex < Items.Length - 1;
		}

		ICommand goToUrlCommand;
		public ICommand GoToUrlCommand
		{
			get
			{
				return goToUrlCommand ?? (goToUrlCommand = new RelayCommand2(GoToUrl, x => x is string));
			}
		}

		void GoToUrl(object parameter)
		{
			string url = parameter as string;
			if (!string.IsNullOrWhiteSpace(url))
			{
				StopSlideshow();
				Uri uri;
				if (Uri.TryCreate(url, UriKind.Absolute, out uri)
					&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeMailto))
				{
					Process.Start(url);
				}
			}
		}

		ICommand raiseActionCommand;
		public ICommand RaiseActionCommand
		{
			get
			{
				// No can-execute predicate is given, and a parameter that is not a string reaches
				// ActionEventArgs as null.
				return raiseActionCommand ?? (raiseActionCommand = new RelayCommand2(RaiseAction, null));
			}
		}

		public event System.EventHandler<Promotion.ActionEventArgs> ActionRaised;

		void RaiseAction(object parameter)
		{
			StopSlideshow();
			if ((ActionRaised != null))
			{
				ActionRaised(this, new Promotion.ActionEventArgs(parameter as string));
			}
		}
	}
}
