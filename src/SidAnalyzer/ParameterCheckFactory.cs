/*
 * Chooses and builds the check that converts one target parameter, based on the descriptor type
 * the target document reports. The constructor registers one action per descriptor type, and each
 * action reads the factory's fields when it runs. Create therefore first fills those fields for
 * the descriptor at hand, then invokes the action, and returns what the action stored in
 * difference. Calls share these fields, so each Create call overwrites what the previous one set.
 */
using System;
using System.Collections.Generic;
using Obtanix.Sid;
using Obtanix.Sid.Descriptors;

namespace Obtanix.SidAnalyzer
{
    public class ParameterCheckFactory
    {
        private SidDocumentwSettingsGroup targetSidDoc;

        private string specification;

        private IParameterDescriptor parameterDescriptor;

        private LookupTableDescriptor lookupTableDescriptor;

        private ParameterDescriptorType parameterDescriptorType;

        /// <summary>
        /// The lambdas capture the factory instance rather than values, so they see whatever the
        /// fields hold at the moment Create invokes them.
        /// </summary>
        private Dictionary<ParameterDescriptorType, Action> parameterDescriptorTypeActions;

        private List<string> settingsGroupsOfParameter;

        private IDictionary<uint?, ParameterDescriptor> handledParameter;

        private ISidDifference difference;

        public ParameterCheckFactory(SidDocumentwSettingsGroup _targetSidDoc)
        {
            targetSidDoc = _targetSidDoc;
            specification = targetSidDoc.Specification;
            parameterDescriptorTypeActions = new Dictionary<ParameterDescriptorType, Action>();
            InitializeTypeActions();
        }

        private void InitializeTypeActions()
        {
            parameterDescriptorTypeActions[ParameterDescriptorType.CalculatedNumeric] = 
                () => { difference = CreateCalculatedParameterCheck(); };
            parameterDescriptorTypeActions[ParameterDescriptorType.NotCalculatedNumeric] =
                () => { difference = new NotCalculatedParameterCheck(specification, parameterDescriptor, settingsGroupsOfParameter); };
            parameterDescriptorTypeActions[ParameterDescriptorType.Enumeration] =
                () => { difference = new EnumeratedParameterCheck(specification, parameterDescriptor, settingsGroupsOfParameter); };
            parameterDescriptorTypeActions[ParameterDescriptorType.BitField] =
                () => { difference = new BitFieldParameterCheck(specification, parameterDescriptor, settingsGroupsOfParameter); };
            parameterDescriptorTypeActions[ParameterDescriptorType.String] =
                () => { difference = new StringParameterCheck(specification, parameterDescriptor, settingsGroupsOfParameter); };
            parameterDescriptorTypeActions[ParameterDescriptorType.LookupTable] =
                () => { difference = new LookupTableCheck(specification, lookupTableDescriptor, settingsGroupsOfParameter, handledParameter); };

        }

        private ISidDifference CreateCalculatedParameterCheck()
        {
            // A calculated parameter is converted by pairing two checks. One is a check for the
            // parameter it is derived from, built with that base parameter's own settings groups.
            // The other is a CalculatedParameterCheck for the calculated parameter itself.
            ParameterDescriptor baseParameter = targetSidDoc.GetBaseParameterDescriptor(parameterDescriptor);
            List<string> baseParameterSettingsGroups = targetSidDoc.GetParameterSettingsGroups(baseParameter);
            var baseParameterCheck = new NotCalculatedParameterCheck(specification, baseParameter, baseParameterSettingsGroups);

            return new CalculatedParameterCheck(specification, parameterDescriptor, baseParameterCheck, settingsGroupsOfParameter);
        }



        public ISidDifference Create(IParameterDescriptor _descriptor)
        {
            // The descriptor is matched by runtime type name. A lookup table is checked through
            // its output array, which also supplies the settings groups and descriptor type below.
            // A type name that matches neither case leaves the fields as the previous call set
            // them.
            switch (_descriptor.GetType().Name)
            {
                case "ParameterDescriptor":
                    parameterDescriptor = _descriptor;
                    break;
                case "LookupTableDescriptor":
                    lookupTableDescriptor = (LookupTableDescriptor)_descriptor;
                    parameterDescriptor = lookupTableDescriptor.OutputArrayDescriptor;
                    handledParameter = targetSidDoc.handledParameter;
                    break;
            }

            settingsGroupsOfParameter = targetSidDoc.GetParameterSettingsGroups(parameterDescriptor);

            parameterDescriptorType = targetSidDoc.GetParameterDescriptorType(parameterDescriptor);

            // The dictionary indexer throws when the reported type has no registered action.
            parameterDescriptorTypeActions[parameterDescriptorType].Invoke();

            return difference;
        }
    }
}
