/*
 * View model for an options page that shows the tool's "AllowHoles" enum parameter as a plain
 * boolean for binding. Writes turn true or false into HolesPolicy.Enabled or Disabled, then have
 * the tool re-evaluate its whole parameter set, with change notifications raised around both
 * steps. The label and help text come straight from the same parameter. Every read goes through
 * the tool view model's parameter collection, so the page keeps no copy of the value.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    using System.Windows.Controls;
    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Core.Enums;
    using SoldeVik.IxdaVan.Tools;
    using SoldeVik.IxdaVan.UI.Properties;
    using SoldeVik.IxdaVan.UI.View;

    public sealed class XtConcaveHullOptionsPageVM : XtBaseParamPageVM
    {
        public XtConcaveHullOptionsPageVM(IXtTool tool,XtBaseToolVM toolVM)
            : base(tool, toolVM,string.Empty)
        {
            this._title = Resources.OptionsPageTitle;
        }

        #region Base Overrides
        protected override UserControl ConstructView()
        {
            return new XtConcaveHullOptionsPage { DataContext = this };
        }
        #endregion

        #region Public Properties
        public bool AllowHoles
        {
            set
            {
                this.OnPropertyChanging("AllowHoles");
                this.AllowHolesParameter.Value = value ? HolesPolicy.Enabled : HolesPolicy.Disabled;
                // The tool runs its update after the new value is stored, so it sees the new
                // policy before OnPropertyChanged tells bindings to re-read.
                _tool.UpdateParameters(_toolVM.Parameters, null);
                this.OnPropertyChanged("AllowHoles");
            }
            // Any value other than HolesPolicy.Enabled reads back as false.
            get { return this.AllowHolesParameter.Value == HolesPolicy.Enabled; }
        }

        public string AllowHolesDisplayName
        {
            get { return this.AllowHolesParameter.DisplayName; }
        }


        public string AllowHolesDescription
        {
            get { return this.AllowHolesParameter.Description; }
        }

        private XtEnumValueParameter<HolesPolicy> AllowHolesParameter
        {
            // Because this uses `as`, an entry of another type yields null, and the members above
            // then throw NullReferenceException.
            get { return this._toolVM.Parameters["AllowHoles"] as XtEnumValueParameter<HolesPolicy>; }
        }


        #endregion
    }
}
