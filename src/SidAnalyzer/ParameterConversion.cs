/*
 * Holds the state and steps shared by the parameter checks. These cover binding the settings
 * access, converter data and map data; deciding whether a parameter is in the source, outside the
 * current settings group or absent; and producing values from the map, from defaults or by range
 * correction. Convert must run first in every subclass, because the other members read
 * SettingsAccess, SettingsFileData and MapData, which it sets. The constructor resolves the
 * parameter's range limits once, and both range checks read them. ConvertedValue and PreviousValue
 * expose the value written and the value before range correction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Obtanix.Sid;
using Obtanix.Sid.Descriptors;
using Obtanix.SidParameterMapper;
using Obtanix.SettingsConversion;

namespace Obtanix.SidAnalyzer
{
    public abstract class ParameterConversion : ParameterDifference
    {
        private RangeLimitDescriptor _parameterMaxValue;

        private RangeLimitDescriptor _parameterMinValue;

        protected IConvertible _valueToBeSet;
        protected IConvertible _previousValue;

        public IConvertible ConvertedValue { get { return _valueToBeSet; } }
        public IConvertible PreviousValue { get { return _previousValue; } }

        /// <summary>
        /// Set by Convert to the first map entry, or to null when there is no map data.
        /// </summary>
        public ConversionElement parameterMapData;

        /// <summary>
        /// Hides the base descriptor with the concrete type. The constructor's cast throws
        /// InvalidCastException for any other descriptor type.
        /// </summary>
        public new ParameterDescriptor ParameterDescriptor { get; set; }

        public override List<string> Notes => null;

        public ISettingsAccess2 SettingsAccess { get; set; }

        protected ConverterData SettingsFileData { get; set; }

        protected List<ConversionElement> MapData { get; set; }

        public ParameterConversion(string originalSidSpec, string otherSidSpec, IParameterDescriptor parameterDescriptor, List<string> settingsGroupsDescriptors) :
            base(originalSidSpec, otherSidSpec, parameterDescriptor, settingsGroupsDescriptors)
        {
            ParameterDescriptor = (ParameterDescriptor)parameterDescriptor;
            _parameterMinValue = SidDifferencesUtils.ValidateRangeLimit(ParameterDescriptor.Minimum, ParameterRangeLimitType.Minimum, ParameterDescriptor.DataTypeDescriptor, 6);
            _parameterMaxValue = SidDifferencesUtils.ValidateRangeLimit(ParameterDescriptor.Maximum, ParameterRangeLimitType.Maximum, ParameterDescriptor.DataTypeDescriptor, 6);
        }

        protected bool IsInCurrentSettingsGroup()
        {
            return SettingsGroupsDescriptors.Contains(SettingsFileData.SettingsGroup);
        }



        protected virtual bool ExistInSource(string parameterName)
        {
            return SettingsAccess.SourceSettingNames.Contains(parameterName);
        }

        protected bool IsInMapFile()
        {
            if (MapData != null)
            {
                if (MapData.Count > 0) { return true; }
            }
            return false;
        }

        public virtual ParameterExistenceState CheckParameterExistenceState()
        {
            // The non-short-circuit & evaluates both sides. With a partial source file, a
            // parameter missing from the source is treated as outside the group. Because the base
            // ConvertOutsideCurrentSettingsGroup removes only names present in the source, it
            // leaves such a parameter in the target as it is.
            if (!IsInCurrentSettingsGroup() & !SettingsFileData.IsSourceSetingsFilePartial)
            {
                return ParameterExistenceState.OutsideCurrentSettingsGroup;
            }
            else if (ExistInSource(ParameterDescriptor.Name.EscapedName))
            {
                return ParameterExistenceState.InSource;
            }
            else
            {
                if (SettingsFileData.IsSourceSetingsFilePartial)
                { return ParameterExistenceState.OutsideCurrentSettingsGroup; }
                else
                { return ParameterExistenceState.NotInSource; }
            }
        }

        public virtual void Convert(ISettingsAccess2 settingsAccess, ConversionMessages userMessages, ConverterData converterData, List<ConversionElement> mapData)
        {
            SettingsAccess = settingsAccess;
            SettingsFileData = converterData;
            MapData = mapData;

            // Reset on every call so an entry from an earlier conversion does not linger. A
            // non-null but empty map list makes the index below throw.
            parameterMapData = null;
            if (MapData != null)
            {
                parameterMapData = MapData[0];
            }
        }

        protected virtual void ConvertOutsideCurrentSettingsGroup(string targetParameterName)
        {
            if (SettingsAccess.SourceSettingNames.Contains(targetParameterName))
            {
                SettingsAccess.RemoveSettingFromTarget(targetParameterName);
            }
        }

        protected bool IsMappedValueAccessible(ConversionElement parameterMapData)
        {
            // A map is usable when its named source setting exists or its action is a constant,
            // which needs no source. A null source name is looked up as empty text.
            if (parameterMapData != null)
            {
                string sourceParameterName = "";
                if (parameterMapData.SourceParameter.Name != null)
                { sourceParameterName = parameterMapData.SourceParameter.Name; }
                if (SettingsAccess.SourceSettingNames.Contains(sourceParameterName))
                { return true; }
                else if (parameterMapData.Action.Type == ActionElementTypes.Constant)
                { return true; }
            }
            return false;
        }

        protected virtual void ValueFromMap(ref IConvertible valueToBeSet, ConversionElement parameterMapData)
        {
            switch (parameterMapData.Action.Type)
            {
                case (ActionElementTypes.Constant):
                    valueToBeSet = parameterMapData.Action.ConstantValue;
                    break;

                case (ActionElementTypes.MapValue):
                    valueToBeSet = SettingsAccess.SourceBasicSetting(parameterMapData.SourceParameter.Name).Value;
                    break;

                case (ActionElementTypes.MapEnumeration):
                    IConvertible sourceParameterValue = SettingsAccess.SourceBasicSetting(parameterMapData.SourceParameter.Name).Value;
                    foreach (MappingElement mapping in parameterMapData.Mappings.List)
                    {
                        // Without a break, the last matching mapping wins. With no match the value
                        // is unchanged, and the target value is kept as raw text.
                        if (mapping.SourceValue == sourceParameterValue.ToString())
                        {
                            valueToBeSet = mapping.TargetValue;
                        }
                    }
                    break;
            }

        }

        protected void SetDefaultValue(ref IConvertible valueToBeSet, ConversionElement parameterMapData)
        {
            // An explicit "No" in Default.FromSid selects the override value. Otherwise the
            // initial value text is used, and with no initial value the value is left as the
            // caller set it.
            if (parameterMapData != null && parameterMapData.Default.FromSid == "No")
            {
                valueToBeSet = parameterMapData.Default.OverrideValue;
            }
            else
            {
                if (ParameterDescriptor.InitialValue != null)
                {
                    valueToBeSet = ParameterDescriptor.InitialValue.ToString();
                }
            }
        }

        protected bool IsValueRangeFixed(ref IConvertible valueToBeSet, Obtanix.Sid.Descriptors.ParameterDescriptor parameterDescriptor)
        {
            // Compares through the data type using text values and clamps to the nearer limit. The
            // limits are this instance's, while the given descriptor only supplies the data type.
            // Example: limits 0 and 100 with a value of 150 yield the maximum's primitive value
            // and true.
            IBasicDataTypeDescriptor dataTypeDescriptor = (IBasicDataTypeDescriptor)parameterDescriptor.DataTypeDescriptor;
            TextValue textValueToBeSet = new TextValue(valueToBeSet.ToDouble(CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            TextValue min = new TextValue(dataTypeDescriptor.ConvertToPrimitive(_parameterMinValue.ConstantValue).ToString(CultureInfo.InvariantCulture));
            TextValue max = new TextValue(dataTypeDescriptor.ConvertToPrimitive(_parameterMaxValue.ConstantValue).ToString(CultureInfo.InvariantCulture));
            if (dataTypeDescriptor.Compare(textValueToBeSet, min) < 0 || dataTypeDescriptor.Compare(textValueToBeSet, max) > 0)
            {
                if (dataTypeDescriptor.Compare(textValueToBeSet, min) < 0)
                { valueToBeSet = dataTypeDescriptor.ConvertToPrimitive(min); }
                else if (dataTypeDescriptor.Compare(textValueToBeSet, max) > 0)
                { valueToBeSet = dataTypeDescriptor.ConvertToPrimitive(max); }
                return true;
            }
            else
                return false;
        }

        protected virtual bool IsValueRangeFixed(ref IConvertible valueToBeSet, ConversionElement parameterMapData)
        {
            // Here an out-of-range value is replaced by the default rather than clamped, and the
            // default is not checked again. Example: limits 0 and 100 with a value of -5 take the
            // map override or the initial value and return true.
            double maxValue = _parameterMaxValue.ConstantValue.AsDouble();
            double minValue = _parameterMinValue.ConstantValue.AsDouble();

            if ((valueToBeSet.ToDouble(CultureInfo.InvariantCulture) < minValue) || (valueToBeSet.ToDouble(CultureInfo.InvariantCulture) > maxValue))
            {
                SetDefaultValue(ref valueToBeSet, parameterMapData);
                return true;
            }
            else
                return false;
        }
    }
}
