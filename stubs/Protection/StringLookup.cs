// Stand-in for the protection runtime's hidden-string look-ups as the global namespace names them
// (global::StringLookup, called by parts 020, 021, 026): the same look-ups as IxdaVan.StringLookup.
internal class StringLookup : IxdaVan.StringLookup
{
}
