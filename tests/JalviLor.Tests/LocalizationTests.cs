/*
 * Switches LocalizationLocal between English, Czech and Slovak. It checks that GetString follows
 * the current culture. It also checks that a TranslationString built with "Upper" gives the
 * uppercased text and raises PropertyChanged for Value.
 */
using System.ComponentModel;
using JalviLor.Localization;
using Xunit;

namespace JalviLor.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void SwitchingLanguageGivesEachLanguagesText()
        {
            var translation = new TranslationString("DO_Open", "Upper");
            string changed = null;
            // The handler keeps only the name of the last changed property, and the test compares
            // it after the switch to English.
            translation.PropertyChanged += (s, e) => changed = e.PropertyName;

            LocalizationLocal.Instance.SetCurrentUICulture(LocalizationLocal.LANGUAGE_EN_CODE);
            Assert.Equal("Open", LocalizationLocal.GetString("DO_Open"));
            Assert.Equal("OPEN", translation.Value);
            Assert.Equal(nameof(TranslationString.Value), changed);

            LocalizationLocal.Instance.SetCurrentUICulture(LocalizationLocal.LANGUAGE_CZ_CODE);
            Assert.Equal("Otevřít", LocalizationLocal.GetString("DO_Open"));
            Assert.Equal("OTEVŘÍT", translation.Value);

            LocalizationLocal.Instance.SetCurrentUICulture(LocalizationLocal.LANGUAGE_SK_CODE);
            Assert.Equal("Otvoriť", LocalizationLocal.GetString("DO_Open"));
        }
    }
}
