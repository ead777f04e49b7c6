/*
 * Holds one color as four byte channels. Outside code can create a Color only through FromArgb and
 * can only read its channels, because the constructor and all setters are private.
 */
namespace SoldeVik.GPX
{
    /// <summary>
    /// RGBA representation of a color
    /// </summary>
    public class Color
    {
        private byte _r;
        private byte _g;
        private byte _b;
        private byte _a;

        ////////////////////////////////////////////////////////////////////////////////////////////////
        // ctor
        private Color()
        {
        }

        ////////////////////////////////////////////////////////////////////////////////////////////////
        // Properties
        public byte R
        {
            get { return _r; }
            private set { _r = value; }
        }

        public byte G
        {
            get { return _g; }
            private set { _g = value; }
        }

        public byte B
        {
            get { return _b; }
            private set { _b = value; }
        }

        public byte Alpha
        {
            get { return _a; }
            private set { _a = value; }
        }

        ////////////////////////////////////////////////////////////////////////////////////////////////
        // Static
        public static Color FromArgb(byte R, byte G, byte B, byte A = 255)
        {
            // Despite the method's name, the arguments come in red, green, blue, alpha order, and
            // alpha defaults to 255, which is fully opaque. For example, FromArgb(64, 64, 255)
            // gives R = 64, G = 64, B = 255 and Alpha = 255.
            return new Color()
            {
                Alpha = A,
                R = R,
                G = G,
                B = B,
            };
        }
    }
}
