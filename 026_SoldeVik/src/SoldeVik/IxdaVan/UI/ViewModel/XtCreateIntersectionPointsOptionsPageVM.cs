/*
 * View model for the options page that turns the tool's "removeDuplicates" enum parameter into a
 * single on/off flag for a view to bind to. Reads and writes go straight to the parameter in the
 * tool view model's collection. Each write raises change notifications and then hands the whole
 * parameter set back to the tool.
 */
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.Core.Attributes;
using SoldeVik.IxdaVan.UI.Helpers;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtCreateIntersectionPointsOptionsPageVM : XtBaseParamPageVM
    {
        public XtCreateIntersectionPointsOptionsPageVM(Tools.IXtTool tool, XtBaseToolVM toolVM)
            : base(tool, toolVM, Properties.Resources.XtCreateIntersectionPointsOptions_Desc)
        {
            _title = Properties.Resources.XtNearOptionsPage_DisplayName;
        }

        protected override UserControl ConstructView()
        {
            return new XtCreateIntersectionPointsOptionsPage() { DataContext = this };
        }

        public IXtParameter RemoveDuplicatesParam
        {
            // Looked up by key on every access, so the page holds no copy of the parameter and
            // always sees the tool view model's current one.
            get { return _toolVM.Parameters["removeDuplicates"]; }
        }

        public bool RemoveDuplicates
        {
            // Any enum value other than REMOVE_DUPLICATES reads as false.
            get { return ((XtEnumValueParameter<RemoveDuplicatesType>) RemoveDuplicatesParam).Value == RemoveDuplicatesType.REMOVE_DUPLICATES ? true : false; }
            set
            {
                // Changing is raised before the parameter is written and Changed after it. The
                // tool is updated last, so it receives the parameter set that already holds the
                // new value.
                this.OnPropertyChanging(() => this.RemoveDuplicates);
                ((XtEnumValueParameter<RemoveDuplicatesType>) RemoveDuplicatesParam).Value = value ? RemoveDuplicatesType.REMOVE_DUPLICATES : RemoveDuplicatesType.KEEP_DUPLICATES;
                this.OnPropertyChanged(() => this.RemoveDuplicates);
                _tool.UpdateParameters(_toolVM.Parameters);
            }
        }
    }
}
