/*
 * File-format identifiers stored as unsigned 64-bit values, so numbers above the signed 64-bit
 * range fit. Every member has a distinct value.
 */
namespace Obtanix.SidParameterMapper
{
    public enum FormatTypesExtended : ulong
    {
        Setting = 14004345274117732884ul,
        ToolDocument = 14004345274117732885ul,
        GZipXmlSid = 14004345274117732886ul,
        Bindings = 14004345274117732887ul,
        ApplicationProperties = 14004345274117732888ul,
        SealedTool = 14004345274117732889ul,
        DataLog = 14004345274117732896ul,
        DataLogRecovery = 14004345274117732897ul,
        Application = 14004345274117732898ul,
        UpdatePackage = 14004345274117732899ul,
        UpdateProject = 14004345274117732900ul,
        GZipXmlMap = 14004345274117732928ul
    }
}
