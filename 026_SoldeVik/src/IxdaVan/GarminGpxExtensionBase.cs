/*
 * Supplies the alias, namespace and schema URL that derived extensions inherit, each resolved
 * through StringLookup on every property access.
 */
using SoldeVik.GPX;

namespace IxdaVan
{
    abstract class GarminGpxExtensionBase : GpxExtension
    {
        public override string Alias => StringLookup.Decrypt("", 60297);
        public override string Namespace => StringLookup.Decrypt("", 61652);
        public override string SchemaURL => StringLookup.Decrypt("", 60487);
        protected const string GarminAlias = "gpxx2";
        protected const string GarminNamespaceUrl = "http://www.garmin.com/xmlschemas/GpxExtensions/v2";
    }
}
