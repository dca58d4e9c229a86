/*
 * Enumerations used in SID analysis: descriptor categories, difference kinds including
 * settings-group and range checks, where a parameter exists relative to the source, and which
 * range limit is meant.
 */
namespace Obtanix.SidAnalyzer
{
    /// <summary>
    /// Values step by ten, and Unknown is the zero default.
    /// </summary>
    public enum ParameterDescriptorType
    {
        Unknown = 0,
        Other = 10,
        BaseNumeric = 20,
        CalculatedNumeric = 30,
        NotCalculatedNumeric = 40,
        Enumeration = 50,
        BitField = 60,
        String = 70,
        LookupTable = 80
    }

    public enum ParameterDifferenceTypeExtended
    {
        AccessType,
        DataType,
        Expression,
        RangeLimit,
        Security,
        SettingsGroup,
        RangeToCheck
    }

    public enum ParameterExistenceState
    {
        OutsideCurrentSettingsGroup,
        InSource,
        NotInSource,
        BaseInSource,
        BaseNotInSource
    }

    public enum ParameterRangeLimitType
    {
        Minimum,
        Maximum
    }
}
