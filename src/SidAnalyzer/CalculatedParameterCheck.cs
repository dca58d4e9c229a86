using System.Collections.Generic;
using Obtanix.Sid;
using Obtanix.SidParameterMapper;
using Obtanix.SettingsConversion;

namespace Obtanix.SidAnalyzer
{
    /// <summary>
    /// Converts a calculated parameter (partial, gain, rate, scaled, percent or converted), which
    /// is stored through its base parameter: the conversion is the base parameter's.
    /// </summary>
    public class CalculatedParameterCheck : ParameterConversion
    {
        private readonly NotCalculatedParameterCheck baseParameterCheck;

        public CalculatedParameterCheck(string targetSidSpec, IParameterDescriptor parameterDescriptor, NotCalculatedParameterCheck baseParameterCheck, List<string> targetParamSettingsGroups) :
            base("", targetSidSpec, parameterDescriptor, targetParamSettingsGroups)
        {
            this.baseParameterCheck = baseParameterCheck;
            baseParameterCheck.CalculatedParameterCheck = this;
        }

        public override void Convert(ISettingsAccess2 settingsAccess, ConversionMessages userMessages, ConverterData converterData, List<ConversionElement> mapData)
        {
            base.Convert(settingsAccess, userMessages, converterData, mapData);
            baseParameterCheck.Convert(settingsAccess, userMessages, converterData, mapData);
        }
    }
}
