/*
 * Converts a bit-field parameter into the target settings as one boolean setting per field, named
 * as the parameter's escaped name, a hyphen and the field name. Convert first binds the shared
 * settings access and map data through the base class. It then runs a NotCalculatedParameterCheck
 * over the whole parameter and walks the fields in descriptor order. For each field, ConvertBit
 * picks the existence state, takes the value from the source, the map or a default, and writes it
 * as a boolean.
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
    public class BitFieldParameterCheck : ParameterConversion
    {
        /// <summary>
        /// Holds the map entry of the field converted last. Convert overwrites it on every pass of
        /// its loop, and it is null for a field with no matching entry.
        /// </summary>
        public ConversionElement bitFieldMapData;

        public BitFieldParameterCheck(string targetSidSpec, IParameterDescriptor parameterDescriptor, List<string> targetParamSettingsGroups) :
            base("", targetSidSpec, parameterDescriptor, targetParamSettingsGroups)
        {}

        /// <summary>
        /// Unlike the base class check, only settings-group membership and the presence of the
        /// hyphenated field key in the source decide the state. The partial-source flag is not
        /// consulted here.
        /// </summary>
        private ParameterExistenceState CheckParameterExistenceState(string bitFieldName)
        {
            if (!IsInCurrentSettingsGroup())
            {
                return ParameterExistenceState.OutsideCurrentSettingsGroup;
            }
            else if (ExistInSource(ParameterDescriptor.Name.EscapedName + "-" + bitFieldName))
            {
                return ParameterExistenceState.InSource;
            }
            else
            { return ParameterExistenceState.NotInSource; }
        }

        private void SetDefaultValue(ref IConvertible valueToBeSet, string bitFieldName, ConversionElement parameterMapData)
        {
            // With a map entry, only an explicit "No" in Default.FromSid replaces the value with
            // the override. Any other value leaves it untouched, with no fallback to the initial
            // value.
            if (parameterMapData != null)
            {
                if (parameterMapData.Default.FromSid == "No")
                { valueToBeSet = parameterMapData.Default.OverrideValue; }
            }
            else
            {
                // Without a map entry, the field's default is read out of the parameter's initial
                // value taken as a whole integer, at the position the field holds in the
                // descriptor's field array. The index stays -1 when no field has the given name.
                if (ParameterDescriptor.InitialValue != null)
                {
                    int intValue = ParameterDescriptor.InitialValue.AsInt();
                    BitFieldDescriptor[] bitFields = (ParameterDescriptor.DataTypeDescriptor as BitFieldsDescriptor).GetFields();
                    int index = -1;
                    foreach (BitFieldDescriptor bitField in bitFields)
                    {
                        if (bitField.Name == bitFieldName)
                        {
                            index = Array.IndexOf(bitFields, bitField);
                            break;
                        }
                    }
                    valueToBeSet = SidDifferencesUtils.IsBitSet(intValue, index);
                }
            }
        }

        public override void Convert(ISettingsAccess2 settingsAccess, ConversionMessages userMessages, ConverterData converterData, List<ConversionElement> mapData)
        {
            base.Convert(settingsAccess, userMessages, converterData, mapData);
            // The list holds the map entry whose sub-name is empty, or null when there is none.
            // The whole-parameter check takes that element as its own map entry through its base
            // Convert.
            List<ConversionElement> wholeParameterMapData = new List<ConversionElement>{ GetBitFieldMapData("") };
            NotCalculatedParameterCheck wholeParameterCheck = new NotCalculatedParameterCheck(OtherSidSpecfication, ParameterDescriptor, SettingsGroupsDescriptors);
            wholeParameterCheck.Convert(settingsAccess, userMessages, converterData, wholeParameterMapData);
            BitFieldDescriptor[] bitFields = (ParameterDescriptor.DataTypeDescriptor as BitFieldsDescriptor).GetFields();
            foreach (BitFieldDescriptor bitField in bitFields)
            {
                bitFieldMapData = GetBitFieldMapData(bitField.Name);
                ConvertBit(bitField.Name, bitFieldMapData);
            }
        }

        private void ConvertBit(string bitFieldName, ConversionElement bitFieldMapData)
        {
            // Resetting to 0 means a field that gets no source value, no usable map and no initial
            // value is written as false.
            _valueToBeSet = 0;
            string parameterName = ParameterDescriptor.Name.EscapedName + "-" + bitFieldName;
            switch (CheckParameterExistenceState(bitFieldName))
            {
                case (ParameterExistenceState.InSource):
                    // With no map entry the source value is copied directly. With one, the map
                    // wins when its source setting exists or its action is a constant. Otherwise
                    // the value stays 0 unless the map's default override applies.
                    if (bitFieldMapData == null)
                    {
                        _valueToBeSet = SettingsAccess.SourceBasicSetting(parameterName).Value;
                    }
                    else
                    {
                        if (IsMappedValueAccessible(bitFieldMapData))
                        {
                            ValueFromMap(ref _valueToBeSet, bitFieldMapData);
                        }
                        else if (bitFieldMapData != null)
                        {
                            SetDefaultValue(ref _valueToBeSet, bitFieldName, bitFieldMapData);
                        }
                    }
                    // Adding is tried first. If that throws, the existing target setting is
                    // updated instead, and the finally block selects this check in the edit
                    // settings either way.
                    try
                    {
                        SettingsAccess.AddTargetBasicSetting(parameterName, _valueToBeSet.ToBoolean(CultureInfo.InvariantCulture));
                    }
                    catch (Exception)
                    {
                        SettingsAccess.TargetBasicSetting(parameterName).Value = _valueToBeSet.ToBoolean(CultureInfo.InvariantCulture);
                    }
                    finally
                    {
                        SettingsFileData.EditSettings.Select(this);
                    }
                    break;

                case (ParameterExistenceState.NotInSource):
                    if (IsMappedValueAccessible(bitFieldMapData))
                    {
                        // A mapping that matches no source value keeps the default.
                        SetDefaultValue(ref _valueToBeSet, bitFieldName, bitFieldMapData);
                        ValueFromMap(ref _valueToBeSet, bitFieldMapData);
                    }
                    else
                    {
                        SetDefaultValue(ref _valueToBeSet, bitFieldName, bitFieldMapData);
                    }

                    SettingsAccess.AddTargetBasicSetting(parameterName, _valueToBeSet.ToBoolean(CultureInfo.InvariantCulture));
                    SettingsFileData.EditSettings.Select(this);
                    break;

                case (ParameterExistenceState.OutsideCurrentSettingsGroup):
                    ConvertOutsideCurrentSettingsGroup(parameterName);
                    break;
            }
        }

        /// <summary>
        /// Returns the first map entry whose target sub-name equals the field name, or null when
        /// there is no map data or no entry matches.
        /// </summary>
        private ConversionElement GetBitFieldMapData(string bitFieldName)
        {
            if (MapData != null)
            {
                foreach (ConversionElement mapEntry in MapData)
                {
                    if (mapEntry.TargetParameter.SubName == bitFieldName)
                    { return mapEntry; }
                }
            }
            return null;
        }
    }
}
