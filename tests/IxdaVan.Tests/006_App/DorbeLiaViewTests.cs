using System.Linq;
using System.Windows.Forms;
using DorbeLia.UI.DockableWindows;
using Microsoft.Win32;
using SoldeVik.Utils.AL;
using Xunit;

namespace IxdaVan.Tests.DorbeLiaUI
{
    [Collection("WinForms")]
    public class DorbeLiaViewTests
    {
        [Fact]
        public void TheDockableListComesBackInTheViewTheUserLeftItIn()
        {
            using (var key = ConfigurationManager.OpenRegistrySubkey(Registry.CurrentUser, ConfigurationType.User, "DorbeLia", true))
                foreach (string name in key.GetValueNames()) key.DeleteValue(name);
            using (var left = new DorbeLiaDockable())
            using (var back = new DorbeLiaDockable())
            {
                left.LoadSettings();
                Assert.Equal(View.Details, List(left).View);
                Assert.Equal(500, left.Width);
                ViewMenu(left, "listMenuItem").PerformClick();
                left.SaveSettings();

                back.LoadSettings();

                Assert.Equal(View.List, List(back).View);
                Assert.True(ViewMenu(back, "listMenuItem").Checked);
                Assert.False(ViewMenu(back, "detailsMenuItem").Checked);
            }
        }

        private static ListView List(Control view) => view.Controls.OfType<ListView>().Single();

        private static ToolStripMenuItem ViewMenu(Control view, string name) =>
            (ToolStripMenuItem)view.Controls.OfType<ToolStrip>().Single().Items.OfType<ToolStripDropDownItem>()
                .Select(button => button.DropDownItems[name]).Single(item => item != null);
    }
}
