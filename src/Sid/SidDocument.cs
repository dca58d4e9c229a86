/*
 * Defines the contracts for a SID document (its descriptors, flags and protocol settings), for a
 * provider and an event-driven reader of such documents, for a callback that reports parameter
 * differences, and for data-type descriptors. SidDocument implements the document contract from
 * XML. Its constructor loads the whole document once and turns the root's Parameter, LookupTable
 * and Group children into dictionaries keyed by name. Each lookup table's index and output arrays
 * are also registered by name in the array dictionary. Settings is built once at construction,
 * while the flag and scalar properties read root attributes again on every access.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using Obtanix.Sid.Descriptors;
using Obtanix.Utility;

namespace Obtanix.Sid
{
    /// <summary>
    /// Signature of ISidReader.ProgressChanged; the handler receives a total entry count and a
    /// current count and returns a bool.
    /// </summary>
    public delegate bool ProgressDelegate(uint totalEntries, int count);

    /// <summary>
    /// Read-only view of one SID document: its identity, protocol choice, name-keyed descriptor
    /// dictionaries and feature flags. The dictionaries are non-generic, so callers cast keys and
    /// values themselves.
    /// </summary>
    public interface ISidDocument:IDisposable
    {
        string Specification { get; }
        ApplicationIdentifier Identifier { get; }
        /// <summary>
        /// Nullable so that a document without an address can report none; SidDocument returns null
        /// when the root has no IdentifierAddress attribute.
        /// </summary>
        uint? IdentifierAddress { get; }
        string ApplicationDescription { get; }

        NonVolatileProtocolType NonVolatileProtocol { get; }

        IDictionary ParameterDescriptors { get; }
        IDictionary LookupTableDescriptors { get; }
        IDictionary ArrayDescriptors { get; }
        IEnumerable<IParameterDescriptor> Settings { get; }
        SecurityDescriptor SecurityDescriptor { get; }
        bool SupportsServlinkSecurity { get; }
        bool SupportsXcpSecurity { get; }
        IDictionary GroupDescriptors { get; }
        bool SupportsGroups { get; }
        IDictionary FunctionDescriptors { get; }
        IDictionary EventStatusDescriptors { get; }
        IDictionary BitVectorEventDescriptors { get; }
        IDictionary LogicManagerDescriptors { get; }
        Dictionary<ParameterName, StructureParameterDescriptor> StructureParameterDescriptors { get; }
        IFunctionDescriptor NonVolatileGroupSaveFunction { get; }
        FunctionDescriptor NonVolatileGroupPrepareFunction { get; }
        bool StrictSpecificationCompatibility { get; }
        bool AllowPartialSettingsCreation { get; }
        bool AllowSettingsGroupCombinations { get; }
        bool EnforceStrictSettingsConversion { get; }
        bool AllowSettingsCreationFromDefaultValues { get; }
        uint[] NonVolatileGroupIds { get; }
        bool IsMostSignificantByteFirst { get; }
        XcpApplicationProtocolConfiguration XcpApplicationProtocolConfiguration { get; }
        FunctionCommandDescriptor LockIOCommand { get; }
        bool SupportsShutdownDefinition { get; }
    }//interface

    /// <summary>
    /// Source of SID documents: it looks one up by application identifier, collects those matching
    /// a set of specification strings, opens one from a file path, or drives an ISidReader for an
    /// application.
    /// </summary>
    public interface ISidDocumentProvider : IDisposable
    {
        bool IsOneAndOnlySidProvider { get; }
        ISidDocument GetSidDocument(ApplicationIdentifier identifier);
        Dictionary<string, ISidDocument> GetAllCompatibleSidDocuments(string[] specifications);
        List<ISidDocument> GetFirstCompatibleSidDocuments(string[] specifications);
        SidFileProperties[] GetSidFileProperties();
        ISidDocument OpenSidDocument(string sidFilePath);
        void ReadSidFile(ISidReader _sidReader, ApplicationIdentifier ApplicationId);
    }

    public interface ISidReader
    {
        // This function is called when sid file exist
        event ProgressDelegate ProgressChanged;
        // This function is called when sid file exist
        event Action<ISidDocument> Finished;
        // This function is called when sid file doesn't exist or when unknown error (exception) happened while reading sid.
        event Action<string> Error;

        // This function is called to know whether this app has SID or not. This is called first before Read method.
        // If there is no sid for this app, then we shouldn't call read method at all.
        void IsSidAvailable(Action<bool> isSidAvailableDelegate);

        // This function sends request to read the SID files
        // It allows this function to be asynchronous by using delegation for the return
        void Read(string sidFilePath);
    }

    /// <summary>
    /// Receives the results of comparing a reference document with another. A removed parameter
    /// comes from the other document, an added one from the reference, and a changed one arrives
    /// with both descriptors and the kinds of difference found.
    /// </summary>
    public interface ISidDifferencesCallback
    {
        void ParameterRemoved(IParameterDescriptor otherParameterDescriptor);
        void ParameterAdded(IParameterDescriptor referenceParameterDescriptor);
        void ParameterChanged(IParameterDescriptor referenceParameterDescriptor, IParameterDescriptor otherParameterDescriptor, IEnumerable<ParameterDifferenceType> differences);
    }

    public interface IParameterDescriptor
    {
        ParameterName Name { get;}
        bool SupportsTextSearch { get; }
        bool IsHidden { get; }
    }

    /// <summary>
    /// Kinds of change passed to ISidDifferencesCallback.ParameterChanged.
    /// ParameterDifferenceTypeExtended repeats these five in the same order and adds SettingsGroup
    /// and RangeToCheck.
    /// </summary>
    public enum ParameterDifferenceType
    {
        AccessType,
        DataType,
        Expression,
        RangeLimit,
        Security
    }

    /// <summary>
    /// Internal six-value access set; the public AccessType below has four values.
    /// </summary>
    internal enum LegacyAccessType
    {
        ReadOnly,
        ReadWrite,
        DeviceOnlyWrite,
        HiddenWrite,
        HiddenRead,
        DeviceOnlyHiddenWrite
    }

    public enum AccessType
    {
        ReadOnly,
        ReadWrite,
        DeviceOnlyWrite,
        ProgramOnlyWrite
    }

    /// <summary>
    /// Numbering starts at 1, so the default value 0 names no member.
    /// </summary>
    public enum SecurityProtocolType
    {
        Servlink = 1,
        DeviceAsPasswordDatabase = 2
    }

    /// <summary>
    /// Numbering starts at 1, so the default value 0 names no member;
    /// SidDocument.NonVolatileProtocol yields that 0 when the attribute is absent.
    /// </summary>
    public enum NonVolatileProtocolType
    {
        NonVolatileGroup = 1,
        ServlinkSaveValues = 2,
        None = 3,
        LegacyNonVolatileGroup1 = 4,
        LegacyNonVolatileGroup2 = 5,
        LegacyNonVolatileGroup3 = 6
    }

    /// <summary>
    /// Collects error, warning and information texts and exposes a count for each kind;
    /// ErrorsAsString gives the errors as one string.
    /// </summary>
    public interface IUserMessages
    {
        void AddError(string error);
        void AddWarning(string warning);
        void AddInformation(string information);

        bool ContainsMessages { get; }
        int ErrorCount { get; }
        int WarningCount { get; }
        int InformationCount { get; }
        string ErrorsAsString { get; }
    }
}

namespace Obtanix.Sid.Descriptors
{
    /// <summary>
    /// Common contract for a value type: it creates, parses and compares TextValue values, reads
    /// and writes them on a DataStream, writes its Servlink type id, and supplies default range
    /// limits.
    /// </summary>
    public interface IDataTypeDescriptor
    {
        RangeLimitDescriptor DefaultMinimumRangeLimit();
        RangeLimitDescriptor DefaultMaximumRangeLimit();
        int ByteCount { get; }
        TextValue CreateValue(string value);
        bool CanParse(TextValue inputValue);
        bool IsPartialInputValid(TextValue inputValue);
        bool SupportsTextSearch { get; }
        bool IsRangeConstrained(RangeLimitDescriptor minimum, RangeLimitDescriptor maximum);
        void WriteValueToStream(TextValue value, DataStream dataStream);
        TextValue ReadValueFromStream(DataStream dataStream);
        void WriteServlinkTypeIdToStream(DataStream dataStream);
        int Compare(TextValue value1, TextValue value2);
    }

    /// <summary>
    /// A basic type converts a value to one IConvertible, while the compound type below gives an
    /// array of them.
    /// </summary>
    public interface IBasicDataTypeDescriptor : IDataTypeDescriptor
    {
        IConvertible ConvertToPrimitive(TextValue value);
    }

    public interface ICompoundDataTypeDescriptor : IDataTypeDescriptor
    {
        IConvertible[] ConvertToPrimitive(TextValue value);
    }

    public interface IFormatDescriptor : IDataTypeDescriptor
    {
        string Format(TextValue value, string numberFormat, IFormatProvider provider);
        string FormatValue(IFormattable value, CultureInfo cultureInfo);
    }

    /// <summary>
    /// Adds arithmetic to formatting. Increment and Decrement take a percentage, and each operation
    /// returns the result as a formatted string.
    /// </summary>
    public interface INumericDescriptor : IFormatDescriptor, IDataTypeDescriptor
    {
        string Increment(TextValue value, string numberFormat, CultureInfo cultureInfo, uint incrementPercentage);
        string Decrement(TextValue value, string numberFormat, CultureInfo cultureInfo, uint decrementPercentage);
        string Add(TextValue value, string numberFormat, CultureInfo cultureInfo, TextValue addValue);
        string Subtract(TextValue value, string numberFormat, CultureInfo cultureInfo, TextValue subtractValue);
        string Multiply(TextValue value, string numberFormat, CultureInfo cultureInfo, TextValue multiplyValue);
        string Divide(TextValue value, string numberFormat, CultureInfo cultureInfo, TextValue divideValue);
        uint MaximumPercentageChange { get; set; }
    }

    /// <summary>
    /// A bit field reads and writes its part of a base parameter's value. CreateCopy rebinds the
    /// same field layout to another base parameter name.
    /// </summary>
    public interface IBitFieldDataTypeDescriptor : IDataTypeDescriptor
    {
        IBitFieldDataTypeDescriptor CreateCopy(ParameterName baseParameterName);
        string ExtractFieldValue(TextValue baseValue);
        TextValue InsertFieldValue(TextValue fieldValue, TextValue baseValue);
        ParameterName BaseParameterName { get; }
        bool IsValidValue(TextValue inputValue);
        bool IsValidPartialValue(TextValue inputValue);
        bool IsValidValue(TextValue inputValue, RangeLimitDescriptor minimum, RangeLimitDescriptor maximum);
    }

    public interface IFunctionDescriptor : IParameterDescriptor
    {
        ParameterDescriptor InvokeParameterDescriptor { get; }
    }

    public interface IEventAttributeDescriptor : System.Runtime.Serialization.ISerializable
    {
        string Name { get; }
        string Description { get; }
        IDataTypeDescriptor DataTypeDescriptor { get; }
    }

    /// <summary>
    /// Builds a data type descriptor from a one-byte Servlink type id.
    /// </summary>
    public delegate IDataTypeDescriptor DescriptorBuilderDelegate(byte servlinkTypeId);

    /// <summary>
    /// An array type that is at once numeric, formattable and compound. It converts between user
    /// and device forms, and DeviceDataType describes the device side.
    /// </summary>
    public interface IArrayDescriptor :
        INumericDescriptor, IFormatDescriptor, IDataTypeDescriptor, ICompoundDataTypeDescriptor
    {
        IDataTypeDescriptor DataTypeDescriptor { get; }
        int Size { get; }
        string[] FormatValues(IFormattable[] values, CultureInfo cultureInfo);
        bool IsMonotonicRestricted { get; set; }
        TextValue UserToDevice(TextValue userValue);
        TextValue DeviceToUser(TextValue deviceValue, string format, CultureInfo cultureInfo);
        IDataTypeDescriptor DeviceDataType { get;}
    }
}//namespace

namespace Obtanix.Sid
{
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// A SID document read whole from its XML in the constructor.
    /// </summary>
    public class SidDocument : ISidDocument
    {
        private readonly XElement root;
        /// <summary>
        /// Keyed by each Parameter element's Name attribute; a later element with the same name
        /// replaces an earlier one.
        /// </summary>
        private readonly Dictionary<string, ParameterDescriptor> parameterDescriptors = new Dictionary<string, ParameterDescriptor>();
        private readonly Dictionary<string, LookupTableDescriptor> lookupTableDescriptors = new Dictionary<string, LookupTableDescriptor>();
        /// <summary>
        /// Holds the index and output arrays of every lookup table, keyed by each array's own name
        /// rather than the table's.
        /// </summary>
        private readonly Dictionary<string, ParameterDescriptor> arrayDescriptors = new Dictionary<string, ParameterDescriptor>();
        private readonly Dictionary<string, GroupDescriptor> groupDescriptors = new Dictionary<string, GroupDescriptor>();

        /// <summary>
        /// Both public constructors load the entire XML before the private constructor parses it,
        /// so a malformed document fails here.
        /// </summary>
        public SidDocument(Stream inStream) : this(XDocument.Load(inStream)) { }

        public SidDocument(string sidFilePath) : this(XDocument.Load(sidFilePath)) { }

        private SidDocument(XDocument document)
        {
            root = document.Root;
            // Elements reads only direct children of the root, so Parameter elements nested deeper
            // are not picked up.
            foreach (XElement element in root.Elements("Parameter"))
            {
                // The indexer assignment lets duplicates overwrite. A Parameter with no Name
                // attribute casts to a null key, which Dictionary rejects with
                // ArgumentNullException.
                parameterDescriptors[(string)element.Attribute("Name")] = new ParameterDescriptor(element, (string)element.Attribute("Name"));
            }
            foreach (XElement element in root.Elements("LookupTable"))
            {
                LookupTableDescriptor lookupTable = new LookupTableDescriptor(element);
                // The key comes from the descriptor's own Name rather than from the attribute read
                // directly.
                lookupTableDescriptors[lookupTable.Name.ToString()] = lookupTable;
                // Append puts the output array after the index arrays; if two arrays share a name,
                // the one registered later wins.
                foreach (ParameterDescriptor array in lookupTable.IndexArrayDescriptors.Append(lookupTable.OutputArrayDescriptor))
                {
                    arrayDescriptors[array.Name.ToString()] = array;
                }
            }
            foreach (XElement element in root.Elements("Group"))
            {
                groupDescriptors[(string)element.Attribute("Name")] = new GroupDescriptor(element);
            }
            // ToList evaluates the query now, so Settings is a fixed snapshot listing parameters
            // first and then lookup tables. The Cast lets both kinds join under
            // IParameterDescriptor.
            Settings = parameterDescriptors.Values.Where(p => p.IsSetting).Cast<IParameterDescriptor>()
                .Concat(lookupTableDescriptors.Values.Where(t => t.IsSetting)).ToList();
        }

        /// <summary>
        /// A missing attribute gives false. A present one is converted by XmlConvert, so "true" or
        /// "1" gives true, "false" or "0" gives false, and other text throws FormatException.
        /// </summary>
        private bool Flag(string name) => (bool?)root.Attribute(name) ?? false;

        public string Specification => (string)root.Attribute("Specification");
        public ApplicationIdentifier Identifier => null;
        /// <summary>
        /// An absent attribute gives null, and non-numeric text throws FormatException.
        /// </summary>
        public uint? IdentifierAddress => (uint?)root.Attribute("IdentifierAddress");
        public string ApplicationDescription => (string)root.Attribute("Description");
        /// <summary>
        /// Enum.Parse accepts a case-sensitive member name or a numeric string, so
        /// "ServlinkSaveValues" and "2" give the same value.
        /// </summary>
        public NonVolatileProtocolType NonVolatileProtocol =>
            root.Attribute("NonVolatileProtocol") == null ? default : Enum.Parse<NonVolatileProtocolType>((string)root.Attribute("NonVolatileProtocol"));
        /// <summary>
        /// Through the non-generic IDictionary indexer, a missing key returns null instead of
        /// throwing, and callers rely on that to skip absent parameters.
        /// </summary>
        public IDictionary ParameterDescriptors => parameterDescriptors;
        public IDictionary LookupTableDescriptors => lookupTableDescriptors;
        public IDictionary ArrayDescriptors => arrayDescriptors;
        public IEnumerable<IParameterDescriptor> Settings { get; }
        public SecurityDescriptor SecurityDescriptor => null;
        public bool SupportsServlinkSecurity => Flag("SupportsServlinkSecurity");
        public bool SupportsXcpSecurity => Flag("SupportsXcpSecurity");
        public IDictionary GroupDescriptors => groupDescriptors;
        /// <summary>
        /// True only when at least one Group element was parsed at construction.
        /// </summary>
        public bool SupportsGroups => groupDescriptors.Count > 0;
        /// <summary>
        /// This collection and the three after it, along with StructureParameterDescriptors, are
        /// created empty per instance; the shown code never fills them.
        /// </summary>
        public IDictionary FunctionDescriptors { get; } = new Hashtable();
        public IDictionary EventStatusDescriptors { get; } = new Hashtable();
        public IDictionary BitVectorEventDescriptors { get; } = new Hashtable();
        public IDictionary LogicManagerDescriptors { get; } = new Hashtable();
        public Dictionary<ParameterName, StructureParameterDescriptor> StructureParameterDescriptors { get; } = new Dictionary<ParameterName, StructureParameterDescriptor>();
        public IFunctionDescriptor NonVolatileGroupSaveFunction => null;
        public FunctionDescriptor NonVolatileGroupPrepareFunction => null;
        public bool StrictSpecificationCompatibility => Flag("StrictSpecificationCompatibility");
        public bool AllowPartialSettingsCreation => Flag("AllowPartialSettingsCreation");
        public bool AllowSettingsGroupCombinations => Flag("AllowSettingsGroupCombinations");
        public bool EnforceStrictSettingsConversion => Flag("EnforceStrictSettingsConversion");
        public bool AllowSettingsCreationFromDefaultValues => Flag("AllowSettingsCreationFromDefaultValues");
        /// <summary>
        /// The ids are parsed again on every access into a new array. "3  7 12" splits on spaces,
        /// drops the empty entry and gives [3, 7, 12]; an absent attribute gives an empty array; a
        /// non-numeric token throws FormatException.
        /// </summary>
        public uint[] NonVolatileGroupIds =>
            ((string)root.Attribute("NonVolatileGroupIds") ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(uint.Parse).ToArray();
        public bool IsMostSignificantByteFirst => Flag("IsMostSignificantByteFirst");
        public XcpApplicationProtocolConfiguration XcpApplicationProtocolConfiguration => null;
        public FunctionCommandDescriptor LockIOCommand => null;
        public bool SupportsShutdownDefinition => Flag("SupportsShutdownDefinition");

        /// <summary>
        /// Releases nothing: the document was read whole in the constructor.
        /// </summary>
        public void Dispose() { }
    }
}
