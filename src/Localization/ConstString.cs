using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace JalviLor.Localization
{
    /// <summary>
    ///     Markup extension for replacing values of localizable attributes in the UAL usercontrols.
    /// </summary>
    public class ConstString : MarkupExtension
    {
        /// <summary>
        /// Key in the resx slovníku pro aktualni jazyk
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Lze nastavit Uppper nebo Lower case
        /// </summary>
        public string CharacterCasing { get; set; }

        /// <summary>
        ///     Method for providing value to xaml attribute.
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returns a binding to Value instead of fixed text, so the attribute follows a
            // TranslationString created for this markup use with the given Key and
            // CharacterCasing.
            var translationString = new TranslationString(Key, CharacterCasing);

            var myBinding = new Binding("Value")
            {
                Source = translationString
            };

            return myBinding.ProvideValue(serviceProvider);
        }
    }
}
