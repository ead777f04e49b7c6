/*
 * Releases the attribute grid's timers, cached bitmap, presenter and designer components when the
 * control is disposed, then hands off to the base control.
 */
using System.Windows;
using System.Windows.Forms;
using System.Drawing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.AttributeInfo;
using SoldeVik.AttributeInfo.Independent.Interfaces;

namespace SoldeVik.AttributeInfo.Independent
{
    internal partial class AttributeGrid : UserControl
    {
        IAttributesPresenter _idxAttributesPresenter;
        Timer _trTimerAttGrid;
        Timer trTimer;
        Bitmap img;
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            // Owned objects are released only on an explicit dispose, and each field is
            // null-checked because any of them may never have been created.
            if (disposing)
            {
                if (_trTimerAttGrid != null)
                    _trTimerAttGrid.Dispose();
                if (trTimer != null)
                {
                    // Stopping first keeps the timer from raising more ticks during teardown.
                    trTimer.Stop();
                    trTimer.Dispose();
                }
                if (img != null)
                    img.Dispose();
                if (_idxAttributesPresenter != null)
                    _idxAttributesPresenter.Dispose();
                if (components != null)
                    components.Dispose();
            }
            // Runs last, after the fields are released, so the base UserControl finishes its own
            // cleanup.
            base.Dispose(disposing);
        }
    }
}
