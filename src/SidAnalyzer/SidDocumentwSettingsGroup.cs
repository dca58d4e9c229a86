using System.Collections;
using System.Collections.Generic;
using System.IO;
using Obtanix.Sid;
using Obtanix.Sid.Descriptors;

namespace Obtanix.SidAnalyzer
{
    /// <summary>
    /// Settings-group aware view of a SID document.
    /// </summary>
    public interface SidDocumentwSettingsGroups : ISidDocument
    {
        /// <summary>
        /// Compare the settings groups of this SidDocument to another. Report any differences to the given callback handler.
        /// </summary>
        /// <param name="otherSidDocument">Sid Document that contains other settings groups.</param>
        /// <param name="differencesCallback">Callback handler that processes detected differences.</param>
        void CompareSettingsGroups(SidDocument otherSidDocument, ISidDifferencesCallback differencesCallback);
    }
    /// <summary>
    /// Processes a Sid file definition and stores needed descriptors to return.
    /// </summary>
    public class SidDocumentwSettingsGroup : SidDocument, SidDocumentwSettingsGroups
    {
        /// <summary>
        /// Store the settings groups that each parameter belongs to.
        /// Allows a parameter to belong to more than one settings group.
        /// </summary>
        Dictionary<string, List<string>> settingsGroups;

        /// <summary>
        /// Store the parameter descriptor of all parameters that have a base numeric representation.
        /// This provides an alternative way to view the named parameter in this sid file.
        /// Example Parameters with this relationship are: Rate, Gain, Scaled, and Converted parameters.
        /// These parameters and PartialStuff and Percent parameters are called calculated parameters.
        /// Mapping Actuator.CurrentDemand.PartialOutput is not the same as mapping Actuator.CurrentDemand.Percent.
        /// Mapping to ordinary parameters is okay.
        /// </summary>
        Dictionary<string, ParameterDescriptor> baseParameter;

        /// <summary>
        /// Store as a dictionary the descriptors returned by the SID reader ParameterDescriptors but only for the parameters
        /// that Servlink can use to read or write.
        /// Helps in the mapping of SIDs to each other.
        /// Parameter descriptors for mapping a SID to another are stored in the ParameterDescriptors dictionary.
        /// This dictionary stores one per ServLink handle, whereas the ParameterDescriptors dictionary stores one per sid file properties page parameter. (Eg RS485ModbusOut1.LssAddress)
        /// </summary>
        public Dictionary<uint?, ParameterDescriptor> handledParameter;

        /// <summary>
        /// Store as a dictionary the parameter descriptors and their type.
        /// </summary>
        Dictionary<string, ParameterDescriptorType> parameterDescriptorType;
        #region Dictionary Constants
        /// <summary>
        /// Only the default group name is used in the code shown. It is handed out for parameters
        /// that belong to no group.
        /// </summary>
        private const string noneSettingsGroupName = "No Groups";
        private const string defaultSettingsGroupName = "User Configuration";
        #endregion
        #region Construction
        /// <summary>
        /// Constructs an instance of a SidDocumentwSettingGroups
        /// </summary>
        /// <param name="inStream">Stream with the XML file.</param>
        public SidDocumentwSettingsGroup(Stream inStream) : base(inStream)
        {
            // Runs after the base constructor has parsed the document, because every lookup below
            // reads the descriptor dictionaries it fills.
            Initialize();

        }//constructor

        /// <summary>
        /// Constructs an instance of a SidDocumentwSettingGroups
        /// </summary>
        /// <param name="sidFilePath">Path to the XML file.</param>
        public SidDocumentwSettingsGroup(string sidFilePath) : base(sidFilePath)
        {
            Initialize();
        }//constructor

        /// <summary>
        /// Initializer
        /// </summary>
        void Initialize()
        {
            // Order matters: SelectParameterTypes calls HasCalculatedParameter, which reads
            // baseParameter. SelectBaseParameters must therefore finish before
            // SelectParameterTypes runs.
            settingsGroups = new Dictionary<string, List<string>>();
            SelectSettingsGroups();

            baseParameter = new Dictionary<string, ParameterDescriptor>();
            SelectBaseParameters();

            handledParameter = new Dictionary<uint?, ParameterDescriptor>();
            SelectHandledParameters();

            parameterDescriptorType = new Dictionary<string, ParameterDescriptorType>();
            SelectParameterTypes();
        }
        #endregion Construction

        #region Public
        /// <summary>
        /// Return the settings groups that a parameter belongs to.
        /// If nontrivial settings groups are found below then insert them into the settingsGroups parameter
        /// in function SelectSettings
        /// If no settings groups are found then use the default settings group as an argument.
        /// A parameter can be in more than one settings group.
        /// </summary>
        /// <param name="parameterDescriptor">Name of the given parameter.</param>
        /// <returns>List of strings for the given parameter. List contains at least the default settings group name as a member of the list.</returns>
         public List<string> GetParameterSettingsGroups(IParameterDescriptor parameterDescriptor)
        {
            // Keyed by escaped name. A parameter in no group gets a new list holding only "User
            // Configuration". A found list is the stored instance, so a caller that changes it
            // changes the dictionary.
            if (!settingsGroups.TryGetValue(parameterDescriptor.Name.EscapedName, out List<string> settingsGroupNames))
            {
                settingsGroupNames = new List<string>();
                settingsGroupNames.Add(defaultSettingsGroupName);
            }
            return settingsGroupNames;
        }//GetParameterSettingsGroups

        /// <summary>
        /// Given a parameter descriptor, return the base parameter descriptor if it exists.
        /// Otherwise the given parameter descriptor. Returns a base parameter descriptor if the parameter descriptor
        /// has a alternative numeric representation such as Gain, Rate, Scaled or Converted versions.
        /// </summary>
        /// <param name="parameterDescriptor">Some parameter name.</param>
        /// <returns>A Base parameter descriptor, or the given parameter descriptor if it does not have one.</returns>
        public ParameterDescriptor GetBaseParameterDescriptor(IParameterDescriptor parameterDescriptor)
        {
            // Keyed by Name.ToString(), not by the escaped name that settingsGroups uses.
            if (baseParameter.TryGetValue(parameterDescriptor.Name.ToString(), out ParameterDescriptor descriptor))
            {
                return descriptor;
            }
            // The cast throws InvalidCastException for an IParameterDescriptor that is not a
            // ParameterDescriptor.
            return (ParameterDescriptor)parameterDescriptor;
        }//GetBaseParameterDescriptor

        /// <summary>
        /// Return the parameter descriptor given a ServLink handle.  Null for none.
        /// </summary>
        /// <param name="handle"></param>
        /// <returns>The descriptor corresponding to the handle, or null if the handle is not found.</returns>
        public ParameterDescriptor GetParameterDescriptorFromHandle(uint? handle)
        {
            if (handle != null && handledParameter.TryGetValue(handle, out ParameterDescriptor handledParameterDescriptor))
            {
                return handledParameterDescriptor;
            }
            return null;
        }//GetParameterDescriptorFromHandle

        /// <summary>
        /// Return whether the parameter descriptor given has a calculated numeric representation.
        /// </summary>
        /// <param name="parameterDescriptor">Some Parameter Descriptor.</param>
        /// <returns>True if BaseParameter contains the parameter descriptor. False if it does not.</returns>
        public bool HasCalculatedParameter(ParameterDescriptor parameterDescriptor)
        {
            // ContainsValue is a linear scan. It is true only when this descriptor was recorded as
            // the base of some derived parameter.
            return baseParameter.ContainsValue(parameterDescriptor);
        }//HasCalculatedParameter

        /// <summary>
        /// Return whether the parameter descriptor given is calculated from a base parameter.
        /// </summary>
        /// <param name="parameterDescriptor">Some Parameter Descriptor.</param>
        /// <returns>True if BaseParameter contains the parameter name. False if it does not.</returns>
        public bool HasBaseParameter(ParameterDescriptor parameterDescriptor)
        {
            // True only for a derived parameter whose base was found in SelectBaseParameters.
            return baseParameter.ContainsKey(parameterDescriptor.Name.ToString());
        }//HasBaseParameter

        /// <summary>
        /// Return the parameter's type using the dictionary created in the class initializer.
        /// </summary>
        /// <param name="parameterDescriptor">Some parameter descriptor</param>
        /// <returns>The type of parameter in the enumeration.</returns>
        public ParameterDescriptorType GetParameterDescriptorType(IParameterDescriptor parameterDescriptor)
        {
            if (parameterDescriptorType.TryGetValue(parameterDescriptor.Name.ToString(), out ParameterDescriptorType paraDescriptorType))
            {
                return paraDescriptorType;
            }
            return ParameterDescriptorType.Unknown;
        }

        /// <summary>
        /// Compare the settings groups of this SidDocument to another. Report any differences to the given callback handler.
        /// </summary>
        /// <param name="otherSidDocument">Sid Document that contains other settings groups.</param>
        /// <param name="differencesCallback">Callback handler that processes detected differences.</param>
        public void CompareSettingsGroups(SidDocument otherSidDocument, ISidDifferencesCallbackExtended differencesCallback)
        {
            foreach (ParameterDescriptor iterationPD in ParameterDescriptors.Values)
            {
                ParameterDescriptor otherPD = (ParameterDescriptor)otherSidDocument.ParameterDescriptors[iterationPD.Name.ToString()];
                if (otherPD == null)
                { continue; }
                // The other document's settings groups of the parameter; the default one when it is in none.
                HashSet<string> otherSettingsGroups = new HashSet<string>();
                foreach (GroupDescriptor groupDescriptor in otherSidDocument.GroupDescriptors.Values)
                {
                    foreach (ParameterName parameterName in groupDescriptor.ParameterNames)
                    {
                        if (parameterName.EscapedName == iterationPD.Name.EscapedName)
                        { otherSettingsGroups.Add(groupDescriptor.ToString()); }
                    }
                }
                if (otherSettingsGroups.Count == 0)
                { otherSettingsGroups.Add(defaultSettingsGroupName); }
                if (!otherSettingsGroups.SetEquals(GetParameterSettingsGroups(iterationPD)))
                {
                    differencesCallback.ParameterChanged(iterationPD, otherPD, new List<ParameterDifferenceTypeExtended>() { ParameterDifferenceTypeExtended.SettingsGroup });
                }
            }
        }

        public void CompareSettingsGroups(SidDocument otherSidDocument, ISidDifferencesCallback differencesCallback)
        {
            // ParameterDifferenceType has no settings-group kind, so only an extended callback hears the differences.
            if (differencesCallback is ISidDifferencesCallbackExtended extendedCallback)
            {
                CompareSettingsGroups(otherSidDocument, extendedCallback);
            }
        }//CompareSettingsGroups

        /// <summary>
        /// Selects settings from the parameters in this Sid Document categorized using the differencesCallback class.
        /// Typically the parameters are stored in a new container app's converter data. The Converter Data Class is
        /// further categorized depending upon the available modules of the container app and its Sid.
        /// </summary>
        /// <param name="differencesCallback"></param>
        public void SelectSettings(ISidDifferencesCallbackExtended differencesCallback)
        {
            // Every descriptor is classified with the single difference kind RangeToCheck.
            List<ParameterDifferenceTypeExtended> settingToClassify = new List<ParameterDifferenceTypeExtended>() { ParameterDifferenceTypeExtended.RangeToCheck };
            // Each value is cast to ParameterDescriptor; any other entry type throws.
            foreach (DictionaryEntry item in ParameterDescriptors)
            {
                differencesCallback.ClassifySettings((ParameterDescriptor)item.Value, settingToClassify);
            }
            foreach (DictionaryEntry item in LookupTableDescriptors)
            {
                differencesCallback.ClassifySettings((LookupTableDescriptor)item.Value, settingToClassify);
            }
        }//SelectSettings
        #endregion Public

        #region SidDocumentwSettingsGroups
        #region General
        /// <summary>
        /// Select the list of settings groups that each parameter is a member of.
        /// Uses the member variable settingsGroups.
        /// </summary>
        void SelectSettingsGroups()
        {
            foreach (GroupDescriptor groupDescriptor in GroupDescriptors.Values)
            {

                foreach (ParameterName parameterName in groupDescriptor.ParameterNames)
                {
                    // The first group seen creates the list. A parameter in n groups gets n names,
                    // and it gets a repeated name if a group lists it twice.
                    if (!settingsGroups.TryGetValue(parameterName.EscapedName, out _))
                    {
                        settingsGroups[parameterName.EscapedName] = new List<string>();
                    }

                    settingsGroups[parameterName.EscapedName].Add(groupDescriptor.ToString());
                }
            }
        }//SelectSettingsGroups

        /// <summary>
        /// Determine the base parameters of derived parameters from the descriptor dictioinary.
        /// Uses member variable baseParameter
        /// </summary>
        void SelectBaseParameters()
        {
            // Nested scan, O(n²) in the parameter count. For each derived parameter, the first
            // non-derived parameter whose escaped name equals the expression's parameter name
            // becomes its base. Derived parameters with no expression or no match get no entry.
            foreach (ParameterDescriptor iterationPD in ParameterDescriptors.Values)
            {

                if (iterationPD.IsDerived)//this can be a partial, gain, rate, scaled, percent, or converted parameter
                {
                    foreach (ParameterDescriptor iterationPD2 in ParameterDescriptors.Values)
                    {
                        if (!iterationPD2.IsDerived)
                        {
                            if (iterationPD.ExpressionDescriptor != null)
                            {
                                if (iterationPD.ExpressionDescriptor.ParameterName != null)
                                {
                                    if (iterationPD.ExpressionDescriptor.ParameterName.EscapedName ==
                                        iterationPD2.Name.EscapedName)
                                    {
                                        baseParameter[iterationPD.Name.ToString()] = iterationPD2;
                                        break;
                                    }//names are equal
                                }//looking for the base parameter name for the exp
                            }//exp exists
                        }//iterationPD2 is not derived
                    }//foreach
                }//iterationPD is derived
            }//foreach
        }//SelectBaseParameters

        /// <summary>
        /// Select the parameter descriptors that can be used to read/write from Servlink (exclude derived
        /// and read-only parameters)
        /// Store it in a dictionary for fast lookup.
        /// Uses member variable handledParameter.
        /// </summary>
        void SelectHandledParameters()
        {
            foreach (ParameterDescriptor iterationPD in ParameterDescriptors.Values)
            {
                if (!iterationPD.IsDerived)//this is a base parameter - meaning it has its own handle, like Demand.FinalDemand
                {
                    //Selecting parameter descriptors where the ServlinkHandle is not read only.
                    if (!(iterationPD.IsReadOnly))
                    {
                        // A later parameter with the same handle replaces an earlier one. A null
                        // handle throws ArgumentNullException.
                        handledParameter[iterationPD.CommunicationProperties.ServlinkHandle] = iterationPD;
                    }//if !isReadOnly
                }//if !isdDerivedParameter
            }//foreach
        }//SelectHandledParameters

        /// <summary>
        /// Select the parameter descriptor type and store it in a dictionary for fast lookup.
        /// Uses member variable parameterDescriptorType.
        /// </summary>
        void SelectParameterTypes()
        {
            foreach (ParameterDescriptor iterationPD in ParameterDescriptors.Values)
            {
                // The first matching branch wins. Anything that is not a setting, or a structure
                // field that is not a setting, is Other. A setting that is the base of a derived
                // parameter is BaseNumeric before its data type is even looked at.
                if (!(iterationPD == null || iterationPD.IsSetting) ||
                   (iterationPD is StructureFieldParameterDescriptor && !iterationPD.IsSetting))
                {
                    parameterDescriptorType[iterationPD.Name.ToString()] = ParameterDescriptorType.Other;
                }
                else if (HasCalculatedParameter(iterationPD))
                {
                    parameterDescriptorType[iterationPD.Name.ToString()] = ParameterDescriptorType.BaseNumeric;
                }
                else if (iterationPD.IsDerived)
                {
                    // Derived bit fields get no entry, so GetParameterDescriptorType returns
                    // Unknown for them.
                    if (iterationPD.DataTypeDescriptor is IBitFieldDataTypeDescriptor)
                    {
                        //DO NOTHING -- THESE ARE DETERMINED BY THE BASE PARAMETER
                    }
                    else if (iterationPD.IsDerived)//we know its a CalculatedNumeric but haven't found the base parameter
                    {
                        parameterDescriptorType[iterationPD.Name.ToString()] = ParameterDescriptorType.CalculatedNumeric;
                    }
                    else { } //don't add it - the base parameter is all that is needed.
                }
                else if (iterationPD.DataTypeDescriptor is EnumeratedIntegerDescriptor)
                {
                    parameterDescriptorType[iterationPD.Name.ToString()] = ParameterDescriptorType.Enumeration;
                }
                else if (iterationPD.DataTypeDescriptor is BitFieldsDescriptor)
                {
                    parameterDescriptorType[iterationPD.Name.ToString()] = ParameterDescriptorType.BitField;
                }//bit field
                else if (iterationPD.DataTypeDescriptor is StringDescriptor)
                {
                    parameterDescriptorType[iterationPD.Name.ToString()] = ParameterDescriptorType.String;
                }
                else
                {
                    // A plain numeric with neither minimum nor maximum gets no entry, so it reads
                    // back as Unknown.
                    if (iterationPD.Minimum != null || iterationPD.Maximum != null)
                    {
                        parameterDescriptorType[iterationPD.Name.ToString()] = ParameterDescriptorType.NotCalculatedNumeric;
                    }
                    else { } //didn't fall into any of the above categories
                }
            }//foreach
            // Lookup tables are added after parameters, so a table with the same name replaces the
            // parameter's type.
            foreach (LookupTableDescriptor iterationLT in LookupTableDescriptors.Values)
            {
                if (iterationLT.IsSetting)
                {
                    parameterDescriptorType[iterationLT.Name.ToString()] = ParameterDescriptorType.LookupTable;
                }//isSetting
            }//foreach
        }//SelectParameterTypes
        #endregion General
        #endregion SidDocumentwSettingsGroups
    } //class
} //namespace Obtanix.SidAnalyzer
