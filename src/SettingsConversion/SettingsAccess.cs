using System;
using System.Collections.Generic;

namespace Obtanix.SettingsConversion
{
    /// <summary>
    /// Settings held in memory. The target starts as a copy of the source; the conversion checks
    /// then add, replace and remove target settings.
    /// </summary>
    public class SettingsAccess : ISettingsAccess2
    {
        private readonly Dictionary<string, object> sourceSettings = new Dictionary<string, object>();

        /// <param name="sourceSettings">Each source setting by name: a basic setting's value, or a LookupTableSetting.</param>
        public SettingsAccess(IDictionary<string, object> sourceSettings)
        {
            foreach (KeyValuePair<string, object> setting in sourceSettings)
            {
                this.sourceSettings[setting.Key] = CreateSetting(setting.Value);
                TargetSettings[setting.Key] = CreateSetting(setting.Value);
            }
        }

        /// <summary>
        /// Each target setting by name: a BasicSetting or a LookupTableSetting.
        /// </summary>
        public Dictionary<string, object> TargetSettings { get; } = new Dictionary<string, object>();

        public ICollection<string> SourceSettingNames => sourceSettings.Keys;

        private static object CreateSetting(object value)
        {
            return value is IConvertible basicValue ? new BasicSetting(basicValue) : value;
        }

        public BasicSetting SourceBasicSetting(string name)
        {
            return (BasicSetting)sourceSettings[name];
        }

        public BasicSetting TargetBasicSetting(string name)
        {
            return (BasicSetting)TargetSettings[name];
        }

        public void AddTargetBasicSetting(string name, IConvertible value)
        {
            TargetSettings[name] = new BasicSetting(value);
        }

        public void AddTargetLookupTableSetting(string name, IEnumerable<IConvertible> outputValues, IDictionary<string, IEnumerable<IConvertible>> indexValues)
        {
            TargetSettings[name] = new LookupTableSetting(outputValues, indexValues);
        }

        public void RemoveSettingFromTarget(string name)
        {
            TargetSettings.Remove(name);
        }
    }
}
