// Stand-in for the host's API (ESRI.ArcGIS.Display.RandomColorRampClass): a ramp of as many random colours as its size asks for.
using System;

namespace ESRI.ArcGIS.Display
{
    public class RandomColorRampClass : IRandomColorRamp
    {
        private static readonly Random random = new Random();
        private IColor[] colors = new IColor[0];

        public int Size { get; set; }

        public void CreateRamp(out bool ok)
        {
            colors = new IColor[Math.Max(Size, 0)];
            lock (random)
                for (int i = 0; i < colors.Length; i++)
                    colors[i] = new RgbColorClass { Red = random.Next(256), Green = random.Next(256), Blue = random.Next(256) };
            ok = colors.Length > 0;
        }

        public IColor get_Color(int Index) => colors[Index];
    }
}
