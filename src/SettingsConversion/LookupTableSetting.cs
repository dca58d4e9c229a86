using System;
using System.Collections.Generic;

namespace Obtanix.SettingsConversion
{
    /// <summary>
    /// A lookup table's setting: its output values and its index values by index-array name.
    /// </summary>
    public class LookupTableSetting
    {
        public LookupTableSetting(IEnumerable<IConvertible> outputValues, IDictionary<string, IEnumerable<IConvertible>> indexValues)
        {
            OutputValues = outputValues;
            IndexValues = indexValues;
        }

        public IEnumerable<IConvertible> OutputValues { get; }
        public IDictionary<string, IEnumerable<IConvertible>> IndexValues { get; }
    }
}
