/*
 * Opens the create-feature-class wizard for the current map document. The command is enabled only
 * when the document is an IMxDocument with a focus map.
 */
namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    using Tools;
    using Tools.ModifyTable;

    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Core.Utilities;
    using ESRI.ArcGIS.ArcMapUI;
    using System.Runtime.InteropServices;
    using UI.View;
    using UI.ViewModel;
    using Utils.UI;

    [ComVisible(true), Guid("86D6871E-0F0E-4D16-8EC2-A97998552B5F"), ClassInterface(ClassInterfaceType.None), ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.CreateFeatureClassCmd")]
    public sealed class CreateFeatureClassCmd : SoldeVikPaidCommand
    {
        /// <summary>
        /// The base receives the process-wide XtSingleton instance of the feature-class tool.
        /// </summary>
        public CreateFeatureClassCmd()
            : base(XtSingleton<XtCreateFeatureClassTool>.Instance)
        {
        }

        public override bool Enabled
        {
            get
            {
                IMxDocument mxDocument = Document as IMxDocument;
                return mxDocument != null && mxDocument.FocusMap != null;
            }
        }

        protected override void DoExecute()
        {
            // Wraps the ArcMap document in the tool's own document type before the view model is
            // built from it.
            IXtDocument document = XtAoFactory.Instance.ConstructXtDocument(Document);

            XtWizardForm wizardForm = new XtWizardForm();
            // The view model is disposed as soon as the dialog call returns, so nothing may use it
            // after the wizard closes.
            using (XtCreateFeatureClassVM viewModel = new XtCreateFeatureClassVM(wizardForm, _xtTool, document))
            {
                wizardForm.DataContext = viewModel;
                GuiSettingsManager.ShowDialog(_xtTool.Name, wizardForm, Owner.Handle);
            }
        }
    }
}
