using System.Xml.Serialization;

namespace Obtanix.SidParameterMapper
{
    /// <summary>
    /// One source value and the target value it becomes.
    /// </summary>
    public class MappingElement
    {
        [XmlAttribute]
        public string SourceValue;

        [XmlAttribute]
        public string TargetValue;
    }
}
