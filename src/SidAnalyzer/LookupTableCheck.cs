/*
 * Writes a lookup table, made of one or more index arrays and one output array, into the target
 * settings when the source lacks it. The base class is built around the output array, so the
 * existence state comes from the output array's name. The setting written or removed uses the
 * table's own name. AddLookupTable reads each array element from the target settings through its
 * handle, evaluates it with the array's expression, forces each index array to increase strictly,
 * and hands all arrays to the settings access in one call. The element settings must therefore
 * already be in the target before Convert runs.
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
    public class LookupTableCheck : ParameterConversion
    {
        LookupTableDescriptor lookupTableDescriptor;

        /// <summary>
        /// Maps an element's handle to its parameter descriptor. Every array element read here must
        /// have its handle in this dictionary.
        /// </summary>
        IDictionary<uint?, ParameterDescriptor> handledParameter;

        public LookupTableCheck(string targetSidSpec, LookupTableDescriptor _lookupTableDescriptor, List<string> targetParamSettingsGroups,
                                IDictionary<uint?, ParameterDescriptor> _handledParameter) :
            base("", targetSidSpec, _lookupTableDescriptor.OutputArrayDescriptor, targetParamSettingsGroups)

        { handledParameter = _handledParameter;
          lookupTableDescriptor = _lookupTableDescriptor; }

        public override void Convert(ISettingsAccess2 settingsAccess, ConversionMessages userMessages, ConverterData converterData, List<ConversionElement> mapData)
        {
            base.Convert(settingsAccess, userMessages, converterData, mapData);
            string paramName = lookupTableDescriptor.Name.EscapedName;
            ParameterExistenceState parameterState = CheckParameterExistenceState();
            switch (parameterState)
            {
                // A table present in the source is not touched here.
                case ParameterExistenceState.InSource:
                    break;

                case ParameterExistenceState.NotInSource:
                    AddLookupTable(settingsAccess);
                    break;

                case ParameterExistenceState.OutsideCurrentSettingsGroup:
                    // Removal here does not check the source names first, unlike the base class's
                    // handling of this state.
                    SettingsAccess.RemoveSettingFromTarget(paramName);
                    break;
            }
        }

        public override List<string> Notes => null;

        private void AddLookupTable(ISettingsAccess2 settingsAccess)
        {
            IDictionary<string, IEnumerable<IConvertible>> indexArrayDictionary = new Dictionary<string, IEnumerable<IConvertible>>();
            List<IConvertible> outputArray = new List<IConvertible>();
            // Each index array is keyed by its escaped name, so two arrays with the same name
            // would make Dictionary.Add throw.
            foreach (ParameterDescriptor indexArrayDescriptor in lookupTableDescriptor.IndexArrayDescriptors)
            {
                string indexName = indexArrayDescriptor.Name.EscapedName;
                int indexArraySize = (indexArrayDescriptor.DataTypeDescriptor as MultiParameterArrayDescriptor).Size;
                IList<IConvertible> indexArrayList = new List<IConvertible>();
                IList<IConvertible> indexArrayListDefault = new List<IConvertible>();
                for (int i = 0; i < indexArraySize; i++)
                {
                    IConvertible descriptorValue = 0;
                    // Each position gets both its current target value and its descriptor default,
                    // both evaluated through the array's expression. SetMonotonicity can then fall
                    // back position by position.
                    GetMultiParameterArrayValue(ref descriptorValue, indexArrayDescriptor, i);
                    indexArrayList.Add(descriptorValue.ToString());
                    IConvertible descriptorDefaultValue = 0;
                    GetMultiParameterArrayDefaultValue(ref descriptorDefaultValue, indexArrayDescriptor, i);
                    indexArrayListDefault.Add(descriptorDefaultValue.ToString());
                }
                SetMonotonicity(ref indexArrayList, indexArrayListDefault);
                indexArrayDictionary.Add(indexName, indexArrayList);
            }
            // The output array is read the same way but is not corrected for order.
            int outputArraySize = (lookupTableDescriptor.OutputArrayDescriptor.DataTypeDescriptor as MultiParameterArrayDescriptor).Size;
            for (int i = 0; i < outputArraySize; i++)
            {
                IConvertible descriptorValue = 0;
                GetMultiParameterArrayValue(ref descriptorValue, lookupTableDescriptor.OutputArrayDescriptor, i);
                outputArray.Add(descriptorValue.ToString());
            }

            settingsAccess.AddTargetLookupTableSetting(lookupTableDescriptor.Name.EscapedName, outputArray, indexArrayDictionary);
        }

        private void GetMultiParameterArrayValue(ref IConvertible descriptorValue, ParameterDescriptor arrayDescriptor, int index)
        {
            ParameterDescriptor parameterDescriptor = GetParameterDescriptor(arrayDescriptor, index);
            // The value comes from the target settings, not the source, so it reflects whatever
            // earlier conversions wrote for that element.
            descriptorValue = SettingsAccess.TargetBasicSetting(parameterDescriptor.Name.EscapedName).Value;
            EvaluateDescriptorValue(ref descriptorValue, arrayDescriptor);
        }

        private void GetMultiParameterArrayDefaultValue(ref IConvertible descriptorValue, ParameterDescriptor arrayDescriptor, int index)
        {
            ParameterDescriptor parameterDescriptor = GetParameterDescriptor(arrayDescriptor, index);
            descriptorValue = parameterDescriptor.InitialValue.ToString();
            EvaluateDescriptorValue(ref descriptorValue, arrayDescriptor);
        }

        private ParameterDescriptor GetParameterDescriptor(ParameterDescriptor arrayDescriptor, int index)
        {
            MultiParameterArrayDescriptor descriptor = arrayDescriptor.DataTypeDescriptor as MultiParameterArrayDescriptor;
            uint? parameterHandle = descriptor.ElementDescriptors[index].CommunicationProperties.ServlinkHandle;
            return handledParameter[parameterHandle];
        }

        private void EvaluateDescriptorValue(ref IConvertible descriptorValue, ParameterDescriptor arrayDescriptor)
        {
            descriptorValue = arrayDescriptor.ExpressionDescriptor.Evaluate(new TextValue(descriptorValue.ToString(CultureInfo.InvariantCulture))).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Each pair that does not strictly increase is reset to the defaults for both positions.
        /// For example, [1,3,3,5] with defaults [0,2,4,6] becomes [1,2,4,5]. When a reset changes the
        /// first position of a pair, the pair before it is checked again.
        /// </summary>
        private void SetMonotonicity(ref IList<IConvertible> indexArray, IList<IConvertible> indexArrayDefault)
        {
            for (int i = 0; i < indexArray.Count() - 1; i++)
            {
                // The comparison is numeric, and equal neighbours count as a violation.
                if (indexArray[i].ToDouble(CultureInfo.InvariantCulture) >= indexArray[i + 1].ToDouble(CultureInfo.InvariantCulture))
                {
                    bool isFirstChanged = !indexArray[i].Equals(indexArrayDefault[i]);
                    indexArray[i] = indexArrayDefault[i];
                    indexArray[i + 1] = indexArrayDefault[i + 1];
                    // Setting i back by two lets the loop increment land on i-1, which rechecks
                    // the pair the changed value now belongs to. Example: [1,5,3,7] with defaults
                    // [0,2,4,6] resets positions 1 and 2 to 2 and 4. The loop then goes back to
                    // check 1 against 2 and ends with [1,2,4,7].
                    if (isFirstChanged && i > 0) { i -= 2; }
                }
            }

        }
    }
}
