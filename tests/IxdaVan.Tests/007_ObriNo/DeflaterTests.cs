// Part 007: the compressed-stream holder of the protection runtime (App.Holders.Deflater).
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Xunit;

namespace IxdaVan.Tests.ObriNo
{
    public class DeflaterTests
    {
        private static readonly Type Writer = typeof(global::ObriNo.Licensing.Core.License).Assembly.GetType("App.Holders.Deflater+BlockWriter");

        private static void SetCodeBits(int length, int fixedCode, int dynamicCode)
        {
            Writer.GetProperty("CodeLengthBits").SetValue(null, length);
            Writer.GetProperty("FixedCodeBits").SetValue(null, fixedCode);
            Writer.GetProperty("DynamicCodeBits").SetValue(null, dynamicCode);
        }

        [Fact]
        public void CompressedStreamInflatesBackToItsInput()
        {
            // The writer's block-type settings are set to the standard Deflate ones, so that the
            // framework's inflater can read its blocks back; -1 restores the built-in ones.
            byte[] data = Encoding.ASCII.GetBytes(string.Concat(Enumerable.Range(0, 4000).Select(i => $"feature {i % 97} at {i * 7 % 1013};\n")));
            var output = new MemoryStream();
            SetCodeBits(2, 1, 2);
            try
            {
                var stream = (Stream)Activator.CreateInstance(Writer.DeclaringType.GetNestedType("DeflateOutputStream"), output, true);
                stream.Write(data, 0, 5000);
                stream.Write(data, 5000, data.Length - 5000);
                ((IDisposable)stream).Dispose();
            }
            finally
            {
                SetCodeBits(-1, -1, -1);
            }
            var inflated = new MemoryStream();
            using (var inflater = new DeflateStream(new MemoryStream(output.ToArray()), CompressionMode.Decompress))
                inflater.CopyTo(inflated);
            Assert.Equal(data, inflated.ToArray());
            Assert.True(output.Length < data.Length / 4, output.Length + " bytes");
        }
    }
}
