/*
 * Loads an array of localized promotion entries from JSON stored as a resource and picks the entry
 * for the current UI language or for a fixed fallback language. It then rewrites that entry's
 * image sources with a looked-up format and shows it through a PromotionLauncher owned by the
 * given window handle. Actions raised by the shown promotion come back to OnPromotionAction, which
 * opens the time-limited license install dialog for one action name. Any failure while loading or
 * showing is written to the console rather than thrown.
 */
using System;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Windows.Threading;
using xu = global::IxdaVan.StringLookup;
using xuextras = global::SoldeVik.ESRIExtras.dwd;

namespace IxdaVan
{
    static class WhatsNewLoader
    {
        public static void ShowWhatsNew(IntPtr ownerHandle)
        {
            try
            {
                // The settings omit type hints and read dictionaries as plain JSON objects, and
                // the known types let the serializer build the nested link, card and localization
                // objects.
                DataContractJsonSerializerSettings settings, serializerSettings = new DataContractJsonSerializerSettings();
                serializerSettings.EmitTypeInformation = System.Runtime.Serialization.EmitTypeInformation.Never;
                serializerSettings.UseSimpleDictionaryFormat = true;
                serializerSettings.KnownTypes = new Type[] { typeof(Promotion.Link), typeof(Promotion.ActionLink), typeof(Promotion.Card), typeof(Promotion.Localization), typeof(Promotion.BaseLink) };
                settings = serializerSettings;

                string json = SoldeVik.Common.WhatsNew.Resource.WhatsNewJson;
                Promotion.Localization[] localizations = JsonExtensions.FromJson<Promotion.Localization[]>(json, settings);

                string imageSourceFormat = xu.Lookup(xuextras.amte, 59503);
                string language;
                var uiLanguage = SoldeVik.Utils.AL.ConfigurationManager.CurrentUiCulture.TwoLetterISOLanguageName;
                language = uiLanguage;
                int fallback;
                // Only one looked-up language is kept as is, and any other UI language is replaced
                // by the fallback code below, so the search that follows can only look for those
                // two languages.
                if (language != xu.Lookup(xuextras.amte, 62083))
                {
                    fallback = 0;
                }
                else
                {
                    fallback = 1;
                }

                if (fallback == 0)
                {
                    language = xu.Lookup(xuextras.amte, 59067);
                }

                // First throws if the JSON has no entry for the chosen language; the catch below
                // then handles it and nothing is shown.
                Promotion.Localization localization = localizations.First(loc => loc.Language == language);

                localization.ApplyImageSourceFormat(imageSourceFormat);

                PromotionLauncher launcher = new PromotionLauncher();

                launcher.ActionRaised += new EventHandler<Promotion.ActionEventArgs>(OnPromotionAction);

                // Dispatcher.CurrentDispatcher belongs to the calling thread and is created if
                // that thread has none, so the promotion is tied to whichever thread calls this
                // method.
                launcher.ShowPromotion(localization, ownerHandle, Dispatcher.CurrentDispatcher);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private static void OnPromotionAction(object sender, Promotion.ActionEventArgs e)
        {
            int action;
            // Every action name other than the looked-up one falls through with no effect.
            if (e.Name == xu.Lookup(xuextras.amte, 60905))
            {
                action = 0;
            }
            else
            {
                action = 1;
            }

            if (action == 0)
            {
                try
                {
                    var license = SoldeVik.Common.Licensing.License.TimeLimitedLicense;
                    // The completion callback is empty, so the dialog's result is ignored here.
                    license.OpenInstallDialog(_ =>
                    {
                    });
                }
                catch (Exception ex)
                {
                    // Unlike load failures, errors from the install dialog are shown to the user
                    // with an error icon.
                    System.Windows.MessageBox.Show(ex.Message, xu.Lookup(xuextras.amte, 62494), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                }
            }
        }
    }
}
