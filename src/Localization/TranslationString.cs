using System;
using System.ComponentModel;

namespace JalviLor.Localization
{
    /// <summary>
    /// Localized text of one key, which ConstString binds to; it follows language changes.
    /// </summary>
    public class TranslationString : INotifyPropertyChanged
    {
        private readonly string key;
        private readonly string characterCasing;

        public event PropertyChangedEventHandler PropertyChanged;

        public TranslationString(string key, string characterCasing)
        {
            this.key = key;
            this.characterCasing = characterCasing;
            LocalizationLocal.Instance.LanguageChanged += () => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
        }

        /// <summary>
        /// The text of the key, upper- or lower-cased when CharacterCasing says "Upper" or "Lower".
        /// </summary>
        public string Value
        {
            get
            {
                string value = LocalizationLocal.GetString(key);
                if (string.Equals(characterCasing, "Upper", StringComparison.OrdinalIgnoreCase))
                    return value.ToUpper();
                if (string.Equals(characterCasing, "Lower", StringComparison.OrdinalIgnoreCase))
                    return value.ToLower();
                return value;
            }
        }
    }
}
