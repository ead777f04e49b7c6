/*
 * Provides a parameter page for one enum-valued parameter, shown through an XtEnumValueControl.
 * The page builds a child control view model on its primary parameter and passes the tooltip
 * setting, Error, Warning and Complete through to it.
 */
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtEnumValuePageVM<TEnum> : XtBaseParamPageVM where TEnum : struct
    {
        private readonly XtEnumValueControlVM<TEnum> _enumValueControlVM;

        public XtEnumValuePageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName)
            : base(tool, toolVM, primaryParamName)
        {
            // The cast throws if the primary parameter is not an XtEnumValueParameter of TEnum.
            _enumValueControlVM = new XtEnumValueControlVM<TEnum>(tool, toolVM, 
                (XtEnumValueParameter<TEnum>) PrimaryParam);
        }

        public bool ShowItemsToolTip
        {
            get { return _enumValueControlVM.ShowItemsToolTip; }
            set { _enumValueControlVM.ShowItemsToolTip = value; }
        }

        public override string Error
        {
            get { return _enumValueControlVM.Error; }
        }

        public override string Warning
        {
            get { return _enumValueControlVM.Warning; }
        }

        public override bool Complete
        {
            // The page is complete only when both the base checks and the enum control report
            // complete.
            get { return base.Complete && _enumValueControlVM.Complete; }
        }

        protected override UserControl ConstructView()
        {
            // The view binds to the child control view model, not to the page.
            return new XtEnumValueControl()
            {
                DataContext = _enumValueControlVM,
            };
        }

        protected override void Dispose(bool disposing)
        {
            // The child is disposed only on the first explicit dispose, while base.Dispose always
            // runs.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (_enumValueControlVM != null)
                    {
                        _enumValueControlVM.Dispose();
                    }
                }
            }
            base.Dispose(disposing);
        }
    }
}
