/*
 * Converts a plain numeric parameter into a target setting written as a double. Convert binds
 * shared state through the base class and reads the existence state once. It then takes the value
 * from the source, the map or a default before clamping it into the parameter's range. A
 * calculated check can be attached through CalculatedParameterCheck, and HasCalc reports whether
 * one is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Obtanix.Sid;
using Obtanix.Sid.Descriptors;
using Obtanix.SidParameterMapper;
using Obtanix.SettingsConversion;

namespace Obtanix.SidAnalyzer
{
    public class NotCalculatedParameterCheck : ParameterConversion
    {
        public ParameterConversion CalculatedParameterCheck { get; set; }

        /// <summary>
        /// True once a check has been assigned to CalculatedParameterCheck.
        /// </summary>
        public bool HasCalc
        {
            get
            {
                if (this.CalculatedParameterCheck == null)
                    return false;
                else
                    return true;
            }
        }

        public NotCalculatedParameterCheck(string targetSidSpec, IParameterDescriptor parameterDescriptor, List<string> targetParamSettingsGroups) :
            base("", targetSidSpec, parameterDescriptor, targetParamSettingsGroups)
        {}

        public override void Convert(ISettingsAccess2 settingsAccess, ConversionMessages userMessages, ConverterData converterData, List<ConversionElement> mapData)
        {
            base.Convert(settingsAccess, userMessages, converterData, mapData);
            _valueToBeSet = 0;
            string parameterName = ParameterDescriptor.Name.EscapedName;
            ParameterExistenceState paramExistenceState = CheckParameterExistenceState();
            if (paramExistenceState == ParameterExistenceState.InSource)
            {
                // The source value is read first. With map data, the mapped value replaces it when
                // the map can be applied, otherwise the default does.
                _valueToBeSet = SettingsAccess.SourceBasicSetting(parameterName).Value;
            }
            switch (paramExistenceState)
            {
                case (ParameterExistenceState.InSource):
                    if (IsMappedValueAccessible(parameterMapData))
                    {
                        ValueFromMap(ref _valueToBeSet, parameterMapData);
                    }
                    else if (parameterMapData != null)
                    {
                        SetDefaultValue(ref _valueToBeSet, parameterMapData);
                    }
                    // The value before clamping is kept for PreviousValue. In this branch the
                    // clamp's result is not reported to the user messages.
                    _previousValue = _valueToBeSet;
                    IsValueRangeFixed(ref _valueToBeSet, ParameterDescriptor);
                    SettingsAccess.AddTargetBasicSetting(parameterName, _valueToBeSet.ToDouble(CultureInfo.InvariantCulture));
                    SettingsFileData.EditSettings.Select(this);
                    break;

                case (ParameterExistenceState.NotInSource):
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
                    _previousValue = _valueToBeSet;
                    // An out-of-range default is clamped to the nearer limit, and the clamp is
                    // reported to the user messages.
                    if (IsValueRangeFixed(ref _valueToBeSet, ParameterDescriptor))
                    {
                        userMessages.UpdateMessages(this);
                    }
                    SettingsAccess.AddTargetBasicSetting(parameterName, _valueToBeSet.ToDouble(CultureInfo.InvariantCulture));
                    SettingsFileData.EditSettings.Select(this);
                    break;

                case (ParameterExistenceState.OutsideCurrentSettingsGroup):
                    ConvertOutsideCurrentSettingsGroup(parameterName);
                    break;
            }
        }
    }
}
