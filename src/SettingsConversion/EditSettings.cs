using System.Collections.Generic;
using Obtanix.SidAnalyzer;

namespace Obtanix.SettingsConversion
{
    /// <summary>
    /// Records each conversion that wrote a value to the target.
    /// </summary>
    public class EditSettings
    {
        public List<ParameterConversion> Selected { get; } = new List<ParameterConversion>();

        public void Select(ParameterConversion conversion)
        {
            Selected.Add(conversion);
        }
    }
}
