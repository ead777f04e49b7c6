/*
 * Gives a CodecBase a ByteStore built with 0 and DataKind.Default.
 */
namespace IxdaVan
{
    class DefaultCodec : CodecBase
    {
        public DefaultCodec()
        {
            this.Store = new ByteStore(0);
            this.Kind = DataKind.Default;
        }
    }
}
