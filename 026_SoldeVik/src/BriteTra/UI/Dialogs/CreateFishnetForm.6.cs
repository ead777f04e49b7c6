/*
 * Keeps cell count and cell size in step for the fishnet dialog. byr and bys first update the
 * extent bounds byn to byq, then call refresh methods ending with __n42bd1dde214cb91c1c829313,
 * which derives one value from the other and sets an ErrorProvider message beside the control.
 */
namespace BriteTra.UI.Dialogs
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Forms;

	using ObriNo.Licensing.Core;
	using ObriNo.UI.Controls;

	using ESRI.ArcGIS.CatalogUI;
	using ESRI.ArcGIS.Geometry;
	using ESRI.ArcGIS.SystemUI;

	using BriteTra.Executors;
	using BriteTra.Resources;
	using BriteTra.UI.Controls;

	using MessageBox = System.Windows.MessageBox;
	using Size = System.Drawing.Size;

	/// <summary>
	/// Dialog for creating polygon, polyline, or point feature fishnet (grid) or label fishnet with some specific options.
	/// </summary>
	internal partial class CreateFishnetForm
	{
		private partial class fm : fd
		{
			public override void __n42bd1dde214cb91c1c829313()
			{
				if (dmy.dmd)
				{
					double count = dmy.dme;
					// Divides the x width by the count, e.g. 1000 / 4 = 250; a count of zero gives
					// 0 instead of dividing by zero.
					double cellSize = count > 0d ? (byp - byn) / count : 0d;
					dmy.dmh = fd.bvy(cellSize, dmy.bsl.MinValue, dmy.bsl.MaxValue);
					string countError = string.Empty;
					if (!CreateFishnetForm.buj(count, 1d, 10000d))
						countError = string.Format(Resource.CreateFishnetForm_ValueOutOfRange, 1, 10000);
					// Negative padding of one icon width draws the error icon inside the control;
					// an empty message clears it.
					dmy.btl.SetIconPadding(dmy.bsm, -dmy.btl.Icon.Width);
					dmy.btl.SetError(dmy.bsm, countError);
					return;
				}

				double size = dmy.dmh;
				// The count is the number of whole cells that fit the width, e.g. floor(1000 /
				// 300) = 3.
				int cellCount = (int)Math.Floor((byp - byn) / size);
				dmy.dme = (int)fd.bvy(cellCount, 1d, 10000d);
				string sizeError = string.Empty;
				if (bym != null)
				{
					double xMin, xMax, yMin, yMax;
					bym.GetDomain(out xMin, out xMax, out yMin, out yMax);
					if (!CreateFishnetForm.buj(size, xMin, xMax))
						sizeError = string.Format(Resource.CreateFishnetForm_ValueOutOfRange, xMin, xMax);
				}
				dmy.btl.SetIconPadding(dmy.bsl, -dmy.btl.Icon.Width);
				dmy.btl.SetError(dmy.bsl, sizeError);
			}

			void byr(object sender, EventArgs e)
			{
				ISpatialReferenceDialog dialog = new SpatialReferenceDialogClass();
				ISpatialReference spatialReference = dng;
				if (spatialReference == null)
					spatialReference = CreateFishnetForm.duu();
				ISpatialReference edited = dialog.DoModalEdit(spatialReference, true, false, false, false, false, dmy.Handle.ToInt32());
				// A null result leaves the extent and the reference unchanged.
				if (edited == null)
					return;
				IEnvelope extent = dnf;
				// This is assigned before the refresh calls, so the size check uses the new
				// reference's x domain.
				bym = edited;
				extent.Project(edited);
				extent.SnapToSpatialReference();
				// QueryCoords fills XMin, YMin, XMax and YMax in that order, so byn and byp are
				// the x bounds used for the width.
				extent.QueryCoords(out byn, out byo, out byp, out byq);
				bvy();
				__n5caa7590fe6c77b43b244ca8();
				__n31f3e944208936b5ff53cfaf();
				__n42bd1dde214cb91c1c829313();
			}

			void bys(object sender, EventArgs e)
			{
				byn = dmy.brl.Value;
				byo = dmy.brn.Value;
				byp = dmy.brm.Value;
				byq = dmy.brk.Value;
				bvy(byn, byo, byp, byq);
				__n31f3e944208936b5ff53cfaf();
				__n42bd1dde214cb91c1c829313();
			}
		}
	}
}
