/*
 * View model for the extract-map options page, built from one control view model per tool
 * parameter: boolean flags, a replica name, and a versioned-workspaces selector paired with a
 * values button. Parameter change events drive it. A new VersionedWorkspaces value is copied from
 * the selector into the button, and a ReplicaName change makes the name control re-announce its
 * validation. Whether the page is complete depends on the checkout-replica flag. When it is off
 * the page is complete. When it is on, the replica name must be free of errors and not empty.
 * Dispose releases every child control view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.View;
using System;
using System.Linq;
using System.ComponentModel;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtExtractMapOptionsPageVM : XtBaseParamPageVM
    {
        #region Base Overrides
        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            // The base handling runs first, and the page-specific refreshes below are added on top
            // of it.
            base.OnParameterPropertyChanged(parameter, paramPropertyName);

            if (parameter.Name == "VersionedWorkspaces")
            {
                // Only changes to the value itself, or to its text form, trigger a refresh, and
                // other parameter property changes are ignored.
                if ((paramPropertyName == "Value") ||
                    (paramPropertyName == ParameterPropertyNames.Parameter.ValueAsText))
                {
                    // ToList takes a snapshot of the selector's items, so the button gets a new
                    // default view over a copied list, not over the live sequence.
                    VersionedWorkspacesVM.Values = CollectionViewSource.GetDefaultView(VersionedWorkspacesSelectorVM.ValuesUIItems.ToList());
                    // Value is raised because Values was just replaced, and the selector's current
                    // choice is then copied into the button.
                    VersionedWorkspacesVM.OnPropertyChanged("Value");
                    VersionedWorkspacesVM.Value = VersionedWorkspacesSelectorVM.Value;
                }
            }
            if (parameter.Name == "ReplicaName")
            {
                // A new replica name can change the name control's validation result, so its Error
                // and Complete are raised again for bindings.
                ReplicaNameVM.OnPropertyChanged("Error");
                ReplicaNameVM.OnPropertyChanged("Complete");
            }
        }

        private void CheckoutReplicaVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected override UserControl ConstructView()
        {
            return new XtExtractMapOptionsPage { DataContext = this };
        }

        protected override void Dispose(bool disposing)
        {
            // The IsDisposed guard stops the children being disposed twice, and when disposing is
            // false only the base call runs.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    // The null-conditional calls skip any control view model that was never
                    // assigned.
                    this.ClipFeatureVM?.Dispose();
                    this.DropEmptyLayersVM?.Dispose();
                    this.AddDomainDescriptionVM?.Dispose();
                    this.CheckoutReplicaVM?.Dispose();
                    this.CreateMapPackageVM?.Dispose();
                    this.KeepLayoutVM?.Dispose();
                    this.AnotherSessionVM?.Dispose();
                    this.ReplicaNameVM?.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        public override string Error
        {
            get
            {
                string str = Environment.NewLine;
                // Distinct removes repeated messages, but empty entries are not filtered. For
                // example, messages ["A"], checkout "" and replica name "B" join to "A", a blank
                // line, then "B". Trim only strips the ends.
                var items = Messages.GetErrors().Select(e => e.Message).Concat(new string[] { this.CheckoutReplicaVM.Error, this.ReplicaNameVM.Error }).Distinct();
                return string.Join(str, items).Trim();
            }
        }

        public override bool Complete
        {
            get
            {
                // When checkout is off, no replica name is needed. Otherwise a validation error
                // blocks completion before the emptiness check is reached.
                if (!this.CheckoutReplicaVM.Value)
                    return true;

                if (!string.IsNullOrWhiteSpace(this.ReplicaNameVM.Error))
                    return false;

                return !this.ReplicaNameParameter.IsEmpty;
            }
        }
        #endregion

        public ICommand ClearContentCommand
        {
            get
            {
                // Each read builds a new command instance. Its execution ignores the command
                // parameter and clears the replica name.
                return new RelayCommand((_) =>
                {
                    this.ReplicaNameVM.Value = string.Empty;
                });
            }
        }

        #region Private Properties
        private XtBooleanValueParameter AnotherSessionParameter
        {
            // These direct casts throw InvalidCastException if the named entry has another
            // parameter type.
            get { return (XtBooleanValueParameter)_toolVM.Parameters["AnotherSession"]; }
        }

        private XtBooleanValueParameter ClipFeaturesParameter
        {
            get { return (XtBooleanValueParameter)_toolVM.Parameters["ClipFeatures"]; }
        }

        private XtBooleanValueParameter DropEmptyLayersParameter
        {
            get { return (XtBooleanValueParameter)_toolVM.Parameters["DropEmptyLayers"]; }
        }

        private XtBooleanValueParameter AddDomainDescriptionParameter
        {
            get { return (XtBooleanValueParameter)_toolVM.Parameters["AddDomainDescription"]; }
        }

        private XtBooleanValueParameter CheckoutReplicaParameter
        {
            get { return (XtBooleanValueParameter)_toolVM.Parameters["CheckoutReplica"]; }
        }

        private XtBooleanValueParameter CreateMapPackageParameter
        {
            get { return (XtBooleanValueParameter)_toolVM.Parameters["CreateMapPackage"]; }
        }

        private XtBooleanValueParameter KeepLayoutParameter
        {
            get { return (XtBooleanValueParameter)_toolVM.Parameters["KeepLayout"]; }
        }

        private XtStringValueParameter ReplicaNameParameter
        {
            get { return (XtStringValueParameter)_toolVM.Parameters["ReplicaName"]; }
        }

        private XtCollectionParameter VersionedWorkspacesParameter
        {
            get { return (XtCollectionParameter)this._toolVM.Parameters["VersionedWorkspaces"]; }
        }
        #endregion

        #region public Properties
        public XtBooleanControlVM ClipFeatureVM
        {
            get;
        }

        public XtBooleanControlVM DropEmptyLayersVM
        {
            get;
        }

        public XtBooleanControlVM AddDomainDescriptionVM
        {
            get;
        }

        public XtBooleanControlVM CheckoutReplicaVM
        {
            get;
        }

        public XtBooleanControlVM CreateMapPackageVM
        {
            get;
        }

        public XtBooleanControlVM KeepLayoutVM
        {
            get;
        }

        public XtBooleanControlVM AnotherSessionVM
        {
            get;
        }

        public XtStringControlVM ReplicaNameVM
        {
            get;
        }

        public SoldeVik.IxdaVan.UI.ViewModel.XtCollectionItemSelectorVM VersionedWorkspacesSelectorVM
        {
            get;
        }

        public XtCollectionValuesButtonVM VersionedWorkspacesVM
        {
            get;
        }
        #endregion
    }
}
