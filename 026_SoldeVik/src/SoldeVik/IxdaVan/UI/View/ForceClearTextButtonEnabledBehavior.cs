using System.Windows;
using System.Windows.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Sets the clear-text button inside the <see cref="TextBox" /> to IsEnabled=true once loaded,
    /// so <see cref="ClearTextBoxBehavior" /> can work. Clearing text makes sense before user has typed in the editable textbox.
    /// </summary>
    public sealed class ForceClearTextButtonEnabledBehavior : BaseElementBehavior<TextBox>
    {
        private const string textBoxClearButtonName = "PART_ClearText";

        protected override void OnCustomAttach()
        {
            AssociatedObject.Loaded += OnLoaded;
        }

        protected override void OnCustomDetach()
        {
            AssociatedObject.Loaded -= OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e) => EnableTextBoxClearTextButton();

        private void EnableTextBoxClearTextButton()
        {
            try
            {
                   Button clearButton = TreeHelper.FindChild<Button>(AssociatedObject, "PART_ClearText");
                   if (clearButton != null)
                       clearButton.IsEnabled = true;
            }
            catch { }
        }
    }
}
