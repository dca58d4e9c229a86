using System.Collections.Generic;
using System.Xml.Serialization;

namespace Obtanix.SidParameterMapper
{
    /// <summary>
    /// The value mappings of a MapEnumeration entry.
    /// </summary>
    public class MappingsElement
    {
        [XmlElement("Mapping")]
        public List<MappingElement> List = new List<MappingElement>();
    }
}
