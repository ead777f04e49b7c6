/*
 * Opens the create-table wizard for the current map document. The command is enabled only when the
 * document is an IMxDocument with a focus map.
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

    [ClassInterface(ClassInterfaceType.None), Guid("257AAB4E-5EB6-464a-8A52-22CC64FB6588"), ComVisible(true), ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.CreateTableCmd")]
    public sealed class CreateTableCmd : SoldeVikPaidCommand
    {
        /// <summary>
        /// The base receives the process-wide XtSingleton instance of the table tool.
        /// </summary>
        public CreateTableCmd()
            : base(XtSingleton<XtCreateTableTool>.Instance) { }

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
            var document = XtAoFactory.Instance.ConstructXtDocument(Document);

            XtWizardForm wizardForm = new XtWizardForm();
            // The view model is disposed as soon as the dialog call returns, so nothing may use it
            // after the wizard closes.
            using (XtCreateTableVM viewModel = new XtCreateTableVM(wizardForm, _xtTool, document))
            {
                wizardForm.DataContext = viewModel;
                GuiSettingsManager.ShowDialog(_xtTool.Name, wizardForm, Owner.Handle);
            }
        }
    }
}
