using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.View
{
	/// <summary>
	/// Adorner that is used for implementing the adorned element as the thumb control for the implementing bound thumb object.
	/// </summary>
	public sealed class BoundThumbAdorner
		: Adorner
	{
		#region Private Fields

		private readonly Brush _adornerBrush;
		private readonly Geometry _backgroundBorderGeometry;
		private readonly Geometry _thumbBorderGeometry;

		#endregion //Private Fields

		#region Public Constructors

		/// <summary>
		/// Initializes a new BoundThumbAdorner.
		/// </summary>
		public BoundThumbAdorner(UIElement adornedElement)
			: base(adornedElement)
		{
			double width;
			double height;
			Point center;

			// Define the appearance of the adorners.
			// Outer borders.
			IsHitTestVisible = false;
			// Turned off so the thin ring edges stay smooth instead of snapping to whole pixels.
			SnapsToDevicePixels = false;
			UseLayoutRounding = false;

			_adornerBrush = ColorSchemeResources.GetBrush(XtUIManager.CurrentColorScheme, ColorSchemeBrush.XtWindowBackgroundBrush);

			// The size is read once here, so the ring does not follow later resizes; the adorned
			// element must already be measured.
			var element = ((FrameworkElement)AdornedElement);

			width = element.ActualWidth;
			height = element.ActualHeight;
			center = new Point(width / 2, height / 2);
			// Outer ring 3 units wide lying 2 to 5 units outside the thumb edge; for a 10 by 10
			// thumb the radii run from 7 down to 5.
			_thumbBorderGeometry = new CombinedGeometry(GeometryCombineMode.Exclude
				, new EllipseGeometry(center, (width / 2) + 3 + 2, (height / 2) + 3 + 2)
				, new EllipseGeometry(center, (width / 2) + 2, (height / 2) + 2)
				);

			// Inner ring 2 units wide filling the gap between the thumb edge and the outer ring,
			// drawn in the window background colour.
			_backgroundBorderGeometry = new CombinedGeometry(GeometryCombineMode.Exclude
				, new EllipseGeometry(center, (width / 2) + 2, (height / 2) + 2)
				, new EllipseGeometry(center, (width / 2), (height / 2))
				);

			// The fade-in from 0 to 1 opacity over 200 ms starts on Loaded so the ring appears
			// gradually once attached.
			this.Loaded += (a, b) =>
			{
				var animateOpacity = new DoubleAnimation
				{
					From = 0,
					To = 1,
					Duration = new Duration(System.TimeSpan.FromMilliseconds(200)),
				};

				var sb = new Storyboard { Children = { animateOpacity } };

				Storyboard.SetTarget(sb, this);
				Storyboard.SetTargetProperty(animateOpacity, new PropertyPath(UIElement.OpacityProperty));

				sb.Begin(this);
			};
		}

		#endregion //Public Constructors

		#region Protected Methods

		/// <summary>
		/// Called when the Adorner is rendered.
		/// </summary>
		/// <param name="drawingContext">The drawing instructions for the Adorner.</param>
		protected override void OnRender(DrawingContext drawingContext)
		{
			// Requires the adorned element to be a Control, since its Foreground colours the outer
			// ring.
			drawingContext.DrawGeometry(((System.Windows.Controls.Control)AdornedElement).Foreground, null, _thumbBorderGeometry);
			drawingContext.DrawGeometry(_adornerBrush, null, _backgroundBorderGeometry);
			base.OnRender(drawingContext);
		}

		#endregion //Protected Methods
	}
}
