using System.Xml.Serialization;

namespace Obtanix.SidParameterMapper
{
    /// <summary>
    /// The map entry's source setting.
    /// </summary>
    public class SourceParameterElement
    {
        [XmlAttribute]
        public string Name;
    }
}
