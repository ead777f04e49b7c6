/*
 * Drives the KML export step that chooses a time type, which is held in the primary "timeType"
 * parameter. It also offers two field pickers bound to the tool's "startField" and "endField"
 * parameters. Each picker's selection change copies the first checked field into its parameter.
 * Setting Time clears both pickers and asks the tool to recompute its parameters. Error and
 * Complete depend on the time type: TimeStamp needs a start field, and TimeSpan needs both a start
 * and an end field.
 */
using System;
using System.Linq;
using System.Windows;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Properties;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtKmlTimePageVM : XtBaseParamPageVM
    {
        #region Constructor

        /// <summary>
        /// TimeTypeParameter casts the primary parameter to an enum parameter, so the entry named
        /// "timeType" must hold KML time type values.
        /// </summary>
        public XtKmlTimePageVM(IXtTool tool, XtBaseToolVM toolVM)
            : base(tool, toolVM, "timeType")
        {
            // Construct VMs
            StartFieldControlVM = new XtFieldsControlVM(tool, toolVM, false, StartFieldParameter, false)
            {
                CaptionTextBlockLabel = Resources.ExportDataToKML_start_field_DisplayName,
                ShowNumericFilterButton = false,
                ShowTextFilterButton = false,
                ShowDateFilterButton = false,
                ShowOtherFilterButton = false
            };
            // This handler is detached again in Dispose before the picker is disposed.
            StartFieldControlVM.SelectionChanged += this.OnStartFieldControlVMSelectionChanged;

            EndFieldControlVM = new XtFieldsControlVM(tool, toolVM, false, EndFieldParameter, false)
            {
                CaptionTextBlockLabel = Resources.ExportDataToKML_end_field_DisplayName,
                ShowNumericFilterButton = false,
                ShowTextFilterButton = false,
                ShowDateFilterButton = false,
                ShowOtherFilterButton = false
            };
            EndFieldControlVM.SelectionChanged += this.OnEndFieldControlVMSelectionChanged;
        }

        private void OnStartFieldControlVMSelectionChanged(object sender, EventArgs e)
        {
            // Only the first checked field is kept. If nothing is checked, FirstOrDefault gives
            // the default value and the parameter's selection is cleared.
            this.StartFieldParameter.SelectedField = this.StartFieldControlVM.CheckedFields.Select(f => f.Model).FirstOrDefault();
        }

        private void OnEndFieldControlVMSelectionChanged(object sender, EventArgs e)
        {
            this.EndFieldParameter.SelectedField = this.EndFieldControlVM.CheckedFields.Select(f => f.Model).FirstOrDefault();
        }

        #endregion

        #region Properties

        public XtFieldsControlVM StartFieldControlVM { get; }

        public XtFieldsControlVM EndFieldControlVM { get; }

        #endregion

        #region Override

        protected override System.Windows.Controls.UserControl ConstructView()
        {
            return new XtKmlTimePage { DataContext = this };
        }

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, paramPropertyName);
            // Time and IsFieldOptionAvailable are both derived from the timeType parameter, so a
            // change made to it elsewhere must re-notify both bindings.
            if (parameter.Name == "timeType")
            {
                this.OnPropertyChanged("Time");
                this.OnPropertyChanged("IsFieldOptionAvailable");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed && disposing)
            {
                if (this.StartFieldControlVM != null)
                {
                    // The handler is unsubscribed before disposing, so a late selection event
                    // cannot reach this page.
                    this.StartFieldControlVM.SelectionChanged -= this.OnStartFieldControlVMSelectionChanged;
                    this.StartFieldControlVM.Dispose();
                }

                if (this.EndFieldControlVM != null)
                {
                    this.EndFieldControlVM.SelectionChanged -= this.OnEndFieldControlVMSelectionChanged;
                    this.EndFieldControlVM.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        public override string Error
        {
            get
            {
                // None, UseStyle and any other value fall out of the switch to an empty string.
                // base.Error is never consulted here.
                switch (Time)
                {
                    case KmlTimeType.TimeStamp:
                        return this.StartFieldControlVM.Error;
                    case KmlTimeType.TimeSpan:
                        var sb = new System.Text.StringBuilder();
                        var startError = this.StartFieldControlVM.Error;
                        if (!string.IsNullOrWhiteSpace(startError))
                        {
                            sb.Append(startError);
                        }

                        var endError = this.EndFieldControlVM.Error;
                        if (!string.IsNullOrWhiteSpace(endError))
                        {
                            // A newline is placed only between two messages. For example, a blank
                            // start error and an end error "E" give just "E".
                            if (sb.Length > 0)
                                sb.Append(Environment.NewLine);
                            sb.Append(endError);
                        }

                        return sb.ToString();
                }

                return string.Empty;
            }
        }

        public override bool Complete
        {
            get
            {
                switch (Time)
                {
                    case KmlTimeType.None:
                    case KmlTimeType.UseStyle:
                        return true;
                    case KmlTimeType.TimeStamp:
                        // This reads this class's own Error, so for TimeStamp only the start
                        // picker's error matters.
                        return string.IsNullOrWhiteSpace(this.Error) && (!this.StartFieldParameter.IsEmpty);
                    case KmlTimeType.TimeSpan:
                        return string.IsNullOrWhiteSpace(this.Error) && (!this.StartFieldParameter.IsEmpty) && (!this.EndFieldParameter.IsEmpty);
                    default:
                        // Only values outside the four listed cases fall back to the base rule.
                        return base.Complete;
                }
            }
        }

        public XtEnumValueParameter<KmlTimeType> TimeTypeParameter
        {
            get { return (XtEnumValueParameter<KmlTimeType>) PrimaryParam; }
        }

        public XtFieldParameter StartFieldParameter
        {
            // The parameter is looked up by key on every access. The explicit cast throws if the
            // entry has a different type.
            get { return (XtFieldParameter)_toolVM.Parameters["startField"]; }
        }

        public XtFieldParameter EndFieldParameter
        {
            get { return (XtFieldParameter)_toolVM.Parameters["endField"]; }
        }

        public bool IsFieldOptionAvailable
        {
            get
            {
                // Only the presence of TimeStamp among the allowed values is tested. TimeSpan
                // alone does not make the field option available.
                return this.TimeTypeParameter.Values.Contains(KmlTimeType.TimeStamp);
            }
        }

        public KmlTimeType Time
        {
            get
            {
                return TimeTypeParameter.Value;
            }
            set
            {
                OnPropertyChanging("Time");
                TimeTypeParameter.Value = value;
                OnPropertyChanged("Time");
                // Clearing both field names after the change means that switching the time type
                // discards any earlier start or end choice. The tool then recomputes its
                // parameters with the new value already stored.
                this.StartFieldControlVM.FieldName = string.Empty;
                this.EndFieldControlVM.FieldName = string.Empty;

                _tool.UpdateParameters(_toolVM.Parameters, null);
            }
        }

        #endregion
    }
}
