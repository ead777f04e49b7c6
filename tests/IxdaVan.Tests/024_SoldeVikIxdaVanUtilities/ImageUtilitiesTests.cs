using System;
using System.Drawing;
using SoldeVik.IxdaVan.Utilities;
using Xunit;

namespace IxdaVan.Tests.Utilities
{
    public class ImageUtilitiesTests
    {
        [Fact]
        public void HighlightReplacesTheMainColorAndKeepsTransparency()
        {
            using (var icon = new Bitmap(4, 4))
            {
                icon.SetPixel(2, 1, Color.Red);
                icon.SetPixel(3, 3, Color.Red);

                var main = BitmapUtilities.GetMainColor(icon);
                using (var highlighted = BitmapUtilities.ReplaceColor2(icon, main, Color.Blue))
                {
                    Assert.Equal(Color.Red.ToArgb(), main.ToArgb());
                    Assert.Equal(Color.Blue.ToArgb(), highlighted.GetPixel(3, 3).ToArgb());
                    Assert.Equal(0, highlighted.GetPixel(0, 0).A);
                }
            }
        }

        [Fact]
        public void HimetricsToPixelsUsesTheScreenDpi()
        {
            using (var screen = Graphics.FromHwnd(IntPtr.Zero))
                Assert.Equal(Math.Round(screen.DpiY / 2), ImageUtilities.HimetricsToPixels(1270));
        }
    }
}
