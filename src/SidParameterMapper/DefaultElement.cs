using System.Xml.Serialization;

namespace Obtanix.SidParameterMapper
{
    /// <summary>
    /// Where the default comes from: FromSid "No" takes OverrideValue, anything else the SID's initial value.
    /// </summary>
    public class DefaultElement
    {
        [XmlAttribute]
        public string FromSid;

        [XmlAttribute]
        public string OverrideValue;
    }
}
