/*
 * Backs the page where the user sets how KML output gets its altitude and whether features are
 * extruded. Each bound property reads a parameter from the tool view model's Parameters
 * collection. On set, it writes the value back, raises change notifications and calls the tool's
 * UpdateParameters. A field picker child exists only when the altitude field parameter is present,
 * and its checked field is copied into that parameter. OnParameterPropertyChanged re-raises
 * notifications for page properties when certain parameters change elsewhere. Error and Complete
 * depend on the selected altitude type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System;

using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.ViewModels;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.Windows;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    #region XtKmlExtrudePageVM

    public sealed class XtKmlExtrudePageVM : XtBaseParamPageVM
    {
        #region Constructors

        /// <summary>
        /// The base gets an empty string and the title comes from resources instead.
        /// FieldsControlVM is created and subscribed only when the altitude field parameter exists,
        /// so Dispose checks it for null.
        /// </summary>
        public XtKmlExtrudePageVM(IXtTool tool, XtBaseToolVM toolVM) :
            base(tool, toolVM, "")
        {
            _title = UI.Properties.Resources.XtKmlExtrudePage_Title;

            if (AltitudeFieldParameter != null)
            {
                // All four filter buttons are hidden, so the child offers plain field selection
                // only.
                FieldsControlVM = new XtFieldsControlVM(tool, toolVM, false, AltitudeFieldParameter, false)
                    { ShowDateFilterButton = false, ShowOtherFilterButton = false, ShowNumericFilterButton = false, ShowTextFilterButton = false };

                FieldsControlVM.SelectionChanged += OnFieldsControlVMSelectionChanged;
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Only the first checked field is kept. If fields A and B are checked in that order, A is
        /// stored. With nothing checked, FirstOrDefault yields null and the selection is cleared.
        /// </summary>
        private void OnFieldsControlVMSelectionChanged(object sender, EventArgs e)
        {
            AltitudeFieldParameter.SelectedField = FieldsControlVM.CheckedFields.Select(f => f.Model).FirstOrDefault();
        }

        #endregion
        #region Nested Parameters

        /// <summary>
        /// Like the other accessors here, this one looks the entry up and casts it on every call
        /// rather than caching it.
        /// </summary>
        public XtEnumValueParameter<KmlAltitudeType> AltitudeParameter => (XtEnumValueParameter<KmlAltitudeType>) _toolVM.Parameters[global::IxdaVan.StringLookup.Decrypt("", 61951)];
        public XtEnumValueParameter<KmlAltitudeModeType> AltitudeModeParameter => (XtEnumValueParameter<KmlAltitudeModeType>) _toolVM.Parameters[global::IxdaVan.StringLookup.Decrypt("", 62631)];
        public XtFieldParameter AltitudeFieldParameter => (XtFieldParameter) _toolVM.Parameters[global::IxdaVan.StringLookup.Decrypt("", 62589)];
        public XtDoubleValueParameter AltitudeValueParameter => (XtDoubleValueParameter) _toolVM.Parameters[global::IxdaVan.StringLookup.Decrypt("", 58800)];
        public XtEnumValueParameter<KmlAltitudeUnitsType> AltitudeUnitParameter => (XtEnumValueParameter<KmlAltitudeUnitsType>) _toolVM.Parameters[global::IxdaVan.StringLookup.Decrypt("", 61858)];
        public XtEnumValueParameter<KmlExtrudeType> ExtrudeParameter => (XtEnumValueParameter<KmlExtrudeType>) _toolVM.Parameters[global::IxdaVan.StringLookup.Decrypt("", 60363)];

        #endregion
        #region Overrides of XtBaseParamPageVM

        protected override UserControl ConstructView()
        {
            return new XtKmlExtrudePage() { DataContext = this };
        }

        /// <summary>
        /// The base handling runs first. The extra notifications then refresh page-level bindings
        /// when a parameter changes through some path other than this page's setters. The key
        /// shared with AltitudeParameter raises a single-name notification plus a two-name one. A
        /// second key raises only the two-name notification.
        /// </summary>
        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, paramPropertyName);

            // we need to update some state properties so that Enums value displayed on the UI will be updated
            if (parameter.Name == global::IxdaVan.StringLookup.Decrypt("", 61951))
            {
                OnPropertyChanged(global::IxdaVan.StringLookup.Decrypt("", 58169));
                OnPropertyChanged(global::IxdaVan.StringLookup.Decrypt("", 59555), global::IxdaVan.StringLookup.Decrypt("", 58586));
            }

            if (parameter.Name == global::IxdaVan.StringLookup.Decrypt("", 58925))
                OnPropertyChanged(global::IxdaVan.StringLookup.Decrypt("", 59555), global::IxdaVan.StringLookup.Decrypt("", 58586));
        }

        /// <summary>
        /// The handler is detached before the child is disposed, so the child keeps no reference
        /// back to this page.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.IsDisposed && disposing)
            {
                if (FieldsControlVM != null)
                {
                    FieldsControlVM.SelectionChanged -= OnFieldsControlVMSelectionChanged;
                    FieldsControlVM.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Only ZCoordinate passes the field picker's error through. Every other altitude type
        /// reports no error.
        /// </summary>
        public override string Error
        {
            get
            {
                switch(Altitude)
                {
                    case KmlAltitudeType.ClampToGround:
                    case KmlAltitudeType.AbsoluteHeight:
                        return string.Empty;
                    case KmlAltitudeType.ZCoordinate:
                        return FieldsControlVM.Error;
                    default:
                        return string.Empty;
                }
                
            }
        }

        public override bool Complete
        {
            get
            {
                switch (Altitude)
                {
                    case KmlAltitudeType.ClampToGround:
                        return true;
                    case KmlAltitudeType.ZCoordinate:
                        // ZCoordinate is complete only when the picker reports no error and a
                        // field has been selected.
                        return string.IsNullOrWhiteSpace(Error) && !AltitudeFieldParameter.IsEmpty;
                    case KmlAltitudeType.AbsoluteHeight:
                        // AbsoluteHeight only needs some value to be present. A value of 0.0 is
                        // not null, so it counts as complete.
                        double? val = ExtrudeValue;
                        return val != null;
                    default:
                        return base.Complete;
                }
            }
        }

        public XtFieldsControlVM FieldsControlVM { get; private set; }

        #endregion

        #region UI bound properties
        /// <summary>
        /// The value is nullable, so a cleared input is stored as null and leaves the
        /// AbsoluteHeight case incomplete. In this setter the tool update runs before Changed is
        /// raised.
        /// </summary>
        public double? ExtrudeValue
        {
            get { return AltitudeValueParameter.Value; }
            set
            {
                OnPropertyChanging(global::IxdaVan.StringLookup.Decrypt("", 62378));
                AltitudeValueParameter.Value = value;
                _tool.UpdateParameters(_toolVM.Parameters);
                OnPropertyChanged(global::IxdaVan.StringLookup.Decrypt("", 62378));
            }
        }

        /// <summary>
        /// Both flags follow the values the altitude parameter currently offers, so the view can
        /// hide options the tool does not allow.
        /// </summary>
        public bool IsFieldOptionAvailable => AltitudeParameter.Values.Contains(KmlAltitudeType.ZCoordinate);
        public bool IsZCoordinateOptionAvailable => AltitudeParameter.Values.Contains(KmlAltitudeType.ZCoordinateGeometry);

        public KmlAltitudeModeType AltitudeMode
        {
            get
            {
                return AltitudeModeParameter.Value;
            }
            set
            {
                OnPropertyChanging(global::IxdaVan.StringLookup.Decrypt("", 58424));
                AltitudeModeParameter.Value = value;
                OnPropertyChanged(global::IxdaVan.StringLookup.Decrypt("", 58424));
                _tool.UpdateParameters(_toolVM.Parameters);
            }
        }

        /// <summary>
        /// Only this setter, among the page's own properties, also raises the tool's error
        /// notification, because Error and Complete switch on this value.
        /// </summary>
        public KmlAltitudeType Altitude
        {
            get
            {
                return AltitudeParameter.Value;                
            }
            set
            {
                OnPropertyChanging(global::IxdaVan.StringLookup.Decrypt("", 58169));
                AltitudeParameter.Value = value;

                OnPropertyChanged(global::IxdaVan.StringLookup.Decrypt("", 58169));

                _tool.UpdateParameters(_toolVM.Parameters);
                
                _toolVM.OnErrorPropertyChange();
            }
        }

        public KmlAltitudeUnitsType AltitudeUnit
        {
            get
            {
                return AltitudeUnitParameter.Value;
            
            }
            set
            {
                OnPropertyChanging(global::IxdaVan.StringLookup.Decrypt("", 61202));
                AltitudeUnitParameter.Value = value;

                OnPropertyChanged(global::IxdaVan.StringLookup.Decrypt("", 61202));

                _tool.UpdateParameters(_toolVM.Parameters);
            }
        }

        /// <summary>
        /// The enum is mapped to a bool. Only Yes reads as true, so any other stored value reads
        /// false, and writing false stores No.
        /// </summary>
        public bool Extrude
        {
            get
            {
                return ExtrudeParameter.Value == KmlExtrudeType.Yes;
            }
            set
            {
                OnPropertyChanging(global::IxdaVan.StringLookup.Decrypt("", 62889));
                ExtrudeParameter.Value = value ? KmlExtrudeType.Yes : KmlExtrudeType.No;
                OnPropertyChanged(global::IxdaVan.StringLookup.Decrypt("", 62889));
                _tool.UpdateParameters(_toolVM.Parameters);
                
            }
        }
        #endregion
    }

    #endregion
}
