using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using Obtanix.Sid.Descriptors;
using Obtanix.Utility;

namespace Obtanix.Sid
{
    /// <summary>
    /// The bool return lets the handler report back to the reader on every progress step.
    /// </summary>
    public delegate bool ProgressDelegate(uint totalEntries, int count);

    public interface ISidDocument:IDisposable
    {
        string Specification { get; }
        ApplicationIdentifier Identifier { get; }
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

    /// <summary>
    /// Results come back through the events rather than from Read, which allows the reader to work
    /// asynchronously.
    /// </summary>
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

    public enum ParameterDifferenceType
    {
        AccessType,
        DataType,
        Expression,
        RangeLimit,
        Security
    }

    /// <summary>
    /// Internal-only access kinds; the public AccessType has no hidden variants.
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
    /// Numbering starts at 1, so the default value 0 is not a named member.
    /// </summary>
    public enum SecurityProtocolType
    {
        Servlink = 1,
        DeviceAsPasswordDatabase = 2
    }

    /// <summary>
    /// Numbering starts at 1, so the default value 0 is not a named member.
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
    /// Builds a data type descriptor from a single-byte Servlink type id.
    /// </summary>
    public delegate IDataTypeDescriptor DescriptorBuilderDelegate(byte servlinkTypeId);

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
