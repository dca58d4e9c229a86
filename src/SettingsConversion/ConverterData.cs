namespace Obtanix.SettingsConversion
{
    /// <summary>
    /// What one conversion run shares: the settings group being converted, whether the source
    /// settings file is partial, and the record of the conversions that wrote a value.
    /// </summary>
    public class ConverterData
    {
        public ConverterData(string settingsGroup, bool isSourceSetingsFilePartial)
        {
            SettingsGroup = settingsGroup;
            IsSourceSetingsFilePartial = isSourceSetingsFilePartial;
        }

        public string SettingsGroup { get; }
        public bool IsSourceSetingsFilePartial { get; }
        public EditSettings EditSettings { get; } = new EditSettings();
    }
}
