/*
 * Backs the KML import options page by showing three enum parameters of the tool ("keepz",
 * "placemarksfilter", "splitoutput") as boolean properties. Each setter converts the bool to one
 * of two enum members, writes it, calls the tool's UpdateParameters with the whole parameter set,
 * and then raises the change notification. Each getter returns true only for one enum member, so
 * any other stored value reads as false.
 */
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtKmlImportOptionsPageVM : XtBaseParamPageVM
    {
        /// <summary>
        /// Passes an empty string to the base constructor and takes the page title from the
        /// resources.
        /// </summary>
        public XtKmlImportOptionsPageVM(IXtTool tool, XtBaseToolVM toolVM)
            : base(tool, toolVM, "")
        {
            _title = Resources.OptionsPageTitle;
        }

        public XtEnumValueParameter<KeepZType> KeepZParameter
        {
            get { return (XtEnumValueParameter<KeepZType>)_toolVM.Parameters["keepz"]; }
        }

        public XtEnumValueParameter<KmlImportPlacemarksType> PlacemarksFilterParameter
        {
            get { return (XtEnumValueParameter<KmlImportPlacemarksType>)_toolVM.Parameters["placemarksfilter"]; }
        }

        public XtEnumValueParameter<KmlSplitOutputType> SplitOutputParameter
        {
            get { return (XtEnumValueParameter<KmlSplitOutputType>)_toolVM.Parameters["splitoutput"]; }
        }

        protected override UserControl ConstructView()
        {
            return new XtKmlImportOptionsPage { DataContext = this };
        }

        public bool KeepZ
        {
            // Only YES reads as true, so an unset or other stored value shows as unchecked.
            get { return KeepZParameter.Value == KeepZType.YES; }
            set
            {
                OnPropertyChanging("KeepZ");
                KeepZParameter.Value = (value) ? KeepZType.YES : KeepZType.NO;
                // UpdateParameters runs before OnPropertyChanged, so bindings that respond to the
                // change see parameters the tool has already updated.
                _tool.UpdateParameters(_toolVM.Parameters);
                OnPropertyChanged("KeepZ");
            }
        }

        public bool VisiblePlacemarksOnly
        {
            get { return PlacemarksFilterParameter.Value == KmlImportPlacemarksType.VISIBLE; }
            set
            {
                OnPropertyChanging("VisiblePlacemarksOnly");
                // Clearing the flag stores ALL; VISIBLE is the only value that reads as true.
                PlacemarksFilterParameter.Value = (value) ? KmlImportPlacemarksType.VISIBLE : KmlImportPlacemarksType.ALL;
                _tool.UpdateParameters(_toolVM.Parameters);
                OnPropertyChanged("VisiblePlacemarksOnly");
            }
        }

        public bool SplitOutput
        {
            get { return SplitOutputParameter.Value == KmlSplitOutputType.POINTS ? true : false; }
            set
            {
                OnPropertyChanging("SplitOutput");
                // true stores POINTS and false stores GEOMETRY; the getter reads only POINTS as
                // true.
                SplitOutputParameter.Value = (value) ? KmlSplitOutputType.POINTS : KmlSplitOutputType.GEOMETRY;
                _tool.UpdateParameters(_toolVM.Parameters);
                OnPropertyChanged("SplitOutput");
            }
        }
    }
}
