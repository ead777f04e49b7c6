/*
 * Configures and opens an ArcGIS progress dialog. The properties hold the settings, and the
 * constructor gives them defaults. ShowDialog creates the dialog through the factory, applies the
 * settings, shows it and returns it as IProgressDialog2. If no cancel tracker was set, ShowDialog
 * creates one and stores it in TrackCancel, so callers can read it afterwards to check for
 * cancellation.
 */
using System;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;

namespace SoldeVik.Common.UI
{
    public sealed class ProgressDialogCreator
    {
        public ITrackCancel TrackCancel
        {
            get { return _trackCancel; }
            set { _trackCancel = value; }
        }

        public IntPtr HWnd
        {
            get { return _hWnd; }
            set { _hWnd = value; }
        }

        public esriProgressAnimationTypes Animation
        {
            get { return _animationType; }
            set { _animationType = value; }
        }

        public bool CancelEnabled
        {
            get { return _cancelEnabled; }
            set { _cancelEnabled = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public bool ShowStepProgressor
        {
            get { return _showStepProgressor; }
            set { _showStepProgressor = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// Defaults are a zero window handle, the globe animation, cancel enabled, the step
        /// progressor shown, and an empty title and description.
        /// </summary>
        public ProgressDialogCreator()
        {
            _hWnd = IntPtr.Zero;
            _animationType = esriProgressAnimationTypes.esriProgressGlobe;
            _cancelEnabled = true;
            _description = string.Empty;
            _showStepProgressor = true;
            _title = string.Empty;
        }

        public IProgressDialog2 ShowDialog()
        {
            ProgressDialogFactoryClass progressDialogFactory = new ProgressDialogFactoryClass();
            ITrackCancel trackCancel = TrackCancel;
            // A null tracker is replaced here by a new CancelTrackerClass, because the factory
            // needs one.
            if (trackCancel == null)
            {
                trackCancel = new CancelTrackerClass();
            }
            // The factory takes the window handle as a 32-bit integer, and ToInt32 throws
            // OverflowException if the handle does not fit.
            object any = progressDialogFactory.Create(trackCancel, HWnd.ToInt32());
            // The returned object is used both as a step progressor and as the dialog itself.
            if (ShowStepProgressor)
            {
                ((IStepProgressor)any).Show();
            }
            else
            {
                ((IStepProgressor)any).Hide();
            }
            IProgressDialog2 progressDialog2 = (IProgressDialog2)any;
            // A value outside the enum, such as (esriProgressAnimationTypes)99, falls back to the
            // spiral animation.
            progressDialog2.Animation = !Enum.IsDefined(typeof(esriProgressAnimationTypes), Animation) ? esriProgressAnimationTypes.esriProgressSpiral : Animation;
            progressDialog2.CancelEnabled = CancelEnabled;
            IProgressDialog2 description = progressDialog2;
            string description1 = Description;
            // A null description or title is passed as an empty string.
            if (description1 == null)
            {
                description1 = string.Empty;
            }
            description.Description = description1;
            IProgressDialog2 title = progressDialog2;
            string title1 = Title;
            if (title1 == null)
            {
                title1 = string.Empty;
            }
            title.Title = title1;
            progressDialog2.ShowDialog();
            // The tracker is stored only when none was set, so a later call reuses it.
            if (TrackCancel == null)
            {
                TrackCancel = trackCancel;
            }
            return progressDialog2;
        }
        private ITrackCancel _trackCancel;
        private IntPtr _hWnd;
        private esriProgressAnimationTypes _animationType;
        private bool _cancelEnabled;
        private string _description;
        private bool _showStepProgressor;
        private string _title;
    }
}
