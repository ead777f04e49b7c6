using DorbeLia.Toolbar.Commands;
using ESRI.ArcGIS.SystemUI;
using IxdaVan.Host;
using Xunit;

namespace IxdaVan.Tests.DorbeLiaToolbar
{
    public class DorbeLiaCommandTests
    {
        [Fact]
        public void WithoutItsDockableWindowTheCommandStaysOffAndUnchecked()
        {
            var command = new DorbeLiaDockableWindowCommand();
            ((ICommand)command).OnCreate(new HostApplication());

            Assert.Equal("CommandDockableWindowCaption", ((ICommand)command).Caption);
            Assert.False(command.Enabled);
            Assert.False(command.Checked);
        }
    }
}
