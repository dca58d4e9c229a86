namespace Obtanix.Sid
{
    // The SID XML format has nothing for these types; ISidDocument and ISidDocumentProvider name
    // them, no code calls a member of them, and SidDocument leaves them null.
    public class ApplicationIdentifier { }

    public class SidFileProperties { }

    public class XcpApplicationProtocolConfiguration { }
}
