/*
 * Exposes a report Font to WPF bindings, writing each edited value straight into the model and
 * raising change notifications. The family list and size choices are built once in the
 * constructor. Alignment changes arrive through a command rather than a property setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.FeatureReport.Template;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.ViewModel.FeatureReport
{
	public class FontViewModel : XtBaseVM<Font>
	{
		private readonly ICollection<FontFamily> _fonts;
		private FontFamily _fontFamily;
		private readonly ICollection<int> _sizes;
		private ICommand _setAlignmentCommand;

		public FontViewModel(Font font)
		{
			Model = font;
			_fonts = Fonts.SystemFontFamilies.OrderBy(x => x.Source).ToList();
			// Null when no installed family's Source equals Model.FontName, so the picker starts
			// with no selection.
			_fontFamily = Fonts.SystemFontFamilies.FirstOrDefault(x => x.Source == Model.FontName);
			_sizes = new[] { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };
		}

		#region Properties

		public string Name { get { return Model.Name; } }
		public ICollection<FontFamily> FontFamilies { get { return _fonts; } }

		public FontFamily FontFamily
		{
			get { return _fontFamily; }
			set
			{
				// When SetProperty reports no change, the model is not written; clearing the
				// family stores a null font name.
				if (!SetProperty(ref _fontFamily, value, () => FontFamily)) return;
				Model.FontName = value != null ? value.Source : null;
				OnPropertyChanged(() => FontFamily);
			}
		}

		public ICollection<int> Sizes { get { return _sizes; } }

		public int Size
		{
			get { return Model.Height; }
			set
			{
				if (Model.Height == value) return;
				Model.Height = value;
				OnPropertyChanged(() => Size);
				// ScaledSize is derived from Height, so it must be notified too or bound views
				// keep the old value.
				OnPropertyChanged(() => ScaledSize);
			}
		}

		/// <summary>
		/// Stored height divided by the view's UI scale; for example, height 12 at scale 2 gives 6.
		/// </summary>
		public double ScaledSize { get { return Model.Height / XtSingleton<XtBehaviorTool>.Instance.View.UIScale; } }

		public bool Bold
		{
			get { return Model.Bold; }
			set
			{
				if (Model.Bold == value) return;
				Model.Bold = value;
				OnPropertyChanged(() => Bold);
			}
		}

		public bool Italic
		{
			get { return Model.Italic; }
			set
			{
				if (Model.Italic == value) return;
				Model.Italic = value;
				OnPropertyChanged(() => Italic);
			}
		}

		public bool Underline
		{
			get { return Model.Underline; }
			set
			{
				if (Model.Underline == value) return;
				Model.Underline = value;
				OnPropertyChanged(() => Underline);
			}
		}

		public Alignment Alignment { get { return Model.Alignment; } }

		public ICommand SetAlignmentCommand
		{
			// Built on first read and then reused. An argument that is not an Alignment makes the
			// cast throw, which is logged and leaves the model unchanged.
			get { return _setAlignmentCommand ?? (_setAlignmentCommand = new RelayCommand(delegate(object arg)
			{
				try
				{
					Model.Alignment = (Alignment)arg;
					OnPropertyChanged(() => Alignment);
				}
				catch (Exception ex) { Logger.Error(ex); }
			})); }
		}

		#endregion Properties
	}
}
