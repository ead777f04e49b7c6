using System;
using System.Windows.Forms;
using Metadata.Standards.NAP.AL;
using Metadata.Standards.NAP.General;
using MetadataEditor.Common.Utils;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace Metadata.Standards.NAP.UI.Panels
{
    /// <summary>
    /// Edits an online resource (CI_OnlineResource): the contact's, a transfer option's and an operation's connect point.
    /// </summary>
    public class OnlineResourcePanel : UserControl
    {
        private readonly Label lblLinkage = new Label { Text = "Linkage", Top = 11, Left = 8, Width = 120 };
        private readonly TextBox txbLinkage = new TextBox { Top = 8, Left = 136, Width = 200 };
        private readonly Label lblProtocol = new Label { Text = "Protocol", Top = 37, Left = 8, Width = 120 };
        private readonly TextBox txbProtocol = new TextBox { Top = 34, Left = 136, Width = 200 };
        private readonly Label lblProfile = new Label { Text = "Application profile", Top = 63, Left = 8, Width = 120 };
        private readonly TextBox txbProfile = new TextBox { Top = 60, Left = 136, Width = 200 };
        private readonly Label lblName = new Label { Text = "Name", Top = 89, Left = 8, Width = 120 };
        private readonly TextBox txbName = new TextBox { Top = 86, Left = 136, Width = 200 };
        private readonly Label lblDescription = new Label { Text = "Description", Top = 115, Left = 8, Width = 120 };
        private readonly TextBox txbDescription = new TextBox { Top = 112, Left = 136, Width = 200 };
        private readonly Label lblFunction = new Label { Text = "Function", Top = 141, Left = 8, Width = 120 };
        private readonly ComboBox cbFunction = new ComboBox { Top = 138, Left = 136, Width = 200, DropDownStyle = ComboBoxStyle.DropDownList };

        public OnlineResourcePanel()
        {
            Controls.AddRange(new Control[] { lblLinkage, txbLinkage, lblProtocol, txbProtocol, lblProfile, txbProfile, lblName, txbName, lblDescription, txbDescription, lblFunction, cbFunction });
            Size = new System.Drawing.Size(344, 168);
            ComboBoxItem<CI_OnLineFunctionCode.Codes>.FillComboBox(cbFunction, CI_OnLineFunctionCode.GetName);
        }

        public void Clear()
        {
            foreach (TextBox box in new[] { txbLinkage, txbProtocol, txbProfile, txbName, txbDescription })
                box.Text = string.Empty;
            cbFunction.SelectedIndex = -1;
        }

        public void SetMetadata(CI_OnlineResource data)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            txbLinkage.Text = (string)data.Linkage;
            txbProtocol.Text = (string)data.Protocol;
            txbProfile.Text = (string)data.ApplicationProfile;
            txbName.Text = (string)data.Name;
            txbDescription.Text = (string)data.Description;
            if (data.Function != null)
                cbFunction.SelectedItem = new ComboBoxItem<CI_OnLineFunctionCode.Codes>(data.Function.Code);
            else
                cbFunction.SelectedIndex = -1;
        }

        public CI_OnlineResource GetMetadata()
        {
            var data = new CI_OnlineResource();
            data.Linkage = txbLinkage.Text;
            data.Protocol = txbProtocol.Text;
            data.ApplicationProfile = txbProfile.Text;
            data.Name = txbName.Text;
            data.Description = txbDescription.Text;
            var function = cbFunction.SelectedItem as ComboBoxItem<CI_OnLineFunctionCode.Codes>;
            if (function != null)
                data.Function = new CI_OnLineFunctionCode(function.Value);
            return data;
        }

        public void InitHelpProvider(HelpProvider helper)
        {
            Gui.InitHelpText(helper, lblLinkage, txbLinkage, "Location (address) for on-line access.");
            Gui.InitHelpText(helper, lblProtocol, txbProtocol, "Connection protocol to be used.");
            Gui.InitHelpText(helper, lblProfile, txbProfile, "Name of an application profile that can be used with the online resource.");
            Gui.InitHelpText(helper, lblName, txbName, "Name of the online resource.");
            Gui.InitHelpText(helper, lblDescription, txbDescription, "Detailed text description of what the online resource is/does.");
            Gui.InitHelpText(helper, lblFunction, cbFunction, "Code for function performed by the online resource.");
        }

        public void SubscribeToChangeData(EventHandler handler)
        {
            foreach (TextBox box in new[] { txbLinkage, txbProtocol, txbProfile, txbName, txbDescription })
                box.TextChanged += handler;
            cbFunction.SelectedIndexChanged += handler;
        }
    }
}
