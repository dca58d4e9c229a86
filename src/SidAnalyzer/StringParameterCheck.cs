/*
 * Converts one string parameter into the target settings. After the base conversion, the value to
 * set starts empty and then depends on where the parameter exists. If it is in the source, the
 * value is copied directly when there is no map data, taken from the map when the mapped value is
 * reachable, or set by SetDefaultValue otherwise. If it is not in the source, SetDefaultValue runs
 * and the map may then replace the result. If it is outside the current settings group, a separate
 * conversion runs.
 */
using System.Collections.Generic;
using Obtanix.Sid;
using Obtanix.SidParameterMapper;
using Obtanix.SettingsConversion;

namespace Obtanix.SidAnalyzer
{
    public class StringParameterCheck : ParameterConversion
    {
        public StringParameterCheck(string targetSidSpec,
			                        IParameterDescriptor parameterDescriptor,
			                        List<string> targetParamSettingsGroups) : base("", targetSidSpec, parameterDescriptor, targetParamSettingsGroups)
        { }

        public override void Convert(ISettingsAccess2 settingsAccess,
			                         ConversionMessages userMessages,
			                         ConverterData converterData,
                                     List<ConversionElement> mapData)
        {
            base.Convert(settingsAccess, userMessages, converterData, mapData);
            // Resetting here means a value left over from an earlier call cannot reach
            // AddTargetBasicSetting.
            _valueToBeSet = "";
            string targetParameterName = ParameterDescriptor.Name.EscapedName;
            string defaultValue = "";
            if (ParameterDescriptor.InitialValue != null)
            {
                defaultValue = ParameterDescriptor.InitialValue.ToString();
            }

            ParameterExistenceState parameterExistenceState = CheckParameterExistenceState();
            // BaseInSource and BaseNotInSource match no case, so for them nothing is added to the
            // target settings or selected.
            switch (parameterExistenceState)
            {
                case ParameterExistenceState.InSource:
                    if (parameterMapData == null)
                    {
                        // With no map data, the source setting with the same escaped name is
                        // copied unchanged.
                        _valueToBeSet = SettingsAccess.SourceBasicSetting(targetParameterName).Value;
                    }
                    else
                    {
                        if (IsMappedValueAccessible(parameterMapData))
                        {
                            ValueFromMap(ref _valueToBeSet, parameterMapData);
                        }
                        else
                        {
                            SetDefaultValue(ref _valueToBeSet, parameterMapData);
                        }
                    }

                    // Only the InSource and NotInSource branches store a target setting and select
                    // this check in the edit settings.
                    SettingsAccess.AddTargetBasicSetting(targetParameterName, _valueToBeSet);
                    this.SettingsFileData.EditSettings.Select(this);
                    break;

                case ParameterExistenceState.NotInSource:
                    if (IsMappedValueAccessible(parameterMapData))
                    {
                        // A mapping that matches no source value keeps the default.
                        SetDefaultValue(ref _valueToBeSet, parameterMapData);
                        ValueFromMap(ref _valueToBeSet, parameterMapData);
                    }
                    else
                    {
                        SetDefaultValue(ref _valueToBeSet, parameterMapData);
                    }
                    SettingsAccess.AddTargetBasicSetting(targetParameterName, _valueToBeSet);
                    this.SettingsFileData.EditSettings.Select(this);
                    break;

                case ParameterExistenceState.OutsideCurrentSettingsGroup:
                    ConvertOutsideCurrentSettingsGroup(targetParameterName);
                    break;
            }
        }
    }
}
