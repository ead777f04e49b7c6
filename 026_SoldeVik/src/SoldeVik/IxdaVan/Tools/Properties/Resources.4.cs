/*
 * Exposes a series of read-only static string properties on the internal partial Resources class,
 * and each one fetches one localized string from Resources.ResourceManager at the moment it is
 * read. Every getter first calls global::IxdaVan.StringLookup.Decrypt with an empty string and a
 * fixed integer. Whatever that call returns becomes the resource name passed to GetString,
 * together with Resources.resourceCulture. Nothing is stored, so each read repeats both calls and
 * reflects the resource set and culture in effect at that moment.
 */
namespace SoldeVik.IxdaVan.Tools.Properties
{
  internal partial class Resources
  {
    /// <summary>
    /// The getter runs on every access: the name comes from Decrypt("", 59583) and GetString looks
    /// it up for Resources.resourceCulture. When that culture is null, ResourceManager falls back
    /// to the current UI culture. When no resource carries the name, GetString returns null rather
    /// than throwing, so callers of this property should expect a possible null.
    /// </summary>
    public static string ResourceText014 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59583), Resources.resourceCulture);

    /// <summary>
    /// ResourceText024 is called with 61439, the same integer that ResourceText204 uses further
    /// down. Both getters therefore make identical Decrypt and GetString calls, and editing either
    /// integer is the only thing that would make them read different entries.
    /// </summary>
    public static string ResourceText024 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61439), Resources.resourceCulture);

    /// <summary>
    /// The property names rise in steps of ten, but the integer arguments follow no order. The
    /// integer, not the property's name or position, decides which entry is read. Renaming or
    /// reordering these properties leaves every lookup unchanged, while changing a number sends
    /// that property to a different resource.
    /// </summary>
    public static string ResourceText034 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58895), Resources.resourceCulture);

    public static string ResourceText044 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61842), Resources.resourceCulture);

    public static string ResourceText054 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62672), Resources.resourceCulture);

    public static string ResourceText064 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57346), Resources.resourceCulture);

    public static string ResourceText074 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61240), Resources.resourceCulture);

    /// <summary>
    /// Because the string is fetched again on each read, a change to Resources.resourceCulture
    /// between two reads of this property can yield two different strings. Callers that need one
    /// stable value for a whole operation should read it once and keep the result.
    /// </summary>
    public static string ResourceText084 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60029), Resources.resourceCulture);

    public static string ResourceText094 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59496), Resources.resourceCulture);

    public static string ResourceText104 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63203), Resources.resourceCulture);

    public static string ResourceText114 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63613), Resources.resourceCulture);

    public static string ResourceText124 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61892), Resources.resourceCulture);

    public static string ResourceText134 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63675), Resources.resourceCulture);

    /// <summary>
    /// The property is static and needs no Resources instance. It reaches ResourceManager and
    /// resourceCulture through the class name, so its result depends only on that static state and
    /// on what Decrypt returns for 62248.
    /// </summary>
    public static string ResourceText144 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62248), Resources.resourceCulture);

    public static string ResourceText154 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58614), Resources.resourceCulture);

    public static string ResourceText164 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58275), Resources.resourceCulture);

    public static string ResourceText174 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59512), Resources.resourceCulture);

    public static string ResourceText184 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61401), Resources.resourceCulture);

    public static string ResourceText194 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61068), Resources.resourceCulture);

    /// <summary>
    /// This getter repeats the call made by ResourceText024, passing an empty string with 61439.
    /// Unless that integer changes in one place, the two properties name the same resource entry
    /// and return the same text for a given culture.
    /// </summary>
    public static string ResourceText204 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61439), Resources.resourceCulture);

    public static string ResourceText214 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59259), Resources.resourceCulture);

    public static string ResourceText224 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62645), Resources.resourceCulture);

    public static string ResourceText234 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60304), Resources.resourceCulture);

    public static string ResourceText244 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58948), Resources.resourceCulture);

    public static string ResourceText254 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60426), Resources.resourceCulture);

    /// <summary>
    /// Each of these getters performs two calls on every access, Decrypt first and then GetString.
    /// Code that reads one property in a tight loop pays for both calls on each iteration, because
    /// nothing here keeps the earlier result.
    /// </summary>
    public static string ResourceText264 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62436), Resources.resourceCulture);

    public static string ResourceText274 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57643), Resources.resourceCulture);

    public static string ResourceText284 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57535), Resources.resourceCulture);

    public static string ResourceText294 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61994), Resources.resourceCulture);

    public static string ResourceText304 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59827), Resources.resourceCulture);

    public static string ResourceText314 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63240), Resources.resourceCulture);

    public static string ResourceText324 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62850), Resources.resourceCulture);

    public static string ResourceText334 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60185), Resources.resourceCulture);

    public static string ResourceText344 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62139), Resources.resourceCulture);

    public static string ResourceText354 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61581), Resources.resourceCulture);

    public static string ResourceText364 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63038), Resources.resourceCulture);

    public static string ResourceText374 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60400), Resources.resourceCulture);

    /// <summary>
    /// The culture argument is passed on each call rather than fixed once. A lookup for a culture
    /// that lacks this entry falls back through the parent cultures to the neutral resources before
    /// GetString returns null.
    /// </summary>
    public static string ResourceText384 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58784), Resources.resourceCulture);

    public static string ResourceText394 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58270), Resources.resourceCulture);

    public static string ResourceText404 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60453), Resources.resourceCulture);

    public static string ResourceText414 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59007), Resources.resourceCulture);

    public static string ResourceText424 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63224), Resources.resourceCulture);

    public static string ResourceText434 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60554), Resources.resourceCulture);

    public static string ResourceText444 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61024), Resources.resourceCulture);

    public static string ResourceText454 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63283), Resources.resourceCulture);

    /// <summary>
    /// Like its neighbours, this property makes no check of its own on the result. Any trimming,
    /// formatting or null handling happens in the calling code, which receives exactly what
    /// GetString returns for the name produced from 59808.
    /// </summary>
    public static string ResourceText464 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59808), Resources.resourceCulture);

    public static string ResourceText474 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58098), Resources.resourceCulture);

    public static string ResourceText484 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59422), Resources.resourceCulture);

    public static string ResourceText494 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58695), Resources.resourceCulture);

    public static string ResourceText504 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60071), Resources.resourceCulture);

    public static string ResourceText514 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59241), Resources.resourceCulture);

    public static string ResourceText524 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57718), Resources.resourceCulture);

    /// <summary>
    /// The last lookup, built from Decrypt("", 59415), follows the same pattern as the rest. A new
    /// property added here needs its own integer, since reusing an existing one, as ResourceText204
    /// does with ResourceText024's, makes both properties issue the same call.
    /// </summary>
    public static string ResourceText534 => Resources.ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59415), Resources.resourceCulture);
  }
}
