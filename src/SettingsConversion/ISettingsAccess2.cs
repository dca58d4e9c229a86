using System;
using System.Collections.Generic;

namespace Obtanix.SettingsConversion
{
    /// <summary>
    /// The source settings a conversion reads and the target settings it writes.
    /// </summary>
    public interface ISettingsAccess2
    {
        ICollection<string> SourceSettingNames { get; }
        BasicSetting SourceBasicSetting(string name);
        BasicSetting TargetBasicSetting(string name);

        /// <summary>
        /// Adds the setting to the target, or replaces the one of that name.
        /// </summary>
        void AddTargetBasicSetting(string name, IConvertible value);
        void AddTargetLookupTableSetting(string name, IEnumerable<IConvertible> outputValues, IDictionary<string, IEnumerable<IConvertible>> indexValues);
        void RemoveSettingFromTarget(string name);
    }
}
