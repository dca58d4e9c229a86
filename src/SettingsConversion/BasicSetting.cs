using System;

namespace Obtanix.SettingsConversion
{
    /// <summary>
    /// A setting that holds one value.
    /// </summary>
    public class BasicSetting
    {
        public BasicSetting(IConvertible value)
        {
            Value = value;
        }

        public IConvertible Value { get; set; }
    }
}
