/*
 * Converts a parameter whose type is an enumerated integer into the target settings. Convert binds
 * shared state through the base class, picks the existence state, and takes the value from the
 * source, the map or a default. The overridden ValueFromMap turns constant and mapped text into
 * the enumeration's primitive value. The overridden range check accepts enumeration members and
 * integers within the parameter's limits, and falls back to the default for anything else. Only
 * the in-source path runs the range check and reports a change to the user messages.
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
    public class EnumeratedParameterCheck : ParameterConversion
    {
        public EnumeratedParameterCheck(string targetSidSpec, IParameterDescriptor parameterDescriptor, List<string> targetParamSettingsGroups) : 
            base("", targetSidSpec, parameterDescriptor, targetParamSettingsGroups)
        { }

        public override void Convert(ISettingsAccess2 settingsAccess, ConversionMessages userMessages, ConverterData converterData, List<ConversionElement> mapData)
        {
            base.Convert(settingsAccess, userMessages, converterData, mapData);
            // Starting at 0 means a parameter absent from the source, with no usable map and no
            // initial value, is written as 0.
            _valueToBeSet = 0;
            string parameterName = ParameterDescriptor.Name.EscapedName;
            switch (CheckParameterExistenceState())
            {
                case (ParameterExistenceState.InSource):
                    _valueToBeSet = SettingsAccess.SourceBasicSetting(parameterName).Value;
                    // Without a map entry the source value is kept as read. With one, a usable map
                    // replaces it and an unusable one falls back to SetDefaultValue.
                    if (parameterMapData != null)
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

                    // The value before the range check is kept so PreviousValue can show what was
                    // replaced when a message is raised.
                    _previousValue = _valueToBeSet;
                    if (IsValueRangeFixed(ref _valueToBeSet, parameterMapData))
                    {
                        userMessages.UpdateMessages(this);
                    }
                    SettingsAccess.AddTargetBasicSetting(parameterName, _valueToBeSet);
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
                    SettingsAccess.AddTargetBasicSetting(parameterName, _valueToBeSet);
                    SettingsFileData.EditSettings.Select(this);
                    break;

                case (ParameterExistenceState.OutsideCurrentSettingsGroup):
                    ConvertOutsideCurrentSettingsGroup(parameterName);
                    break;
            }
        }

        protected override void ValueFromMap(ref IConvertible valueToBeSet, ConversionElement parameterMapData)
        {
            switch (parameterMapData.Action.Type)
            {
                case (ActionElementTypes.Constant):
                    valueToBeSet = (ParameterDescriptor.DataTypeDescriptor as EnumeratedIntegerDescriptor).Enumeration.ConvertToPrimitive(new TextValue(parameterMapData.Action.ConstantValue));
                    break;

                case (ActionElementTypes.MapValue):
                    valueToBeSet = SettingsAccess.SourceBasicSetting(parameterMapData.SourceParameter.Name).Value;
                    break;

                // The first mapping whose source value equals the source setting's text wins. The
                // inner break leaves only the loop, and with no match the value is unchanged.
                case (ActionElementTypes.MapEnumeration):
                    IConvertible sourceParameterValue = SettingsAccess.SourceBasicSetting(parameterMapData.SourceParameter.Name).Value;
                    foreach (MappingElement mapping in parameterMapData.Mappings.List)
                    {
                        if (mapping.SourceValue == sourceParameterValue.ToString())
                        {
                            valueToBeSet = (ParameterDescriptor.DataTypeDescriptor as EnumeratedIntegerDescriptor).Enumeration.ConvertToPrimitive(new TextValue(mapping.TargetValue));
                            break;
                        }
                    }
                    break;
            }
        }

        protected override bool IsValueRangeFixed(ref IConvertible valueToBeSet, ConversionElement parameterMapData)
        {
            // maxValue starts at 0 and minValue at the parameter's maximum parsed as an integer.
            // The span tracked below is therefore widened only by members lying outside those
            // starting points.
            int maxValue = 0;
            int.TryParse(ParameterDescriptor.Maximum.ConstantValue.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out int parameterMax);
            int minValue = parameterMax;
            foreach (EnumerationDescriptor.EnumerationElement enumeration in (ParameterDescriptor.DataTypeDescriptor as EnumeratedIntegerDescriptor).Enumeration.Elements)
            {
                // A value equal to a member is accepted at once: non-integer text is matched
                // against the member's text, and integer text against its numeric value.
                if (enumeration.ToString() == valueToBeSet.ToString() && !IsInteger(valueToBeSet))
                { return false; }
                if (IsInteger(valueToBeSet) && enumeration.Value == valueToBeSet.ToInt32(CultureInfo.InvariantCulture))
                { return false; }
                int enumerationToCompare = enumeration.Value;
                if (enumerationToCompare > maxValue)
                {
                    maxValue = enumerationToCompare;
                }
                if (enumerationToCompare < minValue)
                {
                    minValue = enumerationToCompare;
                }
            }
            int.TryParse(ParameterDescriptor.Minimum.ConstantValue.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out int parameterMin);

            // An integer that is not a member passes if it lies above the largest member but
            // within the parameter maximum, below the smallest member but within the parameter
            // minimum, or inside both spans. Example: members 1, 3 and 7 with limits 0 to 10
            // accept 5 and 9, while 12 fails all three tests and is replaced by the default.
            if (int.TryParse(valueToBeSet.ToString(), out int toBeSet))
            {
                if (toBeSet > maxValue && toBeSet <= parameterMax) { return false; }
                if (toBeSet < minValue && toBeSet >= parameterMin) { return false; }
                if (toBeSet <= maxValue && toBeSet <= parameterMax && toBeSet >= minValue && toBeSet >= parameterMin) { return false; }
            }
            // Non-integer text that matched no member also ends here. The default replaces the
            // value, and true reports the change.
            SetDefaultValue(ref valueToBeSet, parameterMapData);
            return true;
        }

        /// <summary>
        /// True only for text that parses as a 32-bit integer, so text such as "3.5" or a member
        /// name counts as not an integer.
        /// </summary>
        private bool IsInteger(IConvertible valueToBeSet)
        {
            return Int32.TryParse(valueToBeSet.ToString(CultureInfo.InvariantCulture), out _);
        }
    }
}
