using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace JalviLor.Localization
{
    /// <summary>
    ///     Singleton for handling localization in the UI.
    ///     Provides loading of localized strings and possible to change languages during the running.
    /// </summary>
    public sealed class LocalizationLocal
    {
        /* SINGLETON DESIGN PATTERN */

        private static LocalizationLocal _localizationLocal;

        /// <summary>
        /// Raised after the calling thread's cultures change, so handlers can re-read their
        /// strings.
        /// </summary>
        public delegate void LanguageChangedDelegate();

        public event LanguageChangedDelegate LanguageChanged;

        public static LocalizationLocal Instance
        {
            get
            {
                if (_localizationLocal == null)
                {
                    _localizationLocal = new LocalizationLocal();
                }
                return _localizationLocal;
            }
        }

        /* Id returned when requested id is not found in Localizations.resx */
        public const string KEY_NOT_FOUND = "N/A";

        /* Supported language codes */
        public const string LANGUAGE_CZ_CODE = "cs-CZ";
        public const string LANGUAGE_SK_CODE = "sk-SK";
        public const string LANGUAGE_RU_CODE = "ru-RU";
        /// <summary>
        /// These four codes are the only ones IsSupported accepts and the translation switches map;
        /// anything else falls back to cs-CZ.
        /// </summary>
        public const string LANGUAGE_EN_CODE = "en-US";
        // kody pro localhost _content
        public const string JALLEVEX_CODE_EN = "en";
        /// <summary>
        /// Two-letter codes returned by GetJallevexLanguageCode.
        /// </summary>
        public const string JALLEVEX_CODE_CZ = "cs";
        public const string JALLEVEX_CODE_SK = "sk";
        public const string JALLEVEX_CODE_RU = "ru";

        /// <summary>
        /// Metoda pro ziskani lokalizovaneho textu
        /// </summary>
        /// <param name="key">id of string</param>
        /// <returns>localized value</returns>
        public static string GetString(string key)
        {
            // An empty key gives an empty string and a null key throws. A key missing from the
            // resources returns the key itself, not KEY_NOT_FOUND.
            if (key.Length == 0) {
                return string.Empty;
            }
            var value = Localizations.ResourceManager.GetString(key);
            return value ?? key;
        }
        /// <summary>
        /// Method returns name of current app culture
        /// </summary>
        /// <returns>Name of current UICulture</returns>
        public static string GetCurrentCulture()
        {
            return Thread.CurrentThread.CurrentUICulture.Name;
        }

        /// <summary>
        /// Method returns ShortName of current app culture
        /// </summary>
        /// <returns>Name of current UICulture</returns>
        public static string GetShortCurrentCulture()
        {
            return Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
        }

        /// <summary>
        /// Method for changing current UI culture of Shell
        /// </summary>
        /// <param name="targetCulture">language code of the culture to which to change</param>
        public void SetCurrentUICulture(string targetCulture)
        {
            // The raw code is saved before translation, so an unsupported code such as de-DE stays
            // in settings while cs-CZ is applied.
            Properties.Settings.Default.Language = targetCulture;
            Properties.Settings.Default.Save();
            var translatesTargetCulture = TranslateToSupportedCulture(targetCulture);
            SetCurrentUICulture(translatesTargetCulture);
        }

        /// <summary>
        /// Method for changing current UI culture of Shell
        /// </summary>
        /// <param name="targetCulture">culture to which to change</param>
        public void SetCurrentUICulture(SupportedCulture targetCulture)
        {
            var translatedTargetCulture = TranslateFromSupportedCulture(targetCulture);

            // Only the calling thread changes. CurrentCulture also changes how numbers and dates
            // are formatted.
            Thread.CurrentThread.CurrentCulture = new CultureInfo(translatedTargetCulture);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(translatedTargetCulture);

            // Handlers run synchronously, after both cultures are set.
            LanguageChanged?.Invoke();
        }

        /// <summary>
        /// Method for translation of language code to @see SupportedCulture
        /// </summary>
        /// <param name="targetCulture">Language code</param>
        /// <returns></returns>
        private static SupportedCulture TranslateToSupportedCulture(string targetCulture)
        {
            // Null, empty and unknown codes all give Czech. Matching is exact and case-sensitive,
            // so "en-us" also gives Czech.
            if (string.IsNullOrEmpty(targetCulture)) {
                return SupportedCulture.Czech;
            }

            switch (targetCulture)
            {
                case LANGUAGE_CZ_CODE:
                    return SupportedCulture.Czech;
                case LANGUAGE_SK_CODE:
                    return SupportedCulture.Slovak;
                case LANGUAGE_RU_CODE:
                    return SupportedCulture.Russian;
                case LANGUAGE_EN_CODE:
                    return SupportedCulture.English;
                default:
                    return SupportedCulture.Czech;
            }
        }

        /// <summary>
        /// Method for translation of @see SupportedCulture to language code
        /// </summary>
        /// <param name="targetCulture">Language code</param>
        /// <returns></returns>
        private static string TranslateFromSupportedCulture(SupportedCulture targetCulture)
        {
            switch (targetCulture)
            {
                case SupportedCulture.Czech:
                    return LANGUAGE_CZ_CODE;

                case SupportedCulture.Slovak:
                    return LANGUAGE_SK_CODE;

                case SupportedCulture.Russian:
                    return LANGUAGE_RU_CODE;

                case SupportedCulture.English:
                    return LANGUAGE_EN_CODE;

                default:
                    // Any other enum value maps to cs-CZ.
                    return LANGUAGE_CZ_CODE;
            }
        }

        /// <summary>
        /// Returns information about support of custom language
        /// </summary>
        /// <param name="targetCulture"></param>
        /// <returns></returns>
        public static bool IsSupported(string targetCulture)
        {
            if (string.IsNullOrEmpty(targetCulture))
                return false;

            // Exact, case-sensitive comparison.
            if (targetCulture == LocalizationLocal.LANGUAGE_EN_CODE ||
                targetCulture == LocalizationLocal.LANGUAGE_CZ_CODE ||
                targetCulture == LocalizationLocal.LANGUAGE_SK_CODE ||
                targetCulture == LocalizationLocal.LANGUAGE_RU_CODE)
                return true;

            return false;
        }
        /// <summary>
        /// Metoda pro naplneni ComboBoxu Localizations.cs s dostupnymi jazky
        /// </summary>
        /// <returns></returns>
        public static List<Languages> GetSupportedLanguages()
        {
            // Russian passes IsSupported and the translations but is not offered in this list.
            return new List<Languages>
            {
                new Languages(){ Name = "English", Code = LocalizationLocal.LANGUAGE_EN_CODE },
                new Languages(){ Name = "Česky", Code = LocalizationLocal.LANGUAGE_CZ_CODE },
                new Languages(){ Name = "Slovensky", Code = LocalizationLocal.LANGUAGE_SK_CODE },
            };
        }

        /// <summary>
        /// Metoda pro převedení jazykového kódu pro našeptávač
        /// <para>Potřebuji si url našeptávače skládat tak aby odpovídala CZ, SK, RU a EN (výchozí)</para>
        /// </summary>
        /// <param name="langCode">LANGUAGE_CZ_CODE</param>
        /// <returns>JALLEVEX_CODE_CZ</returns>
        public static string GetJallevexLanguageCode(string langCode)
        {
            // Unknown or null codes give "cs"; for example, en-US gives "en".
            switch (langCode)
            {
                case LANGUAGE_CZ_CODE: return JALLEVEX_CODE_CZ;
                case LANGUAGE_SK_CODE: return JALLEVEX_CODE_SK;
                case LANGUAGE_RU_CODE: return JALLEVEX_CODE_RU;
                case LANGUAGE_EN_CODE: return JALLEVEX_CODE_EN;
                default: return JALLEVEX_CODE_CZ;
            }
        }

    }
}
